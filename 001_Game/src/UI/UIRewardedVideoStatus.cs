/*
 * Shows whether a rewarded video ad is ready by swapping an Image's sprite and color, without
 * handling clicks. It redraws when enabled and again on each ad-loaded event. It subscribes in
 * OnEnable and unsubscribes in OnDisable, so it only listens while active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Dorrimex.AD;
using Dorrimex.UI;
using Dorrimex.Data.Persistent;

namespace UI
{
    public class UIRewardedVideoStatus : MonoBehaviour
    {
        #region Property
        public Image TargetImage;
        public Sprite ImageEnable;
        public Sprite ImageDisable;

        public Color ColorEnable = Color.white;
        public Color ColorDisable = Color.white;
        #endregion

        #region Function
        public void Awake()
        {
            if (TargetImage == null)
            {
                TargetImage = GetComponent<Image>();
            }
        }

        public void Reset()
        {
            if (TargetImage == null)
            {
                TargetImage = GetComponent<Image>();
            }
        }

        public void OnEnable()
        {
            RefreshStatus();

            // Unlike the button, it does not listen for close or result events, so it changes only
            // when enabled and when an ad loads.
            ADManager.Instance.OnRewardVideoLoaded += OnRewardedVideoLoaded;
        }

        public void OnDisable()
        {
            ADManager.Instance.OnRewardVideoLoaded -= OnRewardedVideoLoaded;
        }

        public void OnRewardedVideoLoaded()
        {
            RefreshStatus();
        }

        public void RefreshStatus()
        {
            bool ret = ADManager.Instance.IsRewardedVideoReady();

            TargetImage.sprite = ret ? ImageEnable : ImageDisable;
            TargetImage.color = ret ? ColorEnable : ColorDisable;
        }
        #endregion
    }
}
