using System;
using System.Collections.Generic;

namespace LanraRen.Common.Dialogue
{
    /// <summary>
    /// The dialogue progress kept in a save: the Yarn nodes visited so far and the Yarn variables
    /// by type.
    /// </summary>
    [Serializable]
    public class DialogueSaveData
    {
        public string[] visitedNodes;
        public Dictionary<string, float> floatVariables;
        public Dictionary<string, string> stringVariables;
        public Dictionary<string, bool> boolVariables;
    }
}
