/*
 * Pre-level popup: OnEnable fills in the level number, stars and target icons from Level, and the
 * play button closes the popup and starts that level in UIGame. A rewarded-ad callback sets
 * _isReward, and when the game mode next raises OnGameInit, AddBuff turns up to five normal
 * candies into special ones. If no candy qualifies yet, it waits for OnSupplyCandies instead.
 * Level must be set before the object is enabled; otherwise OnEnable leaves the previous contents
 * in place.
 */
using Dorrimex.AD;
using Dorrimex.Analysis;
using Dorrimex.Data.Json;
using Dorrimex.UI;
using Dorrimex.Util;
using Game;
using System;
using System.Collections.Generic;
using UI;
using UI.UIComponents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UIMenuPlay : UIBehaviour<UIMenuPlay>
{
    public GameObject PlayBtn;
    public GameObject CloseBtn;
    public GameObject TargetPrefab;
    public GameObject TargetIngr;
    public GameObject TargetScore;
    public Text TargetScoreText;
    public GridLayoutGroup LayGroup;


    public GameObject[] StarNum;

    public Text LevelText;
    public Text TargetText;
    public Boosters Boosters;
    public Animation AnimationAdsBtn;
    [HideInInspector]
    public List<CollectTarget> TargetList;
    /// <summary>
    /// Set one frame after Start and, together with layoutRect, used only to size the grid cells to
    /// half of the container.
    /// </summary>
    private GridLayoutGroup layout;//孩子布局组件  
    private RectTransform layoutRect;//父物体组件上的RECT 
    public List<LevelTargetBase> targets;

    private bool _isReward;
    public LevelData Level { get; set; }

    GameStatus _gameStatus
    {
        get
        {
            if (GameModeBase.Ins == null)
            {
                return null;
            }

            return GameModeBase.Ins.Status;
        }
    }


    // Use this for initialization
    void Start()
    {
        // Back runs first so this popup closes before the game view is shown and the level starts.
        this.UIEventListener(PlayBtn).onClick = (go, data) =>
        {
            Back();
            UIGame.Ins.Show();
            UIGame.Ins.GameStart(Level);
        };

        this.UIEventListener(CloseBtn).onClick = (go, data) =>
        {
            Back();
        };

        // Stays subscribed until OnDestroy, so a reward earned here applies to the next game that
        // initialises.
        GameModeBase.OnGameInit += AddBuff;

        // Deferred to the end of the frame so the container has its final size; the cells form a
        // 2x2 grid, so a 300x200 container gives 150x100 cells.
        this.ExecuteEndOfFrame(() => {
            layout = TargetIngr.GetComponent<GridLayoutGroup>();//容器上的组件  
            layoutRect = TargetIngr.GetComponent<RectTransform>();
            var v2 = layoutRect.GetSize();
            layout.cellSize = new Vector2(v2.x / 2, v2.y / 2);
        });
    }

    void OnEnable()
    {
        // Without a Level nothing is refreshed.
        if (Level == null)
        {
            return;
        }
        else
        {
            // GeneralIndex is zero-based, so index 0 shows as "Level 1".
            LevelText.text = "Level " + ((Level.GeneralIndex) + 1);
            // StarNum needs at least three entries, one per star flag.
            StarNum[0].SetActive(Level.Star1);
            StarNum[1].SetActive(Level.Star2);
            StarNum[2].SetActive(Level.Star3);

            // The converted targets keep the order of Level.Targets, which ShowTarget relies on
            // when it reads score counts by index.
            targets = Level.Targets.ConvertAll(target => { return target.GetLevelTarget(); });
            ShowTarget();

            // The ad button animation plays only while a rewarded video is ready, and each ready
            // state is logged with the one-based level number.
            if (ADManager.Instance.IsRewardedVideoReady())
            {
                AnalysisManager.Instance.Event("RewardVideo",
                   "Type", "UIMenuPlay",
                   "Level", Level.GeneralIndex + 1,
                   "State", "Ready");
                AnimationAdsBtn.Play();
            }
            else
            {
                AnimationAdsBtn.Stop();
            }
        }
    }
    void OnDisable()
    {
        // Resets the booster animations to their first frame so they start fresh on the next
        // enable.
        Boosters.StopPlay();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameModeBase.OnGameInit -= AddBuff;
    }

    // Update is called once per frame
    void Update()
    {
      
    }



    /// <summary>
    /// Closes the current top panel, shows UIAdsPlay and marks the reward, so the next AddBuff call
    /// grants special candies.
    /// </summary>
    public void OnRewardCallBack()
    {
        UIController.Ins.Current.Back();
        UIAdsPlay.Ins.Show();
        _isReward = true;
    }

    public void AddBuff()
    {
        // Does nothing unless a reward was earned; the flag is cleared only after candies have
        // actually been changed.
        if (_isReward)
        {
            // Only normal candies that are not guide highlights qualify, and at most five random
            // ones are kept.
            var candyDatasAll = MatchCore.GetCandies(candy => candy.Type == MatchCandyType.Normal && !candy.IsGuideHighlightCandy);
            candyDatasAll = candyDatasAll.RandSort().First(5) as List<CandyData>;

            if (candyDatasAll.Count > 0)
            {
                Change(candyDatasAll);
                _isReward = false;
            }
            else
            {
                // Change is subscribed before Finish so the candies change before Finish
                // unsubscribes both and clears the flag.
                GameModeBase.OnSupplyCandies += Change;
                GameModeBase.OnSupplyCandies += Finish;
            }
        }

    }

    /// <summary>
    /// Keeps up to five random normal candies and gives each a type drawn without replacement from
    /// a pool of two striped, two wrapped and one color bomb, so five candies get exactly that mix
    /// and fewer candies get a random subset of it.
    /// </summary>
    public void Change(List<CandyData> supplyCandies)
    {
        var candyDatasAll = supplyCandies.FindAll(candy => candy.Type == MatchCandyType.Normal);
        candyDatasAll = candyDatasAll.RandSort().First(5) as List<CandyData>;
        List<MatchCandyType> types = new List<MatchCandyType>();
        types.Add(MatchCandyType.Striped);
        types.Add(MatchCandyType.Striped);
        types.Add(MatchCandyType.Wrapped1);
        types.Add(MatchCandyType.Wrapped1);
        types.Add(MatchCandyType.ColorBomb);

        candyDatasAll.ForEach(candy =>
        {
            // A random index into the remaining pool is removed through GetAndRemove, so each pool
            // entry is used once.
            var r = RandUtil.RandInt(0, types.Count);
            var type = types.GetAndRemove(r);
            switch (type)
            {
                case MatchCandyType.Striped:
                    candy.Type = MatchCandyType.Striped;
                    candy.Axis = RandUtil.RandInt(0, 100) > 50 ? MatchAxisType.Horizontal : MatchAxisType.Vertical;
                    break;
                case MatchCandyType.Wrapped1:
                    candy.Type = MatchCandyType.Wrapped1;
                    candy.Power = 1;
                    break;
                case MatchCandyType.ColorBomb:
                    candy.Type = MatchCandyType.ColorBomb;
                    candy.Value = -1;
                    break;
                default:
                    break;
            }
            // Redraws the candy so its new type shows on the board.
            candy.Item.SetRender();
        });
    }

    /// <summary>
    /// Runs after Change on the same OnSupplyCandies raise and removes both handlers, so the
    /// upgrade applies to a single supply only.
    /// </summary>
    public void Finish(List<CandyData> supplyCandies)
    {
        GameModeBase.OnSupplyCandies -= Change;
        GameModeBase.OnSupplyCandies -= Finish;
        _isReward = false;
    }

    /// <summary>
    /// Rebuilds the target grid: clears the old children and TargetList, shows the score box only
    /// when a Score target exists, and adds one icon with its required count for each candy or
    /// block collect target. Hidden-item targets add nothing.
    /// </summary>
    public void ShowTarget()
    {
        try
        {
            var v2 = TargetIngr.GetComponent<RectTransform>().GetSize();

            LayGroup.cellSize = new Vector2(v2.x / 2, v2.y / 2);

            if (targets == null)
            {
                return;
            }

            TargetIngr.transform.ClearChild();
            TargetList.Clear();

            TargetScore.SetActive(false);

            for (int i = 0; i < targets.Count; i++)
            {
                switch (targets[i].Type)
                {
                    case LevelTargetType.Score:
                        TargetScore.SetActive(true);
                        // Reads the count from Level.Targets at the same index, which holds
                        // because targets was built in that order.
                        TargetScoreText.text = Level.Targets[i].Count.ToString();

                        break;
                    case LevelTargetType.CollectCandyItem:
                        TargetIngr.SetActive(true);

                        Transform tt = GameObject.Instantiate(TargetPrefab, TargetIngr.transform).transform;

                        CollectTarget target = tt.GetOrAddComponent<CollectTarget>();

                        LevelTargetCollectCandyItem candyTarget = targets[i] as LevelTargetCollectCandyItem;
                        target.Target = candyTarget;

                        switch (candyTarget.CandyType)
                        {
                            case MatchCandyType.Normal:
                                // Normal, striped and wrapped candies index the colour sprite
                                // table by CandyValue; striped targets always show the horizontal
                                // stripe sprite.
                                target.Image.sprite = GameSetting.Sprite.Colorful[(int)candyTarget.CandyValue].Sprite;
                                break;
                            case MatchCandyType.Striped:
                                target.Image.sprite = GameSetting.Sprite.Colorful[(int)candyTarget.CandyValue].StripeH;
                                break;
                            case MatchCandyType.Wrapped1:
                                target.Image.sprite = GameSetting.Sprite.Colorful[(int)candyTarget.CandyValue].Wrapped1;
                                break;
                            case MatchCandyType.Wrapped2:
                                target.Image.sprite = GameSetting.Sprite.Colorful[(int)candyTarget.CandyValue].Wrapped2;
                                break;
                            case MatchCandyType.ColorBomb:
                                target.Image.sprite = GameSetting.Sprite.ColorBomb.Sprite;
                                break;
                            case MatchCandyType.DropItem:
                                // Drop item values start at 1, so value 1 maps to entry 0.
                                target.Image.sprite = GameSetting.Sprite.DropItem[(int)candyTarget.CandyValue - 1].Sprite;
                                break;
                            default:
                                break;
                        }

                        target.Count.text = candyTarget.Count.ToString();

                        TargetList.Add(target);

                        break;
                    case LevelTargetType.CollectBlockItem:
                        TargetIngr.SetActive(true);

                        Transform t1 = GameObject.Instantiate(TargetPrefab, TargetIngr.transform).transform;

                        CollectTarget target2 = t1.GetOrAddComponent<CollectTarget>();

                        var blockTarget = targets[i] as LevelTargetCollectBlockItem;
                        target2.Target = blockTarget;
                        target2.Image.sprite = GameSetting.Sprite.BlockDic[blockTarget.BlockType].Sprite;
                        target2.Count.text = blockTarget.Count.ToString();
                        TargetList.Add(target2);
                        break;

                    case LevelTargetType.CollectHiddenItem:
                        break;

                    default:
                        break;
                }
            }

            // The scale is 16:9 divided by the screen's height-to-width ratio: 1.0 at 1920x1080
            // portrait, and about 0.89 when the height is twice the width.
            float scaleVar = (1.7777778f / ((float)Screen.height / (float)Screen.width));
            for (int i = 0; i < TargetIngr.transform.childCount; i++)
            {
                TargetIngr.transform.GetChild(i).transform.localScale = new Vector3(scaleVar, scaleVar, 1);
            }
        }
        catch (Exception e)
        {
            // The exception is printed and then rethrown, so callers still receive it.
            Console.WriteLine(e);
            throw;
        }
    }



}
