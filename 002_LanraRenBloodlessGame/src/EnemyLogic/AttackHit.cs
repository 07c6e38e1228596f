/*
 * Defines the tunable data of one legacy enemy attack and three NPBehave tasks that play it in
 * prep, hit and recover phases. AttackPrepBTNode plays the wind-up and can dash. Partway through,
 * it writes the aimed direction and distance to the blackboard under "attack-dir" and
 * "attack-dist". AttackHitBTNode reads those keys, sets "is-running-attack", dashes, plays the hit
 * animation and throws any projectiles. AttackRecoverBTNode waits, plays the recover animation,
 * then clears that flag and releases the facing lock that the hit task took. Each task reads its
 * settings from a LegacyHitNode and ticks through an update observer on the root clock, which
 * Stopped removes again.
 */
using System;
using JammerTools.Common;
using NPBehave;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace LanraRen.BloodlessGame.EnemyLogic {
/// <summary>
/// Serializable settings for one attack; fields marked Range(0, 1) are points within a phase rather
/// than times.
/// </summary>
[Serializable]
public class AttackHit {
    public string id;
    [Range(0f, 1f)]
    public float aimTime;

    [Header("Timing")]
    public float prepTime = 0.2f;
    public float recoverTime = 0.2f;

    public float prepDashMovement = 3f;
    public float prepDashSpeed = 1f;

    public float dashDistance = 3f;
    public float dashSpeed = 10f;
    public AnimationCurve hitDashCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [Header("Animations")]
    public string prepAnimation;
    public string hitAnimation;
    public string recoverAnimation;

    [Header("Prep Movement")]
    public bool prepDash;
    public bool prepDashAway;
    public bool prepDashUseCurve;
    public AnimationCurve prepDashCurve;

    [Header("Hit Movement")]
    public bool waitForHitAnimation;
    public bool dashAway;
    public float dashDistanceVariation;
    public bool hitDashUseCurve;

    [Header("Hit Movement - Instant Dash")]
    public bool instantDash;
    [Range(0f, 1f)]
    public float instantDashTime;

    [Header("AI")]
    [FormerlySerializedAs("minRange")]
    public float attackRange = 3f;
    public float rangeTolerance = 0.2f;

    public ProjectileThrowParameters projectile;

    /// <summary>
    /// Time the hit dash takes at its set speed; with the defaults it is 3 / 10 = 0.3.
    /// </summary>
    public float DashDuration => dashDistance / dashSpeed;

    /// <summary>
    /// Stores a reference to this instance in the static LegacyHitNode.clipboard, so later edits to
    /// this object are seen through it.
    /// </summary>
    public void CopyToClipboard() {
        Debug.Log("Copied!");
        LegacyHitNode.clipboard = this;
    }
}

/// <summary>
/// Projectile settings. The hit task reads fields with these names: throwTime as a fraction of the
/// hit duration, and howMany projectiles fanned evenly across angleSpread degrees around the attack
/// direction.
/// </summary>
[Serializable]
public class ProjectileThrowParameters {
    public bool enabled;

    [Range(0f, 1f)]
    public float throwTime;

    public EnemyAttackProjectile projectile;

    [Min(1)]
    public int howMany = 1;

    [Range(0f, 360f)]
    public float angleSpread = 90;

    public float range = 6;
    public float speed = 6;
}

/// <summary>
/// Hit phase task: it starts the dash and the hit animation together and succeeds from CheckEnd
/// once their callbacks report the parts it has to wait for.
/// </summary>
public class AttackHitBTNode : Task
{
    private EnemyImpl me;
    private LegacyHitNode attack;

    private bool isDashOver;
    private bool isAnimationOver;

    private bool firedFinished;

    private float duration;
    private Timer timer;

    private Vector2 direction;
    private Vector2 targetPos;
    private float distance;

    private bool shotProjectile;

    private bool didInstantDash;

    public AttackHitBTNode(EnemyImpl me, LegacyHitNode attack) : base(BuildName(attack))
    {
        this.me = me;
        this.attack = attack;
    }

    private static string BuildName(LegacyHitNode attack)
    {
        return $"{nameof(AttackHitBTNode)}: {attack.name}";
    }

    /// <summary>
    /// Flags are reset first because the same instance can be started again, and the dash callback
    /// below may fire synchronously and read them.
    /// </summary>
    protected override void DoStart()
    {
        isDashOver = false;
        isAnimationOver = false;
        firedFinished = false;
        shotProjectile = false;
        didInstantDash = false;

        // Marks an attack as in progress on the blackboard; AttackRecoverBTNode sets it back to
        // false.
        Blackboard.Set("is-running-attack", true);

        me.Body.animationPlayer.PlayOnce(attack.hitAnimation, AnimationFinished);

        // Aim data from the prep phase; "attack-pos" is read as a Vector3, and the conversion to
        // Vector2 drops its z.
        direction = Blackboard.Get<Vector2>("attack-dir");
        targetPos = Blackboard.Get<Vector3>("attack-pos");
        distance = Blackboard.Get<float>("attack-dist");

        // duration divides elapsed time in Update, so throwTime and instantDashTime are fractions
        // of either the hit animation or dashDistance / dashSpeed. For example, 3 / 10 gives 0.3
        // s, so a throwTime of 0.5 fires after 0.15 s.
        duration = attack.waitForHitAnimation
            ? me.Body.animationPlayer.GetDuration(attack.hitAnimation)
            : attack.DashDuration;

        timer = Timer.CreateAndStart(false);

        Debug.DrawLine(me.Body.transform.position, me.Body.transform.position + (Vector3) direction * distance, Color.red, 1.5f);

        // Clears the seeker's target before the dash is issued.
        me.Body.seeker.SetTarget(null);
        var curve = attack.hitDashUseCurve ? attack.hitDashCurve : null;

        // The seeker dash travels the blackboard distance, not dashDistance. With no positive
        // distance, or with instantDash, the dash counts as over at once, and any instant move
        // happens later in Update.
        if (distance > 0 && !attack.instantDash) {
            me.Body.seeker.PerformDash(attack.dashAway ? -direction : direction, distance,
                                       attack.dashSpeed, OnDashover, curve);
        } else {
            OnDashover();
        }

        // Facing stays on the aimed direction even when dashAway moves the enemy backwards;
        // AttackRecoverBTNode releases this lock.
        me.LockCustomDirection(direction);

        // OnDashover may already have stopped the task synchronously above, and Stopped removes
        // the observer, so registering only while active avoids leaving Update attached to the
        // clock.
        if (IsActive) RootNode.Clock.AddUpdateObserver(Update);
    }

    /// <summary>
    /// Runs every tick on normalized progress; each one-shot action has its own flag, so it fires
    /// on the first tick past its threshold and not again.
    /// </summary>
    private void Update() {
        float progressNormalized = timer.ElapsedSeconds / duration;
        if (attack.projectile.enabled && !shotProjectile && progressNormalized > attack.projectile.throwTime) {
            ShootProjectiles();
        }

        if (attack.instantDash && !didInstantDash && progressNormalized > attack.instantDashTime) {
            didInstantDash = true;
            // note: only works for simply (1) curve-less (2) unidirectional dashse for now!
            me.Body.agent.Move((attack.dashAway ? -direction : direction) * distance);
        }
    }

    /// <summary>
    /// Fires projectiles in a fan; howMany of 1 returns early because the step below divides by
    /// howMany - 1. For example, howMany 3 with angleSpread 90 starts at -45 degrees and steps by
    /// 45, giving -45, 0 and 45 around direction.
    /// </summary>
    private void ShootProjectiles() {
        shotProjectile = true;

        var projParams = attack.projectile;
        if (projParams.howMany == 1) {
            ShootProjectile(targetPos, direction);
            return;
        }

        var currDir = (Vector2)(Quaternion.AngleAxis(-projParams.angleSpread / 2, Vector3.forward) * direction);
        float step = projParams.angleSpread / (projParams.howMany - 1);
        for (int i = 0; i < projParams.howMany; i++) {
             ShootProjectile(targetPos, (Vector2)(Quaternion.AngleAxis(i * step, Vector3.forward) * currDir));
        }
    }

    /// <summary>
    /// Spawns at the enemy's position with no rotation and shoots toward the stored targetPos along
    /// the given direction.
    /// </summary>
    private void ShootProjectile(Vector2 pos, Vector2 dir) {
        var proj = Object.Instantiate(attack.projectile.projectile, me.Body.transform.position, Quaternion.identity);
        proj.GetComponent<ProjectileBase>().Shoot(targetPos, dir);
    }

    /// <summary>
    /// The IsActive checks drop callbacks that arrive after the task has stopped, such as a dash or
    /// animation that ends after an abort.
    /// </summary>
    private void OnDashover() {
        if (!IsActive) return;

        isDashOver = true;
        CheckEnd();
    }

    private void AnimationFinished() {
        if (!IsActive) return;

        isAnimationOver = true;
        CheckEnd();
    }

    private void CheckEnd() {
        if (firedFinished) return;

        // The animation has to finish as well when waitForHitAnimation is set or dashDistance is
        // at or below zero.
        var waitForAnimation = attack.waitForHitAnimation || attack.dashDistance <= 0;

        if (isDashOver && (!waitForAnimation || isAnimationOver)) {
            firedFinished = true;
            Stopped(true);
        }
    }

    /// <summary>
    /// Projectiles not yet thrown are thrown here, so an early finish or an abort through DoStop
    /// still releases them.
    /// </summary>
    protected override void Stopped(bool success)
    {
        if (attack.projectile.enabled && !shotProjectile) {
            ShootProjectiles();
        }

        RootNode.Clock.RemoveUpdateObserver(Update);
        base.Stopped(success);
    }

    protected override void DoStop()
    {
        Stopped(false);
    }
}

/// <summary>
/// Prep phase task: plays the wind-up and tell effects, and succeeds once prepTime has passed, the
/// prep animation has ended and no brace freeze is running.
/// </summary>
public class AttackPrepBTNode : Task
{
    private EnemyImpl me;
    private LegacyHitNode attack;

    private Stopwatch timer;
    private bool animationOver;
    private bool aimed;
    private float duration;
    private bool didBraceFreeze;
    private Vector2 toTarget;
    private bool isBracing;

    public AttackPrepBTNode(EnemyImpl me, LegacyHitNode attack) : base(BuildName(attack))
    {
        this.me = me;
        this.attack = attack;
    }

    private static string BuildName(LegacyHitNode attack)
    {
        return $"{nameof(AttackPrepBTNode)}: {attack.name}";
    }

    /// <summary>
    /// The brace handler is subscribed per run and unsubscribed in Stopped, so every start must be
    /// matched by a stop.
    /// </summary>
    protected override void DoStart() {
        me.KiHitBraced += OnHitBraced;
        aimed = false;
        animationOver = false;
        didBraceFreeze = false;
        timer = Stopwatch.CreateAndStart();

        if (attack.usePrepFx) {
            FirePrepEffects();
        }

        FireAnimation();

        // duration is only used by StopFor in the non-dash branch, where prepDashDuration is 0, so
        // there it equals the prep animation length.
        var prepDashDuration = attack.prepDash ? attack.dashDistance / attack.dashSpeed : 0;
        var prepAnimationLength = attack.prepAnimation.Length > 0 ? me.Body.animationPlayer.GetDuration(attack.prepAnimation) : 0;
        duration = Mathf.Max(prepAnimationLength, prepDashDuration);

        me.Body.seeker.SetTarget(null);

        toTarget = CalculateDirection();

        if (attack.prepDash) {
            // The facing lock is taken before toTarget is negated, so with prepDashAway the enemy
            // backs off while still facing the target. Stopped releases the lock only when
            // prepDash is set.
            me.LockCustomDirection(toTarget);
            if (attack.prepDashAway)
                toTarget = -toTarget;
            var curve = attack.prepDashUseCurve ? attack.prepDashCurve : null;
            me.Body.seeker.PerformDash(toTarget, attack.prepDashMovement, attack.prepDashSpeed, positionCurve: curve);
        } else {
            me.Body.seeker.StopFor(duration, toTarget);
        }

        RootNode.Clock.AddUpdateObserver(Update);
    }

    /// <summary>
    /// Handles the enemy's brace event: it starts a freeze frame and holds the seeker for the
    /// freeze time. isBracing stays set until the freeze callback clears it, which keeps Update
    /// from finishing the prep.
    /// </summary>
    private void OnHitBraced() {
        // do it only once
        if (didBraceFreeze) return;

        isBracing = true;
        me.Body.freezeFrame.DoFreezeFrame(() => isBracing = false);
        var timeToFreeze = me.Body.freezeFrame.freezeTime;
        me.Body.seeker.StopFor(timeToFreeze, toTarget);
        didBraceFreeze = true;
    }

    /// <summary>
    /// The tell lasts at least prepTime, because the task cannot finish earlier than that; for
    /// example, prepTime 0.4 with a 0.25 s animation gives a 0.4 s tell.
    /// </summary>
    private void FirePrepEffects() {
        var prepAnimationLength = attack.prepAnimation.Length > 0 ? me.Body.animationPlayer.GetDuration(attack.prepAnimation) : 0;
        prepAnimationLength = Mathf.Max(prepAnimationLength, attack.prepTime);

        me.ShowTell(prepAnimationLength, attack.isHeavy);
    }

    private void CancelPrepEffects() {
        me.CancelPrepEffects();
    }

    /// <summary>
    /// An empty prepAnimation counts as finished at once, so the end check in Update does not wait
    /// on it.
    /// </summary>
    private void FireAnimation()
    {
        if (attack.prepAnimation.Length > 0) {
            me.Body.animationPlayer.PlayOnce(attack.prepAnimation, AnimationFinished);
            me.Body.callbacks.attackPreparation.Invoke();
        }
        else
            AnimationFinished();
    }

    protected override void Stopped(bool success) {

        if (attack.prepDash) me.DisableDirectionLock();

        RootNode.Clock.RemoveUpdateObserver(Update);


        me.KiHitBraced -= OnHitBraced;

        // Tell effects are cancelled only when the prep fails or is aborted; on success they are
        // left running into the hit.
        if (!success)
            CancelPrepEffects();


        base.Stopped(success);
    }

    /// <summary>
    /// Aim is captured once elapsed / prepTime passes aimTime. For example, prepTime 0.4 with
    /// aimTime 0.5 fixes direction and distance after 0.2 s, and target movement after that no
    /// longer changes the hit.
    /// </summary>
    private void Update()
    {
        if (timer.ElapsedSeconds / attack.prepTime > attack.aimTime && !aimed)
        {
            aimed = true;
            Blackboard.Set("attack-dir", CalculateDirection());
            Blackboard.Set("attack-dist", CalculateDistance());
        }

        if (timer.ElapsedSeconds > attack.prepTime &&animationOver && !isBracing)
            Stopped(true);
    }

    private void AnimationFinished()
    {
        animationOver = true;
    }

    /// <summary>
    /// Uses the distance to the last valid target, clamped to dashDistance ± dashDistanceVariation,
    /// or dashDistance when there is no target. For example, dashDistance 3 with variation 1 and a
    /// target 5.2 away gives 4.
    /// </summary>
    private float CalculateDistance() {
        var distance = attack.dashDistance;
        if (me.LastValidTarget != null) {
            distance = (me.LastValidTarget.transform.position - me.Body.transform.position).magnitude;
            distance = Mathf.Clamp(distance, attack.dashDistance - attack.dashDistanceVariation,
                                   attack.dashDistance + attack.dashDistanceVariation);
        }

        Debug.Log($"Attack distance: {distance}", me.Body);
        return distance;
    }

    /// <summary>
    /// Returns a unit vector toward the last valid target. With no target, the body velocity is
    /// used as is, and a zero result falls back to a random unit direction.
    /// </summary>
    private Vector2 CalculateDirection() {
        Vector2 attackDirection = me.Body.rb.velocity;
        if (me.LastValidTarget != null)
            attackDirection = (me.LastValidTarget.transform.position - me.Body.transform.position).normalized;

        if (attackDirection.sqrMagnitude == 0) attackDirection = UnityEngine.Random.insideUnitCircle.normalized;
        return attackDirection;
    }

    protected override void DoStop()
    {
        Stopped(false);
    }
}

/// <summary>
/// Recover phase task: waits recoverTime, then plays the recover animation (or finishes at once if
/// there is none), and ends the attack by clearing "is-running-attack" and the facing lock.
/// </summary>
public class AttackRecoverBTNode : Task
{
    private EnemyImpl me;
    private LegacyHitNode attack;

    private Stopwatch timer;
    private bool firedAnimation;

    public AttackRecoverBTNode(EnemyImpl me, LegacyHitNode attack) : base(BuildName(attack))
    {
        this.me = me;
        this.attack = attack;
    }

    private static string BuildName(LegacyHitNode attack)
    {
        return $"{nameof(AttackRecoverBTNode)}: {attack.name}";
    }

    protected override void DoStart()
    {
        timer = Stopwatch.CreateAndStart();
        firedAnimation = false;

        RootNode.Clock.AddUpdateObserver(Update);
    }

    /// <summary>
    /// Reports success to the base every time, even when reached through DoStop.
    /// </summary>
    protected override void Stopped(bool success) {
        me.DisableDirectionLock();
        Blackboard.Set("is-running-attack", false);

        RootNode.Clock.RemoveUpdateObserver(Update);
        base.Stopped(true);
    }

    /// <summary>
    /// firedAnimation stops the recover animation from being restarted on every tick while it
    /// plays.
    /// </summary>
    private void Update()
    {
        if (firedAnimation) return;

        if (timer.ElapsedSeconds > attack.recoverTime)
        {
            firedAnimation = true;
            if (attack.recoverAnimation.Length > 0)
                me.Body.animationPlayer.PlayOnce(attack.recoverAnimation, AnimationFinished);
            else
                AnimationFinished();
        }

    }

    private void AnimationFinished()
    {
        if (!IsActive) return;

        Debug.Log("Finished Recover node");
        Stopped(true);
    }

    protected override void DoStop()
    {
        Stopped(false);
    }
}
}
