/*
 * Creates a RoguelikeHubIntroFlow from the inspector config in OnAwake and runs it in Start. The
 * returned task is not awaited, so Start returns while the dialogue flow continues.
 */
using DG.Tweening;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Common;
using LanraRen.Common.Debugging;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Interactables;
using LanraRen.Common.ObjectInspection;
using LanraRen.Common.Quests;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Playables;

namespace LanraRen.BloodlessGame
{
  public class RoguelikeHubFlow : SceneComponent
  {
    public RoguelikeHubIntroFlow.Config config;
    private RoguelikeHubIntroFlow _introFlow;

    protected override void OnAwake()
    {
      _introFlow = new RoguelikeHubIntroFlow(config);
    }
    void Start()
    {
      _introFlow.Run();
    }
  }
}
