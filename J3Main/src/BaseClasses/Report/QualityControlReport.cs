/*
 * Builds a fixed-layout DevExpress report that prints one record as a form, filling 18 table cells
 * from a single DataRow. The constructor first runs InitializeComponent. That method creates the
 * bands, tables, rows, cells and two check boxes, puts cells into rows, rows into tables and
 * tables into the Detail band, and then registers four bands. The constructor then blanks the data
 * cells with ClearData and fills them with SetData. GetEmptyDataTable returns a table whose
 * columns match the keys SetData reads, so a caller can fill a row from it and pass that row in.
 * The data cells' Text values are the only state these methods share.
 */
using System.ComponentModel;
using System.Data;
using DevExpress.XtraReports.UI;
using System.Windows.Forms;

namespace J3Main.BaseClasses.Report {
    public partial class QualityControlReport : XtraReport {
        /// <summary>
        /// Holds components created by the designer. It stays null when none were added, which
        /// Dispose checks for.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// InitializeComponent puts all 23 tables and both check boxes into this band's Controls,
        /// so the whole printed layout sits in the detail area.
        /// </summary>
        private DetailBand Detail;
        /// <summary>
        /// TopMargin, PageHeader and BottomMargin are added to Bands with no controls of their own.
        /// Bands.AddRange lists the four bands as top margin, page header, detail, bottom margin.
        /// </summary>
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        /// <summary>
        /// A cell prints only once it is in a row's Cells, that row is in a table's Rows, and the
        /// table is in Detail.Controls. A new cell needs all three AddRange steps in
        /// InitializeComponent.
        /// </summary>
        private XRTable xrTable1;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell1;
        private XRTableCell xrTableCell2;
        private XRTable xrTable3;
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell6;
        private XRTable xrTable2;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCell3;
        /// <summary>
        /// Data cell. It is the second of two cells in xrTableRow2, the only row of xrTable2.
        /// </summary>
        private XRTableCell qcNumber;
        private XRTable xrTable5;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell10;
        private XRTableCell xrTableCell15;
        /// <summary>
        /// Data cell. It is the third of three cells in xrTableRow6, the first row of xrTable5.
        /// </summary>
        private XRTableCell constrtName;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell19;
        private XRTableCell xrTableCell20;
        private XRTableCell xrTableCell22;
        /// <summary>
        /// Data cell. It is the last of four cells in xrTableRow7, the second row of xrTable5, so
        /// it sits under constrtName in the same table. Its partner constrtAddr_m is in the
        /// separate table xrTable8, so moving either table does not move the other address part.
        /// </summary>
        private XRTableCell constrtAddr_d;
        /// <summary>
        /// Both check boxes go straight into Detail rather than into a table cell. No method in
        /// this class sets their text or checked state after they are created.
        /// </summary>
        private XRCheckBox xrCheckBox1;
        private XRCheckBox xrCheckBox2;
        private XRTable xrTable8;
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell29;
        private XRTableCell xrTableCell31;
        /// <summary>
        /// Data cell and the only cell of its kind in xrTable8. It is the third cell of
        /// xrTableRow11 and is filled from the constrtAddr_m column.
        /// </summary>
        private XRTableCell constrtAddr_m;
        private XRTable xrTable7;
        private XRTableRow xrTableRow10;
        private XRTableCell xrTableCell26;
        private XRTableCell xrTableCell30;
        /// <summary>
        /// Rows are stacked in the order Rows.AddRange lists them, not by the numbers in their
        /// names. Here the order is 42, 43, 46, 45, 48, 49, 47, so xrTableRow46 sits above
        /// xrTableRow45. The last two rows hold two cells each and the others hold three.
        /// </summary>
        private XRTable xrTable13;
        private XRTableRow xrTableRow42;
        private XRTableCell xrTableCell69;
        private XRTableCell xrTableCell73;
        private XRTableCell xrTableCell79;
        private XRTableRow xrTableRow43;
        private XRTableCell xrTableCell93;
        private XRTableCell xrTableCell100;
        private XRTableCell xrTableCell102;
        private XRTableRow xrTableRow46;
        private XRTableCell xrTableCell114;
        private XRTableCell xrTableCell116;
        private XRTableCell xrTableCell117;
        private XRTableRow xrTableRow45;
        private XRTableCell xrTableCell109;
        private XRTableCell xrTableCell110;
        private XRTableCell xrTableCell113;
        private XRTableRow xrTableRow48;
        private XRTableCell xrTableCell126;
        private XRTableCell xrTableCell128;
        private XRTableCell xrTableCell129;
        private XRTableRow xrTableRow49;
        private XRTableCell xrTableCell130;
        private XRTableCell xrTableCell133;
        private XRTableRow xrTableRow47;
        private XRTableCell xrTableCell123;
        private XRTableCell xrTableCell124;
        private XRTable xrTable16;
        private XRTableRow xrTableRow62;
        private XRTableCell xrTableCell125;
        private XRTableRow xrTableRow63;
        private XRTableCell xrTableCell150;
        private XRTableCell xrTableCell151;
        private XRTableCell xrTableCell163;
        private XRTableCell xrTableCell169;
        private XRTableRow xrTableRow65;
        private XRTableCell xrTableCell184;
        private XRTableCell xrTableCell185;
        private XRTableCell xrTableCell186;
        private XRTableCell xrTableCell187;
        private XRTableRow xrTableRow64;
        private XRTableCell xrTableCell175;
        private XRTable xrTable15;
        private XRTableRow xrTableRow56;
        private XRTableCell xrTableCell136;
        private XRTableCell xrTableCell138;
        private XRTableCell xrTableCell139;
        private XRTableCell xrTableCell160;
        private XRTableCell xrTableCell161;
        private XRTableRow xrTableRow58;
        private XRTableCell xrTableCell167;
        private XRTableCell xrTableCell168;
        private XRTableCell xrTableCell170;
        private XRTableCell xrTableCell171;
        private XRTableRow xrTableRow59;
        private XRTableCell xrTableCell172;
        private XRTableCell xrTableCell173;
        private XRTableCell xrTableCell174;
        private XRTableRow xrTableRow57;
        private XRTableCell xrTableCell164;
        private XRTableCell xrTableCell166;
        /// <summary>
        /// The table has nine rows. xrTableRow50, xrTableRow53 and xrTableRow61 each hold one cell,
        /// and the other six hold four. None of its cells is touched outside InitializeComponent.
        /// </summary>
        private XRTable xrTable14;
        private XRTableRow xrTableRow44;
        private XRTableCell xrTableCell103;
        private XRTableCell xrTableCell107;
        private XRTableCell xrTableCell134;
        private XRTableCell xrTableCell108;
        private XRTableRow xrTableRow50;
        private XRTableCell xrTableCell135;
        private XRTableRow xrTableRow51;
        private XRTableCell xrTableCell140;
        private XRTableCell xrTableCell141;
        private XRTableCell xrTableCell142;
        private XRTableCell xrTableCell143;
        private XRTableRow xrTableRow52;
        private XRTableCell xrTableCell144;
        private XRTableCell xrTableCell145;
        private XRTableCell xrTableCell146;
        private XRTableCell xrTableCell147;
        private XRTableRow xrTableRow53;
        private XRTableCell xrTableCell148;
        private XRTableRow xrTableRow54;
        private XRTableCell xrTableCell152;
        private XRTableCell xrTableCell153;
        private XRTableCell xrTableCell154;
        private XRTableCell xrTableCell155;
        private XRTableRow xrTableRow55;
        private XRTableCell xrTableCell156;
        private XRTableCell xrTableCell157;
        private XRTableCell xrTableCell158;
        private XRTableCell xrTableCell159;
        private XRTableRow xrTableRow61;
        private XRTableCell xrTableCell181;
        private XRTableRow xrTableRow60;
        private XRTableCell xrTableCell177;
        private XRTableCell xrTableCell178;
        private XRTableCell xrTableCell179;
        private XRTableCell xrTableCell180;
        private XRTable xrTable17;
        private XRTableRow xrTableRow67;
        private XRTableCell xrTableCell14;
        private XRTableRow xrTableRow68;
        private XRTableCell xrTableCell182;
        private XRTable xrTable18;
        private XRTableRow xrTableRow69;
        private XRTableCell xrTableCell183;
        private XRTableCell xrTableCell188;
        private XRTableCell xrTableCell189;
        private XRTable xrTable19;
        private XRTableRow xrTableRow70;
        private XRTableCell xrTableCell190;
        private XRTableCell xrTableCell191;
        private XRTableCell xrTableCell192;
        private XRTable xrTable20;
        private XRTableRow xrTableRow71;
        private XRTableCell xrTableCell193;
        private XRTableCell xrTableCell194;
        private XRTableCell xrTableCell195;
        private XRTableCell xrTableCell196;
        private XRTable xrTable21;
        private XRTableRow xrTableRow72;
        private XRTableCell xrTableCell197;
        private XRTable xrTable23;
        private XRTableRow xrTableRow74;
        private XRTableCell xrTableCell199;
        private XRTable xrTable22;
        private XRTableRow xrTableRow73;
        private XRTableCell xrTableCell198;
        private XRTable xrTable24;
        private XRTableRow xrTableRow75;
        private XRTableCell xrTableCell200;
        private XRTableCell xrTableCell162;
        private XRTableCell xrTableCell165;
        private XRTable xrTable4;
        private XRTableRow xrTableRow4;
        private XRTableCell xrTableCell7;
        private XRTableCell xrTableCell8;
        private XRTableCell xrTableCell9;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell11;
        private XRTableCell xrTableCell12;
        private XRTableCell xrTableCell13;
        /// <summary>
        /// Declared apart from xrTableRow4 and xrTableRow5, but it is added to xrTable4 after them,
        /// so it is that table's third row. It has four cells while the other two rows have three.
        /// </summary>
        private XRTableRow xrTableRow66;
        private XRTableCell xrTableCell131;
        private XRTableCell xrTableCell137;
        private XRTableCell xrTableCell149;
        private XRTableCell xrTableCell176;
        private XRTable xrTable25;
        private XRTableRow xrTableRow76;
        private XRTableCell xrTableCell52;
        /// <summary>
        /// xrTableRow77 holds three cells and xrTableRow78 holds thirteen. The cell order in
        /// xrTableRow78 follows its Cells.AddRange list (205, 206, 209, 207, 49 and so on), not the
        /// numbering.
        /// </summary>
        private XRTable xrTable26;
        private XRTableRow xrTableRow77;
        private XRTableCell xrTableCell202;
        private XRTableCell xrTableCell203;
        private XRTableCell xrTableCell204;
        private XRTableRow xrTableRow78;
        private XRTableCell xrTableCell205;
        private XRTableCell xrTableCell206;
        private XRTableCell xrTableCell209;
        private XRTableCell xrTableCell207;
        private XRTableCell xrTableCell49;
        private XRTableCell xrTableCell48;
        private XRTableCell xrTableCell46;
        private XRTableCell xrTableCell17;
        private XRTableCell xrTableCell42;
        private XRTableCell xrTableCell28;
        private XRTableCell xrTableCell34;
        private XRTableCell xrTableCell45;
        private XRTableCell xrTableCell40;
        /// <summary>
        /// Holds 11 of the 18 data cells across eight rows stacked 12, 14, 15, 16, 18, 17, 13, 19.
        /// This puts xrTableRow18, with compName2 and compCeoName2, above xrTableRow17, which holds
        /// lotNumber2.
        /// </summary>
        private XRTable xrTable9;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell5;
        private XRTableCell xrTableCell36;
        private XRTableCell xrTableCell33;
        private XRTableCell xrTableCell27;
        /// <summary>
        /// Second copy of the prodTotalCnt value. It is the fifth of seven cells in xrTableRow12,
        /// while its twin prodTotalCnt1 is the fifth of eight cells in xrTableRow8 of xrTable6.
        /// </summary>
        private XRTableCell prodTotalCnt2;
        private XRTableCell xrTableCell24;
        private XRTableCell xrTableCell18;
        private XRTableRow xrTableRow14;
        private XRTableCell xrTableCell51;
        private XRTableCell compCeoName1;
        private XRTableCell compCeoBirthDate;
        private XRTableCell xrTableCell59;
        private XRTableRow xrTableRow15;
        private XRTableCell xrTableCell83;
        private XRTableCell xrTableCell87;
        private XRTableCell xrTableCell211;
        private XRTableCell printDate2;
        private XRTableRow xrTableRow16;
        private XRTableCell xrTableCell222;
        private XRTableCell compName1;
        private XRTableCell compSn;
        private XRTableCell xrTableCell246;
        private XRTableRow xrTableRow18;
        private XRTableCell xrTableCell260;
        private XRTableCell xrTableCell261;
        private XRTableCell xrTableCell265;
        /// <summary>
        /// compName2 and compCeoName2 share xrTableRow18 with five other cells. Their twins
        /// compName1 and compCeoName1 are in xrTableRow16 and xrTableRow14 of this same table.
        /// </summary>
        private XRTableCell compName2;
        private XRTableCell xrTableCell267;
        private XRTableCell compCeoName2;
        private XRTableCell xrTableCell269;
        private XRTableRow xrTableRow17;
        private XRTableCell xrTableCell249;
        /// <summary>
        /// Second copy of the lotNumbers value, in the middle of three cells. Its twin lotNumber1
        /// holds the same position in xrTableRow9 of xrTable6.
        /// </summary>
        private XRTableCell lotNumber2;
        private XRTableCell xrTableCell259;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell37;
        private XRTableCell xrTableCell39;
        private XRTableCell compAddr;
        private XRTableCell xrTableCell44;
        private XRTableRow xrTableRow19;
        private XRTableCell xrTableCell64;
        private XRTableCell xrTableCell66;
        private XRTableCell compTel;
        private XRTableCell xrTableCell70;
        private XRTableCell xrTableCell72;
        /// <summary>
        /// Holds the other 3 data cells: prodTotalCnt1 in xrTableRow8, printDate1 in xrTableRow80
        /// and lotNumber1 in xrTableRow9. The second copies of these values live in xrTable9. The
        /// rows stack 8, 79, 80, 81, 9, 83, 82.
        /// </summary>
        private XRTable xrTable6;
        private XRTableRow xrTableRow8;
        private XRTableCell xrTableCell32;
        private XRTableCell xrTableCell56;
        private XRTableCell xrTableCell54;
        private XRTableCell xrTableCell50;
        private XRTableCell prodTotalCnt1;
        private XRTableCell xrTableCell41;
        private XRTableCell xrTableCell35;
        private XRTableCell xrTableCell38;
        private XRTableRow xrTableRow79;
        private XRTableCell xrTableCell215;
        private XRTableCell xrTableCell216;
        private XRTableCell xrTableCell217;
        private XRTableCell xrTableCell218;
        private XRTableRow xrTableRow80;
        private XRTableCell xrTableCell223;
        private XRTableCell xrTableCell224;
        private XRTableCell xrTableCell225;
        private XRTableCell printDate1;
        private XRTableRow xrTableRow81;
        private XRTableCell xrTableCell231;
        private XRTableCell xrTableCell232;
        private XRTableCell xrTableCell233;
        private XRTableCell xrTableCell234;
        private XRTableCell xrTableCell235;
        private XRTableCell xrTableCell236;
        private XRTableCell xrTableCell237;
        private XRTableCell xrTableCell238;
        private XRTableRow xrTableRow9;
        private XRTableCell xrTableCell91;
        private XRTableCell lotNumber1;
        private XRTableCell xrTableCell210;
        private XRTableRow xrTableRow83;
        private XRTableCell xrTableCell247;
        private XRTableCell xrTableCell248;
        private XRTableCell xrTableCell250;
        private XRTableRow xrTableRow82;
        private XRTableCell xrTableCell239;
        private XRTableCell xrTableCell240;
        private XRTableCell xrTableCell242;
        private XRTableCell xrTableCell57;

