// Placement of PosWindow's code-built view: PosWindow.ViewElements.cs creates the elements and wires them, but puts none on
// the screen nor sets Content, so the first size change (ChangeSize's LayoutTransform on Content) threw on opening POS.
// Each is placed plainly, the way the code uses it: the drag strip on top holds the slip, date, store and customer line;
// the lines grid in the middle with its row buttons; the sums, VAT type and remarks under it; the input box, keypad,
// function keys and the three payment panels on the right. What the code swaps (the three payment panels, each value
// box and its blank back) shares one cell; what it only ever shows starts hidden. The design size is the one
// ChangeSize scales from (the first-commit POS sibling PosClientWindow's 1024 x 768).
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace J3Main
{
    public partial class PosWindow
    {
        private void PlaceElements(DockPanel _dragPanel)
        {
            Width = 1024;
            Height = 768;

            // 상단: the drag strip holds the slip number, date, store (or WMS rack) and phone, the customer or project finder
            Caption(btnPosMoney, lmgPosMoney, lblPosMoney);
            Caption(btnSetUp, lmgSetup, lblSetup);
            Fill(dck_Rack, cmbRack);
            Fill(dck_Tel, LbTel);
            dck_Rack.Visibility = Visibility.Collapsed;
            DockPanel.SetDock(btnClose, Dock.Right);
            Fill(_dragPanel, btnClose, kisHost, btnPosMoney, btnSetUp, lblSaleNo, chkDate, dtpTradeDate, cmbStoreHouses, dck_Rack,
                dck_Tel, cmbCustProject, LabelCustTitle, LabelCustTitle2, btnMemo, fbProject, fbCustomer);

            // 상품 줄: the row buttons above the lines
            Caption(btnProd, lmgProd, lblProd);
            Caption(btnDelRow, lmgDelRow, lblDelRow);
            Caption(btnDelAll, lmgDelAll, lblDelAll);
            WrapPanel rowBar = Fill(new WrapPanel(), btnProd, btnPlus, btnMinus, btnDelRow, btnDelAll);
            DockPanel.SetDock(rowBar, Dock.Top);
            DockPanel lines = Fill(new DockPanel(), rowBar, dataGrid);
            // the tax type cells pick from code_dictionary 4 (code, name)
            cmbColTaxType.DisplayMember = "name";
            cmbColTaxType.ValueMember = "code";

            // 합계: VAT type, remarks, totals; each value box shares its cell with the blank back InitFormConfig swaps it with
            // cmbVattype's index is the TaxCalculateType (customers.vattype: 0 안함, 1 포함, 2 별도, 3 영세)
            foreach (string vattype in new[] { "안함", "포함", "별도", "영세" })
                cmbVattype.Items.Add(new ComboBoxItem { Content = vattype });
            // cmbRemarks: 0 the slip's remarks, 1 the focused line's (cmbRemarks_SelectionChanged)
            cmbRemarks.Items.Add("마스터(Master)");
            cmbRemarks.Items.Add("디테일(Detail)");
            WrapPanel sums = Fill(new WrapPanel(), labVatType, cmbVattype, cmbRemarks, txtRemarks, txtTot, txtTotQty, txtReturnTotal,
                txtTotAmt, txtTotDc, txtPayment, Fill(new Grid(), txtBalance, txtBalanceBack), Fill(new Grid(), txtBalnLast, txtBalnLastBack),
                lblStock, Fill(new Grid(), txtStock, txtStockBack), Fill(new Grid(), txtPoint, txtPointBack));
            DockPanel.SetDock(sums, Dock.Bottom);

            // 오른쪽: input box, keypad, function keys, the payment panel the van setting picks, the user logo in what is left
            UniformGrid numPad = Fill(new UniformGrid { Columns = 3 }, btnNumPad7, btnNumPad8, btnNumPad9, btnNumPad4, btnNumPad5,
                btnNumPad6, btnNumPad1, btnNumPad2, btnNumPad3, btnNumPad0, btnNumPadt, btnNumPadtt2, btnNumPadEnter, btnNumPadBack);
            Fill(splDcPct, lmgDcPct);
            Caption(btnDCPct_M_Piece, splDcPct, lblDcPct);
            Fill(splDcPctP, lmgDcPctP);
            Caption(btnDCPct_P_Piece, splDcPctP, lblDcPctP);
            Caption(btnDCPct_P_Total, imgDCPct_P_Total, lblDCPct_P_Total);
            Caption(btnPriceCng, imgPriceCng, lblPriceCng);
            Caption(btnQntCng, imgQntCng, lblQntCng);
            Caption(btnOpenCD, imgPosOpenCD, lblPosOpenCD);
            UniformGrid keys = Fill(new UniformGrid { Columns = 3 }, btnDCPct_M_Piece, btnDCPct_P_Piece, btnDCPct_P_Total, btnPriceCng,
                btnQntCng, btnProdHotKey, btnOpenCD, lblPrint);

            btnNewSale.Content = Fill(dplNewSale, imgNewSale, lblNewSale);
            Caption(btnFindSlip, imgFindSlip, lblFindSlip);
            Caption(btnPrnRcpt, imgPrnPcrt, lblPrnRcpt);
            Caption(btnSaleHold, imgSaleHold, lblSaleHold);
            Caption(btnSaleHoldSearch, imgSaleHoldSearch, lblSaleHoldSearch);
            Caption(btnPay_Complex, imgComplex, lblComplex);
            Caption(btnPay_P, imgPay_P, lblPay_P);
            Caption(btnPay_C, imgPay_C, lblPay_C);
            Fill(dp_Parent_orig, Fill(new UniformGrid { Columns = 3 }, btnNewSale, btnFindSlip, btnPrnRcpt, btnSaleHold,
                btnSaleHoldSearch, btnPay_Complex, btnPay_P, btnPay_C));

            btnNewSale_TaxRefund.Content = Fill(dplNewSale_TaxRefund, imgNewSale_TaxRefund);
            btnFindSlip_TaxRefund.Content = imgFindSlip_TaxRefund;
            btnPrnRcpt_TaxRefund.Content = imgPrnPcrt_TaxRefund;
            Caption(btnSaleHold_TaxRefund, imgSaleHold_TaxRefund, lblSaleHold_TaxRefund);
            Caption(btnSaleHoldSearch_TaxRefund, imgSaleHoldSearch_TaxRefund, lblSaleHoldSearch_TaxRefund);
            btnPay_Complex_TaxRefund.Content = imgComplex_TaxRefund;
            btnPay_P_TaxRefund.Content = imgPay_P_TaxRefund;
            btnPay_C_TaxRefund.Content = imgPay_C_TaxRefund;
            // the switch's caption turns black or white with its background (btnPay_TaxRefund_Switch_Click)
            btnPay_TaxRefund_Switch.Content = lbTaxRefund;
            Fill(dp_Parent_TaxRefund, Fill(new UniformGrid { Columns = 3 }, btnNewSale_TaxRefund, btnFindSlip_TaxRefund,
                btnPrnRcpt_TaxRefund, btnSaleHold_TaxRefund, btnSaleHoldSearch_TaxRefund, btnPay_Complex_TaxRefund, btnPay_P_TaxRefund,
                btnPay_C_TaxRefund, btnPay_TaxRefund_Switch, btnPay_CheckTaxRefund, txtTaxRefund));

            btnNewSale_BestPay.Content = Fill(dplNewSale_BestPay, imgNewSale_BestPay, lblNewSale_BestPay);
            Caption(btnFindSlip_BestPay, imgFindSlip_BestPay, lblFindSlip_BestPay);
            Caption(btnPrnRcpt_BestPay, imgPrnPcrt_BestPay, lblPrnRcpt_BestPay);
            Caption(btnSaleHold_BestPay, imgSaleHold_BestPay, lblSaleHold_BestPay);
            Caption(btnSaleHoldSearch_BestPay, imgSaleHoldSearch_BestPay, lblSaleHoldSearch_BestPay);
            Caption(btnPay_Complex_BestPay, imgComplex_BestPay, lblComplex_BestPay);
            Caption(btnPay_P_BestPay, imgPay_P_BestPay, lblPay_P_BestPay);
            Caption(btnPay_C_BestPay, imgPay_C_BestPay, lblPay_C_BestPay);
            Caption(btnPay_SimplePay_BestPay, imgPay_SimplePay_BestPay, lblPay_SimplePay_BestPay);
            Fill(dp_Parent_AddSimplePay, Fill(new UniformGrid { Columns = 3 }, btnNewSale_BestPay, btnFindSlip_BestPay,
                btnPrnRcpt_BestPay, btnSaleHold_BestPay, btnSaleHoldSearch_BestPay, btnPay_Complex_BestPay, btnPay_P_BestPay,
                btnPay_C_BestPay, btnPay_SimplePay_BestPay));
            dp_Parent_TaxRefund.Visibility = dp_Parent_AddSimplePay.Visibility = Visibility.Hidden;
            Grid payPanels = Fill(new Grid(), dp_Parent_orig, dp_Parent_TaxRefund, dp_Parent_AddSimplePay);

            foreach (UIElement top in new UIElement[] { txtInput, numPad, keys })
                DockPanel.SetDock(top, Dock.Top);
            DockPanel.SetDock(payPanels, Dock.Bottom);
            // the logo area (a click changes the user logo) shows UserLogo; the window's back shows BaseLogo
            dpLogo.Background = UserLogo;
            DockPanel right = Fill(new DockPanel(), txtInput, numPad, keys, payPanels, dpLogo);

            DockPanel.SetDock(_dragPanel, Dock.Top);
            DockPanel.SetDock(right, Dock.Right);

            // Each element is named after its field and registered, as x:Name would; the button texts are not in the
            // sources: a button without one shows its name, and so does a caption in a button.
            Modules.ControlsUtil.RegisterFieldNames(this);
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                object named = field.GetValue(this);
                if (named is ButtonBase button && button.Content == null) button.Content = field.Name;
                ButtonBase owner = named is FrameworkElement element ? OwnerButton(element) : null;
                if (named is TextBlock caption && caption.Text.Length == 0 && owner != null) caption.Text = owner.Name;
                if (named is Label label && label.Content == null && owner != null) label.Content = owner.Name;
            }
            Content = Fill(new DockPanel { Background = BaseLogo }, _dragPanel, right, sums, lines);
        }

        private static ButtonBase OwnerButton(FrameworkElement _element)
        {
            for (FrameworkElement parent = _element.Parent as FrameworkElement; parent != null; parent = parent.Parent as FrameworkElement)
                if (parent is ButtonBase button) return button;
            return null;
        }

        private static T Fill<T>(T _panel, params UIElement[] _elements) where T : Panel
        {
            foreach (UIElement element in _elements)
                _panel.Children.Add(element);
            return _panel;
        }

        private static void Caption(ContentControl _button, params UIElement[] _parts)
        {
            _button.Content = Fill(new StackPanel { Orientation = Orientation.Horizontal }, _parts);
        }
    }
}
