/*
 * Defines pluggable setters that push one piece of an item's localized data into a UI widget.
 * GenericItemElement stores them by serialized reference and fires each one on every refresh.
 * PageSplitTextSetter reads the data under its key and hands the strings to a PageSplitText.
 */
using JammerTools;
using LanraRen.Common.Utils;
using System;
using UnityEngine;

namespace LanraRen.Common.UI
{
    public abstract class CustomUIElementSetter : ITrigger<LocalizedDisplayableItem>
    {

        public abstract void Fire(LocalizedDisplayableItem context);
    }

    [Serializable]
    public class PageSplitTextSetter : CustomUIElementSetter
    {
        public PageSplitText text;
        public string value = "content";

        public override void Fire(LocalizedDisplayableItem context)
        {
            // The key in value picks the data; the default "content" is not a built-in id, so
            // LocalizedDisplayableItem.GetData resolves it through its fallback lookup.
            object data = context.GetData(value);
            if (data is string line)
            {
                text.SetText(line);
            }
            else if (data is string[] lines)
            {
                // A one-element array uses the single-string overload, so ["Hello"] is shown
                // exactly like "Hello".
                if (lines.Length == 1)
                {
                    text.SetText(lines[0]);
                }
                else
                {
                    text.SetText(lines);
                }
            }
            else
            {
                // Anything other than a string or string[] is rejected, and the message names both
                // the actual type and the key.
                throw new Exception($"Invalid type {data.GetType()} for {value}");
            }
        }
    }
}
