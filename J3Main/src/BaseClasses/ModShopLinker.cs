/*
 * Wraps a remote XML API behind static methods that share one round trip: write a request XML file
 * to a local folder, upload it by FTP into a folder that is also served over HTTP, send a GET
 * whose iteminfo_url points at that upload, save the reply locally, parse it into a DataTable,
 * bool or out string, then delete the request, the reply and the FTP copy. Static fields hold FTP
 * settings read once from GVar.License, the FtpUtils instance and paths rebuilt on every upload,
 * and a verification flag that ShopLinkerCertYn sets and every other API call checks first.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml;
using System.Net;
using System.Diagnostics;
using System.Data;
using System.Text;
using System.Threading;
using J3Main.Properties;
using MjWpfForms;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 샵링커 연동 전역변수 모듈 클래스
    /// </summary>
    public static class ModShopLinker
    {
        #region 전역변수 선언

        /// <summary>
        /// 샵링커 인증여부
        /// </summary>
        private static bool m_bShopLinkerCertYn;

        /// <summary>
        /// 샵링커 XML파일을 저장 할 로컬경로
        /// </summary>
        private static string m_XmlFilePath;

        /// <summary>
        /// FTP연결을 위한 ServerIP
        /// </summary>
        private static string m_sFtpServerIP;

        /// <summary>
        /// FTP연결을 위한 ID
        /// </summary>
        private static string m_sFtpUserID;

        /// <summary>
        /// FTP연결을 위한 PassWord
        /// </summary>
        private static string m_sFtpPassword;

        /// <summary>
        /// FTP연결을 위한 Port
        /// </summary>
        private static string m_sFtpPort;

        /// <summary>
        /// FTP연결을 위한 Remot
        /// </summary>
        private static string m_sFtpRemot;

        /// <summary>
        /// FTP업로드 디렉토리 Head
        /// </summary>
        private static string m_sFtpHead;

        /// <summary>
        /// FTP업로드 디렉토리 Dir
        /// </summary>
        private static string m_sFtpRemotDetail;

        /// <summary>
        /// FTP유틸
        /// </summary>
        private static FtpUtils m_UtilFtp;

        /// <summary>
        /// FTP연결 경로(/)
        /// </summary>
        private static string m_sFtpPath;

        /// <summary>
        /// FTP연결 경로(\)
        /// </summary>
        private static string m_sFtpPath_Head;

        /// <summary>
        /// FTP연결 상태여부
        /// </summary>
        private static bool m_bConnection;

        /// <summary>
        /// FTP Web경로
        /// </summary>
        private static string m_XmlFtpPath;
        #endregion

        #region 생성자

        /// <summary>
        /// 생성자
        /// </summary>
        static ModShopLinker()
        {
            // Every request and reply file is written into this folder under the application base
            // directory. Each API method calls CreateDirectoryIfNotExist on it before writing, so
            // the folder may be removed between calls without breaking anything. File names inside
            // it are timestamped to the second and carry an operation suffix, so requests of
            // different operations never collide even when they run in the same second.
            m_XmlFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\샵링커_XML";

            // The FTP server, account, password and port are copied from the license object once,
            // the first time the class is touched. Nothing here reads GVar.License again, so a
            // license change after that point is not seen by this class until the process
            // restarts.
            m_sFtpServerIP = GVar.License.ImageFtpServerIP;
            m_sFtpUserID = GVar.License.ImageFtpUserID;
            m_sFtpPassword = GVar.License.ImageFtpPassword;
            m_sFtpPort = GVar.License.ImageFtpPort;
            // The trailing slash lets isFtpConnection append m_sFtpHead directly. With a remote
            // value of "data" and a head of "R1_j3", the per-client folder becomes "data/R1_j3"
            // and the upload folder "data/R1_j3/ShopLink".
            m_sFtpRemot = GVar.License.ImageFtpRemot + @"/";

            // The per-client folder name is the image registration id plus the fixed "_j3" suffix.
            // The same name is used twice: in the FTP path built by isFtpConnection and in the
            // HTTP URL built by GetShopLinkXml, so both must keep producing the same folder or the
            // remote side will be pointed at a file that isn't there.
            m_sFtpHead = GVar.License.RegisterID_Image + "_j3";
            m_sFtpRemotDetail = "ShopLink";

            // Both FTP paths start empty and are filled only by a successful isFtpConnection.
            // DelFtpXml builds its path from m_sFtpPath, which is why every caller deletes the FTP
            // copy only after XmlUpload has returned true.
            m_sFtpPath = string.Empty;
            m_sFtpPath_Head = string.Empty;

            // Holds the result of the most recent connection probe in isFtpConnection. The field
            // is private and nothing in this class reads it back, so every upload probes the
            // server again instead of trusting this value.
            m_bConnection = false;

            m_XmlFtpPath = @"http://" + GVar.IMAGE2_VELMETOR_URL + "/image/";
        }

        #endregion

        #region 샵링커 인증 (고객 인증)

        /// <summary>
        /// 샵링커 인증(고객인증)
        /// </summary>
        /// <param name="_sCertCode">연동 인증코드</param>
        /// <param name="_bMsgYn">인증결과메시지출력여부</param>
        public static void ShopLinkerCertYn(string _sCertCode = "", bool _bMsgYn = false)
        {
            // Every exception from file I/O, FTP, HTTP or XML parsing is swallowed by the empty
            // catch at the end. A failure therefore leaves m_bShopLinkerCertYn at whatever value
            // it had before the call, and the caller learns nothing beyond that flag and any
            // message boxes already shown.
            try
            {
                // An empty code is the only case that clears the flag without any network traffic.
                // The test compares with "" only, so a null code is not stopped here and goes on
                // to build a request.
                if (_sCertCode == "")
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 고객인증 코드를 입력하시길 바랍니다.", Resources.Str01055);
                    }

                    // Clearing the flag makes every other API method in this class return early
                    // until a later verification succeeds.
                    m_bShopLinkerCertYn = false;

                    return;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                // The local folder is created on demand at the start of each request, so deleting
                // it while the application runs is harmless.
                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // File names carry the local time to the second plus an operation suffix; a call
                // at 09:30:05 writes "<yyyyMMdd>_093005_CertYn.xml". Two verifications within the
                // same second produce the same name, and the second write replaces the first file
                // both locally and on the FTP server.
                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_CertYn.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                // The request is written in EUC-KR, the same encoding GetShopLinkXml uses to
                // decode and save the reply, and WriteStartDocument puts that encoding into the
                // XML declaration. Formatting is switched on before any element is written, so the
                // whole body is indented.
                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("Shoplinker");
                xmlWriter.WriteStartElement("BasicInfo");
                xmlWriter.WriteStartElement("Info");
                // The code being verified is sent as customer_id. Every later request sends the
                // configuration value stored under the 샵링커연동코드 key instead of this argument, so
                // that setting must hold the same code for this verification to apply to them.
                xmlWriter.WriteElementString("customer_id", _sCertCode);
                // Fixed request type for this call. SLBasicCode builds the same
                // Shoplinker/BasicInfo/Info shape with a caller-supplied type, and GetShopLinkXml
                // routes operations 0 and 4 to the same endpoint.
                xmlWriter.WriteElementString("type", "002");
                // The three WriteEndElement calls close Info, BasicInfo and Shoplinker in reverse
                // order of opening, keeping the document balanced before it is flushed.
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                // Close flushes the EUC-KR bytes and releases the file handle; it has to happen
                // before XmlUpload so that the FTP upload reads a complete, unlocked file.
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    // An upload failure returns without touching m_bShopLinkerCertYn, so an
                    // earlier successful verification survives a failed retry. XmlUpload or
                    // isFtpConnection has already shown its own message box on this path, and only
                    // the local request existed, so only it is deleted.
                    return;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 0);
                // GetShopLinkXml returns an empty string when the HTTP call or the reply save
                // failed. The request was already uploaded, so both the local file and the FTP
                // copy are removed before returning, again leaving the flag unchanged.
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return;
                }

                // GetShopLinkXml has already checked that the reply file exists, so this guard
                // normally passes; when it doesn't, the flag keeps its earlier value and only the
                // cleanup below runs.
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    // Replies are classified by which tags appear anywhere in the document, and
                    // tag names are case-sensitive. A ResultMessage element means a result and
                    // message pair is present; without it, the presence of a BasicInfo element
                    // alone counts as success.
                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        // Only the first "result" element is read. If ResultMessage exists but no
                        // "result" element does, the list indexer yields null, InnerText throws,
                        // and the empty catch ends the call with the flag unchanged.
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            // This error box is shown even when _bMsgYn is false, unlike the
                            // success and failure notices below, and the flag is not changed on
                            // this path, so a previous true value stays.
                            MessageBox.Show("[샵링커] " + xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                        }
                        else if (xmlDoc.GetElementsByTagName("Info").Count > 0)
                        {
                            // Success and failure notices are gated by _bMsgYn, so a silent check
                            // at startup can set the flag without any dialog.
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show("인증이 성공하였습니다.", Resources.Str01055);
                            }

                            m_bShopLinkerCertYn = true;
                        }
                        else
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show("인증이 실패하였습니다.", Resources.Str01055);
                            }

                            // A ResultMessage reply whose result is not "false" but which has no
                            // Info element is treated as a failed verification and clears the
                            // flag.
                            m_bShopLinkerCertYn = false;
                        }
                    }
                    else if (xmlDoc.GetElementsByTagName("BasicInfo").Count > 0)
                    {
                        // Without a ResultMessage wrapper, finding BasicInfo anywhere in the reply
                        // is enough to mark the customer as verified.
                        if (_bMsgYn == true)
                        {
                            MessageBox.Show("정상적으로 인증이 되었습니다.", Resources.Str01055);
                        }

                        m_bShopLinkerCertYn = true;
                    }
                    else
                    {
                        if (_bMsgYn == true)
                        {
                            MessageBox.Show("인증이 실패하였습니다.", Resources.Str01055);
                        }

                        // Any other reply, including one that parses but holds none of the
                        // expected tags, clears the flag.
                        m_bShopLinkerCertYn = false;
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                // Cleanup runs in the order local request, local reply, FTP copy. DelLocalXml and
                // DelFtpXml swallow their own errors, so a failed delete never changes the outcome
                // already stored in the flag.
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);
            }
            catch
            {
            }
        }

        #endregion

        #region 샵링커 검색 (연동상품 조회)

        /// <summary>
        /// 샵링커 검색(연동상품 조회)
        /// </summary>
        /// <param name="_sDate">시작일(필수값)</param>
        /// <param name="_eDate">종료일(필수값)</param>
        /// <param name="_sPcode">상품코드(없을 경우 가장 최근 200건 출력)</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>        
        public static DataTable SLProdSearch(string _sDate, string _eDate, string _sPcode = "", bool _bMsgYn = false)
        {
            // Returns null for every failure (not verified, upload or request failure, remote
            // error, a reply without Product elements, or any exception) and a filled table only
            // when the reply holds Product elements. Callers must test for null and cannot tell
            // the failure kinds apart.
            try
            {
                DataTable ResultTable = null;

                // Every API method except ShopLinkerCertYn starts with this gate, so nothing is
                // sent until a verification has succeeded in this process. The flag is a static
                // bool with no initializer, so it is false until then.
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    // ResultTable is still null here, so an unverified call returns the same null
                    // as every other failure.
                    return ResultTable;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // The "_ProdSearch.xml" suffix keeps this request apart from requests of other
                // operations that start in the same second; two searches in one second still share
                // a name.
                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ProdSearch.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                // Root and wrapper names are "openMarket", "productInfo" and "product". XML names
                // are case-sensitive, so this shape is distinct from the
                // "openmarket"/"ProductInfo"/"Product" request built by SLProdRegUpdate.
                xmlWriter.WriteStartElement("openMarket");
                xmlWriter.WriteStartElement("productInfo");
                xmlWriter.WriteStartElement("product");
                // customer_id is read from configuration on every call, with an empty string as
                // the default when the key is absent; an empty id is still sent and left to the
                // remote side to reject.
                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                // Both dates are written even when empty; ProdSyncCheckYn calls this method with
                // two empty dates and only a product code.
                xmlWriter.WriteElementString("st_date", _sDate);
                xmlWriter.WriteElementString("ed_date", _eDate);

                // The product filter element is left out entirely when the code is empty, rather
                // than sent as an empty element.
                if (_sPcode != "")
                {
                    xmlWriter.WriteElementString("partner_product_id", _sPcode);
                }

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    // Only the local request exists after a failed upload, so only it is deleted;
                    // the FTP copy was never created.
                    return ResultTable;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 1);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    // The request is on the FTP server by now, so the FTP copy is removed together
                    // with the local file before the null result is returned.
                    return ResultTable;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    // A reply with a ResultMessage element never produces a table. With result
                    // "false" the remote message is shown when _bMsgYn is set; with any other
                    // result ResultTable simply stays null.
                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }

                            ResultTable = null;
                        }
                    }
                    else if (xmlDoc.GetElementsByTagName("Product").Count > 0)
                    {
                        // Copying a fresh empty table gives the same column set. Columns this loop
                        // never fills, such as option_info, image_url, the gosi_* fields or
                        // attribute_partner_product_id, stay DBNull in every row.
                        ResultTable = GetSLProdSerchEmptyTable().Copy();

                        // Tag lookup is recursive and case-sensitive, so every element named
                        // exactly "Product" at any depth becomes one row, in document order.
                        foreach (XmlElement element in xmlDoc.GetElementsByTagName("Product"))
                        {
                            DataRow ResultRow = ResultTable.NewRow();

                            // element[name] returns the first direct child element with that name,
                            // or null. Each field is copied only when present, so a field missing
                            // from one Product leaves that cell DBNull without affecting the other
                            // rows.
                            if (element["customer_id"] != null)
                            {
                                ResultRow["customer_id"] = element["customer_id"].InnerText.ToString();
                            }

                            if (element["product_id"] != null)
                            {
                                ResultRow["product_id"] = element["product_id"].InnerText.ToString();
                            }

                            if (element["partner_product_id_t"] != null)
                            {
                                ResultRow["partner_product_id_t"] = element["partner_product_id_t"].InnerText.ToString();
                            }

                            if (element["sale_status"] != null)
                            {
                                ResultRow["sale_status"] = element["sale_status"].InnerText.ToString();
                            }

                            if (element["sale_status_nm"] != null)
                            {
                                // The label is computed locally from the sale_status child through
                                // GetCodeNmMain(0, …): "001" gives the first sale-status label and
                                // an unknown code gives an empty string. The reply's own
                                // sale_status_nm element only triggers this lookup; its text is
                                // not used.
                                ResultRow["sale_status_nm"] = GetCodeNmMain(0, element["sale_status"].InnerText.ToString());
                            }

                            if (element["category_l"] != null)
                            {
                                ResultRow["category_l"] = element["category_l"].InnerText.ToString();
                            }

                            if (element["category_m"] != null)
                            {
                                ResultRow["category_m"] = element["category_m"].InnerText.ToString();
                            }

                            if (element["category_s"] != null)
                            {
                                ResultRow["category_s"] = element["category_s"].InnerText.ToString();
                            }

                            if (element["category_d"] != null)
                            {
                                ResultRow["category_d"] = element["category_d"].InnerText.ToString();
                            }

                            if (element["ccategory_l"] != null)
                            {
                                ResultRow["ccategory_l"] = element["ccategory_l"].InnerText.ToString();
                            }

                            if (element["ccategory_m"] != null)
                            {
                                ResultRow["ccategory_m"] = element["ccategory_m"].InnerText.ToString();
                            }

                            if (element["ccategory_s"] != null)
                            {
                                ResultRow["ccategory_s"] = element["ccategory_s"].InnerText.ToString();
                            }

                            if (element["ccategory_d"] != null)
                            {
                                ResultRow["ccategory_d"] = element["ccategory_d"].InnerText.ToString();
                            }

                            if (element["maker"] != null)
                            {
                                ResultRow["maker"] = element["maker"].InnerText.ToString();
                            }

                            if (element["maker_dt"] != null)
                            {
                                ResultRow["maker_dt"] = element["maker_dt"].InnerText.ToString();
                            }

                            if (element["register_date"] != null)
                            {
                                ResultRow["register_date"] = element["register_date"].InnerText.ToString();
                            }

                            if (element["origin"] != null)
                            {
                                ResultRow["origin"] = element["origin"].InnerText.ToString();
                            }

                            if (element["market_price"] != null)
                            {
                                // Price fields go into double columns through
                                // GMod.ConvertToDouble, so they arrive as numbers rather than
                                // strings, while the delivery, tax and sale-status codes keep
                                // their raw text.
                                ResultRow["market_price"] = GMod.ConvertToDouble(element["market_price"].InnerText.ToString());
                            }

                            if (element["sale_price"] != null)
                            {
                                ResultRow["sale_price"] = GMod.ConvertToDouble(element["sale_price"].InnerText.ToString());
                            }

                            if (element["supply_price"] != null)
                            {
                                ResultRow["supply_price"] = GMod.ConvertToDouble(element["supply_price"].InnerText.ToString());
                            }

                            if (element["market_price_p"] != null)
                            {
                                ResultRow["market_price_p"] = GMod.ConvertToDouble(element["market_price_p"].InnerText.ToString());
                            }

                            if (element["sale_price_p"] != null)
                            {
                                ResultRow["sale_price_p"] = GMod.ConvertToDouble(element["sale_price_p"].InnerText.ToString());
                            }

                            if (element["supply_price_p"] != null)
                            {
                                ResultRow["supply_price_p"] = GMod.ConvertToDouble(element["supply_price_p"].InnerText.ToString());
                            }

                            if (element["delivery_charge_type"] != null)
                            {
                                ResultRow["delivery_charge_type"] = element["delivery_charge_type"].InnerText.ToString();
                            }

                            if (element["delivery_charge_type_nm"] != null)
                            {
                                // The delivery label comes from GetCodeNmMain(1, …): codes "001"
                                // to "007" map to fixed labels, anything else to an empty string.
                                ResultRow["delivery_charge_type_nm"] = GetCodeNmMain(1, element["delivery_charge_type"].InnerText.ToString());
                            }

                            if (element["delivery_charge"] != null)
                            {
                                ResultRow["delivery_charge"] = GMod.ConvertToDouble(element["delivery_charge"].InnerText.ToString());
                            }

                            if (element["tax_yn"] != null)
                            {
                                ResultRow["tax_yn"] = element["tax_yn"].InnerText.ToString();
                            }

                            if (element["tax_yn_nm"] != null)
                            {
                                // The tax label comes from GetCodeNmMain(2, …): only "001" and
                                // "002" have labels, both read from Resources, and any other code
                                // yields an empty string.
                                ResultRow["tax_yn_nm"] = GetCodeNmMain(2, element["tax_yn"].InnerText.ToString());
                            }

                            if (element["detail_desc"] != null)
                            {
                                ResultRow["detail_desc"] = element["detail_desc"].InnerText.ToString();
                            }

                            if (element["new_desc_top"] != null)
                            {
                                ResultRow["new_desc_top"] = element["new_desc_top"].InnerText.ToString();
                            }

                            if (element["new_desc_center"] != null)
                            {
                                ResultRow["new_desc_center"] = element["new_desc_center"].InnerText.ToString();
                            }

                            if (element["new_desc_bottom"] != null)
                            {
                                ResultRow["new_desc_bottom"] = element["new_desc_bottom"].InnerText.ToString();
                            }

                            if (element["desc_type_tag"] != null)
                            {
                                ResultRow["desc_type_tag"] = element["desc_type_tag"].InnerText.ToString();
                            }

                            if (element["quantity"] != null)
                            {
                                // quantity is stored in a double column through the same
                                // conversion as the prices.
                                ResultRow["quantity"] = GMod.ConvertToDouble(element["quantity"].InnerText.ToString());
                            }

                            if (element["salearea"] != null)
                            {
                                ResultRow["salearea"] = element["salearea"].InnerText.ToString();
                            }

                            if (element["partner_id"] != null)
                            {
                                ResultRow["partner_id"] = element["partner_id"].InnerText.ToString();
                            }

                            if (element["sex"] != null)
                            {
                                ResultRow["sex"] = element["sex"].InnerText.ToString();
                            }

                            if (element["keyword"] != null)
                            {
                                ResultRow["keyword"] = element["keyword"].InnerText.ToString();
                            }

                            if (element["model"] != null)
                            {
                                ResultRow["model"] = element["model"].InnerText.ToString();
                            }

                            if (element["model_no"] != null)
                            {
                                ResultRow["model_no"] = element["model_no"].InnerText.ToString();
                            }

                            if (element["brand"] != null)
                            {
                                ResultRow["brand"] = element["brand"].InnerText.ToString();
                            }

                            if (element["auth_no"] != null)
                            {
                                ResultRow["auth_no"] = element["auth_no"].InnerText.ToString();
                            }

                            if (element["expirydate"] != null)
                            {
                                ResultRow["expirydate"] = element["expirydate"].InnerText.ToString();
                            }

                            if (element["product_name"] != null)
                            {
                                ResultRow["product_name"] = element["product_name"].InnerText.ToString();
                            }

                            // Rows are added in the order the Product elements appear, so the
                            // table keeps the order the remote side returned.
                            ResultTable.Rows.Add(ResultRow);
                        }
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                // The reply file is deleted right after parsing and nothing is cached, so every
                // search costs a full FTP upload plus HTTP round trip.
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultTable;
            }
            catch
            {
                // Every exception collapses to null without a message, including a reply that is
                // not well-formed XML or a column name that the table doesn't have.
                return null;
            }
        }

        #endregion

        #region 샵링커 상품 (연동상품 등록)

        /// <summary>
        /// 샵링커 상품 (연동상품 등록)
        /// </summary>
        /// <param name="_nRow">상품정보</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        public static bool SLProdInsert(DataRow _nRow, bool _bMsgYn, out string _sSLCode)
        {
            // ResultFlag and the out parameter are set before the try block, so every exit,
            // including the catch, returns with _sSLCode defined: empty unless the remote side
            // reported success.
            bool ResultFlag = false;
            _sSLCode = "";

            try
            {
                // Same verification gate as the other API methods; the out parameter is already
                // empty when this early return happens.
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return false;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // The "_ProdInsert.xml" suffix separates this request from other operations
                // started in the same second.
                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ProdInsert.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                // The insert request uses a lowercase "shoplinker" root with productInfo/product
                // wrappers, three levels deep, closed by the three WriteEndElement calls below.
                xmlWriter.WriteStartElement("shoplinker");
                xmlWriter.WriteStartElement("productInfo");
                xmlWriter.WriteStartElement("product");

                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                // The row must carry every column read here; indexing a column the row doesn't
                // have throws ArgumentException, which the catch turns into false. A row shaped
                // like GetSLProdSerchEmptyTable has all of them, and DBNull cells are written as
                // empty elements because DBNull.ToString() is empty.
                xmlWriter.WriteElementString("partner_product_id", _nRow["partner_product_id_t"].ToString());
                // A fixed attribute code is sent on every insert; SLMainProdInsert sends the same
                // value under attribute_title_code instead.
                xmlWriter.WriteElementString("attribute_code", "999999999");
                xmlWriter.WriteElementString("product_name", _nRow["product_name"].ToString());
                // Numeric columns are written with ToString() under the current culture, so a
                // double 15000 becomes "15000" and a fractional price uses that culture's decimal
                // separator.
                xmlWriter.WriteElementString("quantity", _nRow["quantity"].ToString());
                xmlWriter.WriteElementString("sale_status", _nRow["sale_status"].ToString());
                xmlWriter.WriteElementString("tax_yn", _nRow["tax_yn"].ToString());
                xmlWriter.WriteElementString("keyword", _nRow["keyword"].ToString());
                xmlWriter.WriteElementString("brand", _nRow["brand"].ToString());
                xmlWriter.WriteElementString("model", _nRow["model"].ToString());
                xmlWriter.WriteElementString("model_no", _nRow["model_no"].ToString());
                xmlWriter.WriteElementString("auth_no", _nRow["auth_no"].ToString());
                xmlWriter.WriteElementString("expirydate", _nRow["expirydate"].ToString());
                xmlWriter.WriteElementString("maker", _nRow["maker"].ToString());
                xmlWriter.WriteElementString("maker_dt", _nRow["maker_dt"].ToString());
                xmlWriter.WriteElementString("market_price_p", _nRow["market_price_p"].ToString());
                xmlWriter.WriteElementString("sale_price_p", _nRow["sale_price_p"].ToString());
                xmlWriter.WriteElementString("supply_price_p", _nRow["supply_price_p"].ToString());
                xmlWriter.WriteElementString("market_price", _nRow["market_price"].ToString());
                xmlWriter.WriteElementString("sale_price", _nRow["sale_price"].ToString());
                xmlWriter.WriteElementString("supply_price", _nRow["supply_price"].ToString());

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    // Upload failure: the request never reached the FTP server, so only the local
                    // copy is deleted and false is returned with _sSLCode still empty.
                    return false;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 2);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return false;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    // Success requires a ResultMessage element whose first "result" is not
                    // "false"; a reply without ResultMessage counts as failure even if it contains
                    // product data.
                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }

                            ResultFlag = false;
                        }
                        else
                        {
                            // The new remote product id is taken from the first product_id element
                            // anywhere in the reply. If there is none, InnerText on null throws
                            // and the catch returns false with _sSLCode still empty.
                            _sSLCode = xmlDoc.GetElementsByTagName("product_id")[0].InnerText.ToString();

                            ResultFlag = true;
                        }
                    }
                    else
                    {
                        // A reply that parsed but has no ResultMessage wrapper is treated as a
                        // failure, with no message shown.
                        ResultFlag = false;
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                // ResultFlag stays false when the reply file was missing, because the parsing
                // block above is skipped entirely in that case.
                return ResultFlag;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 샵링커 상품 (기본상품 신규등록)
        /// </summary>
        /// <param name="_nRow">상품정보</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        public static bool SLMainProdInsert(DataRow _nRow, bool _bMsgYn, out string _sSLCode)
        {
            // Same round trip as SLProdInsert, but with operation 15, the "_MainProdInsert_R.xml"
            // reply suffix and a different field set; the out parameter again starts empty so
            // every exit leaves it defined.
            bool ResultFlag = false;
            _sSLCode = "";

            try
            {
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return false;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // The "_MainProdInsert.xml" suffix keeps this request separate from an
                // SLProdInsert started in the same second.
                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_MainProdInsert.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("shoplinker");
                xmlWriter.WriteStartElement("productInfo");
                xmlWriter.WriteStartElement("product");

                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                xmlWriter.WriteElementString("partner_product_id", _nRow["partner_product_id_t"].ToString());
                // Here the fixed value goes into attribute_title_code and the row's
                // attribute_partner_product_id is added, so the row needs that column;
                // GetSLProdSerchEmptyTable provides it as its last column.
                xmlWriter.WriteElementString("attribute_title_code", "999999999");
                xmlWriter.WriteElementString("attribute_partner_product_id", _nRow["attribute_partner_product_id"].ToString());
                xmlWriter.WriteElementString("product_name", _nRow["product_name"].ToString());
                // Unlike SLProdInsert, no quantity element is written in this request.
                xmlWriter.WriteElementString("sale_status", _nRow["sale_status"].ToString());
                xmlWriter.WriteElementString("tax_yn", _nRow["tax_yn"].ToString());
                xmlWriter.WriteElementString("keyword", _nRow["keyword"].ToString());
                xmlWriter.WriteElementString("brand", _nRow["brand"].ToString());
                xmlWriter.WriteElementString("model", _nRow["model"].ToString());
                xmlWriter.WriteElementString("model_no", _nRow["model_no"].ToString());
                xmlWriter.WriteElementString("auth_no", _nRow["auth_no"].ToString());
                xmlWriter.WriteElementString("expirydate", _nRow["expirydate"].ToString());
                xmlWriter.WriteElementString("maker", _nRow["maker"].ToString());
                xmlWriter.WriteElementString("maker_dt", _nRow["maker_dt"].ToString());
                xmlWriter.WriteElementString("market_price_p", _nRow["market_price_p"].ToString());
                xmlWriter.WriteElementString("sale_price_p", _nRow["sale_price_p"].ToString());
                xmlWriter.WriteElementString("supply_price_p", _nRow["supply_price_p"].ToString());
                xmlWriter.WriteElementString("market_price", _nRow["market_price"].ToString());
                xmlWriter.WriteElementString("sale_price", _nRow["sale_price"].ToString());
                xmlWriter.WriteElementString("supply_price", _nRow["supply_price"].ToString());

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return false;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 15);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return false;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }

                            ResultFlag = false;
                        }
                        else
                        {
                            // As in SLProdInsert, only the first product_id in the reply is
                            // returned through _sSLCode, and a success reply without one ends as
                            // false through the catch.
                            _sSLCode = xmlDoc.GetElementsByTagName("product_id")[0].InnerText.ToString();

                            ResultFlag = true;
                        }
                    }
                    else
                    {
                        ResultFlag = false;
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultFlag;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 샵링커 상품 (연동상품 변경)

        /// <summary>
        /// 샵링커 상품 (연동상품 변경)
        /// </summary>
        /// <param name="_nRow">상품정보</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        public static bool SLProdUpdate(DataRow _nRow, bool _bMsgYn, out string _sSLCode)
        {
            // Same contract as the insert methods: false on any failure, true only for a
            // ResultMessage reply whose first result is not "false", with the remote product id in
            // _sSLCode on success.
            bool ResultFlag = false;
            _sSLCode = "";

            try
            {
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return false;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // The "_ProdUpdate.xml" suffix separates update requests from insert requests
                // started in the same second.
                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ProdUpdate.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("shoplinker");
                // This request has only two levels, shoplinker/product, without the productInfo
                // wrapper used by the insert calls, so only two WriteEndElement calls follow.
                xmlWriter.WriteStartElement("product");

                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                // mall_update_yn is always sent as "N"; no parameter controls it.
                xmlWriter.WriteElementString("mall_update_yn", "N");
                xmlWriter.WriteElementString("product_name", _nRow["product_name"].ToString());
                // The remote product is identified by partner_product_id, taken from the row's
                // partner_product_id_t column, the same column the insert calls send.
                xmlWriter.WriteElementString("partner_product_id", _nRow["partner_product_id_t"].ToString());
                xmlWriter.WriteElementString("quantity", _nRow["quantity"].ToString());
                xmlWriter.WriteElementString("sale_status", _nRow["sale_status"].ToString());
                xmlWriter.WriteElementString("market_price", _nRow["market_price"].ToString());
                xmlWriter.WriteElementString("sale_price", _nRow["sale_price"].ToString());
                xmlWriter.WriteElementString("supply_price", _nRow["supply_price"].ToString());
                xmlWriter.WriteElementString("market_price_p", _nRow["market_price_p"].ToString());
                xmlWriter.WriteElementString("sale_price_p", _nRow["sale_price_p"].ToString());
                xmlWriter.WriteElementString("supply_price_p", _nRow["supply_price_p"].ToString());
                xmlWriter.WriteElementString("tax_yn", _nRow["tax_yn"].ToString());
                xmlWriter.WriteElementString("keyword", _nRow["keyword"].ToString());
                xmlWriter.WriteElementString("brand", _nRow["brand"].ToString());
                xmlWriter.WriteElementString("model", _nRow["model"].ToString());
                xmlWriter.WriteElementString("model_no", _nRow["model_no"].ToString());
                xmlWriter.WriteElementString("auth_no", _nRow["auth_no"].ToString());
                xmlWriter.WriteElementString("expirydate", _nRow["expirydate"].ToString());
                // origin, the description fields, salearea, sex and desc_type_tag are sent only by
                // this update, so the row needs those columns too; GetSLProdSerchEmptyTable has
                // all of them.
                xmlWriter.WriteElementString("origin", _nRow["origin"].ToString());
                xmlWriter.WriteElementString("maker", _nRow["maker"].ToString());
                xmlWriter.WriteElementString("maker_dt", _nRow["maker_dt"].ToString());
                xmlWriter.WriteElementString("detail_desc", _nRow["detail_desc"].ToString());
                xmlWriter.WriteElementString("new_desc_top", _nRow["new_desc_top"].ToString());
                xmlWriter.WriteElementString("new_desc_center", _nRow["new_desc_center"].ToString());
                xmlWriter.WriteElementString("new_desc_bottom", _nRow["new_desc_bottom"].ToString());
                xmlWriter.WriteElementString("salearea", _nRow["salearea"].ToString());
                // The row's partner_id column is sent under the element name partner_id_tmp.
                xmlWriter.WriteElementString("partner_id_tmp", _nRow["partner_id"].ToString());
                xmlWriter.WriteElementString("sex", _nRow["sex"].ToString());
                xmlWriter.WriteElementString("desc_type_tag", _nRow["desc_type_tag"].ToString());

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return false;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 3);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return false;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }

                            ResultFlag = false;
                        }
                        else
                        {
                            // On success the first product_id in the reply is passed back; a
                            // success reply without one throws inside the try and ends as false.
                            _sSLCode = xmlDoc.GetElementsByTagName("product_id")[0].InnerText.ToString();

                            ResultFlag = true;
                        }
                    }
                    else
                    {
                        ResultFlag = false;
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultFlag;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 샵링커 기본정보 (기본코드조회)

        /// <summary>
        /// 샵링커 기본정보 (기본코드조회)
        /// </summary>
        /// <param name="_sType">타입(공통코드에서 참고)</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        /// <returns></returns>
        public static DataTable SLBasicCode(string _sType, bool _bMsgYn = false)
        {
            // Returns null when not verified, when upload or request fails, or on any exception,
            // but returns a table, possibly empty, whenever a reply file was received and parsed,
            // including a reply whose result is "false".
            try
            {
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return null;
                }

                // The table is built before the round trip, so a parsed reply with no Info
                // elements still yields an empty table instead of null. SyncDelivery checks the
                // row count as well as null before replacing stored codes.
                DataTable ResultTable = new DataTable();
                ResultTable.Columns.Add(new DataColumn("code", typeof(string)));
                ResultTable.Columns.Add(new DataColumn("name", typeof(string)));

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ApiBasic.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("Shoplinker");
                xmlWriter.WriteStartElement("BasicInfo");
                xmlWriter.WriteStartElement("Info");

                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                // _sType is sent unchanged as the code category; SyncDelivery passes "003".
                xmlWriter.WriteElementString("type", _sType);

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return null;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 4);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return null;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            // The remote error text is shown regardless of _bMsgYn, and the method
                            // still returns the empty table built above.
                            MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                        }
                        else if (xmlDoc.GetElementsByTagName("Info").Count > 0)
                        {
                            // One row per Info element found anywhere in the reply, with code and
                            // name copied when present and left DBNull otherwise.
                            foreach (XmlElement element in xmlDoc.GetElementsByTagName("Info"))
                            {
                                DataRow ResultRow = ResultTable.NewRow();

                                if (element["code"] != null)
                                {
                                    ResultRow["code"] = element["code"].InnerText.ToString();
                                }

                                if (element["name"] != null)
                                {
                                    ResultRow["name"] = element["name"].InnerText.ToString();
                                }

                                ResultTable.Rows.Add(ResultRow);
                            }
                        }
                    }
                    else if (xmlDoc.GetElementsByTagName("Info").Count > 0)
                    {
                        // Reached when the reply has no ResultMessage wrapper; Info elements are
                        // read with the same rules as in the branch above.
                        foreach (XmlElement element in xmlDoc.GetElementsByTagName("Info"))
                        {
                            DataRow ResultRow = ResultTable.NewRow();

                            if (element["code"] != null)
                            {
                                ResultRow["code"] = element["code"].InnerText.ToString();
                            }

                            if (element["name"] != null)
                            {
                                ResultRow["name"] = element["name"].InnerText.ToString();
                            }

                            ResultTable.Rows.Add(ResultRow);
                        }
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                // The returned table is the one created above, so its two columns are always code
                // and name, both strings.
                return ResultTable;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region 샵링커 그룹 (제휴받은 연동그룹조회)

        /// <summary>
        /// 샵링커 그룹 (제휴받은 연동그룹조회)
        /// </summary>
        /// <param name="_sMall_Id">쇼핑몰ID</param>
        /// <param name="_sUser_Id">쇼핑몰계정</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        /// <returns></returns>
        public static DataTable SLGroupList(string _sMall_Id, string _sUser_Id, bool _bMsgYn = false)
        {
            // Same contract as SLBasicCode: null on any failure before a reply is parsed,
            // otherwise a table of group rows that may be empty, including after a "false" result
            // whose message is always shown.
            try
            {
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return null;
                }

                // Six string columns mirror the child elements read from each Group element; a
                // field absent from a Group leaves that cell DBNull.
                DataTable ResultTable = new DataTable();
                ResultTable.Columns.Add(new DataColumn("group_name", typeof(string)));
                ResultTable.Columns.Add(new DataColumn("group_id", typeof(string)));
                ResultTable.Columns.Add(new DataColumn("user_id", typeof(string)));
                ResultTable.Columns.Add(new DataColumn("cateinfo", typeof(string)));
                ResultTable.Columns.Add(new DataColumn("useYn", typeof(string)));
                ResultTable.Columns.Add(new DataColumn("version", typeof(string)));

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_GroupList.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                // Request shape is Shoplinker/GroupInfo/user_info, three levels closed by the
                // WriteEndElement calls below.
                xmlWriter.WriteStartElement("Shoplinker");
                xmlWriter.WriteStartElement("GroupInfo");
                xmlWriter.WriteStartElement("user_info");
                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                // The mall account and mall id are sent as given; only useYn is fixed to "001" on
                // every call.
                xmlWriter.WriteElementString("user_id", _sUser_Id);
                xmlWriter.WriteElementString("mall_id", _sMall_Id);
                xmlWriter.WriteElementString("useYn", "001");

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return null;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 5);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return null;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            // As in SLBasicCode, the remote message is shown even with _bMsgYn
                            // false, and an empty table is returned afterwards.
                            MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                        }
                        else if (xmlDoc.GetElementsByTagName("Group").Count > 0)
                        {
                            // Group elements are found anywhere in the document, and the tag must
                            // be exactly "Group" in case.
                            foreach (XmlElement element in xmlDoc.GetElementsByTagName("Group"))
                            {
                                DataRow ResultRow = ResultTable.NewRow();

                                if (element["group_name"] != null)
                                {
                                    ResultRow["group_name"] = element["group_name"].InnerText.ToString();
                                }

                                if (element["group_id"] != null)
                                {
                                    ResultRow["group_id"] = element["group_id"].InnerText.ToString();
                                }

                                if (element["user_id"] != null)
                                {
                                    ResultRow["user_id"] = element["user_id"].InnerText.ToString();
                                }

                                if (element["cateinfo"] != null)
                                {
                                    ResultRow["cateinfo"] = element["cateinfo"].InnerText.ToString();
                                }

                                if (element["useYn"] != null)
                                {
                                    ResultRow["useYn"] = element["useYn"].InnerText.ToString();
                                }

                                if (element["version"] != null)
                                {
                                    ResultRow["version"] = element["version"].InnerText.ToString();
                                }

                                ResultTable.Rows.Add(ResultRow);
                            }
                        }
                    }
                    else if (xmlDoc.GetElementsByTagName("Group").Count > 0)
                    {
                        // Fallback for a reply without ResultMessage; the row mapping is identical
                        // to the branch above.
                        foreach (XmlElement element in xmlDoc.GetElementsByTagName("Group"))
                        {
                            DataRow ResultRow = ResultTable.NewRow();

                            if (element["group_name"] != null)
                            {
                                ResultRow["group_name"] = element["group_name"].InnerText.ToString();
                            }

                            if (element["group_id"] != null)
                            {
                                ResultRow["group_id"] = element["group_id"].InnerText.ToString();
                            }

                            if (element["user_id"] != null)
                            {
                                ResultRow["user_id"] = element["user_id"].InnerText.ToString();
                            }

                            if (element["cateinfo"] != null)
                            {
                                ResultRow["cateinfo"] = element["cateinfo"].InnerText.ToString();
                            }

                            if (element["useYn"] != null)
                            {
                                ResultRow["useYn"] = element["useYn"].InnerText.ToString();
                            }

                            if (element["version"] != null)
                            {
                                ResultRow["version"] = element["version"].InnerText.ToString();
                            }

                            ResultTable.Rows.Add(ResultRow);
                        }
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultTable;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region 샵링커 그룹상품 (연동그룹상품 신규 등록)

        /// <summary>
        /// 샵링커 그룹상품 (연동그룹상품 신규 등록)
        /// </summary>
        /// <param name="_sGroupID">연동그룹ID</param>
        /// <param name="_sMall_ID">쇼핑몰ID</param>
        /// <param name="_sUser_ID">쇼핑몰계정</param>
        /// <param name="_nRow">상품정보</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        /// <returns></returns>
        public static bool SLProdRegInsert(string _sGroupID, string _sMall_ID, string _sUser_ID, DataRow _nRow, bool _bMsgYn = false)
        {
            // Returns true only when the reply carries ResultMessage with a first result other
            // than "false"; any exception, including a row without one of the columns read below,
            // yields false.
            try
            {
                bool ResultFlag = false;

                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return false;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // The "_ProdRegInsert.xml" suffix keeps mall registration requests apart from
                // other operations in the same second.
                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ProdRegInsert.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("Shoplinker");
                xmlWriter.WriteStartElement("ProductMallReg");
                xmlWriter.WriteStartElement("Productinfo");

                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                // The row must supply product_id, the remote id returned by SLProdInsert or read
                // by SLProdSearch, plus the price, model, brand and name columns; rows shaped like
                // GetSLProdSerchEmptyTable carry all of them.
                xmlWriter.WriteElementString("product_id", _nRow["product_id"].ToString());
                xmlWriter.WriteElementString("group_id", _sGroupID);
                xmlWriter.WriteElementString("mall_id", _sMall_ID);
                xmlWriter.WriteElementString("user_id", _sUser_ID);
                // category_gubun is fixed at "001"; group, mall and account come from the
                // parameters.
                xmlWriter.WriteElementString("category_gubun", "001");
                // The row's current prices, model, brand and name are sent under currently_*
                // names, so the registered values are whatever the row holds at call time.
                xmlWriter.WriteElementString("currently_sale_price", _nRow["sale_price"].ToString());
                xmlWriter.WriteElementString("currently_supply_price", _nRow["supply_price"].ToString());
                xmlWriter.WriteElementString("currently_market_price", _nRow["market_price"].ToString());
                xmlWriter.WriteElementString("currently_model", _nRow["model"].ToString());
                xmlWriter.WriteElementString("currently_brand", _nRow["brand"].ToString());
                xmlWriter.WriteElementString("currently_product_name", _nRow["product_name"].ToString());

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return false;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 6);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return false;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }

                            ResultFlag = false;
                        }
                        else
                        {
                            // Success carries no data back; callers that need the resulting mall
                            // product id have to query it, for example through SLMallProdList.
                            ResultFlag = true;
                        }
                    }
                    else
                    {
                        ResultFlag = false;
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultFlag;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 샵링커 그룹상품 (연동그룹상품 일괄 수정)

        /// <summary>
        /// 샵링커 그룹상품 (연동그룹상품 일괄 수정)
        /// </summary>
        /// <param name="_sMall_Prod_ID">쇼핑몰상품코드</param>
        /// <param name="_sPartner_Prod_ID">제휴상품코드</param>
        /// <param name="_sUpdateType">수정타입</param>
        /// <param name="_nRow">상품정보</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        /// <returns></returns>
        public static bool SLProdRegUpdate(string _sMall_Prod_ID, string _sPartner_Prod_ID, string _sUpdateType, DataRow _nRow, bool _bMsgYn = false)
        {
            // Returns true only for a ResultMessage reply whose first result is not "false"; every
            // other outcome, including an exception from a missing row column, gives false.
            try
            {
                bool ResultFlag = false;
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return false;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ProdRegUpdate.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                // The root is lowercase "openmarket" with "ProductInfo" and "Product" wrappers.
                // XML names are case-sensitive, so this differs from the
                // "shoplinker"/"productInfo"/"product" shape of the insert calls.
                xmlWriter.WriteStartElement("openmarket");
                xmlWriter.WriteStartElement("ProductInfo");
                xmlWriter.WriteStartElement("Product");

                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                // The remote record is addressed by the two id parameters, not by columns of the
                // row.
                xmlWriter.WriteElementString("mall_product_id", _sMall_Prod_ID);
                xmlWriter.WriteElementString("partner_product_id", _sPartner_Prod_ID);
                xmlWriter.WriteElementString("sale_status", _nRow["sale_status"].ToString());
                xmlWriter.WriteElementString("market_price", _nRow["market_price"].ToString());
                xmlWriter.WriteElementString("sale_price", _nRow["sale_price"].ToString());
                xmlWriter.WriteElementString("supply_price", _nRow["supply_price"].ToString());
                xmlWriter.WriteElementString("market_price_p", _nRow["market_price_p"].ToString());
                xmlWriter.WriteElementString("sale_price_p", _nRow["sale_price_p"].ToString());
                xmlWriter.WriteElementString("supply_price_p", _nRow["supply_price_p"].ToString());
                xmlWriter.WriteElementString("quantity", _nRow["quantity"].ToString());
                // opt_info, brand_nm, model_nm, model_mo, product_description and weight are not
                // among the columns of GetSLProdSerchEmptyTable, so the caller's row needs its own
                // schema containing them; indexing an absent column throws and the method returns
                // false.
                xmlWriter.WriteElementString("opt_info", _nRow["opt_info"].ToString());
                xmlWriter.WriteElementString("maker", _nRow["maker"].ToString());
                xmlWriter.WriteElementString("brand_nm", _nRow["brand_nm"].ToString());
                xmlWriter.WriteElementString("model_nm", _nRow["model_nm"].ToString());
                xmlWriter.WriteElementString("product_name", _nRow["product_name"].ToString());
                xmlWriter.WriteElementString("keyword", _nRow["keyword"].ToString());
                xmlWriter.WriteElementString("origin", _nRow["origin"].ToString());
                xmlWriter.WriteElementString("auth_no", _nRow["auth_no"].ToString());
                xmlWriter.WriteElementString("detail_desc", _nRow["detail_desc"].ToString());
                xmlWriter.WriteElementString("new_desc_top", _nRow["new_desc_top"].ToString());
                xmlWriter.WriteElementString("new_desc_center", _nRow["new_desc_center"].ToString());
                xmlWriter.WriteElementString("new_desc_bottom", _nRow["new_desc_bottom"].ToString());
                xmlWriter.WriteElementString("desc_type_tag", _nRow["desc_type_tag"].ToString());
                xmlWriter.WriteElementString("model_mo", _nRow["model_mo"].ToString());
                xmlWriter.WriteElementString("product_description", _nRow["product_description"].ToString());
                xmlWriter.WriteElementString("weight", _nRow["weight"].ToString());
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return false;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 7, _sUpdateType);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return false;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }

                            ResultFlag = false;
                        }
                        else
                        {
                            ResultFlag = true;
                        }
                    }
                    else
                    {
                        ResultFlag = false;
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultFlag;
            }
            catch
            {
                return false;
            }
        }
        #endregion	

        #region 샵링커 그룹상품 (연동상품 조회(유저))

        /// <summary>
        /// 샵링커 그룹상품 (연동상품 조회(유저))
        /// </summary>
        /// <param name="_sDate">시작일</param>
        /// <param name="_eDate">종료일</param>
        /// <param name="_sPcode">상품코드</param>
        /// <param name="_sMall_ID">쇼핑몰ID</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        /// <returns></returns>
        public static DataTable SLMallProdList(string _sDate, string _eDate, string _sPcode, string _sMall_ID, bool _bMsgYn, out string _sMsg)
        {
            // Besides the table, _sMsg reports the verification failure and the remote error text.
            // It stays empty for upload and HTTP failures, where XmlUpload or GetShopLinkXml show
            // their own message boxes instead.
            DataTable ResultTable = null;
            _sMsg = "";

            try
            {
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }
                    // The same text goes into _sMsg whether or not the box was shown, so callers
                    // running silently can still report why nothing came back.
                    _sMsg = "샵링커 인증이 되어 있지 않습니다.";
                    return null;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // The "_ShopMallProdList.xml" suffix separates this listing request from other
                // operations started in the same second.
                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ShopMallProdList.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("Shoplinker");
                xmlWriter.WriteStartElement("productInfo");
                xmlWriter.WriteStartElement("Product");
                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                xmlWriter.WriteElementString("st_date", _sDate);
                xmlWriter.WriteElementString("ed_date", _eDate);
                // Product and mall filters are written only when non-empty; the two dates are
                // always written, even when empty.
                if (_sPcode != "")
                {
                    xmlWriter.WriteElementString("partner_product_id", _sPcode);
                }
                if (_sMall_ID != "")
                {
                    xmlWriter.WriteElementString("mall_id", _sMall_ID);
                }

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return ResultTable;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 8);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return ResultTable;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }
                            // The remote error text is copied to _sMsg whether or not it was
                            // shown, so callers with _bMsgYn false can still report it.
                            _sMsg = xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString();

                            ResultTable = null;
                        }
                    }
                    else if (xmlDoc.GetElementsByTagName("Product").Count > 0)
                    {
                        // This schema adds four *_nm columns that the loop fills from raw fields.
                        // Columns such as detail_desc or desc_type_tag are never filled here and
                        // stay DBNull.
                        ResultTable = GetSLMallProdSerchEmptyTable().Copy();
                        foreach (XmlElement element in xmlDoc.GetElementsByTagName("Product"))
                        {
                            DataRow ResultRow = ResultTable.NewRow();

                            if (element["partner_product_id"] != null)
                            {
                                ResultRow["partner_product_id"] = element["partner_product_id"].InnerText.ToString();
                            }
                            if (element["shoplinker_id"] != null)
                            {
                                ResultRow["shoplinker_id"] = element["shoplinker_id"].InnerText.ToString();
                            }
                            if (element["product_id"] != null)
                            {
                                ResultRow["product_id"] = element["product_id"].InnerText.ToString();
                            }

                            if (element["mall_name"] != null)
                            {
                                ResultRow["mall_name"] = element["mall_name"].InnerText.ToString();
                            }
                            if (element["mall_id"] != null)
                            {
                                ResultRow["mall_id"] = element["mall_id"].InnerText.ToString();
                            }
                            if (element["mall_user_id"] != null)
                            {
                                ResultRow["mall_user_id"] = element["mall_user_id"].InnerText.ToString();
                            }
                            if (element["mall_product_id"] != null)
                            {
                                ResultRow["mall_product_id"] = element["mall_product_id"].InnerText.ToString();
                            }
                            if (element["mall_product_name"] != null)
                            {
                                ResultRow["mall_product_name"] = element["mall_product_name"].InnerText.ToString();
                            }
                            if (element["sale_price"] != null)
                            {
                                ResultRow["sale_price"] = GMod.ConvertToDouble(element["sale_price"].InnerText.ToString());
                            }
                            if (element["supply_price"] != null)
                            {
                                ResultRow["supply_price"] = GMod.ConvertToDouble(element["supply_price"].InnerText.ToString());
                            }
                            if (element["sale_status"] != null)
                            {
                                ResultRow["sale_status"] = element["sale_status"].InnerText.ToString();
                                // sale_status is stored raw and its label is derived beside it;
                                // for example "003" gives the third sale-status label from
                                // GetCodeNm_SaleStatus, and an unknown code gives an empty label.
                                ResultRow["sale_status_nm"] = GetCodeNmMain(0, element["sale_status"].InnerText.ToString());
                            }
                            if (element["update_status"] != null)
                            {
                                ResultRow["update_status"] = element["update_status"].InnerText.ToString();
                            }
                            if (element["err_msg"] != null)
                            {
                                ResultRow["err_msg"] = element["err_msg"].InnerText.ToString();
                            }
                            if (element["end_date"] != null)
                            {
                                ResultRow["end_date"] = element["end_date"].InnerText.ToString();
                                // GetDateFormat expects at least 14 characters in yyyyMMddHHmmss
                                // order and inserts separators. An empty or shorter end_date
                                // throws ArgumentOutOfRangeException, which the catch turns into a
                                // null result for the whole call, discarding rows already built.
                                ResultRow["end_date_nm"] = GetDateFormat(element["end_date"].InnerText.ToString());
                            }
                            if (element["register_date"] != null)
                            {
                                ResultRow["register_date"] = element["register_date"].InnerText.ToString();
                                // register_date follows the same rule: raw text in one column,
                                // "yyyy-MM-dd HH:mm:ss" text in register_date_nm, and a short
                                // value aborts the whole listing.
                                ResultRow["register_date_nm"] = GetDateFormat(element["register_date"].InnerText.ToString());
                            }
                            if (element["master_id"] != null)
                            {
                                ResultRow["master_id"] = element["master_id"].InnerText.ToString();
                            }
                            if (element["mall_group_name"] != null)
                            {
                                ResultRow["mall_group_name"] = element["mall_group_name"].InnerText.ToString();
                            }
                            if (element["mall_product_url"] != null)
                            {
                                ResultRow["mall_product_url"] = element["mall_product_url"].InnerText.ToString();
                            }
                            if (element["maker"] != null)
                            {
                                ResultRow["maker"] = element["maker"].InnerText.ToString();
                            }
                            if (element["origin"] != null)
                            {
                                ResultRow["origin"] = element["origin"].InnerText.ToString();
                            }
                            if (element["market_price_p"] != null)
                            {
                                ResultRow["market_price_p"] = GMod.ConvertToDouble(element["market_price_p"].InnerText.ToString());
                            }
                            if (element["sale_price_p"] != null)
                            {
                                ResultRow["sale_price_p"] = GMod.ConvertToDouble(element["sale_price_p"].InnerText.ToString());
                            }
                            if (element["supply_price_p"] != null)
                            {
                                ResultRow["supply_price_p"] = GMod.ConvertToDouble(element["supply_price_p"].InnerText.ToString());
                            }
                            if (element["quantity"] != null)
                            {
                                // quantity is assigned as raw text into a double column, unlike
                                // the price fields, which pass through GMod.ConvertToDouble first.
                                ResultRow["quantity"] = element["quantity"].InnerText.ToString();
                            }
                            if (element["keyword"] != null)
                            {
                                ResultRow["keyword"] = element["keyword"].InnerText.ToString();
                            }
                            if (element["model"] != null)
                            {
                                ResultRow["model"] = element["model"].InnerText.ToString();
                            }
                            if (element["model_no"] != null)
                            {
                                ResultRow["model_no"] = element["model_no"].InnerText.ToString();
                            }
                            if (element["brand"] != null)
                            {
                                ResultRow["brand"] = element["brand"].InnerText.ToString();
                            }
                            if (element["auth_no"] != null)
                            {
                                ResultRow["auth_no"] = element["auth_no"].InnerText.ToString();
                            }
                            if (element["option_info"] != null)
                            {
                                ResultRow["option_info"] = element["option_info"].InnerText.ToString();
                            }
                            if (element["market_price"] != null)
                            {
                                ResultRow["market_price"] = GMod.ConvertToDouble(element["market_price"].InnerText.ToString());
                            }
                            if (element["update_date"] != null)
                            {
                                ResultRow["update_date"] = element["update_date"].InnerText.ToString();
                            }
                            if (element["mall_category"] != null)
                            {
                                ResultRow["mall_category"] = element["mall_category"].InnerText.ToString();
                            }
                            if (element["send_date"] != null)
                            {
                                ResultRow["send_date"] = element["send_date"].InnerText.ToString();
                                // send_date gets the same positional formatting as end_date and
                                // register_date.
                                ResultRow["send_date_nm"] = GetDateFormat(element["send_date"].InnerText.ToString());
                            }
                            if (element["esm_ver"] != null)
                            {
                                ResultRow["esm_ver"] = element["esm_ver"].InnerText.ToString();
                            }

                            ResultTable.Rows.Add(ResultRow);
                        }
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                // ResultTable is returned as built; it is null unless the reply contained at least
                // one Product element outside a ResultMessage wrapper.
                return ResultTable;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region 샵링커 그룹상품 (연동그룹상품 계속판매 처리)

        /// <summary>
        /// 샵링커 그룹상품 (연동그룹상품 계속판매 처리)
        /// </summary>
        /// <param name="_sMall_Id">쇼핑몰ID</param>
        /// <param name="_sPcode">제휴상품코드</param>
        /// <param name="_sMallCode">쇼핑몰상품코드</param>
        /// <param name="_sConti">계속판매 여부</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        /// <returns></returns>
        public static bool SLOpenMarketContinue(string _sMall_Id, string _sPcode = "", string _sMallCode = "", string _sConti = "001", bool _bMsgYn = false)
        {
            try
            {
                // Returns true only for a ResultMessage reply whose first result is not "false";
                // the two identifiers are validated before any file is written.
                bool ResultFlag = false;
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return false;
                }

                // At least one of the two product identifiers is required; both are still written
                // below, so the one left empty goes out as an empty element.
                if (_sPcode == "" && _sMallCode == "")
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("천년상품코드 또는 쇼핑몰상품코드 둘중\n\n하나는 필수값입니다.", Resources.Str01055);
                    }

                    return false;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_OpenMarketContinue.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                // Two-level request: openmarket/productInfo with the fields placed directly inside
                // productInfo, hence only two WriteEndElement calls.
                xmlWriter.WriteStartElement("openmarket");
                xmlWriter.WriteStartElement("productInfo");

                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));

                xmlWriter.WriteElementString("mall_id", _sMall_Id);
                xmlWriter.WriteElementString("partner_product_id", _sPcode);
                xmlWriter.WriteElementString("mall_product_id", _sMallCode);
                // _sConti defaults to "001" and is sent unchanged.
                xmlWriter.WriteElementString("conti_prod", _sConti);

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return false;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 9);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return false;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }

                            ResultFlag = false;
                        }
                        else
                        {
                            ResultFlag = true;
                        }
                    }
                    else
                    {
                        ResultFlag = false;
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultFlag;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 주문검색

        /// <summary>
        /// 주문검색
        /// </summary>
        /// <param name="_sDate">시작일</param>
        /// <param name="_eDate">종료일</param>
        /// <param name="_sShopLinkID"> 샵링커 전용 주문번호</param>
        /// <param name="_sFlag">결제완료따라오는 값 / 000= 주문확인요청, 001=결제완료, 002=배송준비중, 015=송장등록, 003=배송중, 004=주문완료(종료), 011=주문취소요청, 012=주문취소,013=주문취소완료 , 014=교환요청, 005=교환완료,  006=반품요청, 010=반품처리중,  007=반품승인,008=반품완료 </param>
        /// <param name="_sMallCode">쇼핑몰주문번호</param>
        /// <param name="_sMall_user_id">구매자대표아이디</param>
        /// <param name="_sUser_name">주문자명</param>
        /// <param name="_sReceive_name">수령자명</param>
        /// <param name="_sReceive_cel">수령자 핸드폰번호</param>
        /// <param name="_sReceive_tel">수령자 유선전화번호</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        /// <returns></returns>
        public static DataTable SLOrderList(string _sDate, string _eDate, string _sShopLinkID, string _sFlag = "000", string _sMallCode = "",
                                            string _sMall_user_id = "", string _sUser_name = "", string _sReceive_name = "", string _sReceive_cel = "", string _sReceive_tel = "", bool _bMsgYn = false)
        {
            // Returns null on every failure. Unlike the other methods, its catch shows the
            // exception text in a message box even when _bMsgYn is false.
            try
            {
                DataTable ResultTable = null;

                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return null;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_OrderList.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("Shoplinker");
                xmlWriter.WriteStartElement("OrderInfo");
                xmlWriter.WriteStartElement("Order");
                
                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                // shoplinker_id, order_flag and both dates are always written, even when empty;
                // the remaining filters below are added only when non-empty.
                xmlWriter.WriteElementString("shoplinker_id", _sShopLinkID);
                xmlWriter.WriteElementString("order_flag", _sFlag);
                xmlWriter.WriteElementString("st_date", _sDate);
                xmlWriter.WriteElementString("ed_date", _eDate);
                if (_sMallCode != "")
                {
                    xmlWriter.WriteElementString("mall_order_code", _sMallCode);
                }
                if (_sMall_user_id != "")
                {
                    xmlWriter.WriteElementString("mall_user_id", _sMall_user_id);
                }
                if (_sUser_name != "")
                {
                    xmlWriter.WriteElementString("user_nanme", _sUser_name);
                }
                if (_sReceive_name != "")
                {
                    xmlWriter.WriteElementString("receive_name", _sReceive_name);
                }
                if (_sReceive_cel != "")
                {
                    xmlWriter.WriteElementString("receive_cel", _sReceive_cel);
                }
                if (_sReceive_tel != "")
                {
                    xmlWriter.WriteElementString("receive_tel", _sReceive_tel);
                }

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return ResultTable;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 10);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return ResultTable;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }

                            // A "false" result leaves the method returning null; any other
                            // ResultMessage result also returns null, because rows are built only
                            // in the branch below.
                            ResultTable = null;
                        }
                    }
                    else if (xmlDoc.GetElementsByTagName("order").Count > 0)
                    {
                        // Starts from the order schema. Its paging columns (total_count,
                        // total_page and the rest), order_seq and deal_no are not filled by this
                        // loop and stay DBNull.
                        ResultTable = GetSLOrderListEmptyTable().Copy();
                        foreach (XmlElement element in xmlDoc
                            .GetElementsByTagName("order"))
                        {
                            DataRow ResultRow = ResultTable.NewRow();

                            if (element["shoplinker_order_id"] != null)
                            {
                                ResultRow["shoplinker_order_id"] = element["shoplinker_order_id"].InnerText.ToString();
                            }

                            if (element["mall_order_id"] != null)
                            {
                                ResultRow["mall_order_id"] = element["mall_order_id"].InnerText.ToString();
                            }

                            if (element["mall_name"] != null)
                            {
                                ResultRow["mall_name"] = element["mall_name"].InnerText.ToString();
                            }

                            if (element["baesong_status"] != null)
                            {
                                ResultRow["baesong_status"] = element["baesong_status"].InnerText.ToString();
                            }
                            
                            if (element["order_name"] != null)
                            {
                                ResultRow["order_name"] = element["order_name"].InnerText.ToString();
                            }

                            if (element["order_tel"] != null)
                            {
                                ResultRow["order_tel"] = element["order_tel"].InnerText.ToString();
                            }

                            if (element["order_cel"] != null)
                            {
                                ResultRow["order_cel"] = element["order_cel"].InnerText.ToString();
                            }

                            if (element["order_email"] != null)
                            {
                                ResultRow["order_email"] = element["order_email"].InnerText.ToString();
                            }

                            if (element["receive"] != null)
                            {
                                ResultRow["receive"] = element["receive"].InnerText.ToString();
                            }

                            if (element["receive_tel"] != null)
                            {
                                ResultRow["receive_tel"] = element["receive_tel"].InnerText.ToString();
                            }

                            if (element["receive_cel"] != null)
                            {
                                ResultRow["receive_cel"] = element["receive_cel"].InnerText.ToString();
                            }

                            if (element["receive_zipcode"] != null)
                            {
                                ResultRow["receive_zipcode"] = element["receive_zipcode"].InnerText.ToString();
                            }

                            if (element["receive_addr"] != null)
                            {
                                ResultRow["receive_addr"] = element["receive_addr"].InnerText.ToString();
                            }

                            if (element["baesong_type"] != null)
                            {
                                ResultRow["baesong_type"] = element["baesong_type"].InnerText.ToString();
                            }

                            if (element["baesong_bi"] != null)
                            {
                                // Delivery fee, quantity, prices and the four discount fields
                                // become doubles through GMod.ConvertToDouble; every other field
                                // is kept as text.
                                ResultRow["baesong_bi"] = GMod.ConvertToDouble(element["baesong_bi"].InnerText.ToString());
                            }

                            if (element["delivery_msg"] != null)
                            {
                                ResultRow["delivery_msg"] = element["delivery_msg"].InnerText.ToString();
                            }

                            if (element["order_product_id"] != null)
                            {
                                ResultRow["order_product_id"] = element["order_product_id"].InnerText.ToString();
                            }

                            if (element["shoplinker_product_id"] != null)
                            {
                                ResultRow["shoplinker_product_id"] = element["shoplinker_product_id"].InnerText.ToString();
                            }

                            if (element["partner_product_id"] != null)
                            {
                                ResultRow["partner_product_id"] = element["partner_product_id"].InnerText.ToString();
                            }

                            if (element["product_name"] != null)
                            {
                                ResultRow["product_name"] = element["product_name"].InnerText.ToString();
                            }

                            if (element["quantity"] != null)
                            {
                                ResultRow["quantity"] = GMod.ConvertToDouble(element["quantity"].InnerText.ToString());
                            }

                            if (element["order_price"] != null)
                            {
                                ResultRow["order_price"] = GMod.ConvertToDouble(element["order_price"].InnerText.ToString());
                            }

                            if (element["sale_price"] != null)
                            {
                                ResultRow["sale_price"] = GMod.ConvertToDouble(element["sale_price"].InnerText.ToString());
                            }

                            if (element["supply_price"] != null)
                            {
                                ResultRow["supply_price"] = GMod.ConvertToDouble(element["supply_price"].InnerText.ToString());
                            }

                            if (element["sku"] != null)
                            {
                                ResultRow["sku"] = element["sku"].InnerText.ToString();
                            }

                            if (element["orderdate"] != null)
                            {
                                // The 14-character timestamp is split by position: characters 0-3,
                                // 4-5, 6-7, 8-9, 10-11 and 12-13 become "yyyy-MM-dd HH:mm:ss",
                                // which Convert.ToDateTime parses under the current culture. A
                                // shorter value throws, and the catch shows the exception text and
                                // returns null for the whole list.
                                string temp = element["orderdate"].InnerText.ToString();
                                temp = temp.Substring(0, 4) + @"-" + temp.Substring(4, 2) + @"-" + temp.Substring(6, 2) + @" " + temp.Substring(8, 2) + @":" + temp.Substring(10, 2) + @":" + temp.Substring(12, 2);
                                ResultRow["orderdate"] = Convert.ToDateTime(temp);
                            }

                            if (element["order_reg_date"] != null)
                            {
                                string temp = element["order_reg_date"].InnerText.ToString();
                                // Same positional conversion as orderdate, feeding the DateTime
                                // column order_reg_date.
                                temp = temp.Substring(0, 4) + @"-" + temp.Substring(4, 2) + @"-" + temp.Substring(6, 2) + @" " + temp.Substring(8, 2) + @":" + temp.Substring(10, 2) + @":" + temp.Substring(12, 2);
                                ResultRow["order_reg_date"] = Convert.ToDateTime(temp);
                            }

                            if (element["delivery_invoice"] != null)
                            {
                                ResultRow["delivery_invoice"] = element["delivery_invoice"].InnerText.ToString();
                            }

                            if (element["seller_id"] != null)
                            {
                                ResultRow["seller_id"] = element["seller_id"].InnerText.ToString();
                            }

                            if (element["only_sku"] != null)
                            {
                                ResultRow["only_sku"] = element["only_sku"].InnerText.ToString();
                            }

                            if (element["add_sku"] != null)
                            {
                                ResultRow["add_sku"] = element["add_sku"].InnerText.ToString();
                            }

                            if (element["mall_id"] != null)
                            {
                                ResultRow["mall_id"] = element["mall_id"].InnerText.ToString();
                            }

                            if (element["dis_price_mall"] != null)
                            {
                                ResultRow["dis_price_mall"] = GMod.ConvertToDouble(element["dis_price_mall"].InnerText.ToString());
                            }

                            if (element["dis_price_seller"] != null)
                            {
                                ResultRow["dis_price_seller"] = GMod.ConvertToDouble(element["dis_price_seller"].InnerText.ToString());
                            }

                            if (element["dis_price_coupon"] != null)
                            {
                                ResultRow["dis_price_coupon"] = GMod.ConvertToDouble(element["dis_price_coupon"].InnerText.ToString());
                            }

                            if (element["dis_price_point"] != null)
                            {
                                ResultRow["dis_price_point"] = GMod.ConvertToDouble(element["dis_price_point"].InnerText.ToString());
                            }

                            if (element["distribution_delivery"] != null)
                            {
                                ResultRow["distribution_delivery"] = element["distribution_delivery"].InnerText.ToString();
                            }

                            if (element["sku_match_code"] != null)
                            {
                                ResultRow["sku_match_code"] = element["sku_match_code"].InnerText.ToString();
                            }

                            if (element["sku_barcode"] != null)
                            {
                                ResultRow["sku_barcode"] = element["sku_barcode"].InnerText.ToString();
                            }

                            if (element["order_customs_number"] != null)
                            {
                                ResultRow["order_customs_number"] = element["order_customs_number"].InnerText.ToString();
                            }

                            if (element["order_input_type"] != null)
                            {
                                ResultRow["order_input_type"] = element["order_input_type"].InnerText.ToString();
                            }

                            if (element["supply_id"] != null)
                            {
                                ResultRow["supply_id"] = element["supply_id"].InnerText.ToString();
                            }

                            if (element["delivery"] != null)
                            {
                                ResultRow["delivery"] = element["delivery"].InnerText.ToString();
                            }

                            if (element["order_user_id"] != null)
                            {
                                ResultRow["order_user_id"] = element["order_user_id"].InnerText.ToString();
                            }

                            if (element["crspik_use"] != null)
                            {
                                ResultRow["crspik_use"] = element["crspik_use"].InnerText.ToString();
                            }

                            if (element["ship_no"] != null)
                            {
                                ResultRow["ship_no"] = element["ship_no"].InnerText.ToString();
                            }

                            if (element["exchange_order_yn"] != null)
                            {
                                ResultRow["exchange_order_yn"] = element["exchange_order_yn"].InnerText.ToString();
                            }

                            if (element["order_main_key"] != null)
                            {
                                ResultRow["order_main_key"] = element["order_main_key"].InnerText.ToString();
                            }

                            if (element["pan_type"] != null)
                            {
                                ResultRow["pan_type"] = element["pan_type"].InnerText.ToString();
                            }

                            if (element["channel_type"] != null)
                            {
                                ResultRow["channel_type"] = element["channel_type"].InnerText.ToString();
                            }

                            // These local columns are set to empty text or zero on every row so
                            // callers start from defined values instead of DBNull; this method
                            // never sends them or reads them from the reply.
                            ResultRow["sale_midx"] = "";
                            ResultRow["sale_seq"] = "";
                            ResultRow["ord_midx"] = "";
                            ResultRow["ord_seq"] = "";
                            ResultRow["sale_trans"] = "";
                            ResultRow["order_trans"] = "";
                            ResultRow["prodcode"] = "";
                            ResultRow["prodname"] = "";
                            ResultRow["prodnorm"] = "";
                            ResultRow["prodcode2"] = "";
                            ResultRow["loadplace"] = "";
                            ResultRow["saleprice"] = 0;
                            ResultRow["buyprice"] = 0;
                            // set_yn is an int column, so 0 is stored as an integer, while
                            // saleprice and buyprice hold doubles.
                            ResultRow["set_yn"] = 0;

                            ResultTable.Rows.Add(ResultRow);
                        }
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultTable;
            }
            catch (Exception e)
            {
                // This is the only catch in the class that reports the exception text; the box
                // appears even for callers that asked for silent operation.
                MessageBox.Show(e.Message, "확인");
                return null;
            }
        }
        #endregion

        #region 주문상세

        /// <summary>
        /// 주문상세
        /// </summary>
        /// <param name="_sOrderID">주문번호</param>
        /// <param name="_sShopID">샵링커 주문번호</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        /// <returns></returns>
        public static DataTable SLOrderListDet(string _sOrderID, string _sShopID, bool _bMsgYn = false)
        {
            // Returns null on every failure, silently; the rows use the same schema as SLOrderList
            // but fewer columns are filled.
            try
            {
                DataTable ResultTable = null;

                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return null;
                }

                // Either the mall order id or the linker order id is required; both are written
                // below, one of them possibly empty.
                if (_sOrderID == "" && _sShopID == "")
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("쇼핑몰주문번호 또는 샵링커주문번호 둘중\n\n하나는 필수값입니다.", Resources.Str01055);
                    }

                    return null;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_OrderListDet.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("Shoplinker");
                xmlWriter.WriteStartElement("OrderInfo");
                xmlWriter.WriteStartElement("Order");
                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                xmlWriter.WriteElementString("order_id", _sOrderID);
                xmlWriter.WriteElementString("id", _sShopID);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return ResultTable;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 11, "002");
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return ResultTable;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName); 

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }

                            ResultTable = null;
                        }
                    }
                    else if (xmlDoc.GetElementsByTagName("order").Count > 0)
                    {
                        // Same schema and field mapping as SLOrderList, but the loop stops after
                        // order_user_id: crspik_use through channel_type and the local sale_*,
                        // ord_* and prod* columns stay DBNull in detail rows.
                        ResultTable = GetSLOrderListEmptyTable().Copy();

                        foreach (XmlElement element in xmlDoc.GetElementsByTagName("order"))
                        {
                            DataRow ResultRow = ResultTable.NewRow();

                            if (element["shoplinker_order_id"] != null)
                            {
                                ResultRow["shoplinker_order_id"] = element["shoplinker_order_id"].InnerText.ToString();
                            }

                            if (element["mall_order_id"] != null)
                            {
                                ResultRow["mall_order_id"] = element["mall_order_id"].InnerText.ToString();
                            }

                            if (element["mall_name"] != null)
                            {
                                ResultRow["mall_name"] = element["mall_name"].InnerText.ToString();
                            }

                            if (element["baesong_status"] != null)
                            {
                                ResultRow["baesong_status"] = element["baesong_status"].InnerText.ToString();
                            }

                            if (element["order_name"] != null)
                            {
                                ResultRow["order_name"] = element["order_name"].InnerText.ToString();
                            }

                            if (element["order_tel"] != null)
                            {
                                ResultRow["order_tel"] = element["order_tel"].InnerText.ToString();
                            }

                            if (element["order_cel"] != null)
                            {
                                ResultRow["order_cel"] = element["order_cel"].InnerText.ToString();
                            }

                            if (element["order_email"] != null)
                            {
                                ResultRow["order_email"] = element["order_email"].InnerText.ToString();
                            }

                            if (element["receive"] != null)
                            {
                                ResultRow["receive"] = element["receive"].InnerText.ToString();
                            }

                            if (element["receive_tel"] != null)
                            {
                                ResultRow["receive_tel"] = element["receive_tel"].InnerText.ToString();
                            }

                            if (element["receive_cel"] != null)
                            {
                                ResultRow["receive_cel"] = element["receive_cel"].InnerText.ToString();
                            }

                            if (element["receive_zipcode"] != null)
                            {
                                ResultRow["receive_zipcode"] = element["receive_zipcode"].InnerText.ToString();
                            }

                            if (element["receive_addr"] != null)
                            {
                                ResultRow["receive_addr"] = element["receive_addr"].InnerText.ToString();
                            }

                            if (element["baesong_type"] != null)
                            {
                                ResultRow["baesong_type"] = element["baesong_type"].InnerText.ToString();
                            }

                            if (element["baesong_bi"] != null)
                            {
                                ResultRow["baesong_bi"] = GMod.ConvertToDouble(element["baesong_bi"].InnerText.ToString());
                            }

                            if (element["delivery_msg"] != null)
                            {
                                ResultRow["delivery_msg"] = element["delivery_msg"].InnerText.ToString();
                            }

                            if (element["order_product_id"] != null)
                            {
                                ResultRow["order_product_id"] = element["order_product_id"].InnerText.ToString();
                            }

                            if (element["shoplinker_product_id"] != null)
                            {
                                ResultRow["shoplinker_product_id"] = element["shoplinker_product_id"].InnerText.ToString();
                            }

                            if (element["partner_product_id"] != null)
                            {
                                ResultRow["partner_product_id"] = element["partner_product_id"].InnerText.ToString();
                            }

                            if (element["product_name"] != null)
                            {
                                ResultRow["product_name"] = element["product_name"].InnerText.ToString();
                            }

                            if (element["quantity"] != null)
                            {
                                ResultRow["quantity"] = GMod.ConvertToDouble(element["quantity"].InnerText.ToString());
                            }

                            if (element["order_price"] != null)
                            {
                                ResultRow["order_price"] = GMod.ConvertToDouble(element["order_price"].InnerText.ToString());
                            }

                            if (element["sale_price"] != null)
                            {
                                ResultRow["sale_price"] = GMod.ConvertToDouble(element["sale_price"].InnerText.ToString());
                            }

                            if (element["supply_price"] != null)
                            {
                                ResultRow["supply_price"] = GMod.ConvertToDouble(element["supply_price"].InnerText.ToString());
                            }

                            if (element["sku"] != null)
                            {
                                ResultRow["sku"] = element["sku"].InnerText.ToString();
                            }

                            if (element["orderdate"] != null)
                            {
                                string temp = element["orderdate"].InnerText.ToString();
                                temp = temp.Substring(0, 4) + @"-" + temp.Substring(4, 2) + @"-" + temp.Substring(6, 2) + @" " + temp.Substring(8, 2) + @":" + temp.Substring(10, 2) + @":" + temp.Substring(12, 2);
                                // Same positional timestamp conversion as in SLOrderList; here a
                                // value under 14 characters throws and the silent catch returns
                                // null.
                                ResultRow["orderdate"] = Convert.ToDateTime(temp);
                            }

                            if (element["order_reg_date"] != null)
                            {
                                string temp = element["order_reg_date"].InnerText.ToString();
                                temp = temp.Substring(0, 4) + @"-" + temp.Substring(4, 2) + @"-" + temp.Substring(6, 2) + @" " + temp.Substring(8, 2) + @":" + temp.Substring(10, 2) + @":" + temp.Substring(12, 2);
                                ResultRow["order_reg_date"] = Convert.ToDateTime(temp);
                            }

                            if (element["delivery_invoice"] != null)
                            {
                                ResultRow["delivery_invoice"] = element["delivery_invoice"].InnerText.ToString();
                            }

                            if (element["seller_id"] != null)
                            {
                                ResultRow["seller_id"] = element["seller_id"].InnerText.ToString();
                            }

                            if (element["only_sku"] != null)
                            {
                                ResultRow["only_sku"] = element["only_sku"].InnerText.ToString();
                            }

                            if (element["add_sku"] != null)
                            {
                                ResultRow["add_sku"] = element["add_sku"].InnerText.ToString();
                            }

                            if (element["mall_id"] != null)
                            {
                                ResultRow["mall_id"] = element["mall_id"].InnerText.ToString();
                            }

                            if (element["dis_price_mall"] != null)
                            {
                                ResultRow["dis_price_mall"] = GMod.ConvertToDouble(element["dis_price_mall"].InnerText.ToString());
                            }

                            if (element["dis_price_seller"] != null)
                            {
                                ResultRow["dis_price_seller"] = GMod.ConvertToDouble(element["dis_price_seller"].InnerText.ToString());
                            }

                            if (element["dis_price_coupon"] != null)
                            {
                                ResultRow["dis_price_coupon"] = GMod.ConvertToDouble(element["dis_price_coupon"].InnerText.ToString());
                            }

                            if (element["dis_price_point"] != null)
                            {
                                ResultRow["dis_price_point"] = GMod.ConvertToDouble(element["dis_price_point"].InnerText.ToString());
                            }

                            if (element["distribution_delivery"] != null)
                            {
                                ResultRow["distribution_delivery"] = element["distribution_delivery"].InnerText.ToString();
                            }

                            if (element["sku_match_code"] != null)
                            {
                                ResultRow["sku_match_code"] = element["sku_match_code"].InnerText.ToString();
                            }

                            if (element["sku_barcode"] != null)
                            {
                                ResultRow["sku_barcode"] = element["sku_barcode"].InnerText.ToString();
                            }

                            if (element["order_customs_number"] != null)
                            {
                                ResultRow["order_customs_number"] = element["order_customs_number"].InnerText.ToString();
                            }

                            if (element["order_input_type"] != null)
                            {
                                ResultRow["order_input_type"] = element["order_input_type"].InnerText.ToString();
                            }

                            if (element["supply_id"] != null)
                            {
                                ResultRow["supply_id"] = element["supply_id"].InnerText.ToString();
                            }

                            if (element["delivery"] != null)
                            {
                                ResultRow["delivery"] = element["delivery"].InnerText.ToString();
                            }

                            if (element["order_user_id"] != null)
                            {
                                ResultRow["order_user_id"] = element["order_user_id"].InnerText.ToString();
                            }

                            ResultTable.Rows.Add(ResultRow);
                        }
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultTable;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region 샵링커 주문 배송업데이트

        /// <summary>
        /// 샵링커 주문 배송업데이트
        /// </summary>
        /// <param name="_sOrder_ID">주문번호내역</param>
        /// <param name="_sDelivery_Code">택배사코드(샵링커에서 제공하는 택배사 코드)</param>
        /// <param name="_sDelivery_Invoice">송장번호</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        public static bool SLLinkDelivery(string _sOrder_ID, string _sDelivery_Name, string _sDelivery_Code, string _sDelivery_Invoice, bool _bMsgYn, out string _sMsg)
        {
            // _sMsg carries the verification failure or the remote error text; it is empty on
            // success and on upload or HTTP failure.
            bool ResultFlag = false;
            _sMsg = "";

            try
            {
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }
                    _sMsg = "샵링커 인증이 되어 있지 않습니다.";
                    return false;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // This suffix is also used by SLDeliveryLinkage, so requests of the two methods
                // started in the same second share a file name.
                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ShopLinkDelivery.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("Shoplinker");
                // Delivery sits directly under the root with no third level, so only two
                // WriteEndElement calls close the document.
                xmlWriter.WriteStartElement("Delivery");
                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                xmlWriter.WriteElementString("order_id", _sOrder_ID);
                // Carrier name and code are optional and omitted when empty; order id and invoice
                // number are always written, even if empty.
                if (_sDelivery_Name != "")
                {
                    xmlWriter.WriteElementString("delivery_name", _sDelivery_Name);
                }
                if (_sDelivery_Code != "")
                {
                    xmlWriter.WriteElementString("delivery_code", _sDelivery_Code);
                }
                xmlWriter.WriteElementString("delivery_invoice", _sDelivery_Invoice);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return false;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 12);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return false;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }
                            // The remote message is copied into _sMsg for callers that suppress
                            // the box.
                            _sMsg = xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString();

                            ResultFlag = false;
                        }
                        else
                        {
                            ResultFlag = true;
                        }
                    }
                    else
                    {
                        ResultFlag = false;
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultFlag;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 주문배송업데이트 (쇼핑몰) 로직실행

        /// <summary>
        /// 주문배송업데이트 (쇼핑몰) 로직실행
        /// </summary>
        /// <param name="_sMall_ID">쇼핑몰ID</param>
        /// <param name="_sMaster_ID">마스터ID</param>
        /// <param name="_sUser_ID">쇼핑몰계정</param>
        /// <param name="_sOrder_ID">주문번호내역</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        public static bool SLDeliveryLinkage(string _sMall_ID, string _sMaster_ID, string _sUser_ID, string _sOrder_ID, bool _bMsgYn = false)
        {
            try
            {
                // Returns true only for a ResultMessage reply whose first result is not "false";
                // no message text is passed back, unlike SLLinkDelivery.
                bool ResultFlag = false;
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return false;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // The request name suffix is the same one SLLinkDelivery uses, so calls to both
                // methods within the same second write and upload the same file name.
                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ShopLinkDelivery.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("Shoplinker");
                xmlWriter.WriteStartElement("OrderInfo");
                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                xmlWriter.WriteElementString("mall_id", _sMall_ID);
                // master_id is written only when non-empty; mall_id is always present.
                if (_sMaster_ID != "")
                {
                    xmlWriter.WriteElementString("master_id", _sMaster_ID);
                }

                // The Delivery element nests inside OrderInfo here, so three WriteEndElement calls
                // close Delivery, OrderInfo and the root.
                xmlWriter.WriteStartElement("Delivery");
                xmlWriter.WriteElementString("user_id", _sUser_ID);
                xmlWriter.WriteElementString("order_id", _sOrder_ID);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return false;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 13);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return false;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }

                            ResultFlag = false;
                        }
                        else
                        {
                            ResultFlag = true;
                        }
                    }
                    else
                    {
                        ResultFlag = false;
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultFlag;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 주문수정

        /// <summary>
        /// 주문수정
        /// </summary>
        /// <param name="_sShopLinkID">샵링커 주문번호</param>
        /// <param name="_nRow">수정할 내역</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        /// <returns></returns>
        public static bool SLOrderModify(string _sShopLinkID, DataRow _nRow, bool _bMsgYn, out string _sMsg)
        {
            // _sMsg starts empty and receives the verification failure, the null-row message, or
            // the remote error text.
            bool ResultFlag = false;
            _sMsg = string.Empty;

            try
            {
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }
                    _sMsg = "샵링커 인증이 되어 있지 않습니다.";
                    return false;
                }

                // A null row is rejected before any file is written; the message is stored in
                // _sMsg as well as optionally shown.
                if (_nRow == null)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("수정할 주문내역이 없습니다.", Resources.Str01055);
                    }
                    _sMsg = "수정할 주문내역이 없습니다.";
                    return false;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ShopOrderModify.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                // customer_id and shoplinker_id sit directly under the root, and the changed
                // fields go inside a single order_list element; two WriteEndElement calls close
                // order_list and the root.
                xmlWriter.WriteStartElement("Shoplinker");
                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                xmlWriter.WriteElementString("shoplinker_id", _sShopLinkID);
                xmlWriter.WriteStartElement("order_list");

                // Each field is sent only when its text is non-empty. DBNull.ToString() is empty,
                // so columns left DBNull, for example in SLOrderListDet rows, are omitted rather
                // than cleared remotely. The row must still contain every column named here or
                // indexing throws.
                if (_nRow["shoplinker_order_id"].ToString() != "")
                {
                    xmlWriter.WriteElementString("shoplinker_order_id", _nRow["shoplinker_order_id"].ToString());
                }
                if (_nRow["mall_order_id"].ToString() != "")
                {
                    xmlWriter.WriteElementString("mall_order_id", _nRow["mall_order_id"].ToString());
                }
                if (_nRow["order_name"].ToString() != "")
                {
                    xmlWriter.WriteElementString("order_name", _nRow["order_name"].ToString());
                }
                if (_nRow["order_tel"].ToString() != "")
                {
                    xmlWriter.WriteElementString("order_tel", _nRow["order_tel"].ToString());
                }
                if (_nRow["order_cel"].ToString() != "")
                {
                    xmlWriter.WriteElementString("order_cel", _nRow["order_cel"].ToString());
                }
                if (_nRow["order_email"].ToString() != "")
                {
                    xmlWriter.WriteElementString("order_email", _nRow["order_email"].ToString());
                }
                if (_nRow["receive"].ToString() != "")
                {
                    xmlWriter.WriteElementString("receive", _nRow["receive"].ToString());
                }
                if (_nRow["receive_tel"].ToString() != "")
                {
                    xmlWriter.WriteElementString("receive_tel", _nRow["receive_tel"].ToString());
                }
                if (_nRow["receive_cel"].ToString() != "")
                {
                    xmlWriter.WriteElementString("receive_cel", _nRow["receive_cel"].ToString());
                }
                if (_nRow["receive_zipcode"].ToString() != "")
                {
                    xmlWriter.WriteElementString("receive_zipcode", _nRow["receive_zipcode"].ToString());
                }
                if (_nRow["receive_addr"].ToString() != "")
                {
                    xmlWriter.WriteElementString("receive_addr", _nRow["receive_addr"].ToString());
                }
                if (_nRow["baesong_type"].ToString() != "")
                {
                    string sbaesong_type = string.Empty;

                    // Display labels are turned back into codes: "무료" becomes "001", "착불" "002"
                    // and "착불 선결제" "003". Any other value, including one already in code form such
                    // as "004", is sent unchanged by the fallback below.
                    switch (_nRow["baesong_type"].ToString())
                    {
                        case "무료":
                            {
                                sbaesong_type = "001";
                            }
                            break;
                        case "착불":
                            {
                                sbaesong_type = "002";
                            }
                            break;
                        case "착불 선결제":
                            {
                                sbaesong_type = "003";
                            }
                            break;
                    }

                    if (sbaesong_type == "")
                    {
                        sbaesong_type = _nRow["baesong_type"].ToString();
                    }

                    xmlWriter.WriteElementString("baesong_type", sbaesong_type);
                }
                if (_nRow["baesong_bi"].ToString() != "")
                {
                    // Numeric columns are written with ToString(); a double 2500 goes out as
                    // "2500", and a zero is still sent because "0" is not empty.
                    xmlWriter.WriteElementString("baesong_bi", _nRow["baesong_bi"].ToString());
                }
                if (_nRow["delivery_msg"].ToString() != "")
                {
                    xmlWriter.WriteElementString("delivery_msg", _nRow["delivery_msg"].ToString());
                }
                if (_nRow["partner_product_id"].ToString() != "")
                {
                    xmlWriter.WriteElementString("partner_product_id", _nRow["partner_product_id"].ToString());
                }
                if (_nRow["product_name"].ToString() != "")
                {
                    xmlWriter.WriteElementString("product_name", _nRow["product_name"].ToString());
                }
                if (_nRow["quantity"].ToString() != "")
                {
                    // quantity follows the same rule: 0 is sent, and only DBNull or an empty
                    // string is skipped.
                    xmlWriter.WriteElementString("quantity", _nRow["quantity"].ToString());
                }
                if (_nRow["order_price"].ToString() != "")
                {
                    xmlWriter.WriteElementString("order_price", _nRow["order_price"].ToString());
                }
                if (_nRow["sale_price"].ToString() != "")
                {
                    xmlWriter.WriteElementString("sale_price", _nRow["sale_price"].ToString());
                }
                if (_nRow["supply_price"].ToString() != "")
                {
                    xmlWriter.WriteElementString("supply_price", _nRow["supply_price"].ToString());
                }
                if (_nRow["sku"].ToString() != "")
                {
                    xmlWriter.WriteElementString("sku", _nRow["sku"].ToString());
                }
                if (_nRow["seller_id"].ToString() != "")
                {
                    xmlWriter.WriteElementString("seller_id", _nRow["seller_id"].ToString());
                }

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return false;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 14);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return false;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName); 

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                            }
                            // The remote message is kept in _sMsg for callers that suppress the
                            // message box.
                            _sMsg = xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString();

                            ResultFlag = false;
                        }
                        else
                        {
                            ResultFlag = true;
                        }
                    }
                    else
                    {
                        ResultFlag = false;
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);

                return ResultFlag;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 카테고리조회

        /// <summary>
        /// 샵링커 상품 (카테고리경로)
        /// </summary>
        /// <param name="_sCate_Type">타입</param>
        /// <param name="_bMsgYn">실패시 메시지 출력 여부</param>
        public static void SLGetCategoryList(string _sCate_Type = "001", bool _bMsgYn = false)
        {
            try
            {
                // Same verification gate as the other API methods; the method returns nothing, so
                // an early return is visible only through the optional box.
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_CategoryList.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("Shoplinker");

                xmlWriter.WriteStartElement("categoryInfo");
                xmlWriter.WriteStartElement("Category");
                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                // cate_type defaults to "001" and is sent unchanged inside categoryInfo/Category.
                xmlWriter.WriteElementString("cate_type", _sCate_Type);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                // The third WriteEndElement closes the root; Category and categoryInfo were closed
                // by the two calls just above.
                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 16);
                if (sRetFileFullName == "")
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    //XML제거
                    DelFtpXml(sXmlFileName);

                    return;
                }

                //반환된 파일 처리
                if (File.Exists(sRetFileFullName) == true)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(sRetFileFullName);

                    if (xmlDoc.GetElementsByTagName("ResultMessage").Count > 0)
                    {
                        if (xmlDoc.GetElementsByTagName("result")[0].InnerText.ToString() == "false")
                        {
                            MessageBox.Show(xmlDoc.GetElementsByTagName("message")[0].InnerText.ToString(), Resources.Str01055);
                        }
                        else if (xmlDoc.GetElementsByTagName("Info").Count > 0)
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show("인증이 성공하였습니다.", Resources.Str01055);
                            }

                            m_bShopLinkerCertYn = true;
                        }
                        else
                        {
                            if (_bMsgYn == true)
                            {
                                MessageBox.Show("인증이 실패하였습니다.", Resources.Str01055);
                            }

                            m_bShopLinkerCertYn = false;
                        }
                    }
                    else if (xmlDoc.GetElementsByTagName("BasicInfo").Count > 0)
                    {
                        if (_bMsgYn == true)
                        {
                            MessageBox.Show("정상적으로 인증이 되었습니다.", Resources.Str01055);
                        }

                        m_bShopLinkerCertYn = true;
                    }
                    else
                    {
                        if (_bMsgYn == true)
                        {
                            MessageBox.Show("인증이 실패하였습니다.", Resources.Str01055);
                        }

                        m_bShopLinkerCertYn = false;
                    }
                }

                //XML제거
                DelLocalXml(sXmlFileFullName);
                // Both local files and the FTP copy are removed; the parsed reply is not returned
                // or kept anywhere.
                DelLocalXml(sRetFileFullName);

                DelFtpXml(sXmlFileName);
            }
            catch
            {
            }
        }
        #endregion

        #region SCM 로그인

        /// <summary>
        /// SCM 로그인
        /// </summary>
        /// <param name="_sUser_id">쇼핑몰 계정</param>
        /// <param name="_sMall_id">쇼핑몰 아이디</param>
        public static void SLScmLogin(string _sUser_id, string _sMall_id,bool _bMsgYn  = false)
        {
            // Every exception is swallowed silently and the method returns nothing, so the only
            // visible effects are message boxes and the launched URL.
            try
            {
                if (m_bShopLinkerCertYn == false)
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("샵링커 인증이 되어 있지 않습니다.", Resources.Str01055);
                    }

                    return ;
                }

                // Only the account is required; an empty mall id is still written.
                if (_sUser_id == "")
                {
                    if (_bMsgYn == true)
                    {
                        MessageBox.Show("쇼핑몰 계정값은 필수입니다.", Resources.Str01055);
                    }

                    return;
                }

                string sXmlFileName = string.Empty;
                string sXmlFileFullName = string.Empty;
                string sRetFileFullName = string.Empty;

                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                sXmlFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ScmLogin.xml";
                sXmlFileFullName = m_XmlFilePath + "\\" + sXmlFileName;

                XmlTextWriter xmlWriter = new XmlTextWriter(sXmlFileFullName, Encoding.GetEncoding("euc-kr"));
                xmlWriter.WriteStartDocument();
                xmlWriter.Formatting = Formatting.Indented;

                xmlWriter.WriteStartElement("Shoplinker");

                xmlWriter.WriteStartElement("ScmInfo");
                xmlWriter.WriteStartElement("user_info");
                xmlWriter.WriteElementString("customer_id", GVar.ConfigDB.GetValue("샵링커연동코드", ""));
                xmlWriter.WriteElementString("user_id", _sUser_id);
                xmlWriter.WriteElementString("mall_id", _sMall_id);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();

                xmlWriter.Flush();
                xmlWriter.Close();

                //========================================================
                // Local XML을 FTP로 업로드
                //========================================================
                if (XmlUpload(sXmlFileName, sXmlFileFullName) == false)
                {
                    //XML제거
                    DelLocalXml(sXmlFileFullName);

                    return ;
                }

                //샵링커에 xml파일을 전송
                sRetFileFullName = GetShopLinkXml(sXmlFileName, 17);

                // The URL is handed to Process.Start, which passes it to the shell; no reply file
                // exists for this operation, so only the request is cleaned up below.
                Process.Start(sRetFileFullName);

                // After this blocking one-second pause the request is deleted locally and from
                // FTP, so the URL just opened refers to an uploaded file that exists only for
                // about that long.
                Thread.Sleep(1000);
                
                //XML제거
                DelLocalXml(sXmlFileFullName);

                DelFtpXml(sXmlFileName);
            }
            catch
            {
            }
        }
        #endregion

        #region GetShopLinkXml

        /// <summary>
        /// 샵링크의 XML을 받아온다
        /// </summary>
        /// <param name="isType">0: 고객인증, 1:제휴상품조회,2:제휴상품 신규등록,3:제휴상품 정보수정,4:기본코드 정보조회,5:제휴받은 연동그룹조회
        /// 6:연동그룹상품 신규 등록,7:연동 그룹상품 일괄수정,8:연동그룹상품 조회,9:연동그룹상품 계속판매 처리,10:주문검색,11:주문상세,
        /// 12:주문배송 업데이트,13:주문배송업데이트(쇼핑몰) 로직실행,14:주문수정,15:기본 상품 신규등록,16:카테고리조회,17:SCM 로그인</param>
        /// <returns></returns>
        private static string GetShopLinkXml(string _sName, int isType, string _sUrlType = "000")
        {
            // Returns the full path of the saved reply, an empty string on failure, or for
            // operation 17 the request URL itself; callers treat "" as failure and clean up both
            // copies of the request.
            string machingFilePath = string.Empty;

            string sMainUrl = string.Empty;
            string sType = string.Empty;

            // Each operation number selects an endpoint and the suffix of the saved reply file;
            // operations 0 and 4 share an endpoint, and 12 and 13 share a suffix. A number outside
            // 0-17 leaves both empty, so the URL below becomes only the web path of the uploaded
            // file.
            switch (isType)
            {
                case 0://isType=0
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/api_basic.php?iteminfo_url=";
                    sType = "_CertYn_R.xml";
                    break;
                case 1://isType=1
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/product_list.php?iteminfo_url=";
                    sType = "_ProdSearch_R.xml";
                    break;
                case 2: //isType=2
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/attribute_insert.php?iteminfo_url=";
                    sType = "_ProdInsert_R.xml";
                    break;
                case 3://isType=3
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/attribute_modify.php?iteminfo_url=";
                    sType = "_ProdUpdate_R.xml";
                    break;
                case 4://isType=4
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/api_basic.php?iteminfo_url=";
                    sType = "_ApiBasic_R.xml";
                    break;
                case 5://isType=5
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/GroupList.php?iteminfo_url=";
                    sType = "_GroupList_R.xml";
                    break;
                case 6://isType=6
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/MallProductReg.html?iteminfo_url=";
                    sType = "_ProdRegInsert_R.xml";
                    break;
                case 7://isType=7
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/MallSendUpdate.php?iteminfo_url=";
                    sType = "_ProdRegUpdate_R.xml";
                    break;
                case 8://isType=8
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/mall_product_list.php?iteminfo_url=";
                    sType = "_ShopMallProdList_R.xml";
                    break;
                case 9://isType=9
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/OpenMarketContinue.html?iteminfo_url=";
                    sType = "_OpenMarketContinue_R.xml";
                    break;
                case 10://isType=10
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Order/orderlist.php?iteminfo_url=";
                    sType = "_OrderList_R.xml";
                    break;
                case 11://isType=11
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Order/orderDetail.php?iteminfo_url=";
                    sType = "_OrderListDet_R.xml";
                    break;
                case 12://isType=12
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Order/delivery.php?iteminfo_url=";
                    sType = "_ShopLinkDelivery_R.xml";
                    break;
                case 13://isType=13
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Order/DeliveryLinkage.php?iteminfo_url=";
                    sType = "_ShopLinkDelivery_R.xml";
                    break;
                case 14://isType=14
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Order/order_modify.php?iteminfo_url=";
                    sType = "_ShopOrderModify_R.xml";
                    break;
                case 15://isType=15
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/attribute_prod_insert.php?iteminfo_url=";
                    sType = "_MainProdInsert_R.xml";
                    break;

                case 16://isType=16
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Product/CategoryList.php?iteminfo_url=";
                    sType = "_CategoryList_R.xml";
                    break;
                case 17://isType=17
                    sMainUrl = "https://apiweb.shoplinker.co.kr/ShoplinkerApi/Admin/ScmLogin.php?iteminfo_url=";
                    sType = "_ScmLogin_R.xml";
                    break;
            }

            // The request URL is the endpoint followed by the unencoded web path of the uploaded
            // file: m_XmlFtpPath, the client folder, "ShopLink" and the file name. Any _sUrlType
            // other than "000" appends "&type=" and its value, for example "&type=002" from
            // SLOrderListDet.
            if (_sUrlType == "000")
            {
                sMainUrl = sMainUrl + m_XmlFtpPath + m_sFtpHead + @"/" + m_sFtpRemotDetail + @"/" + _sName;
            }
            else
            {
                sMainUrl = sMainUrl + m_XmlFtpPath + m_sFtpHead + @"/" + m_sFtpRemotDetail + @"/" + _sName + "&type=" + _sUrlType;
            }

            // Operation 17 stops here and returns the URL, which SLScmLogin opens instead of
            // reading.
            if (isType == 17)
            {
                return sMainUrl;
            }

            try
            {
                // The protocol flags are assigned to a process-wide static on every call, so they
                // also apply to every later HTTPS request made anywhere in the process.
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0x3000 | 0xC00 | 0x300 | 0xC0 | 0x30);
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(sMainUrl);

                // The request is a synchronous GET: GetResponse blocks the calling thread until
                // the reply arrives or the request fails.
                httpWebRequest.Method = "GET";
                // The reply is decoded as EUC-KR unless a byte order mark says otherwise.
                // GetResponse throws a WebException for HTTP error statuses, which the catch below
                // reports in a message box.
                StreamReader reader = new StreamReader(((HttpWebResponse)httpWebRequest.GetResponse()).GetResponseStream(), Encoding.GetEncoding("euc-kr"), true);
                string responseData = reader.ReadToEnd();

                // The reply file takes the current second plus the operation suffix, so its
                // timestamp can differ from the request file's when the round trip crosses a
                // second boundary.
                machingFilePath = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + sType;
                // The reply text is saved in EUC-KR, the encoding the requests use, before callers
                // load it with XmlDocument.Load.
                File.WriteAllText(machingFilePath, responseData, Encoding.GetEncoding("euc-kr"));

                if (File.Exists(machingFilePath) == false)
                {
                    MessageBox.Show("샵링크서버에서 결과값을 받아오지 못했습니다.\n잠시후 다시 시도하여 주십시오.", Resources.Str01055);

                    return "";
                }
            }
            catch (Exception e)
            {
                // Any network, HTTP or file error is shown with its exception text and turned into
                // an empty result, so callers never see the exception itself.
                MessageBox.Show(e.Message, Resources.Str01055);

                return "";

            }


            return machingFilePath;
        }
        #endregion

        #region 코드명 가져오기

        /// <summary>
        /// 코드명 가져오기
        /// </summary>
        private static string GetCodeNmMain(int _iType, string _sCode)
        {
            // Dispatches on _iType: 0 sale status, 1 delivery type, 2 tax type; any other type
            // returns an empty string without looking at the code.
            string sResult = string.Empty;

            switch (_iType)
            {
                case 0:
                    {
                        sResult = GetCodeNm_SaleStatus(_sCode);
                    }
                    break;
                case 1:
                    {
                        sResult = GetCodeNm_DeliveryType(_sCode);
                    }
                    break;
                case 2:
                    {
                        sResult = GetCodeNm_TaxType(_sCode);
                    }
                    break;
            }

            return sResult;
        }

        /// <summary>
        /// Maps "001" to "006" to sale-status labels, two of them read from Resources; null or any
        /// other code gives an empty string, which is what ends up in *_nm columns for unknown
        /// codes.
        /// </summary>
        private static string GetCodeNm_SaleStatus(string _sCode)
        {
            string ResultStr = string.Empty;

            if (_sCode != null)
            {
                switch (_sCode)
                {
                    case "001":
                        {
                            ResultStr = "판매중";
                        }
                        break;
                    case "002":
                        {
                            ResultStr = "대기중";
                        }
                        break;
                    case "003":
                        {
                            ResultStr = "판매중지";
                        }
                        break;
                    case "004":
                        {
                            ResultStr = Resources.Str03075;
                        }
                        break;
                    case "005":
                        {
                            ResultStr = Resources.Str00321;
                        }
                        break;
                    case "006":
                        {
                            ResultStr = "판매종료";
                        }
                        break;
                }
            }
            else
            {
                ResultStr = "";
            }

            return ResultStr;
        }

        /// <summary>
        /// Maps "001" to "007" to delivery-charge labels; null or any other code gives an empty
        /// string. SLOrderModify keeps its own reverse mapping for three labels.
        /// </summary>
        private static string GetCodeNm_DeliveryType(string _sCode)
        {
            string ResultStr = string.Empty;

            if (_sCode != null)
            {
                switch (_sCode)
                {
                    case "001":
                        {
                            ResultStr = "무료";
                        }
                        break;
                    case "002":
                        {
                            ResultStr = "착불";
                        }
                        break;
                    case "003":
                        {
                            ResultStr = "착불선결제";
                        }
                        break;
                    case "004":
                        {
                            ResultStr = "3만원이상무료";
                        }
                        break;
                    case "005":
                        {
                            ResultStr = "5만원이상무료";
                        }
                        break;
                    case "006":
                        {
                            ResultStr = "7만원이상무료";
                        }
                        break;
                    case "007":
                        {
                            ResultStr = "10만원무료";
                        }
                        break;
                }
            }
            else
            {
                ResultStr = "";
            }

            return ResultStr;
        }

        /// <summary>
        /// Only "001" and "002" are known, both resolved from Resources at call time, so the text
        /// follows the resource culture; anything else, or null, gives an empty string.
        /// </summary>
        private static string GetCodeNm_TaxType(string _sCode)
        {
            string ResultStr = string.Empty;

            if (_sCode != null)
            {
                switch (_sCode)
                {
                    case "001":
                        {
                            ResultStr = Resources.Str00918;
                        }
                        break;
                    case "002":
                        {
                            ResultStr = Resources.Str00911;
                        }
                        break;
                }
            }
            else
            {
                ResultStr = "";
            }

            return ResultStr;
        }
        #endregion

        /// <summary>
        /// Read-only view of the verification flag; every API method in this class returns early
        /// while it is false, so callers can test it before calling them.
        /// </summary>
        public static bool GetShopLinkerCertYn() { return m_bShopLinkerCertYn; }

        #region 코드명 가져오기

        /// <summary>
        /// 코드명 가져오기
        /// </summary>
        public static string GetCodeNm_OrderStatus(string _sCode)
        {
            // Maps order status codes to labels, covering "001" to "008" and "011" to "020";
            // "009", "010", any other code and null all return an empty string.
            string ResultStr = string.Empty;

            if (_sCode != null)
            {
                switch (_sCode)
                {
                    case "001":
                        {
                            ResultStr = Resources.Str03205;
                        }
                        break;
                    case "002":
                        {
                            ResultStr = "발주확인";
                        }
                        break;

                    // Case order does not affect matching; "015" is listed between "002" and "003"
                    // but matches exactly as it would in numeric order.
                    case "015":
                        {
                            ResultStr = "송장등록";
                        }
                        break;
                    case "003":
                        {
                            ResultStr = "송장전송완료";
                        }
                        break;

                    case "011":
                        {
                            ResultStr = "주문취소요청";
                        }
                        break;
                    case "012":
                        {
                            ResultStr = "주문취소처리중";
                        }
                        break;
                    case "013":
                        {
                            ResultStr = "주문취소완료";
                        }
                        break;

                    case "004":
                        {
                            ResultStr = "교환요청";
                        }
                        break;
                    case "014":
                        {
                            ResultStr = "교환처리중";
                        }
                        break;
                    case "005":
                        {
                            ResultStr = "교환완료";
                        }
                        break;

                    case "006":
                        {
                            ResultStr = "반품요청";
                        }
                        break;
                    case "007":
                        {
                            ResultStr = Resources.Str03930;
                        }
                        break;
                    case "008":
                        {
                            ResultStr = "반품완료";
                        }
                        break;

                    case "016":
                        {
                            ResultStr = "배송보류";
                        }
                        break;
                    case "017":
                        {
                            ResultStr = "정산완료";
                        }
                        break;

                    case "018":
                        {
                            ResultStr = "A/S요청";
                        }
                        break;
                    case "019":
                        {
                            ResultStr = "A/S처리중";
                        }
                        break;
                    case "020":
                        {
                            ResultStr = "A/S처리완료";
                        }
                        break;
                }
            }
            else
            {
                ResultStr = "";
            }

            return ResultStr;
        }
        #endregion

        #region 날짜포맷

        /// <summary>
        /// Inserts separators by position into a yyyyMMddHHmmss string, producing "yyyy-MM-dd
        /// HH:mm:ss". Characters after the 14th are dropped and no digit check is made; a null
        /// input or one shorter than 14 characters throws, which in SLMallProdList ends the whole
        /// call with null.
        /// </summary>
        private static string GetDateFormat(string _sTemp)
        {
            return _sTemp.Substring(0, 4) + "-" + _sTemp.Substring(4, 2) + "-" + _sTemp.Substring(6, 2) + " " + _sTemp.Substring(8, 2) + ":" + _sTemp.Substring(10, 2) + ":" + _sTemp.Substring(12, 2);
        }

        #endregion 

        #region DataTable 빈테이블 만들기

        /// <summary>
        /// 샵링커_상품검색 결과 Table을 구성
        /// </summary>
        /// <returns></returns>
        public static DataTable GetSLProdSerchEmptyTable()
        {
            // Covers every field SLProdSearch reads, plus columns it never fills (option_info,
            // image_url, image_seq, item_group_*, gosi_*) and four display or extension columns at
            // the end; prices and quantity are double, everything else string. Rows with this
            // schema have every column SLProdInsert, SLMainProdInsert, SLProdUpdate and
            // SLProdRegInsert index.
            DataTable ResultTable = new DataTable()
                                                {
                                                    Columns = {new DataColumn("customer_id", typeof (string)), new DataColumn("product_id", typeof (string)), 

                                                               new DataColumn("partner_product_id_t", typeof (string)), new DataColumn("sale_status", typeof (string)),
                                                               new DataColumn("category_l", typeof (string)), new DataColumn("category_m", typeof (string)),
                                                               new DataColumn("category_s", typeof (string)), new DataColumn("category_d", typeof (string)), 
                                                               new DataColumn("ccategory_l", typeof (string)), new DataColumn("ccategory_m", typeof (string)), 
                                                               new DataColumn("ccategory_s", typeof (string)), new DataColumn("ccategory_d", typeof (string)), 
                                                               new DataColumn("maker", typeof (string)), new DataColumn("maker_dt", typeof (string)), 
                                                               new DataColumn("register_date", typeof (string)), new DataColumn("origin", typeof (string)), 
                                                               new DataColumn("market_price", typeof (double)), new DataColumn("sale_price", typeof (double)),
                                                               new DataColumn("supply_price", typeof (double)), new DataColumn("market_price_p", typeof (double)),
                                                               new DataColumn("sale_price_p", typeof (double)), new DataColumn("supply_price_p", typeof (double)),
                                                               new DataColumn("delivery_charge_type", typeof(string)), new DataColumn("delivery_charge", typeof (double)), 
                                                               new DataColumn("tax_yn", typeof (string)), new DataColumn("detail_desc", typeof (string)), 
                                                               new DataColumn("new_desc_top", typeof (string)), new DataColumn("new_desc_center", typeof (string)), 
                                                               new DataColumn("new_desc_bottom", typeof (string)), new DataColumn("desc_type_tag", typeof (string)), 
                                                               new DataColumn("quantity", typeof (double)), new DataColumn("salearea", typeof (string)), 
                                                               new DataColumn("partner_id", typeof (string)),new DataColumn("sex", typeof (string)), 
                                                               new DataColumn("keyword", typeof (string)), new DataColumn("model", typeof (string)), 
                                                               new DataColumn("model_no", typeof (string)), new DataColumn("brand", typeof (string)), 
                                                               new DataColumn("auth_no", typeof (string)), new DataColumn("expirydate", typeof (string)), 
                                                               new DataColumn("option_info", typeof (string)), new DataColumn("product_name", typeof (string)), 
                                                               new DataColumn("image_url", typeof (string)), new DataColumn("image_seq", typeof (string)),
                                                               new DataColumn("item_group_no", typeof (string)), new DataColumn("item_group_title", typeof (string)),
                                                               new DataColumn("gosi_name", typeof (string)), new DataColumn("gosi_seq", typeof (string)),
                                                               new DataColumn("gosi_value", typeof (string)),
                                                               
                                                               new DataColumn("delivery_charge_type_nm", typeof (string)), new DataColumn("sale_status_nm", typeof (string)), 
                                                               new DataColumn("tax_yn_nm", typeof (string)), new DataColumn("attribute_partner_product_id", typeof (string))
                                                          }
                                                };

            // A new table is built on every call, so callers can add rows or columns to the
            // returned schema without affecting other callers.
            return ResultTable;
        }

        /// <summary>
        /// 샵링커_연동상품조회 결과 Table을 구성
        /// </summary>
        /// <returns></returns>
        public static DataTable GetSLMallProdSerchEmptyTable()
        {
            // Schema for SLMallProdList: the raw remote fields plus four *_nm display columns at
            // the end, which the parser fills from sale_status and the three timestamps.
            DataTable ResultTable = new DataTable()
                                                {
                                                    Columns = {new DataColumn("partner_product_id", typeof (string)), 
                                                               new DataColumn("shoplinker_id", typeof (string)), 
                                                               new DataColumn("product_id", typeof (string)), 

                                                               new DataColumn("mall_name", typeof (string)), 
                                                               new DataColumn("mall_id", typeof (string)), 
                                                               new DataColumn("mall_user_id", typeof (string)), 
                                                               new DataColumn("mall_product_id", typeof (string)), 
                                                               new DataColumn("mall_product_name", typeof (string)), 
                                                               new DataColumn("sale_price", typeof (double)), 
                                                               new DataColumn("supply_price", typeof (double)), 
                                                               new DataColumn("sale_status", typeof (string)), 
                                                               new DataColumn("update_status", typeof (string)),
                                                               new DataColumn("err_msg", typeof (string)), 
                                                               new DataColumn("end_date", typeof (string)), 
                                                               new DataColumn("register_date", typeof (string)), 
                                                               new DataColumn("master_id", typeof (string)), 
                                                               new DataColumn("mall_group_name", typeof (string)), 
                                                               new DataColumn("mall_product_url", typeof (string)),
                                                               new DataColumn("maker", typeof (string)), 
                                                               new DataColumn("origin", typeof (string)), 
                                                               new DataColumn("market_price_p", typeof (double)), 
                                                               new DataColumn("sale_price_p", typeof (double)), 
                                                               new DataColumn("supply_price_p", typeof (double)), 
                                                               new DataColumn("detail_desc", typeof (string)), 
                                                               new DataColumn("new_desc_top", typeof (string)), 
                                                               new DataColumn("new_desc_center", typeof (string)), 
                                                               new DataColumn("new_desc_bottom", typeof (string)), 
                                                               new DataColumn("desc_type_tag", typeof (string)), 
                                                               new DataColumn("quantity", typeof (double)), 
                                                               new DataColumn("keyword", typeof (string)), 
                                                               new DataColumn("model", typeof (string)), 
                                                               new DataColumn("model_no", typeof (string)), 
                                                               new DataColumn("brand", typeof (string)), 
                                                               new DataColumn("auth_no", typeof (string)), 
                                                               new DataColumn("option_info", typeof (string)), 
                                                               new DataColumn("market_price", typeof (double)), 
                                                               new DataColumn("update_date", typeof (string)), 
                                                               new DataColumn("mall_category", typeof (string)), 
                                                               new DataColumn("send_date", typeof (string)), 
                                                               new DataColumn("esm_ver", typeof (string)), 

                                                               new DataColumn("sale_status_nm", typeof (string)), 
                                                               new DataColumn("register_date_nm", typeof (string)), 
                                                               new DataColumn("end_date_nm", typeof (string)), 
                                                               new DataColumn("send_date_nm", typeof (string))
                                                          }
                                                };

            // Each call returns an independent table, like the other schema builders here.
            return ResultTable;
        }

        /// <summary>
        /// 샵링커_주문내역 결과 Table을 구성
        /// </summary>
        /// <returns></returns>
        public static DataTable GetSLOrderListEmptyTable()
        {
            // Shared by SLOrderList and SLOrderListDet. orderdate and order_reg_date are DateTime,
            // money and quantity fields are double, set_yn is int, and the columns from sale_midx
            // onward are local fields that SLOrderList resets per row and the reply never
            // supplies.
            DataTable ResultTable = new DataTable()
                                                {
                                                    Columns = {new DataColumn("shoplinker_order_id", typeof (string)), 
                                                               new DataColumn("mall_order_id", typeof (string)),

                                                               new DataColumn("mall_name", typeof (string)), 
                                                               new DataColumn("baesong_status", typeof (string)), 
                                                               new DataColumn("order_name", typeof (string)), 
                                                               new DataColumn("order_tel", typeof (string)), 
                                                               new DataColumn("order_cel", typeof (string)), 
                                                               new DataColumn("order_email", typeof (string)), 
                                                               new DataColumn("receive", typeof (string)), 
                                                               new DataColumn("receive_tel", typeof (string)), 
                                                               new DataColumn("receive_cel", typeof (string)),
                                                               new DataColumn("receive_zipcode", typeof (string)), 
                                                               new DataColumn("receive_addr", typeof (string)), 
                                                               new DataColumn("baesong_type", typeof (string)), 
                                                               new DataColumn("baesong_bi", typeof (double)), 
                                                               new DataColumn("delivery_msg", typeof (string)), 
                                                               new DataColumn("order_product_id", typeof (string)),
                                                               new DataColumn("shoplinker_product_id", typeof (string)), 
                                                               new DataColumn("partner_product_id", typeof (string)), 
                                                               new DataColumn("product_name", typeof (string)), 
                                                               new DataColumn("quantity", typeof (double)), 
                                                               new DataColumn("order_price", typeof (double)), 
                                                               new DataColumn("sale_price", typeof (double)),
                                                               new DataColumn("supply_price", typeof (double)), 
                                                               new DataColumn("sku", typeof (string)), 
                                                               new DataColumn("orderdate", typeof (DateTime)), 
                                                               new DataColumn("order_reg_date", typeof (DateTime)), 
                                                               new DataColumn("delivery_invoice", typeof (string)),
                                                               new DataColumn("order_seq", typeof (string)), 
                                                               new DataColumn("seller_id", typeof (string)), 
                                                               new DataColumn("only_sku", typeof (string)), 
                                                               new DataColumn("add_sku", typeof (string)), 
                                                               new DataColumn("mall_id", typeof (string)), 
                                                               new DataColumn("dis_price_mall", typeof (double)),
                                                               new DataColumn("dis_price_seller", typeof (double)), 
                                                               new DataColumn("dis_price_coupon", typeof (double)), 
                                                               new DataColumn("dis_price_point", typeof (double)), 
                                                               new DataColumn("distribution_delivery", typeof (string)), 
                                                               new DataColumn("sku_match_code", typeof (string)), 
                                                               new DataColumn("sku_barcode", typeof (string)),
                                                               new DataColumn("order_customs_number", typeof (string)), 
                                                               new DataColumn("order_input_type", typeof (string)), 
                                                               new DataColumn("supply_id", typeof (string)), 
                                                               new DataColumn("delivery", typeof (string)), 
                                                               new DataColumn("order_user_id", typeof (string)), 
                                                               new DataColumn("crspik_use", typeof (string)), 
                                                               new DataColumn("ship_no", typeof (string)), 
                                                               new DataColumn("deal_no", typeof (string)),
                                                               new DataColumn("exchange_order_yn", typeof (string)), 
                                                               new DataColumn("order_main_key", typeof (string)), 
                                                               new DataColumn("pan_type", typeof (string)), 
                                                               new DataColumn("channel_type", typeof (string)), 
                                                               new DataColumn("total_count", typeof (string)), 
                                                               new DataColumn("total_page", typeof (string)), 
                                                               new DataColumn("total_standard_count", typeof (string)), 
                                                               new DataColumn("currently_page", typeof (string)),
                                                               new DataColumn("currently_count", typeof (string)),

                                                               new DataColumn("sale_midx", typeof (string)), 
                                                               new DataColumn("sale_seq", typeof (string)),
                                                               new DataColumn("ord_midx", typeof (string)), 
                                                               new DataColumn("ord_seq", typeof (string)), 
                                                               new DataColumn("sale_trans", typeof (string)), 
                                                               new DataColumn("order_trans", typeof (string)),
                                                               new DataColumn("prodcode", typeof (string)), 
                                                               new DataColumn("prodname", typeof (string)), 
                                                               new DataColumn("prodnorm", typeof (string)),
                                                               new DataColumn("prodcode2", typeof (string)),
                                                               new DataColumn("loadplace", typeof (string)),
                                                               new DataColumn("saleprice", typeof (double)),
                                                               new DataColumn("buyprice", typeof (double)),
                                                               new DataColumn("set_yn", typeof (int))
                                                          }
                                                };

            return ResultTable;
        }
        /// <summary>
        /// Two string columns, midx and msg; no method in this class fills this table, so its rows
        /// come from callers.
        /// </summary>
        public static DataTable GetSLErrEmptyTable()
        {
            DataTable ResultTable = new DataTable()
                                                {
                                                    Columns = {new DataColumn("midx", typeof (string)), 
                                                               new DataColumn("msg", typeof (string)) 
                                                          }
                                                };

            return ResultTable;
        }
        #endregion

        #region 기본함수

        /// <summary>
        /// XML파일 FTP업로드
        /// </summary>
        /// <param name="_sName"></param>
        /// <param name="_sFullName"></param>
        /// <returns></returns>
        private static bool XmlUpload(string _sName, string _sFullName)
        {
            // Reconnects on every upload through isFtpConnection, which also creates the remote
            // folders when needed and refreshes m_sFtpPath, so the upload target always reflects
            // the current settings.
            try
            {
                if (isFtpConnection() == false)
                {
                    // isFtpConnection has already shown its own message box on failure, so this
                    // path returns false without another one.
                    return false;
                }

                // A missing local file is not treated as an error: nothing is uploaded and the
                // method still returns true.
                if(File.Exists(_sFullName) == true)
                {

                    // Uploads into m_sFtpPath, the folder whose HTTP mirror GetShopLinkXml puts
                    // into the request URL; a false result shows a message and ends the caller's
                    // round trip.
                    if (m_UtilFtp.Upload(m_sFtpPath, _sFullName, "", true) == false)
                    {
                        MessageBox.Show("샵링크 XML전송이 실패하였습니다.\n잠시후 다시 시도하여 주십시오.", Resources.Str01055);

                        return false;
                    }
                }

                return true;
            }
            catch
            {
                // Exceptions from the connection check or the upload get the same message as a
                // false upload result, so callers see a single failure type.
                MessageBox.Show("샵링크 XML전송이 실패하였습니다.\n잠시후 다시 시도하여 주십시오.", Resources.Str01055);

                return false;
            }
        }

        /// <summary>
        /// FTP 연결체크
        /// </summary>
        /// <returns></returns>
        private static bool isFtpConnection()
        {
            // sMessage starts as a resource string and is passed by reference to
            // GetRequest_NoService; the value it holds afterwards is not used here.
            string sMessage = Resources.Str03720;

            //FTP연결
            m_UtilFtp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);

            // m_UtilFtp was just replaced with a fresh FtpUtils, so the instance that DelFtpXml
            // later uses is always the one from the most recent upload. The probe's result decides
            // whether the upload goes ahead.
            m_bConnection = m_UtilFtp.GetRequest_NoService(m_sFtpRemot, ref sMessage);
            if (m_bConnection == false)
            {
                MessageBox.Show("샵링크 XML전송을 위한 FTP연결 실패\n잠시후 다시 시도하여 주십시오.", Resources.Str01055);

                return false;
            }

            //FTP Dir경로 넣기
            m_sFtpPath_Head = m_sFtpRemot + m_sFtpHead;

            // The per-client folder is created only when CheckFtpDir reports it absent;
            // m_sFtpPath_Head, set just above, is the full path handed to MakeDir, for example
            // "data/R1_j3".
            if (m_UtilFtp.CheckFtpDir(m_sFtpRemot, m_sFtpHead) == false)
            {
                m_UtilFtp.MakeDir(m_sFtpPath_Head);
            }

            // The upload folder is the client folder plus "ShopLink", for example
            // "data/R1_j3/ShopLink"; it is checked and created only after its parent has been
            // ensured.
            m_sFtpPath = m_sFtpRemot + m_sFtpHead + @"/" + m_sFtpRemotDetail;

            if (m_UtilFtp.CheckFtpDir(m_sFtpPath_Head, m_sFtpHead + "/" + m_sFtpRemotDetail) == false)
            {
                m_UtilFtp.MakeDir(m_sFtpPath);
            }

            // true means the probe succeeded; the results of the two MakeDir calls are not
            // inspected.
            return true;
        }

        /// <summary>
        /// XML제거
        /// </summary>
        /// <param name="_sFullName"></param>
        private static void DelLocalXml(string _sFullName)
        {
            // File.Exists returns false for an empty or null path, so callers can pass a reply
            // path that was never set; delete errors such as a locked file are swallowed.
            try
            {
                if (File.Exists(_sFullName) == true)
                {
                    FileInfo DelFile = new FileInfo(_sFullName);
                    DelFile.Delete();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ftp서버의 XML제거
        /// </summary>
        /// <param name="_sFileName"></param>
        private static void DelFtpXml(string _sFileName)
        {
            // Depends on m_UtilFtp and m_sFtpPath from the last isFtpConnection. Before any
            // connection m_UtilFtp is null and the resulting exception is swallowed, which is why
            // callers delete the FTP copy only after XmlUpload succeeded.
            try
            {
                string FromPath = m_sFtpPath + "\\" + _sFileName;
                string ToPath = m_sFtpPath + "/" + _sFileName;

                //작성한 파일이 있으면 지운다
                if (m_UtilFtp.IsFTPFileExsit(ToPath) == true)
                {
                    m_UtilFtp.DeleteFTP(FromPath);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        /// <param name="_sValue"></param>
        /// <returns></returns>
        private static string SqlEscape(string _sValue)
        {
            // Null passes through as null, and concatenating null into a SQL string yields an
            // empty quoted literal, so "'" + null + "'" gives ''.
            if (_sValue == null)
            {
                return null;
            }

            // Backslashes are doubled, then single quotes are doubled: "it's" becomes "it''s" and
            // one backslash becomes two. Callers place the result inside single-quoted literals,
            // as in ProdSyncCheckYn and SyncDelivery.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// SQL 컬럼명 검사
        /// </summary>
        /// <param name="_sValue"></param>
        /// <returns></returns>
        private static bool IsSqlIdentifier(string _sValue)
        {
            // Null or empty is rejected; otherwise every character must be a letter, digit or
            // underscore. char.IsLetterOrDigit accepts Unicode letters, so Hangul column names
            // pass, "code1" passes, and "a.code" or "code 1" fail.
            if (string.IsNullOrEmpty(_sValue))
            {
                return false;
            }

            foreach (char ch in _sValue)
            {
                if (char.IsLetterOrDigit(ch) == false && ch != '_')
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region 샵링커 제품정보 기준 정보 다시 만들기

        /// <summary>
        /// 샵링커 제품정보 기준 정보 다시 만들기
        /// </summary>
        /// <param name="_sPcode1">샵링커 품목코드</param>
        /// <param name="_sPcode">J3품목코드</param>
        /// <returns>샵링커 상품데이터 조회여부</returns>
        public static bool ProdSyncCheckYn(string _sPcode1, string _sPcode = "", string _sProdSyncField = "code1")
        {
            // Rebuilds the slinker_prod rows for one local product from a fresh remote search.
            // Returns false only for an invalid _sProdSyncField or an exception, and true
            // otherwise, even when the search returns nothing.
            try
            {
                bool rtnValue = true;

                string sSql = string.Empty;
                DataTable dtTemp = null;
                int iSyncType = 1;

                // synctype separates two kinds of link: 2 when the field is "slinkercode", 1 for
                // any other field including the default "code1". The DELETE and INSERT below both
                // use it, so rows of the other sync type are left alone.
                if (_sProdSyncField == "slinkercode")
                {
                    iSyncType = 2;
                }

                // Without a local code, one is looked up from product_m by matching the given
                // column against _sPcode1. The column name is placed into the SQL text directly,
                // so it must pass IsSqlIdentifier first; a failing name returns false before
                // anything is deleted.
                if (_sPcode == "")
                {
                    if (IsSqlIdentifier(_sProdSyncField) == false)
                    {
                        return false;
                    }

                    sSql = "SELECT code FROM product_m AS a WHERE a." + _sProdSyncField + " = '" + SqlEscape(_sPcode1) + "'";
                    // The scalar becomes the pcode for the DELETE and INSERT statements below;
                    // what ExecuteScalar returns when no product matches is decided by GVar.Db.
                    _sPcode = GVar.Db.ExecuteScalar(sSql, false);
                }

                // Old rows are removed before the remote search runs, so a failed or empty search
                // leaves no rows for this pcode and sync type.
                sSql = "DELETE FROM slinker_prod WHERE pcode = '" + SqlEscape(_sPcode) + "' and synctype = " + iSyncType.ToString();

                GVar.Db.ExecuteNonQuerySilent(sSql);

                // With no remote code there is nothing to search, so the call only clears the rows
                // and reports true.
                if (_sPcode1 == "")
                {
                    return rtnValue;
                }

                // Empty dates and the remote code as product filter. SLProdSearch returns null
                // when not verified or on failure, in which case no rows are inserted and the
                // method still returns true.
                dtTemp = SLProdSearch("", "", _sPcode1, false);

                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    for (int ii = 0; ii < dtTemp.Rows.Count; ii++)
                    {
                        DataRow dRow = dtTemp.Rows[ii];

                        // The table name is placed with string.Format and the values are appended
                        // one by one; text values are escaped and quoted, while prices are
                        // appended as plain text without quotes.
                        sSql = string.Format("INSERT INTO  {0} (synctype, pcode, product_id, product_name, keyword, sale_status, sale_price,supply_price, delivery_charge_type, tax_yn, data_created, data_creator, data_updater) VALUES (", "slinker_prod");
                        sSql = sSql + " " + iSyncType.ToString();                        //synctype 
                        sSql = sSql + ", '" + SqlEscape(_sPcode) + "'";                  //pcode 
                        sSql = sSql + ", '" + SqlEscape(dRow["product_id"]?.ToString()) + "'";     //product_id
                        sSql = sSql + ", '" + SqlEscape(dRow["product_name"]?.ToString()) + "'";   //product_name
                        sSql = sSql + ", '" + SqlEscape(dRow["keyword"]?.ToString()) + "'";        //keyword
                        sSql = sSql + ", '" + SqlEscape(dRow["sale_status"]?.ToString()) + "'";    //sale_status
                        // Prices go in unquoted, so a sale_price of 12000 appends ", 12000"; the
                        // text comes from the double's ToString() under the current culture.
                        sSql = sSql + ", " + dRow["sale_price"]?.ToString();            //sale_price
                        sSql = sSql + ", " + dRow["supply_price"]?.ToString();          //supply_price
                        sSql = sSql + ", '" + SqlEscape(dRow["delivery_charge_type"]?.ToString()) + "'";  //delivery_charge_type
                        sSql = sSql + ", '" + SqlEscape(dRow["tax_yn"]?.ToString()) + "'";  //tax_yn

                        // Creation time comes from the database's NOW(), and both creator and
                        // updater are the logged-in user's code, appended unquoted.
                        sSql = sSql + ", NOW()";                                        //data_created
                        sSql = sSql + ", " + GVar.LoginUser.UserCode.ToString();    //data_creator
                        sSql = sSql + ", " + GVar.LoginUser.UserCode.ToString();    //data_updater
                        
                        sSql = sSql + " )";

                        // Each INSERT runs on its own through ExecuteNonQuerySilent, one per row
                        // of the search result.
                        GVar.Db.ExecuteNonQuerySilent(sSql);
                    }

                }

                return rtnValue;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// 샵링커에 등록된 택배사정보 DB에 담기
        /// </summary>
        public static void SyncDelivery()
        {
            // Refreshes the locally stored codes of category 3 from SLBasicCode("003"). Messages
            // are enabled, so verification and remote errors are shown to the user.
            string sSql = string.Empty;
            DataTable dtResult = null;

            // The null-conditional Copy keeps a null result null and otherwise gives a separate
            // table with the same rows.
            dtResult = ModShopLinker.SLBasicCode("003", true)?.Copy();

            // Stored codes are replaced only when at least one code arrived: a failed or empty
            // response leaves the existing rows untouched, while a successful one deletes all
            // category-3 rows first.
            if(dtResult != null && dtResult.Rows.Count > 0)
            {
                sSql = "DELETE FROM slinker_code WHERE cate_code = 3";
                GVar.Db.ExecuteNonQuerySilent(sSql);

                ProgressDialog progDialog = new ProgressDialog();
                // The dialog is given the row count as a double, advanced once per inserted row
                // and closed after the loop.
                progDialog.Show(Application.Current.MainWindow, "택배사 갱신중..", double.Parse(dtResult.Rows.Count.ToString()));

                for(int ii=0; ii<dtResult.Rows.Count ; ii++)
                {
                    sSql = "INSERT INTO `slinker_code` (`cate_code`, `code`, `name`, `remarks`) VALUES (";
                    // Each row becomes one INSERT with category 3, the escaped code and name in
                    // quoted literals, and a fixed remark text.
                    sSql += string.Format("{0}, '{1}', '{2}', '{3}')", "3"
                                                                     , SqlEscape(dtResult.Rows[ii]["code"].ToString())
                                                                     , SqlEscape(dtResult.Rows[ii]["name"].ToString())
                                                                     , "샵링커택배사"
                                          );

                    GVar.Db.ExecuteNonQuerySilent(sSql);

                    progDialog.Increase();
                }

                progDialog.Close();
            }
        }

    }
}
