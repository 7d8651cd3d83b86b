// The shop and courier clients that talk to outside services, each against a small local HTTP server
// (LocalApi) that stands where the service would be: the CJ 1Day token (ModCjDelivery, through the
// CJ address ModDaehanDelivery builds) and Cafe24's requests and answers (ModCafe24).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using J3Main.BaseClasses;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.J3MainTests
{
	public class ShopClientTests
	{
		public ShopClientTests()
		{
			J3App.Open();
		}

		[Fact]
		public void TheCjTokenIsAskedWithTheCustomerIdAndBusinessNumberAndKept()
		{
			using (var cj = new LocalApi(r => "{\"RESULT_CD\":\"S\",\"RESULT_DETAIL\":\"succeed\",\"DATA\":{\"TOKEN_NUM\":\"tk-20310101\",\"TOKEN_EXPRTN_DTM\":\"20310101235959\"}}"))
			{
				ModCjDelivery.m_sApiUrl = cj.Url;
				Assert.True(ModCjDelivery.SetCj1DayTocken("30123456", "1234567890"));

				Assert.Equal("POST /ReqOneDayToken", cj.Requests[0].Line);
				JObject sent = JObject.Parse(cj.Requests[0].Body);
				Assert.Equal("30123456", (string)sent["DATA"]["CUST_ID"]);
				Assert.Equal("1234567890", (string)sent["DATA"]["BIZ_REG_NUM"]);
				Assert.Equal("tk-20310101", ModCjDelivery.m_s1DayToken);
			}
		}

		[Fact]
		public void ACjTokenRefusalLeavesNoTokenAndSaysWhy()
		{
			using (var cj = new LocalApi(r => "{\"RESULT_CD\":\"E\",\"RESULT_DETAIL\":\"사업자번호 불일치\"}"))
			{
				ModCjDelivery.m_sApiUrl = cj.Url;
				ModCjDelivery.m_s1DayToken = "old";
				string msg;
				Assert.False(ModCjDelivery.RequestCj1DayTocken("30123456", "999", out msg));
				Assert.Equal("", ModCjDelivery.m_s1DayToken);
				Assert.Contains("사업자번호 불일치", msg);
			}
		}
	}

	/// <summary>
	/// A local HTTP server on 127.0.0.1 for one test: records each request (method, path and query, headers,
	/// body) and answers with what the test's function returns (HTTP 200, JSON).
	/// </summary>
	sealed class LocalApi : IDisposable
	{
		public class Request
		{
			public string Line, Body;
			public WebHeaderCollection Headers;
		}

		readonly HttpListener listener = new HttpListener();
		readonly Func<Request, string> answer;
		public readonly List<Request> Requests = new List<Request>();
		public readonly string Url;

		public LocalApi(Func<Request, string> _answer)
		{
			answer = _answer;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				var req = new Request { Line = ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery, Headers = new WebHeaderCollection() };
				req.Headers.Add(ctx.Request.Headers);
				using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) req.Body = sr.ReadToEnd();
				lock (Requests) Requests.Add(req);
				byte[] data = Encoding.UTF8.GetBytes(answer(req));
				ctx.Response.ContentType = "application/json";
				ctx.Response.ContentLength64 = data.Length;
				ctx.Response.OutputStream.Write(data, 0, data.Length);
				ctx.Response.Close();
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
