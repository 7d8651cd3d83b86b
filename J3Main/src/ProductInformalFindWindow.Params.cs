using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using System.Windows.Threading;
using System.Media;

using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors;
using DevExpress.Xpf.Printing;

using DevExpress.Xpf.DocumentViewer;
using NAudio.Wave;
using System.ComponentModel.Design;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// ProductInformalFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductInformalFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Options a caller fills before opening the product search window. The constructor sets
        /// every filter to its default, so a caller only sets the options it wants to change.
        /// </summary>
        public new class Params : J3Main.BaseClasses.FindWindowParamsBase
        {
            public Params(string _findText = "")
                : base(_findText)
            {
                // Zero and -1 here mean the filter is not set. Event_Nidx, Similar_Pcode,
                // MakeJob_Midx and MakeJob_Seq use -1, while Ocode, Scode and Ccode use 0.
                Ocode = 0;
                Scode = 0;
                BizMode = BizMode.BOTH;
                Ccode = 0;
                Event_Nidx = -1;
                Similar_Pcode = -1;
                MakeJob_Midx = -1;
                MakeJob_Seq = -1;
                IsShowHiddenData = false;
                // Hidden products start excluded, but set and box products start included.
                IsShowSetData = true;
                IsShowBoxData = true;

                // IsAllowProdAddNew is read while the base constructor has already run and this
                // body has not finished, so it reflects only what the base class and its members
                // set.
                if (IsAllowProdAddNew)
                {
                    IsAllowAddNew = true;
                }
                else
                {
                    IsAllowAddNew = false;
                }

                // Multi-select for product sets starts off, and the multi-quantity view starts on.
                IsProdSetNoSelect = false;
                IsProdSetMulti = false;
                IsMultiQtyView = true;
                // Zero lists every product; only 1 or 2 filter by shop link.
                IsShopLinkerYn = 0;
                IsBomShow = false;
                // Empty strings rather than null, so callers can compare or join these values
                // without a null check.
                ParentName = string.Empty;
                UseParentConfig = false;
                AddTitleName = string.Empty;
            }

            public bool IsRememberProd { get; set; }
            public bool IsShowHiddenData { get; set; }
            public bool IsPosInput { get; set; }
            public bool IsPosYn { get; set; }            
            public int Ocode { get; set; }
            public int Scode { get; set; }
            public BizMode BizMode { get; set; }
            public int Ccode { get; set; }
            public bool IsShowSetData { get; set; }
            public bool IsShowBoxData { get; set; }
            public bool IsProdSetNoSelect { get; set; }
            public bool IsProdSetMulti { get; set; }
            /// <summary> 박스입출고에서 품목팝업 컨트롤을 사용하려면 이 옵션을 사용해야 한다</summary>
            public bool IsProdSetMulti_BoxManage2 { get; set; }
            public int Event_Nidx { get; set; }
            public int Similar_Pcode { get; set; }
            public int MakeJob_Midx { get; set; }
            public int MakeJob_Seq { get; set; }
            public bool IsMultiQtyView { get; set; }            // 소분용 품목 팝업
            public bool IsQtyDefaultZero { get; set; }       // 품목바코드스캔시 데이터 0으로
            public bool IsGetByBarCode { get; set; }
            /// <summary> IsShopLinkerYn == 1 쇼룸연동 품목, 2 - 미연동 품목 </summary>
            public int IsShopLinkerYn { get; set; }
            /// <summary> 기준일자를 설정하려고 할때 사용 </summary>
            public DateTime DealDate { get; set; }
            public bool IsShopLinkSyncYn { get; set; }
            /// <summary> 자동 타이틀 생성을 위함 </summary>
            public string BramezaProdTitle { get; set; }
            /// <summary> 박스입출고시 이동바코드 사용하는 품목만 보이기 </summary>
            public bool IsStockMoveBox { get; set; }
            /// <summary> 재고보고서시 재고관리여부 사용 품목만 보이기 </summary>
            public bool IsStockReportYn { get; set; }
            /// <summary> BOM을 표시 할지 여부 - 셋트명 보임, 확장 기능 제외 -> 재고입력 예외</summary>
            public bool IsBomShow { get; set; }
            /// <summary> 품목정보 Form에서 현재 창을 호출하는 부모 Form 이름 </summary>
            public string ParentName { get; set; }
            /// <summary> 기존 설정값 대신 새로운 정황 설정정보를 사용할 지 여부 </summary>
            public bool UseParentConfig { get; set; }
            /// <summary> 추가설정 이름</summary>
            public string AddTitleName { get; set; } // 1219 호출하는 폼 이름 강제
        }
    }
}
