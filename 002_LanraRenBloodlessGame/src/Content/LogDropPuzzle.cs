/*
 * Runs a one-time log-breaking sequence and remembers its outcome per scene. Start loads a State
 * from the blackboard under this object's GuidObject id and applies it, so a log that is already
 * broken shows its broken layout on entry. When the log's BrokenEvent fires, the state is saved. A
 * cutscene then takes away player control, plays the break, drops the log into the water and swims
 * it off, then switches to the broken layout.
 */
using System;
using System.Collections;
using Cinemachine;
using DG.Tweening;
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.Effects;
using LanraRen.Common.Debugging;
using LanraRen.Common.Ids;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    [RequireComponent(typeof(GuidObject))]
    public class LogDropPuzzle : MonoBehaviour
    {
        public Breakable log;
        public Animator logAnimator;
        public CinemachineVirtualCamera cam;
        public Transform logFallWaypoint;
        public ParticleSystem waterSplashParticles;
        public Transform logSwimWaypoint;
        public GameObject[] activeOnBreak;
        public GameObject[] inactiveOnBreak;


        public float breakTime = 0.35f;
        public float fallTime = 0.35f;
        public float swimSpeed = 5f;

        BlackboardManager blackboardManager;
        GuidObject guidObj;

        /// <summary>
        /// Stored in the blackboard under guidObj.objID in scene scope; SaveState writes it back
        /// there.
        /// </summary>
        State state;

        [Serializable]
        public class State
        {
            public bool broken;
        }

        void Start()
        {
            blackboardManager = BlackboardManager.Instance;
            guidObj = GetComponent<GuidObject>();
            GetComponents<GuidObject>();
            PnSDebugging.DoIDAssert(guidObj.objID, this);
            state = blackboardManager.GetValueOrCreateDefault(guidObj.objID, BlackboardScope.Scene, new State(), true);
            log.BrokenEvent.AddListener(OnBreak);
            // Also called with false, which sets the unbroken layout explicitly instead of relying
            // on how the scene was authored.
            SetBroken(state.broken);
        }

        void OnBreak()
        {
            // Marked and saved before the cutscene starts, so the broken state is stored even if
            // the coroutine does not finish.
            state.broken = true;
            SaveState();
            StartCoroutine(BreakCoroutine());
        }

        IEnumerator BreakCoroutine()
        {
            var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            player.AddDisableControlCondition();
            cam.gameObject.SetActive(true);
            logAnimator.Play("Break");
            yield return new WaitForSeconds(breakTime);
            yield return logAnimator.transform.DOMove(logFallWaypoint.transform.position, fallTime).WaitForCompletion();
            waterSplashParticles.Play();
            // SetSpeedBased turns the second argument into units per second, so the swim takes
            // longer the farther the waypoint is.
            yield return logAnimator.transform.DOMove(logSwimWaypoint.transform.position, swimSpeed).SetSpeedBased().WaitForCompletion();
            cam.gameObject.SetActive(false);
            player.RemoveDisableControlCondition();
            SetBroken();
        }

        void SetBroken(bool value = true)
        {
            logAnimator.gameObject.SetActive(!value);
            foreach (var o in activeOnBreak)
            {
                o.gameObject.SetActive(value);
            }

            foreach (var o in inactiveOnBreak)
            {
                o.gameObject.SetActive(!value);
            }
        }

        void SaveState()
        {
            blackboardManager.SetValue(guidObj.objID, state, BlackboardScope.Scene);
        }

        void OnDestroy()
        {
        }
    }
}
