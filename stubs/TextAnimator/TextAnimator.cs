// Plain stand-in of the Text Animator library (Febucci.UI, Febucci.UI.Core): the animator writes its text to the TMP text on its
// object at once; typewriters show the whole text at once and raise their events (onTextShowed when showing starts, onTextDisappeared
// when disappearing starts). No effects are animated.
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Febucci.UI.Core
{
    public abstract class TAnimCore : MonoBehaviour
    {
        string text = "";

        // Animation time; kept as set.
        public float time;

        public string textFull => text;

        public void SetText(string text)
        {
            this.text = text ?? "";
            var tmp = GetComponent<TMP_Text>();
            if (tmp != null) tmp.text = this.text;
        }

        public void ScheduleMeshRefresh() { }
    }

    public abstract class TypewriterCore : MonoBehaviour
    {
        public UnityEvent onTextShowed = new UnityEvent();
        public UnityEvent onTextDisappeared = new UnityEvent();

        TAnimCore textAnimator;

        // The animator on the same object; one is added when there is none.
        public TAnimCore TextAnimator
        {
            get
            {
                if (textAnimator == null)
                {
                    textAnimator = GetComponent<TAnimCore>();
                    if (textAnimator == null) textAnimator = gameObject.AddComponent<Febucci.UI.TextAnimator_TMP>();
                }
                return textAnimator;
            }
        }

        // Sets the text; it is shown when StartShowingText is called (typing is started from script).
        public void ShowText(string text) => TextAnimator.SetText(text);

        public void StartShowingText(bool restart = false) => onTextShowed.Invoke();

        // Showing completes at once, so there is nothing left to skip.
        public void SkipTypewriter() { }

        public void StartDisappearingText() => onTextDisappeared.Invoke();
    }
}

namespace Febucci.UI
{
    public class TextAnimator_TMP : Core.TAnimCore { }

    public class TypewriterByCharacter : Core.TypewriterCore { }

    public class TypewriterByWord : Core.TypewriterCore { }
}
