/*
 * Reads the actor from the current evaluation context and returns either the seconds since its
 * last finished or canceled action, or that time itself. Example: Time.time 10 and LastActionTime
 * 7 give 3 in TimeSince mode and 7 in AbsoluteTime mode. Before any action LastActionTime is 0, so
 * TimeSince equals Time.time.
 */
using System;
using LanraRen.Common.Xnode;
using UnityEngine;

namespace LanraRen.Common.AI
{
    public class LastActorActionTime : FloatNodeBase
    {
        public Mode mode;
        
        public override float GetValue()
        {
            ActionQueueActor actor = this.GetFromContext<ActionQueueActor>();
            switch (mode)
            {
                case Mode.TimeSince:
                    return Time.time - actor.LastActionTime;
                case Mode.AbsoluteTime:
                    return actor.LastActionTime;           
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        public enum Mode
        {
            TimeSince,
            AbsoluteTime,
        }
    }
}
