// The host's part: builds in code the scene that the scripts expect, as Unity's scene file and
// inspector would hand it to them.
using UnityEngine;

/// <summary>
/// Make sets the parent before the position, so the given position is a world position. Under a
/// parent, the stored local position becomes that position minus the parent's, rotated back by the
/// parent's rotation.
/// </summary>
public static class Scene
{
	static GameObject Make(string name, Vector3 position, Transform parent = null){
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.transform.position = position;
		return o;
	}

	/// <summary>
	/// The zero width and height mean HitTest matches no point until the buttons are sized. The
	/// tests expect TouchNav to have sized them after the first frame, e.g. ButtonForward to 247.5
	/// px square at dpi 0.
	/// </summary>
	static GUITexture Button(string name, float x, float y){
		GUITexture button = Make(name, new Vector3()).AddComponent<GUITexture>();
		button.pixelInset = new Rect(x, y, 0, 0);
		return button;
	}

	public static void Load(){
		Make("DoorsAudioSource", new Vector3()).AddComponent<AudioSource>();
		Make("Door01", new Vector3(-3, 0, 20)).AddComponent<ScriptRotate>().transform.eulerAngles = new Vector3(0, 180, 0);
		Make("Door02", new Vector3(3, 0, 20)).AddComponent<ScriptRotate>().transform.eulerAngles = new Vector3(0, 60, 180);
		// These three each carry ScriptMove and an AudioSource; the tests expect Control.Check to
		// play that audio and glide them, e.g. Elevator03 from y -6.2 to -12.1.
		foreach (GameObject o in new[] { Make("PeramidTop", new Vector3(0, 2, 40)), Make("Elevator03", new Vector3(10, -6.2f, 40)), Make("RoomDoor02", new Vector3(-10, 0, 30)) }){
			o.AddComponent<ScriptMove>();
			o.AddComponent<AudioSource>();
		}
		Make("Elevator01", new Vector3(20, 0, 10));
		Make("Elevator02", new Vector3(20, 5, 10));
		Make("ElevatorIndicator001", new Vector3(18, 1, 10)).AddComponent<Renderer>();
		Make("ElevatorIndicator002", new Vector3(18, 6, 10)).AddComponent<Renderer>();
		Transform menu = Make("VisualMenu", new Vector3(0, 50, 0)).transform;
		for (int i = 0; i < 3; i++)
			Make("MenuItem", new Vector3(0, 50, i), menu).AddComponent<Renderer>().enabled = false;
		Make("MenuCamera", new Vector3(0, 50, -5)).AddComponent<Camera>().enabled = false;

		GameObject player = Make("Player", new Vector3(0, 1, 0));
		player.AddComponent<CharacterController>();
		TouchNav nav = player.AddComponent<TouchNav>();
		nav.buttonForward = Button("ButtonForward", 0, 233);
		nav.buttonBack = Button("ButtonBack", 0, 116);
		nav.buttonRun = Button("ButtonRun", 0, 0);
		nav.buttonMenu = Button("ButtonMenu", 0, 0);
		nav.icon = Make("Crosshair", new Vector3());
		nav.icon.AddComponent<Renderer>();
		// PlayerCamera hangs under CameraPivot, which hangs under Player, so moving or turning
		// either parent carries the camera along; its MainCamera tag is what lets Camera.main find
		// it.
		nav.cameraPivot = Make("CameraPivot", player.transform.position, player.transform).transform;
		GameObject camera = Make("PlayerCamera", player.transform.position, nav.cameraPivot);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		Make("Control", new Vector3()).AddComponent<Control>().playerObject = player;
		Make("FPS", new Vector3()).AddComponent<GUIText>().gameObject.AddComponent<fps>();
		Make("WorldBase", new Vector3(0, -100, 0)).AddComponent<WorldBase>();
	}
}
