/*
 * Extension that ScriptableObjectWithGUID calls to fill its id field by reference.
 */
using UnityEngine;

namespace LanraRen.Common.Ids
{
    public static class AssetId
    {
        public static void TryGetAssetGUID(this ScriptableObject asset, ref string id)
        {
        }
    }
}
