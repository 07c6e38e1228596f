// Plain stand-in of the Unity engine API (Physics 2D module): the simplest trigger contact model, run after each frame's Update: overlapping circle/box shapes with at least one trigger get OnTriggerEnter2D / OnTriggerStay2D / OnTriggerExit2D.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class TriggerContacts
    {
        private struct Pair : System.IEquatable<Pair>
        {
            public readonly Collider2D a, b;
            public Pair(Collider2D a, Collider2D b) { this.a = a; this.b = b; }
            public bool Equals(Pair o) { return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a)); }
            public override bool Equals(object obj) { return obj is Pair p && Equals(p); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        // Pairs touching after the last step, in the order they started touching.
        private static List<Pair> touching = new List<Pair>();

        static TriggerContacts() { ModuleHooks.OnReset(() => touching.Clear()); }

        private static bool Live(Collider2D c) { return c != null && c.gameObject != null && c.enabled && !c.gameObject.isAsset && c.gameObject.activeInHierarchy; }

        internal static void Step()
        {
            var all = Collider2D.all;
            all.RemoveAll(c => c == null);
            var live = new List<Collider2D>();
            foreach (var c in all) if (Live(c)) live.Add(c);

            var now = new List<Pair>();
            var nowSet = new HashSet<Pair>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i]; var b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject) continue;
                    if (!a.Overlaps(b)) continue;
                    var p = new Pair(a, b);
                    now.Add(p); nowSet.Add(p);
                }

            var before = new HashSet<Pair>(touching);
            var next = new List<Pair>();

            // Exits first: pairs no longer overlapping, or with a side disabled, inactive or destroyed.
            foreach (var p in touching)
                if (!nowSet.Contains(p)) Send(p, "OnTriggerExit2D");
            foreach (var p in touching)
                if (nowSet.Contains(p)) { next.Add(p); Send(p, "OnTriggerStay2D"); }
            foreach (var p in now)
                if (!before.Contains(p)) { next.Add(p); Send(p, "OnTriggerEnter2D"); }
            touching = next;
        }

        private static void Send(Pair p, string message)
        {
            Deliver(p.a, p.b, message);
            Deliver(p.b, p.a, message);
        }

        // The message goes to the collider's object, and to its rigidbody's object when that is another one.
        // A destroyed side gets nothing; the surviving side still hears of it (Unity's callbacksOnDisable).
        private static void Deliver(Collider2D to, Collider2D other, string message)
        {
            if (to == null || to.gameObject == null || ReferenceEquals(other, null)) return;
            var go = to.gameObject;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (to == null) return;
            var rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != go)
                rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
