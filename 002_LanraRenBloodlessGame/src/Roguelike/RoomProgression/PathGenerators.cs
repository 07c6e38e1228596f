/*
 * Path generators that produce the sequence of floors for a roguelike run, where each floor lists
 * the room options offered on it. Generators can be fixed arrays, editable inline lists,
 * references to a shared asset, or a conditional sequence that concatenates the floors of the
 * entries whose conditions pass. The asset version adds error logging and delegates to its inner
 * generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Utils;
using RandomDrops;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    public class PathFloor
    {
        public List<Room> RoomOptions;

        public PathFloor(params Room[] roomOptions)
        {
            // The params array is copied into a new list, so later edits to RoomOptions do not
            // touch the caller's array.
            RoomOptions = new List<Room>(roomOptions);
        }
    }

    [Serializable]
    public class CustomizablePath : IPathGenerator
    {
        [SerializeReference] public PathFloor[] rooms;
        /// <summary>
        /// Returns the serialized array itself rather than a copy.
        /// </summary>
        public PathFloor[] GetPath(RoguelikeProgressionStatus context) => rooms;
    }

    [Serializable]
    public class FromAssetPathGenerator : IPathGenerator
    {
        public PathGeneratorAsset asset;
        public PathFloor[] GetPath(RoguelikeProgressionStatus context) => asset.GetPath(context);
    }

    [CreateAssetMenu(menuName = "Bloodless/Roguelike/Path Generator Asset")]
    public class PathGeneratorAsset : ScriptableObject, IPathGenerator
    {
        [SerializeReference] [SerializeField]
        private IPathGenerator generator;

        /// <summary>
        /// On failure the asset name is logged with the asset as context, and then the exception is
        /// rethrown unchanged so callers still see it.
        /// </summary>
        public PathFloor[] GetPath(RoguelikeProgressionStatus context)
        {
            try
            {
                return generator.GetPath(context);
            }
            catch (Exception ex)
            {
                Debug.LogError($"Error occured while generating path from asset {name}", this);
                Debug.LogException(ex);
                throw;
            }
        }
    }

    [Serializable]
    public class PathSequencePath : IPathGenerator
    {
        [SerializeReference] public IPathGenerator[] generators;
        public Entry[] entries;

        [Serializable]
        public class Entry
        {
            [SerializeReference] public IPathGenerator generator;
            [SerializeReference] public IConditionCheck[] conditions = Array.Empty<IConditionCheck>();
        }

        public PathFloor[] GetPath(RoguelikeProgressionStatus context)
        {
            // An entry is used only if its conditions array is non-null and every condition
            // passes; an empty array passes. The floors of the used entries are concatenated in
            // entry order. For example, entries giving 2 and 3 floors produce 5 floors.
            return entries.Where(e => (e.conditions != null && e.conditions.All(c => c.Perform())))
                .SelectMany(e => e.generator.GetPath(context))
                .ToArray();
        }
    }

    [Serializable]
    public class FixedPath : IPathGenerator
    {
        public PathFloor[] floors;

        public PathFloor[] GetPath(RoguelikeProgressionStatus context) => floors;
    }
}
