// Plain stand-in of the TextMeshPro library (TMPro): font and sprite assets, and the settings' default sprite asset (cleared by Engine.Reset).
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Asset : ScriptableObject { }

    public class TMP_FontAsset : TMP_Asset { }

    public class TMP_SpriteAsset : TMP_Asset { }

    public class TMP_Settings : ScriptableObject
    {
        static TMP_SpriteAsset s_defaultSpriteAsset;

        static TMP_Settings() => Engine.Resetting += () => s_defaultSpriteAsset = null;

        public static TMP_SpriteAsset defaultSpriteAsset
        {
            get => s_defaultSpriteAsset;
            set => s_defaultSpriteAsset = value;
        }
    }
}
