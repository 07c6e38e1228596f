/*
 * Float node returning the current Value of its FloatVariable on each GetValue call.
 */
using LanraRen.Blackboards;

namespace LanraRen.Common.Xnode
{
    public class BlackboardVariableFloatNode : FloatNodeBase
    {
        public FloatVariable variable;
        
        public override float GetValue()
        {
            return variable.Value;
        }
    }
}
