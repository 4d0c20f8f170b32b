using UnityEngine;

//A UI panel that MenuManager shows and closes (CurrentMenu, ShowMenu, CloseMenu): IsOpen drives the panel's
//Animator bool "IsOpen", whose open and close animations bring the panel in and out.
public class Menu : MonoBehaviour
{
	public bool IsOpen
	{
		set { GetComponent<Animator>().SetBool("IsOpen", value); }
	}
}
