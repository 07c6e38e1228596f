/*
 * Abstract base asset for consumable tea items. It holds display data and a use sound, and
 * declares CanUseOn and UseOn for subclasses to implement. It serves both the notification and
 * display interfaces, each of which uses iconBig as the icon.
 */
using FMODUnity;

using LanraRen.BloodlessGame.PlayerLogic;

using LanraRen.Common.Ids;

using LanraRen.Common.ItemSystem;

using LanraRen.Common.UI;

using UnityEngine;

using UnityEngine.Serialization;



namespace LanraRen.BloodlessGame.PlayerItems

{

    public abstract class TeaItem : ScriptableObjectWithGUID, INotifiableItem, IDisplayableItem

    {

        [FormerlySerializedAs("icon")]

        public Sprite iconBig;

        public Sprite iconSmall;

        public string shortDescription;

        public string localizationId;

        public TeaHerbItem herbItem;

        public string displayName;



        [FormerlySerializedAs("fullDescription")]

        [TextArea]

        public string description;

        [EventRef]

        public string usedSfx;



        public int orderIndex;



        public abstract bool CanUseOn(PlayerController player);

        public abstract void UseOn(PlayerController player);

        public string useTimeMultiplierVarId;



        public virtual bool IsValidType => true;

        Sprite INotifiableItem.icon => iconBig;

        string IDisplayableItem.Name => displayName;

        /// <summary>
        /// Splits the text on "--": "Calms--Heals 1" becomes two entries, "Calms" and "Heals 1".
        /// </summary>
        string[] IDisplayableItem.Description => description.Split("--");

        string IDisplayableItem.LocalizationId => localizationId;

        Sprite IDisplayableItem.Icon => iconBig;

        bool IDisplayableItem.IsSelectable => true;



        object IDisplayableItem.GetData(string id)

        {

            // Only the id "item" yields data, the asset itself; any other id gives null.
            if (id == "item") return this;

            return null;

        }

    }

}
