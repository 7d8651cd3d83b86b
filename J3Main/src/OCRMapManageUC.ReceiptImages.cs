/*
 * Shows an OCR receive or payment record's stored image next to its recognized amounts in a modal
 * window, and lets the user correct those amounts while the record is not yet tied to a voucher.
 * ShowOcrReceiptImage builds a SELECT that adapts to whichever amount columns the table has. It
 * then resolves the stored path to an absolute URI, downloads the bytes over HTTP(S), FTP or a
 * file path, and decodes them into a frozen bitmap. ShowOcrImageWindow builds the window in code;
 * its save button validates the four boxes with TryGetOcrAmount and hands them to
 * SaveOcrReceiptAmounts, whose UPDATE repeats the editability guard. Source type "P" selects the
 * payment table everywhere and any other value selects the receive table.
 */
using J3Main.DbObject;
using MjLib;
using MjLib.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace J3Main
{
    public partial class OCRMapManageUC : MdiChildCommon
    {
        /// <summary>
        /// Returns the DataRow behind the receive grid's current item, falling back to the selected
        /// item; null when the grid is not created yet or neither item is a DataRowView.
        /// </summary>
        private DataRow GetFocusedReceiveRow()
        {
            if (dataGrid_Receive == null)
                return null;

            // CurrentItem is tested first, so when current and selected items differ, the row
            // holding the current cell wins.
            if (dataGrid_Receive.CurrentItem is DataRowView)
                return ((DataRowView) dataGrid_Receive.CurrentItem).Row;

            if (dataGrid_Receive.SelectedItem is DataRowView)
                return ((DataRowView) dataGrid_Receive.SelectedItem).Row;

            return null;
        }

        /// <summary>
        /// Loads one OCR record by midx within the login user's office, fetches its image and opens
        /// the review window. Each failing step (missing image_path column, no row, empty path,
        /// empty download, null bitmap) shows a message and stops; a non-positive midx returns
        /// silently.
        /// </summary>
        private void ShowOcrReceiptImage(string sourceType, int receiptMidx)
        {
            if (receiptMidx <= 0)
                return;

            // Only the exact string "P" means payment; null, lowercase or any other value falls
            // through to the receive table.
            bool isPayment = (sourceType == "P");
            string tableName = isPayment ? "ocr_payment" : "ocr_receive";
            string linkedColumn = isPayment ? "payment_nidx" : "receive_nidx";
            string receiptName = isPayment ? "출금" : "입금";

            // Checked before the wait cursor is set, so this early return leaves the cursor
            // untouched.
            if (!TableColumnExists(tableName, "image_path"))
            {
                MessageBox.Show(tableName + " 테이블에 image_path 컬럼이 없습니다.", Properties.Resources.Str01055);
                return;
            }

            // From here every return inside the try, and every exception, passes through the
            // finally that restores the arrow cursor.
            this.Cursor = Cursors.Wait;

            try
            {
                // Column flags let one query serve differing table layouts; each flag decides
                // between a real column and a constant in the SELECT below.
                bool hasAmount = TableColumnExists(tableName, "amount");
                bool hasVat = TableColumnExists(tableName, "vat");
                bool hasTotal = TableColumnExists(tableName, "total");
                bool hasDiscount = TableColumnExists(tableName, "discount_amount");
                // supply_amount and vat_amount are probed only for the receive table; for payment
                // they are always treated as absent.
                bool hasSupplyAmount = (isPayment == false) && TableColumnExists(tableName, "supply_amount");
                bool hasVatAmount = (isPayment == false) && TableColumnExists(tableName, "vat_amount");

                // Every selected value is IFNULL-wrapped and aliased to a fixed name, so the
                // reading code below is the same for every layout and never sees DBNull.
                string query = "";
                query += "SELECT";
                query += " IFNULL(image_path, '') AS image_path";
                // A missing column is replaced by a literal ('' or 0) under the same alias.
                query += (TableColumnExists(tableName, "image_mime")) ? " , IFNULL(image_mime, '') AS image_mime" : " , '' AS image_mime";
                query += (TableColumnExists(tableName, "image_size")) ? " , IFNULL(image_size, 0) AS image_size" : " , 0 AS image_size";
                query += " , IFNULL(process_status, 0) AS process_status";
                // linked_nidx is the voucher link column for this source type; a value above zero
                // later makes the record read-only.
                query += " , IFNULL(" + linkedColumn + ", 0) AS linked_nidx";

                // amount takes precedence over supply_amount when a table has both; the same order
                // applies to vat over vat_amount below.
                if (hasAmount)
                    query += " , IFNULL(amount, 0) AS edit_supply_amount";
                else if (hasSupplyAmount)
                    query += " , IFNULL(supply_amount, 0) AS edit_supply_amount";
                else
                    query += " , 0 AS edit_supply_amount";

                if (hasVat)
                    query += " , IFNULL(vat, 0) AS edit_vat_amount";
                else if (hasVatAmount)
                    query += " , IFNULL(vat_amount, 0) AS edit_vat_amount";
                else
                    query += " , 0 AS edit_vat_amount";

                query += hasDiscount ? " , IFNULL(discount_amount, 0) AS edit_discount_amount" : " , 0 AS edit_discount_amount";

                // Without a total column the total is computed in SQL as supply + vat - discount,
                // e.g. 10000 + 1000 - 500 = 10500; unlike the calculate button, this value is not
                // clamped at zero.
                if (hasTotal)
                {
                    query += " , IFNULL(total, 0) AS edit_total";
                }
                else
                {
                    string supplyExpr = hasAmount ? "IFNULL(amount,0)" : (hasSupplyAmount ? "IFNULL(supply_amount,0)" : "0");
                    string vatExpr = hasVat ? "IFNULL(vat,0)" : (hasVatAmount ? "IFNULL(vat_amount,0)" : "0");
                    string discountExpr = hasDiscount ? "IFNULL(discount_amount,0)" : "0";
                    query += " , (" + supplyExpr + " + " + vatExpr + " - " + discountExpr + ") AS edit_total";
                }

                query += " FROM " + tableName;
                // midx comes from an int and ocode from the login office, so a record from another
                // office is not found and reports the same message as a missing one.
                query += " WHERE midx = " + receiptMidx.ToString();
                query += " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
                query += " LIMIT 1";

                DataRow row = GVar.Db.GetDataRow(query);

                if (row == null)
                {
                    MessageBox.Show("해당 OCR " + receiptName + "자료를 찾을 수 없습니다.", Properties.Resources.Str01055);
                    return;
                }

                string imagePath = GetDataRowValue(row, "image_path").Trim();
                if (imagePath == string.Empty)
                {
                    MessageBox.Show("등록된 영수증 이미지 경로가 없습니다.", Properties.Resources.Str01055);
                    return;
                }

                // resolvedLocation is assigned before any download attempt, so the failure message
                // can show the address that was tried.
                string resolvedLocation;
                byte[] imageBytes = DownloadOcrImageBytes(imagePath, out resolvedLocation);
                if (imageBytes == null || imageBytes.Length == 0)
                {
                    MessageBox.Show("영수증 이미지 파일을 내려받지 못했습니다.\n경로: " + resolvedLocation, Properties.Resources.Str01055);
                    return;
                }

                BitmapImage bitmap = CreateBitmapImage(imageBytes);
                if (bitmap == null)
                {
                    MessageBox.Show("영수증 이미지를 읽을 수 없습니다.", Properties.Resources.Str01055);
                    return;
                }

                string imageMime = GetDataRowValue(row, "image_mime").Trim();
                // A missing or zero stored size falls back to the downloaded byte count, so the
                // window normally receives a positive size.
                int imageSize = ToInt(GetDataRowValue(row, "image_size"), 0);
                if (imageSize <= 0)
                    imageSize = imageBytes.Length;

                int processStatus = ToInt(GetDataRowValue(row, "process_status"), 0);
                int linkedNidx = ToInt(GetDataRowValue(row, "linked_nidx"), 0);
                double editSupplyAmount = ToDouble(GetDataRowValue(row, "edit_supply_amount"));
                double editVatAmount = ToDouble(GetDataRowValue(row, "edit_vat_amount"));
                double editDiscountAmount = ToDouble(GetDataRowValue(row, "edit_discount_amount"));
                double editTotalAmount = ToDouble(GetDataRowValue(row, "edit_total"));
                // Editable only when no voucher is linked and process_status is not 1, the same
                // conditions SaveOcrReceiptAmounts puts in its WHERE clause; e.g. linked 0 with
                // status 2 is editable, linked 35 is read-only.
                bool canEditAmount = (linkedNidx <= 0) && (processStatus != 1);

                ShowOcrImageWindow(bitmap, sourceType, receiptMidx, imageMime, imageSize, editSupplyAmount, editVatAmount, editDiscountAmount, editTotalAmount, canEditAmount, linkedNidx);
            }
            catch (Exception ex)
            {
                // Exceptions from the query, URL resolution, download or image decoding all end
                // here as one message box.
                MessageBox.Show("영수증 이미지 조회 중 오류가 발생했습니다.\n" + ex.Message, Properties.Resources.Str01055);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Turns a stored path into an absolute URI string; a blank or null path gives an empty
        /// string. Backslashes become forward slashes first, so a drive-letter path can parse as an
        /// absolute file URI and be read by the file branch of DownloadOcrImageBytes. Other
        /// relative paths are combined with a base URL taken from the first non-empty of three
        /// config keys, or a built-in default.
        /// </summary>
        private string ResolveOcrImageLocation(string imagePath)
        {
            string location = (imagePath == null) ? string.Empty : imagePath.Trim();
            if (location == string.Empty)
                return string.Empty;

            location = location.Replace('\\', '/');

            Uri absoluteUri;
            // Anything that already parses as an absolute URI is returned in normalized form
            // without touching the base URL.
            if (Uri.TryCreate(location, UriKind.Absolute, out absoluteUri))
                return absoluteUri.AbsoluteUri;

            string baseUrl = GetOcrImageConfigValue("OCR_이미지_기본URL", "OCR_IMAGE_BASE_URL", "OCR_FTP_BASE_URL");
            if (baseUrl == string.Empty)
                baseUrl = "https://ocr-images.example/";

            // Without a trailing slash the Uri combine below would replace the base URL's last
            // path segment instead of appending after it.
            if (baseUrl.EndsWith("/") == false)
                baseUrl += "/";

            // A leading slash would make the relative part resolve against the host root and drop
            // the base path; e.g. "\receipts\a.jpg" ends up as "receipts/a.jpg" appended to the
            // base.
            location = location.TrimStart('/');

            Uri baseUri;
            // A malformed configured base URL throws; callers turn this into their error message
            // box.
            if (Uri.TryCreate(baseUrl, UriKind.Absolute, out baseUri) == false)
                throw new Exception("OCR 이미지 기본 URL 형식이 올바르지 않습니다.\n" + baseUrl);

            return new Uri(baseUri, location).AbsoluteUri;
        }

        /// <summary>
        /// Fetches image bytes according to the URI scheme: HTTP(S) via WebClient, FTP via
        /// FtpWebRequest, file via File.ReadAllBytes. Returns null for an empty location or a null
        /// FTP stream; throws for an unparsable address or any other scheme, and transport errors
        /// propagate to the caller's catch.
        /// </summary>
        private byte[] DownloadOcrImageBytes(string imagePath, out string resolvedLocation)
        {
            resolvedLocation = ResolveOcrImageLocation(imagePath);

            if (resolvedLocation == string.Empty)
                return null;

            Uri uri;
            if (Uri.TryCreate(resolvedLocation, UriKind.Absolute, out uri) == false)
                throw new Exception("OCR 이미지 경로 형식이 올바르지 않습니다.\n" + resolvedLocation);

            if (uri.Scheme.Equals(Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase) ||
                uri.Scheme.Equals(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // TLS 1.2 is OR-ed into the process-wide protocol setting, keeping protocols
                    // already enabled and affecting later requests in the process too; a failure
                    // to set it is ignored and the download still proceeds.
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                }
                catch
                {
                }

                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.UserAgent] = "J3Main OCR Image Viewer";
                    return client.DownloadData(uri);
                }
            }

            if (uri.Scheme.Equals(Uri.UriSchemeFtp, StringComparison.OrdinalIgnoreCase))
            {
                // Binary passive transfer without keep-alive; Timeout (15000 ms) bounds waiting
                // for the response and ReadWriteTimeout (30000 ms) bounds stream reads.
                FtpWebRequest ftpRequest = (FtpWebRequest) WebRequest.Create(uri);
                ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = false;
                ftpRequest.Timeout = 15000;
                ftpRequest.ReadWriteTimeout = 30000;

                // The password is only used together with a configured user name; with no user
                // name the request logs in as anonymous with an empty password.
                string ftpUserName = GetOcrImageConfigValue("OCR_FTP_ID", "OCR_이미지_FTP_ID");
                string ftpPassword = GetOcrImageConfigValue("OCR_FTP_PW", "OCR_이미지_FTP_PW");

                if (ftpUserName != string.Empty)
                    ftpRequest.Credentials = new NetworkCredential(ftpUserName, ftpPassword);
                else
                    ftpRequest.Credentials = new NetworkCredential("anonymous", string.Empty);

                using (FtpWebResponse response = (FtpWebResponse) ftpRequest.GetResponse())
                using (Stream responseStream = response.GetResponseStream())
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // A null response stream yields null, which the caller reports as a failed
                    // download.
                    if (responseStream == null)
                        return null;

                    responseStream.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }

            // LocalPath converts the file URI back to an operating-system path for reading.
            if (uri.Scheme.Equals(Uri.UriSchemeFile, StringComparison.OrdinalIgnoreCase))
                return File.ReadAllBytes(uri.LocalPath);

            // Any other scheme, for example mailto, ends here.
            throw new Exception("지원하지 않는 OCR 이미지 주소 형식입니다.\n" + resolvedLocation);
        }

        /// <summary>
        /// Returns the first non-empty trimmed config value among the keys, in the order given;
        /// null or empty keys are skipped, a lookup that throws is ignored and the next key is
        /// tried, and the result is an empty string when none match.
        /// </summary>
        private string GetOcrImageConfigValue(params string[] keys)
        {
            if (keys == null)
                return string.Empty;

            foreach (string key in keys)
            {
                if (string.IsNullOrEmpty(key))
                    continue;

                try
                {
                    object value = GVar.ConfigDB.GetValue(key, string.Empty);
                    string textValue = (value == null) ? string.Empty : value.ToString().Trim();

                    if (textValue != string.Empty)
                        return textValue;
                }
                catch
                {
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Decodes bytes into a BitmapImage. OnLoad caching reads the whole stream during EndInit,
        /// so disposing the MemoryStream on return leaves the bitmap intact; Freeze makes it
        /// read-only and usable from any thread. Null comes back only for empty input; data that
        /// cannot be decoded throws from EndInit and reaches the caller's catch.
        /// </summary>
        private BitmapImage CreateBitmapImage(byte[] imageBytes)
        {
            if (imageBytes == null || imageBytes.Length == 0)
                return null;

            using (MemoryStream memoryStream = new MemoryStream(imageBytes, false))
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = memoryStream;
                bitmap.EndInit();

                if (bitmap.CanFreeze)
                    bitmap.Freeze();

                return bitmap;
            }
        }

        /// <summary>
        /// Builds the review window entirely in code: image on the left in a scroll viewer on
        /// black, a 310-pixel panel on the right with four amount boxes, a calculate button and a
        /// note, and a bottom bar with close, save and image details. ShowDialog blocks until the
        /// window closes; the boxes, calculate and save buttons are enabled only when canEditAmount
        /// is true.
        /// </summary>
        private void ShowOcrImageWindow(BitmapImage bitmap, string sourceType, int receiptMidx, string imageMime, int imageSize, double supplyAmount, double vatAmount, double discountAmount, double totalAmount, bool canEditAmount, int linkedNidx)
        {
            bool isPayment = (sourceType == "P");
            string receiptName = isPayment ? "출금" : "입금";
            string receiptVoucherName = isPayment ? "출금전표" : "입금전표";

            Window imageWindow = new Window();
            imageWindow.Title = "영수증 이미지 및 금액 확인 - " + receiptName + " OCR " + receiptMidx.ToString();
            // Owning the window by the control's host window lets CenterOwner place it over that
            // window and keeps it above it.
            imageWindow.Owner = Window.GetWindow(this);
            imageWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            imageWindow.Width = 1050;
            imageWindow.Height = 760;
            imageWindow.MinWidth = 760;
            imageWindow.MinHeight = 500;
            imageWindow.ShowInTaskbar = false;

            Grid contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            contentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            Grid mainGrid = new Grid();
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(310) });

            Border imageArea = new Border();
            imageArea.Background = Brushes.Black;
            imageArea.Padding = new Thickness(10);

            ScrollViewer scrollViewer = new ScrollViewer();
            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            Image image = new Image();
            image.Source = bitmap;
            // Uniform stretch keeps the receipt's aspect ratio while fitting the available area.
            image.Stretch = Stretch.Uniform;
            image.HorizontalAlignment = HorizontalAlignment.Center;
            image.VerticalAlignment = VerticalAlignment.Center;

            scrollViewer.Content = image;
            imageArea.Child = scrollViewer;
            Grid.SetColumn(imageArea, 0);
            mainGrid.Children.Add(imageArea);

            Border infoArea = new Border();
            infoArea.Padding = new Thickness(18);
            infoArea.BorderThickness = new Thickness(1, 0, 0, 0);
            infoArea.BorderBrush = SystemColors.ControlDarkBrush;
            infoArea.Background = SystemColors.ControlBrush;
            Grid.SetColumn(infoArea, 1);
            mainGrid.Children.Add(infoArea);

            StackPanel infoPanel = new StackPanel();
            infoArea.Child = infoPanel;

            TextBlock captionText = new TextBlock();
            captionText.Text = "OCR 금액 확인 및 수정";
            captionText.FontSize = 17;
            captionText.FontWeight = FontWeights.Bold;
            captionText.Margin = new Thickness(0, 0, 0, 14);
            infoPanel.Children.Add(captionText);

            TextBlock descText = new TextBlock() { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 16) };
            if (canEditAmount)
            {
                descText.Text = "사진과 금액을 확인한 뒤 잘못 인식된 값을 수정할 수 있습니다.";
                descText.Foreground = SystemColors.ControlTextBrush;
            }
            else
            {
                // The read-only reason depends on the link: a linked record names the voucher
                // number, otherwise the record is described as already processed.
                descText.Text = (linkedNidx > 0)
                    ? receiptVoucherName + " " + linkedNidx.ToString() + "번과 연결된 자료입니다.\n전표와 금액이 달라질 수 있어 OCR 금액 수정은 제한됩니다."
                    : "이미 " + receiptVoucherName + "로 처리된 자료입니다.\n등록 전표에서 금액을 확인해 주세요.";
                descText.Foreground = Brushes.Firebrick;
            }
            infoPanel.Children.Add(descText);

            Grid editGrid = new Grid();
            editGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(95) });
            editGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            // Four auto-height rows, one per amount, matching the row indices 0 to 3 passed to
            // AddOcrAmountEditorRow.
            for (int i = 0; i < 4; i++)
                editGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            TextBox txtSupplyAmount = CreateOcrAmountTextBox(supplyAmount, canEditAmount);
            TextBox txtVatAmount = CreateOcrAmountTextBox(vatAmount, canEditAmount);
            TextBox txtDiscountAmount = CreateOcrAmountTextBox(discountAmount, canEditAmount);
            TextBox txtTotalAmount = CreateOcrAmountTextBox(totalAmount, canEditAmount);

            AddOcrAmountEditorRow(editGrid, 0, "공급가액", txtSupplyAmount);
            AddOcrAmountEditorRow(editGrid, 1, "부가세", txtVatAmount);
            AddOcrAmountEditorRow(editGrid, 2, "할인금액", txtDiscountAmount);
            AddOcrAmountEditorRow(editGrid, 3, "결제금액", txtTotalAmount);

            infoPanel.Children.Add(editGrid);

            Button btnCalcTotal = new Button();
            btnCalcTotal.Content = "공급가 + 부가세 - 할인으로 계산";
            btnCalcTotal.Height = 30;
            btnCalcTotal.Margin = new Thickness(0, 12, 0, 0);
            btnCalcTotal.IsEnabled = canEditAmount;
            infoPanel.Children.Add(btnCalcTotal);

            TextBlock noteText = new TextBlock();
            noteText.Text = "※ 원본 OCR JSON은 변경하지 않고, PC 처리용 금액 컬럼만 수정합니다.";
            noteText.TextWrapping = TextWrapping.Wrap;
            noteText.Foreground = Brushes.DimGray;
            noteText.Margin = new Thickness(0, 14, 0, 0);
            infoPanel.Children.Add(noteText);

            // Recomputes the total from the other three boxes; any box that fails TryGetOcrAmount
            // shows its message and aborts. The result is clamped at zero, e.g. 1000 + 100 - 2000
            // gives 0.
            btnCalcTotal.Click += delegate
            {
                double calcSupplyAmount;
                double calcVatAmount;
                double calcDiscountAmount;

                if (TryGetOcrAmount(txtSupplyAmount, "공급가액", out calcSupplyAmount) == false) return;
                if (TryGetOcrAmount(txtVatAmount, "부가세", out calcVatAmount) == false) return;
                if (TryGetOcrAmount(txtDiscountAmount, "할인금액", out calcDiscountAmount) == false) return;

                double calcTotalAmount = calcSupplyAmount + calcVatAmount - calcDiscountAmount;
                if (calcTotalAmount < 0) calcTotalAmount = 0;

                txtTotalAmount.Text = FormatOcrAmount(calcTotalAmount);
            };

            Grid.SetRow(mainGrid, 0);
            contentGrid.Children.Add(mainGrid);

            DockPanel actionPanel = new DockPanel();
            actionPanel.Margin = new Thickness(10, 7, 10, 7);

            // Size text uses thousands grouping from the current culture, e.g. 123456 shows as
            // "123,456 byte" under a comma-grouping culture.
            string imageSizeText = (imageSize > 0) ? string.Format("{0:N0} byte", imageSize) : string.Format("{0:N0} byte", (bitmap.PixelWidth * bitmap.PixelHeight));

            Button btnClose = new Button();
            btnClose.Content = "닫기";
            btnClose.Width = 80;
            btnClose.Height = 30;
            btnClose.Margin = new Thickness(8, 0, 0, 0);
            // IsCancel makes the Esc key trigger this button and close the window.
            btnClose.IsCancel = true;
            btnClose.Click += delegate
            {
                imageWindow.Close();
            };
            // Elements docked right fill from the right edge in the order added, so close sits
            // rightmost, save to its left, and the info text, added last, fills the remaining
            // space on the left.
            DockPanel.SetDock(btnClose, Dock.Right);
            actionPanel.Children.Add(btnClose);

            Button btnSave = new Button();
            btnSave.Content = "금액 저장";
            btnSave.Width = 90;
            btnSave.Height = 30;
            btnSave.IsEnabled = canEditAmount;
            btnSave.Click += delegate
            {
                // The authority check runs before any parsing; when it fails nothing is read or
                // saved and the window stays open.
                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
                    return;

                double saveSupplyAmount;
                double saveVatAmount;
                double saveDiscountAmount;
                double saveTotalAmount;

                if (TryGetOcrAmount(txtSupplyAmount, "공급가액", out saveSupplyAmount) == false) return;
                if (TryGetOcrAmount(txtVatAmount, "부가세", out saveVatAmount) == false) return;
                if (TryGetOcrAmount(txtDiscountAmount, "할인금액", out saveDiscountAmount) == false) return;
                if (TryGetOcrAmount(txtTotalAmount, "결제금액", out saveTotalAmount) == false) return;

                double calcTotal = saveSupplyAmount + saveVatAmount - saveDiscountAmount;
                // The 0.0001 tolerance absorbs floating-point rounding; e.g. 10000 + 1000 - 0
                // against an entered 10500 asks for confirmation, and No keeps the window open
                // without saving.
                if (Math.Abs(calcTotal - saveTotalAmount) > 0.0001)
                {
                    if (MsgBox.ShowYesNo("결제금액이 '공급가액 + 부가세 - 할인금액'과 다릅니다.\n입력한 결제금액을 그대로 저장하시겠습니까?", "OCR 금액 확인", false) == MessageBoxResult.No)
                        return;
                }

                // On failure SaveOcrReceiptAmounts has already shown its own message, and the
                // window stays open so the user can retry or close.
                if (SaveOcrReceiptAmounts(sourceType, receiptMidx, saveSupplyAmount, saveVatAmount, saveDiscountAmount, saveTotalAmount) == false)
                    return;

                // The receive grid is refreshed before closing so it reflects the new amounts.
                RefreshSheet_Receive();
                MjWpfForms.FloatMsg.Show("OCR 금액이 수정되었습니다.", this, false, 1000);
                imageWindow.Close();
            };
            DockPanel.SetDock(btnSave, Dock.Right);
            actionPanel.Children.Add(btnSave);

            TextBlock imageInfo = new TextBlock();
            imageInfo.Text = "형식: " + ((imageMime == string.Empty) ? "확인 불가" : imageMime) + "    크기: " + imageSizeText + "    해상도: " + bitmap.PixelWidth.ToString() + " x " + bitmap.PixelHeight.ToString();
            imageInfo.VerticalAlignment = VerticalAlignment.Center;
            actionPanel.Children.Add(imageInfo);

            Grid.SetRow(actionPanel, 1);
            contentGrid.Children.Add(actionPanel);

            imageWindow.Content = contentGrid;
            imageWindow.ShowDialog();
        }

        private TextBox CreateOcrAmountTextBox(double value, bool isEnabled)
        {
            TextBox textBox = new TextBox();
            textBox.Text = FormatOcrAmount(value);
            textBox.Height = 27;
            textBox.Margin = new Thickness(0, 4, 0, 4);
            textBox.Padding = new Thickness(5, 2, 5, 2);
            textBox.TextAlignment = TextAlignment.Right;
            textBox.IsEnabled = isEnabled;

            textBox.GotKeyboardFocus += delegate
            {
                textBox.SelectAll();
            };

            textBox.LostKeyboardFocus += delegate
            {
                // Commas are removed because FormatOcrAmount inserts them as group separators.
                double parsedValue = ToDouble(textBox.Text.Replace(",", string.Empty));
                if (parsedValue >= 0)
                    textBox.Text = FormatOcrAmount(parsedValue);
            };

            return textBox;
        }

        /// <summary>
        /// Places the label in column 0 and the editor in column 1 of the given row; the row must
        /// already exist in the grid's RowDefinitions.
        /// </summary>
        private void AddOcrAmountEditorRow(Grid grid, int rowIndex, string labelText, TextBox editor)
        {
            TextBlock label = new TextBlock();
            label.Text = labelText;
            label.VerticalAlignment = VerticalAlignment.Center;
            label.Margin = new Thickness(0, 0, 8, 0);
            Grid.SetRow(label, rowIndex);
            Grid.SetColumn(label, 0);
            grid.Children.Add(label);

            Grid.SetRow(editor, rowIndex);
            Grid.SetColumn(editor, 1);
            grid.Children.Add(editor);
        }

        /// <summary>
        /// Formats with group separators and the configured decimal count, a negative setting
        /// counting as zero; e.g. a setting of 2 gives pattern "#,##0.00", so 1234.5 becomes
        /// "1,234.50" under a comma-grouping culture.
        /// </summary>
        private string FormatOcrAmount(double value)
        {
            int decimalCount = GVar.ConfigDB.OptAmtDecNum;
            if (decimalCount < 0) decimalCount = 0;

            string format = (decimalCount == 0) ? "#,##0" : "#,##0." + new string('0', decimalCount);
            return value.ToString(format, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Parses an amount box: null or blank text counts as 0 and commas are removed. Text that
        /// is not a number or is negative shows a message, refocuses and selects the box, and
        /// returns false with value 0. On success the box is rewritten in the standard format, so
        /// what is shown matches what will be saved.
        /// </summary>
        private bool TryGetOcrAmount(TextBox textBox, string fieldName, out double value)
        {
            value = 0;

            if (textBox == null)
            {
                MessageBox.Show(fieldName + " 입력란을 확인할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            string text = (textBox.Text == null) ? string.Empty : textBox.Text.Trim().Replace(",", string.Empty);
            if (text == string.Empty)
                text = "0";

            double parsedValue;
            // Invariant culture is tried first, then the current culture; e.g. "1234.5" is
            // accepted by the first attempt.
            if (double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out parsedValue) == false &&
                double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out parsedValue) == false)
            {
                MessageBox.Show(fieldName + "을(를) 숫자로 입력하여 주십시오.", Properties.Resources.Str01055);
                textBox.Focus();
                textBox.SelectAll();
                return false;
            }

            if (parsedValue < 0)
            {
                MessageBox.Show(fieldName + "은(는) 0 이상으로 입력하여 주십시오.", Properties.Resources.Str01055);
                textBox.Focus();
                textBox.SelectAll();
                return false;
            }

            value = parsedValue;
            textBox.Text = FormatOcrAmount(parsedValue);
            return true;
        }

        /// <summary>
        /// Writes the amounts into every amount column present: supply goes to amount and, for the
        /// receive table, supply_amount too, and vat likewise to vat and vat_amount. Values use
        /// invariant formatting so the SQL always gets a '.' decimal point. The WHERE clause
        /// repeats the office, not-linked and not-processed guard, so a record linked or processed
        /// after the window opened is left unchanged and reports failure.
        /// </summary>
        private bool SaveOcrReceiptAmounts(string sourceType, int receiptMidx, double supplyAmount, double vatAmount, double discountAmount, double totalAmount)
        {
            if (receiptMidx <= 0)
                return false;

            bool isPayment = (sourceType == "P");
            string tableName = isPayment ? "ocr_payment" : "ocr_receive";
            string linkedColumn = isPayment ? "payment_nidx" : "receive_nidx";

            List<string> setQueryList = new List<string>();

            if (TableColumnExists(tableName, "amount"))
                setQueryList.Add("amount = " + supplyAmount.ToString(CultureInfo.InvariantCulture));
            if (TableColumnExists(tableName, "vat"))
                setQueryList.Add("vat = " + vatAmount.ToString(CultureInfo.InvariantCulture));
            if (TableColumnExists(tableName, "total"))
                setQueryList.Add("total = " + totalAmount.ToString(CultureInfo.InvariantCulture));
            if (TableColumnExists(tableName, "discount_amount"))
                setQueryList.Add("discount_amount = " + discountAmount.ToString(CultureInfo.InvariantCulture));
            if (isPayment == false && TableColumnExists(tableName, "supply_amount"))
                setQueryList.Add("supply_amount = " + supplyAmount.ToString(CultureInfo.InvariantCulture));
            if (isPayment == false && TableColumnExists(tableName, "vat_amount"))
                setQueryList.Add("vat_amount = " + vatAmount.ToString(CultureInfo.InvariantCulture));

            // Reached when the table has none of the amount columns; nothing is written.
            if (setQueryList.Count == 0)
            {
                MessageBox.Show("수정할 OCR 금액 컬럼을 찾을 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // Audit columns are appended after the emptiness check so they alone never produce an
            // update.
            setQueryList.Add("data_updated = NOW()");
            // The user code passes through SqlText before being placed between quotes.
            setQueryList.Add("data_updater = '" + SqlText(GetLoginUserCode()) + "'");

            string query = "";
            query += "UPDATE " + tableName + " SET ";
            query += string.Join(", ", setQueryList.ToArray());
            query += " WHERE midx = " + receiptMidx.ToString();
            query += " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
            query += " AND IFNULL(" + linkedColumn + ", 0) = 0";
            query += " AND IFNULL(process_status, 0) <> 1";

            int affected = GVar.Db.ExecuteNonQuery(query);

            // Zero affected rows covers a record that no longer matches the guard, was deleted, or
            // belongs to another office.
            if (affected <= 0)
            {
                MessageBox.Show("금액을 수정하지 못했습니다.\n이미 전표로 등록되었거나 다른 사용자가 자료를 변경했는지 확인해 주세요.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the window hosting this control as the owner for the image window.
        /// </summary>
        private void ShowOcrSlipImage(int ocrMidx)
        {
            ShowOcrSlipImage(ocrMidx, Window.GetWindow(this));
        }

        /// <summary>
        /// Loads the image list for an OCR slip and opens the slip image window owned by
        /// ownerWindow. A non-positive midx returns silently, a null or empty list shows a message,
        /// and exceptions become a message box; the wait cursor is restored in every case.
        /// </summary>
        private void ShowOcrSlipImage(int ocrMidx, Window ownerWindow)
        {
            if (ocrMidx <= 0)
                return;

            this.Cursor = Cursors.Wait;

            try
            {
                List<OcrSlipImageInfo> imageList = GetOcrSlipImages(ocrMidx);

                if (imageList == null || imageList.Count == 0)
                {
                    MessageBox.Show("등록된 OCR 원본 이미지 경로가 없습니다.", Properties.Resources.Str01055);
                    return;
                }

                ShowOcrSlipImageWindow(ocrMidx, imageList, ownerWindow);
            }
            catch (Exception ex)
            {
                MessageBox.Show("OCR 이미지 조회 중 오류가 발생했습니다.\n" + ex.Message, Properties.Resources.Str01055);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }
    }
}
