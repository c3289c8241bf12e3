using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text helpers for UI Text components.
/// </summary>
public static class OwlTextTools
{
    /// <summary>
    /// Inserts line breaks so that each line fits the Text's width, breaking between words. With
    /// breakLongWords a word wider than a line is broken too; rich text tags such as &lt;b&gt; take
    /// no width unless measureTags is set.
    /// </summary>
    public static string WrapInsert(string text, Text textComponent, bool breakLongWords, bool measureTags)
    {
        float maxWidth = textComponent.rectTransform.rect.width;
        var result = new StringBuilder();
        float lineWidth = 0;
        foreach (var word in text.Split(' '))
        {
            float wordWidth = Measure(word, textComponent, measureTags);
            float spaceWidth = Measure(" ", textComponent, true);
            if (lineWidth > 0 && lineWidth + spaceWidth + wordWidth > maxWidth)
            {
                result.Append('\n');
                lineWidth = 0;
            }
            else if (lineWidth > 0)
            {
                result.Append(' ');
                lineWidth += spaceWidth;
            }
            if (breakLongWords && wordWidth > maxWidth)
            {
                foreach (var ch in word)
                {
                    float charWidth = Measure(ch.ToString(), textComponent, true);
                    if (lineWidth > 0 && lineWidth + charWidth > maxWidth)
                    {
                        result.Append('\n');
                        lineWidth = 0;
                    }
                    result.Append(ch);
                    lineWidth += charWidth;
                }
                continue;
            }
            result.Append(word);
            lineWidth += wordWidth;
        }
        return result.ToString();
    }

    private static float Measure(string text, Text textComponent, bool measureTags)
    {
        float width = 0;
        bool inTag = false;
        foreach (var ch in text)
        {
            if (!measureTags && ch == '<')
            {
                inTag = true;
            }
            if (!inTag)
            {
                CharacterInfo info;
                if (textComponent.font.GetCharacterInfo(ch, out info, textComponent.fontSize, textComponent.fontStyle))
                {
                    width += info.advance;
                }
            }
            if (inTag && ch == '>')
            {
                inTag = false;
            }
        }
        return width;
    }
}
