/*
 * Plays rain particles and sound as a condition goes up or down, taking a different path during
 * the first 0.2 seconds of the scene. Inside that window, going up starts the prewarmed rain and
 * the sound loop at once, and going down fades the loop. After it, going up plays the windup rain
 * and sets the strong global parameter. Going down plays the stopping rain, sets the weak
 * parameter and fades the loop four seconds later. RoguelikeBlackboardSetupBehaviour stores its
 * encounter on the blackboard under "encounter".
 */
using LanraRen.Common.Timers;
using LanraRen.GameStructure;
using UnityEngine;
using FMODUnity;
using LanraRen.BloodlessGame.Audio;

namespace LanraRen.Blackboards {
  public class RainToggler:ConditionListenerBase {
    public ParticleSystem rainWithWindup;
    public ParticleSystem rainStopping;
    public ParticleSystem rainPrewarmed;
    private Stopwatch sceneStartTimer;
    private RainSoundLoopPlayer rainSoundPlayer;
    public StudioGlobalParameterTrigger rainWeakEvent;
    public StudioGlobalParameterTrigger rainStrongEvent;

    protected override void OnStart() {
      // The countdown is created before base.OnStart, since OnIsUp and OnIsDown read it.
      sceneStartTimer = Stopwatch.CreateWithCountdown(prewarmThreshold);
      base.OnStart();
      rainSoundPlayer = MonoScene.Current.GetSceneComponent<RainSoundLoopPlayer>();
    }

    protected override void OnIsDown(bool isFirstTime = false) {
      rainPrewarmed.Stop();
      rainWithWindup.Stop();
      if (sceneStartTimer.CountdownOver) {
        DoStopSound();
        rainStopping.Play();
      } else {
        rainSoundPlayer.FadeOut();
      }
    }

    protected override void OnIsUp(bool isFirstTime = false) {
      if (sceneStartTimer.CountdownOver) {
        rainWithWindup.Play();
        DoStartSound();
      }
      else {
        rainPrewarmed.Play();  
        rainSoundPlayer.Play();
      }
    }

    void DoStopSound() {
      rainWeakEvent.TriggerParameters();
      // The weak parameter is set at once, while the loop only fades after stopTime seconds, so
      // the stopping rain keeps its sound meanwhile.
      JammerTools.Common.Wait.ForSecondsThenDo(stopTime, () => {
        rainSoundPlayer.FadeOut();
      });
    }

    void DoStartSound() {
      rainSoundPlayer.Play();;
      rainStrongEvent.TriggerParameters();
    }

    const float prewarmThreshold = 0.2f;
    const float stopTime = 4f;
  }
  public class RoguelikeBlackboardSetupBehaviour:BlackboardComponent.Behaviour {
    public LanraRen.BloodlessGame.Encounters.Encounter encounter;

    public override void Init(BlackboardComponent target) {
      target.blackboard["encounter"] =  encounter;
    }
  }
}
