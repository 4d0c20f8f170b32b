using System;
using MyNamespace;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace FantasyJourney.Tests
{
    public class LevelTests2
    {
        readonly ITestOutputHelper log;
        public LevelTests2(ITestOutputHelper log) { this.log = log; }

        [Fact]
        public void Probe()
        {
            using var game = new Game();
            Play.Pref("tutorijalNivoLevel_1", 1);
            Play.Pref("LIVES_ignore_", 0);
            game.ToMap();
            var o = game.Run("click 0 2", "wait 1");
            log.WriteLine(o);
            Host.Run(() => {
                var m = GameObject.Find("Canvas").GetComponent<MenuManager>();
                log.WriteLine("lives " + LifeManager.lifeLeft + " cur " + (m.CurrentMenu == null ? "null" : m.CurrentMenu.name) + " n " + (m.disabledObjects == null ? -1 : m.disabledObjects.Length));
                var map = MapSceneScript.activeObject;
                log.WriteLine("zoom " + MapSceneScript.zoomOutBool + " anim " + map.GetComponent<Animation>().isPlaying + " pos " + map.transform.position);
            });
        }
    }
}
