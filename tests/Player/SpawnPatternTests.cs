using System.Linq;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.XNode.SpawnPatterns;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class SpawnPatternTests : EngineTest
    {
        /// <summary>An attack graph whose drop-hazard step reads its positions from the pattern node wired to its "pattern" port.</summary>
        static DropHazardNode DropWiredTo<T>(out T pattern) where T : SpawnPatternNode
        {
            var graph = ScriptableObject.CreateInstance<EnemyAttackGraph>();
            var drop = graph.AddNode<DropHazardNode>();
            drop.positionMode = DropHazardNode.PositionMode.Pattern;
            pattern = graph.AddNode<T>();
            // The drop node reads its positions from whatever node is wired to its pattern port.
            drop.GetOutputPort("pattern").Connect(pattern.GetInputPort("target"));
            return drop;
        }

        [Fact]
        public void P19_ArcSpreadFansThreePositionsAroundTheTargetDirection()
        {
            var drop = DropWiredTo(out ArcSpreadNode arc);
            // Three points over a 90° arc give one point every 45°.
            arc.amount = 3;
            arc.distance = 1.5f;
            arc.arc = 90f;
            var start = new Vector3(2, 1, 0);

            // The target lies straight above the start, so the fan is centred on Vector2.up.
            var spawns = drop.GetSpawnPatternNode().GetSpawnPattern(start, new Vector3(2, 6, 0)).ToArray();

            Assert.Equal(3, spawns.Length);
            Assert.All(spawns, s => Assert.Equal(1.5f, Vector3.Distance(start, s.position), 3));
            Assert.All(spawns, s => Assert.Equal(0f, s.delay));
            // SignedAngle is positive counterclockwise, so the order runs from the right side to
            // the left.
            var angles = spawns.Select(s => Vector2.SignedAngle(Vector2.up, s.position - start)).ToArray();
            Assert.Equal(new[] { -45f, 0f, 45f }, angles.Select(a => Mathf.Round(a)).ToArray());
        }

        [Fact]
        public void SmartConeSpreadsBeamPointsFromStartToMaxRange_WithDelaysFromTheCurve()
        {
            var drop = DropWiredTo(out SmartConeNode cone);
            // One beam with 3 points between ranges 1 and 3 gives 1, 2 and 3 towards the target at
            // -x.
            cone.beams = 1;
            cone.spawnsPerBeam = 3;
            cone.startRange = 1f;
            cone.maxRange = 3f;

            var spawns = drop.GetSpawnPatternNode().GetSpawnPattern(Vector3.zero, new Vector3(-4, 0, 0)).ToArray();

            Assert.Equal(new[] { -1f, -2f, -3f }, spawns.Select(s => (float)System.Math.Round(s.position.x, 3)).ToArray());
            // The delays rise from 0 to 1 along the beam, one point per half step of the curve.
            Assert.Equal(new[] { 0f, 0.5f, 1f }, spawns.Select(s => s.delay).ToArray());
        }
    }
}
