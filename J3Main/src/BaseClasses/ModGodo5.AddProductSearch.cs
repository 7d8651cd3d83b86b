/*
 * Fetches add-on goods records from an online mall API over HTTP GET and turns the XML replies
 * into DataTables for the POS. GetGodo5MallXml picks an endpoint by a numeric type, saves the raw
 * reply to a timestamped file under m_XmlFilePath and returns that file's path, or an empty string
 * on failure. The three public search methods build a query string, call it with type 5, load the
 * saved file as XML, map each goods_data element to a row, and then delete the file. The
 * Empty-table builders define the column sets those rows are written into, plus category and
 * order-header shapes.
 */
using J3Main;
using MjLib;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;

namespace J3Main.BaseClasses
{
    // 포스 메인(J3Main) 프로젝트 전용 공용 모듈 입니다.
    public static partial class ModGodo5
    {
        /// <summary>
        /// Sends one GET request and stores the reply on disk, returning the stored file's full
        /// path, or an empty string after showing a message box. Callers must treat an empty return
        /// as failure and pass a query string without a leading question mark, because the method
        /// appends it directly after the endpoint's '?'.
        /// </summary>
        private static string GetGodo5MallXml(int isType, string _sParam)
        {
            // Stays empty until the reply has been written, so every failure path ends up
            // returning an empty string.
            string sRetXmlFilePath = string.Empty;
            string php_Url = string.Empty;
            string sXmlFileName = string.Empty;


            // Each case sets the endpoint and the suffix of the saved file name, so different
            // request kinds never share a file name. An isType outside 0 to 8 leaves php_Url
            // empty, so WebRequest.Create throws and the catch below shows the message and returns
            // an empty string.
            switch (isType)
            {
                case 0:
                    //상품검색  - 05
                    if (GVar.License.RegisterID == "tkekcomtest")
                    {
                        php_Url = "http://sbopenhub.godo.co.kr/godomall5/goods/Goods_Search.php?";
                    }
                    else
                    {
                        php_Url = "https://openhub.godo.co.kr/godomall5/goods/Goods_Search.php?";
                    }

                    // The caller's parameters are appended as is. Any encoding of values, such as
                    // the escaped goodsNm in the paged search, has to happen before this call.
                    php_Url += _sParam;
                    // The suffix is joined to a timestamp at save time. For example, type 5
                    // produces a name ending in _AddProdSearch_R.xml.
                    sXmlFileName = "_ProdSearch_R.xml";

                    break;
                case 1:
                    //주문검색  - 06
                    if (GVar.License.RegisterID == "tkekcomtest")
                    {
                        php_Url = "http://sbopenhub.godo.co.kr/godomall5/order/Order_Search.php?";
                    }
                    else
                    {
                        php_Url = "https://openhub.godo.co.kr/godomall5/order/Order_Search.php?";
                    }

                    php_Url += _sParam;
                    sXmlFileName = "_OrderSearch_R.xml";

                    break;

                case 2:
                    //코드생성  - 07
                    if (GVar.License.RegisterID == "tkekcomtest")
                    {
                        php_Url = "http://sbopenhub.godo.co.kr/godomall5/common/Code_Search.php?";
                    }
                    else
                    {
                        php_Url = "https://openhub.godo.co.kr/godomall5/common/Code_Search.php?";
                    }
                    php_Url += _sParam;
                    sXmlFileName = "_CodeSearch_R.xml";
                    break;

                case 3:
                    //재고잔여 수량 업데이트
                    if (GVar.License.RegisterID == "tkekcomtest")
                    {
                        php_Url = "http://sbopenhub.godo.co.kr/godomall5/goods/Goods_Stock.php?";
                    }
                    else
                    {
                        php_Url = "https://openhub.godo.co.kr/godomall5/goods/Goods_Stock.php?";
                    }
                    php_Url += _sParam;
                    sXmlFileName = "_ProdUpdate_R.xml";
                    break;

                case 4:
                    //주문상태 업데이트  - 06
                    if (GVar.License.RegisterID == "tkekcomtest")
                    {
                        php_Url = "http://sbopenhub.godo.co.kr/godomall5/order/Order_Status.php?";
                    }
                    else
                    {
                        php_Url = "https://openhub.godo.co.kr/godomall5/order/Order_Status.php?";
                    }
                    php_Url += _sParam;
                    sXmlFileName = "_OrderUpdate_R.xml";
                    break;

                case 5:
                    //상품추가항목 조회
                    if (GVar.License.RegisterID == "tkekcomtest")
                    {
                        php_Url = "http://sbopenhub.godo.co.kr/godomall5/goods/Goods_Add_Search.php?";
                    }
                    else
                    {
                        php_Url = "https://openhub.godo.co.kr/godomall5/goods/Goods_Add_Search.php?";
                    }
                    php_Url += _sParam;
                    sXmlFileName = "_AddProdSearch_R.xml";
                    break;

                case 6:
                    //상품생성  - 05
                    if (GVar.License.RegisterID == "tkekcomtest")
                    {
                        php_Url = "http://sbopenhub.godo.co.kr/godomall5/goods/Goods_Insert.php?";
                    }
                    else
                    {
                        php_Url = "https://openhub.godo.co.kr/godomall5/goods/Goods_Insert.php?";
                    }

                    php_Url += _sParam;
                    sXmlFileName = "_ProdInsert_R.xml";

                    break;

                case 7:   // 카테고리 검색
                    if (GVar.License.RegisterID == "tkekcomtest")
                    {
                        php_Url = "http://sbopenhub.godo.co.kr/godomall5/goods/Category_Search.php?";
                    }
                    else
                    {
                        php_Url = "https://openhub.godo.co.kr/godomall5/goods/Category_Search.php?";
                    }

                    php_Url += _sParam;
                    sXmlFileName = "_Category_Search_R.xml";

                    break;

                case 8:   // 상품 정보(상품보충재고)  수정
                    if (GVar.License.RegisterID == "tkekcomtest")
                    {
                        php_Url = "http://sbopenhub.godo.co.kr/godomall5/goods/Goods_Update.php?";
                    }
                    else
                    {
                        php_Url = "https://openhub.godo.co.kr/godomall5/goods/Goods_Update.php?";
                    }

                    php_Url += _sParam;
                    sXmlFileName = "_Goods_Update_R.xml";

                    break;
            }

            try
            {


                // Combines three SecurityProtocolType flags with bitwise OR and assigns them to
                // the process-wide ServicePointManager, so the setting also applies to any later
                // request made in the process.
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)(12288 | 3072 | 768);
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(php_Url);
                httpRequest.Method = "GET";
                // GetResponse throws WebException for failed connections and error status codes,
                // and that exception lands in the catch below rather than producing a file.
                HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                Stream responseStream = httpResponse.GetResponseStream();
                // Because detectEncodingFromByteOrderMarks is true, a byte order mark in the reply
                // overrides the UTF-8 default.
                StreamReader responseStreamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"), true);
                string strResponse = responseStreamReader.ReadToEnd();

                // Only U+0008 is removed. XML 1.0 forbids that character, so XmlDocument.Load in
                // the callers would otherwise fail on replies that contain it.
                strResponse = strResponse.Replace("\b", "");  // DC타입 값에 제어문자가 존재하여 에러 발생하여 추가 함

                // The timestamp has one-second resolution, so two calls of the same type within
                // the same second write to the same path and the later reply replaces the earlier
                // one.
                sRetXmlFilePath = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + sXmlFileName;

                // Writes the reply text as UTF-8, replacing any existing file at that path, so the
                // callers can load it with XmlDocument.Load.
                File.WriteAllText(sRetXmlFilePath, strResponse, Encoding.GetEncoding("utf-8"));

                if (File.Exists(sRetXmlFilePath) == false)
                {
                    MessageBox.Show("고도몰5 서버에서 결과값을 받아오지 못했습니다.\n잠시후 다시 시도하여 주십시오.", Properties.Resources.Str01055);
                    return "";
                }

            }
            catch (Exception ex)
            {
                // Transport and file errors always show a message box here. The callers' _bMsgYn
                // flag cannot suppress them, because it only controls API error messages.
                MessageBox.Show(ex.Message, Properties.Resources.Str01055);
                return "";
            }

