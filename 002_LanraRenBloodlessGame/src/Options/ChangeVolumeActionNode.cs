/*
 * Binds a numeric spinner showing 0–100% to the volume of one or more FMOD buses. The spinner
 * reports percent, and OnChanged turns it into a 0–1 fraction. The Value setter clamps that
 * fraction, applies it to every path in busPaths and writes it back to the spinner as percent. The
 * option key is the unlocalized name with its spaces removed.
 */
using System;
using FMOD.Studio;
using FMODUnity;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Options
{
    public class ChangeVolumeActionNode : BasicActionMenuActionNode<NumericSpinnerElement>, ITypedOption<float>
    {
        public string[] busPaths;
        public float step = 5;
        protected override string GetDefaultId() => "spinner-num";

        private NumericSpinnerElement element;
        public string Key => unlocalizedName.Replace(" ", "");
        public float Default => 1;

        private float _Value = 1;
        public float Value
        {
            get => _Value;
            set
            {
                // Keeps bus volumes within 0..1, so 1.3 becomes 1 and the spinner shows 100.
                _Value = Mathf.Clamp(value, 0, 1);
                foreach (var path in busPaths)
                {
                    RuntimeManager.GetBus(path).setVolume(_Value);
                }

                if (element)
                {
                    element.Set(_Value * 100);
                }
            }
        }


        protected override void SetupElement(NumericSpinnerElement instance, ActionMenu menu, RectTransform panel)
        {
            element = instance;
            instance.onChanged.AddListener(OnChanged);
            instance.max = 100f;
            instance.min = 0f;
            instance.step = step;
            instance.suffix = "%";
            instance.Set(Value*100);
        }
        
        private void OnChanged(float newVal)
        {
            // Readings under 0.01 percent snap to exactly 0. Otherwise 50 becomes 0.5.
            Value = newVal < 0.01f ? 0 : newVal / 100;
        }
        
        private float GetVolume()
        {
            // With no bus to read, full volume (100) is reported.
            if (busPaths.Length < 1)
            {
                return 100;
            }

            RuntimeManager.GetBus(busPaths[0]).getVolume(out float result);
            // FMOD volume is a fraction, so 0.75 is returned as 75.
            return 100f * result;
        }

    }
}
