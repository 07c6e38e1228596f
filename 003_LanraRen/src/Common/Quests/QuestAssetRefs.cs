/*
 * Asset database of quest assets, looked up by GUID when save data is loaded.
 */
using LanraRen.Common.Ids;
using UnityEngine;

namespace LanraRen.Common.Quests
{
    [CreateAssetMenu(menuName="Common/Quests/Quest Asset Refs")]
    public class QuestAssetRefs : GUIDAssetDatabase<QuestAsset> {}
}
