using System;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.Threading;
using System.Data;
using MjLib;
using MjLib.DB;

namespace ValdeTra
{
	/// <summary>
	/// Polls the options table, copies MES lots flagged with mj_sync_flag = 1 into production
	/// records, and flips each copied lot to flag 2; it runs on a worker thread and reaches the
	/// form only through Invoke.
	/// </summary>
	class DataCollect
	{
		public DataCollect(MainFrom MainForm)
		{
			this._MainForm = MainForm;
		}
		private void MsgRun(string strMsg)
		{
			this._MainForm.Invoke(new DataCollect.DgMsgEvtSend(this._MainForm.OutPutMsg), new object[]
				{
					strMsg
				});
		}
		private void NoticeRun(string strMsg)
		{
			this._MainForm.Invoke(new DataCollect.DgMsgEvtSend(this._MainForm.OutPutNotice), new object[]
				{
					strMsg
				});
		}
		private void MsgRun_Last(string strMsg)
		{
			this._MainForm.Invoke(new DataCollect.DgMsgEvtSend(this._MainForm.OutPutMsg_List), new object[]
				{
					strMsg
				});
		}
		private void MainDispose(string strMsg)
		{
			this._MainForm.Invoke(new DataCollect.DgMsgEvtSend(this._MainForm.NotifylconDispose), new object[]
				{
					strMsg
				});
		}
        //데이터 수집 무한 루프 함수
		public void RepairMainStart()
		{
			// Overwritten on every pass by SetRepairTime before it is used.
			int restSteps = 60;
			GVar.logGlobal.WriteLineConsole("실시간 MES 자료수집 시작");

			while (true)
			{
				Program.G_Today = DateTime.Now.ToString("yyyy-MM-dd"); //현재일
				// Overwritten straight away by SetBfDate, so this value is only a fallback if that
				// call throws.
				Program.G_Today_Bf = DateTime.Now.AddDays(-1.0).ToString("yyyy-MM-dd");//현재일자의 하루 전 날짜 
                SetBfDate();//수집기간 설정값으로 시작일자를 다시 저장함
                // Checked before each collection and every two seconds while idle, so a shutdown
                // request takes effect within about one rest step.
                CompulsionClose();//외부에서의 강제 종료 확인
				MsgRun("MES 자료 수집재개...");
				Thread.Sleep(1000);
				RepairStart_Mes();//MES DB 자료 수집 시작
				// The loop rests restSteps times two seconds, so the default 60 gives about two minutes
				// between passes.
				restSteps = SetRepairTime();
				for (int i = 0; i < restSteps; i++)
				{
					MsgRun("휴식중...");
					CompulsionClose();
					Thread.Sleep(2000);
				}
			}
		}
        //수집 대기 횟수 조회(options의 'MES자동수집시간', 기본값 60)
		private int SetRepairTime()
		{
			// Returned whenever the lookup fails, the row is missing, or the stored value does not
			// parse as an int.
			int restSteps = 60;
			int result;
			try
			{
				string sql = string.Empty;
				sql = "SELECT optvalue FROM options AS a WHERE a.optname = 'MES자동수집시간'";
				DataTable optionTable = GVar.Db.GetDataTable(sql, true, true);
				if (optionTable == null)
				{
					result = restSteps;
				}
				else
				{
					if (optionTable.Rows.Count == 0)
					{
                        //'MES자동수집시간' 이 없을경우 기본값으로 등록
						optionTable = null;
						// Seeds the missing option so it can be edited later; this pass still uses
						// the default.
						GVar.Db.ExecuteNonQuerySilent("INSERT INTO options (optname, optvalue) VALUES('MES자동수집시간', '60')");
						result = restSteps;
					}
					else
					{
                        //설정값을 가져온 경우임
						restSteps = int.Parse(optionTable.Rows[0]["optvalue"].ToString());
						optionTable = null;
						result = restSteps;
					}
				}
			}
			catch (Exception)
			{
                //위의 과정이 실패할경우 리턴값은 60으로 고정
				result = restSteps;
			}
			return result;
		}
		//Mes 자동수집기간 확인
		private void SetBfDate()
		{
			string sql = string.Empty;
			// A negative offset looks back that many days; the default -1 gives a window from
			// yesterday to today.
			int days = -1;
			sql = "SELECT optvalue FROM options AS a WHERE a.optname = 'MES자동수집기간'";
			// A stored value that does not parse keeps the default of -1.
			DataTable optionTable = GVar.Db.GetDataTable(sql, true, true);
			if (optionTable != null)
			{
				if (optionTable.Rows.Count == 0)
				{
                    //'MES자동수집기간' 이 없을 경우 -1으로 저장함
					GVar.Db.ExecuteNonQuerySilent("INSERT INTO options (optname, optvalue) VALUES('MES자동수집기간', '-1')");
					optionTable = null;
				}
				else
				{
					if (!int.TryParse(optionTable.Rows[0]["optvalue"].ToString(), out days))
					{
						days = -1;
					}
					optionTable = null;
				}
			}
			// With optvalue -7 on the 10th, the start date becomes the 3rd, and GetMesRefresh
			// reads lots dated from the 3rd to the 10th.
			Program.G_Today_Bf = DateTime.Now.AddDays((double)days).ToString("yyyy-MM-dd");
		}
		//외부에서의 강제 종료 기능
        //관리자 권한으로 options의 'MES자동수집강제종료' 값을 '0'->'1'로 변경할 경우 종료
		private void CompulsionClose()
		{
			string sql = string.Empty;
			//조회
			sql = "SELECT optvalue FROM options AS a WHERE a.optname = 'MES자동수집강제종료'";
			//검색 결과를 임시 테이블에 저장
			DataTable optionTable = GVar.Db.GetDataTable(sql, true, true);
			if (optionTable == null)
			{
				// A failed lookup is treated as "keep running".
				return;
			}
			//테이블이 비어있을 경우 DB의 값을 '0'으로 셋팅
			if (optionTable.Rows.Count == 0)
			{
				GVar.Db.ExecuteNonQuerySilent("INSERT INTO options (optname, optvalue) VALUES('MES자동수집강제종료', '0')");
				optionTable = null;
				return;
			}
            //설정값이 '1'일 경우 종료
			if (optionTable.Rows[0]["optvalue"].ToString() == "1")
			{
				optionTable = null;
				GVar.logGlobal.WriteLineConsole("Contoso관리자 권한으로 강제 종료됩니다.");
				// MainStop ends the process, so the code after this point only runs when the flag
				// is not "1".
				MainStop();
			}
            //잠시 테이블을 초기화 후
			optionTable = null;
			int connectUsersCount;
			//접속 사용자 수 확인
			connectUsersCount = GVar.Db.GetConnectUsersCount(0, false);
			//접속 사용자가 3을 초과하는 경우
			if (connectUsersCount> 3)
			{
				//DB가 MySQL이 아니면 빠져나옴
				if (GVar.Db.GetType() != typeof(DbMySQL))
				{
					return;
				}
                //MySQL이면 sleep 프로세스 정리 후
				DbMySQL dbMySQL = (DbMySQL)GVar.Db;
				dbMySQL.KillSleepProcess(0, connectUsersCount, false);
                //종료
				GVar.logGlobal.WriteLineConsole("Contoso관리자 권한으로 강제 종료됩니다.");
				MainStop();
			}
		}
		/// <summary>
		/// The order matters: the tray icon is removed and the UI thread released before the
		/// databases close and the process exits.
		/// </summary>
		private void MainStop()
		{
			MainDispose("");
			Application.ExitThread();
			Program.CloseMainDb_Total();
			Environment.Exit(0);
		}
		//options의 'MES자동수집생산동기화여부' 조회 후 생산자료 연동 여부 반환
		private bool MakeSyncClose()
		{
			string sql = string.Empty;
			//'MES자동수집생산동기화여부' 검색
			sql = "SELECT optvalue FROM options AS a WHERE a.optname = 'MES자동수집생산동기화여부'";
			//검색 결과를 임시 테이블에 보관
			DataTable optionTable = GVar.Db.GetDataTable(sql, true, true);
			if (optionTable == null)
			{
				// A failed lookup counts as sync enabled, while a missing row counts as disabled.
				return true;
			}
			bool result;
			if (optionTable.Rows.Count == 0)
			{
				//조회결과가 비어있을 경우 MES자동수집생산동기화여부=0 즉 '생산동기화여부 = false'
				GVar.Db.ExecuteNonQuerySilent("INSERT INTO options (optname, optvalue) VALUES('MES자동수집생산동기화여부', '0')");
				result = false;
			}
			else
			{
				//조회 결과가 0일 경우 '생산동기화 여부 = false'
				if (optionTable.Rows[0]["optvalue"].ToString() == "0")
				{
					result = false;
				}
				//그 외의 경우 '생산동기화 여부 = true'
				else
				{
					result = true;
				}
			}
			optionTable = null;
			return result;
		}
		//MES 자료 수집중
		private void RepairStart_Mes()
		{
			MsgRun_Last("MES 자료 수집중");
			GetMesRefresh();//MES DB의 make_lot_m 자료를 생산자료로 연동
			GVar.logGlobal.WriteLineConsole("MES 자료 수집시작");
		}
		//MES DB의 make_lot_m 에 저장된 자료를 이동
		private void GetMesRefresh()
		{
			bool nineAfterYn = false;
			string sql = string.Empty;
			string whereClause = string.Empty;
			string dateFrom = Program.G_Today_Bf;
			string dateTo = Program.G_Today;
			string lidxList = "";
			DataTable lotTable = null;
			//MES에 저장된 작업지시정보를 검색
			whereClause = " WHERE 1 = 1";
			// dealdate is compared as yyyyMMdd text, so the dashes are stripped from both bounds.
			whereClause = whereClause + " AND a.dealdate BETWEEN '" + dateFrom.Replace("-", "") + "' AND '" + dateTo.Replace("-", "") + "'";
			sql = "SELECT";
			sql += " a.lidx,";
			sql += " b.ldidx,";
			sql += " a.seq, a.dealdate, a.mft_name,";
			sql += " a.ccode, a.ccode_name,";// 거래처 코드, 거래처명
			sql += " a.ord_no, a.line_name, a.dlvdate,";//주문번호, 라인명, 납기일자
			sql += " a.remarks,";
			sql += " b.lot_code, b.pcode, b.pname, b.bomtype_seq,";
			sql += " b.make_dt_s, b.make_dt_e, b.real_make_qty, a.mj_sync_flag";
			sql += " FROM make_lot_m AS a";
			sql += " INNER JOIN make_lot_d AS b ON a.lidx = b.lidx";
			sql += whereClause;
			// Only lots still at flag 1 are picked up; InsertMesLink sets the flag to 2 after a
			// successful copy.
			sql += " AND a.mj_sync_flag = 1";
			sql += " ORDER BY a.lidx, b.ldidx";
            //검색 결과를 임시 테이블에 보관
			lotTable = GVar.Db_Mes.GetDataTable(sql, true, true);
			
            //조회에 성공한 경우
			if (lotTable != null)
			{
                //임시 테이블에 'make_midx'라는 열을 새로 추가함
				DataColumn makeMidxColumn = new DataColumn("make_midx", typeof(string));
				// Stays DBNull unless mes_make_link already maps the lot; MakeTrans uses an empty
				// value to mean "not yet transferred".
				makeMidxColumn.DefaultValue =System.DBNull.Value;
				lotTable.Columns.Add(makeMidxColumn);
                
				if (lotTable.Rows.Count > 0)
				{
					lidxList = "";
                    //임시 테이블의 행 수만큼 반복해서
					for (int i = 0; i < lotTable.Rows.Count; i++)
					{
						DataRow lotRow = lotTable.Rows[i];
                        //lidx를 ','로 구분하여 이어붙임
						lidxList = string.Concat(lidxList, lotRow["lidx"].ToString(),",");
					}
                    //이미 연동된 생산자료(midx) 조회
					if (lidxList != string.Empty)
					{
						lidxList = lidxList.TrimEnd(new char[] { ',' });//맨 뒤의 ','를 제거
						DataTable linkTable = null;
						sql = "SELECT a.midx, a.lidx";
						sql += " FROM mes_make_link AS a";
						sql += " WHERE";
						sql = sql + " a.lidx IN (" + lidxList + ")";
						// The link table guards against a second copy of a lot whose flag did not
						// change in MES.
						linkTable = GVar.Db.GetDataTable(sql, true, true);
                        //연동 결과가 있다면 실행
						if (linkTable != null && linkTable.Rows.Count > 0)
						{
							foreach(DataRow row in lotTable.Rows)
							{
                                //해당 lidx의 연동 정보를 찾음
                                DataRow[] links = linkTable.Select(string.Format("lidx={0}",row["lidx"].ToString()));
								if (links.Count() > 0)
								{
                                    //임시 테이블에 midx값을 넣음
									row["make_midx"] = links[0]["midx"];
								}
							}
						}
					}
                    //변경사항 확정
					lotTable.AcceptChanges();
				}
			}
			//조회 결과가 있고 생산동기화가 활성화되어있다면
			if (lotTable != null && lotTable.Rows.Count > 0 && MakeSyncClose())
			{
                //생산 동기화를 실시함
				MsgRun("MES 생산동기화 실시..");
				MakeTrans(lotTable, nineAfterYn);
			}
		}
		//생산동기화 연동기능
		private void MakeTrans(DataTable _dtTable, bool _bNineAfterYn = false)
		{
			int rowIndex;
			//초기화
			double transCount = 0.0;
			SetProdTable();
			SetCustTable();
			if (m_dtTable_Prod == null || m_dtTable_Cust == null)
			{
				return;
			}
            //임시 테이블에서의 행수 만큼 반복
			for (rowIndex = 0; rowIndex < _dtTable.Rows.Count; rowIndex++)
			{
				DataRow lotRow = _dtTable.Rows[rowIndex];
                //lot별 생산량이 0이 아니고 연동된 midx가 없는 경우 생산등록, 성공 시 건수 증가
				if (GMod.ConvertToDouble(lotRow["real_make_qty"].ToString()) != 0.0 && lotRow["make_midx"].ToString() == "" && Trans_Main_Make(lotRow, _bNineAfterYn))
				{
					transCount += 1.0;
				}
			}
			if (transCount > 0.0)
			{
				MsgRun(transCount.ToString() + "건 생산넘김 성공");
			}
		}
		private bool Trans_Main_Make(DataRow _nRow, bool _bNineAfterYn = false)
		{
			DataRow prodRow = null;
			string pcode = string.Empty;
			string ccode = string.Empty;
			string sql = string.Empty;
			int packQty = 0;
			int bowlPackQty = 0;
			double makeQty = 0.0;
			double boxQty = 0.0;
			double bowlQty = 0.0;
			double pceQty = 0.0;
			double materialTotal = 0.0;
			DateTime dealDate;
			if (!_bNineAfterYn)
			{
                //기본 오늘 날짜로 dealDate 초기화
				dealDate = Convert.ToDateTime(Program.G_Today);
			}
			else
			{
				dealDate = Convert.ToDateTime(Program.G_Today).AddDays(1.0);
			}
			// dealdate from MES replaces the date computed above, so _bNineAfterYn has no effect
			// on the stored date.
			dealDate = Convert.ToDateTime(_nRow["dealdate"].ToString());//dealdate에 저장된 날짜 받아옴
			pcode = _nRow["pcode"].ToString();//제품코드를 가져옴
			if (pcode == "")
			{
				return false;
			}
            //제품 테이블에서 제품 조회
			DataRow[] prodRows = m_dtTable_Prod.Select(string.Format("code = {0}", pcode));
			// The product must match exactly one row for this factory (m_iOcode); otherwise the
			// lot is skipped.
			if (prodRows.Length != 1)
			{
				return false;
			}
			prodRow = prodRows[0];
            //거래처코드 확인
			ccode = _nRow["ccode"].ToString();
			// An empty customer code is allowed and is stored as 0; a code that is not found
			// rejects the lot.
			if (ccode != "" && m_dtTable_Cust.Select(string.Format("code = {0}", ccode)).Length != 1)
			{
				return false;
			}
            //MES생산자료 전산연동
			packQty = GMod.ConvertToInt(prodRow["packqty"].ToString());
			bowlPackQty = GMod.ConvertToInt(prodRow["bowlpackqty"].ToString());
            //real_make_qty 해당 lot의 생산량을 double로 가져옴
			makeQty = GMod.ConvertToDouble(_nRow["real_make_qty"].ToString());
            //생산량을 박스/볼/낱개 수량으로 환산
			GMod.CalculateQtyToBox(makeQty, packQty, bowlPackQty, out boxQty, out bowlQty, out pceQty);
			ProductTable.GetMakePrice(GVar.Db, (int)_nRow["pcode"], m_iOcode);
			MakeListMstTable makeListMstTable = new MakeListMstTable(GVar.Db, BomMode.JEONG);
			DataTable emptyDataTable = makeListMstTable.GetEmptyDataTable();
			DataRow newRow = makeListMstTable.GetNewRow(emptyDataTable);
            //dealdate에 작업일자
			newRow["dealdate"] = dealDate.ToString("yyyy-MM-dd");
			newRow["ocode"] = m_iOcode;
			newRow["scode"] = m_iScode_In;//생산입고창고
			if (ccode == "")
			{
                //거래처 코드가 공란일 경우 거래처 코드 '0'
				newRow["ccode"] = 0;
			}
			else
			{
                //거래처 코드에 거래처 코드(MES) 입력
				newRow["ccode"] = _nRow["ccode"];
			}
            //제품코드에 제품코드(MES)입력
			newRow["pcode"] = _nRow["pcode"];
			newRow["line_code"] = 1;//라인코드
			newRow["qty_box"] = boxQty;
			newRow["qty_bowl"] = bowlQty;
			newRow["qty_ea"] = pceQty;
			newRow["qty"] = makeQty;
			newRow["pcucost"] = 0;//원가금액(완성품) 낱개단가
			newRow["pccost"] = 0;
			newRow["badqty"] = 0;//불량수량(완성품)
			newRow["recyleqty"] = 0;
			newRow["maketype"] =0;//생산구분
			newRow["makemode"] = 0;
			newRow["lot_code"] = _nRow["lot_code"];
			newRow["mes_lot_code"] = _nRow["lot_code"];
			newRow["mes_mft_name"] = _nRow["mft_name"];
			newRow["mes_line_name"] = _nRow["line_name"];
			newRow["data_creator"] = 0;//자료생성자
			newRow["data_updater"] = 0;
			if (!makeListMstTable.IsValidInput(TableBase.SaveMode.ADDNEW, newRow))
            //입력값 검증 실패 시 빠져나옴
			{
				return false;
			}
			if (!makeListMstTable.InsertRow(newRow, true))
            //등록 실패 시 빠져나옴
			{
				return false;
			}
			// The detail rows must be written before the sum below, because the unit price is
			// taken from them.
			InsertMakeDetail(int.Parse(newRow["midx"].ToString()), _nRow, m_iScode_Out);//생산 상세(makelist_d) 등록
            //투입 원료 합계금액 조회
			sql = "SELECT IFNULL(SUM(a.qty * a.price),0) AS tot_price FROM makelist_d AS a WHERE a.midx = " + int.Parse(newRow["midx"].ToString()).ToString();
			materialTotal = double.Parse(GVar.Db.ExecuteScalar(sql, true));
			sql = "UPDATE makelist_m SET";
            //생산단가 = 합계금액 / (생산량 - 불량수량)
			sql = sql + " price = (" + materialTotal.ToString() + " / (qty - badqty))";
			sql += " WHERE";
            //midx에 저장
			sql = sql + " midx = " + int.Parse(newRow["midx"].ToString()).ToString();
			GVar.Db.ExecuteNonQuerySilent(sql);
			// The link and the flag change happen last, so a lot whose header insert failed stays
			// eligible for the next pass.
			InsertMesLink(newRow, _nRow);//mes_make_link에 midx, lidx 삽입
			return true;
		}
		private void InsertMakeDetail(int _iMidx, DataRow _nRow, int _scode_Out)
		{
			StringBuilder stringBuilder = new StringBuilder();
			DataTable bomTable = null;
            //MES의 BOM 투입내역 조회
			stringBuilder.Clear();
			stringBuilder.Append("SELECT");
			stringBuilder.Append(" a.bidx, a.ldidx, a.bom_ccode, a.bom_qty, a.real_bom_qty, a.bom_lotcode");
			stringBuilder.Append(" FROM make_bom_d AS a");
			stringBuilder.AppendFormat(" WHERE a.ldidx = {0}", GMod.ConvertToInt(_nRow["ldidx"].ToString()));
			stringBuilder.Append(" ORDER BY a.bidx");
			string cmdText = stringBuilder.ToString();
            //에러 발생시 빠져나옴
			bomTable = GVar.Db_Mes.GetDataTable(cmdText, true, true);
			if (bomTable == null)
			{
				return;
			}
			if (bomTable != null)
			{
                //임시 테이블에 pcode, pcode1, pname, pnorm, buyprice, ptype를 붙임
				DataColumn pcodeColumn = new DataColumn("pcode", typeof(string));
				pcodeColumn.DefaultValue = System.DBNull.Value;
				bomTable.Columns.Add(pcodeColumn);
				DataColumn pcode1Column = new DataColumn("pcode1", typeof(string));
				pcode1Column.DefaultValue = System.DBNull.Value;
				bomTable.Columns.Add(pcode1Column);
				DataColumn pnameColumn = new DataColumn("pname", typeof(string));
				pnameColumn.DefaultValue = System.DBNull.Value;
				bomTable.Columns.Add(pnameColumn);
				DataColumn pnormColumn = new DataColumn("pnorm", typeof(string));
				pnormColumn.DefaultValue = System.DBNull.Value;
				bomTable.Columns.Add(pnormColumn);
				DataColumn buypriceColumn = new DataColumn("buyprice", typeof(double));
				buypriceColumn.DefaultValue = 0;
				bomTable.Columns.Add(buypriceColumn);
				DataColumn ptypeColumn = new DataColumn("ptype", typeof(string));
				ptypeColumn.DefaultValue = DBNull.Value;
				bomTable.Columns.Add(ptypeColumn);
				if (Program.G_AddonLotManage)
				{
					DataColumn mjLotYnColumn = new DataColumn("mj_lot_yn", typeof(bool));
					mjLotYnColumn.DefaultValue = 0;
					bomTable.Columns.Add(mjLotYnColumn);
				}
			}
            //데이터 테이블에 행이 있다면 실행
			if (bomTable.Rows.Count > 0)
			{
                //BOM 원료코드로 제품 정보를 채움
					foreach (DataRow bomRow in bomTable.Rows)
					{
						DataRow[] prodRows = m_dtTable_Prod.Select(string.Format("code = {0}", bomRow["bom_ccode"]));
                        //제품 정보가 있는 코드만 처리
						if (prodRows.Length == 1)
						{
							bomRow["pcode"] = prodRows[0]["code"];
							bomRow["pcode1"] = prodRows[0]["code1"];
							bomRow["pname"] = prodRows[0]["name"];
							bomRow["pnorm"] = prodRows[0]["norm"];
							bomRow["buyprice"] = prodRows[0]["buyprice"];
							bomRow["ptype"] = prodRows[0]["ptype"];
							if (Program.G_AddonLotManage)
							{
								bomRow["mj_lot_yn"] = prodRows[0]["mj_lot_yn"];
							}
							bomRow.AcceptChanges();
						}
						else
						{
							// One material missing from the product table stops the whole material
							// list, so the lot keeps its header with no detail rows and a price of
							// 0.
							return;
						}
					}
			}
			if (bomTable.Rows.Count > 0)
			{
				for (int i = 0; i < bomTable.Rows.Count; i++)
				{
					DataRow bomRow = bomTable.Rows[i];
					// pcode is empty only for rows that were never matched to a product.
					if (bomRow["pcode"].ToString() != "")
					{
						InsertMakeDetail_Det(_iMidx, bomRow, _scode_Out);//생산 상세 행 등록
					}
				}
			}
		}
		private void InsertMakeDetail_Det(int _iMidx, DataRow nRow_Det, int _scode_Out)
		{
			double cost = 0.0;
			// Cost from the BOM comes first; a cost of zero falls back to the product's buy price.
			cost = BomListTable.GetCost(nRow_Det["pcode"].ToString(), int.Parse(nRow_Det["ptype"].ToString()), 1, 0);
            //원가가 0이면 구매단가 사용
			if (cost == 0.0)
			{
				cost = (double)nRow_Det["buyprice"];
			}
			MakeListDetTable makeListDetTable = new MakeListDetTable(GVar.Db, BomMode.JEONG);
			DataTable emptyDataTable = makeListDetTable.GetEmptyDataTable();
			DataRow newRow = makeListDetTable.GetNewRow(emptyDataTable);
            //임시테이블에 열을 추가(string형 bom_lotcode, bool형 mj_lot_yn)
			DataColumn lotCodeColumn = new DataColumn("bom_lotcode", typeof(string));
			lotCodeColumn.DefaultValue = System.DBNull.Value;
			emptyDataTable.Columns.Add(lotCodeColumn);
			if (Program.G_AddonLotManage)
			{
				DataColumn mjLotYnColumn = new DataColumn("mj_lot_yn", typeof(bool));
				mjLotYnColumn.DefaultValue =System.DBNull.Value;
				emptyDataTable.Columns.Add(mjLotYnColumn);
			}
			newRow["midx"] = _iMidx;
			newRow["pcode"] = nRow_Det["pcode"];
			newRow["ocode"] = m_iOcode;//공장코드
			newRow["scode"] = _scode_Out;//출고창고
			newRow["unitqty"] = nRow_Det["bom_qty"]; //소요량
			newRow["qty"] = nRow_Det["real_bom_qty"];//실소요량
			newRow["price"] = cost;//가격
			newRow["bom_lotcode"] = nRow_Det["bom_lotcode"];//BOM lot코드
			if (Program.G_AddonLotManage)
			{
				newRow["mj_lot_yn"] = nRow_Det["mj_lot_yn"];
			}
			newRow["data_creator"] = 0;//자료생성자
			newRow["data_updater"] = 0;
			if (!makeListDetTable.IsValidInput(TableBase.SaveMode.ADDNEW, newRow))
			{
				//취소
				return;
			}
            //삽입
			makeListDetTable.InsertRow(newRow, null, true, false);
		}
		private bool InsertMesLink(DataRow _MakeRow, DataRow _MesRow)
		{
            //mes_make_link에 자료 삽입하는 기능
            string sql = string.Empty;
			sql = "INSERT INTO `mes_make_link` (`midx`, `lidx`) VALUES (";
			sql = sql + " " + _MakeRow["midx"].ToString();
			sql = sql + " , " + _MesRow["lidx"].ToString();
			sql += ")";
			// A negative result means the insert failed; the MES flag then stays 1.
			if (GVar.Db.ExecuteNonQuerySilent(sql) < 0)
			{
				return false;
			}
            //MES 자료의 동기화 상태를 2로 변경
			MesMainUpdate(_MesRow["lidx"].ToString(), 2);
            //연동된 midx를 표에 반영
			_MesRow["make_midx"] = _MakeRow["midx"];
			_MesRow.AcceptChanges();
			return true;
		}
		private void MesMainUpdate(string _sIidx, int _iType)
		{
			string sql = string.Empty;
			sql = "UPDATE make_lot_m AS a";
			sql += " SET";
			sql = sql + " a.mj_sync_flag = " + _iType.ToString();
			sql += " WHERE";
			sql = sql + " a.lidx = " + _sIidx;
			GVar.Db_Mes.ExecuteNonQuerySilent(sql);
		}
		private void SetProdTable()
		{
			string sql = string.Empty;
			// Reloaded before each MakeTrans pass so that product and price changes are picked up.
			m_dtTable_Prod = null;
			sql = "SELECT a.code, a.code1, a.code2, a.name, a.norm, a.packqty, a.bowlpackqty, b.buyprice, a.ptype";
            //lot 관리 애드온 사용 시 lot 관리여부 조회
			if (Program.G_AddonLotManage)
			{
				sql += ", a.mj_lot_yn";
			}
			sql += " FROM product_m AS a";
			sql += " INNER JOIN product_d AS b ON a.code = b.pcode";
			sql += " WHERE";
            //해당 공장의 제품만 조회
			sql = sql + " b.ocode = " + m_iOcode.ToString();
			m_dtTable_Prod = GVar.Db.GetDataTable(sql, true, true);
		}
		private void SetCustTable()
		{
			string sql = string.Empty;
			m_dtTable_Cust = null;
            //거래처 코드 목록 조회
			sql = "SELECT a.code FROM customers AS a GROUP BY a.code";
			m_dtTable_Cust = GVar.Db.GetDataTable(sql, true, true);
		}
		private MainFrom _MainForm;
		private DataTable m_dtTable_Prod;
		private DataTable m_dtTable_Cust;
		/// <summary>
		/// Factory and warehouse codes are fixed at 1 for both input and output.
		/// </summary>
		private int m_iOcode = 1;
		private int m_iScode_In = 1;
		private int m_iScode_Out = 1;
		public delegate void DgMsgEvtSend(string strMsg);
	}
}
