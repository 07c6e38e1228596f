/*
 * A currency defined as a project asset, carrying the icon that price labels show.
 */
using LanraRen.Common.Ids;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    [CreateAssetMenu(menuName = "Common/Economy/Currency")]
    public class ShopCurrency : ScriptableObjectWithGUID
    {
        public Sprite icon;
    }
}
