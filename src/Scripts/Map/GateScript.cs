using UnityEngine;

//On a gate of the map (a child of "Extra_Levels_Gates", named "Extra_Level_<n>#..."): what opening it takes, read
//from LevelsManager.gatePrices["Gate_<n>"] (so many stars, or so much of a resource), and opening it.
public class GateScript : MonoBehaviour
{
	private string GateNumber
	{
		get { return name.Split('#')[0].Split(new char[] { '_' }, 3)[2]; }
	}

	public bool IsNeedStarts
	{
		get { return LevelsManager.activeObject.gatePrices["Gate_" + GateNumber].type == "Star"; }
	}

	//the resource the gate takes when it takes no stars ("Bread", "Stone" ...)
	public string craneType
	{
		get { return LevelsManager.activeObject.gatePrices["Gate_" + GateNumber].type; }
	}

	public int currencyNeeded
	{
		get { return LevelsManager.activeObject.gatePrices["Gate_" + GateNumber].price; }
	}

	//open: the player has what the gate takes; the map opens it as the gate pop-up's open button does
	public void CheckGate(bool open)
	{
		if (open && !LevelsManager.activeObject.unlockedGates["Gate_" + GateNumber])
		{
			MapSceneScript.activeObject.OpenGateFromQuest(GateNumber);
		}
	}
}
