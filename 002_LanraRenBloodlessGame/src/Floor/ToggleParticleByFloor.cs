/*
 * Turns particle emission on or off as ToggleByFloor decides.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Floor
{
  public class ToggleParticleByFloor : ToggleByFloor
  { 
    private ParticleSystem part;

    /// <summary>
    /// The particle system is fetched before base.Awake, because base.Awake already calls
    /// OnSetToggle for the starting floor.
    /// </summary>
    protected override void Awake() {
      this.part = this.GetComponent<ParticleSystem>();
      base.Awake();
    }

    protected override void OnSetToggle(bool value) {
      ParticleSystem.EmissionModule emission = part.emission;
      emission.enabled = value;
    }
  }
}
