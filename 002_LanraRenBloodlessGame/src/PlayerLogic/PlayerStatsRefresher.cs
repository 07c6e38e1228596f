/*
 * Creates the player's named stats with neutral defaults and keeps health, energy, stamina,
 * stamina timing and wind power on the body in sync with them. Each cap is base plus per-upgrade
 * amount times an increase count. The count comes from the override preset when one is applied,
 * and from PlayerUpgrades otherwise. Upgrade events and preset changes recompute the caps, and
 * Cleanup removes the upgrade subscriptions.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame.Status;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic {
    public class PlayerStatsRefresher {
        private PlayerController player;
        private StatsHolder stats;
        private PlayerConfigs configs;
        private PlayerBody body;
        private PlayerUpgrades upgrades;
        private IStat staminaSpeed;
        private float baseStaminaRegen;
        private float stunnedRegen;
        private float baseStaminaStunDuration;
        private IStat waterPower;

        public PlayerStatsRefresher(PlayerController playerController) {
            player = playerController;
            stats = playerController.Body.stats;
            configs = playerController.Configs;
            body = playerController.Body;
            upgrades = PlayerUpgrades.Instance;
        }
        
        /// <summary>
        /// The body's stamina values are captured before any refresh runs, so OnStaminaSpeedRefresh
        /// always scales from the originals and never compounds. The caps are computed once here,
        /// then health, energy and stamina are filled.
        /// </summary>
        public void Init() {
            stats.CreateStat("ItemUseTime", configs.itemUseTime);
            stats.CreateStat("HealingTeaTimeMultiplier", 1f);
            stats.CreateStat("EnergyHitFillModifier", 1f);
            stats.CreateStat("SmallGourdTimeMultiplier", 1f);
            stats.CreateStat("RecoveryModifier", 1f);
            stats.CreateStat("KiAttackDamageModifier", 1f);
            stats.CreateStat("KiAttackFinisherDamageModifier", 1f);
            stats.CreateStat("BasicAttackImpactModifier", 1f);
            stats.CreateStat("BasicAttackDamageMultiplier", 1f);
            stats.CreateStat("DashCostModifier", 1f);
            stats.CreateStat("DashSpeedModifier", 1f);
            stats.CreateStat("DashDistanceModifier", 1f);
            stats.CreateStat("SprintCostModifier", 1f);
            stats.CreateStat("KiAttackStaminaCost", 0f);
            stats.CreateStat("TeaBuffDurationModifier", 0f);
            stats.CreateStat("WaterDebuffsModifier", -99f);
            staminaSpeed = stats.CreateStat("StaminaSpeed", 1f);
            waterPower = stats.CreateStat("WaterWindScale", 1f);
            baseStaminaRegen = player.Body.stamina.fillPerSecond;
            stunnedRegen = player.Body.stamina.stunnedFillPerSecond;
            baseStaminaStunDuration = player.Body.stamina.stunTime;
            staminaSpeed.Refreshed += OnStaminaSpeedRefresh;
            waterPower.Refreshed += OnWaterPowerModRefresh;
            
            // The caps start at 0, so the additive modifiers added later give their full values.
            stats.CreateStat("StaminaMax", 0);
            stats.CreateStat("HealthMax", 0);
            stats.CreateStat("EnergyMax", 0);
            
            stats.CreateStat("StaminaUpgrades", 0);
            stats.CreateStat("HealthUpgrades", 0);
            stats.CreateStat("EnergyUpgrades", 0);
            
            upgrades.MaxHealthIncreased += OnMaxHealthIncrease;
            upgrades.MaxManaIncreased += OnMaxManaIncrease;
            upgrades.MaxStaminaIncreased += UpdatePlayerStamina;
            
            UpdatePlayerHealth(false);
            player.Body.health.SetToMax();
            UpdatePlayerMana(false);
            player.Body.energy.RecoverToMax();
            UpdatePlayerStamina();
        }

        private void OnMaxManaIncrease() {
            UpdatePlayerMana(true);
        }

        private void OnMaxHealthIncrease() {
            UpdatePlayerHealth(true);
        }

        public void OnPlayerPresetOverrideRefresh() {
            UpdatePlayerHealth(true);
            UpdatePlayerMana(true);
            UpdatePlayerStamina();
        }

        private void OnWaterPowerModRefresh() {
            body.windCheck.windPower = waterPower.Value;
        }

        public void Cleanup() {
            upgrades.MaxHealthIncreased -= OnMaxHealthIncrease;
            upgrades.MaxManaIncreased -= OnMaxManaIncrease;
            upgrades.MaxStaminaIncreased -= UpdatePlayerStamina;
        }

        /// <summary>
        /// Example: a speed of 2 doubles both fill rates and halves a 1 second stun to 0.5 seconds.
        /// A speed of 0 makes the stun infinite instead of dividing by zero.
        /// </summary>
        private void OnStaminaSpeedRefresh() {
            player.Body.stamina.fillPerSecond = baseStaminaRegen * staminaSpeed.Value;
            player.Body.stamina.stunnedFillPerSecond = stunnedRegen * staminaSpeed.Value;
            
            player.Body.stamina.stunTime = staminaSpeed.Value != 0 ? baseStaminaStunDuration / staminaSpeed.Value : float.PositiveInfinity;
        }

        /// <summary>
        /// Example: base 5, healthIncrease 1 and 6 increases give a new health value of 11. With
        /// alsoHeal in roguelike mode, only a rise is healed: a max going from 10 to 12 heals 2,
        /// and a drop heals nothing. Outside roguelike mode, health refills to full.
        /// </summary>
        private void UpdatePlayerHealth(bool alsoHeal) {
            var baseHealth = MonoSingleton<BloodlessGlobalGameParameters>.Instance.GetStat("PlayerBaseHealth");
            var oldMax = body.health.Max;
            var increases = player.OverridePreset != null ? player.OverridePreset.healthIncreases : upgrades.HealthIncreases;
            stats.AddModifier("HealthUpgrades", this, StatModifier.Additive(increases));
            var newHealthValue = baseHealth.Value + configs.healthIncrease * increases;
            stats.AddModifier("HealthMax", this, StatModifier.Additive(newHealthValue));
            body.health.Max = (int) stats.GetStat("HealthMax").Value;
            if (alsoHeal) {
                if (MonoSingleton<BloodlessGameStateManager>.Instance.IsRoguelike) {
                    var diff = body.health.Max - oldMax;
                    if (diff > 0) {
                        body.health.Heal(diff);
                    }
                } else {
                    body.health.SetToMax();
                }
            }
        }

        /// <summary>
        /// Mirrors UpdatePlayerHealth but uses configs.manaBase. The stat value is truncated to int
        /// for SetMax.
        /// </summary>
        private void UpdatePlayerMana(bool alsoHeal) {
            var oldMax = body.energy.Max;
            var increases = player.OverridePreset != null ? player.OverridePreset.manaIncreases : upgrades.ManaIncreases;
            stats.AddModifier("EnergyUpgrades", this, StatModifier.Additive(increases));
            var newManaValue = configs.manaBase + configs.manaIncrease * increases;
            stats.AddModifier("EnergyMax", this, StatModifier.Additive(newManaValue));
            body.energy.SetMax((int) stats.GetStat("EnergyMax").Value);
            if (alsoHeal) {
                if (MonoSingleton<BloodlessGameStateManager>.Instance.IsRoguelike) {
                    var diff = body.energy.Max - oldMax;
                    if (diff > 0) {
                        body.energy.Recover(diff);
                    }
                } else {
                    body.energy.RecoverToMax();
                }
            }
        }
        
        /// <summary>
        /// Unlike health and energy, stamina is always refilled and its cap is not truncated to
        /// int.
        /// </summary>
        private void UpdatePlayerStamina() {
            var increases = player.OverridePreset != null ? player.OverridePreset.staminaIncreases : upgrades.StaminaIncreases;
            stats.AddModifier("StaminaUpgrades", this, StatModifier.Additive(increases));
            var newValue = configs.staminaBase + configs.staminaIncrease * increases;
            stats.AddModifier("StaminaMax", this, StatModifier.Additive(newValue));
            body.stamina.SetMax(stats.GetStat("StaminaMax").Value);
            body.stamina.RecoverToMax();
        }

        /// <summary>
        /// Recomputes all three caps without healing health or energy, though stamina is still
        /// refilled.
        /// </summary>
        public void RefreshBaseStats() {
            UpdatePlayerHealth(false);
            UpdatePlayerMana(false);
            UpdatePlayerStamina();
        }
    }
}
