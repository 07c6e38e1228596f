/*
 * Shows sprite groups and sets an FMOD parameter according to a corruption level.
 * IndexedActivationHelper drives which entry is active and calls SetEntryActivation for each
 * entry. A Yarn command lets dialogue change the level and wait for the fade.
 */
using FMODUnity;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Common;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;

namespace LanraRen.BloodlessGame
{
  public class RoguelikeCorruptionSwitcher : SceneComponent
  {
    [System.Serializable]
    public class Entry
    {
      /// <summary>
      /// Value sent to fmodParam when this entry's level is selected.
      /// </summary>
      public float musicLayers;

      public List<SpriteRenderer> sprites = new List<SpriteRenderer>();
    }

    public float fadeTime = 0.5f;
    public List<Entry> entries = new List<Entry>();
    [ParamRef] public string fmodParam;

    private IndexedActivationHelper<Entry, bool> activation;

    protected override void OnAwake()
    {
      activation = new IndexedActivationHelper<Entry, bool>(entries, SetEntryActivation);
      // Starts at index entries.Count, one past the last entry, without animation.
      activation.SetActiveIndex(entries.Count, false);
    }

    private void SetEntryActivation(Entry e, bool shown, bool animate)
    {
      // Null renderers are skipped. Without animation only enabled is toggled. With animation the
      // renderer is enabled and its alpha fades to 1 or 0 over fadeTime, so a faded-out renderer
      // stays enabled at zero alpha.
      foreach (SpriteRenderer renderer in e.sprites)
      {
        if (renderer == null)
          continue;

        if (!animate)
        {
          renderer.enabled = shown;
        }
        else
        {
          renderer.enabled = true;
          renderer.DOFade(shown ? 1 : 0, fadeTime);
        }
      }
    }

    /// <summary>
    /// Levels are 1-based: level 1 selects index 0.
    /// </summary>
    public void SetCorruption(int result, bool animate)
    {
      Debug.Log($"Corruption set to {result}, activation index will be {result - 1}");
      activation.SetActiveIndex(result - 1, animate);
      // The music index is clamped. With three entries, level 5 uses entries[2] and level 0 uses
      // entries[0].
      RuntimeManager.StudioSystem.setParameterByName(fmodParam, entries[Mathf.Clamp(result - 1, 0, entries.Count - 1)].musicLayers);
    }

    [YarnCommand("SetCorruption")]
    public static IEnumerator SetHubCorruption(int result)
    {
      // Finds the switcher in the current scene, animates the change, and waits fadeTime so the
      // dialogue resumes after the fade.
      var hubCorruption = MonoScene.Current.GetSceneComponent<RoguelikeCorruptionSwitcher>();
      hubCorruption.SetCorruption(result, true);
      yield return new WaitForSeconds(hubCorruption.fadeTime);
    }
  }
}
