/*
 * Response whose condition compares the enemy-to-player distance with the node's threshold. The
 * player is looked up once and cached, and the distance uses 2D positions. Comparisons are strict,
 * so a distance exactly equal to node.distance never fires, and an unknown mode throws.
 */
using System;
using JammerTools.Common;
using NPBehave;
using DG.Tweening;
using LanraRen.BloodlessGame.StanceNodes;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class RangeResponseAction : EnemyResponse<RangeResponseNode>
    {
        PlayerCharacter player;
        
        public RangeResponseAction(RangeResponseNode node, EnemyImpl user) : base(node, user)
        {
        }

        public override bool Check()
        {
            if (player == null)
                player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            var distance = Vector2.Distance(player.transform.position, user.Body.transform.position);
            switch (node.distanceMode)
            {
                case RangeResponseNode.DistanceMode.FurtherThan:
                    return distance > node.distance;
                case RangeResponseNode.DistanceMode.CloserThan:
                    return distance < node.distance;
                default:
                    throw new ArgumentOutOfRangeException(nameof(node.distanceMode));
            }
        }
    }
}
