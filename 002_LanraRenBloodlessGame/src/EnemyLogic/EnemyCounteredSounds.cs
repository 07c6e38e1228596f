/*
 * Plays counter sounds for the enclosing Enemy. The perfect and normal counter callbacks play a
 * defeat sound if the enemy was defeated; otherwise they play the shared non-lethal sound.
 * Listeners are added in Start, after Enemy's Awake has created its impl.
 */
using FMODUnity;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyCounteredSounds : MonoBehaviour
    {
        private Enemy enemy;
        private EnemyBody body;
        
        public StudioEventEmitter nonLethalCounterEmitter;
        public StudioEventEmitter regularDefeatCounterEmitter;
        public StudioEventEmitter perfectDefeatCounterEmitter;
        
        private void Start()
        {
            enemy = GetComponentInParent<Enemy>();
            body = enemy.GetComponent<EnemyBody>();

            body.callbacks.perfectCounter.AddListener(OnPerfectCounter);
            body.callbacks.normalCounter.AddListener(OnRegularCounter);
        }

        private void OnPerfectCounter()
        {
            if (enemy.WasDefeated)
            {
                FireEvent(perfectDefeatCounterEmitter);
                // holds_ball is 1 when the enemy's ActiveBall is null and 0 otherwise; it is set
                // on the emitter right after Play.
                perfectDefeatCounterEmitter.SetParameter("holds_ball", enemy.Impl.ActiveBall == null ? 1 : 0);
            }
            else
            {
                OnNonLethalCounter();
            }
        }

        private void OnRegularCounter()
        {
            if (enemy.WasDefeated)
            {
                // Unlike the other two sounds, this one sets no holds_ball parameter.
                FireEvent(regularDefeatCounterEmitter);
            }
            else
            {
                OnNonLethalCounter();
            }
        }

        private void OnNonLethalCounter()
        {
            FireEvent(nonLethalCounterEmitter);
            nonLethalCounterEmitter.SetParameter("holds_ball", enemy.Impl.ActiveBall == null ? 1 : 0);
        }

        private void FireEvent(StudioEventEmitter emitter)
        {
            emitter.Play();
        }
    }
}
