/*
 * Plays a footstep sound for the floor type under the referenced FloorPlacedObject. Start builds a
 * fixed map from floor types to the serialized emitters, and PlayFootstepSound looks up the
 * current type in it. PlayFootstepSound needs Start to have run, since the map is created there.
 */
using UnityEngine;
using UnityEngine.Serialization;
using LanraRen.Common.Utils;
using FMODUnity;
using System.Collections.Generic;

namespace LanraRen.BloodlessGame.Floor
{
	public class FootstepSoundPlayer : MonoBehaviour
	{
		[FormerlySerializedAs("floorWalker"), FormerlySerializedAs("floorObject"), SerializeField]
		private FloorPlacedObject floorPlacedObject;

		[SerializeField]
		private StudioEventEmitter grassFootstep;
		
		[SerializeField]
		private StudioEventEmitter rockFootstep;

		[SerializeField]
		private StudioEventEmitter vegetationFootstep;

		[SerializeField]
		private StudioEventEmitter woodFootstep;

		[SerializeField]
		private StudioEventEmitter waterFootstep;

		[SerializeField]
		private StudioEventEmitter waterPuddleFootstep;

		[SerializeField]
		private StudioEventEmitter woodBridgeFootstep;

		private Dictionary<FloorType, StudioEventEmitter> floorTypeToSound;
		
		private void Start()
		{
			floorTypeToSound = new Dictionary<FloorType, StudioEventEmitter>();
			floorTypeToSound.Add(FloorType.Grass, grassFootstep);
			// Stone uses the rock emitter, HighGrass the vegetation one and WaterDeep the water
			// one. Types not listed here, Sand among them, fall back to the grass emitter.
			floorTypeToSound.Add(FloorType.Stone, rockFootstep);
			floorTypeToSound.Add(FloorType.HighGrass, vegetationFootstep);
			floorTypeToSound.Add(FloorType.Wood, woodFootstep);
			floorTypeToSound.Add(FloorType.WaterDeep, waterFootstep);
			floorTypeToSound.Add(FloorType.WaterPuddle, waterPuddleFootstep);
			floorTypeToSound.Add(FloorType.WoodBridge, woodBridgeFootstep);
		}

		public void PlayFootstepSound()
		{
			if (floorTypeToSound.TryGetValue(floorPlacedObject.CurrentType, out StudioEventEmitter sound))
			{
				sound.Play();
			}
			else
			{
				grassFootstep.Play();
			}
		}
	}
}
