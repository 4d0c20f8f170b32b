using System;
using MyNamespace;
using UnityEngine;
using UnityEngine.UI;

namespace FantasyJourney.Player
{
    public static partial class Scenes
    {
        static void GameScene()
        {
            var cam = Camera("Main Camera", typeof(Animation), typeof(InGameManager), typeof(GameSceneScript));
            // the camera looks at the board: a gem sits at world (column, row), so `drag X1 Y1 X2 Y2` names cells
            cam.transform.position = new Vector3(4f, 4f, -10f);
            cam.GetComponent<Camera>().orthographicSize = 6f;
            var game = cam.GetComponent<InGameManager>();
            game.gemObject = (GameObject)Resources.Load("Loptica");
            Fields(game, Root("Canvas").transform, "gemObject", "chameleonMarkPrefab", "dropDownElement", "frozenLayer",
                "jumperPrefab", "keyObject", "killerBomb", "medKitObject", "regularBomb", "resourcesNumber", "rocketPrefab",
                "specialAnimation");
            FriendsList(game.levelFinished);
            // the top bar with lives and coins (the fail, pause and continue paths update it)
            TopInterface(GameObject.Find("Canvas").transform);
            Root("Camera", typeof(Camera));
            Root("gemHolder");
            Root("scoreText", typeof(TextMesh));
            // the points that rise from a cleared line
            var pool = Root("ScoreTextPool", typeof(ScoreTextPoolManager));
            pool.GetComponent<ScoreTextPoolManager>().originalPrefab = (GameObject)Resources.Load("ScoreText");
            // the 3D power-up buttons stand left of the board, so that a click on one does not land on a gem
            var powers = new[] { "ShuffleButton", "KillOneButton", "MakeButton" };
            for (int i = 0; i < powers.Length; i++)
            {
                var button = Root(powers[i], typeof(BoxCollider));
                button.layer = 9;
                button.transform.position = new Vector3(-3f, 2f * i, 0f);
            }
            // the enemy of a battle level stands in a holder whose Animation plays "EnemyKilled" (missions helper)
            game.enemyChar.transform.SetParent(Root("EnemyHolder", typeof(Animation)).transform, false);
        }

        // What the board shows, top row first, a letter a gem in the level tables' colour letters (Gem.ConvertCharColorToNumber:
        // R B G Y O P, W and L colourless), lower case for a special gem, '.' for an empty cell.
        public static void Board(System.IO.TextWriter output)
        {
            var game = InGameManager.activeObject;
            if (Host.SceneName != "GameScene" || game == null || game.mainMatrix == null) { output.WriteLine("no board"); return; }
            for (int y = game.numberOfRows - 1; y >= 0; y--)
            {
                var line = new System.Text.StringBuilder(y + " ");
                for (int x = 0; x < game.numberOfColumns; x++)
                {
                    var gem = game.mainMatrix[x, y];
                    if (gem == null || gem.typeOfGem is null) { line.Append('.'); continue; }
                    char c = "RBGYOPWL"[(int)gem.typeOfGem.GemColor];
                    line.Append(gem.typeOfGem.GemType == GemTypeEnum.Regular ? c : char.ToLowerInvariant(c));
                }
                output.WriteLine(line);
            }
            var columns = new System.Text.StringBuilder("  ");
            for (int x = 0; x < game.numberOfColumns; x++) columns.Append(x % 10);
            output.WriteLine(columns);
        }

        static void ScoreText(GameObject text)
        {
            text.AddComponent<ScoreTextScript>();
            Child(text.transform, "Text", typeof(TextMesh), typeof(Animation));
        }

        static void Gem(GameObject gem)
        {
            gem.AddComponent<GemScript>();
            gem.AddComponent<BoxCollider>();
            gem.AddComponent<Animation>();
            Child(gem.transform, "Sprite", typeof(SpriteRenderer), typeof(Animation));
        }
    }
}
