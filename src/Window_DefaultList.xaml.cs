using System;
using System.IO;
using System.Windows;

namespace IxdaRix
{
    /// <summary>
    /// Edits the list of tables, one name a line, that the page of the view showing replaces from
    /// their default copies: AccTBL_(database file).lst or SQLTBL_(database).lst beside the program.
    /// </summary>
    public partial class Window_DefaultList : Window
    {
        public static event EventHandler EvnAccess_TriggerUpdateDefaults;
        public static event EventHandler EvnSQL_TriggerUpdateDefaults;

        // The file that the page's RunSelectedtblList reads.
        string ListPath;

        public Window_DefaultList()
        {
            InitializeComponent();

            string path = AppDomain.CurrentDomain.BaseDirectory;

            if (Class_References.Selected_View == "SQL")
            {
                ListPath = Path.Combine(path, "SQLTBL_" + Path.GetFileName(Class_References.Selected_DB) + ".lst");
            }
            else
            {
                ListPath = Path.Combine(path, "AccTBL_" + Path.GetFileName(Class_References.Access_DB_Selected) + ".lst");
            }

            txt_ListFile.Text = "Tables to replace from the default copy, one a line:\n" + ListPath;

            if (File.Exists(ListPath))
            {
                txt_TableList.Text = File.ReadAllText(ListPath);
            }
        }

        private void btn_Update_Click(object sender, RoutedEventArgs e)
        {
            // Blank lines are left out: each line of the file is taken as a table name.
            File.WriteAllLines(ListPath, txt_TableList.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));

            if (Class_References.Selected_View == "SQL")
            {
                EvnSQL_TriggerUpdateDefaults?.Invoke();
            }
            else
            {
                EvnAccess_TriggerUpdateDefaults?.Invoke();
            }

            Close();
        }
    }
}
