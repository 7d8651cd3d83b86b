/*
 * Queries a remote product list through GetGodo5MallXml and turns the XML reply into a DataTable
 * or a page count. GetGodo5MallXml receives a URL-style query string and returns the path of a
 * downloaded XML reply. Each query method builds its parameters, fetches the file, and checks that
 * the first code element reads 000 before reading any data. On the normal path it then deletes
 * both the timestamped path it built under m_XmlFilePath and the downloaded file. GodoProdSearch
 * and GodoProdSearchTotal flatten the reply to one row per optionData element, while
 * GodoProdSearchTotal_PageCnt reads only max_page from the same kind of query. Static fields are
 * filled from GVar when the type is first initialized, and every query turns any exception into
 * null or 0.
 */
using System;
using System.Windows;
using System.IO;
using System.Xml;
using J3Main.Properties;

namespace J3Main.BaseClasses
{
    public static partial class ModGodo5
    {
        /// <summary>
        /// XML 파일이 저장되는 로컬 PATH
        /// </summary>
        private static string m_XmlFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "\\고도몰5_XML";

        /// <summary>
        /// FTP 서버 IP
        /// </summary>
        private static string m_sFtpServerIP = GVar.License.ImageFtpServerIP;

        /// <summary>
        /// FTP 접속 ID
        /// </summary>
        private static string m_sFtpUserID = GVar.License.ImageFtpUserID;

        /// <summary>
        /// FTP 접속 Password
        /// </summary>
        private static string m_sFtpPassword = GVar.License.ImageFtpPassword;

        /// <summary>
        /// FTP PORT
        /// </summary>
        private static string m_sFtpPort = GVar.License.ImageFtpPort;

        /// <summary>
        /// FTP 원격 경로
        /// </summary>
        private static string m_sFtpRemot = GVar.License.ImageFtpRemot + "/";

        /// <summary>
        /// FTP 등록시 헤더명
        /// </summary>
        private static string m_sFtpHead = GVar.License.RegisterID_Image + "_j3";

        /// <summary>
        /// FTP 원격 경로 상세이미지
        /// </summary>
        private static string m_sFtpRemotDetail = "Godo5Link";

        /// <summary>
        /// 연결용 Object
        /// </summary>
        private static FtpUtils m_UtilFtp;

        /// <summary>
        /// FTP 전체 경로
        /// </summary>
        private static string m_sFtpPath = string.Empty;

        /// <summary>
        /// 등록 시 헤더명
        /// </summary>
        private static string m_sFtpPath_Head = string.Empty;

        /// <summary>
        /// Connection 해서 이미 업로드하고있는지 체크
        /// </summary>
        private static bool m_bConnection = false;

        /// <summary>
        /// XML파일 Http 주소
        /// </summary>
        private static string m_XmlFtpPath = "http://image2.imagehost.example/image/";

        /// <summary>
        /// 웹용 ftp 주소
        /// </summary>
        private static string m_sWebFtpPath = "http://203.0.113.10/";


        /// <summary>
        /// 고도5 상품수정 시 유지할 값들
        /// </summary>
        private static readonly string[] m_GoodsUpdateKeepTags = 
                           { 
                               "scmNo", "cateCd", "allCateCd", "goodsState", "goodsPermission", "taxFreeFl", "stockFl", "soldOutFl", "imageStorage",
                               "restockFl", "mileageFl", "goodsDiscountFl", "payLimitFl", "optionFl", "optionTextFl", "addGoodsFl", 
                               "deliverySno", "relationFl", "imgDetailViewFl", "externalVideoFl", "detailInfoDelivery", "detailInfoAS",
                               "detailInfoRefund", "detailInfoExchange" 
                           };

        /// <summary>
        /// Overrides the default web FTP host when a server entry named "고도5FTP" with a non-empty
        /// host exists; the XML HTTP path is always replaced with one built from
        /// IMAGE2_VELMETOR_URL.
        /// </summary>
        static ModGodo5()
        {
            // Static field initializers have already run before this body, so m_sWebFtpPath holds
            // its default here and is replaced only when a matching entry exists. GVar.ServerData
            // and GVar.License must be ready before any ModGodo5 member is first touched, because
            // both are read once during type initialization. An exception at this point would make
            // every later access to the type fail for the rest of the process.
            J3Main.Modules.ServerInfo _SI = GVar.ServerData.GetServerByName("고도5FTP");

            if (_SI != null)
            {
                // A missing entry or an empty host keeps the default web path. Otherwise the host
                // is wrapped with the http scheme prefix and a trailing slash, in the same shape
                // as the default.
                if (!string.IsNullOrEmpty(_SI.host))
                {
                    m_sWebFtpPath = "http://" + _SI.host + "/";
                }
            }

            // Unlike the web path, this is replaced unconditionally, so the value m_XmlFtpPath
            // receives from its initializer is overwritten before any other member of the type can
            // run.
            m_XmlFtpPath = "http://" + GVar.IMAGE2_VELMETOR_URL + "/image/";
        }


