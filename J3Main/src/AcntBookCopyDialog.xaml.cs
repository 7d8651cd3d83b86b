/*
 * Lets the user copy an account-book slip, either as a brand-new slip or by adding rows to the
 * source slip itself. The caller passes the source master row and its detail table. On OK, the
 * new-slip path inserts a new master row dated from the date picker and then copies the detail
 * rows under it. The same-slip path adds the copied detail rows back under the source midx, and
 * can swap debit and credit or replace the account or customer code. DoCopy must set CopyType and
 * m_dealDate before IsValid and DataCopyMain run, because both read them. The tab and radio
 * choices are saved to the user config on close and restored on load.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
	/// <summary>
	/// Interaction logic for AcntBookCopyDialog.xaml
	/// </summary>
	public partial class AcntBookCopyDialog : Window
	{
		//--------------------------------------------------
		//	enum
		//--------------------------------------------------
		public enum CopyTypes
		{
			/// <summary>新規</summary>
			NEW_SLIP,

			/// <summary>基準元伝票の複写</summary>
			SAME_SLIP,
		}

		//--------------------------------------------------
		//	プロパティ
		//--------------------------------------------------
		/// <summary>新規作成された伝票「会計帳簿親テーブル」の midx プロパティ</summary>
		public int NewMasterIndex { get; private set; }

		/// <summary>複写区分</summary>
		public CopyTypes CopyType { get; private set; }

		//--------------------------------------------------
		//	メンバー変数
		//--------------------------------------------------
		IConfigManager			m_cfgForm;

		/// <summary>
		/// Each group holds two buttons, created in InitControls. An array index of 0 or 1 is the
		/// value saved to and restored from the user config.
		/// </summary>
		RadioButton[]			m_rdoCrDrCopyTypes;
		RadioButton[]			m_rdoAcntCopyTypes;
		RadioButton[]			m_rdoAcntCustCopyTypes;

		/// <summary>複写元のマスターデータ</summary>
		DataRow					m_mastRow;
		/// <summary>複写元の明細データ</summary>
		DataTable				m_detTable;

		/// <summary>複写新規作成時の発生日付</summary>
		DateTime				m_dealDate;

		//--------------------------------------------------
		//	コンストラクタ
		//--------------------------------------------------
		/// <summary>コンストラクタ</summary>
		public AcntBookCopyDialog(DataRow _mastRow, DataTable _detTable)
		{
			InitializeComponent();

			// Only references are kept; m_detTable is the caller's table, and btnOK_Click calls
			// RejectChanges on it when the copy fails.
			m_mastRow		= _mastRow;
			m_detTable		= _detTable;
			// The config is keyed by the class name and holds the window settings plus the saved
			// tab and radio selections.
			m_cfgForm		= GMod.GetUserConfig(this.GetType().Name);
		}

		//--------------------------------------------------
		//	フォームイベント
		//--------------------------------------------------
		/// <summary>Window.Loadedイベント</summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the shared load step fails, the window closes before InitControls runs.
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				Close();
				return;
			}

			InitControls();
		}

		/// <summary>Window.Closingイベント</summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The copy type is saved as the enum name, and the radio groups as checked indexes;
			// InitControls reads these same keys back.
			m_cfgForm.SetValue("SelectedCopyType",			GetSelectedCopyType().ToString());
			m_cfgForm.SetValue("CrDrCopyTypeIndex",			ControlsUtil.GetRadioButtonCheckedIndex(m_rdoCrDrCopyTypes).ToString());
			m_cfgForm.SetValue("AcntCopyTypeIndex",			ControlsUtil.GetRadioButtonCheckedIndex(m_rdoAcntCopyTypes).ToString());
			m_cfgForm.SetValue("AcntCustCopyTypeIndex",		ControlsUtil.GetRadioButtonCheckedIndex(m_rdoAcntCustCopyTypes).ToString());

			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		/// <summary>「ＯＫ」ボタンクリックイベント</summary>
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// On failure DialogResult is not set, so the dialog stays open and the caller's detail
			// table is reverted to its last accepted state.
			if (!DoCopy())
			{
				m_detTable.RejectChanges();
				return;
			}

			this.DialogResult = true;
		}

		//--------------------------------------------------
		//	その他メソッド
		//--------------------------------------------------
		/// <summary>選択された複写区分を取得する</summary>
		private CopyTypes GetSelectedCopyType()
		{
			// This cast assumes tab 0 is NEW_SLIP and tab 1 is SAME_SLIP; any other index reaches
			// the default branches, which return false or -1.
			return (CopyTypes)tabsMain.SelectedIndex;
		}

		/// <summary>コントロール初期化</summary>
		private bool InitControls()
		{
			dtpDate.ToDay();

			m_rdoCrDrCopyTypes			= new RadioButton[] { rdoCrDrCopyType1, rdoCrDrCopyType2 };
			int tmpInt;
			// A stored index is applied only if it is above 0 and inside the array; 0, a bad
			// number or an out-of-range value keeps the default button. For example, "1" checks
			// the second button, while "5" is ignored.
			if (int.TryParse(m_cfgForm.GetValue("CrDrCopyTypeIndex", "0"), out tmpInt))
			{
				if (tmpInt > 0 && tmpInt < m_rdoCrDrCopyTypes.Length)
				{
					ControlsUtil.SetRadioButtonCheckedIndex(m_rdoCrDrCopyTypes, tmpInt);
				}
			}

			m_rdoAcntCopyTypes			= new RadioButton[] { rdoAcntCopyType1, rdoAcntCopyType2 };
			if (int.TryParse(m_cfgForm.GetValue("AcntCopyTypeIndex", "0"), out tmpInt))
			{
				if (tmpInt > 0 && tmpInt < m_rdoAcntCopyTypes.Length)
				{
					ControlsUtil.SetRadioButtonCheckedIndex(m_rdoAcntCopyTypes, tmpInt);
				}
			}

			m_rdoAcntCustCopyTypes		= new RadioButton[] { rdoAcntCustCopyType1, rdoAcntCustCopyType2 };
			if (int.TryParse(m_cfgForm.GetValue("AcntCustCopyTypeIndex", "0"), out tmpInt))
			{
				if (tmpInt > 0 && tmpInt < m_rdoAcntCustCopyTypes.Length)
				{
					ControlsUtil.SetRadioButtonCheckedIndex(m_rdoAcntCustCopyTypes, tmpInt);
				}
			}

			CopyTypes selectedType;
			// Only a saved value other than NEW_SLIP changes the tab, so the default tab is kept
			// otherwise.
			if (Enum.TryParse(m_cfgForm.GetValue("SelectedCopyType", CopyTypes.NEW_SLIP.ToString()), out selectedType))
			{
				if (selectedType != CopyTypes.NEW_SLIP)
				{
					tabsMain.SelectedIndex = (int)selectedType;
				}
			}

			// 取引先検索画面引数
			var acntcustParm	= new AcntCustomersFindWindow.Params();
			// The customer finder is given the logged-in user's office code as Ocode.
			acntcustParm.Ocode	= GVar.LoginUser.OfficeCode;
			fbAcntCustomer.Parms = acntcustParm;

			return true;
		}

		/// <summary>入力チェック</summary>
		/// <returns>チェック結果。true＝適切。</returns>
		private bool IsValid()
		{
			// The user needs INPUT authority on AcntBookSaveUC to create a new slip, or EDIT
			// authority to add to the existing one. This check returns false without showing its
			// own message.
			switch (CopyType)
			{
				case CopyTypes.NEW_SLIP:
					if (GVar.Auth.CheckAuth(typeof(AcntBookSaveUC).Name, AuthorityType.INPUT) == false)
					{
						return false;
					}
					break;

				case CopyTypes.SAME_SLIP:
					if (GVar.Auth.CheckAuth(typeof(AcntBookSaveUC).Name, AuthorityType.EDIT) == false)
					{
						return false;
					}

					break;

				default:
					return false;
			}

			// The deal date must be strictly after the last closing date, so a date equal to the
			// closing date is also rejected.
			if (m_dealDate.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str06830, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
				return false;
			}

			switch (CopyType)
			{
				case CopyTypes.NEW_SLIP:
					break;

				case CopyTypes.SAME_SLIP:
					// Integer division by 10 blocks any source slip whose input_type is 50 through
					// 59 (for example, 53 / 10 = 5).
					if (Convert.ToSByte(m_mastRow["input_type"]) / 10 == 5)
					{
						MsgBox.ShowInformation(Properties.Resources.Str07034);
						return false;
					}

					if (rdoAcntCopyType2.IsChecked == true)
					{
						if (fbAcntCode.Code == string.Empty)
						{
							MsgBox.ShowInformation(Properties.Resources.Str06831);
							return false;
						}
						else if (fbAcntCode.Code == "10100"
								&& (int)m_detTable.Compute("COUNT(seq)", "slip_type <= 2") > 0)
						{
							MsgBox.ShowInformation(Properties.Resources.Str06832);
							return false;
						}
					}

					// Replacing the customer code requires a code to be entered.
					if (rdoAcntCustCopyType2.IsChecked == true && fbAcntCustomer.Code == string.Empty)
					{
						MsgBox.ShowInformation(Properties.Resources.Str04110);
						return false;
					}
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>データ複写実行</summary>
		/// <returns>true＝OK ／ false＝エラー</returns>
		private bool DoCopy()
		{
			// CopyType and m_dealDate are set first because IsValid and DataCopyMain both branch
			// on them.
			CopyType = this.GetSelectedCopyType();

			switch (CopyType)
			{
				case CopyTypes.NEW_SLIP:
					m_dealDate					= dtpDate.DateTime;
					break;

				case CopyTypes.SAME_SLIP:
					// A same-slip copy keeps the source slip's deal date, so the closing-date
					// check applies to that date.
					m_dealDate					= (DateTime)m_mastRow["dealdate"];
					break;

				default:
					return false;
			}

			if (!IsValid())
			{
				return false;
			}

			// DataCopyMain returns -1 on any failure; otherwise the result is exposed to the
			// caller as NewMasterIndex.
			NewMasterIndex = DataCopyMain();
			if (NewMasterIndex == -1)
			{
				return false;
			}

			return true;
		}

		/// <summary>複写メイン処理</summary>
		/// <returns>成功時、挿入した伝票のインデックス、失敗時、-1</returns>
		private int DataCopyMain()
		{
			DataRow dtRowMst;
			int mastIndex;

			// For a new slip, a fresh row from an empty master table is inserted to obtain a midx.
			// For a same-slip copy, the source row and its midx are reused. Either way, the row is
			// passed on to the detail insert.
			switch (CopyType)
			{
				case CopyTypes.NEW_SLIP:
					var dbMst = new AccountBookMstTable(GVar.Db);
					var dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
					dtRowMst = dbMst.GetNewRow(dtMst);
					mastIndex = DataCopyMaster(dbMst, dtRowMst);
					if (mastIndex == -1)
					{
						return -1;
					}

					break;

				case CopyTypes.SAME_SLIP:
					dtRowMst = m_mastRow;
					mastIndex = (int)m_mastRow["midx"];
					break;

				default:
					return -1;
			}

			TableBase dbDet;
			dbDet = new AccountBookDetTable(GVar.Db);

			if (!DataCopyDetail(mastIndex, dtRowMst, dbDet))
			{
				return -1;
			}

			return mastIndex;
		}

		/// <summary>親部複写処理</summary>
		/// <param name="_dbMst">会計帳簿親テーブル</param>
		/// <param name="_dtRowMst">会計帳簿親データ</param>
		/// <returns>成功時、挿入した伝票の midx、失敗時、-1</returns>
		private int DataCopyMaster(TableBase _dbMst, DataRow _dtRowMst)
		{
			// Only these fields are filled in; remarks come from the source slip, and the other
			// columns keep the values from GetNewRow.
			_dtRowMst["dealdate"]		= m_dealDate;
			_dtRowMst["ocode"]			= GVar.LoginUser.OfficeCode;
			_dtRowMst["input_type"]		= DataInputPath.BASIC_COPY;
			_dtRowMst["remarks"]		= m_mastRow["remarks"];
			_dtRowMst["data_creator"]	= GVar.LoginUser.UserCode;
			_dtRowMst["data_updater"]	= GVar.LoginUser.UserCode;

			if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
			{
				// If the table gives no specific validation message, a generic resource message is
				// shown.
				if (_dbMst.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(_dbMst.LastInvalidErrMessage);
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str03985);
				}
				return -1;
			}

			// 新規データを挿入
			if (!_dbMst.InsertRow(_dtRowMst, true))
			{
				return -1;
			}

			// The midx of the row just inserted is returned and becomes the parent key for every
			// detail row.
			return (int)_dtRowMst["midx"];
		}

		/// <summary>明細部複写処理</summary>
		/// <param name="_mastIndex">会計帳簿親テーブルのmidx</param>
		/// <param name="_dtRowMst">会計帳簿親データ</param>
		/// <param name="_dbDet">会計帳簿明細データ</param>
		/// <returns>true = OK ／ false = NG</returns>
		private bool DataCopyDetail(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet)
		{
			var dtDet				= GVar.Db.GetEmptyDataTable(_dbDet.TableName);
			// These six columns are copied as they are; midx, seq, type, codes, amounts and audit
			// fields are set one by one below.
			var columns				= new string[] { "brief_no", "brief_cont",
													"cash_amt", "charge_code",
													"dept_code", "billnote_code" };
			var progress			= new MjWpfForms.ProgressDialog();
			// The progress maximum is the source row count, and it goes up once per inserted row.
			progress.Show(this.Owner, Properties.Resources.Str04059, m_detTable.Rows.Count);

			for (int n = 0; n < m_detTable.Rows.Count; n++)
			{
				int				seq;			// シーケンス

				DataRow dtRowDet		= _dbDet.GetNewRow(dtDet);
				for (int i = 0; i < columns.Length; i++)
				{
					dtRowDet[columns[i]] = m_detTable.Rows[n][columns[i]];
				}

				// 新規伝票への複写時のみ複写元の seq を使用
				if (CopyType == CopyTypes.NEW_SLIP)
				{
					seq					= (int)m_detTable.Rows[n]["seq"];
				}
				else
				{
					seq					= 0;		// 同一伝票への複写時は０を付加
				}

				// 複写区分別のデータ取得
				var slipType 			= (AccountBookType)Convert.ToSByte(m_detTable.Rows[n]["slip_type"]);
				object drAmt			= m_detTable.Rows[n]["dr_amt"];
				object crAmt			= m_detTable.Rows[n]["cr_amt"];

				// 借方・貸方入替処理
				if (CopyType == CopyTypes.SAME_SLIP)
				{
					// Each listed type is changed to its opposite side, the amount is moved to the
					// other column, and the old column is set to DBNull. For example, a Debit row
					// with dr_amt 1000 becomes Credit with cr_amt 1000 and dr_amt null. Types not
					// listed stay unchanged.
					if (rdoCrDrCopyType2.IsChecked == true)
					{
						switch (slipType)
						{
							case AccountBookType.PaymentVoucher:		// 出金伝票
								slipType	= AccountBookType.DepositSlip;
								crAmt		= drAmt;
								drAmt		= DBNull.Value;
								break;

							case AccountBookType.DepositSlip:			// 入金伝票
								slipType	= AccountBookType.PaymentVoucher;
								drAmt		= crAmt;
								crAmt		= DBNull.Value;
								break;

							case AccountBookType.Debit:					// 借方伝票
								slipType	= AccountBookType.Credit;
								crAmt		= drAmt;
								drAmt		= DBNull.Value;
								break;

							case AccountBookType.Credit:				// 貸方伝票
								slipType	= AccountBookType.Debit;
								drAmt		= crAmt;
								crAmt		= DBNull.Value;
								break;

							case AccountBookType.CloseDr:				// 借方精算伝票
								slipType	= AccountBookType.CloseCr;
								crAmt		= drAmt;
								drAmt		= DBNull.Value;
								break;

							case AccountBookType.CloseCr:				// 貸方精算伝票
								slipType	= AccountBookType.CloseDr;
								drAmt		= crAmt;
								crAmt		= DBNull.Value;
								break;
						}
					}
				}

				// 勘定科目コードの取得
				string accountCode;
				// The replacement account and customer codes apply only in same-slip mode, and
				// then to every copied row.
				if (CopyType == CopyTypes.SAME_SLIP && rdoAcntCopyType2.IsChecked == true)
				{
					accountCode = fbAcntCode.Code;
				}
				else
				{
					accountCode = m_detTable.Rows[n]["account_code"].ToString();
				}

				// ac_ccode を取り込む
				object acntCustCode;
				if (CopyType == CopyTypes.SAME_SLIP && rdoAcntCustCopyType2.IsChecked == true)
				{
					acntCustCode = fbAcntCustomer.Code;
				}
				else
				{
					acntCustCode = m_detTable.Rows[n]["ac_ccode"];
				}

				dtRowDet["midx"]		= _mastIndex;
				dtRowDet["seq"]			= seq;
				dtRowDet["slip_type"]	= slipType;
				dtRowDet["account_code"] = accountCode;
				dtRowDet["ac_ccode"]	= acntCustCode;
				dtRowDet["dr_amt"]		= drAmt;
				dtRowDet["cr_amt"]		= crAmt;
				dtRowDet["input_type"]	= DataInputPath.BASIC_COPY;

				dtRowDet["data_creator"]= GVar.LoginUser.UserCode;
				dtRowDet["data_updater"]= GVar.LoginUser.UserCode;

				// Copying stops at the first row that fails validation or insertion and returns
				// false. Rows already inserted are not removed here.
				if (!_dbDet.IsValidInput(SaveMode.ADDNEW, dtRowDet))
				{
					if (_dbDet.LastInvalidErrMessage != string.Empty)
					{
						MessageBox.Show(_dbDet.LastInvalidErrMessage);
					}
					else
					{
						MessageBox.Show(Properties.Resources.Str03985);
					}
					return false;
				}

				// 新規データを挿入
				if (!_dbDet.InsertRow(dtRowDet, _dtRowMst, true, false))
				{
					return false;
				}

				progress.Increase();
			}

			progress.Close();
			// The completion message appears only after every row has been inserted.
			FloatMsg.Show(Properties.Resources.Str04060, this);

			return true;
		}

	}
}
