/*
 * Fetches text for a WWW request by running a coroutine on a temporary GameObject, then passes the
 * body or an error to the caller's callbacks. Each call creates its own GameObject, which survives
 * scene loads and destroys itself once the request ends.
 */
using System.Collections;
using System;
using UnityEngine;

namespace MIVEFEN.Rater.Controller
{
	public class DownloadManager : MonoBehaviour
	{
		private static string Tag = "[DownloadManager] ";

		public static void GetText(WWW request, Action<string> onSuccess, Action<string> onFailure)
		{
			// With no network, the failure callback runs synchronously and no GameObject is
			// created.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				onFailure("No internet");
				return;
			}

			GameObject dlGo = new GameObject("DownloadManagerInstance");
			GameObject.DontDestroyOnLoad(dlGo);

			DownloadManager dm = dlGo.AddComponent<DownloadManager>();
			dm.StartCoroutine(dm.GetTextFromUrl(request, onSuccess, onFailure));
		}

		private IEnumerator GetTextFromUrl(WWW request, Action<string> onSuccess, Action<string> onFailure)
		{
			float length = request.url.Length;

			float lastProgress = 0;

			// Polls once per frame, and an error seen while loading ends the request early.
			while (!request.isDone)
			{
				if (!string.IsNullOrEmpty(request.error))
				{
					Error(request.error);
					onFailure(request.error);
					Destroy(gameObject);
					yield break;
				}

				if (System.Math.Abs(request.progress - lastProgress) > 0.05f)
				{
					lastProgress = request.progress;
				}

				yield return new WaitForEndOfFrame();
			}

			// An error can also show up only once the request is done, so it is checked again
			// before success is reported.
			if (!string.IsNullOrEmpty(request.error))
			{
				Error(request.error);
				onFailure(request.error);
				Destroy(gameObject);

				yield break;
			}

			onSuccess(request.text);
			Destroy(gameObject);
		}

		private void Error(string msg)
		{
		}
	}
}
