/*
 * On Awake, asks Newtonsoft's AotHelper to keep the list types of both save structs, so
 * ahead-of-time builds can serialize them.
 */
using Newtonsoft.Json.Utilities;
using UnityEngine;

namespace LanraRen.BloodlessGame.Persistence
{
    public class BloodlessAotEnforcement : MonoBehaviour
    {
        public void Awake()
        {
            AotHelper.EnsureList<BloodlessSaveSlotInfo>();
            AotHelper.EnsureList<BloodlessSaveSceneData>();
        }
    }
}
