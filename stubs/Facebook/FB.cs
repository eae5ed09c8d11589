// Stand-in for Facebook.Unity.FB: Init reports done at once and a link share is recorded and logged, nothing is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        /// <summary>Stand-in record: every link shared, as "url|title|description".</summary>
        public static readonly List<string> SharedLinks = new List<string>();

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "")
        {
            if (!IsInitialized)
            {
                Debug.LogError("[FB] ShareLink before FB.Init");
                return;
            }
            SharedLinks.Add(contentURL + "|" + contentTitle + "|" + contentDescription);
            Debug.Log("[FB] ShareLink " + contentURL + " " + contentTitle);
        }
    }
}
