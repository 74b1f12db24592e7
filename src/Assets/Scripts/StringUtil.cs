/// <summary>
/// 全角・半角を考えた文字列の処理.
/// </summary>
public static class StringUtil
{
    /// <summary>
    /// 全角文字か（ASCII と半角カナ以外は全角）
    /// </summary>
    public static bool IsFullWidthChar(char c)
    {
        // Everything up to U+007E, control codes included, counts as half width.
        if (c <= '\u007e')
        {
            return false;
        }
        // The half-width katakana block.
        if (c >= '\uff61' && c <= '\uff9f')
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 全角を2、半角を1と数えて length に収まるところまでの文字列
    /// </summary>
    public static string GetFullAndHalfStr(string str, int length)
    {
        int count = 0;
        for (int i = 0; i < str.Length; i++)
        {
            count += IsFullWidthChar(str[i]) ? 2 : 1;
            if (count > length)
            {
                // Cuts before the character that overflows: "あいab" with length 5 counts 2, 4, 5, 6
                // and returns "あいa".
                return str.Substring(0, i);
            }
        }
        return str;
    }

    /// <summary>
    /// 行数が length を超えるメッセージを、length 行までにして残りを「…」で省略する
    /// </summary>
    public static string OmitString(string str, int length)
    {
        string[] lines = str.Split('\n');
        // 末尾の改行の後ろは行に数えない
        int lineCount = str.EndsWith("\n") ? lines.Length - 1 : lines.Length;
        if (lineCount <= length)
        {
            return str;
        }
        // E.g. "a\nb\nc\n" with length 2 counts 3 lines and returns "a\nb\n…\n".
        return string.Join("\n", lines, 0, length) + "\n…\n";
    }
}
