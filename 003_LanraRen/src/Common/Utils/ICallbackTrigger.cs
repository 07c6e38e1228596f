/*
 * Fire-with-callback contracts; the generic form's callback receives a value of type T.
 */
using System;

namespace LanraRen.Common.Utils
{
    public interface ICallbackTrigger
    {
        void Fire(Action callback);
    }

    public interface ICallbackTrigger<out T>
    {
        void Fire(Action<T> callback);
    }
}
