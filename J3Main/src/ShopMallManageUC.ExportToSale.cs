/*
 * Turns the shop-mall orders selected in dataGrid_Ord into sale slips in one batch.
 * ExportToSaleValid only counts the selected rows that qualify. ExportToSaleBatch_Mast takes a
 * date and storehouse from a dialog and locks each selected order through the shopexport_state
 * column of sale_ord_d (0 free, 1 in progress, 2 line delivered). It then calls
 * ExportToSaleBatch_Det for each qualifying row and records receipts and export marks afterwards.
 * ExportToSaleBatch_Det first fills the shared fields m_dtTableOrdMst, m_dtRowOrdMst and
 * m_dtTableOrdDet through GetOrderToSaleTable. ExportToSaleMaster and ExportToSaleDetail read
 * those fields, so they must run after it for the same order.
 */
#region

using DevExpress.Data;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using DevExpress.Xpf.LayoutControl;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Printing;
using System.Runtime.Caching;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;
using ListSortDirection = System.ComponentModel.ListSortDirection;
using System.IO.Ports;
using MjLib.DB;
using MjLib.Email;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Printing;
#endregion

namespace J3Main
{
	// <summary>
	// Interaction logic for ShopMallManageUC.xaml
	// </summary>
	public partial class ShopMallManageUC : MdiChildCommon
	{
		#region 수납확인 매출내보내기
		/// <summary>
		/// 수납확인 매출내보내기  유효성
		/// </summary>
		/// <returns>유효여부 </returns>
		private bool ExportToSaleValid()
		{
			// Counts the selected rows that the batch would export; only whether the count is zero
			// is used.
			int iCount = 0;

			foreach ( DataRowView rowView in dataGrid_Ord.SelectedItems )
			{
				// m_bNoPayExportYn adds the unpaid state "미입금" to the accepted states; without it
				// only deposited, preparing, shipping and delivered orders count.
				if ( m_bNoPayExportYn )
				{
					// A row qualifies only when its state is in the list and its salestate equals
					// the resource string Str00491.
					if ( (rowView["state"].ToString() == "미입금" || rowView["state"].ToString() == "입금" || rowView["state"].ToString() == "배송준비중" || rowView["state"].ToString() == "배송중" || rowView["state"].ToString() == "배송완료") && rowView["salestate"].ToString() == Properties.Resources.Str00491 )
					{
						// With AddonShopOrderManageYn, a row counts only when its ocode equals the
						// login user's office; Int32.Parse throws if ocode is not integer text.
						if ( GVar.ConfigDB.AddonShopOrderManageYn )
						{
							if ( GVar.LoginUser.OfficeCode == Int32.Parse( rowView["ocode"].ToString() ) )
							{
								iCount++;
							}
						}
						else
						{
							iCount++;
						}
					}
				}
				else
				{
					// Same test as above, but without the unpaid state, and with the salestate
					// check nested separately.
					if ( rowView["state"].ToString() == "입금" || rowView["state"].ToString() == "배송준비중" || rowView["state"].ToString() == "배송중" || rowView["state"].ToString() == "배송완료" )
					{
						if ( rowView["salestate"].ToString() == Properties.Resources.Str00491 )
						{
							if ( GVar.ConfigDB.AddonShopOrderManageYn )
							{
								if ( GVar.LoginUser.OfficeCode == Int32.Parse( rowView["ocode"].ToString() ) )
								{
									iCount++;
								}
							}
							else
							{
								iCount++;
							}
						}
					}
				}

			}

			// The message is one of four texts, chosen by the same two flags that shaped the
			// filter, so it names the exclusions that were applied; false means nothing selected
			// qualifies.
			if ( iCount == 0 )
			{
				if ( GVar.ConfigDB.AddonShopOrderManageYn )
				{
					if ( m_bNoPayExportYn )
					{
						System.Windows.MessageBox.Show( "선택한 주문자료 중 미납자료가 없거나\n타 사업장의 자료이거나\n취소 상태건은 제외됩니다.", Properties.Resources.Str01055 );
					}
					else
					{
						System.Windows.MessageBox.Show( "선택한 주문자료 중 미납자료가 없거나\n타 사업장의 자료이거나\n미입금,취소 상태건은 제외됩니다.", Properties.Resources.Str01055 );
					}
				}
				else
				{
					if ( m_bNoPayExportYn )
					{
						System.Windows.MessageBox.Show( "선택한 주문자료 중 미납자료가 없거나\n취소 상태건은 제외됩니다.", Properties.Resources.Str01055 );
					}
					else
					{
						System.Windows.MessageBox.Show( "선택한 주문자료 중 미납자료가 없거나\n미입금,취소 상태건은 제외됩니다.", Properties.Resources.Str01055 );
					}
				}
				
				return false;
			}
			return true;
		}

		/// <summary>
		/// 재고 출고내역을 확인하여 선품정보라면 체크
		/// </summary>
		/// <param name="_midx"></param>
		/// <returns></returns>
		private bool CheckShopexport( int _midx = 0 )
		{
		    // Any detail line with a non-zero shopexport_state, whether 1 (in progress) or 2
		    // (delivered), makes the order count as busy and gives false; ExecuteScalar's result
		    // is compared as the text "0".
		    if ( GVar.Db.ExecuteScalar( string.Format( @"SELECT count(*) FROM sale_ord_d AS m WHERE m.midx = {0} AND shopexport_state != 0", _midx ) ) != "0" ) return false;
		    return true;
		}

		/// <summary>
		/// 출고상태 변경
		/// </summary>
		/// <param name="_midx"></param>
		/// <param name="_value"></param>
		/// <param name="_seq"></param>
		private void UpdateShopexport( int _midx, int _value, int _seq = -1 )
		{
			string strSql = string.Empty;

			// Value 2 is written only for a line with nothing left to deliver. For example, qty 10
			// with delivery_qty 10 gives "0" and the update runs; delivery_qty 7 gives "3" and the
			// method returns with the state unchanged.
			if ( _value == 2 )
			{
				strSql += string.Format( @"SELECT qty - delivery_qty AS cur_qty FROM sale_ord_d WHERE midx = {0}", _midx );

				strSql += string.Format( @" AND seq = {0}", _seq );

                if ( GVar.Db.ExecuteScalar( strSql ) != "0" ) return;
			}

			strSql = string.Empty;

			// Without a seq, every line of the order gets the new state.
			strSql += string.Format( @"UPDATE sale_ord_d SET shopexport_state = {0} WHERE midx = {1}", _value, _midx );

			if ( _seq != -1 ) strSql += string.Format( @" AND seq = {0}", _seq );

			GVar.Db.ExecuteNonQuerySilent( strSql );
		}

