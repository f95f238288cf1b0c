/*
 * Runs the shop panel: reward-video buttons, the 800-gold reward box, and the gold label. The
 * video buttons hand off to a static Android call. The box spends gold and hands a list from
 * GetWeaponOpenBox for the drawn rank to the box reward screen. Show and Hide toggle only the
 * content object, so Update keeps running, and the _isShow flag limits the per-frame cover check
 * to the visible state.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ZALRIZA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopView : MonoBehaviour
{
    public GameObject ContentObj;
    public GameObject PurchasedGiftTagObj;
    public GameObject AdsGoldCoverObj;
    public GameObject BuyBoxCoverObj;
    public TextMeshProUGUI GoldTxt;
    public GameObject AllCoverObj;

    private const int _AdsGold = 50;
    private const int _BuyBoxGold = 800;

    private bool _isShow;
    private bool _isFirstBuyBox;

    static ShopView _instance;
    public AndroidJavaClass AdManagerClass;
    public static ShopView Instance
    {
        get
        {
            return _instance;
        }

        private set
        {
            _instance = value;
        }
    }
    private void Awake()
    {
        Instance = this;
        // The saved box count decides whether the next box is treated as the first one.
        _isFirstBuyBox = PlayerPrefs.GetInt("BuyBoxCount", 0)==0;
      
        AdManagerClass = new AndroidJavaClass("com.pmads.common.ADManager");//初始化
        AdsGoldCoverObj.SetActive(true);
        Debug.Log("iioopp --------"+gameObject.name);
        
        Hide();
    }
   
    public void OnClickGift()
    {
        
        // Each pack button makes the same static Java call.
        AdManagerClass.CallStatic("showStimulate");
    }

    public void OnClick900()
    {
        AdManagerClass.CallStatic("showStimulate");
    }
    
    public void OnClick5000()
    {
        AdManagerClass.CallStatic("showStimulate");
    }
    
    public void OnClick11000()
    {
        AdManagerClass.CallStatic("showStimulate");
    }
    
    public void OnClick24000()
    {
        AdManagerClass.CallStatic("showStimulate");
    }
    
    public void OnClickBuyBox()
    {
        if (DataManager.Instance.Gold < _BuyBoxGold)
        {
            RefreshGoldTxt();
            return;
        }

        DataManager.Instance.ChangeGold(-_BuyBoxGold);
        RefreshGoldTxt();
        int _rank;
        if (_isFirstBuyBox)
        {
            // The first box is always rank 3, and the saved flag keeps later sessions from
            // repeating this.
            _rank = 3;
            _isFirstBuyBox = false;
            PlayerPrefs.SetInt("BuyBoxCount",1);
        }
        else
        {
            // The upper bound is exclusive, so ranks 1, 2 and 3 are drawn.
            _rank = UnityEngine.Random.Range(1, 4);
        }

        List<int> _data = EquipmentDataManager.Instance.GetWeaponOpenBox(_rank);
        BoxRewardControl.Instance.Show(_data,false);
        StatsManager.Instance.LogEvent("BuyBoxReward");
        StatsManager.Instance.LogEvent2("game_purchase",null);
    }

    public void OnClickAdsGold()
    {
        // Opens the full cover, then plays the rewarded video, whose callback lifts the cover and
        // pays the gold.
        ShowOrHideAllCover(true);
        AdsManager.Instance.ShowRewardedInterstitial(ClickAdsGoldCallBack);
        AdsGoldCoverObj.SetActive(true);
    }

    private void ClickAdsGoldCallBack(bool isAward)
    {
        ShowOrHideAllCover(false);
        if (isAward)
        {
            DataManager.Instance.ChangeGold(_AdsGold);
            RefreshGoldTxt();
            StatsManager.Instance.LogEvent("AdsShowRewardedGetGold");
        }
    }

    private void Update()
    {
        if (_isShow)
        {
            // Every frame while shown, the gold-video cover reflects whether a rewarded video is
            // loaded.
            AdsGoldCoverObj.SetActive(!AdsManager.Instance.IsLoadRewardedVideoComplete);
        }
    }

    public void RefreshGoldTxt()
    {
        int _gold = DataManager.Instance.Gold;
        GoldTxt.text = _gold.ToString();
        // The box is covered whenever gold is below its 800 price.
        BuyBoxCoverObj.SetActive(_gold < _BuyBoxGold);
    }

    private void ShowOrHideAllCover(bool isVisible)
    {
        AllCoverObj.SetActive(isVisible);
    }

    public void Show()
    {
        PurchasedGiftTagObj.SetActive(ShopDataManager.Instance.IsBuyGift);
        RefreshGoldTxt();
        ContentObj.SetActive(true);
        ShowOrHideAllCover(false);
        // The flag that enables the Update cover check.
        _isShow = true;
    }

    public void Hide()
    {
        ContentObj.SetActive(false);
        _isShow = false;
    }

    public void xmbtn_onclik()
    {
        // Adds the same 50 gold as the video reward and refreshes the label and box cover.
        DataManager.Instance.ChangeGold(_AdsGold);
        RefreshGoldTxt();
    }
}
