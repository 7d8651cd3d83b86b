/*
 * Brings the database's authority (permission) schema up to a target version, then gives each
 * add-on a chance to apply its own patches. CheckPatch reads the 'auth' row of db_version and
 * creates it at 0 when it is absent. If the stored number is below the target, it inserts a marker
 * row coded 'auth_' into db_version_history that records this PC, runs PatchStart to apply each
 * numbered patch above the stored version in ascending order, then writes the new version and
 * renames the marker to 'auth'. While the marker exists, a second PC calling CheckPatch sees the
 * recorded PC name and backs out without patching. UpdateAuthorityItem and DeleteAuthorityItem are
 * helpers for registering or removing permission items, and BramezaAuthority_Det is a stepped
 * schema patch of the same shape driven by its own version counter.
 */
using MjLib;
using MjLib.DB;

namespace J3Main
{
    partial class AuthorityPatch
    {
        // 권한 패치의 틀 (첫 커밋에 없음): BankAccountLinkPatch와 같은 방식으로 db_version의 'auth' 버전을 올리고,
        // 애드온별 패치(*_Main)는 각자 저장한 버전을 보고 스스로 판단한다.
        private const int LAST_AUTH_VER_NO = 93;
        private const string LAST_AUTH_VER_NAME = "v93";
        /// <summary>
        /// The connection every query in this class runs on. It is assigned once, in the
        /// constructor.
        /// </summary>
        private Database m_db;

        /// <summary>
        /// Only stores the connection. No query runs until CheckPatch is called.
        /// </summary>
        public AuthorityPatch(Database _db)
        {
            m_db = _db;
        }

        /// <summary>
        /// Returns false when the version row cannot be created, when another PC's marker is
        /// present, when the marker cannot be written, or when a numbered patch fails. It returns
        /// true otherwise, including when no numbered patch was needed.
        /// </summary>
        public bool CheckPatch()
        {
            // Stays 0 when the row is created on the next line, so a fresh database runs every
            // patch from v60 through v93.
            int authCurVer = 0;
            System.Data.DataRow row = m_db.GetDataRow("SELECT ver FROM db_version WHERE code='auth'");
            if (row == null)
            {
                // Zero affected rows is treated as failure and ends the whole check before any
                // patch or add-on runs.
                if (m_db.ExecuteNonQuery("INSERT INTO db_version (code, ver) VALUES ('auth', 0)") <= 0)
                    return false;
            }
            else
            {
                // An unboxing cast needs the column to arrive as a boxed Int32. Any other integer
                // type would throw InvalidCastException here.
                authCurVer = (int)row["ver"];
            }

            if (authCurVer < LAST_AUTH_VER_NO)
            {
                string strPcName = m_db.ExecuteScalar("SELECT worker_pc_name FROM db_version_history WHERE code='auth_'");
                if (strPcName != string.Empty)
                {
                    // Str06681 is used as a format string, with the other PC's name filled in as
                    // {0}. Returning false here means this PC applies no patch and runs none of
                    // the add-on mains.
                    System.Windows.MessageBox.Show(string.Format(J3Main.Properties.Resources.Str06681, strPcName));
                    return false;
                }

                strPcName = MyPC.GetMyComputerName();
                // Longer names are cut to their first 50 characters, so a 60-character name is
                // stored as characters 0 through 49.
                if (strPcName.Length > 50)
                    strPcName = strPcName.Substring(0, 50);
                // AddSlashes escapes the PC name before it goes inside a quoted literal. NOW() is
                // passed unquoted as {4}, so the database evaluates it rather than storing the
                // text. The row records the target version 93, not the starting version.
                string strQuery = string.Format("INSERT INTO db_version_history (code, ver, ver_name, worker_pc_name, data_created) VALUES ('{0}', {1}, '{2}', '{3}', {4})", "auth_", LAST_AUTH_VER_NO, LAST_AUTH_VER_NAME, m_db.AddSlashes(strPcName), "NOW()");
                // If the marker cannot be written, no patch runs. This keeps patches from running
                // without the in-progress signal in place.
                if (m_db.ExecuteNonQuery(strQuery) <= 0)
                {
                    // Str06672 is shown as-is, with no arguments.
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06672);
                    return false;
                }

                // On failure the method returns before either update below, so db_version still
                // holds the starting version.
                if (PatchStart(authCurVer) == false)
                    return false;

                // The stored version jumps straight to the target even when several patches ran.
                // The affected-row counts of this update and the next are not checked.
                m_db.ExecuteNonQuery("UPDATE db_version SET ver = " + LAST_AUTH_VER_NO + " WHERE code = 'auth'");
                m_db.ExecuteNonQuery("UPDATE db_version_history SET code = 'auth' WHERE code = 'auth_'");
            }

