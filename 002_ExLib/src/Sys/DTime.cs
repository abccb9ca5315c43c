using System;
using System.Globalization;

namespace ExLib.Sys
{
    /// <summary>
    /// 日付・時間処理のクラス
    /// </summary>
    public class DTime
    {
        private static readonly string[] s_DateFormats = { "yyyy/M/d", "yyyyMMdd" };
        private static readonly string[] s_TimeFormats = { "H:m:s", "H:m", "HHmmss", "HHmm" };

        /// <summary>
        /// 日付に変換（yyyy/M/d, yyyyMMdd 失敗時:new DateTime）
        /// </summary>
        /// <param name="s">参照文字列</param>
        /// <returns>日付</returns>
        public static DateTime toDate(string s)
        {
            return _Parse(s, s_DateFormats);
        }
        /// <summary>
        /// 本日の時間に変換（H:m:s, H:m, HHmmss, HHmm 失敗時:new DateTime）
        /// </summary>
        /// <param name="s">参照文字列</param>
        /// <returns>時間</returns>
        public static DateTime toTime(string s)
        {
            // 日付のない書式なので、日付は本日になる
            return _Parse(s, s_TimeFormats);
        }
        private static DateTime _Parse(string s, string[] formats)
        {
            DateTime dt;
            if (!DateTime.TryParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                dt = new DateTime();
            }
            return dt;
        }
    }
}
