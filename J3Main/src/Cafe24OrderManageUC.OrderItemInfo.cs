using DevExpress.Xpf.Editors;
using DevExpress.XtraReports.UI;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// Cafe24OrderManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Cafe24OrderManageUC : MdiChildCommon
    {
        /// <summary>
        /// Pairs one item from an order's JSON with the row of the order it belongs to, so item
        /// processing can reach the parent order's data without looking it up again.
        /// </summary>
        public class OrderItemInfo {
            #region Member variables
            /// <summary>
            /// 주문번호
            /// </summary>
            public string OrderId { get; set; }

            /// <summary>
            /// Cafe24 JSON으로 받아 온 주문 Item
            /// </summary>
            public JToken Item { get; set; }

            /// <summary>
            /// 주문 테이블의 Row
            /// </summary>
            public DataRow ParentRow { get; set; }
            #endregion

            /// <summary>
            /// 생성자
            /// </summary>
            /// <param name="orderId"></param>
            /// <param name="item"></param>
            /// <param name="parentRow"></param>
            public OrderItemInfo(string orderId, JToken item, DataRow parentRow) {
                // Values are stored as given; no argument is checked for null or empty.
                this.OrderId = orderId;
                this.Item = item;
                this.ParentRow = parentRow;
            }
        }
    }
}
