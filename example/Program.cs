// Starts the game as Unity would, with scene 0, then reads the host's commands, one a line,
// until the input ends or the game quits.
using System;
using UnityEngine;

var game = new Game();
string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
	game.Run(line);
