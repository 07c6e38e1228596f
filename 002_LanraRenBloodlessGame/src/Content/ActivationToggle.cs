/*
 * Switches GameObjects on and off as a MonoToggle. Init picks the target set once based on mode,
 * and Refresh sets every target active to the toggle value while each invertedObjects entry gets
 * the opposite. Because targets is cached in Init, later changes to the children or to objects are
 * not picked up until Init runs again.
 */
using System;
using System.Linq;
using JammerTools.Common;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Playables;

namespace LanraRen.BloodlessGame.Content
{
    public class ActivationToggle : MonoToggle
    {
        public enum Mode
        {
            Self,
            Children,
            Override
        }

        public Mode mode;
        public GameObject[] objects;
        /// <summary>
        /// Assigned only in Init; Refresh reads this cached array.
        /// </summary>
        GameObject[] targets;

        public GameObject[] invertedObjects;
        public GameObject[] ignoredObjects;

        protected override void Init()
        {
            targets = GetTargets();
        }

        GameObject[] GetTargets()
        {
            GameObject[] input;
            switch (mode)
            {
                case Mode.Self:
                    input = new[] {gameObject};
                    break;
                case Mode.Children:
                    input = transform.GetDirectChildren().Select(c => c.gameObject).ToArray();

                    break;
                case Mode.Override:
                    input = objects;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // ignoredObjects is removed in every mode, so a child or a listed object can be left
            // out without taking it out of the hierarchy.
            return input.Where(x => !ignoredObjects.Contains(x)).ToArray();
        }

        protected override void Refresh(bool value)
        {
            foreach (var target in targets)
            {
                target.SetActive(value);
            }

            if (invertedObjects != null)
            {
                foreach (var target in invertedObjects)
                {
                    target.SetActive(!value);
                }
            }
        }
    }
}
