// The tax office's services as the tax-invoice screens use them: the business-status check (GetCrnRequest.CheckCrnYn_API,
// run before an e-invoice) against a small local stand-in of the status service, and the HomeTax collection saved into the
// *_h_tax tables (HomeTaxCollectWindow's list, HomeTaxReportUC's invoice lines). The e-tax login (EtaxDB.CheckPWD,
// ModETax_OpenNet.ETAX_V3_Init) names MessageBox and opens the service's member database with its hidden credentials,
// so it is followed by reading only.
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using J3Main;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.J3MainTests
{
	public class ETaxTests
	{
		public ETaxTests()
		{
			// IF NOT EXISTS leaves a table that is already there as it is, rows included. The
			// tests write fixed approval numbers with INSERT IGNORE, which skips a row whose key
			// is taken, so a repeat run does not fail on a duplicate key.
			J3App.Open(
				"CREATE TABLE IF NOT EXISTS sale_h_tax_m (h_appv_no VARCHAR(24) NOT NULL PRIMARY KEY, h_tax_type TINYINT NOT NULL DEFAULT 1, h_writedate DATE NOT NULL, h_issuedate DATE NOT NULL, h_transdate DATE NOT NULL, h_comp_name VARCHAR(70) NOT NULL DEFAULT '', h_comp_sn VARCHAR(14) NOT NULL DEFAULT '', h_sup_amt DOUBLE NOT NULL DEFAULT 0, h_vat DOUBLE NOT NULL DEFAULT 0, h_tot_amt DOUBLE NOT NULL DEFAULT 0, h_taxno INT NULL, data_created DATETIME NOT NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS sale_h_tax_d (h_appv_no VARCHAR(24) NOT NULL, seq INT NOT NULL DEFAULT 0, dealdate DATE NULL, pname VARCHAR(100) NOT NULL DEFAULT '', qty DOUBLE NOT NULL DEFAULT 0, price DOUBLE NOT NULL DEFAULT 0, sup_amt DOUBLE NOT NULL DEFAULT 0, vat DOUBLE NOT NULL DEFAULT 0, remarks VARCHAR(100) NOT NULL DEFAULT '', data_created DATETIME NOT NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0, PRIMARY KEY (h_appv_no, seq), FOREIGN KEY (h_appv_no) REFERENCES sale_h_tax_m (h_appv_no) ON UPDATE CASCADE ON DELETE CASCADE)");
		}

		static int FreePort()
		{
			// Port 0 has the system pick a free loopback port; stopping the listener straight
			// after frees the port for Check's HttpListener to take.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>
		/// CheckCrnYn_API against a local status service that answers one request as the tax office's does: 400 for a number
		/// that is not 10 digits, 401 (its key refused) for 9999999999, else the number's status from its list. _sent: the number it was asked about.
		/// </summary>
		static bool Check(string compSn, out string result, out string sent)
		{
			// HttpListener accepts only prefixes that end in a slash. The test relies on
			// CheckCrnYn_API reading its address from the NtsBizStatusUrl setting, so storing it
			// there points the call at this listener.
			string url = "http://127.0.0.1:" + FreePort() + "/api/nts-businessman/v1/status/";
			J3Main.Properties.Settings.Default["NtsBizStatusUrl"] = url;
			using (HttpListener listener = new HttpListener())
			{
				listener.Prefixes.Add(url);
				listener.Start();
				Task<string> server = Task.Run(() =>
				{
					// GetContext waits for exactly one request. The body is read as JSON, and the
					// first element of b_no is the number asked about.
					HttpListenerContext ctx = listener.GetContext();
					string bNo = (string)JObject.Parse(new StreamReader(ctx.Request.InputStream).ReadToEnd())["b_no"][0];
					string json;
					// Of the 10-digit numbers other than 9999999999, only 1234567890 gets a
					// running business; every other one gets a closed business with end_dt
					// 20231231.
					if (bNo.Length != 10)
					{
						ctx.Response.StatusCode = 400;
						json = "{\"status_code\":\"BAD_JSON_REQUEST\"}";
					}
					else if (bNo == "9999999999")
					{
						ctx.Response.StatusCode = 401;
						json = "{\"code\":-4,\"msg\":\"등록되지 않은 인증키 입니다.\"}";
					}
					else if (bNo == "1234567890")
						json = "{\"status_code\":\"OK\",\"data\":[{\"b_no\":\"1234567890\",\"b_stt\":\"계속사업자\",\"b_stt_cd\":\"01\",\"tax_type\":\"부가가치세 일반과세자\",\"tax_type_cd\":\"01\",\"end_dt\":\"\"}]}";
					else
						json = "{\"status_code\":\"OK\",\"data\":[{\"b_no\":\"" + bNo + "\",\"b_stt\":\"폐업자\",\"b_stt_cd\":\"03\",\"tax_type\":\"부가가치세 간이과세자\",\"tax_type_cd\":\"02\",\"end_dt\":\"20231231\"}]}";
					byte[] body = Encoding.UTF8.GetBytes(json);
					ctx.Response.ContentType = "application/json";
					ctx.Response.OutputStream.Write(body, 0, body.Length);
					ctx.Response.Close();
					return bNo;
				});
				bool ok = GetCrnRequest.CheckCrnYn_API(compSn, out result);
				// Result waits until the single request has been answered, so the received number
				// can be compared with what the caller sent. The listener is disposed only after
				// that.
				sent = server.Result;
				return ok;
			}
		}

		[Fact]
		public void ARunningBusinessPassesWithItsStatusAndTaxType()
		{
			string result, sent;
			Assert.True(Check("123-45-67890", out result, out sent));
			// The hyphens of 123-45-67890 are stripped before the number is sent.
			Assert.Equal("1234567890", sent);
			// A pass result is b_stt followed by tax_type in brackets.
			Assert.Equal("계속사업자 (부가가치세 일반과세자)", result);
		}

		[Fact]
		public void AClosedBusinessIsRefusedWithItsStatusNotAsAServiceFault()
		{
			string result, sent;
			Assert.False(Check("987-65-43210", out result, out sent));
			// A closed business fails with its status, its tax type and the end_dt date after a
			// comma, not with a 400 service message.
			Assert.Equal("폐업자 (부가가치세 간이과세자, 폐업일자 20231231)", result);
			Assert.DoesNotContain("400", result);
		}

		[Fact]
		public void ABadNumberARefusedRequestOrNoServiceAnswers400SoTheCallersMayGoOn()
		{
			string result, sent;
			// 123-45-678 has 9 digits, so the local service answers 400 and the result starts with
			// it.
			Assert.False(Check("123-45-678", out result, out sent));
			Assert.StartsWith("400", result);
			Assert.False(Check("999-99-99999", out result, out sent));   // a refused service key is the service's fault, not the supplier's status
			// The local service answered 401 here, yet the result still begins with 400.
			Assert.StartsWith("400", result);

			// A fresh free port with nothing listening on it refuses the connection.
			// CheckCrnYn_API still reports 400 instead of throwing.
			J3Main.Properties.Settings.Default["NtsBizStatusUrl"] = "http://127.0.0.1:" + FreePort() + "/status";
			Assert.False(GetCrnRequest.CheckCrnYn_API("1234567890", out result));
			Assert.StartsWith("400", result);
		}

		[Fact]
		public void TheCollectedListIsKeptAndAnInvoiceAlreadyThereIsLeftAsItIs()
		{
			DataTable list = new DataTable();
			foreach (string c in new[] { "h_appv_no", "h_comp_name", "h_comp_sn" }) list.Columns.Add(c, typeof(string));
			foreach (string c in new[] { "h_writedate", "h_issuedate", "h_transdate" }) list.Columns.Add(c, typeof(DateTime));
			list.Columns.Add("h_tax_type", typeof(int));
			list.Columns.Add("h_tot_amt", typeof(double));
			DateTime d = new DateTime(2024, 1, 5);
			// Row one is new. Its transfer date is d plus one day, 2024-01-06, which the
			// h_transdate check looks for.
			list.Rows.Add("20240105LIST000000000001", "가나상사", "1234567890", d, d, d.AddDays(1), 1, 11000);
			// The second approval number is stored first with a total of 500 and h_taxno 77. The
			// list's row for it, with 999, must therefore be skipped.
			TestDb.Exec("INSERT IGNORE INTO sale_h_tax_m (h_appv_no, h_writedate, h_issuedate, h_transdate, h_tot_amt, h_taxno, data_created) VALUES ('20240105LIST000000000002', '2024-01-05', '2024-01-05', '2024-01-06', 500, 77, NOW())");
			list.Rows.Add("20240105LIST000000000002", "다라상사", "2222222222", d, d, d, 1, 999);

			// The count of 1 covers only the new invoice; the invoice already stored is not
			// counted.
			Assert.Equal(1, GetCrnRequest.InsertHomeTax_M(list, BizMode.SALE));
			// The value 11000 shows without decimals in CONCAT_WS. The creator 7 does not come
			// from the list, which has no data_creator column.
			Assert.Equal("가나상사|1234567890|2024-01-06|11000|7", TestDb.Scalar("SELECT CONCAT_WS('|', h_comp_name, h_comp_sn, h_transdate, h_tot_amt, data_creator) FROM sale_h_tax_m WHERE h_appv_no = '20240105LIST000000000001'"));
			// 500|77 shows that the stored row kept its own total and h_taxno.
			Assert.Equal("500|77", TestDb.Scalar("SELECT CONCAT_WS('|', h_tot_amt, h_taxno) FROM sale_h_tax_m WHERE h_appv_no = '20240105LIST000000000002'"));
		}

		[Fact]
		public void AnInvoicesXmlLinesReplaceItsSavedLines()
		{
			const string appv = "20240105DET0000000000001";
			TestDb.Exec("INSERT IGNORE INTO sale_h_tax_m (h_appv_no, h_writedate, h_issuedate, h_transdate, data_created) VALUES ('" + appv + "', '2024-01-05', '2024-01-05', '2024-01-06', NOW())");
			// This saved line has seq 3, which the XML does not contain. It must be gone
			// afterwards, which shows that the XML lines replace the old ones instead of being
			// added.
			TestDb.Exec("INSERT IGNORE INTO sale_h_tax_d (h_appv_no, seq, pname, data_created) VALUES ('" + appv + "', 3, '옛 줄', NOW())");
			string path = Path.Combine(Path.GetTempPath(), "ETaxTests_" + Guid.NewGuid().ToString("N") + ".xml");
			File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
				+ "<TaxInvoice xmlns=\"urn:kr:or:kec:standard:Tax:ReusableAggregateBusinessInformationEntitySchemaModule:1:0\">"
				+ "<TaxInvoiceDocument><IssueID>" + appv + "</IssueID></TaxInvoiceDocument>"
				+ "<TaxInvoiceTradeLineItem><SequenceNumeric>1</SequenceNumeric><InvoiceAmount>10000</InvoiceAmount><ChargeableUnitQuantity>4</ChargeableUnitQuantity>"
				+ "<NameText>사과</NameText><PurchaseExpiry>20240105</PurchaseExpiry><TotalTax><CalculatedAmount>1000</CalculatedAmount></TotalTax>"
				+ "<UnitPrice><UnitAmount>2500</UnitAmount></UnitPrice><DescriptionText>박스</DescriptionText></TaxInvoiceTradeLineItem>"
				+ "<TaxInvoiceTradeLineItem><SequenceNumeric>2</SequenceNumeric><InvoiceAmount>5000</InvoiceAmount><NameText>배</NameText>"
				+ "<TotalTax><CalculatedAmount>500</CalculatedAmount></TotalTax></TaxInvoiceTradeLineItem></TaxInvoice>", Encoding.UTF8);

			GetCrnRequest.InsertHomeTax_D(GetCrnRequest.EtaxCollectDetParsing(path), BizMode.SALE, appv);
			GetCrnRequest.DelLocalXml(path);

			Assert.False(File.Exists(path));
			Assert.Equal("1|2024-01-05|사과|4|2500|10000|1000|박스;2|-|배|0|0|5000|500|",
				TestDb.Scalar("SELECT GROUP_CONCAT(CONCAT_WS('|', seq, IFNULL(dealdate, '-'), pname, qty, price, sup_amt, vat, remarks) ORDER BY seq SEPARATOR ';') FROM sale_h_tax_d WHERE h_appv_no = '" + appv + "'"));
		}
	}
}
