/*
 * Places the player when a scene is entered through a portal whose target entrance equals this id,
 * which ScenePortal stores in MonoSceneManager before leaving. With an arrive direction, the
 * player either walks in from arriveDistance away or plays a still animation, and control, the
 * palette and a global flag stay locked until it finishes. Without one, the player is simply put
 * here. The spawned-here event, which doubles as this entrance's trigger, fires one frame after
 * placement. CaluclateArriveDirection derives the direction from the nearest portal, snapped to 15
 * degree steps.
 */
using System;
using System.Linq;

using JammerTools.Common;
using LanraRen.Blackboards;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Rendering;
using LanraRen.Common.Utils;
using LanraRen.Basics;
using LanraRen.GameStructure;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame
{
	public class SceneEntrance : MonoBehaviour, ITriggerProvider
	{
		public string id;

		public int floor;

		public EntranceMode entranceMode = EntranceMode.Movement;

		// How long the player characters idles at the place before the scene starts.
		public float stayTime = 0f;

		/// <summary>
		/// Animation used on arrival. In Movement mode an empty string counts as none.
		/// </summary>
		public string arriveAnimationOverride = null;

		public bool fromIndoor = false;

		/// <summary>
		/// Direction of travel into the entrance. A magnitude of 0.1 or less means no animated
		/// arrival.
		/// </summary>
		public Vector2 arriveMovementDirection = Vector2.zero;

		public float arriveDistance = 5f;

		public bool lockPalette = true;

		[FormerlySerializedAs("onPlayerSpawnedHere")] public UnityEvent PlayerSpawnedHereEvent;

        public UnityEvent Trigger => PlayerSpawnedHereEvent;

		private const float SnapAngle = 15f;

		private void Start()
		{
			if (MonoSingleton<MonoSceneManager>.Instance.PortalEntrance == this.id)
			{
				// Set player where the portal is.
				PlayerCharacter player = FindObjectOfType<PlayerCharacter>();

				if (arriveMovementDirection.magnitude > 0.1f)
				{
					PerformAnimatedArrival(player);
				}
				else
				{
					// Simple put the player in
					player.transform.position = transform.position;

					player.body.stairsWalker.SetFloor(floor);
				}
                
				Debug.Log($"SceneEntrance - Set player position to {player.transform.position}");
				
				Wait.OneFrameThenDo(() =>
				{
					PlayerSpawnedHereEvent.Invoke();
				});
			}
		}

        private void PerformAnimatedArrival(PlayerCharacter player)
		{
			Debug.Log("Start Called on " + GetType().Name + " (" + gameObject.name + ")", gameObject);

			FlagVariable entranceVar = BloodlessGlobalVarRefs.Instance.GetVar<FlagVariable>("scene-entrance-in-progress");

			// These are raised here and lowered in OnEntranceFinished in matching pairs, so both
			// rely on the same lockPalette and fromIndoor values.
			void DisableControlAndSetTrigger()
			{
				if (lockPalette)
				{ 
	                PaletteSystem.Instance.LockFlag.Raise();
				}

                entranceVar.Raise();

				player.AddDisableControlCondition();
				
				if (fromIndoor)
				{
					player.body.idTrigger.FireTrigger("portal-door-exit-start");
				}
			}

			void OnEntranceFinished()
			{
				if (lockPalette)
				{
					PaletteSystem.Instance.LockFlag.Lower();
				}
				
				if (fromIndoor)
				{
					player.body.idTrigger.FireTrigger("portal-door-exit-finished");
				}
				
				entranceVar.Lower();
				
				player.RemoveDisableControlCondition();
			}

			DisableControlAndSetTrigger();

			switch (entranceMode)
			{
				case EntranceMode.Movement:
				{
					// Starts the player behind the entrance. For example, direction (1, 0) and
					// distance 5 put it 5 units left of here, and it then walks right onto the
					// entrance.
					Vector3 targetPos = transform.position - (Vector3)(arriveMovementDirection.normalized * arriveDistance);

					player.transform.position = targetPos;
					
					player.body.stairsWalker.SetFloor(floor);
					
					string animOverride = string.IsNullOrEmpty(arriveAnimationOverride) ? null : arriveAnimationOverride;
					player.MoveTo(transform.position, _ => OnEntranceFinished(), animation: animOverride);

					break;
				}
				case EntranceMode.StillAnimation:
				{
					// The player is not moved in this mode. After the animation ends it idles for
					// stayTime seconds before control returns.
					DialogueCharacter dialogueChar = player.GetComponent<DialogueCharacter>();
					
					dialogueChar.Animate(arriveAnimationOverride, false, true, () =>
					{
						Wait.ForSecondsThenDo(stayTime, () =>
						{
							dialogueChar.ResetToIdle();
                            
							OnEntranceFinished();
						});
					});
					break;
				}
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

        public void CaluclateArriveDirection()
		{
			ScenePortal[] portals = FindObjectsOfType<ScenePortal>(true);
			
			// Picks the nearest portal by 2D distance, ignoring z, and inactive portals are
			// included.
			var closestPortal = portals.OrderBy(p => Vector2.Distance(p.transform.position, transform.position)).FirstOrDefault();
            
			if (closestPortal != null)
			{
				Vector3 pos = transform.position;
				Vector3 finalArriveDirection = (pos - closestPortal.transform.position).WithZ(0f).normalized;
                    
				// snap to 15 degrees
				finalArriveDirection = Quaternion.AngleAxis(Mathf.Round(Vector3.SignedAngle(Vector3.right, finalArriveDirection, Vector3.forward) / SnapAngle) * SnapAngle, Vector3.forward) * Vector3.right;

				Debug.DrawLine(pos, pos - finalArriveDirection * arriveDistance, Color.magenta, 2.5f);

				arriveMovementDirection = finalArriveDirection;
			}
		}

        public enum EntranceMode
		{
			Movement,
			
			StillAnimation
		}
	}
}
