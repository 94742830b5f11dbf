/*
 * Drives TouchNav one touch frame at a time through SceneTest.Touch, checking the player's
 * walking, the view angles, the on-screen buttons, the menu and tapping. The screen is 800 × 480,
 * so x below 400 is the left half and x below 160 the left fifth. At the fixed 1/60 s frame, each
 * walk step moves speed × 4 × walkSpeed / 60.
 */
using UnityEngine;
using Xunit;

public class TouchNavTests : SceneTest
{
	static TouchNav nav { get { return (TouchNav)Find("Player").GetComponent(typeof(TouchNav)); } }
	static Transform player { get { return Find("Player").transform; } }
	static Vector2 crosshair { get { return nav.icon.transform.renderer.materials[0].GetTextureOffset("_MainTex"); } }

	public class Clicks : MonoBehaviour
	{
		public int count;

		public void OnMouseDown(){ count++; }
	}

	/// <summary>An object straight ahead of the player camera, carried with the player as it falls.</summary>
	static Clicks Target(string tag, float distance){
		// The target sits distance units along +z from the camera, the direction of
		// Camera.ScreenPointToRay's ray while the player faces forward; Clicks counts the
		// OnMouseDown calls a tap delivers.
		GameObject target = new GameObject("Target");
		target.tag = tag;
		target.transform.position = Control.playerCamera.transform.position + new Vector3(0, 0, distance);
		target.transform.parent = player;
		target.AddComponent<Collider>();
		return target.AddComponent<Clicks>();
	}

	[Fact]
	public void StartScalesTheButtonsByDpiAndShowsThemByControlType(){
		// At dpi 0 the big buttons are 247.5 px square, and at dpi 436 they are 330. The menu
		// button stays centred on x 400 at the top edge: 340 + 120/2 = 400 and 360 + 120 = 480.
		Assert.Equal(new Rect(0, 233, 247.5f, 247.5f), nav.buttonForward.pixelInset);
		Assert.Equal(new Rect(340, 360, 120, 120), nav.buttonMenu.pixelInset);
		Assert.False(nav.buttonForward.enabled || nav.buttonBack.enabled || nav.buttonRun.enabled);
		Assert.True(nav.buttonMenu.enabled);

		Screen.dpi = 436;
		Control.simpleControls = true;
		Load();
		Assert.Equal(new Rect(0, 0, 330, 330), nav.buttonRun.pixelInset);
		Assert.Equal(new Rect(320, 320, 160, 160), nav.buttonMenu.pixelInset);
		Assert.True(nav.buttonForward.enabled && nav.buttonBack.enabled && nav.buttonRun.enabled && nav.buttonMenu.enabled);

		nav.hideGUI();
		Assert.False(nav.buttonForward.enabled || nav.buttonBack.enabled || nav.buttonRun.enabled);
		Assert.True(nav.buttonMenu.enabled);
	}

	[Fact]
	public void ReleasingTheMenuButtonOpensTheMenuAndFreezesThePlayer(){
		Control.simpleControls = true;
		Load();
		// The point (400, 400) lies inside the menu button, which spans x 340..460 and y 360..480;
		// the menu opens on release.
		Touch(TouchPhase.Began, 400, 400);
		Touch(TouchPhase.Ended, 400, 400);
		Assert.True(Control.inMenu);
		Assert.All(Find("VisualMenu").GetComponentsInChildren<Renderer>(), renderer => Assert.True(renderer.enabled));
		Assert.False(Control.playerCamera.enabled);
		Assert.True(Control.menuCamera.enabled);
		Assert.Same(Find("MenuCamera").GetComponent(typeof(Camera)), Control.menuCamera);
		Assert.False(nav.buttonForward.enabled || nav.buttonBack.enabled || nav.buttonRun.enabled);

		Vector3 position = player.position;
		// While the menu is open, drags and a walk touch must leave the player's position and
		// rotation unchanged.
		Touch(TouchPhase.Began, 600, 240);
		Touch(TouchPhase.Moved, 650, 240, 50, 0);
		Touch(TouchPhase.Began, 50, 300);
		Assert.Equal(position, player.position);
		Assert.Equal(new Quaternion(0, 0, 0, 1), player.rotation);
	}

