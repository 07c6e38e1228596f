/*
 * Empty MonoBehaviour with no members and no behaviour of its own.
 */
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame {
    public class MainMenuPlayButton : MonoBehaviour {

    }
}
