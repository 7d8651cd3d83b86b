using System;
using System.Collections.Generic;
using MjLib;
using J3Main.Modules;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 사용자권한 처리 클래스
    /// </summary>
    class Authority
    {
        #region "[Private 변수] "

        /// <summary>
        /// Holds one entry per auth_item_code of this group, filled by LoadAllAuthority. It stays
        /// empty for the admin group, and before the first load.
        /// </summary>
        private Dictionary<string, AuthoritySetting> m_data;
        /// <summary>
        /// Maps item codes to display names. It is used only to build the "no permission" message.
        /// </summary>
        private Dictionary<string, string> m_itemNames;

        private Database m_db;

        #endregion "[Private 변수]"

        #region "[Public 속성] "
        /// <summary>
        /// Code 1 is treated as administrator and code 2 as office administrator. Every other value
        /// is an ordinary group whose rights come from authority_set.
        /// </summary>
        public int AuthGroupCode { get; private set; }
        #endregion "[Public 속성] "

        /// <summary>
        /// 사용자권한 정보 생성자 입니다. 
        /// </summary>
        /// <param name="_db">DB 클래스 객체입니다.</param>
        /// <param name="_authGroupCode">사용자권한 코드입니다.</param>
        public Authority(Database _db, int _authGroupCode)
        {
            m_db = _db;
            AuthGroupCode = _authGroupCode;

            m_data = new Dictionary<string, AuthoritySetting>();
            m_itemNames = new Dictionary<string, string>();
        }

        /// <summary>
        /// 권한코드 항목명을 조회합니다.
        /// </summary>
        /// <param name="_authItemCode">권한 코드 항목입니다.</param>
        /// <returns>코드에 대한 항목명 입니다. 코드가 없을시에는 빈값이 반환됩니다.</returns>
        private string GetItemName(string _authItemCode)
        {
            string itemName;
            // An unknown code gives an empty name, so the message still formats, just without an
            // item name.
            if (!m_itemNames.TryGetValue(_authItemCode, out itemName)) return string.Empty;
            return itemName;
        }

        /// <summary>
        /// 관리자권한 여부를 조회합니다.
        /// </summary>
        public bool IsAdmin { get { if (AuthGroupCode == 1) return true; return false; } }

        /// <summary>
        /// 오피스관리자 권한 여부를 조회합니다.
        /// </summary>
        public bool IsOfficeAdmin { get { if (AuthGroupCode == 2) return true; return false; } }

        /// <summary>
        /// 관리자 or 오피스관리자권한 여부를 조회합니다.
        /// </summary>
        public bool IsAdminOrOfficeAdmin { get { if (IsAdmin || IsOfficeAdmin) return true; return false; } }
        #region "[Function]"

        /// <summary>
        /// 전체 권한목록을 조회합니다.
        /// </summary>
        /// <returns></returns>
        public bool LoadAllAuthority()
        {

            // The patch check runs before anything is cleared. If it fails, the previously loaded
            // settings stay in place.
            AuthorityPatch authorityPatch = new AuthorityPatch(m_db);
            if (!authorityPatch.CheckPatch())
            {
                return false;
            }

            // Settings are cleared before the admin return, so an admin object never keeps rows
            // from an earlier load.
            m_data.Clear();

            // Admin returns before the item names are read, so m_itemNames is left as it was.
            // GetValue answers admins without looking at m_data.
            if (this.IsAdmin) return true;

            // AuthGroupCode is an int, so only digits are concatenated into the query.
            string sqlCode =
                "SELECT auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow " +
                " FROM authority_set " +
                " WHERE auth_group_code = " + AuthGroupCode;

            try
            {
                System.Data.Common.DbDataReader row;
                if (!m_db.ExecuteReader(sqlCode, out row, true)) return false;

                while (row.Read())
                {
                    AuthoritySetting authSet = new AuthoritySetting();
                    // Each flag is cast straight to Boolean. A non-boolean or NULL column value
                    // throws, which is caught below and makes the load return false.
                    authSet.AllowView = (Boolean)row[1];
                    authSet.AllowInput = (Boolean)row[2];
                    authSet.AllowEdit = (Boolean)row[3];
                    authSet.AllowDel = (Boolean)row[4];

                    // A duplicate auth_item_code for the group makes Add throw. The load then
                    // returns false with only some settings added.
                    m_data.Add(row[0].ToString(), authSet);
                }

                // The first reader is closed before the second query opens one on the same
                // Database.
                row.Close();

                // Names are cleared only after the settings loaded, so a settings failure keeps
                // the old names.
                m_itemNames.Clear();

                sqlCode =
                "SELECT code, name " +
                " FROM " + GMod.GetTransTable("authority_item");
                // This query has no condition of its own, so the filter's " AND " is turned into "
                // WHERE ".
                sqlCode += GMod.GetTransWhr(string.Empty).Replace(" AND ", " WHERE ");

                if (!m_db.ExecuteReader(sqlCode, out row, true)) return false;

                while (row.Read())
                {
                    // A repeated code here also throws and ends the load with false.
                    m_itemNames.Add(row[0].ToString(), row[1].ToString());
                }

                row.Dispose();

            }
            catch (Exception ex)
            {
                // Any failure is reported and reported as false. m_data and m_itemNames may then
                // be partly filled.
                GMod.ExceptionCommon(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 관리자 계정 권한 확인 
        /// </summary>
        /// <param name="_authItemCode">CODE</param>
        /// <param name="_authType">세부코드</param>
        /// <param name="_defaultValue">기본 리턴값</param>
        /// <param name="_adminValue">관리자 리턴값</param>
        /// <returns>관리자 이면 true</returns>
        public bool GetValue(string _authItemCode, AuthorityType _authType = AuthorityType.VIEW_OR_USE, bool _defaultValue = false, bool _adminValue = true)
        {
            // Admin is answered before any lookup, even if nothing was loaded. Callers pass
            // _adminValue = false for items where "true" means a restriction.
            if (this.IsAdmin) return _adminValue;

            // An office admin gets _adminValue for every item except the five listed. Those fall
            // through to the group's own settings.
            if (this.IsOfficeAdmin)
            {
                switch (_authItemCode)
                {
                    case "(GV)AllOfficeStockView":
                    case "(GV)OfficeComboBoxEnabledView":
                    case "mnuASManagement":
                    case "SaleCopyDialog_Select_Office":
                    case "CustomersCopyWindow_OfficesChanged":
                        break;
                    default:
                        return _adminValue;
                }
            }
                
            AuthoritySetting authSet;
            // An item with no row for this group, or any item before loading, yields
            // _defaultValue.
            if(!m_data.TryGetValue(_authItemCode, out authSet)) return _defaultValue;

            bool retVal;
            switch (_authType)
            {
                case AuthorityType.VIEW_OR_USE:
                    retVal = authSet.AllowView;
                    break;
                case AuthorityType.INPUT:
                    retVal = authSet.AllowInput;
                    break;
                case AuthorityType.EDIT:
                    retVal = authSet.AllowEdit;
                    break;
                case AuthorityType.DEL:
                    retVal = authSet.AllowDel;
                    break;
                default:
                    retVal = _defaultValue;
                    break;
            }

            return retVal;
        }


        /// <summary>
        /// 관리자 계정 권한 확인 
        /// </summary>
        /// <param name="_authItemCode">ITEM CODE</param>
        /// <param name="_authItemSubCode">SUB CODE</param>
        /// <param name="_authType">세부코드</param>
        /// <param name="_defaultValue">기본 리턴값</param>
        /// <param name="_adminValue">관리자 리턴값</param>
        /// <returns>관리자 이면 true</returns>
        public bool GetValue(string _authItemCode, string _authItemSubCode, AuthorityType _authType, bool _defaultValue = false, bool _adminValue = true)
        {
            // The item code and sub code are joined with an underscore, e.g. "A" and "B" become
            // "A_B".
            return GetValue(string.Format(@"{0}_{1}", _authItemCode, _authItemSubCode), _authType, _defaultValue, _adminValue);
        }


        /// <summary>
        /// 사용자권한에 따른 메뉴 사용여부를 확인합니다.
        /// </summary>
        /// <param name="_authItemCode">권한 코드입니다.</param>
        /// <param name="_authType">권한 유형입니다.</param>
        /// <param name="_defaultValue">기본값 입니다.</param>
        /// <param name="_adminValue">관리자 권한일시 반환 값입니다.</param>
        /// <param name="_isShowMsg">메시지 창을 보여줄지 여부 입니다.</param>
        /// <returns>사용여부입니다.</returns>
        public bool CheckAuth(string _authItemCode, AuthorityType _authType = AuthorityType.VIEW_OR_USE, bool _defaultValue = false, bool _adminValue = true, bool _isShowMsg = true)
        {
            // The message is built only when access is denied.
            if (GetValue(_authItemCode, _authType, _defaultValue, _adminValue)) return true;

            string str = string.Empty;
            // An unlisted type leaves the action text empty.
            switch (_authType)
            {
                case AuthorityType.VIEW_OR_USE:
                    str = Properties.Resources.Str03747;
                    break;
                case AuthorityType.INPUT:
                    str = Properties.Resources.Str03748;
                    break;
                case AuthorityType.EDIT:
                    str = Properties.Resources.Str01779;
                    break;
                case AuthorityType.DEL:
                    str = Properties.Resources.Str00321;
                    break;
            }

            // With _isShowMsg false this is a silent check that still returns false.
            if (_isShowMsg)
            {
                MsgBox.ShowExclamation(string.Format(Properties.Resources.Str03673, GetItemName(_authItemCode), str));    //※ %1 %2 권한이 없습니다.%n 사용권한이 있는 관리자에게 문의하시기 바랍니다.
            }
            return false;

        }

        /// <summary>
        /// 사용자권한에 따른 메뉴 사용여부를 확인합니다.
        /// </summary>
        /// <param name="_authItemCode">권한 코드입니다.</param>
        /// <param name="_authItemSubCode">권한 하위코드입니다.</param>
        /// <param name="_authType">권한 유형입니다.</param>
        /// <param name="_defaultValue">기본값 입니다.</param>
        /// <param name="_adminValue">관리자 권한일시 반환 값입니다.</param>
        /// <param name="_isShowMsg">메시지 창을 보여줄지 여부 입니다.</param>
        /// <returns>사용여부입니다.</returns>
        public bool CheckAuth(string _authItemCode, string _authItemSubCode, AuthorityType _authType, bool _defaultValue = false, bool _adminValue = true, bool _isShowMsg = true)
        {
            return CheckAuth(string.Format(@"{0}_{1}", _authItemCode, _authItemSubCode), _authType, _defaultValue, _adminValue, _isShowMsg);
        }

        /// <summary>
        /// 원가 열람이 가능한 여부 조회입니다.
        /// </summary>
        public Boolean IsShowBuyPrice
        {
            // A group with no row for this item cannot see buy prices, because the default is
            // false.
            get { return GetValue("(GV)BuyPriceShow", AuthorityType.VIEW_OR_USE); }
        }
        // 원가수정권한
        public Boolean IsEditBuyPrice
        {
            get
            {
                // Only DB users whose name contains either string are checked against the EDIT
                // flag of "(GV)BuyPriceShow", defaulting to true when the row is missing. Every
                // other DB user may always edit.
                if (GVar.Db.DbUser.Contains("sampleuser1") || GVar.Db.DbUser.Contains("sampleuser2"))
                {
                    return GetValue("(GV)BuyPriceShow", AuthorityType.EDIT, true);
                }
                return true;
            }
        }

        /// <summary>
        /// 오피스 무관하게 재고조회 여부를 조회합니다.
        /// </summary>
        public Boolean AllOfficeStockView
        {
            // Office admins fall through to the group setting, because this code is in GetValue's
            // exempt list.
            get { return GetValue("(GV)AllOfficeStockView", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// POS 제한기능 사용여부를 조회합니다.
        /// </summary>
        public Boolean PosLimitFuntion
        {
            // For "Limit" items a stored true switches the restriction on. Admin and office admin
            // are answered false here, since GetValue would hand office admins _adminValue (true)
            // and restrict them.
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("PosLimitFunction", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// POS 금액표시제한 기능 사용여부를 조회합니다.
        /// </summary>
        public Boolean SumTotalInVisible
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("PosSumtotalInvisible", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// POS 고객조회제한 기능 사용여부를 조회합니다.
        /// </summary>
        public Boolean CustomerSearchLimit
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("PosCustomerSerchLimit", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// POS 매출일자변경제한 기능 사용여부를 조회합니다.
        /// </summary>
        public Boolean PosDataChangeLimit
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("PosDateChangeLimit", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// POS 신규등록제한 기능 사용여부를 조회합니다.
        /// </summary>
        public Boolean PosNewSaleLimit
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("PosNewSaleLimit", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// POS 미수입금제한 기능 사용여부를 조회합니다.
        /// </summary>
        public Boolean PosCreditLimit
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("PosCreditLimit", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// 판매장부 이익표시여부를 조회합니다.
        /// </summary>
        public Boolean ProfitCashBookYn
        {
            // For display items, true means shown. Admin and office admin always see it.
            get { if (IsAdminOrOfficeAdmin) return true; return GetValue("ProfitCashBookYn", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// 재고실사 등록제한 기능 사용여부를 조회합니다.
        /// </summary>
        public Boolean StockCheckInitDiff
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("StockCheckInitDiff", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// 다른 매장 입고등록 제한 기능 사용여부를 조회합니다.
        /// </summary>
        public Boolean StockMoveStoreFix
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("StockMoveStoreFix", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// 다른지점의 원가 제한여부를 조회합니다.
        /// </summary>
        public Boolean OtherOfficeBPriceHide
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("OtherOfficeBPriceHide", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// POS 홀딩 제한 기능 사용여부를 조회합니다.
        /// </summary>
        public Boolean PosHoldLimit
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("PosHoldLimit", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// 포스에 현금마감 표시여부를 조회합니다.
        /// </summary>
        public Boolean PosMoneyYn
        {
            get { if (IsAdminOrOfficeAdmin) return true; return GetValue("PosMoneyYn", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// 포스에 영업마감 표시여부를 조회합니다.
        /// </summary>
        public Boolean PosWorkShiftYn
        {
            get { if (IsAdminOrOfficeAdmin) return true; return GetValue("PosWorkShiftYn", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// 포스에 물품단가수정 표시여부를 조회합니다.
        /// </summary>
        public Boolean PosPriceChangeYn
        {
            get { if (IsAdminOrOfficeAdmin) return true; return GetValue("PosPriceChangeYn", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// POS 매출현금영수증 제한 기능 사용여부를 조회합니다.
        /// </summary>
        public Boolean PosLimitCashrcpt
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("PosLimitCashrcpt", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// 포인트 수정 불가 유무
        /// </summary>
        public Boolean PointEditLimit
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("PointEditLimit", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 거래처 기초금액 수정가능 유무
        /// </summary>
        public Boolean CustomerEditBalance
        {
            get { if (IsAdminOrOfficeAdmin) return true; return GetValue("CustomerEditBaseBalance", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 판매 확정 가능 유무
        /// </summary>
        public Boolean IsSaleOutFix
        {
            get { if (IsAdminOrOfficeAdmin) return true; return GetValue("SaleOutFix", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 판매 확정 취소 가능 유무
        /// </summary>
        public Boolean IsSaleOutCancle
        {
            get { if (IsAdminOrOfficeAdmin) return true; return GetValue("SaleOutCancle", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 거래명세표 오피스콤보박스 사용 권한 유무
        /// </summary>
        public Boolean IsEnabledOfficeComboBox
        {
            // Only admin is short-circuited. Office admins use the group setting, because this
            // code is exempt in GetValue.
            get { if (IsAdmin) return true; return GetValue("(GV)OfficeComboBoxEnabledView", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 전표판매 오피스콤보박스 사용 권한 유무
        /// </summary>
        public Boolean IsEnabledOfficeSlipSaleBuyYn
        {
            // This code is not in GetValue's exempt list, so office admins get true from GetValue.
            get { if (IsAdmin) return true; return GetValue("(GV)SLIP_SALE_BUY_OFFICE", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 통합 거래처
        /// </summary>
        public Boolean IsEnabledTotalCustomerYn
        {
            get { if (IsAdmin) return true; return GetValue("(GV)TOTAL_CUSTOMER_MARSA", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 전표 기간 수정 권한 유무
        /// </summary>
        public Boolean IsEnabledTermEditYn
        {
            // Admin gets false here. Office admins reach GetValue and receive its admin value,
            // true.
            get { if (IsAdmin) return false; return GetValue("(GV)FRMSLIP_MARSA_TERM_EDIT", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 1.4.1 거래처 간단정보에서 금액정보 표시/숨김
        /// </summary>
        public Boolean IsVisibleCustBuyInfo
        {
            // The default is true, so groups without a row for this item still see the amounts.
            get { if (IsAdmin) return true; return GetValue("VisibleCustBuyInfo", AuthorityType.VIEW_OR_USE, true); }
        }
        /// <summary>
        /// master: POS 미수입금 관련 삭제제한
        /// </summary>
        public bool IsPosDeleteCreditLimit
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("PosDeleteCreditLimit", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// master: 수금등록 - 할인여부
        /// </summary>
        public bool IsPosRecvDC
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("PosRecvDC", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 판매단가 수정제한
        /// </summary>
        public Boolean IsSalePriceUpdateLimit
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("(GV)SalePriceUpdateLimit", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 매입단가 수정제한
        /// </summary>
        public Boolean IsBuyPriceUpdateLimit
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("(GV)BuyPriceUpdateLimit", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 인사관리 사용여부
        /// </summary>
        public Boolean IsUseHR
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("UseHR", AuthorityType.VIEW_OR_USE); }
        }
        /// <summary>
        /// 적립 포인트 수정 제한 여부
        /// </summary>
        public Boolean SavePointEditLimit
        {
            get { if (IsAdminOrOfficeAdmin) return false; return GetValue("SavePointEditLimit", AuthorityType.VIEW_OR_USE); }
        }

        /// <summary>
        /// 권한 없어서실행안됨이라는 공통메시지창을 보여줍니다.
        /// </summary>
        /// <param name="_authItemCode">권한 코드입니다.</param>
        /// <param name="_authType">권한 type입니다.</param>
        public void AuthLimitMsgShow(string _authItemCode, AuthorityType _authType)
        {
            // Shows the same denial message as CheckAuth, without checking any right first.
            string str = string.Empty;
            switch (_authType)
            {
                case AuthorityType.VIEW_OR_USE:
                    str = Properties.Resources.Str03747;
                    break;
                case AuthorityType.INPUT:
                    str = Properties.Resources.Str03748;
                    break;
                case AuthorityType.EDIT:
                    str = Properties.Resources.Str01779;
                    break;
                case AuthorityType.DEL:
                    str = Properties.Resources.Str00321;
                    break;
            }

            MsgBox.ShowExclamation(string.Format(Properties.Resources.Str03673, GetItemName(_authItemCode), str));    //※ %1 %2 권한이 없습니다.%n 사용권한이 있는 관리자에게 문의하시기 바랍니다.
        }

        #endregion "[Function]"

        #region "[AuthoritySetting Class]"
        /// <summary>
        /// One authority_set row: the four action flags for a single item in the current group.
        /// </summary>
        private class AuthoritySetting
        {
            public bool AllowView { get; set; }
            public bool AllowInput { get; set; }
            public bool AllowEdit { get; set; }
            public bool AllowDel { get; set; }
        }

        #endregion
    }
}
