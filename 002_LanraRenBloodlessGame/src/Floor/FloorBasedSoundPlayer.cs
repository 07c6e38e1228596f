/*
 * Each time Fire is called, plays the emitter mapped to the floor type of the nearest parent
 * FloorPlacedObject, falling back to defaultSound for types with no entry. The parent is found in
 * Awake, so Fire needs Awake to have run.
 */
using FMODUnity;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityDebug = UnityEngine.Debug;
using UnityEngine.Serialization;

using LanraRen.Common.Utils;

namespace LanraRen.BloodlessGame.Floor
{
  public class FloorBasedSoundPlayer : MonoBehaviour
  {
    private FloorPlacedObject floorPlacedObject;
    [SerializeField]
    private StudioEventEmitter defaultSound;
    [SerializeField]
    private GenericDictionary<FloorType, StudioEventEmitter> floorTypeToSound;
    
    private void Awake()
    {
      floorPlacedObject = GetComponentInParent<FloorPlacedObject>();
    }
    
    public void Fire()
    {
      if (floorTypeToSound.TryGetValue(floorPlacedObject.CurrentType, out StudioEventEmitter sound))
      {
        sound.Play();
      }
      else
      {
        defaultSound.Play();
      }
    }
  }
}
