using UnityEngine;
using UnityEngine.UI;

// The top bar: lives with the time to the next life (child 0: lives, timer) and coins (child 1: its
// child 0 is the "+x" that CoinsManager fires, child 1 the coins); child 4 is the extra-coins "+x".
public class TopInterfaceScript : MonoBehaviour
{
	public static TopInterfaceScript activeObject;

	void Awake()
	{
		activeObject = this;
	}

	void Start()
	{
		SetCoins();
		SetLives(LifeManager.lifeLeft);
		if (LifeManager.lifeLeft >= LifeManager.maxLife)
		{
			SetLifeCountDown(LanguageManager.fullHPText);
		}
	}

	public void SetCoins()
	{
		Extensions.Text(transform.GetChild(1).GetChild(1)).text = CoinsManager.Coins.ToString();
	}

	public void ChangeCoins()
	{
		SetCoins();
	}

	public void SetLives(int lives)
	{
		Extensions.Text(transform.GetChild(0).GetChild(0)).text = lives.ToString();
	}

	public void SetLifeCountDown(string text)
	{
		Extensions.Text(transform.GetChild(0).GetChild(1)).text = text;
	}

	public void LoseLife()
	{
		LifeManager.activeObject.ReduceLife("TopInterface:LoseLife");
	}
}
