/*
 * Initialises the Amplitude SDK once per distinct token, applying opt-out from the plugin's
 * personalised-ads flag before init.
 */
using UnityEngine;

namespace Dordevel
{
    public class AnalyticsLoader
    {
        string amplitudeId;

        public void InitAmplitude(string amplitudeId)
        {
            // On the first call the stored id is null, so Equals is false and init runs.
            if (!amplitudeId.Equals(this.amplitudeId))
            {
                this.amplitudeId = amplitudeId;
                Amplitude.Instance.setOptOut(!DordevelLocator.getPlugin().CanShowPersonalizedAds);
                Amplitude.Instance.logging = false;
                Amplitude.Instance.init(amplitudeId);
                Debug.Log("Init amplitude " + amplitudeId + ", set optOut=" + !DordevelLocator.getPlugin().CanShowPersonalizedAds);
            }
        }
    }
}
