/*
 * Saves the choices on this preferences panel by writing each control's state to the configuration
 * object m_configDB, and one path to GVar.ConfigPC. For many controls, Save compares the control's
 * Tag with its current value and writes only when they differ; other keys are rewritten on every
 * save. Blocks for shopping-mall and courier integrations run only when the matching GVar.ConfigDB
 * add-on flag is true. Enabling overseas business numbers also runs ALTER TABLE statements on two
 * tables.
 */
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib.DB;
using MjWpfForms;
using System.Windows;
using System.Windows.Controls;

namespace J3Main.UserControls
{
    namespace Preferences
    {
        /// <summary>
        /// 환경설정_데이터_서버
        /// </summary>
        public partial class PrefPanel_18_DB : UserControl, IPreferences
        {
            /// <summary>
            /// Returns nothing and reports no failure. Each checkbox read through IsChecked.Value
            /// must have a non-null IsChecked, or the nullable access throws
            /// InvalidOperationException. Keys are stored either as "1"/"0" or as bool ToString
            /// ("True"/"False"), depending on the key.
            /// </summary>
            public void Save()
            {
                //설정 저장
                if (m_configDB.SetValue("점검복구대상수집여부", chkRepairYn.IsChecked.Value ? "1" : "0"))
                    m_configDB.OptRepairCollectYn = chkRepairYn.IsChecked.Value;

                // Same pattern: persist first, then mirror into OptPosSettingScroll only on
                // success.
                if (m_configDB.SetValue("포스설정창스크롤여부", chkPosSettingScroll.IsChecked.Value ? "1" : "0"))
                    m_configDB.OptPosSettingScroll = chkPosSettingScroll.IsChecked.Value;

                if (m_configDB.SetValue("검색시띄어쓰기로구분", chkSpaceCut.IsChecked.Value ? "1" : "0"))
                    m_configDB.OptSearchSpaceCut = chkSpaceCut.IsChecked.Value;


                // The schema change below runs only when this key was written successfully and the
                // box is checked. Unchecking only stores "0" and leaves both columns as they are.
                if (m_configDB.SetValue("해외사업자번호입력여부", chkCompSn.IsChecked.Value ? "1" : "0"))
                {
                    m_configDB.OptOverCompSn = chkCompSn.IsChecked.Value;

                    // Holds one statement at a time; it is reset before each table's statement is
                    // built.
                    string strQry = string.Empty;

                    if (chkCompSn.IsChecked.Value)
                    {
                        strQry = string.Empty;
                        strQry += "ALTER TABLE `customers`";
                        // Redefines comp_sn as VARCHAR(20) NOT NULL with an empty-string default,
                        // using MySQL backtick syntax.
                        strQry += "CHANGE COLUMN `comp_sn` `comp_sn` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '사업/주민번호' ;";

                        // The affected-row result is ignored.
                        GVar.Db.ExecuteNonQuery(strQry);

                        strQry = string.Empty;
                        strQry += "ALTER TABLE `offices`";
                        strQry += "CHANGE COLUMN `comp_sn` `comp_sn` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '사업/주민번호' ;";

                        // The same column change is applied to offices.
                        GVar.Db.ExecuteNonQuery(strQry);
                    }
                }


                if (m_configDB.SetValue("자동원가계산_이동평균사용", chkAutoCalMoveAvgYN.IsChecked.Value ? "1" : "0"))
                    m_configDB.OptAutoCalMoveAvgYN = chkAutoCalMoveAvgYN.IsChecked.Value;

                // Tag is unboxed to bool and compared with the nullable IsChecked. When they
                // differ, the value is stored as "True" or "False", not "1"/"0".
                if ((bool)chkCostBuyPrice.Tag != chkCostBuyPrice.IsChecked)
                    m_configDB.SetValue("입고단가0원기본매입가로선입선출계산", chkCostBuyPrice.IsChecked.ToString());


                // This group is saved if any one of the three add-ons (ShopLinker, Godo5,
                // BritetiaCST) is enabled.
                if (GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonBritetiaCST)
                {
                    if (txtShopLinkerCode.Tag.ToString() != txtShopLinkerCode.Text.ToString())
                    {
                        m_configDB.SetValue("샵링커연동코드", txtShopLinkerCode.Text);
                    }

                    if (txtShopLinkerID.Tag.ToString() != txtShopLinkerID.Text.ToString())
                    {
                        m_configDB.SetValue("샵링커계정아이디", txtShopLinkerID.Text);
                    }

                    // SelectedValue must be non-null, since ToString is called on it directly.
                    if (cmbShopLinkerOffice.Tag.ToString() != cmbShopLinkerOffice.SelectedValue.ToString())
                    {
                        m_configDB.SetValue("샵링커관할사업장", cmbShopLinkerOffice.SelectedValue.ToString());
                    }

                    // Tag holds an index as text, so the comparison is on
                    // SelectedIndex.ToString(). Index 0 stores "code1"; any other index, for
                    // example 1, stores "slinkercode".
                    if (cmbShopLinkerProdCode.Tag.ToString() != cmbShopLinkerProdCode.SelectedIndex.ToString())
                    {
                        if (cmbShopLinkerProdCode.SelectedIndex == 0)
                        {
                            m_configDB.SetValue("샵링커매핑상품필드", "code1");
                        }
                        else
                        {
                            m_configDB.SetValue("샵링커매핑상품필드", "slinkercode");
                        }
                    }

                    // Written on every save, with no Tag comparison.
                    m_configDB.SetValue("샵링커SKU여부", chkShopLinkerSkuYn.IsChecked.ToString());
                }


                // Both keys below take the same value from the one chkDataRepairOff checkbox.
                m_configDB.SetValue("실시간점검사용안함", chkDataRepairOff.IsChecked.Value ? "1" : "0");
                m_configDB.SetValue("실시간점검강제종료", chkDataRepairOff.IsChecked.Value ? "1" : "0");


                if (GVar.ConfigDB.AddonDeliveryilogen)
                {
                    if (txtilogenDeliveryId.Tag.ToString() != txtilogenDeliveryId.Text.ToString())
                    {
                        m_configDB.SetValue("로젠택배고객ID", txtilogenDeliveryId.Text);
                    }

                    // The PasswordBox text is compared with Tag and stored as plain text through
                    // SetValue.
                    if (txtilogenDeliveryPw.Tag.ToString() != txtilogenDeliveryPw.Password.ToString())
                    {
                        m_configDB.SetValue("로젠택배계정PWD", txtilogenDeliveryPw.Password.ToString());
                    }

                    // Any selection other than index 0 is stored as "1", so only two states are
                    // kept.
                    if (cmbIlogenVia.Tag.ToString() != cmbIlogenVia.SelectedIndex.ToString())
                    {
                        if (cmbIlogenVia.SelectedIndex == 0)
                            m_configDB.SetValue("로젠택배경유서버", "0");
                        else
                            m_configDB.SetValue("로젠택배경유서버", "1");
                    }

                    if (cmbIlogenType.Tag.ToString() != cmbIlogenType.SelectedIndex.ToString())
                    {
                        if (cmbIlogenType.SelectedIndex == 0)
                            m_configDB.SetValue("로젠택배송장양식", "0");
                        else
                            m_configDB.SetValue("로젠택배송장양식", "1");
                    }

                    // The four unmasking flags are written as "True"/"False" on every save while
                    // this courier add-on is enabled.
                    m_configDB.SetValue("로젠택배_원본표시_수하인명", chkNotMaskReceiverName.IsChecked.ToString());
                    m_configDB.SetValue("로젠택배_원본표시_수하인연락처", chkNotMaskReceiverPhone.IsChecked.ToString());
                    m_configDB.SetValue("로젠택배_원본표시_송하인명", chkNotMaskSenderName.IsChecked.ToString());
                    m_configDB.SetValue("로젠택배_원본표시_송하인연락처", chkNotMaskSenderPhone.IsChecked.ToString());
                }

                // These Godo mall and Cafe24 keys are written without any add-on check, so they
                // are saved even when those add-ons are off.
                m_configDB.SetValue("고도몰상품멀티매핑", chkProdMutilYn.IsChecked.ToString());
                m_configDB.SetValue("고도몰상품신규등록", chkPordNewYn.IsChecked.ToString());
                m_configDB.SetValue("고도몰상품재고연동", chkStockSyncYn.IsChecked.ToString());
                m_configDB.SetValue("카폐24상품재고연동", chkCafe24StockSyncYn.IsChecked.ToString());

                // The CJ server and invoice-size choices follow the same Tag/index pattern: index
                // 0 stores "0" and any other index stores "1".
                if (GVar.ConfigDB.AddonDeliveryCj)
                {
                    if (cmbCjServer.Tag.ToString() != cmbCjServer.SelectedIndex.ToString())
                    {
                        if (cmbCjServer.SelectedIndex == 0)
                            m_configDB.SetValue("CJ택배연동서버", "0");
                        else
                            m_configDB.SetValue("CJ택배연동서버", "1");
                    }

                    if (cmbCjInvoice.Tag.ToString() != cmbCjInvoice.SelectedIndex.ToString())
                    {
                        if (cmbCjInvoice.SelectedIndex == 0)
                            m_configDB.SetValue("CJ택배운송장크기", "0");
                        else
                            m_configDB.SetValue("CJ택배운송장크기", "1");
                    }
                }


                // Stored as "1"/"0" only when the Allalor add-on is enabled.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    m_configDB.SetValue("무토자동통합수집여부", chkAllalorOrdCopyYn.IsChecked.Value ? "1" : "0");
                }


