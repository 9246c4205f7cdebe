/*
 * Reads a comma-separated file the user picks and inserts its rows into the selected table of a
 * SQL Server or Access database. The click handler chooses the connection from
 * Class_References.Selected_View. It then loads the target table's schema into an empty DataTable
 * and adds one new row per data line, matching fields to the header's names. A command builder
 * creates the INSERT that Update sends. Table_Selected is also used by Window_MessageBox to name
 * the same table.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;

namespace IxdaRix
{
    /// <summary>
    /// Adds the records of a comma-separated text file, whose first line names the columns, to the
    /// selected table of the view showing.
    /// </summary>
    public partial class Window_BatchLoad : Window
    {
        public Window_BatchLoad()
        {
            InitializeComponent();

            // The shared selection is read once, at construction, so this label does not follow
            // later changes to the selection.
            txt_Table.Text = "Add records to table " + Table_Selected();
        }

        // Page_SQL keeps its table in Selected_TBL; Page_Access also in Access_tbl_Selected.
        internal static string Table_Selected()
        {
            // Any view other than "SQL" is treated as Access.
            return Class_References.Selected_View == "SQL" ? Class_References.Selected_TBL : Class_References.Access_tbl_Selected;
        }

        private void btn_Load_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Text files (*.txt;*.csv)|*.txt;*.csv|All files (*.*)|*.*";

            // ShowDialog returns a nullable bool, and cancelling or closing the dialog gives
            // false, so nothing is loaded.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            string table = Table_Selected();
            // Brackets let a table name with spaces work, and this SELECT also tells the command
            // builder which columns its INSERT covers.
            string query = "SELECT * FROM [" + table + "]";

            try
            {
                this.Cursor = Cursors.Wait;

                // The builder makes the INSERT that the adapter's Update sends for each new row.
                DbDataAdapter adapter;
                if (Class_References.Selected_View == "SQL")
                {
                    string connectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";" +
                                              "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password + ";Connect Timeout=10;User Instance=false;";
                    SqlDataAdapter adapterSQL = new SqlDataAdapter(query, connectionString);
                    // The builder attaches itself to the adapter when it is constructed, so the
                    // object need not be kept in a variable.
                    new SqlCommandBuilder(adapterSQL);
                    adapter = adapterSQL;
                }
                else
                {
                    string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Class_References.Access_DB_Selected + ";Persist Security Info=False";
                    OleDbDataAdapter adapterAccess = new OleDbDataAdapter(query, connectionString);
                    OleDbCommandBuilder builder = new OleDbCommandBuilder(adapterAccess);
                    // With these quote characters, the generated INSERT wraps column names in
                    // brackets.
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";
                    adapter = adapterAccess;
                }

                DataTable records = new DataTable();
                // FillSchema loads only columns, types and keys, with no rows, so every row added
                // below has state Added and Update inserts all of them.
                adapter.FillSchema(records, SchemaType.Source);

                string[] lines = File.ReadAllLines(dialog.FileName);
                // An empty file makes lines[0] throw, which the catch below reports.
                string[] columns = lines[0].Split(',');

                for (int i = 1; i < lines.Length; i++)
                {
                    if (string.IsNullOrWhiteSpace(lines[i]))
                    {
                        continue;
                    }

                    // Fields pair with header names by position; fields past the header are
                    // ignored, and columns with no field keep their defaults.
                    string[] values = lines[i].Split(',');
                    DataRow row = records.NewRow();

                    // The table converts each text to its column's type; an empty field is null.
                    for (int c = 0; c < columns.Length && c < values.Length; c++)
                    {
                        // Header names are trimmed, so " Age" matches column Age. A name the table
                        // lacks throws, which ends the load before Update runs, so no row is sent.
                        row[columns[c].Trim()] = values[c] == "" ? (object)DBNull.Value : values[c];
                    }

                    records.Rows.Add(row);
                }

                // Update returns the number of rows affected, here the count of rows inserted.
                int added = adapter.Update(records);
                txt_Result.Text = added + " records added to " + table;
                Console.WriteLine("Batch load: " + added + " records added to " + table);
            }
            catch (Exception ex)
            {
                txt_Result.Text = "";
                MessageBox.Show("Batch load error\n" + ex.Message, "Batch Load Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // This is reached after both the success path and the catch, which restores the normal
            // cursor.
            this.Cursor = Cursors.Arrow;
        }
    }
}
