/*
 * Asset for one rumble: base motor speeds, a duration in seconds, and curves over 0..1 progress
 * that scale both motors or one of them; the default curves evaluate to 1.
 */
using UnityEngine;

namespace LanraRen.Common.Rumble
{
	[CreateAssetMenu(menuName = "Common/Input/Rumble Pattern")]
	public class RumblePattern : ScriptableObject
	{
		public float highFrequency;
		public float lowFrequency;
		public float duration;
		public AnimationCurve curve = AnimationCurve.Constant(1, 1, 1);
		public AnimationCurve curveHigh = AnimationCurve.Constant(1, 1, 1);
		public AnimationCurve curveLow = AnimationCurve.Constant(1, 1, 1);
	}
}
