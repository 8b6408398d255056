// Starts the game as the engine's player would: InitGameScene first, then one command a line from
// standard input until the input ends or the game quits.
using System;
using Host;
using UnityEngine;

var shell = new Shell(Console.Out);
shell.Start();
string line;
while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
{
    shell.Execute(line);
}
