/*
 * Holds level layout data loaded from JSON resources and maps overall level numbers to chapters
 * using the per-chapter level counts in Config. LevelManager is a lazily created singleton whose
 * GameObject survives scene loads, and each ReadLevelData call replaces the shared levelData
 * field. GetChapter and GetChapterLevel both subtract chapter sizes one at a time until the
 * remainder fits inside a chapter.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core
{
    /// <summary>
    /// Field names match the keys of the level JSON, since JsonUtility fills public fields by name.
    /// </summary>
    [System.Serializable]
    public class LevelData{

        public string BaseLetters;
        public string BaseLetterOrder;
        public int Row;
        public int Col;
        public int WordLibBegin;
        public int WordLibEnd;
        public int WordLengthMin;
        public int CombinationMin;
        public int CombinationMax;
        public string[] Answers;
        public string[] ExtraWords;
        public char[] WordMap;
        public char[] CoinWordMap;
        public int WordCoinNum;
    }

	public class LevelManager : MonoBehaviour {

		private static LevelManager instance = null;
		public static LevelManager Instance {
			get {
				// First access creates a GameObject carrying this component, and DontDestroyOnLoad
				// keeps it across scene changes.
				if (instance == null) {
					GameObject go = new GameObject ();
					go.name = "LevelManager";
					instance = go.AddComponent<LevelManager>();
					DontDestroyOnLoad (go);
				}
				return instance;
			}
		}

        public LevelData levelData;
        int[][] structBubbleMap;
        public int structBubbleMapSize;
        public int activeRow;
         
		void Awake () {

            Debug.Log("Awake");
		}

        public LevelData ReadLevelData(int level){
            Debug.Log("Read Level Data" + level);
            // Level 3 loads Resources/Levels/Level_3; if no such asset exists, Resources.Load
            // returns null and reading .text throws.
            string levelDataFile = "Levels/Level_"+ level;
            TextAsset LevelDataJson = Resources.Load(levelDataFile) as TextAsset;
            Debug.Log("levelDataFile " + levelDataFile);
            levelData = JsonUtility.FromJson<LevelData>(LevelDataJson.text);  

            return levelData;  
        }

        // get the current chapter user in
        public int GetChapter(int level){


            // With ChapterInfo [10, 15]: level 8 gives 8-10 <= 0, so chapter 1; level 22 gives
            // 22-10=12, then 12-15 <= 0, so chapter 2; level 30 leaves 5 after both chapters and
            // returns -1.
            int tmpLevel = level;
            for (int i = 0; i < Config.Instance.ChapterInfo.Count;i++ )
            {
                if (tmpLevel - Config.Instance.ChapterInfo[i] <= 0)
                {
                    return i+1;
                }
                tmpLevel = tmpLevel - Config.Instance.ChapterInfo[i];
                

            }
            return -1;
             
        }

        
        public int GetChapterLevel(int chapter)
        {
            Debug.Log("get for chapter " + chapter);
            // Starts from the user's saved Level rather than a parameter and subtracts chapter
            // sizes up to index chapter inclusive, giving the level's position inside its chapter.
            // With ChapterInfo [10, 15], Level 22 and chapter 1: 22-10=12, then 12-15 <= 0, so it
            // returns 12. A chapter index past the list end throws.
            int tmpLevel = UserData.Instance.GetService().Level;
            // 0 means to forbid to switch chapter
            for (int i = 0; i <= chapter; i++)
            {
                
                if (tmpLevel - Config.Instance.ChapterInfo[i] <= 0)
                {
                    return tmpLevel;
                }
                tmpLevel = tmpLevel - Config.Instance.ChapterInfo[i]; 
            }

            return 0;
        }


	}
}
