/*
 * Checks and maps spreadsheet columns for the product import screen. It checks the open-market
 * product and option codes on each sheet row against the other rows and against the om_prod_sync
 * table, and it loads the store choices for each market type. It also relabels the ten
 * user-defined field combos, then builds and applies automatic column mappings. The mapping combos
 * share one index rule: item 0 means no column, and item k points at sheet header k-1, which is
 * grid column k. BuildAutoMappingRequest gathers the unmapped visible combos as targets, along
 * with sample rows. ApplyColumnMappings writes the results back into those combos and highlights
 * them, and AutoMappedComboBox_SelectionChanged removes the highlight once the user changes a
 * combo.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// 상품 등록하기
    /// </summary>
    public partial class ProductImportUC : MdiChildCommon
    {
        #region 사용자 정의 함수
        /// <summary>
        /// 오픈마켓 연동 전용코드 체크
        /// </summary>
        /// <param name="_cmb"></param>
        /// <returns></returns>
        private bool CheckOpenMarketMapping(MjComboBox _cmb)
        {
            // These values are set only inside the per-row switch below, so they carry over from
            // row to row; if the tag field matches none of the three cases, nStoreCode stays 0 and
            // no row is checked.
            string sOmPcode = string.Empty;
            string sOmOpcode = string.Empty;
            int nOmType = 0;
            int nStoreCode = 0;

            string sFieldNm = string.Empty;
            string sSelectVal = string.Empty;
            string sMsg = string.Empty;
            string sQuery = string.Empty;
            string sWhere = string.Empty;
            string sNorm = string.Empty;
            string sNormVal = string.Empty;
            string sMapChkStr = string.Empty;

            // Keys seen so far in this run, used to detect two sheet rows that map the same
            // market, store, product code and option code.
            List<string> listCheck = new List<string>();

            // m_fromIndex is treated as 1-based, while m_toIndex is an exclusive 0-based bound, so
            // from 1 to 3 checks grid rows 0, 1 and 2.
            int nStart = m_fromIndex - 1;
            sMsg = "전용코드점검중..";

            ProgressDialog dlg = new ProgressDialog();
            // The lookup field depends only on the compare mode, so it is resolved once before the
            // row loop; only mode 4 sets sNorm, which adds a second condition to each query.
            switch (cmbCompare.SelectedIndex)
            {
                case 0: // 상품코드
                    sFieldNm = ((ComboBoxTag)cmbCode1.Tag).field;
                    break;
                case 1: // PCE 바코드
                    sFieldNm = ((ComboBoxTag)cmbPce_bcode1.Tag).field;
                    break;
                case 2: // 상품코드 2
                    sFieldNm = ((ComboBoxTag)cmbCode2.Tag).field;
                    break;
                case 3: // 상품명
                    sFieldNm = ((ComboBoxTag)cmbName.Tag).field;
                    break;
                case 4: // 상품명 + 규격
                    sFieldNm = ((ComboBoxTag)cmbName.Tag).field;
                    sNorm = ((ComboBoxTag)cmbNorm.Tag).field;
                    break;
            }

            // The dialog's maximum is m_toIndex rather than the number of rows checked, so a range
            // that starts above 1 does not fill the bar.
            dlg.Show(Owner, sMsg, m_toIndex);
            for (int row = nStart; row < m_toIndex; row++)
            {
                // The cell is read from the grid column whose position equals the combo's
                // SelectedIndex, following the item-k-to-column-k rule.
                switch (cmbCompare.SelectedIndex)
                {
                    case 0: // 상품코드
                        sSelectVal = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmbCode1.SelectedIndex]).ToString();
                        break;
                    case 1: // PCE 바코드
                        sSelectVal = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmbPce_bcode1.SelectedIndex]).ToString();
                        break;
                    case 2: // 상품코드 2
                        sSelectVal = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmbCode2.SelectedIndex]).ToString();
                        break;
                    case 3: // 상품명
                        sSelectVal = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmbName.SelectedIndex]).ToString();
                        break;
                    case 4: // 상품명 + 규격
                        sSelectVal = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmbName.SelectedIndex]).ToString();
                        sNormVal = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmbNorm.SelectedIndex]).ToString();
                        break;
                }

                // Cell values are escaped with AddSlashes so a value like O'Neil stays inside the
                // SQL string literal. The field names come from combo box tags, not from the
                // sheet.
                sQuery = string.Format("SELECT code FROM product_m AS c WHERE {0} = '{1}'", sFieldNm, GVar.Db.AddSlashes(sSelectVal));
                if (!string.IsNullOrEmpty(sNorm))
                {
                    sQuery += string.Format(" AND {0} = '{1}'", sNorm, GVar.Db.AddSlashes(sNormVal));
                }

                // nPcode is the code of the existing product that matches this row by the chosen
                // compare field; it is used below to exclude that product's own sync rows.
                int nPcode = Convert.ToInt32(GVar.Db.ExecuteScalarObject(sQuery));
                // The combo passed in decides which market is checked; types 1, 3 and 6 match the
                // omType values used in InitOpenmarketStoreInfo.
                switch (((ComboBoxTag)_cmb.Tag).field.ToString())
                {
                    case "naver_om_pcode": // NAVER
                        sOmPcode = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmbNaverPcode.SelectedIndex]).ToString();
                        sOmOpcode = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmbNaverOPcode.SelectedIndex]).ToString();
                        nOmType = 1;
                        nStoreCode = GMod.ConvertToInt(cmbNaverStore.SelectedValue);
                        break;
                    case "11st_om_pcode": // 11ST
                        sOmPcode = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmb11stPcode.SelectedIndex]).ToString();
                        sOmOpcode = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmb11stOPcode.SelectedIndex]).ToString();
                        nOmType = 3;
                        nStoreCode = GMod.ConvertToInt(cmb11stStore.SelectedValue);
                        break;
                    case "coupang_om_pcode": // 쿠팡
                        sOmPcode = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmbCoupangPcode.SelectedIndex]).ToString();
                        sOmOpcode = dataGridExcel.GetCellValue(row, dataGridExcel.Columns[cmbCoupangOPcode.SelectedIndex]).ToString();
                        nOmType = 6;
                        nStoreCode = GMod.ConvertToInt(cmbCoupangStore.SelectedValue);
                        break;
                }

                // Only a nonzero store code triggers the checks; otherwise the row passes without
                // a check and the progress bar does not advance.
                if (nStoreCode != 0)
                {
                    if (!string.IsNullOrEmpty(sOmPcode))
                    {
                        // With market type 1, store 5, product code A100 and option B2, the key is
                        // "1_5_A100_B2"; the first later row with the same key stops the check.
                        sMapChkStr = nOmType.ToString() + "_" + nStoreCode.ToString() + "_" + sOmPcode + "_" + sOmOpcode;
                        if (!listCheck.Contains(sMapChkStr))
                        {
                            listCheck.Add(sMapChkStr);
                        }
                        else
                        {
                            // The first duplicate ends the whole check; the dialog must be closed
                            // before returning, or it stays open.
                            AddLog(ImportErrorType.DUPLICATION_SL_LINE, row, _cmb);
                            dlg.Close();
                            return false;
                        }
                    }

                    // This counts sync rows that already tie the same product and option codes in
                    // the same store to a different product.
                    sWhere = string.Format("om_pcode = '{0}' AND om_opcode = '{1}' AND om_key = {2} AND pcode <> {3}", GVar.Db.AddSlashes(sOmPcode), GVar.Db.AddSlashes(sOmOpcode), nStoreCode, nPcode);
                    if (GVar.Db.GetRowCount("om_prod_sync", sWhere, false) > 0)
                    {
                        AddLog(ImportErrorType.DUPLICATION_OPENMARKET_MAPPING, row, _cmb);
                        dlg.Close();
                        return false;
                    }

                    dlg.Increase();
                }
            }

            dlg.Close();
            return true;
        }

        /// <summary>
        /// 등록장소 조회
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLoadPlace_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str14175);
        }

        /// <summary>
        /// 빈 데이터 칼럼 지정 안 함
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkNotBindingEmptyDataColumn_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("상품엑셀가져오기_빈데이터칼럼_바인딩안함", chkNotBindingEmptyDataColumn.IsChecked.ToString());
        }

        /// <summary>
        /// 빈 데이터 칼럼 지정 안 함 도움말
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelpNotBindingEmptyDataColumn_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str14200);
        }

        /// <summary>
        /// 외부몰 연동 대상 조회
        /// </summary>
        /// <returns></returns>
        private bool InitOpenmarketStoreInfo()
        {
            // omType, cmbStore and dp are parallel arrays, so index i refers to the same market in
            // all three.
            int[] omType = new int[] { 1, 3, 6 }; // 네이버, 11번가, 쿠팡
            string sQuery = string.Empty;
            DataTable dt = null;
            MjComboBox[] cmbStore = new MjComboBox[] { cmbNaverStore, cmb11stStore, cmbCoupangStore };
            DockPanel[] dp = new DockPanel[] { dpNaverStore, dp11stStore, dpCoupangStore };
            Dictionary<int, List<StoreItem>> dicStore = new Dictionary<int, List<StoreItem>>();

            try
            {
                for (int i = 0; i < omType.Length; i++)
                {
                    sQuery = " SELECT code, store_name";
                    sQuery += " FROM om_sitekey";
                    sQuery += " WHERE omcode = " + omType[i].ToString();
                    // Each market type's stores come from om_sitekey rows with that omcode; each
                    // code becomes a combo value and each store_name becomes its display text.
                    dt = GVar.Db.GetDataTable(sQuery, true, false);

                    if (dt.Rows.Count > 0)
                    {
                        List<StoreItem> seForJoin = new List<StoreItem>();
                        foreach (DataRow r in dt.Rows)
                        {
                            seForJoin.Add(new StoreItem()
                            {
                                key_code = GMod.ConvertToInt(r["code"].ToString()),
                                // 네이버 상점 명칭이 null로 넘어와서 추가해 놓음.
                                store_name = r["store_name"].ToString()
                            });
                        }

                        dicStore[omType[i]] = seForJoin;
                        cmbStore[i].ItemsSource = seForJoin;
                        cmbStore[i].DisplayMemberPath = "store_name";
                        cmbStore[i].SelectedValuePath = "key_code";
                        // The first store is preselected, so CheckOpenMarketMapping gets a nonzero
                        // store code whenever the store list is not empty.
                        cmbStore[i].SelectedIndex = 0;


                        // 외부몰 중복 연동 상품 옵션 활성/비활성
                        if (OmSiteKeyTable.SiteDualChk(omType[i], GVar.LoginUser.OfficeCode))
                        {
                            dp[i].Visibility = Visibility.Visible;
                        }
                        else
                        {
                            dp[i].Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        // A market with no stores hides its store panel and disables its product
                        // and option code pickers.
                        dp[i].Visibility = Visibility.Collapsed;
                        switch (omType[i])
                        {
                            case 1:
                                dpNaverPcode.IsEnabled = false;
                                dpNaverOPcode.IsEnabled = false;
                                break;
                            case 3:
                                dp11stPcode.IsEnabled = false;
                                dp11stOPcode.IsEnabled = false;
                                break;
                            case 6:
                                dpCoupangPcode.IsEnabled = false;
                                dpCoupangOPcode.IsEnabled = false;
                                break;
                        }
                    }
                }

                // The whole store group box is hidden only when all three store panels are
                // collapsed.
                if (dp.All(panel => panel.Visibility == Visibility.Collapsed))
                {
                    gbStore.Visibility = Visibility.Collapsed;
                }

                // The first option row holds the first two markets and the second row holds the
                // third; a row shrinks to 0 height when its panels are collapsed, otherwise it is
                // 30.
                rdf_Op1.Height = dpNaverStore.Visibility == Visibility.Collapsed && dp11stStore.Visibility == Visibility.Collapsed ? new GridLength(0) : new GridLength(30);
                rdf_Op2.Height = dpCoupangStore.Visibility == Visibility.Collapsed ? new GridLength(0) : new GridLength(30);
            }
            catch (Exception ex)
            {
                // Any failure while loading stores is shown to the user and reported as false
                // rather than being thrown.
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 사용자정의 항목으로 표시 하기 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkUserDefineView_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null) return;

            // The UI is updated first, and then the choice is saved under the same config key as a
            // "True" or "False" string.
            UpdateUserDefine(checkBox.IsChecked == true);
            m_cfgForm.SetValue("상품엑셀가져오기_상품추가항목명칭표기", chkUserDefineView.IsChecked.ToString());
        }

        /// <summary>
        /// 상품 추가항목 명칭 업데이트
        /// </summary>
        /// <param name="isUserDefine"></param>
        /// <param name="_bIsFirstYn">상품 추가항목 칼럼명 변경이 필요한지 확인하기 위한 y/n 플래그 true : 초기 상품 추가항목 설정변경 없이 초기갑셋팅</param>
        private void UpdateUserDefine(bool isUserDefine, bool _bIsFirstYn = false)
        {
            // Sources are cleared before the relabeling so that the old header lists do not stay
            // bound while the tags are replaced.
            if (!_bIsFirstYn)
            {
                // ON/OFF(항목명칭표기) 형태로 변경 시 이전에 설정된 콤보박스 요소 제거.
                foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
                {
                    if (cmb.Name != null && cmb.Name.StartsWith("cmbUserDefine"))
                    {
                        cmb.ItemsSource = null;
                    }
                }
            }

            // Labels and combos are looked up by name for slots 1 to 10; a slot whose label is
            // missing gets no new tag.
            for (int i = 1; i <= 10; i++)
            {
                Label label = this.FindName($"lblUserDefine{i}") as Label;
                MjComboBox comboBox = this.FindName($"cmbUserDefine{i}") as MjComboBox;

                if (label != null)
                {
                    if (isUserDefine)
                    {
                        // A configured name is used only when it is not empty; otherwise the label
                        // falls back to the numbered default.
                        string userDefineName = GVar.ConfigDB.GetValue($"상품추가항목명칭_{i}", "");
                        label.Content = string.IsNullOrEmpty(userDefineName)
                            ? $"{i}번 항목"
                            : userDefineName;
                    }
                    else
                    {
                        label.Content = $"{i}번 항목";
                    }

                    // 콤보박스 태그 갱신
                    if (comboBox != null)
                    {
                        string name = label.Content?.ToString() ?? "";
                        string tagField = $"user_define{i}";
                        // The tag keeps the visible label as its name and maps to the user_define
                        // column of the same number.
                        comboBox.Tag = new ComboBoxTag(name, tagField);
                    }
                }
            }

            // On the first call, only labels and tags are set; combo sources are left as they are.
            if (!_bIsFirstYn)
            {
                List<string> lstHeader = new List<string>();
                // "*" takes slot 0, so combo index k lines up with grid column k, which is why the
                // loop starts at grid column 1.
                lstHeader.Add("*");
                for (int i = 1; i < dataGridExcel.Columns.Count; i++)
                {
                    lstHeader.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
                }

                List<string> allEmptyCols = new List<string>();

                if (chkNotBindingEmptyDataColumn.IsChecked == true)
                {
                    DataTable dt = dataGridExcel.ItemsSource as DataTable;
                    if (dt != null)
                    {
                        // A column counts as empty when every row is null or whitespace; with zero
                        // rows, All returns true, so every column counts as empty.
                        allEmptyCols = dt.Columns
                            .Cast<DataColumn>()
                            .Where(col => dt.AsEnumerable().All(row => row.IsNull(col) || string.IsNullOrWhiteSpace(row[col].ToString())))
                            .Select(x => x.ColumnName)
                            .ToList();
                    }

                    dt = null;
                }

                // ON/OFF(항목명칭표기) 형태로 변경 시 변경된 콤보박스 요소 추가 및 이전에 설정된 값에 따라 콤보박스값 재설정.
                foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
                {
                    if (cmb.Name != null && cmb.Name.StartsWith("cmbUserDefine"))
                    {
                        // Combos whose new label equals either of these two resource strings are
                        // left without a source.
                        if (cmb.Tag != null && ((ComboBoxTag)cmb.Tag).label.ToString() != Properties.Resources.Str02965 && ((ComboBoxTag)cmb.Tag).label.ToString() != Properties.Resources.Str02950)
                        {
                            cmb.ItemsSource = lstHeader;
                            SelectComboBoxItem(cmb, allEmptyCols);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 도움말 버튼 클릭 시 도움말 메시지 박스 표시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUserDefineViewHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("환경설정 > 1-6. 상품설정 > 상품 추가항목 설정에\r\n입력된 값이 있을 경우 \r\n해당 값으로 항목별 표기하는 설정입니다.");
        }

        /// <summary>
        /// 현재 그리드의 엑셀 헤더 목록을 가져온다.
        /// </summary>
        /// <returns></returns>
        private List<string> GetExcelHeaders()
        {
            List<string> headers = new List<string>();
            // Grid column 0 is skipped, so header index j names grid column j+1 and matches combo
            // index j+1.
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                headers.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            return headers;
        }

        /// <summary>
        /// 콤보박스와 상위 컨테이너가 모두 표시되는 경우에만 매핑 대상으로 본다.
        /// </summary>
        /// <param name="_cmb"></param>
        /// <returns></returns>
        private bool IsComboBoxShownByVisibility(MjComboBox _cmb)
        {
            if (_cmb == null) return false;

            // The loop walks up the visual tree and rejects the combo if any element is Hidden or
            // Collapsed. fieldComboBoxes is itself checked before the walk stops there, and a tree
            // that never reaches it still counts as shown.
            DependencyObject current = _cmb;
            while (current != null)
            {
                UIElement element = current as UIElement;
                if (element != null && element.Visibility != Visibility.Visible) return false;
                if (object.ReferenceEquals(current, fieldComboBoxes)) return true;
                current = VisualTreeHelper.GetParent(current);
            }

            return true;
        }

        /// <summary>
        /// 빈 데이터 칼럼은 자동 매칭에서 제외하기 위해 인덱스만 수집합니다.
        /// </summary>
        /// <param name="_headerCount"></param>
        /// <returns></returns>
        private List<int> GetEmptyDataColumnIndexes(int _headerCount)
        {
            List<int> emptyColumns = new List<int>();

            // This returns an empty list when the option is off or the grid has no DataTable, so
            // callers reserve no extra columns.
            if (chkNotBindingEmptyDataColumn.IsChecked != true) return emptyColumns;

            DataTable dt = dataGridExcel.ItemsSource as DataTable;
            if (dt == null) return emptyColumns;

            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Positions are counted in the DataTable's own column order and only those below
                // _headerCount are kept; a table with no rows marks every column empty.
                if (i >= _headerCount) break;

                DataColumn col = dt.Columns[i];
                bool isEmptyColumn = dt.AsEnumerable().All(row => row.IsNull(col) || string.IsNullOrWhiteSpace(row[col].ToString()));
                if (isEmptyColumn)
                {
                    emptyColumns.Add(i);
                }
            }

            return emptyColumns;
        }

        /// <summary>
        /// 자동 매핑 요청 DTO를 생성한다.
        /// </summary>
        /// <returns></returns>
        private CallaVel.BaseClasses.ColumnMappingRequest BuildAutoMappingRequest()
        {
            // Each early return logs its reason and yields null, so callers must check for null
            // before sending.
            if (dataGridExcel.ItemsSource == null || dataGridExcel.VisibleRowCount < 1)
            {
                AddLog(Properties.Resources.Str14315);
                return null;
            }

            List<string> lstHeader = GetExcelHeaders();
            if (lstHeader.Count < 1)
            {
                AddLog(Properties.Resources.Str14316);
                return null;
            }

            List<int> listTakenColumns = new List<int>();
            List<CallaVel.BaseClasses.ColumnMappingTarget> targets = new List<CallaVel.BaseClasses.ColumnMappingTarget>();
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                ComboBoxTag tag = cmb.Tag as ComboBoxTag;
                if (tag == null) continue;

                // A combo with a choice reserves its column, stored 0-based, so the mapper won't
                // reuse it. Out-of-range choices are ignored, and a chosen combo never becomes a
                // target.
                if (cmb.SelectedIndex > 0)
                {
                    int selectedColumn = cmb.SelectedIndex - 1;
                    if (selectedColumn < lstHeader.Count && !listTakenColumns.Contains(selectedColumn))
                    {
                        listTakenColumns.Add(selectedColumn);
                    }

                    continue;
                }

                // Unset combos are skipped when their label equals either excluded resource
                // string, when their field is "temp", or when they are not shown.
                if (tag.label == Properties.Resources.Str02965 || tag.label == Properties.Resources.Str02950) continue;
                if (tag.field == "temp") continue;
                if (!IsComboBoxShownByVisibility(cmb)) continue;

                targets.Add(new CallaVel.BaseClasses.ColumnMappingTarget()
                {
                    field = tag.field,
                    label = tag.label
                });
            }

            if (targets.Count < 1)
            {
                AddLog(Properties.Resources.Str14317);
                return null;
            }

            // Empty columns are reserved as well, so the mapper does not assign fields to columns
            // with no data.
            foreach (int emptyColumn in GetEmptyDataColumnIndexes(lstHeader.Count))
            {
                if (!listTakenColumns.Contains(emptyColumn))
                {
                    listTakenColumns.Add(emptyColumn);
                }
            }
            listTakenColumns.Sort();

            // txtFrom is 1-based and clamped to at least 1; with txtFrom 3 and 10 visible rows,
            // the sample uses rows 2 to 6, at most five rows.
            int nFrom = (int)txtFrom.Value;
            if (nFrom < 1) nFrom = 1;

            List<List<string>> rows = new List<List<string>>();
            for (int rowIndex = nFrom - 1; rowIndex < dataGridExcel.VisibleRowCount && rows.Count < 5; rowIndex++)
            {
                List<string> row = new List<string>();
                for (int headerIndex = 1; headerIndex < dataGridExcel.Columns.Count; headerIndex++)
                {
                    // Each sample row lines up with the headers by starting at grid column 1; null
                    // cells become empty strings.
                    object value = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[headerIndex]);
                    row.Add(value == null ? string.Empty : value.ToString());
                }
                rows.Add(row);
            }

            return new CallaVel.BaseClasses.ColumnMappingRequest()
            {
                headers = lstHeader,
                rows = rows,
                taken_columns = listTakenColumns,
                targets = targets,
                hints = J3Main.BaseClasses.ModColumnMappingCache.BuildHints(m_cfgForm, lstHeader)
            };
        }

        /// <summary>
        /// 자동 매핑 강조색을 고정 Brush로 만든다.
        /// </summary>
        /// <param name="_color"></param>
        /// <returns></returns>
        private static Brush CreateFrozenBrush(Color _color)
        {
            SolidColorBrush brush = new SolidColorBrush(_color);
            // Freezing makes the brush read-only and usable from any thread, which allows one
            // brush to be shared by many combos.
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// 자동 매핑으로 바뀌었던 콤보박스가 사용자 변경되면 강조색을 제거한다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoMappedComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MjComboBox cmb = sender as MjComboBox;
            if (cmb == null) return;

            // Clearing the local values, rather than setting defaults, lets the style's own values
            // take effect again.
            cmb.ClearValue(Control.BackgroundProperty);
            cmb.ClearValue(Control.ForegroundProperty);
            cmb.ClearValue(Control.FontWeightProperty);
            cmb.ClearValue(ToolTipProperty);
            // The handler unsubscribes itself, so it runs once per automatic assignment.
            cmb.SelectionChanged -= AutoMappedComboBox_SelectionChanged;
        }

        /// <summary>
        /// 서버 결과 또는 캐시 결과를 실제 상품 콤보박스에 반영한다.
        /// </summary>
        /// <param name="_mappings"></param>
        /// <param name="_isRestore"></param>
        private void ApplyColumnMappings(List<CallaVel.BaseClasses.ColumnMappingItem> _mappings, bool _isRestore = false)
        {
            if (_mappings == null || _mappings.Count < 1)
            {
                AddLog(Properties.Resources.Str14318);
                return;
            }

            // POPUP에 보이는 콤보박스만 대상으로 삼는다.
            // 상점/외부몰 옵션처럼 숨김 상태인 콤보박스는 자동매핑 대상에서 제외한다.
            List<MjComboBox> eligibleComboBoxes = new List<MjComboBox>();
            List<int> listTakenColumns = new List<int>();
            // The eligibility rules match BuildAutoMappingRequest, so results only fill combos
            // that would have been sent as targets; columns already chosen by hand are reserved
            // here too.
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                ComboBoxTag tag = cmb.Tag as ComboBoxTag;
                if (tag == null) continue;

                if (cmb.SelectedIndex > 0)
                {
                    int selectedColumn = cmb.SelectedIndex - 1;
                    if (!listTakenColumns.Contains(selectedColumn))
                    {
                        listTakenColumns.Add(selectedColumn);
                    }

                    continue;
                }

                if (tag.label == Properties.Resources.Str02965 || tag.label == Properties.Resources.Str02950) continue;
                if (tag.field == "temp") continue;
                if (!IsComboBoxShownByVisibility(cmb)) continue;

                eligibleComboBoxes.Add(cmb);
            }

            int nApplied = 0;
            int nSkipped = 0;
            foreach (CallaVel.BaseClasses.ColumnMappingItem item in _mappings)
            {
                // Items with no field, or with no matching eligible combo, are dropped without
                // counting as skipped.
                if (item == null || string.IsNullOrEmpty(item.field)) continue;

                MjComboBox targetComboBox = null;
                // When several eligible combos share a field, the first one found takes the item.
                foreach (MjComboBox cmb in eligibleComboBoxes)
                {
                    ComboBoxTag tag = cmb.Tag as ComboBoxTag;
                    if (tag != null && tag.field == item.field)
                    {
                        targetComboBox = cmb;
                        break;
                    }
                }

                if (targetComboBox == null) continue;
                ComboBoxTag targetTag = targetComboBox.Tag as ComboBoxTag;

                // Each of the four rejections below adds to nSkipped and writes a log line that
                // names the combo's label.
                if (item.confidence < MAPPING_CONFIDENCE_THRESHOLD)
                {
                    nSkipped++;
                    AddLog(string.Format(Properties.Resources.Str14319, targetTag.label, item.confidence.ToString("0.00")));
                    continue;
                }

                // A 0-based column 4 becomes index 5, which is accepted only if the combo has at
                // least 6 items.
                int nSelectedIndex = item.column + 1;
                if (nSelectedIndex < 1 || nSelectedIndex >= targetComboBox.Items.Count)
                {
                    nSkipped++;
                    AddLog(string.Format(Properties.Resources.Str14320, targetTag.label));
                    continue;
                }

                // This also rejects a second item for the same field, because the first item has
                // already set that combo's index.
                if (targetComboBox.SelectedIndex > 0)
                {
                    nSkipped++;
                    AddLog(string.Format(Properties.Resources.Str14321, targetTag.label));
                    continue;
                }

                if (listTakenColumns.Contains(item.column))
                {
                    nSkipped++;
                    AddLog(string.Format(Properties.Resources.Str14322, targetTag.label));
                    continue;
                }

                // The index is set before the handler is attached, so this assignment does not
                // clear the highlight straight away.
                targetComboBox.SelectedIndex = nSelectedIndex;
                targetComboBox.Background = AUTO_MAPPED_BACKGROUND;
                targetComboBox.Foreground = AUTO_MAPPED_FOREGROUND;
                targetComboBox.FontWeight = FontWeights.Bold;
                targetComboBox.ToolTip = _isRestore
                    ? Properties.Resources.Str14331
                    : string.Format(Properties.Resources.Str14332, item.confidence.ToString("0.00"));
                // Removing the handler before adding it keeps one subscription, even when a combo
                // is highlighted again.
                targetComboBox.SelectionChanged -= AutoMappedComboBox_SelectionChanged;
                targetComboBox.SelectionChanged += AutoMappedComboBox_SelectionChanged;

                // The column is reserved as soon as it is assigned, so later items cannot map the
                // same column.
                listTakenColumns.Add(item.column);
                nApplied++;
            }

            if (_isRestore)
            {
                AddLog(string.Format(Properties.Resources.Str14323, nApplied.ToString(), nSkipped.ToString()));
            }
            else
            {
                AddLog(string.Format(Properties.Resources.Str14324, nApplied.ToString(), nSkipped.ToString()));
            }

            // The unmatched count is worked out only when something was applied, using distinct
            // chosen columns plus empty columns.
            if (nApplied > 0)
            {
                List<string> lstHeader = GetExcelHeaders();
                List<int> listMappedColumns = new List<int>();
                foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
                {
                    if (cmb.SelectedIndex <= 0) continue;

                    int selectedColumn = cmb.SelectedIndex - 1;
                    if (selectedColumn < lstHeader.Count && !listMappedColumns.Contains(selectedColumn))
                    {
                        listMappedColumns.Add(selectedColumn);
                    }
                }

                foreach (int emptyColumn in GetEmptyDataColumnIndexes(lstHeader.Count))
                {
                    if (!listMappedColumns.Contains(emptyColumn))
                    {
                        listMappedColumns.Add(emptyColumn);
                    }
                }

                // For example, 12 headers with 7 mapped columns and 2 further empty columns log 3
                // unmatched columns.
                int nUnmatchedCount = lstHeader.Count - listMappedColumns.Count;
                if (nUnmatchedCount > 0)
                {
                    AddLog(string.Format(Properties.Resources.Str14325, nUnmatchedCount.ToString()));
                }
            }
        }
        #endregion
    }
}
