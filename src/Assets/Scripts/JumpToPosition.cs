using UnityEngine;
using System.Collections;

//On the enemy's projectiles (thrown stone, ice, fireball, infection): Jump() throws the object from where it is
//along an arc onto board cell (x, y) (a cell's world position is its place in mainMatrix). It lands exactly
//there, since InGameManager waits for the projectile's position to reach the cell before it breaks the gem.
public class JumpToPosition : MonoBehaviour
{
	public int x;
	public int y;
	//seconds in the air
	public float duration = 0.5f;
	//height of the arc above the straight line
	public float height = 2f;

	public void Jump()
	{
		StopCoroutine("Flight");
		StartCoroutine("Flight");
	}

	IEnumerator Flight()
	{
		Vector3 start = transform.position;
		Vector3 target = new Vector3(x, y, start.z);
		float t = 0f;
		while (t < 1f)
		{
			transform.position = Vector3.Lerp(start, target, t) + Vector3.up * height * 4f * t * (1f - t);
			yield return null;
			t += Time.deltaTime / duration;
		}
		transform.position = target;
	}
}
