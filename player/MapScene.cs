using System;
using MyNamespace;
using UnityEngine;
using UnityEngine.UI;

namespace FantasyJourney.Player
{
    public static partial class Scenes
    {
        static void MapScene()
        {
            // the canvas comes alive before the map's script, whose Awake shows the first incoming gift's pop-up there
            var canvas = Root("Canvas", typeof(MenuManager));
            // the weekly enemy, parked off the map as the level badges' pool parks it, clickable a unit above the level
            // it is set on; the pool wakes before the map's script, which sets it there
            var weekly = Root("Weekly", typeof(BoxCollider), typeof(LevelInfoScript));
            weekly.layer = 10;
            weekly.transform.position = Vector3.one * -50;
            weekly.GetComponent<BoxCollider>().center = Vector3.up;
            Root("LevelInfoPool", typeof(LevelInfoPoolManager)).GetComponent<LevelInfoPoolManager>().weekly = weekly;
            var holder = Root("CameraHolder");
            holder.transform.position = Vector3.back * 10;   // in front of the map (the weekly enemy stands at z = -1)
            var cam = Child(holder.transform, "Main Camera", typeof(Camera), typeof(Animation), typeof(ScriptMove), typeof(MapSceneScript));
            var map = cam.GetComponent<MapSceneScript>();
            // the map's edges, beyond which ScriptMove does not drag the camera: around the levels
            var move = cam.GetComponent<ScriptMove>();
            var edges = Root("MapEdges");
            move.ivicaLevo = Edge(edges, "ivicaLevo", -10f, 0f);
            move.ivicaDesno = Edge(edges, "ivicaDesno", 64f, 0f);
            move.ivicaGore = Edge(edges, "ivicaGore", 0f, 12f);
            move.ivicaDole = Edge(edges, "ivicaDole", 0f, -10f);
            // the first visit's story ends with the camera's story animation
            AtClipEnd(cam, "KameraMapStory", () => cam.SendMessage("StoryFinished"));
            map.QuestsListHolder = Path(canvas.transform, "QuestLog/Window/Scroll/QuestsListHolder");
            map.levelInfo = (GameObject)Resources.Load("levelInfo");
            Fields(map, canvas.transform, "levelInfo", "flagPrefab", "questPrefab");
            FriendsList(map.levelPopUp);
            Fields(canvas.GetComponent<MenuManager>(), canvas.transform);
            TopInterface(canvas.transform);
            var levels = Root("Levels");
            for (int i = 1; i <= 19; i++)
            {
                var level = Child(levels.transform, "Level_" + i, typeof(SingleLevelInfo), typeof(BoxCollider), typeof(SpriteRenderer));
                level.layer = 10;
                level.transform.position = new Vector3((i - 1) * 3f, (i % 2) * 2f, 0);
            }
            MapFeatures(levels.transform);
        }

        static Transform Edge(GameObject edges, string name, float x, float y)
        {
            var edge = Child(edges.transform, name);
            edge.transform.position = new Vector3(x, y, 0);
            return edge.transform;
        }

        // a level's info badge (the map's levelInfo): its game type with the level's number, and its stars
        static void LevelBadge(GameObject badge)
        {
            badge.AddComponent<LevelInfoScript>();
            Child(Child(badge.transform, "Type", typeof(SpriteRenderer)).transform, "Number", typeof(TextMesh));
            Child(badge.transform, "Stars", typeof(SpriteRenderer));
        }
    }
}
