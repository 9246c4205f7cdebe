using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace IxdaRix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Page_Access loads the tables of Class_References.Access_DB_Selected on it.
        /// </summary>
        public static event EventHandler Event_SelectAccessDB;

        private Page_Access page_Access;
        private Page_SQL page_SQL;

        public MainWindow()
        {
            InitializeComponent();

            Class_References.Selected_View = "Access";

            // Both pages raise these without a null check, so they are joined before a page can
            // raise them.
            Page_Access.EvnAccess_TriggerAddrecordStatus += Show_RecordCount;
            Page_SQL.EvnSQL_TriggerAddrecordStatus += Show_RecordCount;
            Page_Access.EvnAccess_TriggerUpdateDB += Reload_AccessTables;

            page_Access = new Page_Access();
            frame_Access.Content = page_Access;
        }

        private void Show_RecordCount()
        {
            txt_RecordCount.Text = "Records: " + Class_References.RecordCount;
        }

        /// <summary>
        /// A table was copied, renamed, deleted or given a key: the table list is loaded again.
        /// </summary>
        private void Reload_AccessTables()
        {
            Event_SelectAccessDB();
        }

        private void mnuOpenDB_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Access database (*.mdb)|*.mdb";

            if (dialog.ShowDialog() == true)
            {
                Class_References.Access_DB_Selected = dialog.FileName;

                Event_SelectAccessDB();
            }
        }

        private void mnuCompactDB_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Access database (*.mdb)|*.mdb";

            if (dialog.ShowDialog() == true)
            {
                Page_Access.CompactAccessDB("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dialog.FileName, dialog.FileName);
            }
        }

        /// <summary>
        /// Both pages join static events in their constructors and never leave them, so only one
        /// Page_SQL is made in a run: the first Connect makes it, a later Connect has it list the
        /// databases again. The page itself says when the login fails, and on the first Connect also
        /// when a field is empty.
        /// </summary>
        private void btn_Connect_Click(object sender, RoutedEventArgs e)
        {
            Class_References.SQL_InstanceName = txt_SQLInstance.Text;
            Class_References.SQL_Username = txt_SQLUsername.Text;
            Class_References.SQL_Password = txt_SQLPassword.Password;

            if (page_SQL == null)
            {
                page_SQL = new Page_SQL();
                content_SQL.Content = page_SQL;
            }
            else
            {
                page_SQL.Get_SQLDatabases();
            }

            // A second listing would add every database again.
            btn_Connect.IsEnabled = page_SQL.ListBox_SQLDB.Items.Count == 0;
        }

        private void tab_Main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The pages' own SelectionChanged events bubble up to here as well.
            if (e.Source != tab_Main)
            {
                return;
            }

            Class_References.Selected_View = tab_Main.SelectedItem == tab_SQL ? "SQL" : "Access";
            Console.WriteLine("View: " + Class_References.Selected_View);

            // Both views keep their table, key, cell and new record in the one Class_References:
            // the view shown loads its selected table again, so that its edits go to that table.
            Class_References.NewRecord = false;

            if (tab_Main.SelectedItem == tab_SQL)
            {
                if (page_SQL != null)
                {
                    page_SQL.Load_Table_CheckList();
                    page_SQL.Sort_DataGrid();
                }
            }
            else if (page_Access != null)
            {
                page_Access.UpdateTable();
            }
        }
    }
}
