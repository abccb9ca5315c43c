/*
 * Parses profile text read line by line through SFLReadLine.ReadLine, splitting lines into a name
 * and a value and passing them to caller-supplied delegates. PrivateProfile treats the whole text
 * as name = value entries, while the BlockProfile methods only hand on lines that lie inside
 * sections opened by marker lines. Each public method first stores its delegates and block
 * descriptions in instance fields, then passes one of the private line handlers to ReadLine, and
 * those handlers read the fields on each line. These fields hold the state of one parse, so a
 * second parse started on the same instance from inside a callback replaces them.
 */
using System;
using System.Collections.Generic;

using ExLib.Sys;

namespace ExLib.FL
{
    /** <summary>プロファイルのヘルパクラスです．</summary> */
    public class Profile
    {
        /** <summary>プロファイルモード</summary>
         *  <remarks>
         *  通常    = 区切りの左...辞書名
         *  キーのみ= 区切りの左...キー値（種類を表す）
         *  値のみ　= 区切りの左は無視，右...値
         *  </remarks>
         */
        public enum CaptureMode : short
        {
            /** <summary>なしです．</summary> */
            Nothing,
            /** <summary>通常    = 区切りの左...辞書名，区切りの右...辞書値</summary> */
            KeyValue,
            /** <summary>キーのみ= 区切りの左...キー値（種類を表す），区切りの右...辞書値</summary> */
            Value
        };

        /** <summary>プロフィールを示す構造体</summary>
         * 
         */
        public struct ProfileBlock
        {
            /** <summary>開始記号</summary> */
            public string Start;
            /** <summary>終了記号</summary> */
            public string End;
            /** <summary>コールバック関数，文字列型引数をに渡され，Callfuncで定義する．</summary> */
            public object Func;
            /** <summary>プロフィールモード，Callfuncと結びつける．</summary> */
            public CaptureMode Mode;
        };

        /// <summary>現在のブロック構造</summary>
        ProfileBlock s_ProfileBlock;
        /// <summary>現在のコールバック関数，PrivateProfileで使う．</summary>
        object s_Func;
        /// <summary>ブロックプロフィールの開始処理用コールバック関数．</summary>
        object s_HeadFunc;
        /// <summary>ブロックプロフィールの終了処理用コールバック関数．</summary>
        object s_EndFunc;
        /// <summary>ブロックプロフィールの構造体</summary>
        List<ProfileBlock> s_Funcs = new List<ProfileBlock>();
        /// <summary>現在のブロック構造へのポイント</summary>
        int s_FuncNo = -1;

        /// <summary>
        /// When true, a handled line is cut at the first "//" and trimmed, and a line left empty is
        /// skipped; when false, a "//" stays part of the name or value.
        /// </summary>
        bool s_Comment = true;  //! コメントを使用する

        /// <summary>コンストラクタです．</summary>
        public Profile()
        {

        }

        /// <summary>デストラクタです．</summary>
        ~Profile()
        {
        }

        /// <summary>コメントを有効にさせます</summary>
        public bool Comment 
        {  
            get { return s_Comment; }
            set { s_Comment = value; }
        }

