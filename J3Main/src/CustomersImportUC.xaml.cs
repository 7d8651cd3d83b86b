using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using DevExpress.Xpf.Core;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using Microsoft.Win32;
using DevExpress.Xpf.Grid;
using MjLib.DB;
using static J3Main.Properties.Resources;

#if VER3_KRAS
#endif

namespace J3Main {
    public partial class CustomersImportUC : MdiChildCommon {
        private string m_helpAddr = "http://vendor-help.example/faq/excel_customer.html";

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        private CustomersTable m_dbObject;
        private DataTable m_dtImport;
        private int m_fromIndex;		// 엑셀 파일의 시작 데이타 인덱스
        private int m_toIndex;		// 엑셀 파일의 끝 데이타 인덱스
        private bool m_bFORMAT_ERROR;

        private Event_X_CustomerTable m_dbObject_Event_Cust;

        // 자동 매핑 신뢰도 임계값
        private const double MAPPING_CONFIDENCE_THRESHOLD = 0.8;


        public CustomersImportUC() {
            InitializeComponent();

            // form config를 얻어옴
            m_cfgForm = GMod.GetUserConfig(GetType().Name);

            // grid config
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dbObject = new CustomersTable(GVar.Db);

            // 연수 이벤트 정보
            m_dbObject_Event_Cust = new Event_X_CustomerTable(GVar.Db);
        }

        // 초기 데이타 표시
        private void CustomerImport_Loaded(object sender, RoutedEventArgs e) {
            if(!InitControls())
                Close();
        }

        // 액세스 권한 체크
        private void CustomerImport_ContentRendered(object sender, EventArgs e) {
            if(!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
                Close();

            // 설정된 Excel 파일이 있으면 자동으로 Load
            if(txtPath.Text != "")
                ControlsUtil.PerformClick(btnRefresh);
        }

        // Config 저장
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            ClosingCommon(m_cfgForm);
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e) {
            switch(e.Key) {
                case Key.F2:        // 파일 선택
                    if(e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(btnOpen);
                    e.Handled = true;
                    break;

                case Key.F5:        // 불러오기
                    if(e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(btnRefresh);
                    e.Handled = true;
                    break;
            }
        }

        // 파일 찾기
        private void btnOpen_Click(object sender, RoutedEventArgs e) {
            if(OpenFile())
                ControlsUtil.PerformClick(btnRefresh);
        }

        // 엑셀 파일 읽어오기 - 시트 불러오기 => LoadExcelSheet
        private void btnRefresh_Click(object sender, RoutedEventArgs e) {
            Cursor = Cursors.Wait;

            // 시트 초기화 및 로딩
            if(!InitExcelSheet()) {
                ResetControls();
                Cursor = Cursors.Arrow;
                return;
            }

            // 시트 로딩
            if(!LoadExcelSheet())
                ResetControls();

            Cursor = Cursors.Arrow;
        }

        // 도움말
        private void btnHelp_Click(object sender, RoutedEventArgs e) {
            Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        // 데이타 가져오기 - DB에 등록
        private void btnImport_Click(object sender, RoutedEventArgs e) {
            Cursor = Cursors.Wait;

            if(!IsValidControls()) {
                Cursor = Cursors.Arrow;
                return;
            }

            String strConfirm = String.Format(Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1);
            strConfirm = Str04380 + "\n\n" + Str04381 + "\n\n" + Str04382 + "\n\n" + Str04383 + "\n\n" + Str04384 + "\n\n" + strConfirm;
            if(MsgBox.ShowYesNo(strConfirm) != MessageBoxResult.Yes) {
                Cursor = Cursors.Arrow;
                return;
            }

            AddLog(Str04390);

            // 유효한 데이타인지?
            if(!IsValidExcelData()) {
                Cursor = Cursors.Arrow;

                AddLog(Str04388);
                MsgBox.ShowInformation(Str04385, GMod.GetApplicationProductName());
                return;
            }

            // 등록 시도
            if(!DataImport(true)) {
                if(m_bFORMAT_ERROR) {
                    Cursor = Cursors.Arrow;

                    AddLog(Str04388);
                    MsgBox.ShowInformation(Str04385, GMod.GetApplicationProductName());
                    m_bFORMAT_ERROR = false;
                    return;

                } else if(MsgBox.ShowYesNo(Str05112) != MessageBoxResult.Yes) {
                    Cursor = Cursors.Arrow;
                    AddLog(Str04386);
                    return;
                }

            }

            AddLog(Str04388);
            AddLog(Str04395);

            if(!DataImport(false)) {
                Cursor = Cursors.Arrow;
                AddLog(Str04386);
                MsgBox.ShowInformation(Str04394, GMod.GetApplicationProductName());

            } else {
                // 컬럼 매핑 캐시 저장
                try {
                    var mappings = new Dictionary<string, int>();
                    foreach (var cb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes)) {
                        var tag = cb.Tag as ComboBoxTag;
                        if (tag != null && cb.SelectedIndex > 0) {
                            mappings[tag.field] = cb.SelectedIndex - 1; // 0번 항목이 dummy이므로 -1
                        }
                    }
                    if (mappings.Count > 0) {
                        ModColumnMappingCache.Save(m_cfgForm, GetExcelHeaders(), mappings);
                        AddLog(Str14327); // 매핑 정보가 기억되었습니다
                    }
                } catch (Exception ex) {
                    AddLog(String.Format(Str14328, ex.Message)); // 매핑 정보 저장 실패
                }
            }

            Cursor = Cursors.Arrow;
            AddLog(Str04389);
        }

        // 닫기
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e) {
            if(txtPath.Text == string.Empty && e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnOpen);
            }

            if(txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e)) {
                e.Handled = true;
                return;
            }
        }

