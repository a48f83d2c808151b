using System;
using UnityEngine;

// Starts the app, then reads commands, one a line, until the end of the input; the screen is printed
// after the start and after each command.
var app = App.Load();
Engine.Tick();
Console.Write(app.Screen());
for (string line; (line = Console.ReadLine()) != null;)
{
    if (line.Trim().Length == 0) continue;
    Console.WriteLine("> " + line);
    if (!app.Run(line)) Console.WriteLine(App.Usage);
    Console.Write(app.Screen());
}
app.Quit();
