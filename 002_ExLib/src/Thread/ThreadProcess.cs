using System.Linq;
using System.Threading;

namespace ExLib.Thread
{
	/// <summary>
	/// コールバック用デリゲート
	/// </summary>
	/// <param name="obj">待機時間情報</param>
	public delegate void ThreadProcessCallback(object obj);


	/// <summary>
	/// マルチスレッド処理クラス
	/// </summary>
	public class ThreadProcess
	{
		//スレッド
		private System.Threading.Thread _thread;
		//終了判定に使用
		private volatile bool _IsShouldStop;
		//スレッド内のループ
		public event ThreadProcessCallback EventLooping;
		//スレッド開始時に1回だけ実行
		public event ThreadProcessCallback EventStart;
		//スレッド終了時に1回だけ実行
		public event ThreadProcessCallback EventEnd;
		//スレッドが実行中かのプロパティ
		public bool IsAlive
		{
			// Returns false before the first start and after ThreadEnd or ThreadAbort has cleared
			// _thread.
			get
			{
				lock (this)
				{
					bool ret = false;
					if (_thread != null)
					{
						ret = _thread.IsAlive;
					}
					return ret;
				}
			}
		}


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ThreadProcess()
		{
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~ThreadProcess()
		{
			ThreadAbort();
		}

		/// <summary>
		/// スレッド開始
		/// </summary>
		/// <param name="obj"></param>
		public void ThreadStart(object obj)
		{
			// A call while the thread runs is ignored, and its obj is discarded.
			if (!IsAlive)
			{
				_thread = new System.Threading.Thread(_ThreadProcess);
				//ThreadProcessインスタンスが消されたら新たなスレッドが残らないように
				_thread.IsBackground = true;
				//フラグ初期化（スレッド開始前に行い、直後のThreadEndを失わない）
				_IsShouldStop = false;
				_thread.Start(obj);
				// Spins until the new thread reports alive, so IsAlive is already true when
				// ThreadStart returns.
				while (true)
				{
					if (_thread.IsAlive)
					{
						break;
					}
				}
			}
		}
		/// <summary>
		/// スレッドメソッド
		/// </summary>
		/// <param name="obj"></param>
		private void _ThreadProcess(object obj)
		{
			//スレッド開始イベント
			if (EventStart != null)
			{
				// EventStart runs once on the worker thread, before the stop flag is first
				// checked. It runs even if ThreadEnd follows immediately.
				EventStart(obj);
			}
			//スレッドループ
			while (!_IsShouldStop)
			{
				//ループ内メイン処理
				if (EventLooping != null)
				{
					EventLooping(obj);
				}
				//スレッド開放用
				System.Threading.Thread.Sleep(1);
			}
			// EventEnd runs only after a flag-driven stop. An abort unwinds past it.
			if (EventEnd != null)
			{
				EventEnd(obj);
			}
		}
		/// <summary>
		/// スレッド終了
		/// </summary>
		public void ThreadEnd()
		{
			if (IsAlive)
			{
				// The flag is checked only between iterations, so a long EventLooping delays the
				// Join.
				_IsShouldStop = true;
				// Blocks until EventEnd has finished. It must not be called from a handler,
				// because the worker would wait on itself.
				_thread.Join();
				_thread = null;
			}
		}

		/// <summary>
		/// スレッド強制終了
		/// </summary>
		/// <remarks>プロセス終了時のみ使用すること</remarks>
		public void ThreadAbort()
		{
			if (IsAlive)
			{
				_thread.Abort();
				_thread.Join();
				_thread = null;
			}
		}

	}
}
