using System;
using System.Data;
using System.Windows;

namespace IxdaRix
{
    /// <summary>
    /// Shows the result of a duplicate or missing check of the view that opened it.
    /// </summary>
    public partial class Window_Info : Window
    {
        public static event EventHandler Evn_ReloadTableAccess;
        public static event EventHandler Evn_ReloadTableSQL;

        // The view whose check this window shows: its page opened the window while showing.
        string InfoView;

        public Window_Info()
        {
            InitializeComponent();

            InfoView = Class_References.Selected_View;

            Page_Access.EvnAccess_TriggerDuplicateCheck += Show_Duplicates;
            Page_SQL.EvnSQL_TriggerDuplicateCheck += Show_Duplicates;
            Page_Access.EvnAccess_TriggerMissingCheck += Show_Missing;
            Page_SQL.EvnSQL_TriggerMissingCheck += Show_Missing;
            Page_Access.Evn_TriggerCloseInfo += Close;
            Page_SQL.Evn_TriggerCloseInfo += Close;

            Closed += Window_Info_Closed;
        }

        private void Show_Duplicates()
        {
            Show_Table(Class_References.tbl_Duplicates);
        }

        // Page_SQL's missing check doesn't set WindowInfoType, so the table is chosen by the event.
        private void Show_Missing()
        {
            Show_Table(Class_References.tbl_Missing);
        }

        private void Show_Table(DataTable table)
        {
            txt_Info.Text = Class_References.Window_Info_Function + " " + Class_References.SelectedColname + ": " + Class_References.InfoFound;
            DataGrid_Info.ItemsSource = table.DefaultView;
        }

        private void btn_Reload_Click(object sender, RoutedEventArgs e)
        {
            if (InfoView == "SQL")
            {
                Evn_ReloadTableSQL?.Invoke();
            }
            else
            {
                Evn_ReloadTableAccess?.Invoke();
            }
        }

        private void Window_Info_Closed(object sender, EventArgs e)
        {
            Page_Access.EvnAccess_TriggerDuplicateCheck -= Show_Duplicates;
            Page_SQL.EvnSQL_TriggerDuplicateCheck -= Show_Duplicates;
            Page_Access.EvnAccess_TriggerMissingCheck -= Show_Missing;
            Page_SQL.EvnSQL_TriggerMissingCheck -= Show_Missing;
            Page_Access.Evn_TriggerCloseInfo -= Close;
            Page_SQL.Evn_TriggerCloseInfo -= Close;
        }
    }
}
