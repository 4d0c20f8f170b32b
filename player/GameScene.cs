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
            var cam = Camera("Main Camera", typeof(InGameManager), typeof(GameSceneScript));
            var game = cam.GetComponent<InGameManager>();
            game.gemObject = (GameObject)Resources.Load("Loptica");
            Fields(game, Root("Canvas").transform, "gemObject", "chameleonMarkPrefab", "dropDownElement", "frozenLayer",
                "jumperPrefab", "keyObject", "killerBomb", "medKitObject", "regularBomb", "resourcesNumber", "rocketPrefab",
                "specialAnimation");
            Root("Camera", typeof(Camera));
            Root("gemHolder");
            Root("scoreText", typeof(TextMesh));
            foreach (var power in new[] { "ShuffleButton", "KillOneButton", "MakeButton" })
            {
                var button = Root(power, typeof(BoxCollider));
                button.layer = 9;
            }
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
