// Layouts 21-25 of 대기매출 가져오기 (BramezaSaleStayImportUC): the dispatchers (IsValidControls,
// IsValidExcelData, InitComboBox) and the view's panels name them, but no file had their methods.
// Written after layout 20 (엔베리몰 왼쪽): required product name and quantity, then one stay row a
// sheet row from the columns chosen in the layout's combos (their Tag field names).
// Layout 25 has no field list in any file: it maps the fields every layout 20-24 maps.
using System;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        /* 라이브투쇼핑 */
        private bool InitComboBox_25()
        {
            try
            {
                cmbMk_pname_25.Tag = new ComboBoxTag(lblMk_pname_25.Content.ToString(), "mk_pname");
                cmbMk_qnt_25.Tag = new ComboBoxTag(lblMk_qnt_25.Content.ToString(), "mk_qnt");
                cmbMk_receivname_25.Tag = new ComboBoxTag(lblMk_receivname_25.Content.ToString(), "mk_receivname");
                cmbMk_receivhpno_25.Tag = new ComboBoxTag(lblMk_receivhpno_25.Content.ToString(), "mk_receivhpno");
                cmbMk_deladdr_25.Tag = new ComboBoxTag(lblMk_deladdr_25.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_25.Tag = new ComboBoxTag(lblMk_delmsg_25.Content.ToString(), "mk_delmsg");
            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            return true;
        }

        private bool IsValidDataType_21() { return IsValidLayoutRows(21, "지산글로벌", fieldComboBoxes_21); }

        private bool IsValidControls_22() { return IsValidLayoutControls(cmbMk_pname_22, cmbMk_qnt_22); }
        private bool IsValidControls_23() { return IsValidLayoutControls(cmbMk_pname_23, cmbMk_qnt_23); }
        private bool IsValidControls_24() { return IsValidLayoutControls(cmbMk_pname_24, cmbMk_qnt_24); }
        private bool IsValidControls_25() { return IsValidLayoutControls(cmbMk_pname_25, cmbMk_qnt_25); }

        private bool IsValidExcelData_22() { return IsValidLayoutRows(22, cmbCompare.Text, fieldComboBoxes_22); }
        private bool IsValidExcelData_23() { return IsValidLayoutRows(23, cmbCompare.Text, fieldComboBoxes_23); }
        private bool IsValidExcelData_24() { return IsValidLayoutRows(24, cmbCompare.Text, fieldComboBoxes_24); }
        private bool IsValidExcelData_25() { return IsValidLayoutRows(25, cmbCompare.Text, fieldComboBoxes_25); }

        /// <summary>
        /// File, row range, then the two required columns (as IsValidControls_20 / IsValidMustComboBox_20).
        /// </summary>
        private bool IsValidLayoutControls(MjComboBox _cmbPname, MjComboBox _cmbQnt)
        {
            if (!IsValidExcelFile())
                return false;

            if (!IsValidRange())
                return false;

            if (_cmbPname.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문선택사항은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            if (_cmbQnt.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// One stay row a sheet row, as IsValidDataType_20 fills it: every mk_ column starts empty
        /// (numbers 0), the mapped combos fill theirs, a mapped payment time gives the deal date
        /// (else today, as layout 20), the two receiver numbers stand in for each other and the
        /// address is split by AddrSeparation2.
        /// </summary>
        private bool IsValidLayoutRows(int _inflowType, string _site, ItemsControl _fields)
        {
            if (!LoadBase())
                return false;

            ProgressDialog pg = new ProgressDialog();
            pg.Show(this.Owner, "대기매출" + Properties.Resources.Str04407, double.Parse(m_toIndex.ToString()));

            string[] textFields = { "mk_pname", "mk_opname", "mk_buyid", "mk_buyname", "mk_buytelno", "mk_buyhpno", "mk_receivname", "mk_receivtelno", "mk_receivhpno",
                "mk_deltype", "mk_delzip", "mk_deladdr", "mk_deladdr_m", "mk_deladdr_d", "mk_delmsg", "mk_delname", "mk_invoice", "mk_caution", "mk_ordno", "mk_pcode",
                "mk_sitecode", "mk_siteordno", "mk_sitepcode", "mk_add" };
            string[] numberFields = { "mk_qnt", "mk_total", "mk_delprice", "mk_opprice", "mk_addprice", "mk_price", "mk_amount" };

            for (int rowIndex = m_fromIndex - 1; rowIndex < m_toIndex; rowIndex++)
            {
                pg.Increase();

                m_dbDet = new MarsaSaleStayTable(GVar.Db);
                m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);
                m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowDet["inflow_type"] = _inflowType;
                m_dtRowDet["mk_site"] = _site;
                foreach (string field in textFields) m_dtRowDet[field] = string.Empty;
                foreach (string field in numberFields) m_dtRowDet[field] = 0;

                string paytime = string.Empty;
                foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(_fields))
                {
                    ComboBoxTag tag = cmb.Tag as ComboBoxTag;
                    if (tag == null || cmb.SelectedIndex <= 0)
                        continue;

                    string value = ((GridControl)dataGridExcel).GetCellValue(rowIndex, dataGridExcel.Columns[cmb.SelectedIndex]).ToString();
                    if (tag.field == "mk_paytime")
                        paytime = value;
                    else if (Array.IndexOf(numberFields, tag.field) >= 0)
                        m_dtRowDet[tag.field] = value == "" ? 0 : GMod.ConvertToDouble(value);
                    else
                        m_dtRowDet[tag.field] = tag.field == "mk_delzip" ? value.Replace("-", "") : value;
                }

                DateTime payDate = new DateTime();
                if (paytime != "" && IsDate(paytime, ref payDate))
                {
                    m_dtRowDet["mk_paytime"] = payDate.ToString("yyyy-MM-dd HH:mm:ss");
                    m_dtRowDet["dealdate"] = payDate.ToString("yyyy-MM-dd");
                    m_dtRowDet["mk_ordtime"] = payDate.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    m_dtRowDet["dealdate"] = DateTime.Now.ToString("yyyy-MM-dd");
                    m_dtRowDet["mk_ordtime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }

                // 수취인 번호 설정: 한쪽이 비면 다른 쪽 번호
                if (m_dtRowDet["mk_receivtelno"].ToString() == "")
                    m_dtRowDet["mk_receivtelno"] = m_dtRowDet["mk_receivhpno"];
                if (m_dtRowDet["mk_receivhpno"].ToString() == "")
                    m_dtRowDet["mk_receivhpno"] = m_dtRowDet["mk_receivtelno"];

                string deladdr_m, deladdr_d;
                AddrSeparation2(m_dtRowDet["mk_deladdr"].ToString(), out deladdr_m, out deladdr_d);
                m_dtRowDet["mk_deladdr_m"] = deladdr_m;
                m_dtRowDet["mk_deladdr_d"] = deladdr_d;
            }

            pg.Close();

            return true;
        }
    }
}
