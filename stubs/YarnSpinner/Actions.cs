// Plain stand-in of the Yarn Spinner library (Yarn.Unity): command/function attributes and the action-registration surface used by the generated ActionRegistration.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Yarn.Unity
{
    [AttributeUsage(AttributeTargets.Method)]
    public class YarnCommandAttribute : Attribute
    {
        public string Name { get; set; }
        public YarnCommandAttribute(string name = null) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class YarnFunctionAttribute : Attribute
    {
        public string Name { get; set; }
        public YarnFunctionAttribute(string name = null) { Name = name; }
    }

    public interface IActionRegistration
    {
        void AddCommandHandler(string commandName, Delegate handler);
        void AddFunction(string name, Delegate implementation);
    }

    // The typed overloads all store the delegate; the runner converts a command's text arguments to its parameter types when it runs.
    public static class ActionRegistrationExtensions
    {
        public static void AddCommandHandler(this IActionRegistration r, string commandName, Action handler) => r.AddCommandHandler(commandName, (Delegate)handler);
        public static void AddCommandHandler<T1>(this IActionRegistration r, string commandName, Action<T1> handler) => r.AddCommandHandler(commandName, (Delegate)handler);
        public static void AddCommandHandler<T1, T2>(this IActionRegistration r, string commandName, Action<T1, T2> handler) => r.AddCommandHandler(commandName, (Delegate)handler);
        public static void AddCommandHandler<T1, T2, T3>(this IActionRegistration r, string commandName, Action<T1, T2, T3> handler) => r.AddCommandHandler(commandName, (Delegate)handler);
        public static void AddCommandHandler(this IActionRegistration r, string commandName, Func<IEnumerator> handler) => r.AddCommandHandler(commandName, (Delegate)handler);
        public static void AddCommandHandler<T1>(this IActionRegistration r, string commandName, Func<T1, IEnumerator> handler) => r.AddCommandHandler(commandName, (Delegate)handler);
        public static void AddCommandHandler<T1, T2>(this IActionRegistration r, string commandName, Func<T1, T2, IEnumerator> handler) => r.AddCommandHandler(commandName, (Delegate)handler);
        public static void AddCommandHandler<T1, T2, T3>(this IActionRegistration r, string commandName, Func<T1, T2, T3, IEnumerator> handler) => r.AddCommandHandler(commandName, (Delegate)handler);

        public static void AddFunction<TResult>(this IActionRegistration r, string name, Func<TResult> implementation) => r.AddFunction(name, (Delegate)implementation);
        public static void AddFunction<T1, TResult>(this IActionRegistration r, string name, Func<T1, TResult> implementation) => r.AddFunction(name, (Delegate)implementation);
        public static void AddFunction<T1, T2, TResult>(this IActionRegistration r, string name, Func<T1, T2, TResult> implementation) => r.AddFunction(name, (Delegate)implementation);
    }

    // Registration methods are added once per process (by [RuntimeInitializeOnLoadMethod], run by Engine.Boot); each runner applies them in Awake.
    public static class LocalActions
    {
        static readonly List<Action<IActionRegistration>> registrationMethods = new List<Action<IActionRegistration>>();

        public static void AddRegistrationMethod(Action<IActionRegistration> registerActions)
        {
            if (!registrationMethods.Contains(registerActions)) registrationMethods.Add(registerActions);
        }

        internal static void RegisterActions(IActionRegistration target)
        {
            foreach (var method in registrationMethods) method(target);
        }
    }
}
