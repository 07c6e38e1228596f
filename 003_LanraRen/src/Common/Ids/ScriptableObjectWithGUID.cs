/*
 * ScriptableObject base that stores a serialized id and refreshes it through TryGetAssetGUID
 * whenever the editor validates the asset.
 */
using UnityEngine;

namespace LanraRen.Common.Ids
{
	public abstract class ScriptableObjectWithGUID : ScriptableObject
	{
		[SerializeField] private string _id;

		public string Id => _id;

		protected virtual void OnValidate()
		{
			UpdateGUID();
		}

		protected void UpdateGUID()
		{
			this.TryGetAssetGUID(ref _id);
		}
	}
}
