/*
 * Runs URL downloads as coroutines on one Downloader object that is created on first use. When a
 * request finishes without error it raises OnNetworkReady, and in every case it then hands the
 * finished WWW to the caller's callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.SimpleLocalization
{
    [ExecuteInEditMode]
    public class Downloader : MonoBehaviour
    {
        private static Downloader _instance;
        public static event Action OnNetworkReady = () => { };

        public static Downloader Instance
        {
            // Creates a GameObject named Downloader carrying this component on first access, since
            // coroutines need a live MonoBehaviour to run on.
            get { return _instance ?? (_instance = new GameObject("Downloader").AddComponent<Downloader>()); }
        }

        public void OnDestroy()
        {
            // Cleared so the next Instance access builds a fresh object instead of returning a
            // destroyed one.
            _instance = null;
        }

        public static void Download(string url, Action<WWW> callback)
        {
            Instance.StartCoroutine(Coroutine(url, callback));
        }

        private static IEnumerator Coroutine(string url, Action<WWW> callback)
        {
            var www = new WWW(url);

            yield return www;

            if(www.error == null)
            {
                OnNetworkReady();
            }

            callback(www);
        }

        private static string CleanupText(string text)
        {
            return text
                .Replace("\n", " ")
                .Replace("\t", null);
        }
    }
}
