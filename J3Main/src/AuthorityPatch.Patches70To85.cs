using MjLib.DB;

namespace J3Main {
	partial class AuthorityPatch {

		#region Method - { V70 }
		private bool Patch_v70()
		{
			UpdateAuthorityItem("CashBookImportUC",				"경비 입출 관리 엑셀가져오기",		70,		false,	false,	false,	false,	false,	string.Empty, "");
			UpdateAuthorityItem("CashBookSaveUC",				"경비 입출 관리",					70,		true,	true,	true,	false,	false,	string.Empty, "");
			UpdateAuthorityItem("CashBookAccountsManageWindow",	"경비 계정 관리",					70,		true,	true,	true,	false,	false,	string.Empty, "");
			UpdateAuthorityItem("PosMoneyReportUC",				"POS 시재확인 보고서",				30,		false,	false,	false,	false,	false,	string.Empty, "");
			return true;
		}
		#endregion

		#region Method - { V71 }
		private bool Patch_v71()
		{
			// Registers two items whose display names Patch_v80 later rewrites with direct UPDATE
			// statements keyed by these same codes, so a change to either code here must be
			// matched there.
			UpdateAuthorityItem("BatchCustProdInterestUC",	"수발주 관심상품 일괄등록",	40,		false,	false,	false,	false,	false,	string.Empty, "");
			UpdateAuthorityItem("CustProdInterestCopyUC",	"수발주 관심상품 복사",		40,		false,	false,	false,	false,	false,	string.Empty, "");
			return true;
		}
		#endregion

		#region Method - { V72 }
		private bool Patch_v72()
		{
			// Adds 24 rows under cate_code 7, with codes 101 through 124 in sequence, so a new
			// entry in this group should take the next free code. Nothing here checks for existing
			// rows, so what a second run does with repeated codes is decided by the table's keys.
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 101, '거래처변경', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 102, '일자변경', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 103, '전표통합', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 104, '전표분리', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 105, '전표검색', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 106, '단가 일괄수정', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 107, '상품 일괄수정', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 108, '전표 일괄수정/삭제', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 109, '전표관리', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 110, '사업장입고', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 111, '사업장일괄입고', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 112, 'POS매출삭제', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 113, 'POS매출복사삭제', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 114, 'POS셀프계산', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 115, 'PDA자료송수신롤백', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 116, '회계전표관리', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 117, '회계전표등록', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 118, '향천특수수정기능', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 119, '플레이오토 주문관리', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 120, '카페24 주문관리', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 121, '고도몰5 주문관리', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 122, 'dravabex 대기매출관리', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 123, '샵링커 주문관리', '')");
			m_db.ExecuteNonQuery("INSERT INTO `code_dictionary` (`cate_code`, `code`, `name`, `remarks`) VALUES (7, 124, '오픈마켓 주문관리', '')");
			return true;
		}
		#endregion

		#region Method - { V73 }
		/// <summary>
		/// [자동발주] DB 정보 갱신
		/// </summary>
		private void AutoBuyOrder_Main()
		{
			// Raising this number is what makes AutoBuyOrder_Det run a new step: add a block
			// guarded by the new number there and set this to match. Otherwise the stored counter
			// moves ahead with no change applied.
			int iNewVer = 1;
			// The counter is stored as text under the shown key. A missing key reads as "0", so
			// every step runs; a stored value that is not an integer makes int.Parse throw before
			// any step is applied.
			int iCurVer = int.Parse(GVar.ConfigDB.GetValue("자동발주DB_VER", "0"));
			if (iCurVer == iNewVer) return;	// 이미 최신버전
			if (iCurVer > iNewVer) return;	// 이미 최신버전(새버전 Tool을 사용해서 그런 상황)

			// Only a true result advances the stored counter. AutoBuyOrder_Det always returns
			// true, so the counter stays as it was only when a step throws out of the method.
			if (AutoBuyOrder_Det(iCurVer))
			{
				GVar.ConfigDB.SetValue("자동발주DB_VER", iNewVer.ToString());
			}
		}

		/// <summary>
		/// [자동발주] DB 정보 갱신
		/// </summary>
		/// <param name="_iCur_Ver"></param>
		/// <returns></returns>
		private bool AutoBuyOrder_Det(int _iCur_Ver)
		{
			string strSql = string.Empty;

			// v1 - 발주수주-접대기본 연결키 설정
			if (_iCur_Ver < 1)
			{
				// The column is nullable with no default, so existing order detail rows hold NULL
				// and need no matching customer when the foreign key below is created.
				strSql = "ALTER TABLE `buy_ord_d` ADD COLUMN `sale_ord_ccode` INT(11) NULL DEFAULT NULL COMMENT '수주처 코드'";
				m_db.ExecuteNonQuery(strSql);

				// The index is created before the constraint. Without one, InnoDB would build its
				// own index for the foreign key column.
				strSql = "ALTER TABLE `buy_ord_d` ADD INDEX `idx_buy_ord_d__sale_ord_ccode` (`sale_ord_ccode`);";
				m_db.ExecuteNonQuerySilent(strSql);

				// ON UPDATE CASCADE carries a change of customers.code into buy_ord_d. With no ON
				// DELETE clause, MySQL's default restrictive behaviour applies when deleting a
				// referenced customer.
				strSql = "ALTER TABLE buy_ord_d ADD CONSTRAINT fk_buy_ord_d__sale_ord_ccode FOREIGN KEY(sale_ord_ccode) REFERENCES customers(code) On Update Cascade; ";
				m_db.ExecuteNonQuerySilent(strSql);
			}
			return true;
		}
		#endregion

