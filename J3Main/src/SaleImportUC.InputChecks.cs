/*
 * Checks an import's settings and the Excel rows in the grid before sale or purchase rows are
 * imported. IsValidRange must run first, because it stores the 1-based inclusive row bounds
 * m_fromIndex and m_toIndex that the date loops read. The combo-box checks treat index 0 as an
 * unmapped column. Each check shows a message and returns false at its first failure. The date
 * checks may rewrite grid cells in place, and they log a bad row through AddLog before stopping.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;

using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;


namespace J3Main
{
    /// <summary>
    /// SaleImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleImportUC : MdiChildCommon
    {
        /// <summary>
        /// Unless the range box is checked, the whole visible grid is used. Otherwise the bounds
        /// come from txtFrom and txtTo and are stored in the fields before they are checked, so the
        /// fields keep rejected bounds when false is returned.
        /// </summary>
        private bool IsValidRange()
        {
            //범위선택영역 체크
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                // With 10 visible rows the range is 1..10, and the later loops visit grid indices
                // 0..9. With no rows the end is 0 and those loops do nothing.
                m_fromIndex = 1;
                m_toIndex = this.dataGridExcel.VisibleRowCount;

                return true;
            }

            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;

            // Both bounds must lie in 1..VisibleRowCount. The start is tested first, so a bad
            // start is reported even when the end is also bad.
            if (m_fromIndex < 1 || m_fromIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406);

                return false;
            }

            if (m_toIndex < 1 || m_toIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409);

                return false;
            }

            // A reversed range such as 5..3 is rejected rather than swapped. With 10 rows, 3..5
            // passes and later visits grid indices 2, 3 and 4.
            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410);

                return false;
            }

            return true;
        }

        /// <summary>
        /// There are two customer modes. With chkShowCName unchecked, one customer picked in
        /// fbCustomer applies and needs a non-empty code. With it checked, the customer comes from
        /// the grid column chosen in cmbCcode, where index 0 means no column.
        /// </summary>
        private bool IsValidCustomer()
        {
            if (chkShowCName.IsChecked == false && fbCustomer.Code == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04433);
                this.fbCustomer.Focus();
                return false;
            }

            if ((bool)chkShowCName.IsChecked == true && cmbCcode.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04429);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mappings are checked in this order: deal date, product key, quantity, price, warehouse,
        /// then discount. The first missing mapping stops validation.
        /// </summary>
        private bool IsValidCompareComboBox()
        {
            if (this.cmbDealdate.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04435);
                return false;
            }

            // The product column required depends on the compare type. Types 2 and 4 both need the
            // name column, and indexes not listed here require no product column check.
            switch (this.cmbProdCmpType.SelectedIndex)
            {
                case 0: //상품코드
                    if (this.cmbPcode.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04621);
                        this.cmbPcode.Focus();
                        return false;
                    }
                    break;

                case 1: //연결바코드
                    if (this.cmbPce_bcode1.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04620);
                        this.cmbPce_bcode1.Focus();
                        return false;
                    }
                    break;

                case 2: //상품명
                    if (this.cmbPname.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04622);
                        this.cmbPname.Focus();
                        return false;
                    }
                    break;

                case 4: //명칭칸+품목코드
                    if (this.cmbPname.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04622);
                        this.cmbPname.Focus();
                        return false;
                    }
                    break;
            }

            // Without chkBoxOrQty a single quantity column is required. With it, either a box
            // quantity or a piece quantity column is enough.
            if (this.cmbQty.SelectedIndex == 0 && (bool)this.chkBoxOrQty.IsChecked == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04618);
                return false;
            }

            if ((bool)this.chkBoxOrQty.IsChecked == true && this.cmbBoxQty.SelectedIndex == 0 && this.cmbPceQty.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04618);
                return false;
            }

            // A price column is needed only when automatic pricing is off. BUY mode checks the buy
            // price and any other mode the sale price. With AddonBoxPrice, a box price column
            // alone also satisfies the check.
            if ((bool)this.chkAutoPrice.IsChecked == false)
            {
                if (m_bizMode == BizMode.BUY)
                {
                    if (GVar.ConfigDB.AddonBoxPrice == true)
                    {
                        if (this.cmbBox_price.SelectedIndex == 0 && this.cmbBuyPrice.SelectedIndex == 0)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str04619);
                            return false;
                        }
                    }
                    else if (this.cmbBuyPrice.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04619);
                        return false;
                    }
                }
                else
                {
                    if (GVar.ConfigDB.AddonBoxPrice == true)
                    {
                        if (this.cmbBox_price.SelectedIndex == 0 && this.cmbSalePrice.SelectedIndex == 0)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str04623);
                            return false;
                        }
                    }
                    else if (this.cmbSalePrice.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04623);
                        return false;
                    }
                }
            }

            // This applies when the warehouse column is unmapped while warehouse display is on.
            // With OptSetProdScode only a notice is shown and validation goes on. Without it, one
            // of two messages is shown depending on cmbStoreHouses, and validation stops in both
            // cases.
            if ((bool)this.chkShowSName.IsChecked == true && this.cmbScode.SelectedIndex == 0)
            {
                if(GVar.ConfigDB.OptSetProdScode == true)
                {
                    MsgBox.ShowInformation("사업장별 상품 입/출고창고 지정 \r\n설정 후 창고 필드를 [ * ]로 선택하셨습니다. \r\n\r\n상품 매입/출 등록 시 지정된 창고로 등록 되며 \r\n지정된 창고가 없을 경우 전표의 창고기본값 설정에 따릅니다.");
                }
                else
                {
                    if (this.cmbStoreHouses.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04740);
                        return false;
                    }
                    else
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04741);
                        return false;
                    }
                }
                
            }

            // A discount column must be mapped when discounts are to be applied.
            if ((bool)this.chkApplyDC.IsChecked == true && this.cmbDC.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04742);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The expiration check runs only when the expiration add-on is on, the mode is BUY and an
        /// expiration column is mapped. The data type check runs last and only when both date
        /// checks pass.
        /// </summary>
        private bool IsValidExcelData()
        {
            if (!IsValidDealDate())
            {
                return false;
            }

            if (GVar.ConfigDB.AddonExpriation == true && m_bizMode == BizMode.BUY && this.cmb_expriation_date.SelectedIndex > 0 && !IsValidExpriationDate())
            {
                return false;
            }

            if (!IsValidDataType())
            {
                return false;
            }

            return true;
            
        }

        /// <summary>
        /// The loop visits grid indices m_fromIndex-1 through m_toIndex-1. The cmbDealdate selected
        /// index is used directly as the grid column index. The first bad row is logged and ends
        /// the scan.
        /// </summary>
        private bool IsValidDealDate()
        {
            bool isValid = true;
            string date = string.Empty;
           

            for (int index = m_fromIndex - 1; index < m_toIndex; index++)
            {

                // For these three database users only, a cell with no '-' that reads as yyyyMMdd
                // is rewritten in place as yyyy-MM-dd, so 20240105 becomes 2024-01-05. Any other
                // shape is left to the general date check below.
                if ((GVar.Db.DbUser == "customer01") || (GVar.Db.DbUser == "customer02") || (GVar.Db.DbUser == "customer03"))
                {
                    date = dataGridExcel.GetCellValue(index, dataGridExcel.Columns[this.cmbDealdate.SelectedIndex]).ToString();
                    if (date.Split('-').Length < 2
                        && System.DateTime.TryParseExact(date, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime d))
                    {
                        string ds = d.ToString("yyyy-MM-dd");

                        // The normalised value is written back into the grid, so the parse below
                        // and any later step read the yyyy-MM-dd form.
                        dataGridExcel.SetCellValue(index, dataGridExcel.Columns[this.cmbDealdate.SelectedIndex], ds); //데이터 입력

                    }
                }
                
                // The cell is read again so the parse sees any value just rewritten above.
                date = dataGridExcel.GetCellValue(index, dataGridExcel.Columns[this.cmbDealdate.SelectedIndex]).ToString();
                DateTime outDate = new DateTime();

                if (!IsDate(date, ref outDate))
                {
                    isValid = false;
                    AddLog(ImportErrorType.DATA, index, this.cmbDealdate);

                    return isValid;
                }

                //해당전표의 발생일이 마감월 이하인 경우 체크
                if (DateTime.Compare(outDate, GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    // Compare returning zero counts as closed, so a row dated on the closing day
                    // itself is rejected. m_isClosedData records that the failure came from the
                    // closing date rather than from a malformed value.
                    isValid = false;
                    m_isClosedData = true;
                    AddLog(ImportErrorType.CLOSING_DATA, index, this.cmbDealdate);

                    return isValid;
                }
            }

            return isValid;
        }

        /// <summary>
        /// The same row loop runs over the column chosen in cmb_expriation_date, with no
        /// closing-date check.
        /// </summary>
        private bool IsValidExpriationDate()
        {
            bool isValid = true;
            string date = string.Empty;
            DateTime outDate = new DateTime();

            for (int index = m_fromIndex - 1; index < m_toIndex; index++)
            {

                date = dataGridExcel.GetCellValue(index, dataGridExcel.Columns[this.cmb_expriation_date.SelectedIndex]).ToString();
                // Here the yyyyMMdd rewrite applies to every user. A value with no '-' that is not
                // yyyyMMdd is left to IsDate, which logs a data error when it is no date.
                if (date.Split('-').Length < 2
                    && System.DateTime.TryParseExact(date, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime d))
                {
                    string ds = d.ToString("yyyy-MM-dd");

                    dataGridExcel.SetCellValue(index, dataGridExcel.Columns[this.cmb_expriation_date.SelectedIndex], ds); //데이터 입력

                }

                // The cell is re-read after the possible rewrite so IsDate validates the stored
                // form.
                date = dataGridExcel.GetCellValue(index, dataGridExcel.Columns[this.cmb_expriation_date.SelectedIndex]).ToString();

                if (!IsDate(date, ref outDate))
                {
                    isValid = false;
                    AddLog(ImportErrorType.DATA, index, this.cmb_expriation_date);

                    return isValid;
                }
            }

            return isValid;
        }

        /// <summary>
        /// The method parses the value's ToString() with DateTime.TryParse under the current
        /// culture. On failure datevalue keeps whatever the caller passed in.
        /// </summary>
        private bool IsDate(object obj, ref DateTime datevalue)
        {
            DateTime theDate;
            if (DateTime.TryParse(obj.ToString(), out theDate))
            {
                datevalue = theDate;
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
