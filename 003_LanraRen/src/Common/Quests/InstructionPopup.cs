/*
 * Popup whose content transform is the parent for instantiated instruction objects.
 */
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.Common.Quests
{
    public class InstructionPopup : Popup
    {
        public Transform content;
    }
}
