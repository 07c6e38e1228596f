// Working replacement of the DOTween library: the Transform shortcut tweens (DOMove, DOLocalMove, DOScale, DORotateQuaternion, DOBlendable..., DOShakePosition).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;

        static TweenerCore<T> On<T>(this TweenerCore<T> t, object target) { t.target = target; return t; }

        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.position, v => target.position = Snap(v, snapping), endValue, duration).On(target);
        /// <summary>
        /// The library's DOMoveY returns a Vector3 tweener of the whole position. Here only y is
        /// tweened, and x and z are read back from the position on each set.
        /// </summary>
        public static TweenerCore<float> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.position.y, y => { var p = target.position; p.y = y; target.position = Snap(p, snapping); }, endValue, duration).On(target);

        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration).On(target);

        /// <summary>Blendable moves add their change to the position, so several can run on one transform at once.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 done = Vector3.zero;
            return DOTween.To(() => done, v => { target.position = Snap(target.position + (v - done), snapping); done = v; }, byValue, duration).On(target);
        }
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 done = Vector3.zero;
            return DOTween.To(() => done, v => { target.localPosition = Snap(target.localPosition + (v - done), snapping); done = v; }, byValue, duration).On(target);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).On(target);
        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Quaternion> DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            DOTween.To(() => target.rotation, q => target.rotation = q, endValue, duration).On(target);

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f,
            bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full) =>
            DOShakePosition(target, duration, new Vector3(strength, strength, 0f), vibrato, randomness, snapping, fadeOut, randomnessMode);
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f,
            bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full) =>
            TweenManager.Register(new ShakeTweener(target, duration, strength, vibrato, randomness, snapping, fadeOut, randomnessMode));
    }
}