		#region Method - { V74 }
		private bool Patch_v73()
		{
			UpdateAuthorityItem("SaleSaveUC_PastDay_BUY", "과거일자 매입전표 수정삭제", 20, false, false, false, false, false, string.Empty, "auth_item_code = 'SaleSaveUC_BUY' AND input_auth_allow = 1");
			UpdateAuthorityItem("AcntAddYn", "매입/매출 전표 회계반영 사용", 60, false, false, false, false, false, string.Empty, "ALL_USERS");
			return true;
		}
		#endregion

		#region Method - { V75 }
		private bool Patch_v74()
		{
			UpdateAuthorityItem("(3S)CopySlip", "[천년3S] 전표복사", 0, false, false, false, false, true, string.Empty, "");
			return true;
		}
		#endregion

		#region Method - { V76 }
		/// <summary>
		/// [카드매입내역조회] DB 정보 갱신
		/// </summary>
		private void CardBuyReport_Main()
		{
			// Two steps. A fresh database (counter 0) runs both, so the item ends with the flags
			// of the v2 call; a database at 1 runs only v2; one at 2 or above stops at the checks
			// below.
			int iNewVer = 2;
			int iCurVer = int.Parse(GVar.ConfigDB.GetValue("카드매입내역조회DB_VER", "0"));
			if (iCurVer == iNewVer) return;	// 이미 최신버전
			if (iCurVer > iNewVer) return;	// 이미 최신버전(새버전 Tool을 사용해서 그런 상황)

			if (CardBuyReport_Det(iCurVer))
			{
				GVar.ConfigDB.SetValue("카드매입내역조회DB_VER", iNewVer.ToString());
			}
		}

		/// <summary>
		/// [카드매입내역조회] DB 정보 갱신
		/// </summary>
		/// <param name="_iCur_Ver"></param>
		/// <returns></returns>
		private bool CardBuyReport_Det(int _iCur_Ver)
		{
			// v1 - 명칭 변경 "CardBuyReportSaleUC" -> "CardBuyReportLinkUC"
			if (_iCur_Ver < 1)
			{
				// Same code and name as the v2 call. Only the first flag differs: false here, true
				// there.
				UpdateAuthorityItem("CardBuyReportLinkUC", "카드지출내역조회", 70, false, false, false, false, false, string.Empty, "");
			}

			// v2 - 사용 권한 수정
			if (_iCur_Ver < 2)
			{
				// Re-applies the item with the first flag set to true. This call decides the final
				// state whenever the counter starts below 2.
				UpdateAuthorityItem("CardBuyReportLinkUC", "카드지출내역조회", 70, true, false, false, false, false, string.Empty, "");
			}
			return true;
		}
		#endregion

		#region Method - { V77 }
		/// <summary>
		/// [VALVOLIX] DB 정보 갱신
		/// </summary>
		private void BritetiaCSTAuthority_Main()
		{
			// Target 3. A stored 1 runs the v2 and v3 blocks of BritetiaCSTAuthority_Det, and a
			// stored 0 runs all three.
			int iNewVer = 3;
			int iCurVer = int.Parse(GVar.ConfigDB.GetValue("대일CSTDB_VER", "0"));
			if (iCurVer == iNewVer) return;	// 이미 최신버전
			if (iCurVer > iNewVer) return;	// 이미 최신버전(새버전 Tool을 사용해서 그런 상황)

			if (BritetiaCSTAuthority_Det(iCurVer))
			{
				GVar.ConfigDB.SetValue("대일CSTDB_VER", iNewVer.ToString());
			}
		}

		/// <summary>
		/// [VALVOLIX] DB 정보 갱신
		/// </summary>
		/// <param name="_iCur_Ver"></param>
		/// <returns></returns>
		private bool BritetiaCSTAuthority_Det(int _iCur_Ver)
		{
			// v1 - 권한 이름 변경
			if (_iCur_Ver < 1)
			{
				UpdateAuthorityItem("ProdMakeListLotReportUC", "공정LOT별처리현황", 90, false, false, false, false, false, string.Empty, "");
			}

			// Four changes in one step: two storehouse flags, a link column on stock_move and one
			// authority item. They run together whenever the counter starts below 2.
			if (_iCur_Ver < 2)
			{
				string strSql = string.Empty;

				// Both flags default to 0, so every existing storehouse starts with neither flag
				// set.
				strSql = "ALTER TABLE `storehouses` ADD COLUMN `cst_cuttingyn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT 'VALVOLIX 커팅창고여부'";
				GVar.Db.ExecuteNonQuerySilent(strSql);

				strSql = "ALTER TABLE `storehouses` ADD COLUMN `cst_packyn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT 'VALVOLIX 포장창고여부'";
				GVar.Db.ExecuteNonQuerySilent(strSql);

				// A nullable link with no foreign key, so stock moves that have no production
				// result keep NULL.
				strSql = "ALTER TABLE `stock_move` ADD COLUMN `ref_makemidx` INT(11) NULL DEFAULT NULL COMMENT 'VALVOLIX 생산실적 연결키(makelist_m.midx)'";
				GVar.Db.ExecuteNonQuerySilent(strSql);

				UpdateAuthorityItem("BritetiaStockMoveManageUC", "VALVOLIX 재고이동", 90, false, false, false, false, false, string.Empty, "");
			}

			if (_iCur_Ver < 3)
			{
				string strSql = string.Empty;

				// Depends on ref_makemidx added in the v2 block. A database whose counter is
				// already 2 has that column and runs only this step.
				strSql = "ALTER TABLE stock_move ADD INDEX idx_ref_makemidx (ref_makemidx)";
				GVar.Db.ExecuteNonQuerySilent(strSql);
			}

			return true;
		}
		#endregion

