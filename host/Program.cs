// The start command: launches the game and takes the typed commands, one a line, from standard
// input; after each it prints the screen and a blank line. "quit" or the end of input saves
// PlayerPrefs and exits.
using System;

Host.Launch();
Console.WriteLine(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim().Length > 0)
        Console.WriteLine(Host.Do(line));
}
UnityEngine.PlayerPrefs.Save();
