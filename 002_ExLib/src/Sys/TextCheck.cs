/*
 * Validates user text against character classes chosen by the CharType enum, either one char at a
 * time or as a whole string. CheckChar and CheckString dispatch to the matching IsChar and IsStr
 * methods. Most string checks require every char to pass the char check. Katakana, Hiragana, Tel,
 * Post and Mail use regular expressions instead, and Date and Time rely on DTime parsing. The char
 * checks are loose filters, so a string whose every char passes may still fail the string check,
 * for example "12-" for Post. IsStrZenkaku and IsStrHankaku judge width by the Shift_JIS byte
 * count instead.
 */
using System;
using System.Text;

namespace ExLib.Sys
{
    public class TextCheck
    {
        /// <summary>
        /// Shared Shift_JIS encoding used only for byte counting in the two width checks; it is
        /// built once when the class is first used.
        /// </summary>
        private static Encoding s_SJISEncoding = Encoding.GetEncoding("Shift_JIS");

        /// <summary>
        /// String has no method behind it and, like any value the switches do not handle, is
        /// accepted unconditionally.
        /// </summary>
        public enum CharType : short
        {
            String, Digit, Realnum, XDigit, HalfNumber, HalfAlpha, HalfAlnum, HalfKana, HalfPrint, Katakana, Hiragana, Date, Time, Tel, Post, Mail, Yen
        }

        public static bool CheckChar(char c, CharType mode)
        {
            bool ret = false;
            switch (mode)
            {
                case CharType.HalfNumber: ret = IsCharHalfNumber(c); break;
                case CharType.Digit: ret = IsCharDigit(c); break;
                case CharType.Realnum: ret = IsCharRealnum(c); break;
                case CharType.XDigit: ret = IsCharXDigit(c); break;
                case CharType.HalfAlpha: ret = IsCharHalfAlpha(c); break;
                case CharType.HalfAlnum: ret = IsCharHalfAlnum(c); break;
                case CharType.HalfKana: ret = IsCharHalfKana(c); break;
                case CharType.HalfPrint: ret = IsCharHalfPrint(c); break;
                case CharType.Katakana: ret = IsCharKatakana(c); break;
                case CharType.Hiragana: ret = IsCharHiragana(c); break;
                case CharType.Date: ret = IsCharDate(c); break;
                case CharType.Time: ret = IsCharTime(c); break;
                case CharType.Tel: ret = IsCharTel(c); break;
                case CharType.Post: ret = IsCharPost(c); break;
                case CharType.Mail: ret = IsCharMail(c); break;
                case CharType.Yen: ret = IsCharYen(c); break;
                // Reached for CharType.String or any undefined enum value, so those modes never
                // reject a character.
                default: ret = true; break;
            }
            return ret;
        }

        public static bool CheckString(string s, CharType mode)
        {
            bool ret = false;
            switch (mode)
            {
                case CharType.HalfNumber: ret = IsStrHalfNumber(s); break;
                case CharType.Digit: ret = IsStrDigit(s); break;
                case CharType.Realnum: ret = IsStrRealnum(s); break;
                case CharType.XDigit: ret = IsStrXDigit(s); break;
                case CharType.HalfAlpha: ret = IsStrHalfAlpha(s); break;
                case CharType.HalfAlnum: ret = IsStrHalfAlnum(s); break;
                case CharType.HalfKana: ret = IsStrHalfKana(s); break;
                case CharType.HalfPrint: ret = IsStrHalfPrint(s); break;
                case CharType.Katakana: ret = IsStrKatakana(s); break;
                case CharType.Hiragana: ret = IsStrHiragana(s); break;
                case CharType.Date: ret = IsStrDate(s); break;
                case CharType.Time: ret = IsStrTime(s); break;
                case CharType.Tel: ret = IsStrTel(s); break;
                case CharType.Post: ret = IsStrPost(s); break;
                case CharType.Mail: ret = IsStrMail(s); break;
                case CharType.Yen: ret = IsStrYen(s); break;
                // Same fallback as CheckChar: String mode accepts any string, including an empty
                // or null one, because s is never touched.
                default: ret = true; break;
            }
            return ret;
        }

