/*
 * Reads e-signature document status from a remote REST documents endpoint and reshapes the JSON
 * into DataTables whose columns come from the local modusign_list_m and modusign_list_d tables. A
 * single lazily created instance holds the credentials. RequestModuSign must run first: it loads a
 * login email and API key for an ocode from modusign_key, and GetBase64Auth reads them to build
 * the Basic Authorization header. ModuSignDocDetail calls GetApiDocumentDet with "/" plus a
 * document id. It fills one master row from the top-level fields and one detail row per
 * participant, then stamps each participant's signing time from the signings array. Failures
 * return null, with an optional message box.
 */
using MjLib.DB;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;

namespace J3Main.BaseClasses
{
    public class ModModuSign
    {
        /// <summary>
        /// Null until RequestModuSign finds a modusign_key row, and reset to null at the start of
        /// every RequestModuSign call.
        /// </summary>
        public ModuSignAutoInfo ModuSignOauthInfo { get; private set; }
        public class ModuSignAutoInfo
        {
            public string Login_email { get; set; }
            public string Api_key { get; set; }
        }

        /// <summary>
        /// Holds the ocode of the latest RequestModuSign call; the code shown only writes it and
        /// passes it to ModuSignAppInfo.
        /// </summary>
        int m_Ocode;

        private readonly string m_BasicUrl_Documents = "https://api.modusign.co.kr/documents"; //문서 조회

        /// <summary>
        /// Lazy&lt;T&gt; builds the single instance on first access to Instance, and the private
        /// constructor keeps other code from creating more.
        /// </summary>
        private static readonly Lazy<ModModuSign> instance = new Lazy<ModModuSign>(() => new ModModuSign());

        public static ModModuSign Instance
        {
            get { return instance.Value; }
        }

        private ModModuSign()
        {
        }

        /// <summary>
        /// Loads the stored credentials for the given ocode; returns true only when a modusign_key
        /// row was found. Credentials from an earlier call are cleared before loading.
        /// </summary>
        public bool RequestModuSign(Database _db, int _Ocode = 1)
        {
            m_Ocode = _Ocode;
            // Clearing first means a failed lookup for a new ocode cannot leave the previous
            // ocode's credentials behind, so the result reflects this call alone.
            ModuSignOauthInfo = null;
            ModuSignAppInfo(_db, m_Ocode);
            if (ModuSignOauthInfo != null)
            {
                return true;
            }
            return false;
        }

        private void ModuSignAppInfo(Database _db, int _Ocode = 1)
        {
            //시리얼 키 조회하기
            string sSql = string.Format("SELECT code, login_email, api_key, ocode FROM modusign_key WHERE ocode = {0}", _Ocode);
            DataTable dt = _db.GetDataTable(sSql);

            // A null table or zero rows leaves ModuSignOauthInfo null, which RequestModuSign
            // reports as false.
            if (dt == null) { return; }
            if (dt.Rows.Count < 1) { return; }

            // Only the first row is used; further rows with the same ocode are ignored.
            ModuSignOauthInfo = new ModuSignAutoInfo();
            // A DBNull column turns into an empty string here, not null.
            ModuSignOauthInfo.Login_email = dt.Rows[0]["login_email"].ToString();
            ModuSignOauthInfo.Api_key = dt.Rows[0]["api_key"].ToString();
        }

        /// <summary>
        /// Counts every row in modusign_key regardless of ocode, so any registered account makes
        /// this true.
        /// </summary>
        public bool CheckApiYn(Database _db)
        {
            //모두싸인 계정정보가 등록되어있는지 확인
            int useyn = _db.GetRowCount("modusign_key");
            if (useyn > 0) { return true; }

            return false;
        }

