/*
 * Shows the main-screen HUD and moves it between its menu and in-game layouts. StartGame animates
 * the layout over 0.5 seconds, then switches to the play scene. Other code feeds gold, score,
 * level progress and boss health through the Refresh and Boss methods, and Update counts gold and
 * score up to their new values. Every frame outside play, Update also sets the equipment button's
 * badge. The static Instance points at the most recent StartView to run Awake or SetInstanceThis.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using ZY;

public class StartView : MonoBehaviour
{
    public Transform GoldTrans;
    public TextMeshProUGUI GoldTxt;
    public Transform GoldAddTrans;
    public Transform TopMiddleTrans;
    public Transform LevelTrans;
    public TextMeshProUGUI CurLevelTxt;
    public TextMeshProUGUI NextLevelTxt;
    public RectTransform LevelProgressTrans;
    public TextMeshProUGUI MaxScoreTxt;
    public TextMeshProUGUI CurScoreTxt;
    public Transform HeadShotTrans;
    public Transform RightBottomTrans;
    public Transform SkinBtnTrans;
    public GameObject BossHpObj;
    public Image BossHpImg;
    public TextMeshProUGUI BossNameTxt;
    public RectTransform EquipmentBtnTrans;
    public RectTransform ShopBtnTrans;
    public GameObject AdsBtnObj;
    public GameObject ChildObj1;
    public GameObject ChildObj2;
    public GameObject ChildObj3;
    public GameObject ChildObj4;
    public GameObject ChildObj5;
    public GameObject SetBtnobj;
    public SetView SetView;

    public GameObject EquipmentBtnTagLevelUpObj;
    public GameObject EquipmentBtnTagNewObj;

    public static StartView Instance { get; private set; }
    /// <summary>
    /// Gold count-up state. _newGold stays -1 while no animation runs, and Update only animates
    /// while it is positive.
    /// </summary>
    private int _oldGold;
    private int _newGold = -1;
    private float _goldChangeTime;

    /// <summary>
    /// Score count-up state, used the same way as the gold fields above.
    /// </summary>
    private int _oldScore;
    private int _newScore = -1;
    private float _scoreChangeTime;
    /// <summary>
    /// _progressFullWidth is the level bar's width as laid out in the scene, read in Start.
    /// _progressSize keeps the bar's height and only its x changes.
    /// </summary>
    private float _progressFullWidth;
    private Vector2 _progressSize;

    private Tweener _goldTw;
    private Tweener _levelTw;
    private Tweener _rightBottomTw;
    private Tweener _headShotTw;

    /// <summary>
    /// Hiding here means Start runs later, on the first Show, after the data managers can be read.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        Hide();
    }

    public void SetInstanceThis()
    {
        Instance = this;
    }

    private void Start()
    {
        GoldTxt.text = DataManager.Instance.Gold.ToString();

        // The full width must be read before RefreshLevel, which shrinks the bar to zero. Reading
        // it afterwards would record 0, and every later progress value would draw an empty bar.
        _progressFullWidth = LevelProgressTrans.sizeDelta.x;
        _progressSize = new Vector2(0, LevelProgressTrans.sizeDelta.y);
        RefreshLevel();

        MaxScoreTxt.text = "MAX SCORE:" + DataManager.Instance.MaxScore;
        CurScoreTxt.text = string.Empty;
        HeadShotTrans.gameObject.SetActive(false);
        GoldTxt.raycastTarget = false;
        CurLevelTxt.raycastTarget = false;
        NextLevelTxt.raycastTarget = false;
        MaxScoreTxt.raycastTarget = false;
        CurScoreTxt.raycastTarget = false;
        HeadShotTrans.GetComponent<TextMeshProUGUI>().raycastTarget = false;

        // Either purchase removes the ads button and re-centres the equipment and shop buttons.
        if (ShopDataManager.Instance.IsBuyAds || ShopDataManager.Instance.IsBuyGift)
        {
            HideAds();
        }
        
    }


    public void StartGame()
    {
        EnterOrExitGame(true);
        // The 0.6 second delay lets the 0.5 second layout tweens finish before the scene changes.
        Invoke("DoEnterGame",0.6f);
    }

    private void DoEnterGame()
    {
        SceneMgr.Instance.SwitchToScene(EnumSceneID.PLAY);
    }

    public void EnterOrExitGame(bool isEnter)
    {
        if (isEnter)
        {
            GoldTrans.DOScale(0.72f, 0.5f);
            // In game the gold panel sits 70 units from the top-left corner at 0.72 scale. On exit
            // it returns to 138 units at full scale.
            GoldTrans.DOLocalMove(new Vector3(70 - AdjustScreenControl.TrueWidth / 2, AdjustScreenControl.TrueHeight / 2 - 70), 0.5f);
            
            LevelTrans.DOScale(0.72f, 0.5f);
            TopMiddleTrans.DOLocalMoveY(AdjustScreenControl.TrueHeight / 2 - 70, 0.5f);

            RightBottomTrans.DOScale(0f, 0.5f);
            // The bottom-right button stops taking input at once on entry, while it is still
            // shrinking.
            RightBottomTrans.GetChild(0).GetComponent<Button>().enabled = false;
            MaxScoreTxt.text = string.Empty;
            SetBtnobj.SetActive(false);
            
            SkinBtnTrans.DOScale(0.72f, 0.5f);
            SkinBtnTrans.DOLocalMoveY(AdjustScreenControl.TrueHeight / 2 - 70, 0.5f);
        }
        else
        {
            GoldTrans.DOScale(1f, 0.5f);
            GoldTrans.DOLocalMove(new Vector3(138 - AdjustScreenControl.TrueWidth / 2, AdjustScreenControl.TrueHeight / 2 - 138,0), 0.5f);

            LevelTrans.DOScale(1f, 0.5f);
            TopMiddleTrans.DOLocalMoveY(AdjustScreenControl.TrueHeight / 2 - 138, 0.5f);

            // The button only takes input again once the grow-back tween has finished, so taps
            // during the animation are ignored.
            RightBottomTrans.DOScale(1f, 0.5f).onComplete = () =>
            {
                RightBottomTrans.GetChild(0).GetComponent<Button>().enabled = true;
            };
            CurScoreTxt.text = string.Empty;
            // Kills any head-shot slide still running, so it cannot show the label again after the
            // layout has gone back to the menu.
            _headShotTw?.Kill();
            HeadShotTrans.gameObject.SetActive(false);
            
            SkinBtnTrans.DOScale(1f, 0.5f);
            SkinBtnTrans.DOLocalMoveY(AdjustScreenControl.TrueHeight / 2 - 138, 0.5f);
        }
        PlayerMgr.Instance.EnterOrExitGame(isEnter);
    }


    public void InOrLeavingGame(bool isIn)
    {
        // Boss mode is always left first, so the level bar and score reappear when play starts or
        // ends.
        LeaveBossStatus();
        if (isIn)
        {
            CurScoreTxt.text = DataManager.Instance.CurScore.ToString();
            HeadShotTrans.gameObject.SetActive(false);
        }
        else
        {
            MaxScoreTxt.text = "MAX SCORE:" + DataManager.Instance.MaxScore;
            SetBtnobj.SetActive(true);
        }

    }

    /// <summary>
    /// Slides the label in from x = -350 to 0 in 0.1 seconds, holds it for 0.5 seconds, slides it
    /// out to 350, then hides it. A new call kills the running tween and restarts from the left.
    /// </summary>
    public void ShowHeadShot()
    {
        HeadShotTrans.gameObject.SetActive(true);
        _headShotTw?.Kill();
        HeadShotTrans.localPosition = new Vector3(-350, HeadShotTrans.localPosition.y);
        _headShotTw = HeadShotTrans.DOLocalMoveX(0, 0.1f);
        _headShotTw.onComplete = () =>
        {
            // _headShotTw is reassigned so that a later Kill stops the exit slide, not the
            // finished entry slide.
            _headShotTw = HeadShotTrans.DOLocalMoveX(350, 0.1f).SetDelay(0.5f);
            _headShotTw.onComplete = () =>
            {
                HeadShotTrans.gameObject.SetActive(false);
            };
        };
    }

    public void RefreshCurScore(int oldScore, int addScore)
    {
        // A zero or negative increase skips the animation and shows the stored score at once.
        if (addScore <= 0)
        {
            CurScoreTxt.text = DataManager.Instance.CurScore.ToString();
            _newScore = -1;
        }
        else
        {
            _oldScore = oldScore;
            _newScore = oldScore + addScore;
            // Update measures the count-up from this time.
            _scoreChangeTime = Time.time;
            CurScoreTxt.text = _oldScore.ToString();
        }
    }

    public void RefreshGold(int oldGold, int addGold)
    {
        if (addGold <= 0)
        {
            GoldTxt.text = DataManager.Instance.Gold.ToString();
            _newGold = -1;
        }
        else
        {
            _oldGold = oldGold;
            _newGold = oldGold + addGold;
            _goldChangeTime = Time.time;
            GoldTxt.text = _oldGold.ToString();
            // Besides counting up, a floating "+gold" prompt is created at GoldAddTrans.
            PromptManager.Instance.CreateAddGold(GoldAddTrans,addGold);
        }
    }

    public void RefreshLevel()
    {
        var level = DataManager.Instance.Level;
        CurLevelTxt.text = level.ToString();
        NextLevelTxt.text = (level + 1).ToString();
        RefreshLevelProgress(0);
    }

    /// <summary>
    /// Progress is a fraction of the full width and is not clamped. For example, 0.5 on a 400-wide
    /// bar gives a width of 200.
    /// </summary>
    public void RefreshLevelProgress(float progress)
    {
        _progressSize.x = progress * _progressFullWidth;
        LevelProgressTrans.sizeDelta = _progressSize;
    }

    private void JudgeSuccessBtnTag()
    {
        // The "new" badge takes priority; the level-up badge shows only while the "new" badge is
        // hidden.
        EquipmentBtnTagNewObj.SetActive(EquipmentDataManager.Instance.IsShowNewTag());
        if (!EquipmentBtnTagNewObj.activeSelf)
        {
            EquipmentBtnTagLevelUpObj.SetActive(EquipmentDataManager.Instance.IsShowCanLevelUpTag());
        }
        else
        {
            EquipmentBtnTagLevelUpObj.SetActive(false);
        }
    }

    private void Update()
    {
        // Badges are only refreshed while the play view is inactive.
        if (!PlayView.Instance.gameObject.activeSelf)
        {
            JudgeSuccessBtnTag();
        }

        if (_newGold > 0)
        {
            // Mathf.Lerp clamps its factor, so the count-up ends after 0.5 seconds. For example,
            // from 100 to 150, at 0.25 seconds the factor is 0.5 and the text shows 125. At 0.5
            // seconds it shows 150 and the animation stops.
            var temp = (int) Mathf.Lerp(_oldGold, _newGold, (Time.time - _goldChangeTime) * 2);
            GoldTxt.text = temp.ToString();
            if (temp == _newGold)
            {
                _newGold = -1;
            }
        }

        if (_newScore > 0)
        {
            var temp = (int) Mathf.Lerp(_oldScore, _newScore, (Time.time - _scoreChangeTime) * 2);
            CurScoreTxt.text = temp.ToString();
            if (temp == _newScore)
            {
                _newScore = -1;
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ChangeSkin()
    {
        SkinManager.Instance.ChangeSkin();
    }

    public void OnClickEquip()
    {
        EquipmentView.Instance.Show(0);
        // Opening equipment hides all five child objects. ShowOrHideChildren(true) brings them
        // back.
        ShowOrHideChildren(false);
    }

    public void OnClickShop()
    {
        ShopView.Instance.Show();
    }
    
    
    /// <summary>
    /// 进入Boss状态
    /// </summary>
    public void EnterBossStatus(string nameStr)
    {
        LevelTrans.gameObject.SetActive(false);
        CurScoreTxt.gameObject.SetActive(false);
        BossHpObj.SetActive(true);
        BossHpImg.fillAmount = 1;
        BossNameTxt.text = nameStr;
    }

    /// <summary>
    /// 改变Boss血量进度
    /// </summary>
    public void ChangeBossHp(float progress)
    {
        BossHpImg.fillAmount = Mathf.Clamp01(progress);
    }

    /// <summary>
    /// 离开Boss状态
    /// </summary>
    public void LeaveBossStatus()
    {
        LevelTrans.gameObject.SetActive(true);
        CurScoreTxt.gameObject.SetActive(true);
        BossHpObj.SetActive(false);
    }

    public void OnClickAds()
    {
        IOSPurchaseManager.Instance.PurchaseShop("com.galrivio.thewarrior.ads");
    }

    public void HideAds()
    {
        // With the ads button gone, the equipment and shop buttons move to x = -100 and x = 100.
        EquipmentBtnTrans.localPosition = new Vector3(-100, EquipmentBtnTrans.localPosition.y);
        ShopBtnTrans.localPosition = new Vector3(100, EquipmentBtnTrans.localPosition.y);
        AdsBtnObj.SetActive(false);
    }

    public void ShowOrHideChildren(bool isShow)
    {
        ChildObj1.SetActive(isShow);
        ChildObj2.SetActive(isShow);
        ChildObj3.SetActive(isShow);
        ChildObj4.SetActive(isShow);
        ChildObj5.SetActive(isShow);
    }
    
    /// <summary>
    /// Toggles only the first two children and leaves children 3 to 5 as they are.
    /// </summary>
    public void ShowOrHideChildren2(bool isShow)
    {
        ChildObj1.SetActive(isShow);
        ChildObj2.SetActive(isShow);
    }

    public void OnClickSet()
    {
        SetView.Show();
    }
}
