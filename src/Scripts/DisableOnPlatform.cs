using UnityEngine;

public class DisableOnPlatform : MonoBehaviour
{
	public bool disableOnAndroid = false;
    public bool disableOnAmazon = false;
    public bool disableOnIOS = false;
    public bool disableOnWindows = false;

	void Awake()
	{
		if (disableOnAndroid)
		{
			this.gameObject.SetActive(false);
		}
	}
}
