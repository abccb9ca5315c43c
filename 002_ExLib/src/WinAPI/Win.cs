/*
 * Wraps user32 calls to find the foreground window, to map between window handles and process ids,
 * and to detect another running process with the same name.
 */
using System;
using System.Diagnostics;

namespace ExLib.WinAPI
{
	/// <summary>
	/// ウィンドウ関連
	/// </summary>
	public class Win
	{
		/// <summary>
		/// Command value passed to GetWindow to step to the next window in z-order.
		/// </summary>
		private const Int32 GW_HWNDNEXT = 2;
		/// <summary>
		/// アクティブなウィンドウのウィンドウハンドル取得
		/// </summary>
		/// <returns>IntPtr アクティブなウィンドウのウィンドウハンドル</returns>
		public static IntPtr GetActiveWindow()
		{
			IntPtr hwnd = WinAPI.GetForegroundWindow();
			return hwnd;
		}

		/// <summary>
		/// アクティブなウィンドウのプロセス取得
		/// </summary>
		/// <returns></returns>
		public static System.Diagnostics.Process GetActiveProcess()
		{
			var hwnd = WinAPI.GetForegroundWindow();
			int pid;
			WinAPI.GetWindowThreadProcessId(hwnd, out pid);
			var process = System.Diagnostics.Process.GetProcessById(pid);
			return process;
		}

		/// <summary>
		/// プロセスIDからウィンドウハンドルを取得
		/// </summary>
		/// <param name="pid">プロセスID</param>
		/// <returns>int32 ウィンドウハンドル</returns>
		public static Int32 GetHwndFromPid(Int32 pid)
		{
			// FindWindow with no class or title returns the first top-level window. The loop walks
			// its siblings and stops at the first visible window without a parent that belongs to
			// pid; if none matches, it returns 0.
			var hwnd = WinAPI.FindWindow(null, null);
			while (hwnd != 0)
			{
				if (WinAPI.GetParent(hwnd) == 0 && WinAPI.IsWindowVisible(hwnd) != 0)
                {
					if (pid == GetPidFromHwnd(hwnd))
                    {
						break;
					}
                }
				hwnd = WinAPI.GetWindow(hwnd, GW_HWNDNEXT);
			}
			return hwnd;
		}

		/// <summary>
		/// ウィンドウハンドルからプロセスIDを取得
		/// </summary>
		/// <param name="hwnd"></param>
		/// <returns></returns>
		public static Int32 GetPidFromHwnd(Int32 hwnd)
		{
			int pid;
			WinAPI.GetWindowThreadProcessId(hwnd, out pid);

			return pid;
		}

		/// <summary>
		/// 二重起動チェック
		/// </summary>
		/// <returns></returns>
		public static bool PrevInstance()
		{
			var curProcess = Process.GetCurrentProcess();
			var processName = curProcess.ProcessName;
			// The list includes the current process, so a count above 1 means at least one other
			// process with the same name is running.
			var prevProcesses = Process.GetProcessesByName(processName);
			if (prevProcesses.Length > 1)
			{
				//二重起動しています
				return true;
			}
			return false;
		}
	}
}
