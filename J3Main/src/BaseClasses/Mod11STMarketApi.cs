/*
 * Fetches order data as XML through Get11STOrdReturnXml, which takes a numeric request type, a key
 * and either a "start/end" date range or an order number, and returns an empty string when there
 * is nothing to process. Each search method turns the XML into JSON with Json.NET to read
 * ns2:orders/ns2:result_code, and stops with null on an error code, showing ns2:result_text in a
 * message box in some cases. Otherwise it hands the raw XML to TotalOrderSearch_Passing_11st or
 * OrderDetailSearch_Passing_11st, which build the DataTable. The multi-step searches re-query
 * single orders with type 7 (and types 8 or 15) and merge those rows into one table. Every search
 * catches all exceptions and returns null, and OAuth11stInfo separately loads key2 from om_sitekey
 * into Market11stOauthInfo.
 */
namespace J3Main.BaseClasses
{
	using MjLib;
	using MjLib.DB;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Xml;

	public partial class Mod11STMarketApi
	{
		#region Constructor/Destructor

		/// <summary>
		/// MJ_URL becomes an http base path ending in /image/OpenMarket/11st/, with
		/// GVar.OPENMARKET_VELMETOR_URL as the host part, so that value must be set before the
		/// object is built.
		/// </summary>
		public Mod11STMarketApi()
		{
			MJ_URL = "http://" + GVar.OPENMARKET_VELMETOR_URL + "/image/OpenMarket/11st/";
		}

		/// <summary>
		/// Returns instance.Value, so callers going through this property work on whatever object
		/// that field holds, including its Market11stOauthInfo.
		/// </summary>
		public static Mod11STMarketApi Instance
		{
			get { return instance.Value; }


		}
		#endregion

		#region Properties

		/// <summary>
		/// Stays null until OAuth11stInfo finds a row, and only its api_key is filled in; the
		/// private setter means only this class can replace it.
		/// </summary>
		public Market11stInfo Market11stOauthInfo { get; private set; }

		#endregion

		#region Method

		/// <summary>
		/// 사이트키 정보 조회
		/// </summary>
		/// <returns></returns>
		private bool OAuth11stInfo(Database _db, int _iSiteKey)
		{
			string sqlQuery = string.Empty;

			// Five columns are selected, but only key2 is read below. The site key is an int, so
			// appending it directly always yields a numeric literal in the WHERE clause.
			sqlQuery = "SELECT a.code, a.key1, a.key2, a.accesstoken, a.expires_at FROM om_sitekey AS a";
			sqlQuery += " WHERE";
			sqlQuery += " a.code = " + _iSiteKey.ToString();
			DataTable dtReturn = _db.GetDataTable(sqlQuery, true, false);

			// On a null table or no matching row the method returns false and leaves
			// Market11stOauthInfo as it was, which may still be an object from an earlier
			// successful call.
			if (dtReturn == null)
				return false;
			else if (dtReturn.Rows.Count == 0)
				return false;

			// Each success replaces the object with a new one, and only the first returned row is
			// used if several match the code.
			Market11stOauthInfo = new Market11stInfo();
			Market11stOauthInfo.api_key = dtReturn.Rows[0]["key2"].ToString();

			return true;
		}

