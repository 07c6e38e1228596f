/*
 * Sets up the sequence before combat in a roguelike room. On construction it picks the preset for
 * the active challenge level, applies the preset's idle animation to the NPC and subscribes Run to
 * the combat starter trigger. Run acts only once: it disables the trigger and then either plays
 * the preset's intro cutscene before starting the encounter or starts the encounter directly.
 */
using LanraRen.BloodlessGame.Encounters;
using LanraRen.Common.Dialogue;
using LanraRen.BakuEngine.Utils;
using LanraRen.Basics;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeCombatIntro
    {
        public Encounter encounter;

        private RoguelikeCombatIntroSetup setup;
        private RoguelikeCombatIntroSetup.Preset activePreset;
        private bool hasRun;

        public RoguelikeCombatIntro(RoguelikeCombatIntroSetup setup, Encounter encounter)
        {
            this.setup = setup;
            this.encounter = encounter;
            
            Init();
        }

        void Init()
        {
            activePreset = setup.preset.FindActivePreset();
            setup.combatStarterTrigger.OnEntered.AddListener(Run);
            
            // An empty idle name leaves the NPC's current idle animation unchanged.
            if (!string.IsNullOrEmpty(activePreset.npcIdle))
            {
                setup.npc.idleAnimation = activePreset.npcIdle;
            }
        }
        
        public void Run()
        {
            if (hasRun) // if both combat starters are triggered somehow at the same time
                return;
            hasRun = true;
            
            setup.combatStarterTrigger.gameObject.SetActive(false);
            
            if (!string.IsNullOrEmpty(activePreset.introCutscene))
                MonoSingleton<DialogueManager>.Instance
                                              .StartChat(activePreset.introCutscene, encounter.TryRun);
            else
                encounter.TryRun();
        }
    }
}
