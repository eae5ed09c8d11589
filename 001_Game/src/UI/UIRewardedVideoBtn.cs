/*
 * Drives a button that plays a rewarded video ad and, once the ad reports a completed view, adds
 * an item amount to saved data. The button's sprite and color follow ad readiness. OnEnable
 * redraws once and subscribes to ADManager events, OnDisable unsubscribes, and each load, result
 * or close event calls RefreshStatus again. A click either fires OnEnoughCallback when the player
 * already holds enough of ItemKey, or shows the ad. The ad's success callback picks the amount,
 * grants it through GetReward, logs analytics and then notifies listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Dorrimex.AD;
using System.Collections.Generic;
using Dorrimex.UI;
using Dorrimex.Data.Persistent;
using Game;
using Dorrimex.Analysis;
using UnityEngine.Events;
using System;
using UnityEngine.Serialization;
using Dorrimex.Inspector;
using Dorrimex.Util;

namespace UI
{
    /// <summary>
    /// RequireComponent guarantees an Image, so the GetComponent fallback in Awake and Reset always
    /// finds one.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class UIRewardedVideoBtn : MonoBehaviour
    {
        #region Property
        public Image TargetImage;
        public Sprite ImageEnable;
        public Sprite ImageDisable;

        public Color ColorEnable = Color.white;
        public Color ColorDisable = Color.white;

        /// <summary>
        /// Value grants RewardValue. Table draws the amount from RewardChanceValueTable by summing
        /// the x chances in list order until they reach a random roll, so the order of entries
        /// matters.
        /// </summary>
        public RewardType Type;

        /// <summary>
        /// x chance, y value
        /// </summary>
        [Reorderable]
        public List<Vector2> RewardChanceValueTable;

        /// <summary>
        /// Names the SaveData entry that both reward modes add to and that the enough-check reads.
        /// </summary>
        public string ItemKey = "Coin";
        public int RewardValue = 1;

        /// <summary>
        /// With IsEnoughCallback set, a click while the saved ItemKey count is at least NeedAmount
        /// invokes OnEnoughCallback instead of showing an ad.
        /// </summary>
        public int NeedAmount = 1;
        public bool IsEnoughCallback = false;
        [FormerlySerializedAs("OnEnoughCallback")]
        [SerializeField]
        public OnRewardedEvent OnEnoughCallback = new OnRewardedEvent();

        /// <summary>
        /// 不關廣告，只是表示這個廣告是否已經觀看完畢
        /// </summary>
        [FormerlySerializedAs("OnRewardedCallback")]
        [SerializeField]
        public OnRewardedEvent OnRewardedCallback = new OnRewardedEvent();

        /// <summary>
        /// Starts as an empty lambda so the success path can call it without a null check; it fires
        /// before OnRewardedCallback.
        /// </summary>
        public Action OnRewarded = () => { };
        #endregion

        #region Function
        /// <summary>
        /// Uses this object's Image when none was assigned, and routes clicks to OnClick through
        /// UIEventListener, replacing any onClick handler already set there.
        /// </summary>
        public void Awake()
        {
            if (TargetImage == null)
            {
                TargetImage = GetComponent<Image>();
            }

            UIEventListener.Get(gameObject).onClick = OnClick;
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, so the Image field
        /// is already filled in at edit time.
        /// </summary>
        public void Reset()
        {
            if (TargetImage == null)
            {
                TargetImage = GetComponent<Image>();
            }
        }

        public void OnEnable()
        {
            // Redraws first so the look is correct before any ad event arrives.
            RefreshStatus();

            ADManager.Instance.OnRewardVideoLoaded += OnRewardedVideoLoaded;
            ADManager.Instance.OnRewardVideo += OnRewardVideo;
            ADManager.Instance.OnRewardVideoOpen += OnRewardVideoOpen;
            // Closing the ad reuses the loaded handler, because both only need the readiness look
            // redrawn.
            ADManager.Instance.OnRewardVideoClosed += OnRewardedVideoLoaded;
        }

        public void OnDisable()
        {
            // The null check skips unsubscribing when ADManager.Instance no longer exists.
            if (ADManager.Instance != null)
            {
                ADManager.Instance.OnRewardVideoLoaded -= OnRewardedVideoLoaded;
                ADManager.Instance.OnRewardVideo -= OnRewardVideo;
                ADManager.Instance.OnRewardVideoOpen -= OnRewardVideoOpen;
                ADManager.Instance.OnRewardVideoClosed -= OnRewardedVideoLoaded;
            }
        }

        /// <summary>
        /// The result flag is ignored here; granting the reward happens in the callback passed to
        /// ShowRewardedVideo in OnClick.
        /// </summary>
        public void OnRewardVideo(bool ret)
        {
            RefreshStatus();
        }

        public void OnRewardVideoOpen()
        {
            // Level is reported 1-based, so GeneralIndex 0 logs 1. Outside a game mode the menu's
            // level is used, and nothing is logged when that is null.
            if (Game.GameModeBase.Ins == null)
            {
                if(UIMenuPlay.Ins.Level != null)
                    AnalysisManager.Instance.Event("RewardVideo", "Type", UIController.Ins.Current.UIName, "Level", UIMenuPlay.Ins.Level.GeneralIndex + 1, "State", "Open");
            }
            else
            {
                AnalysisManager.Instance.Event("RewardVideo", "Type", UIController.Ins.Current.UIName, "Level", Game.GameModeBase.Ins.Level.GeneralIndex + 1, "State", "Open");
            }
        }

        public void OnRewardedVideoLoaded()
        {
            RefreshStatus();
        }

        /// <summary>
        /// Readiness picks both sprite and color, so the disabled look can be a sprite swap, a
        /// tint, or both.
        /// </summary>
        public void RefreshStatus()
        {
            bool ret = ADManager.Instance.IsRewardedVideoReady();

            TargetImage.sprite = ret ? ImageEnable : ImageDisable;
            TargetImage.color = ret ? ColorEnable : ColorDisable;
        }

        public void OnClick(GameObject go, PointerEventData data)
        {
            // Checked before ad readiness, so a player who holds enough is served even when no ad
            // is loaded.
            if (IsEnoughCallback)
            {
                int amount = SaveData.Get(ItemKey, 0);
                if (amount >= NeedAmount)
                {
                    OnEnoughCallback.Invoke();
                    RefreshStatus();

                    return;
                }
            }

            var ret = ADManager.Instance.IsRewardedVideoReady();

            // When no ad is ready, the click only redraws the button, which corrects an enabled
            // look that is out of date.
            if (!ret)
            {
                RefreshStatus();

                return;
            }

            if (Game.GameModeBase.Ins == null)
            {
                if (UIMenuPlay.Ins.Level != null)
                    AnalysisManager.Instance.Event("RewardVideo", "Type", UIController.Ins.Current.UIName, "Level", UIMenuPlay.Ins.Level.GeneralIndex + 1, "State", "Show");
            }
            else
            {
                AnalysisManager.Instance.Event("RewardVideo", "Type", UIController.Ins.Current.UIName, "Level", Game.GameModeBase.Ins.Level.GeneralIndex + 1, "State", "Show");
            }

            // The callback does nothing when rewarded is false, so a skipped or failed ad grants
            // nothing and sends no Success event.
            ADManager.Instance.ShowRewardedVideo((bool rewarded) =>
            {
                if (rewarded)
                {
                    switch (Type)
                    {
                        case RewardType.Value:
                            GetReward(ItemKey, RewardValue);
                            break;
                        case RewardType.Table:
                            //取得這個
                            int chance = 0;
                            // Example: with the table (30,1),(70,5) and a roll of 45, the loop
                            // reaches a total of 30 at index 0, which is still below 45, then 100
                            // at index 1, so 5 is granted. A roll of 30 stops at index 0 and
                            // grants 1.
                            int chanceResult = RandUtil.RandInt(0, 100);

                            // Starts at -1 because the do-while increments before reading, so the
                            // first pass examines entry 0.
                            int selected = -1;
                            int v = 0;

                            do
                            {
                                selected++;
                                v = (int)(RewardChanceValueTable[selected].x);
                                chance += v;
                            }
                            while (chance < chanceResult);

                            int value = (int)(RewardChanceValueTable[selected].y);
                            GetReward(ItemKey, value);
                            break;
                    }

                    // Same level lookup as the Open and Show events, now logged with State Success
                    // after the item has been granted.
                    if (Game.GameModeBase.Ins == null)
                    {
                        if (UIMenuPlay.Ins.Level != null)
                            AnalysisManager.Instance.Event("RewardVideo", "Type", UIController.Ins.Current.UIName, "Level", UIMenuPlay.Ins.Level.GeneralIndex + 1, "State", "Success");
                    }
                    else
                    {
                        AnalysisManager.Instance.Event("RewardVideo", "Type", UIController.Ins.Current.UIName, "Level", Game.GameModeBase.Ins.Level.GeneralIndex + 1, "State", "Success");
                    }

                    // Listeners run only after the saved value is updated, and the button is
                    // redrawn last because the shown ad has been used up.
                    OnRewarded();
                    OnRewardedCallback.Invoke();
                    RefreshStatus();
                }
            });
        }

        /// <summary>
        /// Logs the grant, then adds rewardValue to the saved count, treating a missing key as 0.
        /// When PlayerData exists, it passes the new total to the callback that SaveParam returns
        /// for the key, so that data in memory matches the save.
        /// </summary>
        public void GetReward(string itemKey, int rewardValue)
        {
            AnalysisManager.Instance.Event(itemKey, "GetFromAD", PlayerData.Ins != null ? PlayerData.Ins.AnalysisUserID : null, rewardValue);

            int lastValue = SaveData.Get(itemKey, 0);
            int newValue = lastValue + rewardValue;

            SaveData.Set(itemKey, lastValue + rewardValue);

            if (PlayerData.Ins != null)
            {
                SaveParam<int>.GetCallback(itemKey)(newValue);
            }
        }
        #endregion

        #region Inner Type
        /// <summary>
        /// Chooses between the fixed RewardValue and a draw from the chance table.
        /// </summary>
        public enum RewardType
        {
            Value,
            Table,
        }

        /// <summary>
        /// A concrete serializable subclass of UnityEvent, so Unity can show and save its listener
        /// list in the inspector.
        /// </summary>
        [Serializable]
        public class OnRewardedEvent : UnityEvent { }

        #endregion
    }
}
