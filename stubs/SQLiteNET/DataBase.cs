// Stand-in for the SQLiteNET wrapper library, which cannot be had here: the members the
// program calls, handing the work to Mono.Data.Sqlite.
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace SQLiteNET
{
	/// <summary>SQLite primary result codes.</summary>
	public class SQLiteErrorCode
	{
		public const int Ok = 0, Error = 1, Internal = 2, Perm = 3, Abort = 4, Busy = 5, Locked = 6, NoMem = 7,
			ReadOnly = 8, Interrupt = 9, IOErr = 10, Corrupt = 11, NotFound = 12, Full = 13, CantOpen = 14,
			Protocol = 15, Empty = 16, Schema = 17, TooBig = 18, Constraint = 19, Mismatch = 20, Misuse = 21,
			NoLFS = 22, Auth = 23, Format = 24, Range = 25, NotADB = 26, Row = 100, Done = 101;
	}

	public class SQLiteException : Exception
	{
		private int errorCode;

		public SQLiteException(int errorCode, string message, Exception inner) : base(message, inner)
		{
			this.errorCode = errorCode;
		}

		public int ErrorCode
		{
			get { return errorCode; }
		}
	}

	/// <summary>One open SQLite file. Execute fills DataTable with string cells (NULL as DBNull).</summary>
	public class DataBase
	{
		private SqliteConnection connection;
		private DataTable dataTable = new DataTable();

		public DataBase(string fileName)
		{
			if (fileName == null || fileName.Length == 0)
				throw new SQLiteException(SQLiteErrorCode.CantOpen, "No database file name", null);
			try
			{
				SqliteConnectionStringBuilder csb = new SqliteConnectionStringBuilder();
				csb.DataSource = fileName;
				csb.Version = 3;
				connection = new SqliteConnection(csb.ConnectionString + ";Journal Mode=Default;Synchronous=Full");
				connection.Open();
			}
			catch (SqliteException e)
			{
				throw Wrap(e);
			}
		}

		public DataTable DataTable
		{
			get { return dataTable; }
		}

		/// <summary>Runs a query into DataTable; returns the row count. The two ints are the busy wait (ms, tries).</summary>
		public int Execute(string sql, int waitMs, int tries)
		{
			DataTable table = new DataTable();
			try
			{
				using (SqliteCommand cmd = NewCommand(sql, waitMs, tries))
				using (SqliteDataReader reader = cmd.ExecuteReader())
				{
					for (int i = 0; i < reader.FieldCount; i++)
					{
						string name = reader.GetName(i);
						while (table.Columns.Contains(name))
							name += "_";
						table.Columns.Add(name, typeof(string));
					}
					while (reader.Read())
					{
						object[] cells = new object[reader.FieldCount];
						for (int i = 0; i < cells.Length; i++)
							cells[i] = reader.IsDBNull(i) ? (object)DBNull.Value
								: Convert.ToString(reader.GetValue(i), System.Globalization.CultureInfo.InvariantCulture);
						table.Rows.Add(cells);
					}
				}
			}
			catch (SqliteException e)
			{
				throw Wrap(e);
			}
			dataTable = table;
			return table.Rows.Count;
		}

		/// <summary>Runs a statement; returns the new row id after an INSERT, else the changed-row count.</summary>
		public int ExecuteNonQuery(string sql, int waitMs, int tries)
		{
			try
			{
				using (SqliteCommand cmd = NewCommand(sql, waitMs, tries))
				{
					int changes = cmd.ExecuteNonQuery();
					if (!sql.TrimStart().StartsWith("insert", StringComparison.OrdinalIgnoreCase))
						return changes;
					cmd.CommandText = "select last_insert_rowid()";
					return Convert.ToInt32(cmd.ExecuteScalar());
				}
			}
			catch (SqliteException e)
			{
				throw Wrap(e);
			}
		}

		public void Close()
		{
			if (connection == null)
				return;
			connection.Close();
			connection.Dispose();
			connection = null;
		}

		private SqliteCommand NewCommand(string sql, int waitMs, int tries)
		{
			SqliteCommand cmd = connection.CreateCommand();
			cmd.CommandText = sql;
			cmd.CommandTimeout = Math.Max(1, waitMs * tries / 1000);
			return cmd;
		}

		private static SQLiteException Wrap(SqliteException e)
		{
			return new SQLiteException((int)e.ErrorCode & 0xff, e.Message, e);
		}
	}
}
