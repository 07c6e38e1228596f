using UnityEngine;

namespace LanraRen.Common.Debugging
{
    internal static class DebuggingFormat
    {
        /// <summary>
        /// Prefixes the category as "[category]", in the given colour as a rich-text tag.
        /// </summary>
        public static string Format(string message, string category, Color? color)
        {
            if (string.IsNullOrEmpty(category))
                return color.HasValue ? $"<color=#{ColorUtility.ToHtmlStringRGB(color.Value)}>{message}</color>" : message;

            string tag = $"[{category}]";
            if (color.HasValue)
                tag = $"<color=#{ColorUtility.ToHtmlStringRGB(color.Value)}>{tag}</color>";
            return tag + " " + message;
        }
    }
}
