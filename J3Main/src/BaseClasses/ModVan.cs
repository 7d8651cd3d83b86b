/*
 * Builds payment request messages for several card-payment VANs and parses their replies, keeping
 * one transaction's state in static fields. SetVanSetup reads the configured VAN kind, records the
 * request type, clears the tax-free amount and loads the vanindata and vanoutdata layouts; the
 * caller then fills m_dbRowVanIn and m_dNoTax. MakeTextLayOut turns that row into a fixed-width,
 * delimited, byte-framed or JSON request for the selected kind. SetTextRecvData (bytes) or
 * SetTextRecvData_Json (JSON) then routes the reply to a parser that writes approval, date, card
 * and company fields into m_dbRowVanOut and m_dbRowVanIn. The VK_FDK_READER kind instead drives a
 * dongle library directly through FDK_Auth.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Net.Sockets;

using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Windows;
using J3Main.Properties;
using System.Globalization;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Security.Cryptography;
using J3Main.BaseClasses.BestPos;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// Because the class is static, every caller shares one m_VanKind, one request type, one m_iLen
    /// cursor and one pair of rows. Starting a second exchange before the first reply is parsed
    /// overwrites the first one's state, and two parsers running at once would move the same
    /// cursor.
    /// </summary>
    public static class ModVan
    {
        /// <summary>
        /// Two-byte prefix that BuildRequest copies to the front of every KIS_TEXT request, ahead
        /// of the two-character trade code.
        /// </summary>
        private static readonly byte[] REQ_MARK_0x41 = new byte[2] { 0x41, 0x30 };
        #region Member Variables. -----------------------------------------------------
        // 복합카드 전송용
        public enum VanKind
        {
            /// <summary>
            /// Members take implicit values from 0 upward in declaration order, VK_KS_KCP = 0
            /// through VK_THE_KIS_READER = 13. SetVanSetup casts the integer POS_Van setting
            /// straight to this enum, so inserting or reordering members changes which VAN a saved
            /// setting selects.
            /// </summary>
            VK_KS_KCP = 0,
            VK_KS_IC_READER,
            VK_KICC_KCP,
            VK_KICC_IC_READER,
            VK_FDK_READER,
            VK_NICE_KCP,
            VK_NICE_READER,
            VK_TPAY_KCP,
            VK_KOCES_KCP,
            VK_KOCES_READER,
            VK_THE_BEST_PAY,
            VK_THE_BEST_PAY_TOSS,
            VK_THE_KIS,
            VK_THE_KIS_READER,
        }

        /// <summary>
        /// Cancel-type value that KIS_TEXT places in the eleventh field of a SIMPLEPAY_CANCEL
        /// request. Nothing in this class resets it, so it keeps its last value across
        /// transactions.
        /// </summary>
        public static string m_SimplePayCancelType { get; set; } = "";


        /// <summary>
        /// Tables loaded by SetVanSetup. Both are nulled before reloading, so a failed load leaves
        /// the failing one null. FDK_Auth reads Rows[0] of m_VanInTable directly for card approval,
        /// card cancel and cash cancel, so for those paths the table must hold at least one row.
        /// </summary>
        public static System.Data.DataTable m_VanInTable;
        public static System.Data.DataTable m_VanOutTable;
        /// <summary>
        /// Current request row and result row. Every text builder reads m_dbRowVanIn, and the
        /// parsers write result fields into both rows. Nothing in this class assigns these fields,
        /// so they must point at rows before MakeTextLayOut or any parser runs, or the indexers
        /// throw NullReferenceException.
        /// </summary>
        public static System.Data.DataRow m_dbRowVanIn;
        public static System.Data.DataRow m_dbRowVanOut;

        /// <summary>
        /// Holds this default until SetVanSetup overwrites it from settings. MakeTextLayOut,
        /// SetTextRecvData and SetTextRecvData_Json all switch on it, and the VK_THE_BEST_PAY
        /// builder and parser also compare it against VK_THE_BEST_PAY_TOSS.
        /// </summary>
        public static VanKind m_VanKind = VanKind.VK_KS_KCP;
        /// <summary>
        /// Set only by SetVanSetup. The builders and parsers branch on it, so it must describe the
        /// same operation for both the request and the reply that follows.
        /// </summary>
        public static PosVanCommonWindow.VanRequestType m_VanRequestType;

        /// <summary>
        /// Read cursor shared by the CutString overloads. Each call returns the slice that starts
        /// at m_iLen and then advances m_iLen by the slice width. The fixed-width parsers set it to
        /// 0 before the first slice, so fields are taken strictly in call order.
        /// </summary>
        public static int m_iLen = 0; //

        /// <summary>
        /// Tax-free portion of the price. The tax-split code in the builders treats 0 as "no
        /// tax-free part", so SetVanSetup's reset to 0 must come before the caller assigns it.
        /// KIS_READER_TEXT and KIS_READER_RECVTEXT use its magnitude, while TPAY_KCP_TEXT sends it
        /// as given.
        /// </summary>
        public static double m_dNoTax = 0; //면세

        /// <summary>
        /// Balance text from field 18 of a NICE_KCP card reply. NICE_KCP_RECVTEXT clears it at the
        /// start of each parse and sets it only when the reply has more than 18 fields.
        /// </summary>
        public static string m_sBalance;
        #endregion ---------------------------------------------------------------------

        #region Member Functions. ------------------------------------------------------
        /// <summary>
        /// VAN 설정
        /// </summary>
        /// <param name="_VanRequestType"></param>
        /// <returns></returns>
        public static bool SetVanSetup(PosVanCommonWindow.VanRequestType _VanRequestType)
        {
            // The integer setting is cast to VanKind with no range check. A value outside 0 to 13
            // yields an undefined enum value. MakeTextLayOut maps that value to an empty request,
            // and the two dispatchers map it to success without parsing.
            m_VanKind = (VanKind)Settings.Default.POS_Van;
            m_VanRequestType = _VanRequestType;

            // Both tables are nulled before reloading, so a failed query cannot leave the previous
            // transaction's table in place. m_dbRowVanIn and m_dbRowVanOut are not touched here
            // and still refer to whatever rows they held before.
            m_VanInTable = null;
            m_VanOutTable = null;
            // Clearing the tax-free amount here means callers must set m_dNoTax after SetVanSetup;
            // a value set beforehand is lost.
            m_dNoTax = 0;

            // The input table is loaded first. If that load fails, the output query never runs and
            // m_VanOutTable stays null.
            if (!SetVanInTable())
                return false;

            if (!SetVanOutTable())
                return false;

            return true;
        }

        /// <summary>
        /// 전송DATA TABLE 생성
        /// </summary>
        /// <returns></returns>
        static bool SetVanInTable()
        {
            // Only a null result counts as failure; a table with zero matching rows still returns
            // true.
            string sQur = "SELECT * FROM vanindata where code = -1";
            m_VanInTable = GVar.Db.GetDataTable(sQur, true, false);
            if (m_VanInTable == null)
                return false;

            return true;
        }

        /// <summary>
        /// 수신DATA TABLE 생성
        /// </summary>
        /// <returns></returns>
        static bool SetVanOutTable()
        {
            // Same pattern as SetVanInTable, for vanoutdata: any non-null table, even one with no
            // rows, returns true.
            string sQur = "SELECT * FROM vanoutdata where code = -1";
            m_VanOutTable = GVar.Db.GetDataTable(sQur, true, false);
            if (m_VanOutTable == null)
                return false;

            return true;
        }

        /// <summary>
        /// 문자열 분할.
        /// </summary>
        /// <param name="_sTextReal"></param>
        /// <param name="_iLen"></param>
        /// <returns></returns>
        static string CutString(string _sTextReal, int _iLen)
        {
            // Takes _iLen characters starting at the shared cursor and advances the cursor. With
            // m_iLen at 0, CutString(text, 4) returns characters 0 to 3 and leaves m_iLen at 4, so
            // the next call starts at 4. Widths count characters, not bytes. A slice past the end
            // throws ArgumentOutOfRangeException before the cursor moves.
            string sData = _sTextReal.Substring(m_iLen, _iLen);

            m_iLen += _iLen;

            return sData;
        }

        /// <summary>
        /// 문자열 분할.
        /// </summary>
        /// <param name="_sTextReal"></param>
        /// <param name="_iLen"></param>
        /// <returns></returns>
        static string CutString(byte[] _sTextReal, int _iLen)
        {
            int iPos = 0;

            byte[] byteSrc = new byte[_iLen];
            // Copies _iLen bytes from offset m_iLen into a new array. A reply shorter than m_iLen
            // + _iLen throws IndexOutOfRangeException from this loop, and m_iLen has not yet
            // advanced at that point.
            for (int i = m_iLen; i < m_iLen + _iLen; i++)
            {
                byteSrc[iPos] = _sTextReal[i];
                iPos++;
            }

            // The cursor advances by the byte width, not by the decoded character count, so fields
            // that hold multi-byte characters still line up with byte offsets.
            m_iLen += _iLen;

            // Decodes with Encoding.Default, so the text depends on the platform's default
            // encoding. CutString_Koces below differs only in using code page 949.
            string sData = System.Text.Encoding.Default.GetString(byteSrc);

            return sData;
        }

        /// <summary>
        /// 문자열 분할.
        /// </summary>
        /// <param name="_sTextReal"></param>
        /// <param name="_iLen"></param>
        /// <returns></returns>
        static string CutString_Koces(byte[] _sTextReal, int _iLen)
        {
            int iPos = 0;

            byte[] byteSrc = new byte[_iLen];
            for (int i = m_iLen; i < m_iLen + _iLen; i++)
            {
                byteSrc[iPos] = _sTextReal[i];
                iPos++;
            }

            m_iLen += _iLen;

            // Code page 949 is the Korean Windows code page, in which Korean characters take two
            // bytes. The byte widths passed by the KOCES parsers therefore count each such
            // character as two.
            string sData = System.Text.Encoding.GetEncoding(949).GetString(byteSrc);

            return sData;
        }

        /// <summary>
        /// Returns a new array of length items copied from startIndex; for example,
        /// SplitArray(reply, 26, 4) yields bytes 26 to 29. Array.Copy throws ArgumentException when
        /// startIndex + length runs past the source.
        /// </summary>
        public static T[] SplitArray<T>(T[] array, int startIndex, int length)
        {
            T[] subArray = new T[length];
            Array.Copy(array, startIndex, subArray, 0, length);
            return subArray;
        }

        /// <summary>
        /// Decodes the whole array with Encoding.Default and returns the resulting string; the
        /// bytes are not reordered.
        /// </summary>
        public static string SwapWord(byte[] word)
        {
            return System.Text.Encoding.Default.GetString(word);
        }
        #endregion ---------------------------------------------------------------------

        #region VAN 공통 -------------------------------------------------------------
        /// <summary>
        /// VAN 전송요청. Text Lay Out 작성.
        /// </summary>
        /// <returns></returns>
        public static string MakeTextLayOut()
        {
            // An empty result can mean several things: a kind with no case here (VK_FDK_READER or
            // an undefined value), an ETC request, or a builder's own refusal. KIS_READER_TEXT,
            // KOCES_KCP_TEXT and KOCES_IC_TEXT return empty when the amounts do not add up.
            string sData = string.Empty;
            switch (m_VanKind)
            {
                case VanKind.VK_KS_KCP:
                    sData = KS_KCP_TEXT();
                    break;
                case VanKind.VK_KS_IC_READER:
                    sData = KS_IC_TEXT();
                    break;
                case VanKind.VK_KICC_KCP:
                    sData = KICC_KCP_TEXT();
                    break;
                case VanKind.VK_KICC_IC_READER:
                    sData = KICC_IC_TEXT();
                    break;
                case VanKind.VK_NICE_KCP:
                    sData = NICE_KCP_TEXT();
                    break;
                case VanKind.VK_NICE_READER:
                    sData = NICE_IC_TEXT();
                    break;
                case VanKind.VK_TPAY_KCP:
                    sData = TPAY_KCP_TEXT();
                    break;
                case VanKind.VK_KOCES_KCP:
                    sData = KOCES_KCP_TEXT();
                    break;
                case VanKind.VK_KOCES_READER:
                    sData = KOCES_IC_TEXT();
                    break;
                // Both VK_THE_BEST_PAY kinds share one builder, which reads m_VanKind itself to
                // turn on the VK_THE_BEST_PAY_TOSS fields.
                case VanKind.VK_THE_BEST_PAY:
                case VanKind.VK_THE_BEST_PAY_TOSS:
                    sData = THE_BEST_PAY_TEXT();
                    break;
                case VanKind.VK_THE_KIS:
                    sData = KIS_TEXT();
                    break;
                case VanKind.VK_THE_KIS_READER:
                    sData = KIS_READER_TEXT();
                    break;
                default:
                    break;
            }
            return sData;
        }

        /// <summary>
        /// KIS 리더기 전송전문 작성 ('|' 구분)
        /// </summary>
        /// <returns></returns>
        private static string KIS_READER_TEXT()
        {
            // Builds a '|'-separated request whose fields depend on the request type. VAT and
            // price pass through Math.Abs, so a negative price or VAT gives the same text as a
            // positive one. Request types without a case (ETC and the SIMPLEPAY_KAKAO_CHECK and
            // SIMPLEPAY_APPROVAL types) leave the list empty, and an empty string is returned.
            double dVat = 0;
            double dNoTax = 0;
            double dAmount = 0;

            // A blank vat or the text -1 leaves VAT at 0. Any other text must parse as a double
            // under the current culture, or double.Parse throws FormatException.
            string sVat = m_dbRowVanIn["vat"].ToString();
            if (sVat != "" && sVat != "-1")
                dVat = Math.Abs(double.Parse(sVat));
            // price has no blank check, so an empty or non-numeric price throws here.
            dAmount = Math.Abs(double.Parse(m_dbRowVanIn["price"].ToString()));
            dNoTax = Math.Abs(m_dNoTax);

            // Rejects the request when tax-free plus VAT exceeds the price, and equality is
            // allowed. For example, price 10000, VAT 1000 and tax-free 9500 give 10500 > 10000, so
            // an empty string is returned.
            if (dNoTax + dVat > dAmount)
                return string.Empty;

            // A nonzero tax-free amount is sent with a leading '=': 3000 becomes "=3000". Zero is
            // sent as the plain text "0".
            string sNoTax = dNoTax > 0 ? "=" + dNoTax.ToString() : "0";
            List<string> listField = new List<string>();

            switch (m_VanRequestType)
            {
                // Card approval sends nine fields; the eighth is empty and the ninth is the
                // tax-free field. For price 11000, VAT 1000, allot "0" and no tax-free part, the
                // text is NV|D1|11000|1000|0|0|N||0, with allot passed through unpadded.
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                    listField.Add("NV");
                    listField.Add("D1");
                    listField.Add(dAmount.ToString());
                    listField.Add(dVat.ToString());
                    listField.Add("0");
                    listField.Add(m_dbRowVanIn["allot"].ToString());
                    listField.Add("N");
                    listField.Add("");
                    listField.Add(sNoTax);
                    break;
                // Cancel inserts the original approval date and number before the tax-free field.
                // The date is passed exactly as stored, dashes included, unlike in the cash cancel
                // below.
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    listField.Add("NV");
                    listField.Add("D2");
                    listField.Add(dAmount.ToString());
                    listField.Add(dVat.ToString());
                    listField.Add("0");
                    listField.Add(m_dbRowVanIn["allot"].ToString());
                    listField.Add("N");
                    listField.Add("");
                    listField.Add(m_dbRowVanIn["agreedate"].ToString());
                    listField.Add(m_dbRowVanIn["agreeno"].ToString());
                    listField.Add(sNoTax);
                    break;
                // Cash approval fills two fields from cashtype. A value of 1 gives "00" with an
                // empty identifier, and 2 gives "01" with an empty identifier. Any other value,
                // including blank, gives "00" with the fixed identifier on the 자진발급 line.
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                    listField.Add("NV");
                    listField.Add("H1");
                    listField.Add(dAmount.ToString());
                    listField.Add(dVat.ToString());
                    listField.Add("0");
                    if (m_dbRowVanIn["cashtype"].ToString() == "1")
                    {
                        listField.Add("00");
                        listField.Add("");
                    }
                    else if (m_dbRowVanIn["cashtype"].ToString() == "2")
                    {
                        listField.Add("01");
                        listField.Add("");
                    }
                    else
                    {
                        listField.Add("00");
                        listField.Add("01000001234");   // 자진발급
                    }
                    listField.Add("N");
                    listField.Add("");
                    listField.Add(sNoTax);
                    break;
                // Cash cancel has no VAT or zero field. It sends the amount, then the original
                // date cut to yyMMdd, then the approval number.
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    listField.Add("NV");
                    listField.Add("H2");
                    listField.Add(dAmount.ToString());
                    // Dashes are removed and characters 2 to 7 are kept, so a yyyy-MM-dd date
                    // becomes yyMMdd. A stored date shorter than eight characters after removing
                    // dashes throws ArgumentOutOfRangeException.
                    listField.Add(m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6));
                    listField.Add(m_dbRowVanIn["agreeno"].ToString());
                    listField.Add("N");
                    listField.Add("");
                    listField.Add(sNoTax);
                    break;
                // Simple pay uses the EP/AC prefix and thirteen fields ending in "V02". Here the
                // tax-free field comes before allot, the reverse of the card layout.
                case PosVanCommonWindow.VanRequestType.SIMPLEPAY:
                    listField.Add("EP");
                    listField.Add("AC");
                    listField.Add("1");
                    listField.Add("");
                    listField.Add("");
                    listField.Add(dAmount.ToString());
                    listField.Add(dVat.ToString());
                    listField.Add("0");
                    listField.Add(sNoTax);
                    listField.Add(m_dbRowVanIn["allot"].ToString());
                    listField.Add("N");
                    listField.Add("");
                    listField.Add("V02");
                    break;
                // Simple-pay cancel starts with the full dash-free original date and the approval
                // number. It sends the yearmon column, which KIS_READER_RECVTEXT fills from a
                // simple-pay reply, in the twelfth field.
                case PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL:
                    listField.Add("EP");
                    listField.Add("RR");
                    listField.Add(m_dbRowVanIn["agreedate"].ToString().Replace("-", ""));
                    listField.Add(m_dbRowVanIn["agreeno"].ToString());
                    listField.Add("N");
                    listField.Add("");
                    listField.Add(m_dbRowVanIn["allot"].ToString());
                    listField.Add(dAmount.ToString());
                    listField.Add(dVat.ToString());
                    listField.Add("0");
                    listField.Add(sNoTax);
                    listField.Add(m_dbRowVanIn["yearmon"].ToString());
                    listField.Add("V02");
                    break;
            }

            // string.Join puts one '|' between fields and none at either end, so an empty field
            // shows as two adjacent separators.
            return string.Join("|", listField);
        }

        /// <summary>
        /// KIS 전송전문 작성
        /// </summary>
        /// <returns></returns>
        private static string KIS_TEXT()
        {
            // Builds the request as bytes (prefix, two-character trade code, then a 0x1C separator
            // before each field) and returns them decoded with code page 1252. The field count per
            // request type is fixed, so adding or removing a field shifts every later position.
            double dVat = 0;                // 부가세
            double dTaxable = 0;            // 과세
            double dNoTax = 0;              // 면세
            double dAmount = 0;             // 승인금액

            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
                dVat = 0;
            else
                dVat = double.Parse(m_dbRowVanIn["vat"].ToString());
            dAmount = double.Parse(m_dbRowVanIn["price"].ToString());

            // Shared tax split. With no tax-free amount, the whole price is taxable. With a
            // tax-free amount and zero VAT, the whole price is tax-free. Otherwise the tax-free
            // part is kept only when price minus it is positive and larger than the VAT; if not,
            // it drops to 0.
            if (m_dNoTax == 0)
            {
                dNoTax = 0;
                dTaxable = dAmount;
            }
            else if (dVat == 0)
            {
                dTaxable = 0;
                dNoTax = dAmount;
            }
            else
            {
                dNoTax = m_dNoTax;
                dTaxable = dAmount - dNoTax;
                if (dTaxable <= 0)
                    dNoTax = 0;
                else if (dTaxable - dVat <= 0)
                    dNoTax = 0;
            }
            // From here every amount is made non-negative, so the sign of price, VAT or tax-free
            // amount never reaches the message.
            dVat = Math.Abs(dVat);
            dTaxable = Math.Abs(dTaxable) - Math.Abs(dVat) + Math.Abs(dNoTax);
            dNoTax = Math.Abs(dNoTax);
            dAmount = Math.Abs(dAmount);

            // listField holds the fields that follow the trade code. BuildRequest writes a 0x1C
            // before each one, so an entry added as "" still occupies a position.
            List<string> listField = new List<string>();
            string sTradeCode = "";
            // The field is nine characters either way. A nonzero tax-free amount is '=' plus eight
            // digits, so 1000 gives "=00001000"; zero gives "000000000". FixNum keeps only the
            // rightmost eight digits, so a tax-free amount above 99999999 loses its leading
            // digits.
            string sNoTaxField = dNoTax > 0 ? string.Format("={0}", FixNum(dNoTax, 8)) : FixNum(0, 9);

            // Request types with no case here, ETC included, leave sTradeCode empty, and
            // BuildRequest then throws ArgumentException.
            switch (m_VanRequestType)
            {
                // Card approval produces 28 fields in this order: eight spaces, an empty field,
                // the two-character allot, amount, VAT and the tax-free field; then twelve
                // empties, the S/Y flag and eight empties; and finally the tax-free amount again
                // in plain nine-digit form.
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                    sTradeCode = "D1";
                    listField.Add(FixLen("", 8));
                    listField.Add("");
                    // FixLen left-aligns allot in two characters: "3" becomes "3 " and "03" stays
                    // "03".
                    listField.Add(FixLen(m_dbRowVanIn["allot"].ToString(), 2));
                    listField.Add(FixNum(dAmount, 9));
                    listField.Add(FixNum(dVat, 9));
                    listField.Add(sNoTaxField);
                    for (int i = 0; i < 12; i++)
                        listField.Add("");
                    // The flag switches at exactly 50000: an amount of 50000 gives "S" and 49999
                    // gives "Y". dAmount is already non-negative here.
                    listField.Add(dAmount >= 50000 ? "S" : "Y");
                    // The loop from 20 to 27 runs eight times. Only the count matters, because the
                    // index is not used.
                    for (int i = 20; i <= 27; i++)
                        listField.Add("");
                    // Unlike sNoTaxField, this copy has no '=' marker, so a zero tax-free amount
                    // is nine zeros and 1000 is "000001000".
                    listField.Add(FixNum(dNoTax, 9));
                    break;
                // Card cancel produces 19 fields: the six approval fields, the original date cut
                // to yyMMdd, the approval number, ten empties and a final "Y".
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    sTradeCode = "D2";
                    listField.Add(FixLen("", 8));
                    listField.Add("");
                    listField.Add(FixLen(m_dbRowVanIn["allot"].ToString(), 2));
                    listField.Add(FixNum(dAmount, 9));
                    listField.Add(FixNum(dVat, 9));
                    listField.Add(sNoTaxField);
                    // FixLen leaves a six-character yyMMdd value unchanged. Substring(2, 6) throws
                    // if the dash-free date has fewer than eight characters.
                    listField.Add(FixLen(m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6), 6));
                    listField.Add(m_dbRowVanIn["agreeno"].ToString() ?? "");
                    for (int i = 0; i < 10; i++)
                        listField.Add("");
                    listField.Add("Y");
                    break;
                // Cash approval produces 19 fields. cashtype 1 sends a bare "@" followed by "02",
                // and cashtype 2 sends a bare "@" followed by "01". Any other value appends the
                // fixed identifier directly to the "@" and uses "02".
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                    sTradeCode = "CC";
                    listField.Add(FixLen("", 8));
                    if (m_dbRowVanIn["cashtype"].ToString() == "1")
                    {
                        listField.Add("@");
                        listField.Add(FixLen("02", 2));
                    }
                    else if (m_dbRowVanIn["cashtype"].ToString() == "2")
                    {
                        listField.Add("@");
                        listField.Add(FixLen("01", 2));
                    }
                    else
                    {
                        listField.Add("@01000001234");   // 자진발급
                        listField.Add(FixLen("02", 2));
                    }
                    listField.Add(FixNum(dAmount, 9));
                    listField.Add(FixNum(dVat, 9));
                    listField.Add(sNoTaxField);
                    for (int i = 0; i < 12; i++)
                        listField.Add("");
                    listField.Add("Y");
                    break;
                // Cash cancel produces 19 fields. It always sends "00" in the allot position and
                // nine zeros as the tax-free amount, whatever m_dNoTax holds.
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    sTradeCode = "CR";
                    listField.Add(FixLen("", 8));
                    listField.Add("");
                    listField.Add("00");
                    listField.Add(FixNum(dAmount, 9));
                    listField.Add(FixNum(dVat, 9));
                    listField.Add(FixNum(0, 9));
                    // FixVarMax only truncates, so the six-character yyMMdd date passes through
                    // with no padding to eight.
                    listField.Add(FixVarMax(m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6), 8));
                    listField.Add(m_dbRowVanIn["agreeno"].ToString() ?? "");
                    listField.Add("");
                    listField.Add(FixVarMax("1", 1));
                    for (int i = 0; i < 8; i++)
                        listField.Add("");
                    listField.Add("Y");
                    break;
                // Simple pay uses trade code "v1" and 37 fields: the card approval layout up to
                // the flag, which here is always "Y", followed by eighteen empty fields.
                case PosVanCommonWindow.VanRequestType.SIMPLEPAY:
                    sTradeCode = "v1";
                    listField.Add(FixLen("", 8));
                    listField.Add("");
                    listField.Add(FixLen(m_dbRowVanIn["allot"].ToString(), 2));
                    listField.Add(FixNum(dAmount, 9));
                    listField.Add(FixNum(dVat, 9));
                    listField.Add(sNoTaxField);
                    for (int i = 0; i < 12; i++)
                        listField.Add("");
                    listField.Add("Y");
                    for (int i = 0; i < 18; i++)
                        listField.Add("");
                    break;
                // Simple-pay cancel ("v2") also has 37 fields. Its first field is empty rather
                // than eight spaces, and m_SimplePayCancelType fills the eleventh field.
                case PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL:
                    sTradeCode = "v2";
                    listField.Add("");
                    listField.Add("");
                    listField.Add(FixLen(m_dbRowVanIn["allot"].ToString(), 2));
                    listField.Add(FixNum(dAmount, 9));
                    listField.Add(FixNum(dVat, 9));
                    listField.Add(sNoTaxField);
                    listField.Add(FixLen(m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6), 6));
                    listField.Add(m_dbRowVanIn["agreeno"].ToString());
                    listField.Add("");
                    listField.Add("");
                    listField.Add(m_SimplePayCancelType);
                    for (int i = 0; i < 7; i++)
                        listField.Add("");
                    listField.Add("Y");
                    for (int i = 0; i < 18; i++)
                        listField.Add("");
                    break;
            }

            // BuildRequest encodes fields with ASCII, so any non-ASCII character in a field
            // becomes '?'. Code page 1252 then maps each byte to one character, so the returned
            // string has exactly one character per request byte, separators included.
            return System.Text.Encoding.GetEncoding(1252).GetString(BuildRequest(REQ_MARK_0x41, sTradeCode, listField));
        }

        /// <summary>
        /// Null becomes empty, and text longer than maxLen is cut to its first maxLen characters.
        /// Shorter text is returned unpadded, so "24" with maxLen 8 stays "24".
        /// </summary>
        private static string FixVarMax(string s, int maxLen)
        {
            s = s ?? "";
            if (s.Length > maxLen)
                return s.Substring(0, maxLen);
            return s;
        }

        /// <summary>
        /// Byte layout: the two-byte mark, the trade code as two ASCII bytes, then for each field a
        /// 0x1C byte followed by the field's ASCII bytes. The length is 4 + fields.Count + total
        /// field length; for example, fields ["AB", ""] give 2 + 2 + 1 + 2 + 1 = 8 bytes.
        /// </summary>
        private static byte[] BuildRequest(byte[] reqMark2, string tradeCode2, List<string> fields)
        {
            List<byte> listByte = new List<byte>(256);
            listByte.AddRange(reqMark2);

            byte[] byteTradeCode = System.Text.Encoding.ASCII.GetBytes(tradeCode2);
            // The check counts bytes, so an empty code or a one- or three-character code throws
            // ArgumentException before any field is written.
            if (byteTradeCode.Length != 2)
                throw new ArgumentException("tradeCode must be 2 chars");
            listByte.AddRange(byteTradeCode);

            for (int i = 0; i < fields.Count; i++)
            {
                // Each separator comes before its field, so the message ends in a separator only
                // when the last field is empty.
                listByte.Add(0x1C);
                if (!string.IsNullOrEmpty(fields[i]))
                    listByte.AddRange(System.Text.Encoding.ASCII.GetBytes(fields[i]));
            }

            return listByte.ToArray();
        }

        /// <summary>
        /// Left-aligns text into exactly len characters. Null becomes all spaces, longer text is
        /// cut from the right, and shorter text is padded with spaces, so FixLen("12", 5) gives "12
        /// ".
        /// </summary>
        private static string FixLen(string s, int len)
        {
            s = s ?? "";
            if (s.Length > len)
                return s.Substring(0, len);
            return s.PadRight(len, ' ');
        }

        /// <summary>
        /// Right-aligns a number into exactly len characters with zero padding. Negatives become
        /// all zeros, and too-long values keep their rightmost len characters, so
        /// FixNum(1234567890, 9) gives "234567890". The text comes from double.ToString in the
        /// current culture, so a fractional value keeps its decimal separator; 1500.5 gives
        /// "0001500.5" with a '.' separator.
        /// </summary>
        private static string FixNum(double n, int len)
        {
            string sNum = n < 0 ? "0" : n.ToString();
            if (sNum.Length > len)
                sNum = sNum.Substring(sNum.Length - len);
            return sNum.PadLeft(len, '0');
        }

        /// <summary>
        /// THE BEST PAY 전송전문 작성 (JSON)
        /// </summary>
        /// <returns></returns>
        private static string THE_BEST_PAY_TEXT()
        {
            // Builds the JSON request for both VK_THE_BEST_PAY kinds: an sbuffer object whose keys
            // depend on the request type, wrapped by MakeBestPayMessage. Several values come from
            // static VtrMsg fields, which must already be filled before this runs. For simple-pay
            // approval and cancel, even the message type is copied from VtrMsg.res_Msg_type.
            string sData = string.Empty;
            double dVat = 0;                // 부가세
            double dTaxable = 0;            // 과세
            double dNoTax = 0;              // 면세
            double dAmount = 0;             // 승인금액

            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
                dVat = 0;
            else
                dVat = double.Parse(m_dbRowVanIn["vat"].ToString());
            dAmount = double.Parse(m_dbRowVanIn["price"].ToString());

            if (m_dNoTax == 0)
            {
                dNoTax = 0;
                dTaxable = dAmount;
            }
            else if (dVat == 0)
            {
                dTaxable = 0;
                dNoTax = dAmount;
            }
            else
            {
                dNoTax = m_dNoTax;
                dTaxable = dAmount - dNoTax;
                if (dTaxable <= 0)
                    dNoTax = 0;
                else if (dTaxable - dVat <= 0)
                    dNoTax = 0;
            }
            dVat = Math.Abs(dVat);
            // In the usual cases this works out to price minus VAT. Price 11000 and VAT 1000 with
            // no tax-free part give 11000 - 1000 + 0 = 10000. Price 10500, VAT 500 and a kept
            // tax-free amount of 5000 give 5500 - 500 + 5000 = 10000.
            dTaxable = Math.Abs(dTaxable) - Math.Abs(dVat) + Math.Abs(dNoTax);
            dNoTax = Math.Abs(dNoTax);
            dAmount = Math.Abs(dAmount);

            // Pay_amount, Tax and Amount are sent as plain double.ToString text, not zero-padded.
            string sPayAmount = dTaxable.ToString();
            string sTax = dVat.ToString();
            string sAmount = dAmount.ToString();
            // True only for VK_THE_BEST_PAY_TOSS. It enables the PIN message types, the discount
            // and sub-data fields on an 801R approval, and the Esign_div and cancel overrides
            // below.
            bool bToss = m_VanKind == VanKind.VK_THE_BEST_PAY_TOSS;
            // JObject.Add throws if a key is added twice, and keys serialize in the order they are
            // added. The order of the Add calls below is therefore the order of keys in the
            // message.
            JObject jSBuffer = new JObject();

            switch (m_VanRequestType)
            {
                // ETC returns an empty string without calling MakeBestPayMessage. Any type with no
                // case here, such as SIMPLEPAY, also returns empty.
                case PosVanCommonWindow.VanRequestType.ETC:
                    sData = "";
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    {
                        bool bCancel = m_VanRequestType == PosVanCommonWindow.VanRequestType.CARD_CANCEL;
                        // The PIN message types are used only on VK_THE_BEST_PAY_TOSS when
                        // VtrMsg.TossFrontCardType is "2".
                        bool bTossPin = bToss && VtrMsg.TossFrontCardType == "2";
                        string sMsgType;
                        string sKeyin;
                        string sTrackData = "";
                        string sSimpleTradeDiv = "";

                        // m_sICType 1 selects the 401R/402R messages with Keyin "C". Any other
                        // value follows the track path, using 101R/102R, or 121R/122R on the PIN
                        // path, and takes Keyin and the token from VtrMsg.
                        if (VtrMsg.m_sICType == 1)
                        {
                            sMsgType = bCancel ? "402R" : "401R";
                            // On cancel the simple-trade division is forced to "02"; on approval
                            // it is copied from VtrMsg.
                            sSimpleTradeDiv = bCancel ? "02" : VtrMsg.Simple_trade_div;
                            sKeyin = "C";
                        }
                        else
                        {
                            sMsgType = bTossPin ? (bCancel ? "122R" : "121R") : (bCancel ? "102R" : "101R");
                            sKeyin = VtrMsg.S_keyin;
                            sTrackData = VtrMsg.S_Token;
                        }

                        jSBuffer.Add("Msg_type", sMsgType);
                        jSBuffer.Add("Cancel_reason", bCancel ? "1" : "");
                        jSBuffer.Add("Keyin", sKeyin);
                        // The IC keys are added only for m_sICType 1 and the track keys only for
                        // 2. Any other value sends neither set, although the message type above
                        // still follows the track path.
                        if (VtrMsg.m_sICType == 1)
                        {
                            jSBuffer.Add("Simple_trade_div", sSimpleTradeDiv);
                        }
                        else if (VtrMsg.m_sICType == 2)
                        {
                            jSBuffer.Add("Track_data", sTrackData);
                            // Installment months are left-padded to two digits, so allot "3"
                            // becomes "03".
                            jSBuffer.Add("Halbu", m_dbRowVanIn["allot"].ToString().PadLeft(2, '0'));
                            if (bTossPin)
                            {
                                jSBuffer.Add("Enc_key_idx", VtrMsg.TossFrontPinIndex);
                                jSBuffer.Add("Pin", VtrMsg.TossFrontPin);
                            }
                        }
                        jSBuffer.Add("Pay_amount", sPayAmount);
                        jSBuffer.Add("Tax", sTax);
                        jSBuffer.Add("Svrcharge", "0");
                        jSBuffer.Add("Amount", sAmount);
                        jSBuffer.Add("Org_approval_no", bCancel ? m_dbRowVanIn["agreeno"].ToString() : "");
                        jSBuffer.Add("Org_auth_date", bCancel ? m_dbRowVanIn["agreedate"].ToString() : "");
                        // The three issuer and serial keys are sent empty, and only on the
                        // m_sICType 1 path.
                        if (VtrMsg.m_sICType == 1)
                        {
                            jSBuffer.Add("Issue_code", "");
                            jSBuffer.Add("Issue_jum_code", "");
                            jSBuffer.Add("Iccard_serial", "");
                        }
                        jSBuffer.Add("Term_id", "");
                        jSBuffer.Add("Trade_serial_no", "");
                        jSBuffer.Add("Vcode", "");
                        // Esign_div is "1" only for a track-path approval above 50000. An approval
                        // of 50000 sends "0", 50001 sends "1", and any cancel sends "0".
                        if (VtrMsg.m_sICType == 2)
                        {
                            // 5만원 초과 서명
                            jSBuffer.Add("Esign_div", !bCancel && dAmount > 50000 ? "1" : "0");
                        }

                        // Signature data goes into signbuffer only on an IC approval; cancels and
                        // track reads send an empty value. A null VtrMsg.CashIcSignData is
                        // replaced by an empty string.
                        string sSignData = "";
                        if (!bCancel && VtrMsg.m_sICType == 1)
                            sSignData = VtrMsg.CashIcSignData ?? "";

                        sData = MakeBestPayMessage(jSBuffer, sSignData);
                    }
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    {
                        // Cash approval and cancel share one layout. cashtype "2" sends Trader_div
                        // "01" and anything else sends "00". A cancel forces Keyin "K" and carries
                        // the original approval number and date, while Track_data always comes
                        // from VtrMsg.S_Token.
                        bool bCancel = m_VanRequestType == PosVanCommonWindow.VanRequestType.CASH_CANCEL;
                        string sTraderDiv = m_dbRowVanIn["cashtype"].ToString() == "2" ? "01" : "00";

                        jSBuffer.Add("Msg_type", bCancel ? "202R" : "201R");
                        jSBuffer.Add("Cancel_reason", bCancel ? "1" : "");
                        jSBuffer.Add("Keyin", bCancel ? "K" : VtrMsg.S_keyin);
                        jSBuffer.Add("Track_data", VtrMsg.S_Token);
                        jSBuffer.Add("Trader_div", sTraderDiv);
                        jSBuffer.Add("Pay_amount", sPayAmount);
                        jSBuffer.Add("Tax", sTax);
                        jSBuffer.Add("Svrcharge", "0");
                        jSBuffer.Add("Amount", sAmount);
                        jSBuffer.Add("Org_approval_no", bCancel ? m_dbRowVanIn["agreeno"].ToString() : "");
                        jSBuffer.Add("Org_auth_date", bCancel ? m_dbRowVanIn["agreedate"].ToString() : "");
                        jSBuffer.Add("Term_id", "");
                        jSBuffer.Add("Trade_serial_no", "");
                        jSBuffer.Add("Vcode", "");

                        sData = MakeBestPayMessage(jSBuffer, "");
                    }
                    break;
                case PosVanCommonWindow.VanRequestType.SIMPLEPAY_KAKAO_CHECK:
                case PosVanCommonWindow.VanRequestType.SIMPLEPAY_APPROVAL:
                case PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL:
                    {
                        // These defaults apply to any simple-pay case that does not override them.
                        // Dc_amount stays "0" unless a VK_THE_BEST_PAY_TOSS 801R approval supplies
                        // a non-blank discount.
                        string sMsgType = "";
                        string sCancelReason = "";
                        string sCancelType = "";
                        string sDcAmount = "0";
                        string sOrgApprovalNo = "";
                        string sOrgAuthDate = "";
                        string sSubData1 = "";
                        string sEsignDiv = "";

                        // The check step uses the fixed message type 803R. Its Esign_div is "0" on
                        // VK_THE_BEST_PAY_TOSS and "2" otherwise.
                        if (m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_KAKAO_CHECK)
                        {
                            sMsgType = "803R";
                            sEsignDiv = bToss ? "0" : "2";
                        }
                        else if (m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_APPROVAL)
                        {
                            // Approval copies the message type, Notice1 and approval number from
                            // the VtrMsg.res_ fields, so those must be set before this request is
                            // built.
                            sMsgType = VtrMsg.res_Msg_type;
                            sCancelType = VtrMsg.res_Notice1;
                            sOrgApprovalNo = VtrMsg.res_Approval_no;
                            if (bToss && sMsgType == "801R")
                            {
                                if (!string.IsNullOrWhiteSpace(VtrMsg.res_Dc_Amount))
                                    sDcAmount = VtrMsg.res_Dc_Amount;
                                sSubData1 = VtrMsg.res_Sub_simple_data1 ?? "";
                            }
                            // Approval requests a signature above 50000, the same threshold as the
                            // card path: 50000 sends "0" and 50001 sends "1".
                            sEsignDiv = dAmount > 50000 ? "1" : "0";
                        }
                        else
                        {
                            // Cancel takes the message type and Notice1 from VtrMsg, takes the
                            // original approval number and date from m_dbRowVanIn, and sends
                            // Esign_div "2".
                            sMsgType = VtrMsg.res_Msg_type;
                            sCancelType = VtrMsg.res_Notice1;
                            sOrgApprovalNo = m_dbRowVanIn["agreeno"].ToString();
                            sOrgAuthDate = m_dbRowVanIn["agreedate"].ToString();
                            sEsignDiv = "2";
                            // On VK_THE_BEST_PAY_TOSS with card type "4" and message 882R, the
                            // cancel instead sends Cancel_reason "1", an empty Cancel_type and
                            // Esign_div "0".
                            if (bToss && VtrMsg.TossFrontCardType == "4" && sMsgType == "882R")
                            {
                                sCancelReason = "1";
                                sCancelType = "";
                                sEsignDiv = "0";
                            }
                        }

                        jSBuffer.Add("Msg_type", sMsgType);
                        jSBuffer.Add("Cancel_reason", sCancelReason);
                        jSBuffer.Add("Cancel_type", sCancelType);
                        // Simple pay always sends Keyin "B" and puts the scanned token in
                        // Barcode_no.
                        jSBuffer.Add("Keyin", "B");
                        jSBuffer.Add("Barcode_no", VtrMsg.S_Token);
                        jSBuffer.Add("Halbu", m_dbRowVanIn["allot"].ToString().PadLeft(2, '0'));
                        jSBuffer.Add("Pay_amount", sPayAmount);
                        jSBuffer.Add("Tax", sTax);
                        jSBuffer.Add("Svrcharge", "0");
                        jSBuffer.Add("Amount", sAmount);
                        jSBuffer.Add("Dc_amount", sDcAmount);
                        jSBuffer.Add("Current_code", "");
                        jSBuffer.Add("Store_code", "");
                        jSBuffer.Add("Org_approval_no", sOrgApprovalNo);
                        jSBuffer.Add("Org_auth_date", sOrgAuthDate);
                        jSBuffer.Add("Term_id", "");
                        jSBuffer.Add("Trade_serial_no", "");
                        jSBuffer.Add("Sub_simple_data1", sSubData1);
                        jSBuffer.Add("Sub_simple_data2", "");
                        jSBuffer.Add("Sub_simple_data3", "");
                        jSBuffer.Add("Vcode", "");
                        jSBuffer.Add("Esign_div", sEsignDiv);

                        sData = MakeBestPayMessage(jSBuffer, "");
                    }
                    break;
            }
            return sData;
        }

        /// <summary>
        /// THE BEST PAY 전문 버퍼 조립
        /// </summary>
        /// <param name="_jSBuffer"></param>
        /// <param name="_sSignData"></param>
        /// <returns></returns>
        private static string MakeBestPayMessage(JObject _jSBuffer, string _sSignData)
        {
            // Wraps the request in six top-level objects in a fixed order: sbuffer (the request),
            // perbuffer, emvbuffer, subbuffer, signbuffer and resbuffer. Only sbuffer, subbuffer
            // and signbuffer carry data; the other three hold an empty bufferdata string.
            JObject jPerBuffer = new JObject();
            JObject jEmvBuffer = new JObject();
            JObject jSubBuffer = new JObject();
            JObject jSignBuffer = new JObject();
            JObject jResBuffer = new JObject();
            JObject jMessage = new JObject();

            jPerBuffer.Add("bufferdata", "");
            jEmvBuffer.Add("bufferdata", "");

            // subbuffer declares 12 remarks and adds exactly Remark_01 to Remark_12 in order. The
            // {0:00} format pads the index to two digits. Slot 4 takes GVar.LoginUser.UserCode,
            // and the other eleven are empty.
            jSubBuffer.Add("Remark_Count", "12");
            for (int i = 1; i <= 12; i++)
            {
                if (i == 4)
                    jSubBuffer.Add("Remark_04", GVar.LoginUser.UserCode);
                else
                    jSubBuffer.Add(string.Format("Remark_{0:00}", i), "");
            }

            jSignBuffer.Add("bufferdata", _sSignData);
            jResBuffer.Add("bufferdata", "");

            jMessage.Add("sbuffer", _jSBuffer);
            jMessage.Add("perbuffer", jPerBuffer);
            jMessage.Add("emvbuffer", jEmvBuffer);
            jMessage.Add("subbuffer", jSubBuffer);
            jMessage.Add("signbuffer", jSignBuffer);
            jMessage.Add("resbuffer", jResBuffer);

            // JObject.ToString() writes indented JSON, so the returned text contains line breaks
            // and indentation between tokens.
            return jMessage.ToString();
        }

        /// <summary>
        /// THE BEST PAY 카드종류 조회 전문
        /// </summary>
        /// <returns></returns>
        public static string CheckCardType_BESTPAY()
        {
            double dVat = 0;
            double dTaxable = 0;
            double dNoTax = 0;
            double dAmount = 0;

            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
                dVat = 0;
            else
                dVat = double.Parse(m_dbRowVanIn["vat"].ToString());
            dAmount = double.Parse(m_dbRowVanIn["price"].ToString());

            if (m_dNoTax == 0)
            {
                dNoTax = 0;
                dTaxable = dAmount - dVat;
            }
            else if (dVat == 0)
            {
                dTaxable = 0;
                dNoTax = dAmount;
            }
            else
            {
                dNoTax = m_dNoTax;
                dTaxable = dAmount - dNoTax - dVat;
                if (dTaxable <= 0)
                    dNoTax = 0;
                else if (dTaxable - dVat <= 0)
                    dNoTax = 0;
            }
            dVat = Math.Abs(dVat);
            dTaxable = Math.Abs(dTaxable);
            dNoTax = Math.Abs(dNoTax);
            dAmount = Math.Abs(dAmount);

            // Returns a one-key JSON object whose Amount is the price's magnitude as plain text;
            // for example, a price of -5000 gives "Amount": "5000".
            JObject jData = new JObject();
            jData.Add("Amount", dAmount.ToString());
            return jData.ToString();
        }

        /// <summary>
        /// KS_KCP 전송전문 작성
        /// </summary>
        /// <returns></returns>
        private static string KS_KCP_TEXT()
        {
            // Builds a fixed-width request with no separators. Each amount is PadLeft to nine
            // zeros, which pads but never truncates, so a value longer than nine digits lengthens
            // the message and shifts every later field.
            string sData = string.Empty;
            double dVat = 0;
            double dSupply = 0;
            double dNoTax = 0;
            double dAmount = 0;

            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
                dVat = 0;
            else
                dVat = double.Parse(m_dbRowVanIn["vat"].ToString());
            dAmount = double.Parse(m_dbRowVanIn["price"].ToString());

            // A tax-free amount with zero VAT turns the whole price into dNoTax. A partial
            // tax-free amount is reset to 0 when price minus it is not positive or not above the
            // VAT. Approvals send dNoTax; cancels send zeros in that slot.
            if (m_dNoTax == 0)
            {
                dNoTax = 0;
                dSupply = dAmount;
            }
            else if (dVat == 0)
            {
                dSupply = 0;
                dNoTax = dAmount;
            }
            else
            {
                dNoTax = m_dNoTax;
                dSupply = dAmount - dNoTax;
                if (dSupply <= 0)
                    dNoTax = 0;
                else if (dSupply - dVat <= 0)
                    dNoTax = 0;
            }
            dVat = Math.Abs(dVat);
            dSupply = Math.Abs(dSupply);
            dNoTax = Math.Abs(dNoTax);
            dAmount = Math.Abs(dAmount);

            switch (m_VanRequestType)
            {
                case PosVanCommonWindow.VanRequestType.ETC:
                    sData = "";
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                    sData = "";
                    // POS_KcpSelfPrint switches the command between upper and lower case: "A1"
                    // when set and "a1" otherwise. The same rule gives B1/b1, C1/c1 and D1/d1
                    // below.
                    sData += Settings.Default.POS_KcpSelfPrint ? "A1" : "a1";
                    // Card approval layout: command (2), zero-padded allot (2), two single spaces,
                    // then amount, VAT, tax-free and a zero field (9 each). Next come six and nine
                    // spaces where a cancel puts the original date and approval number, then
                    // "0001". The total is 61 characters when every value fits.
                    sData += m_dbRowVanIn["allot"].ToString().PadLeft(2, '0');
                    sData += " ";
                    sData += " ";
                    sData += dAmount.ToString().PadLeft(9, '0');
                    sData += dVat.ToString().PadLeft(9, '0');
                    sData += dNoTax.ToString().PadLeft(9, '0');
                    sData += "0".PadLeft(9, '0');
                    sData += " ".PadLeft(6, ' ');
                    sData += " ".PadLeft(9, ' ');
                    sData += "0001";
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    sData = "";
                    sData += Settings.Default.POS_KcpSelfPrint ? "B1" : "b1";
                    sData += m_dbRowVanIn["allot"].ToString().PadLeft(2, '0');
                    sData += " ";
                    sData += " ";
                    sData += dAmount.ToString().PadLeft(9, '0');
                    sData += dVat.ToString().PadLeft(9, '0');
                    // Card cancel sends zeros in the tax-free position regardless of dNoTax, and
                    // fills the date and approval-number slots.
                    sData += "0".PadLeft(9, '0');
                    sData += "0".PadLeft(9, '0');
                    // The date becomes yyMMdd. The approval number is left-aligned in nine
                    // characters by PadRight, which pads but never cuts a longer number.
                    sData += m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' ');
                    sData += m_dbRowVanIn["agreeno"].ToString().PadRight(9, ' ');
                    sData += "0001";
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                    sData = "";
                    sData += Settings.Default.POS_KcpSelfPrint ? "C1" : "c1";
                    // " ".PadLeft(2, '0') pads the one-space string on the left with a single '0',
                    // producing "0 ". The one-character cashtype follows, so a longer cashtype
                    // shifts everything after it.
                    sData += " ".PadLeft(2, '0');
                    sData += m_dbRowVanIn["cashtype"].ToString();
                    sData += " ";
                    sData += dAmount.ToString().PadLeft(9, '0');
                    sData += dVat.ToString().PadLeft(9, '0');
                    sData += dNoTax.ToString().PadLeft(9, '0');
                    sData += "0".PadLeft(9, '0');
                    sData += " ".PadLeft(6, ' ');
                    sData += " ".PadLeft(9, ' ');
                    sData += "0001";
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    sData = "";
                    sData += Settings.Default.POS_KcpSelfPrint ? "D1" : "d1";
                    sData += " ".PadLeft(2, '0');
                    sData += m_dbRowVanIn["cashtype"].ToString();
                    sData += " ";
                    sData += dAmount.ToString().PadLeft(9, '0');
                    sData += dVat.ToString().PadLeft(9, '0');
                    sData += "0".PadLeft(9, '0');
                    sData += "0".PadLeft(9, '0');
                    sData += m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' ');
                    sData += m_dbRowVanIn["agreeno"].ToString().PadRight(9, ' ');
                    sData += "0001";
                    break;
            }
            return sData;
        }

        /// <summary>
        /// KS_IC 전송전문 작성
        /// </summary>
        /// <returns></returns>
        private static string KS_IC_TEXT()
        {
            // Builds an STX-framed request that ends in ETX and CR. The fixed-width header is
            // split from the amount block by one 0x1C. The message is 452 characters when the
            // terminal number and every value fit their widths.
            string sData = string.Empty;
            string sFiller = string.Empty;
            string sSTX = Convert.ToChar(0x02).ToString();
            string sETX = Convert.ToChar(0x03).ToString();
            string sCR = Convert.ToChar(0x0D).ToString();
            string sFS = Convert.ToChar(0x1C).ToString();
            string sTerminalNo = string.Empty;
            bool bSign = true;
            double dVat = 0;
            double dTaxable = 0;
            double dNoTax = 0;
            double dAmount = 0;
            // Defaults to 37 spaces. The cash paths replace it with the fixed identifier plus 26
            // spaces for cashtype 3, which keeps the width at 37.
            string sIdentify = " ".PadLeft(37, ' ');

            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
                dVat = 0;
            else
                dVat = double.Parse(m_dbRowVanIn["vat"].ToString());
            dAmount = double.Parse(m_dbRowVanIn["price"].ToString());

            if (m_dNoTax == 0)
            {
                dNoTax = 0;
                dTaxable = dAmount;
            }
            else if (dVat == 0)
            {
                dTaxable = 0;
                dNoTax = dAmount;
            }
            else
            {
                dNoTax = m_dNoTax;
                dTaxable = dAmount - dNoTax;
                if (dTaxable <= 0)
                    dNoTax = 0;
                else if (dTaxable - dVat <= 0)
                    dNoTax = 0;
            }
            dVat = Math.Abs(dVat);
            // Here the taxable figure is the taxable part minus VAT, without adding the tax-free
            // part back. With price 11000, VAT 1000 and no tax-free amount, it is 11000 - 1000 =
            // 10000.
            dTaxable = Math.Abs(dTaxable) - Math.Abs(dVat);
            dNoTax = Math.Abs(dNoTax);
            dAmount = Math.Abs(dAmount);

            switch (m_VanRequestType)
            {
                // A card request is marked as unsigned only when POS_NoSign is set and the amount
                // is at most 50000 (50000 qualifies, 50001 does not). This sets the final 'X'
                // flag. Cash requests always keep the space.
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    // 5만원 이하 무서명
                    if (Settings.Default.POS_NoSign && dAmount <= 50000)
                        bSign = false;
                    else
                        bSign = true;
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    bSign = true;
                    if (m_dbRowVanIn["cashtype"].ToString() == "3")
                        sIdentify = "01000001234" + " ".PadLeft(26, ' ');   // 자진발급
                    break;
            }

            // PadLeft(10) right-aligns a short terminal number but never cuts a longer one, which
            // would lengthen the header.
            sTerminalNo = Settings.Default.POS_TerminalNo;
            sTerminalNo = sTerminalNo.PadLeft(10, ' ');

            string sFunction;
            string sMsgType;
            string sKind;
            string sAgreeNo = " ".PadLeft(12, ' ');
            string sAgreeDate = " ".PadLeft(6, ' ');

            // Chooses the function code, message type and two-character kind. Card requests use
            // "IC" with the zero-padded allot. Cash requests use "HK" with "00"/"01" on approval
            // and "10"/"11" on cancel, the second of each pair for cashtype 2. Cancels also fill
            // the 12-character left-aligned approval number and the yyMMdd date. ETC and unlisted
            // types return an empty string.
            switch (m_VanRequestType)
            {
                case PosVanCommonWindow.VanRequestType.ETC:
                    return "";
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                    sFunction = "IC";
                    sMsgType = "0200";
                    sKind = m_dbRowVanIn["allot"].ToString().PadLeft(2, '0');
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    sFunction = "IC";
                    sMsgType = "0420";
                    sKind = m_dbRowVanIn["allot"].ToString().PadLeft(2, '0');
                    sAgreeNo = m_dbRowVanIn["agreeno"].ToString().PadRight(12, ' ');
                    sAgreeDate = m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' ');
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                    sFunction = "HK";
                    sMsgType = "0200";
                    sKind = m_dbRowVanIn["cashtype"].ToString() == "2" ? "01" : "00";
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    sFunction = "HK";
                    sMsgType = "0420";
                    sKind = m_dbRowVanIn["cashtype"].ToString() == "2" ? "11" : "10";
                    sAgreeNo = m_dbRowVanIn["agreeno"].ToString().PadRight(12, ' ');
                    sAgreeDate = m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' ');
                    break;
                default:
                    return sData;
            }

            sData = "";
            sData += sSTX;
            sData += sFunction;
            sData += "01";
            sData += sMsgType;
            sData += "N";
            sData += sTerminalNo;
            sData += " ".PadLeft(4, ' ');
            sData += "0".PadLeft(12, '0');
            sData += " ".PadLeft(1, ' ');
            sData += " ".PadLeft(20, ' ');
            sData += " ".PadLeft(20, ' ');
            sData += " ".PadLeft(1, ' ');
            sData += " ".PadLeft(16, ' ');
            sData += " ".PadLeft(16, ' ');
            sData += " ".PadLeft(40, ' ');
            // sIdentify closes the header at 187 characters counted from STX, and the 0x1C
            // separator then starts the amount block.
            sData += sIdentify;
            sData += sFS;
            sData += sKind;
            // Five amount fields of 12 zero-padded digits follow: price, a zero field, VAT,
            // taxable and tax-free.
            sData += dAmount.ToString().PadLeft(12, '0');
            sData += "0".PadLeft(12, '0');
            sData += dVat.ToString().PadLeft(12, '0');
            sData += dTaxable.ToString().PadLeft(12, '0');
            sData += dNoTax.ToString().PadLeft(12, '0');
            sData += " ".PadLeft(2, ' ');
            sData += " ".PadLeft(16, ' ');
            sData += sAgreeNo;
            sData += sAgreeDate;
            // sFiller is empty, so PadLeft(163) yields 163 spaces.
            sData += sFiller.PadLeft(163, ' ');
            // The space/'X' signature flag is the last data character before ETX and CR.
            sData += bSign ? " " : "X";
            sData += sETX;
            sData += sCR;

            return sData;
        }

        /// <summary>
        /// KICC_KCP 전송전문 작성
        /// </summary>
        /// <returns></returns>
        private static string KICC_KCP_TEXT()
        {
            // Builds a fixed-width request in which amounts are right-aligned with spaces, not
            // zeros, in eight-character fields. Approvals send price and VAT as stored text;
            // cancels send their magnitudes.
            string sData = string.Empty;
            string sVat = string.Empty;
            string sSupply = string.Empty;

            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
            {
                // A blank or -1 VAT becomes the text "0"; any other VAT is kept as the stored
                // text, not reformatted.
                sVat = "0";
                sSupply = m_dbRowVanIn["price"].ToString();
            }
            else
            {
                sVat = m_dbRowVanIn["vat"].ToString();
                sSupply = (double.Parse(m_dbRowVanIn["price"].ToString()) - double.Parse(sVat)).ToString();
            }

            switch (m_VanRequestType)
            {
                case PosVanCommonWindow.VanRequestType.ETC:
                    sData = "";
                    break;
                // Card approval layout: D1, "A", 40 spaces, two-digit allot, then six and twelve
                // spaces in the date and approval-number slots. Next come price, zero and VAT (8
                // each, space-padded) and 20 spaces, for 107 characters when the values fit.
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                    sData = "";
                    sData += "D1";
                    sData += "A";
                    sData += " ".PadLeft(40, ' ');
                    sData += m_dbRowVanIn["allot"].ToString().PadLeft(2, '0');
                    sData += " ".PadLeft(6, ' ');
                    sData += " ".PadLeft(12, ' ');
                    // The stored price text is right-aligned in eight characters; PadLeft never
                    // cuts a longer value.
                    sData += m_dbRowVanIn["price"].ToString().PadLeft(8, ' ');
                    sData += "0".PadLeft(8, ' ');
                    sData += sVat.PadLeft(8, ' ');
                    sData += " ".PadLeft(20, ' ');
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    sData = "";
                    sData += "D4";
                    sData += "A";
                    sData += " ".PadLeft(40, ' ');
                    sData += m_dbRowVanIn["allot"].ToString().PadLeft(2, '0');
                    sData += m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' ');
                    sData += m_dbRowVanIn["agreeno"].ToString().PadRight(12, ' ');
                    // The (double) cast unboxes the column value, so it works only if the stored
                    // price is a boxed double. An int or decimal value throws
                    // InvalidCastException.
                    sData += Math.Abs((double)m_dbRowVanIn["price"]).ToString().PadLeft(8, ' ');
                    sData += "0".PadLeft(8, ' ');
                    sData += Math.Abs(double.Parse(sVat)).ToString().PadLeft(8, ' ');
                    sData += " ".PadLeft(20, ' ');
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                    sData = "";
                    // cashtype 1 or 2 selects B1 (B2 on cancel). Any other value selects B3 (B4 on
                    // cancel) and sends two spaces in place of the 00/01 code.
                    if (m_dbRowVanIn["cashtype"].ToString() == "1" || m_dbRowVanIn["cashtype"].ToString() == "2")
                        sData += "B1";
                    else
                        sData += "B3";
                    sData += "A";
                    sData += " ".PadLeft(40, ' ');
                    if (m_dbRowVanIn["cashtype"].ToString() == "1")
                        sData += "00";
                    else if (m_dbRowVanIn["cashtype"].ToString() == "2")
                        sData += "01";
                    else
                        sData += " ".PadLeft(2, ' ');
                    sData += " ".PadLeft(6, ' ');
                    sData += " ".PadLeft(12, ' ');
                    sData += m_dbRowVanIn["price"].ToString().PadLeft(8, ' ');
                    sData += "0".PadLeft(8, ' ');
                    sData += sVat.PadLeft(8, ' ');
                    sData += " ".PadLeft(20, ' ');
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    sData = "";
                    if (m_dbRowVanIn["cashtype"].ToString() == "1" || m_dbRowVanIn["cashtype"].ToString() == "2")
                        sData += "B2";
                    else
                        sData += "B4";
                    sData += "A";
                    sData += " ".PadLeft(40, ' ');
                    if (m_dbRowVanIn["cashtype"].ToString() == "1")
                        sData += "00";
                    else if (m_dbRowVanIn["cashtype"].ToString() == "2")
                        sData += "01";
                    else
                        sData += " ".PadLeft(2, ' ');
                    sData += m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' ');
                    sData += m_dbRowVanIn["agreeno"].ToString().PadRight(12, ' ');
                    sData += Math.Abs((double)m_dbRowVanIn["price"]).ToString().PadLeft(8, ' ');
                    sData += "0".PadLeft(8, ' ');
                    sData += Math.Abs(double.Parse(sVat)).ToString().PadLeft(8, ' ');
                    sData += " ".PadLeft(20, ' ');
                    break;
            }
            return sData;
        }

        /// <summary>
        /// KICC_IC 전송전문 작성 ('^' 구분)
        /// </summary>
        /// <returns></returns>
        private static string KICC_IC_TEXT()
        {
            // Builds a '^'-terminated request in which every field, including the last, ends in
            // '^'. The VAT field is "F" when the VAT text is exactly "0", and otherwise "M"
            // followed by the VAT.
            string sData = string.Empty;
            string sVat = string.Empty;
            string sSupply = string.Empty;

            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
            {
                sVat = "0";
                sSupply = m_dbRowVanIn["price"].ToString();
            }
            else
            {
                sVat = m_dbRowVanIn["vat"].ToString();
                sSupply = (double.Parse(m_dbRowVanIn["price"].ToString()) - double.Parse(sVat)).ToString();
            }

            switch (m_VanRequestType)
            {
                case PosVanCommonWindow.VanRequestType.ETC:
                    sData = "";
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                    sData = "";
                    // For price 11000, allot 0 and VAT 1000, the card approval text is
                    // D1^^11000^00^^^^^^^^30^M1000^, with eight '^' between the allot and 30.
                    sData += "D1^";
                    sData += "^";
                    sData += m_dbRowVanIn["price"].ToString() + "^";
                    sData += m_dbRowVanIn["allot"].ToString().PadLeft(2, '0') + "^";
                    sData += "^^^^^^^";
                    sData += "30^";
                    if (sVat == "0")
                        sData += "F^";
                    else
                        sData += "M" + sVat + "^";
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    sData = "";
                    sData += "D4^";
                    sData += "^";
                    sData += Math.Abs((double)m_dbRowVanIn["price"]).ToString() + "^";
                    sData += m_dbRowVanIn["allot"].ToString().PadLeft(2, '0') + "^";
                    // The cancel date becomes yyMMdd. The approval number is right-aligned in 12
                    // characters with PadLeft, unlike the left-aligned numbers in the fixed-width
                    // builders.
                    sData += m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' ') + "^";
                    sData += m_dbRowVanIn["agreeno"].ToString().PadLeft(12, ' ') + "^";
                    sData += "^^^^^";
                    sData += "30^";
                    if (sVat == "0")
                        sData += "F^";
                    else
                        sData += "M" + Math.Abs(double.Parse(sVat)).ToString() + "^";
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                    sData = "";
                    if (m_dbRowVanIn["cashtype"].ToString() == "1" || m_dbRowVanIn["cashtype"].ToString() == "2")
                        sData += "B1^";
                    else
                        sData += "B3^";
                    // For cashtype values other than 1 and 2, the second field is "00" when
                    // GVar.ConfigDB.AddonTaxRefund is set and empty otherwise.
                    if (m_dbRowVanIn["cashtype"].ToString() == "1")
                        sData += "00^";
                    else if (m_dbRowVanIn["cashtype"].ToString() == "2")
                        sData += "01^";
                    else if (GVar.ConfigDB.AddonTaxRefund)
                        sData += "00^";
                    else
                        sData += "^";
                    sData += m_dbRowVanIn["price"].ToString() + "^";
                    sData += "^^^^^^^^";
                    sData += "30^";
                    if (sVat == "0")
                        sData += "F^";
                    else
                        sData += "M" + sVat + "^";
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    sData = "";
                    if (m_dbRowVanIn["cashtype"].ToString() == "1" || m_dbRowVanIn["cashtype"].ToString() == "2")
                        sData += "B2^";
                    else
                        sData += "B4^";
                    if (m_dbRowVanIn["cashtype"].ToString() == "1")
                        sData += "00^";
                    else if (m_dbRowVanIn["cashtype"].ToString() == "2")
                        sData += "01^";
                    else if (GVar.ConfigDB.AddonTaxRefund)
                        sData += "00^";
                    else
                        sData += "^";
                    // Cash cancel sends the price magnitude, an empty field, then the yyMMdd date
                    // and the right-aligned approval number.
                    sData += Math.Abs((double)m_dbRowVanIn["price"]).ToString() + "^";
                    sData += "^";
                    sData += m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' ') + "^";
                    sData += m_dbRowVanIn["agreeno"].ToString().PadLeft(12, ' ') + "^";
                    sData += "^^^^^";
                    sData += "30^";
                    if (sVat == "0")
                        sData += "F^";
                    else
                        sData += "M" + Math.Abs(double.Parse(sVat)).ToString() + "^";
                    break;
            }
            return sData;
        }

        /// <summary>
        /// NICE_KCP 전송전문 작성 (FS 구분)
        /// </summary>
        /// <returns></returns>
        private static string NICE_KCP_TEXT()
        {
            // Builds a 0x1C-separated request. Every request type ends up with 11 separators in
            // total (12 field slots): the joined array supplies some, and the appended run
            // supplies the rest. Each element added to an array therefore needs one fewer appended
            // separator to keep that count.
            string sData = string.Empty;
            string sFS = ((char)0x1C).ToString();
            double dAmount = 0;
            double dTaxable = 0;
            double dNoTax = 0;
            double dVat = 0;

            dAmount = double.Parse(m_dbRowVanIn["price"].ToString());
            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
                dVat = 0;
            else
                dVat = double.Parse(m_dbRowVanIn["vat"].ToString());

            // This split differs from the others. With no tax-free amount, zero VAT makes the
            // whole price tax-free, while nonzero VAT leaves both taxable and tax-free at 0. With
            // a tax-free amount and VAT, the remainder becomes taxable and VAT is sent as 0. For
            // example, price 15000, VAT 1000 and tax-free 4000 send tax-free 4000, taxable 11000,
            // amount 15000 and VAT 0.
            if (m_dNoTax == 0)
            {
                if (dVat == 0)
                {
                    dTaxable = 0;
                    dNoTax = dAmount;
                }
                else
                {
                    dTaxable = 0;
                    dNoTax = 0;
                }
            }
            else if (dVat == 0)
            {
                dTaxable = 0;
                dNoTax = dAmount;
            }
            else
            {
                dNoTax = m_dNoTax;
                dTaxable = dAmount - dNoTax;
                dVat = 0;
            }

            switch (m_VanRequestType)
            {
                case PosVanCommonWindow.VanRequestType.ETC:
                    sData = "";
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                    // Card approval joins eight values: code, two empties, allot, tax-free,
                    // taxable, amount and VAT. Approval amounts are sent signed, while cancels
                    // pass them through Math.Abs.
                    sData = string.Join(sFS, new string[] {
                        "D1", "", "",
                        m_dbRowVanIn["allot"].ToString().PadRight(2, '0'),
                        dNoTax.ToString(),
                        dTaxable.ToString(),
                        dAmount.ToString(),
                        dVat.ToString() });
                    sData += sFS + sFS + sFS + sFS;
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    // Card cancel puts the 12-character approval number and then the yyMMdd date
                    // where approval has the VAT field.
                    sData = string.Join(sFS, new string[] {
                        "D2", "", "",
                        m_dbRowVanIn["allot"].ToString().PadRight(2, '0'),
                        Math.Abs(dNoTax).ToString(),
                        Math.Abs(dTaxable).ToString(),
                        Math.Abs(dAmount).ToString(),
                        m_dbRowVanIn["agreeno"].ToString().PadRight(12, ' '),
                        m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' ') });
                    sData += sFS + sFS + sFS;
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                    // Cash requests send cashtype left-padded to two digits ("1" becomes "01")
                    // followed by a literal "@" field.
                    sData = string.Join(sFS, new string[] {
                        "D3",
                        m_dbRowVanIn["cashtype"].ToString().PadLeft(2, '0'),
                        "@", "",
                        dNoTax.ToString(),
                        dTaxable.ToString(),
                        dAmount.ToString(),
                        "".PadLeft(1, ' '),
                        "".PadLeft(6, ' '),
                        dVat.ToString() });
                    sData += sFS + sFS;
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    sData = string.Join(sFS, new string[] {
                        "D4",
                        m_dbRowVanIn["cashtype"].ToString().PadLeft(2, '0'),
                        "@", "",
                        Math.Abs(dNoTax).ToString(),
                        Math.Abs(dTaxable).ToString(),
                        Math.Abs(dAmount).ToString(),
                        "1",
                        m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' '),
                        m_dbRowVanIn["agreeno"].ToString() });
                    sData += sFS + sFS;
                    break;
            }
            return sData;
        }

        /// <summary>
        /// NICE_IC 전송전문 작성 (FS 구분)
        /// </summary>
        /// <returns></returns>
        private static string NICE_IC_TEXT()
        {
            // Builds a 0x1C-separated request of 14 joined fields followed by an 11-separator
            // trailer, so every request carries 24 separators.
            string sData = string.Empty;
            string sFS = ((char)0x1C).ToString();
            double dVat = 0;
            double dTaxable = 0;
            double dNoTax = 0;
            double dAmount = 0;

            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
                dVat = 0;
            else
                dVat = double.Parse(m_dbRowVanIn["vat"].ToString());
            dAmount = double.Parse(m_dbRowVanIn["price"].ToString());

            // The tax-free amount sent last is kept only when price minus tax-free minus VAT is
            // positive and above the VAT. Price 15000, VAT 1000 and tax-free 4000 leave 10000, so
            // 4000 is sent; with tax-free 14000 the remainder is 0, and 0 is sent.
            if (m_dNoTax == 0)
            {
                dNoTax = 0;
                dTaxable = dAmount - dVat;
            }
            else if (dVat == 0)
            {
                dTaxable = 0;
                dNoTax = dAmount;
            }
            else
            {
                dNoTax = m_dNoTax;
                dTaxable = dAmount - dNoTax - dVat;
                if (dTaxable <= 0)
                    dNoTax = 0;
                else if (dTaxable - dVat <= 0)
                    dNoTax = 0;
            }
            dVat = Math.Abs(dVat);
            dTaxable = Math.Abs(dTaxable);
            dNoTax = Math.Abs(dNoTax);
            dAmount = Math.Abs(dAmount);

            string sTrailer = new string((char)0x1C, 11);

            switch (m_VanRequestType)
            {
                case PosVanCommonWindow.VanRequestType.ETC:
                    sData = "";
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                    // Card approval fields in order: message 0200, codes "10" and "C", amount,
                    // VAT, a zero field, two-digit allot, two empties, the terminal number, two
                    // empties, dealidx padded to two digits, and the tax-free amount.
                    sData = string.Join(sFS, new string[] {
                        "0200", "10", "C",
                        dAmount.ToString(),
                        dVat.ToString(),
                        "0",
                        m_dbRowVanIn["allot"].ToString().PadLeft(2, '0'),
                        "", "",
                        Settings.Default.POS_TerminalNo,
                        "", "",
                        m_dbRowVanIn["dealidx"].ToString().PadLeft(2, '0'),
                        dNoTax.ToString() });
                    sData += sTrailer;
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    // Cancel uses 0420, leaves the zero field empty, and fills the two slots after
                    // allot with the 12-character approval number and the yyMMdd date.
                    sData = string.Join(sFS, new string[] {
                        "0420", "10", "C",
                        dAmount.ToString(),
                        dVat.ToString(),
                        "",
                        m_dbRowVanIn["allot"].ToString().PadLeft(2, '0'),
                        m_dbRowVanIn["agreeno"].ToString().PadRight(12, ' '),
                        m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' '),
                        Settings.Default.POS_TerminalNo,
                        "", "",
                        m_dbRowVanIn["dealidx"].ToString().PadLeft(2, '0'),
                        dNoTax.ToString() });
                    sData += sTrailer;
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                    // Cash requests use codes "21" and "T" and put the two-digit cashtype where
                    // card requests put allot.
                    sData = string.Join(sFS, new string[] {
                        "0200", "21", "T",
                        dAmount.ToString(),
                        dVat.ToString(),
                        "0",
                        m_dbRowVanIn["cashtype"].ToString().PadLeft(2, '0'),
                        "", "",
                        Settings.Default.POS_TerminalNo,
                        "", "",
                        m_dbRowVanIn["dealidx"].ToString().PadLeft(2, '0'),
                        dNoTax.ToString() });
                    sData += sTrailer;
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    sData = string.Join(sFS, new string[] {
                        "0420", "21", "T",
                        dAmount.ToString(),
                        dVat.ToString(),
                        "",
                        m_dbRowVanIn["cashtype"].ToString().PadLeft(2, '0'),
                        m_dbRowVanIn["agreeno"].ToString().PadRight(12, ' '),
                        m_dbRowVanIn["agreedate"].ToString().Replace("-", "").Substring(2, 6).PadLeft(6, ' '),
                        Settings.Default.POS_TerminalNo,
                        "", "",
                        m_dbRowVanIn["dealidx"].ToString().PadLeft(2, '0'),
                        dNoTax.ToString() });
                    sData += sTrailer;
                    break;
            }
            return sData;
        }

        /// <summary>
        /// 면세금액 합계
        /// </summary>
        /// <param name="_midx"></param>
        /// <returns></returns>
        private static double calNoAmount(int _midx)
        {
            string sQur = string.Empty;
            sQur = string.Format("SELECT SUM(d.sup_amt) FROM sale_d AS d WHERE d.midx = {0} AND d.tax_type = 0", _midx);
            return Convert.ToDouble(string.IsNullOrEmpty(GVar.Db.ExecuteScalar(sQur, false)) ? "0" : GVar.Db.ExecuteScalar(sQur, false));
        }

        /// <summary>
        /// TPAY_KCP 전송전문 작성
        /// </summary>
        /// <returns></returns>
        private static string TPAY_KCP_TEXT()
        {
            // Builds a fixed-width request with no tax split and no Math.Abs on approval. It sends
            // m_dNoTax as given, and sends supply as price minus VAT minus a service charge that
            // is 0 here.
            string sData = string.Empty;
            double dAmount = 0;
            double dNoTax = 0;
            double dVat = 0;
            double dService = 0;
            int iCashType = 0;

            dAmount = double.Parse(m_dbRowVanIn["price"].ToString());
            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
                dVat = 0;
            else
                dVat = double.Parse(m_dbRowVanIn["vat"].ToString());
            dNoTax = m_dNoTax;

            // cashtype "0" and "1" map to 0, "2" maps to 1 and "3" maps to 9; any other value
            // leaves 0.
            switch (m_dbRowVanIn["cashtype"].ToString())
            {
                case "0":
                case "1":
                    iCashType = 0;
                    break;
                case "2":
                    iCashType = 1;
                    break;
                case "3":
                    iCashType = 9;
                    break;
            }

            string sPosType = " ";
            string sMsgCode = string.Empty;
            string sTerminalNo = "YOUR_TERMINAL_ID";
            // A configured terminal number is left-padded with zeros to 16 characters. When none
            // is configured, the literal default above is used.
            if (!string.IsNullOrEmpty(Settings.Default.POS_TerminalNo))
                sTerminalNo = Settings.Default.POS_TerminalNo.ToString().PadLeft(16, '0');

            switch (m_VanRequestType)
            {
                case PosVanCommonWindow.VanRequestType.ETC:
                    sData = "";
                    break;
                // The card approval layout totals 337 characters when every value fits. It
                // consists of code 4, POS type 2, key 12, terminal 16, a '0', supply, VAT and
                // service (9 each), allot 2 and tax-free 9, followed by blank fields of 6, 12, 12,
                // 2, 24, 11, 4, 17, 16, 32 and 128.
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                    sMsgCode = sPosType == "P" ? "1012" : "1010";
                    sData = "";
                    sData += sMsgCode;
                    sData += sPosType + " ";
                    // The transaction key is "POS" plus dealidx zero-padded to nine digits, 12
                    // characters in all; dealidx 42 gives POS000000042.
                    sData += "POS" + m_dbRowVanIn["dealidx"].ToString().PadLeft(9, '0');
                    sData += sTerminalNo;
                    sData += "0";
                    // Supply is sent as price minus VAT, so price 11000 with VAT 1000 gives
                    // 000010000.
                    sData += (dAmount - dVat - dService).ToString().PadLeft(9, '0');
                    sData += dVat.ToString().PadLeft(9, '0');
                    sData += dService.ToString().PadLeft(9, '0');
                    sData += m_dbRowVanIn["allot"].ToString().PadRight(2, '0');
                    sData += dNoTax.ToString().PadLeft(9, '0');
                    sData += "".PadRight(6);
                    sData += "".PadRight(12);
                    sData += "".PadRight(12);
                    sData += "".PadRight(2);
                    sData += "".PadRight(24);
                    sData += "".PadRight(11);
                    sData += "    ";
                    sData += "".PadLeft(17);
                    sData += "".PadRight(16);
                    sData += "".PadRight(32);
                    sData += "".PadLeft(128);
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    sMsgCode = sPosType == "P" ? "1052" : "1050";
                    sData = "";
                    sData += sMsgCode;
                    sData += sPosType + " ";
                    sData += "POS" + m_dbRowVanIn["dealidx"].ToString().PadLeft(9, '0');
                    sData += sTerminalNo;
                    sData += "0";
                    sData += Math.Abs(dAmount - dVat - dService).ToString().PadLeft(9, '0');
                    sData += Math.Abs(dVat).ToString().PadLeft(9, '0');
                    sData += Math.Abs(dService).ToString().PadLeft(9, '0');
                    sData += m_dbRowVanIn["allot"].ToString().PadRight(2, '0');
                    sData += Math.Abs(dNoTax).ToString().PadLeft(9, '0');
                    // Cancels reformat the original date through Convert.ToDateTime as yyMMdd, so
                    // agreedate must convert to a date. The original transaction's key is built
                    // from cnDealidx.
                    sData += Convert.ToDateTime(m_dbRowVanIn["agreedate"]).ToString("yyMMdd").PadRight(6);
                    sData += m_dbRowVanIn["agreeno"].ToString().PadRight(12);
                    sData += "POS" + m_dbRowVanIn["cnDealidx"].ToString().PadLeft(9, '0');
                    sData += "".PadRight(2);
                    sData += "".PadRight(24);
                    sData += "".PadRight(11);
                    sData += "    ";
                    sData += "".PadLeft(17);
                    sData += "".PadRight(16);
                    sData += "".PadRight(32);
                    sData += "".PadLeft(128);
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                    // Cash requests drop the POS type and terminal and put the cash-type digit
                    // right after the key. They total 280 characters when every value fits.
                    sMsgCode = "5010";
                    sData = "";
                    sData += sMsgCode;
                    sData += "POS" + m_dbRowVanIn["dealidx"].ToString().PadLeft(9, '0');
                    sData += iCashType.ToString();
                    sData += (dAmount - dVat - dService).ToString().PadLeft(9, '0');
                    sData += dVat.ToString().PadLeft(9, '0');
                    sData += dService.ToString().PadLeft(9, '0');
                    sData += dNoTax.ToString().PadLeft(9, '0');
                    sData += "".PadRight(6);
                    sData += "".PadRight(12);
                    sData += "".PadRight(1);
                    sData += "".PadRight(11);
                    sData += "    ";
                    sData += "".PadLeft(17);
                    sData += "".PadRight(16);
                    sData += "".PadRight(32);
                    sData += "".PadLeft(128);
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    sMsgCode = "5050";
                    sData = "";
                    sData += sMsgCode;
                    sData += "POS" + m_dbRowVanIn["dealidx"].ToString().PadLeft(9, '0');
                    sData += iCashType.ToString();
                    sData += Math.Abs(dAmount - dVat - dService).ToString().PadLeft(9, '0');
                    sData += Math.Abs(dVat).ToString().PadLeft(9, '0');
                    sData += Math.Abs(dService).ToString().PadLeft(9, '0');
                    sData += Math.Abs(dNoTax).ToString().PadLeft(9, '0');
                    sData += Convert.ToDateTime(m_dbRowVanIn["agreedate"]).ToString("yyMMdd").PadRight(6);
                    sData += m_dbRowVanIn["agreeno"].ToString().PadRight(12);
                    sData += "".PadRight(1);
                    sData += "".PadRight(11);
                    sData += "    ";
                    sData += "".PadLeft(17);
                    sData += "".PadRight(16);
                    sData += "".PadRight(32);
                    sData += "".PadLeft(128);
                    break;
            }
            return sData;
        }

        /// <summary>
        /// KOCES_KCP 전송전문 작성
        /// </summary>
        /// <returns></returns>
        private static string KOCES_KCP_TEXT()
        {
            // Builds a fixed-width request only after checking that supply, VAT and tax-free add
            // back to the price. A mismatch shows a message box and returns an empty string.
            string sData = string.Empty;
            double dAmount = 0;
            double dSupply = 0;
            double dNoTax = 0;
            double dVat = 0;

            dAmount = double.Parse(m_dbRowVanIn["price"].ToString());
            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
                dVat = 0;
            else
                dVat = double.Parse(m_dbRowVanIn["vat"].ToString());

            // The split has four cases. With no tax-free amount, the whole price is tax-free when
            // VAT is 0, and supply is price minus VAT otherwise. With a tax-free amount different
            // from the price, supply is price minus tax-free, minus VAT when VAT is nonzero. With
            // a tax-free amount equal to the price, the whole price is tax-free and VAT is zeroed.
            // For example, price 15000, VAT 1000 and tax-free 4000 give supply 10000.
            if (m_dNoTax == 0)
            {
                if (dVat == 0)
                {
                    dSupply = 0;
                    dNoTax = dAmount;
                }
                else
                {
                    dSupply = dAmount - dVat;
                    dNoTax = 0;
                }
            }
            else if (m_dNoTax != dAmount)
            {
                if (dVat == 0)
                {
                    dSupply = dAmount - m_dNoTax;
                    dNoTax = m_dNoTax;
                }
                else
                {
                    dNoTax = m_dNoTax;
                    dSupply = dAmount - dNoTax - dVat;
                }
            }
            else if (dVat == 0)
            {
                dSupply = 0;
                dNoTax = dAmount;
            }
            else
            {
                dNoTax = m_dNoTax;
                dSupply = dAmount - dNoTax;
                dVat = 0;
            }

            // The check compares signed doubles exactly, since no Math.Abs has been applied in
            // this builder. With the example above, 10000 + 1000 + 4000 = 15000 passes.
            if (dAmount != dSupply + dVat + dNoTax)
            {
                MessageBox.Show("결제금액과 실결제금액이 다릅니다.");
                return string.Empty;
            }

            string sCancelReason = "1";
            string sCashType = string.Empty;
            sCashType = m_dbRowVanIn["cashtype"].ToString();

            switch (m_VanRequestType)
            {
                case PosVanCommonWindow.VanRequestType.ETC:
                    sData = "";
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                    sData = "";
                    // Card approval layout: "G", "G120" and ten spaces; then supply, VAT, a zero
                    // field and tax-free (9 digits each). Next come 8 and 12 spaces in the date
                    // and approval slots, 20 spaces, allot, 20 spaces, cashtype, a space in the
                    // cancel-reason slot, and 40 more spaces.
                    sData += "G";
                    sData += "G120";
                    sData += " ".PadLeft(10, ' ');
                    sData += dSupply.ToString().PadLeft(9, '0');
                    sData += dVat.ToString().PadLeft(9, '0');
                    sData += "000000000";
                    sData += dNoTax.ToString().PadLeft(9, '0');
                    sData += " ".PadLeft(8, ' ');
                    sData += " ".PadLeft(12, ' ');
                    sData += " ".PadLeft(20, ' ');
                    sData += m_dbRowVanIn["allot"].ToString().PadRight(2, '0');
                    sData += " ".PadLeft(20, ' ');
                    sData += sCashType;
                    sData += " ";
                    sData += " ".PadLeft(20, ' ');
                    sData += " ".PadLeft(20, ' ');
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    // Card cancel resets the split so the whole price is sent as supply with VAT
                    // and tax-free at 0. The sum check has already passed with the original
                    // values.
                    dSupply = dAmount;
                    dVat = 0;
                    dNoTax = 0;
                    sData = "";
                    sData += "G";
                    sData += "G120";
                    sData += " ".PadLeft(10, ' ');
                    sData += Math.Abs(dSupply).ToString().PadLeft(9, '0');
                    sData += Math.Abs(dVat).ToString().PadLeft(9, '0');
                    sData += "000000000";
                    sData += Math.Abs(dNoTax).ToString().PadLeft(9, '0');
                    // The cancel date keeps all digits after removing dashes, so a yyyy-MM-dd
                    // value fills the eight characters that hold spaces in the approval layout.
                    sData += m_dbRowVanIn["agreedate"].ToString().Replace("-", "");
                    sData += m_dbRowVanIn["agreeno"].ToString().PadRight(12, ' ');
                    sData += " ".PadLeft(20, ' ');
                    sData += m_dbRowVanIn["allot"].ToString().PadRight(2, '0');
                    sData += " ".PadLeft(20, ' ');
                    sData += sCashType;
                    // Cancels put "1" in the cancel-reason slot, where approvals put a space.
                    sData += sCancelReason;
                    sData += " ".PadLeft(20, ' ');
                    sData += " ".PadLeft(20, ' ');
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                    sData = "";
                    sData += "G";
                    // Cash approval uses G130 with the same fields as card approval, including
                    // allot.
                    sData += "G130";
                    sData += " ".PadLeft(10, ' ');
                    sData += dSupply.ToString().PadLeft(9, '0');
                    sData += dVat.ToString().PadLeft(9, '0');
                    sData += "000000000";
                    sData += dNoTax.ToString().PadLeft(9, '0');
                    sData += " ".PadLeft(8, ' ');
                    sData += " ".PadLeft(12, ' ');
                    sData += " ".PadLeft(20, ' ');
                    sData += m_dbRowVanIn["allot"].ToString().PadRight(2, '0');
                    sData += " ".PadLeft(20, ' ');
                    sData += sCashType;
                    sData += " ";
                    sData += " ".PadLeft(20, ' ');
                    sData += " ".PadLeft(20, ' ');
                    break;
                // Cash cancel keeps the split values and sends their magnitudes, whereas card
                // cancel resets them.
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    sData = "";
                    sData += "G";
                    sData += "G130";
                    sData += " ".PadLeft(10, ' ');
                    sData += Math.Abs(dSupply).ToString().PadLeft(9, '0');
                    sData += Math.Abs(dVat).ToString().PadLeft(9, '0');
                    sData += "000000000";
                    sData += Math.Abs(dNoTax).ToString().PadLeft(9, '0');
                    sData += m_dbRowVanIn["agreedate"].ToString().Replace("-", "");
                    sData += m_dbRowVanIn["agreeno"].ToString().PadRight(12, ' ');
                    sData += " ".PadLeft(20, ' ');
                    sData += m_dbRowVanIn["allot"].ToString().PadRight(2, '0');
                    sData += " ".PadLeft(20, ' ');
                    sData += sCashType;
                    sData += sCancelReason;
                    sData += " ".PadLeft(20, ' ');
                    sData += " ".PadLeft(20, ' ');
                    break;
            }
            return sData;
        }

        /// <summary>
        /// KOCES_IC 전송전문 작성 (';' 구분)
        /// </summary>
        /// <returns></returns>
        private static string KOCES_IC_TEXT()
        {
            // Builds a ';'-joined request of 16 fields after the same sum check as KOCES_KCP_TEXT.
            string sData = string.Empty;
            string sSep = ";";
            double dVat = 0;
            double dSupply = 0;
            double dNoTax = 0;
            double dAmount = 0;

            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
                dVat = 0;
            else
                dVat = double.Parse(m_dbRowVanIn["vat"].ToString());
            dAmount = double.Parse(m_dbRowVanIn["price"].ToString());

            // When VAT is nonzero and its sign differs from the price's, both are made positive
            // before the split, so price -11000 and VAT 1000 become 11000 and 1000.
            if (Math.Sign(dVat) != 0 && Math.Sign(dVat) != Math.Sign(dAmount))
            {
                dVat = Math.Abs(dVat);
                dAmount = Math.Abs(dAmount);
            }

            // With no tax-free amount, supply is price minus VAT. With a tax-free amount and VAT,
            // the tax-free part drops to 0 when the remainder is not positive or not above VAT.
            // Price 15000, VAT 1000 and tax-free 14000 give supply 0 and tax-free 0; since 0 +
            // 1000 + 0 is not 15000, the sum check below refuses the request.
            if (m_dNoTax == 0)
            {
                dNoTax = 0;
                dSupply = dAmount - dVat;
            }
            else if (dVat == 0)
            {
                dSupply = 0;
                dNoTax = dAmount;
            }
            else
            {
                dNoTax = m_dNoTax;
                dSupply = dAmount - dNoTax - dVat;
                if (dSupply <= 0)
                    dNoTax = 0;
                else if (dSupply - dVat <= 0)
                    dNoTax = 0;
            }
            dVat = Math.Abs(dVat);
            dSupply = Math.Abs(dSupply);
            dNoTax = Math.Abs(dNoTax);
            dAmount = Math.Abs(dAmount);

            if (dAmount != dSupply + dVat + dNoTax)
            {
                MessageBox.Show("결제금액과 실결제금액이 다릅니다.");
                return string.Empty;
            }

            string sCancelReason = "1";
            string sCashType = string.Empty;
            sCashType = m_dbRowVanIn["cashtype"].ToString();

            switch (m_VanRequestType)
            {
                case PosVanCommonWindow.VanRequestType.ETC:
                    sData = "";
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_APP:
                    // The amount field is supply plus tax-free. Price 11000 and VAT 1000 send
                    // 000010000, then a zero field, VAT 000001000 and tax-free 000000000.
                    sData = string.Join(sSep, new string[] {
                        "F1",
                        " ".PadLeft(20, ' '),
                        m_dbRowVanIn["allot"].ToString().PadLeft(2, '0'),
                        (dSupply + dNoTax).ToString().PadLeft(9, '0'),
                        "000000000",
                        dVat.ToString().PadLeft(9, '0'),
                        dNoTax.ToString().PadLeft(9, '0'),
                        " ".PadLeft(12, ' '),
                        " ".PadLeft(8, ' '),
                        "I",
                        " ",
                        " ".PadLeft(13, ' '),
                        " ",
                        "  ",
                        "02",
                        "  " });
                    break;
                case PosVanCommonWindow.VanRequestType.CARD_CANCEL:
                    // Card cancel sends the whole price in the amount field with VAT and tax-free
                    // at 0. It adds the approval number and the dash-free date, with "1" as the
                    // cancel reason.
                    dSupply = dAmount;
                    dVat = 0;
                    dNoTax = 0;
                    sData = string.Join(sSep, new string[] {
                        "F2",
                        " ".PadLeft(20, ' '),
                        m_dbRowVanIn["allot"].ToString().PadLeft(2, '0'),
                        (dSupply + dNoTax).ToString().PadLeft(9, '0'),
                        "000000000",
                        dVat.ToString().PadLeft(9, '0'),
                        dNoTax.ToString().PadLeft(9, '0'),
                        m_dbRowVanIn["agreeno"].ToString().PadRight(12, ' '),
                        m_dbRowVanIn["agreedate"].ToString().Replace("-", ""),
                        "I",
                        " ",
                        " ".PadLeft(13, ' '),
                        sCancelReason,
                        "  ",
                        "02",
                        "  " });
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_APP:
                    // Cash requests use H3 and H4 with kind "T". They put cashtype in the eleventh
                    // field and "01" where card requests send "02".
                    sData = string.Join(sSep, new string[] {
                        "H3",
                        " ".PadLeft(20, ' '),
                        m_dbRowVanIn["allot"].ToString().PadLeft(2, '0'),
                        (dSupply + dNoTax).ToString().PadLeft(9, '0'),
                        "000000000",
                        dVat.ToString().PadLeft(9, '0'),
                        dNoTax.ToString().PadLeft(9, '0'),
                        " ".PadLeft(12, ' '),
                        " ".PadLeft(8, ' '),
                        "T",
                        sCashType,
                        " ".PadLeft(13, ' '),
                        " ",
                        "  ",
                        "01",
                        "  " });
                    break;
                case PosVanCommonWindow.VanRequestType.CASH_CANCEL:
                    sData = string.Join(sSep, new string[] {
                        "H4",
                        " ".PadLeft(20, ' '),
                        m_dbRowVanIn["allot"].ToString().PadLeft(2, '0'),
                        (dSupply + dNoTax).ToString().PadLeft(9, '0'),
                        "000000000",
                        dVat.ToString().PadLeft(9, '0'),
                        dNoTax.ToString().PadLeft(9, '0'),
                        m_dbRowVanIn["agreeno"].ToString().PadRight(12, ' '),
                        m_dbRowVanIn["agreedate"].ToString().Replace("-", ""),
                        "T",
                        sCashType,
                        " ".PadLeft(13, ' '),
                        sCancelReason,
                        "  ",
                        "01",
                        "  " });
                    break;
            }
            return sData;
        }

        /// <summary>
        /// VAN 수신결과 분류.
        /// </summary>
        /// <param name="_sRecvText"></param>
        /// <returns></returns>
        public static bool SetTextRecvData(byte[] _sRecvText)
        {
            // Dispatches a byte reply to the parser for m_VanKind. Kinds without a case here
            // (VK_KICC_IC_READER, VK_FDK_READER, both VK_THE_BEST_PAY kinds, VK_THE_KIS_READER and
            // undefined values) return true without reading the reply or touching the rows.
            bool succeeded = true;

            switch (m_VanKind)
            {
                case VanKind.VK_KS_KCP:
                    if (!KS_KCP_RECVTEXT(_sRecvText))
                        succeeded = false;
                    break;
                case VanKind.VK_KS_IC_READER:
                    if (!KS_IC_RECVTEXT(_sRecvText))
                        succeeded = false;
                    break;
                case VanKind.VK_KICC_KCP:
                    if (!KICC_KCP_RECVTEXT(_sRecvText))
                        succeeded = false;
                    break;
                case VanKind.VK_NICE_KCP:
                    if (!NICE_KCP_RECVTEXT(_sRecvText))
                        succeeded = false;
                    break;
                case VanKind.VK_NICE_READER:
                    if (!NICE_IC_RECVTEXT(_sRecvText))
                        succeeded = false;
                    break;
                case VanKind.VK_TPAY_KCP:
                    if (!TPAY_KCP_RECVTEXT(_sRecvText))
                        succeeded = false;
                    break;
                case VanKind.VK_KOCES_KCP:
                    if (!KOCES_KCP_RECVTEXT(_sRecvText))
                        succeeded = false;
                    break;
                case VanKind.VK_KOCES_READER:
                    if (!KOCES_IC_RECVTEXT(_sRecvText))
                        succeeded = false;
                    break;
                case VanKind.VK_THE_KIS:
                    if (!KIS_RECVTEXT(_sRecvText))
                        succeeded = false;
                    break;
                default:
                    break;
            }

            return succeeded;
        }

        /// <summary>
        /// Json 처리
        /// </summary>
        /// <param name="_jVObj"></param>
        /// <returns></returns>
        public static bool SetTextRecvData_Json(JObject _jVObj, string _type = "")
        {
            // JSON counterpart to SetTextRecvData, with three cases. _type is forwarded to the
            // VK_THE_BEST_PAY and VK_THE_KIS_READER parsers, and every other kind returns true
            // without parsing.
            bool succeeded = true;

            switch (m_VanKind)
            {
                case VanKind.VK_KICC_IC_READER:
                    if (!KICC_IC_RECVTEXT(_jVObj))
                        succeeded = false;
                    break;
                case VanKind.VK_THE_BEST_PAY:
                case VanKind.VK_THE_BEST_PAY_TOSS:
                    if (!BEST_PAY_RECVTEXT(_jVObj, _type))
                        succeeded = false;
                    break;
                case VanKind.VK_THE_KIS_READER:
                    if (!KIS_READER_RECVTEXT(_jVObj, _type))
                        succeeded = false;
                    break;
                default:
                    break;
            }

            return succeeded;
        }

        private static bool KIS_READER_RECVTEXT(JObject _jVObj_R, string _type)
        {
            // Keys are appended in a fixed order, and a missing key is skipped rather than filled,
            // which moves every later value down one position. The index reads below assume all
            // twenty keys arrived. In that case index 1 is AgentCode, 3 ReplyCode, 6 AuthNo, 7
            // ReplyDate, 8 CatId, 10 IssuerName, 11 AcquirerCode, 12 AcquirerName, 13 CardNoMasked
            // and 19 PayType.
            List<string> replyFields = new List<string>();

            if (_jVObj_R["TranCode"] != null)
                replyFields.Add(_jVObj_R["TranCode"].ToString().TrimEnd());       // Manual  : 25 Byte 0200-매출승인 , 0420-매출취소,매입취소
            if (_jVObj_R["AgentCode"] != null)
                replyFields.Add(_jVObj_R["AgentCode"].ToString().TrimEnd());      // Manual  : 2  Byte "DD" - 데이터를 포함하는 응답메시지
            if (_jVObj_R["AgentData"] != null)
                replyFields.Add(_jVObj_R["AgentData"].ToString().TrimEnd());      // Manual  : 4  Byte 0000 정상
            if (_jVObj_R["ReplyCode"] != null)
                replyFields.Add(_jVObj_R["ReplyCode"].ToString().TrimEnd());      // Manual  : 16 Byte 
            if (_jVObj_R["Msg1"] != null)
                replyFields.Add(_jVObj_R["Msg1"].ToString().TrimEnd());           // Manual  : LP ?
            if (_jVObj_R["Msg2"] != null)
                replyFields.Add(_jVObj_R["Msg2"].ToString().TrimEnd());           // Manual  : 2  Byte "00" or "02"(지원안함 으로 들어옴)
            if (_jVObj_R["AuthNo"] != null)
                replyFields.Add(_jVObj_R["AuthNo"].ToString().TrimEnd());         // Manual  : 4  Byte 0000
            if (_jVObj_R["ReplyDate"] != null)
                replyFields.Add(_jVObj_R["ReplyDate"].ToString().TrimEnd());      // Manual  : 16 Byte
            if (_jVObj_R["CatId"] != null)
                replyFields.Add(_jVObj_R["CatId"].ToString().TrimEnd());          // Manual  : 12  AZ string, 16 Byte (문자열)
            if (_jVObj_R["IssuerCode"] != null)
                replyFields.Add(_jVObj_R["IssuerCode"].ToString().TrimEnd());     // Manual  : 1  Byte
            if (_jVObj_R["IssuerName"] != null)
                replyFields.Add(_jVObj_R["IssuerName"].ToString().TrimEnd());     // Manual  : 2  Byte
            if (_jVObj_R["AcquirerCode"] != null)
                replyFields.Add(_jVObj_R["AcquirerCode"].ToString().TrimEnd());   // Manual  : 2  Byte ?
            if (_jVObj_R["AcquirerName"] != null)
                replyFields.Add(_jVObj_R["AcquirerName"].ToString().TrimEnd());   // Manual  : 16 Byte
            if (_jVObj_R["CardNoMasked"] != null)
                replyFields.Add(_jVObj_R["CardNoMasked"].ToString().TrimEnd());   // Manual  :   Byte
            if (_jVObj_R["CardType"] != null)
                replyFields.Add(_jVObj_R["CardType"].ToString().TrimEnd());       // Manual  : NH값이 안넘어옴? 
            if(_jVObj_R["CardBrand"] != null)
                replyFields.Add(_jVObj_R["CardBrand"].ToString().TrimEnd());      // Manual  :   Byte
            if (_jVObj_R["Installment"] != null)
                replyFields.Add(_jVObj_R["Installment"].ToString().TrimEnd());    // Manual  : 4  Byte (할부개월수)
            if (_jVObj_R["MerchantNo"] != null)
                replyFields.Add(_jVObj_R["MerchantNo"].ToString().TrimEnd());     // Manual  : 
            if (_jVObj_R["TerminalId"] != null)
                replyFields.Add(_jVObj_R["TerminalId"].ToString().TrimEnd());     // Manual  : CATID?
            if (_jVObj_R["PayType"] != null)
                replyFields.Add(_jVObj_R["PayType"].ToString().TrimEnd());        // Manual  : 

            // Both checks compare against "0000", first the value at index 1 and then the one at
            // index 3. Either failure shows Msg1 and Msg2 joined and returns false before any row
            // is written. A list with fewer than six values throws ArgumentOutOfRangeException
            // here.
            if (!replyFields[1].Equals("0000"))
            {
                MessageBox.Show("Agent에서 취소를 하였거나\n\n기타 사유로 승인이 취소되었습니다.\n\n" + replyFields[4].ToString() + replyFields[5].ToString(), Properties.Resources.Str01055);//카드결제실패
                return false;
            }
            if (!replyFields[3].Equals("0000"))
            {
                MessageBox.Show("단말기에서 취소를 하였거나\n\n기타 사유로 승인이 취소되었습니다.\n\n" + replyFields[4].ToString() + replyFields[5].ToString(), Properties.Resources.Str01055);//카드결제실패
                return false;
            }

            // VAN결과영수증 저장 -> VanSlip
            // Select DD(0000)" 저장 단말기응답코드
            m_dbRowVanOut["response"] = replyFields[3].ToString().Trim();
            // 1  ,Select LP-----16 발급사카드코드                             
            m_dbRowVanOut["buycom"] = replyFields[11].Trim();                         
            // 2  ,                                                            
            m_dbRowVanOut["buyiino"] = "";                                      
            // 3 (auth_date)                                                    
            m_dbRowVanOut["agreedate"] = replyFields[7].Trim();   
            // 4  ,                                                            
            m_dbRowVanOut["agreeweek"] = "";                                    
            // Select SM값만?(승인번호또는 매입코드)                           
            m_dbRowVanOut["unino"] = "";                                        
            // 7 (auth_no)                                                      
            m_dbRowVanOut["agreeno"] = replyFields[6].Trim();                         
            // 8 (3Byte)매입(매출사)사무국 NH농협은행                           
            m_dbRowVanOut["outcom"] = replyFields[10].Trim();                         
            // 9 (catid)                                                        
            m_dbRowVanOut["memno"] = replyFields[8].ToString().Trim();                
            // Simple pay fills memcom from the issuer-name position; other requests use the
            // acquirer-name position.
            if (m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY ||   // 10 (3Byte)  매출(발급사)사무국 발급사 카드명값 COMPANY 정보가 있는 데이터에서 가져옴(카드사)                               
                m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL) // ???                                                                      
            {                                                                   
                m_dbRowVanOut["memcom"] = replyFields[10].Trim();                     
            }                                                                   
            else                                                                
            {                                                                   
                m_dbRowVanOut["memcom"] = replyFields[12].Trim();                     
            }                                                                   
            m_dbRowVanOut["account"] = "";
            m_dbRowVanOut["tradeno"] = "";
            // AcceptChanges makes the new values the row's original values, leaving the row
            // Unchanged.
            m_dbRowVanOut.AcceptChanges();

            // VAN 결과 - obj_vanindata                                         
            // Select LP========= 발송건수                                      
            m_dbRowVanIn["sno"] = "";                                           
            // Card, cash and simple-pay approvals record the tax-free amount in sno as "KISFREE:"
            // plus its magnitude, formatted with the invariant culture; for example, m_dNoTax
            // -2500 gives KISFREE:2500. Other request types leave sno empty.
            if (m_VanRequestType == PosVanCommonWindow.VanRequestType.CARD_APP ||   // 1 (agreedate,cardno union from jamaster) T현금영수증                                 
                m_VanRequestType == PosVanCommonWindow.VanRequestType.CASH_APP ||   // 2 T현금영수증 자동제외.[비과세 승인]                               
                m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY)    // 3 T현금영수증 자동제외.[비과세 승인]                               
            {                                                                       
                m_dbRowVanIn["sno"] = "KISFREE:" + Math.Abs(m_dNoTax).ToString(CultureInfo.InvariantCulture);
            }                                                                       
            // Simple pay takes cardno and yearmon from the PayType position. Other requests use
            // the masked card number with apostrophes removed.
            if (m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY ||   // 카드번호                                                                        
                m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL)
            {                                                                       
                m_dbRowVanIn["cardno"] = replyFields[19].Trim();                          
            }                                                                       
            else                                                                    
            {                                                                       
                m_dbRowVanIn["cardno"] = replyFields[13].Trim().Replace("'", "");
            }                                                                       
            m_dbRowVanIn["agreeno"] = replyFields[6].Trim();                              // Select SM======= 카드승인번호(대리점에서발행한.최대6byte)
            m_dbRowVanIn["agreedate"] = replyFields[7].Trim();                            // Select TM======= 카드승인일자                            
            if (m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY ||   // 년월                                                                 
                m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL)
            {                                                                       
                m_dbRowVanIn["yearmon"] = replyFields[19].Trim();                         
            }                                                                       
            m_dbRowVanIn.AcceptChanges();

            return true;


        }

        private static bool BEST_PAY_RECVTEXT(JObject _jVObj_R, string _type)
        {
            // Card and simple-pay replies take the first branch and cash replies the second. Any
            // other request type, including SIMPLEPAY_KAKAO_CHECK, returns false without reading
            // the reply or writing a row.
            bool succeeded = false;
            string m_RecvVal = "";

            if(m_VanRequestType == PosVanCommonWindow.VanRequestType.CARD_APP ||
                m_VanRequestType == PosVanCommonWindow.VanRequestType.CARD_CANCEL ||
                m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_APPROVAL ||
                m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL)
            {
                string[] recvStringBuffer = new string[16];
                #region RecvMsgSetting
                succeeded = false;

                string m_Msg_length = "";
                string m_Msg_type = "";
                string m_Msg_ver = "";
                string m_Trade_date = "";
                string m_Trade_time = "";
                string m_Term_div = "";
                string m_Term_id = "";
                string m_Pos_no = "";
                string m_Trade_serial_no = "";
                string m_Vcode = "";
                string m_Auth_stat = "";
                string m_Resp_code = "";
                string m_Smart_trade_no = "";
                string m_Van_trade_no = "";
                string m_Auth_date = "";
                string m_Auth_time = "";
                string m_Approval_no = "";
                string m_Bill_no = "";
                string m_Issue_code = "";
                string m_Issue_name = "";
                string m_Acquire_code = "";
                string m_Acquire_name = "";
                string m_Acquire_serial_no = "";
                string m_Card_name = "";
                string m_Merchant_no = "";
                string m_Trade_point = "";
                string m_Useable_point = "";
                string m_Save_point = "";
                string m_Ppcard_balance = "";
                string m_Acquire_type = "";
                string m_Card_type = "";
                string m_Card_kind = "";
                string m_Msg1 = "";
                string m_Msg2 = "";
                string m_Notice1 = "";
                string m_Notice2 = "";
                string m_Hostname = "";
                string m_Emv_fld_type = "";
                string m_Emv_fld_len = "";
                string m_Emv_fld_val = "";
                string m_Account_num = "";



                // Every key is optional, and a missing key leaves its variable at "". A reply
                // without Auth_stat or Resp_code therefore fails the checks below.
                if (_jVObj_R["Msg_length"] != null)
                    m_Msg_length = _jVObj_R["Msg_length"].ToString().TrimEnd();
                if (_jVObj_R["Msg_type"] != null)
                    m_Msg_type = _jVObj_R["Msg_type"].ToString().TrimEnd();
                if (_jVObj_R["Msg_ver"] != null)
                    m_Msg_ver = _jVObj_R["Msg_ver"].ToString().TrimEnd();
                if (_jVObj_R["Trade_date"] != null)
                    m_Trade_date = _jVObj_R["Trade_date"].ToString().TrimEnd();
                if (_jVObj_R["Trade_time"] != null)
                    m_Trade_time = _jVObj_R["Trade_time"].ToString().TrimEnd();
                if (_jVObj_R["Term_div"] != null)
                    m_Term_div = _jVObj_R["Term_div"].ToString().TrimEnd();
                if (_jVObj_R["Term_id"] != null)
                    m_Term_id = _jVObj_R["Term_id"].ToString().TrimEnd();
                if (_jVObj_R["Pos_no"] != null)
                    m_Pos_no = _jVObj_R["Pos_no"].ToString().TrimEnd();
                if (_jVObj_R["Trade_serial_no"] != null)
                    m_Trade_serial_no = _jVObj_R["Trade_serial_no"].ToString().TrimEnd();
                if (_jVObj_R["Vcode"] != null)
                    m_Vcode = _jVObj_R["Vcode"].ToString().TrimEnd();
                if (_jVObj_R["Auth_stat"] != null)
                    m_Auth_stat = _jVObj_R["Auth_stat"].ToString().TrimEnd();
                if (_jVObj_R["Resp_code"] != null)
                    m_Resp_code = _jVObj_R["Resp_code"].ToString().TrimEnd();
                if (_jVObj_R["Smart_trade_no"] != null)
                    m_Smart_trade_no = _jVObj_R["Smart_trade_no"].ToString().TrimEnd();
                if (_jVObj_R["Van_trade_no"] != null)
                    m_Van_trade_no = _jVObj_R["Van_trade_no"].ToString().TrimEnd();
                if (_jVObj_R["Auth_date"] != null)
                    m_Auth_date = _jVObj_R["Auth_date"].ToString().TrimEnd();
                if (_jVObj_R["Auth_time"] != null)
                    m_Auth_time = _jVObj_R["Auth_time"].ToString().TrimEnd();
                if (_jVObj_R["Approval_no"] != null)
                    m_Approval_no = _jVObj_R["Approval_no"].ToString().TrimEnd();
                if (_jVObj_R["Bill_no"] != null)
                    m_Bill_no = _jVObj_R["Bill_no"].ToString().TrimEnd();
                if (_jVObj_R["Issue_code"] != null)
                    m_Issue_code = _jVObj_R["Issue_code"].ToString().TrimEnd();
                if (_jVObj_R["Issue_name"] != null)
                    m_Issue_name = _jVObj_R["Issue_name"].ToString().TrimEnd();
                if (_jVObj_R["Acquire_code"] != null)
                    m_Acquire_code = _jVObj_R["Acquire_code"].ToString().TrimEnd();
                if (_jVObj_R["Acquire_name"] != null)
                    m_Acquire_name = _jVObj_R["Acquire_name"].ToString().TrimEnd();
                if (_jVObj_R["Acquire_serial_no"] != null)
                    m_Acquire_serial_no = _jVObj_R["Acquire_serial_no"].ToString().TrimEnd();
                if (_jVObj_R["Card_name"] != null)
                    m_Card_name = _jVObj_R["Card_name"].ToString().TrimEnd();
                if (_jVObj_R["Merchant_no"] != null)
                    m_Merchant_no = _jVObj_R["Merchant_no"].ToString().TrimEnd();
                if (_jVObj_R["Trade_point"] != null)
                    m_Trade_point = _jVObj_R["Trade_point"].ToString().TrimEnd();
                if (_jVObj_R["Useable_point"] != null)
                    m_Useable_point = _jVObj_R["Useable_point"].ToString().TrimEnd();
                if (_jVObj_R["Save_point"] != null)
                    m_Save_point = _jVObj_R["Save_point"].ToString().TrimEnd();
                if (_jVObj_R["Ppcard_balance"] != null)
                    m_Ppcard_balance = _jVObj_R["Ppcard_balance"].ToString().TrimEnd();
                if (_jVObj_R["Acquire_type"] != null)
                    m_Acquire_type = _jVObj_R["Acquire_type"].ToString().TrimEnd();
                if (_jVObj_R["Card_type"] != null)
                    m_Card_type = _jVObj_R["Card_type"].ToString().TrimEnd();
                if (_jVObj_R["Card_kind"] != null)
                    m_Card_kind = _jVObj_R["Card_kind"].ToString().TrimEnd();
                if (_jVObj_R["Msg1"] != null)
                    m_Msg1 = _jVObj_R["Msg1"].ToString().TrimEnd();
                if (_jVObj_R["Msg2"] != null)
                    m_Msg2 = _jVObj_R["Msg2"].ToString().TrimEnd();
                if (_jVObj_R["Notice1"] != null)
                    m_Notice1 = _jVObj_R["Notice1"].ToString().TrimEnd();
                if (_jVObj_R["Notice2"] != null)
                    m_Notice2 = _jVObj_R["Notice2"].ToString().TrimEnd();
                if (_jVObj_R["Hostname"] != null)
                    m_Hostname = _jVObj_R["Hostname"].ToString().TrimEnd();
                if (_jVObj_R["Emv_fld_type"] != null)
                    m_Emv_fld_type = _jVObj_R["Emv_fld_type"].ToString().TrimEnd();
                if (_jVObj_R["Emv_fld_len"] != null)
                    m_Emv_fld_len = _jVObj_R["Emv_fld_len"].ToString().TrimEnd();
                if (_jVObj_R["Emv_fld_val"] != null)
                    m_Emv_fld_val = _jVObj_R["Emv_fld_val"].ToString().TrimEnd();
                if (_jVObj_R["Account_num"] != null)
                    m_Account_num = _jVObj_R["Account_num"].ToString().TrimEnd();
                #endregion RecvMsgSetting

                // Success needs Auth_stat "0" and a response code of "00", "000" or "0000".
                // Anything else shows Msg1 and Msg2 and returns false with both rows untouched.
                if (m_Auth_stat.Equals("0"))
                {
                    if (m_Resp_code.Equals("00") || m_Resp_code.Equals("000") || m_Resp_code.Trim().Equals("0000"))
                    {
                        m_RecvVal = "O";
                        m_dbRowVanOut["response"] = m_RecvVal;
                        m_dbRowVanOut["buycom"] = m_Acquire_code.Trim();
                        m_dbRowVanOut["buyiino"] = "";
                        m_dbRowVanOut["agreedate"] = m_Auth_date;
                        m_dbRowVanOut["agreeweek"] = "";
                        m_dbRowVanOut["unino"] = m_Bill_no;
                        m_dbRowVanOut["agreeno"] = m_Approval_no;
                        m_dbRowVanOut["outcom"] = m_Issue_name;
                        // For simple pay, memcom is the issuer name prefixed with an app label
                        // chosen by the message type's 801-803, 851-852, 881-882, 891-892 or
                        // 861-862 digits; a type matching none of them leaves memcom as it was. IC
                        // card replies (_type "IC") get the plain issuer name, and other card
                        // replies get Card_name.
                        if (m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_APPROVAL ||
                            m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL ||
                            ((m_VanRequestType == PosVanCommonWindow.VanRequestType.CARD_APP && _type.Equals("IC")) ||
                            (m_VanRequestType == PosVanCommonWindow.VanRequestType.CARD_CANCEL && _type.Equals("IC"))))
                        {                                                                   
                            if (m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_APPROVAL ||   // 간편결제일 경우, 앱 종류 명시 해주기                                                                   
                                m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL)
                            {
                                if (m_Msg_type.Contains("801") || m_Msg_type.Contains("802") || m_Msg_type.Contains("803"))
                                {
                                    m_dbRowVanOut["memcom"] = string.Format("(카카오페이){0}", m_Issue_name);
                                }
                                else if (m_Msg_type.Contains("851") || m_Msg_type.Contains("852"))
                                {
                                    m_dbRowVanOut["memcom"] = string.Format("(제로페이){0}", m_Issue_name);
                                }
                                else if (m_Msg_type.Contains("881") || m_Msg_type.Contains("882"))
                                {
                                    m_dbRowVanOut["memcom"] = string.Format("(페이북){0}", m_Issue_name);
                                }
                                else if (m_Msg_type.Contains("891") || m_Msg_type.Contains("892"))
                                {
                                    m_dbRowVanOut["memcom"] = string.Format("(앱카드){0}", m_Issue_name);
                                }
                                else if (m_Msg_type.Contains("861") || m_Msg_type.Contains("862"))
                                {
                                    m_dbRowVanOut["memcom"] = string.Format("(토스페이){0}", m_Issue_name);
                                }
                            } 
                            else
                            {
                                m_dbRowVanOut["memcom"] = m_Issue_name;
                            }                                                               
                        }                                                                  
                        else 
                        {
                            m_dbRowVanOut["memcom"] = m_Card_name;
                        }
                        m_dbRowVanOut["memno"] = m_Merchant_no;
                        m_dbRowVanOut["account"] = "";
                        m_dbRowVanOut["tradeno"] = "";
                        m_dbRowVanOut.AcceptChanges();
                        
                        // IC replies store Account_num as both sno and cardno. Otherwise the first
                        // six characters of VtrMsg.S_Token are stored. Only VK_THE_BEST_PAY_TOSS
                        // stores a token shorter than six whole; on the other kind, a shorter
                        // token makes Substring throw ArgumentOutOfRangeException.
                        if (_type.Equals("IC"))
                        {
                            m_dbRowVanIn["sno"] = m_Account_num;
                            m_dbRowVanIn["cardno"] = m_Account_num;
                        }
                        else
                        {
                            m_dbRowVanIn["sno"] = m_VanKind == VanKind.VK_THE_BEST_PAY_TOSS && VtrMsg.S_Token.Length < 6 ? VtrMsg.S_Token : VtrMsg.S_Token.Substring(0, 6);
                            m_dbRowVanIn["cardno"] = m_VanKind == VanKind.VK_THE_BEST_PAY_TOSS && VtrMsg.S_Token.Length < 6 ? VtrMsg.S_Token : VtrMsg.S_Token.Substring(0, 6);
                        }

                        m_dbRowVanIn["agreeno"] = m_Approval_no;
                        m_dbRowVanIn["agreedate"] = m_Auth_date;
                        m_dbRowVanIn["danno"] = m_Term_id;
                        m_dbRowVanIn["yearmon"] = m_Msg_type;
                        m_dbRowVanIn.AcceptChanges();

                        succeeded = true;
                    }
                    else
                    {
                        m_RecvVal = "X";
                        MessageBox.Show(string.Format("{0} {1}", m_Msg1, m_Msg2), Properties.Resources.Str01055);//카드결제실패
                        succeeded = false;
                    }
                }
                else
                {
                    m_RecvVal = "X";
                    MessageBox.Show(string.Format("카드결제에 실패하였습니다.\r\n{0}{1}", m_Msg1, m_Msg2), Properties.Resources.Str01055);//카드결제실패
                    succeeded = false;
                }
            }
            else if (m_VanRequestType == PosVanCommonWindow.VanRequestType.CASH_APP ||
                m_VanRequestType == PosVanCommonWindow.VanRequestType.CASH_CANCEL)
            {
                #region Recv_Msg_Setting
                string m_Msg_length = "";
                string m_Msg_type = "";
                string m_Msg_ver = "";
                string m_Trade_date = "";
                string m_Trade_time = "";
                string m_Term_div = "";
                string m_Term_id = "";
                string m_Pos_no = "";
                string m_Trade_serial_no = "";
                string m_Vcode = "";
                string m_Auth_stat = "";
                string m_Resp_code = "";
                string m_Smart_trade_no = "";
                string m_Van_trade_no = "";
                string m_Auth_date = "";
                string m_Auth_time = "";
                string m_Approval_no = "";
                string m_Bill_no = "";
                string m_Issue_code = "";
                string m_Issue_name = "";
                string m_Acquire_code = "";
                string m_Acquire_name = "";
                string m_Merchant_no = "";
                string m_Income_div = "";
                string m_Msg1 = "";
                string m_Msg2 = "";
                string m_Notice1 = "";
                string m_Notice2 = "";
                string m_Hostname = "";



                if (_jVObj_R["Msg_length"] != null)
                    m_Msg_length = _jVObj_R["Msg_length"].ToString().TrimEnd();
                if (_jVObj_R["Msg_type"] != null)
                    m_Msg_type = _jVObj_R["Msg_type"].ToString().TrimEnd();
                if (_jVObj_R["Msg_ver"] != null)
                    m_Msg_ver = _jVObj_R["Msg_ver"].ToString().TrimEnd();
                if (_jVObj_R["Trade_date"] != null)
                    m_Trade_date = _jVObj_R["Trade_date"].ToString().TrimEnd();
                if (_jVObj_R["Trade_time"] != null)
                    m_Trade_time = _jVObj_R["Trade_time"].ToString().TrimEnd();
                if (_jVObj_R["Term_div"] != null)
                    m_Term_div = _jVObj_R["Term_div"].ToString().TrimEnd();
                if (_jVObj_R["Term_id"] != null)
                    m_Term_id = _jVObj_R["Term_id"].ToString().TrimEnd();
                if (_jVObj_R["Pos_no"] != null)
                    m_Pos_no = _jVObj_R["Pos_no"].ToString().TrimEnd();
                if (_jVObj_R["Trade_serial_no"] != null)
                    m_Trade_serial_no = _jVObj_R["Trade_serial_no"].ToString().TrimEnd();
                if (_jVObj_R["Vcode"] != null)
                    m_Vcode = _jVObj_R["Vcode"].ToString().TrimEnd();
                if (_jVObj_R["Auth_stat"] != null)
                    m_Auth_stat = _jVObj_R["Auth_stat"].ToString().TrimEnd();
                if (_jVObj_R["Resp_code"] != null)
                    m_Resp_code = _jVObj_R["Resp_code"].ToString().TrimEnd();
                if (_jVObj_R["Smart_trade_no"] != null)
                    m_Smart_trade_no = _jVObj_R["Smart_trade_no"].ToString().TrimEnd();
                if (_jVObj_R["Van_trade_no"] != null)
                    m_Van_trade_no = _jVObj_R["Van_trade_no"].ToString().TrimEnd();
                if (_jVObj_R["Auth_date"] != null)
                    m_Auth_date = _jVObj_R["Auth_date"].ToString().TrimEnd();
                if (_jVObj_R["Auth_time"] != null)
                    m_Auth_time = _jVObj_R["Auth_time"].ToString().TrimEnd();
                if (_jVObj_R["Approval_no"] != null)
                    m_Approval_no = _jVObj_R["Approval_no"].ToString().TrimEnd();
                if (_jVObj_R["Bill_no"] != null)
                    m_Bill_no = _jVObj_R["Bill_no"].ToString().TrimEnd();
                if (_jVObj_R["Issue_code"] != null)
                    m_Issue_code = _jVObj_R["Issue_code"].ToString().TrimEnd();
                if (_jVObj_R["Issue_name"] != null)
                    m_Issue_name = _jVObj_R["Issue_name"].ToString().TrimEnd();
                if (_jVObj_R["Acquire_code"] != null)
                    m_Acquire_code = _jVObj_R["Acquire_code"].ToString().TrimEnd();
                if (_jVObj_R["Acquire_name"] != null)
                    m_Acquire_name = _jVObj_R["Acquire_name"].ToString().TrimEnd();
                if (_jVObj_R["Merchant_no"] != null)
                    m_Merchant_no = _jVObj_R["Merchant_no"].ToString().TrimEnd();
                if (_jVObj_R["Income_div"] != null)
                    m_Income_div = _jVObj_R["Income_div"].ToString().TrimEnd();
                if (_jVObj_R["Msg1"] != null)
                    m_Msg1 = _jVObj_R["Msg1"].ToString().TrimEnd();
                if (_jVObj_R["Msg2"] != null)
                    m_Msg2 = _jVObj_R["Msg2"].ToString().TrimEnd();
                if (_jVObj_R["Notice1"] != null)
                    m_Notice1 = _jVObj_R["Notice1"].ToString().TrimEnd();
                if (_jVObj_R["Notice2"] != null)
                    m_Notice2 = _jVObj_R["Notice2"].ToString().TrimEnd();
                if (_jVObj_R["Hostname"] != null)
                    m_Hostname = _jVObj_R["Hostname"].ToString().TrimEnd();
                #endregion Recv_Msg_Setting

                // Cash success depends only on the response code, since Auth_stat is not checked
                // on this path. outcom takes Notice1, memcom takes the acquirer name, and the
                // whole VtrMsg.S_Token becomes sno and cardno.
                if (m_Resp_code.Equals("00") || m_Resp_code.Equals("000") || m_Resp_code.Equals("0000"))
                {
                    m_RecvVal = "O";
                    m_dbRowVanOut["response"] = m_RecvVal;
                    m_dbRowVanOut["buycom"] = m_Acquire_code.Trim();
                    m_dbRowVanOut["buyiino"] = "";
                    m_dbRowVanOut["agreedate"] = m_Auth_date;
                    m_dbRowVanOut["agreeweek"] = "";
                    m_dbRowVanOut["unino"] = m_Bill_no;
                    m_dbRowVanOut["agreeno"] = m_Approval_no;
                    m_dbRowVanOut["outcom"] = m_Notice1;
                    m_dbRowVanOut["memcom"] = m_Acquire_name;
                    m_dbRowVanOut["memno"] = m_Merchant_no;
                    m_dbRowVanOut["account"] = "";
                    m_dbRowVanOut["tradeno"] = "";
                    m_dbRowVanOut.AcceptChanges();

                    m_dbRowVanIn["sno"] = VtrMsg.S_Token;
                    m_dbRowVanIn["cardno"] = VtrMsg.S_Token;

                    m_dbRowVanIn["agreeno"] = m_Approval_no;
                    m_dbRowVanIn["agreedate"] = m_Auth_date;
                    m_dbRowVanIn["danno"] = m_Term_id;
                    m_dbRowVanIn["yearmon"] = m_Msg_type;
                    m_dbRowVanIn.AcceptChanges();

                    succeeded = true;
                }
                else
                {
                    m_RecvVal = "X";
                    MessageBox.Show(string.Format("{0} {1}", m_Msg1, m_Msg2), Properties.Resources.Str01055);//현금영수증 발행실패
                    succeeded = false;
                }
            }
            return succeeded;
        }

        /// <summary>
        /// KS_KCP VAN RECEIVE(byte)
        /// </summary>
        /// <param name="_sText"></param>
        /// <returns></returns>
        public static bool KS_KCP_RECVTEXT(byte[] _sText)
        {
            // The first 23 fields take 264 bytes. Field 23 takes everything up to the last two
            // bytes, and fields 24 and 25 take one byte each, so a reply shorter than 266 bytes
            // throws. A 300-byte reply gives field 23 bytes 264 to 297.
            string[] recvStringBuffer = new string[26];

            string responseMark;
            int iCount = _sText.Length;
            m_iLen = 0;
            recvStringBuffer[0] = CutString(_sText, 1);
            recvStringBuffer[1] = CutString(_sText, 4);
            recvStringBuffer[2] = CutString(_sText, 2);
            recvStringBuffer[3] = CutString(_sText, 2);
            recvStringBuffer[4] = CutString(_sText, 1);
            recvStringBuffer[5] = CutString(_sText, 1);

            recvStringBuffer[6] = CutString(_sText, 9);
            recvStringBuffer[7] = CutString(_sText, 9);
            recvStringBuffer[8] = CutString(_sText, 9);
            recvStringBuffer[9] = CutString(_sText, 9);
            recvStringBuffer[10] = CutString(_sText, 13);
            recvStringBuffer[11] = CutString(_sText, 12);
            recvStringBuffer[12] = CutString(_sText, 20);
            recvStringBuffer[13] = CutString(_sText, 2);
            recvStringBuffer[14] = CutString(_sText, 16);
            recvStringBuffer[15] = CutString(_sText, 2);

            recvStringBuffer[16] = CutString(_sText, 16);
            recvStringBuffer[17] = CutString(_sText, 16);
            recvStringBuffer[18] = CutString(_sText, 16);
            recvStringBuffer[19] = CutString(_sText, 40);
            recvStringBuffer[20] = CutString(_sText, 40);
            recvStringBuffer[21] = CutString(_sText, 20);
            recvStringBuffer[22] = CutString(_sText, 4);

            iCount = iCount - 2 - m_iLen;
            recvStringBuffer[23] = CutString(_sText, iCount);
            recvStringBuffer[24] = CutString(_sText, 1);
            recvStringBuffer[25] = CutString(_sText, 1);

            // Success requires the function code at offset 5 to differ from "NE" and fields 11 and
            // 12 to be non-empty. The fields are not trimmed first, so a field of spaces still
            // counts. The method returns true either way, leaving O or X in response as the
            // outcome.
            if (recvStringBuffer[2].ToString() != "NE" && recvStringBuffer[11] != "" && recvStringBuffer[12] != "")
            {
                responseMark = "O";
            }
            else
            {
                responseMark = "X";
            }

            //----------------------------------------------------------------------------------------
            // VAN결과영수증 저장 -> VanSlip
            m_dbRowVanOut["response"] = responseMark;                                            // 승인결과(O/X)
            m_dbRowVanOut["buycom"] = recvStringBuffer[15].ToString().Trim();      // 1 (발급사카드코드)                                                          
            m_dbRowVanOut["buyiino"] = "";                                                  // 2                                 
            // agreedate is written only when the trimmed field has at least ten characters, and
            // then only its first ten; otherwise the column keeps its previous value.
            if (recvStringBuffer[10].ToString().Trim().Length > 9)                          // 3 (auth_date)                                              
                m_dbRowVanOut["agreedate"] = recvStringBuffer[10].ToString().Trim().Substring(0, 10);
            m_dbRowVanOut["agreeweek"] = "";                                                // 4      
            m_dbRowVanOut["unino"] = "";                                        // Select SM(승인번호또는 매입코드)
            m_dbRowVanOut["agreeno"] = recvStringBuffer[11].ToString().Trim();     // 7 (auth_no)                                            
            m_dbRowVanOut["outcom"] = recvStringBuffer[14].ToString().Trim();      // 8 (3Byte)매입(매출사)사무국                                 
            m_dbRowVanOut["memno"] = recvStringBuffer[12].ToString().Trim();       // 9 (catid)                                              
            // Function codes C1 and D1 store fields 19 and 20, joined by a space, as memcom; other
            // codes store field 16.
            if (recvStringBuffer[2].ToString().Trim() == "C1" || recvStringBuffer[2].ToString().Trim() == "D1")
                m_dbRowVanOut["memcom"] = (recvStringBuffer[19].ToString().Trim() + " " + recvStringBuffer[20].ToString().Trim());// 10 (3Byte)매출(발급사)사무국
            else
                m_dbRowVanOut["memcom"] = recvStringBuffer[16].ToString().Trim();           // 발급사 카드명값 COMPANY 정보가 있는 데이터에서 가져옴(카드사) 
            m_dbRowVanOut["account"] = "";
            m_dbRowVanOut["tradeno"] = "";
            m_dbRowVanOut.AcceptChanges();

            //---------------------------(승인취소시)----------------------------------
            // VAN 결과 - obj_vanindata   
            m_dbRowVanIn["sno"] = recvStringBuffer[23].ToString().Replace("'", "");  // Select LP===발송건수             
            m_dbRowVanIn["cardno"] = recvStringBuffer[23].ToString().Replace("'", "");  // Select LP===발송건수             
            m_dbRowVanIn["agreeno"] = recvStringBuffer[11].ToString().Trim();       // Select SM===카드승인번호(대리점에서발행한.최대6byte) 
            if (recvStringBuffer[10].ToString().Trim().Length > 9)
                m_dbRowVanIn["agreedate"] = recvStringBuffer[10].ToString().Trim().Substring(0, 10);// Select TM===카드승인일자 
            m_dbRowVanIn.AcceptChanges();

            return true;
        }

        /// <summary>
        /// KS_IC VAN RECEIVE(byte)
        /// </summary>
        /// <param name="_sText"></param>
        /// <returns></returns>
        public static bool KS_IC_RECVTEXT(byte[] _sText)
        {
            // Slices 37 fixed-width fields totalling 458 bytes, so a shorter reply throws
            // IndexOutOfRangeException before any check. Success needs field 9 (offset 40) to be
            // "O" and field 16 to be non-blank after trimming. On failure a message box shows
            // fields 14 and 15, plus field 29 for IC/MS function codes or field 30 otherwise. The
            // rows are written and true is returned in both cases.
            string[] recvStringBuffer = new string[37];

            string responseMark;
            int iCount = _sText.Length;
            m_iLen = 0;

            recvStringBuffer[0] = CutString(_sText, 4);
            recvStringBuffer[1] = CutString(_sText, 1);
            recvStringBuffer[2] = CutString(_sText, 2);
            recvStringBuffer[3] = CutString(_sText, 2);
            recvStringBuffer[4] = CutString(_sText, 4);
            recvStringBuffer[5] = CutString(_sText, 1);
            recvStringBuffer[6] = CutString(_sText, 10);
            recvStringBuffer[7] = CutString(_sText, 4);
            recvStringBuffer[8] = CutString(_sText, 12);
            recvStringBuffer[9] = CutString(_sText, 1);

            recvStringBuffer[10] = CutString(_sText, 4);
            recvStringBuffer[11] = CutString(_sText, 4);
            recvStringBuffer[12] = CutString(_sText, 12);
            recvStringBuffer[13] = CutString(_sText, 1);
            recvStringBuffer[14] = CutString(_sText, 16);
            recvStringBuffer[15] = CutString(_sText, 16);
            recvStringBuffer[16] = CutString(_sText, 12);
            recvStringBuffer[17] = CutString(_sText, 20);
            recvStringBuffer[18] = CutString(_sText, 15);
            recvStringBuffer[19] = CutString(_sText, 2);

            recvStringBuffer[20] = CutString(_sText, 16);
            recvStringBuffer[21] = CutString(_sText, 2);
            recvStringBuffer[22] = CutString(_sText, 16);
            recvStringBuffer[23] = CutString(_sText, 2);
            recvStringBuffer[24] = CutString(_sText, 16);
            recvStringBuffer[25] = CutString(_sText, 9);
            recvStringBuffer[26] = CutString(_sText, 9);
            recvStringBuffer[27] = CutString(_sText, 9);
            recvStringBuffer[28] = CutString(_sText, 9);
            recvStringBuffer[29] = CutString(_sText, 20);

            recvStringBuffer[30] = CutString(_sText, 40);
            recvStringBuffer[31] = CutString(_sText, 5);
            recvStringBuffer[32] = CutString(_sText, 40);
            recvStringBuffer[33] = CutString(_sText, 30);
            recvStringBuffer[34] = CutString(_sText, 90);
            recvStringBuffer[35] = CutString(_sText, 1);
            recvStringBuffer[36] = CutString(_sText, 1);

            if (recvStringBuffer[9].ToString() == "O" && recvStringBuffer[16].ToString().Trim() != "")
            {
                responseMark = "O";
            }
            else
            {
                responseMark = "X";
                if (recvStringBuffer[2].ToString() == "IC" || recvStringBuffer[2].ToString() == "MS")
                {
                    MessageBox.Show("다음과 같은 이유로 승인 거절되었습니다.\n\n" + recvStringBuffer[14].ToString().Trim()
                        + "\n\n" + recvStringBuffer[15].ToString().Trim() + "\n\n" + recvStringBuffer[29].ToString().Trim(),
                        Properties.Resources.Str01055);

                }
                else
                {
                    MessageBox.Show("다음과 같은 이유로 승인 거절되었습니다.\n\n" + recvStringBuffer[14].ToString().Trim()
                        + "\n\n" + recvStringBuffer[15].ToString().Trim() + "\n\n" + recvStringBuffer[30].ToString().Trim(),
                        Properties.Resources.Str01055);
                }
            }

            //----------------------------------------------------------------------------------------
            // VAN결과영수증 저장 -> VanSlip
            m_dbRowVanOut["response"] = responseMark;                                            // 승인결과(O/X)
            m_dbRowVanOut["buycom"] = recvStringBuffer[21].ToString().Trim();       // 1 (발급사카드코드)                                       
            m_dbRowVanOut["buyiino"] = "";                                                  // 2                                  
            m_dbRowVanOut["agreedate"] = recvStringBuffer[12].ToString().Trim();            // 3 (auth_date)                               
            m_dbRowVanOut["agreeweek"] = "";                                                // 4                                 
            m_dbRowVanOut["unino"] = "";                                        // Select SM(승인번호또는 매입코드)
            m_dbRowVanOut["agreeno"] = recvStringBuffer[16].ToString().Trim();      // 7 (auth_no)                                             
            m_dbRowVanOut["outcom"] = recvStringBuffer[20].ToString().Trim();       // 8 (3Byte)매입(매출사)사무국                             
            m_dbRowVanOut["memno"] = recvStringBuffer[18].ToString().Trim();        // 9 (catid)                                               
            m_dbRowVanOut["memcom"] = recvStringBuffer[22].ToString().Trim();       // 10 (3Byte)매출(발급사)사무국                           
            m_dbRowVanOut["account"] = "";
            m_dbRowVanOut["tradeno"] = "";
            m_dbRowVanOut.AcceptChanges();

            //---------------------------(승인취소시)----------------------------------
            // VAN 결과 - obj_vanindata   
            m_dbRowVanIn["sno"] = recvStringBuffer[33].ToString().Replace("'", "");  // Select LP===발송건수             
            m_dbRowVanIn["cardno"] = recvStringBuffer[33].ToString().Replace("'", "");  // Select LP===발송건수             
            m_dbRowVanIn["agreeno"] = recvStringBuffer[16].ToString().Trim();       // Select SM===카드승인번호(대리점에서발행한.최대6byte) 
            m_dbRowVanIn["agreedate"] = recvStringBuffer[12].ToString().Trim();     // Select TM===카드승인일자                 
            m_dbRowVanIn.AcceptChanges();

            return true;
        }

        /// <summary>
        /// KICC_KCP VAN RECEIVE(byte)
        /// </summary>
        /// <param name="_sText"></param>
        /// <returns></returns>
        public static bool KICC_KCP_RECVTEXT(byte[] _sText)
        {
            // Reads a two-byte code and a four-byte result first. Only "0000" continues to 17 more
            // fields (179 bytes, 185 in all). Any other result reads the next 64 bytes as error
            // text, so even a failure reply must be at least 70 bytes.
            bool succeeded = false;
            string[] recvStringBuffer = new string[19];

            string responseMark;
            int iCount = _sText.Length;
            succeeded = false;
            m_iLen = 0;

            recvStringBuffer[0] = CutString(_sText, 2);
            recvStringBuffer[1] = CutString(_sText, 4);

            if (recvStringBuffer[1] == "0000")
            {
                recvStringBuffer[2] = CutString(_sText, 8);
                recvStringBuffer[3] = CutString(_sText, 1);
                recvStringBuffer[4] = CutString(_sText, 40);

                recvStringBuffer[5] = CutString(_sText, 2);
                recvStringBuffer[6] = CutString(_sText, 8);
                recvStringBuffer[7] = CutString(_sText, 8);
                recvStringBuffer[8] = CutString(_sText, 8);
                recvStringBuffer[9] = CutString(_sText, 12);

                recvStringBuffer[10] = CutString(_sText, 12);
                recvStringBuffer[11] = CutString(_sText, 3);
                recvStringBuffer[12] = CutString(_sText, 20);
                recvStringBuffer[13] = CutString(_sText, 12);
                recvStringBuffer[14] = CutString(_sText, 3);

                recvStringBuffer[15] = CutString(_sText, 20);
                recvStringBuffer[16] = CutString(_sText, 20);
                recvStringBuffer[17] = CutString(_sText, 1);
                recvStringBuffer[18] = CutString(_sText, 1);

                // The O/X mark needs fields 9, 10 and 13 to be non-empty, without trimming. Even
                // an X result returns true, because succeeded depends only on the "0000" result.
                if (recvStringBuffer[9].ToString() != "" && recvStringBuffer[10].ToString() != "" &&
                    recvStringBuffer[13].ToString() != "")
                {
                    responseMark = "O";
                }
                else
                {
                    responseMark = "X";
                }

                // VAN결과영수증 저장 -> VanSlip
                m_dbRowVanOut["response"] = responseMark;                                            // 승인결과(O/X)
                m_dbRowVanOut["buycom"] = recvStringBuffer[14].ToString().Trim();       // 1 (발급사카드코드)                                       
                m_dbRowVanOut["buyiino"] = "";                                                  // 2                                  
                m_dbRowVanOut["agreedate"] = recvStringBuffer[10].ToString().Trim();            // 3 (auth_date)                               
                m_dbRowVanOut["agreeweek"] = "";                                                // 4                                 
                m_dbRowVanOut["unino"] = "";                                        // Select SM(승인번호또는 매입코드)
                m_dbRowVanOut["agreeno"] = recvStringBuffer[9].ToString().Trim();      // 7 (auth_no)                                             
                m_dbRowVanOut["outcom"] = recvStringBuffer[12].ToString().Trim();       // 8 (3Byte)매입(매출사)사무국                             
                m_dbRowVanOut["memno"] = recvStringBuffer[13].ToString().Trim();        // 9 (catid)                                               
                m_dbRowVanOut["memcom"] = recvStringBuffer[15].ToString().Trim();       // 10 (3Byte)매출(발급사)사무국                           
                m_dbRowVanOut["account"] = "";
                m_dbRowVanOut["tradeno"] = "";
                m_dbRowVanOut.AcceptChanges();

                // VAN 결과 - obj_vanindata   
                m_dbRowVanIn["sno"] = recvStringBuffer[4].ToString().Replace("'", "");  // Select LP===발송건수             
                m_dbRowVanIn["cardno"] = recvStringBuffer[4].ToString().Replace("'", "");  // Select LP===발송건수             
                m_dbRowVanIn["agreeno"] = recvStringBuffer[9].ToString().Trim();       // Select SM===카드승인번호(대리점에서발행한.최대6byte) 
                m_dbRowVanIn["agreedate"] = recvStringBuffer[10].ToString().Trim();     // Select TM===카드승인일자                 
                m_dbRowVanIn.AcceptChanges();

                succeeded = true;
            }
            else
            {
                recvStringBuffer[2] = CutString(_sText, 64).Trim();
                MessageBox.Show("단말기에서 취소를 하였거나\n\n기타 사유로 승인이 취소되었습니다.\n\n" + recvStringBuffer[2].ToString(),
                    Properties.Resources.Str01055);  //카드결제실패
                succeeded = false;
            }

            return succeeded;
        }

        /// <summary>
        /// KICC_IC VAN RECEIVE(JSON)
        /// </summary>
        /// <param name="_jVObj_R"></param>
        /// <returns></returns>
        public static bool KICC_IC_RECVTEXT(JObject _jVObj_R)
        {
            bool succeeded = false;
            string[] recvStringBuffer = new string[16];

            succeeded = false;
            // The JObject indexer returns null for an absent key. A reply missing RQ01 or RS04, or
            // any key read on success, therefore throws NullReferenceException on ToString.
            recvStringBuffer[0] = _jVObj_R["RQ01"].ToString();
            recvStringBuffer[1] = _jVObj_R["RS04"].ToString();

            // Only RS04 "0000" counts as success. The O/X mark then depends on RS09 and RS07 being
            // non-empty, and true is returned even when the mark is X.
            if (recvStringBuffer[1] == "0000")
            {
                recvStringBuffer[2] = _jVObj_R["RQ02"].ToString();  //거래년월일
                recvStringBuffer[3] = _jVObj_R["RQ03"].ToString();  //전문번호
                recvStringBuffer[4] = _jVObj_R["RQ04"].ToString();
                recvStringBuffer[5] = _jVObj_R["RQ06"].ToString();
                recvStringBuffer[6] = _jVObj_R["RQ07"].ToString();

                recvStringBuffer[7] = _jVObj_R["RQ12"].ToString();
                recvStringBuffer[8] = _jVObj_R["RQ13"].ToString();
                recvStringBuffer[9] = _jVObj_R["RS09"].ToString();  //거래일련번호
                recvStringBuffer[10] = _jVObj_R["RS07"].ToString(); //거래시분초
                recvStringBuffer[11] = _jVObj_R["RS11"].ToString();

                recvStringBuffer[12] = _jVObj_R["RS12"].ToString();
                recvStringBuffer[13] = _jVObj_R["RS13"].ToString();
                recvStringBuffer[14] = _jVObj_R["RS05"].ToString();
                recvStringBuffer[15] = _jVObj_R["RS14"].ToString();

                string responseMark;

                if (recvStringBuffer[9].ToString() != "" && recvStringBuffer[10].ToString() != "")
                {
                    responseMark = "O";
                }
                else
                {
                    responseMark = "X";
                }

                // VAN결과영수증 저장 -> VanSlip   
                m_dbRowVanOut["response"] = responseMark;                                            // 승인결과(O/X)
                m_dbRowVanOut["buycom"] = recvStringBuffer[14].ToString().Trim();       // 1 (발급사카드코드)                                       
                m_dbRowVanOut["buyiino"] = "";                                                  // 2                                  
                m_dbRowVanOut["agreedate"] = recvStringBuffer[10].ToString().Trim();            // 3 (auth_date)                               
                m_dbRowVanOut["agreeweek"] = "";                                                // 4                                 
                m_dbRowVanOut["unino"] = "";                                        // Select SM(승인번호또는 매입코드)
                m_dbRowVanOut["agreeno"] = recvStringBuffer[9].ToString().Trim();      // 7 (auth_no)                                             
                m_dbRowVanOut["outcom"] = recvStringBuffer[12].ToString().Trim();       // 8 (3Byte)매입(매출사)사무국                             
                m_dbRowVanOut["memno"] = recvStringBuffer[13].ToString().Trim();        // 9 (catid)                                               
                m_dbRowVanOut["memcom"] = recvStringBuffer[15].ToString().Trim();       // 10 (3Byte)매출(발급사)사무국                           
                m_dbRowVanOut["account"] = "";
                m_dbRowVanOut["tradeno"] = "";
                m_dbRowVanOut.AcceptChanges();

                // VAN 결과 - obj_vanindata   
                m_dbRowVanIn["sno"] = recvStringBuffer[4].ToString().Replace("'", "");  // Select LP===발송건수             
                m_dbRowVanIn["cardno"] = recvStringBuffer[4].ToString().Replace("'", "");  // Select LP===발송건수             
                m_dbRowVanIn["agreeno"] = recvStringBuffer[9].ToString().Trim();       // Select SM===카드승인번호(대리점에서발행한.최대6byte) 
                m_dbRowVanIn["agreedate"] = recvStringBuffer[10].ToString().Trim();     // Select TM===카드승인일자                 
                m_dbRowVanIn.AcceptChanges();
                succeeded = true;
            }
            else
            {
                MessageBox.Show("단말기에서 취소를 하였거나\n\n기타 사유로 승인이 취소되었습니다.", Properties.Resources.Str01055);  //카드결제실패
                succeeded = false;
            }

            return succeeded;
        }

        /// <summary>
        /// NICE_KCP VAN RECEIVE(byte)
        /// </summary>
        /// <param name="_sText"></param>
        /// <returns></returns>
        public static bool NICE_KCP_RECVTEXT(byte[] _sText)
        {
            string m_Recv_STX = Convert.ToChar(0x02).ToString();
            string m_Recv_ETX = Convert.ToChar(0x03).ToString();
            char m_Recv_US = (char)0x1C;
            string[] recvStringBuffer = new string[2048];
            bool succeeded = false;

            // Decodes with Encoding.Default, removes every STX and ETX wherever it appears, and
            // splits on 0x1C. Fields are then read by position, so a reply with too few fields
            // throws IndexOutOfRangeException.
            string sRecvOrg = System.Text.Encoding.Default.GetString(_sText);
            m_sBalance = string.Empty;
            string sRecv = sRecvOrg.Replace(m_Recv_STX, "").Replace(m_Recv_ETX, "");
            string sLog = string.Empty;
            recvStringBuffer = sRecv.Split(m_Recv_US);

            // D1 and D2 are read with the card layout, and anything else with the other layout.
            // Both branches judge success the same way, by field 1 being "A" with fields 4 and 7
            // non-empty, but they map different positions to memcom and cardno.
            if (recvStringBuffer[0] == "D1" || recvStringBuffer[0] == "D2")
            {
                m_dbRowVanOut["agreeno"] = recvStringBuffer[7].ToString().Trim();
                m_dbRowVanOut["memno"] = recvStringBuffer[12].ToString().Trim();
                m_dbRowVanOut["account"] = "";
                m_dbRowVanOut["tradeno"] = "";
                if (recvStringBuffer[1] == "A" && recvStringBuffer[4] != "" && recvStringBuffer[7] != "")
                {
                    m_dbRowVanOut["response"] = "O";
                    succeeded = true;
                }
                else
                {
                    m_dbRowVanOut["response"] = "X";
                    succeeded = false;
                }
                m_dbRowVanOut["buycom"] = recvStringBuffer[9].ToString().Trim();        // Select DD(0000) 발송건수
                m_dbRowVanOut["buyiino"] = "";                                                  // 1(발급사카드코드)=매입금번호 
                m_dbRowVanOut["agreedate"] = recvStringBuffer[4].ToString().Trim();             // 2 매입금번호/사무국번호/정정번호                       
                m_dbRowVanOut["agreeweek"] = "";                                                // 3 대리점명                              
                m_dbRowVanOut["unino"] = "";                                                    // 4 대리점번호
                m_dbRowVanOut["outcom"] = recvStringBuffer[10].ToString().Trim();       // select "DM"-매출구분명                 
                m_dbRowVanOut["memcom"] = recvStringBuffer[11].ToString().Trim();       // select "BA"-발급사카드명                 
                m_dbRowVanIn["agreeno"] = recvStringBuffer[7].ToString().Trim();
                // ParseExact runs in this branch whatever the outcome, so field 4 must hold
                // yyMMddHHmmss or a FormatException escapes. A valid value is stored as
                // yyyy-MM-dd.
                m_dbRowVanIn["agreedate"] = DateTime.ParseExact(recvStringBuffer[4].ToString().Trim(),
                    "yyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd");
                m_dbRowVanIn["cardno"] = recvStringBuffer[13].ToString().Replace("'", "");
                m_dbRowVanIn["sno"] = recvStringBuffer[13].ToString().Replace("'", "");
                if (recvStringBuffer.Length > 18)
                    m_sBalance = recvStringBuffer[18].ToString().Trim();
            }
            else
            {
                m_dbRowVanOut["agreeno"] = recvStringBuffer[7].ToString().Trim();
                m_dbRowVanOut["memno"] = "";
                m_dbRowVanOut["account"] = "";
                if (recvStringBuffer[1] == "A" && recvStringBuffer[4] != "" && recvStringBuffer[7] != "")
                {
                    m_dbRowVanOut["response"] = "O";
                    succeeded = true;
                }
                else
                {
                    m_dbRowVanOut["response"] = "X";
                    succeeded = false;
                }
                m_dbRowVanOut["buycom"] = recvStringBuffer[9].ToString().Trim();        // Select DD(0000) 발송건수
                m_dbRowVanOut["buyiino"] = "";                                                  // 1(발급사카드코드)=매입금번호 
                m_dbRowVanOut["agreedate"] = recvStringBuffer[4].ToString().Trim();             // 2 매입금번호/사무국번호/정정번호                       
                m_dbRowVanOut["agreeweek"] = "";                                                // 3 대리점명                              
                m_dbRowVanOut["unino"] = "";                                                    // 4 대리점번호
                m_dbRowVanOut["outcom"] = "";                                                   // select "DM"-매출구분명                 
                m_dbRowVanOut["memcom"] = recvStringBuffer[13].ToString().Trim();       // select "BA"-발급사카드명                 
                m_dbRowVanIn["cardno"] = recvStringBuffer[10].ToString().Replace("'", "");
                m_dbRowVanIn["sno"] = recvStringBuffer[10].ToString().Replace("'", "");
                m_dbRowVanIn["agreeno"] = recvStringBuffer[7].ToString().Replace("'", "");
            }
            // Both rows are committed before the failure message, so a failed reply still leaves
            // its values in the rows.
            m_dbRowVanOut.AcceptChanges();
            m_dbRowVanIn.AcceptChanges();

            if (!succeeded)
            {
                // The failure text shows fields 2 and 3.
                MessageBox.Show("단말기에서 취소를 하였거나\n\n기타 사유로 승인이 취소되었습니다.\n\n" + recvStringBuffer[2].Trim() + "\n\n" + recvStringBuffer[3].Trim(), Properties.Resources.Str01055);
            }

            return succeeded;
        }

        /// <summary>
        /// NICE_IC VAN RECEIVE(byte)
        /// </summary>
        /// <param name="_sText"></param>
        /// <returns></returns>
        public static bool NICE_IC_RECVTEXT(byte[] _sText)
        {
            char m_Recv_US = (char)0x1C;
            string[] recvStringBuffer = new string[2048];
            bool succeeded = false;

            // Splits the Encoding.Default text on 0x1C without stripping any framing characters.
            string sRecv = System.Text.Encoding.Default.GetString(_sText);
            string sLog = string.Empty;
            recvStringBuffer = sRecv.Split(m_Recv_US);

            // Messages 0210 and 0430 succeed when field 2 is "0000"; any other message type also
            // needs field 1 to be "10". The 0210/0430 branch reads up to field 20 and the other up
            // to field 17, so a shorter reply throws.
            if (recvStringBuffer[0] == "0210" || recvStringBuffer[0] == "0430")
            {
                m_dbRowVanOut["agreeno"] = recvStringBuffer[7].ToString().Trim();
                m_dbRowVanOut["memno"] = recvStringBuffer[13].ToString().Trim();
                m_dbRowVanOut["account"] = "";
                m_dbRowVanOut["tradeno"] = recvStringBuffer[20].ToString().Trim();
                if (recvStringBuffer[2] == "0000")
                {
                    m_dbRowVanOut["response"] = "O";
                    succeeded = true;
                }
                else
                {
                    m_dbRowVanOut["response"] = "X";
                    succeeded = false;
                }
                m_dbRowVanOut["buycom"] = recvStringBuffer[11].ToString().Trim();        // Select DD(0000) 발송건수
                m_dbRowVanOut["buyiino"] = "";                                                  // 1(발급사카드코드)=매입금번호 
                m_dbRowVanOut["agreedate"] = recvStringBuffer[8].ToString().Trim();             // 2 매입금번호/사무국번호/정정번호                       
                m_dbRowVanOut["agreeweek"] = "";                                                // 3 대리점명                              
                m_dbRowVanOut["unino"] = "";                                                    // 4 대리점번호
                m_dbRowVanOut["outcom"] = recvStringBuffer[10].ToString().Trim();       // select "DM"-매출구분명                 
                m_dbRowVanOut["memcom"] = recvStringBuffer[12].ToString().Trim();       // select "BA"-발급사카드명             
                m_dbRowVanIn["agreeno"] = recvStringBuffer[7].ToString().Trim();
                // agreedate in the request row is overwritten only when field 8 is non-blank; the
                // other branch never touches it.
                if (recvStringBuffer[8].ToString().Trim() != string.Empty)
                    m_dbRowVanIn["agreedate"] = recvStringBuffer[8].ToString().Trim();
                m_dbRowVanIn["cardno"] = recvStringBuffer[17].ToString().Replace("'", "");
                m_dbRowVanIn["sno"] = recvStringBuffer[17].ToString().Replace("'", "");
            }
            else
            {
                m_dbRowVanOut["agreeno"] = recvStringBuffer[7].ToString().Trim();
                m_dbRowVanOut["memno"] = recvStringBuffer[13].ToString().Trim();

                m_dbRowVanOut["account"] = "";
                if (recvStringBuffer[1] == "10" && recvStringBuffer[2] == "0000")
                {
                    m_dbRowVanOut["response"] = "O";
                    succeeded = true;
                }
                else
                {
                    m_dbRowVanOut["response"] = "X";
                    succeeded = false;
                }
                m_dbRowVanOut["buycom"] = recvStringBuffer[11].ToString().Trim();        // Select DD(0000) 발송건수
                m_dbRowVanOut["buyiino"] = "";                                                  // 1(발급사카드코드)=매입금번호
                m_dbRowVanOut["agreedate"] = recvStringBuffer[8].ToString().Trim();             // 2 매입금번호/사무국번호/정정번호
                m_dbRowVanOut["agreeweek"] = "";                                                // 3 대리점명                              
                m_dbRowVanOut["unino"] = "";                                                    // 4 대리점번호
                m_dbRowVanOut["outcom"] = recvStringBuffer[10].ToString().Trim();       // select "DM"-매출구분명                 
                m_dbRowVanOut["memcom"] = recvStringBuffer[12].ToString().Trim();       // select "BA"-발급사카드명                 
                m_dbRowVanIn["cardno"] = recvStringBuffer[17].ToString().Replace("'", "");
                m_dbRowVanIn["sno"] = recvStringBuffer[17].ToString().Replace("'", "");
            }
            m_dbRowVanOut.AcceptChanges();
            m_dbRowVanIn.AcceptChanges();

            if (!succeeded)
            {
                MessageBox.Show("단말기에서 취소를 하였거나\n\n기타 사유로 승인이 취소되었습니다.\n\n"
                    + recvStringBuffer[16].Trim() + "\n\n" + recvStringBuffer[17].Trim(), Properties.Resources.Str01055);
            }

            return succeeded;
        }

        /// <summary>
        /// TPAY_KCP VAN RECEIVE(byte)
        /// </summary>
        /// <param name="_sText"></param>
        /// <returns></returns>
        public static bool TPAY_KCP_RECVTEXT(byte[] _sText)
        {
            bool succeeded = false;

            // Drops the first five bytes, so every offset below counts from the byte after them.
            _sText = SplitArray<byte>(_sText, 5, _sText.Length - 5);

            // The four-byte message code picks the layout. 1010/1012 and 1050/1052 are card
            // replies with the card number at offset 370. 5010 and 5050 are cash replies with the
            // card number at 246 and blank company fields. Card layouts need 390 bytes after the
            // drop, and cash layouts need 266.
            if (SwapWord(SplitArray<byte>(_sText, 0, 4)) == "1010" || SwapWord(SplitArray<byte>(_sText, 0, 4)) == "1012")
            {
                m_dbRowVanOut["dealidx"] = Convert.ToDouble(SwapWord(SplitArray<byte>(_sText, 7, 9)));
                m_dbRowVanOut["response"] = SwapWord(SplitArray<byte>(_sText, 26, 4));
                if (SwapWord(SplitArray<byte>(_sText, 26, 4)) == "0000")
                {
                    succeeded = true;
                }
                else
                {
                    succeeded = false;
                }
                m_dbRowVanOut["agreeno"] = SwapWord(SplitArray<byte>(_sText, 94, 12));
                // The result row keeps the first ten characters of the date-time at offset 106.
                // The request row parses all twelve as yyMMddHHmmss and stores yyyy-MM-dd; a
                // non-matching value throws FormatException.
                m_dbRowVanOut["agreedate"] = SwapWord(SplitArray<byte>(_sText, 106, 10));
                m_dbRowVanOut["unino"] = SwapWord(SplitArray<byte>(_sText, 118, 12));
                m_dbRowVanOut["outcom"] = SwapWord(SplitArray<byte>(_sText, 143, 20));
                m_dbRowVanOut["buycom"] = SwapWord(SplitArray<byte>(_sText, 163, 4));
                m_dbRowVanOut["memcom"] = SwapWord(SplitArray<byte>(_sText, 167, 20));
                m_dbRowVanOut["memno"] = SwapWord(SplitArray<byte>(_sText, 187, 15));
                m_dbRowVanOut["agreeweek"] = "";
                m_dbRowVanOut["buyiino"] = "";
                m_dbRowVanIn["agreedate"] = DateTime.ParseExact(SwapWord(SplitArray<byte>(_sText, 106, 12)).Trim(),
                    "yyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd");
                m_dbRowVanIn["cardno"] = SwapWord(SplitArray<byte>(_sText, 370, 20));
                m_dbRowVanIn["sno"] = SwapWord(SplitArray<byte>(_sText, 370, 20));
                m_dbRowVanIn["agreeno"] = SwapWord(SplitArray<byte>(_sText, 94, 12));
            }
            else if (SwapWord(SplitArray<byte>(_sText, 0, 4)) == "1050" || SwapWord(SplitArray<byte>(_sText, 0, 4)) == "1052")
            {
                m_dbRowVanOut["dealidx"] = Convert.ToDouble(SwapWord(SplitArray<byte>(_sText, 7, 9)));
                m_dbRowVanOut["response"] = SwapWord(SplitArray<byte>(_sText, 26, 4));
                if (SwapWord(SplitArray<byte>(_sText, 26, 4)) == "0000")
                {
                    succeeded = true;
                }
                else
                {
                    succeeded = false;
                }
                m_dbRowVanOut["agreeno"] = SwapWord(SplitArray<byte>(_sText, 94, 12));
                m_dbRowVanOut["agreedate"] = SwapWord(SplitArray<byte>(_sText, 106, 10));
                m_dbRowVanOut["unino"] = SwapWord(SplitArray<byte>(_sText, 118, 12));
                m_dbRowVanOut["outcom"] = SwapWord(SplitArray<byte>(_sText, 143, 20));
                m_dbRowVanOut["buycom"] = SwapWord(SplitArray<byte>(_sText, 163, 4));
                m_dbRowVanOut["memcom"] = SwapWord(SplitArray<byte>(_sText, 167, 20));
                m_dbRowVanOut["memno"] = SwapWord(SplitArray<byte>(_sText, 187, 15));
                m_dbRowVanOut["agreeweek"] = "";
                m_dbRowVanOut["buyiino"] = "";
                m_dbRowVanIn["agreedate"] = DateTime.ParseExact(SwapWord(SplitArray<byte>(_sText, 106, 12)).Trim(),
                    "yyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd");
                m_dbRowVanIn["cardno"] = SwapWord(SplitArray<byte>(_sText, 370, 20));
                m_dbRowVanIn["sno"] = SwapWord(SplitArray<byte>(_sText, 370, 20));
                m_dbRowVanIn["agreeno"] = SwapWord(SplitArray<byte>(_sText, 94, 12));
            }
            else if (SwapWord(SplitArray<byte>(_sText, 0, 4)) == "5010")
            {
                m_dbRowVanOut["dealidx"] = Convert.ToDouble(SwapWord(SplitArray<byte>(_sText, 7, 9)));
                m_dbRowVanOut["response"] = SwapWord(SplitArray<byte>(_sText, 26, 4));
                if (SwapWord(SplitArray<byte>(_sText, 26, 4)) == "0000")
                {
                    succeeded = true;
                }
                else
                {
                    succeeded = false;
                }
                m_dbRowVanOut["agreeno"] = SwapWord(SplitArray<byte>(_sText, 94, 12));
                m_dbRowVanOut["agreedate"] = SwapWord(SplitArray<byte>(_sText, 106, 10));
                m_dbRowVanOut["unino"] = SwapWord(SplitArray<byte>(_sText, 118, 12));
                m_dbRowVanOut["outcom"] = "";
                m_dbRowVanOut["buycom"] = "";
                m_dbRowVanOut["memcom"] = "";
                m_dbRowVanOut["memno"] = "";
                m_dbRowVanOut["agreeweek"] = "";
                m_dbRowVanOut["buyiino"] = "";
                m_dbRowVanIn["agreedate"] = DateTime.ParseExact(SwapWord(SplitArray<byte>(_sText, 106, 12)).Trim(),
                    "yyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd");
                m_dbRowVanIn["cardno"] = SwapWord(SplitArray<byte>(_sText, 246, 20));
                m_dbRowVanIn["sno"] = SwapWord(SplitArray<byte>(_sText, 246, 20));
                m_dbRowVanIn["agreeno"] = SwapWord(SplitArray<byte>(_sText, 94, 12));
            }
            else if (SwapWord(SplitArray<byte>(_sText, 0, 4)) == "5050")
            {
                m_dbRowVanOut["dealidx"] = Convert.ToDouble(SwapWord(SplitArray<byte>(_sText, 7, 9)));
                m_dbRowVanOut["response"] = SwapWord(SplitArray<byte>(_sText, 26, 4));
                if (SwapWord(SplitArray<byte>(_sText, 26, 4)) == "0000")
                {
                    succeeded = true;
                }
                else
                {
                    succeeded = false;
                }
                m_dbRowVanOut["agreeno"] = SwapWord(SplitArray<byte>(_sText, 94, 12));
                m_dbRowVanOut["agreedate"] = SwapWord(SplitArray<byte>(_sText, 106, 10));
                m_dbRowVanOut["unino"] = SwapWord(SplitArray<byte>(_sText, 118, 12));
                m_dbRowVanOut["outcom"] = "";
                m_dbRowVanOut["buycom"] = "";
                m_dbRowVanOut["memcom"] = "";
                m_dbRowVanOut["memno"] = "";
                m_dbRowVanOut["agreeweek"] = "";
                m_dbRowVanOut["buyiino"] = "";
                m_dbRowVanIn["agreedate"] = DateTime.ParseExact(SwapWord(SplitArray<byte>(_sText, 106, 12)).Trim(),
                    "yyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd");
                m_dbRowVanIn["cardno"] = SwapWord(SplitArray<byte>(_sText, 246, 20));
                m_dbRowVanIn["sno"] = SwapWord(SplitArray<byte>(_sText, 246, 20));
                m_dbRowVanIn["agreeno"] = SwapWord(SplitArray<byte>(_sText, 94, 12));
            }
            // An unknown message code leaves succeeded false and writes no fields. The error text
            // then shows whatever response value the row held before.
            m_dbRowVanOut.AcceptChanges();
            m_dbRowVanIn.AcceptChanges();

            if (!succeeded)
            {
                // The failure text reads bytes 30 to 93, so even a failing reply must be at least
                // 94 bytes after the drop.
                MessageBox.Show("단말기에서 취소를 하였거나\n\n기타 사유로 승인이 취소되었습니다.\n\n응답코드 : "
                    + m_dbRowVanOut["response"] + "\n\n응답메시지 : " + SwapWord(SplitArray<byte>(_sText, 30, 64)), Properties.Resources.Str01055);
            }
            return succeeded;
        }

        /// <summary>
        /// KOCES_KCP VAN RECEIVE(byte)
        /// </summary>
        /// <param name="_sText"></param>
        /// <returns></returns>
        public static bool KOCES_KCP_RECVTEXT(byte[] _sText)
        {
            string _sTextStr = System.Text.Encoding.GetEncoding(949).GetString(_sText);
            bool succeeded = false;
            string[] recvStringBuffer = new string[51];

            int iCount = _sText.Length;
            succeeded = false;
            m_iLen = 0;
            // Reads a four-byte code first. G120, G130, G140 and G160 continue to 50 more fields,
            // 491 bytes in all. Any other code reads the next 64 bytes as error text.
            recvStringBuffer[0] = CutString_Koces(_sText, 4);
            if (recvStringBuffer[0] == "G120" ||
                recvStringBuffer[0] == "G130" ||
                recvStringBuffer[0] == "G140" ||
                recvStringBuffer[0] == "G160")
            {
                recvStringBuffer[1] = CutString_Koces(_sText, 4);
                recvStringBuffer[2] = CutString_Koces(_sText, 10);
                recvStringBuffer[3] = CutString_Koces(_sText, 5);
                recvStringBuffer[4] = CutString_Koces(_sText, 2);
                recvStringBuffer[5] = CutString_Koces(_sText, 10);
                recvStringBuffer[6] = CutString_Koces(_sText, 9);
                recvStringBuffer[7] = CutString_Koces(_sText, 9);
                recvStringBuffer[8] = CutString_Koces(_sText, 9);
                recvStringBuffer[9] = CutString_Koces(_sText, 8);
                recvStringBuffer[10] = CutString_Koces(_sText, 12);
                recvStringBuffer[11] = CutString_Koces(_sText, 14);
                recvStringBuffer[12] = CutString_Koces(_sText, 4);
                recvStringBuffer[13] = CutString_Koces(_sText, 80);
                recvStringBuffer[14] = CutString_Koces(_sText, 40);

                recvStringBuffer[15] = CutString_Koces(_sText, 12);
                recvStringBuffer[16] = CutString_Koces(_sText, 20);
                recvStringBuffer[17] = CutString_Koces(_sText, 8);
                recvStringBuffer[18] = CutString_Koces(_sText, 1);
                recvStringBuffer[19] = CutString_Koces(_sText, 4);
                recvStringBuffer[20] = CutString_Koces(_sText, 12);
                recvStringBuffer[21] = CutString_Koces(_sText, 4);
                recvStringBuffer[22] = CutString_Koces(_sText, 12);
                recvStringBuffer[23] = CutString_Koces(_sText, 16);
                recvStringBuffer[24] = CutString_Koces(_sText, 1);

                recvStringBuffer[25] = CutString_Koces(_sText, 1);
                recvStringBuffer[26] = CutString_Koces(_sText, 1);
                recvStringBuffer[27] = CutString_Koces(_sText, 4);
                recvStringBuffer[28] = CutString_Koces(_sText, 10);
                recvStringBuffer[29] = CutString_Koces(_sText, 1);
                recvStringBuffer[30] = CutString_Koces(_sText, 1);
                recvStringBuffer[31] = CutString_Koces(_sText, 1);
                recvStringBuffer[32] = CutString_Koces(_sText, 3);
                recvStringBuffer[33] = CutString_Koces(_sText, 12);
                recvStringBuffer[34] = CutString_Koces(_sText, 1);

                recvStringBuffer[35] = CutString_Koces(_sText, 9);
                recvStringBuffer[36] = CutString_Koces(_sText, 1);
                recvStringBuffer[37] = CutString_Koces(_sText, 9);
                recvStringBuffer[38] = CutString_Koces(_sText, 1);
                recvStringBuffer[39] = CutString_Koces(_sText, 1);
                recvStringBuffer[40] = CutString_Koces(_sText, 8);
                recvStringBuffer[41] = CutString_Koces(_sText, 1);
                recvStringBuffer[42] = CutString_Koces(_sText, 8);
                recvStringBuffer[43] = CutString_Koces(_sText, 1);
                recvStringBuffer[44] = CutString_Koces(_sText, 3);

                recvStringBuffer[45] = CutString_Koces(_sText, 12);
                recvStringBuffer[46] = CutString_Koces(_sText, 1);
                recvStringBuffer[47] = CutString_Koces(_sText, 20);
                recvStringBuffer[48] = CutString_Koces(_sText, 1);
                recvStringBuffer[49] = CutString_Koces(_sText, 50);
                recvStringBuffer[50] = CutString_Koces(_sText, 20);

                // Result codes 0000 and 0001 both pass. Any other code shows field 13 with the
                // code in parentheses and returns false before any row is written. On success the
                // code itself, not an O/X mark, is stored as response.
                if (recvStringBuffer[12] == "0000" || recvStringBuffer[12] == "0001")
                {

                }
                else
                {
                    MessageBox.Show("단말기에서 취소를 하였거나\n\n기타 사유로 승인이 취소되었습니다.\n\n" + recvStringBuffer[13].ToString() + "(" + recvStringBuffer[12].ToString() + ")", Properties.Resources.Str01055);
                    return false;
                }

                // VAN결과영수증 저장 -> VanSlip  
                m_dbRowVanOut["response"] = recvStringBuffer[12].ToString();     // Select DD(0000) 발송건수
                m_dbRowVanOut["buycom"] = recvStringBuffer[21].ToString().Trim();       // 1(발급사카드코드)  
                m_dbRowVanOut["buyiino"] = "";                                                  // 2                                  
                m_dbRowVanOut["agreedate"] = recvStringBuffer[11].ToString().Trim();            // 3(auth_date)                               
                m_dbRowVanOut["agreeweek"] = "";                                                // 4     
                m_dbRowVanOut["unino"] = recvStringBuffer[16].ToString().Trim();        // Select SM(승인번호또는 매입코드)
                m_dbRowVanOut["agreeno"] = recvStringBuffer[15].ToString().Trim();      // 7(auth_no)                                             
                m_dbRowVanOut["outcom"] = recvStringBuffer[20].ToString().Trim();       // 8(3Byte)매입(매출사)사무국                             
                m_dbRowVanOut["memno"] = recvStringBuffer[23].ToString().Trim();        // 9(catid)                                               
                m_dbRowVanOut["memcom"] = recvStringBuffer[22].ToString().Trim();       // 10(3Byte)매출(발급사)사무국                           
                m_dbRowVanOut["account"] = "";
                m_dbRowVanOut["tradeno"] = "";
                m_dbRowVanOut.AcceptChanges();

                // VAN 결과 - obj_vanindata   
                m_dbRowVanIn["sno"] = recvStringBuffer[14].ToString().Replace("'", "");  // Select LP===발송건수   
                // cardno keeps the first 19 characters of the decoded 40-byte field 14, while sno
                // keeps the whole field with apostrophes removed.
                m_dbRowVanIn["cardno"] = recvStringBuffer[14].ToString().Substring(0, 19);  // Select LP===발송건수 
                m_dbRowVanIn["agreeno"] = recvStringBuffer[15].ToString().Trim();       // Select SM===카드승인번호(대리점에서발행한.최대6byte) 
                m_dbRowVanIn["agreedate"] = recvStringBuffer[11].ToString().Trim();     // Select TM===카드승인일자                 
                m_dbRowVanIn.AcceptChanges();

                succeeded = true;
            }
            else
            {
                recvStringBuffer[2] = CutString_Koces(_sText, 64).Trim();
                MessageBox.Show("단말기에서 취소를 하였거나\n\n기타 사유로 승인이 취소되었습니다.\n\n" + recvStringBuffer[2].ToString(), Properties.Resources.Str01055);  //카드결제실패
                succeeded = false;
            }

            return succeeded;
        }

        /// <summary>
        /// KOCES_IC VAN RECEIVE(byte)
        /// </summary>
        /// <param name="_sText"></param>
        /// <returns></returns>
        public static bool KOCES_IC_RECVTEXT(byte[] _sText)
        {
            string _sTextStr = System.Text.Encoding.GetEncoding(949).GetString(_sText);
            string[] recvStringBuffer = new string[42];
            int iCount = _sText.Length;
            m_iLen = 0;
            // Slices 42 fields totalling 431 bytes, so a shorter reply throws before the result
            // check. Only field 8 "0000" passes. On failure, field 12 and the code are shown and
            // false is returned with the rows untouched.
            recvStringBuffer[0] = CutString_Koces(_sText, 2);
            recvStringBuffer[1] = CutString_Koces(_sText, 2);
            recvStringBuffer[2] = CutString_Koces(_sText, 2);
            recvStringBuffer[3] = CutString_Koces(_sText, 1);
            recvStringBuffer[4] = CutString_Koces(_sText, 10);
            recvStringBuffer[5] = CutString_Koces(_sText, 14);
            recvStringBuffer[6] = CutString_Koces(_sText, 10);
            recvStringBuffer[7] = CutString_Koces(_sText, 20);
            recvStringBuffer[8] = CutString_Koces(_sText, 4);
            recvStringBuffer[9] = CutString_Koces(_sText, 12);

            recvStringBuffer[10] = CutString_Koces(_sText, 12);
            recvStringBuffer[11] = CutString_Koces(_sText, 14);
            recvStringBuffer[12] = CutString_Koces(_sText, 32);
            recvStringBuffer[13] = CutString_Koces(_sText, 40);
            recvStringBuffer[14] = CutString_Koces(_sText, 12);
            recvStringBuffer[15] = CutString_Koces(_sText, 4);
            recvStringBuffer[16] = CutString_Koces(_sText, 12);
            recvStringBuffer[17] = CutString_Koces(_sText, 4);
            recvStringBuffer[18] = CutString_Koces(_sText, 8);
            recvStringBuffer[19] = CutString_Koces(_sText, 16);

            recvStringBuffer[20] = CutString_Koces(_sText, 2);
            recvStringBuffer[21] = CutString_Koces(_sText, 8);
            recvStringBuffer[22] = CutString_Koces(_sText, 9);
            recvStringBuffer[23] = CutString_Koces(_sText, 9);
            recvStringBuffer[24] = CutString_Koces(_sText, 9);
            recvStringBuffer[25] = CutString_Koces(_sText, 9);
            recvStringBuffer[26] = CutString_Koces(_sText, 20);
            recvStringBuffer[27] = CutString_Koces(_sText, 15);
            recvStringBuffer[28] = CutString_Koces(_sText, 4);
            recvStringBuffer[29] = CutString_Koces(_sText, 48);

            recvStringBuffer[30] = CutString_Koces(_sText, 1);
            recvStringBuffer[31] = CutString_Koces(_sText, 1);
            recvStringBuffer[32] = CutString_Koces(_sText, 1);
            recvStringBuffer[33] = CutString_Koces(_sText, 12);
            recvStringBuffer[34] = CutString_Koces(_sText, 2);
            recvStringBuffer[35] = CutString_Koces(_sText, 3);
            recvStringBuffer[36] = CutString_Koces(_sText, 13);
            recvStringBuffer[37] = CutString_Koces(_sText, 8);
            recvStringBuffer[38] = CutString_Koces(_sText, 20);
            recvStringBuffer[39] = CutString_Koces(_sText, 1);

            recvStringBuffer[40] = CutString_Koces(_sText, 2);
            recvStringBuffer[41] = CutString_Koces(_sText, 3);

            if (recvStringBuffer[8] == "0000")
            {

            }
            else
            {
                MessageBox.Show("단말기에서 취소를 하였거나\n\n기타 사유로 승인이 취소되었습니다.\n\n" + recvStringBuffer[12].ToString() + "(" + recvStringBuffer[8].ToString() + ")", Properties.Resources.Str01055);
                return false;
            }

            // VAN결과영수증 저장 -> VanSlip  
            m_dbRowVanOut["response"] = recvStringBuffer[8].ToString().Trim();     // Select DD(0000) 발송건수
            m_dbRowVanOut["buycom"] = recvStringBuffer[17].ToString().Trim();       // 1(발급사카드코드) 
            m_dbRowVanOut["buyiino"] = "";                                                  // 2                                  
            m_dbRowVanOut["agreedate"] = recvStringBuffer[11].ToString().Trim();            // 3(auth_date)                               
            m_dbRowVanOut["agreeweek"] = "";                                                // 4    
            m_dbRowVanOut["unino"] = recvStringBuffer[9].ToString().Trim();     // Select SM(승인번호또는 매입코드)
            m_dbRowVanOut["agreeno"] = recvStringBuffer[10].ToString().Trim();      // 7(auth_no)                                             
            m_dbRowVanOut["outcom"] = recvStringBuffer[16].ToString().Trim();       // 8(3Byte)매입(매출사)사무국                             
            m_dbRowVanOut["memno"] = recvStringBuffer[19].ToString().Trim();        // 9(catid)                                               
            m_dbRowVanOut["memcom"] = recvStringBuffer[18].ToString().Trim();       // 10(3Byte)매출(발급사)사무국                           
            m_dbRowVanOut["account"] = "";
            // tradeno takes field 6 here, while sno is cleared and cardno takes field 13.
            m_dbRowVanOut["tradeno"] = recvStringBuffer[6].ToString().Trim();
            m_dbRowVanOut.AcceptChanges();

            // VAN 결과 - obj_vanindata   
            m_dbRowVanIn["sno"] = "";  // Select LP===발송건수             
            m_dbRowVanIn["cardno"] = recvStringBuffer[13].ToString().Replace("'", "");  // Select LP===발송건수             
            m_dbRowVanIn["agreeno"] = recvStringBuffer[10].ToString().Trim();       // Select SM===카드승인번호(대리점에서발행한.최대6byte) 
            m_dbRowVanIn["agreedate"] = recvStringBuffer[11].ToString().Trim();     // Select TM===카드승인일자                 
            m_dbRowVanIn.AcceptChanges();

            return true;
        }

        /// <summary>
        /// KIS_RECV VAN RECEIVE(byte)
        /// </summary>
        /// <param name="_sText"></param>
        /// <returns></returns>
        public static bool KIS_RECVTEXT(byte[] _sText)
        {
            string sReturn = System.Text.Encoding.GetEncoding(949).GetString(_sText);
            List<string> replyFields = new List<string>();
            // This method reads list positions 1, 3, 8, 9, 12, 13, 15, 30 and 31, so the list must
            // have at least 32 entries.
            replyFields = J3Main.BaseClasses.KIS.KISDevice.KISResult.DumpResponse_List(_sText);

            int iCount = _sText.Length;
            m_iLen = 0;

            // Position 30 must be "0000". Otherwise position 31 is shown and false is returned
            // before any row is written.
            if (replyFields[30] != "0000")
            {
                MessageBox.Show("단말기에서 취소를 하였거나\n\n기타 사유로 승인이 취소되었습니다.\n\n" + replyFields[31].ToString(), Properties.Resources.Str01055);
                return false;
            }

            //----------------------------------------------------------------------------------------                               
            m_dbRowVanOut["response"] = replyFields[30].ToString().Trim();     // 지불수단종류코드   
            m_dbRowVanOut["buycom"] = replyFields[12].Trim();       // = "" - 발급사카드코드  
            m_dbRowVanOut["buyiino"] = "";                                                  // 2                                  
            m_dbRowVanOut["agreedate"] = replyFields[9].Trim();            // 거래일시                               
            m_dbRowVanOut["agreeweek"] = "";                                                // 4                                 
            m_dbRowVanOut["unino"] = "";                                        //  ?? - 자료없음(승인번호또는 매입코드) 
            m_dbRowVanOut["agreeno"] = replyFields[8].Trim();      // 7(auth_no)                                             
            m_dbRowVanOut["outcom"] = replyFields[15].Trim();       // 8(3Byte)매입(매출사)사무국                             
            m_dbRowVanOut["memno"] = replyFields[1].ToString().Trim();        // 9(catid)                                               
            // Simple pay stores position 15 as memcom and position 3 as yearmon; other requests
            // store position 13 as memcom. Every request stores position 3 as cardno.
            if (m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY ||      // 10(3Byte)매출(발급사)사무국 발급사 카드명값 COMPANY 정보가 있는 데이터에서 가져옴(카드사)                           
                m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL)     
            {                                                                           
                m_dbRowVanOut["memcom"] = replyFields[15].Trim();                        
            }  
            else
            {                                                                           
                m_dbRowVanOut["memcom"] = replyFields[13].Trim();                        
            }                                                                           
            m_dbRowVanOut["account"] = "";
            m_dbRowVanOut["tradeno"] = "";
            m_dbRowVanOut.AcceptChanges();

                                                                                        
            // VAN 결과 - obj_vanindata                                                 
            m_dbRowVanIn["sno"] = "";                                            // 고유거래번호             
            m_dbRowVanIn["cardno"] = replyFields[3].Trim().Replace("'", "");
            m_dbRowVanIn["agreeno"] = replyFields[8].Trim();                              // Select SM===카드승인번호(대리점에서발행한.최대6byte) 
            m_dbRowVanIn["agreedate"] = replyFields[9].Trim();                            // Select TM===카드승인일자  
            if (m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY ||      // 년월  단말기 응답전문 부 Byte                                                                   
                m_VanRequestType == PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL)
            {                                                                           
                m_dbRowVanIn["yearmon"] = replyFields[3].Trim();                         
            }                                                                           
            m_dbRowVanIn.AcceptChanges();

            return true;
        }
        #endregion VAN -------------------------------------------------------------

        #region FDK
        /// <summary>
        /// FDK 카드리더기 승인
        /// </summary>
        public static bool FDK_Auth(out string sError)
        {
            // Creates a dongle process handle, feeds it named inputs and runs one command path
            // chosen by the request type. On a zero return code, the outputs are copied through
            // FDK_KCP_RECVTEXT. A non-zero code puts the library's error text into sError and
            // returns false.
            bool succeeded = false;
            sError = string.Empty;
            int iRet = 0;
            int iProcID = ModFDK_Dongle.FDK_Creat();
            double iNoTax = 0;              // 면세
            double iTaxable = 0;            // 과세기본료
            double iVat = 0;                // 부가세
            double iAmount = 0;             // 승인금액

            //--------------------------------------------
            // 세금계산 
            if (m_dbRowVanIn["vat"].ToString() == "" || m_dbRowVanIn["vat"].ToString() == "-1")
            {
                iVat = 0;
            }
            else
            {
                iVat = double.Parse(m_dbRowVanIn["vat"].ToString());
            }
            iAmount = double.Parse(m_dbRowVanIn["price"].ToString());

            // With no tax-free amount, taxable is price minus VAT (11000 and 1000 give 10000).
            // With zero VAT, the whole price is tax-free. Otherwise taxable is price minus
            // tax-free minus VAT, and the tax-free part drops to 0 when that remainder is not
            // positive or not above the VAT.
            if (m_dNoTax == 0) // 면세금 없음
            {
                iNoTax = 0;
                iTaxable = iAmount - iVat;
            }
            else // 면세금 있음
            {
                if (iVat == 0) // 전액면세이면
                {
                    iTaxable = 0;
                    iNoTax = iAmount;
                }
                else // 부분면세
                {
                    iNoTax = m_dNoTax;
                    iTaxable = (iAmount - (iNoTax) - iVat);
                    if (iTaxable <= 0) iNoTax = 0;
                    else
                    {
                        if ((iTaxable - iVat) <= 0) iNoTax = 0;
                    }
                }
            }
            // Signs are dropped before the values are passed as text.
            iVat = Math.Abs(iVat);
            iTaxable = Math.Abs(iTaxable);
            iNoTax = Math.Abs(iNoTax);
            iAmount = Math.Abs(iAmount);
            //--------------------------------------------
            string m_sCom_sn = GVar.Db.ExecuteScalar("SELECT comp_sn FROM offices WHERE code = " + GVar.LoginUser.OfficeCode.ToString(), false);
            ModFDK_Dongle.FDK_Input(iProcID, "Business Number", m_sCom_sn.Replace("-", ""));
            if (m_VanRequestType == PosVanCommonWindow.VanRequestType.CARD_APP)
            {
                // Approval and the two cancels read allot, agreeno and agreedate from Rows[0] of
                // m_VanInTable rather than from m_dbRowVanIn, so that table needs at least one
                // row. The cash approval path does not read it.
                ModFDK_Dongle.FDK_Input(iProcID, "Installment Period", m_VanInTable.Rows[0]["allot"].ToString());
                ModFDK_Dongle.FDK_Input(iProcID, "Transaction Amount", iAmount.ToString());
                ModFDK_Dongle.FDK_Input(iProcID, "Tax Amount", iVat.ToString());
                ModFDK_Dongle.FDK_Input(iProcID, "Taxable Amount", iTaxable.ToString());
                ModFDK_Dongle.FDK_Input(iProcID, "Non-Taxable Amount", iNoTax.ToString());
                iRet = ModFDK_Dongle.FDK_Execute(iProcID, "PaymentTerminal/SecuritySafe_Tell/CreditAuth_D6");
            }
            else if (m_VanRequestType == PosVanCommonWindow.VanRequestType.CARD_CANCEL)
            {
                ModFDK_Dongle.FDK_Input(iProcID, "Transaction Amount", iAmount.ToString());
                ModFDK_Dongle.FDK_Input(iProcID, "Original Authorization Number", m_VanInTable.Rows[0]["agreeno"].ToString());
                // Original dates are passed with dashes removed but otherwise as stored, so
                // yyyy-MM-dd becomes yyyyMMdd.
                ModFDK_Dongle.FDK_Input(iProcID, "Original Authorization Date",
                    m_VanInTable.Rows[0]["agreedate"].ToString().Replace("-", ""));
                iRet = ModFDK_Dongle.FDK_Execute(iProcID, "PaymentTerminal/SecuritySafe_Tell/CreditCancel_D7");
            }
            else if (m_VanRequestType == PosVanCommonWindow.VanRequestType.CASH_APP)
            {
                string m_sClassify = string.Empty;
                // cashtype 1 maps to "00", 2 maps to "01", and anything else maps to "99".
                if (m_dbRowVanIn["cashtype"].ToString() == "1") m_sClassify = "00";
                else if (m_dbRowVanIn["cashtype"].ToString() == "2") m_sClassify = "01";
                else m_sClassify = "99";
                ModFDK_Dongle.FDK_Input(iProcID, "Transaction Type", m_sClassify);
                ModFDK_Dongle.FDK_Input(iProcID, "Transaction Amount", iAmount.ToString());
                ModFDK_Dongle.FDK_Input(iProcID, "Tax Amount", iVat.ToString());
                ModFDK_Dongle.FDK_Input(iProcID, "Taxable Amount", iTaxable.ToString());
                ModFDK_Dongle.FDK_Input(iProcID, "Non-Taxable Amount", iNoTax.ToString());
                iRet = ModFDK_Dongle.FDK_Execute(iProcID, "PaymentTerminal/SecuritySafe_Tell/CashReceiptAuth_K6");
            }
            else if (m_VanRequestType == PosVanCommonWindow.VanRequestType.CASH_CANCEL)
            {
                string m_sClassify = string.Empty;
                if (m_dbRowVanIn["cashtype"].ToString() == "1") m_sClassify = "00";
                else if (m_dbRowVanIn["cashtype"].ToString() == "2") m_sClassify = "01";
                else m_sClassify = "99";
                ModFDK_Dongle.FDK_Input(iProcID, "Transaction Type", m_sClassify);
                ModFDK_Dongle.FDK_Input(iProcID, "Transaction Amount", iAmount.ToString());
                ModFDK_Dongle.FDK_Input(iProcID, "Original Authorization Number", m_VanInTable.Rows[0]["agreeno"].ToString());
                ModFDK_Dongle.FDK_Input(iProcID, "Original Authorization Date",
                    m_VanInTable.Rows[0]["agreedate"].ToString().Replace("-", ""));
                ModFDK_Dongle.FDK_Input(iProcID, "Cancel Reason", "1");  // 현장취소.
                // 핸드폰 번호가 있을 경우. 
                if (m_VanInTable.Rows[0]["sno"].ToString() != string.Empty)
                {
                    ModFDK_Dongle.FDK_Input(iProcID, "Phone Number", m_VanInTable.Rows[0]["sno"].ToString());
                }
                iRet = ModFDK_Dongle.FDK_Execute(iProcID, "PaymentTerminal/SecuritySafe_Tell/CashReceiptCancel_K7");
            }

            // A zero return code counts as approval. The outputs are read while the handle still
            // exists, before FDK_Destroy.
            if (iRet == 0)
            {
                FDK_KCP_RECVTEXT(iProcID);
                ModFDK_Dongle.FDK_Destroy(iProcID);
                succeeded = true;
            }
            else
            {
                succeeded = false;
                sError = ModFDK_Dongle.FDK_OutContent(iProcID, iRet);
            }

            ModFDK_Dongle.FDK_Destroy(iProcID);
            return succeeded;
        }

        /// <summary>
        /// Res FDK_KCP
        /// </summary>
        /// <param name="iProcID"></param>
        /// <returns></returns>
        public static bool FDK_KCP_RECVTEXT(int iProcID)
        {
            // VAN결과영수증 저장 -> VanSlip
            m_dbRowVanOut["response"] = ModFDK_Dongle.FDK_OutputSimple(iProcID, "Response Code");     // Select DD(0000) 발송건수
            // Copies named outputs of the dongle handle into both rows and always returns true.
            // The handle must still be live when this runs; "Card Data" fills both sno and cardno.
            m_dbRowVanOut["buycom"] = ModFDK_Dongle.FDK_OutputSimple(iProcID, "Acquirer Code");       // 1 (발급사카드코드)                                                          
            m_dbRowVanOut["buyiino"] = "";                                                              // 2                                 
            m_dbRowVanOut["agreedate"] = ModFDK_Dongle.FDK_OutputSimple(iProcID, "Authorization Date");            // 3 (auth_date)                                              
            m_dbRowVanOut["agreeweek"] = "";                                                // 4      
            m_dbRowVanOut["unino"] = "";                                                    // Select SM(승인번호또는 매입코드)
            m_dbRowVanOut["agreeno"] = ModFDK_Dongle.FDK_OutputSimple(iProcID, "Authorization Number");      // 7 (auth_no)                                            
            m_dbRowVanOut["outcom"] = ModFDK_Dongle.FDK_OutputSimple(iProcID, "Issuer Name");       // 8 (3Byte)매입(매출사)사무국                                 
            m_dbRowVanOut["memno"] = ModFDK_Dongle.FDK_OutputSimple(iProcID, "Merchant Number");        // 9 (catid)                                              
            m_dbRowVanOut["memcom"] = ModFDK_Dongle.FDK_OutputSimple(iProcID, "Acquirer Name");       // 10 (3Byte)매출(발급사)사무국                           
            m_dbRowVanOut["account"] = "";
            m_dbRowVanOut["tradeno"] = "";
            m_dbRowVanOut.AcceptChanges();

            // VAN 결과 - obj_vanindata   
            m_dbRowVanIn["sno"] = ModFDK_Dongle.FDK_OutputSimple(iProcID, "Card Data");  // Select LP===발송건수             
            m_dbRowVanIn["cardno"] = ModFDK_Dongle.FDK_OutputSimple(iProcID, "Card Data");  // Select LP===발송건수             
            m_dbRowVanIn["agreeno"] = ModFDK_Dongle.FDK_OutputSimple(iProcID, "Authorization Number");       // Select SM===카드승인번호(대리점에서발행한.최대6byte) 
            m_dbRowVanIn["agreedate"] = ModFDK_Dongle.FDK_OutputSimple(iProcID, "Authorization Date");     // Select TM===카드승인일자                 
            m_dbRowVanIn.AcceptChanges();

            return true;
        }
        #endregion FDK

        #region [PRIVATE] VAN업체 사용자 번호 등록
        /// <summary>
        /// VAN업체 사용자 번호 등록
        /// </summary>
        public static bool VanOfficeNoRequest(bool bChanged, ref string sErrorMessage)
        {
            // 본사 사업자 번호
            string m_sCom_sn = string.Empty;
            // The business number is read from the offices row of the logged-in user's office.
            m_sCom_sn = GVar.Db.ExecuteScalar("SELECT comp_sn FROM offices WHERE code = " + GVar.LoginUser.OfficeCode.ToString(), false);
            m_sCom_sn = m_sCom_sn.Replace("-", "");
            // Skips the network exchange when POS_KSNETRequest already equals the terminal number
            // right-aligned in ten characters, a '/', and the dash-free business number. The same
            // string is saved after a successful registration, so a changed terminal or business
            // number triggers a new request.
            if (Settings.Default.POS_KSNETRequest == Settings.Default.POS_TerminalNo.PadLeft(10, ' ')
                + "/" + m_sCom_sn)
                return true;

            //-------------------------------------------------------------
            string sSend = string.Empty;
            byte[] replyBytes = new byte[4096];
            string replyText = string.Empty;
            string sRemoteIP = string.Empty;
            int iRemotePort = 0;

            try
            {
                sRemoteIP = "210.181.28.137";   // 실서버
                iRemotePort = 9563;  // 실서버

                System.Text.Encoding enc = System.Text.Encoding.GetEncoding("ks_c_5601-1987");

                string m_Send_STX = Convert.ToChar(0x02).ToString();
                string m_Send_ETX = Convert.ToChar(0x03).ToString();
                string m_Send_CR = Convert.ToChar(0x0D).ToString();
                string m_Send_US = Convert.ToChar(0x1C).ToString();
                string sPlus = string.Empty;

                // Frame: STX, "DW", the terminal number in ten characters, four spaces, twelve
                // zeros, the business number, 25 spaces, ETX and CR. The frame's length is then
                // prefixed as four zero-padded digits, so a 10-character business number gives a
                // 66-character frame sent behind "0066".
                sSend = "";
                sSend += m_Send_STX;
                //1Byte( StartMessage), 
                sSend += "DW";
                //2Byte( Function ),
                sSend += Settings.Default.POS_TerminalNo.PadLeft(10, ' ');
                //10Byte( Terminal_Number ),
                sSend += " ".PadLeft(4, ' ');
                //4Byte( Class ),
                sSend += "0".PadLeft(12, '0');
                //12Byte( Customer_Identification_Num ),
                sSend += m_sCom_sn.Replace("-", "");
                // 사업자번호
                sSend += " ".PadLeft(25, ' '); // Filler
                sSend += m_Send_ETX;
                //1Byte( etx ),
                sSend += m_Send_CR;
                //1Byte( cr )

                sSend = (sSend.Length).ToString().PadLeft(4, '0') + sSend;

                // The reply lands in the 4096-byte buffer, and all 4096 bytes are decoded. The
                // fields are then cut from the decoded string by character count, not bytes.
                ModksNet_Dongle.Request(replyBytes, sRemoteIP, iRemotePort, 0, sSend, sSend.Length, 1000, 0);

                replyText = enc.GetString(replyBytes, 0, replyBytes.Length);

                string[] recvBuffer = new string[37];
                int iCount = replyBytes.Length;
                m_iLen = 0;
                // Fields 0 to 16 take 220 characters, and field 6, at character 33, holds the
                // result mark.
                recvBuffer[0] = CutString(replyText, 4);
                recvBuffer[1] = CutString(replyText, 1);
                recvBuffer[2] = CutString(replyText, 2);
                recvBuffer[3] = CutString(replyText, 10);
                recvBuffer[4] = CutString(replyText, 4);
                recvBuffer[5] = CutString(replyText, 12);
                recvBuffer[6] = CutString(replyText, 1);
                recvBuffer[7] = CutString(replyText, 12);
                recvBuffer[8] = CutString(replyText, 16);
                recvBuffer[9] = CutString(replyText, 16);
                recvBuffer[10] = CutString(replyText, 10);
                recvBuffer[11] = CutString(replyText, 50);
                recvBuffer[12] = CutString(replyText, 50);
                recvBuffer[13] = CutString(replyText, 15);
                recvBuffer[14] = CutString(replyText, 15);
                recvBuffer[15] = CutString(replyText, 1);
                recvBuffer[16] = CutString(replyText, 1);

                // Only "O" counts as success. With bChanged set, a message box lists the terminal,
                // result, time, messages and merchant details with every space removed. The
                // registration key is then saved so later calls return early.
                if (recvBuffer[6] == "O")
                {
                    // auth_classify
                    // 단말기번호 ,sResult
                    // 승인여부  ,auth_tdate
                    if (bChanged)
                        MessageBox.Show(string.Format("단말기번호=[{0}]\n승인여부=[{1}]\n\n송신일시=[{2}]\n메시지1=[{3}]\n메시지2=[{4}]\n대표자명=[{5}]\n가맹점명=[{6}]\n가맹점주소=[{7}]\n대리점전화번호=[{8}]\n",
                            recvBuffer[3].Replace(" ", ""),
                            recvBuffer[6].Replace(" ", ""),
                            recvBuffer[7].Replace(" ", ""),
                            recvBuffer[8].Replace(" ", ""),
                            recvBuffer[9].Replace(" ", ""),
                            recvBuffer[10].Replace(" ", ""),
                            recvBuffer[11].Replace(" ", ""),
                            recvBuffer[12].Replace(" ", ""),
                            recvBuffer[13].Replace(" ", "")), Properties.Resources.Str01055);
                    Settings.Default.POS_KSNETRequest = Settings.Default.POS_TerminalNo.PadLeft(10, ' ')
                        + "/" + m_sCom_sn;
                    Settings.Default.Save();
                    return true;
                }
                else
                {
                    // On failure the two 16-character message fields are joined into sErrorMessage
                    // and false is returned, leaving the saved key unchanged.
                    sErrorMessage = recvBuffer[8] + recvBuffer[9];
                    return false;
                }
            }
            catch
            {
                // Any exception thrown inside the try returns false without setting sErrorMessage.
                return false;
            }
        }
        #endregion
    }
}
