namespace LanraRen.Basics.Utils
{
    /// <summary>
    /// Struct to track a variable and send a callback in case of value change
    /// Basically stop grabbing variables through singletons and share them through Tracked variables now
    /// </summary>
    public struct TrackedVariable<T>
    {
        private T _value;

        public T Value
        {
            get => _value;
            set
            {
                // Uses object.Equals, so null equals null and value types are compared by value;
                // an unchanged value never fires the callback.
                if (object.Equals(_value, value))
                {
                    return;
                }

                T prev = _value;
                _value = value;
                // The callback sees the field already updated.
                _changeCallback?.Invoke(prev, _value);
            }
        }

        public void SetValueWithoutCallback(T value)
        {
            _value = value;
        }


        /// <summary>
        /// Fires even when the value is unchanged.
        /// </summary>
        public void SetValueForcingCallback(T value)
        {
            T prev = _value;
            _value = value;
            _changeCallback?.Invoke(prev, value);
        }

        public delegate void ChangeCallback(T previousValue, T newValue);
        private ChangeCallback _changeCallback;

        /// <summary>
        /// Being a struct, copies carry their own value and share the callback; setting a copy
        /// leaves the original untouched.
        /// </summary>
        public TrackedVariable (T startingValue, ChangeCallback changeCallback)
        {
            _value = startingValue;
            _changeCallback = changeCallback;
        }
    }
}
