// 명세표 인쇄(ReceiptPrint)의 도움 함수와 상수: 양식 파일들이 부르지만 어느 파일에도 없던 것을 그 호출부에서 옮겨 적음.
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using J3Main.DbObject;

namespace J3Main.BaseClasses
{
    /// <summary>명세표 인쇄에 쓰는 코드값</summary>
    public static class DbConstList
    {
        /// <summary>명세표 옵션의 바코드종류: 4 = 규격 바코드 그림(용량포함형)</summary>
        public enum BarCodeType { MX_Code = 4 }

        /// <summary>code_dictionary 구분: 6 = 입금카드(입금 구분 이름)</summary>
        public enum CodeDictionaryID { 입금카드 = 6 }
    }

    public partial class ReceiptPrint
    {
        /// <summary>반절 인쇄 위치 (PrintA4HalfPaperUpDown): 0 위아래 모두, 1 위만, 2 아래만</summary>
        private enum PaperUpDown { Both = 0, Up = 1, Down = 2 }

        /// <summary>공급받는자 전화 위치 (PrintToTelLoc): 0 위(왼쪽), 1 아래(오른쪽), 2 둘 다</summary>
        private enum PrintToTelLoc { ToTelLeft = 0, ToTelRight = 1, ToTelLeftFromTelRight = 2 }

        /// <summary>공급자 전화 위치 (PrintFromTelLoc): 0 아래(왼쪽), 1 위(오른쪽), 2 둘 다</summary>
        private enum PrintFromTelLoc { FromTelLeft = 0, FromTelRight = 1, ToTelLeftFromTelRight = 2 }

        /// <summary>
        /// 도트(DOT10) 명세표의 전화 표시: 0 없음, 1 보내는 사람, 2 받는 사람, 3 둘 다
        /// </summary>
        private int Cal_DOT10_PrintTel_Pos(bool _isPrintFromTel, bool _isPrintToTel)
        {
            return (_isPrintFromTel ? 1 : 0) + (_isPrintToTel ? 2 : 0);
        }

        /// <summary>
        /// 반폭 용지 (양식 20 파랑선 / 21): 반폭 명세표와 같은 그림; 선 색은 부르는 쪽이 정한다.
        /// </summary>
        private void ReceiptPrintA4Half_Xoehd(PrintPreviewWindow _win, bool _isDrawForm, int _productLineNumber = 15)
        {
            ReceiptPrintA4Half(_win, _isDrawForm, _productLineNumber);
        }

        /// <summary>
        /// 공급받는자 이름 뒤에 붙일 현장(프로젝트)명: 이름이 있으면 괄호로 떼어 붙이고, 없으면 빈 글.
        /// </summary>
        private string getPrintProjectName(string _constName)
        {
            return string.IsNullOrWhiteSpace(_constName) ? string.Empty : " (" + _constName.Trim() + ")";
        }