		private void ExportToSaleBatch_Mast()  // 완납처리(매출자료로 주문품목 출고)
		{
			int iOcode = -1;
			LoadDataReceipt();
			ShopMallOrderToSaleDialog raDialog = new ShopMallOrderToSaleDialog( false, true, true );
			raDialog.Owner = this.Owner;
			// If the office combo holds -1, the login user's office code is passed to the dialog
			// instead.
			iOcode = Int32.Parse( this.cmbOffice.SelectedValue.ToString() );
			if ( iOcode == -1 )
				iOcode = GVar.LoginUser.OfficeCode;
			raDialog.m_iOcode = iOcode;
			// Cancelling the dialog ends the batch before any row is checked or written.
			if ( raDialog.ShowDialog() != true )
				return;

			// The dialog's date, date type and storehouse are used for every order in the batch.
			DateTime destDate = raDialog.ResultDate;
			int iDateType = raDialog.ResultDateType;
			int iStocode = raDialog.ResultStorehouseCode;
			int iSaleKey = -1;

			// 선택된 행 중 다른 PC에서 진행중인 내역이 있으면 중복금지
			foreach ( DataRowView rowView in dataGrid_Ord.SelectedItems )
			{
				// Rows whose salestate differs from Str00491 are not lock-checked here.
				if ( rowView["salestate"].ToString() != Properties.Resources.Str00491 ) continue;

				// A single busy order stops the whole batch before anything is marked or written.
				if ( !CheckShopexport( GMod.ConvertToInt( rowView["midx"].ToString() ) ) )
				{
					MessageBox.Show( "다른 PC에서 진행중인 내역이 포함되어 있습니다.", Properties.Resources.Str01055 );
					Focus();
					return;
				}
			}
			
			// 선택된 행을 서버에서 받은 마스터 테이블에서 판매정보 입력처리
			if ( dataGrid_Ord.SelectedItems.Count > 0 )
			{
				// The selection count is the progress maximum; skipped rows still advance it.
				double dCount = double.Parse( dataGrid_Ord.SelectedItems.Count.ToString() );
				ProgressDialog progress = new ProgressDialog();
				progress.Show( this.Owner, "일괄완납처리중...", dCount );

				DataTable dtTableNew = new DataTable();
				// Clone copies only the schema; the selected rows are then copied in, so the loop
				// works on a snapshot rather than the live grid selection.
				dtTableNew = m_dtTable_Ord.Clone();
				foreach ( DataRowView rowView in dataGrid_Ord.SelectedItems )
				{
					DataRow row = rowView.Row;
					dtTableNew.Rows.Add( row.ItemArray );
					// Each selected order is marked with state 1 before any filtering. This makes
					// CheckShopexport on other PCs reject each order until the loop below has
					// handled it, including rows that are skipped there.
					UpdateShopexport( GMod.ConvertToInt( row["midx"].ToString() ), 1 );
				}

				// When the config key "쇼핑몰_매출처리순서" is "0", orders run in descending od_id order;
				// any other value keeps the selection order.
				if ( GVar.ConfigDB.GetValue( "쇼핑몰_매출처리순서", "0" ) == "0" )  // 쇼핑몰_매출처리순서, 주문번호순
				{
					dtTableNew.DefaultView.Sort = "od_id DESC";
				}

				// ToTable(true) applies the sort and also drops rows that are identical in every
				// column, so an order copied twice is exported once.
				dtTableNew = dtTableNew.DefaultView.ToTable( true );

				foreach ( DataRow row in dtTableNew.Rows )
				{
					progress.Increase();
					// The branches below repeat the filters of ExportToSaleValid, so only rows
					// that method would count are exported.
					if ( m_bNoPayExportYn )
					{
						if ( (row["state"].ToString() == "미입금" || row["state"].ToString() == "입금" || row["state"].ToString() == "배송준비중" || row["state"].ToString() == "배송중" || row["state"].ToString() == "배송완료") && row["salestate"].ToString() == Properties.Resources.Str00491 )
						{
							if ( GVar.ConfigDB.AddonShopOrderManageYn )
							{
								if ( GVar.LoginUser.OfficeCode == Int32.Parse( row["ocode"].ToString() ) )
								{
									// ExportToSaleBatch_Det sets the key as soon as the sale
									// master is inserted, so it can be set even when that call
									// returns false.
									iSaleKey = -1;
									if ( ExportToSaleBatch_Det( row["midx"].ToString(), destDate, iDateType, iStocode, Convert.ToInt32( row[ "vattype" ] ), Int32.Parse(row[ "charge_code" ].ToString()), out iSaleKey ) )
									{
										// A receipt is saved only when deposit is "True" and
										// deposit_price plus use_point is non-zero. For example,
										// deposit 0 and points 1500 give 1500, and the receipt is
										// saved. With AddonShopOrderManageYn, it also needs
										// prepayment "0".
										if ( row["deposit"].ToString() == "True" && GMod.ConvertToDouble( row["deposit_price"].ToString() ) + GMod.ConvertToDouble( row["use_point"].ToString() ) != 0d )
										{
											if ( GVar.ConfigDB.AddonShopOrderManageYn )
											{
												if ( row["prepayment"].ToString() == "0" )
												{
													SaveRecv( iSaleKey, row, destDate, 0 );
												}
											}
											else
											{
												SaveRecv( iSaleKey, row, destDate, 0 );
											}
										}
										// The delivery update runs only after a successful export,
										// and only in the unpaid-allowed mode; the paid-only
										// branches below never call it.
										if ( m_bDeliveryUpdateYn )
										{
											UpdateShopDelivery( GMod.ConvertToInt( row[ "midx" ].ToString() ) );
										}
									}

									// UpdateExportCheck runs whenever a sale master key exists,
									// including when the detail export returned false after the
									// master was created.
									if ( iSaleKey != -1 )
									{
										UpdateExportCheck( row, iSaleKey.ToString() );
									}
								}
							}
							else
							{
								// Without AddonShopOrderManageYn, the office of the order is not
								// checked.
								iSaleKey = -1;
								if ( ExportToSaleBatch_Det( row["midx"].ToString(), destDate, iDateType, iStocode, Convert.ToInt32( row["vattype"] ), Int32.Parse( row["charge_code"].ToString() ), out iSaleKey ) )
								{
									if ( row["deposit"].ToString() == "True" && GMod.ConvertToDouble( row["deposit_price"].ToString() ) + GMod.ConvertToDouble( row["use_point"].ToString() ) != 0d )
									{
										if ( GVar.ConfigDB.AddonShopOrderManageYn )
										{
											if ( row["prepayment"].ToString() == "0" )
											{
												SaveRecv( iSaleKey, row, destDate, 0 );
											}
										}
										else
										{
											SaveRecv( iSaleKey, row, destDate, 0 );
										}
									}
									else if ( GVar.ConfigDB.GetValue( "쇼핑몰_미입금주문완납처리", "0" ) == "1"
										&& GVar.ConfigDB.GetValue( "쇼핑몰_완납시포인트내역선입금처리", "0" ) == "1"
										&& row["deposit"].ToString() == "False"
										&& GMod.ConvertToDouble( row["deposit_price"].ToString() ) == 0d
										&& GMod.ConvertToDouble( row["use_point"].ToString() ) != 0d )
									{
										if ( GVar.ConfigDB.AddonShopOrderManageYn )
										{
											if ( row["prepayment"].ToString() == "0" )
											{
												SaveRecv( iSaleKey, row, destDate, 0 );
											}
										}
										else
										{
											SaveRecv( iSaleKey, row, destDate, 0 );
										}
									}
									if ( m_bDeliveryUpdateYn )
									{
										UpdateShopDelivery( GMod.ConvertToInt( row[ "midx" ].ToString() ) );
									}
								}

								if ( iSaleKey != -1 )
								{
									UpdateExportCheck( row, iSaleKey.ToString() );
								}
							}
						}
					}
					else
					{
						// Paid-only mode: unpaid orders are never exported, and no delivery update
						// is made.
						if ( row["state"].ToString() == "입금" || row["state"].ToString() == "배송준비중" || row["state"].ToString() == "배송중" || row["state"].ToString() == "배송완료" )
						{
							if ( row["salestate"].ToString() == Properties.Resources.Str00491 )
							{
								if ( GVar.ConfigDB.AddonShopOrderManageYn )
								{
									if ( GVar.LoginUser.OfficeCode == Int32.Parse( row["ocode"].ToString() ) )
									{
										iSaleKey = -1;
										if ( ExportToSaleBatch_Det( row["midx"].ToString(), destDate, iDateType, iStocode, Convert.ToInt32( row["vattype"] ), Int32.Parse( row["charge_code"].ToString() ), out iSaleKey ) )
										{
											if ( row["deposit"].ToString() == "True" && GMod.ConvertToDouble( row["deposit_price"].ToString() ) + GMod.ConvertToDouble( row["use_point"].ToString() ) != 0d )
											{
												if ( GVar.ConfigDB.AddonShopOrderManageYn )
												{
													if ( row["prepayment"].ToString() == "0" )
													{
														SaveRecv( iSaleKey, row, destDate, 0 );
													}
												}
												else
												{
													SaveRecv( iSaleKey, row, destDate, 0 );
												}
											}
										}

										if ( iSaleKey != -1 )
										{
											UpdateExportCheck( row, iSaleKey.ToString() );
										}
									}
								}
								else
								{
									iSaleKey = -1;
									if ( ExportToSaleBatch_Det( row["midx"].ToString(), destDate, iDateType, iStocode, Convert.ToInt32( row["vattype"] ), Int32.Parse( row["charge_code"].ToString() ), out iSaleKey ) )
									{
										if ( row["deposit"].ToString() == "True" && GMod.ConvertToDouble( row["deposit_price"].ToString() ) + GMod.ConvertToDouble( row["use_point"].ToString() ) != 0d )
										{
											if ( GVar.ConfigDB.AddonShopOrderManageYn )
											{
												if ( row["prepayment"].ToString() == "0" )
												{
													SaveRecv( iSaleKey, row, destDate, 0 );
												}
											}
											else
											{
												SaveRecv( iSaleKey, row, destDate, 0 );
											}
										}
									}

									if ( iSaleKey != -1 )
									{
										UpdateExportCheck( row, iSaleKey.ToString() );
									}
								}
							}
						}
					}

					// For the listed database users, any row with an empty deli_company is
					// updated, whether or not it was exported.
					if ( GVar.Db.DbUser == "shopuser_e" || GVar.Db.DbUser == "shopuser_f" )
					{
						if ( row[ "deli_company" ].ToString() == "" )
						{
							UpdateRowdeli_Company( row );
						}
					}

					// The order is released for other PCs once this row is done, whether it was
					// exported, skipped or failed; lines booked as delivered keep state 2.
					GVar.Db.ExecuteNonQuery( "UPDATE sale_ord_d SET shopexport_state = 0 WHERE midx = @midx AND shopexport_state = 1",
						new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter( "@midx", GMod.ConvertToInt( row["midx"].ToString() ) ) } );
				}
				
				// The progress dialog is closed once every row has been handled.
				progress.Close();
			}

