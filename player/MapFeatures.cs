using System;
using System.Collections.Generic;
using MyNamespace;
using UnityEngine;
using UnityEngine.UI;

namespace FantasyJourney.Player
{
    // What the map scene holds besides its main levels: the gates, caves and oblivion portals of the side quests with
    // their levels, the teleports, the side-reward chests, the buildings, the fixed events and a hill, each named as
    // the map code looks it up and clickable where MapSceneScript.RaycastFunct looks (layers 9 and 10).
    public static partial class Scenes
    {
        // Where the features stand on the map, away from the main levels (y 0..2) and from each other.
        public static readonly Vector3 CavePlace = new Vector3(0f, -100f, 0f), OblivionPlace = new Vector3(0f, -200f, 0f);

        static void MapFeatures(Transform map)
        {
            var script = GameObject.Find("Main Camera").GetComponent<MapSceneScript>();
            // the boss on the map, whose first win shows the reward it unlocks (MapSceneScript.TellHimAboutRewards)
            script.unlockablePositions = new List<string> { "19" };
            script.unlockable = new List<Sprite> { Resources.Load<Sprite>("BossReward19") };

            // main levels beyond the first 19 that the teleports lead to
            MapLevel(map, "Level_20", new Vector3(57f, 0f, 0f));
            MapLevel(map, "Level_39", new Vector3(60f, 6f, 0f));

            // gates of the side quests (GatePrices.xml: 9 Star, 11 Bread, 15 Login, 31 Daily, 36 Friends, 76 Invite,
            // 148 Collaboration), the cave behind gate 16 and the oblivion portal behind gate 22
            var gates = Root("Extra_Levels_Gates");
            int column = 0;
            foreach (var gate in new[] { "9#Gate", "11#Gate", "15#Gate", "16#Cave", "22#Portal", "31#Gate", "36#Gate", "76#Gate", "148#Gate" })
            {
                var go = Child(gates.transform, "Extra_Level_" + gate, typeof(BoxCollider), typeof(SpriteRenderer), typeof(GateKeyScript));
                go.layer = 10;
                go.transform.position = new Vector3(column++ * 3f, -4f, 0f);
                go.GetComponent<GateKeyScript>().isGate = gate.EndsWith("#Gate");
                Child(Child(go.transform, "Key").transform, "Icon", typeof(Animation), typeof(SpriteRenderer));
                if (!gate.EndsWith("#Gate"))
                {
                    // the stars collected inside, shown on the entrance
                    var stars = Child(go.transform, "Stars", typeof(CaveStars));
                    var count = Child(Child(stars.transform, "Board").transform, "Count", typeof(TextMesh));
                    Child(count.transform, "Shadow", typeof(TextMesh));
                }
            }
            // The map code asks GameObject.Find("Extra_Level_N#Gate"), then "#Cave", then "#Portal" to learn which one
            // gate N is: the other two are not in the scene, which the stand-in answers with null only for an object
            // that is there but inactive.
            var absent = Root("NotOnTheMap");
            foreach (var name in new[] { "16#Gate", "16#Portal", "22#Gate", "22#Cave" }) Child(absent.transform, "Extra_Level_" + name);
            absent.SetActive(false);
            // the levels behind the plain gates, on the map below their gates
            var branches = Root("Extra_Levels");
            column = 0;
            foreach (var gate in new[] { "9", "11", "15", "31", "36", "76", "148" })
            {
                MapLevel(branches.transform, "Level_" + gate + "_1", new Vector3(column * 3f, -7f, 0f));
                MapLevel(branches.transform, "Level_" + gate + "_2", new Vector3(column++ * 3f, -9f, 0f));
            }

            // the cave of gate 16 and the oblivion of gate 22: a holder (the script's caveHolder/oblivionHolder) whose
            // first child holds one instance per cave with its levels, a camera of its own and its upper/lower edges
            script.caveHolder = Underground("Cave", "16", CavePlace, 2, out script.caveCamera);
            script.oblivionHolder = Underground("Oblivion", "22", OblivionPlace, 3, out script.oblivionCamera);

            // teleports: each with its two marks and a collider; the next one's level opens when one is bought
            var teleports = Root("Teleports");
            foreach (var (n, x, y) in new[] { (20, 57f, -2f), (39, 60f, 4f), (59, 63f, 4f) })
            {
                var tp = Child(teleports.transform, "Teleport_" + n, typeof(BoxCollider));
                tp.layer = 9;
                tp.transform.position = new Vector3(x, y, 0f);
                Child(tp.transform, "Portal", typeof(SpriteRenderer));
                Child(tp.transform, "Lock", typeof(SpriteRenderer));
            }

            // side-reward chests (SideQuestRewards.xml: 9_2 coins, 11_2 none, 11_3 bread); closed until the map's
            // Awake opens those of sideReward. The cave chest 16_2 holds the sword.
            column = 0;
            var chests = Root("Chests");
            foreach (var level in new[] { "9_2", "11_3" }) Chest(chests.transform, level, new Vector3(column++ * 3f + 1.5f, -9f, 0f));
            Chest(GameObject.Find("CaveInstanceHolder16").transform, "16_2", CavePlace + new Vector3(6f, 0f, 0f));

            // buildings: unlocked by the stars of their level, upgraded with resources, paying coins when ready
            var business = Child(map, "Business_5", typeof(BoxCollider), typeof(SpriteRenderer), typeof(BusinessSingleScript));
            business.layer = 9;
            business.transform.position = new Vector3(12f, 4f, 0f);
            var bs = business.GetComponent<BusinessSingleScript>();
            bs.levelWithB = "5";
            bs.FarmName = "Bakery";
            var asterisk = Child(business.transform, "Asterisk", typeof(AsteriksAnimation));
            Child(asterisk.transform, "Mark", typeof(SpriteRenderer));

            // a fixed event (a curiosity on the map) after level 13, paying coins, and one after level 20, far up the
            // map: farther than the 80 units from which the quest log's row takes the camera to its place
            MapFixedEvent(map, 13, new Vector3(36f, 4f, 0f));
            MapFixedEvent(map, 20, new Vector3(57f, 90f, 0f));

            // the hill of the first ten levels
            var hill = Child(map, "KingOfTheHill_1", typeof(BoxCollider), typeof(SpriteRenderer), typeof(KingOfTheHillSingleScript));
            hill.layer = 9;
            hill.transform.position = new Vector3(15f, 6f, 0f);
            var king = hill.GetComponent<KingOfTheHillSingleScript>();
            king.startLevel = 1;
            king.lastLevel = 10;
            // its pop-up, MenuManager's disabledObjects[22]: window/frame/board, the board's sixth child holds the list
            // of ranking cards, of which the scene has the first
            var popup = GameObject.Find("Canvas").GetComponent<MenuManager>().disabledObjects[22];
            popup.name = "PopUpKingOfTheHill";
            Path(popup.transform, "Shade");
            var board = Path(popup.transform, "Window/Frame/Board");
            for (int i = 0; i < 5; i++) Path(board.transform, "Part" + i);
            var cards = Path(board.transform, "Scroll/Cards");
            var card = Child(cards.transform, "Card", typeof(RectTransform));
            CardForHill(card);

            // a sheep to tap (layer "Sheeps", 9)
            var sheep = Child(map, "Sheep", typeof(BoxCollider), typeof(SpriteRenderer));
            sheep.layer = 9;
            sheep.transform.position = new Vector3(1.5f, -3f, 0f);
        }

