/*
 * Marker component: ActionMenu places action elements under it when present in tab content.
 */
using UnityEngine;

namespace LanraRen.Common.UI
{
    public class ActionMenuContent : MonoBehaviour
    {

    }
}
