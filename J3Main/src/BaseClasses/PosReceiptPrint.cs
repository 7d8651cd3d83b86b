/*
 * Prepares and dispatches POS receipt printing. PrintRcpt resets the page layout and print options
 * held in static fields, reads the user's POS setup, and then calls InitReceipt to settle the
 * driver mode, the two-line option and the copy count. It then hands off to one printing routine
 * chosen by receipt type. InitReceipt reads fields that PrintRcpt sets just before it, so that
 * order must be kept. All state is static and is overwritten on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;        
using MjLib;
using J3Main.Properties;
using System.Net.Sockets;

namespace J3Main.BaseClasses {
  public static partial class PosReceiptPrint{

    #region 필드
    static PrintPreviewWindow m_wnd;
    /// <summary>
    /// Layout values that PrintRcpt sets again on every call. The origin is 3,3, or 2,2 when the
    /// printer name contains both "SRP" and "350". The width is 60 when PrintControl is 100 and 67
    /// otherwise, and the height is 4.
    /// </summary>
    static double m_x;
    static double m_y;
    static double m_w;
    static double m_h;
    static int m_ih_base;
    static int m_ih;
    static Color  m_CMainColor;

    static bool m_bPrintDriveTypeYn;
    static bool m_b2LineYn;
    static bool m_bRePrintYN;

    /// <summary>
    /// Chooses the copy-count rule in InitReceipt. The values 0 to 3 are handled; any other value
    /// leaves m_iCopy as the previous call left it.
    /// </summary>
    static int m_iReceipType;
    public static int m_iCopy;
    static int m_iCnt;
    static int m_iCopies_CardType01;
    static int m_iCopies_CardType02;
    static int m_iCopies_CardType03;

    /// <summary>상점에서 관리하는 영수증 양식 1~6</summary>
    static int m_iReceipt;

    /// <summary>
    /// Always 42, set in PrintRcpt.
    /// </summary>
    static int m_iTotalLength;

    public static bool m_taxYn = false;
    static bool m_bIsPrintOrderNumber;

    public static int m_iPrintPort;
    public static int m_iCopyCheck;

    #endregion

    #region 함수

    /// <summary>
    /// _iReceipt of -1 means the form is read from the config, and a nonzero _iCnt forces the copy
    /// count. An _itype outside 0 to 6 runs the setup and the optional copy dialog but prints
    /// nothing.
    /// </summary>
    public static void PrintRcpt(int _mKey, int _itype = 0, Window _wnd = null, int _iReceipType = 0,
                                 bool _bRePrintYN = false, int _iReceipt = -1, int _iCnt = 0, bool _RecvCancelYn = false, int printPort = 0, List<string> listPassPort = null, int taxRefundCancelNidx = -1)
    {
      m_x = 3; m_y = 3;

      if (Settings.Default.Printer_PosReceipt != string.Empty && Settings.Default.Printer_PosReceipt.Contains("SRP") && Settings.Default.Printer_PosReceipt.Contains("350"))
      {
          m_x = 2; m_y = 2;
      }

      if (Settings.Default.PrintControl == 100)
      {
          m_w = 60;

      }
      else
      {
          m_w = 67;
      }

      m_h = 4;

      m_bRePrintYN = _bRePrintYN;
      m_iReceipType = _iReceipType;
      m_iCnt = _iCnt;

      m_iPrintPort = printPort;

      if (_iReceipt != -1)
        m_iReceipt = _iReceipt;
      else
        m_iReceipt = int.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_영수증양식", "1"));


      m_iTotalLength = 42;
      // Flags are stored as strings and compared with bool.ToString(), so only an exact "True"
      // turns this on.
      if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_거래순번인쇄", false.ToString()) == true.ToString())
      {
        m_bIsPrintOrderNumber = true;
      }
      else
      {
        m_bIsPrintOrderNumber = false;
      }

      // Must come after the fields above are assigned, because InitReceipt reads m_iCnt,
      // m_iReceipType and m_bRePrintYN.
      InitReceipt();

      switch (_itype)
      {
        case 0: //고객용
          PrintRcptSale(_mKey, _wnd, _RecvCancelYn);
          break;

        case 1: //미수용
          PrintRcptMisu(_mKey, _wnd, _RecvCancelYn);
          break;

        case 2: //결제용
          PrintRcptCash(_mKey, _wnd);
          break;

        case 3: //결산용
          PrintRcptAccounts(_mKey, _wnd);
          break;
        case 4: //결제해지용
          PrintRcptCash_New(_mKey, _wnd);
          break;
        case 5: //환급출력용
          PrintRcptTaxRefund(_mKey, _wnd, _RecvCancelYn, listPassPort, -1);
          break;
        case 6: //환급취소출력용
          // With the default taxRefundCancelNidx of -1, or with 0, nothing is printed.
          if (taxRefundCancelNidx > 0)
          { PrintRcptTaxRefund(_mKey, _wnd, true, listPassPort, taxRefundCancelNidx); }
          break;
      }
    }


    /// <summary>
    /// Derives the driver-type flag from the VAN and the print settings, reads the two-line and
    /// per-card-copy options, and computes m_iCopy. It may ask the user to confirm the count.
    /// </summary>
    static void InitReceipt()
    {

      int iVan = Settings.Default.POS_Van;

      // T-Pay and NICE always take the driver type from POS_PrintType (SmartRo is not among this
      // version's VANs, GVar.eVanType). Other VANs do so only when POS_PrintYn is off, and otherwise
      // use false.
      if (iVan == (int)GVar.eVanType.TPay)
      {
        if (Settings.Default.POS_PrintType == "0")
        {
          m_bPrintDriveTypeYn = false;
        }
        else
        {
          m_bPrintDriveTypeYn = true;
        }
      }
      else if ((!Settings.Default.POS_PrintYn))
      {
        if (Settings.Default.POS_PrintType == "0")
        {
          m_bPrintDriveTypeYn = false;
        }
        else
        {
          m_bPrintDriveTypeYn = true;
        }
      }
      else
      {
        m_bPrintDriveTypeYn = false;
      }

      //나이스
      if (iVan == (int)GVar.eVanType.KIPS_NICE)
      {
        if (Settings.Default.POS_PrintType == "0")
        {
          m_bPrintDriveTypeYn = false;
        }
        else
        {
          m_bPrintDriveTypeYn = true;
        }

      }

      // Any stored value other than "False" enables two-line printing.
      if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_2줄인쇄", false.ToString()) == false.ToString())
        m_b2LineYn = false;
      else
        m_b2LineYn = true;

      // int.Parse throws if a stored copy count is not numeric.
      m_iCopies_CardType01 = int.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_영수증매수_고객용", "1"));
      m_iCopies_CardType02 = int.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_영수증매수_가맹점용", "1"));
      m_iCopies_CardType03 = int.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_영수증매수_카드사용", "0"));

      #region 가맹점용, 고객용 영수증 매수 설정

      if (m_iCnt == 0) //0이면 정상처리,  특수한경우(재발행시) 2가 넘어옴
      {
        switch (m_iReceipType)
        {
          case 0: //간이영수증
            m_iCopy = int.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_간이영수증매수", "1"));
            break;
          case 1: //카드영수증
            // With the defaults 1 + 1 + 0, a card receipt prints 2 copies.
            m_iCopy = m_iCopies_CardType01 + m_iCopies_CardType02 + m_iCopies_CardType03;
            break;
          case 2:// 현금영수증
            m_iCopy = int.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_현금영수증매수", "2"));
            break;
          case 3: // 결제취소용
            m_iCopy = 1;
            break;
        }

        // The single-copy reprint option applies only when no explicit count was passed.
        if (m_bRePrintYN)
        {
          if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_영수증재발행1장출력", false.ToString()) == true.ToString())
          {
            m_iCopy = 1;
          }
        }
      }
      else
      {
        // An explicit count from the caller wins, and the reprint setting is not checked here.
        m_iCopy = m_iCnt;
      }


      //사용자 설정후 인쇄버튼 선택시 인쇄매수 출력
      if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_인쇄매수매번묻기", false.ToString()) == true.ToString())
      {
        PosReceiptNumWindow wnd = new PosReceiptNumWindow();
        wnd.Owner = Application.Current.MainWindow;
        wnd.m_iReceiptNum = m_iCopy;
        if (wnd.ShowDialog() == true)
        {
          m_iCopy = wnd.m_iReceiptNum;
          if (Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
          { m_iPrintPort = wnd.m_iReceiptPort; }
        }

      }

      #endregion

    }

    #endregion
  }
}
