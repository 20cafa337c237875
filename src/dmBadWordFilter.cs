/*
 * Builds one case-insensitive alternation from the lines of the badwords text resource in Awake;
 * both checks use it, so Awake must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class dmBadWordFilter : MonoBehaviour
{
    public static dmBadWordFilter instance;

    Regex badWords;

    void Awake()
    {
        instance = this;

        List<string> words = new List<string>();
        TextAsset list = Resources.Load("badwords") as TextAsset;
        // Each trimmed line is escaped, so entries match as literal text; trimming also drops a
        // carriage return left by the split.
        if (list == null)
            Debug.LogError(GetType() + " - 비속어 목록(badwords)이 없다.");
        else
            foreach (string line in list.text.Split('\n'))
                if (line.Trim().Length > 0)
                    words.Add(Regex.Escape(line.Trim()));

        // 긴 단어부터 찾아서 통째로 가린다. 목록이 비면 아무것도 찾지 않는다.
        words.Sort((a, b) => b.Length.CompareTo(a.Length));
        badWords = new Regex(words.Count > 0 ? string.Join("|", words) : "(?!)", RegexOptions.IgnoreCase);
    }

    public bool HasBadWord(string text)
    {
        return badWords.IsMatch(text);
    }

    public void ChangeBadWordToStar(ref string text)
    {
        // Each match becomes as many stars as it has characters.
        text = badWords.Replace(text, m => new string('*', m.Length));
    }
}
