/*
 * Scene provider whose GetSceneName throws InvalidOperationException instead of naming a scene.
 */
using System;

namespace LanraRen.BloodlessGame
{
	public class RoguelikeSceneProvider : ISceneProvider
	{
		public string GetSceneName()
		{
			throw new InvalidOperationException();
		}
	}
}
