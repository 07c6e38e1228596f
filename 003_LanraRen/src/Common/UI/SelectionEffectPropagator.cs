/*
 * Forwards one selection state to other SelectionEffects. OnApply calls SetSelected on the
 * hand-listed targets and, with findChildren, on every Manual-mode effect below it found at Awake.
 * The static helpers wire objects together: they put an EventSystem-driven propagator on the
 * source's selectable and a Manual propagator with child discovery on the target, then list the
 * target in the source. Selecting the source then drives the target's effects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class SelectionEffectPropagator : SelectionEffect
    {
        [FormerlySerializedAs("targets")]
        public List<SelectionEffect> manualTargets = new List<SelectionEffect>();
        public bool findChildren;
        public bool triggerLayoutRebuild;

        private SelectionEffect[] autoTargets;


        protected override void OnAwake()
        {
            if (findChildren)
                autoTargets = GetComponentsInChildren<SelectionEffect>()
                    .Where(e => e != this && e.mode == Mode.Manual)
                    .Except(manualTargets).ToArray();
            else
                autoTargets = new SelectionEffect[]{};
            base.OnAwake();
        }

        protected override void OnApply(bool value)
        {
            foreach (var target in manualTargets.Concat(autoTargets))
                target.SetSelected(value);
            if (triggerLayoutRebuild)
                LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        }

        public static void ConnectObjects(GameObject source, GameObject target)
        {
            var sourcePropagator = FindOrCreateSourcePropagator(source);
            var targetPropagator = FindOrCreateTargetPropagator(target);
            ConnectPropagators(sourcePropagator, targetPropagator);
        }

        public static void ConnectToPropagator(SelectionEffectPropagator sourcePropagator, GameObject target)
        {
            var targetPropagator = FindOrCreateTargetPropagator(target);
            ConnectPropagators(sourcePropagator, targetPropagator);
        }

        public static void ConnectPropagators(SelectionEffectPropagator sourcePropagator,
            SelectionEffectPropagator targetPropagator)
        {
            // Adding the same pair twice lists the target twice.
            sourcePropagator.manualTargets.Add(targetPropagator);
        }

        public static SelectionEffectPropagator FindOrCreateTargetPropagator(GameObject target)
        {
            var targetPropagator = target.GetComponent<SelectionEffectPropagator>();
            if (targetPropagator == null)
            {
                targetPropagator = target.AddComponent<SelectionEffectPropagator>();
                targetPropagator.findChildren = true;
                targetPropagator.mode = Mode.Manual;
                // AddComponent already ran Awake while findChildren was off, so the child list is
                // gathered again now that the flags are set.
                targetPropagator.autoTargets = targetPropagator.GetComponentsInChildren<SelectionEffect>()
                    .Where(e => e != targetPropagator && e.mode == Mode.Manual)
                    .Except(targetPropagator.manualTargets).ToArray();
            }

            return targetPropagator;
        }

        public static SelectionEffectPropagator FindOrCreateSourcePropagator(GameObject source)
        {
            // The source propagator may sit anywhere below the source. A new one goes on the
            // Selectable found there, so it receives select events.
            var sourcePropagator = source.GetComponentInChildren<SelectionEffectPropagator>();
            if (sourcePropagator == null)
            {
                sourcePropagator = source.GetComponentInChildren<Selectable>().gameObject
                    .AddComponent<SelectionEffectPropagator>();
                // Set after AddComponent but before Start, which reads the mode.
                sourcePropagator.mode = Mode.EventSystem;
                sourcePropagator.findChildren = false;
            }

            return sourcePropagator;
        }
    }
}
