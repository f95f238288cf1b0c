/*
 * Drives the in-level screen: pause, the failure panel with a ten-second continue countdown, and
 * the success banner leading to the next level. ShowFail, ShowSuccess and ShowPauseView open these
 * states, and Update runs the failure countdown and keeps the success tags current each frame.
 * Each exit path (restart, continue, next level, exit) rebuilds the player through PlayerMgr and
 * restarts or leaves the game through GameControl. The pause state and the exit paths also set
 * Time.timeScale. ResetCurLevel and ExitGame kill the success tweens so a pending completion
 * cannot reopen the success button.
 */
using System;
using DG.Tweening;
using TMPro;
using ZALRIZA;
using UnityEngine;
using UnityEngine.UI;

public class PlayView : MonoBehaviour
{
    public Image SuccessImg;
    public GameObject SettlementViewObj;
    public TextMeshProUGUI CurScoreTxt;
    public TextMeshProUGUI MaxScoreTxt;
    public TextMeshProUGUI ProgressTxt;
    public GameObject ContinueBtnObj;
    public Image ContinueCircleImg;
    public GameObject RestartBtnObj;
    public Image RestartImg;
    public GameObject PauseViewObj;
    public GameObject SuccessBtnObj;
    public GameObject SuccessEquipTagLevelUpObj;
    public GameObject SuccessEquipTagNewObj;
    public GameObject ChildObj1;
    public GameObject ChildObj2;

    /// <summary>
    /// Length of the continue offer in seconds; _continueRestTime counts down from it while the
    /// failure panel is open.
    /// </summary>
    private const int _totalTime = 10;
    private float _continueRestTime;

    public static PlayView Instance { get; private set; }

    private void Awake()
    {
        // The static instance is set before Hide deactivates the object, so other screens can
        // reach it while it is hidden.
        Instance = this;
        Hide();
    }

    public void ShowFail()
    {
        SettlementViewObj.SetActive(true);
        CurScoreTxt.text = DataManager.Instance.CurScore.ToString();
        MaxScoreTxt.text = DataManager.Instance.MaxScore.ToString();
        // Progress is scaled and truncated, so 0.437 shows as "43%".
        ProgressTxt.text = ((int)(EnemyManager.Instance.Progress * 100)).ToString() + "%";
        // The continue offer is shown only when a rewarded video is ready; otherwise restart is
        // available at once.
        bool _visible = AdsManager.Instance.IsLoadRewardedVideoComplete;
        ContinueBtnObj.SetActive(_visible);
        RestartBtnObj.SetActive(!_visible);
        ContinueCircleImg.fillAmount = 1f;
        _continueRestTime = _totalTime;
        // When continue is offered, the restart button starts hidden and fully transparent, and
        // Update fades it in after two seconds.
        RestartImg.color = new Color(1, 1, 1, _visible ? 0 : 1);
    }

    public void ReEnterLevel(bool isContinue)
    {
        if (isContinue)
        {
            // Hiding the button before the ad plays stops it from being pressed again while the
            // video runs.
            ContinueBtnObj.SetActive(false);
            AdsManager.Instance.ShowRewardedInterstitial(ContinueCallBack);
        }
        else
        {
            SettlementViewObj.SetActive(false);
            PlayerMgr.Instance.CreatePlayer();
            GameControl.Instance.StartGame(true);
            DataManager.Instance.ChangeCurScore(int.MinValue);
            StartView.Instance.RefreshLevelProgress(0);
            StartView.Instance.LeaveBossStatus();
            AdsManager.Instance.ShowInterstitial();
        }
    }

    private void ContinueCallBack(bool isAward)
    {
        if (isAward)
        {
            SettlementViewObj.SetActive(false);
            PlayerMgr.Instance.CreatePlayer();
            // A rewarded continue restarts with false, while the restart, reset and next-level
            // paths pass true.
            GameControl.Instance.StartGame(false);
            StatsManager.Instance.LogEvent("AdsShowRewardedContinueTotal");
            // Level 7 logs "AdsShowRewardedContinue007".
            StatsManager.Instance.LogEvent("AdsShowRewardedContinue"+DataManager.Instance.Level.ToString("000"));
        }
        else
        {
            ContinueBtnObj.SetActive(false);
        }
    }

    public void ShowSuccess()
    {
        SuccessImg.gameObject.SetActive(true);
        // Scales from zero to full size over half a second; the button appears only when the tween
        // completes.
        SuccessImg.transform.localScale=Vector3.zero;
        SuccessImg.color = Color.white;
        SuccessBtnObj.SetActive(false);
        SuccessImg.transform.DOScale(1, 0.5f).onComplete = delegate
        {
            SuccessBtnObj.SetActive(true);
            JudgeSuccessBtnTag();
        };
    }

