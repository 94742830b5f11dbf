// The start: loads the scene and runs about two seconds of frames while one finger drags on
// the left half of the screen, walking the player.
using System;
using UnityEngine;

Scene.Load();
for (int frame = 0; frame < 120; frame++){
	Input.touches = new[] { new Touch { fingerId = 0, position = new Vector2(200, frame == 0 ? 100 : 250), phase = frame == 0 ? TouchPhase.Began : TouchPhase.Moved } };
	Engine.Frame();
}
Vector3 p = GameObject.Find("Player").transform.position;
Console.WriteLine("Player at ({0:F2}, {1:F2}, {2:F2}); FPS {3}", p.x, p.y, p.z, GameObject.Find("FPS").transform.guiText.text);
