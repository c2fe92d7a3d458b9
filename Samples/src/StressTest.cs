using System;
using System.Threading;
using Autorun;

namespace Samples
{
	/// <summary>
	/// Randomly fails in PreProcess (1 in 10), Process and PostProcess (1 in 10) to exercise the
	/// scheduler's error handling.
	/// </summary>
	class StressTest: TaskBase
	{
		#region Implementation of TaskBase protected methods
		/// <summary>
		/// Defines the parameters needed by this Task
		/// </summary>
		protected override void InitializeParameterList()
		{
		}


		/// <summary>
		/// Pre-Process any Machine statement required by this Task
		/// </summary>
		protected override void PreProcess()
		{
			// Generate a pseudo-Random seed
			int seed = (int)DateTime.Now.Ticks & 0x7fffffff;
			// Seeding from the clock gives each run its own sequence; the mask keeps the seed
			// non-negative.
			myRandomizer = new Random(seed);

			// 1 out of 10 to fail
			if ( myRandomizer.Next() % 10 == 0 )
				throw new Exception ("Exception during Pre-Process");

			// #seconds to wait, not more than a minute
			myCycles = myRandomizer.Next(1, 60);

			// 1 out of 15 or too
			mShouldCrash = (myRandomizer.Next(1, 100) % 15) == 0;
		}


		/// <summary>
		/// Do the Job
		/// </summary>
		protected override void Process()
		{
			Notify(SeverityLevels.Verbose, String.Format("Running for {0} cycles (crash: {1})", myCycles, mShouldCrash));
			while( myCycles > 0 )
			{
				// Values 0..199 of 0..255 pick sleep, so about 78% of steps sleep and 22% burn
				// CPU.
				byte    processMode = (byte)(myRandomizer.Next() % 256);
				int     thisRun;

				// Run every second, from 1 to 10 seconds or what is left (whichever is lower)
				thisRun = myRandomizer.Next(1, ((myCycles < 10 ? myCycles : 10) | 0x01));

				// Both is never chosen here, so the default case is unreachable with this mapping.
				RunModes    mode = processMode < 200 ? RunModes.ThreadSleep : RunModes.CPUConsume;
				
				Notify(SeverityLevels.Verbose, String.Format("Remains: {0}, Processing: {1}, Mode: {2}", myCycles, thisRun, mode) );

				switch( mode )
				{
					case RunModes.CPUConsume:
						if ( mShouldCrash )
						{
							// A lower thisRun makes a crash likelier: with thisRun 1 every value
							// divides evenly.
							int randomValue = myRandomizer.Next();
                            if (randomValue % thisRun == 0)
								throw new Exception( String.Format("Exception during Process (Remaining={0}, Processing={1}, value={2})", myCycles, thisRun, randomValue) );
						}
				
						// Busy-waits on the clock for thisRun seconds to load one core.
						DateTime startTime = DateTime.Now;
						TimeSpan ts;
						do
						{
                            // This code consume CPU cycles
                            DateTime now = DateTime.Now;
                            ts = now.Subtract(startTime);
						}
						while( ts.TotalSeconds < thisRun );
						break;

					case RunModes.ThreadSleep:
						Thread.Sleep(thisRun * 1000);
						break;

					default:
						throw new Exception("Invalid run mode " + mode);
				}//switch

				// thisRun never exceeds myCycles, so the loop ends at exactly zero.
				myCycles -= thisRun;
			}//while
		}

		/// <summary>
		/// Post-Process any Machine statement required by this Task
		/// </summary>
		protected override void PostProcess()
		{
			// 1 out of 10 to fail
			if ( myRandomizer.Next() % 10 == 0 )
				throw new Exception ("Exception during Post-Process");
		}
		#endregion

		#region Private members
		Random	myRandomizer;
		int myCycles;
		/// <summary>
		/// Only ThreadSleep and CPUConsume are produced by Process.
		/// </summary>
		enum RunModes
		{
			Both = 0,
			ThreadSleep = 1,
			CPUConsume = 2
		}
		bool mShouldCrash;
		#endregion
	}
}
