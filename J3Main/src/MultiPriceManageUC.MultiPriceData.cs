/*
 * Loads the office's products into dataGrid1, lays each selected multi-price slot beside them as
 * numbered column groups (ocodeN, seqN, priceN, nidxN and so on), and saves each cell edit back to
 * multi_price. Select_Base builds the product query and fills m_dtTable, setting m_iMinCode and
 * m_iMaxCode. Add_Multi_Basic then writes each slot's key values, and Add_Multi_Value copies the
 * stored prices into them, so the three must run in that order. A cell edit goes through
 * dataview_CellValueChanged, which recomputes the derived columns in DispRealMPriceInfo and then
 * saves through Save_Multi_Price, AssignData and DbInsert or DbUpdate. Is_Save_type and
 * Is_Save_New_Add_type stay false while the code writes cells itself, so those writes are not
 * saved again.
 */
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Charts;
using MjWpfControls;
using System.Speech.Synthesis;
using J3Main.UserControls;
using System.Windows.Resources;
using J3Main.Properties;
using MjLib.Email;
using BCrypt.Net;
using Microsoft.Win32;

namespace J3Main
{
    /// <summary>
    /// MultiPriceManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MultiPriceManageUC : MdiChildCommon
    {
        #region Get Sql
        /// <summary>
        /// Lists the price slots for Biz_type in seq order, giving a blank pricename a fixed label
        /// followed by its seq; when m_iMultiPriceSeq is above 0, only that one slot is returned.
        /// </summary>
        string GetSqlMutilPriceName()
        {
            string strSql = string.Empty;
            strSql = " select seq, ";
            strSql += " CASE pricename WHEN '' THEN CONCAT('다중단가', CAST(seq AS CHAR)) ELSE pricename END AS pricename ";
            strSql += " from multi_price_name  ";
            strSql += "  where ";
            strSql += "  biztype = " + Biz_type.ToString();
            if (m_iMultiPriceSeq > 0)
                strSql += " and seq = " + m_iMultiPriceSeq.ToString();
            strSql += "  order by seq asc ";
            return strSql;
        }


        // 상품 정보 가져오기
        string GetSqlSelect_Product()
        {
            string strSql = string.Empty;
            strSql = " select ";
            strSql += " a.code, a.code1, a.name, a.norm, a.code2, a.packqty, b.buyprice,";
            strSql += " a.set_yn , ";
            strSql += " b.saleprice, b.baseprice, a.pce_bcode1, 0 as min_optimum_qty,";
            strSql += " 0 as max_optimum_qty, a.data_created, a.data_creator, b.data_updated, b.data_updater, a.hidden, b.ocode ";
            strSql += " , g.name AS maker_code_name ";
            strSql += " , a.remarks AS prod_remarks";
            strSql += " , a.unit";
            if (GVar.ConfigDB.AddonTalderio815)
            {
                strSql += ", a.eord_hidden";
            }
            strSql += " from ";
            // The opening parentheses must match the joins that close them. The base "(((" is
            // closed by product_d, product_category and product_maker, the office-category "(" by
            // its INNER JOIN, and this "(" by the LEFT JOIN below, so each pair must keep the same
            // condition.
            if (cmbPriceIs.SelectedIndex != 0)
                strSql += " (";

            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
                strSql += " (";

            strSql += " (((product_m as a ";
            strSql += " inner join product_d as b  on a.code = b.pcode) ";
            strSql += " inner join product_category as c on a.prod_cate_code = c.code) ";
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
                strSql += " INNER JOIN office_x_product_category as i on c.code = i.prod_cate_code)";

            strSql += " INNER JOIN product_maker as g on a.maker_code = g.code)";
            if (cmbPriceIs.SelectedIndex != 0)
            {
                // The derived table m holds one row per pcode that has any multi_price in this
                // office and Biz_type, limited to the fixed seq or to seq up to the selected slot
                // count. GROUP BY keeps the join from repeating products, and Select_Base filters
                // on whether m.m_pcode is null.
                strSql += " LEFT JOIN (SELECT pcode as m_pcode FROM multi_price WHERE ";
                strSql += " ocode = " + GVar.LoginUser.OfficeCode.ToString();
                strSql += " AND biztype = " + Biz_type.ToString();
                if (m_iMultiPriceSeq > 0) {
                    strSql += " AND seq = " + m_iMultiPriceSeq.ToString();
                }
                else {
                    strSql += " AND seq <= " + cmbMultiNumber.SelectedValue?.ToString();
                }
                strSql += " GROUP BY pcode) AS m on a.code = m.m_pcode) ";
            }
            return strSql;
        }
        // 다중단가 정보 가져오기
        string GetSqlSelect_Multi_Price()
        {
            string strSql = string.Empty;
            strSql = "";
            // Aliases data_updated_multi and data_updater_multi keep the price row's audit fields
            // apart from the product's; Add_Multi_Value copies those two into the slot columns.
            strSql += " select a.code, b.nidx, b.ocode, b.biztype, b.pcode, b.seq, b.price, b.price_type, ";
            strSql += " a.set_yn, g.name AS maker_code_name, a.remarks AS prod_remarks, ";
            strSql += " b.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater, b.data_updated AS data_updated_multi,  "; 
            strSql += " CONCAT(e.name, ' (', e.code, ')') AS data_updater_multi ";
            strSql += " from ";
            strSql += " product_m as a ";
            // The office limit sits in the ON clause, so products without a price row still come
            // back with null b columns until Add_Multi_Value drops them.
            strSql += " left join multi_price as b on (a.code = b.pcode AND b.ocode = " + GVar.LoginUser.OfficeCode + ")";
            strSql += " inner join product_category as c on a.prod_cate_code = c.code ";
            strSql += " inner join product_d as d on (a.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode + ")";
            strSql += " inner join product_maker as g on (a.maker_code = g.code )";
            strSql += " left JOIN employees AS e ON (b.data_updater = e.code)";
            return strSql;
        }

