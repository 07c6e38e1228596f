/*
 * Drives the MonoScene on the same object through two phases: initialize on Awake, start on Start.
 */
using UnityEngine;

namespace LanraRen.GameStructure
{
    public class SceneStarter : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<MonoScene>()._Initialize();
        }

        private void Start()
        {
            GetComponent<MonoScene>()._OnStart();
        }
    }
}
