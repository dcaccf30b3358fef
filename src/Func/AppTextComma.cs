/*
 * Formats an integer with a comma every digit characters from the right, three by default, never
 * placing one right after a leading minus sign.
 */
using UnityEngine;

public class AppTextComma
{
    const int DEFAULT_DIGIT = 3;
    
    public static string GetCommaText(int number)
    {
        return GetCommaText(number, DEFAULT_DIGIT);
    }
    public static string GetCommaText(int number,int digit)
    {
        string o = number.ToString();
        int dCnt = 0;			//桁数のカウンター
        int start = number < 0 ? 1 : 0;
        // 1234567 becomes 1,234,567; each insert is to the left of i, so the characters still to
        // visit keep their indexes.
        for (int i = o.Length - 1; i > start; i--)
        {
            dCnt++;
            if (dCnt == digit)
            {
                o = o.Insert(i, ",");
                dCnt = 0;
            }
        }
        return o;
    }


}
