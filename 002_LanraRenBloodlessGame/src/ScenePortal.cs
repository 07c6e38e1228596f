/*
 * Door or trigger zone that moves the player to another scene. Touching it with control, or
 * calling FireManually, records targetEntrance in MonoSceneManager, notifies the player,
 * optionally locks the palette and fades out. After the fade it disables itself and either exits
 * by portal to the target scene or runs a transition override. OnValidate pairs it with the
 * nearest SceneEntrance in its scene, whose arrive direction sets the exit direction.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;

using LanraRen.Common;
using LanraRen.Common.Interactables;
using LanraRen.Common.Rendering;
using LanraRen.GameStructure;

using LanraRen.BloodlessGame.UI;

using UnityEngine;

using Object = UnityEngine.Object;

namespace LanraRen.BloodlessGame
{
	public class ScenePortal : ObjectTrigger<PlayerCharacter>
	{
		public string targetScene;
		
		public List<string> portalEventTags = new List<string>();
		
		public bool forceNoMovement;
		
		[SerializeReference] 
		public ISceneProvider targetSceneOverride;

		[SerializeReference] 
		public IPortalTransitionBehaviour behaviourOverride;

		[SerializeField, HideInInspector] 
		private int sceneIndex;

		public string targetEntrance;
		public bool isToIndoor;
		public bool lockPalette;

		public SceneEntrance closestEntrance;

		/// <summary>
		/// This is zero when movement is forced off, and the reverse of the paired entrance's
		/// arrive direction when that is longer than 0.1. In every other case it is null.
		/// </summary>
		public Vector3? ExitDirection
		{
			get
			{
				if (forceNoMovement)
				{
					return Vector3.zero;
				}
				
				bool arrives = closestEntrance != null && closestEntrance.arriveMovementDirection.magnitude > 0.1f;

				if (arrives)
				{
					return -closestEntrance.arriveMovementDirection;
				}
				else
				{
					return null;
				}
			}
		}

		private void OnValidate()
		{
			SceneHelpers.ValidateSceneRef(ref targetScene, ref sceneIndex);
			
			if (closestEntrance == null)
			{
				if (gameObject.scene.name != null)
				{
					SceneEntrance[] entrances = Object.FindObjectsOfType<SceneEntrance>(true);

					if (entrances.Any())
					{
						closestEntrance = entrances.OrderBy(p => Vector2.Distance(p.transform.position, transform.position)).FirstOrDefault();
					}
				}
			}
		}
		
		private void Start()
		{
			// Indoor portals always carry the portal-door tag, which is added only when it is
			// missing.
			if (isToIndoor && !portalEventTags.Contains("portal-door"))
			{
				portalEventTags.Add("portal-door");
			}
		}
		
		public void FireManually()
		{
			HandleScenePortalTransition(MonoScene.Current.GetSceneComponent<PlayerCharacter>());
		}

		// Call the OnTriggered event whenever the player enters the door.
		protected override void OnTriggered(PlayerCharacter player)
		{
			if (player.HasControl)
			{
				HandleScenePortalTransition(player);
			}
			else
			{
				// Without control the touch is reset rather than used.
				Reset();
			}
		}
		
		private void HandleScenePortalTransition(PlayerCharacter player)
		{
			if (lockPalette)
			{
				PaletteSystem.Instance.LockFlag.Raise();
			}
			
			// Set before fading so that the next scene's SceneEntrance with this id can place the
			// player.
			MonoSingleton<MonoSceneManager>.Instance.PortalEntrance = targetEntrance;
			
			player.OnTouchedScenePortal(this);

			MonoSingleton<FadeOutOverlay>.Instance.FadeShow(() =>
			{
				if (lockPalette)
				{
					PaletteSystem.Instance.LockFlag.Lower();
				}
				
				enabled = false;

				if (behaviourOverride == null)
				{
					// A scene provider override takes precedence, and a null name from it falls
					// back to targetScene.
					string scene = targetSceneOverride?.GetSceneName() ?? targetScene;

					MonoSingleton<MonoSceneManager>.Instance.ExitToByPortal(scene, null);
				}
				else
				{
					behaviourOverride.PerformTransition(this, player, () =>
					{
						
					});
				}
			});
		}
	}
}