		#region Method - { V78 }
		private bool Patch_v75()
		{
			UpdateAuthorityItem("SaleSaveUC_ACNT_EDIT_SALE", "매출전표 수정삭제(회계전표 발행분)", 30, false, false, false, false, false, string.Empty, "ALL_USERS");
			return true;
		}
		#endregion

		#region Method - { V79 }
		/// <summary>
		/// [로트번호관리] DB 정보 갱신
		/// </summary>
		private void LotManageAuthority_Main()
		{
			int iNewVer = 1;
			// Target 1 with a single step, so any stored value of 1 or more returns without
			// calling LotManageAuthority_Det.
			int iCurVer = int.Parse(GVar.ConfigDB.GetValue("로트번호관리DB_VER", "0"));
			if (iCurVer == iNewVer) return;	// 이미 최신버전
			if (iCurVer > iNewVer) return;	// 이미 최신버전(새버전 Tool을 사용해서 그런 상황)

			if (LotManageAuthority_Det(iCurVer))
			{
				GVar.ConfigDB.SetValue("로트번호관리DB_VER", iNewVer.ToString());
			}
		}

		/// <summary>
		/// [로트번호관리] DB 정보 갱신
		/// </summary>
		/// <param name="_iCur_Ver"></param>
		/// <returns></returns>
		private bool LotManageAuthority_Det(int _iCur_Ver)
		{
			// v1 - 권한 이름 변경
			if (_iCur_Ver < 1)
			{
				UpdateAuthorityItem("MjLotStockEditManageUC", "[로트관리상품] 재고조정", 50, true, false, true, false, false, string.Empty, "");
				UpdateAuthorityItem("MjLotStockReportUC", "[로트상품] 재고현황", 50, false, false, false, false, false, string.Empty, "");
			}

			return true;
		}
		#endregion

		#region Method - { V80 }
		/// <summary>
		/// The AS item is registered only when the weblink add-on is on or the connection's
		/// database user equals the exact string shown. Otherwise only the POS item is applied, and
		/// the method still returns true.
		/// </summary>
		private bool Patch_v76()
		{
			UpdateAuthorityItem("PosDeleteCreditLimit", "POS외상처리취소제한", 0, false, false, false, false, false, string.Empty, "");

			// weblink, DB명이 obvevan일 때 "AS관리" 메뉴 권한을 변경해준다.
			if (GVar.ConfigDB.AddonWeblink || GVar.Db.DbUser == "obvevan")
			{
				UpdateAuthorityItem("mnuASManagement", "AS관리", 90, false, false, false, false, false, string.Empty, "");
			}
			return true;
		}
		#endregion

		#region Method - { V81 }
		private bool Patch_v77()
		{
			UpdateAuthorityItem("PosRecvDC", "POS입금할인제한", 0, false, false, false, false, false, string.Empty, "");
			return true;
		}
		#endregion

		#region Method - { V82 }
		private bool Patch_v78()
		{
			UpdateAuthorityItem("(GV)SalePriceUpdateLimit", "[천3CS] 매출/수주 단가수정제한", 0, false, false, false, false, false, string.Empty, "");
			return true;
		}
		#endregion

		#region Method - { V83 }
		/// <summary>
		/// [normerel] DB 정보 갱신
		/// </summary>
		private void ZalrenexAuthority_Main()
		{
			int iNewVer = 1;
			int iCurVer = int.Parse(GVar.ConfigDB.GetValue("에라토DB_VER", "0"));
			if (iCurVer == iNewVer) return;	// 이미 최신버전
			if (iCurVer > iNewVer) return;	// 이미 최신버전(새버전 Tool을 사용해서 그런 상황)

			if (ZalrenexAuthority_Det(iCurVer))
			{
				GVar.ConfigDB.SetValue("에라토DB_VER", iNewVer.ToString());
			}
		}

		/// <summary>
		/// [normerel] DB 정보 갱신
		/// </summary>
		/// <param name="_iCur_Ver"></param>
		/// <returns></returns>
		private bool ZalrenexAuthority_Det(int _iCur_Ver)
		{
			// v1 - 송장EDI 처리중 여부
			if (_iCur_Ver < 1)
			{
				// The leading space in each fragment keeps the concatenated clauses apart.
				// Existing invoice rows receive 0 in the new flag column.
				string strSql = " ALTER TABLE `sale_ord_d_invoice`";
				strSql += " ADD COLUMN `invoice_processing` TINYINT(1) NOT NULL DEFAULT '0'  COMMENT '송장EDI 처리중 여부'";

				GVar.Db.ExecuteNonQuerySilent(strSql);
			}

			return true;
		}
		#endregion

