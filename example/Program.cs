/*
 * Starts the game as the engine would, then reads commands from the console, one a line, until
 * "quit" or the end of input. Host lists the commands.
 */
using System;

public static class Program
{
    public static void Main()
    {
        Host.Build();
        Console.WriteLine("Commands: Type.Method args | Type/Object.Method args | set Type.Member value | wait seconds | dump | quit");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Host.Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }
}
