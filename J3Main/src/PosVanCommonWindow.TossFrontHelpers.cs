/*
 * Looks up a barcode's message type through the local REST API and handles failures in the Toss
 * Front flow. A failed lookup returns an empty string. The failure path can delete the VAN record,
 * shows the message, and closes the dialog with a false result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Windows.Threading;
using DevExpress.Xpf.Bars;
using MjLib;
using System.IO.Pipes; // [나이스 VAN] 네임드파이프 통신을 위해 추가

// [토스] best-api.json REST API(COM ActiveX 대체)
using J3Main.BaseClasses.BestPos;

namespace J3Main
{
    public partial class PosVanCommonWindow : Window
    {

        private string BestPay_TossFrontGetBarcodeMsgType(string barcode)
        {
            // 바코드 종류 조회
            Newtonsoft.Json.Linq.JObject barcodeParam = new Newtonsoft.Json.Linq.JObject();
            // The request key is sent as "borcode" exactly; only this JSON string goes in the
            // request.
            barcodeParam.Add("borcode", barcode);

            J3Main.BaseClasses.BestPos.Api_Response barcodeResponse = J3Main.BaseClasses.BestPos.VtrRestApi.Send_RestApi(
                new J3Main.BaseClasses.BestPos.Api_Request("GetMsgTypeFromBarcode", barcodeParam.ToString()),
                "");

            // A Result other than "0", or blank Data, counts as failure and returns an empty
            // string.
            if (barcodeResponse.Result != "0" || string.IsNullOrWhiteSpace(barcodeResponse.Data))
            {
                this.showMessage("토스프론트 바코드 종류 조회 실패 (API 결과=" + barcodeResponse.Result + ")", 1);
                return "";
            }

            string msgType = BestPay_TossField(
                Newtonsoft.Json.Linq.JObject.Parse(barcodeResponse.Data), "msg_type");

            // A missing msg_type is only reported; the blank value is still returned.
            if (string.IsNullOrWhiteSpace(msgType))
            {
                this.showMessage("토스프론트 바코드 종류 조회 응답에 msg_type이 없습니다.", 1);
            }

            return msgType;
        }

        private void BestPay_TossFrontFail(string message, bool deleteVanIn)
        {
            if (deleteVanIn)
            {
                this.DbDeleteVanIn();
            }

            this.showMessage(message, 1);
            // This MessageBox blocks until it is dismissed, so the dialog result below is set only
            // afterwards.
            System.Windows.MessageBox.Show(message);
            // Setting DialogResult to false closes a window opened with ShowDialog and reports
            // failure to its caller.
            base.DialogResult = new bool?(false);
        }
    }
}
