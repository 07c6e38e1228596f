/*
 * Float node returning Time.time, the time at the start of the current frame.
 */
using UnityEngine;

namespace LanraRen.Common.Xnode
{
    public class UnityTimeNode : FloatNodeBase
    {
        public override float GetValue() => Time.time;
    }
}