            return sRetXmlFilePath;
        }




        // 추가 옵션 코드 조회
        public static DataTable GodoAddProdSearchTotal(string _sPartner_key, string _sApi_key, string _sGoodsNm = "", string _sAddGoodsNo = "", bool _bMsgYn = false, int _iNum = 1)
        {
            // Runs one page of the add-on goods search and returns rows in the
            // GetGodo5ProdTotalSerchEmptyTable shape. It returns null when the request fails, when
            // code is not 000, when total is 0 or no goods_data exists, or when any exception is
            // thrown.
            try
            {
                // Stays null unless at least one goods_data element is found, so callers must test
                // for null rather than for an empty table.
                DataTable tblRetTable = null;
                string sLocalXMLFileName = string.Empty;
                string sLocalXMLFilePath = string.Empty;
                string sLocalRetXML = string.Empty;
                string sSearch = string.Empty;

                // The folder must exist before GetGodo5MallXml writes its reply into it. Otherwise
                // File.WriteAllText throws and the request counts as failed.
                FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // 임시파일 경로 / 파일명 적용
                sLocalXMLFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_AddProdSearch.xml";
                sLocalXMLFilePath = m_XmlFilePath + "\\" + sLocalXMLFileName;

                // Search terms are URL-encoded into the query, so a goods name containing '&' or
                // '=' stays a single parameter value. page is 1-based, with 1 as the default.
                sSearch = string.Format("partner_key={0}&key={1}&goodsNm={2}&addGoodsNo={3}&page={4}", _sPartner_key, _sApi_key, Uri.EscapeDataString(_sGoodsNm ?? string.Empty), Uri.EscapeDataString(_sAddGoodsNo ?? string.Empty), _iNum);

                // Type 5 selects the add-on goods search endpoint and the _AddProdSearch_R.xml
                // file suffix.
                sLocalRetXML = GetGodo5MallXml(5, sSearch);      // 55 => 05 추가 옵션 코드 조회
                // An empty path means GetGodo5MallXml has already shown its own message, so this
                // method returns null without showing another.
                if (sLocalRetXML == "")
                {
                    DelLocalXml(sLocalXMLFilePath);
                    return tblRetTable;
                }

                if (File.Exists(sLocalRetXML))
                {
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.Load(sLocalRetXML);

                    // Only the first code element is read, and 000 counts as success. If the reply
                    // has no code element, the indexer yields null, the property access throws,
                    // and the outer catch returns null.
                    if (xmlDoc.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                    {
                        // ConvertToInt is applied to the total text, and the rows are built only
                        // when the result is above 0. Otherwise the table stays null.
                        if (GMod.ConvertToInt(xmlDoc.GetElementsByTagName("total")[0].InnerText.ToString()) > 0)
                        {
                            if (xmlDoc.GetElementsByTagName("goods_data").Count > 0)
                            {
                                // Copy of a freshly built empty table gives a table with the same
                                // columns and no rows.
                                tblRetTable = GetGodo5ProdTotalSerchEmptyTable().Copy();

                                // Each goods_data element becomes exactly one row, in document
                                // order. The method makes no check for duplicate addGoodsNo
                                // values.
                                foreach (System.Xml.XmlElement xmlNode in xmlDoc.GetElementsByTagName("goods_data"))
                                {
                                    DataRow noRow = tblRetTable.NewRow();

                                    // The add-on goods number fills both goodsNo and goodsCd, so
                                    // both columns hold the same identifier in this table.
                                    if (xmlNode["addGoodsNo"] != null)
                                        noRow["goodsNo"] = xmlNode["addGoodsNo"].InnerText.ToString();
                                    if (xmlNode["goodsNm"] != null)
                                        noRow["goodsNm"] = xmlNode["goodsNm"].InnerText.ToString();

                                    // goodsNm is copied into goodsNmMain too, so the two name
                                    // columns match for add-on goods rows.
                                    if (xmlNode["goodsNm"] != null)
                                        noRow["goodsNmMain"] = xmlNode["goodsNm"].InnerText.ToString();

                                    // The four display and sell flags are set to a fixed
                                    // placeholder text and are not read from the XML.
                                    noRow["goodsDisplayFl"] = "상태값없음";
                                    noRow["goodsDisplayMobileFl"] = "상태값없음";
                                    noRow["goodsSellFl"] = "상태값없음";
                                    noRow["goodsSellMobileFl"] = "상태값없음";

                                    noRow["goodsCd"] = xmlNode["addGoodsNo"].InnerText.ToString();
                                    if (xmlNode["makerNm"] != null)
                                        noRow["makerNm"] = xmlNode["makerNm"].InnerText.ToString();

                                    // These columns get empty strings, not DBNull, so readers can
                                    // treat them as strings without null checks.
                                    noRow["originNm"] = "";
                                    noRow["goodsModelNo"] = "";
                                    noRow["makeYmd"] = "";
                                    noRow["launchYmd"] = "";
                                    noRow["effectiveStartYmd"] = "";
                                    noRow["effectiveEndYmd"] = "";

                                    noRow["taxFreeFl"] = "";// 세금
                                    // The reply's stockCnt goes into totalStock, while the
                                    // stockCnt column of the row is set to 0 further down. If the
                                    // element is missing, totalStock stays DBNull.
                                    if (xmlNode["stockCnt"] != null)
                                        noRow["totalStock"] = GMod.ConvertToDouble(xmlNode["stockCnt"].InnerText.ToString());

                                    noRow["stockFl"] = "상태값없음";

                                    // The raw soldOutFl value is passed to GetProdCodeName under
                                    // the key soldOutFl, and its return value is stored, not the
                                    // raw value.
                                    if (xmlNode["soldOutFl"] != null)
                                        noRow["soldOutFl"] = GetProdCodeName("soldOutFl", xmlNode["soldOutFl"].InnerText.ToString());


                                    // goodsPrice is converted with ConvertToDouble because the
                                    // column type is double. A missing element leaves the column
                                    // DBNull.
                                    if (xmlNode["goodsPrice"] != null)
                                        noRow["goodsPrice"] = GMod.ConvertToDouble(xmlNode["goodsPrice"].InnerText.ToString());

                                    // The price and option columns get fixed values such as 0 and
                                    // empty strings, because this search does not fill them.
                                    noRow["fixedPrice"] = 0;
                                    noRow["costPrice"] = 0;
                                    noRow["sno"] = "";
                                    noRow["optionValue1"] = "";
                                    noRow["optionValue2"] = "";
                                    noRow["optionValue3"] = "";
                                    noRow["optionValue4"] = "";
                                    noRow["optionValue5"] = "";
                                    noRow["optionCode"] = "";
                                    noRow["optionPrice"] = 0;
                                    noRow["stockCnt"] = 0;
                                    noRow["optionViewFl"] = "";
                                    noRow["optionSellFl"] = "";


                                    // NewRow only creates a row that matches the schema. The row
                                    // joins the table only when Add is called here.
                                    tblRetTable.Rows.Add(noRow);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The API's msg text is shown only when the caller asks for it. The table
                        // is null either way.
                        if (_bMsgYn)
                            MessageBox.Show(xmlDoc.GetElementsByTagName("msg")[0].InnerText.ToString(), Properties.Resources.Str01055);

                        tblRetTable = null;
                    }

                }

                // Removes the saved reply once it has been parsed, so a successful call leaves no
                // file behind in m_XmlFilePath.
                DelLocalXml(sLocalXMLFilePath);
                DelLocalXml(sLocalRetXML);
                return tblRetTable;
            }
            catch
            {
                // Any exception, including XML parse errors and missing elements, becomes a silent
                // null return, with no message.
                return null;
            }
        }


        // 추가 옵션 코드 조회 페이지 수
        public static int GodoAddProdSearchTotal_PageCnt(string _sPartner_key, string _sApi_key, string _sGoodsNm = "", string _sAddGoodsNo = "", bool _bMsgYn = false, int _iNum = 1)
        {
            // Sends the same query as GodoAddProdSearchTotal but reads only max_page from the
            // reply, which gives the number of pages available for that search. It returns 0 on
            // any failure, so callers cannot tell an error apart from an empty result.
            try
            {
                int iRetPageCount = 0;
                string sLocalXMLFileName = string.Empty;
                string sLocalXMLFilePath = string.Empty;
                string sLocalRetXML = string.Empty;
                string sSearch = string.Empty;

                FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // 임시파일 경로 / 파일명 적용
                sLocalXMLFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_AddProdSearch.xml";
                sLocalXMLFilePath = m_XmlFilePath + "\\" + sLocalXMLFileName;

                // This query string has the same form as the one in GodoAddProdSearchTotal,
                // including the page number, so the page count refers to the same search.
                sSearch = string.Format("partner_key={0}&key={1}&goodsNm={2}&addGoodsNo={3}&page={4}", _sPartner_key, _sApi_key, Uri.EscapeDataString(_sGoodsNm ?? string.Empty), Uri.EscapeDataString(_sAddGoodsNo ?? string.Empty), _iNum);

                // Type 5 is used, as in the row search, so both methods read from the same
                // endpoint.
                sLocalRetXML = GetGodo5MallXml(5, sSearch);      // 55 => 05 추가 옵션 코드 조회
                if (sLocalRetXML == "")
                {
                    DelLocalXml(sLocalXMLFilePath);
                    return iRetPageCount;
                }

                if (File.Exists(sLocalRetXML))
                {
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.Load(sLocalRetXML);

                    if (xmlDoc.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                    {

                        // int.Parse throws if max_page is missing or not a whole number. The catch
                        // below turns that into 0.
                        iRetPageCount = int.Parse(xmlDoc.GetElementsByTagName("max_page")[0].InnerText.ToString());
                    }
                    else
                    {
                        // When code is not 000, the page count stays 0, and the msg text is shown
                        // only if _bMsgYn is true.
                        if (_bMsgYn)
                            MessageBox.Show(xmlDoc.GetElementsByTagName("msg")[0].InnerText.ToString(), Properties.Resources.Str01055);
                    }

                }

                DelLocalXml(sLocalXMLFilePath);
                DelLocalXml(sLocalRetXML);
                return iRetPageCount;
            }
            catch
            {
                // Any exception gives 0 with no message, which matches the result for a search
                // that finds nothing.
                return 0;
            }
        }


        // 추가 옵션 코드 조회
        public static DataTable GodoAddProdSearch(string _sPartner_key, string _sApi_key, string _sGoodsNo = "", bool _bMsgYn = false)
        {
            // Looks up add-on goods by number and returns rows in the GetGodo5ProdSerchEmptyTable
            // shape. It returns null on request failure, a non-000 code, a zero total or any
            // exception.
            try
            {
                DataTable tblRetTable = null;
                string sLocalXMLFileName = string.Empty;
                string sLocalXMLFilePath = string.Empty;
                string sLocalRetXML = string.Empty;
                string sSearch = string.Empty;

                FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // 임시파일 경로 / 파일명 적용
                sLocalXMLFileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_AddProdSearch.xml";
                sLocalXMLFilePath = m_XmlFilePath + "\\" + sLocalXMLFileName;

                // The goods number is placed into the query without escaping and no page parameter
                // is sent, so _sGoodsNo must already be valid in a URL query.
                sSearch = string.Format("partner_key={0}&key={1}&addGoodsNo={2}",
                                         _sPartner_key,
                                         _sApi_key,
                                         _sGoodsNo);

                sLocalRetXML = GetGodo5MallXml(5, sSearch);      // 55 => 05 추가 옵션 코드 조회
                if (sLocalRetXML == "")
                {
                    DelLocalXml(sLocalXMLFilePath);
                    return tblRetTable;
                }

                if (File.Exists(sLocalRetXML))
                {
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.Load(sLocalRetXML);

                    if (xmlDoc.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                    {
                        // A total of 0 or less takes the else branch below and sets the table to
                        // null explicitly.
                        if (GMod.ConvertToInt(xmlDoc.GetElementsByTagName("total")[0].InnerText.ToString()) > 0)
                        {
                            if (xmlDoc.GetElementsByTagName("goods_data").Count > 0)
                            {
                                // This result uses the shorter product schema, which has no
                                // display, sell or maker columns.
                                tblRetTable = GetGodo5ProdSerchEmptyTable().Copy();

                                foreach (System.Xml.XmlElement xmlNode in xmlDoc.GetElementsByTagName("goods_data"))
                                {
                                    DataRow noRow = tblRetTable.NewRow();

                                    if (xmlNode["addGoodsNo"] != null)
                                        noRow["goodsNo"] = xmlNode["addGoodsNo"].InnerText.ToString();
                                    if (xmlNode["goodsNm"] != null)
                                        noRow["goodsNm"] = xmlNode["goodsNm"].InnerText.ToString();

                                    if (xmlNode["goodsNm"] != null)
                                        noRow["goodsNmMain"] = xmlNode["goodsNm"].InnerText.ToString();
                                    
                                    // goodsCd is filled only when addGoodsNo is present. Otherwise
                                    // it stays DBNull, the same as goodsNo above.
                                    if (xmlNode["addGoodsNo"] != null)
                                        noRow["goodsCd"] = xmlNode["addGoodsNo"].InnerText.ToString();
                                    noRow["taxFreeFl"] = "";
                                    
                                    // As in the paged search, the reply's stockCnt goes into
                                    // totalStock, and the stockCnt column is set to 0 below.
                                    if (xmlNode["stockCnt"] != null)
                                        noRow["totalStock"] = GMod.ConvertToDouble(xmlNode["stockCnt"].InnerText.ToString());
                                    
                                    
                                    if (xmlNode["goodsPrice"] != null)
                                        noRow["goodsPrice"] = GMod.ConvertToDouble(xmlNode["goodsPrice"].InnerText.ToString());

                                    noRow["fixedPrice"] = 0;
                                    noRow["costPrice"] = 0;
                                    // Every row is marked with optionFl n. This is the only search
                                    // in this code that writes the optionFl column.
                                    noRow["optionFl"] = "n";
                                    
                                    noRow["sno"] = "";
                                    noRow["optionValue1"] = "";
                                    noRow["optionValue2"] = "";
                                    noRow["optionValue3"] = "";
                                    noRow["optionValue4"] = "";
                                    noRow["optionValue5"] = "";
                                    noRow["optionCode"] = "";
                                    noRow["optionPrice"] = 0;
                                    noRow["stockCnt"] = 0;
                                    
                                    tblRetTable.Rows.Add(noRow);
                                }
                            }
                        }
                        else
                        {
                            tblRetTable = null;
                        }
                    }
                    else
                    {
                        if (_bMsgYn)
                            MessageBox.Show(xmlDoc.GetElementsByTagName("msg")[0].InnerText.ToString(), Properties.Resources.Str01055);

                        tblRetTable = null;
                    }

                }

                // Deletes the parsed reply so the timestamped file does not stay in the folder.
                DelLocalXml(sLocalXMLFilePath);
                DelLocalXml(sLocalRetXML);
                return tblRetTable;
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// Builds a new, empty table each time it is called, with the columns that
        /// GodoAddProdSearch fills. The double columns receive ConvertToDouble results, and any
        /// column left unassigned in a row stays DBNull.
        /// </summary>
        public static DataTable GetGodo5ProdSerchEmptyTable()
        {
            DataTable retTable = new DataTable()
            {
                Columns =
                {
                    new DataColumn("goodsNo", typeof(string)),          // 상품번호
                    new DataColumn("goodsNm", typeof(string)),          // 상품명
                    new DataColumn("goodsNmMain", typeof(string)),      // 주 상품번호를 조회 하기위해 필요함
                    new DataColumn("goodsCd", typeof(string)),          // 상품코드
                    new DataColumn("taxFreeFl", typeof(string)),            // 세금
                    new DataColumn("totalStock", typeof(double)),       // 총재고
                    new DataColumn("goodsPrice", typeof(double)),       // 판매가
                    new DataColumn("fixedPrice", typeof(double)),       // 원래금액
                    new DataColumn("costPrice", typeof(double)),       // 원래매입가
                    new DataColumn("sno", typeof(string)),              // 추가상품 옵션항목코드
                    new DataColumn("optionValue1", typeof(string)),     // 옵션1
                    new DataColumn("optionValue2", typeof(string)),     // 옵션2
                    new DataColumn("optionValue3", typeof(string)),     // 옵션3
                    new DataColumn("optionValue4", typeof(string)),     // 옵션4
                    new DataColumn("optionValue5", typeof(string)),     // 옵션5
                    new DataColumn("optionCode", typeof(string)),       // 추가상품 코드(SKU)
                    new DataColumn("optionPrice", typeof(double)),       // 추가상품 가격
                    new DataColumn("stockCnt", typeof(double)),         // 추가상품 재고수량
                    new DataColumn("optionFl", typeof(string)),         // 주 상품번호를 조회 하기위해 필요함
                }
            };

            return retTable;
        }



        /// <summary>
        /// Defines four string columns for category data. Nothing in this code fills it, and each
        /// call returns a separate empty table.
        /// </summary>
        public static DataTable GetGodo5CategoryEmptyTable()
        {
            DataTable retTable = new DataTable()
            {
                Columns =
                {
                    new DataColumn("cateCd", typeof(string)),
                    new DataColumn("cateNm", typeof(string)),
                    new DataColumn("cateDisplayFl", typeof(string)),
                    new DataColumn("cateDisplayMobileFl", typeof(string)),
                }
            };

            return retTable;
        }



        /// <summary>
        /// Builds the wider result shape that GodoAddProdSearchTotal fills: the product columns
        /// plus display, sell, maker, date, stock-flag, option-visibility and sell-flag columns.
        /// The date-like columns are typed as strings, so values are stored as text without
        /// parsing.
        /// </summary>
        public static DataTable GetGodo5ProdTotalSerchEmptyTable()
        {
            DataTable retTable = new DataTable()
            {
                Columns =
                {
                    new DataColumn("goodsNo", typeof(string)),          // 상품번호
                    new DataColumn("goodsNm", typeof(string)),          // 상품명
                    new DataColumn("goodsNmMain", typeof(string)),      // 주 상품번호를 조회 하기위해 필요함
                    new DataColumn("goodsDisplayFl", typeof(string)),
                    new DataColumn("goodsDisplayMobileFl", typeof(string)),
                    new DataColumn("goodsSellFl", typeof(string)),
                    new DataColumn("goodsSellMobileFl", typeof(string)),
                    new DataColumn("goodsCd", typeof(string)),          // 상품코드
                    new DataColumn("makerNm", typeof(string)),          // 제조사
                    new DataColumn("originNm", typeof(string)),
                    new DataColumn("goodsModelNo", typeof(string)),     // 상품모델명
                    new DataColumn("makeYmd", typeof(string)),          // 제조일
                    new DataColumn("launchYmd", typeof(string)),          // 출시일
                    new DataColumn("effectiveStartYmd", typeof(string)),          // 판매기간 시작일
                    new DataColumn("effectiveEndYmd", typeof(string)),          // 판매기간 종료일
                    new DataColumn("taxFreeFl", typeof(string)),            // 세금
                    new DataColumn("totalStock", typeof(double)),       // 총재고
                    new DataColumn("stockFl", typeof(string)),          // 5) 상품품절여부(재고/선물하기에 적용되며 재고표시 설정 시 적용되지 않음)
                                                                        //-> y (상품이 품절되어 주문불가합니다.)
                                                                        //-> n (정상)
                                                                        //-> r (브랜드배송상품 재고로 판매불가)
                    new DataColumn("soldOutFl", typeof(string)),        //6) 상품 품절여부(쇼핑몰의 재고 수량에 관계 없이 절대적인 품절여부)
                                                                        //-> y(품절)
                                                                        //-> n (판매가능)

                    new DataColumn("goodsPrice", typeof(double)),       // 판매가
                    new DataColumn("fixedPrice", typeof(double)),       // 원래금액
                    new DataColumn("costPrice", typeof(double)),       // 원래매입가
                    new DataColumn("sno", typeof(string)),              // 추가상품 옵션항목코드
                    new DataColumn("optionValue1", typeof(string)),     // 옵션1
                    new DataColumn("optionValue2", typeof(string)),     // 옵션2
                    new DataColumn("optionValue3", typeof(string)),     // 옵션3
                    new DataColumn("optionValue4", typeof(string)),     // 옵션4
                    new DataColumn("optionValue5", typeof(string)),     // 옵션5
                    new DataColumn("optionCode", typeof(string)),       // 추가상품 코드(SKU)
                    new DataColumn("optionPrice", typeof(double)),       // 추가상품 가격
                    new DataColumn("stockCnt", typeof(double)),         // 추가상품 재고수량
                    new DataColumn("optionViewFl", typeof(string)),     // 쇼핑몰 노출여부
                    new DataColumn("optionSellFl", typeof(string)),     // 품절여부
                }
            };

            return retTable;
        }


        /// <summary>
        /// Builds an empty order-header table: order identity, status, channel, the amount,
        /// discount and mileage columns typed as double, payment details, the date columns as text,
        /// the orderer and receiver contacts, and the POS sale and order link columns. Nothing in
        /// this code fills it, and each call returns a new empty table.
        /// </summary>
        public static DataTable GetGodo5OrderMainSerchEmptyTable()
        {
            DataTable retTable = new DataTable()
            {
                Columns =
                {
                    new DataColumn("orderNo", typeof(string)),
                    new DataColumn("mallSno", typeof(string)),
                    new DataColumn("memNo", typeof(string)),
                    new DataColumn("apiOrderGoodsNo", typeof(string)),
                    new DataColumn("orderStatus", typeof(string)),
                    new DataColumn("orderStatusNm", typeof(string)),
                    new DataColumn("orderIp", typeof(string)),
                    new DataColumn("orderChannelFl", typeof(string)),
                    new DataColumn("orderChannelFlNm", typeof(string)),
                    new DataColumn("orderTypeFl", typeof(string)),
                    new DataColumn("orderTypeFlNm", typeof(string)),
                    new DataColumn("orderEmail", typeof(string)),
                    new DataColumn("orderGoodsNm", typeof(string)),
                    new DataColumn("orderGoodsCnt", typeof(double)),
                    new DataColumn("settlePrice", typeof(double)),
                    new DataColumn("taxSupplyPrice", typeof(double)),
                    new DataColumn("taxVatPrice", typeof(double)),
                    new DataColumn("taxFreePrice", typeof(double)),
                    new DataColumn("realTaxSupplyPrice", typeof(double)),
                    new DataColumn("realTaxVatPrice", typeof(double)),
                    new DataColumn("realTaxFreePrice", typeof(double)),
                    new DataColumn("useMileage", typeof(double)),
                    new DataColumn("useDeposit", typeof(double)),
                    new DataColumn("totalGoodsPrice", typeof(double)),
                    new DataColumn("totalDeliveryCharge", typeof(double)),
                    new DataColumn("totalGoodsDcPrice", typeof(double)),
                    new DataColumn("totalMemberDcPrice", typeof(double)),
                    new DataColumn("totalMemberOverlapDcPrice", typeof(double)),
                    new DataColumn("totalCouponGoodsDcPrice", typeof(double)),
                    new DataColumn("totalCouponOrderDcPrice", typeof(double)),
                    new DataColumn("totalCouponDeliveryDcPrice", typeof(double)),
                    new DataColumn("totalMileage", typeof(double)),
                    new DataColumn("totalGoodsMileage", typeof(double)),
                    new DataColumn("totalMemberMileage", typeof(double)),
                    new DataColumn("totalCouponGoodsMileage", typeof(double)),
                    new DataColumn("totalCouponOrderMileage", typeof(double)),
                    new DataColumn("totalEnuriDcPrice", typeof(double)),
                    new DataColumn("firstSaleFl", typeof(string)),
                    new DataColumn("settleKind", typeof(string)),
                    new DataColumn("settleKindNm", typeof(string)),
                    new DataColumn("bankName", typeof(string)),
                    new DataColumn("accountNumber", typeof(string)),
                    new DataColumn("depositor", typeof(string)),
                    new DataColumn("multiShippingFl", typeof(string)),
                    new DataColumn("paymentDt", typeof(string)),
                    new DataColumn("cancelDt", typeof(string)),
                    new DataColumn("invoiceDt", typeof(string)),
                    new DataColumn("deliveryDt", typeof(string)),
                    new DataColumn("deliveryCompleteDt", typeof(string)),
                    new DataColumn("finishDt", typeof(string)),
                    new DataColumn("memId", typeof(string)),
                    new DataColumn("orderName", typeof(string)),
                    new DataColumn("orderInfoEmail", typeof(string)),
                    new DataColumn("orderPhone", typeof(string)),
                    new DataColumn("orderCellPhone", typeof(string)),
                    new DataColumn("receiverName", typeof(string)),
                    new DataColumn("receiverPhone", typeof(string)),
                    new DataColumn("receiverCellPhone", typeof(string)),
                    new DataColumn("orderMemo", typeof(string)),

                    new DataColumn("sale_midx", typeof(string)),        // J3_POS매출 헤더 ID
                    new DataColumn("sale_seq", typeof(string)),         // J3_POS매출 헤더 일련번호
                    new DataColumn("ord_midx", typeof(string)),         // J3_POS주문 헤더 ID
                    new DataColumn("ord_seq", typeof(string)),          // J3_POS주문 헤더 일련번호

                    new DataColumn("sale_trans", typeof(string)),       // 외부매출 전송여부
                    new DataColumn("order_trans", typeof(string)),      // 외부주문 전송여부

                    new DataColumn("addfield1", typeof(string)),        // 예비1
                    new DataColumn("addfield2", typeof(string)),        // 예비2

                    new DataColumn("memGroupNm", typeof(string)),        //회원등급
                }
            };

            return retTable;
        }
    }
}
