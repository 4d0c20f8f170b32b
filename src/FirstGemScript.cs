using UnityEngine;

public class FirstGemScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		transform.GetChild(0).GetComponent<Animation>().Play("Slatkis pad1");
	}
}
