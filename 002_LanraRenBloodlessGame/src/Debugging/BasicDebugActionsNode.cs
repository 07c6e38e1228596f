/*
 * Runs one player or encounter cheat, chosen by the serialized action: heal, raise max health,
 * stun or defeat the current enemies, or deal one point of damage. Each cheat finds the player
 * through the current scene's PlayerCharacter component, and the two enemy cheats do nothing when
 * the player has no active encounter.
 */
using System.Linq;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.Status;
using LanraRen.Common.UI;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Debugging
{
    public class BasicDebugActionsNode : ActionButtonActionNodeBase
    {
        public enum ActionType
        {
            HealPlayer,
            IncreaseMaxHealth,
            StunEnemies,
            DefeatEnemies,
            DamagePlayer,
        }

        public ActionType action;

        public override void Fire()
        {
            switch (action)
            {
                // Any value outside the listed cases does nothing.
                default: return;
                case ActionType.HealPlayer: HealPlayer(); return;
                case ActionType.IncreaseMaxHealth: IncreaseMaxHealth(); return;
                case ActionType.StunEnemies: StunEnemies(); return;
                case ActionType.DefeatEnemies: DefeatEnemies(); return;
                case ActionType.DamagePlayer: DamagePlayer(); return;
            }
        }

        private void DamagePlayer()
        {
            var player = GetPlayer();
            player.Health.TakeDamage(1);
        }

        private void DefeatEnemies()
        {
            var encounter = GetPlayer().ActiveEncounter;
            if (encounter != null)
            {
                // The enemies are copied with ToArray before any is defeated, so the loop is not
                // enumerating CurrentEnemies itself if Defeat changes it. Enemies already defeated
                // are skipped.
                var active = encounter.CurrentEnemies.ToArray().Where(e => !e.WasDefeated);
                foreach (var enemy in active)
                    enemy.Defeat();
            }
        }

        private void StunEnemies()
        {
            var encounter = GetPlayer().ActiveEncounter;
            if (encounter != null)
            {
                // Unlike the defeat cheat, stun is sent to every current enemy, defeated or not.
                foreach (var enemy in encounter.CurrentEnemies)
                    enemy.Impl.Stun();
            }
        }

        private void IncreaseMaxHealth() => PlayerUpgrades.Instance.CollectHealthUp();

        private void HealPlayer()
        {
            var player = GetPlayer();
            player.body.health.SetToMax();
            player.body.energy.RecoverToMax();
        }

        private static PlayerCharacter GetPlayer() => MonoScene.Current.GetSceneComponent<PlayerCharacter>();
    }
}
