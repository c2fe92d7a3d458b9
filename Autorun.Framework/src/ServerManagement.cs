using System;
using System.Data.SqlClient;
using Autorun.Properties;


namespace Autorun
{
	// **********************************************************************
	// Classe conteneur du serveur d'action
	// Cette classe est appelee par les clients distants via un objet imprime
	// **********************************************************************

	[Serializable()]
	public sealed class ServerManagement:MarshalByRefObject  
	{

		// Constructeur provoque par le client distant
		public ServerManagement() 
		{ 
		}

		// Renvoie une instance du systeme
		public static ServerManagement Instance
		{
			// All clients share the one static instance.
			get
			{
				return(_instance);
			}
		}

		// instance unique de la classe
		private static ServerManagement _instance = new ServerManagement();

		// acces a la gestion des configurations
		public ConfigurationManagement Configuration
		{
			// Each accessor returns the other manager's own Instance and keeps no reference to it.
			get
			{
				return(ConfigurationManagement.Instance);
			}
		}

		// acces a la gestion des a l'entree sortie
		public IOAccessManagement FileAccess
		{
			get
			{
				return(IOAccessManagement.Instance);
			}
		}

		// acces a la gestion des informations generales
		public Information Information
		{
			get
			{
				// Qualified with the namespace because the property has the same name as the
				// Information type.
				return(Autorun.Information.Instance);
			}
		}

		// acces a la gestion des services
		public ServiceManagement Service
		{
			get
			{
				return(ServiceManagement.Instance);
			}
		}

		// acces a la gestion du scheduleur
		public ScheduleManagement Scheduler
		{
			get
			{
				return(ScheduleManagement.Instance);
			}
		}

		// acces a la gestion du monitoring
		public MonitorManagement Monitor
		{
			get
			{
				return(MonitorManagement.Instance);
			}
		}

		// acces a la gestion du logging
		public LogManagement Log
		{
			get
			{
				return(LogManagement.Instance);
			}
		}
	}
}