        /// <summary>
        /// 상품리스트(기본정보)조회 - 상품번호 공백일시 전체 조회
        /// </summary>
        /// <param name="_bMsgYn">메세지 창에 띄울지 여부</param>
        /// <returns></returns>
        public static System.Data.DataTable GodoProdSearch(string _sPartner_key, string _sApi_key
                                                         , string _sGoodsNm = "", string _sGoodsNo = "", string _sGoodsCd = "", bool _bMsgYn = false)
        {
            // Everything from directory creation to XML parsing sits inside this try. A failed
            // download, a malformed file or a missing code element therefore all come back as
            // null, the same value used for an error code or an empty result.
            try
            {
                // Stays null unless the reply has code 000 and at least one goods_data element.
                // Callers cannot tell an empty result from a failure by the return value alone.
                System.Data.DataTable dt_ProdSearch = null;

                string _host_file_name = string.Empty;              //호스트 파일명
                string _host_file_path = string.Empty;              //호스트 파일 경로
                string _sFileName = string.Empty;                   //로컬 파일명
                string _Parameter = string.Empty;

                //XML 파일을 저장할 로컬 PATH 없는경우 폴더 생성
                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // The name is built from the current time to the second, with a _ProdSearch.xml
                // suffix. This path is only passed to DelLocalXml below; it is not given to
                // GetGodo5MallXml.
                _host_file_name = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ProdSearch.xml";
                _host_file_path = m_XmlFilePath + "\\" + _host_file_name;
                // The search values are URL-encoded before going into the query string, so a name
                // containing & or = stays a single parameter value.
                _Parameter = String.Format(@"partner_key={0}&key={1}&goodsNm={2}&goodsNo={3}&goodsCd={4}"
                                            , _sPartner_key, _sApi_key, Uri.EscapeDataString(_sGoodsNm ?? string.Empty)
                                            , Uri.EscapeDataString(_sGoodsNo ?? string.Empty), Uri.EscapeDataString(_sGoodsCd ?? string.Empty));


                // GetGodo5MallXml receives the first argument 0 and the encoded query string, and
                // returns a local file path. An empty string is the only failure signal this
                // method checks before looking for the file.
                _sFileName = ModGodo5.GetGodo5MallXml(0, _Parameter);

                // On an empty result only the timestamped path is removed, and null is returned
                // without opening any XML.
                if (_sFileName == "")
                {
                    DelLocalXml(_host_file_path);
                    return dt_ProdSearch;
                }

                // A non-empty name that does not point to an existing file skips parsing entirely
                // and falls through to the deletes, so the method returns null.
                if (System.IO.File.Exists(_sFileName))
                {
                    System.Xml.XmlDocument _XmlDoc = new System.Xml.XmlDocument();
                    _XmlDoc.Load(_sFileName);

                    // GetElementsByTagName searches the whole document, so the first code element
                    // anywhere decides success, and only the exact text 000 counts. If the reply
                    // has no code element, the [0] lookup yields null, the InnerText access
                    // throws, and the catch returns null.
                    if (_XmlDoc.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                    {
                        // A successful reply with no goods_data elements leaves the table null
                        // instead of returning an empty table.
                        if (_XmlDoc.GetElementsByTagName("goods_data").Count > 0)
                        {
                            // Rows go into a copy of the table from GetGodo5ProdSerchEmptyTable,
                            // so its columns define the result and the getter's own table is not
                            // filled. Every column name assigned below must exist in it, or the
                            // assignment throws and the catch returns null.
                            dt_ProdSearch = GetGodo5ProdSerchEmptyTable().Copy();

                            // Each goods_data element found anywhere in the document becomes one
                            // or more rows, added in document order.
                            foreach (XmlElement _XeGoodsNode in _XmlDoc.GetElementsByTagName("goods_data"))
                            {
                                // This count also searches all descendants, so an optionData
                                // element nested at any depth inside the goods element counts as
                                // an option.
                                if (_XeGoodsNode.GetElementsByTagName("optionData").Count > 0)
                                {

                                    // One row is added per option. A goods element with three
                                    // optionData children gives three rows that repeat the same
                                    // goodsNo, goodsNm and prices and differ only in the option
                                    // columns.
                                    foreach (XmlElement _XeOptionNode in _XeGoodsNode.GetElementsByTagName("optionData"))
                                    {
                                        System.Data.DataRow NewRow = dt_ProdSearch.NewRow();

                                        /// data Get
                                        if ((_XeGoodsNode["goodsNo"] != null)) NewRow["goodsNo"] = _XeGoodsNode["goodsNo"].InnerText.ToString();
                                        // The element indexer returns the first child element with
                                        // that name, or null. A missing tag therefore leaves its
                                        // column at whatever the empty table provides instead of
                                        // throwing.
                                        if ((_XeGoodsNode["goodsNm"] != null)) NewRow["goodsNm"] = _XeGoodsNode["goodsNm"].InnerText.ToString();
                                        if ((_XeGoodsNode["goodsNmMain"] != null)) NewRow["goodsNmMain"] = _XeGoodsNode["goodsNmMain"].InnerText.ToString();
                                        if ((_XeGoodsNode["goodsCd"] != null)) NewRow["goodsCd"] = _XeGoodsNode["goodsCd"].InnerText.ToString();
                                        // The raw taxFreeFl text is passed to GetProdCodeName with
                                        // the column name as the key, and the result is stored in
                                        // place of the raw flag.
                                        if ((_XeGoodsNode["taxFreeFl"] != null)) NewRow["taxFreeFl"] = GetProdCodeName("taxFreeFl", _XeGoodsNode["taxFreeFl"].InnerText.ToString());
                                        // Stock and price texts go through GMod.ConvertToDouble,
                                        // so these columns hold converted numbers rather than the
                                        // reply's text.
                                        if ((_XeGoodsNode["totalStock"] != null)) NewRow["totalStock"] = GMod.ConvertToDouble(_XeGoodsNode["totalStock"].InnerText.ToString());
                                        if ((_XeGoodsNode["goodsPrice"] != null)) NewRow["goodsPrice"] = GMod.ConvertToDouble(_XeGoodsNode["goodsPrice"].InnerText.ToString());
                                        if ((_XeGoodsNode["fixedPrice"] != null)) NewRow["fixedPrice"] = GMod.ConvertToDouble(_XeGoodsNode["fixedPrice"].InnerText.ToString());
                                        if ((_XeGoodsNode["costPrice"] != null)) NewRow["costPrice"] = GMod.ConvertToDouble(_XeGoodsNode["costPrice"].InnerText.ToString());
                                        if ((_XeGoodsNode["optionFl"] != null)) NewRow["optionFl"] = _XeGoodsNode["optionFl"].InnerText.ToString();

                                        // From here on, the option columns are read from the
                                        // current optionData element, not from the goods element.
                                        if ((_XeOptionNode["sno"] != null)) NewRow["sno"] = _XeOptionNode["sno"].InnerText.ToString();
                                        if ((_XeOptionNode["optionValue1"] != null)) NewRow["optionValue1"] = _XeOptionNode["optionValue1"].InnerText.ToString();
                                        if ((_XeOptionNode["optionValue2"] != null)) NewRow["optionValue2"] = _XeOptionNode["optionValue2"].InnerText.ToString();
                                        if ((_XeOptionNode["optionValue3"] != null)) NewRow["optionValue3"] = _XeOptionNode["optionValue3"].InnerText.ToString();
                                        if ((_XeOptionNode["optionValue4"] != null)) NewRow["optionValue4"] = _XeOptionNode["optionValue4"].InnerText.ToString();
                                        if ((_XeOptionNode["optionValue5"] != null)) NewRow["optionValue5"] = _XeOptionNode["optionValue5"].InnerText.ToString();
                                        if ((_XeOptionNode["optionCode"] != null)) NewRow["optionCode"] = _XeOptionNode["optionCode"].InnerText.ToString();
                                        if ((_XeOptionNode["optionPrice"] != null)) NewRow["optionPrice"] = GMod.ConvertToDouble(_XeOptionNode["optionPrice"].InnerText.ToString());
                                        if ((_XeOptionNode["stockCnt"] != null)) NewRow["stockCnt"] = GMod.ConvertToDouble(_XeOptionNode["stockCnt"].InnerText.ToString());

                                        // NewRow only creates a row with the table's schema; the
                                        // row becomes part of the table only at this Add, after
                                        // all fields are set.
                                        dt_ProdSearch.Rows.Add(NewRow);
                                    }

                                }
                                else
                                {
                                    // A goods element without any optionData still yields exactly
                                    // one row, so items with no options are not dropped from the
                                    // result.
                                    System.Data.DataRow NewRow = dt_ProdSearch.NewRow();

                                    /// data Get
                                    if ((_XeGoodsNode["goodsNo"] != null)) NewRow["goodsNo"] = _XeGoodsNode["goodsNo"].InnerText.ToString();
                                    if ((_XeGoodsNode["goodsNm"] != null)) NewRow["goodsNm"] = _XeGoodsNode["goodsNm"].InnerText.ToString();
                                    if ((_XeGoodsNode["goodsNmMain"] != null)) NewRow["goodsNmMain"] = _XeGoodsNode["goodsNmMain"].InnerText.ToString();
                                    if ((_XeGoodsNode["goodsCd"] != null)) NewRow["goodsCd"] = _XeGoodsNode["goodsCd"].InnerText.ToString();
                                    if ((_XeGoodsNode["taxFreeFl"] != null)) NewRow["taxFreeFl"] = GetProdCodeName("taxFreeFl", _XeGoodsNode["taxFreeFl"].InnerText.ToString());
                                    if ((_XeGoodsNode["totalStock"] != null)) NewRow["totalStock"] = GMod.ConvertToDouble(_XeGoodsNode["totalStock"].InnerText.ToString());
                                    if ((_XeGoodsNode["goodsPrice"] != null)) NewRow["goodsPrice"] = GMod.ConvertToDouble(_XeGoodsNode["goodsPrice"].InnerText.ToString());
                                    if ((_XeGoodsNode["fixedPrice"] != null)) NewRow["fixedPrice"] = GMod.ConvertToDouble(_XeGoodsNode["fixedPrice"].InnerText.ToString());
                                    if ((_XeGoodsNode["costPrice"] != null)) NewRow["costPrice"] = GMod.ConvertToDouble(_XeGoodsNode["costPrice"].InnerText.ToString());
                                    if ((_XeGoodsNode["optionFl"] != null)) NewRow["optionFl"] = _XeGoodsNode["optionFl"].InnerText.ToString();

                                    // In this branch the option columns are looked up directly on
                                    // the goods element. Any the goods element lacks stay unset,
                                    // unlike GodoProdSearchTotal, which fills them with empty text
                                    // and 0.
                                    if ((_XeGoodsNode["sno"] != null)) NewRow["sno"] = _XeGoodsNode["sno"].InnerText.ToString();
                                    if ((_XeGoodsNode["optionValue1"] != null)) NewRow["optionValue1"] = _XeGoodsNode["optionValue1"].InnerText.ToString();
                                    if ((_XeGoodsNode["optionValue2"] != null)) NewRow["optionValue2"] = _XeGoodsNode["optionValue2"].InnerText.ToString();
                                    if ((_XeGoodsNode["optionValue3"] != null)) NewRow["optionValue3"] = _XeGoodsNode["optionValue3"].InnerText.ToString();
                                    if ((_XeGoodsNode["optionValue4"] != null)) NewRow["optionValue4"] = _XeGoodsNode["optionValue4"].InnerText.ToString();
                                    if ((_XeGoodsNode["optionValue5"] != null)) NewRow["optionValue5"] = _XeGoodsNode["optionValue5"].InnerText.ToString();
                                    if ((_XeGoodsNode["optionCode"] != null)) NewRow["optionCode"] = _XeGoodsNode["optionCode"].InnerText.ToString();
                                    if ((_XeGoodsNode["optionPrice"] != null)) NewRow["optionPrice"] = GMod.ConvertToDouble(_XeGoodsNode["optionPrice"].InnerText.ToString());
                                    if ((_XeGoodsNode["stockCnt"] != null)) NewRow["stockCnt"] = GMod.ConvertToDouble(_XeGoodsNode["stockCnt"].InnerText.ToString());

                                    dt_ProdSearch.Rows.Add(NewRow);
                                }

                            }
                        }
                    }
                    else
                    {
                        // With _bMsgYn set, the first msg element's text is shown in a blocking
                        // message box captioned Resources.Str01055. A reply with no msg element
                        // makes this line throw, and the catch returns null.
                        if (_bMsgYn) System.Windows.MessageBox.Show(_XmlDoc.GetElementsByTagName("msg")[0].InnerText.ToString(), Resources.Str01055);
                        dt_ProdSearch = null;
                    }
                }

                // Both the timestamped path and the downloaded file are removed before returning,
                // for success and error-coded replies alike. After an exception, neither delete
                // runs.
                DelLocalXml(_host_file_path);
                DelLocalXml(_sFileName);
                return dt_ProdSearch;

            }
            catch (System.Exception ex)
            {
                // Any exception, including one from DelLocalXml, ends here as null, and no message
                // is shown even when _bMsgYn is true.
                return null;
            }
        }



        /// <summary>
        /// 상품리스트(총 판매가,마일리지 할인가 포함)조회
        /// </summary>
        /// <param name="_bMsgYn">메세지 창에 띄울지 여부</param>
        /// <returns></returns>
        public static System.Data.DataTable GodoProdSearchTotal(string _sPartner_key, string _sApi_key
                                                        , string _sGoodsNm = "", string _sGoodsNo = "", string _sGoodsCd = "", string _sDateType = "", string _sStartDate = ""
                                                        , string _sEndDate = "", bool _bMsgYn = false, int _iNum = 1)
        {

            // Follows the same fetch, check and cleanup steps as GodoProdSearch, but with a wider
            // column set, an optional date filter and a page number in the query.
            try
            {
                System.Data.DataTable dt_ProdSearch = null;

                string _host_file_name = string.Empty;              //호스트 파일명
                string _host_file_path = string.Empty;              //호스트 파일 경로
                string _sFileName = string.Empty;                   //로컬 파일명
                string _Parameter = string.Empty;

                //XML 파일을 저장할 로컬 PATH 없는경우 폴더 생성
                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                _host_file_name = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ProdSearch.xml";
                _host_file_path = m_XmlFilePath + "\\" + _host_file_name;

                // Only an exactly empty _sDateType drops the date filter. A null _sDateType is not
                // equal to string.Empty, so it takes the dated branch, where String.Format writes
                // null arguments as empty text.
                if (_sDateType == string.Empty)
                {
                    // _iNum is sent as the page parameter, so the default of 1 requests the first
                    // page. The name, number and code values are URL-encoded, while partner_key
                    // and key are inserted as given.
                    _Parameter = String.Format(@"partner_key={0}&key={1}&goodsNm={2}&goodsNo={3}&goodsCd={4}&page={5}"
                                           , _sPartner_key, _sApi_key, Uri.EscapeDataString(_sGoodsNm ?? string.Empty), Uri.EscapeDataString(_sGoodsNo ?? string.Empty), Uri.EscapeDataString(_sGoodsCd ?? string.Empty), _iNum);
                }
                else
                {
                    // The three date values appear only in this form, placed between goodsCd and
                    // page. page stays the last parameter in both forms.
                    _Parameter = String.Format(@"partner_key={0}&key={1}&goodsNm={2}&goodsNo={3}&goodsCd={4}&searchDateType={5}&startDate={6}&endDate={7}&page={8}"
                                           , _sPartner_key, _sApi_key, Uri.EscapeDataString(_sGoodsNm ?? string.Empty), Uri.EscapeDataString(_sGoodsNo ?? string.Empty), Uri.EscapeDataString(_sGoodsCd ?? string.Empty), _sDateType, _sStartDate, _sEndDate, _iNum);
                }

              

                // The call uses the same first argument 0 as GodoProdSearch. The two methods
                // differ in the query text they send and in which columns they read from the
                // reply.
                _sFileName = ModGodo5.GetGodo5MallXml(0 , _Parameter);

                if (_sFileName == "")
                {
                    DelLocalXml(_host_file_path);
                    return dt_ProdSearch;
                }

                if (System.IO.File.Exists(_sFileName))
                {
                    System.Xml.XmlDocument _XmlDoc = new System.Xml.XmlDocument();
                    _XmlDoc.Load(_sFileName);

                    // As in GodoProdSearch, rows are built only when the first code element
                    // anywhere in the reply reads exactly 000.
                    if (_XmlDoc.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                    {
                        if (_XmlDoc.GetElementsByTagName("goods_data").Count > 0)
                        {
                            // Rows go into a copy of the table from
                            // GetGodo5ProdTotalSerchEmptyTable, which must define every column
                            // assigned below, including the display, sell and option flags.
                            dt_ProdSearch = GetGodo5ProdTotalSerchEmptyTable().Copy();

                            foreach (XmlElement _XeGoodsNode in _XmlDoc.GetElementsByTagName("goods_data"))
                            {
                                if (_XeGoodsNode.GetElementsByTagName("optionData").Count > 0)
                                {
                                    // Each optionData element yields its own row that repeats the
                                    // goods columns. For example, two options give two rows with
                                    // identical goodsNo and goodsPrice but different sno and
                                    // optionValue columns.
                                    foreach (XmlElement _XeOptionNode in _XeGoodsNode.GetElementsByTagName("optionData"))
                                    {
                                        System.Data.DataRow NewRow = dt_ProdSearch.NewRow();

                                        /// data Get
                                        if ((_XeGoodsNode["goodsNo"] != null)) NewRow["goodsNo"] = _XeGoodsNode["goodsNo"].InnerText.ToString();
                                        if ((_XeGoodsNode["goodsNm"] != null)) NewRow["goodsNm"] = _XeGoodsNode["goodsNm"].InnerText.ToString();
                                        if ((_XeGoodsNode["goodsNmMain"] != null)) NewRow["goodsNmMain"] = _XeGoodsNode["goodsNmMain"].InnerText.ToString();
                                        // The PC and mobile display and sell flags are each passed
                                        // to GetProdCodeName with their own column name, and its
                                        // result is stored instead of the raw value.
                                        if ((_XeGoodsNode["goodsDisplayFl"] != null)) NewRow["goodsDisplayFl"] = GetProdCodeName("goodsDisplayFl", _XeGoodsNode["goodsDisplayFl"].InnerText.ToString());
                                        if ((_XeGoodsNode["goodsDisplayMobileFl"] != null)) NewRow["goodsDisplayMobileFl"] = GetProdCodeName("goodsDisplayMobileFl", _XeGoodsNode["goodsDisplayMobileFl"].InnerText.ToString());
                                        if ((_XeGoodsNode["goodsSellFl"] != null)) NewRow["goodsSellFl"] = GetProdCodeName("goodsSellFl", _XeGoodsNode["goodsSellFl"].InnerText.ToString());
                                        if ((_XeGoodsNode["goodsSellMobileFl"] != null)) NewRow["goodsSellMobileFl"] = GetProdCodeName("goodsSellMobileFl", _XeGoodsNode["goodsSellMobileFl"].InnerText.ToString());
                                        if ((_XeGoodsNode["goodsCd"] != null)) NewRow["goodsCd"] = _XeGoodsNode["goodsCd"].InnerText.ToString();
                                        if ((_XeGoodsNode["makerNm"] != null)) NewRow["makerNm"] = _XeGoodsNode["makerNm"].InnerText.ToString();
                                        if ((_XeGoodsNode["originNm"] != null)) NewRow["originNm"] = _XeGoodsNode["originNm"].InnerText.ToString();
                                        if ((_XeGoodsNode["goodsModelNo"] != null)) NewRow["goodsModelNo"] = _XeGoodsNode["goodsModelNo"].InnerText.ToString();
                                        // Date-like fields such as makeYmd, launchYmd and the
                                        // effective range are stored as the reply's text, with no
                                        // conversion.
                                        if ((_XeGoodsNode["makeYmd"] != null)) NewRow["makeYmd"] = _XeGoodsNode["makeYmd"].InnerText.ToString();
                                        if ((_XeGoodsNode["launchYmd"] != null)) NewRow["launchYmd"] = _XeGoodsNode["launchYmd"].InnerText.ToString();
                                        if ((_XeGoodsNode["effectiveStartYmd"] != null)) NewRow["effectiveStartYmd"] = _XeGoodsNode["effectiveStartYmd"].InnerText.ToString();
                                        if ((_XeGoodsNode["effectiveEndYmd"] != null)) NewRow["effectiveEndYmd"] = _XeGoodsNode["effectiveEndYmd"].InnerText.ToString();
                                        if ((_XeGoodsNode["taxFreeFl"] != null)) NewRow["taxFreeFl"] = GetProdCodeName("taxFreeFl", _XeGoodsNode["taxFreeFl"].InnerText.ToString());
                                        // totalStock and the three prices are converted with
                                        // GMod.ConvertToDouble, while stockFl and soldOutFl are
                                        // mapped through GetProdCodeName.
                                        if ((_XeGoodsNode["totalStock"] != null)) NewRow["totalStock"] = GMod.ConvertToDouble(_XeGoodsNode["totalStock"].InnerText.ToString());
                                        if ((_XeGoodsNode["stockFl"] != null)) NewRow["stockFl"] = GetProdCodeName("stockFl", _XeGoodsNode["stockFl"].InnerText.ToString());
                                        if ((_XeGoodsNode["soldOutFl"] != null)) NewRow["soldOutFl"] = GetProdCodeName("soldOutFl", _XeGoodsNode["soldOutFl"].InnerText.ToString());
                                        if ((_XeGoodsNode["goodsPrice"] != null)) NewRow["goodsPrice"] = GMod.ConvertToDouble(_XeGoodsNode["goodsPrice"].InnerText.ToString());
                                        if ((_XeGoodsNode["fixedPrice"] != null)) NewRow["fixedPrice"] = GMod.ConvertToDouble(_XeGoodsNode["fixedPrice"].InnerText.ToString());
                                        if ((_XeGoodsNode["costPrice"] != null)) NewRow["costPrice"] = GMod.ConvertToDouble(_XeGoodsNode["costPrice"].InnerText.ToString());

                                        // From here on, the values come from the current
                                        // optionData element rather than the goods element.
                                        if ((_XeOptionNode["sno"] != null)) NewRow["sno"] = _XeOptionNode["sno"].InnerText.ToString();
                                        if ((_XeOptionNode["optionValue1"] != null)) NewRow["optionValue1"] = _XeOptionNode["optionValue1"].InnerText.ToString();
                                        if ((_XeOptionNode["optionValue2"] != null)) NewRow["optionValue2"] = _XeOptionNode["optionValue2"].InnerText.ToString();
                                        if ((_XeOptionNode["optionValue3"] != null)) NewRow["optionValue3"] = _XeOptionNode["optionValue3"].InnerText.ToString();
                                        if ((_XeOptionNode["optionValue4"] != null)) NewRow["optionValue4"] = _XeOptionNode["optionValue4"].InnerText.ToString();
                                        if ((_XeOptionNode["optionValue5"] != null)) NewRow["optionValue5"] = _XeOptionNode["optionValue5"].InnerText.ToString();
                                        if ((_XeOptionNode["optionCode"] != null)) NewRow["optionCode"] = _XeOptionNode["optionCode"].InnerText.ToString();
                                        if ((_XeOptionNode["optionPrice"] != null)) NewRow["optionPrice"] = GMod.ConvertToDouble(_XeOptionNode["optionPrice"].InnerText.ToString());
                                        if ((_XeOptionNode["stockCnt"] != null)) NewRow["stockCnt"] = GMod.ConvertToDouble(_XeOptionNode["stockCnt"].InnerText.ToString());
                                        // optionViewFl and optionSellFl are the only option values
                                        // mapped through GetProdCodeName; the other option fields
                                        // are stored as text or numbers.
                                        if ((_XeOptionNode["optionViewFl"] != null)) NewRow["optionViewFl"] = GetProdCodeName("optionViewFl", _XeOptionNode["optionViewFl"].InnerText.ToString());
                                        if ((_XeOptionNode["optionSellFl"] != null)) NewRow["optionSellFl"] = GetProdCodeName("optionSellFl", _XeOptionNode["optionSellFl"].InnerText.ToString());

                                        dt_ProdSearch.Rows.Add(NewRow);
                                    }

                                }
                                else
                                {
                                    // A goods element without optionData still produces one row,
                                    // carrying the same goods columns as the option rows above.
                                    System.Data.DataRow NewRow = dt_ProdSearch.NewRow();

                                    /// data Get
                                    if ((_XeGoodsNode["goodsNo"] != null)) NewRow["goodsNo"] = _XeGoodsNode["goodsNo"].InnerText.ToString();
                                    if ((_XeGoodsNode["goodsNm"] != null)) NewRow["goodsNm"] = _XeGoodsNode["goodsNm"].InnerText.ToString();
                                    if ((_XeGoodsNode["goodsNmMain"] != null)) NewRow["goodsNmMain"] = _XeGoodsNode["goodsNmMain"].InnerText.ToString();
                                    if ((_XeGoodsNode["goodsDisplayFl"] != null)) NewRow["goodsDisplayFl"] = GetProdCodeName("goodsDisplayFl", _XeGoodsNode["goodsDisplayFl"].InnerText.ToString());
                                    if ((_XeGoodsNode["goodsDisplayMobileFl"] != null)) NewRow["goodsDisplayMobileFl"] = GetProdCodeName("goodsDisplayMobileFl", _XeGoodsNode["goodsDisplayMobileFl"].InnerText.ToString());
                                    if ((_XeGoodsNode["goodsSellFl"] != null)) NewRow["goodsSellFl"] = GetProdCodeName("goodsSellFl", _XeGoodsNode["goodsSellFl"].InnerText.ToString());
                                    if ((_XeGoodsNode["goodsSellMobileFl"] != null)) NewRow["goodsSellMobileFl"] = GetProdCodeName("goodsSellMobileFl", _XeGoodsNode["goodsSellMobileFl"].InnerText.ToString());
                                    if ((_XeGoodsNode["goodsCd"] != null)) NewRow["goodsCd"] = _XeGoodsNode["goodsCd"].InnerText.ToString();
                                    if ((_XeGoodsNode["makerNm"] != null)) NewRow["makerNm"] = _XeGoodsNode["makerNm"].InnerText.ToString();
                                    if ((_XeGoodsNode["originNm"] != null)) NewRow["originNm"] = _XeGoodsNode["originNm"].InnerText.ToString();
                                    if ((_XeGoodsNode["goodsModelNo"] != null)) NewRow["goodsModelNo"] = _XeGoodsNode["goodsModelNo"].InnerText.ToString();
                                    if ((_XeGoodsNode["makeYmd"] != null)) NewRow["makeYmd"] = _XeGoodsNode["makeYmd"].InnerText.ToString();
                                    if ((_XeGoodsNode["launchYmd"] != null)) NewRow["launchYmd"] = _XeGoodsNode["launchYmd"].InnerText.ToString();
                                    if ((_XeGoodsNode["effectiveStartYmd"] != null)) NewRow["effectiveStartYmd"] = _XeGoodsNode["effectiveStartYmd"].InnerText.ToString();
                                    if ((_XeGoodsNode["effectiveEndYmd"] != null)) NewRow["effectiveEndYmd"] = _XeGoodsNode["effectiveEndYmd"].InnerText.ToString();
                                    if ((_XeGoodsNode["taxFreeFl"] != null)) NewRow["taxFreeFl"] = GetProdCodeName("taxFreeFl", _XeGoodsNode["taxFreeFl"].InnerText.ToString());
                                    if ((_XeGoodsNode["totalStock"] != null)) NewRow["totalStock"] = GMod.ConvertToDouble(_XeGoodsNode["totalStock"].InnerText.ToString());
                                    if ((_XeGoodsNode["stockFl"] != null)) NewRow["stockFl"] = GetProdCodeName("stockFl", _XeGoodsNode["stockFl"].InnerText.ToString());
                                    if ((_XeGoodsNode["soldOutFl"] != null)) NewRow["soldOutFl"] = GetProdCodeName("soldOutFl", _XeGoodsNode["soldOutFl"].InnerText.ToString());
                                    if ((_XeGoodsNode["goodsPrice"] != null)) NewRow["goodsPrice"] = GMod.ConvertToDouble(_XeGoodsNode["goodsPrice"].InnerText.ToString());
                                    if ((_XeGoodsNode["fixedPrice"] != null)) NewRow["fixedPrice"] = GMod.ConvertToDouble(_XeGoodsNode["fixedPrice"].InnerText.ToString());
                                    if ((_XeGoodsNode["costPrice"] != null)) NewRow["costPrice"] = GMod.ConvertToDouble(_XeGoodsNode["costPrice"].InnerText.ToString());

                                    // Unlike GodoProdSearch, the option columns here are not read
                                    // from the goods element. Text columns are set to empty text
                                    // and the two numeric ones to 0, so rows without options hold
                                    // definite values instead of unset ones.
                                    NewRow["sno"] = string.Empty;
                                    NewRow["optionValue1"] = string.Empty;
                                    NewRow["optionValue2"] = string.Empty;
                                    NewRow["optionValue3"] = string.Empty;
                                    NewRow["optionValue4"] = string.Empty;
                                    NewRow["optionValue5"] = string.Empty;
                                    NewRow["optionCode"] = string.Empty;
                                    NewRow["optionPrice"] = 0;
                                    NewRow["stockCnt"] = 0;
                                    NewRow["optionViewFl"] = string.Empty;
                                    NewRow["optionSellFl"] = string.Empty;

                                    dt_ProdSearch.Rows.Add(NewRow);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With _bMsgYn set, the first msg text is shown under the
                        // Resources.Str01055 caption. A reply without a msg element throws here
                        // and ends in the catch.
                        if (_bMsgYn) System.Windows.MessageBox.Show(_XmlDoc.GetElementsByTagName("msg")[0].InnerText.ToString(), Resources.Str01055);
                        dt_ProdSearch = null;
                    }
                }

                // Both files are removed on this path whether rows were built or not. After an
                // exception neither delete runs.
                DelLocalXml(_host_file_path);
                DelLocalXml(_sFileName);
                return dt_ProdSearch;
            }
            catch
            {
                // Any failure returns null, the same value used for an error code or an empty
                // result, and no message is shown.
                return null;
            }
        }

        /// <summary>
        /// 상품리스트(총 판매가,마일리지 할인가 포함)조회 - PageCnt
        /// </summary>
        /// <param name="_bMsgYn">메세지 창에 띄울지 여부</param>
        /// <returns></returns>
        public static int GodoProdSearchTotal_PageCnt(string _sPartner_key, string _sApi_key
                                                        , string _sGoodsNm = "", string _sGoodsNo = "", string _sGoodsCd = "", string _sDateType = "", string _sStartDate = ""
                                                        , string _sEndDate = "", bool _bMsgYn = false, int _iNum = 1)
        {
            // Builds the same query as GodoProdSearchTotal for the given page and returns only the
            // max_page number from the reply, or 0 on every failure path.
            try
            {
                // Stays 0 for an empty file name, a missing file or an error code, so a 0 result
                // cannot be told apart from a reply that truly reports 0 pages.
                int iCnt = 0;

                string _host_file_name = string.Empty;              //호스트 파일명
                string _host_file_path = string.Empty;              //호스트 파일 경로
                string _sFileName = string.Empty;                   //로컬 파일명
                string _Parameter = string.Empty;

                //XML 파일을 저장할 로컬 PATH 없는경우 폴더 생성
                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                _host_file_name = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_ProdSearch.xml";
                _host_file_path = m_XmlFilePath + "\\" + _host_file_name;

                // Applies the same empty-versus-null rule for _sDateType as GodoProdSearchTotal,
                // so the same arguments given to both methods produce the same query text.
                if (_sDateType == string.Empty)
                {
                    _Parameter = String.Format(@"partner_key={0}&key={1}&goodsNm={2}&goodsNo={3}&goodsCd={4}&page={5}"
                                            , _sPartner_key, _sApi_key, Uri.EscapeDataString(_sGoodsNm ?? string.Empty), Uri.EscapeDataString(_sGoodsNo ?? string.Empty), Uri.EscapeDataString(_sGoodsCd ?? string.Empty), _iNum);
                }
                else
                {
                    _Parameter = String.Format(@"partner_key={0}&key={1}&goodsNm={2}&goodsNo={3}&goodsCd={4}&searchDateType={5}&startDate={6}&endDate={7}&page={8}"
                                           , _sPartner_key, _sApi_key, Uri.EscapeDataString(_sGoodsNm ?? string.Empty), Uri.EscapeDataString(_sGoodsNo ?? string.Empty), Uri.EscapeDataString(_sGoodsCd ?? string.Empty), _sDateType, _sStartDate, _sEndDate, _iNum);
                }



                // The same call shape as the other queries: first argument 0, and an empty return
                // is treated as failure.
                _sFileName = ModGodo5.GetGodo5MallXml(0, _Parameter);

                if (_sFileName == "")
                {
                    DelLocalXml(_host_file_path);
                    return iCnt;
                }

                if (System.IO.File.Exists(_sFileName))
                {
                    System.Xml.XmlDocument _XmlDoc = new System.Xml.XmlDocument();
                    _XmlDoc.Load(_sFileName);

                    // Only a first code element reading exactly 000 lets max_page be read.
                    if (_XmlDoc.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                    {
                        // max_page must parse as an int. Text 7 gives 7, while empty, decimal or
                        // out-of-range text throws, and a missing element makes the [0] lookup
                        // null; each of these cases ends in the catch with 0.
                        iCnt = int.Parse(_XmlDoc.GetElementsByTagName("max_page")[0].InnerText.ToString());
                    }
                    else
                    {
                        // An error code leaves iCnt at 0, and the msg text is shown only when
                        // _bMsgYn is set.
                        if (_bMsgYn) System.Windows.MessageBox.Show(_XmlDoc.GetElementsByTagName("msg")[0].InnerText.ToString(), Resources.Str01055);
                    }
                }

                // Both the timestamped path and the downloaded reply are deleted before the count
                // is returned.
                DelLocalXml(_host_file_path);
                DelLocalXml(_sFileName);
                return iCnt;
            }
            catch
            {
                // Returns 0 with no message for any exception, including a max_page value that
                // cannot be parsed.
                return 0;
            }
        }
    }
}
