// MjWpfForms.PhpBridge.PhpBridgeDialog: the bridge to the maker's web service that keeps a user's
// paid points, prices, service expiry and business number, and sends SMS/LMS. The service's address
// and protocol are not part of the program, so every call answers that the service is unavailable:
// false, nothing charged or sent, the outs empty (SMS points -1: not accepted), and, when showMsg, a
// message saying so over the owner.
using System.Windows;
using MjLib;

namespace MjWpfForms.PhpBridge
{
    public static class PhpBridgeDialog
    {
        static bool Unavailable(Window owner, bool showMsg)
        {
            if (showMsg)
                MsgBox.ShowExclamation(owner, Properties.Resources.PhpBridgeUnavailable, ApplicationDetails.ProductName);
            return false;
        }

        public static bool GetCurTotalPoint(Window owner, string userId, out long point, bool showMsg = true)
        {
            point = 0;
            return Unavailable(owner, showMsg);
        }

        public static bool GetExpireDate(Window owner, string userId, out string expireDate, bool showMsg = true)
        {
            expireDate = string.Empty;
            return Unavailable(owner, showMsg);
        }

        public static bool GetPrice(Window owner, string userId, int kind, out string price, bool showMsg = true)
        {
            price = string.Empty;
            return Unavailable(owner, showMsg);
        }

        public static bool UseTotalPointSave(Window owner, string userId, double amount, int kind, string id, string memo, out string result, bool showMsg = true)
        {
            result = string.Empty;
            return Unavailable(owner, showMsg);
        }

        public static bool FillPoint(string userId, double point, int kind)
        {
            return Unavailable(null, false);
        }

        public static bool GetSmsPoint(Window owner, string userId, string password, out long point, bool showMsg = true)
        {
            point = -1;
            return Unavailable(owner, showMsg);
        }

        public static bool SmsSend(Window owner, string userId, string password, string msg, string fromNo, string toNo, string appKind, out long point, bool showMsg = true)
        {
            point = -1;
            return Unavailable(owner, showMsg);
        }

        public static bool LmsSend(Window owner, string userId, string password, string subject, string msg, string fromNo, string toNo, string appKind, out long point, bool showMsg = true)
        {
            point = -1;
            return Unavailable(owner, showMsg);
        }

        public static bool GetBizNumFromUserID(Window owner, string userId, out string bizNum, bool showMsg = true)
        {
            bizNum = string.Empty;
            return Unavailable(owner, showMsg);
        }
    }
}
