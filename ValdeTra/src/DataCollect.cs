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
			int num = 60;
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
				// The loop rests num times two seconds, so the default 60 gives about two minutes
				// between passes.
				num = SetRepairTime();
				for (int i = 0; i < num; i++)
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
			int result = 60;
			int result2;
			try
			{
				string str = string.Empty;
				str = "SELECT optvalue FROM options AS a WHERE a.optname = 'MES자동수집시간'";
				DataTable dataTable = GVar.Db.GetDataTable(str, true, true);
				if (dataTable == null)
				{
					result2 = result;
				}
				else
				{
					if (dataTable.Rows.Count == 0)
					{
                        //'MES자동수집시간' 이 없을경우 기본값으로 등록
						dataTable = null;
						// Seeds the missing option so it can be edited later; this pass still uses
						// the default.
						GVar.Db.ExecuteNonQuerySilent("INSERT INTO options (optname, optvalue) VALUES('MES자동수집시간', '60')");
						result2 = result;
					}
					else
					{
                        //설정값을 가져온 경우임
						result = int.Parse(dataTable.Rows[0]["optvalue"].ToString());
						dataTable = null;
						result2 = result;
					}
				}
			}
			catch (Exception)
			{
                //위의 과정이 실패할경우 리턴값은 60으로 고정
				result2 = result;
			}
			return result2;
		}
		//Mes 자동수집기간 확인
		private void SetBfDate()
		{
			string str = string.Empty;
			// A negative offset looks back that many days; the default -1 gives a window from
			// yesterday to today.
			int days = -1;
			str = "SELECT optvalue FROM options AS a WHERE a.optname = 'MES자동수집기간'";
			// A stored value that does not parse keeps the default of -1.
			DataTable dataTable = GVar.Db.GetDataTable(str, true, true);
			if (dataTable != null)
			{
				if (dataTable.Rows.Count == 0)
				{
                    //'MES자동수집기간' 이 없을 경우 -1으로 저장함
					GVar.Db.ExecuteNonQuerySilent("INSERT INTO options (optname, optvalue) VALUES('MES자동수집기간', '-1')");
					dataTable = null;
				}
				else
				{
					if (!int.TryParse(dataTable.Rows[0]["optvalue"].ToString(), out days))
					{
						days = -1;
					}
					dataTable = null;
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
			string str = string.Empty;
			//조회
			str = "SELECT optvalue FROM options AS a WHERE a.optname = 'MES자동수집강제종료'";
			//검색 결과를 임시 테이블에 저장
			DataTable dataTable = GVar.Db.GetDataTable(str, true, true);
			if (dataTable == null)
			{
				// A failed lookup is treated as "keep running".
				return;
			}
			//테이블이 비어있을 경우 DB의 값을 '0'으로 셋팅
			if (dataTable.Rows.Count == 0)
			{
				GVar.Db.ExecuteNonQuerySilent("INSERT INTO options (optname, optvalue) VALUES('MES자동수집강제종료', '0')");
				dataTable = null;
				return;
			}
            //설정값이 '1'일 경우 종료
			if (dataTable.Rows[0]["optvalue"].ToString() == "1")
			{
				dataTable = null;
				GVar.logGlobal.WriteLineConsole("Contoso관리자 권한으로 강제 종료됩니다.");
				// MainStop ends the process, so the code after this point only runs when the flag
				// is not "1".
				MainStop();
			}
            //잠시 테이블을 초기화 후
			dataTable = null;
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
			string str = string.Empty;
			//'MES자동수집생산동기화여부' 검색
			str = "SELECT optvalue FROM options AS a WHERE a.optname = 'MES자동수집생산동기화여부'";
			//검색 결과를 임시 테이블에 보관
			DataTable dataTable = GVar.Db.GetDataTable(str, true, true);
			if (dataTable == null)
			{
				// A failed lookup counts as sync enabled, while a missing row counts as disabled.
				return true;
			}
			bool result;
			if (dataTable.Rows.Count == 0)
			{
				//조회결과가 비어있을 경우 MES자동수집생산동기화여부=0 즉 '생산동기화여부 = false'
				GVar.Db.ExecuteNonQuerySilent("INSERT INTO options (optname, optvalue) VALUES('MES자동수집생산동기화여부', '0')");
				result = false;
			}
			else
			{
				//조회 결과가 0일 경우 '생산동기화 여부 = false'
				if (dataTable.Rows[0]["optvalue"].ToString() == "0")
				{
					result = false;
				}
				//그 외의 경우 '생산동기화 여부 = true'
				else
				{
					result = true;
				}
			}
			dataTable = null;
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
			bool headerColumn = false;
			string str = string.Empty;
			string str2 = string.Empty;
			string text = Program.G_Today_Bf;
			string text2 = Program.G_Today;
			string text3 = "";
			DataTable dataTable = null;
			//MES에 저장된 작업지시정보를 검색
			str2 = " WHERE 1 = 1";
			// dealdate is compared as yyyyMMdd text, so the dashes are stripped from both bounds.
			str2 = str2 + " AND a.dealdate BETWEEN '" + text.Replace("-", "") + "' AND '" + text2.Replace("-", "") + "'";
			str = "SELECT";
			str += " a.lidx,";
			str += " b.ldidx,";
			str += " a.seq, a.dealdate, a.mft_name,";
			str += " a.ccode, a.ccode_name,";// 거래처 코드, 거래처명
			str += " a.ord_no, a.line_name, a.dlvdate,";//주문번호, 라인명, 납기일자
			str += " a.remarks,";
			str += " b.lot_code, b.pcode, b.pname, b.bomtype_seq,";
			str += " b.make_dt_s, b.make_dt_e, b.real_make_qty, a.mj_sync_flag";
			str += " FROM make_lot_m AS a";
			str += " INNER JOIN make_lot_d AS b ON a.lidx = b.lidx";
			str += str2;
			// Only lots still at flag 1 are picked up; InsertMesLink sets the flag to 2 after a
			// successful copy.
			str += " AND a.mj_sync_flag = 1";
			str += " ORDER BY a.lidx, b.ldidx";
            //검색 결과를 임시 테이블에 보관
			dataTable = GVar.Db_Mes.GetDataTable(str, true, true);
			
            //조회에 성공한 경우
			if (dataTable != null)
			{
                //임시 테이블에 'make_midx'라는 열을 새로 추가함
				DataColumn dataColumn = new DataColumn("make_midx", typeof(string));
				// Stays DBNull unless mes_make_link already maps the lot; MakeTrans uses an empty
				// value to mean "not yet transferred".
				dataColumn.DefaultValue =System.DBNull.Value;
				dataTable.Columns.Add(dataColumn);
                
				if (dataTable.Rows.Count > 0)
				{
					text3 = "";
                    //임시 테이블의 행 수만큼 반복해서
					for (int i = 0; i < dataTable.Rows.Count; i++)
					{
						DataRow dataRow = dataTable.Rows[i];
                        //lidx를 ','로 구분하여 이어붙임
						text3 = string.Concat(text3, dataRow["lidx"].ToString(),",");
					}
                    //이미 연동된 생산자료(midx) 조회
					if (text3 != string.Empty)
					{
						text3 = text3.TrimEnd(new char[] { ',' });//맨 뒤의 ','를 제거
						DataTable dataTable2 = null;
						str = "SELECT a.midx, a.lidx";
						str += " FROM mes_make_link AS a";
						str += " WHERE";
						str = str + " a.lidx IN (" + text3 + ")";
						// The link table guards against a second copy of a lot whose flag did not
						// change in MES.
						dataTable2 = GVar.Db.GetDataTable(str, true, true);
                        //연동 결과가 있다면 실행
						if (dataTable2 != null && dataTable2.Rows.Count > 0)
						{
							foreach(DataRow row in dataTable.Rows)
							{
                                //해당 lidx의 연동 정보를 찾음
                                DataRow[] dataRow2 = dataTable2.Select(string.Format("lidx={0}",row["lidx"].ToString()));
								if (dataRow2.Count() > 0)
								{
                                    //임시 테이블에 midx값을 넣음
									row["make_midx"] = dataRow2[0]["midx"];
								}
							}
						}
					}
                    //변경사항 확정
					dataTable.AcceptChanges();
				}
			}
			//조회 결과가 있고 생산동기화가 활성화되어있다면
			if (dataTable != null && dataTable.Rows.Count > 0 && MakeSyncClose())
			{
                //생산 동기화를 실시함
				MsgRun("MES 생산동기화 실시..");
				MakeTrans(dataTable, headerColumn);
			}
		}
		//생산동기화 연동기능
		private void MakeTrans(DataTable _dtTable, bool _bNineAfterYn = false)
		{
			int nCol;
			//초기화
			double num = 0.0;
			SetProdTable();
			SetCustTable();
			if (m_dtTable_Prod == null || m_dtTable_Cust == null)
			{
				return;
			}
            //임시 테이블에서의 행수 만큼 반복
			for (nCol = 0; nCol < _dtTable.Rows.Count; nCol++)
			{
				DataRow dataRow = _dtTable.Rows[nCol];
                //lot별 생산량이 0이 아니고 연동된 midx가 없는 경우 생산등록, 성공 시 건수 증가
				if (GMod.ConvertToDouble(dataRow["real_make_qty"].ToString()) != 0.0 && dataRow["make_midx"].ToString() == "" && Trans_Main_Make(dataRow, _bNineAfterYn))
				{
					num += 1.0;
				}
			}
			if (num > 0.0)
			{
				MsgRun(num.ToString() + "건 생산넘김 성공");
			}
		}
		private bool Trans_Main_Make(DataRow _nRow, bool _bNineAfterYn = false)
		{
			DataRow dataRow = null;
			string str = string.Empty;
			string str2 = string.Empty;
			string str3 = string.Empty;
			int num = 0;
			int num2 = 0;
			double num3 = 0.0;
			double num4 = 0.0;
			double num5 = 0.0;
			double num6 = 0.0;
			double qty_all = 0.0;
			DateTime today;
			if (!_bNineAfterYn)
			{
                //기본 오늘 날짜로 today 초기화
				today = Convert.ToDateTime(Program.G_Today);
			}
			else
			{
				today = Convert.ToDateTime(Program.G_Today).AddDays(1.0);
			}
			// dealdate from MES replaces the date computed above, so _bNineAfterYn has no effect
			// on the stored date.
			today = Convert.ToDateTime(_nRow["dealdate"].ToString());//dealdate에 저장된 날짜 받아옴
			str = _nRow["pcode"].ToString();//제품코드를 가져옴
			if (str == "")
			{
				return false;
			}
            //제품 테이블에서 제품 조회
			DataRow[] array = m_dtTable_Prod.Select(string.Format("code = {0}", str));
			// The product must match exactly one row for this factory (m_iOcode); otherwise the
			// lot is skipped.
			if (array.Length != 1)
			{
				return false;
			}
			dataRow = array[0];
            //거래처코드 확인
			str2 = _nRow["ccode"].ToString();
			// An empty customer code is allowed and is stored as 0; a code that is not found
			// rejects the lot.
			if (str2 != "" && m_dtTable_Cust.Select(string.Format("code = {0}", str2)).Length != 1)
			{
				return false;
			}
            //MES생산자료 전산연동
			num = GMod.ConvertToInt(dataRow["packqty"].ToString());
			num2 = GMod.ConvertToInt(dataRow["bowlpackqty"].ToString());
            //real_make_qty 해당 lot의 생산량을 double로 가져옴
			num3 = GMod.ConvertToDouble(_nRow["real_make_qty"].ToString());
            //생산량을 박스/볼/낱개 수량으로 환산
			GMod.CalculateQtyToBox(num3, num, num2, out num4, out num5, out num6);
			ProductTable.GetMakePrice(GVar.Db, (int)_nRow["pcode"], m_iOcode);
			MakeListMstTable makeListMstTable = new MakeListMstTable(GVar.Db, BomMode.JEONG);
			DataTable emptyDataTable = makeListMstTable.GetEmptyDataTable();
			DataRow newRow = makeListMstTable.GetNewRow(emptyDataTable);
            //dealdate에 작업일자
			newRow["dealdate"] = today.ToString("yyyy-MM-dd");
			newRow["ocode"] = m_iOcode;
			newRow["scode"] = m_iScode_In;//생산입고창고
			if (str2 == "")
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
			newRow["qty_box"] = num4;
			newRow["qty_bowl"] = num5;
			newRow["qty_ea"] = num6;
			newRow["qty"] = num3;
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
			str3 = "SELECT IFNULL(SUM(a.qty * a.price),0) AS tot_price FROM makelist_d AS a WHERE a.midx = " + int.Parse(newRow["midx"].ToString()).ToString();
			qty_all = double.Parse(GVar.Db.ExecuteScalar(str3, true));
			str3 = "UPDATE makelist_m SET";
            //생산단가 = 합계금액 / (생산량 - 불량수량)
			str3 = str3 + " price = (" + qty_all.ToString() + " / (qty - badqty))";
			str3 += " WHERE";
            //midx에 저장
			str3 = str3 + " midx = " + int.Parse(newRow["midx"].ToString()).ToString();
			GVar.Db.ExecuteNonQuerySilent(str3);
			// The link and the flag change happen last, so a lot whose header insert failed stays
			// eligible for the next pass.
			InsertMesLink(newRow, _nRow);//mes_make_link에 midx, lidx 삽입
			return true;
		}
		private void InsertMakeDetail(int _iMidx, DataRow _nRow, int _scode_Out)
		{
			StringBuilder stringBuilder = new StringBuilder();
			DataTable dataTable = null;
            //MES의 BOM 투입내역 조회
			stringBuilder.Clear();
			stringBuilder.Append("SELECT");
			stringBuilder.Append(" a.bidx, a.ldidx, a.bom_ccode, a.bom_qty, a.real_bom_qty, a.bom_lotcode");
			stringBuilder.Append(" FROM make_bom_d AS a");
			stringBuilder.AppendFormat(" WHERE a.ldidx = {0}", GMod.ConvertToInt(_nRow["ldidx"].ToString()));
			stringBuilder.Append(" ORDER BY a.bidx");
			string cmdText = stringBuilder.ToString();
            //에러 발생시 빠져나옴
			dataTable = GVar.Db_Mes.GetDataTable(cmdText, true, true);
			if (dataTable == null)
			{
				return;
			}
			if (dataTable != null)
			{
                //임시 테이블에 pcode, pcode1, pname, pnorm, buyprice, ptype를 붙임
				DataColumn dataColumn = new DataColumn("pcode", typeof(string));
				dataColumn.DefaultValue = System.DBNull.Value;
				dataTable.Columns.Add(dataColumn);
				DataColumn dataColumn2 = new DataColumn("pcode1", typeof(string));
				dataColumn2.DefaultValue = System.DBNull.Value;
				dataTable.Columns.Add(dataColumn2);
				DataColumn dataColumn3 = new DataColumn("pname", typeof(string));
				dataColumn3.DefaultValue = System.DBNull.Value;
				dataTable.Columns.Add(dataColumn3);
				DataColumn dataColumn4 = new DataColumn("pnorm", typeof(string));
				dataColumn4.DefaultValue = System.DBNull.Value;
				dataTable.Columns.Add(dataColumn4);
				DataColumn dataColumn5 = new DataColumn("buyprice", typeof(double));
				dataColumn5.DefaultValue = 0;
				dataTable.Columns.Add(dataColumn5);
				DataColumn dataColumn6 = new DataColumn("ptype", typeof(string));
				dataColumn6.DefaultValue = DBNull.Value;
				dataTable.Columns.Add(dataColumn6);
				if (Program.G_AddonLotManage)
				{
					DataColumn dataColumn7 = new DataColumn("mj_lot_yn", typeof(bool));
					dataColumn7.DefaultValue = 0;
					dataTable.Columns.Add(dataColumn7);
				}
			}
            //데이터 테이블에 행이 있다면 실행
			if (dataTable.Rows.Count > 0)
			{
                //BOM 원료코드로 제품 정보를 채움
					foreach (DataRow dataRow in dataTable.Rows)
					{
						DataRow[] array = m_dtTable_Prod.Select(string.Format("code = {0}", dataRow["bom_ccode"]));
                        //제품 정보가 있는 코드만 처리
						if (array.Length == 1)
						{
							dataRow["pcode"] = array[0]["code"];
							dataRow["pcode1"] = array[0]["code1"];
							dataRow["pname"] = array[0]["name"];
							dataRow["pnorm"] = array[0]["norm"];
							dataRow["buyprice"] = array[0]["buyprice"];
							dataRow["ptype"] = array[0]["ptype"];
							if (Program.G_AddonLotManage)
							{
								dataRow["mj_lot_yn"] = array[0]["mj_lot_yn"];
							}
							dataRow.AcceptChanges();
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
			if (dataTable.Rows.Count > 0)
			{
				for (int i = 0; i < dataTable.Rows.Count; i++)
				{
					DataRow dataRow2 = dataTable.Rows[i];
					// pcode is empty only for rows that were never matched to a product.
					if (dataRow2["pcode"].ToString() != "")
					{
						InsertMakeDetail_Det(_iMidx, dataRow2, _scode_Out);//생산 상세 행 등록
					}
				}
			}
		}
		private void InsertMakeDetail_Det(int _iMidx, DataRow nRow_Det, int _scode_Out)
		{
			double num = 0.0;
			// Cost from the BOM comes first; a cost of zero falls back to the product's buy price.
			num = BomListTable.GetCost(nRow_Det["pcode"].ToString(), int.Parse(nRow_Det["ptype"].ToString()), 1, 0);
            //원가가 0이면 구매단가 사용
			if (num == 0.0)
			{
				num = (double)nRow_Det["buyprice"];
			}
			MakeListDetTable makeListDetTable = new MakeListDetTable(GVar.Db, BomMode.JEONG);
			DataTable emptyDataTable = makeListDetTable.GetEmptyDataTable();
			DataRow newRow = makeListDetTable.GetNewRow(emptyDataTable);
            //임시테이블에 열을 추가(string형 bom_lotcode, bool형 mj_lot_yn)
			DataColumn dataColumn = new DataColumn("bom_lotcode", typeof(string));
			dataColumn.DefaultValue = System.DBNull.Value;
			emptyDataTable.Columns.Add(dataColumn);
			if (Program.G_AddonLotManage)
			{
				DataColumn dataColumn2 = new DataColumn("mj_lot_yn", typeof(bool));
				dataColumn2.DefaultValue =System.DBNull.Value;
				emptyDataTable.Columns.Add(dataColumn2);
			}
			newRow["midx"] = _iMidx;
			newRow["pcode"] = nRow_Det["pcode"];
			newRow["ocode"] = m_iOcode;//공장코드
			newRow["scode"] = _scode_Out;//출고창고
			newRow["unitqty"] = nRow_Det["bom_qty"]; //소요량
			newRow["qty"] = nRow_Det["real_bom_qty"];//실소요량
			newRow["price"] = num;//가격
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
            string str = string.Empty;
			str = "INSERT INTO `mes_make_link` (`midx`, `lidx`) VALUES (";
			str = str + " " + _MakeRow["midx"].ToString();
			str = str + " , " + _MesRow["lidx"].ToString();
			str += ")";
			// A negative result means the insert failed; the MES flag then stays 1.
			if (GVar.Db.ExecuteNonQuerySilent(str) < 0)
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
			string str = string.Empty;
			str = "UPDATE make_lot_m AS a";
			str += " SET";
			str = str + " a.mj_sync_flag = " + _iType.ToString();
			str += " WHERE";
			str = str + " a.lidx = " + _sIidx;
			GVar.Db_Mes.ExecuteNonQuerySilent(str);
		}
		private void SetProdTable()
		{
			string str = string.Empty;
			// Reloaded before each MakeTrans pass so that product and price changes are picked up.
			m_dtTable_Prod = null;
			str = "SELECT a.code, a.code1, a.code2, a.name, a.norm, a.packqty, a.bowlpackqty, b.buyprice, a.ptype";
            //lot 관리 애드온 사용 시 lot 관리여부 조회
			if (Program.G_AddonLotManage)
			{
				str += ", a.mj_lot_yn";
			}
			str += " FROM product_m AS a";
			str += " INNER JOIN product_d AS b ON a.code = b.pcode";
			str += " WHERE";
            //해당 공장의 제품만 조회
			str = str + " b.ocode = " + m_iOcode.ToString();
			m_dtTable_Prod = GVar.Db.GetDataTable(str, true, true);
		}
		private void SetCustTable()
		{
			string str = string.Empty;
			m_dtTable_Cust = null;
            //거래처 코드 목록 조회
			str = "SELECT a.code FROM customers AS a GROUP BY a.code";
			m_dtTable_Cust = GVar.Db.GetDataTable(str, true, true);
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
