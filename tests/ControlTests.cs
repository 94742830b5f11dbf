/*
 * Drives Control.Check against the scene that SceneTest loads. Each test fills Control's static
 * Button, Orb, Sphere and SphereAngle arrays, calls Check, and asserts on Control's static flags,
 * on audio, and on the positions reached after a number of frames. The constructor first sets all
 * four arrays to seven zeros. Glides started by Check advance one step per Engine.Frame at a fixed
 * 1/60 s, so the frame counts here bracket when each glide ends.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ControlTests : SceneTest
{
	Control control { get { return (Control)Find("Control").GetComponent(typeof(Control)); } }

	public ControlTests(){
		Control.Button = On();
		Control.Orb = On();
		Control.Sphere = On();
		Control.SphereAngle = On();
	}

	/// <summary>Seven entries, as Check's caller fills them: 1 at the given indexes, else 0.</summary>
	static UnityScript.Lang.Array On(params int[] indexes){
		// The values are boxed ints, and the runtime's comparisons accept any boxed number; e.g.
		// On(3, 4, 6) gives 0,0,0,1,1,0,1.
		return new UnityScript.Lang.Array(Enumerable.Range(0, 7).Select(i => (object)(indexes.Contains(i) ? 1 : 0)).ToArray());
	}

	static float Height(string name){
		return Find(name).transform.position.y;
	}

	[Fact]
	public void ButtonsThreeFourAndSixAloneOpenTheDoorsOnce(){
		Control.Button = On(1, 3, 4, 6);
		control.Check();
		// With button 1 also pressed the doors stay shut, so only the exact combination opens
		// them.
		Assert.False(Control.doorsOpen);

		Control.Button = On(3, 4, 6);
		control.Check();
		Assert.True(Control.doorsOpen);
		Assert.True(Find("DoorsAudioSource").audio.isPlaying);
		// A turn ends only once its t passes 1, and these two counts bracket that step. Exact
		// equality holds because Lerp clamps t and gives the end angles exactly, and eulerAngles
		// builds the rotation with the same Quaternion.Euler as the expected value.
		Frames(290);
		Assert.NotEqual(Quaternion.Euler(0, 90, 0), Find("Door01").transform.rotation);
		Frames(20);
		Assert.Equal(Quaternion.Euler(0, 90, 0), Find("Door01").transform.rotation);
		Assert.Equal(Quaternion.Euler(0, 150, 180), Find("Door02").transform.rotation);

		// Door01 is turned back and checked again; it must stay at 180, so Check opens the doors
		// only once.
		Find("Door01").transform.eulerAngles = new Vector3(0, 180, 0);
		control.Check();
		Frames(310);
		Assert.Equal(Quaternion.Euler(0, 180, 0), Find("Door01").transform.rotation);
	}

	[Fact]
	public void SpheresTwoThreeAndSixLiftThePyramidTopOnce(){
		Control.Sphere = On(2, 3, 6);
		control.Check();
		Assert.True(Find("PeramidTop").audio.isPlaying);
		// The top rises from y 2 to 10: 440 frames leave it short, and 490 finish the rise.
		Frames(440);
		Assert.True(Height("PeramidTop") < 9.9f);
		Frames(50);
		Assert.Equal(10, Height("PeramidTop"), 4);

		control.Check();
		Frames(490);
		Assert.Equal(10, Height("PeramidTop"), 4);
	}

	[Fact]
	public void AllSixSpheresLowerTheElevatorAndOneOffRaisesIt(){
		Control.Sphere = On(1, 2, 3, 4, 5, 6);
		control.Check();
		Assert.True(Control.peramidPowered);
		Assert.True(Find("Elevator03").audio.isPlaying);
		Frames(370);
		Assert.Equal(-12.1f, Height("Elevator03"), 4);

		// With the flag cleared, a second Check with the same spheres must neither replay the
		// sound nor move the elevator.
		Find("Elevator03").audio.isPlaying = false;
		control.Check();
		Assert.False(Find("Elevator03").audio.isPlaying);
		Assert.Equal(-12.1f, Height("Elevator03"), 4);

		Control.Sphere = On(1, 2, 3, 4, 5);
		control.Check();
		Assert.False(Control.peramidPowered);
		Frames(370);
		Assert.Equal(-6.2f, Height("Elevator03"), 4);
	}

	[Fact]
	public void AllSixOrbsPowerTheElevatorActiveOnlyWithTheValve(){
		Material first = Find("ElevatorIndicator001").transform.renderer.materials[0], second = Find("ElevatorIndicator002").transform.renderer.materials[0];
		Control.Orb = On(1, 2, 3, 4, 5, 6);
		Control.valveRotated = true;
		control.Check();
		Assert.True(Control.poweredElevator);
		Assert.True(Control.activeElevator);
		// Indicator 001 shows green and 002 red while the elevator is active; they swap when the
		// valve is not rotated.
		Assert.Equal(Color.green, first.GetColor("_Color"));
		Assert.Equal(Color.red, second.GetColor("_Color"));

		Control.valveRotated = false;
		control.Check();
		Assert.False(Control.activeElevator);
		Assert.Equal(Color.red, first.GetColor("_Color"));
		Assert.Equal(Color.green, second.GetColor("_Color"));
	}

	[Fact]
	public void SphereAngleTwoAt270OfAnyNumberTypeOpensTheSecondRoomDoorOnce(){
		Vector3 shut = Find("RoomDoor02").transform.position;
		Control.roomDoor01open = true;
		// SphereAngle entries are compared as numbers of any boxed type: int -90 fails, while
		// float 270 and later double 270.0 open the door.
		Control.SphereAngle[2] = -90;
		control.Check();
		Assert.False(Control.roomDoor02open);

		Control.SphereAngle[2] = 270f;
		control.Check();
		Assert.True(Control.roomDoor02open);
		Assert.True(Find("RoomDoor02").audio.isPlaying);
		// A Check while the door is already open must not start a second glide; a single offset of
		// (1.4, -4, 0) is reached after 250 frames.
		control.Check();
		Frames(250);
		Assert.Equal(shut + new Vector3(1.4f, -4, 0), Find("RoomDoor02").transform.position);

		Control.roomDoor02open = false;
		Control.SphereAngle[2] = 270.0;
		control.Check();
		Assert.True(Control.roomDoor02open);
	}

	[Fact]
	public void CheckSavesThePlayerSettingsAndProgress(){
		Transform player = Find("Player").transform;
		player.position = new Vector3(1, 2, 3);
		player.eulerAngles = new Vector3(0, 90, 0);
		Control.walkSpeed = 2;
		Control.invertX = true;
		Control.Sphere = On(2);
		Control.SphereAngle[3] = 180;
		Control.Orb = On(4);
		Control.Button = On(5);
		Control.bridgeDown = true;
		Control.settingsGrass = 1;
		control.Check();
		var saved = File.ReadAllLines("PlayerPrefs.txt").Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => float.Parse(pair[1]));
		// Booleans are saved as 1 or 0. PlayerY is expected one above the position set, and the
		// elevator heights 0, 5 and -6.2 are the scene's.
		var expected = new (string, float)[] { ("PlayerX", 1), ("PlayerY", 3), ("PlayerZ", 3), ("PlayerAngle", 90), ("WalkSpeed", 2), ("turnSpeed", 1),
			("invertX", 1), ("invertY", 0), ("simpleControls", 0), ("Sphere01", 0), ("Sphere02", 1), ("SphereAngle03", 180), ("Orb04", 1), ("Orb05", 0),
			("Button05", 1), ("Button06", 0), ("doorsOpen", 0), ("bridgeDown", 1), ("cType", 0), ("elevator01height", 0), ("elevator02height", 5),
			("elevator03height", -6.2f), ("settingsFPS", 0), ("settingsGrass", 1) };
		foreach ((string key, float value) in expected)
			Assert.Equal(value, saved[key], 3);
		Assert.False(saved.ContainsKey("notFirstRun"));

		Control.notFirstRun = true;
		control.Save();
		Assert.Contains("notFirstRun=1", File.ReadAllLines("PlayerPrefs.txt"));
	}

	[Fact]
	public void MenuCameraGlidesByTheOffsetThenStopsMoving(){
		Control.isMenuCameraMoving = true;
		control.StartCoroutine_Auto(control.SmoothMove("MenuCamera", new Vector3(0, 0, 10), 2));
		// A 2 s glide takes about 120 steps at 1/60 s. With its first step run at start, 110
		// frames leave z short of 5, and 20 more finish the glide and clear the flag.
		Frames(110);
		Assert.True(Control.isMenuCameraMoving);
		Assert.True(Find("MenuCamera").transform.position.z < 4.9f);
		Frames(20);
		Assert.False(Control.isMenuCameraMoving);
		Assert.Equal(new Vector3(0, 50, 5), Find("MenuCamera").transform.position);
	}

	[Fact]
	public void FallingOutOfTheWorldPutsTheObjectBackAndRestoresTheFog(){
		Transform player = Find("Player").transform;
		Collider collider = (Collider)player.GetComponent(typeof(Collider));
		WorldBase worldBase = (WorldBase)Find("WorldBase").GetComponent(typeof(WorldBase));
		WorldBaseY worldBaseY = Find("WorldBase").AddComponent<WorldBaseY>();
		worldBaseY.teleportTo = 12;
		// Both trigger scripts start from the same fallen state: under Elevator01 at y -100, with
		// red fog and zero fog distances. Each must unparent the player and restore the fog.
		foreach (Action<Collider> enter in new Action<Collider>[] { worldBase.OnTriggerEnter, worldBaseY.OnTriggerEnter }){
			player.parent = Find("Elevator01").transform;
			player.position = new Vector3(5, -100, 7);
			RenderSettings.fogColor = Color.red;
			RenderSettings.fogStartDistance = RenderSettings.fogEndDistance = 0;
			enter(collider);
			Assert.Null(player.parent);
			Assert.Equal(new Color(0.695f, 0.843f, 1, 1), RenderSettings.fogColor);
			Assert.Equal((60, 400), (RenderSettings.fogStartDistance, RenderSettings.fogEndDistance));
		}
		// WorldBaseY keeps x and z and sets y to its teleportTo, 12.
		Assert.Equal(new Vector3(5, 12, 7), player.position);

		worldBase.OnTriggerEnter(collider);
		Assert.Equal(worldBase.teleportTo, player.position);
	}

	[Fact]
	public void FpsShowsTheAverageFrameRateEachInterval(){
		GUIText text = Find("FPS").transform.guiText;
		// The first reading appears within 31 frames at 1/60 s; after switching to 1/30 s, 40 more
		// frames yield a reading of 30.
		Frames(31);
		Assert.Equal("60.00", text.text);
		Time.deltaTime = 1f / 30;
		Frames(40);
		Assert.Equal("30.00", text.text);
	}

	[Fact]
	public void FpsWithoutAGUITextSaysSoAndStops(){
		fps counter = new GameObject("Counter").AddComponent<fps>();
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			Frames(2);
		}
		finally {
			Console.SetOut(console);
		}
		Assert.Contains("FramesPerSecond needs a GUIText component!", output.ToString());
		Assert.False(counter.enabled);
	}
}
