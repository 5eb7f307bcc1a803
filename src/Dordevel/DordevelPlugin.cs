/*
 * Runs as the scene-persistent entry point for ads, analytics and events, exposing them through
 * IDordevel. Awake reads the personalised-ads policy and calls PreInit, which keeps only the first
 * instance alive and, when InitAtAwake is set, runs Init; otherwise a caller must invoke Init
 * before ads or events work. Init makes sure a DordevelAds component exists, builds the
 * interstitial, rewarded and native wrappers, and starts Amplitude when a token is present. Update
 * then drives the rewarded callback queue and native updates each frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.IDChecker;

namespace Dordevel
{
	public class DordevelPlugin : MonoBehaviour, IDordevel
	{
		[SerializeField]
		private bool InitAtAwake = true;
		
		[Tooltip("Amplitude инитится по id, зашитому в приложение (не выкачивается с сервера по старту)")]
		[SerializeField]
		private bool InitAmplitude = true;
		
		[SerializeField]
		private float InterstitialMinimalDelay = 5f;

		/// <summary>
		/// Passed to the native wrapper as its minimum number of seconds between native shows.
		/// </summary>
		[SerializeField]
		private int NativeMinimalShowRate = 20;

		[HideInInspector]
		[SerializeField]
		private bool ShowDordevelAdsWithoutDelay = false;

		private readonly AnalyticsLoader _analytics = new AnalyticsLoader();
		private DordevelInterstitialWrapper _interstitial;
		private DordevelRewardedWrapper _rewarded;
		private DordevelNativeWrapper _native;
		private DordevelAds _dordevelAds;


		public bool IsInterstitialLoaded => _interstitial != null && _interstitial.IsLoaded;
		public bool IsRewardedVideoLoaded => _rewarded != null && _rewarded.IsLoaded;
		public bool IsRewardedVideoShowing => _rewarded != null && _rewarded.IsShowing;
		public bool CanShowPersonalizedAds { get; private set; }

		private bool _inited;
		private bool _preInited;
		/// <summary>
		/// Static so a second plugin in a later scene can find the first and destroy itself.
		/// </summary>
		private static DordevelPlugin _instance;
		private float _lastTimeInterstitialShown;

		public GameObject GetGameObject()
		{
			return gameObject;
		}

		private void Awake()
		{
			gameObject.name = "UnityDordevelSDKPlugin";
			CanShowPersonalizedAds = PolicyChecker.CanShowPersonalizedAds;
			Debug.Log("GDPR personalized allowed: " + CanShowPersonalizedAds);
			PreInit();
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			// Only regaining focus is forwarded, to the Mopub wrapper, which must be a
			// MopubNetwork or the cast throws.
			if (hasFocus)
			{
				((MopubNetwork)NetworksFactory.GetWrapperFor(AdNetwork.Mopub)).OnApplicationFocus();
			}
		}

		private void Update()
		{
			if (_rewarded != null)
			{
				_rewarded.OnUpdate();
			}

			if (_native != null)
			{
				_native.OnUpdate();
			}
		}

		/// <summary>
		/// Called in Awake : use PreInit, Init or nothing.
		/// </summary>
		private void PreInit()
		{
			// A duplicate destroys its own GameObject and returns before touching any flags, so
			// the surviving instance keeps its state.
			if (_instance == null)
			{
				_instance = this;
			}
			else if (_instance != this)
			{
				Destroy(gameObject);
				return;
			}
			
			if (_preInited)
			{
				return;
			}
			// Set before Init runs so that Init's own PreInit call returns here instead of
			// recursing.
			_preInited = true;
			DontDestroyOnLoad(gameObject);

			if (InitAtAwake)
			{
				Init();
			}
		}

		public void Init()
		{
			if (_inited)
			{
				return;
			}
			_dordevelAds = this.gameObject.GetComponent<DordevelAds>();
			if (_dordevelAds == null)
			{
				_dordevelAds = this.gameObject.AddComponent<DordevelAds>();
			}
			
			// When PreInit has already run this returns at once; otherwise it registers the
			// singleton and marks the object persistent.
			PreInit();
			InitAfterQueueLoaded();

			// Amplitude starts only when the token is non-empty, and only on the first Init, since
			// the _inited guard stops every later call before this point.
			if (InitAmplitude && !String.IsNullOrEmpty(DordevelIDChecker.GetTokenByType(TokenType.Amplitude)))
			{
				_analytics.InitAmplitude(DordevelIDChecker.GetTokenByType(TokenType.Amplitude));
			}
		}


		private void InitAfterQueueLoaded()
		{
			if (_inited)
			{
				return;
			}

			_interstitial = new DordevelInterstitialWrapper();
			_interstitial.Load();
			_rewarded = new DordevelRewardedWrapper();
			_rewarded.Load();
			_native = new DordevelNativeWrapper(NativeMinimalShowRate);

			// Set last, so both Init and this method return early on every later call.
			_inited = true;
		}

		public void DisableAds()
		{
			// Only interstitials are cut off; rewarded and native ads keep working.
			_interstitial = null;
		}

		#region UI
		private bool CheckInterstitialDelay()
		{
			// The timestamp starts at 0, so the first check passes. Example with the 5 s default:
			// a show at 12 s blocks calls up to 17 s and allows one at 17.5 s, since 12 < 12.5.
			if (_lastTimeInterstitialShown < 0.5f || _lastTimeInterstitialShown < Time.time - InterstitialMinimalDelay)
			{
				return true;
			}

			return false;
		}

		private void SetInterstitialShownTime()
		{
			_lastTimeInterstitialShown = Time.time;
		}

		/// <summary>
		/// Set delay variable in editor, recommended 5s, do not call if paid (use `DisableAds()`)
		/// </summary>
		public void ShowInterstitial()
		{
			if (!CheckInterstitialDelay())
			{
				return;
			}
			
			if (_interstitial != null &&_interstitial.IsLoaded)
			{
				_interstitial.Show();
				// The timestamp updates only after a show attempt, so a call with nothing loaded
				// does not restart the delay.
				SetInterstitialShownTime();
			}
		}
		

		public void ShowRewardedVideoAd(Action onComplete, Action onClose)
		{
			if (_rewarded != null && _rewarded.IsLoaded)
			{
				_rewarded.Show(onComplete, onClose);
			}
		}

		public Action ShowNativeOn(Image icon, Text label)
		{
			// Stays null when Init has not built the native wrapper or when no native ad could be
			// shown.
			Action action = null;
			if (_native != null)
			{
				action = _native.Show(icon, label);
			}

			return action;
		}
		
		#endregion

		public void SendEvent(string p1)
		{
			// _dordevelAds is assigned in Init, so these calls need Init to have run.
			_dordevelAds.SendEvent(p1);
		}

		public void SendEvent(string p1, string p2)
		{
			_dordevelAds.SendEvent(p1, p2);
		}

		public void SendEvent(string p1, string p2, string p3)
		{
			_dordevelAds.SendEvent(p1, p2, p3);
		}

		public void SendEvent(string p1, string p2, string p3, string p4)
		{
			_dordevelAds.SendEvent(p1, p2, p3, p4);
		}

		public void SendEvent(string p1, string p2, string p3, string p4, string p5)
		{
			_dordevelAds.SendEvent(p1, p2, p3, p4, p5);
		}

		public string GetUserIds()
		{
			return _dordevelAds.GetUserIds();
		}
		
		public void ExecuteWithDelay(float seconds, Action action)
		{
			if (action == null)
			{
				return;
			}
			// Runs as a coroutine on this object; WaitForSeconds counts scaled time, and the
			// action never runs if the object is destroyed or deactivated first.
			StartCoroutine(InternalExecute(seconds, action));
		}

		private IEnumerator InternalExecute(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			action.Invoke();
		}
	}
}
