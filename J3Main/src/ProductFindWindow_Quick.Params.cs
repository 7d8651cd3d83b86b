using System;
using System.Data;
using System.Windows;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// ProductFindWindow_Quick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow_Quick : Window, BaseClasses.IFindWindow
    {
        public class Params : BaseClasses.FindWindowParamsBase
        {
            public delegate void ResultDelegate(DataTable _dtTable, int _iIndex, bool _isUpdateMode, string _sUuid);
            /// <summary>
            /// OnResult is a public field the constructor leaves unset, so it stays null until the
            /// caller assigns a handler.
            /// </summary>
            public ResultDelegate OnResult;

            public bool IsShowHiddenData { get; set; }
            public int Ocode { get; set; }
            public int Scode { get; set; }
            public BizMode BizMode { get; set; }
            public int Ccode { get; set; }
            public bool IsShowSetData { get; set; }
            public bool IsShowBoxData { get; set; }

            public bool IsProdSetNoSelect { get; set; }
            public bool IsProdSetMulti { get; set; }
            public bool IsProdSetMulti_BoxManage2 { get; set; }

            public int Event_Nidx { get; set; }
            public int Similar_Pcode { get; set; }

            public bool IsMultiQtyView { get; set; }

            public bool IsRememberProd { get; set; }

            public bool IsPosInput { get; set; }

            /// <summary>  초기 숫자값을 0으로 입력할 것인지 [S2312056] 여부</summary>
            public bool IsQtyDefaultZero { get; set; }

            /// <summary>  바코드로 바로 조회하는 여부 </summary>
            public bool IsGetByBarCode { get; set; }

            /// <summary>  1: 판매자링커 스타일로 표시</summary>
            public int IsShopLinkerYn { get; set; }

            /// <summary>  [Optional]오픈에 적용한 변경가격 찾기 위해서 거래일자 파라미터로 받음. 값을 입력하지 않으면 오늘일자 사용</summary>
            public DateTime DealDate { get; set; }

            /// <summary>  [Optional]쇼핑몰 연동 여부에 따른 ui 동기화 처리 [S2312036]</summary>
            public bool IsShopLinkSyncYn { get; set; }

            /// <summary>아예 포스의 이력 검색에서 팝업창 없이 임베디드 [S1808076/S1808084] </summary>
            public bool IsPosYn { get; set; }

            /// <summary>이동/박스내역에서 호출한 경우 포스 제품검색에서 대분류/중분류 조회 </summary>
            public bool IsStockMoveBox { get; set; }

            /// <summary>
            /// 제품찾기창을 부모로 만들고 윈도우 2개가 함께 표시됨. ParentName은 이 값을 저장한 T1012.Div_name 과 같아야함.
            /// 이 값으로 캡쳐 이미지 b64를 찾는다.
            /// [story_id:S2306051]
            /// </summary>
            public string ParentName { get; set; }

            /// <summary>
            /// 제품찾기창을 부모로 만들고 윈도우 2개가 함께 표시할 경우 컬럼레이아웃 설정은 parent와 싱크를 맞춘다.
            /// [story_id:S2306051]
            /// </summary>
            public bool UseParentConfig { get; set; }

            public Params(string _findText = "") : base(_findText, "")
            {
                // Properties not set in this constructor, such as DealDate, IsPosYn and
                // IsQtyDefaultZero, keep their type defaults: DateTime.MinValue and false.
                Ocode = 0;
                Scode = 0;
                BizMode = BizMode.BOTH;
                Ccode = 0;
                Event_Nidx = -1;
                Similar_Pcode = -1;
                IsShowHiddenData = false;
                // Set and box items and the multi-quantity view start enabled, unlike hidden data,
                // so callers must switch them off explicitly.
                IsShowSetData = true;
                IsShowBoxData = true;
                // IsAllowProdAddNew is read only here, at construction, to decide IsAllowAddNew;
                // setting IsAllowAddNew afterwards overrides that choice.
                if (IsAllowProdAddNew) { IsAllowAddNew = true; }
                else { IsAllowAddNew = false; }

                IsProdSetNoSelect = false;
                IsProdSetMulti = false;
                IsProdSetMulti_BoxManage2 = false;
                IsMultiQtyView = true;
                IsShopLinkerYn = 0;

                // ParentName starts empty rather than null, and column layout is not synced with a
                // parent unless UseParentConfig is set.
                ParentName = string.Empty;
                UseParentConfig = false;
            }
        }
    }
}
