using MjLib.DB;
using System.Data;
using System.Windows;
using MjLib;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// Return and Discard share the 10s, and the free kinds share the 20s; SaleTypesCategory groups
    /// them as normal, return and free.
    /// </summary>
    public enum SaleType
    { 
        /// <summary> 일반 </summary>
        Normal = 0,
        /// <summary> 매출반품 </summary>
        Return = 10,
        /// <summary> 폐기 </summary>
        Discard = 11,
        /// <summary> 무상추가 </summary>
        FreeAddition = 20,
        /// <summary> 사은품 </summary>
        Gift = 21,
        /// <summary> 견본/시용 </summary>
        Sample = 22,
    }

    /// <summary>
    /// These are category indexes 0 to 2, a different numbering from the SaleType values.
    /// </summary>
    public enum SaleTypesCategory
    {
        /// <summary> 일반(기본) </summary>
        NormalCategory = 0,
        /// <summary> 매출반품(기본) </summary>
        ReturnCategory = 1,
        /// <summary> 무상(기본) </summary>
        FreeCategory =2,
    }

    public enum DeliveryCompany
    { 
        /// <summary> 자사직배송 </summary>
        NONE = 0, 
        /// <summary> 대한통운 </summary>
        CJ = 1, 
        /// <summary> 롯데택배 </summary>
        OBRORA = 2, 
        /// <summary> 한진택배 </summary>
        HANJIN = 3, 
        /// <summary> 로젠 </summary>
        iLogen = 4
    }

    public enum ShopType
    {
        /// <summary>
        /// 샵몰
        /// </summary>
        SHOPMALL = 1,
        /// <summary>
        /// 플레이오토
        /// </summary>
        PLAYAUTO = 2,
        CAFE24 = 3,
        GODO5 = 4,
        /// <summary>
        /// 스포류
        /// </summary>
        SLINKER = 5,
        /// <summary>
        /// 오픈마켓
        /// </summary>
        MJ_OPENMARKET = 6,

        SOLLAZO_OPENMARKET = 7
    }

    public enum BelnenorProcType
    {
        CUTTING = 0,
        BENDING = 1,
        ASSEMBLY = 2,
        HEATING = 3
    }

    public enum ProductMakerOrUnit
    {
        MAKER_MANGE  = 0,
        UNIT_MANAGE = 1
    }

    /// <summary>
    /// 발주진행사항
    /// </summary>
    public enum OrderProceedType
    {
        /// <summary> 배송 </summary>
        Delivery = 0,
        /// <summary> 발주취소 </summary>
        OrderCancel = 1,
        /// <summary> 유보 </summary>
        Keeping = 2,
        /// <summary> 이연 </summary>
        Delay = 3
    }

    public enum SaleRequestType
    { 
        REQUEST = 0,
        CONFIRM = 1,
        PACKSTART = 2,
        PACKDONE = 3,
        DONE = 4,
        MANUAL = 5,
    }

    /// <summary>
    /// 다가격 구분기준
    /// </summary>
    public enum MultiPriceBaseType 
    { 
        BuyPrice = 0,
        SalePrice = 1,
        BasePrice = 2,
    }
        
    /// <summary>
    /// Values below 12 are inbound movements and values from 12 upward are outbound or moves, as
    /// the comments pair them: BUY 2 with BUYRETURN 15, SALE 12 with SALERETURN 5.
    /// </summary>
    public enum SerialType
    {
        RANDOM = 0,          // 없음
        BASICSTOCK = 1,      // 기초재고(자동)
		BUY = 2,	         // 매입(자동)
		STOCKIN = 3,	     // 창고입고(자동)
		MAKEIN = 4,		     // 생산 - 자재투입(자동)
		SALERETURN = 5,      // 매출반품(자동)
		SALE = 12,           // 매출(자동)
		STOCKOUT = 13,       // 창고출고(자동)
		MAKEOUT = 14,        // 생산-완제품생산(수동)
		BUYRETURN = 15,      // 매입반품(자동)
		DISPOSAL = 16,       // 일반폐기(자동)
		STOCKMOVE = 20,      // 창고이동(자동)
		AS = 21 // A/S처리(수동)
    }

    public enum PosFindSlipReturnType
    {
        /// <summary>
        /// 반품안함
        /// </summary>
        NONE = 0,
        /// <summary>
        /// 수금 취소 반품
        /// </summary>
        RECV_CANCEL = 1,
        /// <summary>
        /// 반품
        /// </summary>
        MINUS_ALL = 2,
        /// <summary>
        /// 재판매
        /// </summary>
        RESALE = 3
    }

    public enum BillMode
    {
        BeginBill = 0,
        GeneralBill = 1
    }

    public delegate void AddLocalColumnsHandler(DataTable dtTable);
    /// <summary>
    /// The default of -1 is a position outside the valid row range, so implementations need to
    /// handle it separately from a real insert index.
    /// </summary>
    public delegate DataRow AddNewRowHandler(int _insertPos = -1);

    public delegate void FTPDownloadFinished(bool bSuccess);
    public delegate void FTPDownloadReceivedSizeHandle(int RcvSize);
    public delegate void FTPDownloadTotalSizeHandle(long totalSize);

    public delegate void OffLineSyncCompleted(bool bSuccess);
    public delegate void OffLineSyncDownLoadCompleted();
    public delegate void OffLineSyncProgressChange(string sType, int iCount);
    public delegate void OffLineSyncSendMsg(string sMsg, int type);
    public delegate void OffLineSyncSendMsgBox(string sTitle, string sMsg);
    public delegate void OffLineSyncUpLoadCompleted();

    public delegate void SaveCustomerWindowDelegate(string _code, SaveMode _saveMode, BizMode _bizMode);
    public delegate void SaveNoCodeDelegate(DataRow _contactRow, string _seq);
    public delegate void SaveWindowDelegate(string _code, SaveMode _saveMode);
}

namespace J3Main
{
    /// <summary>
    /// NONE is 0, the default value, and means no save mode has been chosen.
    /// </summary>
    public enum SaveMode
    { 
        NONE = 0,
        /// <summary> 신규등록 </summary>
        ADDNEW = 1, 
        /// <summary> 수정 </summary>
        EDIT = 2, 
        /// <summary> 복사추가 </summary>
        COPY = 3, 
        /// <summary> 보기 </summary>
        VIEW = 4
    }

    public enum RetunBackupType
    {
        SERVERBACKUP = 0,
        HARDBACKUP = 1,
        EXIT = 2,
        CANCEL = 3
    }
}