        /// <summary>
        /// Builds the certificate from a single row. InitializeComponent must run first because it
        /// creates every cell that ClearData and SetData write to; calling either one earlier
        /// throws NullReferenceException. The row must not be null and must carry every column that
        /// SetData reads by name, or construction throws.
        /// </summary>
        public QualityControlReport(DataRow _rowData) {
            InitializeComponent();

            ClearData();
            // Each value is copied into a cell's Text as a string, and the report keeps no
            // reference to the row. Later edits to the row only reach the printout through another
            // SetData call.
            SetData(_rowData);
        }

        /// <summary>
        /// Blanks the data cells so any placeholder text set in the designer never reaches the
        /// printout. This list has the same 18 cells that SetData fills. A data cell added to the
        /// layout belongs in both lists.
        /// </summary>
        private void ClearData() {
            // string.Empty is also what SetData writes for a DBNull column, so on the page a
            // cleared cell and a null column look the same.
            this.qcNumber.Text = string.Empty;
            this.constrtName.Text = string.Empty;
            this.constrtAddr_m.Text = string.Empty;
            this.constrtAddr_d.Text = string.Empty;
            this.lotNumber1.Text = string.Empty;
            this.prodTotalCnt1.Text = string.Empty;
            this.printDate1.Text = string.Empty;
            this.compCeoName1.Text = string.Empty;
            this.compCeoBirthDate.Text = string.Empty;
            this.compName1.Text = string.Empty;
            this.compSn.Text = string.Empty;
            this.lotNumber2.Text = string.Empty;
            this.compAddr.Text = string.Empty;
            this.compTel.Text = string.Empty;
            this.prodTotalCnt2.Text = string.Empty;
            this.printDate2.Text = string.Empty;
            this.compName2.Text = string.Empty;
            this.compCeoName2.Text = string.Empty;
        }

