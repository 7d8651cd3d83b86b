/*
 * Builds the per-row multi-price combo boxes for the sale or buy grid, validates and converts the
 * imported delivery-type codes, and writes open-market product links. AddComboBoxesToScrollViewer
 * first clears the previous rows through RemoveExistingComboBoxes. It then tops up the stored
 * price names through AddEmptyRow and DbInsert, which share m_dtImport_Name, before it builds one
 * name/column combo pair per price row. IsValidShopDeliTypeYn writes each valid code into
 * m_dtImport for the same import range. DbSaveOpenMarket compares one import row against stored
 * links and inserts or overwrites them, with EscapeSqlValue quoting each code placed in its SQL
 * text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using MjWpfControls;
using J3Main.DbObject;
using System.Windows;
using System.Windows.Controls;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// Representing Description of ProdImportUI.xaml
    /// </summary>
    public partial class ProductImportUC : MdiChildCommon
    {
        /// <summary>
        /// ComboBox 추가 및 DataGrid 컬럼 매칭
        /// </summary>
        private void AddComboBoxesToScrollViewer(int numComboBoxes, BizMode _bizMode = BizMode.SALE)
        {
            // Rows from 1 down are cleared first so a rebuild does not stack new panels over the
            // old ones; row 0 of the grid is kept.
            RemoveExistingComboBoxes(_bizMode);
            string _strQuery = String.Empty;
            DataTable dtPrice = null;
            
            // 콤보박스 인풋타입에 따라 disalbe되도록
            bool comboBoxStat;
            // These defaults are the SALE settings; the branch below reassigns them, swapping in
            // the _BUY controls, biztype 0 and the buy row count for any other mode.
            int _bizTypeIndex = 1;
            int rowCnt = 0;
            string _cmbMultiPriceNameName = "cmbMultiPriceName";
            string _cmbMultiPriceName = "cmbMultiPrice";
            CheckBox _chkMultiPriceNum = chkMultiPriceNum;
            Grid _gdMulti = gdMulti;
            string _selectedValue = string.Empty;
            int _excelColValue = 0;
            if (_bizMode == BizMode.SALE)
            {
                _bizTypeIndex = 1;
                // The requested row count is read from the text box, so the text must parse as an
                // integer or Convert.ToInt32 throws.
                rowCnt = Convert.ToInt32(txtMultiPriceNum.Text);
                _cmbMultiPriceNameName = "cmbMultiPriceName";
                _cmbMultiPriceName = "cmbMultiPrice";
                _chkMultiPriceNum = chkMultiPriceNum;
                _gdMulti = gdMulti;
            }
            else
            {
                _bizTypeIndex = 0;
                rowCnt = Convert.ToInt32(txtMultiPriceNum_BUY.Text);
                _cmbMultiPriceNameName = "cmbMultiPriceName_BUY";
                _cmbMultiPriceName = "cmbMultiPrice_BUY";
                _chkMultiPriceNum = chkMultiPriceNum_BUY;
                _gdMulti = gdMulti_BUY;

            }

            //테이블 조회
            int getRowCnt = 0;
            // Loads the stored price names for this mode into m_dtImport_Name; the earlier table
            // is disposed before the field is replaced.
            _strQuery = " SELECT * FROM multi_price_name WHERE " + string.Format(" biztype = {0}", ((int)_bizMode).ToString());
            if (m_dtImport_Name != null)
                m_dtImport_Name.Dispose();

            m_dtImport_Name = GVar.Db.GetDataTable(_strQuery);
            if (m_dtImport_Name != null && m_dtImport_Name.Rows.Count > 0)
                getRowCnt = m_dtImport_Name.Rows.Count;

            // When more rows are requested than names are stored, only the missing seq values are
            // inserted. Example: 2 stored and 5 requested gives AddEmptyRow for seq 3, 4 and 5 and
            // DbInsert at indexes 0, 1 and 2. The table is cleared first, so the new rows count
            // from zero, which is why the index is i - getRowCnt.
            if (rowCnt > getRowCnt)
            {
                if (m_dtImport_Name != null)
                    m_dtImport_Name.Clear();

                for (int i = getRowCnt; i < rowCnt; i++)
                {
                    AddEmptyRow(i + 1, _bizMode);
                    DbInsert(i - getRowCnt);
                }

            }
            
            // Lists this office's multi-price seq values for the biztype, one row per seq, taking
            // the stored name and falling back to the prefix text joined with the seq when the
            // LEFT JOIN finds no name.
            _strQuery = "SELECT m.ocode, m.biztype, m.seq, IFNULL(n.pricename, CONCAT('다중단가', m.seq)) AS pricename ";
            _strQuery += "FROM multi_price AS m ";
            _strQuery += "LEFT JOIN multi_price_name AS n ON m.biztype = n.biztype AND m.seq = n.seq ";
            _strQuery += "WHERE m.ocode = " + GVar.LoginUser.OfficeCode.ToString() + string.Format(" AND m.biztype = {0} ", _bizTypeIndex);
            _strQuery += "GROUP BY m.biztype, m.seq, m.ocode ";
            _strQuery += ", n.pricename ";
            _strQuery += "ORDER BY m.seq";

            dtPrice = GVar.Db.GetDataTable(_strQuery);

            // The name combos are enabled only while the checkbox is ticked; the column combos
            // built below stay enabled either way.
            if (_chkMultiPriceNum.IsChecked == true)
                comboBoxStat = true;
            else
                comboBoxStat = false;

            // Fills each seq from 1 to rowCnt that the query did not return with a default-named
            // row, so every combo index below has a matching name. Example: rowCnt 3 with only seq
            // 1 stored adds seq 2 and 3.
            for (int i = 0; i < rowCnt; i++)
            {
                // 누락된 다중단가 행 추가
                if (dtPrice.Select("seq=" + (i+1).ToString()).Length == 0)
                {
                    DataRow _nrow = dtPrice.NewRow();
                    _nrow["ocode"] = GVar.LoginUser.OfficeCode;
                    _nrow["biztype"] = _bizTypeIndex;
                    _nrow["seq"] = i + 1;
                    _nrow["pricename"] = "다중단가" + (i + 1).ToString();
                    dtPrice.Rows.Add(_nrow);
                }
            }
            // Re-sorts by seq because the added rows were appended after the queried ones.
            // CopyToDataTable would throw on an empty result, so an empty table is kept as it is.
            if (dtPrice.Rows.Count > 0)
                dtPrice = dtPrice.Select("", "seq ASC").CopyToDataTable();

            for (int i = 0; i < rowCnt; i++)
            {
                // 새로운 DockPanel 생성 및 되섞임 방지.
                DockPanel dockPanel = new DockPanel();

                // Each row is a DockPanel holding an icon, a price-name combo, a ":" label and an
                // Excel-column combo, in that order.
                Image roundImage = new Image
                {
                    Height = 16, //세로
                    Width = 16, //가로
                    Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Images/라벨_기본.png", UriKind.Relative))
                };
                dockPanel.Children.Add(roundImage);

                // ComboBoxes 생성
                MjComboBox _cmbMultiPriceName0 = new MjComboBox()
                {
                    Name = _cmbMultiPriceNameName + i.ToString(), // ComboBox 이름 설정
                    Tag = new ComboBoxTag(_cmbMultiPriceNameName + i.ToString(), "temp"), // ComboBox 고유 식별자 설정
                    Height = 24,
                    MinWidth = 150,
                    IsEnabled = comboBoxStat
                };
                // Names get the loop index as suffix, so row i gets the names ending in i in both
                // the sale and buy sets.
                dockPanel.Children.Add(_cmbMultiPriceName0);

                // Add items to each ComboBox
                foreach (DataRow row in dtPrice.Rows)
                {
                    // Each name combo lists every price name in seq order and selects position i.
                    // Once the list holds i + 1 items, _selectedValue is the name of seq i + 1 and
                    // is used below to preselect a matching Excel column.
                    _cmbMultiPriceName0.Items.Add(row["pricename"].ToString());
                    _cmbMultiPriceName0.SelectedIndex = i;
                    if (_cmbMultiPriceName0.SelectedIndex != -1)
                    {
                        _selectedValue = _cmbMultiPriceName0.SelectedValue.ToString();
                    }
                }

                // Label 생성
                Label label = new Label
                {
                    Content = ":" // 라벨 텍스트 설정
                };
                dockPanel.Children.Add(label);

                // ComboBoxes 생성
                MjComboBox _cmbMultiPriceName1 = new MjComboBox()
                {
                    Name = _cmbMultiPriceName + i.ToString(), // ComboBox 이름 설정
                    Tag = new ComboBoxTag(_cmbMultiPriceName + i.ToString(), "temp"), // ComboBox 고유 식별자 설정
                    Height = 24,
                    MinWidth = 150
                };
                dockPanel.Children.Add(_cmbMultiPriceName1);

                // "*" sits at index 0 and Excel columns start at index 1, so combo index j equals
                // grid column j. The same column-index rule is relied on when a selected index is
                // used to read grid cells.
                _cmbMultiPriceName1.Items.Add("*");
                _excelColValue = 0;
                // Grid column 0 is skipped. A header equal to the row's price name is preselected;
                // with no match, index 0 ("*") stays selected.
                for (int j = 1; j < dataGridExcel.Columns.Count; j++)
                {
                    _cmbMultiPriceName1.Items.Add(dataGridExcel.Columns[j].HeaderCaption.ToString());
                    if (_selectedValue.Equals(dataGridExcel.Columns[j].HeaderCaption.ToString()))
                    {
                        _excelColValue = j;
                    }
                }
                _cmbMultiPriceName1.SelectedIndex = _excelColValue;

                // dockPanel을 가로로 분할한 뒤 각각의 칸에 원하는 객체 넣기
                RowDefinition rowDefinition = new RowDefinition();
                // Each call adds a RowDefinition, and the panel goes into grid row i + 1, leaving
                // row 0 for the fixed header content.
                _gdMulti.RowDefinitions.Add(rowDefinition);

                // DockPanel을 Grid의 원하는 행에 배치
                Grid.SetRow(dockPanel, i + 1);
                _gdMulti.Children.Add(dockPanel);
            }
        }

        /// <summary>
        /// 콤보박스 리셋
        /// </summary>
        private void RemoveExistingComboBoxes(BizMode _bizmode = BizMode.SALE)
        {
            // Matching elements are collected first and removed afterwards, because removing them
            // inside the foreach would change the Children collection while it is being
            // enumerated.
            List<UIElement> elementsToRemove = new List<UIElement>();
            Grid _gdMulti = gdMulti;
            if (_bizmode == BizMode.SALE)
            {
                _gdMulti = gdMulti;
            }
            else
            {
                _gdMulti = gdMulti_BUY;
            }
            // Iterate through the children to find and remove ComboBoxes
            for (int i = 1; i < _gdMulti.RowDefinitions.Count; i++)
            {
                // Find elements at the specified row
                foreach (UIElement element in _gdMulti.Children)
                {
                    // Each row from 1 to the last RowDefinition is checked against every child;
                    // elements in row 0 are never removed.
                    if (Grid.GetRow(element) == i)
                    {
                        elementsToRemove.Add(element);
                    }
                }
            }

            // Remove identified elements
            foreach (UIElement element in elementsToRemove)
            {
                _gdMulti.Children.Remove(element);
            }
        }

        // 현재고관리 콤보박스 선택값 변경 이벤트
        private void cmbStock_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means the combo had no earlier selection, such as the first
            // selection when the form loads; that case leaves cmbStockPrice as it is.
            if (e.RemovedItems.Count == 0) // 한번도 선택되어있지 않은 경우
                return;

            // Index 0 disables the stock-price combo and any later index enables it.
            if (cmbStock.SelectedIndex > 0)
                cmbStockPrice.IsEnabled = true;
            else
                cmbStockPrice.IsEnabled = false;
        }

        /// <summary>
        /// 상품분류등록 버튼 클릭 - 상품분류 수정창 열기
        /// </summary>
        private void btnProdType_Click(object sender, RoutedEventArgs e)
        {
            // Opened modally, so this handler waits until the window closes.
            ProductTypeManageWindow _window = new ProductTypeManageWindow();
            _window.ShowDialog();
        }

        /// <summary>
        /// 다중단가 추가
        /// </summary>
        private void AddEmptyRow(int iSeq = 0, BizMode _bizmode = BizMode.SALE)
        {
            // The new row comes from m_dbObject_Name for m_dtImport_Name; DbInsert later reads
            // rows from that table by position.
            DataRow _newRow = m_dbObject_Name.GetNewRow(m_dtImport_Name);

            // With iSeq 0 the key columns are left as DBNull. Otherwise biztype follows the mode
            // (1 for SALE, 0 otherwise), and the name is the resource prefix followed by the seq,
            // e.g. seq 3 gives prefix + "3".
            if (iSeq != 0)
            {
                _newRow["biztype"] = _bizmode == BizMode.SALE ? 1 : 0;
                _newRow["seq"] = iSeq;
                _newRow["pricename"] = Properties.Resources.Str00944 + iSeq.ToString();
            }
            else
            {
                _newRow["biztype"] = DBNull.Value;
                _newRow["seq"] = DBNull.Value;
                _newRow["pricename"] = DBNull.Value;
            }

            // viewyn and both user stamps are set whatever iSeq is.
            _newRow["viewyn"] = 1;
            _newRow["data_creator"] = GVar.LoginUser.UserCode;
            _newRow["data_updater"] = GVar.LoginUser.UserCode;
        } // AddEmptyRow()

        /// <summary>
        /// 임포트 한 것을 바로 DB에 저장
        /// </summary>
        private bool DbInsert(int _Row)
        {
            // Stamps the current user again before the insert, then passes InsertRow's result
            // straight back as the return value.
            m_dtImport_Name.Rows[_Row]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtImport_Name.Rows[_Row]["data_updater"] = GVar.LoginUser.UserCode;

            if (m_dbObject_Name.InsertRow(m_dtImport_Name.Rows[_Row]) == false)
                return false;
            
            return true;
        }

        /// <summary>
        /// p_deli_type Help 버튼 클릭
        /// </summary>
        private void btnP_deli_type_Click(object sender, RoutedEventArgs e)
        {
            // The help text lists code 7 and code 10 only for the database users checked here, the
            // same users that IsValidShopDeliTypeYn accepts for those codes given by name.
            string addExtraString = string.Empty;
            string addExtraString_10 = string.Empty;
            if (GVar.Db.DbUser == "dallerex" || GVar.Db.DbUser == "drarenex")
            {
                addExtraString = "\n[ 7 ] 수량설정초과 부과";
            }

            if(GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser == "calderel")
            {
                addExtraString_10 = "\n[ 10 ] 용달&amp;방문만 가능(택배불가)";
            }

            // The dialog lists codes 0 to 6 and 9, with 7 and 10 inserted only when the checks
            // above filled in the extra lines.
            MjLib.MsgBox.ShowInformation("배송비 유형 입력 방법\n\n"
                + "[ 0 ] 쇼핑몰기본설정\n"
                + "[ 1 ] 무료배송\n"
                + "[ 2 ] 조건부 무료배송\n"
                + "[ 3 ] 유료배송\n"
                + "[ 4 ] 수량당 부과\n"
                + "[ 5 ] 수량초과 부과\n"
                + "[ 6 ] 배송비후불(착불)" + addExtraString
                + "\n[ 9 ] 배송불가(방문수령만)" + addExtraString_10
                + "\n\n괄호안의 숫자에 해당하는 코드 또는 한글로 배송비 유형을 정확하게 입력해주십시오."
                , GMod.GetApplicationProductName());
        }
        // end of btnP_deli_type_Click

        /// <summary>
        /// 쇼핑몰전송가능여부 검사
        /// 0,1,2,3,4,5,6,7,9,10
        /// </summary>
        private bool IsValidShopDeliTypeYn()
        {
            bool _bResult = true;

            // Grid rows run from m_fromIndex - 1 up to m_toIndex - 1, while importDataIndex counts
            // the matching rows of m_dtImport from 0. Both indexes rely on m_dtImport holding the
            // selected range in the same order.
            for (int rowIndex = m_fromIndex - 1, importDataIndex = 0; rowIndex < m_toIndex; rowIndex++, importDataIndex++)
            {
                bool _bImportOk = true;

                // The combo's selected index is used as the grid column index, matching the
                // "*"-first item layout of the column combos.
                string _strValue = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbP_deli_type.SelectedIndex]).ToString();

                Int32 _iValue;
                // A numeric cell is range-checked below; any other text is matched against the
                // Korean type names after all spaces are removed, so "무료 배송" is matched like
                // "무료배송".
                if (Int32.TryParse(_strValue, out _iValue) == false)
                {
                    switch (_strValue.Replace(" ", ""))
                    {
                        case "쇼핑몰기본설정": _iValue = 0; break;
                        case "무료배송": _iValue = 1; break;
                        case "조건부무료배송": _iValue = 2; break;
                        case "유료배송": _iValue = 3; break;
                        case "수량당부과": _iValue = 4; break;
                        case "수량초과부과": _iValue = 5; break;
                        case "배송비후불(착불)": _iValue = 6; break;
                        // Code 7 by name is accepted only for the dallerex and drarenex database
                        // users, the same users for whom the help text lists it.
                        case "수량설정초과부과":
                            if (GVar.Db.DbUser == "dallerex" || GVar.Db.DbUser == "drarenex")
                            {
                                _iValue = 7; break;
                            }
                            else
                            {
                                _bImportOk = false; break;
                            }
                        // Code 10 by name is accepted only for the calderel and drarenex database
                        // users. The label is matched with a literal "&amp;", the same text the
                        // help dialog shows.
                        case "용달&amp;방문만가능(택배불가)":
                            if (GVar.Db.DbUser == "calderel" || GVar.Db.DbUser == "drarenex")
                            {
                                _iValue = 10; break;
                            }
                            else
                            {
                                _bImportOk = false; break;
                            }
                        case "배송불가(방문수령만)": _iValue = 9; break;

                        // For an empty cell, a hidden-flag column is consulted when one is
                        // selected: a "1" there maps to code 0, and anything else is an error.
                        // With no hidden column selected, _iValue keeps the 0 that the failed
                        // TryParse set, so the row is stored as code 0.
                        case "":
                            {
                                if (cmbShopHidden.SelectedIndex > 0)
                                {
                                    if (dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbShopHidden.SelectedIndex]).ToString() == "1")
                                        _iValue = 0; // 숨김체크 되어있지만 적용시 0으로
                                    else
                                        _bImportOk = false;
                                }
                                break;
                            }
                        // Unknown text fails the row.
                        default: _bImportOk = false; break;
                    }
                }
                else
                {
                    // Accepted numbers are 0 to 10 except 8. For example, "8" and "11" fail, and
                    // "10" passes here even for users whose help text does not list it.
                    if (_iValue < 0 || _iValue > 10 || _iValue == 8)
                        _bImportOk = false;
                }
                // A failing row is logged against the delivery-type combo and the scan goes on, so
                // every row in the range is checked and the method returns false if any one
                // failed.
                if (_bImportOk == false)
                {
                    _bResult = false;
                    AddLog(ImportErrorType.DATA, rowIndex, cmbP_deli_type, "");
                }
                else
                {
                    // Only rows that pass are converted in m_dtImport; failed rows keep their
                    // previous value.
                    m_dtImport.Rows[importDataIndex]["p_deli_type"] = _iValue;
                }
            }
            return _bResult;
        }

        /// <summary>
        /// 쿼리 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSqlValue(string _value)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(_value))
                return _value;
            // Backslashes and single quotes are doubled for use inside '...' literals. Example:
            // a'b\c becomes a''b\\c.
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 오픈마켓 업로드
        /// </summary>
        private bool DbSaveOpenMarket(DataRow _nRow, int _rowIndex)
        {
            bool _bResult = true;
            string _strQuery = string.Empty;

            DataTable _dt = null;

            // Holds one (market key, store code) pair for each market whose product-code column is
            // filled in this row and whose store combo has a selection. Only keys 1, 3 and 6 are
            // added, so the default case of the switches below is never reached.
            List<KeyValuePair<int, int>> _omKeyCodePairs = new List<KeyValuePair<int, int>>();

            string _omPcode = string.Empty;
            string _omOpcode = string.Empty;
            //네이버 스마트스토어 
            if (!string.IsNullOrEmpty(_nRow["naver_om_pcode"].ToString()) && cmbNaverStore.SelectedValue != null 
                 )
            {
                _omKeyCodePairs.Add(new KeyValuePair<int, int>(1, GMod.ConvertToInt(cmbNaverStore.SelectedValue)));
            }
            //G마켓/옥션(11번가) 
            if (!string.IsNullOrEmpty(_nRow["11st_om_pcode"].ToString()) && cmb11stStore.SelectedValue != null 
                )
            {
                _omKeyCodePairs.Add(new KeyValuePair<int, int>(3, GMod.ConvertToInt(cmb11stStore.SelectedValue)));
            }
            //쿠팡
            if (!string.IsNullOrEmpty(_nRow["coupang_om_pcode"].ToString()) && cmbCoupangStore.SelectedValue != null 
                )
            {
                _omKeyCodePairs.Add(new KeyValuePair<int, int>(6, GMod.ConvertToInt(cmbCoupangStore.SelectedValue)));
            }

            // Fetches stored links whose product and option codes match any of this row's filled
            // codes. With no codes filled, no condition is added, and the method returns after the
            // pair check below.
            _strQuery = " SELECT om_key, key_code, pcode, om_pcode, om_opcode, data_creator, data_updater FROM om_prod_link ";
            _strQuery += " WHERE 1=1 ";

            string _strCondition = string.Empty;

            if (!string.IsNullOrEmpty(_nRow["naver_om_pcode"].ToString()))
            {
                _strCondition += string.Format("( om_pcode = '{0}' and om_opcode = '{1}' )", EscapeSqlValue(_nRow["naver_om_pcode"].ToString()), EscapeSqlValue(_nRow["naver_om_opcode"].ToString()));
            }

            if (!string.IsNullOrEmpty(_nRow["11st_om_pcode"].ToString()))
            {
                if (!string.IsNullOrEmpty(_strCondition))
                {
                    _strCondition += " OR ";
                }
                _strCondition += string.Format("( om_pcode = '{0}' and om_opcode = '{1}' )", EscapeSqlValue(_nRow["11st_om_pcode"].ToString()), EscapeSqlValue(_nRow["11st_om_opcode"].ToString()));
            }

            if (!string.IsNullOrEmpty(_nRow["coupang_om_pcode"].ToString()))
            {
                if (!string.IsNullOrEmpty(_strCondition))
                {
                    _strCondition += " OR ";
                }
                _strCondition += string.Format("( om_pcode = '{0}' and om_opcode = '{1}' )", EscapeSqlValue(_nRow["coupang_om_pcode"].ToString()), EscapeSqlValue(_nRow["coupang_om_opcode"].ToString()));
            }

            if (!string.IsNullOrEmpty(_strCondition))
            {
                _strCondition = " AND (" + _strCondition + ") ";
            }

            _strQuery += _strCondition;

            _strQuery += " ORDER BY om_key, key_code ";
            _dt = GVar.Db.GetDataTable(_strQuery);
            // A null result from the query ends the method with true, and so does an empty pair
            // list.
            if (_dt == null) return _bResult;

            if (_omKeyCodePairs.Count == 0)
            {
                return _bResult;
            }

            if(_dt.Rows.Count > 0)
            {
                // Holds "omKey_keyCode" strings, e.g. "3_12", for each pair already settled, so
                // that later stored rows do not insert or overwrite that pair again.
                HashSet<string> uniqueMap = new HashSet<string>();       // om_key, key_code 원장 저장 중복 방지

                for (int i = 0; i < _dt.Rows.Count; i++)     
                {
                    DataRow _hRow = _dt.Rows[i];                        // 저장된 연동 정보
                    _omPcode = string.Empty;
                    _omOpcode = string.Empty;

                    // Every pair is tested against every stored row; the switch only picks which
                    // import columns hold the codes for that market.
                    for (int j = 0; j < _omKeyCodePairs.Count; j++)
                    {
                        int omKey = _omKeyCodePairs[j].Key;             // 오픈마켓 구분
                        int keyCode = _omKeyCodePairs[j].Value;         // 스토어 코드
                        switch (omKey)
                        {
                            case 1:
                                // 네이버
                                _omPcode = "naver_om_pcode";
                                _omOpcode = "naver_om_opcode";
                                break;
                            case 3:
                                // 11번가
                                _omPcode = "11st_om_pcode";
                                _omOpcode = "11st_om_opcode";
                                break;
                            case 6:
                                // 쿠팡
                                _omPcode = "coupang_om_pcode";
                                _omOpcode = "coupang_om_opcode";
                                break;
                            default:
                                break;
                        }
                        // 원장 저장 중복 방지
                        string _uniqueKey = omKey.ToString() + "_" + keyCode.ToString();
                        if (!uniqueMap.Contains(_uniqueKey)) // 중복 제거
                        {
                            // A stored row on the same market and store is either already
                            // identical, in which case it is marked done and left alone, or it
                            // differs and is handled by the overwrite option.
                            if (_hRow["om_key"].ToString() == omKey.ToString()
                                && _hRow["key_code"].ToString() == keyCode.ToString())
                            {
                                if (_hRow["om_pcode"].ToString() == _nRow[_omPcode].ToString()
                                    && _hRow["om_opcode"].ToString() == _nRow[_omOpcode].ToString()
                                    && _hRow["pcode"].ToString() == _nRow["code"].ToString())
                                {
                                    uniqueMap.Add(_uniqueKey);
                                    continue;
                                }
                                else
                                {
                                    // Overwrite index 0 keeps the stored link: the pair is marked
                                    // done and no other pair is checked for this stored row.
                                    if (cmbOpenMarketOverwrite.SelectedIndex == 0)
                                    {
                                        uniqueMap.Add(_uniqueKey);
                                        break;
                                    }
                                    // 기존 연동 정보 덮어쓰기
                                    string _oldPcode = _hRow["pcode"].ToString();
                                    // Overwrite: the stored row is given the new product and
                                    // codes, the old link is deleted by store, old product code
                                    // and the row's now-assigned codes, and the row is inserted
                                    // again. Any failure returns false at once, leaving earlier
                                    // inserts in place.
                                    TableBase.ChangedAssign(_hRow, "om_key", omKey.ToString());
                                    TableBase.ChangedAssign(_hRow, "key_code", keyCode.ToString());
                                    TableBase.ChangedAssign(_hRow, "pcode", _nRow["code"].ToString());
                                    TableBase.ChangedAssign(_hRow, "data_creator", GVar.LoginUser.UserCode);
                                    TableBase.ChangedAssign(_hRow, "data_updater", GVar.LoginUser.UserCode);
                                    TableBase.ChangedAssign(_hRow, "om_pcode", _nRow[_omPcode].ToString());
                                    TableBase.ChangedAssign(_hRow, "om_opcode", _nRow[_omOpcode].ToString());

                                    if (!m_dbObject_OmProd.ProdLinkcDel(GVar.Db, keyCode, _oldPcode, _hRow["om_pcode"].ToString(), _hRow["om_opcode"].ToString()))
                                    {
                                        return false;
                                    }

                                    if (!m_dbObject_OmProd.InsertRow(_hRow))
                                    {
                                        return false;
                                    }

                                    uniqueMap.Add(_uniqueKey);

                                    break;
                                }
                            }

                            // Inserts a new link only when no row links these codes on this market yet; codes
                            // linked to another product are left to that stored row's own pass, which applies
                            // the overwrite option. This runs for each stored row that did not break out above, and
                            // writes through a new row so the stored row keeps its codes for its own pairs.
                            string wCondition = string.Format(" om_key = {0} AND key_code = {1} AND om_pcode = '{3}' AND om_opcode = '{4}'", omKey, keyCode, EscapeSqlValue(_nRow["code"].ToString()), EscapeSqlValue(_nRow[_omPcode].ToString()), EscapeSqlValue(_nRow[_omOpcode].ToString()));
                            // Also reached after the identical-row check when the stored row
                            // belongs to a different market or store.
                            if (GVar.Db.GetRowCount("om_prod_link", wCondition) == 0)
                            {
                                if (uniqueMap.Contains(_uniqueKey)) // 중복 제거
                                {
                                    continue;
                                }
                                DataRow _iRow = _dt.NewRow();
                                TableBase.ChangedAssign(_iRow, "om_key", omKey.ToString());
                                TableBase.ChangedAssign(_iRow, "key_code", keyCode.ToString());
                                TableBase.ChangedAssign(_iRow, "pcode", _nRow["code"].ToString());
                                TableBase.ChangedAssign(_iRow, "data_creator", GVar.LoginUser.UserCode);
                                TableBase.ChangedAssign(_iRow, "data_updater", GVar.LoginUser.UserCode);

                                TableBase.ChangedAssign(_iRow, "om_pcode", _nRow[_omPcode].ToString());
                                TableBase.ChangedAssign(_iRow, "om_opcode", _nRow[_omOpcode].ToString());

                                if (!m_dbObject_OmProd.InsertRow(_iRow))
                                {
                                    return false;
                                }
                                uniqueMap.Add(_uniqueKey);
                            }
                        }
                    }
                }
            }
            else
            {
                // No stored row matched, so a single new row is reused: for each pair it is
                // refilled with that market's codes and inserted. Example: pairs (1, s1) and (6,
                // s2) give two inserts, the first with the first market's codes and the second
                // with the other's.
                m_dbObject_OmProd.GetNewRow(_dt);
                DataRow _hRow = _dt.Rows[0];

                // 각 omKey 와 keyCode에 대해 productLink 테이블에 동일한 상품명으로 값을 추가
                for (int i = 0; i < _omKeyCodePairs.Count; i++)
                {
                    _omPcode = string.Empty;
                    _omOpcode = string.Empty;

                    int omKey = _omKeyCodePairs[i].Key;         // 오픈마켓 구분
                    switch (omKey)
                    {
                        case 1:
                            // 네이버
                            _omPcode = "naver_om_pcode";
                            _omOpcode = "naver_om_opcode";
                            break;
                        case 3:
                            // 11번가
                            _omPcode = "11st_om_pcode";
                            _omOpcode = "11st_om_opcode";
                            break;
                        case 6:
                            // 쿠팡
                            _omPcode = "coupang_om_pcode";
                            _omOpcode = "coupang_om_opcode";
                            break;
                        default:
                            break;
                    }

                    TableBase.ChangedAssign(_hRow, "om_key", _omKeyCodePairs[i].Key.ToString());       // omKey
                    TableBase.ChangedAssign(_hRow, "key_code", _omKeyCodePairs[i].Value.ToString());    // keyCode

                    TableBase.ChangedAssign(_hRow, "pcode", _nRow["code"].ToString());
                    TableBase.ChangedAssign(_hRow, "data_creator", GVar.LoginUser.UserCode);
                    TableBase.ChangedAssign(_hRow, "data_updater", GVar.LoginUser.UserCode);

                    TableBase.ChangedAssign(_hRow, "om_pcode", _nRow[_omPcode].ToString());
                    TableBase.ChangedAssign(_hRow, "om_opcode", _nRow[_omOpcode].ToString());

                    // The first failed insert returns false; pairs after it are not inserted.
                    if (!m_dbObject_OmProd.InsertRow(_hRow))
                    {
                        return false;
                    }
                }
            }
  
            return _bResult;
        }
        // end of DbSaveOpenMarket

        private bool IsValidOpenMarket()
        {
            bool _bResult = true;
            // The combos are read in pairs: the even index is the product-code combo and the next
            // one is its option-code combo, so the array length must be even.
            for (int i = 0; i < mjCombosArray.Length; i = i + 2)
            {
                // Pairs with both combos at index 0 are skipped as unused.
                if (mjCombosArray[i].SelectedIndex != 0 || mjCombosArray[i + 1].SelectedIndex != 0)
                {
                    // An option code without a product code is logged and ends validation at once
                    // with false, leaving the remaining pairs unchecked.
                    if(mjCombosArray[i].SelectedIndex == 0 && mjCombosArray[i + 1].SelectedIndex > 0)
                    {
                        AddLog("[오픈마켓] 선택한 사이트의 옵션코드는 상품코드 값이 선택되어야 적용 가능합니다. 상품코드를 먼저 선택해주세요.");
                        return false;
                    }
                    
                    // Mapping checks run on the product-code combo only. A failure sets the result
                    // to false, but the loop goes on so that later pairs are still checked.
                    if (CheckOpenMarketMapping(mjCombosArray[i]) == false)
                    {
                        _bResult = false;
                    }
                }
            }         
            return _bResult;
        }

    }
}