        /// <summary>
        /// 이 거래처에 이 상품을 이 줄의 거래일 전에 마지막으로 판 단가 (ReceiptManageUC의 preprice와 같은 조회).
        /// _isPriceChange (비고 유형 4, 거래처별 최종판매가): 매출가변동표시유형(PrevSalePrice)이 0이 아니면
        /// 값 대신 변동 표시 (이전 판매 없음 "신규", 올랐으면 "인상", 내렸으면 "▼", 같으면 빈 글).
        /// 비고 유형 7(이전판매가)은 단가를 그대로 보인다.
        /// </summary>
        private string GetPrevSalePrice(ToInfo _to, ProductInfo _prod, bool _isPriceChange)
        {
            int ccode = GMod.ConvertToInt(_to.Code);
            if (_prod.Code == 1 || ccode <= 0)
                return string.Empty;

            DateTime dealdate;
            if (!DateTime.TryParse(_prod.Dealdate, out dealdate))
                dealdate = DateTime.Today.AddDays(1);

            string sql = "SELECT sd.price FROM sale_m AS sm INNER JOIN sale_d AS sd ON sm.midx = sd.midx" +
                " WHERE sd.slip_type = 0 AND sm.ccode = @ccode AND sd.pcode = @pcode AND sm.dealdate < @dealdate" +
                " ORDER BY sm.dealdate DESC, sm.dealnum DESC LIMIT 1";
            object value = GVar.Db.ExecuteScalarObject(sql, new DbParameter[] {
                GVar.Db.CreateDbParameter("@ccode", ccode),
                GVar.Db.CreateDbParameter("@pcode", _prod.Code),
                GVar.Db.CreateDbParameter("@dealdate", dealdate.Date) });
            double prevPrice = (value == null || value == DBNull.Value) ? 0 : Convert.ToDouble(value);

            if (_isPriceChange && m_receiptOptions.PrevSalePrice != 0)
            {
                if (prevPrice == 0) return "신규";
                if (prevPrice < _prod.Price) return "인상";
                if (prevPrice > _prod.Price) return "▼";
                return string.Empty;
            }
            if (prevPrice == 0)
                return string.Empty;
            return string.Format("{0:#,##0.##########}", Math.Round(prevPrice, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// 복합결제 입금 목록: 입금 번호(receive.nidx, 쉼표로 구분)마다 한 줄 —
        /// 0 거래일시, 1 입금액, 2 입금구분(dealtype), 3 입금 표시 (한 건 입금과 같은 "[ 입  금(현금)]" 꼴).
        /// </summary>
        private DataTable GetReceiveInfo(string _nidxs)
        {
            DataTable result = new DataTable();
            result.Columns.Add("dealdate", typeof(string));
            result.Columns.Add("amount", typeof(double));
            result.Columns.Add("dealtype", typeof(int));
            result.Columns.Add("title", typeof(string));

            string[] parts = (_nidxs ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return result;

            DbParameter[] prms = new DbParameter[parts.Length];
            string[] names = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                names[i] = "@n" + i;
                prms[i] = GVar.Db.CreateDbParameter(names[i], GMod.ConvertToInt(parts[i].Trim()));
            }
            DataTable rows = GVar.Db.GetDataTable("SELECT r.dealtype, b.name, r.amount, r.usepoint, r.dealdate FROM receive AS r" +
                " LEFT JOIN bankbook AS bb ON r.bankbook_code = bb.nidx LEFT JOIN bank AS b ON bb.bankcode = b.code" +
                " WHERE r.nidx IN (" + string.Join(", ", names) + ") ORDER BY r.dealdate, r.nidx", prms);
            if (rows == null)
                return result;

            foreach (DataRow row in rows.Rows)
            {
                string dealtype = row["dealtype"].ToString();
                string title;
                if (row["amount"].ToString() == "0" && row["usepoint"].ToString() != "0")
                    title = "[ 입  금(포인트)]";
                else if (dealtype == "0")
                    title = "[ 입  금(현금)]";
                else if (dealtype == "1")
                    title = "[ 입  금(카드)]";
                else if (dealtype == "2")
                    title = "[ 입  금(통장 " + row["name"].ToString() + ")]";
                else
                    title = "[ 입  금(" + CodeDciotionaryTable.GetNameOrCode(GVar.Db, (int)DbConstList.CodeDictionaryID.입금카드, dealtype) + ")]";

                // 호출부는 0열에서 Substring(5, 6) (월-일)을 잘라 쓴다: 날짜와 시각을 함께 적는다.
                DateTime date;
                string dateText = DateTime.TryParse(row["dealdate"].ToString(), out date) ? date.ToString("yyyy-MM-dd HH:mm:ss") : row["dealdate"].ToString().PadRight(11);
                result.Rows.Add(dateText, GMod.ConvertToDouble(row["amount"]), GMod.ConvertToInt(dealtype), title);
            }
            return result;
        }

        /// <summary>
        /// 사용자 양식 한 칸의 정렬: 수량, 단가, 금액 열은 오른쪽, 번호와 단위는 가운데, 나머지는 왼쪽.
        /// </summary>
        private TextAlignment sResultTextAlignment(string _colName)
        {
            switch (_colName)
            {
                case "qty": case "price": case "amount": case "vat": case "sum_amount": case "sup_amt": case "dc":
                case "preprice": case "packqty": case "boxqty": case "bowlpackqty": case "bowlqty": case "pceqty":
                    return TextAlignment.Right;
                case "number": case "unit":
                    return TextAlignment.Center;
                default:
                    return TextAlignment.Left;
            }
        }

        /// <summary>
        /// 사용자 양식(ReceiptFormOptionWindow의 인쇄 열) 한 칸에 찍을 글: 열 이름(FieldName)마다 품목의 값.
        /// 금액은 다른 양식처럼 자릿수 옵션으로 반올림하고, 0은 IsShowZeroAmount일 때만 찍으며,
        /// 금액을 찍지 않는 거래처(AddonBrinelix1937Yn의 NoPrintAmt)는 비운다. 세액 열은 비고 유형(PrintVatRemarksType)을 따른다.
        /// </summary>
        private string sResultPrintData(ProductInfo _info, string _colName, PrintPreviewWindow _win, ToInfo _to, int _productLineNumber)
        {
            bool noAmount = GVar.ConfigDB.AddonBrinelix1937Yn && _to.NoPrintAmt == 1;
            Func<double, int, string> num = (v, dec) =>
                (v == 0 && !m_receiptOptions.IsShowZeroAmount) ? string.Empty : _win.SetComma(Math.Round(v, dec, MidpointRounding.AwayFromZero).ToString());
            Func<double, string> amt = v => noAmount ? string.Empty : num(v, GVar.ConfigDB.OptAmtDecNum);

            switch (_colName)
            {
                case "pname": return _info.Name;
                case "pnorm": return _info.Norm;
                case "pname_pnorm": return string.IsNullOrEmpty(_info.Norm) ? _info.Name : _info.Name + " [" + _info.Norm + "]";
                case "unit": return _info.Unit;
                case "qty":
                    if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse)
                    {
                        // "박스/낱개(합계)" 또는 "박스/볼/낱개(합계)" — 고정 양식과 같은 꼴
                        string box = (m_receiptOptions.IsBoxZeroView || _info.BoxQty != 0) ? _info.BoxQty.ToString() : string.Empty;
                        string bowl = (m_receiptOptions.IsBowlZeroView || _info.BowlQty != 0) ? _info.BowlQty.ToString() : string.Empty;
                        string pce = (m_receiptOptions.IsPceZeroView || _info.PceQty != 0) ? _info.PceQty.ToString() : string.Empty;
                        if (box == string.Empty && (!GVar.IsBowlUse || bowl == string.Empty))
                            return _info.Qty.ToString();
                        return box + "/" + (GVar.IsBowlUse ? bowl + "/" : string.Empty) + pce + "(" + _info.Qty + ")";
                    }
                    return _info.Qty == 0 ? string.Empty : _win.SetComma(Math.Round(_info.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
                case "price": return noAmount ? string.Empty : num(_info.Price, GVar.ConfigDB.OptPriceDecNum);
                case "amount": return amt(m_receiptOptions.IsAddVat ? _info.Amount + _info.Vat : _info.Amount);
                case "sup_amt": return amt(_info.Amount);
                case "sum_amount": return amt(_info.Amount + _info.Vat);
                case "dc": return amt(_info.Dc);
                case "vat":
                    switch (m_receiptOptions.PrintVatRemarksType)
                    {
                        case 0: return amt(_info.Vat);
                        case 4: return GetPrevSalePrice(_to, _info, true);
                        case 5: return _info.DetConstName;
                        case 6: return _info.VatBarcode;
                        case 7: return GetPrevSalePrice(_to, _info, false);
                        case 8: return _info.CustProductBigo;
                        default: return _info.Remarks;
                    }
                case "remarks": return _info.Remarks;
                case "prod_remarks": return _info.PRemarks;
                case "prod_bcode": return _info.Barcode_Only;
                case "code2": return _info.Barcode.Trim();
                case "number": return _info.Code.ToString();
                case "loadplace": return _info.LoadPlace;
                case "boxqty": return num(_info.BoxQty, GVar.ConfigDB.OptQtyDecNum);
                case "pceqty": return num(_info.PceQty, GVar.ConfigDB.OptQtyDecNum);
                case "bowlqty": return num(_info.BowlQty, GVar.ConfigDB.OptQtyDecNum);
                case "packqty": return num(_info.PackQty, GVar.ConfigDB.OptQtyDecNum);
                case "bowlpackqty": return num(_info.BowlPackQty, GVar.ConfigDB.OptQtyDecNum);
                case "preprice": return noAmount ? string.Empty : num(_info.PrePrice, GVar.ConfigDB.OptPriceDecNum);
                case "serialno": return _info.SerialNo;
                case "color_name": return _info.ColorName;
                case "animal_no": return _info.AnimalTrace;
                case "grade": return _info.Grade;
                case "rcpersalarycode": return _info.SalaryCode;
                case "maker_name": return _info.Production;
                case "user_define1": return _info.UserDefine1;
                case "user_define2": return _info.UserDefine2;
                case "user_define3": return _info.UserDefine3;
                case "user_define4": return _info.UserDefine4;
                case "user_define5": return _info.UserDefine5;
                case "user_define6": return _info.UserDefine6;
                case "user_define7": return _info.UserDefine7;
                case "user_define8": return _info.UserDefine8;
                case "user_define9": return _info.UserDefine9;
                case "user_define10": return _info.UserDefine10;
                default: return string.Empty;
            }
        }
    }
}
