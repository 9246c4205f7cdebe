/*
 * Asks for a table name, stores it in Class_References.NewRenameTBLname, and raises one of four
 * static events chosen by view and message type, so a subscribed page performs the copy or rename.
 * Callers set MessageType, Selected_View and the selected table before opening this window,
 * because the constructor reads them.
 */
using System;
using System.Windows;

namespace IxdaRix
{
    /// <summary>
    /// Asks for the new name of the selected table, for Class_References.MessageType "CopyTBL" or
    /// "RenameTBL", and hands it to the page of the view showing.
    /// </summary>
    public partial class Window_MessageBox : Window
    {
        /// <summary>
        /// Static events let pages subscribe without a reference to this window, and raising one
        /// with no subscriber does nothing.
        /// </summary>
        public static event EventHandler EvnAccess_TriggerCopyTBL;
        public static event EventHandler EvnAccess_TriggerRenameTBL;
        public static event EventHandler EvnSQL_TriggerCopyTBL;
        public static event EventHandler EvnSQL_TriggerRenameTBL;

        public Window_MessageBox()
        {
            InitializeComponent();

            // Any MessageType other than "CopyTBL" is shown as a rename.
            Title = Class_References.MessageType == "CopyTBL" ? "Copy table" : "Rename table";
            txt_Message.Text = Title + " " + Window_BatchLoad.Table_Selected() + " to:";
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // The name is stored before the event is raised, because handlers read it from this
            // shared field. Empty text is passed on unchanged.
            Class_References.NewRenameTBLname = txt_NewName.Text;

            if (Class_References.Selected_View == "SQL")
            {
                if (Class_References.MessageType == "CopyTBL")
                {
                    EvnSQL_TriggerCopyTBL?.Invoke();
                }
                else
                {
                    EvnSQL_TriggerRenameTBL?.Invoke();
                }
            }
            else
            {
                if (Class_References.MessageType == "CopyTBL")
                {
                    EvnAccess_TriggerCopyTBL?.Invoke();
                }
                else
                {
                    EvnAccess_TriggerRenameTBL?.Invoke();
                }
            }

            Close();
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