        static GameObject MapLevel(Transform parent, string name, Vector3 position)
        {
            var level = Child(parent, name, typeof(SingleLevelInfo), typeof(BoxCollider), typeof(SpriteRenderer));
            level.layer = 10;
            level.transform.position = position;
            return level;
        }

        static void Chest(Transform parent, string level, Vector3 position)
        {
            var chest = Child(parent, "Chest#" + level, typeof(BoxCollider), typeof(SpriteRenderer), typeof(ImageHolder));
            chest.layer = 9;
            chest.transform.position = position;
            chest.GetComponent<Collider>().enabled = false;
            Child(Child(chest.transform, "Reward").transform, "Picture", typeof(SpriteRenderer));
            Child(chest.transform, "Closed", typeof(SpriteRenderer));
            Child(chest.transform, "Glow", typeof(SpriteRenderer));
        }

        // "CaveHolder"/"Caves"/"CaveInstanceHolder16"/Level_16_1.., with "CaveKameraH", "up16" and "down16".
        static GameObject Underground(string kind, string gate, Vector3 place, int levels, out Camera camera)
        {
            var holder = Root(kind + "Holder", typeof(Animator), typeof(CaveEvents));
            var instances = Child(holder.transform, kind + "s");
            instances.transform.position = place;
            var instance = Child(instances.transform, kind + "InstanceHolder" + gate);
            for (int i = 1; i <= levels; i++) MapLevel(instance.transform, "Level_" + gate + "_" + i, place + new Vector3(0f, (i - 1) * 3f, 0f));
            Child(instance.transform, "up" + gate).transform.position = place + new Vector3(0f, 20f, 0f);
            Child(instance.transform, "down" + gate).transform.position = place - new Vector3(0f, 20f, 0f);
            var cam = Root(kind + "KameraH", typeof(Camera), typeof(ScriptMove));
            cam.transform.position = place + new Vector3(0f, 0f, -10f);
            camera = cam.GetComponent<Camera>();
            return holder;
        }

        static void MapFixedEvent(Transform map, int level, Vector3 position)
        {
            var fixedEvent = Child(map, "Fixed_" + level, typeof(BoxCollider), typeof(SpriteRenderer), typeof(FixedEvent));
            fixedEvent.layer = 9;
            fixedEvent.transform.position = position;
            fixedEvent.GetComponent<Collider>().enabled = false;
            var fe = fixedEvent.GetComponent<FixedEvent>();
            fe.levelWithB = level;
            fe.rewardType = "Coins";
            fe.rewardNumber = 100;
            Child(Child(fixedEvent.transform, "Asterisk", typeof(AsteriksAnimation)).transform, "Mark", typeof(SpriteRenderer));
            Child(fixedEvent.transform, "Picture", typeof(SpriteRenderer));
        }
    }
}