    private void JudgeSuccessBtnTag()
    {
        // The new tag takes precedence; the level-up tag shows only while the new tag is hidden.
        SuccessEquipTagNewObj.SetActive(EquipmentDataManager.Instance.IsShowNewTag());
        if (!SuccessEquipTagNewObj.activeSelf)
        {
            SuccessEquipTagLevelUpObj.SetActive(EquipmentDataManager.Instance.IsShowCanLevelUpTag());
        }
        else
        {
            SuccessEquipTagLevelUpObj.SetActive(false);
        }
    }

    public void OnClickReturn()
    {
        ExitGame();
        AdsManager.Instance.ShowInterstitial();
    }

    public void OnClickEquip()
    {
        EquipmentView.Instance.Show(1);
        ShowOrHideChildren(false);
        PlayerMgr.Instance.ScalePlayer(false);
    }

    /// <summary>
    /// Pairs with OnClickEquip: it restores the player scale first, and EquipmentViewHideEnd brings
    /// the hidden children back.
    /// </summary>
    public void EquipmentViewHideStart()
    {
        PlayerMgr.Instance.ScalePlayer(true);
    }
    public void EquipmentViewHideEnd()
    {
        ShowOrHideChildren(true);
    }

    private void ShowOrHideChildren(bool isShow)
    {
        ChildObj1.SetActive(isShow);
        ChildObj2.SetActive(isShow);
        StartView.Instance.ShowOrHideChildren2(isShow);
    }

    public void OnClickNext()
    {
        EnterNextLevel();
    }

    private void EnterNextLevel()
    {
        SuccessImg.gameObject.SetActive(false);
        StartView.Instance.RefreshLevel();
        Debug.Log("进入下一关");
        PlayerMgr.Instance.CreatePlayer();
        GameControl.Instance.StartGame(true);
        StartView.Instance.LeaveBossStatus();
        AdsManager.Instance.ShowInterstitial();
    }

    public void ShowPauseView()
    {
        PauseViewObj.SetActive(true);
        // A time scale of zero freezes scaled time until HidePauseView restores it.
        Time.timeScale = 0;
    }

    public void ResetCurLevel()
    {
        HidePauseView();
        PlayerMgr.Instance.CreatePlayer();
        GameControl.Instance.StartGame(true);
        DataManager.Instance.ChangeCurScore(int.MinValue);
        // Killing the scale tween on the transform drops its completion callback, so the success
        // button is not re-enabled after the level resets.
        SuccessImg.DOKill();
        SuccessImg.transform.DOKill();
        SuccessImg.gameObject.SetActive(false);
        StartView.Instance.RefreshLevel();
        StartView.Instance.LeaveBossStatus();
    }

    public void HidePauseView()
    {
        PauseViewObj.SetActive(false);
        Time.timeScale = 1;
    }

    public void ExitGame()
    {
        PlayerMgr.Instance.CreatePlayer();
        GameControl.Instance.ExitGame();
        StartView.Instance.EnterOrExitGame(false);
        SuccessImg.DOKill();
        SuccessImg.transform.DOKill();
        SuccessImg.gameObject.SetActive(false);
        StartView.Instance.RefreshLevel();
        StartView.Instance.LeaveBossStatus();
        // The pause view is closed before Hide, so the time scale is restored even when the game
        // is left from the paused state.
        HidePauseView();
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        SuccessImg.gameObject.SetActive(false);
        SettlementViewObj.SetActive(false);
        // Show also resets the time scale to 1 through HidePauseView.
        HidePauseView();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (SuccessBtnObj.activeInHierarchy)
        {
            // This check runs every frame while the success button is visible, so the tags follow
            // equipment changes made meanwhile.
            JudgeSuccessBtnTag();
        }

        if (SettlementViewObj.activeSelf)
        {
            _continueRestTime -= Time.deltaTime;
            // The condition holds once more than two seconds have passed since ShowFail. For
            // example, 7.9 seconds remaining means 2.1 seconds have elapsed.
            if (!RestartBtnObj.activeSelf && _totalTime - _continueRestTime >2)
            {
                RestartBtnObj.SetActive(true);
                RestartImg.DOFade(1, 0.5f);
            }
            if (ContinueBtnObj.activeSelf)
            {
                if (_continueRestTime >= 0)
                {
                    // With 4 seconds left, the ring shows 0.4 of a full circle.
                    ContinueCircleImg.fillAmount = _continueRestTime / _totalTime;    
                }
                else
                {
                    // When the countdown passes zero, the offer is withdrawn, leaving only
                    // restart.
                    ContinueBtnObj.SetActive(false);
                }
            } 
        }
    }

    private void OnDestroy()
    {
        Instance = null;
    }
}
