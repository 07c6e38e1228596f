using System;
using JammerTools.Common;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.Common.Dialogue
{
    /// <summary>
    /// Something that dialogue scripts and continuity graphs reach by its id: a waypoint, a
    /// toggled prop, a character, or a scripted event that the script runs and waits for.
    /// </summary>
    public class DialogueObject : MonoBehaviour
    {
        [SerializeField]
        private string id;

        /// <summary>
        /// Switched by SetToggle; without one, SetToggle turns the whole object on or off.
        /// </summary>
        [SerializeField]
        private MonoToggle toggle;

        /// <summary>
        /// Read at lookup time, so an id changed at runtime is found under its new value.
        /// </summary>
        public string Id
        {
            get => id;
            set => id = value;
        }

        private void Awake()
        {
            // An object placed without an id answers to its GameObject name.
            if (string.IsNullOrEmpty(id))
                id = gameObject.name;
            MonoSingleton<DialogueManager>.Instance.Register(this);
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }

        /// <summary>
        /// Runs this object's scripted event; the callback resumes the dialogue that ran it.
        /// </summary>
        public void Run(Action callback)
        {
            RunWithCallback(callback);
        }

        /// <summary>
        /// A plain object has no event to run, so the dialogue goes on at once.
        /// </summary>
        protected virtual void RunWithCallback(Action callback)
        {
            callback?.Invoke();
        }

        public void SetToggle(bool value)
        {
            var target = toggle != null ? toggle : GetComponent<MonoToggle>();
            if (target == null)
            {
                gameObject.SetActive(value);
                return;
            }

            if (value)
                target.Activate();
            else
                target.Deactivate();
        }
    }
}
