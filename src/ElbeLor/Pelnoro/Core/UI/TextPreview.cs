/*
 * SetText shows a new word in white, each colour setter recolours it for a verdict without
 * changing the word, and FadeOut blanks the text at once but keeps its colour. The Text is cached
 * in Awake, so no call may come before Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    /// <summary>
    /// Shows the word being traced, coloured by the verdict on it.
    /// </summary>
    public class TextPreview : MonoBehaviour
    {
        Text text;

        void Awake()
        {
            text = GetComponent<Text>();
        }

        public void SetText(string word)
        {
            text.color = Color.white;
            text.text = word;
        }

        public void SetAnswerColor()
        {
            text.color = Color.green;
        }

        public void SetValidColor()
        {
            text.color = Color.yellow;
        }

        public void SetExistColor()
        {
            text.color = Color.gray;
        }

        public void SetWrongColor()
        {
            text.color = Color.red;
        }

        public void FadeOut()
        {
            text.text = string.Empty;
        }
    }
}
