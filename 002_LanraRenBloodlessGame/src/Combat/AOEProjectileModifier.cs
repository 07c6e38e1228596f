/*
 * Turns a curved-flight projectile into an area attack. When the flight ends, or on a mid-air hit
 * where allowed, it spawns the aoeResult prefab at that spot. If the spawned object is a
 * projectile, it is shot on toward the same Target and Direction. An optional marker prefab shows
 * the landing point until the explosion.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    [RequireComponent(typeof(CurveTrajectoryProjectile))]
    public class AOEProjectileModifier : MonoBehaviour
    {
        public bool canHitMidair = false;
        public GameObject targetIndicator;
        public GameObject aoeResult;

        private CurveTrajectoryProjectile projectile;
        private Collider2D col;

        private GameObject indicator;

        private void Awake()
        {
            projectile = GetComponent<CurveTrajectoryProjectile>();
            col = GetComponent<Collider2D>();
            projectile.HitRangeEvent.AddListener(ExplodeOnTarget);
            // Without mid-air hits the collider is switched off, so only the end of the flight can
            // trigger the explosion.
            if (!canHitMidair)
            {
                col.enabled = false;
            }
            else
            {
                projectile.HitEvent.AddListener(ExplodeByHit);
            }
        }

        private void Start()
        {
            // Relies on Shoot having run before Start; otherwise Target is still the default zero
            // and the marker is placed there.
            if(targetIndicator != null)
            {
                indicator = Instantiate(targetIndicator, projectile.Target, targetIndicator.transform.rotation);
            }
        }

        private void ExplodeByHit()
        {
            ExplodeOn(transform.position);
        }

        private void ExplodeOnTarget()
        {
            ExplodeOn(projectile.Target);
        }

        private void ExplodeOn(Vector2 pos)
        {
            if (indicator != null) Destroy(indicator.gameObject);
            // The spawn keeps this projectile's z and the prefab's own rotation; on a mid-air hit
            // pos is the current position, not Target.
            var obj = Instantiate(aoeResult, pos.To3D(transform.position.z), aoeResult.transform.rotation);
            var aoeResultProjectile = obj.GetComponent<ProjectileBase>();
            if(aoeResultProjectile != null)
            {
                aoeResultProjectile.Shoot(projectile.Target, projectile.Direction);
            }
        }
    }
}
