namespace J3Main
{
    using DevExpress.Xpf.Printing;
    using DevExpress.XtraReports.UI;
    using FluentFTP;
    using J3Main.eldenix;
    using MjLib;
    using MjLib.DB;
    using MjWpfControls;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Data.OleDb;
    using System.Web;
    using System.Windows;
    using System.Windows.Controls;

    public partial class ShopMallManageUC : MdiChildCommon
    {
        #region >> IMT List View Log Class 생성

        /// <summary>
        /// IMT 내역 Log Class 생성
        /// 생성일 : 2019-12-27
        /// </summary>
        private class ListViewLog
        {
            public string logDateTime { get; set; } // 로그 날자 및 시간
            public string logMessage { get; set; } // 로그 메세지
            public string logExcelRow { get; set; } // 로그표시 : 엑셀 행(숫자)
            public string logExcelColumn { get; set; } // 로그표시 : 엑셀 열(문자)
            public string logHeaderCaption { get; set; } // 로그표시 : 엑셀 헤더(문자)
            public string logComboBoxLabel { get; set; } // 로그표시 : 콤보박스 헤더(문자)

            public override string ToString()
            {
                // The row prefix is left out only when logExcelRow is empty. A null logExcelRow
                // throws here, so callers must set it to at least an empty string.
                var msgRowHeader = this.logExcelRow.Equals(string.Empty) ? string.Empty : $"{this.logExcelRow}, {this.logHeaderCaption} : ";
                // Example: row "5", caption "Price", message "empty" gives "[time] 5, Price :
                // empty".
                return $"[{this.logDateTime}] {msgRowHeader}{this.logMessage}";
            }
        }

        #endregion
        #region >> IMT 가져오기 콤보박스 속성 클래스

        /// <summary>
        /// IMT 가져오기 콤보박스 속성 Class
        /// 생성일 : 2020-08-05
        /// </summary>
        private class ComboBoxTag
        {
            /// <summary>
            /// IMT 가져오기 콤보박스 클래스 생성
            /// </summary>
            /// <param name="_label">콤보박스 옆 파랑글씨</param>
            /// <param name="_field">파람선언 헤더명</param>
            public ComboBoxTag(string _label = "", string _field = "")
            {
                // Both values default to empty strings, so a tag made without arguments holds no
                // nulls.
                this.label = _label;
                this.field = _field;
            }

            public string label { get; set; }   // 콤보박스 옆 파랑글씨
            public string field { get; set; }   // 파람선언 헤더명

        }

        #endregion
        #region >> Excel Import Error Type 설정

        /// <summary>
        /// Excel Import Error Type 설정
        /// 생성일 : 2019-12-27
        /// </summary>
        private enum ImportErrorType
        {
            /// <summary>
            /// Marks a duplicate entry in the table during import.
            /// </summary>
            DUPLICATION,    // 테이블 중복 에러
            DATA,           // 데이터 없음 에러
            DELV,           // 배송 데이타 에러
            /// <summary>
            /// Covers failures in sending or uploading.
            /// </summary>
            TRANS,          // 전송 / Upload 에러
            GAP             // GAP 에러
        }

        #endregion
    }
}
