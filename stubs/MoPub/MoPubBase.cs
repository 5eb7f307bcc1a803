// Stand-in for the MoPub Unity SDK (an ad service, not rebuilt): the SDK configuration types that
// PolicyChecker builds. See README.md.

public class MoPubBase
{
    public class SdkConfiguration
    {
        public string AdUnitId;
        public MediatedNetwork[] MediatedNetworks;
    }

    public class MediatedNetwork
    {
    }

    public static class SupportedNetwork
    {
        public class AdMob : MediatedNetwork { }
        public class Unity : MediatedNetwork { }
        public class AppLovin : MediatedNetwork { }
        public class Facebook : MediatedNetwork { }
        public class IronSource : MediatedNetwork { }
    }
}
