using UnityEngine;

//On the cave and the oblivion holders (MapSceneScript.caveHolder, oblivionHolder). caveLevel is the number of the
//cave being entered: MapSceneScript opens the holder and moves that cave ("CaveInstanceHolder" + caveLevel, a child
//of the holder's first child) into view. GoToCaveStart, sent when the player leaves, puts the caves back where
//they stand in the scene and closes the holder once the camera has zoomed back to the map.
public class CaveEvents : MonoBehaviour
{
	public static string caveLevel;

	//seconds the camera takes to get back to the map (MapSceneScript.ExitedCave)
	public float closeDelay = 1.5f;
	private Vector3[] startPositions;

	void Awake()
	{
		Transform caves = transform.GetChild(0);
		startPositions = new Vector3[caves.childCount];
		for (int i = 0; i < caves.childCount; i++)
		{
			startPositions[i] = caves.GetChild(i).localPosition;
		}
	}

	void GoToCaveStart()
	{
		Invoke("CloseCave", closeDelay);
	}

	void CloseCave()
	{
		Transform caves = transform.GetChild(0);
		for (int i = 0; i < startPositions.Length && i < caves.childCount; i++)
		{
			caves.GetChild(i).localPosition = startPositions[i];
		}
		gameObject.SetActive(false);
	}
}
