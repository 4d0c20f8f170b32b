/*
 * Inspector-filled link between a quest, its map object and a location name.
 */
using UnityEngine;

public class EventHolder : MonoBehaviour {

	public EventScript quest;
	public GameObject mapLocationRef;


	public string locationName;
}
