/*
 * When triggered, writes a voice preset number into the "Voice_Preset" FMOD parameter of every
 * emitter under this object and in customTargets. Fixed mode always sends valueFixed; Random mode
 * picks one entry of valueOptions each time.
 */
using System;
using System.Linq;
using FMODUnity;
using JammerTools.Common;

namespace LanraRen.BloodlessGame.Audio
{
    public class CharacterVoicePresetSetter : MonoTrigger
    {
        StudioEventEmitter[] targets;
        public StudioEventEmitter[] customTargets;
        public const string parameterId = "Voice_Preset";

        public ParamMode mode;
        public VoicePreset valueFixed;
        public VoicePreset[] valueOptions;

        public enum ParamMode
        {
            Fixed,
            Random,
        }
        
        public enum VoicePreset
        {
            Masc_01,
            Femme_01
        }

        protected override void OnAwake()
        {
            targets = GetComponentsInChildren<StudioEventEmitter>();
        }

        protected override void OnTriggered()
        {
            var value = GetChosenValue();
            // Union drops duplicates, so an emitter found in both sets is written once.
            foreach (var emitter in targets.Union(customTargets))
            {
                if(emitter == null)
                    continue;
                
                // Emitters without a parameter of this name are left untouched.
                var param = emitter.Params.FirstOrDefault(p => p.Name == parameterId);
                if(param is not null)
                    param.Value = (int)value;
            }
        }

        VoicePreset GetChosenValue()
        {
            return mode switch
            {
                ParamMode.Fixed => valueFixed,
                ParamMode.Random => valueOptions.GetRandomItem(),
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
