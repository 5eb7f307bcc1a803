using UnityEngine;

namespace Dordevel
{
	public class DordevelLocator
	{
		private static DordevelPlugin _instance;

		/// <summary>
		/// Reuses a DordevelPlugin already in the scene; otherwise creates one together with a
		/// DordevelAds component.
		/// </summary>
		public static IDordevel getPlugin()
		{
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType<DordevelPlugin>();
			}

			if (_instance == null)
			{
				var go = new GameObject("DordevelPlugin");
				go.AddComponent<DordevelAds>();
				_instance = go.AddComponent<DordevelPlugin>();
			}

			return _instance;
		}
		
	}
}
