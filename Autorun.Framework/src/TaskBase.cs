using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Specialized;
using Autorun.Properties;


namespace Autorun
{
	// ********************************************************************
	// Classe de base a heriter par des taches plug-in
	// ********************************************************************

	public abstract class TaskBase
	{
		// protege l'heritier qui ne peut pas utiliser le constructeur "New"
		protected TaskBase()
		{
			// The thread is only created here and is started by Start.
			sysThread = new System.Threading.Thread(new System.Threading.ThreadStart(DoTask)); 
			_parameters = new StringDictionary();
			// This runs before the derived constructor body, so fields set in that body are still
			// unset. _parameters must already exist here.
			InitializeParameterList();
			sysStatus = TaskStatuses.NotStarted;
			sysStopSignal = false;
			_context = null;
		}
		
		// variable privee pour cree et monitorer le thread de la tache
		private System.Threading.Thread sysThread;
		
		// statut courant de la tache
		private TaskStatuses sysStatus;
		
		// boolean qui indique que la tache doit stopper
		private bool sysStopSignal;
		
		// Parametres de configuration de la tache passee par le serveur
		private TaskContext _context;
		// Dictionnaire des parametres associees a la tache fournie par l'heritier
		private StringDictionary _parameters;
		
		// Code de terminaison pour le traitement de la tache fourni par l'heritier
		private int _exitCode;
		
		// Fonction que doit implementer l'heritier. Elle sera appelee avant le traitement
		protected abstract void PreProcess();
		// Fonction que doit implementer l'heritier. Elle sera appelee pendant le traitement
		protected abstract void Process();
		// Fonction que doit implementer l'heritier. Elle sera appelee apres le traitement
		protected abstract void PostProcess();
		// Fonction que doit implementer l'heritier. Elle sera appelee a la creation pour initialiser la liste des parametres
		protected abstract void InitializeParameterList();


		// evenement start
		internal event StartEventHandler OnStart;
		// evenement stop
		internal event StopEventHandler OnStop;
		// evenement notify
		internal event NotifyEventHandler OnNotify;
		



		// **********************************************************************************
		// Dictionnaire des configurations publiques que l'heritier pourra afficher et editer
		// **********************************************************************************
		public StringDictionary Parameters
		{
			get
			{
				return(_parameters);
			}
		}

		// ***********************************************************
		// Code de terminaison qui peut etre affecte par l'heritier
		// ***********************************************************
		protected int ExitCode
		{
			get
			{
				return(_exitCode);
			}
			set
			{
				_exitCode = value;
			}
		}

		// ************************************
		// Accesseur en lecture au context
		// ************************************
		protected internal TaskContext Context
		{
			get
			{
				return(_context);
			}
		}

		// ******************************
		// Accesseur en lecture au statut
		// ******************************
		internal TaskStatuses Status
		{
			get
			{
				return(sysStatus);
			}
		}
		



		// ************
		// Demarrage
		// ************
		internal void Start(TaskContext context)
		{
			// signale une exception si le context passe par le serveur est null reference
			if (context == null)
			{
				throw new Exception("No context was passed to the task");
			}

			// si le thread n'existe pas, cree une exception
			if (this.sysThread == null)
			{
				throw new Exception(string.Format("No thread created for the task {0}", this.ToString()));
			}

			// controle que la tache n'est pas deja demarree
			switch (this.sysStatus)
			{
				// Only a task that is idle may start again.
				case TaskStatuses.NotStarted:
				case TaskStatuses.Finished:
				case TaskStatuses.Cancelled:
				case TaskStatuses.Stopped:
					break;
				case TaskStatuses.PreProcess:
				case TaskStatuses.Process:
				case TaskStatuses.PostProcess:
					throw new Exception(string.Format("The thread {0} is already running (Current status: {1}", this.sysThread.Name, this.sysStatus.ToString()));
				default:
					throw new Exception(string.Format("The thread {0} has an unmanaged status: {1}", this.sysThread.Name, this.sysStatus.ToString()));
			}

			// enregistre les proprietes de context associees a la tache
			this._context = context;
			this._context.SetStartInformation();            

			// prepare le dictionnaire des parametres et la liste de transmission
			if (this._context.Parameters != null)
			{
				foreach (System.Collections.DictionaryEntry myEntry in this._context.Parameters)
				{
					// Seulement les parametres existants au dictionnaire peuvent ecrases ceux deja presents
					if (this._parameters.ContainsKey(myEntry.Key.ToString()))
					{
						// StringDictionary keys are case-insensitive. Keys that the subclass did
						// not declare are ignored.
						this._parameters[myEntry.Key.ToString()] = myEntry.Value.ToString();
					}
				}
			}
			
			// demarre la l'execution de la tache
			this.sysStopSignal = false;
			
			// un thread termine ne redemarre pas: une nouvelle execution prend un nouveau thread
			if (this.sysStatus != TaskStatuses.NotStarted)
			{
				// A Thread object can be started only once.
				this.sysThread = new System.Threading.Thread(new System.Threading.ThreadStart(DoTask));
			}
			this.sysThread.Start();
		}



