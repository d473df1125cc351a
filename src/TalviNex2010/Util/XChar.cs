/*
 * Holds one character of text as produced by StringHelper.WideSplit, with its UTF-8 byte count and
 * optional X and Y positions that RollingHash prints as 1-based cell coordinates. Its IsAlpha test
 * is what RollHashHelper uses to skip marks.
 */
using System;
using System.Text;

public class XChar
{
    public int X;
    public int Y;
    public int Bytes;
    public String Word = String.Empty;

    public XChar(int b, String w)
    {
        Bytes = b;
        Word = w;
    }

    public XChar(int x, int y, String w)
    {
        X = x;
        Y = y;
        Word = w;
    }

    /// <summary>
    /// One-byte characters count when they are ASCII digits or letters, and two-byte ones when
    /// their UTF-16 code falls in the listed ranges. Anything of three or more bytes counts,
    /// including every CJK ideograph and full-width punctuation, while an empty Word does not.
    /// </summary>
    public Boolean IsAlpha()
    {
        byte[] wb = Encoding.UTF8.GetBytes(Word);
        if (wb.Length == 1)
        {
            if ((wb[0] >= 48) && (wb[0] <= 57))
            {
                return true;
            }
            else if ((wb[0] >= 65) && (wb[0] <= 90))
            {
                return true;
            }
            else if ((wb[0] >= 97) && (wb[0] <= 122))
            {
                return true;
            }
            else if ((wb[0] >= 192) && (wb[0] <= 255))
            {
                return true;
            }
            return false;
        }
        else if (wb.Length == 2)
        {
            // For a two-byte UTF-8 character, Word[0] equals the code point.
            int code = Word[0];
            if ((code >= 192) && (code <= 687))
            {
                return true;
            }
            else if ((code >= 880) && (code <= 7615))
            {
                return true;
            }
            else if ((code >= 7680) && (code <= 8191))
            {
                return true;
            }
            else if ((code >= 11264) && (code <= 11775))
            {
                return true;
            }
            else if ((code >= 11904) && (code <= 12255))
            {
                return true;
            }
            else if ((code >= 12352) && (code <= 65023))
            {
                return true;
            }
            else if ((code >= 65136) && (code <= 65279))
            {
                return true;
            }
            else if ((code >= 65296) && (code <= 65305))
            {
                return true;
            }
            else if ((code >= 65313) && (code <= 65338))
            {
                return true;
            }
            else if ((code >= 65345) && (code <= 65370))
            {
                return true;
            }
            return false;
        }
        else if (wb.Length > 2)
        {
            return true;
        }

        return false;
    }
}
