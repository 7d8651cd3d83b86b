/*
 * Holds the instance state shared across the parts of this partial control: two configuration
 * manager references, a main data table, a detail data table with one held detail row, a database
 * object of type MarsaSaleStayTable, and a pair of integer indexes. Every field here starts as
 * null or zero, so code reading them has to handle that state until they are assigned.
 */
using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using NAudio.Wave;
using Newtonsoft.Json;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Media;
using System.Net.Http;
using System.Printing;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using Application = System.Windows.Forms.Application;
using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using Control = System.Windows.Controls.Control;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridCell = System.Windows.Controls.DataGridCell;
using DataGridTemplateColumn = System.Windows.Controls.DataGridTemplateColumn;
using Graphics = System.Drawing.Graphics;
using Image = System.Windows.Controls.Image;
using MessageBox = System.Windows.MessageBox;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Path = System.IO.Path;
using RowDefinition = System.Windows.Controls.RowDefinition;
using Size = System.Windows.Size;
using TextBox = System.Windows.Controls.TextBox;
using Timer = System.Timers.Timer;
using ToolBar = System.Windows.Controls.ToolBar;
using UserControl = System.Windows.Controls.UserControl;
using Window = System.Windows.Window;

namespace J3Main
{
    /// <summary>
    /// BramezaSaleStayImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        /// <summary>
        /// Kept apart from m_cfgGrid, so form settings and grid settings go through two independent
        /// IConfigManager references.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        // 세부 내역 테이블 이름
        private readonly string DET_TABLE_NAME = "HMBB_MARSA_SALESTAY";
        /// <summary>
        /// Main data table, held separately from the detail table m_dtTableDet; null until
        /// assigned.
        /// </summary>
        private DataTable m_dtTable = null;
        private J3Main.DbObject.MarsaSaleStayTable m_dbDet = null;

        // 세부 내역 테이블
        private DataTable m_dtTableDet = null;
        /// <summary>
        /// A single row reference kept beside m_dtTableDet; null means no detail row is currently
        /// held.
        /// </summary>
        private DataRow m_dtRowDet = null;

        /// <summary>
        /// Used as a from/to pair with m_toIndex; both start at 0.
        /// </summary>
        int m_fromIndex = 0;
        int m_toIndex = 0;
    }
}
