using UnityEngine;

public class Debug1 : MonoBehaviour
{
	/// <summary>
	/// Logs message to the Unity console.
	/// </summary>
	/// <param name="log">String or object to be converted to string representation for display.</param>
	public static void Log(System.Object log)
	{
	}
	public static void Log(System.Object log, UnityEngine.Object context)
	{
	}

	/// <summary>
	/// A variant of Debug.Log that logs a warning message to the console.
	/// </summary>
	/// <param name="log">String or object to be converted to string representation for display.</param>
	public static void LogWarning(System.Object log)
	{
	}
	public static void LogWarning(System.Object log, UnityEngine.Object context)
	{
	}

	/// <summary>
	/// A variant of Debug.Log that logs an error message to the console.
	/// </summary>
	/// <param name="log">String or object to be converted to string representation for display.</param>
	public static void LogError(System.Object log)
	{
	}
	public static void LogError(System.Object log, UnityEngine.Object context)
	{
	}
}
