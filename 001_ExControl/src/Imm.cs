/*
 * Fills a second control with the reading of text typed through the Windows input method into a
 * first control. On each key press other than the listed navigation and editing keys, it asks
 * Imm32 for the result reading string of the first control's input context and appends it to the
 * second control's text. Emptying the first control empties the second. If the constructor's first
 * Imm32 call throws, no handler is attached and the instance does nothing.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ExControl
{
    public class Imm
    {
        private const int WM_CHAR = 0x102;            // Win32
        private const int WM_IME_COMPOSITION = 0x10F; // Win32

        private const int GCS_RESULTREADSTR = 0x0200;


        private Control _Control;

        private Control _KanaControl;

        /// <summary>
        /// Unhooks the handlers only if the constructor attached them.
        /// </summary>
        ~Imm()
        {
            if (_Control != null)
            {
                _Control.KeyDown -= new KeyEventHandler(this.KeyDown);
                _Control.TextChanged -= new EventHandler(this.TextChanged);
            }
        }
        public Imm(Control Ctrl, Control KanaCtrl)
        {
            try
            {
                // Reading Handle creates the window if needed. An exception here, such as Imm32
                // failing to load, skips the hookups below.
                ImmGetOpenStatus(Ctrl.Handle);

                _Control = Ctrl;
                _KanaControl = KanaCtrl;
                _Control.KeyDown += new KeyEventHandler(this.KeyDown);
                _Control.TextChanged += new EventHandler(this.TextChanged);

            }
            catch
            {

            }
        }

        private void TextChanged(object sender, EventArgs e)
        {
            if (_Control == null)
                return;
            if (_Control.Text == "")
            {
                // Only a full clear resets the reading; partial deletions leave the appended kana
                // in place.
                _KanaControl.Text = "";
            }
        }
        private void KeyDown(object sender, KeyEventArgs e)
        {
            if (_Control == null)
                return;

            // Navigation and editing keys are skipped before any input context is opened.
            if (e.KeyCode == Keys.Enter ||
                e.KeyCode == Keys.Back ||
                e.KeyCode == Keys.Left ||
                e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Up ||
                e.KeyCode == Keys.Down ||
                e.KeyCode == Keys.Delete ||
                e.KeyCode == Keys.ShiftKey ||
                e.KeyCode == Keys.ControlKey ||
                e.KeyCode == Keys.Insert ||
                e.KeyCode == Keys.End)
            {
                return;
            }

            IntPtr hIMC = ImmGetContext(_Control.Handle);
            if (hIMC == IntPtr.Zero)
            {
                return;
            }

            // The first call, with a null buffer and length 0, only returns the size in bytes of
            // the result reading, 0 when there is none. The finally block releases the context in
            // every case.
            try
            {
                //確定文字列の文字数取得
                int dwLen = ImmGetCompositionString(hIMC, GCS_RESULTREADSTR, null, 0);

                //バッファの確保
                if (0 < dwLen)
                {
                    //変換文字列を取得
                    System.Text.StringBuilder dwBuf = new System.Text.StringBuilder(dwLen);
                    // dwLen is in bytes; the buffer holds just the reading's characters.
                    ImmGetCompositionString(hIMC, GCS_RESULTREADSTR, dwBuf, dwLen);

                    //取得した文字列をコントロールのテキストに設定
                    string s = dwBuf.ToString();
                    // The reading is appended, so successive conversions accumulate until the
                    // first control is emptied.
                    _KanaControl.Text = _KanaControl.Text + s;
                }
            }
            finally
            {
                ImmReleaseContext(_Control.Handle, hIMC);
            }
        }



        [DllImport("Imm32.dll")]
        private static extern IntPtr ImmGetContext(IntPtr hWnd);

        [DllImport("Imm32.dll")]
        private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hiMC);

        [DllImport("Imm32.dll")]
        private static extern int ImmGetCompositionString(
         IntPtr hiMC,
         int dwIndex,
         System.Text.StringBuilder lpBuf,
         int dwBufLen);

        [DllImport("Imm32.dll")]
        private static extern int ImmGetOpenStatus(IntPtr hIMC);
    }
}