        private void btnPath_Click(object sender, RoutedEventArgs e) {
            ControlsUtil.PerformClick(btnOpen);
        }

        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
                return;

            // 시트 불러오기
            if(!LoadExcelSheet()) {
                ResetControls();
                return;
            }
        }

        private void chkRange_Click(object sender, RoutedEventArgs e) {
            if(chkRange.IsChecked == true) {
                txtFrom.IsEnabled = true;
                txtTo.IsEnabled = true;
            } else {
                txtFrom.IsEnabled = false;
                txtTo.IsEnabled = false;
            }
        }

        // 복사
        private void btnCopy_Click(object sender, RoutedEventArgs e) {
            CopyLog(true);
        }

        // 저장
        private void btnSave_Click(object sender, RoutedEventArgs e) {
            SaveLog(true);
        }

        // 삭제
        private void btnDelete_Click(object sender, RoutedEventArgs e) {
            DeleteLog(true);
        }

        private void listViewLog_KeyDown(object sender, KeyEventArgs e) {
            switch(e.Key) {
                case Key.Return:        // 자료 선택
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;

                case Key.A:     // 전체 선택
                    if(e.KeyboardDevice.Modifiers != ModifierKeys.Control)
                        break;
                    listViewLog.SelectAll();
                    break;

                case Key.C:     // 복사
                    if(e.KeyboardDevice.Modifiers != ModifierKeys.Control)
                        break;
                    CopyLog(false);
                    break;

                case Key.S:     // 저장
                    if(e.KeyboardDevice.Modifiers != ModifierKeys.Control)
                        break;
                    SaveLog(false);
                    break;

                case Key.Delete:        // 삭제
                    DeleteLog(false);
                    break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            var logData = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if(logData != null)
                ExcelCellSelection(logData);
        }

        // 복사
        private void mnuCopy_Click(object sender, RoutedEventArgs e) {
            CopyLog(false);
        }

        // 저장
        private void mnuSave_Click(object sender, RoutedEventArgs e) {
            SaveLog(false);
        }

        // 삭제
        private void mnuDelete_Click(object sender, RoutedEventArgs e) {
            DeleteLog(false);
        }

        // 전체 선택
        private void mnuSelectAll_Click(object sender, RoutedEventArgs e) {
            listViewLog.SelectAll();
        }

        // 중복 확인 - 필드값
        private void btnCompare_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str04480, GMod.GetApplicationProductName());
        }

        // (회사)명 도움말
        private void btnCompName_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05111 + "\n\n" + Str05130, GMod.GetApplicationProductName());
        }

        // 거래처 코드
        private void btnCode_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str04479 + "\n\n" + Str05113, GMod.GetApplicationProductName());
        }

        // (회사)영문명 도움말
        private void btnCompAlias_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05120 + "\n\n" + Str05140, GMod.GetApplicationProductName());
        }

        // 업태 코드 도움말
        private void btnBiztype_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05118 + "\n\n" + Str05114 + "\n" + Str05115 + "\n" + Str05116 + "\n\n" + Str05137, GMod.GetApplicationProductName());
        }

        // 사업자번호 도움말
        private void btnOcode_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05117 + "\n\n" + Str05141, GMod.GetApplicationProductName());
        }

        // 담당자명 도움말
        private void btnCharge_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05119 + "\n\n" + Str05132, GMod.GetApplicationProductName());
        }

        // 거래처분류 코드 도움말
        private void btnCustCateCode_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05121 + "\n\n" + Str05131, GMod.GetApplicationProductName());
        }

        // 연동 계좌번호 도움말
        private void btnBankbook_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05122 + "\n\n" + Str05138, GMod.GetApplicationProductName());
        }

        // 매출세 유형 도움말
        private void btnVattype_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05123 + "\n\n" + Str05124 + "\n" + Str05129 + "\n" + Str05126 + "\n\n" + Str05142, GMod.GetApplicationProductName());
        }

        // 거래정지 도움말
        private void btnTradestopYn_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05127 + "\n\n" + Str05125 + "\n" + Str05128 + "\n\n" + Str05143, GMod.GetApplicationProductName());
        }

        // 매입단가 구분 도움말
        private void btnBuyPriceNo_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05136 + "\n\n" + Str05139, GMod.GetApplicationProductName());
        }

        // 매입할인율 도움말
        private void btnBuyDcrate_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05133 + "\n\n" + Str05135, GMod.GetApplicationProductName());
        }

        // 판매단가 구분 도움말
        private void btnSalePriceNo_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05134 + "\n\n" + Str05149, GMod.GetApplicationProductName());
        }

        // 판매할인율 도움말
        private void btnSaleDcrate_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05150 + "\n\n" + Str05135, GMod.GetApplicationProductName());
        }

        // 미수금표시 도움말
        private void btnPrintRecvbl_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05152 + "\n\n" + Str05147 + "\n" + Str05148 + "\n" + Str05154 + "\n\n" + Str05144, GMod.GetApplicationProductName());
        }

        // 결제예정일 도움말
        private void btnSettlementDay_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05151 + "\n\n" + Str05153, GMod.GetApplicationProductName());
        }

        // 한도금액적용 도움말
        private void btnLimitAmtOffYn_Click(object sender, RoutedEventArgs e) {
            MsgBox.ShowInformation(Str05145 + "\n\n" + Str05146 + "\n" + Str05156 + "\n\n" + Str05157 + "\n\n" + Str05158, GMod.GetApplicationProductName());
        }
    }
}
