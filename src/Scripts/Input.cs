using UnityEngine;

//The game's own Input. Every unqualified "Input." in the scripts finds this class before UnityEngine.Input; it
//hands on the engine's mouse and keys, and reports nothing pressed while user interaction is turned off
//(ZenvirixCMS turns it off while its native window covers the game). A component, so scenes can hold it.
public class Input : MonoBehaviour
{
	private static bool userInteraction = true;

	public static Vector3 mousePosition
	{
		get { return UnityEngine.Input.mousePosition; }
	}

	public static bool multiTouchEnabled
	{
		set { UnityEngine.Input.multiTouchEnabled = value; }
	}

	public static bool simulateMouseWithTouches
	{
		set { UnityEngine.Input.simulateMouseWithTouches = value; }
	}

	public static bool GetMouseButtonDown(int button)
	{
		return userInteraction && UnityEngine.Input.GetMouseButtonDown(button);
	}

	public static bool GetMouseButtonUp(int button)
	{
		return userInteraction && UnityEngine.Input.GetMouseButtonUp(button);
	}

	public static bool GetMouseButton(int button)
	{
		return userInteraction && UnityEngine.Input.GetMouseButton(button);
	}

	public static bool GetKeyUp(KeyCode key)
	{
		return userInteraction && UnityEngine.Input.GetKeyUp(key);
	}

	public static void TurnOffUserInteraction()
	{
		userInteraction = false;
	}

	public static void TurnOnUserInteraction()
	{
		userInteraction = true;
	}
}
