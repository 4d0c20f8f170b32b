/*
 * Shows, hides or removes a map gate or key by deriving a level id from the object name: the text
 * before '#', then the part after the first '_'. For example, "Map_Level3#2" gives "Level3", and a
 * gate checks "Gate3". An unlocked gate deactivates itself; otherwise the key starts at zero
 * scale. Update then plays its animation as it scrolls into view.
 */
using System;
using UnityEngine;
public class GateKeyScript : MonoBehaviour
{
	private void Start()
	{
		// Any failed lookup or name split skips the rest of setup, so keyoff stays false and the
		// script stays enabled.
		try
		{
			if (this.isGate)
			{
				if (LevelsManager.activeObject.unlockedGates[base.name.Split(new char[]
				{
					'#'
				})[0].Split(new char[]
				{
					'_'
				}, 2)[1].Replace("Level", "Gate")])
				{
					this.UnlockedGate();
				}
				else
				{
					if (LevelsManager.activeObject.levelsList[base.name.Split(new char[]
					{
						'#'
					})[0].Split(new char[]
					{
						'_'
					}, 2)[1]].starsNumber <= 0)
					{
						this.keyoff = true;
					}
					// Zero scale keeps the key hidden until Update's animation plays.
					base.transform.GetChild(0).GetChild(0).localScale = Vector3.zero;
				}
			}
			else
			{
				if (LevelsManager.activeObject.levelsList[base.name.Split(new char[]
				{
					'#'
				})[0].Split(new char[]
				{
					'_'
				}, 2)[1]].starsNumber <= 0)
				{
					this.keyoff = true;
				}
				base.transform.GetChild(0).GetChild(0).localScale = Vector3.zero;
			}
		}
		catch
		{
		}
		if (this.keyoff)
		{
			base.enabled = false;
		}
	}

	private void UnlockedGate()
	{
		if (this.isGate)
		{
			base.transform.gameObject.SetActive(false);
			// Destroy is deferred until the end of the frame, so the name lookup below still runs.
			UnityEngine.Object.Destroy(this);
			// If the level's "_1" entry has a negative star count, it is reset through SetProgress
			// with zeros.
			if (LevelsManager.activeObject.levelsList[base.name.Split(new char[]
			{
				'#'
			})[0].Split(new char[]
			{
				'_'
			}, 2)[1] + "_1"].starsNumber < 0)
			{
				LevelsManager.activeObject.SetProgress(base.name.Split(new char[]
				{
					'#'
				})[0].Split(new char[]
				{
					'_'
				}, 2)[1] + "_1", 0, 0);
			}
		}
	}

	private void Update()
	{
		if (!this.keyoff && !MapSceneScript.activeObject.storyActive && !MapSceneScript.zoomOutBool && MapSceneScript.moved)
		{
			// The key appears inside viewRectShow but only hides once outside viewRectHide, so it
			// does not flicker near the edge.
			if (MapSceneScript.viewRectShow.Contains(base.transform.position))
			{
				if (!this.visible)
				{
					this.visible = true;
					base.transform.GetChild(0).GetChild(0).GetComponent<Animation>().Play();
					base.transform.GetChild(0).GetChild(0).GetComponent<Animation>().PlayQueued("KeyMapIdle");
				}
			}
			else if (!MapSceneScript.viewRectHide.Contains(base.transform.position) && this.visible)
			{
				this.visible = false;
				base.transform.GetChild(0).GetChild(0).localScale = Vector3.zero;
			}
		}
	}

	private bool keyoff;

	public bool isGate;

	private bool visible;
}
