/*
 * Keeps tables in a local Access .mdb file per catalog and reaches them through OLE DB. Each
 * helper (Execute, Query, Schema) opens the catalog with Connect, runs one command with positional
 * ? parameters and closes it again in a finally block. No connection stays open between calls.
 * Execute throws when the file cannot be opened, while Query and Schema return an empty DataTable,
 * so read methods cannot tell a missing file from an empty result. Backup_sql_table_to_mdb_files
 * builds on these helpers to rebuild a table from a DataTable and insert its rows one by one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Server.API
{
    /// <summary>
    /// Local Microsoft Access database over OLE DB (System.Data.OleDb), used when no SQL Server answers and as the
    /// target of the local backup of the SQL tables. Database_path is the "Local DB" folder, each catalog is one
    /// &lt;catalog&gt;.mdb file in it (Jet 4.0 provider), Database_password its database password.
    /// Where no Access provider exists (Mono), Connect fails and the callers take their "no local DB" paths.
    /// </summary>
    public class AccessOleDbAPI : DatabaseAPI
    {
        /// <summary>
        /// Replaced on every Connect and closed by Disconnect; it only lives for the span of one
        /// helper call.
        /// </summary>
        private OleDbConnection connection;

        private string Mdb_file_path(string catalog)
        {
            // With catalog Robots the file is Robots.mdb inside database_path; a null path leaves
            // the bare file name, resolved against the current directory.
            return Path.Combine(database_path ?? string.Empty, catalog + ".mdb");
        }

        /// <summary>
        /// Always opens the database_initial catalog; any failure, including the Mono check, is
        /// reported through Manager.Catch_exception and turns into false.
        /// </summary>
        public override bool Connect(string timeout = "3")
        {
            try
            {
                // Mono has no OleDb: its OleDbConnection constructor throws and the half-made object's finalizer ends the process
                if (Type.GetType("Mono.Runtime") != null)
                    throw new PlatformNotSupportedException("OleDb is not implemented.");
                connection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Mdb_file_path(database_initial) +
                    ";User ID=Admin;Jet OLEDB:Database Password=" + database_password + ";");
                connection.Open();
                return true;
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Connect", 0, "Local DB connection failed - " + Mdb_file_path(database_initial));
                return false;
            }
        }

        public override void Disconnect()
        {
            try
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Disconnect");
            }
        }

        /// <summary>
        /// Trims the name and wraps it unless it already starts with a bracket, so " Robots "
        /// becomes [Robots] and [Robots] stays as it is.
        /// </summary>
        private static string Bracket(string name)
        {
            name = name.Trim();
            return name.StartsWith("[") ? name : "[" + name + "]";
        }

        /// <summary>
        /// Returns the affected row count; the finally block closes the connection even when the
        /// command throws.
        /// </summary>
        private int Execute(string command_text, params object[] values)
        {
            if (!Connect())
                throw new InvalidOperationException("Local DB is not available.");
            try
            {
                using (var command = new OleDbCommand(command_text, connection))
                {
                    foreach (object value in values)
                        command.Parameters.AddWithValue("?", value ?? DBNull.Value);
                    return command.ExecuteNonQuery();
                }
            }
            finally
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Fills the table through a data adapter; an unopenable file yields the empty table rather
        /// than an exception.
        /// </summary>
        private DataTable Query(string command_text, params object[] values)
        {
            var table = new DataTable();
            if (!Connect())
                return table;
            try
            {
                using (var command = new OleDbCommand(command_text, connection))
                {
                    foreach (object value in values)
                        command.Parameters.AddWithValue("?", value ?? DBNull.Value);
                    using (var adapter = new OleDbDataAdapter(command))
                        adapter.Fill(table);
                }
            }
            finally
            {
                Disconnect();
            }
            return table;
        }

        private DataTable Schema(Guid schema, object[] restrictions)
        {
            if (!Connect())
                return new DataTable();
            try
            {
                // The restriction array filters catalog, schema, table and a fourth item (table
                // type or column name); a null result becomes an empty table.
                return connection.GetOleDbSchemaTable(schema, restrictions) ?? new DataTable();
            }
            finally
            {
                Disconnect();
            }
        }

        public override void Update_cell_value(string table_name, string column_name, string cell_value, List<string> column_id_name, List<string> row_id)
        {
            // Key names and key values pair up by index; lists of different length skip the update
            // silently.
            if (column_id_name.Count != row_id.Count)
                return;
            // The new value comes first, then the keys: for keys [A, B] the text is SET [C] = ?
            // WHERE [A] = ? AND [B] = ? with values [cell, a, b].
            var values = new List<object> { cell_value };
            values.AddRange(row_id);
            Execute("UPDATE " + Bracket(table_name) + " SET " + Bracket(column_name) + " = ? WHERE " +
                string.Join(" AND ", column_id_name.Select(c => Bracket(c) + " = ?")), values.ToArray());
        }

        public override void Update_row(string table_name, string[] columns_names, string[] cells_values, List<string> columns_key_names = null,
            List<string> cells_key_values = null)
        {
            // Without keys, or with unequal key lists, nothing is updated.
            if (columns_key_names == null || cells_key_values == null || columns_key_names.Count != cells_key_values.Count)
                return;
            var values = new List<object>(cells_values);
            values.AddRange(cells_key_values);
            Execute("UPDATE " + Bracket(table_name) + " SET " + string.Join(", ", columns_names.Select(c => Bracket(c) + " = ?")) +
                " WHERE " + string.Join(" AND ", columns_key_names.Select(c => Bracket(c) + " = ?")), values.ToArray());
        }

        public override void Remove(string table_name, string column_id_name, string row_id)
        {
            // A null row_id is compared as an empty string.
            Execute("DELETE FROM " + Bracket(table_name) + " WHERE " + Bracket(column_id_name) + " = ?", row_id ?? string.Empty);
        }

        /// <summary>
        /// Inserts one row; show_exception turns empty values into NULL, add_valid inserts only when no row has the
        /// same values in the id_indexes columns.
        /// </summary>
        public override void Add_row(string table_name, string[] columns, string[] values, bool show_exception = true, bool add_valid = false,
            List<int> id_indexes = null)
        {
            // With values ["a", "", null], show_exception true gives ["a", DBNull, DBNull]; false
            // gives ["a", "", DBNull].
            object[] cells = values.Select(v => v == null || (v == string.Empty && show_exception) ? (object)DBNull.Value : v).ToArray();
            // add_valid without id_indexes inserts without any check.
            if (add_valid && id_indexes != null)
            {
                // StrComp with compare mode 0 is a binary comparison in Access, so a duplicate
                // must match case exactly; the raw values are compared, not the DBNull-converted
                // cells.
                DataTable same = Query("SELECT COUNT(*) FROM " + Bracket(table_name) + " WHERE " +
                    string.Join(" AND ", id_indexes.Select(i => "StrComp(" + Bracket(columns[i]) + ", ?, 0) = 0")),
                    id_indexes.Select(i => (object)values[i]).ToArray());
                // The row-count test covers the empty table Query returns when the file cannot be
                // opened; the insert then reaches Execute, which throws.
                if (same.Rows.Count > 0 && Convert.ToInt32(same.Rows[0][0]) > 0)
                    return;
            }
            Execute("INSERT INTO " + Bracket(table_name) + " (" + string.Join(", ", columns.Select(Bracket)) + ") VALUES (" +
                string.Join(", ", columns.Select(c => "?")) + ")", cells);
        }

        public override string Get_value(string table_name, string column_id_name, string row_id, string column_requested)
        {
            // column_requested goes into the text unbracketed, so it may be an expression; only
            // the first cell of the first row is returned.
            DataTable table = Query("SELECT " + column_requested + " FROM " + Bracket(table_name) + " WHERE " + Bracket(column_id_name) + " = ?",
                row_id ?? string.Empty);
            // No matching row and a NULL cell both read as "".
            return table.Rows.Count == 0 || table.Rows[0][0] == DBNull.Value ? "" : table.Rows[0][0].ToString();
        }

        public override string Get_identity(string table_name, string column_id_name)
        {
            // The largest value by descending sort; on an empty table there is no row 0 and the
            // lookup throws.
            DataTable table = Query("SELECT TOP 1 " + column_id_name + " FROM " + Bracket(table_name) + " ORDER BY " + column_id_name + " DESC");
            return table.Rows[0].ItemArray[0].ToString();
        }

        /// <summary>The catalogs: the .mdb files of the Local DB folder.</summary>
        public override string[] Get_all_databases_names()
        {
            // A missing folder gives null, a folder without .mdb files an empty array.
            if (!Directory.Exists(database_path))
                return null;
            return Directory.GetFiles(database_path, "*.mdb").Select(Path.GetFileNameWithoutExtension).ToArray();
        }

        public override DataTable Get_table(string table_name, List<string> sort_by_columns_name = null)
        {
            try
            {
                // A null list adds no ORDER BY; listed columns sort ascending, in list order.
                string order = sort_by_columns_name == null ? "" : " ORDER BY " + string.Join(",", sort_by_columns_name.Select(Bracket));
                return Query("SELECT * FROM " + Bracket(table_name) + order);
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Get_table");
                return new DataTable();
            }
        }

        public override string[] Get_all_tables_names()
        {
            // The type restriction TABLE keeps user tables only, leaving out system tables and
            // views.
            return Schema(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" }).Rows.Cast<DataRow>()
                .Select(row => row["TABLE_NAME"].ToString()).ToArray();
        }

        public override DataTable Get_all_column_names(string table_name)
        {
            var names = new DataTable();
            names.Columns.Add("column_name");
            // Schema restrictions take the bare table name, so brackets are trimmed; the result is
            // a one-column table named column_name.
            foreach (DataRow row in Schema(OleDbSchemaGuid.Columns, new object[] { null, null, table_name.Trim('[', ']'), null }).Rows)
                names.Rows.Add(row["COLUMN_NAME"]);
            return names;
        }

        public override DataTable Send_query(string query_string, int timeout_sec = 240)
        {
            try
            {
                return Query(query_string);
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Send_query");
                return new DataTable();
            }
        }

        public override DataTable Send_query(string query_string, Dictionary<string, object> parameters, int timeout_sec = 240)
        {
            try
            {
                // OLE DB parameters are positional: each @name in the text becomes a ?, in the order they appear.
                var values = new List<object>();
                // For "a = @id AND b = @name" the values go in as [id, name] whatever the
                // dictionary order, matching the ? markers that replace the names.
                foreach (var parameter in parameters.OrderBy(p => query_string.IndexOf(p.Key, StringComparison.Ordinal)))
                    values.Add(parameter.Value);
                foreach (var parameter in parameters)
                    query_string = query_string.Replace(parameter.Key, "?");
                return Query(query_string, values.ToArray());
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Send_query");
                return new DataTable();
            }
        }

        public override string Get_column_type(string table_name, string column_id_name)
        {
            // DATA_TYPE holds an OLE DB type code, which casts to the OleDbType member with the
            // same value; its name is returned, and an unknown column gives "".
            DataRow column = Schema(OleDbSchemaGuid.Columns, new object[] { null, null, table_name.Trim('[', ']'), column_id_name }).Rows.Cast<DataRow>()
                .FirstOrDefault();
            return column == null ? "" : ((OleDbType)Convert.ToInt32(column["DATA_TYPE"])).ToString();
        }

        public override string[] Get_columns_description(string table_name)
        {
            // Sorted by ORDINAL_POSITION so descriptions follow column order; a NULL description
            // becomes "".
            return Schema(OleDbSchemaGuid.Columns, new object[] { null, null, table_name.Trim('[', ']'), null }).Rows.Cast<DataRow>()
                .OrderBy(row => Convert.ToInt32(row["ORDINAL_POSITION"])).Select(row => row["DESCRIPTION"].ToString()).ToArray();
        }

        public override string[] Get_all_databases_with_prefix(string prefix)
        {
            // A null prefix matches every catalog; the match ignores case, and a missing folder
            // passes null through.
            return Get_all_databases_names()?.Where(name => name.StartsWith(prefix ?? string.Empty, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public override void SQL_Server_create_column(string table_name, string column, string column_type = "Long Text")
        {
            // Brackets are stripped so the existence check compares bare names, case-sensitively;
            // spaces leave the type, turning "Long Text" into LongText.
            column = column.Replace("[", "").Replace("]", "");
            if (column == string.Empty || Get_all_column_names(table_name).Rows.Cast<DataRow>().Any(row => row[0].ToString() == column))
                return;
            Execute("ALTER TABLE " + Bracket(table_name) + " ADD COLUMN [" + column + "] " + column_type.Replace(" ", ""));
        }

        public override void Run_query(string query_string)
        {
            // Unlike Send_query, this throws when the file cannot be opened.
            Execute(query_string);
        }

        public override DataTable Get_table_top_values(string table_name, string values_to_show, string column_to_order_by)
        {
            // values_to_show and column_to_order_by go into the text as given.
            return Query("SELECT TOP " + values_to_show + " * FROM " + Bracket(table_name) + " ORDER BY " + column_to_order_by + " DESC");
        }

        public override int Get_last_column_value(string table_name, string column_name)
        {
            // "17" in the top row gives 17; an empty table or a value that does not parse gives 0.
            DataTable table = Query("SELECT TOP 1 " + Bracket(column_name) + " FROM " + Bracket(table_name) + " ORDER BY " + Bracket(column_name) + " DESC");
            int value = 0;
            if (table.Rows.Count > 0)
                int.TryParse(table.Rows[0][0].ToString(), out value);
            return value;
        }

        /// <summary>
        /// When the local copy of a table was last written: the newest "last update date" that
        /// Backup_sql_table_to_mdb_files stamps on its rows (dd/MM/yyyy HH:mm:ss); DateTime.MinValue when the table or
        /// the file is missing.
        /// </summary>
        public override DateTime Get_last_updated_date_time(string table_name)
        {
            try
            {
                // A missing table or column makes the query throw, which the catch turns into
                // MinValue.
                DataTable table = Query("SELECT [last update date] FROM " + Bracket(table_name));
                // Cells that do not parse count as MinValue, so they never win the Max.
                return table.Rows.Cast<DataRow>()
                    .Select(row => DateTime.TryParseExact(row[0].ToString(), "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None,
                        out DateTime date) ? date : DateTime.MinValue)
                    .DefaultIfEmpty(DateTime.MinValue).Max();
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Copies a table read from SQL Server into the local Access file of its catalog: with overwrite, the local table
        /// is dropped and created again from the table's columns, then every row is inserted.
        /// </summary>
        public void Backup_sql_table_to_mdb_files(DataTable table, string table_name, bool overwrite)
        {
            try
            {
                if (overwrite)
                {
                    // The name is matched exactly against the schema's table names; only an
                    // existing table is dropped.
                    if (Get_all_tables_names().Contains(table_name.Trim('[', ']')))
                        Execute("DROP TABLE " + Bracket(table_name));
                    // Column types come from Access_type, so the new table follows the DataTable's
                    // column types.
                    Execute("CREATE TABLE " + Bracket(table_name) + " (" +
                        string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => Bracket(c.ColumnName) + " " + Access_type(c.DataType))) + ")");
                }
                // One INSERT text serves every row, with one ? per column in column order.
                string insert = "INSERT INTO " + Bracket(table_name) + " (" + string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => Bracket(c.ColumnName))) +
                    ") VALUES (" + string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => "?")) + ")";
                foreach (DataRow row in table.Rows)
                    Execute(insert, row.ItemArray.Select(v => v is TimeSpan ? v.ToString() : v).ToArray());
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Backup_sql_table_to_mdb_files", 0, "Local DB backup of " + table_name + " failed");
            }
        }

        /// <summary>
        /// Integral types up to int become INTEGER, long and the floating types DOUBLE; every other
        /// type, strings included, becomes LONGTEXT.
        /// </summary>
        private static string Access_type(Type type)
        {
            if (type == typeof(int) || type == typeof(short) || type == typeof(byte)) return "INTEGER";
            if (type == typeof(long) || type == typeof(double) || type == typeof(float) || type == typeof(decimal)) return "DOUBLE";
            if (type == typeof(bool)) return "BIT";
            if (type == typeof(DateTime)) return "DATETIME";
            return "LONGTEXT";
        }
    }
}
