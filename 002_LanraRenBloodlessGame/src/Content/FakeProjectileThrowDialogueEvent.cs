/*
 * As a dialogue step, throws copies of a projectile prefab from one spawn point at a main target
 * and any extra targets, then reports completion. A coroutine waits throwDelay, spawns and shoots
 * each projectile, optionally waits until all have reached their range, then waits extraWaitTime
 * and calls the callback. Spawned projectiles are kept so Disarm can end them through their
 * counter handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class FakeProjectileThrowDialogueEvent : DialogueObject
    {
        public ProjectileBase projectilePrefab;
        public Transform spawnPositionRef;
        public Transform targetPositionRef;
        public Transform[] extraTargets;

        public float throwDelay = 0.25f;
        public bool waitForProjectileTravelTime = true;
        public float extraWaitTime = 0.5f;

        List<ProjectileBase> instances = new List<ProjectileBase>();

        protected override void RunWithCallback(Action callback)
        {
            StartCoroutine(ThrowCoroutine(callback));
        }

        private IEnumerator ThrowCoroutine(Action callback)
        {
            yield return new WaitForSeconds(throwDelay);

            var running = 0;

            var startPos = spawnPositionRef.position;
            // Each shot is flattened to the XY plane, and a straight-line projectile gets the
            // distance as its range so it stops at the target: a target 3 units away gives range
            // 3.
            void DoOne(Vector3 targetPos)
            {
                var instance = Instantiate(projectilePrefab);
                var diff = (targetPos - startPos).WithZ(0);

                instance.transform.position = startPos;
                if(instance is StraightLineProjectile proj)
                {
                    proj.range = diff.magnitude;
                }
                instance.Shoot(targetPos, diff.normalized);

                running++;
                // running counts projectiles that have not yet raised HitRangeEvent; the wait
                // below resumes when it returns to zero.
                instance.HitRangeEvent.AddListener(() => { running--; instance = null; });
                instances.Add(instance);
            }

            DoOne(targetPositionRef.position);

            if(extraTargets != null)
            {
                foreach (var item in extraTargets)
                {
                    DoOne(item.position);
                }
            }

            if (waitForProjectileTravelTime)
            {
                yield return new WaitUntil(() => running == 0);
            }

            yield return new WaitForSeconds(extraWaitTime);
            callback();
        }

        public void Disarm()
        {
            foreach (var item in instances)
            {
                item.OnCounterHit();
                item.OnCounterFinish();
            }
        }
    }
}
