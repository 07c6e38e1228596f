/*
 * Supplies the tea wardrobe's slots from the game state manager as the group's default items,
 * copied into a new array on each call.
 */
using System.Linq;
using LanraRen.Basics;
using LanraRen.BloodlessGame;
using LanraRen.Common;
using LanraRen.Common.Quests;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.Common.UI {
  public class TeaSlotsUIElsSpawner:GenericItemsElsGroup {
    public override IDisplayableItem[] GetDefaultItems() {
      IDisplayableItem[] items = MonoSingleton<BloodlessGameStateManager>.Instance.TeaWardrobe.Slots.ToArray();
      return items;
    }
  }
}
