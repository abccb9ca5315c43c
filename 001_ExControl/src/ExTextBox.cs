/*
 * Provides a text box that limits typing to one character kind, checks the whole value against a
 * range when editing ends, and reverts rejected edits, plus a grid that can treat Enter like Tab.
 * On focus, Enter saves the text direction and clears the undo buffer, and KeyPress filters each
 * typed character. On Leave or on the Enter key, _CheckValue runs the kind check, the Check
 * handlers and the MIN/MAX test, then raises CheckOK or CheckNG. s_check carries that result to
 * the handlers, and s_Cancel, shared by them, decides whether Leave undoes the edit. Values move
 * between text and typed form through _toValue and _DisplayText, which also normalise MIN and MAX.
 * The delegates declared here let handlers veto messages and pastes by setting Disable;
 * ExRichTextBox uses them too.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;
using System.Media;
using ExLib.Sys;

namespace ExControl
{
	// 入力チェックイベントの型を宣言
	public delegate void ExCheckEventHandler(object sender);
	// クリップボードチェックイベントの型を宣言
	public delegate void ExClipboardCheckEventHandler(ref Message m , ref bool Disable);
	// メッセージチェックイベントの型を宣言
	public delegate void ExMessageCheckEventHandler(ref Message m , ref bool Disable);

	[global::System.Drawing.ToolboxBitmap(typeof(global::System.Windows.Forms.TextBox))]
	public class ExTextBox : System.Windows.Forms.TextBox
	{
		private const int WM_PASTE = 0x0302;

		//=======================================================================
		// もちメンバー変数
		//=======================================================================

		// フォーカス移動
		private bool s_Click;							// クリックの有無
		/// <summary>
		/// When true, empty text passes _CheckValue without the kind or range checks.
		/// </summary>
		private bool s_NoText;							// 空白入力の有無
		/// <summary>
		/// Set to true only by a valid Enter that moves focus, and cleared by DisplayText.
		/// </summary>
		private bool s_Final;								// 確定の有無
		private bool s_ErrBeep = false;			// エラー音の有無
		private bool s_UpDownKey = false;		// [Up][Down]キーでフォーカス移動の有無
		private bool s_EnterKey = false;		// [Enter]キーでフォーカス移動の有無
		private bool s_EscKey = false;			// [ESC]キーで入力キャンセル

		/// <summary>
		/// Result of the last _CheckValue. OnCheck can only lower it to false, and Leave and
		/// KeyPress read it afterwards.
		/// </summary>
		private bool s_check;				// チェック

		//=======================================================================
		// もちメンバー変数
		//=======================================================================
		private System.Windows.Forms.RightToLeft w_RightToLeft;

		//=======================================================================
		// 追加プロパティ
		//=======================================================================

		// 特殊機能
		private bool s_Clipboard = true;	// クリップボードの有効無効
		/// <summary>
		/// True means Leave reverts the edit with Cancel. The focus Enter handler sets it. A
		/// passing check on Leave, a moving Enter key or the default Up/Down move clears it.
		/// </summary>
		private bool s_Cancel = true;			// Leaveでキャンセルするかを設定する
		private bool s_SelectAllMode;			// マウス選択時の全選択の有無
		/// <summary>
		/// When true, Leave skips the check, so leaving keeps the text only if s_Cancel was cleared
		/// earlier or nothing is left to undo.
		/// </summary>
		private bool s_Determine;					// [Enter]キーでのみ確定にする

		// キー入力の限定
		private TextCheck.CharType s_InputType = TextCheck.CharType.Digit;	// 入力する文字のタイプ
		/// <summary>
		/// Digits after the point when _DisplayText renders Realnum values.
		/// </summary>
		private int s_SmallNumberDigit = 1;						// 実数の場合の少数部分の桁数
		/// <summary>
		/// Bounds are kept in the display form _DisplayText produces. Both must be non-empty before
		/// OnCheck tests a range.
		/// </summary>
		private string s_Min = "";										// 最小入力値
		private string s_Max = "";										// 最大入力値
		/// <summary>
		/// Composite format passed to string.Format with the value as argument {0}, before
		/// _DisplayText converts the result.
		/// </summary>
		private string s_FormatString = "";						// 文字のフォーマット

		//=======================================================================
		// コンストラクタ
		//=======================================================================
		public ExTextBox()
		{
			this.SuspendLayout();

			//  フォーカスがあたった時 
			base.Enter += new System.EventHandler(this.Enter);
			//  フォーカスが離れた時 
			base.Leave += new System.EventHandler(this.Leave);
			//	クリックした時
			base.Click += new System.EventHandler(this.Click);
			// キー入力
			base.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.KeyPress);
			// キーダウン
			base.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDown);

			this.ResumeLayout(false);
		}

		//=======================================================================
		// カスタムイベント
		//=======================================================================

		// ↑
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("アクション")]
		[System.ComponentModel.Description("[UP]の場合に呼び出します。")]
		public event System.Windows.Forms.KeyEventHandler UPKey;
		protected void OnUPKey(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ( UPKey != null ) {
				// An attached UPKey handler replaces the default undo-and-move entirely.
				UPKey(this, e);
			} else {
				// Cleared first so that the Leave raised by the focus move does not run Cancel a
				// second time after the undo below.
				s_Cancel = false;
				this.Cancel();
				// Moves backwards in tab order among tab-stop controls, nested ones included,
				// wrapping at the end. DOWNKey does the same forwards.
				this.TopLevelControl.SelectNextControl(this, false , true , true , true);
				e.Handled = true;
			}
		}
		// ↓
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("アクション")]
		[System.ComponentModel.Description("[DOWN]の場合に呼び出します。")]
		public event System.Windows.Forms.KeyEventHandler DOWNKey;
		protected void OnDOWNKey(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ( DOWNKey != null ) {
				DOWNKey(this, e);
			} else {
				s_Cancel = false;
				this.Cancel();
				this.TopLevelControl.SelectNextControl(this, true , true , true , true);
				e.Handled = true;
			}
		}
		// 入力チェック
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("アクション")]
		[System.ComponentModel.Description("入力チェックをする場合に呼び出します。")]
		public event ExCheckEventHandler Check;
		protected void OnCheck(object sender)
		{
			if ( Check != null ) {
				// Handlers run before the range test. The range test needs both MIN and MAX; a
				// single bound is ignored.
				Check(this);
			}
			if ( s_Min != "" && s_Max != "" ) {
				Str.SwapAsc(ref s_Min, ref s_Max);
				string SVar;
				switch ( s_InputType ) {
					case TextCheck.CharType.Digit :
						// Each case compares against both bounds inclusively and returns, so only
						// kinds not listed here reach the string comparison at the end.
						long LNG_VAL = toLong();
						long LNG_Min = Mathematics.toLong(s_Min);
						long LNG_Max = Mathematics.toLong(s_Max);
						if ( LNG_VAL < LNG_Min || LNG_VAL > LNG_Max ) {
							s_check = false;
						}
						return;
					case TextCheck.CharType.Realnum :
						double DBL_VAL = toDouble();
						double DBL_Min = Mathematics.toDouble(s_Min);
						double DBL_Max = Mathematics.toDouble(s_Max);
						if ( DBL_VAL < DBL_Min || DBL_Max < DBL_VAL ) {
							s_check = false;
						}
						return;
					case TextCheck.CharType.XDigit :
						// toLong reads the hex text through _toValue, and the bounds, stored as
						// padded hex, are parsed in base 16, so "00FF" and "FF" both give 255.
						LNG_VAL = toLong();
						LNG_Min = Convert.ToInt64(s_Min , 16);
						LNG_Max = Convert.ToInt64(s_Max , 16);
						if ( LNG_VAL < LNG_Min || LNG_VAL > LNG_Max ) {
							s_check = false;
						}
						return;
					case TextCheck.CharType.Yen :
						decimal DCM_VAL = toDecimal();
						// Yen bounds are read as whole numbers, while the value comes from
						// toDecimal.
						decimal DCM_Min = Mathematics.toLong(s_Min);
						decimal DCM_Max = Mathematics.toLong(s_Max);
						if ( DCM_VAL < DCM_Min || DCM_Max < DCM_VAL ) {
							s_check = false;
						}
						return;
					case TextCheck.CharType.Date :
						SVar = toString();
						// Bounds go through _toValue into the same fixed-width yyyyMMdd digits as
						// the value, so string order matches calendar order.
						string VarMin = _toValue(s_Min).ToString();
						string VarMax = _toValue(s_Max).ToString();
						if ( SVar.CompareTo(VarMin) < 0 || 0 < SVar.CompareTo(VarMax) ) {
							s_check = false;
						}
						return;
					case TextCheck.CharType.Time :
						SVar = toString();
						VarMin = _toValue(s_Min).ToString();
						VarMax = _toValue(s_Max).ToString();
						if ( SVar.CompareTo(VarMin) < 0 || 0 < SVar.CompareTo(VarMax) ) {
							s_check = false;
						}
						return;
				}
				// Text kinds compare their checked text with the stored bounds in
				// culture-sensitive string order.
				SVar = toString();
				if ( SVar.CompareTo(s_Min) < 0 || 0 < SVar.CompareTo(s_Max) ) {
					s_check = false;
				}
			}
		}
		// 入力チェックＯＫ時
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("アクション")]
		[System.ComponentModel.Description("入力チェックがＯＫの場合に呼び出します。")]
		public event ExCheckEventHandler CheckOK;
		protected void OnCheckOK(object sender)
		{
			if ( CheckOK != null ) {
				CheckOK(this);
			}
		}
		// 入力チェックＮＧ時
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("アクション")]
		[System.ComponentModel.Description("入力チェックがＮＧの場合に呼び出します。")]
		public event ExCheckEventHandler CheckNG;
		protected void OnCheckNG(object sender)
		{
			if ( CheckNG != null ) {
				CheckNG(this);
			} else {
				// The beep is only a fallback: an attached CheckNG handler suppresses it even when
				// ErrBeep is true.
				if ( s_ErrBeep == true ) {
					SystemSounds.Beep.Play();
				}
			}
		}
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

		//=======================================================================
		// オーバーライド
		//=======================================================================
		[global::System.Security.Permissions.SecurityPermission(global::System.Security.Permissions.SecurityAction.Demand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message m, System.Windows.Forms.Keys keyData)
		{
			bool Disable = false;
			// Same paste gate as in ExRichTextBox. Ctrl+V or Shift+Insert is swallowed when
			// Clipboard is off or when a ClipboardCheck handler sets Disable, and handlers here
			// receive the key message.
			if ( (keyData & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control && (keyData & System.Windows.Forms.Keys.KeyCode) == System.Windows.Forms.Keys.V ||
				(keyData & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift && (keyData & System.Windows.Forms.Keys.KeyCode) == System.Windows.Forms.Keys.Insert ) {
				// 貼り付け全否定
				if ( !s_Clipboard ) {
					return true;
				}
				// クリップボードチェック
				this.OnClipboardCheck(ref m, ref Disable);
				// クリップボードＮＧ
				if ( Disable ) {
					return true;
				}
			}
			return base.ProcessCmdKey(ref m, keyData);
		}
		//------------------------------------------------------------------
		// ウインドウメッセージ処理メソッド
		//------------------------------------------------------------------
		[global::System.Security.Permissions.SecurityPermission(global::System.Security.Permissions.SecurityAction.Demand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// MessageCheck sees every message before the paste gate and can drop any of them, not
			// only pastes.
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
		// カスタムプロパティ定義
		//=======================================================================

		// 範囲選択マウスＯＮ時の全選択処理の設定及び取得
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("マウス選択時の全選択の取得及び設定します。")]
		public bool SelectAllMode {
			get {
				return s_SelectAllMode;
			}
			set {
				s_SelectAllMode = value;
			}
		}
		// 確定キー[Enter]のみにする
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("[Enter]キーでのみ確定にする。")]
		public bool Determine {
			get {
				return s_Determine;
			}
			set {
				s_Determine = value;
			}
		}
		// 入力チェック
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("入力する文字タイプを取得及び設定します。")]
		public TextCheck.CharType InputType {
			set {
				s_InputType = value;
				// Bounds are held in the display form of the old kind, so they are cleared. Set
				// InputType before MIN and MAX, or the bounds are lost.
				s_Min = "";
				s_Max = "";
			}
			get {
				return s_InputType;
			}
		}
		// 少数部分の桁数
		[DefaultValue(1)]
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("実数入力の時の少数桁数を指定します。")]
		public int SmallNumberDigit {
			get {
				return s_SmallNumberDigit;
			}
			set {
				// Values outside 0 to 9 become 0; for example, 12 gives no decimals. The bounds
				// that are set are then re-rendered with the new digit count.
				if ( 0 <= value && value < 10 ) {
					s_SmallNumberDigit = value;
				} else {
					s_SmallNumberDigit = 0;
				}
				if ( s_Min != "" ) s_Min = _DisplayText(s_Min);
				if ( s_Max != "" ) s_Max = _DisplayText(s_Max);
			}
		}
		// 最小値
		[DefaultValue("")]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("入力範囲の最小値を取得及び設定します。")]
		public string MIN {
			get {
				return s_Min;
			}
			set {
				// Normalised through _DisplayText with the current kind, format and digit count.
				// For XDigit with MaxLength 4, hex text "ff" that passes the kind check is stored
				// as "00FF". Text that fails the check is converted as if it were empty.
				s_Min = _DisplayText(value);
			}
		}
		// 最大値
		[DefaultValue("")]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("入力範囲の最大値を取得及び設定します。")]
		public string MAX {
			get {
				return s_Max;
			}
			set {
				s_Max = _DisplayText(value);
			}
		}
		// ↑↓でのフォーカス移動
		[DefaultValue(false)]
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("[Up][Down]キーで次のフォーカスに進むかの有無を取得及び設定します。")]
		public bool MoveUpDownKey {
			get {
				return s_UpDownKey;
			}
			set {
				s_UpDownKey = value;
			}
		}
		// Enterでのフォーカス移動
		[DefaultValue(false)]
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("[Enter]キーで次のフォーカスに進むかの有無を取得及び設定します。")]
		public bool MoveEnterKey {
			get {
				return s_EnterKey;
			}
			set {
				s_EnterKey = value;
			}
		}
		// [EscKey]キー入力の有効
		[DefaultValue(false)]
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("[ESC]キーで入力キャンセルするかの有無を取得及び設定します。")]
		public bool CancelEscKey {
			get {
				return s_EscKey;
			}
			set {
				s_EscKey = value;
			}
		}
		// 空白入力の有無
		[DefaultValue(false)]
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("空白入力を許すか否かを取得及び設定します。")]
		public bool NoText {
			get {
				return s_NoText;
			}
			set {
				s_NoText = value;
			}
		}
		// 入力確定か否か
		[DefaultValue(false)]
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("入力を確定したか否かを取得及び設定します。")]
		public bool Final {
			get {
				return s_Final;
			}
			set {
				s_Final = value;
			}
		}
		// エラー音の有無
		[DefaultValue(false)]
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("入力エラーの時エラー音を鳴らすかの否かを取得及び設定します。")]
		public bool ErrBeep {
			get {
				return s_ErrBeep;
			}
			set {
				s_ErrBeep = value;
			}
		}
		// 文字表示のフォーマット
		[DefaultValue("")]
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("文字表示のフォーマットを取得及び設定します。")]
		public string FormatString {
			get {
				return s_FormatString;
			}
			set {
				// Changing the format does not re-render MIN, MAX or the text already shown.
				s_FormatString = value;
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

		//=======================================================================
		// カスタムプロパティの動作
		//=======================================================================
		private object _toValue(string s)
		{
			// Starts as an empty string, which Date and Time return unchanged when the text is
			// empty.
			object Val = "";
			// チェック
			if ( !TextCheck.CheckString(s , s_InputType) ) {
				// Text that fails the kind check is converted as if empty, so bad input reads the
				// same as no input.
				s = "";
			}
			// 設定された入力タイプに変換
			switch ( s_InputType ) {
				case TextCheck.CharType.HalfAlpha :
				case TextCheck.CharType.HalfKana :
				case TextCheck.CharType.Katakana :
				case TextCheck.CharType.HalfAlnum :
					Val = s;
					break;
				case TextCheck.CharType.Digit :
					Val = Mathematics.toLong(s);
					break;
				case TextCheck.CharType.Realnum :
					Val = Mathematics.toDouble(s);
					break;
				case TextCheck.CharType.XDigit :
					// Empty text reads as 0, as the other number kinds do.
					Val = s == "" ? 0L : Convert.ToInt64(s , 16);
					break;
				case TextCheck.CharType.Date :
					// 日付
					if ( s != "" ) {
						DateTime WorkDate = DTime.toDate(s);
						// Dates and times are kept as fixed-width digit strings, which OnCheck
						// compares and _DisplayText parses back.
						Val = WorkDate.ToString("yyyyMMdd");
					}
					break;
				case TextCheck.CharType.Time :
					// 時間
					if ( s != "" ) {
						DateTime WorkTime = DTime.toTime(s);
						Val = WorkTime.ToString("HHmmss");
					}
					break;
				case TextCheck.CharType.Yen :
					// The cast drops any fraction toward zero, so 12.7 from Mathematics.toDecimal
					// becomes 12 and the Yen value is boxed as a long.
					Val = (long)Mathematics.toDecimal(s);
					break;
				default :
					Val = s;
					break;
			}
			return Val;
		}

		//=======================================================================
		// カスタムメソッド
		//=======================================================================
		//------------------------------------------------------------------
		// プロパティのデフォルト列挙型を返す
		//------------------------------------------------------------------
		public object toValue()
		{
			return _toValue(this.Text);
		}
		//------------------------------------------------------------------
		// プロパティのデフォルト列挙型を返す
		//------------------------------------------------------------------
		public string toString()
		{
			// The cast works only when _toValue boxed a string: text kinds, Date, Time and the
			// other kinds handled by default.
			return (string)toValue();
		}
		//------------------------------------------------------------------
		// プロパティのデフォルト列挙型を返す
		//------------------------------------------------------------------
		public int toShort()
		{
			// Convert.ToInt16 throws OverflowException outside -32768 to 32767, even though the
			// result is then widened to int.
			return Convert.ToInt16(toValue());
		}
		//------------------------------------------------------------------
		// プロパティのデフォルト列挙型を返す
		//------------------------------------------------------------------
		public int toInt()
		{
			return Convert.ToInt32(toValue());
		}
		//------------------------------------------------------------------
		// プロパティのデフォルト列挙型を返す
		//------------------------------------------------------------------
		public long toLong() 
		{
			// Works only for kinds that box a long: Digit, XDigit and Yen.
			return (long)toValue();
		}
		//------------------------------------------------------------------
		// プロパティのデフォルト列挙型を返す
		//------------------------------------------------------------------
		public double toDouble() 
		{
			// Works only for Realnum, the one kind that boxes a double.
			return (double)toValue();
		}
		//------------------------------------------------------------------
		// プロパティのデフォルト列挙型を返す
		//------------------------------------------------------------------
		public decimal toDecimal() 
		{
			return Convert.ToDecimal(toValue());
		}
		//------------------------------------------------------------------
		// 入力されていた値を返す
		//------------------------------------------------------------------
		public void Cancel()
		{
			// Undo reverts edits made since the undo buffer was last cleared, on focus or by a
			// valid Enter. The saved direction is restored as well.
			this.Undo();
			this.RightToLeft = w_RightToLeft;
		}
		//------------------------------------------------------------------
		// 画面表示と実データを分けて表示する処理
		//------------------------------------------------------------------
		public void DisplayText(string s)
		{
			this.Text = _DisplayText(s);
			// Text set from code counts as unconfirmed until a valid Enter with MoveEnterKey sets
			// the flag again.
			s_Final = false;
		}
		//------------------------------------------------------------------
		// 画面表示と実データを分けて表示する処理
		//------------------------------------------------------------------
		private string _DisplayText(object s)
		{
			string w_text;
			object VAL;

			// 文字フォーマット
			if ( s_FormatString != "" ) {
				// The formatted string, not the raw value, is what gets checked and converted.
				s = string.Format(s_FormatString, s);
				VAL = _toValue(s.ToString());
			} else {
				VAL = _toValue(s.ToString());
			}
			// 設定された入力タイプに変換
			switch ( s_InputType ) {
				case TextCheck.CharType.Realnum:
					// The cast needs _toValue to have boxed a double, and only the Realnum case
					// does that.
					w_text = Mathematics.toString((double)VAL, s_SmallNumberDigit);
					break;
				case TextCheck.CharType.XDigit:
					// Pads to MaxLength, capped at 16, the most hex digits a long needs. With the
					// default large MaxLength every value gets 16 digits; for example, 255 becomes
					// 00000000000000FF.
					int maxlen = this.MaxLength;
					if ( maxlen > 16 ) {
						maxlen = 16;
					}
					w_text = ((long)VAL).ToString("X");
					w_text = w_text.PadLeft(maxlen , '0');
					break;
				case TextCheck.CharType.Date:
					w_text = VAL.ToString();
					if ( w_text != "" ) {
						DateTime WorkDate = DateTime.ParseExact(w_text , "yyyyMMdd" , null);
						// The / here and the : in the time format are the current culture's date
						// and time separators, so the shown text follows the culture.
						w_text = WorkDate.ToString("yyyy/MM/dd");
					}
					break;
				case TextCheck.CharType.Time:
					w_text = VAL.ToString();
					if ( w_text != "" ) {
						DateTime WorkTime = DateTime.ParseExact(w_text , "HHmmss" , null);
						w_text = WorkTime.ToString("HH:mm:ss");
					}
					break;
				default :
					w_text = VAL.ToString();
					break;
			}
			return w_text;
		}

		//=======================================================================
		// イベント処理
		//=======================================================================
		//------------------------------------------------------------------
		// フォーカスがあたった時 
		//------------------------------------------------------------------
		protected void Enter(object sender, System.EventArgs e)
		{
			// The direction is saved and forced to left-to-right while editing. Cancel, a passing
			// Enter move and Leave put it back.
			w_RightToLeft = this.RightToLeft;
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			// アンドゥバッファクリア
			this.ClearUndo();
			// Each focus visit starts with Leave set to revert, unless a passing check or a key
			// path clears this.
			s_Cancel = true;
		}
		//------------------------------------------------------------------
		// フォーカスが離れた時 
		//------------------------------------------------------------------
		public void Leave(object sender, System.EventArgs e)
		{
			// クリック禁止
			s_Click = false;

			// キャンセル禁止モード以外でチェック
			if ( !s_Determine ) {
				// In Determine mode the value is not checked here, so s_Cancel keeps whatever
				// Enter, Up or Down left. Otherwise a passing check keeps the text and a failing
				// one reverts it.
				_CheckValue(sender);
				if ( s_check == true ) {
					s_Cancel = false;
				}
			}
			// フォーカスを失ったらここにすべての処理を入れる
			if ( s_Cancel ) {
				// Runs before the text is re-rendered below, so a reverted value is still
				// formatted.
				this.Cancel();
			}
			// 保存した表示方向に戻す
			this.RightToLeft = w_RightToLeft;
			// リーブの最後で画面表示と実データを分けて表示する処理
			this.Text = _DisplayText(this.Text);
		}
		private void _CheckValue(object sender)
		{
			// Empty text allowed by NoText passes without raising Check, so no range test applies.
			if ( s_NoText && this.Text == "" ) {
				s_check = true;
			} else {
				// チェック
				s_check = TextCheck.CheckString(this.Text, s_InputType);
				if ( s_check == true ) {
					// チェック
					OnCheck(sender);
				}
			}
			// Each call raises exactly one of CheckOK or CheckNG.
			if ( s_check == true ) {
				// ＯＫ
				OnCheckOK(sender);
			} else {
				// NG
				OnCheckNG(sender);
			}
		}
		//------------------------------------------------------------------
		// キー入力 
		//------------------------------------------------------------------
		public void KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter
			if ( e.KeyChar == '\r' ) {
				// チェック
				_CheckValue(sender);

				// ＯＫ
				if ( s_check ) {
					// s_Cancel is cleared before the move, so the Leave it raises keeps the text
					// even in Determine mode, where Leave does not check.
					if ( s_EnterKey ) {
						s_Cancel = false;
						this.RightToLeft = w_RightToLeft;
						this.TopLevelControl.SelectNextControl(this, true , true , true , true);
						s_Final = true;
					}
					// アンドゥバッファクリア
					this.ClearUndo();
				}
				// 既定のEnterキー動作と[Esc]キーを抑止
				e.Handled	= true;
				// Enter is swallowed whether or not the check passed. On a failure, focus and text
				// stay as they are.
				return;
			}
			// ESC
			else if (e.KeyChar == (char)Keys.Escape) {
				// With CancelEscKey off, Esc passes to the base control untouched.
				if ( s_EscKey ) {
					// アンドゥバッファクリア
					this.Undo();
					// Clearing after the undo keeps a second Esc from undoing the undo.
					this.ClearUndo();
					// ピーという音を防止
					e.Handled	= true;
				}
				return;
			} 
			// BackSpace
			else if (e.KeyChar == (char)Keys.Back) {
				// Backspace skips the character filter, so deletion always works.
				return;
			}

			// 範囲以外の抑止
			if	( !TextCheck.CheckChar(e.KeyChar, s_InputType) ) {
				// ピーと抑止
				e.Handled	= true;
			}
		}
		//------------------------------------------------------------------
		// キーダウン
		//------------------------------------------------------------------
		public void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// [Up][Down]で次のフォーカスに移動
			if ( s_UpDownKey ) {
				// Reached only when MoveUpDownKey is on; otherwise the arrows keep their normal
				// caret behaviour.
				switch ( e.KeyCode ) {
					case Keys.Up:
						OnUPKey(sender, e);
						break;
					case Keys.Down:
						OnDOWNKey(sender, e);
						break;
				}
			}
		}
		//------------------------------------------------------------------
		// クリックした時
		//------------------------------------------------------------------
		public void Click(object sender, System.EventArgs e)
		{
			//  クリックは１回のみを許可する
			if ( !s_Click && s_SelectAllMode ) {
				// s_Click is cleared on Leave, so only the first click after focus arrives selects
				// everything, and later clicks are free to place the caret.
				this.SelectAll();
			}
			// クリックした事を記憶
			s_Click = true;
		}
	}

	//================================================================
	// DataGridViewの拡張
	//================================================================
	[global::System.Drawing.ToolboxBitmap(typeof(global::System.Windows.Forms.DataGridView))]
	public class ExDataGridView : System.Windows.Forms.DataGridView
	{
		// テンキーにカーソル移動
		private bool s_EnterMove = false;

		//-------------------------------------------------------------------
		// Enterによる移動方向
		//-------------------------------------------------------------------
		[global::System.ComponentModel.ReadOnly(false)]
		[global::System.ComponentModel.DefaultValue(false)]
		[global::System.ComponentModel.Browsable(true)]
		[global::System.ComponentModel.Category("追加属性")]
		[System.ComponentModel.Description("Enterでの移動方向を取得及び設定します。")]
		public bool EnterMove {
			get {
				return s_EnterMove;
			}
			set {
				s_EnterMove = value;
			}
		}

		//-------------------------------------------------------------------
		// Enterでのカーソル移動を許可
		//-------------------------------------------------------------------
		[global::System.Security.Permissions.UIPermission(global::System.Security.Permissions.SecurityAction.Demand, Window = global::System.Security.Permissions.UIPermissionWindow.AllWindows)]
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// The key code is masked, so Enter with modifiers also matches. keyData, modifiers
			// included, goes to ProcessTabKey, so Enter moves the way Tab does.
			if ( s_EnterMove && (keyData & System.Windows.Forms.Keys.KeyCode) == System.Windows.Forms.Keys.Enter ) {
					return ProcessTabKey(keyData);
			}
			return base.ProcessDialogKey(keyData);
		}
		//-------------------------------------------------------------------
		// Enterでのカーソル移動を許可
		//-------------------------------------------------------------------
		[global::System.Security.Permissions.SecurityPermission(global::System.Security.Permissions.SecurityAction.Demand, Flags = global::System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessDataGridViewKey(KeyEventArgs e)
		{
			if ( s_EnterMove && e.KeyCode == Keys.Enter ) {
				// Here only e.KeyCode, without modifiers, is handed to ProcessTabKey.
				return ProcessTabKey(e.KeyCode);
			}
			return base.ProcessDataGridViewKey(e);
			
		}
	}
}
