/*
 * Reads a text file line by line with the default encoding and passes each line, without its line
 * break, to a callback. It returns false when the file cannot be opened or when any callback
 * returned false, and true for an empty file.
 */
using System;
using System.IO;
using System.Text;

namespace ExLib.FL
{
    /// <summary>
    /// テキストファイルを一行ずつ処理するクラス
    /// </summary>
    public class SFLReadLine
    {
        /// <summary>
        /// ファイルの各行をコールバック関数に渡します
        /// </summary>
        /// <param name="fpath">ファイルパス</param>
        /// <param name="func">一行の処理用コールバック関数</param>
        /// <param name="stop">trueならコールバック関数がfalseを返した行で読み込みを終了する</param>
        /// <returns>正常終了，失敗（読めないファイル，またはfalseを返したコールバック関数）</returns>
        public static bool ReadLine(string fpath, Func<string, bool> func, bool stop)
        {
            StreamReader Strm;
            try
            {
                Strm = new StreamReader(fpath, Encoding.Default);
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            bool bRet = true;
            using (Strm)
            {
                string s;
                while ((s = Strm.ReadLine()) != null)
                {
                    if (!func(s))
                    {
                        bRet = false;
                        // When stop is false, reading goes on to the end, but bRet stays false, so
                        // one failing line fails the whole read.
                        if (stop)
                        {
                            break;
                        }
                    }
                }
            }
            return bRet;
        }
    }
}
