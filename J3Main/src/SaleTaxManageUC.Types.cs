/*
 * Declares the nested types of SaleTaxManageUC: publish and printing mode enums, plus small
 * holders for a row key, an issue batch's WHERE text, and a document number paired with its
 * electronic service number.
 */
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using System.Speech.Synthesis;
using NAudio.Wave;
using DevExpress.Xpf.Grid;
using System.Diagnostics;
using System.Security.Principal;
using System.Reflection.Emit;

using MjWpfForms;
using MjWpfControls;

using System.Security.Cryptography;
using System.Net.Http;

namespace J3Main {
    /// <summary>
    /// SaleTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon, System.Windows.Markup.IComponentConnector {
        public enum PublishMode { PUBLISH, CANCEL, SETUP, SEND_EMAIL }

        /// <summary>SaleTaxPrintWindow.M_iResult: 1 국세청발행, 2 양식인쇄, 3 전자세금계산서, 5 발행번호 해제 (as SaleTaxManageUC reads them).</summary>
        public enum PrintingMode { NONE = 0, ONLY_TRANSMIT = 1, PAPER_PRINT = 2, EMAIL_TRANSMIT = 3, DELETE_DB = 5 }

        private class RowKey {
            public object Mkey { get; set; }
        }

        private sealed class IssueTargetBatch {
            public string Where;
        }

        /// <summary>
        /// Holds one document's prnsn and etax_srvc_no together as text, both set through the
        /// constructor.
        /// </summary>
        public class GroupItem {
            public string sPrnsn { get; set; }
            public string sEtaxSrvcNo { get; set; }
            public GroupItem(string _prnsn, string _etaxSrvcNo) {
                sPrnsn = _prnsn;
                sEtaxSrvcNo = _etaxSrvcNo;
            }
        }
    }
}