                // Written unconditionally on every save.
                m_configDB.SetValue("엑셀출력_소수점보이는대로", chkExcelDecNum.IsChecked.Value ? "1" : "0");


                // The three Kyungdong courier keys are gated by AddonZalletra563Yn. Each is
                // written only when its combo index differs from Tag, and is stored as "0" for
                // index 0 and "1" otherwise.
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    if (cmbKdexpServer.Tag.ToString() != cmbKdexpServer.SelectedIndex.ToString())
                    {
                        if (cmbKdexpServer.SelectedIndex == 0)
                            m_configDB.SetValue("경동택배연동서버", "0");
                        else
                            m_configDB.SetValue("경동택배연동서버", "1");
                    }

                    if (cmbKdexpVersion.Tag.ToString() != cmbKdexpVersion.SelectedIndex.ToString())
                    {
                        if (cmbKdexpVersion.SelectedIndex == 0)
                            m_configDB.SetValue("경동택배연동VER", "0");
                        else
                            m_configDB.SetValue("경동택배연동VER", "1");
                    }

                    if (cmbKdexpWH.Tag.ToString() != cmbKdexpWH.SelectedIndex.ToString())
                    {
                        if (cmbKdexpWH.SelectedIndex == 0)
                            m_configDB.SetValue("경동택배연동송장", "0");
                        else
                            m_configDB.SetValue("경동택배연동송장", "1");
                    }
                }


