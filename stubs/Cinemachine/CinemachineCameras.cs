// Plain stand-in of the Cinemachine library (2.x API): virtual cameras keep priority and follow; the brain's active camera is the live one with the highest priority.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        GameObject VirtualCameraGameObject { get; }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public int m_Priority = 10;
        // Order of the last enabling, so the most recently enabled camera wins a priority tie.
        internal long activationOrder;

        public virtual int Priority { get => m_Priority; set => m_Priority = value; }
        public abstract Transform Follow { get; set; }
        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;

        protected virtual void OnEnable() => CinemachineCore.AddActiveCamera(this);
        protected virtual void OnDisable() => CinemachineCore.RemoveActiveCamera(this);
        protected virtual void OnDestroy() => CinemachineCore.RemoveActiveCamera(this);
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_Follow;

        public override Transform Follow { get => m_Follow; set => m_Follow = value; }
    }

    public struct CinemachineBlendDefinition
    {
        public enum Style { Cut }

        public Style m_Style;
    }

    public static class CinemachineCore
    {
        public delegate CinemachineBlendDefinition GetBlendOverrideDelegate(
            ICinemachineCamera fromVcam, ICinemachineCamera toVcam, CinemachineBlendDefinition defaultBlend, MonoBehaviour owner);

        // Kept as set; the stand-in brain never blends, so nothing calls it.
        public static GetBlendOverrideDelegate GetBlendOverride;

        static readonly List<CinemachineVirtualCameraBase> activeCameras = new List<CinemachineVirtualCameraBase>();
        static long activations;

        static CinemachineCore() => Engine.Resetting += () => { activeCameras.Clear(); GetBlendOverride = null; };

        internal static void AddActiveCamera(CinemachineVirtualCameraBase vcam)
        {
            vcam.activationOrder = ++activations;
            if (!activeCameras.Contains(vcam)) activeCameras.Add(vcam);
        }

        internal static void RemoveActiveCamera(CinemachineVirtualCameraBase vcam) => activeCameras.Remove(vcam);

        internal static CinemachineVirtualCameraBase HighestPriorityCamera()
        {
            CinemachineVirtualCameraBase best = null;
            foreach (var vcam in activeCameras)
            {
                if (vcam == null || !vcam.isActiveAndEnabled) continue;
                if (best == null || vcam.Priority > best.Priority
                    || (vcam.Priority == best.Priority && vcam.activationOrder > best.activationOrder))
                    best = vcam;
            }
            return best;
        }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public ICinemachineCamera ActiveVirtualCamera => CinemachineCore.HighestPriorityCamera();

        // Cameras cut at once in the stand-in.
        public bool IsBlending => false;

        // The active camera follows its Follow target in x and y (no damping), and the brain's camera takes its pose.
        void LateUpdate()
        {
            var vcam = CinemachineCore.HighestPriorityCamera();
            if (vcam == null) return;
            var follow = vcam.Follow;
            if (follow != null)
            {
                var p = follow.position;
                vcam.transform.position = new Vector3(p.x, p.y, vcam.transform.position.z);
            }
            transform.position = vcam.transform.position;
            transform.rotation = vcam.transform.rotation;
        }
    }
}
