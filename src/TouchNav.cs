/*
 * Turns touch input into first-person look and movement for a CharacterController, in one of two
 * layouts chosen by Control.simpleControls. Start sizes the on-screen buttons from the screen DPI
 * and then calls setGUI to place the menu button and show or hide the movement buttons. Each
 * Update reads every touch, records which finger plays the left or right role, and turns it into
 * leftFingerInput for movement and rightFingerInput for looking. It then applies that input unless
 * Control.inMenu is set. A short tap calls interactWith, which raycasts from the screen centre.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using System.Runtime.CompilerServices;

[Serializable]
public partial class TouchNav : MonoBehaviour
{
	/// <summary>
	/// Static, so the yaw accumulated here is shared by every TouchNav instance.
	/// </summary>
	[NonSerialized]
	public static float rotationX;

	public GameObject icon;

	public GUITexture buttonForward;

	public GUITexture buttonBack;

	public GUITexture buttonRun;

	public GUITexture buttonMenu;

	public Transform cameraPivot;

	public float speed;

	public int moveStickDiff;

	public float rotationY;

	public int minimumY;

	public int maximumY;

	/// <summary>
	/// Held as object and compared through RuntimeServices.EqualityOperator. It is null until a
	/// touch begins and is set to -1 when the tracked finger lifts.
	/// </summary>
	private object rightFingerID;

	private object leftFingerID;

	/// <summary>
	/// Where the look finger came down, compared with its release point to tell a tap from a drag.
	/// </summary>
	private Vector2 rightFingerCenter;

	/// <summary>
	/// Origin of the virtual stick in the full layout; the drag offset from here drives movement.
	/// </summary>
	private Vector2 leftFingerCenter;

	private Vector2 mDiff;

	private Vector2 leftFingerInput;

	private Vector2 rightFingerInput;

	private Vector3 moveDirection;

	private Transform thisTransform;

	private CharacterController character;

	private Vector3 cameraVelocity;

	private Vector3 velocity;

	private float movementOriginX;

	private float movementOriginY;

	private RaycastHit hit;

	private Ray ray;

	private bool fingerDown;

	private Vector2 screenCenter;

	/// <summary>
	/// Divides pixel distances so the stick and tap thresholds scale with screen density.
	/// </summary>
	private float GUIscale;

	private Renderer[] allRenderers;

	private GameObject visualMenu;

	public TouchNav()
	{
		speed = 4;
		moveStickDiff = 100;
		minimumY = -20;
		maximumY = 20;
		// Only a default; Start recomputes it from the real screen size.
		screenCenter = new Vector2(400f, 240f);
	}

	public virtual void Start()
	{

		thisTransform = (Transform)GetComponent(typeof(Transform));

		character = (CharacterController)GetComponent(typeof(CharacterController));

		// Integer division, so a width of 1025 gives 512.
		screenCenter = new Vector2(Screen.width / 2, Screen.height / 2);

		if (Screen.dpi > 0)
		{
			// For example, a DPI of 327 gives 1.5, which makes the 165-unit buttons about 247
			// pixels.
			GUIscale = Screen.dpi / 218;
		}
		else
		{
			GUIscale = 1.5f;
		}

		// Rect is a struct, so the inset is copied, changed and assigned back, because a field of
		// a returned struct cannot be set in place.
		Rect inset = buttonBack.pixelInset;
		inset.width = 165 * GUIscale;
		buttonBack.pixelInset = inset;

		inset = buttonBack.pixelInset;
		inset.height = 165 * GUIscale;
		buttonBack.pixelInset = inset;

		inset = buttonForward.pixelInset;
		inset.width = 165 * GUIscale;
		buttonForward.pixelInset = inset;

		inset = buttonForward.pixelInset;
		inset.height = 165 * GUIscale;
		buttonForward.pixelInset = inset;

		inset = buttonRun.pixelInset;
		inset.width = 165 * GUIscale;
		buttonRun.pixelInset = inset;

		inset = buttonRun.pixelInset;
		inset.height = 165 * GUIscale;
		buttonRun.pixelInset = inset;

		inset = buttonMenu.pixelInset;
		inset.width = 80 * GUIscale;
		buttonMenu.pixelInset = inset;

		inset = buttonMenu.pixelInset;
		inset.height = 80 * GUIscale;
		buttonMenu.pixelInset = inset;

		float menuY = Screen.height - buttonMenu.pixelInset.height;

		inset = buttonMenu.pixelInset;
		inset.y = menuY;
		buttonMenu.pixelInset = inset;

		setGUI();
	}


	/// <summary>
	/// Hides only the three movement buttons, so the menu button stays visible.
	/// </summary>
	public virtual void hideGUI()
	{

		((GUITexture)buttonBack.GetComponent(typeof(GUITexture))).enabled = false;

		((GUITexture)buttonForward.GetComponent(typeof(GUITexture))).enabled = false;

		((GUITexture)buttonRun.GetComponent(typeof(GUITexture))).enabled = false;
	}

	public virtual void setGUI()
	{

		// Centres the button: for a width of 800 and an inset width of 120, x is 400 - 60 = 340.
		float menuX = Screen.width / 2 - buttonMenu.pixelInset.width / 2;

		Rect pixelInset = buttonMenu.pixelInset;

		pixelInset.x = menuX;

		buttonMenu.pixelInset = pixelInset;

		if (Control.simpleControls)
		{
			((GUITexture)buttonBack.GetComponent(typeof(GUITexture))).enabled = true;

			((GUITexture)buttonForward.GetComponent(typeof(GUITexture))).enabled = true;

			((GUITexture)buttonRun.GetComponent(typeof(GUITexture))).enabled = true;

			((GUITexture)buttonMenu.GetComponent(typeof(GUITexture))).enabled = true;
		}
		else
		{
			((GUITexture)buttonBack.GetComponent(typeof(GUITexture))).enabled = false;

			((GUITexture)buttonForward.GetComponent(typeof(GUITexture))).enabled = false;

			((GUITexture)buttonRun.GetComponent(typeof(GUITexture))).enabled = false;

			((GUITexture)buttonMenu.GetComponent(typeof(GUITexture))).enabled = true;
		}
	}

	public virtual void Update()
	{

		fingerDown = false;

		Touch[] touches = Input.touches;

		for (int i = 0; i < touches.Length; i++)
		{
			Touch touch = touches[i];
			fingerDown = true;

			// Fires when a touch is released over the menu button. It shows everything under
			// VisualMenu, swaps cameras and sets Control.inMenu, which stops the look and move
			// code below. The same touch is still handled further down.
			if (buttonMenu.HitTest(touch.position) && touch.phase == TouchPhase.Ended)
			{
				visualMenu = GameObject.Find("VisualMenu");
				allRenderers = visualMenu.GetComponentsInChildren<Renderer>();
				int j = 0;
				Renderer[] renderers = allRenderers;
				int count = renderers.Length;
				while (j < count)
				{
					renderers[j].enabled = true;
					j++;
				}
				Control.inMenu = true;

				Control.playerCamera.camera.enabled = false;
				Control.menuCamera.enabled = true;

				hideGUI();
			}

			if (Control.simpleControls)
			{
				if (touch.phase == TouchPhase.Began)
				{

					// The simple layout reserves the left fifth of the screen for buttons, so at a
					// width of 1000 that is x < 200.
					if (touch.position.x < Screen.width / 5)
					{
						leftFingerID = touch.fingerId;

						if (buttonForward.HitTest(touch.position))
						{
							// These values stay in place after the touch begins and are cleared
							// only by a release inside the left strip.
							leftFingerInput.y = 0.35f;
							continue;
						}

						if (buttonBack.HitTest(touch.position))
						{
							leftFingerInput.y = -0.35f;
							continue;
						}

						if (buttonRun.HitTest(touch.position))
						{
							leftFingerInput.y = 1f;
						}

						continue;
					}

					rightFingerID = touch.fingerId;

					rightFingerCenter = touch.position;
				}
				else if (touch.phase == TouchPhase.Moved)
				{

					// Only the tracked look finger rotates the view; its pixel delta is scaled by
					// smoothDeltaTime.
					if (RuntimeServices.EqualityOperator(rightFingerID, touch.fingerId))
					{
						rightFingerInput = touch.deltaPosition * Time.smoothDeltaTime;
					}
				}
				else if (touch.phase == TouchPhase.Stationary)
				{
					// Clears look input for a resting finger, or the last delta would keep turning
					// the view every frame.
					if (touch.position.x > Screen.width / 5)
					{
						rightFingerInput = new Vector2(0f, 0f);
					}
				}
				else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					// Releases are sorted by position, not finger ID, so any release in the left
					// strip stops walking.
					if (touch.position.x > Screen.width / 5)
					{
						rightFingerID = -1;
						rightFingerInput = new Vector2(0f, 0f);

						// A release counts as a tap when its distance from where the finger came
						// down, over GUIscale, is under 10. At GUIscale 1.5 that is under 15 pixels.
						if ((rightFingerCenter - touch.position).magnitude / GUIscale < 10f)
						{
							interactWith();
						}
					}
					else
					{
						leftFingerInput.y = 0f;
					}
				}
			}
			else if (touch.phase == TouchPhase.Began)
			{
				if (touch.position.x < Screen.width / 2)
				{
					leftFingerID = touch.fingerId;

					leftFingerCenter = touch.position;
				}
				else
				{
					rightFingerID = touch.fingerId;

					rightFingerCenter = touch.position;
				}
			}
			else if (touch.phase == TouchPhase.Moved)
			{

				if (touch.position.x < Screen.width / 2)
				{
					if (RuntimeServices.EqualityOperator(leftFingerID, touch.fingerId))
					{
						// Virtual stick: a 75-pixel drag at GUIscale 1.5 gives distance 50 and
						// input magnitude 0.5. The cap at 100 keeps the magnitude at most 1.
						mDiff = touch.position - leftFingerCenter;

						float distance = mDiff.magnitude / GUIscale;
						if (distance > 100f)
						{
							distance = 100f;
						}

						leftFingerInput = mDiff.normalized * distance / 100f;
					}
				}
				else
				{
					if (RuntimeServices.EqualityOperator(rightFingerID, touch.fingerId))
					{
						rightFingerInput = touch.deltaPosition * Time.smoothDeltaTime;
					}
				}
			}
			else if (touch.phase == TouchPhase.Stationary)
			{
				if (touch.position.x > Screen.width / 2)
				{
					rightFingerInput = new Vector2(0f, 0f);
				}
			}
			else
			{
				if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
				{
					continue;
				}
				// The left and right checks run independently, so a quick release on either side
				// counts as a tap.
				if (RuntimeServices.EqualityOperator(touch.fingerId, leftFingerID))
				{
					leftFingerID = -1;
					leftFingerInput = new Vector2(0f, 0f);

					if ((leftFingerCenter - touch.position).magnitude / GUIscale < 10f)
					{
						interactWith();
					}
				}
				if (!RuntimeServices.EqualityOperator(touch.fingerId, rightFingerID))
				{
					continue;
				}
				rightFingerID = -1;
				rightFingerInput = new Vector2(0f, 0f);

				if ((rightFingerCenter - touch.position).magnitude / GUIscale < 10f)
				{
					interactWith();
				}
			}
		}

		// Shifts the crosshair icon's texture offset by 0.5 while an Interactive object is within
		// 3 units of the screen centre.
		ray = Control.playerCamera.ScreenPointToRay(screenCenter);

		if (Physics.Raycast(ray, out hit, 3f))
		{
			if (!string.IsNullOrEmpty(hit.transform.tag) && hit.transform.tag == "Interactive")
			{
				icon.transform.renderer.materials[0].SetTextureOffset("_MainTex", new Vector2(0f, 0.5f));
			}
			else
			{
				icon.transform.renderer.materials[0].SetTextureOffset("_MainTex", new Vector2(0f, 0f));
			}
		}
		else
		{
			icon.transform.renderer.materials[0].SetTextureOffset("_MainTex", new Vector2(0f, 0f));
		}

		if (!Control.inMenu)
		{
			if (Control.invertX)
			{
				// Yaw grows by the horizontal swipe times 25 and Control.turnSpeed, with its sign
				// flipped when invertX is set.
				rotationX += rightFingerInput.x * 25 * (0f - Control.turnSpeed);
			}
			else
			{
				rotationX += rightFingerInput.x * 25 * Control.turnSpeed;
			}

			// Slerp at 0.2 per frame moves a fifth of the way toward the target each frame, so the
			// easing depends on frame rate.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0f, rotationX, 0f), 0.2f);

			if (Control.invertY)
			{
				rotationY += rightFingerInput.y * 25 * (0f - Control.turnSpeed);
			}
			else
			{
				rotationY += rightFingerInput.y * 25 * Control.turnSpeed;
			}

			// Pitch stays within minimumY to maximumY, which is -20 to 20 by default, and is
			// applied negated to the camera pivot.
			rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

			if (!Control.inMenu)
			{
				cameraPivot.localRotation = Quaternion.Slerp(cameraPivot.localRotation, Quaternion.Euler(0f - rotationY, 0f, 0f), 0.2f);
			}

			// Sideways input is halved: with input (1, 1), walkSpeed 1 and speed 4, strafe is 2
			// and forward is 4.
			moveDirection = thisTransform.TransformDirection(new Vector3(leftFingerInput.x / 2 * Control.walkSpeed, 0f, leftFingerInput.y * Control.walkSpeed));

			moveDirection *= speed;

			// Gravity is added every frame before the whole vector is scaled by smoothDeltaTime in
			// Move.
			moveDirection += Physics.gravity;

			if (!Control.inMenu)
			{
				character.Move(moveDirection * Time.smoothDeltaTime);
			}
		}
	}

	/// <summary>
	/// Casts the crosshair ray and clicks an object tagged "Interactive" within 3 units.
	/// </summary>
	public virtual void interactWith()
	{
		ray = Control.playerCamera.ScreenPointToRay(screenCenter);

		if (Physics.Raycast(ray, out hit, 3f) && hit.transform.tag == "Interactive")
		{
			// Lets tapped objects reuse the handler they use for mouse clicks.
			hit.transform.gameObject.SendMessage("OnMouseDown");
		}
	}

	public virtual void Main()
	{
	}
}
