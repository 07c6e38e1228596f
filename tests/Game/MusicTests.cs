using LanraRen.BloodlessGame.Audio;
using LanraRen.Blackboards;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Game
{
    public class MusicTests : EngineTest
    {
        static FlagVariable MusicFlag => Resources.Load<FlagVariable>("Variables/System/MusicActive");

        [Fact]
        public void G11_PlayMusicSetsPlayedAndFlag_StopClearsBoth()
        {
            var music = MusicManager.Instance;
            music.PlayMusic("event:/Music/Forest");
            Engine.Step();
            Assert.True(music.IsPlayedMusic("event:/Music/Forest"));
            Assert.True(MusicFlag.IsUp);

            music.StopMusic();
            Engine.Step();
            Assert.False(music.IsPlayedMusic("event:/Music/Forest"));
            Assert.False(MusicFlag.IsUp);
        }

        [Fact]
        public void SwitchingMusicReplacesIt_AndAnUnknownEventKeepsTheCurrentOne()
        {
            var music = MusicManager.Instance;
            music.PlayMusic("event:/Music/Forest");
            music.PlayMusic("event:/Music/Town");
            Engine.Step();
            Assert.False(music.IsPlayedMusic("event:/Music/Forest"));
            Assert.True(music.IsPlayedMusic("event:/Music/Town"));

            music.PlayMusic("");
            Engine.Step();
            Assert.True(music.IsPlayedMusic("event:/Music/Town"));
            Assert.True(MusicFlag.IsUp);
        }
    }
}
