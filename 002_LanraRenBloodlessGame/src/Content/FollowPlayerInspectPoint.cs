/*
 * Each frame moves this object to the InspectPosition of the player's ObjectInspector target. It
 * stays where it last was while an inspection is running or when there is no target.
 */
using LanraRen.Common.ObjectInspection;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class FollowPlayerInspectPoint : MonoBehaviour
    {
        PlayerCharacter player;
        ObjectInspector inspect;

        void Start()
        {
            player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            inspect = player.body.inspect;
        }

        void Update()
        {
            if (!inspect.IsInspecting && inspect.Target != null)
            {
                transform.position = inspect.Target.InspectPosition;
            }
        }
    }
}
