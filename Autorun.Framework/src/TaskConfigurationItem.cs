/*
 * Represents one task row of tblTask together with its key/value parameters in tblConfig, and can
 * be handed to remote callers by reference. An item is built from an existing row, looked up by
 * id, or looked up by caption, path, assembly and class; an unmatched lookup by those four values
 * yields an unsaved item with Id 0. Update then inserts or renames the task row and rewrites its
 * tblConfig rows to match Parameters, which is loaded lazily through ScheduleManagement. Each SQL
 * helper opens and closes its own connection, so the statements run one by one without a shared
 * transaction.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;

using Autorun.Properties;

namespace Autorun
{
    [Serializable()]
    public class TaskConfigurationItem :MarshalByRefObject
    {
        // ***********************************************************
        // Constructeur a partir d'une ligne de la table des taches
        // ***********************************************************
        internal TaskConfigurationItem(System.Data.DataRow row) 
        {
            // Only this constructor sets IsUsed, which is true when tskUsage is positive; the
            // other constructors leave it false.
            _tskId = (int) row["tskId"];
            Caption = row["tskCaption"].ToString();
            Path = row["tskPath"].ToString();
            AssemblyName = row["tskAssembly"].ToString();
            ClassName = row["tskClass"].ToString();
            IsUsed = ((int) row["tskUsage"] > 0);
        }
        /// <summary>
        /// When no row has this id, the fields keep their defaults: Id 0 and null strings.
        /// </summary>
        internal TaskConfigurationItem(int taskId) 
        {
            // controle l'existence du task
            string strSQL = string.Format("SELECT * FROM tblTask WHERE tskId={0}", taskId);
			DataTable dt = this.ExecuteDataTable(strSQL);
			if (dt.Rows.Count != 0)
			{
				_tskId = (int) dt.Rows[0]["tskId"];
				Caption = dt.Rows[0]["tskCaption"].ToString();
				Path = dt.Rows[0]["tskPath"].ToString();
				AssemblyName = dt.Rows[0]["tskAssembly"].ToString();
				ClassName = dt.Rows[0]["tskClass"].ToString();
			}
        }
        /// <summary>
        /// Uses the Op forms so that a null or empty argument matches a NULL column with IS NULL
        /// instead of =''. If no row matches, the item keeps the arguments with Id 0, so a later
        /// Update inserts it.
        /// </summary>
        internal TaskConfigurationItem(string taskCaption, string assemblyName, string assemblyPath, string className) 
        {
            // controle l'existence du task
			string strSQL = string.Format("SELECT * FROM tblTask WHERE tskPath{0} AND tskAssembly{1} AND tskClass{2} AND tskCaption{3}",
				SqlConvert.SqlStringOp(assemblyPath), SqlConvert.SqlStringOp(assemblyName), SqlConvert.SqlStringOp(className), 
				SqlConvert.SqlStringOp(taskCaption));

            DataTable dt = this.ExecuteDataTable(strSQL);
            if (dt.Rows.Count != 0)
            {
                _tskId = (int) dt.Rows[0]["tskId"];
                Caption = dt.Rows[0]["tskCaption"].ToString();
                Path = dt.Rows[0]["tskPath"].ToString();
                AssemblyName = dt.Rows[0]["tskAssembly"].ToString();
                ClassName = dt.Rows[0]["tskClass"].ToString();
            }
            else
            {
                this._tskId = 0;
				Caption = taskCaption;
                Path = assemblyPath;
                AssemblyName = assemblyName;
                ClassName = className;
            }
        }






        // *****************************************
        // MAJ de la base de données
        // *****************************************
        public void Update(StringDictionary parameters) 
        {
            string sql;
            
			// Dans le cas ajout, cree la ligne de tache dans la base
            if (Id == 0)
            {
                // The INSERT produces no result set, so ExecuteScalar reads the first cell of the
                // following SELECT. @@IDENTITY repeats on every row of tblTask, and the first of
                // these gives the new tskId.
                sql = string.Format("INSERT INTO tblTask(tskCaption,tskPath,tskAssembly,tskClass) VALUES ({0},{1},{2},{3});SELECT @@IDENTITY FROM tblTask", 
					SqlConvert.SqlString(Caption), SqlConvert.SqlString(Path), SqlConvert.SqlString(AssemblyName), SqlConvert.SqlString(ClassName));

				// execute la sql query
				_tskId = int.Parse(this.ExecuteScalar(sql).ToString());
            }
            else
			{
				// Met a jour les informations de la tache
				sql = string.Format("UPDATE tblTask SET tskCaption={0} WHERE tskId={1}", 
					SqlConvert.SqlString(Caption), Id);

				// Only the caption is written for an existing task, since path, assembly and class
				// are readonly after construction.
				this.ExecuteNonQuery(sql);
			}

            // transfere les parametres posssibles et controle qu'ils soient gerer par l'heritier
            if (parameters != null)
            {
                // Reading Parameters here loads the stored set for the current Id, which is set by
                // now even for a new task. Passed keys that are not in that set are ignored, so
                // callers can only change known parameters.
                foreach (System.Collections.DictionaryEntry parameter in parameters)
                {
                    // controle que le parametre est present dans le dictionaire des parametres de l'heritier
                    if (this.Parameters.ContainsKey(parameter.Key.ToString()))
                    {
                        this._parameters[parameter.Key.ToString()] = parameter.Value.ToString();
                    }
                }
            }

            // marque les lignes de configuration comme "sale"
            sql = string.Format("UPDATE tblConfig SET cfgDirty=1 WHERE fktskId={0}", this._tskId);
            // tblConfig is synced in three ordered steps: mark all of the task's rows dirty,
            // update existing keys with cfgDirty=0 or insert missing ones, then delete rows still
            // marked. With stored keys A and B and Parameters holding A and C, A is updated, C is
            // inserted and B is deleted.
            this.ExecuteNonQuery(sql);

            // met a jour les parametres de configuration
            foreach (System.Collections.DictionaryEntry parameter in Parameters)
            {
                sql = string.Format("SELECT COUNT(*) FROM tblConfig WHERE fktskId={0} AND cfgKey={1}", _tskId, SqlConvert.SqlString(parameter.Key));
                // COUNT(*) returns an int, and the result chooses between INSERT and UPDATE.
                int nb = (int) this.ExecuteScalar(sql);
                if (nb == 0)
                {
                    sql = string.Format("INSERT INTO tblConfig(fktskId, cfgKey, cfgValue) VALUES ({0}, {1}, {2})", _tskId, SqlConvert.SqlString(parameter.Key), SqlConvert.SqlString(parameter.Value));
                }
                else
                {
                    sql = string.Format("UPDATE tblConfig SET cfgValue={2}, cfgDirty=0 WHERE fktskId={0} AND cfgKey={1}", _tskId, SqlConvert.SqlString(parameter.Key), SqlConvert.SqlString(parameter.Value));
                }
                this.ExecuteNonQuery(sql);
            }

            // supprime les paramettres en plus
            sql = string.Format("DELETE FROM tblConfig WHERE fktskId={0} AND cfgDirty=1", this._tskId);
            // This must run after the loop, because only rows the loop did not update still carry
            // cfgDirty=1.
            this.ExecuteNonQuery(sql);
        }






        // ******************
        // Acces aux proprietes
        // ******************
        private int _tskId;

        public int Id
        {
            get
            {
                return(_tskId);
            }
        }

        /// <summary>
        /// Caption is the only public field that Update writes back for an existing task.
        /// </summary>
        public string Caption;

        public readonly string Path;
        public readonly string AssemblyName;
        public readonly string ClassName;

        public readonly bool IsUsed;

        private StringDictionary _parameters; 
        /// <summary>
        /// Loaded on first read from ScheduleManagement for the Id at that moment and then cached,
        /// so a later change of Id does not reload it.
        /// </summary>
        public StringDictionary Parameters
        {
            get
            {
                // construit l'ensemble des parametres si ce n'est pas deja le cas
                if (this._parameters == null)
                {
                    this._parameters = ScheduleManagement.Instance.GetTaskParameters(_tskId);
                }
                return(this._parameters);
            }
        }

        /// <summary>
        /// Opens a new connection on each call and closes it in finally, even when the command
        /// throws.
        /// </summary>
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
		/// <summary>
		/// Fill opens and closes the connection itself. The method returns the first result table,
		/// or null when the query yields none.
		/// </summary>
		private DataTable ExecuteDataTable(string query)
		{
			SqlDataAdapter da = new SqlDataAdapter(query, Settings.Default.ConnectionString);
			DataSet ds = new DataSet();
			da.Fill(ds);
			if (ds.Tables.Count == 0)
			{
				return(null);
			}
			return(ds.Tables[0]);
		}
		/// <summary>
		/// Returns every result set of the query rather than only the first.
		/// </summary>
		private DataSet ExecuteDataSet(string query)
		{
			SqlDataAdapter da = new SqlDataAdapter(query, Settings.Default.ConnectionString);
			DataSet ds = new DataSet();
			da.Fill(ds);
			return(ds);
		}
    }
}
