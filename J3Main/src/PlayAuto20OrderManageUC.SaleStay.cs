/*
 * Turns selected order grid rows into pending-sale records or shipment requests, and supports this
 * with lookups and one-time setup. Each batch starts from a button. It clears m_dtTable_Err, runs
 * a validation method that counts the selected rows not yet handled, asks the user to confirm, and
 * then sends each row to a per-row main method while a progress dialog advances. Failures are
 * recorded through SetErrDataTable, and whether m_dtTable_Err then has rows decides how the
 * closing summary of attempted and successful rows is shown. A pending sale is stored first and
 * then linked by uniq and bundle_no under m_PlayAutoKey, which SetPlayAutoKey reads for the
 * logged-in office. The grid columns sale_ss_midx and request_midx mark orders that are already
 * handled, and the batches skip on them.
 */
namespace J3Main {
    /// <summary>
    /// PlayAuto20OrderManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PlayAuto20OrderManageUC : MdiChildCommon {
        #region PlayAuto 주문 DB
        /// <summary>
        /// A selection change with no previously selected item, as when the combo first gets a
        /// value, is ignored. Any later change re-runs the search by raising the Click routed event
        /// on btnQuery, so the query button's own handler does the work.
        /// </summary>
        private void cmbOrdProcess_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Requires INPUT authority checked under this class's runtime name. It opens the mapping
        /// window modally with the shared m_cfgForm and the current key, and calls InitFormConfig
        /// once the window closes, whatever the dialog result was.
        /// </summary>
        private void btnMapping_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (!GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.INPUT)) return;

            //매핑창 실행
            CallaVel.PlayAuto20MappingWindow mappingWindow = new CallaVel.PlayAuto20MappingWindow(m_cfgForm);
            mappingWindow.Owner = Owner;
            // The mapping window receives the key read by SetPlayAutoKey. If that method found no
            // key row, this is whatever value m_PlayAutoKey already held.
            mappingWindow.m_iPt_Kcode = m_PlayAutoKey;

            mappingWindow.ShowDialog();

            //검색창 되돌아 왔으면 config 재설정
            InitFormConfig();
        }

        /// <summary>
        /// Uses the same guard against the first selection. The selected index is stored as text
        /// under "처리여부" before the query is raised, so the third item saves "2".
        /// </summary>
        private void cmbTrans_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("처리여부", cmbTrans.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// 주문자료에 매핑상품 정보를 붙여 반환
        /// </summary>
        private bool GetPlayAutoTableValid(System.Data.DataRow _nRow, out System.Data.DataTable _dtReturn) {
            //처리성공여부변수
            bool bRes = false;
            //쿼리문자열
            string sQry = string.Empty;
            //반복문
            int i = 0;
            //매핑데이터 담을 변수
            System.Data.DataTable dtMapping = null;

            // Clone copies only the schema of the source table, so after ImportRow the result
            // holds exactly one row, a copy of _nRow. The mapping columns are then added to it,
            // and the grid row itself gets no new columns.
            _dtReturn = _nRow.Table.Clone();

            //원본 가져오기
            _dtReturn.ImportRow(_nRow);

            //매핑된 상품코드 
            System.Data.DataColumn dtCol = new System.Data.DataColumn("detail_pcode", typeof(int));
            // detail_pcode has no default, so it stays DBNull until a mapping is found.
            // DBNull.ToString() is empty, and the closing loop relies on that to report failure.
            _dtReturn.Columns.Add(dtCol);

            //매핑된 상품명
            dtCol = new System.Data.DataColumn("detail_pname", typeof(string));
            dtCol.DefaultValue = string.Empty;
            _dtReturn.Columns.Add(dtCol);

            //상품규격
            dtCol = new System.Data.DataColumn("detail_pnorm", typeof(string));
            dtCol.DefaultValue = string.Empty;
            _dtReturn.Columns.Add(dtCol);

            //상품 과세여부
            dtCol = new System.Data.DataColumn("detail_tax_type", typeof(int));
            _dtReturn.Columns.Add(dtCol);

            //상품 박스입수
            dtCol = new System.Data.DataColumn("packqty", typeof(int));
            _dtReturn.Columns.Add(dtCol);

            //상품 트레이입수
            dtCol = new System.Data.DataColumn("bowlpackqty", typeof(int));
            _dtReturn.Columns.Add(dtCol);

            //금일건 여부
            if (GVar.ConfigDB.AddonGoldentr == true) {
                // istoday exists only when the AddonGoldentr setting is on. The write to it
                // further down is guarded by the same setting, so the column is present whenever
                // it is assigned.
                dtCol = new System.Data.DataColumn("istoday", typeof(int));
                _dtReturn.Columns.Add(dtCol);
            }

            //데이터 체크
            if (_dtReturn == null) {
                SetErrDataTable(_nRow, "상세자료를 가져오지 못하였습니다.");
                return false;
            } else if (_dtReturn.Rows.Count == 0) {
                SetErrDataTable(_nRow, "상세자료를 가져오지 못하였습니다.");
                return false;
            }

            // isChltmdans is true only when AddonChltmdans is on and ord_status is 취소요청, 반품요청 or
            // 반품완료. It widens the set of statuses accepted by the condition below.
            bool isChltmdans = false;

            if (GVar.ConfigDB.AddonChltmdans) {
                //0503 취소요청 추가
                isChltmdans = _nRow["ord_status"].ToString() == "취소요청" || _nRow["ord_status"].ToString() == "반품요청" || _nRow["ord_status"].ToString() == "반품완료";
            }
            //처리가능 주문상태의 자료만 판매처리가능.
            if ((_nRow["ord_status"].ToString() == "결제완료" || _nRow["ord_status"].ToString() == "신규주문" || _nRow["ord_status"].ToString() == "출고대기" || _nRow["ord_status"].ToString() == "운송장출력" || _nRow["ord_status"].ToString() == "출고완료" || _nRow["ord_status"].ToString() == "배송중" || _nRow["ord_status"].ToString() == "배송완료" || _nRow["ord_status"].ToString() == "구매결정") | isChltmdans) {
                //매핑상품 체크한다.
                dtMapping = null;
                sQry = string.Empty;

                // The base query joins mapping rows to product_m on the product code and excludes
                // the delivery-fee mapping row. The first non-empty key of the order picks the
                // filter: set_cd, then c_sale_cd, then sku_sku_cd (only if that column exists),
                // else the sale name plus option name. For example, empty set_cd, c_sale_cd "123"
                // and map_yn true match pt_prod_no '123' and the row's sku_sku_cd.
                sQry = @"SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty FROM playauto20_prod AS a";
                sQry += @" INNER JOIN product_m AS b ON a.pcode = b.code";
                sQry += @" WHERE a.pt_prod_name <> '배송비매핑'";
                if (_nRow["set_cd"].ToString() != "") {
                    // Every order value spliced into this query goes through SqlText, which
                    // doubles quotes and backslashes inside the single-quoted literal.
                    sQry += " AND a.pt_prod_no = '" + SqlText(_nRow["set_cd"]) + "'";
                    sQry += " AND a.pt_prod_name = '" + SqlText(_nRow["set_name"]) + "'";
                    sQry += " AND a.pt_sku_cd = '세트상품'";

                } else if (_nRow["c_sale_cd"].ToString() != "") {
                    //쿠팡 상품코드
                    sQry += " AND a.pt_prod_no = '" + SqlText(_nRow["c_sale_cd"]) + "'";

                    //쿠팡에 SKU가 있다면
                    if (System.Convert.ToBoolean(_nRow["map_yn"]) == true)
                        sQry += " AND a.pt_sku_cd = '" + SqlText(_nRow["sku_sku_cd"]) + "'";
                    else
                        sQry += " AND a.pt_sku_name = '" + SqlText(_nRow["shop_opt_name"]) + "'";
                } else if ((_nRow.Table.Columns.Contains("sku_sku_cd") && _nRow["sku_sku_cd"].ToString() != "")) {
                    // This branch matches on the SKU code alone and groups by pcode, giving one
                    // row per mapped product. Only the first returned row is used further down.
                    sQry += " AND pt_sku_cd = '" + SqlText(_nRow["sku_sku_cd"]) + "'";

                    sQry += " GROUP BY pcode";

                } else {
                    // Fallback for orders with no set, sale or SKU code: the mapping must match
                    // both the shop sale name and the option name exactly.
                    sQry += " AND a.pt_prod_name = '" + SqlText(_nRow["shop_sale_name"]) + "'";
                    sQry += " AND a.pt_sku_name = '" + SqlText(_nRow["shop_opt_name"]) + "'";
                }
                // A null result and an empty result are handled alike. Each records the same skip
                // message and returns false, so a query failure looks like a missing mapping to
                // the caller.
                dtMapping = GVar.Db.GetDataTable(sQry);
                //데이터베이스 오류
                if (dtMapping == null) {
                    SetErrDataTable(_nRow, "매핑상품이 없기때문에 해당 상품은 건너뜁니다.");
                    return false;
                } else if (dtMapping.Rows.Count == 0) {
                    SetErrDataTable(_nRow, "매핑상품이 없기때문에 해당 상품은 건너뜁니다.");
                    return false;
                } else {
                    // Only the first mapping row is used. The values are read as strings and the
                    // DataRow converts them to each column's type on assignment, so the "12" text
                    // of an int code lands in detail_pcode as 12.
                    _dtReturn.Rows[0]["detail_pcode"] = dtMapping.Rows[0]["code"].ToString();
                    _dtReturn.Rows[0]["detail_pname"] = dtMapping.Rows[0]["name"].ToString();
                    _dtReturn.Rows[0]["detail_pnorm"] = dtMapping.Rows[0]["norm"].ToString();
                    _dtReturn.Rows[0]["detail_tax_type"] = dtMapping.Rows[0]["tax_yn"].ToString();
                    _dtReturn.Rows[0]["packqty"] = dtMapping.Rows[0]["packqty"].ToString();
                    _dtReturn.Rows[0]["bowlpackqty"] = dtMapping.Rows[0]["bowlpackqty"].ToString();

                    //금일출고건 체크..20181211 구매대행만 챙기도록 수정..
                    if (GVar.ConfigDB.AddonGoldentr == true) {
                        //스마트스토어인 경우 상품명에 '오늘출발'이 있으면 금일출고건
                        if ((_nRow["shop_name"]?.ToString() == "스마트스토어" && _nRow["shop_sale_name"]?.ToString().IndexOf("오늘출발") >= 0) ||
                            _nRow["delivery_type"]?.ToString() != string.Empty) {
                            // istoday is 1 when the shop is the named store and the sale name
                            // contains "오늘출발", or when delivery_type is not empty. A DBNull
                            // delivery_type converts to empty text, so it counts as empty here.
                            // For example, another shop with an empty delivery_type gets 0.
                            _dtReturn.Rows[0]["istoday"] = 1;
                        } else {
                            _dtReturn.Rows[0]["istoday"] = 0;
                        }
                    }
                    // Marks the imported and filled row as Unchanged, so the returned table
                    // carries no pending edits.
                    _dtReturn.AcceptChanges();
                }
            } else {
                SetErrDataTable(_nRow, "자료를 처리할 주문상태가 아닙니다.\n처리가능주문상태 : 신규주문, 출고대기, 운송장출력, 출고완료, 배송중, 배송완료, 구매결정");
                return false;
            }

            //데이터테이블에 상품코드가 있는지 없는지 검사함.
            for (i = 0; i < _dtReturn.Rows.Count; i++) {
                // The result is true only if some row has a non-empty detail_pcode. With the
                // single imported row, that means the mapped product code was written.
                if (_dtReturn.Rows[i]["detail_pcode"].ToString() != "") {
                    bRes = true;
                    break;
                }
            }

            return bRes;
        }

        #endregion

        /// <summary>
        /// 플레이오토 키값 가져오기
        /// </summary>
        private void SetPlayAutoKey() {
            string sCode = string.Empty;
            // The office code is inserted without quotes as a number. An empty scalar result
            // leaves m_PlayAutoKey unchanged, and a non-numeric result makes int.Parse throw.
            string sQry = string.Format("SELECT a.code FROM playauto20_key AS a WHERE a.ocode = {0}", GVar.LoginUser.OfficeCode);
            sCode = GVar.Db.ExecuteScalar(sQry);
            if (sCode != "") {
                m_PlayAutoKey = int.Parse(sCode);
            }
        }

        /// <summary>
        /// 20.07.06추가 배송비매핑 자료체크
        /// </summary>
        private void GetPlayAutoKeyDeliveryItem() {
            // Looks for the product mapped as the delivery fee under the current key, so
            // SetPlayAutoKey must have run first. The product code and name are kept in
            // m_sPcode_Delivery and m_sPname_Delivery for later use.
            string sQry = "SELECT a.pcode, b.name ";
            sQry += " FROM playauto20_prod as a ";
            sQry += " INNER JOIN product_m as b on a.pcode=b.code ";
            sQry += " WHERE a.pt_kcode = " + string.Format("{0}", m_PlayAutoKey);
            sQry += " AND a.pt_prod_name = '배송비매핑'";
            System.Data.DataTable dt = GVar.Db.GetDataTable(sQry);
            // A failed query sets the code to -1 and clears the name. When several mappings exist,
            // the first row wins.
            if (dt == null) {
                m_sPcode_Delivery = -1;
                m_sPname_Delivery = string.Empty;
                return;
            } else {
                if (dt.Rows.Count > 0) {
                    m_sPcode_Delivery = int.Parse(dt.Rows[0]["pcode"].ToString());
                    m_sPname_Delivery = dt.Rows[0]["name"].ToString();
                    return;
                } else {
                    // No mapping row was found. If the option under "플레이오토20_배송비임의상품처리여부" is
                    // missing or "False", the user is warned and the option window opens. Any
                    // other value returns quietly and keeps the earlier code and name.
                    if (m_configDB.GetValue("플레이오토20_배송비임의상품처리여부", "False") == "False") {
                        System.Windows.MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", Properties.Resources.Str01052);

                        //옵션창 실행
                        PlayAuto20OrderOptionWindow optionWindow = new PlayAuto20OrderOptionWindow(m_cfgForm);
                        optionWindow.Owner = Owner;
                        optionWindow.sRetPcode = m_sPcode_Delivery;
                        optionWindow.sRetPname = m_sPname_Delivery;
                        //2021-08-18 플레이오토2.0 키값추가로 배송비 상품 가져올수없다는 오류 수정
                        optionWindow.m_PlayAutoKey = m_PlayAutoKey;

                        // The picked product is copied back only when the dialog returns true.
                        // For false or null the method returns and keeps the earlier values.
                        if (optionWindow.ShowDialog() != true) return;

                        //상품명 출력
                        m_sPcode_Delivery = optionWindow.sRetPcode;
                        m_sPname_Delivery = optionWindow.sRetPname;
                    }
                }
            }

        }

        /// <summary>
        /// 주문번호 컬럼이 없으면 추가
        /// </summary>
        private void PlayAutoDBPatch() {
            // Only the ord_no column of playauto20_sale_m is checked. If it exists, all four ALTER
            // statements are skipped, including those for playauto20_ord_m.
            if (GVar.Db.IsExistColumn("playauto20_sale_m", "ord_no")) return;

            // NOT NULL with DEFAULT '' gives existing rows an empty string in the new column. Each
            // statement is sent separately through ExecuteNonQuerySilent.
            string sQry = "ALTER TABLE `playauto20_sale_m`";
            sQry += " ADD COLUMN `ord_no` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '주문번호(배송비 존재여부 체크)'";
            GVar.Db.ExecuteNonQuerySilent(sQry);

            sQry = "ALTER TABLE `playauto20_sale_m`";
            sQry += " ADD COLUMN `ord_no_real` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '실 주문번호'";
            GVar.Db.ExecuteNonQuerySilent(sQry);

            sQry = "ALTER TABLE `playauto20_ord_m`";
            sQry += " ADD COLUMN `ord_no` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '주문번호(배송비 존재여부 체크)'";
            GVar.Db.ExecuteNonQuerySilent(sQry);

            sQry = "ALTER TABLE `playauto20_ord_m`";
            sQry += " ADD COLUMN `ord_no_real` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '실 주문번호'";
            GVar.Db.ExecuteNonQuerySilent(sQry);
        }

        //SQL 문자열 값 이스케이프
        private static string SqlText(object value) {
            // A null value becomes an empty string. Backslashes and single quotes are doubled for
            // use between single quotes in MySQL text, so a'b\c becomes a''b\\c.
            return (value?.ToString() ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }

        #region 정의한 함수들
        //문자열 처리 함수, text=원 문자열, length=바꿀 길이, isLeftPad=true(left), false(right)
        private string KorPad(string text, int length, bool isLeftPad = false) {
            // A zero length gives an empty string, and a negative length makes the byte array
            // allocation throw. Otherwise the result is exactly length bytes of Encoding.Default
            // text, padded with space bytes, and a null text gives all spaces.
            if (length == 0) return "";
            // 한글 2byte 처리 부분 
            byte[] goal;
            byte[] source = new byte[length];
            for (int i = 0; i < source.Length; i++)
                source[i] = System.Text.Encoding.Default.GetBytes(" ")[0];
            if (text == null) return System.Text.Encoding.Default.GetString(source, 0, source.Length);
            try { goal = System.Text.Encoding.Default.GetBytes(text); }
            catch (System.Exception) { return ""; }
            // When the text fits, it is copied to the start of the buffer (padded on the right) or
            // right-aligned when isLeftPad is true. For example, "ab" with length 5 and isLeftPad
            // gives "   ab".
            if (goal.Length <= length) {
                if (isLeftPad) System.Array.Copy(goal, 0, source, length - goal.Length, goal.Length);
                else System.Array.Copy(goal, 0, source, 0, goal.Length);
            } else {
                // When the text is too long it is cut to length bytes. The loop counts the
                // high-bit bytes running back from the cut; an odd count means the cut splits a
                // two-byte character, so its first byte becomes a space. With two two-byte
                // characters and length 3, the count is 3, which gives the first character and a
                // space.
                int bnum = 0;
                for (int i = length - 1; i >= 0; i--) {
                    if ((goal[i] & 0x80) == 0) break;
                    bnum++;
                }
                if (bnum % 2 == 1) goal[length - 1] = System.Text.Encoding.Default.GetBytes(" ")[0];
                System.Array.Copy(goal, 0, source, 0, length);
            }
            try { return System.Text.Encoding.Default.GetString(source, 0, source.Length); }
            catch (System.Exception) { return ""; }
        }
        #endregion

        #region 대기매출 처리
        /// <summary>
        /// 대기매출 넘김(주문정보에는 매핑된값삽입)
        /// </summary>
        private void btnSaleStay_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Delegates directly to TransSaleStay; no authority check happens before it.
            TransSaleStay();
        }

        //대기매출 처리
        private void TransSaleStay() {
            //담겼던 테이블을 초기화 시킴.
            m_dtTable_Err.Clear();

            // Validation runs before the confirmation, so a selection with nothing left to process
            // never reaches the prompt.
            if (!TransValidSaleStay()) return;
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 주문자료를 [대기매출]로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다", "주문처리") == System.Windows.MessageBoxResult.No) return;

            //프로그레스바 변수
            double sCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iSuccessCnt = 0;
            int iRealCnt = 0;

            //프로그레스바 테스트
            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            // The progress maximum is the full selected count, but the bar advances only for rows
            // without sale_ss_midx.
            progress.Show(Owner, "주문자료처리중...", sCnt);

            if (dataGrid1.SelectedItems.Count > 0) {
                foreach (object SelectedItem in dataGrid1.SelectedItems) {
                    System.Data.DataRow dtRow = ((System.Data.DataRowView)SelectedItem).Row;

                    // Rows that already have sale_ss_midx are skipped and not counted. With 5
                    // selected, 2 already linked and 2 of the other 3 succeeding, the summary
                    // reads 3건 중 2건 성공.
                    if (dtRow["sale_ss_midx"].ToString() == "") {
                        //프로그레스바 변수
                        progress.Increase();
                        iRealCnt++;

                        if (TransSaleStay_Main(dtRow)) {
                            iSuccessCnt++;
                        }
                    }
                }
            }
            progress.Close();

            //결과로그 표시
            if (m_dtTable_Err != null) {
                // If any error rows were recorded, the error table is shown with the summary as
                // its caption. Otherwise only a short floating message appears.
                if (m_dtTable_Err.Rows.Count > 0) {
                    ShowErrDataTable("※ 처리대상 " + iRealCnt.ToString() + "건 중 " + iSuccessCnt.ToString() + "건 성공");
                } else {
                    MjWpfForms.FloatMsg.Show("※ 처리대상 " + iRealCnt.ToString() + "건 중 " + iSuccessCnt.ToString() + "건 성공", this, false, 1000);
                }
            } else {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + iRealCnt.ToString() + "건 중 " + iSuccessCnt.ToString() + "건 성공", this, false, 1000);
            }

            //포커스
            dataGrid1.Focus();
        }

        //대기매출 입력 가능여부 유효성 체크(속도상 대기매출로만 넘겨놓고 판매등록할때 유효성 체크)
        private bool TransValidSaleStay() {
            //매출자료처리여부
            int iMidxCnt = 0;

            //셀렉트된 검색결과가 없는경우
            if (m_dtTable == null) {
                // A null m_dtTable means no search has produced results. It is checked before the
                // selection is read.
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            //셀렉트
            if (dataGrid1.SelectedItems.Count == 0) {
                System.Windows.MessageBox.Show("[대기매출 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            //매출자료처리여부
            iMidxCnt = 0;

            if (dataGrid1.SelectedItems.Count > 0) {
                foreach (object SelectedItem in dataGrid1.SelectedItems) {
                    System.Data.DataRow dtRow = ((System.Data.DataRowView)SelectedItem).Row;

                    // Counts selected rows without a pending-sale link. The count only decides
                    // whether to continue; the batch loop repeats the same test.
                    if (dtRow["sale_ss_midx"].ToString() == "") {
                        iMidxCnt++;
                    }
                }
            }

            //선택한 품목이 대기매출로 넘길 품목이 없을경우
            if (iMidxCnt == 0) {
                System.Windows.MessageBox.Show("[대기매출]로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 대기매출 처리
        /// </summary>
        private bool TransSaleStay_Main(System.Data.DataRow _nRow) {
            //마르샤 대기매출 데이터테이블
            System.Data.DataRow dataRow = null;
            // An empty DataTable is built from the pending-sale table's schema, and a new row is
            // created from it. That row is filled here and later inserted and linked.
            DbObject.TableBase saleStayTable = new DbObject.MarsaSaleStayTable(GVar.Db);
            System.Data.DataTable dtSaleStayTable = GVar.Db.GetEmptyDataTable(saleStayTable.TableName);
            dataRow = saleStayTable.GetNewRow(dtSaleStayTable);

            //ROW초기화
            dataRow["input_type"] = DataInputPath.NONE;
            dataRow["inflow_type"] = 1;

            //날짜/시간
            dataRow["dealdate"] = System.DateTime.Parse(_nRow["ord_time"].ToString()).ToString("yyyy-MM-dd"); ;
            dataRow["mk_site"] = _nRow["shop_name"].ToString();
            dataRow["mk_pname"] = _nRow["shop_sale_name"].ToString(); //11st명칭 전용컬럼
            dataRow["mk_opname"] = _nRow["shop_opt_name"].ToString(); //11st옵션 전용컬럼
            dataRow["mk_ordtime"] = System.DateTime.Parse(_nRow["ord_time"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            dataRow["mk_paytime"] = System.DateTime.Parse(_nRow["pay_time"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            dataRow["mk_coltime"] = System.DateTime.Parse(_nRow["wdate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            dataRow["mk_qnt"] = double.Parse(_nRow["sale_cnt"].ToString());
            dataRow["mk_total"] = double.Parse(_nRow["sales"].ToString());

            //주문자 정보
            dataRow["mk_buyid"] = _nRow["order_id"].ToString();
            dataRow["mk_buyname"] = _nRow["order_name"].ToString();
            dataRow["mk_buytelno"] = _nRow["order_tel"].ToString();
            dataRow["mk_buyhpno"] = _nRow["order_htel"].ToString();

            //수령자 정보
            dataRow["mk_receivname"] = _nRow["to_name"].ToString();
            dataRow["mk_receivtelno"] = _nRow["to_tel"].ToString();
            dataRow["mk_receivhpno"] = _nRow["to_htel"].ToString();

            //배송 정보
            dataRow["mk_deltype"] = _nRow["ship_method"].ToString();
            dataRow["mk_delprice"] = double.Parse(_nRow["ship_cost"].ToString());

            //20230605일 주소지 병합부분 수정
            //우편번호, 주소(to_addr1과 to_addr2의 병합)
            dataRow["mk_delzip"] = _nRow["to_zipcd"].ToString();
            // The combined address joins to_addr1 and to_addr2 with one space, so "Main Rd 10" and
            // "Apt 2" become "Main Rd 10 Apt 2". The two parts are also stored separately below.
            dataRow["mk_deladdr"] = _nRow["to_addr1"].ToString() + " " + _nRow["to_addr2"].ToString();

            //2023-06-05 to_addr1, to_addr2를 따로 컬럼을 지정해 집어넣어줌
            dataRow["mk_deladdr_m"] = _nRow["to_addr1"].ToString();
            dataRow["mk_deladdr_d"] = _nRow["to_addr2"].ToString();

            dataRow["mk_delmsg"] = _nRow["ship_msg"].ToString();
            dataRow["mk_delname"] = _nRow["carr_name"].ToString();
            dataRow["mk_invoice"] = _nRow["invoice_no"].ToString();

            //기타 정보
            dataRow["mk_caution"] = string.Empty;
            dataRow["mk_ordno"] = _nRow["uniq"].ToString();
            dataRow["mk_pcode"] = _nRow["c_sale_cd"].ToString();
            dataRow["mk_sitecode"] = _nRow["shop_cd"].ToString();

            //아이디
            dataRow["mk_siteordno"] = _nRow["shop_ord_no"].ToString();
            dataRow["mk_sitepcode"] = _nRow["shop_sale_no"].ToString();

            //옵션정보
            dataRow["mk_add"] = _nRow["shop_add_opt_name"].ToString();
            // Option and add-on prices are always written as 0. The unit and supply amounts come
            // from the order's shop cost and supply prices.
            dataRow["mk_opprice"] = 0; //USER OPTION PRICE
            dataRow["mk_addprice"] = 0; //USER OPTION PRICE
            dataRow["mk_price"] = double.Parse(_nRow["shop_cost_price"].ToString());
            dataRow["mk_amount"] = double.Parse(_nRow["shop_supply_price"].ToString());

            dataRow["mk_site_id"] = _nRow["shop_id"].ToString();


            //20221017
            //수정 2023-01-09
            if (dataRow["mk_buyname"] == System.DBNull.Value || string.IsNullOrEmpty(dataRow["mk_buyname"].ToString())) {
                dataRow["mk_buyname"] = "수령자";
            }
            if (dataRow["mk_receivname"] == System.DBNull.Value || string.IsNullOrEmpty(dataRow["mk_receivname"].ToString())) {
                dataRow["mk_receivname"] = "수령자";
            }


            //유효성 체크
            if (!saleStayTable.IsValidInput(SaveMode.ADDNEW, dataRow)) {
                if (saleStayTable.LastInvalidErrMessage != string.Empty) {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] " + "대기매출등록시 유효성점검실패[" + saleStayTable.LastInvalidErrMessage + "]");
                } else {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] " + "대기매출등록시 유효성점검실패");
                }

                return false;
            }

            //대기매출등록
            if (!saleStayTable.InsertRow(dataRow))
                return false;


            //플레이오토 주문대기매출 데이터 추가..
            if (!InsertPlayAutoSaleSs(dataRow, _nRow)) {
                // This runs after the pending sale was stored. If the link row cannot be written,
                // the pending sale is deleted again by the midx held in dataRow, so the order
                // stays unlinked and counts as a failure.
                saleStayTable.DeleteRow(dataRow["midx"].ToString(), true);
                SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] " + "대기매출 연결정보 등록실패");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 연동 대기매출 체크2
        /// </summary>
        private void CheckSyncSaleSs(System.Data.DataRow _nRow) {
            //쿼리문자열
            string sQry = string.Empty;

            //이미 등록되었는지 체크
            sQry = @"SELECT a.midx";
            // Checks the database for an existing link for this order's uniq and bundle_no. It is
            // restricted to keys that belong to the logged-in office through the join to
            // playauto20_key.
            sQry += " FROM playauto20_marsa_ss AS a";
            sQry += " LEFT JOIN playauto20_key AS b ON a.pt_kcode=b.code ";
            sQry += " WHERE";
            sQry += " a.uniq = '" + SqlText(_nRow["uniq"]) + "'";
            sQry += " AND a.bundle_no = '" + SqlText(_nRow["bundle_no"]) + "'";
            sQry += " AND b.ocode =" + GVar.LoginUser.OfficeCode.ToString();
            System.Data.DataTable dt = GVar.Db.GetDataTable(sQry);
            // A failed query leaves the row untouched. With no match, only sale_ss_trans is set to
            // "미처리" and sale_ss_midx keeps its value.
            if (dt == null) return;
            else if (dt.Rows.Count > 0) {
                _nRow["sale_ss_midx"] = dt.Rows[0]["midx"].ToString();
                _nRow["sale_ss_trans"] = "처리";
            } else {
                _nRow["sale_ss_trans"] = "미처리";
            }
        }

        /// <summary>
        /// 연동 대기매출 체크
        /// </summary>
        private void CheckSyncSaleSs(System.Data.DataTable _dtTable, System.Data.DataRow _nRow) {
            // This is the in-memory form of the check, run against a table of links already
            // loaded. A null table leaves the row unchanged.
            if (_dtTable == null) return;

            // Quotes are doubled for the DataTable filter syntax, so a uniq of A'1 becomes uniq =
            // 'A''1'. The first match supplies the midx.
            System.Data.DataRow[] foundData = _dtTable.Select(string.Format("uniq = '{0}' AND bundle_no = '{1}'", _nRow["uniq"].ToString().Replace("'", "''"), _nRow["bundle_no"].ToString().Replace("'", "''")));
            if (foundData != null && foundData.Length > 0) {
                _nRow["sale_ss_midx"] = foundData[0]["midx"].ToString();
                _nRow["sale_ss_trans"] = "처리";
            } else {
                _nRow["sale_ss_trans"] = "미처리";
            }
        }

        /// <summary>
        /// [플레이오토 주문 대기매출] 테이블 데이터 삽입
        /// <para>uniq고유값, 세션값, 대기매출 midx값 매칭</para>
        /// </summary>
        private bool InsertPlayAutoSaleSs(System.Data.DataRow _SaleRow, System.Data.DataRow _playautoRow) {
            //쿼리 문자열
            string sQry = string.Empty;

            // The key and midx are written as unquoted numbers, and uniq and bundle_no as escaped
            // text. This row is what both CheckSyncSaleSs forms later find.
            sQry = "INSERT INTO `playauto20_marsa_ss` (`pt_kcode`, `midx`, `uniq`, `bundle_no`) VALUES (";
            sQry += m_PlayAutoKey.ToString();
            sQry += " ," + _SaleRow["midx"]?.ToString();
            sQry += " , '" + SqlText(_playautoRow["uniq"]) + "'";
            sQry += " , '" + SqlText(_playautoRow["bundle_no"]) + "'";
            sQry += ")";

            // Only a negative result counts as failure; any other count, zero included, counts as
            // success.
            if (GVar.Db.ExecuteNonQuery(sQry) < 0) return false;


            // Copying midx into the grid row makes later sale-stay batches skip it. AcceptChanges
            // keeps the edit from showing as a pending change.
            _playautoRow["sale_ss_midx"] = _SaleRow["midx"];
            _playautoRow["sale_ss_trans"] = "처리";
            _playautoRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Seeds the status codes under cate_code '3' only when no row with that category exists.
        /// When it is empty, codes 1 to 22 are inserted in one statement; otherwise nothing is
        /// sent.
        /// </summary>
        private void InsertOrderStatus() {
            string sQry = "";
            sQry = "SELECT cate_code FROM playauto_code WHERE cate_code='3' ";
            System.Data.DataTable dt = GVar.Db.GetDataTable(sQry);
            if (dt != null && dt.Rows.Count > 0) return;

            sQry = @" INSERT INTO `playauto_code` (`cate_code`, `code`, `name`, `remarks`) ";
            sQry += " VALUES ";
            sQry += " ('3', '1', '결제완료', '주문상태2.0'),";
            sQry += " ('3', '2', '신규주문', '주문상태2.0'),";
            sQry += " ('3', '3', '출고대기', '주문상태2.0'),";
            sQry += " ('3', '4', '출고보류', '주문상태2.0'),";
            sQry += " ('3', '5', '운송장출력', '주문상태2.0'),";
            sQry += " ('3', '6', '출고완료', '주문상태2.0'),";
            sQry += " ('3', '7', '배송중', '주문상태2.0'),";
            sQry += " ('3', '8', '배송완료', '주문상태2.0'),";
            sQry += " ('3', '9', '구매결정', '주문상태2.0'),";
            sQry += " ('3', '10', '취소요청', '주문상태2.0'),";
            sQry += " ('3', '11', '취소완료', '주문상태2.0'),";
            sQry += " ('3', '12', '반품요청', '주문상태2.0'),";
            sQry += " ('3', '13', '반품접수', '주문상태2.0'),";
            sQry += " ('3', '14', '반품교환요청', '주문상태2.0'),";
            sQry += " ('3', '15', '반품완료', '주문상태2.0'),";
            sQry += " ('3', '16', '교환요청', '주문상태2.0'),";
            sQry += " ('3', '17', '교환접수', '주문상태2.0'),";
            sQry += " ('3', '18', '교환완료', '주문상태2.0'),";
            sQry += " ('3', '19', '맞교환요청', '주문상태2.0'),";
            sQry += " ('3', '20', '맞교환완료', '주문상태2.0'),";
            sQry += " ('3', '21', '주문재확인', '주문상태2.0'),";
            sQry += " ('3', '22', '주문보류', '주문상태2.0');";
            GVar.Db.ExecuteNonQuerySilent(sQry);
        }
        #endregion

        #region 대기매출 검색 조건 설정
        //검색항목
        private void cmbSearchKey_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) return;

            // Uses the same first-selection guard as the other combos. The search-key index is
            // stored as text under "검색항목", with no query raised.
            m_cfgForm.SetValue("검색항목", cmbSearchKey.SelectedIndex.ToString());
        }

        //검색타입
        private void cmbSearchType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) return;

            // The search-type index is stored as text under "검색타입"; changing it does not run a
            // query.
            m_cfgForm.SetValue("검색타입", cmbSearchType.SelectedIndex.ToString());
        }

        /// <summary>
        /// 주소구분1
        /// </summary>
        private void AddrSeparation1(string _sAddr, out string _sDelzip, out string _sDeladdr_m, out string _sDeladdr_d) {
            //우편번호
            _sDelzip = string.Empty;

            //주소
            _sDeladdr_m = string.Empty;

            //상세주소
            _sDeladdr_d = string.Empty;

            // 정규식 패턴
            string sPattern = @"^\((\d{5})\)\s+(.+?)(?:\s*\((.+)\))?$";

            // 정규식 매칭 객체 생성
            System.Text.RegularExpressions.Match oMatch = System.Text.RegularExpressions.Regex.Match(_sAddr, sPattern);

            // 매칭 여부 확인
            if (oMatch.Success) {
                // 매칭 결과에 따라 그룹별로 분리
                _sDelzip = oMatch.Groups[1].Value;
                // The pattern needs a five-digit zip in parentheses and whitespace, then takes the
                // address lazily, with an optional trailing part in parentheses. "(12345) Main Rd
                // 10 (Bldg A)" gives zip 12345, main "Main Rd 10" and detail "Bldg A".
                string sAddr = oMatch.Groups[2].Value.Trim();
                string sAddrExtra = oMatch.Groups[3].Success ? oMatch.Groups[3].Value.Trim() : "";

                // Without a parenthesized part, the address is split at its last space, so
                // "(12345) Main Rd 10" gives "Main Rd" and "10". A single word goes entirely to
                // the main part.
                if (string.IsNullOrEmpty(sAddrExtra)) {
                    int iLastIndex = sAddr.LastIndexOf(' ');
                    if (iLastIndex > 0) {
                        _sDeladdr_m = sAddr.Substring(0, iLastIndex).Trim();
                        _sDeladdr_d = sAddr.Substring(iLastIndex + 1).Trim();
                    } else {
                        _sDeladdr_m = sAddr;
                        _sDeladdr_d = "";
                    }
                } else {
                    _sDeladdr_m = sAddr;
                    _sDeladdr_d = sAddrExtra;
                }
            } else {
                // Text that does not match throws ArgumentException, and a null address throws
                // inside Regex.Match. Callers must catch either if they want to carry on.
                throw new System.ArgumentException("주소 형식이 올바르지 않습니다.");
            }
        }

        /// <summary>
        /// Splits at the last space with no zip handling, so "Main Rd 10" gives "Main Rd" and "10".
        /// Text without a space goes entirely to the main part.
        /// </summary>
        private void AddrSeparation2(string _sAddr, out string _sDeladdr_m, out string _sDeladdr_d) {
            //주소
            _sDeladdr_m = string.Empty;

            //상세주소
            _sDeladdr_d = string.Empty;

            string str = _sAddr;
            int lastIndex = str.LastIndexOf(' ');
            if (lastIndex > 0) {
                _sDeladdr_m = str.Substring(0, lastIndex).Trim();
                _sDeladdr_d = str.Substring(lastIndex + 1).Trim();
            } else {
                _sDeladdr_m = str;
                _sDeladdr_d = "";
            }
        }
        #endregion

        #region 출고요청 처리
        /// <summary>
        /// 출고요청 처리
        /// </summary>
        private void btnSaleRequest_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Authority is checked under the name "SaleRequestManageUC", not this class's name, so
            // shipment-request permission governs this button.
            if (!GVar.Auth.CheckAuth("SaleRequestManageUC", DbObject.AuthorityType.INPUT)) return;

            TransSaleRequest();
        }


        //출고요청 처리
        private void TransSaleRequest() {
            //담겼던 테이블을 초기화 시킴.
            m_dtTable_Err.Clear();

            if (!TransValidSaleRequest()) return;
            if (MjLib.MsgBox.ShowYesNo("정말 선택한 주문자료를 [출고요청]처리하시겠습니까?\n\n이미 처리한 자료는 건너뜁니다.", "출고요청처리") == System.Windows.MessageBoxResult.No) return;

            // The date dialog must return true; a cancel ends the batch before any progress dialog
            // appears. Its ResultDate is used for every row.
            ShopMallOrderToSaleDialog mallOrderDialog = new ShopMallOrderToSaleDialog(false, false, true);
            mallOrderDialog.Owner = Owner;
            mallOrderDialog.m_iOcode = m_iOcode;

            if (mallOrderDialog.ShowDialog() != true) return;

            //입력일자
            System.DateTime inputDate = mallOrderDialog.ResultDate;

            //프로그레스바 변수
            double sCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iSuccessCnt = 0;
            int iRealCnt = 0;

            //프로그레스바 테스트
            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, "출고요청 처리중...", sCnt);

            //20200414 판매매핑전에 매핑등록부터할수있게..checkTrans
            System.Data.DataTable dt = OrderProdMapingCheck().DefaultView.ToTable(true);
            if (dt.Rows.Count > 0) {
                PlayAuto20OrderMapping orderMapping = new PlayAuto20OrderMapping();
                orderMapping.Owner = Owner;
                orderMapping.m_dtTable = dt;
                orderMapping.m_PlayAutoKey = m_PlayAutoKey;

                if (orderMapping.ShowDialog() == true) {
                } else {
                    progress.Close();
                    return;
                }
            }

            if (dataGrid1.SelectedItems.Count > 0) {
                foreach (object SelectedItem in dataGrid1.SelectedItems) {
                    System.Data.DataRow dtRow = ((System.Data.DataRowView)SelectedItem).Row;

                    // A non-null result means the order was already requested. The row is logged
                    // as an error, marked with the existing code and "처리", and left out of the
                    // attempted count.
                    System.Data.DataRow pRow = GetRequestInfo(dtRow);
                    if (pRow == null) {
                        //프로그레스바 변수
                        iRealCnt++;

                        // Only rows with no existing request reach the main method, and only these
                        // count toward the attempted total.
                        if (TransSaleRequest_Main(dtRow, inputDate)) {
                            iSuccessCnt++;
                        }
                    } else {
                        SetErrDataTable(dtRow, "이미 출고요청된 주문입니다.");
                        dtRow["request_midx"] = pRow["code"];
                        dtRow["request_trans"] = "처리";
                        dtRow.AcceptChanges();
                    }

                    //프로그레스바 변수
                    progress.Increase();
                }
            }
            progress.Close();

            //결과로그 표시
            if (m_dtTable_Err != null) {
                // The summary follows the same rule as the sale-stay batch: the error table when
                // errors exist, a floating message otherwise.
                if (m_dtTable_Err.Rows.Count > 0) {
                    ShowErrDataTable("※ 처리대상 " + iRealCnt.ToString() + "건 중 " + iSuccessCnt.ToString() + "건 성공");
                } else {
                    MjWpfForms.FloatMsg.Show("※ 처리대상 " + iRealCnt.ToString() + "건 중 " + iSuccessCnt.ToString() + "건 성공", this, false, 1000);
                }
            } else {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + iRealCnt.ToString() + "건 중 " + iSuccessCnt.ToString() + "건 성공", this, false, 1000);
            }

            //포커스
            dataGrid1.Focus();
        }

        //출고요청 입력 가능여부 유효성 체크(속도상 판매처리할때 유효성 체크)
        private bool TransValidSaleRequest() {
            //매출자료처리여부
            int iMidxCnt = 0;

            //셀렉트된 검색결과가 없는경우
            if (m_dtTable == null) {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            //셀렉트
            if (dataGrid1.SelectedItems.Count == 0) {
                System.Windows.MessageBox.Show("[출고요청] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            //매출자료처리여부
            iMidxCnt = 0;

            if (dataGrid1.SelectedItems.Count > 0) {
                foreach (object SelectedItem in dataGrid1.SelectedItems) {
                    System.Data.DataRow dtRow = ((System.Data.DataRowView)SelectedItem).Row;

                    // Counts rows with an empty request_midx. The batch still checks each row
                    // against the database through GetRequestInfo, so a row counted here may later
                    // be found already requested.
                    if (dtRow["request_midx"].ToString() == "") {
                        iMidxCnt++;
                    }
                }
            }

            //선택한 품목이 출고요청할 품목이 없을경우
            if (iMidxCnt == 0) {
                System.Windows.MessageBox.Show("[출고요청]처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        #endregion
    }
}
