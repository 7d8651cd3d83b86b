/*
 * Adds to the ProdPlanUC control a nested enum, order_state, with three members numbered 0, 1 and
 * 2 in declaration order.
 */
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Scheduler.Reporting;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjLib.Email;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Net.Mail;
using System.Runtime.Caching;
using System.Runtime.Remoting.Messaging;
using System.Web.UI.WebControls;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace J3Main
{
    public partial class ProdPlanUC : MdiChildCommon
    {
        /// <summary>
        /// Having no access modifier, this nested enum is private to ProdPlanUC and cannot be used
        /// from outside it.
        /// </summary>
        enum order_state
        {
            /// <summary>
            /// No values are set, so 준비 is 0 and is also default(order_state), 작업시작 is 1 and 작업종료
            /// is 2; reordering the members changes these numbers.
            /// </summary>
            준비,
            작업시작,
            작업종료,
            
        }
    }
}
