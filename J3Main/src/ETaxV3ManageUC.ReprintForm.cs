/*
 * Builds a MySQL query for one sales tax invoice and draws the empty printed form that the invoice
 * is laid onto. Print_SQL fills the shared m_dtTable with one row per selected detail line, and
 * the header, customer, office and totals columns repeat on each row. Print_Background then reads
 * only the first row of that table to choose the title wording and whether tax-amount columns are
 * drawn, so Print_SQL must run first and return at least one row. Print_Background draws two
 * stacked copies of the same grid on the preview window's document, separated by a dashed line. It
 * places no field values itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace J3Main
{
    public partial class ETaxV3ManageUC : MdiChildCommon
    {
        /// <summary>
        /// Reduces a comma-separated sequence list to numbers only, so the result can be spliced
        /// into the SQL IN lists of Print_SQL. Each piece is trimmed and kept only if it parses as
        /// a long, then rewritten from the parsed value. For example, " 3, x,07," becomes "3,7":
        /// "x" and the trailing empty piece fail to parse, and "07" is reformatted as 7. Values
        /// beyond the long range also fail and are dropped. Negative numbers such as "-2" are kept.
        /// </summary>
        static string SafeSeqList(string _seq)
        {
            // Null or empty input returns "" before Split is reached, since calling Split on null
            // would throw.
            if (string.IsNullOrEmpty(_seq)) { return ""; }

            List<string> _parts = new List<string>();
            foreach (string _part in _seq.Split(','))
            {
                long _num;
                // The text written back is the parsed number's ToString, not the original piece,
                // so whitespace and leading zeros never reach the query.
                if (long.TryParse(_part.Trim(), out _num)) { _parts.Add(_num.ToString()); }
            }
            // When no piece parses, the result is the empty string, the same as for empty input.
            return string.Join(",", _parts.ToArray());
        }

        /// <summary>
        /// Loads the rows to print for invoice _midx into m_dtTable. With _print_type false, only
        /// detail rows whose seq is in _seq are selected, and the totals are summed over those same
        /// rows. With _print_type true, _seq is ignored: every detail row of the invoice is
        /// selected and summed. The integer id and the cleaned sequence list are concatenated into
        /// the SQL text rather than passed as parameters.
        /// </summary>
        void Print_SQL(int _midx, string _seq = "", bool _print_type = false)
        {
            // Reads a PC-level config value that defaults to "False". bool.Parse throws if the
            // stored text is neither "True" nor "False" (case-insensitive). When the value is
            // true, the zip code is left out of both address columns built below.
            bool zipcodeTrade = bool.Parse(GVar.ConfigPC.GetValue("세금계산서_우편번호생략", false.ToString()));

            // Cleaning happens before any concatenation, so only digits, minus signs and commas
            // from _seq reach the IN lists.
            _seq = SafeSeqList(_seq);

            string _sql = string.Empty;



            // The select list mixes display strings formatted in SQL with raw numbers; the aliases
            // are the column names the result table exposes.
            _sql = " select "; 
            _sql = _sql + " a.midx, a.ocode, a.ccode, a.blank, ";
            // MySQL LPAD pads on the left with '0' to the given length, so taxsn 42 reads
            // "000042", and a longer value is cut to its first six characters. The two book
            // numbers below follow the same rule with width three.
            _sql = _sql + " lpad(a.taxsn,6,0) as taxsn, ";
            _sql = _sql + " lpad(a.bookno1,3,0) as bookno1, ";
            _sql = _sql + " lpad(a.bookno2,3,0) as bookno2, ";
            // A receipt flag of 0 maps to one label; any other value, including any other non-zero
            // number, maps to the other label.
            _sql = _sql + " case a.recved_yn when 0 then '청구' else '영수' end as recved_name, ";
            _sql = _sql + " a.remarks, ";
            // The write date is split into separate year, month and day strings; %m and %d always
            // give two digits.
            _sql = _sql + " date_format(a.writedate,'%Y') AS writeyear,  ";
            _sql = _sql + " date_format(a.writedate,'%m') AS writemonth, ";
            _sql = _sql + " date_format(a.writedate,'%d') AS writeyday, ";
            // The deal date comes from the detail row, so it can differ per printed line, while
            // the write date comes from the header.
            _sql = _sql + " date_format(b.dealdate,'%m/%d') as dealdate, ";
            _sql = _sql + " date_format(b.dealdate,'%m') as dealmonth, ";
            // Line-item amounts come straight from the detail table and, unlike the totals, are
            // returned unrounded.
            _sql = _sql + " b.pname, b.pnorm, b.unit, b.qty, b.price, b.sup_amt, b.vat, ";
            // Totals come from derived table e. round() drops fractions before the value is padded
            // with spaces to a fixed width: total_sup 1234567.4 becomes "    1234567" (eleven
            // characters), and total_vat is padded to ten.
            _sql = _sql + " lpad(round(e.total_sup), 11,' ') as total_sup, ";
            _sql = _sql + " lpad(round(e.total_vat), 10,' ') as total_vat, ";
            // The grand total is the sum of the two rounded numbers, not of the padded strings:
            // 1234567.4 and 123456.7 give 1234567 + 123457 = 1358024.
            _sql = _sql + " round(e.total_sup) + round(e.total_vat) as total, ";
            _sql = _sql + " c.comp_sn, c.comp_name, c.ceo_name, ";
            if (zipcodeTrade)
            {
                // CONCAT joins the parts with no separator. In MySQL it returns NULL if any part
                // is NULL, so one missing address part blanks the whole addr.
                _sql = _sql + " CONCAT(c.addr_m, c.addr_d) as addr, ";
            }
            else
            {
                _sql = _sql + " CONCAT(c.zipcode, c.addr_m, c.addr_d) as addr, ";
            }
            _sql = _sql + " c.biz_status, c.biz_item, ";
            // Both staff names come from LEFT JOINs, so they are NULL when the customer's charge
            // code has no matching employee, and the row is still kept.
            _sql = _sql + " c.telno, c.hpno, c.faxno, c.email, c.charge_code, c.charge_code2, g.name as  charge_name, h.name as charge_name2, ";
            // Office columns get an "o" prefix so they don't collide with the customer columns of
            // the same name in the result table.
            _sql = _sql + " f.comp_sn as ocomp_sn, f.comp_name as ocomp_name, f.ceo_name as oceo_name,  ";
            if (zipcodeTrade)
            {
                // The office address follows the same zip-code choice as the customer address.
                _sql = _sql + " CONCAT(f.addr_m, f.addr_d) as oaddr, ";
            }
            else
            {
                _sql = _sql + " CONCAT(f.zipcode, f.addr_m, f.addr_d) as oaddr, ";
            }
            _sql = _sql + " f.biz_status as obiz_status, f.biz_item as obiz_item, ";
            _sql = _sql + " f.telno1 as otelno1, f.telno2 as otelno2, f.faxno as ofaxno, f.hpno as ohpno, f.tax_charge_name, f.tax_charge_hpno, f.tax_charge_email, ";
            _sql = _sql + " a.etax_appv_no, a.cng_reason, a.tax_type";

            // The six opening parentheses are closed one per join: b, c, g and h here, then e and
            // f in whichever branch runs. Adding or removing a join means changing this count too.
            _sql = _sql + " from ((((((sale_tax_m as a ";                
            // The inner join to the detail table yields one result row per detail line, each
            // carrying the header, customer and office columns again.
            _sql = _sql + " inner join sale_tax_d as b on a.midx = b.midx) ";
            // This is an inner join, so an invoice whose customer code has no customers row
            // returns no rows at all.
            _sql = _sql + " inner join customers as c on a.ccode = c.code) ";
            _sql = _sql + " LEFT JOIN employees as g on c.charge_code = g.code) ";
            _sql = _sql + " LEFT JOIN employees as h on c.charge_code2 = h.code) ";
            
            // Each branch finishes the join chain, closing the last two parentheses, and adds its
            // own WHERE clause.
            if (!_print_type)
            {
                // Derived table e is grouped by midx, giving one totals row per invoice. Filtering
                // it by the same seq list as the outer WHERE keeps the printed totals equal to the
                // sum of the printed lines.
                _sql = _sql + " inner join (select midx, sum(sup_amt) as total_sup, sum(vat) as total_vat from sale_tax_d ";
                _sql = _sql + " where " + "midx = " + _midx.ToString() + " and seq in (" + _seq + ")";
                _sql = _sql + " group by midx) as e on a.midx = e.midx) ";
                // The office join is also an inner join, so an invoice whose office code is
                // missing returns nothing.
                _sql = _sql + " inner join offices as f on a.ocode = f.code) ";
                _sql = _sql + " where " + "a.midx = " + _midx.ToString() + " and b.seq in (" + _seq + ") ";
            }
            else
            {
                // Unfiltered totals: the sums cover every detail row of the invoice.
                _sql = _sql + " inner join (select midx, sum(sup_amt) as total_sup, sum(vat) as total_vat from sale_tax_d ";
                _sql = _sql + " where " + "midx = " + _midx.ToString();
                _sql = _sql + " group by midx) as e on a.midx = e.midx) ";
                _sql = _sql + " inner join offices as f on a.ocode = f.code) ";
                // Only the header id filters here, so every detail row of the invoice is returned.
                _sql = _sql + " where " + "a.midx  = " + _midx.ToString();
            }

            
            // The previous table is disposed before the field is replaced, because each call
            // builds a new table.
            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(_sql, true, false);

        }

        /// <summary>
        /// Draws the fixed grid and captions of the invoice form onto the current page of _wnd,
        /// twice per page. The first row of m_dtTable decides the title and whether the tax-amount
        /// columns appear. m_iPaperStyle decides colours and title layout. m_sBankAccount and
        /// b_BottomMjView add optional text. m_dLeftMargin and m_dUpMargin shift the whole drawing.
        /// </summary>
        void Print_Background(PrintPreviewWindow _wnd)
        {
            string app_type = string.Empty;
            bool ver_1 = false;

            // Rows[0] throws on an empty table. Only the first row is needed because the header
            // columns repeat on every row.
            System.Data.DataRow drSubMain = m_dtTable.Rows[0];

            // A non-empty approval number marks an electronic invoice, and a change reason on top
            // of it marks an amended one. A NULL column gives "" through DBNull.ToString, so it
            // counts as empty.
            if (drSubMain["etax_appv_no"].ToString() != "")
            {
                if (drSubMain["cng_reason"].ToString() != "")
                {
                    app_type = "수정 전자";
                }
                else
                {
                    app_type = "전자";
                }
            }
            else
            {
                app_type = "";
            }

            // tax_type 0 selects the plain layout without tax-amount columns; any other number
            // selects the layout with a tax-amount block. int.Parse throws on a NULL or
            // non-numeric value.
            if (int.Parse(drSubMain["tax_type"].ToString()) == 0) { ver_1 = false; }
            else { ver_1 = true; }

            System.Windows.Media.Color _color;

            // Paper style 1 uses full red for the first copy, and any other style uses light pink.
            // The second copy switches to blue or light blue inside the loop.
            if (m_iPaperStyle == 1)
            {
                _color = System.Windows.Media.Colors.Red;
            }
            else
            {
                _color = System.Windows.Media.Colors.LightPink;
            }

            // Origin of the first copy before margins are added. Every later coordinate is an
            // offset from _lineStartX and _lineStartY, so the margins move the whole form.
            double _lineStartX = 25.0;
            double _lineStartY = 8.0;
            // Distance between the tops of the two copies. With zero margins the first box runs
            // from Y 8 to 130, the dashed cut line sits at 148, and the second box runs from 156
            // to 278.
            double _shift = 148.0;

            _lineStartX += m_dLeftMargin;
            _lineStartY += m_dUpMargin;


            // Draws the dashed separator as a horizontal line at _lineStartY + 140, from X 0 to
            // _lineStartX + 185. Its ends pass through PrintPreviewWindow.Mm2Pixel, unlike the
            // _wnd.Line calls below. The coordinates don't depend on i, so each pass adds the same
            // line, once per 100 units of canvas width.
            for (double i = 100.0; i < _wnd.pageCanvas.Width; i += 100.0)
            {
                System.Windows.Shapes.Line _vertLine = new System.Windows.Shapes.Line();

                _vertLine.X1 = PrintPreviewWindow.Mm2Pixel(0);
                _vertLine.Y1 = PrintPreviewWindow.Mm2Pixel(_lineStartY + 140d);
                _vertLine.X2 = PrintPreviewWindow.Mm2Pixel(_lineStartX + 185.0); ;
                _vertLine.Y2 = PrintPreviewWindow.Mm2Pixel(_lineStartY + 140d);

                _vertLine.Stroke = System.Windows.Media.Brushes.Black;
                _vertLine.StrokeDashArray = System.Windows.Media.DoubleCollection.Parse("4, 3");
                _wnd.Document.AddLine(_vertLine);
            }



            // The page number is printed once, above the first copy, from the zero-based page
            // index plus one.
            _wnd.Document.AddText(_wnd.Text(_lineStartX, _lineStartY - 5, "페이지넘버 : " + (_wnd.Document.CurrentPageIndex + 1).ToString(), _color, 10, false));

            //Print
            for (int _cnt = 0; _cnt < 2; _cnt++)
            {
                // Pass 0 draws the upper copy and pass 1 the lower. The shift and colour change
                // apply once, and _lineStartY stays shifted for the rest of the method.
                if (_cnt == 1)
                {
                    _lineStartY += _shift;
                    if (m_iPaperStyle == 1)
                    {
                        _color = System.Windows.Media.Colors.Blue;
                    }
                    else
                    {
                        _color = System.Windows.Media.Colors.LightBlue;
                    }
                }

                // Bank account text appears only above the lower copy, and only when the account
                // string is non-empty.
                if ((_cnt == 1) && (m_sBankAccount != ""))
                {
                    _wnd.Document.AddText(_wnd.Text(_lineStartX, _lineStartY - 5, "계좌번호 : " + m_sBankAccount, _color, 10, false));
                }


                //1줄 가로
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY, _lineStartX + 172.5, _lineStartY, _color, 2));

                //2줄 가로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 122, _lineStartX + 172.5, _lineStartY + 122, _color, 2));

                //1줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY, _lineStartX, _lineStartY + 122, _color, 2));

                //3줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 172.5, _lineStartY, _lineStartX + 172.5, _lineStartY + 122, _color, 2));

                //4줄 세로
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 147, _lineStartY, _lineStartX + 147, _lineStartY + 13, _color, 1));

                //5줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 160, _lineStartY, _lineStartX + 160, _lineStartY + 13, _color, 1));

                //6줄 가로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 147, _lineStartY + 6.5, _lineStartX + 172.5, _lineStartY + 6.5, _color, 1));

                //7줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 151.5, _lineStartY + 6.5, _lineStartX + 151.5, _lineStartY + 13, _color, 1));

                //8줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 155.5, _lineStartY + 6.5, _lineStartX + 155.5, _lineStartY + 13, _color, 1));

                //9줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 164, _lineStartY + 6.5, _lineStartX + 164, _lineStartY + 13, _color, 1));

                //10줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 168, _lineStartY + 6.5, _lineStartX + 168, _lineStartY + 13, _color, 1));

                //11줄 가로
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 13, _lineStartX + 172.5, _lineStartY + 13, _color, 1));

                //계산서
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 1, _lineStartY + 8.5, "(별지 제11호 서식)", _color, 10, false));

                //기본 글자 크기
                if (m_iPaperStyle == 0)
                {
                    //전자,수정전자여부
                    if (app_type == "수정 전자")
                    {
                        // In style 0 the electronic or amended label is printed in black as
                        // separate text before the title. It starts at +12 for the amended label
                        // and at +25 otherwise, including when app_type is "" and nothing visible
                        // is drawn.
                        _wnd.Document.AddText(_wnd.Text(_lineStartX + 12, _lineStartY + 3, app_type, System.Windows.Media.Colors.Black, 21, true));
                    }
                    else
                    {
                        _wnd.Document.AddText(_wnd.Text(_lineStartX + 25, _lineStartY + 3, app_type, System.Windows.Media.Colors.Black, 21, true));
                    }

                    // In style 0 the coloured title always starts at +36; only its wording changes
                    // with tax_type.
                    if (ver_1 == false)
                    {
                        _wnd.Document.AddText(_wnd.Text(_lineStartX + 36, _lineStartY + 3, "계       산       서", _color, 21, true));
                    }
                    else
                    {
                        _wnd.Document.AddText(_wnd.Text(_lineStartX + 36, _lineStartY + 3, "세  금  계  산  서", _color, 21, true));
                    }
                }
                else
                {
                    // Other paper styles fold the electronic or amended wording into the coloured
                    // title, and the start moves left for the longer titles: +29 and +32 on the
                    // plain form, +18 and +21 on the tax form, +36 when neither applies.
                    if (ver_1 == false)
                    {
                        //전자,수정전자여부
                        if (app_type == "수정 전자")
                        {
                            _wnd.Document.AddText(_wnd.Text(_lineStartX + 29, _lineStartY + 3, "수 정 전 자 계  산  서", _color, 21, true));
                        }
                        else if (app_type == "전자")
                        {
                            _wnd.Document.AddText(_wnd.Text(_lineStartX + 32, _lineStartY + 3, "전   자   계   산   서", _color, 21, true));
                        }
                        else
                        {
                            _wnd.Document.AddText(_wnd.Text(_lineStartX + 36, _lineStartY + 3, "계       산       서", _color, 21, true));
                        }
                    }
                    else
                    {
                        //전자,수정전자여부
                        if (app_type == "수정 전자")
                        {
                            _wnd.Document.AddText(_wnd.Text(_lineStartX + 18, _lineStartY + 3, "수 정 전 자 세 금 계 산 서", _color, 21, true));
                        }
                        else if (app_type == "전자")
                        {
                            _wnd.Document.AddText(_wnd.Text(_lineStartX + 21, _lineStartY + 3, "전  자  세  금  계  산  서", _color, 21, true));
                        }
                        else
                        {
                            _wnd.Document.AddText(_wnd.Text(_lineStartX + 36, _lineStartY + 3, "세  금  계  산  서", _color, 21, true));
                        }
                    }
                }

                // Opening parenthesis of the copy label; the label text and the closing
                // parenthesis depend on the pass.
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 83.5, _lineStartY + 3, "(", _color, 21, true));
                // The first copy gets the supplier-side label and the second the receiver-side
                // one. The second copy's closing parenthesis sits at +106.5 instead of +104.5.
                if (_cnt == 0)
                {
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 86, _lineStartY + 2, "공  급  자", _color, 15, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 86, _lineStartY + 6.5, "보  관  용", _color, 15, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 104.5, _lineStartY + 3, ")", _color, 21, true));
                }
                else
                {
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 86, _lineStartY + 2, "공급받는자", _color, 15, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 85.8, _lineStartY + 6.5, "보   관   용", _color, 15, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 106.5, _lineStartY + 3, ")", _color, 21, true));
                }

                // Captions for the small book and serial number grid at the top right, which spans
                // +147 to +172.5 across the 13-high top band.
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 131.5, _lineStartY + 0.5, "책 번 호", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 131.5, _lineStartY + 7, "일련번호", _color, 13.1, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 156, _lineStartY + 0.5, "권", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 168.5, _lineStartY + 0.5, "호", _color, 14, false));

                //작은 구역

                //12줄 가로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 5.5, _lineStartY + 13, _lineStartX + 84.5, _lineStartY + 13, _color, 2));

                //13줄 가로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 5.5, _lineStartY + 13 + (8.5 * 2), _lineStartX + 84.5, _lineStartY + 13 + (8.5 * 2), _color, 2));

                // Row height of the two party blocks. The loop draws thin lines at 13, 21.5, 30
                // and 38.5 below the top, and the bold lines at 13 and 30 frame the first two
                // rows.
                double _plus_value = 8.5;
                //14~17줄 가로
                for (int i = 0; i < 4; i++)
                {
                    _wnd.Document.AddLine(_wnd.Line(_lineStartX + 5.5, _lineStartY + 13 + (_plus_value * i), _lineStartX + 84.5, _lineStartY + 13 + (_plus_value * i), _color, 1));
                }

                //18줄 가로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 90, _lineStartY + 13, _lineStartX + 172.5, _lineStartY + 13, _color, 2));

                //19줄 가로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 90, _lineStartY + 13 + (8.5 * 2), _lineStartX + 172.5, _lineStartY + 13 + (8.5 * 2), _color, 2));

                //20~23줄 가로
                for (int i = 0; i < 4; i++)
                {
                    // The same four row lines for the receiver block, which spans +90 to +172.5.
                    _wnd.Document.AddLine(_wnd.Line(_lineStartX + 90, _lineStartY + 13 + (_plus_value * i), _lineStartX + 172.5, _lineStartY + 13 + (_plus_value * i), _color, 1));
                }

                //24줄 가로
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 46.5, _lineStartX + 172.5, _lineStartY + 46.5, _color, 1));

                //25줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 5.5, _lineStartY + 13, _lineStartX + 5.5, _lineStartY + 13 + (8.5 * 2), _color, 2));

                //26줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 84.5, _lineStartY + 13, _lineStartX + 84.5, _lineStartY + 13 + (8.5 * 2), _color, 2));

                //27줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 5.5, _lineStartY + 13, _lineStartX + 5.5, _lineStartY + 46.5, _color, 1));

                //28줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 21, _lineStartY + 13, _lineStartX + 21, _lineStartY + 46.5, _color, 1));

                //29줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 48.5, _lineStartY + 38.3, _lineStartX + 48.5, _lineStartY + 46.5, _color, 1));

                //30줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 53, _lineStartY + 38.3, _lineStartX + 53, _lineStartY + 46.5, _color, 1));

                //31줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 59, _lineStartY + 21.5, _lineStartX + 59, _lineStartY + 30, _color, 1));

                //32줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 63.5, _lineStartY + 21.5, _lineStartX + 63.5, _lineStartY + 30, _color, 1));

                //33줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 84.5, _lineStartY + 13, _lineStartX + 84.5, _lineStartY + 46.5, _color, 1));

                //34줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 90, _lineStartY + 13, _lineStartX + 90, _lineStartY + 13 + (8.5 * 2), _color, 2));

                //35줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 90, _lineStartY + 13, _lineStartX + 90, _lineStartY + 46.5, _color, 1));


                //36줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 106, _lineStartY + 13, _lineStartX + 106, _lineStartY + 46.5, _color, 1));

                //37줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 133, _lineStartY + 38.3, _lineStartX + 133, _lineStartY + 46.5, _color, 1));

                //38줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 137.5, _lineStartY + 38.3, _lineStartX + 137.5, _lineStartY + 46.5, _color, 1));

                //38줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 144, _lineStartY + 21.5, _lineStartX + 144, _lineStartY + 30, _color, 1));

                //39줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 148.5, _lineStartY + 21.5, _lineStartX + 148.5, _lineStartY + 30, _color, 1));

                //40줄 세로 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 172.5, _lineStartY + 13, _lineStartX + 172.5, _lineStartY + 46.5, _color, 1));

                //공급자, 공급받는자
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 1, _lineStartY + 17, "공", _color, 14, false));
                // The side caption is written one character per text call, stacked downward in
                // 10-unit steps from +17.
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 1, _lineStartY + 27, "급", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 1, _lineStartY + 37, "자", _color, 14, false));

                // Row captions of the supplier block sit in the column between the verticals at
                // +5.5 and +21.
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 6, _lineStartY + 14.5, "등록번호", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 6.3, _lineStartY + 21, "상     호", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 6.7, _lineStartY + 25, "(법인명)", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 6.3, _lineStartY + 29.8, "사 업 장", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 6.7, _lineStartY + 33.8, "주    소", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 6.3, _lineStartY + 39.8, "업     태", _color, 14, false));

                // The name caption sits between the verticals at +59 and +63.5, and the seal mark
                // follows at +79.5 in smaller type.
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 59.3, _lineStartY + 21, "성", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 59.3, _lineStartY + 25, "명", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 79.5, _lineStartY + 23.5, "(인)", _color, 10, false));

                // The item caption fits between the verticals at +48.5 and +53 in the last row.
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 49, _lineStartY + 37.9, "종", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 49, _lineStartY + 41.9, "목", _color, 14, false));

                // The receiver caption uses five stacked characters in 5-unit steps, against three
                // in 10-unit steps for the supplier, within the same 13 to 46.5 band.
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 85.5, _lineStartY + 17, "공", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 85.5, _lineStartY + 22, "급", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 85.5, _lineStartY + 27, "받", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 85.5, _lineStartY + 32, "는", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 85.5, _lineStartY + 37, "자", _color, 14, false));
                // Receiver block captions repeat the supplier ones shifted right by about 85.
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 90.7, _lineStartY + 14.5, "등록번호", _color, 14, false));

                _wnd.Document.AddText(_wnd.Text(_lineStartX + 91, _lineStartY + 21, "상     호", _color, 14, false));


                _wnd.Document.AddText(_wnd.Text(_lineStartX + 91.4, _lineStartY + 25, "(법인명)", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 91, _lineStartY + 29.8, "사 업 장", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 91.4, _lineStartY + 33.8, "주    소", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 91, _lineStartY + 39.8, "업     태", _color, 14, false));


                _wnd.Document.AddText(_wnd.Text(_lineStartX + 144.2, _lineStartY + 21, "성", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 144.2, _lineStartY + 25, "명", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 167, _lineStartY + 23.5, "(인)", _color, 10, false));

                _wnd.Document.AddText(_wnd.Text(_lineStartX + 133.5, _lineStartY + 37.9, "종", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 133.5, _lineStartY + 41.9, "목", _color, 14, false));

                // Bold frame of the date and amount band. It ends at +85.5 on the plain form and
                // at +127.6 when the tax-amount columns are present.
                if (!ver_1)
                {
                    _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 46.5, _lineStartX + 85.5, _lineStartY + 46.5, _color, 2));
                    _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 64, _lineStartX + 85.5, _lineStartY + 64, _color, 2));
                }
                else
                {
                    _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 46.5, _lineStartX + 127.6, _lineStartY + 46.5, _color, 2));
                    _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 64, _lineStartX + 127.6, _lineStartY + 64, _color, 2));
                }
                // The thin line at +51 splits the band's caption row from the digit-heading row
                // across the full width.
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 51, _lineStartX + 172.5, _lineStartY + 51, _color, 1));
                if (!ver_1)
                {
                    _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 55, _lineStartX + 85.5, _lineStartY + 55, _color, 1));
                }
                else
                {
                    _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 55, _lineStartX + 127.6, _lineStartY + 55, _color, 1));
                }
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 64, _lineStartX + 172.5, _lineStartY + 64, _color, 1));

                // Verticals for the year, month, day and blank-count columns. The one at +26.5
                // starts at 46.5 because it closes the date part in the caption row too.
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 9.5, _lineStartY + 51, _lineStartX + 9.5, _lineStartY + 64, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 18, _lineStartY + 51, _lineStartX + 18, _lineStartY + 64, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 26.5, _lineStartY + 46.5, _lineStartX + 26.5, _lineStartY + 64, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 39, _lineStartY + 51, _lineStartX + 39, _lineStartY + 64, _color, 1));
                // Width of one digit column. Line i sits at 43.5 + i × 4.2, so i = 10 lands at
                // 85.5, the edge of the supply amount, and i = 20 lands at 127.5, next to the bold
                // edge at 127.6.
                double _line_move_val = 4.2;
                if (!ver_1)
                {

                    // Plain form: eleven lines give ten digit cells. Only the last runs up to
                    // +46.5, so it also divides the caption row.
                    for (int i = 0; i < 11; i++)
                    {
                        if (i == 10)
                        {
                            _wnd.Document.AddLine(_wnd.Line(_lineStartX + 43.5 + (i * _line_move_val), _lineStartY + 46.5, _lineStartX + 43.5 + (i * _line_move_val), _lineStartY + 64, _color, 1));
                        }
                        else
                        {
                            _wnd.Document.AddLine(_wnd.Line(_lineStartX + 43.5 + (i * _line_move_val), _lineStartY + 51, _lineStartX + 43.5 + (i * _line_move_val), _lineStartY + 64, _color, 1));
                        }
                    }
                    _wnd.Document.AddLine(_wnd.Line(_lineStartX + 85.5, _lineStartY + 46.5, _lineStartX + 85.5, _lineStartY + 64, _color, 2));
                }
                else
                {
                    for (int i = 0; i < 21; i++)
                    {
                        if (i == 10 || i == 20)
                        {
                            _wnd.Document.AddLine(_wnd.Line(_lineStartX + 43.5 + (i * _line_move_val), _lineStartY + 46.5, _lineStartX + 43.5 + (i * _line_move_val), _lineStartY + 64, _color, 1));
                        }
                        else
                        {
                            _wnd.Document.AddLine(_wnd.Line(_lineStartX + 43.5 + (i * _line_move_val), _lineStartY + 51, _lineStartX + 43.5 + (i * _line_move_val), _lineStartY + 64, _color, 1));
                        }
                    }
                    _wnd.Document.AddLine(_wnd.Line(_lineStartX + 127.6, _lineStartY + 46.5, _lineStartX + 127.6, _lineStartY + 64, _color, 2));
                }


                // The date caption spans the year, month and day cells, whose captions sit at
                // +2.8, +11.7 and +20 on the second row.
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 6.3, _lineStartY + 46.2, "작     성", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 2.8, _lineStartY + 50.4, "년", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 11.7, _lineStartY + 50.4, "월", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 20, _lineStartY + 50.4, "일", _color, 14, false));

                _wnd.Document.AddText(_wnd.Text(_lineStartX + 40, _lineStartY + 46.2, "공     급     가     액", _color, 14, false));
                // The blank-count caption sits at +27.5, followed by eleven place-value captions
                // from +39.4 to +81.4 spaced about 4.2 apart to match the digit cells.
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 27.5, _lineStartY + 50.4, "공란수", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 39.4, _lineStartY + 50.4, "백", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 43.8, _lineStartY + 50.4, "십", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 48, _lineStartY + 50.4, "억", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 52.2, _lineStartY + 50.4, "천", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 56.4, _lineStartY + 50.4, "백", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 60.6, _lineStartY + 50.4, "십", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 65, _lineStartY + 50.4, "만", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 69.2, _lineStartY + 50.4, "천", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 73.3, _lineStartY + 50.4, "백", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 77.4, _lineStartY + 50.4, "십", _color, 14, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 81.4, _lineStartY + 50.4, "일", _color, 14, false));

                // The plain form fills the space after the supply amount with a remarks caption.
                // The tax form instead adds ten place-value captions for the tax amount and moves
                // remarks right to +140.
                if (!ver_1)
                {
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 110, _lineStartY + 46.2, "비                        고", _color, 14, false));
                }
                else
                {
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 85.8, _lineStartY + 50.4, "십", _color, 14, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 90, _lineStartY + 50.4, "억", _color, 14, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 94.2, _lineStartY + 50.4, "천", _color, 14, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 98.5, _lineStartY + 50.4, "백", _color, 14, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 102.5, _lineStartY + 50.4, "십", _color, 14, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 106.8, _lineStartY + 50.4, "만", _color, 14, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 111, _lineStartY + 50.4, "천", _color, 14, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 115.2, _lineStartY + 50.4, "백", _color, 14, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 119.3, _lineStartY + 50.4, "십", _color, 14, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 123.3, _lineStartY + 50.4, "일", _color, 14, false));

                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 96.5, _lineStartY + 46.2, "세          액", _color, 14, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 140, _lineStartY + 46.2, "비          고", _color, 14, false));
                }

                //가로선 
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 68, _lineStartX + 172.5, _lineStartY + 68, _color, 1));
                // The item table has a header row from 64 to 68, then five item rows each 8.5
                // high, ending at 110.5.
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 76.5, _lineStartX + 172.5, _lineStartY + 76.5, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 85, _lineStartX + 172.5, _lineStartY + 85, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 93.5, _lineStartX + 172.5, _lineStartY + 93.5, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 102, _lineStartX + 172.5, _lineStartY + 102, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 110.5, _lineStartX + 172.5, _lineStartY + 110.5, _color, 1));
                // The thin line at 114.5 splits the bottom band into caption and value rows only
                // up to +133.5; the part to its right holds the closing sentence.
                _wnd.Document.AddLine(_wnd.Line(_lineStartX, _lineStartY + 114.5, _lineStartX + 133.5, _lineStartY + 114.5, _color, 1));


                //세로선
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 10.9, _lineStartY + 64, _lineStartX + 10.9, _lineStartY + 110.5, _color, 1));
                // Together with +10.9 above, these verticals form the item columns: month/day,
                // item and spec, unit, quantity, unit price, supply amount, and a last column from
                // +143.
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 63.5, _lineStartY + 64, _lineStartX + 63.5, _lineStartY + 110.5, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 72, _lineStartY + 64, _lineStartX + 72, _lineStartY + 110.5, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 89.7, _lineStartY + 64, _lineStartX + 89.7, _lineStartY + 110.5, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 115, _lineStartY + 64, _lineStartX + 115, _lineStartY + 110.5, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 143, _lineStartY + 64, _lineStartX + 143, _lineStartY + 110.5, _color, 1));

                // Bottom band columns: total, cash, check, note and receivable, then the closing
                // sentence from +133.5.
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 26.5, _lineStartY + 110.5, _lineStartX + 26.5, _lineStartY + 122, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 53, _lineStartY + 110.5, _lineStartX + 53, _lineStartY + 122, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 79.5, _lineStartY + 110.5, _lineStartX + 79.5, _lineStartY + 122, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 106, _lineStartY + 110.5, _lineStartX + 106, _lineStartY + 122, _color, 1));
                _wnd.Document.AddLine(_wnd.Line(_lineStartX + 133.5, _lineStartY + 110.5, _lineStartX + 133.5, _lineStartY + 122, _color, 1));


                _wnd.Document.AddText(_wnd.Text(_lineStartX + 2, _lineStartY + 63.7, "월일", _color, 13, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 23.6, _lineStartY + 63.7, "품   목   /   규   격", _color, 13, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 64.4, _lineStartY + 63.7, "단위", _color, 13, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 76.2, _lineStartY + 63.7, "수  량", _color, 13, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 96, _lineStartY + 63.7, "단     가", _color, 13, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 120.3, _lineStartY + 63.7, "공 급 가 액", _color, 13, false));
                // The last item column is headed remarks on the plain form and tax amount on the
                // tax form, matching the amount band above.
                if (!ver_1)
                {
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 150.3, _lineStartY + 63.7, "비       고", _color, 13, false));
                }
                else
                {
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 150.3, _lineStartY + 63.7, "세       액", _color, 13, false));
                }

                _wnd.Document.AddText(_wnd.Text(_lineStartX + 4.5, _lineStartY + 110.1, "합 계 금 액", _color, 13, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 32.3, _lineStartY + 110.1, "현       금", _color, 13, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 58.8, _lineStartY + 110.1, "수       표", _color, 13, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 85.2, _lineStartY + 110.1, "어       음", _color, 13, false));
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 109.1, _lineStartY + 110.1, "외 상 미 수 금", _color, 13, false));
                // The closing sentence leaves a gap inside it, and this method draws no word
                // there.
                _wnd.Document.AddText(_wnd.Text(_lineStartX + 136, _lineStartY + 113.5, "이 금액을           함.", _color, 14, false));

                // Footer text is drawn just under each copy, at its bottom edge +122, only when
                // b_BottomMjView is false.
                if (b_BottomMjView == false)
                {
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 2, _lineStartY + 122, "예시회사 http://vendor.example", _color, 14, false));
                    _wnd.Document.AddText(_wnd.Text(_lineStartX + 107.8, _lineStartY + 122, "천년경영(수발주관리) 문의:0000-0000 vendor.example", _color, 11, false));
                }
            }
        }
    }
}
