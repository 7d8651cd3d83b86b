/*
 * Holds the search options for the product quick-find window as a nested class that hides the base
 * window's Params type. The constructor hands the find text to the base class and gives most
 * filter, code and display options their starting values.
 */
using J3Main.BaseClasses;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// ProductQuickWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductQuickWindow : MdiChildCommon
    {
        /// <summary>
        /// Declared with new, so it hides an inherited Params type instead of overriding it.
        /// </summary>
        public new class Params : FindWindowParamsBase
        {
            public bool IsShowHiddenData { get; set; }
            public int Ocode { get; set; }
            public int Scode { get; set; }
            public J3Main.BizMode BizMode { get; set; }
            public int Ccode { get; set; }
            public bool IsShowSetData { get; set; }
            public bool IsShowBoxData { get; set; }
            public bool IsProdSetNoSelect { get; set; }
            public bool IsProdSetMulti { get; set; }
            public bool IsProdSetMulti_BoxManage2 { get; set; }
            public int Event_Nidx { get; set; }
            public int Similar_Pcode { get; set; }
            public bool IsMultiQtyView { get; set; }
            public bool IsQtyDefaultZero { get; set; }
            public bool IsGetByBarCode { get; set; }
            public int IsShopLinkerYn { get; set; }
            
            /// <summary>
            /// The constructor does not set DealDate, so it stays DateTime.MinValue until a caller
            /// assigns it.
            /// </summary>
            public DateTime DealDate { get; set; }
            public bool IsShopLinkSyncYn { get; set; }
            /// <summary>
            /// The base class receives the find text plus an empty second argument.
            /// </summary>
            public Params(string _findText = "")
                : base(_findText, "")
            {

                this.Ocode = 0;
                this.Scode = 0;
                this.BizMode = J3Main.BizMode.BOTH;
                this.Ccode = 0;
                // Event_Nidx starts at -1, unlike the code fields, which start at 0.
                this.Event_Nidx = -1;

                // By default, hidden data is left out while set and box data are shown.
                this.IsShowHiddenData = false;
                this.IsShowSetData = true;
                this.IsShowBoxData = true;
                // IsAllowAddNew is set from IsAllowProdAddNew once, when the object is built.
                if (IsAllowProdAddNew)
                    this.IsAllowAddNew = true;
                else
                    this.IsAllowAddNew = false;

                // Both product-set options start off, and multi-quantity view starts on.
                this.IsProdSetNoSelect = false;
                this.IsProdSetMulti = false;
                this.IsProdSetMulti_BoxManage2 = false;
                this.IsMultiQtyView = true;
                this.IsShopLinkerYn = 0;
            }
        }
    }
}
