using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh scene of example/Scene.cs after its first frame, with
/// the scripts' static state and the device set back.</summary>
public abstract class SceneTest
{
	static readonly Dictionary<FieldInfo, object> initial = new[] { typeof(Control), typeof(TouchNav) }
		.SelectMany(type => type.GetFields(BindingFlags.Public | BindingFlags.Static)).ToDictionary(field => field, field => field.GetValue(null));

	protected SceneTest(){
		foreach (var field in initial)
			field.Key.SetValue(null, field.Value);
		Input.touches = new Touch[0];
		Time.deltaTime = Time.smoothDeltaTime = 1f / 60;
		Time.timeScale = 1;
		Screen.dpi = 0;
		Load();
	}

	protected static void Load(){
		Engine.Clear();
		Scene.Load();
		Engine.Frame();
	}

	protected static GameObject Find(string name){
		return GameObject.Find(name);
	}

	protected static void Frames(int count){
		for (int i = 0; i < count; i++) Engine.Frame();
	}

	/// <summary>One frame with one finger on the screen.</summary>
	protected static void Touch(TouchPhase phase, float x, float y, float dx = 0, float dy = 0){
		Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy) } };
		Engine.Frame();
		Input.touches = new Touch[0];
	}
}
