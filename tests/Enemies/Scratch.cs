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
            try {
            Rig.SceneRoot();
            var p = Rig.Player();
            var e = Rig.Enemy(Rig.Config(Rig.Stance(), Rig.Stance()), new Vector3(3, 0, 0));
            e.gameObject.SetActive(true);
            Run(0.5f);
            File.WriteAllText("/tmp/te/dbg.txt", e._currentStateDebug + " " + e.transform.position);
            } finally { File.WriteAllText("/tmp/te/err.txt", w.ToString()); }
        }
    }
}
