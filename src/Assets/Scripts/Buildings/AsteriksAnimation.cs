using UnityEngine;

//The marker over a business building or a fixed event whose reward is ready (the building's first child).
//While enabled it shows its sprite (its own first child) and makes it pulse; on collecting, the building sets
//visible = false and enabled = false and hides the sprite, and the next enabling shows it again.
public class AsteriksAnimation : MonoBehaviour
{
	public bool visible;
	//speed of the pulse, in radians per second
	public float speed = 4f;
	private Vector3 startScale;

	void Awake()
	{
		startScale = transform.GetChild(0).localScale;
	}

	void Update()
	{
		Transform marker = transform.GetChild(0);
		if (!visible)
		{
			visible = true;
			marker.GetComponent<SpriteRenderer>().enabled = true;
		}
		marker.localScale = startScale * (1f + 0.15f * Mathf.Sin(Time.time * speed));
	}
}
