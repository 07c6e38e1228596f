// Plain stand-in of the Unity build of Newtonsoft.Json (Newtonsoft.Json.Utilities.AotHelper): its hints keep generic
// code from being stripped by ahead-of-time compilers; on .NET there is nothing to keep, so they do nothing.
namespace Newtonsoft.Json.Utilities
{
    public static class AotHelper
    {
        public static void EnsureList<T>() { }
    }
}