		#region Method - { V84 }
		/// <summary>
		/// [제조프로] EXE 실행시 DB 버전 업데이트
		/// </summary>
		private void JejoProAuthority_Main()
		{
			// Target 4 with four guarded steps. For example, a stored 2 skips the first two
			// blocks, runs the product_type column (v3) and the import item (v4), and then stores
			// 4.
			int iNewVer = 4;
			int iCurVer = int.Parse(GVar.ConfigDB.GetValue("제조DB_VER", "0"));
			if (iCurVer == iNewVer) return;	// 이미 최신버전
			if (iCurVer > iNewVer) return;	// 이미 최신버전(새버전 Tool을 사용해서 그런 상황)
											// 업데이트 루틴
			if (JejoProAuthority_Det(iCurVer))
			{
				GVar.ConfigDB.SetValue("제조DB_VER", iNewVer.ToString());
			}
		}

		/// <summary>
		/// [제조프로] DB 정보 갱신
		/// </summary>
		/// <param name="_iCur_Ver"></param>
		/// <returns></returns>
		private bool JejoProAuthority_Det(int _iCur_Ver)
		{

			var strSql = string.Empty;

			if (_iCur_Ver < 1)
			{
				// Default 1 is written into scode on every existing row of bomlist, and the next
				// statement does the same for bomlist_yeo.
				strSql = " ALTER TABLE `bomlist` ADD COLUMN `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드'";
				m_db.ExecuteNonQuerySilent(strSql);

				strSql = " ALTER TABLE `bomlist_yeo` ADD COLUMN `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드'";
				m_db.ExecuteNonQuerySilent(strSql);
			}
			if (_iCur_Ver < 2)
			{
				// Both report items pass ALL_USERS as the last argument, as do the v4 item and
				// several Patch_vNN calls.
				UpdateAuthorityItem("MakeMonthProductReportUC", "월별 생산 보고서", 91, false, false, false, false, false, string.Empty, "ALL_USERS");
				UpdateAuthorityItem("MakeMaterialUsageReportUC", "원재료 사용현황 조회", 91, false, false, false, false, false, string.Empty, "ALL_USERS");
			}

			if (_iCur_Ver < 3)
			{
				// Default 255 is written into color_code for every existing product_type row.
				strSql = " ALTER TABLE `product_type` ADD COLUMN `color_code` INT(11) NOT NULL DEFAULT '255' COMMENT '색상코드'";
				m_db.ExecuteNonQuerySilent(strSql);
			}

			if (_iCur_Ver < 4)
			{
				UpdateAuthorityItem("MakeSlipImportUC", "생산 등록 엑셀가져오기", 91, false, false, false, false, false, string.Empty, "ALL_USERS");
			}

			return true;
		}
		#endregion

		#region Method - { V85 }
		/// <summary>
		/// [플레이오토20] DB 정보 갱신
		/// </summary>
		private void PlayautoAuthority_Main()
		{
			// Target 3. The v1 block both creates and seeds the link table, so a counter of 1 or 2
			// skips that seeding entirely.
			int iNewVer = 3;
			int iCurVer = int.Parse(GVar.ConfigDB.GetValue("플레이오토DB_VER", "0"));
			if (iCurVer == iNewVer) return; // 이미 최신버전
			if (iCurVer > iNewVer) return;  // 이미 최신버전(새버전 Tool을 사용해서 그런 상황)

			if (PlayautoAuthority_Det(iCurVer))
			{
				GVar.ConfigDB.SetValue("플레이오토DB_VER", iNewVer.ToString());
			}
		}

