/*
 * Lets the user map each shop payment code in PayMethods to a collection type and, depending on
 * that type, to a credit card, bankbook or bill note, stored per shop key in the option store. The
 * constructor groups the five rows of controls into arrays whose indexes line up with PayMethods
 * rows. On load, InitControls fills the combos and find-box parameters, then LoadSettings reads
 * the saved options into snapshot arrays and into the controls. Saving first compares the controls
 * with those snapshots through IsChanged and then writes through SaveSettings. m_iGodo5_Key is
 * read at load time, so its value then decides which options are shown.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main
{
  /// <summary>
  /// Godo5PayMethodWindow.xaml에 대한 상호 작용 논리
  /// </summary>
  public partial class Godo5PayMethodWindow : Window
  {
    /// <summary>
    /// Each row pairs the code used by the shop with the J3 payment item name. The row order is the
    /// index used by every control and snapshot array, and the name in column 1 is part of each
    /// option name, so renaming it changes which stored options are read.
    /// </summary>
    public static readonly string[,] PayMethods = new string[,]
    {
                // 고도에서 쓰는 코드, J3에서 결제항목명
                { "gb", "무통장입금" },
                { "pc", "신용카드" },
                { "pb", "계좌이체" },
                { "pv", "가상계좌" },
                { "ph", "휴대폰" },
    };

    private IConfigManager m_cfgForm = null;
    private CallaVel.DbObject.Options m_configDB = null;

    /// <summary>
    /// Shop key, placed in every option name and in the godo5_key filter of the lookup query; it
    /// stays 0 unless assigned.
    /// </summary>
    public int m_iGodo5_Key = 0;

    /// <summary>
    /// Each array holds five controls, and every loop runs over PayMethods rows, so these lengths
    /// must match the number of PayMethods rows.
    /// </summary>
    private MjComboBox[] m_cmbDealTypes = null;
    private FindBox[] m_fbBankbooks = null;
    private FindBox[] m_fbCreditCards = null;
    private FindBox[] m_fbBillNotes = null;

    /// <summary>
    /// Snapshot of the stored values taken by LoadSettings and compared by IsChanged; the
    /// constructor sizes it from PayMethods.
    /// </summary>
    private int[] m_iDealTypes = null;
    private int[] m_iBankCodes = null;
    private int[] m_iCardCodes = null;
    private string[] m_sBillCodes = null;

    public Godo5PayMethodWindow(IConfigManager _cfgForm)
    {
      InitializeComponent();

      m_cfgForm = _cfgForm;
      m_configDB = GVar.ConfigDB;

      m_cmbDealTypes = new MjWpfControls.MjComboBox[]
      {
        cmbDealType1, cmbDealType2, cmbDealType3, cmbDealType4, cmbDealType5,
      };

      m_fbBankbooks = new FindBox[]
      {
        fbBankbook1, fbBankbook2, fbBankbook3, fbBankbook4, fbBankbook5,
      };

      m_fbCreditCards = new FindBox[]
      {
        fbCreditCard1, fbCreditCard2, fbCreditCard3, fbCreditCard4, fbCreditCard5,
      };

      m_fbBillNotes = new FindBox[]
      {
        fbBillNote1, fbBillNote2, fbBillNote3, fbBillNote4, fbBillNote5,
      };

      int iLength = PayMethods.GetLength(0);
      m_iDealTypes = new int[iLength];
      m_iBankCodes = new int[iLength];
      m_iCardCodes = new int[iLength];
      m_sBillCodes = new string[iLength];
    }

    /// <summary>
    /// The input is trimmed and lowercased before matching, so " PC " returns "신용카드"; null, empty
    /// or unknown codes give null.
    /// </summary>
    public static string GetMethodName(string _sSettleKind)
    {
      if (string.IsNullOrEmpty(_sSettleKind))
      {
        return null;
      }

      for (int i = 0; i < PayMethods.GetLength(0); i++)
      {
        if (PayMethods[i, 0] == _sSettleKind.Trim().ToLower())
        {
          return PayMethods[i, 1];
        }
      }

      return null;
    }

    #region Description: public static string GetOptionName(string _sMethodName, string _sKind, int _iGodo5Key)
    /// <summary>
    /// 옵션명을 얻어오기
    /// </summary>
    /// <param name="_sMethodName">결제항목명</param>
    /// <param name="_sKind">... -> 결제방법, 통장, 카드, 어음</param>
    /// <param name="_iGodo5Key">고도몰key</param>
    /// <returns>옵션명</returns>
    public static string GetOptionName(string _sMethodName, string _sKind, int _iGodo5Key)
    {
      // For example, method "신용카드", kind "카드" and key 7 give "고도몰5_신용카드_카드_7".
      return "고도몰5_" + _sMethodName + "_" + _sKind + "_" + _iGodo5Key.ToString();
    }
    #endregion

    #region Description: 창이 열릴 때
    private void Window_Loaded(Object sender, RoutedEventArgs e)
    {
      // If the shared load check fails, the window closes before any control is filled.
      if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
      {
        Close();
        return;
      }

      InitControls();
    }
    #endregion

    #region Description: 창이 닫힐 때
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      GMod.WindowClosingCommon(this, m_cfgForm);
    }
    #endregion

    #region Description: 창에서 일어나는 key이벤트 처리
    private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // F2 with no modifier acts like a click on the save button and is marked handled so it goes
      // no further.
      if ((e.Key == Key.F2) && (e.KeyboardDevice.Modifiers == ModifierKeys.None))
      {
        ControlsUtil.PerformClick(this.btnSave);

        e.Handled = true;
      }
    }
    #endregion

    #region Description: 저장버튼을 누를 때
    private void btnSave_Click(object sender, RoutedEventArgs e)
    {
      // When nothing differs from the loaded snapshot, only an information message is shown and
      // nothing is written.
      if (IsChanged() == false)
      {
        MjLib.MsgBox.ShowInformation(Properties.Resources.Str00813, "");
        return;
      }

      if (SaveSettings() == false)
      {
        return;
      }

      //설정에 성공했습니다.
      FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
      // Setting DialogResult closes the window and returns true to the caller.
      this.DialogResult = true;
    }
    #endregion

    #region Description: 컨트롤들을 초기화
    private bool InitControls()
    {
      this.Cursor = Cursors.Wait;

      #region Description: 신용카드 조회창, 받을어음 조회창, 통장 조회창의 Parms을 셋팅
      // All five rows share one params object per kind, each scoped to the login user's office;
      // the card and bankbook lookups allow adding new entries, while the bill note params leave
      // that flag unset.
      CreditCardFindWindow.Params cardParms = new CreditCardFindWindow.Params("");
      cardParms.Ocode = GVar.LoginUser.OfficeCode;
      cardParms.BizMode = BizMode.SALE;
      cardParms.IsAllowAddNew = true;

      BillnoteFindWindow.Params billParms = new BillnoteFindWindow.Params("");
      billParms.Ocode = GVar.LoginUser.OfficeCode;
      billParms.BizMode = BizMode.SALE;

      BankbookFindWindow.Params bankParms = new BankbookFindWindow.Params("");
      bankParms.Ocode = GVar.LoginUser.OfficeCode;
      bankParms.IsAllowAddNew = true;

      // Every row's combo gets the same collection-type list with no top item, because the stored
      // type number is used directly as SelectedIndex.
      for (int j = 0; j < PayMethods.GetLength(0); j++)
      {
        //수금구분 ComboBox
        FillComboBoxUtil.Fill
        (
          m_cmbDealTypes[j], RecvPayTable.GetFillComboBoxData(),
          FillComboBoxUtil.TopItemType.NONE, null
        );
  
        m_fbCreditCards[j].Parms = cardParms;
        m_fbBillNotes[j].Parms = billParms;
        m_fbBankbooks[j].Parms = bankParms;
      }
      #endregion 

      // Loading runs after the combos are filled, since it sets SelectedIndex on them.
      LoadSettings();
      
      this.Cursor = Cursors.Arrow;
      return true;
    }
    #endregion

    #region Description: 설정에 관련된것들을 읽어옴
    private void LoadSettings()
    {
      for (int i = 0; i < PayMethods.GetLength(0); i++)
      {
        string sMethodName = PayMethods[i, 1];

        // Missing options default to "0", or "" for the bill note, so a new shop key shows index 0
        // and empty find boxes.
        m_iDealTypes[i] = GMod.ConvertToInt(m_configDB.GetValue(GetOptionName(sMethodName, "결제방법", m_iGodo5_Key), "0"));
        m_iBankCodes[i] = GMod.ConvertToInt(m_configDB.GetValue(GetOptionName(sMethodName, "통장", m_iGodo5_Key), "0"));
        m_iCardCodes[i] = GMod.ConvertToInt(m_configDB.GetValue(GetOptionName(sMethodName, "카드", m_iGodo5_Key), "0"));
        m_sBillCodes[i] = m_configDB.GetValue(GetOptionName(sMethodName, "어음", m_iGodo5_Key), "");


        m_cmbDealTypes[i].SelectedIndex = m_iDealTypes[i];
        // Visibility is set directly here as well, so each row's boxes match the stored type.
        SetFindBoxVisibility(i, m_iDealTypes[i]);

        string sSQL = string.Empty;
        // One query returns up to three parts. Part 0 is the bankbook, named with its account
        // number in parentheses; part 1 is the credit card; part 2 is the bill note, whose code
        // doubles as its name. Each part is joined to godo5_key, so only records of the office
        // tied to this shop key match.
        sSQL = " SELECT 0 AS part, a.nidx AS code, concat(a.name, '(', IFNULL(a.acntnumber, ''), ')') AS name";
        sSQL += " FROM bankbook AS a";
        sSQL += " INNER JOIN godo5_key AS b ON a.ocode = b.ocode";
        sSQL += " WHERE a.nidx = " + m_iBankCodes[i].ToString();
        sSQL += "   AND b.code = " + m_iGodo5_Key.ToString();
        sSQL += " UNION ALL";
        sSQL += " SELECT 1 AS part, a.nidx AS code, a.name AS name";
        sSQL += " FROM credit_card AS a";
        sSQL += " INNER JOIN godo5_key AS b ON a.ocode = b.ocode";
        sSQL += " WHERE a.nidx = " + m_iCardCodes[i].ToString();
        sSQL += "   AND b.code = " + m_iGodo5_Key.ToString();
        sSQL += " UNION ALL";
        sSQL += " SELECT 2 AS part, a.code AS code, a.code AS name";
        sSQL += " FROM billnote AS a";
        sSQL += " INNER JOIN godo5_key AS b ON a.ocode = b.ocode";
        // Single quotes in the stored bill code are doubled so the string literal stays intact.
        sSQL += " WHERE a.code = '" + m_sBillCodes[i].Replace("'", "''") + "'";
        sSQL += "   AND b.code = " + m_iGodo5_Key.ToString();

        DataTable dt = GVar.Db.GetDataTable(sSQL, true, false);
        if (dt != null)
        {
          // A part fills its find box only when exactly one row matches; zero or several matches
          // leave the box as it is.
          DataRow[] drs = dt.Select("part=0");
          if (drs.Length == 1)
          {
            this.m_fbBankbooks[i].SetTextCode(drs[0]["code"].ToString(), drs[0]["name"].ToString());
          }

          drs = dt.Select("part=1");
          if (drs.Length == 1)
          {
            this.m_fbCreditCards[i].SetTextCode(drs[0]["code"].ToString(), drs[0]["name"].ToString());
          }

          drs = dt.Select("part=2");
          if (drs.Length == 1)
          {
            this.m_fbBillNotes[i].SetTextCode(drs[0]["code"].ToString(), drs[0]["name"].ToString());
          }
        }
      }
    }
    #endregion

    #region Description: 변한것이 있는지?
    /// <summary>
    /// Returns true at the first row where the combo index or any find-box code differs from the
    /// snapshot; card and bankbook codes are compared as ints and bill codes as strings.
    /// </summary>
    private bool IsChanged()
    {
      for (int i = 0; i < PayMethods.GetLength(0); i++)
      {
        if (this.m_iDealTypes[i] != this.m_cmbDealTypes[i].SelectedIndex)
        {
          return true;
        }

        if (this.m_iBankCodes[i] != GMod.ConvertToInt(this.m_fbBankbooks[i].Code))
        {
          return true;
        }

        if (this.m_iCardCodes[i] != GMod.ConvertToInt(this.m_fbCreditCards[i].Code))
        {
          return true;
        }

        if (this.m_sBillCodes[i] != this.m_fbBillNotes[i].Code)
        {
          return true;
        }
      }

      return false;
    }
    #endregion

    #region Description: 값이 맞는지 검사
    private bool IsValid()
    {
      return true;
    }
    #endregion

    #region Description: 설정을 저장
    private bool SaveSettings()
    {
      if (IsValid() == false)
      {
        return false;
      }

      for (int i = 0; i < PayMethods.GetLength(0); i++)
      {
        string sMethodName = PayMethods[i, 1];
        // The combo index is written as the collection type, and only the option for the selected
        // kind is written after it, so codes stored for the other kinds keep their previous
        // values.
        int iDealType = this.m_cmbDealTypes[i].SelectedIndex;
        
        m_configDB.SetValue(GetOptionName(sMethodName, "결제방법", m_iGodo5_Key), iDealType.ToString());

        if (iDealType == 1)
        {
          // A card or bankbook box with no code stores "0", and a bill note box stores "",
          // matching the defaults that LoadSettings reads.
          m_configDB.SetValue(GetOptionName(sMethodName, "카드", m_iGodo5_Key), (this.m_fbCreditCards[i].Code ?? "0").ToString());
        }
        else if (iDealType == 2)
        {
          m_configDB.SetValue(GetOptionName(sMethodName, "통장", m_iGodo5_Key), (this.m_fbBankbooks[i].Code ?? "0").ToString());
        }
        else if (iDealType == 3)
        {
          m_configDB.SetValue(GetOptionName(sMethodName, "어음", m_iGodo5_Key), (this.m_fbBillNotes[i].Code ?? "").ToString());
        }
      }

      return true;
    }
    #endregion

    #region Description: FindBox의 보이기/숨기기를 설정함
    /// <summary>
    /// Type 1 shows only the credit card box, 2 only the bankbook box and 3 only the bill note box;
    /// any other value hides all three.
    /// </summary>
    private void SetFindBoxVisibility(int _iRow, int _iDealType)
    {
      this.m_fbCreditCards[_iRow].Visibility = (_iDealType == 1 ? Visibility.Visible : Visibility.Collapsed);
      this.m_fbBankbooks[_iRow].Visibility = (_iDealType == 2 ? Visibility.Visible : Visibility.Collapsed);
      this.m_fbBillNotes[_iRow].Visibility = (_iDealType == 3 ? Visibility.Visible : Visibility.Collapsed);
    }
    #endregion

    #region Description: 수금구분 ComboBox의 SelectionChanged이벤트 핸들러
    private void cmbDealType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      MjComboBox item = sender as MjComboBox;
      // Returns early if the event arrives before the constructor has built the combo array.
      if (item == null || m_cmbDealTypes == null)
      {
        return;
      }

      // The row is found from the sender's position in m_cmbDealTypes.
      int nRow = Array.IndexOf<MjComboBox>(m_cmbDealTypes, item);
      if (nRow < 0)
      {
        return;
      }

      //수금구분(카드, 통장, 어음)에 따라 FindBox 보이기/숨기기를 설정
      SetFindBoxVisibility(nRow, GMod.ConvertToInt(item.SelectedValue));
    }
    #endregion
  }
}
