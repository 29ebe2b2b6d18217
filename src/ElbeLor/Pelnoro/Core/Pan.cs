using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core
{
    /// <summary>
    /// The wheel of letters that words are traced on.
    /// </summary>
    public class Pan : MonoBehaviour
    {
        static Pan instance;

        public static Pan Instance
        {
            get { return instance; }
        }

        public GameObject letter;
        public Vector3 letterScale = new Vector3(1f, 1f, 1f);
        public float radius = 160f;
        public float letterSize = 120f;
        public List<GameObject> letters = new List<GameObject>();

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Lays the letters out on a circle, the first at the top and the rest clockwise, each an
        /// object named by its letter.
        /// </summary>
        public void LoadLetters(string baseLetters)
        {
            foreach (GameObject old in letters)
            {
                Destroy(old);
            }
            letters.Clear();

            for (int i = 0; i < baseLetters.Length; i++)
            {
                GameObject go = Instantiate(letter, transform);
                go.name = baseLetters[i].ToString();
                go.GetComponent<Image>().sprite = Resources.Load<Sprite>("Words/" + baseLetters[i]);

                float angle = 2 * Mathf.PI * i / baseLetters.Length;
                go.transform.localPosition = new Vector3(radius * Mathf.Sin(angle), radius * Mathf.Cos(angle), 0);
                go.transform.localScale = letterScale;
                ((RectTransform)go.transform).sizeDelta = new Vector2(letterSize, letterSize);
                letters.Add(go);
            }
        }
    }
}
