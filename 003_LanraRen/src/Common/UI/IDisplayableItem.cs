/*
 * Display data for items: name, description lines, localization id, icon, selectability and keyed
 * extra data, plus a shared "--" separator constant.
 */
using UnityEngine;

namespace LanraRen.Common.UI
{
    public interface IDisplayableItem
    {
        public const string DescriptionSeparator = "--";

        string Name { get; }
        string[] Description { get; }
        string LocalizationId { get; }

        Sprite Icon { get; }
        bool IsSelectable { get; }

        object GetData(string id);
    }
}
