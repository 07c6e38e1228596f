using System;
using System.Collections.Generic;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// Holds a value and calls onChange whenever a different value is set. The starting value does
    /// not call it.
    /// </summary>
    public class Watcher<T> {
        private T value;
        private readonly Action<T> onChange;

        private Watcher(T startingValue, Action<T> onChange) {
            value = startingValue;
            this.onChange = onChange;
        }

        public static Watcher<T> WithStartingValue(T startingValue, Action<T> onChange) {
            return new Watcher<T>(startingValue, onChange);
        }

        public T Value {
            get => value;
            set {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                    return;

                this.value = value;
                onChange?.Invoke(value);
            }
        }
    }
}