                // Only the server choice is saved for this courier. It is mapped the same way:
                // index 0 stores "0" and any other index stores "1".
                if (GVar.ConfigDB.AddonDeliveryObrora)
                {
                    if (cmbObroraServer.Tag.ToString() != cmbObroraServer.SelectedIndex.ToString())
                    {
                        if (cmbObroraServer.SelectedIndex == 0)
                            m_configDB.SetValue("롯데택배연동서버", "0");
                        else
                            m_configDB.SetValue("롯데택배연동서버", "1");
                    }
                }


                // This path goes to the per-PC configuration, not m_configDB, and is trimmed
                // before saving. It is written without a Tag comparison.
                if (GVar.ConfigDB.AddonKookminBaroErp)
                {
                    GVar.ConfigPC.SetValue("국민은행_바로ERP_설치경로", txtKbExePath.Text.Trim());
                }

                // Hanjin server selection, gated by its add-on flag. It uses the same Tag/index
                // mapping as the other courier servers.
                if (GVar.ConfigDB.AddonDeliveryHanjin)
                {
                    if (cmbHanjinServer.Tag.ToString() != cmbHanjinServer.SelectedIndex.ToString())
                    {
                        if (cmbHanjinServer.SelectedIndex == 0)
                            m_configDB.SetValue("한진택배연동서버", "0");
                        else
                            m_configDB.SetValue("한진택배연동서버", "1");
                    }
                }
            }
        }
    }
}
