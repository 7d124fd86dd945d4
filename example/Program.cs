// Starts the game in SAVE_DIR (where PlayerPrefs and userpics are kept), then runs the commands
// read from standard input, one a line, echoing each, until the input ends or the game quits.
using System;
using UnityEngine;

if (args.Length < 1)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- SAVE_DIR");
    return 2;
}
Host.Start(args[0]);
string line;
while (!Engine.Quitting && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Console.Write(Host.Command(line));
}
PlayerPrefs.Save();
Console.WriteLine("quit");
return 0;
