using System.Linq;
using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    public class MapTests
    {
        [Fact]
        public void MapBackToMainMenuAndPlayLeadsToTheMapAgain()
        {
            // A second trip to the map below proves the map still opens after it has been left
            // once.
            using var game = new Game();
            game.ToMap();
            // "wait 1" gives the main menu scene time to load before its name is read.
            game.Run("button \"Main Camera\" BackToMain", "wait 1");
            Assert.Equal("MainMenu", Host.SceneName);
            Assert.Contains("MainCanvas/optionsText: Options", game.Screen());
            game.ToMap();
        }

        [Fact]
        public void DragPansTheMapAndAZoomedOutTapZoomsBackInThere()
        {
            using var game = new Game();
            // the first visit's tutorial holds the camera; on the next visit it is free
            game.ToMap().Run("button \"Main Camera\" BackToMain", "wait 1");
            game.ToMap();
            var cam = GameObject.Find("Main Camera");
            var x0 = cam.transform.position.x;
            // A leftward drag of 5 units, from x = 5 to x = 0, moves the camera right by more than
            // 1.
            game.Run("drag 5 0 0 0", "wait 1");
            Assert.True(cam.transform.position.x - x0 > 1f, "panned " + (cam.transform.position.x - x0));

            game.Run("button \"Main Camera\" ZoomToggle");
            Assert.True(cam.GetComponent<Animation>().IsPlaying("ZoomOut"));
            Assert.True(MapSceneScript.zoomOutBool);
            // A point 3 right of and 1 above the camera's centre; the zoom-in must centre there,
            // to 2 decimals.
            var target = cam.transform.position + new Vector3(3f, 1f, 0);
            game.Run($"click {target.x} {target.y}", "wait 0.5");
            Assert.True(cam.GetComponent<Animation>().IsPlaying("ZoomIn"));
            Assert.False(MapSceneScript.zoomOutBool);
            Assert.Equal(target.x, cam.transform.position.x, 2);
            Assert.Equal(target.y, cam.transform.position.y, 2);
        }

        // A level's badge goes back to the pool when the level leaves the view, for the levels coming into it.
        [Fact]
        public void BadgesLeaveWithTheirLevels()
        {
            // One star on each of levels 1 to 8, so each of them shows its badge.
            using var game = Game.With(Enumerable.Range(1, 8).Select(i => ("levelData_StarsLevel_" + i, (object)1)).ToArray());
            Assert.Contains("Levels/Level_1/levelInfo(Clone)/Type/Number: 1", game.ToMap().Screen());
            // Three leftward drags, each followed by a pause, are enough for Level_1 to leave the
            // view and Level_8 to enter it.
            var screen = game.Run("drag 5 1 0 1", "wait 1", "drag 5 1 0 1", "wait 1", "drag 5 1 0 1", "wait 1", "screen");
            Assert.DoesNotContain("Levels/Level_1/levelInfo(Clone)", screen);
            Assert.Contains("Levels/Level_8/levelInfo(Clone)/Type/Number: 8", screen);
        }

        // A locked main level (Level_5 on a fresh save) does not take a click; a locked level behind a gate
        // (Level_9_1) shows its gate's pop-up instead of the level's.
        [Fact]
        public void ALockedLevelsClickOpensNothingAndOneBehindAGateShowsItsGate()
        {
            using var game = Game.With();
            // Game.With() with no values is the fresh save in which Level_5 is still locked.
            Assert.DoesNotContain("Canvas/levelPopUp/", game.ToMap().Run("click 12 2", "wait 1", "screen"));
            // Only after the drag is the gated level clicked: the gate's text shows, and no level
            // pop-up does.
            var screen = game.Run("drag 0 -6 0 -1", "wait 1", "click 0 -7", "wait 1", "screen");
            Assert.Contains("Child3/Child1: Finish level 9 first", screen);
            Assert.DoesNotContain("Canvas/levelPopUp/", screen);
        }
    }
}
