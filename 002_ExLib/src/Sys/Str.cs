using System;

namespace ExLib.Sys
{
    /// <summary>
    /// 文字列処理のクラス
    /// </summary>
    public class Str
    {
        /// <summary>
        /// 先頭からn文字を返します
        /// </summary>
        /// <param name="s">文字列</param>
        /// <param name="n">文字数</param>
        /// <returns>文字列</returns>
        public static string LeftC(string s, int n)
        {
            return s.Substring(0, Math.Min(n, s.Length));
        }
        /// <summary>
        /// 末尾からn文字を返します
        /// </summary>
        /// <param name="s">文字列</param>
        /// <param name="n">文字数</param>
        /// <returns>文字列</returns>
        public static string RightC(string s, int n)
        {
            n = Math.Min(n, s.Length);
            return s.Substring(s.Length - n, n);
        }
        /// <summary>
        /// 0から数えたstart文字目からlength文字を返します（"[abc]", 1, 3 は "abc"）
        /// </summary>
        /// <param name="s">文字列</param>
        /// <param name="start">開始位置</param>
        /// <param name="length">文字数</param>
        /// <returns>文字列</returns>
        public static string MidC(string s, int start, int length)
        {
            return s.Substring(start, length);
        }
        /// <summary>
        /// 参照渡しによる昇順交換を実現します
        /// </summary>
        /// <remarks>両方が数値として読めれば数値で、それ以外は文字列で比べます（"5" と "100" は交換しない）</remarks>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void SwapAsc(ref string a, ref string b)
        {
            double da, db;
            bool swap;
            if (double.TryParse(a, out da) && double.TryParse(b, out db))
            {
                swap = da > db;
            }
            else
            {
                swap = a.CompareTo(b) > 0;
            }
            if (swap)
            {
                string tmp = a;
                a = b;
                b = tmp;
            }
        }
    }
}
