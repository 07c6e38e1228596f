/*
 * Track mixer that runs each frame on the bound Transform. In play mode it parents the binding
 * under the pivot of any clip weighted above 0.5. In edit mode it only moves the binding to that
 * pivot's position. The first frame with a binding records its original parent and position. The
 * parent is restored whenever the summed weight drops below 0.5, and in edit mode the position is
 * restored when the playable is destroyed.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace LanraRen.Common.Playables
{
    public class TransformAttachMixer : PlayableBehaviour
    {
        Transform trackBinding;
        bool wasSetup;

        Transform startParent;
        Vector3 startPos;

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            trackBinding = playerData as Transform;

            if (trackBinding == null)
                return;

            CheckSetup();

            int count = playable.GetInputCount();
            float total = 0f;
            for (int i = 0; i < count; i++)
            {
                float weight = playable.GetInputWeight(i);
                // The cast relies on every input being a TransformAttachBehaviour clip, which
                // TransformAttachTrack's clip type provides.
                var inputPlayable = (ScriptPlayable<TransformAttachBehaviour>)playable.GetInput(i);
                TransformAttachBehaviour input = inputPlayable.GetBehaviour();
                total += weight;

                if (Application.isPlaying)
                {
                    if (weight > 0.5f)
                    {
                        if (!input.hasAttached)
                        {
                            trackBinding.transform.parent = input.pivot;
                            if (input.snapPosition)
                                trackBinding.transform.localPosition = Vector3.zero;
                        }
                    }
                }
                else
                {
                    if (weight > 0.5f)
                    {
                        trackBinding.transform.position = input.pivot.position;
                        Debug.Log($"Target :{input.pivot.position} result: {trackBinding.transform.position}");
                    }
                }
            }

            // For example, a single clip fading out at weight 0.3 gives a total of 0.3, so the
            // binding returns to its recorded parent.
            if (total < 0.5f)
            {
                trackBinding.transform.parent = startParent;
            }
        }

        public override void OnPlayableDestroy(Playable playable)
        {
            wasSetup = false;
            if (!Application.isPlaying)
            {
                if (trackBinding == null)
                    return;
                trackBinding.transform.position = startPos;
            }
        }

        /// <summary>
        /// Runs once per setup, so startParent and startPos keep the state from before any clip
        /// moved the binding.
        /// </summary>
        void CheckSetup()
        {
            if (wasSetup)
                return;
            wasSetup = true;
            startParent = trackBinding.parent;
            startPos = trackBinding.position;
        }
    }
}