		// ********
		// Arret
		// ********
		internal void Stop()
		{
			// signale que la tache doit stopper
			this.sysStopSignal = true;

			// attend un delai de stop avant de killer
			this.sysThread.Join(1000);
			// The stop flag is only checked between phases, so a phase that runs past the
			// one-second wait is aborted instead. The exit code int.MinValue marks a stop from the
			// server.
			if (this.sysStatus == TaskStatuses.PreProcess || this.sysStatus == TaskStatuses.Process || 
				this.sysStatus == TaskStatuses.PostProcess )
			{
				this.sysThread.Abort();
				this.sysStatus = TaskStatuses.Stopped;
				
				_context.SetStopInformation(int.MinValue, new Exception("Task stopped after a stop signal has been sent from the server"));
				
				if (OnStop != null)
				{
					OnStop(this, new StopEventArgs(_context.ExitCode, _context.Error));
				}
			}
		}

		// ******************************
		// Execution de la tache planifiee
		// ******************************
		private void DoTask()
		{
			// DoTask reads _context, so Start must set it before the thread runs.
			this.sysThread.Name = string.Format("{0} - {1}", _context.Key, this.ToString());    

			if (this.sysStatus == TaskStatuses.PreProcess || this.sysStatus == TaskStatuses.Process || 
				this.sysStatus == TaskStatuses.PostProcess )
			{
				throw new Exception(string.Format("The thread {0} cannot start since it is already started (Status: {1})", sysThread.Name, sysStatus.ToString()));
			}
			// OnStart, the three phases and OnStop are all raised on the task thread, not on the
			// caller's.
			this.sysStatus = TaskStatuses.NotStarted;

			// appelle l'evenement start
			if (OnStart != null)    // les parametres transmis par le serveur a la tache ne sont pas utilises
			{
				OnStart(this, new StartEventArgs());
			}

			try
			{
				// appelle la fonction preprocess
				this.sysStatus = TaskStatuses.PreProcess;
				this.PreProcess();

				// appelle la fonction process
				if (this.sysStopSignal == false)
				{
					this.sysStatus = TaskStatuses.Process;
					this.Process();
				}

				// appelle la fonction postprocess
				if (this.sysStopSignal == false)
				{
					this.sysStatus = TaskStatuses.PostProcess;
					this.PostProcess();
				}
				this.sysStatus = TaskStatuses.Finished;
			}
			catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException))
			{
				// l'arret force par Stop a deja change le status et appele l'evenement stop
				// change le status
				this.sysStatus = TaskStatuses.Cancelled;

				// An exception in any phase reports int.MinValue together with the exception, and
				// the subclass ExitCode is ignored.
				_context.SetStopInformation(int.MinValue, ex);

				// appelle l'evenement stop
				if (OnStop != null)
				{
					OnStop(this, new StopEventArgs(_context.ExitCode, _context.Error));
				}
			}

