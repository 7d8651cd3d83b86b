// Stand-in for the MSXML2 COM interop (XMLHTTP): sends the request through .NET's HttpWebRequest and keeps the reply.
using System.IO;
using System.Net;
using System.Text;

namespace MSXML2
{
	public interface IXMLHTTPRequest
	{
		void open(string bstrMethod, string bstrUrl, object varAsync, object bstrUser, object bstrPassword);
		void setRequestHeader(string bstrHeader, string bstrValue);
		void send(object varBody);
		string responseText { get; }
		int status { get; }
		string statusText { get; }
		int readyState { get; }
	}

	public class XMLHTTP : IXMLHTTPRequest
	{
		HttpWebRequest request;
		public string responseText { get; private set; } = "";
		public int status { get; private set; }
		public string statusText { get; private set; } = "";
		public int readyState { get; private set; }

		/// <summary>
		/// varAsync is ignored, so send always blocks until the reply arrives, unlike MSXML, where
		/// true makes send return at once.
		/// </summary>
		public void open(string bstrMethod, string bstrUrl, object varAsync, object bstrUser, object bstrPassword)
		{
			request = (HttpWebRequest)WebRequest.Create(bstrUrl);
			request.Method = bstrMethod;
			if (bstrUser is string user && bstrPassword is string pass) request.Credentials = new NetworkCredential(user, pass);
			readyState = 1;
		}
		public void setRequestHeader(string bstrHeader, string bstrValue)
		{
			if (string.Equals(bstrHeader, "Content-Type", System.StringComparison.OrdinalIgnoreCase)) request.ContentType = bstrValue;
			else request.Headers[bstrHeader] = bstrValue;
		}
		public void send(object varBody)
		{
			// Only a string body is sent here; MSXML also accepts byte arrays, streams and DOM
			// documents.
			if (varBody is string body)
			{
				byte[] data = Encoding.UTF8.GetBytes(body);
				using (var s = request.GetRequestStream()) s.Write(data, 0, data.Length);
			}
			HttpWebResponse response;
			try { response = (HttpWebResponse)request.GetResponse(); }
			catch (WebException ex) when (ex.Response is HttpWebResponse r) { response = r; }
			using (response)
			using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				status = (int)response.StatusCode;
				statusText = response.StatusDescription;
				responseText = reader.ReadToEnd();
			}
			readyState = 4;
		}
	}
}
