/*
 * Switches between the start screen and play. Both live in one scene, so switching shows the
 * screen; entering play also clears the score and starts a new level.
 */
using UnityEngine;

namespace ZY
{
    public enum EnumSceneID
    {
        START,
        PLAY
    }

    public class SceneMgr : MonoBehaviour
    {
        public static SceneMgr Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        public void SwitchToScene(EnumSceneID sceneID)
        {
            if (sceneID == EnumSceneID.PLAY)
            {
                PlayView.Instance.Show();
                DataManager.Instance.ChangeCurScore(int.MinValue);
                GameControl.Instance.StartGame(true);
            }
            else
            {
                StartView.Instance.Show();
            }
        }
    }
}
