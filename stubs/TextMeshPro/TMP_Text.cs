// Plain stand-in of the TextMeshPro library (TMPro): text components keep their text and style; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0 }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;

        public virtual string text { get => m_text; set => m_text = value; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }

        public void SetText(string sourceText) => text = sourceText;

        // Nothing is laid out, so the whole text stands on one page.
        public int pageToDisplay { get; set; } = 1;
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();
        public void ForceMeshUpdate() => textInfo.pageCount = 1;
    }

    public class TMP_TextInfo
    {
        public int pageCount;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
