/*
 * Holds puzzle and settings state in static fields shared by every Control instance, with the
 * Sphere, Orb and Button arrays read at slots 1 to 6. Check tests these values against fixed
 * combinations and starts door, pyramid and elevator animations as coroutines on ScriptRotate and
 * ScriptMove components found by object name. It sets a matching flag so most of these fire once,
 * then calls Save. Save copies the player pose, settings, arrays, flags and elevator heights into
 * PlayerPrefs and flushes them. Main must run before Check, since Check reads the indicator
 * objects Main caches; SmoothMove glides the menu camera Main finds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class Control : MonoBehaviour
{
	
	/// <summary>
	/// Set from Camera.main in Main; because it is static, the last Control to run Main decides the
	/// value.
	/// </summary>
	public static Camera playerCamera;
	public Camera endCamera;
	public static Camera menuCamera;
	public static GameObject menuCameraGameObject;
	
	public static bool doorsOpen;
	public static bool valveRotated;
	public static bool peramidUp;
	public static bool peramidPowered;
	
	//Holders for Spheres
	public static UnityScript.Lang.Array Button = new UnityScript.Lang.Array();
	/// <summary>
	/// Check reads Orb, Button and Sphere entries through ToBool, so any truthy value counts as on;
	/// Save writes Sphere entries as raw ints but Orb and Button as 1 or 0.
	/// </summary>
	public static UnityScript.Lang.Array Orb = new UnityScript.Lang.Array();
	public static UnityScript.Lang.Array Sphere  = new UnityScript.Lang.Array();
	/// <summary>
	/// Slots 1 to 6 must hold int values, since Save unboxes each as Int32; Check opens RoomDoor02
	/// only when slot 2 equals 270.
	/// </summary>
	public static UnityScript.Lang.Array SphereAngle = new UnityScript.Lang.Array();
	
	//Holders for Extension Boxes
	public static bool poweredElevator;
	public static bool activeElevator;
	public static bool movingElevator;
	public static bool roomDoor01open;
	public static bool roomDoor02open;
	public static bool bridgeDown;
	public static bool finalElevator;
	public GameObject playerObject;
	public GameObject LODObject;
	
	//Game State
	public static bool isEnd;
	public static bool inMenu;
	public static bool isMenuCameraMoving;
	
	//Settings
	public static bool settingsFog = true;
	public static bool settingsFPS;
	public static int settingsGrass = 2;
	
	//Controls
	public static bool menuPressed;
	public static bool cType;
	public static bool notFirstRun;
	public static bool simpleControls;
	public GUITexture buttonForward, buttonBack;
	public static bool invertX;
	public static bool invertY;
	public static float turnSpeed = 1;
	public static float walkSpeed = 1;
	
	//Misc
	public static bool isPlayerFrozen;
	public static bool mouseClick;
	
	private GameObject elevator03;
	/// <summary>
	/// Indicator objects whose first material Check recolours; both stay null until Main runs.
	/// </summary>
	private GameObject ei01;
	private GameObject ei02;
	
	private Renderer[] allRenderers;
	private GameObject visualMenu;
	public virtual void Check(){
		//Open final doors
		if (RuntimeServices.ToBool(Button[3]) && RuntimeServices.ToBool(Button[4]) && RuntimeServices.ToBool(Button[6]) && !RuntimeServices.ToBool(Button[1]) && !RuntimeServices.ToBool(Button[2]) && !RuntimeServices.ToBool(Button[5]) && !doorsOpen){
			// Buttons 3, 4 and 6 must be on and 1, 2 and 5 off; setting doorsOpen first keeps
			// later Check calls from replaying the sound and rotation.
			doorsOpen = true;
			GameObject doorSound;
			doorSound = GameObject.Find("DoorsAudioSource");
			doorSound.audio.Play();
			ScriptRotate j = (ScriptRotate)GameObject.Find("Door01").GetComponent(typeof(ScriptRotate));
			// Each door turns between two fixed Euler angles over 5 seconds; the coroutine runs on
			// this component, so deactivating or destroying this object stops the swing.
			StartCoroutine_Auto(j.SmoothRotate(new Vector3(0, 180, 0), new Vector3(0, 90, 0), 5.0f));
			
			ScriptRotate r = (ScriptRotate)GameObject.Find("Door02").GetComponent(typeof(ScriptRotate));
			StartCoroutine_Auto(r.SmoothRotate(new Vector3(0, 60, 180), new Vector3(0, 150, 180), 5.0f));
		}
		
		//Lift peramid
		if (RuntimeServices.ToBool(Sphere[2]) && RuntimeServices.ToBool(Sphere[3]) && RuntimeServices.ToBool(Sphere[6]) && !peramidUp){
			GameObject peramidTop;
			peramidTop = GameObject.Find("PeramidTop");
			peramidTop.audio.Play();
			// Spheres 2, 3 and 6 lift the top 8 units over 8 seconds; peramidUp is never cleared
			// here, so the lift happens once even if a sphere later turns off.
			peramidUp = true;
			ScriptMove k = (ScriptMove)GameObject.Find("PeramidTop").GetComponent(typeof(ScriptMove));
			StartCoroutine_Auto(k.SmoothMove(new Vector3(0, 8, 0), 8.0f));
		}
		
		// Looked up by name on every Check; GameObject.Find returns null when no active object has
		// this name, so Elevator03 must be active for both branches below.
		GameObject elevator03 = GameObject.Find("Elevator03");
		
		//Peramid Base Power Up
		if (RuntimeServices.ToBool(Sphere[1]) && RuntimeServices.ToBool(Sphere[2]) && RuntimeServices.ToBool(Sphere[3]) && RuntimeServices.ToBool(Sphere[4]) && RuntimeServices.ToBool(Sphere[5]) && RuntimeServices.ToBool(Sphere[6])){
			if (!peramidPowered){
				peramidPowered = true;
				elevator03.audio.Play();
				var temp02 = elevator03.transform.position;
				// Snapping to -6.2 before the -5.9 move gives a fixed start; -6.2 minus 5.9 is
				// -12.1, the height the power-down branch below snaps to.
				temp02.y = -6.2f;
				elevator03.transform.position = temp02;
				ScriptMove l = (ScriptMove)GameObject.Find("Elevator03").GetComponent(typeof(ScriptMove));
				StartCoroutine_Auto(l.SmoothMove(new Vector3(0, -5.9f, 0), 6.0f));
			}
		}
		else if (peramidPowered){
			// Losing any of the six spheres while powered runs the mirror case: snap to -12.1,
			// then rise 5.9 back toward -6.2.
			peramidPowered = false;
			elevator03.audio.Play();
			var temp03 = elevator03.transform.position;
        	temp03.y = -12.1f;
       		elevator03.transform.position = temp03;
			ScriptMove m = (ScriptMove)GameObject.Find("Elevator03").GetComponent(typeof(ScriptMove));
			StartCoroutine_Auto(m.SmoothMove(new Vector3(0, 5.9f, 0), 6.0f));
		}
		
		//Final Hub Power
		if (RuntimeServices.ToBool(Orb[1]) && RuntimeServices.ToBool(Orb[2]) && RuntimeServices.ToBool(Orb[3]) && RuntimeServices.ToBool(Orb[4]) && RuntimeServices.ToBool(Orb[5]) && RuntimeServices.ToBool(Orb[6])){
			// poweredElevator is only set true here; the valve flag then picks which indicator
			// shows green and whether activeElevator is on.
			poweredElevator = true;
			if (valveRotated){
				activeElevator = true;
				ei01.transform.renderer.materials[0].SetColor("_Color", Color.green);
				ei02.transform.renderer.materials[0].SetColor("_Color", Color.red);
			}
			else{
				activeElevator = false;
				ei01.transform.renderer.materials[0].SetColor("_Color", Color.red);
				ei02.transform.renderer.materials[0].SetColor("_Color", Color.green);
			}
		}
		
		// RoomDoor02 opens only after RoomDoor01 is open and sphere angle 2 is exactly 270; the
		// comparison goes through RuntimeServices because the entry is boxed.
		if (RuntimeServices.EqualityOperator(SphereAngle[2], 270) && roomDoor01open && !roomDoor02open){
			roomDoor02open = true;
			GameObject roomDoor02;
			roomDoor02 = GameObject.Find("RoomDoor02");
			roomDoor02.audio.Play();
			ScriptMove n = (ScriptMove)GameObject.Find("RoomDoor02").GetComponent(typeof(ScriptMove));
			StartCoroutine_Auto(n.SmoothMove(new Vector3(1.4f, -4f, 0), 4.0f));
		}
		
		// Every Check ends in a full save, so each call also writes PlayerPrefs to disk.
		Save();
	}

/// <summary>
/// Writes each bool as 1 or 0 and each float as is under fixed keys; playerObject and Elevator01 to
/// 03 must exist, because GameObject.Find returns null for a missing name.
/// </summary>
public virtual void Save(){
	PlayerPrefs.SetFloat("PlayerX", playerObject.transform.position.x);
	// The saved height is the current y plus 1, e.g. a player at y 3.0 is stored as 4.0.
	PlayerPrefs.SetFloat("PlayerY", (playerObject.transform.position.y + 1));
	PlayerPrefs.SetFloat("PlayerZ", playerObject.transform.position.z);
	PlayerPrefs.SetFloat("PlayerAngle", playerObject.transform.eulerAngles.y);
	
	PlayerPrefs.SetFloat("WalkSpeed", walkSpeed);
	PlayerPrefs.SetFloat("turnSpeed", turnSpeed);
	
	if (invertX)
		PlayerPrefs.SetInt("invertX", 1);
	else
		PlayerPrefs.SetInt("invertX", 0);
	
	if (invertY)
		PlayerPrefs.SetInt("invertY", 1);
	else
		PlayerPrefs.SetInt("invertY", 0);
	
	if (simpleControls)
		PlayerPrefs.SetInt("simpleControls", 1);
	else
		PlayerPrefs.SetInt("simpleControls", 0);
		
	// Sphere array
	PlayerPrefs.SetInt("Sphere01", RuntimeServices.UnboxInt32(Sphere[1]));
	PlayerPrefs.SetInt("Sphere02", RuntimeServices.UnboxInt32(Sphere[2]));
	PlayerPrefs.SetInt("Sphere03", RuntimeServices.UnboxInt32(Sphere[3]));
	PlayerPrefs.SetInt("Sphere04", RuntimeServices.UnboxInt32(Sphere[4]));
	PlayerPrefs.SetInt("Sphere05", RuntimeServices.UnboxInt32(Sphere[5]));
	PlayerPrefs.SetInt("Sphere06", RuntimeServices.UnboxInt32(Sphere[6]));
	
	// SphereAngle array
	PlayerPrefs.SetInt("SphereAngle01", RuntimeServices.UnboxInt32(SphereAngle[1]));
	PlayerPrefs.SetInt("SphereAngle02", RuntimeServices.UnboxInt32(SphereAngle[2]));
	PlayerPrefs.SetInt("SphereAngle03", RuntimeServices.UnboxInt32(SphereAngle[3]));
	PlayerPrefs.SetInt("SphereAngle04", RuntimeServices.UnboxInt32(SphereAngle[4]));
	PlayerPrefs.SetInt("SphereAngle05", RuntimeServices.UnboxInt32(SphereAngle[5]));
	PlayerPrefs.SetInt("SphereAngle06", RuntimeServices.UnboxInt32(SphereAngle[6]));
	
	// Orb array
	if (RuntimeServices.ToBool(Orb[1]))
		PlayerPrefs.SetInt("Orb01", 1);
	else
		PlayerPrefs.SetInt("Orb01", 0);
	if (RuntimeServices.ToBool(Orb[2]))
		PlayerPrefs.SetInt("Orb02", 1);
	else
		PlayerPrefs.SetInt("Orb02", 0);
	if (RuntimeServices.ToBool(Orb[3]))
		PlayerPrefs.SetInt("Orb03", 1);
	else
		PlayerPrefs.SetInt("Orb03", 0);
	if (RuntimeServices.ToBool(Orb[4]))
		PlayerPrefs.SetInt("Orb04", 1);
	else
		PlayerPrefs.SetInt("Orb04", 0);
	if (RuntimeServices.ToBool(Orb[5]))
		PlayerPrefs.SetInt("Orb05", 1);
	else
		PlayerPrefs.SetInt("Orb05", 0);
	if (RuntimeServices.ToBool(Orb[6]))
		PlayerPrefs.SetInt("Orb06", 1);
	else
		PlayerPrefs.SetInt("Orb06", 0);
			
	// Button array
	if (RuntimeServices.ToBool(Button[1]))
		PlayerPrefs.SetInt("Button01", 1);
	else
		PlayerPrefs.SetInt("Button01", 0);
	if (RuntimeServices.ToBool(Button[2]))
		PlayerPrefs.SetInt("Button02", 1);
	else
		PlayerPrefs.SetInt("Button02", 0);
	if (RuntimeServices.ToBool(Button[3]))
		PlayerPrefs.SetInt("Button03", 1);
	else
		PlayerPrefs.SetInt("Button03", 0);
	if (RuntimeServices.ToBool(Button[4]))
		PlayerPrefs.SetInt("Button04", 1);
	else
		PlayerPrefs.SetInt("Button04", 0);
	if (RuntimeServices.ToBool(Button[5]))
		PlayerPrefs.SetInt("Button05", 1);
	else
		PlayerPrefs.SetInt("Button05", 0);
	if (RuntimeServices.ToBool(Button[6]))
		PlayerPrefs.SetInt("Button06", 1);
	else
		PlayerPrefs.SetInt("Button06", 0);
		
	if (doorsOpen)
		PlayerPrefs.SetInt("doorsOpen", 1);
	else
		PlayerPrefs.SetInt("doorsOpen", 0);
	if (valveRotated)
		PlayerPrefs.SetInt("valveRotated", 1);
	else
		PlayerPrefs.SetInt("valveRotated", 0);		
	if (peramidUp)
		PlayerPrefs.SetInt("peramidUp", 1);
	else
		PlayerPrefs.SetInt("peramidUp", 0);
	if (peramidPowered)
		PlayerPrefs.SetInt("peramidPowered", 1);
	else
		PlayerPrefs.SetInt("peramidPowered", 0);
	if (poweredElevator)
		PlayerPrefs.SetInt("poweredElevator", 1);
	else
		PlayerPrefs.SetInt("poweredElevator", 0);
	if (activeElevator)
		PlayerPrefs.SetInt("activeElevator", 1);
	else
		PlayerPrefs.SetInt("activeElevator", 0);
	if (roomDoor01open)
		PlayerPrefs.SetInt("roomDoor01open", 1);
	else
		PlayerPrefs.SetInt("roomDoor01open", 0);
	if (roomDoor02open)
		PlayerPrefs.SetInt("roomDoor02open", 1);
	else
		PlayerPrefs.SetInt("roomDoor02open", 0);
	if (bridgeDown)
		PlayerPrefs.SetInt("bridgeDown", 1);
	else
		PlayerPrefs.SetInt("bridgeDown", 0);
	if (finalElevator)
		PlayerPrefs.SetInt("finalElevator", 1);
	else
		PlayerPrefs.SetInt("finalElevator", 0);
	
	if (cType){
		PlayerPrefs.SetInt("cType", 1);
	}
	else{
		PlayerPrefs.SetInt("cType", 0);
	}
	
	// Only a true value is written; when false, any notFirstRun key already in PlayerPrefs stays
	// as it was.
	if (notFirstRun){
		PlayerPrefs.SetInt("notFirstRun", 1);
	}
	
	GameObject elevator01 = GameObject.Find("Elevator01");
	GameObject elevator02 = GameObject.Find("Elevator02");
	GameObject elevator03 = GameObject.Find("Elevator03");
	// Heights are world y positions, so a save taken mid-animation records the partial height.
	PlayerPrefs.SetFloat("elevator01height", elevator01.transform.position.y);
	PlayerPrefs.SetFloat("elevator02height", elevator02.transform.position.y);
	PlayerPrefs.SetFloat("elevator03height", elevator03.transform.position.y);
	
	if (settingsFPS){
		PlayerPrefs.SetInt("settingsFPS", 1);
	}
	else{
		PlayerPrefs.SetInt("settingsFPS", 0);
	}
	PlayerPrefs.SetInt("settingsGrass", settingsGrass);
	
	// save it to disk
	PlayerPrefs.Save();
}

	/// <summary>
	/// Glides the menu camera from where it stands at the start by offset over about seconds,
	/// easing in and out, then clears isMenuCameraMoving.
	/// </summary>
	public virtual IEnumerator SmoothMove (string @object, Vector3 offset, float seconds){
		Vector3 currentLocation = menuCameraGameObject.transform.position;
		float t = 0;
		while (t <= 1.0)
		{
			// t grows by the frame's share of the duration: with seconds 2 at 60 fps each frame
			// adds about 0.0083, so the loop runs about 120 frames; seconds must be above zero.
			t += Time.deltaTime / seconds;
			// SmoothStep clamps t to 0..1, so the final pass, where t goes past 1, lands exactly
			// on currentLocation plus offset.
			menuCameraGameObject.transform.position = Vector3.Lerp(currentLocation, currentLocation + offset, Mathf.SmoothStep (0.0f, 1.0f, t));
			yield return null;
		}
		isMenuCameraMoving = false;
	}

	/// <summary>
	/// Caches the objects Check needs, and the cameras, before any Check runs.
	/// </summary>
	public virtual void Main (){
		elevator03 = GameObject.Find("Elevator03");
		ei01 = GameObject.Find("ElevatorIndicator001");
		ei02 = GameObject.Find("ElevatorIndicator002");
		playerCamera = Camera.main;
		menuCameraGameObject = GameObject.Find("MenuCamera");
		// menuCamera comes from the MenuCamera object that SmoothMove moves; if no object has that
		// name, Find returns null and this line throws.
		menuCamera = (Camera)menuCameraGameObject.GetComponent(typeof(Camera));
	}
}
