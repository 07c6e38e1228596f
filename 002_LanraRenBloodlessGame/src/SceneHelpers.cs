/*
 * Editor-only repair of a scene reference that is kept as both a name and an index into the scene
 * list.
 */
using System;

using UnityEngine;

namespace LanraRen.BloodlessGame
{
	public static class SceneHelpers
	{
		private const string ScenePattern = @".+\/(.+)\.unity";

		public static void ValidateSceneRef(ref string targetScene, ref int sceneIndex)
		{
			if (!Application.isEditor)
			{
				return;
			}

			var scenes = GetScenes();
            
            (string, int) sceneById = GetSceneByID(scenes, targetScene);

			// A name found in the list wins and updates the index. Otherwise an in-range index
			// restores the name, so with scenes A and B, a missing name and index 1 becomes B.
			if (sceneById.Item2 != -1)
			{
				sceneIndex = sceneById.Item2;
			}
			else if (sceneIndex < scenes.Length)
			{
				targetScene = scenes[sceneIndex];
			}
		}

        private static (string, int) GetSceneByID(string[] scenes, string id)
		{
			return (id, Array.IndexOf(scenes, id));
		}

		private static string[] GetScenes()
		{
			throw new InvalidOperationException();
		}
	}
}