        /// <summary>
        /// Appends _sParam verbatim to the documents URL, so the caller supplies the leading "/" or
        /// query string. Only WebException is caught here; a JSON parse error or missing
        /// credentials surface as other exceptions and reach the caller's catch block.
        /// </summary>
        private JObject GetApiDocumentDet(string _sParam, bool _bMsgYn = false)
        {
            try
            {
                // This sets the protocol process-wide for later ServicePointManager connections,
                // not just for this request.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

                // Reads ModuSignOauthInfo, so RequestModuSign must have loaded credentials before
                // any request is sent.
                string base64Auth = GetBase64Auth();

                var request = (HttpWebRequest)WebRequest.Create(m_BasicUrl_Documents + _sParam);
                request.Method = "GET";
                request.ContentType = "application/json";
                request.Accept = "application/json";
                request.Headers.Add("Authorization", "Basic " + base64Auth);

                string strResponse = string.Empty;
                // GetResponse throws WebException for error statuses, so those land in the catch
                // block rather than in the status check below.
                using (HttpWebResponse httpResponse = (HttpWebResponse)request.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        strResponse = streamReader.ReadToEnd();
                    }
                    // A success status other than 200 leaves strResponse empty, and an empty body
                    // also gives null instead of a parse attempt.
                    if (strResponse.Equals(string.Empty)) { return null; }

                    JObject MyObj = JObject.Parse(strResponse);
                    return MyObj;
                }
            }
            catch (WebException ex)
            {
                // The dialog appears only when the caller asked for messages; either way the
                // result is null.
                if (_bMsgYn) { MessageBox.Show(ex.Message + "\n해당 문서ID로 작성된 문서가 없거나\nAPI KEY/계정정보가 잘못 입력된 상태이니\n확인 후 다시 시도하여 주십시오.", "확인"); }
                return null;
            }
        }

