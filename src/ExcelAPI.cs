using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using OfficeOpenXml;

namespace Server
{
    /// <summary>
    /// Writes and reads Excel (.xlsx) workbooks (EPPlus): one workbook in memory at a time, built sheet by sheet
    /// and row by row, then saved to a file. Sheets are numbered from 1 in the order they are created.
    /// </summary>
    public class ExcelAPI
    {
        private ExcelPackage package;
        private List<ExcelWorksheet> sheets = new List<ExcelWorksheet>();

        /// <summary>
        /// Starts a new workbook (an open one is released) with one sheet; returns that sheet's index (1).
        /// </summary>
        public int Create_excel_application(string sheet_name)
        {
            Release_excel();
            package = new ExcelPackage();
            return Create_new_sheet(sheet_name);
        }

        /// <summary>
        /// Adds a sheet at the end of the workbook; returns its index.
        /// </summary>
        public int Create_new_sheet(string sheet_name)
        {
            sheets.Add(package.Workbook.Worksheets.Add(sheet_name));
            return sheets.Count;
        }

        /// <summary>
        /// Reads a sheet of an Excel file into a table of text columns: the first row gives the column names,
        /// each further row one table row.
        /// </summary>
        public DataTable Get_sheet_data_to_data_table(string file_path, string sheet_name)
        {
            DataTable data_table = new DataTable();
            using (ExcelPackage file_package = new ExcelPackage(new FileInfo(file_path)))
            {
                ExcelWorksheet worksheet = file_package.Workbook.Worksheets[sheet_name];
                if (worksheet == null)
                    throw new ArgumentException("The file has no sheet named '" + sheet_name + "'.", nameof(sheet_name));
                if (worksheet.Dimension == null)
                    return data_table;

                int first_row = worksheet.Dimension.Start.Row;
                int first_column = worksheet.Dimension.Start.Column;
                int last_row = worksheet.Dimension.End.Row;
                int last_column = worksheet.Dimension.End.Column;

                for (int column = first_column; column <= last_column; column++)
                    data_table.Columns.Add(worksheet.Cells[first_row, column].Text);

                for (int row = first_row + 1; row <= last_row; row++)
                {
                    DataRow data_row = data_table.NewRow();
                    for (int column = first_column; column <= last_column; column++)
                        data_row[column - first_column] = worksheet.Cells[row, column].Text;
                    data_table.Rows.Add(data_row);
                }
            }
            return data_table;
        }

        /// <summary>
        /// Writes the table below the sheet's last used row: a row of column names, then the table's rows.
        /// The sheet is found by its index; sheet_name is its name.
        /// </summary>
        public void Add_table(DataTable data_table, int sheet_index, string sheet_name, bool bold_first_line = false)
        {
            ExcelWorksheet worksheet = sheets[sheet_index - 1];
            int row = Next_free_row(worksheet);

            for (int column = 0; column < data_table.Columns.Count; column++)
            {
                worksheet.Cells[row, column + 1].Value = data_table.Columns[column].ColumnName;
                if (bold_first_line)
                    worksheet.Cells[row, column + 1].Style.Font.Bold = true;
            }

            foreach (DataRow data_row in data_table.Rows)
            {
                row++;
                for (int column = 0; column < data_table.Columns.Count; column++)
                    worksheet.Cells[row, column + 1].Value = data_row[column] == DBNull.Value ? null : data_row[column];
            }
        }

        /// <summary>
        /// Writes the values as one row below the sheet's last used row. With convert_numbers, a value that
        /// reads as a number is written as a number, not as text.
        /// </summary>
        public void Add_row(int sheet_index, List<string> row_values, bool convert_numbers)
        {
            ExcelWorksheet worksheet = sheets[sheet_index - 1];
            int row = Next_free_row(worksheet);

            for (int column = 0; column < row_values.Count; column++)
            {
                double number;
                if (convert_numbers && double.TryParse(row_values[column], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    worksheet.Cells[row, column + 1].Value = number;
                else
                    worksheet.Cells[row, column + 1].Value = row_values[column];
            }
        }

        /// <summary>
        /// Saves the workbook as file_path\file_name (".xlsx" is added when the name lacks it). An existing
        /// file is replaced only when override_file is true; otherwise an IOException is thrown.
        /// </summary>
        public void Save_excel(string file_path, string file_name, bool override_file)
        {
            if (!file_name.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
                file_name += ".xlsx";
            string full_path = Path.Combine(file_path, file_name);
            if (!override_file && File.Exists(full_path))
                throw new IOException("The file '" + full_path + "' already exists.");
            package.SaveAs(new FileInfo(full_path));
        }

        /// <summary>
        /// Drops the workbook held in memory (nothing is saved).
        /// </summary>
        public void Release_excel()
        {
            if (package != null)
            {
                package.Dispose();
                package = null;
            }
            sheets.Clear();
        }

        private static int Next_free_row(ExcelWorksheet worksheet)
        {
            return worksheet.Dimension == null ? 1 : worksheet.Dimension.End.Row + 1;
        }
    }
}
