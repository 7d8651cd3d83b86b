/*
 * Shows the livestock trace records linked to one line of a buy or sale slip, in one of three
 * grids. The constructor loads the user's form and grid settings, styles the first grid and sets
 * the buy or sale labels. Refresh stores the slip context and asks GetAnimal to classify the
 * product's animal_code. GetAnimal also shows the matching grid and hides the others. Refresh then
 * picks master, detail and trace table names from the business mode and return flag, builds a SQL
 * query for that slip line and binds the result to the visible grid. Several event handlers save
 * the first grid's layout.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main;

public partial class AnimalTraceInfo : UserControl {
	/// <summary>
	/// Table names for the slip master and detail. Each Refresh branch reassigns them before they
	/// are formatted into the FROM and JOIN clauses, so they only hold values from the latest call.
	/// </summary>
	string MST_TABLE_NAME;
	string DET_TABLE_NAME;
	/// <summary>
	/// Trace table names, also chosen per call. Only the first query uses both. The other two
	/// queries join only ANIMAL_MST_TABLE_NAME, aliased as ad.
	/// </summary>
	string ANIMAL_MST_TABLE_NAME;
	string ANIMAL_DET_TABLE_NAME;

	/// <summary>
	/// The form settings are looked up by this control's type name. The grid settings are then
	/// keyed by the form settings' ID, so the form settings must be loaded first.
	/// </summary>
	MjLib.IConfigManager m_cfgForm;
	MjLib.IConfigManager m_cfgGrid;
	/// <summary>
	/// Holds the result of the last query that returned rows, and it is the object bound to the
	/// visible grid.
	/// </summary>
	DataTable m_dtTable;
	DataTable m_dtTableReturn;

	/// <summary>
	/// Set by the constructor and overwritten on every Refresh. At construction it chooses the
	/// labels; in Refresh it chooses the tables.
	/// </summary>
	BizMode m_bizMode;
	/// <summary>
	/// The arguments of the last Refresh call. They are stored before any early return, so they
	/// reflect the latest request even when nothing was queried.
	/// </summary>
	public string returnYn = string.Empty;
	public int midx;
	public int pcode;
	public int seq;

	#region # 생성자 
	/// <summary>
	/// The design-mode check returns before InitializeComponent, so the designer never reaches the
	/// config or database calls below.
	/// </summary>
	public AnimalTraceInfo(BizMode _bizmode) {
		if (DesignerProperties.GetIsInDesignMode(this))
			return;
		InitializeComponent();

		// Settings are read before InitControls because InitSpread passes m_cfgGrid to the grid
		// styling.
		m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
		m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

		m_bizMode = _bizmode;

		InitControls();
	}//생성자_end
	#endregion

	#region # 상호작용
	/// <summary>
	/// Saves the layout of dataGrid1 only; the other two grids' layouts are not touched here.
	/// </summary>
	public void ClosingSaveLayout() {
		dataGrid1.MjSaveLayout();
	}
	#endregion

	#region # 초기화TextBox,Combo
	/// <summary>
	/// InitSpread runs first so the grid is styled before the place_nm column header is renamed for
	/// buy or sale mode.
	/// </summary>
	private bool InitControls() {
		InitSpread();
		
		if (m_bizMode == BizMode.BUY) {
			labInfo.Content = "축산물 매입 이력 정보";
			// txtNotify.Text is used as a format string, so its markup text must contain a {0}
			// placeholder. The mode word is substituted into it.
			txtNotify.Text = String.Format(txtNotify.Text, "매입");
			dataGrid1.Columns["place_nm"].Header = "매입처유형";
		} else {
			labInfo.Content = "축산물 매출 이력 정보";
			txtNotify.Text = String.Format(txtNotify.Text, "매출");
			dataGrid1.Columns["place_nm"].Header = "매출처유형";
		}
		return true;
	}
	#endregion


	/// <summary>
	/// Applies the user grid style and fills the lookup columns. Each of the three employee combo
	/// columns gets the result of its own GetGridComboBoxItems call.
	/// </summary>
	void InitSpread() {
		dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

		#region # 콤보박스 셋팅 
		cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
		cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
		cmbColDataSender.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

		// 소숫점처리
		dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
		// Decimal places come from the database config. Quantity and weight use the quantity
		// setting, price uses its own setting, and all money columns share the amount setting.
		dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
		dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
		dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
		dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
		dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
		dataGrid1.SetColumnTypeNumber("weight", GVar.ConfigDB.OptQtyDecNum);
		
		cmbColTaxType.ItemsSource = GMod.GetCodeDictionary(4);	// 과세구분 리턴
		#endregion
	}

	#region # 축산물 분류코드별 리턴
	/// <summary>
	/// Reads animal_code for the product and maps it to a category that Refresh switches on. It
	/// also sets grid visibility as a side effect. Traced ranges: 1 to 332 gives 0, 333 to 357
	/// gives 1, 359 and 360 give 2, and any other value gives 3.
	/// </summary>
	public int GetAnimal(int pcode) {
		string s = string.Empty;
		int return_val= 0;
		int animav_code=0;

		// pcode is an int, so the concatenated text can only be digits with an optional minus
		// sign.
		s = "SELECT animal_code FROM product_m WHERE CODE = " + pcode.ToString();
		DataRow row = GVar.Db.GetDataRow(s);

		// If no product row is found or animal_code is empty, the method returns 0 without
		// changing grid visibility. Refresh then treats the product as category 0.
		if (row != null && row["animal_code"].ToString() != string.Empty) {
			// int.Parse throws if the stored animal_code is not an integer string.
			animav_code = int.Parse(row["animal_code"].ToString());

			// 고기 
			if (animav_code > 332 == false && animav_code > 0 == true) {
				return_val = 0;
				dataGrid1.Visibility = System.Windows.Visibility.Visible;
				dataGrid2.Visibility = System.Windows.Visibility.Collapsed;
				dataGrid3.Visibility = System.Windows.Visibility.Collapsed;
				
			} else if (animav_code > 332 == true && animav_code < 358 == true) {
				return_val = 1;
				dataGrid1.Visibility = System.Windows.Visibility.Collapsed;
				dataGrid2.Visibility = System.Windows.Visibility.Visible;
				dataGrid3.Visibility = System.Windows.Visibility.Collapsed;
			
			} else if (animav_code > 358 == true  && animav_code <= 360 == true) {
				return_val = 2;
				dataGrid1.Visibility = System.Windows.Visibility.Collapsed;
				dataGrid2.Visibility = System.Windows.Visibility.Collapsed;
				dataGrid3.Visibility = System.Windows.Visibility.Visible;
			
			} else {
				// Category 3 collapses all three grids. Refresh then returns without querying.
				return_val = 3;
				dataGrid1.Visibility = System.Windows.Visibility.Collapsed;
				dataGrid2.Visibility = System.Windows.Visibility.Collapsed;
				dataGrid3.Visibility = System.Windows.Visibility.Collapsed;
			}
		}
		return return_val;

	}
	#endregion

	/// <summary>
	/// Stores the context, classifies the product, builds one of three queries and binds the rows.
	/// If _pcode is 0, only the fields are updated.
	/// </summary>
	public void Refresh(BizMode _bizmode, int _midx, int _seq, string _returnYn, int _pcode = 0) {

		m_bizMode = _bizmode;
		midx = _midx;
		seq = _seq;
		returnYn = _returnYn;
		pcode = _pcode;

		// pcode is an int promoted to decimal for this comparison, so it behaves the same as a
		// check against 0.
		if (pcode == 0m)
			return;

		// #4.축산물 분류 

		int pcode_animal = GetAnimal(pcode);
		// GetAnimal has already shown the grid for this category, so only that grid's ItemsSource
		// is cleared and later bound.
		StringBuilder sb = new StringBuilder();

		if (pcode_animal == 0) {  // 고기 

			#region # 육류조회 

			// Holds the animal_trace_option code used by the t4 join, which turns am.return_yn
			// into a display name.
			string return_yn_cate = string.Empty;
			// 이력신고 대상품목인 경우만 조회. 
			if (m_bizMode == BizMode.BUY) {
				// Overwrites the control's Name with the mode text on each call.
				this.Name = BizMode.BUY.ToString();
				MST_TABLE_NAME = "buy_m";
				DET_TABLE_NAME = "buy_d";
				// With _returnYn "Y", a buy slip reads the sale trace tables and uses
				// sale_return_yn. A sale slip reads the buy trace tables and uses return_yn.
				if (_returnYn == "Y") {
					ANIMAL_MST_TABLE_NAME = "animal_trace_sale_m";
					ANIMAL_DET_TABLE_NAME = "animal_trace_sale_d";
					return_yn_cate = "sale_return_yn";
				} else {
					ANIMAL_MST_TABLE_NAME = "animal_trace_buy_m";
					ANIMAL_DET_TABLE_NAME = "animal_trace_buy_d";
					return_yn_cate = "return_yn";
				}
			} else {
				this.Name = BizMode.SALE.ToString();
				MST_TABLE_NAME = "sale_m";
				DET_TABLE_NAME = "sale_d";
				if (_returnYn == "Y") {
					ANIMAL_MST_TABLE_NAME = "animal_trace_buy_m";
					ANIMAL_DET_TABLE_NAME = "animal_trace_buy_d";
					return_yn_cate = "return_yn";
				} else {
					ANIMAL_MST_TABLE_NAME = "animal_trace_sale_m";
					ANIMAL_DET_TABLE_NAME = "animal_trace_sale_d";
					return_yn_cate = "sale_return_yn";
				}
			}

			// Clearing first means an empty or failed query leaves the grid blank rather than
			// showing the previous slip's rows.
			dataGrid1.ItemsSource = null;
			sb.Append("select m.dealdate, m.dealnum");
			sb.Append(", d.scode, d.pcode, d.pname, d.pnorm, d.qty");
			sb.Append(", d.price, d.sup_amt, d.vat, d.dc, d.tot_amt");
			sb.Append(", d.remarks, d.midx, d.seq");
			sb.Append(", d.data_created, d.data_creator, d.data_updated, d.data_updater");
			sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit");
			sb.Append(", e.name AS charge_name");
			sb.Append(", s.name as sname");
			sb.Append(", g.const_name, h.comp_name AS cname");
			sb.Append(", ad.lot_no, ad.but_chery_no, ad.part_cd, ad.part_nm, ad.weight");
			sb.Append(", t1.name AS grade_cd, t2.name AS place_nm, t3.name AS lot_type, t4.name AS return_yn");
			sb.Append(", ad.data_sended, ad.data_sender");
			// send_yn becomes display text, and send_yn_gb gives the same status as 1 for 'N' and
			// 0 otherwise.
			sb.Append(", CASE WHEN ad.send_yn = 'N' THEN '미신고' ELSE '신고완료' END as send_yn");
			sb.AppendFormat(", CASE WHEN ad.send_yn = 'N' THEN 1 ELSE 0 END AS send_yn_gb ");

			// Only the sale query selects process_no, so the grid gets that column only in sale
			// mode.
			if (m_bizMode == BizMode.SALE)
				sb.Append(", ad.process_no");

			sb.AppendFormat(" from {0} m", MST_TABLE_NAME);
			sb.AppendFormat(" inner join {0} d on m.midx = d.midx", DET_TABLE_NAME);
			// The trace detail row links to the slip line through slip_midx and slip_seq, so slip
			// lines without a trace row are dropped by the inner join.
			sb.AppendFormat(" inner join {0} ad on d.midx = ad.slip_midx and d.seq = ad.slip_seq", ANIMAL_DET_TABLE_NAME);
			sb.AppendFormat(" inner join {0} am on ad.midx = am.midx", ANIMAL_MST_TABLE_NAME);

			sb.Append(" inner join product_m p on d.pcode=p.code");
			sb.Append(" inner join employees e on d.charge_code=e.code");
			sb.Append(" inner join storehouses s on d.scode=s.code");
			sb.Append(" inner join constrt g on d.gcode = g.code");
			sb.Append(" inner join customers h on h.code = m.ccode");

			// Outer joins keep rows whose codes have no matching option. Each join matches on the
			// option code plus value1, and only options with num1 above -1 qualify.
			sb.Append(" left outer join animal_trace_option t1 on t1.code = 'grade_cd' and ad.grade_cd = t1.value1 and t1.num1 > -1");
			sb.Append(" left outer join animal_trace_option t2 on t2.code = 'place_nm' and am.place_nm = t2.value1 and t2.num1 > -1");
			// The lot_type lookup also requires the master's animal_type to match value2, so the
			// same lot code can have different names per animal type.
			sb.Append(" left outer join animal_trace_option t3 on t3.code = 'lot_type' and ad.lot_type = t3.value1 and am.animal_type = t3.value2 and t3.num1 > -1");
			sb.AppendFormat(" left outer join animal_trace_option t4 on t4.code = '{0}' and am.return_yn = t4.value1 and t4.num1 > -1", return_yn_cate);

			// _midx and _seq are ints, so the WHERE clause always narrows the query to a single
			// slip line.
			sb.AppendFormat(" WHERE m.midx = {0}", _midx);
			sb.AppendFormat(" AND d.seq = {0}", _seq);

			string _orderBy = _orderBy = " ORDER BY m.dealdate, d.midx, d.seq";
			sb.Append(_orderBy);
			#endregion

		} else if (pcode_animal == 1) {

			#region # 부분육류조회 

			// In this branch the trace table links straight to the slip line, so only
			// ANIMAL_MST_TABLE_NAME is set and no return-flag swap is made.
			if (m_bizMode == BizMode.BUY) {
				this.Name = BizMode.BUY.ToString();
				MST_TABLE_NAME = "buy_m";
				DET_TABLE_NAME = "buy_d";
				ANIMAL_MST_TABLE_NAME = "animal_trade_buy";
			} else {
				this.Name = BizMode.SALE.ToString();
				MST_TABLE_NAME = "sale_m";
				DET_TABLE_NAME = "sale_d";
				ANIMAL_MST_TABLE_NAME = "animal_trade_sale";
			}

			dataGrid2.ItemsSource = null;
			sb.Append("SELECT m.dealdate, ");
			sb.Append("       m.dealnum, ");
			sb.Append("       d.scode, ");
			sb.Append("       d.pcode, ");
			sb.Append("       d.pname, ");
			sb.Append("       d.pnorm, ");
			// Scalar subqueries turn ad.type_nm and ad.dealtype into names, limited to option rows
			// with main_code 1.
			sb.Append(" ( SELECT name FROM animal_trace_option WHERE CODE = 'type_nm' AND main_code= 1 AND VALUE1 = ad.type_nm)AS type_nm, ");
			sb.Append(" ( SELECT name FROM animal_trace_option WHERE CODE = 'dealtype' AND main_code= 1 AND VALUE1 = ad.dealtype)AS dealtype, ");
			sb.Append("       p.unit, ");
			sb.Append("       ad.weight, ");
			// part_nm is the name of the product's animal_code from animal_category, not a column
			// stored on the trace row.
			sb.Append("        ( SELECT name FROM animal_category WHERE CODE = p.animal_code) AS part_nm, ");
			sb.Append("       d.qty, ");
			sb.Append("       d.price, ");
			sb.Append("       d.sup_amt, ");
			sb.Append("       d.vat, ");
			sb.Append("       d.dc, ");
			sb.Append("       d.tot_amt, ");
			sb.Append("       d.remarks, ");
			sb.Append("       d.midx, ");
			sb.Append("       d.seq, ");
			sb.Append("       d.data_created, ");
			sb.Append("       d.data_creator, ");
			sb.Append("       d.data_updated, ");
			sb.Append("       d.data_updater, ");
			sb.Append("       p.code1     AS pcode1, ");
			sb.Append("       p.code2     AS pcode2, ");
			sb.Append("       p.pce_bcode1, ");
			sb.Append("       p.packqty, ");
			sb.Append("       p.bowlpackqty, ");
			sb.Append("       p.unit, ");
			sb.Append("       e.NAME      AS charge_name, ");
			sb.Append("       s.NAME      AS sname, ");
			sb.Append("       g.const_name, ");
			sb.Append("       h.comp_name AS cname, ");
			sb.Append("		 ad.type_nm, ");
			sb.Append("       ad.data_sended, ");
			sb.Append("       ad.data_sender, ");
			sb.Append("       CASE ");
			sb.Append("         WHEN ad.send_yn = 'N' THEN '미신고' ");
			sb.Append("         ELSE '신고완료' ");
			sb.Append("       END         AS send_yn, ");
			sb.Append("       CASE ");
			sb.Append("         WHEN ad.send_yn = 'N' THEN 1 ");
			sb.Append("         ELSE 0 ");
			sb.Append("       END         AS send_yn_gb ");
			// Each fragment ends in a space, which keeps the clauses separated when the builder
			// joins them into one string.
			sb.AppendFormat("FROM   {0} m ",MST_TABLE_NAME);
			sb.AppendFormat("       INNER JOIN {0} d ", DET_TABLE_NAME);
			sb.Append("               ON m.midx = d.midx ");
			sb.AppendFormat("       INNER JOIN {0} ad ", ANIMAL_MST_TABLE_NAME);
			sb.Append("               ON d.midx = ad.slip_midx ");
			sb.Append("                  AND d.seq = ad.slip_seq ");
			sb.Append("       INNER JOIN product_m p ");
			sb.Append("               ON d.pcode = p.code ");
			sb.Append("       INNER JOIN employees e ");
			sb.Append("               ON d.charge_code = e.code ");
			sb.Append("       INNER JOIN storehouses s ");
			sb.Append("               ON d.scode = s.code ");
			sb.Append("       INNER JOIN constrt g ");
			sb.Append("               ON d.gcode = g.code ");
			sb.Append("       INNER JOIN customers h ");
			sb.Append("               ON h.code = m.ccode ");
			sb.Append("	     LEFT OUTER JOIN animal_trace_option t1 ");
			sb.Append("	     ON t1.code = 'type_nm' ");
			sb.Append("	        AND ad.type_nm = t1.value1 ");
			sb.Append("	        AND t1.num1 > -1 ");
			sb.Append("	        AND main_code = 1 ");
			sb.AppendFormat("WHERE  m.midx = {0} ",_midx);
			sb.AppendFormat("       AND d.seq = {0} ",_seq);
			string _orderBy = _orderBy = " ORDER BY m.dealdate, d.midx, d.seq";
			sb.Append(_orderBy);

			#endregion

		} else if (pcode_animal == 2) {

			#region # 계란  
			if (m_bizMode == BizMode.BUY) {
				this.Name = BizMode.BUY.ToString();
				MST_TABLE_NAME = "buy_m";
				DET_TABLE_NAME = "buy_d";
				// Egg trades use their own trade tables for buy and sale, with the same slip_midx
				// and slip_seq link.
				ANIMAL_MST_TABLE_NAME = "animal_egg_trade_buy";
			} else {
				this.Name = BizMode.SALE.ToString();
				MST_TABLE_NAME = "sale_m";
				DET_TABLE_NAME = "sale_d";
				ANIMAL_MST_TABLE_NAME = "animal_egg_trade_sale";
			}

			dataGrid3.ItemsSource = null;

			sb.Append( "SELECT m.dealdate, ");
			sb.Append("       m.dealnum, ");
			sb.Append("       d.scode, ");
			sb.Append("       d.pcode, ");
			sb.Append("       d.pname, ");
			sb.Append("       d.pnorm, ");
			sb.Append("       d.qty, ");
			sb.Append("       d.price, ");
			sb.Append("       d.sup_amt, ");
			sb.Append("       d.vat, ");
			sb.Append("       d.dc, ");
			sb.Append("       d.tot_amt, ");
			sb.Append("       d.remarks, ");
			sb.Append("       d.midx, ");
			sb.Append("       d.seq, ");
			sb.Append("       d.data_created, ");
			sb.Append("       d.data_creator, ");
			sb.Append("       d.data_updated, ");
			sb.Append("       d.data_updater, ");
			sb.Append("       p.code1     AS pcode1, ");
			sb.Append("       p.code2     AS pcode2, ");
			sb.Append("       p.pce_bcode1, ");
			sb.Append("       p.packqty, ");
			sb.Append("       p.bowlpackqty, ");
			sb.Append("       p.unit, ");
			sb.Append("       e.NAME      AS charge_name, ");
			sb.Append("       s.NAME      AS sname, ");
			sb.Append("       g.const_name, ");
			sb.Append("       h.comp_name AS cname, ");
			sb.Append("       ad.data_sended, ");
			sb.Append("       ad.data_sender, ");
			sb.Append("( SELECT name FROM animal_category WHERE CODE = p.animal_code) AS part_nm, ");
			sb.Append("		 p.animal_code as part_cd, ");
			// dealtype here is read only from option rows with remark 'addEggTrade', which keeps
			// it apart from the other dealtype options.
			sb.Append("(SELECT name FROM animal_trace_option WHERE CODE ='dealtype' AND VALUE1 = ad.dealtype and remark ='addEggTrade' ) AS dealtype, ");
			sb.Append("(SELECT name FROM animal_trace_option WHERE CODE ='egg_use' AND VALUE1 = ad.egg_use) AS egg_use, ");
			sb.Append("		 ad.spawn_date, ");
			sb.Append("		 ad.king_egg, ");
			sb.Append("		 ad.special_egg, ");
			sb.Append("		 ad.big_egg, ");
			sb.Append("		 ad.middle_egg, ");
			sb.Append("		 ad.small_egg, ");
			sb.Append("		 ad.etc, ");
			// Egg grades come from option code 'grade', whereas the first query uses 'grade_cd'.
			sb.Append("(SELECT name FROM animal_trace_option WHERE CODE ='grade' AND VALUE1 = ad.grade_cd) AS grade_cd , ");
			sb.Append("		 ad.delivery_yn, ");
			sb.Append("		 ad.shelf_life, ");
			sb.Append("(SELECT name FROM animal_trace_option WHERE CODE ='del_way' AND VALUE1 = ad.del_way ) AS del_way, ");
			sb.Append("		 ad.del_etc, ");
			sb.Append("		 ad.report_no, ");
			sb.Append("       CASE ");
			sb.Append("         WHEN ad.send_yn = 'N' THEN '미신고' ");
			sb.Append("         ELSE '신고완료' ");
			sb.Append("       END         AS send_yn, ");
			sb.Append("       CASE ");
			sb.Append("         WHEN ad.send_yn = 'N' THEN 1 ");
			sb.Append("         ELSE 0 ");
			sb.Append("       END         AS send_yn_gb ");
			sb.AppendFormat("FROM   {0} m ",MST_TABLE_NAME);
			sb.AppendFormat("       INNER JOIN {0} d ",DET_TABLE_NAME);
			sb.Append("               ON m.midx = d.midx ");
			sb.AppendFormat("       INNER JOIN {0} ad ",ANIMAL_MST_TABLE_NAME);
			sb.Append("               ON d.midx = ad.slip_midx ");
			sb.Append("                  AND d.seq = ad.slip_seq ");
			sb.Append("       INNER JOIN product_m p ");
			sb.Append("               ON d.pcode = p.code ");
			sb.Append("       INNER JOIN employees e ");
			sb.Append("               ON d.charge_code = e.code ");
			sb.Append("       INNER JOIN storehouses s ");
			sb.Append("               ON d.scode = s.code ");
			sb.Append("       INNER JOIN constrt g ");
			sb.Append("               ON d.gcode = g.code ");
			sb.Append("       INNER JOIN customers h ");
			sb.Append("               ON h.code = m.ccode ");
			sb.AppendFormat("WHERE  m.midx = {0} ",_midx);
			sb.AppendFormat("       AND d.seq = {0} ",_seq);
			string _orderBy = _orderBy = " ORDER BY m.dealdate, d.midx, d.seq";
			sb.Append(_orderBy);


			#endregion
		} else {
			// Reached only for category 3. All grids are already collapsed by GetAnimal, so
			// nothing is queried or bound.
			return;
		}

		string str = sb.ToString();
		// A wait cursor is shown during the query. Both exits below reset it to the arrow.
		this.Cursor = Cursors.Wait;
		m_dtTable = GVar.Db.GetDataTable(str);
		// A null or empty result leaves the grid cleared earlier with no source. m_dtTable still
		// holds the empty or null result.
		if (m_dtTable == null || m_dtTable.Rows.Count == 0) {
			this.Cursor = Cursors.Arrow;
			return;
		}

		// Binds the table to the same grid that GetAnimal made visible for this category.
		if (pcode_animal == 0) {
			dataGrid1.ItemsSource = m_dtTable;
		} else if (pcode_animal == 1) {
			dataGrid2.ItemsSource = m_dtTable;
		} else if (pcode_animal == 2) {
			dataGrid3.ItemsSource = m_dtTable;
		}
		this.Cursor = Cursors.Arrow;

	}

	/// <summary>
	/// Saves dataGrid1's layout on unload, on column change and on mouse leave, so user column
	/// changes are persisted without an explicit save step.
	/// </summary>
	private void Border_Unloaded(object sender, RoutedEventArgs e) {
		dataGrid1.MjSaveLayout();
	}

	private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e) {
		dataGrid1.MjSaveLayout();
	}

	private void dataGrid1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
		dataGrid1.MjSaveLayout();
	}

	private void btnQuery_Click(object sender, RoutedEventArgs e) {
		this.Refresh(m_bizMode, this.midx, this.seq, this.returnYn, 0);
	}

	/// <summary>
	/// 이력신고 조회 데이터 클리어
	/// </summary>
	public void Refresh_Clear() {
		dataGrid1.ItemsSource = null;
	}
}
