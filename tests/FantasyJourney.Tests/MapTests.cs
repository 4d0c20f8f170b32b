using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    public class MapTests
    {
        [Fact]
        public void MapBackToMainMenuAndPlayLeadsToTheMapAgain()
        {
            using var game = new Game();
            game.ToMap();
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
            game.Run("drag 5 0 0 0", "wait 1");
            Assert.True(cam.transform.position.x - x0 > 1f, "panned " + (cam.transform.position.x - x0));

            game.Run("button \"Main Camera\" ZoomToggle");
            Assert.True(cam.GetComponent<Animation>().IsPlaying("ZoomOut"));
            Assert.True(MapSceneScript.zoomOutBool);
            var target = cam.transform.position + new Vector3(3f, 1f, 0);
            game.Run($"click {target.x} {target.y}", "wait 0.5");
            Assert.True(cam.GetComponent<Animation>().IsPlaying("ZoomIn"));
            Assert.False(MapSceneScript.zoomOutBool);
            Assert.Equal(target.x, cam.transform.position.x, 2);
            Assert.Equal(target.y, cam.transform.position.y, 2);
        }
    }
}
