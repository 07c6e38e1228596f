using LanraRen.BloodlessGame;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace LanraRen.Tests.Player
{
    public class ScratchTp1 : EngineTest
    {
        [Fact]
        public void Scratch()
        {
            var p = PlayerRig.Scene();
            Engine.Step();
            Engine.Step();
            Assert.True(p.HasControl);
        }
    }
}
