/*
 * Lets the user pick which of a customer's addresses a sale invoice line ships to, and writes that
 * choice back. The constructor takes the keys (midx, seq, subseq, ccode), the additional-invoice
 * flag and the current ship_base_type from the source row. Window_Loaded loads the customer's base
 * address and five numbered shipping slots. It lists the base one plus each non-empty slot,
 * selects the current type and shows its fields. btnSave reads the matching sale_d or
 * sale_d_invoice row and refuses when its invoice number is already in cj_invoice. Otherwise it
 * writes the consignee columns and mirrors the values into the source row.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;

namespace J3Main
{
    public partial class SaleInvoiceShippingEditWindow : Window
    {
        /// <summary>
        /// The caller's row; UpdateSourceShippingAddress copies the chosen address into it after a
        /// save.
        /// </summary>
        readonly DataRow m_dtSource;
        readonly int m_iMidx;
        readonly int m_iSeq;
        readonly int m_iSubseq;
        readonly int m_iCcode;
        /// <summary>
        /// s_type "1" sends saves to sale_d_invoice and adds subseq to the WHERE clause; otherwise
        /// sale_d is matched on midx and seq only.
        /// </summary>
        readonly bool m_bAdditionalInvoice;
        /// <summary>
        /// Falls back to 0, the base address, when ship_base_type does not parse; e.g. DBNull gives
        /// "" and TryParse fails.
        /// </summary>
        readonly int m_iInitialType;
        DataRow m_dtCustomer;
        /// <summary>
        /// True while the combo is filled and preselected, so cmbShipping_SelectionChanged does not
        /// refresh the text boxes mid-setup.
        /// </summary>
        bool m_bInitializing;

        public SaleInvoiceShippingEditWindow(DataRow source)
        {
            InitializeComponent();

            m_dtSource = source;
            m_iMidx = Convert.ToInt32(source["midx"]);
            m_iSeq = Convert.ToInt32(source["seq"]);
            m_iSubseq = Convert.ToInt32(source["subseq"]);
            m_iCcode = Convert.ToInt32(source["ccode"]);
            m_bAdditionalInvoice = source["s_type"].ToString() == "1";

            int iInitialType;
            m_iInitialType = int.TryParse(source["ship_base_type"].ToString(), out iInitialType) ? iInitialType : 0;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window closes at once unless the connection's database user is one of the two
            // accounts checked here.
            if (!(GVar.Db.DbUser.Equals("nenaratest") || GVar.Db.DbUser.Equals("lanbevan")))
            {
                Close();
                return;
            }

            // Type 0 reads comp_name through addr_d, and types 1 to 5 read the matching ship_*_N
            // columns; GetCustomerValue can read only columns selected here.
            const string CUSTOMER_COLUMNS =
                "comp_name, telno, hpno, zipcode, addr_m, addr_d, ship_base_type" +
                ", ship_name_1, ship_telno_1, ship_hpno_1, ship_zipcode_1, ship_addr_m_1, ship_addr_d_1" +
                ", ship_name_2, ship_telno_2, ship_hpno_2, ship_zipcode_2, ship_addr_m_2, ship_addr_d_2" +
                ", ship_name_3, ship_telno_3, ship_hpno_3, ship_zipcode_3, ship_addr_m_3, ship_addr_d_3" +
                ", ship_name_4, ship_telno_4, ship_hpno_4, ship_zipcode_4, ship_addr_m_4, ship_addr_d_4" +
                ", ship_name_5, ship_telno_5, ship_hpno_5, ship_zipcode_5, ship_addr_m_5, ship_addr_d_5";

            try
            {
                DataTable dt = GVar.Db.GetDataTable("SELECT " + CUSTOMER_COLUMNS + " FROM customers WHERE code = " + m_iCcode, true, false);
                // Exactly one customer row is required; none or several close the window.
                if (dt == null || dt.Rows.Count != 1)
                {
                    MessageBox.Show("거래처 배송주소를 조회하지 못했습니다.", "확인");
                    Close();
                    return;
                }
                m_dtCustomer = dt.Rows[0];
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                Close();
                return;
            }

            m_bInitializing = true;

            // The base address is always listed. A numbered slot is skipped when its name, main
            // address and detail address are all empty, so slots 1 and 3 filled gives three items
            // tagged 0, 1 and 3.
            AddAddressItem(0, "기본주소");
            for (int i = 1; i <= 5; i++)
            {
                string type = i.ToString();
                if (GetCustomerValue("ship_name_" + type) == ""
                    && GetCustomerValue("ship_addr_m_" + type) == ""
                    && GetCustomerValue("ship_addr_d_" + type) == "")
                {
                    continue;
                }
                AddAddressItem(i, "배송주소 " + type);
            }

            // If the current type is not among the listed items, e.g. slot 2 was empty, index 0
            // (the base address) is selected.
            int selectedIndex = 0;
            for (int i = 0; i < cmbShipping.Items.Count; i++)
            {
                ComboBoxItem item = cmbShipping.Items[i] as ComboBoxItem;
                if (item == null) continue;
                if (Convert.ToInt32(item.Tag) == m_iInitialType)
                {
                    selectedIndex = i;
                    break;
                }
            }
            cmbShipping.SelectedIndex = selectedIndex;

            // The flag is cleared first and the text boxes are then filled explicitly, since the
            // selection change above was ignored.
            m_bInitializing = false;
            ShowSelectedShippingAddress();
        }

        void AddAddressItem(int type, string caption)
        {
            // The item text is the caption, " : ", the name, then " / " plus the main address only
            // when that is non-empty.
            string name = type == 0 ? GetCustomerValue("comp_name") : GetCustomerValue("ship_name_" + type);
            string addressDetail = type == 0 ? GetCustomerValue("addr_m") : GetCustomerValue("ship_addr_m_" + type);

            ComboBoxItem item = new ComboBoxItem();
            item.Tag = type;
            item.Content = caption + " : " + name + (addressDetail == "" ? "" : " / " + addressDetail);
            cmbShipping.Items.Add(item);
        }

        string GetCustomerValue(string column)
        {
            // ToString turns DBNull into "", which the emptiness checks in Window_Loaded rely on.
            return m_dtCustomer[column].ToString();
        }

        int GetSelectedType()
        {
            ComboBoxItem item = cmbShipping.SelectedItem as ComboBoxItem;
            // No selection counts as type 0, the base address.
            if (item == null) return 0;
            return Convert.ToInt32(item.Tag);
        }

        void cmbShipping_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_bInitializing || m_dtCustomer == null || cmbShipping.SelectedItem == null) return;
            ShowSelectedShippingAddress();
        }

        /// <summary>
        /// Returns six values in a fixed order: name, phone, mobile, zip code, main address, detail
        /// address. The display and both save paths index into this order. Saving reads the
        /// customer row through this method, not the text boxes.
        /// </summary>
        string[] GetSelectedShippingAddress()
        {
            int type = GetSelectedType();
            string suffix = "_" + type;

            if (type == 0)
            {
                return new string[]
                {
                    GetCustomerValue("comp_name"),
                    GetCustomerValue("telno"),
                    GetCustomerValue("hpno"),
                    GetCustomerValue("zipcode"),
                    GetCustomerValue("addr_m"),
                    GetCustomerValue("addr_d"),
                };
            }

            return new string[]
            {
                GetCustomerValue("ship_name" + suffix),
                GetCustomerValue("ship_telno" + suffix),
                GetCustomerValue("ship_hpno" + suffix),
                GetCustomerValue("ship_zipcode" + suffix),
                GetCustomerValue("ship_addr_m" + suffix),
                GetCustomerValue("ship_addr_d" + suffix),
            };
        }

        void ShowSelectedShippingAddress()
        {
            if (m_dtCustomer == null || cmbShipping.SelectedItem == null) return;

            string[] values = GetSelectedShippingAddress();
            txtName.Text = values[0];
            txtTelno.Text = values[1];
            txtHpno.Text = values[2];
            txtZipCode.Text = values[3];
            txtAddrM.Text = values[4];
            txtAddrD.Text = values[5];
        }

        void UpdateSourceShippingAddress(string[] values)
        {
            // Deleted or detached rows cannot be written, so nothing is mirrored into them.
            if (m_dtSource == null || m_dtSource.RowState == DataRowState.Deleted || m_dtSource.RowState == DataRowState.Detached) return;

            // Captured before writing so a row that was Unchanged can be set back to Unchanged;
            // the database already holds these values, so the caller's row should not look edited.
            DataRowState rowState = m_dtSource.RowState;
            int type = GetSelectedType();

            if (m_dtSource.Table.Columns.Contains("ship_base_type")) m_dtSource["ship_base_type"] = type;
            if (m_dtSource.Table.Columns.Contains("ship_base_type_real")) m_dtSource["ship_base_type_real"] = type;

            // Each column is written only when the source table has it, and columns[i] takes
            // values[i].
            string[] columns = { "consignee_name", "consignee_telno", "consignee_hpno", "consignee_zipcode", "consignee_addr_m", "consignee_addr_d" };
            for (int i = 0; i < columns.Length; i++)
            {
                if (!m_dtSource.Table.Columns.Contains(columns[i])) continue;
                m_dtSource[columns[i]] = values[i].Trim();
            }

            if (m_dtSource.Table.Columns.Contains("consignee_address"))
            {
                // Joins zip, main and detail with spaces; e.g. "12345", "A" and "B" give "12345 A
                // B".
                m_dtSource["consignee_address"] = string.Format("{0} {1} {2}", values[3].Trim(), values[4].Trim(), values[5].Trim());
            }

            if (rowState == DataRowState.Unchanged)
            {
                m_dtSource.AcceptChanges();
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string[] values = GetSelectedShippingAddress();
            string table = m_bAdditionalInvoice ? "sale_d_invoice" : "sale_d";
            string where = "midx = " + m_iMidx + " AND seq = " + m_iSeq;
            if (m_bAdditionalInvoice) where += " AND subseq = " + m_iSubseq;

            try
            {
                string query =
                    "SELECT ship_base_type, consignee_name, consignee_telno, consignee_hpno" +
                    ", consignee_zipcode, consignee_addr_m, consignee_addr_d, invoiceno_det_moto" +
                    " FROM " + table + " WHERE " + where;
                DataTable dt = GVar.Db.GetDataTable(query, true, false);
                if (dt == null || dt.Rows.Count != 1)
                {
                    MessageBox.Show("배송지를 적용할 송장자료를 찾지 못했습니다.", "확인");
                    return;
                }

                DataRow row = dt.Rows[0];
                // A non-empty invoice number found in cj_invoice blocks the change; single quotes
                // are doubled so the number fits inside the SQL string literal.
                if (row["invoiceno_det_moto"].ToString() != "")
                {
                    string invoiceNo = row["invoiceno_det_moto"].ToString().Replace("'", "''");
                    string edi_check = "SELECT COUNT(*) FROM cj_invoice WHERE invc_no = '" + invoiceNo + "'";
                    if (System.Convert.ToInt32(GVar.Db.ExecuteScalar(edi_check)) > 0)
                    {
                        MessageBox.Show("이미 EDI전송한 송장입니다. 배송지를 변경할 수 없습니다.", "확인");
                        return;
                    }
                }
                row["ship_base_type"] = GetSelectedType();
                TableBase.ChangedAssign(row, "consignee_name", values[0].Trim());
                TableBase.ChangedAssign(row, "consignee_telno", values[1].Trim());
                TableBase.ChangedAssign(row, "consignee_hpno", values[2].Trim());
                TableBase.ChangedAssign(row, "consignee_zipcode", values[3].Trim());
                TableBase.ChangedAssign(row, "consignee_addr_m", values[4].Trim());
                TableBase.ChangedAssign(row, "consignee_addr_d", values[5].Trim());

                // When the row is not Modified, no UPDATE is sent, but the source row is still
                // updated and the dialog closes as saved.
                if (row.RowState != DataRowState.Modified)
                {
                    UpdateSourceShippingAddress(values);
                    DialogResult = true;
                    return;
                }

                // The SET list is built column by column from the row's values.
                System.Text.StringBuilder q = new System.Text.StringBuilder();
                GVar.Db.UpdateAppendN(q, row, "ship_base_type");
                GVar.Db.UpdateAppendA(q, row, "consignee_name");
                GVar.Db.UpdateAppendA(q, row, "consignee_telno");
                GVar.Db.UpdateAppendA(q, row, "consignee_hpno");
                GVar.Db.UpdateAppendA(q, row, "consignee_zipcode");
                GVar.Db.UpdateAppendA(q, row, "consignee_addr_m");
                GVar.Db.UpdateAppendA(q, row, "consignee_addr_d");

                string update = "UPDATE " + table + " SET " + q + " WHERE " + where;
                // Zero affected rows is treated as failure, and the dialog stays open without
                // touching the source row.
                if (GVar.Db.ExecuteNonQuery(update) <= 0)
                {
                    MessageBox.Show("배송지 정보 저장에 실패했습니다.", "확인");
                    return;
                }

                UpdateSourceShippingAddress(values);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // Any error is reported through the shared handler, and the dialog stays open.
                GMod.ExceptionCommon(ex);
            }
        }
    }
}
