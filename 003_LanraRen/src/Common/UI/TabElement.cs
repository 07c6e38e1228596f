/*
 * One tab header: shows a localized or plain title and an optional icon, and passes its selection
 * state on to its selection effects.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using TMPro;

namespace LanraRen.Common.UI
{
	public class TabElement : MonoBehaviour
	{
		public SelectionEffect[] selectionEffects;

		public TextMeshProUGUI title;
		public LocalizeStringEvent localizeEvent;
		public Image icon;

		void OnValidate()
		{
		}

		public void SetSelected(bool value)
		{
			foreach (var effect in selectionEffects)
				effect.SetSelected(value);
		}

		/// <summary>
		/// Needs title and localizeEvent assigned, unlike the plain-string overload.
		/// </summary>
		public void Initialize(LocalizedString locString, Sprite icon)
		{
			title.gameObject.SetActive(true);
			localizeEvent.enabled = true;
			localizeEvent.StringReference = locString;
			SetupIcon(icon);
		}

		/// <summary>
		/// Turns localization off so it does not apply over the plain title; an empty title hides
		/// the text object.
		/// </summary>
		public void Initialize(string title, Sprite icon)
		{
			if (localizeEvent != null)
				localizeEvent.enabled = false;

			if (this.title != null)
			{
				this.title.gameObject.SetActive(!string.IsNullOrEmpty(title));
				this.title.text = title;
			}
			SetupIcon(icon);
		}

		/// <summary>
		/// A null sprite hides the icon object.
		/// </summary>
		private void SetupIcon(Sprite icon)
		{
			if (this.icon != null)
			{
				this.icon.sprite = icon;
				this.icon.gameObject.SetActive(icon != null);
			}
		}
	}
}
