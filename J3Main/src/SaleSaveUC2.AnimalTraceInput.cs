/*
 * Links the lines of a buy or sale slip to livestock-traceability records. The grid cell validator
 * col_pig_no_Validate is the entry point. On SALE it opens a lookup of stored trace numbers
 * through loadAnimalNumberWindow, copies the chosen product into the row, then inserts or updates
 * the trace, trade or egg record that matches animal_type. On BUY it opens AnimalNumberSaveWindow,
 * stores what was entered and keeps the animal stock row in step. The fields Animal_No and
 * sel_dataRow are shared: the lookup sets them, Animal_Trace_In and Animal_Trace_Update read
 * Animal_No, and the SALE path clears it at the end.
 */
#pragma warning disable 1591

namespace J3Main {
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.DocumentViewer;
    using MjLib;
    using MjWpfForms;
    using MjWpfControls;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using DevExpress.Xpf.Editors;
    using DevExpress.XtraReports.UI;
    using DevExpress.XtraPrinting;
    using System.Data;
    using MjLib.DB;
    using System.Linq;
    using MjWpfForms.ZipCode;
    using J3Main.UserControls;
    using J3Main.DbObject;
    using WpfAnimatedGif;
    using System.Windows.Threading;
    using DevExpress.XtraReports.Parameters;
    using AxKisPosAgentLib;
    using System.Data.Odbc;

    #region 이력신고처리
    public partial class SaleSaveUC2 : MdiChildCommon
    {
    	#region Func : 이력입력데이터확인
    	/// <summary>
    	/// Returns true only when a detail row exists for the slip keys and its send_yn is exactly
    	/// "Y"; a missing row or any other value gives false. BUY reads the buy detail table and
    	/// every other mode reads the sale detail table. The keys go into the query unquoted, so
    	/// they must be numeric text; the validator checks that both are non-empty before calling.
    	/// </summary>
    	bool Animal_Trace_SendYN(string slip_midx,string slip_seq)
        {
            string sqlQuery = string.Empty;
            string table = string.Empty;
            if(m_bizMode == BizMode.BUY)
            {
                table = "animal_trace_buy_d";
            }
            else
            {
                table = "animal_trace_sale_d";
            }
            // With slip_midx "10" and slip_seq "2" in BUY mode this becomes SELECT send_yn FROM
            // animal_trace_buy_d WHERE slip_midx = 10 AND slip_seq = 2.
            sqlQuery = " SELECT send_yn FROM " + table + " WHERE slip_midx = " + slip_midx + " AND slip_seq = " + slip_seq;
            System.Data.DataRow row = GVar.Db.GetDataRow(sqlQuery);
            if(row != null && row["send_yn"].ToString() == "Y")
            {
                return true;
            }
            return false;
        }
        // 지정된 상품의 원하는 column을 리턴
        private string LoadProductInfo(string _code,string _column)
    	{
    		string query=string.Empty;
    		// Both arguments go into the SQL as they are: the code unquoted and the column as an
    		// identifier. For example, code "15" with column "prod_wt" reads prod_wt from product
    		// 15. If no product row is found, an empty string is returned.
    		query=string.Format("SELECT {1} FROM product_m WHERE CODE ={0}",_code,_column);
    		System.Data.DataRow dr=GVar.Db.GetDataRow(query);
    		if(dr==null)
    			return string.Empty;
    		return dr[_column].ToString();
    	}
        #endregion
        /// <summary>
        /// Rewrites only the animal_no of the detail record keyed by the row's midx and seq, using
        /// the current Animal_No field. The caller must set Animal_No first, as the validator does
        /// from the selected lookup row.
        /// </summary>
        void Animal_Trace_Update(System.Data.DataRow row)
        {
            string slip_midx = string.Empty;
            slip_midx = row["midx"].ToString();
            string slip_seq = string.Empty;
            slip_seq = row["seq"].ToString();
            AnimalTraceBuyTable tbl = new AnimalTraceBuyTable(GVar.Db);
            tbl.UpdateValueRow("animal_no", slip_midx, slip_seq, Animal_No, m_bizMode, "D");
        }

        void Animal_Trade_In(System.Data.DataRow row, int _midx, int _seq)
        {
        }


