/*
 * Converts open-market order rows into this program's customer, product, sale and order records,
 * choosing each site's column names by the site key i_SiteKey, and keeps the per-site dock panels
 * at a stable height. Each SizeChanged handler stores a visible panel's height as a pixel string
 * in an m_…H field, and the DockItemStartDocking and DockItemHidden handlers reapply it. Customer
 * mapping looks up om_cust_sync by orderer name, id and phone, opens a customer finder when
 * nothing matches, and stores the choice. The export methods fill a master row, validate it and
 * insert it, returning its midx or -1 and logging failures into m_dtTable_Err for
 * ShowErrDataTable. SetOrderIdKey must run for the current site before SetErrDataTable reads
 * ORDER_ID_KEY.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using MouseEventHandler = System.Windows.Input.MouseEventHandler;
using MouseGesture = System.Windows.Input.MouseGesture;
using SW = System.Windows;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using System.Data.Common;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Resources;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    public partial class OMOrderManageUC : MdiChildCommon
    {
        /// <summary>
        /// When the panel starts docking, its layout item is set back to the pixel height last
        /// recorded while the panel was visible.
        /// </summary>
        private void dockManager_Coupang_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The empty check covers the time before any height has been recorded, since int.Parse
            // throws on an empty string; the SizeChanged handler writes only whole-number strings,
            // so values it stored always parse.
            if (this.m_CoupangH != "")
            {
                this.lap_Coupang.ItemHeight = new GridLength(int.Parse(this.m_CoupangH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Same as the Coupang handler: reapplies the last visible height of the Obrora panel when
        /// docking starts, if one was recorded.
        /// </summary>
        private void dockManager_Obrora_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (this.m_ObroraH != "")
            {
                this.lap_Obrora.ItemHeight = new GridLength(int.Parse(this.m_ObroraH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// On hide, the layout item gets back the height recorded while the panel was visible; this
        /// is skipped until a height exists, because int.Parse cannot read an empty string.
        /// </summary>
        private void dockManager_Naver_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_NaverH != "")
            {
                this.lap_Naver.ItemHeight = new GridLength(int.Parse(this.m_NaverH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Same hide handling as above, for this panel and its own stored height.
        /// </summary>
        private void dockManager_Esm_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_EsmH != "")
            {
                this.lap_Esm.ItemHeight = new GridLength(int.Parse(this.m_EsmH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Reapplies this panel's last visible height on hide, once one has been recorded.
        /// </summary>
        private void dockManager_11st_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_11stH != "")
            {
                this.lap_11st.ItemHeight = new GridLength(int.Parse(this.m_11stH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Same hide handling: the stored whole-pixel height is parsed and set as a fixed pixel
        /// height.
        /// </summary>
        private void dockManager_Interpark_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_InterparkH != "")
            {
                this.lap_Interpark.ItemHeight = new GridLength(int.Parse(this.m_InterparkH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// On hide, restores the height recorded by this panel's SizeChanged handler, unless none
        /// has been recorded yet.
        /// </summary>
        private void dockManager_Coupang_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_CoupangH != "")
            {
                this.lap_Coupang.ItemHeight = new GridLength(int.Parse(this.m_CoupangH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// On hide, reapplies the last visible Obrora panel height; skipped while none has been
        /// recorded.
        /// </summary>
        private void dockManager_Obrora_DockItemHidden(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            if (this.m_ObroraH != "")
            {
                this.lap_Obrora.ItemHeight = new GridLength(int.Parse(this.m_ObroraH), GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Records the new height only when the height actually changed and the panel is not
        /// hidden, so a resize that happens while the panel is hidden cannot overwrite the last
        /// visible size that the docking and hide handlers reapply.
        /// </summary>
        private void lap_Naver_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (!this.lap_Naver.IsHidden)
                {
                    // The int cast truncates the fractional pixel value, e.g. 312.75 becomes
                    // "312", which keeps the string readable by int.Parse later.
                    this.m_NaverH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        /// <summary>
        /// Same bookkeeping for this panel: only real height changes while it is visible update its
        /// stored height string.
        /// </summary>
        private void lap_Esm_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (!this.lap_Esm.IsHidden)
                {
                    this.m_EsmH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        /// <summary>
        /// Stores this panel's visible height as a truncated whole-pixel string for the hide and
        /// docking handlers.
        /// </summary>
        private void lap_11st_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (!this.lap_11st.IsHidden)
                {
                    this.m_11stH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        /// <summary>
        /// Same as above: height changes while the panel is hidden are ignored.
        /// </summary>
        private void lap_Interpark_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (!this.lap_Interpark.IsHidden)
                {
                    this.m_InterparkH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        /// <summary>
        /// Keeps this panel's stored height at its last visible value, truncated to whole pixels.
        /// </summary>
        private void lap_Coupang_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (!this.lap_Coupang.IsHidden)
                {
                    this.m_CoupangH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        /// <summary>
        /// Keeps m_ObroraH at the last height seen while the panel was visible.
        /// </summary>
        private void lap_Obrora_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                if (!this.lap_Obrora.IsHidden)
                {
                    this.m_ObroraH = ((int)e.NewSize.Height).ToString();
                }
            }
        }

        // 컨텍스트 메뉴 활성/비활성 변경
        private void SetMenuState(DevExpress.Xpf.Docking.ItemContextMenu _Menu)
        {
            // A null menu is ignored. Otherwise the menu must have at least four item links, and
            // links 0 and 2 must be check item links: those two get resource-string captions and
            // links 1 and 3 are hidden. A shorter menu makes the indexing throw, and another link
            // type makes the cast throw.
            if (_Menu != null)
            {
                DevExpress.Xpf.Bars.BarCheckItemLink checkAll = new DevExpress.Xpf.Bars.BarCheckItemLink();
                checkAll = (DevExpress.Xpf.Bars.BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[0];
                checkAll.Item.Content = Properties.Resources.Str03182;
                DevExpress.Xpf.Bars.BarCheckItemLink checkNotAll = new DevExpress.Xpf.Bars.BarCheckItemLink();
                checkNotAll = (DevExpress.Xpf.Bars.BarCheckItemLink)_Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[2];
                checkNotAll.Item.Content = Properties.Resources.Str04496;
                // Hiding links 1 and 3 leaves only the two relabelled check items visible.
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[1].IsVisible = false;
                _Menu.ItemMenuInfo.MenuController.Menu.ItemLinks[3].IsVisible = false;
            }
        }

        /// <summary>
        /// Points the shared key fields at the current site's column names: ORDER_ID_KEY names the
        /// order id (read by SetErrDataTable), DELIVERY_KEY the delivery fee, REGION_DELIVERY_KEY
        /// the remote-area surcharge and SUB_ORDER_ID_KEY the per-line order id. Site keys other
        /// than 1, 3 and 6 leave the fields as they were.
        /// </summary>
        private void SetOrderIdKey()
        {
            switch (this.i_SiteKey)
            {
                case 1:
                    ORDER_ID_KEY = "o_orderId";
                    DELIVERY_KEY = "p_deliveryFeeAmount";
                    REGION_DELIVERY_KEY = "p_sectionDeliveryFee";   //도서산간 할증 비용
                    SUB_ORDER_ID_KEY = "p_productOrderId";
                    break;
                case 3:
                    ORDER_ID_KEY = "ordNo";
                    DELIVERY_KEY = "lstDlvCst";
                    REGION_DELIVERY_KEY = "bmDlvCst";
                    // Site 3 rows carry one id for both levels, so the line-level key reuses the
                    // order-id column.
                    SUB_ORDER_ID_KEY = ORDER_ID_KEY;
                    break;
                case 6:
                    ORDER_ID_KEY = "orderId";
                    DELIVERY_KEY = "shippingPrice";
                    REGION_DELIVERY_KEY = "remotePrice";
                    SUB_ORDER_ID_KEY = "orderId";
                    break;
            }
        }

        // 기준일자어 대한 정보 버튼
        private void btnHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Tells the user that the reference date filter uses each order's last change date
            // rather than its order date.
            MsgBox.ShowInformation("기준일자는 주문일자가 아닌 주문건에 대한 최종변경일입니다. ", "");
        }

        // 매출/주문처리
        private void TransMain(bool _bSaleYn = true)
        {
            // Routes the conversion to the current site's routine and passes _bSaleYn through
            // unchanged. Sites 2, 4 and 5 only show a not-ready message, and any other key asks
            // the user to pick a store.
            switch (this.i_SiteKey)
            {
                case 1:
                    TransNaver(_bSaleYn);
                    break;
                case 2:
                    System.Windows.MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 3:
                    Trans11st(_bSaleYn);
                    break;
                case 4:
                    System.Windows.MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 5:
                    System.Windows.MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 6:
                    // The back table is rebuilt before each run as an empty copy with the same
                    // columns (DataTable.Clone copies the schema but no rows), so rows from a
                    // previous run are not carried over.
                    m_dtTable_Coupang_Back = null;
                    m_dtTable_Coupang_Back = m_dtTable_Coupang.Clone();
                    // Site 6 uses the shared Trans routine, which writes the resolved customer
                    // code back through the out parameter; the site's orderer-name column is
                    // passed in by name.
                    Trans(_bSaleYn, m_dtTable_Coupang, m_dtTable_Coupang_Back, dataGrid_Coupang, out m_sCcode_Coupang, false, "ordererName", "");
                    break;
                default:
                    System.Windows.MessageBox.Show("상점을 선택해주세요.", "확인");
                    break;
            }
        }



        // 오류 datatable 에 추가
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // Adds one error line. midx holds the failing row's order id, read through
            // ORDER_ID_KEY, so SetOrderIdKey must already have run for this site or the column
            // lookup throws; msg holds the text.
            DataRow nRow = m_dtTable_Err.NewRow();
            nRow["midx"] = _nRow[ORDER_ID_KEY].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        // 오류메세지 창 띄우기 
        private void ShowErrDataTable(String _sMsg)
        {
            // Shows the collected error rows with the summary text in a modal dialog owned by this
            // control's owner window; ShowDialog blocks until the user closes it. m_dtTable_Err is
            // handed over as it is, so it needs clearing before the next run, as the delete
            // routine does.
            SLinkerErrDialog nWindow = new SLinkerErrDialog(3)
            {
                m_dtTable = m_dtTable_Err,
                m_TotalMsg = _sMsg,
                Owner = this.Owner
            };
            nWindow.ShowDialog();
        }

        // SQL 문자열 값 이스케이프
        private static string ToSqlText(string _sValue)
        {
            // Makes a value usable inside a single-quoted SQL literal by doubling backslashes and
            // single quotes, e.g. It's\ok becomes It''s\\ok. A null argument throws, so callers
            // pass ToString results.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        // 연결된 거래처 정보
        private DataRow GetSite_LinkCust(string _sCcode)
        {
            // Returns the customer row for a code, exposing sale_price_no as price_no. It returns
            // null when the query gives no table or anything other than exactly one row. The code
            // is inserted into the SQL unquoted, so it must be numeric text, as iCcode.ToString()
            // produces in the callers.
            string sSql = string.Empty;
            DataTable dt = null;
            DataRow nRow = null;
            sSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no";
            sSql += " FROM customers AS a";
            sSql += " WHERE ";
            sSql += " a.code = " + _sCcode;
            dt = GVar.Db.GetDataTable(sSql);
            if (dt == null)
                return null;
            if (dt.Rows.Count == 1)
                nRow = dt.Rows[0];
            return nRow;
        }


        // 매칭 거래처 정보
        private DataRow GetSite_SyncCust(DataRow _nSLRow, bool _bValid = false)
        {
            // Finds the internal customer for an order row, reading the orderer's id, name and
            // phone from the site's own columns. Site keys other than 1, 3 and 6 leave all three
            // empty and still run the query.
            string sSql = string.Empty;
            string sId = string.Empty;
            string sName = string.Empty;
            string sTel = string.Empty;
            int iCcode = -1;
            DataTable dt = null;

            switch (this.i_SiteKey)
            {
                case 1:
                    sId = _nSLRow["o_ordererId"].ToString();
                    sName = _nSLRow["o_ordererName"].ToString();
                    sTel = _nSLRow["o_ordererNo"].ToString();
                    break;
                case 3:
                    sId = _nSLRow["memID"].ToString();
                    sName = _nSLRow["ordNm"].ToString();
                    sTel = _nSLRow["memNo"].ToString();
                    break;
                case 6:
                    sId = _nSLRow["ordererEmail"].ToString();
                    sName = _nSLRow["ordererName"].ToString();
                    sTel = _nSLRow["ordererNumber"].ToString();
                    break;
            }

            // Exactly one om_cust_sync row matching this om key and all three values gives the
            // customer code. Zero or several matches leave iCcode at -1 and fall through to the
            // customer finder.
            sSql = "SELECT a.ccode FROM om_cust_sync AS a";
            sSql += " WHERE";
            sSql += " a.om_key = " + this.i_OmKey.ToString();
            sSql += " AND a.ordername = '" + ToSqlText(sName.ToString()) + "'";
            sSql += " AND a.memid = '" + ToSqlText(sId.ToString()) + "'";
            sSql += " AND a.memno = '" + ToSqlText(sTel) + "'";
            dt = GVar.Db.GetDataTable(sSql);
            if (dt != null && dt.Rows.Count == 1)
            {
                iCcode = int.Parse(dt.Rows[0]["ccode"].ToString());
            }

            // With no mapping, the customer finder opens limited to the selected office in sale
            // mode and allows adding a new customer. A pick is stored with InsertSiteCustMapping
            // so the next lookup finds it; cancelling leaves -1.
            if (iCcode == -1)
            {
                CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
                param.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
                param.BizMode = J3Main.BizMode.SALE;
                param.IsAllowAddNew = true;
                DataRow nRow = CustomersTable.ShowFindWindow(new CustomersTable.DataFind(), param, Window.GetWindow(this));
                if (nRow != null)
                {
                    iCcode = int.Parse(nRow["code"].ToString());
                    InsertSiteCustMapping(iCcode, _nSLRow);
                }
                // With _bValid true, both branches return null, so in that mode the caller gets no
                // row and only the possible new mapping remains.
                if (_bValid)
                    return null;
            }
            else
            {
                if (_bValid)
                    return null;
            }
            // A value of -1 here means the finder was cancelled; otherwise the linked customer row
            // is loaded by its code.
            if (iCcode == -1)
                return null;
            return GetSite_LinkCust(iCcode.ToString());
        }


        // 연결된 / 매칭 거래처 정보 valid용
        private int GetSite_Cust_Valid(DataRow _nSLRow)
        {
            // Validation variant of the customer lookup. It returns the customer code or -1
            // instead of a row, matches om_cust_sync on orderer name and phone, and asks the user
            // before opening the finder.
            string sSql = string.Empty;
            int iCcode = -1;
            string sId = string.Empty;
            string sName = string.Empty;
            string sTel = string.Empty;
            DataTable dt = null;

            switch (this.i_SiteKey)
            {
                case 1:
                    sId = _nSLRow["o_ordererId"].ToString();
                    sName = _nSLRow["o_ordererName"].ToString();
                    sTel = _nSLRow["o_ordererNo"].ToString();
                    break;
                case 3:
                    sId = _nSLRow["memID"].ToString();
                    sName = _nSLRow["ordNm"].ToString();
                    sTel = _nSLRow["memno"].ToString();
                    break;
                case 6:
                    sId = _nSLRow["ordererEmail"].ToString();
                    sName = _nSLRow["ordererName"].ToString();
                    sTel = _nSLRow["ordererNumber"].ToString();
                    break;
            }

            sSql = "SELECT a.ccode FROM om_cust_sync AS a";
            sSql += " WHERE";
            sSql += " a.om_key = " + this.i_OmKey.ToString();
            sSql += " AND a.ordername = '" + ToSqlText(sName) + "'";
            sSql += " and a.memno = '" + ToSqlText(sTel) + "'";
            dt = GVar.Db.GetDataTable(sSql);
            // A single matching row yields its ccode; otherwise the user is asked whether to map
            // the orderer now.
            if (dt != null && dt.Rows.Count == 1)
            {
                iCcode = int.Parse(dt.Rows[0]["ccode"].ToString());
            }

            if (iCcode == -1)
            {
                // Answering No returns -1 without opening the finder, and cancelling the finder
                // also leaves -1.
                if ((MsgBox.ShowYesNo("해당 사용자와 매핑된 거래처가 없습니다.\n" +
                      "거래처 매핑 하시겠습니까?", "거래처매핑", false)) == MessageBoxResult.No)
                {
                    return iCcode;
                }
                CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
                param.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
                param.BizMode = J3Main.BizMode.SALE;
                param.IsAllowAddNew = true;
                DataRow nRow = CustomersTable.ShowFindWindow(new CustomersTable.DataFind(), param, Window.GetWindow(this));
                if (nRow != null)
                {
                    iCcode = int.Parse(nRow["code"].ToString());
                    InsertSiteCustMapping(iCcode, _nSLRow);
                }
            }
            return iCcode;
        }

        //링커 customer 저장 쿼리실행
        private void InsertSiteCustMapping(int _iCcode, DataRow _nSLRow)
        {
            // Stores one mapping from the orderer's name, phone and member id, read from per-site
            // columns, to a customer code under this om key. The row is stamped with now() and the
            // login user as creator and updater. Nothing here checks for an existing row with the
            // same values.
            string sId = string.Empty;
            string sName = string.Empty;
            string sTel = string.Empty;
            string sSql = string.Empty;


            switch (this.i_SiteKey)
            {
                case 1:
                    sId = _nSLRow["o_ordererId"].ToString();
                    sName = _nSLRow["o_ordererName"].ToString();
                    sTel = _nSLRow["o_ordererNo"].ToString();
                    break;
                case 3:
                    sId = _nSLRow["memID"].ToString();
                    sName = _nSLRow["ordNm"].ToString();
                    sTel = _nSLRow["memNo"].ToString();
                    break;
                case 6:
                    sId = _nSLRow["ordererEmail"].ToString();
                    sName = _nSLRow["ordererName"].ToString();
                    sTel = _nSLRow["ordererNumber"].ToString();
                    break;
            }
            sSql = "INSERT INTO `om_cust_sync` (`ccode`, `om_key`, `ordername`, `memno`, " +
                " `memid`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            // The string values pass through ToSqlText because they sit in quoted literals; the
            // codes and the user code are numbers and are inserted bare.
            sSql += string.Format("{0}, {1}, '{2}', '{3}', '{4}', now(), {5}, {6})",
                _iCcode, this.i_OmKey, ToSqlText(sName), ToSqlText(sTel), ToSqlText(sId),
                GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
            GVar.Db.ExecuteNonQuerySilent(sSql);
        }


        // 연결된 상품 정보
        private DataRow GetSite_LinkProduct(string _sPcode, int _iSiteKey)
        {
            // Returns the product row for an internal product code only when om_prod_sync links
            // that code under the given key. The INNER JOIN drops products without such a link,
            // and anything other than exactly one row gives null. _sPcode is unquoted, so it must
            // be numeric text.
            string sSql = string.Empty;
            DataTable dt = null;
            DataRow nRow = null;
            sSql = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty ";
            sSql += " FROM om_prod_sync AS a ";
            sSql += " INNER JOIN product_m AS b ON a.pcode = b.code ";
            sSql += " WHERE ";
            sSql += " a.pcode = " + _sPcode;
            sSql += " AND a.om_key = " + _iSiteKey.ToString();
            dt = GVar.Db.GetDataTable(sSql);
            if (dt == null)
                return null;
            if (dt.Rows.Count == 1)
                nRow = dt.Rows[0];
            return nRow;
        }

        // 마켓 상품 동기화
        private bool InsertSiteProductMapping(int _iPCode, DataRow _nSLRow)
        {
            // Reads the market product id, option code and both names from the site's columns. For
            // site 1 the option code is kept only when the option text is non-empty, so an item
            // without options maps with an empty option code.
            string sPcode = string.Empty;
            string sOpcode = string.Empty;
            string sPname = string.Empty;
            string sOpname = string.Empty;
            string sSql = string.Empty;
            switch (this.i_SiteKey)
            {
                case 1:
                    sPcode = _nSLRow["p_productId"].ToString();
                    if (string.IsNullOrEmpty(_nSLRow["p_productOption"].ToString()))
                    {
                        sOpcode = string.Empty;
                    }
                    else
                    {
                        sOpcode = _nSLRow["p_optionCode"].ToString();
                    }
                    sPname = _nSLRow["p_productName"].ToString();
                    sOpname = _nSLRow["p_productOption"].ToString();
                    break;
                case 3:
                    sPcode = _nSLRow["prdNo"].ToString();
                    sOpcode = _nSLRow["prdStckNo"].ToString();
                    sPname = _nSLRow["prdNm"].ToString();
                    sOpname = _nSLRow["slctPrdOptNm"].ToString();
                    break;
                case 6:
                    sPcode = _nSLRow["sellerProductId"].ToString();
                    sOpcode = _nSLRow["vendorItemId"].ToString();
                    sPname = _nSLRow["sellerProductName"].ToString();
                    sOpname = _nSLRow["sellerProductItemName"].ToString();
                    break;
            }

            // Existence is tested on the internal product code alone, across all om keys. When any
            // om_prod_sync row already has this pcode, nothing is written and false is returned.
            sSql = " SELECT * FROM om_prod_sync ";
            sSql += string.Format(" WHERE pcode = {0} ", _iPCode);
            DataTable dt = GVar.Db.GetDataTable(sSql);
            if (dt == null || dt.Rows.Count == 0)
            {
                // A new mapping is inserted with autoyn 1 and the current user, and true is
                // returned after the insert statement runs.
                sSql = "INSERT INTO `om_prod_sync` (`om_key`, `pcode`, `om_pcode`, `om_opcode`, " +
                    "`om_pname`, `om_opname`, `autoyn`,`data_created`, `data_creator`, `data_updater`) VALUES (";
                sSql += string.Format("{0}, {1}, '{2}', '{3}', '{4}', '{5}', {6}, now(), {7}, {8})",
                    this.i_OmKey, _iPCode, ToSqlText(sPcode), ToSqlText(sOpcode),
                    ToSqlText(sPname), ToSqlText(sOpname), 1,
                    GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
                GVar.Db.ExecuteNonQuerySilent(sSql);
            }
            else
            {
                return false;
            }
            return true;
        }    // 마켓 상품 동기화

        private void InsertProductInfoMapping(int _iPCode, DataRow _nSLRow)
        {
            // Links an internal product to a market product and option in om_prod_link, reading
            // the ids the same way as InsertSiteProductMapping.
            string sPcode = string.Empty;
            string sOpcode = string.Empty;
            string sSql = string.Empty;
            switch (this.i_SiteKey)
            {
                case 1:
                    sPcode = _nSLRow["p_productId"].ToString();
                    if (string.IsNullOrEmpty(_nSLRow["p_productOption"].ToString()))
                    {
                        sOpcode = string.Empty;
                    }
                    else
                    {
                        sOpcode = _nSLRow["p_optionCode"].ToString();
                    }
                    break;
                case 3:
                    sPcode = _nSLRow["prdNo"].ToString();
                    sOpcode = _nSLRow["prdStckNo"].ToString();


                    break;
                case 6:
                    sPcode = _nSLRow["sellerProductId"].ToString();
                    sOpcode = _nSLRow["vendorItemId"].ToString();
                    break;
            }
            // The insert is skipped when either side is already linked. Example: pcode 100, market
            // id A1 and an empty option give WHERE pcode = 100 OR (om_pcode = 'A1' AND om_opcode =
            // ''), so an existing link for product 100, or for A1 without an option, blocks the
            // insert.
            sSql = " SELECT * FROM om_prod_link ";
            sSql += string.Format(" WHERE pcode = {0} OR (om_pcode = '{1}'", _iPCode, ToSqlText(sPcode));
            sSql += string.Format(" AND om_opcode = '{0}'", ToSqlText(sOpcode));
            sSql += ")";
            DataTable dt = GVar.Db.GetDataTable(sSql);
            if (dt == null || dt.Rows.Count == 0)
            {
                sSql = "INSERT INTO `om_prod_link` (`om_key`, `pcode`, `om_pcode`, `om_opcode`, " +
                "`data_created`, `data_creator`, `data_updater`) VALUES (";
                sSql += string.Format("{0}, {1}, '{2}', '{3}', now(), {4}, {5})", this.i_SiteKey, _iPCode, ToSqlText(sPcode), ToSqlText(sOpcode),
                    GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
                GVar.Db.ExecuteNonQuerySilent(sSql);
            }
        }

        // 매출 등록처리
        private int ExportToSaleMaster(TableBase _dbMst, DataRow
            _dtRowMst, DataRow _nRow_Sale, DateTime _destDate, string _sCCode)
        {
            // Fills the sale master row for one order: deal date, customer, the office chosen in
            // the combo, the order-export input type, a fixed remark and the login user.
            string sPname = string.Empty;
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = this.cmbOfficeCategory.SelectedValue.ToString();
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = "오픈마켓 주문자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // If TableBase validation for a new row fails, one error line is logged and -1 is
            // returned. The line carries the orderer's name from the site's column (blank for
            // sites 2, 4 and 5), plus the table's last message when it has one.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                switch (this.i_SiteKey)
                {
                    case 1:
                        sPname = _nRow_Sale["o_ordererName"].ToString();
                        break;
                    case 2:
                        sPname = "";
                        break;
                    case 3:
                        sPname = _nRow_Sale["ordNm"].ToString();
                        break;
                    case 4:
                        sPname = "";
                        break;
                    case 5:
                        sPname = "";
                        break;
                    case 6:
                        sPname = _nRow_Sale["ordererName"].ToString();
                        break;
                }
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Sale, "주문자 : [" + sPname + "] 매출등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Sale, "주문자 : [" + sPname + "] 매출등록시 유효성점검실패");
                }
                return -1;
            }
            // A failed insert also returns -1 but logs no error line. On success the new midx is
            // read back from the row, so InsertRow must have filled it as an int for the cast to
            // work.
            if (!_dbMst.InsertRow(_dtRowMst, true))  //매출
            {
                return -1;
            }
            return (int)_dtRowMst["midx"];
        }

        // 주문 등록처리
        private int ExportToOrdMaster(TableBase _dbMst,
    DataRow _dtRowMst, DataRow _nRow_Ord, DateTime _destDate, string _sCCode)
        {
            // Fills the order master row: order date from the argument, delivery date today,
            // route, input type and order state 0, customer, office, a fixed remark and the user.
            string sPname = string.Empty;

            _dtRowMst["orddate"] = _destDate;
            _dtRowMst["deliverydate"] = DateTime.Today;
            _dtRowMst["route"] = 0;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = this.cmbOfficeCategory.SelectedValue.ToString();
            _dtRowMst["input_type"] = 0;
            _dtRowMst["remarks"] = "오픈마켓 주문자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // freight_term defaults to 0 and is set per site. Site 1 maps "선불" (prepaid) to 1 and
            // "착불" (cash on delivery) to 2, site 3 maps the codes "01" and "02" the same way, and
            // site 6 always uses 1; any other value stays 0.
            int iTrm = 0;
            _dtRowMst["ordstate"] = 0;

            switch (this.i_SiteKey)
            {
                case 1:
                    if (_nRow_Ord["p_shippingFeeType"].ToString() == "선불")
                    {
                        iTrm = 1;
                    }
                    else if (_nRow_Ord["p_shippingFeeType"].ToString() == "착불")
                    {
                        iTrm = 2;
                    }

                    _dtRowMst["freight_term"] = iTrm;
                    _dtRowMst["consignee_name"] = _nRow_Ord["p_s_name"].ToString();
                    _dtRowMst["consignee_zipcode"] = _nRow_Ord["p_s_zipCode"].ToString();
                    _dtRowMst["consignee_addr_m"] = _nRow_Ord["p_s_baseAddress"].ToString();
                    _dtRowMst["consignee_addr_d"] = _nRow_Ord["p_s_detailedAddress"].ToString();
                    _dtRowMst["consignee_telno"] = _nRow_Ord["p_s_tel1"].ToString();
                    _dtRowMst["consignee_hpno"] = _nRow_Ord["p_s_tel2"].ToString();
                    // The delivery memo passes through GMod.KorPad with 100 and false and is then
                    // trimmed before it is stored as transport_msg.
                    _dtRowMst["transport_msg"] = GMod.KorPad(_nRow_Ord["p_shippingMemo"].ToString(),
                        100, false).Trim();
                    _dtRowMst["tracking_number"] = _nRow_Ord["d_trackingNumber"].ToString();

                    break;
                case 3:
                    if (_nRow_Ord["dlvCstType"].ToString() == "01")
                    {
                        iTrm = 1;
                    }
                    else if (_nRow_Ord["dlvCstType"].ToString() == "02")
                    {
                        iTrm = 2;
                    }
                    _dtRowMst["freight_term"] = iTrm;
                    _dtRowMst["consignee_name"] = _nRow_Ord["rcvrNm"].ToString();
                    _dtRowMst["consignee_zipcode"] = _nRow_Ord["rcvrMailNo"].ToString();
                    _dtRowMst["consignee_addr_m"] = _nRow_Ord["rcvrBaseAddr"].ToString();
                    _dtRowMst["consignee_addr_d"] = _nRow_Ord["rcvrDtlsAddr"].ToString();
                    _dtRowMst["consignee_telno"] = _nRow_Ord["rcvrTlphn"].ToString();
                    _dtRowMst["consignee_hpno"] = _nRow_Ord["rcvrPrtblNo"].ToString();
                    _dtRowMst["transport_msg"] = GMod.KorPad(_nRow_Ord["ordDlvReqCont"].ToString(),
                            100, false).Trim();
                    _dtRowMst["tracking_number"] = _nRow_Ord["invcNo"].ToString();
                    break;
                case 6:
                    iTrm = 1;
                    _dtRowMst["freight_term"] = iTrm;
                    _dtRowMst["consignee_name"] = _nRow_Ord["receiverName"].ToString();
                    _dtRowMst["consignee_zipcode"] = _nRow_Ord["receiverPostCode"].ToString();
                    _dtRowMst["consignee_addr_m"] = _nRow_Ord["receiverAdd1"].ToString();
                    _dtRowMst["consignee_addr_d"] = _nRow_Ord["receiverAdd2"].ToString();
                    _dtRowMst["consignee_telno"] = _nRow_Ord["receiverNumber"].ToString();
                    // Site 6 rows give one receiver number, so it fills both the phone field and
                    // the mobile field.
                    _dtRowMst["consignee_hpno"] = _nRow_Ord["receiverNumber"].ToString();
                    _dtRowMst["transport_msg"] = GMod.KorPad(_nRow_Ord["parcelPrintMessage"].ToString(),
                            100, false).Trim();
                    _dtRowMst["tracking_number"] = _nRow_Ord["invoiceNumber"].ToString();
                    break;
            }

            // Validation and insert failures are handled as in ExportToSaleMaster, except that the
            // message names order registration instead of sale registration.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                switch (this.i_SiteKey)
                {
                    case 1:
                        sPname = _nRow_Ord["o_ordererName"].ToString();
                        break;
                    case 2:
                        sPname = "";
                        break;
                    case 3:
                        sPname = _nRow_Ord["ordNm"].ToString();
                        break;
                    case 4:
                        sPname = "";
                        break;
                    case 5:
                        sPname = "";
                        break;

                    case 6:
                        sPname = _nRow_Ord["ordererName"].ToString();
                        break;
                }
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + sPname + "] 주문 등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + sPname + "] 주문 등록시 유효성점검실패");
                }
                return -1;
            }
            if (!_dbMst.InsertRow(_dtRowMst, true))  // 주문
            {
                return -1;
            }
            return (int)_dtRowMst["midx"];
        }


        private void TransDel()
        {
            // Routes mapping deletion to the current site's routine. Sites 2, 4 and 5 show a
            // not-ready message, and other keys do nothing because there is no default case.
            switch (this.i_SiteKey)
            {
                case 1:
                    TransDelNaver();
                    break;
                case 2:
                    System.Windows.MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 3:
                    TransDel11st();
                    break;
                case 4:
                    System.Windows.MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 5:
                    System.Windows.MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 6:
                    TransDel_Link(m_dtTable_Coupang, dataGrid_Coupang);
                    break;
            }
        }

        private void TransDelNaver()
        {
            // Deletes the sale and order records linked to the selected site-1 order rows. Error
            // lines are cleared first, then the selection is checked and the user confirms.
            double iMaxCount = 0;   // 총 카운트
            int iSCnt = 0; // 성공 카운트 
            int iVCnt = 0; // 유효성 검토 카운트 

            // Clearing first keeps error lines from earlier runs out of this run's dialog.
            m_dtTable_Err.Clear();

            if (!TransDelValid_Naver())
                return;

            if ((MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [주문/매출] 매핑자료를\n삭제 하시겠습니까?\n\n매핑전 자료는 건너뜁니다.",
                "매핑삭제", false)) == MessageBoxResult.No)
            {
                return;
            }

            iMaxCount = double.Parse(dataGrid_Naver.SelectedItems.Count.ToString());

            // 프로그래스바 설정
            ProgressDialog pbWindow = new ProgressDialog();
            // The progress maximum is the number of selected rows.
            pbWindow.Show(this.Owner, "매핑자료삭제중...", iMaxCount);

            if (dataGrid_Naver.SelectedItems.Count > 0)
            {
                // Each existing link counts as one target and moves the progress bar once; rows
                // with neither link are skipped. Example: three rows, one with both sale and
                // order, one with sale only and one with neither, give 3 targets. If one delete
                // fails, the counts end at 3 and 2.
                foreach (var item in dataGrid_Naver.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)item).Row;
                    // 매출인 경우
                    if (nRow["sale_midx"].ToString() != string.Empty)
                    {
                        pbWindow.Increase();    // 프로그래스바 증가
                        iVCnt++;
                        if (SaleDel(nRow, this.i_SiteKey))
                        {
                            iSCnt++;
                        }
                    }
                    // 주문인 경우
                    if (nRow["ord_midx"].ToString() != string.Empty)
                    {
                        pbWindow.Increase();     // 프로그래스바 증가 
                        iVCnt++;
                        if (OrdDel(nRow, this.i_SiteKey))
                        {
                            iSCnt++;
                        }
                    }
                }
            }
            pbWindow.Close();
            // Full success shows a short floating message and refocuses the grid. Any failure
            // opens the error dialog with the same count summary and the collected error lines.
            if (iVCnt == iSCnt)
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + iVCnt.ToString() + "건 중 " + iSCnt.ToString() + "건 성공",
                this, false, 1000);
                dataGrid_Naver.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + iVCnt.ToString() + "건 중 " + iSCnt.ToString() + "건 성공");
            }


        }

        private bool TransDelValid_Naver()
        {
            // Shows a message and returns false when there is no search result table, nothing is
            // selected, or no selected row has a sale or order link. True means at least one
            // selected row has something to delete.
            int iTemp = 0;
            if (m_dtTable_Naver == null)
            {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.",
                    Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid_Naver.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("삭제할 주문자료를 선택하여 주십시오.",
                    Properties.Resources.Str01055);
                return false;
            }

            iTemp = 0;
            if (dataGrid_Naver.SelectedItems.Count > 0)
            {
                foreach (var item in dataGrid_Naver.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)item).Row;
                    if (nRow["sale_midx"].ToString() != string.Empty
                        || nRow["ord_midx"].ToString() != string.Empty)
                    {
                        iTemp++;
                    }
                }
            }
            if (iTemp == 0)
            {
                System.Windows.MessageBox.Show("[매출/주문]을 삭제처리할 자료가 없습니다.",
                    Properties.Resources.Str01055);
                return false;
            }
            return true;
        }
    }
}