			// The completion message is shown even when no rows were selected.
			MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str04060, this );
		}

		/// <summary>
		/// 매출자료 디테일 처리
		/// </summary>
		/// <param name="_sMidx">전표키</param>
		/// <param name="_destDate">전표 입력일</param>
		/// <param name="_IDateType">날짜유형(주문일,전표일)</param>
		/// <param name="_iVatType">부가세율</param>
		/// <param name="_iSaleKey">매출자료키</param>
		/// <returns></returns>
		private bool ExportToSaleBatch_Det( string _sMidx, DateTime _destDate, Int32 _IDateType, Int32 _sCode, Int32 _iVatType, Int32 _iCharge_code, out int _iSaleKey )
		{
			// The key stays -1 until a sale master is inserted.
			_iSaleKey = -1;
			// 받은 내역의 정보를 마스타 테이블에 쿼리로 검색
			if ( !GetOrderToSaleTable( _sMidx ) )
			{
				// False when the order is missing, already carries a shopexport_code, or has no
				// detail lines; nothing has been written yet.
				return false;
			}

			DateTime dateTimeDest;
			int iSaleMidx = -1;

			// 선택한 입력일 유형에 따라 주문일을 정하거나 지정한 일자를 정하여 전표처리
			if ( _IDateType == 0 ) // 입력일
			{
				// Date type 0 uses the date picked in the dialog; any other value uses the order's
				// orddate, and that cast needs a non-null DateTime.
				dateTimeDest = _destDate;
			}
			else
			{
				dateTimeDest = (DateTime)m_dtRowOrdMst[ "orddate" ];  // 주문일
			}

			// Stays 0 without the Zalletra addon; otherwise it is 0, 1 or 2 from
			// GetZalletraDeilStand.
			int iZalletraDeilStand = 0;
			if ( GVar.ConfigDB.AddonZalletra563Yn )
			{
				iZalletraDeilStand = GetZalletraDeilStand( Int32.Parse( _sMidx ) );
			}

			// 서버에서 받은 마스터 테이블 전표를 로컬 마스터에 생성후 반환키 조회
			DataRow _dtRowMst = null;

			SaleMstTable _dbMst = new SaleMstTable( GVar.Db, BizMode.SALE );
			DataTable dt = GVar.Db.GetEmptyDataTable( _dbMst.TableName );

            // The bcnccode column is added before GetNewRow so the row created from this table can
            // hold the value copied below.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                DataColumn col = new DataColumn("bcnccode", typeof(string));
				col.DefaultValue = "";
                dt.Columns.Add(col);
            }

			_dtRowMst = _dbMst.GetNewRow( dt );

			if ( GVar.ConfigDB.AddonRenlevik )
			{
				_dtRowMst[ "bcnccode" ] = m_dtRowOrdMst[ "bcnccode" ];
			}

			// ExportToSaleMaster reads m_dtRowOrdMst, which GetOrderToSaleTable filled above.
			iSaleMidx = ExportToSaleMaster( _dbMst, _dtRowMst, dateTimeDest, iZalletraDeilStand );
			_iSaleKey = iSaleMidx;
			// The key is stored before the failure check, so a -1 here means validation or insert
			// of the master failed.
			if ( iSaleMidx == -1 ) return false;

			// select되어진 모든 출고 디테일을 서버 테이블에서 받아오기
			SaleOrderDetTable dbOrderDetBatch = new SaleOrderDetTable( GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC );

			// remainder_qty is qty minus out_tot_qty, computed in SQL, so only lines with stock
			// still to ship pass.
			string rowFilter = "remainder_qty > 0";  // 미출고잔량
			string sortExpr = "seq";
			DataRow[] rowsArray = m_dtTableOrdDet.Select( rowFilter, sortExpr );
			// If no line has anything left to ship, the new master is deleted; _iSaleKey still
			// holds its number.
			if ( rowsArray.Length == 0 )
			{
				_dbMst.DeleteEmptyMaster( _iSaleKey );
				return false;
			}

			// 서버에서 받은 디테일에 있는 상품정보 처리
			SaleDetTable _dbDt = null;  // keep 디테일 검사
			DataTable dtTemp = null;  // 출고수량을 처리한 임시 디테일
			// 아이템 테이블 생성
			_dbDt = new SaleDetTable( GVar.Db, BizMode.SALE );
			// Every new sale detail row is created against this empty table, which has the sale
			// detail schema.
			dtTemp = GVar.Db.GetEmptyDataTable( _dbDt.TableName );

			// 단가유형 사용으로 들어온 거래처에 기본 단가유형 값 세팅
			if (_iCharge_code != -1)
			{
				// This overwrites charge_code in the cached order master; ExportToSaleDetail
				// copies that value into each line. AcceptChanges leaves the row unmodified.
				m_dtRowOrdMst["charge_code"] = _iCharge_code;
				m_dtRowOrdMst.AcceptChanges();
			}

			// Columns needed by ExportToSaleDetail when the Renlevik addon is on; indvdlzsuplyqty
			// defaults to the text "NULL" and is later set to DBNull.
			if (GVar.ConfigDB.AddonRenlevik)
			{
				DataColumn col = new DataColumn("udi", typeof(string));
				col.DefaultValue = "";
				dtTemp.Columns.Add(col);

				col = new DataColumn("suplyflagcode", typeof(string));
				col.DefaultValue = "1";
				dtTemp.Columns.Add(col);

				col = new DataColumn("suplytypecode", typeof(string));
				col.DefaultValue = "1";
				dtTemp.Columns.Add(col);

				col = new DataColumn("bcnccode", typeof(string));
				col.DefaultValue = "";
				dtTemp.Columns.Add(col);

				col = new DataColumn("isdiffdvyfg", typeof(string));
				col.DefaultValue = "0";
				dtTemp.Columns.Add(col);

				col = new DataColumn("dvyfgplacebcnccode", typeof(string));
				col.DefaultValue = "";
				dtTemp.Columns.Add(col);

				col = new DataColumn("mdeqsuply", typeof(string));
				col.DefaultValue = "";
				dtTemp.Columns.Add(col);

				col = new DataColumn("ocode", typeof(string));
				col.DefaultValue = "";
				dtTemp.Columns.Add(col);

				col = new DataColumn("dealdate", typeof(string));
				col.DefaultValue = "";
				dtTemp.Columns.Add(col);

				col = new DataColumn("indvdlzsuplyqty", typeof(string));
				col.DefaultValue = "NULL";
				dtTemp.Columns.Add(col);
			}

			string strSqlCall = string.Empty;

			strSqlCall = string.Empty;  // Field로 받을 String
			// Reloads the lines that still have a remainder, replacing the unfiltered table from
			// GetOrderToSaleTable; the earlier Select tested that unfiltered table.
			strSqlCall += " SELECT a.*, (a.qty - a.out_tot_qty) as remainder_qty,";
			strSqlCall += " b.packqty, b.bowlpackqty";
			strSqlCall += " FROM " + "sale_ord_d" + " as a";
			strSqlCall += " INNER JOIN product_m as b on a.pcode = b.code";
			strSqlCall += " WHERE a.midx=" + _sMidx;
			strSqlCall += " AND (a.qty - a.out_tot_qty) > 0";
            if (GVar.ConfigDB.AddonZalletra563Yn)
			{
                // With the Zalletra addon, lines whose pname contains "배송 착불상품" are left out of
                // the sale.
                strSqlCall += " AND a.pname NOT LIKE '%배송 착불상품%'";
            }
			m_dtTableOrdDet = GVar.Db.GetDataTable( strSqlCall, true, false );

			// Lines are processed in seq order, and sale seq numbers are assigned 1, 2, 3… in that
			// order.
			rowsArray = m_dtTableOrdDet.Select( rowFilter, sortExpr );

			for ( int i = 0; i < rowsArray.Length; i++ ) // select한 디테일 처리
			{
				// The whole remainder of each line is shipped; the cast needs remainder_qty to be
				// a double.
				double dQty = (double)rowsArray[ i ]["remainder_qty"];

				// 완납처리시 배송비 처리기준
				if ( !String.IsNullOrEmpty( GVar.ConfigDB.GetValue( "쇼핑몰_완납처리시배송비상품지정", "" ) ) )
				{
					// When a product is configured, lines with pcode "1" and pname "쇼핑몰배송비" are
					// remapped. For example, a configured "500" becomes pcode 500, with name and
					// norm read from product_m.
					if ( rowsArray[i]["pcode"].ToString() == "1" )
					{
						if ( rowsArray[i]["pname"].ToString() == "쇼핑몰배송비" )
						{
							rowsArray[ i ]["pcode"] = GMod.ConvertToDouble( GVar.ConfigDB.GetValue( "쇼핑몰_완납처리시배송비상품지정", "" ) );
							rowsArray[ i ]["pname"] = GVar.Db.ExecuteScalar( string.Format( @"SELECT name FROM product_m WHERE code = {0}", rowsArray[ i ]["pcode"] ), true );
							rowsArray[ i ]["pnorm"] = GVar.Db.ExecuteScalar( string.Format( @"SELECT norm FROM product_m WHERE code = {0}", rowsArray[ i ]["pcode"] ), true );
						}
					}
				}

				// 새 로우를 DbObject에 저장시 필요한 데이터테이블의 로우, 서버디비사용
				DataRow dtRowDt = _dbDt.GetNewRow( dtTemp );

                // The Renlevik dealdate column takes the slip date chosen above.
                if ( GVar.ConfigDB.AddonRenlevik )
                {
                    dtRowDt[ "dealdate" ] = dateTimeDest;
                }

				// On failure the method returns at once; the master and lines inserted before this
				// one are not removed here.
				if ( !ExportToSaleDetail( i + 1, rowsArray[ i ], dtRowDt, _dtRowMst, _dbDt, dQty, _sCode, _iVatType, BizMode.SALE, _iCharge_code ) ) return false;

				// Records delivery of dQty against the order line, linked to the new sale midx and
				// sale seq; a result of zero or less is treated as failure.
				if(dbOrderDetBatch.OrderDelivery( rowsArray[i], dQty, OrderProceedType.Delivery, dateTimeDest, string.Empty, iSaleMidx, i + 1 ) <= 0 )  // 해당주문
				{
					return false;
				}

				// Sets state 2 only if the line has nothing left to deliver, as UpdateShopexport
				// checks.
				UpdateShopexport( GMod.ConvertToInt( rowsArray[ i ]["midx"].ToString() ), 2, i + 1 );
			}

			if ( GVar.ConfigDB.AddonZalletra563Yn )
			{
				// After all lines are in, a stand of 1 or 2 triggers the stored-procedure call on
				// the new sale master.
				if ( iZalletraDeilStand > 0 )
				{
					ZalletraDeilCall_Mast( iSaleMidx, iZalletraDeilStand );
				}
			}

			return true;
		}
        #region 후불교통
        private void ZalletraDeilCall_Mast( int _iSaleMidx, int _iDeilStand )
        {
			// Chooses a stored procedure from the new sale master's visit_take and the given
			// stand, then calls it; nothing happens if the master row is not found.
			string strSql = string.Empty;
			DataTable dt = null;

			strSql = " SELECT a.visit_take, a.deli_stand FROM sale_m AS a";
			strSql += " WHERE";
			strSql += $" a.midx = {_iSaleMidx}";

			dt = GVar.Db.GetDataTable( strSql, true, true );
			if ( dt == null ) return;
			if ( dt.Rows.Count == 0 ) return;

			// visit_take "0" calls AutoDeilCal_Sale for stand 1 or the _Kdexp variant for any
			// other stand; any other visit_take calls AutoDeilNoCal_Sale.
			if ( dt.Rows[ 0 ][ "visit_take" ].ToString() == "0" )
			{
				if ( _iDeilStand == 1 )
				{
					strSql = $"CALL AutoDeilCal_Sale({_iSaleMidx})";
				}
				else
				{
					strSql = $"CALL AutoDeilCal_Sale_Kdexp({_iSaleMidx})";
				}
			}
			else
			{
				strSql = $"CALL AutoDeilNoCal_Sale({_iSaleMidx})";
			}

			// ExecuteScalar only runs the CALL; its result is ignored.
			GVar.Db.ExecuteScalar( strSql, true );
		}

		/// <summary>받는곳, 보내는곳 표준 지점인지 조회</summary>
		/// <param name="_iOrdMidx">발주마스터키</param>
		/// <returns>0 = 없음, 1 = 상도, 2 = 구로</returns>
		private int GetZalletraDeilStand( int _iOrdMidx )
		{
			int iRet = 0;
			string strSql = string.Empty;
			DataTable dt = null;

			// One row is returned for each distinct deli_stand among the box rows linked to the
			// order.
			strSql = " SELECT a.deli_stand FROM zalletra_box_space_m AS a";
			strSql += " WHERE";
			strSql += $" a.midx_sale = {_iOrdMidx}";
			strSql += " GROUP BY a.deli_stand";

			dt = GVar.Db.GetDataTable( strSql, true, false );
			if ( dt == null ) return iRet;
			if ( dt.Rows.Count == 0 ) return iRet;

			// Only the first row is read: text equal to false.ToString() ("False") gives 1, and
			// any other value gives 2.
			if ( dt.Rows[ 0 ][ "deli_stand" ].ToString() == false.ToString() )
			{
				iRet = 1;
			}
			else
			{
				iRet = 2;
			}

			return iRet;
		}
        #endregion

		/// <summary>
		/// 매출 완납처리필드 및 조건으로 테이블 select (m_dtTableOrdMst)(m_dtTableOrdDet)
		/// </summary>
		/// <param name="_sMidx">전표키</param>
		/// <returns></returns>
		private bool GetOrderToSaleTable( string _sMidx )
		{
			#region 변수
			// 디비 처리 변수
			string strSql = string.Empty;

			// The fields are cleared first, so a failed lookup leaves them null rather than
			// holding a previous order.
			m_dtTableOrdMst = null;
			m_dtTableOrdDet = null;
			m_dtRowOrdMst = null;


			// 내보내기 주문서 쿼리
			StringBuilder sbSql = new StringBuilder();

			// SELECT
			sbSql.Append( "SELECT s.*, IFNULL(b.bccode, s.ccode) AS syncccode, IFNULL(b.ocode, s.ocode) AS syncocode" );

			if ( GVar.ConfigDB.AddonRenlevik )
			{
				sbSql.Append( ", IFNULL(b.bcnccode, '') AS bcnccode" );
			}

			if ( GVar.ConfigDB.AddonZalletra563Yn )
			{
				sbSql.Append( ", s2.visit_take" );
			}

			// FROM
			sbSql.Append( " FROM sale_ord_m AS s" );

			// The inner join means that, with the addon, an order without a sale_ord_s row is not
			// found.
			if ( GVar.ConfigDB.AddonZalletra563Yn )
			{
				sbSql.Append( " INNER JOIN sale_ord_s AS s2 ON s.midx = s2.midx" );
			}

			// The join maps a shop customer to a base customer. Groups are keyed by both sccode
			// and bccode, so only pairs listed exactly once survive. If pair (S1,B1) appears
			// twice, it drops out and the IFNULLs fall back to the order's own ccode and ocode.
			sbSql.Append( " LEFT JOIN (" );
			sbSql.Append( " SELECT a.sccode, a.bccode, b.ocode, COUNT(*) AS cnt" );

			if ( GVar.ConfigDB.AddonRenlevik )
			{
				sbSql.Append( ", b.bcnccode" );
			}

			sbSql.Append( " FROM shop_cust_sync AS a" );
			sbSql.Append( " INNER JOIN customers AS b ON a.bccode = b.code" );
			sbSql.Append( " GROUP BY a.sccode, a.bccode" );
			sbSql.Append( " HAVING COUNT(*) = 1) AS b ON s.ccode = b.sccode" );

			// WHERE
			sbSql.AppendFormat( " WHERE s.midx={0}", _sMidx );
			// Only orders with an empty shopexport_code are returned; any other order gives false.
			sbSql.Append( " AND s.shopexport_code = ''" );

			strSql = sbSql.ToString();
			m_dtTableOrdMst = GVar.Db.GetDataTable( strSql, true, false );

			if ( m_dtTableOrdMst == null ) return false;
			if ( m_dtTableOrdMst.Rows.Count == 0 ) return false;
			// Only the first row is used if the join returns several.
			m_dtRowOrdMst = m_dtTableOrdMst.Rows[ 0 ];
			#endregion


			// 디테일도 Select 하여 DataTable에 담기. (DevGridShopMallOrdDet와 같기때문에 해당Lookup에서 조회하고, 조건절은 여기서 건다)

			#region 쿼리 및 m_dtTableOrdDet 조회
			// SELECT
			StringBuilder sbSqld = new StringBuilder();
			// Loads every line, shipped or not; ExportToSaleBatch_Det filters on remainder_qty
			// later.
			sbSqld.Append( "select a.*" );
			sbSqld.Append( ",(a.qty - a.out_tot_qty) as remainder_qty, b.packqty, b.bowlpackqty" );
			sbSqld.AppendFormat( " from {0} as a" , "sale_ord_d" );
			sbSqld.Append( " INNER JOIN product_m as b on a.pcode = b.code" );

			// WHERE
			sbSqld.AppendFormat( " where a.midx={0}", _sMidx );

			strSql = sbSqld.ToString();

			m_dtTableOrdDet = GVar.Db.GetDataTable( strSql, true, false );
            // An order with no detail lines gives false.
            if ( m_dtTableOrdDet == null ) return false;
            if ( m_dtTableOrdDet.Rows.Count == 0 ) return false;
			#endregion

			return true;
		}

		/// <summary>
		/// 서버에서 받은 마스터 테이블 전표를 로컬 마스터에 생성후 반환키 조회
		/// </summary>
		/// <param name="_dbMst"></param>
		/// <param name="_destDate"></param>
		/// <returns></returns>
		private int ExportToSaleMaster( TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _iDeilStand = 0 )
		{
			#region 필드 디비에 맞게 매칭
			// 조회 마스터에 테이블 값이 있으므로 로컬 매출 마스터에서 처리

			int iCcode;
			int iOcode;

			// When config key "쇼핑몰_완납시매핑거래처사용" is "1", the mapped codes from the join are used;
			// they fall back to the order's own codes. Int32.Parse throws on non-integer text.
			if (GVar.ConfigDB.GetValue( "쇼핑몰_완납시매핑거래처사용", "0" ) == "1" )
			{
				iCcode = Int32.Parse( m_dtRowOrdMst["syncccode"].ToString() );
				iOcode = Int32.Parse( m_dtRowOrdMst["syncocode"].ToString() );
			}
			else
			{
				iCcode = Int32.Parse( m_dtRowOrdMst["ccode"].ToString() );
				iOcode = Int32.Parse( m_dtRowOrdMst["ocode"].ToString() );
			}

			_dtRowMst[ "dealdate" ] = _destDate;
			_dtRowMst[ "ccode" ] = iCcode;
			_dtRowMst[ "ocode" ] = iOcode;
			// input_type and remarks mark the slip as coming from a shop-mall order.
			_dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
			_dtRowMst[ "remarks" ] = "[쇼핑몰 주문자료]";
			if ( GVar.ConfigDB.AddonZalletra563Yn )
			{
				_dtRowMst[ "visit_take" ] = m_dtRowOrdMst[ "visit_take" ];
				_dtRowMst[ "deli_stand" ] = _iDeilStand;
			}
			if (GVar.Db.DbUser == "shopuser_a" || GVar.Db.DbUser == "shopuser_b" || GVar.Db.DbUser == "shopuser_c" || GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser == "shopuser_d")
			{
				// The delivery memo is appended with no separator. For example, "[쇼핑몰 주문자료]" plus
				// "문앞" gives "[쇼핑몰 주문자료]문앞".
				if ( GVar.ConfigDB.GetValue( "쇼핑몰_완납시전표비고에배송메모추가", "0" ) == "1" && !String.IsNullOrEmpty( m_dtRowOrdMst["transport_msg"].ToString() ) ) // 쇼핑몰_완납시전표비고에배송메모추가
				{
					_dtRowMst["remarks"] = _dtRowMst["remarks"]?.ToString() + m_dtRowOrdMst["transport_msg"].ToString();
				}
			}
			_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
			_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
			#endregion

			// 해당 주문 유효성 체크
			if ( !_dbMst.IsValidInput( SaveMode.ADDNEW, _dtRowMst ) )
			{
				// A validation failure shows the table's own message, or a generic one if it has
				// none, and returns -1.
				if ( _dbMst.LastInvalidErrMessage != string.Empty )
				{
					System.Windows.MessageBox.Show( _dbMst.LastInvalidErrMessage, Properties.Resources.Str01055 );
				}
				else
				{
					System.Windows.MessageBox.Show( Properties.Resources.Str03985, Properties.Resources.Str01055 );  // 저장할 데이터가 전표에 유효하지 않습니다.
				}
				return -1;
			}

			// 해당 주문 디비에 저장
			if ( !_dbMst.InsertRow( _dtRowMst, true ) )
			{
				// An insert failure returns -1 with no message from this method.
				return -1;
			}

			// The cast needs midx to hold a boxed int after the insert.
			return (int)_dtRowMst["midx"];
		}

		/// <summary>
		/// 서버 거래처별 단가처리 및 배송지,물류없을때 주문처리  해줌(생성된 전표키(midx) 필요)
		/// </summary>
		/// <param name="_saleSeq">판매 순번</param>
		/// <param name="_dtRowSourceDet">서버에서 받은 디테일 row</param>
		/// <param name="_dtRowSaleDet">매출쪽 디테일 row</param>
		/// <param name="_dtRowSaleMst"></param>
		/// <param name="_dbSaleDet"></param>
		/// <param name="_qty"></param>
		/// <param name="_scode"></param>
		/// <returns></returns>
		private bool ExportToSaleDetail( int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, double _qty, int _scode, Int32 _iVatType, BizMode _bizMode, int _iCharge_Code = -1 )
		{
			#region 필드 매칭
			// 서버 디테일에 정보가 있으니까 로컬 디테일에 먼저 처리
			string[] totFiltArr = new string[] { "pcode", "pname", "pnorm", "price", "remarks" };

            // Copies product code, name, norm, unit price and remarks from the order line.
            for (int i = 0; i < totFiltArr.Length; i++)
            {
                _dtRowSaleDet[ totFiltArr[ i ] ] = _dtRowSourceDet[ totFiltArr[ i ] ];
            }

			#endregion

			#region qty에 맞추어 금액 다시 계산
			// Only a ZERO_TAX calculation type on a NORMAL_TAX line changes the saved tax type to
			// ZERO_TAX; amounts below are still computed with the line's original tax type.
			TaxCalculateType _taxCalculateType = (TaxCalculateType)Convert.ToSByte( _iVatType );
			TaxType _taxtype = (TaxType)Convert.ToSByte( _dtRowSourceDet["tax_type"] );

			TaxType _taxtypeChange;

			// 영세
			if ( (TaxCalculateType)_taxCalculateType == TaxCalculateType.ZERO_TAX && (TaxType)_taxtype == TaxType.NORMAL_TAX )
			{
				_taxtypeChange = TaxType.ZERO_TAX;
			}
			else
			{
				_taxtypeChange = _taxtype;
			}

			// Source Detail Table 값
			double sup_amt = (double)_dtRowSourceDet["sup_amt"];
			double vat = (double)_dtRowSourceDet["vat"];
			double dc = (double)_dtRowSourceDet["dc"];
			double tot_amt = (double)_dtRowSourceDet["tot_amt"];
			double box_qty = (double)_dtRowSourceDet["box_qty"];
			double bowl_qty = (double)_dtRowSourceDet["bowl_qty"];
			double pce_qty = (double)_dtRowSourceDet["pce_qty"];
			double qty = (double)_dtRowSourceDet["qty"];

			Int32 packqty = (Int32)_dtRowSourceDet["packqty"];
			Int32 bowlpackqty = (Int32)_dtRowSourceDet["bowlpackqty"];


			// 당초 주문대상 납품100인데 출고 가능한 잔량이 30개 밖에 없다면, 30개만큼 출고 DB처리, 묶음수량,낱개수량도 동일 AKA 전량출고
			double iBox, iBowl, iPce;
			// Box, bowl and piece counts are recomputed from the full ordered qty and pack sizes,
			// and written back into the source row where they differ.
			GMod.CalculateQtyToBox( qty, packqty, bowlpackqty, out iBox, out iBowl, out iPce );

			if ( iBox != box_qty ) { box_qty = iBox; _dtRowSourceDet[ "box_qty" ] = iBox; }
			if ( iBowl != bowl_qty ) { bowl_qty = iBowl; _dtRowSourceDet[ "bowl_qty" ] = iBowl; }
			if ( iPce != pce_qty ) { pce_qty = iPce; _dtRowSourceDet[ "pce_qty" ] = iPce; }


			// Used for a partial shipment. For example, qty 100, price 1000, dc 5000 and _qty 30
			// give a price basis of 30000 and dc = round(5000/100*30) = 1500. GetAmtVatTot then
			// recomputes supply, VAT and total.
			if ( qty != _qty )  // 당초 주문대상 납품100에서 출고 가능한 잔량이 30개인경우 30개로 쪼개진다, 이경우 부가세, 공급가, 합계등을 다시 구해야 한다
			{
				double origPrice = (double)_dtRowSourceDet["price"];
				// For a partial shipment, each count is its per-unit ratio times the quantity
				// shipped, rounded.
				box_qty = Math.Round( (double)_dtRowSourceDet["box_qty"] / qty * _qty );
				// Math.Round rounds half to even, so 2.5 becomes 2.
				bowl_qty = Math.Round( (double)_dtRowSourceDet["bowl_qty"] / qty * _qty );
				pce_qty = Math.Round( (double)_dtRowSourceDet["pce_qty"] / qty * _qty );

				double tmpPrice2 = origPrice * _qty;
				dc = Math.Round( (double)_dtRowSourceDet["dc"] / qty * _qty );  // 부분출고시 비례적으로 계산한다. qty같은경우는 의미없음
				// 단가, 수량그리고 할인금액으로 세금계산서계산법을 적용한다
				FnPrice.GetAmtVatTot( tmpPrice2, _taxtype, _taxCalculateType, out sup_amt, out vat, out tot_amt, dc, BizMode.SALE );
			}
			#endregion

			// Local Detail Table 값
			_dtRowSaleDet[ "midx" ] = _dtRowSaleMst[ "midx" ]; // 전표키
			// The sale line's seq comes from the caller's counter, not the order line's seq.
			_dtRowSaleDet[ "seq" ] = _saleSeq; // 판매순번

			_dtRowSaleDet[ "tax_type" ] = _taxtypeChange;
			_dtRowSaleDet[ "qty" ] = _qty;
			_dtRowSaleDet[ "sup_amt" ] = sup_amt;
			_dtRowSaleDet[ "vat" ] = vat;
			_dtRowSaleDet[ "dc" ] = dc;
			_dtRowSaleDet[ "tot_amt" ] = tot_amt;
			_dtRowSaleDet[ "box_qty" ] = box_qty;
			_dtRowSaleDet[ "bowl_qty" ] = bowl_qty;
			_dtRowSaleDet[ "pce_qty" ] = pce_qty;
			_dtRowSaleDet["scode"] = _scode;
			// charge_code may already have been overwritten by ExportToSaleBatch_Det.
			_dtRowSaleDet["charge_code"] = m_dtRowOrdMst["charge_code"];
			_dtRowSaleDet["gcode"] = m_dtRowOrdMst["gcode"];
            // shop_charge_code is set only with AddonShopOrderManageYn and a charge code other
            // than -1.
            if ( GVar.ConfigDB.AddonShopOrderManageYn ) if ( _iCharge_Code != -1 ) _dtRowSaleDet[ "shop_charge_code" ] = _iCharge_Code;
            if ( GVar.ConfigDB.AddonRenlevik )
			{
				_dtRowSaleDet[ "suplyflagcode" ] = 1;
				_dtRowSaleDet[ "suplytypecode" ] = 1;
				_dtRowSaleDet[ "bcnccode" ] = m_dtRowOrdMst[ "bcnccode" ];
				_dtRowSaleDet[ "indvdlzsuplyqty" ] = DBNull.Value;

				if ( GVar.ConfigDB.GetValue( "쇼핑몰_완납시매핑거래처사용", "0" ) == "1" )
				{
					_dtRowSaleDet[ "ocode" ] = Int32.Parse( m_dtRowOrdMst[ "syncocode" ].ToString() );
				}
				else
				{
					_dtRowSaleDet[ "ocode" ] = Int32.Parse( m_dtRowOrdMst[ "ocode" ].ToString() );
				}
			}

            // Consignee and shipping fields are copied from the order master onto every sale line.
            if ( GVar.ConfigDB.AddonSaleDelivery )
            {
                _dtRowSaleDet[ "consignee_name" ] = m_dtRowOrdMst[ "consignee_name" ].ToString();
                _dtRowSaleDet[ "consignee_zipcode" ] = m_dtRowOrdMst[ "consignee_zipcode" ].ToString();
                _dtRowSaleDet[ "consignee_addr_m" ] = m_dtRowOrdMst[ "consignee_addr_m" ].ToString();
                _dtRowSaleDet[ "consignee_addr_d" ] = m_dtRowOrdMst[ "consignee_addr_d" ].ToString();
                _dtRowSaleDet[ "consignee_telno" ] = m_dtRowOrdMst[ "consignee_telno" ].ToString();
                _dtRowSaleDet[ "consignee_hpno" ] = m_dtRowOrdMst[ "consignee_hpno" ].ToString();
                _dtRowSaleDet[ "transport_msg" ] = m_dtRowOrdMst[ "transport_msg" ].ToString();
                _dtRowSaleDet[ "tracking_number" ] = m_dtRowOrdMst[ "tracking_number" ].ToString();
                _dtRowSaleDet[ "freight_term" ] = m_dtRowOrdMst[ "freight_term" ].ToString();
			}

            if ( GVar.ConfigDB.AddonWeblink )
            {
                // With AddonWeblink, the remarks copied from the order line are replaced by the
                // consignee name.
                _dtRowSaleDet[ "remarks" ] = m_dtRowOrdMst[ "consignee_name" ].ToString();
			}

			_dtRowSaleDet["pricetype"] = "쇼핑몰 완납처리";
            _dtRowSaleDet[ "input_type" ] = DataInputPath.ORDER_EXPORT;
			_dtRowSaleDet["shop_type"] = ShopType.SHOPMALL;
			_dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
			_dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

			// 매출일 때 매입단가로 원가 처리
			if ( _bizMode == BizMode.SALE )
			{
				// The cost is the buying price for the product at the master's office; the cast
				// needs _dbSaleDet to be a SaleDetTable.
				_dtRowSaleDet["cost_self"] = ((SaleDetTable)_dbSaleDet).selectBuyprice( Convert.ToInt32( _dtRowSaleDet["pcode"] ), Convert.ToInt32( _dtRowSaleMst["ocode"] ) );
			}

			// 주문서 디테일의 유효성 체크하여 해당 전표 처리
			if ( !_dbSaleDet.IsValidInput( SaveMode.ADDNEW, _dtRowSaleDet ) )
			{
				// Same message fallback as for the master; false stops the order's export.
				if ( _dbSaleDet.LastInvalidErrMessage != string.Empty ) // 체크조건 사용자 알림
				{
					System.Windows.MessageBox.Show( _dbSaleDet.LastInvalidErrMessage, Properties.Resources.Str01055 );
				}
				else
				{
					System.Windows.MessageBox.Show( Properties.Resources.Str03985, Properties.Resources.Str01055 );
				}
				return false;
			}

			// 해당 주문 디테일 디비에 저장
			if ( !_dbSaleDet.InsertRow( _dtRowSaleDet, _dtRowSaleMst, true, false ) )
			{
				// An insert failure returns false with no message from this method.
				return false;
			}

			return true;
		}
		#endregion
	}
}
