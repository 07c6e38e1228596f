/*
 * On Start, places the player at the reference point plus an offset, sets its stairs floor and
 * starts the room's opening cutscene.
 */
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Common.Dialogue;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeRoomStart : SceneComponent
    {
        public string cutscene;
        public Transform playerStartPosRef;
        public Vector2 startPosOffset;
        public int floor;

        protected override void OnAwake() { }

        void Start()
        {
            var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            // The 2D offset becomes a Vector3 with z 0 before it is added.
            player.transform.position = playerStartPosRef.position + (Vector3)startPosOffset;
            player.body.stairsWalker.SetFloor(floor);        
            
            MonoSingleton<DialogueManager>.Instance.StartChat(cutscene);
        }
    }
}
