/*
 * Tracks its owner's floor from trigger contacts with floor tags and writes it to a blackboard
 * integer. The owner's z is set to floor times floorHeight, plus the bump of every bump area
 * currently touched. The first stairs end touched sets the floor. Leaving an end while others are
 * still touched takes the floor of the first remaining end.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.Common.Interactables;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.Floors2D
{
	public class StairsWalker : ObjectTrigger<FloorTag>
	{
		public float floorHeight = .5f;
		public Transform owner;
		public int startingFloor = 0;
		public IntegerVariable floorVariable;
		public bool useGlobalPosition;
		
		public int CurrentFloor => currFloor;

		/// <summary>
		/// A value of -1 means no floor has been set yet, so Start applies startingFloor only if
		/// nothing called SetFloor first.
		/// </summary>
		private int currFloor = -1;
		private List<StairsEnd> touchedStairs;
		private List<FloorBumpArea> activeBumpAreas;
		
		
		private void Awake()
		{
			touchedStairs = new List<StairsEnd>();
			activeBumpAreas = new List<FloorBumpArea>();
		}
		
		private void Start()
		{
			if (currFloor == -1)
				SetFloor(startingFloor);
		}

		protected override void OnTriggered(FloorTag target)
		{
			if (target is StairsEnd stairsTarget)
				OnTouchedStairs(stairsTarget);
			if (target is FloorBumpArea bumpArea)
				OnTouchedBumpArea(bumpArea);
		}

		private void OnTouchedStairs(StairsEnd target)
		{
			// Climbing stairs with upperFloor 2: touching the down end sets floor 1, and touching
			// the up end while still on the down end changes nothing. Leaving the down end then
			// switches to floor 2.
			if (touchedStairs.OfType<StairsEnd>().Count() == 0)
				SetFloor(target.targetFloor);
			touchedStairs.Add(target);
		}
		
		protected override void OnExit(FloorTag target)
		{
			if (target is StairsEnd stairsTarget)
				OnLeftStairs(stairsTarget);
			if (target is FloorBumpArea bumpArea)
				OnLeftBumpArea(bumpArea);
		}
		
		private void OnLeftBumpArea(FloorBumpArea bumpArea)
		{
			activeBumpAreas.Remove(bumpArea);
			bumpArea.SetBumpActive(false);
			
			RefreshZHeight();
		}
		
		private void OnTouchedBumpArea(FloorBumpArea bumpArea)
		{
			activeBumpAreas.Add(bumpArea);
			bumpArea.SetBumpActive(true);
			
			RefreshZHeight();
		}
		
		private void OnLeftStairs(StairsEnd target)
		{
			touchedStairs.Remove(target);
			
			// When the last end is left, the floor stays at whatever was set last.
			if (touchedStairs.Any())
				SetFloor(touchedStairs.OfType<StairsEnd>().First().targetFloor);
		}

		public void SetFloor(int floor)
		{
			currFloor = floor;
			floorVariable.Value = floor;

			RefreshZHeight();
		}

		private void RefreshZHeight()
		{
			// Floor 2 with floorHeight 0.5 and one active bump of 0.25 gives a z of 1.25.
			var zValue = currFloor * floorHeight;
			zValue += activeBumpAreas.Sum(b => b.bump);
			
			if(useGlobalPosition)
				owner.transform.position = owner.transform.position.WithZ(zValue);
			else
				owner.transform.localPosition = owner.transform.localPosition.WithZ(zValue);
			
			Debug.Log($"StairWalker {gameObject.name} - Set {owner.name} position to {owner.transform.position}");
		}
	}
}
