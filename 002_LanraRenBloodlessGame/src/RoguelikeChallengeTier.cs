/*
 * An asset for one challenge tier. Activating it starts each of its effects on the game state's
 * effect runner and raises each of its flags. It also exposes its localized name and description
 * so it can be shown as a selectable item, with no icon, localization id or extra data.
 */
using System.Collections.Generic;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.Common.UI;
using LanraRen.BloodlessGame.PlayerItems;
using UnityEngine;
using UnityEngine.Localization;

namespace LanraRen.BloodlessGame
{
    [CreateAssetMenu(menuName = "Bloodless/Roguelike/Challenge Tier")]
    public class RoguelikeChallengeTier : ScriptableObject, IDisplayableItem
    {
        public List<EffectAsset> effects;
        public List<FlagVariable> flags;
        public LocalizedString name;
        public LocalizedString description;

        public void Activate()
        {
            var effectRunner = MonoSingleton<BloodlessGameStateManager>.Instance.EffectRunner;
            foreach (var effect in effects)
            {
                effectRunner.Activate(effect);
            }
            foreach (var flag in flags)
            {
                flag.Raise();
            }
        }

        /// <summary>
        /// The string is looked up again on every read.
        /// </summary>
        public string Name => name.GetLocalizedString();

        /// <summary>
        /// The description is a single localized line wrapped in a one-element array.
        /// </summary>
        public string[] Description => new[] { description.GetLocalizedString() };
        
        public string LocalizationId => null;
        
        public Sprite Icon => null;
        
        public bool IsSelectable => true;
        
        public object GetData(string id) => null;
    }
}
