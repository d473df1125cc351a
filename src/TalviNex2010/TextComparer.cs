/*
 * Finds the character differences between two short XChar lists using tables over every pair of
 * positions. compare fills a match table, a longest-common-subsequence table and a tie-break
 * table. It then scores greedy paths from candidate start cells and picks the best one, and
 * calcDiffs walks from there through getNext to list inserted and deleted runs. The helpers read
 * both lengths from static fields that compare sets first, so they only work inside a compare
 * call; time and memory grow with the product of the two lengths.
 */
using System;
using System.Collections.Generic;

public static class TextComparer
{
    /// <summary>
    /// RollingHash searches gaps of this many characters or more again before comparing, which
    /// keeps these tables small.
    /// </summary>
    public static int max_compare_length = 1024;

    static int source_length = 0;
    static int compare_length = 0;

    public static List<TextDiff> compare(List<XChar> source, List<XChar> compareTo)
    {
        // Rows of every table index compareTo and columns index source, so here an Anchor's X is a
        // compare position and Y a source position.
        source_length = source.Count;
        compare_length = compareTo.Count;

        //对比布尔数组：true 对比两个位置对应字体相同，false 对比两个位置对应字体不同
        Boolean[,] barr = getCompareBooleanArray(source, compareTo);

        //步数数组,用于追踪路径
        int[,] miarr = getStepPathArr(barr);

        //最小字体差异路径，用于计算字体差异,不具备追踪路径属性
        int[,] diarr = getMinStepArr(miarr, barr);

        // Candidate starts are every matching cell in each row, but once a row has matched, later
        // rows only look at columns up to that row's first match. For example, row 0 matching at
        // columns 3 and 7 adds both and sets startpoint to 3, so row 1 scans columns 0 to 3.
        List<Anchor> anchor_list = new List<Anchor>();
        //文本顶部第一个匹配的坐标起点
        int startpoint = -1;
        //开始处理行->字
        for (int tL = 0; tL < compare_length; tL++)
        {
            //从字头开始查起
            int firstchar = -1;
            //源文章行->字
            for (int sL = 0; sL < source_length; sL++)
            {
                //当大于第一个坐标点对应的字对应的位置时，字比较完成
                if (sL > startpoint && startpoint != -1)
                {
                    break;
                }

                //找到的第一个相同的字，作为坐标顶点属性
                if (barr[tL, sL])
                {
                    if (firstchar == -1)
                    {
                        firstchar = sL;
                    }

                    anchor_list.Add(new Anchor(tL, sL));
                }
            }

            //设置文章的第一个字
            if (firstchar != -1)
            {
                startpoint = firstchar;
            }
        }

        List<Road> roads = new List<Road>();
        // With no matching cell at all, which includes either list being empty, calcDiffs gets
        // null and returns no diffs.
        if (anchor_list.Count > 0)
        {
            for (int a = 0; a < anchor_list.Count; a++)
            {
                //在锚点集合中，通过激活相邻的锚点爬出一条东西
                List<Anchor> creepout_list = pathBuild(anchor_list[a], barr);
                roads.Add(new Road(a, pathScore(creepout_list)));
            }

            //对已经生成的“道路”进行排序,评分高低决定了他们的优势
            if (roads.Count > 1)
            {
                // Sorted by descending score, so roads[0] names the best start.
                roads.Sort(delegate(Road a, Road b)
                {
                    return Comparer<double>.Default.Compare(b.Score, a.Score);
                });
            }
        }

        //返回文字差异数组
        return calcDiffs(anchor_list.Count > 0 ? anchor_list[roads[0].Index] : null, barr, miarr, diarr);
    }

    /// <summary>
    /// Walks greedily from p. After a match it records the diagonal successor; otherwise it prefers
    /// a match to the right, then one below, and if there is neither it records a break marker
    /// offset by 1000000 and steps diagonally. The walk ends at the last row or column.
    /// </summary>
    static List<Anchor> pathBuild(Anchor p, Boolean[,] barr)
    {
        List<Anchor> tlist = new List<Anchor>();
        tlist.Add(p);
        int i = p.X;
        int j = p.Y;
        while (i < compare_length - 1 && j < source_length - 1)
        {
            if (barr[i, j])
            {
                //对角
                tlist.Add(new Anchor(i + 1, j + 1));
                i++;
                j++;
            }
            else if (barr[i, j + 1])
            {
                //右孩子
                tlist.Add(new Anchor(i, j + 1));
                j++;
            }
            else if (barr[i + 1, j])
            {
                //左孩子
                tlist.Add(new Anchor(i + 1, j));
                i++;
            }
            else
            {
                //以上都不是，断点
                tlist.Add(new Anchor(1000000 + i + 1, 1000000 + j + 1));
                i++;
                j++;
            }
        }
        return tlist;
    }

