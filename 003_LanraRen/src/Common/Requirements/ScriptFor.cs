/*
 * Base component whose Awake resolves a Target of type T, from the inspector field or from this
 * object or its parents, then calls the subclass's OnInit.
 */
using UnityEngine;

namespace LanraRen.Common.Requirements
{
	public abstract class ScriptFor<T> : MonoBehaviour
	{
		public ProviderType provider;
		public T inspectorRef;

		protected abstract void OnInit();

		public T Target { get; protected set; }

		void Awake()
		{
			if(provider == ProviderType.ByInspector)
				Init(inspectorRef);
			else if(provider == ProviderType.FromParent)
				Init(GetComponentInParent<T>());
		}

		/// <summary>
		/// Public so other code can supply Target; Target is set before OnInit runs.
		/// </summary>
		public void Init(T target)
		{
			Target = target;
			OnInit();
		}

		private bool IsByInspector => provider == ProviderType.ByInspector;
	}
}
