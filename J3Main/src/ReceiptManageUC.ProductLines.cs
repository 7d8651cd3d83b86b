/*
 * Turns receipt slip detail rows into printable product lines for ReceiptManageUC and gathers the
 * point totals for the same receipt. LoadCustProdNameCache fills a per-customer map of custom
 * output names, which GetCustProdName reads while GetProductInfo builds one ProductInfo from a
 * DataRow by applying the receipt options for name, unit, barcode, norm length, VAT split and
 * remarks. GetMergeProductList collapses ProductInfo lines that share name, unit and price, and
 * GetMergeProductList_Ixtatix does the same over DataTable rows. GetPointData sums saved and used
 * points from m_table2 and writes them into a TotalInfo. The name map has to be loaded for the
 * slip's customer before GetProductInfo runs, because the lookup only reads whatever the map
 * holds.
 */
namespace J3Main
{
    using DevExpress.XtraEditors;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.Properties;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;

    public partial class ReceiptManageUC : MdiChildCommon
    {
        /// <summary>
        /// Fills m_dicCustProdName with the customer's custom output names under keys of the form
        /// "gcode|pcode", so a row with gcode 3 and pcode 120 is stored under "3|120". It returns
        /// early when the option is off, or when the map already holds this customer's names, so
        /// repeated calls for the same customer run no query.
        /// </summary>
        private void LoadCustProdNameCache(int _ccode)
        {
            if (!m_receiptOptions.IsUseCustProdName) return;
            // The customer code is recorded before the query runs. If the query returns null, the
            // map stays empty but the customer still counts as loaded, so later calls for the same
            // customer return here and do not query again.
            if (this.m_nCustProdNameCcode == _ccode) return;
            // The map is cleared first so that names from the previously loaded customer are never
            // matched against this customer's lines.
            this.m_dicCustProdName.Clear();
            this.m_nCustProdNameCcode = _ccode;

            CustomerXProductPnameTable tbl = new CustomerXProductPnameTable(GVar.Db);
            DataTable tableR = tbl.GetListByCustomer(_ccode);
            if (tableR == null) return;

            // The indexer assignment lets a later row with the same key overwrite an earlier one,
            // where Add would throw on the duplicate key.
            foreach (DataRow row in tableR.Rows)
            {
                string key = row["gcode"].ToString() + "|" + row["pcode"].ToString();
                this.m_dicCustProdName[key] = row["out_pname"].ToString();
            }
        }

        /// <summary>
        /// The exact "gcode|pcode" key is tried first, then the "0|pcode" entry as a fallback. For
        /// gcode 5 and pcode 120 it tries "5|120" and then "0|120". It returns an empty string when
        /// the option is off, when the map is empty or when neither key matches, and callers treat
        /// an empty result as keeping the product's own name.
        /// </summary>
        private string GetCustProdName(int _gcode, int _pcode)
        {
            if (!m_receiptOptions.IsUseCustProdName) return string.Empty;
            if (this.m_dicCustProdName.Count == 0) return string.Empty;
            string res = string.Empty;

            if (this.m_dicCustProdName.TryGetValue(_gcode.ToString() + "|" + _pcode.ToString(), out res))
            {
                return res;
            }

            // With gcode 0 the fallback key would be the same as the first lookup, so it is not
            // tried a second time.
            if (_gcode != 0)
            {
                if (this.m_dicCustProdName.TryGetValue("0|" + _pcode.ToString(), out res))
                {
                    return res;
                }
            }

            return string.Empty;
        }


