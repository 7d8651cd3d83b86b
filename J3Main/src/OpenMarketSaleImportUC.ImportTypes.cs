/*
 * Nested helper types for the open market sale import control: log entries shown as text, combo
 * box tags pairing a label with a field, a read record, and import error kinds.
 */
namespace J3Main {
    using MjWpfControls;
    using System.Runtime.CompilerServices;
    using System;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// CallaVel.OpenMarketSaleImportUC에 대한 상호 작용 논리
    /// </summary>
    public partial class OpenMarketSaleImportUC : MdiChildCommon {

        private class ListViewLog {
            public string logDateTime { get; set; }
            public string logMessage { get; set; }
            public string logExcelRow { get; set; }
            public string logExcelColumn { get; set; }
            public string logHeaderCaption { get; set; }
            public string logComboBoxLabel { get; set; }

            public override string ToString() {
                // An empty row means the message has no sheet location, so the prefix is dropped;
                // for time 10:00, row 3, caption Price and message Bad, the result is [10:00] 3,
                // Price : Bad.
                string locationInfo = this.logExcelRow.Equals(string.Empty) ? string.Empty : (this.logExcelRow + ", " + this.logHeaderCaption + " : ");
                return "[" + this.logDateTime + "] " + locationInfo + this.logMessage;
            }
        }

        private class ComboBoxTag {
            /// <summary>
            /// Both arguments default to empty strings, so a tag built without arguments has an
            /// empty label and field.
            /// </summary>
            public ComboBoxTag(string _label = "", string _field = "") {
                label = _label;
                field = _field;
            }
            public string label { get; set; }
            public string field { get; set; }
        }

        class readTextClass {
            public int midx = 0;
            public int seq = 0;
            public string key = string.Empty;
            public string logtime = string.Empty;
        }

        /// <summary>
        /// Members take the values 0 to 6 in declaration order, with DUPLICATION as 0.
        /// </summary>
        private enum ImportErrorType {
            DUPLICATION     // 데이터 중복
            , DATA          // 필수입력누락
            , TYPE_CASTING  // 데이터 변환 오류
            , DB_UPDATE     // DB Update 오류
            , DB_INSERT     // DB Insert 오류
            , CLOSING_DATA  // 마감월 체크 오류
            , HIDDEN        // 숨겨진 컬럼에서도 오류 표시
        }
    }
}
