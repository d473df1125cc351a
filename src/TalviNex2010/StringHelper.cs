/*
 * Character-level helpers for Chinese text. WideSplit cuts a string into one XChar per UTF-8
 * sequence. ToUnicodeString and Chinese2Integer turn one character back into its code point, which
 * IsChineseZi tests against CJK ideograph ranges and PureChinese uses to keep only ideographs. The
 * remaining methods strip tags and swap characters between the parallel tables ctx and etx.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

public static class StringHelper
{
    /// <summary>
    /// ctx and etx are aligned by index, 74 characters each, so the character at index a of one
    /// maps to index a of the other, for example ? and ？.
    /// </summary>
    private static String ctx = "。，；：？！”（）〈〉～ａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚＡＢＣＤＥＦＧＨＩＪＫＬＭＮＯＰＱＲＳＴＵＶＷＸＹＺ０１２３４５６７８９";
    private static String etx = ".,;:?!\"()<>~abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

    public static String StripHTML(String Htmlstring)
    {
        // Removes every span from < to > with at least one character inside; an unmatched < is
        // kept.
        Regex regex = new Regex("<(.[^>]*)>", RegexOptions.IgnoreCase);
        return regex.Replace(Htmlstring, "");
    }

    /// <summary>
    /// Keeps ideographs and replaces each run of other characters with one space, so "ab中文,c字"
    /// becomes " 中文 字".
    /// </summary>
    public static String PureChinese(String buf)
    {
        List<XChar> chars = WideSplit(buf);
        StringBuilder sb = new StringBuilder();
        String last = "";
        foreach (XChar item in chars)
        {
            if (IsChineseZi(item.Word))
            {
                sb.Append(item.Word);
                last = item.Word;
            }
            else
            {
                if (last != " ")
                {
                    sb.Append(" ");
                }
                last = " ";
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// 按照 UTF8 字符的形式分开传回的字符串
    /// 1字节 1byte 0000 0000-0000 007F  0xxxxxxx
    /// 2字节 2byte 0000 0080-0000 07FF 110xxxxx, 10xxxxxx 
    /// 3字节 3byte 0000 0800-0000 FFFF	1110xxxx, 10xxxxxx, 10xxxxxx 
    /// 4字节 4byte 0001 0000-001F FFFF	11110xxx, 10xxxxxx, 10xxxxxx, 10xxxxxx 
    /// 5字节 5byte 0020 0000-03FF FFFF	111110xx, 10xxxxxx, 10xxxxxx, 10xxxxxx, 10xxxxxx 
    /// 6字节 6byte 0400 0000-7FFF FFFF	1111110x, 10xxxxxx, 10xxxxxx, 10xxxxxx, 10xxxxxx, 10xxxxxx
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static List<XChar> WideSplit(String str)
    {
        // Bytes is set from i, the number of bytes consumed; a character above U+FFFF becomes one
        // XChar holding both of its UTF-16 units.
        int n = 1;
        List<XChar> chars = new List<XChar>();
        byte[] str_bytes = Encoding.UTF8.GetBytes(str);
        for (int c = 0; c < str_bytes.Length; )
        {
            byte bh = str_bytes[c];
            if ((bh | 0x7f) == 0x7f)
            {
                n = 1;
            }
            else if ((bh | 0xdf) == 0xdf)
            {
                n = 2;
            }
            else if ((bh | 0xef) == 0xef)
            {
                n = 3;
            }
            else if ((bh | 0xf7) == 0xf7)
            {
                n = 4;
            }
            else if ((bh | 0xfc) == 0xfc)
            {
                n = 5;
            }
            else if ((bh | 0xfd) == 0xfd)
            {
                n = 6;
            }

            int i = 0;
            byte[] chars_b = new byte[n];
            // Copying stops at any later byte that is not a 10xxxxxx continuation; the lead byte
            // is always copied, so c advances at least one byte per pass.
            for (; i < n && c + i < str_bytes.Length; i++)
            {
                if (n > 1 && i > 0 && (str_bytes[c + i] | 0xbf) != 0xbf)
                {
                    break;
                }
                chars_b[i] = str_bytes[c + i];
            }
            chars.Add(new XChar(i, Encoding.UTF8.GetString(chars_b)));

            c += i;
        }
        return chars;
    }

    /// <summary>
    /// Rebuilds the code point from the UTF-8 bytes of w, which should be one character, and
    /// returns it as dash-separated hex from BitConverter. For 中 the bytes are E4 B8 AD: bb[0] =
    /// (E4 &lt;&lt; 4 | B8 &gt;&gt; 2 &amp; 0F) as a byte = 4E and bb[1] = (B8 &lt;&lt; 6 | AD
    /// &amp; 3F) as a byte = 2D, so id is 0x4E2D and the result is 4E-2D. Empty input or more than
    /// four bytes gives "" with id 0.
    /// </summary>
    public static string ToUnicodeString(string w, out int id)
    {
        id = 0;
        byte[] ubytes = Encoding.UTF8.GetBytes(w);
        if (ubytes.Length == 1)
        {
            byte[] bb = new byte[1];
            bb[0] = (byte)(ubytes[0] & 0x7f);
            id = bb[0];
            return BitConverter.ToString(bb);
        }
        else if (ubytes.Length == 2)
        {
            byte[] bb = new byte[2];
            bb[0] = (byte)((ubytes[0] >> 2) & 0x0f);
            bb[1] = (byte)(((ubytes[0] << 6) | (ubytes[1] & 0x3f)));
            id = (bb[0] * 0x100) + bb[1];
            return BitConverter.ToString(bb);
        }
        else if (ubytes.Length == 3)
        {
            byte[] bb = new byte[2];
            bb[0] = (byte)((ubytes[0] << 4) | ((ubytes[1] >> 2) & 0x0f));
            bb[1] = (byte)((ubytes[1] << 6) | (ubytes[2] & 0x3f));
            id = (bb[0] * 0x100) + bb[1];
            return BitConverter.ToString(bb);
        }
        else if (ubytes.Length == 4)
        {
            byte[] bb = new byte[3];
            bb[0] = (byte)(((ubytes[0] & 0x07) << 2) | ((ubytes[1] & 0x30) >> 4));
            bb[1] = (byte)((ubytes[1] << 4) | ((ubytes[2] >> 2) & 0x0f));
            bb[2] = (byte)((ubytes[2] << 6) | (ubytes[3] & 0x3f));

            id = (bb[0] * 0x10000) + (bb[1] * 0x100) + bb[2];
            return BitConverter.ToString(bb);
        }
        return "";
    }

    /// <summary>
    /// Takes plain hex digits with no separators. Four digits come high byte first and are swapped
    /// into little-endian UTF-16, so 4E2D gives 中. Five digits are built into a four-byte UTF-8
    /// sequence, so 20000 gives F0 A0 80 80. Other lengths return a space.
    /// </summary>
    public static string Unicode2String(string hex)
    {
        if (hex.Length == 2)
        {
            byte[] bb = new byte[2];
            bb[0] = Byte.Parse(hex, NumberStyles.HexNumber);
            return Encoding.Unicode.GetString(bb);
        }
        else if (hex.Length == 4)
        {
            byte[] bb = new byte[2];
            bb[1] = Byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            bb[0] = Byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            return Encoding.Unicode.GetString(bb);
        }
        else if (hex.Length == 5)
        {
            byte[] bb = new byte[4];
            byte b0 = Byte.Parse(hex.Substring(0, 1), NumberStyles.HexNumber);
            byte b1 = Byte.Parse(hex.Substring(1, 2), NumberStyles.HexNumber);
            byte b2 = Byte.Parse(hex.Substring(3, 2), NumberStyles.HexNumber);
            bb[0] = (byte)(0xf0 | (b0 >> 2));
            bb[1] = (byte)((b1 >> 4) & 0x0f | ((b0 & 0x03) << 4) | 0x80);
            bb[2] = (byte)((b2 >> 6) | ((b1 & 0x0f) << 2) | 0x80);
            bb[3] = (byte)((b2 & 0x3f) | 0x80);
            return Encoding.UTF8.GetString(bb);
        }
        return " ";
    }

    public static int Chinese2Integer(String w)
    {
        int ret;
        ToUnicodeString(w, out ret);
        return ret;
    }

    /// <summary>
    /// 检查是否是汉字
    /// </summary>
    /// <param name="w"></param>
    /// <returns></returns>
    public static Boolean IsChineseZi(String w)
    {
        // Empty input, or anything ToUnicodeString cannot decode, gives 0, which fails the first
        // range test.
        int h = Chinese2Integer(w);

        if (h < 0x3400 || h > 0x2FA1D)
        {
            return false;
        }
        if (h >= 0x4e00 && h <= 0x9fef) //CJK统一汉字
        {
            return true;
        }
        if (h >= 0x3400 && h <= 0x4db5)//CJK统一汉字扩展A
        {
            return true;
        }
        if (h >= 0x20000 && h <= 0x2A6D6) //CJK统一汉字扩展B
        {
            return true;
        }
        if (h >= 0x2A700 && h <= 0x2B734) //CJK统一汉字扩展C
        {
            return true;
        }
        if (h >= 0x2B740 && h <= 0x2B81D) //CJK统一汉字扩展D
        {
            return true;
        }
        if (h >= 0x2B820 && h <= 0x2CEA1) //CJK统一汉字扩展E
        {
            return true;
        }
        if (h >= 0x2ceb0 && h <= 0x2ebe0) //CJK统一汉字扩展F
        {
            return true;
        }
        if (h >= 0xf900 && h <= 0xfad9) //CJK兼容汉字
        {
            return true;
        }
        if (h >= 0x2f800 && h <= 0x2FA1D) //CJK兼容汉字
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Replaces each etx character with its ctx partner; the two sets share no character, so the
    /// order of replacements does not matter.
    /// </summary>
    public static String Banjiao2Quanjiao(String buf)
    {
        for (int a = 0; a < etx.Length; a++)
        {
            buf = buf.Replace(etx.Substring(a, 1), ctx.Substring(a, 1));
        }
        return buf;
    }

    public static String Quanjiao2Banjiao(String buf)
    {
        for (int a = 0; a < ctx.Length; a++)
        {
            buf = buf.Replace(ctx.Substring(a, 1), etx.Substring(a, 1));
        }
        return buf;
    }
}
