/*
 * Adds two guards to the rich text box: a paste gate and a cap on how many characters a line can
 * take from typing. Every window message first goes to MessageCheck handlers, which can swallow it
 * by setting Disable. Paste messages and the Ctrl+V and Shift+Insert shortcuts then pass the
 * Clipboard switch and the ClipboardCheck handlers in the same way. Before each typed character
 * goes in, its line is measured with CaretPositeonLength against ColumnLength. CaretPositeon
 * reports the caret as a 1-based column and line.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;
using System.Media;

namespace ExControl
{
	[global::System.Drawing.ToolboxBitmap(typeof(global::System.Windows.Forms.RichTextBox))]
	public class ExRichTextBox : System.Windows.Forms.RichTextBox
	{
		/// <summary>
		/// Win32 paste message. WndProc matches it so that pastes arriving as messages are gated
		/// too, not only the shortcuts caught in ProcessCmdKey.
		/// </summary>
		private const int WM_PASTE = 0x0302;

		//=======================================================================
		// 追加プロパティ
		//=======================================================================

		// 特殊機能
		private int s_ColumnLength = 1024;			// 行の最大文字数
		private bool s_Clipboard = true;				// クリップボードの有効無効

		//-------------------------------------------------------------------
		// コンストラクタ
		//-------------------------------------------------------------------
		public ExRichTextBox()
		{
			this.SuspendLayout();

			// The class declares a method named KeyPress that hides the inherited event, so the
			// event has to be reached through base; the handler added is that method.
			base.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.KeyPress);
			this.ResumeLayout(false);
		}

		//=======================================================================
		// カスタムプロパティ定義
		//=======================================================================

		// 行の最大文字数
		[ReadOnly(false)]
		[DefaultValue(1024)]
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("行の最大数を取得及び設定します。")]
		public int ColumnLength {
			get {
				return s_ColumnLength;
			}
			set {
				// Stored with no range check. A negative value refuses every printable key,
				// because any line length exceeds it.
				s_ColumnLength = value;
			}
		}
		// クリップボードの有効・無効
		[ReadOnly(false)]
		[DefaultValue(true)]
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("クリップボードの有効無効を取得及び設定します。")]
		public bool Clipboard {
			get {
				return s_Clipboard;
			}
			set {
				s_Clipboard = value;
			}
		}

		//-------------------------------------------------------------------
		// 現在行の文字数を返します
		//-------------------------------------------------------------------
		public int CaretPositeonLength()
		{
			//	入力文字数に対するキャレット位置を０ベースで
			//	得たいものであれば
			//
			//			GetFirstCharIndexOfCurrentLine( ) < SelectionStart
			//
			
			// 全文字数
			int PositeonLength = this.TextLength;
			
			// 全行数
			int LineLength = this.Lines.Length;

			// カーソルの位置（行から）
			int CurrentLine = this.GetLineFromCharIndex(this.SelectionStart);

			// １行以上の場合
			if ( CurrentLine < LineLength -1 ) {
				// 次行の先頭の文字の位置
				int nextLineIndex = GetFirstCharIndexFromLine( CurrentLine + 1);

				// 現状行の先頭の文字の位置
				int currentLineIndex = GetFirstCharIndexFromLine( CurrentLine ) ; 

				// 現在行の最後の文字の位置の差が現在行の文字数
				PositeonLength = nextLineIndex - currentLineIndex ; 

			}  else if ( CurrentLine > 0 ) { 
				// 行数が1以上の最終行の場合

				// 現在行の先頭の文字の位置
				int currentLineIndex = GetFirstCharIndexFromLine( CurrentLine) ;

				// 現在行の最後の文字の位置の差が現在行の文字数
				PositeonLength = this.TextLength - currentLineIndex ; 

			}
			return PositeonLength ;
		}

		//-------------------------------------------------------------------
		// 現在のカーソルの位置を返します
		//-------------------------------------------------------------------
		public System.Drawing.Point CaretPositeon()
		{
			// Scans Text for '\n' breaks before the caret. The line count starts at 1, and w_LIN
			// tracks where the caret's line begins.
			string strWork = this.Text;
			int tmpPosi = this.SelectionStart;

			int LineCnt = 1;
			int w_LIN = 0;
			int pos = 0;
			// キャレット位置の行番号を探す
			for ( pos = 0; pos < tmpPosi; pos++ ) {
				// The loop variable is overwritten with the next break position, so the
				// for-increment only moves it one past that break before it is tested against the
				// caret.
				pos = strWork.IndexOf('\n', w_LIN);
				if ( pos >= tmpPosi || pos == -1 ) {
					break;
				}
				LineCnt++;
				w_LIN = pos+1;
			}
			// 最後に先頭行と見なしたときの桁位置を算出し返す
			int Clmn = tmpPosi - w_LIN +1;
			// 求めた行数と桁数を返す。
			return new Point(Clmn, LineCnt);
		}
		//=======================================================================
		// オーバーライド
		//=======================================================================
		//------------------------------------------------------------------
		// ウインドウメッセージ処理メソッド
		//------------------------------------------------------------------
		[global::System.Security.Permissions.SecurityPermission(global::System.Security.Permissions.SecurityAction.Demand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// A MessageCheck handler sets this to true to drop the message before the base control
			// sees it.
			bool Disable = false;
			// メッセージのチェック
			OnMessageCheck(ref m , ref Disable);
			// メッセージＮＧ
			if ( Disable ) {
				return;
			}
			//---------------------------------------------------------------------
			// クリップボード
			//---------------------------------------------------------------------
			// 貼り付け全否定
			if ( !s_Clipboard ) {
				// With Clipboard off, every WM_PASTE is swallowed and ClipboardCheck is not
				// raised.
				if ( m.Msg == WM_PASTE ) {
					return;
				}
			}
			// 貼り付け肯定
			else if ( m.Msg == WM_PASTE ) {
				// クリップボードチェック
				OnClipboardCheck(ref m , ref Disable);
				// クリップボードＮＧ
				if ( Disable ) {
					return;
				}
			}
			base.WndProc(ref m);
		}

		//=======================================================================
		// カスタムイベント
		//=======================================================================
		// メッセージ チェック
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("アクション")]
		[System.ComponentModel.Description("メッセージのチェックをする時に呼び出します。")]
		public event ExMessageCheckEventHandler MessageCheck;
		protected void OnMessageCheck(ref Message m , ref bool Disable)
		{
			if ( MessageCheck != null ) {
				MessageCheck(ref m , ref Disable);
			}
		}
		// クリップボード チェック
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("アクション")]
		[System.ComponentModel.Description("クリップボードのチェックをする時に呼び出します。")]
		public event ExClipboardCheckEventHandler ClipboardCheck;
		protected void OnClipboardCheck(ref Message m , ref bool Disable)
		{
			if ( ClipboardCheck != null ) {
				ClipboardCheck(ref m , ref Disable);
			}
		}

		//-------------------------------------------------------------------
		// ショートカットキーの拡張
		// Ctrl + V
		// Shift + Ins
		// クリップボードの有効・無効でキー入力を拒否できる
		// クリップボードチェックで指定も出来る
		//-------------------------------------------------------------------
		[global::System.Security.Permissions.SecurityPermission(global::System.Security.Permissions.SecurityAction.Demand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message m, System.Windows.Forms.Keys keyData)
		{
			bool Disable = false;
			// && binds tighter than ||, so this matches Ctrl+V or Shift+Insert. Extra modifiers
			// held with them, as in Ctrl+Shift+V, still match.
			if ( (keyData & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control && (keyData & System.Windows.Forms.Keys.KeyCode) == System.Windows.Forms.Keys.V ||
				(keyData & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift && (keyData & System.Windows.Forms.Keys.KeyCode) == System.Windows.Forms.Keys.Insert ) {
				// 貼り付け全否定
				if ( !s_Clipboard ) {
					// Returning true marks the key as handled, so the shortcut never reaches the
					// control.
					return true;
				}
				// クリップボードチェック
				this.OnClipboardCheck(ref m, ref Disable);
				// クリップボードＮＧ
				if ( Disable ) {
					// On this path handlers receive the keyboard message rather than WM_PASTE, so
					// a handler testing m.Msg sees a different value here than in WndProc.
					return true;
				}
			}
			return base.ProcessCmdKey(ref m, keyData);
		}

		//-------------------------------------------------------------------
		// キー入力 
		//-------------------------------------------------------------------
		public void KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// 行の最大文字数
			int PositeonLength = CaretPositeonLength();
			// The count of a line followed by another includes its line break, so the last line
			// counts one more for the same test.
			if ( GetFirstCharIndexFromLine(GetLineFromCharIndex(SelectionStart) + 1) < 0 ) {
				PositeonLength++;
			}
			// A limit of 0 turns the cap off. The length is measured before the typed character
			// goes in. Pasted text does not pass through KeyPress, so only typing is capped, and
			// control keys such as Backspace and Enter always pass.
			if ( s_ColumnLength != 0 && PositeonLength > s_ColumnLength && !char.IsControl(e.KeyChar) ) {
				// Example with a limit of 3: on a last line "ab" the count is 2 + 1 = 3, not over
				// 3, so a third character goes in. On "abc" it is 4 and the key is refused, just
				// as on a non-last line "abc\n", whose count is already 4.
				e.Handled = true;
			}
		}
	}
}
