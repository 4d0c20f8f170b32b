using System;
using MyNamespace;
using UnityEngine;
using UnityEngine.UI;

namespace FantasyJourney.Player
{
    public static partial class Scenes
    {
        static void CharacterScreen()
        {
            var cam = Camera("Main Camera", typeof(CharacterScreenScript));
            var canvas = Root("Canvas", typeof(MenuManager));
            Fields(cam.GetComponent<CharacterScreenScript>(), canvas.transform);
        }
    }
}
