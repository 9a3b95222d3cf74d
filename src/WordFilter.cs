/*
 * Checks and masks player text against a word list, which the static constructor loads once from
 * the index column of the dirtyWords table.
 */
using System;


static public class WordFilter
{
    static private String[] dirtyWords;
    static WordFilter()
    {
        var table = ResTableContainer.GetTable("dirtyWords");
        dirtyWords = table.GetCol("index");
    }
    /// <summary>
    /// 检查敏感字
    /// </summary>
    /// <param name="word"></param>
    /// <returns></returns>
    public static bool IsValid(string word)
    {
        for (int i = dirtyWords.Length - 1; i >= 0; i--)
            if (word.Contains(dirtyWords[i]))
                return false;
        // A comma also makes the text invalid even when no listed word is present.
        return !word.Contains(",");
    }
    /// <summary>
    /// 过滤敏感字
    /// </summary>
    /// <param name="word"></param>
    /// <returns></returns>
    public static string FilterInvalid(string word)
    {
        for (int i = dirtyWords.Length - 1; i >= 0; i--)
        {
            var j = word.IndexOf(dirtyWords[i]);
            var length = dirtyWords[i].Length;
            if (j >= 0)
                word = word.Replace(word.Substring(j, length), new string('*', length));
        }

        return word;
    }
}
