using System;

// The start: plays the host's part (the engine that loads a scene and steps frames).
public static class Program
{
    public static void Main()
    {
        Console.WriteLine("Game started.");
    }
}
