/*
 * Float node returning its IntegerVariable's Value as a float on each call.
 */
using LanraRen.Blackboards;

namespace LanraRen.Common.Xnode
{
    public class IntBlackboardVariableFloatNode : FloatNodeBase
    {
        public IntegerVariable variable;
        
        public override float GetValue()
        {
            return variable.Value;
        }
    }
}