    /// <summary>
    /// Each diagonal step in a run adds min(sqrt(streak) - 1, 10), and the run length is added
    /// again at a break or at the end. A sideways step instead subtracts min(sqrt(span), 10) and
    /// drops the run without adding it. Example: three diagonal steps and then the end give 0 +
    /// 0.414 + 0.732 + 3, about 4.15.
    /// </summary>
    static double pathScore(List<Anchor> path)
    {
        double score = 0;
        double streak = 0;
        for (int i = 0; i < path.Count - 1; i++)
        {
            Anchor item = path[i];
            Anchor next = path[i + 1];
            if (item.X >= 1000000 || item.Y >= 1000000 || next.X >= 1000000 || next.Y >= 1000000)
            {
                //有断层，结算累计分值
                score += streak;
                streak = 0;
            }
            else
            {
                if (next.X == item.X + 1 && next.Y == item.Y + 1)
                {
                    //顺道，连续加分
                    streak++;
                    score += Math.Min(Math.Sqrt(streak) - 1, 10);
                }
                else
                {
                    //非顺道，按跨度扣分
                    int xabs = Math.Abs(next.X - item.X);
                    int yabs = Math.Abs(next.Y - item.Y);
                    score -= Math.Min(Math.Sqrt(Math.Max(xabs, yabs)), 10);
                    streak = 0;
                }    
            }
        }
        score += streak;
        return score;
    }

    /// <summary>
    /// Reports compare characters before the start as inserted and source characters before it as
    /// deleted. Stepping out of a matching cell is diagonal and adds nothing. A jump out of a
    /// non-matching cell reports the skipped compare span as inserted and the skipped source span
    /// as deleted, and whatever lies past the last cell reached is reported at the end.
    /// </summary>
    static List<TextDiff> calcDiffs(Anchor startAnchor, Boolean[,] barr, int[,] miarr, int[,] diarr)
    {
        if (startAnchor == null)
        {
            return new List<TextDiff>();
        }

        List<TextDiff> diff_list = new List<TextDiff>();
        if (startAnchor.X != 0)
        {
            diff_list.Add(new TextDiff(TextDiff.TYPE_INSERTED, 0, startAnchor.X));
        }
        if (startAnchor.Y != 0)
        {
            diff_list.Add(new TextDiff(TextDiff.TYPE_DELETED, 0, startAnchor.Y));
        }

        Anchor next = getNext(startAnchor, miarr, diarr, barr);
        while (next != null)
        {
            if (!barr[startAnchor.X, startAnchor.Y])
            {
                //在查找过程中匹配成功的节点
                if (startAnchor.X != next.X)
                {
                    diff_list.Add(new TextDiff(TextDiff.TYPE_INSERTED, startAnchor.X, next.X - startAnchor.X));
                }

                if (startAnchor.Y != next.Y)
                {
                    diff_list.Add(new TextDiff(TextDiff.TYPE_DELETED, startAnchor.Y, next.Y - startAnchor.Y));
                }
            }
            startAnchor = next;
            next = getNext(startAnchor, miarr, diarr, barr);
        }

        if (startAnchor.X != compare_length)
        {
            diff_list.Add(new TextDiff(TextDiff.TYPE_INSERTED, startAnchor.X, compare_length - startAnchor.X));
        }

        if (startAnchor.Y != source_length)
        {
            diff_list.Add(new TextDiff(TextDiff.TYPE_DELETED, startAnchor.Y, source_length - startAnchor.Y));
        }

        return diff_list;
    }

    /// <summary>
    /// Returns null outside the table, which ends calcDiffs. From a non-matching cell it scans the
    /// block below and to the right, cutting each row short at the first cell whose miarr differs
    /// from p's. Among matching cells it keeps those with the least diarr and returns the first one
    /// found in row order, or null if there are none.
    /// </summary>
    static Anchor getNext(Anchor p, int[,] miarr, int[,] diarr, Boolean[,] barr)
    {
        if (p.X >= compare_length || p.Y >= source_length)
        {
            return null; //数组越界
        }
        if (barr[p.X, p.Y])
        {
            //如果就是位置匹配的，直接就在后一位
            return new Anchor(p.X + 1, p.Y + 1);
        }

        List<Anchor> tlist = new List<Anchor>();
        int min_diff = -1;
        //横坐标从合适的地方开始
        for (int i = p.X; i < compare_length; i++)
        {
            //纵坐标从合适的地方开始
            for (int j = p.Y; j < source_length; j++)
            {
                if (miarr[i, j] != miarr[p.X, p.Y])
                {
                    //只在最小步长的纵向排列中寻找匹配点
                    break;
                }

                if (barr[i, j] && miarr[i, j] == miarr[p.X, p.Y])
                {
                    if (min_diff == -1)
                    {
                        min_diff = diarr[i, j];
                    }
                    else if (diarr[i, j] < min_diff)
                    {
                        min_diff = diarr[i, j];
                    }

                    //缓存匹配对应的所有多值坐标
                    tlist.Add(new Anchor(i, j));
                }
            }
        }

        if (tlist.Count > 0)
        {
            //可以继续
            for (int k = tlist.Count - 1; k >= 0; k--)
            {
                Anchor tp = tlist[k];
                if (diarr[tp.X, tp.Y] > min_diff)
                {
                    tlist.Remove(tp);
                }
            }
            if (tlist.Count > 0)
            {
                return tlist[0];
            }
        }
        return null;
    }

