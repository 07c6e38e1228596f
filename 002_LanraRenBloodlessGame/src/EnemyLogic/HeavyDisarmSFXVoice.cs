/*
 * Plays a voice line with the base disarm sound, but only while the enemy holds its ball. Update
 * polls the base event. When that event is starting, the voice plays at once if the ball is held.
 * Otherwise waitingBall defers it until BallChanged reports the ball back.
 */
using UnityEngine;
using FMODUnity;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class HeavyDisarmSFXVoice : MonoBehaviour
    {
        public StudioEventEmitter baseSFX;
        public StudioEventEmitter voiceSFX;
        
        private Enemy enemy;
        private bool waitingBall;
        private bool holdingBall;
        private FMOD.Studio.PLAYBACK_STATE basePlaybackState = FMOD.Studio.PLAYBACK_STATE.STOPPED;

        private void Start()
        {
            enemy = GetComponentInParent<Enemy>();

            if (enemy != null && enemy.Impl != null)
            {
                enemy.Impl.BallChanged += OnBallChanged;
            }
        }

        private void OnDestroy()
        {
            if (enemy != null && enemy.Impl != null)
            {
                enemy.Impl.BallChanged -= OnBallChanged;
            }
        }

        private void Update()
        {
            // STARTING marks an event that has been played but is not yet sounding, so each
            // frame's poll catches a new play of the base sound.
            baseSFX.EventInstance.getPlaybackState(out basePlaybackState);

            if (basePlaybackState == FMOD.Studio.PLAYBACK_STATE.STARTING)
            {
                if (holdingBall)
                {
                    waitingBall = false;
                    voiceSFX.Play();
                }
                else
                {
                    waitingBall = true;
                }
            }
        }

        private void OnBallChanged(EnemyChainBall ball)
        {
            // A null ball means the ball is held, matching the other ball listeners.
            holdingBall = ball == null;

            Debug.Log($"llk - Ball changed - Holding ball = {holdingBall}");
            
            if (waitingBall && holdingBall)
            {
                waitingBall = false;
                voiceSFX.Play();
            }
        }
    }
}
