/*
 * Counter whose CountUp and CountDown report only the transitions from 0 to 1 and from 1 to 0. Up,
 * up, down, down returns true, false, false, true.
 */
namespace LanraRen.Common.Utils {
    
    public struct Count {
        
        public int Value { get; private set; }
        public bool IsUp => Value > 0;
        
        public bool CountUp() {
            Value++;
            return Value == 1;
        }

        public bool CountDown() {
            Value--;
            return Value == 0;
        }
        
    }
    
}