    /// <summary>
    /// 标识出对比文章与原文中每两个位置的字是否相同，返回2维布尔数组
    /// </summary>
    /// <param name="source"></param>
    /// <param name="compareTo"></param>
    /// <returns></returns>
    static Boolean[,] getCompareBooleanArray(List<XChar> source, List<XChar> compareTo)
    {
        Boolean[,] barr = new Boolean[compareTo.Count, source.Count];
        for (int c = 0; c < compare_length; c++)
        {
            for (int s = 0; s < source_length; s++)
            {
                barr[c, s] = String.Compare(compareTo[c].Word, source[s].Word) == 0;
            }
        }
        return barr;
    }

    /// <summary>
    /// 通过步数追踪路径寻找最佳匹配点
    /// </summary>
    /// <param name="barr"></param>
    /// <returns></returns>
    static int[,] getStepPathArr(Boolean[,] barr)
    {
        // miarr[c, s] is the longest common subsequence length of compareTo from c and source from
        // s, filled from the bottom-right corner; cells beyond an edge count as 0.
        int[,] miarr = new int[compare_length, source_length];
        for (int c = compare_length - 1; c >= 0; c--)
        {
            for (int s = source_length - 1; s >= 0; s--)
            {
                int match = barr[c, s] ? 1 : 0;
                int diagonal = (c + 1 >= compare_length || s + 1 >= source_length) ? 0 : miarr[c + 1, s + 1];
                int down = (c + 1 >= compare_length) ? 0 : miarr[c + 1, s];
                int right = (s + 1 >= source_length) ? 0 : miarr[c, s + 1];
                int matched = match + diagonal;
                miarr[c, s] = matched > down ? (matched > right ? matched : right) : (down > right ? down : right);
            }
        }
        return miarr;
    }

    /// <summary>
    /// A match adds one to the diagonal value. Otherwise the value follows the neighbour with the
    /// larger miarr: to the right at no cost on a tie, or downward at a cost of one.
    /// </summary>
    static int[,] getMinStepArr(int[,] miarr, Boolean[,] barr)
    {
        int[,] diarr = new int[compare_length, source_length];
        for (int c = compare_length - 1; c >= 0; c--)
        {
            for (int s = source_length - 1; s >= 0; s--)
            {
                if (barr[c, s])
                {
                    //如果此位置的字体相同,分值加1，斜下移
                    diarr[c, s] = getV(diarr, c + 1, s + 1) + 1;
                }
                //三个方向分值，取最大得比较策略，校验最小差异方向
                else if (getV(miarr, c, s + 1) >= getV(miarr, c + 1, s))
                {
                    //右移分值移动
                    diarr[c, s] = getV(diarr, c, s + 1);
                }
                else
                {
                    //下移分值移动
                    diarr[c, s] = getV(diarr, c + 1, s) + 1;
                }
            }
        }
        return diarr;
    }

    static int getV(int[,] arr, int i, int j)
    {
        return (i >= compare_length || j >= source_length) ? 0 : arr[i, j];
    }
}

public class TextDiff
{
    /// <summary>
    /// Deleted runs index the source list and inserted runs the compare list; setDiffType throws
    /// for any other value.
    /// </summary>
    public static int TYPE_DELETED = 0x102;
    public static int TYPE_INSERTED = 0x103;
    private int diffType;
    private int diffStartIndex;
    private int diffLength;

    public TextDiff(int diffType, int diffStartIndex, int diffLength)
    {
        setDiffType(diffType);
        this.diffStartIndex = diffStartIndex;
        setDiffLength(diffLength);
    }


    public int getDiffType()
    {
        return diffType;
    }

    public Boolean IsDeleted()
    {
        return diffType == TYPE_DELETED;
    }

    public Boolean IsInserted()
    {
        return diffType == TYPE_INSERTED;
    }

    public void setDiffType(int diffType)
    {
        if (diffType != TYPE_DELETED && diffType != TYPE_INSERTED)
        {
            throw new Exception("未知文本差异类型[" + diffType + "]，差异类型示例：TextDiff.TYPE_DELETED");
        }
        this.diffType = diffType;
    }

    public int getDiffStartIndex()
    {
        return diffStartIndex;
    }

    public void setDiffStartIndex(int diffStartIndex)
    {
        this.diffStartIndex = diffStartIndex;
    }

    public void setDiffLength(int diffLength)
    {
        this.diffLength = diffLength;
    }
    public int getDiffLength()
    {
        return diffLength;
    }
}

public class Anchor
{
    public int X;
    public int Y;

    public Anchor(int x, int y)
    {
        X = x;
        Y = y;
    }
}

/// <summary>
/// Index points into compare's anchor_list, and Score is that start's pathScore.
/// </summary>
public class Road
{
    public int Index;
    public double Score;
    public Road(int idx, double s)
    {
        Index = idx;
        Score = s;
    }
}
