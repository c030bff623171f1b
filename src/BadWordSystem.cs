/*
 * Masks each listed word case-insensitively, matched as an escaped literal, with as many asterisks
 * as the match is long; null or empty text is returned as is.
 */
using System.Text.RegularExpressions;

/// <summary>
/// Masks the listed words with '*', whatever their case.
/// </summary>
public static class BadWordSystem
{
    private static string[] words = { "fuck", "shit", "bitch", "cunt", "dick", "сука", "блять", "хуй" };

    public static string Replace(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        foreach (string word in words)
            text = Regex.Replace(text, Regex.Escape(word), m => new string('*', m.Length), RegexOptions.IgnoreCase);

        return text;
    }
}
