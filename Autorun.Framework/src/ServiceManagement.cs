using AutoRun;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System;
using System.Threading;


namespace Autorun
{
	#region ServiceManagement
	/// <summary>
	/// ServiceManagement implements a singleton that abstracts access to the main scheduler
	/// management class
	/// </summary>
	[Serializable]
	public sealed class ServiceManagement : MarshalByRefObject
	{
		#region instance
		/// <summary>
		/// Gets the singleton instance of this class
		/// </summary>
		public static ServiceManagement Instance { get { return _instance; } }

		/// <summary>
		/// Singleton instance preinitialized
		/// </summary>
		private static ServiceManagement _instance=new ServiceManagement();

		/// <summary>
		/// Internal Constructor, for singleton purposes only
		/// </summary>
		private ServiceManagement()
		{
			sysRunningTasks=new SortedList<string,TaskContext>();
		}
		#endregion
		#region events
		/// <summary>
		/// Event raised when a task is started
		/// </summary>

		public event StartEventHandler OnStart;

		/// <summary>
		/// Event raised when a task is stopped
		/// </summary>
		public event StopEventHandler OnStop;

		/// <summary>
		/// Event raised when a task shows a notification
		/// </summary>
		public event NotifyEventHandler OnNotify;

		#endregion
		#region public properties
		/// <summary>
		/// Gets current service status (read only)
		/// </summary>
		public ServiceStatuses Status { get { return sysStatus; } }

		/// <summary>
		/// Gets the number of tasks currently executing (read only)
		/// </summary>
		public int RunningTaskCount { get { return sysRunningTasks.Count; } }

		/// <summary>
		/// Gets a list containing informations about the tasks currently executing
		/// </summary>
		public SortedList<string,TaskContext> RunningTasks
		{
			// Returns a snapshot built under the lock, so callers can enumerate it while tasks are
			// added or removed.
			get
			{
				// build a copy of the list
                SortedList<string,TaskContext> copy=new SortedList<string,TaskContext>();

				lock(this)
				{
					// walk
					foreach(TaskContext item in sysRunningTasks.Values)
					{
						copy.Add(item.Key,item);
					}
					return copy; // success
				}
			}
		}
		#endregion
		#region public methods
		/// <summary>
		/// Start service activity
		/// </summary>
		public void Start()
		{
			string message;			

			switch(sysStatus)
			{
				case ServiceStatuses.Stopped:

					// load planning
					ScheduleManagement.Instance.BuildPlanning();

					// startup...

					// MGT monitor thread
					MonitorManagement.Instance.Start();

					// MGT service thread
					sysThread=new Thread(new ThreadStart(DoTask));
					// The stop flag is cleared before the thread starts, so a stop left from an
					// earlier run does not end the new loop at once.
					sysStopSignal=false;
					sysThread.Start();

					// set status
					sysStatus=ServiceStatuses.Running;

					// build message
					message=string.Format("The Service thread {0} started",sysThread.Name);

					// log, notify
					LogManagement.Instance.SendServiceStatus(SeverityLevels.Info,sysStatus,message);

					// done
					return;
				// Any status other than Stopped, including Running, is refused with an exception,
				// so Start cannot be called twice.
				default:

					// build error message
					message=string.Format("The Service thread {0} has an unmanaged status: {1}",sysThread.Name,sysStatus.ToString());

					// notify
					LogManagement.Instance.SendServiceStatus(SeverityLevels.Error,sysStatus,message);

					// throw an exception
					throw new Exception(message);
			}
		}

