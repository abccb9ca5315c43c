/// <summary>
/// 計算処理群
/// </summary>
using System;
namespace ExLib.Sys
{
    /// <summary>
    /// 演算処理のクラス
    /// </summary>
    public class Mathematics
    {
        #region 汎用処理
        /// <summary>
        /// 参照渡しによる交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void Swap(ref short a, ref short b)
        {
            short tmp = a;
            a = b;
            b = tmp;
        }
        /// <summary>
        /// 参照渡しによる交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void Swap(ref int a, ref int b)
        {
            int tmp = a;
            a = b;
            b = tmp;
        }
        /// <summary>
        /// 参照渡しによる交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void Swap(ref long a, ref long b)
        {
            long tmp = a;
            a = b;
            b = tmp;
        }
        /// <summary>
        /// 参照渡しによる交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void Swap(ref float a, ref float b)
        {
            float tmp = a;
            a = b;
            b = tmp;
        }
        /// <summary>
        /// 参照渡しによる交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void Swap(ref double a, ref double b)
        {
            double tmp = a;
            a = b;
            b = tmp;
        }
        /// <summary>
        /// 参照渡しによる交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void Swap(ref decimal a, ref decimal b)
        {
            decimal tmp = a;
            a = b;
            b = tmp;
        }
        /// <summary>
        /// 参照渡しによる昇順交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void SwapAsc(ref short a, ref short b)
        {
            // Afterwards a <= b. Equal values are left untouched, and for float or double a NaN
            // makes the comparison false, so no swap happens.
            if (a > b) Swap(ref a, ref b);
        }
        /// <summary>
        /// 参照渡しによる昇順交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void SwapAsc(ref int a, ref int b)
        {
            if (a > b) Swap(ref a, ref b);
        }
        /// <summary>
        /// 参照渡しによる昇順交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void SwapAsc(ref long a, ref long b)
        {
            if (a > b) Swap(ref a, ref b);
        }
        /// <summary>
        /// 参照渡しによる昇順交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void SwapAsc(ref float a, ref float b)
        {
            if (a > b) Swap(ref a, ref b);
        }
        /// <summary>
        /// 参照渡しによる昇順交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void SwapAsc(ref double a, ref double b)
        {
            if (a > b) Swap(ref a, ref b);
        }
        /// <summary>
        /// 参照渡しによる昇順交換を実現します
        /// </summary>
        /// <param name="a">交換対象 a</param>
        /// <param name="b">交換対象 b</param>
        public static void SwapAsc(ref decimal a, ref decimal b)
        {
            if (a > b) Swap(ref a, ref b);
        }
        #endregion
        #region 型変換処理
        /// <summary>
        /// ブーリアン型に変換（失敗時:false）
        /// </summary>
        /// <param name="str">参照文字列</param>
        /// <returns>value</returns>
        public static bool toBool(string str)
        {
            // Only FormatException is caught. A null string throws ArgumentNullException out of
            // here, and the object overload throws NullReferenceException on a null obj before
            // this is reached. bool.Parse ignores case and outer white space, so "TRUE" gives
            // true, while "1" or "yes" fall through to false.
            try
            {
                return bool.Parse(str);
            }
            catch (FormatException) { }
            return false;
        }
        /// <summary>
        /// ブーリアン型に変換（失敗時:false）
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>value</returns>
        public static bool toBool(object obj) { return toBool(obj.ToString()); }
        /// <summary>
        /// 16bitの符号付整数型に変換（失敗時:0）
        /// </summary>
        /// <param name="str">参照文字列</param>
        /// <returns>value</returns>
        public static short toShort(string str)
        {
            try
            {
                // Text that is numeric but outside -32768..32767, such as "40000", fails with
                // OverflowException and gives 0 too. The same applies to the other parsers.
                return short.Parse(str);
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            return 0;
        }
        /// <summary>
        /// 16bitの符号付整数型に変換（失敗時:0）
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>value</returns>
        public static short toShort(object obj) { return toShort(obj.ToString()); }
        /// <summary>
        /// 32bitの符号付整数型に変換（失敗時:0）
        /// </summary>
        /// <param name="str">参照文字列</param>
        /// <returns>value</returns>
        public static int toInt(string str)
        {
            try
            {
                return int.Parse(str);
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            return 0;
        }
        /// <summary>
        /// 32bitの符号付整数型に変換（失敗時:0）
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>value</returns>
        public static int toInt(object obj) { return toInt(obj.ToString()); }
        /// <summary>
        /// 64bitの符号付整数型に変換（失敗時:0）
        /// </summary>
        /// <param name="str">参照文字列</param>
        /// <returns>value</returns>
        public static long toLong(string str)
        {
            try
            {
                return long.Parse(str);
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            return 0;
        }
        /// <summary>
        /// 64bitの符号付整数型に変換（失敗時:0）
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>value</returns>
        public static long toLong(object obj) { return toLong(obj.ToString()); }
        /// <summary>
        /// 10進数型に変換（失敗時:0）
        /// </summary>
        /// <param name="str">参照文字列</param>
        /// <returns>value</returns>
        public static decimal toDecimal(string str)
        {
            try
            {
                // decimal, float, double and DateTime parsing use the current culture, so "1,5"
                // and "1.5" can give different results or fail depending on the machine settings.
                return decimal.Parse(str);
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            return 0;
        }
        /// <summary>
        /// 10進数型に変換（失敗時:0）
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>value</returns>
        public static decimal toDecimal(object obj) { return toDecimal(obj.ToString()); }
        /// <summary>
        /// 実数:32bitに変換（失敗時:0）
        /// </summary>
        /// <param name="str">参照文字列</param>
        /// <returns>value</returns>
        public static float toFloat(string str)
        {
            try
            {
                return float.Parse(str);
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            return 0;
        }
        /// <summary>
        /// 実数:32bitに変換（失敗時:0）
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>value</returns>
        public static float toFloat(object obj) { return toFloat(obj.ToString()); }
        /// <summary>
        /// 実数:64bitに変換（失敗時:0）
        /// </summary>
        /// <param name="str">参照文字列</param>
        /// <returns>value</returns>
        public static double toDouble(string str)
        {
            try
            {
                return double.Parse(str);
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            return 0;
        }
        /// <summary>
        /// 実数:64bitに変換（失敗時:0）
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <returns>value</returns>
        public static double toDouble(object obj) { return toDouble(obj.ToString()); }
        /// <summary>
        /// 16進数型表現の16bit変数に変換（失敗時:0）
        /// </summary>
        /// <param name="str">参照文字列</param>
        /// <returns>value</returns>
        public static short toXDigit16(string str)
        {
            try
            {
                // This parses base-16 text into a signed type, so the top bit gives a negative
                // value: "FFFF" becomes -1 and "8000" becomes -32768. Text longer than the type
                // allows gives 0.
                return Convert.ToInt16(str, 16);
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            return 0;
        }
        /// <summary>
        /// 16進数型表現の32bit変数に変換（失敗時:0）
        /// </summary>
        /// <param name="str">参照文字列</param>
        /// <returns>value</returns>
        public static int toXDigit32(string str)
        {
            try
            {
                return Convert.ToInt32(str, 16);
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            return 0;
        }
        /// <summary>
        /// 16進数型表現の64bit変数に変換（失敗時:0）
        /// </summary>
        /// <param name="str">参照文字列</param>
        /// <returns>value</returns>
        public static long toXDigit(string str)
        {
            try
            {
                return Convert.ToInt64(str, 16);
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            return 0;
        }
        /// <summary>
        /// DateTime型に変換（失敗時:new DateTime）
        /// </summary>
        /// <param name="v">参照文字列</param>
        /// <returns>日時</returns>
        public static DateTime toDateTime(string v)
        {
            // The fallback is the default DateTime (DateTime.MinValue). Callers can only detect a
            // failed parse by comparing against that value.
            DateTime time = new DateTime();
            try
            {
                time = DateTime.Parse(v);
            }
            catch (FormatException) { }
            return time;
        }
        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="v">値</param>
        /// <param name="small">小数点の位置</param>
        /// <returns>文字列</returns>
        public static string toString(double v, int small)
        {
            string n = ""; // 成型変数
            string str = ""; // 表示変数
            // When small is negative, the format stays empty and string.Format returns an empty
            // string, not the number.
            if (0 <= small)
            {
                // For example, small = 2 builds "{0:f2}", so 3.14159 is formatted as "3.14".
                n = "{0:f" + small + "}"; // フォーマット作成
            }
            str = string.Format(n, v); // 変数の成型
            return str;
        }
        public static string toString(decimal v, int small)
        {
            string n = ""; // 成型変数
            string str = ""; // 表示変数
            if (0 <= small)
            {
                n = "{0:f" + small + "}"; // フォーマット作成
            }
            str = string.Format(n, v); // 変数の成型
            return str;
        }
        /// <summary>
        /// 指定した型に変換
        /// </summary>
        /// <param name="str">文字列</param>
        /// <param name="type">変換対象型</param>
        /// <returns>新規オブジェクト</returns>
        public static object toObject(string str, Type type)
        {
            object obj = null;
            if (type == typeof(string))
            { // 文字列
                obj = str;
            }
            else if (type == typeof(short))
            { // 整数:16bit
                obj = toShort(str);
            }
            else if (type == typeof(int))
            { // 整数:32bit
                obj = toInt(str);
            }
            else if (type == typeof(long))
            { // 整数:64bit
                obj = toLong(str);
            }
            else if (type == typeof(float))
            { // 実数:32bit
                obj = toFloat(str);
            }
            else if (type == typeof(double))
            { // 実数:64bit
                obj = toDouble(str);
            }
            else if (type == typeof(decimal))
            { // 10進数
                obj = toDecimal(str);
            }
            else if (type == typeof(DateTime))
            { // 日時
                obj = toDateTime(str);
            }
            // Types not listed above, such as bool, give null. Value types come back boxed.
            return obj;
        }
        /// <summary>
        /// 指定した型に変換
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <param name="type">変換対象型</param>
        /// <returns>新規オブジェクト</returns>
        public static object toObject(object obj, Type type) { return toObject(obj.ToString(), type); }
        #endregion
        #region 数学的演算
        #region 数値切捨、数値切上、数値四捨五入
        // Math.Floor    数値切捨、 -> double
        // Math.Ceiling  数値切上、 -> double
        // Math.Round    数値四捨五入、 -> double
        /// <summary>
        /// 数値を切捨て
        /// </summary>
        /// <param name="v">数値</param>
        /// <returns>数値</returns>
        public static double Omit(double v)
        {
            // Truncates toward zero: 2.7 becomes 2 and -2.7 becomes -2. Zero takes the Ceiling
            // branch and stays 0.
            if (0 < v)
            {
                v = Math.Floor(v);
            }
            else
            {
                v = Math.Ceiling(v);
            }
            return v;
        }
        public static decimal Omit(decimal v)
        {
            if (0 < v)
            {
                v = Math.Floor(v);
            }
            else
            {
                v = Math.Ceiling(v);
            }
            return v;
        }
        public static double Raise(double v)
        {
            // Rounds away from zero: 2.1 becomes 3 and -2.1 becomes -3. Zero and NaN match neither
            // branch and are returned unchanged.
            if (0 < v)
            {
                v = Math.Ceiling(v); // 数値を上げる
            }
            else if (v < 0)
            {
                v = Math.Floor(v); // 数値を上げる
            }
            return v;
        }
        public static decimal Raise(decimal v)
        {
            if (0 < v)
            {
                v = Math.Ceiling(v); // 数値を上げる
            }
            else if (v < 0)
            {
                v = Math.Floor(v); // 数値を上げる
            }
            return v;
        }
        public static double Round(double v)
        {
            // AwayFromZero is set because the default Math.Round rounds a midpoint to even (2.5
            // becomes 2). Here 2.5 becomes 3 and -2.5 becomes -3.
            return Math.Round(v, MidpointRounding.AwayFromZero);
        }
        public static decimal Round(decimal v)
        {
            return Math.Round(v, MidpointRounding.AwayFromZero);
        }
        #endregion
        #region 多数桁の数値切捨、数値切上、数値四捨五入
        // Math.Pow      累乗の計算、 -> double
        /// <summary>
        /// 数値を任意の桁まで切捨て
        /// </summary>
        /// <param name="v">数値</param>
        /// <param name="digit">桁数</param>
        /// <returns>数値</returns>
        public static double Omit(double v, int digit)
        {
            // The value is scaled so the target digit sits at the units place, then scaled back.
            // With digit = 2, 1.239 becomes 123.9, then 123, then 1.23. A negative digit works on
            // the left of the point: with digit = -1, 1234 becomes 123.4, then 123, then 1230.
            double d = Math.Pow(10, digit); // 基数 = 10 の累乗
            return Omit(v * d) / d; // 基数を掛け数値の切捨を行う。最後に基数で元に戻し完了
        }
        public static decimal Omit(decimal v, int digit)
        {
            // Math.Pow returns a double, and the cast to decimal throws OverflowException once
            // 10^digit exceeds the decimal range (digit above 28). A very negative digit makes d
            // round to 0, and the division then throws. v * d can also overflow decimal for a
            // large v.
            decimal d = (decimal)Math.Pow(10, digit); // 基数 = 10 の累乗
            return Omit(v * d) / d; // 基数を掛け数値の切捨を行う。最後に基数で元に戻し完了
        }
        public static double Raise(double v, int digit)
        {
            double d = Math.Pow(10, digit); // 基数 = 10 の累乗
            return Raise(v * d) / d; // 基数を掛け数値の切上を行う。最後に基数で元に戻し完了
        }
        public static decimal Raise(decimal v, int digit)
        {
            decimal d = (decimal)Math.Pow(10, digit); // 基数 = 10 の累乗
            return Raise(v * d) / d; // 基数を掛け数値の切上を行う。最後に基数で元に戻し完了
        }
        public static double Round(double v, int digit)
        {
            double d = Math.Pow(10, digit); // 基数 = 10 の累乗
            return Round(v * d) / d; // 基数を掛け数値の四捨五入を行う。最後に基数で元に戻し完了
        }
        public static decimal Round(decimal v, int digit)
        {
            decimal d = (decimal)Math.Pow(10, digit); // 基数 = 10 の累乗
            return Round(v * d) / d; // 基数を掛け数値の四捨五入を行う。最後に基数で元に戻し完了
        }
        #endregion
        #region 丸め(Rounding) - 数値間隔（数値制御）


        /// <summary>
        /// 数値を丸める
        /// </summary>
        /// <param name="v">数値</param>
        /// <param name="mode">0:数値を四捨五入, 1:数値を切り捨て, 2:数値を切り上げ</param>
        /// <returns>数値</returns>
        public static double Rounding(double v, int mode)
        {
            // Any mode other than 0, 1 or 2 returns v unchanged.
            if (mode == 0)
            {
                v = Round(v);
            }
            else if (mode == 1)
            {
                v = Omit(v);
            }
            else if (mode == 2)
            {
                v = Raise(v);
            }
            return v;
        }
        public static decimal Rounding(decimal v, int mode)
        {
            if (mode == 0)
            {
                v = Round(v);
            }
            else if (mode == 1)
            {
                v = Omit(v);
            }
            else if (mode == 2)
            {
                v = Raise(v);
            }
            return v;
        }
        /// <summary>
        /// 数値を任意桁数で丸める
        /// </summary>
        /// <param name="v">数値</param>
        /// <param name="mode">0:数値を四捨五入, 1:数値を切り捨て, 2:数値を切り上げ</param>
        /// <param name="digit">桁数</param>
        /// <returns>数値</returns>
        public static double Rounding(double v, int mode, int digit)
        {
            // Modes match Rounding(v, mode): 0 rounds half away from zero, 1 truncates toward
            // zero, and 2 rounds away from zero, all at digit places after the point. Any other
            // mode returns v unchanged.
            if (mode == 0)
            {
                v = Round(v, digit);
            }
            else if (mode == 1)
            {
                v = Omit(v, digit);
            }
            else if (mode == 2)
            {
                v = Raise(v, digit);
            }
            return v;
        }
        public static decimal Rounding(decimal v, int mode, int digit)
        {
            if (mode == 0)
            {
                v = Round(v, digit);
            }
            else if (mode == 1)
            {
                v = Omit(v, digit);
            }
            else if (mode == 2)
            {
                v = Raise(v, digit);
            }
            return v;
        }
        #endregion
        #endregion
    }
}
