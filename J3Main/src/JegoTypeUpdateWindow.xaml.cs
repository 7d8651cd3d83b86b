/*
 * Shows the buy_d lines of one product, taken from the caller's master row code, in an editable
 * DevExpress grid and saves each edit straight to the database. Only lines that join to a buy_m
 * header, customer, storehouse and product are shown. Once content has rendered, it fills the
 * header labels from the master row, loads the grid, and queries product_m, product_d and
 * stock_current for the product's quantity and amount totals. Each cell edit recomputes the box,
 * bowl and piece split and the price amounts, validates the row, reloads its buy_m header and
 * updates the row; if any step fails, the row is rolled back. A saved edit makes the dialog return
 * true on close, and F7, F8 and Escape run print, Excel export and close.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// JegoTypeUpdateWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class JegoTypeUpdateWindow : Window
    {
        /// <summary>
        /// Grid source: the product's buy_d rows, keyed by midx and seq; each RefreshSheet replaces
        /// it and disposes the old table.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Form and grid layout settings; the grid settings are looked up by the form settings' ID.
        /// </summary>
        private IConfigManager m_cfgForm, m_cfgGrid;
        /// <summary>
        /// Detail-table helper in BUY mode; it validates and writes each edited row in
        /// UpdateDetail.
        /// </summary>
        private SaleDetTable m_dbDet;
        /// <summary>
        /// Header table from the most recent SetBuyRowMst call, reloaded on every edit.
        /// </summary>
        private DataTable m_dtTableBuyMst;
        /// <summary>
        /// First row of that header table; it stays null when the lookup finds nothing, and
        /// UpdateDetail treats null as a failed save.
        /// </summary>
        private DataRow m_dtRowBuyMst;
        /// <summary>
        /// Set after the first saved edit and read by CheckClose to choose the dialog result.
        /// </summary>
        private bool m_bChangeYn;

        /// <summary>
        /// Caller's row, read for code, wonjang, wonjangName, pcode, pcode1 and pname.
        /// </summary>
        private DataRow m_MastRow;

        public JegoTypeUpdateWindow(DataRow _MastRow)
        {
            InitializeComponent();

            //====XAML기본셋팅
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Must come after m_cfgForm is assigned, because the grid settings are keyed by its
            // ID.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            //테이블 선언
            m_dbDet = new SaleDetTable(GVar.Db, BizMode.BUY);

            //지역변수 선언
            m_MastRow = _MastRow;

            // Starts as null so the first RefreshSheet has nothing to dispose and
            // dataview1_GotFocus ignores focus before data arrives.
            m_dtTable = null;

            m_bChangeYn = false;
        }

        #region Window_ContentRendered
        // 다이얼로그 형태로 Xaml을 호출
        // Loaded -> ContentRendered
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // ContentRendered fires after Loaded, so InitSpread has already styled the grid before
            // these steps bind and query data.
            SetInfoTop();
            RefreshSheet();
            SetInfoBottom();
        }
        #endregion
        #region Window_Loaded
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before the grid is set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            // 테마 설정
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "Default");

            InitSpread();
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            // Shows qty with as many decimal places as OptQtyDecNum allows.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
        }
        #endregion
        #region Window_Closing
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Settings and grid layout are saved first, then CheckClose sets the dialog result
            // while the window is still closing.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();

            CheckClose();
        }
        #endregion
        #region Window_PreviewKeyDown
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 폼레벨 단축키
            switch (e.Key)
            {
                case Key.F7:
                    // Each shortcut acts only with no modifier keys; setting Handled stops the key
                    // from reaching the grid.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }
        #endregion
        #region 버튼클릭 닫기
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region SetInfoTop - 창고, 원장, 상품, 재고일자, 재고과부족 정보 등록
        private void SetInfoTop()
        {
            // Labels come straight from the master row; pcode1 is shown first with pcode in
            // parentheses.
            txt_data0.Content = m_MastRow["wonjang"].ToString();
            txt_data1.Content = m_MastRow["wonjangName"].ToString();
            txt_data2.Content = m_MastRow["pcode1"].ToString() + " (" + m_MastRow["pcode"].ToString() + ")";
            txt_data3.Content = m_MastRow["pname"].ToString();
        }

        private void SetInfoBottom()
        {
            string _sql = string.Empty;

            // Builds one row of product totals: user_define6 as jangbuQty, the summed stock as
            // realQty, their difference as overQty, and each quantity multiplied by product_d
            // saleprice.
            _sql = "SELECT";
            _sql += " p.user_define6 AS jangbuQty,";
            _sql += " p.user_define6 * pd.saleprice AS jangbuPrice,";
            _sql += " IFNULL(sc.realQty, 0) AS realQty,";
            _sql += " IFNULL(sc.realQty, 0) * pd.saleprice AS realPrice,";
            _sql += " (IFNULL(sc.realQty, 0) - p.user_define6) AS overQty,";
            _sql += " (IFNULL(sc.realQty, 0) - p.user_define6) * pd.saleprice AS overPrice";
            _sql += " FROM";
            _sql += " (SELECT";
            _sql += " p.code, p.code1, p.code2, p.name, p.norm, p.prod_cate_code,";
            _sql += " p.prod_cate_code2, p.prod_cate_code3, p.pce_bcode1,";
            _sql += " (";
            _sql += " CASE";
            // Only text matching an optional minus and digits, with an optional decimal part, is
            // cast; empty or other text counts as 0, so '15' gives 15 and 'abc' gives 0.
            _sql += " WHEN p.user_define6 IS NOT NULL";
            _sql += " AND p.user_define6 <> ''";
            _sql += " AND p.user_define6 REGEXP '^-?[0-9]+(\\.[0-9]+)?$'";
            _sql += " THEN CAST(p.user_define6 AS DECIMAL(15, 0))";
            _sql += " ELSE 0";
            _sql += " END";
            _sql += " ) AS user_define6";
            _sql += " FROM product_m AS p) AS p";
            // Inner join on product_d with ocode 1: with no such row the query returns nothing and
            // the method returns without changing the text boxes.
            _sql += " INNER JOIN product_d pd ON p.code = pd.pcode AND pd.ocode = 1";
            // The stock_current sum is left-joined, so a product with no stock rows gets realQty
            // 0. For example, realQty 12, user_define6 15 and saleprice 1000 give overQty -3 and
            // overPrice -3000.
            _sql += " LEFT JOIN(";
            _sql += " SELECT pcode, SUM(qty) AS realQty";
            _sql += " FROM stock_current";
            _sql += " WHERE";
            _sql += " ocode = 1";
            _sql += " AND pcode = " + m_MastRow["code"].ToString();
            _sql += " GROUP BY pcode";
            _sql += " ) sc ON p.code = sc.pcode";
            _sql += " WHERE";
            _sql += " p.code = " + m_MastRow["code"].ToString();

            var _dtData = GVar.Db.GetDataTable(_sql, true, true);
            if (_dtData == null || _dtData.Rows.Count == 0)
            {
                return;
            }

            // Three of the six columns are shown; the export and print headers reuse these text
            // boxes.
            txtJangbuQty.Text = _dtData.Rows[0]["jangbuQty"].ToString();
            txtOverQty.Text = _dtData.Rows[0]["overQty"].ToString();
            txtOverPrice.Text = _dtData.Rows[0]["overPrice"].ToString();
        }
        #endregion
        #region RefreshSheet
        private void RefreshSheet()
        {
            string _sql = string.Empty;

            // Adds customer code and name, storehouse name, the constrt name, the product's pack
            // quantities and the customer's vattype to each buy_d row; UpdateDetail and the tax
            // calculation later read these columns.
            _sql = "SELECT b.*, c.code1 AS ccode1, c.comp_name AS cname, d.name AS sname, cc.const_name AS gname, p.packqty, p.bowlpackqty, c.vattype";
            _sql += " FROM buy_m AS a";
            _sql += " INNER JOIN buy_d AS b ON a.midx = b.midx";
            _sql += " INNER JOIN customers AS c ON a.ccode = c.code";
            _sql += " INNER JOIN storehouses AS d ON  b.scode = d.code";
            _sql += " INNER JOIN product_m AS p ON b.pcode = p.code";
            _sql += " LEFT JOIN constrt AS cc ON b.gcode = cc.code AND a.ocode = cc.ocode";
            _sql += " WHERE";
            _sql += " b.pcode = " + m_MastRow["code"].ToString();
            _sql += " ORDER BY b.midx, b.seq";

            // The old table is disposed before it is replaced on a reload.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(_sql, true, false);
            // The midx and seq key lets the table find rows by their detail identity.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx", "seq" });

            // 여기서 DefaultView.Sort 사용시 매우 느림
            dataGrid1.ItemsSource = m_dtTable;

            // With rows present, focus goes to the first row's qty column so editing can start at
            // once.
            if (m_dtTable.Rows.Count > 0)
            {
                dataview1.FocusedRowHandle = 0;
                dataGrid1.CurrentColumn = col_qty;

                dataGrid1.Focus();
            }
            else
            {
                dataGrid1.Focus();
            }
        }
        #endregion

        #region dataGrid1 Enter키 이벤트 막기
        /// <summary>
        /// Whenever the grid view gains focus after data is loaded, it opens an editor if none is
        /// open.
        /// </summary>
        private void dataview1_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null)
            {
                return;
            }
            if (dataview1.ActiveEditor == null)
            {
                dataview1.ShowEditor(true);
            }
        }
        #endregion
        #region 단일뷰 - Row Changed Trigger Template
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid1.RowChangedSelection(e);
        }
        #endregion
        #region SaleView - Cell Value Changed Event
        private void dataview1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (dataGrid1.isCellValueChangedNotEvent)
            {
                return;
            }

            if (e.OldValue == e.Value)
            {
                return;
            }

            // The grid binds the table without a view sort, so the list index is also the position
            // in m_dtTable.Rows.
            int _index = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            DataRow row = m_dtTable.Rows[_index];

            //기본매출 행 업데이트
            if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
            {
                row.EndEdit();
            }
            // On a failed validation or save, RejectChanges restores the values the row last
            // accepted.
            if (UpdateDetail(row, e.Column.FieldName, _index) == false)
            {
                //변경된 행을 취소한다.
                row.RejectChanges();

                return;
            }

            m_bChangeYn = true;

            // Requeries the totals so the bottom boxes reflect the saved quantity.
            SetInfoBottom();
        }

        //보관함/세부시트/각 상품의 수정이 완료될 때마다 쿼리를 수행하여 mariaDB 업데이트
        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
        {
            int _iRowHandle = dataGrid1.GetRowHandleByListIndex(_listindex);
            int _iPcodeOriginal = (int)_dtRow["pcode", DataRowVersion.Original];
            double _dTotAmtOriginal = (double)_dtRow["tot_amt", DataRowVersion.Original];
            double _dSupAmtOriginal = (double)_dtRow["sup_amt", DataRowVersion.Original];
            double _dQtyOriginal = (double)_dtRow["qty", DataRowVersion.Original];
            // packqty and bowlpackqty come from the product_m join in RefreshSheet, not from
            // buy_d.
            int _packqty = (int)_dtRow["packqty"];
            int _bowlpackqty = (int)_dtRow["bowlpackqty"];
            double _box_qty = (double)_dtRow["box_qty"];
            double _bowl_qty = (double)_dtRow["bowl_qty"];
            double _pce_qty = (double)_dtRow["pce_qty"];
            double _dQtyChange = (double)_dtRow["qty"];

            //제품 입력시 사용자구분자 변경
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // 단가 입력시 박스당 단가 일괄변경 기능 추가
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // Price edits reset box_price to price times packqty, or to price alone when
                // packqty is 0 or less; e.g. price 500 and packqty 12 give 6000, rounded to
                // OptAmtDecNum places.
                if (_fieldName == "price") //단가 셀 변경시 박스단가 업데이트
                {
                    if ((int)_dtRow["packqty"] > 0)
                    {
                        _dtRow["box_price"] = System.Math.Round((double)_dtRow["price"] * (int)_dtRow["packqty"],
                            GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _dtRow["box_price"] = (double)_dtRow["price"];
                    }
                }
            }

            // 전체 수량 변경시 박스, 볼, 낱개 수량 다시 계산
            double box_qty;
            double bowl_qty;
            double pce_qty;

            // Splits the total qty into box, bowl and piece counts using the product's pack sizes.
            GMod.CalculateQtyToBox(_dQtyChange, _packqty, _bowlpackqty
                , out box_qty, out bowl_qty, out pce_qty);

            // Only split values that differ from the row's current values are written back.
            if (box_qty != _box_qty)
            {
                _dtRow["box_qty"] = box_qty;
            }

            if (bowl_qty != _bowl_qty)
            {
                _dtRow["bowl_qty"] = bowl_qty;
            }

            if (pce_qty != _pce_qty)
            {
                _dtRow["pce_qty"] = pce_qty;
            }

            // Recomputes price, sup_amt and vat from the row's unchanged tot_amt and new qty, and
            // again overwrites box_price when AddonBoxPrice is on.
            CellValueChanged_QtyOrPrice(_dtRow, "qty");   //수량,셀금액,단가 이벤트 처리

            //=====================================================================
            double _dTotAmtChange = (double)_dtRow["tot_amt"];
            double _dSupAmtChange = (double)_dtRow["sup_amt"];
            //===== 자료생성 완료후 ======

            //상품유효검사
            if (m_dbDet.IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                // Shows the helper's own message when it has one, otherwise a generic resource
                // string; returning false makes the caller roll the row back.
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }

            //==========================
            SetBuyRowMst(int.Parse(_dtRow["midx"].ToString()));
            // The header lookup needs a buy_m row whose data_updater and data_creator both match
            // an employee; otherwise the save stops here.
            if (m_dtRowBuyMst == null)
            {
                MessageBox.Show("실사수량 수정이 실패하였습니다.", "확인");
                return false;
            }

            // The detail row is written together with its reloaded header row.
            if (m_dbDet.UpdateRow(_dtRow, m_dtRowBuyMst, true, DataInputPath.BASIC) == false)
            {
                MessageBox.Show("실사수량 수정이 실패하였습니다.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the buy_m header for midx together with its updater and creator employee names,
        /// and stores the result in the two header fields.
        /// </summary>
        private void SetBuyRowMst(int _iMidx)
        {
            //순서
            //1. 조회 SQL 생성
            //2. 조회
            //3. 결과 저장
            m_dtRowBuyMst = null;

            //1. 조회 SQL 생성
            //==2017.10.5 * 비고 in (s.remarks) 변경
            System.Text.StringBuilder _sbSql = new System.Text.StringBuilder();
            _sbSql.Append("select s.*");

            _sbSql.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");

            _sbSql.Append( ", s.remarks AS m_remarks" );
            
            _sbSql.AppendFormat(" from {0} s", "buy_m");

            // Inner joins: a header without matching employees gives no row, so m_dtRowBuyMst
            // stays null.
            _sbSql.Append(" inner join employees e1 on s.data_updater=e1.code");
            _sbSql.Append(" inner join employees e2 on s.data_creator=e2.code");

            _sbSql.AppendFormat(" where s.midx={0}", _iMidx);

            string _sql = _sbSql.ToString();

            //=======================

            //2. 조회
            m_dtTableBuyMst = GVar.Db.GetDataTable(_sql, true, true);
            // A null table and an empty table both leave m_dtRowBuyMst as null.
            if (m_dtTableBuyMst == null)
            {
                return;
            }

            if (m_dtTableBuyMst.Rows.Count == 0)
            {
                return;
            }

            m_dtRowBuyMst = m_dtTableBuyMst.Rows[0];
        }

        #region (도우미) Update시 수량, 단가 입력시 이벤트 1
        /// <summary>
        /// Derives unit price, supply amount and VAT from the row's total and quantity, so the
        /// total stays fixed and the price follows it; it always returns true.
        /// </summary>
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
        {
            double _dQty = (double)_dtRow["qty"];
            double _dPrice = 0;
            double _dSupAmt = 0;
            double _dVat = 0;
            int _iPcode = (int)_dtRow["pcode"];
            double _dTotAmt = (double)_dtRow["tot_amt"];

            //dc의 소수점까지 안들어가게 0 으로 강제치환
            if ((double)_dtRow["dc"] != 0)
            {
                // Any non-zero dc is forced to 0 before the amounts are derived.
                _dtRow["dc"] = 0;
            }

            // tax_type comes from the detail row and vattype from the customer join; both are read
            // as signed bytes and cast to the enums.
            TaxType _taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            TaxCalculateType _taxCalcType = (TaxCalculateType)Convert.ToSByte(_dtRow["vattype"]);

            // FnPrice splits tot_amt across qty into price, supply amount and VAT, according to
            // the tax type and calculation type.
            FnPrice.GetPriceAmtVatByTotal(_dTotAmt, _dQty, _taxType, _taxCalcType
                , out _dPrice, out _dSupAmt, out _dVat);

            _dtRow["price"] = _dPrice;
            _dtRow["sup_amt"] = _dSupAmt;
            _dtRow["vat"] = _dVat;

            // 일괄 박스단가 변경시 박스 단가도 업데이트 시켜준다
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // Same box-price rule as in UpdateDetail, now applied to the derived price.
                if ((int)_dtRow["packqty"] > 0)
                {
                    _dtRow["box_price"] = System.Math.Round(_dPrice * (int)_dtRow["packqty"],
                        GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    _dtRow["box_price"] = _dPrice;
                }
            }

            return true;
        }
        #endregion
        #endregion
        #region CheckClose - 그리드의 데이터가 변경되었는지 확인
        /// <summary>
        /// Gives true only when at least one edit was saved; otherwise the dialog result is left
        /// unset.
        /// </summary>
        private void CheckClose()
        {
            if (m_bChangeYn)
            {
                // WPF allows DialogResult only on a window opened with ShowDialog.
                this.DialogResult = true;
            }
        }
        #endregion
        #region dataGrid1_CurrentColumnChanged
        /// <summary>
        /// Acts only after initialization and only when the column changed because Enter was
        /// pressed.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // 사용자 엔터키 콜라보 시에 포커스 컬럼 변경 시 에디터 강제 표시
            if (!IsInitialized)
            {
                return;
            }

            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
            {
                return;
            }

            // Calls MoveNextCell when IsTabStopColumn returns false for the new column.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                dataview1.MoveNextCell();
            }
        }

        // 키 이동시 액티브 셀 고정값 true 일때만 처리
        private bool IsTabStopColumn(string _fieldName)
        {
            // The default is true, which covers columns whose AllowEditing is not set to True.
            bool _bRtnVal = true;

            // A field name with no grid column returns false.
            if (dataGrid1.Columns[_fieldName] == null)
            {
                return false;
            }

            // A column with AllowEditing set to True returns false.
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.True)
            {
                _bRtnVal = false;
            }

            return _bRtnVal;
        }
        #endregion
        #region dataview1_ShowingEditor
        private void dataview1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
        }
        #endregion
        // 엑셀버튼 이벤트
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            //엑셀 출력 시 시트명, 상단 텍스트 설정값
            string _sheetName = string.Empty;
            string _headerText = string.Empty;

            // Sheet name is the product name with its pcode in brackets.
            _sheetName = m_MastRow["pname"].ToString() + " [" + m_MastRow["pcode"].ToString() + "] 실사수량";
            // Two header lines: ledger fields from the master row, then the current values of the
            // three total text boxes.
            _headerText = "원장 : " + m_MastRow["wonjang"].ToString() + ", 원장명 : " + m_MastRow["wonjangName"].ToString() + "\n"
                + "장부수량 : " + string.Format("{0:#,###}", txtJangbuQty.Text) + ", 과부족수량 : " + string.Format("{0:#,###}", txtOverQty.Text) + ", 과부족금액 : " + string.Format("{0:#,###}", txtOverPrice.Text);

            //그리드 엑셀 출력 공통 메서드 호출
            GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false
                , true, false, true, _sheetName, _headerText, false);
        }

        // 출력버튼 이벤트
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //출력 시 제목, 상단 텍스트 설정값
            string _titleText = string.Empty;
            string _headerText = string.Empty;

            // The print title uses the same product name and pcode text as the Excel sheet name.
            _titleText = m_MastRow["pname"].ToString() + " [" + m_MastRow["pcode"].ToString() + "] 실사수량";
            _headerText = "원장 : " + m_MastRow["wonjang"].ToString() + ", 원장명 : " + m_MastRow["wonjangName"].ToString() + "\n"
                + "장부수량 : " + string.Format("{0:#,###}", txtJangbuQty.Text) + ", 과부족수량 : " + string.Format("{0:#,###}", txtOverQty.Text) + ", 과부족금액 : " + string.Format("{0:#,###}", txtOverPrice.Text);

            MjWpfControls.MjDataGridPrintContent _printContent = new MjWpfControls.MjDataGridPrintContent();
            _printContent.Header.Title = _titleText;
            _printContent.Header.LeftText = _headerText;
            // Prints portrait, with the header text on the left side only.
            _printContent.LeftHeaderOnly = true;
            _printContent.IsLandscape = false;

            //그리드 출력 공통 메서드 호출
            this.dataGrid1.PrintDialog(_printContent, false);
        }
    }
}
