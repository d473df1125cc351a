/*
 * Unit tests for the lower-level helpers: TextComparer.compare with its TextDiff runs, and
 * StringHelper's UTF-8 splitting, code point conversions, HTML stripping, Chinese filtering and
 * half-width/full-width mapping.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class TextTests
{
    [Fact]
    public void CompareGivesDeletedAndInsertedRuns()
    {
        List<TextDiff> diffs = TextComparer.compare(StringHelper.WideSplit("今天天气很好"), StringHelper.WideSplit("今天天气不错啊"));

        // The inserted run 不错啊 comes before the deleted run 很好. Both start at index 4, each
        // counted in its own text.
        Assert.Equal(2, diffs.Count);
        Assert.True(diffs[0].IsInserted());
        Assert.Equal(new int[] { 4, 3 }, new int[] { diffs[0].getDiffStartIndex(), diffs[0].getDiffLength() });
        Assert.True(diffs[1].IsDeleted());
        Assert.Equal(new int[] { 4, 2 }, new int[] { diffs[1].getDiffStartIndex(), diffs[1].getDiffLength() });
        // Texts with no character in common give an empty list, not one whole deletion and
        // insertion.
        Assert.Empty(TextComparer.compare(StringHelper.WideSplit("abc"), StringHelper.WideSplit("中文")));
    }

    [Fact]
    public void TextDiffRefusesAnUnknownType()
    {
        // Assert.Throws matches the exact type, so the constructor must throw a plain Exception
        // for a type code it does not accept.
        Assert.Throws<Exception>(() => new TextDiff(0x104, 0, 1));
    }

    [Fact]
    public void WideSplitGivesOneXCharForEachUtf8Character()
    {
        List<XChar> chars = StringHelper.WideSplit("a中𠀀, 1é");

        Assert.Equal(new String[] { "a", "中", "𠀀", ",", " ", "1", "é" }, chars.ConvertAll(c => c.Word).ToArray());
        // Bytes is the UTF-8 length, and 𠀀, a surrogate pair, stays one XChar of 4 bytes.
        Assert.Equal(new int[] { 1, 3, 4, 1, 1, 1, 2 }, chars.ConvertAll(c => c.Bytes).ToArray());
        Assert.Equal(new Boolean[] { true, true, true, false, false, true, true }, chars.ConvertAll(c => c.IsAlpha()).ToArray());
    }

    [Fact]
    public void ChineseCharactersAndCodePoints()
    {
        int id;
        // The result is the code point's bytes in hex, high byte first, joined by hyphens; id gets
        // the code point itself.
        Assert.Equal("4E-2D", StringHelper.ToUnicodeString("中", out id));
        Assert.Equal(0x4E2D, id);
        Assert.Equal(0x20000, StringHelper.Chinese2Integer("𠀀"));
        Assert.Equal("A", StringHelper.Unicode2String("41"));
        Assert.Equal("中", StringHelper.Unicode2String("4E2D"));
        Assert.Equal("𠀀", StringHelper.Unicode2String("20000"));
        Assert.Equal("😀", StringHelper.Unicode2String("1F600"));
        // A code point above 0xFFFF gives three bytes.
        Assert.Equal("0E-01-00", StringHelper.ToUnicodeString("\U000E0100", out id));
        Assert.Equal(new Boolean[] { true, true, true, false, false }, Array.ConvertAll(new String[] { "㐀", "中", "𠀀", "a", "，" }, StringHelper.IsChineseZi));
    }

    [Fact]
    public void StripHTMLAndPureChinese()
    {
        Assert.Equal("你好世界", StringHelper.StripHTML("<p class='x'>你好<br/>世界</p>"));
        // Each run of non-Chinese characters, punctuation included, becomes one space.
        Assert.Equal(" 世界 中文 ", StringHelper.PureChinese("Hello, 世界! abc 中文。"));
    }

    [Fact]
    public void HalfWidthAndFullWidth()
    {
        Assert.Equal("Ｈｉ，（ａ〈ｂ〉）～１。５；ｘ：ｙ？”ｏｋ”！", StringHelper.Banjiao2Quanjiao("Hi,(a<b>)~1.5;x:y?\"ok\"!"));
        Assert.Equal("Hi,(a<b>)~1.5;x:y?\"ok\"!", StringHelper.Quanjiao2Banjiao("Ｈｉ，（ａ〈ｂ〉）～１。５；ｘ：ｙ？”ｏｋ”！"));
    }
}
