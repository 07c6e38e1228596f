/*
 * Holds per-character look settings for the dialogue box, namely sprite, centering, pin visibility
 * and text alignment, which DialogueBox applies when it switches speaker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.Dialogue
{
    [CreateAssetMenu(menuName = "Common/UI/Dialogue Box preset")]
    public class DialogueBoxPreset : ScriptableObject
    {
        public Sprite boxSprite;
        public bool centerBox;
        public bool showPin = true;
        public TextAnchor textLayoutAlignment = TextAnchor.UpperCenter;
    }
}
