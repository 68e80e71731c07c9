using System;

// The engine's part of a run. Filled in by the start issue.
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("start: nothing to run yet");
        return 0;
    }
}
