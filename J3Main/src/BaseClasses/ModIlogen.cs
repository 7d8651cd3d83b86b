/*
 * Talks to a parcel-delivery EDI web service to reserve a batch of waybill numbers, look up the
 * receiving branch and delivery office for an address, register an order, read the account's sales
 * office and track a shipment. Every public call except the area and local-number helpers first
 * runs InitModilogen, which reloads the shared static ID and password fields from config. The call
 * then branches on the relay setting. Only the exact value "0" builds a SOAP envelope with
 * W_CSharp_Head, writes it to a uniquely named file, posts it synchronously through MSXML XMLHTTP,
 * saves the reply to a second file, parses it and deletes both files with DelLocalXml. Any other
 * value posts form fields to a relay script under MJ_URL and parses a reply that starts with
 * "[ok]" and holds Ξ-separated fields. Waybill numbers are cached in the ilogen_invoice table:
 * W_CSharp_Tx_Get_SlipNo fills it, and GetSlipNo hands out the smallest unused one and marks it
 * used.
 */
using System;
using System.IO;
using System.Windows;
using System.Data;
using System.Xml;
using MSXML2;
using System.Net;
using System.Web;
using System.Text;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// All state is static and shared by every caller. The credential fields are overwritten at the
    /// start of each call, so calls that run at the same time see whichever values were loaded
    /// last.
    /// </summary>
    public static class ModIlogen
    {
        /// <summary>
        /// Sent as the default namespace of the operation element for the W_CSharp operations. It
        /// is not the address that requests are posted to.
        /// </summary>
        static String ENDPOINT_URL = "http://ediweb.ilogen.com/iLOGEN.EDI.WebService/";	 // 다운로드 접속 절대경로
        /// <summary>
        /// Direct-branch W_CSharp operations post their SOAP body here. W_CSharp_NTx_Get_Area
        /// instead appends the operation name and a query string and sends an HTTP GET.
        /// </summary>
        static String SERVER_URL = "https://ediweb.ilogen.com/iLOGEN.EDI.WebService/W_CSharpServer.asmx";	 // 다운로드 웹서비스 절대경로
        /// <summary>
        /// Default namespace of the operation element for the W_PHP operations.
        /// </summary>
        static String ENDPOINT_URL_PHP = "http://ilogen.ilogen.com/iLOGEN.EDI.WebService/";	 // 다운로드 접속 절대경로
        /// <summary>
        /// W_PHP operations post here in the direct branch. Every relay call also passes this value
        /// as its url field so the relay knows which service to forward to.
        /// </summary>
        static String SERVER_URL_PHP = "https://ediweb.ilogen.com/ilogen.edi.webservice/w_phpserver.asmx"; // 다운로드 웹서비스 절대경로
        /// <summary>
        /// Base address of the relay scripts. The static constructor replaces this initializer
        /// value before any method can read it.
        /// </summary>
        static String MJ_URL = "https://image2.vendor.example/image/LogenUrl/"; // 다운로드 웹서비스 절대경로
        /// <summary>
        /// Folder under the application base directory that holds the per-request in and out XML
        /// files. Each method creates it on demand before use.
        /// </summary>
        static string m_XmlFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\로젠택배_XML";
        /// <summary>
        /// Filled by InitModilogen on each call and read by the request builders together with
        /// m_sPwd. An empty value means the account is not configured.
        /// </summary>
        static string m_sId = string.Empty;
        static string m_sPwd = string.Empty;

        /// <summary>
        /// Runs once, before the first use of the class and after the field initializers. MJ_URL
        /// therefore always points at the host held in GVar.IMAGE2_VELMETOR_URL.
        /// </summary>
        static ModIlogen()
        {
            MJ_URL = "https://" + GVar.IMAGE2_VELMETOR_URL + "/image/LogenUrl/";
        }

        /// <summary>
        /// Reloads both credentials on every call, so a setting changed in config takes effect
        /// without a restart. The ID is checked before the password, so at most one message box
        /// appears. On false, every caller returns at once with its empty or failure result.
        /// </summary>
        private static bool InitModilogen()
        {
            m_sId = GVar.ConfigDB.GetValue("로젠택배고객ID", "");
            m_sPwd = GVar.ConfigDB.GetValue("로젠택배계정PWD", "");

            // Only an exactly empty string fails this check; a value made of spaces passes and is
            // sent as is.
            if (m_sId == "")
            {
                MessageBox.Show("로젠택배고객 [ID]가 등록되지 않았습니다./n/n환경설정 공통에서 설정하여 주십시오.", "확인");
                return false;
            }
            if (m_sPwd == "")
            {
                MessageBox.Show("로젠택배고객 [PASSWORD]가 등록되지 않았습니다./n/n환경설정 공통에서 설정하여 주십시오.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requests 500 new waybill numbers and stores each one not already present in
        /// ilogen_invoice. Nothing is returned: the table is the result, and every failure is shown
        /// in a message box. GetSlipNo calls this when it finds no unused number.
        /// </summary>
        public static void W_CSharp_Tx_Get_SlipNo()
        {
            if (!InitModilogen()) return;

            string strSQL = string.Empty;
            string strFullName = string.Empty;
            string strFullName_Out = string.Empty;
            string strRid = string.Empty;

            // The folder is created even when the relay branch is taken and no file is written.
            MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

            try
            {
                string strReturn = string.Empty;

                // A missing setting reads as "1" and selects the relay. Only the exact string "0"
                // selects the direct SOAP call.
                if (GVar.ConfigDB.GetValue("로젠택배경유서버", "1") == "0")
                {
                    // The GUID keeps file names unique when two requests start in the same second,
                    // and it links each in file to its out file.
                    strRid = Guid.NewGuid().ToString();

                    strFullName = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_CSharp_Tx_Get_SlipNo_In.xml";

                    // W_CSharp_Head has already opened soap:Envelope. The three WriteEndElement
                    // calls below close the operation element, then Body, then Envelope, in that
                    // order.
                    XmlTextWriter writer = W_CSharp_Head(new XmlTextWriter(strFullName, Encoding.UTF8));

                    writer.WriteStartElement("soap:Body");
                    writer.WriteStartElement("W_CSharp_Tx_Get_SlipNo");
                    // Writing an attribute named xmlns sets the default namespace for the
                    // operation element and the parameter elements inside it.
                    writer.WriteAttributeString("xmlns", ENDPOINT_URL);
                    writer.WriteElementString("userID", m_sId);
                    writer.WriteElementString("passWord", m_sPwd);
                    // The batch size is fixed; each call asks for 500 numbers.
                    writer.WriteElementString("slipQty", "500");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();

                    // The request is reloaded from the file it was just written to, so the posted
                    // text is exactly what was saved to disk.
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.Load(strFullName);

                    // With async set to false, send blocks until the reply arrives. Type.Missing
                    // leaves the user and password arguments of open unset.
                    IXMLHTTPRequest request = new XMLHTTP();

                    request.open("POST", SERVER_URL, false, Type.Missing, Type.Missing);
                    request.setRequestHeader("Content-Type", "text/xml; charset=UTF-8");
                    request.send(xDoc.InnerXml);

                    // responseText is read whatever the HTTP status. A fault body is saved and
                    // parsed the same way as a normal result.
                    strReturn = request.responseText.ToString();

                    strFullName_Out = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_CSharp_Tx_Get_SlipNo_Out.xml";

                    // WriteAllText throws if it cannot write, which goes to the outer catch. The
                    // existence check below covers the case where the file is still missing
                    // afterwards.
                    File.WriteAllText(strFullName_Out, strReturn, Encoding.UTF8);

                    if (File.Exists(strFullName_Out) == false)
                    {
                        MessageBox.Show("파일결과 XML파일 Load실패");
                        DelLocalXml(strFullName);
                        DelLocalXml(strFullName_Out);
                        return;
                    }

                    DataSet dsTemp = new DataSet();

                    // The reply is read into the same DataSet twice: first from the path with
                    // inline schema, then from a stream. The stream must be closed in finally
                    // before the file can be deleted.
                    dsTemp.ReadXml(strFullName_Out, XmlReadMode.ReadSchema);
                    FileStream fsReadXml = new FileStream(strFullName_Out, FileMode.Open);

                    try
                    {
                        dsTemp.ReadXml(fsReadXml);

                        // The first table inferred from the reply is expected to have one SLIP_NO
                        // value per row. If that column is missing, an exception is thrown and
                        // shown by the catch below.
                        if (dsTemp.Tables.Count > 0)
                        {
                            for (int i = 0; i < dsTemp.Tables[0].Rows.Count; i++)
                            {
                                DataRow drNewRow = dsTemp.Tables[0].Rows[i];

                                // Checking before inserting keeps each number at most once in the
                                // table. Backslashes and single quotes are doubled so the value
                                // fits inside the quoted SQL literal.
                                if (GVar.Db.GetRowCount("ilogen_invoice", "invoice = '" + drNewRow["SLIP_NO"].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'",false) == 0)
                                {
                                    StringBuilder sbValue = new StringBuilder();
                                    // InsertAppendA appends the value to sbValue; the closing
                                    // parenthesis is added here to finish the VALUES list.
                                    strSQL = "INSERT INTO ilogen_invoice (invoice) VALUES (";
                                    GVar.Db.InsertAppendA(sbValue, drNewRow["SLIP_NO"]);
                                    sbValue.Append(")");
                                    strSQL = strSQL + sbValue.ToString();
                                    GVar.Db.ExecuteNonQuery(strSQL);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one row stops the loop. Rows handled before it stay
                        // inserted, so a retry skips them through the existence check.
                        MessageBox.Show("에러: " + ex.Message, J3Main.Properties.Resources.Str01055);
                    }
                    finally
                    {
                        // The stream is closed before either file is deleted, because an open
                        // handle would make the delete fail, and DelLocalXml hides that failure.
                        fsReadXml.Close();
                        DelLocalXml(strFullName);
                        DelLocalXml(strFullName_Out);
                    }
                }
                else
                {
                    // The relay gets a form body that begins with '&'. url tells it which service
                    // to call, f_name names the operation and f_rname names the result element to
                    // extract.
                    string sParam = string.Empty;
                    string url = MJ_URL + "Get_SlipNo.php";

                    sParam = string.Format("&url={0}", SERVER_URL_PHP);
                    sParam += string.Format("&f_name={0}", "W_PHP_Tx_Get_SlipNo");
                    sParam += string.Format("&f_rname={0}", "W_PHP_Tx_Get_SlipNoResult");
                    // Credentials are escaped so that '&', '=' or spaces in them cannot split or
                    // break the form fields.
                    sParam += string.Format("&userID={0}", Uri.EscapeDataString(m_sId));
                    sParam += string.Format("&passWord={0}", Uri.EscapeDataString(m_sPwd));
                    sParam += string.Format("&slipQty={0}", 500);

                    strReturn = J3Main.Modules.NetUtil.GetWebPostResult(url, sParam, Encoding.UTF8, Encoding.UTF8, false, "");

                    // Removes every occurrence of that three-character sequence and every CRLF
                    // pair. A lone Ξ is kept, because it is the field separator split on below.
                    strReturn = strReturn.Replace("Ξ≡〓", "");
                    strReturn = strReturn.Replace("\r\n", "");

                    // Any reply that does not start with "[ok]" is shown to the user word for
                    // word. An "[ok]" reply with an empty message does nothing and shows nothing.
                    if (strReturn.StartsWith("[ok]"))
                    {
                        string strMsg = J3Main.Modules.NetUtil.WebResultParseData(strReturn, "message");
                        if (strMsg != "")
                        {
                            // When the first field contains FALSE, the whole message is treated as
                            // an error. Otherwise each field is a waybill number; for example,
                            // "1001Ξ1002" leads to two checks and up to two inserts.
                            string[] arrResult = strMsg.Split('Ξ');

                            if (arrResult.Length > 0)
                            {
                                if (arrResult[0].Contains("FALSE"))
                                {
                                    MessageBox.Show("에러: " + strMsg, J3Main.Properties.Resources.Str01055);
                                }
                                else
                                {
                                    for (int i = 0; i < arrResult.Length; i++)
                                    {
                                        if (GVar.Db.GetRowCount("ilogen_invoice", "invoice = '" + arrResult[i].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'", false) == 0)
                                        {
                                            StringBuilder sbValue = new StringBuilder();
                                            strSQL = "INSERT INTO ilogen_invoice (invoice) VALUES (";
                                            GVar.Db.InsertAppendA(sbValue, arrResult[i].ToString());
                                            sbValue.Append(")");
                                            strSQL = strSQL + sbValue.ToString();
                                            GVar.Db.ExecuteNonQuery(strSQL);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show("에러: " + strMsg, J3Main.Properties.Resources.Str01055);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("에러: " + strReturn, J3Main.Properties.Resources.Str01055);
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, J3Main.Properties.Resources.Str01055);
            }
        }
       
        
        /// <summary>
        /// Sends an address and returns, through dt, a one-row table whose columns A1 to A7 hold
        /// the first seven Ξ-separated fields of the reply. dt is null when the credentials are
        /// missing, the request fails before parsing, or the reply is empty, so callers must check
        /// for null.
        /// </summary>
        public static void W_CSharp_NTx_Get_RcvDivCd(String _sAddr, out DataTable dt)
        {
            // The out parameter is set before any early return. null is the value that means no
            // result.
            dt = null;
            DataRow drNewrow = null;

            if (!InitModilogen()) return;

            String strReturn = String.Empty;
            String strErrMsg = String.Empty;
            String strErrCd = String.Empty;
            String strErr = String.Empty;
            String strFullName = String.Empty;
            String strFullName_Out = String.Empty;
            String strRid = String.Empty;

            MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

            try
            {
                string strReturn2 = string.Empty;

                // Same relay switch as in the other calls: only "0" selects the direct SOAP
                // request.
                if (GVar.ConfigDB.GetValue("로젠택배경유서버", "1") == "0")
                {
                    strRid = Guid.NewGuid().ToString();

                    strFullName = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_CSharp_NTx_Get_RcvDivCd_In.xml";

                    XmlTextWriter writer = W_CSharp_Head(new XmlTextWriter(strFullName, Encoding.UTF8));

                    writer.WriteStartElement("soap:Body");
                    writer.WriteStartElement("W_CSharp_NTx_Get_RcvDivCd");
                    writer.WriteAttributeString("xmlns", ENDPOINT_URL);
                    writer.WriteElementString("userID", m_sId);
                    writer.WriteElementString("passWord", m_sPwd);
                    // The address is written raw; XmlTextWriter escapes markup characters inside
                    // element text.
                    writer.WriteElementString("strAddr", _sAddr);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();

                    XmlDocument xDoc = new XmlDocument();
                    xDoc.Load(strFullName);

                    IXMLHTTPRequest request = new XMLHTTP();

                    request.open("POST", SERVER_URL, false, Type.Missing, Type.Missing);
                    request.setRequestHeader("Content-Type", "text/xml; charset=UTF-8");
                    request.send(xDoc.InnerXml);

                    strReturn = request.responseText.ToString();

                    strFullName_Out = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_CSharp_NTx_Get_RcvDivCd_Out.xml";

                    File.WriteAllText(strFullName_Out, strReturn, Encoding.UTF8);

                    if (File.Exists(strFullName_Out) == false)
                    {
                        MessageBox.Show("파일결과 XML파일 Load실패");
                        DelLocalXml(strFullName);
                        DelLocalXml(strFullName_Out);
                        return;
                    }

                    // The reply is loaded as a DataSet and the result is taken as the single
                    // string in the first column of the first row of the first table.
                    DataSet dsTemp = new DataSet();

                    dsTemp.ReadXml(strFullName_Out, XmlReadMode.ReadSchema);
                    FileStream fsReadXml = new FileStream(strFullName_Out, FileMode.Open);

                    try
                    {
                        dsTemp.ReadXml(fsReadXml);

                        // Both checks are needed: a reply with no inferred tables, or an empty
                        // first table, leaves dt null instead of throwing.
                        if (dsTemp.Tables.Count > 0 && dsTemp.Tables[0].Rows.Count > 0)
                        {
                            String strRcvData;

                            strRcvData = dsTemp.Tables[0].Rows[0][0].ToString();

                            if (strRcvData != "")
                            {
                                // For example, "aΞbΞcΞdΞeΞfΞg" fills A1 to A7 with a to g, and any
                                // fields after the seventh are ignored. With fewer than seven
                                // fields, indexing throws after dt has been created, so dt is
                                // returned as an empty seven-column table and an error box is
                                // shown.
                                String[] strRcvArr = strRcvData.Split('Ξ');

                                if (strRcvArr.Length > 0)
                                {
                                    dt = new DataTable();
                                    dt.Columns.Add("A1", typeof(String));
                                    dt.Columns.Add("A2", typeof(String));
                                    dt.Columns.Add("A3", typeof(String));
                                    dt.Columns.Add("A4", typeof(String));
                                    dt.Columns.Add("A5", typeof(String));
                                    dt.Columns.Add("A6", typeof(String));
                                    dt.Columns.Add("A7", typeof(String));

                                    drNewrow = dt.NewRow();
                                    drNewrow["A1"] = strRcvArr[0];
                                    drNewrow["A2"] = strRcvArr[1];
                                    drNewrow["A3"] = strRcvArr[2];
                                    drNewrow["A4"] = strRcvArr[3];
                                    drNewrow["A5"] = strRcvArr[4];
                                    drNewrow["A6"] = strRcvArr[5];
                                    drNewrow["A7"] = strRcvArr[6];

                                    dt.Rows.Add(drNewrow);
                                    // AcceptChanges marks the new row Unchanged, so the caller
                                    // receives a table with no pending edits.
                                    dt.AcceptChanges();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("에러: " + ex.Message, J3Main.Properties.Resources.Str01055);
                    }
                    finally
                    {
                        fsReadXml.Close();
                        DelLocalXml(strFullName);
                        DelLocalXml(strFullName_Out);
                    }
                }
                else
                {
                    string sParam = string.Empty;
                    string url = MJ_URL + "Get_RcvDivCd.php";

                    sParam = string.Format("&url={0}", SERVER_URL_PHP);
                    sParam += string.Format("&f_name={0}", "W_PHP_NTx_Get_RcvDivCd");
                    sParam += string.Format("&f_rname={0}", "W_PHP_NTx_Get_RcvDivCdResult");
                    sParam += string.Format("&userID={0}", Uri.EscapeDataString(m_sId));
                    sParam += string.Format("&passWord={0}", Uri.EscapeDataString(m_sPwd));
                    // The address is escaped here because, unlike the XML branch, the form body
                    // gives no automatic escaping.
                    sParam += string.Format("&strAddr={0}", Uri.EscapeDataString(_sAddr));

                    strReturn2 = J3Main.Modules.NetUtil.GetWebPostResult(url, sParam, Encoding.UTF8, Encoding.UTF8, false, "");

                    strReturn2 = strReturn2.Replace("Ξ≡〓", "");
                    strReturn2 = strReturn2.Replace("\r\n", "");

                    if (strReturn2.StartsWith("[ok]"))
                    {
                        string strMsg = J3Main.Modules.NetUtil.WebResultParseData(strReturn2, "message");
                        if (strMsg != "")
                        {
                            // The relay reply is mapped to A1 to A7 exactly as in the direct
                            // branch, with the same behavior when there are fewer than seven
                            // fields.
                            string[] strRcvArr = strMsg.Split('Ξ');
                            if (strRcvArr.Length > 0)
                            {
                                dt = new DataTable();
                                dt.Columns.Add("A1", typeof(String));
                                dt.Columns.Add("A2", typeof(String));
                                dt.Columns.Add("A3", typeof(String));
                                dt.Columns.Add("A4", typeof(String));
                                dt.Columns.Add("A5", typeof(String));
                                dt.Columns.Add("A6", typeof(String));
                                dt.Columns.Add("A7", typeof(String));

                                drNewrow = dt.NewRow();
                                drNewrow["A1"] = strRcvArr[0];
                                drNewrow["A2"] = strRcvArr[1];
                                drNewrow["A3"] = strRcvArr[2];
                                drNewrow["A4"] = strRcvArr[3];
                                drNewrow["A5"] = strRcvArr[4];
                                drNewrow["A6"] = strRcvArr[5];
                                drNewrow["A7"] = strRcvArr[6];

                                dt.Rows.Add(drNewrow);
                                dt.AcceptChanges();
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("에러: " + strReturn2, J3Main.Properties.Resources.Str01055);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors from either branch are shown here. dt keeps whatever state it had
                // reached, which may be null or an empty table.
                MessageBox.Show("에러: " + ex.Message, J3Main.Properties.Resources.Str01055);
            }
            return;
        }

        /// <summary>
        /// Sends one order row and returns true only when the service confirms it. On failure it
        /// returns false, with the reason in _sErrMsg where one is known. _nRow must contain every
        /// column read below. A missing column throws, is caught at the end and is reported through
        /// _sErrMsg rather than a message box.
        /// </summary>
        public static bool W_PHP_Tx_Order_Save(DataRow _nRow, out string _sErrMsg)
        {
            bool bRes = false;

            _sErrMsg = string.Empty;


            // When credentials are missing, the result is false with an empty _sErrMsg; the only
            // report is InitModilogen's message box.
            if (!InitModilogen()) return bRes;

           
            String strReturn = String.Empty;
            String strErrMsg = String.Empty;
            String strErrCd = String.Empty;
            String strErr = String.Empty;
            String strFullName = String.Empty;
            String strFullName_Out = String.Empty;
            String strRid = String.Empty;
            string sEncryptValue = "0"; 

            // A missing setting reads as "0", which sends phone numbers as stored. Any other value
            // strips hyphens, so "02-123-4567" becomes "021234567".
            sEncryptValue = GVar.ConfigDB.GetValue("로젠택배번호구분값제거", "0");
            MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

            try
            {
                string strReturn2 = string.Empty;

				// The direct branch of this call posts to SERVER_URL_PHP under the
				// ENDPOINT_URL_PHP namespace, unlike the W_CSharp calls.
				if (GVar.ConfigDB.GetValue("로젠택배경유서버", "1") == "0")
				{
					strRid = Guid.NewGuid().ToString();

					strFullName = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_PHP_Tx_Order_Save_In.xml";

					XmlTextWriter writer = new XmlTextWriter(strFullName, Encoding.UTF8);

					writer = W_CSharp_Head(writer);

					writer.WriteStartElement("soap:Body");
					writer.WriteStartElement("W_PHP_Tx_Order_Save");
					writer.WriteAttributeString("xmlns", ENDPOINT_URL_PHP);
					writer.WriteElementString("userID",  m_sId);
					writer.WriteElementString("passWord", m_sPwd);

					writer.WriteElementString("printYn", _nRow["printYn"].ToString());
					// The slip number is taken from the row's invoice column.
					writer.WriteElementString("slipNo", _nRow["invoice"].ToString());
					// The login ID is sent a second time as fixCustCd.
					writer.WriteElementString("fixCustCd", m_sId);
					writer.WriteElementString("sndCustNm", _nRow["sndCustNm"].ToString());


					if (sEncryptValue == "0")
					{
						writer.WriteElementString("sndTelNo", _nRow["sndTelNo"].ToString());
						writer.WriteElementString("sndHandNo", _nRow["sndHandNo"].ToString());
					}
					else
					{
						writer.WriteElementString("sndTelNo", _nRow["sndTelNo"].ToString().Replace("-", ""));
						writer.WriteElementString("sndHandNo",_nRow["sndHandNo"].ToString().Replace("-", ""));
					}

					writer.WriteElementString("sndZipCd", _nRow["sndZipCd"].ToString());
					writer.WriteElementString("sndZipSeq",_nRow["sndZipSeq"].ToString());
					writer.WriteElementString("sndCustAddr1", _nRow["sndCustAddr1"].ToString());
					writer.WriteElementString("sndCustAddr2", _nRow["sndCustAddr2"].ToString());
					writer.WriteElementString("rcvCustNm", _nRow["rcvCustNm"].ToString());

					if(sEncryptValue == "0")
					{
						// Receiver phone numbers come from the *_Real columns, not from columns
						// named like the sender's.
						writer.WriteElementString("rcvTelNo",_nRow["rcvTelNo_Real"].ToString());
						writer.WriteElementString("rcvHandNo",_nRow["rcvHandNo_Real"].ToString());
					}
					else
					{
						writer.WriteElementString("rcvTelNo", _nRow["rcvTelNo_Real"].ToString().Replace("-", ""));
						writer.WriteElementString("rcvHandNo", _nRow["rcvHandNo_Real"].ToString().Replace("-", ""));
					}

					writer.WriteElementString("rcvZipCd",_nRow["rcvZipCd"].ToString());
					writer.WriteElementString("rcvZipSeq", _nRow["rcvZipSeq"].ToString());
					writer.WriteElementString("rcvCustAddr1", _nRow["rcvCustAddr1"].ToString());
					writer.WriteElementString("rcvCustAddr2", _nRow["rcvCustAddr2"].ToString());
					writer.WriteElementString("freightType", _nRow["freightType"].ToString());
					writer.WriteElementString("qty", _nRow["qty"].ToString());
					writer.WriteElementString("rcvBranCd",_nRow["rcvBranCd"].ToString());
					writer.WriteElementString("goodsNm", _nRow["goodsNm"].ToString());
					writer.WriteElementString("priceAmt", _nRow["priceAmt"].ToString());
					writer.WriteElementString("extraAmt", _nRow["extraAmt"].ToString());
					writer.WriteElementString("goodsAmt", _nRow["goodsAmt"].ToString());
					writer.WriteElementString("airAmtType", _nRow["airAmtType"].ToString());
					writer.WriteElementString("shipAmtYn", _nRow["shipAmtYn"].ToString());
					writer.WriteElementString("takeDt", _nRow["takeDt"].ToString()); //방문예정일
					writer.WriteElementString("remarks", _nRow["remarks"].ToString());
					writer.WriteElementString("fixTakeNo", _nRow["fixTakeNo"].ToString()); //고객주문번호
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndDocument();
					writer.Flush();
					writer.Close();

					XmlDocument xDoc = new XmlDocument();
					xDoc.Load(strFullName);

					IXMLHTTPRequest request = new XMLHTTP();

					request.open("POST", SERVER_URL_PHP, false, Type.Missing, Type.Missing);
					request.setRequestHeader("Content-Type", "text/xml; charset=UTF-8");
					request.send(xDoc.InnerXml);

					strReturn = request.responseText.ToString();

					strFullName_Out = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_PHP_Tx_Order_Save_Out.xml";

					File.WriteAllText(strFullName_Out, strReturn, Encoding.UTF8);

					if (File.Exists(strFullName_Out) == false)
					{
						// This path returns false with an empty _sErrMsg; the message box is the
						// only report.
						MessageBox.Show("파일결과 XML파일 Load실패");
						DelLocalXml(strFullName);
						DelLocalXml(strFullName_Out);
						return (bRes);
					}

					XmlDocument xDocR = new XmlDocument();
					// A null resolver keeps the reply parser from fetching external resources such
					// as DTDs.
					xDocR.XmlResolver = null;
					xDocR.Load(strFullName_Out);
					try
					{
						// DocumentElement.InnerText joins all text in the reply envelope. Only the
						// exact string "TRUE" counts as success; any other text is returned as the
						// error message.
						if (xDocR.DocumentElement.InnerText.ToString() == "TRUE")
						{
							bRes = true;
						}
						else
						{
							_sErrMsg = xDocR.DocumentElement.InnerText.ToString();
						}
					}
					catch (Exception ex)
					{
						// Errors while reading the parsed reply become the message. The finally
						// block still removes both files.
						_sErrMsg = "에러: " + ex.Message;
					}
					finally
					{
						DelLocalXml(strFullName);
						DelLocalXml(strFullName_Out);
					}
				}
				else
				{
					string sParam = string.Empty;
					string url = MJ_URL + "Get_Order_Save.php";

					// Fields appended without Uri.EscapeDataString, such as phone, zip, amounts,
					// dates and order numbers, must not contain '&', '=' or other reserved
					// characters, or the relay will receive different fields.
					sParam = string.Format("&url={0}",			SERVER_URL_PHP);
					sParam += string.Format("&f_name={0}",		"W_PHP_Tx_Order_Save");
					sParam += string.Format("&f_rname={0}",		"W_PHP_Tx_Order_SaveResult");
					sParam += string.Format("&userID={0}",		Uri.EscapeDataString(m_sId));
					sParam += string.Format("&passWord={0}",	Uri.EscapeDataString(m_sPwd));
					sParam += string.Format("&printYn={0}",		_nRow["printYn"].ToString());
					sParam += string.Format("&slipNo={0}",		_nRow["invoice"].ToString());
					sParam += string.Format("&fixCustCd={0}",	Uri.EscapeDataString(m_sId));
					sParam += string.Format("&sndCustNm={0}",	Uri.EscapeDataString(_nRow["sndCustNm"].ToString()));

					if(sEncryptValue == "0"){
						sParam += string.Format("&sndTelNo={0}",	_nRow["sndTelNo"].ToString());
						sParam += string.Format("&sndHandNo={0}",	_nRow["sndHandNo"].ToString());
					}else {
						sParam += string.Format("&sndTelNo={0}",	 _nRow["sndTelNo"].ToString().Replace("-", ""));
						sParam += string.Format("&sndHandNo={0}",	_nRow["sndHandNo"].ToString().Replace("-", ""));
					}

					sParam += string.Format("&sndZipCd={0}",     _nRow["sndZipCd"].ToString());
					sParam += string.Format("&sndZipSeq={0}",    _nRow["sndZipSeq"].ToString());
					sParam += string.Format("&sndCustAddr1={0}", Uri.EscapeDataString(_nRow["sndCustAddr1"].ToString()));
					sParam += string.Format("&sndCustAddr2={0}", Uri.EscapeDataString(_nRow["sndCustAddr2"].ToString()));
					sParam += string.Format("&rcvCustNm={0}",	Uri.EscapeDataString(_nRow["rcvCustNm"].ToString()));

					if(sEncryptValue == "0"){
						sParam += string.Format("&rcvTelNo={0}",	_nRow["rcvTelNo_Real"].ToString());
						sParam += string.Format("&rcvHandNo={0}",	_nRow["rcvHandNo_Real"].ToString());
					}else{
						sParam += string.Format("&rcvTelNo={0}",	 _nRow["rcvTelNo_Real"].ToString().Replace("-", ""));
						sParam += string.Format("&rcvHandNo={0}",	 _nRow["rcvHandNo_Real"].ToString().Replace("-", ""));
					}

					sParam += string.Format("&rcvZipCd={0}",		_nRow["rcvZipCd"].ToString());
					sParam += string.Format("&rcvZipSeq={0}",	    _nRow["rcvZipSeq"].ToString());
					sParam += string.Format("&rcvCustAddr1={0}",	Uri.EscapeDataString(_nRow["rcvCustAddr1"].ToString()));
					sParam += string.Format("&rcvCustAddr2={0}",	Uri.EscapeDataString(_nRow["rcvCustAddr2"].ToString()));
					sParam += string.Format("&freightType={0}",		_nRow["freightType"].ToString());
					sParam += string.Format("&qty={0}",				_nRow["qty"].ToString());
					sParam += string.Format("&rcvBranCd={0}",	    _nRow["rcvBranCd"].ToString());
					sParam += string.Format("&goodsNm={0}",			Uri.EscapeDataString(_nRow["goodsNm"].ToString()));
					sParam += string.Format("&priceAmt={0}",	    _nRow["priceAmt"].ToString());
					sParam += string.Format("&extraAmt={0}",		_nRow["extraAmt"].ToString());
					sParam += string.Format("&goodsAmt={0}",		_nRow["goodsAmt"].ToString());
					sParam += string.Format("&airAmtType={0}",		_nRow["airAmtType"].ToString());
					sParam += string.Format("&shipAmtYn={0}",	    _nRow["shipAmtYn"].ToString());
					sParam += string.Format("&takeDt={0}",			_nRow["takeDt"].ToString());
					sParam += string.Format("&remarks={0}",			Uri.EscapeDataString(_nRow["remarks"].ToString()));
					sParam += string.Format("&fixTakeNo={0}",		_nRow["fixTakeNo"].ToString());

					strReturn2 = J3Main.Modules.NetUtil.GetWebPostResult(url, sParam, Encoding.UTF8, Encoding.UTF8, false, "");

					strReturn2 = strReturn2.Replace("Ξ≡〓", "");
					strReturn2 = strReturn2.Replace("\r\n", "");

					if (strReturn2.StartsWith("[ok]"))
					{
						string strMsg = J3Main.Modules.NetUtil.WebResultParseData(strReturn2, "message");
						if (strMsg != "")
						{
							string[] arrResult = strMsg.Split('Ξ');
							if (arrResult.Length > 0)
							{
								// The relay check is looser than the direct one: the first field
								// only has to contain TRUE somewhere in it.
								if (arrResult[0].Contains("TRUE"))
								{
									bRes = true;
								}
								else
								{
									_sErrMsg = "에러: " + strMsg;
								}
							}
							else
							{
								_sErrMsg = "에러: " + strMsg;
							}
						}
						else
						{
							// An "[ok]" reply with no message still counts as a failure and gets
							// this fixed text.
							_sErrMsg = "알수없는 오류가 EDI송장출력이 실패하였습니다.";
						}
					}
					else
					{
						_sErrMsg = "에러: " + strReturn2;
					}
				}
            }
            catch (Exception ex)
            {
                // Any exception, including a missing row column or a malformed direct reply,
                // becomes false with its message.
                _sErrMsg = "에러: " + ex.Message;
                return bRes;
            }
            return bRes;
        }


        /// <summary>
        /// Sends an HTTP GET to SERVER_URL with the operation name and a fixed query, saves the
        /// reply and loads it into a local DataSet only to print its row count to the console. No
        /// statement here assigns dt, so callers receive null. The saved reply file is not deleted
        /// by this method.
        /// </summary>
        public static DataTable W_CSharp_NTx_Get_Area()
        {
            DataTable dt = null;

            try
            {
                string fUrl = string.Empty;
                string strReturn = string.Empty;
                string strFullName = string.Empty;
                string strFullName_Out = string.Empty;
                string strSQL = string.Empty;
                string strEnv = string.Empty;

                strEnv = "W_CSharp_NTx_Get_Area_R.xml";

                // The credential check is not run here; the query uses fixed literal values
                // instead of m_sId and m_sPwd.
                MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                String fFull = string.Empty;
                String site = string.Empty;

                fUrl = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_W_CSharp_NTx_Get_Area.xml";
                fFull = m_XmlFilePath + "\\" + fUrl;

                // The query values are joined without URL escaping, so they must contain no
                // reserved characters.
                site = "userID=" + "YOUR_USER_ID" + "&passWord=" + "YOUR_PASSWORD" + "&updDate=" + "20180806";
                try
                {
                    // GetResponse throws a WebException on a failed status. The inner catch below
                    // turns that into a message box.
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(SERVER_URL + "/W_CSharp_NTx_Get_Area?" + site);
                    webRequest.Method = "GET";
                    StreamReader br = new StreamReader(((HttpWebResponse)webRequest.GetResponse()).GetResponseStream(), Encoding.GetEncoding("utf-8"), true);

                    strFullName_Out = br.ReadToEnd();
                    // fUrl is reused as the output path. The timestamp is followed directly by
                    // strEnv with no separator, so two calls in the same second write the same
                    // file.
                    fUrl = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + strEnv;

                    File.WriteAllText(fUrl, strFullName_Out, Encoding.GetEncoding("utf-8"));

                    // After this message the method still goes on. ReadXml then throws on the
                    // missing file, and the error is shown a second time by the inner catch.
                    if (File.Exists(fUrl) == false)
                    {
                        MessageBox.Show("고도몰5 서버에서 결과값을 받아오지 못했습니다.\n잠시후 다시 시도하여 주십시오.", J3Main.Properties.Resources.Str01055);
                    }

                    DataSet dsTemp = new DataSet();

                    dsTemp.ReadXml(fUrl, XmlReadMode.ReadSchema);
                    FileStream fsReadXml = new FileStream(fUrl, FileMode.Open);

                    try
                    {
                        dsTemp.ReadXml(fsReadXml);

                        // If no table was inferred, Tables[0] throws. That error is only written
                        // to the console.
                        Console.WriteLine("총 " + dsTemp.Tables[0].Rows.Count.ToString() + "개의 레코드가 조회되었습니다..");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("에러: " + ex.Message);
                    }
                    finally
                    {
                        fsReadXml.Close();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, J3Main.Properties.Resources.Str01055);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message.ToString());
            }
            return dt;
        }

        /// <summary>
        /// 000000000002, 운송장번호
        /// </summary>
        public static String GetSlipNo(Boolean _bCreateYn)
        {
            // Takes the smallest unused number (useyn = 0), marks it used and returns it, or
            // returns "" when none is left. Because of IFNULL the query yields one row even when
            // the table has no unused numbers; the value is then '', and the UPDATE below matches
            // nothing.
            String sResult = String.Empty;
            String sSql = String.Empty;
            DataTable dtTemp = null;


            sSql = "SELECT IFNULL(MIN(a.invoice),'') AS invoice FROM ilogen_invoice AS a WHERE a.useyn = 0";
            dtTemp = GVar.Db.GetDataTable(sSql,true,false);


            if (dtTemp != null && dtTemp.Rows.Count == 1)
            {
                sResult = dtTemp.Rows[0]["invoice"].ToString();
                // The value is escaped the same way as in the insert path so it matches the stored
                // literal.
                sSql = "UPDATE ilogen_invoice SET useyn = 1 WHERE invoice = '" + sResult.Replace("\\", "\\\\").Replace("'", "''") + "'";
                GVar.Db.ExecuteNonQuerySilent(sSql);
            }

            // When the cache is empty and creation is requested, a fresh batch is fetched, but
            // this call still returns "". The caller must call again to get a number.
            if (_bCreateYn == true && sResult == "")
            {
                W_CSharp_Tx_Get_SlipNo();
            }


            return sResult;
        }

        /// <summary>
        /// Sends an address and returns one text result, or "" on any failure. Apart from
        /// InitModilogen's message box, no errors are shown. Neither branch sends the credentials;
        /// only the address goes out.
        /// </summary>
        public static String W_PHP_NTx_DlvSalesNm_Get_Select(String _sAddr)
        {
            String strReturn = string.Empty;


            if (!InitModilogen()) return strReturn;


            string strErrMsg = String.Empty;
            string strErrCd = String.Empty;
            string strErr = String.Empty;
            string strFullName = String.Empty;
            string strFullName_Out = String.Empty;
            string strRid = String.Empty;

            MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

            try
            {
                string strReturn2 = string.Empty;

                if (GVar.ConfigDB.GetValue("로젠택배경유서버", "1") == "0")
                {
                    strRid = Guid.NewGuid().ToString();

                    strFullName = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_PHP_NTx_DlvSalesNm_Get_Select_In.xml";

                    XmlTextWriter writer = W_CSharp_Head(new XmlTextWriter(strFullName, Encoding.UTF8));

                    writer.WriteStartElement("soap:Body");
                    writer.WriteStartElement("W_PHP_NTx_DlvSalesNm_Get_Select");
                    writer.WriteAttributeString("xmlns", ENDPOINT_URL_PHP);
                    writer.WriteElementString("strAddr", _sAddr);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();

                    XmlDocument xDoc = new XmlDocument();
                    xDoc.Load(strFullName);

                    IXMLHTTPRequest request = new XMLHTTP();

                    request.open("POST", SERVER_URL_PHP, false, Type.Missing, Type.Missing);
                    request.setRequestHeader("Content-Type", "text/xml; charset=UTF-8");
                    request.send(xDoc.InnerXml);

                    string strResponse = request.responseText.ToString();

                    strFullName_Out = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_PHP_NTx_DlvSalesNm_Get_Select_Out.xml";

                    File.WriteAllText(strFullName_Out, strResponse, Encoding.UTF8);

                    // This path returns "" silently, unlike the other calls, which show a box.
                    if (File.Exists(strFullName_Out) == false)
                    {
                        DelLocalXml(strFullName);
                        DelLocalXml(strFullName_Out);
                        return (strReturn);
                    }

                    DataSet dsTemp = new DataSet();

                    dsTemp.ReadXml(strFullName_Out, XmlReadMode.ReadSchema);
                    FileStream fsReadXml = new FileStream(strFullName_Out, FileMode.Open);

                    try
                    {
                        dsTemp.ReadXml(fsReadXml);

                        // The table is looked up by the name inferred from the response element,
                        // and the result is the first column of its first row.
                        if (dsTemp.Tables.Count > 0 && dsTemp.Tables["W_PHP_NTx_DlvSalesNm_Get_SelectResponse"] != null
                             && dsTemp.Tables["W_PHP_NTx_DlvSalesNm_Get_SelectResponse"].Rows.Count > 0)
                        {
                            strReturn = dsTemp.Tables["W_PHP_NTx_DlvSalesNm_Get_SelectResponse"].Rows[0][0].ToString();

                            if (strReturn != "")
                            {
                                // The separator characters become spaces and the ends are trimmed,
                                // so "AΞB" gives "A B". This direct branch returns every field
                                // joined this way, while the relay branch returns only the first
                                // field.
                                strReturn = strReturn.Replace('Ξ', ' ').Replace('≡', ' ').Replace('〓', ' ').Trim();

                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        fsReadXml.Close();
                        DelLocalXml(strFullName);
                        DelLocalXml(strFullName_Out);
                    }
                }else
                {
                    string sParam = string.Empty;
                    string url = MJ_URL + "Get_DlvSalesNm_Get_Select.php";

                    sParam = string.Format("&url={0}", SERVER_URL_PHP);
                    sParam += string.Format("&f_name={0}", "W_PHP_NTx_DlvSalesNm_Get_Select");
                    sParam += string.Format("&f_rname={0}", "W_PHP_NTx_DlvSalesNm_Get_SelectResult");
                    sParam += string.Format("&strAddr={0}", Uri.EscapeDataString(_sAddr));

                    strReturn2 = J3Main.Modules.NetUtil.GetWebPostResult(url, sParam, Encoding.UTF8, Encoding.UTF8, false, "");

                    strReturn2 = strReturn2.Replace("Ξ≡〓", "");
                    strReturn2 = strReturn2.Replace("\r\n", "");
                    
                    if (strReturn2.StartsWith("[ok]"))
                    {
                        string strMsg = J3Main.Modules.NetUtil.WebResultParseData(strReturn2, "message");
                        if(strMsg != "")
                        {
                            string[] arrResult = strMsg.Split('Ξ');
                            if(arrResult.Length > 0)
                            {
                                strReturn = arrResult[0];
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return strReturn;
        }

        /// <summary>
        /// Returns, through _dt, a one-row table with SALES_CD, SALES_NM, BRAN_CD and BRAN_NM for
        /// the configured account, or null on failure. Every exception is swallowed, so the caller
        /// cannot tell a failed request from an empty reply.
        /// </summary>
        public static void W_CSharp_NTx_Get_FixCustSales(out DataTable _dt)
        {
            _dt = null;
            DataRow drNewrow = null;

            if (!InitModilogen()) return;

            String strReturn = String.Empty;
            String strErrMsg = String.Empty;
            String strErrCd = String.Empty;
            String strErr = String.Empty;
            String strFullName = String.Empty;
            String strFullName_Out = String.Empty;
            String strRid = String.Empty;

            MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

            try
            {
                string strReturn2 = string.Empty;

                if (GVar.ConfigDB.GetValue("로젠택배경유서버", "1") == "0")
                {
                    strRid = Guid.NewGuid().ToString();

                    strFullName = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_CSharp_NTx_Get_FixCustSales_In.xml";

                    XmlTextWriter writer = W_CSharp_Head(new XmlTextWriter(strFullName, Encoding.UTF8));

                    writer.WriteStartElement("soap:Body");
                    writer.WriteStartElement("W_CSharp_NTx_Get_FixCustSales");
                    writer.WriteAttributeString("xmlns", ENDPOINT_URL);
                    writer.WriteElementString("userID", m_sId);
                    // The body carries only the credentials; the reply is tied to the account they
                    // identify.
                    writer.WriteElementString("passWord", m_sPwd);

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();

                    XmlDocument xDoc = new XmlDocument();
                    xDoc.Load(strFullName);

                    IXMLHTTPRequest request = new XMLHTTP();

                    request.open("POST", SERVER_URL, false, Type.Missing, Type.Missing);
                    request.setRequestHeader("Content-Type", "text/xml; charset=UTF-8");
                    request.send(xDoc.InnerXml);

                    strReturn = request.responseText.ToString();

                    strFullName_Out = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_CSharp_NTx_Get_FixCustSales_Out.xml";

                    File.WriteAllText(strFullName_Out, strReturn, Encoding.UTF8);

                    if (File.Exists(strFullName_Out) == false)
                    {
                        MessageBox.Show("파일결과 XML파일 Load실패");
                        DelLocalXml(strFullName);
                        DelLocalXml(strFullName_Out);
                        return;
                    }

                    DataSet dsTemp = new DataSet();

                    dsTemp.ReadXml(strFullName_Out, XmlReadMode.ReadSchema);
                    FileStream fsReadXml = new FileStream(strFullName_Out, FileMode.Open);

                    try
                    {
                        dsTemp.ReadXml(fsReadXml);

                        if (dsTemp.Tables.Count > 0 && dsTemp.Tables[0].Rows.Count > 0)
                        {
                            // Columns are copied by name from the first reply row. If one is
                            // missing, the throw comes after _dt is created, leaving an empty
                            // four-column table.
                            DataRow drResult = dsTemp.Tables[0].Rows[0];
                            _dt = new DataTable();
                            _dt.Columns.Add("SALES_CD", typeof(String));
                            _dt.Columns.Add("SALES_NM", typeof(String));
                            _dt.Columns.Add("BRAN_CD", typeof(String));
                            _dt.Columns.Add("BRAN_NM", typeof(String));

                            drNewrow = _dt.NewRow();
                            drNewrow["SALES_CD"] = drResult["SALES_CD"].ToString();
                            drNewrow["SALES_NM"] = drResult["SALES_NM"].ToString();
                            drNewrow["BRAN_CD"] = drResult["BRAN_CD"].ToString();
                            drNewrow["BRAN_NM"] = drResult["BRAN_NM"].ToString();

                            _dt.Rows.Add(drNewrow);
                            _dt.AcceptChanges();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        fsReadXml.Close();
                        DelLocalXml(strFullName);
                        DelLocalXml(strFullName_Out);
                    }
                }else{
                    string sParam = string.Empty;
                    string url = MJ_URL + "Get_FixCustSales.php";

                    sParam = string.Format("&url={0}", SERVER_URL_PHP);
                    sParam += string.Format("&f_name={0}", "W_PHP_NTx_Get_FixCustSales");
                    sParam += string.Format("&f_rname={0}", "W_PHP_NTx_Get_FixCustSalesResult");
                    sParam += string.Format("&userID={0}", Uri.EscapeDataString(m_sId));
                    sParam += string.Format("&passWord={0}", Uri.EscapeDataString(m_sPwd));

                    strReturn2 = J3Main.Modules.NetUtil.GetWebPostResult(url, sParam, Encoding.UTF8, Encoding.UTF8, false, "");

                    strReturn2 = strReturn2.Replace("Ξ≡〓", "");
                    strReturn2 = strReturn2.Replace("\r\n", "");

                    if (strReturn2.StartsWith("[ok]"))
                    {
                        string strMsg = J3Main.Modules.NetUtil.WebResultParseData(strReturn2, "message");
                        if (strMsg != "")
                        {
                            string[] arrResult = strMsg.Split('Ξ');

                            // The relay reply needs exactly four fields: "01ΞAΞ02ΞB" gives one
                            // row, while three or five fields leave _dt null.
                            if (arrResult.Length == 4)
                            {
                                _dt = new DataTable();
                                _dt.Columns.Add("SALES_CD", typeof(String));
                                _dt.Columns.Add("SALES_NM", typeof(String));
                                _dt.Columns.Add("BRAN_CD", typeof(String));
                                _dt.Columns.Add("BRAN_NM", typeof(String));

                                drNewrow = _dt.NewRow();
                                drNewrow["SALES_CD"] = arrResult[0].ToString();
                                drNewrow["SALES_NM"] = arrResult[1].ToString();
                                drNewrow["BRAN_CD"] = arrResult[2].ToString();
                                drNewrow["BRAN_NM"] = arrResult[3].ToString();

                                _dt.Rows.Add(drNewrow);
                                _dt.AcceptChanges();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Returns 1 with a formatted scan time and status for the first usable tracking row.
        /// Returns 0 when the reply has no non-empty rows. Returns -1 with the reason in _sMsg when
        /// the credentials are missing, the request fails or the content cannot be read.
        /// </summary>
        public static int W_PHP_NTx_Get_Trace(String _sSlipNo, out string _sMsg)
        {
            _sMsg = string.Empty;

            if (!InitModilogen())
            {
                _sMsg = "로젠택배 ID/PASSWORD 설정이 없습니다.";
                return -1;
            }

            String strContent = string.Empty;
            String strFullName = string.Empty;
            String strFullName_Out = string.Empty;

            try
            {
                string strReturn = string.Empty;

                if (GVar.ConfigDB.GetValue("로젠택배경유서버", "1") == "0")
                {
                    // Only this branch writes files, so the folder is created here rather than at
                    // the top.
                    MjLib.FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                    string strRid = Guid.NewGuid().ToString();
                    strFullName = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_PHP_NTx_Get_Trace_In.xml";

                    XmlTextWriter writer = W_CSharp_Head(new XmlTextWriter(strFullName, Encoding.UTF8));

                    writer.WriteStartElement("soap:Body");
                    writer.WriteStartElement("W_PHP_NTx_Get_Trace");
                    writer.WriteAttributeString("xmlns", ENDPOINT_URL_PHP);
                    writer.WriteElementString("userID", m_sId);
                    writer.WriteElementString("passWord", m_sPwd);
                    writer.WriteElementString("slipNo", _sSlipNo);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();

                    XmlDocument xDoc = new XmlDocument();
                    xDoc.Load(strFullName);

                    IXMLHTTPRequest request = new XMLHTTP();
                    request.open("POST", SERVER_URL_PHP, false, Type.Missing, Type.Missing);
                    request.setRequestHeader("Content-Type", "text/xml; charset=UTF-8");
                    request.send(xDoc.InnerXml);

                    strReturn = request.responseText.ToString();

                    strFullName_Out = m_XmlFilePath + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + strRid + "_W_PHP_NTx_Get_Trace_Out.xml";
                    // The reply is saved for parity with the other calls but parsed straight from
                    // the string. Both files are removed by the finally block.
                    File.WriteAllText(strFullName_Out, strReturn, Encoding.UTF8);

                    XmlDocument responseDoc = new XmlDocument();
                    responseDoc.XmlResolver = null;
                    responseDoc.LoadXml(strReturn);
                    // Matching on local-name() finds the result element whatever namespace prefix
                    // the reply uses.
                    XmlNode resultNode = responseDoc.SelectSingleNode("//*[local-name()='W_PHP_NTx_Get_TraceResult']");
                    if (resultNode == null)
                    {
                        _sMsg = "화물추적 응답을 해석하지 못했습니다.";
                        return -1;
                    }

                    strContent = resultNode.InnerText;
                }
                else
                {
                    string sParam = string.Empty;
                    string url = MJ_URL + "Get_Trace.php";

                    sParam = string.Format("&url={0}", SERVER_URL_PHP);
                    sParam += string.Format("&f_name={0}", "W_PHP_NTx_Get_Trace");
                    sParam += string.Format("&f_rname={0}", "W_PHP_NTx_Get_TraceResult");
                    sParam += string.Format("&userID={0}", Uri.EscapeDataString(m_sId));
                    sParam += string.Format("&passWord={0}", Uri.EscapeDataString(m_sPwd));
                    sParam += string.Format("&slipNo={0}", _sSlipNo);

                    strReturn = J3Main.Modules.NetUtil.GetWebPostResult(url, sParam, Encoding.UTF8, Encoding.UTF8, false, "");
                    // Unlike the other relay calls, this reply is not stripped of the separator
                    // sequence. The split below treats ≡ and 〓 as row breaks instead.
                    if (strReturn == null || !strReturn.StartsWith("[ok]"))
                    {
                        _sMsg = "화물추적 조회에 실패했습니다. " + strReturn;
                        return -1;
                    }

                    strContent = J3Main.Modules.NetUtil.WebResultParseData(strReturn, "message");
                }

                if (strContent == null)
                {
                    strContent = string.Empty;
                }

                // Rows are separated by ≡, 〓, CR or LF, with empty pieces dropped. Within a row, Ξ
                // separates columns: column 1 is a yyyyMMdd date, column 2 an HHmmss time and
                // column 3 the status. Column 0 is not read.
                string[] rows = strContent.Split(new char[] { '≡', '〓', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                bool bHasRow = false;

                foreach (string row in rows)
                {
                    string[] columns = row.Split('Ξ');
                    // Rows made only of separators and whitespace are skipped and do not count as
                    // content.
                    if (row.Replace("Ξ", "").Trim() == "")
                    {
                        continue;
                    }

                    // Once any real row is seen, content that cannot be parsed ends in -1 instead
                    // of the 0 that means no tracking data.
                    bHasRow = true;
                    if (columns.Length < 4)
                    {
                        continue;
                    }

                    string sDlvDt = columns[1].Trim();
                    // A row whose date is not exactly eight digits is skipped, so the Substring
                    // calls below always have eight characters.
                    if (sDlvDt.Length != 8 || !System.Text.RegularExpressions.Regex.IsMatch(sDlvDt, "^[0-9]{8}$"))
                    {
                        continue;
                    }

                    string sDlvTime = columns[2].Trim();
                    // A six-digit time is reformatted, so "143005" becomes "14:30:05". Any other
                    // time text is shown unchanged.
                    if (sDlvTime.Length == 6 && System.Text.RegularExpressions.Regex.IsMatch(sDlvTime, "^[0-9]{6}$"))
                    {
                        sDlvTime = sDlvTime.Substring(0, 2) + ":" + sDlvTime.Substring(2, 2) + ":" + sDlvTime.Substring(4, 2);
                    }

                    string sDetailResult = columns[3].Trim();
                    // The date is split into year, month and day with hyphens, giving "yyyy-MM-dd"
                    // followed by the time.
                    _sMsg = string.Format("스캔일시: {0}-{1}-{2} {3}",
                        sDlvDt.Substring(0, 4),
                        sDlvDt.Substring(4, 2),
                        sDlvDt.Substring(6, 2),
                        sDlvTime);
                    if (sDetailResult != "")
                    {
                        _sMsg += "\n화물상태: " + sDetailResult;
                    }

                    // Only the first row that parses is reported, so the row order in the reply
                    // decides which scan the user sees.
                    return 1;
                }

                if (bHasRow)
                {
                    // The raw content, with Ξ turned into spaces, is included so the user can see
                    // what could not be read.
                    _sMsg = "화물추적 결과를 해석하지 못했습니다. (" + strContent.Replace("Ξ", " ").Trim() + ")";
                    return -1;
                }

                return 0;
            }
            catch (Exception ex)
            {
                _sMsg = ex.Message;
                return -1;
            }
            finally
            {
                // This runs on every path, including the early returns, so no trace files are left
                // behind. In the relay branch both names are empty and nothing is deleted.
                DelLocalXml(strFullName);
                DelLocalXml(strFullName_Out);
            }
        }

        /// <summary>
        /// Writes the XML declaration, turns on indentation and opens soap:Envelope with the soap,
        /// xsi and xsd namespace declarations. It returns the same writer with the envelope still
        /// open. The caller must write soap:Body and close both elements before WriteEndDocument.
        /// </summary>
        private static XmlTextWriter W_CSharp_Head(XmlTextWriter _writer)
        {
            _writer.WriteStartDocument();
            // Formatting is set before the first element is written, so the whole envelope is
            // indented.
            _writer.Formatting = Formatting.Indented;
            // The prefixed name is written as literal text; the xmlns:soap attribute on the same
            // element binds the prefix.
            _writer.WriteStartElement("soap:Envelope");
            _writer.WriteAttributeString("xmlns:soap", "http://schemas.xmlsoap.org/soap/envelope/");
            _writer.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            _writer.WriteAttributeString("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");

            return _writer;
        }

        /// <summary>
        /// Deletes the file if it exists and swallows every error, so cleanup never replaces the
        /// caller's result or message with a file-system exception.
        /// </summary>
        private static void DelLocalXml(string _sFullName)
        {
            try
            {
                if (File.Exists(_sFullName))
                {
                    FileInfo f = new FileInfo(_sFullName);
                    f.Delete();
                }
            }
            catch
            {
            }

        }

    }
}
