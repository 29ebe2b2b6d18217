using UnityEngine;

namespace ElbeLor.Pelnoro.Core
{
    /// <summary>
    /// Loads levels into the WordRegion and the Pan, and moves the player on when a level is won.
    /// </summary>
    public class GameLogic : MonoBehaviour
    {
        public static GameLogic instance;

        public static GameLogic Instance
        {
            get { return instance; }
        }

        public bool touchEnabled;
        public bool tapToContinueEnabled;
        // "Level" or "Chapter": what the last win finished.
        public string winType;

        void Awake()
        {
            instance = this;
        }

        public void LoadLevel(int level)
        {
            LevelData levelData = LevelManager.Instance.ReadLevelData(level);
            WordRegion.Instance.Load(levelData);
            Pan.Instance.LoadLetters(levelData.BaseLetters);
            touchEnabled = true;
        }

        /// <summary>
        /// Level and Chapter move on only when the frontier level was played, not a replayed one.
        /// The level's saved progress is dropped, and the win waits for a tap.
        /// </summary>
        public void OnComplete()
        {
            UserRecord user = UserData.Instance.GetService();
            if (user.CurrentLevel == user.Level)
            {
                user.Level++;
                user.Chapter = LevelManager.Instance.GetChapter(user.Level);
            }
            user.HasSavedProgress = false;

            // The last level of a chapter wins the chapter.
            int chapter = LevelManager.Instance.GetChapter(user.CurrentLevel);
            winType = LevelManager.Instance.GetChapter(user.CurrentLevel + 1) != chapter ? "Chapter" : "Level";
            Debug.Log("level " + user.CurrentLevel + " complete, win " + winType);
            DialogController.Instance.ShowDialog(winType == "Chapter" ? "ChapterWinDlg" : "GameWinDlg");

            UserData.Instance.Save();
            tapToContinueEnabled = true;
        }

        /// <summary>
        /// Loads the next level in this scene, so timers of the scene's objects carry on.
        /// </summary>
        public void NextLevel()
        {
            UserRecord user = UserData.Instance.GetService();
            user.CurrentLevel++;
            user.CurrentChapter = LevelManager.Instance.GetChapter(user.CurrentLevel);
            UserData.Instance.Save();

            tapToContinueEnabled = false;
            WordRegion.Instance.Clear();
            LoadLevel(user.CurrentLevel);
        }
    }
}
