using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport16 :
        DevExpress.XtraReports.UI.XtraReport
    {
        private void InitializeComponent()
        {
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            vline_detail_right = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow28 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell35 = new DevExpress.XtraReports.UI.XRTableCell();
            vline_detail_left = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow24 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell34 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable20 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow51 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell108 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell106 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell107 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell86 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear1Y = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell109 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear2Y = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell89 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear3Y = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell111 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppearY = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell85 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow15 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell40 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell41 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell154 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell155 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear1N = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell156 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear2N = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell157 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear3N = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell158 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppearN = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell159 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow52 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell91 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell110 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell143 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell57 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell112 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell113 = new DevExpress.XtraReports.UI.XRTableCell();
            cDl_A1 = new DevExpress.XtraReports.UI.XRTableCell();
            cDl_A2 = new DevExpress.XtraReports.UI.XRTableCell();
            cDl_A3 = new DevExpress.XtraReports.UI.XRTableCell();
            cDlY = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell117 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow16 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell160 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell161 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell162 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell58 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell164 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell165 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell166 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell167 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell168 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell44 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell169 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow53 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell118 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell119 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell144 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell59 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell120 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell121 = new DevExpress.XtraReports.UI.XRTableCell();
            cDl_B1 = new DevExpress.XtraReports.UI.XRTableCell();
            cDl_B2 = new DevExpress.XtraReports.UI.XRTableCell();
            cDl_B3 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell45 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell125 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow13 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell101 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell102 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell103 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell104 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell105 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell126 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell127 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell128 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell129 = new DevExpress.XtraReports.UI.XRTableCell();
            cDlN = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell131 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow18 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell193 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell194 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell195 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell196 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell197 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell198 = new DevExpress.XtraReports.UI.XRTableCell();
            cDl_C1 = new DevExpress.XtraReports.UI.XRTableCell();
            cDl_C2 = new DevExpress.XtraReports.UI.XRTableCell();
            cDl_C3 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell205 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell206 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow21 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell221 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell257 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell258 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell259 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell260 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell261 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell262 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell263 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell264 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell277 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell265 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow57 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell170 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell171 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell172 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell60 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell174 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell175 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfu_A1 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfu_A2 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfu_A3 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfuY = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell179 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow55 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell134 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell135 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell146 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell63 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell136 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell137 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfu_C1 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfu_C2 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfu_C3 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfuN = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell141 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow58 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell180 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell181 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell182 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell64 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell184 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell185 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfd_A1 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfd_A2 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfd_A3 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfdY = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell189 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow7 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell76 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell77 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell78 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell79 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell80 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell93 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell94 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell95 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell96 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell99 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell100 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell65 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell66 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell67 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell68 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell69 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell70 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfd_B1 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfd_B2 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfd_B3 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell74 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell75 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow20 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell207 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell208 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell209 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell210 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell211 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell212 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell216 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell217 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell218 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfdN = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell220 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow17 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell132 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell133 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell142 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell145 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell147 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell163 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfd_C1 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfd_C2 = new DevExpress.XtraReports.UI.XRTableCell();
            cDfd_C3 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell191 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell192 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow22 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell266 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell267 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell268 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell269 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell270 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell271 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell272 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell273 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell274 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell275 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell276 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow11 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell37 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell38 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell42 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell43 = new DevExpress.XtraReports.UI.XRTableCell();
            cDurability1Y = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell46 = new DevExpress.XtraReports.UI.XRTableCell();
            cDurabilityY = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell47 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow12 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell49 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell50 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell51 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell52 = new DevExpress.XtraReports.UI.XRTableCell();
            cDurability1N = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell55 = new DevExpress.XtraReports.UI.XRTableCell();
            cDurabilityN = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell56 = new DevExpress.XtraReports.UI.XRTableCell();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            xrTable4 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow19 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell32 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable3 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow9 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell31 = new DevExpress.XtraReports.UI.XRTableCell();
            hline_pgheader_top = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow8 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell29 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable2 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell7 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell12 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow56 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell148 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell149 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell150 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell151 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell39 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell152 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell153 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable1 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            cLogo = new DevExpress.XtraReports.UI.XRTableCell();
            clotsize = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell26 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow27 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell30 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell224 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell226 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell227 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow26 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell225 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell229 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell28 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell230 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow14 = new DevExpress.XtraReports.UI.XRTableRow();
            cmethod = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell();
            cPname = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell18 = new DevExpress.XtraReports.UI.XRTableCell();
            cNorm = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell23 = new DevExpress.XtraReports.UI.XRTableCell();
            cQty1 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell25 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow25 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell202 = new DevExpress.XtraReports.UI.XRTableCell();
            cCharge = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell204 = new DevExpress.XtraReports.UI.XRTableCell();
            cCheckDate = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell214 = new DevExpress.XtraReports.UI.XRTableCell();
            cLot_Num = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell223 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable_PF = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow10 = new DevExpress.XtraReports.UI.XRTableRow();
            pf_No = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell33 = new DevExpress.XtraReports.UI.XRTableCell();
            cPublisher = new DevExpress.XtraReports.UI.XRTableCell();
            pf_Tax = new DevExpress.XtraReports.UI.XRTableCell();
            cResultY = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell249 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow32 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell88 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell83 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell90 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell92 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell228 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell250 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow33 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell231 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell84 = new DevExpress.XtraReports.UI.XRTableCell();
            cPubDate = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell233 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell234 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell251 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow34 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell235 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell87 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell236 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell237 = new DevExpress.XtraReports.UI.XRTableCell();
            cResultN = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell252 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow36 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell243 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell247 = new DevExpress.XtraReports.UI.XRTableCell();
            cPubNum = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell245 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell242 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell253 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow35 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell239 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell248 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell240 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell241 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell246 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell254 = new DevExpress.XtraReports.UI.XRTableCell();
            ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            vline_header_right = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
            vline_header_left = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
            hline_header_top = new DevExpress.XtraReports.UI.XRTable();
            line_top = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell222 = new DevExpress.XtraReports.UI.XRTableCell();
            piclogo = new DevExpress.XtraReports.UI.XRPictureBox();
            ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            hline_footer_top = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow23 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell256 = new DevExpress.XtraReports.UI.XRTableCell();
            hline_footer_bottom = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow31 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell82 = new DevExpress.XtraReports.UI.XRTableCell();
            vline_footer_right = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow30 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell81 = new DevExpress.XtraReports.UI.XRTableCell();
            vline_footer_left = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow29 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell36 = new DevExpress.XtraReports.UI.XRTableCell();
            xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(vline_detail_right)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vline_detail_left)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(hline_pgheader_top)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable_PF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vline_header_right)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vline_header_left)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(hline_header_top)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(hline_footer_top)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(hline_footer_bottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vline_footer_right)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vline_footer_left)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            //
            // Detail
            //
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
			this.vline_detail_right,
			this.vline_detail_left,
			this.xrTable20});
            Detail.Dpi = 100F;
            Detail.DrillDownExpanded = false;
            Detail.HeightF = 410F;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            Detail.SnapLinePadding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 0, 100F);
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            //
            // vline_detail_right
            //
            this.vline_detail_right.Dpi = 100F;
            this.vline_detail_right.LocationFloat = new DevExpress.Utils.PointFloat(728F, 0F);
            this.vline_detail_right.Name = "vline_detail_right";
            this.vline_detail_right.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			this.xrTableRow28});
            this.vline_detail_right.SizeF = new System.Drawing.SizeF(2.08F, 410F);
            //
            // xrTableRow28
            //
            this.xrTableRow28.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.xrTableRow28.BorderWidth = 1F;
            this.xrTableRow28.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.xrTableCell35});
            this.xrTableRow28.Dpi = 100F;
            this.xrTableRow28.Name = "xrTableRow28";
            this.xrTableRow28.StylePriority.UseBorders = false;
            this.xrTableRow28.StylePriority.UseBorderWidth = false;
            this.xrTableRow28.Weight = 0.019732801018360119D;
            //
            // xrTableCell35
            //
            this.xrTableCell35.Dpi = 100F;
            this.xrTableCell35.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell35.Name = "xrTableCell35";
            this.xrTableCell35.StylePriority.UseFont = false;
            this.xrTableCell35.StylePriority.UseTextAlignment = false;
            this.xrTableCell35.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell35.Weight = 0.97107413787468982D;
            //
            // vline_detail_left
            //
            this.vline_detail_left.Dpi = 100F;
            this.vline_detail_left.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.vline_detail_left.Name = "vline_detail_left";
            this.vline_detail_left.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			this.xrTableRow24});
            this.vline_detail_left.SizeF = new System.Drawing.SizeF(2F, 410F);
            //
            // xrTableRow24
            //
            this.xrTableRow24.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.xrTableRow24.BorderWidth = 1F;
            this.xrTableRow24.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.xrTableCell34});
            this.xrTableRow24.Dpi = 100F;
            this.xrTableRow24.Name = "xrTableRow24";
            this.xrTableRow24.StylePriority.UseBorders = false;
            this.xrTableRow24.StylePriority.UseBorderWidth = false;
            this.xrTableRow24.Weight = 0.019732801018360119D;
            //
            // xrTableCell34
            //
            this.xrTableCell34.Dpi = 100F;
            this.xrTableCell34.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell34.Name = "xrTableCell34";
            this.xrTableCell34.StylePriority.UseFont = false;
            this.xrTableCell34.StylePriority.UseTextAlignment = false;
            this.xrTableCell34.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell34.Weight = 0.97107413787468982D;
            //
            // xrTable20
            //
            this.xrTable20.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTable20.Dpi = 100F;
            this.xrTable20.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable20.Name = "xrTable20";
            this.xrTable20.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
			this.xrTableRow51,
			this.xrTableRow15,
			this.xrTableRow52,
			this.xrTableRow16,
			this.xrTableRow53,
			this.xrTableRow13,
			this.xrTableRow18,
			this.xrTableRow21,
			this.xrTableRow57,
			this.xrTableRow55,
			this.xrTableRow58,
			this.xrTableRow7,
			this.xrTableRow5,
			this.xrTableRow20,
			this.xrTableRow17,
			this.xrTableRow22,
			this.xrTableRow11,
			this.xrTableRow12});
            this.xrTable20.SizeF = new System.Drawing.SizeF(730F, 410F);
            this.xrTable20.StylePriority.UseBorders = false;
            //
            // xrTableRow51
            //
            this.xrTableRow51.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.xrTableCell108,
			this.xrTableCell106,
			this.xrTableCell107,
			this.xrTableCell86,
			this.cAppear1Y,
			this.xrTableCell109,
			this.cAppear2Y,
			this.xrTableCell89,
			this.cAppear3Y,
			this.xrTableCell111,
			this.cAppearY,
			this.xrTableCell85});
            this.xrTableRow51.Dpi = 100F;
            this.xrTableRow51.Name = "xrTableRow51";
            this.xrTableRow51.Weight = 0.82500000000000007D;
            //
            // xrTableCell108
            //
            this.xrTableCell108.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.xrTableCell108.Dpi = 100F;
            this.xrTableCell108.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell108.Name = "xrTableCell108";
            this.xrTableCell108.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell108.RowSpan = 2;
            this.xrTableCell108.StylePriority.UseBorders = false;
            this.xrTableCell108.StylePriority.UseFont = false;
            this.xrTableCell108.StylePriority.UsePadding = false;
            this.xrTableCell108.StylePriority.UseTextAlignment = false;
            this.xrTableCell108.Text = "1";
            this.xrTableCell108.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell108.Weight = 0.044786661260176801D;
            //
            // xrTableCell106
            //
            this.xrTableCell106.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.xrTableCell106.Dpi = 100F;
            this.xrTableCell106.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell106.Name = "xrTableCell106";
            this.xrTableCell106.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell106.RowSpan = 2;
            this.xrTableCell106.StylePriority.UseBorders = false;
            this.xrTableCell106.StylePriority.UseFont = false;
            this.xrTableCell106.StylePriority.UsePadding = false;
            this.xrTableCell106.StylePriority.UseTextAlignment = false;
            this.xrTableCell106.Text = "겉모양";
            this.xrTableCell106.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell106.Weight = 0.10236951145183269D;
            //
            // xrTableCell107
            //
            this.xrTableCell107.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.xrTableCell107.Dpi = 100F;
            this.xrTableCell107.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell107.Multiline = true;
            this.xrTableCell107.Name = "xrTableCell107";
            this.xrTableCell107.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell107.RowSpan = 2;
            this.xrTableCell107.StylePriority.UseBorders = false;
            this.xrTableCell107.StylePriority.UseFont = false;
            this.xrTableCell107.StylePriority.UsePadding = false;
            this.xrTableCell107.StylePriority.UseTextAlignment = false;
            this.xrTableCell107.Text = "1) 전체의 모양이 바르고 표면에 흠이 없으며,\r\n베어링 등 회전되는 부품은 부드럽게 회전할 것\r\n2) 힌지 도금 또는 도장면은 광택 및 색조가 균\r\n일하고 색의 얼룩, 흘러내림, 핀홀 등의 결함이\r\n없을 것\r";
            this.xrTableCell107.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell107.Weight = 0.35829329008141449D;
            //
            // xrTableCell86
            //
            this.xrTableCell86.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.xrTableCell86.Dpi = 100F;
            this.xrTableCell86.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell86.Multiline = true;
            this.xrTableCell86.Name = "xrTableCell86";
            this.xrTableCell86.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell86.RowSpan = 16;
            this.xrTableCell86.StylePriority.UseBorders = false;
            this.xrTableCell86.StylePriority.UseFont = false;
            this.xrTableCell86.StylePriority.UsePadding = false;
            this.xrTableCell86.StylePriority.UseTextAlignment = false;
            this.xrTableCell86.Text = "체크검사\r\nn = 3\r\nc = 0\r\n(매로트)\r";
            this.xrTableCell86.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell86.Weight = 0.083175228054614081D;
            //
            // cAppear1Y
            //
            this.cAppear1Y.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top);
            this.cAppear1Y.Dpi = 100F;
            this.cAppear1Y.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cAppear1Y.Name = "cAppear1Y";
            this.cAppear1Y.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cAppear1Y.StylePriority.UseBorders = false;
            this.cAppear1Y.StylePriority.UseFont = false;
            this.cAppear1Y.StylePriority.UsePadding = false;
            this.cAppear1Y.StylePriority.UseTextAlignment = false;
            this.cAppear1Y.Text = "□";
            this.cAppear1Y.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cAppear1Y.Weight = 0.021753521183514448D;
            //
            // xrTableCell109
            //
            this.xrTableCell109.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top);
            this.xrTableCell109.Dpi = 100F;
            this.xrTableCell109.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell109.Name = "xrTableCell109";
            this.xrTableCell109.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.xrTableCell109.StylePriority.UseBorders = false;
            this.xrTableCell109.StylePriority.UseFont = false;
            this.xrTableCell109.StylePriority.UsePadding = false;
            this.xrTableCell109.StylePriority.UseTextAlignment = false;
            this.xrTableCell109.Text = "적   합";
            this.xrTableCell109.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            this.xrTableCell109.Weight = 0.064620754103969384D;
            //
            // cAppear2Y
            //
            this.cAppear2Y.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top);
            this.cAppear2Y.Dpi = 100F;
            this.cAppear2Y.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cAppear2Y.Name = "cAppear2Y";
            this.cAppear2Y.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cAppear2Y.StylePriority.UseBorders = false;
            this.cAppear2Y.StylePriority.UseFont = false;
            this.cAppear2Y.StylePriority.UsePadding = false;
            this.cAppear2Y.StylePriority.UseTextAlignment = false;
            this.cAppear2Y.Text = "□";
            this.cAppear2Y.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cAppear2Y.Weight = 0.021753521183514448D;
            //
            // xrTableCell89
            //
            this.xrTableCell89.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top);
            this.xrTableCell89.Dpi = 100F;
            this.xrTableCell89.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell89.Name = "xrTableCell89";
            this.xrTableCell89.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.xrTableCell89.StylePriority.UseBorders = false;
            this.xrTableCell89.StylePriority.UseFont = false;
            this.xrTableCell89.StylePriority.UsePadding = false;
            this.xrTableCell89.StylePriority.UseTextAlignment = false;
            this.xrTableCell89.Text = "적   합";
            this.xrTableCell89.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            this.xrTableCell89.Weight = 0.064620754103969384D;
            //
            // cAppear3Y
            //
            this.cAppear3Y.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top);
            this.cAppear3Y.Dpi = 100F;
            this.cAppear3Y.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cAppear3Y.Name = "cAppear3Y";
            this.cAppear3Y.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cAppear3Y.StylePriority.UseBorders = false;
            this.cAppear3Y.StylePriority.UseFont = false;
            this.cAppear3Y.StylePriority.UsePadding = false;
            this.cAppear3Y.StylePriority.UseTextAlignment = false;
            this.cAppear3Y.Text = "□";
            this.cAppear3Y.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cAppear3Y.Weight = 0.021753521183514434D;
            //
            // xrTableCell111
            //
            this.xrTableCell111.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top);
            this.xrTableCell111.Dpi = 100F;
            this.xrTableCell111.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell111.Name = "xrTableCell111";
            this.xrTableCell111.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.xrTableCell111.StylePriority.UseBorders = false;
            this.xrTableCell111.StylePriority.UseFont = false;
            this.xrTableCell111.StylePriority.UsePadding = false;
            this.xrTableCell111.StylePriority.UseTextAlignment = false;
            this.xrTableCell111.Text = "적   합";
            this.xrTableCell111.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            this.xrTableCell111.Weight = 0.06462075410396938D;
            //
            // cAppearY
            //
            this.cAppearY.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top);
            this.cAppearY.Dpi = 100F;
            this.cAppearY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cAppearY.Name = "cAppearY";
            this.cAppearY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cAppearY.StylePriority.UseBorders = false;
            this.cAppearY.StylePriority.UseFont = false;
            this.cAppearY.StylePriority.UsePadding = false;
            this.cAppearY.StylePriority.UseTextAlignment = false;
            this.cAppearY.Text = "□";
            this.cAppearY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cAppearY.Weight = 0.021753521183514448D;
            //
            // xrTableCell85
            //
            this.xrTableCell85.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top);
            this.xrTableCell85.Dpi = 100F;
            this.xrTableCell85.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell85.Name = "xrTableCell85";
            this.xrTableCell85.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.xrTableCell85.StylePriority.UseBorders = false;
            this.xrTableCell85.StylePriority.UseFont = false;
            this.xrTableCell85.StylePriority.UsePadding = false;
            this.xrTableCell85.StylePriority.UseTextAlignment = false;
            this.xrTableCell85.Text = "합   격";
            this.xrTableCell85.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            this.xrTableCell85.Weight = 0.064620754103969384D;
            this.xrTableCell85.WordWrap = false;
            //
            // xrTableRow15
            //
            this.xrTableRow15.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
			this.xrTableCell40,
			this.xrTableCell41,
			this.xrTableCell154,
			this.xrTableCell155,
			this.cAppear1N,
			this.xrTableCell156,
			this.cAppear2N,
			this.xrTableCell157,
			this.cAppear3N,
			this.xrTableCell158,
			this.cAppearN,
			this.xrTableCell159});
            this.xrTableRow15.Dpi = 100F;
            this.xrTableRow15.Name = "xrTableRow15";
            this.xrTableRow15.Weight = 0.82500000000000051D;
            //
            // xrTableCell40
            //
            this.xrTableCell40.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.xrTableCell40.Dpi = 100F;
            this.xrTableCell40.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell40.Name = "xrTableCell40";
            this.xrTableCell40.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell40.StylePriority.UseBorders = false;
            this.xrTableCell40.StylePriority.UseFont = false;
            this.xrTableCell40.StylePriority.UsePadding = false;
            this.xrTableCell40.StylePriority.UseTextAlignment = false;
            this.xrTableCell40.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell40.Weight = 0.044786661260176801D;
            //
            // xrTableCell41
            //
            this.xrTableCell41.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.xrTableCell41.Dpi = 100F;
            this.xrTableCell41.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell41.Name = "xrTableCell41";
            this.xrTableCell41.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell41.StylePriority.UseBorders = false;
            this.xrTableCell41.StylePriority.UseFont = false;
            this.xrTableCell41.StylePriority.UsePadding = false;
            this.xrTableCell41.StylePriority.UseTextAlignment = false;
            this.xrTableCell41.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell41.Weight = 0.10236951145183269D;
            //
            // xrTableCell154
            //
            this.xrTableCell154.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.xrTableCell154.Dpi = 100F;
            this.xrTableCell154.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell154.Name = "xrTableCell154";
            this.xrTableCell154.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell154.StylePriority.UseBorders = false;
            this.xrTableCell154.StylePriority.UseFont = false;
            this.xrTableCell154.StylePriority.UsePadding = false;
            this.xrTableCell154.StylePriority.UseTextAlignment = false;
            this.xrTableCell154.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell154.Weight = 0.35829329008141449D;
            //
            // xrTableCell155
            //
            this.xrTableCell155.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.xrTableCell155.Dpi = 100F;
            this.xrTableCell155.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell155.Name = "xrTableCell155";
            this.xrTableCell155.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell155.StylePriority.UseBorders = false;
            this.xrTableCell155.StylePriority.UseFont = false;
            this.xrTableCell155.StylePriority.UsePadding = false;
            this.xrTableCell155.StylePriority.UseTextAlignment = false;
            this.xrTableCell155.Text = "xrTableCell155";
            this.xrTableCell155.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell155.Weight = 0.083175228054614081D;
            //
            // cAppear1N
            //
            this.cAppear1N.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.cAppear1N.Dpi = 100F;
            this.cAppear1N.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cAppear1N.Name = "cAppear1N";
            this.cAppear1N.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.cAppear1N.StylePriority.UseBorders = false;
            this.cAppear1N.StylePriority.UseFont = false;
            this.cAppear1N.StylePriority.UsePadding = false;
            this.cAppear1N.StylePriority.UseTextAlignment = false;
            this.cAppear1N.Text = "□";
            this.cAppear1N.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.cAppear1N.Weight = 0.021753521183514448D;
            //
            // xrTableCell156
            //
            this.xrTableCell156.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.xrTableCell156.Dpi = 100F;
            this.xrTableCell156.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell156.Name = "xrTableCell156";
            this.xrTableCell156.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.xrTableCell156.StylePriority.UseBorders = false;
            this.xrTableCell156.StylePriority.UseFont = false;
            this.xrTableCell156.StylePriority.UsePadding = false;
            this.xrTableCell156.StylePriority.UseTextAlignment = false;
            this.xrTableCell156.Text = "부적합";
            this.xrTableCell156.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            this.xrTableCell156.Weight = 0.06462075410396939D;
            //
            // cAppear2N
            //
            this.cAppear2N.Borders = (DevExpress.XtraPrinting.BorderSide)(DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom);
            this.cAppear2N.Dpi = 100F;
            this.cAppear2N.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cAppear2N.Name = "cAppear2N";
            this.cAppear2N.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
            InitializeComponentPart5();
            InitializeComponentPart6();
            InitializeComponentPart7();
        }
    }
}
