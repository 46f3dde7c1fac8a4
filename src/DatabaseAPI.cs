using System;
using System.Collections.Generic;
using System.Data;

namespace Server
{
    /// <summary>
    /// Common base of the database back ends: SqlAPI (SQL Server) and AccessOleDbAPI (local Access files).
    /// Callers set the credentials and the catalog through the Database_* properties; the back ends read the
    /// database_* fields when they connect.
    /// </summary>
    public abstract class DatabaseAPI
    {
        protected string database_path;
        protected string database_username;
        protected string database_password;
        protected string database_initial;

        public string Database_path
        {
            get { return database_path; }
            set { database_path = value; }
        }

        public string Database_username
        {
            get { return database_username; }
            set { database_username = value; }
        }

        public string Database_password
        {
            get { return database_password; }
            set { database_password = value; }
        }

        public string Database_initial_catalog
        {
            get { return database_initial; }
            set { database_initial = value; }
        }

        public abstract bool Connect(string timeout = "3");

        public abstract void Disconnect();

        public abstract void Update_cell_value(string table_name, string column_name, string cell_value, List<string> column_id_name, List<string> row_id);

        public abstract void Update_row(string table_name, string[] columns_names, string[] cells_values, List<string> columns_key_names = null,
            List<string> cells_key_values = null);

        public abstract void Remove(string table_name, string column_id_name, string row_id);

        /// <summary>
        /// Inserts one row. The parameter names are the ones the callers name (Manager.ExternalSystems.cs); SqlAPI's override
        /// calls them convert_empty_to_null, avoid_duplicates and Keys_columns_ids: show_exception turns empty
        /// values into NULL, add_valid inserts only when no row has the same values in the id_indexes columns.
        /// </summary>
        public abstract void Add_row(string table_name, string[] columns, string[] values, bool show_exception = true, bool add_valid = false,
            List<int> id_indexes = null);

        public abstract string Get_value(string table_name, string column_id_name, string row_id, string column_requested);

        public abstract string Get_identity(string table_name, string column_id_name);

        public abstract string[] Get_all_databases_names();

        public abstract DataTable Get_table(string table_name, List<string> sort_by_columns_name = null);

        public abstract string[] Get_all_tables_names();

        public abstract DataTable Get_all_column_names(string table_name);

        public abstract DataTable Send_query(string query_string, int timeout_sec = 240);

        /// <summary>
        /// Runs a query whose values are passed as parameters (name with its @, value); the history loaders use it.
        /// </summary>
        public abstract DataTable Send_query(string query_string, Dictionary<string, object> parameters, int timeout_sec = 240);

        public abstract string Get_column_type(string table_name, string column_id_name);

        public abstract string[] Get_columns_description(string table_name);

        public abstract string[] Get_all_databases_with_prefix(string prefix);

        public abstract void SQL_Server_create_column(string table_name, string column, string column_type = "Long Text");

        public abstract void Run_query(string query_string);

        public abstract DataTable Get_table_top_values(string table_name, string values_to_show, string column_to_order_by);

        public abstract int Get_last_column_value(string table_name, string column_name);

        public abstract DateTime Get_last_updated_date_time(string table_name);
    }
}
