/*
 * Collects keyboard, joystick, mouse and touch input and answers per-layer queries. The static
 * getters attach the component on first use. Its Update then turns raw touch and joystick state
 * into held flags and one-frame begin and end edges, and blends mouse and touch movement into a
 * shared direction. Every getter compares its layer argument with the static current layer and
 * reports nothing for any other layer, so only one consumer, such as a menu or the player, sees
 * input at a time.
 */
using UnityEngine;

public class InputSingleton : MonoBehaviour
{
	public const int NO_LAYER			= 0;
	public const int MENU_LAYER			= 1;
	public const int PLAYER_LAYER		= 2;

	private static InputSingleton singleton = null;
	
	private bool started;
	private Vector3 startMousePos = Vector3.zero;
	private Vector3 preMousePos = Vector3.zero;
	
	/// <summary>
	/// Current input owner. It starts at NO_LAYER, so every getter reports nothing until a caller
	/// assigns layer.
	/// </summary>
	private static int mLayer = NO_LAYER;
	
	public static bool touchActionBegin = false;
	public static bool touchActing = false;
	public static bool touchActionEnd = false;
	
	/// <summary>
	/// The Begin and End flags are edges. Update sets one on the frame the held state changes and
	/// clears it on the next Update, so each stays true for a single frame.
	/// </summary>
	private static bool joystickDirectBegin = false;
	private static bool touchDirectBegin = false;
	private static bool joystickDirectEnd = false;
	private static bool touchDirectEnd = false;
	private static bool joystickDirected = false;
	private static bool touchDirected = false;

	/// <summary>
	/// The blends in Update move this between vectors no longer than 1, so its length stays within
	/// 1.
	/// </summary>
	private static Vector2 mouseDirection = Vector3.zero;
	private static Vector2 touchDirection = Vector3.zero;
	
