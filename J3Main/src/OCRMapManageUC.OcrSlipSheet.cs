/*
 * Loads OCR slip headers (ocr_m) and their lines (ocr_d) into two grids and resolves each customer
 * and product through the newest matching ocr_map entry. It lets the user pick a customer for a
 * header or a product for a line, and it registers checked headers as purchase or sale slips. The
 * master and detail DataTables are held in m_dtTable_OcrM and m_dtTable_OcrD, and each is disposed
 * before it is replaced. Registration runs in a fixed order: tab and permission checks, the
 * options dialog, customer confirmation into a dictionary keyed by OCR midx, product mapping, and
 * then one RegisterSingleOcrToSlip call per row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Text;
using J3Main.DbObject;
using J3Main;
using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using MjWpfForms;


namespace J3Main
{
    /// <summary>
    /// OCR매핑관리.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OCRMapManageUC : MdiChildCommon
    {
        /// <summary>
        /// 상품 선택창을 호출한다.
        /// 기존 개별 OCR 검색창의 상품코드 검색행이 있던 위치에서 상품 조회만 수행하도록 분리했다.
        /// 코파스상품검색창호출 설정을 우선 적용하고, 나머지 상황에서는 기존과 같이 약식 상품검색창을 사용한다.
        /// </summary>
        private DataRow ShowProductFindWindow(string keyword, Window ownerWindow)
        {
            // A null keyword becomes an empty string and is trimmed, so every find window gets a
            // non-null search text.
            keyword = (keyword ?? string.Empty).Trim();
            // With no owner given, the dialog is parented to the window that hosts this control.
            if (ownerWindow == null)
            {
                ownerWindow = Window.GetWindow(this);
            }

            DataRow foundRow = null;
            // The Copas flag is checked first and wins over the informal flag. When both flags are
            // False, the full ProductFindWindow opens; when only the informal flag is True,
            // ProductInformalFindWindow opens. bool.Parse throws FormatException for any stored
            // value other than True or False.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // All three branches use the same ProductTable.DataFind and turn off multi-select
                // and adding new products. Only the Params type differs, so the caller always gets
                // a single row or null.
                var prm = new ProductDalvazoFindWindow.Params(keyword);
                prm.IsAllowMultiSelect = false;
                prm.IsAllowProdAddNew = false;
                foundRow = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), prm, ownerWindow);
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var prm = new ProductFindWindow.Params(keyword);
                prm.IsAllowMultiSelect = false;
                prm.IsAllowProdAddNew = false;
                foundRow = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), prm, ownerWindow);
            }
            else
            {
                var prm = new ProductInformalFindWindow.Params(keyword);
                prm.IsAllowMultiSelect = false;
                prm.IsAllowProdAddNew = false;
                foundRow = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), prm, ownerWindow);
            }
            // Callers treat a null result as a cancelled search.
            return foundRow;
        }

        /// <summary>
        /// OCR 헤더와 선택된 상세의 화면을 새로 만든다.
        /// </summary>
        private void RefreshSheet_OcrSlip()
        {
            // The focused master's midx is kept before the table is replaced, so focus can be
            // restored afterward; 0 means there is nothing to restore.
            int selectedOcrMidx = 0;
            var currentMasterRow = GetFocusedOcrMasterRow();
            if (currentMasterRow != null)
            {
                selectedOcrMidx = ToInt(GetRowValue(currentMasterRow, "midx"), 0);
            }

            // The detail grid is unbound and its table reference dropped, so lines of the old
            // master do not stay on screen while the masters reload.
            dataGrid_OcrD.ItemsSource = null;
            if (m_dtTable_OcrD != null)
            {
                m_dtTable_OcrD = null;
            }

            // The schema is probed first: the customer-name column may be absent (empty name), and
            // the image table and its owner_type column may be missing. The query below is then
            // built only from columns that exist.
            string customerNameColumnName = GetOcrCustomerNameColumnName();
            bool hasCustomerNameColumn = !string.IsNullOrEmpty(customerNameColumnName);
            bool hasImageTable = HasOcrImageTable();
            bool hasImageOwnerType = hasImageTable ? TableColumnExists("ocr_image", "owner_type") : false;
            // This one expression is reused in the SELECT list, the ocr_map subquery and the name
            // search. The raw OCR customer name is therefore read the same way in all three
            // places, or is '' in all three.
            string customerNameExpression = hasCustomerNameColumn ? "IFNULL(m.`" + customerNameColumnName + "`, '')" : "''";

            string strSql = string.Empty;
            strSql += "SELECT";
            strSql += " m.midx";
            strSql += " , m.slip_type AS slip_type_code";
            // Slip-type codes 1 to 4 become display names; any other code shows an empty string.
            strSql += " , CASE WHEN m.slip_type = 1 THEN '매입' WHEN m.slip_type = 2 THEN '매출' WHEN m.slip_type = 3 THEN '매입(바로전송)' WHEN m.slip_type = 4 THEN '매출(바로전송)' ELSE '' END AS slip_type_name";
            strSql += " , IFNULL(m.d_midx, 0) AS d_midx";
            // A positive d_midx marks the header as registered. For example, slip_type 2 with
            // d_midx 57 gives created_slip_text '매출 57'. Types 3 and 4 fall through to the bare
            // d_midx text, and created_slip_type_name stays empty for them.
            strSql += " , CASE WHEN IFNULL(m.d_midx,0) <= 0 THEN '' WHEN m.slip_type = 1 THEN '매입전표' WHEN m.slip_type = 2 THEN '매출전표' ELSE '' END AS created_slip_type_name";
            strSql += " , CASE WHEN IFNULL(m.d_midx,0) <= 0 THEN '' WHEN m.slip_type = 1 THEN CONCAT('매입 ', m.d_midx) WHEN m.slip_type = 2 THEN CONCAT('매출 ', m.d_midx) ELSE CAST(m.d_midx AS CHAR) END AS created_slip_text";
            strSql += " , IFNULL(m.ccode, 0) AS ccode_inner";
            strSql += " , IFNULL(c.biztype, -1) AS cust_biztype";
            // The display code is the customer's code1 when it is non-empty; otherwise ccode is
            // padded to six digits, so 42 becomes '000042'. MySQL LPAD also cuts values longer
            // than six characters down to six.
            strSql += " , CASE WHEN IFNULL(c.code1, '') <> '' THEN c.code1 WHEN IFNULL(m.ccode,0) > 0 THEN LPAD(m.ccode, 6, '0') ELSE '' END AS ccode";
            strSql += " , IFNULL(c.comp_alias, IFNULL(c.comp_name, '')) AS comp_name";
            strSql += " , " + customerNameExpression + " AS ocr_customer_name";
            // The mapped_* columns prefer the ocr_map customer mapping (positive connect_code)
            // over the header's own ccode. The name falls back in this order: mapped customer
            // alias, mapped customer name, the mapping's connect_name, then the header customer's
            // alias or name.
            strSql += " , CASE WHEN IFNULL(cm.connect_code,0) > 0 THEN cm.connect_code ELSE IFNULL(m.ccode,0) END AS mapped_ccode_inner";
            strSql += " , CASE";
            strSql += "     WHEN IFNULL(cm.connect_code,0) > 0 AND IFNULL(mc.code1,'') <> '' THEN mc.code1";
            strSql += "     WHEN IFNULL(cm.connect_code,0) > 0 THEN LPAD(cm.connect_code, 6, '0')";
            strSql += "     WHEN IFNULL(c.code1,'') <> '' THEN c.code1";
            strSql += "     WHEN IFNULL(m.ccode,0) > 0 THEN LPAD(m.ccode, 6, '0')";
            strSql += "     ELSE ''";
            strSql += "   END AS mapped_customer_code";
            strSql += " , CASE";
            strSql += "     WHEN IFNULL(cm.connect_code,0) > 0 AND IFNULL(mc.comp_alias,'') <> '' THEN mc.comp_alias";
            strSql += "     WHEN IFNULL(cm.connect_code,0) > 0 AND IFNULL(mc.comp_name,'') <> '' THEN mc.comp_name";
            strSql += "     WHEN IFNULL(cm.connect_code,0) > 0 THEN IFNULL(cm.connect_name,'')";
            strSql += "     WHEN IFNULL(c.comp_alias,'') <> '' THEN c.comp_alias";
            strSql += "     ELSE IFNULL(c.comp_name,'')";
            strSql += "   END AS mapped_customer_name";
            strSql += " , DATE_FORMAT(m.dealdate, '%Y-%m-%d') AS dealdate";
            strSql += " , CASE WHEN IFNULL(m.d_midx, 0) > 0 THEN '등록완료' ELSE '미등록' END AS register_state";
            // These counts come from the per-master aggregate dcnt joined below; masters with no
            // lines get 0 through IFNULL.
            strSql += " , IFNULL(dcnt.item_count, 0) AS item_count";
            strSql += " , IFNULL(dcnt.registered_item_count, 0) AS registered_item_count";
            strSql += " , IFNULL(dcnt.mapped_item_count, 0) AS mapped_item_count";
            strSql += " , IFNULL(dcnt.unmapped_count, 0) AS unmapped_count";
            // With several images the button text shows the count, so 3 images gives '보기 (3)';
            // otherwise it is plain '보기'.
            if (hasImageTable)
            {
                strSql += " , IFNULL(icnt.image_count, 0) AS image_count";
                strSql += " , CASE WHEN IFNULL(icnt.image_count,0) > 1";
                strSql += "        THEN CONCAT('보기 (', icnt.image_count, ')')";
                strSql += "        ELSE '보기' END AS image_button_text";
            }
            else
            {
                // Without an image table, constant columns keep the same result shape, so grid
                // columns bound to image_count and image_button_text still resolve.
                strSql += " , 0 AS image_count";
                strSql += " , '보기' AS image_button_text";
            }
            strSql += " , DATE_FORMAT(m.data_created, '%Y-%m-%d %H:%i') AS data_created_txt";
            strSql += " FROM ocr_m AS m";
            strSql += " LEFT JOIN customers AS c ON m.ccode = c.code";

            if (hasCustomerNameColumn)
            {
                // 개별 OCR 매핑의 거래처 매핑 테이블(ocr_map type=0, connect_code)을 기준으로 원본 OCR 고객명을 조회한다.
                strSql += " LEFT JOIN ocr_map AS cm ON cm.midx = (";
                // The scalar subquery picks the highest-midx type 0 mapping whose ocr_name equals
                // the header's OCR customer name, with an empty ocr_norm and a non-zero
                // connect_code. Because it returns one value, at most one mapping joins per header
                // and header rows are never duplicated.
                strSql += "   SELECT MAX(cm2.midx)";
                strSql += "   FROM ocr_map AS cm2";
                strSql += "   WHERE cm2.type = 0";
                strSql += "   AND cm2.ocr_name = " + customerNameExpression;
                strSql += "   AND IFNULL(cm2.ocr_norm,'') = ''";
                strSql += "   AND IFNULL(cm2.connect_code,0) <> 0";
                strSql += " )";
                strSql += " LEFT JOIN customers AS mc ON mc.code = cm.connect_code";
            }
            else
            {
                // 원본 OCR에 거래처명 컬럼이 없으면 조회를 실패시키지 말고 매핑 후보를 사용하지 않는다.
                strSql += " LEFT JOIN (SELECT 0 AS connect_code, '' AS connect_name) AS cm ON 1 = 0";
                strSql += " LEFT JOIN customers AS mc ON 1 = 0";
            }

            // For each ocr_d line this finds the newest type 1 mapping with the same OCR product
            // name and spec, using the same rule as RefreshSheet_OcrDetail, and then groups the
            // results by master. item_count counts every line, registered_item_count counts lines
            // with a positive d_midx, and unmapped_count counts lines whose mapping has no
            // positive connect_code.
            strSql += " LEFT JOIN (";
            strSql += "   SELECT d.midx";
            strSql += "   , COUNT(*) AS item_count";
            strSql += "   , SUM(CASE WHEN IFNULL(d.d_midx,0) > 0 THEN 1 ELSE 0 END) AS registered_item_count";
            strSql += "   , SUM(CASE WHEN IFNULL(d.d_midx,0) > 0 AND IFNULL(pm.connect_code,0) > 1 THEN 1 ELSE 0 END) AS mapped_item_count";
            strSql += "   , SUM(CASE WHEN IFNULL(pm.connect_code,0) <= 0 THEN 1 ELSE 0 END) AS unmapped_count";
            strSql += "   FROM ocr_d AS d";
            strSql += "   LEFT JOIN ocr_map AS pm ON pm.midx = (";
            strSql += "       SELECT MAX(pm2.midx)";
            strSql += "       FROM ocr_map AS pm2";
            strSql += "       WHERE pm2.type = 1";
            strSql += "       AND pm2.ocr_name = IFNULL(d.ocr_pname,'')";
            strSql += "       AND IFNULL(pm2.ocr_norm,'') = IFNULL(d.ocr_pnorm,'')";
            strSql += "       AND IFNULL(pm2.connect_code,0) <> 0";
            strSql += "   )";
            strSql += "   GROUP BY d.midx";
            strSql += " ) AS dcnt ON m.midx = dcnt.midx";
            if (hasImageTable)
            {
                strSql += " LEFT JOIN (";
                strSql += "   SELECT midx, COUNT(*) AS image_count";
                strSql += "   FROM ocr_image";
                // Only image rows with a non-empty path are counted.
                strSql += "   WHERE IFNULL(image_path,'') <> ''";
                if (hasImageOwnerType)
                {
                    // When owner_type exists, only owner_type 1 is counted, and a NULL owner_type
                    // is treated as 1.
                    strSql += "   AND IFNULL(owner_type,1) = 1";
                }
                strSql += "   GROUP BY midx";
                strSql += " ) AS icnt ON m.midx = icnt.midx";
            }

            strSql += " WHERE";
            // Index 0 filters on the creation timestamp, from 00:00:00 of the first date to
            // 23:59:59 of the last, so both end days are included in full. Any other index filters
            // on dealdate.
            if (cmbDate.SelectedIndex == 0)
            {
                strSql += string.Format(" m.data_created BETWEEN '{0}' AND '{1}'", dtpDate.SelectedDate1.ToShortDateString() + " 00:00:00", dtpDate.SelectedDate2.ToShortDateString() + " 23:59:59");
            }
            else
            {
                strSql += string.Format(" m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.SelectedDate1.ToShortDateString(), dtpDate.SelectedDate2.ToShortDateString());
            }
            if (txtSlipCustomerName.Text.Trim() != string.Empty)
            {
                // The text goes through SqlText before it is embedded. It is then matched with
                // LIKE against the header customer's name, the mapped customer's name and the raw
                // OCR customer name.
                string searchText = SqlText(txtSlipCustomerName.Text.Trim());
                strSql += " AND (";
                strSql += " IFNULL(c.comp_alias, IFNULL(c.comp_name, '')) LIKE '%" + searchText + "%'";
                strSql += " OR COALESCE(NULLIF(mc.comp_alias,''), NULLIF(mc.comp_name,''), NULLIF(cm.connect_name,''), '') LIKE '%" + searchText + "%'";
                strSql += " OR " + customerNameExpression + " LIKE '%" + searchText + "%'";
                strSql += " )";
            }
            // Register-state index 1 keeps unregistered headers only and index 2 keeps registered
            // ones; any other index applies no filter.
            if (cmbSlipRegisterState.SelectedIndex == 1)
            {
                strSql += " AND IFNULL(m.d_midx, 0) = 0";
            }
            else if (cmbSlipRegisterState.SelectedIndex == 2)
            {
                strSql += " AND IFNULL(m.d_midx, 0) > 0";
            }
            strSql += " ORDER BY m.midx";

            // The previous master table is disposed before it is replaced.
            if (m_dtTable_OcrM != null)
            {
                m_dtTable_OcrM.Dispose();
            }
            m_dtTable_OcrM = GVar.Db.GetDataTable(strSql);
            if (m_dtTable_OcrM != null)
            {
                // A primary key on midx is added only when the query returned a table.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_OcrM, new string[] { "midx" });
            }
            dataGrid_OcrM.ItemsSource = m_dtTable_OcrM;
            EnsureOcrMasterRegisterStateColumn();

            // Checked rows are cleared before focus is restored, and both exit paths clear them
            // again asynchronously after focusing.
            ClearOcrMasterCheckedSelection();
            // If the earlier midx is no longer in the result, for example because a filter now
            // hides it, focus falls back to the first row.
            if (selectedOcrMidx > 0 && SelectOcrMasterRowInternal(selectedOcrMidx))
            {
                ClearOcrMasterCheckedSelectionAsync();
                return;
            }

            SelectFirstOcrMasterRow();
            ClearOcrMasterCheckedSelectionAsync();
        }

        private void RefreshSheet_OcrDetailByCurrentMaster()
        {
            // With no focused master the detail grid is just cleared, and no query is run.
            var currentMasterRow = GetFocusedOcrMasterRow();
            if (currentMasterRow == null)
            {
                dataGrid_OcrD.ItemsSource = null;
                return;
            }

            RefreshSheet_OcrDetail(ToInt(GetRowValue(currentMasterRow, "midx"), 0));
        }

        private void RefreshSheet_OcrDetail(int ocrMidx)
        {
            // A non-positive midx clears the grid without querying, so 0 from a failed ToInt shows
            // nothing.
            if (ocrMidx <= 0)
            {
                dataGrid_OcrD.ItemsSource = null;
                return;
            }

            string strSql = string.Empty;
            strSql += "SELECT";
            strSql += " d.midx";
            // A NULL ocr_seq falls back to d_seq. The same expression is the sort key and the
            // ocr_seq that product mapping later reads back.
            strSql += " , IFNULL(d.ocr_seq, d.d_seq) AS ocr_seq";
            strSql += " , IFNULL(d.d_midx, 0) AS d_midx";
            strSql += " , IFNULL(d.d_seq, 0) AS d_seq";
            // registered_d_seq is NULL for unregistered lines, so the grid cell stays blank
            // instead of showing 0.
            strSql += " , CASE WHEN IFNULL(d.d_midx, 0) > 0 THEN IFNULL(d.d_seq, 0) ELSE NULL END AS registered_d_seq";
            strSql += " , CASE WHEN IFNULL(d.d_midx, 0) > 0 THEN '등록완료' ELSE '미등록' END AS register_state";
            strSql += " , IFNULL(pm.connect_code, 0) AS pcode_inner";
            strSql += " , IFNULL(p.code1, '') AS pcode";
            strSql += " , IFNULL(p.name, '') AS pname";
            strSql += " , IFNULL(p.norm, '') AS pnorm";
            strSql += " , IFNULL(d.ocr_pname, '') AS ocr_pname";
            strSql += " , IFNULL(d.ocr_pnorm, '') AS ocr_pnorm";
            strSql += " , IFNULL(d.price, 0) AS price";
            // When the OCR amount and VAT are both 0, amount, vat and total are taken from the
            // registered purchase line (buy_d) or sale line (sale_d), then from the OCR values,
            // then 0. For example, OCR amount 0, VAT 0 and a purchase line with sup_amt 10000 give
            // amount 10000. If either OCR value is non-zero, the OCR values are kept.
            strSql += " , CASE WHEN IFNULL(d.amount, 0) = 0 AND IFNULL(d.vat, 0) = 0 THEN COALESCE(bd.sup_amt, sd.sup_amt, d.amount, 0) ELSE IFNULL(d.amount, 0) END AS amount";
            strSql += " , CASE WHEN IFNULL(d.amount, 0) = 0 AND IFNULL(d.vat, 0) = 0 THEN COALESCE(bd.vat, sd.vat, d.vat, 0) ELSE IFNULL(d.vat, 0) END AS vat";
            strSql += " , IFNULL(d.qty, 0) AS qty";
            strSql += " , CASE WHEN IFNULL(d.amount, 0) = 0 AND IFNULL(d.vat, 0) = 0 THEN COALESCE(bd.tot_amt, sd.tot_amt, d.total, 0) ELSE IFNULL(d.total, 0) END AS total";
            strSql += " , CASE WHEN IFNULL(pm.connect_code,0) > 0 THEN '매핑' ELSE '미매핑' END AS map_state";
            strSql += " FROM ocr_d AS d";
            strSql += " INNER JOIN ocr_m AS m ON m.midx = d.midx";
            // Each join needs both the matching slip type and a positive d_midx, so for a type 1
            // or 2 header at most one of bd and sd can match; type 3 and 4 headers match neither.
            strSql += " LEFT JOIN buy_d AS bd ON m.slip_type = 1 AND IFNULL(d.d_midx, 0) > 0 AND bd.midx = d.d_midx AND bd.seq = d.d_seq";
            strSql += " LEFT JOIN sale_d AS sd ON m.slip_type = 2 AND IFNULL(d.d_midx, 0) > 0 AND sd.midx = d.d_midx AND sd.seq = d.d_seq";
            // 개별 OCR 상품검색에서 확정 매핑된 OCR상품명/OCR규격을 상품 매핑 테이블에서 조회한다.
            strSql += " LEFT JOIN ocr_map AS pm ON pm.midx = (";
            strSql += "     SELECT MAX(pm2.midx)";
            strSql += "     FROM ocr_map AS pm2";
            strSql += "     WHERE pm2.type = 1";
            strSql += "     AND pm2.ocr_name = IFNULL(d.ocr_pname,'')";
            strSql += "     AND IFNULL(pm2.ocr_norm,'') = IFNULL(d.ocr_pnorm,'')";
            strSql += "     AND IFNULL(pm2.connect_code,0) <> 0";
            strSql += " )";
            // The product code, name and spec come from the mapping's connect_code, not from
            // ocr_d. A line with no mapping gets pcode_inner 0, empty product fields and map_state
            // '미매핑'.
            strSql += " LEFT JOIN product_m AS p ON pm.connect_code = p.code";
            strSql += string.Format(" WHERE d.midx = {0}", ocrMidx);
            strSql += " ORDER BY IFNULL(d.ocr_seq, d.d_seq)";

            // The old detail table is disposed before the new one is bound.
            if (m_dtTable_OcrD != null)
            {
                m_dtTable_OcrD.Dispose();
            }
            m_dtTable_OcrD = GVar.Db.GetDataTable(strSql);
            dataGrid_OcrD.ItemsSource = m_dtTable_OcrD;
        }


        /// <summary>
        /// 선택한 OCR 헤더 자료의 거래처를 수동 매핑한다.
        /// 거래처 선택 결과로 OCR 헤더의 거래처를 변경하고 가능하면 거래처 매핑을 저장한다.
        /// </summary>
        private void SelectCustomerForCurrentOcrMaster()
        {
            // If the user lacks input permission, the method returns without any further message.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            var ocrMasterRow = GetFocusedOcrMasterRow();
            if (ocrMasterRow == null)
            {
                MessageBox.Show("거래처를 매핑할 OCR 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            // The customer search opens with an empty keyword and a null owner, so it is parented
            // to this control's window.
            var customerRow = ShowCustomerFindWindow(string.Empty, null);
            if (customerRow == null)
            {
                return;
            }

            // The internal code column identifies the customer. The display name is looked up from
            // alias, comp_name, name and code1, in that order.
            int ccode = ToInt(GetDataRowValue(customerRow, "code"), 0);
            string compName = GetFirstDataRowValue(customerRow, new string[] { "comp_alias", "comp_name", "name", "code1" });
            int ocrMidx = ToInt(GetRowValue(ocrMasterRow, "midx"), 0);

            if (ccode <= 0 || ocrMidx <= 0)
            {
                MessageBox.Show("거래처 코드 또는 OCR 번호를 확인할 수 없습니다.", Properties.Resources.Str01055);
                return;
            }

            // The header's customer is updated first and the name mapping is saved second. The
            // master reload then restores focus to this midx.
            UpdateOcrMasterCustomer(ocrMidx, ccode);
            SaveOcrCustomerMapIfPossible(ocrMidx, ccode, compName);

            FloatMsg.Show("OCR 거래처가 변경되었습니다.", this, false, 1000);
            RefreshSheet_OcrSlip();
        }

        /// <summary>
        /// 선택한 OCR 상세의 상품을 수동 매핑한다.
        /// 상품검색창호출옵션에 따라 코파스 검색창 또는 약식 상품검색창을 호출하고, ocr_map(type=1)에 상품 매핑을 저장하며 ocr_d 원본은 변경하지 않는다.
        /// </summary>
        private void SelectProductForCurrentOcrDetail()
        {
            // The same permission check as customer mapping applies before any window opens.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            var ocrMasterRow = GetFocusedOcrMasterRow();
            var ocrDetailRow = GetFocusedOcrDetailRow();
            if (ocrMasterRow == null || ocrDetailRow == null)
            {
                MessageBox.Show("상품을 매핑할 OCR 상세 품목을 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            // A cancelled product search returns null and ends the method with no change.
            var prodRow = ShowProductFindWindow(string.Empty, null);
            if (prodRow == null)
            {
                return;
            }

            int ocrMidx = ToInt(GetRowValue(ocrMasterRow, "midx"), 0);
            // The line is keyed by the ocr_seq column, which already falls back to d_seq in the
            // detail query.
            int ocrSeq = ToInt(GetRowValue(ocrDetailRow, "ocr_seq"), 0);
            if (ocrMidx <= 0 || ocrSeq <= 0)
            {
                MessageBox.Show("OCR 품목 순번을 확인할 수 없습니다.", Properties.Resources.Str01055);
                return;
            }

            // UpdateOcrProductMapping receives the whole detail row and the chosen product row;
            // the mapping is keyed by the OCR product name and spec.
            UpdateOcrProductMapping(ocrMidx, ocrSeq, ocrDetailRow, prodRow);

            FloatMsg.Show("OCR 상품 매핑이 변경되었습니다.", this, false, 1000);
            // The details are reloaded for this midx, and then RefreshSheet_OcrSlip runs. That
            // second call unbinds the detail grid, refocuses the same master and recomputes the
            // mapped and unmapped counts.
            RefreshSheet_OcrDetail(ocrMidx);
            RefreshSheet_OcrSlip();
        }

        /// <summary>
        /// 전표등록 탭에서 체크한 자료를 매입/매출 전표로 등록한다.
        /// 매입 버튼은 OCR 매입 전표, 매출 버튼은 OCR 매출 전표를 대상으로 한다.
        /// </summary>
        private void RegisterSelectedOcrToSlip(BizMode bizMode)
        {
            // Registration is allowed only while the tab at index 2 is selected.
            if (myTabCtrl.SelectedIndex != 2)
            {
                MessageBox.Show("전표등록 탭에서 사용할 수 있습니다.", Properties.Resources.Str01055);
                return;
            }
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            var selectedRows = GetSelectedOcrMasterRows();
            if (selectedRows.Count == 0)
            {
                MessageBox.Show("등록할 OCR 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            // A null options result means the dialog was cancelled.
            OcrSlipRegisterOptions options = ShowOcrSlipRegisterOptionDialog(bizMode, selectedRows);
            if (options == null)
            {
                return;
            }

            Dictionary<int, OcrPendingCustomerSelection> pendingCustomers;
            // Customers are confirmed before product mapping. pendingCustomers maps each
            // unregistered OCR midx to its chosen customer and is passed to every
            // RegisterSingleOcrToSlip call.
            if (!EnsureSelectedOcrCustomersMappedBeforeProductMapping(selectedRows, bizMode, out pendingCustomers))
            {
                return;
            }

            // If the unmapped-product window returns false, the whole run stops and no row is
            // registered.
            if (!ShowUnmappedProductMapWindow(selectedRows))
            {
                return;
            }

            // With one row, both flags passed below are true and the created slip is opened
            // afterwards. With several rows they are false and a summary is shown instead.
            bool isBatchRegister = selectedRows.Count > 1;
            int successCount = 0;
            int alreadyRegisteredCount = 0;
            int failedCount = 0;
            int lastSelectedOcrMidx = 0;
            OcrRegisterResult lastSuccessResult = null;

            // The finally block restores the arrow cursor even if a registration throws.
            Cursor = Cursors.Wait;
            try
            {
                foreach (DataRow ocrMasterRow in selectedRows)
                {
                    // A null result counts as a failure. Otherwise every result with a positive
                    // OcrMidx becomes the last processed row, and the result is counted as
                    // success, already registered, or failed.
                    OcrRegisterResult result = RegisterSingleOcrToSlip(ocrMasterRow, bizMode, options, !isBatchRegister, !isBatchRegister, pendingCustomers);
                    if (result == null)
                    {
                        failedCount++;
                        continue;
                    }

                    if (result.OcrMidx > 0)
                    {
                        lastSelectedOcrMidx = result.OcrMidx;
                    }

                    if (result.Success)
                    {
                        successCount++;
                        lastSuccessResult = result;
                    }
                    else if (result.AlreadyRegistered)
                    {
                        alreadyRegisteredCount++;
                    }
                    else
                    {
                        failedCount++;
                    }
                }
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }

            // After reload, focus goes to the last successful OCR row, or else to the last
            // processed one.
            RefreshSheet_OcrSlip();
            if (lastSuccessResult != null && lastSuccessResult.OcrMidx > 0)
            {
                SelectOcrMasterRow(lastSuccessResult.OcrMidx);
            }
            else if (lastSelectedOcrMidx > 0)
            {
                SelectOcrMasterRow(lastSelectedOcrMidx);
            }

            if (!isBatchRegister)
            {
                // For a single row, the created slip opens only when its midx is positive. BUY is
                // passed as "1" and SALE as "2", the same codes the query uses for purchase and
                // sale. A failed single registration shows no summary here.
                if (lastSuccessResult != null && lastSuccessResult.Success && lastSuccessResult.CreatedMidx > 0)
                {
                    OpenRegisteredSlip(lastSuccessResult.CreatedMidx.ToString(), (bizMode == BizMode.BUY ? "1" : "2"), lastSuccessResult.DealDateText, lastSuccessResult.CustomerCode.ToString(), lastSuccessResult.CompName);
                }
                return;
            }

            // Example: 5 rows with 3 successes, 1 already registered and 1 failure give the header
            // line, '등록완료: 3건', '이미 등록됨: 1건' and '등록실패/제외: 1건'. The last two lines appear only
            // when their count is above 0.
            StringBuilder resultMessage = new StringBuilder();
            resultMessage.AppendLine(string.Format("선택한 OCR 자료 {0}건 전표등록을 처리했습니다.", selectedRows.Count));
            resultMessage.AppendLine(string.Format("등록완료: {0}건", successCount));
            if (alreadyRegisteredCount > 0)
            {
                resultMessage.AppendLine(string.Format("이미 등록됨: {0}건", alreadyRegisteredCount));
            }
            if (failedCount > 0)
            {
                resultMessage.AppendLine(string.Format("등록실패/제외: {0}건", failedCount));
            }

            MsgBox.ShowInformation(resultMessage.ToString(), "");
        }


        /// <summary>
        /// 미매핑 상품을 개별 매핑창에서 처리하기 전에 선택된 OCR 자료의 거래처를 먼저 확정한다.
        /// 미등록 자료가 여러 건이면 거래처 선택창에서 OCR 자료별 거래처를 모두 선택하게 한다.
        /// </summary>
        private bool EnsureSelectedOcrCustomersMappedBeforeProductMapping(List<DataRow> selectedRows, BizMode bizMode, out Dictionary<int, OcrPendingCustomerSelection> pendingCustomers)
        {
            // The out dictionary is created first, so callers get a non-null dictionary even when
            // false is returned.
            pendingCustomers = new Dictionary<int, OcrPendingCustomerSelection>();
            if (selectedRows == null || selectedRows.Count == 0)
            {
                return false;
            }

            // The first pass skips null, deleted and already-registered rows. A slip-type mismatch
            // with the button, or a missing midx, on any remaining row aborts the whole operation.
            List<DataRow> unmappedCustomerRows = new List<DataRow>();
            foreach (DataRow row in selectedRows)
            {
                if (row == null || row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                int dMidx = ToInt(GetRowValue(row, "d_midx"), 0);
                if (dMidx > 0)
                {
                    continue;
                }

                if (!EnsureOcrSlipTypeMatchesButton(row, bizMode))
                {
                    return false;
                }

                if (ToInt(GetRowValue(row, "midx"), 0) <= 0)
                {
                    MsgBox.ShowInformation("OCR 번호를 확인할 수 없습니다.", "");
                    return false;
                }

                unmappedCustomerRows.Add(row);
            }

            // Two or more unregistered rows use one shared selection dialog. Zero or one row goes
            // through the per-row path below, and zero rows return true with an empty dictionary.
            if (unmappedCustomerRows.Count > 1)
            {
                // OCRUnmappedProductMapWindow is given the pending customer table and two
                // handlers. One picks a customer for a row and the other shows that row's slip
                // image.
                OCRUnmappedProductMapWindow customerWindow = new OCRUnmappedProductMapWindow(
                    CreatePendingCustomerMapTable(unmappedCustomerRows, bizMode),
                    bizMode == BizMode.BUY,
                    new OCRUnmappedProductMapWindow.CustomerSelectHandler(SelectCustomerForPendingCustomerMapWindow),
                    new OCRUnmappedProductMapWindow.CustomerImageHandler(ShowImageForPendingCustomerMapWindow));
                customerWindow.Owner = Window.GetWindow(this);
                if (customerWindow.ShowDialog() != true)
                {
                    return false;
                }

                foreach (DataRow mapRow in customerWindow.MappingTable.Rows)
                {
                    if (mapRow.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }

                    int pendingOcrMidx = ToInt(GetDataRowValue(mapRow, "ocr_midx"), 0);
                    int pendingCcode = ToInt(GetDataRowValue(mapRow, "ccode_inner"), 0);
                    string pendingCompName = GetDataRowValue(mapRow, "comp_name").Trim();
                    bool isValid = ToBool(GetDataRowValue(mapRow, "is_valid"), false);
                    // Every row must have a positive OCR midx, a positive customer code and
                    // is_valid set. One incomplete row rejects the whole dialog result.
                    if (pendingOcrMidx <= 0 || pendingCcode <= 0 || !isValid)
                    {
                        MsgBox.ShowInformation("거래처가 선택되지 않은 OCR 자료가 있습니다.\nOCR 번호별 거래처를 모두 선택해 주세요.", "");
                        return false;
                    }

                    // The customer's type is checked again against the button mode before the
                    // selection is accepted.
                    DataRow custRow = GetCustomerRowForOcr(pendingCcode);
                    if (!EnsureCustomerBizTypeMatches(custRow, bizMode))
                    {
                        return false;
                    }

                    OcrPendingCustomerSelection selection = new OcrPendingCustomerSelection();
                    selection.CustomerCode = pendingCcode;
                    selection.CompName = pendingCompName;
                    // The indexer overwrites an existing entry, so a repeated midx keeps the last
                    // selection.
                    pendingCustomers[pendingOcrMidx] = selection;
                }

                return true;
            }

            foreach (DataRow row in selectedRows)
            {
                if (row == null || row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                int dMidx = ToInt(GetRowValue(row, "d_midx"), 0);
                if (dMidx > 0)
                {
                    continue;
                }

                // On this path EnsureOcrCustomerMapped may prompt or resolve a customer and
                // returns the result through ccode and compName by ref; false aborts the whole
                // run.
                int ocrMidx = ToInt(GetRowValue(row, "midx"), 0);
                int ccode = GetOcrMasterCustomerInnerCode(row);
                string compName = GetRowValue(row, "comp_name");

                if (!EnsureOcrCustomerMapped(ocrMidx, bizMode, ref ccode, ref compName))
                {
                    return false;
                }

                OcrPendingCustomerSelection selection = new OcrPendingCustomerSelection();
                selection.CustomerCode = ccode;
                // A null name is stored as an empty string, so later consumers never see null.
                selection.CompName = string.IsNullOrEmpty(compName) ? string.Empty : compName;
                pendingCustomers[ocrMidx] = selection;
            }

            return true;
        }



        /// <summary>
        /// 거래처 선택창에서 사용할 OCR 자료별 거래처 선택 표를 만든다.
        /// 거래처 선택을 확정하기 전까지는 저장하지 않는다.
        /// </summary>
        private DataTable CreatePendingCustomerMapTable(List<DataRow> selectedRows, BizMode bizMode)
        {
            // These are the columns the selection window works with. _source_row holds the
            // original master DataRow as a plain object.
            DataTable table = new DataTable();
            table.Columns.Add("ocr_midx", typeof(int));
            table.Columns.Add("slip_type_name", typeof(string));
            table.Columns.Add("dealdate", typeof(string));
            table.Columns.Add("ocr_customer_name", typeof(string));
            table.Columns.Add("item_count", typeof(int));
            table.Columns.Add("ccode_inner", typeof(int));
            table.Columns.Add("ccode", typeof(string));
            table.Columns.Add("comp_name", typeof(string));
            table.Columns.Add("cust_biztype", typeof(int));
            table.Columns.Add("map_state", typeof(string));
            table.Columns.Add("is_valid", typeof(bool));
            table.Columns.Add("_source_row", typeof(object));

            // A null list yields an empty table with the full schema.
            if (selectedRows == null)
            {
                return table;
            }

            foreach (DataRow sourceRow in selectedRows)
            {
                if (sourceRow == null || sourceRow.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                int ocrMidx = ToInt(GetRowValue(sourceRow, "midx"), 0);
                if (ocrMidx <= 0)
                {
                    continue;
                }

                int currentCcode = GetOcrMasterCustomerInnerCode(sourceRow);
                string currentCompName = GetRowValue(sourceRow, "comp_name").Trim();
                string ocrCustomerName = GetRowValue(sourceRow, "ocr_customer_name").Trim();
                // When the grid has no OCR customer name, a search text is fetched for this midx
                // instead.
                if (ocrCustomerName == string.Empty)
                {
                    ocrCustomerName = GetOcrCustomerSearchText(ocrMidx).Trim();
                }

                // 거래처명 추천이 없었던 행에 대해서는 원본 OCR 헤더의 고객명으로 개별 거래처 매핑(type=0)을 다시 조회한다.
                if (currentCcode <= 0 && ocrCustomerName != string.Empty)
                {
                    // A name-based type 0 mapping lookup runs only when no customer is set yet and
                    // a name exists; it fills the code and name by ref when it finds a match.
                    TryApplyOcrMapCustomerByName(ocrCustomerName, ref currentCcode, ref currentCompName);
                }

                string sourceCode = string.Empty;
                int custBizType = -1;
                bool isValid = false;
                // When the customer exists, its code, name, type and mode compatibility come from
                // the customer table. When it does not, the code and name are reset, so a stale
                // code cannot count as a selection.
                DataRow currentCustomerRow = currentCcode > 0 ? GetCustomerRowForOcr(currentCcode) : null;
                if (currentCustomerRow != null)
                {
                    sourceCode = GetFirstDataRowValue(currentCustomerRow, new string[] { "code1", "code" });
                    currentCompName = GetFirstDataRowValue(currentCustomerRow, new string[] { "comp_alias", "comp_name", "name", "code1" });
                    custBizType = ToInt(GetDataRowValue(currentCustomerRow, "biztype"), -1);
                    isValid = IsCustomerBizTypeCompatible(currentCustomerRow, bizMode);
                }
                else
                {
                    currentCcode = 0;
                    currentCompName = string.Empty;
                }

                DataRow mapRow = table.NewRow();
                mapRow["ocr_midx"] = ocrMidx;
                mapRow["slip_type_name"] = GetRowValue(sourceRow, "slip_type_name");
                mapRow["dealdate"] = GetRowValue(sourceRow, "dealdate");
                mapRow["ocr_customer_name"] = ocrCustomerName;
                mapRow["item_count"] = ToInt(GetRowValue(sourceRow, "item_count"), 0);
                mapRow["ccode_inner"] = currentCcode;
                mapRow["ccode"] = sourceCode;
                mapRow["comp_name"] = currentCompName;
                mapRow["cust_biztype"] = custBizType;
                mapRow["is_valid"] = isValid;
                // A valid row shows '선택완료'. A row with a customer whose type does not fit the mode
                // shows '구분불일치', and a row with no customer shows '미선택'. For example, ccode 15
                // with an incompatible type gets '구분불일치' and is_valid false, which blocks
                // confirmation of the dialog.
                mapRow["map_state"] = isValid ? "선택완료" : currentCcode > 0 ? "구분불일치" : "미선택";
                mapRow["_source_row"] = sourceRow;
                table.Rows.Add(mapRow);
            }

            return table;
        }

        /// <summary>
        /// 미매핑 상품 매핑창에서 선택된 OCR 자료(midx)에 대한 거래처를 실제 거래처관리에서 선택한다.
        /// 거래처 선택 결과는 저장 전 테이블에만 반영하며, 하단 확인 버튼을 누르기 전에는 OCR를 저장하지 않는다.
        /// </summary>
        private bool SelectCustomerForPendingCustomerMapWindow(Window ownerWindow, DataRow mappingRow, bool isBuyMode)
        {
            // The window's bool flag is turned back into a BizMode, so the customer search and the
            // type check use the same mode.
            BizMode bizMode = isBuyMode ? BizMode.BUY : BizMode.SALE;
            if (mappingRow == null)
            {
                return false;
            }

            // This overload receives the mode and the dialog window as owner, so the search opens
            // over the selection dialog.
            DataRow custRow = ShowCustomerFindWindow(string.Empty, bizMode, ownerWindow);
            if (custRow == null)
            {
                return false;
            }

            int ccode = ToInt(GetDataRowValue(custRow, "code"), 0);
            if (ccode <= 0)
            {
                MsgBox.ShowInformation("선택한 거래처 코드를 확인할 수 없습니다.", "");
                return false;
            }

            DataRow mappedCustomerRow = GetCustomerRowForOcr(ccode);
            // The customer is read again and its type checked; if the check fails, the mapping row
            // stays unchanged.
            if (!EnsureCustomerBizTypeMatches(mappedCustomerRow, bizMode))
            {
                return false;
            }

            string selectedCustomerCode = GetFirstDataRowValue(mappedCustomerRow, new string[] { "code1", "code" });
            string selectedCustomerName = GetFirstDataRowValue(mappedCustomerRow, new string[] { "comp_alias", "comp_name", "name", "code1" });

            // Only the in-memory pending row changes and nothing is written to the database here.
            // Setting is_valid true lets this row pass the check after the dialog closes.
            mappingRow["ccode_inner"] = ccode;
            mappingRow["ccode"] = selectedCustomerCode;
            mappingRow["comp_name"] = selectedCustomerName;
            mappingRow["cust_biztype"] = ToInt(GetDataRowValue(mappedCustomerRow, "biztype"), -1);
            mappingRow["map_state"] = "선택완료";
            mappingRow["is_valid"] = true;
            return true;
        }

        /// <summary>
        /// 거래처 미선택 행에서 [보기] 버튼을 누르면 해당 OCR(midx)의 전표 이미지를 뷰어로 바로 연다.
        /// </summary>
        private void ShowImageForPendingCustomerMapWindow(Window ownerWindow, DataRow mappingRow)
        {
            // A null row is ignored silently, while a row without a positive midx shows a message
            // instead of opening the viewer.
            if (mappingRow == null)
            {
                return;
            }

            int ocrMidx = ToInt(GetDataRowValue(mappingRow, "ocr_midx"), 0);
            if (ocrMidx <= 0)
            {
                MsgBox.ShowInformation("이미지를 확인할 OCR 번호를 확인할 수 없습니다.", "");
                return;
            }

            ShowOcrSlipImage(ocrMidx, ownerWindow);
        }

        private bool IsCustomerBizTypeCompatible(DataRow custRow, BizMode bizMode)
        {
            if (custRow == null)
            {
                return false;
            }

            // A missing type (read as -1) or type 2 is accepted in both modes. In BUY mode type 1
            // is rejected and in SALE mode type 0 is rejected; for example, type 1 passes for SALE
            // but fails for BUY.
            int bizType = ToInt(GetDataRowValue(custRow, "biztype"), -1);
            if (bizType < 0 || bizType == 2)
            {
                return true;
            }

            if (bizMode == BizMode.BUY)
            {
                return bizType != 1;
            }

            return bizType != 0;
        }

        private void ApplyMappedCustomerToOcrMasterRow(DataRow row, int ccode, string compName)
        {
            // A null row or a non-positive code leaves the row untouched.
            if (row == null || ccode <= 0)
            {
                return;
            }

            // The code and the given name are written first, so the row is updated even when the
            // customer lookup below finds nothing. SetValueIfColumnExists lets this work on tables
            // that lack some of these columns.
            SetValueIfColumnExists(row, "ccode_inner", ccode);
            SetValueIfColumnExists(row, "comp_name", compName == null ? string.Empty : compName);

            DataRow customerRow = GetCustomerRowForOcr(ccode);
            if (customerRow == null)
            {
                return;
            }

            // When the customer is found, its display code, name and type overwrite the values
            // just written, so the name shown comes from the customer table and not from the
            // caller.
            string customerCode = GetFirstDataRowValue(customerRow, new string[] { "code1", "code" });
            string customerName = GetFirstDataRowValue(customerRow, new string[] { "comp_alias", "comp_name", "name", "code1" });
            SetValueIfColumnExists(row, "ccode", customerCode);
            SetValueIfColumnExists(row, "comp_name", customerName);
            SetValueIfColumnExists(row, "cust_biztype", GetDataRowValue(customerRow, "biztype"));
        }

    }
}
