using System;
using System.Collections.Generic;
using System.Data;

namespace IxdaRix
{
    /// <summary>
    /// Every page event is declared with this delegate and raised with no arguments.
    /// </summary>
    public delegate void EventHandler();

    /// <summary>
    /// State shared by MainWindow, the two views and the windows they open.
    /// </summary>
    public static class Class_References
    {
        // View showing in MainWindow: "Access" or "SQL". The windows raise the events of this view.
        public static string Selected_View;

        // Databases, tables and the SQL Server login
        public static string Access_DB_Selected;
        public static string Access_tbl_Selected;
        public static string Selected_DB;
        public static string Selected_TBL;
        public static string SQL_InstanceName;
        public static string SQL_Username;
        public static string SQL_Password;
        public static List<string> List_TBL;
        public static List<string> List_Indexes;
        public static List<string> ListSourceTBL_Indexes;

        // Key of the selected table and of the selected row
        public static string PK_TBL;
        public static string PK_Type;
        public static string PK_Value;

        // Selected cell and its edit
        public static string SelectedRowint;
        public static string SelectedColname;
        public static string SelectedColType;
        public static int SelectedColindex;
        public static int col_index;
        public static string OldValue;
        public static string NewValue;
        public static Type CellType;
        public static string CellTypeValue;
        public static string CellValue;

        // Records
        public static bool NewRecord;
        public static bool NewUpdated;
        public static int RecordCount;

        // Copy and paste of a column
        public static string CopyCol_name;
        public static bool Copy_Col;

        // Find and Find next
        public static string Find_this;
        public static bool Find_Active;
        public static bool Find_complete;
        public static int Find_Total;
        public static int Found_ListCount;
        public static List<string> List_pkeys;

        // Window_Info: duplicate and missing checks
        public static string WindowInfoType;
        public static string Window_Info_Function;
        public static int InfoFound;
        public static DataTable tbl_Duplicates;
        public static DataTable tbl_Missing;

        // Window_MessageBox: "CopyTBL" or "RenameTBL", and the new table name
        public static string MessageType;
        public static string NewRenameTBLname;
    }
}
