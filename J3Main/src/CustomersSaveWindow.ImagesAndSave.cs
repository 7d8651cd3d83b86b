/*
 * Handles customer images and the save of a customer record with its related rows for the customer
 * edit window. ImageDownYn checks the pic1 to pic3 paths of a row and writes into m_DownFileName
 * the ones found neither at their image URI nor in the local cache folder, and ImageDownload reads
 * those entries to build a wait-dialog text and start the download. Image_Fresh shows one image,
 * either from the web cache or the local path, depending on m_bImageFtp. RefreshDataShop fills the
 * shop controls and picks m_ShopSaveMode, which DataSave later uses to choose insert or update for
 * the shop row.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using System.Windows.Media.Imaging;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using J3Main.DbObject;
using J3Main.BaseClasses;
using Microsoft.Win32;

using NAudio.Wave;


namespace J3Main
{
	public partial class CustomersSaveWindow : Window
	{
		private void ImageDownload(DataRow _nRow)
		{
			// Only the customer code is read from the row; the file list comes from
			// m_DownFileName.
			string strCCode = _nRow["code"].ToString();

			string Contents = string.Empty;
			// idx starts at -1, so after the loop it equals the count of non-empty names minus
			// one, i.e. how many files follow the first.
			int idx = -1;
			for (int i = 0; i < m_DownFileName.Length; i++)
			{
				if (m_DownFileName[i] != "")
				{

					if (Contents == "")
					{
						// Only the first non-empty entry is named, as the part after the last '/'
						// in brackets, e.g. "img/a/p1.jpg" gives "[p1.jpg]".
						Contents = "[" + m_DownFileName[i].Substring(m_DownFileName[i].LastIndexOf('/') + 1, m_DownFileName[i].Length - m_DownFileName[i].LastIndexOf('/') - 1) + "]";
					}
					idx++;
				}
			}

			// With three names to fetch idx is 2 and Str05968 is formatted with "2"; with one name
			// (idx 0) or none (idx -1) Str05967 is appended instead.
			if (idx > 0)
			{
				Contents += string.Format(J3Main.Properties.Resources.Str05968, idx.ToString());
			}
			else
			{
				Contents += J3Main.Properties.Resources.Str05967;
			}

			m_Wait = new WaitDialog(this, Contents);

			ModCustImage.Download(m_DownFileName, strCCode);
		}

		private void Image_Fresh(Image _img, string _data, string _code)
		{
			// An empty path leaves the image control, including its Tag, untouched.
			if (_data == string.Empty)
			{
				return;
			}

			if (m_bImageFtp)
				Image_Fresh_Web(_img, _data, _code);
			else
				Image_Fresh_Local(_img, _data, _code);
		}

		private void Image_Fresh_Web(Image _img, string _data, string _code)
		{
			// The file name is the text after the last '/'; with no '/' LastIndexOf gives -1 and
			// the whole string is used.
			string FileName = _data.Substring(_data.LastIndexOf('/') + 1, _data.Length - _data.LastIndexOf('/') - 1);
			// The cache copy is looked up as m_sLocalFilePath\code\fileName, the same path
			// ImageDownYn tests.
			string strLocalFile = m_sLocalFilePath + "\\" + _code + "\\" + FileName;

			Uri _uri = new Uri(CustomersTable.GetImageUri(_data));

			// Whatever branch runs, Tag ends up holding the stored path, so it is kept even when
			// no bitmap could be shown.
			if (File.Exists(_uri.LocalPath.ToString()))
			{
				BitmapImage bi = new BitmapImage(_uri);
				_img.Source = bi;
				_img.Tag = _data;
			}
			else
			{
				_img.Tag = _data;

				if (File.Exists(strLocalFile))
				{
					BitmapImage bitMap = ModCustImage.BitmapFromUri(new Uri(strLocalFile));

					_img.Source = bitMap;
					_img.Tag = _data;
				}
				else
				{
					_img.Tag = _data;
				}
			}
		}
		
		private void Image_Fresh_Local(Image _img, string _data, string _code)
		{
			// Unlike the web variant there is no cache fallback: a missing file only sets Tag.
			Uri _uri = new Uri(CustomersTable.GetImageUri(_data));

			if (!File.Exists(_uri.LocalPath.ToString()))
			{
				_img.Tag = _data;
				return;
			}

			BitmapImage bi = new BitmapImage(_uri);
			_img.Source = bi;
			_img.Tag = _data;
		}
		
		/// <summary>
		/// Each of the three slots of m_DownFileName is overwritten on every call, so no entry from
		/// a previous customer survives.
		/// </summary>
		private bool ImageDownYn(DataRow _nRow)
		{

			bool _Down = false;
			string strFullFileName = string.Empty;
			string strFileName = string.Empty;
			string strCCode = _nRow["code"].ToString();

			// A slot gets the full stored path only when the picture is set, its URI's local path
			// is missing and the cached copy under the customer's folder is also missing; in every
			// other case the slot is cleared.
			if (_nRow["pic1"].ToString() != "")
			{
				Uri _uri = new Uri(CustomersTable.GetImageUri(_nRow["pic1"].ToString()));

				if (File.Exists(_uri.LocalPath.ToString()))
				{
					m_DownFileName[0] = "";
				}
				else
				{
					strFullFileName = _nRow["pic1"].ToString();
					strFileName = strFullFileName.Substring(strFullFileName.LastIndexOf('/') + 1, strFullFileName.Length - strFullFileName.LastIndexOf('/') - 1);

					if (!File.Exists(m_sLocalFilePath + "\\" + strCCode + "\\" + strFileName))
					{
						m_DownFileName[0] = strFullFileName;
						_Down = true;
					}
					else
					{
						m_DownFileName[0] = "";
					}
				}
			}
			else
			{
				m_DownFileName[0] = "";
			}

			if (_nRow["pic2"].ToString() != "")
			{
				Uri _uri = new Uri(CustomersTable.GetImageUri(_nRow["pic2"].ToString()));

				if (File.Exists(_uri.LocalPath.ToString()))
				{
					m_DownFileName[1] = "";
				}
				else
				{
					strFullFileName = _nRow["pic2"].ToString();
					strFileName = strFullFileName.Substring(strFullFileName.LastIndexOf('/') + 1, strFullFileName.Length - strFullFileName.LastIndexOf('/') - 1);

					if (!File.Exists(m_sLocalFilePath + "\\" + strCCode + "\\" + strFileName))
					{
						m_DownFileName[1] = strFullFileName;
						_Down = true;
					}
					else
					{
						m_DownFileName[1] = "";
					}
				}
			}
			else
			{
				m_DownFileName[1] = "";
			}

			if (_nRow["pic3"].ToString() != "")
			{
				Uri _uri = new Uri(CustomersTable.GetImageUri(_nRow["pic3"].ToString()));

				if (File.Exists(_uri.LocalPath.ToString()))
				{
					m_DownFileName[2] = "";
				}
				else
				{
					strFullFileName = _nRow["pic3"].ToString();
					strFileName = strFullFileName.Substring(strFullFileName.LastIndexOf('/') + 1, strFullFileName.Length - strFullFileName.LastIndexOf('/') - 1);

					if (!File.Exists(m_sLocalFilePath + "\\" + strCCode + "\\" + strFileName))
					{
						m_DownFileName[2] = strFullFileName;
						_Down = true;
					}
					else
					{
						m_DownFileName[2] = "";
					}
				}
			}
			else
			{
				m_DownFileName[2] = "";
			}
			// True when at least one slot was filled, meaning something has to be downloaded.
			return _Down;
		}

		private bool RefreshDataShop()
		{
			int iRate;
			try
			{
				// No shop row yet: controls get defaults and a new row is created so later saves
				// have Rows[0] to write.
				if (m_dtTable_Shop.Rows.Count == 0)
				{
					ChkSms_OkYn.IsChecked = false;
					ChkMail_OkYn.IsChecked = false;
					ChkDeli_FreeYn.IsChecked = false;

					cmbPer_biz_type.SelectedIndex = 1;
					cmbMb_lv.SelectedIndex = 1;

					dck_LastTime.Visibility = Visibility.Collapsed;
					dck_LastIp.Visibility = Visibility.Collapsed;

					m_dbObject_Shop.GetNewRow(m_dtTable_Shop);
					// AcceptChanges marks the fresh row as Unchanged, so only edits made after
					// this point count as changes.
					m_dtTable_Shop.Rows[0].AcceptChanges();

					txtCurPt_S.Text = "0";

					if (GVar.ConfigDB.AddYummy5987)
					{
						ChkPaybox_yn.IsChecked = false;
						txtPaybox_domain.Text = "";
					}

					// ADDNEW here makes DataSave insert the shop row even when the customer itself
					// is being edited.
					m_ShopSaveMode = SaveMode.ADDNEW;
				}
				else
				{
					DataRow _nRow = m_dtTable_Shop.Rows[0];

					ChkSms_OkYn.IsChecked = (bool)_nRow["sms_ok"];
					ChkMail_OkYn.IsChecked = (bool)_nRow["mail_ok"];
					ChkDeli_FreeYn.IsChecked = (bool)_nRow["deli_free"];


					// per_biz_type false selects item 0, true selects item 1.
					if (!(bool)_nRow["per_biz_type"])
						cmbPer_biz_type.SelectedIndex = 0;
					else
						cmbPer_biz_type.SelectedIndex = 1;


					iRate = int.Parse(_nRow["mb_lv"].ToString());
					// mb_lv is stored from 1 while the combo index starts at 0, so level 3 selects
					// index 2.
					cmbMb_lv.SelectedIndex = iRate - 1;

					labLast_datetime.Content = string.Format("{0:yyyy-MM-dd HH:mm:ss}", _nRow["last_datetime"]);
					labLast_ip.Content = _nRow["last_ip"].ToString();

					dck_LastTime.Visibility = Visibility.Visible;
					dck_LastIp.Visibility = Visibility.Visible;

					txtCurPt_S.Text = _nRow["cur_point"].ToString();

					if (GVar.ConfigDB.AddYummy5987)
					{
						ChkPaybox_yn.IsChecked = (bool)_nRow["paybox_yn"];
						txtPaybox_domain.Text = _nRow["paybox_domain"].ToString();
					}

					m_ShopSaveMode = SaveMode.EDIT;
				}
			}
			catch (Exception ex)
			{
				// Any failure, such as a null column cast to bool or a non-numeric mb_lv, is
				// reported and the method returns false.
				GMod.ExceptionCommon(ex);
				return false;
			}

			return true;
		}

		private void DataSave()
		{
			// Focus moves to the save button before AssignData reads the form, so whichever
			// control had focus loses it first.
			if(!btnSave.IsFocused)
				btnSave.Focus();
			
			// For database user "mj", editing a customer whose code is 74 or less stops with an
			// information message and nothing is saved.
			if (GVar.Db.DbUser == "mj" &&
				m_saveMode == SaveMode.EDIT &&
				(int)m_dtTable.Rows[0]["code"] <= 74)
			{
				MsgBox.ShowInformation(J3Main.Properties.Resources.Str04534, GMod.GetApplicationProductName());
				return;
			}

			if (!AssignData()) return;

			// When opened for contact editing, a failed validation still closes the dialog with a
			// true result.
			if (!IsValid())
			{
				if (m_isEditContact)
					DialogResult = true;

				return;
			}

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // With this add-on, a filled bcnc code must have passed the lookup check
                // (m_IsRenlevikChk) before saving.
                if (!txtbcncCode.Text.Equals("") && !m_IsRenlevikChk) { 
                    MessageBox.Show("통합시스템 거래처 조회를 진행 후 저장해주세요.");
                    return;
                }
            }

            if(GVar.ConfigDB.AddonSpecialPriceSetHidden)
            {
                // The question is asked only when the ocode differs from mGetOcode and
                // special_price holds rows for this customer; answering No cancels the save.
                if (mGetOcode != GMod.ConvertToInt(m_dtTable.Rows[0]["ocode"].ToString()) && GVar.Db.GetRowCount("special_price", $"ccode = {GMod.ConvertToInt(Code)}") > 0)
                {
                    if (MsgBox.ShowYesNo("특별단가가 지정된 거래처입니다.\n사업장 변경 시 거래처에 지정된 특별단가는 유지됩니다.") == MessageBoxResult.No)
                    {
                        return;
                    }
                }
            }


			// isSuccess reflects only DbInsert or DbUpdate; the follow-up inserts and updates
			// below don't change it.
			isSuccess = false;


			switch (m_saveMode)
			{
				case SaveMode.ADDNEW:
					txtLoginPasswdView.Visibility = Visibility.Collapsed;
					txtLoginPasswdConfirmView.Visibility = Visibility.Collapsed;
					txtQuickOrderLoginPasswdView.Visibility = Visibility.Collapsed;
					txtQuickOrderLoginPasswdConfirmView.Visibility = Visibility.Collapsed;

					isSuccess = DbInsert();

					// Child rows get the customer code stamped in before each is inserted.
					if (isSuccess && m_dtTable2.Rows.Count > 0)
					{
						foreach (DataRow nRow in m_dtTable2.Rows)
						{
							TableBase.ChangedAssign(nRow, "ccode", this.Code);

							m_dbObject2.InsertRow(nRow);
						}
					}

					// The shop row is written only with the shop add-on, a non-SALE BizType, a
					// successful insert and a non-empty login id.
					if (GVar.ConfigDB.AddonShopManage && BizType != BizMode.SALE && isSuccess && txtLoginId.Text.ToString() != "")
					{
						TableBase.ChangedAssign(m_dtTable_Shop.Rows[0], "ccode", this.Code);
						m_dbObject_Shop.InsertRow(m_dtTable_Shop.Rows[0]);
					}

					// The last row is dropped before inserting, so with three rows two are
					// inserted; a single row inserts nothing.
					if ( isSuccess && m_dtTable_EventCust.Rows.Count > 1)
					{
						m_dtTable_EventCust.Rows.RemoveAt(m_dtTable_EventCust.Rows.Count -1);

						foreach (DataRow nRow in m_dtTable_EventCust.Rows)
						{
							TableBase.ChangedAssign(nRow, "ccode", this.Code);
							TableBase.ChangedAssign(nRow, "data_creator", GVar.LoginUser.UserCode);
							m_dbObject_Event_Cust.InsertRow(nRow);
						}
					}

					// Like the other extra inserts, automatic events are added only when
					// isSuccess is true.
					var table = GetAutoCustomerAddEvent();
					// GetAutoCustomerAddEvent may return null or an empty table, and either one
					// skips this step.
					if (isSuccess && table != null && table.Rows.Count > 0)
					{
						foreach (DataRow nRow in table.Rows)
						{
							TableBase.ChangedAssign(nRow, "ccode", this.Code);
							TableBase.ChangedAssign(nRow, "data_creator", GVar.LoginUser.UserCode);
							m_dbObject_Event_Cust.InsertRow(nRow);
						}
					}

					// 거래처등록에서 거래처 기초잔액을 INSERT.
					if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && isSuccess)
					{
						// Each balance row is given the customer code before it is written.
						for (int x = 0; x < m_officeXCustomerBeginBalanceTable.Rows.Count; ++x)
						{
							m_officeXCustomerBeginBalanceTable.Rows[x]["ccode"] = GMod.ConvertToInt(Code);
							OfficeXCustomerBalanceTable.UpdateOfficeXCustomerBeginBalance(GVar.Db, m_officeXCustomerBeginBalanceTable.Rows[x]);
						}
					}


					// 거래처등록에서 거래처 매출,매입 잔액을 INSERT.
					if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && isSuccess)
					{
						for (int x = 0; x < m_officeXCustomerCurrentBalanceTable.Rows.Count; ++x)
						{
							m_officeXCustomerCurrentBalanceTable.Rows[x]["ccode"] = GMod.ConvertToInt(Code);
							OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, m_officeXCustomerCurrentBalanceTable.Rows[x]);
						}
					}

					break;

				case SaveMode.EDIT:
					isSuccess = DbUpdate();

					if (GVar.ConfigDB.AddonShopManage && BizType != BizMode.SALE && isSuccess && txtLoginId.Text.ToString() != "")
					{
						// m_ShopSaveMode comes from RefreshDataShop: ADDNEW if no shop row
						// existed, otherwise EDIT.
						if (m_ShopSaveMode == SaveMode.ADDNEW)
						{
							TableBase.ChangedAssign(m_dtTable_Shop.Rows[0], "ccode", this.Code);
							m_dbObject_Shop.InsertRow(m_dtTable_Shop.Rows[0]);
						}
						else
						{
							m_dbObject_Shop.UpdateRow(m_dtTable_Shop.Rows[0]);
						}
					}

					// 거래처수정에서 거래처 기초잔액을 UPDATE.
					if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && isSuccess)
					{
						for (int x = 0; x < m_officeXCustomerBeginBalanceTable.Rows.Count; ++x)
						{
							m_officeXCustomerBeginBalanceTable.Rows[x]["ccode"] = GMod.ConvertToInt(Code);
							OfficeXCustomerBalanceTable.UpdateOfficeXCustomerBeginBalance(GVar.Db, m_officeXCustomerBeginBalanceTable.Rows[x]);
						}
					}

					// 거래처수정에서 거래처 매출,매입 잔액을 UPDATE.
					if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && isSuccess)
					{
						for (int x = 0; x < m_officeXCustomerCurrentBalanceTable.Rows.Count; ++x)
						{
							m_officeXCustomerCurrentBalanceTable.Rows[x]["ccode"] = GMod.ConvertToInt(Code);
							OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, m_officeXCustomerCurrentBalanceTable.Rows[x]);
						}
					}

					break;
			}

			if (!isSuccess)
			{
				MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
			}
			else
			{
				FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);

				// Continue-save applies only to new records when IsShowContinue is set; the caller
				// is told the new code first, then the form is reset instead of closed.
				if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW && IsShowContinue)
				{
					if (CallerHandler != null)
						CallerHandler(Code, m_saveMode, BizType);

					ContinueAddNew();
				}
				else
				{
					// Setting DialogResult closes a window shown with ShowDialog.
					DialogResult = true;	
				}
			}
		}
	}
}
