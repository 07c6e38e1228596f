/*
 * Asset naming the FMOD snapshot MusicManager runs while music plays, and the flag variable it
 * sets to match.
 */
using LanraRen.Blackboards;
using FMODUnity;
using UnityEngine;

namespace LanraRen.BloodlessGame.Audio
{
    [CreateAssetMenu(menuName = "Common/Settings/Fmod Music Manager")]
    public class MusicManagerConfigs : ScriptableObject
    {
        [EventRef]
        public string musicActiveSnapshot;
        public FlagVariable musicActiveVariable;
    }
}
