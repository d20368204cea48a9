/*
 * One static list of strings, empty at start and shared by every caller.
 */
using System.Collections.Generic;

public static class HairSalonCurlerData
{
    public static List<string> curlyAnimList = new List<string>();
}
