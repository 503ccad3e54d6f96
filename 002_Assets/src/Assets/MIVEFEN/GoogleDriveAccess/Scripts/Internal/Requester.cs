/*
 * Runs a request built by an AuthorizedRequest subtype as a coroutine on the singleton's object.
 * It reports progress each frame until done, then passes either the error to onFailure or, after a
 * final progress of 1, the response text to onSuccess.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess.Internal
{
    public class Requester : MonoSingleton<Requester>
    {
        public void StartRequest<T>(string url, Action<string> onSuccess, Action<string> onFailure, Action<float> onProgress) where T : AuthorizedRequest, new()
        {
            StartCoroutine(Request(new T().Send(url), onSuccess, onFailure, onProgress));
        }

        private IEnumerator Request(WWW www, Action<string> onSuccess, Action<string> onFailure, Action<float> onProgress)
        {
            if (AuthManager.Instance.logLevel == AuthManager.LogLevel.Verbose)
            {
                Debug.Log("[Requester] " + www.url);
            }
            while (!www.isDone)
            {
                // All three callbacks are called without null checks, so each must be supplied.
                onProgress(www.progress);
                yield return null;
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("[Requester] " + www.url + ": " + www.error);
                onFailure(www.error);
                yield break;
            }
            onProgress(1f);
            onSuccess(www.text);
        }
    }
}