        /** <summary>プロファイルを処理します（通常のプロファイル）．</summary>
         *  <param name="fpath">ファイルパス</param>
         *  <param name="callfunc">処理実行用のコールバック関数</param>
         *  <returns>正常終了，失敗</returns>
         *  <remarks>コメントは"//"で開始され，行末でコメント終了．プロファイルは以下は同様の書式．
                一行のみのコメントを除去する．
		    <list type="bullet"><item>指標名 = 値</item></list>
         *  </remarks>
         */
        public bool PrivateProfile( string fpath, Func<string, string, bool> callfunc )
        {
            // Stored as object in s_Func, the field the shared line handlers read;
            // _PrivateProfileKeyValue casts it back to Func<string,string,bool> on each line, so
            // any other delegate type throws InvalidCastException.
            s_Func = callfunc;
            bool b = SFLReadLine.ReadLine(fpath, _PrivateProfileKeyValue, true);
            return b;
        }
        /// <summary>
        /// Splits one line at its first '=' and passes the trimmed name and value to the delegate
        /// in s_Func. Example: "width = 10 // px" becomes "width = 10" after comment removal, then
        /// name "width" and value "10"; "a=b=c" gives name "a" and value "b=c".
        /// </summary>
        bool _PrivateProfileKeyValue(string s)
        {
            string name,value;
            int count;
            bool bRet = true;

            if (s_Comment)
            {
                // Lines without "//" are not trimmed here; the name and value are trimmed
                // separately below.
                count = s.IndexOf("//");	//! 一行コメントを除く
                if (0 <= count)
                {
                    s = s.Substring(0,count);
                    s = s.Trim();
                    if(s=="")
                    {
                        return true;
                    }
                }
            }
            // Any line with no '=', blank lines included, gives no callback and counts as success.
            if ((count = s.IndexOf('='))== -1)
            {
                return true;	//! =がないので無視
            }
            name = Str.LeftC(s, count);
            value = s.Substring(count + 1);

            name = name.Trim();
            value = value.Trim();

            // The delegate's result becomes this line's result returned to ReadLine.
            bRet = ((Func<string, string, bool>)s_Func)(name,value);
            return bRet;
        }


        /** <summary>簡易プロファイルの一行を処理します．</summary>
         *  <param name="s">一行の文字列（=がなければ２番目のパラメータに値がはいる．）</param>
         *  <returns>正常終了，失敗</returns>
         *  <remarks>コメントは"//"で開始され，行末でコメント終了．プロファイルは以下は同様の書式．
                一行のみのコメントを除去する．
		    <list type="bullet"><item>ABC</item></list>
         *  </remarks>
         */
        bool _PrivateProfileValue(string s)
        {
            string name, value;
            int count;
            bool bRet = true;

            if (s_Comment)
            {
                count = s.IndexOf("//");	//! 一行コメントを除く
                if (0 <= count)
                {
                    s = s.Substring(0, count);
                    s = s.Trim();
                    if (s == "")
                    {
                        return true;
                    }
                }
            }
            // Unlike the key-value handler, a line without '=' is still delivered: "ABC" is passed
            // as name "" and value "ABC"; with '=' the split matches _PrivateProfileKeyValue.
            if ((count = s.IndexOf('='))== -1)
            {
                name = "";
                value = s.Trim();
            }
            else
            {
                name = Str.LeftC(s, count);
                value = s.Substring(count + 1);
                name = name.Trim();
                value = value.Trim();
            }

            bRet = ((Func<string, string, bool>)s_Func)(name, value);
            return bRet;
        }

