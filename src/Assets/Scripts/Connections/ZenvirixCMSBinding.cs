/*
 * Passes an app signature string to a native function linked into the iOS player, and does nothing
 * on other platforms.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class ZenvirixCMSBinding : MonoBehaviour {

	[DllImport("__Internal")]
	private static extern void _sendMessage (string appSignature);	
	
	public static void sendMessage (string appSignature) {
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_sendMessage (appSignature);
		}
	}
}
