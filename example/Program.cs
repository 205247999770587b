// Starts the game at HomeScene (or the scene named first on the command line) and plays it from
// typed commands, one a line, printing the screen after each.
using System;
using UnityEngine;

Scenes.Register();
Player.Load(args.Length > 0 ? args[0] : "HomeScene");
Console.Write(Host.Show());
for (string line; !Player.Quit && (line = Console.ReadLine()) != null;)
{
    if (line.Trim().Length == 0) continue;
    Console.WriteLine("> " + line);
    if (!Host.Run(line)) Console.WriteLine("Commands: a key (Escape, G, LeftArrow, RightArrow, DownArrow), click NAME, tap X Y, swipe X1 Y1 X2 Y2, wait SECONDS");
    Console.Write(Host.Show());
}
