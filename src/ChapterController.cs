/*
 * Builds the chapter select screen: one row per configured chapter, styled as cleared, current or
 * locked from the saved chapter, with the saved chapter and level shown in labels. Clicking a row
 * expands it into level rows that slide out beneath its header, growing the row and the viewport
 * by 90 per level. Clicking the open row again slides them back and collapses it after a delay,
 * while clicking another row collapses the open one at once. currChapter and currBonusHeight track
 * the single open chapter between these calls. Level buttons save the chosen level and load the
 * game scene behind a fade.
 */
using System.Collections;
using System.Collections.Generic;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChapterController : MonoBehaviour
{
  /// <summary>
  /// Index of the expanded chapter, or -1 when none is open; ClearList resets it.
  /// </summary>
  private int currChapter = -1;
  /// <summary>
  /// Height added to the viewport for the open chapter's levels, 90 per level, so the same amount
  /// can be taken off when it closes.
  /// </summary>
  private float currBonusHeight;

  public GameObject chapterSelector;
  public GameObject levelSelectorPanel;
  public GameObject levelRoot;
  public GameObject chapterRoot;
  public List<GameObject> levelSelectorList = new List<GameObject>();
  public List<GameObject> chapterSelectorList = new List<GameObject>();
  public string currentSelector;

  public Text currentChapterLabel;
  public Text currentProgressLabel;
  public Text progressText;

  private bool expand;

  void Awake()
  {
    // Hides the game canvas under the GameManager object while this screen shows; Find returns
    // null if that object is absent, so the next step would throw.
    GameObject gameManager = GameObject.Find("GameManager");
    gameManager.transform.Find("GameCanvas").gameObject.SetActive(false);
  }

  void Start()
  {
    currentChapterLabel.text = "Chapter "+ UserData.Instance.GetService().Chapter;
    currentProgressLabel.text = "Level " + UserData.Instance.GetService().Level;

    InitChapters();
    ScrollToCurrentLevel();
  }

  /// <summary>
  /// Sums the level counts of every chapter before the given index; with counts [10, 12], chapter 1
  /// starts after 10 levels and chapter 0 after 0.
  /// </summary>
  private int GetChapterStartLevel(int chapter)
  {
    int start = 0;
    for(int i = 0; i < chapter; ++i)
    {
      start += Config.Instance.ChapterInfo[i];
    }
    return start;
  }

  /// <summary>
  /// Turns the saved overall level into a position inside a chapter by taking off whole chapters in
  /// turn: with counts [10, 12] and level 15, chapter 0 leaves 5, which fits chapter 1, so 5 is
  /// returned; it returns 0 when the level lies past every chapter up to the given one.
  /// </summary>
  private int GetChapterLevel(int chapter)
  {
    Debug.Log("get for chapter " + chapter);
    int level = UserData.Instance.GetService().Level;

    for(int i = 0; i <= chapter; ++i)
    {
      Debug.Log("count " + level);
      if(level - Config.Instance.ChapterInfo[i] <= 0)
      {
        return level;
      }
      level = level - Config.Instance.ChapterInfo[i];
    }

    return 0;
  }

  public void LevelBtnClicked(int lv)
  {
    Debug.Log("goto level " + lv);
    UserData.Instance.GetService().CurrentLevel = lv;
    UserData.Instance.Save();

    GameObject transition = GameObject.FindGameObjectWithTag("Transition");
    transition.GetComponent<Transition>().PlayFadeOutAnim();
    Timer.Schedule(this, 0.6f, () =>
    {
      // load the game scene
      SceneManager.LoadScene("GameScene");
      transition.GetComponent<Transition>().PlayFadeInAnim();
    });
  }

  public void HomeBtnClicked()
  {
    GameObject transition = GameObject.FindGameObjectWithTag("Transition");
    transition.GetComponent<Transition>().PlayFadeOutAnim();
    Timer.Schedule(this, 0.6f, () =>
    {
      // load the main scene
      SceneManager.LoadScene("MainScene");
      transition.GetComponent<Transition>().PlayFadeInAnim();
    });
  }

  public void InitChapters()
  {
    int chapterNum = Config.Instance.ChapterInfo.Count;
    Debug.Log("chapter num " + chapterNum);
    Debug.Log("User Level " + UserData.Instance.GetService().Level);
    Debug.Log("User Level " + UserData.Instance.GetService().Chapter);
    Debug.Log("Currenet Level " + UserData.Instance.GetService().CurrentLevel);
    for (var i = 0; i < chapterNum; i++)
    {
      // Chapter is 1-based, so index Chapter - 1 is the current chapter, lower indexes are cleared
      // and higher ones locked.
      if(i > UserData.Instance.GetService().Chapter - 1)
      {
        chapterSelectorList.Add(Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectChapterDisabled")));
      }
      else if(i == UserData.Instance.GetService().Chapter - 1)
      {
        chapterSelectorList.Add(Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectChapterCurrent")));
        Text text = chapterSelectorList[i].transform.Find("ProgressText").gameObject.GetComponent<Text>();
        // Shows levels solved in this chapter as the current position minus one, so position 5 of
        // 12 shows 4/12.
        text.text = (GetChapterLevel(i) - 1) + "/" + Config.Instance.ChapterInfo[i];
      }
      else
      {
        chapterSelectorList.Add(Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectChapterCleared")));
      }
      chapterSelectorList[i].transform.SetParent(chapterRoot.transform, false);
      chapterSelectorList[i].transform.Find("Text").gameObject.GetComponent<Text>().text = "Chapter " + (i + 1);
      Button btn = chapterSelectorList[i].GetComponentInChildren<Button>();
      // The index is kept in the button's name and read back on click, because a lambda capturing
      // the for-loop variable i would see chapterNum when clicked.
      btn.transform.name = i.ToString();

      if(i > UserData.Instance.GetService().Chapter - 1)
      {
        btn.interactable = false;
      }

      btn.onClick.AddListener(() =>
      {
        ChapterBtnClicked(int.Parse(btn.transform.name));
      });
    }
    currentChapterLabel.text = "Chapter "+ UserData.Instance.GetService().Chapter;
    //resize the contentsize;
    RectTransform rt = chapterRoot.transform as RectTransform;
    // Content height is the chapter count times the first row's height, so ChapterInfo must hold
    // at least one chapter.
    rt.sizeDelta = new Vector2(0, (chapterNum) * chapterSelectorList[0].GetComponent<RectTransform>().rect.height);
  }

  public void ScrollToCurrentLevel()
  {
    // CurrentChapter is 1-based; this local shadows the field, and ChapterBtnClicked opens that
    // chapter because nothing is open yet at start.
    int currChapter = UserData.Instance.GetService().CurrentChapter - 1;
    ChapterBtnClicked(currChapter);
    Debug.Log("Current Chapter is: " + currChapter);

    GameObject viewPort = GameObject.FindGameObjectWithTag("ChapterViewPort");
    RectTransform rt = viewPort.GetComponent<RectTransform>();
    // Scrolls 100 units per chapter plus 25, so index 2 gives y 225.
    rt.localPosition = new Vector3(rt.localPosition.x, 100 * currChapter + 25, rt.localPosition.z);
  }

  public void ChapterBtnClicked(int chapter)
  {
    GameObject viewPort = GameObject.FindGameObjectWithTag("ChapterViewPort");
    int levelNum = Config.Instance.ChapterInfo[chapter];

    // A collapse still sliding is cleared now, so its ClearList can't reach the chapter opened next.
    if(IsInvoking("ClearList"))
    {
      CancelInvoke("ClearList");
      ClearList();
    }

    //if the level has been selected, just hide the level list now
    if(chapter == currChapter)
    {
      Debug.Log(viewPort.GetComponent<RectTransform>().sizeDelta);
      // Takes off the height added when this chapter opened; the row keeps its expanded size until
      // ClearList runs.
      viewPort.GetComponent<RectTransform>().sizeDelta = new Vector2(viewPort.GetComponent<RectTransform>().sizeDelta.x, viewPort.GetComponent<RectTransform>().sizeDelta.y - currBonusHeight);
      for(int i = 0; i < levelSelectorList.Count; ++i)
      {
        StartCoroutine(MoveListItem(i, false));
        // The slide steps on fixed updates, so the delay is 90/7 fixed steps, about 0.26 s, past
        // its end at any frame rate. ClearList runs at the same delay, and until then currChapter
        // still names this chapter.
        Destroy(levelSelectorList[i], Time.fixedDeltaTime * 90.0f / 7.0f);
      }
      Invoke("ClearList", Time.fixedDeltaTime * 90.0f / 7.0f);
    }
    else
    {
      // Skips the shrink when nothing is open, including after the pending ClearList run above,
      // whose collapse already took currBonusHeight off.
      if(currChapter != -1)
      {
        viewPort.GetComponent<RectTransform>().sizeDelta = new Vector2(viewPort.GetComponent<RectTransform>().sizeDelta.x, viewPort.GetComponent<RectTransform>().sizeDelta.y - currBonusHeight);
        // The previously open row drops to its header size at once, without a slide, and its level
        // rows are destroyed immediately.
        chapterSelectorList[currChapter].GetComponent<RectTransform>().sizeDelta = new Vector2(654, 122);
        for(int i = 0; i < levelSelectorList.Count; ++i)
        {
          Destroy(levelSelectorList[i]);
        }
        levelSelectorList.Clear();
      }

      // Each level adds 90 below the 122 header, so 12 levels give a row 1202 tall.
      chapterSelectorList[chapter].GetComponent<RectTransform>().sizeDelta = new Vector2(654, 122 + levelNum * 90);
      currBonusHeight = levelNum * 90;
      viewPort.GetComponent<RectTransform>().sizeDelta = new Vector2(viewPort.GetComponent<RectTransform>().sizeDelta.x, viewPort.GetComponent<RectTransform>().sizeDelta.y + currBonusHeight);
      currChapter = chapter;
      InitLevels(chapter);
    }
  }


  /// <summary>
  /// Ends a delayed collapse: shrinks the row to its header and empties the list, whose objects the
  /// delayed Destroy calls remove; currChapter must still name the open chapter.
  /// </summary>
  void ClearList()
  {
    chapterSelectorList[currChapter].GetComponent<RectTransform>().sizeDelta = new Vector2(654, 122);
    levelSelectorList.Clear();
    currChapter = -1;
  }

  public void InitLevels(int chapter)
  {
    int levelNum = Config.Instance.ChapterInfo[chapter];
    for (var i = 0; i < levelNum; ++i)
    {
      // Converts the row index to an overall level, so the third row of chapter 1 with counts [10,
      // 12] is level 13.
      int levelIndex = i + 1 + GetChapterStartLevel(chapter);
      // Levels past the saved Level are locked, the saved Level is playable but unsolved, and
      // earlier ones show the Solved mark.
      if(levelIndex > UserData.Instance.GetService().Level)
      {
        levelSelectorList.Add(Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectLevelDisabled")));
        levelSelectorList[i].transform.Find("Solved").gameObject.SetActive(false);
      }
      else if(levelIndex == UserData.Instance.GetService().Level)
      {
        levelSelectorList.Add(Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectLevel")));
        levelSelectorList[i].transform.Find("Solved").gameObject.SetActive(false);
      }
      else
      {
        levelSelectorList.Add(Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectLevel")));
        levelSelectorList[i].transform.Find("Solved").gameObject.SetActive(true);
      }
      levelSelectorList[i].transform.SetParent(chapterSelectorList[chapter].transform, false);
      // As the first child it is drawn before, and so beneath, the row's later children such as
      // its header.
      levelSelectorList[i].GetComponent<RectTransform>().SetAsFirstSibling();
      // Every row starts at the first slot under the header, using integer division: for 12
      // levels, (1080 + 122) / 2 - 122 - 45 is 434; MoveListItem then moves row i down by 90 * i.
      levelSelectorList[i].transform.localPosition = new Vector3(5, (levelNum * 90 + 122) / 2 - 122 - 45, 0);
      Debug.Log("Level posY " + levelSelectorList[i].GetComponent<RectTransform>().localPosition.y);
      StartCoroutine(MoveListItem(i, true));
      levelSelectorList[i].transform.GetChild(0).gameObject.GetComponent<Text>().text = "Level " + levelIndex;

      Button btn = levelSelectorList[i].GetComponent<Button>();
      btn.transform.name = levelIndex.ToString();

      btn.onClick.AddListener(() =>
      {
        LevelBtnClicked(int.Parse(btn.transform.name));
      });

      // The row and its BtnEnter child both load the same level, each reading it from its own
      // name.
      btn = levelSelectorList[i].transform.Find("BtnEnter").gameObject.GetComponent<Button>();
      btn.transform.name = levelIndex.ToString();

      btn.onClick.AddListener(() =>
      {
        LevelBtnClicked(int.Parse(btn.transform.name));
      });
    }
  }

  /// <summary>
  /// Slides one level row by 90 * index, down when upOrDown is true and up when false, so row 0
  /// never moves.
  /// </summary>
  private IEnumerator MoveListItem(int index, bool upOrDown)
  {
    // The item is held, as the list may be cleared and refilled before the slide ends.
    GameObject item = levelSelectorList[index];
    Vector3 pos = item.transform.localPosition;
    float t = 0.0f;
    float posY = item.transform.localPosition.y;
    float y = posY;
    float destY;
    bool moved = false;

    if(upOrDown)
    {
      destY = posY - 90 * index;
    }
    else
    {
      destY = posY + 90 * index;
    }

    while(!moved)
    {
      // The end test reads the position from the previous step, so one more step runs after the
      // target is reached; Lerp clamps t at 1, so it lands exactly on destY.
      if((upOrDown && pos.y <= posY - 90 * index) || (!upOrDown && pos.y >= posY + 90 * index))
      {
        moved = true;
      }
      pos.y = Mathf.Lerp(posY, destY, t);
      item.transform.localPosition = new Vector3(pos.x, pos.y, pos.z);
      t += 7.0f * Time.deltaTime;
      yield return new WaitForFixedUpdate();
    }
  }

  public void ReturnBtnClicked()
  {
    GameObject transition = GameObject.FindGameObjectWithTag("Transition");
    transition.GetComponent<Transition>().PlayFadeOutAnim();
    // Loads the game scene behind the fade-out like LevelBtnClicked, but saves no level and starts
    // no fade-in.
    Timer.Schedule(this, 0.6f, () =>
    {
      // load the game scene
      SceneManager.LoadScene("GameScene");
    });
  }
}