        /// <summary>
        /// Each cell is read by column name, so a row missing any of these columns throws
        /// ArgumentException from the DataRow indexer. This happens partway through, after the
        /// earlier cells have already been overwritten. A DBNull value prints as an empty cell,
        /// because DBNull.ToString() returns an empty string. Five columns feed two cells each,
        /// because the form shows them twice: lotNumbers, prodTotalCnt, printDate, compName and
        /// compCeoName. When one of these is changed, change both cells of its pair so the two
        /// copies on the printout agree. The method is public and can be called again on a built
        /// report. Every listed cell is overwritten on each call, so nothing from an earlier row
        /// remains.
        /// </summary>
        public void SetData(DataRow _rowData) {
            this.qcNumber.Text = _rowData["qcNumber"].ToString();
            this.constrtName.Text = _rowData["constrtName"].ToString();
            // The _m part goes to xrTable8 and the _d part, on the next line, goes to xrTable5.
            // The two address halves are printed in different tables.
            this.constrtAddr_m.Text = _rowData["constrtAddr_m"].ToString();
            this.constrtAddr_d.Text = _rowData["constrtAddr_d"].ToString();
            // The column key is the plural lotNumbers, while both cells it feeds are named
            // lotNumber1 and lotNumber2. GetEmptyDataTable uses the same plural key, so keep all
            // three in step.
            this.lotNumber1.Text = _rowData["lotNumbers"].ToString();
            // prodTotalCnt is an int column in GetEmptyDataTable. Its text is the default ToString
            // of whatever value the row holds. For example, 1200 prints as "1200", with no
            // grouping separator.
            this.prodTotalCnt1.Text = _rowData["prodTotalCnt"].ToString();
            // printDate is a string column, so the caller decides the date format. No conversion
            // happens here.
            this.printDate1.Text = _rowData["printDate"].ToString();
            this.compCeoName1.Text = _rowData["compCeoName"].ToString();
            // compCeoBirthDate is a string column, so it prints exactly as the caller formatted it
            // and no date parsing happens.
            this.compCeoBirthDate.Text = _rowData["compCeoBirthDate"].ToString();
            this.compName1.Text = _rowData["compName"].ToString();
            this.compSn.Text = _rowData["compSn"].ToString();
            // Same column read again for the second copy. Each read is separate, so the two cells
            // agree because they get the same row value in one call.
            this.lotNumber2.Text = _rowData["lotNumbers"].ToString();
            this.compAddr.Text = _rowData["compAddr"].ToString();
            this.compTel.Text = _rowData["compTel"].ToString();
            this.prodTotalCnt2.Text = _rowData["prodTotalCnt"].ToString();
            this.printDate2.Text = _rowData["printDate"].ToString();
            this.compName2.Text = _rowData["compName"].ToString();
            this.compCeoName2.Text = _rowData["compCeoName"].ToString();
        }

        /// <summary>
        /// Returns the cell text rather than the row value. It reflects the most recent SetData
        /// call and is an empty string if the column held DBNull.
        /// </summary>
        public string GetConstrtName() {
            // The constructor has already run SetData before a caller can reach this method. A
            // report whose SetData threw never leaves the constructor.
            return this.constrtName.Text;
        }

        /// <summary>
        /// Returns a table whose columns are exactly the names SetData reads. A row built from it
        /// can be passed to the constructor without a missing-column error. Column order does not
        /// matter, since every lookup is by name. Renaming a column here without renaming the
        /// matching key in SetData breaks construction. Values left unset in a new row are DBNull
        /// and print as empty cells.
        /// </summary>
        public static DataTable GetEmptyDataTable() {
            // The table has 13 columns while SetData writes 18 cells. The five shared columns each
            // feed two cells, so 13 + 5 = 18. Each call builds a new table, so callers never share
            // one.
            return new DataTable() {
                Columns = {
                    { "qcNumber", typeof(string) },
                    { "constrtName", typeof(string) },
                    { "constrtAddr_m", typeof(string) },
                    { "constrtAddr_d", typeof(string) },
                    { "prodTotalCnt", typeof(int) },
                    { "printDate", typeof(string) },
                    { "lotNumbers", typeof(string) },
                    { "compCeoName", typeof(string) },
                    { "compCeoBirthDate", typeof(string) },
                    { "compName", typeof(string) },
                    { "compSn", typeof(string) },
                    { "compAddr", typeof(string) },
                    { "compTel", typeof(string) },
                }
            };
        }