		/// <summary>
		/// 상품주문별 전체 주문 조회
		/// <seealso cref="SearchOrderDetail_All"/>
		/// </summary>
		public DataTable SearchOrder_All(string _sKey, string _sStartDate, string _sEndDate, int[] i_KeyArray, bool _bMsgYn = false)
		{
			// Any exception in the loop discards every row gathered so far and returns null. This
			// covers a malformed XML string, a response without an ns2:orders node, or a
			// non-numeric result code.
			try
			{
				DataTable dtReturn = null;
				DataTable dtTemp = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				// The date range goes to the API as one string, for example "A/B" for start A and
				// end B.
				strInputKeyValue = _sStartDate + "/" + _sEndDate;

				// Type codes are requested in array order, and what one code yields decides how
				// later codes are merged, so reordering i_KeyArray can change the result.
				for (int i = 0; i < i_KeyArray.Length; i++)
				{
					strResponseValue = Get11STOrdReturnXml(i_KeyArray[i], _sKey, strInputKeyValue);
					// An empty response skips this type code without affecting the others.
					if (strResponseValue != "")
					{
						XmlDocument doc = new XmlDocument();
						doc.LoadXml(strResponseValue);

						JToken dynData;
						// SerializeXmlNode keeps the prefixed element names, which is why keys
						// such as "ns2:orders" include the prefix. If the root is not ns2:orders,
						// indexing the missing node throws and the catch returns null.
						var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
						dynData = JObject.Parse(jSonText);
						// Rows are parsed only when the response has no result_code element. A
						// code of 0 or -1 skips to the next type without parsing, and any other
						// code aborts the whole search.
						if (dynData["ns2:orders"]["ns2:result_code"] != null)
						{
							int iResult = int.Parse(dynData["ns2:orders"]["ns2:result_code"].ToString());
							if (iResult == 0 || iResult == -1)
							{
								continue;
							}
							else
							{
								// The message box appears only when _bMsgYn is true, but the abort
								// happens either way, and rows from earlier type codes are lost.
								if (_bMsgYn == true)
								{
									System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
								}
								return null;
							}
						}

						var dynorders = dynData["ns2:orders"].ToArray();

						// The parse receives the original XML string, not the JSON, so the JSON
						// above serves only the result-code check.
						dtTemp = TotalOrderSearch_Passing_11st(strResponseValue, _bMsgYn);

						if (dtTemp != null && dtTemp.Rows.Count > 0)
						{
							// The first non-empty result gives dtReturn its columns through Clone,
							// which copies structure but no rows. Later imports rely on that
							// matching schema.
							if (dtReturn == null || dtReturn.Rows.Count == 0)
							{
								dtReturn = dtTemp.Clone();
							}
							//22 - 발송준비중지, 23 - 입금계좌변경, 24 - 상품불량, 16 - 배송지변경
							if ((i_KeyArray[i] > 15 && i_KeyArray[i] < 25) ||
								i_KeyArray[i] == 6
								)
							{

								// For codes 16–24 and 6, each listed order is fetched again with
								// type 7 using its ordNo as the key. The rows from that second
								// query are the ones imported; dtTemp's own rows are not added
								// directly.
								for (int j = 0; j < dtTemp.Rows.Count; j++)
								{
									strResponseValue = Get11STOrdReturnXml(7, _sKey, dtTemp.Rows[j]["ordNo"].ToString());
									if (strResponseValue != "")
									{
										XmlDocument doc2 = new XmlDocument();
										doc.LoadXml(strResponseValue);

										JToken dynData2;
										var jSonText2 = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
										dynData2 = JObject.Parse(jSonText2);
										// Inside the re-query only code "0" is accepted, so -1
										// here aborts the search, unlike in the outer check.
										if (dynData2["ns2:orders"]["ns2:result_code"] != null && dynData2["ns2:orders"]["ns2:result_code"].ToString() != "0")
										{
											if (_bMsgYn == true)
											{
												System.Windows.MessageBox.Show(dynData2["ns2:orders"]["ns2:result_text"].ToString(), "확인");
											}
											return null;
										}

										var dynorders2 = dynData["ns2:orders"].ToArray();

										foreach (DataRow dr in TotalOrderSearch_Passing_11st(strResponseValue, false).Rows)
										{
											int iVal;
											// Rows whose ordPrdStat does not start with a digit
											// get their quantity totalled from a type 8 query. An
											// empty ordPrdStat makes Substring throw, and the
											// catch then returns null.
											if (!int.TryParse(dr["ordPrdStat"].ToString().Substring(0, 1), out iVal))
											{
												int iQty = 0;
												string strDetailValue = Get11STOrdReturnXml(8, _sKey, dr["ordNo"].ToString());
												if (strDetailValue != "")
												{
													XmlDocument doc3 = new XmlDocument();
													doc3.LoadXml(strResponseValue);

													JToken dynData3;
													var jSonText3 = JsonConvert.SerializeXmlNode(doc3, Newtonsoft.Json.Formatting.None);
													dynData3 = JObject.Parse(jSonText3);
													if (dynData3["ns2:orders"]["ns2:result_code"] != null && dynData3["ns2:orders"]["ns2:result_code"].ToString() != "0")
													{
														System.Windows.MessageBox.Show(dynData3["ns2:orders"]["ns2:result_text"].ToString(), "확인");
														return null;
													}

													var dynorders3 = dynData["ns2:orders"].ToArray();

													DataTable dtDetail = OrderDetailSearch_Passing_11st(strDetailValue, false);
													if (dtDetail != null && dtDetail.Rows.Count > 0)
													{
														foreach (DataRow drDetail in dtDetail.Rows)
														{
															// Sums ordQty over every detail row for the order;
															// for example, detail rows of 2 and 3 set ordQtySum
															// to 5. When the detail table is null or empty,
															// ordQtySum keeps its parsed value.
															iQty += GMod.ConvertToInt(drDetail["ordQty"].ToString());
														}
														dr["ordQtySum"] = iQty;
													}
												}
											}

											// These three date fields always come from the first
											// row of dtTemp, not from row j, so every imported row
											// carries that row's dates.
											dr["dlvEndDt"] = dtTemp.Rows[0]["dlvEndDt"].ToString();
											dr["pocnfrmDt"] = dtTemp.Rows[0]["pocnfrmDt"].ToString();
											dr["cnTrtEndDt"] = dtTemp.Rows[0]["cnTrtEndDt"].ToString();

											// ordNo is inserted into the filter unquoted, so it is
											// read as a number. A row is imported only when no row
											// with that ordNo is already in dtReturn, so an order
											// reached through several type codes appears once.
											DataRow[] drSearch = dtReturn.Select(string.Format("ordNo = {0}", dr["ordNo"].ToString()));
											if (drSearch != null && drSearch.Length == 0)
												dtReturn.ImportRow(dr);
										}
									}

								}
							}
							else
							{
								// For other codes, dtTemp becomes the result only while dtReturn
								// has no rows. Once rows exist, this code's rows are not added.
								if (dtReturn == null || dtReturn.Rows.Count == 0)
								{
									dtReturn = dtTemp;
								}
							}
						}
					}
				}
				// Returns null when no type code produced rows. It can return an empty table when
				// a re-query code produced rows but none were imported.
				return dtReturn;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 상품주문별 전체 주문 조회
		/// <seealso cref="SearchOrder_All"/>
		/// </summary>
		public static DataTable SearchOrderDetail_All(string _sKey, string _sStartDate, string _sEndDate, int[] i_KeyArray, bool _bMsgYn = false)
		{
			// Any exception, including from a merge step, discards everything and returns null.
			try
			{
				DataTable dtReturn = null;
				DataTable dtTemp = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				strInputKeyValue = _sStartDate + "/" + _sEndDate;

				// Type codes are processed in order, and the first one with rows sets the table
				// that later codes merge into.
				for (int i = 0; i < i_KeyArray.Length; i++)
				{
					strResponseValue = Get11STOrdReturnXml(i_KeyArray[i], _sKey, strInputKeyValue);
					if (strResponseValue != "")
					{
						XmlDocument doc = new XmlDocument();
						doc.LoadXml(strResponseValue);

						JToken dynData;
						var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
						dynData = JObject.Parse(jSonText);
						// In this method, codes 0 and -1 still go on to parsing, while any other
						// code aborts the search and discards earlier results.
						if (dynData["ns2:orders"]["ns2:result_code"] != null && dynData["ns2:orders"]["ns2:result_code"].ToString() != "0" && dynData["ns2:orders"]["ns2:result_code"].ToString() != "-1")
						{
							if (_bMsgYn == true)
							{
								System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
							}
							return null;
						}

						var dynorders = dynData["ns2:orders"].ToArray();

						// Rows come from the detail-level parser, so the table holds product-level
						// rows keyed by ordNoKey rather than order-level rows.
						dtTemp = OrderDetailSearch_Passing_11st(strResponseValue, _bMsgYn);

						if (dtTemp != null && dtTemp.Rows.Count > 0)
						{
							if (dtReturn == null || dtReturn.Rows.Count == 0)
							{
								dtReturn = dtTemp.Clone();
							}
							//22 - 발송준비중지, 23 - 입금계좌변경, 24 - 상품불량
							if (i_KeyArray[i] > 15 && i_KeyArray[i] < 25)
							{
								for (int j = 0; j < dtTemp.Rows.Count; j++)
								{
									// Re-queries each listed order by its ordNo with type 7.
									strResponseValue = Get11STOrdReturnXml(7, _sKey, dtTemp.Rows[j]["ordNo"].ToString());
									if (strResponseValue != "")
									{
										XmlDocument doc2 = new XmlDocument();
										doc.LoadXml(strResponseValue);

										JToken dynData2;
										var jSonText2 = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
										dynData2 = JObject.Parse(jSonText2);
										// Any code other than "0" in the re-query aborts the whole
										// search.
										if (dynData2["ns2:orders"]["ns2:result_code"] != null && dynData2["ns2:orders"]["ns2:result_code"].ToString() != "0")
										{
											if (_bMsgYn == true)
											{
												System.Windows.MessageBox.Show(dynData2["ns2:orders"]["ns2:result_text"].ToString(), "확인");
											}
											return null;
										}

										var dynorders2 = dynData["ns2:orders"].ToArray();
										foreach (DataRow dr in OrderDetailSearch_Passing_11st(strResponseValue, false).Rows)
										{
											// ordNoKey is quoted as a string in the filter, and a
											// row is imported only if that key is not already
											// present. This stops duplicates when several listed
											// rows share an order.
											DataRow[] drSearch = dtReturn.Select("ordNoKey = '" + dr["ordNoKey"].ToString() + "' ");
											if (drSearch == null || drSearch.Length == 0)
												dtReturn.ImportRow(dr);
										}
									}

								}
							}
							else
							{
								// For other codes, the first non-empty result is taken as the
								// table, and later results are appended row by row with Rows.Add.
								if (dtReturn == null || dtReturn.Rows.Count == 0)
								{
									dtReturn = dtTemp;
								}
								else
								{
									foreach (DataRow dr in dtTemp.Rows)
									{
										dtReturn.Rows.Add(dr);
									}
								}
							}
						}
					}
				}
				// Returns null when no code produced rows.
				return dtReturn;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 발송요청조회
		/// <seealso cref="SearchOrder_Complete"/>
		/// <seealso cref="SearchOrder_Packaging"/>
		/// <seealso cref="SearchOrder_Shipping"/>
		/// <seealso cref="SearchOrder_Divcompleted"/>
		/// <seealso cref="SearchOrder_Completed"/>
		/// </summary>
		public static DataTable SearchOrder_StandBy(string _sKey, string _sStartDate, string _sEndDate)
		{
			// Only one request is made, with type 1, and any exception returns null.
			try
			{
				DataTable dtReturn = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				strInputKeyValue = _sStartDate + "/" + _sEndDate;

				// Uses type code 1 with the "start/end" range.
				strResponseValue = Get11STOrdReturnXml(1, _sKey, strInputKeyValue);
				if (strResponseValue != "")
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(strResponseValue);

					JToken dynData;
					var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
					dynData = JObject.Parse(jSonText);
					// Any code other than "0" always shows the message and returns null; there is
					// no flag to keep this quiet.
					if (dynData["ns2:orders"]["ns2:result_code"] != null && dynData["ns2:orders"]["ns2:result_code"].ToString() != "0")
					{
						System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
						return null;
					}

					var dynorders = dynData["ns2:orders"].ToArray();

					dtReturn = TotalOrderSearch_Passing_11st(strResponseValue, false);
				}
				// Stays null when the response was empty.
				return dtReturn;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 구매확정조회
		/// <seealso cref="SearchOrder_StandBy"/>
		/// <seealso cref="SearchOrder_Packaging"/>
		/// <seealso cref="SearchOrder_Shipping"/>
		/// <seealso cref="SearchOrder_Divcompleted"/>
		/// <seealso cref="SearchOrder_Completed"/>
		/// </summary>
		public static DataTable SearchOrder_Complete(string _sKey, string _sStartDate, string _sEndDate)
		{
			// Same flow as SearchOrder_StandBy, but with request type 2.
			try
			{
				DataTable dtReturn = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				strInputKeyValue = _sStartDate + "/" + _sEndDate;

				strResponseValue = Get11STOrdReturnXml(2, _sKey, strInputKeyValue);
				if (strResponseValue != "")
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(strResponseValue);

					JToken dynData;
					var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
					dynData = JObject.Parse(jSonText);
					// Any code other than "0" always shows the message box and returns null.
					if (dynData["ns2:orders"]["ns2:result_code"] != null && dynData["ns2:orders"]["ns2:result_code"].ToString() != "0")
					{
						System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
						return null;
					}

					var dynorders = dynData["ns2:orders"].ToArray();

					dtReturn = TotalOrderSearch_Passing_11st(strResponseValue, false);
				}
				return dtReturn;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 출고지시조회
		/// <seealso cref="SearchOrder_StandBy"/>
		/// <seealso cref="SearchOrder_Complete"/>
		/// <seealso cref="SearchOrder_Shipping"/>
		/// <seealso cref="SearchOrder_Divcompleted"/>
		/// <seealso cref="SearchOrder_Completed"/>
		/// </summary>
		public static DataTable SearchOrder_Packaging(string _sKey, string _sStartDate, string _sEndDate)
		{
			// Same flow as SearchOrder_StandBy, with request type 3.
			try
			{
				DataTable dtReturn = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				strInputKeyValue = _sStartDate + "/" + _sEndDate;

				strResponseValue = Get11STOrdReturnXml(3, _sKey, strInputKeyValue);
				if (strResponseValue != "")
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(strResponseValue);

					JToken dynData;
					var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
					dynData = JObject.Parse(jSonText);
					// Any code other than "0" always shows the message box and returns null.
					if (dynData["ns2:orders"]["ns2:result_code"] != null && dynData["ns2:orders"]["ns2:result_code"].ToString() != "0")
					{
						System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
						return null;
					}

					var dynorders = dynData["ns2:orders"].ToArray();

					dtReturn = TotalOrderSearch_Passing_11st(strResponseValue, false);
				}
				return dtReturn;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 배송진행조회
		/// <seealso cref="SearchOrder_StandBy"/>
		/// <seealso cref="SearchOrder_Complete"/>
		/// <seealso cref="SearchOrder_Packaging"/>
		/// <seealso cref="SearchOrder_Divcompleted"/>
		/// <seealso cref="SearchOrder_Completed"/>
		/// </summary>
		public static DataTable SearchOrder_Shipping(string _sKey, string _sStartDate, string _sEndDate)
		{
			// Same flow as SearchOrder_StandBy, with request type 6, the same code SearchOrder_All
			// re-queries per order.
			try
			{
				DataTable dtReturn = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				strInputKeyValue = _sStartDate + "/" + _sEndDate;

				strResponseValue = Get11STOrdReturnXml(6, _sKey, strInputKeyValue);
				if (strResponseValue != "")
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(strResponseValue);

					JToken dynData;
					var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
					dynData = JObject.Parse(jSonText);
					// Any code other than "0" always shows the message box and returns null.
					if (dynData["ns2:orders"]["ns2:result_code"] != null && dynData["ns2:orders"]["ns2:result_code"].ToString() != "0")
					{
						System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
						return null;
					}

					var dynorders = dynData["ns2:orders"].ToArray();
					dtReturn = TotalOrderSearch_Passing_11st(strResponseValue, false);
				}
				return dtReturn;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 배송완료조회
		/// <seealso cref="SearchOrder_StandBy"/>
		/// <seealso cref="SearchOrder_Complete"/>
		/// <seealso cref="SearchOrder_Packaging"/>
		/// <seealso cref="SearchOrder_Shipping"/>
		/// <seealso cref="SearchOrder_Completed"/>
		/// </summary>
		public static DataTable SearchOrder_Divcompleted(string _sKey, string _sStartDate, string _sEndDate)
		{
			// Same flow as SearchOrder_StandBy, with request type 5.
			try
			{
				DataTable dtReturn = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				strInputKeyValue = _sStartDate + "/" + _sEndDate;

				strResponseValue = Get11STOrdReturnXml(5, _sKey, strInputKeyValue);
				if (strResponseValue != "")
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(strResponseValue);

					JToken dynData;
					var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
					dynData = JObject.Parse(jSonText);
					// Any code other than "0" always shows the message box and returns null.
					if (dynData["ns2:orders"]["ns2:result_code"] != null && dynData["ns2:orders"]["ns2:result_code"].ToString() != "0")
					{
						System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
						return null;
					}

					var dynorders = dynData["ns2:orders"].ToArray();

					dtReturn = TotalOrderSearch_Passing_11st(strResponseValue, false);
				}
				return dtReturn;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 구매완료조회
		/// <seealso cref="SearchOrder_StandBy"/>
		/// <seealso cref="SearchOrder_Complete"/>
		/// <seealso cref="SearchOrder_Packaging"/>
		/// <seealso cref="SearchOrder_Shipping"/>
		/// <seealso cref="SearchOrder_Divcompleted"/>
		/// </summary>
		public static DataTable SearchOrder_Completed(string _sKey, string _sStartDate, string _sEndDate)
		{
			// Same flow as SearchOrder_StandBy, with request type 4.
			try
			{
				DataTable dtReturn = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				strInputKeyValue = _sStartDate + "/" + _sEndDate;

				strResponseValue = Get11STOrdReturnXml(4, _sKey, strInputKeyValue);
				if (strResponseValue != "")
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(strResponseValue);

					JToken dynData;
					var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
					dynData = JObject.Parse(jSonText);
					// Any code other than "0" always shows the message box and returns null.
					if (dynData["ns2:orders"]["ns2:result_code"] != null && dynData["ns2:orders"]["ns2:result_code"].ToString() != "0")
					{
						System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
						return null;
					}

					var dynorders = dynData["ns2:orders"].ToArray();

					dtReturn = TotalOrderSearch_Passing_11st(strResponseValue, false);
				}
				return dtReturn;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 주문목록 조회 : 상품주문별 (Ex. 상품주문기준)
		/// 수량확인 및 주소정보 확인시 사용
		/// <seealso cref="SearchOrder_All"/>
		/// </summary>
		public DataTable SearchOrder(string _sKey, string _sStartDate, string _sEndDate, int _isType, bool _bMsgYn = false)
		{
			// Handles one type code at a time, unlike SearchOrder_All. The message box depends on
			// _bMsgYn, and any exception returns null.
			try
			{
				DataTable dtReturn = null;
				DataTable dtTemp = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				strInputKeyValue = _sStartDate + "/" + _sEndDate;

				strResponseValue = Get11STOrdReturnXml(_isType, _sKey, strInputKeyValue);
				if (strResponseValue != "")
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(strResponseValue);

					JToken dynData;
					var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
					dynData = JObject.Parse(jSonText);
					// Only "0" counts as success here; -1 aborts just like other error codes.
					if (dynData["ns2:orders"]["ns2:result_code"] != null && dynData["ns2:orders"]["ns2:result_code"].ToString() != "0")
					{
						if (_bMsgYn == true)
						{
							System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
						}
						return null;
					}

					var dynorders = dynData["ns2:orders"].ToArray();

					dtTemp = TotalOrderSearch_Passing_11st(strResponseValue, _bMsgYn);
					if (dtTemp != null && dtTemp.Rows.Count > 0)
					{
						if (dtReturn == null || dtReturn.Rows.Count == 0)
						{
							// dtReturn starts as a row-less copy of dtTemp's schema, so the
							// re-queried rows can be imported into it.
							dtReturn = dtTemp.Clone();
						}
						//22 - 발송준비중지, 23 - 입금계좌변경, 24 - 상품불량, 16 - 배송지변경
						if (_isType > 15 && _isType < 25)
						{
							// For codes 16–24, each listed order is re-fetched with type 7, and
							// only those rows form the result. Nothing is de-duplicated, so an
							// order listed twice is imported twice.
							for (int i = 0; i < dtTemp.Rows.Count; i++)
							{
								strResponseValue = Get11STOrdReturnXml(7, _sKey, dtTemp.Rows[i]["ordNo"].ToString());
								if (strResponseValue != "")
								{
									XmlDocument doc2 = new XmlDocument();
									doc.LoadXml(strResponseValue);

									JToken dynData2;
									var jSonText2 = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
									dynData2 = JObject.Parse(jSonText2);
									if (dynData2["ns2:orders"]["ns2:result_code"] != null && dynData2["ns2:orders"]["ns2:result_code"].ToString() != "0")
									{
										if (_bMsgYn == true)
										{
											System.Windows.MessageBox.Show(dynData2["ns2:orders"]["ns2:result_text"].ToString(), "확인");
										}
										return null;
									}

									var dynorders2 = dynData["ns2:orders"].ToArray();
									foreach (DataRow dr in TotalOrderSearch_Passing_11st(strResponseValue, false).Rows)
									{
										dtReturn.ImportRow(dr);
									}

								}
							}
						}
						else
						{
							// For other codes, the parsed table itself becomes the result.
							if (dtReturn == null || dtReturn.Rows.Count == 0)
							{
								dtReturn = dtTemp;
							}
							else
							{
								foreach (DataRow dr in dtTemp.Rows)
								{
									dtReturn.Rows.Add(dr);
								}
							}
						}
					}
				}
				// Null when the response was empty or held no rows.
				return dtReturn;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// 주문목록 조회 : 상품별 (Ex. 상품기준)
		/// <seealso cref="SearchOrder_All"/>
		/// </summary>
		public static DataTable SearchOrderDetail(string _sKey, string _sStartDate, string _sEndDate, int _isType, bool _bMsgYn = false)
		{
			// Same flow as SearchOrder, including the 16–24 re-query and the null on any
			// exception.
			try
			{
				DataTable dtReturn = null;
				DataTable dtTemp = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				strInputKeyValue = _sStartDate + "/" + _sEndDate;

				strResponseValue = Get11STOrdReturnXml(_isType, _sKey, strInputKeyValue);
				if (strResponseValue != "")
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(strResponseValue);

					JToken dynData;
					var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
					dynData = JObject.Parse(jSonText);
					if (dynData["ns2:orders"]["ns2:result_code"] != null && dynData["ns2:orders"]["ns2:result_code"].ToString() != "0")
					{
						if (_bMsgYn == true)
						{
							System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
						}
						return null;
					}

					var dynorders = dynData["ns2:orders"].ToArray();
					// The first parse here uses TotalOrderSearch_Passing_11st, so the columns are
					// those of the order-level parser, not the detail parser.
					dtTemp = TotalOrderSearch_Passing_11st(strResponseValue, _bMsgYn);

					if (dtTemp != null && dtTemp.Rows.Count > 0)
					{
						if (dtReturn == null || dtReturn.Rows.Count == 0)
						{
							dtReturn = dtTemp.Clone();
						}
						//22 - 발송준비중지, 23 - 입금계좌변경, 24 - 상품불량, 16 - 배송지변경
						if (_isType > 15 && _isType < 25)
						{
							// Each listed order is re-fetched with type 7, and the rows are
							// imported without checking for duplicates.
							for (int i = 0; i < dtTemp.Rows.Count; i++)
							{
								strResponseValue = Get11STOrdReturnXml(7, _sKey, dtTemp.Rows[i]["ordNo"].ToString());
								if (strResponseValue != "")
								{
									XmlDocument doc2 = new XmlDocument();
									doc.LoadXml(strResponseValue);

									JToken dynData2;
									var jSonText2 = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
									dynData2 = JObject.Parse(jSonText2);
									if (dynData2["ns2:orders"]["ns2:result_code"] != null && dynData2["ns2:orders"]["ns2:result_code"].ToString() != "0")
									{
										if (_bMsgYn == true)
										{
											System.Windows.MessageBox.Show(dynData2["ns2:orders"]["ns2:result_text"].ToString(), "확인");
										}
										return null;
									}

									var dynorders2 = dynData["ns2:orders"].ToArray();
									foreach (DataRow dr in TotalOrderSearch_Passing_11st(strResponseValue, false).Rows)
									{
										dtReturn.ImportRow(dr);
									}
								}

							}
						}
						else
						{
							if (dtReturn == null || dtReturn.Rows.Count == 0)
							{
								dtReturn = dtTemp;
							}
							else
							{
								foreach (DataRow dr in dtTemp.Rows)
								{
									dtReturn.Rows.Add(dr);
								}
							}
						}
					}
				}
				return dtReturn;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 구매확정조회
		/// 주문 하나에 대한 검색 시 사용
		/// 단, 속도상 문제가 심할 경우, OrderDetailSearch_Passing에 각 변수 파라미터까지 작성해서 검색해야할 것
		/// <seealso cref="SearchOrder_Complete"/>
		/// <seealso cref="SearchOrder_Complete"/>
		/// </summary>
		public DataTable SearchOrder_Complete_Each(string _sKey, string _sOrdno = "", string _sStartDate = "", string _sEndDate = "")
		{
			// Searches with type 7 and returns order-level rows; any exception returns null.
			try
			{
				DataTable dtReturn = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				// An order number takes precedence over dates. If neither is given, an empty key
				// is sent, and both dates must be non-empty for the range to be used.
				if (!string.IsNullOrEmpty(_sOrdno))
					strInputKeyValue = _sOrdno;
				else if (!string.IsNullOrEmpty(_sStartDate) && !string.IsNullOrEmpty(_sEndDate))
					strInputKeyValue = _sStartDate + "/" + _sEndDate;

				strResponseValue = Get11STOrdReturnXml(7, _sKey, strInputKeyValue);
				if (strResponseValue != "")
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(strResponseValue);

					JToken dynData;
					var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
					dynData = JObject.Parse(jSonText);
					// Any code other than "0" always shows the message box and returns null.
					if (dynData["ns2:orders"]["ns2:result_code"] != null && dynData["ns2:orders"]["ns2:result_code"].ToString() != "0")
					{
						System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
						return null;
					}

					var dynorders = dynData["ns2:orders"].ToArray();
					dtReturn = TotalOrderSearch_Passing_11st(strResponseValue, false);
				}
				return dtReturn;
			}
			catch
			{
				return null;
			}
		}

		// 주문 하나에 대한 검색 시 사용
		public DataTable SearchOrderDetail_Complete_Each(string _sKey, string _sOrdno = "", string _sStartDate = "", string _sEndDate = "")
		{
			// Returns type 7 rows at product level, and may correct ordQty from a type 15 query
			// for rows whose status is not numeric.
			try
			{
				DataTable dtReturn = null;
				DataTable dtSelect = null;
				string strResponseValue = string.Empty;
				string strInputKeyValue = string.Empty;
				string premiumInputKeyValue = string.Empty;
				List<int> intArray = new List<int>();
				// Same key rule as SearchOrder_Complete_Each: order number first, then a full date
				// range, otherwise an empty key.
				if (!string.IsNullOrEmpty(_sOrdno))
					strInputKeyValue = _sOrdno;
				else if (!string.IsNullOrEmpty(_sStartDate) && !string.IsNullOrEmpty(_sEndDate))
					strInputKeyValue = _sStartDate + "/" + _sEndDate;

				strResponseValue = Get11STOrdReturnXml(7, _sKey, strInputKeyValue);
				if (strResponseValue != "")
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(strResponseValue);

					JToken dynData;
					var jSonText = JsonConvert.SerializeXmlNode(doc, Newtonsoft.Json.Formatting.None);
					dynData = JObject.Parse(jSonText);
					if (dynData["ns2:orders"]["ns2:result_code"] != null && dynData["ns2:orders"]["ns2:result_code"].ToString() != "0")
					{
						System.Windows.MessageBox.Show(dynData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
						return null;
					}

					var dynorders = dynData["ns2:orders"].ToArray();

					// Detail-level parse; the later steps need the ordPrdSeq and ordQty columns.
					dtReturn = OrderDetailSearch_Passing_11st(strResponseValue, false);

					if (dtReturn != null && dtReturn.Rows.Count > 0)
					{
						int tmpReturn = 0;
						foreach (DataRow drRow in dtReturn.Rows)
						{
							int iState;

							// tmpReturn counts rows whose ordPrdStat does not start with a digit
							// and is never reset. Once one such row has been seen, every later row
							// is also eligible for the quantity override.
							if (int.TryParse(drRow["ordPrdStat"].ToString().Substring(0, 1), out iState) == false)
								tmpReturn++;

							// The type 15 query runs at most once per call and is made on the
							// first row even if no override is needed. An empty response makes
							// LoadXml throw, and the catch then returns null. If parsing yields
							// null, the query is repeated on the next row.
							if (dtSelect == null)
							{
								premiumInputKeyValue = Get11STOrdReturnXml(15, _sKey, strInputKeyValue);
								XmlDocument premiumDoc = new XmlDocument();
								premiumDoc.LoadXml(premiumInputKeyValue);

								JToken dynDataPremium;
								var jSonTextPremium = JsonConvert.SerializeXmlNode(premiumDoc, Newtonsoft.Json.Formatting.None);
								dynDataPremium = JObject.Parse(jSonTextPremium);
								// A non-zero code here shows the message and discards the whole
								// result.
								if (dynDataPremium["ns2:orders"]["ns2:result_code"] != null && dynDataPremium["ns2:orders"]["ns2:result_code"].ToString() != "0")
								{
									System.Windows.MessageBox.Show(dynDataPremium["ns2:orders"]["ns2:result_text"].ToString(), "확인");
									return null;
								}

								var dynordersPremium = dynData["ns2:orders"].ToArray();

								dtSelect = OrderDetailSearch_Passing_11st(premiumInputKeyValue, false);
							}
							if (tmpReturn > 0 && dtSelect != null && dtSelect.Rows.Count > 0)
							{
								// The lookup maps ordPrdSeq to ordQty and is rebuilt for each
								// eligible row. A repeated ordPrdSeq, or an ordQty column that is
								// not int, throws, and the catch returns null.
								Dictionary<string, int> dicOrder = dtSelect.AsEnumerable().ToDictionary(row => row.Field<string>("ordPrdSeq"), row => row.Field<int>("ordQty"));

								if (dicOrder != null && dicOrder.Count > 0)
								{
									// For example, if the lookup maps "2" to 3, a row with
									// ordPrdSeq "2" gets ordQty 3, and rows whose sequence is
									// absent keep their own quantity.
									string str = drRow.Field<string>("ordPrdSeq");
									if (dicOrder.ContainsKey(str))
									{
										drRow["ordQty"] = dicOrder[str];
									}
								}
							}
						}
					}
				}
				// Null when the response was empty; otherwise the table, possibly with adjusted
				// quantities.
				return dtReturn;
			}
			catch (Exception ex)
			{
				// Any exception, including those from the type 15 query or the lookup, discards
				// the result and returns null.
				return null;
			}
		}
		#endregion
	}
}