		/// <summary>
		/// [플레이오토20] DB 정보 갱신
		/// </summary>
		/// <param name="_iCur_Ver"></param>
		/// <returns></returns>
		private bool PlayautoAuthority_Det(int _iCur_Ver)
		{
			string strSql = string.Empty;

			// v1 - 플레이오토20-천년 상품코드 연계 테이블 신설
			if (_iCur_Ver < 1)
			{
				// playauto20_prod_link 테이블 생성
				strSql = " CREATE TABLE `playauto20_prod_link` (";
				strSql += " `pt_kcode` INT(11) NOT NULL COMMENT 'API키 고유번호',";
				strSql += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
				strSql += " `sale_cd` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토 마스터코드' COLLATE 'utf8_general_ci',";
				strSql += " `sku_cd` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '플레이오토 SKU코드' COLLATE 'utf8_general_ci',";
				strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
				strSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
				strSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
				strSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
				// The key spans API key code, product code and both external codes. One product
				// can link to several code pairs under the same key, but an identical combination
				// of all four cannot be stored twice.
				strSql += " PRIMARY KEY(`pt_kcode`, `pcode`, `sale_cd`, `sku_cd`) USING BTREE,";
				strSql += " INDEX `idx_playauto20_prod_link__pt_kcode` (`pt_kcode`) USING BTREE,";
				strSql += " INDEX `idx_playauto20_prod_link__pcode` (`pcode`) USING BTREE,";
				strSql += " INDEX `idx_playauto20_prod_link__sku_cd` (`sku_cd`) USING BTREE,";
				// Both foreign keys cascade on delete, so removing a key row or a product also
				// removes its link rows. The referenced key table and product_m must exist before
				// this statement runs.
				strSql += " CONSTRAINT `fk_playauto20_prod_link__pt_kcode` FOREIGN KEY(`pt_kcode`) REFERENCES `playauto20_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
				strSql += " CONSTRAINT `fk_playauto20_prod_link__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
				strSql += " )";
				strSql += " COMMENT = '플레이오토20-천년 상품코드 연계 테이블'";
				strSql += " COLLATE = 'utf8_general_ci'";
				strSql += " ENGINE = InnoDB";

				m_db.ExecuteNonQuerySilent(strSql);

				// 기존 상품 데이터 일괄 세팅
				strSql = " INSERT INTO playauto20_prod_link";
				strSql += " (pt_kcode, pcode, sale_cd, sku_cd, data_created, data_creator, data_updated, data_updater)";
				// The CROSS JOIN pairs every product whose pt_pdcode is not empty with every key
				// row having ocode = 1. For example, 3 such products and 2 such keys give 6 link
				// rows, while products with an empty pt_pdcode get none. Creator and updater are
				// written as 0.
				strSql += " SELECT k.code, m.code, m.pt_pmcode, m.pt_pdcode, now(), 0, now(), 0";
				strSql += " FROM product_m as m";
				strSql += " CROSS JOIN playauto20_key as k";
				strSql += " WHERE m.pt_pdcode <> ''";
				strSql += " AND k.ocode = 1";

				m_db.ExecuteNonQuerySilent(strSql);
			}

			// v2 - 대분류코드(plan_statu) 명칭 수정
			if (_iCur_Ver < 2)
			{
				// Matches on the exact old name, so rows already renamed, or never carrying it,
				// are left as they are. The two renames are separate statements.
				strSql = " UPDATE playauto_code SET name='반품접수' WHERE name='반품진행'";

				m_db.ExecuteNonQuerySilent(strSql);

				strSql = " UPDATE playauto_code SET name='교환접수' WHERE name='교환진행'";

				m_db.ExecuteNonQuerySilent(strSql);
			}

			// v3 - 처리제외 테이블 신설
			if (_iCur_Ver < 3)
			{
				// Keyed by API key code plus the order's unique number, so a given order is stored
				// at most once per key. Its rows disappear with their key row through the cascade.
				strSql = "CREATE TABLE `playauto20_exception` (";
				strSql += " `pt_kcode` INT(11) NOT NULL COMMENT 'API키 고유번호',";
				strSql += " `uniq` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '플레이오토 주문고유번호',";
				strSql += " `ord_no` VARCHAR(30) NOT NULL DEFAULT '' COMMENT '플레이오토 주문번호',";
				strSql += " `ord_date` DATE NULL DEFAULT NULL COMMENT '주문일자',";
				strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
				strSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
				strSql += " PRIMARY KEY(`pt_kcode`, `uniq`) USING BTREE,";
				strSql += " CONSTRAINT `fk_playauto20_exception__pt_kcode` FOREIGN KEY(`pt_kcode`) REFERENCES `playauto20_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
				strSql += " )";
				strSql += " COMMENT = '플레이오토20 처리제외'";
				strSql += " COLLATE = 'utf8_general_ci'";
				strSql += " ENGINE = InnoDB;";

				m_db.ExecuteNonQuerySilent(strSql);
			}

			return true;
		}
		#endregion

		#region Method - { V86 }
		private bool Patch_v79()
		{
			// One of the few items here whose first and third flags are true, and it passes
			// ALL_USERS as the last argument.
			UpdateAuthorityItem("WeeklyPlanUC", "주간 스케줄 관리", 70, true, false, true, false, false, string.Empty, "ALL_USERS");
			return true;
		}
		#endregion

		#region Method - { V87 }
		private bool Patch_v80()
		{
			string strSql = string.Empty;

			// Renames the two items registered in Patch_v71 by their code and leaves their other
			// columns untouched. A code that is absent simply matches no rows.
			strSql = " UPDATE authority_item SET name = '발주퀵 관심상품 일괄등록' WHERE code = 'BatchCustProdInterestUC' ";
			m_db.ExecuteNonQuerySilent(strSql);

			strSql = " UPDATE authority_item SET name = '발주퀵 관심상품 복사' WHERE code = 'CustProdInterestCopyUC' ";

			m_db.ExecuteNonQuerySilent(strSql);
			return true;
		}
		#endregion

		#region Method - { V88 }
		private bool Patch_v81()
		{
			UpdateAuthorityItem("ASDetailReportUC", "A/S 상세현황", 30, false, false, false, false, false, string.Empty, "");

			// 특별단가 관리 화면들을 위해 mains.code_dictionary에 데이타 넣기
			string strSql = string.Empty;
			// A single multi-row INSERT adds five entries under cate_code 27, with codes 55
			// through 59. Unlike the cate_code 7 rows in Patch_v72, name holds a screen class name
			// and remarks holds the label.
			strSql = "INSERT INTO code_dictionary (cate_code, code, name, remarks) VALUES ";
			strSql += " (27, 55, 'ChangeSpecialPriceWindow', '특별단가 일괄수정 화면')";
			strSql += ", (27, 56, 'SpecialPriceImportUC', '특별단가 엑셀 가져오기')";
			strSql += ", (27, 57, 'SpecialPriceReportUC', '특별단가 조회 화면')";
			strSql += ", (27, 58, 'SpecialpriceBatchWindow', '특별단가관리 일괄등록')";
			strSql += ", (27, 59, 'SpecialpriceCopyWindow', '특별단가관리(타거래처에 복사)');";

			m_db.ExecuteNonQuery(strSql);

			// [설명] 상품 가격변동일지(product_log) 상품관리코드 컬럼의 길이 수정(20 -> 30)
			strSql = "ALTER TABLE product_log";
			// MODIFY COLUMN restates the whole column definition, so NOT NULL, the default and the
			// comment must be repeated here or MySQL drops them.
			strSql += " MODIFY COLUMN pcode2 VARCHAR(30) NOT NULL DEFAULT '' COMMENT '상품관리코드'";

			m_db.ExecuteNonQuery(strSql);
			return true;
		}
		#endregion