        /// <summary>
        /// Disposes the designer's components only on an explicit dispose, not from a finalizer.
        /// The base class is always disposed, so the report's own bands and controls are released
        /// either way.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 보고서 화면 구성: 밴드와 코드가 쓰는 컨트롤을 만들고 이름을 붙임 (이 클래스의 디자이너 파일이 없어 코드로 작성).
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DetailBand() { Name = "Detail" };
            this.TopMargin = new TopMarginBand() { Name = "TopMargin" };
            this.BottomMargin = new BottomMarginBand() { Name = "BottomMargin" };
            this.PageHeader = new PageHeaderBand() { Name = "PageHeader" };
            this.xrTable1 = new XRTable() { Name = "xrTable1" };
            this.xrTableRow1 = new XRTableRow() { Name = "xrTableRow1" };
            this.xrTableCell1 = new XRTableCell() { Name = "xrTableCell1" };
            this.xrTableCell2 = new XRTableCell() { Name = "xrTableCell2" };
            this.xrTable3 = new XRTable() { Name = "xrTable3" };
            this.xrTableRow3 = new XRTableRow() { Name = "xrTableRow3" };
            this.xrTableCell6 = new XRTableCell() { Name = "xrTableCell6" };
            this.xrTable2 = new XRTable() { Name = "xrTable2" };
            this.xrTableRow2 = new XRTableRow() { Name = "xrTableRow2" };
            this.xrTableCell3 = new XRTableCell() { Name = "xrTableCell3" };
            this.qcNumber = new XRTableCell() { Name = "qcNumber" };
            this.xrTable5 = new XRTable() { Name = "xrTable5" };
            this.xrTableRow6 = new XRTableRow() { Name = "xrTableRow6" };
            this.xrTableCell10 = new XRTableCell() { Name = "xrTableCell10" };
            this.xrTableCell15 = new XRTableCell() { Name = "xrTableCell15" };
            this.constrtName = new XRTableCell() { Name = "constrtName" };
            this.xrTableRow7 = new XRTableRow() { Name = "xrTableRow7" };
            this.xrTableCell19 = new XRTableCell() { Name = "xrTableCell19" };
            this.xrTableCell20 = new XRTableCell() { Name = "xrTableCell20" };
            this.xrTableCell22 = new XRTableCell() { Name = "xrTableCell22" };
            this.constrtAddr_d = new XRTableCell() { Name = "constrtAddr_d" };
            this.xrCheckBox1 = new XRCheckBox() { Name = "xrCheckBox1" };
            this.xrCheckBox2 = new XRCheckBox() { Name = "xrCheckBox2" };
            this.xrTable8 = new XRTable() { Name = "xrTable8" };
            this.xrTableRow11 = new XRTableRow() { Name = "xrTableRow11" };
            this.xrTableCell29 = new XRTableCell() { Name = "xrTableCell29" };
            this.xrTableCell31 = new XRTableCell() { Name = "xrTableCell31" };
            this.constrtAddr_m = new XRTableCell() { Name = "constrtAddr_m" };
            this.xrTable7 = new XRTable() { Name = "xrTable7" };
            this.xrTableRow10 = new XRTableRow() { Name = "xrTableRow10" };
            this.xrTableCell26 = new XRTableCell() { Name = "xrTableCell26" };
            this.xrTableCell30 = new XRTableCell() { Name = "xrTableCell30" };
            this.xrTable13 = new XRTable() { Name = "xrTable13" };
            this.xrTableRow42 = new XRTableRow() { Name = "xrTableRow42" };
            this.xrTableCell69 = new XRTableCell() { Name = "xrTableCell69" };
            this.xrTableCell73 = new XRTableCell() { Name = "xrTableCell73" };
            this.xrTableCell79 = new XRTableCell() { Name = "xrTableCell79" };
            this.xrTableRow43 = new XRTableRow() { Name = "xrTableRow43" };
            this.xrTableCell93 = new XRTableCell() { Name = "xrTableCell93" };
            this.xrTableCell100 = new XRTableCell() { Name = "xrTableCell100" };
            this.xrTableCell102 = new XRTableCell() { Name = "xrTableCell102" };
            this.xrTableRow46 = new XRTableRow() { Name = "xrTableRow46" };
            this.xrTableCell114 = new XRTableCell() { Name = "xrTableCell114" };
            this.xrTableCell116 = new XRTableCell() { Name = "xrTableCell116" };
            this.xrTableCell117 = new XRTableCell() { Name = "xrTableCell117" };
            this.xrTableRow45 = new XRTableRow() { Name = "xrTableRow45" };
            this.xrTableCell109 = new XRTableCell() { Name = "xrTableCell109" };
            this.xrTableCell110 = new XRTableCell() { Name = "xrTableCell110" };
            this.xrTableCell113 = new XRTableCell() { Name = "xrTableCell113" };
            this.xrTableRow48 = new XRTableRow() { Name = "xrTableRow48" };
            this.xrTableCell126 = new XRTableCell() { Name = "xrTableCell126" };
            this.xrTableCell128 = new XRTableCell() { Name = "xrTableCell128" };
            this.xrTableCell129 = new XRTableCell() { Name = "xrTableCell129" };
            this.xrTableRow49 = new XRTableRow() { Name = "xrTableRow49" };
            this.xrTableCell130 = new XRTableCell() { Name = "xrTableCell130" };
            this.xrTableCell133 = new XRTableCell() { Name = "xrTableCell133" };
            this.xrTableRow47 = new XRTableRow() { Name = "xrTableRow47" };
            this.xrTableCell123 = new XRTableCell() { Name = "xrTableCell123" };
            this.xrTableCell124 = new XRTableCell() { Name = "xrTableCell124" };
            this.xrTable16 = new XRTable() { Name = "xrTable16" };
            this.xrTableRow62 = new XRTableRow() { Name = "xrTableRow62" };
            this.xrTableCell125 = new XRTableCell() { Name = "xrTableCell125" };
            this.xrTableRow63 = new XRTableRow() { Name = "xrTableRow63" };
            this.xrTableCell150 = new XRTableCell() { Name = "xrTableCell150" };
            this.xrTableCell151 = new XRTableCell() { Name = "xrTableCell151" };
            this.xrTableCell163 = new XRTableCell() { Name = "xrTableCell163" };
            this.xrTableCell169 = new XRTableCell() { Name = "xrTableCell169" };
            this.xrTableRow65 = new XRTableRow() { Name = "xrTableRow65" };
            this.xrTableCell184 = new XRTableCell() { Name = "xrTableCell184" };
            this.xrTableCell185 = new XRTableCell() { Name = "xrTableCell185" };
            this.xrTableCell186 = new XRTableCell() { Name = "xrTableCell186" };
            this.xrTableCell187 = new XRTableCell() { Name = "xrTableCell187" };
            this.xrTableRow64 = new XRTableRow() { Name = "xrTableRow64" };
            this.xrTableCell175 = new XRTableCell() { Name = "xrTableCell175" };
            this.xrTable15 = new XRTable() { Name = "xrTable15" };
            this.xrTableRow56 = new XRTableRow() { Name = "xrTableRow56" };
            this.xrTableCell136 = new XRTableCell() { Name = "xrTableCell136" };
            this.xrTableCell138 = new XRTableCell() { Name = "xrTableCell138" };
            this.xrTableCell139 = new XRTableCell() { Name = "xrTableCell139" };
            this.xrTableCell160 = new XRTableCell() { Name = "xrTableCell160" };
            this.xrTableCell161 = new XRTableCell() { Name = "xrTableCell161" };
            this.xrTableRow58 = new XRTableRow() { Name = "xrTableRow58" };
            this.xrTableCell167 = new XRTableCell() { Name = "xrTableCell167" };
            this.xrTableCell168 = new XRTableCell() { Name = "xrTableCell168" };
            this.xrTableCell170 = new XRTableCell() { Name = "xrTableCell170" };
            this.xrTableCell171 = new XRTableCell() { Name = "xrTableCell171" };
            this.xrTableRow59 = new XRTableRow() { Name = "xrTableRow59" };
            this.xrTableCell172 = new XRTableCell() { Name = "xrTableCell172" };
            this.xrTableCell173 = new XRTableCell() { Name = "xrTableCell173" };
            this.xrTableCell174 = new XRTableCell() { Name = "xrTableCell174" };
            this.xrTableRow57 = new XRTableRow() { Name = "xrTableRow57" };
            this.xrTableCell164 = new XRTableCell() { Name = "xrTableCell164" };
            this.xrTableCell166 = new XRTableCell() { Name = "xrTableCell166" };
            this.xrTable14 = new XRTable() { Name = "xrTable14" };
            this.xrTableRow44 = new XRTableRow() { Name = "xrTableRow44" };
            this.xrTableCell103 = new XRTableCell() { Name = "xrTableCell103" };
            this.xrTableCell107 = new XRTableCell() { Name = "xrTableCell107" };
            this.xrTableCell134 = new XRTableCell() { Name = "xrTableCell134" };
            this.xrTableCell108 = new XRTableCell() { Name = "xrTableCell108" };
            this.xrTableRow50 = new XRTableRow() { Name = "xrTableRow50" };
            this.xrTableCell135 = new XRTableCell() { Name = "xrTableCell135" };
            this.xrTableRow51 = new XRTableRow() { Name = "xrTableRow51" };
            this.xrTableCell140 = new XRTableCell() { Name = "xrTableCell140" };
            this.xrTableCell141 = new XRTableCell() { Name = "xrTableCell141" };
            this.xrTableCell142 = new XRTableCell() { Name = "xrTableCell142" };
            this.xrTableCell143 = new XRTableCell() { Name = "xrTableCell143" };
            this.xrTableRow52 = new XRTableRow() { Name = "xrTableRow52" };
            this.xrTableCell144 = new XRTableCell() { Name = "xrTableCell144" };
            this.xrTableCell145 = new XRTableCell() { Name = "xrTableCell145" };
            this.xrTableCell146 = new XRTableCell() { Name = "xrTableCell146" };
            this.xrTableCell147 = new XRTableCell() { Name = "xrTableCell147" };
            this.xrTableRow53 = new XRTableRow() { Name = "xrTableRow53" };
            this.xrTableCell148 = new XRTableCell() { Name = "xrTableCell148" };
            this.xrTableRow54 = new XRTableRow() { Name = "xrTableRow54" };
            this.xrTableCell152 = new XRTableCell() { Name = "xrTableCell152" };
            this.xrTableCell153 = new XRTableCell() { Name = "xrTableCell153" };
            this.xrTableCell154 = new XRTableCell() { Name = "xrTableCell154" };
            this.xrTableCell155 = new XRTableCell() { Name = "xrTableCell155" };
            this.xrTableRow55 = new XRTableRow() { Name = "xrTableRow55" };
            this.xrTableCell156 = new XRTableCell() { Name = "xrTableCell156" };
            this.xrTableCell157 = new XRTableCell() { Name = "xrTableCell157" };
            this.xrTableCell158 = new XRTableCell() { Name = "xrTableCell158" };
            this.xrTableCell159 = new XRTableCell() { Name = "xrTableCell159" };
            this.xrTableRow61 = new XRTableRow() { Name = "xrTableRow61" };
            this.xrTableCell181 = new XRTableCell() { Name = "xrTableCell181" };
            this.xrTableRow60 = new XRTableRow() { Name = "xrTableRow60" };
            this.xrTableCell177 = new XRTableCell() { Name = "xrTableCell177" };
            this.xrTableCell178 = new XRTableCell() { Name = "xrTableCell178" };
            this.xrTableCell179 = new XRTableCell() { Name = "xrTableCell179" };
            this.xrTableCell180 = new XRTableCell() { Name = "xrTableCell180" };
            this.xrTable17 = new XRTable() { Name = "xrTable17" };
            this.xrTableRow67 = new XRTableRow() { Name = "xrTableRow67" };
            this.xrTableCell14 = new XRTableCell() { Name = "xrTableCell14" };
            this.xrTableRow68 = new XRTableRow() { Name = "xrTableRow68" };
            this.xrTableCell182 = new XRTableCell() { Name = "xrTableCell182" };
            this.xrTable18 = new XRTable() { Name = "xrTable18" };
            this.xrTableRow69 = new XRTableRow() { Name = "xrTableRow69" };
            this.xrTableCell183 = new XRTableCell() { Name = "xrTableCell183" };
            this.xrTableCell188 = new XRTableCell() { Name = "xrTableCell188" };
            this.xrTableCell189 = new XRTableCell() { Name = "xrTableCell189" };
            this.xrTable19 = new XRTable() { Name = "xrTable19" };
            this.xrTableRow70 = new XRTableRow() { Name = "xrTableRow70" };
            this.xrTableCell190 = new XRTableCell() { Name = "xrTableCell190" };
            this.xrTableCell191 = new XRTableCell() { Name = "xrTableCell191" };
            this.xrTableCell192 = new XRTableCell() { Name = "xrTableCell192" };
            this.xrTable20 = new XRTable() { Name = "xrTable20" };
            this.xrTableRow71 = new XRTableRow() { Name = "xrTableRow71" };
            this.xrTableCell193 = new XRTableCell() { Name = "xrTableCell193" };
            this.xrTableCell194 = new XRTableCell() { Name = "xrTableCell194" };
            this.xrTableCell195 = new XRTableCell() { Name = "xrTableCell195" };
            this.xrTableCell196 = new XRTableCell() { Name = "xrTableCell196" };
            this.xrTable21 = new XRTable() { Name = "xrTable21" };
            this.xrTableRow72 = new XRTableRow() { Name = "xrTableRow72" };
            this.xrTableCell197 = new XRTableCell() { Name = "xrTableCell197" };
            this.xrTable23 = new XRTable() { Name = "xrTable23" };
            this.xrTableRow74 = new XRTableRow() { Name = "xrTableRow74" };
            this.xrTableCell199 = new XRTableCell() { Name = "xrTableCell199" };
            this.xrTable22 = new XRTable() { Name = "xrTable22" };
            this.xrTableRow73 = new XRTableRow() { Name = "xrTableRow73" };
            this.xrTableCell198 = new XRTableCell() { Name = "xrTableCell198" };
            this.xrTable24 = new XRTable() { Name = "xrTable24" };
            this.xrTableRow75 = new XRTableRow() { Name = "xrTableRow75" };
            this.xrTableCell200 = new XRTableCell() { Name = "xrTableCell200" };
            this.xrTableCell162 = new XRTableCell() { Name = "xrTableCell162" };
            this.xrTableCell165 = new XRTableCell() { Name = "xrTableCell165" };
            this.xrTable4 = new XRTable() { Name = "xrTable4" };
            this.xrTableRow4 = new XRTableRow() { Name = "xrTableRow4" };
            this.xrTableCell7 = new XRTableCell() { Name = "xrTableCell7" };
            this.xrTableCell8 = new XRTableCell() { Name = "xrTableCell8" };
            this.xrTableCell9 = new XRTableCell() { Name = "xrTableCell9" };
            this.xrTableRow5 = new XRTableRow() { Name = "xrTableRow5" };
            this.xrTableCell11 = new XRTableCell() { Name = "xrTableCell11" };
            this.xrTableCell12 = new XRTableCell() { Name = "xrTableCell12" };
            this.xrTableCell13 = new XRTableCell() { Name = "xrTableCell13" };
            this.xrTableRow66 = new XRTableRow() { Name = "xrTableRow66" };
            this.xrTableCell131 = new XRTableCell() { Name = "xrTableCell131" };
            this.xrTableCell137 = new XRTableCell() { Name = "xrTableCell137" };
            this.xrTableCell149 = new XRTableCell() { Name = "xrTableCell149" };
            this.xrTableCell176 = new XRTableCell() { Name = "xrTableCell176" };
            this.xrTable25 = new XRTable() { Name = "xrTable25" };
            this.xrTableRow76 = new XRTableRow() { Name = "xrTableRow76" };
            this.xrTableCell52 = new XRTableCell() { Name = "xrTableCell52" };
            this.xrTable26 = new XRTable() { Name = "xrTable26" };
            this.xrTableRow77 = new XRTableRow() { Name = "xrTableRow77" };
            this.xrTableCell202 = new XRTableCell() { Name = "xrTableCell202" };
            this.xrTableCell203 = new XRTableCell() { Name = "xrTableCell203" };
            this.xrTableCell204 = new XRTableCell() { Name = "xrTableCell204" };
            this.xrTableRow78 = new XRTableRow() { Name = "xrTableRow78" };
            this.xrTableCell205 = new XRTableCell() { Name = "xrTableCell205" };
            this.xrTableCell206 = new XRTableCell() { Name = "xrTableCell206" };
            this.xrTableCell209 = new XRTableCell() { Name = "xrTableCell209" };
            this.xrTableCell207 = new XRTableCell() { Name = "xrTableCell207" };
            this.xrTableCell49 = new XRTableCell() { Name = "xrTableCell49" };
            this.xrTableCell48 = new XRTableCell() { Name = "xrTableCell48" };
            this.xrTableCell46 = new XRTableCell() { Name = "xrTableCell46" };
            this.xrTableCell17 = new XRTableCell() { Name = "xrTableCell17" };
            this.xrTableCell42 = new XRTableCell() { Name = "xrTableCell42" };
            this.xrTableCell28 = new XRTableCell() { Name = "xrTableCell28" };
            this.xrTableCell34 = new XRTableCell() { Name = "xrTableCell34" };
            this.xrTableCell45 = new XRTableCell() { Name = "xrTableCell45" };
            this.xrTableCell40 = new XRTableCell() { Name = "xrTableCell40" };
            this.xrTable9 = new XRTable() { Name = "xrTable9" };
            this.xrTableRow12 = new XRTableRow() { Name = "xrTableRow12" };
            this.xrTableCell5 = new XRTableCell() { Name = "xrTableCell5" };
            this.xrTableCell36 = new XRTableCell() { Name = "xrTableCell36" };
            this.xrTableCell33 = new XRTableCell() { Name = "xrTableCell33" };
            this.xrTableCell27 = new XRTableCell() { Name = "xrTableCell27" };
            this.prodTotalCnt2 = new XRTableCell() { Name = "prodTotalCnt2" };
            this.xrTableCell24 = new XRTableCell() { Name = "xrTableCell24" };
            this.xrTableCell18 = new XRTableCell() { Name = "xrTableCell18" };
            this.xrTableRow14 = new XRTableRow() { Name = "xrTableRow14" };
            this.xrTableCell51 = new XRTableCell() { Name = "xrTableCell51" };
            this.compCeoName1 = new XRTableCell() { Name = "compCeoName1" };
            this.compCeoBirthDate = new XRTableCell() { Name = "compCeoBirthDate" };
            this.xrTableCell59 = new XRTableCell() { Name = "xrTableCell59" };
            this.xrTableRow15 = new XRTableRow() { Name = "xrTableRow15" };
            this.xrTableCell83 = new XRTableCell() { Name = "xrTableCell83" };
            this.xrTableCell87 = new XRTableCell() { Name = "xrTableCell87" };
            this.xrTableCell211 = new XRTableCell() { Name = "xrTableCell211" };
            this.printDate2 = new XRTableCell() { Name = "printDate2" };
            this.xrTableRow16 = new XRTableRow() { Name = "xrTableRow16" };
            this.xrTableCell222 = new XRTableCell() { Name = "xrTableCell222" };
            this.compName1 = new XRTableCell() { Name = "compName1" };
            this.compSn = new XRTableCell() { Name = "compSn" };
            this.xrTableCell246 = new XRTableCell() { Name = "xrTableCell246" };
            this.xrTableRow18 = new XRTableRow() { Name = "xrTableRow18" };
            this.xrTableCell260 = new XRTableCell() { Name = "xrTableCell260" };
            this.xrTableCell261 = new XRTableCell() { Name = "xrTableCell261" };
            this.xrTableCell265 = new XRTableCell() { Name = "xrTableCell265" };
            this.compName2 = new XRTableCell() { Name = "compName2" };
            this.xrTableCell267 = new XRTableCell() { Name = "xrTableCell267" };
            this.compCeoName2 = new XRTableCell() { Name = "compCeoName2" };
            this.xrTableCell269 = new XRTableCell() { Name = "xrTableCell269" };
            this.xrTableRow17 = new XRTableRow() { Name = "xrTableRow17" };
            this.xrTableCell249 = new XRTableCell() { Name = "xrTableCell249" };
            this.lotNumber2 = new XRTableCell() { Name = "lotNumber2" };
            this.xrTableCell259 = new XRTableCell() { Name = "xrTableCell259" };
            this.xrTableRow13 = new XRTableRow() { Name = "xrTableRow13" };
            this.xrTableCell37 = new XRTableCell() { Name = "xrTableCell37" };
            this.xrTableCell39 = new XRTableCell() { Name = "xrTableCell39" };
            this.compAddr = new XRTableCell() { Name = "compAddr" };
            this.xrTableCell44 = new XRTableCell() { Name = "xrTableCell44" };
            this.xrTableRow19 = new XRTableRow() { Name = "xrTableRow19" };
            this.xrTableCell64 = new XRTableCell() { Name = "xrTableCell64" };
            this.xrTableCell66 = new XRTableCell() { Name = "xrTableCell66" };
            this.compTel = new XRTableCell() { Name = "compTel" };
            this.xrTableCell70 = new XRTableCell() { Name = "xrTableCell70" };
            this.xrTableCell72 = new XRTableCell() { Name = "xrTableCell72" };
            this.xrTable6 = new XRTable() { Name = "xrTable6" };
            this.xrTableRow8 = new XRTableRow() { Name = "xrTableRow8" };
            this.xrTableCell32 = new XRTableCell() { Name = "xrTableCell32" };
            this.xrTableCell56 = new XRTableCell() { Name = "xrTableCell56" };
            this.xrTableCell54 = new XRTableCell() { Name = "xrTableCell54" };
            this.xrTableCell50 = new XRTableCell() { Name = "xrTableCell50" };
            this.prodTotalCnt1 = new XRTableCell() { Name = "prodTotalCnt1" };
            this.xrTableCell41 = new XRTableCell() { Name = "xrTableCell41" };
            this.xrTableCell35 = new XRTableCell() { Name = "xrTableCell35" };
            this.xrTableCell38 = new XRTableCell() { Name = "xrTableCell38" };
            this.xrTableRow79 = new XRTableRow() { Name = "xrTableRow79" };
            this.xrTableCell215 = new XRTableCell() { Name = "xrTableCell215" };
            this.xrTableCell216 = new XRTableCell() { Name = "xrTableCell216" };
            this.xrTableCell217 = new XRTableCell() { Name = "xrTableCell217" };
            this.xrTableCell218 = new XRTableCell() { Name = "xrTableCell218" };
            this.xrTableRow80 = new XRTableRow() { Name = "xrTableRow80" };
            this.xrTableCell223 = new XRTableCell() { Name = "xrTableCell223" };
            this.xrTableCell224 = new XRTableCell() { Name = "xrTableCell224" };
            this.xrTableCell225 = new XRTableCell() { Name = "xrTableCell225" };
            this.printDate1 = new XRTableCell() { Name = "printDate1" };
            this.xrTableRow81 = new XRTableRow() { Name = "xrTableRow81" };
            this.xrTableCell231 = new XRTableCell() { Name = "xrTableCell231" };
            this.xrTableCell232 = new XRTableCell() { Name = "xrTableCell232" };
            this.xrTableCell233 = new XRTableCell() { Name = "xrTableCell233" };
            this.xrTableCell234 = new XRTableCell() { Name = "xrTableCell234" };
            this.xrTableCell235 = new XRTableCell() { Name = "xrTableCell235" };
            this.xrTableCell236 = new XRTableCell() { Name = "xrTableCell236" };
            this.xrTableCell237 = new XRTableCell() { Name = "xrTableCell237" };
            this.xrTableCell238 = new XRTableCell() { Name = "xrTableCell238" };
            this.xrTableRow9 = new XRTableRow() { Name = "xrTableRow9" };
            this.xrTableCell91 = new XRTableCell() { Name = "xrTableCell91" };
            this.lotNumber1 = new XRTableCell() { Name = "lotNumber1" };
            this.xrTableCell210 = new XRTableCell() { Name = "xrTableCell210" };
            this.xrTableRow83 = new XRTableRow() { Name = "xrTableRow83" };
            this.xrTableCell247 = new XRTableCell() { Name = "xrTableCell247" };
            this.xrTableCell248 = new XRTableCell() { Name = "xrTableCell248" };
            this.xrTableCell250 = new XRTableCell() { Name = "xrTableCell250" };
            this.xrTableRow82 = new XRTableRow() { Name = "xrTableRow82" };
            this.xrTableCell239 = new XRTableCell() { Name = "xrTableCell239" };
            this.xrTableCell240 = new XRTableCell() { Name = "xrTableCell240" };
            this.xrTableCell242 = new XRTableCell() { Name = "xrTableCell242" };
            this.xrTableCell57 = new XRTableCell() { Name = "xrTableCell57" };
            this.xrTableRow1.Cells.AddRange(new XRTableCell[] { this.xrTableCell1, this.xrTableCell2 });
            this.xrTableRow3.Cells.AddRange(new XRTableCell[] { this.xrTableCell6 });
            this.xrTableRow2.Cells.AddRange(new XRTableCell[] { this.xrTableCell3, this.qcNumber });
            this.xrTableRow6.Cells.AddRange(new XRTableCell[] { this.xrTableCell10, this.xrTableCell15, this.constrtName });
            this.xrTableRow7.Cells.AddRange(new XRTableCell[] { this.xrTableCell19, this.xrTableCell20, this.xrTableCell22, this.constrtAddr_d });
            this.xrTableRow11.Cells.AddRange(new XRTableCell[] { this.xrTableCell29, this.xrTableCell31, this.constrtAddr_m });
            this.xrTableRow10.Cells.AddRange(new XRTableCell[] { this.xrTableCell26, this.xrTableCell30 });
            this.xrTableRow42.Cells.AddRange(new XRTableCell[] { this.xrTableCell69, this.xrTableCell73, this.xrTableCell79 });
            this.xrTableRow43.Cells.AddRange(new XRTableCell[] { this.xrTableCell93, this.xrTableCell100, this.xrTableCell102 });
            this.xrTableRow46.Cells.AddRange(new XRTableCell[] { this.xrTableCell114, this.xrTableCell116, this.xrTableCell117 });
            this.xrTableRow45.Cells.AddRange(new XRTableCell[] { this.xrTableCell109, this.xrTableCell110, this.xrTableCell113 });
            this.xrTableRow48.Cells.AddRange(new XRTableCell[] { this.xrTableCell126, this.xrTableCell128, this.xrTableCell129 });
            this.xrTableRow49.Cells.AddRange(new XRTableCell[] { this.xrTableCell130, this.xrTableCell133 });
            this.xrTableRow47.Cells.AddRange(new XRTableCell[] { this.xrTableCell123, this.xrTableCell124 });
            this.xrTableRow62.Cells.AddRange(new XRTableCell[] { this.xrTableCell125 });
            this.xrTableRow63.Cells.AddRange(new XRTableCell[] { this.xrTableCell150, this.xrTableCell151, this.xrTableCell163, this.xrTableCell169 });
            this.xrTableRow65.Cells.AddRange(new XRTableCell[] { this.xrTableCell184, this.xrTableCell185, this.xrTableCell186, this.xrTableCell187 });
            this.xrTableRow64.Cells.AddRange(new XRTableCell[] { this.xrTableCell175 });
            this.xrTableRow56.Cells.AddRange(new XRTableCell[] { this.xrTableCell136, this.xrTableCell138, this.xrTableCell139, this.xrTableCell160, this.xrTableCell161 });
            this.xrTableRow58.Cells.AddRange(new XRTableCell[] { this.xrTableCell167, this.xrTableCell168, this.xrTableCell170, this.xrTableCell171 });
            this.xrTableRow59.Cells.AddRange(new XRTableCell[] { this.xrTableCell172, this.xrTableCell173, this.xrTableCell174 });
            this.xrTableRow57.Cells.AddRange(new XRTableCell[] { this.xrTableCell164, this.xrTableCell166 });
            this.xrTableRow44.Cells.AddRange(new XRTableCell[] { this.xrTableCell103, this.xrTableCell107, this.xrTableCell134, this.xrTableCell108 });
            this.xrTableRow50.Cells.AddRange(new XRTableCell[] { this.xrTableCell135 });
            this.xrTableRow51.Cells.AddRange(new XRTableCell[] { this.xrTableCell140, this.xrTableCell141, this.xrTableCell142, this.xrTableCell143 });
            this.xrTableRow52.Cells.AddRange(new XRTableCell[] { this.xrTableCell144, this.xrTableCell145, this.xrTableCell146, this.xrTableCell147 });
            this.xrTableRow53.Cells.AddRange(new XRTableCell[] { this.xrTableCell148 });
            this.xrTableRow54.Cells.AddRange(new XRTableCell[] { this.xrTableCell152, this.xrTableCell153, this.xrTableCell154, this.xrTableCell155 });
            this.xrTableRow55.Cells.AddRange(new XRTableCell[] { this.xrTableCell156, this.xrTableCell157, this.xrTableCell158, this.xrTableCell159 });
            this.xrTableRow61.Cells.AddRange(new XRTableCell[] { this.xrTableCell181 });
            this.xrTableRow60.Cells.AddRange(new XRTableCell[] { this.xrTableCell177, this.xrTableCell178, this.xrTableCell179, this.xrTableCell180 });
            this.xrTableRow67.Cells.AddRange(new XRTableCell[] { this.xrTableCell14 });
            this.xrTableRow68.Cells.AddRange(new XRTableCell[] { this.xrTableCell182 });
            this.xrTableRow69.Cells.AddRange(new XRTableCell[] { this.xrTableCell183, this.xrTableCell188, this.xrTableCell189 });
            this.xrTableRow70.Cells.AddRange(new XRTableCell[] { this.xrTableCell190, this.xrTableCell191, this.xrTableCell192 });
            this.xrTableRow71.Cells.AddRange(new XRTableCell[] { this.xrTableCell193, this.xrTableCell194, this.xrTableCell195, this.xrTableCell196 });
            this.xrTableRow72.Cells.AddRange(new XRTableCell[] { this.xrTableCell197 });
            this.xrTableRow74.Cells.AddRange(new XRTableCell[] { this.xrTableCell199 });
            this.xrTableRow73.Cells.AddRange(new XRTableCell[] { this.xrTableCell198 });
            this.xrTableRow75.Cells.AddRange(new XRTableCell[] { this.xrTableCell200, this.xrTableCell162, this.xrTableCell165 });
            this.xrTableRow4.Cells.AddRange(new XRTableCell[] { this.xrTableCell7, this.xrTableCell8, this.xrTableCell9 });
            this.xrTableRow5.Cells.AddRange(new XRTableCell[] { this.xrTableCell11, this.xrTableCell12, this.xrTableCell13 });
            this.xrTableRow66.Cells.AddRange(new XRTableCell[] { this.xrTableCell131, this.xrTableCell137, this.xrTableCell149, this.xrTableCell176 });
            this.xrTableRow76.Cells.AddRange(new XRTableCell[] { this.xrTableCell52 });
            this.xrTableRow77.Cells.AddRange(new XRTableCell[] { this.xrTableCell202, this.xrTableCell203, this.xrTableCell204 });
            this.xrTableRow78.Cells.AddRange(new XRTableCell[] { this.xrTableCell205, this.xrTableCell206, this.xrTableCell209, this.xrTableCell207, this.xrTableCell49, this.xrTableCell48, this.xrTableCell46, this.xrTableCell17, this.xrTableCell42, this.xrTableCell28, this.xrTableCell34, this.xrTableCell45, this.xrTableCell40 });
            this.xrTableRow12.Cells.AddRange(new XRTableCell[] { this.xrTableCell5, this.xrTableCell36, this.xrTableCell33, this.xrTableCell27, this.prodTotalCnt2, this.xrTableCell24, this.xrTableCell18 });
            this.xrTableRow14.Cells.AddRange(new XRTableCell[] { this.xrTableCell51, this.compCeoName1, this.compCeoBirthDate, this.xrTableCell59 });
            this.xrTableRow15.Cells.AddRange(new XRTableCell[] { this.xrTableCell83, this.xrTableCell87, this.xrTableCell211, this.printDate2 });
            this.xrTableRow16.Cells.AddRange(new XRTableCell[] { this.xrTableCell222, this.compName1, this.compSn, this.xrTableCell246 });
            this.xrTableRow18.Cells.AddRange(new XRTableCell[] { this.xrTableCell260, this.xrTableCell261, this.xrTableCell265, this.compName2, this.xrTableCell267, this.compCeoName2, this.xrTableCell269 });
            this.xrTableRow17.Cells.AddRange(new XRTableCell[] { this.xrTableCell249, this.lotNumber2, this.xrTableCell259 });
            this.xrTableRow13.Cells.AddRange(new XRTableCell[] { this.xrTableCell37, this.xrTableCell39, this.compAddr, this.xrTableCell44 });
            this.xrTableRow19.Cells.AddRange(new XRTableCell[] { this.xrTableCell64, this.xrTableCell66, this.compTel, this.xrTableCell70, this.xrTableCell72 });
            this.xrTableRow8.Cells.AddRange(new XRTableCell[] { this.xrTableCell32, this.xrTableCell56, this.xrTableCell54, this.xrTableCell50, this.prodTotalCnt1, this.xrTableCell41, this.xrTableCell35, this.xrTableCell38 });
            this.xrTableRow79.Cells.AddRange(new XRTableCell[] { this.xrTableCell215, this.xrTableCell216, this.xrTableCell217, this.xrTableCell218 });
            this.xrTableRow80.Cells.AddRange(new XRTableCell[] { this.xrTableCell223, this.xrTableCell224, this.xrTableCell225, this.printDate1 });
            this.xrTableRow81.Cells.AddRange(new XRTableCell[] { this.xrTableCell231, this.xrTableCell232, this.xrTableCell233, this.xrTableCell234, this.xrTableCell235, this.xrTableCell236, this.xrTableCell237, this.xrTableCell238 });
            this.xrTableRow9.Cells.AddRange(new XRTableCell[] { this.xrTableCell91, this.lotNumber1, this.xrTableCell210 });
            this.xrTableRow83.Cells.AddRange(new XRTableCell[] { this.xrTableCell247, this.xrTableCell248, this.xrTableCell250 });
            this.xrTableRow82.Cells.AddRange(new XRTableCell[] { this.xrTableCell239, this.xrTableCell240, this.xrTableCell242, this.xrTableCell57 });
            this.xrTable1.Rows.AddRange(new XRTableRow[] { this.xrTableRow1 });
            this.xrTable3.Rows.AddRange(new XRTableRow[] { this.xrTableRow3 });
            this.xrTable2.Rows.AddRange(new XRTableRow[] { this.xrTableRow2 });
            this.xrTable5.Rows.AddRange(new XRTableRow[] { this.xrTableRow6, this.xrTableRow7 });
            this.xrTable8.Rows.AddRange(new XRTableRow[] { this.xrTableRow11 });
            this.xrTable7.Rows.AddRange(new XRTableRow[] { this.xrTableRow10 });
            this.xrTable13.Rows.AddRange(new XRTableRow[] { this.xrTableRow42, this.xrTableRow43, this.xrTableRow46, this.xrTableRow45, this.xrTableRow48, this.xrTableRow49, this.xrTableRow47 });
            this.xrTable16.Rows.AddRange(new XRTableRow[] { this.xrTableRow62, this.xrTableRow63, this.xrTableRow65, this.xrTableRow64 });
            this.xrTable15.Rows.AddRange(new XRTableRow[] { this.xrTableRow56, this.xrTableRow58, this.xrTableRow59, this.xrTableRow57 });
            this.xrTable14.Rows.AddRange(new XRTableRow[] { this.xrTableRow44, this.xrTableRow50, this.xrTableRow51, this.xrTableRow52, this.xrTableRow53, this.xrTableRow54, this.xrTableRow55, this.xrTableRow61, this.xrTableRow60 });
            this.xrTable17.Rows.AddRange(new XRTableRow[] { this.xrTableRow67, this.xrTableRow68 });
            this.xrTable18.Rows.AddRange(new XRTableRow[] { this.xrTableRow69 });
            this.xrTable19.Rows.AddRange(new XRTableRow[] { this.xrTableRow70 });
            this.xrTable20.Rows.AddRange(new XRTableRow[] { this.xrTableRow71 });
            this.xrTable21.Rows.AddRange(new XRTableRow[] { this.xrTableRow72 });
            this.xrTable23.Rows.AddRange(new XRTableRow[] { this.xrTableRow74 });
            this.xrTable22.Rows.AddRange(new XRTableRow[] { this.xrTableRow73 });
            this.xrTable24.Rows.AddRange(new XRTableRow[] { this.xrTableRow75 });
            this.xrTable4.Rows.AddRange(new XRTableRow[] { this.xrTableRow4, this.xrTableRow5, this.xrTableRow66 });
            this.xrTable25.Rows.AddRange(new XRTableRow[] { this.xrTableRow76 });
            this.xrTable26.Rows.AddRange(new XRTableRow[] { this.xrTableRow77, this.xrTableRow78 });
            this.xrTable9.Rows.AddRange(new XRTableRow[] { this.xrTableRow12, this.xrTableRow14, this.xrTableRow15, this.xrTableRow16, this.xrTableRow18, this.xrTableRow17, this.xrTableRow13, this.xrTableRow19 });
            this.xrTable6.Rows.AddRange(new XRTableRow[] { this.xrTableRow8, this.xrTableRow79, this.xrTableRow80, this.xrTableRow81, this.xrTableRow9, this.xrTableRow83, this.xrTableRow82 });
            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable1, this.xrTable3, this.xrTable2, this.xrTable5, this.xrCheckBox1, this.xrCheckBox2, this.xrTable8, this.xrTable7, this.xrTable13, this.xrTable16, this.xrTable15, this.xrTable14, this.xrTable17, this.xrTable18, this.xrTable19, this.xrTable20, this.xrTable21, this.xrTable23, this.xrTable22, this.xrTable24, this.xrTable4, this.xrTable25, this.xrTable26, this.xrTable9, this.xrTable6 });
            this.Bands.AddRange(new Band[] { this.TopMargin, this.PageHeader, this.Detail, this.BottomMargin });
        }
    }
}
