/*
 * Adds each character listed in charIds to the sibling Cinemachine target group once at Start.
 * Characters are looked up through the DialogueManager singleton, and all use the same weight and
 * radius.
 */
using Cinemachine;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.Common.Dialogue
{
	[RequireComponent(typeof(CinemachineTargetGroup))]
    public class CinemachineCharactersGroup : MonoBehaviour
    {
	    public float weight = 1;
	    public float radius = 5;
	    public string[] charIds;

	    CinemachineTargetGroup group;

	    void Start()
	    {
		    group = GetComponent<CinemachineTargetGroup>();

		    foreach (var charId in charIds)
		    {
			    var character = MonoSingleton<DialogueManager>.Instance.GetCharacter(charId);
			    group.AddMember(character.transform, weight, radius);
		    }
	    }
    }
}