		#region Method - { V89 }
		/// <summary>
		/// 매입, 매출 권한 추가
		/// </summary>
		/// <returns></returns>
		private bool Patch_v82()
		{
			UpdateAuthorityItem("CustomerFinalBalanceReportUC_BUY", "최종 미불 현황", 20, false, false, false, false, false, string.Empty, "");
			UpdateAuthorityItem("CustomerFinalBalanceReportUC_SALE", "최종 미수 현황", 30, false, false, false, false, false, string.Empty, "");

			// [설명] authority_item에 정보가 들어가면 authority_set에는 일괄로 설정해야한다.
			string strSql = string.Empty;
			// Copies each group's permission flags from the existing balance report item to the
			// new final-balance item, one new row per source row. For example, a group with view 1
			// and input 0 on CustomerBalanceReportUC_BUY gets view 1 and input 0 on
			// CustomerFinalBalanceReportUC_BUY. Groups without a source row get nothing.
			strSql = "INSERT INTO authority_set (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created, data_creator, data_updated, data_updater)";
			// The logged-in user's code is formatted directly into the SQL text twice, as creator
			// and as updater. Both timestamps come from NOW() on the database server.
			strSql += string.Format(" SELECT auth_group_code, 'CustomerFinalBalanceReportUC_BUY', view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, NOW(), {0}, NOW(), {1} FROM authority_set WHERE auth_item_code = 'CustomerBalanceReportUC_BUY'", GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
			m_db.ExecuteNonQuery(strSql);

			strSql = "INSERT INTO authority_set (auth_group_code, auth_item_code, view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, data_created, data_creator, data_updated, data_updater)";

			// The same copy for the sales side, sourced from the rows of
			// CustomerBalanceReportUC_SALE.
			strSql += string.Format(" SELECT auth_group_code, 'CustomerFinalBalanceReportUC_SALE', view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, NOW(), {0}, NOW(), {1} FROM authority_set WHERE auth_item_code = 'CustomerBalanceReportUC_SALE'", GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
			m_db.ExecuteNonQuery(strSql);

			return true;
		}
		#endregion

		#region Method - { V90 }
		private bool Patch_v83()
		{
			UpdateAuthorityItem("OfficeXStorehouseXProductUC", "사업장별 상품 입/출고창고 지정", 10, true, false, true, false, false, string.Empty, "");
			// Unlike most items in this file, the first three flags are true here.
			UpdateAuthorityItem("SoUnpaidEditManageUC", "주문최종미납 수량조정", 40, true, true, true, false, false, string.Empty, "");
			return true;
		}
		#endregion

		#region Method - { V91 }
		/// <summary>
		/// [quasano] DB 정보 갱신
		/// </summary>
		private void TornebexDB_Main()
		{
			int iNewVer = 1;
			int iCurVer = int.Parse(GVar.ConfigDB.GetValue("화미골프클럽DB_VER", "0"));
			if (iCurVer == iNewVer) return; // 이미 최신버전
			if (iCurVer > iNewVer) return;  // 이미 최신버전(새버전 Tool을 사용해서 그런 상황)

			if (TornebexDB_Det(iCurVer))
			{
				GVar.ConfigDB.SetValue("화미골프클럽DB_VER", iNewVer.ToString());
			}
		}

		/// <summary>
		/// [quasano] DB 정보 갱신
		/// </summary>
		/// <param name="_iCur_Ver"></param>
		/// <returns></returns>
		private bool TornebexDB_Det(int _iCur_Ver)
		{
			// v1 - 은행노트 잔액입력
			if (_iCur_Ver < 1)
			{
				// Adds the balance column through m_db.AddColumn rather than a hand-written ALTER
				// TABLE. This is the only step, so any stored counter of 1 or more skips it.
				m_db.AddColumn(false, "bank_log", "balance", "DOUBLE", false, "0", "잔액");
			}

			return true;
		}
		#endregion

		#region Method - { V92 }
		/// <summary>
		/// [제이에이치서비스] DB 정보 갱신
		/// </summary>
		private void JhServiceAuthority_Main()
		{
			// Target 2. A stored 1 runs only the v2 block, which alters product_ledger_temp
			// created by the v1 block in an earlier run.
			int iNewVer = 2;
			int iCurVer = int.Parse(GVar.ConfigDB.GetValue("제이에이치DB_VER", "0"));
			if (iCurVer == iNewVer) return;	// 이미 최신버전
			if (iCurVer > iNewVer) return;	// 이미 최신버전(새버전 Tool을 사용해서 그런 상황)

			if (JhServiceAuthority_Det(iCurVer))
			{
				GVar.ConfigDB.SetValue("제이에이치DB_VER", iNewVer.ToString());
			}
		}

		/// <summary>
		/// [제이에이치서비스] DB 정보 갱신
		/// </summary>
		/// <param name="_iCur_Ver"></param>
		/// <returns></returns>
		private bool JhServiceAuthority_Det(int _iCur_Ver)
		{
			string strSql = string.Empty;

			// v1 - BINO 별 상품 시작잔고 업로드 구현을 위한 기반작업
			if (_iCur_Ver < 1)
			{
				// product_m 부가속성 추가
				strSql = "ALTER TABLE `product_m`";
				// One ALTER adds both temporary price columns, and each defaults to 0 for existing
				// products.
				strSql += " ADD COLUMN `buyprice_temp` DOUBLE NOT NULL DEFAULT '0' COMMENT '제이에이치주문개발건_임시매입단가',";
				strSql += " ADD COLUMN `saleprice_temp` DOUBLE NOT NULL DEFAULT '0' COMMENT '제이에이치주문개발건_임시매출단가'";

				m_db.ExecuteNonQuerySilent(strSql);

				// product_ledger_temp 테이블 신설(BINO별 상품 시작잔고 업로드)
				strSql = "CREATE TABLE `product_ledger_temp` (";
				// code1 is the primary key, so this temporary table holds at most one quantity row
				// per code.
				strSql += " `code1` VARCHAR(6) NOT NULL DEFAULT '' COMMENT '코드',";
				strSql += " `qty` DOUBLE NOT NULL DEFAULT '0',";
				strSql += " PRIMARY KEY(`code1`)";
				strSql += " )";
				strSql += " COMMENT = '상품상품수량 temp(제이에이치서비스전용)'";
				strSql += " COLLATE = 'utf8_general_ci'";
				strSql += " ENGINE = InnoDB";

				m_db.ExecuteNonQuerySilent(strSql);

				// 메뉴 권한 추가
				UpdateAuthorityItem("JhProductImportQuirkUC", "기초상품업로드[JH전용]", 10, false, false, false, false, false, string.Empty, "");

				// 메뉴 권한 추가
				UpdateAuthorityItem("JhProductQtyQuirkUC", "장부수량업로드[JH전용]", 10, false, false, false, false, false, string.Empty, "");
			}

			// v2 - customers 거래처구분 구현
			if (_iCur_Ver < 2)
			{
				strSql = "ALTER TABLE `product_ledger_temp`";
				// These three columns go on the table created in the v1 block, so this step needs
				// that block to have run, either now or in an earlier run.
				strSql += " ADD COLUMN `buyprice_temp` DOUBLE NOT NULL DEFAULT '0',";
				strSql += " ADD COLUMN `saleprice_temp` DOUBLE NOT NULL DEFAULT '0',";
				strSql += " ADD COLUMN `user_define5` DOUBLE NOT NULL DEFAULT '0'";

				m_db.ExecuteNonQuerySilent(strSql);

				// customers 거래처구분 구현
				// jhtype column 생성
				strSql = "ALTER TABLE `customers`";
				// The column and its index are added in one ALTER. Every existing customer starts
				// at 0 before the UPDATE below sets matching rows to 1.
				strSql += " ADD COLUMN `jhtype` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '거래처구분[JH전용] 현재기준 0 : 일반, 1:하나로마트',";
				strSql += " ADD INDEX `idx_customers__jhtype` (`jhtype`)";
				m_db.ExecuteNonQuerySilent(strSql);

				// 하나로마트 -> 거래처구분 설정 (사업자번호 앞자리 8001~8999)
				strSql = "UPDATE customers AS a SET a.jhtype = 1 WHERE LEFT(REPLACE(a.comp_sn, '-', ''), 4) BETWEEN '8001' AND '8999'";
				m_db.ExecuteNonQuerySilent(strSql);
			}

			return true;
		}
		#endregion

		#region Method - { V93 }
		/// <summary>
		/// [meltevan] DB 정보 갱신
		/// </summary>
		private void MelsaviaAuthority_Main()
		{
			int iNewVer = 2;
			int iCurVer = int.Parse(GVar.ConfigDB.GetValue("meltevanDB_VER", "0"));
			if (iCurVer == iNewVer) return;	// 이미 최신버전
			if (iCurVer > iNewVer) return;	// 이미 최신버전(새버전 Tool을 사용해서 그런 상황)

			if (MelsaviaAuthority_Det(iCurVer))
			{
				GVar.ConfigDB.SetValue("meltevanDB_VER", iNewVer.ToString());
			}
		}

		/// <summary>
		/// [meltevan] DB 정보 갱신
		/// </summary>
		/// <param name="_iCur_Ver"></param>
		/// <returns></returns>
		private bool MelsaviaAuthority_Det(int _iCur_Ver)
		{
			string strSql = string.Empty;

			// v1 - product_m 바코드3 출고수량지정
			if (_iCur_Ver < 1)
			{
				strSql = "ALTER TABLE `product_m`";
				// Existing products receive 0 in the new quantity column.
				strSql += " ADD COLUMN `pce_bcode3_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT 'meltevan주문개발_바코드3 출고수량지정'";

				m_db.ExecuteNonQuerySilent(strSql);
			}

			// v2 - 상품포장타입 테이블 신설
			if (_iCur_Ver < 2)
			{
				// 상품포장타입 테이블 생성
				strSql = "CREATE TABLE `product_package_type` (";
				// code has no AUTO_INCREMENT, so every insert must supply its own code; the seed
				// rows below use 0 through 4.
				strSql += " `code` INT(11) NOT NULL COMMENT '코드',";
				strSql += " `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '상품타입명',";
				strSql += " `remarks` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '비고',";
				strSql += " `sortorder` INT(11) NOT NULL DEFAULT '999' COMMENT '정렬순번',";
				strSql += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
				strSql += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
				strSql += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
				strSql += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
				strSql += " PRIMARY KEY(`code`)";
				strSql += " )";
				strSql += " COMMENT = '상품포장타입(meltevan 주문개발건)'";
				strSql += " COLLATE = 'utf8_general_ci'";
				strSql += " ENGINE = InnoDB";

				m_db.ExecuteNonQuerySilent(strSql);

				// 등록되어있는 상품포장타입 적용
				strSql = "INSERT INTO `product_package_type` (`code`, `name`, `remarks`, `sortorder`, `data_created`, `data_creator`, `data_updated`, `data_updater`)";
				strSql += " VALUES";
				// Row 0 must exist before the constraint below is added. The new package_code
				// column gives every existing product 0, and InnoDB checks existing rows against
				// the referenced table when the foreign key is created. Its sortorder of 1000
				// places it after the others, which use 999.
				strSql += " (0, '(미지정)', '', 1000, NOW(), 0, NOW(), 0),";
				strSql += " (1, '타', '낱개 묶음 단위', 999, NOW(), 0, NOW(), 0),";
				strSql += " (2, '봉지', '봉지 포장', 999, NOW(), 0, NOW(), 0),";
				strSql += " (3, '곽', '곽(갑) 포장', 999, NOW(), 0, NOW(), 0),";
				strSql += " (4, '박스', '박스 단위', 999, NOW(), 0, NOW(), 0)";

				m_db.ExecuteNonQuerySilent(strSql);

				// product_m에 package_code 컬럼 추가
				strSql = "ALTER TABLE product_m";
				// ON DELETE RESTRICT blocks deleting a package type that a product still uses,
				// while ON UPDATE CASCADE carries a changed code into product_m.
				strSql += " ADD COLUMN `package_code` INT(11) NOT NULL DEFAULT '0' COMMENT '상품포장코드(meltevan 주문개발건)',";
				strSql += " ADD INDEX `fk_product_m__package_code` (`package_code`),";
				strSql += " ADD CONSTRAINT `fk_product_m__package_code` FOREIGN KEY(`package_code`) REFERENCES `product_package_type` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";

				m_db.ExecuteNonQuerySilent(strSql);
			}

			return true;
		}
		#endregion

		#region Method - { V94 }
		private bool Patch_v84()
		{
			// Adds the purchase-side item first and then renames the existing ProductWasteManageUC
			// row, so the old item ends up under the _SALE code and the new one under _BUY.
			UpdateAuthorityItem("ProductWasteManageUC_BUY", "폐기 등록 관리 (매입)", 20, false, false, false, false, false, string.Empty, "");

			// 기존 것도 옮겨준다.
			m_db.ExecuteNonQuerySilent("UPDATE authority_item SET code = 'ProductWasteManageUC_SALE', name = '폐기 등록 관리 (매출)' WHERE code = 'ProductWasteManageUC'");
			return true;
		}
		#endregion

		#region Method - { V95 }
		private bool Patch_v85()
		{
			UpdateAuthorityItem("ProductManageUC", "상품관리 화면", 10, true, true, true, true, true, string.Empty, "");

			// 상품관리는 수정권한이 없으니 임시로 입력권한(1)에 따라 수정권한(1)을 입력되도록 한다.
			string strSql = "update authority_set a set  a.edit_auth_allow = 1 where a.input_auth_allow = 1 and auth_item_code = 'productmanageuc'";
			m_db.ExecuteNonQuerySilent(strSql);

			return true;
		}
		#endregion

		#region V96

		/// <summary>
		/// [ixdevio] DB 정보 갱신
		/// </summary>
		private void Talderio815Authority_Main()
		{
			// Target 1 with a single step, so any stored value of 1 or more returns without
			// calling Talderio815Authority_Det.
			int iNewVer = 1;
			int iCurVer = int.Parse(GVar.ConfigDB.GetValue("영광수산Auth_VER", "0"));
			if (iCurVer == iNewVer) return; // 이미 최신버전
			if (iCurVer > iNewVer) return;  // 이미 최신버전(새버전 Tool을 사용해서 그런 상황)

			if (Talderio815Authority_Det(iCurVer))
			{
				GVar.ConfigDB.SetValue("영광수산Auth_VER", iNewVer.ToString());
			}
		}

		/// <summary>
		/// [ixdevio] DB 정보 갱신
		/// </summary>
		/// <param name="_iCur_Ver"></param>
		/// <returns></returns>
		private bool Talderio815Authority_Det(int _iCur_Ver)
		{
			// v1 - 멀티단가 상품숨김 관리화면 권한추가
			if (_iCur_Ver < 1)
			{
				UpdateAuthorityItem("MultiPriceManageUC_ProductHidden", "다중단가 관리 상품 숨김 관리", 10, true, false, false, false, false, string.Empty, "");
			}

			return true;
		}
		#endregion
	}
}
