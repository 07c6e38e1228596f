using UnityEngine;

namespace LanraRen.Common.Movement
{
    public static partial class MovementUtils
    {
        private const float frictionBoost = 1.25f;

        /// <summary>
        /// Static scratch state set for each call. This is only valid from one caller at a time,
        /// such as the main-thread FixedUpdate.
        /// </summary>
        private static IMovingChar _char;
        private static Vector2 _input;
        private static Vector2 _wind;

        private static ICharacterMovement _movement;

        private static bool useBraking => _movement.useBraking;
        private static bool useSpeedCapFriction => _movement.useSpeedCapFriction;
        private static bool setDirection => _movement.setDirection;
        private static float moveForce => _movement.moveForce;
        private static CharacterMovement.FrictionSettings frictionSettings => _movement.frictionSettings;

        private static Rigidbody2D _rb => _char.Rigidbody;

        /// <summary>
        /// Order matters: first movement force, then wind, then friction and braking, which read
        /// the resulting velocity, then facing.
        /// </summary>
        public static void DoFixedUpdate(this ICharacterMovement movement, IMovingChar character, Vector2 direction, Vector2 wind)
        {
            _movement = movement;
            _char = character;
            _input = direction;
            _wind = wind;

            FixedUpdate();
        }

        private static void FixedUpdate()
        {
            Move();
            ApplyWind();
            if (useSpeedCapFriction || useBraking)
            {
                ApplyFriction();
            }

            if (setDirection)
            {
                CheckFacing();
            }
        }

        private static void CheckFacing()
        {
            if (_input.magnitude != 0f)
            {
                _char.LookVector = _input.normalized;
            }
        }

        private static void Move()
        {
            _rb.AddForce(_input * moveForce);
        }

        /// <summary>
        /// With 1 second, the full wind vector is applied as force each step.
        /// </summary>
        private static float timeToMaxWind = 1f;

        private static void ApplyWind()
        {
            _rb.AddForce(_wind / timeToMaxWind);
        }

        private static void ApplyFriction()
        {
            //"If medium to slow, and not moving input / wind, full stop"
            if (_rb.velocity.magnitude < CharacterMovement.FrictionSettings.StoppingThreshold && _input == Vector2.zero
                && _wind == Vector2.zero)
            {
                FullStop();
            }
            else if (useBraking)
            {
                ApplyBrake();
            }

            var speed = frictionSettings.speedCap;
            // Wind projected on the direction of travel raises the cap when it helps and lowers it
            // when it opposes. At zero velocity normalized is zero, so there is no bonus.
            float bonusSpeedCap = Vector2.Dot(_wind, _rb.velocity.normalized);
            //Sign of projected wind = same direction as velocity, aka helping,
            //  negative = opposite direction, aka hampering
            speed += bonusSpeedCap;

            //If speed cap friction is enabled and we're past the preferred speed
            if (useSpeedCapFriction)
            {
                if (_rb.velocity.magnitude > speed)
                {
                    //Current speed factor, basically how far past we are at max
                    var scapSF = _rb.velocity.magnitude / frictionSettings.speedCap - 1;

                    //Adds a friction boost to counteract the acceleration
                    // that builds when the max force is being applied at top speed
                    var fricBoostForce = Mathf.Lerp(1, frictionBoost, scapSF);

                    _rb.AddForce(-_rb.velocity.normalized * frictionSettings.speedCapFrictionPower * fricBoostForce);
                }
            }
        }

        private static void FullStop()
        {
            _rb.velocity = Vector2.zero;
        }

        private static void ApplyBrake()
        {
            var brakeForce = -_rb.velocity.normalized * frictionSettings.brakeForce;
            // No braking on an axis the player is actively pushing.
            if (_input.x != 0f)
            {
                brakeForce.x = 0f;
            }

            if (_input.y != 0f)
            {
                brakeForce.y = 0f;
            }

            if (_wind.x != 0f && Mathf.Sign(_rb.velocity.x) == Mathf.Sign(_wind.x))
            {
                //Prevent full stopping when wind is going in the same direction
                //This should make sure that high wind values prevent the velocity from going to 0 prematurely
                var brPercent = Mathf.InverseLerp(_wind.x, _wind.x * 1.2f, _rb.velocity.x);
                brakeForce.x *= brPercent;
            }

            if (_wind.y != 0f && Mathf.Sign(_rb.velocity.y) == Mathf.Sign(_wind.y))
            {
                // The y axis uses a narrower 5% band where x uses 20%. Below the wind speed
                // InverseLerp gives 0, so there is no brake at all.
                var brPercent = Mathf.InverseLerp(_wind.y, _wind.y * 1.05f, _rb.velocity.y);
                brakeForce.y *= brPercent;
            }

            _rb.AddForce(brakeForce);
        }
    }
}
