using System;
using System.IO;

namespace LanraRen.Tests.Player
{
    static class Tp2Log
    {
        public static void Capture(Action a)
        {
            var w = new StringWriter(); var o = Console.Error; var so = Console.Out; Console.SetError(w); Console.SetOut(w);
            try { a(); } finally { Console.SetError(o); Console.SetOut(so); File.WriteAllText("/tmp/tp2/log.txt", w.ToString()); }
        }
    }
}