        /** <summary>ブロック構造プロファイル処理．単純に終了文字が必要</summary>
         *  <param name="fpath">ファイルパス</param>
         *  <param name="PfBlocks">プロフィールブロックデータ</param>
         *  <returns>正常終了，失敗</returns>
         *  <remarks>
 
          ストラクチャ[からエンド]を使った処理を行う．
		  descs -> 属性キー，属性値モード．つまり"[descs]"は何回でも使用可能．
		  Start = "[descs]";	Mode = CaptureMode.KeyValue;
		  End = "[end]";
		  indent -> 値モード．つまり"[indent]"は何回でも使用可能．
		  コールバックの第１パラメータは""である．
		  Start = "[indent]";	Mode = CaptureMode.Value;
		  End = "[end]";
		  noass -> 全て読みだしモード．つまり"[noass]"は何回でも使用可能。
		  コールバックの引数は１個
		  Start = "[noass]";	Mode = CaptureMode.Nothing;
		  End = "[end]";
         *  </remarks>
         */
        public bool BlockProfile1(string fpath, List<ProfileBlock> PfBlocks)
        {
            // The caller's list is stored by reference and read on every line, and s_FuncNo is
            // reset to -1, meaning no block is open.
            s_Funcs = PfBlocks;
            s_FuncNo = -1; //! スタートルーチンを探す
            bool bRet = SFLReadLine.ReadLine(fpath, _BlockProfile1, true);
            return bRet;
        }
        /// <summary>
        /// Outside a block, a line exactly equal to some Start (no trimming) opens that block, and
        /// the first matching entry wins. Inside a block, a line equal to the block's End closes it
        /// without reaching the handler, and any other line is routed by the block's Mode. Lines
        /// outside every block are ignored and return true.
        /// </summary>
        bool _BlockProfile1(string s)
        {
            bool bRet = true;

            if (s_FuncNo == -1)
            {
                //! スタートルーチンを探す
                for(int i=0;i<s_Funcs.Count;i++)
                {
                    if (s_Funcs[i].Start == s)
                    {
                        s_FuncNo = i;
                        break;
                    }
                }
            }

            if (s_FuncNo != -1)
            {
                // Because this check follows the search, the opening line itself goes on to the
                // handler: in KeyValue mode "[descs]" has no '=' and is dropped, Value mode passes
                // it as name "", and Nothing mode passes it unchanged.
                if (s_Funcs[s_FuncNo].End == s)
                {
                    s_FuncNo = -1;     //! 終了したので更新
                }
                else
                {
                    //! 中間処理
                    if (s_Funcs[s_FuncNo].Mode == CaptureMode.KeyValue)
                    {
                        // The block's Func is copied into s_Func so the shared handler can cast it
                        // to Func<string,string,bool>.
                        s_Func = s_Funcs[s_FuncNo].Func;
                        bRet = _PrivateProfileKeyValue(s);
                    }
                    else if (s_Funcs[s_FuncNo].Mode == CaptureMode.Value)
                    {
                        s_Func = s_Funcs[s_FuncNo].Func;
                        bRet = _PrivateProfileValue(s);
                    }
                    else
                    {
                        // Nothing mode gives the raw line, untrimmed and with any comment kept, to
                        // a Func<string,bool>.
                        bRet = ((Func<string, bool>)s_Funcs[s_FuncNo].Func)(s);
                    }
                };
            };
            return bRet;
        }


        
        /** <summary>ブロック構造プロファイル処理．次の開始があれば終了をしめす</summary>
         *  <param name="fpath">ファイルパス</param>
         *  <param name="PfBlocks">プロフィールブロックデータ</param>
         *  <returns>正常終了，失敗</returns>
         *  <remarks>
 
          ストラクチャの開始記号から次の開始記号までを使った処理を行う．
		  descs -> 属性キー，属性値モード．つまり"[descs]"は何回でも使用可能．
		  Start = "[descs]";	Mode = CaptureMode.KeyValue;
		  indent -> 値モード．つまり"[indent]"は何回でも使用可能．
		  コールバックの第１パラメータは""である．
		  Start = "[indent]";	Mode = CaptureMode.Value;
		  noass -> 全て読みだしモード．つまり"[noass]"は何回でも使用可能。
		  コールバックの引数は１個
		  Start = "[noass]";	Mode = CaptureMode.Nothing;
         *  </remarks>
         */
        public bool BlockProfile2(string fpath, List<ProfileBlock> PfBlocks)
        {
            s_Funcs = PfBlocks;
            s_FuncNo = -1; //! スタートルーチンを探す
            bool bRet = SFLReadLine.ReadLine(fpath, _BlockProfile2, true);
            return bRet;
        }
        /// <summary>
        /// Every line is compared with all Start markers, so a matching line switches to that block
        /// at once and no End is needed. Once a block is found, s_FuncNo never returns to -1, so
        /// every later line belongs to some block; lines before the first Start are ignored. As in
        /// BlockProfile1, the Start line itself reaches the handler.
        /// </summary>
        bool _BlockProfile2(string s)
        {
            bool bRet = true;
            //! スタートルーチンを探す
            for (int i = 0; i < s_Funcs.Count; i++)
            {
                if (s_Funcs[i].Start == s)
                {
                    s_FuncNo = i;
                    break;
                }
            }

            if (s_FuncNo != -1)
            {
                //! 中間処理
                if (s_Funcs[s_FuncNo].Mode == CaptureMode.KeyValue)
                {
                    s_Func = s_Funcs[s_FuncNo].Func;
                    bRet = _PrivateProfileKeyValue(s);
                }
                else if (s_Funcs[s_FuncNo].Mode == CaptureMode.Value)
                {
                    s_Func = s_Funcs[s_FuncNo].Func;
                    bRet = _PrivateProfileValue(s);
                }
                else
                {
                    bRet = ((Func<string, bool>)s_Funcs[s_FuncNo].Func)(s);
                }
           };
            return bRet;
        }

