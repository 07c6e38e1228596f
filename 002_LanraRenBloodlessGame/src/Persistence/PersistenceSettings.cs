/*
 * Asset with the file names and settings PersistenceManager uses. It holds the user info file
 * name, patterns for regular and roguelike slot files that take the slot index as two digits, a
 * flag raised when saves exist, and security and compression modes.
 */
using CI.QuickSave;
using LanraRen.Blackboards;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Persistence
{
    [CreateAssetMenu(menuName = "Common/Settings/Persistence")]
    public class PersistenceSettings : ScriptableObject
    {
        public SecurityMode securityMode;
        public FlagVariable hasSavesVar;
        public string saveUserInfoFile = "save_slots";
        [FormerlySerializedAs("saveSlotDataFile")]
        public string regularSaveSlotDataFile = "save_data_{0:00}";
        public string roguelikeSaveSlotDataFile = "save_data_rogue_{0:00}";
        public CompressionMode compressionMode = CompressionMode.Gzip;
    }
}
