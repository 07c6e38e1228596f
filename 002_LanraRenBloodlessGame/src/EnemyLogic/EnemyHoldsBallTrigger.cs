/*
 * Turns the enemy's BallChanged events into HoldsBallEvent or DoesntHoldBallEvent through a
 * Watcher, which calls OnChange when the held state changes.
 */
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyHoldsBallTrigger : MonoBehaviour
    {
        private Enemy enemy;
        private EnemyBody body;
        private Watcher<bool> watcher;
        
        public UnityEvent HoldsBallEvent;
        public UnityEvent DoesntHoldBallEvent;
        
        private void Start()
        {
            // Start runs after Enemy's Awake, so Impl exists when BallChanged is subscribed.
            enemy = GetComponentInParent<Enemy>();
            body = enemy.GetComponent<EnemyBody>();

            enemy.Impl.BallChanged += OnBallChanged;
            // Seeded with true: the enemy starts with the ball in hand. No event fires at start;
            // the first throw reports the ball lost.
            watcher = Watcher<bool>.WithStartingValue(true, OnChange);
        }

        private void OnDestroy()
        {
            // Unsubscribed so the impl stops calling into a destroyed component.
            enemy.Impl.BallChanged -= OnBallChanged;
        }

        private void OnBallChanged(EnemyChainBall ball)
        {
            // A null ball means the ball is held; any non-null ball reads as not holding.
            watcher.Value = ball == null;
        }

        private void OnChange(bool holdsBall)
        {
            if (holdsBall)
            {
                HoldsBallEvent.Invoke();
            }
            else
            {
                DoesntHoldBallEvent.Invoke();
            }
        }
    }
}
