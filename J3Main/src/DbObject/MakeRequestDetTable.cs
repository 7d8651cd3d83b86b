/*
 * Manages request detail rows in makerequest_d, keyed by midx and seq, and moves those lines into
 * make-order data. InsertRow, UpdateRow and DeleteRow follow the TableBase pattern of optional
 * validation, SQL built with m_db's append helpers, and the row written back and accepted.
 * MakePlanOrder records a sub-detail row through MakeRequestSubDetTable and copies qty into
 * ordqty; MakePlanOrderCancle removes that sub-detail row again. ExportToMakeOrd reuses or creates
 * a make-order master matching date, ccode, ocode, mode and type, adds a make-order detail, and
 * then expands the product's BOM into raw-material rows. DeleteToMakeOrd reverses the detail
 * insert and drops a master left with no details. The export-side methods work through GVar.Db
 * rather than m_db.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Data.SqlClient;

using MjLib.DB;
using MjLib;

using J3Main.Modules;

namespace J3Main.DbObject
{
    /// <summary>
    /// 제조제품 상세 테이블
    /// </summary>
    class MakeRequestDetTable : TableBase
    {
        public const string TABLE_NAME = "makerequest_d";
        public const string MST_TABLE_NAME = "makerequest_m";
        /// <summary>
        /// The column names midx and seq are also used as keys on the sub-detail, make-order detail
        /// and make-order raw rows built below.
        /// </summary>
        private const string MAST_CODE = "midx";
        private const string DET_SEQ = "seq";

        /// <summary>생성자</summary>
        public MakeRequestDetTable(Database _db)
            : base(
            _db,
            TABLE_NAME,
            MAST_CODE, true,
            DET_SEQ, true
            )
        { }

        /// <summary> 법은 행 추가하기 </summary>
        public override bool InsertRow(DataRow _dtRow,
                                        object _parm,
                                        bool _isCheckedValidity = false,
                                        bool _isCreatedTime = false)
        {
            // Passing true skips validation because the caller has already run IsValidInput in
            // ADDNEW mode.
            if (!_isCheckedValidity)
            {
                if (!this.IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;
            }

            //Master 입력 Interface의 동작 여부
            bool bInterfaceAct = this.IsMidInsertedRow(_dtRow);

            //코드 번호 생성
            int code = GetNewDtlSeq(_dtRow, "","");
            // The new seq is issued before the master interface step, so a failure here leaves
            // both the master interface and the detail untouched.
            if (code <= 0)
                return false;

            // InsertMidRow runs only when IsMidInsertedRow reported true for this row, and it
            // receives the freshly issued seq.
            if (bInterfaceAct)
            {
                //master 입력 Interface 실행
                this.InsertMidRow(code, _dtRow, 1);
            }

            //디테일의 실 동작
            string sql = "";

            StringBuilder sbCols = new StringBuilder();
            // The VALUES list is filled by position. The eleven append calls below must stay in
            // the same order as these columns.
            sql = string.Format("INSERT INTO {0} "
                                + " ( midx, seq,"
                                + " pcode, pname, pnorm ,qty, remarks"
                                + " , input_type, data_created, data_creator,data_updater ) VALUES (", TABLE_NAME);

            m_db.InsertAppendN(sbCols, _dtRow[MAST_CODE]);                  //midx
            m_db.InsertAppendN(sbCols, code);                               //seq
            m_db.InsertAppendN(sbCols, _dtRow["pcode"]);                    //pcode
            m_db.InsertAppendA(sbCols, _dtRow["pname"]);                    //pname
            m_db.InsertAppendA(sbCols, _dtRow["pnorm"]);                    //pnorm
            m_db.InsertAppendN(sbCols, _dtRow["qty"]);                      //qty
            m_db.InsertAppendA(sbCols, _dtRow["remarks"]);                  //remarks
            m_db.InsertAppendN(sbCols, _dtRow["input_type"]);               //input_type
            // data_created is passed the text NOW() instead of a value taken from _dtRow.
            m_db.InsertAppendN(sbCols, "NOW()");                            //data_created
            m_db.InsertAppendN(sbCols, _dtRow["data_creator"]);             //data_creator
            m_db.InsertAppendN(sbCols, _dtRow["data_updater"]);             //data_updater
            sbCols.Append(")");
            sql += sbCols.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // After a successful insert, the new seq and local timestamps are written back into
            // the row. AcceptChanges then marks the row Unchanged so it is not treated as a
            // pending edit.
            _dtRow[this.KeyField2] = code;
            DateTime dtNow = DateTime.Now;
            _dtRow["data_created"] = dtNow;
            _dtRow["data_updated"] = dtNow;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary> 법은 행 수정하기 </summary>
        public override bool UpdateRow(DataRow _dtRow,
                                        object _parm,
                                        bool _isCheckedValidity = false,
                                        DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (!_isCheckedValidity)
            {
                if (!this.IsValidInput(SaveMode.EDIT, _dtRow)) return false;
            }

            string sql = "";
            StringBuilder sbCols = new StringBuilder();
            sql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendN(sbCols, _dtRow, "pcode");           //pcode
            m_db.UpdateAppendA(sbCols, _dtRow, "pname");
            m_db.UpdateAppendA(sbCols, _dtRow, "pnorm");
            m_db.UpdateAppendN(sbCols, _dtRow, "qty");
            m_db.UpdateAppendA(sbCols, _dtRow, "remarks");
            m_db.UpdateAppendN(sbCols, _dtRow, "input_type");
            m_db.UpdateAppendN(sbCols, _dtRow, "data_updater");
            // Both key parts select the record, and neither is changed by the update.
            sbCols.AppendFormat(" WHERE {0}={1} AND {2}={3}", this.KeyField, _dtRow[this.KeyField], this.KeyField2, _dtRow[this.KeyField2]);
            sql += sbCols.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // Only data_updated is refreshed locally; the other columns already hold what was
            // written.
            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary> 법은 행 삭제하기 </summary>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!this.IsValidDelete(_mastCode, _detSeq)) return false;
            }

            // 신청제품 상세를 삭제하기
            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _mastCode, this.KeyField2, _detSeq) <= 0)
            {
                // Reached when the delete for this midx and seq affects no rows.
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary> 입력값 유효성 체크 </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            // pname is required and limited to 100 characters. pnorm and remarks are optional but
            // also capped at 100.
            if (!this.IsValidCaseRequired(Properties.Resources.Str02129, "pname", _dtRow)) return false;
            if (!this.IsValidCaseMaxLength(Properties.Resources.Str02129, "pname", _dtRow, 100)) return false;
            if (!this.IsValidCaseMaxLength(Properties.Resources.Str03936, "pnorm", _dtRow, 100)) return false;
            if (!this.IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100)) return false;

            return true;
        }

        /// <summary> 삭제 유효성 체크 </summary>
        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            // Always true, so the delete path adds no restriction of its own.
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// 신청제품에서 제조서시로 내보내기
        /// </summary>
        public int MakePlanOrder(DataRow _dtRowOrderDetail
                                                   , DateTime _date
                                                   , int _iOrdType
                                                   , string _remarks
                                                   , int _MakeordMstIdx
                                                   , int _MakeordDetIdx)
        {
            // Both key columns are unboxed straight to int. The row must hold int values here, or
            // a DBNull or other type throws InvalidCastException.
            int mast = (int)_dtRowOrderDetail[MAST_CODE];
            int seq = (int)_dtRowOrderDetail[DET_SEQ];

            MakeRequestSubDetTable subTable = new MakeRequestSubDetTable(m_db);
            DataTable dtSubTable = subTable.GetEmptyDataTable();
            // The sub-detail row is created from that table's own empty schema, so it carries its
            // own columns and defaults.
            DataRow dtRowSub = subTable.GetNewRow(dtSubTable);

            dtRowSub[MAST_CODE] = mast;
            dtRowSub[DET_SEQ] = seq;
            dtRowSub["makeord_date"] = _date;
            dtRowSub["makeord_type"] = _iOrdType;
            //생산지시로 등록된 seq를 같이 넘겨줌 (분해한 경우)
            if (_MakeordMstIdx > 0)
            {
                // makeord_midx and makeord_seq are set only for positive indexes. Otherwise they
                // keep whatever GetNewRow put there.
                dtRowSub["makeord_midx"] = _MakeordMstIdx;
            }
            if (_MakeordDetIdx > 0)
            {
                dtRowSub["makeord_seq"] = _MakeordDetIdx;
            }
            dtRowSub["remarks"] = _remarks;

            // Validation is done here once, so InsertRow is told to skip it. Either failure
            // returns -1 before ordqty is touched.
            if (!subTable.IsValidInput(SaveMode.ADDNEW, dtRowSub)) return -1;
            if (!subTable.InsertRow(dtRowSub, true)) return -1;

            //제조품목
            _dtRowOrderDetail["ordqty"] = (double)_dtRowOrderDetail["qty"];
            // ordqty is set to the full qty, which must be a boxed double for the cast. It is then
            // written to makerequest_d for the same midx and seq.
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            sbSql.AppendFormat("UPDATE {0} SET ", TABLE_NAME);
            sbSql.AppendFormat("ordqty = {0}", _dtRowOrderDetail["ordqty"]);
            sbSql.AppendFormat(" WHERE {0}={1} AND {2}={3}", this.KeyField, mast, this.KeyField2, seq);

            //update sql
            if (m_db.ExecuteNonQuery(sbSql.ToString()) <= 0)
            {
                return -1;
            }

            _dtRowOrderDetail["data_updated"] = DateTime.Now;
            _dtRowOrderDetail.AcceptChanges();

            // Returns the subseq that MakeRequestSubDetTable.InsertRow wrote back into dtRowSub. A
            // failure anywhere above returns -1 instead.
            return (int)dtRowSub["subseq"];
        }

        /// <summary>
        /// 제조지시 취소
        /// </summary>
        public bool MakePlanOrderCancle(DataRow _dtRowOrderDetail)
        {
            string mast = _dtRowOrderDetail[MAST_CODE].ToString();
            string seq = _dtRowOrderDetail[DET_SEQ].ToString();
            // _dtRowOrderDetail must carry a subseq column, which identifies which sub-detail row
            // to remove.
            string subseq = _dtRowOrderDetail["subseq"].ToString();

            //제조품목의 신청품목을 삭제한다.
            MakeRequestSubDetTable subTable = new MakeRequestSubDetTable(m_db);
            DataTable dtSubTable = subTable.GetEmptyDataTable();
            DataRow dtRowSub = subTable.GetNewRow(dtSubTable);

            // Validation is skipped. The sub table's DeleteRow first resets ordqty on this request
            // detail to 0 and then deletes the sub-detail row. This method returns true whatever
            // that call reports.
            subTable.DeleteRow(mast, seq, subseq, true);

            return true;
        }
        /// <summary>
        /// 제조지시
        /// </summary>
        public bool ExportToMakeOrd(BomMode _bomMode,
                                    DateTime _dtOrdDate,
                                    DataRow _RowMst,
                                    DataRow _RowDet,
                                    int _sCode,
                                    int _iOrderType,
                                    int _iBomType,
                                    int _iMftTypeCode,
                                    int _iBomType_Seq,
                                    string _sBundlenum,
                                    out int MakeOrdMstIndex,
                                    out int MakeOrdDetIndex)
        {
            // Both out values start at -1. If a later step fails after the master is found or
            // created, MakeOrdMstIndex is already set while MakeOrdDetIndex stays -1.
            MakeOrdMstIndex = -1;
            MakeOrdDetIndex = -1;

            //상황에 맞는 지시서 참조
            DataRow rowMakeOrdCondition = GetMakeOrdConditions(_bomMode, _iOrderType, _dtOrdDate, _RowMst);

            // A null result means no existing master matched, so a new one is built with dealdate
            // and dlvdate both set to the order date.
            if (rowMakeOrdCondition == null)
            {
                MakeOrdMstTable makeMstTable = new MakeOrdMstTable(GVar.Db, _bomMode);
                DataTable refMakeOrdMstTable = GVar.Db.GetEmptyDataTable(makeMstTable.TableName);
                rowMakeOrdCondition = makeMstTable.GetNewRow(refMakeOrdMstTable);

                rowMakeOrdCondition["dealdate"] = _dtOrdDate;
                rowMakeOrdCondition["dlvdate"] = _dtOrdDate;
                //외주업체 코드가 없으면 0으로 넣어준다
                if (_RowMst["ccode"].ToString() == "")
                {
                    // An empty ccode is stored as 0. GetMakeOrdConditions matches an empty or 0
                    // ccode against m.ccode IS NULL.
                    rowMakeOrdCondition["ccode"] = 0;
                }
                else
                {
                    rowMakeOrdCondition["ccode"] = _RowMst["ccode"];
                }
                rowMakeOrdCondition["ocode"] = _RowMst["ocode"];

                rowMakeOrdCondition["makemode"] = (int)_bomMode;
                rowMakeOrdCondition["maketype"] = _iOrderType;
                rowMakeOrdCondition["data_creator"] = GVar.LoginUser.UserCode;
                rowMakeOrdCondition["data_updater"] = GVar.LoginUser.UserCode;


                // The table's own error text is shown when it has one; otherwise a generic
                // resource message is shown. Nothing has been written yet at this point.
                if (!makeMstTable.IsValidInput(SaveMode.ADDNEW, rowMakeOrdCondition))
                {
                    if (makeMstTable.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(makeMstTable.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return false;
                }

                // Validation already passed, so the insert is told to skip it.
                if (!makeMstTable.InsertRow(rowMakeOrdCondition, true))
                {
                    return false;
                }
            }

            // midx is read from the row whether it came from the lookup query or from the insert
            // above.
            MakeOrdMstIndex = (int)rowMakeOrdCondition["midx"];

            MakeOrdDetTable makeDetTable = null;
            DataTable dtMakeOrdDetTable = null;
            DataRow rowMakeOrdDet = null;

            makeDetTable = new MakeOrdDetTable(GVar.Db, _bomMode);
            dtMakeOrdDetTable = GVar.Db.GetEmptyDataTable(makeDetTable.TableName);
            rowMakeOrdDet = makeDetTable.GetNewRow(dtMakeOrdDetTable);

            rowMakeOrdDet[MAST_CODE] = MakeOrdMstIndex;
            // seq starts at 0. The real value is read back from the row after the insert has run.
            rowMakeOrdDet[DET_SEQ] = 0;
            rowMakeOrdDet["scode"] = _sCode;
            rowMakeOrdDet["pcode"] = _RowDet["pcode"];
            rowMakeOrdDet["qty"] = _RowDet["qty"];
            rowMakeOrdDet["bomtype"] = _iBomType;
            rowMakeOrdDet["bomtype_seq"] = _iBomType_Seq;
            rowMakeOrdDet["bundlenum"] = _sBundlenum;
            rowMakeOrdDet["maketype"] = _iOrderType;
            // A new make-order detail starts with nothing made and no ordering company.
            rowMakeOrdDet["makeqty"] = 0;
            rowMakeOrdDet["mft_code"] = _iMftTypeCode;
            rowMakeOrdDet["ord_ccode"] = System.DBNull.Value;
            rowMakeOrdDet["remarks"] = _RowDet["remarks"];
            rowMakeOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            rowMakeOrdDet["data_updater"] = GVar.LoginUser.UserCode;


            if (!makeDetTable.IsValidInput(SaveMode.ADDNEW, rowMakeOrdDet))
            {
                if (makeDetTable.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(makeDetTable.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            // The master row is passed as the parm argument of the detail insert.
            if (!makeDetTable.InsertRow(rowMakeOrdDet, rowMakeOrdCondition, true))
            {
                return false;
            }

            MakeOrdDetIndex = (int)rowMakeOrdDet[DET_SEQ];

            //BOM 모드는 자동분해 경로로 처리
            if (_bomMode == BomMode.JEONG)
            {
                // Both branches end in AddBomData with the same arguments. The JEONG branch only
                // adds a null check on _RowDet first.
                AddAutoSubMake(_bomMode, _dtOrdDate, _RowMst, _RowDet, _sCode, MakeOrdMstIndex, MakeOrdDetIndex, _iBomType, _iBomType_Seq);
            }
            else
            {
                AddBomData(_bomMode, _dtOrdDate, _RowMst, _RowDet, _sCode, MakeOrdMstIndex, MakeOrdDetIndex, _iBomType, _iBomType_Seq);
            }

            return true;
        }

        /// <summary>
        /// 제조지시서 
        /// </summary>
        /// <param name="_bomMode"></param>
        /// <param name="_iMakeType">제조타입 (BomUtil.MakeOptionCode)</param>
        /// <param name="_dtOrdDate"></param>
        /// <param name="_RowMst"></param>
        /// <returns> OUT : 마스터정보 / null 이면 없음</returns>
        private DataRow GetMakeOrdConditions(BomMode _bomMode, int _iMakeType, DateTime _dtOrdDate, DataRow _RowMst)
        {
            // Finds the highest midx among masters that have at least one detail row and match
            // date, ccode, ocode, makemode and maketype. For example, matching masters 12 and 15
            // give 15.
            StringBuilder sbSql = new StringBuilder();
            TableBase makeOrdMstTable = new MakeOrdMstTable(GVar.Db, _bomMode);
            TableBase makeOrdDetTable = new MakeOrdDetTable(GVar.Db, _bomMode);

            sbSql.Append("SELECT MAX(m.midx)");
            sbSql.AppendFormat(" FROM {0} m", makeOrdMstTable.TableName);
            sbSql.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", makeOrdDetTable.TableName);

            // Only the date part of the order date is compared, in yyyy-MM-dd form.
            sbSql.AppendFormat(" WHERE m.dealdate = '{0}'", _dtOrdDate.ToString("yyyy-MM-dd"));
            // An empty ccode or "0" is matched against NULL rather than compared as a number.
            if (_RowMst["ccode"].ToString() == "" || _RowMst["ccode"].ToString() == "0")
            {
                sbSql.AppendFormat(" AND m.ccode is null");
            }
            else
            {
                sbSql.AppendFormat(" AND m.ccode = {0}", _RowMst["ccode"]);
            }
            sbSql.AppendFormat(" AND m.ocode = {0}", _RowMst["ocode"]);

            sbSql.AppendFormat(" AND m.makemode = {0}", (int)_bomMode);
            sbSql.AppendFormat(" AND m.maketype = {0}", _iMakeType);

            object objNum = GVar.Db.ExecuteScalarObject(sbSql.ToString());

            // No match, DBNull or 0 all return null, which tells the caller to create a master.
            // The (int) cast needs the scalar to come back as a boxed int.
            if (objNum == null || objNum == System.DBNull.Value || (int)objNum == 0)
            {
                return null;
            }

            sbSql.Clear();
            // A second query loads the full master row for the midx found above.
            sbSql.AppendFormat("SELECT * FROM {0}", makeOrdMstTable.TableName);
            sbSql.AppendFormat(" WHERE midx = {0}", objNum);

            return GVar.Db.GetDataRow(sbSql.ToString());
        }

        //자동분해 가능 하다면  분해정보에 추가 
        private void AddAutoSubMake(BomMode _bomMode,
                                    DateTime _dtOrdDate,
                                    DataRow _RowMst,
                                    DataRow _RowDet,
                                    int _sCode,
                                    int _MakeOrdMstIndex,
                                    int _MakeOrdDetIndex,
                                    int _iBomType,
                                    int _iBomType_Seq)
        {
            string sPTcode = string.Empty;
            // A null detail row ends the method with no BOM rows added.
            if (_RowDet != null)
            {
                sPTcode = _RowDet["pcode"].ToString(); //생산대상 제품코드
            }
            else
            {
                return;
            }

            //BOM 입력
            AddBomData(_bomMode, _dtOrdDate, _RowMst, _RowDet, _sCode, _MakeOrdMstIndex, _MakeOrdDetIndex, _iBomType, _iBomType_Seq);
        }

        private void AddBomData(BomMode _bomMode,
                                DateTime _dtOrdDate,
                                DataRow _RowMst,
                                DataRow _RowDet,
                                int _sCode,
                                int _MakeOrdMstIndex,
                                int _MakeOrdDetIndex,
                                int _iBomType,
                                int _iBomType_Seq)
        {
            // Starts from bomlist_yeo. JEONG switches to bomlist, and any other mode keeps the
            // default.
            string strSql = "bomlist_yeo";
            string sql = string.Empty;
            string sPTcode = string.Empty;
            double dPercent = 0;

            DataTable bom_dt = null;

            switch (_bomMode)
            {
                case BomMode.JEONG:
                    strSql = "bomlist";
                    break;
                case BomMode.YEO:
                    strSql = "bomlist_yeo";
                    break;
                default:
                    break;
            }

            MakeOrdRawTable makeOrdRawTable = new MakeOrdRawTable(GVar.Db, _bomMode);

            if (_RowDet != null)
            {
                sPTcode = _RowDet["pcode"].ToString(); //생산대상 제품코드
            }
            else
            {
                return;
            }

            long lPTcode;
            // A product code that does not parse as a number ends the method silently, with no raw
            // rows written.
            if (!long.TryParse(sPTcode, out lPTcode))
            {
                return;
            }

            // Reads the BOM components of the product for the given bomtype and seq. Each
            // component code is aliased as pcode and joined to product_m for its details.
            sql = "SELECT";
            sql += " a.pscode AS pcode, a.qty,";
            sql += " p.code1 AS pcode1,";
            sql += " p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.name AS pname, p.norm AS pnorm, '' as remarks";
            sql += " , a.scode";
            sql += " FROM  " + strSql + "  AS a";
            sql += " INNER JOIN product_m AS p ON a.pscode = p.code";
            sql += " WHERE";
            sql += " a.bomtype = " + _iBomType.ToString();
            sql += " AND a.seq = " + _iBomType_Seq.ToString();
            sql += " AND a.pcode = " + lPTcode.ToString();
            sql += " ORDER BY a.pscode ASC";

            bom_dt = GVar.Db.GetDataTable(sql);

            // A null or empty BOM result writes nothing and reports nothing to the caller.
            if (bom_dt == null)
            {
                return;
            }

            if (bom_dt.Rows.Count == 0)
            {
                return;
            }

            for (int nRow = 0; nRow < bom_dt.Rows.Count; nRow++)
            {
                DataTable dtMakeOrdRawTable = null;
                dtMakeOrdRawTable = GVar.Db.GetEmptyDataTable(makeOrdRawTable.TableName);

                dPercent = 0;

                DataRow rowBomData = bom_dt.Rows[nRow];
                DataRow rowMakeOrdRaw = makeOrdRawTable.GetNewRow(dtMakeOrdRawTable);

                // The raw quantity is the detail quantity times the BOM unit quantity. For
                // example, 20 units with 0.5 per unit gives 10, while unitqty keeps 0.5.
                dPercent = GMod.ConvertToDouble(_RowDet["qty"].ToString()) *
                            GMod.ConvertToDouble(rowBomData["qty"].ToString());

                rowMakeOrdRaw[MAST_CODE] = _MakeOrdMstIndex;
                rowMakeOrdRaw[DET_SEQ] = _MakeOrdDetIndex;
                rowMakeOrdRaw["pcode"] = rowBomData["pcode"];
                rowMakeOrdRaw["ocode"] = _RowMst["ocode"];
                rowMakeOrdRaw["scode"] = rowBomData["scode"];
                rowMakeOrdRaw["qty"] = dPercent;//생산량
                rowMakeOrdRaw["unitqty"] = GMod.ConvertToDouble(rowBomData["qty"].ToString());//배합량
                rowMakeOrdRaw["data_creator"] = GVar.LoginUser.UserCode;
                rowMakeOrdRaw["data_updater"] = GVar.LoginUser.UserCode;
                rowMakeOrdRaw.AcceptChanges();

                // The first failing insert stops the loop. Raw rows already inserted for earlier
                // components are not removed here.
                if (!makeOrdRawTable.InsertRow(rowMakeOrdRaw, _RowMst, true))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 제조지시서 삭제
        /// </summary>
        /// <param name="_bomMode"></param>
        /// <param name="_MakeOrdMstIndex"></param>
        /// <param name="_MakeOrdDetIndex"></param>
        public void DeleteToMakeOrd(BomMode _bomMode,
                                  int _MakeOrdMstIndex,
                                  int _MakeOrdDetIndex)
        {
            // Deletes one make-order detail with normal validation. If that delete fails, the
            // master is left alone.
            MakeOrdDetTable makeDetTable = new MakeOrdDetTable(GVar.Db, _bomMode);

            bool bResult;

            bResult = makeDetTable.DeleteRow(_MakeOrdMstIndex.ToString(), _MakeOrdDetIndex.ToString());

            if (!bResult)
            {
                return;
            }
            // When no rows remain in makeord_d for this midx, the master is removed through
            // DeleteEmptyMaster.
            if (GVar.Db.GetRowCount("makeord_d", "midx = " + _MakeOrdMstIndex.ToString()) == 0)
            {
                MakeOrdMstTable makeMstTable = new MakeOrdMstTable(GVar.Db, _bomMode);

                makeMstTable.DeleteEmptyMaster(_MakeOrdMstIndex);
            }
        }

        public string GetBundleNumNext(string _sMidx)
        {
            DataTable dtMid = null;
            string sql = string.Empty;
            int nMaxNum = 0;

            long lMidx;
            // A non-numeric midx returns an empty string without querying.
            if (!long.TryParse(_sMidx, out lMidx))
            {
                return "";
            }

            sql = " SELECT a.makedate, a.makemode, a.data_creator ";
            sql += " FROM makerequest_m AS a ";
            sql += " INNER JOIN makerequest_d AS b ON a.midx=b.midx ";
            sql += " WHERE a.midx =" + lMidx.ToString();
            // The inner join means a request master with no detail rows also returns an empty
            // string.
            dtMid = GVar.Db.GetDataTable(sql);

            if (dtMid == null)
            {
                return "";
            }

            if (dtMid.Rows.Count == 0)
            {
                return "";
            }

            // makedate must be a DateTime, and makemode must parse as an int.
            DateTime dt = (DateTime)dtMid.Rows[0]["makedate"];
            int nMakemode = int.Parse(dtMid.Rows[0]["makemode"].ToString());

            //해당 일자의 다음 묶음번호 조회
            sql = "SELECT";
            // Characters 7 to 12 of a bundle number hold its six-digit sequence. The highest
            // sequence that day plus one is taken, with 1 when none exists. For example, an
            // existing 000041 gives 42.
            sql += " IFNULL(MAX(CONVERT(SUBSTR(b.bundlenum, 7, 6), UNSIGNED)), 0) + 1 AS maxnum";
            sql += " FROM makeord_m AS a";
            sql += " INNER JOIN makeord_d AS b ON a.midx = b.midx";
            sql += " WHERE";
            // The make-order dealdate is compared with the request's makedate, so numbering is
            // shared by all bundles on that day.
            sql += " a.dealdate = '" + dt.ToString("yyyy-MM-dd") + "'";
            sql += " AND b.bundlenum <> ''";

            nMaxNum = int.Parse(GVar.Db.ExecuteScalar(sql));

            // The result is yyMMdd, then the sequence padded to six digits, then makemode and
            // data_creator padded to two. For example, sequence 42, mode 1 and creator 3 end in
            // 0000420103.
            return dt.ToString("yyMMdd") + nMaxNum.ToString("D6") + nMakemode.ToString("D2") + string.Format("{0:D2}", dtMid.Rows[0]["data_creator"]);
        }
    }
}
