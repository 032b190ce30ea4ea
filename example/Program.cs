// The start: builds the scenes, then reads commands from standard input, one a line, and prints the screen after each.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        Console.Write(Host.Screen());
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            string problem = Host.Execute(line);
            if (problem != null)
            {
                Console.WriteLine(problem);
            }
            if (!Application.hasQuit)
            {
                Console.Write(Host.Screen());
            }
        }
    }
}
