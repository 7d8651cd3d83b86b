/*
 * Runs a barcode label printing screen: products are collected in a grid bound to m_dtTable, and
 * the selected rows are printed on the chosen printer type. Rows come from the product find
 * windows in name_Validate and InputProduct, from a spreadsheet import, or from the public
 * SetResult, and each row gets an increasing key. AddEmptyRow keeps a blank entry row after the
 * products. Barcodes, prices and print names are read from the product tables by SQL, following
 * the combo selections and the form settings that InitFormConfig loads into the fields. Printing
 * checks the selection, then goes to one of three paths: a sheet report exported to PNG pages and
 * handed to ReceiptPrint, a serial command stream for one of two label printer dialects, or two
 * text files read by an external program.
 */
namespace J3Main
{
    using System;
    using System.Data;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Windows.Threading;
    using DevExpress.Xpf.Grid;
    using System.IO;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using J3Main.DbObject;
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Data.Common;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using MjLib.DB;
    using J3Main.Modules;
    using J3Main.BaseClasses;
    using J3Main.BaseClasses.Report;
    using System.Printing;
    using System.IO.Ports;
    using System.Speech.Synthesis;
    using System.Linq;

    /// <summary>
    /// BarCodePrintManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class BarCodePrintManageUC : MdiChildCommon
    {
        /// <summary>
        /// Used only by AddEmptyRow to create each new grid row, and built from GVar.Db in the
        /// constructor, so it exists before any row is added.
        /// </summary>
        ProductTable m_dbObject;
        /// <summary>
        /// Backing table of dataGrid1, built with a fixed set of columns in Search_Grid and
        /// replaced by Search_Grid or a spreadsheet import. Rows are found in two ways: by list
        /// index (InputProduct, Change_Price, Change_PrintName) and by the key column (deletion,
        /// batch barcode change). So the table order has to stay in step with the grid's list
        /// order.
        /// </summary>
        public DataTable m_dtTable;
        /// <summary>
        /// Per-user settings for this screen, found by the type name. They hold the printer,
        /// print-name and price combo choices and the barcode options that InitFormConfig copies
        /// into fields. Option dialogs get it so they can write new values before the screen
        /// reloads them.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up by the ID of m_cfgForm. They are handed to SetMjStyle
        /// when the grid is styled.
        /// </summary>
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Products returned by the last find window in name_Validate. name_Validate places only
        /// the first one. dataview_CellValueChanged reads this table later to place the second and
        /// later products, so the value has to last from the validate event to the value-changed
        /// event.
        /// </summary>
        DataTable m_prodFindedTable;

        /// <summary>
        /// Read in InitFormConfig and checked by Print_General_Report, Print_TTP_Serial and
        /// Print_SLP_Serial, which all put the won sign in front of the formatted price when it is
        /// set.
        /// </summary>
        bool m_bWon;            // 원화표시(TTP인쇄일때 적용)
        /// <summary>
        /// When set, the report and serial paths multiply the printed price by 1.1. The price
        /// stored in the grid row is not changed.
        /// </summary>
        bool m_bPrice10PctUp;   // 인쇄단가10% 올림
        /// <summary>
        /// Chooses which of the six product barcode columns InputProduct, Get_Barcode and SetResult
        /// copy into the row's pce_bcode1. Values 3 to 5 are box barcodes, which can change the
        /// price Get_Price returns.
        /// </summary>
        int m_iSetBarcode;      // 0: pce_bcode1, 1: pce_bcode2, 2: pce_bcode3, 3: box_bcode1, 4:box_bcode2, 5:box_bcode3
        /// <summary>
        /// Field names split from a semicolon list in the form config, "name;cnt" by default. The
        /// last entry is the column where Enter wraps to the next row, and IsTabStopColumn checks
        /// membership in this list.
        /// </summary>
        string[] m_gridTabStops;   // 그리드 탭스톱
        /// <summary>
        /// Set by dataview_CellValueChanged after several products are placed at once.
        /// dataGrid1_CurrentColumnChanged clears it at the next Enter-driven column change and
        /// moves focus to the last row at that point.
        /// </summary>
        bool m_bMoveLastRow;    //마지막 행으로 옮길지여부
        /// <summary>
        /// Copied from the DB add-on flag in Window_Loaded. It gates the print-date text in both
        /// serial paths and the maker text in the TTP path.
        /// </summary>
        bool m_Zalletra563Yn = false;
        /// <summary>
        /// Read from the form config in InitFormConfig. Get_Price looks at it only when
        /// m_bUseBoxBarcodeSalePriceType is on and the row holds a box barcode: 0 keeps the plain
        /// sale price, and any other value multiplies by the pack quantity.
        /// </summary>
        int m_iCurBoxBarcodeSalePriceType; // 현재 화면에서 선택된 박스바코드 가격 종류 [0:소매가, 1:소매가(포장수량*)] 
        /// <summary>
        /// Holds the value m_iCurBoxBarcodeSalePriceType had before the last InitFormConfig run.
        /// btnGeneralOption_Click compares the two and reprices rows only when the value changed.
        /// </summary>
        int m_iBeforeBoxBarcodeSalePriceType; // 이전에 선택된 박스바코드 가격 종류 [0:소매가, 1:소매가(포장수량*)]
        /// <summary>
        /// When false, Get_Price multiplies the sale price of every box-barcode row by its pack
        /// quantity, if that quantity is positive. When true, m_iCurBoxBarcodeSalePriceType
        /// decides.
        /// </summary>
        bool m_bUseBoxBarcodeSalePriceType;

        /// <summary>
        /// When true, InputProduct and SetResult select each row they fill. When false, the jump to
        /// the last row after a multi-product entry clears the selection before selecting that row.
        /// </summary>
        bool m_bCheckAfterAddProd; // 상품추가시 선택박스 활성화

        /// <summary>
        /// BarCodePrintManageUC 클래스 생성자
        /// </summary>
        public BarCodePrintManageUC()
        {
            // Builds the XAML controls before any field that refers to them is set.
            InitializeComponent();

            // The config objects are made here, ahead of Window_Loaded, which passes m_cfgForm to
            // LoadedCommon and reads saved combo indexes from it.
            m_dbObject = new ProductTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so m_cfgForm has to be created
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// 로드 이벤트 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step reports failure, the screen closes before any grid styling,
            // config reading or combo filling takes place.
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();
                return;
            }

            // The add-on flag is read once per screen. A change to the DB config reaches this
            // field only when the screen is opened again.
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                m_Zalletra563Yn = true;
            }
            else
            {
                m_Zalletra563Yn = false;
            }

            // The grid is styled before InitFormConfig. The box price type is recorded right after
            // InitFormConfig, so the before and current values start equal and no repricing
            // happens on the first options dialog unless the value changes.
            InitSpread();

            InitFormConfig();

            // Records the loaded box price type, so the options dialog can tell whether it
            // changed.
            m_iBeforeBoxBarcodeSalePriceType = m_iCurBoxBarcodeSalePriceType;

