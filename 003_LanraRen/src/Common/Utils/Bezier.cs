/*
 * Builds cubic Bezier trajectories in 2D and draws part of one with a LineRenderer.
 * BezierCurveTrajectory samples the curve at evenly spaced t into a lookup table and measures the
 * chords between the samples. Distance queries then walk that table instead of solving on the
 * curve. CubicBezierPreset places the two control points relative to the start and end.
 * BezierCurveTrajectoryDisplay rebuilds the trajectory from its own position to target and draws
 * the first part of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics.Utils;
using UnityEngine;

namespace LanraRen.Common.Utils {
    public class BezierCurveTrajectory {
       
        public float totalLength { get; private set; }
        public Vector3[] Path => lookupPath;

        /// <summary>
        /// Only path[0], path[1], controlPoints[0] and controlPoints[1] are ever read.
        /// </summary>
        Vector2[] path;
        Vector2[] controlPoints;
        
        int lookupPoints;
        Vector3[] lookupPath;
        float[] lengthsLookup;

        public BezierCurveTrajectory(Vector2[] path, Vector2[] controlPoints, int lookupPoints) {
            this.path = path;
            this.controlPoints = controlPoints;
            this.lookupPoints = lookupPoints;

            this.InitializeLookup();
        }
        
        void InitializeLookup() {
            // lookupPoints + 2 samples give lookupPoints + 1 segments. With 10, t runs 0, 1/11,
            // ..., 1 over 12 samples and 11 segment lengths.
            lookupPath = new Vector3[lookupPoints + 2];
            lengthsLookup = new float[lookupPoints + 1];

            int lookupSize = lookupPath.Length;
            for (int i = 0; i < lookupSize; i++) {
                float t = (float)i / (lookupSize - 1);
                lookupPath[i] = Evaluate(t);

                if (i > 0) {
                    lengthsLookup[i - 1] = (lookupPath[i] - lookupPath[i - 1]).magnitude;
                }
            }

            // This is the sum of the chord lengths. It is at most the true arc length and comes
            // closer to it as lookupPoints grows.
            totalLength = lengthsLookup.Sum();
        }

        public Vector2 Evaluate(float t) {
            float tt = t * t;
            float ttt = tt * t;

            // Bernstein form of the cubic: the four factors expand (1-t)^3, 3t(1-t)^2, 3t^2(1-t)
            // and t^3. So t = 0 gives path[0] and t = 1 gives path[1].
            return path[0] * (-ttt + 3f * tt - 3f * t + 1f) 
                   + controlPoints[0] * (3f * ttt - 6f * tt + 3f * t) 
                   + controlPoints[1] * (-3f * ttt + 3f * tt) 
                   + path[1] * ttt;
        }

        /// <summary>
        /// Returns the point at the given distance along the sample chain, plus its segment's
        /// unnormalized direction. Example with segment lengths 2, 2, 2 and distance 3: segment 1
        /// ends at 2 &lt; 3 and segment 2 ends at 4 &gt;= 3, so the point is 1 unit past sample 1.
        /// Beyond totalLength the point continues past the end along the last segment, and negative
        /// values extend backward from the start.
        /// </summary>
        public (Vector2 point, Vector2 dir) EvaluateByDistance(float distance) {
            float accum = 0f;
            int i;
            
            for (i = 1; i < lookupPath.Length; i++) {
                float checkPoint = accum + lengthsLookup[i - 1];

                bool isLast = i == lookupPath.Length - 1;
                if (checkPoint >= distance || isLast) {
                    break;
                }
                
                accum = checkPoint;
            }

            Vector2 dirToPointInSegment = (Vector2) (lookupPath[i] - lookupPath[i - 1]);
            
            return ((Vector2)lookupPath[i - 1] + dirToPointInSegment.normalized * (distance - accum), dirToPointInSegment);
        }

        /// <summary>
        /// Same walk as EvaluateByDistance, but it keeps every sample it passes. For distance 3 on
        /// the chain above it returns sample 0, sample 1 and the point 1 unit past sample 1.
        /// </summary>
        public Vector3[] GetSubPath(float distance) {
            var result = new List<Vector3>();
            
            float accum = 0f;
            result.Add(lookupPath[0]);
            int i;

            for (i = 1; i < lookupPath.Length; i++) {
                float checkPoint = accum + lengthsLookup[i - 1];

                bool isLast = i == lookupPath.Length - 1;
                if (checkPoint >= distance || isLast) {
                    break;
                }
                
                result.Add(lookupPath[i]);
                accum = checkPoint;
            }

            Vector2 dirToPointInSegment = (Vector2) (lookupPath[i] - lookupPath[i - 1]);

            Vector2 resultBeforeLast = (Vector2) lookupPath[i - 1] + dirToPointInSegment.normalized * (distance - accum);
            result.Add(resultBeforeLast);
            
            return result.ToArray();
        }

    }

    [Serializable]
    public class CubicBezierPreset {
        public Vector2 c0 = new Vector2(.1f, .1f);
        public Vector2 c0Offset;
        public Vector2 c1 = new Vector2(.9f, .1f);
        public Vector2 c1Offset;

        public int lookupSize = 10;
        
        /// <summary>
        /// dir is not normalized, so every control point term grows with the chord. c0Offset and
        /// c1Offset are scaled by the chord's length to match.
        /// </summary>
        public BezierCurveTrajectory GenerateTrajectory(Vector2 p0, Vector2 p1) {
            Vector2 dir = p1 - p0;
            var controlPoints = new Vector2[] {
                p0 + c0.x * dir + c0.y * dir.Rot90() + c0Offset * dir.magnitude, 
                p0 + c1.x * dir + c1.y * dir.Rot90() + c1Offset * dir.magnitude, 
            };
            return new BezierCurveTrajectory(new[] {p0, p1}, controlPoints, lookupSize);
        }

    }
    
    public class BezierCurveTrajectoryDisplay : MonoBehaviour {
    
        public LineRenderer lr {get; private set;}
        float width = .25f;

        TrackedVariable<Vector3> targetPos; 
        public Vector3 target ;

        public CubicBezierPreset preset;

        BezierCurveTrajectory trajectory;
        
        public bool alwaysRefresh = true;
        public float trajectoryOvershoot = 1;
        
        public float distanceT;
        void Awake() {
            lr = GetComponent<LineRenderer>();
            lr.useWorldSpace = true;
            lr.startWidth = width;
            lr.endWidth = width;
            
            targetPos = new TrackedVariable<Vector3>(Vector3.zero, OnPositionChanged);
        }

        /// <summary>
        /// Only target is fed to the tracker. With alwaysRefresh off, moving this object alone does
        /// not pass through it.
        /// </summary>
        void Update() {
            targetPos.Value = target;
            
            if (alwaysRefresh) {
                Refresh();
            }
        }

        void OnPositionChanged(Vector3 previousValue, Vector3 newValue) {
            if (!alwaysRefresh) {
                Refresh();
            }
        }

        public void Refresh() {
            trajectory = preset.GenerateTrajectory(transform.position, target);
            // With distanceT 1, the whole curve is drawn plus trajectoryOvershoot units past its
            // end along the last segment. With distanceT 0, the path is two copies of the start
            // point. The curve uses the xy of transform.position and target, so drawn points have
            // z 0.
            var path = trajectory.GetSubPath(distanceT * (trajectory.totalLength + trajectoryOvershoot) );
            lr.positionCount = path.Length;
            lr.SetPositions(path);
        }
        
        
    }
}
