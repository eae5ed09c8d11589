/*
 * Drives the in-game status bar: level number, remaining steps, score, star progress slider and
 * the icons of the level's goals. ShowLevelStart and ShowTarget build the display for a level, on
 * Start and again on each GameStart event. FreshTarget then updates counts, check marks, the
 * low-step warning, stars and the slider from the live GameStatus. TargetList holds one
 * CollectTarget per collect goal; ShowTarget builds it and FreshTarget reads it. The Level and
 * _gameStatus shortcuts read the current game mode and give null when there is none.
 */
using System;
using System.Collections.Generic;
using Dorrimex;
using Dorrimex.Analysis;
using Dorrimex.Sound;
using Dorrimex.UI;
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using Game;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIGameStatus : MonoBehaviour
{
    public GameObject TargetPrefab;
    public GameObject TargetIngr;
    public GameObject ScoreCheck;
    public GameObject TargetScore;
    public Text TargetScoreText;
    public GridLayoutGroup LayGroup;

    /// <summary>
    /// Filled only by ShowTarget, one entry per goal that gets an icon. Score and hidden-item goals
    /// add nothing, so its indexes don't match the goal list.
    /// </summary>
    [HideInInspector] public List<CollectTarget> TargetList;

    public Text LevelText;
    public Text LimitText;
    public TweenRotation LimitRotation;
    public Text ScoreText;
    public RectTransform Star;
    public RectTransform Star2Rect;
    public RectTransform star1Box;
    public RectTransform star2Box;
    public RectTransform star3Box;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    public Slider Slider;
    public GameObject PauseBtn;
    public GameObject EffectStarBar;
    private RectTransform sliderRect;
    /// <summary>
    /// Lets the five-steps-left alert sound only once per enable; OnEnable sets it back to true.
    /// </summary>
    private bool isFirstPlay = true;
    public AnimationCurve StarCurve;
    /// <summary>
    /// The widths of Star and Star2Rect are cached in Start and LevelDataSet. ShowLevelStart places
    /// the star markers along the first width.
    /// </summary>
    private float _widthStar;
    private float _widthStar2;

    /// <summary>
    /// Shortcut to the game mode's level data. It is null with no game mode, so code that
    /// dereferences it needs a running mode.
    /// </summary>
    LevelData Level
    {
        get
        {
            if (GameModeBase.Ins == null)
            {
                return null;
            }

            return GameModeBase.Ins.Level;
        }
    }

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


    void Awake()
    {
        UIEventListener.Get(PauseBtn).onClick = (go, data) =>
        {
            // Clicks outside the Gaming phase are ignored, so the pause menu opens only during
            // play.
            if (GameModeBase.Ins.GamePhase != GamePhase.Gaming)
            {
                return;
            }

            GameModeBase.Ins.GamePause();
            SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_Button);
            UIGamePause.Ins.Show();
        };
    }

    // Use this for initialization
    void Start()
    {
        // Widths are read before ShowLevelStart, which needs _widthStar to place the star markers.
        _widthStar = Star.rect.width;
        _widthStar2 = Star2Rect.rect.width;
        sliderRect = Slider.gameObject.GetComponent<RectTransform>();
        ShowLevelStart();
        ShowTarget();
        // It subscribes to UIGameFailed rather than UIGameRealFailed; OnDestroy removes it.
        UIGameFailed.OnGameAddExtra += FreshTarget;
    }

    void OnDestroy()
    {
        UIGameFailed.OnGameAddExtra -= FreshTarget;
    }

    private void OnEnable()
    {
        isFirstPlay = true;
        // The cell size is set at end of frame, once layout has sized TargetIngr. Half its width
        // and half its height give a two-by-two grid; for example, 300 by 200 gives cells of 150
        // by 100.
        this.ExecuteEndOfFrame(() =>
        {
            var lay = TargetIngr.GetComponent<GridLayoutGroup>();
            var rect = TargetIngr.GetComponent<RectTransform>();
            var size = rect.GetSize();
            lay.cellSize = new Vector2(size.x / 2, size.y / 2);
        });
        // Added on every enable and removed on every disable, so only an enabled status bar
        // rebuilds on GameStart.
        GameClient.Client.Event.AddListener(GameClient.EventEnum.GameStart, LevelDataSet);
    }

    private void OnDisable()
    {
        // Removal is skipped once GameClient.Client.Ins is null.
        if (GameClient.Client.Ins != null)
        {
            GameClient.Client.Event.RemoveListener(GameClient.EventEnum.GameStart, LevelDataSet);
        }

        // Clearing on disable means the next level never starts with the old level's goal icons.
        ShowTargetClear();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void LevelDataSet(GameClient.EventEnum eventType, params object[] args)
    {
        // args[0] must be the started LevelData. The widths are re-read before the rebuild so the
        // star markers use the current layout.
        var level = (LevelData)args[0];
        _widthStar = Star.rect.width;
        _widthStar2 = Star2Rect.rect.width;
        ShowLevelStart();
        ShowTarget();
        // Starting a level takes its GeneralIndex off PlayerData.InsertList when it is listed.
        if (PlayerData.Ins.InsertList.Contains(level.GeneralIndex))
        {
            PlayerData.Ins.InsertList.Remove(level.GeneralIndex);
        }
    }

    /// <summary>
    /// Empties the goal icons and the list that holds them, so the next level starts with only its
    /// own icons.
    /// </summary>
    private void ShowTargetClear()
    {
        TargetIngr.transform.ClearChild();
        TargetList.Clear();
        TargetScore.SetActive(false);
        LimitText.text = string.Empty;
    }

    public void ShowTarget()
    {
        var rect = TargetIngr.GetComponent<RectTransform>();
        var size = rect.GetSize();
        // Same two-by-two sizing as OnEnable, applied at once instead of at end of frame.
        LayGroup.cellSize = new Vector2(size.x / 2, size.y / 2);


        var targets = _gameStatus.Target;

        // With no goal list it returns before clearing, so any icons already shown stay.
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
                // A score goal has no icon. It shows the TargetScore panel with the required score
                // from Level.Targets at the same index, which relies on the status and level goal
                // lists lining up.
                case LevelTargetType.Score:
                    if (ScoreCheck.activeSelf)
                    {
                        ScoreCheck.SetActive(false);
                    }

                    if (!TargetScore.activeSelf)
                    {
                        TargetScore.SetActive(true);
                    }

                    TargetScoreText.text = Level.Targets[i].Count.ToString();

                    break;
                case LevelTargetType.CollectCandyItem:
                    TargetIngr.SetActive(true);

                    var go = GameObject.Instantiate(TargetPrefab, TargetIngr.transform).transform;
                    var target = go.GetOrAddComponent<CollectTarget>();
                    var targetData = targets[i] as LevelTargetCollectCandyItem;

                    target.Target = targetData;
                    // The sprite depends on candy type. Colour types index Colorful by CandyValue,
                    // and striped uses the horizontal stripe sprite. Colour bomb ignores the
                    // value. DropItem and PortableMultilayerBlocker subtract one, so value 1 takes
                    // entry 0. Other types keep the prefab's sprite.
                    switch (targetData.CandyType)
                    {
                        case MatchCandyType.Normal:
                            target.Image.sprite = GameSetting.Sprite.Colorful[(int)targetData.CandyValue].Sprite;
                            break;
                        case MatchCandyType.Striped:
                            target.Image.sprite = GameSetting.Sprite.Colorful[(int)targetData.CandyValue].StripeH;
                            break;
                        case MatchCandyType.Wrapped1:
                            target.Image.sprite = GameSetting.Sprite.Colorful[(int)targetData.CandyValue].Wrapped1;
                            break;
                        case MatchCandyType.Wrapped2:
                            target.Image.sprite = GameSetting.Sprite.Colorful[(int)targetData.CandyValue].Wrapped2;
                            break;
                        case MatchCandyType.ColorBomb:
                            target.Image.sprite = GameSetting.Sprite.ColorBomb.Sprite;
                            break;
                        case MatchCandyType.DropItem:
                            target.Image.sprite =
                                GameSetting.Sprite.DropItem[(int)targetData.CandyValue - 1].Sprite;
                            break;

                        case MatchCandyType.PortableMultilayerBlocker:
                            target.Image.sprite =
                                GameSetting.Sprite.PortableMultilayerBlocker[(int)targetData.CandyValue - 1].Sprite;
                            break;
                    }


                    // The count starts at the full amount required; FreshTarget later turns it
                    // into the amount remaining.
                    target.Count.text = targetData.Count.ToString();
                    TargetList.Add(target);

                    break;
                case LevelTargetType.CollectBlockItem:
                    TargetIngr.SetActive(true);

                    var go1 = GameObject.Instantiate(TargetPrefab, TargetIngr.transform).transform;
                    var target1 = go1.GetOrAddComponent<CollectTarget>();
                    var targetData1 = targets[i] as LevelTargetCollectBlockItem;

                    target1.Target = targetData1;
                    target1.Image.sprite = GameSetting.Sprite.BlockDic[targetData1.BlockType].Sprite;
                    target1.Count.text = targetData1.Count.ToString();
                    TargetList.Add(target1);

                    break;

                // Hidden-item goals get no icon and no TargetList entry.
                case LevelTargetType.CollectHiddenItem:

                    break;

                case LevelTargetType.CollectSpecialPair:
                    TargetIngr.SetActive(true);

                    var go3 = GameObject.Instantiate(TargetPrefab, TargetIngr.transform).transform;
                    var target3 = go3.GetOrAddComponent<CollectTarget>();

                    var targetData3 = targets[i] as LevelTargetCollectSpecialPair;
                    target3.Target = targetData3;
                    target3.Image.sprite = GameSetting.Sprite.SpecialPairDic
                        .Get(targetData3.MatchCandyType1, targetData3.MatchCandyType2).Sprite;
                    target3.Count.text = targetData3.Count.ToString();
                    TargetList.Add(target3);

                    break;
            }
        }


        // Stars are hidden on each rebuild, so FreshTarget can light them again, with sound, as
        // the score reaches each threshold.
        Star1.SetActive(false);
        Star2.SetActive(false);
        Star3.SetActive(false);

        // Scale comes from screen shape: 1.7777778 divided by height over width. For example, 1920
        // by 1080 gives 1 and 2340 by 1080 gives about 0.82, so taller screens shrink the goal
        // icons and the slider.
        float unit = 1.7777778f / ((float)(Screen.height) / (float)(Screen.width));
        for (int i = 0; i < TargetIngr.transform.childCount; i++)
        {
            TargetIngr.transform.GetChild(i).transform.localScale = new Vector3(unit, unit, 1);
        }

        Slider.gameObject.transform.localScale = new Vector3(unit, unit, 1);
    }

    public void ShowLevelStart()
    {
        // Shows the index plus one; for example, GeneralIndex 0 shows "Lv.1".
        LevelText.text = "Lv." + (Level.GeneralIndex + 1).ToString();

        LimitText.text = Level.StepLimit.ToString();

        Slider.value = 0;

        // With Score1 at zero the star markers are not moved.
        if (Level.Score1 != 0)
        {
            // Marker x is -w/2 + (threshold / Score3) × w × curve. With width 400, Score1 1000,
            // Score3 4000 and a curve value of 1, this gives -200 + 100 = -100. Only the first two
            // markers are placed here.
            var unit = (float)(int)Level.Score1 / (int)Level.Score3;
            var curve = StarCurve.Evaluate(unit);
            float x = -(_widthStar / 2.0f) + unit * _widthStar * curve;
            star1Box.localPosition = new Vector3(x, 0, 0);
            unit = (float)(int)Level.Score2 / (int)Level.Score3;
            curve = StarCurve.Evaluate(unit);
            x = -(_widthStar / 2.0f) + unit * _widthStar * curve;
            star2Box.localPosition = new Vector3(x, 0, 0);
        }
    }

    /// <summary>
    /// Reads TargetList as built by ShowTarget, so collect icons update only after ShowTarget has
    /// run for the current goals.
    /// </summary>
    public void FreshTarget()
    {
        try
        {
            var targets = _gameStatus.Target;

            if (targets == null)
            {
                return;
            }

            for (int i = 0; i < targets.Count; i++)
            {
                // TargetList holds icons for the collect goals only, so each goal looks up its own.
                var iconIndex = TargetList.FindIndex(t => t.Target == targets[i]);
                switch (targets[i].Type)
                {
                    // The check mark appears once the score reaches the level's count; nothing
                    // here hides it again.
                    case LevelTargetType.Score:
                        ScoreText.text = GameModeBase.Ins.Status.Score.ToString();

                        if (GameModeBase.Ins.Status.Score >= Level.Targets[i].Count)
                        {
                            if (!ScoreCheck.activeSelf)
                            {
                                ScoreCheck.SetActive(true);
                            }
                        }

                        break;
                    case LevelTargetType.CollectCandyItem:
                        TargetIngr.SetActive(true);


                        // The icon shows the amount remaining, level count minus collected; for
                        // example, 20 needed and 7 collected shows 13. On completion the number is
                        // replaced by the check mark. Goals with no matching icon are skipped.
                        if (iconIndex >= 0)
                        {
                            TargetList[iconIndex].Count.text = (Level.Targets[i].Count - targets[i].Value).ToString();
                            if (targets[i].Complete)
                            {
                                TargetList[iconIndex].Count.gameObject.SetActive(false);
                                TargetList[iconIndex].Check.gameObject.SetActive(true);
                            }
                        }

                        break;
                    case LevelTargetType.CollectBlockItem:
                        TargetIngr.SetActive(true);

                        if (iconIndex >= 0)
                        {
                            TargetList[iconIndex].Count.text = (Level.Targets[i].Count - targets[i].Value).ToString();
                            if (targets[i].Complete)
                            {
                                TargetList[iconIndex].Count.gameObject.SetActive(false);
                                TargetList[iconIndex].Check.gameObject.SetActive(true);
                            }
                        }

                        break;

                    case LevelTargetType.CollectHiddenItem:

                        break;

                    case LevelTargetType.CollectSpecialPair:
                        TargetIngr.SetActive(true);

                        if (iconIndex >= 0)
                        {
                            TargetList[iconIndex].Count.text = (Level.Targets[i].Count - targets[i].Value).ToString();
                            if (targets[i].Complete)
                            {
                                TargetList[iconIndex].Count.gameObject.SetActive(false);
                                TargetList[iconIndex].Check.gameObject.SetActive(true);
                            }
                        }

                        break;
                }
            }

            // Between 1 and 5 steps left, the shake restarts on each refresh and the text turns
            // red. The alert sounds only at exactly 5, outside the extra phase, once per enable.
            // At 0 or above 5 the shake stops, resets, and the text goes back to its fixed normal
            // colour.
            if (_gameStatus.StepRemain <= 5 && _gameStatus.StepRemain > 0)
            {
                if (_gameStatus.StepRemain == 5 && !GameModeBase.Ins.IsExtraPhase && isFirstPlay)
                {
                    SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_Alert);
                    isFirstPlay = false;
                }

                LimitRotation.SetStart();
                LimitRotation.Restart();

                LimitText.color = Color.red;
            }
            else
            {
                LimitRotation.Stop();
                LimitRotation.SetStart();
                LimitText.color = new Color((float)(95.0 / 255.0), (float)(61.0 / 255.0), (float)(49.0 / 255.0));
            }

            // Each star lights once, when the score first reaches its threshold. The sound plays
            // only on that change, and a lit star stays lit.
            if (!Star1.activeSelf & _gameStatus.Score >= Level.Score1)
            {
                Star1.SetActive(_gameStatus.Score >= Level.Score1);
                SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_Get_star_ingredient);
            }

            if (!Star2.activeSelf & _gameStatus.Score >= Level.Score2)
            {
                Star2.SetActive(_gameStatus.Score >= Level.Score2);
                SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_Get_star_ingredient);
            }

            if (!Star3.activeSelf & _gameStatus.Score >= Level.Score3)
            {
                Star3.SetActive(_gameStatus.Score >= Level.Score3);
                SfxManager.Ins.PlayOneShot(SfxType.SE, GameSetting.Sound.SE_Get_star_ingredient);
            }


            // The star bar effect shows from the first threshold on and sits at the slider's fill
            // end: left + (right − left) × value. For example, corners at 0 and 500 with value 0.4
            // give 200. Slider.value here is the one from the previous refresh, since the new
            // value is written further down.
            EffectStarBar.SetActive(_gameStatus.Score >= Level.Score1);

            if (EffectStarBar.activeSelf)
            {
                var x = sliderRect.GetLeftTopCorner(true).x +
                        (sliderRect.GetRightTopCorner(true).x - sliderRect.GetLeftTopCorner(true).x) * Slider.value;
                var y = sliderRect.position.y;
                EffectStarBar.transform.position = new Vector3(x, y, 0);
            }


            // Texts and slider update only while a game mode exists and the phase isn't Complete.
            // With a score of 0 the slider keeps its value.
            if (GameModeBase.Ins != null && GameModeBase.Ins.GamePhase != GamePhase.Complete)
            {
                ScoreText.text = _gameStatus.Score.ToString();

                LimitText.text = _gameStatus.StepRemain.ToString();

                if (_gameStatus.Score > 0)
                {
                    // The slider value is curve(score / Score3) × score / Score3. For example,
                    // 2000 of 4000 with a curve value of 1 gives 0.5.
                    var unit = (float)(int)_gameStatus.Score / (int)Level.Score3;
                    Slider.value = StarCurve.Evaluate(unit) * unit;
                }
            }
        }
        catch (Exception e)
        {
            // Logged, then rethrown, so the caller still sees the exception.
            Console.WriteLine(e);
            throw;
        }
    }
}
