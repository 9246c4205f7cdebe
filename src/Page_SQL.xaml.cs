/*
 * A WPF user control that lets a user browse the databases on a SQL Server instance and open one
 * table in an editable grid. In the grid the user can change, add, copy, find or delete records,
 * and the control can also copy, rename, delete or key whole tables and rebuild tables from
 * default Access files. Selecting a database fills the table list; selecting a table makes
 * Load_Table_Selected open Connection_SQL, fill TBL_SQL through Adapter_SQL, bind it to DataGrid1
 * and find its key column and key type. Grid events store the current column, row, key and old
 * value in the static Class_References state, and DataGrid1_CellEditEnding sends each new value to
 * UpdateCell, a direct UPDATE by key, or to UpdateNewRow, an adapter insert, depending on
 * Class_References.NewRecord. Other windows call back through static events subscribed in the
 * constructor, and this control raises its own static events to report record counts, search
 * progress and check results.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;


namespace IxdaRix
{
    /// <summary>
    /// Interaction logic for Page_SQL.xaml
    /// </summary>
    public partial class Page_SQL : UserControl
    {
        //Declarations for SQL connection
        SqlConnection Connection_SQL = new SqlConnection();
        /// <summary>
        /// Adapter_SQL and Builder_SQL are rebuilt by Load_Table_Selected for every table; the
        /// builder gives the adapter its insert, update and delete commands, so Adapter_SQL.Update
        /// can save TBL_SQL. Connection_SQL is left open after that load, and UpdateCell,
        /// Remove_Record and Datagrid1_CM_PasteCol run their commands on it.
        /// </summary>
        SqlDataAdapter Adapter_SQL = new SqlDataAdapter();
        /// <summary>
        /// TBL_SQL is the table the grid is bound to; its column types decide how UpdateCell
        /// converts an edited value and which kind of search Find_This runs.
        /// </summary>
        DataTable TBL_SQL = new DataTable();
        SqlCommandBuilder Builder_SQL = new SqlCommandBuilder();

        //Declarations for OLE connection to copy from default database
        OleDbConnection OLEConnection_sourceDB = new OleDbConnection();
        DataTable TBL_sourceDB = new DataTable();
        OleDbDataAdapter Adapter_sourceDB = new OleDbDataAdapter();
        OleDbCommandBuilder Builder_sourceDB = new OleDbCommandBuilder();

        //Declarations for OLE default database config to see what table resides in which DB
        OleDbConnection OLEConnection_ConfigDB = new OleDbConnection();
        /// <summary>
        /// TBL_ConfigDB keeps its columns between fills, since GetOLEDatabaseForSelected_TBL clears
        /// only its rows before filling the rows for the next table name.
        /// </summary>
        DataTable TBL_ConfigDB = new DataTable();
        OleDbDataAdapter Adapter_ConfigDB = new OleDbDataAdapter();
        OleDbCommandBuilder Builder_ConfigDB = new OleDbCommandBuilder();

        /// <summary>
        /// This set is used only by GetPKsourceTBLSQL, which points Connection_SQLsource at the
        /// database named "Default_" plus the selected one.
        /// </summary>
        SqlConnection Connection_SQLsource = new SqlConnection();
        SqlDataAdapter Adapter_SQLsource = new SqlDataAdapter();
        DataTable TBL_SQLsource = new DataTable();
        SqlCommandBuilder Builder_SQLsource = new SqlCommandBuilder();

        /// <summary>
        /// Connection_TEMP is opened and closed inside GetIndexCols on each call; its connection
        /// string is set only while it is closed.
        /// </summary>
        SqlConnection Connection_TEMP = new SqlConnection();
        SqlDataAdapter Adapter_TEMP = new SqlDataAdapter();


        /// <summary>
        /// newRow stays set after an add; while Class_References.NewRecord is true, every ended
        /// cell edit writes into this row and saves it through Adapter_SQL in UpdateNewRow.
        /// </summary>
        private DataRow newRow; //paste row- when records is added
        /// <summary>
        /// sourceRow holds a reference to the copied row, not its values, so a paste takes the
        /// values that row has at paste time.
        /// </summary>
        private DataRow sourceRow; // when records is copied-used for copy paste of records

        private int copyIntRow;

        List<string> TableNames = new List<string>();
        /// <summary>
        /// Turns true only after Attach_As_defaultDB has attached the default database.
        /// </summary>
        bool DefaultAttached = false;


        

        /// <summary>
        /// EventHandler here takes no arguments, as the handlers passed to it, such as Find_This
        /// and RunSelectedtblList, have none. These static events are raised with Invoke and no
        /// null check, so a listener must be attached before the add, find and check paths run, and
        /// listeners hear them from every Page_SQL.
        /// </summary>
        public static event EventHandler EvnSQL_TriggerFindNext;
        public static event EventHandler EvnSQL_TriggerHideNext;
        public static event EventHandler EvnSQL_TriggerAddrecordStatus;
        public static event EventHandler EvnSQL_TriggerDuplicateCheck;
        public static event EventHandler EvnSQL_TriggerMissingCheck;
        public static event EventHandler Evn_TriggerCloseInfo;


        /// <summary>
        /// PKname and PK_indexname carry the source table's key column and key index name from
        /// GetPKsourceTBL into InsertFromDefault, which builds the key constraint from them.
        /// </summary>
        string PKname;
        string PK_indexname;

        /// <summary>
        /// OLEDBforTBL is the Access file name picked by GetOLEDBforTBL; GetPKsourceTBL and
        /// InsertFromDefault both build their source path from it, so it must be set for the
        /// current table before they run.
        /// </summary>
        string OLEDBforTBL;
        /// <summary>
        /// Resets the shared key lists and the find and column-copy flags, and subscribes the page
        /// to the other windows' static events so they can call back into it. The databases are
        /// then listed only when a login name, password and instance name are all set; otherwise
        /// the page stays empty after the error box.
        /// </summary>
        public Page_SQL()
        {
            InitializeComponent();

            Class_References.List_pkeys= new List<string>();
            Class_References.List_Indexes = new List<string>();
            Class_References.Find_Active = false;
            Class_References.Copy_Col= false;

            Window_Find.EvnSQL_TriggerFind += new EventHandler(Find_This);
            Window_DefaultList.EvnSQL_TriggerUpdateDefaults += new EventHandler(RunSelectedtblList);
            Window_MessageBox.EvnSQL_TriggerRenameTBL += new EventHandler(RenameTBL);
            Window_MessageBox.EvnSQL_TriggerCopyTBL += new EventHandler(CopyTBL);
            Window_Info.Evn_ReloadTableSQL += new EventHandler(UpdateSQLTable);

            if (string.IsNullOrEmpty(Class_References.SQL_Username) || string.IsNullOrEmpty(Class_References.SQL_Password) || string.IsNullOrEmpty(Class_References.SQL_InstanceName))
            {
                string msg_Message = "Enter SQL Login name, Password and Instance Name to continue";
                string msg_Title = "SQL Login Error";

                MessageBoxButton msg_Button = MessageBoxButton.OK;
                MessageBoxImage msg_Icon = MessageBoxImage.Error;
                MessageBox.Show(msg_Message, msg_Title, msg_Button, msg_Icon);
            }
            else
            {
                Get_SQLDatabases();
            }
        }

        #region Init load
        /// <summary>
        /// Connects to the DB_SOFTCON_DATA database on the instance and adds the name of every
        /// database found in sys.databases to ListBox_SQLDB. Any failure, from a wrong instance or
        /// login to a missing DB_SOFTCON_DATA database, ends in the same catch and leaves the list
        /// as far as it was filled.
        /// </summary>
        internal void Get_SQLDatabases()
        {
            Console.WriteLine("Instance Name = " + Class_References.SQL_InstanceName);
            Console.WriteLine("User ID = " + Class_References.SQL_Username);

            string POSConnectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=DB_SOFTCON_DATA;" +
                "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password + ";Connect Timeout=10;User Instance=false;";


            try
            {
                //Get list of Databases on instance
                using (SqlConnection connection = new SqlConnection(POSConnectionString))
                {
                    connection.Open();

                    using (SqlCommand command = new SqlCommand("SELECT name from sys.databases", connection))
                    {
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ListBox_SQLDB.Items.Add(reader[0].ToString());
                            }
                        }
                    }
                    // A SortDescription with an empty property name sorts the list items
                    // themselves, so the database names show in alphabetical order.
                    ListBox_SQLDB.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("", ListSortDirection.Ascending));
                }
            }
            catch
            {
                //No connection - User need to specify database where system is installed to load tables              
                MessageBox.Show("Connection Error!\nCheck1 Instance Name, Login Name and Password", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Only DB_SOFTCON_DATA gets the default-data and load-list menus, as those rebuild its
        /// tables from the default Access files. The chosen name goes to
        /// Class_References.Selected_DB, which every connection string below reads, before the
        /// table list is cleared and filled again.
        /// </summary>
        private void ListBox_SQLDB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ListBox_SQLDB.SelectedItem.ToString() == "DB_SOFTCON_DATA")
            {
                mnuDefault.IsEnabled = true;
                mnuLoadList.IsEnabled = true;
            }
            else
            {
                mnuDefault.IsEnabled = false;
                mnuLoadList.IsEnabled = false;
            }

            Class_References.Selected_DB = ListBox_SQLDB.SelectedItem.ToString();
            ListBox_Tables.Items.Clear();
            Load_SQLDB_Tables();
        }

        /// <summary>
        /// Same steps as ListBox_SQLDB_SelectionChanged, but called directly; CopyTBL, RenameTBL,
        /// mnuDeleteTBL_Click, CreatePK and UpdateSQLTable use it to show the changed table list of
        /// the current database.
        /// </summary>
        private void ReloadSQLDB()
        {
            if (ListBox_SQLDB.SelectedItem.ToString() == "DB_SOFTCON_DATA")
            {
                mnuDefault.IsEnabled = true;
                mnuLoadList.IsEnabled = true;
            }
            else
            {
                mnuDefault.IsEnabled = false;
                mnuLoadList.IsEnabled = false;
            }

            Class_References.Selected_DB = ListBox_SQLDB.SelectedItem.ToString();
            ListBox_Tables.Items.Clear();
            Load_SQLDB_Tables();
        }


        /// <summary>
        /// Lists the tables of Class_References.Selected_DB from the "Tables" schema collection of
        /// the connection; a wrong login for this database or an unreachable server shows one
        /// message and leaves the list empty.
        /// </summary>
        private void Load_SQLDB_Tables()
        {
            string connectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";" +
                                        "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password +
                                        ";Connect Timeout=10;User Instance=false;";

            try
            {
                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();

                    // Retrieve schema information
                    DataTable schemaTable = connection.GetSchema("Tables");

                    // Iterate over rows in schema table
                    foreach (DataRow row in schemaTable.Rows)
                    {
                        // Column 2 of a row in the Tables schema is TABLE_NAME; columns 0 and 1
                        // hold the catalog and the schema.
                        TableNames.Add(row[2].ToString());
                        ListBox_Tables.Items.Add(row[2].ToString());

                    }
                    ListBox_Tables.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("", ListSortDirection.Ascending));

                    // Scrolling to item 0 puts the refilled list back at its top.
                    if (ListBox_Tables.Items.Count > 0) ListBox_Tables.ScrollIntoView(ListBox_Tables.Items[0]);

                    connection.Close();
                }
            }
            catch
            {
                MessageBox.Show("Log-in for this database is not valid", "Connection Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The table is loaded first so its columns exist before Sort_DataGrid looks for REFERENCE
        /// among them.
        /// </summary>
        private void ListBox_Tables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Load_Table_CheckList(); //Get first column to help with the sorting
            Sort_DataGrid();
        }


        /// <summary>
        /// All per-table state in Class_References is cleared before the selection check, so when
        /// the table list is emptied and nothing is selected, no key, row or value of the last
        /// table is left for the edit, find or delete code.
        /// </summary>
        internal void Load_Table_CheckList()
        {
            //Clear Parms
            Class_References.Selected_TBL = null;
            Class_References.PK_TBL = null;
            Class_References.PK_Value = null;
            Class_References.SelectedRowint = null;
            Class_References.SelectedColname = null;
            Class_References.OldValue = null;
            Class_References.NewValue = null;

            if (ListBox_Tables.SelectedItem == null) return;

            Class_References.Selected_TBL = ListBox_Tables.SelectedItem.ToString();
            Load_Table_Selected();
        }

        /// <summary>
        /// Opens Connection_SQL on the selected database, fills TBL_SQL with every row of the
        /// selected table and binds it to DataGrid1, then finds the key column, its type and the
        /// list of column names. Connection_SQL is left open here, and UpdateCell, Remove_Record
        /// and the column paste run their commands on it; an open failure is not caught here and
        /// goes to the caller.
        /// </summary>
        private void Load_Table_Selected()
        {
            string connectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";" +
                                      "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password + ";Connect Timeout=10;User Instance=false;";

            if (Connection_SQL.State == ConnectionState.Open) Connection_SQL.Close();

            Connection_SQL.ConnectionString = connectionString;
            Connection_SQL.Open();

            // Rows and columns are both dropped so Fill builds the schema of the new table instead
            // of adding its rows under the old columns; ItemsSource is set to null so the grid
            // drops the columns it generated for the old table.
            TBL_SQL.Clear();
            TBL_SQL.Rows.Clear();
            TBL_SQL.Columns.Clear();
            DataGrid1.ItemsSource = null;

            Adapter_SQL = new SqlDataAdapter("SELECT * FROM [" + Class_References.Selected_TBL + "]", Connection_SQL);
            // A new command builder is made for each table, since the commands it makes for
            // Adapter_SQL.Update follow the table and columns of this SELECT.
            Builder_SQL = new SqlCommandBuilder(Adapter_SQL);

            Adapter_SQL.Fill(TBL_SQL);
            DataGrid1.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding { Source = TBL_SQL });

            // GetPK comes after Fill; it sets MissingSchemaAction.AddWithKey on Adapter_SQL, so
            // TBL_SQL was filled without that setting.
            GetPK();


            if (TBL_SQL.Rows.Count > 0)
            {
                if (Class_References.PK_TBL != null)
                {
                    // The key type is the runtime type of the first row's key value: an int key
                    // gives "Int32", an nvarchar key gives "String". Only "String" is tested
                    // later, and any other name makes UpdateCell, Remove_Record and Find_This
                    // treat the key as a whole number. With no rows there is nothing to read, so
                    // an empty table takes the else branch and gets PK_Type null.
                    Type type = TBL_SQL.Rows[0][Class_References.PK_TBL].GetType();
                    Class_References.PK_Type = type.Name;
                }
            }
            else
            {
                MessageBox.Show("Table's Primary Key missing.\nChanges will not be accepted", "Primary Key Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Class_References.PK_Type = null;
            }
            

            Class_References.List_TBL = new List<string>();
            Class_References.List_TBL.Clear();

            foreach (DataGridBoundColumn col in DataGrid1.Columns)
            {
                string headerName = col.Header.ToString().Replace("__", "_");
                Class_References.List_TBL.Add(headerName);
            }
        }

        /// <summary>
        /// Moves the first column headed exactly "REFERENCE" to display position 0 and shifts the
        /// others right. After that, display indexes, which DataGrid1_CurrentCellChanged stores, no
        /// longer match positions in DataGrid1.Columns.
        /// </summary>
        internal void Sort_DataGrid()
        {                    
            for (int i = 0; i < DataGrid1.Columns.Count; i++)
            {
                if (DataGrid1.Columns[i].Header.ToString() == "REFERENCE")
                {
                    DataGrid1.Columns[i].DisplayIndex = 0;
                    break; // Stop searching once "REFERENCE" column is found
                }
            }
        }
        #endregion


        #region TBL create new record
        /// <summary>
        /// In a WPF header a single underscore marks an access key and is not drawn, so each "_" is
        /// doubled to show it: "ID_NO" becomes the text "ID__NO" and shows as ID_NO. Every place
        /// that reads a header back turns "__" into "_" again to get the column name.
        /// </summary>
        private void DataGrid1_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            string headerName = e.Column.Header.ToString();
            e.Column.Header = headerName.Replace("_", "__"); // Replace "_" with "__"
        }

        private void Datagrid1_CM_AddRecord(object sender, RoutedEventArgs e)
        {
            Add_New_Record();
        }

        /// <summary>
        /// Adds an unsaved row with a placeholder key to TBL_SQL and selects it; nothing reaches
        /// the server here. Setting NewRecord makes the next DataGrid1_CellEditEnding go to
        /// UpdateNewRow, which saves the row through Adapter_SQL.
        /// </summary>
        private void Add_New_Record()
        {            
            //ID must get set
            try
            {                                            
                Class_References.NewRecord = true;
                newRow = TBL_SQL.NewRow();
                
                // The placeholder must fit the key column's type, so a text key gets the text form
                // and any other key gets the number; a DataRow rejects a value it can't convert to
                // the column type, which lands in the catch.
                if (Class_References.PK_Type == "String")
                {
                    newRow[Class_References.PK_TBL] = "-10000"; //Placeholder key for the new record
                }
                else
                {
                    newRow[Class_References.PK_TBL] = -10000; //Placeholder key for the new record
                }

                TBL_SQL.Rows.Add(newRow);

                DataGrid1.SelectedItem = DataGrid1.Items.Cast<DataRowView>().First(item => item.Row == newRow); //In a sorted grid the new row may stand anywhere
                // col_index is the column Find_This last matched, 0 before any search, so the view
                // scrolls to that column of the new row.
                DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);

                // Set focus on the new row
                DataGridRow row = (DataGridRow)DataGrid1.ItemContainerGenerator.ContainerFromItem(DataGrid1.Items[DataGrid1.SelectedIndex]);
                // Moves keyboard focus onward from the new row's container, so typing lands in
                // that row.
                row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                System.Console.WriteLine("Check Xref " + TBL_SQL.Columns.IndexOf(Class_References.PK_TBL).ToString());

                // GetIndexCols runs after the row is added, so if the add itself fails, the column
                // list in the catch message is the one left by an earlier call.
                GetIndexCols();
                EvnSQL_TriggerAddrecordStatus.Invoke(); //Show recordcount on page
            }
            catch
            {
                // Builds text such as "A,  B,  " from List_Indexes for the error message.
                string colNames = "";   
                foreach(string name in Class_References.List_Indexes)
                {
                    colNames = colNames + name + ",  ";
                }

                MessageBox.Show("Can not create new index number in columns \n" + colNames + "\nDuplicate must be removed before new record can be added", "Record Add Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion


        #region Selecting DataGrid cell
        /// <summary>
        /// Records in Class_References what the edit, delete and header-menu code needs about the
        /// current cell: column name, display index, row index as text, old value, column type and
        /// the row's key value.
        /// </summary>
        private void DataGrid1_CurrentCellChanged(object sender, EventArgs e)
        {
            // Skip while a find is active so both don't run at the same time
            if (!Class_References.Find_Active) 
            {
                DataGridCellInfo cell = DataGrid1.CurrentCell;
                DataGridColumn col = cell.Column;

                if (col != null)
                {

                    string headerName = col.Header.ToString().Replace("__", "_");
                    Class_References.SelectedColname = headerName;
                    Class_References.SelectedColindex = col.DisplayIndex;

                    // The row index is taken from DataGrid1.Items, so in a sorted grid it is the
                    // view position and not the row's place in TBL_SQL; it is read back below to
                    // index Items again.
                    Class_References.SelectedRowint = DataGrid1.Items.IndexOf(DataGrid1.CurrentItem).ToString();

                    DataGridBoundColumn dataGridBoundColumn = cell.Column as DataGridBoundColumn;
                    // The column's own binding is set on the Tag of a throwaway element whose
                    // DataContext is the row, which evaluates the same path and yields the cell's
                    // stored value without reaching into the visual cell. A null value leaves
                    // OldValue as it was for the last cell.
                    FrameworkElement dummyElement = new FrameworkElement { DataContext = cell.Item };
                    BindingOperations.SetBinding(dummyElement, FrameworkElement.TagProperty, dataGridBoundColumn.Binding);
                    
                    if(dummyElement.Tag != null)
                    {
                        Class_References.OldValue = dummyElement.Tag.ToString();
                    }

                    if (Class_References.PK_TBL != null)
                    {
                        // The key is read by its position among TBL_SQL's columns, which matches
                        // the order of ItemArray, not by its place in the grid.
                        int index_PK = TBL_SQL.Columns.IndexOf(Class_References.PK_TBL);

                        DataColumn dataColumn = TBL_SQL.Columns[Class_References.SelectedColname];
                        Type dataType = dataColumn.DataType;
                        Class_References.SelectedColType = dataType.Name;
                        Console.WriteLine("Col Type: " + Class_References.SelectedColType);


                        if ((DataGrid1.Items[Convert.ToInt32(Class_References.SelectedRowint)] as DataRowView).Row.ItemArray[index_PK] != null)
                        {
                            // A DBNull key is not null, so it passes the check, and its ToString
                            // gives an empty PK_Value, which Remove_Record treats as a row that
                            // exists only locally.
                            Class_References.PK_Value = (DataGrid1.Items[Convert.ToInt32(Class_References.SelectedRowint)] as DataRowView).Row.ItemArray[index_PK].ToString();
                        }
                    }
                    else
                    {
                        // A table without a key can't be updated or deleted by key, so the user
                        // may create one on a REFERENCE or ID column through CreatePK.
                        MessageBoxResult result = MessageBox.Show("No Primary Key found for table\nDo you want to create Primary Key?", "Primary Key Error", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if(result == MessageBoxResult.Yes)
                        {
                            CreatePK();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the type and text of the element showing the cell, since DataGrid1_CellEditEnding
        /// needs to know whether the cell is a check box and what it showed before the click.
        /// </summary>
        private void DataGrid1_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            //Add support for checkbox cells
            FrameworkElement frameworkElement = e.Column.GetCellContent(e.Row);
            Console.WriteLine(frameworkElement.GetType());
            Class_References.CellType = frameworkElement.GetType();
            Class_References.CellTypeValue = frameworkElement.ToString();
            Console.WriteLine(Class_References.CellType);  
            Console.WriteLine(Class_References.CellTypeValue);

            if (Class_References.CellType.ToString() == "System.Windows.Controls.CheckBox")
            {
                // For a check box the text has the form "System.Windows.Controls.CheckBox Content:
                // IsChecked:True"; splitting on ':' gives three parts, and part 2, "True" or
                // "False", is the state before the edit.
                string[] splitString = Class_References.CellTypeValue.Split(':');
                Class_References.CellValue = splitString[2];
            }
        }
        #endregion


        #region editing DataGrid cell
        /// <summary>
        /// Works out the new value of the committed cell, then sends it on: to UpdateNewRow for an
        /// unsaved new row, otherwise to UpdateCell. A cancelled edit still calls one of them, with
        /// NewValue null.
        /// </summary>
        private void DataGrid1_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Reset first so a cancelled edit or a column that is not bound leaves NewValue null,
            // which UpdateCell treats as nothing to write.
            Class_References.NewValue = null;

            if (e.EditAction == DataGridEditAction.Commit)
            {               
                if (e.Column is DataGridBoundColumn column)
                {
                    string columnName = ((column.Binding as Binding).Path.Path);

                    if (Class_References.CellType.ToString() == "System.Windows.Controls.CheckBox")
                    {
                        // A check-box edit flips the state stored when the edit began: "True"
                        // gives "false", and anything else gives "true".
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
                        // The other columns of a DataTable grid edit in a TextBox, and its text is
                        // the new value exactly as typed.
                        var textBox = e.EditingElement as TextBox;
                        Class_References.NewValue = textBox.Text;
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
        /// Writes the one changed cell straight to the server with an UPDATE on Connection_SQL,
        /// keyed by PK_Value. TBL_SQL is not saved through the adapter here, so its row keeps its
        /// edited state in memory. Each branch writes only a non-empty NewValue, so emptying a cell
        /// sends nothing.
        /// </summary>
        private void UpdateCell()
        {
            try
            {
                SqlCommand cmd = new SqlCommand();

                // The key is sent as text for a "String" key and through Convert.ToInt32
                // otherwise, so PK_Value "42" becomes 42; a key text that does not parse throws
                // into the outer catch, which shows the error.
                if (Class_References.PK_Type == "String")
                {
                    if (Class_References.SelectedColType == "String")
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            string pkValue = System.Convert.ToString(Class_References.PK_Value);

                            cmd.Connection = Connection_SQL;
                            cmd.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = @newValue where " + Class_References.PK_TBL + " = @pkValue";
                            cmd.Parameters.AddWithValue("@newValue", Class_References.NewValue);
                            cmd.Parameters.AddWithValue("@pkValue", pkValue);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    else if (Class_References.SelectedColType == "Boolean")
                    {
                        // Convert.ToBoolean accepts the "true" and "false" texts set for check
                        // boxes, in any letter case.
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            try
                            {
                                string pkValue = System.Convert.ToString(Class_References.PK_Value);

                                cmd.Connection = Connection_SQL;
                                cmd.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = @newValue where " + Class_References.PK_TBL + " = @pkValue";
                                cmd.Parameters.AddWithValue("@newValue", Convert.ToBoolean(Class_References.NewValue));
                                cmd.Parameters.AddWithValue("@pkValue", pkValue);
                                cmd.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Microsoft Error - " + ex, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            string pkValue = System.Convert.ToString(Class_References.PK_Value);
                            // ChangeType with the invariant culture turns the text into the
                            // column's type in a fixed format; for example, "3.5" becomes 3.5 for
                            // a Double column whatever the local decimal sign is. Text that does
                            // not parse throws into the outer catch.
                            object newVal = Convert.ChangeType(Class_References.NewValue, TBL_SQL.Columns[Class_References.SelectedColname].DataType, System.Globalization.CultureInfo.InvariantCulture);

                            cmd.Connection = Connection_SQL;
                            cmd.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = @newValue where " + Class_References.PK_TBL + " = @pkValue";
                            cmd.Parameters.AddWithValue("@newValue", newVal);
                            cmd.Parameters.AddWithValue("@pkValue", pkValue);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    // With a numeric key, a Boolean column falls to the last branch, where
                    // ChangeType turns "true" or "false" into a bool.
                    if (Class_References.SelectedColType == "String")
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            int pkValue = System.Convert.ToInt32(Class_References.PK_Value);

                            cmd.Connection = Connection_SQL;
                            cmd.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = @newValue where " + Class_References.PK_TBL + " = @pkValue";
                            cmd.Parameters.AddWithValue("@newValue", Class_References.NewValue);
                            cmd.Parameters.AddWithValue("@pkValue", pkValue);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            int pkValue = System.Convert.ToInt32(Class_References.PK_Value);
                            object newVal = Convert.ChangeType(Class_References.NewValue, TBL_SQL.Columns[Class_References.SelectedColname].DataType, System.Globalization.CultureInfo.InvariantCulture);

                            cmd.Connection = Connection_SQL;
                            cmd.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = @newValue where " + Class_References.PK_TBL + " = @pkValue";
                            cmd.Parameters.AddWithValue("@newValue", newVal);
                            cmd.Parameters.AddWithValue("@pkValue", pkValue);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Windows Error information\n" + ex.ToString(), "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Puts the typed value into the pending new row, then saves all pending changes of TBL_SQL
        /// through Adapter_SQL. That save inserts the new row and also sends any other changed row,
        /// such as one filled by a row paste.
        /// </summary>
        private void UpdateNewRow()
        {
            if (!string.IsNullOrEmpty(Class_References.NewValue))
            {
                try
                {
                    // The DataRow converts the text to the column type; if it can't, its message
                    // is shown and the row is still saved with the fields set so far.
                    newRow[Class_References.SelectedColname] = Class_References.NewValue;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            try
            {
                Adapter_SQL.Update(TBL_SQL); //Update add record immediately
                // Only a successful save ends the add, and after that further edits of this row go
                // through UpdateCell with its key. On failure NewRecord stays true, so the next
                // ended edit tries the save again.
                Class_References.NewRecord = false;

                Class_References.RecordCount = TBL_SQL.Rows.Count;
                EvnSQL_TriggerAddrecordStatus.Invoke(); //Show Recordcount On Page
            }
            catch (Exception ex)
            {
                MessageBox.Show("New record not saved\n" + ex.Message, "Record Add Error", MessageBoxButton.OK, MessageBoxImage.Error);
                EvnSQL_TriggerAddrecordStatus.Invoke(); //Show Recordcount On Page
            }
        }

        private void DataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            Console.WriteLine("end row edit");
            Class_References.RecordCount = TBL_SQL.Rows.Count;
            EvnSQL_TriggerAddrecordStatus.Invoke(); //Show recordcount on page
        }

        /// <summary>
        /// Selection moves are ignored while a new row is pending; otherwise they set NewUpdated
        /// and publish the current row count.
        /// </summary>
        private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!Class_References.NewRecord)
            {
                Class_References.NewUpdated = true;
                Class_References.RecordCount = TBL_SQL.Rows.Count;
                Console.WriteLine("selected changed");
                EvnSQL_TriggerAddrecordStatus.Invoke(); //Show recordcount on page
            }
        }
        #endregion


        /// <summary>
        /// Reads the table's schema with key information into a spare DataTable and sets PK_TBL to
        /// its key column. For a key over several columns the last one in column order wins; with
        /// no key, PK_TBL stays null as Load_Table_CheckList left it.
        /// </summary>
        private void GetPK()
        {
            Adapter_SQL.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            DataTable schemaTable = new DataTable();
            Adapter_SQL.FillSchema(schemaTable, SchemaType.Source);

            // To access the columns:
            foreach (DataColumn column in schemaTable.Columns)
            {
                string colName = column.ColumnName;
                bool colIsPrimary = schemaTable.PrimaryKey.Contains(column);

                if (colIsPrimary)
                {
                    Console.WriteLine("Pknames - " + colName);
                    Class_References.PK_TBL = colName;
                }
            }
        }
        /// <summary>
        /// Find_Active stops DataGrid1_CurrentCellChanged from overwriting the searched column
        /// while the find window works; that window's EvnSQL_TriggerFind runs Find_This.
        /// </summary>
        private void Datagrid1_CM_Find(object sender, RoutedEventArgs e)
        {
            Class_References.Find_Active = true;
            Window_Find Window_Find= new Window_Find();
            Window_Find.Show();
        }


        #region FIND DATA

        /// <summary>
        /// Fills Class_References.List_Indexes, which Add_New_Record shows when it fails, with the
        /// COLUMN_NAME of each row in the "Columns" schema of the selected table whose UNIQUE field
        /// reads "True", using the restriction values given.
        /// </summary>
        private void GetIndexCols()
        {
            Class_References.List_Indexes.Clear();

            string connectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";" +
                                      "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password + ";Connect Timeout=10;User Instance=false;";

            Connection_TEMP.ConnectionString = connectionString;
            Connection_TEMP.Open();


            
            DataTable schemaTable = Connection_TEMP.GetSchema("Columns", new[] { "UNIQUE", null, Class_References.Selected_TBL });

            // Iterate over rows in schema table
            foreach (DataRow row in schemaTable.Rows)
            {
                if (row["UNIQUE"].ToString() == "True")
                {
                    Class_References.List_Indexes.Add(row["COLUMN_NAME"].ToString());
                }
            }
            Connection_TEMP.Close();

        }



        /// <summary>
        /// Runs one step of a search on the column in SelectedColname. The first call collects the
        /// keys of all matching rows of TBL_SQL into List_pkeys, each later call moves to the next
        /// key, and every call selects and focuses the cell of the current hit. Found_ListCount
        /// indexes List_pkeys, and Find_complete says a result list is in use.
        /// </summary>
        private void Find_This()
        {

            int itemIndex = 0;


            DataGrid1.SelectionMode = DataGridSelectionMode.Single;


            //Get the searched column's place in DataGrid1.Columns
            foreach (DataGridColumn column in DataGrid1.Columns)
            {
                String colName = column.Header.ToString().Replace("__", "_");
                if (colName == Class_References.SelectedColname) //[ID_NO]
                {
                    // col_index is the position in DataGrid1.Columns, not the display position,
                    // because the Columns indexer below needs it.
                    Class_References.col_index = DataGrid1.Columns.IndexOf(column);
                }                
            }



            if (Class_References.Find_complete == false)
            {
                Class_References.Found_ListCount = 0;
                Class_References.Find_Total = 0;


                Type type = TBL_SQL.Columns[Class_References.SelectedColname].DataType;

                DataRow[] foundRows;

                // An Int32 column is searched for equality, so the input must parse; for example,
                // "12" gives the filter "COL = 12". Columns of other types are searched as text.
                if (type == typeof(Int32))
                {
                    bool result = int.TryParse(Class_References.Find_this, out _);

                    if (result)
                    {
                        foundRows = TBL_SQL.Select(Class_References.SelectedColname + " = " + Class_References.Find_this);

                    }
                    else
                    {
                        string msg_Message = "Value to search for must be numeric for this column";
                        string msg_Title = "Search Error";

                        MessageBoxButton msg_Button = MessageBoxButton.OK;
                        MessageBoxImage msg_Icon = MessageBoxImage.Exclamation;
                        MessageBox.Show(msg_Message, msg_Title, msg_Button, msg_Icon);
                        return;
                    }
                   
                }
                else
                {
                    // Every other column is turned into text and matched anywhere in it. Single
                    // quotes are doubled for the filter syntax, so O'Neil becomes 'O''Neil', and a
                    // null search acts as an empty one, which matches every row with a value.
                    foundRows = TBL_SQL.Select("Convert(" + Class_References.SelectedColname + ", 'System.String') like '%" + (Class_References.Find_this ?? "").Replace("'", "''") + "%'");
                    
                }
               
                
                Class_References.Find_Total = foundRows.Length;
                Class_References.List_pkeys.Clear();

                foreach (DataRow foundRow in foundRows)
                {
                    // Keys are kept as text and compared back below as text or as Int32, depending
                    // on PK_Type.
                    Class_References.List_pkeys.Add(foundRow[Class_References.PK_TBL].ToString());
                }

                if (Class_References.Find_Total > 0)
                {
                    Class_References.Find_complete = true;
                    Class_References.Found_ListCount = 0;
                    // The listener shows the Next button; Found_ListCount 0 means this call shows
                    // the first hit.
                    EvnSQL_TriggerFindNext.Invoke();
                }
                else
                {
                    string msg_Message = "No data was found for this search";
                    string msg_Title = "Find Error";

                    MessageBoxButton msg_Button = MessageBoxButton.OK;
                    MessageBoxImage msg_Icon = MessageBoxImage.Exclamation;
                    MessageBox.Show(msg_Message, msg_Title, msg_Button, msg_Icon);
                    return;
                }
            }
            else
            {
                // Moves to the next key; the else branch needs Found_ListCount to be at least
                // Find_Total + 1.
                if (Class_References.Found_ListCount - 1 < Class_References.Find_Total)
                {
                }
                else
                {
                    System.Windows.MessageBox.Show("complete");
                    Class_References.List_pkeys.Clear();
                    Class_References.Find_complete = false;
                    EvnSQL_TriggerHideNext.Invoke();
                    return;
                }
                Class_References.Found_ListCount = Class_References.Found_ListCount + 1;
            }

            //get record by selecting item found in list
            foreach (DataRowView rw in DataGrid1.Items)
            {
                if (Class_References.PK_Type == "String")
                {
                    if (Convert.ToString(rw.Row[Class_References.PK_TBL]) == Convert.ToString(Class_References.List_pkeys[Class_References.Found_ListCount]))
                    {
                        DataGrid1.SelectedItem = rw.Row;
                        break;
                    }
                }
                else
                {
                    if (Convert.ToInt32(rw.Row[Class_References.PK_TBL]) == Convert.ToInt32(Class_References.List_pkeys[Class_References.Found_ListCount]))
                    {
                        DataGrid1.SelectedItem = rw.Row;
                        break;
                    }
                }
                itemIndex = itemIndex + 1;
            }


            // Selection, scrolling and CurrentCell all use the view index found above; the cell is
            // then taken from the realized row container so it can get keyboard focus.
            DataGrid1.SelectedItem = DataGrid1.Items[itemIndex];
            DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);


            //Select current cell to be focused
            DataGrid1.CurrentCell = new DataGridCellInfo(DataGrid1.Items[itemIndex], DataGrid1.Columns[Class_References.col_index]);

            DataGridRow row = DataGrid1.ItemContainerGenerator.ContainerFromIndex(DataGrid1.SelectedIndex) as DataGridRow;


            //get cell using column index
            DataGridCell cell = DataGrid1.Columns[Class_References.col_index].GetCellContent(row).Parent as DataGridCell;
            cell.Focus();

            //hide the next-button
            if (Class_References.Find_Total <= (Class_References.Found_ListCount + 1))
            {
                Class_References.List_pkeys.Clear();
                Class_References.Find_complete = false;
                EvnSQL_TriggerHideNext.Invoke();
            }
        }
        #endregion


        #region TBL Remove record
        private void Datagrid1_CM_RemoveRecord(object sender, RoutedEventArgs e)
        {
            Remove_Record();
        }
        /// <summary>
        /// Deletes the selected row. A row with an empty PK_Value is only dropped from TBL_SQL; any
        /// other row is first deleted on the server by its key, then removed locally. PK_Value
        /// comes from DataGrid1_CurrentCellChanged, so the selected row must be the one whose cell
        /// was last made current.
        /// </summary>
        private void Remove_Record()
        {
            if (string.IsNullOrEmpty(Class_References.PK_Value))
            {
                int selIndex = DataGrid1.SelectedIndex;
                DataGrid1.SelectedItem = DataGrid1.Items[selIndex];

                DataRowView row = (DataRowView)DataGrid1.SelectedItem;
                // Delete removes a row added since the last save at once, and marks any other row
                // deleted, to be sent by the next Adapter_SQL.Update.
                row.Delete();

                // Deleting the pending new row ends the add, so the next edit goes to UpdateCell
                // again.
                if (Class_References.NewRecord) Class_References.NewRecord = false;

                Class_References.RecordCount = TBL_SQL.Rows.Count;
                EvnSQL_TriggerAddrecordStatus.Invoke(); //Show recordcount on page
            }
            else
            {
                //A text key is sent as text, any other key as a whole number, as in UpdateCell
                object pkValue = Class_References.PK_Type == "String" ? (object)Class_References.PK_Value : System.Convert.ToInt32(Class_References.PK_Value);

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Connection_SQL;
                // The DELETE runs on Connection_SQL, which Load_Table_Selected left open.
                cmd.CommandText = "DELETE FROM " + Class_References.Selected_TBL + " WHERE " + Class_References.PK_TBL + " = @pkValue";
                cmd.Parameters.AddWithValue("@pkValue", pkValue);
                cmd.ExecuteNonQuery();

                // AcceptChanges marks every pending row of TBL_SQL unchanged, so this Update sends
                // nothing; edits not yet saved, such as a pasted row, are then no longer sent by
                // later saves either.
                TBL_SQL.AcceptChanges();
                Adapter_SQL.Update(TBL_SQL);

               int selIndex = DataGrid1.SelectedIndex;
                DataGrid1.SelectedItem = DataGrid1.Items[selIndex];

                DataRowView row = (DataRowView)DataGrid1.SelectedItem;
                // The row is removed locally after the server delete; AcceptChanges turns its
                // deleted mark into removal, so the Update after it does not send a second DELETE
                // for a row already gone.
                row.Delete();

                TBL_SQL.AcceptChanges();
                Adapter_SQL.Update(TBL_SQL);


                Class_References.RecordCount = TBL_SQL.Rows.Count;
                EvnSQL_TriggerAddrecordStatus.Invoke(); //Show recordcount on page
            }
        }

        //Ctrl+N adds a new record
        private void DataGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the left Ctrl key counts.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.N)
            {
                Add_New_Record();
            }
        }
        #endregion


        #region COPY PASTE RECORDS
        /// <summary>
        /// Copies only a reference to the selected row; the values are read when pasting.
        /// </summary>
        private void Datagrid1_CM_CopyRecord(object sender, RoutedEventArgs e)
        {
            //get the source row to copy
            sourceRow = ((DataRowView)DataGrid1.SelectedItem).Row;
        }

        private void Datagrid1_CM_PasteRecord(object sender, RoutedEventArgs e)
        {
            //get destination row to paste data 
            DataRow destRow = ((DataRowView)DataGrid1.SelectedItem).Row;

            //paste data to the selected destination row, which keeps its own key
            object destKey = destRow[Class_References.PK_TBL];
            // The whole value array is replaced, then the destination's own key is put back, so a
            // paste never changes which record the row is. Nothing is sent now: the row becomes
            // modified and goes to the server with the next Adapter_SQL.Update, as in
            // UpdateNewRow.
            destRow.ItemArray = sourceRow.ItemArray.Clone() as object[];
            destRow[Class_References.PK_TBL] = destKey;
        }

        private void CopyCommand(object sender, ExecutedRoutedEventArgs e)
        {
            //Ctrl+C copies the same way as the context menu
            Datagrid1_CM_CopyRecord(sender, e);
            Console.WriteLine("copy");
        }

        private void PasteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            //Ctrl+V pastes the same way as the context menu
            Datagrid1_CM_PasteRecord(sender, e);
            Console.WriteLine("paste");
        }

        private void DeleteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Remove_Record();
        }

        /// <summary>
        /// Does the same as Datagrid1_CM_Find, for the find command.
        /// </summary>
        private void FindCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Class_References.Find_Active = true;
            Window_Find Window_Find = new Window_Find();
            Window_Find.Show();
        }
        #endregion


        #region RIGHT_CLICK header menu
        /// <summary>
        /// Adds a new row holding the values of the selected row and a placeholder key. Like
        /// Add_New_Record it sets NewRecord, so UpdateNewRow saves the row when a cell edit in it
        /// ends. The selected row also becomes the copy source, replacing any earlier copy.
        /// </summary>
        private void Datagrid1_CM_AddPasteRecord(object sender, RoutedEventArgs e)
        {
            //ID must get set
            Class_References.NewRecord = true;

            //get the source row to copy
            copyIntRow = DataGrid1.SelectedIndex;
            Datagrid1_CM_CopyRecord(sender, e);

            newRow = TBL_SQL.NewRow();
            newRow.ItemArray = sourceRow.ItemArray.Clone() as object[];
            


            // The placeholder key follows PK_Type as in Add_New_Record and replaces the copied
            // key, so the new row does not carry the source row's key.
            if (Class_References.PK_Type == "String")
            {
                newRow[Class_References.PK_TBL] = "-10000"; //Placeholder key for the new record
            }
            else
            {
                newRow[Class_References.PK_TBL] = -10000; //Placeholder key for the new record
            }


            TBL_SQL.Rows.Add(newRow);

            DataGrid1.SelectedItem = DataGrid1.Items.Cast<DataRowView>().First(item => item.Row == newRow); //In a sorted grid the new row may stand anywhere
            DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);

            // Set focus on the new row
            DataGridRow row = (DataGridRow)DataGrid1.ItemContainerGenerator.ContainerFromItem(DataGrid1.Items[DataGrid1.SelectedIndex]);
            row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));


            //Display new record in count
            EvnSQL_TriggerAddrecordStatus.Invoke(); //Show recordcount on page
        }
        #endregion


        #region RIGHT_CLICK header menu Columns
        /// <summary>
        /// Remembers the current column as the copy source; Copy_Col makes Mouse_right_Header show
        /// the paste entry.
        /// </summary>
        private void Datagrid1_CM_CopyCol(object sender, RoutedEventArgs e)
        {
            Class_References.CopyCol_name = Class_References.SelectedColname;
            Class_References.Copy_Col = true;
        }

        /// <summary>
        /// Copies a whole column on the server: every row of the table gets the copied column's
        /// value in the selected column. For example, copying NAME and pasting on ALIAS runs
        /// "update T set ALIAS = NAME". The table is then loaded again so the grid shows the server
        /// values; a type mismatch or any other failure shows the paste message, and the cursor is
        /// reset either way.
        /// </summary>
        private void Datagrid1_CM_PasteCol(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Connection_SQL;
                cmd.CommandText = "update " + Class_References.Selected_TBL + " set " + Class_References.SelectedColname + " = " + Class_References.CopyCol_name;
                cmd.ExecuteNonQuery();

                Class_References.Copy_Col = false;

                // AcceptChanges drops any unsaved local edit before the reload replaces TBL_SQL's
                // content.
                TBL_SQL.AcceptChanges();
                Adapter_SQL.Update(TBL_SQL);
                Load_Table_Selected();
                Cursor = Cursors.Arrow;
            }
            catch
            {
                MessageBox.Show("Paste Error\nColumn types might not be the same!", "Paste Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Cursor = Cursors.Arrow;
            }
        }
        #endregion


        #region RIGHT_CLICK header menu to find duplicates & missing records
        /// <summary>
        /// Collects the rows that share a value in the current column into tbl_Duplicates, closes
        /// any open info window and opens a new one. WindowInfoType and Window_Info_Function are
        /// set before that window opens.
        /// </summary>
        private void Datagrid1_CM_FindDuplicates(object sender, RoutedEventArgs e)
        {
            Class_References.WindowInfoType = "Dup";
            FindDuplicateRows(TBL_SQL, Class_References.SelectedColname);

            //close old info windows
            if (Evn_TriggerCloseInfo != null)
            {
                Evn_TriggerCloseInfo?.Invoke();
            }

            Class_References.Window_Info_Function = "Duplicate values found in column";
            Window_Info Window_Info = new Window_Info();
            Window_Info.Show();
            EvnSQL_TriggerDuplicateCheck.Invoke();
        }


        /// <summary>
        /// Builds tbl_Duplicates with the key and value of every row whose value in colName occurs
        /// more than once, and sets InfoFound to their count. The first pass keeps one sample row
        /// per repeated value; the second collects all rows matching each sample.
        /// </summary>
        public void FindDuplicateRows(DataTable dTable, string colName)
        {
            Class_References.tbl_Duplicates = new DataTable();
            Class_References.tbl_Duplicates.Columns.Add("Ref");
            Class_References.tbl_Duplicates.Columns.Add("Value");

            Hashtable hTable = new Hashtable();
            Hashtable hDuplicates = new Hashtable();
            ArrayList duplicateList = new ArrayList();
            ArrayList duplicate = new ArrayList();

            foreach (DataRow dr in dTable.Rows)
            {
                // hTable holds each value seen, and hDuplicates makes sure a repeated value adds
                // only one sample row. For example, values A, B, A, C, A give one sample, the
                // second A.
                if (hTable.Contains(dr[colName]))
                {
                    if (!hDuplicates.Contains(dr[colName]))
                    {
                        duplicateList.Add(dr);
                        hDuplicates.Add(dr[colName], string.Empty);
                    }
                }
                else
                {
                    hTable.Add(dr[colName], string.Empty);
                }
            }


            foreach (DataRow drValues in duplicateList)
            {
                foreach (DataRow dr in dTable.Rows)
                {
                   
                    // Rows are matched by text form, so the sample A from the example brings in
                    // all three A rows, giving InfoFound 3. DBNull values hash as equal, so empty
                    // cells count as duplicates of each other.
                    if (dr[colName].ToString() == drValues[colName].ToString())
                    {
                        duplicate.Add(dr);                        
                    }
                }
            }
            Class_References.InfoFound = duplicate.Count;

            foreach (DataRow dr in duplicate)
            {
                DataRow NewRow = Class_References.tbl_Duplicates.NewRow();
                // Ref is the row's key as text, so PK_TBL must be set.
                NewRow[0] = dr[Class_References.PK_TBL].ToString();
                NewRow[1] = dr[colName].ToString();

                Class_References.tbl_Duplicates.Rows.Add(NewRow);
            }
        }


        /// <summary>
        /// Lists every whole number from the From box to the To box, both included, that no row has
        /// as its key value; for example, From 1 and To 5 with keys 1, 2 and 4 give 3 and 5. This
        /// always checks PK_TBL and compares keys through Convert.ToInt32, so text keys must hold
        /// numbers.
        /// </summary>
        private void Datagrid1_CM_Missing(object sender, RoutedEventArgs e)
        {
            Class_References.tbl_Missing = new DataTable();
            Class_References.tbl_Missing.Columns.Add("Ref");
            Class_References.tbl_Missing.Columns.Add("Value");

            ArrayList missingList = new ArrayList();

            if (!int.TryParse(txt_mnu_startNo.Text, out int startVal) || !int.TryParse(txt_mnu_stopNo.Text, out int stopVal))
            {
                MessageBox.Show("From and to must be whole numbers", "Search Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

           
            Console.WriteLine(txt_mnu_stopNo.Text);

            // Each number scans all rows of TBL_SQL, so the work grows with the range times the
            // row count; a From above To gives an empty list.
            for (int i = startVal; i <= stopVal; i++)
            {
                bool exist = TBL_SQL.Select().ToList().Exists(row => Convert.ToInt32(row[Class_References.PK_TBL]) == i);

                if (!exist)
                {
                    missingList.Add(i);
                }
            }

            //close old info windows
            if (Evn_TriggerCloseInfo != null)
            {
                Evn_TriggerCloseInfo?.Invoke();
            }

            // Ref here is the running number of the missing value in the list, starting at 1; it
            // is not a key.
            int recNum = 1;
            foreach (object obj in missingList)
            {
                DataRow NewRow = Class_References.tbl_Missing.NewRow();
                NewRow[0] = recNum.ToString();
                NewRow[1] = obj.ToString();

                Class_References.tbl_Missing.Rows.Add(NewRow);

                recNum++;
            }

            Class_References.InfoFound = missingList.Count;

            Class_References.Window_Info_Function = " Missing records found in column"; 
            Window_Info Window_Info = new Window_Info();
            Window_Info.Show();
            EvnSQL_TriggerMissingCheck.Invoke();
        }

        private void Datagrid1_CM_SetDefaults(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Feature not available yet", "Info", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        #endregion


        #region mouse over
        private void columnHeader_Click(object sender, RoutedEventArgs e)
        {
            var header = sender as DataGridColumnHeader;
            if (header != null)
            {
                Console.WriteLine("click");
            }
        }

        /// <summary>
        /// Hovering a header sets SelectedColname, so the header menu and its copy, paste,
        /// duplicate and missing actions work on the column last hovered, not on the current cell's
        /// column.
        /// </summary>
        private void Mouse_Over(object sender, MouseEventArgs e)
        {
            var header = sender as DataGridColumnHeader;
            
            string colName = header.Content.ToString().Replace("__", "_");

            Class_References.SelectedColname = colName;

        }

        private void Mouse_Leave(object sender, MouseEventArgs e)
        {
        }
        #endregion


        #region Mouse Right-Click
        private void DataGrid1_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// A header right-click shows only the column entries, labelled with the hovered column.
        /// Find-missing always checks the key column, so it is offered only when the hovered column
        /// is the key; paste is offered only after a column copy.
        /// </summary>
        private void Mouse_right_Header(object sender, MouseButtonEventArgs e)
        {
            mnuCopyPate.Visibility = Visibility.Hidden;
            mnuAdd.Visibility = Visibility.Hidden;
            mnuCopy.Visibility = Visibility.Hidden;
            mnuPaste.Visibility = Visibility.Hidden;
            mnuRemove.Visibility = Visibility.Hidden;
            s2.Visibility = Visibility.Hidden;
            s3.Visibility = Visibility.Hidden;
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
                mnuColmissing.Visibility = Visibility.Hidden;
            }

            if (Class_References.Copy_Col) mnuColPaste.Visibility = Visibility.Visible;
            else mnuColPaste.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// A row right-click shows the row entries and hides all column entries.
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

            mnuColCopy.Visibility = Visibility.Hidden;
            mnuColmissing.Visibility = Visibility.Hidden;
            mnuColFindDuplicates.Visibility = Visibility.Hidden;
            mnuColPaste.Visibility = Visibility.Hidden;
        }

        #endregion


        private void mnuBatchLoad_Click(object sender, RoutedEventArgs e)
        {
            Window_BatchLoad Window_BatchLoad = new Window_BatchLoad();
            Window_BatchLoad.Show();
        }

        /// <summary>
        /// Replaces the selected table with the copy from its default Access file. The order
        /// matters: GetOLEDatabaseForSelected_TBL sets OLEDBforTBL, GetPKsourceTBL uses it to open
        /// that file and sets PK_indexname, and InsertFromDefault needs the file, PKname and
        /// PK_indexname.
        /// </summary>
        private void mnuLoadDefaultData_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Are you sure you want to update the current\n" + Class_References.Selected_TBL + " table with default values?", "Replace Table", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                GetOLEDatabaseForSelected_TBL();                
                PKname = GetPKsourceTBL(Class_References.Selected_TBL);

                InsertFromDefault();

                string msg_Message = "Selected table update completed";
                string msg_Title = "Update Completed";

                MessageBoxButton msg_Button = MessageBoxButton.OK;
                MessageBoxImage msg_Icon = MessageBoxImage.Information;
                MessageBox.Show(msg_Message, msg_Title, msg_Button, msg_Icon);

                Load_Table_CheckList(); //Redraw last updated list
            }
        }

        /// <summary>
        /// Returns whether the instance has a database of that name; ExecuteScalar gives null when
        /// the query finds no row, so any database_id means the database exists.
        /// </summary>
        public static bool CheckDatabaseExists(string connectionString, string databaseName)
        {
            string query = "SELECT database_id FROM sys.databases WHERE name = @databaseName";

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                using (SqlCommand command = new SqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("@databaseName", databaseName);
                    connection.Open();
                    object result = command.ExecuteScalar();
                    return result != null;
                }
            }
        }

        /// <summary>
        /// Attaches the default data and log files for the selected database as a new database
        /// named "Default_" plus the selected name, such as "Default_DB_SOFTCON_DATA". The
        /// connection names no database, so the command runs in the login's default database.
        /// </summary>
        private void Attach_As_defaultDB()
        {
            string connectionString = "Server=" + Class_References.SQL_InstanceName + ";" +
                                        "Uid=" + Class_References.SQL_Username + ";" +
                                        "Pwd=" + Class_References.SQL_Password + ";" +
                                        "Connect Timeout=10;User Instance=false;";


            string newDatabaseName = "Default_" + Class_References.Selected_DB;
            string nameDatabaseMDF = @"C:\Softwin3\Database\Default\" + Class_References.Selected_DB + ".mdf";
            string nameDatabaseLDF = @"C:\Softwin3\Database\Default\" + Class_References.Selected_DB + "_log.ldf";


            string sqlCommand = $@"
            CREATE DATABASE {newDatabaseName} 
            ON (FILENAME = '{nameDatabaseMDF}'), 
               (FILENAME = '{nameDatabaseLDF}') 
            FOR ATTACH";

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                SqlCommand command = new SqlCommand(sqlCommand, connection);

                try
                {
                    connection.Open();
                    command.ExecuteNonQuery();

                    Console.WriteLine("Database attached successfully with new name.");
                    DefaultAttached = true;

                }
                catch (Exception ex)
                {
                    MessageBox.Show("System can not attach default database due to\nsecurity restrictions or missing default database","Database attach error", MessageBoxButton.OK, MessageBoxImage.Error);
                    Console.WriteLine("Error: " + ex.Message);
                }
                connection.Close();
            }
        }



        /// <summary>
        /// If it exists, takes the database Default_DB_SOFTCON_DATA offline and detaches it; that
        /// is the name Attach_As_defaultDB gives when DB_SOFTCON_DATA is selected. Without full
        /// login data it returns before the splash screen shows.
        /// </summary>
        private void Drop_Default_DB()
        {
            if (string.IsNullOrEmpty(Class_References.SQL_InstanceName) || string.IsNullOrEmpty(Class_References.SQL_Username) || string.IsNullOrEmpty(Class_References.SQL_Password))
            {
                return;
            }

            SplashScreen splashScreen = new SplashScreen("Resources\\Close_Splash.png");
            splashScreen.Show(true);

            string connectionString = "Server=" + Class_References.SQL_InstanceName + ";" +
                                                    "Uid=" + Class_References.SQL_Username + ";" +
                                                    "Pwd=" + Class_References.SQL_Password + ";" +
                                                    "Connect Timeout=10;User Instance=false;";
            string tableName = @"Default_DB_SOFTCON_DATA";


            if (CheckDatabaseExists(connectionString, tableName))
            {
                try
                {

                    using (SqlConnection connection = new SqlConnection(connectionString))
                    {
                        connection.Open();

                        // SQL command to take the database offline
                        string closeCommand = "ALTER DATABASE [" + tableName + "] SET OFFLINE WITH ROLLBACK IMMEDIATE";
                        // ROLLBACK IMMEDIATE ends other sessions' open transactions so the
                        // database can go offline at once; the detach then runs on the same
                        // connection.
                        using (SqlCommand command = new SqlCommand(closeCommand, connection))
                        {
                            command.ExecuteNonQuery();
                        }


                        // SQL command to detach the database
                        string detachCommand = "EXEC sp_detach_db '" + tableName + "'";
                        using (SqlCommand command = new SqlCommand(detachCommand, connection))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                }
                catch
                {
                    MessageBox.Show("Error closing default database", "Connection Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
        }

        /// <summary>
        /// Replaces the selected table with the table of the same name in the "Default_" database
        /// on the same instance. It drops the table, creates an empty copy of the source columns,
        /// bulk copies the rows and adds a key on PKname, so PKname must be set first.
        /// </summary>
        private void InsertFromDefault_SQLtoSQL()
        {
            string sourceConnectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=" + "Default_" + Class_References.Selected_DB + ";" +
                              "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password +
                              ";Connect Timeout=10;User Instance=false;";

            string destinationConnectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";" +
                                      "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password +
                                      ";Connect Timeout=10;User Instance=false;";


            string tableName = Class_References.Selected_TBL;



            // SQL command to drop the table
            using (SqlConnection connection = new SqlConnection(destinationConnectionString))
            {
                connection.Open();
                string dropTableCommand = "DROP TABLE IF EXISTS " + tableName;

                using (SqlCommand command = new SqlCommand(dropTableCommand, connection))
                {
                    // Execute the command
                    command.ExecuteNonQuery();
                    Console.WriteLine("Table deleted successfully.");
                }
            }

            // Connect to the source database
            using (SqlConnection sourceConnection = new SqlConnection(sourceConnectionString))
            {
                sourceConnection.Open();
                SqlCommand sourceCommand = new SqlCommand("SELECT * FROM " + tableName, sourceConnection);

                // Read data from the source table
                SqlDataReader reader = sourceCommand.ExecuteReader();



                // Connect to the destination database
                using (SqlConnection destinationConnection = new SqlConnection(destinationConnectionString))
                {
                    destinationConnection.Open();

                    // Create the destination table with the source table's schema
                    SqlCommand createTableCommand = new SqlCommand("SELECT * INTO " + tableName + " FROM " + sourceConnection.Database + ".dbo." + tableName + " WHERE 1 = 0", destinationConnection);
                    // SELECT INTO with WHERE 1 = 0 copies the columns but no rows and no key,
                    // reaching the source through a three-part name on the destination connection;
                    // the rows come from the open reader next.
                    createTableCommand.ExecuteNonQuery();

                    // Copy data from the source table to the destination table
                    using (var bulkCopy = new SqlBulkCopy(destinationConnection))
                    {
                        bulkCopy.DestinationTableName = tableName;
                        // With no column mappings SqlBulkCopy matches columns by position, which
                        // holds because both tables have the same column order.
                        bulkCopy.WriteToServer(reader);
                    }

                    Console.WriteLine("Table Copied");

                    // SELECT INTO does not bring the key across, so it is added here, named PK_
                    // plus the table name.
                    string sqlAlreadyExists = "ALTER TABLE " + tableName + " ADD CONSTRAINT PK_" + tableName + " PRIMARY KEY ("+ PKname + ")";


                    SqlCommand command = new SqlCommand(sqlAlreadyExists, destinationConnection);

                    command.ExecuteNonQuery();


                }
            }
        }


        /// <summary>
        /// Maps the SOURCE_ID of a config row to the Access file that holds the table; 11 and 12
        /// share a file, and 13 or any other unlisted ID gives an empty name.
        /// </summary>
        private void GetOLEDBforTBL(int ID)
        {
            OLEDBforTBL = "";
            switch (ID)
            {
                case 1:
                    OLEDBforTBL = "Access.mdb";
                    break;
                case 2:
                    OLEDBforTBL = "Accume.mdb";
                    break;
                case 3:
                    OLEDBforTBL = "Card.mdb";
                    break;
                case 4:
                    OLEDBforTBL = "Audit.mdb";
                    break;
                case 5:
                    OLEDBforTBL = "Report.mdb";
                    break;
                case 6:
                    OLEDBforTBL = "Logging.mdb";
                    break;
                case 7:
                    OLEDBforTBL = "Symbol.mdb";
                    break;
                case 8:
                    OLEDBforTBL = "Vend.mdb";
                    break;
                case 9:
                    OLEDBforTBL = "Visitor.mdb";
                    break;
                case 10:
                    OLEDBforTBL = "Area.mdb";
                    break;
                case 11:
                    OLEDBforTBL = "Drawing.mdb";
                    break;
                case 12:
                    OLEDBforTBL = "Drawing.mdb";
                    break;
                case 14:
                    OLEDBforTBL = "Asset.mdb";
                    break;
                case 15:
                    OLEDBforTBL = "PPos.mdb";
                    break;
                case 16:
                    OLEDBforTBL = "Camview.mdb";
                    break;
                case 17:
                    OLEDBforTBL = "Distribution.mdb";
                    break;
                default:
                    OLEDBforTBL = "";
                    break;
            }
        }



        /// <summary>
        /// Looks up the selected table's name in the TABLES table of the local config database and
        /// sets OLEDBforTBL from its SOURCE_ID. With several matching rows the last one decides;
        /// with none, OLEDBforTBL keeps its earlier value.
        /// </summary>
        private void GetOLEDatabaseForSelected_TBL()
        {
            //Get source path from local default
            string configPath = "c:\\Softwin3\\config\\default\\database.mdb";

            string configConnection = @"Provider=Microsoft.Jet.OLEDB.4.0;" +
                            "Data Source=" + configPath + @";" +
                            "Persist Security Info=False";

            OLEConnection_ConfigDB = new OleDbConnection(configConnection);
            OLEConnection_ConfigDB.Open();
            TBL_ConfigDB.Clear();

            Console.WriteLine("Selected tbl - " + Class_References.Selected_TBL);
            Adapter_ConfigDB = new OleDbDataAdapter("SELECT DISTINCT NAME, SOURCE_ID FROM TABLES WHERE NAME = ?", OLEConnection_ConfigDB);
            // OleDb placeholders are positional, so the parameter name does not matter; what
            // matters is that exactly one value is added for the one ?.
            Adapter_ConfigDB.SelectCommand.Parameters.AddWithValue("@NAME", Class_References.Selected_TBL ?? string.Empty);
            Builder_ConfigDB = new OleDbCommandBuilder(Adapter_ConfigDB);

            Adapter_ConfigDB.Fill(TBL_ConfigDB);

            if (TBL_ConfigDB.Rows.Count > 0)
            {
                foreach (DataRow row in TBL_ConfigDB.Rows)
                {
                    GetOLEDBforTBL(Convert.ToInt16(row[1])); //Get access mdb to get data from
                    Console.WriteLine("all - " + row[0].ToString()); //Get acces table                
                }
            }

            Console.WriteLine("Wat is DB vir TBL - " + OLEDBforTBL);

            OLEConnection_ConfigDB.Close();
        }
        
        
        /// <summary>
        /// Replaces the selected table in SQL Server with the rows of the same table in the default
        /// Access file. It drops the table, creates it from the Access column types, bulk copies
        /// the rows, then makes PKname a non-null INT and adds the key constraint named
        /// PK_indexname. OLEDBforTBL, PKname and PK_indexname must all be set for this table first.
        /// </summary>
        private void InsertFromDefault()
        {
            string myTBLname = Class_References.Selected_TBL;
            string sourcePath = "c:\\Softwin3\\database\\default\\" + OLEDBforTBL;


            string sourceConnection = $@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={sourcePath};Persist Security Info=False";
            string destinationConnection = $@"Server={Class_References.SQL_InstanceName};Database={Class_References.Selected_DB};Uid={Class_References.SQL_Username};Pwd={Class_References.SQL_Password};Connect Timeout=10;User Instance=false;";

            using (SqlConnection sqlConnection = new SqlConnection(destinationConnection))
            {
                sqlConnection.Open();

                // The table is dropped first so the CREATE TABLE below does not meet an existing
                // one.
                string dropTableCommand = $"DROP TABLE IF EXISTS {myTBLname}";
                using (SqlCommand dropCommand = new SqlCommand(dropTableCommand, sqlConnection))
                {
                    dropCommand.ExecuteNonQuery();
                    Console.WriteLine("Table deleted successfully.");
                }
            }

            using (OleDbConnection oleDbConnection = new OleDbConnection(sourceConnection))
            {
                oleDbConnection.Open();

                string tableName = Class_References.Selected_TBL;
                OleDbCommand selectCommand = new OleDbCommand($"SELECT * FROM {tableName}", oleDbConnection);
                OleDbDataReader reader = selectCommand.ExecuteReader();

                // The reader's schema table describes each column by name and .NET type, which
                // GenerateCreateTableQuery turns into the CREATE TABLE text.
                DataTable schemaTable = reader.GetSchemaTable();

                string createTableCommand = GenerateCreateTableQuery(schemaTable, tableName);

                using (SqlConnection sqlConnection = new SqlConnection(destinationConnection))
                {
                    sqlConnection.Open();

                    SqlCommand createCommand = new SqlCommand(createTableCommand, sqlConnection);
                    createCommand.ExecuteNonQuery();

                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(sqlConnection))
                    {
                        bulkCopy.DestinationTableName = tableName;
                        // The bulk copy streams from the same open reader; columns go by position,
                        // which matches because the table was built from this reader's schema in
                        // order.
                        bulkCopy.WriteToServer(reader);
                    }
                }
            }
            
            using (SqlConnection sqlConnection = new SqlConnection(destinationConnection))
            {
                sqlConnection.Open();

                // CREATE TABLE made every column nullable and a primary key needs NOT NULL, so the
                // key column is altered first; this also makes it INT whatever type it had. For
                // example, PKname REFERENCE and PK_indexname PrimaryKey give "ALTER TABLE T ADD
                // CONSTRAINT PrimaryKey PRIMARY KEY (REFERENCE)".
                string alterColumnQuery = "ALTER TABLE " +myTBLname+" ALTER COLUMN " +PKname+" INT NOT NULL";
                SqlCommand alterColumnCommand = new SqlCommand(alterColumnQuery, sqlConnection);
                alterColumnCommand.ExecuteNonQuery();                

                string query = "ALTER TABLE " +myTBLname+ " ADD CONSTRAINT " +PK_indexname+" PRIMARY KEY ("+PKname+")";
                SqlCommand command = new SqlCommand(query, sqlConnection);
                command.ExecuteNonQuery();

            }
        }
        /// <summary>
        /// Builds CREATE TABLE text with one column per schema row, in reader order. For example,
        /// ID of System.Int32 and NAME of System.String give "CREATE TABLE T (ID INT,NAME
        /// NVARCHAR(MAX))"; TrimEnd drops the comma after the last column.
        /// </summary>
        private static string GenerateCreateTableQuery(DataTable schemaTable, string tableName)
        {
            string query = $"CREATE TABLE {tableName} (";

            foreach (DataRow row in schemaTable.Rows)
            {
                string columnName = row["ColumnName"].ToString();
                string sqlDataType = GetSqlDataType(row);
                query += $"{columnName} {sqlDataType},";
            }

            query = query.TrimEnd(',') + ")";

            return query;
        }
        /// <summary>
        /// Only String, Int32 and DateTime get their own SQL type; every other .NET type, such as
        /// Boolean or Double, becomes NVARCHAR(MAX).
        /// </summary>
        private static string GetSqlDataType(DataRow row)
        {
            string oledbDataType = row["DataType"].ToString();

            switch (oledbDataType)
            {
                case "System.String":
                    return "NVARCHAR(MAX)";
                case "System.Int32":
                    return "INT";
                case "System.DateTime":
                    return "DATETIME";

                default:
                    return "NVARCHAR(MAX)"; // Default to NVARCHAR(MAX) for unknown types
            }
        }



        /// <summary>
        /// Runs the default-table replace for every table named in a list file next to the program,
        /// one name per line; for DB_SOFTCON_DATA the file is SQLTBL_DB_SOFTCON_DATA.lst. Each line
        /// becomes Selected_TBL and goes through the same three steps as mnuLoadDefaultData_Click.
        /// Afterwards the table selected in the list box is loaded again, which also sets
        /// Selected_TBL back from it.
        /// </summary>
        private void RunSelectedtblList()
        {
            // GetFileName keeps the part after the last path separator, so a plain database name
            // passes unchanged.
            string DBname = Path.GetFileName(Class_References.Selected_DB);

            string exePath = AppDomain.CurrentDomain.BaseDirectory;
            string filePath = exePath + "\\" + "SQLTBL_" + DBname + ".lst";


            // Read the lines from the file
            IEnumerable<string> lines = File.ReadLines(filePath);

            foreach (string line in lines)
            {
                // Process each line
                Console.WriteLine(line);
                Class_References.Selected_TBL = line;

                GetOLEDatabaseForSelected_TBL();
                PKname = GetPKsourceTBL(Class_References.Selected_TBL);

                InsertFromDefault();
            }

            string msg_Message = "Selected table list update completed";
            string msg_Title = "Update Completed";

            MessageBoxButton msg_Button = MessageBoxButton.OK;
            MessageBoxImage msg_Icon = MessageBoxImage.Information;
            MessageBox.Show(msg_Message, msg_Title, msg_Button, msg_Icon);
            Load_Table_CheckList(); //Redraw last updated list

        }

        private void GetSourceTBLIndexCols()
        {
        }


        /// <summary>
        /// Finds the key of the table in the "Default_" database: it fills TBL_SQLsource, reads the
        /// schema with key information and puts the key column in PKname directly, with the last
        /// column winning for a key over several columns. The return value is always empty, so the
        /// result is carried in PKname, not in what this returns.
        /// </summary>
        private string GetPKsourceTBLSQL(string table)
        {
            string POSConnectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=" + "Default_" + Class_References.Selected_DB + ";" +
                                      "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password +
                                      ";Connect Timeout=10;User Instance=false;";

            if (Connection_SQLsource.State == ConnectionState.Open) Connection_SQLsource.Close();

            Connection_SQLsource.ConnectionString = POSConnectionString;
            Connection_SQLsource.Open();

            TBL_SQLsource.Clear();
            TBL_SQLsource.Rows.Clear();
            TBL_SQLsource.Columns.Clear();

            Adapter_SQLsource = new SqlDataAdapter("SELECT * FROM [" + table + "]", Connection_SQLsource);
            Builder_SQLsource = new SqlCommandBuilder(Adapter_SQLsource);

            Adapter_SQLsource.Fill(TBL_SQLsource);

            Adapter_SQLsource.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            DataTable schemaTable = new DataTable();
            Adapter_SQLsource.FillSchema(schemaTable, SchemaType.Source);

            // To access the columns:
            foreach (DataColumn column in schemaTable.Columns)
            {
                string colName = column.ColumnName;
                bool colIsNullable = column.AllowDBNull;
                bool colIsPrimary = schemaTable.PrimaryKey.Contains(column);

                if (colIsPrimary)
                {
                    // Found the primary key column
                    Console.WriteLine("PK = " + colName);
                    PKname = colName;                    
                }                
            }

            // The unique columns are only written to the console here.
            DataTable columns = Connection_SQLsource.GetSchema("Columns", new[] { "UNIQUE", null, Class_References.Selected_TBL });

            // Iterate over rows in schema table
            foreach (DataRow row in columns.Rows)
            {
                if (row["UNIQUE"].ToString() == "True")
                {
                    Console.WriteLine("Indx" + row["COLUMN_NAME"].ToString());
                }
            }
            Connection_SQLsource.Close();
                
            

            return "";
        }



        /// <summary>
        /// Returns the first primary key column of the table in the Access file named by
        /// OLEDBforTBL, or empty text, and sets PK_indexname to the name of the table's primary key
        /// index on the way. PK_indexname keeps its earlier value when no index is marked primary.
        /// </summary>
        private string GetPKsourceTBL(string table)
        {
           

            if (OLEConnection_sourceDB.State == ConnectionState.Open) OLEConnection_sourceDB.Close();
              
            string DBname = Path.GetFileName(Class_References.Access_DB_Selected);
            Console.WriteLine(DBname);

            //Get source path from local default
            string sourcePath = "c:\\Softwin3\\database\\default\\" + OLEDBforTBL;
  
            OLEConnection_sourceDB.ConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;" +
                    "Data Source=" + sourcePath + @";" +
                    "Persist Security Info=False";

            OLEConnection_sourceDB.Open();      
            // The Indexes schema restrictions are catalog, schema, index name, type and table
            // name, so only the fifth is set, to pick this table's indexes.
            DataTable indTable = OLEConnection_sourceDB.GetOleDbSchemaTable (OleDbSchemaGuid.Indexes, new Object []{null,null,null,null, table}); 

            foreach(DataRow row in indTable.Rows )
            {
                if ((bool)row["PRIMARY_KEY"]==true)                  
                {
                    PK_indexname = row["INDEX_NAME"].ToString();
                }                
            }

            if(OLEConnection_sourceDB != null)
            {
                // The Primary_Keys restrictions are catalog, schema and table name; for a key over
                // several columns only the first row is used.
                DataTable columns = OLEConnection_sourceDB.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] { null, null, table });

                if (columns.Rows.Count > 0)
                {
                   Console.WriteLine(columns.Rows[0]["COLUMN_NAME"].ToString());
                    OLEConnection_sourceDB.Close();
                    return columns.Rows[0]["COLUMN_NAME"].ToString();
                }
            }

            OLEConnection_sourceDB.Close();

            return "";
        }

        #region LOAD/RUN Lists for selected tables
        private void mnuLoadList_Click(object sender, RoutedEventArgs e)
        {
            Window_DefaultList Window_DefaultList = new Window_DefaultList();
            Window_DefaultList.Show();
        }
        #endregion

        #region COPY/RENAME/DELETE TABLES
        /// <summary>
        /// CopyTBL, wired to the message window's EvnSQL_TriggerCopyTBL in the constructor, reads
        /// the new name from NewRenameTBLname; MessageType is set before the window opens.
        /// </summary>
        private void mnuCopyTBL_Click(object sender, RoutedEventArgs e)
        {
            Class_References.MessageType = "CopyTBL";
            Window_MessageBox Window_MessageBox = new Window_MessageBox();
            Window_MessageBox.Show();

        }        
        private void mnuRenameTBL_Click(object sender, RoutedEventArgs e)
        {
            Class_References.MessageType = "RenameTBL";
            Window_MessageBox Window_MessageBox = new Window_MessageBox();
            Window_MessageBox.Show();
           
        }

        /// <summary>
        /// Wraps a name in brackets for SQL and doubles any ']' inside, so "A]B" becomes "[A]]B]";
        /// null gives "[]".
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Copies the selected table's columns and rows into a new table named NewRenameTBLname and
        /// gives the copy a primary key on REFERENCE, or on ID when there is no REFERENCE. The key
        /// choice is read from TBL_SQL, so the grid must still show the selected table; without
        /// either column nothing is copied.
        /// </summary>
        private void CopyTBL()
        {
            string connectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";" +
                                      "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password +
                                      ";Connect Timeout=10;User Instance=false;";

            string sourceTablePath = Class_References.Selected_TBL.ToString();
            string destinationTablePath = Class_References.NewRenameTBLname;
            string pkFieldName = null;

            if(!TBL_SQL.Columns.Contains("REFERENCE") && !TBL_SQL.Columns.Contains("ID"))
            {
                System.Windows.MessageBox.Show("REFERENCE or ID column dont exist in table\nSystem can not create Primary Key", "Primary Key Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            else
            {
                if (TBL_SQL.Columns.Contains("REFERENCE"))
                {
                    pkFieldName = "REFERENCE";
                }
                else
                {
                    pkFieldName = "ID";
                }
            }


            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();

                // SELECT INTO creates the new table from the source's columns and rows but brings
                // no key or index, which is why the ALTER follows.
                string copyCommandText = $"SELECT * INTO {QuoteName(destinationTablePath)} FROM {QuoteName(sourceTablePath)}";
                using (SqlCommand copyCommand = new SqlCommand(copyCommandText, connection))
                {
                    copyCommand.ExecuteNonQuery();
                }


                // Create the primary key on the copied table
                string createPCommandText = $@"
                ALTER TABLE {QuoteName(destinationTablePath)}
                ADD CONSTRAINT {QuoteName("PK_" + destinationTablePath + "_" + pkFieldName)} PRIMARY KEY ({pkFieldName});";


                // The constraint name joins the new table name and the key column; for example, a
                // copy named CARDS_2 keyed on REFERENCE gives [PK_CARDS_2_REFERENCE].
                using (SqlCommand createPCommand = new SqlCommand(createPCommandText, connection))
                {
                    createPCommand.ExecuteNonQuery();
                    Console.WriteLine("Primary key added successfully.");
                }

            }

            // The list is reloaded to show the new table, and the grid's columns are cleared
            // because the table selection is gone.
            ReloadSQLDB();
            DataGrid1.Columns.Clear();
            Console.WriteLine("Table copied successfully.");
        }

        /// <summary>
        /// Renames the selected table to NewRenameTBLname with sp_rename, passing both names as
        /// parameters, then reloads the table list. The REFERENCE and ID check only shows a message
        /// and does not stop the rename.
        /// </summary>
        private void RenameTBL()
        {
            string connectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";" +
                                      "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password +
                                      ";Connect Timeout=10;User Instance=false;";

            string sourceTablePath = Class_References.Selected_TBL.ToString();
            string destinationTablePath = Class_References.NewRenameTBLname;
            string pkFieldName = null;

            if (!TBL_SQL.Columns.Contains("REFERENCE") && !TBL_SQL.Columns.Contains("ID"))
            {
                System.Windows.MessageBox.Show("REFERENCE or ID column dont exist in table\nSystem can not create Primary Key", "Primary Key Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                if (TBL_SQL.Columns.Contains("REFERENCE"))
                {
                    pkFieldName = "REFERENCE";
                }
                else
                {
                    pkFieldName = "ID";
                }
            }



            string renameCommandText = "EXEC sp_rename @oldName, @newName";

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();

                // Execute the rename table command
                using (SqlCommand renameCommand = new SqlCommand(renameCommandText, connection))
                {
                    renameCommand.Parameters.AddWithValue("@oldName", sourceTablePath);
                    renameCommand.Parameters.AddWithValue("@newName", destinationTablePath ?? string.Empty);
                    renameCommand.ExecuteNonQuery();
                    Console.WriteLine($"Table renamed from '{sourceTablePath}' to '{destinationTablePath}' successfully.");
                    ReloadSQLDB();
                    DataGrid1.Columns.Clear();
                }
            }


        }

        /// <summary>
        /// Drops the selected table after the user answers yes and reloads the list; on a server
        /// error the table stays and the error message is shown.
        /// </summary>
        private void mnuDeleteTBL_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Do you want to delete table " + Class_References.Selected_TBL.ToString() + "?", "Delete Table", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                string DBname = Class_References.Selected_DB;
                Console.WriteLine(DBname);
                string connectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";" +
                                      "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password +
                                      ";Connect Timeout=10;User Instance=false;";

                string sTBLname = Class_References.Selected_TBL.ToString();

                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    try
                    {
                        connection.Open();

                        string dropTableQuery = $"DROP TABLE {sTBLname}";

                        using (SqlCommand command = new SqlCommand(dropTableQuery, connection))
                        {
                            command.ExecuteNonQuery();
                            Console.WriteLine("Table '{0}' has been deleted successfully.", sTBLname);
                            ReloadSQLDB();
                            DataGrid1.Columns.Clear();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("An error occurred: " + ex.Message);
                        MessageBox.Show("Table " + sTBLname + " was not deleted.\n" + ex.Message, "Delete Table", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }


        }
        #endregion


     
        /// <summary>
        /// Adds a primary key to the selected table on REFERENCE, or on ID when there is no
        /// REFERENCE, then reloads the table list. With neither column the ALTER has no key column,
        /// the server rejects it, and the catch shows its message.
        /// </summary>
        private void CreatePK()
        {
            try
            {
                string connectionString = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";" +
                                          "Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password +
                                          ";Connect Timeout=10;User Instance=false;";


                string sTBLname = Class_References.Selected_TBL.ToString();

                string pkFieldName = null;

                if (!TBL_SQL.Columns.Contains("REFERENCE") && !TBL_SQL.Columns.Contains("ID"))
                {
                    System.Windows.MessageBox.Show("REFERENCE or ID column dont exist in table\nSystem can not create Primary Key", "Primary Key Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    if (TBL_SQL.Columns.Contains("REFERENCE"))
                    {
                        pkFieldName = "REFERENCE";
                    }
                    else
                    {
                        pkFieldName = "ID";
                    }
                }


                using (SqlConnection connection = new SqlConnection(connectionString))
                {
                    connection.Open();

                    // Create the primary key on the selected table
                    string createPCommandText = $@"
                ALTER TABLE {sTBLname}
                ADD CONSTRAINT PK_{sTBLname}_{pkFieldName} PRIMARY KEY ({pkFieldName});";



                    using (SqlCommand createPCommand = new SqlCommand(createPCommandText, connection))
                    {
                        createPCommand.ExecuteNonQuery();
                        Console.WriteLine("Primary key added successfully.");
                    }

                    ReloadSQLDB();
                    DataGrid1.Columns.Clear();
                }
                Console.WriteLine("Table copied successfully.");
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message) ;
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Runs on the info window's reload event: clears the grid's columns and refills the table
        /// list of the current database.
        /// </summary>
        private void UpdateSQLTable()
        {
            DataGrid1.Columns.Clear();
            ReloadSQLDB();
        }

    }
}
