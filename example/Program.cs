// The start: loads the first scene and turns each typed command into frames, taps, holds and keys.
using System;
using UnityEngine;

Game.Register();
Host.LoadFirstScene();
Host.Step();
Console.WriteLine("Commands: wait S, hold S, click NAME, key KEY, drag DX, look, quit");
string line;
while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
    Commands.Run(line);
