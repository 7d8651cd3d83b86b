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
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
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
        private XRTableCell qcNumber;
        private XRTable xrTable5;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell10;
        private XRTableCell xrTableCell15;
        private XRTableCell constrtName;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell19;
        private XRTableCell xrTableCell20;
        private XRTableCell xrTableCell22;
        private XRTableCell constrtAddr_d;
        private XRCheckBox xrCheckBox1;
        private XRCheckBox xrCheckBox2;
        private XRTable xrTable8;
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell29;
        private XRTableCell xrTableCell31;
        private XRTableCell constrtAddr_m;
        private XRTable xrTable7;
        private XRTableRow xrTableRow10;
        private XRTableCell xrTableCell26;
        private XRTableCell xrTableCell30;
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
        private XRTableRow xrTableRow66;
        private XRTableCell xrTableCell131;
        private XRTableCell xrTableCell137;
        private XRTableCell xrTableCell149;
        private XRTableCell xrTableCell176;
        private XRTable xrTable25;
        private XRTableRow xrTableRow76;
        private XRTableCell xrTableCell52;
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
        private XRTable xrTable9;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell5;
        private XRTableCell xrTableCell36;
        private XRTableCell xrTableCell33;
        private XRTableCell xrTableCell27;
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
        private XRTableCell compName2;
        private XRTableCell xrTableCell267;
        private XRTableCell compCeoName2;
        private XRTableCell xrTableCell269;
        private XRTableRow xrTableRow17;
        private XRTableCell xrTableCell249;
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
            SetData(_rowData);
        }

        /// <summary>
        /// Blanks the data cells so any placeholder text set in the designer never reaches the
        /// printout. This list has the same 18 cells that SetData fills. A data cell added to the
        /// layout belongs in both lists.
        /// </summary>
        private void ClearData() {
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
            this.constrtAddr_m.Text = _rowData["constrtAddr_m"].ToString();
            this.constrtAddr_d.Text = _rowData["constrtAddr_d"].ToString();
            this.lotNumber1.Text = _rowData["lotNumbers"].ToString();
            // prodTotalCnt is an int column in GetEmptyDataTable. Its text is the default ToString
            // of whatever value the row holds. For example, 1200 prints as "1200", with no
            // grouping separator.
            this.prodTotalCnt1.Text = _rowData["prodTotalCnt"].ToString();
            // printDate is a string column, so the caller decides the date format. No conversion
            // happens here.
            this.printDate1.Text = _rowData["printDate"].ToString();
            this.compCeoName1.Text = _rowData["compCeoName"].ToString();
            this.compCeoBirthDate.Text = _rowData["compCeoBirthDate"].ToString();
            this.compName1.Text = _rowData["compName"].ToString();
            this.compSn.Text = _rowData["compSn"].ToString();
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
    }
}
