using System;
using System.IO;
using UnityEngine;

// The app's files live in its own folder, as on the phone.
Directory.SetCurrentDirectory(AppContext.BaseDirectory);
var scene = new Scene(Scene.StartHighScoreServer());
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null) {
    scene.Run(line);
}
