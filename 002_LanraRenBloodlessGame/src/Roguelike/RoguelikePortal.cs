/*
 * One selectable exit pedestal in a roguelike room. Awake hides the cutscene-only objects and
 * builds the preset calculator. The spawner then calls Setup for a room option or SetupForEnding;
 * both pick a preset, install a new RoguelikePortalTrigger on the interaction and apply the
 * pedestal sprite and sound. When the trigger's startup runs, PrepareForCutscene shows the
 * toActivate objects and enables the toEnable behaviours for the transition cutscene. OnSpawned
 * fades both sprites in.
 */
using DG.Tweening;
using FMODUnity;
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.Basics;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike
{
    public class RoguelikePortal : MonoBehaviour
    {
        public ScenePortal portal;
        public GenericInteractionInspectable interaction;
        public SpriteRenderer pedestal;
        public SpriteRenderer rewardSprite;
        public float fadeInTime = 0.75f;
        public Sprite endingIcon;
        public string transitionCutscene;
        public StudioEventEmitter usageEventEmitter;
        public GameObject[] toActivate;
        public MonoBehaviour[] toEnable;
        public RoguelikePedestalPresetCalculator.Configs pedestalBuilderConfigs;
        
        private RoguelikePedestalPresetCalculator pedestalPresetCalculator;
        private RoguelikePedestalPresetCalculator.Preset preset;

        private void Awake()
        {
            SetDialogueObjectsActive(false);
            pedestalPresetCalculator = new RoguelikePedestalPresetCalculator(pedestalBuilderConfigs);
        }

        /// <summary>
        /// i is the option's position among the offered rooms and becomes the trigger's index. The
        /// reward sprite shows the room's preview.
        /// </summary>
        public void Setup(Room option, int i)
        {
            rewardSprite.sprite = option.PreviewSprite;
            preset = pedestalPresetCalculator.Calculate(option);
            SetupTrigger(i);
            ApplyPreset();
        }

        

        /// <summary>
        /// Alpha is forced to 0 first, so both sprites fade from invisible to opaque over
        /// fadeInTime (0.75 by default), whatever alpha the prefab had.
        /// </summary>
        public void OnSpawned()
        {
            pedestal.color = pedestal.color.WithAlpha(0);
            rewardSprite.color = rewardSprite.color.WithAlpha(0);
            pedestal.DOFade(1, fadeInTime);
            rewardSprite.DOFade(1, fadeInTime);
        }

        /// <summary>
        /// The ending portal uses the reward-room preset with no tags and shows endingIcon. Its
        /// index is -1, apart from room options, which count from 0.
        /// </summary>
        public void SetupForEnding()
        {
            rewardSprite.sprite = endingIcon;
            preset = pedestalPresetCalculator.Calculate(RoomPreset.RoomType.Reward);
            SetupTrigger(-1);
            ApplyPreset();
        }
        
        /// <summary>
        /// Reads preset, so Setup or SetupForEnding must have run first.
        /// </summary>
        private void ApplyPreset()
        {
            pedestal.sprite = preset.sprite;
            usageEventEmitter.Event = preset.usageSfx;
        }


        /// <summary>
        /// Each call replaces interaction.trigger with a new trigger. Only the newest trigger
        /// carries the PrepareForCutscene subscription.
        /// </summary>
        private void SetupTrigger(int i)
        {
            RoguelikePortalTrigger trigger = new RoguelikePortalTrigger
            {
                portal = this.portal,
                index = i,
                dialogueSceneId = transitionCutscene
            };
            trigger.startupTriggers += PrepareForCutscene;
            interaction.trigger = trigger;
        }

        private void PrepareForCutscene()
        {
            SetDialogueObjectsActive(true);
        }

        /// <summary>
        /// Awake calls this with false so the dialogue objects stay hidden until a trigger starts
        /// the cutscene.
        /// </summary>
        private void SetDialogueObjectsActive(bool value)
        {
            foreach (var go in toActivate) go.SetActive(value);
            foreach (var mono in toEnable) mono.enabled = value;
        }
    }
}
