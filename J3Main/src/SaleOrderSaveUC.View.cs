// Placement of SaleOrderSaveUC's code-built view: SaleOrderSaveUC.ViewElements.cs creates the named elements (in document
// order) and wires them, but puts none on the screen. Each is placed plainly, the way its region and the code say:
// containers hold the elements that follow them, grid1's rows are the ones the code indexes (0 master, 1 splitter,
// 2 lines, 3 splitter, 4 detail panel), and what the code only ever shows starts hidden.
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace J3Main
{
    public partial class SaleOrderSaveUC
    {
        private void PlaceElements()
        {
            // 상단 툴바
            Caption(btnPay, txtPayCaption);
            Caption(btnCopyData, txtCopyData);
            Caption(btnEstimateSave, txtEstimateSave);
            Caption(btnExportToSaleAll, txtEdit);
            Caption(btnSaleLink, ImgSaleLink, txtSaleLink);
            Caption(btnAllalorOrderDraft, txtAllalorOrderDraft);
            Caption(btnAllalorOrderDraft_New, txtAllalorOrderDraft_New);
            Caption(btnReturnAccept, ImgReturnAccept, txtReturnAccept);
            toolbarPanel.Children.Add(Fill(new WrapPanel(), btnClose, btnNew, btnFind, btnDelAll, btnPay, btnSendEmail,
                btnWeblinkRegPrint, btnMultiPrint, btnPrint, btnReciptPrint, btnShare, btnhelp, btnBizMoashot_log, btnExcel,
                btnOption, btnCopy, btnCopyData, btnEstimateSave, btnExportToSaleAll, btnExportToSaleSel, btnNoExportToSaleAll,
                btnNoExportToSaleSel, btnExportToSale2, btnExportToBuyOrder, btnSaleLink, btnAllalorOrderDraft,
                btnAllalorOrderDraft_New, btnAllalorProforma, btnAllalorCommercial, btnPrint_ilogen, btnExportToMakeRequestAll,
                btnExportToMakePlanAll, btnExportToMakeOrdAll, btnDeadlineOrder, sepMakeOrdBelnenor,
                btnExportToMakeOrdBelnenorAll, btnExportToBuyAutoOrder, btnReturnAccept, btnInvnMoveWork_Ch, btnTransOrder,
                btnSaleReq_Manual, btnPriceInfo));
            btnPriceInfo.Tag = 0;   // the detail panel's tab (ShowDetailPanel: 0 price fluctuation)

            // 마스터 정보: the fields in spMst, the expander under it (UpdateMstRowHeight sizes row 0 from the two), the sums beside
            Fill(dck_Belnenor_Status, lab_Belnenor_Status);
            Fill(dck_Return, cmbReturnyn_allalor, btn_Return_Find);
            Fill(pnlPrintYn, lblPrintYn);
            Fill(pnlToolSmart, chkReturnd, lblReturnUser);
            Fill(dck_Dealtime, txtDealtime);
            Fill(pnlCustomer, btnMemo, fbCustomer);
            Fill(pnlProject, fbProject);
            Fill(dpEmployee_Delivery, fbEmployee_Delivery);
            Fill(dpAllalor_Invoiceno, txtInvoiceno_moto);
            Fill(dpCp_del_status, cmbCp_del_status);
            Fill(dpBelnenor_DocNo, txtBelnenor_DocNo, btnDocNo);
            Fill(dpEmployee_Vehicle, fbVehicle);
            Fill(pnlOrdState, rdoOrdState0, rdoOrdState1, rdoOrdState2, rdoOrdState3, rdoOrdState4);
            Fill(dck_Attachment_moto, txtAttachment_moto, btnPath, btnFileOpen, btnPathClear);
            Fill(dck_Addfield2_moto, txtAddfield2_moto1, txtAddfield2_moto2, txtAddfield2_moto);
            Fill(dck_Addfield1_moto, txtAddfield1_moto1, txtAddfield1_moto2, txtAddfield1_moto);
            Fill(dck_PurchaseType_Allalor, cmbPurchasetype_allalor);
            Fill(dpBelnenor_CustNm, txtBelnenor_CustNm);
            Fill(dpBelnenor_Addr, txtBelnenor_Addr);
            Fill(dck_Belnenor_Memo, txtBelnenor_Memo);
            Fill(dckRate, txtDcRate);
            Fill(dckEmail, txtEmail);
            spMst.Children.Add(Fill(new UniformGrid { Columns = 4 }, lblClosingCaption, txtMidx, dck_Belnenor_Status, dck_Return,
                lblBalanceCaption, txtBalance, pnlPrintYn, pnlToolSmart, dtpOrdDate, dtpDlivDate, dck_Dealtime, pnlCustomer,
                pnlProject, fbEmployee, dpEmployee_Delivery, dpAllalor_Invoiceno, dpCp_del_status, dpBelnenor_DocNo, fbCreator,
                dpEmployee_Vehicle, cmbCp_combobigo, txtRemarks, cmbOrdRoute, cmbOrdRoute_Online, pnlOrdState,
                dck_Attachment_moto, dck_Addfield2_moto, dck_Addfield1_moto, dck_PurchaseType_Allalor, dpBelnenor_CustNm,
                dpBelnenor_Addr, dck_Belnenor_Memo, txtCeoName, txtTelNo1, txtHpNo, txtFaxNo, dckRate, dckEmail));
            // cmbOrdRoute shows the slip's route (0 direct, 1 online: SaleOrderFindWindow's items less its "all")
            cmbOrdRoute.Items.Add("직접입력");
            cmbOrdRoute.Items.Add("온라인");
            // The add-on combos hold the codes their columns store by index: returnyn_allalor 0 order, 1 return
            // (SaleOrderFindWindow's 자료구분 less its "all"), cp_combobigo and cp_del_status as OrderDailyReportUC
            // names them (cp_del_status 0 has no text)
            Fill(cmbReturnyn_allalor, "주문", "반품");
            Fill(cmbCp_combobigo, "오전배송", "오후배송", "금일배송", "사직내사", "명장내사", "일정미정", "사직퀵", "명장퀵");
            Fill(cmbCp_del_status, "", "재고", "혼합", "비재고", "준비완료", "이동완료", "관련없음");

            // 합계: one row each; row 5 (weight) opens only where the code stretches it
            foreach (UIElement sum in new UIElement[] { txtTotSupl, txtTotVat, txtTotDc, txtTotAmt, txtTotQty })
                Row(Grid_Sum, new RowDefinition(), sum);
            Row(Grid_Sum, new RowDefinition { Height = new GridLength(0) }, Fill(new StackPanel { Orientation = Orientation.Horizontal }, lblTotWtLabel, txtTotWt));

            // 배송 / 요청 정보: the consignee fields, then the request rows rdf_ask1 and rdf_ask2
            // ask_delivery_type / ask_shipping_type by their column comments (AuthorityPatch.Cafe24Schema)
            Fill(cmbAck_del_type, "미정", "경동", "대신", "쿽서비스", "방문수령", "기타");
            Fill(cmbAck_ship_type, "미정", "현불화물", "현불택배", "착불화물", "착불택배", "직접수령");
            Fill(dck_ask1, cmbAck_del_type, cmbAck_ship_type, txtAsk_price, txtAsk_ship_charge, txtAsk_special_charge,
                txtAsk_etc_charge, txtAsk_packing);
            Fill(dck_ask2, txtAsk_memo);
            Grid ask = new Grid();
            Row(ask, new RowDefinition(), Fill(new UniformGrid { Columns = 4 }, fbCustomer2, txtTrackingNumber, btnTransInvoice,
                btnEdi_ilogen, txtConsigneeTelno, txtConsigneeHpno, txtConsigneeZipcode, btnConsigneeZipCode, txtConsigneeAddrM,
                txtConsigneeAddrD, txtTransportMsg));
            Row(ask, rdf_ask1, dck_ask1);
            Row(ask, rdf_ask2, dck_ask2);
            expander1.Content = ask;
            Fill(panelMaster, spMst, expander1);
            DockPanel.SetDock(Grid_Sum, Dock.Right);

            // 상세 툴바, then the lines
            Caption(btnInvnMoveWork, ImgInvnMoveWork, txtInvnMoveWork);
            Caption(btnExportOrder, ImgnExportOrder, txtnExportOrder);
            Fill(dckOfficeOut, cmbOffice_out, cmbStoreHouses_out);
            Fill(dckOfficeIn, cmbOffice_in, cmbStoreHouses_in);
            Fill(dck_AllalorPriceChange, txtChangeBuyPrice, btnChangeBuyPrice, txtChangeEtcPrice, btnChangeEtcPrice);
            // belnenor_doortype: 1 SD, 2 FSD as the door report prints them (0 has no text)
            Fill(cmbDoorType, "", "SD", "FSD");
            Fill(dpDoorType, cmbDoorType);
            // cmbSort's index is the ORDER BY of RefreshSheet (0 seq ... 4 pcode2, which cbmCode2 is)
            foreach (string sort in new[] { "seq", "loadplace", "pname", "color_code" })
                cmbSort.Items.Add(sort);
            cbmCode2.Content = "pcode2";
            cmbSort.Items.Add(cbmCode2);
            pnlStock.Child = txtStock;
            Fill(dck_AllalorDcChange, txtChangeTotalDcP1, btnChangeTotalDcP1, txtChangeTotalDcP2, btnChangeTotalDcP2,
                txtChangeSelDcP1, btnChangeSelDcP1, txtChangeSelDcP2, btnChangeSelDcP2);
            WrapPanel detailBar = Fill(new WrapPanel(), btnDel, btnRowInsert, btnDlivDateChange, btnProdInfo, dckOfficeOut,
                dckOfficeIn, btnInvnMoveWork, btnExportOrder, btnWrapOK, btnWrapCancel, btnProdFilter, btnCustInfo,
                dck_AllalorPriceChange, dpDoorType, cmbSort, pnlStock);
            Grid dcChange = new Grid();
            Row(dcChange, rdf_AllalorDcChange, dck_AllalorDcChange);
            DockPanel.SetDock(detailBar, Dock.Top);
            DockPanel.SetDock(dcChange, Dock.Top);

            // grid1: the rows Window_Loaded and Window_Closing index; the detail panel row (rowDef1) opens with the panel
            gdSplit1.Height = gdSplit2.Height = 5;
            gdSplit1.HorizontalAlignment = gdSplit2.HorizontalAlignment = HorizontalAlignment.Stretch;
            rowDefMst.Height = GridLength.Auto;
            rowDef1.Height = new GridLength(0);
            Row(grid1, rowDefMst, Fill(new DockPanel(), Grid_Sum, panelMaster));
            Row(grid1, new RowDefinition { Height = GridLength.Auto }, gdSplit2);
            Row(grid1, new RowDefinition(), Fill(new DockPanel(), detailBar, dcChange, dataGrid1));
            Row(grid1, new RowDefinition { Height = GridLength.Auto }, gdSplit1);
            Row(grid1, rowDef1, pnlProdDetail);

            DockPanel.SetDock(toolbarPanel, Dock.Top);
            DockPanel.SetDock(rightPanel, Dock.Right);
            Fill(backPanel, toolbarPanel, rightPanel, grid1);
            foreach (UIElement shownOnly in new UIElement[] { btnCopyData, btnEstimateSave, btnExportToSale2, btnWeblinkRegPrint,
                btnMultiPrint, btnReciptPrint, btnDeadlineOrder, sepMakeOrdBelnenor, btnExportToMakeOrdBelnenorAll, btnReturnAccept,
                btnInvnMoveWork_Ch, btnTransOrder, btnSaleReq_Manual, rightPanel, dck_Belnenor_Status, dck_Return, pnlPrintYn,
                pnlToolSmart, dck_Dealtime, dpEmployee_Delivery, dpCp_del_status, dpBelnenor_DocNo, dpEmployee_Vehicle,
                cmbCp_combobigo, dck_Addfield2_moto, dck_Addfield1_moto, dck_PurchaseType_Allalor, dpBelnenor_CustNm,
                dpBelnenor_Addr, dck_Belnenor_Memo, dckEmail, btnTransInvoice, dck_ask1, dck_ask2, dck_AllalorPriceChange,
                dpDoorType, btnExportOrder, dck_AllalorDcChange, gdSplit1, pnlProdDetail })
                shownOnly.Visibility = Visibility.Collapsed;

            // Each element is named after its field and registered (as x:Name would), so LoadedCommon's FindName("btnExcel")
            // finds it, dataGrid1 keeps its layout under "dataGrid1" and SetReleaseNumButton knows col_pnorm; the button
            // texts are not in the sources: a button without one shows its name.
            NameScope.SetNameScope(this, new NameScope());
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                object named = field.GetValue(this);
                if (named is FrameworkContentElement column) column.Name = field.Name;
                if (!(named is FrameworkElement element)) continue;
                element.Name = field.Name;
                RegisterName(field.Name, element);
                if (element is ButtonBase button && !(button is RadioButton) && button.Content == null) button.Content = field.Name;
                if (element is TextBlock caption && caption.Text.Length == 0 && caption.Parent is StackPanel p && p.Parent is ButtonBase owner) caption.Text = owner.Name;
            }
            Content = backPanel;
        }

        private static T Fill<T>(T _panel, params UIElement[] _elements) where T : Panel
        {
            foreach (UIElement element in _elements)
                _panel.Children.Add(element);
            return _panel;
        }

        private static void Fill(ItemsControl _combo, params string[] _items)
        {
            foreach (string item in _items)
                _combo.Items.Add(item);
        }

        private static void Caption(ContentControl _button, params UIElement[] _parts)
        {
            _button.Content = Fill(new StackPanel { Orientation = Orientation.Horizontal }, _parts);
        }

        private static void Row(Grid _grid, RowDefinition _row, UIElement _element)
        {
            _grid.RowDefinitions.Add(_row);
            Grid.SetRow(_element, _grid.RowDefinitions.Count - 1);
            _grid.Children.Add(_element);
        }
    }
}