            // The add-on mains run on every successful call, including when the 'auth' version was
            // already current and the block above was skipped. They run in this fixed order, and
            // none of their results affect the return value.
            Cafe24Authority_Main();
            RenlevikAuthority_Main();
            HillsAuthority_Main();
            Delivery_Main();
            IlogenFrt_Main();
            ExpriationAuthority_Main();
            ZalletraAuthority_Main();
            BrinelixAuthority_Main();
            MjOpenMarketAuthority_Main();
            BrarevioAuthority_Main();
            TorrovikAuthority_Main();
            BrimenoAuthority_Main();
            MjOpenMarketDB_Main();
            AutoBuyOrder_Main();
            CardBuyReport_Main();
            BritetiaCSTAuthority_Main();
            LotManageAuthority_Main();
            ZalrenexAuthority_Main();
            JejoProAuthority_Main();
            PlayautoAuthority_Main();
            TornebexDB_Main();
            JhServiceAuthority_Main();
            MelsaviaAuthority_Main();
            Talderio815Authority_Main();
            AlrovexAuthority_Main();
            WeblinkDB_Main();
            BankAccountLinkDB_Main();
            EvtaVikDB_Main();
            FendedexDB_Main();
            WelvebexDB_Main();
            GarvobexDB_Main();
            SELLEZOAuth_Main();
            // Reached only after all add-on mains have returned. Their success or failure is not
            // reflected here.
            return true;
        }

        /// <summary>
        /// 버전별로 패치 함수를 불러들임
        /// </summary>
        private bool PatchStart(int _curVer)
        {
            // Each line runs one patch only when the starting version is below that patch's
            // number, in ascending order, stopping at the first patch that returns false. With
            // _curVer 91, only Patch_v92 and Patch_v93 run. With _curVer 0, all 34 patches from
            // v60 to v93 run. No patch below v60 is invoked from here.
            if (_curVer < 60 && Patch_v60() == false) return false;
            if (_curVer < 61 && Patch_v61() == false) return false;
            if (_curVer < 62 && Patch_v62() == false) return false;
            if (_curVer < 63 && Patch_v63() == false) return false;
            if (_curVer < 64 && Patch_v64() == false) return false;
            if (_curVer < 65 && Patch_v65() == false) return false;
            if (_curVer < 66 && Patch_v66() == false) return false;
            if (_curVer < 67 && Patch_v67() == false) return false;
            if (_curVer < 68 && Patch_v68() == false) return false;
            if (_curVer < 69 && Patch_v69() == false) return false;
            if (_curVer < 70 && Patch_v70() == false) return false;
            if (_curVer < 71 && Patch_v71() == false) return false;
            if (_curVer < 72 && Patch_v72() == false) return false;
            if (_curVer < 73 && Patch_v73() == false) return false;
            if (_curVer < 74 && Patch_v74() == false) return false;
            if (_curVer < 75 && Patch_v75() == false) return false;
            if (_curVer < 76 && Patch_v76() == false) return false;
            if (_curVer < 77 && Patch_v77() == false) return false;
            if (_curVer < 78 && Patch_v78() == false) return false;
            if (_curVer < 79 && Patch_v79() == false) return false;
            if (_curVer < 80 && Patch_v80() == false) return false;
            if (_curVer < 81 && Patch_v81() == false) return false;
            if (_curVer < 82 && Patch_v82() == false) return false;
            if (_curVer < 83 && Patch_v83() == false) return false;
            if (_curVer < 84 && Patch_v84() == false) return false;
            if (_curVer < 85 && Patch_v85() == false) return false;
            if (_curVer < 86 && Patch_v86() == false) return false;
            if (_curVer < 87 && Patch_v87() == false) return false;
            if (_curVer < 88 && Patch_v88() == false) return false;
            if (_curVer < 89 && Patch_v89() == false) return false;
            if (_curVer < 90 && Patch_v90() == false) return false;
            if (_curVer < 91 && Patch_v91() == false) return false;
            if (_curVer < 92 && Patch_v92() == false) return false;
            // This last threshold must equal LAST_AUTH_VER_NO. Adding a v94 patch needs a new line
            // here as well as raising both constants, or the new patch never runs or the version
            // is written without it.
            if (_curVer < 93 && Patch_v93() == false) return false;
            return true;
        }

        /// <summary>
        /// Lets patch steps call the registration routine with only code, name and category. Every
        /// flag defaults to false and both strings default to empty.
        /// </summary>
        private int UpdateAuthorityItem(string _authItemCode, string _authName, int _category,
            bool _inputEnabled = false, bool _editEnabled = false, bool _deleteEnabled = false, bool _usePda = false, bool _useAndroid = false,
            string _remarks = "", string _expressionExistUsers = "")
        {
            // All arguments are forwarded unchanged in the same order. The returned int is
            // whatever AddonRegisterWindow.UpdateAuthorityItem returns.
            return AddonRegisterWindow.UpdateAuthorityItem(_authItemCode, _authName, _category, _inputEnabled, _editEnabled, _deleteEnabled, _usePda, _useAndroid, _remarks, _expressionExistUsers);
        }

