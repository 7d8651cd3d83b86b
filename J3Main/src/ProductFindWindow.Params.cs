/*
 * Bundles the options handed to the product search window: filter codes, business mode, display
 * flags and an output product code. The constructor sets defaults so callers assign only what
 * differs, and any property it skips keeps its language default.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using MjWpfControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using Page = System.Windows.Controls.Page;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using Newtonsoft.Json;
using FluentFTP;
namespace J3Main
{
    /// <summary>
    /// ProductFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Nested in ProductFindWindow, so callers write ProductFindWindow.Params; the search text
        /// reaches FindWindowParamsBase through the constructor.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public int Ocode { get; set; }        //Out    _productCode    tran_data에넣는코드임(선택)
            public int Scode { get; set; }        //In     _spec_code      상세사양코드.(일부 사양으로 필터 하려고.)(검색하려고.)
            public BizMode BizMode { get; set; }
            public int Ccode { get; set; }
            public bool IsShowHiddenData { get; set; }
            public bool IsShowSetData { get; set; }
            public bool IsShowBoxData { get; set; }
            public bool IsProdSetNoSelect { get; set; }
            public bool IsProdSetMulti { get; set; }
            public bool IsProdSetMulti_BoxManage2 { get; set; }
            public int Event_Nidx { get; set; }
            public int Similar_Pcode { get; set; }
            public int MakeJob_Midx { get; set; }
            public int MakeJob_Seq { get; set; }
            public bool IsMultiQtyView { get; set; }
            public bool IsQtyDefaultZero { get; set; }
            public bool IsGetByBarCode { get; set; }
            public bool IsRememberProd { get; set; }
            public int IsShopLinkerYn { get; set; }
            public bool IsPosInput { get; set; }
            public bool IsPosYn { get; set; }
            /// <summary>
            /// The constructor does not set this, so it stays DateTime.MinValue unless a caller
            /// assigns it.
            /// </summary>
            public DateTime DealDate { get; set; }
            public bool IsShopLinkSyncYn { get; set; }
            /// <summary>
            /// Left null, unlike ParentName and AddTitleName, which start as empty strings.
            /// </summary>
            public string MarsaProdTitle { get; set; }
            public bool IsStockMoveBox { get; set; }
            public bool IsStockReportYn { get; set; }
            public bool IsBomShow { get; set; }
            public string ParentName { get; set; }
            public bool UseParentConfig { get; set; }
            public string AddTitleName
            {
                get; set;
            }

            /// <summary>
            /// Passes the search text and an empty string to the base constructor, which runs
            /// before any default below is assigned.
            /// </summary>
            public Params(string _findText = "") : base(_findText, "")
            {
                this.Ocode = 0;
                this.Scode = 0;
                this.BizMode = BizMode.BOTH;
                this.Ccode = 0;
                // These four start at -1, while Ocode, Scode and Ccode start at 0.
                this.Event_Nidx = -1;
                this.Similar_Pcode = -1;
                this.MakeJob_Midx = -1;
                this.MakeJob_Seq = -1;

                this.IsShowHiddenData = false;
                this.IsShowSetData = true;
                this.IsShowBoxData = true;
                // IsAllowProdAddNew is read after the base constructor has run, so IsAllowAddNew
                // copies whatever value the base left there; the if/else works the same as a
                // direct assignment.
                if (this.IsAllowProdAddNew)
                {
                    this.IsAllowAddNew = true;
                }
                else
                {
                    this.IsAllowAddNew = false;
                }
                this.IsProdSetNoSelect = false;
                this.IsProdSetMulti = false;
                this.IsProdSetMulti_BoxManage2 = false;
                // IsQtyDefaultZero, IsGetByBarCode and the other flags not assigned here stay
                // false.
                this.IsMultiQtyView = true;
                this.IsShopLinkerYn = 0;
                this.IsBomShow = false;
                this.ParentName = string.Empty;
                this.UseParentConfig = false;
                this.AddTitleName = string.Empty;
            }
        }
    }
}