	[Fact]
	public void LeftHalfDragWalksLikeAStickFromWhereTheFingerCameDown(){
		Control.walkSpeed = 2;
		Touch(TouchPhase.Began, 100, 100);
		Vector3 start = player.position;
		// A 75 px drag up from where the finger came down gives half speed, and 300 px full speed;
		// gravity also lowers y by 9.81/60 each frame.
		Touch(TouchPhase.Moved, 100, 175);
		Assert.Equal(start.z + 0.5f * 4 * 2 / 60, player.position.z, 4);
		Assert.Equal(start.y - 9.81f / 60, player.position.y, 4);

		start = player.position;
		Touch(TouchPhase.Moved, 100, 400);
		Assert.Equal(start.z + 1f * 4 * 2 / 60, player.position.z, 4);

		start = player.position;
		// A 75 px sideways drag gives a quarter of full speed along x, half the forward value.
		Touch(TouchPhase.Moved, 175, 100);
		Assert.Equal(start.x + 0.5f / 2 * 4 * 2 / 60, player.position.x, 4);
		Assert.Equal(start.z, player.position.z, 4);

		Touch(TouchPhase.Ended, 175, 100);
		start = player.position;
		Engine.Frame();
		Assert.Equal((start.x, start.z), (player.position.x, player.position.z));
	}

	[Fact]
	public void RightHalfDragTurnsAndTiltsWithinLimitsReversedByInvert(){
		Touch(TouchPhase.Began, 600, 240);
		// A delta of (10, 60) turns rotationX by 10/60 × 25 ≈ 4.17 and the player's yaw by a fifth
		// of that. rotationY sits at 20, and at -20 once inverted.
		Touch(TouchPhase.Moved, 610, 300, 10, 60);
		Assert.Equal(10f / 60 * 25, TouchNav.rotationX, 3);
		Assert.Equal(20, nav.rotationY);
		Assert.Equal(0.2f * 10 / 60 * 25, player.eulerAngles.y, 2);

		Control.invertX = Control.invertY = true;
		Control.turnSpeed = 2;
		Touch(TouchPhase.Moved, 620, 360, 10, 60);
		Assert.Equal(10f / 60 * 25 - 10f / 60 * 25 * 2, TouchNav.rotationX, 3);
		Assert.Equal(-20, nav.rotationY);
	}

	[Fact]
	public void SimpleControlsWalkFromTheButtonsUntilATouchEndsInTheLeftFifth(){
		Control.simpleControls = true;
		Load();
		// x 50 lies in the left fifth: y 300 walks forward, 150 walks back and 50 runs. A touch
		// ending at x 100, still under 160, stops the walk.
		foreach ((float y, float walk) in new[] { (300f, 0.35f), (150f, -0.35f), (50f, 1f) }){
			Touch(TouchPhase.Began, 50, y);
			float z = player.position.z;
			Engine.Frame();
			Assert.Equal(z + walk * 4 / 60, player.position.z, 4);

			Touch(TouchPhase.Ended, 100, 400);
			z = player.position.z;
			Engine.Frame();
			Assert.Equal(z, player.position.z);
		}
	}

	[Fact]
	public void TapClicksAnInteractiveObjectAheadThatTheCrosshairShows(){
		Clicks lever = Target("Interactive", 2);
		Touch(TouchPhase.Began, 600, 240);
		Assert.Equal(new Vector2(0, 0.5f), crosshair);
		// A 5 px move still counts as a tap and clicks once; the 50 px move below does not.
		Touch(TouchPhase.Ended, 605, 242);
		Assert.Equal(1, lever.count);

		Touch(TouchPhase.Began, 600, 240);
		Touch(TouchPhase.Ended, 650, 240);
		Assert.Equal(1, lever.count);
	}

	[Fact]
	public void TapGetsNothingFromAnUntaggedOrFarObject(){
		// At 4 units the tagged target is beyond reach, and the untagged one at 2 never counts, so
		// once the near one is moved aside nothing is clicked and the crosshair stays at zero.
		Clicks near = Target("Untagged", 2), far = Target("Interactive", 4);
		Touch(TouchPhase.Began, 100, 100);
		Touch(TouchPhase.Ended, 100, 100);
		Assert.Equal(new Vector2(0, 0), crosshair);

		near.transform.position += new Vector3(10, 0, 0);
		Touch(TouchPhase.Began, 600, 240);
		Touch(TouchPhase.Ended, 600, 240);
		Assert.Equal(0, near.count + far.count);
		Assert.Equal(new Vector2(0, 0), crosshair);
	}
}
