/*
 * Shows on a cave's label the stars earned across its branch's levels against the stars available.
 * It also grants one adventurer achievement step once every level there has stars. Caves whose
 * gate is locked are hidden.
 */
using UnityEngine;

public class CaveStars : MonoBehaviour {
	
	void Awake () {
		
		// Branch name is the third '_' part of the parent's name, cut at '#'; a parent named
		// "a_b_c#d" gives "c".
		string name = transform.parent.name.Split('_')[2].Split('#')[0];

		// Any exception, such as a short name or a missing gate key, is swallowed, leaving the
		// object active and its labels unchanged.
		try
		{
			if(LevelsManager.activeObject.unlockedGates["Gate_"+name])
			{
				
				int alreadyCollectedStars = 0;
				int totalStarsCollect = 0;
				bool hasseven = false;
				int stagesTotal = 0;
				int stagesFinished = 0;
				for(int i=0;i<LevelsManager.activeObject.branchesLevels.Length;i++)
				{
					if(LevelsManager.activeObject.branchesLevels[i].Split('_')[0]==name)
					{
						stagesTotal++;
						// Each level is worth one star, plus two more with moreStars; three
						// levels, one with moreStars, give 5.
						totalStarsCollect++;
						if(LevelsManager.activeObject.levelsList["Level_"+LevelsManager.activeObject.branchesLevels[i]].starsNumber>0)
						{
							stagesFinished++;
							alreadyCollectedStars+=LevelsManager.activeObject.levelsList["Level_"+LevelsManager.activeObject.branchesLevels[i]].starsNumber;
						}
						if(LevelsManager.activeObject.levelsList["Level_"+LevelsManager.activeObject.branchesLevels[i]].moreStars)
						{
							hasseven = true;
							totalStarsCollect+=2;
						}
					}
				}

				transform.GetChild (0).GetChild (0).TextMesh ().text = alreadyCollectedStars+"/"+totalStarsCollect;
				transform.GetChild (0).GetChild (0).GetChild(0).TextMesh ().text = alreadyCollectedStars+"/"+totalStarsCollect;

				// Granted once per branch through the Achi_ key, and only while the count is below
				// 10.
				if(GoogleManager.activeObject.adventurer<10 && PlayerPrefs.GetInt("Achi_"+name)!=1 && stagesFinished>=stagesTotal)
				{
					PlayerPrefs.SetInt("Achi_"+name,1);
					GoogleManager.activeObject.adventurer++;
				PlayerPrefs.SetInt("adventurer",GoogleManager.activeObject.adventurer);

					GoogleManager.activeObject.IncrementProgress(GlobalVariables.googleAdventurerString,1);
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		catch (System.Exception)
		{
		}
	}
}