        /// <summary>
        /// Accepts only ASCII '0' through '9'; full-width digits such as '１' fail.
        /// </summary>
        public static bool IsCharHalfNumber(char c) {
            bool ret = false;
            if (c >= '0' && c <= '9')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharDigit(char c)
        {
            bool ret = false;
            // && binds tighter than ||, so each range pair is tested on its own; signs are allowed
            // in any position, so "--" passes IsStrDigit.
            if (c >= '0' && c <= '9' || c == '-' || c =='+')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharRealnum(char c)
        {
            bool ret = false;
            // Adds '.' to the Digit set with no limit on how many dots or signs appear, so "1.2.3"
            // passes IsStrRealnum.
            if (c >= '0' && c <= '9' || c == '-' || c == '+' || c == '.')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharXDigit(char c)
        {
            bool ret = false;
            if (c >= '0' && c <= '9' || c >= 'A' && c <= 'F' || c >= 'a' && c <= 'f')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharHalfAlpha(char c)
        {
            bool ret = false;
            if (c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharHalfAlnum(char c)
        {
            bool ret = false;
            if (c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z' || c >= '0' && c <= '9')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharHalfKana(char c)
        {
            bool ret = false;
            // Half-width katakana block U+FF66 (ｦ) through U+FF9F (ﾟ), which includes the voiced
            // sound marks but not the half-width punctuation from U+FF61 to U+FF65.
            if (c >= 'ｦ' && c <= 'ﾟ')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharHalfPrint(char c)
        {
            bool ret = false;
            // ASCII printable range 0x20 to 0x7E (space through '~'), plus U+FF61 to U+FF9F, which
            // is HalfKana widened by the half-width punctuation; tabs and other control characters
            // fail.
            if (c >= ' ' && c <= '~' || c >= '｡' && c <= 'ﾟ')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharKatakana(char c)
        {
            bool ret = true;
            string s = c.ToString();
            // The class is ァ through ヴ plus the literal '!' and the long-vowel mark ー, so ヵ and ヶ,
            // which follow ヴ, are rejected. The Regex is built anew on every call.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[ァ-ヴ!ー]+$");
            if (!regex.IsMatch(s))
            {
                ret = false;
            }
            return ret;
        }
        public static bool IsCharHiragana(char c)
        {
            bool ret = true;
            string s = c.ToString();
            // Same shape as the katakana check with the range ぁ through ん, so ゔ and the small ゕ
            // and ゖ after ん are rejected, while ー and '!' are accepted.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[ぁ-ん!ー]+$");
            if (!regex.IsMatch(s))
            {
                ret = false;
            }
            return ret;
        }
        public static bool IsCharDate(char c)
        {
            bool ret = false;
            if (c >= '0' && c <= '9' || c == '/')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharTime(char c)
        {
            bool ret = false;
            if (c >= '0' && c <= '9' || c == ':')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharTel(char c)
        {
            bool ret = false;
            if (c >= '0' && c <= '9' || c == '-')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharPost(char c)
        {
            bool ret = false;
            if (c >= '0' && c <= '9' || c == '-')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsCharMail(char c)
        {
            bool ret = true;
            // Only a printable-character filter; the address format itself is checked by
            // IsStrMail.
            ret = IsCharHalfPrint(c);
            return ret;
        }
        public static bool IsCharYen(char c)
        {
            bool ret = false;
            // Amount characters are digits, signs, comma and dot, with no check on grouping, so
            // "1,,2" passes IsStrYen.
            if (c >= '0' && c <= '9' || c == '-' || c == '+' || c == ',' || c == '.')
            {
                ret = true;
            }
            return ret;
        }
        public static bool IsStrHalfNumber(string s)
        {
            bool ret = true;
            // An empty string passes because the loop never runs; the same holds for every
            // foreach-based IsStr method. A null string throws when enumerated.
            foreach (char c in s)
            {
                if (!IsCharHalfNumber(c)){
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        public static bool IsStrDigit(string s)
        {
            bool ret = true;
            foreach (char c in s)
            {
                if (!IsCharDigit(c)){
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        public static bool IsStrRealnum(string s)
        {
            bool ret = true;
            foreach (char c in s)
            {
                if (!IsCharRealnum(c))
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        public static bool IsStrXDigit(string s)
        {
            bool ret = true;
            foreach (char c in s)
            {
                if (!IsCharXDigit(c))
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        public static bool IsStrHalfAlpha(string s)
        {
            bool ret = true;
            foreach (char c in s)
            {
                if (!IsCharHalfAlpha(c))
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        public static bool IsStrHalfAlnum(string s)
        {
            bool ret = true;
            foreach (char c in s)
            {
                if (!IsCharHalfAlnum(c))
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        public static bool IsStrHalfKana(string s)
        {
            bool ret = true;
            foreach (char c in s)
            {
                if (!IsCharHalfKana(c))
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        public static bool IsStrHalfPrint(string s)
        {
            bool ret = true;
            foreach (char c in s)
            {
                if (!IsCharHalfPrint(c))
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        public static bool IsStrKatakana(string s)
        {
            bool ret = true;
            // Regex-based, so an empty string fails here even though the loop-based checks accept
            // it; a null string makes IsMatch throw ArgumentNullException.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[ァ-ヴ!ー]+$");
            if (!regex.IsMatch(s))
            {
                ret = false;
            }
            return ret;
        }
        public static bool IsStrHiragana(string s)
        {
            bool ret = true;
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[ぁ-ん!ー]+$");
            if (!regex.IsMatch(s))
            {
                ret = false;
            }
            return ret;
        }
        public static bool IsStrDate(string s)
        {
            bool ret = true;
            // Validity rests on DTime.toDate returning a DateTime whose Year is above 1; any
            // result in year 1, such as DateTime.MinValue, counts as a failed parse.
            DateTime dt = DTime.toDate(s);
            if (dt.Year <= 1)
            {
                ret = false;
            }
            return ret;
        }
        public static bool IsStrTime(string s)
        {
            bool ret = true;
            // Same rule as IsStrDate but with DTime.toTime: the result is judged only through its
            // Year, so a parsed time must carry a date later than year 1 to pass.
            DateTime dt = DTime.toTime(s);
            if (dt.Year <= 1)
            {
                ret = false;
            }
            return ret;
        }
        public static bool IsStrTel(string s)
        {
            bool ret = true;
            // Needs three hyphen-separated digit groups of 2 to 5, 1 to 4 and exactly 4 digits:
            // "03-1234-5678" and "090-1234-5678" pass, while "0312345678" fails for lack of
            // hyphens.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[0-9]{2,5}-[0-9]{1,4}-[0-9]{4}$");
            if (!regex.IsMatch(s))
            {
                ret = false;
            }
            return ret;
        }
        public static bool IsStrPost(string s)
        {
            bool ret = true;
            // Needs exactly three digits, a hyphen and four digits, as in "123-4567"; "1234567"
            // and full-width digits fail.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[0-9]{3}[-][0-9]{4}$");
            if (!regex.IsMatch(s))
            {
                ret = false;
            }
            return ret;
        }
        public static bool IsStrMail(string s)
        {
            bool ret = true;
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!regex.IsMatch(s))
            {
                ret = false;
            }
            return ret;
        }
        public static bool IsStrYen(string s)
        {
            bool ret = true;
            foreach (char c in s)
            {
                if (!IsCharYen(c))
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// 文字列が全角だったらtrue
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsStrZenkaku(string s)
        {
            // Each double-byte char adds 2 to the Shift_JIS byte count, so the total equals twice
            // the length only when every char is double-byte. For "あい" the count is 4, which is
            // 2×2, so the result is true; "あA" gives 3, so it is false. An empty string gives 0 =
            // 0 and is accepted.
            int ret = s_SJISEncoding.GetByteCount(s);
            return (ret == s.Length * 2);
        }
        /// <summary>
        /// 文字列が半角だったらtrue
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsStrHankaku(string s)
        {
            // True only when each char encodes to one Shift_JIS byte, as ASCII and half-width
            // katakana do: "ｱA" gives 2 = 2 and is true, while "あA" gives 3 and is false. As with
            // IsStrZenkaku, an empty string returns true, so it counts as both widths.
            int ret = s_SJISEncoding.GetByteCount(s);
            return (ret == s.Length);
        }
    }
}