        #endregion

        /// <summary>
        /// Builds the product list query from the filter controls, replaces m_dtTable with the
        /// result and records its first and last product code.
        /// </summary>
        void Select_Base()
        {
            string strSql = GetSqlSelect_Product();
            string strFind = string.Empty;
            
            // 검색
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                strFind += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";


            #region 상품 검색조건
            // 제품
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    strFind += " AND a.code = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    strFind += " AND a.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
            }
            else
            {
                strFind += string.Format(" AND a.code  {0}", fbProduct.ResultMutiCode);
            }

            // 거래처

            if (fbCustomer.Code != string.Empty)
            {
                strFind += string.Format(" AND b.cust_buy_code_d = {0}", fbCustomer.Code);
            }

            
            // Unchecked shows only visible products; checked shows hidden ones too but always
            // leaves out code 1.
            if (chkHidden.IsChecked == false)
                strFind += string.Format(" AND a.hidden = {0}", 0);
            else
                strFind += " AND a.code <> 1";

            // A value of -1 means no category filter; any other value matches c.code2 by prefix.
            if (int.Parse(cmbProduct.SelectedValue.ToString()) != -1)
            {
                strFind += " AND c.code2 like  '" + cmbProduct.SelectedValue?.ToString() + "%' ";
            }

            if (cmbProdCateGroup1.SelectedIndex > 0)
            {
                strFind += string.Format(" AND a.prod_cate_code2 = {0}", cmbProdCateGroup1.SelectedValue);
            }

            if (cmbProdCateGroup2.SelectedIndex > 0)
            {
                strFind += string.Format(" AND a.prod_cate_code3 = {0}", cmbProdCateGroup2.SelectedValue);
            }

            #endregion

            strSql += " WHERE b.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            // Index 1 keeps products that have a matching multi price and index 2 those that have
            // none; index 0 adds no m join, so m must not be referenced then.
            if (cmbPriceIs.SelectedIndex == 1) {
                strSql += " AND m.m_pcode is not null";
            }
            else if (cmbPriceIs.SelectedIndex == 2) {
                strSql += " AND m.m_pcode is null";
            }
            
            if (m_bOfficeProdView)
            {
                strFind += " AND b.hidden = 0";
            }

            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                strFind += " AND i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            // e주문 숨김 제품 미설정 표시여부
            if (GVar.ConfigDB.AddonTalderio815) {
                if (chkEOrdHidden.IsChecked == false)
                    strFind += " AND a.eord_hidden = 0";
            }