        #region GetProductInfo
        /// <summary>
        /// Builds one ProductInfo from a slip detail row. When PrintBarcodeType is 0 or 4, it also
        /// writes the chosen barcode back into the row's prod_bcode column, so the caller's row
        /// changes too. Supply and VAT may be recomputed from the stored amount according to the
        /// VAT and discount options.
        /// </summary>
        private ProductInfo GetProductInfo(DataRow _row)
        {
            // Every column read below must exist in the row's table, because DataRow indexing by
            // name throws on an unknown column. Only the user_define, renlevik and rcpersalarycode
            // reads are guarded, and only the rcpersalarycode read is wrapped in a try.
            int _pcode = Convert.ToInt32(_row["prod_code"]);
            string _dealdate = Convert.ToString(_row["dealdate"]);
            string _pname = string.Empty;

            // With slip-type view on, slip types 20, 21 and 22 get their resource label in
            // brackets as a name prefix. Any other type gets no prefix.
            if (this.m_receiptOptions.IsSliptypeView)
            {
                switch (_row["slip_type"].ToString())
                {
                    case "20":
                        _pname = string.Format("[{0}]", Properties.Resources.DB_CD_2320);
                        break;
                    case "21":
                        _pname = string.Format("[{0}]", Properties.Resources.DB_CD_2321);
                        break;
                    case "22":
                        _pname = string.Format("[{0}]", Properties.Resources.DB_CD_2322);
                        break;
                    default:
                        break;
                }
            }
            string _pname_org = Convert.ToString(_row["pname"]);
            // The custom name replaces only pname, and any bracketed prefix is kept in front of
            // it. The gcode is used only when project management is on; otherwise it is 0, so only
            // the "0|pcode" entry can match.
            if (m_receiptOptions.IsUseCustProdName)
            {
                int _gcode = ((GVar.ConfigDB.AddonProjectManage == true) ? GMod.ConvertToInt(_row["gcode"]) : 0);                
                string custProdName = this.GetCustProdName(_gcode, _pcode);

                if (!string.IsNullOrEmpty(custProdName))
                {
                    _pname_org = custProdName;
                }
            }

            _pname += _pname_org;

            string _pnorm = Convert.ToString(_row["pnorm"]);
            // unit_det takes priority whenever it is not empty; otherwise the product's own
            // prod_unit is used.
            string _unit = (!string.IsNullOrEmpty(Convert.ToString(_row["unit_det"]))) ? Convert.ToString(_row["unit_det"]) : Convert.ToString(_row["prod_unit"]);
            double _qty = Convert.ToDouble(_row["qty"]);
            double _price = Convert.ToDouble(_row["price"]);
            double _dc = Convert.ToDouble(_row["dc"]);
            double _supply = Convert.ToDouble(_row["sup_amt"]);
            double _vat = Convert.ToDouble(_row["vat"]);
            double _amount = Convert.ToDouble(_row["tot_amt"]);
            double _boxQty = Convert.ToDouble(_row["box_qty"]);
            double _pceQty = Convert.ToDouble(_row["pce_qty"]);
            double _bowlQty = Convert.ToDouble(_row["bowl_qty"]);
            string _barCode = Convert.ToString(_row["prod_bcode"]);

            double _boxPrice = 0;
            string _serialNo = string.Empty;
            string _cp2201 = string.Empty;
            string _colorName = "";
            string _projectName = string.Empty;
            string _loadplace = string.Empty;
            double _preprice = 0;
            string _animalTrace = string.Empty;
            string _renlevik = string.Empty;

            string _rcpersalarycode = string.Empty;
            double _detslipType = 0;

            int _nTaxType = -1;
            double _curqty = 0;
            string _production = String.Empty;
            // 균사체 인입수량
            double _packqty = 0;
            double _bowlpackqty = 0;
            // Each addon flag gates its own column read, so these columns only need to exist in
            // the row when their addon is on.
            if (GVar.ConfigDB.AddonSerialManager == true) // 시리얼넘버  
            {
                _serialNo = _row["serialno"].ToString();
            }

            // A DBNull box_price leaves the box price at 0 rather than failing the conversion.
            if (GVar.ConfigDB.AddonBoxPrice == true && _row["box_price"] != DBNull.Value) _boxPrice = Convert.ToDouble(_row["box_price"]);
            if (GVar.ConfigDB.AddonCp2201Yn == true && _row["cp2201_lot"] != null) _cp2201 = _row["cp2201_lot"].ToString();
            if (GVar.ConfigDB.AddonProjectManage == true) _projectName = _row["const_name"].ToString();
            if (GVar.ConfigDB.AddonAnimalTrace == true) _animalTrace = _row["animal_no"].ToString();
            if (GVar.ConfigDB.AddonRenlevik == true)
            {
                // An empty grade stays empty, so no bare grade suffix is printed without a value.
                if (_row["renlevik_grade"].ToString().Equals(""))
                {
                    _renlevik = "";
                }
                else
                {
                    _renlevik = _row["renlevik_grade"].ToString() + "등급";
                }
                // If the rcpersalarycode column is missing from the row, the indexer throws, and
                // the catch turns that into an empty code.
                try
                {
                    _rcpersalarycode = _row["rcpersalarycode"].ToString();
                }
                catch (Exception)
                {
                    _rcpersalarycode = string.Empty;
                }
            }

            string _barcodeText = string.Empty;
            // The barcode text starts with a space so it can be appended directly after other
            // printed text. Only types 0 and 4 also replace _barCode and the row's prod_bcode.
            // Types 1, 2 and 3 fill only _barcodeText, and _barCode keeps the stored prod_bcode.
            if (this.m_receiptOptions.IsPrintBarcode)
            {
                switch (this.m_receiptOptions.PrintBarcodeType)
                {
                    // 규격바코드 인쇄가 체크되었을 경우

                    case 0:
                    case 4: // 규격 바코드 용량포함형
                        // PrintBarcodeNo 0 to 2 selects pce_bcode1 to pce_bcode3, and 3 to 5
                        // selects box_bcode1 to box_bcode3. Any other value leaves the text empty,
                        // and the row's prod_bcode is then set to an empty string below.
                        switch (this.m_receiptOptions.PrintBarcodeNo)
                        {
                            case 0:
                                _barcodeText = string.Format(" {0}", Convert.ToString(_row["pce_bcode1"]));
                                break;
                            case 1:
                                _barcodeText = string.Format(" {0}", Convert.ToString(_row["pce_bcode2"]));
                                break;
                            case 2:
                                _barcodeText = string.Format(" {0}", Convert.ToString(_row["pce_bcode3"]));
                                break;
                            case 3:
                                _barcodeText = string.Format(" {0}", Convert.ToString(_row["box_bcode1"]));
                                break;
                            case 4:
                                _barcodeText = string.Format(" {0}", Convert.ToString(_row["box_bcode2"]));
                                break;
                            case 5:
                                _barcodeText = string.Format(" {0}", Convert.ToString(_row["box_bcode3"]));
                                break;
                            default:
                                break;
                        }
                        _row["prod_bcode"] = _barcodeText.Trim();	// 통합인쇄시 바코드 입력을 위해 대입.
                        _barCode = _barcodeText.Trim();
                        break;
                    case 1: // 제조사 바코드
                        _barcodeText = string.Format(" {0}", Convert.ToString(_row["prod_code2"]));
                        break;
                    case 2: // 단품 바코드
                        _barcodeText = string.Format(" {0}", Convert.ToString(_row["prod_code1"]));
                        break;
                    case 3: // 제조사+공급사바코드
                        string makerName = string.Empty;
                        // A maker_code of 0 leaves the maker name empty, so the barcode text
                        // becomes a single space.
                        if (GMod.ConvertToInt(_row["maker_code"]) != 0)
                        {
                            makerName = Convert.ToString(_row["maker_name"]);
                        }
                        _barcodeText = string.Format(" {0}", makerName); // 필드에 메이커 바코드는 없고 메이커명만 있음
                        break;
                }

            }

            // The stock count is added in parentheses after the norm, so a norm of "500g" with
            // current_qty 12 becomes "500g (12)".
            if (this.m_receiptOptions.IsNormContainStock && ((bool)_row["stock_mng_yn"] == true))
            {
                _pnorm += string.Format(" ({0})", Convert.ToString(_row["current_qty"])); // 재고수량 표시
            }

            // The norm is cut after the stock suffix has been added, so the suffix can be cut as
            // well. With NormLen2 set to 6, "500g (12)" becomes "500g (". NormLen2 must not be
            // negative, because Substring would then throw.
            int _normLen = m_receiptOptions.NormLen2;
            if (_normLen < _pnorm.Length)
            {
                _pnorm = _pnorm.Substring(0, _normLen);
            }

            // With VAT-inclusive printing, supply and VAT are split again from the amount in two
            // cases: when the line has a discount that does not change the total and has VAT, or
            // whenever the VAT is 0. When the discount does change the total, only the VAT-0 case
            // gets here, and the discount is added back to the amount first. The local amount is
            // used only for this split. VAT is whatever is left after CalcSupply, so supply plus
            // VAT equals the amount that was split.
            if (this.m_receiptOptions.IsVatInclude == true)
            {
                if ((_dc != 0 && this.m_receiptOptions.IsDcChangeTotal == false && _vat != 0) || _vat == 0)
                {
                    if (this.m_receiptOptions.IsDcChangeTotal == true) _amount += _dc;
                    _supply = J3Main.DbObject.FnPrice.CalcSupply(_amount);
                    _vat = _amount - _supply;
                }
            }
            else
            {
                // Without VAT-inclusive printing, values are recomputed only for discounted lines
                // whose discount does not change the total. A VAT-free line gets the whole amount
                // as supply, and any other line is split through CalcSupply. Lines of every other
                // kind keep their stored supply and VAT.
                if (_dc != 0)
                {
                    if (this.m_receiptOptions.IsDcChangeTotal == false)
                    {
                        if (_vat == 0)
                        {
                            _supply = _amount;
                        }
                        else
                        {
                            _supply = J3Main.DbObject.FnPrice.CalcSupply(_amount);
                            _vat = _amount - _supply;
                        }
                    }
                }
            }

            string _bigo = string.Empty;
            // The two option sets number the same columns differently. For example, remarks is
            // code 0 under PrintVatRemarksType1 but code 1 under PrintVatRemarksType. A code that
            // is not listed leaves the remark empty.
            if (this.m_receiptOptions.IsBigoYN)
            {
                if (this.m_receiptOptions.IsPrintVatRemarks)
                {
                    switch (this.m_receiptOptions.PrintVatRemarksType1)
                    {
                        case 0:
                            _bigo = Convert.ToString(_row["remarks"]);
                            break;
                        case 1:
                            _bigo = Convert.ToString(_row["prod_remarks"]);
                            break;
                        case 2:
                            _bigo = Convert.ToString(_row["prod_loadplace"]);
                            break;
                        case 3:
                            // The price-trend mark compares preprice with the current price. An
                            // empty or zero preprice gives "신규", a lower preprice gives "인상", and
                            // a higher one gives "▼". An equal nonzero preprice leaves the remark
                            // empty.
                            if (string.IsNullOrEmpty(_row["preprice"].ToString()))
                                _bigo = "신규";
                            else if (Convert.ToDouble(_row["preprice"]) != 0 && Convert.ToDouble(_row["preprice"]) < Convert.ToDouble(_row["price"]))
                                _bigo = "인상";
                            else if (Convert.ToDouble(_row["preprice"]) != 0 && Convert.ToDouble(_row["preprice"]) > Convert.ToDouble(_row["price"]))
                                _bigo = "▼";
                            else if (Convert.ToDouble(_row["preprice"]) == 0)
                                _bigo = "신규";
                            break;
                        case 4:
                            _bigo = Convert.ToString(_row["const_name"]);
                            break;
                        case 5:
                            _bigo = Convert.ToString(_row["maker_name"]);
                            break;
                        case 6:                            
                            _bigo = Convert.ToString(_row["order_id"]);
                            break;
                        case 7:
                            _bigo = Convert.ToString(_row["cust_product_bigo"]);
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                if (m_receiptOptions.IsPrintVat)
                {
                    switch (this.m_receiptOptions.PrintVatRemarksType)
                    {
                        case 1:
                            _bigo = Convert.ToString(_row["remarks"]);
                            break;
                        case 2:
                            _bigo = Convert.ToString(_row["prod_remarks"]);
                            break;
                        case 3:
                            _bigo = Convert.ToString(_row["prod_loadplace"]);
                            break;
                        case 8:                                                        
                            _bigo = Convert.ToString(_row["cust_product_bigo"]);
                            break;
                        default:
                            break;
                    }
                }
            }
            // 상품비고
            string _prod_remarks = string.Empty;
            // The product remark is read for every line, whatever the remark options say.
            _prod_remarks = Convert.ToString(_row["prod_remarks"]);

            if (GVar.Db.DbUser == "user_a01" || GVar.Db.DbUser == "user_b02" || GVar.Db.DbUser == "user_c03")
            {
                _colorName = _row["color_name"].ToString(); //원산지                
            }
            _colorName = _row["color_name"].ToString(); //원산지
            _loadplace = Convert.ToString(_row["prod_loadplace"]);
            // The previous price is kept only for these three database user names; for any other
            // user it is 0.
            if (GVar.Db.DbUser == "user_d04" || GVar.Db.DbUser == "user_e05" || GVar.Db.DbUser == "user_b02")
            {
                _preprice = Convert.ToDouble(_row["preprice"]);
            }
            else
            {
                _preprice = 0;
            }

            // An empty slip_type leaves the detail slip type at 0.
            if (_row["slip_type"].ToString() != string.Empty)
            {
                _detslipType = Convert.ToDouble(_row["slip_type"]);
            }

            // tax_type must hold integer text, because Int32.Parse throws on an empty string.
            _nTaxType = Int32.Parse(_row["tax_type"].ToString());

            // The current stock quantity is parsed only with the Garmelin addon on and a non-empty
            // value; otherwise it stays 0.
            if (GVar.ConfigDB.AddonGarmelin == true && _row["current_qty"].ToString() != "")
            {
                _curqty = double.Parse(_row["current_qty"].ToString());
            }

            _production = _row["maker_name"].ToString();
            // 균사체 인입수량
            _packqty = GMod.ConvertToDouble(_row["packqty"]);
            _bowlpackqty = GMod.ConvertToDouble(_row["bowlpackqty"]);

            // For barcode types 0 and 4, _barCode and the row's prod_bcode hold the same rewritten
            // value here. The customer product remark is passed only when its addon is on;
            // otherwise an empty string is passed.
            return new ProductInfo(_pcode, _dealdate, _barcodeText, _pname, _pnorm, _unit, _qty, _price, _supply, _vat, _dc, _bigo,
                _prod_remarks, _boxQty, _pceQty, _bowlQty,
                _row["user_define1"].ToString(), _barCode, _serialNo, _boxPrice, _cp2201, _row["user_define2"].ToString(), _row["user_define3"].ToString(),
                _row["user_define4"].ToString(), _row["user_define5"].ToString(), _row["user_define6"].ToString(), _row["user_define7"].ToString(), _row["user_define8"].ToString(),
                _row["user_define9"].ToString(), _row["user_define10"].ToString(), string.Empty, _row["remarks"].ToString(), _colorName, _projectName, _loadplace, _preprice, _animalTrace, _renlevik, _rcpersalarycode, _detslipType, _row["prod_bcode"].ToString(), _nTaxType, _curqty, _production,
                _packqty, _bowlpackqty, (GVar.ConfigDB.AddonCustomerProductBigo == true) ? _row["cust_product_bigo"].ToString() : string.Empty);
        }
        #endregion


        #region GetMergeProductList
        /// <summary>
        /// Merges lines that have the same name, unit and price into the first matching entry.
        /// Quantities, amounts, VAT, discount and the box, piece and bowl counts are added together. The
        /// entries in the result are the same objects as the input, so input items that merged into
        /// others have their fields changed.
        /// </summary>
        private List<ProductInfo> GetMergeProductList(List<ProductInfo> _productList)
        {
            // The output keeps the first line of each group, and every later input line is
            // compared against all lines kept so far.
            List<ProductInfo> _tempProductList = new List<ProductInfo>();
            for (int i = 0; i < _productList.Count; i++)
            {
                ProductInfo _row = _productList[i];
                bool _check = false;
                for (int j = 0; j < _tempProductList.Count; j++)
                {
                    ProductInfo _tempRow = _tempProductList[j];
                    if (_tempRow.Name.Equals(_row.Name) && _tempRow.Unit.Equals(_row.Unit) && _tempRow.Price == _row.Price)
                    {
                        // With return handling on, lines merge when both have the same detail slip
                        // type of 10 or 0 and quantities of the same sign; otherwise they merge
                        // only when both quantities are negative. For example, -3 and -2 merge
                        // into -5, while +3 and -2 stay as separate lines.
                        if (m_receiptOptions.IsReturnProduct)
                        {
                            if (_tempRow.DetSlipType.Equals(_row.DetSlipType))
                            {
                                if (_row.DetSlipType == 10 || _row.DetSlipType == 0)
                                {
                                    if (Math.Sign(_tempRow.Qty).Equals(Math.Sign(_row.Qty)))
                                    {
                                        // When the product codes differ, the norms are joined, so
                                        // "500g" plus "1kg" becomes "500g, 1kg". Price is part of
                                        // the match key, so it is not added.
                                        if (_tempRow.Code != _row.Code) _tempRow.Norm += string.Format(", {0}", _row.Norm);
                                        _tempRow.Qty += _row.Qty;
                                        _tempRow.Amount += _row.Amount;
                                        _tempRow.Vat += _row.Vat;
                                        _tempRow.Dc += _row.Dc;
                                        _tempRow.BoxQty += _row.BoxQty;
                                        _tempRow.PceQty += _row.PceQty;
                                        _tempRow.BowlQty += _row.BowlQty;
                                        _check = true;
                                        // continue moves on to the next kept line; it does not
                                        // leave the inner loop.
                                        continue;
                                    }
                                }
                            }

                            if (_tempRow.Qty < 0 && _row.Qty < 0)
                            {
                                if (_tempRow.Code != _row.Code) _tempRow.Norm += string.Format(", {0}", _row.Norm);
                                _tempRow.Qty += _row.Qty;
                                _tempRow.Amount += _row.Amount;
                                _tempRow.Vat += _row.Vat;
                                _tempRow.Dc += _row.Dc;
                                _tempRow.BoxQty += _row.BoxQty;
                                _tempRow.PceQty += _row.PceQty;
                                _tempRow.BowlQty += _row.BowlQty;
                                _check = true;
                            }
                        }
                        else
                        {
                            // Without return handling every match merges regardless of sign, so +3
                            // and -2 of the same line net to a quantity of 1.
                            if (_tempRow.Code != _row.Code) _tempRow.Norm += string.Format(", {0}", _row.Norm);
                            _tempRow.Qty += _row.Qty;

                            _tempRow.Amount += _row.Amount;
                            _tempRow.Vat += _row.Vat;
                            _tempRow.Dc += _row.Dc;
                            _tempRow.BoxQty += _row.BoxQty;
                            _tempRow.PceQty += _row.PceQty;
                            _tempRow.BowlQty += _row.BowlQty;
                            _check = true;
                        }
                    }
                }

                if (_check == false)
                {
                    // A line that merged nowhere is kept as the same object, which later lines may
                    // then add into.
                    _tempProductList.Add(_row);
                }
            }

            return _tempProductList;
        }
        #endregion


        #region 거래명세서 합치기
        // 거래명세서합치기
        private DataTable GetMergeProductList_Ixtatix(DataTable _productList)
        {
            // Clone copies only the schema, and rows are added from ItemArray copies. Merging
            // therefore changes rows of the new table and leaves the input table untouched, unlike
            // the list version.
            DataTable _tempProductList = _productList.Clone();

            for (int i = 0; i < _productList.Rows.Count; i++)
            {
                DataRow _row = _productList.Rows[i];
                bool _check = false;
                for (int j = 0; j < _tempProductList.Rows.Count; j++)
                {
                    DataRow _tempRow = _tempProductList.Rows[j];

                    // Name, unit and price are compared as strings, so two prices match only when
                    // their text forms are identical.
                    if (_tempRow["pname"].ToString().Equals(_row["pname"].ToString()) && _tempRow["prod_unit"].ToString().Equals(_row["prod_unit"].ToString()) && _tempRow["price"].ToString().Equals(_row["price"].ToString()))
                    {
                        if (m_receiptOptions.IsReturnProduct && _tempRow["slip_type"].ToString().Equals(_row["slip_type"].ToString()))
                        {
                            if (_row["slip_type"].ToString() == "10" || _row["slip_type"].ToString() == "0")
                            {
                                // Same-sign lines of slip type 10 or 0 merge here, and continue
                                // moves on to the next kept row.
                                if (Math.Sign(GMod.ConvertDbToDouble(_tempRow["qty"].ToString())).Equals(Math.Sign(GMod.ConvertDbToDouble(_row["qty"].ToString()))))
                                {
                                    if (_tempRow["prod_code"].ToString() != _row["prod_code"].ToString()) { _tempRow["pnorm"] = _tempRow["pnorm"] + string.Format(", {0}", _row["pnorm"]); }
                                    _tempRow["qty"] = GMod.ConvertToDouble(_tempRow["qty"].ToString()) + GMod.ConvertToDouble(_row["qty"].ToString());
                                    _tempRow["sup_amt"] = GMod.ConvertToDouble(_tempRow["sup_amt"].ToString()) + GMod.ConvertToDouble(_row["sup_amt"].ToString());
                                    _tempRow["vat"] = GMod.ConvertToDouble(_tempRow["vat"].ToString()) + GMod.ConvertToDouble(_row["vat"].ToString());
                                    _tempRow["box_qty"] = GMod.ConvertToDouble(_tempRow["box_qty"].ToString()) + GMod.ConvertToDouble(_row["box_qty"].ToString());
                                    _tempRow["pce_qty"] = GMod.ConvertToDouble(_tempRow["pce_qty"].ToString()) + GMod.ConvertToDouble(_row["pce_qty"].ToString());
                                    _tempRow["bowl_qty"] = GMod.ConvertToDouble(_tempRow["bowl_qty"].ToString()) + GMod.ConvertToDouble(_row["bowl_qty"].ToString());
                                    _tempRow["tot_amt"] = GMod.ConvertToDouble(_tempRow["tot_amt"].ToString()) + GMod.ConvertToDouble(_row["tot_amt"].ToString());
                                    _tempRow["dc"] = GMod.ConvertToDouble(_tempRow["dc"].ToString()) + GMod.ConvertToDouble(_row["dc"].ToString());
                                    _check = true;
                                    continue;
                                }
                            }
                        }

                        // This is reached both when return handling is off and when the return
                        // checks above do not apply. With return handling on, only two
                        // negative-quantity lines are merged here.
                        if (m_receiptOptions.IsReturnProduct && !(GMod.ConvertDbToDouble(_tempRow["qty"].ToString()) < 0 && GMod.ConvertDbToDouble(_row["qty"].ToString()) < 0)) continue;
                        if (_tempRow["prod_code"].ToString() != _row["prod_code"].ToString())
                        {
                            _tempRow["pnorm"] = _tempRow["pnorm"] + string.Format(", {0}", _row["pnorm"]);
                        }
                        _tempRow["qty"] = GMod.ConvertToDouble(_tempRow["qty"].ToString()) + GMod.ConvertToDouble(_row["qty"].ToString());
                        _tempRow["sup_amt"] = GMod.ConvertToDouble(_tempRow["sup_amt"].ToString()) + GMod.ConvertToDouble(_row["sup_amt"].ToString());
                        _tempRow["vat"] = GMod.ConvertToDouble(_tempRow["vat"].ToString()) + GMod.ConvertToDouble(_row["vat"].ToString());
                        _tempRow["box_qty"] = GMod.ConvertToDouble(_tempRow["box_qty"].ToString()) + GMod.ConvertToDouble(_row["box_qty"].ToString());
                        _tempRow["pce_qty"] = GMod.ConvertToDouble(_tempRow["pce_qty"].ToString()) + GMod.ConvertToDouble(_row["pce_qty"].ToString());
                        _tempRow["bowl_qty"] = GMod.ConvertToDouble(_tempRow["bowl_qty"].ToString()) + GMod.ConvertToDouble(_row["bowl_qty"].ToString());
                        _tempRow["tot_amt"] = GMod.ConvertToDouble(_tempRow["tot_amt"].ToString()) + GMod.ConvertToDouble(_row["tot_amt"].ToString());
                        _tempRow["dc"] = GMod.ConvertToDouble(_tempRow["dc"].ToString()) + GMod.ConvertToDouble(_row["dc"].ToString());
                        _check = true;
                    }
                }

                if (_check == false)
                {
                    // ItemArray copies the row's values into a new row of the cloned table.
                    _tempProductList.Rows.Add(_row.ItemArray);
                }
            }

            return _tempProductList;
        }
        #endregion


        #region 포인트
        /// <summary>
        /// Sums savepoint and usepoint over the m_table2 rows picked for this customer, and sets
        /// the totals and the customer's current point balance on _totalInfo. Entries in
        /// _prevNidxKeyList are excluded from the sum; the list is only read here. _dealdates and
        /// _midxs are inserted into IN clauses as given, so each must be a non-empty,
        /// comma-separated list.
        /// </summary>
        private void GetPointData(TotalInfo _totalInfo, int _ccode, string _dealdate, int _midx, ref List<int> _prevNidxKeyList, DateTime _data_created, Boolean _bProject = false, int _gcode = 0, string _midxs = "", string _dealdates = "")
        {
            string _sql = string.Empty;
            string _prevNidxKey = string.Empty;
            // 인쇄 주문일자 공급일자가 다른 날짜를 공유한다.
            // 해당 적립금 출력시 출력일자를 기준으로 하여 당일 누적된 적립금을 인쇄해야하는 경우 주문일자를 적용하면 
            // 출력 일자 이전에 수행된 내역까지 조회되게 됨.
            // 모든 출력물 조회시 공급일자를 적용해야 할 경우 주문일자를 적용하면 조회되지 않는 경우가 발생한다.
            // 그래서 출력일자를 기준으로 인쇄시에만 차이가 발생하므로 출력일자가 다른 데이터가 조회되는지 판단한다.
            // 다른 경우 출력일자로 값을 조회한다.
            if (_prevNidxKeyList.Count > 0)
            {
                // A list of 4 and 9 gives "4, 9, ", and the trailing ", " is then cut off to leave
                // "4, 9".
                for (int i = 0; i < _prevNidxKeyList.Count; ++i)
                    _prevNidxKey += _prevNidxKeyList[i].ToString() + ", ";
            }
            if (_prevNidxKey != "") _prevNidxKey = _prevNidxKey.Substring(0, _prevNidxKey.Length - 2);
            DataRow _stmPrintRow = null;
            if (_bProject)
            {
                // A string argument ignores the yyyy-MM-dd format, so _dealdate has to arrive
                // already in that form. The project variant counts only slips that have detail
                // rows for _gcode.
                _sql += string.Format("SELECT a.dealdate, a.data_created, a.ccode FROM {0} AS a, {1} AS b WHERE a.midx = b.midx AND a.midx > {2} AND a.ccode = {3} AND a.dealdate = '{4:yyyy-MM-dd}'", m_table1M, m_table1D, _midx, _ccode, _dealdate);
                _sql += string.Format(" AND b.gcode = {0}", _gcode);
            }
            else
            {
                _sql += string.Format("SELECT dealdate, data_created, ccode FROM {0} WHERE midx > {1} AND ccode = {2} AND dealdate = '{3:yyyy-MM-dd}'", m_table1M, _midx, _ccode, _dealdate);
            }
            // At most one slip with a higher midx on the same customer and date is fetched. Its
            // creation time bounds the point window below.
            _sql += " limit 0,1";

            _stmPrintRow = GVar.Db.GetDataRow(_sql);

            _sql = string.Empty;
            _sql += "SELECT nidx, IFNULL(`savepoint`, 0) AS `savepoint`, IFNULL(usepoint, 0) AS usepoint, data_created ";
            _sql += " FROM " + m_table2;
            // Without customer search and receive-today, only rows of this date with dealidx2 0
            // are taken, from _data_created up to the later slip's creation time if one exists.
            // For example, a slip created at 10:00 followed by another at 10:30 gives a window
            // from 10:00 to 10:30. With receive-today on, every row for that date and customer is
            // taken.
            if (chkCustomerSearch.IsChecked == false)
            {
                if (m_receiptOptions.IsPrintReceiveToday == false)
                {
                    _sql += string.Format(" WHERE (dealdate = '{0:yyyy-MM-dd}' AND dealidx2 = 0 AND ccode = {1}", Convert.ToDateTime(_dealdate), _ccode);
                    if (_stmPrintRow != null)
                    {
                        if (Convert.ToInt32(_stmPrintRow["ccode"]) == _ccode)
                            _sql += string.Format(" AND data_created BETWEEN '{0:yyyy-MM-dd HH:mm:ss}' AND '{1:yyyy-MM-dd HH:mm:ss}'", _data_created, Convert.ToDateTime(_stmPrintRow["data_created"]));
                        else _sql += string.Format(" AND data_created >= '{0:yyyy-MM-dd HH:mm:ss}'", _data_created);
                    }
                    else _sql += string.Format(" AND data_created >= '{0:yyyy-MM-dd HH:mm:ss}'", _data_created);
                }
                else
                {
                    _sql += string.Format(" WHERE (dealdate = '{0:yyyy-MM-dd}' AND ccode = {1}", Convert.ToDateTime(_dealdate), _ccode);
                }
            }
            else
            {
                // Customer search matches any of the supplied deal dates instead of a single date,
                // and it has no upper time bound.
                if (m_receiptOptions.IsPrintReceiveToday == false)
                {
                    _sql += string.Format(" WHERE (dealdate in ({0}) AND dealidx2 = 0 AND ccode = {1}", _dealdates, _ccode);
                    _sql += string.Format(" AND data_created >= '{0:yyyy-MM-dd HH:mm:ss}'", _data_created);
                }
                else
                {
                    _sql += string.Format(" WHERE (dealdate in ({0}) AND ccode = {1}", _dealdates, _ccode);
                }

            }

            if (_prevNidxKey != "") _sql += string.Format(" AND nidx NOT IN ({0})", _prevNidxKey);

            _sql += string.Format(" AND dealnum_recv is null");

            // This closes the parenthesis opened after WHERE, and the OR branches add rows linked
            // through dealidx or dealidx2 to any of _midxs.
            _sql += string.Format(") OR dealidx in ({0}) OR dealidx2 in ({0})", _midxs);

            if (_bProject) _sql += string.Format(" AND gcode = {0}", _gcode);

            DataTable _table = GVar.Db.GetDataTable(_sql);
            double _savePoint = 0.00;
            double _usePoint = 0.00;
            // IFNULL in the query turns null points into 0. A null table leaves SavePoint and
            // UsePoint as they were, while CurPont is still set below.
            if (_table != null)
            {
                foreach (DataRow _row in _table.Rows)
                {
                    _savePoint += Convert.ToDouble(_row["savepoint"]);
                    _usePoint += Convert.ToDouble(_row["usepoint"]);
                }
                _totalInfo.SavePoint = _savePoint;
                _totalInfo.UsePoint = _usePoint;
            }
            // The current balance comes from CustomersTable and does not depend on the rows summed
            // above.
            _totalInfo.CurPont = CustomersTable.GetCurnPoint(_ccode);
        }
        #endregion
    }
}
