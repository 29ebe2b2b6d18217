using System.Collections.Generic;

namespace ElbeLor.Pelnoro.Conf
{
    public class Config
    {
        static readonly Config instance = new Config();

        public static Config Instance
        {
            get { return instance; }
        }

        // Levels in each chapter, in order: chapter 1 holds levels 1 and 2, chapter 2 levels 3
        // and 4.
        public List<int> ChapterInfo = new List<int> { 2, 2, 2 };
        // Coins for finishing a chapter.
        public int ChapterReward = 20;
        // Coins for each '$' cell that a found word reveals.
        public int LetterCoin = 2;
        public int HintPrice = 25;
        // Extra words to find for each prize step.
        public int[] extraWordRequire = { 2, 5 };
    }
}
