/*
 * Wraps SQL Server access through System.Data.SqlClient for the DatabaseAPI operations: reading
 * tables, single values, schema data and database lists, and inserting, updating and deleting
 * rows. Most operations call Connect, which builds fresh command and adapter objects in the shared
 * SqlParams. They then point a command at the connection, run it and dispose everything through
 * Disconnect, so a connection normally lasts one call. Reads fill a DataSet or DataTable through
 * Select_command, and writes run Update_command with ExecuteNonQuery. Key values are often passed
 * as parameters, while table and column names, and the values in Update_row and Add_row, are
 * written into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Server.API
{
	public class SqlAPI : DatabaseAPI
	{
		/// <summary>
		/// Groups the ADO.NET objects one operation needs. Connect replaces all of them except
		/// reader on each call, and the two database-listing methods replace the connection, select
		/// command and adapter themselves.
		/// </summary>
		public class SqlParams
		{
			public SqlCommand Select_command;
			public SqlDataAdapter Data_adapter;
			public SqlCommand Update_command;
			public SqlConnection Connection;
			public SqlDataReader reader;
		}

		/// <summary>
		/// A single instance shared by every method of this object, so each operation works on the
		/// objects that the latest Connect or listing method put here.
		/// </summary>
		private SqlParams sql_params;

		public SqlAPI()
		{
			sql_params = new SqlParams();
		}

		/// <summary>
		/// Opens a connection to the configured catalog and reports whether it succeeded; timeout
		/// is the connection-open limit in seconds and is placed verbatim in the connection string.
		/// Because it also recreates both commands and the adapter, parameters added by an earlier
		/// call never carry over. Only Get_table checks the returned value; the other callers go on
		/// either way.
		/// </summary>
		public override bool Connect(string timeout = "3")
		{
			sql_params.Update_command = new SqlCommand();
			sql_params.Data_adapter = new SqlDataAdapter();
			sql_params.Select_command = new SqlCommand();
			sql_params.Connection = new SqlConnection();

			// Built from the base-class fields database_initial, database_password,
			// database_username and database_path; for example, timeout "3" ends the string with
			// "Connection Timeout = 3;".
			sql_params.Connection.ConnectionString =
				"Initial Catalog= " + database_initial + ";Password=" + database_password + ";User ID=" + database_username + ";Data Source=" + database_path + ";Connection Timeout = " + timeout + ";";
			try
			{
				sql_params.Connection.Open();
				return true;
			}
			catch (Exception ex)
			{
				Manager.Catch_exception(ex, "Connect", 59, "sql connection Failed, Timeout - " + timeout);
				return false;
			}
		}

		/// <summary>
		/// Closes and disposes the current connection; any exception, such as one from a connection
		/// that was never created, is reported rather than thrown.
		/// </summary>
		public override void Disconnect()
		{
			try
			{
				sql_params.Connection.Close();
				sql_params.Connection.Dispose();
			}
			catch (Exception ex)
			{
				Manager.Catch_exception(ex, "Disconnect", 77);
			}
		}

		/// <summary>
		/// Sets one column to cell_value in every row whose key columns equal the matching row_id
		/// entries, pairing column_id_name[i] with row_id[i]. Keys and the new value go in as
		/// parameters: a null value is written as DB NULL and a null key is compared as an empty
		/// string. Table and column names are placed into the text unchanged, so a name that needs
		/// brackets must arrive bracketed.
		/// </summary>
		public override void Update_cell_value(string table_name, string column_name, string cell_value, List<string> column_id_name, List<string> row_id)
		{
			Connect();
			sql_params.Update_command.Connection = sql_params.Connection;
			string where_clause = string.Empty;

			// Lists of different lengths cannot be paired, so the method disconnects and returns
			// without updating anything and without signalling it.
			if (column_id_name.Count == row_id.Count)
			{
				for (int i = 0; i < column_id_name.Count; i++)
				{
					// Each key gets its own numbered parameter so that no two values share a name;
					// keys id and ver give "[id] = @row_id0 AND [ver] = @row_id1 AND ".
					where_clause = where_clause + "[" + column_id_name[i] + "] = @row_id" + i + " AND ";
					sql_params.Update_command.Parameters.AddWithValue("@row_id" + i, row_id[i] ?? string.Empty);
				}
				// Cuts the trailing "AND " and keeps the space before it; at least one key pair is
				// needed, since an empty clause has no four characters to cut.
				where_clause = where_clause.Remove(where_clause.Length - 4);
			}
			else
			{
				Disconnect();
				return;
			}

			sql_params.Update_command.CommandText =
				"UPDATE " + table_name + " SET " + column_name + "= @cell_value WHERE " + where_clause + " ;  ";
			sql_params.Update_command.Parameters.AddWithValue("@cell_value", (object)cell_value ?? DBNull.Value);
			sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;
			sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
			// The command and adapter are disposed after each use; the next Connect builds new
			// ones.
			sql_params.Update_command.Dispose();
			sql_params.Data_adapter.Dispose();
			Disconnect();
		}

		/// <summary>
		/// Sets several columns of the rows that match all key pairs, writing values as quoted
		/// literals in the SQL text rather than as parameters. columns_names[i] takes
		/// cells_values[i], so cells_values needs at least as many entries as columns_names. Both
		/// key lists must be supplied despite their null defaults, because their Count is read
		/// unconditionally.
		/// </summary>
		public override void Update_row(string table_name, string[] columns_names, string[] cells_values, List<string> columns_key_names = null,
			List<string> cells_key_values = null)
		{
			string columns_to_update = string.Empty;
			uint i = 0;
			string where_clause_string;

			foreach (string s in columns_names)
			{
				// Doubles single quotes so each value stays one literal, and writes the escaped
				// text back into the caller's array: O'Brien becomes O''Brien.
				cells_values[i] = cells_values[i].Replace("'", "''");
				columns_to_update = columns_to_update + "[" + s + "] = '" + cells_values[i] + "',";
				i++;
			}

			// Drops the final comma; columns a and b with values 1 and 2 give "[a] = '1',[b] =
			// '2'".
			columns_to_update = columns_to_update.Remove(columns_to_update.Length - 1);
			where_clause_string = string.Empty;

			// Unequal key lists end the call here, before any connection is opened, and nothing is
			// updated, although cells_values has already been escaped in place.
			if (columns_key_names.Count == cells_key_values.Count)
			{
				where_clause_string += "WHERE( ";
				for (int j = 0; j < columns_key_names.Count; j++)
				{
					// Key values are escaped the same way and written back into the caller's list.
					cells_key_values[j] = cells_key_values[j].Replace("'", "''");
					where_clause_string = where_clause_string + "[" + columns_key_names[j] + "] = '" + cells_key_values[j] + "' AND ";
				}
				// Removes the last "AND " and closes the group; a single key id = 7 gives "WHERE(
				// [id] = '7'  );  ".
				where_clause_string = where_clause_string.Remove(where_clause_string.Length - 4);
				where_clause_string += " );  ";
			}
			else
			{
				return;
			}

			Connect();
			sql_params.Update_command.Connection = sql_params.Connection;
			sql_params.Update_command.CommandText = "UPDATE " + table_name + " SET " + columns_to_update + where_clause_string;
			sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;
			sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
			sql_params.Update_command.Dispose();
			sql_params.Data_adapter.Dispose();
			Disconnect();
		}

		/// <summary>
		/// Deletes every row whose column_id_name equals row_id. The key is passed as a parameter
		/// and a null key compares as an empty string, while table and column names go into the
		/// text unchanged.
		/// </summary>
		public override void Remove(string table_name, string column_id_name, string row_id)
		{
			Connect();
			sql_params.Update_command.Connection = sql_params.Connection;
			sql_params.Update_command.CommandText = "DELETE FROM " + table_name + "  WHERE " + column_id_name + " = @row_id";
			sql_params.Update_command.Parameters.AddWithValue("@row_id", row_id ?? string.Empty);
			sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;
			sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
			sql_params.Update_command.Dispose();
			sql_params.Data_adapter.Dispose();
			Disconnect();
		}

		/// <summary>
		/// Inserts one row, pairing columns[i] with values[i], with values written as quoted
		/// literals in the text. Column names and values are escaped in place in the caller's
		/// arrays. With avoid_duplicates, Keys_columns_ids must not be null and holds indexes into
		/// both columns and values; the insert then runs only if no existing row has the same
		/// values in those key columns.
		/// </summary>
		public override void Add_row(string table_name, string[] columns, string[] values, bool convert_empty_to_null = true, bool avoid_duplicates = false,
			List<int> Keys_columns_ids = null)
		{
			string columns_concat = string.Empty;
			string values_concat = string.Empty;
			string check_if_exists_first = string.Empty;
			string endString = string.Empty;
			// Brackets are stripped so the name can be wrapped exactly once below; [Orders] and
			// Orders both become [Orders].
			table_name = table_name.Replace("[", "").Replace("]", "");

			Connect();
			for (int i = 0; i < columns.Count(); i++)
			{
				columns[i] = columns[i].Replace("'", "''");
				// A name that already carries a bracket keeps it, so Name and [Name] both end up
				// as [Name].
				if (columns[i].Contains('[') == false) columns_concat = columns_concat + "[";
				columns_concat = columns_concat + columns[i];
				if (columns[i].Contains(']') == false) columns_concat = columns_concat + "]";
				columns_concat = columns_concat + ",";
			}
			for (int i = 0; i < values.Count(); i++)
			{
				// Null values become NULL, empty strings become NULL or '' depending on
				// convert_empty_to_null, and anything else is quoted; with the default, {"O'Neil",
				// "", null} gives 'O''Neil',NULL,NULL.
				if (values[i] != null) values[i] = values[i].Replace("'", "''");
				if (values[i] == null) values_concat = values_concat + "NULL,";
				else if (values[i] == string.Empty)
				{
					if (convert_empty_to_null) values_concat = values_concat + "NULL,";
					else values_concat = values_concat + "'',";
				}
				else values_concat = values_concat + "'" + values[i] + "',";
			}

			// Trailing commas are removed here, so columns and values each need at least one
			// entry.
			columns_concat = columns_concat.Remove(columns_concat.Length - 1);
			values_concat = values_concat.Remove(values_concat.Length - 1);
			sql_params.Update_command.Connection = sql_params.Connection;

			if (avoid_duplicates)
			{
				string where_as_columns_values = "";
				// Each key index selects a column and its already-escaped value; indexes 0 and 2
				// over columns a, b, c with values x, y, z give "[a] = 'x'  AND [c] = 'z' ".
				for (int i = 0; i < Keys_columns_ids.Count; i++)
				{
					where_as_columns_values = where_as_columns_values + "[" + columns[Keys_columns_ids[i]] + "] = '" + values[Keys_columns_ids[i]] + "' ";
					if (i != Keys_columns_ids.Count - 1) where_as_columns_values = where_as_columns_values + " AND ";
				}
				// The case-sensitive, accent-sensitive collation is appended once, after the last
				// comparison.
				where_as_columns_values = where_as_columns_values + " COLLATE Latin1_General_CS_AS ";
				// Produces BEGIN TRANSACTION IF NOT EXISTS (SELECT ...) BEGIN INSERT ... END
				// Commit, so when a matching row already exists the statement inserts nothing and
				// raises no error.
				check_if_exists_first = "BEGIN TRANSACTION " +
				                        "IF NOT EXISTS (SELECT * FROM [" +
				                        table_name +
				                        "] WHERE " + where_as_columns_values + ") " +
				                        "BEGIN ";
				endString = "END " +
				            "Commit " ;
			}

			sql_params.Update_command.CommandText =
				check_if_exists_first +
				"INSERT INTO [" + table_name + "] (" + columns_concat + ") VALUES(" + values_concat + ")" +
				endString;
			sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;
			sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
			sql_params.Update_command.Dispose();
			sql_params.Data_adapter.Dispose();
			Disconnect();
		}


		/// <summary>
		/// Reads column_requested from the first row whose column_id_name equals row_id and returns
		/// its text, or "" for DB NULL. At least one row must match, because the first result row
		/// is read without a check.
		/// </summary>
		public override string Get_value(string table_name, string column_id_name, string row_id, string column_requested)
		{
			string value = "";
			Connect();
			DataSet all_query_data;
			DataTable query_data_table = new DataTable();

			sql_params.Select_command.Connection = sql_params.Connection;
			sql_params.Select_command.CommandText =
				"SELECT " + column_requested + " FROM " + table_name + " WHERE " + column_id_name + " = @row_id";
			sql_params.Select_command.Parameters.AddWithValue("@row_id", row_id ?? string.Empty);
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			all_query_data = new DataSet();
			((System.ComponentModel.ISupportInitialize)(all_query_data)).BeginInit();
			sql_params.Data_adapter.Fill(all_query_data);
			query_data_table = all_query_data.Tables[0];

			// The result column is named without brackets, so a bracketed request is unwrapped
			// before the lookup: "[Total Cost]" becomes "Total Cost". The empty check keeps
			// ToCharArray()[0] from indexing an empty array.
			if (column_requested != string.Empty && column_requested.ToCharArray()[0] == '[')
			{
				column_requested = column_requested.Remove(0, 1);
				column_requested = column_requested.Remove(column_requested.IndexOf("]"));
			}

			sql_params.Select_command.Dispose();
			sql_params.Data_adapter.Dispose();
			// The filled DataTable is detached from the connection, so the value is still read
			// after Disconnect.
			Disconnect();

			if (query_data_table.Rows[0][column_requested] == DBNull.Value)
				value = "";
			else
			{
				value = query_data_table.Rows[0][column_requested].ToString();
			}

			return value;
		}

		/// <summary>
		/// Returns, as text, the largest value of column_id_name in the table, found by ordering
		/// descending and taking the top row; the table must have at least one row to read.
		/// </summary>
		public override string Get_identity(string table_name, string column_id_name)
		{
			Connect();
			DataSet all_query_data = new DataSet();
			DataTable query_data_table = new DataTable();
			sql_params.Select_command.Connection = sql_params.Connection;
			sql_params.Select_command.CommandText =
				"SELECT TOP 1 " + column_id_name + " FROM " + table_name + " ORDER BY " + column_id_name + " DESC";
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			((System.ComponentModel.ISupportInitialize)(all_query_data)).BeginInit();
			sql_params.Data_adapter.Fill(all_query_data);
			query_data_table = all_query_data.Tables[0];
			sql_params.Select_command.Dispose();
			sql_params.Data_adapter.Dispose();
			all_query_data.Dispose();
			Disconnect();
			return query_data_table.Rows[0].ItemArray[0].ToString();
		}

		/// <summary>
		/// Lists the databases on the server, leaving out master, tempdb, model and msdb. It
		/// bypasses Connect and opens its own connection whose string has no Initial Catalog or
		/// timeout, so the driver defaults apply. It returns null when that open fails. Column 0 of
		/// sys.databases is the database name.
		/// </summary>
		public override string[] Get_all_databases_names()
		{
			sql_params.Connection = new SqlConnection();
			sql_params.Connection.ConnectionString =
				"Password=" + database_password + ";User ID=" + database_username + ";Data Source=" + database_path + ";";
			try
			{
				sql_params.Connection.Open();
			}
			catch (Exception ex)
			{
				Manager.Catch_exception(ex, "Get_all_databases_names", 433);
				return null;
			}

			sql_params.Select_command = new SqlCommand();
			sql_params.Data_adapter = new SqlDataAdapter();
			sql_params.Select_command.Connection = sql_params.Connection;
			sql_params.Select_command.CommandText = "SELECT * FROM sys.databases WHERE name NOT IN ('master', 'tempdb', 'model', 'msdb')";
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			DataSet all_query_data = new DataSet();
			((System.ComponentModel.ISupportInitialize)(all_query_data)).BeginInit();

			DataTable query_data_table = new DataTable();
			query_data_table.Locale = System.Globalization.CultureInfo.InvariantCulture;
			sql_params.Data_adapter.Fill(query_data_table);
			var names_list = new List<object>();
			foreach (DataRow row in query_data_table.Rows)
			{
				names_list.Add(row[0]);
			}

			var return_Array = names_list.ConvertAll(name => name.ToString()).ToArray();

			sql_params.Select_command.Dispose();
			sql_params.Data_adapter.Dispose();
			Disconnect();

			return return_Array;
		}

		/// <summary>
		/// Returns all rows of table_name, optionally ordered by the given columns. It is the only
		/// method that checks Connect's result, returning an empty DataTable when the connection
		/// cannot open. table_name goes into the text unchanged, whereas sort columns are
		/// bracketed.
		/// </summary>
		public override DataTable Get_table(string table_name, List<string> sort_by_columns_name = null)
		{
			if (Connect())
			{
				DataSet all_query_data = new DataSet();
				DataTable query_data_table = new DataTable();
				string order_string = string.Empty;

				if (sort_by_columns_name != null)
				{
					// Sort columns become a bracketed comma list; Date and Id give " ORDER BY
					// [Date],[Id]" once the trailing comma is removed.
					order_string += " ORDER BY ";
					foreach (var column in sort_by_columns_name)
					{
						order_string = order_string + "[" + column + "],";
					}
					order_string = order_string.Remove(order_string.Count() - 1);
				}
				sql_params.Select_command.Connection = sql_params.Connection;
				sql_params.Select_command.CommandText = "SELECT * FROM " + table_name + order_string;
				sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
				((System.ComponentModel.ISupportInitialize)(all_query_data)).BeginInit();
				sql_params.Data_adapter.Fill(all_query_data);
				query_data_table = all_query_data.Tables[0];
				sql_params.Select_command.Dispose();
				sql_params.Data_adapter.Dispose();
				all_query_data.Dispose();

				Disconnect();

				return query_data_table;
			}
			else
			{
				return new DataTable();
			}
		}

		/// <summary>
		/// Returns the names of tables in the connected catalog, leaving out sysdiagrams, names
		/// beginning with Temp and names containing ReturnGrid; row[0] is the name column of
		/// sys.tables.
		/// </summary>
		public override string[] Get_all_tables_names()
		{
			Connect();
			DataSet all_query_data = new DataSet();
			DataTable query_data_table = new DataTable();
			var names_list = new List<object>();
			sql_params.Select_command.Connection = sql_params.Connection;
			sql_params.Select_command.CommandText = "SELECT * FROM sys.Tables WHERE name NOT IN ('sysdiagrams') AND name NOT LIKE 'Temp%' AND name NOT LIKE '%ReturnGrid%'";
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			((System.ComponentModel.ISupportInitialize)(all_query_data)).BeginInit();
			query_data_table.Locale = System.Globalization.CultureInfo.InvariantCulture;
			sql_params.Data_adapter.Fill(query_data_table);
			foreach (DataRow row in query_data_table.Rows)
			{
				names_list.Add(row[0]);
			}

			sql_params.Select_command.Dispose();
			sql_params.Data_adapter.Dispose();
			Disconnect();
			return names_list.ConvertAll(name => name.ToString()).ToArray();
		}

		/// <summary>
		/// Returns a one-column table listing the column names that INFORMATION_SCHEMA.COLUMNS
		/// reports for table_name in the connected catalog; an unknown table gives an empty table.
		/// </summary>
		public override DataTable Get_all_column_names(string table_name)
		{
			Connect();
			DataSet all_query_data = new DataSet();
			DataTable query_data_table = new DataTable();
			sql_params.Select_command.Connection = sql_params.Connection;
			sql_params.Select_command.CommandText = "select [column_name] from Information_schema.columns WHERE [TABLE_NAME] = @table_name";
			sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name ?? string.Empty);
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			((System.ComponentModel.ISupportInitialize)(all_query_data)).BeginInit();
			sql_params.Data_adapter.Fill(all_query_data);
			query_data_table = all_query_data.Tables[0];
			sql_params.Select_command.Dispose();
			sql_params.Data_adapter.Dispose();
			all_query_data.Dispose();
			Disconnect();
			return query_data_table;
		}

		/// <summary>
		/// Runs arbitrary query text with a command timeout in seconds and returns its first result
		/// set. An execution timeout, recognised by its message text, returns null. Any other error
		/// is reported and returns the empty table created at the start, because the result table
		/// is only assigned after Fill succeeds. Tables[0] needs at least one result set, so a
		/// statement that returns none also takes the error path.
		/// </summary>
		public override DataTable Send_query(string query_string, int timeout = 240)
		{
			DataSet all_query_data = new DataSet();
			DataTable query_data_table = new DataTable();

			try  //since the query may be invalid
			{
				Connect();
				sql_params.Select_command.Connection = sql_params.Connection;
				sql_params.Select_command.CommandTimeout = timeout;
				sql_params.Select_command.CommandText = query_string;
				sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
				((System.ComponentModel.ISupportInitialize)(all_query_data)).BeginInit();
				sql_params.Data_adapter.Fill(all_query_data);
				query_data_table = all_query_data.Tables[0];
				sql_params.Select_command.Dispose();
				sql_params.Data_adapter.Dispose();
				all_query_data.Dispose();
				Disconnect();
			}
			catch (Exception ex)
			{
				// Closing first releases the connection on both the timeout path and the other
				// error path.
				Disconnect();
				if (ex.Message.Contains("Execution Timeout Expired."))
				{
					return null;
				}
				Manager.Catch_exception(ex, "Send_query");
			}
			return query_data_table;
		}

		public override DataTable Send_query(string query_string, Dictionary<string, object> parameters, int timeout_sec = 240)
		{
			DataTable query_data_table = new DataTable();
			try
			{
				Connect();
				sql_params.Select_command.Connection = sql_params.Connection;
				sql_params.Select_command.CommandTimeout = timeout_sec;
				sql_params.Select_command.CommandText = query_string;
				foreach (var parameter in parameters)
					sql_params.Select_command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
				sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
				sql_params.Data_adapter.Fill(query_data_table);
				sql_params.Select_command.Dispose();
				sql_params.Data_adapter.Dispose();
				Disconnect();
			}
			catch (Exception ex)
			{
				Manager.Catch_exception(ex, "Send_query");
			}
			return query_data_table;
		}

		/// <summary>
		/// Returns the SQL type name of one column from INFORMATION_SCHEMA, such as varchar or int,
		/// or "" when DATA_TYPE is NULL. The column must exist, since the first row is read
		/// unchecked.
		/// </summary>
		public override string Get_column_type(string table_name, string column_id_name)
		{
			Connect();
			DataSet all_query_data = new DataSet();
			DataTable query_data_table = new DataTable();
			sql_params.Select_command.Connection = sql_params.Connection;
			sql_params.Select_command.CommandText =
				"SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table_name AND COLUMN_NAME = @column_name";
			sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name ?? string.Empty);
			sql_params.Select_command.Parameters.AddWithValue("@column_name", column_id_name ?? string.Empty);
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			((System.ComponentModel.ISupportInitialize)(all_query_data)).BeginInit();
			sql_params.Data_adapter.Fill(all_query_data);
			query_data_table = all_query_data.Tables[0];
			sql_params.Select_command.Dispose();
			sql_params.Data_adapter.Dispose();
			all_query_data.Dispose();
			Disconnect();
			if (query_data_table.Rows[0][0] == DBNull.Value)
				return "";
			return query_data_table.Rows[0][0].ToString();
		}

		/// <summary>
		/// Returns one entry per column of table_name holding its MS_Description extended property.
		/// The left join keeps columns without a description, and their DB NULL becomes "" through
		/// ToString. The first result column is aliased with the table name itself; only column 2,
		/// the description, is read.
		/// </summary>
		public override string[] Get_columns_description(string table_name)
		{
			Connect();
			DataSet all_query_data = new DataSet();
			DataTable query_data_table = new DataTable();
			sql_params.Select_command.Connection = sql_params.Connection;
			sql_params.Select_command.CommandText = " select st.name [" + table_name + "], " +
			                                        " sc.name [Column], " +
			                                        " sep.value [Description]" +
			                                        " FROM sys.tables st" +
			                                        " inner join sys.columns sc on st.object_id = sc.object_id" +
			                                        " left join sys.extended_properties sep on st.object_id = sep.major_id" +
			                                        " and sc.column_id = sep.minor_id" +
			                                        " and sep.name = 'MS_Description'" +
			                                        " WHERE st.name = @table_name";
			sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name ?? string.Empty);
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			((System.ComponentModel.ISupportInitialize)(all_query_data)).BeginInit();
			query_data_table.Locale = System.Globalization.CultureInfo.InvariantCulture;

			sql_params.Data_adapter.Fill(query_data_table);
			var return_array = new string[query_data_table.Rows.Count];
			int i = 0;

			foreach (DataRow row in query_data_table.Rows)
			{
				return_array[i] = row[2].ToString();
				i++;
			}

			sql_params.Select_command.Dispose();
			sql_params.Data_adapter.Dispose();
			all_query_data.Dispose();
			Disconnect();

			return return_array;
		}

		public override string[] Get_all_databases_with_prefix(string prefix)
		{
			sql_params.Connection = new SqlConnection();
			sql_params.Connection.ConnectionString =
				"Password=" + database_password + ";User ID=" + database_username + ";Data Source=" + database_path + ";";
			try
			{
				sql_params.Connection.Open();
			}
			catch (Exception ex)
			{
				Manager.Catch_exception(ex, "Get_all_databases_with_prefix", 789);
				return null;
			}

			sql_params.Select_command = new SqlCommand();
			sql_params.Data_adapter = new SqlDataAdapter();
			sql_params.Select_command.Connection = sql_params.Connection;
			sql_params.Select_command.CommandText = "SELECT * FROM sys.databases WHERE name LIKE @prefix + '%'";
			sql_params.Select_command.Parameters.AddWithValue("@prefix", prefix ?? string.Empty);
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			DataSet all_query_data = new DataSet();
			((System.ComponentModel.ISupportInitialize)(all_query_data)).BeginInit();

			DataTable query_data_table = new DataTable();
			query_data_table.Locale = System.Globalization.CultureInfo.InvariantCulture;
			sql_params.Data_adapter.Fill(query_data_table);
			var names_list = new List<object>();
			foreach (DataRow row in query_data_table.Rows)
			{
				names_list.Add(row[0]);
			}

			var return_Array = names_list.ConvertAll(name => name.ToString()).ToArray();

			sql_params.Select_command.Dispose();
			sql_params.Data_adapter.Dispose();
			Disconnect();

			return return_Array;
		}

		/// <summary>
		/// Adds column to table_name in the dbo schema of the configured catalog as varchar(max),
		/// unless INFORMATION_SCHEMA already lists a column of that name on a table of that name.
		/// Brackets are stripped from both names so they can be wrapped exactly once. An empty
		/// column name does nothing and opens no connection.
		/// </summary>
		public override void SQL_Server_create_column(string table_name, string column, string column_type = "Long Text")
		{
			column = column.Replace("[", "");
			column = column.Replace("]", "");
			table_name = table_name.Replace("[", "");
			table_name = table_name.Replace("]", "");

			if (column != string.Empty)
			{
				Connect();
				sql_params.Update_command.Connection = sql_params.Connection;
				StringBuilder sb = new StringBuilder();
				sb.Append("IF NOT EXISTS(");
				sb.Append("SELECT * FROM INFORMATION_SCHEMA.COLUMNS");
				sb.Append(" WHERE TABLE_NAME = @table_name");
				sb.Append(" AND COLUMN_NAME = @column_name");
				sb.Append(") BEGIN ");
				sb.Append("ALTER TABLE [");
				sb.Append(database_initial);
				sb.Append("].[dbo].[");
				sb.Append(table_name);
				sb.Append("] ADD [");
				sb.Append(column);
				sb.Append("] varchar(max) ");
				sb.Append("END");
				sql_params.Update_command.CommandText = sb.ToString();
				sql_params.Update_command.Parameters.AddWithValue("@table_name", table_name);
				sql_params.Update_command.Parameters.AddWithValue("@column_name", column);

				sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;
				sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
				sql_params.Update_command.Dispose();
				sql_params.Data_adapter.Dispose();
				Disconnect();
			}
		}
		/// <summary>
		/// Executes a statement that returns no rows, with a 240-second command timeout; exceptions
		/// are not caught here and reach the caller.
		/// </summary>
		public override void Run_query(string query_string)
		{
			Connect();
			sql_params.Update_command.Connection = sql_params.Connection;
			sql_params.Update_command.CommandTimeout = 240;
			sql_params.Update_command.CommandText = query_string;
			sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;
			sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
			sql_params.Update_command.Dispose();
			sql_params.Data_adapter.Dispose();
			Disconnect();
		}

		/// <summary>
		/// Returns the first values_to_show rows of table_name ordered by column_to_order_by
		/// descending; values_to_show is written into TOP as given, so "10" selects ten rows.
		/// </summary>
		public override DataTable Get_table_top_values(string table_name, string values_to_show, string column_to_order_by)
		{
			Connect();
			DataSet data_set = new DataSet();
			DataTable data_table = new DataTable();
			sql_params.Select_command.Connection = sql_params.Connection;
			sql_params.Select_command.CommandTimeout = 240;
			sql_params.Select_command.CommandText = "SELECT TOP " + values_to_show + " * FROM " + table_name + " ORDER BY " + column_to_order_by + " DESC";
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			((System.ComponentModel.ISupportInitialize)(data_set)).BeginInit();
			sql_params.Data_adapter.Fill(data_set);
			data_table = data_set.Tables[0];
			sql_params.Select_command.Dispose();
			sql_params.Data_adapter.Dispose();
			data_set.Dispose();
			Disconnect();
			return data_table;
		}

		/// <summary>
		/// Returns the largest value of column_name as an int. It returns 0 for an empty table, and
		/// also 0 when the value does not parse as an int, such as "12.5" or the empty text of DB
		/// NULL.
		/// </summary>
		public override int Get_last_column_value(string table_name, string column_name)
		{
			Connect();
			DataSet data_set = new DataSet();
			DataTable data_table = new DataTable();
			// Brackets are stripped because the name is wrapped in the query and also used bare to
			// read the result column.
			column_name = column_name.Replace("[", "").Replace("]", "");
			sql_params.Select_command.Connection = sql_params.Connection;
			sql_params.Select_command.CommandText = "SELECT TOP 1 [" + column_name + "] From " + table_name + " ORDER BY [" + column_name + "] DESC";
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			((System.ComponentModel.ISupportInitialize)(data_set)).BeginInit();
			sql_params.Data_adapter.Fill(data_set);
			data_table = data_set.Tables[0];
			sql_params.Select_command.Dispose();
			sql_params.Data_adapter.Dispose();
			data_set.Dispose();
			Disconnect();
			if (data_table.Rows.Count == 0)
				return 0;
			int res;
			int.TryParse(data_table.Rows[0][column_name].ToString(), out res);
			return res;
		}

		/// <summary>
		/// Returns the later of the object's schema modify_date and its newest last_user_update
		/// from index usage statistics. table_name is matched against user tables and stored
		/// procedures. No match returns default DateTime, and values that fail to parse also fall
		/// back to it.
		/// </summary>
		public override DateTime Get_last_updated_date_time(string table_name)
		{
			Connect();
			table_name = table_name.Replace("[", "").Replace("]", "");
			DateTime date_max = new DateTime();
			DataSet data_set = new DataSet();
			DataTable data_table = new DataTable();
			sql_params.Select_command.Connection = sql_params.Connection;
			sql_params.Select_command.CommandTimeout = 240;
			sql_params.Select_command.CommandText = "select * from sys.objects where (type = 'U' or type = 'P') and name = @table_name";
			sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name);
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			((System.ComponentModel.ISupportInitialize)(data_set)).BeginInit();
			sql_params.Data_adapter.Fill(data_set);
			data_table = data_set.Tables[0];
			if (data_table.Rows.Count == 0)
			{
				Disconnect();
				return date_max;
			}
			DateTime modify_date;
			DateTime.TryParse(data_table.Rows[0]["modify_date"].ToString(), out modify_date);

			int object_id;
			int.TryParse(data_table.Rows[0]["object_id"].ToString(), out object_id);
			// The second query reuses the command and data_set; object_id is an int, so it is
			// concatenated without quotes.
			sql_params.Select_command.CommandText =
				"SELECT OBJECT_NAME(OBJECT_ID) AS DatabaseName, last_user_update," +
				"*FROM sys.dm_db_index_usage_stats WHERE object_id =" + object_id +
				" Order by[sys].dm_db_index_usage_stats.last_user_update DESC";
			sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
			((System.ComponentModel.ISupportInitialize)(data_set)).BeginInit();
			sql_params.Data_adapter.Fill(data_set);
			data_table = data_set.Tables[0];
			DateTime update_date = new DateTime();
			// the second fill adds its rows after the table's own row: no second row when the table has no usage statistics
			if (data_table.Rows.Count > 1)
				DateTime.TryParse(data_table.Rows[1]["last_user_update"].ToString(), out update_date);

			// With no usage row, update_date stays DateTime.MinValue, so modify_date is the
			// result.
			date_max = new DateTime[] { modify_date, update_date }.Max();

			sql_params.Select_command.Dispose();
			sql_params.Data_adapter.Dispose();
			data_set.Dispose();
			Disconnect();
			return date_max;
		}
	}
}
