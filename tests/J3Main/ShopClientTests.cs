// The shop and courier clients that talk to outside services, each against a small local HTTP server
// (LocalApi) that stands where the service would be: the CJ 1Day token (ModCjDelivery, through the
// CJ address ModDaehanDelivery builds) and Cafe24's requests and answers (ModCafe24); and what some clients make
// before they send or after they receive: Godo's CJ waybill rows, PlayAuto's answer text, the meat trace records.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using J3Main;
using J3Main.BaseClasses;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.J3MainTests
{
	/// <summary>
	/// Every client reaches its service through a static base URL field that each test points at
	/// its own LocalApi, so that static state carries over from one test to the next. All the sites
	/// are added with shop_no 1 and (shop_no, mall_id) is unique, so each test registers its site
	/// under a mall_id of its own.
	/// </summary>
	public class ShopClientTests
	{
		/// <summary>
		/// Opening with no tables still sets up GVar.Db, ConfigDB and the login for the tests that
		/// create nothing.
		/// </summary>
		public ShopClientTests()
		{
			J3App.Open();
		}

		[Fact]
		public void TheCjTokenIsAskedWithTheCustomerIdAndBusinessNumberAndKept()
		{
			// Every request gets the same success answer; the test then checks what was sent and
			// what was kept.
			using (var cj = new LocalApi(r => "{\"RESULT_CD\":\"S\",\"RESULT_DETAIL\":\"succeed\",\"DATA\":{\"TOKEN_NUM\":\"tk-20310101\",\"TOKEN_EXPRTN_DTM\":\"20310101235959\"}}"))
			{
				ModCjDelivery.m_sApiUrl = cj.Url;
				Assert.True(ModCjDelivery.SetCj1DayTocken("30123456", "1234567890"));

				// The request line is the method plus path and query, so this shows that the
				// client adds /ReqOneDayToken to the base URL and uses POST.
				Assert.Equal("POST /ReqOneDayToken", cj.Requests[0].Line);
				// The body is JSON with the customer id and business number under DATA.
				JObject sent = JObject.Parse(cj.Requests[0].Body);
				Assert.Equal("30123456", (string)sent["DATA"]["CUST_ID"]);
				Assert.Equal("1234567890", (string)sent["DATA"]["BIZ_REG_NUM"]);
				// The token from DATA.TOKEN_NUM is kept in the static field that later CJ calls
				// read.
				Assert.Equal("tk-20310101", ModCjDelivery.m_s1DayToken);
			}
		}

		[Fact]
		public void ACjTokenRefusalLeavesNoTokenAndSaysWhy()
		{
			// RESULT_CD "E" is a refusal, and RESULT_DETAIL carries the reason.
			using (var cj = new LocalApi(r => "{\"RESULT_CD\":\"E\",\"RESULT_DETAIL\":\"사업자번호 불일치\"}"))
			{
				ModCjDelivery.m_sApiUrl = cj.Url;
				// A token is put in the field beforehand, so the test can see the refusal clear
				// it.
				ModCjDelivery.m_s1DayToken = "old";
				string msg;
				Assert.False(ModCjDelivery.RequestCj1DayTocken("30123456", "999", out msg));
				// After a refusal the kept token is empty, not the old one.
				Assert.Equal("", ModCjDelivery.m_s1DayToken);
				Assert.Contains("사업자번호 불일치", msg);
			}
		}

		// Cafe24: a site (cafe24_key) whose access token is still good, unless _fresh is false
		static int Site(string _mall, bool _fresh = true)
		{
			// The site gets fixed client credentials, an access and a refresh token that both
			// carry the mall id (so requests can be matched to a site), an access expiry two hours
			// ahead or a minute past, and a refresh expiry two weeks ahead.
			TestDb.Exec("INSERT INTO cafe24_key (shop_no, name, mall_id, redirect, client_id, secret_key, ocode, accesstoken, refreshtoken, expires_at, refresh_expires_at)"
				+ " VALUES (1, 'shop', '" + _mall + "', 'https://erp.example/cb', 'cid', 'csecret', 1, 'acc-" + _mall + "', 'ref-" + _mall + "',"
				+ (_fresh ? " NOW() + INTERVAL 2 HOUR" : " NOW() - INTERVAL 1 MINUTE") + ", NOW() + INTERVAL 14 DAY)");
			// The auto-numbered code is looked up by mall_id; this code is the site the shop calls
			// are given as a string.
			return Convert.ToInt32(TestDb.Scalar("SELECT code FROM cafe24_key WHERE mall_id = '" + _mall + "'"));
		}

		static void Cafe24Tables()
		{
			// The three shop tables are created on every call; IF NOT EXISTS makes the repeat
			// calls do nothing.
			J3App.Open(
				"CREATE TABLE IF NOT EXISTS cafe24_key (code INT NOT NULL AUTO_INCREMENT, shop_no INT(11) NOT NULL DEFAULT '1', name VARCHAR(100) NOT NULL DEFAULT '', mall_id VARCHAR(100) NOT NULL DEFAULT '', redirect VARCHAR(200) NOT NULL DEFAULT '', client_id VARCHAR(200) NOT NULL DEFAULT '', secret_key VARCHAR(200) NOT NULL DEFAULT '', ccode INT(11) NULL DEFAULT NULL, ocode INT(11) NULL DEFAULT NULL, sync_type TINYINT(4) NOT NULL DEFAULT '0', accesstoken VARCHAR(200) NOT NULL DEFAULT '', refreshtoken VARCHAR(200) NOT NULL DEFAULT '', expires_at DATETIME NULL DEFAULT NULL, refresh_expires_at DATETIME NULL DEFAULT NULL, PRIMARY KEY (code), UNIQUE INDEX uq_cafe24_key_shop_mall (shop_no, mall_id))",
				"CREATE TABLE IF NOT EXISTS cafe24_prod (c24_kcode INT(11) NOT NULL, pcode INT(11) NOT NULL, product_no VARCHAR(50) NOT NULL DEFAULT '', product_code VARCHAR(50) NOT NULL DEFAULT '', product_name VARCHAR(100) NOT NULL DEFAULT '', option_code VARCHAR(50) NOT NULL DEFAULT '', option_name VARCHAR(100) NOT NULL DEFAULT '', retail_price DOUBLE NOT NULL DEFAULT '0', price DOUBLE NOT NULL DEFAULT '0', supply_price DOUBLE NOT NULL DEFAULT '0', additional_amount DOUBLE NOT NULL DEFAULT '0', tax_type VARCHAR(10) NOT NULL DEFAULT '', autoyn TINYINT(4) NOT NULL DEFAULT '0', data_created DATETIME NOT NULL, data_creator INT(11) NOT NULL DEFAULT '0', data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT(11) NOT NULL DEFAULT '0', PRIMARY KEY (c24_kcode, pcode, product_no, product_code, option_code))",
				"CREATE TABLE IF NOT EXISTS sale_ord_d (midx INT(11) NOT NULL, seq INT(11) NOT NULL, invoiceno_det_moto VARCHAR(50) NULL, cafe24_orderno_mast VARCHAR(50) NULL, cafe24_orderno_det VARCHAR(50) NULL, cafe24_key_c VARCHAR(10) NULL, PRIMARY KEY (midx, seq))");
		}

		/// <summary>
		/// One order with two items: the first has an option id and no tracking number yet, and the
		/// second is in another status with a shipping code; payment_date is null and the amounts
		/// are strings with two decimals.
		/// </summary>
		const string ORDER = "{\"shop_no\":1,\"order_id\":\"20310105-0000012\",\"order_date\":\"2031-01-05T10:11:12+09:00\",\"payment_date\":null,\"billing_name\":\"홍길동\","
			+ "\"payment_method_name\":[\"무통장입금\"],\"member_id\":\"hong\",\"actual_order_amount\":{\"order_price_amount\":\"30000.00\",\"shipping_fee\":\"3000.00\",\"payment_amount\":\"33000.00\"},"
			+ "\"buyer\":{\"name\":\"홍길동\",\"cellphone\":\"010-1234-5678\"},\"receivers\":[{\"name\":\"김수령\",\"zipcode\":\"04524\",\"address1\":\"서울 중구\",\"address2\":\"1층\"}],"
			+ "\"items\":[{\"shop_no\":1,\"order_item_code\":\"20310105-0000012-01\",\"product_no\":7,\"product_code\":\"P000000H\",\"option_id\":\"000A\",\"product_name\":\"사과\",\"quantity\":2,\"product_price\":\"10000.00\",\"order_status\":\"N20\",\"status_text\":\"배송준비중\",\"shipping_code\":\"\",\"tracking_no\":\"\"},"
			+ "{\"shop_no\":1,\"order_item_code\":\"20310105-0000012-02\",\"product_no\":8,\"product_name\":\"배\",\"quantity\":1,\"product_price\":\"10000.00\",\"order_status\":\"N40\",\"status_text\":\"배송완료\",\"shipping_code\":\"D-1\"}]}";

		[Fact]
		public void Cafe24OrdersAreImportedOneRowAnOrderWithTheirItemsAndOneRowAnItemForTheInvoices()
		{
			Cafe24Tables();
			int site = Site("ordmall");
			// Every request is answered with a list holding the one order.
			using (var api = new LocalApi(r => "{\"orders\":[" + ORDER + "]}"))
			{
				ModCafe24.m_sApiUrl = api.Url;
				// This asks for order-date orders in a date range, in statuses N10 and N20,
				// filtered by receiver phone, from offset 0 with a limit of 500.
				DataTable orders = ModCafe24.Instance.Cafe24OrderSearchTotal(GVar.Db, "order", "2031-01-01", "2031-01-07", "", "N10,N20", "", "receiverPhone", "02-123", "", 0, 500, false, site.ToString(), "1");

				// The comma between the statuses is sent encoded as %2C, and items, receivers and
				// buyer are asked for inline through embed.
				Assert.Equal("GET /api/v2/admin/orders?shop_no=1&date_type=order_date&start_date=2031-01-01&end_date=2031-01-07&order_status=N10%2CN20&receiver_phone=02-123&offset=0&limit=500&embed=items,receivers,buyer", api.Requests[0].Line);
				// The site's stored access token goes out as a Bearer token, since it has not yet
				// expired.
				Assert.Equal("Bearer acc-ordmall", api.Requests[0].Headers["Authorization"]);
				DataRow o = orders.Rows[0];
				// One row is made for each order: quantity 3 is the sum of the items' quantities 2
				// and 1, payment_amount "33000.00" becomes 33000, the address is address1 alone,
				// and the items column holds the two raw item tokens.
				Assert.Equal("20310105-0000012 홍길동 010-1234-5678 김수령 서울 중구 무통장입금 33000 3 2", string.Join(" ", o["order_id"], o["orderName"], o["orderCellphone"], o["receiverName"], o["receiverAddress"], o["payment_method_name"], o["payment_amount"], o["quantity"], ((JToken[])o["items"]).Length));
				// order_date is compared as the clock time written in the string.
				Assert.Equal(new DateTime(2031, 1, 5, 10, 11, 12), o["order_date"]);
				// A JSON null becomes DBNull in the row.
				Assert.Equal(DBNull.Value, o["payment_date"]);

				DataTable items = ModCafe24.Instance.Cafe24OrderSearchDetail(GVar.Db, "20310105-0000012", "", "2031-01-05", "2031-01-05", "", "", "", "", false, site.ToString(), "1");
				// The detail search makes one row for each item, so the order's two items give two
				// rows.
				Assert.Equal(2, items.Rows.Count);
				// Each item row carries order-level data as well: the first receiver's zipcode and
				// the order's shipping_fee, 3000.
				Assert.Equal("20310105-0000012-01 N20 000A 2 10000 04524 3000", string.Join(" ", items.Rows[0]["order_item_code"], items.Rows[0]["order_status"], items.Rows[0]["option_id"], items.Rows[0]["quantity"], items.Rows[0]["product_price"], items.Rows[0]["receiverZipcode"], items.Rows[0]["shipping_fee"]));
			}
		}

		[Fact]
		public void ATrackingNumberMakesAShipmentAndCafe24sRefusalIsTheMessage()
		{
			Cafe24Tables();
			int site = Site("shipmall");
			string msg;
			using (var api = new LocalApi(r => "{\"shipments\":[{\"shipping_code\":\"D-9\"}]}"))
			{
				ModCafe24.m_sApiUrl = api.Url;
				// With status "shipping" and no shipping code, a new shipment is made for the
				// given item with its tracking number and courier code.
				Assert.True(ModCafe24.Instance.Cafe24OrderUpdate(out msg, "shipping", site.ToString(), "20310105-0000012", "123456789012", "20310105-0000012-01", "", "0006", false));
				Assert.Equal("POST /api/v2/admin/orders/20310105-0000012/shipments", api.Requests[0].Line);
				// The body wraps the request under "request" with shop_no 1, and the item code
				// goes in as a one-element list.
				Assert.Equal("{\"shop_no\":1,\"request\":{\"status\":\"shipping\",\"tracking_no\":\"123456789012\",\"shipping_company_code\":\"0006\",\"order_item_code\":[\"20310105-0000012-01\"]}}", api.Requests[0].Body);
			}
			// The second server answers every request with HTTP 422 and an error object.
			using (var api = new LocalApi(r => "{\"error\":{\"code\":422,\"message\":\"Invalid tracking_no\"}}", 422))
			{
				ModCafe24.m_sApiUrl = api.Url;
				// With a shipping code (D-9), the existing shipment is changed by PUT instead of a
				// new one being made.
				Assert.False(ModCafe24.Instance.Cafe24OrderUpdate(out msg, "shipped", site.ToString(), "20310105-0000012", "1", "20310105-0000012-01", "D-9", "0006", false));
				Assert.Equal("PUT /api/v2/admin/orders/20310105-0000012/shipments/D-9", api.Requests[0].Line);
				// The message is made from the error's code in parentheses followed by its text.
				Assert.Equal("(422) Invalid tracking_no", msg);
			}
		}

		[Fact]
		public void AnOrderLineWithAWaybillPutsItsCafe24ItemOnTheWay()
		{
			Cafe24Tables();
			int site = Site("stmall");
			// One order line with a waybill number (invoiceno_det_moto), the shop order and item
			// codes, and a site key.
			TestDb.Exec("INSERT INTO sale_ord_d VALUES (41, 1, '556677889900', '20310105-0000012', '20310105-0000012-01', '1')");
			// GETs are answered with the single order and any other request with an empty object.
			using (var api = new LocalApi(r => r.Line.StartsWith("GET") ? "{\"order\":" + ORDER + "}" : "{}"))
			{
				ModCafe24.m_sApiUrl = api.Url;
				// Only midx and seq are read, so the status change has to find the line's shop
				// data itself.
				DataTable line = GVar.Db.GetDataTable("SELECT midx, seq FROM sale_ord_d WHERE midx = 41");
				ModCafe24.Instance.Cafe24StatusChange(GVar.Db, line.Rows[0], 1);

				// The order is fetched first, with items, receivers and buyer embedded.
				Assert.Equal("GET /api/v2/admin/orders/20310105-0000012?shop_no=1&embed=items,receivers,buyer", api.Requests[0].Line);
				JObject sent = JObject.Parse(api.Requests[1].Body);
				// Then a shipment is posted for the item, with status shipping and the line's
				// waybill number as tracking_no.
				Assert.Equal("POST /api/v2/admin/orders/20310105-0000012/shipments shipping 556677889900 0006", api.Requests[1].Line + " " + sent["request"]["status"] + " " + sent["request"]["tracking_no"] + " " + sent["request"]["shipping_company_code"]);
			}
		}

		[Fact]
		public void APaymentIsConfirmedOnTheLoggedInSite()
		{
			Cafe24Tables();
			int site = Site("paymall");
			using (var api = new LocalApi(r => "{\"payments\":[{\"order_id\":\"20310105-0000012\",\"status\":\"paid\"}]}"))
			{
				ModCafe24.m_sApiUrl = api.Url;
				string msg;
				// The site's token is still good, so logging in makes no request: the payments PUT
				// below is request 0.
				Assert.True(ModCafe24.Instance.RequestLoginCafe24(GVar.Db, site, false));
				Assert.True(ModCafe24.Instance.Cafe24OrderUpdatePayments(out msg, 8, "1", "20310105-0000012", false));
				// The payment is sent in a requests list that holds the order id and the status
				// paid.
				Assert.Equal("PUT /api/v2/admin/payments {\"shop_no\":1,\"requests\":[{\"order_id\":\"20310105-0000012\",\"status\":\"paid\"}]}", api.Requests[0].Line + " " + api.Requests[0].Body);
			}
		}

		[Fact]
		public void AnExpiredAccessTokenIsRenewedWithTheRefreshTokenAndKept()
		{
			Cafe24Tables();
			// The access token expired a minute ago while the refresh token is still good, so
			// logging in has to renew it.
			int site = Site("refmall", false);
			using (var api = new LocalApi(r => "{\"access_token\":\"acc-new\",\"expires_at\":\"2031-01-05T12:00:00.000\",\"refresh_token\":\"ref-new\",\"refresh_token_expires_at\":\"2031-01-19T10:00:00.000\"}"))
			{
				ModCafe24.m_sApiUrl = api.Url;
				Assert.True(ModCafe24.Instance.RequestLoginCafe24(GVar.Db, site, false));

				// The renewal posts a form body with grant_type=refresh_token and the site's
				// stored refresh token.
				Assert.Equal("POST /api/v2/oauth/token grant_type=refresh_token&refresh_token=ref-refmall", api.Requests[0].Line + " " + api.Requests[0].Body);
				// The client id and secret go out as HTTP Basic credentials, "id:secret" in UTF-8
				// and then Base64.
				Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("cid:csecret")), api.Requests[0].Headers["Authorization"]);
				// The new access token, refresh token and access expiry are saved on the site's
				// row, with the expiry stored to the second.
				Assert.Equal("acc-new ref-new 2031-01-05 12:00:00", TestDb.Scalar("SELECT CONCAT(accesstoken, ' ', refreshtoken, ' ', expires_at) FROM cafe24_key WHERE code = " + site));
			}
		}

		[Fact]
		public void Cafe24ProductsAreListedOneRowAVariantAndTheirStockIsSentToTheMappedVariant()
		{
			Cafe24Tables();
			int site = Site("prodmall");
			// Two variants: the first has no custom code and is on sale; the second has custom
			// code RED-L, is off sale and costs 500 extra.
			const string VARIANTS = "[{\"variant_code\":\"P000000H000A\",\"custom_variant_code\":\"\",\"options\":[{\"name\":\"색상\",\"value\":\"빨강\"}],\"selling\":\"T\",\"additional_amount\":\"0.00\"},"
				+ "{\"variant_code\":\"P000000H000B\",\"custom_variant_code\":\"RED-L\",\"options\":[{\"name\":\"색상\",\"value\":\"노랑\"}],\"selling\":\"F\",\"additional_amount\":\"500.00\"}]";
			// The server routes by request: a variant lookup gets the variants, any other GET gets
			// one product with those variants embedded, and anything else gets an empty object.
			using (var api = new LocalApi(r => r.Line.Contains("/variants?") ? "{\"variants\":" + VARIANTS + "}"
				: r.Line.StartsWith("GET") ? "{\"products\":[{\"product_no\":7,\"product_code\":\"P000000H\",\"product_name\":\"사과\",\"has_option\":\"T\",\"price\":\"10000.00\",\"variants\":" + VARIANTS + "}]}" : "{}"))
			{
				ModCafe24.m_sApiUrl = api.Url;
				DataTable rows = ModCafe24.Instance.Cafe24ProdSearchMutil(GVar.Db, "사과", "", "", "T", "regDt", "2031-01-01", "2031-01-31", false, 100, site.ToString());
				// The product name is sent percent-encoded as UTF-8, and offset 100 asks for the
				// next page of 100.
				Assert.Equal("GET /api/v2/admin/products?shop_no=1&product_name=%EC%82%AC%EA%B3%BC&selling=T&created_start_date=2031-01-01&created_end_date=2031-01-31&offset=100&limit=100&embed=variants", api.Requests[0].Line);
				// One row is made for each variant: option_code is the custom code when there is
				// one and the variant code otherwise (P000000H000A, then RED-L), option_name is
				// "name=value", and option_selling is the variant's selling flag.
				Assert.Equal("P000000H000A 색상=빨강 T|RED-L 색상=노랑 F", string.Join("|", rows.Rows.Cast<DataRow>().Select(d => d["option_code"] + " " + d["option_name"] + " " + d["option_selling"])));

				// Product 501 is mapped to the site's product 7 by the custom code RED-L.
				TestDb.Exec("INSERT INTO cafe24_prod (c24_kcode, pcode, product_no, product_code, option_code, data_created) VALUES (" + site + ", 501, '7', 'P000000H', 'RED-L', NOW())");
				// The third request (index 2) is the stock write, following the requests the
				// update makes first.
				Assert.True(ModCafe24.Instance.Cafe24ProdUpdate(GVar.Db, site.ToString(), "501", -3, false, 2));
				// The mapped custom code RED-L picks the variant P000000H000B, and its quantity is
				// sent as 2.
				Assert.Equal("PUT /api/v2/admin/products/7/variants/P000000H000B {\"shop_no\":1,\"request\":{\"quantity\":2}}", api.Requests[2].Line + " " + api.Requests[2].Body);
			}
		}

		[Fact]
		public void AProductIsMappedToTheCafe24VariantOfItsOwnCodes()
		{
			Cafe24Tables();
			int site = Site("mapmall");
			// Every request gets one product with two variants, whose custom codes are GUL-S and
			// GUL-L.
			using (var api = new LocalApi(r => "{\"products\":[{\"product_no\":9,\"product_code\":\"P000000J\",\"product_name\":\"귤\",\"has_option\":\"T\",\"price\":\"5000.00\",\"variants\":["
				+ "{\"variant_code\":\"P000000J000A\",\"custom_variant_code\":\"GUL-S\",\"options\":[{\"name\":\"크기\",\"value\":\"소\"}]},"
				+ "{\"variant_code\":\"P000000J000B\",\"custom_variant_code\":\"GUL-L\",\"options\":[{\"name\":\"크기\",\"value\":\"대\"}],\"additional_amount\":\"1000.00\"}]}]}"))
			{
				ModCafe24.m_sApiUrl = api.Url;
				string msg;
				// Product 602 is asked to be mapped to the shop product whose custom code is GUL
				// and to the variant whose custom code is GUL-L.
				Assert.True(ModCafe24.Instance.ProdSyncCheckYn(GVar.Db, site.ToString(), "602", "GUL-L", "GUL", out msg, false));

				// The product is looked up by custom_product_code, with its variants embedded.
				Assert.Equal("GET /api/v2/admin/products?shop_no=1&custom_product_code=GUL&embed=variants", api.Requests[0].Line);
				// The saved row holds the shop product's number and code, the chosen variant's
				// custom code and option text, the product price, the variant's extra 1000, and
				// autoyn 0.
				Assert.Equal("9 P000000J GUL-L 크기=대 5000 1000 0", TestDb.Scalar("SELECT CONCAT_WS(' ', product_no, product_code, option_code, option_name, price, additional_amount, autoyn) FROM cafe24_prod WHERE c24_kcode = " + site + " AND pcode = 602"));
			}
		}

		[Fact]
		public void AProductIsHiddenAndGetsAnIconOnTheLoggedInSite()
		{
			Cafe24Tables();
			int site = Site("dispmall");
			// GETs get a list with one icon, and the PUT and POST get an empty object.
			using (var api = new LocalApi(r => r.Line.StartsWith("GET") ? "{\"icons\":[{\"code\":\"custom_1\",\"path\":\"https://img.example/i1.gif\"}]}" : "{}"))
			{
				ModCafe24.m_sApiUrl = api.Url;
				// A row from the product search's own empty table, with only product_no filled in,
				// is enough for the state update.
				DataRow product = ModCafe24.Instance.GetCafe24ProdTotalSerchEmptyTable_Mutil().NewRow();
				product["product_no"] = 7;
				string msg;
				// Passing 6 with "F" sends display F for the product.
				Assert.True(ModCafe24.Instance.Cafe24StateUpdate(GVar.Db, product, site.ToString(), 6, "F", out msg, false));
				Assert.Equal("PUT /api/v2/admin/products/7 {\"shop_no\":1,\"request\":{\"display\":\"F\"}}", api.Requests[0].Line + " " + api.Requests[0].Body);

				// The icon list is read from the second request's answer.
				Assert.Equal("custom_1", ModCafe24.Instance.Cafe24IConList(GVar.Db).Rows[0]["code"]);
				// The icon JSON is given with spaces and newlines; the posted body below has them
				// removed and wraps the object in image_list.
				Assert.True(ModCafe24.Instance.Cafe24IConSave(GVar.Db, "1", "7", "{ \n\"code\":\"custom_1\"\n}"));
				Assert.Equal("POST /api/v2/admin/products/7/icons {\"shop_no\":1,\"request\":{\"image_list\":[{\"code\":\"custom_1\"}]}}", api.Requests[2].Line + " " + api.Requests[2].Body);
			}
		}

		[Fact]
		public void AGodoOrderWhoseConsigneePhoneHasNoHyphensStillGetsItsCjWaybillRow()
		{
			// All the order columns are text, and the values are given as strings, as they come
			// from the order query.
			DataTable orders = new DataTable();
			foreach (string c in "midx seq pname invoiceno_det_moto invoicenum shipcharge consignee_name consignee_zipcode consignee_addr_m consignee_addr_d consignee_telno consignee_hpno transport_msg freight_term".Split(' '))
				orders.Columns.Add(c);
			// The consignee's phone number is empty and the mobile number has no hyphens.
			orders.Rows.Add("1001", "1", "사과", "", "1", "3000", "김수령", "04524", "서울 중구", "1층", "", "01012345678", "", "");
			DataTable branch = new DataTable();
			foreach (string c in "comp_name telno1 hpno zipcode addr_m addr_d".Split(' '))
				branch.Columns.Add(c);
			branch.Rows.Add("본점", "02-123-4567", "010-9876-5432", "06236", "서울 강남구", "2층");

			// The waybill table is handed back through the out parameter.
			Assert.True(ModGodo5.Cj_DeliveryTrans_Ord_Total(orders, branch, out DataTable waybills));

			DataRow w = waybills.Rows[0];
			// The number with no hyphens goes whole into the first part and leaves the other two
			// parts empty, and the phone fields are filled from the mobile number because
			// consignee_telno is empty.
			Assert.Equal("01012345678||;01012345678||", w["RCVR_TEL_NO1"] + "|" + w["RCVR_TEL_NO2"] + "|" + w["RCVR_TEL_NO3"] + ";" + w["RCVR_CELL_NO1"] + "|" + w["RCVR_CELL_NO2"] + "|" + w["RCVR_CELL_NO3"]);
		}

		// PlayAuto (1.0 and 2.0) answers a lookup with a one-object array; the object is cut out of it before parsing
		[Theory]
		[InlineData(typeof(ModPlayAuto))]
		[InlineData(typeof(ModPlayAuto20))]
		public void APlayAutoAnswerWithANestedObjectIsKeptWhole(Type client)
		{
			// A JSON object that holds nested objects, as a lookup answer can.
			string json = "{\"prod\":{\"name\":\"사과\",\"opt\":{\"size\":\"L\"}},\"stock\":2}";

			// The check is private and static in both clients, so it is called by reflection with
			// the JSON as its one argument.
			object kept = client.GetMethod("JsonFinialCheck", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { json });

			// An answer that is already a whole object comes back unchanged, with its nested
			// braces intact.
			Assert.Equal(json, kept);
		}

		[Fact]
		public void EachMeatTraceRowIsPostedAsItsOwnCarcassOrCutMeatRecord()
		{
			// The trace client is a single shared instance, so the login set here stays on it.
			ModAnimalTrace trace = ModAnimalTrace.GetInstance;
			// LoginInfo is set by reflection, so the records can be built without a login.
			typeof(ModAnimalTrace).GetProperty("LoginInfo").SetValue(trace, new ModAnimalTrace.AnimalLoginInfo { userId = "trace1", apiKey = "key1" });
			DataTable rows = new DataTable();
			foreach (string c in "pigTypeNm putTypeNm lotNo pigNo corpNo corpNm placeNm typeNm butCheryNo weight".Split(' '))
				rows.Columns.Add(c);
			// pigTypeNm and typeNm 0 make the row a carcass record.
			rows.Rows.Add("0", "0", "", "160012345678", "123-45-67890", "도축장A", "0", "0", "B1", "80");   // carcass
			// pigTypeNm and typeNm 1 make the row a cut-meat record.
			rows.Rows.Add("1", "0", "", "160012345679", "123-45-67890", "도축장A", "1", "0", "P7", "12");   // cut meat

			// The private builder is called by reflection with the rows and the buying mode and
			// returns a list of records.
			var records = (IList<ModAnimalTrace.Root>)typeof(ModAnimalTrace).GetMethod("GetInputDataTabletoClass", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(trace, new object[] { rows.Rows.Cast<DataRow>().ToList(), BizMode.BUY });

			// Worked result: the first row becomes a T record and the second a P record, each with
			// one item, and each item's T1 or P1 part holds that row's own pigNo.
			Assert.Equal("T 1 160012345678|P 1 160012345679", string.Join("|", records.Select(r => r.typeCode + " " + r.item.Count + " " + JObject.FromObject(r.item[0]).SelectToken(r.typeCode + "1.pigNo"))));
		}

		// Naver: an order lookup answer that cannot be read in full (here the second line's quantity is not
		// a number) is passed on as a fault to NaverDetOrderSearch, which then gives no table, rather than
		// handing back the lines read before the fault as the whole order. (NaverDetOrderSearch itself uses
		// WPF message boxes, so the answer goes to its parser directly.)
		[Fact]
		public void ANaverOrderAnswerThatCannotBeReadIsAFaultNotPartOfTheOrder()
		{
			// The doubled braces are literal braces for string.Format; {0} is the product order id
			// and {1} the raw quantity, so passing "\"x\"" puts a JSON string where a number
			// belongs.
			string line = "{{\"order\":{{\"orderId\":\"O1\"}},\"productOrder\":{{\"productOrderId\":\"{0}\",\"totalPaymentAmount\":1000,\"quantity\":{1}}}}}";
			MethodInfo parse = typeof(ModNaverMarketApi).GetMethod("NaverDetOrderSearch_Passing", BindingFlags.NonPublic | BindingFlags.Instance);
			// The second slot is the out table; after Invoke, reflection writes the out value back
			// into args[1].
			object[] args = { "{\"data\":[" + string.Format(line, "P1", "2") + "]}", null };

			parse.Invoke(ModNaverMarketApi.Instance, args);
			// A well-formed one-line answer gives one row with the id and quantity.
			Assert.Equal("P1 2", string.Join(" ", ((DataTable)args[1]).Rows[0]["p_productOrderId"], ((DataTable)args[1]).Rows[0]["p_quantity"]));

			args[0] = "{\"data\":[" + string.Format(line, "P1", "2") + "," + string.Format(line, "P2", "\"x\"") + "]}";
			// The parser's exception comes out wrapped in TargetInvocationException because it is
			// thrown through Invoke.
			var fault = Assert.Throws<TargetInvocationException>(() => parse.Invoke(ModNaverMarketApi.Instance, args));
			// The wrapped exception is the FormatException from the quantity that is not a number.
			Assert.IsType<FormatException>(fault.InnerException);
		}
	}

	/// <summary>
	/// A local HTTP server on 127.0.0.1 for one test: records each request (method, path and query, headers,
	/// body) and answers with what the test's function returns (JSON, with the server's one status).
	/// </summary>
	sealed class LocalApi : IDisposable
	{
		/// <summary>
		/// One recorded request, as the server thread saw it.
		/// </summary>
		public class Request
		{
			/// <summary>
			/// Line is "METHOD path?query", and Body is the request body read as UTF-8.
			/// </summary>
			public string Line, Body;
			/// <summary>
			/// Headers are a copy, so they can be read after the request has been answered.
			/// </summary>
			public WebHeaderCollection Headers;
		}

		readonly HttpListener listener = new HttpListener();
		readonly Func<Request, string> answer;
		/// <summary>
		/// Every answer gets this one status code.
		/// </summary>
		readonly int status;
		/// <summary>
		/// Requests are added in the order they arrive, under a lock on the list.
		/// </summary>
		public readonly List<Request> Requests = new List<Request>();
		/// <summary>
		/// The base URL ends with "/", as an HttpListener prefix has to.
		/// </summary>
		public readonly string Url;

		public LocalApi(Func<Request, string> _answer, int _status = 200)
		{
			answer = _answer;
			status = _status;
			// A TCP listener on port 0 gets a free port from the system and is stopped again, so
			// HttpListener can take that port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			// A background thread, so a test that is still running does not keep the process
			// alive.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Requests are served one at a time; each is recorded in full before its answer is made.
		/// </summary>
		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				// GetContext waits for the next request and throws once the listener is closed,
				// which ends the thread.
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				var req = new Request { Line = ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery, Headers = new WebHeaderCollection() };
				// Copying into a fresh collection keeps the headers after the context is gone.
				req.Headers.Add(ctx.Request.Headers);
				using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) req.Body = sr.ReadToEnd();
				// The request is recorded before the answer function runs, so it is in Requests
				// even if the answer throws.
				lock (Requests) Requests.Add(req);
				// The test's function gets the request, so it can answer by method or path.
				byte[] data = Encoding.UTF8.GetBytes(answer(req));
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = "application/json";
				// The length is set before writing, so the client knows where the body ends.
				ctx.Response.ContentLength64 = data.Length;
				ctx.Response.OutputStream.Write(data, 0, data.Length);
				ctx.Response.Close();
			}
		}

		public void Dispose()
		{
			// Closing the listener makes the waiting GetContext throw, which stops Serve.
			listener.Close();
		}
	}
}