			// appelle l'evenement stop
			if (this.sysStatus == TaskStatuses.Finished)
			{
				// Only a normal end reports the subclass ExitCode, with no error.
				_context.SetStopInformation(this.ExitCode, null);
				
				if (OnStop != null)
				{
					OnStop(this, new StopEventArgs(_context.ExitCode, _context.Error));
				}
			}
		}



		// *************************************
		// Notification d'un message au serveur
		// *************************************
		protected internal void Notify(SeverityLevels severity, string message)
		{
			// The handler runs synchronously on the calling thread.
			if (this.OnNotify != null)
			{
				OnNotify(this, new NotifyEventArgs(severity, message));
			} 
		}




		// ***************************************************************
		// Initialisation du chainage de la tache par rapport a son nom
		// ***************************************************************
		protected internal void ChainTask(string assemblyName, string className)
		{
			// appelle la fonction generique
			ChainTask(null, assemblyName, className, null);
		}
		protected internal void ChainTask(string assemblyName, string className, StringDictionary chainedParameters)
		{
			// appelle la fonction generique
			ChainTask(null, assemblyName, className, chainedParameters);
		}
		protected internal void ChainTask(string assemblyPath, string assemblyName, string className)
		{
			// appelle la fonction generique
			ChainTask(assemblyPath, assemblyName, className, null);
		}
		/// <summary>
		/// Exactly one tblTask row must match. A null or empty path leaves out the path filter. The
		/// next task id and its parameters are stored on the context.
		/// </summary>
		protected internal void ChainTask(string assemblyPath, string assemblyName, string className, StringDictionary chainedParameters)
		{
			// prepare la sql query
			string strSql = string.Format("SELECT * FROM tblTask WHERE tskAssembly={0} AND tskClass={1} {2}",
				SqlConvert.SqlString(assemblyName), SqlConvert.SqlString(className), 
				(assemblyPath != null && assemblyPath.Length > 0) ? string.Format(" AND tskPath={0}", SqlConvert.SqlString(assemblyPath)): null);

			// execute la query
			DataTable table = this.ExecuteDataTable(strSql);

			// controle le resultat
			switch (table.Rows.Count)
			{
				case 0:
					throw new Exception(string.Format("Task not found (filename: \"{0}\", assembly name: \"{1}\", class name: \"{2}\")", 
						assemblyPath, assemblyName, className));
				case 1:
					_context.NextTaskId = (int) table.Rows[0]["tskId"];
					this._context.ChainedParameters = chainedParameters;
					break;
				default:
					throw new Exception(string.Format("Several tasks have been found (filename: \"{0}\", assembly name: \"{1}\", class name: \"{2}\")", 
						assemblyPath, assemblyName, className));
			}
		}


		// *************
		// SQL fonction
		// *************
		private void ExecuteNonQuery(string query)
		{
			SqlConnection cn = new SqlConnection(Settings.Default.ConnectionString);
            
			try
			{
				cn.Open();
				SqlCommand cm = cn.CreateCommand();
				cm.CommandText = query;
				cm.ExecuteNonQuery();
				cm.Connection = null;
				cm = null;
			}
			finally
			{
				// The connection is closed even when the query fails.
				cn.Close();
			}
		}
		private object ExecuteScalar(string query)
		{
			object res = null;
			SqlConnection cn = new SqlConnection(Settings.Default.ConnectionString);
            
			try
			{
				cn.Open();
				SqlCommand cm = cn.CreateCommand();
				cm.CommandText = query;
				res = cm.ExecuteScalar();
				cm.Connection = null;
				cm = null;
			}
			finally
			{
				cn.Close();
			}
			return(res);
		}
		private DataTable ExecuteDataTable(string query)
		{
			// The adapter opens and closes the connection itself. Only the first result set is
			// kept, and null is returned when there is none.
			SqlDataAdapter da = new SqlDataAdapter(query, Settings.Default.ConnectionString);
			DataSet ds = new DataSet();
			da.Fill(ds);
			if (ds.Tables.Count == 0)
			{
				return(null);
			}
			return(ds.Tables[0]);
		} 


	}
}
