using System.Collections.Generic;

namespace Dordevel.IDChecker
{
    /// <summary>
    /// The app's ids for analytics and ad units. The values are placeholders: the real ids are set
    /// per app.
    /// </summary>
    public static class DordevelIDChecker
    {
        private static readonly Dictionary<TokenType, string> tokens = new Dictionary<TokenType, string>
        {
            { TokenType.Amplitude, "amplitude-api-key-placeholder" },
            { TokenType.Mopub_interstitial, "mopub-interstitial-unit-placeholder" },
            { TokenType.Mopub_rewarded, "mopub-rewarded-unit-placeholder" }
        };

        /// <summary>
        /// Never null: an unknown type gives an empty id, which reads as a disabled network.
        /// </summary>
        public static string GetTokenByType(TokenType type)
        {
            return tokens.TryGetValue(type, out var token) ? token : string.Empty;
        }
    }
}
