using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//A "hill" on the map: the region of main levels startLevel..lastLevel. Its king is whoever holds the best score
//on the most of those levels; finalLista ranks them for the pop-up "PopUpKingOfTheHill": id 0 the enemy
//(LevelsManager.enemyScores), 1 the player, 2.. the friends of App42Manager.FriendsList (index id - 2),
//val the number of levels whose best score is theirs.
public class KingOfTheHillSingleScript : MonoBehaviour
{
	public class info
	{
		public int id;
		public int val;
	}

	public int startLevel;
	public int lastLevel;

	public List<info> finalLista
	{
		get
		{
			List<GameUser> friends = null;
			if (App42Manager.Instance != null && App42Manager.Instance.InUsage)
			{
				friends = App42Manager.Instance.FriendsList;
			}
			int friendCount = friends == null ? 0 : friends.Count;

			List<info> lista = new List<info>();
			for (int id = 0; id < 2 + friendCount; id++)
			{
				info row = new info();
				row.id = id;
				lista.Add(row);
			}

			for (int level = startLevel; level <= lastLevel; level++)
			{
				string key = "Level_" + level;
				int bestId = 0;
				int bestScore = LevelsManager.activeObject.enemyScores[level - 1];
				if (LevelsManager.activeObject.levelsList.ContainsKey(key) && LevelsManager.activeObject.levelsList[key].highScore > bestScore)
				{
					bestId = 1;
					bestScore = LevelsManager.activeObject.levelsList[key].highScore;
				}
				for (int i = 0; i < friendCount; i++)
				{
					Dictionary<string, ScoreAndStars> levels = friends[i].levelsInfo;
					if (levels != null && levels.ContainsKey("levelData_Stars" + key) && levels["levelData_Stars" + key].score > bestScore)
					{
						bestId = i + 2;
						bestScore = levels["levelData_Stars" + key].score;
					}
				}
				lista[bestId].val++;
			}

			return lista.OrderByDescending(row => row.val).ToList();
		}
	}
}
