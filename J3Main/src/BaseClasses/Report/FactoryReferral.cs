// FactoryReferral: 출고의뢰서 (공장의뢰서) 인쇄. Written from its callers (SaleSaveUC, SaleManageUC), which hand it the office,
// customer and slip rows, the lines of one referral number, the print options ("출고의뢰서_도장파일경로", "출고의뢰서_도장사이즈")
// and whether it is a reprint.
using System.Collections.Generic;
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public class FactoryReferral : XtraReport
    {
        public FactoryReferral(DataRow _office, DataRow _cust, DataRow _mst, DataTable _dtDet, string _sReferralNo, Dictionary<string, object> _opt, bool _bReprint)
        {
            string sub = string.Format("No. {0}  {1} → {2}", _sReferralNo, Field(_office, "comp_name"), Field(_cust, "comp_name"));
            if (_mst != null && _mst.Table.Columns.Contains("dealdate"))
                sub += string.Format("  {0:yyyy-MM-dd}", _mst["dealdate"]);
            ReportLayout.Build(this, "출고의뢰서", sub, _dtDet);

            object seal;
            if (_opt != null && _opt.TryGetValue("출고의뢰서_도장파일경로", out seal) && seal != null && seal.ToString() != string.Empty)
            {
                object sizeObj;
                float size = (_opt.TryGetValue("출고의뢰서_도장사이즈", out sizeObj) && GMod.ConvertToDouble(sizeObj) > 0) ? (float)GMod.ConvertToDouble(sizeObj) : 50F;
                foreach (Band band in Bands)
                    if (band is ReportHeaderBand)
                        band.Controls.Add(new XRPictureBox() { Name = "picSeal", ImageUrl = seal.ToString(), Sizing = DevExpress.XtraPrinting.ImageSizeMode.ZoomImage,
                            LocationFloat = new DevExpress.Utils.PointFloat(700F - size, 0F), SizeF = new System.Drawing.SizeF(size, size) });
            }
        }

        private static string Field(DataRow _row, string _col)
        {
            return (_row != null && _row.Table.Columns.Contains(_col)) ? _row[_col].ToString() : string.Empty;
        }
    }
}
