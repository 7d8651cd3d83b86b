/*
 * Builds the fixed-width byte telegrams for a Kakao Pay payment and for its cancellation, and cuts
 * fields out of response telegrams at fixed offsets. It also wraps calls to the BestPos REST
 * helper for a QR scan, a message-type lookup by barcode, the two-button payment-method dialog and
 * a card check. Both telegram builders clear the caller's buffer, write each field at a running
 * offset nLen, then overwrite the first four bytes with a zero-padded length. BestPay_CardCheck
 * stores the dialog title and button labels in the m_sBestPaySelect fields, and
 * BestPay_SelectPayMethod reads them. Running the card check first lets the dialog use the labels
 * it returned.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Newtonsoft.Json.Linq;


using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Core;



using NAudio;
using NAudio.Wave;
#endregion

namespace J3Main
{
    public partial class PosVanCommonWindow : Window
    {
        /// <summary>
        /// Fills requestTelegram with a payment request and returns the length counter. The amounts
        /// come from ModVan.m_dbRowVanIn and m_dNoTax. type 1 writes the "PC"/"02" codes and the
        /// field from listData[4]. type 2 writes "MS"/"01" and the field from listData[3]. For any
        /// other type, both the four code bytes and the 37-byte field are skipped, so every later
        /// field shifts left. The buffer must hold at least 456 bytes.
        /// </summary>
        private int MakeTextLayOut_KAKAO_PAY(List<string> listData, byte[] requestTelegram, int type)
        {
            double nTax = 0; //세액
            double nNoTax = 0; //비과세
            double nSupply = 0; //공급가
            double nTotal = 0; //결제금액

            #region 금액계산
            // A blank VAT or the literal "-1" both mean zero tax. Any other text must parse as a
            // number, or Double.Parse throws.
            if (BaseClasses.ModVan.m_dbRowVanIn["vat"].ToString() == "" || BaseClasses.ModVan.m_dbRowVanIn["vat"].ToString() == "-1")
            {
                nTax = 0;
            }
            else
            {
                nTax = Double.Parse(BaseClasses.ModVan.m_dbRowVanIn["vat"].ToString());
            }
            nTotal = Double.Parse(BaseClasses.ModVan.m_dbRowVanIn["price"].ToString());

            // Splits the total into a supply part and a non-taxable part. For example, price
            // 11000, vat 1000 and m_dNoTax 0 give supply 11000 and noTax 0. With m_dNoTax 3000
            // instead, noTax is 3000 and supply is 8000. With zero tax and a non-zero m_dNoTax,
            // the whole total is non-taxable and supply is 0.
            if (m_dNoTax == 0)
            {
                nNoTax = 0;
                nSupply = nTotal;
            }
            else if (nTax == 0)
            {
                nSupply = 0;
                nNoTax = nTotal;
            }
            else
            {
                nNoTax = m_dNoTax;
                nSupply = nTotal - nNoTax;

                // When the non-taxable amount uses up the total, or leaves no more than the tax,
                // noTax is reset to 0. supply keeps the computed difference.
                if (nSupply <= 0)
                {
                    nNoTax = 0;
                }
                else
                {
                    if (nSupply - nTax <= 0)
                    {
                        nNoTax = 0;
                    }
                }
            }

            // Every amount is made positive before formatting, so a negative (refund-style) row
            // still produces unsigned digit fields.
            nTax   = Math.Abs(nTax);
            nSupply = Math.Abs(nSupply);
            nNoTax = Math.Abs(nNoTax);
            nTotal = Math.Abs(nTotal);
            #endregion

            // nLen is the write offset and is advanced after every field. The clear below zeroes
            // the whole buffer, so any byte not written explicitly stays 0x00 rather than a space.
            int nLen = 0;

            //전문정리
            Array.Clear(requestTelegram, 0, requestTelegram.Length);

            #region 상세부
            // Four placeholder digits reserve the length header, which is filled in at the end
            // once the full size is known.
            Array.Copy(Encoding.Default.GetBytes("0000"), 0, requestTelegram, nLen, 4);
            nLen += 4;

            // STX (0x02) marks the start of the framed body after the length header.
            requestTelegram[nLen] = 0x02;
            nLen += 1;

            if (type == 1)
            {
                Array.Copy(Encoding.Default.GetBytes("PC"), 0, requestTelegram, nLen, 2);
                nLen += 2;

                Array.Copy(Encoding.Default.GetBytes("02"), 0, requestTelegram, nLen, 2);
                nLen += 2;
            }
            else if (type == 2)
            {
                Array.Copy(Encoding.Default.GetBytes("MS"), 0, requestTelegram, nLen, 2);
                nLen += 2;

                Array.Copy(Encoding.Default.GetBytes("01"), 0, requestTelegram, nLen, 2);
                nLen += 2;
            }

            Array.Copy(Encoding.Default.GetBytes("0200"), 0, requestTelegram, nLen, 4);
            nLen += 4;

            Array.Copy(Encoding.Default.GetBytes("N"), 0, requestTelegram, nLen, 1);
            nLen += 1;

            // Exactly 10 bytes are copied from the terminal-number setting. The setting must
            // encode to at least 10 bytes, or Array.Copy throws.
            Array.Copy(Encoding.Default.GetBytes(Properties.Settings.Default.POS_TerminalNo), 0, requestTelegram, nLen, 10);
            nLen += 10;

            Array.Copy(Encoding.Default.GetBytes("    "), 0, requestTelegram, nLen, 4);
            nLen += 4;

            Array.Copy(Encoding.Default.GetBytes("000000000000"), 0, requestTelegram, nLen, 12);
            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes("B"), 0, requestTelegram, nLen, 1);
            nLen += 1;

            Array.Copy(Encoding.Default.GetBytes("                    "), 0, requestTelegram, nLen, 20);
            nLen += 20;

            // This loop writes 20 more space bytes directly after the 20-space literal, giving 40
            // consecutive spaces.
            for (int i = nLen; i < nLen + 20; i++)
            {
                requestTelegram[i] = 0x20;
            }
            nLen += 20;

            Array.Copy(Encoding.Default.GetBytes("9"), 0, requestTelegram, nLen, 1);
            nLen += 1;

            Array.Copy(Encoding.Default.GetBytes("################"), 0, requestTelegram, nLen, 16);
            nLen += 16;

            Array.Copy(Encoding.Default.GetBytes("################"), 0, requestTelegram, nLen, 16);
            nLen += 16;

            // A 40-byte block of spaces follows the two 16-character '#' fields.
            for (int i = nLen; i < nLen + 40; i++)
            {
                requestTelegram[i] = 0x20;
            }
            nLen += 40;

            if(type == 1)
            {
				// The chosen list entry is copied by its character count, then space-padded up to
				// 37 bytes. nLen always advances by the full 37, so the next field keeps a fixed
				// position.
				Array.Copy(Encoding.Default.GetBytes(listData[4]), 0, requestTelegram, nLen, listData[4].Length);
				if (37 - listData[4].Length > 0)
				{
					for (int i = nLen + listData[4].Length; i < nLen + 37; i++)
					{
						requestTelegram[i] = 0x20;
					}
				}
				nLen += 37;
			}
            else if(type == 2)
            {
				Array.Copy(Encoding.Default.GetBytes(listData[3]), 0, requestTelegram, nLen, listData[3].Length);
				if (37 - listData[3].Length > 0)
				{
					for (int i = nLen + listData[3].Length; i < nLen + 37; i++)
					{
						requestTelegram[i] = 0x20;
					}
				}
				nLen += 37;
			}
			

            // FS (0x1C) separates the 37-byte variable field from the amount section.
            requestTelegram[nLen] = 0x1C;
            nLen += 1;

            // Only type 2 sends "00" in this two-byte slot. Type 1 and any other type send two
            // spaces.
            if (type == 2)
            {
                Array.Copy(Encoding.Default.GetBytes("00"), 0, requestTelegram, nLen, 2);
                nLen += 2;

            }
            else
            {
                Array.Copy(Encoding.Default.GetBytes("  "), 0, requestTelegram, nLen, 2);
                nLen += 2;
            }

            // Each amount is written as 12 zero-padded digits. For example, 11000 becomes
            // "000000011000". Only the first 12 characters are copied if the formatted value is
            // longer.
            Array.Copy(Encoding.Default.GetBytes(String.Format("{0:000000000000}", nTotal)), 0, requestTelegram, nLen, 12);
            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes("000000000000"), 0, requestTelegram, nLen, 12);
            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes(String.Format("{0:000000000000}", nTax)), 0, requestTelegram, nLen, 12);
            nLen += 12;

            // This slot carries supply minus tax, not the raw supply. In the 8000/1000 example
            // above, it holds "000000007000".
            Array.Copy(Encoding.Default.GetBytes(String.Format("{0:000000000000}", (nSupply - nTax))), 0, requestTelegram, nLen, 12);
            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes(String.Format("{0:000000000000}", nNoTax)), 0, requestTelegram, nLen, 12);
            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes("AA"), 0, requestTelegram, nLen, 2);
            nLen += 2;

            //원거래 승인번호  
            Array.Copy(Encoding.Default.GetBytes("                "), 0, requestTelegram, nLen, 16);
            nLen += 16;

            // Both 12-space writes land at the same offset, because nLen is only advanced after
            // the second one.
            Array.Copy(Encoding.Default.GetBytes("            "), 0, requestTelegram, nLen, 12);

            Array.Copy(Encoding.Default.GetBytes("            "), 0, requestTelegram, nLen, 12);
            nLen += 12;

            // Six bytes are taken from a 12-space literal, leaving a six-space field.
            Array.Copy(Encoding.Default.GetBytes("            "), 0, requestTelegram, nLen, 6);
            nLen += 6;

            for (int i = nLen; i < nLen + 45; i++)
            {
                requestTelegram[i] = 0x20;
            }
            nLen += 45;

            // After 45 spaces, the literal "KKOM" is written, followed by a 114-byte space block
            // and the single flag "N".
            Array.Copy(Encoding.Default.GetBytes("KKOM"), 0, requestTelegram, nLen, 4);
            nLen += 4;

            for (int i = nLen; i < nLen + 114; i++)
            {
                requestTelegram[i] = 0x20;
            }
            nLen += 114;

            Array.Copy(Encoding.Default.GetBytes("N"), 0, requestTelegram, nLen, 1);
            nLen += 1;

            // ETX (0x03) and CR (0x0D) close the body.
            requestTelegram[nLen] = (byte)'\x03';
            nLen += 1;

            requestTelegram[nLen] = (byte)'\x0D';
            nLen += 1;

            // The header holds the byte count after the four header bytes. With type 1 or 2, nLen
            // is 456 here, so "0452" is written. The method then adds 4 and returns 460.
            Array.Copy(Encoding.Default.GetBytes(String.Format("{0:0000}", (nLen - 4))), 0, requestTelegram, 0, 4);
            nLen += 4;
            #endregion

            return nLen;
        }
        /// <summary>
        /// Builds the cancellation telegram in the same 456-byte layout as the payment request. The
        /// code fields, the card number, the installment slot and the original approval data come
        /// from _tableAgree and from the first row of m_dtTable. Both tables must have at least one
        /// row, or the row indexing throws.
        /// </summary>
        private int MakeTextLayOut_KAKAO_PAY_CANCEL(DataTable _tableAgree, byte[] requestTelegram)
        {
            int nLen = 0;

            //전문정리
            Array.Clear(requestTelegram, 0, requestTelegram.Length);

            Array.Copy(Encoding.Default.GetBytes("0000"), 0, requestTelegram, nLen, 4);
            nLen += 4;

            requestTelegram[nLen] = 0x02;
            nLen += 1;

            // The code pair is chosen by comparing the stored submemo text with the exact literal
            // "카카오Pay (머니)". Any other text, including a small spelling difference, selects
            // "MS"/"01".
            if (m_dtTable.Rows[0]["submemo"].ToString().Equals("카카오Pay (머니)"))
            {
                Array.Copy(Encoding.Default.GetBytes("PC"), 0, requestTelegram, nLen, 2);
                nLen += 2;

                Array.Copy(Encoding.Default.GetBytes("02"), 0, requestTelegram, nLen, 2);
                nLen += 2;
            }
            else
            {
                Array.Copy(Encoding.Default.GetBytes("MS"), 0, requestTelegram, nLen, 2);
                nLen += 2;

                Array.Copy(Encoding.Default.GetBytes("01"), 0, requestTelegram, nLen, 2);
                nLen += 2;
            }

            // In this telegram, "0420" is written where the payment request writes "0200", and "T"
            // is written where it writes "B".
            Array.Copy(Encoding.Default.GetBytes("0420"), 0, requestTelegram, nLen, 4);
            nLen += 4;

            Array.Copy(Encoding.Default.GetBytes("N"), 0, requestTelegram, nLen, 1);
            nLen += 1;

            Array.Copy(Encoding.Default.GetBytes(Properties.Settings.Default.POS_TerminalNo), 0, requestTelegram, nLen, 10);
            nLen += 10;

            Array.Copy(Encoding.Default.GetBytes("    "), 0, requestTelegram, nLen, 4);
            nLen += 4;

            Array.Copy(Encoding.Default.GetBytes("000000000000"), 0, requestTelegram, nLen, 12);
            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes("T"), 0, requestTelegram, nLen, 1);
            nLen += 1;

            // This copy and the separate 20-byte space loop below together fill 40 bytes, matching
            // the payment layout.
            Array.Copy(Encoding.Default.GetBytes("                    "), 0, requestTelegram, nLen, 20);

			nLen += 20;

            for (int i = nLen; i < nLen + 20; i++)
            {
                requestTelegram[i] = 0x20;
            }
            nLen += 20;

            Array.Copy(Encoding.Default.GetBytes("9"), 0, requestTelegram, nLen, 1);
            nLen += 1;

            Array.Copy(Encoding.Default.GetBytes("################"), 0, requestTelegram, nLen, 16);
            nLen += 16;

            Array.Copy(Encoding.Default.GetBytes("################"), 0, requestTelegram, nLen, 16);
            nLen += 16;

            for (int i = nLen; i < nLen + 40; i++)
            {
                requestTelegram[i] = 0x20;
            }

            nLen += 40;

            // The stored card number is copied by character count and space-padded to 37 bytes.
            // Both branches do this the same way.
            if (m_dtTable.Rows[0]["submemo"].ToString().Equals("카카오Pay (머니)"))
			{
				Array.Copy(Encoding.Default.GetBytes(_tableAgree.Rows[0]["cardno"].ToString()), 0, requestTelegram, nLen, _tableAgree.Rows[0]["cardno"].ToString().Length);
				if (37 - _tableAgree.Rows[0]["cardno"].ToString().Length > 0)
				{
					for (int i = nLen + _tableAgree.Rows[0]["cardno"].ToString().Length; i < nLen + 37; i++)
					{
						requestTelegram[i] = 0x20;
					}
				}
				nLen += 37;
			}
			else
			{
				Array.Copy(Encoding.Default.GetBytes(_tableAgree.Rows[0]["cardno"].ToString()), 0, requestTelegram, nLen, _tableAgree.Rows[0]["cardno"].ToString().Length);
				if (37 - _tableAgree.Rows[0]["cardno"].ToString().Length > 0)
				{
					for (int i = nLen + _tableAgree.Rows[0]["cardno"].ToString().Length; i < nLen + 37; i++)
					{
						requestTelegram[i] = 0x20;
					}
				}
				nLen += 37;
			}


            requestTelegram[nLen] = 0x1C;
            nLen += 1;

            // The two-byte slot gets spaces for the money type. Otherwise it gets the stored allot
            // value, which must encode to at least two bytes or Array.Copy throws.
            if (m_dtTable.Rows[0]["submemo"].ToString().Equals("카카오Pay (머니)"))
            {
                Array.Copy(Encoding.Default.GetBytes("  "), 0, requestTelegram, nLen, 2);
                nLen += 2;
            }
            else
            {
                Array.Copy(Encoding.Default.GetBytes(_tableAgree.Rows[0]["allot"].ToString()), 0, requestTelegram, nLen, 2);
                nLen += 2;
            }

            double price = Convert.ToDouble(_tableAgree.Rows[0]["price"].ToString());
            double vat = Convert.ToDouble(_tableAgree.Rows[0]["vat"].ToString());
            double freeTax = 0;
            double tax = 0;
            
            // The whole price goes to exactly one bucket. With zero VAT it is all tax-free, and
            // with any VAT it is all taxable. For example, price 11000 and vat 1000 produce fields
            // "000000011000", zeros, "000000001000", "000000000000" and "000000011000".
            if (vat == 0)
            {
                freeTax = price;
                tax = 0;
            }
            else
            {
                freeTax = 0;
                tax = price;
            }

            //금
            vat = Math.Abs(vat);
            freeTax = Math.Abs(freeTax);
            tax = Math.Abs(tax);
            price = Math.Abs(price);

            Array.Copy(Encoding.Default.GetBytes(String.Format("{0:000000000000}", price)), 0, requestTelegram, nLen, 12);
            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes("000000000000"), 0, requestTelegram, nLen, 12);
            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes(String.Format("{0:000000000000}", vat)), 0, requestTelegram, nLen, 12);
            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes(String.Format("{0:000000000000}", freeTax)), 0, requestTelegram, nLen, 12);
            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes(String.Format("{0:000000000000}", tax)), 0, requestTelegram, nLen, 12);
            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes("AA"), 0, requestTelegram, nLen, 2);
            nLen += 2;

            Array.Copy(Encoding.Default.GetBytes("                "), 0, requestTelegram, nLen, 16);
            nLen += 16;

            // The original approval number comes from the remarks column of m_dtTable, and its
            // date comes from the agreedate column of _tableAgree. Each is copied by length and
            // space-padded, to 12 and 6 bytes respectively.
            string origAgreeNo = m_dtTable.Rows[0]["remarks"].ToString();
            string origAgreeDate = _tableAgree.Rows[0]["agreedate"].ToString();

            Array.Copy(Encoding.Default.GetBytes(origAgreeNo), 0, requestTelegram, nLen, origAgreeNo.Length);

            if (12 - origAgreeNo.Length > 0)
            {
                for (int i = nLen + origAgreeNo.Length; i < nLen + 12; i++)
                {
                    requestTelegram[i] = 0x20;
                }
            }

            nLen += 12;

            Array.Copy(Encoding.Default.GetBytes(origAgreeDate), 0, requestTelegram, nLen, origAgreeDate.Length);

            if (6 - origAgreeDate.Length > 0)
            {
                for (int i = nLen + origAgreeDate.Length; i < nLen + 6; i++)
                {
                    requestTelegram[i] = 0x20;
                }
            }

            nLen += 6;

            // The trailing fields match the payment request byte for byte: 45 spaces, "KKOM", 114
            // spaces, "N", ETX and CR.
            for (int i = nLen; i < nLen + 45; i++)
            {
                requestTelegram[i] = 0x20;
            }
            nLen += 45;

            Array.Copy(Encoding.Default.GetBytes("KKOM"), 0, requestTelegram, nLen, 4);
            nLen += 4;

            for (int i = nLen; i < nLen + 114; i++)
            {
                requestTelegram[i] = 0x20;
            }
            nLen += 114;

            Array.Copy(Encoding.Default.GetBytes("N"), 0, requestTelegram, nLen, 1);
            nLen += 1;

            requestTelegram[nLen] = (byte)'\x03';
            nLen += 1;

            requestTelegram[nLen] = (byte)'\x0D';
            nLen += 1;

            // The arithmetic is the same as in the payment builder. nLen is 456, so the header is
            // "0452" and the method returns 460.
            Array.Copy(Encoding.Default.GetBytes(String.Format("{0:0000}", (nLen - 4))), 0, requestTelegram, 0, 4);
            nLen += 4;

            return nLen;
        }
        /// <summary>
        /// Returns data repeated lenght times by string concatenation. For example, Space(3, "ab")
        /// gives "ababab". Zero or a negative count gives an empty string.
        /// </summary>
        private String Space(int lenght, string data = " ")
        {
            String repeated = "";

            for (int i = 0; i < lenght; i++)
            {
                repeated += data;
            }

            return repeated;
        }
        /// <summary>
        /// Cuts eleven fixed slices out of a response and returns them as strings, in this order of
        /// source offsets: 40 (1 byte), 106 (20), 231 (20), 251 (40), 296 (40), 49 (12), 94 (12),
        /// 204 (9), 222 (9), 62 (16) and 78 (16). The response must be at least 336 bytes, or
        /// Array.Copy throws. The values are returned untrimmed, with their padding.
        /// </summary>
        private List<string> KakaoReultCheck(byte[] btResponseTelegram)
        {

            //결과값 추출부
            byte[] chProperNumber = new byte[1];
            byte[] stNotice1 = new byte[20];
            byte[] stNotice2 = new byte[20];
            //KOCES 예약테그
            byte[] chKsnetreserved = new byte[40];
            //기타메세지
            byte[] chmsg = new byte[40];
            //거래일시
            byte[] stDealdate = new byte[12];
            //거래시간
            byte[] stSvctime = new byte[9];

            byte[] point = new byte[9];

            //승인번호
            byte[] stAUTH = new byte[12];
            //카드번호
            byte[] stCardno = new byte[16];
            //일반관리메세지
            byte[] stGeneralMsg = new byte[16];

            Array.Copy(btResponseTelegram, 40, chProperNumber, 0, 1);
            Array.Copy(btResponseTelegram, 106, stNotice1, 0, stNotice1.Length);
            Array.Copy(btResponseTelegram, 231, stNotice2, 0, stNotice2.Length);
            Array.Copy(btResponseTelegram, 251, chKsnetreserved, 0, chKsnetreserved.Length);
            Array.Copy(btResponseTelegram, 296, chmsg, 0, chmsg.Length);
            Array.Copy(btResponseTelegram, 49, stDealdate, 0, stDealdate.Length);
            Array.Copy(btResponseTelegram, 94, stAUTH, 0, stAUTH.Length);
            Array.Copy(btResponseTelegram, 204, stSvctime, 0, stSvctime.Length);
            Array.Copy(btResponseTelegram, 222, point, 0, point.Length);
            Array.Copy(btResponseTelegram, 62, stCardno, 0, stCardno.Length);
            Array.Copy(btResponseTelegram, 78, stGeneralMsg, 0, stGeneralMsg.Length);

            // The whole raw response and the first seven decoded slices are written to the
            // console.
            System.Console.WriteLine(Encoding.Default.GetString(btResponseTelegram));

            string result = Encoding.Default.GetString(chProperNumber);
            string properNumber = Encoding.Default.GetString(stNotice1);
            string notice1 = Encoding.Default.GetString(stNotice2);
            string notice2 = Encoding.Default.GetString(chKsnetreserved);
            string ksNetReserved = Encoding.Default.GetString(chmsg);
            string dealdate = Encoding.Default.GetString(stDealdate);
            string agreeNumber = Encoding.Default.GetString(stAUTH);
            string point1 = Encoding.Default.GetString(point);
            string point3 = Encoding.Default.GetString(stCardno);
            string point2 = Encoding.Default.GetString(stGeneralMsg);

            System.Console.WriteLine(String.Format("result : {0}", result));
            System.Console.WriteLine(String.Format("properNumber :{0}", properNumber));
            System.Console.WriteLine(String.Format("notice1 :{0}", notice1));
            System.Console.WriteLine(String.Format("notice2 :{0}", notice2));
            System.Console.WriteLine(String.Format("ksNetReserved :{0}", ksNetReserved));
            System.Console.WriteLine(String.Format("dealdate :{0}", dealdate));
            System.Console.WriteLine(String.Format("agreeNumber :{0}", agreeNumber));

            return new List<string> { result, properNumber, notice1, notice2, ksNetReserved, dealdate, agreeNumber, Encoding.Default.GetString(stSvctime), point1, point3, point2 };
        }
        /// <summary>
        /// Reads the same offsets as KakaoReultCheck, with three differences. The slice at 251 is
        /// only 20 bytes, the 40-byte slice at 296 is trimmed before it is added, and the last
        /// entry is the 16 bytes at 78. Callers index the returned eleven-item list by position, so
        /// this add order must be kept.
        /// </summary>
        private List<string> KakaoReultPay(byte[] responseData)
        {
            List<string> szKakaoReplyData = new List<string>();
            //결과값 추출부

            byte[] chProperNumber = new byte[1];
            byte[] stNotice1 = new byte[20];
            byte[] stNotice2 = new byte[20];
            //KOCES 예약테그
            byte[] chKsnetreserved = new byte[20];
            //일반관리메세지
            byte[] stGeneralMsg = new byte[40];
            //거래일시
            byte[] stDealdate = new byte[12];
            //거래일자
            byte[] stDealday = new byte[16];
            //거래시간
            byte[] stSvctime = new byte[9];

            byte[] point = new byte[9];

            //승인번호
            byte[] stAUTH = new byte[12];
            byte[] point1 = new byte[16];

            Array.Copy(responseData, 40, chProperNumber, 0, 1);
            Array.Copy(responseData, 106, stNotice1, 0, stNotice1.Length);
            Array.Copy(responseData, 231, stNotice2, 0, stNotice2.Length);
            Array.Copy(responseData, 251, chKsnetreserved, 0, chKsnetreserved.Length);
            Array.Copy(responseData, 296, stGeneralMsg, 0, stGeneralMsg.Length);

            Array.Copy(responseData, 49, stDealdate, 0, stDealdate.Length);
            Array.Copy(responseData, 94, stAUTH, 0, stAUTH.Length);
            Array.Copy(responseData, 204, stSvctime, 0, stSvctime.Length);

            Array.Copy(responseData, 222, point, 0, point.Length);
            Array.Copy(responseData, 62, point1, 0, point1.Length);
            Array.Copy(responseData, 78, stDealday, 0, stDealday.Length);

            // The raw response and the decoded slices are echoed to the console.
            System.Console.WriteLine(System.Text.Encoding.Default.GetString(responseData));
            string result = System.Text.Encoding.Default.GetString(chProperNumber);
            string properNumber = System.Text.Encoding.Default.GetString(stNotice1);
            string notice1 = System.Text.Encoding.Default.GetString(stNotice2);
            string notice2 = System.Text.Encoding.Default.GetString(chKsnetreserved);
            string ksNetReserved = System.Text.Encoding.Default.GetString(stGeneralMsg);
            string dealdate = System.Text.Encoding.Default.GetString(stDealdate);
            string agreeNumber = System.Text.Encoding.Default.GetString(stAUTH);
            string point2 = System.Text.Encoding.Default.GetString(stSvctime);
            string point3 = System.Text.Encoding.Default.GetString(point);
            string point4 = System.Text.Encoding.Default.GetString(point1);
            string point5 = System.Text.Encoding.Default.GetString(stDealday);

            System.Console.WriteLine(String.Format("-------------------result-----------------\n\n"));
            System.Console.WriteLine(String.Format("result : {0}", result));
            System.Console.WriteLine(String.Format("properNumber :{0}", properNumber));
            System.Console.WriteLine(String.Format("notice1 :{0}", notice1));
            System.Console.WriteLine(String.Format("notice2 :{0}", notice2));
            System.Console.WriteLine(String.Format("ksNetReserved :{0}", ksNetReserved));
            System.Console.WriteLine(String.Format("dealdate :{0}", dealdate));
            System.Console.WriteLine(String.Format("agreeNumber :{0}", agreeNumber));
            System.Console.WriteLine(String.Format("point1 :{0}", point2));
            System.Console.WriteLine(String.Format("point3:{0}", point3));

            // Index 4 is the only entry that is trimmed. All others keep their fixed-width
            // padding.
            szKakaoReplyData.Add(result);
            szKakaoReplyData.Add(properNumber);
            szKakaoReplyData.Add(notice1);
            szKakaoReplyData.Add(notice2);
            szKakaoReplyData.Add(ksNetReserved.Trim());
            szKakaoReplyData.Add(dealdate);
            szKakaoReplyData.Add(agreeNumber);
            szKakaoReplyData.Add(point2);
            szKakaoReplyData.Add(point3);
            szKakaoReplyData.Add(point4);
            szKakaoReplyData.Add(point5);

            return szKakaoReplyData;
        }
        /// <summary>
        /// Asks the BestPos helper to run the QR scanner and returns the scanned text. Callers get
        /// a plain string either way and must tell a scan result from a result code by its content.
        /// </summary>
        private String GetBarcodeData()
        {
            JObject req = new JObject();

            String Data = "";

            // An empty JSON object is sent as the request body.
            BaseClasses.BestPos.Api_Response retVal = BaseClasses.BestPos.VtrRestApi.Send_RestApi(new BaseClasses.BestPos.Api_Request("VTR_APP_QrScanner", req.ToString()), "");

            String Result = retVal.Result.ToString().Trim();

            // Data is parsed only when Result is "0", so a failed scan returns its code.
            if (Result == "0")
            {
                Data = JObject.Parse(retVal.Data)["ScanData"].ToString().Trim();
                return Data;
            }

            return Result;
        }
        /// <summary>
        /// Sends the barcode to the helper under the key "borcode" and returns the trimmed msg_type
        /// from the reply. The reply Data is parsed whatever Result says. Unparsable JSON, or a
        /// missing msg_type or temp key, raises an exception to the caller.
        /// </summary>
        private String GetMsgType(String BarcodeData)
        {
            String ScanData;
            JObject req = new JObject();

            ScanData = BarcodeData;

            String Data = "";

            req.Add("borcode", ScanData);

            BaseClasses.BestPos.Api_Response retVal = BaseClasses.BestPos.VtrRestApi.Send_RestApi(new BaseClasses.BestPos.Api_Request("GetMsgTypeFromBarcode", req.ToString()), "");

            String Result = retVal.Result.ToString().Trim();

            JObject res2 = JObject.Parse(retVal.Data);

            Data = res2["msg_type"].ToString().Trim();
            String temp = res2["temp"].ToString().Trim();

            return Data;
        }
        /// <summary>
        /// Shows the BestPos two-button dialog with fixed Korean labels and returns the pressed
        /// position: 1 for the first button, 2 for the second, and 0 for any other answer.
        /// </summary>
        private int BestPay_SelectPayMethod_TossFront() //베스트포스 전용
        {
            StringBuilder StrTitle = new StringBuilder("결제수단을 선택해주세요.", 256);
            StringBuilder Btn1 = new StringBuilder("현금카드", 256);
            StringBuilder Btn2 = new StringBuilder("신용카드", 256);

            try
            {
                BaseClasses.BestPos.Api_Response ChoiceRes = BaseClasses.BestPos.VtrRestApi.Send_BestPayChoiceButton2(StrTitle.ToString(), Btn1.ToString(), Btn2.ToString());

                String Result = ChoiceRes.Result;
                int retVal;

                // A non-numeric result is turned into an exception, so it goes through the same
                // catch path as a failed call.
                if (!Int32.TryParse(Result, out retVal))
                {
                    throw new InvalidDataException("결제수단 선택 API 응답값이 올바르지 않습니다.");
                }

                if (retVal == 1)
                {
                    return 1; // 현금카드
                }
                else if (retVal == 2)
                {
                    return 2; // 신용카드
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // The log is written only when the stored config value equals "True", which is the
                // text true.ToString() produces. A message box is shown and 0 is returned in every
                // failure case.
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_카드결제로그남김", false.ToString()) == true.ToString())
                {
                    WriteLog("BestPay 토스프론트 선택창 호출 실패:" + ex.Message);
                }
                MessageBox.Show("결제수단 선택창을 호출하지 못했습니다.\n" + ex.Message);
                return 0;
            }
        }
        /// <summary>
        /// Shows the payment-method dialog using the title and labels last stored by
        /// BestPay_CardCheck, and maps the pressed button to 1 or 2. It returns 0 for cancel or
        /// other values, or on failure.
        /// </summary>
        private int BestPay_SelectPayMethod()
        {
            // A blank stored title falls back to the default prompt. The default labels are used
            // only when both stored labels are blank, so a single blank label is shown as is.
            string title = string.IsNullOrWhiteSpace(m_sBestPaySelectTitle) ? "결제수단을 선택해주세요." : m_sBestPaySelectTitle;
            string btn1 = m_sBestPaySelectBtn1 ?? "";
            string btn2 = m_sBestPaySelectBtn2 ?? "";

            if (string.IsNullOrWhiteSpace(btn1) && string.IsNullOrWhiteSpace(btn2))
            {
                btn1 = "신용카드";
                btn2 = "현금IC";
            }

            // The capacity is at least 256, or the text length plus one if that is larger, so a
            // long label is never cut.
            StringBuilder StrTitle = new StringBuilder(title, Math.Max(256, title.Length + 1));
            StringBuilder Btn1 = new StringBuilder(btn1, Math.Max(256, btn1.Length + 1));
            StringBuilder Btn2 = new StringBuilder(btn2, Math.Max(256, btn2.Length + 1));

            try
            {
                BaseClasses.BestPos.Api_Response ChoiceRes = BaseClasses.BestPos.VtrRestApi.Send_BestPayChoiceButton2(StrTitle.ToString(), Btn1.ToString(), Btn2.ToString());
                String Result = ChoiceRes.Result;
                int retVal;

                if (!Int32.TryParse(Result, out retVal))
                {
                    throw new InvalidDataException("결제수단 선택 API 응답값이 올바르지 않습니다.");
                }

                if (retVal == 1)
                {
                    // 버튼 순서가 신용/체크 뒤집혀 있어도 문구를 우선 판단한다.
                    return BestPay_GetPayMethodFromButtonText(btn1, 1);
                }

                if (retVal == 2)
                {
                    // The second button is mapped the same way as the first. Its label text
                    // decides the result before its position does.
                    return BestPay_GetPayMethodFromButtonText(btn2, 2);
                }

                return 0;
            }
            catch (Exception ex)
            {
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_카드결제로그남김", false.ToString()) == true.ToString())
                {
                    WriteLog("BestPay 선택창 호출 실패:" + ex.Message);
                }
                MessageBox.Show("결제수단 선택창을 호출하지 못했습니다.\n" + ex.Message);
                return 0;
            }
        }
        /// <summary>
        /// Maps a button label to 1 or 2. The label's line breaks are first turned into spaces. A
        /// label containing "현금" or "계좌" gives 1, and that check runs first, so a label holding
        /// both cash and credit words gives 1. Otherwise "신용" or "체크" gives 2. For example, "현금IC"
        /// gives 1 and "신용카드" gives 2. A label with none of these words falls back to its position,
        /// with position 1 giving 2 and position 2 giving 1.
        /// </summary>
        private int BestPay_GetPayMethodFromButtonText(string buttonText, int buttonPosition)
        {
            string normalized = (buttonText ?? "").Replace("\r", " ").Replace("\n", " ").Trim();

            if (normalized.IndexOf("현금", StringComparison.OrdinalIgnoreCase) >= 0 ||
                normalized.IndexOf("계좌", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return 1;
            }

            if (normalized.IndexOf("신용", StringComparison.OrdinalIgnoreCase) >= 0 ||
                normalized.IndexOf("체크", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return 2;
            }

            // 기존 화면의 버튼 포지션 의미를 유지: 1=신용, 2=현금.
            return buttonPosition == 1 ? 2 : 1;
        }
        /// <summary>
        /// Asks the helper what kind of card was presented and returns 1 when CashIcCard_div is
        /// "1", or 2 for any other value. It returns 0 when the call fails, when Data is blank, or
        /// when the JSON cannot be parsed. As side effects it stores the dialog title and labels,
        /// and the key-in flag and token.
        /// </summary>
        private int BestPay_CardCheck()
        {
            BaseClasses.BestPos.Api_Response retVal;

            JObject res = new JObject();

            string Resp_div = "";
            string Keyin = "";
            string Fallback_div = "";
            string Vt_length = "";
            string Vt_data = "";
            string Msg1 = "";
            string Msg2 = "";
            string CreditCard_div = "";
            string CheckCard_div = "";
            string DebitCard_div = "";
            string CashIcCard_div = "";
            string title = "";
            string btn1 = "";
            string btn2 = "";

            int P17_retVal = 0;
            // The shared dialog fields are cleared first, so an early return leaves blanks rather
            // than labels from an earlier card. With blanks, BestPay_SelectPayMethod then uses its
            // defaults.
            m_sBestPaySelectTitle = "";
            m_sBestPaySelectBtn1 = "";
            m_sBestPaySelectBtn2 = "";

            //Excute Control
            showMessage("카드종류 확인", 1);
            // The request body comes from ModVan.CheckCardType_BESTPAY. A progress message is
            // shown before the call.
            String ParamMessage = BaseClasses.ModVan.CheckCardType_BESTPAY();
            retVal = BaseClasses.BestPos.VtrRestApi.Send_RestApi(new BaseClasses.BestPos.Api_Request("VTR_APP_GetCardCheck", ParamMessage), "");

            // A null Result is treated as empty, which then fails the "0" check below.
            String Result = retVal.Result == null ? "" : retVal.Result.ToString().Trim();

            if (!Result.Equals("0") || string.IsNullOrWhiteSpace(retVal.Data))
            {
                return P17_retVal;
            }

            try
            {
                res = JObject.Parse(retVal.Data);
            }
            catch
            {
                return P17_retVal;
            }

            // Each key is read only if present, so missing keys stay as empty strings instead of
            // throwing.
            if (res["Resp_div"] != null) Resp_div = res["Resp_div"].ToString().Trim();
            if (res["Keyin"] != null) Keyin = res["Keyin"].ToString().Trim();
            if (res["Fallback_div"] != null) Fallback_div = res["Fallback_div"].ToString().Trim();
            if (res["Vt_length"] != null) Vt_length = res["Vt_length"].ToString().Trim();
            if (res["Vt_data"] != null) Vt_data = res["Vt_data"].ToString().Trim();
            if (res["Msg1"] != null) Msg1 = res["Msg1"].ToString().Trim();
            if (res["Msg2"] != null) Msg2 = res["Msg2"].ToString().Trim();
            if (res["CreditCard_div"] != null) CreditCard_div = res["CreditCard_div"].ToString().Trim();
            if (res["CheckCard_div"] != null) CheckCard_div = res["CheckCard_div"].ToString().Trim();
            if (res["DebitCard_div"] != null) DebitCard_div = res["DebitCard_div"].ToString().Trim();
            if (res["CashIcCard_div"] != null) CashIcCard_div = res["CashIcCard_div"].ToString().Trim();
            if (res["title"] != null) title = res["title"].ToString().Trim();
            if (res["btn1"] != null) btn1 = res["btn1"].ToString().Trim();
            if (res["btn2"] != null) btn2 = res["btn2"].ToString().Trim();

            m_sBestPaySelectTitle = title;
            m_sBestPaySelectBtn1 = btn1;
            m_sBestPaySelectBtn2 = btn2;

            // The key-in flag and token on VtrMsg are overwritten only when a token came back.
            // Otherwise they keep whatever values they held before.
            if (Vt_data != "")
            {
                BaseClasses.BestPos.VtrMsg.S_keyin = Keyin;
                BaseClasses.BestPos.VtrMsg.S_Token = Vt_data;
            }

            // CashIcCard_div=1 이면 현금/IC 전용 카드.
            // 그 외 값이면 일반 결제수단.
            if (CashIcCard_div == "1")
            {
                P17_retVal = 1;
            }
            else
            {
                P17_retVal = 2;
            }

            return P17_retVal;
        }
    }
}
