/*
 * Tests RollingHash.ExecuteArray end to end by parsing its HTML back into plain strings. Tables
 * finds each two-row table, and Cells flattens a row so that a whole table can be checked as one
 * string per side. Execute splits both texts with StringHelper.WideSplit before the call. Distinct
 * builds runs of consecutive code points, so no character repeats within a run. The cases cover
 * one-table output, short inputs, where tables break, and a long inserted block, and check the
 * report line each time.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class CompareTests
{
    // Each table of the report as its two rows; a red cell is written [x], a blue one {x}.
    static List<String[]> Tables(String html)
    {
        List<String[]> tables = new List<String[]>();
        // The pattern needs the exact layout of the table tag, a newline and two adjacent rows; if
        // the output layout differs, no tables match and the count assertions fail.
        foreach (Match t in Regex.Matches(html, "<table[^>]*>\n<tr>(.*?)</tr><tr>(.*?)</tr></table>"))
        {
            tables.Add(new String[] { Cells(t.Groups[1].Value), Cells(t.Groups[2].Value) });
        }
        return tables;
    }

    static String Cells(String row)
    {
        StringBuilder sb = new StringBuilder();
        // A cell is either highlighted (background plus red or blue font) or plain. Group 2 is
        // empty for plain cells, and group 3 holds the HTML-encoded text.
        foreach (Match c in Regex.Matches(row, "<td style='text-align:center;(background-color:#FFFFAA;'><font color=(red|blue)>|'>)(.*?)(</font>)?</td>"))
        {
            String w = WebUtility.HtmlDecode(c.Groups[3].Value);
            sb.Append(c.Groups[2].Value == "red" ? "[" + w + "]" : c.Groups[2].Value == "blue" ? "{" + w + "}" : w);
        }
        return sb.ToString();
    }

    static String Execute(String source, String compare, Boolean removeMarks, out String report)
    {
        return RollingHash.ExecuteArray(StringHelper.WideSplit(source), StringHelper.WideSplit(compare), removeMarks, out report);
    }

    /// <summary>
    /// Distinct(0x4E00, 3) appends U+4E00, U+4E01 and U+4E02, one char each.
    /// </summary>
    static String Distinct(int first, int count)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            sb.Append((char)(first + i));
        }
        return sb.ToString();
    }

    [Fact]
    public void ExecuteArrayMarksEachSideInOneTable()
    {
        String report;
        String html = Execute("今天天气很好，我们去公园散步吧。明天可能会下雨，记得带伞。", "今天天气不错，我们去公园散步吧。明天可能会下雪，记得带伞和手套。", false, out report);

        List<String[]> tables = Tables(html);
        Assert.Single(tables);
        // A full-width space fills each column where only the other side has a character, so both
        // rows have the same number of cells.
        Assert.Equal("今天天气[很][好]　　，我们去公园散步吧。明天可能会下[雨]　，记得带伞　　　。", tables[0][0]);
        Assert.Equal("今天天气　　{不}{错}，我们去公园散步吧。明天可能会下　{雪}，记得带伞{和}{手}{套}。", tables[0][1]);
        // The counts are 29 and 32 characters. The gaps, 3 and 6, equal the red cells on the
        // source side (很, 好, 雨) and the blue cells on the compare side (不, 错, 雪, 和, 手, 套).
        Assert.Equal("对比结果：①29字，差距3字；②32字，差距6字。", report);
    }

    // abc/abd goes through the diff branch, abc/中,文 through the one for texts with no character in common;
    // both are shorter than 16 characters together, so they keep only their closing anchor.
    [Theory]
    [InlineData("abc", "abd", "ab[c]　", "ab　{d}", "对比结果：①3字，差距1字；②3字，差距1字。")]
    [InlineData("abc", "中,文", "[a][b][c]　　　", "　　　{中}{,}{文}", "对比结果：①3字，差距3字；②3字，差距3字。")]
    public void ShortTextsComeOutWhole(String source, String compare, String sourceRow, String compareRow, String expected)
    {
        String report;
        List<String[]> tables = Tables(Execute(source, compare, false, out report));

        Assert.Single(tables);
        Assert.Equal(new String[] { sourceRow, compareRow }, tables[0]);
        Assert.Equal(expected, report);
    }

    [Fact]
    public void TablesBreakAtShowWidthAndAtACommonLineBreak()
    {
        // The 45 characters split into a 40-column table and a 5-column table. The shared newline
        // then starts a third table, and the newline itself appears in no cell.
        String head = Distinct(0x4E00, 45);
        String report;
        List<String[]> tables = Tables(Execute(head + "\nab", head + "\nac", false, out report));

        Assert.Equal(3, tables.Count);
        Assert.Equal(new String[] { head.Substring(0, 40), head.Substring(0, 40) }, tables[0]);
        Assert.Equal(new String[] { head.Substring(40), head.Substring(40) }, tables[1]);
        Assert.Equal(new String[] { "a[b]　", "a　{c}" }, tables[2]);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LongInsertedBlockComesOutWholeAndInOrder(Boolean removeMarks)
    {
        // A comma after every nine characters: 333 commas for 3000 characters, so the source is
        // 3333 long. The block is taken from 0x7000 onward, so it shares no character with the
        // source.
        String source = Regex.Replace(Distinct(0x4E00, 3000), "(.{9})", "$1，");
        String block = Distinct(0x7000, 1100);
        String report;
        List<String[]> tables = Tables(Execute(source, source.Substring(0, 1500) + block + source.Substring(1500), removeMarks, out report));

        StringBuilder left = new StringBuilder();
        StringBuilder right = new StringBuilder();
        foreach (String[] t in tables)
        {
            left.Append(t[0]);
            right.Append(t[1]);
        }
        // The left rows, without their gap spaces, equal the source with no brackets, so nothing
        // on the source side is marked, whether or not marks are removed.
        Assert.Equal(source, left.ToString().Replace("　", ""));
        Assert.Equal(source.Substring(0, 1500) + Regex.Replace(block, "(.)", "{$1}") + source.Substring(1500), right.ToString().Replace("　", ""));
        Assert.Equal("对比结果：①" + source.Length + "字，差距0字；②" + (source.Length + 1100) + "字，差距1100字。", report);
    }
}
