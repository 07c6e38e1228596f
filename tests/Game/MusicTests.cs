/*
 * Tests of music and ambience. MusicManager plays and stops events together with the MusicActive
 * flag. A rain toggler starts and stops the rain ambience loop as a flag variable goes up and
 * down, and a layer component sets an FMOD global parameter from an integer variable by
 * thresholds. FMOD state is read back through the Studio system and the ambience singleton.
 */
using System.Reflection;
using FMOD.Studio;
using FMODUnity;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Audio;
using LanraRen.Blackboards;
using LanraRen.GameStructure;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Game
{
    public class MusicTests : EngineTest
    {
        /// <summary>
        /// Loaded from Resources on each use; it is the flag the music manager raises and lowers.
        /// </summary>
        static FlagVariable MusicFlag => Resources.Load<FlagVariable>("Variables/System/MusicActive");

        [Fact]
        public void G11_PlayMusicSetsPlayedAndFlag_StopClearsBoth()
        {
            var music = MusicManager.Instance;
            music.PlayMusic("event:/Music/Forest");
            // One step lets the play request take effect before it is checked.
            Engine.Step();
            Assert.True(music.IsPlayedMusic("event:/Music/Forest"));
            Assert.True(MusicFlag.IsUp);

            music.StopMusic();
            Engine.Step();
            Assert.False(music.IsPlayedMusic("event:/Music/Forest"));
            Assert.False(MusicFlag.IsUp);

            // Ambience: the scene's rain toggler loops the rain ambience while its variable is up.
            var raining = ScriptableObject.CreateInstance<FlagVariable>();
            // A fresh flag gets its id through JSON, as an asset file would hold it, so the test
            // owns a variable apart from the shipped ones.
            JsonUtility.FromJsonOverwrite("{\"_id\":\"raining\"}", raining);
            var root = new GameObject("Scene");
            // The root is built inactive and activated last, so the loop player and toggler start
            // with their fields set.
            root.SetActive(false);
            root.AddComponent<SceneStarter>();
            root.AddComponent<MonoScene>();
            var rain = new GameObject("Rain");
            rain.transform.SetParent(root.transform);
            var loop = rain.AddComponent<RainSoundLoopPlayer>();
            // Autoplay is off, so only the toggler starts the loop.
            loop.autoPlay = false;
            // The ambience event field is private to the base loop player, so it is set by
            // reflection.
            typeof(UniqueSoundLoopPlayer).GetField("masterAmbienceEvent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(loop, "event:/Ambience/Rain");
            var toggler = rain.AddComponent<RainToggler>();
            (toggler.rainWithWindup, toggler.rainStopping, toggler.rainPrewarmed) = (rain.AddComponent<ParticleSystem>(), rain.AddComponent<ParticleSystem>(), rain.AddComponent<ParticleSystem>());
            (toggler.rainWeakEvent, toggler.rainStrongEvent) = (rain.AddComponent<StudioGlobalParameterTrigger>(), rain.AddComponent<StudioGlobalParameterTrigger>());
            // The toggler's condition is just this flag being up.
            toggler.simpleCondition = new Condition { targetVariable = raining, check = new FlagVariable.Check() };
            root.SetActive(true);
            Run(0.5f);
            Assert.False(RainPlaying());
            // Raising the flag starts the loop at once, with no frame stepped.
            raining.Raise();
            Assert.True(RainPlaying());
            raining.Lower();
            // After lowering, the loop still plays at 3.5 seconds and has stopped by 4.5; raising
            // again afterwards restarts it.
            Run(3.5f);
            Assert.True(RainPlaying());
            Run(1f);
            Assert.False(RainPlaying());
            raining.Raise();
            Assert.True(RainPlaying());
        }

        static bool RainPlaying()
        {
            // Any playback state other than PLAYING counts as not playing.
            BloodlessAmbiences.Instance.rainAmbience.getPlaybackState(out var state);
            return state == PLAYBACK_STATE.PLAYING;
        }

        [Fact]
        public void AnUnknownEventKeepsTheCurrentMusic()
        {
            var music = MusicManager.Instance;
            music.PlayMusic("event:/Music/Town");
            Engine.Step();
            // An empty event path is ignored, so the Town music and the flag stay.
            music.PlayMusic("");
            Engine.Step();
            Assert.True(music.IsPlayedMusic("event:/Music/Town"));
            Assert.True(MusicFlag.IsUp);
        }
    
        [Fact]
        public void MusicLayerFollowsTheVariableByThreshold()
        {
            // The shared ActiveChallenge variable starts below the lowest threshold here, so the
            // layer first shows the default of 0.
            var level = Resources.Load<IntegerVariable>("Variables/Roguelike/ActiveChallenge");
            var layers = new GameObject("MusicLayers").AddComponent<MusicLayersByVariable>();
            layers.parameterId = "ChallengeLayer";
            layers.defaultValue = 0;
            layers.targetVariable = level;
            // Thresholds go up in order. A value of 0 or 1 gives layer 1, 2 and above give 3, and
            // below 0 the default 0 holds; for example, 4 meets both thresholds and takes the
            // higher one, 3.
            layers.entries = new[] { new MusicLayersByVariable.Entry { threshold = 0, value = 1 }, new MusicLayersByVariable.Entry { threshold = 2, value = 3 } };
            Engine.Step();
            Assert.Equal(0f, Layer());

            level.Value = 1;
            // The parameter changes as soon as the variable is set, with no step.
            Assert.Equal(1f, Layer());
            level.Value = 4;
            Assert.Equal(3f, Layer());
        }

        static float Layer()
        {
            // Reads the global parameter straight from the FMOD Studio system.
            RuntimeManager.StudioSystem.getParameterByName("ChallengeLayer", out var value);
            return value;
        }
    }
}
