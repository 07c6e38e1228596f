/*
 * Empty serializable classes whose types alone matter; RulesTable imports them statically.
 */
using System;

namespace LanraRen.Common.Xnode
{
    public static class GenericConnection
    {
        [Serializable]
        public class Boolean { }

        [Serializable]
        public class Number { }
    }
}
