namespace J3Main.DbObject
{
    /// <summary>
    /// Snapshot of the signed-in user; the Str properties exist only so the integer codes can be
    /// concatenated or bound as text without repeating ToString.
    /// </summary>
    class LoginUserInfo   // 로그인 사용자 정보
    {
        public int UserCode { get; set; }        // 사용자 코드
        public string UserName { get; set; }     // 사용자 이름
        public string UserID { get; set; }       // 로그인 ID
        public int OfficeCode { get; set; }	     // 사업장코드
        public string OfficeCodeStr { get { return OfficeCode.ToString(); } }// 사업장코드(문자열)
        public string OfficeName { get; set; }   // 사업장 이름         
        public int StoreHouseCode { get; set; }  // 창고코드
        public string StoreHouseCodeStr { get { return StoreHouseCode.ToString(); } }// 창고코드(문자열)
        public string StoreHouseName { get; set; }   // 창고 이름
        public bool IsAdmin { get; set; }             // Admin 여부
        public bool IsOfficeAdmin { get; set; }             // 사업장관리자 여부
        /// <summary>
        /// Stored separately rather than derived from the two flags above, so it can disagree with
        /// them if set independently.
        /// </summary>
        public bool IsAdminOrOfficeAdmin { get; set; }             // Admin or 사업장관리자(차액재계산 시 필요시 이 값을 사용하울)
        public bool IsWeblinkLimitYn { get; set; }   // 웹(연결) 권한제한 여부(사용자.요양기관코드기준 , 다른기관 연결된 데이타 결재지시,접수지시,거래명세서 상세보기 금지)
        public bool IsPriceInfoLimit { get; set; }   // 판매/매입가 재고현황 보기 금지 여부

        // 웹연결 수주차감시,출고(취소)시 피드백바구니에 자동으로 담기 여부
        public bool WeblinkNotiYn { get; set; }
    }
}
