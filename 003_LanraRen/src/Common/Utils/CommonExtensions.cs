using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace LanraRen.Common.Utils {
    public static class CommonExtensions {
        #region VECTORS

        public static Vector2 WithX(this Vector2 v, float x) => new Vector2(x, v.y);
        public static Vector2 WithY(this Vector2 v, float y) => new Vector2(v.x, y);
        public static Vector3 WithZ(this Vector2 v, float z) => new Vector3(v.x, v.y, z);

        public static Vector3 WithX(this Vector3 v, float x) => new Vector3(x, v.y, v.z);
        public static Vector3 WithY(this Vector3 v, float y) => new Vector3(v.x, y, v.z);
        public static Vector3 WithZ(this Vector3 v, float z) => new Vector3(v.x, v.y, z);

        public static Vector3 To3D(this Vector2 v, float z = 0f) => new Vector3(v.x, v.y, z);

        /// <summary>
        /// The vector mirrored on the Y axis (x negated).
        /// </summary>
        public static Vector3 FlipX(this Vector3 v) => new Vector3(-v.x, v.y, v.z);

        /// <summary>
        /// -1 or 1 per axis (0 counts as positive).
        /// </summary>
        public static Vector3 Signs(this Vector3 v) => new Vector3(Mathf.Sign(v.x), Mathf.Sign(v.y), Mathf.Sign(v.z));

        /// <summary>
        /// The vector turned by 90 degrees, counterclockwise unless clockwise is set.
        /// </summary>
        public static Vector2 Rot90(this Vector2 v, bool clockwise = false) => clockwise ? new Vector2(v.y, -v.x) : new Vector2(-v.y, v.x);

        /// <summary>
        /// The vector turned by a random angle between -range and range degrees.
        /// </summary>
        public static Vector2 RotatedByRandom(this Vector2 v, float range) {
            return Quaternion.AngleAxis(UnityEngine.Random.Range(-range, range), Vector3.forward) * v;
        }

        #endregion

        #region TRANSFORMS

        /// <summary>
        /// Mirrors the transform by negating its local scale on X (on Y when horizontal is false).
        /// </summary>
        public static void Flip(this Transform transform, bool horizontal = true) {
            var scale = transform.localScale;
            if (horizontal)
                scale.x = -scale.x;
            else
                scale.y = -scale.y;
            transform.localScale = scale;
        }

        public static Transform[] GetDirectChildren(this Transform transform) {
            var children = new Transform[transform.childCount];
            for (int i = 0; i < children.Length; i++) {
                children[i] = transform.GetChild(i);
            }

            return children;
        }

        #endregion

        #region COLORS AND TEXT

        public static Color WithAlpha(this Color color, float alpha) => new Color(color.r, color.g, color.b, alpha);

        /// <summary>
        /// Wraps the text in a rich-text colour tag.
        /// </summary>
        public static string WithColor(this string text, Color color) {
            return $"<color=#{ColorUtility.ToHtmlStringRGBA(color)}>{text}</color>";
        }

        /// <summary>
        /// Counts the shown number up (or down) to target. The count starts from the number the
        /// label shows, or from 0 when it shows none.
        /// </summary>
        public static Tween DONumberText(this TextMeshProUGUI label, int target, float duration) {
            int current = int.TryParse(label.text, out int shown) ? shown : 0;
            return DOTween.To(() => current, value => {
                current = value;
                label.text = value.ToString();
            }, target, duration).SetTarget(label);
        }

        #endregion

        #region COLLECTIONS

        /// <summary>
        /// The item with the lowest score (the first one on ties), or default when there is none.
        /// </summary>
        public static T GetItemWithMinOrDefault<T>(this IEnumerable<T> items, Func<T, float> score) {
            bool any = false;
            T best = default;
            float bestScore = 0f;
            foreach (var item in items) {
                float s = score(item);
                if (!any || s < bestScore) {
                    any = true;
                    best = item;
                    bestScore = s;
                }
            }

            return best;
        }

        /// <summary>
        /// The item with the highest score (the first one on ties), or default when there is none.
        /// </summary>
        public static T GetItemWithMaxOrDefault<T>(this IEnumerable<T> items, Func<T, float> score) {
            return items.GetItemWithMinOrDefault(item => -score(item));
        }

        public static void SetOn(this IEnumerable<IToggle> toggles, bool value) {
            foreach (var toggle in toggles) {
                toggle.SetOn(value);
            }
        }

        #endregion

        #region ENGINE

        /// <summary>
        /// A random point inside the orthographic camera's view, kept margin world units away from
        /// its edges.
        /// </summary>
        public static Vector2 RandomPositionInView(this Camera camera, float margin) {
            float halfHeight = Mathf.Max(0f, camera.orthographicSize - margin);
            float halfWidth = Mathf.Max(0f, camera.orthographicSize * camera.aspect - margin);
            Vector2 center = camera.transform.position;
            return center + new Vector2(UnityEngine.Random.Range(-halfWidth, halfWidth), UnityEngine.Random.Range(-halfHeight, halfHeight));
        }

        public static Tween DoIntensity(this Light2D light, float to, float duration) {
            return DOTween.To(() => light.intensity, value => light.intensity = value, to, duration).SetTarget(light);
        }

        /// <summary>
        /// Explicit navigation to the selectables automatic navigation would pick among the
        /// selectable's siblings (the selectables under its parent): the nearest one in each
        /// direction. When none lies in a direction and wrapping is on for that axis, it goes round
        /// to the farthest one on the opposite side, in the same row or column. onlyActive leaves
        /// out inactive or disabled selectables.
        /// </summary>
        public static Navigation BuildExplicitDefaultNavigation(this Selectable selectable, bool wrapHorizontal, bool wrapVertical, bool onlyActive) {
            Transform root = selectable.transform.parent != null ? selectable.transform.parent : selectable.transform;
            var candidates = root.GetComponentsInChildren<Selectable>(!onlyActive)
                .Where(s => s != selectable && (!onlyActive || s.IsActive()))
                .ToArray();

            return new Navigation {
                mode = Navigation.Mode.Explicit,
                selectOnLeft = FindNavigationTarget(selectable, candidates, Vector2.left, wrapHorizontal),
                selectOnRight = FindNavigationTarget(selectable, candidates, Vector2.right, wrapHorizontal),
                selectOnUp = FindNavigationTarget(selectable, candidates, Vector2.up, wrapVertical),
                selectOnDown = FindNavigationTarget(selectable, candidates, Vector2.down, wrapVertical),
            };
        }

        private static Selectable FindNavigationTarget(Selectable from, Selectable[] candidates, Vector2 direction, bool wrap) {
            Vector2 origin = from.transform.position;

            // As UGUI's automatic navigation: favours close candidates near the direction's line.
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (var candidate in candidates) {
                Vector2 offset = (Vector2) candidate.transform.position - origin;
                float along = Vector2.Dot(direction, offset);
                if (along <= 0)
                    continue;

                float score = along / offset.sqrMagnitude;
                if (score > bestScore) {
                    bestScore = score;
                    best = candidate;
                }
            }

            if (best != null || !wrap)
                return best;

            // Wrapping: the farthest candidate behind, among those closest to the same line.
            Vector2 side = new Vector2(-direction.y, direction.x);
            return candidates
                .Where(c => Vector2.Dot(direction, (Vector2) c.transform.position - origin) < 0)
                .OrderBy(c => Mathf.Round(Mathf.Abs(Vector2.Dot(side, (Vector2) c.transform.position - origin))))
                .ThenBy(c => Vector2.Dot(direction, (Vector2) c.transform.position - origin))
                .FirstOrDefault();
        }

        #endregion
    }
}
