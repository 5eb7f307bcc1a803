/*
 * Keeps a table of ad placement prices and reports the price of the most recently loaded
 * interstitial and rewarded placements. On Awake the first instance persists across scenes,
 * applies the price text cached in PlayerPrefs, then fetches fresh text from a server. A good
 * response is merged in and cached for the next launch. The load callbacks match the reported
 * placement string exactly against the table and fall back to a price of 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

public class MopubReceiver : MonoBehaviour
{
    private const string PrefsKey = "_lastLoadedPrices32525756rdfb33b43b";

    private static MopubReceiver instance;

    [Serializable]
    public class PlacementPrice
    {
        public string Placement;
        public float Price;
    }

    public string InterstitialString { get; private set; }

    public string RewardedString { get; private set; }

    /// <summary>
    /// Starts from the inspector-set entries; each parse keeps them and adds or updates entries,
    /// never removing any.
    /// </summary>
    public PlacementPrice[] Prices;

    public float InterstitialPrice { get; private set; }

    public float RewardedPrice { get; private set; }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Only the first instance survives; later copies are destroyed at once and start no
        // loading.
        if (instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        gameObject.name = "MopubReceiver";
        DontDestroyOnLoad(gameObject);

        InterstitialPrice = 0;
        RewardedPrice = 0;

        // The cached text is parsed first so lookups have prices before the request ends; false
        // keeps it from being saved again.
        ParseServerPrices(PlayerPrefs.GetString(PrefsKey, ""), false);
        StartCoroutine(LoadPlacementPrices());
    }

    public void OnInterstitialLoaded(string data)
    {
        Debug.Log("OnInterstitialLoaded: " + data);
        InterstitialString = data;

        // The first entry whose Placement equals data wins; with no match the price resets to 0
        // instead of keeping the previous one.
        foreach (PlacementPrice placementPrice in Prices)
        {
            if (placementPrice.Placement != null && placementPrice.Placement.Equals(data))
            {
                InterstitialPrice = placementPrice.Price;
                return;
            }
        }

        InterstitialPrice = 0;
    }

    public void OnRewardedLoaded(string data)
    {
        Debug.Log("OnRewardedLoaded: " + data);
        RewardedString = data;

        foreach (PlacementPrice placementPrice in Prices)
        {
            if (placementPrice.Placement != null && placementPrice.Placement.Equals(data))
            {
                RewardedPrice = placementPrice.Price;
                return;
            }
        }

        RewardedPrice = 0;
    }

    private IEnumerator LoadPlacementPrices()
    {
        const string store = "google_play";
        string url = $"http://db.placements.example/api/getPlacementsPrice/{Application.identifier}/{store}";
        WWW request = new WWW(url);
        yield return request;

        // A failed or empty response leaves the cached prices in place.
        if (string.IsNullOrEmpty(request.error) && !string.IsNullOrEmpty(request.text))
        {
            ParseServerPrices(request.text, true);
        }

        request.Dispose();
    }

    private void ParseServerPrices(string text, bool loadedFromServer)
    {
        // Entries are split by ';' and each is 'x|y|price', e.g. 'a|b|1.5' gives placement 'a|b'
        // at 1.5; entries with fewer than three parts or an unparsable price are skipped.
        string[] items = text.Trim().Split(';');
        List<PlacementPrice> prices = new List<PlacementPrice>();
        prices.AddRange(Prices);

        for (int i = 0; i < items.Length; i++)
        {
            string[] nameAndPrice = items[i].Trim().Split('|');
            if (nameAndPrice.Length >= 3)
            {
                float price = 0;

                // The invariant culture parses '1.5' the same way on devices whose locale uses a
                // comma as the decimal separator.
                if (float.TryParse(nameAndPrice[2], NumberStyles.Float, CultureInfo.InvariantCulture, out price))
                {
                    string placement = nameAndPrice[0] + "|" + nameAndPrice[1];
                    bool findPlacement = false;

                    foreach (PlacementPrice placementPrice in prices)
                    {
                        if (placementPrice.Placement != null && placementPrice.Placement.Equals(placement))
                        {
                            // Updates the existing object in place, so a placement repeated in the
                            // text ends with its last price.
                            placementPrice.Price = price;
                            findPlacement = true;
                            break;
                        }
                    }

                    if (!findPlacement)
                    {
                        prices.Add(new PlacementPrice()
                        {
                            Placement = placement,
                            Price = price
                        });
                    }
                }
            }
        }

        Prices = prices.ToArray();

        if (loadedFromServer)
        {
            PlayerPrefs.SetString(PrefsKey, text);
        }
    }
}
