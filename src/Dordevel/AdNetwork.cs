namespace Dordevel
{
    /// <summary>
    /// The ad networks that the wrappers' queues name.
    /// </summary>
    public enum AdNetwork
    {
        Mopub,
        DordevelAds,
        Admob
    }
}
