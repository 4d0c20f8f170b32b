/*
 * Attaches one sprite reference to a game object, assigned in the inspector.
 */
using UnityEngine;

public class ImageHolder : MonoBehaviour
{
	public Sprite image;
}
