using System;
using MyNamespace;
using UnityEngine;
using UnityEngine.UI;

namespace FantasyJourney.Player
{
    public static partial class Scenes
    {
        // The hero on his stand, the three scrolls of item cards (rings, weapons, shields) and the holders the equipped
        // items' models go into.
        static void CharacterScreen()
        {
            var cam = Camera("Main Camera", typeof(CharacterScreenScript));
            var canvas = Root("Canvas", typeof(MenuManager));
            var screen = cam.GetComponent<CharacterScreenScript>();
            // PopulateInvertory plays the stand's opening on character.parent.parent.parent
            var stand = Root("StandElementPlayer", typeof(Animation));
            var hero = Child(Child(Child(stand.transform, "Holder").transform, "Rotation").transform, "Hero", typeof(Animator));
            screen.character = hero;
            screen.swordHolder = Child(hero.transform, "SwordHolder");
            screen.helmetHolder = Child(hero.transform, "HelmetHolder");
            screen.shieldHolder = Child(hero.transform, "ShieldHolder");
            // the item models the holders start with
            Child(screen.helmetHolder.transform, "Armor00h");
            Child(screen.shieldHolder.transform, "Armor00");
            var scroll = Child(canvas.transform, "ScrollCardsWepons", typeof(Animator));
            var view = Child(scroll.transform, "Viewport", typeof(ScrollRect));
            screen.scorllContentRings = Cards(view.transform, "Rings");
            screen.scorllContentWeapons = Cards(view.transform, "Weapons");
            screen.scorllContentShields = Cards(view.transform, "Shields");
            Fields(screen, canvas.transform);
            Fields(canvas.GetComponent<MenuManager>(), canvas.transform);
            TopInterface(canvas.transform);
        }

        // A scroll's content: item cards in the order the screen fills them (child 1 the buy/equip button with its
        // text, 2 the price with its coin, 3 the frame, 4 the effects or what unlocks the item, 5 the parts found).
        static Transform Cards(Transform view, string name)
        {
            var content = Child(view, name);
            content.AddComponent<RectTransform>();
            for (int i = 0; i < 11; i++)
            {
                var card = Child(content.transform, "Card" + i, typeof(Image));
                Child(card.transform, "Picture", typeof(Image));
                Child(Child(card.transform, "Button", typeof(Button), typeof(Image)).transform, "Text", typeof(Text));
                Child(Child(card.transform, "Price", typeof(Text)).transform, "Coin", typeof(Image));
                Child(card.transform, "Frame", typeof(Image));
                Child(card.transform, "Effects", typeof(Text));
                Child(card.transform, "Parts", typeof(Text));
            }
            return content.transform;
        }

        // The items' models (ArmoryScript's weapons and armor; an armor's helmet is its name with "h").
        static void Items()
        {
            foreach (var weapon in new[] { "Weapon00", "Weapon01", "Weapon02" })
                Host.RegisterPrefab("Items/Weapons/" + weapon, p => { });
            foreach (var armor in new[] { "Armor00", "Armor00h" })
                Host.RegisterPrefab("Items/Armor/" + armor, p => { });
        }
    }
}
