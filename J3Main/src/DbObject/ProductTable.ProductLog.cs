/*
 * Builds readable change-log messages for product edits, writes them to the product log table, and
 * saves an edited product row through a fixed chain of table updates. GetRowColumnName_Main and
 * GetRowColumnName_TotalOffice each take one column name and compare the row's Original and
 * Current values. They turn codes into names through GetCodeName, or flags into fixed labels. They
 * return "[label] 변경전:…, 변경후:…" only when the two rendered texts differ. InsertProdLog stores such
 * a message against a numeric product code and the logged-in user. UpdateRow_Mutil validates the
 * row, then updates the master, detail, related and box-price tables in order, stopping at the
 * first failure. UpdateRowStockBegin validates the row and updates only the opening stock.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using MjLib;

namespace J3Main.DbObject
{
    internal partial class ProductTable : TableBase
    {
        #region 상품로그처리
        /// <summary>
        /// 상품로그감지
        /// </summary>
        /// <param name="_nRow">수정이후데이터</param>
        /// <param name="_iOcode">로그남기는지사점코드</param>
        /// <param name="_sCname">컬럼명</param>
        private string GetRowColumnName_Main(DataRow _nRow, int _iOcode, string _sCname)
        {
            // Stays empty unless the switch below produces differing before and after texts, so
            // callers can treat an empty return as "nothing to log".
            string strMessage = string.Empty;

            // All three stay empty when the column name matches no case. Empty before and after
            // texts compare equal, so an unknown column always yields an empty message.
            string nColumnMeans = string.Empty; // 해석한 컬럼명(markdown 코드)
            string nModifyBefore = string.Empty; // 변경전
            string nModifyAfter = string.Empty; // 변경후
            string nOffice_name = string.Empty; // 사점이름

            // Runs once per call, even for product-level columns whose labels never use the office
            // name. Only the office-specific cases further down put it into the label, as "(office
            // name) 기준단가". The lookup concatenates the integer office code directly into the
            // query.
            nOffice_name = GVar.Db.ExecuteScalar("SELECT a.comp_name FROM offices AS a WHERE a.code = " + _iOcode, false);

            // Column names are matched exactly and case-sensitively, so "Name" would fall to
            // default and produce no message. The string cases are copy-paste uniform, so a new
            // column needs a label, a before value and an after value, or it stays silent.
            switch (_sCname)
            {
                #region 스위치문 맥락 : 상품 로그
                /// <summary>
                /// 스위치문 맥락 : 상품 로그
                /// </summary> 
                case "code1": //상품코드
                    {
                        // The label is the Korean display name that ends up inside the square
                        // brackets of the log message, not the database column name.
                        nColumnMeans = "상품코드";
                        // Reading DataRowVersion.Original needs a row that has an original
                        // version, as a Modified or Unchanged row does. A newly added row throws
                        // VersionNotFoundException here. DBNull renders as an empty string, so a
                        // cleared value logs as blank.
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "code2":
                    {
                        // code2 has no trailing column comment like its neighbours, but it is
                        // handled the same way: raw text before and after.
                        nColumnMeans = "관리코드";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "name": //상품명
                    {
                        nColumnMeans = "상품명";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "norm": //규격
                    {
                        nColumnMeans = "규격";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "prod_cate_code": //상품분류
                    {
                        nColumnMeans = "상품분류";
                        // DBNull and empty values render as "", so this check skips the name query
                        // for a missing code and leaves that side blank. For example, original 3
                        // and current DBNull gives before = the name for category 3 and after =
                        // "", so a message is produced.
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() != "")
                        {
                            // Logs the category name rather than the numeric code. Because the
                            // final comparison is on the rendered names, changing between two
                            // codes that share the same name produces no message.
                            nModifyBefore = GetCodeName("SELECT a.name FROM product_category AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Original]);
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() != "")
                        {
                            nModifyAfter = GetCodeName("SELECT a.name FROM product_category AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Current]);
                        }
                        break;
                    }
                case "prod_cate_code2": //상품그룹1
                    {
                        nColumnMeans = "상품그룹1";
                        // Same pattern as 상품분류 but against product_category2. Each side is looked
                        // up separately, so one change costs up to two extra queries.
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() != "")
                        {
                            nModifyBefore = GetCodeName("SELECT a.name FROM product_category2 AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Original]);
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() != "")
                        {
                            nModifyAfter = GetCodeName("SELECT a.name FROM product_category2 AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Current]);
                        }
                        break;
                    }
                case "prod_cate_code3": //상품그룹2
                    {
                        nColumnMeans = "상품그룹2";
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() != "")
                        {
                            // Looked up in product_category3. A code with no matching row yields
                            // whatever ExecuteScalar returns for no result, and is compared as
                            // text.
                            nModifyBefore = GetCodeName("SELECT a.name FROM product_category3 AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Original]);
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() != "")
                        {
                            nModifyAfter = GetCodeName("SELECT a.name FROM product_category3 AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Current]);
                        }
                        break;
                    }
                case "pce_bcode1": //낱개바코드1
                    {
                        nColumnMeans = "낱개바코드1";
                        // Barcodes are logged verbatim. Leading zeros survive because the values
                        // are taken with ToString and never parsed.
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pce_bcode2": //낱개바코드2
                    {
                        nColumnMeans = "낱개바코드2";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pce_bcode3": //낱개바코드3
                    {
                        nColumnMeans = "낱개바코드3";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "box_bcode1": //박스바코드1
                    {
                        nColumnMeans = "박스바코드1";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "box_bcode2": //박스바코드2
                    {
                        nColumnMeans = "박스바코드2";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "box_bcode3": //박스바코드3
                    {
                        nColumnMeans = "박스바코드3";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "bowl_bcode1": //볼 바코드1
                    {
                        nColumnMeans = "볼 바코드1";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "bowl_bcode2": //볼 바코드2
                    {
                        nColumnMeans = "볼 바코드2";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "bowl_bcode3": //볼 바코드3
                    {
                        nColumnMeans = "볼 바코드3";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "remarks": //비고
                    {
                        nColumnMeans = "비고";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "color_code": //색상
                    {
                        nColumnMeans = "색상";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "maker_code": //메이커
                    {
                        nColumnMeans = "메이커";
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() != "")
                        {
                            // Maker codes are resolved to product_maker names. GetCodeName returns
                            // empty for non-numeric text, so a non-numeric code logs as blank
                            // rather than failing.
                            nModifyBefore = GetCodeName("SELECT a.name FROM product_maker AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Original]);

                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() != "")
                        {
                            nModifyAfter = GetCodeName("SELECT a.name FROM product_maker AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Current]);
                        }
                        break;
                    }
                case "stock_mng_yn": //재고관리 
                    {
                        nColumnMeans = "재고관리";
                        // A boolean column renders as "True" or "False". Anything other than
                        // exactly "False", including the "" of DBNull, counts as managed, so a
                        // null flag logs as "관리함".
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() == "False")
                        {
                            nModifyBefore = "관리안함(비재고)";
                        }
                        else
                        {
                            nModifyBefore = "관리함";
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() == "False")
                        {
                            nModifyAfter = "관리안함(비재고)";
                        }
                        else
                        {
                            nModifyAfter = "관리함";
                        }
                        break;
                    }
                case "packqty": //내품수량
                    {
                        nColumnMeans = "내품수량";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "bowlpackqty": //볼내품수량
                    {
                        nColumnMeans = "볼내품수량";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "tax_yn": //부가세
                    {
                        nColumnMeans = "부가세";
                        // Only the texts "0", "1" and "2" get a label. Any other value, including
                        // DBNull, leaves that side empty, so a change from 5 to 7 leaves both
                        // sides empty and produces no message.
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() == "0")
                        {
                            nModifyBefore = "면세";
                        }
                        else if (_nRow[_sCname, DataRowVersion.Original].ToString() == "1")
                        {
                            nModifyBefore = "과세";
                        }
                        else if (_nRow[_sCname, DataRowVersion.Original].ToString() == "2")
                        {
                            nModifyBefore = "영세";
                        }

                        // Evaluated independently of the original side. For example, 0 to 1 gives
                        // "[부가세] 변경전:면세, 변경후:과세".
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() == "0")
                        {
                            nModifyAfter = "면세";
                        }
                        else if (_nRow[_sCname, DataRowVersion.Current].ToString() == "1")
                        {
                            nModifyAfter = "과세";
                        }
                        else if (_nRow[_sCname, DataRowVersion.Current].ToString() == "2")
                        {
                            nModifyAfter = "영세";
                        }
                        break;
                    }
                case "unit": //단위
                    {
                        nColumnMeans = "단위";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "prod_wt": //무게
                    {
                        nColumnMeans = "무게";
                        // Numeric values such as weight are compared as text from ToString, so
                        // values that differ only in trailing decimal digits, such as 1.0 and
                        // 1.00, count as a change.
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pic1": //이미지1
                    {
                        nColumnMeans = "이미지1";
                        // Image columns are logged as whatever text is stored in the column,
                        // unchanged.
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pic2": //이미지2
                    {
                        nColumnMeans = "이미지2";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pic3": //이미지3
                    {
                        nColumnMeans = "이미지3";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pic4": //이미지4
                    {
                        nColumnMeans = "이미지4";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pic5": //이미지5
                    {
                        nColumnMeans = "이미지5";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pic6": //이미지6
                    {
                        nColumnMeans = "이미지6";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pic1_add": //추가이미지1
                    {
                        // The label has a space ("추가 이미지1") that the column comment does not; the
                        // label is what appears in the log.
                        nColumnMeans = "추가 이미지1";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pic2_add": //추가이미지2
                    {
                        nColumnMeans = "추가 이미지2";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pic3_add": //추가이미지3
                    {
                        nColumnMeans = "추가 이미지3";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pic4_add": //추가이미지4
                    {
                        nColumnMeans = "추가 이미지4";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "pic5_add": //추가이미지5
                    {
                        nColumnMeans = "추가 이미지5";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "eord_hidden": //e수발주 자료숨김
                    {
                        nColumnMeans = "e수발주 자료숨김";
                        // Same True/False rendering as the other flags. Here a null or true value
                        // reads "자료숨김" and only an exact "False" reads "숨김아님".
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() == "False")
                        {
                            nModifyBefore = "숨김아님";
                        }
                        else
                        {
                            nModifyBefore = "자료숨김";
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() == "False")
                        {
                            nModifyAfter = "숨김아님";
                        }
                        else
                        {
                            nModifyAfter = "자료숨김";
                        }
                        break;
                    }
                case "eord_stop_yn": //e수발주 자료중지
                    {
                        nColumnMeans = "e수발주 자료중지";
                        // Stop flag. Its free-text reason is logged separately under
                        // eord_stop_reason, so toggling the flag and editing the reason in one
                        // save produces two messages when both columns are asked for.
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() == "False")
                        {
                            nModifyBefore = "중지아님";
                        }
                        else
                        {
                            nModifyBefore = "자료중지";
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() == "False")
                        {
                            nModifyAfter = "중지아님";
                        }
                        else
                        {
                            nModifyAfter = "자료중지";
                        }
                        break;
                    }
                case "eord_stop_reason": //e수발주 중지사유
                    {
                        nColumnMeans = "e수발주 중지사유";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "eord_Infinite_stock": //e수발주 무한재고
                    {
                        nColumnMeans = "e수발주 무한재고";
                        // Unlimited-stock flag, rendered as set or not set. DBNull falls to "설정함"
                        // because it is not the text "False".
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() == "False")
                        {
                            nModifyBefore = "설정안함";
                        }
                        else
                        {
                            nModifyBefore = "설정함";
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() == "False")
                        {
                            nModifyAfter = "설정안함";
                        }
                        else
                        {
                            nModifyAfter = "설정함";
                        }
                        break;
                    }
                case "eord_is_box_only_ord": //e수발주 박스만주문
                    {
                        nColumnMeans = "e수발주 박스만주문";
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() == "False")
                        {
                            nModifyBefore = "설정안함";
                        }
                        else
                        {
                            nModifyBefore = "설정함";
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() == "False")
                        {
                            nModifyAfter = "설정안함";
                        }
                        else
                        {
                            nModifyAfter = "설정함";
                        }
                        break;
                    }
                case "shop_hidden": //쇼핑몰관리여부
                    {
                        nColumnMeans = "쇼핑몰관리여부";
                        // The label is the inverse of the column: False means "관리함" and anything
                        // else means "관리안함". Keep this inversion in mind when reading log entries
                        // for shop_hidden.
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() == "False")
                        {
                            nModifyBefore = "관리함";
                        }
                        else
                        {
                            nModifyBefore = "관리안함";
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() == "False")
                        {
                            nModifyAfter = "관리함";
                        }
                        else
                        {
                            nModifyAfter = "관리안함";
                        }
                        break;
                    }
                case "pos_main_yn": //POS메인상품여부
                    {
                        nColumnMeans = "POS메인상품여부";
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() == "False")
                        {
                            // Rendered as N or Y. For example, False to True gives "[POS메인상품여부]
                            // 변경전:N, 변경후:Y".
                            nModifyBefore = "N";
                        }
                        else
                        {
                            nModifyBefore = "Y";
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() == "False")
                        {
                            nModifyAfter = "N";
                        }
                        else
                        {
                            nModifyAfter = "Y";
                        }
                        break;
                    }
                case "user_define1": //추가항목1
                    {
                        nColumnMeans = "추가항목1";
                        // User-defined fields 1 to 10 are all logged as raw text under the labels
                        // 추가항목1 to 추가항목10.
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "user_define2": //추가항목2
                    {
                        nColumnMeans = "추가항목2";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "user_define3": //추가항목3
                    {
                        nColumnMeans = "추가항목3";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "user_define4": //추가항목4
                    {
                        nColumnMeans = "추가항목4";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "user_define5": //추가항목5
                    {
                        nColumnMeans = "추가항목5";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "user_define6": //추가항목6
                    {
                        nColumnMeans = "추가항목6";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "user_define7": //추가항목7
                    {
                        nColumnMeans = "추가항목7";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "user_define8": //추가항목8
                    {
                        nColumnMeans = "추가항목8";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "user_define9": //추가항목9
                    {
                        nColumnMeans = "추가항목9";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "user_define10": //추가항목10
                    {
                        nColumnMeans = "추가항목10";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "acnt_code_buy": //매입회계계정
                    {
                        nColumnMeans = "매입회계계정";
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() != "")
                        {
                            // Account codes are resolved to names in the accounts table. The
                            // purchase and sales account columns share this table and differ only
                            // in their label.
                            nModifyBefore = GetCodeName("SELECT a.name FROM accounts AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Original]);
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() != "")
                        {
                            nModifyAfter = GetCodeName("SELECT a.name FROM accounts AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Current]);
                        }
                        break;
                    }
                case "acnt_code_sale": //매출회계계정
                    {
                        nColumnMeans = "매출회계계정";
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() != "")
                        {
                            nModifyBefore = GetCodeName("SELECT a.name FROM accounts AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Original]);
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() != "")
                        {
                            nModifyAfter = GetCodeName("SELECT a.name FROM accounts AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Current]);
                        }
                        break;
                    }
                case "stockuseup": //상품재고소진일
                    {
                        nColumnMeans = "상품재고소진일";
                        // Logged as the column's default ToString text, so any date or number here
                        // is formatted by the current culture.
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "slinkercode": //샵링커전용연동코드
                    {
                        nColumnMeans = "샵링커전용연동코드";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "godo5_code": //고도몰자체코드
                    {
                        nColumnMeans = "고도몰자체코드";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                case "attachedfile": //파일첨부
                    {
                        nColumnMeans = "파일첨부";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();
                        break;
                    }
                #endregion
                #region 스위치문 맥락 : 상품사점로그
                /// <summary>
                /// 스위치문 맥락 : 상품사점로그
                /// </summary>
                case "baseprice": //기준단가
                    {
                        // Office-level price. The label carries the office name looked up at the
                        // top, so entries for different offices stay distinguishable, for example
                        // "(office) 기준단가".
                        nColumnMeans = "(" + nOffice_name + ") 기준단가";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();

                        break;
                    }
                case "buyprice": //매입단가
                    {
                        nColumnMeans = "(" + nOffice_name + ") 매입단가";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();

                        break;
                    }
                case "saleprice": //매출단가
                    {
                        nColumnMeans = "(" + nOffice_name + ") 매출단가";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();

                        break;
                    }
                case "sale_charge_code": //매출담당자
                    {
                        nColumnMeans = "(" + nOffice_name + ") 매출담당자";
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() != "")
                        {
                            // The sales employee code is resolved through employees.name, with one
                            // lookup per non-empty side.
                            nModifyBefore = GetCodeName("SELECT a.name FROM employees AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Original]);
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() != "")
                        {
                            nModifyAfter = GetCodeName("SELECT a.name FROM employees AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Current]);
                        }
                        break;
                    }
                case "pointrate": //포인트율
                    {
                        nColumnMeans = "(" + nOffice_name + ") 포인트율";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();

                        break;
                    }
                case "cust_buy_code_d": //주매입처
                    {
                        nColumnMeans = "(" + nOffice_name + ") 주매입처";
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() != "")
                        {
                            // The main supplier is resolved through customers.comp_name, not a
                            // name column like the other lookups.
                            nModifyBefore = GetCodeName("SELECT a.comp_name FROM customers AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Original]);
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() != "")
                        {
                            nModifyAfter = GetCodeName("SELECT a.comp_name FROM customers AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Current]);
                        }
                        break;
                    }

                #endregion
                // Unhandled columns leave all texts empty, which the comparison below turns into
                // an empty message.
                default:
                    break;
            }

            // Compares the rendered texts, not the raw values. A change is logged only when the
            // display text differs, and it is logged even when one side is blank.
            if (nModifyBefore != nModifyAfter)
            {
                strMessage = "[" + nColumnMeans + "]" + " 변경전:" + nModifyBefore + ", 변경후:" + nModifyAfter;
            }
            else
            {
                strMessage = string.Empty;
            }

            return strMessage;
        }

        /// <summary>
        /// Handles only the six office-level columns (prices, point rate, sales employee, main
        /// supplier) with the same labels and lookups as the office section of
        /// GetRowColumnName_Main. Any other column name yields an empty string.
        /// </summary>
        private string GetRowColumnName_TotalOffice(DataRow _nRow, int _iOcode, string _sCname)
        {
            string strMessage = string.Empty;
            string nColumnMeans = string.Empty; // 해석한 컬럼명(markdown 코드)
            string nModifyBefore = string.Empty; // 변경전
            string nModifyAfter = string.Empty; // 변경후
            string nOffice_name = string.Empty; // 사점이름
            // Queried on every call even though only the office cases use it. The integer office
            // code goes straight into the SQL text.
            nOffice_name = GVar.Db.ExecuteScalar("SELECT a.comp_name FROM offices AS a WHERE a.code = " + _iOcode, false);
            switch (_sCname)
            {
                #region 스위치문 맥락 : 상품사점로그
                /// <summary>
                /// 스위치문 맥락 : 상품사점로그
                /// </summary>
                case "baseprice": //기준단가
                    {
                        nColumnMeans = "(" + nOffice_name + ") 기준단가";
                        // Needs an original version on the row, as in GetRowColumnName_Main; a
                        // freshly added row throws here.
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();

                        break;
                    }
                case "buyprice": //매입단가
                    {
                        nColumnMeans = "(" + nOffice_name + ") 매입단가";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();

                        break;
                    }
                case "saleprice": //매출단가
                    {
                        nColumnMeans = "(" + nOffice_name + ") 매출단가";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();

                        break;
                    }
                case "sale_charge_code": //매출담당자
                    {
                        nColumnMeans = "(" + nOffice_name + ") 매출담당자";
                        // An empty employee code skips the lookup and leaves that side blank, as
                        // in the main method.
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() != "")
                        {
                            nModifyBefore = GetCodeName("SELECT a.name FROM employees AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Original]);
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() != "")
                        {
                            nModifyAfter = GetCodeName("SELECT a.name FROM employees AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Current]);
                        }
                        break;
                    }
                case "pointrate": //포인트율
                    {
                        nColumnMeans = "(" + nOffice_name + ") 포인트율";
                        nModifyBefore = _nRow[_sCname, DataRowVersion.Original].ToString();
                        nModifyAfter = _nRow[_sCname, DataRowVersion.Current].ToString();

                        break;
                    }
                case "cust_buy_code_d": //주매입처
                    {
                        nColumnMeans = "(" + nOffice_name + ") 주매입처";
                        if (_nRow[_sCname, DataRowVersion.Original].ToString() != "")
                        {
                            nModifyBefore = GetCodeName("SELECT a.comp_name FROM customers AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Original]);
                        }
                        if (_nRow[_sCname, DataRowVersion.Current].ToString() != "")
                        {
                            nModifyAfter = GetCodeName("SELECT a.comp_name FROM customers AS a WHERE a.code = ", _nRow[_sCname, DataRowVersion.Current]);
                        }
                        break;
                    }

                #endregion
                default:
                    break;
            }

            // Same rule as GetRowColumnName_Main: an empty string means the displayed value did
            // not change or the column is not handled.
            if (nModifyBefore != nModifyAfter)
            {
                strMessage = "[" + nColumnMeans + "]" + " 변경전:" + nModifyBefore + ", 변경후:" + nModifyAfter;
            }
            else
            {
                strMessage = string.Empty;
            }

            return strMessage;
        }


        /// <summary>
        /// 상품로그 등록
        /// </summary>
        /// <param name="_sPcode">상품코드</param>
        /// <param name="_sLogMsg">로그내용</param>
        private void InsertProdLog(string _sPcode, string _sLogMsg)
        {
            #region 상품로그
            // Writes one row to product_log_new. Nothing is returned, so the caller cannot tell
            // whether a message was stored or skipped.
            string strSql = string.Empty;

            decimal dPcode;
            // NumberStyles.Float allows surrounding whitespace, a decimal point and an exponent
            // but not thousands separators. A product code such as "A12" or "1,000" fails to
            // parse, and the method returns without logging anything.
            if (!decimal.TryParse(_sPcode, NumberStyles.Float, CultureInfo.CurrentCulture, out dPcode))
            {
                return;
            }

            strSql = string.Empty;

            strSql = "INSERT INTO product_log_new (code, logdate, logmsg, data_created, data_creator)";
            strSql += " VALUES (";
            // InvariantCulture keeps "." as the decimal separator whatever the UI culture is, so
            // 1000 becomes "1000" and 12.5 becomes "12.5" in the SQL.
            strSql += " " + dPcode.ToString(CultureInfo.InvariantCulture);
            // Both logdate and data_created use the database server's NOW(), not the client clock.
            strSql += ", NOW()";
            // A null message becomes empty. Backslashes are doubled and single quotes are doubled
            // so the text stays inside the quoted literal; for example, a'b\c becomes 'a''b\\c'.
            strSql += ", '" + (_sLogMsg ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
            strSql += ", NOW()";
            // The logged-in user's code is appended as-is, unquoted, as the creator.
            strSql += ", " + GVar.LoginUser.UserCode;
            strSql += " )";

            // Uses this table's own m_db connection, while the name lookups go through GVar.Db.
            m_db.ExecuteNonQuerySilent(strSql);

            #endregion
        }

        /// <summary>
        /// 숫자 코드로 이름 조회
        /// </summary>
        /// <param name="_sSql">코드 앞까지의 조회문</param>
        /// <param name="_oCode">코드값</param>
        private static string GetCodeName(string _sSql, object _oCode)
        {
            // Convert.ToString gives "" for null and DBNull, so those and any non-numeric text
            // return empty without querying. Otherwise the number is appended to a prefix that
            // must end just before the value, for example "...WHERE a.code = " with 12 becomes
            // "...WHERE a.code = 12".
            decimal dCode;
            if (!decimal.TryParse(Convert.ToString(_oCode), NumberStyles.Float, CultureInfo.CurrentCulture, out dCode))
            {
                return string.Empty;
            }
            // Invariant formatting means a parsed 12.0 is appended as "12.0", and the result of
            // ExecuteScalar is returned unchanged.
            return GVar.Db.ExecuteScalar(_sSql + dCode.ToString(CultureInfo.InvariantCulture), false);
        }
        #endregion


        #region 상품정보 update
        /// <summary>
        /// "상품정보"를 갱신
        /// </summary>
        /// <param name="_dtRow">갱신된 상품정보</param>
        /// <returns>처리성공여부</returns>
        public bool UpdateRow_Mutil(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that already ran IsValidInput pass true to skip it. The account checks below
            // still run either way.
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                {
                    return false;
                }
            }

            // The sales account is checked before the purchase account, so when both are missing
            // the user sees only the sales message. Each failure shows LastInvalidErrMessage in a
            // message box and aborts before any table is touched.
            if (!IsValidCaseRequired(Properties.Resources.Str03903, "acnt_code_sale", _dtRow))
            {
                System.Windows.MessageBox.Show(LastInvalidErrMessage);
                return false;
            }
            if (!IsValidCaseRequired(Properties.Resources.Str03902, "acnt_code_buy", _dtRow))
            {
                System.Windows.MessageBox.Show(LastInvalidErrMessage);
                return false;
            }

            // 1. product_mast 테이블에 행 갱신
            if (!UpdateProductMastTable(_dtRow))
            {
                // A false here ends the save before product_det, product_related and the box
                // prices are touched. Each later step likewise stops the chain, so the order is
                // master, detail, related, then box/piece prices.
                return false;
            }
            // 2. product_det 테이블에서 기존의 행 삭제
            if (!UpdateProductDetTable(_dtRow))
            {
                // Reached only after the master row was updated; a false stops before related
                // products and box prices.
                return false;
            }

            // 3. product_related 테이블에 행 삭제 후 등록
            if (!UpdateRelationTable(_dtRow))
            {
                // Runs after the detail step. A false leaves the box and piece price step unrun.
                return false;
            }

            // 4. 사용묶음 - 박스 및 낱개(In,Out) 단가 등록
            if (!UpdateRelationBorn_X_Box(_dtRow))
            {
                // Last step that can fail the save. The optional steps below run only after all
                // four table updates succeed.
                return false;
            }

            // bool.Parse accepts "True" or "False" in any letter case and throws FormatException
            // for other text such as "Y". UpLoadProd's result is not checked, so the save still
            // returns true.
            if (bool.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", "False")))
            {
                UpLoadProd(_dtRow, true);
            }

            // Both conditions must hold; the config value is read only when AddonBoxManage2 is on.
            // Code and office code are passed as the row's string texts.
            if (GVar.ConfigDB.AddonBoxManage2 && bool.Parse(GVar.ConfigDB.GetValue("신박스단가자동계산여부", "False")))
            {
                AutoUpdateProductPrice_Boru_Box(_dtRow["code"].ToString(), _dtRow["ocode"].ToString());
            }

            // True means all four table steps succeeded; the optional upload and price
            // recalculation do not affect it.
            return true;
        }

        /// <summary>
        /// 상품정보중 기초재고수량 항목을 갱신
        /// </summary>
        /// <param name="_dtRow">갱신된 상품정보</param>
        /// <returns>처리성공여부</returns>
        public bool UpdateRowStockBegin(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Same skip rule as UpdateRow_Mutil, but there are no account checks and no other
            // tables are updated.
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                {
                    return false;
                }
            }
            //product_change_stockbegin
            if (!UpdateStockbeginTable(_dtRow))
            {
                // UpdateStockbeginTable's result is the whole outcome; no logging or upload
                // follows.
                return false;
            }

            // Reached only when validation (unless skipped) and the opening-stock update both
            // succeeded.
            return true;
        }
        #endregion
    }
}