        /// <summary>
        /// 권한 항목과 그 그룹별 설정을 지운다.
        /// </summary>
        private void DeleteAuthorityItem(string _authItemCode)
        {
            // The per-group rows in authority_set go before the item itself, so no group setting
            // is left pointing at a removed item code. Both deletes bind the code as a parameter
            // rather than splicing it into the SQL.
            m_db.ExecuteNonQuery("DELETE FROM authority_set WHERE auth_item_code = @code", new[] { m_db.CreateDbParameter("@code", _authItemCode) });
            m_db.ExecuteNonQuery("DELETE FROM authority_item WHERE code = @code", new[] { m_db.CreateDbParameter("@code", _authItemCode) });
        }

        #region [(임시)마르샤전용-권한 보충] =========================
        /// <summary>
        /// Applies numbered steps 1 through 10, each only when _iCur_Ver is below the step number.
        /// For example, 7 runs steps 7 through 10, and 0 runs all ten. Results of
        /// ExecuteNonQuerySilent are not checked, so a statement that fails does not stop later
        /// statements or steps. The method returns true on every path, and the caller is left to
        /// store the new version.
        /// </summary>
        private bool BramezaAuthority_Det(int _iCur_Ver)
        {
            // The same buffer is rebuilt for each statement. Each assignment with = starts a new
            // statement and each += appends to it.
            string sQry = string.Empty;

            // 라인넘버 1 부터 시작. 1이 1회의 버젼업 순번임!!

            #region  [1번] ===========
            if (_iCur_Ver < 1)
            {
                // The foreign key is dropped first because MySQL will not drop a column that a
                // foreign key constraint still uses.
                sQry = "ALTER TABLE `wms_rack` DROP FOREIGN KEY `fk_wms_rack_ocode`";
                m_db.ExecuteNonQuerySilent(sQry);
                // Removes the ocode column from wms_rack once the constraint on it is gone.
                sQry = "ALTER TABLE `wms_rack`DROP COLUMN `ocode`";
                m_db.ExecuteNonQuerySilent(sQry);
            }
            #endregion
            #region  [2번] ===========
            if (_iCur_Ver < 2)
            {
                // Adds audit columns. data_created is NOT NULL with no default, and data_updated
                // refreshes itself on every later update of a row.
                sQry = "ALTER TABLE `brameza_cust_sync`";
                sQry += " ADD COLUMN `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sQry += " ADD COLUMN `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sQry += " ADD COLUMN `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sQry += " ADD COLUMN `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자'";
                m_db.ExecuteNonQuerySilent(sQry);

                // With no WHERE clause, every existing row gets the current time in both stamp
                // columns.
                sQry = "UPDATE brameza_cust_sync SET";
                sQry += " data_created = NOW()";
                sQry += " , data_updated = NOW()";
                m_db.ExecuteNonQuerySilent(sQry);


                // Same column set and follow-up stamping as for brameza_cust_sync above.
                sQry = "ALTER TABLE `brameza_prod_sync`";
                sQry += " ADD COLUMN `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sQry += " ADD COLUMN `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sQry += " ADD COLUMN `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sQry += " ADD COLUMN `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자'";
                m_db.ExecuteNonQuerySilent(sQry);

                // Gives brameza_prod_sync's existing rows the same timestamps as
                // brameza_cust_sync's.
                sQry = "UPDATE brameza_prod_sync SET";
                sQry += " data_created = NOW()";
                sQry += " , data_updated = NOW()";
                m_db.ExecuteNonQuerySilent(sQry);
            }
            #endregion
            #region  [3번] ===========
            if (_iCur_Ver < 3)
            {
                // Adds a zero-quantity stock row for every product paired with every office and
                // storehouse pair that has no row yet. For example, 3 products and 2 pairs give 6
                // combinations; if 4 already exist, 2 rows are inserted with qty 0.
                sQry = "INSERT INTO stock_current(pcode, ocode, scode, qty)";
                sQry += " SELECT";
                sQry += " a.pcode, a.ocode, a.scode, IFNULL(b.qty, 0) AS qty";
                sQry += " FROM";
                // The inner query is a cross join, so it yields one candidate per product and
                // office_x_storehouse row.
                sQry += " (SELECT b.code AS pcode, a.ocode, a.scode";
                sQry += " FROM office_x_storehouse AS a, product_m AS b) AS a";
                sQry += " LEFT JOIN stock_current AS b ON a.pcode = b.pcode AND a.ocode = b.ocode AND a.scode = b.scode";
                sQry += " WHERE";
                // Keeps only the candidates the LEFT JOIN found no stock_current match for. IFNULL
                // then turns their qty into 0.
                sQry += " b.qty IS NULL";

                m_db.ExecuteNonQuerySilent(sQry);
            }
            #endregion
            #region  [4번] ===========
            if (_iCur_Ver < 4)
            {
                // Creates the parent table first. Later statements in this step reference
                // brameza_sale_stay.midx through foreign keys, so it must exist before them.
                sQry = "CREATE TABLE `brameza_sale_stay` (";
                sQry += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
                sQry += " `dealdate` DATE NOT NULL COMMENT '거래일자',";
                sQry += " `input_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '입력 구분[CAT:7]{0:미정, 1:기본화면, 10:POS, 20:PDA...}',";
                sQry += " `inflow_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '유입 구분(0:나100샵, 1:네이버/쿠팡/카카오 공통, 3:이지웹)',";
                sQry += " `mk_site` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트명)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 상품명)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_opname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 주문선택사항)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_ordtime` TIMESTAMP NULL DEFAULT NULL COMMENT '향천주문개발(오픈마켓 - 주문일)',";
                sQry += " `mk_paytime` TIMESTAMP NULL DEFAULT NULL COMMENT '향천주문개발(오픈마켓 - 결제일)',";
                sQry += " `mk_coltime` TIMESTAMP NULL DEFAULT NULL COMMENT '향천주문개발(오픈마켓 - 수집일)',";
                sQry += " `mk_qnt` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 주문수량)',";
                sQry += " `mk_total` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 판매가)',";
                sQry += " `mk_buyid` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자ID)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_buyname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자명)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_buytelno` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자전화번호)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_buyhpno` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 구매자휴대폰번호)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_receivname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 수령자명)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_receivtelno` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 수령자전화번호)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_receivhpno` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 수령자휴대폰번호)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_deltype` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송방법)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_delprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 배송비금액)',";
                sQry += " `mk_delzip` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송지우편번호)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_deladdr` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송지주소)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_deladdr_m` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 주소)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_deladdr_d` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 상세주소)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_delmsg` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송메세지)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_delname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 배송사명)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_invoice` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 송장번호)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_caution` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 주의메세지)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_ordno` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 주문고유번호)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_pcode` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 마스터상품코드)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_sitecode` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트코드)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_siteordno` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트 주문번호)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_sitepcode` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트 상품코드)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_add` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 판매사이트 추가구매옵션)' COLLATE 'utf8_general_ci',";
                sQry += " `mk_opprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 주문선택사항금액)',";
                sQry += " `mk_addprice` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 추가구매옵션금액)',";
                sQry += " `mk_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 원가)',";
                sQry += " `mk_amount` DOUBLE NOT NULL DEFAULT '0' COMMENT '향천주문개발(오픈마켓 - 공급가액)',";
                sQry += " `mk_fixdate` DATE NULL DEFAULT NULL COMMENT '향천주문개발(확정일자)',";
                sQry += " `mk_realprodnm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓-원상품명)' COLLATE 'utf8_general_ci',";
                sQry += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sQry += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sQry += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sQry += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                // Besides the key, the table has lookups by deal date, invoice number and
                // sales-site order number.
                sQry += " PRIMARY KEY (`midx`) USING BTREE,";
                sQry += " INDEX `idx_sale_stay__dealdate` (`dealdate`) USING BTREE,";
                sQry += " INDEX `idx_sale_stay__mk_invoice` (`mk_invoice`) USING BTREE,";
                sQry += " INDEX `idx_sale_stay__mk_siteordno` (`mk_siteordno`) USING BTREE";
                sQry += " )";
                sQry += " COMMENT = '매출대기(향천주문개발건)'";
                sQry += " COLLATE = 'utf8_general_ci'";
                sQry += " ENGINE = InnoDB";
                m_db.ExecuteNonQuerySilent(sQry);

                // Links a PlayAuto 2.0 key and a pending-sale master number to an order id. Its
                // foreign keys need brameza_sale_stay (created just above) and playauto20_key to
                // exist, and deleting either parent row removes the link row.
                sQry = "CREATE TABLE `playauto20_brameza_ss` (";
                sQry += " `pt_kcode` INT(11) NOT NULL COMMENT '플레이오토2.0 API키 고유번호',";
                sQry += " `midx` INT(11) NOT NULL COMMENT '천년 대기매출 마스터번호',";
                sQry += " `uniq` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '주문고유번호' COLLATE 'utf8_general_ci',";
                sQry += " `ori_uniq` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '원본 주문고유번호(사본주문인 경우)' COLLATE 'utf8_general_ci',";
                sQry += " `bundle_no` VARCHAR(20) NOT NULL DEFAULT '0' COMMENT '주문 묶음번호' COLLATE 'utf8_general_ci',";
                // The primary key spans all three columns, so the same order id may appear once
                // for each key and master pair.
                sQry += " PRIMARY KEY (`pt_kcode`, `midx`, `uniq`) USING BTREE,";
                sQry += " INDEX `fk_playauto20_brameza_ss__midx` (`midx`) USING BTREE,";
                sQry += " CONSTRAINT `fk_playauto20_brameza_ss__midx` FOREIGN KEY (`midx`) REFERENCES `brameza_sale_stay` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
                sQry += " CONSTRAINT `fk_playauto20_brameza_ss__pt_kcode` FOREIGN KEY (`pt_kcode`) REFERENCES `playauto20_key` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                sQry += " )";
                sQry += " COMMENT = '주문 플레이오토2.0 동기화 대기매출(향천주문개발건)'";
                sQry += " COLLATE = 'utf8_general_ci'";
                sQry += " ENGINE = InnoDB";
                m_db.ExecuteNonQuerySilent(sQry);

                // The invoice master table must exist before the _d and _sd tables below, whose
                // foreign keys point at its midx.
                sQry = "CREATE TABLE `brameza_sale_invoiceno_m` (";
                sQry += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
                sQry += " `dealdate` DATE NOT NULL COMMENT '생성일자',";
                sQry += " `ccode` INT(11) NOT NULL COMMENT '업체코드-채널거래처',";
                sQry += " `ocode` INT(11) NOT NULL DEFAULT '1' COMMENT '사업장코드',";
                sQry += " `consignee_name` VARCHAR(70) NOT NULL DEFAULT '' COMMENT '수화인' COLLATE 'utf8_general_ci',";
                sQry += " `consignee_zipcode` VARCHAR(7) NOT NULL DEFAULT '' COMMENT '배송지 우편번호' COLLATE 'utf8_general_ci',";
                sQry += " `consignee_addr_m` VARCHAR(150) NOT NULL DEFAULT '' COMMENT '배송지 주소동명' COLLATE 'utf8_general_ci',";
                sQry += " `consignee_addr_d` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송지 주소번지' COLLATE 'utf8_general_ci',";
                sQry += " `consignee_telno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 전화번호' COLLATE 'utf8_general_ci',";
                sQry += " `consignee_hpno` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '수화인 휴대전화번호' COLLATE 'utf8_general_ci',";
                sQry += " `transport_msg` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '배송 메모' COLLATE 'utf8_general_ci',";
                sQry += " `shipcharge` DOUBLE NOT NULL DEFAULT '0' COMMENT '배송비',";
                sQry += " `invoiceno_det_moto` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장번호' COLLATE 'utf8_general_ci',";
                // Both defaults are codes whose meanings are listed in the column comments: 3 for
                // freight type and 1 for box type.
                sQry += " `invoiceno_frt_dv_cd` INT(11) NOT NULL DEFAULT '3' COMMENT '운임구분[1:선불,2:착불,3:신용]',";
                sQry += " `invoiceno_box_type_cd` INT(11) NOT NULL DEFAULT '1' COMMENT '박스타입[1:극소,2:소,3:중,4:대,5:특대]',";
                sQry += " `invoiceprinter` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '송장출력자' COLLATE 'utf8_general_ci',";
                sQry += " `shipprinter` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '배송담당자' COLLATE 'utf8_general_ci',";
                sQry += " `invoiceprinter_date` DATETIME NULL DEFAULT NULL COMMENT '송장출력자-갱신일시',";
                sQry += " `shipprinter_date` DATETIME NULL DEFAULT NULL COMMENT '배송담당자-갱신일시',";
                sQry += " `invoice_cancel_date` DATETIME NULL DEFAULT NULL COMMENT '송장출력-취소일시',";
                sQry += " `inspection_type` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '패킹검수[0:검수안함, 1:검수함]',";
                sQry += " `delprint_yn` TINYINT(1) NOT NULL DEFAULT '0' COMMENT '피킹보고서출력여부',";
                sQry += " `delprint_bundle` INT(11) NOT NULL DEFAULT '0' COMMENT '피킹목록묶음번호',";
                sQry += " `delprint_order` INT(11) NOT NULL DEFAULT '0' COMMENT '피킹목록순번',";
                sQry += " `p_clsfcd` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '송장출력시 도착지서브 코드' COLLATE 'utf8_general_ci',";
                // Stays NULL until the row is tied to a sale master number. It is indexed for
                // lookups in that direction.
                sQry += " `midx_sale` INT(11) NULL DEFAULT NULL COMMENT '완납처리시 마스터번호',";
                sQry += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sQry += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sQry += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sQry += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                sQry += " PRIMARY KEY (`midx`) USING BTREE,";
                sQry += " INDEX `idx_brameza_sale_invoiceno_m__dealdate` (`dealdate`) USING BTREE,";
                sQry += " INDEX `fk_brameza_sale_invoiceno_m__ccode` (`ccode`) USING BTREE,";
                sQry += " INDEX `fk_brameza_sale_invoiceno_m__ocode` (`ocode`) USING BTREE,";
                sQry += " INDEX `idx_brameza_sale_invoiceno_m__invoiceno_det_moto` (`invoiceno_det_moto`) USING BTREE,";
                sQry += " INDEX `idx_brameza_sale_invoiceno_m__midx_sale` (`midx_sale`) USING BTREE,";
                // RESTRICT means a customer or office row cannot be deleted while an invoice
                // master refers to it. Changing its code cascades into this table.
                sQry += " CONSTRAINT `fk_brameza_sale_invoiceno_m__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                sQry += " CONSTRAINT `fk_brameza_sale_invoiceno_m__ocode` FOREIGN KEY (`ocode`) REFERENCES `offices` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
                sQry += " )";
                sQry += " COMMENT = '향천주문개발건[배송별 송장처리_마스터]'";
                sQry += " COLLATE = 'utf8_general_ci'";
                sQry += " ENGINE = InnoDB";
                m_db.ExecuteNonQuerySilent(sQry);


                // Detail lines keyed by master number plus sequence. Deleting a master cascades to
                // its lines, while product, rack, rack-case and storehouse rows stay protected by
                // RESTRICT.
                sQry = "CREATE TABLE `brameza_sale_invoiceno_d` (";
                sQry += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                sQry += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
                sQry += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                sQry += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명' COLLATE 'utf8_general_ci',";
                sQry += " `pnorm` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품규격' COLLATE 'utf8_general_ci',";
                sQry += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                sQry += " `price` DOUBLE NOT NULL DEFAULT '0' COMMENT '단가',";
                sQry += " `box_price` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스단가',";
                sQry += " `sup_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '공급가액',";
                sQry += " `vat` DOUBLE NOT NULL DEFAULT '0' COMMENT '부가세',";
                sQry += " `dc` DOUBLE NOT NULL DEFAULT '0' COMMENT '할인액',";
                sQry += " `tot_amt` DOUBLE NOT NULL DEFAULT '0' COMMENT '합계금액',";
                sQry += " `tax_type` TINYINT(4) NOT NULL DEFAULT '1' COMMENT '과세구분[CAT:4]{0:면세, 1:과세, 2:영세}',";
                sQry += " `scode` INT(11) NOT NULL DEFAULT '1' COMMENT '창고코드',";
                sQry += " `rcode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙코드',";
                sQry += " `rccode` INT(11) NOT NULL DEFAULT '0' COMMENT 'WMS랙케이스코드',";
                sQry += " `box_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '박스 수량',";
                sQry += " `pce_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '낱개 수량',";
                sQry += " `bowl_qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '볼 수량',";
                sQry += " `midx_sale` INT(11) NULL DEFAULT NULL COMMENT '완납처리시 마스터번호',";
                sQry += " `seq_sale` INT(11) NULL DEFAULT NULL COMMENT '완납처리시 디테일번호',";
                sQry += " `pricetype` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '단가타입' COLLATE 'utf8_general_ci',";
                sQry += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sQry += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sQry += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sQry += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                // The composite key makes seq unique only within one master, so seq numbering
                // restarts per master.
                sQry += " PRIMARY KEY (`midx`, `seq`) USING BTREE,";
                sQry += " INDEX `fk_brameza_sale_invoiceno_d__pcode` (`pcode`) USING BTREE,";
                sQry += " INDEX `fk_brameza_sale_invoiceno_d__scode` (`scode`) USING BTREE,";
                sQry += " INDEX `idx_brameza_sale_invoiceno_d__midx_sale` (`midx_sale`) USING BTREE,";
                sQry += " INDEX `idx_brameza_sale_invoiceno_d__seq_sale` (`seq_sale`) USING BTREE,";
                sQry += " INDEX `fk_brameza_sale_invoiceno_d__rcode` (`rcode`) USING BTREE,";
                sQry += " INDEX `fk_brameza_sale_invoiceno_d__rccode` (`rccode`) USING BTREE,";
                sQry += " CONSTRAINT `fk_brameza_sale_invoiceno_d__midx` FOREIGN KEY (`midx`) REFERENCES `brameza_sale_invoiceno_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
                sQry += " CONSTRAINT `fk_brameza_sale_invoiceno_d__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                sQry += " CONSTRAINT `fk_brameza_sale_invoiceno_d__rccode` FOREIGN KEY (`rccode`) REFERENCES `wms_rack_case` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                sQry += " CONSTRAINT `fk_brameza_sale_invoiceno_d__rcode` FOREIGN KEY (`rcode`) REFERENCES `wms_rack` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT,";
                sQry += " CONSTRAINT `fk_brameza_sale_invoiceno_d__scode` FOREIGN KEY (`scode`) REFERENCES `storehouses` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
                sQry += " )";
                sQry += " COMMENT = '향천주문개발건[배송별 송장처리_디테일]'";
                sQry += " COLLATE = 'utf8_general_ci'";
                sQry += " ENGINE = InnoDB";
                m_db.ExecuteNonQuerySilent(sQry);

                // A link table between invoice masters and pending-sale masters. Deleting either
                // side removes the link row.
                sQry = "CREATE TABLE `brameza_sale_invoiceno_sd` (";
                sQry += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                sQry += " `smidx` INT(11) NOT NULL COMMENT '대기매출번호',";
                sQry += " PRIMARY KEY (`midx`, `smidx`) USING BTREE,";
                sQry += " INDEX `fk_brameza_sale_invoiceno_sd__midx` (`midx`) USING BTREE,";
                sQry += " INDEX `fk_brameza_sale_invoiceno_sd__smidx` (`smidx`) USING BTREE,";
                sQry += " CONSTRAINT `fk_brameza_sale_invoiceno_sd__midx` FOREIGN KEY (`midx`) REFERENCES `brameza_sale_invoiceno_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
                sQry += " CONSTRAINT `fk_brameza_sale_invoiceno_sd__smidx` FOREIGN KEY (`smidx`) REFERENCES `brameza_sale_stay` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE";
                sQry += " )";
                sQry += " COMMENT = '향천주문개발건[배송별 송장처리_대기매출연결고리]'";
                sQry += " COLLATE = 'utf8_general_ci'";
                sQry += " ENGINE = InnoDB";
                m_db.ExecuteNonQuerySilent(sQry);


                // Keyed by invoice number alone, so each invoice can hold one file entry.
                sQry = "CREATE TABLE `sale_packing_file` (";
                sQry += " `invc_no` VARCHAR(20) NOT NULL COMMENT '운송장번호' COLLATE 'utf8_general_ci',";
                sQry += " `filename` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '파일명' COLLATE 'utf8_general_ci',";
                sQry += " `ftpupload` TINYINT(4) NOT NULL DEFAULT '0' COMMENT 'FTP 업로드 여부(0:안함,1:업로드함)',";
                sQry += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sQry += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sQry += " PRIMARY KEY (`invc_no`) USING BTREE";
                sQry += " )";
                sQry += " COMMENT = '송장패킹영상위치테이블(매출)'";
                sQry += " COLLATE = 'utf8_general_ci'";
                sQry += " ENGINE = InnoDB";
                m_db.ExecuteNonQuerySilent(sQry);



                // 권한목록 추가
                // 메뉴자동등록이 잘못되었을 시 수작업으로 해주는 전담함수..
                // XXXXAutoR 에 등록된 목록 중 동일메뉴가 발견될 시 [XXXXAutoR 의 명칭이 우선.. XXXXAutoR의 명칭도 작업 완료 후 정리하고 다시 등록 실시함]
                UpdateAuthorityItem("BramezaSaleStayImportUC", "[향천전용] 대기매출 엑셀가져오기", 30, false, false, false, false, false, string.Empty, "");
                // The positional flags map to input, edit, delete, PDA and Android in that order.
                // This item enables input and delete but not edit, and all four items are in
                // category 30.
                UpdateAuthorityItem("MarsaSaleDeilCalManageUC", "[향천전용] 대기송장생성관리", 30, true, false, true, false, false, string.Empty, "");
                // Same flags as the item above: input and delete enabled, edit off.
                UpdateAuthorityItem("BramezaSaleInvoiceOutPutManageUC", "[향천전용] 대기송장출력관리", 30, true, false, true, false, false, string.Empty, "");
                // Only input is enabled for this item.
                UpdateAuthorityItem("MarsaSaleDeliveryListManageUC", "[향천전용] 송장별피킹리스트", 30, true, false, false, false, false, string.Empty, "");
            }
            #endregion
            #region  [5번] ===========
            if (_iCur_Ver < 5)
            {
                // Adds one more sales-site column to the pending-sale table created in step 4, so
                // this step depends on step 4 having run.
                sQry = "ALTER TABLE `brameza_sale_stay`";
                sQry += " ADD COLUMN `mk_site_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '향천주문개발(오픈마켓 - 쇼핑몰ID)'";
                m_db.ExecuteNonQuerySilent(sQry);
            }
            #endregion
            #region  [6번] ===========
            if (_iCur_Ver < 6)
            {
                // A stand-alone sender-address table with an auto-numbered code. No foreign keys,
                // so creation order does not matter for it.
                sQry = "CREATE TABLE `brameza_sale_invoice_sender` (";
                sQry += " `code` INT(11) NOT NULL AUTO_INCREMENT COMMENT '고유번호',";
                sQry += " `name` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '주소명',";
                sQry += " `telNo` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '연락처',";
                sQry += " `handNo` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '휴대폰',";
                sQry += " `zipCd` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '우편번호',";
                sQry += " `addr1` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '주소',";
                sQry += " `addr2` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '주소 상세',";
                sQry += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sQry += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sQry += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sQry += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                sQry += " PRIMARY KEY (`code`) USING BTREE";
                sQry += " )";
                sQry += " COMMENT = '향천주문개발건[송장 보내는 사람 관리]'";
                sQry += " COLLATE = 'utf8_general_ci'";
                sQry += " ENGINE = InnoDB";
                m_db.ExecuteNonQuerySilent(sQry);
            }
            #endregion
            #region  [7번] ===========
            if (_iCur_Ver < 7)
            {
                // Registers only the permission item. Every flag is off, as with the step 4 import
                // item.
                UpdateAuthorityItem("MarsaSaleInvoiceOutPutImportUC", "[향천전용] 대기송장 엑셀가져오기", 30, false, false, false, false, false, string.Empty, "");

            }
            #endregion
            #region  [8번] ===========
            if (_iCur_Ver < 8)
            {
                // Weight-range master table per customer. Customer rows it refers to cannot be
                // deleted while it references them.
                sQry = "CREATE TABLE `brameza_sale_invoice_prod_wt_add_prod_m` (";
                sQry += " `midx` INT(11) NOT NULL AUTO_INCREMENT COMMENT '마스터번호',";
                sQry += " `ccode` INT(11) NOT NULL COMMENT '업체코드',";
                sQry += " `min_wt` DOUBLE NOT NULL DEFAULT '0' COMMENT '최소무게',";
                sQry += " `max_wt` DOUBLE NOT NULL DEFAULT '0' COMMENT '최대무게',";
                sQry += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sQry += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sQry += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sQry += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                sQry += " PRIMARY KEY (`midx`) USING BTREE,";
                sQry += " INDEX `fk_brameza_sale_invoice_prod_wt_add_prod_m__ccode` (`ccode`) USING BTREE,";
                sQry += " CONSTRAINT `fk_brameza_sale_invoice_prod_wt_add_prod_m__ccode` FOREIGN KEY (`ccode`) REFERENCES `customers` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
                sQry += " )";
                sQry += " COMMENT = '향천주문개발건[대기송장 무게범위 별 추가 상품 마스터]'";
                sQry += " COLLATE = 'utf8_general_ci'";
                sQry += " ENGINE = InnoDB";
                m_db.ExecuteNonQuerySilent(sQry);

                // Detail rows hang off the master above and are removed with it, so the master
                // must be created first.
                sQry = "CREATE TABLE `brameza_sale_invoice_prod_wt_add_prod_d` (";
                sQry += " `midx` INT(11) NOT NULL COMMENT '마스터번호',";
                sQry += " `seq` INT(11) NOT NULL DEFAULT '0' COMMENT '순번',";
                sQry += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                sQry += " `qty` DOUBLE NOT NULL DEFAULT '0' COMMENT '수량',";
                sQry += " `data_created` DATETIME NOT NULL COMMENT '자료등록일시',";
                sQry += " `data_creator` INT(11) NOT NULL DEFAULT '0' COMMENT '자료등록자',";
                sQry += " `data_updated` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP COMMENT '자료수정일시',";
                sQry += " `data_updater` INT(11) NOT NULL DEFAULT '0' COMMENT '자료수정자',";
                sQry += " PRIMARY KEY (`midx`, `seq`) USING BTREE,";
                sQry += " INDEX `fk_brameza_sale_invoice_prod_wt_add_prod_d__pcode` (`pcode`) USING BTREE,";
                sQry += " CONSTRAINT `fk_brameza_sale_invoice_prod_wt_add_prod_d__midx` FOREIGN KEY (`midx`) REFERENCES `brameza_sale_invoice_prod_wt_add_prod_m` (`midx`) ON UPDATE CASCADE ON DELETE CASCADE,";
                sQry += " CONSTRAINT `fk_brameza_sale_invoice_prod_wt_add_prod_d__pcode` FOREIGN KEY (`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE RESTRICT";
                sQry += " )";
                sQry += " COMMENT = '향천주문개발건[대기송장 무게범위 별 추가 상품 디테일]'";
                sQry += " COLLATE = 'utf8_general_ci'";
                sQry += " ENGINE = InnoDB";
                m_db.ExecuteNonQuerySilent(sQry);
                // Registered after both tables, with every permission flag off.
                UpdateAuthorityItem("BramezaSaleInvoiceProdWtAddProdManageUC", "[향천전용] 대기송장 상품무게별 추가상품 관리", 30, false, false, false, false, false, string.Empty, "");
            }
            #endregion
            #region  [9번] ===========
            if (_iCur_Ver < 9)
            {
                // This assignment is overwritten on the next line.
                sQry = string.Empty;
                // Composite key on the pair, so each ordered pair of product codes is stored once.
                // Deleting either product removes the link.
                sQry = "CREATE TABLE `brameza_prod_link` (";
                sQry += " `pcode_a` INT(11) NOT NULL COMMENT '연결 상품코드A',";
                sQry += " `pcode_b` INT(11) NOT NULL COMMENT '연결 상품코드B',";
                sQry += " PRIMARY KEY (`pcode_a`, `pcode_b`) USING BTREE,";
                sQry += " CONSTRAINT `fk_brameza_prod_link__pcode_a` FOREIGN KEY (`pcode_a`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE,";
                sQry += " CONSTRAINT `fk_brameza_prod_link__pcode_b` FOREIGN KEY (`pcode_b`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                sQry += " )";
                sQry += " COMMENT = '향천주문개발건[상품의 연결상품]'";
                sQry += " COLLATE = 'utf8_general_ci'";
                sQry += " ENGINE = InnoDB";
                m_db.ExecuteNonQuerySilent(sQry);
            }
            #endregion
            #region  [10번] ===========
            if (_iCur_Ver < 10)
            {
                // Unlike earlier steps, this one goes through the AddColumn helper instead of a
                // raw ALTER statement, adding inspection_date to the invoice master created in
                // step 4.
                m_db.AddColumn(false, "brameza_sale_invoiceno_m", "inspection_date", "DATETIME", true, "NULL", "패킹검수완료일시");
            }

            #endregion
            // Returned regardless of which steps ran or whether their statements succeeded.
            return true;
        }
        #endregion
    }
}
