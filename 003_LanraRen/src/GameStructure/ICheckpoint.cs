/*
 * Checkpoint contract: an id, spawning a given player object, and saving.
 */
using UnityEngine;

namespace LanraRen.GameStructure
{
    public interface ICheckpoint
    {
        // checkpoint identification

        string Id { get; }

        void SpawnPlayer(GameObject player);
        void Save();
    }
}
