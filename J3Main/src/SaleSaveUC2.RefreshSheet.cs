/*
 * Loads the rows behind one or more slips and redraws the slip grid from them. GetEggTable,
 * GetChickenTable and GetAnimalTable each build one SQL string that UNIONs the buy-side and
 * sale-side tables and filter it by a single slip midx, or by the midx values of a passed table,
 * plus an optional slip seq and a slip_type chosen from m_bizMode. RefreshSheet first empties
 * shared state through ClearSheet, then loads master and detail rows, restores customer info,
 * grouping, focus and selection, and starts a short timer that opens the cell editor.
 * RefreshSheetKeep, fbCustomer_AfterFind and the retry handler drive RefreshSheet after user
 * actions, while RefreshSheetStock copies stock_current quantities into the detail table's jqty
 * column.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Markup;

using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using MjWpfControls;

using DevExpress.Xpf.Scheduler;
using NAudio.Gui;
using OpenNETCF.Desktop.Communication;
using DevExpress.XtraEditors;
using DevExpress.Xpf.Editors;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using System.Reflection.Emit;
using J3Main.UserControls;
using AxLGUBASEOPENAPILib;
using System.Web;
using System.Text;
using J3Main.Modules;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;
using static J3Main.SaleSaveUC;
using Microsoft.SqlServer.Server;
using System.Security.Policy;
using DevExpress.XtraScheduler;
using System.Web.Configuration;
using static J3Main.SaleSaveUC2;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;

namespace J3Main
{
    /// <summary>
    /// SaleSaveUC2.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        #region protected|private 함수
        /// <summary>
        /// Returns egg trade rows for the given slips from both the buy and the sale egg tables.
        /// _table.Rows is read unconditionally, so a table with a midx column must be passed even
        /// when _midx is set. A nonzero _midx selects one slip and adds the wider column set with
        /// office, product and customer columns, and a nonzero _seq narrows the result to one line
        /// of that slip.
        /// </summary>
        DataTable GetEggTable(DataTable _table, int _midx = 0, int _seq = 0)
        {
            string sql = string.Empty;
            string innerWhere = string.Empty;
            string subSql = string.Empty;

            BizMode mode;
            Int32 slipType = 0;

            // slipType is fixed here from m_bizMode (2 in BUY mode, 12 otherwise), and both UNION
            // halves use it. The mode swap further down changes only which table is read, not the
            // slip_type filter.
            if (m_bizMode == BizMode.BUY)
            {
                mode = BizMode.BUY;
                slipType = 2;
            }
            else
            {
                mode = BizMode.SALE;
                slipType = 12;
            }

            // Builds the IN list from the midx column of _table. For example, rows with midx 5 and
            // 9 give "(5, 9)". The list is used only when _midx is 0.
            string whereIn = "(";
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                whereIn += _table.Rows[i]["midx"].ToString();
                if (i < _table.Rows.Count - 1)
                {
                    whereIn += ", ";
                }
            }
            whereIn += ")";

            int steps = 2; // BUY/SALE 표 2개를 UNION하므로

            subSql = string.Empty;
            // The loop runs twice. The first pass reads the table that matches the current mode,
            // and the block at the end of that pass flips mode so that the second pass reads the
            // other table. " union" is appended only after the first pass, which yields "SELECT …
            // FROM buy … union SELECT … FROM sale …" in BUY mode. Because this is UNION and not
            // UNION ALL, identical rows from the two tables collapse into one.
            for (int i = 0; i < steps; i++)
            {
                // Egg rows have no detail sequence, so a_seq is the constant 1.
                subSql += " SELECT AT.midx as a_midx , 1 as a_seq, AT.slip_midx, AT.slip_seq, AT.pcode, AT.scode, AT.ocode, AT.ccode, AT.animal_no, AT.slip_type,  C.corp_type, C.place_nm2   ";

                // _midx does not change between the two passes, so both halves get the same extra
                // columns in the same order, which the UNION needs to line up its columns.
                if (_midx != 0)
                {
                    subSql += ",  p.name as pname ,a.comp_sn as animal_office_comp_sn , p.animal_type , AT.king_egg, AT.special_egg, AT.big_egg,AT.middle_egg,AT.small_egg, AT.etc, AT.grade_cd,  AT.delivery_yn, AT.shelf_life, AT.del_way, AT.del_etc, AT.report_no ";

                    subSql += ",  a.animal_trace_id_cattle , a.animal_trace_id_pig, a.animal_trace_id_chicken , a.animal_trace_id_egg , a.animal_trace_pw_cattle, a.animal_trace_pw_pig, a.animal_trace_pw_chicken, a.animal_trace_pw_egg, a.animal_auto_no_chicken, a.animal_auto_no_egg,a.animal_farm_id_no_chicken,a.animal_farm_id_no_egg ";

                    subSql += ",  AT.dealtype, AT.dealdate, C.farm_check,C.place_nm, C.comp_sn, C.auth_no ,C.farm_no,C.comp_name,C.ceo_name, C.hpno,C.telno,C.addr_m, AT.egg_use, AT.spawn_date";

                    subSql += ", ac.name as part_nm ";
                    subSql += ", AT.send_yn ";
                }

                if (mode == BizMode.BUY)
                {
                    sql = "animal_egg_trade_buy";
                }
                else if (mode == BizMode.SALE)
                {
                    sql = "animal_egg_trade_sale";
                }

                subSql = subSql + " FROM " + sql + " AS AT   ";
                subSql += " inner join customers as C on AT.ccode = C.code   ";
                subSql += " inner join offices AS a ON AT.ocode = a.code  ";
                subSql += " inner join product_m AS p ON AT.pcode = p.code  ";
                subSql += " inner join animal_category AS ac ON p.animal_code = ac.code  "; ;

                subSql += " WHERE ";

                // A positive or negative _midx filters on that single slip. Only 0 falls back to
                // the IN list built from _table.
                if (_midx != 0)
                {
                    subSql += string.Format(" AT.slip_midx = {0}", _midx);
                }
                else
                {
                    subSql += string.Format(" AT.slip_midx in {0}", whereIn);
                }

                // Passing 0 for _seq keeps every line of the selected slips.
                if (_seq != 0)
                {
                    subSql += string.Format(" AND AT.slip_seq = {0} ", _seq);
                }
                subSql += string.Format(" AND AT.slip_type = {0}", slipType);

                string unionString = " union";

                if (i == 0)
                {
                    if (mode == BizMode.BUY)
                    {
                        mode = BizMode.SALE;
                        subSql += unionString;
                    }
                    else if (mode == BizMode.SALE)
                    {
                        mode = BizMode.BUY;
                        subSql += unionString;
                    }
                }

            }

            return GVar.Db.GetDataTable(subSql, true);
        }

        /// <summary>
        /// Returns chicken trade rows for the given slips. It follows the same two-pass UNION as
        /// GetEggTable over animal_trade_buy and animal_trade_sale, but it joins only customers,
        /// and its column list is the same whatever _midx is. It includes qty, type_nm and the
        /// customer's contact and address columns.
        /// </summary>
        DataTable GetChickenTable(DataTable _table, int _midx = 0, int _seq = 0)
        {
            string sql = string.Empty;
            string innerWhere = string.Empty;
            string subSql = string.Empty;

            BizMode mode;
            Int32 slipType = 0;

            if (m_bizMode == BizMode.BUY)
            {
                mode = BizMode.BUY;
                slipType = 2;
            }
            else
            {
                mode = BizMode.SALE;
                slipType = 12;
            }

            // Builds the same comma-separated IN list from _table's midx column; it is used only
            // when _midx is 0.
            string whereIn = "(";
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                whereIn += _table.Rows[i]["midx"].ToString();
                if (i < _table.Rows.Count - 1)
                {
                    whereIn += ", ";
                }
            }
            whereIn += ")";

            int steps = 2; // BUY/SALE 표 2개를 UNION하므로

            subSql = string.Empty;
            // The first pass reads the table for the current mode, then mode flips and " union" is
            // appended so that the second pass reads the other table.
            for (int i = 0; i < steps; i++)
            {
                subSql += " SELECT AT.midx as a_midx , 1 as a_seq, AT.slip_midx, AT.slip_seq, AT.pcode, AT.scode, AT.ocode, AT.ccode, AT.animal_no, AT.qty, AT.slip_type, AT.type_nm , C.corp_type, C.place_nm2 , C.ceo_name , C.telno, C.addr_m, C.addr_d   ";

                if (mode == BizMode.BUY)
                {
                    sql = "animal_trade_buy";
                }
                else if (mode == BizMode.SALE)
                {
                    sql = "animal_trade_sale";
                }

                subSql = subSql + " FROM " + sql + " AS AT   ";
                subSql += " inner join customers as C on AT.ccode = C.code   ";

                subSql += " WHERE ";

                if (_midx != 0)
                {
                    subSql += string.Format(" AT.slip_midx = {0}", _midx);
                }
                else
                {
                    subSql += string.Format(" AT.slip_midx in {0}", whereIn);
                }

                if (_seq != 0)
                {
                    subSql += string.Format(" AND AT.slip_seq = {0} ", _seq);
                }
                // The slip_type filter stays the value chosen from m_bizMode on both passes.
                subSql += string.Format(" AND AT.slip_type = {0}", slipType);

                string unionString = " union";

                if (i == 0)
                {
                    if (mode == BizMode.BUY)
                    {
                        mode = BizMode.SALE;
                        subSql += unionString;
                    }
                    else if (mode == BizMode.SALE)
                    {
                        mode = BizMode.BUY;
                        subSql += unionString;
                    }
                }

            }

            return GVar.Db.GetDataTable(subSql, true);
        }

        /// <summary>
        /// Returns animal trace rows for the given slips as a three-part UNION. The first two parts
        /// join master and detail trace tables (buy then sale, or sale then buy, depending on
        /// m_bizMode). The third part reads the plain trade table for the current mode only. Every
        /// part must produce the same number of columns in the same order, which is why many
        /// columns below are constants.
        /// </summary>
        DataTable GetAnimalTable(DataTable _table, int _midx = 0, int _seq = 0, string _returnyn = "N")
        {
            string sql = string.Empty;
            string detailTable = string.Empty;
            string orderByField = string.Empty;
            string innerWhere = string.Empty;
            string subSql = string.Empty;

            BizMode mode;
            Int32 slipType = 0;

            if (m_bizMode == BizMode.BUY)
            {
                mode = BizMode.BUY;
                slipType = 2;
            }
            else
            {
                mode = BizMode.SALE;
                slipType = 12;
            }

            // IN list from _table's midx column, e.g. "(5, 9)", used only when _midx is 0.
            string whereIn = "(";
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                whereIn += _table.Rows[i]["midx"].ToString();
                if (i < _table.Rows.Count - 1)
                {
                    whereIn += ", ";
                }
            }
            whereIn += ")";


            int steps = 2; // BUY/SALE 표 2개를 UNION하므로

            subSql = string.Empty;

            for (int i = 0; i < steps; i++)
            {
                // Trace parts take a_midx and a_seq from the detail row. The third part uses 0 for
                // a_seq, so a row from it can be told apart by a_seq = 0.
                subSql += " SELECT ad.midx as a_midx, ad.seq as a_seq , ad.slip_midx, ad.slip_seq,ad.slip_type , am.pcode, p.prod_wt, p.name AS pname ";

                // The office columns and the matching offices join (added further down) are both
                // gated by the same _midx test. The third part repeats that test for its office
                // columns, so the column counts stay equal.
                if (_midx != 0)
                {
                    subSql += ", am.midx , ad.seq , am.totweight , am.ocode , o.animal_sale_category_cattle, o.animal_sale_category_pig ";
                    subSql += ", o.animal_trace_id_cattle , o.animal_trace_id_pig, o.animal_trace_id_chicken , o.animal_trace_id_egg , o.animal_trace_pw_cattle, o.animal_trace_pw_pig, o.animal_trace_pw_chicken, o.animal_trace_pw_egg, o.animal_auto_no_chicken, o.animal_auto_no_egg, o.animal_farm_id_no_chicken, o.animal_farm_id_no_egg ";
                    subSql += ", o.animal_type as o_animal_type, o.comp_sn as animal_office_comp_sn";
                }

                // The BUY and SALE branches emit the same column names in the same order, but they
                // fill them differently. BUY takes type_nm from the master and uses '' for
                // process_no. SALE uses '' for type_nm and takes process_no from the detail, and
                // its type_name lookup matches on am.place_nm.
                if (mode == BizMode.BUY)
                {
                    sql = "animal_trace_buy_m";
                    detailTable = "animal_trace_buy_d";

                    subSql += " ,am.refno, am.part_type , am.ymd as ymd , am.return_yn , c.comp_sn as corp_no ";
                    subSql += " ,c.comp_name as corp_nm , c.ceo_name as corp_owner_nm, c.telno as corp_tel, c.addr_m as corp_Addr, c.place_nm ";
                    subSql += " ,(SELECT name FROM animal_trace_option WHERE CODE ='place_nm' AND VALUE1 = am.place_nm AND VALUE2 = am.animal_type ) AS place_name ";
                    subSql += " ,(SELECT name FROM animal_trace_option WHERE CODE ='type_nm' AND VALUE1 = am.type_nm AND main_code = 0) AS type_name ";
                    subSql += " ,am.type_nm as type_nm, am.totWeight, ad.lot_type , ad.lot_no, ad.animal_no, ad.but_chery_no ";
                    subSql += " ,ad.part_nm, ad.weight , ad.grade_cd, ad.send_yn, '' as process_no ";
                    subSql += " ,(SELECT CODE2 FROM animal_category WHERE CODE =ad.part_cd) AS part_cd ";
                    subSql += " , p.animal_type ";
                }
                else if (mode == BizMode.SALE)
                {
                    sql = "animal_trace_sale_m";
                    detailTable = "animal_trace_sale_d";

                    subSql += " ,am.refno, am.part_type , am.ymd as ymd , am.return_yn , c.comp_sn as corp_no ";
                    subSql += " ,c.comp_name as corp_nm , c.ceo_name as corp_owner_nm, c.telno as corp_tel, c.addr_m as corp_Addr, c.place_nm ";
                    subSql += " ,(SELECT name FROM animal_trace_option WHERE CODE ='place_nm' AND value1 = am.place_nm AND VALUE2 = am.animal_type) AS place_name ";
                    subSql += " ,(SELECT name FROM animal_trace_option WHERE CODE ='type_nm' AND value1 = am.place_nm AND main_code = 0) AS type_name ";
                    subSql += " ,'' as type_nm, am.totWeight, ad.lot_type , ad.lot_no, ad.animal_no, ad.but_chery_no ";
                    subSql += " ,ad.part_nm, ad.weight , ad.grade_cd, ad.send_yn, ad.process_no ";
                    subSql += " ,(SELECT CODE2 FROM animal_category WHERE CODE =ad.part_cd) AS part_cd ";
                    subSql += " , p.animal_type ";
                }
                // Trace parts have no trade type, corp type, auth number, zipcode, detail address,
                // qty or comp_sn of their own. Constants fill these positions so that they line up
                // with the third part, which takes real values.
                subSql += ", 0 as trade_type, 0 as corp_type, 0 as auth_no, 0 as zipcode, '' as addr_d, 0 as qty";
                subSql += ", '' as comp_sn";
                subSql += ", ad.delng_chitno ";
                subSql += ", ad.bcnc_manageno ";
                subSql += ", ad.rtngudse ";
                subSql += ", ad.sn ";
                subSql += ", ad.productse ";
                subSql += ", ad.delng_boxqy ";
                subSql = subSql + " FROM " + sql + " AS am ";
                // Master and detail are joined on midx, while the slip filter below applies to the
                // detail's slip_midx, slip_seq and slip_type.
                subSql = subSql + " INNER JOIN " + detailTable + " AS ad ";
                subSql += " ON am.midx = ad.midx ";
                if (_midx != 0)
                {
                    subSql += " INNER JOIN offices AS o ON am.ocode = o.code ";
                }
                subSql += " INNER JOIN product_m AS p ON am.pcode = p.code ";
                subSql += " INNER JOIN customers AS c ON am.ccode = c.code ";

                subSql += " WHERE ";

                if (_midx != 0)
                {
                    subSql += string.Format(" ad.slip_midx = {0}", _midx);
                }
                else
                {
                    subSql += string.Format(" ad.slip_midx in {0}", whereIn);
                }

                if (_seq != 0)
                {
                    subSql += string.Format(" AND ad.slip_seq = {0} ", _seq);
                }
                subSql += string.Format(" AND ad.slip_type = {0}", slipType);

                // As in the other builders, the mode flips after the first pass, so the second
                // pass reads the opposite master/detail pair.
                string unionString = " union";

                if (i == 0)
                {
                    if (mode == BizMode.BUY)
                    {
                        mode = BizMode.SALE;
                        subSql += unionString;
                    }
                    else if (mode == BizMode.SALE)
                    {
                        mode = BizMode.BUY;
                        subSql += unionString;
                    }
                }

            }

            // The table and tradeType for the third part come from m_bizMode, not from the swapped
            // mode variable. In BUY mode this gives animal_trade_buy with 261001, and otherwise
            // animal_trade_sale with 261002.
            int tradeType;

            if (m_bizMode == BizMode.BUY)
            {
                sql = "animal_trade_buy";
                tradeType = 261001;
            }
            else
            {
                sql = "animal_trade_sale";
                tradeType = 261002;
            }


            // This third part always follows the two trace parts. It returns trade rows with a_seq
            // 0, zero weights and empty lot fields, and it takes ymd from dealdate.
            subSql += " union";
            subSql += " SELECT  am.midx as a_midx, 0 as a_seq , am.slip_midx, am.slip_seq, am.slip_type , am.pcode, p.prod_wt, p.name AS pname ";
            // This must mirror the _midx test of the trace parts, because the UNION fails if the
            // column counts differ.
            if (_midx != 0)
            {
                subSql += ", am.midx , 0 as seq , 0 as totweight , am.ocode , o.animal_sale_category_cattle, o.animal_sale_category_pig ";
                subSql += ", o.animal_trace_id_cattle , o.animal_trace_id_pig, o.animal_trace_id_chicken , o.animal_trace_id_egg , o.animal_trace_pw_cattle, o.animal_trace_pw_pig, o.animal_trace_pw_chicken, o.animal_trace_pw_egg, o.animal_auto_no_chicken, o.animal_auto_no_egg, o.animal_farm_id_no_chicken, o.animal_farm_id_no_egg ";
                subSql += ", o.animal_type as o_animal_type, o.comp_sn as animal_office_comp_sn ";
            }

            subSql += " ,'' as refno, '' as part_type , am.dealdate as ymd , '' as return_yn , c.comp_sn as corp_no ";
            subSql += " ,c.comp_name as corp_nm , c.ceo_name as corp_owner_nm, c.telno as corp_tel, c.addr_m as corp_Addr, c.place_nm ";
            // Here place_name is looked up under a different option code and matches c.place_nm
            // against the code column, unlike the value1/value2 match in the trace parts.
            subSql += " ,(SELECT name FROM animal_trace_option WHERE CODE ='place_nm(chicken)' AND c.place_nm = code ) AS place_name ";
            subSql += " ,(SELECT name FROM animal_trace_option WHERE CODE ='type_nm' AND VALUE1 = am.type_nm AND main_code = 1) AS type_name ";
            subSql += " ,am.type_nm as type_nm, 0 as totWeight, '' as lot_type , '' as lot_no, am.animal_no, 0 as but_chery_no ";
            subSql += " ,ac.name as part_nm, am.weight , '' as grade_cd, am.send_yn, '' as process_no ";
            subSql += " ,ac.code2 AS part_cd ";
            subSql += " ,p.animal_type ";
            // tradeType is concatenated as a numeric literal, so every row of this part carries
            // the same trade_type value.
            subSql += " , " + tradeType + " as trade_type, c.corp_type, c.auth_no, c.zipcode, c.addr_d, am.qty";
            // Hyphens are stripped from the office's comp_sn, so "123-45-67890" becomes
            // "1234567890".
            subSql += " , replace(o.comp_sn, '-', '') as comp_sn";
            // These constants occupy the positions of the detail-only
            // delng/bcnc/rtngudse/sn/productse/boxqy columns of the trace parts.
            subSql += ", '' as delng_chitno ";
            subSql += ", '' as bcnc_manageno ";
            subSql += ", 1 as rtngudse ";
            subSql += ", 1 as sn ";
            subSql += ", 1 as productse ";
            subSql += ", 0 as delng_boxqy ";

            subSql = subSql + " FROM " + sql + " AS am ";
            // Unlike in the trace parts, offices is joined here whatever _midx is, because comp_sn
            // above reads o.comp_sn.
            subSql += " INNER JOIN offices AS o ON am.ocode = o.code ";
            subSql += " INNER JOIN product_m AS p ON am.pcode = p.code ";
            subSql += " INNER JOIN customers AS c ON am.ccode = c.code ";
            subSql += " INNER JOIN animal_category as ac ON p.animal_code = ac.code ";

            subSql += " WHERE ";

            // This part filters on the trade table's own slip_midx, slip_seq and slip_type, with
            // the same rules as above: 0 for _midx means the IN list, and 0 for _seq means all
            // lines.
            if (_midx != 0)
            {
                subSql += string.Format(" am.slip_midx = {0}", _midx);
            }
            else
            {
                subSql += string.Format(" am.slip_midx in {0}", whereIn);
            }

            if (_seq != 0)
            {
                subSql += string.Format(" AND am.slip_seq = {0} ", _seq);
            }
            subSql += string.Format(" AND am.slip_type = {0}", slipType);
            return GVar.Db.GetDataTable(subSql, true);
        }

        /// <summary>
        /// 주어진 전표번호(슬립)의 Sgrid에 정보를 표시한다.
        /// </summary>
        /// <param name="_midx"></param>
        /// <returns></returns>
        bool RefreshSheet(int _midx = -1, int _activeDetailSeq = -1, int _activeMidx = -1, bool _keepSelectedItems = false)
        {
            // Reloads the grid for slip _midx (-1 means no specific slip) and tries to refocus
            // detail (_activeMidx or _midx, _activeDetailSeq). The selected (midx, seq) pairs must
            // be captured before ClearSheet empties m_dtTableDet, because afterwards they can only
            // be found again by key. prevSelectedSeqs stays null unless _keepSelectedItems is
            // true, and it is read further down only in that same case.
            int[,] prevSelectedSeqs = null;
            if (_keepSelectedItems)
            {
                prevSelectedSeqs = GetSelectedSeqs();
            }

            // ClearSheet empties both tables, resets the insert counters and flags, and sets
            // m_iLastRefreshMidx to -1, so every refresh starts from that reset state.
            ClearSheet();

            // With no customer text and no slip, the method stops here with an empty grid and
            // reports success. In that case no new input row is added.
            if (fbCustomer.Text == string.Empty && _midx == -1) return true;

            // If either load fails, the method returns false and the sheet stays cleared.
            if (!LoadMaster(_midx)) return false;
            if (!LoadDetail(_midx)) return false;

            // The setting is compared as the exact string "True", and it defaults to "True" when
            // it is absent.
            if (m_cfgForm.GetValue("전표분류명표기", "True") == "True")
                LoadCategory();

            // For a specific slip, the customer finder, the customer info and the deal date come
            // from the first master row. This assumes LoadMaster returned at least one row.
            if (_midx > 0)
            {
                fbCustomer.FindNameByCode(m_dtTableMst.Rows[0]["ccode"].ToString(), GVar.Db);
                RefreshCustomerInfo(fbCustomer.GetCodeToInt(0), false);
                ChangeDealdateValue((DateTime)m_dtTableMst.Rows[0]["dealdate"]);
            }
            else
            {
                // Without a slip, the customer info is loaded only when none is held yet, which
                // keeps an already chosen customer.
                if (m_dtRowCust == null)
                {
                    RefreshCustomerInfo(fbCustomer.GetCodeToInt(0), false);
                }
            }

            m_iLastRefreshMidx = _midx;


            // 수불재고 컬럼이 표시될 때만 갱신
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                // This stock refresh runs only when the addon is on and the blqty column is
                // visible; both conditions must hold.
                if (col_blqty.Visible)
                {
                    RefreshSheetBLStock_Cp2201();
                }
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                RefreshSheetPallet();
            }

            AddNewRow(-1); // 때로는 디테일이 없으면(멀티거래처 에서 디테일 이동했을 때)

            #region 그리드 그루핑 적용
            // Grouping is rebuilt on each refresh. m_iDivision 1 groups by dealdate_real and 2 by
            // midx_real. Other positive values clear the grouping and only call ExpandAllGroups.
            if (m_iDivision > 0)
            {
                dataGrid1.ClearGrouping();
                switch (m_iDivision)
                {
                    case 1: dataGrid1.Columns["dealdate_real"].GroupIndex = 0; break;
                    case 2: dataGrid1.Columns["midx_real"].GroupIndex = 0; break;
                }
                dataGrid1.ExpandAllGroups();
            }
            #endregion 그리드 그루핑 적용

            // This flag records whether focus landed on the requested detail. If it did not, focus
            // falls back to the last row further down.
            bool m_wasRefreshByActiveDetailSeqOk = false;

            // _activeMidx -1 means "same slip as _midx". For example, RefreshSheet(120, 3) looks
            // up the key (120, 3). The key is passed as midx then seq, here and in
            // RefreshSheetStock.
            int activeMidx = _activeMidx == -1 ? _midx : _activeMidx;
            if (activeMidx > 0 && _activeDetailSeq > 0)
            {
                DataRow row = m_dtTableDet.Rows.Find(new object[] { activeMidx, _activeDetailSeq });
                if (row != null)
                {
                    // The detail's list index is converted to a grid row handle because grouping
                    // and sorting make the two differ.
                    int activeIndexInSheet = m_dtTableDet.Rows.IndexOf(row);
                    tableView1.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(activeIndexInSheet);
                    if (tableView1.FocusedRowHandle == 0)
                    {
                        // 첫 행으로 현재 행 설정된 경우, 자꾸 이벤트가 발생함.
                        object workingRow = dataGrid1.GetRow(tableView1.FocusedRowHandle);
                        // The current-item handler is invoked directly with the same row as old
                        // and new item, so its logic still runs when the focus lands on handle 0.
                        dataGrid1_CurrentItemChanged(tableView1, new DevExpress.Xpf.Grid.CurrentItemChangedEventArgs(null, workingRow, workingRow));
                    }

                    m_wasRefreshByActiveDetailSeqOk = true;
                }
            }

            // The pcode of every detail row is appended to intermediate_list. A row whose pcode is
            // DBNull yields an empty string, which Int32.Parse rejects with a FormatException.
            for (int wi = 0; wi < m_dtTableDet.Rows.Count; wi++)
            {
                intermediate_list.Add(Int32.Parse(m_dtTableDet.Rows[wi]["pcode"].ToString()));
            }

            if (!m_wasRefreshByActiveDetailSeqOk)
            {
                tableView1.MoveLastRow();
            }


            // The current column becomes the first column that IsTabStopColumn accepts. The editor
            // timer starts only if such a column exists.
            dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(new MjWpfControls.MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));

            if (dataGrid1.CurrentColumn != null)
            {
                dataGrid1.View.ScrollIntoView(dataGrid1.View.FocusedRowHandle);

                // The editor is opened 100 ms later on the dispatcher, after the grid has
                // processed the reload. The handler stops the timer on its first tick, so it runs
                // once.
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(100);
                timer.Tick += new EventHandler(delegate (object s, EventArgs e)
                {
                    timer.Stop();

                    // The first setting defaults to False, and in that case the editor is always
                    // shown. Only when both settings are true and a CustomerMemoWindow already
                    // exists is the editor left closed. It is also skipped if an editor is already
                    // active.
                    bool isActivateEditor = bool.Parse(m_cfgForm.GetValue("거래처메모창자동열기", "False"));

                    if (isActivateEditor)
                    {
                        isActivateEditor = bool.Parse(m_cfgForm.GetValue("거래처메모창커서위치이동", "True"));
                    }

                    System.Windows.Window memoWindow = Modules.ControlsUtil.GetExistWindow(typeof(CustomerMemoWindow));

                    if (!isActivateEditor || memoWindow == null)
                    {
                        if (tableView1.ActiveEditor == null)
                        {
                            tableView1.ShowEditor(true); // editor 자동생성
                        }
                    }
                });
                timer.Start();
            }

            // Without _keepSelectedItems, only the focused row is selected. With it, each saved
            // (midx, seq) pair is looked up again. Pairs whose rows are gone, and negative row
            // handles, are skipped.
            if (!_keepSelectedItems)
            {

                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
            }
            else
            {
                for (int i = 0; i < prevSelectedSeqs.GetLength(0); i++)
                {
                    DataRow row = m_dtTableDet.Rows.Find(new object[] { prevSelectedSeqs[i, 0], prevSelectedSeqs[i, 1] });
                    if (row != null)
                    {
                        int activeIndexInSheet = m_dtTableDet.Rows.IndexOf(row);
                        if (activeIndexInSheet >= 0)
                        {
                            int rowHandler = dataGrid1.GetRowHandleByListIndex(activeIndexInSheet);
                            if (rowHandler >= 0)
                            {
                                dataGrid1.SelectItem(rowHandler);
                            }
                        }
                    }
                }
            }

            // RefreshSumGridAll runs here only when the detail table holds exactly one row. Profit
            // and the previous balance are shown on every successful refresh.
            if (m_dtTableDet.Rows.Count == 1)
                RefreshSumGridAll(true, true, true);
            DisplayTotProfit(true);
            DisplayPreBalance(GetDate1());
            return true;
        }

        /// <summary>
        /// Copies the current stock quantity of each stock-managed detail line into its jqty
        /// column. Nothing happens when GetMidxs returns null or an empty array.
        /// </summary>
        void RefreshSheetStock()
        {
            int[] midxs = GetMidxs();
            if (midxs == null || midxs.Length == 0)
                return;

            string strMidxs = string.Join(",", midxs);

            StringBuilder sb = new StringBuilder();
            // With stock sharing on, quantities are summed over all offices for the line's
            // pcode/scode. With WMS, they are summed only for the office of the first detail row.
            // Otherwise each line is joined to that office's stock row without grouping. The last
            // two branches read m_dtTableDet.Rows[0], so the detail table must not be empty.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                sb.Append("select d.midx, d.seq, SUM(s.qty) AS qty");
                sb.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sb.AppendFormat(" left join stock_current s on s.pcode=d.pcode and s.scode=d.scode");
                sb.AppendFormat(" where d.midx IN ({0})", strMidxs);
                sb.Append(" group by d.midx, d.seq");
            }
            else if (GVar.ConfigDB.AddonWms)
            {
                sb.Append("select d.midx, d.seq, SUM(s.qty) AS qty");
                sb.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sb.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.scode=d.scode and s.ocode={0})", (int)m_dtTableDet.Rows[0]["ocode"]);
                sb.AppendFormat(" where d.midx IN ({0})", strMidxs);
                sb.Append(" group by d.midx, d.seq");
            }
            else
            {
                sb.Append("select d.midx, d.seq, s.qty");
                sb.AppendFormat(" from {0} d", DET_TABLE_NAME);
                sb.AppendFormat(" left join stock_current s on (s.pcode=d.pcode and s.ocode={0} and s.scode=d.scode)", (int)m_dtTableDet.Rows[0]["ocode"]);
                sb.AppendFormat(" where d.midx IN ({0})", strMidxs);
            }
            DataTable dt = GVar.Db.GetDataTable(sb.ToString(), true);
            if (dt == null) return;

            foreach (DataRow row in dt.Rows)
            {
                // Lines that are missing from the detail table, or that are not stock-managed, are
                // left unchanged. A line with no stock_current match gets DBNull, because of the
                // left join.
                DataRow editRow = m_dtTableDet.Rows.Find(new object[] { row["midx"], row["seq"] });
                if (editRow != null && (bool)editRow["stock_mng_yn"] == true)
                {
                    editRow["jqty"] = row["qty"];
                }
            }

            // AcceptChanges marks these jqty writes, and any other pending edits in the detail
            // table, as unchanged.
            m_dtTableDet.AcceptChanges();
            dt.Dispose();
        }
        /// <summary>
        ///  2020-01-07 키보드 전표번호 넘버링 명령시 기존 로우를 지우지 않고 표현하기 위함
        /// </summary>
        /// <param name="_midx"></param>
        public void RefreshSheetKeep(int _midx = -1, bool bShowWaitDiag = false)
        {
            // The focused midx/seq is captured before the refresh, and RefreshSheet then uses it
            // to return focus to the same line. The wait dialog, when requested, stays up until
            // RefreshSheet returns.
            int activeSeq;
            int activeMidx = GetFocusedRowMidxSeq(out activeSeq);
            MjWpfForms.WaitDialog diag = null;
            if (bShowWaitDiag)
                diag = new MjWpfForms.WaitDialog(Owner, J3Main.Properties.Resources.Str07042);
            RefreshSheet(_midx, activeSeq, activeMidx);
            if (diag != null)
                diag.Close();
        }

        /// <summary>
        /// btnPay follows the enabled state only when the Marsa addon is off. With the addon on, it
        /// is left as it is.
        /// </summary>
        void SetInputEnabled(bool _isEnabled)
        {
            panelMaster.IsEnabled = _isEnabled;
            tableView1.AllowEditing = _isEnabled;

            if (!GVar.ConfigDB.AddonMarsaYn)
                btnPay.IsEnabled = _isEnabled;
        }

        /// <summary>
        /// Resets the grid data and the per-sheet state before a reload. DeleteEmptyMasters runs
        /// before the master and detail tables are emptied. The m_isAsked flags are zeroed in full,
        /// and the office code returns to the login user's office when m_bUniqueYn is set.
        /// </summary>
        void ClearSheet()
        {
            DeleteEmptyMasters();
            if (m_dtTableMst != null)
            {
                m_dtTableMst.Clear();
            }
            if (m_dtTableDet != null)
            {
                m_dtTableDet.Clear();
            }
            dataGrid1.FilterString = string.Empty;
            Array.Clear(m_isAsked, 0, m_isAsked.Length);
            m_InsertedSeq1 = 0;
            m_InsertedSeq2 = 0;
            m_isRefreshEmptyChecker = false;
            m_bMoveLastRow = false;
            m_bFirstGridFocus = true;
            m_iLastRefreshMidx = -1;
            txtPreBala.Content = string.Empty;

            if (m_bUniqueYn)
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }
            txtRemarks.Text = string.Empty;
        }

        /// <summary>
        /// 거래처 정보 없음을 표시, 입력모드 해제, 상세입력 영역 비우기
        /// </summary>
        /// <param name="_isKeepCustomer">거래처 유지할지</param>
        void ClearScreen(bool _isKeepCustomer = false)
        {
            // ClearSheet always runs. The customer finder, the customer info and the product
            // finder are reset only when _isKeepCustomer is false. The product finder then shows a
            // resource text and is disabled.
            ClearSheet();

            if (!_isKeepCustomer)
            {
                fbCustomer.ClearTextAndCode();
                ClearCustomerInfo(true);
                fbProduct.Text = J3Main.Properties.Resources.Str04086;
                fbProduct.IsEnabled = false;

            }
            txtRemarks.Text = string.Empty;

        }

        // 거래처코드/명칭이 검색된 경우.
        void fbCustomer_AfterFind(object sender, bool succ)
        {
            // A failed search leaves the screen unchanged.
            if (!succ)
                return;

            bool isAutoOpenMemoWindow = bool.Parse(m_cfgForm.GetValue("거래처메모창자동열기", "False"));


            // A new customer (or none loaded before) sets the date when the setting asks for it,
            // reloads the customer info and the sums, and may show the account-day notice.
            // Re-finding the same customer only takes the customer lock and refreshes the memo
            // window.
            if (m_dtRowCust == null || (int)m_dtRowCust["code"] != fbCustomer.GetCodeToInt(0))
            {
                if (m_cfgForm.GetValue("전표오늘일자자동입력", "False") == "True")
                {
                    m_sPrevDate = DateTime.Today;
                    ChangeDealdateValue(DateTime.Today);
                }

                RefreshCustomerInfo(fbCustomer.GetCodeToInt(0), false, isAutoOpenMemoWindow);
                RefreshSumGridAll(true, true, true);
                if (GVar.ConfigDB.AddonJugaram2014)
                    AccoutDayNotify();
            }
            else
            {
                CustLockAcqurie();
                // 2023-09-02 선택된 후에 고객메모 상세보기 되도록.
                if (m_dtRowCust != null && (int)m_dtRowCust["code"] == fbCustomer.GetCodeToInt(0))
                {


                    RefreshCustomerMemoWindow(isAutoOpenMemoWindow, GMod.ConvertToInt(m_dtRowCust["code"]), m_dtRowCust["comp_alias"].ToString());
                }
            }

            // 2023-09-08 거래처 검색시 매출원장 연동되도록
            if (GVar.ConfigDB.AddonLebj6307 || GVar.Db.DbUser == "sample_user")
            {
                // Ledger linking happens only in SALE mode, and only when the form setting is
                // exactly "True".
                if (m_bizMode == BizMode.SALE)
                {
                    // 2023-09-21 매출원장 연동 세팅으로 옵션 추가함
                    if (m_cfgForm.GetValue("거래처검색시매출원장연동", "False") == "True")
                    {
                        MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
                        DevExpress.Xpf.Docking.DocumentPanel prevDoc = mainWindow.dockManager.ActiveDockItem as DevExpress.Xpf.Docking.DocumentPanel;
                        int prevRow = tableView1.FocusedRowHandle;
                        ColumnBase prevColumn = dataGrid1.CurrentColumn;

                        // 기존 창이 있는지 확인
                        CustomerLedgerReportUC newCluc = new CustomerLedgerReportUC(this.m_bizMode, -1);
                        // MdiChildShow returns either the new control or an already open one. A
                        // null result ends the handler here, so RefreshSheet and the trade-stop
                        // check below are skipped in that case.
                        CustomerLedgerReportUC cluc = mainWindow.MdiChildShow(newCluc, false, true) as CustomerLedgerReportUC;
                        if (cluc == null) // 취소했을 때
                            return;
                        // A newly created ledger control is filled only once it has loaded. The
                        // Loaded handler removes itself, so the fill and the query run once.
                        if (cluc == newCluc) // 새로 불러온 창이라면(로딩이 완료되어야 하므로 대기를 걸음.
                        {
                            void onLoaded(object s, RoutedEventArgs e)
                            {
                                cluc.fbCustomersBuy.SetTextCode(this.fbCustomer?.Code ?? String.Empty, this.fbCustomer?.Text ?? String.Empty);
                                if (!String.IsNullOrEmpty(cluc.fbCustomersBuy?.Code))
                                    cluc.btnQuery.PerformClick();
                                cluc.Loaded -= onLoaded;
                            }
                            cluc.Loaded += onLoaded;

                        }
                        else
                        {
                            // An already open ledger is filled at once, and its query runs only
                            // when a customer code was set.
                            cluc.fbCustomersBuy?.SetTextCode(this.fbCustomer?.Code ?? String.Empty, this.fbCustomer?.Text ?? String.Empty);
                            if (!String.IsNullOrEmpty(cluc.fbCustomersBuy?.Code))
                                cluc.btnQuery.PerformClick();
                            //처음 로딩된 창이 아니라면 UI가 다시 로딩되는 시점. 즉, 탭이 변경되는 시점에 원상복귀함.
                            this.Dispatcher.BeginInvoke(new Action(
                        delegate ()
                        {
                        }));
                        }




                    }
                }

            }


            // Reloads with the default arguments: no specific slip (-1), no refocus target, and no
            // kept selection.
            RefreshSheet();

            // The trade-stop check runs after the grid has been reloaded. If it fails, the
            // sign-document check below is skipped.
            if (!CheckTradeStopCustomer()) return;

            if (GVar.ConfigDB.AddonModuSign && GVar.ConfigDB.AddonBrinelix1937Yn && m_bizMode == BizMode.SALE)
            {
                // If the sign-document check fails, the screen and the customer are cleared. Focus
                // goes back to the customer finder through BeginInvoke, so it happens after the
                // current event has finished.
                if (false == DbObject.CustomersTable.CheckModuSignDoc(m_dtRowCust, false))
                {
                    ClearScreen(false);
                    this.Dispatcher.BeginInvoke(new Action(
                    delegate ()
                    {
                        fbCustomer.Focus();
                    }));
                    return;
                }
            }
        }

        // 새로고침만 하고, 메모창은 다시 자동열기하지 않음
        private void fbCustomer_ReTryEnterKeyDown(object sender, int extra1)
        {
            // The refresh keeps the focused line and shows a wait dialog. The lines that follow
            // read m_dtRowCust["code"], so a customer row must already be loaded.
            RefreshSheetKeep(-1, true);
            bool isAutoOpenMemoWindow;

            isAutoOpenMemoWindow = bool.Parse(m_cfgForm.GetValue("거래처메모창자동열기", "False"));
            RefreshCustomerMemoWindow(isAutoOpenMemoWindow, GMod.ConvertToInt(m_dtRowCust["code"]), m_dtRowCust["comp_alias"].ToString());
            RefreshBalance();
            RefreshSumGridAll(true, true, true);
            RefreshBalance();

            // The cached product search results are emptied, so the next product search does not
            // reuse results from before the retry.
            if (m_prodFindedTable != null)
                m_prodFindedTable.Clear();

            if (m_prodFindedReturnTable != null)
                m_prodFindedReturnTable.Clear();
        }


        #endregion (protected|private 함수)
    }
}