		/// <summary>
		/// Stop service activity
		/// </summary>
		public void Stop()
		{
			// Stop waits up to 30 seconds for the loop to end and aborts the thread only if the
			// status still reads Running.
			if(sysThread!=null)
			{
				// request shutdown
				sysStopSignal=true;
			
				// wait until service terminates (no more 30 seconds)
				sysThread.Join(30000);

				// test for survival...
				if(sysStatus==ServiceStatuses.Running)
				{
					// force thread termination
					sysThread.Abort();

					// reset status
					sysStatus=ServiceStatuses.Stopped;

					// terminate main signal
					sysStopSignal=false;
				}

				// build message
				string message="The service thread has received a stop signal and has been aborted.";

				// notify stop
				if(OnStop!=null)
				{
					// int.MinValue marks a stop forced by the service rather than an exit code
					// returned by a task.
					OnStop(this,new StopEventArgs(int.MinValue,new Exception(message)));
				}

				// log, notify
				LogManagement.Instance.SendServiceStatus(SeverityLevels.Warning,sysStatus,message);

				// reset handle (so the next time a new handle is created, Restart can be implemented at a higher level...)
				sysThread=null;
			}

			// stop monitor tasks
			MonitorManagement.Instance.Stop();
		}

		/// <summary>
		/// Executes the main service request task, launched by Start()
		/// </summary>
		private void DoTask()
		{
			// set thread name
			Thread.CurrentThread.Name=this.ToString();

			// update status
			sysStatus=ServiceStatuses.Running;

			// notify start
			if(OnStart!=null)
			{
				// DoTask sets the status itself, so the status is Running from the service
				// thread's point of view too.
				OnStart(this,new StartEventArgs());
			}

			// enter main loop
			while(!(sysStopSignal))
			{
				// look schedule
				ScheduleManagement.Instance.BuildPlanning();

				// are there waiting tasks and threads available?
				if((ScheduleManagement.Instance.WaitingTasks.Count!=0)
					&&(sysRunningTasks.Count<ConfigurationManagement.Instance.ThreadPoolSize))
				{
					// load tasks until we get the maximum number of threads running
					while(!sysStopSignal && ScheduleManagement.Instance.WaitingTasks.Count!=0 && sysRunningTasks.Count<ConfigurationManagement.Instance.ThreadPoolSize)
					{
						// look up next task in plan
						TaskContext context=ScheduleManagement.Instance.WaitingTasks.Values[0];

						// get planned time
						DateTime plannedOn=context.PlannedOn;

						// compare
						if(plannedOn.CompareTo(DateTime.Now)==-1)
						{
							// yep, run it!!
							ScheduleManagement.Instance.WaitingTasks.RemoveAt(0);

							// load task
							context.LoadTask();

							// prepare interthread communication
							if(context.Task!=null)
							{
								// events are very nice to notify things from one thread to another
								context.Task.OnStart+=new StartEventHandler(this.Task_OnStart);
								// These handlers run on each task's own thread, which is why
								// changes to sysRunningTasks take the lock.
								context.Task.OnStop+=new StopEventHandler(this.Task_OnStop);
								context.Task.OnNotify+=new NotifyEventHandler(this.Task_OnNotify);

								// register running thread
								lock(this)
								{
									// The context key must be unique; adding a key already in the
									// list throws ArgumentException.
									sysRunningTasks.Add(context.Key,context);
								}

								// dispatch thread
								context.Task.Start(context);
							}
						}
						else
						{
							// no tasks planned for now, sleep
							Thread.Sleep(TimeSpan.FromSeconds(ConfigurationManagement.Instance.SleepTime));
						}
					}
				}

				// sleep
				Thread.Sleep(TimeSpan.FromSeconds(ConfigurationManagement.Instance.SleepTime));
			}

			// preprare shutdown plan:
			// call stop for each task to wait
			lock(this)
			{
				// The same lock as every other access, so a task that ends now is not removed
				// while the list is walked.
				foreach(TaskContext context in sysRunningTasks.Values)
				{
					if(context!=null)
						context.Task.Stop();
				}
			}


			// now go on with other, unrelated, tasks
			while(ScheduleManagement.Instance.WaitingTasksOnShutdown.Count!=0)
			{
				// Tasks queued for shutdown start after the running tasks have been told to stop,
				// so they run while the service ends.
				TaskContext context=ScheduleManagement.Instance.WaitingTasksOnShutdown.Dequeue();

				// dispatch task
				context.LoadTask();

				// a task that failed to load is already logged; the next one goes on
				if(context.Task==null)
					continue;

				// prepare interthread communication
				context.Task.OnStart+=new StartEventHandler(this.Task_OnStart);
				context.Task.OnStop+=new StopEventHandler(this.Task_OnStop);
				context.Task.OnNotify+=new NotifyEventHandler(this.Task_OnNotify);

				// register running thread
				lock(this)
				{
					sysRunningTasks.Add(context.Key,context);
				}

				// dispatch thread
				context.Task.Start(context);
			}

			// shedule shutdown plan
			ScheduleManagement.Instance.ResetPlanning();

			// clear task result
			sysRunningTasks.Clear();
		}

