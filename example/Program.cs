/*
 * Runs typed commands from standard input, printing each error or the screen that follows.
 */
using System;
using UnityEngine;

GameScene scene = GameScene.Build();
Console.WriteLine(scene.Screen());
string line;
while (!Application.quitCalled && (line = Console.ReadLine()) != null)
{
    string error = scene.Execute(line);
    Console.WriteLine(error ?? scene.Screen());
}
