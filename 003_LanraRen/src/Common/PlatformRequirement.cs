/*
 * Deactivates its GameObject in Awake on console platforms when appearsOnConsoles is false. On
 * other platforms it does nothing.
 */
using UnityEngine;

namespace LanraRen.Common
{
    public class PlatformRequirement : MonoBehaviour
    {
        public bool appearsOnConsoles = true;

        private void Awake()
        {
            if (!appearsOnConsoles && Application.isConsolePlatform)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