        /// <summary>
        /// Returns a DataSet with a "Master" table holding one row and a "Detail" table with one
        /// row per participant. Returns null on any failure. A table with no rows is left out, so
        /// callers must check which tables exist.
        /// </summary>
        public DataSet ModuSignDocDetail(string _sDocId, bool _bMsgYn = false)
        {
            try
            {
                DataSet dsResult = new DataSet();
                JObject myObj = new JObject();

                string sParam = string.Empty;
                sParam = "/";
                // For a document id of "abc" the request path becomes "/abc" after the documents
                // URL.
                sParam += _sDocId;

                //문서을 조회한다.
                myObj = GetApiDocumentDet(sParam, _bMsgYn);

                if (myObj == null) { return null; }

                // The midx = -1 queries return the column schema with no rows, and Copy gives
                // independent tables that can be renamed and added to the new DataSet. These go
                // through GVar.Db rather than a passed-in database.
                DataTable dt_DocMst = GetModuSignDocMstEmptyTable().Copy();
                DataTable dt_DocDet = GetModuSignDocDetEmptyTable().Copy();

                dt_DocMst.TableName = "Master";
                dt_DocDet.TableName = "Detail";

                DataRow dr_Mst = dt_DocMst.NewRow();

                // Every field below is written only when its key is present, so absent keys leave
                // the column as DBNull.
                if (myObj["id"] != null) //문서ID
                {
                    dr_Mst["doc_id"] = myObj["id"].ToString();
                }

                if (myObj["status"] != null) //문서상태 DRAFT / PENDING / COMPLETED / ABORTED
                {
                    dr_Mst["doc_status"] = myObj["status"].ToString();
                }

                JToken requester = myObj.SelectToken("requester"); //요청자 정보
                if (requester != null && requester.HasValues)
                {
                    if (requester["email"] != null)
                    {
                        dr_Mst["req_email"] = requester["email"].ToString();
                    }
                    if (requester["name"] != null)
                    {
                        dr_Mst["req_name"] = requester["name"].ToString();
                    }
                }

                if (myObj["createdAt"] != null) //문서생성일
                {
                    // Convert.ToDateTime parses with the current culture, and a value it cannot
                    // parse throws and makes the whole method return null.
                    dr_Mst["created_dttime"] = Convert.ToDateTime(myObj["createdAt"].ToString());
                }

                if (myObj["updatedAt"] != null) // 문서정보 수정일
                {
                    dr_Mst["updated_dttime"] = Convert.ToDateTime(myObj["updatedAt"].ToString());
                }

                if (myObj["startedAt"] != null) // 문서서명 시작일
                {
                    dr_Mst["started_dttime"] = Convert.ToDateTime(myObj["startedAt"].ToString());
                }

                if (myObj["currentSigningOrder"] != null) // 현재 서명 순데 ※ 『ordering』 처리하는 경우, 해당 값을 참고하여 서명 순서를 체크 해야 합니다. 문서상태와 서명상태에 따라 반환값이 달라집니다.
                {
                    // int.Parse throws on a non-numeric value, which sends control to the outer
                    // catch.
                    dr_Mst["cur_sign_seq"] = int.Parse(myObj["currentSigningOrder"].ToString());
                }

                JToken abort = myObj.SelectToken("abort"); //문서서명 파기 정보 (※ 문서가 파기된 경우에만 해당)
                if (abort != null && abort.HasValues)
                {
                    if (abort["type"] != null) // 파기 유형 USER  해당 문서의 요청자 DECLINE    서명참여자의 서명거절 TIMEOUT   서명 만기일 경과 INVALID   서명요청 생성 중 오류발생 REREQUEST 문서에 대한 서명 재요청
                    {
                        dr_Mst["abort_status"] = abort["type"].ToString();
                    }
                    if (abort["message"] != null)
                    {
                        dr_Mst["abort_msg"] = abort["message"].ToString();
                    }
                    if (abort["abortedAt"] != null)
                    {
                        dr_Mst["abort_dttime"] = Convert.ToDateTime(abort["abortedAt"].ToString());
                    }
                    if (abort["participantId"] != null) // 서명 거절한 서명 참여자의 id(파기 유형이 DECLINE인 경우에만 해당)
                    {
                        dr_Mst["abort_name_id"] = abort["participantId"].ToString();
                    }
                }


                JToken file = myObj.SelectToken("file"); //문서 파일 정보
                if (file != null && file.HasValues)
                {
                    if (file["downloadUrl"] != null)
                    {
                        dr_Mst["file_url"] = file["downloadUrl"].ToString(); // 서명완료된 pdf 원본 파일
                    }
                }

                JToken auditTrail = myObj.SelectToken("auditTrail"); //감사증적 파일 정보
                if (auditTrail != null && auditTrail.HasValues)
                {
                    if (auditTrail["downloadUrl"] != null)
                    {
                        dr_Mst["trail_url"] = auditTrail["downloadUrl"].ToString(); //감사증적 원본 파일
                    }
                }

                // The master row is added only after all its fields are set, and it is always the
                // single master row.
                dt_DocMst.Rows.Add(dr_Mst);


                JToken participants = myObj.SelectToken("participants"); // 서명참여자
                // Each participant token with values becomes one detail row; empty tokens are
                // skipped.
                if (participants.HasValues && participants.Count() > 0)
                {
                    foreach (JToken part in participants)
                    {
                        if (part.HasValues)
                        {
                            DataRow dr_Det = dt_DocDet.NewRow();

                            if (part["signingOrder"] != null) // 서명순서
                            {
                                dr_Det["seq"] = int.Parse(part["signingOrder"].ToString());
                            }
                            if (part["id"] != null) // 서명자 ID
                            {
                                dr_Det["part_id"] = part["id"].ToString();
                            }
                            if (part["type"] != null) // 서명자 구분(SIGNER : 서명참여자 / REFERRER : 참조참여자)
                            {
                                dr_Det["part_type"] = part["type"].ToString();
                            }
                            if (part["name"] != null) // 서명참여자명
                            {
                                dr_Det["part_name"] = part["name"].ToString();
                            }

                            JToken signingDue = part.SelectToken("signingDue"); //서명 만기일시
                            if (signingDue != null && signingDue.HasValues)
                            {
                                if (signingDue["valid"] != null) // 문서서명 만기일 유효여부
                                {
                                    bool bValid = false;
                                    // A present "valid" flag is converted with Value<bool>; when
                                    // the key is missing, sign_valid falls back to false.
                                    if (signingDue["valid"] != null && signingDue["valid"].Value<bool>()) { bValid = true; }
                                    dr_Det["sign_valid"] = bValid;
                                }
                                else
                                {
                                    dr_Det["sign_valid"] = false;
                                }

                                if (signingDue["datetime"] != null) // 문서서명 만기일시
                                {
                                    dr_Det["valid_dttime"] = Convert.ToDateTime(signingDue["datetime"].ToString());
                                }
                            }

                            JToken signingMethod = part.SelectToken("signingMethod"); //서명방법
                            if (signingMethod != null && signingMethod.HasValues)
                            {
                                if (signingMethod["type"] != null) //서명방법유형(EMAIL : 이름과 이메일을 확인해 서명 / OTP : 전화번호로 발송된 인증코드를 입력하여 서명 / UNUSED : 본인 확인 없이 서명)
                                {
                                    dr_Det["sign_method_type"] = signingMethod["type"].ToString();
                                }
                                if (signingMethod["value"] != null) //서명방법유형 추가정보(type이 OTP인 경우 전화번호, UNUSED인 경우 라벨)
                                {
                                    dr_Det["sign_method_value"] = signingMethod["value"].ToString();
                                }
                            }

                            dt_DocDet.Rows.Add(dr_Det);
                        }
                    }
                }

                // Signing results are merged only when there are participant rows to match them
                // against.
                if (dt_DocDet != null && dt_DocDet.Rows.Count > 0)
                {
                    JToken signings = myObj.SelectToken("signings"); //서명결과
                    if (signings.HasValues && signings.Count() > 0)
                    {
                        foreach (JToken sign in signings)
                        {
                            string sPartId = string.Empty;
                            string sSignedAt = string.Empty;

                            if (sign["participantId"] != null) // 서명 참여자 ID
                            {
                                sPartId = sign["participantId"].ToString();
                            }
                            if (sign["signedAt"] != null) // 문서서명일시 ※서명이 완료된 경우에만 반환되며 서명 진행 중인 경우 해당 값이 반환 되지 않습니다.
                            {
                                sSignedAt = sign["signedAt"].ToString();
                            }

                            // Only entries with both a participant id and a signedAt value update
                            // a row, which the API comment notes is returned only for completed
                            // signatures.
                            if (sPartId != string.Empty && sSignedAt != string.Empty)
                            {
                                // Single quotes are doubled so the id stays a valid DataTable
                                // filter literal; for example a'b becomes 'a''b'. Only the first
                                // matching row is updated.
                                DataRow[] dr = dt_DocDet.Select(" part_id = '" + sPartId.Replace("'", "''") + "'");
                                if (dr.Length > 0)
                                {
                                    dr[0]["signed_dttime"] = Convert.ToDateTime(sSignedAt);
                                    // AcceptChanges moves this row from Added to Unchanged, while
                                    // detail rows without a signing time keep the Added state.
                                    dr[0].AcceptChanges();
                                }
                            }
                        }

                    }
                }


                // Empty tables are not added, so a document with no participants yields a DataSet
                // with only "Master".
                if (dt_DocMst != null && dt_DocMst.Rows.Count > 0) { dsResult.Tables.Add(dt_DocMst); }
                if (dt_DocDet != null && dt_DocDet.Rows.Count > 0) { dsResult.Tables.Add(dt_DocDet); }

                return dsResult;
            }
            catch (Exception ex)
            {
                if (_bMsgYn) { MessageBox.Show(ex.Message, "확인"); }

                return null;
            }
        }

