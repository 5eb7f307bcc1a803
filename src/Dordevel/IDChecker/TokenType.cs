/*
 * Keys of DordevelIDChecker's id table: one for analytics, two for ad units.
 */
namespace Dordevel.IDChecker
{
    public enum TokenType
    {
        Amplitude,
        Mopub_interstitial,
        Mopub_rewarded
    }
}