        /// <summary>
        /// Builds and inserts a new trace master row for one slip line. The buy trace record is
        /// found through the Animal_buy_midx and Animal_buy_seq fields and supplies the lot, grade,
        /// lot type and butchery number. The office row supplies credentials, the customer row
        /// supplies company data, and the product and its animal category supply part code, name
        /// and weight. Any failed check shows a message and returns before anything is written.
        /// </summary>
        void Animal_Trace_In(System.Data.DataRow row, int _midx, int _seq, string _buy_midx = "",string _buy_seq = "")
        {
            // animal_trace_buy_m info
            string sqlQuery = string.Empty;
            sqlQuery = "SELECT * FROM animal_trace_buy_m AS AT INNER JOIN animal_trace_buy_d AS AD ON AT.midx = AD.midx WHERE AD.slip_midx =" + this.Animal_buy_midx + " AND AD.slip_seq = " + this.Animal_buy_seq;

            System.Data.DataRow buyrow = GVar.Db.GetDataRow(sqlQuery);

            System.Data.DataRow drow;
            string ocode = row["ocode"].ToString();
            drow = new OfficesTable(GVar.Db).GetDataRow(ocode);
            // An animal_type of "1" takes the cattle columns and "2" takes the pig columns. Any
            // other value leaves animal_sale_category, animal_trace_id and animal_trace_pw as an
            // earlier call set them, because they are fields and not locals.
            if (buyrow["animal_type"].ToString() == "1")
            {
                animal_sale_category = drow["animal_sale_category_cattle"].ToString();
                animal_trace_id = drow["animal_trace_id_cattle"].ToString();
                animal_trace_pw = drow["animal_trace_pw_cattle"].ToString();
            }
            else if (buyrow["animal_type"].ToString() == "2")
            {
                animal_sale_category = drow["animal_sale_category_pig"].ToString();
                animal_trace_id = drow["animal_trace_id_pig"].ToString();
                animal_trace_pw = drow["animal_trace_pw_pig"].ToString();
            }
            // Hyphens are removed from the business number, so "123-45-67890" is stored as
            // "1234567890".
            animal_office_comp_sn = drow["comp_sn"].ToString().Replace("-","");
            // A missing ID or service key stops the method. Answering Yes opens the office edit
            // dialog modally, but the method still returns afterwards, so the cell has to be
            // validated again to create the record.
            if(animal_trace_id == "")
            {
                if (MsgBox.ShowYesNo(string.Format("축산물 이력제 아이디가 등록되어 있지 않습니다. 사업장관리를 수정하시겠습니까?"), "사업장관리") == MessageBoxResult.Yes)
                {
                    OfficesSaveWindow win = new OfficesSaveWindow(SaveMode.EDIT);
                    win.Code = drow["code"].ToString();
                    win.Owner = this.Owner;
                    win.ShowDialog();
                }
                return;
            }
            if(animal_trace_pw == "")
            {
                if (MsgBox.ShowYesNo(string.Format("축산물 이력제 서비스키가 등록되어 있지 않습니다. 사업장관리를 수정하시겠습니까?"), "사업장관리") == MessageBoxResult.Yes)
                {
                    OfficesSaveWindow win = new OfficesSaveWindow(SaveMode.EDIT);
                    win.Code = drow["code"].ToString();
                    win.Owner = this.Owner;
                    win.ShowDialog();
                }
                return;
            }
            if (m_bizMode == BizMode.BUY)
            {
                // The BUY branch takes company data from the slip's customer and also checks the
                // place type and, for pigs, the purchase type.
                string ccode = row["ccode"].ToString();
                drow = new CustomersTable(GVar.Db).GetDataRow(ccode);

                string refNo = ccode;
                string ymd = DateTime.Now.ToString("yyyyMMdd");
                string return_yn = "N";
                string corp_no = drow["comp_sn"].ToString();
                string corp_nm = drow["comp_name"].ToString();
                string corp_owner_nm = drow["ceo_name"].ToString();
                string corp_tel = drow["telno"].ToString();
                string corp_addr = drow["addr_m"].ToString();
                // 반출처유형
                string place_nm = drow["place_nm"].ToString();
                string place_name = string.Empty;
                // Both "" and "0" count as not set. Only a real code is turned into a display name
                // through animal_trace_option; otherwise place_name stays empty and fails
                // validation below.
                if (place_nm != "" && place_nm != "0")
                {
                    place_name = FindOptions("place_nm", place_nm);
                }

                // 매입구분 축산업체의 경우 필요 체크
                string type_nm = drow["type_nm"].ToString();
                string type_name = string.Empty;
                if (type_nm != "" && type_nm != "0")
                {
                    type_name = FindOptions("type_nm", type_nm);
                }

                // totWeight and qty both come from the slip quantity. The stored weight is
                // quantity times the product's prod_wt, and a prod_wt of "0" counts as 1. For
                // example, qty 3 with prod_wt 2.5 stores 7.5, and qty 3 with prod_wt 0 stores 3.
                double totWeight = double.Parse(row["qty"].ToString());
                double qty = double.Parse(row["qty"].ToString());
                ProductTable product = new ProductTable(GVar.Db);
                // 고유번호
                string animal_no = Animal_No;
                // 가축부위코드
                //== animal category 읽기
                string pcode = row["pcode"].ToString();
                // A pcode of "0" means no product has been picked for the line yet, so there is no
                // animal code to look up.
                if(pcode == "0")
                {
                    MessageBox.Show("상품을 먼저 등록해야 합니다.");
                    return;
                }
                drow = product.GetDataRow(pcode);
                string animal_code = drow["animal_code"].ToString();
                string part_type = drow["part_type"].ToString();
                double weight = (drow["prod_wt"].ToString() == "0")? 1 : Convert.ToDouble(drow["prod_wt"]);
                string part_cd;
                string part_nm;
                string category_name;
                // The part code, part name and category come from animal_category via the
                // product's animal_code. A blank code and an unknown code both stop with the same
                // message.
                if (animal_code != string.Empty)
                {
                    System.Data.DataRow catrow = GetAnimalCode(animal_code);
                    if (catrow == null)
                    {
                        MessageBox.Show("등록된 부위코드가 없습니다.");
                        return;
                    }
                    part_cd = catrow["code"].ToString();
                    part_nm = catrow["name"].ToString();
                    category_name = catrow["cate1_name"].ToString();
                }
                else
                {
                    MessageBox.Show("등록된 부위코드가 없습니다.");
                    return;
                }
                // The checks run in a fixed order: business number, company name, place type, then
                // purchase type for pig categories only. The first missing value may open the
                // customer editor and ends the method.
                if (!ChkValidCustomers(corp_no, "사업자번호")) return;
                if (!ChkValidCustomers(corp_nm, "상호")) return;
                if (!ChkValidCustomers(place_name, "반출처 유형")) return;
                if (category_name == "돼지" && !ChkValidCustomers(type_name, "매입구분")) return;

                string lot_no = string.Empty;
                // 신규
                AnimalTraceBuyTable tbl = new AnimalTraceBuyTable(GVar.Db);
                // GetNewRow_M supplies an empty master row. midx is then set to DBNull so the new
                // record carries no key copied from the slip.
                System.Data.DataRow val = AnimalTraceBuyTable.GetNewRow_M(row["midx"].ToString(),m_bizMode);
                val["midx"] = DBNull.Value;
                val["pcode"] = row["pcode"].ToString();
                val["scode"] = row["scode"].ToString();
                val["ocode"] = row["ocode"].ToString();
                val["refno"] = refNo;
                val["ymd"] = ymd;
                val["return_yn"] = return_yn;
                val["corp_no"] = corp_no.Replace("-","");
                val["corp_nm"] = corp_nm;
                val["corp_owner_nm"] = corp_owner_nm;
                val["corp_tel"] = corp_tel;
                val["corp_Addr"] = corp_addr;
                val["place_name"] = place_name;
                val["place_nm"] = place_nm;
                val["animal_no"] = animal_no;
                val["part_cd"] = part_cd;
                val["part_nm"] = part_nm;
                // This is the product-weighted amount described above; qty keeps the raw slip
                // quantity.
                val["weight"] = (totWeight * weight).ToString();
                val["qty"] = qty.ToString();
                val["slip_type"] = "2"; // 일반입고로 var
                val["data_creator"] = GVar.LoginUser.UserCode;
                val["slip_midx"] = _midx.ToString();
                val["slip_seq"] = _seq.ToString();
                // On the buy side the cattle category is stored as 1 and every other category as
                // 2. The sale side below uses 0 and 1 instead.
                val["animal_type"] = (category_name == "소") ? 1 : 2;
                val["lot_no"] = buyrow["lot_no"].ToString();
                // Only the exact category names "돼지" and "소" lead to an insert. Any other category
                // builds the row but writes nothing.
                if (category_name == "돼지")
                {
                    // Pig rows get lot_type "P", an empty butchery number and the grade taken from
                    // the buy record.
                    string lot_type = "P";
                    lot_no = "";
                    string grade_cd = buyrow["grade_cd"].ToString();
                    val["but_chery_no"] = lot_no;
                    val["part_type"] = part_type;
                    val["type_nm"] = type_nm;
                    val["totWeight"] = totWeight;
                    val["lot_type"] = lot_type;
                    val["type_name"] = type_name;
                    val["grade_cd"] = grade_cd;
                    tbl.InsertRow(val, BizMode.BUY,false,false);
                }
                else if (category_name == "소")
                {
                    lot_no = "";
                    val["but_chery_no"] = lot_no;
                    val["part_nm"] = part_nm;
                    tbl.InsertRow(val, BizMode.BUY, false, false);
                }
            } else if (m_bizMode == BizMode.SALE)
            {
                // The SALE branch validates only the business number and company name. It does not
                // check for pcode "0" or look up a purchase type, and it takes lot_type from the
                // buy record.
                string ccode = row["ccode"].ToString();
                drow = new CustomersTable(GVar.Db).GetDataRow(ccode);

                string refNo = ccode;
                string ymd = DateTime.Now.ToString("yyyyMMdd");
                string return_yn = "N";
                string corp_no = drow["comp_sn"].ToString();
                string corp_nm = drow["comp_name"].ToString();
                string corp_owner_nm = drow["ceo_name"].ToString();
                string corp_tel = drow["telno"].ToString();
                string corp_addr = drow["addr_m"].ToString();
                // 반출처유형
                string place_nm = drow["place_nm"].ToString();
                string place_name = string.Empty;
                if (place_nm != "" && place_nm != "0")
                {
                    place_name = FindOptions("place_nm", place_nm);
                }

                double totWeight = double.Parse(row["qty"].ToString());
                double qty = double.Parse(row["qty"].ToString());
                

                ProductTable product = new ProductTable(GVar.Db);
                // 고유번호
                string animal_no = Animal_No;
                // 가축부위코드

                //== animal category 읽기
                string pcode = row["pcode"].ToString();
                drow = product.GetDataRow(pcode);
                string animal_code = drow["animal_code"].ToString();
                string part_type = drow["part_type"].ToString();
                double weight = (drow["prod_wt"].ToString() == "0")? 1 : Convert.ToDouble(drow["prod_wt"]);

                // The lot type, and for pigs the butchery number and grade, come from the buy
                // record found at the top. This ties the sale entry to the lot it was bought
                // under.
                string lot_type = buyrow["lot_type"].ToString();
                string part_cd;
                string part_nm;
                string category_name;
                if (animal_code != string.Empty)
                {
                    System.Data.DataRow catrow = GetAnimalCode(animal_code);
                    part_cd = catrow["code"].ToString();
                    part_nm = catrow["name"].ToString();
                    category_name = catrow["cate1_name"].ToString();
                }
                else
                {
                    MessageBox.Show("등록된 부위코드가 없습니다.");
                    return;
                }
                if (!ChkValidCustomers(corp_no, "사업자번호")) return;
                if (!ChkValidCustomers(corp_nm, "상호")) return;

                // 신규
                AnimalTraceBuyTable tbl = new AnimalTraceBuyTable(GVar.Db);
                System.Data.DataRow val = AnimalTraceBuyTable.GetNewRow_M(row["midx"].ToString(),m_bizMode);
                val["midx"] = DBNull.Value;
                val["pcode"] = row["pcode"].ToString();
                val["scode"] = row["scode"].ToString();
                val["ocode"] = row["ocode"].ToString();
                val["ccode"] = row["ccode"].ToString();
                 
                val["refno"] = refNo;
                val["part_type"] = part_type;
                val["ymd"] = ymd;
                val["return_yn"] = return_yn;
                val["corp_no"] = corp_no.Replace("-","");
                val["corp_nm"] = corp_nm;
                val["corp_owner_nm"] = corp_owner_nm;
                val["corp_tel"] = corp_tel;
                val["corp_Addr"] = corp_addr;
                val["place_nm"] = place_nm;
                val["place_name"] = place_name;
                // On the sale side totWeight and weight both hold the weighted amount, so qty 4
                // with prod_wt 0.5 stores 2 in both.
                val["totWeight"] = (totWeight * weight).ToString();
                val["weight"] = (totWeight * weight).ToString();
                val["qty"] = qty.ToString();
                val["data_creator"] = GVar.LoginUser.UserCode;
                val["part_cd"] = part_cd;
                val["animal_no"] = animal_no;
                val["part_nm"] = part_nm;
                val["slip_type"] = "12"; // 일반출고 var
                val["slip_midx"] = _midx.ToString();
                val["slip_seq"] = _seq.ToString();
                val["animal_type"] = (category_name == "소") ? 0 : 1; // 0: 소, 1: 돼지
                val["lot_type"] = lot_type;
                
                // Pig rows also carry the buy record's butchery number and grade before the
                // insert.
                if (category_name == "돼지")
                {
                    string but_chery_no;
                    string grade_cd = buyrow["grade_cd"].ToString();
                    val["lot_type"] = lot_type;
                    but_chery_no = buyrow["but_chery_no"].ToString(); ;
                    val["but_chery_no"] = but_chery_no;
                    val["grade_cd"] = grade_cd;
                    tbl.InsertRow(val, BizMode.SALE, false, false);

                }
                else if (category_name.Contains("소"))
                {
                    tbl.InsertRow(val, BizMode.SALE, false, false);
                }
            }
        }
        /// <summary>
        /// Treats "", null and "0" as missing. In that case it asks whether to open the customer
        /// editor for the current fbCustomer code in the current business mode. It returns false
        /// even after the editor closes, so the caller stops and the user must try again.
        /// </summary>
        private bool ChkValidCustomers(string column, string kColumn)
        {
            string strMsg = string.Format("{0}가 없습니다. 거래처 정보에 등록하시겠습니까?", kColumn);
            if (column == "" || column == null || column == "0")
            {
                if (MsgBox.ShowYesNo(strMsg, kColumn,true) == MessageBoxResult.Yes)
                {
                    var win = new CustomersSaveWindow(SaveMode.EDIT,false)
                    {
                        Code = this.fbCustomer.Code,
                        Owner = this.Owner,
                        BizType = m_bizMode
                    };
                    win.ShowDialog();
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Turns an option code into its display name. The value is left-padded with zeros to six
        /// characters, so "12" is matched as "000012". Only options whose num1 is above zero are
        /// searched, and single quotes are doubled. An empty string is returned when no row matches
        /// or its name is empty.
        /// </summary>
        private string FindOptions(string code, string value1)
        {
            string query;
            string value = value1.PadLeft(6, '0');
            query = "SELECT name FROM animal_trace_option ";
            query += string.Format("where code = '{0}' and num1 >0 and VALUE1 = '{1}' ", code.Replace("'", "''"), value.Replace("'", "''"));

            System.Data.DataRow row = GVar.Db.GetDataRow(query);
            string name = string.Empty;
            if (row == null || string.IsNullOrEmpty(row["name"].ToString()))
            {
                name = string.Empty;
            }
            else
            {
                name = row["name"].ToString();
            }
            return name;
        }

        /// <summary>
        /// Returns the animal_category row for the code, or null when none matches. Callers read
        /// code, name and cate1_name from it, and cate1_name decides between the pig and cattle
        /// handling.
        /// </summary>
        private DataRow GetAnimalCode(string AnimalCode)
        {
            string sql = string.Empty;
            sql = "SELECT CODE,CODE2, NAME, cate1_name,cate2_name FROM animal_category ";
            sql += string.Format("WHERE CODE ='{0}'",AnimalCode.Replace("'", "''"));
            return GVar.Db.GetDataRow(sql);
        }
        #endregion
        #region col_pig_no Validate
        /// <summary>
        /// Runs only when the trace add-on is enabled. It stores the row's product code and name in
        /// sel_pcode and sel_pname for the lookup window, then branches on m_bizMode. Every path
        /// that reaches the end refreshes the sheet and resets m_bizMode; the early returns skip
        /// both.
        /// </summary>
        private void col_pig_no_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                // 정보추출
                string selected = (e.Value == null) ? string.Empty : e.Value.ToString();
                DataRow curRow = ((DataRowView)e.Row).Row;
                int midx = 0;
                int seq = 0;
                string retrun_yn = string.Empty;
                string old_animal_no = string.Empty;
                bool found = false;
                sel_pcode = int.Parse(curRow["pcode"].ToString());
                sel_pname = curRow["pname"].ToString();
                // A line whose trace record is already sent cannot change. Turning off the
                // forced-change flag and hiding the editor drops the edit before the value is
                // committed.
                if (!string.IsNullOrEmpty(curRow["midx"].ToString()) && !string.IsNullOrEmpty(curRow["seq"].ToString()) && Animal_Trace_SendYN(curRow["midx"].ToString(), curRow["seq"].ToString()))
                {
                    MessageBox.Show("이미 신고한 이력은 수정이 불가합니다. \n");
                    m_bForceCellValueChanged = false;
                    dataGrid1.View.HideEditor();

                    return;
                }

                // Grid row handles and list indexes can differ when the grid is sorted or grouped,
                // so m_dtTableDet is always addressed by the list index cRow.
                int cRow = (int)dataGrid1.GetListIndexByRowHandle(e.RowHandle);

                bool bFlag = false;

                // bFlag marks a row that already has an animal_midx value. On SALE it chooses
                // between updating the existing record and creating a new one; on BUY it chooses
                // AnimalNoButtonClick over the entry dialog.
                if (curRow["animal_midx"].ToString() != "")
                {
                    bFlag = true;
                }

                if (m_bizMode == BizMode.SALE)
                {
                    if(sel_pcode != 0)
                    {
                        // A product whose animal type comes back as 0 is rejected. A pcode of 0
                        // skips this check because no product is chosen yet.
                        if (GetAnimalType(sel_pcode.ToString()) == 0)
                        {
                            MsgBox.ShowError("축산물만 등록이 가능합니다.");
                            return;
                        }
                    }
                    double qty = string.IsNullOrEmpty(curRow["qty"].ToString()) ? 0 : double.Parse(curRow["qty"].ToString());
                    
                    // The lookup returns false when the user cancels and no Animal_No was pending;
                    // the edit then ends with nothing changed.
                    if (!loadAnimalNumberWindow(selected,qty))
                    {                        
                        return;
                    }
                    // The animal number is captured before the product is filled in, so a change
                    // can be detected afterwards.
                    old_animal_no = m_dtTableDet.Rows[cRow]["animal_no"].ToString();
                    // 물품 수동입력
                    if (sel_dataRow == null)
                    {
                        m_bForceCellValueChanged = false;
                        dataGrid1.View.HideEditor();
                        if (dataGrid1.IsEnterKeyPressed)
                        {
                            dataGrid1.StayCurrentCell(e);
                        }
                        return;
                    }
                    // 물품 찾기 
                    if (GetProductFindWindowResult(sel_dataRow,System.Convert.ToInt32(sel_dataRow["pcode"].ToString())))
                    {
                        if (!InputProduct(cRow, m_prodFindedTable.Rows[0], false))
                        {
                            m_bForceCellValueChanged = false;
                            dataGrid1.View.HideEditor();
                            dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                            tableView1.FocusedRowHandle = cRow;

                            if (tableView1.ActiveEditor == null)
                                tableView1.ShowEditor(true);
                        }
                        else
                        {
                            // For an existing row, EndEdit plus AcceptChanges leaves it Unchanged.
                            // A new row first needs AcceptChanges because SetAdded is only allowed
                            // on an Unchanged row, and marking it Added makes the later save
                            // insert it.
                            if (bFlag)
                            {
                                m_dtTableDet.Rows[cRow].EndEdit();
                                m_dtTableDet.Rows[cRow].AcceptChanges();
                            }
                            else
                            {
                                m_dtTableDet.Rows[cRow].AcceptChanges();
                                m_dtTableDet.Rows[cRow].SetAdded();
                            }

                            // isCellValueChangedNotEvent stops the grid's own change handling
                            // while the animal number and product values are written, and it is
                            // cleared again right after.
                            dataGrid1.isCellValueChangedNotEvent = true;
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_animal_no, sel_dataRow["animal_no"].ToString());
                            
                            ProdCellValueChanged(cRow, m_dtTableDet.Rows[cRow], m_prodFindedTable);
                            dataGrid1.isCellValueChangedNotEvent = false;
                            // found becomes true when a product is set and the animal number
                            // changed. It also becomes true when the number is still empty but the
                            // selected row has one; for example, old "" and new "" with selected
                            // "A1" sets found.
                            if (m_dtTableDet.Rows[cRow]["pcode"].ToString() != "0")
                            {
                                if (old_animal_no != m_dtTableDet.Rows[cRow]["animal_no"].ToString())
                                {
                                    found = true;
                                }
                                else if (string.IsNullOrEmpty(m_dtTableDet.Rows[cRow]["animal_no"].ToString()) && !string.IsNullOrEmpty(sel_dataRow["animal_no"].ToString()))
                                {
                                    found = true;
                                }
                            }
                        }
                    }
                    {
                        if (found)
                        {
                            // Animal_No is set here because Animal_Trace_In and
                            // Animal_Trace_Update read the number from that field. The quantity
                            // cell also takes the selected record's qty.
                            Animal_No = sel_dataRow["animal_no"].ToString();
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, double.Parse(sel_dataRow["qty"].ToString()));
                            // Slip keys are only taken from a saved line, meaning a non-empty midx
                            // and a seq above zero. Otherwise midx and seq stay 0.
                            if (curRow != null && !string.IsNullOrEmpty(curRow["midx"].ToString()) && int.Parse(curRow["seq"].ToString()) > 0)
                            {
                                midx = int.Parse(curRow["midx"].ToString());
                                seq = int.Parse(curRow["seq"].ToString());
                                retrun_yn = curRow["return_yn"].ToString();
                            }
                            if (bFlag)
                            {
                                if (!string.IsNullOrEmpty(old_animal_no))
                                {
                                    // 축종 변경에 대한 체크
                                    if (curRow["animal_type"].ToString() != sel_dataRow["animal_type"].ToString())
                                    {
                                        AnimalTraceBuyTable tracetable = new AnimalTraceBuyTable(GVar.Db);
                                        AnimalTradeBuyTable tradetable = new AnimalTradeBuyTable(GVar.Db);
                                        AnimalEggTradeBuyTable eggtable = new AnimalEggTradeBuyTable(GVar.Db);
                                        // 기존껀 삭제
                                        switch (int.Parse(curRow["animal_type"].ToString()))
                                        {
                                            case 1: // 우육
                                            case 2: // 돈육
                                                if (tracetable.AnimalTrace_Delete(m_bizMode, midx.ToString(), seq.ToString(), retrun_yn) == false) return;
                                                break;
                                            case 3: // 우수당
                                                if (tradetable.AnimalTrace_Delete(m_bizMode, midx.ToString(), seq.ToString()) == false) return;
                                                break;
                                            case 4: // 계란당
                                                if (eggtable.AnimalTrace_Delete(m_bizMode, midx.ToString(), seq.ToString()) == false) return;
                                                break;
                                        }
                                        // 새로 생성
                                        curRow["ccode"] = fbCustomer.Code;
                                        switch (int.Parse(sel_dataRow["animal_type"].ToString()))
                                        {
                                            case 1: // 우육
                                            case 2: // 돈육
                                                Animal_Trace_In(sel_dataRow, midx, seq);
                                                break;
                                            case 3: // 우수당
                                                AnimalTradeBuyTable tbl3 = new AnimalTradeBuyTable(GVar.Db);
                                                sel_dataRow["slip_midx"] = midx;
                                                sel_dataRow["slip_seq"] = seq;
                                                tbl3.InsertRow(sel_dataRow, BizMode.SALE, false, false);
                                                break;
                                            case 4: // 계란당
                                                AnimalEggTradeBuyTable tbl4 = new AnimalEggTradeBuyTable(GVar.Db);
                                                sel_dataRow["slip_midx"] = midx;
                                                sel_dataRow["slip_seq"] = seq;
                                                tbl4.InsertRow(sel_dataRow, BizMode.SALE, false, false);
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // With the same type, 1 and 2 only rewrite the animal
                                        // number, while 3 and 4 rewrite the whole trade or egg row
                                        // under the slip keys. Any other type returns before the
                                        // shared state is cleared.
                                        if (sel_dataRow["animal_type"].ToString() == "1" || sel_dataRow["animal_type"].ToString() == "2")
                                        {
                                            Animal_Trace_Update(curRow);
                                        }
                                        else if (sel_dataRow["animal_type"].ToString() == "3")
                                        {
                                            AnimalTradeBuyTable tbl3 = new AnimalTradeBuyTable(GVar.Db);
                                            sel_dataRow["slip_midx"] = midx;
                                            sel_dataRow["slip_seq"] = seq;
                                            if (m_bizMode == BizMode.SALE)
                                            {
                                                sel_dataRow["dealtype"] = "261001";
                                            }
                                            else
                                            {
                                                sel_dataRow["dealtype"] = "261002";
                                            }
                                            tbl3.UpdateRow(sel_dataRow, BizMode.SALE, false, DataInputPath.NONE);
                                        }
                                        else if (sel_dataRow["animal_type"].ToString() == "4")
                                        {
                                            AnimalEggTradeBuyTable tbl4 = new AnimalEggTradeBuyTable(GVar.Db);
                                            sel_dataRow["slip_midx"] = midx;
                                            sel_dataRow["slip_seq"] = seq;
                                            tbl4.UpdateRow(sel_dataRow, BizMode.SALE, false, DataInputPath.NONE);
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                }
                                else if (sel_dataRow != null)
                                {
                                    sel_dataRow["ccode"] = fbCustomer.Code;
                                    if (sel_dataRow["animal_type"].ToString() == "1" || sel_dataRow["animal_type"].ToString() == "2")
                                    {
                                        Animal_Trace_In(sel_dataRow, midx, seq);
                                    }
                                    else if (sel_dataRow["animal_type"].ToString() == "3")
                                    {
                                        AnimalTradeBuyTable tbl3 = new AnimalTradeBuyTable(GVar.Db);
                                        sel_dataRow["slip_midx"] = midx;
                                        sel_dataRow["slip_seq"] = seq;
                                        tbl3.InsertRow(sel_dataRow, BizMode.SALE, false, false);
                                    }
                                    else if (sel_dataRow["animal_type"].ToString() == "4")
                                    {
                                        AnimalEggTradeBuyTable tbl4 = new AnimalEggTradeBuyTable(GVar.Db);
                                        sel_dataRow["slip_midx"] = midx;
                                        sel_dataRow["slip_seq"] = seq;
                                        tbl4.InsertRow(sel_dataRow, BizMode.SALE, false, false);
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                            }
                            else if (sel_dataRow != null)
                            {
                                // This is a row with no animal_midx. The new record takes the
                                // form's customer code and the same type dispatch as above.
                                sel_dataRow["ccode"] = fbCustomer.Code;
                                if (sel_dataRow["animal_type"].ToString() == "1" || sel_dataRow["animal_type"].ToString() == "2")
                                {
                                    Animal_Trace_In(sel_dataRow, midx, seq);
                                }
                                else if (sel_dataRow["animal_type"].ToString() == "3")
                                {
                                    AnimalTradeBuyTable tbl3 = new AnimalTradeBuyTable(GVar.Db);
                                    sel_dataRow["slip_midx"] = midx;
                                    sel_dataRow["slip_seq"] = seq;
                                    tbl3.InsertRow(sel_dataRow, BizMode.SALE, false, false);
                                }
                                else if (sel_dataRow["animal_type"].ToString() == "4")
                                {
                                    AnimalEggTradeBuyTable tbl4 = new AnimalEggTradeBuyTable(GVar.Db);
                                    sel_dataRow["slip_midx"] = midx;
                                    sel_dataRow["slip_seq"] = seq;
                                    tbl4.InsertRow(sel_dataRow, BizMode.SALE, false, false);
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }
                    // Clearing Animal_No here keeps the next lookup from taking the pending-number
                    // path in loadAnimalNumberWindow.
                    Animal_No = string.Empty;
                    old_animal_no = string.Empty;
                }
                else if (m_bizMode == BizMode.BUY)
                {
                    // On BUY, an existing record goes through AnimalNoButtonClick. A new one is
                    // entered in AnimalNumberSaveWindow, stored, and then reflected in the animal
                    // stock table.
                    if (bFlag)
                    {
                        AnimalNoButtonClick();
                        Animal_No = string.Empty;
                    }
                    else
                    {
                        var win = new AnimalNumberSaveWindow(SaveMode.ADDNEW);
                        win.Owner = this.Owner;
                        win.Ccode = fbCustomer.Code;
                        win.BizType = m_bizMode;
                        win.Slip_Midx = curRow["midx"].ToString();
                        win.Slip_Seq = curRow["seq"].ToString();
                        win.pcode = curRow["pcode"].ToString();

                        // The dialog is filled with the pending Animal_No if there is one,
                        // otherwise with the number already on the row.
                        if(Animal_No == string.Empty)
                        {
                            win.AnimalNo = curRow["animal_no"].ToString();
                        }
                        else
                        {
                            win.AnimalNo = Animal_No;
                        }
                        win.m_qty = double.Parse(curRow["qty"].ToString());
                        var bRet = win.ShowDialog();
                        // ShowDialog returns a nullable bool; null or false means the dialog was
                        // cancelled and nothing is stored.
                        if (bRet == null || bRet == false)
                            return;

                        if (win.IsChangeQty)
                        {
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, win.m_NewQty.ToString());
                        }
                        // Only the first row of the dialog's table is used. It gets the slip
                        // line's product, store, office and customer codes plus the slip keys
                        // before it is inserted.
                        DataTable dtAnimal = win.am_dt_table;
                        dtAnimal.Rows[0]["pcode"] = curRow["pcode"].ToString();
                        dtAnimal.Rows[0]["scode"] = curRow["scode"].ToString();
                        dtAnimal.Rows[0]["ocode"] = curRow["ocode"].ToString();
                        dtAnimal.Rows[0]["ccode"] = curRow["ccode"].ToString();
                        dtAnimal.Rows[0]["slip_midx"] = win.Slip_Midx;
                        dtAnimal.Rows[0]["slip_seq"] = win.Slip_Seq;
                        // Quantity text other than "1.00" is copied to the qty cell, so text like
                        // "2.50" sets the quantity to 2.5.
                        if (win.txtQty.Text != "1.00")
                        {
                            dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, double.Parse(win.txtQty.Text));
                        }
                        // 1 ~ 332은 개체 생성
                        // 333 ~ 357은 이력관리우수축산물 생성
                        // 358 ~ 364는 계란 생성
                        if (int.Parse(dtAnimal.Rows[0]["parent_code1"].ToString()) < 333)
                        {
                            // The parent_code1 value picks the target table; 120 goes here, 340 to
                            // the trade table and 360 to the egg table.
                            new AnimalTraceBuyTable(GVar.Db).InsertRow(dtAnimal.Rows[0], BizMode.BUY);
                        }
                        else if (int.Parse(dtAnimal.Rows[0]["parent_code1"].ToString()) >= 333 && int.Parse(dtAnimal.Rows[0]["parent_code1"].ToString()) < 358)
                        {
                            if (m_bizMode == BizMode.BUY)
                            {
                                dtAnimal.Rows[0]["dealtype"] = "261001";
                            }
                            else
                            {
                                dtAnimal.Rows[0]["dealtype"] = "261002";
                            }
                            new AnimalTradeBuyTable(GVar.Db).InsertRow(dtAnimal.Rows[0], BizMode.BUY);
                        }
                        else
                        {
                            // Every parent_code1 of 358 or more lands here, including values above
                            // the range the comment names.
                            new AnimalEggTradeBuyTable(GVar.Db).InsertRow(dtAnimal.Rows[0], BizMode.BUY);
                        }

                        // The stock row is kept in step with the line. If a row is found and the
                        // animal number is now empty, it is deleted, animal_midx is cleared and
                        // the line is accepted so it does not show as modified. If a row is found
                        // and the number is set, it is updated; if none is found, one is inserted.
                        DataRow dr = null;
                        curRow["animal_no"] = dtAnimal.Rows[0]["animal_no"];
                        curRow["qty"] = dtAnimal.Rows[0]["qty"];
                        if (AnimalStockTable.GetaniStockRow(GVar.Db, 1, curRow, out dr))
                        {
                            if (curRow["animal_no"].ToString() == "")
                            {
                                AnimalStockTable.DBDeleteMain(GVar.Db, int.Parse(dr["midx"].ToString()));
                                curRow["animal_midx"] = DBNull.Value;
                                curRow.AcceptChanges();
                            }
                            else
                            {
                                AnimalStockTable.DBUpdateMain(GVar.Db, 1, curRow, dr);
                            }
                        }
                        else
                        {
                            AnimalStockTable.DBInsertMain(GVar.Db, 1, curRow);
                        }
                    }
                }
                // RefreshSheetKeep runs after either mode finishes. m_bizMode is then set back
                // from _ucBizMode, so later calls see that value whatever it was changed to in
                // between.
                RefreshSheetKeep(-1,false);
                m_bizMode = _ucBizMode;
            }

        }
        #endregion

        #region Animal_Number_Load        
        // 가축번호 읽기
        private bool loadAnimalNumberWindow(string animal_no = null,double qty = 0)
        {
            // Opens the trace-number search for the login office, filtered by the current product,
            // name and quantity. If Animal_No is already set when the window closes, it is cleared
            // and true is returned with the window's row, which may be null; the validator treats
            // null as manual entry. Otherwise a returned row sets Animal_No and sel_dataRow. No
            // row and no number returns false.
            var p = new LoadAnimalNumberWindow.Params(animal_no);
            p.Ocode = GVar.LoginUser.OfficeCode;
            p.Pcode = sel_pcode;
            p.Pname = sel_pname;
            p.Qty = qty;
            var dr = DbObject.TableBase.ShowFindWindow(new AnimalTraceBuyTable.DataFind(), p, Window.GetWindow(this));
            if(Animal_No != string.Empty)
            {
                Animal_No = string.Empty;
                sel_dataRow = dr;
                return true;
            }
            else if (dr != null)
            {
                Animal_No = dr["animal_no"].ToString();
                sel_dataRow = dr;
                return true;
            }

            return false;
        }

        private bool LoadRenlevikUdiListWindow(string udi,bool _IsAllowAddNew = true)
        {
            var p = new LoadRenlevikUdiListWindow.Params(udi);
            p.Ocode = GVar.LoginUser.OfficeCode;
            p.FindText = udi;
            p.IsAllowAddNew = _IsAllowAddNew;

            return true;
        }
        #endregion
        #region chkAnimal_Type
        /// <summary>
        /// Returns the master animal_type for the detail row with these slip keys, reading the buy
        /// tables in BUY mode and the sale tables otherwise, or 0 when there is no match. For
        /// example, slip 10 and seq 2 in SALE mode reads the sale master joined through the sale
        /// detail.
        /// </summary>
        private int chkAnimal_Type(int slip_midx,int slip_seq)
        {
            string sqlQuery = string.Empty;
            if(m_bizMode == BizMode.BUY)
            {
                sqlQuery += string.Format(" SELECT AT.animal_type FROM animal_trace_buy_m as AT ");
                sqlQuery += string.Format(" INNER JOIN animal_trace_buy_d AS AD ");
            }
            else
            {
                sqlQuery += string.Format(" SELECT AT.animal_type FROM animal_trace_sale_m as AT ");
                sqlQuery += string.Format(" INNER JOIN animal_trace_sale_d AS AD ");
            }
            sqlQuery += string.Format("ON AT.midx = AD.midx WHERE AD.slip_midx = {0} AND AD.slip_seq = {1}",slip_midx,slip_seq);            
            System.Data.DataRow row;
            row = GVar.Db.GetDataRow(sqlQuery);
            if(row != null)
            {
                return int.Parse(row["animal_type"].ToString());
            }
            return 0;
        }
        #endregion
    }
}
#pragma warning restore 1591
