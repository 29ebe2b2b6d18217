/*
 * Builds and runs the crossword board for one level. Load sizes square cells to fit this
 * RectTransform and creates a background for every non-space character of the level's WordMap. It
 * then maps each answer to its run of cells, and either restores saved progress for the same level
 * or resets it. CheckAnswer takes a submitted word: an unfound answer reveals its cells, an
 * unfound extra word flies a particle to the prize button, and anything else only recolours the
 * preview. ShowHint reveals one letter at a time, and CheckAndFillWord promotes an answer whose
 * cells are all hinted or filled into a found word. Progress is kept in UserData's service as flat
 * bool maps indexed row * cellCol + col, plus found-word lists and hint offsets, and is rewritten
 * after each change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core
{
    /// <summary>
    /// Scene component that works as a singleton: Awake stores the instance, so Instance stays null
    /// until Awake has run and then refers to the last WordRegion that woke.
    /// </summary>
    public class WordRegion : MonoBehaviour
    {
		public Camera camera;
        public TextPreview textPreview;

        int numWords;
        int numCol;
        int numRow;
        /// <summary>
        /// Gap between neighbouring cells and between the outer cells and the region's edges, so a
        /// row of Col cells uses Col + 1 gaps in the size formula.
        /// </summary>
        int cellGap = 6;
        /// <summary>
        /// Side length of every square cell, set by Load. Letters are drawn at 0.95 of it, and
        /// particles are scaled by cellSize / 100.
        /// </summary>
        float cellSize;
        float startFirstColX;
        bool hasLongLine;

        /// <summary>
        /// Combo counter. It grows by one for each new answer or new extra word and drops to 0 on
        /// an empty word, an already found word, or a wrong word longer than one letter.
        /// </summary>
        int currHit;

        List<string> validWords = new List<string>();

        RectTransform rt;

        public GameObject cell;
        public GameObject letter;

        public GameObject rewardCoin;
        public GameObject topCoinImg;
        public GameObject topPrizeBtn;
        public GameObject canvas;

        public bool cheerDisplaying;
        /// <summary>
        /// Answers found in this level. Completion is detected when its count equals
        /// levelData.Answers.Length.
        /// </summary>
        List<string> filledWords = new List<string>();
        /// <summary>
        /// Extra words found in this level, checked so that the same extra word is rewarded only
        /// once.
        /// </summary>
        List<string> foundExtraWords = new List<string>();

        /// <summary>
        /// Indexed [row, col], matching WordMap index row * cellCol + col. Every position gets a
        /// Cell, including blanks, which are marked empty and have no cellBg.
        /// </summary>
        Cell[,] cellTable;
        int cellRow;
        int cellCol;

        // The coins in flight. Every flight takes 0.6 s, so they land in the order they started.
        Queue<GameObject> rewards = new Queue<GameObject>();
        /// <summary>
        /// Maps each answer to its cells in reading order, so index k is the cell of the answer's
        /// k-th letter. InitWordIndex fills it, and CheckAnswer, ShowHint and CheckAndFillWord read
        /// it.
        /// </summary>
        Dictionary<string, List<Cell>> answerInfo = new Dictionary<string, List<Cell>>();

        /// <summary>
        /// For each answer still open, the index of the next letter ShowHint may reveal. Found
        /// answers are removed, so its keys are the answers still to find.
        /// </summary>
        Dictionary<string, int> hintCount = new Dictionary<string, int>();

        /// <summary>
        /// Particle of the latest extra-word flight. showFindExtraWordEnd schedules destruction of
        /// whatever this refers to when a flight ends.
        /// </summary>
        GameObject extraWordObject;

        static WordRegion instance;

        public static WordRegion Instance
        {
            get
            {
                return instance;
            }
        }

        GameObject transition;

        /// <summary>
        /// Level set by Load. CheckAnswer reads a local copy from LevelManager instead.
        /// </summary>
        LevelData levelData;

        void Awake()
        {
            instance = this;

            rt = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Builds a new board. It expects positive Row and Col and WordMap (and CoinWordMap, when
        /// present) to hold at least Row * Col characters in row-major order.
        /// </summary>
        public void Load(LevelData _levelData)
        {
            levelData = _levelData;
            cellRow = levelData.Row;
            cellCol = levelData.Col;
            currHit = 0;

            RectTransform rectTransform = (RectTransform)transform;

            // Candidate cell sizes in each direction. Example: width 600, Col 5, gap 6 gives (600
            // - 36) / 5 = 112.8; height 400, Row 3 gives (400 - 24) / 3 ≈ 125.3.
            float cellSizeHor = (rectTransform.rect.width - (levelData.Col + 1) * cellGap) / levelData.Col;
            float cellSizeVer = (rectTransform.rect.height - (levelData.Row + 1) * cellGap) / levelData.Row;
            float offsetX = 0;
            float offsetY = 0;
            // Takes the smaller candidate so square cells fit both ways, and turns the leftover on
            // each axis into a centring offset. In the example, 112.8 wins, offsetX = (600 - 564 -
            // 24) / 2 = 6 and offsetY = (400 - 338.4 - 12) / 2 = 24.8.
            if (cellSizeVer >= cellSizeHor)
            {
                offsetX = (rectTransform.rect.width - cellSizeHor * cellCol - (cellCol - 1) * cellGap) / 2;
                offsetY = (rectTransform.rect.height - cellSizeHor * cellRow - (cellRow - 1) * cellGap) / 2;
                cellSize = cellSizeHor;
            }
            else
            {
                offsetX = (rectTransform.rect.width - cellSizeVer * cellCol - (levelData.Col - 1) * cellGap) / 2;
                offsetY = (rectTransform.rect.height - cellSizeVer * cellRow - (levelData.Row - 1) * cellGap) / 2;
                cellSize = cellSizeVer;
            }

            cellTable = new Cell[cellRow, cellCol];

            for (int i = 0; i < cellRow; i++)
            {
                for (int j = 0; j < cellCol; j++)
                {
                    cellTable[i, j] = new Cell();
                    cellTable[i, j].row = i;
                    cellTable[i, j].col = j;
                    // A space in WordMap is a blank square. Any other character is the letter that
                    // cell must eventually show.
                    if (levelData.WordMap[i * cellCol + j] != ' ')
                    {
                        GameObject newCell = Object.Instantiate(cell, Vector3.zero, Quaternion.identity);
                        newCell.transform.SetParent(transform, false);

                        float offsetWorldWidthInterval = (rectTransform.rect.width - rectTransform.rect.height) / 2;

                        // Converts column and row into localPosition measured from the region's
                        // centre, with rows going downward. In the example, cell (0, 0) lands at x
                        // = 56.4 - 300 + 6 = -237.6 and y = 400 - 56.4 - 200 - 24.8 = 118.8.
                        float xPos = j * cellSize + cellSize / 2 + cellGap * j - rectTransform.rect.width / 2 + offsetX;
                        float yPos = rectTransform.rect.height - i * cellSize - cellSize / 2 - cellGap * i - rectTransform.rect.height / 2 - offsetY;

                        cellTable[i, j].cellBg = newCell;
                        cellTable[i, j].content = levelData.WordMap[i * cellCol + j];
                        cellTable[i, j].filled = false;
                        cellTable[i, j].empty = false;

                        newCell.transform.localScale = new Vector3(1f, 1f, 1f);
                        newCell.transform.localPosition = new Vector3(xPos, yPos, 0);

                        RectTransform rectCellTf = (RectTransform)newCell.transform;
                        rectCellTf.sizeDelta = new Vector2(cellSize, cellSize);

                        // A '$' in CoinWordMap marks a coin cell. It gets a full-size star image,
                        // stored as coin, which is destroyed whenever that cell's letter is
                        // revealed.
                        if (levelData.CoinWordMap != null)
                        {
                            if (levelData.CoinWordMap[i * cellCol + j] == '$')
                            {
                                GameObject wordDisplay = Object.Instantiate(letter);
                                wordDisplay.transform.SetParent(cellTable[i, j].cellBg.transform);

                                Sprite wordSprite = Resources.Load<Sprite>("Words/star");
                                wordDisplay.GetComponent<Image>().sprite = wordSprite;

                                wordDisplay.transform.localScale = new Vector3(1f, 1f, 1f);
                                wordDisplay.transform.localPosition = new Vector3(0, 0, 0);

                                RectTransform rt = (RectTransform)wordDisplay.transform;
                                rt.sizeDelta = new Vector2(cellSize, cellSize);

                                cellTable[i, j].coin = wordDisplay;
                            }
                        }
    				}
    				else
    				{
    					cellTable[i, j].empty = true;
    				}
    			}
            }

            // Must run after cellTable is filled, because answerInfo stores references to these
            // Cell objects.
            InitAnswerIndexs();

            // Saved maps are applied only when they belong to the level now being loaded;
            // otherwise the saved state is reset.
            if (UserData.Instance.GetService().HasSavedProgress == true && UserData.Instance.GetService().ProgressLevel == UserData.Instance.GetService().CurrentLevel)
            {
                CreateFromProgress();
            }
            else
            {
                CreateNew();
            }
        }

        /// <summary>
        /// Rebuilds revealed letters from the saved maps: hinted cells get a letter at 0.6 alpha
        /// and filled cells a fully opaque one, each removing the cell's coin star. It also
        /// restores the found-word lists and hint offsets.
        /// </summary>
        public void CreateFromProgress()
        {
            Debug.Log("CreateFromProgress");
            //hintWords
            if (UserData.Instance.GetService().HintWordMap != null)
            {
                for (int i = 0; i < cellRow; i++)
                {
                    for (int j = 0; j < cellCol; j++)
                    {
                        if (UserData.Instance.GetService().HintWordMap[i * cellCol + j] == true)
                        {
                            GameObject wordDisplay = Object.Instantiate(letter);
                            wordDisplay.transform.SetParent(cellTable[i, j].cellBg.transform);

                            Sprite wordSprite = Resources.Load<Sprite>("Words/" + cellTable[i, j].content);
                            wordDisplay.GetComponent<Image>().sprite = wordSprite;

                            wordDisplay.transform.localScale = new Vector3(1f, 1f, 1f);
                            wordDisplay.transform.localPosition = new Vector3(0, 0, 0);

                            Color c = wordDisplay.GetComponent<Image>().color;
                            c.a = 0.6f;
                            wordDisplay.GetComponent<Image>().color = c;

                            RectTransform rt = (RectTransform)wordDisplay.transform;
                            rt.sizeDelta = new Vector2(cellSize * 0.95f, cellSize * 0.95f);

                            cellTable[i, j].letter = wordDisplay;
                            cellTable[i, j].hinted = true;

                            if (cellTable[i, j].coin != null)
                            {
                                Destroy(cellTable[i, j].coin);
                                cellTable[i, j].coin = null;
                            }
						}
					}
                }
            }
            else
            {
                // A missing map is replaced with an all-false array of board size, so SaveHints
                // and SaveFills can later write into it by index.
                UserData.Instance.GetService().HintWordMap = new bool[cellRow * cellCol];
            }

            //fills
            if (UserData.Instance.GetService().FillWordMap != null)
            {
                Debug.Log("Fill Word Map Not null");
                for (int i = 0; i < cellRow; i++)
                {
                    for (int j = 0; j < cellCol; j++)
                    {
                        if (UserData.Instance.GetService().FillWordMap[i * cellCol + j] == true)
                        {
                            Debug.Log("row col " + i + " " + j + "filled");
                            GameObject wordDisplay = Object.Instantiate(letter);
                            wordDisplay.transform.SetParent(cellTable[i, j].cellBg.transform);

                            Sprite wordSprite = Resources.Load<Sprite>("Words/" + cellTable[i, j].content);
                            wordDisplay.GetComponent<Image>().sprite = wordSprite;

                            wordDisplay.transform.localScale = new Vector3(1f, 1f, 1f);
                            wordDisplay.transform.localPosition = new Vector3(0, 0, 0);

                            RectTransform rt = (RectTransform)wordDisplay.transform;
                            rt.sizeDelta = new Vector2(cellSize * 0.95f, cellSize * 0.95f);

                            cellTable[i, j].letter = wordDisplay;
                            cellTable[i, j].filled = true;

                            if (cellTable[i, j].coin != null)
                            {
                                Destroy(cellTable[i, j].coin);
                                cellTable[i, j].coin = null;
                            }
						}
					}
                }
            }
            else
            {
                UserData.Instance.GetService().FillWordMap = new bool[cellRow * cellCol];
            }

            //filledWords
            if (UserData.Instance.GetService().FilledWords != null)
            {
                // Copies are taken, so later edits to the in-memory lists don't change the saved
                // lists directly.
                filledWords = new List<string>(UserData.Instance.GetService().FilledWords);
            }
            if (UserData.Instance.GetService().FoundExtraWords != null)
            {
                foundExtraWords = new List<string>(UserData.Instance.GetService().FoundExtraWords);
            }
            //hintCount
            if (UserData.Instance.GetService().HintCount != null)
            {
                // An empty saved dictionary, as written by CreateNew, means no hint has been used,
                // so every answer starts at offset 0. When HintCount is null, hintCount keeps
                // whatever it already held.
                if (UserData.Instance.GetService().HintCount.Count > 0)
                {
                    hintCount = new Dictionary<string, int>(UserData.Instance.GetService().HintCount);
                }
                else
                {
                    hintCount.Clear();
                    foreach (string answer in levelData.Answers)
                    {
                        hintCount.Add(answer, 0);
                    }
                }
            }

            UserData.Instance.GetService().ProgressLevel = UserData.Instance.GetService().CurrentLevel;
        }

        /// <summary>
        /// Starts the level fresh: clears found extra words, sets every answer's hint offset to 0
        /// and replaces all saved progress with empty lists and all-false maps of board size.
        /// filledWords is emptied by Clear, not here.
        /// </summary>
        public void CreateNew()
        {
            Debug.Log("CreateNew");
            foundExtraWords.Clear();
            //init hint count
            hintCount.Clear();
            foreach (string answer in levelData.Answers)
            {
                hintCount.Add(answer, 0);
            }
            UserData.Instance.GetService().FilledWords = new List<string>();
            UserData.Instance.GetService().FoundExtraWords = new List<string>();
            // Saved as empty rather than as a copy of hintCount. CreateFromProgress reads an empty
            // dictionary as "all offsets 0".
            UserData.Instance.GetService().HintCount = new Dictionary<string, int>();
            UserData.Instance.GetService().HintWordMap = new bool[cellRow * cellCol];
            UserData.Instance.GetService().FillWordMap = new bool[cellRow * cellCol];
            UserData.Instance.GetService().ProgressLevel = UserData.Instance.GetService().CurrentLevel;
        }

        /// <summary>
        /// Searches WordMap for a run of letters that spells answerWord exactly and stores that
        /// run's cells in answerInfo. It tries each cell holding the answer's first letter, first
        /// as the start of a horizontal run and then of a vertical one. A run begins after a blank
        /// or at the edge and ends before a blank or at the edge, so a word that is only part of a
        /// longer run never matches. Example: row "CAT " matches "CAT" at columns 0 to 2. The first
        /// match wins; false means no run spells the answer.
        /// </summary>
        public bool InitWordIndex(string answerWord)
        {
            for (int i = 0; i < levelData.Row; i++)
            {
                for (int j = 0; j < levelData.Col; j++)
                {
                    if (levelData.WordMap[i * levelData.Col + j] == answerWord[0])
                    {
                        // && binds tighter than ||, so this reads (j > 0 && left neighbour is
                        // blank) || j == 0: the cell starts a horizontal run.
                        if (j > 0 && levelData.WordMap[i * levelData.Col + j - 1] == ' ' || j == 0)
                        {
                            List<Cell> cellListH = new List<Cell>();

                            int k = j + 1;

                            string tempWord = levelData.WordMap[i * levelData.Col + j].ToString();

                            cellListH.Add(cellTable[i, j]);

                            if (k < levelData.Col)
                            {
                                k = j + 1;
                                while (k < levelData.Col)
                                {
                                    if (levelData.WordMap[i * levelData.Col + k] != ' ')
                                    {
                                        tempWord += levelData.WordMap[i * levelData.Col + k].ToString();
                                        cellListH.Add(cellTable[i, k]);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    k++;
                                }
                            }

                            if (tempWord == answerWord)
                            {
                                answerInfo[answerWord] = cellListH;
                                return true;
                            }
                        }

                        // The same test upward: the cell starts a vertical run when the cell above
                        // is blank or it sits in row 0.
                        if (i > 0 && levelData.WordMap[(i - 1) * levelData.Col + j] == ' ' || i == 0)
                        {
                            List<Cell> cellListV = new List<Cell>();

                            cellListV.Add(cellTable[i, j]);

                            int k = i + 1;

                            string tempWord = levelData.WordMap[i * levelData.Col + j].ToString();

                            if (k < levelData.Row)
                            {
                                k = i + 1;
                                while (k < levelData.Row)
                                {
                                    if (levelData.WordMap[k * levelData.Col + j] != ' ')
                                    {
                                        tempWord += levelData.WordMap[k * levelData.Col + j].ToString();
                                        cellListV.Add(cellTable[k, j]);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    k++;
                                }
                            }

                            if (tempWord == answerWord)
                            {
                                answerInfo[answerWord] = cellListV;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Maps every answer to its cells. An answer with no matching run is only logged and gets
        /// no answerInfo entry.
        /// </summary>
        public void InitAnswerIndexs()
        {
            foreach (string answerWord in levelData.Answers)
            {
                if (InitWordIndex(answerWord) != true)
                {
                    Debug.Log("can not fill answer");
                }
            }
        }

        /// <summary>
        /// Copies each cell's hinted flag into the saved flat map, which must already have board
        /// size. It doesn't call UserData.Instance.Save; callers do that.
        /// </summary>
        public void SaveHints()
        {
            for (int i = 0; i < cellRow; i++)
            {
                for (int j = 0; j < cellCol; j++)
                {
                    UserData.Instance.GetService().HintWordMap[i * cellCol + j] = cellTable[i, j].hinted;
                }
            }
            UserData.Instance.GetService().HasSavedProgress = true;
        }

        /// <summary>
        /// Same as SaveHints for the filled flags, so a reload restores fully revealed letters.
        /// </summary>
        public void SaveFills()
        {
            for (int i = 0; i < cellRow; i++)
            {
                for (int j = 0; j < cellCol; j++)
                {
                    UserData.Instance.GetService().FillWordMap[i * cellCol + j] = cellTable[i, j].filled;
                }
            }
            UserData.Instance.GetService().HasSavedProgress = true;
        }

        /// <summary>
        /// Stores a copy of the current hint offsets. Answers already found are absent, because
        /// they were removed from hintCount.
        /// </summary>
        public void SaveHintCount()
        {
            UserData.Instance.GetService().HintCount = new Dictionary<string, int>(hintCount);
            UserData.Instance.GetService().HasSavedProgress = true;
        }

        /// <summary>
        /// Appends the word to the saved FilledWords list and rewrites the whole fill map from
        /// cellTable, so it must run after the word's cells are marked filled.
        /// </summary>
        public void SaveFillWord(string word)
        {
            UserData.Instance.GetService().FilledWords.Add(word);
            Debug.Log("SaveFillWord " + word + " now is " + UserData.Instance.GetService().FilledWords.Count);
            SaveFills();
            UserData.Instance.GetService().HasSavedProgress = true;
        }

        /// <summary>
        /// The one save helper here that also calls UserData.Instance.Save, so an extra word is
        /// saved at once.
        /// </summary>
        public void SaveFoundExtraWords(string word)
        {
            UserData.Instance.GetService().FoundExtraWords.Add(word);
            UserData.Instance.GetService().HasSavedProgress = true;
            Debug.Log("SaveFoundExtraWords " + word + " now is " + UserData.Instance.GetService().FoundExtraWords.Count);
            UserData.Instance.Save();
        }

        /// <summary>
        /// Destroys the background and letter of every non-empty cell. Coin stars are children of
        /// the background, so they go with it. Only filledWords is emptied; answerInfo, hintCount
        /// and foundExtraWords are left for the next Load path to overwrite or reset.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < cellRow; i++)
            {
                for (int j = 0; j < cellCol; j++)
                {
                    Debug.Log("destroy " + i + j);
                    if (cellTable[i, j].empty == false)
                    {
                        Debug.Log("do destroy " + i + j);
                        Destroy(cellTable[i, j].cellBg);
                        Destroy(cellTable[i, j].letter);
                    }
                }
            }

            filledWords.Clear();
        }

        /// <summary>
        /// Records and saves the extra word before its animation starts. The count toward the
        /// extra-word prize only grows when the animation lands.
        /// </summary>
        public void ProcessFoundExtraWord(string checkWord)
        {
            AudioManager.Instance.PlayAudioEffect("extra word");
            foundExtraWords.Add(checkWord);
            SaveFoundExtraWords(checkWord);
            showFindExtraWord();
        }

        /// <summary>
        /// Spawns a particle at the preview text's position and moves it in canvas-local space to
        /// the prize button over 0.5 s. The end point is the button's screen point shifted so the
        /// screen centre is the origin, with z pushed to -10000. On arrival iTween calls
        /// showFindExtraWordEnd on this object.
        /// </summary>
        private void showFindExtraWord()
        {
            extraWordObject = Instantiate(Resources.Load("Particles/particle2")) as GameObject;
            extraWordObject.transform.SetParent(canvas.transform, false);

            var pos = Camera.main.WorldToScreenPoint(topPrizeBtn.transform.position);
            var endPos = new Vector3(pos.x - Camera.main.pixelWidth / 2, pos.y - Camera.main.pixelHeight / 2 + 15f, -10000);

            Vector2 anchor = textPreview.transform.position;

            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, anchor, canvas.GetComponent<Camera>(), out localPoint);
            extraWordObject.transform.localPosition = localPoint;

            iTween.MoveTo(extraWordObject, iTween.Hash(
                    "position", endPos,
                    "time", 0.5f,
                    "isLocal", true,
                    "easeType", iTween.EaseType.linear,
                    "oncomplete", "showFindExtraWordEnd",
                    "oncompletetarget", this.gameObject
                ));
        }

        /// <summary>
        /// Counts the found extra word toward the current extra-word level. Both checks use the
        /// level read before any increment. Example: with extraWordRequire[0] = 5, the fifth find
        /// advances ExtraWordLevel from 0 to 1, but only if ExtraWordRewardedLevel is also 0, and
        /// it shows the prize animation either way.
        /// </summary>
        private void showFindExtraWordEnd()
        {
            UserData.Instance.GetService().LevelExtraWordFound++;
            Debug.Log("LevelExtraWordFound " + UserData.Instance.GetService().LevelExtraWordFound);

            int extraWordLevel = UserData.Instance.GetService().ExtraWordLevel;

            if (UserData.Instance.GetService().LevelExtraWordFound >= Config.Instance.extraWordRequire[extraWordLevel])
            {
                if (UserData.Instance.GetService().ExtraWordRewardedLevel == UserData.Instance.GetService().ExtraWordLevel)
                {
                    UserData.Instance.GetService().ExtraWordLevel++;
                }
            }

            if (UserData.Instance.GetService().LevelExtraWordFound >= Config.Instance.extraWordRequire[extraWordLevel])
            {
                GameUIController.Instance.DisplayPrizeAnim();
            }

            // The particle is removed 3 seconds after it reaches the button.
            Destroy(extraWordObject, 3f);

            // The extra-word tutorial dialog is shown on the first extra word ever found and never
            // again.
            if (!UserData.Instance.GetService().FirstExtraWordTriggered)
            {
                DialogController.Instance.ShowDialog("ExtraWordTutorialDlg");
                UserData.Instance.GetService().FirstExtraWordTriggered = true;
            }
        }

        /// <summary>
        /// Handles a submitted word. An unfound answer falls through to the reveal code. An unfound
        /// extra word, an already found word and a wrong word each return early after recolouring
        /// and fading the preview. Note that a word listed both as answer and extra word takes the
        /// answer branch.
        /// </summary>
        public void CheckAnswer(string checkWord)
        {
            // An empty submission resets the combo and does nothing else.
            if (checkWord == string.Empty)
            {
                currHit = 0;
                return;
            }

            // Reads the level from LevelManager, shadowing the field set in Load for the rest of
            // this method.
            LevelData levelData = LevelManager.Instance.levelData;

            // Check if their found an answer
            if (levelData.Answers.Contains(checkWord) && !filledWords.Contains(checkWord))
            {
                Debug.Log("right");
                currHit += 1;  //combo
                ShowCheer();      //combo

            }
            else if (levelData.ExtraWords != null && levelData.ExtraWords.Contains(checkWord) && !foundExtraWords.Contains(checkWord))
            {
                Debug.Log("Find Extra Word");
                LineDrawer.instance.RestoreLetterScales("Right");
                ProcessFoundExtraWord(checkWord);
                currHit += 1;  //combo
                ShowCheer();      //combo
                textPreview.SetValidColor();
                textPreview.FadeOut();
                return;
            }
            else
            {
                // Check if the word was already found
                if (filledWords.Contains(checkWord) || foundExtraWords.Contains(checkWord))
                {
                    Debug.Log("already found this word");
                    currHit = 0;  //combo
                    LineDrawer.instance.RestoreLetterScales("Exist");
                    textPreview.SetExistColor();
                    textPreview.FadeOut();
                    return;
                }

                // A single letter isn't counted as a wrong attempt: the combo survives and no
                // wrong sound or colour is used.
                if (checkWord.Length > 1)
                {

                    currHit = 0;  //combo
                    textPreview.SetWrongColor();
                    AudioManager.Instance.PlayAudioEffect("wrong answer");

                }
                if (!filledWords.Contains(checkWord))
                {
                    LineDrawer.instance.RestoreLetterScales("Error");
                }
                textPreview.FadeOut();
                return;
            }

            // On level 1, the second tutorial dialog opens 0.8 s after the first answer.
            // filledWords is still empty here because the word is added further down.
            if (UserData.Instance.GetService().Level == 1 && filledWords.Count == 0)
            {
                Timer.Schedule(this, 0.8f, () =>
                {
                    DialogController.Instance.ShowDialog("HowToPlayTutorialDlg2");
                });
            }

            // currHit was already incremented above, so the first answer of a streak (currHit 1)
            // plays "3 times right" and later ones play "answer".
            if (currHit > 1)
            {
                AudioManager.Instance.PlayAudioEffect("answer");
            }
            else
            {
                AudioManager.Instance.PlayAudioEffect("3 times right");
            }
            //find the cell and show word
            int totalGainCoin = 0;
            // A cell that already has a letter was hinted or revealed by a crossing answer: its
            // letter is made fully opaque and popped again. Any other cell gets a new letter. Only
            // new letters on '$' cells that weren't hinted add coins, so no cell pays twice.
            foreach (Cell cell in answerInfo[checkWord])
            {
                if (cell.coin != null)
                {
                    Destroy(cell.coin);
                    cell.coin = null;
                }
                if (cell.letter != null)
                {
                    // Starting from scale 0, the easeOutBack tween to 1 gives the letter its
                    // pop-in.
                    cell.letter.transform.localScale = new Vector3(0f, 0f, 1);

                    Color c = cell.letter.GetComponent<Image>().color;
                    c.a = 1;
                    cell.letter.GetComponent<Image>().color = c;

                    iTween.ScaleTo(cell.letter, iTween.Hash(
                        "speed", 3.2f, "easeType", iTween.EaseType.easeOutBack, "scale",
                            new Vector3(1f, 1f, transform.localScale.z)));

                    var cellPos = cell.letter.transform.position;

                    GameObject p = Instantiate(Resources.Load("Particles/particle1"), cell.letter.transform.parent) as GameObject;
                    p.transform.position = cellPos;

                    var pScale = p.transform.localScale;
                    // Particles are sized for a 100-unit cell: with cellSize 112.8 they grow to
                    // 1.128 times their prefab scale.
                    p.transform.localScale = new Vector3(pScale.x * cellSize / 100, pScale.y * cellSize / 100, pScale.z * cellSize / 100);

                    // Removed after twice the particle system's duration, so the effect can finish
                    // first.
                    Destroy(p, p.GetComponent<ParticleSystem>().main.duration * 2);

                    cell.filled = true;
                }
                else
                {

                    GameObject wordDisplay = Object.Instantiate(letter);
                    wordDisplay.transform.SetParent(cell.cellBg.transform);

                    Sprite wordSprite = Resources.Load<Sprite>("Words/" + cell.content);
                    wordDisplay.GetComponent<Image>().sprite = wordSprite;

                    wordDisplay.transform.localScale = new Vector3(0f, 0f, 1);
                    wordDisplay.transform.localPosition = new Vector3(0, 0, 0);

                    var wordPos = wordDisplay.transform.position;

                    GameObject p = Instantiate(Resources.Load("Particles/particle1"), wordDisplay.transform.parent) as GameObject;
                    p.transform.position = wordPos;

                    var pScale = p.transform.localScale;
                    p.transform.localScale = new Vector3(pScale.x * cellSize / 100, pScale.y * cellSize / 100, pScale.z * cellSize / 100);
                    Destroy(p, p.GetComponent<ParticleSystem>().main.duration * 2);

                    iTween.ScaleTo(wordDisplay, iTween.Hash(
                            "speed", 3.2f, "easeType", iTween.EaseType.easeOutBack, "scale",
                                new Vector3(1f, 1f, transform.localScale.z)));

                    cell.filled = true;
                    RectTransform rt = (RectTransform)wordDisplay.transform;
                    rt.sizeDelta = new Vector2(cellSize * 0.95f, cellSize * 0.95f);

                    int i = cell.row;
                    int j = cell.col;

                    if (levelData.CoinWordMap != null)
                    {
                        if (levelData.CoinWordMap[i * cellCol + j] == '$' && cell.hinted == false)
                        {
                            totalGainCoin += Config.Instance.LetterCoin;
                        }
                    }

                    cell.letter = wordDisplay;
                }
            }

            if (totalGainCoin > 0)
            {
                // One coin flight shows the total for the whole word and starts from the word's
                // last cell. The list has checkWord.Length entries because its run spelled the
                // word exactly.
                doRewardCoin(totalGainCoin, answerInfo[checkWord][checkWord.Length - 1]);
            }

            LineDrawer.instance.RestoreLetterScales("Right");
            // The order matters: the word enters filledWords and the saved list, the fill and hint
            // maps are rewritten, and the answer leaves hintCount so ShowHint never targets it
            // again. Only then is everything written by UserData.Instance.Save.
            filledWords.Add(checkWord);

            //progress
            SaveFillWord(checkWord);
            SaveHints();

            hintCount.Remove(checkWord);
            SaveHintCount();

            UserData.Instance.Save();

            textPreview.SetAnswerColor();
            textPreview.FadeOut();

            Debug.Log("filledWords.Count " + filledWords.Count);
            Debug.Log("levelData.Answers.Length " + levelData.Answers.Length);


            // Check if all answers have been found
            if (filledWords.Count == levelData.Answers.Length)
            {
                CheckGameComplete();
            }
        }

        /// <summary>
        /// Creates one coin object labelled with rewardNum at the cell's letter and moves it over
        /// 0.6 s to the top coin image, using the same centre-origin conversion as the extra-word
        /// flight. The cell must already have a letter. The coins are credited in rewardCoinFLyEnd,
        /// so the balance changes only on landing.
        /// </summary>
        void doRewardCoin(int rewardNum, Cell cell)
        {
            GameObject reward = Instantiate(rewardCoin);
            rewards.Enqueue(reward);
            reward.transform.SetParent(canvas.transform, false);

            var pos = Camera.main.WorldToScreenPoint(topCoinImg.transform.position);
            var endPos = new Vector3(pos.x - Camera.main.pixelWidth / 2, pos.y - Camera.main.pixelHeight / 2, 0);

            reward.transform.Find("Text").gameObject.GetComponent<Text>().text = rewardNum.ToString();

            Vector2 anchor = cell.letter.transform.position;

            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, anchor, canvas.GetComponent<Camera>(), out localPoint);
            reward.transform.localPosition = localPoint;

            iTween.MoveTo(reward, iTween.Hash(
                    "position", endPos,
                    "time", 0.6f,
                    "isLocal", true,
                    "easeType", iTween.EaseType.linear,
                    "oncomplete", "rewardCoinFLyEnd",
                    "oncompleteparams", rewardNum,
                    "oncompletetarget", this.gameObject
                ));
        }

        /// <summary>
        /// Coins are credited only when the fly animation finishes, and iTween passes the amount
        /// through "oncompleteparams". The coin that lands is the first one still in flight.
        /// </summary>
        void rewardCoinFLyEnd(int num)
        {
            Debug.Log("rewardCoinFLyEnd " + num);
            UserData.Instance.GetService().Coin += num;
            GameUIController.Instance.SetCoin(UserData.Instance.GetService().Coin);
            AudioManager.Instance.PlayAudioEffect("coins");
            Destroy(rewards.Dequeue());
        }

        /// <summary>
        /// Shows the combo banner for 0.8 s once currHit reaches 2. The word sprite index is
        /// currHit - 1, so 2 to 6 map to 1 to 5 and anything above 6 reuses 5. The banner is 1 for
        /// 2 and 3, 2 for 4 and 5, and 3 from 6 on. cheerDisplaying is true while the banner shows.
        /// </summary>
        void ShowCheer()      //combo
        {
            Debug.Log("Current combo is: " + currHit);    //combo
            if (currHit >= 2)                           //combo
            {
                cheerDisplaying = true;
                GameObject cheerPrefab = Instantiate(Resources.Load("Prefabs/Cheer"), GameObject.FindGameObjectWithTag("GameCanvas").transform) as GameObject;
                Image cheerWordImage = cheerPrefab.transform.Find("CheerWord").GetComponent<Image>();

                if (currHit <= 6)   // If it is less than 6, match the corresponding word
                {
                    Sprite sprite = Resources.Load<Sprite>("Textures/jiliziti_" + (currHit - 1));
                    cheerWordImage.sprite = sprite;

                    cheerWordImage.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);

                }
                else if (currHit > 6)  // Beyond 6 will always display a word that matches 6
                {
                    Sprite sprite = Resources.Load<Sprite>("Textures/jiliziti_5");
                    cheerWordImage.sprite = sprite;
                    cheerWordImage.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
                }

                //Match the background image according to the number of answers
                if (currHit == 2 | currHit == 3)
                {
                    Image cheerBannerImage = cheerPrefab.transform.Find("CheerBanner").GetComponent<Image>();
                    Sprite sprite = Resources.Load<Sprite>("Textures/jilipiaodai_1");
                    cheerBannerImage.sprite = sprite;
                }
                else if (currHit == 4 | currHit == 5)
                {
                    Image cheerBannerImage = cheerPrefab.transform.Find("CheerBanner").GetComponent<Image>();
                    Sprite sprite = Resources.Load<Sprite>("Textures/jilipiaodai_2");
                    cheerBannerImage.sprite = sprite;
                }
                else
                {
                    Image cheerBannerImage = cheerPrefab.transform.Find("CheerBanner").GetComponent<Image>();
                    Sprite sprite = Resources.Load<Sprite>("Textures/jilipiaodai_3");
                    cheerBannerImage.sprite = sprite;
                }

                cheerPrefab.SetActive(true);

                Timer.Schedule(this, 0.8f, () =>
                {
                    cheerDisplaying = false;
                });

                Destroy(cheerPrefab, 0.8f);
            }
        }

        /// <summary>
        /// Blocks further input, then reports completion to GameLogic. While a combo banner is
        /// showing, the report waits 0.6 s.
        /// </summary>
        void CheckGameComplete()
        {
            GameLogic.Instance.touchEnabled = false;
            ShowComplete();
            Debug.Log("check level complete");
            if (cheerDisplaying == false)
            {
                GameLogic.instance.OnComplete();
            }
            else
            {
                Timer.Schedule(this, 0.6f, () =>
                {
                    GameLogic.instance.OnComplete();
                });
            }
        }

        void ShowComplete()
        {
        }

        /// <summary>
        /// Reveals one letter of the open answer that has had the fewest hints. First, each offset
        /// in hintCount is advanced past letters already filled or hinted. Example: "CAT" at 0
        /// whose C was filled by a crossing word moves to 1, while "DOG" stays at 0 and is chosen,
        /// so D is hinted and DOG moves to 1. Ties go to whichever key the dictionary enumerates
        /// first. Nothing happens when no answer is open.
        /// </summary>
        public void ShowHint()
        {
            Debug.Log("show hint hintCount " + hintCount.Count);
            // Iterates over a copy of the keys, because hintCount's values are changed inside the
            // loop.
            List<string> keysCopy = new List<string>(hintCount.Keys);

            // Skip letters that are already filled or hinted
            foreach (string key in keysCopy)
            {
                // Stops at the first letter not yet revealed, so the offset ends on the next
                // letter a hint should show.
                for (int i = hintCount[key]; i < key.Length; i++)
                {
                    if (answerInfo[key][i].filled || answerInfo[key][i].hinted)
                    {
                        if (hintCount[key] < key.Length)
                        {
                            hintCount[key]++;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            //make hint on label which need the least hint
            if (hintCount.Count > 0)
            {
                KeyValuePair<string, int> item = hintCount.OrderBy(kvp => kvp.Value).First();
                Debug.Log("Hint Word " + item.Key + " Hint Offset " + hintCount[item.Key]);

                int i = answerInfo[item.Key][hintCount[item.Key]].row;
                int j = answerInfo[item.Key][hintCount[item.Key]].col;

                // Marked hinted before CheckAndFillWord runs, so this cell already counts as
                // revealed for every word through it.
                cellTable[i, j].hinted = true;

                Debug.Log("set hint for " + i + j);

                hintCount[item.Key]++;

                GameObject wordDisplay = Object.Instantiate(letter);
                wordDisplay.transform.SetParent(cellTable[i, j].cellBg.transform);

                Sprite wordSprite = Resources.Load<Sprite>("Words/" + cellTable[i, j].content);
                wordDisplay.GetComponent<Image>().sprite = wordSprite;

                wordDisplay.transform.localScale = new Vector3(0f, 0f, 1);
                wordDisplay.transform.localPosition = new Vector3(0, 0, 0);

                // 0.6 alpha marks a hinted letter; it becomes fully opaque once its answer is
                // found.
                Color c = wordDisplay.GetComponent<Image>().color;
                c.a = 0.6f;
                wordDisplay.GetComponent<Image>().color = c;

                RectTransform rt = (RectTransform)wordDisplay.transform;
                rt.sizeDelta = new Vector2(cellSize * 0.95f, cellSize * 0.95f);

                cellTable[i, j].letter = wordDisplay;

                if (cellTable[i, j].coin != null)
                {
                    Destroy(cellTable[i, j].coin);
                    cellTable[i, j].coin = null;
                }

                iTween.ScaleTo(wordDisplay, iTween.Hash(
                    "speed", 3.2f, "easeType", iTween.EaseType.easeOutBack, "scale",
                        new Vector3(1f, 1f, transform.localScale.z)));

                AudioManager.Instance.PlayAudioEffect("hint");

                // A hinted coin cell pays out right away. CheckAnswer skips hinted cells when
                // counting coins, so the cell isn't paid again.
                if (levelData.CoinWordMap != null)
                {
                    if (levelData.CoinWordMap[i * cellCol + j] == '$')
                    {
                        doRewardCoin(Config.Instance.LetterCoin, cellTable[i, j]);
                    }
                }

                //if a word is fill by hints, put it to filled word
                foreach (KeyValuePair<string, List<Cell>> word in answerInfo)
                {
                    CheckAndFillWord(word);
                }

                // Check if all answers have been found
                if (filledWords.Count == levelData.Answers.Length)
                {
                    CheckGameComplete();
                }

                // Offsets, then hint flags, are written to the service before the single
                // UserData.Instance.Save.
                SaveHintCount();
                SaveHints();
                UserData.Instance.Save();
            }
        }

        /// <summary>
        /// Treats an answer as found when each of its cells is hinted or filled and at least one is
        /// hinted but not filled. A word whose cells were all filled by other words therefore isn't
        /// promoted here. The promotion turns hinted cells into filled ones, so the same word never
        /// matches again.
        /// </summary>
        public void CheckAndFillWord(KeyValuePair<string, List<Cell>> word)
        {
            Debug.Log("CheckAndFillWord " + word.Key);
            bool access = true;
            bool filled_by_hint = false;

            for (int i = 0; i < word.Value.Count; i++)
            {
                if (word.Value[i].hinted == false && word.Value[i].filled == false)
                {
                    access = false;
                }
                if (word.Value[i].hinted == true && word.Value[i].filled == false)
                {
                    filled_by_hint = true;
                }
            }

            if (access == true && filled_by_hint == true)
            {
                Debug.Log("word " + word.Key + " save hint fill word");

                for (int i = 0; i < word.Value.Count; i++)
                {
                    if (cellTable[word.Value[i].row, word.Value[i].col].coin != null)
                    {
                        Destroy(cellTable[word.Value[i].row, word.Value[i].col].coin);
                        cellTable[word.Value[i].row, word.Value[i].col].coin = null;
                    }

                    // Every cell here is hinted or filled, so each already has a letter to make
                    // opaque and pop again.
                    Color c = word.Value[i].letter.GetComponent<Image>().color;
                    c.a = 1;

                    word.Value[i].letter.GetComponent<Image>().color = c;
                    cellTable[word.Value[i].row, word.Value[i].col].filled = true;
                    cellTable[word.Value[i].row, word.Value[i].col].hinted = false;

                    word.Value[i].letter.transform.localScale = new Vector3(0f, 0f, 1);

                    var cellPos = word.Value[i].letter.transform.position;

                    // This particle is parented to the canvas rather than the cell, then moved to
                    // the letter's world position.
                    GameObject p = Instantiate(Resources.Load("Particles/particle1"), canvas.transform) as GameObject;
                    p.transform.position = cellPos;
                    Debug.Log("Letter scale is: " + Pan.Instance.letterScale.x + ", " + Pan.Instance.letterScale.y + ", " + Pan.Instance.letterScale.z);
                    var pScale = p.transform.localScale;
                    p.transform.localScale = new Vector3(pScale.x * cellSize / 100, pScale.y * cellSize / 100, pScale.z * cellSize / 100);
                    Destroy(p, p.GetComponent<ParticleSystem>().main.duration * 2);

                    iTween.ScaleTo(word.Value[i].letter, iTween.Hash(
                        "speed", 3.2f, "easeType", iTween.EaseType.easeOutBack, "scale",
                            new Vector3(1f, 1f, transform.localScale.z)));
                }

                AudioManager.Instance.PlayAudioEffect("answer");

                // Unlike CheckAnswer, this doesn't rewrite the hint map or hint count itself;
                // ShowHint saves both after its loop.
                filledWords.Add(word.Key);
                SaveFillWord(word.Key);
                hintCount.Remove(word.Key);

                UserData.Instance.Save();
            }
            Debug.Log("fill words count " + filledWords.Count);
        }

        /// <summary>
        /// A hint needs strictly more coins than HintPrice, so a balance exactly equal to the price
        /// opens the shop instead. The price is taken after ShowHint, while any coin the hint earns
        /// arrives later when its coin flight lands.
        /// </summary>
        public void BtnHintClick()
        {
            Debug.Log("Hint Click");
            if (UserData.Instance.GetService().Coin > Config.Instance.HintPrice)
            {
                ShowHint();
                UserData.Instance.GetService().Coin -= Config.Instance.HintPrice;
                GameUIController.Instance.coinLabel.text = UserData.Instance.GetService().Coin.ToString();
            }
            else
            {
                Debug.Log("not enough coin");
                DialogController.Instance.ShowDialog("ShopDlg");
            }
        }

    }

}
