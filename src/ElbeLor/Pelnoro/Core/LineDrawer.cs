using System.Collections.Generic;
using UnityEngine;

namespace ElbeLor.Pelnoro.Core
{
    /// <summary>
    /// Traces a word over the Pan's letters while the mouse button is held, and hands it to the
    /// WordRegion on release.
    /// </summary>
    public class LineDrawer : MonoBehaviour
    {
        public static LineDrawer instance;

        List<GameObject> traced = new List<GameObject>();
        bool drawing;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            if (!GameLogic.Instance.touchEnabled)
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                // A trace starts only on a letter.
                drawing = TraceLetterUnderMouse();
            }
            else if (drawing && Input.GetMouseButton(0))
            {
                TraceLetterUnderMouse();
            }
            else if (drawing && Input.GetMouseButtonUp(0))
            {
                drawing = false;
                WordRegion.Instance.CheckAnswer(TracedWord());
            }
        }

        /// <summary>
        /// Adds the letter under the mouse, enlarged, unless it is already in the word.
        /// </summary>
        bool TraceLetterUnderMouse()
        {
            foreach (GameObject letter in Pan.Instance.letters)
            {
                Vector3 screenPos = Camera.main.WorldToScreenPoint(letter.transform.position);
                float reach = ((RectTransform)letter.transform).rect.width / 2;
                if (!traced.Contains(letter) && Vector3.Distance(screenPos, Input.mousePosition) < reach)
                {
                    traced.Add(letter);
                    letter.transform.localScale = Pan.Instance.letterScale * 1.2f;
                    WordRegion.Instance.textPreview.SetText(TracedWord());
                    return true;
                }
            }
            return false;
        }

        string TracedWord()
        {
            string word = "";
            foreach (GameObject letter in traced)
            {
                word += letter.name;
            }
            return word;
        }

        /// <summary>
        /// Returns the traced letters to the Pan's size once the word is judged: "Right", "Exist"
        /// or "Error".
        /// </summary>
        public void RestoreLetterScales(string result)
        {
            Debug.Log("trace " + TracedWord() + ": " + result);
            foreach (GameObject letter in traced)
            {
                letter.transform.localScale = Pan.Instance.letterScale;
            }
            traced.Clear();
        }
    }
}
