using System.Data.SqlTypes;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using MjWpfControls;
using J3Main;
using J3Main.BaseClasses;
using DevExpress.Xpf.Grid;
using System.Windows.Threading;
using Microsoft.Win32;
using WpfAnimatedGif;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace J3Main
{
	/// <summary>
	/// 고객/공급처 등록 및 수정 폼
	/// </summary>
	public partial class CustomersSaveWindow : Window, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Codes are limited to 6 characters.
		/// </summary>
		private const int CODE_MAX_LENGTH = 6;

		//2013-08-23
		#region 고객관리

		#region 1. 멤버 변수
		private J3Main.DbObject.CustomersTable m_dbObject = null;
		/// <summary>
		/// Each DbObject field is paired with the DataTable that holds its rows, such as contacts,
		/// shops, web links, limits and events.
		/// </summary>
		private System.Data.DataTable m_dtTable = null;

		private J3Main.DbObject.CustomerContactTable m_dbObject2 = null;
		private System.Data.DataTable m_dtTable2 = null;

		private J3Main.DbObject.CustomerShopTable m_dbObject_Shop = null;
		private System.Data.DataTable m_dtTable_Shop = null;
		/// <summary>
		/// Shop rows track their own save mode, separate from m_saveMode, so they can be inserted
		/// while the customer itself is being edited, or the reverse.
		/// </summary>
		private SaveMode m_ShopSaveMode = SaveMode.ADDNEW;
		private System.Data.DataTable m_dtCmb = null;
		private System.Data.DataTable m_dtFb = null;
		private MjLib.IConfigManager m_cfgForm;
		private MjLib.IConfigManager m_cfgGrid;
		private MjLib.IConfigManager m_cfgForm2;


		/// <summary>
		/// Starts as Insert, so a window opened without further setup treats the record as new.
		/// </summary>
		protected SaveMode m_saveMode = SaveMode.ADDNEW;

		//2016-07-24 찾아주기 버튼을 눌렀을 경우 menu_yn 값을 'y'로 
		public bool m_isCalledFindWindow = false;


		private J3Main.DbObject.CustomerLinkTable m_dbObject_WebLink = null;
		private System.Data.DataTable m_dtTable_WebLink = null;
		private bool m_bWebLink = false;

		private J3Main.DbObject.CustomerLimitTable m_dbObject_WebLimit = null;
		private System.Data.DataTable m_dtTable_WebLimit = null;
		private bool m_bWebLimit = false;
		private bool isSuccess;
		private bool m_isEditContact;
		public CustomersSaveWindow.AddTelNo addTelNo;
		
		/// <summary>
		/// Previous buy, sale and point balances are held as double, while the receivable and
		/// arrear values below are decimal.
		/// </summary>
		private double m_fOldBaln_buy;
		private double m_fOldBaln_sale;
		private double m_fOldBaln_pt;
		
		decimal dBeginRecvbl;
		/// <summary>
		/// The old receivable is kept next to the current one so both values are available at the
		/// same time.
		/// </summary>
		decimal dbegin_recvbl_old;
		decimal dBeginArrear;
		/// <summary>
		/// The old arrear is kept next to the current one in the same way.
		/// </summary>
		decimal dbegin_arrear_old;
		bool m_bImageFtp = false;

		MjWpfForms.WaitDialog m_Wait;

		//2014-05-16 Release노트 대량 수정으로 노트 수정 방지를 위함
		public bool IsSetMemoFocus;

		bool m_bAllalorOptionYn = false;
		bool m_bJejoOptionYn = false;
		bool isCreated = false;


		private BaseClasses.ModRenlevik m_modmdeq = null;
		bool m_IsRenlevikChk = false;

		public CustomersSaveWindow.AddEmail1 addEmail1;
		public CustomersSaveWindow.AddEmail2 addEmail2;

		J3Main.DbObject.EventPriceTable m_dbObject_Event = null;
		System.Data.DataTable m_dtTable_EventCust = null;
		System.Data.DataTable m_eventFindedTable = null;
		J3Main.DbObject.Event_X_CustomerTable m_dbObject_Event_Cust = null;

		System.Data.DataTable m_officeXCustomerBeginBalanceTable = null;
		System.Data.DataTable m_officeXCustomerCurrentBalanceTable = null;
		System.Data.DataTable m_officeXCustomerOldBalanceTable = null;

		private DataTable m_dtTable_ModuSign_m = null;
		private DataTable m_dtTable_ModuSign_d = null;

		bool m_bModuSignUpYn;

		bool m_bDocIdReYn;
		#endregion

		#region 2. 속성
		public string Code { get; set; }
		public int Ocode { get; set; } // Ocode - 지사 코드
		/// <summary>
		/// AddNewDefaultText, IsShowContinue, CallerHandler and FirstFocusFieldName have private
		/// getters, so callers can set them before showing the window but cannot read them back.
		/// </summary>
		public string AddNewDefaultText { private get; set; }
		public BizMode BizType { get; set; }
		public string comp_name { get; set; } // 제조사 입력후 추가버튼 눌러 추가시 거래처명에 입력한 제조사 텍스트 표시되도록 수정
		public string code2 { get; set; } // 제조사 입력후 추가버튼 눌러 추가시 고객코드2에 입력한 제조사코드 표시되도록 수정
		public bool IsShowContinue { private get; set; }
		public SaveCustomerWindowDelegate CallerHandler { private get; set; }
		public string FirstFocusFieldName { private get; set; }
		#endregion

		#region 3. 메소드
		#endregion


		#endregion
		#region 추가 전화번호 / 세금계산서 추가 이메일
		/// <summary>The extra phone numbers (telno2..4) kept beside the main one; CustomersTelAddSaveWindow edits them.</summary>
		public class AddTelNo
		{
			public string telNo2 = string.Empty, telNo3 = string.Empty, telNo4 = string.Empty;
		}

		/// <summary>The extra tax-invoice e-mails (1..4 with a note each) of the main charge person, and which one is the base (0: the main address).</summary>
		public class AddEmail1
		{
			public string email1 = string.Empty, email2 = string.Empty, email3 = string.Empty, email4 = string.Empty;
			public string bigo1 = string.Empty, bigo2 = string.Empty, bigo3 = string.Empty, bigo4 = string.Empty;
			public int emailBase;
		}

		/// <summary>The same for the second charge person.</summary>
		public class AddEmail2 : AddEmail1 { }
		#endregion
		#region 찾아주기 2차
		bool m_bUseStoreHousePlace = false;		//당일입고, 전일일입고 분리여부
		#endregion

	}
}
