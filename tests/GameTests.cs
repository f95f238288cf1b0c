/*
 * Tests of each screen's work through the scene as the program builds it and the commands it
 * takes, on a fresh save file, then of the rules that work rests on.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZALRIZA;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the whole UI through the same commands a host takes. Each test writes key=value pairs
/// into a new save file, builds the scene with Host.Build and hands its commands to Host.Execute in
/// order. It then reads the views' objects and texts and the data managers' values, with wait
/// commands letting animations and timers run between steps. The singletons, the clock and
/// PlayerPrefs.FilePath are static, so the assembly turns off parallel runs, and the constructor
/// resets the shared state the tests change.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // xUnit makes a new instance for each test, so each test gets its own empty save file.
        // PlayerPrefs reloads whenever FilePath changes, so nothing an earlier test saved is seen.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        // Some tests turn rewarded videos off on the shared AdsManager, so the default is restored
        // here.
        AdsManager.Instance.IsLoadRewardedVideoComplete = true;
    }

    /// <summary>Saves the given values, builds the scene and runs the commands.</summary>
    private static void Start(string saved, params string[] commands)
    {
        // "Gold=120 Level=4" becomes SetString calls for Gold and Level, stored as text, and an
        // empty string saves nothing. Saving comes before Host.Build so that the scene reads these
        // values as it starts.
        foreach (var pair in saved.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=')))
        {
            PlayerPrefs.SetString(pair[0], pair[1]);
        }
        Host.Build();
        Run(commands);
    }

    private static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Host.Execute(command);
        }
    }

    private static StartView StartView => StartView.Instance;
    private static PlayView PlayView => PlayView.Instance;
    /// <summary>
    /// Cell i is child i + 1 of the list's content, since the first child is not a cell. In these
    /// tests cell i stands for weapon or shield id i + 1.
    /// </summary>
    private static WeaponCell WeaponCell(int i) => EquipmentView.Instance.WeaponView.ContentTrans.GetChild(i + 1).GetComponent<WeaponCell>();
    private static ShieldCell ShieldCell(int i) => EquipmentView.Instance.ShieldView.ContentTrans.GetChild(i + 1).GetComponent<ShieldCell>();

    [Fact]
    public void StartScreenShowsSavedProgress()
    {
        Start("Gold=120 Level=4 MaxScore=75");
        Assert.True(StartView.gameObject.activeSelf);
        Assert.False(PlayView.gameObject.activeSelf);
        Assert.Equal("120", StartView.GoldTxt.text);
        // Level 4 shows as current 4 and next 5, and the level bar starts at zero width.
        Assert.Equal(new[] { "4", "5" }, new[] { StartView.CurLevelTxt.text, StartView.NextLevelTxt.text });
        Assert.Equal("MAX SCORE:75", StartView.MaxScoreTxt.text);
        Assert.Equal(0, ((RectTransform)StartView.LevelProgressTrans).sizeDelta.x);
        Assert.True(StartView.AdsBtnObj.activeSelf);
    }

    [Fact]
    public void BoughtNoAdsRemovesTheAdsButton()
    {
        Start("com.galrivio.thewarrior.ads=1", "StartView.OnClickAds");
        Assert.False(StartView.AdsBtnObj.activeSelf);
        // With the ads button gone, the two buttons left sit at -100 and 100.
        Assert.Equal(-100, StartView.EquipmentBtnTrans.localPosition.x);
        Assert.Equal(100, StartView.ShopBtnTrans.localPosition.x);
    }

    [Fact]
    public void StartGameMovesTheHudThenEntersPlay()
    {
        Start("CurScore=40", "StartView.StartGame", "wait 0.3");
        // Entering play is animated. At 0.3 s the play view is still off and the button is already
        // disabled, and by 0.8 s the game is running.
        Assert.False(PlayView.gameObject.activeSelf);
        Assert.False(StartView.RightBottomTrans.GetChild(0).GetComponent<UnityEngine.UI.Button>().enabled);
        Run("wait 0.5");
        Assert.True(PlayView.gameObject.activeSelf);
        Assert.True(GameControl.Instance.IsPlaying);
        Assert.Equal(0.72f, StartView.GoldTrans.localScale.x, 3);
        Assert.Equal(AdjustScreenControl.TrueHeight / 2 - 70, StartView.TopMiddleTrans.localPosition.y, 3);
        Assert.False(StartView.SetBtnobj.activeSelf);
        // The saved CurScore of 40 is not shown, because a started game shows the score from 0.
        Assert.Equal("0", StartView.CurScoreTxt.text);
    }

    [Fact]
    public void GoldAndScoreCountUpInHalfASecond()
    {
        Start("Gold=100", "StartView.StartGame", "wait 1", "DataManager.ChangeGold 50", "DataManager.ChangeCurScore 40", "wait 0.2");
        // Gold goes from 100 up by 50 and score from 0 up by 40, so 0.2 s in, both lie strictly
        // between their ends, with a "+50" popup showing. A second later they read 150 and 40 and
        // the popup is gone.
        Assert.InRange(int.Parse(StartView.GoldTxt.text), 101, 149);
        Assert.InRange(int.Parse(StartView.CurScoreTxt.text), 1, 39);
        Assert.Equal("+50", StartView.GoldAddTrans.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        Run("wait 1");
        Assert.Equal("150", StartView.GoldTxt.text);
        Assert.Equal("40", StartView.CurScoreTxt.text);
        Assert.Equal(0, StartView.GoldAddTrans.childCount);
        Run("DataManager.ChangeGold -30");
        // A spend shows at once, 150 - 30 = 120, with no counting. MaxScore has risen to the 40
        // scored.
        Assert.Equal("120", StartView.GoldTxt.text);
        Assert.Equal(40, DataManager.Instance.MaxScore);
    }

    [Fact]
    public void LevelBarIsAShareOfItsFullWidth()
    {
        Start("", "StartView.RefreshLevelProgress 0.5");
        // A progress of 0.5 gives a width of 200, so the full bar is 400 wide, and the height
        // stays 30.
        Assert.Equal(new Vector2(200, 30), ((RectTransform)StartView.LevelProgressTrans).sizeDelta);
    }

    [Fact]
    public void HeadShotSlidesInHoldsAndLeaves()
    {
        Start("", "StartView.ShowHeadShot", "wait 0.2");
        Assert.True(StartView.HeadShotTrans.gameObject.activeSelf);
        // At 0.2 s the banner has slid to x = 0. By 0.8 s it has left to x = 350 and been hidden.
        Assert.Equal(0, StartView.HeadShotTrans.localPosition.x);
        Run("wait 0.6");
        Assert.False(StartView.HeadShotTrans.gameObject.activeSelf);
        Assert.Equal(350, StartView.HeadShotTrans.localPosition.x);
    }

    [Fact]
    public void BossModeSwapsTheLevelBarForTheBossHealth()
    {
        Start("", "StartView.EnterBossStatus Ogre", "StartView.ChangeBossHp 1.5");
        Assert.False(StartView.LevelTrans.gameObject.activeSelf);
        Assert.Equal("Ogre", StartView.BossNameTxt.text);
        // A boss health of 1.5 shows as a full bar of 1, while 0.25 shows as it is.
        Assert.Equal(1, StartView.BossHpImg.fillAmount);
        Run("StartView.ChangeBossHp 0.25");
        Assert.Equal(0.25f, StartView.BossHpImg.fillAmount);
        Run("StartView.InOrLeavingGame false");
        // Leaving the game ends boss mode: the level bar comes back and the boss bar hides.
        Assert.True(StartView.LevelTrans.gameObject.activeSelf);
        Assert.False(StartView.BossHpObj.activeSelf);
    }

    [Fact]
    public void EquipmentBadgesFollowNewAndLevelUpWeapons()
    {
        Start("Weapon1=2,1,0 Gold=99");
        // The weapon values read as copies, level and a new flag, as the level-up tests bear out.
        // With 2 copies at level 1, 99 gold shows no level-up badge, and one more gold shows it.
        Assert.False(StartView.EquipmentBtnTagLevelUpObj.activeSelf);
        Run("DataManager.ChangeGold 1");
        Assert.True(StartView.EquipmentBtnTagLevelUpObj.activeSelf);
        Run("set SkinManager.SkinIndex 0", "StartView.ChangeSkin");
        Assert.Equal(1, SkinManager.Instance.SkinIndex);
        EquipmentDataManager.Instance.ChangeWeaponTag(1, 1);
        Run("DataManager.ChangeGold -100");
        // Gold is now 100 - 100 = 0 while weapon 1 is flagged new.
        Assert.True(StartView.EquipmentBtnTagNewObj.activeSelf);
        // The new badge takes precedence and hides the level-up badge.
        Assert.False(StartView.EquipmentBtnTagLevelUpObj.activeSelf);
    }

    [Fact]
    public void SettingsToggleAndKeepTheSound()
    {
        Start("", "StartView.OnClickSet", "SetView.OnClickSound");
        Assert.True(StartView.SetView.gameObject.activeSelf);
        Assert.False(StartView.SetView.SoundObj.activeSelf);
        Assert.True(StartView.SetView.SoundNoObj.activeSelf);
        // A second build on the same save file still shows sound off, so the choice outlasts the
        // scene.
        Host.Build();
        Run("StartView.OnClickSet");
        Assert.False(AudioManager.Instance.IsPlaySound);
        Assert.True(StartView.SetView.SoundNoObj.activeSelf);
    }

    [Fact]
    public void ShopShowsGoldAndCoversWhatCannotBeHad()
    {
        Start("Gold=500", "set AdsManager.IsLoadRewardedVideoComplete false", "StartView.OnClickShop");
        var shop = ShopView.Instance;
        Assert.True(shop.ContentObj.activeSelf);
        Assert.Equal("500", shop.GoldTxt.text);
        // 500 gold is short of the box price of 800 (the next test goes from 1000 to 200), so the
        // box is covered. Ad gold is covered while no video is loaded.
        Assert.True(shop.BuyBoxCoverObj.activeSelf);
        Assert.True(shop.AdsGoldCoverObj.activeSelf);
        Assert.False(shop.PurchasedGiftTagObj.activeSelf);
        Run("set AdsManager.IsLoadRewardedVideoComplete true");
        // The ad cover lifts once videos are loaded again, with no further click.
        Assert.False(shop.AdsGoldCoverObj.activeSelf);
        Run("ShopView.Hide");
        Assert.False(shop.ContentObj.activeSelf);
    }

    [Fact]
    public void BuyingABoxSpendsGoldAndAddsWeapons()
    {
        Start("Gold=1000", "StartView.OnClickShop", "ShopView.OnClickBuyBox");
        Assert.Equal(200, DataManager.Instance.Gold);
        Assert.True(BoxRewardControl.Instance.gameObject.activeSelf);
        // The box shows three reward lines.
        Assert.Equal(3, BoxRewardControl.Instance.RewardTxt.text.Split('\n').Length);
        Assert.Equal(3 - 5, EquipmentDataManager.Instance.WeaponSaveData.DataList.Sum(d => d.Count));
        Assert.Equal(1, PlayerPrefs.GetInt("BuyBoxCount"));
        Run("ShopView.OnClickBuyBox");
        // A second try at 200 gold spends nothing and leaves the box covered.
        Assert.Equal(200, DataManager.Instance.Gold);
        Assert.True(ShopView.Instance.BuyBoxCoverObj.activeSelf);
    }

    [Fact]
    public void AdGoldRewardLiftsTheCover()
    {
        Start("", "StartView.OnClickShop", "ShopView.OnClickAdsGold");
        Assert.False(ShopView.Instance.AllCoverObj.activeSelf);
        // One rewarded video gives 50 gold, which the shop shows at once.
        Assert.Equal(50, DataManager.Instance.Gold);
        Assert.Equal("50", ShopView.Instance.GoldTxt.text);
    }

    [Fact]
    public void FailOffersContinueThenRestart()
    {
        Start("", "StartView.StartGame", "wait 1", "DataManager.ChangeCurScore 30", "set EnemyManager.Progress 0.437", "PlayView.ShowFail");
        // A progress of 0.437 shows as 43%, cut down rather than rounded.
        Assert.Equal("43%", PlayView.ProgressTxt.text);
        Assert.True(PlayView.ContinueBtnObj.activeSelf);
        Assert.False(PlayView.RestartBtnObj.activeSelf);
        Run("wait 2.2");
        Assert.True(PlayView.RestartBtnObj.activeSelf);
        // Restart appears after two seconds. The continue circle drains with the countdown and is
        // near three quarters full at 2.2 s.
        Assert.InRange(PlayView.ContinueCircleImg.fillAmount, 0.7f, 0.8f);
        Run("PlayView.ReEnterLevel true");
        Assert.False(PlayView.SettlementViewObj.activeSelf);
        // Continuing keeps the score of 30, while restarting, further down, shows 0.
        Assert.Equal(30, DataManager.Instance.CurScore);

        // Left alone for 10.5 s, the continue offer runs out.
        Run("PlayView.ShowFail", "wait 10.5");
        Assert.False(PlayView.ContinueBtnObj.activeSelf);
        Run("PlayView.ReEnterLevel false");
        Assert.False(PlayView.SettlementViewObj.activeSelf);
        Assert.Equal("0", StartView.CurScoreTxt.text);

        // With no video loaded there is no continue, and restart shows at once at full opacity.
        Run("set AdsManager.IsLoadRewardedVideoComplete false", "PlayView.ShowFail");
        Assert.False(PlayView.ContinueBtnObj.activeSelf);
        Assert.True(PlayView.RestartBtnObj.activeSelf);
        Assert.Equal(1, PlayView.RestartImg.color.a);
    }

    [Fact]
    public void SuccessBannerLeadsToTheNextLevel()
    {
        Start("Weapon1=2,1,0 Gold=100", "StartView.StartGame", "wait 1", "PlayView.ShowSuccess");
        Assert.False(PlayView.SuccessBtnObj.activeSelf);
        // The next button appears 0.6 s after the banner. Level is set to 2 so that the start
        // view's level after Next can be checked.
        Run("wait 0.6", "set DataManager.Level 2");
        Assert.True(PlayView.SuccessBtnObj.activeSelf);
        // Weapon 1 with 2 copies and 100 gold can level up, so the banner carries the level-up
        // badge.
        Assert.True(PlayView.SuccessEquipTagLevelUpObj.activeSelf);
        Run("PlayView.OnClickNext");
        Assert.False(PlayView.SuccessImg.gameObject.activeSelf);
        Assert.Equal("2", StartView.CurLevelTxt.text);
        Assert.True(GameControl.Instance.IsPlaying);
    }

    [Fact]
    public void PauseFreezesResetAndExitRestore()
    {
        Start("", "StartView.StartGame", "wait 1", "PlayView.ShowSuccess", "PlayView.ShowPauseView", "wait 1");
        // Pausing sets timeScale to 0, and the stub scales each frame's time by it. The second of
        // waiting passes no game time, so the success button never appears.
        Assert.Equal(0, Time.timeScale);
        Assert.False(PlayView.SuccessBtnObj.activeSelf);
        Run("PlayView.ResetCurLevel", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(PlayView.SuccessBtnObj.activeInHierarchy);
        // Returning to the start unpauses, stops the game and undoes the in-game HUD: gold at
        // scale 1, button enabled, and a max score of 0 because nothing was scored.
        Run("PlayView.ShowPauseView", "PlayView.OnClickReturn", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(PlayView.gameObject.activeSelf);
        Assert.False(GameControl.Instance.IsPlaying);
        Assert.Equal(1, StartView.GoldTrans.localScale.x, 3);
        Assert.True(StartView.RightBottomTrans.GetChild(0).GetComponent<UnityEngine.UI.Button>().enabled);
        Assert.Equal("MAX SCORE:0", StartView.MaxScoreTxt.text);
    }

    [Fact]
    public void EquipmentOpensFromStartAndPlayAndGivesTheirPartsBack()
    {
        Start("", "StartView.OnClickEquip");
        Assert.True(EquipmentView.Instance.gameObject.activeSelf);
        // The equipment view hides parts of whichever view opened it and gives them back about
        // half a second after Hide.
        Assert.False(StartView.ChildObj5.activeSelf);
        Run("EquipmentView.Hide", "wait 0.5");
        Assert.False(EquipmentView.Instance.gameObject.activeSelf);
        Assert.True(StartView.ChildObj5.activeSelf);

        Run("StartView.StartGame", "wait 1", "PlayView.OnClickEquip");
        // Opened from play, it hides the play view's ChildObj1 and the start view's ChildObj2 but
        // leaves ChildObj3 showing.
        Assert.False(PlayView.ChildObj1.activeSelf);
        Assert.False(StartView.ChildObj2.activeSelf);
        Assert.True(StartView.ChildObj3.activeSelf);
        Run("EquipmentView.Hide", "wait 0.5");
        Assert.True(PlayView.ChildObj1.activeSelf);
        Assert.True(StartView.ChildObj2.activeSelf);
    }

    [Fact]
    public void WeaponListShowsEachWeaponAndEquips()
    {
        Start("Weapon2=0,1,1", "StartView.OnClickEquip");
        // The height is five weapon rows of 232 each, plus 10 and 227.
        Assert.Equal(5 * 232 + 10 + 227, EquipmentView.Instance.WeaponView.ContentTrans.sizeDelta.y);
        // On a fresh save weapon 1 is equipped, with 0 of 2 copies at level 1. Weapon 3 is not
        // owned, so its name is hidden and it cannot level up.
        Assert.True(WeaponCell(0).EquipedTxtObj.activeSelf);
        Assert.Equal(new[] { "Short Sword", "Damage 10", "Lv1", "0/2" }, new[] { WeaponCell(0).NameTxt.text, WeaponCell(0).DescTxt.text, WeaponCell(0).LevelTxt.text, WeaponCell(0).CountTxt.text });
        Assert.Equal("??????", WeaponCell(2).NameTxt.text);
        Assert.False(WeaponCell(2).LevelUpBtn.enabled);
        Assert.True(WeaponCell(1).TagNewObj.activeSelf);
        Assert.False(EquipmentDataManager.Instance.IsShowNewTagWeapon(2));
        // Equipping cell 1 selects weapon id 2, turns cell 0 back to an equip button and clears
        // cell 1's new badge.
        Run("WeaponCell/Cell1.OnClickEquip");
        Assert.Equal(2, DataManager.Instance.WeaponId);
        Assert.True(WeaponCell(1).EquipedTxtObj.activeSelf);
        Assert.True(WeaponCell(0).EquipBtnObj.activeSelf);
        Assert.False(WeaponCell(1).TagNewObj.activeSelf);
    }

    [Fact]
    public void LevelUpSpendsCopiesAndGoldAndRollsTheDamage()
    {
        Start("Weapon1=3,1,0 Gold=150", "StartView.OnClickEquip", "WeaponCell/Cell0.OnClickLevelUp");
        var view = WeaponLevelUpView.Instance;
        // Weapon 1 has 3 copies here, so leveling it costs 100 gold and adds 3 damage.
        Assert.Equal("Damage 10<#ff0000>(+3)</color>", view.ValueTxt.text);
        Assert.Equal("100", view.GoldTxt.text);
        Assert.True(view.BtnObj.activeSelf);
        Run("WeaponLevelUpView.OnClickLevelUp");
        Assert.Equal(50, DataManager.Instance.Gold);
        Assert.Equal("50", EquipmentView.Instance.GoldTxt.text);
        // Gold drops to 150 - 100 = 50. Copies drop to 3 - 2 = 1 of the 4 the next level needs, so
        // 3 more are to be found and the button hides.
        Assert.Equal(new[] { "Lv2", "1/4", "Find 3 more\n copies to LVL" }, new[] { view.LevelTxt.text, view.CountTxt.text, view.NoEnoughCountTxt.text });
        Assert.Equal(75, ((RectTransform)view.CountProgressCoverTrans).sizeDelta.x);
        Assert.False(view.BtnObj.activeSelf);
        Assert.NotEqual("Damage 13", WeaponCell(0).DescTxt.text);
        // The cell's damage and level texts catch up only after 0.3 s.
        Run("wait 0.3");
        Assert.Equal("Damage 13", WeaponCell(0).DescTxt.text);
        Assert.Equal("Lv2", WeaponCell(0).LevelTxt.text);
        // With 1 of 4 copies, a second click spends nothing.
        Run("WeaponLevelUpView.OnClickLevelUp");
        Assert.Equal(50, DataManager.Instance.Gold);
    }

    [Fact]
    public void MaxLevelWeaponShowsMax()
    {
        Start("Weapon1=7,5,0 Gold=5000", "StartView.OnClickEquip", "WeaponCell/Cell0.OnClickLevelUp");
        // At level 5 the count reads MAX beside the 7 copies. WeaponLevelUp refuses, and no badge
        // shows despite 5000 gold.
        Assert.Equal("7/MAX", WeaponCell(0).CountTxt.text);
        Assert.Equal("MAX", WeaponLevelUpView.Instance.NoEnoughCountTxt.text);
        Assert.False(EquipmentDataManager.Instance.WeaponLevelUp(1));
        Assert.False(StartView.EquipmentBtnTagLevelUpObj.activeSelf);
    }

    [Fact]
    public void OwnedShieldEquipsAndComesOff()
    {
        Start("Shield2=0", "StartView.OnClickEquip", "EquipmentView.OnClickShieldTab");
        // Shield 1 is not owned and stays locked. Owned shield 2 equips, and taking it off sets
        // ShieldId back to 0.
        Assert.True(ShieldCell(0).BtnLockObj.activeSelf);
        Assert.Equal("Braves 2 hits", ShieldCell(1).DescTxt.text);
        Run("ShieldCell/Cell1.OnClickEquip");
        Assert.Equal(2, DataManager.Instance.ShieldId);
        Assert.True(ShieldCell(1).EquipNoBtnObj.activeSelf);
        Run("ShieldCell/Cell1.OnClickEquipNo");
        Assert.Equal(0, DataManager.Instance.ShieldId);
        Assert.True(ShieldCell(1).EquipBtnObj.activeSelf);
    }

    [Fact]
    public void BuyingTheLastShieldUnlocksItAndDropsTheBuyRow()
    {
        Start("Shield1=0 Shield2=0 Shield3=0 Shield5=0 Gold=3500", "StartView.OnClickEquip", "EquipmentView.OnClickShieldTab");
        var view = EquipmentView.Instance.ShieldView;
        Assert.True(view.BuyBtn.enabled);
        // Cell 3, shield 4, the one shield not owned, sits below the buy row at -242 - 3 × 232.
        Assert.Equal(-242 - 3 * 232, ShieldCell(3).transform.localPosition.y);
        Run("ShieldView.OnClickBuy");
        // The shield costs 3000, taking gold from 3500 to 500. The buy row goes and the cells move
        // up by 232 to -10 - 3 × 232.
        Assert.Equal("500", EquipmentView.Instance.GoldTxt.text);
        Assert.False(view.BuyBgImg.gameObject.activeSelf);
        Assert.Equal(-10 - 3 * 232, ShieldCell(3).transform.localPosition.y);
        Assert.True(ShieldCell(3).BtnLockObj.activeSelf);
        // The bought shield stays locked until its unlock has run, which is done by 1.6 s.
        Run("wait 1.6");
        Assert.False(ShieldCell(3).BtnLockObj.activeSelf);
        Assert.True(ShieldCell(3).EquipBtnObj.activeSelf);
    }

    [Fact]
    public void ShieldBuyNeedsGold()
    {
        Start("Gold=2999", "StartView.OnClickEquip", "EquipmentView.OnClickShieldTab", "ShieldView.OnClickBuy");
        // 2999 is one short of 3000, so buying is disabled, the no-coin icon shows and all five
        // shields stay unowned.
        Assert.False(EquipmentView.Instance.ShieldView.BuyBtn.enabled);
        Assert.True(EquipmentView.Instance.ShieldView.CoinIconNoObj.activeSelf);
        Assert.Equal(5, EquipmentDataManager.Instance.ShieldNotGotIdList.Count);
    }
}
