/*
 * Enables or disables Behaviours as a MonoToggle: Refresh sets every entry of components to the
 * toggle value and every entry of invertedComponents to its opposite, and Init needs no setup.
 */
using DG.Tweening;
using JammerTools.Common;
using LanraRen.BloodlessGame;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class ComponentToggle : MonoToggle
    {
        public Behaviour[] components;
        public Behaviour[] invertedComponents;
        protected override void Init()
        {
        }

        protected override void Refresh(bool value)
        {
            foreach (var component in components) 
                component.enabled = value;
            foreach (var component in invertedComponents)
                component.enabled = !value;
        }
    }
}
