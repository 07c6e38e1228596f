using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Enemies
{
    public class Scratch : EngineTest
    {
        [Fact]
        public void Proto()
        {
            var w = new StringWriter(); Console.SetError(w);
            var fc = new System.Text.StringBuilder();
            AppDomain.CurrentDomain.FirstChanceException += (o, e) => { if (e.Exception is NullReferenceException && e.Exception.StackTrace.Contains("line 404")) fc.AppendLine(string.Join(",", UnityEngine.Object.FindObjectsOfType<LanraRen.BloodlessGame.PlayerCharacter>(true).Select(pc => pc.name + ":" + (pc.Get<LanraRen.BloodlessGame.PlayerLogic.PlayerConfigs>("configs")?.hasControlVariable)))) ; if (false) fc.AppendLine(new System.Diagnostics.StackTrace(1, true).ToString().Split('\n').Take(3).Aggregate((a,b)=>a+" | "+b)); };
            try {
            Rig.SceneRoot();
            var p = Rig.Player();
            Run(0.2f);
            Assert.True(p.HasControl);
            } finally { File.WriteAllText("/tmp/te/err.txt", w.ToString()); File.WriteAllText("/tmp/te/fc.txt", fc.ToString()); }
        }
    }
}
