/*
 * Adds an FMOD StudioListener here and gives it a child object as its attenuation position. With
 * findPlayer, that point is placed every frame between this object and the player. Otherwise it is
 * placed once, under this object at z 0.
 */
using FMODUnity;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Audio
{
    public class IngameAudioListener : MonoBehaviour
    {
        StudioListener listener;

        [Range(0, 1)]
        public float relativeDistanceXY = 0.5f;
        [Range(0, 1)]
        public float relativeDistanceZ;
        public bool findPlayer = true;

        GameObject attenuationObject;
        Transform playerTransform;

        void Awake()
        {
            attenuationObject = new GameObject("Attenuation Object");
            attenuationObject.transform.SetParent(transform);

            listener = gameObject.AddComponent<StudioListener>();
            listener.attenuationObject = attenuationObject;

            if (!findPlayer)
            {
                PositionAttenuationObjectUnderSelf();
            }
        }

        void PositionAttenuationObjectUnderSelf()
        {
            // Set only at awake. Being a child, it then keeps that offset as this object moves.
            attenuationObject.transform.position = transform.position.WithZ(0);
        }

        void Start()
        {
            if (findPlayer)
            {
                playerTransform = MonoScene.GetCurrentAs<IngameScene>().GetSceneComponent<PlayerCharacter>().transform;
            }
            SetAttenuationObjectPosition();
        }

        void SetAttenuationObjectPosition()
        {
            if (playerTransform != null)
            {
                Vector3 origin = transform.position;
                Vector3 destination = playerTransform.position;
                // XY interpolation moves all axes, then Z is replaced by its own lerp. Listener at
                // (0,0,-10), player at (4,2,0), XY 0.5, Z 0 gives (2,1,-10).
                Vector3 final = Vector3.Lerp(origin, destination, relativeDistanceXY).WithZ(Mathf.Lerp(transform.position.z, playerTransform.position.z, relativeDistanceZ));
                attenuationObject.transform.position = final;
            }
        }

        void OnEnable()
        {
            // The listener is added in Awake, which runs before OnEnable, so it exists here.
            listener.enabled = true;
        }

        void OnDisable()
        {
            listener.enabled = false;
        }

        void Update()
        {
            SetAttenuationObjectPosition();
        }
    }
}
