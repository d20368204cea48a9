/*
 * Holds timing data for one dance animation: separate lists of jump, land and cheer times, plus
 * flags for the start and end facing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DanceAnimData {
    public List<float> jumpTimeList = new List<float>() ;
    public List<float> landTimeList = new List<float>() ;
    public List<float> cheerTimeList = new List<float>() ;
    public bool startIsFront = true ;
    public bool endIsFront = true ;
}
