using System;
using System.Collections.Generic;
using System.Data;

namespace Server.API
{
    /// <summary>
    /// Local Microsoft Access (OLE DB) database, used when no SQL Server answers and as the target of the
    /// local backup of the SQL tables.
    /// Not implemented yet: nothing connects (Connect returns false), readers return empty results and
    /// writers do nothing.
    /// </summary>
    public class AccessOleDbAPI : DatabaseAPI
    {
        public override bool Connect(string timeout = "3")
        {
            return false;
        }

        public override void Disconnect()
        {
        }

        public override void Update_cell_value(string table_name, string column_name, string cell_value, List<string> column_id_name, List<string> row_id)
        {
        }

        public override void Update_row(string table_name, string[] columns_names, string[] cells_values, List<string> columns_key_names = null,
            List<string> cells_key_values = null)
        {
        }

        public override void Remove(string table_name, string column_id_name, string row_id)
        {
        }

        public override void Add_row(string table_name, string[] columns, string[] values, bool show_exception = true, bool add_valid = false,
            List<int> id_indexes = null)
        {
        }

        public override string Get_value(string table_name, string column_id_name, string row_id, string column_requested)
        {
            return string.Empty;
        }

        public override string Get_identity(string table_name, string column_id_name)
        {
            return string.Empty;
        }

        public override string[] Get_all_databases_names()
        {
            return new string[0];
        }

        public override DataTable Get_table(string table_name, List<string> sort_by_columns_name = null)
        {
            return new DataTable();
        }

        public override string[] Get_all_tables_names()
        {
            return new string[0];
        }

        public override DataTable Get_all_column_names(string table_name)
        {
            return new DataTable();
        }

        public override DataTable Send_query(string query_string, int timeout_sec = 240)
        {
            return new DataTable();
        }

        public override string Get_column_type(string table_name, string column_id_name)
        {
            return string.Empty;
        }

        public override string[] Get_columns_description(string table_name)
        {
            return new string[0];
        }

        public override string[] Get_all_databases_with_prefix(string prefix)
        {
            return new string[0];
        }

        public override void SQL_Server_create_column(string table_name, string column, string column_type = "Long Text")
        {
        }

        public override void Run_query(string query_string)
        {
        }

        public override DataTable Get_table_top_values(string table_name, string values_to_show, string column_to_order_by)
        {
            return new DataTable();
        }

        public override int Get_last_column_value(string table_name, string column_name)
        {
            return 0;
        }

        public override DateTime Get_last_updated_date_time(string table_name)
        {
            return DateTime.MinValue;
        }

        /// <summary>
        /// Copies a table read from SQL Server into the local Access file of the same name.
        /// Not implemented yet: does nothing.
        /// </summary>
        public void Backup_sql_table_to_mdb_files(DataTable table, string table_name, bool overwrite)
        {
        }
    }
}
