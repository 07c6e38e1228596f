/*
 * A timeline playable behaviour with no members, so it keeps all PlayableBehaviour defaults.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace LanraRen.Common {
	public class SnapPlayerPlayable : PlayableBehaviour {
	}
}
