/*
 * Connects the program to an online mall's Open API to read code lists and product categories,
 * change stock, change order status, and create or update products. Each operation builds a query
 * string from the partner key, the API key and its own parameters and passes it, with a numeric
 * selector, to GetGodo5MallXml. GetGodo5MallXml returns the path of a local XML reply, or "" when
 * there is none; the caller loads it, treats a top-level code of "000" as accepted, and removes
 * local files with DelLocalXml. Operations that send a payload first write an XML file under
 * m_XmlFilePath and upload it with XmlUpload. They then pass its web address (m_sWebFtpPath +
 * m_sFtpPath + "/" + file name) as data_url. Mappings between local products and mall goods live
 * in the godo5_prod table, and the credentials for each office live in godo5_key. GodoGoodsUpdate
 * first reads the current mall values through GetGodoGoodsCurrentValues so that the fields in
 * m_GoodsUpdateKeepTags are sent back unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using MjLib;
using MjLib.DB;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 고도몰 Open API 연동
    /// <para>
    ///     고도몰 상품정보를 연동하는 클래스로, FTP를 사용하여 XML 파일을 읽어 해당 기능을 수행한다.
    /// </para>
    /// </summary>
    public static partial class ModGodo5
    {
        /// <summary>
        /// 고도몰 코드 조회
        /// </summary>
        /// <param name="_sPartner_key">고도몰 파트너키</param>
        /// <param name="_sApi_key">고도몰 Api키</param>
        /// <param name="_sCodeType">조회코드타입[택배사 : deliveryCompany / 회원등급 : memberGroup]</param>
        /// <param name="_bMsgYn">메시지 보임 여부</param>
        /// <returns>조회된 회원등급 또는 택배사 코드</returns>
        public static System.Data.DataTable GodoCodeSearch(string _sPartner_key, string _sApi_key, string _sCodeType = "", bool _bMsgYn = false)
        {
            try
            {
                // The result stays null unless the reply's top-level code is "000" and at least
                // one code_data element exists. A successful call with no code_data therefore also
                // returns null, not an empty table.
                System.Data.DataTable dtReturn = null;

                string sFileName = string.Empty; // 파일명
                string sFilePath = string.Empty; // 로컬 파일 전체 경로
                string sFilePath_MsgXml = string.Empty; // 고도몰 메시지 XML파일
                string sAputUrl = string.Empty; // 전송 url 및 파라메터

                // The local XML folder must exist before any path inside it is built or deleted.
                FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // The name is stamped to the second with the pattern yyyyMMdd_HHmmss, so two calls
                // in the same second produce the same name.
                sFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_CodeSearch.xml";
                sFilePath = m_XmlFilePath + @"\" + sFileName;

                // code_type chooses the list to fetch. The caller's values are placed into the
                // query string exactly as given.
                sAputUrl = string.Format("partner_key={0}&key={1}&code_type={2}", _sPartner_key, _sApi_key, _sCodeType);
                // Selector 2 is handed straight to GetGodo5MallXml together with the query string.
                // The return value is the local path of the reply file, or "" when no reply was
                // obtained.
                sFilePath_MsgXml = GetGodo5MallXml(2, sAputUrl);

                // With no reply file there is nothing to parse, so the method cleans up the unused
                // local name and returns null.
                if (sFilePath_MsgXml == "")
                {
                    DelLocalXml(sFilePath);

                    return dtReturn;
                }

                // A non-empty path whose file does not exist skips parsing, still runs the cleanup
                // below, and returns null.
                if (File.Exists(sFilePath_MsgXml))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // Clearing XmlResolver stops Load from fetching external DTDs or entities
                    // referenced by the reply.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(sFilePath_MsgXml);

                    // The first <code> element carries the overall result. If the reply has no
                    // <code> element, the indexer yields null and the resulting exception ends in
                    // the catch block, which returns null.
                    if (xmlDoc.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                    {
                        if (xmlDoc.GetElementsByTagName("code_data").Count > 0)
                        {
                            // Copy gives a separate table with the template's columns, so the rows
                            // added here never go into the table the helper returns.
                            dtReturn = GetGodo5CodeEmptyTable().Copy();

                            foreach (XmlElement xeReceiver in xmlDoc.GetElementsByTagName("code_data"))
                            {
                                System.Data.DataRow drNewRow = dtReturn.NewRow();

                                // Only the two documented code types fill columns. With any other
                                // value, such as the default "", each code_data element still adds
                                // a row, but its code and codename stay DBNull.
                                if (_sCodeType == "deliveryCompany")
                                {
                                    // A missing child element leaves that column unset instead of
                                    // failing the whole lookup.
                                    if (xeReceiver["invoiceCompanySno"] != null)
                                    {
                                        drNewRow["code"] = xeReceiver["invoiceCompanySno"].InnerText.ToString();
                                    }

                                    if (xeReceiver["invoiceCompanyName"] != null)
                                    {
                                        drNewRow["codename"] = xeReceiver["invoiceCompanyName"].InnerText.ToString();
                                    }
                                }
                                else if (_sCodeType == "memberGroup")
                                {
                                    if (xeReceiver["sno"] != null)
                                    {
                                        drNewRow["code"] = xeReceiver["sno"].InnerText.ToString();
                                    }

                                    if (xeReceiver["groupNm"] != null)
                                    {
                                        drNewRow["codename"] = xeReceiver["groupNm"].InnerText.ToString();
                                    }
                                }

                                // One row is added per code_data element, whether or not any field
                                // was filled.
                                dtReturn.Rows.Add(drNewRow);
                            }
                        }
                    }
                    else
                    {
                        // A rejected request returns null. The mall's msg text is shown only when
                        // the caller asked for messages.
                        if (_bMsgYn)
                        {
                            System.Windows.MessageBox.Show(xmlDoc.GetElementsByTagName("msg")[0].InnerText.ToString(), J3Main.Properties.Resources.Str01055);
                        }

                        dtReturn = null;
                    }
                }

                // Both files are removed on every path that reaches here, but not when an
                // exception jumps to the catch block.
                DelLocalXml(sFilePath);
                DelLocalXml(sFilePath_MsgXml);

                return dtReturn;
            }
            catch (Exception ex)
            {
                // Any failure, including a malformed reply, is reported to the caller only as
                // null.
                if (_bMsgYn)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }

                return null;
            }
        }

        /// <summary>
        /// 고도몰 수량변경 XML 전송
        /// </summary>
        /// <param name="_db">DB객체</param>
        /// <param name="_sGodoKey">고도몰 부가서식 코드</param>
        /// <param name="_sPartner_key">고도몰 파트너키</param>
        /// <param name="_sApi_key">고도몰 Api키</param>
        /// <param name="_sPcode">제품 코드</param>
        /// <param name="_dCnt">수정할 재고 수량</param>
        /// <param name="_bMsgYn">메시지 보임 여부</param>
        /// <returns></returns>
        public static bool GodoProdUpdate(Database _db, string _sGodoKey, string _sPartner_key, string _sApi_key, string _sPcode, double _dCnt, bool _bMsgYn = false)
        {
            // When the config value 고도몰상품재고연동 is the text "False", the method skips all work and
            // returns true, so a disabled sync looks like success. A missing setting defaults to
            // "True".
            CallaVel.DbObject.Options opt = GVar.ConfigDB;
            if (opt.GetValue("고도몰상품재고연동", true.ToString()) == false.ToString()) return true;

            string sQuery = string.Empty;
            System.Data.DataTable dt = null;
            System.Data.DataTable dtReturn = null;

            string sDetail_optionViewFl = string.Empty;
            string sDetail_optionSellFl = string.Empty;
            string sDetail_optionPrice = string.Empty;

            string sFileName = string.Empty; // 파일명
            string sDirectory = string.Empty; // 로컬 파일 경로

            string sFilePath = string.Empty; // 로컬 파일 전체 경로
            string sFilePath_MsgXml = string.Empty; // 리턴 받는   XML 파일 경로
            string sFileName_Msg = string.Empty; // 메시지 파일명
            string sFilePath_Msg = string.Empty; // 메시지 파일 전체 경로
            string sFilePath_WebFTP = string.Empty; // FTP xml 파일 경로
            string sAputUrl = string.Empty; // 전송 url 및 파라메터

            bool blStatus = false;

            // A key or product code that does not parse leaves 0. For example, "abc" becomes 0,
            // and the query then looks for mappings with code 0.
            long lGodoKey;
            long lPcode;
            long.TryParse(_sGodoKey, out lGodoKey);
            long.TryParse(_sPcode, out lPcode);

            // Every mapping of this product under this key is fetched, newest first by
            // data_created. A product can have several mapping rows, such as one per option.
            sQuery = "SELECT a.g5_kcode, a.pcode, a.g5_pmcode, a.g5_pdcode, a.g5_pname, a.g5_opname FROM godo5_prod AS a";

            sQuery += " WHERE";
            sQuery = sQuery + " a.g5_kcode = " + lGodoKey;
            sQuery = sQuery + " AND a.pcode = " + lPcode;
            sQuery += " ORDER BY a.data_created DESC";

            dt = _db.GetDataTable(sQuery);

            // Without at least one mapping there is nothing to send to the mall, so the method
            // returns false.
            if (dt == null)
            {
                if (_bMsgYn)
                {
                    System.Windows.MessageBox.Show("해당상품으로 매핑된 정보가 없기때문에\n\n상품정보를 수정 할 수 없습니다.", "확인");
                }

                return false;
            }
            else
            {
                if (dt.Rows.Count == 0)
                {
                    if (_bMsgYn)
                    {
                        System.Windows.MessageBox.Show("해당상품으로 매핑된 정보가 없기때문에\n\n상품정보를 수정 할 수 없습니다.", "확인");
                    }

                    return false;
                }
            }

            // Each mapping is processed on its own. blStatus is overwritten by each row that
            // reaches a result, so the value returned is the outcome of the last such row, not of
            // all rows.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dtReturn = null;
                // The mall's current data for this mapping's g5_pmcode is looked up with selector
                // argument 1. A null or empty result skips the row and leaves blStatus as it was.
                dtReturn = GodoProdSearchTotal(_sPartner_key, _sApi_key, "", dt.Rows[i]["g5_pmcode"].ToString(), "", "", "", "", true, 1);

                if (dtReturn != null)
                {
                    if (dtReturn.Rows.Count > 0)
                    {
                        // 옵션인경우 옵션 재고만 변경
                        System.Data.DataRow drProd = dt.Rows[i];

                        // A non-empty g5_pdcode means the mapping points at one option of the
                        // goods, so only that option's stock is changed.
                        if (drProd["g5_pdcode"].ToString() != "")
                        {
                            sQuery = string.Empty;
                            sQuery = sQuery + "sno = '" + drProd["g5_pdcode"].ToString() + "'";

                            // The filter is a DataTable expression, so it matches rows whose sno
                            // column equals the stored option code.
                            System.Data.DataRow[] drSelect = dtReturn.Select(sQuery);

                            // The option flags are copied only when exactly one option matches the
                            // sno; otherwise this mapping is skipped and counts as failed.
                            if (drSelect.Length == 1)
                            {
                                // 옵션 재고를 수정하기 위해 변수에 담아둔다.
                                sDetail_optionViewFl = drSelect[0]["optionViewFl"].ToString();
                                sDetail_optionSellFl = drSelect[0]["optionSellFl"].ToString();
                                sDetail_optionPrice = drSelect[0]["optionPrice"].ToString();
                            }
                            else
                            {
                                // A missing or ambiguous option match gives no flags to send back,
                                // so this mapping is marked failed and skipped.
                                blStatus = false;

                                continue;
                            }
                        }

                        try
                        {
                            // Every path variable is reset, so a value left over from an earlier
                            // row can never leak into this row's files.
                            sFileName = string.Empty; // 파일명
                            sFilePath = string.Empty; // 로컬 파일 전체 경로
                            sFilePath_MsgXml = string.Empty; // 리턴 받는   XML 파일 경로
                            sFileName_Msg = string.Empty; // 메시지 파일명
                            sFilePath_Msg = string.Empty; // 메시지 파일 전체 경로
                            sFilePath_WebFTP = string.Empty; // FTP xml 파일 경로
                            sAputUrl = string.Empty; // 전송 url 및 파라메터

                            FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                            // The timestamped name is used both for the local file and for the
                            // uploaded copy that the API reads.
                            sFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ProdUpdatePost.xml";
                            sFilePath = m_XmlFilePath + @"\" + sFileName;

                            // Unlike the other payloads, which use UTF-8, this one is written in
                            // euc-kr. WriteStartDocument declares that encoding in the XML header.
                            XmlTextWriter writer = new XmlTextWriter(sFilePath, Encoding.GetEncoding("euc-kr"));

                            writer.WriteStartDocument();

                            // Formatting is set before the first element is written, so the whole
                            // body is indented.
                            writer.Formatting = Formatting.Indented;

                            // The payload has the shape <data><goods_data
                            // idx="1"><goodsNo>…</goodsNo>…</goods_data></data> and carries a
                            // single goods entry.
                            writer.WriteStartElement("data");

                            writer.WriteStartElement("goods_data");
                            writer.WriteAttributeString("idx", "1");
                            writer.WriteElementString("goodsNo", drProd["g5_pmcode"].ToString());

                            // The branch mirrors the earlier check. Option mappings send
                            // stockOptionData, while plain goods send totalStock.
                            if (drProd["g5_pdcode"].ToString() != "")
                            {
                                // 옵션 수정
                                writer.WriteElementString("optionFl", "Y");

                                writer.WriteStartElement("stockOptionData");
                                writer.WriteAttributeString("idx", "1");
                                writer.WriteElementString("sno", drProd["g5_pdcode"].ToString()); // 옵션코드
                                // The count is formatted with the current culture, so for example
                                // 3 is written as "3".
                                writer.WriteElementString("stockCnt", _dCnt.ToString()); // 옵션의 재고량

                                // The search result holds display text, not flags. Only "노출함"
                                // becomes Y; any other text, including an empty one, becomes N.
                                if (sDetail_optionViewFl == "노출함")
                                {
                                    writer.WriteElementString("optionViewFl", "Y"); // 옵션 노출 상태
                                }
                                else
                                {
                                    writer.WriteElementString("optionViewFl", "N"); // 옵션 노출 상태
                                }

                                // Only "판매함" becomes Y; anything else becomes N.
                                if (sDetail_optionSellFl == "판매함")
                                {
                                    writer.WriteElementString("optionSellFl", "Y"); // 옵션 판매 상태
                                }
                                else
                                {
                                    writer.WriteElementString("optionSellFl", "N"); // 옵션 판매 상태
                                }

                                // An empty option price is sent as "0" rather than as an empty
                                // element.
                                if (sDetail_optionPrice == "")
                                {
                                    writer.WriteElementString("optionPrice", "0"); // 옵션 추가 금액
                                }
                                else
                                {
                                    writer.WriteElementString("optionPrice", sDetail_optionPrice); //옵션추가금액
                                }

                                // This closes stockOptionData. The two closes below then end
                                // goods_data and data in that order.
                                writer.WriteEndElement();
                            }
                            else
                            {
                                // 단일상품 수정
                                writer.WriteElementString("optionFl", "N");
                                writer.WriteElementString("totalStock", _dCnt.ToString());
                            }

                            // This ends goods_data.
                            writer.WriteEndElement();
                            // This ends the root data element.
                            writer.WriteEndElement();

                            writer.Flush();
                            // Closing releases the file, so XmlUpload can read it.
                            writer.Close();

                            // If the upload fails, the API has nothing to fetch. The local file is
                            // removed and the loop moves on to the next mapping with this one
                            // marked failed.
                            if (XmlUpload(sFileName, sFilePath) == false)
                            {
                                DelLocalXml(sFilePath);

                                blStatus = false;

                                continue;
                            }

                            // Once the file is uploaded, the local copy is no longer needed.
                            DelLocalXml(sFilePath);

                            // 고도몰 서버인터넷 파일 주소
                            sFilePath_WebFTP = m_sWebFtpPath + m_sFtpPath + "/" + sFileName;

                            ////////////////////////////////////////////////////////////////////////////
                            // 고도몰 open api 상품정보 수정
                            FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                            // This name is only ever passed to DelLocalXml.
                            sFileName_Msg = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "ProdUpdate.xml";
                            sFilePath_Msg = m_XmlFilePath + @"\" + sFileName_Msg;

                            // data_url is the public address of the uploaded payload, which the
                            // API fetches by itself.
                            sAputUrl = string.Format("partner_key={0}&key={1}&data_url={2}", _sPartner_key, _sApi_key, sFilePath_WebFTP);
                            // Selector 3 is passed to GetGodo5MallXml together with the data_url
                            // query.
                            sFilePath_MsgXml = GetGodo5MallXml(3, sAputUrl);

                            // The uploaded file is deleted as soon as the call returns, before the
                            // reply is examined, on every path that got this far.
                            DelFtpXml(sFileName);

                            // With no reply, this mapping counts as failed and the loop continues.
                            if (sFilePath_MsgXml == "")
                            {
                                DelLocalXml(sFilePath_Msg);

                                blStatus = false;

                                continue;
                            }

                            if (File.Exists(sFilePath_MsgXml))
                            {
                                XmlDocument xmlMsg = new XmlDocument();
                                xmlMsg.XmlResolver = null;
                                xmlMsg.Load(sFilePath_MsgXml);

                                // The top-level code only says the request was accepted. Each
                                // goods_data element below carries its own result code.
                                if (xmlMsg.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                                {
                                    if (xmlMsg.GetElementsByTagName("goods_data").Count > 0)
                                    {
                                        // Every goods_data element sets blStatus, so the last
                                        // element in the reply decides this mapping's outcome.
                                        foreach (XmlElement xeReceiver in xmlMsg.GetElementsByTagName("goods_data"))
                                        {
                                            // The code child is read directly, so a goods_data
                                            // element without one throws. That exception is caught
                                            // below, and the method returns false.
                                            if (xeReceiver["code"].InnerText.ToString() == "000")
                                            {
                                                DelLocalXml(sFilePath_Msg);
                                                DelLocalXml(sFilePath_MsgXml);

                                                if (_bMsgYn)
                                                {
                                                    System.Windows.MessageBox.Show("재고변경에 성공하였습니다.", J3Main.Properties.Resources.Str01055);
                                                }

                                                blStatus = true;
                                            }
                                            else
                                            {
                                                DelLocalXml(sFilePath_Msg);
                                                DelLocalXml(sFilePath_MsgXml);

                                                if (_bMsgYn)
                                                {
                                                    System.Windows.MessageBox.Show(xeReceiver["msg"].InnerText.ToString(), J3Main.Properties.Resources.Str01055);
                                                }

                                                blStatus = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A rejected request shows the mall's message when enabled,
                                    // marks this mapping failed, and continues with the next one.
                                    if (_bMsgYn)
                                    {
                                        System.Windows.MessageBox.Show(xmlMsg.GetElementsByTagName("msg")[0].InnerText.ToString(), J3Main.Properties.Resources.Str01055);
                                    }

                                    blStatus = false;

                                    continue;
                                }
                            }

                            // This cleanup runs after a parsed reply with an accepted top-level
                            // code, or when the reply file was missing.
                            DelLocalXml(sFilePath_Msg);
                            DelLocalXml(sFilePath_MsgXml);
                            ////////////////////////////////////////////////////////////////////////////
                        }
                        catch (Exception ex)
                        {
                            // An exception ends the whole method with false, so the remaining
                            // mappings are not attempted.
                            if (_bMsgYn)
                            {
                                System.Windows.MessageBox.Show(ex.Message, J3Main.Properties.Resources.Str01055);
                            }

                            return false;
                        }
                    }
                }
            }

            // The result is false when no mapping produced an outcome. For example, if every
            // search returns null, the initial false is returned.
            return blStatus;
        }

        /// <summary>
        /// 고도몰 주문정보 수정
        /// </summary>
        /// <param name="_sPartner_key">sPartner_key : 파트너키</param>
        /// <param name="_sApi_key">sApi_key : 인증키</param>
        /// <param name="sErrMsg">out값 (에러메시지)</param>
        /// <param name="_sOrderStatus">sOrderStatus : 주문코드[입금대기 : p1 / 결제완료 : p2 / 취소 : c1 / 취소접수 : c2 / 취소완료 : c3 / 배송준비중 : g1 / 배송중 : g2 / 배송완료 : d1 / 구매확정 : s1 / 구매결정-자동입력 : s2 / 반품접수 : b1 / 반품완료 : b2 / 환불접수 : r1 / 환불완료 : r2 / 교환접수 : e1 / 교환완료 : e2]</param>
        /// <param name="_sOrderNo">sOrderNo : 주문 번호</param>
        /// <param name="_sDetail_sno">sDetail_sno : 주문 상세번호</param>
        /// <param name="_sDetail_invoiceCompany">sDetail_invoiceCompany : 택배사</param>
        /// <param name="_sDetail_invoiceNo">sDetail_invoiceNo : 송장번호</param>
        /// <param name="_bMsgYn">메시지 보임 여부</param>
        /// <returns>성공여부</returns>
        public static bool GodoOrderUpdate(string _sPartner_key, string _sApi_key, out string sErrMsg, string _sOrderStatus = "", string _sOrderNo = "", string _sDetail_sno = "", string _sDetail_invoiceCompany = "", string _sDetail_invoiceNo = "", bool _bMsgYn = false)
        {
            // The out value is set first, so every return, including success, leaves it defined,
            // and empty on success.
            sErrMsg = string.Empty;

            try
            {
                string sFileName = string.Empty; // 파일명
                string sFilePath = string.Empty; // 로컬 파일 전체 경로
                string sFilePath_MsgXml = string.Empty; // 고도몰 메시지 XML파일
                string sAputUrl = string.Empty; // 전송 url 및 파라메터

                FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // This name is only used in the DelLocalXml calls below.
                sFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_OrderUpdate.xml";
                sFilePath = m_XmlFilePath + @"\" + sFileName;

                // The placeholders are out of parameter order: invoiceNo takes the sixth argument
                // and invoiceCompanySno the seventh. _sDetail_invoiceCompany fills
                // invoiceCompanySno, which matches the code column that GodoCodeSearch fills from
                // invoiceCompanySno for deliveryCompany. Omitted optional arguments are sent as
                // empty parameters.
                sAputUrl = string.Format("partner_key={0}&key={1}&orderNo={2}&sno={3}&orderStatus={4}&invoiceNo={5}&invoiceCompanySno={6}",
                                            _sPartner_key, _sApi_key, _sOrderNo, _sDetail_sno, _sOrderStatus, _sDetail_invoiceNo, _sDetail_invoiceCompany);

                // Selector 4 is passed to GetGodo5MallXml with the order parameters.
                sFilePath_MsgXml = GetGodo5MallXml(4, sAputUrl);

                // With no reply, the method returns false and leaves sErrMsg empty, so the caller
                // only learns that the call failed.
                if (sFilePath_MsgXml == "")
                {
                    DelLocalXml(sFilePath_MsgXml);

                    return false;
                }

                if (File.Exists(sFilePath_MsgXml))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(sFilePath_MsgXml);

                    // An accepted update removes its files and reports true.
                    if (xmlDoc.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                    {
                        DelLocalXml(sFilePath);
                        DelLocalXml(sFilePath_MsgXml);

                        return true;
                    }
                    else
                    {
                        DelLocalXml(sFilePath);
                        DelLocalXml(sFilePath_MsgXml);

                        if (_bMsgYn)
                        {
                            System.Windows.MessageBox.Show(xmlDoc.GetElementsByTagName("msg")[0].InnerText.ToString(), J3Main.Properties.Resources.Str01055);
                        }
                        // The same msg text shown to the user is returned in sErrMsg. If the reply
                        // has no msg element, the exception path supplies sErrMsg instead.
                        sErrMsg = xmlDoc.GetElementsByTagName("msg")[0].InnerText.ToString();

                        return false;
                    }
                }
                else
                {
                    // A reported path whose file does not exist is a failure without an error
                    // text.
                    DelLocalXml(sFilePath);
                    DelLocalXml(sFilePath_MsgXml);

                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exception text is both shown, when enabled, and returned through sErrMsg.
                if (_bMsgYn)
                {
                    System.Windows.MessageBox.Show(ex.Message, "확인");
                }

                sErrMsg = ex.Message.ToString();

                return false;
            }
        }

        /// <summary>
        /// 고도몰 신규상품 등록
        /// </summary>
        /// <param name="_iPcode">상품코드</param>
        /// <param name="_iOcode">부가서식 코드</param>
        /// <returns></returns>
        public static bool CreateGodoProd(int _iPcode, int _iOcode)
        {
            string sQuery = string.Empty;

            System.Data.DataTable dt = null;
            System.Data.DataTable dtGodo5Key = null;

            bool blStatus = false;

            // The product row must exist in product_m and product_d, and its office must have a
            // godo5_key entry for the login user's office. Its name, hidden, saleprice, godo5_code
            // and tax_yn columns feed the payload.
            sQuery = "SELECT m.*, d.*";
            sQuery += " FROM product_m AS m";
            sQuery += " INNER JOIN product_d AS d ON m.code=d.pcode";
            sQuery += " INNER JOIN godo5_key AS g ON g.ocode=d.ocode";

            sQuery = sQuery + " WHERE m.code = " + _iPcode;
            // The product is checked against the login user's office, while the keys used for
            // registration below come from _iOcode.
            sQuery = sQuery + " AND g.ocode =" + GVar.LoginUser.OfficeCode;

            dt = GVar.Db.GetDataTable(sQuery);

            if (dt == null)
            {
                return false;
            }
            else
            {
                if (dt.Rows.Count == 0)
                {
                    return false;
                }
            }

            // Every key row for _iOcode gets its own registration call, using the same uploaded
            // payload.
            sQuery = "SELECT a.code, a.partner_key, a.api_key, a.ocode FROM godo5_key AS a";

            sQuery += " WHERE";
            sQuery = sQuery + " a.ocode = " + _iOcode;

            dtGodo5Key = GVar.Db.GetDataTable(sQuery);

            if (dtGodo5Key == null)
            {
                return false;
            }
            else
            {
                if (dtGodo5Key.Rows.Count == 0)
                {
                    return false;
                }
            }

            try
            {
                string sFileName_Msg = string.Empty; // 메시지 파일명
                string sFilePath_Msg = string.Empty; // 메시지 파일 전체 경로

                string sFileName = string.Empty; // 파일명
                string sFilePath = string.Empty; // 로컬 파일 전체 경로

                string sFilePath_WebFTP = string.Empty; // FTP xml 파일 경로
                string sFilePath_MsgXml = string.Empty; // 리턴 받는   XML 파일 경로
                string sAputUrl = string.Empty; // 전송 url 및 파라메터

                FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // A single payload file is written and uploaded once, then reused for all keys.
                sFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_NewProd.xml";

                sFilePath = m_XmlFilePath + @"\" + sFileName;

                // Only the first matching product row is used, even if the joins return several.
                System.Data.DataRow drProd = dt.Rows[0];

                // 고도몰에 등록된 첫 번째 카테고리 코드를 가지고 온다. 없으면 기본값을 사용한다.
                string sCateCd = "001";

                // The category list is fetched with the first key's credentials and without
                // messages. For example, if that list is null, empty, or its first cateCd is "",
                // the default "001" stays.
                System.Data.DataTable dtCategory = GodoProdSearchCategory(dtGodo5Key.Rows[0]["partner_key"].ToString(), dtGodo5Key.Rows[0]["api_key"].ToString(), "", false);

                if (dtCategory != null
                    && dtCategory.Rows.Count > 0
                    && dtCategory.Rows[0]["cateCd"].ToString() != "")
                {
                    sCateCd = dtCategory.Rows[0]["cateCd"].ToString();
                }

                // The payload is written as UTF-8 without a byte-order mark.
                XmlTextWriter writer = new XmlTextWriter(sFilePath, new UTF8Encoding(false));

                writer.WriteStartDocument();

                writer.Formatting = Formatting.Indented;

                writer.WriteStartElement("data");

                writer.WriteStartElement("goods_data");
                writer.WriteAttributeString("idx", "1");

                // The elements below are fixed defaults for a new goods entry. Only the name,
                // display, price, code, category and tax values come from the product.
                writer.WriteElementString("goodsNmFl", "d"); // 상품명 타입
                writer.WriteElementString("goodsNm", drProd["name"].ToString()); // 상품명
                writer.WriteElementString("scmNo", "1"); // 공급사 고유번호
                // The cast requires a boolean hidden column. A hidden product gets "n" for display
                // and sale on both PC and mobile, and a visible one gets "y". A DBNull value
                // throws and ends in the catch block.
                string sGoodsDisplayFl = (bool)drProd["hidden"] ? "n" : "y";
                writer.WriteElementString("goodsDisplayFl", sGoodsDisplayFl); // 상품 노출상태(PC)
                writer.WriteElementString("goodsDisplayMobileFl", sGoodsDisplayFl); // 상품 노출상태(MOBILE)
                writer.WriteElementString("goodsSellFl", sGoodsDisplayFl); // 상품 판매상태(PC)
                writer.WriteElementString("goodsSellMobileFl", sGoodsDisplayFl); // 상품 판매상태(MOBILE)
                // The sale price is written with the current culture's ToString.
                writer.WriteElementString("goodsPrice", drProd["saleprice"].ToString()); // 상품 판매가

                // goodsCd is sent only when the product has a non-empty mall code; otherwise the
                // element is left out.
                if (drProd["godo5_code"].ToString() != "")
                {
                    writer.WriteElementString("goodsCd", drProd["godo5_code"].ToString()); // 상품코드
                }

                writer.WriteElementString("cateCd", sCateCd); // 상품분류코드
                writer.WriteElementString("goodsState", "n"); // 상품상태
                writer.WriteElementString("goodsPermission", "all"); // 상품구매가능 회원 등급

                // Only the text "0" means tax-free. Any other value, including the empty text
                // produced from DBNull, is sent as taxable.
                if (drProd["tax_yn"].ToString() == "0")
                {
                    writer.WriteElementString("taxFreeFl", "f"); // 과세여부 - 과세 = t / 면세 = f
                }
                else
                {
                    writer.WriteElementString("taxFreeFl", "t"); // 과세여부 - 과세 = t / 면세 = f
                }

                writer.WriteElementString("stockFl", "n"); // 재고 사용여부
                writer.WriteElementString("soldOutFl", "n"); // 상품의 품절 상태 수동설정
                writer.WriteElementString("imageStorage", "local"); // 이미지 저장소

                writer.WriteElementString("restockFl", "y"); // 상품입고알림 표시여부
                writer.WriteElementString("mileageFl", "c"); // 적립금 지급조건
                writer.WriteElementString("goodsDiscountFl", "y"); // 할인 사용 여부

                writer.WriteElementString("payLimitFl", "n"); // 결제수단 설정 여부
                writer.WriteElementString("optionFl", "n"); // 옵션 사용여부
                writer.WriteElementString("optionTextFl", "n"); // 텍스트옵션 사용여부
                writer.WriteElementString("addGoodsFl", "n"); // 추가상품 사용여부
                writer.WriteElementString("deliverySno", "1"); // 배송비 조건 고유번호, '1'은 기본설정된 배송비조건 코드입니다.
                writer.WriteElementString("relationFl", "n"); // 관련상품 사용여부
                writer.WriteElementString("imgDetailViewFl", "y"); // 큰이미지(돋보기) 사용여부
                writer.WriteElementString("externalVideoFl", "y"); // 외부동영상 상품설명 사용여부

                writer.WriteElementString("detailInfoDelivery", "0"); // 결제안내 및 배송안내 공통 가능 여부
                writer.WriteElementString("detailInfoAS", "0"); // A/S안내 공통 가능 여부
                writer.WriteElementString("detailInfoRefund", "0"); // 환불안내 공통 가능 여부
                writer.WriteElementString("detailInfoExchange", "0"); // 교환안내 공통 가능 여부

                // allCateCd repeats the single category chosen above.
                writer.WriteElementString("allCateCd", sCateCd);

                writer.WriteEndElement();

                writer.WriteEndElement();

                writer.Flush();
                // Closing releases the file before XmlUpload reads it.
                writer.Close();

                // 만들어진 XML을 인터넷 FTP에 업로드
                if (XmlUpload(sFileName, sFilePath) == false)
                {
                    // If the upload fails, no registration call is made and the method returns
                    // false.
                    DelLocalXml(sFilePath);

                    return blStatus;
                }

                // 고도몰 서버인터넷 파일 주소
                sFilePath_WebFTP = m_sWebFtpPath + m_sFtpPath + "/" + sFileName;

                ////////////////////////////////////////////////////////////////////////////
                // 고도몰 open api 상품정보 등록
                string sRetSno = string.Empty;

                // Each key's outcome overwrites blStatus, so the result reflects the last key that
                // produced one. A key with no reply leaves the previous value.
                for (int i = 0; i < dtGodo5Key.Rows.Count; i++)
                {
                    System.Data.DataRow drGodoKey = dtGodo5Key.Rows[i];

                    sFileName_Msg = string.Empty; // 메시지 파일명
                    sFilePath_Msg = string.Empty; // 메시지 파일 전체 경로
                    sFilePath_MsgXml = string.Empty; // 리턴 받는   XML 파일 경로
                    sAputUrl = string.Empty; // 전송 url 및 파라메터
                    sRetSno = "";

                    // This name is only passed to DelLocalXml.
                    sFileName_Msg = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "ProdInsert.xml";
                    sFilePath_Msg = m_XmlFilePath + @"\" + sFileName_Msg;

                    sAputUrl = string.Format("partner_key={0}&key={1}&data_url={2}", drGodoKey["partner_key"].ToString(), drGodoKey["api_key"].ToString(), sFilePath_WebFTP);
                    // Selector 6 is passed to GetGodo5MallXml with this key's credentials and the
                    // payload address.
                    sFilePath_MsgXml = GetGodo5MallXml(6, sAputUrl);

                    if (sFilePath_MsgXml == "")
                    {
                        DelLocalXml(sFilePath_Msg);

                        continue;
                    }

                    if (File.Exists(sFilePath_MsgXml))
                    {
                        XmlDocument xmlMsg = new XmlDocument();
                        xmlMsg.XmlResolver = null;
                        xmlMsg.Load(sFilePath_MsgXml);

                        // Only an accepted top-level code is examined further. A rejected one
                        // removes the reply and marks failure.
                        if (xmlMsg.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                        {
                            if (xmlMsg.GetElementsByTagName("goods_data").Count > 0)
                            {
                                foreach (XmlElement xeReceiver in xmlMsg.GetElementsByTagName("goods_data"))
                                {
                                    // A goods_data element without a code child throws, which the
                                    // outer catch turns into false.
                                    if (xeReceiver["code"].InnerText.ToString() == "000")
                                    {
                                        // Each data element carries the new goods number, and each
                                        // one becomes one mapping row.
                                        if (xeReceiver.GetElementsByTagName("data").Count > 0)
                                        {
                                            foreach (XmlElement xeData in xeReceiver.GetElementsByTagName("data"))
                                            {
                                                // The tag name goodsno is matched case-sensitively.
                                                // If it is missing, the indexer returns null and the
                                                // exception path returns false.
                                                sRetSno = xeData["goodsno"].InnerText.ToString();

                                                // The new mapping links this key's code, the local
                                                // product and the mall goods number. Option code and
                                                // option name are left empty, and all four prices
                                                // are stored as 0.
                                                sQuery = string.Format("INSERT INTO  {0} (g5_kcode, pcode, g5_pmcode, g5_pdcode, g5_pname, g5_opname, g5_goodsPrice,g5_fixedPrice, g5_costPrice, g5_optionPrice, g5_tax_yn, data_created, data_creator, data_updater) VALUES (", "godo5_prod");
                                                sQuery = sQuery + " " + drGodoKey["code"].ToString();
                                                sQuery = sQuery + ", " + _iPcode;
                                                // Backslashes are doubled and single quotes doubled
                                                // for the SQL literal. For example, O'K\ becomes
                                                // O''K\\.
                                                sQuery = sQuery + ", '" + sRetSno.Replace("\\", "\\\\").Replace("'", "''") + "'";
                                                sQuery += ", ''";
                                                sQuery = sQuery + ", '" + drProd["name"].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
                                                sQuery += ", ''";
                                                sQuery += ", 0"; // g5_goodsPrice DOUBLE
                                                sQuery += ", 0"; // g5_fixedPrice DOUBLE
                                                sQuery += ", 0"; // g5_costPrice DOUBLE
                                                sQuery += ", 0"; // g5_optionPrice DOUBLE

                                                // The stored tax text follows the same rule as the
                                                // payload: "0" is 면세, and anything else is 과세.
                                                if (drProd["tax_yn"].ToString() == "0")
                                                {
                                                    sQuery += ", '면세'"; // g5_tax_yn VARCHAR(20)
                                                }
                                                else
                                                {
                                                    sQuery += ", '과세'";
                                                }

                                                sQuery += ", NOW()";
                                                // The login user is recorded as both creator and
                                                // updater.
                                                sQuery = sQuery + ", " + GVar.LoginUser.UserCode;
                                                sQuery = sQuery + ", " + GVar.LoginUser.UserCode;
                                                sQuery += " )";

                                                // The insert's outcome is not checked here; blStatus
                                                // depends only on the mall's reply.
                                                GVar.Db.ExecuteNonQuerySilent(sQuery);
                                            }
                                        }

                                        DelLocalXml(sFilePath_Msg);
                                        DelLocalXml(sFilePath_MsgXml);

                                        // A goods entry accepted by the mall counts as success
                                        // even if the reply carried no data element and no mapping
                                        // was stored.
                                        blStatus = true;
                                    }
                                    else
                                    {
                                        DelLocalXml(sFilePath_Msg);
                                        DelLocalXml(sFilePath_MsgXml);

                                        blStatus = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            DelLocalXml(sFilePath_Msg);
                            DelLocalXml(sFilePath_MsgXml);

                            blStatus = false;
                        }
                    }
                }
                ////////////////////////////////////////////////////////////////////////////

                DelFtpXml(sFileName);
            }
            catch (Exception)
            {
                // Any exception, from writing the file through storing mappings, is reported only
                // as false.
                return false;
            }

            return blStatus;
        }

        /// <summary>
        /// 고도몰 상품 분류 조회
        /// </summary>
        /// <param name="_sPartner_key">sPartner_key : 파트너키</param>
        /// <param name="_sApi_key">sApi_key : 인증키</param>
        /// <param name="_sCateCd">sCateCd : 분류코드</param>
        /// <param name="_bMsgYn">bMsgYn : 메시지 보임 여부</param>
        /// <returns>상품 분류 코드 및 명칭</returns>
        public static System.Data.DataTable GodoProdSearchCategory(string _sPartner_key, string _sApi_key, string _sCateCd = "", bool _bMsgYn = false)
        {
            try
            {
                // The result is null unless the top-level code is "000". With "000" and no
                // category_data, an empty table is returned instead.
                System.Data.DataTable dtReturn = null;

                string sFileName = string.Empty; // 파일명
                string sFilePath = string.Empty; // 로컬 파일 전체 경로

                string sFilePath_MsgXml = string.Empty; // 고도몰 메시지 XML파일
                string sAputUrl = string.Empty; // 전송 url 및 파라메터

                FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                sFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_CategorySearch.xml";
                sFilePath = m_XmlFilePath + @"\" + sFileName;

                // An empty _sCateCd is sent as an empty cateCd parameter. CreateGodoProd relies on
                // this and takes the first row returned.
                sAputUrl = string.Format("partner_key={0}&key={1}&cateCd={2}", _sPartner_key, _sApi_key, _sCateCd);
                // Selector 7 is passed to GetGodo5MallXml together with the category query.
                sFilePath_MsgXml = GetGodo5MallXml(7, sAputUrl);

                if (sFilePath_MsgXml == "")
                {
                    DelLocalXml(sFilePath);

                    return dtReturn;
                }

                if (File.Exists(sFilePath_MsgXml))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(sFilePath_MsgXml);

                    if (xmlDoc.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                    {
                        // Copy supplies a separate table with the template's columns for the rows
                        // added below.
                        dtReturn = GetGodo5CategoryEmptyTable().Copy();

                        foreach (XmlElement xeReceiver in xmlDoc.GetElementsByTagName("category_data"))
                        {
                            System.Data.DataRow drNewRow = dtReturn.NewRow();

                            // Values are trimmed, and a missing element leaves its column unset.
                            if (xeReceiver["cateCd"] != null)
                                drNewRow["cateCd"] = xeReceiver["cateCd"].InnerText.Trim();

                            if (xeReceiver["cateNm"] != null)
                                drNewRow["cateNm"] = xeReceiver["cateNm"].InnerText.Trim();

                            // The raw display flags are stored as whatever GetProdCodeName returns
                            // for that tag and value.
                            if (xeReceiver["cateDisplayFl"] != null)
                                drNewRow["cateDisplayFl"] = GetProdCodeName("cateDisplayFl", xeReceiver["cateDisplayFl"].InnerText.Trim());

                            if (xeReceiver["cateDisplayMobileFl"] != null)
                                drNewRow["cateDisplayMobileFl"] = GetProdCodeName("cateDisplayMobileFl", xeReceiver["cateDisplayMobileFl"].InnerText.Trim());

                            dtReturn.Rows.Add(drNewRow);
                        }
                    }
                    else
                    {
                        // On rejection, the mall's message is shown only when enabled, and null is
                        // returned.
                        if (_bMsgYn)
                            System.Windows.MessageBox.Show(xmlDoc.GetElementsByTagName("msg")[0].InnerText.ToString(), J3Main.Properties.Resources.Str01055);

                        dtReturn = null;
                    }
                }

                // Both local files are removed before returning. An exception skips this cleanup.
                DelLocalXml(sFilePath);
                DelLocalXml(sFilePath_MsgXml);

                return dtReturn;
            }
            catch (Exception ex)
            {
                if (_bMsgYn)
                    System.Windows.MessageBox.Show(ex.Message, J3Main.Properties.Resources.Str01055);

                return null;
            }
        }

        /// <summary>
        /// 고도몰 상품조회에서 수정 XML에 강제 설정하지 않는 항목의 현재값 조회
        /// </summary>
        /// <param name="_sPartner_key">고도몰 파트너키</param>
        /// <param name="_sApi_key">고도몰 Api키</param>
        /// <param name="_sGoodsNo">고도몰 상품번호</param>
        /// <param name="_sGoodsCd">out 고도몰 상품코드</param>
        /// <param name="_sErrMsg">out 실패 사유</param>
        /// <returns>수정 XML에 되돌려 보낼 항목의 현재값, 실패 시 null</returns>
        private static Dictionary<string, string> GetGodoGoodsCurrentValues(string _sPartner_key, string _sApi_key, string _sGoodsNo, out string _sGoodsCd, out string _sErrMsg)
        {
            // Both outs are set before any return, so callers always get defined strings.
            _sGoodsCd = string.Empty;
            _sErrMsg = string.Empty;

            // The search filters only by goods number and asks for page 1; name and code filters
            // are sent empty.
            string sAputUrl = string.Format("partner_key={0}&key={1}&goodsNm=&goodsNo={2}&goodsCd=&page=1",
                                            _sPartner_key, _sApi_key, _sGoodsNo);
            // Selector 0 is passed to GetGodo5MallXml with the search query.
            string sFilePath_MsgXml = GetGodo5MallXml(0, sAputUrl);

            // These early failures happen before the try, so the finally block's cleanup does not
            // run for them.
            if (sFilePath_MsgXml == "" || !File.Exists(sFilePath_MsgXml))
            {
                _sErrMsg = "고도몰 상품조회 실패";

                return null;
            }

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(sFilePath_MsgXml);

                // A rejected search and a search with no goods_data both fail. The message
                // combines the goods number, the reply code and the msg text when there is one.
                if (xmlDoc.GetElementsByTagName("code")[0].InnerText.Trim() != "000"
                    || xmlDoc.GetElementsByTagName("goods_data").Count == 0)
                {
                    string sCode = xmlDoc.GetElementsByTagName("code")[0].InnerText.Trim();
                    string sMsg = xmlDoc.GetElementsByTagName("msg").Count > 0 ? xmlDoc.GetElementsByTagName("msg")[0].InnerText.Trim() : string.Empty;
                    _sErrMsg = "고도몰 상품조회 실패(상품번호 " + _sGoodsNo + ") [" + sCode + "] " + sMsg;

                    return null;
                }

                // Only the first goods_data element is used, since the search was by a single
                // goods number.
                XmlElement item = (XmlElement)xmlDoc.GetElementsByTagName("goods_data")[0];
                Dictionary<string, string> dicReturn = new Dictionary<string, string>();
                List<string> lstMissingTags = new List<string>();

                // goodsNmFl is read along with the keep tags but written separately by the caller,
                // because the caller sends its own goodsNm.
                List<string> lstCheckTags = new List<string>(m_GoodsUpdateKeepTags);
                lstCheckTags.Add("goodsNmFl");
                foreach (string sTag in lstCheckTags)
                {
                    // Every checked tag must be present. Any missing ones are collected so that
                    // the error lists all of them at once.
                    if (item[sTag] == null)
                        lstMissingTags.Add(sTag);
                    else
                        dicReturn[sTag] = item[sTag].InnerText.Trim();
                }

                // An incomplete response aborts the update, so the caller never sends a partial
                // set of keep values.
                if (lstMissingTags.Count > 0)
                {
                    _sErrMsg = "고도몰 상품조회 응답에 없는 필수항목이 있어 수정하지 않음: " + string.Join(", ", lstMissingTags);

                    return null;
                }

                // This lookup requires optionFl to be one of the keep tags; otherwise it throws,
                // and the error text becomes the exception message. Both "Y" and "y" reject option
                // goods.
                if (dicReturn["optionFl"].ToLower() == "y")
                {
                    _sErrMsg = "옵션상품은 고도몰 상품수정 대상이 아님(상품번호 " + _sGoodsNo + ")";

                    return null;
                }

                // goodsCd is optional in the reply. When it is absent, the out value stays empty.
                if (item["goodsCd"] != null)
                    _sGoodsCd = item["goodsCd"].InnerText.Trim();

                return dicReturn;
            }
            catch (Exception ex)
            {
                _sErrMsg = ex.Message;

                return null;
            }
            finally
            {
                // The reply file is deleted on every path inside the try, including early returns
                // and exceptions.
                DelLocalXml(sFilePath_MsgXml);
            }
        }

        /// <summary>
        /// 고도몰 상품정보 수정 XML 전송
        /// </summary>
        /// <param name="_iPcode">제품 코드</param>
        /// <param name="_bMsgYn">메시지 보임 여부</param>
        /// <returns>처리 결과</returns>
        public static bool GodoGoodsUpdate(int _iPcode, bool _bMsgYn = false)
        {
            string sQuery = string.Empty;

            System.Data.DataTable dt = null;
            System.Data.DataTable dtGodoProd = null;

            bool blStatus = false;
            string sErrDetail = string.Empty;

            try
            {
                // These columns are the only product values sent; the rest come from the mall's
                // current data. The product must belong to the login user's office.
                sQuery = "SELECT m.code, m.name, m.godo5_code, m.hidden";
                sQuery += " , d.saleprice";
                sQuery += " FROM product_m AS m";
                sQuery += " INNER JOIN product_d AS d ON m.code=d.pcode";
                sQuery += " INNER JOIN godo5_key AS g ON g.ocode=d.ocode";

                sQuery = sQuery + " WHERE m.code = " + _iPcode;
                sQuery = sQuery + " AND g.ocode =" + GVar.LoginUser.OfficeCode;

                dt = GVar.Db.GetDataTable(sQuery);

                if (dt == null || dt.Rows.Count == 0)
                {
                    return false;
                }

                // DISTINCT over key and goods number merges several option mappings of the same
                // goods into one row. For example, three option rows for goods 500 under key 1
                // give one update.
                sQuery = "SELECT DISTINCT p.g5_kcode, p.g5_pmcode, k.partner_key, k.api_key";
                sQuery += " FROM godo5_prod AS p INNER JOIN godo5_key AS k ON p.g5_kcode = k.code";

                sQuery = sQuery + " WHERE p.pcode = " + _iPcode;
                // Mappings with an empty goods number cannot identify mall goods, so they are
                // excluded.
                sQuery += " AND p.g5_pmcode <> ''";

                dtGodoProd = GVar.Db.GetDataTable(sQuery);

                if (dtGodoProd == null || dtGodoProd.Rows.Count == 0)
                {
                    if (_bMsgYn)
                    {
                        System.Windows.MessageBox.Show("해당상품으로 매핑된 고도몰 상품이 없기때문에\n\n고도몰 상품정보를 수정 할 수 없습니다.", "확인");
                    }

                    return false;
                }

                System.Data.DataRow drProd = dt.Rows[0];
                // Hidden products are sent as not displayed and not for sale, matching how
                // CreateGodoProd sets these flags.
                string sGoodsDisplayFl = (bool)drProd["hidden"] ? "n" : "y";
                // The result starts as true, and any failing mapping turns it false for good. The
                // remaining mappings are still sent, so one failure makes the whole call false.
                blStatus = true;

                for (int i = 0; i < dtGodoProd.Rows.Count; i++)
                {
                    System.Data.DataRow drGodoProd = dtGodoProd.Rows[i];

                    // The loop index keeps names distinct within the same second, for example
                    // "…_0_GoodsUpdate.xml" and "…_1_GoodsUpdate.xml".
                    string sFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + i.ToString() + "_GoodsUpdate.xml";
                    string sFilePath = m_XmlFilePath + @"\" + sFileName;
                    string sFilePath_MsgXml = string.Empty;
                    FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                    // 현재 고도몰 등록값은 서버에 이미 있으므로 덮어쓸 값과 같은 값을 다시 보낸다.
                    string sRetGoodsCd = string.Empty;
                    // Each call rewrites sErrDetail, even to empty on success. The message shown
                    // at the end holds the text from the last write.
                    Dictionary<string, string> dicCurrent = GetGodoGoodsCurrentValues(drGodoProd["partner_key"].ToString(), drGodoProd["api_key"].ToString(), drGodoProd["g5_pmcode"].ToString(), out sRetGoodsCd, out sErrDetail);
                    // Without current values, the payload would lack the keep tags, so this
                    // mapping is skipped and counted as failed.
                    if (dicCurrent == null)
                    {
                        blStatus = false;

                        continue;
                    }

                    // 상품코드 기준값: 제품관리 값. 형식이 맞지 않으면 고도몰 서버에 저장된 값(조회 응답) 사용.
                    string sGoodsCd = drProd["godo5_code"].ToString().Trim();
                    // The code is cut to 30 characters before checking. For example, "AB-12" fails
                    // the pattern because of the hyphen, and an empty code fails because at least
                    // one character is required; in both cases the mall's own goodsCd is sent,
                    // which may be empty.
                    if (sGoodsCd.Length > 30)
                    {
                        sGoodsCd = sGoodsCd.Substring(0, 30);
                    }
                    if (!System.Text.RegularExpressions.Regex.IsMatch(sGoodsCd, "^[A-Za-z0-9_]{1,30}$"))
                    {
                        sGoodsCd = sRetGoodsCd;
                    }

                    string sGoodsNm = drProd["name"].ToString();
                    // Names longer than 250 characters are cut to their first 250.
                    if (sGoodsNm.Length > 250)
                    {
                        sGoodsNm = sGoodsNm.Substring(0, 250);
                    }

                    // The payload is written as UTF-8 without a byte-order mark.
                    XmlTextWriter writer = new XmlTextWriter(sFilePath, new UTF8Encoding(false));

                    writer.WriteStartDocument();
                    writer.Formatting = Formatting.Indented;

                    writer.WriteStartElement("data");
                    writer.WriteStartElement("goods_data");
                    writer.WriteAttributeString("idx", "1");

                    // 수정 대상 식별
                    writer.WriteElementString("goodsNo", drGodoProd["g5_pmcode"].ToString());

                    // 매핑된 상품 전체를 동일 값으로 맞춘다.
                    writer.WriteElementString("goodsNmFl", dicCurrent["goodsNmFl"]);
                    writer.WriteElementString("goodsNm", sGoodsNm);
                    writer.WriteElementString("goodsCd", sGoodsCd);
                    writer.WriteElementString("goodsDisplayFl", sGoodsDisplayFl); // 노출 상태(PC)
                    writer.WriteElementString("goodsDisplayMobileFl", sGoodsDisplayFl); // 노출 상태(MOBILE)
                    writer.WriteElementString("goodsSellFl", sGoodsDisplayFl); // 판매 상태(PC) - 구매불가는 n
                    writer.WriteElementString("goodsSellMobileFl", sGoodsDisplayFl); // 판매 상태(MOBILE) - 구매불가는 n

                    // The price is formatted with the invariant culture and at most two decimals.
                    // For example, 15000 becomes "15000", 1234.5 becomes "1234.5", and 9.999
                    // rounds to "10".
                    double dGoodsPrice = GMod.ConvertToDouble(drProd["saleprice"].ToString());
                    writer.WriteElementString("goodsPrice", dGoodsPrice.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));

                    // 조회 응답값 그대로 복원
                    foreach (string sTag in m_GoodsUpdateKeepTags)
                    {
                        // Every keep tag is present in dicCurrent, because the lookup returns null
                        // when any of them is missing.
                        writer.WriteElementString(sTag, dicCurrent[sTag]);
                    }

                    writer.WriteElementString("imageUpdate", "N"); // N = 이미지 유지

                    writer.WriteEndElement();
                    writer.WriteEndElement();

                    writer.Flush();
                    // Closing releases the file before XmlUpload reads it.
                    writer.Close();

                    // 만들어진 XML을 인터넷 FTP에 업로드
                    if (XmlUpload(sFileName, sFilePath) == false)
                    {
                        // If the upload fails, the local file is removed and this mapping counts
                        // as failed.
                        DelLocalXml(sFilePath);

                        blStatus = false;

                        continue;
                    }

                    // 고도몰 서버인터넷 파일 주소
                    string sFilePath_WebFTP = m_sWebFtpPath + m_sFtpPath + "/" + sFileName;
                    // data_url points the API at the uploaded payload.
                    string sAputUrl = string.Format("partner_key={0}&key={1}&data_url={2}", drGodoProd["partner_key"].ToString(), drGodoProd["api_key"].ToString(), sFilePath_WebFTP);
                    // Selector 8 is passed to GetGodo5MallXml together with the payload address.
                    sFilePath_MsgXml = GetGodo5MallXml(8, sAputUrl);

                    if (sFilePath_MsgXml == "")
                    {
                        // With no reply, only the local payload needs removing before the loop
                        // moves on.
                        DelLocalXml(sFilePath);

                        blStatus = false;

                        continue;
                    }

                    if (File.Exists(sFilePath_MsgXml))
                    {
                        XmlDocument xmlMsg = new XmlDocument();
                        xmlMsg.XmlResolver = null;
                        xmlMsg.Load(sFilePath_MsgXml);

                        if (xmlMsg.GetElementsByTagName("code")[0].InnerText.Trim() == "000")
                        {
                            // code 000은 수신 성공일 뿐, 실제 반영 여부는 goods_data/code(상품별 결과)로 판단
                            foreach (XmlElement xeReceiver in xmlMsg.GetElementsByTagName("goods_data"))
                            {
                                // A goods_data element with no code is treated as accepted; only
                                // an explicit code other than "000" fails the mapping.
                                if (xeReceiver["code"] != null && xeReceiver["code"].InnerText.Trim() != "000")
                                {
                                    blStatus = false;

                                    if (xeReceiver["msg"] != null)
                                        sErrDetail = xeReceiver["msg"].InnerText.Trim();
                                }
                            }
                        }
                        else
                        {
                            // A rejected request marks failure and keeps the mall's message for
                            // the final dialog.
                            blStatus = false;

                            if (xmlMsg.GetElementsByTagName("msg").Count > 0)
                                sErrDetail = xmlMsg.GetElementsByTagName("msg")[0].InnerText.Trim();
                        }
                    }
                    else
                    {
                        // A reported reply path that does not exist counts as failure without any
                        // detail text.
                        blStatus = false;
                    }

                    // On these paths the local payload is still present and is removed here
                    // together with the reply.
                    DelLocalXml(sFilePath);
                    DelLocalXml(sFilePath_MsgXml);
                }

                // Both operands are plain bools, so the non-short-circuit & gives the same result
                // as &&.
                if (!blStatus & _bMsgYn)
                {
                    System.Windows.MessageBox.Show("고도몰 상품정보 수정에 실패하였습니다.\n\n" + sErrDetail, J3Main.Properties.Resources.Str01055);
                }

                return blStatus;
            }
            catch (Exception ex)
            {
                // Any exception ends the method with false, so mappings not yet processed are not
                // sent.
                if (_bMsgYn)
                {
                    System.Windows.MessageBox.Show(ex.Message, J3Main.Properties.Resources.Str01055);
                }

                return false;
            }
        }
    }
}
