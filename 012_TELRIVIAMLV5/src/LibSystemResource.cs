/*
 * Controls optional forced garbage collection and message pumping on WPF dispatcher threads. Each
 * Set method records its settings under SyncObject and ignores every later call. The matching
 * Execute method does nothing until that Set call has happened. Forced collection can be gated on
 * the process working set, and the one-time collection runs only while IsRunOnlyOnceGcCollect is
 * false. The pump methods run queued dispatcher work on the calling thread.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Windows.Threading;

namespace TELRIVIA.MLV5
{
	#region Class: LibSystemResource
	/// <summary>
	/// LibSystemResource
	/// </summary>
	public static class LibSystemResource
	{
		#region Innder Class: metadata
		private static readonly object SyncObject = new object();

		private static readonly int GcCollectForcedThresholdDefaultValue = 0;

		private static readonly int GcCollectForcedThresholdMinValue = 0;

		private static readonly int GcCollectForcedThresholdMaxValue = 2048;
		#endregion

		#region Innder Class: implements
		private static bool IsSetGcCollectForced = false;

		private static bool IsEnableGcCollectForced = false;

		private static int GcCollectForcedThreshold = GcCollectForcedThresholdDefaultValue;

		private static bool IsSetOnlyOnceGcCollect = false;

		private static bool IsEnableOnlyOnceGcCollect = false;

		private static bool bIsRunOnlyOnceGcCollect = false;

		/// <summary>
		/// Is Run OnlyOnce GC Collect
		/// </summary>
		public static bool IsRunOnlyOnceGcCollect
		{
			get
			{
				return bIsRunOnlyOnceGcCollect;
			}
			set
			{
				bIsRunOnlyOnceGcCollect = value;
			}
		}

		/// <summary>
		/// Set GC Collect Forced Threshold
		/// </summary>
		/// <param name="IsEnable">IsEnable</param>
		/// <param name="Threshold">Threshold</param>
		public static void SetGcCollectForcedThreshold(bool IsEnable, int Threshold)
		{
			lock (SyncObject)
			{
				if (IsSetGcCollectForced)
				{
					return;
				}

				IsEnableGcCollectForced = IsEnable;

				// Thresholds are in MiB. Values outside 0 to 2048 fall back to the default 0,
				// which means collecting without checking memory.
				if (Threshold < GcCollectForcedThresholdMinValue || GcCollectForcedThresholdMaxValue < Threshold)
				{
					GcCollectForcedThreshold = GcCollectForcedThresholdDefaultValue;
				}
				else
				{
					GcCollectForcedThreshold = Threshold;
				}

				IsSetGcCollectForced = true;
			}
		}

		/// <summary>
		/// Execute GC Collect Forced
		/// </summary>
		public static void ExecuteGcCollectForced()
		{
			lock (SyncObject)
			{
				if (IsSetGcCollectForced == false)
				{
					return;
				}
			}

			if (IsEnableGcCollectForced == true)
			{
				if (0 < GcCollectForcedThreshold)
				{
					// The working set is converted from bytes to MiB. With a threshold of 512, a
					// working set of 300 MiB returns without collecting, while 600 MiB collects.
					if (System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1024L / 1024L < GcCollectForcedThreshold)
					{
						return;
					}
				}

				ExecuteGCCollect();
			}
		}

		/// <summary>
		/// Set Only Once GC Collect
		/// </summary>
		/// <param name="IsEnable">IsEnable</param>
		public static void SetOnlyOnceGcCollect(bool IsEnable)
		{
			lock (SyncObject)
			{
				if (IsSetOnlyOnceGcCollect)
				{
					return;
				}

				IsEnableOnlyOnceGcCollect = IsEnable;

				IsSetOnlyOnceGcCollect = true;
			}
		}

		/// <summary>
		/// Execute Only Once GC Collect
		/// </summary>
		public static void ExecuteOnlyOnceGcCollect()
		{
			lock (SyncObject)
			{
				if (IsSetOnlyOnceGcCollect == false)
				{
					return;
				}
			}

			if (IsEnableOnlyOnceGcCollect == true)
			{
				if (bIsRunOnlyOnceGcCollect == false)
				{
					ExecuteGCCollect();

					// Setting IsRunOnlyOnceGcCollect back to false allows one more collection.
					bIsRunOnlyOnceGcCollect = true;
				}
			}
		}

		/// <summary>
		/// Release UIElemen tOn Background STA
		/// </summary>
		public static void ReleaseUIElementOnBackgroundSTA()
		{
			try
			{
				DoEvents();
			}
			catch { }
		}

		/// <summary>
		/// Notify End of Background STA
		/// </summary>
		public static void NotifyEndOfBackgroundSTA()
		{
			try
			{
				// The shutdown is queued at SystemIdle, so pending dispatcher work of higher
				// priority runs first. Dispatcher.Run then processes the queue until the shutdown
				// ends it.
				Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.SystemIdle);

				Dispatcher.Run();
			}
			catch { }
		}

		public static void PumpMessage(int count=1)
		{
			try
			{
				for (int i=0;i< count;i++)
				{
					DoEvents();
				}
			}
			catch { }

		}

		private static void DoEvents()
		{
			DispatcherFrame oFrame = new DispatcherFrame();
			// ExitFrames is queued at Background priority, so PushFrame processes all work of
			// higher priority before the frame stops and control returns.
			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), oFrame);
			Dispatcher.PushFrame(oFrame);
		}
		private static object ExitFrames(object f)
		{
			((DispatcherFrame)f).Continue = false;

			return null;
		}
		#endregion

		#region Inner Class: analysis methods
		private static void ExecuteGCCollect()
		{
			// The second collection reclaims objects whose finalizers ran during
			// WaitForPendingFinalizers.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}
		#endregion
	}
	#endregion
}
