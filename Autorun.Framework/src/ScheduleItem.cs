/*
 * Holds one tblSchedule row in memory and writes changes back to the database. An instance is
 * filled either from a DataRow that was already read or by querying tblSchedule by id. Both paths
 * turn a NULL finish date or time into DateTime.MaxValue and a NULL repeat interval into
 * TimeSpan.Zero. The properties read and change the fields, and Update writes every field except
 * the caption back to the row with the same schId. Each database helper opens its own connection
 * from the configured connection string, so no connection is held between calls.
 */
using Autorun.Properties;
using System;
using System.Data;
using System.Data.SqlClient;
using Autorun;
using AutoRun;

namespace Autorun
{
    [Serializable]
    public class ScheduleItem : MarshalByRefObject
    {
        /// <summary>
        /// Row key of the schedule. It is set only when the item is loaded and has no setter, so
        /// Update always targets the row that was read.
        /// </summary>
        int schId;

        int fktskId;

        ScheduleTypes schType;

        DateTime schStartDateTime;
        DateTime schFinishDate;
        DateTime schFinishTime;
        /// <summary>
        /// Stored in the database as a tick count read as a long; for example, 15 minutes is
        /// 9,000,000,000 ticks.
        /// </summary>
        TimeSpan schRepeatEvery;

        ScheduleWeekDays schRunOnWeekDays;
        ScheduleMonths schRunOnMonths;

        int schRunOnDays;
        ScheduleRunOnDayOccurences schRunOnDayOccurence;

        string tskCaption;

        /// <summary>
        /// The unboxing casts must match the stored types exactly. schType, schRunOnWeekDays and
        /// schRunOnDayOccurence must hold a byte, and schRunOnMonths must hold a short, or the cast
        /// throws InvalidCastException.
        /// </summary>
        public ScheduleItem(DataRow row)
        {
            schId = (int)row["schId"];
            fktskId = (int)row["fktskId"];
            schType = (ScheduleTypes)(byte)row["schType"];
            schStartDateTime = (DateTime)row["schStartDateTime"];
            // A NULL finish date or time becomes DateTime.MaxValue, so a missing limit compares
            // later than any real moment.
            schFinishDate = (DBNull.Value.Equals(row["schFinishDate"])) ? DateTime.MaxValue : (DateTime)row["schFinishDate"];
            schFinishTime  = (DBNull.Value.Equals(row["schFinishTime"])) ? DateTime.MaxValue : (DateTime)row["schFinishTime"];
            schRepeatEvery  = (DBNull.Value.Equals(row["schRepeatEvery"])) ? TimeSpan.Zero : new TimeSpan((long)row["schRepeatEvery"]);
            schRunOnWeekDays = (ScheduleWeekDays)(byte)row["schRunOnWeekDays"];
            schRunOnMonths = (ScheduleMonths)(short)row["schRunOnMonths"];
            schRunOnDays = (int)row["schRunOnDays"];
            schRunOnDayOccurence = (ScheduleRunOnDayOccurences)(byte)row["schRunOnDayOccurence"];

            // The row must include a tskCaption column, or the DataRow indexer throws.
            tskCaption = row["tskCaption"].ToString();
        }

        /// <summary>
        /// Loads the schedule with the given id. If no row matches, every field keeps its default
        /// value and no exception is raised. Caption is not set on this path.
        /// </summary>
        internal ScheduleItem(int scheduleId)
        {
            string query = string.Format(
                "SELECT * FROM tblSchedule WHERE schId={0}",
                scheduleId);

            DataTable data = ExecuteDataTable(query);

            if (data.Rows.Count != 0)
            {
                schId = (int)data.Rows[0]["schId"];
                fktskId = (int)data.Rows[0]["fktskId"];
                schType = (ScheduleTypes)(byte)data.Rows[0]["schType"];
                schStartDateTime = (DateTime)data.Rows[0]["schStartDateTime"];
                schFinishDate = (DBNull.Value.Equals(data.Rows[0]["schFinishDate"])) ? DateTime.MaxValue : (DateTime)data.Rows[0]["schFinishDate"];
                schFinishTime = (DBNull.Value.Equals(data.Rows[0]["schFinishTime"])) ? DateTime.MaxValue : (DateTime)data.Rows[0]["schFinishTime"];
                schRepeatEvery = (DBNull.Value.Equals(data.Rows[0]["schRepeatEvery"])) ? TimeSpan.Zero : new TimeSpan((long)data.Rows[0]["schRepeatEvery"]);
                schRunOnWeekDays = (ScheduleWeekDays)(byte)data.Rows[0]["schRunOnWeekDays"];
                schRunOnMonths = (ScheduleMonths)(short)data.Rows[0]["schRunOnMonths"];
                schRunOnDays = (int)data.Rows[0]["schRunOnDays"];
                schRunOnDayOccurence = (ScheduleRunOnDayOccurences)(byte)data.Rows[0]["schRunOnDayOccurence"];
            }
        }

