/*
 * Property nodes attach an action type or a UI sprite to graph actions.
 */
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
public class ActionTypePropertyNode : PropertyNodeBase
{
	public ActionType type;
}

public class ActionUIPropertyNode : PropertyNodeBase
{
	public Sprite sprite;
}
}
