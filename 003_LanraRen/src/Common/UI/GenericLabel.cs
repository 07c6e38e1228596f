/*
 * Holds references to a label's text, icon and canvas group for other code.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class GenericLabel : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public Image icon;
        public CanvasGroup canvasGroup;
    }
}