	void Update()
	{
		touchDirection = Vector3.zero;
		
		if (Input.multiTouchEnabled)
		{
			float scrWidth = Screen.width;
			float scrHeight = Screen.height;
			Vector2 touchCompoundDelta = Vector2.zero;
			bool preTouchDirected = touchDirected;
			bool preTouchActing = touchActing;

			// More than one finger counts as the action button, while any touch at all counts as
			// steering.
			touchActing = Input.touchCount > 1;
			touchDirected = false;

			foreach (Touch touch in Input.touches)
			{
				touchDirected = true;
				touchCompoundDelta += touch.deltaPosition;
			}

			if (touchDirectBegin)
			{
				touchDirectBegin = false;
			}
			if (touchDirectEnd)
			{
				touchDirectEnd = false;
			}

			// These compare against the values saved before the loop. For example, one finger
			// landing this frame sets touchDirected and touchDirectBegin, and lifting it later
			// sets touchDirectEnd for one frame.
			if (!preTouchDirected && touchDirected)
			{
				touchDirectBegin = true;
			}
			if (preTouchDirected && !touchDirected)
			{
				touchDirectEnd = true;
			}

			if (touchActionBegin)
			{
				touchActionBegin = false;
			}
			if (touchActionEnd)
			{
				touchActionEnd = false;
			}

			if (!preTouchActing && touchActing)
			{
				touchActionBegin = true;
			}
			if (preTouchActing && !touchActing)
			{
				touchActionEnd = true;
			}
			
			touchCompoundDelta = Vector2.ClampMagnitude(touchCompoundDelta, 1.0f);

			// The blend weight is the delta's own length. A delta of length 0.25 moves the
			// direction a quarter of the way toward it, and a delta of length 1 replaces it
			// outright.
			mouseDirection = Vector2.Lerp(mouseDirection, touchCompoundDelta, touchCompoundDelta.magnitude);
			Vector2.ClampMagnitude(mouseDirection, 1.0f);
		}
		
		// While this button is up, mouseDirection is zeroed here, which also discards the touch
		// blend computed above.
		if (Input.GetButton("Mouse Refrect"))
		{
			// Each axis is clamped to [-1, 1] and then the vector to length 1, so (1, 1) becomes
			// about (0.707, 0.707).
			Vector2 mouseDelta = new Vector2(Mathf.Clamp(Input.GetAxis("Mouse X"), -1.0f, 1.0f), Mathf.Clamp(Input.GetAxis("Mouse Y"), -1.0f, 1.0f));

			mouseDelta = Vector2.ClampMagnitude(mouseDelta, 1.0f);

			mouseDirection = Vector2.Lerp(mouseDirection, mouseDelta, mouseDelta.magnitude);
			Vector2.ClampMagnitude(mouseDirection, 1.0f);
		}
		else
		{
			mouseDirection = Vector3.zero;
		}

		bool preJoystickDirected = joystickDirected;

		// Any non-zero joystick axis counts as held. The edge flags below follow the same
		// one-frame pattern as the touch flags.
		joystickDirected = Input.GetAxis("Joystick X") != 0.0f || Input.GetAxis("Joystick Y") != 0.0f;
		
		if (joystickDirectBegin)
		{
			joystickDirectBegin = false;
		}
		if (joystickDirectEnd)
		{
			joystickDirectEnd = false;
		}
		
		if (!preJoystickDirected && joystickDirected)
		{
			joystickDirectBegin = true;
		}
		if (preJoystickDirected && !joystickDirected)
		{
			joystickDirectEnd = true;
		}
		
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Screen.fullScreen = !Screen.fullScreen;
		}
	}

	void OnGUI()
	{
		// Reading rawType sees the release even after a GUI control has used the event. A release
		// outside the window resets all axes and buttons so none stay held.
		if (Event.current.rawType == EventType.MouseUp)
		{
			Vector3 mousePos = Input.mousePosition;

			if (mousePos.x < 0.0f || mousePos.y < 0.0f || mousePos.x >= Screen.width || mousePos.y >= Screen.height)
			{
				Input.ResetInputAxes();
			}
		}
	}

	private static void Initialize()
	{
		// Adds this component to the shared system object on the first query. Update, and with it
		// the touch and joystick flags, only runs after that.
		if (singleton == null)
		{
			singleton = SystemSingleton.systemObject.AddComponent<InputSingleton>();
		}
	}

	public static int layer
	{
		get { return mLayer; }
		set { mLayer = value; }
	}
	
	public static bool getActionBegin(int layer)
	{
		Initialize();
		
		if (layer != mLayer)
		{
			return false;
		}
		
		return Input.GetButtonDown("Action") || touchActionBegin;
	}

	public static bool getActing(int layer)
	{
		Initialize();
		
		if (layer != mLayer)
		{
			return false;
		}
		
		return Input.GetButton("Action") || touchActing;
	}
	
	public static bool getActionEnd(int layer)
	{
		Initialize();
		
		if (layer != mLayer)
		{
			return false;
		}
		
		return Input.GetButtonUp("Action") || touchActionEnd;
	}
	
	public static bool getDirectBegin(int layer)
	{
		Initialize();

		if (layer != mLayer)
		{
			return false;
		}
		
		// Keyboard and mouse-button edges come straight from Unity, while joystick and touch edges
		// come from the flags set in Update.
		return
			Input.GetButtonDown("Keyboard X") ||
			Input.GetButtonDown("Keyboard Y") ||
			joystickDirectBegin ||
			touchDirectBegin || 
			Input.GetButtonDown("Mouse Refrect");
	}

	public static bool getDirectEnd(int layer)
	{
		Initialize();

		if (layer != mLayer)
		{
			return false;
		}
		
		return
			Input.GetButtonUp("Keyboard X") ||
			Input.GetButtonUp("Keyboard Y") ||
			joystickDirectEnd ||
			touchDirectEnd ||
			Input.GetButtonUp("Mouse Refrect");
	}

	public static bool getDirected(int layer)
	{
		Initialize();

		if (layer != mLayer)
		{
			return false;
		}
		
		return
			Input.GetButton("Keyboard X") ||
			Input.GetButton("Keyboard Y") ||
			joystickDirected ||
			touchDirected ||
			Input.GetButton("Mouse Refrect");
	}

	public static Vector3 getDirection(int layer)
	{
		Initialize();

		if (layer != mLayer)
		{
			return Vector3.zero;
		}

		if (getDirected(layer))
		{
			// Keyboard and joystick axes are summed before clamping, so both pushed fully right
			// give 2, clamped to 1. The 2D y becomes world z and world y stays 0.
			Vector2 dir = Vector3.zero;
			
			dir.x = Input.GetAxis("Keyboard X") + Input.GetAxis("Joystick X");
			dir.y = Input.GetAxis("Keyboard Y") + Input.GetAxis("Joystick Y");
			
			dir = Vector2.ClampMagnitude(dir + mouseDirection + touchDirection, 1.0f);
			
			return new Vector3(dir.x, 0.0f, dir.y);
		}

		return Vector3.zero;
	}

	public static Vector2 getDirection2D(int layer)
	{
		Initialize();

		Vector2 dir = Vector2.zero;

		if (layer != mLayer)
		{
			return dir;
		}

		if (getDirected(layer))
		{
			// Unlike getDirection, this does not add touchDirection.
			dir.x = Input.GetAxis("Keyboard X") + Input.GetAxis("Joystick X");
			dir.y = Input.GetAxis("Keyboard Y") + Input.GetAxis("Joystick Y");

			dir = Vector2.ClampMagnitude(dir + mouseDirection, 1.0f);
		}

		return dir;
	}
	
	public static bool getDirectionLeft(int layer)
	{
		// The 0.99 threshold needs an almost full push along one axis, so a diagonal of about
		// (0.707, 0.707) counts as none of the four directions.
		return getDirection2D(layer).x < -0.99;
	}

	public static bool getDirectionRight(int layer)
	{
		return getDirection2D(layer).x > 0.99;
	}

	public static bool getDirectionUp(int layer)
	{
		return getDirection2D(layer).y > 0.99;
	}

	public static bool getDirectionDown(int layer)
	{
		return getDirection2D(layer).y < -0.99;
	}
}
