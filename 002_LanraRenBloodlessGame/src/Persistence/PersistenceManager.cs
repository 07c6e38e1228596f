/*
 * Keeps save-slot summaries for two game modes in one user info file, and reads and writes
 * per-slot save data through QuickSave. Summaries load on Awake and are rewritten whole on each
 * change. Which array is used depends on ActiveGameMode, so SetGameMode must be called before the
 * slot methods. Slot data is written with BeginSave, WriteSaveData calls and FinishSave. It is
 * read with BeginLoad, ReadSaveData calls and FinishLoad. Both target the file for the active slot
 * index and mode.
 */
using System;
using System.Linq;
using CI.QuickSave;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.BloodlessGame.Persistence
{
    public class PersistenceManager : ConfigurableSingleton<PersistenceManager, PersistenceSettings>
    {
        private static QuickSaveSettings quickSaveSettings = new QuickSaveSettings();

        private BloodlessUserInfo userInfo;
        public int activeSaveSlotIndex;

        private QuickSaveWriter quickSaveWriter;
        private QuickSaveReader quickSaveReader;

        protected override Mode InstanceMode => Mode.DontDestroyOnLoad;

        public BloodlessGameMode? ActiveGameMode { get; private set; }

        public BloodlessSaveSlotInfo[] ActiveModeSlotInfos => activeModeSlotInfos;

        /// <summary>
        /// Returns a reference to the field for the active mode, so Array.Resize and element
        /// assignments through it change userInfo itself. Throws when no mode is selected.
        /// </summary>
        private ref BloodlessSaveSlotInfo[] activeModeSlotInfos
        {
            get
            {
                switch (ActiveGameMode)
                {
                    case BloodlessGameMode.Regular:
                        return ref userInfo.slotInfos;
                    case BloodlessGameMode.Roguelike:
                        return ref userInfo.roguelikeSlotInfos;
                    case null:
                        throw new Exception("Game Mode not selected");
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        protected override void OnAwake()
        {
            LoadUserInfo();
        }

        public void SetGameMode(BloodlessGameMode mode)
        {
            ActiveGameMode = mode;
        }

        public BloodlessUserInfo GetUserInfo() => userInfo;

        private BloodlessUserInfo LoadUserInfo()
        {
            BloodlessUserInfo info;
            if (QuickSaveRaw.Exists(config.saveUserInfoFile + ".json"))
            {
                // The reader field is pointed at the user info file only long enough to reuse
                // ReadSaveData, then restored so a slot load already open is kept.
                QuickSaveReader previousReader = quickSaveReader;
                quickSaveReader = QuickSaveReader.Create(config.saveUserInfoFile);
                info = ReadSaveData<BloodlessUserInfo>();
                quickSaveReader = previousReader;
                // Arrays missing from the file come back null and are replaced by empty ones.
                info.roguelikeSlotInfos ??= Array.Empty<BloodlessSaveSlotInfo>();
                info.slotInfos ??= Array.Empty<BloodlessSaveSlotInfo>();
            }
            else
            {
                // On first run, a default file is written so it exists next time.
                info = BloodlessUserInfo.Default;
                SaveUserInfo(info);
            }

            userInfo = info;
            // Only regular slots raise the has-saves flag.
            if (info.slotInfos != null && info.slotInfos.Length != 0)
            {
                config.hasSavesVar.Raise();
            }

            Debug.Log($"User info loaded with {info.slotInfos?.Length} regular slots");
            for (int i = 0; i < info.slotInfos?.Length; i++)
            {
                Debug.Log($"slot #{i}:\n{info.slotInfos[i].StringifySlotInfo()}");
            }

            return info;
        }

        public void SaveUserInfo(BloodlessUserInfo info)
        {
            userInfo = info;
            // Same swap as in LoadUserInfo, so a slot save begun with BeginSave keeps its writer.
            QuickSaveWriter previousWriter = quickSaveWriter;
            quickSaveWriter = QuickSaveWriter.Create(config.saveUserInfoFile);
            WriteSaveDataByType(info);
            quickSaveWriter.Commit();
            quickSaveWriter = previousWriter;

            Debug.Log($"User info saved with {info.slotInfos?.Length} slots");
            for (int i = 0; i < info.slotInfos?.Length; i++)
            {
                Debug.Log($"slot #{i}:\n{info.slotInfos[i].StringifySlotInfo()}");
            }
        }

        /// <summary>
        /// With 3 slots the next index is 3. Deleted slots stay as empty entries, so their indices
        /// are not handed out again here.
        /// </summary>
        public int GetNextSaveSlot() => activeModeSlotInfos.Length;

        public int GetLatestSaveSlot()
        {
            // Picks the slot with the largest timestamp. Empty slots have timestamp 0 and sort
            // last. First throws when the active mode has no slots.
            return activeModeSlotInfos.OrderByDescending(slot => slot.timestamp).First().slotIndex;
        }

        public int GetActiveSaveSlotIndex() => activeSaveSlotIndex;

        public BloodlessSaveSlotInfo GetActiveSaveSlotInfo() => GetSaveSlotInfo(activeSaveSlotIndex);

        public void SetActiveSaveSlotIndex(int index)
        {
            activeSaveSlotIndex = index;
            Debug.Log($"active save slot set to {index}");
        }

        public void DeleteSave(int slotIndex, BloodlessGameMode gameMode)
        {
            // The slot is reset rather than removed, so later slots keep their indices and the
            // file names built from them.
            activeModeSlotInfos[slotIndex] = BloodlessSaveSlotInfo.Empty(slotIndex, gameMode);
            SaveUserInfo(userInfo);
        }

        public void CreateNewSaveSlot(int slotIndex, BloodlessDifficultySetting difficulty)
        {
            // Grows the array to cover slotIndex and pads any gap with empty slots. Nothing is
            // written to disk here.
            FixSlotArraySize(ActiveGameMode.Value, slotIndex + 1);
            activeModeSlotInfos[slotIndex] = BloodlessSaveSlotInfo.Empty(slotIndex, ActiveGameMode.GetValueOrDefault());
            activeModeSlotInfos[slotIndex].difficultySetting = difficulty;
        }

        public BloodlessSaveSlotInfo GetSaveSlotInfo(int index)
        {
            // An index past the array gives an empty slot for the active mode instead of an
            // exception.
            if (index < activeModeSlotInfos.Length)
            {
                return activeModeSlotInfos[index];
            }

            return BloodlessSaveSlotInfo.Empty(index, ActiveGameMode.Value);
        }

        public BloodlessSaveSlotInfo GetCurrentSaveSlotInfo() => GetSaveSlotInfo(activeSaveSlotIndex);

        public void WriteSaveSlotInfo(BloodlessSaveSlotInfo bloodlessSaveSlotInfo, int? index = null)
        {
            // Only grows the array up to activeSaveSlotIndex, so an explicit index must already
            // lie within it.
            FixSlotArraySize(ActiveGameMode.Value);
            activeModeSlotInfos[index ?? activeSaveSlotIndex] = bloodlessSaveSlotInfo;
            SaveUserInfo(userInfo);
        }

        public void BeginSave()
        {
            // Opens a writer on the active slot's file. Nothing is stored until FinishSave
            // commits.
            quickSaveWriter = QuickSaveWriter.Create(GetSaveSlotFilePath(activeSaveSlotIndex), quickSaveSettings);
        }

        public void WriteSaveDataByType<T>(T data)
        {
            // Keyed by the type's full name, which ReadSaveData<T>() and TryReadSaveData use to
            // find the data again.
            quickSaveWriter.Write(typeof(T).FullName, data);
        }

        public void WriteSaveData<T>(string id, T data)
        {
            quickSaveWriter.Write(id, data);
        }

        public void FinishSave()
        {
            quickSaveWriter.Commit();
            quickSaveWriter = null;
        }

        public void BeginCompoundSave()
        {
            CI.QuickSave.Core.Storage.FileAccess.BeginCompoundSave();
        }

        public void EndCompoundSave()
        {
            CI.QuickSave.Core.Storage.FileAccess.EndCompoundSave();
        }

        public void BeginLoad()
        {
            quickSaveReader = QuickSaveReader.Create(GetSaveSlotFilePath(activeSaveSlotIndex), quickSaveSettings);
            // Reload makes the reader take the file as it now is on disk.
            quickSaveReader.Reload();
        }

        public T ReadSaveData<T>() => quickSaveReader.Read<T>(typeof(T).FullName);

        public bool TryReadSaveData<T>(out T result) => quickSaveReader.TryRead(typeof(T).FullName, out result);

        public T ReadSaveData<T>(string id) => quickSaveReader.Read<T>(id);

        public void FinishLoad()
        {
            quickSaveReader = null;
        }

        private string GetSaveSlotFilePath(int index)
        {
            switch (ActiveGameMode)
            {
                case BloodlessGameMode.Regular:
                    // The slot index fills the pattern from the settings, so index 3 with
                    // "save_data_{0:00}" gives "save_data_03".
                    return string.Format(config.regularSaveSlotDataFile, index);
                case BloodlessGameMode.Roguelike:
                    return string.Format(config.roguelikeSaveSlotDataFile, index);
                case null:
                    throw new Exception("No Active GameMode");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void FixSlotArraySize(BloodlessGameMode gameMode)
        {
            FixSlotArraySize(gameMode, activeSaveSlotIndex + 1);
        }

        private void FixSlotArraySize(BloodlessGameMode gameMode, int requiredLength)
        {
            int oldLength = activeModeSlotInfos.Length;
            if (oldLength < requiredLength)
            {
                // Resizes the mode's own field through the ref property. New entries get empty
                // slots whose slotIndex matches their position.
                Array.Resize(ref activeModeSlotInfos, requiredLength);
                for (int i = oldLength; i < requiredLength; i++)
                {
                    activeModeSlotInfos[i] = BloodlessSaveSlotInfo.Empty(i, gameMode);
                }
            }
        }

        public void MarkSaveEnding()
        {
            BloodlessSaveSlotInfo info = GetCurrentSaveSlotInfo();
            // Only NotComplete moves to Complete, so an ending already Notified is not raised
            // again. The slot is written either way.
            if (info.endingStatus == BloodlessSaveSlotInfo.EndingStatus.NotComplete)
            {
                info.endingStatus = BloodlessSaveSlotInfo.EndingStatus.Complete;
            }

            WriteSaveSlotInfo(info);
        }

        public int GetSaveEndingMessage()
        {
            // Looks only at regular slots and returns the first whose ending is Complete but not
            // yet Notified, or -1 if there is none.
            return Array.FindIndex(userInfo.slotInfos, s => s.endingStatus == BloodlessSaveSlotInfo.EndingStatus.Complete);
        }

        public void MarkSaveEndingRead(int index)
        {
            BloodlessSaveSlotInfo info = GetSaveSlotInfo(index);
            info.endingStatus = BloodlessSaveSlotInfo.EndingStatus.Notified;
            // Passing index writes that slot instead of the active one.
            WriteSaveSlotInfo(info, index);
        }
    }
}
