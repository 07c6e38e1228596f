/*
 * Menu tab that forwards its selected state to each of its selection effects and sets its title
 * text on Initialize.
 */
using TMPro;

using UnityEngine;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame
{
	public class MenuTabEl : MonoBehaviour
	{
		public SelectionEffect[] selectionEffects;

		public TextMeshProUGUI title;
		
		private void OnValidate()
		{
		}

        public void SetSelected(bool value)
		{
			foreach (var selectionEffect in selectionEffects)
			{
				selectionEffect.SetSelected(value);
			}
		}

		public void Initialize(string title)
		{
			this.title.text = title;
		}
	}
}
