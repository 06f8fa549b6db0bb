using System;
using System.Text;

/// <summary>The start: boots the game at scene 0, then reads commands, one a line.</summary>
static class Program
{
    static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        var host = new Host(Console.Out);
        host.Boot();
        Console.WriteLine("Started at the loading screen. Type help for the commands.");
        string line;
        while ((line = Console.ReadLine()) != null && host.Execute(line)) { }
    }
}
