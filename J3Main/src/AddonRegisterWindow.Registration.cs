/*
 * Runs the Save step of the add-on registration window: it checks the selected add-on, the device
 * security number and the registration number, then prepares the database for that add-on and
 * records it in the local config. The handler reads the entered values, compares them, and picks
 * one `DbUpdate_*` routine (or a short chain of them) by the item's `KeyName`. Each routine
 * returns false to stop the save. The config value is written and the dialog closed only after
 * that routine succeeds. `UpdateAuthorityItem` is a shared helper that adds or refreshes one
 * `authority_item` row and can also grant it to existing permission groups.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// AddonRegisterWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddonRegisterWindow : System.Windows.Window
    {
        /// <summary>
        /// Checks run in a fixed order: selection, already registered, both inputs non-empty,
        /// device number, registration number, then the database work. Any failed check returns
        /// before the config is touched. Both wrong-number checks add to the same `m_tryCount`, so
        /// a mix of wrong device numbers and wrong registration numbers counts toward one limit.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected there is no `AddonItem` to read, so the handler stops before
            // the cast below.
            if (lstAddonNew.SelectedItem == null)
            {
                MessageBox.Show("먼저 리스트에서 기능을 선택해 주세요.");
                return;
            }
            // The list holds `AddonItem` objects, and `KeyName` and `RegNum` from this item drive
            // every later step.
            AddonItem item = (AddonItem)lstAddonNew.SelectedItem;

            // A feature counts as registered when the config already stores this item's `RegNum`
            // under its `KeyName`. An empty default means a missing key never matches a non-empty
            // `RegNum`. Stopping here keeps the schema changes below from running a second time
            // against a database that already has those tables, columns and permission rows.
            if (GVar.ConfigDB.GetValue(item.KeyName, string.Empty) == item.RegNum)
            {
                MessageBox.Show("이미 등록 된 기능입니다.");
                return;
            }

            // PC 인증번호
            string strSecurityNum = txtSecurityNum.Password;
            // The security number comes from a password box, so it is compared as typed; the only
            // check here is that it is not empty.
            if (strSecurityNum == string.Empty)
            {
                MessageBox.Show("장치인증번호를 입력해주세요.");
                txtSecurityNum.Focus();
                return;
            }
            // 등록번호
            string strRegisterNum = txtRegisterNum.Password;
            if (strRegisterNum == string.Empty)
            {
                MessageBox.Show("등록번호를 입력해주세요.");
                txtRegisterNum.Focus();
                return;
            }
            
            // 장치인증번호 일치하는지 확인
            string strPcNum = GetMD5toNum(txtPcNum.Text);
            // The expected device number is derived from the text in `txtPcNum` by `GetMD5toNum`.
            // An empty result is treated as a failure to derive it, and it does not count as a
            // wrong attempt.
            if (strPcNum == string.Empty)
            {
                MessageBox.Show("장치인증번호 암호화 오류가 발생했습니다.");
                return;
            }
            // A wrong device number increments the shared attempt counter.
            if (strSecurityNum != strPcNum)
            {
                MessageBox.Show("장치인증번호가 맞지 않습니다.");
                m_tryCount++;
                // For example, four wrong entries leave `m_tryCount` at 4 and move the focus back
                // to the field. The fifth makes it 5, which closes the window instead.
                if (m_tryCount >= 5)
                    this.Close();
                else
                    txtSecurityNum.Focus();
                return;
            }
            // 등록번호 일치하는지 확인
            if (strRegisterNum != item.RegNum)
            {
                // The typed registration number must equal the selected item's own `RegNum`
                // exactly. This is the same value that is later written to config and compared by
                // the already-registered check.
                MessageBox.Show("등록번호가 맞지 않습니다.");
                m_tryCount++;
                if (m_tryCount >= 5)
                    this.Close();
                else
                    txtRegisterNum.Focus();
                return;
            }

            // 추가기능 별 DB Update
            switch (item.KeyName)
            {
                // Each case runs the schema or permission setup for one add-on key. A false result
                // returns at once, so neither the config entry nor `DialogResult` is set, and the
                // user can retry after the cause is resolved. A key with no case here still falls
                // through to the config save.
                case "addon_세트관리":
                    {
                        if (DbUpdate_01() == false)
                            return;
                    }
                    break;
                case "addon_피플앤피쉬":
                    {
                        if (DbUpdate_AddonSoltelio() == false)
                            return;
                    }
                    break;
                case "addon_쇼핑몰연동":
                    {
                        if (DbUpdate_ShopMall() == false)
                            return;
                    }
                    break;
                case "addon_대성활어":
                    {
                        if (DbUpdate_AddonWeblink() == false)
                            return;
                    }
                    break;
                case "addon_툴스마트":
                    {
                        if (DbUpdate_ToolSmart() == false)
                            return;
                    }
                    break;
                case "addon_오픈마켓Pro":
                    {
                        if (DbUpdate_ShopLinker() == false)
                            return;
                    }
                    break;
                case "addon_포인트관리":
                    {
                        if (DbUpdate_PointIndex() == false)
                            return;
                    }
                    break;
                case "addon_총판관리옵션":
                    {
                        if (DbUpdate_OfficesDirector() == false)
                            return;
                    }
                    break;
                case "addon_제조관리옵션":
                    {
                        if (DbUpdate_JejoManage() == false)
                            return;
                    }
                    break;
                case "addon_무토주문개발":
                    {
                        if (DbUpdate_AllalorManage() == false)
                            return;
                    }
                    break;
                case "addon_고도몰5연동":
                    {
                        if (DbUpdate_Godo5Manage() == false)
                            return;
                    }
                    break;
                case "addon_고도몰5로젠택배":
                    {
                        if (DbUpdate_Ilogen() == false)
                            return;
                    }
                    break;
                case "addon_시리얼관리":
                    {
                        if (DbUpdate_Serial() == false)
                            return;
                    }
                    break;
                case "addon_출고확정기능":
                    {
                        if (DbUpdate_SaleOutResult() == false)
                            return;
                    }
                    break;
                case "addon_WMS":
                    {
                        if (DbUpdate_WMS() == false)
                            return;
                    }
                    break;
                case "addon_신용카드자동정산":
                    {
                        if (DbUpdate_AutoCRCardRecv() == false)
                            return;
                    }
                    break;
                case "addon_푸드랩주문개발":
                    {
                        if (DbUpdate_Ixradex() == false)
                            return;
                    }
                    break;
                case "addon_유통기한관리":
                    {
                        if (DbUpdate_expirationDate() == false)
                            return;
                    }
                    break;
                // This second expiry-management key reuses the same routine as the key above, so
                // both register the same database changes.
                case "addon_유통기한관리2":
                    {
                        if (DbUpdate_expirationDate() == false)
                            return;
                    }
                    break;
                case "addon_묶음할인":
                    {
                        if (DbUpdate_BundleDisCount() == false)
                            return;
                    }
                    break;
                case "addon_현동주문개발":
                    {
                        if (DbUpdate_Melsavia() == false)
                            return;
                    }
                    break;
                // Card purchase lookup needs four steps in this order, and each must return true
                // before the next one runs. A false from any step stops the save, but the steps
                // before it have already executed.
                case "addon_카드매입내역조회":
                    {
                        if (DbUpdate_CardType() == false)
                            return;
                        if (DBAlter_CreditCard() == false)
                            return;
                        if (DbInsert_CardType() == false)
                            return;
                        

                        if (DbUpdate_CardBuyReport() == false)
                            return;

                    }
                    break;
                // Card deposit lookup chains two routines; the second runs only if the first
                // returned true.
                case "addon_카드입금내역조회":
                    {
                        if (DbUpdate_CardReport() == false)
                            return;
                        if (DbUpdate_CardSaleReport() == false)
                            return;

                    }
                    break;
                case "addon_박스단가":
                    {
                        if (DbUpdate_BoxPrice() == false)
                            return;

                    }
                    break;
                case "addon_향천주문개발":
                    {
                        if (DbUpdate_Brameza() == false)
                            return;
                    }
                    break;

                case "addon_카페24연동":
                    {
                        if (DbUpdate_Cafe24Manage() == false)
                            return;
                    }
                    break;
                case "addon_지얼주문개발":

                    {
                        if (DbUpdate_Cp2201Manage() == false)
                            return;
                    }
                    break;
                case "addon_오프라인":

                    {
                        if (DbUpdate_Offline() == false)
                            return;
                    }
                    break;
                case "addon_천3S주문검수":

                    {
                        if (DbUpdate_OrdCheck() == false)
                            return;
                    }
                    break;
                case "addon_축산물이력제[개발중]":

                    {
                        if (DbUpdate_Stockraising() == false)
                            return;
                    }
                    break;
                case "addon_생산관리(대일CST)":
                    {
                        if (DBUpdate_Prod() == false)
                            return;
                    }
                    break;

                case "addon_WMS관리옵션":

                    {
                        if (DbUpdate_WmsManage() == false)
                            return;
                        
                    }
                    break;
                case "addon_축산물관리":
                    {
                        if (DbUpdate_AnimalTrace() == false)
                            return;
                    }
                    break;

                case "addon_CJ택배연동":
                    {
                        if (DbUpdate_CjDelivery() == false)
                            return;
                    }
                    break;

                case "addon_의료기기공급내역보고":
                    {
                        if (DbUpdate_RenlevikStdCdInfoService() == false)
                            return;
                    }
                    break;

                case "addon_소비기한관리":
                    {
                        if (DbUpdate_Expriation() == false)
                            return;
                    }
                    break;
                case "addon_플레이오토연동":
                    {
                        if (DbUpdate_PlayAutoManage() == false)
                            return;
                    }
                    break;
                case "addon_천년오픈마켓":
                    {
                        if (DbUpdate_MjOpenMarket() == false)
                            return;
                    }
                    break;
                case "addon_특별단가지정":
                    {
                        if (DbUpdate_SpecialPriceHidden() == false)
                            return;
                    }
                    break;
                case "addon_비제이무역":
                    {
                        if (DbUpdate_Alrovex() == false)
                            return;
                    }
                    break;
                case "addon_수발주상품별배송관리":
                    {
                        if (DbUpdate_OrdProdDelivery() == false)
                            return;
                    }
                    break;
                case "addon_CID(DCS)":
                    {
                        if (DbUpdate_DCS() == false)
                            return;
                    }
                    break;
                case "addon_매출자료송장출력":
                    {
                        if (DbUpdate_SaleInvoiceOutPut() == false)
                            return;
                    }
                    break;
                case "addon_규격그룹관리":
                    {
                        if (DbUpdate_NormGroupManage() == false)
                            return;
                    }
                    break;
                case "addon_타이어뱅크연동":
                    {
                        if (DbUpdate_PeldeZoOrder() == false)
                            return;
                    }
                    break;
                case "addon_에코한마음연동":
                    {
                        if (DbUpdate_HanForYu() == false)
                            return;
                    }
                    break;
                case "addon_사업장별거래처잔액관리":
                    {
                        if (DbUpdate_OfficeCustomerBalanceManage() == false)
                            return;
                    }
                    break;
                case "addon_타사MES연동":
                    {
                        if (DbUpdate_MesLink() == false)
                            return;
                    }
                    break;
                case "addon_로트번호관리":
                    {
                        if (DbUpdate_LotManage() == false)
                            return;
                    }
                    break;
                case "addon_롯데택배연동":
                    {
                        if (DbUpdate_ObroraDelivery() == false)
                            return;
                    }
                    break;
                case "addon_창고그룹관리":
                    {
                        if (DbUpdate_StoreGroup() == false)
                            return;
                    }
                    break;
                case "addon_TaxRefund":
                    {
                        if (DbUpdate_TaxRefund() == false)
                            return;
                    }
                    break;
                case "addon_모두싸인":
                    {
                        if (DbUpdate_ModuSighManage() == false)
                            return;
                    }
                    break;
                case "addon_벨벳쇼핑몰연동":
                    {
                        if (DbUpdate_Itweenn() == false)
                            return;
                    }
                    break;
                case "addon_한진택배연동":
                    {
                        if (DbUpdate_HanjinDelivery() == false)
                            return;
                    }
                    break;
                case "addon_계좌연동분할입출금관리":
                    {
                        if (DbUpdate_SplitReceivePayment() == false)
                            return;
                    }
                    break;
                case "addon_OCR":
                    {
                        if (DbUpdate_OCR() == false)
                            return;
                    }
                    break;
                
                case "addon_HRPay":
                    {
                        if (DbUpdate_HRPay() == false)
                            return;
                    }
                    break;
                case "addon_국민바로erp연동":
                    {
                        if (DbUpdate_KookminBaroErp() == false)
                            return;
                    }
                    break;
                case "addon_톡채널연동":
                    {
                        if (DbUpdate_Chat() == false)
                            return;
                    }
                    break;
                case "addon_거래처상품별비고":
                    {
                        if (DbUpdate_CustxProdBigo() == false)
                            return;
                    }
                    break;

                // Keys without their own case need no database work, so they go straight on to the
                // config save.
                default:
                    break;
            }

            // 로컬설정 Config 업데이트
            GVar.ConfigDB.SetValue(item.KeyName, item.RegNum);

            // 등록 완료 메시지 박스
            MessageBox.Show("추가기능 등록이 완료되었습니다.\n프로그램을 다시 시작해 주세요.");

            // Reaching here means the database step succeeded and the config entry was written
            // just above it. Setting `DialogResult` on a window opened with `ShowDialog` closes it
            // and returns true to the caller. The message asks for a restart because the add-on
            // state is read from config.
            this.DialogResult = true;
        }

        /// <summary>
        /// 세트관리
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate_01()
        {
            // Nothing has to change in the database for this add-on, so returning true lets the
            // save go straight to the config entry.
            return true;
        }

        /// <summary>
        /// 피플앤피쉬
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate_AddonSoltelio()
        {
            // This add-on likewise needs no database step and always lets the registration
            // proceed.
            return true;
        }
        
        /// <summary>
        /// 쇼핑몰연동
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate_ShopMall()
        {
            // This routine creates nothing. It only requires that `customers_s` already exists,
            // and it blocks registration with a message until that table is present.
            if(false == GVar.Db.IsExistTable("customers_s"))
            {
                MessageBox.Show("아직 쇼핑몰 관련 테이블이 생성되지 않았습니다.\n\n쇼핑몰 담당자에게 확인 후 다시 시도하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 대성활어
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate_AddonWeblink()
        {
            //아래부터는 DDL (DB Create, Alter, Index, Drop 명령어)를 의미합니다.
            string strQuery = string.Empty;

            // 이체신청
            strQuery = @"CREATE TABLE `bankbook_transfer` (";
            // The transfer table uses an auto-increment key. The office code defaults to 1, and
            // the amount columns default to 0 so that new rows need only the date, customer and
            // creation time.
            strQuery += @" `nidx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '자동번호',";
            strQuery += @" `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
            strQuery += @" `dealdate` DATE NOT NULL COMMENT '신청일자',";
            strQuery += @" `ccode` INT(11) NOT NULL COMMENT '업체코드',";
            strQuery += @" `brief` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '적요내용',";
            strQuery += @" `arrear_baln` DOUBLE NOT NULL DEFAULT '0' COMMENT '미불금',";
            strQuery += @" `account_baln` DOUBLE NOT NULL DEFAULT '0' COMMENT '회계관리잔액',";
            strQuery += @" `arrear_account_baln` DOUBLE NOT NULL DEFAULT '0' COMMENT '매입-회계차액',";
            strQuery += @" `approval_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '결제실행금액',";
            // The state column uses the codes listed in its column comment, and a new row starts
            // at 0.
            strQuery += @" `state` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '진행상태{0:미요청, 1:요청, 2:완료}',";
            strQuery += @" `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
            strQuery += @" `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
            // The database keeps `data_updated` itself through `ON UPDATE CURRENT_TIMESTAMP`,
            // while `data_created` has no default and must be supplied on insert.
            strQuery += @" `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
            strQuery += @" `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
            strQuery += @" PRIMARY KEY (`nidx`),";
            strQuery += @" INDEX `fk_bankbook_transfer__ocode` (`ocode`),";
            strQuery += @" INDEX `fk_bankbook_transfer__ccode` (`ccode`),";
            // Both foreign keys cascade on update, so a change to a customer or office code is
            // carried into this table. Neither has a delete rule, so referenced rows cannot be
            // deleted while transfers point to them.
            strQuery += @" CONSTRAINT `fk_bankbook_transfer__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE,";
            strQuery += @" CONSTRAINT `fk_bankbook_transfer__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE";
            strQuery += @")";
            strQuery += @" COMMENT='이체신청관리'";
            // The row count from each statement in this routine is ignored, so the routine returns
            // true whenever the statements run without throwing.
            GVar.Db.ExecuteNonQuery(strQuery);

            strQuery = "";
            // The new screen gets an `authority_item` row that allows only view rights
            // (`view_auth_able` 1, all others 0). The `authority_set` grant below names the same
            // code, so this row is inserted first.
            strQuery += @"INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            strQuery += @" VALUES";
            strQuery += @" (1, 0, 0, 0, 0, 0, NOW(), 20, 'BankbookTransferSaveUC', '이체 신청')";
            GVar.Db.ExecuteNonQuery(strQuery);

            strQuery = "";
            strQuery += @"INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            // `SELECT DISTINCT` gives one row per existing permission group. For example, if
            // `authority_set` holds many rows for groups 1 and 3, this inserts exactly two rows,
            // one per group, each allowing view only. Groups with no row in `authority_set` get
            // nothing.
            strQuery += @" SELECT DISTINCT auth_group_code, 'BankbookTransferSaveUC', 1, 0, 0, 0, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(strQuery);

            strQuery = "";
            strQuery += @"INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            strQuery += @" VALUES";
            // The admin transfer screen is registered the same way: an item with view rights only,
            // then a view grant for every existing group.
            strQuery += @" (1, 0, 0, 0, 0, 0, NOW(), 20, 'BankbookTransferAdminSaveUC', '이체 관리')";
            GVar.Db.ExecuteNonQuery(strQuery);

            strQuery = "";
            strQuery += @"INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            strQuery += @" SELECT DISTINCT auth_group_code, 'BankbookTransferAdminSaveUC', 1, 0, 0, 0, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(strQuery);

            // 수주 배송기사코드, 발주 배송기사코드
            strQuery = "";
            // Sales orders and purchase orders each get the same delivery staff column. Its
            // default of 0 fills existing rows, so old orders carry 0 until a driver is set.
            strQuery += @"ALTER TABLE `sale_ord_m`";
            strQuery += @" ADD COLUMN `charge_code_delivery` INT NOT NULL DEFAULT '0' COMMENT '배송담당자 코드'";
            GVar.Db.ExecuteNonQuery(strQuery);

            strQuery = "";
            strQuery += @"ALTER TABLE `buy_ord_m`";
            strQuery += @" ADD COLUMN `charge_code_delivery` INT NOT NULL DEFAULT '0' COMMENT '배송담당자 코드'";
            GVar.Db.ExecuteNonQuery(strQuery);

            // 유형별 주문현황 발주

            strQuery = "";
            strQuery += @"INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            strQuery += @" VALUES";
            // The two order-type report screens share one category code and differ only by the
            // `_BUY` and `_SALE` suffix. The suffix keeps their item codes distinct so that each
            // can be granted on its own.
            strQuery += @" (1, 0, 0, 0, 0, 0, NOW(), 40, 'BuySaleOrderTypeReportUC_BUY', '유형별 주문현황 (발주)')";
            GVar.Db.ExecuteNonQuery(strQuery);

            strQuery = "";
            strQuery += @"INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            strQuery += @" VALUES";
            strQuery += @" (1, 0, 0, 0, 0, 0, NOW(), 40, 'BuySaleOrderTypeReportUC_SALE', '유형별 주문현황 (수주)')";
            GVar.Db.ExecuteNonQuery(strQuery);

            strQuery = "";
            strQuery += @"INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            // Each report gets its own group-wide view grant, built with the same `DISTINCT`
            // pattern as above.
            strQuery += @" SELECT DISTINCT auth_group_code, 'BuySaleOrderTypeReportUC_BUY', 1, 0, 0, 0, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(strQuery);

            strQuery = "";
            strQuery += @"INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            strQuery += @" SELECT DISTINCT auth_group_code, 'BuySaleOrderTypeReportUC_SALE', 1, 0, 0, 0, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(strQuery);

            // 유통이력신고

            strQuery = "";
            strQuery += @"INSERT INTO `authority_item` (`view_auth_able`, `input_auth_able`, `edit_auth_able`, `del_auth_able`, `use_pda`, `use_android`, `data_created`, `auth_cate_code`, `code`, `name`)";
            strQuery += @" VALUES";
            // The distribution history report is added under its own category code and granted to
            // every existing group for viewing.
            strQuery += @" (1, 0, 0, 0, 0, 0, NOW(), 30, 'DistributionHistoryReportUC', '유통이력신고')";
            GVar.Db.ExecuteNonQuery(strQuery);

            strQuery = "";
            strQuery += @"INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)";
            strQuery += @" SELECT DISTINCT auth_group_code, 'DistributionHistoryReportUC', 1, 0, 0, 0, NOW() FROM authority_set";
            GVar.Db.ExecuteNonQuery(strQuery);

            // 유통이력정보

            strQuery = "";
            // Four columns are added to `sale_d` in one `ALTER` statement, each with a default.
            // Existing sales lines therefore get an empty history number, a state of 0 and no
            // processor recorded.
            strQuery += @" ALTER TABLE `sale_d`";
            strQuery += @" ADD COLUMN `history_no` VARCHAR(40) NOT NULL DEFAULT '' COMMENT '유통이력번호',";
            strQuery += @" ADD COLUMN `distribution_state` TINYINT NOT NULL DEFAULT 0 COMMENT '유통이력상태',";
            strQuery += @" ADD COLUMN `distribution_creator` INT NOT NULL DEFAULT 0 COMMENT '유통이력처리자',";
            strQuery += @" ADD COLUMN `distribution_created` DATETIME NOT NULL DEFAULT '1900-01-01 00:00:00' COMMENT '유통이력처리시간'";
            GVar.Db.ExecuteNonQuery(strQuery);

            // Reaching this return means every statement above ran. Their individual results are
            // not checked.
            return true;
        }

        /// <summary>
        /// 툴스마트
        /// </summary>
        /// <returns></returns>
        private bool DbUpdate_ToolSmart()
        {
            // 회수여부, 회수처리자 추가
            var strQuery = "ALTER TABLE `sale_ord_m` ADD COLUMN `tools_returned` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '툴스마트 회수여부', ADD COLUMN `tools_return_user` INT NOT NULL DEFAULT '0' COMMENT '툴스마트 회수 처리자'";
            // One `ALTER` statement adds both return columns to `sale_ord_m`, defaulting to not
            // returned and no processor.
            GVar.Db.ExecuteNonQuery(strQuery);

            // 재고실사 확장테이블
            strQuery = "CREATE TABLE IF NOT EXISTS stock_check_toolsmart ( " +
                "`nidx`          INT          NOT NULL AUTO_INCREMENT COMMENT '자동번호'," +
                "`pcode`         INT          NOT NULL             COMMENT '상품코드'," +
                "`scode`         INT          NOT NULL DEFAULT '1' COMMENT '창고코드'," +
                "`data_updated`  TIMESTAMP    NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시'," +
                "`data_updater`  INT          NOT NULL DEFAULT '0' COMMENT '자료수정자'," +
                "INDEX idx_stock_check_toolsmart_pcode(pcode)," +
                "INDEX idx_stock_check_toolsmart_scode(scode)," +
                "PRIMARY KEY (`nidx`)," +
                "CONSTRAINT `fk_stock_check_toolsmart__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE," +
                "CONSTRAINT `fk_stock_check_toolsmart__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE" +
                ") COMMENT = '툴스마트 재고실사 확장' ENGINE = InnoDB;";
            // `IF NOT EXISTS` lets this statement run even when the stock-check table is already
            // there. Its rows link to products and warehouses, and both links cascade on update.
            GVar.Db.ExecuteNonQuery(strQuery);

            // POS매출기능 제한
            UpdateAuthorityItem("PosLimitFunction", "POS매출기능제한", 0, false, false, false, false, false, string.Empty);
            // POS합계보기제한
            UpdateAuthorityItem("PosSumtotalInvisible", "POS합계보기제한", 0, false, false, false, false, false, string.Empty);
            // POS거래처변경제한
            UpdateAuthorityItem("PosCustomerSerchLimit", "POS거래처변경제한", 0, false, false, false, false, false, string.Empty);

            // The three POS restriction items are written through `UpdateAuthorityItem` with
            // category 0 and all flags off. That helper updates a row that already exists or
            // inserts a missing one. No group expression is passed, so no `authority_set` grants
            // are created for them.
            return true;
        }

        /// <summary>
        /// Upserts one `authority_item` row keyed by `_authItemCode` and returns a status. The
        /// value is 0 or 1 after an update, depending on whether a row changed, 2 after a
        /// successful insert, and -1 when the insert affected no rows. Only the insert path can
        /// also write `authority_set` rows, as chosen by `_expressionExistUsers`. View rights are
        /// always enabled, and the remaining flags become 1 or 0.
        /// </summary>
        internal static int UpdateAuthorityItem(string _authItemCode, string _authName, int _category,
            bool _inputEnabled = false, bool _editEnabled = false, bool _deleteEnabled = false, bool _usePda = false, bool _useAndroid = false,
            string _remarks = "", string _expressionExistUsers = "")
        {
            // The existence test and the `WHERE` clause below both put `_authItemCode` straight
            // into the SQL text inside single quotes.
            if (GVar.Db.IsExistRow("authority_item", string.Format("code='{0}'", _authItemCode)))
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                var strQuery = @"UPDATE authority_item SET ";
                GVar.Db.UpdateAppendA(sb, "name", _authName);
                GVar.Db.UpdateAppendN(sb, "auth_cate_code", _category);
                // `view_auth_able` is written as 1 in both branches, whatever the caller passes,
                // so every item handled here can be viewed.
                GVar.Db.UpdateAppendN(sb, "view_auth_able", 1);
                GVar.Db.UpdateAppendN(sb, "input_auth_able", _inputEnabled ? 1 : 0);
                GVar.Db.UpdateAppendN(sb, "edit_auth_able", _editEnabled ? 1 : 0);
                GVar.Db.UpdateAppendN(sb, "del_auth_able", _deleteEnabled ? 1 : 0);
                GVar.Db.UpdateAppendN(sb, "use_pda", _usePda ? 1 : 0);
                GVar.Db.UpdateAppendN(sb, "use_android", _useAndroid ? 1 : 0);
                GVar.Db.UpdateAppendA(sb, "remarks", _remarks);
                // Only rows with this exact code are updated. Existing `authority_set` grants for
                // the item are left as they are, even when the flags change.
                sb.AppendFormat(" WHERE code = '{0}'", _authItemCode);
                strQuery += sb.ToString();
                var affectedRows = GVar.Db.ExecuteNonQuery(strQuery);
                // If the code matches several rows, the count (for example 2) is reduced to 1. The
                // value 2 therefore keeps meaning an insert.
                if (affectedRows <= 1)
                    return affectedRows;
                else
                    return 1;
            }
            else
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // The column order in this header must match the order of the `InsertAppend` calls
                // below. The insert creates the item only, and grants follow in the next step.
                var strQuery = @"INSERT INTO authority_item (code, name, auth_cate_code, view_auth_able, input_auth_able, edit_auth_able, del_auth_able, use_pda, use_android, remarks, data_created) VALUES (";
                GVar.Db.InsertAppendA(sb, _authItemCode);
                GVar.Db.InsertAppendA(sb, _authName);
                GVar.Db.InsertAppendN(sb, _category);
                GVar.Db.InsertAppendN(sb, 1);
                GVar.Db.InsertAppendN(sb, _inputEnabled ? 1 : 0);
                GVar.Db.InsertAppendN(sb, _editEnabled ? 1 : 0);
                GVar.Db.InsertAppendN(sb, _deleteEnabled ? 1 : 0);
                GVar.Db.InsertAppendN(sb, _usePda ? 1 : 0);
                GVar.Db.InsertAppendN(sb, _useAndroid ? 1 : 0);
                GVar.Db.InsertAppendA(sb, _remarks);
                // The creation time is passed as the text `NOW()` through the numeric appender, so
                // the database evaluates it rather than storing a quoted string.
                GVar.Db.InsertAppendN(sb, "NOW()");
                sb.Append(")");
                strQuery += sb.ToString();
                // When nothing is inserted the method returns -1 without touching `authority_set`.
                if (GVar.Db.ExecuteNonQuery(strQuery) <= 0)
                    return - 1;  //에러
                else
                {
                    // 권한 모든 아이템의 기본권한 설정
                    if (_expressionExistUsers == "ALL_USERS")
                    {
                        // `ALL_USERS` grants the new item to every group already present in
                        // `authority_set`, one row per distinct group. The input, edit and delete
                        // rights copy the flags passed in.
                        sb.Clear();
                        sb.Append(
                            @"INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)");
                        sb.AppendFormat("SELECT DISTINCT auth_group_code, '{0}'", _authItemCode);
                        sb.Append(", 1");
                        sb.AppendFormat(", {0}", _inputEnabled ? 1 : 0);
                        sb.AppendFormat(", {0}", _editEnabled ? 1 : 0);
                        sb.AppendFormat(", {0}", _deleteEnabled ? 1 : 0);
                        sb.Append(", NOW()");
                        sb.Append(" FROM authority_set");
                        GVar.Db.ExecuteNonQuery(sb.ToString());
                    }
                    else if (_expressionExistUsers != string.Empty)
                    {
                        // Any other non-empty value is appended verbatim as the `WHERE` condition
                        // over `authority_set`. Because this branch has no `DISTINCT`, each
                        // matching row yields one grant row. An empty value skips grants entirely.
                        sb.Clear();
                        sb.Append(
                            @"INSERT INTO `authority_set` (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created)");
                        sb.AppendFormat("SELECT auth_group_code, '{0}'", _authItemCode);
                        sb.Append(", 1");
                        sb.AppendFormat(", {0}", _inputEnabled ? 1 : 0);
                        sb.AppendFormat(", {0}", _editEnabled ? 1 : 0);
                        sb.AppendFormat(", {0}", _deleteEnabled ? 1 : 0);
                        sb.Append(", NOW()");
                        sb.Append(" FROM authority_set");
                        sb.AppendFormat(" WHERE {0}", _expressionExistUsers);
                        GVar.Db.ExecuteNonQuery(sb.ToString());
                    }
                    // The grant statement's result is not checked, so 2 only confirms that the
                    // `authority_item` row was inserted.
                    return 2;  //정상
                }
            }
        }
    }
}
