/*
 * Handles the settings panel. It toggles sound, opens the review page and a social page through
 * the platform URL handler, restores purchases and opens the leaderboard.
 */
using HedgehogTeam.EasyTouch;
using ZALRIZA;
using UnityEngine;

public class SetView : MonoBehaviour
{
    public GameObject SoundObj;
    public GameObject SoundNoObj;

    public void OnClickSound()
    {
        bool _isPlaySound = AudioManager.Instance.IsPlaySound;
        // Flips the stored setting and shows exactly one of the two sound icons to match the new
        // state.
        _isPlaySound = !_isPlaySound;
        AudioManager.Instance.IsPlaySound = _isPlaySound;
        SoundObj.SetActive(_isPlaySound);
        SoundNoObj.SetActive(!_isPlaySound);
    }

    public void OnClickComment()
    {
        Application.OpenURL("itms-apps://itunes.apple.com/cn/app/idYOUR_APP_ID?mt=8&action=write-review");
    }

    public void OnClickFacebook()
    {
        Application.OpenURL("https://www.facebook.com/example-studio-000000000000000/");
    }

    public void OnClickRestore()
    {
        // Delegates the restore to the purchase manager.
        IOSPurchaseManager.Instance.RestorePurchases();
    }
    public void OnClickRank()
    {
        GameCenterManager.Instance.OpenRankList();
    }

    public void Show()
    {
        // The icons are synced from the saved setting before the panel becomes visible.
        bool _isPlaySound = AudioManager.Instance.IsPlaySound;
        SoundObj.SetActive(_isPlaySound);
        SoundNoObj.SetActive(!_isPlaySound);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