		/// <summary>
		/// Kills a specific Task, knowing its key
		/// </summary>
		/// <param name="key">The Task Key</param>
		public void KillTask(string key)
		{
			// A key that is not in the list is ignored.
			lock(this)
			{
				if(sysRunningTasks.ContainsKey(key))
				{
					sysRunningTasks[key].Task.Stop();
				}
			}
		}

		private void Task_OnNotify(object sender, NotifyEventArgs e)
		{
			TaskContext context=((TaskBase)sender).Context;

			// log
			LogManagement.Instance.AddEntry(
				context,
				e.Severity,
				e.Message,
				null);

			if(OnNotify!=null)
			{
				OnNotify(sender,e);
			}
		}

		/// <summary>
		/// A task with NextTaskId set is chained: a new context built from the finished one is
		/// planned before this one is removed.
		/// </summary>
		private void Task_OnStop(object sender, StopEventArgs e)
		{
			// OK, let's keep this scope safe. Because we'll be dealing with threads

			// get Task in question
			if(((TaskBase)sender).Context.NextTaskId!=0)
			{
				// build a task context
				TaskContext context=new TaskContext(((TaskBase)sender).Context);

				// bookmark next task from last task execution result
				ScheduleManagement.Instance.PlanTask(context);

				// log
				LogManagement.Instance.AddEntry(
					((TaskBase)sender).Context,
					SeverityLevels.Info,
					string.Format("Chaining with new task (Key: {0})",context.Key),
					null);
			}

			// remove thread
			if(!sysStopSignal)
			{
                // During shutdown the entry stays in the list; DoTask clears the whole list once
                // it ends.
                lock (this)
                {
                    // remove task from list
                    sysRunningTasks.Remove(((TaskBase)sender).Context.Key);
                }
			}

			// log task information
			LogManagement.Instance.SendTaskReport(((TaskBase)sender).Context);

			if(OnNotify!=null)
			{
				OnNotify(sender,new NotifyEventArgs(SeverityLevels.Info,string.Format("Task {0} finished",sender)));
			}
		}

		private void Task_OnStart(object sender, StartEventArgs e)
		{
			// notify startup
			LogManagement.Instance.AddEntry(
				((TaskBase)sender).Context,
				SeverityLevels.Verbose,
				string.Format("Task #{0} started",((TaskBase)sender).Context.Key),
				null);

            if (OnNotify != null)
            {
                OnNotify(sender, new NotifyEventArgs(SeverityLevels.Info, string.Format("Task {0} started", sender)));
            }
		}
		#endregion
		#region private fields
        /// <summary>
        /// Main service thread
        /// </summary>
        private Thread sysThread;

        /// <summary>
        /// Main service status
        /// </summary>
        private ServiceStatuses sysStatus;

        /// <summary>
        /// Signal for service stop
        /// </summary>
        private bool sysStopSignal;

        /// <summary>
        /// A list of all tasks currently executing by this service
        /// </summary>
        private SortedList<string, TaskContext> sysRunningTasks;
		#endregion
	}
	#endregion
}
