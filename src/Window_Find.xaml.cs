using System;
using System.Windows;

namespace IxdaRix
{
    /// <summary>
    /// Searches the selected column of the view showing: Find starts a new search, Find next moves
    /// to the next match.
    /// </summary>
    public partial class Window_Find : Window
    {
        public static event EventHandler EvnAccess_TriggerFind;
        public static event EventHandler EvnSQL_TriggerFind;

        public Window_Find()
        {
            InitializeComponent();

            // Owned by the main window, so it stays in front when the found cell takes the focus.
            Owner = Application.Current.MainWindow;
            txt_Column.Text = "Find in column " + Class_References.SelectedColname;

            // The pages raise these without a null check, so the window joins them while it is
            // open.
            Page_Access.EvnAccess_TriggerFindNext += Show_Next;
            Page_Access.EvnAccess_TriggerHideNext += Hide_Next;
            Page_SQL.EvnSQL_TriggerFindNext += Show_Next;
            Page_SQL.EvnSQL_TriggerHideNext += Hide_Next;

            Closed += Window_Find_Closed;
        }

        private void btn_Find_Click(object sender, RoutedEventArgs e)
        {
            txt_Column.Text = "Find in column " + Class_References.SelectedColname;

            Class_References.Find_this = txt_Find.Text;
            Class_References.Find_complete = false;

            Trigger_Find();
        }

        private void btn_FindNext_Click(object sender, RoutedEventArgs e)
        {
            Trigger_Find();
        }

        private void Trigger_Find()
        {
            if (Class_References.Selected_View == "SQL")
            {
                // Page_SQL skips its cell tracking while Find_Active is set, so it is cleared for
                // the found cell to become the selected one.
                Class_References.Find_Active = false;
                EvnSQL_TriggerFind?.Invoke();
            }
            else
            {
                EvnAccess_TriggerFind?.Invoke();
            }
        }

        private void Show_Next()
        {
            btn_FindNext.Visibility = Visibility.Visible;
        }

        private void Hide_Next()
        {
            btn_FindNext.Visibility = Visibility.Collapsed;
        }

        private void Window_Find_Closed(object sender, EventArgs e)
        {
            Page_Access.EvnAccess_TriggerFindNext -= Show_Next;
            Page_Access.EvnAccess_TriggerHideNext -= Hide_Next;
            Page_SQL.EvnSQL_TriggerFindNext -= Show_Next;
            Page_SQL.EvnSQL_TriggerHideNext -= Hide_Next;

            Class_References.Find_Active = false;
        }
    }
}