        public string Caption { get { return tskCaption; } }

        public int Id { get { return schId; } }

        public int TaskId { get { return fktskId; } set { fktskId=value; } }

        public ScheduleTypes Types { get { return schType; } set { schType = value; } }

        public DateTime StartDateTime { get { return schStartDateTime; } set { schStartDateTime = value; } }
        /// <summary>
        /// The setter keeps only the date and sets the time to 23:59:59. A value at 08:30 on some
        /// day therefore becomes the last second of that day, so the whole day is covered.
        /// </summary>
        public DateTime FinishDate { get { return schFinishDate; } set { schFinishDate = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59); } }
        public DateTime FinishTime { get { return schFinishTime; } set { schFinishTime = value; } }

        public TimeSpan RepeatEvery { get { return schRepeatEvery; } set { schRepeatEvery = value; } }

        public ScheduleWeekDays RunOnWeekDays { get { return schRunOnWeekDays; } set { schRunOnWeekDays = value; } }
        public ScheduleMonths RunOnMonths { get { return schRunOnMonths; } set { schRunOnMonths = value; } }

        public int RunOnDays { get { return schRunOnDays; } set { schRunOnDays = value; } }
        public ScheduleRunOnDayOccurences RunOnDayOccurences { get { return schRunOnDayOccurence; } set { schRunOnDayOccurence = value; } }

        /// <summary>
        /// Builds the statement with string.Format. Enum fields are written as integers, the repeat
        /// interval as its tick count, and the three dates through SqlConvert.SqlDate.
        /// </summary>
        public void Update()
        {
            string query = string.Format(
                "UPDATE tblSchedule SET fktskId={0}, schType={1}, schStartDateTime={2}, schFinishDate={3}, schFinishTime={4}, schRepeatEvery={5}, schRunOnWeekDays={6}, schRunOnMonths={7}, schRunOnDays={8}, schRunOnDayOccurence={9} WHERE schId={10}",
                fktskId,
                (int)schType,
                SqlConvert.SqlDate(schStartDateTime),SqlConvert.SqlDate(schFinishDate),SqlConvert.SqlDate(schFinishTime),
                schRepeatEvery.Ticks,
                (int)schRunOnWeekDays,
                (int)schRunOnMonths,
                schRunOnDays,
                (int)schRunOnDayOccurence,
                schId);

            ExecuteNonQuery(query);
        }

        /// <summary>
        /// Opens a fresh connection for each call and closes it in finally, so the connection is
        /// released even when the command throws.
        /// </summary>
        private void ExecuteNonQuery(string query)
        {
            SqlConnection cnn = new SqlConnection(Settings.Default.ConnectionString);

            try
            {
                cnn.Open();

                SqlCommand cmd = cnn.CreateCommand();

                cmd.CommandText = query;
                cmd.ExecuteNonQuery();

                cmd.Connection = null;
                cmd = null;
            }
            finally
            {
                cnn.Close();
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the query returns no rows.
        /// </summary>
        private object ExecuteScalar(string query)
        {
            object o = null;

            SqlConnection cnn;
            SqlCommand cmd;

            cnn = new SqlConnection(Settings.Default.ConnectionString);

            try
            {
                cnn.Open();

                cmd = cnn.CreateCommand();

                cmd.CommandText = query;
                o = cmd.ExecuteScalar();

                cmd.Connection = null;
                cmd = null;
            }
            finally
            {
                cnn.Close();
            }

            return o;
        }

        /// <summary>
        /// SqlDataAdapter.Fill opens and closes its own connection. The first result table is
        /// returned, or null when the query yields no result set.
        /// </summary>
        private DataTable ExecuteDataTable(string query)
        {
            SqlDataAdapter cnn = new SqlDataAdapter(query, Settings.Default.ConnectionString);

            DataSet Data = new DataSet();

            cnn.Fill(Data);

            if (Data.Tables.Count == 0) { return null; }


            return (Data.Tables[0]);
        }

        /// <summary>
        /// Works like ExecuteDataTable but returns the whole DataSet with every result table it
        /// filled.
        /// </summary>
        private DataSet ExecuteDataSet(string query)
        {
            SqlDataAdapter cnn = new SqlDataAdapter(query, Settings.Default.ConnectionString);

            DataSet Data = new DataSet();

            cnn.Fill(Data);

            return (Data);
        }
    }
}
