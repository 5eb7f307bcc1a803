/*
 * Lazily creates and caches one wrapper per ad network, returning the cached instance on later
 * calls; any network value other than the two handled ones maps to the shared do-nothing dummy.
 */
using UnityEngine.UI;

namespace Dordevel
{
    public static class NetworksFactory
    {
        private static DummyNetwork instanceDummyNetwork;
        private static DordevelNetwork instanceDordevelAds;
        private static MopubNetwork instanceMopubNetwork;

        public static NetworkSingleton GetWrapperFor(AdNetwork network)
		{

			switch (network)
			{
                case AdNetwork.DordevelAds:
					return instanceDordevelAds ?? (instanceDordevelAds = new DordevelNetwork());
                case AdNetwork.Mopub:
					return instanceMopubNetwork ?? (instanceMopubNetwork = new MopubNetwork());
				default:
					return GetDummy();
			}
		}

       public static NetworkSingleton GetDummy()
        {
            // Created on first request and reused; NetworkSingleton also falls back to it.
            return instanceDummyNetwork ?? (instanceDummyNetwork = new DummyNetwork());
        }
    }
}
