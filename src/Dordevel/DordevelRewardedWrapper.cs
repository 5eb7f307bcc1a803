/*
 * Shows rewarded video through the networks in its queue, which here holds only Mopub, and hands
 * the network's complete and close notifications back to the caller on the frame loop. The network
 * invokes OnComplete and OnClose, which push the caller's actions into a locked queue; OnUpdate,
 * called each frame, drains and runs them. IsShowing blocks a second Show until a callback arrives
 * or ten unscaled seconds pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
	public class DordevelRewardedWrapper
	{
		/// <summary>
		/// Replaced on every accepted Show, so a late network callback runs the actions of the most
		/// recent Show.
		/// </summary>
		private Action onComplete;
		private Action onClose;
		private readonly Dictionary<AdNetwork, NetworkSingleton> networkWrappers = new Dictionary<AdNetwork, NetworkSingleton>();
		private readonly AdNetwork[] networksQueue;

		private bool isShowing;
		private float lastTimeVideoStarted;

		public bool IsShowing
		{
			get => isShowing;
			private set
			{
				isShowing = value;
				if (value)
				{
					// Unscaled time keeps the ten-second timeout in OnUpdate running while
					// Time.timeScale is 0.
					lastTimeVideoStarted = Time.unscaledTime;
				}
			}
		}

		public bool IsLoaded
		{
			get
			{
				bool result = false;
				foreach (var wrapperPair in networkWrappers)
				{
					result |= wrapperPair.Value.GetRewarded().IsRewardedReady();
					if (result) return true;
				}

				return result;
			}
		}

		private readonly Queue<Action> callbacks = new Queue<Action>();

		public DordevelRewardedWrapper()
		{
			var networksToInit = new AdNetwork[] {AdNetwork.Mopub};
			for (int i = 0; i < networksToInit.Length; ++i)
			{
				if (!networkWrappers.ContainsKey(networksToInit[i]))
				{
					var netWrapper = NetworksFactory.GetWrapperFor(networksToInit[i]);
					netWrapper.GetRewarded().OnInitRewarded(OnComplete, OnClose);
					networkWrappers.Add(networksToInit[i], netWrapper);
				}
			}

			this.networksQueue = networksToInit;
		}

		public void Load()
		{
			foreach (var wrapperPair in networkWrappers)
			{
				wrapperPair.Value.GetRewarded().OnBeginLoadRewarded();
			}
		}

		public void Show(Action onComplete, Action onClose)
		{
			if (IsShowing)
			{
				Debug.Log("Already showing!");
				return;
			}
			
			// Stored before any network is tried; when none is ready IsShowing stays false and the
			// next Show overwrites them.
			this.onComplete = onComplete;
			this.onClose = onClose;
			
			for (int i = 0; i < networksQueue.Length; ++i)
			{
				if (TryShowNetwork(networksQueue[i]))
				{
					IsShowing = true;
					break;
				}
			}
		}

		private bool TryShowNetwork(AdNetwork network)
		{
			foreach (var wrapperPair in networkWrappers)
			{
				if (wrapperPair.Key == network)
				{
					if (wrapperPair.Value.GetRewarded().IsRewardedReady())
					{
						Debug.Log("Show " + network + " rewarded");
						wrapperPair.Value.GetRewarded().ShowRewarded();
						return true;
					}
					return false;
				}
			}

			return false;
		}

		private void OnClose()
		{
			if (onClose != null)
			{
				TryEnqueueCallback(onClose);
			}
		}

		private void OnComplete()
		{
			if (onComplete != null)
			{
				TryEnqueueCallback(onComplete);
			}
		}

		private void TryEnqueueCallback(Action action)
		{
			bool written = false;
			// Retries until the locked block completes, discarding any exception; each network
			// callback also clears IsShowing.
			while (!written)
			{
				try
				{
					lock (callbacks)
					{
						if (action != null)
						{
							callbacks.Enqueue(action);
						}

						written = true;
						IsShowing = false;
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Executes once every frame
		/// </summary>
		public void OnUpdate()
		{
			// Example: a video started at unscaled 30 s counts as finished after 40 s even with no
			// callback, letting Show run again.
			if (IsShowing && Time.unscaledTime > lastTimeVideoStarted + 10)
			{
				IsShowing = false;
			}

			try
			{
				lock (callbacks)
				{
					if (callbacks.Count > 0)
					{
						while (callbacks.Count > 0)
						{
							var action = callbacks.Dequeue();
							if (action != null)
							{
								try
								{
									// Each action has its own try, so a failing callback is logged
									// and the rest of the queue still runs.
									action.Invoke();
								}
								catch (Exception exc)
								{
									Debug.LogError("Exception in callback: " + exc.Message + Environment.NewLine + exc.StackTrace);
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
