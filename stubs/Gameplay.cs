/*
 * Stand-ins for the game's combat, which is not part of this UI code: the level flow (GameControl),
 * the player (PlayerMgr), the enemies' progress through the level (EnemyManager) and the player's
 * skins (SkinManager). They keep only the state the UI reads; the host's commands play the game's
 * events (kills, head shots, boss, death, victory) by calling the UI directly.
 */
using UnityEngine;

public class GameControl
{
    public static GameControl Instance { get; private set; } = new GameControl();

    public bool IsPlaying;

    /// <summary>isNewLevel is false when a rewarded continue resumes the level.</summary>
    public void StartGame(bool isNewLevel)
    {
        IsPlaying = true;
        if (isNewLevel)
        {
            EnemyManager.Instance.Progress = 0;
        }
        StartView.Instance.InOrLeavingGame(true);
    }

    public void ExitGame()
    {
        IsPlaying = false;
        StartView.Instance.InOrLeavingGame(false);
    }
}

public class PlayerMgr
{
    public static PlayerMgr Instance { get; private set; } = new PlayerMgr();

    public void EnterOrExitGame(bool isEnter)
    {
        Debug.Log("Player: " + (isEnter ? "enters" : "leaves") + " the game");
    }

    public void CreatePlayer()
    {
        Debug.Log("Player: created");
    }

    public void ScalePlayer(bool isNormal)
    {
        Debug.Log("Player: scaled " + (isNormal ? "back" : "down"));
    }
}

public class EnemyManager
{
    public static EnemyManager Instance { get; private set; } = new EnemyManager();

    /// <summary>Share of the level's enemies beaten, 0 to 1.</summary>
    public float Progress;
}

public class SkinManager
{
    public static SkinManager Instance { get; private set; } = new SkinManager();

    public int SkinIndex;

    public void ChangeSkin()
    {
        SkinIndex++;
        Debug.Log("Skin: " + SkinIndex);
    }
}
