using UnityEngine;

namespace ElbeLor.Pelnoro.Core
{
    /// <summary>
    /// One square of the grid. An empty square has no cellBg; content is its letter from the
    /// level's WordMap; letter and coin are the objects shown on it.
    /// </summary>
    public class Cell
    {
        public int row;
        public int col;
        public GameObject cellBg;
        public char content;
        public bool filled;
        public bool empty;
        public bool hinted;
        public GameObject coin;
        public GameObject letter;
    }
}
