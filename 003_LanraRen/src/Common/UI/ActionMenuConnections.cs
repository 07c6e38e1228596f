/*
 * Empty marker types used as xNode port types for base-to-tab and tab-to-item links.
 */
using System;
using XNode;

namespace LanraRen.Common.UI
{
    [System.Serializable]
    public class ActionMenuConnections
    {
        [Serializable]
        public class ToTab{}

        [Serializable]
        public class ToItem{}
    }
}
