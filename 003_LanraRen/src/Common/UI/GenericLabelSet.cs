/*
 * Fills labels, icons and toggle objects from any object by using reflection to look up public
 * properties or fields whose names match the dictionary keys.
 */
using System;
using LanraRen.Common.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
	public class GenericLabelSet : MonoBehaviour
	{	
		public GenericDictionary<string, TextMeshProUGUI> labels;
		public GenericDictionary<string, Image> icons;
		[FormerlySerializedAs("toggles")]
		public GenericDictionary<string, GameObject> boolToggles;
		public GenericDictionary<string, GameObject> presenceToggles;

		private Type type;

		private void Awake()
		{
		}

		public void Refresh(object item)
		{
			// item must be non-null; its runtime type is kept for the GetData lookups.
			type = item.GetType();

			foreach (var kvp in labels)
			{
				string id = kvp.Key;
				var data = GetData(id, item)?.ToString();
				kvp.Value.text = data;
			}
			
			foreach (var kvp in icons)
			{
				string id = kvp.Key;
				var data = GetData(id, item) as Sprite;
				kvp.Value.sprite = data;
			}
			
			foreach (var kvp in boolToggles)
			{
				string id = kvp.Key;
				// Members that are missing or not bool count as false and hide the object;
				// presenceToggles below are shown whenever the value is non-null.
				var data = GetData(id, item) as bool?;
				kvp.Value.gameObject.SetActive(data ?? false);
			}	
			
			foreach (var kvp in presenceToggles)
			{
				string id = kvp.Key;
				bool data = GetData(id, item) != null;
				kvp.Value.gameObject.SetActive(data);
			}
		}

		private object GetData(string id, object item)
		{
			// A property takes precedence over a field of the same name; a missing name yields
			// null, so a label gets null text and an icon gets no sprite.
			var property = type.GetProperty(id);
			var field = type.GetField(id);
			if (property != null)
				return property.GetValue(item, null);
			else if(field != null)
				return field.GetValue(item);
			return null;
		}
	}
}
