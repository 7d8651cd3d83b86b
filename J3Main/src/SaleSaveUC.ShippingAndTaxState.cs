/*
 * Adds to SaleSaveUC a fixed list of consignee field names and an enum describing how far tax
 * issuance has gone.
 */
namespace J3Main
{
    using DevExpress.Xpf.Docking;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Editors.Settings;
    using DevExpress.Xpf.Grid;
    using J3Main.Modules;
    using MjWpfControls;
    using MjWpfForms;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Net.Mail;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public partial class SaleSaveUC : MdiChildCommon
    {
        /// <summary>
        /// The six consignee column names that are copied together as one shipping address.
        /// </summary>
        private static readonly string[] ShippingCopyFields =
        {
            "consignee_name",
            "consignee_zipcode",
            "consignee_addr_m",
            "consignee_addr_d",
            "consignee_telno",
            "consignee_hpno"
        };

        /// <summary>
        /// NONE is 0, so PART_ISSUED is 1 and ALL_ISSUED is 2.
        /// </summary>
        private enum TaxIssuedType
        {
            NONE = 0,
            PART_ISSUED,
            ALL_ISSUED
        }
    }
}
