/*
 * Stores a flag and a level name string, default "1", set in the inspector.
 */
using UnityEngine;

public class TestLevel : MonoBehaviour {

	public bool useScript;
	public string levelToTest = "1";

	void Awake () {
	
	}

}
