/*
 * Decides once per install whether GDPR rules apply to the player, and stores that flag and the
 * player's tracking consent in PlayerPrefs. Before the first scene loads, Initialize either reuses
 * a stored applicability flag or starts a coroutine on a hidden object that survives scene loads.
 * That coroutine queries a web service and passes the result to HandleWebServiceResponse. Every
 * completion path writes IsGdprApplicable before setting IsInitialized, so callers should wait for
 * IsInitialized before reading the flag, because the getter throws until a value is stored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Scripting;
using System;

namespace Noodle.Gdpr
{
    public static class Gdpr
    {
        public static bool DebugMode = true;

        const string consentKey = "Gdpr.IsGdprConsentGiven";
        const string isApplicableKey = "Gdpr.IsGdprApplicable";

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// True once any consent answer, yes or no, has been stored; the answer itself does not
        /// matter here.
        /// </summary>
        public static bool DidPromptForGdprConsent { get { return PlayerPrefs.HasKey(consentKey); } }

        static GameObject coroutineRunner;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        [Preserve]
        static void Initialize()
        {
            // A stored flag means an earlier launch already settled applicability, so no request
            // is made and initialization finishes at once.
            if (PlayerPrefs.HasKey(isApplicableKey))
            {
                if (DebugMode)
                {
                    Debug.Log("[GDPR] Cached IsApplicable value = " + IsGdprApplicable);
                }

                IsInitialized = true;
                if (DebugMode)
                {
                    Debug.Log("[GDPR] Initialization complete");
                }
            }
            else
            {
                // Static code cannot start coroutines, so an empty CoroutineRunner object hosts
                // this one, and DontDestroyOnLoad keeps it alive while scenes load.
                coroutineRunner = new GameObject("GdprCoroutineRunner", typeof(CoroutineRunner));
                GameObject.DontDestroyOnLoad(coroutineRunner);
                coroutineRunner.GetComponent<CoroutineRunner>().StartCoroutine(UpdateApplicableStatusCoroutine());
            }
        }

        static IEnumerator UpdateApplicableStatusCoroutine()
        {
            if (DebugMode)
            {
                Debug.Log("[GDPR] Updating IsApplicable using isgdpr webservice...");
            }

            using (UnityWebRequest webRequest = UnityWebRequest.Get("https://news.publisher.example/isgdpr"))
            {
                // The timeout is in seconds, and a timed-out request takes the error path in
                // HandleWebServiceResponse.
                webRequest.timeout = 10;
                AsyncOperation operation = webRequest.Send();
                yield return new WaitUntil(() => operation.isDone);
                string error = webRequest.isError ? webRequest.error : null;
                HandleWebServiceResponse(error, webRequest.downloadHandler.text);
            }

            GameObject.Destroy(coroutineRunner);
        }

        static void HandleWebServiceResponse(string error, string response)
        {
            if (!string.IsNullOrEmpty(error))
            {
                Debug.LogError("[GDPR] isgdpr failed: " + error);

                // When the request fails, GDPR is assumed to apply. The value is also stored, so
                // later launches reuse it through the cached path in Initialize.
                IsGdprApplicable = true;
                IsInitialized = true;
                if (DebugMode)
                {
                    Debug.Log("[GDPR] Initialization completed with failure");
                }
                return;
            }

            try
            {
                if (DebugMode)
                {
                    Debug.Log("[GDPR] isgdpr responded [...]\r\n" + response);
                }

                // A body such as {"isgdpr":false} stores false, while malformed JSON throws and
                // the catch below stores true.
                var data = JsonUtility.FromJson<GdprResponse>(response);
                IsGdprApplicable = data.isgdpr;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                IsGdprApplicable = true;
            }
            finally
            {
                IsInitialized = true;
                if (DebugMode)
                {
                    Debug.Log("[GDPR] Initialization complete. IsApplicable = " + IsGdprApplicable);
                }
            }
        }

        public static bool IsGdprApplicable
        {
            get
            {
                // Throws until a value is stored, which is why IsConsentPromptRequired checks
                // IsInitialized first.
                if (!PlayerPrefs.HasKey(isApplicableKey))
                    throw new System.InvalidOperationException("[GDPR] Cannot check consent until after initalization is complete");
                return PlayerPrefs.GetInt(isApplicableKey, 0) != 0;
            }
            set
            {
                PlayerPrefs.SetInt(isApplicableKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public static bool IsTrackingAllowed
        {
            get
            {
                if (PlayerPrefs.HasKey(consentKey))
                {
                    return PlayerPrefs.GetInt(consentKey, 0) != 0;
                }

                // With no stored answer, tracking is allowed only where GDPR does not apply, and
                // this path throws before initialization.
                return !IsGdprApplicable; // allow tracking by default if GDPR is not applicable
            }
            set
            {
                PlayerPrefs.SetInt(consentKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public static bool IsConsentPromptRequired { get { return IsInitialized && IsGdprApplicable && !DidPromptForGdprConsent; } }

        public class GdprResponse
        {
            public bool isgdpr;
        }
    }
}