            if (strFind != string.Empty)
                strSql += strFind;

            strSql += " ORDER BY a.code";

            // The limit is applied after ORDER BY, so it keeps the lowest codes.
            if (searchLimitBox.IsChecked)
            {
                strSql = GVar.Db.MakeSqlLimit(strSql, searchLimitBox.GetIntValue());
            }

            // 목록을 지워준다.
            if(m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(strSql, true);
            dataGrid1.ItemsSource = m_dtTable;

            // An empty result sets the code range to 0, which Add_Multi_Value reads as no range
            // filter.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

                m_iMinCode = 0;
                m_iMaxCode = 0;

                dataGrid1.View.Focus();
            }

            if (m_dtTable.Rows.Count > 0)
            {
                // The first and last rows hold the smallest and largest codes because of ORDER BY
                // a.code; Add_Multi_Value turns them into a BETWEEN filter.
                m_iMinCode = GMod.ConvertToInt(m_dtTable.Rows[0]["code"].ToString());
                m_iMaxCode = GMod.ConvertToInt(m_dtTable.Rows[m_dtTable.Rows.Count - 1]["code"].ToString());
                dataGrid1.View.Focus();
            }
        }
        /// <summary>
        /// For every row and every slot 1..N, writes the slot's office, business type, seq and
        /// default price type. With N = 3 and no fixed seq, seq1..seq3 become 1, 2, 3; with a fixed
        /// m_iMultiPriceSeq every slot gets that same seq.
        /// </summary>
        void Add_Multi_Basic()
        {
            int iRow_Count = m_dtTable.Rows.Count;
            int iMultiPriceSelValue = int.Parse(cmbMultiNumber.SelectedValue.ToString()); // 콤보박스에 선택된 값;
            for (int i = 0; i < iRow_Count; i++)
            {
                for (int j = 1; j <= iMultiPriceSelValue; j++)
                {
                    DataRow DataRow = m_dtTable.Rows[i];
                    DataRow["ocode" + j.ToString()]         = GVar.LoginUser.OfficeCode;
                    DataRow["biztype" + j.ToString()]       = Biz_type; // 0: 매입, 1: 매출
                    if (m_iMultiPriceSeq > 0) {
                        DataRow["seq" + j.ToString()] = m_iMultiPriceSeq;
                    }
                    else {
                        DataRow["seq" + j.ToString()] = j;
                    }
                    DataRow["price_type" + j.ToString()]    = cmbDefMType.SelectedIndex;   // 코드 1, 2, 3|0: 단가, 1:마진, 2:마진율
                }
            }
        }

        /// <summary>
        /// Loads the stored multi_price rows under the same filters and copies each into the slot
        /// of m_dtTable whose seqN and Biz_type match.
        /// </summary>
        void Add_Multi_Value()
        {
            int iRow_Count;

            #region Select QUERY
            string strSql = GetSqlSelect_Multi_Price();
            string strFind = string.Empty;
            // 검색
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                strFind += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";

            // 제품
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    strFind += " AND a.code = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    strFind += " AND a.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
            }
            else
            {
                strFind += string.Format(" AND a.code  {0}", fbProduct.ResultMutiCode);
            }


            // 거래처
            if (fbCustomer.Code != string.Empty)
            {
                strFind += string.Format(" AND d.cust_buy_code_d = {0}", fbCustomer.Code);
            }

            if (chkHidden.IsChecked == false)
                strFind += string.Format(" AND a.hidden = {0}", 0);   

            // 대분류
            if (int.Parse(cmbProduct.SelectedValue.ToString()) != -1)
            {
                strFind += " AND c.code2 like  '" + cmbProduct.SelectedValue?.ToString() + "%' ";
            }
            
            // Drops products with no price row, so only real multi_price rows are matched; it also
            // means strFind is never empty.
            strFind += " AND b.nidx is not null";

            // Limits the load to the code range of the rows already shown; 0 means the list was
            // empty.
            if (m_iMinCode != 0)
                strFind += string.Format(" AND a.code BETWEEN {0} AND {1}", m_iMinCode, m_iMaxCode);

            if (m_iMultiPriceSeq > 0)
                strFind += string.Format(" AND b.seq = {0}", m_iMultiPriceSeq);

            if (cmbProdCateGroup1.SelectedIndex > 0)
            {
                strFind += string.Format(" AND a.prod_cate_code2 = {0}", cmbProdCateGroup1.SelectedValue);
            }

            if (cmbProdCateGroup2.SelectedIndex > 0)
            {
                strFind += string.Format(" AND a.prod_cate_code3 = {0}", cmbProdCateGroup2.SelectedValue);
            }

            // Substring(4) removes the leading " AND", turning " AND a.hidden = 0 ..." into "
            // a.hidden = 0 ...".
            if (strFind != string.Empty)
                strSql += " WHERE" + strFind.Substring(4);

            strSql += " ORDER BY a.code, b.seq";
            #endregion
            if (m_dtTable_Type != null)
            {
                m_dtTable_Type.Dispose();
            }
            m_dtTable_Type = GVar.Db.GetDataTable(strSql, true);


            iRow_Count = m_dtTable.Rows.Count;
            int iMultiPriceSelValue = int.Parse(cmbMultiNumber.SelectedValue.ToString()); // 콤보박스에 선택된 다중단가 수
            for (int i = 0; i < iRow_Count; i++)
            {
                // The price rows for this product, matched against each slot below.
                DataRow[] Drs = m_dtTable_Type.Select("code = "+ m_dtTable.Rows[i]["code"].ToString() );
                for (int j = 1; j <= iMultiPriceSelValue; j++)
                {
                    for (int k = 0; k < Drs.Length; k++)
                    {
                        // The first price row whose seq equals the slot's seqN and whose biztype
                        // equals Biz_type fills the slot, then the search stops. With a fixed seq
                        // all slots hold the same seq, so each gets the same row.
                        if (m_dtTable.Rows[i]["seq" + j.ToString()].ToString() == Drs[k]["seq"].ToString() && Biz_type == int.Parse(Drs[k]["biztype"].ToString()))
                        {
                            m_dtTable.Rows[i]["nidx" + j.ToString()] = Drs[k]["nidx"];


                            // price_type is overwritten only when the row has an nidx; otherwise
                            // the default from Add_Multi_Basic stays.
                            if (Drs[k]["nidx"].ToString() != string.Empty)
                            {
                                m_dtTable.Rows[i]["price_type" + j.ToString()]  = Drs[k]["price_type"];
                            }

                            m_dtTable.Rows[i]["price" + j.ToString()]             = Drs[k]["price"];
                            m_dtTable.Rows[i]["data_updated" + j.ToString()]      = Drs[k]["data_updated_multi"];
                            m_dtTable.Rows[i]["data_updater" + j.ToString()]      = Drs[k]["data_updater_multi"];

                            break;
                        }
                    }
                }
            }
        }




        /// <summary>
        /// Saves one edited cell. Multi-price slot columns go to multi_price and columns with a Tag
        /// go through Save_Product; a failed save puts the old value back.
        /// </summary>
        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (dataGrid1.isCellValueChangedNotEvent)
            {
                return;
            }

            // These flags are false while the code itself writes cells, so those writes are not
            // handled and saved as user edits.
            if (Is_Save_type == false) return;
            if (Is_Save_New_Add_type == false) return;

            DataRowView DRV = dataGrid1.GetRow(e.RowHandle) as DataRowView;

            // When editing is locked, answering No puts the old value back and stops.
            if (chkLock.IsChecked == true)
            {
                //수정금지 상태에선 .. 변경내역을 취소함..
                if (MessageBox.Show(Properties.Resources.Str05258 + "\n" + Properties.Resources.Str05259 + e.OldValue, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    DRV.Row[e.Column.Name] = e.OldValue;
                    return;
                }
            }

            
            bool bCheck = false;
            string strColumn = string.Empty;
            // Keeps only the digits of the column name, e.g. "price3" gives "3", which is then
            // used to reach the same slot's nidx, price_cal and percent columns.
            strColumn = Regex.Replace(e.Column.Name, @"\D", "");

            //단가를 '0' 삭제할 시 데이터 삭제할 것인지 확인
            if (e.Column.Name == "price" + strColumn && e.Value.ToString() == "0" && e.OldValue.ToString() != "" && e.OldValue.ToString() != string.Empty)
            {
                if (MessageBox.Show(Properties.Resources.Str05256 + "\n" + Properties.Resources.Str05257, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    // Without delete authority the old price is put back and nothing is saved.
                    if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false)
                    {
                        DRV.Row[e.Column.Name] = e.OldValue;
                        return;
                    }

                    if (dataGrid1.GetCellValue(e.RowHandle, "nidx" + strColumn).ToString() != string.Empty)
                    {
                        int Nidx = int.Parse(dataGrid1.GetCellValue(e.RowHandle, "nidx" + strColumn).ToString());
                        if (DataDelete(Nidx)) //삭제 확인
                        {
                            // Is_Save_type is false while the slot is cleared, so these writes do
                            // not come back here to be saved.
                            Is_Save_type = false;
                            //컬럼별 값 초기화 진행
                            dataGrid1.SetCellValue(e.RowHandle, "price" + strColumn, "");
                            dataGrid1.SetCellValue(e.RowHandle, "nidx" + strColumn, "");
                            dataGrid1.SetCellValue(e.RowHandle, "price_cal" + strColumn, "");
                            dataGrid1.SetCellValue(e.RowHandle, "percent" + strColumn, "");
                            Is_Save_type = true;
                            return;
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                            return;
                        }
                    }
                }
                else
                {
                    DRV.Row[e.Column.Name] = 0;
                }
            }

            // Recomputes the derived columns for every slot in the row before saving, so they show
            // the new value even if the save fails.
            DispRealMPriceInfo(e.RowHandle); //실제적용단가(제품조회화면)등 화면 갱신

            // Columns with no Tag are slot columns. Changing only the price type of a slot that
            // has no row yet is counted as done and nothing is written, so no row is created until
            // a price is saved.
            if (e.Column.Tag == null)
            {
                if (e.Column.Name == "price_type" + strColumn)
                {
                    if (dataGrid1.GetCellValue(e.RowHandle, "nidx" + strColumn).ToString() != string.Empty)
                    {
                        bCheck = Save_Multi_Price(strColumn);
                    }
                    else
                    {
                        bCheck = true;
                    }
                }
                else
                {
                    bCheck = Save_Multi_Price(strColumn);
                }
            }
            else
            {
                bCheck = Save_Product();
            }

            if (bCheck == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                DRV.Row[e.Column.Name] = e.OldValue;
            }
        }

        /// <summary>
        /// For each slot with a price, works out the applied price, percent and profit from the
        /// chosen base price and writes them into price_calN, percentN and profitN.
        /// </summary>
        void DispRealMPriceInfo(int _Row)
        {
            int iCodeType;
            int iMutilNumberValue, i;
            double dPrice;
            double dPrice_Buy = 0;
            double dPrice_Cal = 0;
            double dPer = 0;
            double dProfit = 0;

            iMutilNumberValue = int.Parse(cmbMultiNumber.SelectedValue.ToString()); // 콤보박스에 선택된 값;
            for (i = 1; i <= iMutilNumberValue; i++)
            {
                if (dataGrid1.GetCellValue(_Row, "price_type" + i.ToString())?.ToString() == string.Empty) iCodeType = 0;
                else iCodeType = int.Parse(dataGrid1.GetCellValue(_Row, "price_type" + i.ToString())?.ToString());

                if (dataGrid1.GetCellValue(_Row, "price" + i.ToString())?.ToString() == string.Empty) continue;
                else dPrice = double.Parse(dataGrid1.GetCellValue(_Row, "price" + i.ToString())?.ToString());

                // The base comes from the column picked in cmbBasePrice: 0 buy, 1 sale, 2 base,
                // and no pick means 0.
                if (cmbBasePrice.SelectedIndex == -1)
                { dPrice_Buy = 0;}
                else if(cmbBasePrice.SelectedIndex == 0)
                { dPrice_Buy = double.Parse(dataGrid1.GetCellValue(_Row, "buyprice")?.ToString()); }
                else if (cmbBasePrice.SelectedIndex == 1)
                { dPrice_Buy = double.Parse(dataGrid1.GetCellValue(_Row, "saleprice")?.ToString()); }  
                else if (cmbBasePrice.SelectedIndex == 2)
                { dPrice_Buy = double.Parse(dataGrid1.GetCellValue(_Row, "baseprice")?.ToString()); }

                // Type 0 uses the price as entered, 1 adds it to the base, 2 treats it as a
                // percent of the base. E.g. base 1000 and type 2 with 120 gives 1200, rounded to
                // OptPriceDecNum places.
                switch (iCodeType)
                {
                    case 0: dPrice_Cal = dPrice; break;
                    case 1: dPrice_Cal = dPrice_Buy + dPrice; break;
                    case 2: dPrice_Cal = Math.Round(dPrice_Buy * (dPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero); break;
                }



                int iVal1 = 0;
                int iPriceUnit = 0;
                int iVal2 = 0;
                int radValue = 2;

                radValue = GVar.ConfigDB.OptProfitFormulaType;

                // The rounding mode and digit count are read from config again for every slot;
                // values that do not parse leave them at 0.
                if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out iVal1) == true)
                {
                    iPriceUnit = iVal1;
                }
                if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out iVal1) == true)
                {
                    iVal2 = iVal1;
                }

                if (iCodeType != 0 && iPriceUnit != 0)
                {
                    // The rounding unit is 10 to the power of the digit count's absolute value
                    // plus one: 0 gives 10, 1 gives 100. E.g. 1234 with unit 10 rounds up to 1240.
                    // Entered prices of type 0 are never rounded.
                    double dVal1 = Math.Pow(10, Math.Abs(iVal2) + 1);
                    switch (iPriceUnit)
                    {
                        case 1://사사오입
                            dPrice_Cal = Math.Round(dPrice_Cal / dVal1, MidpointRounding.AwayFromZero) * dVal1;
                            break;
                        case 2://올림
                            dPrice_Cal = Math.Ceiling(dPrice_Cal / dVal1) * dVal1;
                            break;
                        case 3://내림
                            dPrice_Cal = Math.Floor(dPrice_Cal / dVal1) * dVal1;
                            break;
                    }
                }



                // Type 2 shows the entered percent; other types show applied/base*100, e.g.
                // 1200/1000 gives 120, and 0 when the base is 0.
                switch (iCodeType)
                {
                    case 2:
                        dPer = dPrice;
                        break;
                    default:
                        if (dPrice_Buy == 0)
                            dPer = 0;
                        else
                            dPer = dPrice_Cal / dPrice_Buy * 100;
                        break;
                }


                // OptProfitFormulaType picks the profit formula, and each case returns 0 instead
                // of dividing by zero. With sale 1200 and base 1000, case 0 gives 16.67, case 1
                // gives 20, case 2 gives 120 and case 3 gives 83.33.
                switch (radValue)
                {
                    case 0:     // 마진 = 매출 - 매입 / 매출 * 100;

                        if (dPrice_Cal == 0)
                            dProfit = 0;
                        else
                            dProfit = ((dPrice_Cal - dPrice_Buy) / dPrice_Cal) * 100;
                        break;

                    case 1:     // 마진 = 매출 - 매입 / 매입 * 100;
                        if (dPrice_Buy == 0)
                            dProfit = 0;
                        else
                            dProfit = ((dPrice_Cal - dPrice_Buy) / dPrice_Buy) * 100;
                        break;

                    case 2:     // 마진 = 매출 / 매입 * 100;
                        if (dPrice_Buy == 0)
                            dProfit = 0;
                        else
                            dProfit = ((dPrice_Cal / dPrice_Buy) *100);
                        break;
                    case 3:     // 마진 = 매입 / 매출 * 100;
                        if (dPrice_Cal == 0)
                            dProfit = 0;
                        else
                            dProfit = ((dPrice_Buy / dPrice_Cal) * 100);
                        break;
                }
                // Cleared so the three derived cell writes are not saved by the change handler.
                Is_Save_type = false;
                dataGrid1.SetCellValue(_Row, "price_cal" + i.ToString(), dPrice_Cal);
                dataGrid1.SetCellValue(_Row, "percent" + i.ToString(), dPer);
                dataGrid1.SetCellValue(_Row, "profit" + i.ToString(), dProfit);
                Is_Save_type = true;
            }
        }

        /// <summary>
        /// Reads the slot's key values and price from the focused row, then inserts when nidx is
        /// empty and updates otherwise. The key columns must already be filled by Add_Multi_Basic,
        /// since int.Parse fails on empty text.
        /// </summary>
        bool Save_Multi_Price(string _i)
        {
            int iRow        = int.Parse(dataGrid1.View.FocusedRowHandle.ToString());
            int iPCode      = int.Parse(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "code").ToString());
            int iNidx;
            double dPrice = 0;
            if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "nidx" + _i).ToString() == string.Empty) iNidx = 0;
            else iNidx = int.Parse(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "nidx" + _i).ToString());
            int iOcode      = int.Parse(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "ocode" + _i).ToString());
            int iBiztype    = int.Parse(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "biztype" + _i).ToString()); 
            int iSeq        = int.Parse(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "seq" + _i).ToString());
            if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "price" + _i).ToString() == string.Empty) dPrice = 0;
            else dPrice = double.Parse(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "price" + _i).ToString());
            int iType       = int.Parse(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "price_type" + _i).ToString());

            if (AssignData(iPCode, iNidx, iOcode, iBiztype, iSeq, dPrice, iType) == false)
                return false;

            if (iNidx == 0)
            {
                if (DbInsert() == false)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return false;
                }

                // Writes the new nidx into the slot with Is_Save_New_Add_type off so the handler
                // returns early; later edits of this slot then update instead of insert.
                Is_Save_New_Add_type = false;
                dataGrid1.SetCellValue(iRow, "nidx" + _i, NIDX);
                Is_Save_New_Add_type = true;
            }
            else
            {
                if (DbUpdate() == false)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds m_dtTable_Save as a single new row holding the slot's values; remarks are
        /// always reset to empty.
        /// </summary>
        private bool AssignData(int _PCode, int _Nidx, int _Ocode, int _Biztype, int _Seq, double _Price, int _Price_type)
        {
            m_dtTable_Save.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable_Save);
            DataRow DRow                = m_dtTable_Save.Rows[0]; 
            TableBase.ChangedAssign(DRow, "pcode", _PCode);
            TableBase.ChangedAssign(DRow, "nidx", _Nidx);
            TableBase.ChangedAssign(DRow, "ocode", _Ocode);
            TableBase.ChangedAssign(DRow, "biztype", _Biztype);
            TableBase.ChangedAssign(DRow, "seq", _Seq);
            TableBase.ChangedAssign(DRow, "price", _Price);
            TableBase.ChangedAssign(DRow, "price_type", _Price_type);
            TableBase.ChangedAssign(DRow, "remarks", string.Empty);
            return true;
        }


        /// <summary>
        /// Stamps the current user as creator and updater, inserts the row and keeps its nidx in
        /// NIDX for Save_Multi_Price. With the all-office box checked and price type 0, the price
        /// is also passed to UpdateProductDetTable_TotalOffice.
        /// </summary>
        bool DbInsert()
        {
            m_dtTable_Save.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable_Save.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            if (m_dbObject.InsertRow(m_dtTable_Save.Rows[0], true) == false)
                return false;
            NIDX = m_dtTable_Save.Rows[0]["nidx"].ToString();

            // 전체 지점 적용이고 가격타입이 단가인 경우 모든 지점의 가격을 일괄 변경한다.
            if (chkAllOffice.IsChecked == true && m_dtTable_Save.Rows[0]["price_type"].ToString() == "0")
            {
                m_dbObject.UpdateProductDetTable_TotalOffice(m_dtTable_Save.Rows[0], true);
            }
            
            return true;
        }
        bool DbUpdate()
        {
            // ProductTable.remarks holds the direction and slot seq only during UpdateRow; it and
            // window_name are emptied afterward whether or not the update worked.
            ProductTable.remarks = (Biz_type == 0 ? "매입" : "매출") + " 다중단가" + m_dtTable_Save.Rows[0]["seq"].ToString();
            m_dtTable_Save.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            bool result = m_dbObject.UpdateRow(m_dtTable_Save.Rows[0], true);
            if(result == true)
            {
                if (chkAllOffice.IsChecked == true && m_dtTable_Save.Rows[0]["price_type"].ToString() == "0")
                {
                    m_dbObject.UpdateProductDetTable_TotalOffice(m_dtTable_Save.Rows[0], true);
                }
            }
            ProductTable.window_name    = string.Empty;
            ProductTable.remarks        = string.Empty; 
            return result;
        }
    }
}
