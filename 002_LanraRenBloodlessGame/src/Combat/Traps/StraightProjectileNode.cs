/*
 * Command-graph step that shows a projectile indicator as a warning, then fires straight
 * projectiles from a trap. BuildCoroutine picks a pivot and shows the indicator for the
 * preparation time, re-aiming at the player if asked. It then clears the indicator and fires one
 * volley plus repeats more before a recovery wait. Each volley goes through ShootAttack, which
 * fans the projectiles across angleSpread and reports the shot to the trap.
 */
using System;
using System.Collections;
using JammerTools.Common;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.CommandGraphs;
using LanraRen.Basics;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.Combat.Traps
{
  [CreateNodeMenu("Command Graphs/Bloodless/Traps/Straight Projectile")]
  public class StraightProjectileNode : CoroutineCommandNodeBase
  {
		[Range(0f, 1f)]
		public float prepAimNormalized = 0.8f;
    public float prepTime = 0.5f;
		public float prepLineWidth = 0.5f;
    public float recoverTime = 0.25f;
    public int repeats;
    public float repeatInterval = 0.5f;
    public ThrowProjectileStepComponent.Parameters parameters;
    public Vector3 _fixedBaseDirection = new Vector3(0f, -1f, 0f);
    public bool aimAtPlayer;

    protected override IEnumerator BuildCoroutine(MonoBehaviour context)
    {
      StraightProjectileNode node = this;
			Vector3 shootDirection = node._fixedBaseDirection.normalized;

			var trap = context.GetComponent<TrapBase>();
			// Projectiles and indicator start at the trap's shootPivot when there is one,
			// otherwise at the object running the graph.
			Transform transformCache = trap != null && trap.shootPivot != null ? trap.shootPivot : context.transform;

			var player = aimAtPlayer ? MonoScene.Current.GetSceneComponent<PlayerCharacter>() : null;

			var indicatorPrefab = node.FindIndicatorPrefab();
			var indicatorInstance = GameObject.Instantiate(indicatorPrefab);

			var indicatorParams = node.BuildIndicatorParameters();

			node.PlaceIndicator(indicatorInstance, transformCache);
			indicatorInstance.Run(indicatorParams);
			
			indicatorInstance.SetDirection(shootDirection);

			var timer = Timer.CreateAndStart(false);
			// The direction is re-aimed every frame only when aimAtPlayer found a player;
			// otherwise the normalized _fixedBaseDirection is kept.
			while (timer.ElapsedSeconds < node.prepTime)
			{
				if (player != null)
				{
					shootDirection = (player.transform.position - transformCache.position).normalized;
					indicatorInstance.SetDirection(shootDirection);
				}

				yield return null;
			}
				

			// Aiming has ended at this point, so the direction stays fixed through this further
			// prepTime wait before the first volley.
			yield return new WaitForSeconds(node.prepTime);

			indicatorInstance.Clear();

      node.ShootAttack(shootDirection, trap, ref transformCache, ref player);
      // Total volleys are 1 + repeats. With repeats 2, repeatInterval 0.5 and recoverTime 0.25,
      // volleys come at 0, 0.5 and 1.0 seconds after the indicator clears, and the node ends at
      // 1.25.
      var repeat = 0;
      while (repeat < node.repeats)
      {
        yield return new WaitForSeconds(node.repeatInterval);
        node.ShootAttack(shootDirection, trap, ref transformCache, ref player);
        ++repeat;
      }
      yield return new WaitForSeconds(node.recoverTime);
    }

    private void PlaceIndicator(ProjectileIndicator indicatorInstance, Transform transformCache)
    {
      SnapToEnemyPivot snapToPivot = indicatorInstance.GetComponent<SnapToEnemyPivot>();
      snapToPivot.enabled = false;
      snapToPivot.transform.position = transformCache.position;
    }

    private void ShootAttack(Vector3 shootDirection, TrapBase trap, ref Transform transformCache, ref PlayerCharacter player)
    {
      // A single projectile flies straight along the direction; this branch also keeps howMany - 1
      // from being zero below.
      if (this.parameters.howMany == 1)
      {
        this.ShootProjectile(shootDirection, transformCache, player);
      }
      else
      {
        // The fan starts half the spread below the aim and steps by spread / (howMany - 1). With
        // howMany 3 and angleSpread 30, shots go at -15, 0 and +15 degrees. A howMany of 0 fires
        // nothing but still calls trap.OnShoot.
        Vector2 vector2 = (Vector2) (Quaternion.AngleAxis(-this.parameters.angleSpread / 2f, Vector3.forward) * shootDirection);
        float num = this.parameters.angleSpread / (float) (this.parameters.howMany - 1);
        for (int index = 0; index < this.parameters.howMany; ++index)
          this.ShootProjectile(Quaternion.AngleAxis((float) index * num, Vector3.forward) * (Vector3) vector2, transformCache, player);
      }
      if (trap != null)
        trap.OnShoot();
    }

    private void ShootProjectile(Vector3 dir, Transform transformCache, PlayerCharacter player)
    {
			// The target point is the player's position when a player was looked up, otherwise one
			// unit along dir from the pivot.
			Vector3 playerPos = (player?.transform?.position ?? (transformCache.position + dir));

      UnityEngine.Object.Instantiate(this.parameters.projectile, transformCache.position, Quaternion.identity).GetComponent<ProjectileBase>().Shoot(playerPos, dir);
    }

    private ProjectileIndicator.Parameters BuildIndicatorParameters()
    {
      IProjectileIndicatorThrowParams p = parameters;

			// Counterable projectiles get the Counterable colour preset; all others get Danger.
			ProjectileIndicator.ColorPreset preset = p.takesCounter ? ProjectileIndicator.ColorPreset.Counterable : ProjectileIndicator.ColorPreset.Danger;

      return new ProjectileIndicator.Parameters
      {
        arc = p.arc,
        howMany = p.count,
				range = p.range,
				pivotOverride = p.pivotOverride,
        prepTime = this.prepTime,
        lineWidth = this.prepLineWidth,
				preset = preset,
      };
    }

    private ProjectileIndicator FindIndicatorPrefab()
    {
      return MonoSingleton<BloodlessGlobalFxRefs>.Instance.GetPrefab<ProjectileIndicator>("projectile-indicator");
    }
  }
}