            // Setting SelectedIndex here raises cmbPrinter_SelectionChanged with no removed items.
            // The handler still sets the start-position and two-line panel visibility but skips
            // saving the value again.
            cmbPrinter.SelectedIndex = int.Parse(m_cfgForm.GetValue("프린터종류", "1"));
            // Restoring this index raises cmbName_print_SelectionChanged with no removed items, so
            // print names are not recalculated at load. The grid is still empty at this point.
            cmbName_print.SelectedIndex = int.Parse(m_cfgForm.GetValue("상품명(인쇄)", "0"));
            // The price combo has to be filled before its saved index is restored, because that
            // index refers to the entries added here: base price, sale price, then one entry per
            // multi-price seq.
            Cmb_MutilPrice_Setting();
            // As with the other combos, the load-time selection has no removed items, so
            // cmbMultiPrice_SelectionChanged neither saves nor reprices.
            cmbMultiPrice.SelectedIndex = int.Parse(m_cfgForm.GetValue("단가선택", "0"));
            // Fills the start-position combo from the PC paper-type setting. btnMutilName_Click
            // calls it again after the general printer setup dialog.
            SetBarCodeStart();
        }

        /// <summary>
        /// 그리드 초기화
        /// </summary>
        private void InitSpread()
        {
            // Applies the shared grid style and the stored layout config before columns are
            // adjusted.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            // Price and count columns take their decimal places from the DB-wide settings, so the
            // grid shows values the same way as other screens.
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("cnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            // Product code is shown only for these DB users. The same check controls the code text
            // on thermal labels.
            if (!(GVar.Db.DbUser.Equals("customer_a") || GVar.Db.DbUser.Contains("customer_b") || GVar.Db.DbUser.Contains("customer_c") || GVar.Db.DbUser.Contains("customer_d") || GVar.Db.DbUser.Contains("customer_e")))
            {
                dataGrid1.Columns["code1"].Visible = false;
                dataGrid1.Columns["code1"].ShowInColumnChooser = false;
            }

            // The two user-defined columns get their headers from DB config. An empty setting
            // keeps the header set in XAML.
            string temp = GVar.ConfigDB.GetValue("상품추가항목명칭_1", "");
            if (!string.IsNullOrEmpty(temp))
            {
                dataGrid1.Columns["user_define1"].Header = temp;
            }

            temp = GVar.ConfigDB.GetValue("상품추가항목명칭_2", "");
            if (!string.IsNullOrEmpty(temp))
            {
                dataGrid1.Columns["user_define2"].Header = temp;
            }
        }

        /// <summary>
        /// 폼 구성 초기화
        /// </summary>
        private void InitFormConfig()
        {
            // Every value here goes through bool.Parse or int.Parse, so a stored value that is not
            // valid text for its type throws while the screen loads or when an options dialog
            // returns.
            m_bWon = bool.Parse(m_cfgForm.GetValue("바코드인쇄_단위표시", false.ToString()));
            m_bPrice10PctUp = bool.Parse(m_cfgForm.GetValue("바코드인쇄_인쇄단가올림", false.ToString()));
            // Example: a stored 4 makes InputProduct copy box_bcode2 into pce_bcode1 and mark the
            // row as a box barcode.
            m_iSetBarcode = int.Parse(m_cfgForm.GetValue("바코드인쇄_바코드번호", "0"));
            // Example: the default list gives { "name", "cnt" }. Enter on cnt then moves to the
            // name column of the next row.
            m_gridTabStops = m_cfgForm.GetValue("BarcodeGeneral_MainGrid_TabStop", "name;cnt").Split(new char[] { ';' });
            // Reset on every reload, so a pending jump to the last row is dropped after a batch
            // change or options dialog.
            m_bMoveLastRow = false;
            // The two-line option is stored per PC, while the other values here are per-user form
            // settings. chk2Line_Click writes it back to the same PC key.
            chk2Line.IsChecked = bool.Parse(GVar.ConfigPC.GetValue("바코드인쇄_2줄인쇄여부", "False"));
            // The current value is copied into the before field before the new value is read. This
            // lets btnGeneralOption_Click compare old and new after the dialog calls this method.
            m_iBeforeBoxBarcodeSalePriceType = m_iCurBoxBarcodeSalePriceType;
            m_iCurBoxBarcodeSalePriceType = int.Parse(m_cfgForm.GetValue("바코드인쇄_박스바코드_매출단가_종류", "0"));
            m_bUseBoxBarcodeSalePriceType = bool.Parse(m_cfgForm.GetValue("바코드인쇄_박스바코드_매출단가_종류_사용여부", false.ToString()));

            m_bCheckAfterAddProd = bool.Parse(m_cfgForm.GetValue("바코드인쇄_상품등록_선택박스_활성화", false.ToString()));
        }

        /// <summary>
        /// Window가 모든 컨트롤들을 실제로 그리고난 후, 타입 이벤트 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        /// <remarks>
        /// 실제 컨트롤에 대한 X/Y 값을 얻을 수 있다.
        /// </remarks>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The authority check runs after rendering rather than in Window_Loaded. A user
            // without view rights sees the screen close here.
            if (!GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // The grid table is built only the first time. A table that already exists, for
            // example one created by an earlier SetResult call, is kept with its rows.
            if (m_dtTable == null)
            {
                Search_Grid();
            }

            // 웹링크 형태
            if (GVar.ConfigDB.AddonWeblink)
            {
                // The count column header depends on the web-link add-on. Both headers come from
                // string resources.
                dataGrid1.Columns["cnt"].Header = Properties.Resources.Str01577;
            }
            else
            {
                dataGrid1.Columns["cnt"].Header = Properties.Resources.Str10227; // 인쇄매수
            }
        }

        /// <summary>
        /// 화면 종료 시 처리 진행
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings are saved through the shared closing step, and then the grid layout is
            // saved separately.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// 도움말 키값 처리
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each function key works only with no modifier keys. It clicks the matching button,
            // so the button's own checks and dialogs run. It marks the event handled so the grid
            // does not also act on the key.
            switch (e.Key)
            {
                case Key.F2: //매수일괄변경 
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnBcodeQtyChange);
                        e.Handled = true;
                    }
                    break;

                case Key.F3:  //가격일괄변경  
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnBcodeAllChange);
                        e.Handled = true;
                    }
                    break;

                case Key.F4:  //행삭제 
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnRecDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F7: //인쇄
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8: //화면설정  
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnGeneralOption);
                        e.Handled = true;
                    }
                    break;
                case Key.F9: //이름인쇄선택
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnMutilName);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape: //닫기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 바코드타입에 따른 인쇄 시작위치 설정
        /// </summary>
        private void SetBarCodeStart()
        {
            // Sheet type sets how many start positions are offered. The list is rebuilt only when
            // that count changes, so the current choice is kept.
            int iType = int.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_Custom용지", "1"));
            // Example: paper type 1 offers start positions 1 to 70. Type 4 offers a single
            // position.
            int iStartNum = 0;
            // An unknown paper type leaves the count at 0. A filled combo is then cleared and
            // nothing is selected, while an empty combo returns at once.
            switch (iType)
            {
                case 0: // 40mm A4 용지
                    iStartNum = 40;
                    break;
                case 1: // 70mm 롤
                    iStartNum = 70;
                    break;
                case 2: // 40mm 롤
                    iStartNum = 40;
                    break;
                case 3: // 65mm 롤
                    iStartNum = 65;
                    break;
                case 4: //EO-A3-485-4 용지
                    iStartNum = 1;
                    break;
            }

            // Equal counts mean the same paper geometry, so the current start choice is kept.
            if (iStartNum == cmbStartPos.Items.Count)
            {
                return;
            }
            else
            {
                cmbStartPos.Items.Clear();
            }

            // Items are the numbers 1 to iStartNum. Print_General_Report turns SelectedIndex back
            // into this number by adding 1.
            for (int i = 0; i < iStartNum; i++)
            {
                cmbStartPos.Items.Add(i + 1);
            }

            // A rebuilt list always restarts at position 1.
            if (cmbStartPos.Items.Count > 0)
                cmbStartPos.SelectedIndex = 0;
        }

        /// <summary>
        /// 다중단가 설정
        /// </summary>
        private void Cmb_MutilPrice_Setting()
        {
            // ifnull turns an empty multi_price table into a single row with 0, so row 0 always
            // exists.
            string strSql = "select ifnull(max(seq),0) as seq from multi_price where biztype = 1";
            string pricename = string.Empty;
            int iSeq, iWhile;
            DataTable dt = GVar.Db.GetDataTable(strSql);
            DataRow DR = dt.Rows[0];
            iSeq = int.Parse(DR["seq"].ToString());

            // Items are only appended here, never cleared. Get_Price calls this method only when
            // the combo has no items. Get_Price reads index 0 as base price, 1 as sale price, and
            // n from 2 up as multi-price seq n − 1.
            cmbMultiPrice.Items.Add("기준단가");
            cmbMultiPrice.Items.Add("매출단가");

            // Example: a maximum seq of 3 adds three entries after the two fixed ones, five in
            // all.
            if (iSeq > 0)
            {
                // Names are read for the same business type as the seq query and matched to
                // entries by row position.
                strSql = "select seq, pricename from multi_price_name where biztype = 1";
                dt.Dispose();
                dt = GVar.Db.GetDataTable(strSql);

                // There is one entry per multi-price seq up to the maximum. A missing or blank
                // name shows a numbered default.
                for (int t = 0; t < iSeq; t++)
                {
                    iWhile = t + 1;
                    // Example: t = 0 builds the default text "1" followed by the Str03900 resource
                    // text.
                    pricename = iWhile.ToString() + Properties.Resources.Str03900;

                    // When there are fewer name rows than seq values, the remaining entries fall
                    // back to the numbered default.
                    if (t < dt.Rows.Count)
                    {
                        DR = dt.Rows[t];
                        // Names are matched by position, so a gap in the seq values makes the rest
                        // of the entries use defaults.
                        if (int.Parse(DR["seq"].ToString()) == iWhile && DR["pricename"].ToString() != string.Empty)
                        {
                            cmbMultiPrice.Items.Add(DR["pricename"].ToString());
                        }
                        else
                        {
                            cmbMultiPrice.Items.Add(pricename);
                        }
                    }
                    else
                    {
                        cmbMultiPrice.Items.Add(pricename);
                    }
                }
            }
        }

        /// <summary>
        /// 그리드를 초기화하고 검색하여 표시한다.
        /// </summary>
        private void Search_Grid()
        {
            // The previous table is disposed and replaced, so any products already in the grid are
            // dropped rather than copied.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            // These column names are the ones every other method indexes by. code, cnt, key and
            // bcodeType are int, and price is double. Table values written as strings, such as
            // prices, are converted by the DataRow to the column type.
            DataTable dt = new DataTable();

            DataColumn dc1 = new DataColumn("code", typeof(int));
            DataColumn dc2 = new DataColumn("code1", typeof(string));
            DataColumn dc3 = new DataColumn("code2", typeof(string));
            DataColumn dc4 = new DataColumn("name", typeof(string));
            DataColumn dc5 = new DataColumn("norm", typeof(string));
            DataColumn dc6 = new DataColumn("pce_bcode1", typeof(string));
            DataColumn dc7 = new DataColumn("price", typeof(double)); // 구역외상품처리로 인하여 DOUBLE형으로 사용
            DataColumn dc8 = new DataColumn("cnt", typeof(int));
            // key gives each row its identity and label order. Printing sorts by it, and deletion
            // and batch barcode changes find rows by it.
            DataColumn dc9 = new DataColumn("key", typeof(int));
            DataColumn dc10 = new DataColumn("name_print", typeof(string));
            DataColumn dc11 = new DataColumn("maker_name", typeof(string));
            DataColumn dc12 = new DataColumn("loadplace", typeof(string));
            // bcodeType stores 0 for a piece barcode and 1 for a box barcode. Change_Price passes
            // it back to Get_Price when the price combo changes.
            DataColumn dc13 = new DataColumn("bcodeType", typeof(int));
            DataColumn dc14 = new DataColumn("user_define1", typeof(string));
            DataColumn dc15 = new DataColumn("user_define2", typeof(string));
            DataColumn dc16 = new DataColumn("unit", typeof(string));

            dt.Columns.Add(dc1);
            dt.Columns.Add(dc2);
            dt.Columns.Add(dc3);
            dt.Columns.Add(dc4);
            dt.Columns.Add(dc5);
            dt.Columns.Add(dc6);
            dt.Columns.Add(dc7);
            dt.Columns.Add(dc8);
            dt.Columns.Add(dc9);
            dt.Columns.Add(dc10);
            dt.Columns.Add(dc11);
            dt.Columns.Add(dc12);
            dt.Columns.Add(dc13);
            dt.Columns.Add(dc14);
            dt.Columns.Add(dc15);
            dt.Columns.Add(dc16);

            // The field is set before binding, so the grid and AddEmptyRow both see the new table.
            m_dtTable = dt;

            dataGrid1.ItemsSource = m_dtTable;

            // A new table starts with just the blank entry row.
            AddEmptyRow();
        }

        /// <summary>
        /// 빈자료입력창을 하나 더준다.
        /// </summary>
        private void AddEmptyRow()
        {
            // The row comes from m_dbObject.GetNewRow for this table. Only the columns below are
            // set here, and the others keep their column defaults.
            DataRow dr = m_dbObject.GetNewRow(m_dtTable);

            dr["code"] = DBNull.Value;
            dr["code1"] = DBNull.Value;
            dr["code2"] = DBNull.Value;
            dr["name"] = DBNull.Value;
            dr["norm"] = DBNull.Value;
            dr["pce_bcode1"] = DBNull.Value;
            dr["price"] = DBNull.Value;
            // A blank row starts with a count of 1. InputProduct overwrites it with the found
            // product's qty when the row is filled.
            dr["cnt"] = 1;
            dr["name_print"] = DBNull.Value;

            // The new key is the largest key plus 1, so keys stay unique and increasing even after
            // rows are deleted.
            int infe = 0;
            // The scan covers every row in the table, including deleted-key gaps, so the next key
            // is always larger than any key in use.
            foreach (DataRow item in m_dtTable.Rows)
            {
                int iHmm = GMod.ConvertToInt(item["key"]);
                if (infe < iHmm)
                {
                    infe = iHmm;
                }
            }

            // Example: remaining keys 1, 2 and 5 give the new row key 6.
            dr["key"] = infe + 1;
        }

        /// <summary>
        /// 인쇄 버튼 이벤트 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.Focus();

            // Both checks use only the grid's selected rows. The blank entry row never qualifies
            // on its own, because its code is empty.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT, Properties.Resources.Str01055);
                return;
            }

            // Stops when no selected row has a product, a barcode and a positive count.
            if (Print_Possibility() == false)
            {
                MessageBox.Show(Properties.Resources.Str10015, Properties.Resources.Str01055);
                return;
            }

            // Index 0 is the sheet report path, 1 the TTP serial path and 2 the SLP serial path.
            // Index 3 only shows a message, and other values do nothing.
            switch (cmbPrinter.SelectedIndex)
            {
                case 0:
                    Print_General();
                    break;

                case 1:
                    Print_TTP();
                    break;

                case 2:
                    Print_SLP();
                    break;

                case 3:
                    MessageBox.Show(Properties.Resources.Str05063);
                    break;
            }
        }

        /// <summary>
        /// Returns true at the first selected row with a non-zero code, a non-empty pce_bcode1 and
        /// a count above 0. Example: a selection of the blank row and one product with count 0
        /// returns false. An empty count text is treated as 0.
        /// </summary>
        private bool Print_Possibility()
        {
            int count = m_dtTable.Rows.Count;
            bool iBool;
            iBool = false;

            int iTemp = 0;
            string strTemp;
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                // Printing is allowed when at least one selected product has a barcode and a
                // positive count.
                if (GMod.ConvertToInt(drv.Row["code"]) != 0)
                {
                    iTemp = 0;
                    strTemp = string.Empty;
                    strTemp = drv.Row["pce_bcode1"].ToString();

                    if (drv.Row["cnt"].ToString() != string.Empty)
                    {
                        iTemp = GMod.ConvertToInt(drv.Row["cnt"]);
                    }

                    // Both conditions must hold on the same row. A barcode on one row and a count
                    // on another do not make the selection printable.
                    if ((strTemp != string.Empty) && (iTemp > 0))
                    {
                        iBool = true;
                        break;
                    }
                }
            }

            return iBool;
        }

        /// <summary>
        /// 일반 라벨 인쇄
        /// </summary>
        private void Print_General()
        {
            // The PC paper setting sets the label columns per sheet row: 4 for types 0 and 2, 5
            // for types 1 and 3. Type 4 skips the report and hands off to the external program
            // after a Yes/No confirmation. Any other type prints nothing.
            int iType = int.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_Custom용지", "1"));
            switch (iType)
            {
                case 0:
                    Print_General_Report(4, iType);
                    break;
                case 1:
                    Print_General_Report(5, iType);
                    break;
                case 2:
                    Print_General_Report(4, iType);
                    break;
                case 3:
                    Print_General_Report(5, iType);
                    break;
                case 4:

                    // A No answer leaves the files and program untouched. On Yes, the two files
                    // are written before the program starts, which is the order it needs.
                    if (MsgBox.ShowYesNo("바코드 인쇄를 진행하시겠습니까?", "", false) == MessageBoxResult.Yes)
                    {
                        WriteSettingData();
                        WriteBarcodeData();
                        BarcodeProcess();
                    }
                    break;
            }
        }

        /// <summary>
        /// 일반 라벨 실제 데이터 생성 및 인쇄 구문 호출
        /// </summary>
        /// <param name="_maxCol">최대 칸수</param>
        /// <param name="_iPaperType">용지종류</param>
        private void Print_General_Report(int _maxCol, int _iPaperType)
        {
            // Builds a sheet table with one row per label row and six columns per label position.
            // It fills the table from the selected rows in key order, splits it into pages,
            // renders each page as a PNG and passes the image files to ReceiptPrint.
            DataTable resultTable = new DataTable();
            int maxCol = _maxCol;
            int iRow = 0;
            int iCol = 1;
            int iCount = 0;
            // When this PC option is on, the label name leaves out the spec text.
            bool bPrintNotUseProdSpec = bool.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_규격인쇄안함", "False"));

            int iStartNum = 0;
            // With nothing selected, iStartNum stays 0 and filling starts from the initial row 0
            // and column 1 set above.
            if (cmbStartPos.SelectedIndex >= 0)
            {
                iStartNum = cmbStartPos.SelectedIndex + 1;
            }

            // Each position i gets name_i, pce_bcode_i, price_i, norm_i, code1_i and maker_i.
            // InitDataTable builds the same layout, so page tables can import these rows cell for
            // cell.
            resultTable.Columns.Add("no", typeof(int));

            for (int i = 1; i <= maxCol; i++)
            {
                resultTable.Columns.Add("name_" + i.ToString(), typeof(string));
                resultTable.Columns.Add("pce_bcode_" + i.ToString(), typeof(string));
                resultTable.Columns.Add("price_" + i.ToString(), typeof(string));
                resultTable.Columns.Add("norm_" + i.ToString(), typeof(string));
                resultTable.Columns.Add("code1_" + i.ToString(), typeof(string));
                resultTable.Columns.Add("maker_" + i.ToString(), typeof(string));
            }

            // Clone copies only the column layout. Each selected row whose code converts to a
            // non-zero number is added as a copy of its values, so later edits do not touch the
            // grid rows.
            DataTable templateTable = m_dtTable.Clone();
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                if (GMod.ConvertToInt(drv.Row["code"]) != 0)
                {
                    templateTable.Rows.Add(drv.Row.ItemArray);
                }
            }
            DataView templateView = templateTable.DefaultView;
            // Labels are laid out in the order rows were added to the grid (key), not in the order
            // they were selected.
            templateView.Sort = "key ASC";
            templateTable = templateView.ToTable();

            // The barcode check runs over every row before any label cell is filled, so nothing
            // partial is printed.
            foreach (DataRow dr in templateTable.Rows)
            {
                // One selected row without a barcode cancels the whole print before anything is
                // built.
                if (dr["pce_bcode1"].ToString() == "")
                {
                    MessageBox.Show(Properties.Resources.Str05062);
                    return;
                }

                // iCount ends as the total number of labels, the sum of every row's count, before
                // the start offset is added.
                iCount += GMod.ConvertToInt(dr["cnt"].ToString());
            }
            // Start offset is 1-based, so one less than it counts as skipped blank cells. A start
            // of 3 on a 5-column sheet adds 2 blank cells ahead of the first label.
            iCount += iStartNum - 1;

            // Row count is the ceiling of cells over columns. Example: 12 cells on a 5-column
            // sheet give 12/5 = 2 rows with remainder 2, so 3 rows.
            int iRows = iCount / maxCol;
            if (iCount % maxCol > 0)
                iRows++;

            // Rows are created with only their number set. Cells that no label reaches stay null
            // and print empty.
            for (int i = 0; i < iRows; i++)
            {
                resultTable.Rows.Add(resultTable.NewRow());
                resultTable.Rows[i]["no"] = i + 1;
            }

            // Converts the 1-based start position into a row index and a 1-based column. Example
            // with 5 columns: start 7 gives column 2 on row 1, and start 5 gives remainder 0,
            // which becomes column 5 on row 0.
            if (iStartNum > 0)
            {
                iCol = iStartNum % maxCol;
                iRow = iStartNum / maxCol;
                // A remainder of 0 means the start cell is the last column of the previous row,
                // not column 0.
                if (iCol == 0)
                {
                    iCol = maxCol;
                    iRow--;
                }
            }
            
            // Each product fills iTempCount consecutive cells from the current position, so copies
            // of one product are placed next to each other across and down the sheet.
            foreach (DataRow dr in templateTable.Rows)
            {
                int iTempCount = GMod.ConvertToInt(dr["cnt"]);
                string iName = string.Empty;
                double iPrice = 0;

                // The name is the print name when one is set, otherwise the product name. The spec
                // is added after a space unless the PC option turns it off.
                if (!bPrintNotUseProdSpec)
                {
                    if (dr["name_print"].ToString().Trim() == "")
                    {
                        iName = dr["name"].ToString().Trim() + " " + dr["norm"].ToString().Trim();
                    }
                    else
                    {
                        iName = dr["name_print"].ToString().Trim() + " " + dr["norm"].ToString().Trim();
                    }
                }
                else
                {
                    if (dr["name_print"].ToString().Trim() == "")
                    {
                        iName = dr["name"].ToString().Trim();
                    }
                    else
                    {
                        iName = dr["name_print"].ToString().Trim();
                    }
                }

                // A product with a count of 0 or less adds no cells, because this loop does not
                // run.
                for (int i = 1; i <= iTempCount; i++)
                {
                    resultTable.Rows[iRow]["name_" + iCol.ToString()] = iName;
                    resultTable.Rows[iRow]["pce_bcode_" + iCol.ToString()] = dr["pce_bcode1"].ToString();
                    resultTable.Rows[iRow]["norm_" + iCol.ToString()] = dr["norm"].ToString();
                    resultTable.Rows[iRow]["code1_" + iCol.ToString()] = dr["code1"].ToString();
                    resultTable.Rows[iRow]["maker_" + iCol.ToString()] = dr["maker_name"].ToString();

                    // The price is converted and adjusted again for every copy. All copies of a
                    // product get the same text.
                    iPrice = GMod.ConvertToDouble(dr["price"]);

                    // Example: 999 with the 10% option becomes 1098.9. The #,##0 format below
                    // rounds it to 1,099.
                    if (m_bPrice10PctUp)
                    {
                        iPrice = iPrice * 1.1;
                    }

                    if (m_bWon)
                    {
                        // The price is formatted with "#,##0", so it shows 0 rather than a blank
                        // when the price is missing. With the 10% option, 1000 prints as 1,100.
                        resultTable.Rows[iRow]["price_" + iCol.ToString()] = "￦" + string.Format("{0:#,##0}", iPrice);
                    }
                    else
                    {
                        resultTable.Rows[iRow]["price_" + iCol.ToString()] = string.Format("{0:#,##0}", iPrice);
                    }

                    // When the last column of a row is filled, the row is closed and filling wraps
                    // to column 1 of the next row. Otherwise the column just advances.
                    if (iCol % maxCol == 0)
                    {
                        // The no value is written again when a row fills. A partly filled last row
                        // keeps the number set when the rows were created.
                        resultTable.Rows[iRow]["no"] = iRow + 1;
                        iCol = 1;
                        iRow++;
                    }
                    else
                    {
                        iCol++;
                    }
                }
            }

            // The extra-output setting is passed unchanged to each report class constructor.
            string gitaSend = GVar.ConfigPC.GetValue("일반바코드프린터_기타출력", "");

            XtraReport report = null;

            // Configured margins are scaled by 10 before being added to the report margins.
            int iMarginTop = GMod.ConvertToInt(GMod.ConvertToDouble(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_여백위", "0")) * 10);
            // Example: a configured top margin of 1.5 becomes 15 and is added to the report's own
            // top margin.
            int iMarginLeft = GMod.ConvertToInt(GMod.ConvertToDouble(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_여백좌", "0")) * 10);

            // iCountPage counts rows across the whole result table, and iFixedPage counts rows on
            // the current page.
            int iCountPage = 0;
            int iFixedPage = 0;
            // Number of sheet rows per exported page: 13 for paper type 1, 12 for type 3, and 9
            // for all others.
            int iPageRows = 9;
            if (_iPaperType == 1)
                iPageRows = 13;
            else if (_iPaperType == 3)
                iPageRows = 12;

            // 원본을 나눈 단위 및 담을 리스트
            DataTable tempTable = new DataTable();
            tempTable = InitDataTable(tempTable, maxCol);
            List<DataTable> seperatedndTableList = new List<DataTable>();
            List<string> exportedFileList = new List<string>();

            // Example: paper type 1 with 30 sheet rows gives pages of 14, 14 and 2 rows. The last
            // page is flushed when iCountPage reaches 30.
            foreach (DataRow dr in resultTable.Rows)
            {
                tempTable.ImportRow(dr);
                iFixedPage++;
                iCountPage++;

                // A page is cut once iFixedPage passes iPageRows, which is one row after it equals
                // it, so each page holds iPageRows + 1 rows. The final partial page is flushed
                // when the last result row is read.
                if (iFixedPage > iPageRows || iCountPage >= resultTable.Rows.Count)
                {
                    DataTable addTable = new DataTable();
                    // Copy takes a separate snapshot, so clearing tempTable afterwards leaves the
                    // saved page unchanged.
                    addTable = tempTable.Copy();

                    // Only the per-page counter resets. iCountPage keeps counting the whole table
                    // so the last-row check still works.
                    iFixedPage = 0;

                    seperatedndTableList.Add(addTable);
                    tempTable.Clear();
                }
            }

            // Each page gets its own report object built from its page table and its own exported
            // image file.
            for (int seq = 0; seq < seperatedndTableList.Count; seq++)
            {
                switch (_iPaperType)
                {
                    case 0:
                        report = new BarCodePrint_40(seperatedndTableList[seq], gitaSend);
                        break;
                    case 1:
                        report = new BarCodePrint_70(seperatedndTableList[seq], gitaSend);
                        break;
                    case 2:
                        report = new BarCodePrint_3040(seperatedndTableList[seq], gitaSend);
                        // These offsets are added once, on the first page, and kept for the
                        // pages after it.
                        if (seq == 0)
                            iMarginTop += 10;
                        break;
                    case 3:
                        report = new BarCodePrint_3065(seperatedndTableList[seq], gitaSend);
                        if (seq == 0)
                        {
                            iMarginTop += 10;
                            iMarginLeft += -20;
                        }
                        break;
                    case 4:
                        report = new BarCodePrint_EO(seperatedndTableList[seq], gitaSend);
                        break;
                }

                // A negative total margin is clamped by zeroing the extra offset, which keeps the
                // report's own margin.
                if ((report.Margins.Top + iMarginTop) < 0)
                    iMarginTop = 0;

                if ((report.Margins.Left + iMarginLeft) < 0)
                    iMarginLeft = 0;

                // Right and bottom margins are set to 0. Only left and top carry the configured
                // offsets.
                report.Margins = new System.Drawing.Printing.Margins(report.Margins.Left + iMarginLeft, 0,
                                                                      report.Margins.Top + iMarginTop, 0);

                DevExpress.Xpf.Printing.XtraReportPreviewModel g_Model = new DevExpress.Xpf.Printing.XtraReportPreviewModel(report);
                g_Model.IsOpenButtonVisible = false;
                g_Model.IsSaveButtonVisible = false;
                g_Model.IsDocumentMapVisible = false;
                g_Model.IsSendVisible = false;

                // Images go to a BarcodeImages folder under the application directory. If creating
                // the folder fails, the error is only written to the console and the export is
                // still tried.
                string exportFilename = AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages\\";
                try
                {
                    DirectoryInfo di = new DirectoryInfo(exportFilename);
                    di.Create();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                // The file name has a millisecond timestamp plus the page index, so pages exported
                // in one run do not overwrite each other. The hh format is 12-hour.
                exportFilename += string.Format("{0}_{1}.png", DateTime.Now.ToString("yyyyMMddhhmmssfff"), seq);

                ImageExportOptions imageOptions = new ImageExportOptions();
                // Pages are rendered as 300 dpi PNG images, and the images are what gets printed.
                imageOptions.Resolution = 300;
                
                report.ExportToImage(exportFilename, imageOptions);
                // The list keeps page order, which is the order ReceiptPrint receives the images.
                exportedFileList.Add(exportFilename);
            }

            // The option window's paper type is saved into printerPaperType below and restored
            // after the preview closes.
            ReceiptOptionWindow rcptPrntOptnWndw = new ReceiptOptionWindow(-1, false);
            PrintPreviewWindow ppw = new PrintPreviewWindow(true);
            ppw.Owner = Owner;

            {
                string defPrinter = string.Empty;

                // When no default print queue exists, the null-conditional operator leaves the
                // printer name empty.
                if (GMod.DrivePrintYn()) defPrinter = new LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;

                // An empty configured barcode printer falls back to the system default printer,
                // which is looked up only when GMod.DrivePrintYn allows it.
                if (Properties.Settings.Default.Printer_Barcode == "")
                {
                    ppw.m_PrintName = defPrinter;
                }
                else
                {
                    ppw.m_PrintName = Properties.Settings.Default.Printer_Barcode;
                }
            }

            // The previous paper type is saved here so it can be put back after this print.
            int printerPaperType = 0;
            //  영수증 프린터는 전에 쓰던 용지 타입으로 출력될 수 있게...
            printerPaperType = rcptPrntOptnWndw.PrintPapaerType;
            // The shared receipt option window is switched to paper type 17 for this print and set
            // back to its previous value after the preview closes.
            rcptPrntOptnWndw.PrintPapaerType = 17;

            // After the image paths, the list gets a paper-size token and then a margin string.
            // This is why the image count passed to ReceiptPrint is Count - 2.
            switch (_iPaperType)
            {
                case 0:
                    exportedFileList.Add("40");
                    break;
                case 1:
                    exportedFileList.Add("70");
                    break;
                case 2:
                    exportedFileList.Add("40");
                    break;
                case 3:
                    exportedFileList.Add("65");
                    break;
                case 4:
                    exportedFileList.Add("1");
                    break;
            }

            // Margins are sent as top#left in the configured units, before the ×10 scaling used
            // for the report. Example: top 1.5 and left 2 give "1.5#2".
            string setUpSend = string.Format("{0}#{1}", GMod.ConvertToDouble(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_여백위", "0")), GMod.ConvertToDouble(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_여백좌", "0")));

            if (_iPaperType == 3)
            {
                // Paper type 3 sends its left margin one unit smaller, matching the -20 offset
                // applied to its report.
                setUpSend = string.Format("{0}#{1}", GMod.ConvertToDouble(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_여백위", "0")), GMod.ConvertToDouble(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_여백좌", "0")) - 1);
            }
            exportedFileList.Add(setUpSend);
            // The list passed here is the page images followed by the paper token and the margin
            // string. PrintRcpt receives the preview window that is shown next.
            new ReceiptPrint(rcptPrntOptnWndw, exportedFileList.Count - 2, null, false, exportedFileList) { IsBizMode = BizMode.SALE }.PrintRcpt(ppw);

            // ShowDialog blocks until the preview closes, so the paper type is restored only after
            // the user is done with it.
            ppw.ShowDialog();

            // 돌려놓기
            rcptPrntOptnWndw.PrintPapaerType = printerPaperType;
            // The option window exists only for this print and is closed once the paper type is
            // restored.
            rcptPrntOptnWndw.Close();
        }

        /// <summary>
        /// Adds the page column layout to dt and returns the same instance. It is meant for an
        /// empty table, because a DataTable throws when a column name is added twice.
        /// </summary>
        private DataTable InitDataTable(DataTable dt, int iMaxColumn)
        {
            dt.Columns.Add("no", typeof(int));
            for (int i = 1; i <= iMaxColumn; i++)
            {
                dt.Columns.Add("name_" + i.ToString(), typeof(string));
                dt.Columns.Add("pce_bcode_" + i.ToString(), typeof(string));
                dt.Columns.Add("price_" + i.ToString(), typeof(string));
                dt.Columns.Add("norm_" + i.ToString(), typeof(string));
                dt.Columns.Add("code1_" + i.ToString(), typeof(string));
                dt.Columns.Add("maker_" + i.ToString(), typeof(string));
            }
            return dt;
        }

        /// <summary>
        /// TTP 라벨 인쇄
        /// </summary>
        private void Print_TTP()
        {
            // The literal port name LPT1 selects the parallel path, which only shows a message.
            // Any other value is treated as a serial port name.
            if (Properties.Settings.Default.Barcode_BoxPort == "LPT1")
            {
                Print_TTP_Parallel();
            }
            else
            {
                Print_TTP_Serial();
            }
        }

        /// <summary>
        /// TTP 라벨 패러렐 포트 인쇄
        /// </summary>
        private void Print_TTP_Parallel()
        {
            MessageBox.Show(Properties.Resources.Str05064);
        }

        /// <summary>
        /// TTP 라벨 세리얼 포트 인쇄
        /// </summary>
        private void Print_TTP_Serial()
        {
            //	1. 직렬 포트 열어 놓기. 그리고 해당 인쇄기에 대한 제어 문자열 정의하기
            System.IO.Ports.SerialPort sp = new System.IO.Ports.SerialPort();
            // Port name and baud rate come from application settings. A baud setting that is not a
            // number throws in int.Parse before the port is opened.
            sp.PortName = Properties.Settings.Default.Barcode_BoxPort;
            sp.BaudRate = int.Parse(Properties.Settings.Default.Barcode_BoxRate);

            try
            {
                // An open failure shows the exception text and ends the print without sending
                // anything.
                sp.Open();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "SerialPort Open Error!");
                return;
            }

            string strCommand;

            byte[] bCommand = null;
            int iCount = m_dtTable.Rows.Count;

            double dSpace = 8; // 8DOT

            string n00, n01, n02, n03, n04, n05, n06, n08, n09, n10, n11;
            int n12;

            double labelWidth, labelHeight, blackLineHeight, blackLineMargin;
            // Label size, black mark and gap settings are in millimetres. The defaults are a 20 ×
            // 40 mm label with a 3 mm gap.
            labelWidth = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_라벨폭", "20")); //20mm
            labelHeight = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_라벨길이", "40")); //40mm

            blackLineHeight = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_블랙라인높이", "0")); //0mm
            blackLineMargin = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_블랙라인여백", "0")); //0mm	블랙라인 이용시 간격
            double labelGap = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_라벨간격", "3")); //라벨 사이의 간격
            // The density text is sent to the printer as stored, without parsing.
            string fontDensity = GVar.ConfigPC.GetValue("바코드인쇄_폰트농도", "15");

            string reversePrint;
            // Settings are stored as bool.ToString() text, so comparing against "False" or "True"
            // picks the flag without parsing.
            if (GVar.ConfigPC.GetValue("바코드인쇄_역방향인쇄여부", false.ToString()) == false.ToString())
            {
                reversePrint = "0";
            }
            else
            {
                reversePrint = "1";
            }

            // The global font type and size are the fallback for every per-field value below.
            string fontType = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정", "K");

            string fontSize;    // 가로 배율
            string fontSize_W;  // 세로 배율
            // A legacy single font size, if present and not "1", is used for both width and height
            // and is then deleted from the PC config. It is migrated once, and later prints read
            // the _w and _h keys.
            if (GVar.ConfigPC.GetValue("바코드인쇄_폰트크기", "1") != "1")
            {
                fontSize_W = fontSize = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기", "1");
                GVar.ConfigPC.DeleteKey("바코드인쇄_폰트크기");
            }
            else
            {
                fontSize = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w", "1");
                fontSize_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h", "1");
            }


            // Per-field settings cover the code2, name, spec and price text, each with its own
            // font and separate width and height multipliers.
            string fontTypeCode2 = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE2", Properties.Resources.Str01596); //제품코드
            string fontTypePdName = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNAME", Properties.Resources.Str01596); //제품명
            string fontTypePdNorm = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNORM", Properties.Resources.Str01596); //제품규격
            string fontTypePrice = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRICE", Properties.Resources.Str01596); //제품가격
            string fontSizeCode2_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_CODE2", Properties.Resources.Str01596); //제품코드
            string fontSizePdName_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PNAME", Properties.Resources.Str01596); //제품명
            string fontSizePrice_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PRICE", Properties.Resources.Str01596); //제품가격
            string fontSizePdNorm_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PNORM", Properties.Resources.Str01596); //제품규격
            string fontSizeCode2_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_CODE2", Properties.Resources.Str01596); //제품코드
            string fontSizePdName_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PNAME", Properties.Resources.Str01596); //제품명
            string fontSizePdNorm_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PNORM", Properties.Resources.Str01596); //제품규격
            string fontSizePrice_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PRICE", Properties.Resources.Str01596); //제품가격
            // Each per-field font or size setting still equal to the Str01596 sentinel inherits
            // the global font type or size.
            fontTypeCode2 = fontTypeCode2.Equals(Properties.Resources.Str01596) ? fontType : fontTypeCode2;
            fontTypePdName = fontTypePdName.Equals(Properties.Resources.Str01596) ? fontType : fontTypePdName;
            fontTypePdNorm = fontTypePdNorm.Equals(Properties.Resources.Str01596) ? fontType : fontTypePdNorm;
            fontTypePrice = fontTypePrice.Equals(Properties.Resources.Str01596) ? fontType : fontTypePrice;
            fontSizeCode2_W = fontSizeCode2_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeCode2_W;
            fontSizePdName_W = fontSizePdName_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizePdName_W;
            fontSizePdNorm_W = fontSizePdNorm_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizePdNorm_W;
            fontSizePrice_W = fontSizePrice_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizePrice_W;
            fontSizeCode2_H = fontSizeCode2_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeCode2_H;
            fontSizePdName_H = fontSizePdName_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizePdName_H;
            fontSizePdNorm_H = fontSizePdNorm_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizePdNorm_H;
            fontSizePrice_H = fontSizePrice_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizePrice_H;


            // Print date, maker, product code, load place, the two user-defined fields and unit
            // use the same fallback to the global font and sizes.
            string fontTypePrintDate = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRINTDATE", Properties.Resources.Str01596); //출력일자
            string fontSizePrintDate_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PRINTDATE", Properties.Resources.Str01596); //출력일자
            string fontSizePrintDate_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PRINTDATE", Properties.Resources.Str01596); //출력일자
            fontTypePrintDate = fontTypePrintDate.Equals(Properties.Resources.Str01596) ? fontType : fontTypePrintDate;
            fontSizePrintDate_W = fontSizePrintDate_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizePrintDate_W;
            fontSizePrintDate_H = fontSizePrintDate_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizePrintDate_H;

            string fontTypeMaker = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_MAKER", Properties.Resources.Str01596); //메이커
            string fontSizeMaker_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_MAKER", Properties.Resources.Str01596); //메이커
            string fontSizeMaker_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_MAKER", Properties.Resources.Str01596); //메이커
            fontTypeMaker = fontTypeMaker.Equals(Properties.Resources.Str01596) ? fontType : fontTypeMaker;
            fontSizeMaker_W = fontSizeMaker_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeMaker_W;
            fontSizeMaker_H = fontSizeMaker_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeMaker_H;

            string fontTypeCode1 = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE1", Properties.Resources.Str01596); //수정코드
            string fontSizeCode1_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_CODE1", Properties.Resources.Str01596); //수정코드
            string fontSizeCode1_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_CODE1", Properties.Resources.Str01596); //수정코드
            fontTypeCode1 = fontTypeCode1.Equals(Properties.Resources.Str01596) ? fontType : fontTypeCode1;
            fontSizeCode1_W = fontSizeCode1_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeCode1_W;
            fontSizeCode1_H = fontSizeCode1_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeCode1_H;

            string fontTypeEtc = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_LOADPLACE", Properties.Resources.Str01596); //적재위치
            string fontSizeEtc_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_LOADPLACE", Properties.Resources.Str01596); //적재위치
            string fontSizeEtc_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_LOADPLACE", Properties.Resources.Str01596); //적재위치
            fontTypeEtc = fontTypeEtc.Equals(Properties.Resources.Str01596) ? fontType : fontTypeEtc;
            fontSizeEtc_W = fontSizeEtc_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeEtc_W;
            fontSizeEtc_H = fontSizeEtc_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeEtc_H;

            string fontTypeEtc2 = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목1", Properties.Resources.Str01596); // 상품추가항목
            string fontSizeEtc2_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_상품추가항목1", Properties.Resources.Str01596); // 상품추가항목
            string fontSizeEtc2_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_상품추가항목1", Properties.Resources.Str01596); // 상품추가항목
            fontTypeEtc2 = fontTypeEtc2.Equals(Properties.Resources.Str01596) ? fontType : fontTypeEtc2;
            fontSizeEtc2_W = fontSizeEtc2_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeEtc2_W;
            fontSizeEtc2_H = fontSizeEtc2_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeEtc2_H;

            string fontTypeEtc3 = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목2", Properties.Resources.Str01596); //  상품추가항목
            string fontSizeEtc3_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_상품추가항목2", Properties.Resources.Str01596); //  상품추가항목
            string fontSizeEtc3_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_상품추가항목2", Properties.Resources.Str01596); //  상품추가항목
            fontTypeEtc3 = fontTypeEtc3.Equals(Properties.Resources.Str01596) ? fontType : fontTypeEtc3;
            fontSizeEtc3_W = fontSizeEtc3_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeEtc3_W;
            fontSizeEtc3_H = fontSizeEtc3_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeEtc3_H;

            string fontTypeUnit = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_단위", Properties.Resources.Str01596); //단위
            string fontSizeUnit_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_단위", Properties.Resources.Str01596); //단위
            string fontSizeUnit_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_단위", Properties.Resources.Str01596); //단위
            fontTypeUnit = fontTypeUnit.Equals(Properties.Resources.Str01596) ? fontType : fontTypeUnit;
            fontSizeUnit_W = fontSizeUnit_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeUnit_W;
            fontSizeUnit_H = fontSizeUnit_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeUnit_H;

            // 상하 2부 출력여부 (0: 1부출력, 1: 상하 2부출력)
            int iVerticalPart;
            // In two-part mode the field loop below runs twice per label. The second pass draws a
            // copy shifted down by half the label height.
            if (GVar.ConfigPC.GetValue("바코드인쇄_상하2부", false.ToString()) == false.ToString())
            {
                iVerticalPart = 0;
            }
            else
            {
                iVerticalPart = 1;
            }

            strCommand = string.Empty;
            // This command text is sent once per print job, before any label. It sets label size,
            // gap or black mark, density, speed and direction.
            strCommand = "SIZE " + labelWidth.ToString() + " mm," + labelHeight.ToString() + " mm\r\n";
            // Example: a 20 × 40 mm label with a 3 mm gap sends "SIZE 20 mm,40 mm" and then "GAP 3
            // mm, 0 mm".
            strCommand += "GAP " + labelGap.ToString() + "  mm, 0 mm\r\n";
            if (blackLineHeight > 0) // 블랙라인 높이
            {
                strCommand += "BLINE " + blackLineHeight.ToString() + " mm, " + blackLineMargin.ToString() + " mm\r\n";
            }
            // Speed is fixed at 2.0, and cutter and peel are turned off, whatever the PC settings
            // are.
            strCommand += "DENSITY " + fontDensity + " \r\n";
            strCommand += "SPEED 2.0 \r\n";
            strCommand += "DIRECTION " + reversePrint + "\r\n";
            strCommand += "REFERENCE 0, 0 \r\n";
            strCommand += "SET CUTTER OFF \r\n";
            strCommand += "SET PEEL OFF \r\n";
            strCommand += "HOME\r\n";

            // EUC-KR encoding is used so Korean names in the commands reach the printer as
            // multibyte text.
            bCommand = System.Text.Encoding.GetEncoding("EUC-KR").GetBytes(strCommand);
            //  오자마자 출력해줘야지...
            sp.Write(bCommand, 0, bCommand.Length);

            // NumYSEND stays 0 throughout this method, so it adds nothing to any coordinate below.
            double NumY = 0;
            double NumYSEND = 0;

            // Each text field has its own X and Y in millimetres. Text defaults to X 1 and Y 10,
            // and the barcode to Y 15.
            double codeTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_관리코드X좌표", "1"));
            double codeTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_관리코드Y좌표", "10"));

            double name1TextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품명X좌표", "1"));
            double name1TextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품명Y좌표", "10"));

            double normTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_규격X좌표", "1"));
            double normTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_규격Y좌표", "10"));

            double priceTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단가X좌표", "1"));
            double priceTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단가Y좌표", "10"));

            double printDateTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_출력일자X좌표", "1"));
            double printDateTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_출력일자Y좌표", "10"));

            double company1TextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_메이커X좌표", "1"));
            double company1TextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_메이커Y좌표", "10"));

            double bcodeX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_바코드X좌표", "1"));
            double bcodeY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_바코드Y좌표", "15"));

            double code1TextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품코드X좌표", "1"));
            double code1TextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품코드Y좌표", "10"));

            double siteTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_적재위치X좌표", "1"));
            double siteTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_적재위치Y좌표", "10"));

            double others1TextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1X좌표", "1"));
            double others1TextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1Y좌표", "10"));

            double others2TextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2X좌표", "1"));
            double others2TextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2Y좌표", "10"));

            double unitTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단위X좌표", "1"));
            double unitTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단위Y좌표", "10"));

            // The barcode type key includes the printer combo index, so the TTP and SLP paths keep
            // separate types. The TTP default is "128".
            string bcodeType = GVar.ConfigPC.GetValue("바코드인쇄_바코드종류" + cmbPrinter.SelectedIndex.ToString(), "128");

            // The bar width setting is used for both the narrow-bar width and the ratio.
            string bcodeNarrow = GVar.ConfigPC.GetValue("바코드인쇄_바코드바넓이", "2");
            string bcodeRatio = GVar.ConfigPC.GetValue("바코드인쇄_바코드바넓이", "2");

            // A configured bar width above 2 is capped at 2 for both narrow width and ratio.
            if (GMod.ConvertToInt(GVar.ConfigPC.GetValue("바코드인쇄_바코드바넓이", "2")) > 2)
            {
                bcodeNarrow = "2";
                bcodeRatio = "2";
            }

            // The bar height is in millimetres and is multiplied by dSpace. Example: 5 mm is sent
            // as 40 dots.
            double bcodeHeight = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_바코드바높이", "5"));
            string bcodeNumPrint;

            // The digits flag is 1 when the option is on and 0 otherwise.
            if (GVar.ConfigPC.GetValue("바코드인쇄_숫자표시여부", false.ToString()) == false.ToString())
            {
                bcodeNumPrint = "0";
            }
            else
            {
                bcodeNumPrint = "1";
            }

            // Selected product rows are copied and sorted by key, as in the report path, so labels
            // come out in entry order.
            DataTable resultTable = m_dtTable.Clone();
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                if (GMod.ConvertToInt(drv.Row["code"]) != 0)
                {
                    resultTable.Rows.Add(drv.Row.ItemArray);
                }
            }
            DataView newDataView = resultTable.DefaultView;
            newDataView.Sort = "key ASC";
            resultTable = newDataView.ToTable();

            // The packing date is today's date when printed, not a stored product value.
            string printDateSend = "포장일자:" + DateTime.Today.ToString("yyyy-MM-dd");

            foreach (DataRow dr in resultTable.Rows)
            {
                n00 = string.Empty;
                n01 = string.Empty;
                n02 = string.Empty;
                n03 = string.Empty;
                n05 = string.Empty;
                n06 = string.Empty;
                n08 = string.Empty;
                n09 = string.Empty;
                n10 = string.Empty;
                n11 = string.Empty;

                // n00 holds code2, n01 the barcode, n02 the print name or the product name, and
                // n03 the spec.
                n00 = dr["code2"].ToString();
                n01 = dr["pce_bcode1"].ToString();
                if (dr["name_print"].ToString().Trim() == "")
                {
                    n02 = dr["name"].ToString();
                }
                else
                {
                    n02 = dr["name_print"].ToString();
                }
                n03 = dr["norm"].ToString();
                // Double quotes in name and spec are replaced by two single quotes because TEXT
                // arguments are wrapped in double quotes.
                n02 = n02.Replace("\"", "''");
                n03 = n03.Replace("\"", "''");
                // n04 starts as the raw price text and is formatted only when a label is built.
                n04 = dr["price"].ToString();
                // 구역외상품처리로 인하여 소수점자리까지 표시를한다.
                n12 = GMod.ConvertToInt(dr["cnt"]);

                // Rows with a zero count, an empty barcode or a non-positive count send nothing to
                // the printer.
                if (n12 != 0)
                {
                    // The remaining fields are read only for rows with a non-zero count.
                    n05 = dr["maker_name"].ToString();
                    n06 = dr["code1"].ToString();
                    n08 = dr["loadplace"].ToString();
                    n09 = dr["user_define1"].ToString();
                    n10 = dr["user_define2"].ToString();
                    n11 = dr["unit"].ToString();

                    // A row with an empty barcode is skipped without a message here. The report
                    // path cancels the whole print in that case.
                    if ((n01 != "") && (n01 != string.Empty))
                    {
                        if (n12 > 0)
                        {
                            // Example: 1000 becomes 1100 before formatting. An empty price text
                            // stays empty and prints as an empty string.
                            if (m_bPrice10PctUp)
                            {
                                if (n04 != String.Empty)
                                    n04 = (Double.Parse(n04) * 1.1).ToString();
                            }
                            if (m_bWon)
                            {
                                // The "#,###" format prints nothing for a price of 0, unlike the
                                // sheet report.
                                if (n04 != String.Empty)
                                    n04 = "￦" + string.Format("{0:#,###}", Double.Parse(n04));
                            }
                            else
                            {
                                if (n04 != String.Empty)
                                    n04 = string.Format("{0:#,###}", Double.Parse(n04));
                            }

                            if (n12 > 0)
                            {
                                strCommand = string.Empty;
                                // Each product's block starts from CLS, so nothing from the
                                // previous product's label is carried over.
                                strCommand += "CLS \r\n";
                                strCommand += "SET COUNTER @1 1\r\n";
                                // The barcode value goes into counter @1, and the BARCODE command
                                // below refers to it.
                                strCommand += "@1=" + '"' + n01 + '"' + "\r\n";

                                // 상하 여부 만큼...
                                for (int j = 0; j <= iVerticalPart; j++)
                                {
                                    // In two-part mode, the second copy is shifted down by half
                                    // the label height, rounded. With a 40 mm label that is 20 mm.
                                    NumY = Math.Round((j) * (labelHeight / 2));

                                    // 코드번호 인쇄
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_관리코드인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        // Layout values are in millimetres and are multiplied by
                                        // dSpace (8 dots per mm). Example: X 1 mm becomes 8 dots.
                                        strCommand += "TEXT " + ((codeTextX + NumYSEND) * dSpace).ToString();
                                        // Only Y gets the two-part shift. X stays the same for
                                        // both copies.
                                        strCommand += "," + ((codeTextY + NumY + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + '"' + fontTypeCode2 + '"';
                                        strCommand += " ,0," + fontSizeCode2_W + "," + fontSizeCode2_H;
                                        strCommand += "," + '"' + n00 + '"' + "\r\n";
                                    }

                                    // 상품명칭 인쇄
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_상품명인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        strCommand += "TEXT " + ((name1TextX + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + ((name1TextY + NumY + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + '"' + fontTypePdName + '"';
                                        strCommand += " ,0," + fontSizePdName_W + "," + fontSizePdName_H;
                                        strCommand += "," + '"' + n02 + '"' + "\r\n";
                                    }

                                    // 규격인쇄
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_규격인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        strCommand += "TEXT " + ((normTextX + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + ((normTextY + NumY + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + '"' + fontTypePdNorm + '"';
                                        strCommand += " ,0," + fontSizePdNorm_W + "," + fontSizePdNorm_H;
                                        strCommand += "," + '"' + n03 + '"' + "\r\n";
                                    }

                                    // 제품가격인쇄
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_단가인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        strCommand += "TEXT " + ((priceTextX + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + ((priceTextY + NumY + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + '"' + fontTypePrice + '"';
                                        strCommand += " ,0," + fontSizePrice_W + "," + fontSizePrice_H;
                                        strCommand += "," + '"' + n04 + '"' + "\r\n";
                                    }

                                    // 출력일자인쇄
                                    if (m_Zalletra563Yn)
                                    {
                                        // Print date and maker text are sent only when the add-on
                                        // flag is on. The date is the same for every label in the
                                        // job.
                                        if (GVar.ConfigPC.GetValue("바코드인쇄_출력일자인쇄여부", false.ToString()) == true.ToString())
                                        {
                                            strCommand += "TEXT " + ((printDateTextX + NumYSEND) * dSpace).ToString();
                                            strCommand += "," + ((printDateTextY + NumY + NumYSEND) * dSpace).ToString();
                                            strCommand += "," + '"' + fontTypePrintDate + '"';
                                            strCommand += " ,0," + fontSizePrintDate_W + "," + fontSizePrintDate_H;
                                            strCommand += "," + '"' + printDateSend + '"' + "\r\n";
                                        }
                                        // 메이커인쇄
                                        if (GVar.ConfigPC.GetValue("바코드인쇄_메이커인쇄여부", false.ToString()) == true.ToString())
                                        {
                                            strCommand += "TEXT " + ((company1TextX + NumYSEND) * dSpace).ToString();
                                            strCommand += "," + ((company1TextY + NumY + NumYSEND) * dSpace).ToString();
                                            strCommand += "," + '"' + fontTypeMaker + '"';
                                            strCommand += " ,0," + fontSizeMaker_W + "," + fontSizeMaker_H;
                                            strCommand += "," + '"' + n05 + '"' + "\r\n";
                                        }
                                    }

                                    // 적재위치
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_적재위치인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        strCommand += "TEXT " + ((siteTextX + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + ((siteTextY + NumY + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + '"' + fontTypeEtc + '"';
                                        strCommand += " ,0," + fontSizeEtc_W + "," + fontSizeEtc_H;
                                        strCommand += "," + '"' + n08 + '"' + "\r\n";
                                    }

                                    // 상품추가항목1
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        strCommand += "TEXT " + ((others1TextX + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + ((others1TextY + NumY + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + '"' + fontTypeEtc2 + '"';
                                        strCommand += " ,0," + fontSizeEtc2_W + "," + fontSizeEtc2_H;
                                        strCommand += "," + '"' + n09 + '"' + "\r\n";
                                    }

                                    if (GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        strCommand += "TEXT " + ((others2TextX + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + ((others2TextY + NumY + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + '"' + fontTypeEtc3 + '"';
                                        strCommand += " ,0," + fontSizeEtc3_W + "," + fontSizeEtc3_H;
                                        strCommand += "," + '"' + n10 + '"' + "\r\n";
                                    }

                                    if (GVar.ConfigPC.GetValue("바코드인쇄_단위인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        strCommand += "TEXT " + ((unitTextX + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + ((unitTextY + NumY + NumYSEND) * dSpace).ToString();
                                        strCommand += "," + '"' + fontTypeUnit + '"';
                                        strCommand += " ,0," + fontSizeUnit_W + "," + fontSizeUnit_H;
                                        strCommand += "," + '"' + n11 + '"' + "\r\n";
                                    }

                                    // 바코드인쇄 
                                    strCommand += "BARCODE " + ((bcodeX + NumYSEND) * dSpace).ToString();
                                    // The barcode is drawn on every label after the configured
                                    // text fields. It takes its data from counter @1 instead of
                                    // inline text.
                                    strCommand += "," + ((bcodeY + NumY + NumYSEND) * dSpace).ToString();
                                    strCommand += "," + '"' + bcodeType + '"';
                                    // Example: height 5 mm, digits on and width 2 give
                                    // ",40,1,0,2,2,@1" after the quoted type.
                                    strCommand += "," + (bcodeHeight * dSpace).ToString() + "," + bcodeNumPrint + ",0";
                                    strCommand += "," + bcodeNarrow + "," + bcodeRatio + ",@1\r\n";

                                    // The product code text uses the same DB-user check that shows
                                    // the code1 column in InitSpread.
                                    if (GVar.Db.DbUser.Equals("customer_a") || GVar.Db.DbUser.Contains("customer_b") || GVar.Db.DbUser.Contains("customer_c") || GVar.Db.DbUser.Contains("customer_d") || GVar.Db.DbUser.Contains("customer_e"))
                                    {
                                        if (GVar.ConfigPC.GetValue("바코드인쇄_상품코드인쇄여부", false.ToString()) == true.ToString())
                                        {
                                            strCommand += "TEXT " + ((code1TextX + NumYSEND) * dSpace).ToString();
                                            strCommand += "," + ((code1TextY + NumY + NumYSEND) * dSpace).ToString();
                                            strCommand += "," + '"' + fontTypeCode1 + '"';
                                            strCommand += " ,0," + fontSizeCode1_W + "," + fontSizeCode1_H;
                                            strCommand += "," + '"' + n06 + '"' + "\r\n";
                                        }
                                    }
                                }

                                // One PRINT command prints all n12 copies of this label, so the
                                // label body is built once per product.
                                strCommand += "PRINT 1, " + n12.ToString() + "\r\n";

                                // Each product's block is encoded and written to the port as soon
                                // as it is built. The port stays open for the whole loop.
                                bCommand = System.Text.Encoding.GetEncoding("EUC-KR").GetBytes(strCommand);
                                sp.Write(bCommand, 0, bCommand.Length);
                            }
                        }
                    }
                }
            }

            // The port is closed only on the normal path. An exception while writing leaves it
            // open until the object is collected.
            sp.Close();
        }

        /// <summary>
        /// SLP 라벨 인쇄
        /// </summary>
        private void Print_SLP()
        {
            // The SLP path chooses parallel mode from the rate setting, not the port setting as
            // the TTP path does.
            if (Properties.Settings.Default.Barcode_BoxRate == "LPT1") // SLP는 기본 rate로 병렬포트 사용시는 LPT1이다 (CLP는 Number가 들어옴)
            {
                // As with TTP, the parallel path only shows a message.
                Print_SLP_Parallel();
            }
            else
            {
                Print_SLP_Serial();
            }
        }

        /// <summary>
        /// SLP 라벨 패러렐 포트 인쇄
        /// </summary>
        private void Print_SLP_Parallel()
        {
            MessageBox.Show(Properties.Resources.Str05064);
        }

        /// <summary>
        /// SLP 라벨 세리얼 포트 인쇄
        /// </summary>
        private void Print_SLP_Serial()
        {
            //	1. 직렬 포트 열어 놓기. 그리고 해당 인쇄기에 대한 제어 문자열 정의하기
            SerialPort sp = new SerialPort();
            // The port name comes from the same setting as the TTP path.
            sp.PortName = Properties.Settings.Default.Barcode_BoxPort;
            // SLP always runs at 115200 baud, whatever the configured rate is.
            sp.BaudRate = 115200;

            try
            {
                sp.Open();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "SerialPort Open Error!");
                return;
            }

            string strCommand;

            byte[] bCommand = null;
            int iCount = m_dtTable.Rows.Count;

            double dSpace = 8; // 8DOT

            string n00, n01, n02, n03, n04, n05, n06, n08, n09, n10, n11;
            int n12;

            double labelWidth, labelHeight, blackLineHeight, blackLineMargin;
            // The SLP defaults differ from TTP: a 22 mm label width and a density of 20.
            labelWidth = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_라벨폭", "22")); //22mm
            labelHeight = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_라벨길이", "40")); //40mm

            blackLineHeight = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_블랙라인높이", "0")); //0mm
            blackLineMargin = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_블랙라인여백", "0")); //0mm	블랙라인 이용시 간격
            double labelGap = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_라벨간격", "3")); //라벨 사이의 간격
            string fontDensity = GVar.ConfigPC.GetValue("바코드인쇄_폰트농도", "20");

            string reversePrint;
            // Direction is sent with SO: T for normal and B for reverse.
            if (GVar.ConfigPC.GetValue("바코드인쇄_역방향인쇄여부", false.ToString()) == false.ToString())
            {
                reversePrint = "T";
            }
            else
            {
                reversePrint = "B";
            }

            // SLP reads its own font type settings, with the _TX400 suffix, and defaults to "b".
            // The size keys are shared with the TTP path.
            string fontType = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_TX400", "b");

            string fontSize;    // 가로 배율
            string fontSize_W;  // 세로 배율
            if (GVar.ConfigPC.GetValue("바코드인쇄_폰트크기", "1") != "1")
            {
                fontSize_W = fontSize = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기", "1");
                GVar.ConfigPC.DeleteKey("바코드인쇄_폰트크기");
            }
            else
            {
                fontSize = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w", "1");
                fontSize_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h", "1");
            }

            // SLP 폰트
            string fontTypeCode2 = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE2_TX400", Properties.Resources.Str01596); //제품코드
            string fontTypePdName = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNAME_TX400", Properties.Resources.Str01596); //제품명
            string fontTypePdNorm = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNORM_TX400", Properties.Resources.Str01596); //제품규격
            string fontTypePrice = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRICE_TX400", Properties.Resources.Str01596); //제품가격
            string fontSizeCode2_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_CODE2", Properties.Resources.Str01596); //제품코드
            string fontSizePdName_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PNAME", Properties.Resources.Str01596); //제품명
            string fontSizePdNorm_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PNORM", Properties.Resources.Str01596); //제품규격
            string fontSizePrice_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PRICE", Properties.Resources.Str01596); //제품가격
            string fontSizeCode2_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_CODE2", Properties.Resources.Str01596); //제품코드
            string fontSizePdName_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PNAME", Properties.Resources.Str01596); //제품명
            string fontSizePdNorm_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PNORM", Properties.Resources.Str01596); //제품규격
            string fontSizePrice_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PRICE", Properties.Resources.Str01596); //제품가격
            fontTypeCode2 = fontTypeCode2.Equals(Properties.Resources.Str01596) ? fontType : fontTypeCode2;
            fontTypePdName = fontTypePdName.Equals(Properties.Resources.Str01596) ? fontType : fontTypePdName;
            fontTypePdNorm = fontTypePdNorm.Equals(Properties.Resources.Str01596) ? fontType : fontTypePdNorm;
            fontTypePrice = fontTypePrice.Equals(Properties.Resources.Str01596) ? fontType : fontTypePrice;
            fontSizeCode2_W = fontSizeCode2_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeCode2_W;
            fontSizePdName_W = fontSizePdName_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizePdName_W;
            fontSizePdNorm_W = fontSizePdNorm_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizePdNorm_W;
            fontSizePrice_W = fontSizePrice_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizePrice_W;
            fontSizeCode2_H = fontSizeCode2_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeCode2_H;
            fontSizePdName_H = fontSizePdName_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizePdName_H;
            fontSizePdNorm_H = fontSizePdNorm_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizePdNorm_H;
            fontSizePrice_H = fontSizePrice_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizePrice_H;

            string fontTypePrintDate = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRINTDATE_TX400", Properties.Resources.Str01596); //출력일자
            string fontSizePrintDate_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PRINTDATE", Properties.Resources.Str01596); //출력일자
            string fontSizePrintDate_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PRINTDATE", Properties.Resources.Str01596); //출력일자
            fontTypePrintDate = fontTypePrintDate.Equals(Properties.Resources.Str01596) ? fontType : fontTypePrintDate;
            fontSizePrintDate_W = fontSizePrintDate_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizePrintDate_W;
            fontSizePrintDate_H = fontSizePrintDate_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizePrintDate_H;

            string fontTypeMaker = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_MAKER_TX400", Properties.Resources.Str01596); //메이커
            string fontSizeMaker_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_MAKER", Properties.Resources.Str01596); //메이커
            string fontSizeMaker_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_MAKER", Properties.Resources.Str01596); //메이커
            fontTypeMaker = fontTypeMaker.Equals(Properties.Resources.Str01596) ? fontType : fontTypeMaker;
            fontSizeMaker_W = fontSizeMaker_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeMaker_W;
            fontSizeMaker_H = fontSizeMaker_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeMaker_H;

            string fontTypeCode1 = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE1_TX400", Properties.Resources.Str01596); //수정코드
            string fontSizeCode1_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_CODE1", Properties.Resources.Str01596); //수정코드
            string fontSizeCode1_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_CODE1", Properties.Resources.Str01596); //수정코드
            fontTypeCode1 = fontTypeCode1.Equals(Properties.Resources.Str01596) ? fontType : fontTypeCode1;
            fontSizeCode1_W = fontSizeCode1_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeCode1_W;
            fontSizeCode1_H = fontSizeCode1_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeCode1_H;

            string fontTypeEtc = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_LOADPLACE_TX400", Properties.Resources.Str01596); //적재위치
            string fontSizeEtc_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_LOADPLACE", Properties.Resources.Str01596); //적재위치
            string fontSizeEtc_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_LOADPLACE", Properties.Resources.Str01596); //적재위치
            fontTypeEtc = fontTypeEtc.Equals(Properties.Resources.Str01596) ? fontType : fontTypeEtc;
            fontSizeEtc_W = fontSizeEtc_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeEtc_W;
            fontSizeEtc_H = fontSizeEtc_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeEtc_H;

            string fontTypeEtc2 = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목1_TX400", Properties.Resources.Str01596); // 상품추가항목
            string fontSizeEtc2_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_상품추가항목1", Properties.Resources.Str01596); // 상품추가항목
            string fontSizeEtc2_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_상품추가항목1", Properties.Resources.Str01596); // 상품추가항목
            fontTypeEtc2 = fontTypeEtc2.Equals(Properties.Resources.Str01596) ? fontType : fontTypeEtc2;
            fontSizeEtc2_W = fontSizeEtc2_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeEtc2_W;
            fontSizeEtc2_H = fontSizeEtc2_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeEtc2_H;

            string fontTypeEtc3 = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목2_TX400", Properties.Resources.Str01596); //  상품추가항목
            string fontSizeEtc3_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_상품추가항목2", Properties.Resources.Str01596); //  상품추가항목
            string fontSizeEtc3_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_상품추가항목2", Properties.Resources.Str01596); //  상품추가항목
            fontTypeEtc3 = fontTypeEtc3.Equals(Properties.Resources.Str01596) ? fontType : fontTypeEtc3;
            fontSizeEtc3_W = fontSizeEtc3_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeEtc3_W;
            fontSizeEtc3_H = fontSizeEtc3_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeEtc3_H;

            string fontTypeUnit = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_단위", Properties.Resources.Str01596); //단위
            string fontSizeUnit_W = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_단위", Properties.Resources.Str01596); //단위
            string fontSizeUnit_H = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_단위", Properties.Resources.Str01596); //단위
            fontTypeUnit = fontTypeUnit.Equals(Properties.Resources.Str01596) ? fontType : fontTypeUnit;
            fontSizeUnit_W = fontSizeUnit_W.Equals(Properties.Resources.Str01596) ? fontSize : fontSizeUnit_W;
            fontSizeUnit_H = fontSizeUnit_H.Equals(Properties.Resources.Str01596) ? fontSize_W : fontSizeUnit_H;


            // 다단 출력 설정 (1: 1단출력, 2 이상: 다단출력)
            int _2partyn = int.Parse(GVar.ConfigPC.GetValue("바코드인쇄_다단설정", "1"));
            // _2partyn is the number of label columns across the media. PDMargin is read only when
            // _2partyn is above 1. It is the column width in millimetres and shifts each later
            // column's X by that amount.
            int PDMargin = 0;	// 한 단의 폭

            if (_2partyn > 1)
            {
                PDMargin = int.Parse(GVar.ConfigPC.GetValue("바코드인쇄_한단폭", "0"));
            }

            // 상하 2부 출력여부 (0: 1부출력, 1: 상하 2부출력)
            int iVerticalPart;
            // As in the TTP path, two-part mode repeats every field at half the label height.
            if (GVar.ConfigPC.GetValue("바코드인쇄_상하2부", false.ToString()) == false.ToString())
            {
                iVerticalPart = 0;
            }
            else
            {
                iVerticalPart = 1;
            }

            // A blank first label is printed before the setup commands when that option is on.
            if (GVar.ConfigPC.GetValue("바코드인쇄_첫장공란", false.ToString()) == true.ToString())
            {
                strCommand = string.Empty;
                strCommand = "P1,1" + "\r\n";
                bCommand = System.Text.Encoding.GetEncoding("EUC-KR").GetBytes(strCommand);
                sp.Write(bCommand, 0, bCommand.Length);
            }

            strCommand = string.Empty;
            if (blackLineHeight > 0) // 블랙라인 높이
            {
                // Label length, gap and black mark values are converted from mm to dots. Example:
                // a 40 mm label becomes SL320.
                strCommand = "SL" + (labelHeight * dSpace).ToString() + "," + (blackLineHeight * dSpace).ToString() + ",B," + (blackLineMargin * dSpace).ToString() + "\r\n";
            }
            else
            {
                // Example: a 40 mm label with a 3 mm gap sends SL320,24.
                strCommand = "SL" + (labelHeight * dSpace).ToString() + "," + (labelGap * dSpace).ToString() + "\r\n";
            }

            // Example: a 22 mm width sends SW176.
            strCommand = strCommand + "SW" + (labelWidth * dSpace).ToString() + "\r\n";
            strCommand = strCommand + "SD" + fontDensity + "\r\n";
            strCommand = strCommand + "SO" + reversePrint + "\r\n";

            // Setup is written once, before any label data.
            bCommand = System.Text.Encoding.GetEncoding("EUC-KR").GetBytes(strCommand);
            //  오자마자 출력해줘야지...
            sp.Write(bCommand, 0, bCommand.Length);

            // NumYSEND stays 0 in this method as well, so coordinates depend only on the settings,
            // NumY and the column offset.
            double NumYSEND = 0;

            double codeTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_관리코드X좌표", "1"));
            double codeTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_관리코드Y좌표", "10"));

            double name1TextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품명X좌표", "1"));
            double name1TextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품명Y좌표", "10"));

            double normTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_규격X좌표", "1"));
            double normTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_규격Y좌표", "10"));

            double priceTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단가X좌표", "1"));
            double priceTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단가Y좌표", "10"));

            double printDateTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_출력일자X좌표", "1"));
            double printDateTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_출력일자Y좌표", "10"));

            double company1TextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_메이커X좌표", "1"));
            double company1TextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_메이커Y좌표", "10"));

            double bcodeX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_바코드X좌표", "1"));
            double bcodeY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_바코드Y좌표", "15"));

            // The SLP default type is the name "Code128", which the switch below maps to a number.
            string bcodeType = GVar.ConfigPC.GetValue("바코드인쇄_바코드종류" + cmbPrinter.SelectedIndex.ToString(), "Code128");
            double code1TextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품코드X좌표", "1"));
            double code1TextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품코드Y좌표", "10"));

            double siteTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_적재위치X좌표", "1"));
            double siteTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_적재위치Y좌표", "10"));

            double others1TextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1X좌표", "1"));
            double others1TextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1Y좌표", "10"));

            double others2TextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2X좌표", "1"));
            double others2TextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2Y좌표", "10"));

            double unitTextX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단위X좌표", "1"));
            double unitTextY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단위Y좌표", "10"));

            // Named barcode types are mapped to the printer's numeric codes. An unknown name is
            // passed through unchanged.
            switch (bcodeType)
            {
                case "Code39":
                    bcodeType = "0";
                    break;
                case "Code128":
                    bcodeType = "1";
                    break;
                case "l2of5":
                    bcodeType = "2";
                    break;
                case "Codabar":
                    bcodeType = "3";
                    break;
                case "Code93":
                    bcodeType = "4";
                    break;
                case "UPC-A":
                    bcodeType = "5";
                    break;
                case "UPC-E":
                    bcodeType = "6";
                    break;
                case "EAN13":
                    bcodeType = "7";
                    break;
                case "EAN8":
                    bcodeType = "8";
                    break;
                case "EAN128":
                    bcodeType = "9";
                    break;
                case "UCC":
                    bcodeType = "9"; // 현재 프린터 SDK엔 없음.
                    break;
            }

            // Unlike the TTP path, the bar width is not capped at 2 here.
            string bcodeNarrow = GVar.ConfigPC.GetValue("바코드인쇄_바코드바넓이", "2");
            string bcodeRatio = GVar.ConfigPC.GetValue("바코드인쇄_바코드바넓이", "2");

            double bcodeHeight = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_바코드바높이", "5"));

            string bcodeNumPrint;
            if (GVar.ConfigPC.GetValue("바코드인쇄_숫자표시여부", false.ToString()) == false.ToString())
            {
                bcodeNumPrint = "0";
            }
            else
            {
                bcodeNumPrint = "1";
            }

            // PDCnt is the 0-based column the next product goes into. It wraps to 0 when a row of
            // columns is sent.
            int PDCnt = 0;
            int PDQty = 0;	// copy count of the last product put in the row

            DataTable resultTable = m_dtTable.Clone();
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                if (GMod.ConvertToInt(drv.Row["code"]) != 0)
                {
                    resultTable.Rows.Add(drv.Row.ItemArray);
                }
            }
            DataView newDataView = resultTable.DefaultView;
            newDataView.Sort = "key ASC";
            resultTable = newDataView.ToTable();

            string printDateSend = "포장일자:" + DateTime.Today.ToString("yyyy-MM-dd");

            foreach (DataRow dr in resultTable.Rows)
            {
                n00 = string.Empty;
                n01 = string.Empty;
                n02 = string.Empty;
                n03 = string.Empty;
                n05 = string.Empty;
                n06 = string.Empty;
                n08 = string.Empty;
                n09 = string.Empty;
                n10 = string.Empty;

                // The fields are read the same way as in the TTP path, except that name quoting
                // follows this dialect's single-quote rule.
                n00 = dr["code2"].ToString();
                n01 = dr["pce_bcode1"].ToString();
                if (dr["name_print"].ToString().Trim() == "")
                {
                    n02 = dr["name"].ToString();
                }
                else
                {
                    n02 = dr["name_print"].ToString();
                }
                // Single quotes in the name are escaped because T commands wrap text in single
                // quotes.
                n02 = n02.Replace("'", "\\'");
                n03 = dr["norm"].ToString();

                n04 = dr["price"].ToString();
                // 구역외상품처리로 인하여 소수점까지 표시를한다.
                n12 = GMod.ConvertToInt(dr["cnt"]);

                // As in the TTP path, rows with a zero count, an empty barcode or a negative count
                // add nothing.
                if (n12 != 0)
                {
                    n05 = dr["maker_name"].ToString();
                    n06 = dr["code1"].ToString();
                    n08 = dr["loadplace"].ToString();
                    n09 = dr["user_define1"].ToString();
                    n10 = dr["user_define2"].ToString();
                    n11 = dr["unit"].ToString();

                    if ((n01 != "") && (n01 != string.Empty))
                    {
                        if (n12 > 0)
                        {
                            if (m_bPrice10PctUp)
                            {
                                if (n04 != String.Empty)
                                    n04 = (Double.Parse(n04) * 1.1).ToString();
                            }
                            if (m_bWon)
                            {
                                if (n04 != String.Empty)
                                    n04 = "￦" + string.Format("{0:#,###}", Double.Parse(n04));
                            }
                            else
                            {
                                if (n04 != String.Empty)
                                    n04 = string.Format("{0:#,###}", Double.Parse(n04));
                            }

                            if (n12 > 0)
                            {
                                // In multi-column mode, the buffer is cleared only at the first
                                // column, so later products are added to the same label until the
                                // row is full.
                                if (_2partyn > 1) // 다단 출력일 경우
                                {
                                    if (PDCnt == 0)
                                    {
                                        strCommand = string.Empty;
                                        strCommand = "CB\r\n";
                                    }
                                }
                                else
                                {
                                    strCommand = string.Empty;
                                    strCommand = "CB\r\n"; // 기존 방식
                                }
                                // The two-line option adds NL1 to every product's block. In
                                // multi-column mode that means once per product in the same
                                // buffer.
                                if (chk2Line.IsChecked == true)
                                {
                                    strCommand += "NL1\r\n";
                                }

                                // 상하 여부 만큼...
                                for (int j = 0; j <= iVerticalPart; j++)
                                {
                                    // Example: a 40 mm label gives NumY 0 for the first part and
                                    // 20 for the second.
                                    double NumY = Math.Round((j) * (labelHeight / 2));

                                    // 관리코드
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_관리코드인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        strCommand += "T"; // 텍스트 출력
                                        // X adds PDCnt × PDMargin. With a 30 mm column, the third
                                        // product's field starts 60 mm to the right of the first.
                                        strCommand += (codeTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                        strCommand += "," + (codeTextY + NumY + NumYSEND) * dSpace;
                                        strCommand += "," + fontTypeCode2 + "," + fontSizeCode2_W + "," + fontSizeCode2_H + ",0,0,N,N";
                                        strCommand += ",'" + n00 + "'\r\n";
                                    }

                                    // 상품명칭
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_상품명인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        // In multi-column mode a field is split into two lines
                                        // when it is wider than one column. The last column never
                                        // splits. Each check tests PDMargin against the name X
                                        // position.
                                        if (_2partyn > 1 && PDMargin > name1TextX)
                                        {
                                            // The character budget is the column width minus the
                                            // field's X, times 0.7, divided by the width
                                            // multiplier. Example: width 30 and X 2 at size 1
                                            // gives (28 × 0.7) = 19 characters.
                                            int iMax = (int)((PDMargin - (int)name1TextX) * 0.7 / int.Parse(fontSizePdName_W));
                                            // strApart is the KorPad result for iMax with trailing
                                            // spaces removed. When it equals the whole text, the
                                            // field fits on one line.
                                            string strApart = GMod.KorPad(n02, iMax, false).TrimEnd();
                                            if (strApart.Equals(n02) || PDCnt == _2partyn - 1)
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (name1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (name1TextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypePdName + "," + fontSizePdName_W + "," + fontSizePdName_H + ",0,0,N,N";
                                                strCommand += ",'" + n02 + "'\r\n";
                                            }
                                            else
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (name1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (name1TextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypePdName + "," + fontSizePdName_W + "," + fontSizePdName_H + ",0,0,N,N";
                                                strCommand += ",'" + strApart + "'\r\n";
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (name1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                // The second line is placed below the first, at 3 mm
                                                // times the height multiplier.
                                                strCommand += "," + (name1TextY + NumY + NumYSEND + (double.Parse(fontSizePdName_H) * 3)) * dSpace;
                                                strCommand += "," + fontTypePdName + "," + fontSizePdName_W + "," + fontSizePdName_H + ",0,0,N,N";
                                                // Example: a 25-character name with a 19-character
                                                // first part puts the last 6 characters on the
                                                // second line.
                                                strCommand += ",'" + n02.Substring(strApart.Length) + "'\r\n";
                                            }
                                        }
                                        else
                                        {
                                            strCommand += "T"; // 텍스트 출력
                                            // The single-column name has no column offset, unlike
                                            // the other fields.
                                            strCommand += (name1TextX + NumYSEND) * dSpace;
                                            strCommand += "," + (name1TextY + NumY + NumYSEND) * dSpace;
                                            strCommand += "," + fontTypePdName + "," + fontSizePdName_W + "," + fontSizePdName_H + ",0,0,N,N";
                                            strCommand += ",'" + n02 + "'\r\n";
                                        }
                                    }

                                    // 규격
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_규격인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        if (_2partyn > 1 && PDMargin > name1TextX)
                                        {
                                            // The budget for the spec uses the spec's own X and
                                            // width multiplier.
                                            int iMax = (int)((PDMargin - (int)normTextX) * 0.7 / int.Parse(fontSizePdNorm_W));
                                            string strApart = GMod.KorPad(n03, iMax, false).TrimEnd();
                                            if (strApart.Equals(n03) || PDCnt == _2partyn - 1)
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (normTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (normTextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypePdNorm + "," + fontSizePdNorm_W + "," + fontSizePdNorm_H + ",0,0,N,N";
                                                strCommand += ",'" + n03 + "'\r\n";
                                            }
                                            else
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (normTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (normTextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypePdNorm + "," + fontSizePdNorm_W + "," + fontSizePdNorm_H + ",0,0,N,N";
                                                strCommand += ",'" + strApart + "'\r\n";
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (normTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (normTextY + NumY + NumYSEND + (double.Parse(fontSizePdNorm_H) * 3)) * dSpace;
                                                strCommand += "," + fontTypePdNorm + "," + fontSizePdNorm_W + "," + fontSizePdNorm_H + ",0,0,N,N";
                                                strCommand += ",'" + n03.Substring(strApart.Length) + "'\r\n";
                                            }
                                        }
                                        else
                                        {
                                            strCommand += "T"; // 텍스트 출력
                                            strCommand += (normTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                            strCommand += "," + (normTextY + NumY + NumYSEND) * dSpace;
                                            strCommand += "," + fontTypePdNorm + "," + fontSizePdNorm_W + "," + fontSizePdNorm_H + ",0,0,N,N";
                                            strCommand += ",'" + n03 + "'\r\n";
                                        }
                                    }

                                    // 제품가격
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_단가인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        strCommand += "T"; // 텍스트 출력
                                        strCommand += (priceTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                        strCommand += "," + (priceTextY + NumY + NumYSEND) * dSpace;
                                        strCommand += "," + fontTypePrice + "," + fontSizePrice_W + "," + fontSizePrice_H + ",0,0,N,N";
                                        strCommand += ",'" + n04 + "'\r\n";
                                    }

                                    // 출력일자 인쇄
                                    if (m_Zalletra563Yn)
                                    {
                                        if (GVar.ConfigPC.GetValue("바코드인쇄_출력일자인쇄여부", false.ToString()) == true.ToString())
                                        {
                                            strCommand += "T"; // 텍스트 출력
                                            // The print date has no column offset, so in
                                            // multi-column mode it is drawn at the first column's
                                            // position for every product.
                                            strCommand += (printDateTextX + NumYSEND) * dSpace;
                                            strCommand += "," + (printDateTextY + NumY + NumYSEND) * dSpace;
                                            strCommand += "," + fontTypePrintDate + "," + fontSizePrintDate_W + "," + fontSizePrintDate_H + ",0,0,N,N";
                                            strCommand += ",'" + printDateSend + "'\r\n";
                                        }
                                    }

                                    // 메이커인쇄
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_메이커인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        // In this path the maker text is not tied to the add-on
                                        // flag, unlike the TTP path.
                                        if (_2partyn > 1 && PDMargin > name1TextX)
                                        {
                                            int iMax = (int)((PDMargin - (int)company1TextX) * 0.7 / int.Parse(fontSizeMaker_W));
                                            string strApart = GMod.KorPad(n05, iMax, false).TrimEnd();
                                            if (strApart.Equals(n05) || PDCnt == _2partyn - 1)
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (company1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (company1TextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypeMaker + "," + fontSizeMaker_W + "," + fontSizeMaker_H + ",0,0,N,N";
                                                strCommand += ",'" + n05 + "'\r\n";
                                            }
                                            else
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (company1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (company1TextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypeMaker + "," + fontSizeMaker_W + "," + fontSizeMaker_H + ",0,0,N,N";
                                                strCommand += ",'" + strApart + "'\r\n";
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (company1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (company1TextY + NumY + NumYSEND + (double.Parse(fontSizeMaker_H) * 3)) * dSpace;
                                                strCommand += "," + fontTypeMaker + "," + fontSizeMaker_W + "," + fontSizeMaker_H + ",0,0,N,N";
                                                strCommand += ",'" + n05.Substring(strApart.Length) + "'\r\n";
                                            }
                                        }
                                        else
                                        {
                                            strCommand += "T"; // 텍스트 출력
                                            strCommand += (company1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                            strCommand += "," + (company1TextY + NumY + NumYSEND) * dSpace;
                                            strCommand += "," + fontTypeMaker + "," + fontSizeMaker_W + "," + fontSizeMaker_H + ",0,0,N,N";
                                            strCommand += ",'" + n05 + "'\r\n";
                                        }
                                    }

                                    // 적재위치
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_적재위치인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        if (_2partyn > 1 && PDMargin > name1TextX)
                                        {
                                            int iMax = (int)((PDMargin - (int)siteTextX) * 0.7 / int.Parse(fontSizeEtc_W));
                                            string strApart = GMod.KorPad(n08, iMax, false).TrimEnd();
                                            if (strApart.Equals(n08) || PDCnt == _2partyn - 1)
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (siteTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (siteTextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypeEtc + "," + fontSizeEtc_W + "," + fontSizeEtc_H + ",0,0,N,N";
                                                strCommand += ",'" + n08 + "'\r\n";
                                            }
                                            else
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (siteTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (siteTextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypeEtc + "," + fontSizeEtc_W + "," + fontSizeEtc_H + ",0,0,N,N";
                                                strCommand += ",'" + strApart + "'\r\n";
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (siteTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (siteTextY + NumY + NumYSEND + (double.Parse(fontSizeEtc_H) * 3)) * dSpace;
                                                strCommand += "," + fontTypeEtc + "," + fontSizeEtc_W + "," + fontSizeEtc_H + ",0,0,N,N";
                                                strCommand += ",'" + n08.Substring(strApart.Length) + "'\r\n";
                                            }
                                        }
                                        else
                                        {
                                            strCommand += "T"; // 텍스트 출력
                                            strCommand += (siteTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                            strCommand += "," + (siteTextY + NumY + NumYSEND) * dSpace;
                                            strCommand += "," + fontTypeEtc + "," + fontSizeEtc_W + "," + fontSizeEtc_H + ",0,0,N,N";
                                            strCommand += ",'" + n08 + "'\r\n";
                                        }
                                    }

                                    // 상품추가항목1
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        if (_2partyn > 1 && PDMargin > name1TextX)
                                        {
                                            int iMax = (int)((PDMargin - (int)others1TextX) * 0.7 / int.Parse(fontSizeEtc2_W));
                                            string strApart = GMod.KorPad(n09, iMax, false).TrimEnd();
                                            if (strApart.Equals(n09) || PDCnt == _2partyn - 1)
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (others1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (others1TextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypeEtc2 + "," + fontSizeEtc2_W + "," + fontSizeEtc2_H + ",0,0,N,N";
                                                strCommand += ",'" + n09 + "'\r\n";
                                            }
                                            else
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (others1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (others1TextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypeEtc2 + "," + fontSizeEtc2_W + "," + fontSizeEtc2_H + ",0,0,N,N";
                                                strCommand += ",'" + strApart + "'\r\n";
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (others1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (others1TextY + NumY + NumYSEND + (double.Parse(fontSizeEtc2_H) * 3)) * dSpace;
                                                strCommand += "," + fontTypeEtc2 + "," + fontSizeEtc2_W + "," + fontSizeEtc2_H + ",0,0,N,N";
                                                strCommand += ",'" + n09.Substring(strApart.Length) + "'\r\n";
                                            }
                                        }
                                        else
                                        {
                                            strCommand += "T"; // 텍스트 출력
                                            strCommand += (others1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                            strCommand += "," + (others1TextY + NumY + NumYSEND) * dSpace;
                                            strCommand += "," + fontTypeEtc2 + "," + fontSizeEtc2_W + "," + fontSizeEtc2_H + ",0,0,N,N";
                                            strCommand += ",'" + n09 + "'\r\n";
                                        }
                                    }

                                    // 상품추가항목2
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        if (_2partyn > 1 && PDMargin > name1TextX)
                                        {
                                            int iMax = (int)((PDMargin - (int)others2TextX) * 0.7 / int.Parse(fontSizeEtc3_W));
                                            string strApart = GMod.KorPad(n10, iMax, false).TrimEnd();
                                            if (strApart.Equals(n10) || PDCnt == _2partyn - 1)
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (others2TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (others2TextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypeEtc3 + "," + fontSizeEtc3_W + "," + fontSizeEtc3_H + ",0,0,N,N";
                                                strCommand += ",'" + n10 + "'\r\n";
                                            }
                                            else
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (others2TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (others2TextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypeEtc3 + "," + fontSizeEtc3_W + "," + fontSizeEtc3_H + ",0,0,N,N";
                                                strCommand += ",'" + strApart + "'\r\n";
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (others2TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (others2TextY + NumY + NumYSEND + (double.Parse(fontSizeEtc3_H) * 3)) * dSpace;
                                                strCommand += "," + fontTypeEtc3 + "," + fontSizeEtc3_W + "," + fontSizeEtc3_H + ",0,0,N,N";
                                                strCommand += ",'" + n10.Substring(strApart.Length) + "'\r\n";
                                            }
                                        }
                                        else
                                        {
                                            strCommand += "T"; // 텍스트 출력
                                            strCommand += (others2TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                            strCommand += "," + (others2TextY + NumY + NumYSEND) * dSpace;
                                            strCommand += "," + fontTypeEtc3 + "," + fontSizeEtc3_W + "," + fontSizeEtc3_H + ",0,0,N,N";
                                            strCommand += ",'" + n10 + "'\r\n";
                                        }
                                    }

                                    // 단위
                                    if (GVar.ConfigPC.GetValue("바코드인쇄_단위인쇄여부", false.ToString()) == true.ToString())
                                    {
                                        if (_2partyn > 1 && PDMargin > name1TextX)
                                        {
                                            int iMax = (int)((PDMargin - (int)unitTextX) * 0.7 / int.Parse(fontSizeUnit_W));
                                            string strApart = GMod.KorPad(n11, iMax, false).TrimEnd();
                                            if (strApart.Equals(n11) || PDCnt == _2partyn - 1)
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (unitTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (unitTextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypeUnit + "," + fontSizeUnit_W + "," + fontSizeUnit_H + ",0,0,N,N";
                                                strCommand += ",'" + n11 + "'\r\n";
                                            }
                                            else
                                            {
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (unitTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (unitTextY + NumY + NumYSEND) * dSpace;
                                                strCommand += "," + fontTypeUnit + "," + fontSizeUnit_W + "," + fontSizeUnit_H + ",0,0,N,N";
                                                strCommand += ",'" + strApart + "'\r\n";
                                                strCommand += "T"; // 텍스트 출력
                                                strCommand += (unitTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                                strCommand += "," + (unitTextY + NumY + NumYSEND + (double.Parse(fontSizeUnit_H) * 3)) * dSpace;
                                                strCommand += "," + fontTypeUnit + "," + fontSizeUnit_W + "," + fontSizeUnit_H + ",0,0,N,N";
                                                strCommand += ",'" + n11.Substring(strApart.Length) + "'\r\n";
                                            }
                                        }
                                        else
                                        {
                                            strCommand += "T"; // 텍스트 출력
                                            strCommand += (unitTextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                            strCommand += "," + (unitTextY + NumY + NumYSEND) * dSpace;
                                            strCommand += "," + fontTypeUnit + "," + fontSizeUnit_W + "," + fontSizeUnit_H + ",0,0,N,N";
                                            strCommand += ",'" + n11 + "'\r\n";
                                        }
                                    }

                                    // 바코드 인쇄
                                    strCommand += "B1"; // 1차원 바코드
                                    // The barcode X gets the column offset like the text fields,
                                    // so each product's barcode sits in its own column.
                                    strCommand += (bcodeX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                    strCommand += "," + (bcodeY + NumY + NumYSEND) * dSpace;
                                    strCommand += "," + bcodeType;
                                    strCommand += "," + bcodeNarrow + "," + bcodeRatio;
                                    // After position, type, narrow width and ratio come the height
                                    // in dots, 0, the digits flag and 0, then the quoted barcode.
                                    strCommand += "," + (bcodeHeight * dSpace) + ",0";
                                    strCommand += "," + bcodeNumPrint + ",0";
                                    strCommand += ",'" + n01 + "'\r\n";

                                    if (GVar.Db.DbUser.Equals("customer_a") || GVar.Db.DbUser.Contains("customer_b") || GVar.Db.DbUser.Contains("customer_c") || GVar.Db.DbUser.Contains("customer_d") || GVar.Db.DbUser.Contains("customer_e"))
                                    {
                                        if (GVar.ConfigPC.GetValue("바코드인쇄_상품코드인쇄여부", false.ToString()) == true.ToString())
                                        {
                                            strCommand += "T"; // 텍스트 출력
                                            strCommand += (code1TextX + NumYSEND + (PDCnt * PDMargin)) * dSpace;
                                            strCommand += "," + (code1TextY + NumY + NumYSEND) * dSpace;
                                            strCommand += "," + fontTypeCode1 + "," + fontSizeCode1_W + "," + fontSizeCode1_H + ",0,0,N,N";
                                            strCommand += ",'" + n06 + "'\r\n";
                                        }
                                    }
                                }

                                // In multi-column mode, the print command is sent only when all
                                // columns are filled, using the copy count of the last product. If
                                // the last row is not full, it is sent after all products are read.
                                if (_2partyn > 1)
                                {
                                    // Example: with 3 columns, products 1 and 2 only add to the
                                    // buffer, and product 3 sends it with P1 and product 3's
                                    // count.
                                    PDCnt++;
                                    PDQty = n12;

                                    if (PDCnt == _2partyn)
                                    {
                                        PDCnt = 0;

                                        // The stray single quote before the print command is sent
                                        // as part of the buffer.
                                        strCommand = strCommand + "'" + "\r\n";
                                        strCommand = strCommand + "P1," + n12.ToString() + "\r\n";
                                        bCommand = System.Text.Encoding.GetEncoding("EUC-KR").GetBytes(strCommand);
                                        sp.Write(bCommand, 0, bCommand.Length);
                                    }
                                }
                                else
                                {
                                    // In single-column mode each product is sent right away with
                                    // its own copy count.
                                    strCommand = strCommand + "'" + "\r\n";
                                    strCommand = strCommand + "P1," + n12.ToString() + "\r\n";

                                    bCommand = System.Text.Encoding.GetEncoding("EUC-KR").GetBytes(strCommand);
                                    sp.Write(bCommand, 0, bCommand.Length);
                                }
                            }
                        }
                    }
                }
            }

            // A partly filled last row is sent with PDQty, the count of its last product.
            // strCommand still holds that row's commands, because it is cleared only when PDCnt is
            // 0.
            if (_2partyn > 1 && PDCnt > 0)
            {
                strCommand = strCommand + "'" + "\r\n";
                strCommand = strCommand + "P1," + PDQty.ToString() + "\r\n";
                bCommand = System.Text.Encoding.GetEncoding("EUC-KR").GetBytes(strCommand);
                sp.Write(bCommand, 0, bCommand.Length);
            }

            // Closing the port ends the serial session after the last block is written.
            sp.Close();
        }

        /// <summary>
        /// 엑셀 내보내기 버튼 클릭 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.ExportToExcel(false, true, false, "", false, false, false, false, null, false, false, "", "", false, null, false);
        }

        /// <summary>
        /// 버튼 닫기 클릭 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 미리보기 키값 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter goes to custom navigation. Other keys keep the grid's default handling.
            if (e.Key == Key.Return)
            {
                // KeyDown logic runs in the preview stage, so it can handle Enter before the
                // grid's own navigation does.
                dataview_KeyDown(e);
            }
        }
        
        /// <summary>
        /// 키 다운 처리기(DataView)
        /// </summary>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void dataview_KeyDown(KeyEventArgs e)
        {
            // Clears an empty editor, then moves to the next row or cell depending on whether the
            // current column is a tab stop.
            string tempCode = string.Empty;
            string tempCnt = string.Empty;
            string strValue = string.Empty;

            // 품번 값
            if (dataGrid1.GetFocusedValue() != null)
            {
                tempCode = dataGrid1.GetFocusedValue().ToString();
            }

            // 수량 값
            if (dataGrid1.View.ActiveEditor != null
                && dataGrid1.View.ActiveEditor.EditValue != null)
            {
                // tempCnt is the active editor's text, whichever column it is in.
                tempCnt = dataGrid1.View.ActiveEditor.EditValue.ToString();
            }

            // Setting 1 and then empty on an empty editor forces a value change, so the editor
            // commits an empty cell.
            if (tempCode == string.Empty
                && tempCnt == string.Empty
                && dataGrid1.View.ActiveEditor != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }

            // Enter on the last tab-stop column moves to the first tab-stop column of the next
            // row.
            if (m_gridTabStops[m_gridTabStops.Length - 1] == dataGrid1.CurrentColumn.FieldName)
            {
                dataGrid1.View.MoveNextRow();
                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                e.Handled = true;
            }
            else
            {
                // On a tab-stop column other than the last, nothing is done here and the grid's
                // own Enter handling runs.
                if (IsTabStopColumn(dataGrid1.CurrentColumn.FieldName) == false)
                {
                    // Columns.Count - 2 is treated as the last navigable column index.
                    if (dataGrid1.CurrentColumn.VisibleIndex == (dataGrid1.Columns.Count - 2))
                    {
                        // Example: with 10 columns, Enter on visible index 8 of a non-tab-stop
                        // column wraps to the first tab-stop column of the next row.
                        dataGrid1.View.MoveNextRow();
                        dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                        e.Handled = true;
                    }
                    else
                    {
                        dataGrid1.View.MoveNextCell();
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 검색을 해야할시 검색함수
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void name_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The find window opens while the name cell is being validated, and the typed text is
            // the search input.
            DataRowView currentrow = (DataRowView)e.Row;
            int listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // 더보기버튼 표시여부
            bool bManyViewBtnShow = true;

            // Multi-select in the find window is allowed only on an empty row. Refilling an
            // existing row takes a single product.
            if (currentrow["code"].ToString() == "" || currentrow["code"].ToString() == string.Empty)
            {
                bManyViewBtnShow = true;
            }
            else
            {
                bManyViewBtnShow = false;
            }

            // PC settings pick one of three find windows. All three get the same office,
            // storehouse, add-new and multi-select parameters.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                // A null cell value searches with an empty string.
                var windowParas = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                windowParas.Ocode = GVar.LoginUser.OfficeCode;
                windowParas.Scode = GVar.LoginUser.StoreHouseCode;
                windowParas.IsAllowProdAddNew = true;
                windowParas.IsAllowMultiSelect = bManyViewBtnShow;

                // Each branch passes a new product DataFind to ShowMuitiFindWindow with this
                // window as owner.
                IFindBox find = new J3Main.DbObject.ProductTable.DataFind();
                m_prodFindedTable = J3Main.DbObject.TableBase.ShowMuitiFindWindow(find, windowParas, Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
            {
                var windowParas = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                windowParas.Ocode = GVar.LoginUser.OfficeCode;
                windowParas.Scode = GVar.LoginUser.StoreHouseCode;
                windowParas.IsAllowProdAddNew = true;
                windowParas.IsAllowMultiSelect = bManyViewBtnShow;

                IFindBox find = new J3Main.DbObject.ProductTable.DataFind();
                m_prodFindedTable = J3Main.DbObject.TableBase.ShowMuitiFindWindow(find, windowParas, Window.GetWindow(this));
            }
            else
            {
                var windowParas = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                windowParas.Ocode = GVar.LoginUser.OfficeCode;
                windowParas.Scode = GVar.LoginUser.StoreHouseCode;
                windowParas.IsAllowProdAddNew = true;
                windowParas.IsAllowMultiSelect = bManyViewBtnShow;

                IFindBox find = new J3Main.DbObject.ProductTable.DataFind();
                m_prodFindedTable = J3Main.DbObject.TableBase.ShowMuitiFindWindow(find, windowParas, Window.GetWindow(this));
            }

            // A null or empty result hides the editor and leaves the row as it was.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // The first found product fills this row. Any remaining ones are added by
                // dataview_CellValueChanged after the edit commits.
                if (InputProduct(listIndex, m_prodFindedTable.Rows[0], true) == false)
                {
                    dataGrid1.View.HideEditor();

                    // On a failed or cancelled search, Enter keeps focus on the current cell.
                    if (dataGrid1.IsEnterKeyPressed)
                        dataGrid1.StayCurrentCell(e);
                }
            }
            else
            {
                dataGrid1.View.HideEditor();

                if (dataGrid1.IsEnterKeyPressed)
                    dataGrid1.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// Product 입력 처리
        /// </summary>
        /// <param name="_listindex">데이터행 인덱스</param>
        /// <param name="_prodFindedRow">입력할 자료</param>
        /// <param name="_isActiveEditor">수정중에 입력하는지 여부</param>
        /// <returns></returns>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            string barcode;
            int iBcodeType = 0;

            barcode = string.Empty;

            // listIndex indexes the DataTable directly, so it must match the table order.
            DataRow currentrow = m_dtTable.Rows[_listindex];

            // An empty code means the blank entry row is being filled.
            bool bManyViewBtnShow = true;

            if (currentrow["code"].ToString() == "" || currentrow["code"].ToString() == string.Empty)
            {
                bManyViewBtnShow = true;
            }
            else
            {
                bManyViewBtnShow = false;
            }

            if (_isActiveEditor)
            {
                // While editing, the name is written through the editor so the grid commits it.
                // Otherwise it goes straight into the row.
                dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                currentrow["name"] = _prodFindedRow["name"];
            }

            currentrow["code"] = _prodFindedRow["code"];
            currentrow["code1"] = _prodFindedRow["code1"];
            currentrow["code2"] = _prodFindedRow["code2"];
            currentrow["norm"] = _prodFindedRow["norm"];
            // The print name is looked up by code, using the column chosen in cmbName_print.
            currentrow["name_print"] = Get_PrintName(int.Parse(_prodFindedRow["code"].ToString()));

            // Settings 0–2 are piece barcodes (type 0), and 3–5 are box barcodes (type 1), which
            // change the sale price.
            switch (m_iSetBarcode)
            {
                case 0:
                    barcode = _prodFindedRow["pce_bcode1"].ToString();
                    iBcodeType = 0;
                    break;
                case 1:
                    barcode = _prodFindedRow["pce_bcode2"].ToString();
                    iBcodeType = 0;
                    break;
                case 2:
                    barcode = _prodFindedRow["pce_bcode3"].ToString();
                    iBcodeType = 0;
                    break;
                case 3:
                    barcode = _prodFindedRow["box_bcode1"].ToString();
                    iBcodeType = 1;
                    break;
                case 4:
                    barcode = _prodFindedRow["box_bcode2"].ToString();
                    iBcodeType = 1;
                    break;
                case 5:
                    barcode = _prodFindedRow["box_bcode3"].ToString();
                    iBcodeType = 1;
                    break;
            }

            // Whichever slot is chosen, the barcode is stored in pce_bcode1, the column every
            // print path reads.
            currentrow["pce_bcode1"] = barcode;
            currentrow["bcodeType"] = iBcodeType;

            // The price depends on the price combo and, for a box barcode, on the pack quantity
            // rules in Get_Price.
            string price = Get_Price(int.Parse(_prodFindedRow["code"].ToString()), iBcodeType);
            currentrow["price"] = price;
            // The print count comes from the found product's qty field.
            currentrow["cnt"] = _prodFindedRow["qty"];
            // Maker and load place each take one query per product.
            string maker = Get_Maker(int.Parse(_prodFindedRow["code"].ToString()));
            currentrow["maker_name"] = maker;
            string loadplace = GetLoadplace(int.Parse(_prodFindedRow["code"].ToString()));
            currentrow["loadplace"] = loadplace;
            currentrow["user_define1"] = _prodFindedRow["user_define1"];
            currentrow["user_define2"] = _prodFindedRow["user_define2"];
            currentrow["unit"] = _prodFindedRow["unit"];

            if (m_bCheckAfterAddProd)
            {
                // The list index is converted to a row handle because SelectItem works on handles.
                int rowHandle = dataGrid1.GetRowHandleByListIndex(_listindex);

                dataGrid1.SelectItem(rowHandle);
            }

            // A new blank row is added only when an empty row was filled. This keeps exactly one
            // blank row at the end.
            if (bManyViewBtnShow)
            {
                AddEmptyRow();
            }

            // The method always returns true, so the do-while in dataview_CellValueChanged ends
            // only at its break.
            return true;
        }

        /// <summary>
        /// 이름인쇄선택 클릭 이벤트 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void btnMutilName_Click(object sender, RoutedEventArgs e)
        {
            // The general printer setup can change the paper type, so the start positions are
            // rebuilt afterwards. Other printer types open the command-printer setup instead.
            if (cmbPrinter.SelectedIndex == 0)
            {
                new BarCodeGeneralPrintSetupWindow() { Owner = Owner }.ShowDialog();
                SetBarCodeStart();
            }
            else
            {
                new BarCodePrintSetupWindow() { Owner = Owner }.ShowDialog();
            }
        }

        /// <summary>
        /// 프린터 선택 목록 선택이 변경되었을 때 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void cmbPrinter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Start position is shown only for sheet printing and the two-line option only for
            // SLP.
            if (cmbPrinter.SelectedIndex == 0)
            {
                dpStartPos.Visibility = Visibility.Visible;
            }
            else
            {
                dpStartPos.Visibility = Visibility.Collapsed;
            }

            if (cmbPrinter.SelectedIndex == 2)
            {
                dp2line.Visibility = Visibility.Visible;
            }
            else
            {
                dp2line.Visibility = Visibility.Collapsed;
            }


            // No removed items means the initial selection at load, so the setting is not saved
            // again.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Only user changes are saved. The load-time selection has no removed items.
            m_cfgForm.SetValue("프린터종류", cmbPrinter.SelectedIndex.ToString());
        }

        /// <summary>
        /// 행삭제 버튼 클릭 이벤트 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void btnRecDel_Click(object sender, RoutedEventArgs e)
        {
            // Deletion needs the focused row to hold a product. The blank entry row is refused
            // with a message.
            if (dataGrid1.View.FocusedRowData.Row == null)
            {
                MessageBox.Show(Properties.Resources.Str05078, Properties.Resources.Str01055);
                return;
            }
            else if (m_dtTable.Rows[dataGrid1.View.FocusedRowHandle]["code"].ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str05078, Properties.Resources.Str01055);
                return;
            }

            // This message does not return. With nothing selected, the loop below collects no keys
            // and nothing is deleted.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05005, Properties.Resources.Str01055);
            }

            if (MessageBox.Show(Properties.Resources.Str05068 + "\n" + Properties.Resources.Str05079, Properties.Resources.Str01055,
                 MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Keys of selected product rows are joined with commas and split again below.
                string ArrayList = string.Empty;

                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    if (GMod.ConvertToInt(drv.Row["code"]) != 0)
                    {
                        if (ArrayList != string.Empty)
                        {
                            ArrayList += ",";
                        }

                        ArrayList += drv.Row["key"].ToString();
                    }
                }

                // Rows are deleted by key rather than by index, because indexes shift after each
                // deletion.
                string[] allRows = ArrayList.Split(new char[] { ',' });

                dataGrid1.BeginInit();
                foreach (string rowKey in allRows)
                {
                    // Each key matches at most one row, because keys are unique.
                    foreach (DataRow dr in m_dtTable.Rows)
                    {
                        if (dr["key"].ToString().Equals(rowKey))
                        {
                            dr.Delete();
                            // AcceptChanges after each Delete removes the row at once, so the
                            // enumeration can stop with break.
                            m_dtTable.AcceptChanges();
                            break;
                        }
                    }
                }
                dataGrid1.EndInit();

                // Focus goes back to the grid after the deletions.
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// 가격일괄변경 버튼 클릭 이벤트 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void btnBcodeAllChange_Click(object sender, RoutedEventArgs e)
        {
            // On OK the form config is reloaded first, so Change_Bacode uses the new barcode slot.
            bool? result = new BarCodeBatchChangeWindow(m_cfgForm) { Owner = Owner }.ShowDialog();

            if (result == true)
            {
                InitFormConfig();
                Change_Bacode();
            }
        }
        
        /// <summary>
        /// 바코드 변경
        /// </summary>
        private void Change_Bacode()
        {
            int count = m_dtTable.Rows.Count;

            int tmpCode;
            string strValue;
            string gridKey = string.Empty;
            int iBcodeType = 0;
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                // This condition is always true. Rows are filtered only by the code-is-not-1 check
                // below it.
                if (drv.Row["code"].ToString() != string.Empty || drv.Row["code"].ToString() != "")
                {
                    tmpCode = GMod.ConvertToInt(drv.Row["code"]);
                    gridKey = drv.Row["key"].ToString();
                    if (tmpCode != 1)
                    {
                        // The barcode is read from product_m for the current slot and written to
                        // the table row with the same key.
                        strValue = Get_Barcode(tmpCode);
                        foreach (DataRow dr in m_dtTable.Rows)
                        {
                            if (dr["key"].ToString().Equals(gridKey))
                            {
                                dr["pce_bcode1"] = strValue;
                            }
                        }

                        // Barcode type follows the same piece/box split as m_iSetBarcode values
                        // 0–2 and 3–5.
                        iBcodeType = m_iSetBarcode > 2 ? 1 : 0;
                        drv.Row["bcodeType"] = iBcodeType;
                        // After a batch change, price is refreshed only when the sale price is
                        // selected.
                        if (cmbMultiPrice.SelectedIndex == 1)
                        {
                            drv.Row["price"] = Get_Price(tmpCode, iBcodeType);
                        }
                    }
                }
            }

            // AcceptChanges marks every edit in the table as committed.
            m_dtTable.AcceptChanges();
        }

        /// <summary>
        /// 바코드 가져오기
        /// </summary>
        /// <param name="_Code">상품코드</param>
        /// <returns>바코드</returns>
        private string Get_Barcode(int _Code)
        {
            // Returns the column chosen by m_iSetBarcode from product_m. A setting outside 0–5
            // gives an empty string.
            string result = string.Empty;
            string strSql = " select pce_bcode1, pce_bcode2, pce_bcode3, box_bcode1, box_bcode2, box_bcode3 from product_m";
            string strWhere = string.Format(" code = {0}", _Code);

            // strWhere is always set above, so the WHERE clause is always added.
            if (strWhere != string.Empty)
            {
                strSql += " WHERE" + strWhere;
            }
            DataTable dt = GVar.Db.GetDataTable(strSql);
            // Assumes the product exists. An empty result throws here.
            DataRow dr = dt.Rows[0];

            switch (m_iSetBarcode)
            {
                case 0:
                    result = dr["pce_bcode1"].ToString();
                    break;
                case 1:
                    result = dr["pce_bcode2"].ToString();
                    break;
                case 2:
                    result = dr["pce_bcode3"].ToString();
                    break;
                case 3:
                    result = dr["box_bcode1"].ToString();
                    break;
                case 4:
                    result = dr["box_bcode2"].ToString();
                    break;
                case 5:
                    result = dr["box_bcode3"].ToString();
                    break;
            }

            return result;
        }

        /// <summary>
        /// 다중단가 선택이 변경되었을 때 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void cmbMultiPrice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The load-time selection has no removed items, so it neither saves nor reprices.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("단가선택", this.cmbMultiPrice.SelectedIndex.ToString());
            // Repricing uses each row's stored bcodeType, so box rows keep their pack-quantity
            // rule.
            Change_Price();
        }

        /// <summary>
        /// 다중단가의 추가단가나 기본단가가 선택 이후 변경할때
        /// </summary>
        private void Change_Price()
        {
            int count = m_dtTable.Rows.Count;
            int tmpCode;
            string strValue;
            int iBcodeType;
            // i is used both as a grid row handle and as a table index. Rows with an empty code,
            // such as the blank row, are skipped.
            for (int i = 0; i < count; i++)
            {
                if (dataGrid1.GetCellValue(i, "code").ToString() != string.Empty ||
                    dataGrid1.GetCellValue(i, "code").ToString() != "")
                {
                    tmpCode = int.Parse(dataGrid1.GetCellValue(i, "code").ToString());
                    // bcodeType must be set on every product row, because int.Parse is applied to
                    // its text.
                    iBcodeType = int.Parse(m_dtTable.Rows[i]["bcodeType"].ToString());
                    strValue = Get_Price(tmpCode, iBcodeType);
                    m_dtTable.Rows[i]["price"] = strValue;
                }
            }
        }

        /// <summary>
        /// 다중단가를 가져와서 입력한다.(생산에쓰임 .. 지워선안됨 )
        /// </summary>
        /// <param name="_Code">상품코드</param>
        /// <param name="_iBcodeType">바코드타입 [0:낱개, 1:박스]</param>
        /// <returns></returns>
        private string Get_Price(int _Code, int _iBcodeType)
        {
            string price = string.Empty;
            DataTable dt;
            string strSql;
            string strWhere;

            // Base column used for relative multi-prices: 0 = buy, 1 = sale, 2 = base price.
            int salesBaseValue = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
            string col = string.Empty;
            switch (salesBaseValue)
            {
                case 0:
                    col = "buyprice";
                    break;
                case 1:
                    col = "saleprice";
                    break;
                case 2:
                    col = "baseprice";
                    break;
            }

            // A price can be asked for before the combo is filled, so it is filled and restored
            // from config on demand.
            if (cmbMultiPrice.SelectedIndex < 0)
            {
                // Items are added only when the combo is empty, so entries are not duplicated.
                if (cmbMultiPrice.Items.Count == 0)
                {
                    Cmb_MutilPrice_Setting();
                }
                cmbMultiPrice.SelectedIndex = int.Parse(m_cfgForm.GetValue("단가선택", "0"));
            }

            strSql = string.Empty;
            strWhere = string.Empty;

            // Index 0 reads baseprice and index 1 reads saleprice from product_d for the login
            // office. With no matching row the price is an empty string.
            if (cmbMultiPrice.SelectedIndex == 0) // 기준단가일 경우
            {
                strSql = " select baseprice as price from product_d";
                strWhere = string.Format(" pcode = {0}", _Code);
                strWhere += string.Format(" and ocode = {0}", GVar.LoginUser.OfficeCode);

                if (strWhere != string.Empty)
                {
                    strSql += " WHERE" + strWhere;
                }

                dt = GVar.Db.GetDataTable(strSql);

                if (dt.Rows.Count > 0)
                {
                    price = dt.Rows[0]["price"].ToString();
                }
            }
            else if (cmbMultiPrice.SelectedIndex == 1) // 매출단가일 경우
            {
                strSql = " select saleprice as price from product_d";
                strWhere = string.Format(" pcode = {0}", _Code);
                strWhere += string.Format(" and ocode = {0}", GVar.LoginUser.OfficeCode);

                if (strWhere != string.Empty)
                {
                    strSql += " WHERE" + strWhere;
                }

                dt = GVar.Db.GetDataTable(strSql);

                if (dt.Rows.Count > 0)
                {
                    price = dt.Rows[0]["price"].ToString();

                    bool isBoxBarcode = _iBcodeType == 1; // 포장단위 바코드 여부
                    // 사용하는경우 포장단위 바코드고, 포장수량*를 선택한 경우 포장수량을 조회함
                    if (m_bUseBoxBarcodeSalePriceType == true && _iBcodeType == 1)
                    {
                        // Type 0 keeps the plain sale price. Any other value multiplies by the
                        // pack quantity.
                        if (m_iCurBoxBarcodeSalePriceType == 0)
                        {
                            isBoxBarcode = false;
                        }
                        else
                        {
                            isBoxBarcode = true;
                        }
                    }


                    if (isBoxBarcode)
                    {
                        // 포장수량이 있으면 포장수량만큼 곱한 금액
                        strSql = "SELECT packqty";
                        strSql += " FROM product_m";
                        strSql += string.Format(" WHERE code = {0}", _Code);
                        // packqty is read from product_m with Rows[0], so the product_m row has to
                        // exist. A pack quantity of 0 or less keeps the single sale price.
                        int iPackqty = int.Parse(GVar.Db.GetDataTable(strSql).Rows[0]["packqty"].ToString());
                        if (iPackqty > 0)
                        {
                            // The pack price is the sale price times the pack quantity. Example:
                            // 1500 × 12 = 18000. A sale price with a decimal part is kept as
                            // is.
                            price = (GMod.ConvertToDouble(price) * iPackqty).ToString();
                        }
                    }
                }
            }
            else // 그외
            {
                strSql = " select ";
                // price_type 0 is a fixed price, 1 is the base plus an amount, and 2 is a
                // percentage of the base. Example: a base of 2000 at 90 gives round(1800).
                strSql += " case when a.price_type = 0 then ";
                strSql += " a.price ";
                strSql += " when a.price_type = 1 then ";
                strSql += " b." + col + " + a.price ";
                strSql += " when a.price_type = 2 then ";
                strSql += " round(b." + col + " * (a.price/100)) ";
                strSql += " else ";
                strSql += " a.price ";
                strSql += " end as price ";
                strSql += " from multi_price a  ";
                strSql += " inner join product_d b on a.pcode = b.pcode ";
                // Business type 1 matches the filter used when the combo was filled.
                strWhere += string.Format(" a.biztype = {0}", 1);
                strWhere += string.Format(" and a.pcode = {0}", _Code);
                strWhere += string.Format(" and b.ocode = {0}", GVar.LoginUser.OfficeCode);
                // Combo index 2 is multi-price seq 1, because the first two entries are base and
                // sale price.
                strWhere += string.Format(" and a.seq = {0}", cmbMultiPrice.SelectedIndex - 1);

                if (strWhere != string.Empty)
                {
                    strSql += " WHERE" + strWhere;
                }

                // Rows come from joining multi_price to product_d for the login office. A product
                // without office data gives no row, and the price becomes "0".
                dt = GVar.Db.GetDataTable(strSql);

                if (dt.Rows.Count > 0)
                {
                    price = dt.Rows[0]["price"].ToString();
                    // Multi-prices are rounded with the shared multi-price rounding rule. A
                    // missing multi-price gives 0.
                    price = GMod.CalcMultiPriceRound(GMod.ConvertToDouble(price)).ToString(); // 10원단위 반올림 처리
                }
                else
                {
                    price = "0";
                }
            }

            return price;
        }

        /// <summary>
        /// 메이커 정보를 가져와서 입력한다.(생산에 쓰임 .. 지워선 안됨.)
        /// </summary>
        /// <param name="_Code">상품코드</param>
        /// <returns></returns>
        private string Get_Maker(int _Code)
        {
            string maker = string.Empty;
            DataTable dt;
            string strSql = string.Empty;
            string strWhere = string.Empty;

            // The inner join means a product with no matching maker returns no row and an empty
            // maker name.
            strSql = "SELECT pm.name FROM product_m as m INNER JOIN product_maker AS pm ON (pm.code = m.maker_code)";

            strWhere = string.Format(" m.code = {0}", _Code);

            if (strWhere != string.Empty)
            {
                strSql += " WHERE" + strWhere;
            }

            dt = GVar.Db.GetDataTable(strSql);

            if (dt.Rows.Count > 0)
            {
                maker = dt.Rows[0]["name"].ToString();
            }

            return maker;
        }

        /// <summary>
        /// 그리드 표시 텍스트 표시
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void dataGrid1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Negative handles are not data rows and are skipped.
            if (e.RowHandle < 0)
            {
                return;
            }

            if (e.Column.FieldName == "cnt")
            {
                // A blank or below-1 print count is shown as 0 and written back as 0, so print
                // checks skip it.
                if (e.DisplayText.Equals("") || e.DisplayText == null)
                {
                    e.DisplayText = "0";
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cnt"] = 0;
                    return;
                }

                // Example: a count of −3 is shown and stored as 0.
                if (Convert.ToDecimal(e.Value) < decimal.One)
                {
                    e.DisplayText = "0";
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cnt"] = 0;
                }
            }
        }
        
        /// <summary>
        /// 결과값을 표시하는 함수
        /// </summary>
        /// <param name="_code">상품코드</param>
        /// <param name="_Datatable">대상데이터테이블</param>
        /// <param name="_iCnt">개수</param>
        public void SetResult(int _code, DataTable _Datatable = null, double _iCnt = 1)
        {
            // Fills one product by code, either into a rebuilt grid or into the last row of a
            // given table, and then adds a blank row to m_dtTable.
            string code1 = string.Empty;
            string code2 = string.Empty;
            string name = string.Empty;
            string norm = string.Empty;
            string bcode = string.Empty;
            int iBcodeType = 0;
            string price = string.Empty;
            string etc3 = string.Empty;
            string loadplace = string.Empty;

            string user_define1 = string.Empty;
            string user_define2 = string.Empty;
            string unit = string.Empty;

            DataTable dt;
            string sql = string.Empty;

            // The inner join on product_d for the login office means a product without office data
            // gives default empty values.
            sql = " select m.* , d.* ";
            sql += ", IFNULL(pm.name, '') AS pm_maker_name "; // 입력된 정보가 없을 경우 빈값을 표시하기 위해서
            sql += " from product_m as m ";
            sql += " inner join product_d as d on ( m.code = d.pcode and d.ocode = " + GVar.LoginUser.OfficeCode + " )";
            sql += " LEFT JOIN product_maker as pm ON (m.maker_code = pm.code)";
            sql += " where";
            sql += " m.code = " + _code;

            dt = GVar.Db.GetDataTable(sql);

            // With no matching row, every field stays empty and iBcodeType stays 0.
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];

                name = dr["name"].ToString();
                norm = dr["norm"].ToString();
                code1 = dr["code1"].ToString();
                code2 = dr["code2"].ToString();
                switch (m_iSetBarcode)
                {
                    case 0:
                        bcode = dr["pce_bcode1"].ToString();
                        // Here the barcode type comes from per-slot DB config rather than from the
                        // fixed piece/box split used in InputProduct.
                        iBcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드1타입", "0"));
                        break;
                    case 1:
                        bcode = dr["pce_bcode2"].ToString();
                        iBcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드2타입", "0"));
                        break;
                    case 2:
                        bcode = dr["pce_bcode3"].ToString();
                        iBcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드3타입", "0"));
                        break;
                    case 3:
                        bcode = dr["box_bcode1"].ToString();
                        iBcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드4타입", "1"));
                        break;
                    case 4:
                        bcode = dr["box_bcode2"].ToString();
                        iBcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드5타입", "1"));
                        break;
                    case 5:
                        bcode = dr["box_bcode3"].ToString();
                        iBcodeType = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드6타입", "1"));
                        break;
                }
                etc3 = dr["pm_maker_name"].ToString();
                user_define1 = dr["user_define1"].ToString();
                user_define2 = dr["user_define2"].ToString();
                unit = dr["unit"].ToString();
            }

            // Price and load place are looked up even when the product was not found.
            price = Get_Price(_code, iBcodeType);
            loadplace = GetLoadplace(_code);

            if (_Datatable == null)
            {
                // With no target table, the grid is rebuilt and only this product is shown.
                Search_Grid();
                // The last row is the blank entry row that Search_Grid has just added.
                DataRow dr = m_dtTable.Rows[m_dtTable.Rows.Count - 1];
                dr["code"] = _code;
                dr["code1"] = code1;
                dr["code2"] = code2;
                dr["name"] = name;
                // The print name is set to the plain name, not to the print-name selection.
                dr["name_print"] = name;
                dr["norm"] = norm;
                dr["pce_bcode1"] = bcode;
                dr["price"] = price;
                dr["cnt"] = _iCnt;
                dr["loadplace"] = loadplace;
                dr["maker_name"] = etc3;
                dr["bcodeType"] = iBcodeType;
                dr["user_define1"] = user_define1;
                dr["user_define2"] = user_define2;
                dr["unit"] = unit;
                dr.AcceptChanges();
            }
            else
            {
                // _Datatable needs at least one row, and its last row is overwritten.
                DataRow dr = _Datatable.Rows[_Datatable.Rows.Count - 1];
                dr["code"] = _code;
                dr["code1"] = code1;
                dr["code2"] = code2;
                dr["name"] = name;
                dr["name_print"] = name;
                dr["norm"] = norm;
                dr["pce_bcode1"] = bcode;
                dr["price"] = price;
                dr["cnt"] = _iCnt;
                dr["loadplace"] = loadplace;
                dr["maker_name"] = etc3;
                dr["bcodeType"] = iBcodeType;
                dr["user_define1"] = user_define1;
                dr["user_define2"] = user_define2;
                dr["maker_name"] = etc3;
                dr["unit"] = unit;
                dr.AcceptChanges();
            }

            // 상품 입력시 선택체크박스 활성화인 경우
            if (bool.Parse(m_cfgForm.GetValue("바코드인쇄_상품등록_선택박스_활성화", false.ToString())) == true && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                // At this point the last row is the one just filled, before AddEmptyRow appends
                // the blank row.
                int rowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.Count - 1);

                dataGrid1.SelectItem(rowHandle);
            }

            // A blank row is appended to m_dtTable even when _Datatable was the target.
            AddEmptyRow();
        }

        /// <summary>
        /// 데이터 뷰 표시기 표시 이벤트 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            // SelectAll is deferred so it runs after the editor has finished showing. Calling it
            // directly would have its selection reset.
            this.Dispatcher.BeginInvoke((Action)delegate() { e.Editor.SelectAll(); });
        }

        /// <summary>
        /// Cell 값이 변경되었을 때 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object Value = e.Value;

            DataRow currentrow = ((DataRowView)e.Row).Row;

            // listIndex starts at the edited row and moves down one for each extra product. It
            // relies on InputProduct having appended a blank row right after the row it filled.
            int listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            if (e.Column.FieldName != "name")
            {
                return;
            }

            // Example: with three found products, the first fills this row in name_Validate, and
            // the loop then places the second at listIndex + 1 and the third at listIndex + 2.
            int inputRowCount = 0;
            int searchedProdRowCount = 0;

            // The first found product is already in place. Each pass puts the next found product
            // into the blank row that follows.
            do
            {
                inputRowCount++;

                searchedProdRowCount++;
                // The loop stops once every found product is placed.
                if (m_prodFindedTable == null || searchedProdRowCount >= m_prodFindedTable.Rows.Count)
                {
                    break;
                }

                listIndex++;

                DataRow currentrowRepeated = m_dtTable.Rows[listIndex];

                // After more than one product is entered, focus can be sent to the new blank row
                // at the next Enter.
                if (inputRowCount > 1 && m_cfgForm.GetValue("상품다중등록후새줄포커스", "False") == "True")
                {
                    m_bMoveLastRow = true;
                }
            }
            while (InputProduct(listIndex, m_prodFindedTable.Rows[searchedProdRowCount], false));
        }

        /// <summary>
        /// 시작위치가 변경되었을 때 처리
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void cmbStartPos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// 기본 옵션 클릭 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void btnGeneralOption_Click(object sender, RoutedEventArgs e)
        {
            bool? result = new BarCodeGeneralOptionWindow(m_cfgForm) { Owner = Owner }.ShowDialog();

            if (result == true)
            {
                // On OK, InitFormConfig moves the old box price type into the before field before
                // reading the new value.
                InitFormConfig();

                // Prices are reloaded only when the box-barcode price type changed in the options.
                if (m_iBeforeBoxBarcodeSalePriceType != m_iCurBoxBarcodeSalePriceType) // 이전 선택과 다를 경우 단가 변경
                {
                    Change_Price();
                }
            }
        }

        /// <summary>
        /// 셋팅 파일로 쓰고
        /// </summary>
        private void WriteSettingData()
        {
            // Writes setting.txt with one group per line: printer name, margins, label geometry,
            // four extra-output fields, and the two flags.
            string strReadText = string.Empty;
            string strPath = AppDomain.CurrentDomain.BaseDirectory + "\\setting.txt";
            string strPrinterName = string.Empty;

            // A configured barcode printer replaces the default printer name when one is set.
            if (GMod.DrivePrintYn()) strPrinterName = new LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;

            if (Properties.Settings.Default.Printer_Barcode != "")
            {
                strPrinterName = Properties.Settings.Default.Printer_Barcode;
            }

            // These defaults are in the external program's own units and differ from the defaults
            // used by the report path.
            double iMarginTop = double.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_여백위", "830"));
            double iMarginLeft = double.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_여백좌", "550"));
            double iLabelWidth = double.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_폭", "2800"));
            double iLabelHeight = double.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_길이", "800"));
            int iLabelWidthCount = int.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_단수", "4"));
            int iLabelHeightCount = int.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_칸수", "40"));
            double iLabelWidthMargin = double.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_가로간격", "0"));
            double iLabelHeightMargin = double.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_Custom_세로간격", "770"));
            string strGitaSend = GVar.ConfigPC.GetValue("일반바코드프린터_기타출력", "");

            // The flags are read again from the form config as text rather than taken from the
            // fields.
            bool bWon = m_cfgForm.GetValue("바코드인쇄_단위표시", false.ToString()) == "True";
            bool bPrice10PctUp = m_cfgForm.GetValue("바코드인쇄_인쇄단가올림", false.ToString()) == "True";

            strReadText = strPrinterName + "\r\n";

            // Example: with the defaults, the second line is 830|550 and the third is
            // 2800|800|4|40|0|770.
            strReadText += iMarginTop.ToString() + "|" + iMarginLeft.ToString() + "\r\n";
            strReadText += iLabelWidth.ToString() + "|" + iLabelHeight.ToString() + "|" + iLabelWidthCount.ToString() + "|" + iLabelHeightCount.ToString() + "|" + iLabelWidthMargin.ToString() + "|" + iLabelHeightMargin.ToString() + "\r\n";

            if (strGitaSend != "")
            {
                // The eight-element array is replaced by the Split result, so its length is the
                // number of fields in the setting.
                string[] gitas = new string[8];
                gitas = strGitaSend.Split(new char[] { ';' });

                // Fields 2–5 of the semicolon-separated extra-output setting are written, so the
                // setting needs at least six fields.
                strReadText += gitas[2] + "|" + gitas[3] + "|" + gitas[4] + "|" + gitas[5] + "\r\n";
            }
            else
            {
                // An empty setting writes four empty fields.
                strReadText += "|||\r\n";
            }

            // Flags are written as 0 or 1: won symbol, then 10% increase.
            strReadText += (bWon == false    ? "0" : "1") + "|";
            strReadText += (bPrice10PctUp == false ? "0" : "1");

            // File.WriteAllText overwrites any earlier file. Encoding.Default is the system's ANSI
            // code page.
            File.WriteAllText(strPath, strReadText, Encoding.Default);
        }

        /// <summary>
        /// 바코드 데이터 기록
        /// </summary>
        private void WriteBarcodeData()
        {
            string strReadText = string.Empty;
            string strPath = AppDomain.CurrentDomain.BaseDirectory + "\\barcode.txt";

            // Example line: ABC|10g|123456|1500|3. Rows are written in selection order, not key
            // order.
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                if (GMod.ConvertToInt(drv.Row["code"]) != 0)
                {
                    // One line per selected product: print name|spec|barcode|price|count.
                    strReadText += drv.Row["name_print"].ToString() + "|";
                    strReadText += drv.Row["norm"].ToString() + "|";
                    strReadText += drv.Row["pce_bcode1"].ToString() + "|";
                    // The price is the unformatted table value. The won and 10% flags are written
                    // separately in setting.txt.
                    strReadText += drv.Row["price"].ToString() + "|";
                    strReadText += drv.Row["cnt"].ToString() + "\r\n";
                }
            }

            File.WriteAllText(strPath, strReadText, Encoding.Default);
        }

        /// <summary>
        /// 바코드 프로세스 처리기
        /// </summary>
        private void BarcodeProcess()
        {
            // Starts the external label program from the application folder without waiting for it
            // to finish.
            Process p = new Process();
            p.StartInfo.UseShellExecute = true;
            // The external label program reads setting.txt and barcode.txt from the application
            // folder. Both files must be written first.
            p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "BarcodePrint.exe";
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.StartInfo.Arguments = "";
            p.Start();
            // The launcher does not wait for the external program. Close only releases the Process
            // handle.
            p.Close();
        }

        /// <summary>
        /// 상품명 인쇄 선택이 변경되었을 때 이벤트 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void cmbName_print_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Only user changes are saved, and every product row then gets its print name again.
            m_cfgForm.SetValue("상품명(인쇄)", this.cmbName_print.SelectedIndex.ToString());
            Change_PrintName();
        }

        /// <summary>
        /// 상품명 인쇄변경시 함수
        /// </summary>
        private void Change_PrintName()
        {
            int count = m_dtTable.Rows.Count;
            int tmpCode;
            string strValue;
            // Uses the same row loop as Change_Price, but writes the looked-up print name instead
            // of a price.
            for (int i = 0; i < count; i++)
            {
                if (dataGrid1.GetCellValue(i, "code").ToString() != string.Empty ||
                    dataGrid1.GetCellValue(i, "code").ToString() != "")
                {
                    tmpCode = int.Parse(dataGrid1.GetCellValue(i, "code").ToString());
                    strValue = Get_PrintName(tmpCode);
                    m_dtTable.Rows[i]["name_print"] = strValue;
                }
            }
        }

        /// <summary>
        /// 인쇄 상품명 
        /// </summary>
        /// <param name="_Code">상품코드</param>
        /// <returns></returns>
        private string Get_PrintName(int _Code)
        {
            string price = string.Empty;

            string strSql, strWhere;
            // Index 0 reads name, and indexes 1 to 10 read user_define1 to user_define10.
            int cmbindex = cmbName_print.SelectedIndex;
            string strCol = string.Empty;
            switch (cmbindex)
            {
                case 0:
                    strCol = "name";
                    break;
                case 1:
                    strCol = "user_define1";
                    break;
                case 2:
                    strCol = "user_define2";
                    break;
                case 3:
                    strCol = "user_define3";
                    break;
                case 4:
                    strCol = "user_define4";
                    break;
                case 5:
                    strCol = "user_define5";
                    break;
                case 6:
                    strCol = "user_define6";
                    break;
                case 7:
                    strCol = "user_define7";
                    break;
                case 8:
                    strCol = "user_define8";
                    break;
                case 9:
                    strCol = "user_define9";
                    break;
                case 10:
                    strCol = "user_define10";
                    break;
            }

            strSql = string.Empty;
            strWhere = string.Empty;

            // The column name comes only from the fixed switch. An index outside 0–10 leaves it
            // empty.
            strSql = " select  " + strCol + " AS print_name from product_m ";
            strWhere += string.Format(" code = {0}", _Code);

            if (strWhere != string.Empty)
            {
                strSql += " WHERE " + strWhere;
            }
            // Assumes the product exists. An empty result throws.
            return GVar.Db.GetDataTable(strSql).Rows[0]["print_name"].ToString();
        }

        /// <summary>
        /// 탭스톱 여부 판단
        /// </summary>
        /// <param name="_fieldName"></param>
        /// <returns></returns>
        private bool IsTabStopColumn(string _fieldName)
        {
            // With no tab stops configured, every column is treated as a tab stop.
            if (m_gridTabStops == null)
                return true;

            // Contains here is the LINQ extension on the array, which compares strings with exact,
            // case-sensitive equality.
            return m_gridTabStops.Contains(_fieldName);
        }

        /// <summary>
        /// 그리드 현재 컬럼 변경시
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Column changes during initialization are ignored.
            if (this.IsInitialized == false)
                return;

            // Column changes are acted on only when Enter causes them, so mouse or Tab moves are
            // left alone.
            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid1.IsEnterKeyPressed == false)
            {
                return;
            }

            if (m_bMoveLastRow == true)
            {
                // 마지막행의 품목cell로
                m_bMoveLastRow = false;

                // Moves to the last row, the blank entry row, at its first tab-stop column.
                dataGrid1.View.MoveLastRow();
                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);

                // 이전 상품을 선택체크하는 저장옵션을 클릭하면, 체크하지 않도록 수정
                if (m_bCheckAfterAddProd == false)
                {
                    dataGrid1.UnselectAll();
                }

                // The focused last row is selected in either case.
                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                // The editor opens after a short delay so the row and column moves finish first.
                var timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
                timer.Start();
                // The handler is attached after Start. It cannot fire before this method returns,
                // because DispatcherTimer ticks run on the same dispatcher.
                timer.Tick += (sender2, args) =>
                {
                    timer.Stop();

                    // The editor is opened only if none is already active.
                    if (dataGrid1.View.ActiveEditor == null)
                    {
                        dataGrid1.View.ShowEditor();
                    }
                };
            }
            else
            {
                // Uses the same skip rule as dataview_KeyDown for columns that are not tab stops.
                if (IsTabStopColumn(e.NewColumn.FieldName) == false)
                {
                    if (dataGrid1.CurrentColumn.VisibleIndex == (dataGrid1.Columns.Count - 2))
                    {
                        dataGrid1.View.MoveNextRow();
                        dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                        e.Handled = true;
                    }
                    else
                    {
                        dataview.MoveNextCell();
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 매수 변경 버튼 클릭 이벤트 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void btnBcodeQtyChange_Click(object sender, RoutedEventArgs e)
        {
            // A table holding only the blank row has nothing to change.
            if (m_dtTable == null || m_dtTable.Rows.Count <= 1)
            {
                MessageBox.Show("선택된 매수 일괄 변경할 자료가 없습니다.");
                return;
            }

            // 마지막 자료는 백지행이므로 선택 해제
            int rowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.Count - 1);
            dataGrid1.UnselectItem(rowHandle);

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("선택된 매수 일괄 변경할 자료가 없습니다.");
                return;
            }

            BarCodeQtyAllChangeWindow window = new BarCodeQtyAllChangeWindow(m_cfgForm, 0);
            window.Owner = Owner;

            bool? result = window.ShowDialog();

            if (result == true)
            {
                // Change_Qty is the count chosen in the dialog.
                QtyChangeBacode(window.Change_Qty);
            }
        }
        /// <summary>
        /// 매수 일괄 변경
        /// </summary>
        /// <param name="qty">매수</param>
        private void QtyChangeBacode(int qty)
        {
            // Rows with an empty code are skipped, so the blank row keeps its count.
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                if (!string.IsNullOrEmpty(drv["code"].ToString()))
                {
                    drv["cnt"] = qty;
                }
            }

            m_dtTable.AcceptChanges();

            // A short confirmation message shows for 1000 ms.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
        }
        /// <summary>
        /// XLS(EXCEL) 불러오기 버큰 클릭 이벤트 처리기
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // The import window gets the current price, barcode and box-price settings, so
            // imported rows can be priced the same way as rows entered in the grid.
            BarCodePrintImportWindow window = new BarCodePrintImportWindow();
            window.Owner = Owner;
            window.i_PriceType = cmbMultiPrice.SelectedIndex; // 현재 계산결과 종류 반영
            window.i_BarcodeType = m_iSetBarcode;
            window.b_UseBoxBarcodeSalePriceType = m_bUseBoxBarcodeSalePriceType;
            window.i_CurBoxBarcodeSalePriceType = m_iCurBoxBarcodeSalePriceType;
            if (window.ShowDialog() == true)
            {
                // m_dtExcel must have the grid's column layout, because its rows are copied by
                // position or it replaces the table.
                DataTable temp = window.m_dtExcel;

                if (temp != null && temp.Rows.Count > 0)
                {
                    int key = 0;
                    // The key goes on from the last product row. The trailing blank row is removed
                    // before the import.
                    if (m_dtTable.Rows.Count > 1) 
                    {
                        // Example: rows with keys 1 and 2 and a blank row give key 2, so imported
                        // rows get keys 3, 4 and so on.
                        key = int.Parse(m_dtTable.Rows[m_dtTable.Rows.Count - 2]["key"].ToString());
                        if (string.IsNullOrEmpty(m_dtTable.Rows[m_dtTable.Rows.Count - 1]["code"].ToString()))
                        {
                            m_dtTable.Rows[m_dtTable.Rows.Count - 1].Delete();
                            m_dtTable.AcceptChanges();
                        }
                    }

                    // With no existing products, the imported table replaces the grid table
                    // outright, keeping its own keys.
                    if (key == 0)
                    {
                        m_dtTable = temp;
                    }
                    else
                    {
                        foreach (DataRow item in temp.Rows)
                        {
                            key++;
                            item["key"] = key;

                            m_dtTable.Rows.Add(item.ItemArray);
                        }
                    }

                    // The grid is bound again because m_dtTable may have been replaced.
                    dataGrid1.ItemsSource = m_dtTable;

                    // A blank entry row is restored after an import.
                    AddEmptyRow();

                    m_dtTable.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// 2줄 인쇄 TX400만 해당됨 정도 알림
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터에 대한 데이터</param>
        private void btn2LineHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("TX400 신제품의 경우 인쇄물이 길어도 줄바꿈이 일어나지 않기때문에 길이가 길어서 잘리는 경우 해당 설정을 체크하고 인쇄하시길 바랍니다.", GMod.GetApplicationProductName());
        }

        private void chk2Line_Click(object sender, RoutedEventArgs e)
        {
            // Saved per PC on each click. InitFormConfig restores it from the same key.
            GVar.ConfigPC.SetValue("바코드인쇄_2줄인쇄여부", chk2Line.IsChecked.ToString());
        }

        /// <summary>
        /// 구역적재위치 가져오기
        /// </summary>
        /// <param name="_Pcode">상품코드</param>
        /// <returns>해당상품코드의 적재위치</returns>
        private string GetLoadplace(int _Pcode)
        {
            // Returns the load place for the login office, or an empty string when there is none.
            string loadplace = string.Empty;
            // -----------------------------------------------------------------------------------------
            //  적재위치 항목 추가 - 상품마스터에 적재위치 문자열을 추가하여 기존응용프로그램을 수정하지 않고 적재위치를 표시하게 합니다.
            //  이 사항을 사용하려면 해당상품의 적재위치 담당 근무처에 적재위치에 대한 정보가 들아있어야 합니다.
            // -----------------------------------------------------------------------------------------
            DataTable dt;
            string strSql = "SELECT loadplace ";
            strSql += " FROM product_loadplace";
            // Only the login office's load places are searched. The first non-empty one by
            // storehouse code is used.
            strSql += " WHERE ocode = " + GVar.LoginUser.OfficeCode;
            strSql += " AND pcode = " + _Pcode;
            // Rows with an empty load place are excluded, so an empty string always means that
            // none was found.
            strSql += " and loadplace <> ''";   // 구역이 없는 상품은 빈값으로 수정되므로 조회에서 제외
            strSql += " ORDER BY scode ";

            dt = GVar.Db.GetDataTable(strSql);

            if (dt == null || dt.Rows.Count == 0)
            {
                loadplace = string.Empty;
            }
            else
            {
                loadplace = dt.Rows[0]["loadplace"].ToString();
            }

            return loadplace;
        }
    }
}
