/*
 * Aligns two character lists and renders their differences as an HTML table layout.
 * RollHashHelper.BuildAnchors finds fixed-length windows that are unique in one list and also
 * occur in the other. ListPublish thins these anchors into a chain that rises in both lists, and
 * ExecuteArray searches long gaps again with shorter windows. Each stretch between consecutive
 * anchors goes to TextComparer.compare. Its diffs are merged into two equal-length cell lists,
 * which become paired rows with the differing cells highlighted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;

public class Pair
{
    public int TextLine;
    public int ShowLine;
    public Pair(int t, int s)
    {
        TextLine = t;
        ShowLine = s;
    }
}

public static class RollingHash
{
    /// <summary>
    /// Applies a Rolling Hash approach to locate identical chunks of text
    /// between a source text and a compare text.
    /// </summary>
    /// <param name="source_array">Source text</param>
    /// <param name="compare_array">Text to compare to source text</param>
    /// <param name="removeMarks"></param>
    /// <param name="report"></param>
    /// <returns></returns>
    public static string ExecuteArray(List<XChar> source_array, List<XChar> compare_array, Boolean removeMarks, out string report)
    {
        // Windows start at 32 characters; each refinement pass below shortens them by 4, down to
        // 16.
        int anchorlength = 32;
        // A gap this long in either list is searched again, because TextComparer.compare builds
        // tables sized by the product of both segment lengths.
        int min_gap_length = TextComparer.max_compare_length;
        List<Anchor> anchors = new List<Anchor>();

        RollHashHelper helper = new RollHashHelper();
        helper.RemoveMarks = removeMarks;
        // Here an anchor's X is a source index and Y a compare index; this first pass spans both
        // whole lists.
        helper.BuildAnchors(ref anchors, source_array, compare_array, 0, 0, source_array.Count, compare_array.Count, anchorlength);
        helper.ListPublish(ref anchors);

        for (int l = 1; l <= 4; l++)
        {
            Boolean diff_found = false;
            // a is fixed before the loop, so anchors that BuildAnchors appends during this pass
            // are not visited; because they go to the end, i-1 and i keep naming the pair under
            // test until ListPublish re-sorts.
            for (int a = anchors.Count, i = 1; i < a; i++)
            {
                int source_gap = anchors[i].X - anchors[i - 1].X;
                int compare_gap = anchors[i].Y - anchors[i - 1].Y;
                if (source_gap >= min_gap_length || compare_gap >= min_gap_length)
                {
                    // BuildAnchors adds this gap's two ends again; ListPublish later drops those
                    // duplicates.
                    helper.BuildAnchors(ref anchors, source_array, compare_array, anchors[i - 1].X, anchors[i - 1].Y, anchors[i].X, anchors[i].Y, anchorlength - l * 4);
                    diff_found = true;
                }
            }

            if (!diff_found)
            {
                break;
            }

            helper.ListPublish(ref anchors);
        }

        int diffcount = 0;

        int source_errcount = 0;
        int compar_errcount = 0;

        int oLength = source_array.Count;
        int cLength = compare_array.Count;
        List<String> left_array = new List<String>();
        List<String> right_array = new List<String>();

        // After ListPublish both X and Y rise strictly from anchor to anchor, so no range taken
        // below has a negative length.
        for (int i = 0; i < anchors.Count; i++)
        {
            List<XChar> left_list;
            List<XChar> right_list;
            // Counted from 0 rather than from an anchor, since ListPublish can remove the (0,0)
            // start anchor.
            if (i == 0)
            {
                left_list = source_array.GetRange(0, anchors[i].X);
                right_list = compare_array.GetRange(0, anchors[i].Y);
            }
            else
            {
                left_list = source_array.GetRange(anchors[i - 1].X, anchors[i].X - anchors[i - 1].X);
                right_list = compare_array.GetRange(anchors[i - 1].Y, anchors[i].Y - anchors[i - 1].Y);
            }

            int left_size = left_list.Count;
            int right_size = right_list.Count;

            List<TextDiff> diff_list = TextComparer.compare(left_list, right_list);
            if (diff_list.Count > 0)
            {
                // One key per differing character: SOURCE_ or COMPARE_ plus its index within the
                // segment, with deletions indexing left_list and insertions right_list;
                // Hashtable.Add throws if one side reports the same index twice.
                Hashtable diff_keys = new Hashtable();
                for (int f = 0; f < diff_list.Count; f++)
                {
                    TextDiff diff = diff_list[f];
                    String position = diff.IsDeleted() ? "SOURCE_" : "COMPARE_";
                    for (int j = 0; j < diff.getDiffLength(); j++)
                    {
                        diff_keys.Add(position + (j + diff.getDiffStartIndex()), 1);
                    }
                }

                int so = 0;
                int co = 0;
                // so and co walk left and right. A deleted source character takes a row with a
                // blank right cell; otherwise an inserted compare character takes a row with a
                // blank left cell; otherwise the two current characters share a row.
                while (so + co < left_size + right_size)
                {
                    Boolean out_put = false;
                    if (diff_keys[("SOURCE_" + so)] != null)
                    {
                        int x = left_list[so].X;
                        int y = left_list[so].Y;
                        // Cells read Word,side,Y+1,X+1, with side 0 for source and 1 for compare,
                        // so word A at X=4, Y=2 becomes A,0,3,5; CellWord reads the word back out.
                        left_array.Add(left_list[so].Word + ",0," + (y + 1) + "," + (x + 1));
                        right_array.Add("");
                        out_put = true;
                        so++;
                        diffcount++;
                    }
                    else if (diff_keys[("COMPARE_" + co)] != null)
                    {
                        int x = right_list[co].X;
                        int y = right_list[co].Y;
                        left_array.Add("");
                        right_array.Add(right_list[co].Word + ",1," + (y + 1) + "," + (x + 1));
                        out_put = true;
                        co++;
                        diffcount++;
                    }

                    if (!out_put && so < left_size)
                    {
                        int x = left_list[so].X;
                        int y = left_list[so].Y;
                        left_array.Add(left_list[so].Word + ",0," + (y + 1) + "," + (x + 1));
                        diffcount++;
                        so++;
                        if (co < right_size)
                        {
                            x = right_list[co].X;
                            y = right_list[co].Y;
                            right_array.Add(right_list[co].Word + ",1," + (y + 1) + "," + (x + 1));
                            co++;
                        }
                        else
                        {
                            right_array.Add("");
                        }
                    }
                }
            }
            else
            {
                // An empty diff list means the segments share no character (including when either
                // is empty) or need no edits. Equal segments are laid side by side; otherwise all
                // left characters and then all right characters are listed, each against a blank.
                if (ListEqual(left_list, right_list))
                {
                    for (int k = 0; k < left_size; k++)
                    {
                        if (k < left_list.Count)
                        {
                            int x = left_list[k].X;
                            int y = left_list[k].Y;
                            left_array.Add(left_list[k].Word + ",0," + (y + 1) + "," + (x + 1));
                        }
                        else
                        {
                            left_array.Add("");
                        }
                        if (k < right_list.Count)
                        {
                            int x = right_list[k].X;
                            int y = right_list[k].Y;
                            right_array.Add(right_list[k].Word + ",1," + (y + 1) + "," + (x + 1));
                        }
                        else
                        {
                            right_array.Add("");
                        }
                        diffcount++;
                    }
                }
                else
                {
                    for (int j = 0; j < left_size + right_size; j++)
                    {
                        if (j < left_size)
                        {
                            if (j < left_list.Count)
                            {
                                int x = left_list[j].X;
                                int y = left_list[j].Y;
                                left_array.Add(left_list[j].Word + ",0," + (y + 1) + "," + (x + 1));
                                right_array.Add("");
                            }
                            else
                            {
                                left_array.Add("");
                                right_array.Add("");
                            }
                        }
                        else if ((j - left_size) < right_list.Count)
                        {
                            left_array.Add("");
                            right_array.Add(right_list[j - left_size].Word + ",1," + (right_list[j - left_size].Y + 1) + "," + (right_list[j - left_size].X + 1));
                        }
                        else
                        {
                            left_array.Add("");
                            right_array.Add("");
                        }
                        diffcount++;
                    }
                }
                source_errcount += left_size;
                compar_errcount += right_size;
            }
        }

        // Every branch above adds one entry to each list, so both lists have equal length and
        // index m is one column of the paired rows.
        StringBuilder HtmlBuilder = new StringBuilder();
        StringBuilder sb_l = new StringBuilder();
        StringBuilder sb_r = new StringBuilder();
        int maxlines = 0;
        int differs1 = 0;
        int differs2 = 0;
        for (int m = 0; m < left_array.Count; m++)
        {
            String word_l = CellWord(left_array[m]);
            String word_r = CellWord(right_array[m]);
            if (maxlines == 0)
            {
                sb_l.Append("<tr>");
                sb_r.Append("<tr>");
            }
            if (word_l == word_r)
            {
                // A newline on both sides ends the row pair early. A table is written only if the
                // row already held cells, and maxlines becomes -1 so the increment below brings it
                // to 0 and the next cell opens fresh rows.
                if (word_l == "\n")
                {
                    sb_l.Append("</tr>");
                    sb_r.Append("</tr>");
                    if (maxlines > 0)
                    {
                        HtmlBuilder.AppendLine("<table cellpadding=0 cellspacing=0 border=1 bordercolor='#EEEEEE' style='border-collapse:collapse;'>");
                        HtmlBuilder.Append(sb_l.ToString());
                        HtmlBuilder.Append(sb_r.ToString());
                        HtmlBuilder.AppendLine("</table>");
                        HtmlBuilder.AppendLine("<div style='clear:both;height:10px;line-height:0px;font-size:1px;'></div>");
                    }
                    sb_l.Remove(0, sb_l.Length);
                    sb_r.Remove(0, sb_r.Length);
                    maxlines = -1;
                }
                else
                {
                    sb_l.Append("<td style='text-align:center;'>" + WebUtility.HtmlEncode(word_l) + "</td>");
                    sb_r.Append("<td style='text-align:center;'>" + WebUtility.HtmlEncode(word_r) + "</td>");
                }
            }
            else if (word_l.Length > right_array[m].Length)
            {
                // Reached when the left word is longer than the raw right entry. Left A against a
                // blank right gives 1 > 0, so the left cell is shown red and counted in differs1.
                // A blank left, a full-width space of length 1, against B,1,1,1 of length 7 goes
                // to the blue branch and differs2.
                sb_l.Append("<td style='text-align:center;background-color:#FFFFAA;'><font color=red>" + WebUtility.HtmlEncode(word_l) + "</font></td>");
                sb_r.Append("<td style='text-align:center;'>" + WebUtility.HtmlEncode(word_r) + "</td>");
                differs1++;
            }
            else
            {
                sb_l.Append("<td style='text-align:center;'>" + WebUtility.HtmlEncode(word_l) + "</td>");
                sb_r.Append("<td style='text-align:center;background-color:#FFFFAA;'><font color=blue>" + WebUtility.HtmlEncode(word_r) + "</font></td>");
                differs2++;
            }
            maxlines++;
            // Rows wrap every SHOW_WIDTH cells, and each finished pair becomes its own table
            // followed by a spacer.
            if (maxlines == SHOW_WIDTH)
            {
                sb_l.Append("</tr>");
                sb_r.Append("</tr>");
                HtmlBuilder.AppendLine("<table cellpadding=0 cellspacing=0 border=1 bordercolor='#EEEEEE' style='border-collapse:collapse;'>");
                HtmlBuilder.Append(sb_l.ToString());
                sb_l.Remove(0, sb_l.Length);
                HtmlBuilder.Append(sb_r.ToString());
                sb_r.Remove(0, sb_r.Length);
                HtmlBuilder.AppendLine("</table>");
                HtmlBuilder.AppendLine("<div style='clear:both;height:10px;line-height:0px;font-size:1px;'></div>");
                maxlines = 0;
            }
        }
        // A partly filled last row pair is flushed here; the closing table tag after it is written
        // in every case.
        if (maxlines > 0)
        {
            HtmlBuilder.AppendLine("<table cellpadding=0 cellspacing=0 border=1 bordercolor='#EEEEEE' style='border-collapse:collapse;'>");
            HtmlBuilder.Append(sb_l.ToString() + "</tr>");
            HtmlBuilder.Append(sb_r.ToString() + "</tr>");
        }
        HtmlBuilder.AppendLine("</table>");

        report = "对比结果：①" + oLength + "字，差距" + differs1 + "字；②" + cLength + "字，差距" + differs2 + "字。";
        return HtmlBuilder.ToString();
    }

    public static int SHOW_WIDTH = 40;

    /// <summary>
    /// Blank entries and a space word become a full-width space so the cell keeps its width. An
    /// entry starting with two commas has the comma itself as its word, which Split would return as
    /// an empty first field.
    /// </summary>
    static String CellWord(String buf)
    {
        if (buf.Length < 1)
        {
            return "　";
        }

        if (!buf.Contains(","))
        {
            return buf.Replace(" ", "　");
        }

        String[] arr = buf.Split(',');
        if (buf.StartsWith(",,"))
        {
            return ",";
        }

        if (arr[0] == " ")
        {
            return "　";
        }

        return arr[0];
    }

    /// <summary>
    /// Requires equal counts, then compares Word pairwise with culture-sensitive String.Compare;
    /// two empty lists are equal.
    /// </summary>
    static Boolean ListEqual(List<XChar> a, List<XChar> b)
    {
        if (a.Count != b.Count)
        {
            return false;
        }

        for (int i = 0; i < a.Count && i < b.Count; i++)
        {
            if (String.Compare(a[i].Word, b[i].Word) != 0)
            {
                return false;
            }
        }
        return true;
    }
}

public class RollHashHelper
{
    private Boolean _remove_marks = false;
    public Boolean RemoveMarks
    {
        get { return _remove_marks; }
        set { _remove_marks = value; }
    }

    /// <summary>
    /// Maps the text of back-to-back windows from start to each window's start index, with lp
    /// jumping past each window. A key seen twice becomes -1, so only windows unique in the range
    /// can anchor. A window may extend past end, since GetRange stops only at the list end.
    /// </summary>
    private Hashtable Initialize(List<XChar> src_array, int start, int end, int anchor_length)
    {
        Hashtable dic = new Hashtable();
        int lp;
        int next;
        for (lp = start; lp < end - anchor_length; lp = next)
        {
            List<XChar> k = GetRange(src_array, lp, anchor_length, out next);
            if (k.Count > 0)
            {
                String key = ArrayToString(k);
                if (dic[key] == null)
                {
                    dic.Add(key, lp);
                }
                else
                {
                    dic[key] = -1;
                }
            }
        }
        return dic;
    }

    public String ArrayToString(List<XChar> xchar_array)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < xchar_array.Count; i++)
        {
            sb.Append(xchar_array[i].Word);
        }
        return sb.ToString();
    }

    /// <summary>
    /// With RemoveMarks only IsAlpha characters are collected, yet skipped ones still advance end,
    /// the index after the last character examined. For example, start 10, length 3 and a mark at
    /// 11 collect 10, 12 and 13 and set end to 14.
    /// </summary>
    public List<XChar> GetRange(List<XChar> xchar_array, int start, int length, out int end)
    {
        int count = 0;
        int last = end = start;
        List<XChar> result = new List<XChar>();
        while (count < length && last < xchar_array.Count)
        {
            if ((RemoveMarks && xchar_array[last].IsAlpha()) || !RemoveMarks)
            {
                result.Add(xchar_array[last]);
                count++;
            }
            end++;
            last++;
        }
        return result;
    }

    /// <summary>
    /// Missing keys give -1, and so do keys that Initialize found duplicated; the range checks in
    /// BuildAnchors reject -1, since range starts are never negative.
    /// </summary>
    private int FindAnchor(Hashtable hash, String cmp_str)
    {
        if (hash[cmp_str] == null)
        {
            return -1;
        }
        return (int)hash[cmp_str];
    }

    /// <summary>
    /// Appends, unsorted, the range's start anchor, every match and the end anchor. Compare windows
    /// slide one character at a time against the source's indexed windows, then source windows
    /// against the compare's, so a match can be found from either side. After a hit the scan jumps
    /// past the window, and duplicates are left for ListPublish.
    /// </summary>
    public void BuildAnchors(ref List<Anchor> fits_anchors, List<XChar> source_array, List<XChar> compare_array, int source_start, int compare_start, int source_end, int compare_end, int anchor_length)
    {
        int span = 1;
        Hashtable source_dic = Initialize(source_array, source_start, source_end, anchor_length);
        Hashtable compare_dic = Initialize(compare_array, compare_start, compare_end, anchor_length);
        fits_anchors.Add(new Anchor(source_start, compare_start));
        int i = compare_start;
        while (i < compare_end - anchor_length)
        {
            int next;
            List<XChar> k = GetRange(compare_array, i, anchor_length, out next);
            int j = FindAnchor(source_dic, ArrayToString(k));
            if (j >= source_start && j < source_end)
            {
                fits_anchors.Add(new Anchor(j, i));
                i = next;
            }
            else
            {
                i += span;
            }
        }

        int s = source_start;
        while (s < source_end - anchor_length)
        {
            int next;
            List<XChar> k = GetRange(source_array, s, anchor_length, out next);
            int c = FindAnchor(compare_dic, ArrayToString(k));
            if (c >= compare_start && c < compare_end)
            {
                fits_anchors.Add(new Anchor(s, c));
                s = next;
            }
            else
            {
                s += span;
            }
        }
        fits_anchors.Add(new Anchor(source_end, compare_end));
    }

    /// <summary>
    /// Sorts by X and drops anchors sharing X or Y with their predecessor. It then drops any anchor
    /// whose Y is not above an earlier one, and finally drops anchors within 16 combined characters
    /// of their predecessor, leaving X and Y strictly rising.
    /// </summary>
    public void ListPublish(ref List<Anchor> anchors)
    {
        anchors.Sort(delegate(Anchor a, Anchor b)
        {
            return Comparer<int>.Default.Compare(a.X, b.X);
        });

        for (int i = 1; i < anchors.Count; i++) //从第二个开始
        {
            if ((anchors[i].X == anchors[i - 1].X) || (anchors[i].Y == anchors[i - 1].Y)) //如果横坐标或纵坐标与前一个相同
            {
                // At the last position the predecessor is removed instead, so the end anchor
                // survives.
                anchors.Remove(i == (anchors.Count - 1) ? anchors[i - 1] : anchors[i]); //将其移除                
                i--;
            }
        }

        for (int i = 0; i < anchors.Count - 1; i++) //从第一个开始
        {
            for (int j = i + 1; j < anchors.Count; j++)
            {
                if (anchors[i].Y >= anchors[j].Y)
                {
                    anchors.Remove(anchors[j]);
                    j--;
                }
            }
        }

        for (int i = 1; i < anchors.Count; i++) //从第2个开始
        {
            int len_x = anchors[i].X - anchors[i - 1].X;
            int len_y = anchors[i].Y - anchors[i - 1].Y;
            // Example: (100, 200) followed by (105, 208) gives 5 + 8 = 13, below 16, so the later
            // anchor is removed, or the earlier one if the later is last.
            if ((len_x + len_y) < 16)
            {
                anchors.Remove(i == (anchors.Count - 1) ? anchors[i - 1] : anchors[i]);
                i--;
            }
        }
    }
}
