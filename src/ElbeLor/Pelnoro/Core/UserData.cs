using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ElbeLor.Pelnoro.Core
{
    /// <summary>
    /// The player's saved record. Level and Chapter are the furthest reached (1-based);
    /// CurrentLevel and CurrentChapter are the ones being played. The rest is the progress inside
    /// ProgressLevel, kept while HasSavedProgress is set.
    /// </summary>
    [System.Serializable]
    public class UserRecord
    {
        public int Level = 1;
        public int Chapter = 1;
        public int CurrentLevel = 1;
        public int CurrentChapter = 1;
        public int Coin = 100;

        public bool HasSavedProgress;
        public int ProgressLevel;
        public bool[] HintWordMap;
        public bool[] FillWordMap;
        public List<string> FilledWords;
        public List<string> FoundExtraWords;
        public Dictionary<string, int> HintCount;

        public int LevelExtraWordFound;
        public int ExtraWordLevel;
        public int ExtraWordRewardedLevel;
        public bool FirstExtraWordTriggered;
    }

    public class UserData
    {
        private static UserData instance = null;

        public static UserData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserData();
                }
                return instance;
            }
        }

        public bool dataLoaded;

        UserRecord record;

        string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "userdata.json"); }
        }

        /// <summary>
        /// Reads the saved record, or starts a new one at level 1 when none was saved.
        /// </summary>
        public void Load()
        {
            if (File.Exists(FilePath))
            {
                record = JsonUtility.FromJson<UserRecord>(File.ReadAllText(FilePath));
            }
            else
            {
                record = new UserRecord();
            }
            dataLoaded = true;
            Debug.Log("user data loaded: level " + record.Level + ", coins " + record.Coin);
        }

        public void Save()
        {
            File.WriteAllText(FilePath, JsonUtility.ToJson(record));
        }

        public UserRecord GetService()
        {
            return record;
        }
    }
}
