using UnityEngine;

public class DisableOnPlatform : MonoBehaviour
{
	public bool disableOnAndroid = false;
    public bool disableOnAmazon = false;
    public bool disableOnIOS = false;
    public bool disableOnWindows = false;

	void Awake()
	{
		bool disable = false;
#if UNITY_ANDROID
		disable = disableOnAndroid;
#elif UNITY_IOS
		disable = disableOnIOS;
#elif UNITY_STANDALONE_WIN || UNITY_WSA
		disable = disableOnWindows;
#endif
		if (disable)
		{
			this.gameObject.SetActive(false);
		}
	}
}
