/*
 * Loads the tables of a Jet OLE DB database file into ListBox_Tables and the chosen table into
 * TBL_ACCESS, which is bound to DataGrid1. Edits, new rows and deletions are then written back
 * through commands or the adapter. Static Class_References fields carry the shared state: the
 * database, the table, its key column, and the key value, key type and column that
 * DataGrid1_CurrentCellChanged captures before UpdateCell or Remove_Record run. Load_Tables must
 * run first, because it opens the shared connection. Other paths search rows, list duplicate or
 * missing keys, copy columns, copy, rename or rebuild tables from a default file, and save column
 * order in the registry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;

namespace IxdaRix
{
    /// <summary>
    /// Interaction logic for Page_Access.xaml
    /// </summary>
    public partial class Page_Access : Page
    {
        /// <summary>
        /// Static events that other windows subscribe to. Every one except Evn_TriggerCloseInfo is
        /// raised here without a null check, so each needs a subscriber by the time it is raised.
        /// </summary>
        public static event EventHandler EvnAccess_TriggerFindNext;
        public static event EventHandler EvnAccess_TriggerHideNext;
        public static event EventHandler EvnAccess_TriggerAddrecordStatus;
        public static event EventHandler EvnAccess_TriggerDuplicateCheck;
        public static event EventHandler EvnAccess_TriggerMissingCheck;
        public static event EventHandler Evn_TriggerCloseInfo;
 
        /// <summary>
        /// Raised here after a table is copied, renamed, dropped or given a primary key.
        /// </summary>
        public static event EventHandler EvnAccess_TriggerUpdateDB;

        /// <summary>
        /// The working table's connection, data table, adapter and builder. open_Connection reopens
        /// the connection for each table, and Load_Selected_Table replaces the adapter and builder
        /// on every load.
        /// </summary>
        OleDbConnection OLEConnection_ACCESS = new OleDbConnection();
        System.Data.DataTable TBL_ACCESS = new System.Data.DataTable();
        OleDbDataAdapter Adapter_ACCESS = new OleDbDataAdapter();
        OleDbCommandBuilder Builder_ACCESS = new OleDbCommandBuilder();

        /// <summary>
        /// GetPKsourceTBL points this connection at the default copy of the database and closes it
        /// again before returning.
        /// </summary>
        OleDbConnection OLEConnection_sourceDB = new OleDbConnection();
        System.Data.DataTable TBL_sourceDB = new System.Data.DataTable();
        OleDbDataAdapter Adapter_sourceDB = new OleDbDataAdapter();
        OleDbCommandBuilder Builder_sourceDB = new OleDbCommandBuilder();

        /// <summary>
        /// Connection for index schema reads. GetIndexCols and GetSourceTBLIndexCols each set its
        /// string, open it and close it again.
        /// </summary>
        OleDbConnection OLEConnection_TEMP = new OleDbConnection();
        System.Data.DataTable TBL_TEMP = new System.Data.DataTable();
        OleDbDataAdapter Adapter_TEMP = new OleDbDataAdapter();
        OleDbCommandBuilder Builder_TEMP = new OleDbCommandBuilder();


        /// <summary>
        /// Key column of the table in the default database. It is set before InsertFromDefault
        /// runs, because that method skips this column's index and adds it as the primary key
        /// instead.
        /// </summary>
        string PKname;

        /// <summary>
        /// The pending row made by the last add. UpdateNewRow and the paste handlers write into it.
        /// </summary>
        DataRow newRow;
        /// <summary>
        /// Row remembered by the copy command. Paste and add-paste take their values from it.
        /// </summary>
        DataRow sourceRow;
        int copyIntRow;

        /// <summary>
        /// Name of the primary-key index in the default database. GetPKsourceTBL finds it and
        /// InsertFromDefault reuses it as the constraint name.
        /// </summary>
        string PK_indexname;
        List<string> listTBLindex = new List<string>();


        /// <summary>
        /// Starts the shared lists empty and hooks this page's handlers to static events of the
        /// main window and of the find, default-list, info and message windows. Those events then
        /// drive loading, searching, reloading, and renaming or copying tables.
        /// </summary>
        public Page_Access()
        {
            InitializeComponent();

            // The lists are created here because Find_This, GetIndexCols and GetSourceTBLIndexCols
            // only Clear and Add to them.
            Class_References.List_pkeys = new List<string>();
            Class_References.List_Indexes = new List<string>();
            Class_References.ListSourceTBL_Indexes = new List<string>(); 

            Window_Find.EvnAccess_TriggerFind += Find_This;

            MainWindow.Event_SelectAccessDB += Load_Tables;

            Window_DefaultList.EvnAccess_TriggerUpdateDefaults += RunSelectedtblList;

            Window_Info.Evn_ReloadTableAccess += UpdateTable;

            Window_MessageBox.EvnAccess_TriggerRenameTBL += RenameTBL; 
            Window_MessageBox.EvnAccess_TriggerCopyTBL += CopyTBL; 


            // No column has been copied yet, so the header menu keeps its paste entry hidden.
            Class_References.Copy_Col = false;
        }

        #region Main_Functions


        /// <summary>
        /// Set by mnuBatchLoad_Click when a batch-load window is already open.
        /// </summary>
        bool running = false;

        /// <summary>
        /// Fills the table list from the schema and then opens the shared connection. The
        /// restriction array follows the Tables schema order: catalog, schema, table name, table
        /// type. Setting index 3 to Table keeps only rows of that type, and column 2 of each result
        /// row is the table name.
        /// </summary>
        private void Load_Tables()
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory("System.Data.OleDb");
            ListBox_Tables.Items.Clear();

            System.Data.DataTable schemaTable = null;
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Class_References.Access_DB_Selected;
                string[] restrictions = new string[4];
                restrictions[3] = "Table";
                connection.Open();
                schemaTable = connection.GetSchema("Tables", restrictions);
                connection.Close();
            }

            // List_TBL holds the table names here; Load_Selected_Table later refills it with the
            // loaded table's column names.
            Class_References.List_TBL = new List<string>();
            foreach (DataRow row in schemaTable.Rows)
            {
                ListBox_Tables.Items.Add(row[2].ToString());
                Class_References.List_TBL.Add(row[2].ToString()); 
            }
            open_Connection(); 
        }

        /// <summary>
        /// Closes the shared connection if it is open, because a connection string can only be
        /// changed while the connection is closed. It then points the connection at the selected
        /// file and opens it again.
        /// </summary>
        private void open_Connection()
        {
            if (OLEConnection_ACCESS.State == System.Data.ConnectionState.Open)
            {
                OLEConnection_ACCESS.Close();
            }

            string ACCESS_DB = Class_References.Access_DB_Selected;

            OLEConnection_ACCESS.ConnectionString =
                  "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ACCESS_DB + ";Persist Security Info=False";
            OLEConnection_ACCESS.Open();

            // ItemsSource is cleared first, since Items.Clear is not allowed while the grid is
            // bound to a source.
            DataGrid1.ItemsSource = null;
            DataGrid1.Items.Clear();
        }

        /// <summary>
        /// Clearing ListBox_Tables in Load_Tables also raises this event with nothing selected,
        /// which is why the early return is needed.
        /// </summary>
        private void ListBox_Tables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ListBox_Tables.SelectedItem == null)
            {
                return;
            }

            open_Connection();

            // Both fields get the same name. The update, delete, key and column-paste code reads
            // Selected_TBL, while the load, column-order and rebuild code reads
            // Access_tbl_Selected.
            Class_References.Selected_TBL = null;
            Class_References.Selected_TBL = ListBox_Tables.SelectedItem.ToString();
            Class_References.Access_tbl_Selected = ListBox_Tables.SelectedItem.ToString();

            Load_Selected_Table();
            Sort_DataGrid();
        }

        /// <summary>
        /// Reloads the table selected in the list the same way a selection change does.
        /// Window_Info's reload event and RunSelectedtblList call it.
        /// </summary>
        internal void UpdateTable()
        {
            if (ListBox_Tables.SelectedItem == null)
            {
                return;
            }

            open_Connection();

            Class_References.Selected_TBL = null;
            Class_References.Selected_TBL = ListBox_Tables.SelectedItem.ToString();
            Class_References.Access_tbl_Selected = ListBox_Tables.SelectedItem.ToString();

            Load_Selected_Table();
            Sort_DataGrid();
        }

        /// <summary>
        /// Orders the grid's columns after each load. REFERENCE goes first, then the positions
        /// saved by DataGrid1_ColumnReordered are applied, and those can move REFERENCE away from
        /// the front again.
        /// </summary>
        private void Sort_DataGrid()
        {
            //if tbl contains column - "REFERENCE"
            //make displayindex 0
            for (int i = 0; i < DataGrid1.Columns.Count; i++)
            {
                // Headers hold doubled underscores, but REFERENCE has none, so the raw header
                // compares directly.
                if (DataGrid1.Columns[i].Header.ToString() == "REFERENCE")
                {
                    DataGrid1.Columns[i].DisplayIndex = 0;
                    break;
                }
            }

            // The positions that DataGrid1_ColumnReordered saved are applied lowest first. A name
            // or position that the table no longer has is passed over.
            var DBname = Path.GetFileName(Class_References.Access_DB_Selected);
            // The key path is built from the file name only, so same-named files in different
            // folders share saved positions. The key is null when no column of this table was ever
            // moved, and then nothing more is changed.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\NorveDex\IxdaRix\ColSortAccess" + @"\" + DBname + @"\" + Class_References.Access_tbl_Selected);
            if (rk != null)
            {
                // For example, saved values NAME=3, REFERENCE=0 and QTY=1 are applied in the order
                // REFERENCE to 0, QTY to 1, then NAME to 3.
                foreach (var saved in rk.GetValueNames().Select(n => new { name = n, position = Convert.ToInt32(rk.GetValue(n)) }).OrderBy(s => s.position))
                {
                    // Saved names have single underscores, so each header's doubled ones are
                    // undone before comparing; for example, PART__NO matches PART_NO.
                    DataGridColumn column = DataGrid1.Columns.FirstOrDefault(c => c.Header.ToString().Replace("__", "_") == saved.name);
                    if (column != null && saved.position < DataGrid1.Columns.Count)
                    {
                        column.DisplayIndex = saved.position;
                    }
                }
                rk.Close();
            }
        }

        /// <summary>
        /// Resets the cell and key state left over from the previous table and refills TBL_ACCESS
        /// from a SELECT * on the selected table. It then binds the table to the grid, finds its
        /// key column and lists its columns. Any failure is shown, and the cursor is still restored
        /// afterwards.
        /// </summary>
        private void Load_Selected_Table()
        {
            Class_References.PK_TBL = null;
            Class_References.PK_Value = null;
            Class_References.SelectedRowint = null;

            Class_References.SelectedColname = null;
            Class_References.OldValue = null;
            Class_References.NewValue = null;


            if (ListBox_Tables.SelectedItem == null)
            {
                return;
            }

            try
            {
                this.Cursor = Cursors.Wait;


                // Both rows and columns are removed, because a Fill into a table that still has
                // the old table's columns would add the new columns beside them.
                TBL_ACCESS.Clear();


                TBL_ACCESS.Rows.Clear();

                TBL_ACCESS.Columns.Clear();


                DataGrid1.ItemsSource = null;

                Adapter_ACCESS = new OleDbDataAdapter("SELECT * FROM [" + Class_References.Access_tbl_Selected + "]", OLEConnection_ACCESS);

                // The builder generates the INSERT, UPDATE and DELETE commands that
                // Adapter_ACCESS.Update uses, bracketing names so that columns with spaces work.
                // Its UPDATE and DELETE commands need a key or unique column in the result.
                Builder_ACCESS = new OleDbCommandBuilder(Adapter_ACCESS);
                Builder_ACCESS.QuotePrefix = "[";
                Builder_ACCESS.QuoteSuffix = "]";

                Adapter_ACCESS.Fill(TBL_ACCESS);


                // Binding TBL_ACCESS makes the grid generate its columns, and each one passes
                // through DataGrid1_AutoGeneratingColumn.
                DataGrid1.SetBinding(DataGrid.ItemsSourceProperty, new System.Windows.Data.Binding() { Source = TBL_ACCESS });

                // PK_TBL is an empty string when the table has no primary key;
                // DataGrid1_CurrentCellChanged then offers to create one.
                Class_References.PK_TBL = GetPK(Class_References.Selected_TBL);

                Class_References.List_TBL = new List<string>();
                Class_References.List_TBL.Clear();

                foreach (DataGridBoundColumn col in DataGrid1.Columns)
                {
                    // Header underscores are undone so that List_TBL holds the real column names.
                    var header = col.Header.ToString().Replace("__", "_");
                    Class_References.List_TBL.Add(header); 
                }

            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Error in Database. System can not load table.  \n" + ex.Message, "Error",  MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            this.Cursor = Cursors.Arrow;
        }

        private void Datagrid1_CM_AddRecord(object sender, RoutedEventArgs e)
        {
            Add_New_Record();
        }

        /// <summary>
        /// Starts a new row with a placeholder key of -10000, as text or as a number depending on
        /// PK_Type, adds it to TBL_ACCESS, and selects and focuses it. NewRecord is set first so
        /// that committed cell edits go to UpdateNewRow and selection changes skip the status
        /// update until the row is saved.
        /// </summary>
        private void Add_New_Record()
        {

            Class_References.NewRecord = true;


            try
            {
                newRow = TBL_ACCESS.NewRow();

                // PK_Type is set by DataGrid1_CurrentCellChanged and is not reset when a table
                // loads. Any value other than String takes the numeric placeholder.
                if (Class_References.PK_Type == "String")
                {
                    newRow[Class_References.PK_TBL] = "-10000";
                }
                else
                {
                    newRow[Class_References.PK_TBL] = -10000;
                }

                TBL_ACCESS.Rows.Add(newRow);

                // The new row's own item is selected: in a sorted grid it may stand anywhere.
                DataGrid1.SelectedItem = DataGrid1.Items.Cast<DataRowView>().First(item => item.Row == newRow);
                // The scroll uses col_index, the column that Find_This last set.
                DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);

                // Focus is moved on from the new row's container so the user can start entering
                // values in it.
                DataGridRow rowcont = (DataGridRow)DataGrid1.ItemContainerGenerator.ContainerFromItem(DataGrid1.Items[DataGrid1.SelectedIndex]);
                rowcont.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                // GetIndexCols runs only at the end of a successful add, so the catch below lists
                // the unique columns found by the previous successful add.
                GetIndexCols();
            }
            catch
            {

                string colNames = "";

                // Each name is followed by a comma and two spaces, so CODE and NAME give "CODE,
                // NAME,  ".
                foreach (string val in Class_References.List_Indexes)
                {
                    colNames = colNames + val + ",  ";
                }

                MessageBox.Show("Can not create new index number in columns \n" + colNames + "\nDuplicate must be removed before new record can be added", "Record Add Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                // NewRecord is cleared again so that cell edits go back to UpdateCell.
                Class_References.NewRecord = false;
            }
        }


        /// <summary>
        /// Lists the columns of every unique index on the selected table into List_Indexes. The
        /// Indexes schema gives one row per indexed column, so a unique index over two columns adds
        /// both, and the primary key, being unique, adds its column too. Restriction index 4 is the
        /// table name.
        /// </summary>
        private void GetIndexCols()
        {
            Class_References.List_Indexes.Clear();

            string ACCESS_DB = Class_References.Access_DB_Selected;

            OLEConnection_TEMP.ConnectionString =
                      "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ACCESS_DB + ";Persist Security Info=False";
            OLEConnection_TEMP.Open();


            DataTable schema = OLEConnection_TEMP.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes, new object[] { null, null, null, null, Class_References.Access_tbl_Selected });
            foreach (DataRow row in schema.Rows)
            {
                // UNIQUE is compared by its text, True.
                if (row["UNIQUE"].ToString() == "True")
                {
                    Class_References.List_Indexes.Add(row["COLUMN_NAME"].ToString());
                }
            }

            OLEConnection_TEMP.Close(); 
        }

        #endregion

        #region update_tbl

        /// <summary>
        /// Captures details of the cell that just became current: the column name, its display
        /// position, the row's place in the view, the old value, the row's key value and the key's
        /// type. If the key column is missing, the user is asked whether to create a primary key.
        /// </summary>
        private void DataGrid1_CurrentCellChanged(object sender, EventArgs e) //Row and col
        {
            var cellInfo = DataGrid1.CurrentCell;
            DataGridColumn column = cellInfo.Column;

            if (column != null)
            {
                var header = column.Header.ToString().Replace("__", "_");
                Class_References.SelectedColname = header;

                Class_References.SelectedColindex = column.DisplayIndex;
                // SelectedRowint is the row's index among the grid's items, in the sorted view
                // order, and is stored as text.
                Class_References.SelectedRowint = DataGrid1.Items.IndexOf(DataGrid1.CurrentItem).ToString();


                DataGridBoundColumn c = cellInfo.Column as DataGridBoundColumn;
                // The old value is read by copying the column's binding onto a throwaway element
                // whose DataContext is the row, so that Tag receives the bound value. A null Tag
                // leaves the previous OldValue in place.
                var content = new FrameworkElement { DataContext = cellInfo.Item };
                BindingOperations.SetBinding(content, FrameworkElement.TagProperty, c.Binding);
                if (content.Tag != null)
                {
                    Class_References.OldValue = content.Tag.ToString();
                }


                // IndexOf returns -1 when PK_TBL is empty or is not a column of TBL_ACCESS.
                int index_PK = TBL_ACCESS.Columns.IndexOf(Class_References.PK_TBL);

                if (index_PK != -1)
                {
                    // The key is read from the same view row, so PK_Value belongs to the row shown
                    // even after sorting.
                    Class_References.PK_Value =
                    ((DataGrid1.Items[Convert.ToInt32(Class_References.SelectedRowint)] as DataRowView).Row.ItemArray[index_PK]).ToString();


                    // PK_Type is the .NET type name of the key value in the table's first row, for
                    // example Int32 for a number key or String for a text key. UpdateCell,
                    // Remove_Record, Find_This and the add methods branch on it.
                    Type fieldPK = TBL_ACCESS.Rows[0][GetPK(Class_References.Selected_TBL)].GetType();
                    Class_References.PK_Type = fieldPK.Name;
                    Console.WriteLine("PK Type: " + Class_References.PK_Type);
                }
                else
                {
                    MessageBoxResult result = MessageBox.Show("Primary Key for  table is missing.\nDo you want to create Primary Key", "Table Error", MessageBoxButton.YesNo, MessageBoxImage.Hand);
                    if (result == MessageBoxResult.Yes)
                    {
                        // CreatePrimaryKey uses a REFERENCE or ID column if the table has one.
                        CreatePrimaryKey();
                    }

                    // SelectedColType is set here only for a table with no key; UpdateCell sets it
                    // again itself.
                    Class_References.SelectedColType = TBL_ACCESS.Columns[Class_References.SelectedColname].DataType.Name;
                    Console.WriteLine("Col Type: " + Class_References.SelectedColType);

                }
            }
        }

        #endregion



        /// <summary>
        /// While no new row is pending, every selection change refreshes RecordCount and raises the
        /// add-record status event.
        /// </summary>
        private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!Class_References.NewRecord)
            {

                Class_References.NewUpdated = true;
                Class_References.RecordCount = TBL_ACCESS.Rows.Count;
                Console.WriteLine("selected changed");

                EvnAccess_TriggerAddrecordStatus();
            }
        }

        /// <summary>
        /// Records what kind of element the cell edits with. For a checkbox, its ToString text
        /// looks like System.Windows.Controls.CheckBox Content: IsChecked:True. Splitting that on
        /// colons puts True or False in the third part, which is the state before the click.
        /// </summary>
        private void DataGrid1_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            FrameworkElement cellContent = e.Column.GetCellContent(e.Row);

            Console.WriteLine(cellContent.GetType());

            Class_References.CellType = cellContent.GetType();
            Class_References.CellTypeValue = cellContent.ToString();

            Console.WriteLine(Class_References.CellType);
            Console.WriteLine(Class_References.CellTypeValue);

            if (Class_References.CellType.ToString() == "System.Windows.Controls.CheckBox")
            {
                var textSplit = Class_References.CellTypeValue.Split(':');
                Class_References.CellValue = textSplit[2];
            }

        }

        /// <summary>
        /// Works out the committed value: the typed text for a text cell, or, for a checkbox, the
        /// opposite of the state captured at BeginningEdit, so True becomes false. A cancelled edit
        /// leaves NewValue null, which UpdateCell and UpdateNewRow's value step both skip. The
        /// value then goes to UpdateCell for an existing row or to UpdateNewRow for the pending
        /// row.
        /// </summary>
        private void DataGrid1_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            Class_References.NewValue = null;

            if (e.EditAction == DataGridEditAction.Commit)
            {
                DataGridBoundColumn column = e.Column as DataGridBoundColumn;
                if (column != null)
                {
                    var bindingPath = (column.Binding as Binding).Path.Path;

                    // CellType is the one that DataGrid1_BeginningEdit stored, and any cell that
                    // is not a checkbox is read as a TextBox.
                    if (Class_References.CellType.ToString() == "System.Windows.Controls.CheckBox")
                    {
                        if (Class_References.CellValue.ToString() == "True")
                        {
                            Class_References.NewValue = "false";
                        }
                        else
                        {
                            Class_References.NewValue = "true";
                        }
                    }
                    else
                    {
                        System.Windows.Controls.TextBox editedTextbox = e.EditingElement as System.Windows.Controls.TextBox;
                        Class_References.NewValue = editedTextbox.Text;
                    }
                }
            }


            if (!Class_References.NewRecord)
            {
                UpdateCell();
            }
            else
            {
                UpdateNewRow();
            }

        }

        /// <summary>
        /// Writes NewValue into the current cell's column of the row whose key is PK_Value, using
        /// one parameterized UPDATE. The key is sent as text when PK_Type is String and as Int32
        /// otherwise. The value is sent as text, as a Boolean, or converted to the column's type.
        /// An empty or null NewValue writes nothing. Errors inside a branch show the whole
        /// exception, and the outer catch covers the column lookup.
        /// </summary>
        private void UpdateCell()
        {
            Console.WriteLine(OLEConnection_ACCESS.State.ToString());

            OleDbCommand UPDATECell = new OleDbCommand();

            try
            {
                // The indexer returns null for a name that is not a column, and reading DataType
                // then throws into the outer catch.
                DataColumn selectedColumn = TBL_ACCESS.Columns[Class_References.SelectedColname];
                Class_References.SelectedColType = selectedColumn.DataType.Name;

                if (Class_References.PK_Type == "String")
                {
                    if (Class_References.SelectedColType == "String")
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            try
                            {
                                string pkValue = Convert.ToString(Class_References.PK_Value);

                                UPDATECell.Connection = OLEConnection_ACCESS;
                                // OLE DB binds the ? markers by position and ignores the parameter
                                // names, so the value must be added before the key.
                                UPDATECell.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = ?" +
                                                         " where " + Class_References.PK_TBL + " = ?";
                                UPDATECell.Parameters.AddWithValue("@NewValue", Class_References.NewValue);
                                UPDATECell.Parameters.AddWithValue("@PKValue", pkValue);

                                UPDATECell.ExecuteNonQuery();
                            }
                            catch (System.Exception ex)
                            {
                                MessageBox.Show("Microsoft Error - " + ex, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                    }
                    else if (Class_References.SelectedColType == "Boolean")
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            try
                            {
                                string pkValue = Convert.ToString(Class_References.PK_Value);

                                UPDATECell.Connection = OLEConnection_ACCESS;
                                UPDATECell.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = ?" +
                                                         " where " + Class_References.PK_TBL + " = ?";
                                // Convert.ToBoolean reads true and false in any letter case, which
                                // covers the lowercase text that CellEditEnding writes for
                                // checkboxes.
                                UPDATECell.Parameters.AddWithValue("@NewValue", Convert.ToBoolean(Class_References.NewValue));
                                UPDATECell.Parameters.AddWithValue("@PKValue", pkValue);

                                UPDATECell.ExecuteNonQuery();
                            }
                            catch (System.Exception ex)
                            {
                                MessageBox.Show("Microsoft Error - " + ex, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            try
                            {
                                string pkValue = Convert.ToString(Class_References.PK_Value);
                                // Under a text key, any column that isn't String or Boolean gets
                                // the value converted to the column's own type.
                                object NewValue = Convert.ChangeType(Class_References.NewValue, selectedColumn.DataType, System.Globalization.CultureInfo.InvariantCulture);

                                // The conversion above uses the invariant culture, so text such as
                                // 12.5 converts the same way on any machine locale, while text
                                // such as abc throws and is shown.
                                UPDATECell.Connection = OLEConnection_ACCESS;
                                UPDATECell.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = ?" +
                                                         " where " + Class_References.PK_TBL + " = ?";
                                UPDATECell.Parameters.AddWithValue("@NewValue", NewValue);
                                UPDATECell.Parameters.AddWithValue("@PKValue", pkValue);

                                UPDATECell.ExecuteNonQuery();
                            }
                            catch (System.Exception ex)
                            {
                                MessageBox.Show("Microsoft Error - " + ex, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                    }
                }
                else
                {
                    if (Class_References.SelectedColType == "String")
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            try
                            {
                                // A key whose text is not a whole number throws here and is shown
                                // by this branch's catch.
                                int pkValue = Convert.ToInt32(Class_References.PK_Value);

                                UPDATECell.Connection = OLEConnection_ACCESS;
                                UPDATECell.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = ?" +
                                                         " where " + Class_References.PK_TBL + " = ?";
                                UPDATECell.Parameters.AddWithValue("@NewValue", Class_References.NewValue);
                                UPDATECell.Parameters.AddWithValue("@PKValue", pkValue);

                                UPDATECell.ExecuteNonQuery();
                            }
                            catch (System.Exception ex)
                            {
                                MessageBox.Show("Microsoft Error - " + ex, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            try
                            {
                                int pkValue = Convert.ToInt32(Class_References.PK_Value);

                                UPDATECell.Connection = OLEConnection_ACCESS;
                                UPDATECell.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = ?" +
                                                         " where " + Class_References.PK_TBL + " = ?";
                                // With a number key, Boolean columns also come through this
                                // branch, and ChangeType reads true and false for them.
                                UPDATECell.Parameters.AddWithValue("@NewValue", Convert.ChangeType(Class_References.NewValue, selectedColumn.DataType, System.Globalization.CultureInfo.InvariantCulture));
                                UPDATECell.Parameters.AddWithValue("@PKValue", pkValue);

                                UPDATECell.ExecuteNonQuery();
                            }
                            catch (System.Exception ex)
                            {
                                MessageBox.Show("Microsoft Error - " + ex, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Error-Update " + ex.Message);
            }
        }

        /// <summary>
        /// Puts the edited value into the pending new row and then lets the adapter INSERT it with
        /// the builder's commands. The value goes into the column named SelectedColname, whatever
        /// the column's display position.
        /// </summary>
        private void UpdateNewRow()
        {
            if (!string.IsNullOrEmpty(Class_References.NewValue))
            {

                try
                {
                    // Assigning text to a typed column converts it. Text that cannot convert, such
                    // as abc for an Int32 column, throws and is shown, and the Update below still
                    // runs.
                    newRow[Class_References.SelectedColname] = Class_References.NewValue;
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            try
            {
                // The pending row is sent as an INSERT with every column, so a key still holding
                // the -10000 placeholder is stored with that value.
                Adapter_ACCESS.Update(TBL_ACCESS);
                // NewRecord is cleared only after a successful Update. If the Update fails, the
                // user is told why, the row stays pending and later edits go back through this
                // method.
                Class_References.NewRecord = false;
                Class_References.RecordCount = TBL_ACCESS.Rows.Count;

                // RecordCount is refreshed before the status event so that listeners read the new
                // count.
                EvnAccess_TriggerAddrecordStatus();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("New record not saved\n" + ex.Message, "Record Add Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Ending a row edit clears NewRecord, so later edits on that row go through UpdateCell.
        /// </summary>
        private void DataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            TBL_ACCESS.AcceptChanges();
            Adapter_ACCESS.Update(TBL_ACCESS);
            Class_References.NewRecord = false;
        }

        /// <summary>
        /// Reads the Primary_Keys schema on the shared connection, restricted by table name at
        /// index 2. It returns the first row's column name, or an empty string when the table has
        /// no key, and for a key over several columns only one column is returned. The connection
        /// must be open, which open_Connection ensures before each load.
        /// </summary>
        private string GetPK(string table)
        {
            if (OLEConnection_ACCESS != null)
            {
                DataTable dt = OLEConnection_ACCESS.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] { null, null, table });
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows[0]["COLUMN_NAME"].ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// WPF treats a single underscore in header text as an access-key marker and hides it, so
        /// each underscore is doubled to keep it visible; PART_NO becomes PART__NO. Apart from the
        /// REFERENCE check, every other header reader undoes this with Replace("__", "_").
        /// </summary>
        private void DataGrid1_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            var header = e.Column.Header.ToString();
            e.Column.Header = header.Replace("_", "__");
        }

        /// <summary>
        /// Opens a find window, whose find event runs Find_This.
        /// </summary>
        private void Datagrid1_CM_Find(object sender, RoutedEventArgs e) //Find
        {
            Window_Find FindPage = new Window_Find();
            FindPage.Show();
        }

        private void Datagrid1_CM_RemoveRecord(object sender, RoutedEventArgs e)
        {
            Remove_Record();
        }

        /// <summary>
        /// Deletes the current row. When PK_Value is empty, as it is right after a table load, only
        /// the local row is removed. Otherwise a DELETE by key runs on the database first, and the
        /// local row is removed after it.
        /// </summary>
        private void Remove_Record()
        {
            // The key parameter is sent as Int32 only when the key column is not text and the
            // captured key text parses as a whole number, as UPDATE does by PK_Type.
            bool isNum = Class_References.PK_Type != "String" && Int32.TryParse(Class_References.PK_Value, out _);

            string pkValue = "";

            int pkValue_int = -1;

            if (string.IsNullOrEmpty(Class_References.PK_Value))
            {
                var index = DataGrid1.SelectedIndex;

                DataGrid1.SelectedItem = DataGrid1.Items[index];

                var row = (DataRowView)DataGrid1.SelectedItem;

                // Deleting an Added row drops it from the table at once, while an existing row is
                // only marked Deleted.
                row.Delete();

                if (Class_References.NewRecord)
                {
                    Class_References.NewRecord = false;
                }

                Class_References.RecordCount = TBL_ACCESS.Rows.Count;

                EvnAccess_TriggerAddrecordStatus();
            }
            else
            {
                // For example, PK_Type Int32 with PK_Value 17 sends Int32 17, while PK_Value A17,
                // or any String key, sends the text.
                if (isNum)
                {
                    pkValue_int = Convert.ToInt32(Class_References.PK_Value);
                }
                else
                {
                    pkValue = Convert.ToString(Class_References.PK_Value);
                }


                OleDbCommand DELETERecord = new OleDbCommand();
                DELETERecord.Connection = OLEConnection_ACCESS;

                if (isNum)
                {
                    DELETERecord.CommandText = "DELETE FROM " + Class_References.Selected_TBL + " WHERE " + Class_References.PK_TBL + " = ?";
                    DELETERecord.Parameters.AddWithValue("@PKValue", pkValue_int);
                }
                else
                {
                    DELETERecord.CommandText = "DELETE FROM " + Class_References.Selected_TBL + " WHERE " + Class_References.PK_TBL + " = ?";
                    DELETERecord.Parameters.AddWithValue("@PKValue", pkValue);
                }
                DELETERecord.ExecuteNonQuery();



                var index = DataGrid1.SelectedIndex;

                DataGrid1.SelectedItem = DataGrid1.Items[index];

                var row = (DataRowView)DataGrid1.SelectedItem;

                row.Delete();

                // AcceptChanges runs after the local Delete, so the row leaves the table and the
                // adapter doesn't try to delete it a second time.
                TBL_ACCESS.AcceptChanges();
                Adapter_ACCESS.Update(TBL_ACCESS);

            }
        }

        /// <summary>
        /// Runs a search on its first call and steps to the next match on each later call. The
        /// first call collects the key of every row that matches Find_this in the selected column
        /// into List_pkeys and raises the find-next event. Every call then selects the row holding
        /// the current match, scrolls to it and focuses the searched cell. Once the last match has
        /// been shown, the list is cleared, Find_complete is reset and the hide-next event is
        /// raised.
        /// </summary>
        private void Find_This()
        {
            DataGrid1.SelectionMode = DataGridSelectionMode.Single;


            // col_index is set to the searched column's place in DataGrid1.Columns, and the scroll
            // and focus below use it.
            foreach (DataGridColumn col in DataGrid1.Columns)
            {
                var header = col.Header.ToString().Replace("__", "_");
                
                if (header == Class_References.SelectedColname)
                {
                    Class_References.col_index = DataGrid1.Columns.IndexOf(col);
                }
            }



            if (!Class_References.Find_complete)
            {
                Class_References.Found_ListCount = 0;
                Class_References.Find_Total = 0;


                System.Data.DataRow[] foundRows;


                // The match rule is picked from the column's type. Int32 columns use equality and
                // anything else uses a LIKE substring match on the value as text.
                Type columnType = TBL_ACCESS.Columns[Class_References.SelectedColname].DataType;

                // For example, searching 12 in an Int32 column QTY selects QTY = 12, while
                // searching 12 in a text column selects every value containing 12, such as A125.
                if (columnType == typeof(int))
                {
                    bool isNum = Int32.TryParse(Class_References.Find_this, out _);

                    if (isNum)
                    {
                        foundRows = TBL_ACCESS.Select(Class_References.SelectedColname + " = " + Class_References.Find_this);
                    }
                    else
                    {
                        MessageBox.Show("Value to search for must be numeric for this column", "Search Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                }
                else
                {
                    // Single quotes are doubled so that text like O'Neil stays inside the quoted
                    // pattern. A null Find_this searches for an empty string, which matches every
                    // non-null value.
                    string findText = (Class_References.Find_this ?? "").Replace("'", "''");
                    foundRows = TBL_ACCESS.Select("Convert(" + Class_References.SelectedColname + ", 'System.String') like '%" + findText + "%'");
                }

                Class_References.Find_Total = foundRows.Length;
                Class_References.List_pkeys.Clear();
                foreach (var foundRow in foundRows)
                {
                    // List_pkeys holds the matched keys as text, one per found row.
                    Class_References.List_pkeys.Add(foundRow[Class_References.PK_TBL].ToString());
                }

                if (Class_References.Find_Total > 0)
                {
                    Class_References.Find_complete = true;
                    Class_References.Found_ListCount = 0;

                    EvnAccess_TriggerFindNext();
                }
                else
                {
                    MessageBox.Show("Microsoft Access Database\nNo data was found for this search", "Find Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
            }
            else
            {

                // Trace for three matches: the first call shows match 0, and the next calls raise
                // Found_ListCount to 1 and then 2. After match 2 is shown, the check at the end
                // finds 3 > 3 false and resets the search. With a single match, the search resets
                // right after the first call.
                if (Class_References.Found_ListCount - 1 < Class_References.Find_Total)
                {
                    Class_References.Found_ListCount = Class_References.Found_ListCount + 1;
                }
                else
                {
                    MessageBox.Show("complete");
                    Class_References.List_pkeys.Clear();
                    Class_References.Find_complete = false;

                    EvnAccess_TriggerHideNext();

                    return;
                }

            }


            // The grid's items are scanned for the row whose key equals the current match,
            // comparing as text for a String key and as Int32 otherwise. itemIndex ends at that
            // row's position in the view.
            int itemIndex = 0;
            foreach (DataRowView item in DataGrid1.Items)
            {
                if (Class_References.PK_Type == "String")
                {
                    if (Convert.ToString(item.Row[Class_References.PK_TBL]) == Convert.ToString(Class_References.List_pkeys[Class_References.Found_ListCount]))
                    {
                        DataGrid1.SelectedItem = item.Row;
                        break;
                    }
                }
                else
                {
                    if (Convert.ToInt32(item.Row[Class_References.PK_TBL]) == Convert.ToInt32(Class_References.List_pkeys[Class_References.Found_ListCount]))
                    {
                        DataGrid1.SelectedItem = item.Row;

                        break;
                    }
                }
                itemIndex++;
            }

            // The view item at itemIndex is what ends up selected, whatever the loop set.
            DataGrid1.SelectedItem = DataGrid1.Items[itemIndex];

            DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);


            // Setting CurrentCell raises DataGrid1_CurrentCellChanged, which refreshes PK_Value
            // and the rest of the cell state for the found row.
            DataGrid1.CurrentCell = new DataGridCellInfo(DataGrid1.Items[itemIndex], DataGrid1.Columns[Class_References.col_index]);

            DataGridRow row = DataGrid1.ItemContainerGenerator.ContainerFromIndex(DataGrid1.SelectedIndex) as DataGridRow;

            // The cell is reached through its content's parent, and focusing it puts the keyboard
            // in the searched column.
            DataGridCell dgCell = DataGrid1.Columns[Class_References.col_index].GetCellContent(row).Parent as DataGridCell;

            dgCell.Focus();

            if (!(Class_References.Find_Total > (Class_References.Found_ListCount + 1)))
            {
                Class_References.List_pkeys.Clear();
                Class_References.Find_complete = false;

                EvnAccess_TriggerHideNext();
            }
        }

        private void Datagrid1_CM_CopyRecord(object sender, RoutedEventArgs e)
        {
            copyIntRow = DataGrid1.SelectedIndex;
            // The row is taken from the selected item, so it is the row shown even in a sorted
            // grid.
            sourceRow = ((DataRowView)DataGrid1.SelectedItem).Row;
        }

        private void Datagrid1_CM_PasteRecord(object sender, RoutedEventArgs e)
        {
            // The values of the copied row go into the row created by the last add. Both newRow
            // and sourceRow must already be set. The new row keeps its placeholder key, because
            // the copied key would clash with the original's unique key.
            object placeholderKey = newRow[Class_References.PK_TBL];
            newRow.ItemArray = sourceRow.ItemArray.Clone() as object[]; //Array of data
            newRow[Class_References.PK_TBL] = placeholderKey;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads as either Ctrl key held down while N is
        /// pressed.
        /// </summary>
        private void DataGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.N || Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.N)
            {
                Add_New_Record();
            }
        }

        private void CopyCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Ctrl+C copies the same way as the context menu.
            Datagrid1_CM_CopyRecord(sender, e);
        }

        private void PasteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Ctrl+V pastes the same way as the context menu.
            Datagrid1_CM_PasteRecord(sender, e);
        }

        private void DeleteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Remove_Record();
        }

        private void FindCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Window_Find FindPage = new Window_Find();
            FindPage.Show();
        }


        /// <summary>
        /// The add command only writes to the console; adding with Ctrl+N goes through
        /// DataGrid1_KeyDown.
        /// </summary>
        private void AddCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Console.WriteLine("add");
        }
        /// <summary>
        /// Copies the selected row, then adds a new row with the same values and the -10000
        /// placeholder key, and selects and focuses it. The row stays pending, with NewRecord true,
        /// until a committed cell edit sends it through UpdateNewRow.
        /// </summary>
        private void Datagrid1_CM_AddPasteRecord(object sender, RoutedEventArgs e)
        {
            Class_References.NewRecord = true;

            Datagrid1_CM_CopyRecord(sender, e);

            newRow = TBL_ACCESS.NewRow();
            newRow.ItemArray = sourceRow.ItemArray.Clone() as object[]; //Array of data

            if (Class_References.PK_Type == "String")
            {
                newRow[Class_References.PK_TBL] = "-10000";
            }
            else
            {
                newRow[Class_References.PK_TBL] = -10000;
            }

            TBL_ACCESS.Rows.Add(newRow);
            DataGrid1.SelectedItem = DataGrid1.Items.Cast<DataRowView>().First(item => item.Row == newRow);
            DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);

            DataGridRow rowcont = (DataGridRow)DataGrid1.ItemContainerGenerator.ContainerFromItem(DataGrid1.Items[DataGrid1.SelectedIndex]);
            rowcont.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

            EvnAccess_TriggerAddrecordStatus();
        }

        /// <summary>
        /// Remembers the column last under the mouse as the source, so the header menu can offer a
        /// paste into another column.
        /// </summary>
        private void Datagrid1_CM_CopyCol(object sender, RoutedEventArgs e)
        {
            Console.WriteLine(Class_References.SelectedColname);

            Class_References.CopyCol_name = Class_References.SelectedColname;
            Class_References.Copy_Col = true;
        }


        /// <summary>
        /// Runs one UPDATE without a WHERE clause, so every row of the table gets the target column
        /// set from the copied column, for example update T set OLDQTY = QTY. The table is then
        /// reloaded to show the result. Copy_Col is cleared only on success, so a failed paste can
        /// be tried again from the menu.
        /// </summary>
        private void Datagrid1_CM_PasteCol(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;

                OleDbCommand UPDATECol = new OleDbCommand();
                UPDATECol.Connection = OLEConnection_ACCESS;
                UPDATECol.CommandText = "update " + Class_References.Selected_TBL + " set " + Class_References.SelectedColname + " = " + Class_References.CopyCol_name;
                UPDATECol.ExecuteNonQuery();

                Class_References.Copy_Col = false;

                TBL_ACCESS.AcceptChanges();
                Adapter_ACCESS.Update(TBL_ACCESS);
               
                Load_Selected_Table();

                this.Cursor = Cursors.Arrow;
            }
            catch
            {
                MessageBox.Show("Paste Error\nColumn types might not be the same!", "Paste Error", MessageBoxButton.OK, MessageBoxImage.Hand);

                this.Cursor = Cursors.Arrow;
            }
        }


        /// <summary>
        /// Builds the duplicate list for the column last under the mouse, closes any open info
        /// windows, and then opens a new one. tbl_Duplicates, InfoFound and the heading text are
        /// all set before the window is created, so it can show them.
        /// </summary>
        private void Datagrid1_CM_FindDuplicates(object sender, RoutedEventArgs e)
        {
            Class_References.WindowInfoType = "Dup";
            FindDuplicateRows(TBL_ACCESS, Class_References.SelectedColname);

            if (Evn_TriggerCloseInfo != null)
            {
                Evn_TriggerCloseInfo(); // trigger all pages info close
            }

            Class_References.Window_Info_Function = "Duplicate values found in column";

            Window_Info InfoPage = new Window_Info();
            InfoPage.Show();

            EvnAccess_TriggerDuplicateCheck();
        }

        /// <summary>
        /// Fills tbl_Duplicates with every row whose value in colName occurs more than once. The
        /// first pass keeps one row for each value seen a second time, and the second pass collects
        /// every row whose value, as text, equals one of those. For example, values A, B, A, C, A
        /// give A as the repeated value and rows 1, 3 and 5 as duplicates, so InfoFound is 3. Each
        /// output row holds the row's key as Ref and the value as Value.
        /// </summary>
        public void FindDuplicateRows(System.Data.DataTable dTable, string colName)
        {
            Class_References.tbl_Duplicates = new System.Data.DataTable();
            Class_References.tbl_Duplicates.Columns.Add("Ref");
            Class_References.tbl_Duplicates.Columns.Add("Value");

            // hash holds the values already seen, and dupFound stops a value that appears three or
            // more times from being kept again.
            Hashtable hash = new Hashtable();
            Hashtable dupFound = new Hashtable();

            ArrayList repeatedValueRows = new ArrayList();
            ArrayList duplicateRows = new ArrayList();

            foreach (DataRow dRow in dTable.Rows)
            {
                if (hash.Contains(dRow[colName]))
                {
                    if (!dupFound.Contains(dRow[colName]))
                    {
                        repeatedValueRows.Add(dRow);
                        dupFound.Add(dRow[colName], string.Empty);
                    }
                }
                else
                {
                    hash.Add(dRow[colName], string.Empty);
                }
            }

            foreach (DataRow repeatedRow in repeatedValueRows)
            {
                foreach (DataRow tableRow in dTable.Rows)
                {
                    if ((tableRow[colName].ToString()) == (repeatedRow[colName].ToString()))
                    {
                        duplicateRows.Add(tableRow);
                    }
                }
            }

            Class_References.InfoFound = duplicateRows.Count;

            foreach (DataRow row in duplicateRows)
            {
                DataRow rw = Class_References.tbl_Duplicates.NewRow();
                rw[0] = row[Class_References.PK_TBL].ToString();
                rw[1] = row[colName].ToString();

                Class_References.tbl_Duplicates.Rows.Add(rw);
            }
        }

        /// <summary>
        /// Lists the key numbers in the range from the start box to the stop box, both included, that
        /// no row uses. For example, from 1 to 1000 checks 1 to 1000.
        /// </summary>
        private void Datagrid1_CM_Missing(object sender, RoutedEventArgs e)
        {
            Class_References.WindowInfoType = "Mis";

            this.Cursor = Cursors.Wait;

            Class_References.tbl_Missing = new System.Data.DataTable();
            Class_References.tbl_Missing.Columns.Add("Ref");
            Class_References.tbl_Missing.Columns.Add("Value");

            ArrayList missingFound = new ArrayList();

            // A box that is empty or not a whole number is reported, and nothing is searched.
            if (!Int32.TryParse(txt_mnu_startNo.Text, out int startingNo) || !Int32.TryParse(txt_mnu_stopNo.Text, out int stopingNo))
            {
                MessageBox.Show("From and to must be whole numbers", "Search Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.Cursor = Cursors.Arrow;
                return;
            }

            Console.WriteLine(txt_mnu_stopNo.Text);


            // Each number scans every row, so the work grows with the row count times the range
            // size; for example, 1000 numbers over 5000 rows is 5 million checks. A start above
            // the stop runs no step and shows an empty list.
            for (int i = startingNo; i <= stopingNo; i++)
            {
                var exists = TBL_ACCESS.Select().ToList().Exists(row => Convert.ToInt32(row[Class_References.PK_TBL]) == i);
                if (!exists)
                {
                    missingFound.Add(i);
                }
            }

            if (Evn_TriggerCloseInfo != null)
            {
                Evn_TriggerCloseInfo(); // trigger all pages info close
            }


            // Ref is a running count from 1 and Value is the missing number. For example, keys 1,
            // 2, 4 and 7 over 1 to 8 give 3, 5, 6 and 8, with Ref 1 to 4.
            int refNo = 1;
            foreach (var row in missingFound)
            {
                DataRow rw = Class_References.tbl_Missing.NewRow();

                rw[0] = refNo.ToString();
                rw[1] = row.ToString();
                Class_References.tbl_Missing.Rows.Add(rw);

                refNo++;
            }

            Class_References.InfoFound = missingFound.Count;

            Class_References.Window_Info_Function = " Missing records found in column";

            Window_Info InfoPage = new Window_Info();
            InfoPage.Show();

            EvnAccess_TriggerMissingCheck();

            this.Cursor = Cursors.Arrow;
        }

        private void columnHeader_Click(object sender, RoutedEventArgs e)
        {
            var header = sender as DataGridColumnHeader;
            if (header != null)
            {
                Console.WriteLine("click");
            }
        }

        /// <summary>
        /// Hovering over a header makes its column the selected one, so the header menu and the
        /// column actions work on the column last hovered, not on the current cell.
        /// </summary>
        private void Mouse_Over(object sender, MouseEventArgs e)
        {
            var header = sender as DataGridColumnHeader;

            var headerName = header.Content.ToString().Replace("__", "_");
            Class_References.SelectedColname = headerName;
        }

        private void Mouse_Leave(object sender, MouseEventArgs e)
        {
        }

        private void DataGrid1_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

        }


        /// <summary>
        /// Switches the shared context menu to its column entries, labelled with the hovered
        /// column's name. The missing-records entry appears only when that column is the key, and
        /// the paste entry only after a column has been copied.
        /// </summary>
        private void Mouse_right_Header(object sender, MouseButtonEventArgs e)
        {
            mnuCopyPate.Visibility = Visibility.Collapsed;
            mnuAdd.Visibility = Visibility.Collapsed;
            mnuCopy.Visibility = Visibility.Collapsed;
            mnuPaste.Visibility = Visibility.Collapsed;
            mnuRemove.Visibility = Visibility.Collapsed;
            s2.Visibility = Visibility.Collapsed;
            s3.Visibility = Visibility.Collapsed;


            txt_mnu_CopyCol.Text = "Copy column " + Class_References.SelectedColname;
            txt_mnu_FindDup.Text = "Find duplicates in column " + Class_References.SelectedColname;
            txt_mnu_Paste.Text = "Paste " + Class_References.CopyCol_name + " in column " + Class_References.SelectedColname;
            txt_mnu_Missing.Text = "Find missing records in " + Class_References.SelectedColname;

            mnuColCopy.Visibility = Visibility.Visible;

            mnuColFindDuplicates.Visibility = Visibility.Visible;

            if (Class_References.SelectedColname == Class_References.PK_TBL)
            {
                mnuColmissing.Visibility = Visibility.Visible;
            }
            else
            {
                mnuColmissing.Visibility = Visibility.Collapsed;
            }

            if (Class_References.Copy_Col)
            {
                mnuColPaste.Visibility = Visibility.Visible;
            }
            else
            {
                mnuColPaste.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Switches the shared context menu back to its row entries and hides the column entries.
        /// </summary>
        private void Mouse_right_row(object sender, MouseButtonEventArgs e)
        {
            mnuCopyPate.Visibility = Visibility.Visible;
            mnuAdd.Visibility = Visibility.Visible;
            mnuCopy.Visibility = Visibility.Visible;
            mnuPaste.Visibility = Visibility.Visible;
            mnuRemove.Visibility = Visibility.Visible;
            s2.Visibility = Visibility.Visible;
            s3.Visibility = Visibility.Visible;


            mnuColCopy.Visibility = Visibility.Collapsed;
            mnuColmissing.Visibility = Visibility.Collapsed;
            mnuColFindDuplicates.Visibility = Visibility.Collapsed;
            mnuColPaste.Visibility = Visibility.Collapsed;

        }

        /// <summary>
        /// Opens a batch-load window only when no open window is named WindowBatchLoad.
        /// </summary>
        private void mnuBatchLoad_Click(object sender, RoutedEventArgs e)
        {
            running = false;
            WindowCollection allWindows = Application.Current.Windows;
            foreach (var win in allWindows)
            {
                var window = win as Window;
                if (window.Name.ToString() == "WindowBatchLoad")
                {
                    running = true;
                }
            }

            if (!running)
            {
                var BatchLoadPage = new Window_BatchLoad();
                BatchLoadPage.Show();
            }
        }

        /// <summary>
        /// Only resets running; nothing is opened.
        /// </summary>
        private void ListBox_Tables_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            running = false;
            WindowCollection allWindows = Application.Current.Windows;
        }


        /// <summary>
        /// Sorting is left to the grid, and this handler only logs.
        /// </summary>
        private void Sort(object sender, DataGridSortingEventArgs e)
        {
            Console.WriteLine("sort");
        }

        /// <summary>
        /// Compacts a database through the JRO JetEngine COM object, called by late binding.
        /// CompactDatabase writes a compacted copy to a fixed temporary file, then the original
        /// file is deleted and the copy is moved into its place. Any failure shows one message, and
        /// a failure before File.Delete leaves the original file in place.
        /// </summary>
        public static void CompactAccessDB(string connectionString, string mdbfilename)
        {
            try
            {
                object objJRO = Activator.CreateInstance(Type.GetTypeFromProgID("JRO.JetEngine"));

                Object[] oParams = new object[2];
                oParams[0] = connectionString;
                oParams[1] = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + "C:\\Seltalor3\\database\\Temp.mdb" + ";Jet OLEDB:Engine Type=5"; //the engine type number represents the JET engine type ie. JET 4.0
                objJRO.GetType().InvokeMember("CompactDatabase", System.Reflection.BindingFlags.InvokeMethod, null, objJRO, oParams);

                File.Delete(mdbfilename);
                File.Move("C:\\Seltalor3\\database\\Temp.mdb", mdbfilename);


                System.Runtime.InteropServices.Marshal.ReleaseComObject(objJRO);
                objJRO = null;
            }
            catch
            {
                MessageBox.Show("Error fixing database!", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Rebuilds the selected table from the default database after the user confirms. The
        /// default table's unique columns and key are read first, because InsertFromDefault uses
        /// ListSourceTBL_Indexes, PKname and PK_indexname. The table is then dropped, copied and
        /// reindexed, and the shared connection is reopened before the reload.
        /// </summary>
        private void mnuLoadDefaultData_Click(object sender, RoutedEventArgs e)
        {
            // Source DB location
            GetSourceTBLIndexCols();

            MessageBoxResult result = MessageBox.Show("Are you sure you want to update the current\n" + Class_References.Access_tbl_Selected + " table with default values?", "Replace Table",
                                                      MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                PKname = GetPKsourceTBL(Class_References.Access_tbl_Selected);
                Console.WriteLine("Primary Col = " + PKname);

                DeleteTable();
                if (InsertFromDefault())
                {
                    MessageBox.Show("Selected table update completed", "Update Completed", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }

                open_Connection();
                Load_Selected_Table();
            }
        }


        /// <summary>
        /// Drops the selected table through its own connection. A failure is shown as a busy table
        /// and is not passed on, so callers go on to the copy step.
        /// </summary>
        private void DeleteTable()
        {
            string sourceConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Class_References.Access_DB_Selected + ";Persist Security Info=False";
            string tableName = Class_References.Access_tbl_Selected;

            using (OleDbConnection connection = new OleDbConnection(sourceConnection))
            {
                string query = "DROP TABLE " + tableName;
                OleDbCommand command = new OleDbCommand(query, connection);

                try
                {
                    connection.Open();
                    command.ExecuteNonQuery();
                    Console.WriteLine("Table " + tableName + " deleted successfully.");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Class_References.Access_tbl_Selected + " Table is busy.\nUpdate cant be performed!", "Update Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                    Console.WriteLine("An error occurred: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Copies the selected table from the default database into the working database, then adds
        /// back the unique indexes and the primary key that SELECT INTO leaves out. When the copy
        /// fails, the user is told and false is returned.
        /// </summary>
        private bool InsertFromDefault()
        {

            var DBname = Path.GetFileName(Class_References.Access_DB_Selected);
            Console.WriteLine(DBname);

            var sourcePath = @"c:\Seltalor3\database\default\" + DBname;

            string sourceConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourcePath + ";Persist Security Info=False";
            string destinationConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Class_References.Access_DB_Selected + ";Persist Security Info=False";

            // Open connections
            using (OleDbConnection sourceConn = new OleDbConnection(sourceConnection))
            {
                using (OleDbConnection destinationConn = new OleDbConnection(destinationConnection))
                {
                    sourceConn.Open();
                    destinationConn.Open();


                    // The statement runs on the default database and writes the new table into the
                    // working file named after IN. It fails if a table with that name still exists
                    // there, as happens when the drop before it failed.
                    string copyQuery = "SELECT * INTO [" + Class_References.Access_tbl_Selected + "] IN '" + Class_References.Access_DB_Selected + "' FROM [" + Class_References.Access_tbl_Selected + "]";
                    try
                    {
                        using (OleDbCommand copyCommand = new OleDbCommand(copyQuery, sourceConn))
                        {
                            copyCommand.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(Class_References.Access_tbl_Selected + " Table can not be copied from the default database.\nUpdate cant be performed!\n" + ex.Message, "Update Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                }
            }


            string destConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Class_References.Access_DB_Selected + ";Persist Security Info=False";
            // The using block closes the connection even when an index or key command throws.
            using (OleDbConnection destConn = new OleDbConnection(destConnection))
            {
                destConn.Open();


                int i = 0;

                // Index names are numbered only for non-key columns; for example, unique columns
                // REFERENCE as key, CODE and NAME give idx0 on CODE and idx1 on NAME. A unique
                // index over several columns comes back as separate single-column unique indexes.
                foreach (var col in Class_References.ListSourceTBL_Indexes)
                {
                    Console.WriteLine("Create Index = " + col);

                    if (col != PKname)
                    {
                        string createIndexQuery = "CREATE UNIQUE INDEX idx" + i + " ON " + Class_References.Access_tbl_Selected + " (" + col + ")";
                        OleDbCommand createIndexCommand = new OleDbCommand(createIndexQuery, destConn);
                        createIndexCommand.ExecuteNonQuery();

                        i++;
                    }
                }

                Console.WriteLine("Create PK with name = (" + PK_indexname + ") for column (" + PKname + ")");

                // The key constraint reuses the default table's key index name, taken from the
                // last GetPKsourceTBL call.
                string setPrimaryKeyQuery = "ALTER TABLE " + Class_References.Access_tbl_Selected + " ADD CONSTRAINT " + PK_indexname + " PRIMARY KEY (" + PKname + ")";
                OleDbCommand setPrimaryKeyCommand = new OleDbCommand(setPrimaryKeyQuery, destConn);
                setPrimaryKeyCommand.ExecuteNonQuery();

                destConn.Close();
            }

            Console.WriteLine("Data copied successfully.");
            return true;
        }


        /// <summary>
        /// Rebuilds every table named in a list file in the program's base directory, named AccTBL_
        /// plus the database file name plus .lst, with one table name per line. Each table gets its
        /// key read, its unique columns read, a drop and a copy, in that order. completed stays
        /// true only if every copy succeeds, so with three tables and the second failing, no
        /// completion message is shown.
        /// </summary>
        private void RunSelectedtblList()
        {
            var DBname = Path.GetFileName(Class_References.Access_DB_Selected);
            var path = AppDomain.CurrentDomain.BaseDirectory;
            var listpath = path + @"\AccTBL_" + DBname + ".lst";

            IEnumerable<string> lines = System.IO.File.ReadLines(listpath);
            bool completed = true;

            foreach (var line in lines)
            {
                Console.WriteLine(line);

                Class_References.Access_tbl_Selected = line;

                PKname = GetPKsourceTBL(Class_References.Access_tbl_Selected);
                GetSourceTBLIndexCols();
                DeleteTable();
                completed &= InsertFromDefault();
            }

            if (completed)
            {
                MessageBox.Show("Selected table list update completed", "Update Completed", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }


            // The table selected in the list is loaded again under its own name, not the last
            // listed table.
            UpdateTable();
        }

        /// <summary>
        /// Does what GetIndexCols does, but against the same-named file in the default folder,
        /// filling ListSourceTBL_Indexes for InsertFromDefault.
        /// </summary>
        private void GetSourceTBLIndexCols()
        {
            var DBname = Path.GetFileName(Class_References.Access_DB_Selected);
            Console.WriteLine(DBname);

            var sourcePath = @"c:\Seltalor3\database\default\" + DBname;

            Class_References.ListSourceTBL_Indexes.Clear();

            OLEConnection_TEMP.ConnectionString =
                      "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourcePath + ";Persist Security Info=False";
            OLEConnection_TEMP.Open();


            DataTable schema = OLEConnection_TEMP.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes, new object[] { null, null, null, null, Class_References.Access_tbl_Selected });
            foreach (DataRow row in schema.Rows)
            {
                if (row["UNIQUE"].ToString() == "True")
                {
                    Class_References.ListSourceTBL_Indexes.Add(row["COLUMN_NAME"].ToString());
                }
            }

            OLEConnection_TEMP.Close();
        }

        /// <summary>
        /// Reads the default table's key from the same-named file in the default folder. Indexes
        /// schema rows marked PRIMARY_KEY give PK_indexname, with the last such row winning, and
        /// the Primary_Keys schema gives the column that is returned. When there is no key,
        /// PK_indexname keeps its earlier value and an empty string is returned.
        /// </summary>
        private string GetPKsourceTBL(string table)
        {
            // The connection is closed first, since its string can only be set while it is closed.
            if (OLEConnection_sourceDB.State == System.Data.ConnectionState.Open) { OLEConnection_sourceDB.Close(); }

            var DBname = Path.GetFileName(Class_References.Access_DB_Selected);
            Console.WriteLine(DBname);

            var sourcePath = @"c:\Seltalor3\database\default\" + DBname;

            OLEConnection_sourceDB.ConnectionString =
                "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourcePath + ";Persist Security Info=False";
            OLEConnection_sourceDB.Open();


            DataTable indexes = OLEConnection_sourceDB.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes, new object[] { null, null, null, null, table });
            foreach (DataRow row in indexes.Rows)
            {
                if ((bool)row["PRIMARY_KEY"])
                {
                    PK_indexname = row["INDEX_NAME"].ToString();
                }
            }

            if (OLEConnection_sourceDB != null)
            {
                DataTable dt = OLEConnection_sourceDB.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] { null, null, table });
                if (dt.Rows.Count > 0)
                {
                    // The schema rows are already read, so the connection is closed first.
                    OLEConnection_sourceDB.Close();
                    return dt.Rows[0]["COLUMN_NAME"].ToString();
                }
            }
           
            OLEConnection_sourceDB.Close();
            return "";
        }

        private void mnuLoadList_Click(object sender, RoutedEventArgs e)
        {
            Window_DefaultList DefaultListPage = new Window_DefaultList();
            DefaultListPage.Show();
        }



        #region colReorder



        /// <summary>
        /// Saves the moved column's new DisplayIndex in the current user's registry under a key for
        /// the database file name and table, using the header with underscores undone as the value
        /// name. Only the moved column is stored: moving C from 2 to 0 saves C=0, while the columns
        /// it pushed along keep their older saved values. CreateSubKey opens the key or creates it.
        /// </summary>
        private void DataGrid1_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            var DBname = Path.GetFileName(Class_References.Access_DB_Selected);

            RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\NorveDex\IxdaRix\ColSortAccess" + @"\" + DBname + @"\" + Class_References.Access_tbl_Selected);

            var header = e.Column.Header.ToString().Replace("__", "_");

            var position = e.Column.DisplayIndex;

            rk.SetValue(header, position);
            rk.Close();



            Console.WriteLine("New Indx " + header + " - " + position);
        }


        #endregion

        #region TableOptions
        /// <summary>
        /// Opens the message window with MessageType set to CopyTBL; CopyTBL then runs from that
        /// window's copy event.
        /// </summary>
        private void mnuCopyTBL_Click(object sender, RoutedEventArgs e)
        {
            Class_References.MessageType = "CopyTBL";
            Window_MessageBox MessageBoxPage = new Window_MessageBox();
            MessageBoxPage.Show();
        }

        /// <summary>
        /// Opens the message window with MessageType set to RenameTBL; RenameTBL then runs from
        /// that window's rename event.
        /// </summary>
        private void mnuRenameTBL_Click(object sender, RoutedEventArgs e)
        {
            Class_References.MessageType = "RenameTBL";
            Window_MessageBox MessageBoxPage = new Window_MessageBox();
            MessageBoxPage.Show();
        }
        /// <summary>
        /// Copies the selected table to NewRenameTBLname. SELECT INTO with WHERE 1 = 0 creates an
        /// empty table with the same columns, INSERT copies every row, and then a primary key is
        /// added on REFERENCE, or on ID when there is no REFERENCE. For example, copying to PARTS2
        /// with REFERENCE runs ALTER TABLE PARTS2 ADD CONSTRAINT PARTS2 PRIMARY KEY(REFERENCE).
        /// Without either column, only a message is shown.
        /// </summary>
        private void CopyTBL()
        {
            string sourceDataSource = Class_References.Access_DB_Selected;
            string sourceConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceDataSource + ";Persist Security Info=False";

            string sourceTableName = Class_References.Access_tbl_Selected;
            string destinationTableName = Class_References.NewRenameTBLname;
            string primaryKey = null;

            if (!TBL_ACCESS.Columns.Contains("REFERENCE") && !TBL_ACCESS.Columns.Contains("ID"))
            {
                MessageBox.Show("REFERENCE or ID column dont exist in table\nSystem can not create Primary Key", "Primary Key Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                if (TBL_ACCESS.Columns.Contains("REFERENCE"))
                {
                    primaryKey = "REFERENCE";
                }
                else
                {
                    primaryKey = "ID";
                }

                using (OleDbConnection conn = new OleDbConnection(sourceConnection))
                {
                    conn.Open();


                    // Create a new table with a primary key
                    string createTableQuery = "SELECT * INTO " + destinationTableName + " FROM " + sourceTableName + " WHERE 1 = 0";
                    using (OleDbCommand command = new OleDbCommand(createTableQuery, conn))
                    {
                        command.ExecuteNonQuery();
                    }

                    // Copy data from the original table to the new table
                    string copyDataQuery = "INSERT INTO " + destinationTableName + " SELECT * FROM " + sourceTableName;
                    using (OleDbCommand command = new OleDbCommand(copyDataQuery, conn))
                    {
                        command.ExecuteNonQuery();
                    }

                    // Add the primary key to the new table
                    string addPrimaryKeyQuery = "ALTER TABLE " + destinationTableName + " ADD CONSTRAINT " + destinationTableName + " PRIMARY KEY(" + primaryKey + ")";
                    // The constraint is named after the new table, and adding it fails if the
                    // copied key column holds duplicates or nulls.
                    using (OleDbCommand command = new OleDbCommand(addPrimaryKeyQuery, conn))
                    {
                        command.ExecuteNonQuery();
                        Console.WriteLine("Primary key added successfully.");
                    }
                }

                EvnAccess_TriggerUpdateDB();
                Console.WriteLine("Table renamed successfully.");
            }
        }

        /// <summary>
        /// Moves the table to NewRenameTBLname with the same steps as CopyTBL, dropping the
        /// original after the rows are copied and before the key is added.
        /// </summary>
        private void RenameTBL()
        {
            string sourceDataSource = Class_References.Access_DB_Selected;
            string sourceConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceDataSource + ";Persist Security Info=False";

            string sourceTableName = Class_References.Access_tbl_Selected;
            string destinationTableName = Class_References.NewRenameTBLname;
            string primaryKey = null;

            if (!TBL_ACCESS.Columns.Contains("REFERENCE") && !TBL_ACCESS.Columns.Contains("ID"))
            {
                MessageBox.Show("REFERENCE or ID column dont exist in table\nSystem can not create Primary Key", "Primary Key Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            else
            {
                if (TBL_ACCESS.Columns.Contains("REFERENCE"))
                {
                    primaryKey = "REFERENCE";
                }
                else
                {
                    primaryKey = "ID";
                }
            }



            using (OleDbConnection conn = new OleDbConnection(sourceConnection))
            {
                conn.Open();


                // Create a new table with a primary key
                string createTableQuery = "SELECT * INTO " + destinationTableName + " FROM " + sourceTableName + " WHERE 1 = 0";
                using (OleDbCommand command = new OleDbCommand(createTableQuery, conn))
                {
                    command.ExecuteNonQuery();
                }

                // Copy data from the original table to the new table
                string copyDataQuery = "INSERT INTO " + destinationTableName + " SELECT * FROM " + sourceTableName;
                using (OleDbCommand command = new OleDbCommand(copyDataQuery, conn))
                {
                    command.ExecuteNonQuery();
                }

                // Drop the original table
                string dropTableQuery = "DROP TABLE " + sourceTableName;
                using (OleDbCommand command = new OleDbCommand(dropTableQuery, conn))
                {
                    command.ExecuteNonQuery();
                }

                // Add the primary key to the new table
                string addPrimaryKeyQuery = "ALTER TABLE " + destinationTableName + " ADD CONSTRAINT " + destinationTableName + " PRIMARY KEY(" + primaryKey + ")";
                using (OleDbCommand command = new OleDbCommand(addPrimaryKeyQuery, conn))
                {
                    command.ExecuteNonQuery();
                    Console.WriteLine("Primary key added successfully.");
                }
            }


            EvnAccess_TriggerUpdateDB();
            Console.WriteLine("Table renamed successfully.");
        }

        /// <summary>
        /// Drops the selected table after the user confirms. The update event is raised only when
        /// the drop succeeds, and a failure is shown with its message.
        /// </summary>
        private void mnuDeleteTBL_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Do you want to delete table " + Class_References.Access_tbl_Selected.ToString() + "?", "Delete Table",
                                      MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                string sourceDataSource = Class_References.Access_DB_Selected;
                string sourceConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceDataSource + ";Persist Security Info=False";

                string tableName = Class_References.Access_tbl_Selected.ToString();

                // Create your Access connection
                using (OleDbConnection conn = new OleDbConnection(sourceConnection))
                {
                    try
                    {
                        // Open the connection
                        conn.Open();

                        // Execute the SQL command
                        string sql = "DROP TABLE " + tableName;
                        using (OleDbCommand command = new OleDbCommand(sql, conn))
                        {
                            command.ExecuteNonQuery();
                            Console.WriteLine("Table '" + tableName + "' has been deleted successfully.");

                            EvnAccess_TriggerUpdateDB();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("An error occurred: " + ex.Message);
                        MessageBox.Show("Table " + tableName + " was not deleted.\n" + ex.Message, "Delete Table", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }

            }
        }

        /// <summary>
        /// Adds a primary key named after the table, on REFERENCE, or on ID when there is no
        /// REFERENCE; this runs when the user accepts the missing-key prompt. A failure is only
        /// written to the console, and the update event is then not raised.
        /// </summary>
        private void CreatePrimaryKey()
        {
            string sourceDataSource = Class_References.Access_DB_Selected;
            string sourceConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceDataSource + ";Persist Security Info=False";

            string tableName = Class_References.Access_tbl_Selected.ToString();
            string primaryKey = null;

            if (!TBL_ACCESS.Columns.Contains("REFERENCE") && !TBL_ACCESS.Columns.Contains("ID"))
            {
                MessageBox.Show("REFERENCE or ID column dont exist in table\nSystem can not create Primary Key", "Primary Key Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                if (TBL_ACCESS.Columns.Contains("REFERENCE"))
                {
                    primaryKey = "REFERENCE";
                }
                else
                {
                    primaryKey = "ID";
                }


                using (OleDbConnection conn = new OleDbConnection(sourceConnection))
                {
                    try
                    {
                        conn.Open();

                        // Add primary key
                        string sql = "ALTER TABLE " + tableName + " ADD CONSTRAINT " + tableName + " PRIMARY KEY(" + primaryKey + ")";
                        using (OleDbCommand command = new OleDbCommand(sql, conn))
                        {
                            command.ExecuteNonQuery();
                            Console.WriteLine("Primary key added successfully.");
                            EvnAccess_TriggerUpdateDB();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error: " + ex.Message);
                    }
                }
            }
        }


        #endregion TableOptions

        /// <summary>
        /// The set-defaults menu entry only reports that the feature is not available.
        /// </summary>
        private void Datagrid1_CM_SetDefaults(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Feature not available yet", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
