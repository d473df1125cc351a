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
            int hashcode = Word[0];
            if ((hashcode >= 192) && (hashcode <= 687))
            {
                return true;
            }
            else if ((hashcode >= 880) && (hashcode <= 7615))
            {
                return true;
            }
            else if ((hashcode >= 7680) && (hashcode <= 8191))
            {
                return true;
            }
            else if ((hashcode >= 11264) && (hashcode <= 11775))
            {
                return true;
            }
            else if ((hashcode >= 11904) && (hashcode <= 12255))
            {
                return true;
            }
            else if ((hashcode >= 12352) && (hashcode <= 65023))
            {
                return true;
            }
            else if ((hashcode >= 65136) && (hashcode <= 65279))
            {
                return true;
            }
            else if ((hashcode >= 65296) && (hashcode <= 65305))
            {
                return true;
            }
            else if ((hashcode >= 65313) && (hashcode <= 65338))
            {
                return true;
            }
            else if ((hashcode >= 65345) && (hashcode <= 65370))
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
