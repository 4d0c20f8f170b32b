/*
 * Invokes a named Java method on the current Unity Android activity, with no argument, one string,
 * int or object argument, or a packed notification string. Each overload looks up the UnityPlayer
 * class, reads its static currentActivity, makes the call, and disposes both Java handles through
 * using blocks. Any exception is caught and turned into a false return, so callers learn only
 * whether the call succeeded.
 */
using UnityEngine;
using System;

public class AndroidExtension
{

	public static Boolean CallMethod(String methodName)
	{
		try
		{
			using(AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
			{
				using(AndroidJavaObject jo = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call(methodName);
				}
			}
			return true;
		}
		catch
		{
			return false;
		}
	}
	public static Boolean CallMethod(String methodName, String value)
	{
		try
		{
			using(AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
			{
				using(AndroidJavaObject jo = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call(methodName, value);
				}
			}
			return true;
		}
		catch
		{
			return false;
		}
	}
	public static Boolean CallMethod(String methodName, int value)
	{
		try
		{
			using(AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
			{
				using(AndroidJavaObject jo = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call(methodName, value);
				}
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	public static Boolean CallMethod(String methodName, object value)
	{
		try
		{
			using(AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
			{
				using(AndroidJavaObject jo = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call(methodName, value);
				}
			}
			return true;
		}
		catch
		{
			return false;
		}
	}

	internal static bool CallMethod(string v, string text, int secDuration, int idNotification)
	{
		try
		{
			using(AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
			{
				using(AndroidJavaObject jo = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// The three values are packed into one pipe-separated string, so "Hi", 60, 7
					// becomes "Hi|60|7" and the Java method receives a single string argument.
					jo.Call(v, text+"|"+secDuration+"|"+idNotification);
				}
			}
			return true;
		}
		catch
		{
			// Only this overload logs the method name when the call fails; the others return false
			// silently.
			Debug.Log ("Error Contacting Android!" + v);
			return false;
		}
	}
}