        /** <summary>ブロック構造プロファイル処理．終了・この次の始まりをしめす</summary>
         *  <param name="fpath">ファイルパス</param>
         *  <param name="headfunc">ブロック開始処理</param>
         *  <param name="endfunc">ブロック終了処理</param>
         *  <param name="PfBlock">プロフィールブロックデータ</param>
         *  <returns>正常終了，失敗</returns>
         *  <remarks>[から]までのブロック内処理データを押し込んでくる
		  PfBlock.Start = "[";	PfBlock.Mode = CaptureMode.Value;
		  PfBlock.End = "]";
         *  </remarks>
         */
        public bool BlockProfile3(
            string fpath,
            Func<string,bool> headfunc,
            Func<bool> endfunc,
            ProfileBlock PfBlock )
        {
            s_HeadFunc = headfunc;
            s_EndFunc = endfunc;
            s_ProfileBlock = PfBlock;
            // Here s_FuncNo only flags whether a section is open: -1 before the first header, 0
            // after one.
            s_FuncNo = -1; //! スタートルーチンを探す
            bool bRet = SFLReadLine.ReadLine(fpath, _BlockProfile3, true);
            // The last open section has no following header, so its end callback runs here after
            // reading, and only if reading succeeded.
            if(bRet && s_FuncNo != -1 && s_EndFunc != null)
            {
                bRet = ((Func<bool>)s_EndFunc)();
            }
            return bRet;
        }
        bool _BlockProfile3(string s)
        {
            bool bRet = true;
            // A header must be longer than two characters, begin with Start and end with End;
            // since one character is compared at each side, both markers must be single characters
            // to match. "[]" is not a header, "[size]" is.
            if (2 < s.Length && Str.LeftC(s, 1) == s_ProfileBlock.Start && Str.RightC(s, 1) == s_ProfileBlock.End)
            {
                // The previous section is closed first; if its end callback returns false, the
                // header is not processed and the open state is unchanged.
                if (s_FuncNo != -1 && s_EndFunc != null)
                {
                    bRet = ((Func<bool>)s_EndFunc)();
                }

                if (bRet)
                {
                    if (s_HeadFunc != null)
                    {
                        // The text between the markers, taken by Str.MidC from index 1 with length
                        // s.Length - 2, goes to headfunc.
                        s = Str.MidC(s, 1, s.Length - 2);
                        bRet = ((Func<string, bool>)s_HeadFunc)(s);
                    }
                    // The section is marked open even when headfunc is null or returns false; a
                    // false result is still returned to ReadLine.
                    s_FuncNo = 0;
                }
                return bRet;
            }

            // Body lines before the first header are ignored; the rest use the single block's
            // Mode, and its Func must have the delegate type that mode casts to.
            if (s_FuncNo != -1)
            {
                //! 中間処理
                if (s_ProfileBlock.Mode == CaptureMode.KeyValue)
                {
                    s_Func = s_ProfileBlock.Func;
                    bRet = _PrivateProfileKeyValue(s);
                }
                else if (s_ProfileBlock.Mode == CaptureMode.Value)
                {
                    s_Func = s_ProfileBlock.Func;
                    bRet = _PrivateProfileValue(s);
                }
                else
                {
                    bRet = ((Func<string, bool>)s_ProfileBlock.Func)(s);
                }
            }
            return bRet;
        }

    };
};
