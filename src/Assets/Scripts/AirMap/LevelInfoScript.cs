using UnityEngine;

//On an info badge of LevelInfoPoolManager: enabled while the badge hangs on a level (the pool switches it on and
//off). A regular badge whose level has left the screen goes back to the pool, for the levels coming into view
//(SingleLevelInfo); the single weekly and daily badges stay on their level.
public class LevelInfoScript : MonoBehaviour
{
	void Update()
	{
		LevelInfoPoolManager pool = LevelInfoPoolManager.activeObject;
		if (gameObject != pool.weekly && gameObject != pool.daily && !MapSceneScript.viewRectHide.Contains(transform.position))
		{
			pool.ReturnLevelToPool(gameObject);
		}
	}
}
