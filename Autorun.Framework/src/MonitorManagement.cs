using System;
using System.Diagnostics;
using System.Threading;

namespace Autorun
{
	/// <summary>
	/// Row indexes into the sample arrays of MonitorManagement.
	/// </summary>
	public enum Counters
	{
		ProcessorUsage = 0,
		ProcessorAverage = 1
	}

	[Serializable]
	public sealed class MonitorManagement : MarshalByRefObject
	{
		private static MonitorManagement _instance = new MonitorManagement();

		/// <summary>
		/// Holds CPU samples in per-second slots by time of day, 0 to 86399. Slot 86400 holds the
		/// scale used to turn samples into percentages.
		/// </summary>
		System.Threading.Timer myTimer;
		int resX;
		int[,] rawData = new int[5, 86401];
		PerformanceCounter myCPUCounter;
		int lastOffset;
		int processorCount;

		#region constructors

		private MonitorManagement()
		{
			// Resolution of 1 second
			resX = 1;
			// Setting CPU Usage to 100% at launch.
			rawData[(int)Counters.ProcessorUsage, 86400] = 100;
			// Performance counter for CPU usage; Mono names the "Process" instances by process id
			myCPUCounter = new System.Diagnostics.PerformanceCounter("Process", "% Processor Time",
				Type.GetType("Mono.Runtime") != null ? Process.GetCurrentProcess().Id.ToString() : AppDomain.CurrentDomain.FriendlyName.Replace(".exe", ""));
			processorCount = Environment.ProcessorCount;
		}

		~MonitorManagement()
		{
			if (myTimer != null)
			{
				myTimer.Dispose();
			}
		}

		#endregion

		#region properties

		public static MonitorManagement Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Seconds merged into each chart point; must be 1 to 180.
		/// </summary>
		public int Resolution
		{
			get
			{
				return resX;
			}
			set
			{
				if (value > 0 && value < 181)
				{
					resX = value;
				}
				else
				{
					throw new OverflowException(string.Format("Invalid resolution value '{0}': must be included in ]0:180]", value));
				}
			}
		}

		/// <summary>
		/// Returns 480 points of usage, newest first, each the average of Resolution seconds. At
		/// resolution 3 they cover 1440 seconds. The index steps back from 0 to 86399 across
		/// midnight.
		/// </summary>
		public int[,] Data
		{
			get
			{
				int[,] results = new int[4, 480];
				int offset, i;
				int sum, j = 0;

				offset = (int)DateTime.Now.TimeOfDay.TotalSeconds;
				offset -= offset % resX;
				for (int n = 0; n < 480; n++)
				{
					i = 0;
					sum = 0;
					while (i < resX)
					{
						sum += rawData[(int)Counters.ProcessorUsage, offset];
						if (offset == 0)
						{
							offset = 86400;
						}
						offset--;
						i++;
					}
					if (sum == 0)
					{
						results[(int)Counters.ProcessorUsage, n] = 0;
					}
					else
					{
						if (rawData[(int)Counters.ProcessorUsage, 86400] > 0)
						{
							sum = sum / resX;
							sum = sum * 100 / rawData[(int)Counters.ProcessorUsage, 86400];
							results[(int)Counters.ProcessorUsage, n] = sum;
						}
					}
					j += results[(int)Counters.ProcessorUsage, n];
					results[(int)Counters.ProcessorAverage, n] = j / (n + 1);
				}
				// This second pass overwrites the running average from the first pass with one
				// taken from the oldest point forward.
				j = 0;
				for (int n = 479; n > -1; n--)
				{
					j += results[(int)Counters.ProcessorUsage, n];
					results[(int)Counters.ProcessorAverage, n] = j / (480 - n);
				}
				return results;
			}
		}

		#endregion

		#region internal methods

		internal void Start()
		{
			lastOffset = (int)DateTime.Now.TimeOfDay.TotalSeconds - 1;
			// Fires at once and then every second.
			myTimer = new Timer(new TimerCallback(CollectData), null, 0, 1000);
		}

		internal void Stop()
		{
			if (myTimer != null)
			{
				myTimer.Dispose();
				myTimer = null;
			}
		}

		#endregion

		#region private methods

		private void CollectData(object state)
		{
			int currentOffset = (int)DateTime.Now.TimeOfDay.TotalSeconds;

			if (myCPUCounter != null)
			{
				// The counter counts all cores, so it is divided by the core count to give 0 to
				// 100 percent.
				rawData[(int)Counters.ProcessorUsage, currentOffset] =
					(int)myCPUCounter.NextValue() / processorCount;
			}

			// When ticks are skipped, the missed slots are filled by adding an equal share of the
			// difference between the new sample and the last one to each slot in turn. Across
			// midnight the offset goes back to the start of the day and no gap is filled.
			if (lastOffset + 1 < currentOffset)
			{
				int delta = (rawData[(int)Counters.ProcessorUsage, currentOffset] -
					rawData[(int)Counters.ProcessorUsage, lastOffset]) / (currentOffset - lastOffset);

				lastOffset++;
				while (lastOffset < currentOffset)
				{
					rawData[(int)Counters.ProcessorUsage, lastOffset] =
						rawData[(int)Counters.ProcessorUsage, lastOffset - 1] + delta;
					lastOffset++;
				}
			}
			lastOffset = currentOffset;
		}

		#endregion
	}
}
