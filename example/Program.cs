using System;

public static class Program
{
    public static int Main()
    {
        Console.WriteLine("The game's scripts are built; the start comes with the root context.");
        return 0;
    }
}