        /// <summary>
        /// Builds the Basic auth token as base64 of UTF-8 "email:key"; for example "user:key"
        /// encodes to "dXNlcjprZXk=".
        /// </summary>
        private string GetBase64Auth()
        {
            string sUserKey = ModuSignOauthInfo.Login_email + ":" + ModuSignOauthInfo.Api_key;
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(sUserKey));
        }

        /// <summary>
        /// Passes _sParam straight to GetApiDocumentDet, so it must carry any leading "/" or "?"
        /// the endpoint expects. A failed request returns null.
        /// </summary>
        public DataTable ModuSignDocList(string _sParam, bool _bMsgYn = false)
        {
            try
            {
                DataTable dt = null;
                JObject myObj = new JObject();

                //문서을 조회한다.
                myObj = GetApiDocumentDet(_sParam, _bMsgYn);

                if (myObj == null) { return null; }

                return dt;
            }
            catch (Exception ex)
            {
                if (_bMsgYn) { MessageBox.Show(ex.Message, "확인"); }

                return null;
            }
        }

        /// <summary>
        /// Filtering on midx = -1 fetches only the master table's column layout for use as an empty
        /// template.
        /// </summary>
        private DataTable GetModuSignDocMstEmptyTable()
        {
            string sSql = string.Empty;

            sSql = "SELECT * FROM modusign_list_m AS a WHERE midx = -1";
            return GVar.Db.GetDataTable(sSql);
        }

        /// <summary>
        /// The same schema-only query for the detail table, giving columns such as part_id that the
        /// signings merge filters on.
        /// </summary>
        private DataTable GetModuSignDocDetEmptyTable()
        {
            string sSql = string.Empty;

            sSql = "SELECT * FROM modusign_list_d AS a WHERE midx = -1";
            return GVar.Db.GetDataTable(sSql);
        }
    }
}
