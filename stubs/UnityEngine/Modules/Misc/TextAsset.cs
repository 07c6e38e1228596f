// Plain stand-in of the Unity engine API (core module assets): TextAsset keeps its text (Resources makes one from a text file).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        [SerializeField] private string m_Text = "";

        public TextAsset() { }
        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }
}
