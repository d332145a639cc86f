/*
 * The start: does what the engine does for a scene. Builds the chosen context on a root object,
 * then runs frames, reading typed input lines between them.
 */
using System;

static class Program
{
    static int Main(string[] args)
    {
        string mode = args.Length > 0 ? args[0] : "garage";
        Console.WriteLine("'" + mode + "' waits for its context to come into the build.");
        return 1;
    }
}
