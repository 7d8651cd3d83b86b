/*
 * Reads and writes the ocr_map table, which links names read by OCR to customer codes (type 0) and
 * product codes (type 1), and shows the original scanned images of an OCR record in a paged modal
 * window. Grid queries start from GetSqlSelect_Map and may append the clause from
 * GetMapStateWhere. Manual mapping goes from a tab check, an INPUT auth check and a find window to
 * edits on the focused DataRow, then SaveMapRow and a grid refresh. Automatic product mapping runs
 * over the loaded m_dtTable_ProdMap rows and writes each exact match through
 * UpdateProductMapRowAuto. Unmapping resets ocr_map rows and, for products, the matching
 * unregistered ocr_d lines. myTabCtrl index 0 is the customer tab, 1 the product tab, and 2
 * redirects to the OCR master/detail handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using MjLib;

namespace J3Main
{
    public partial class OCRMapManageUC : MdiChildCommon
    {
        #region 7) OCR 원본 이미지1
        /// <summary>
        /// Builds the list of original images for one OCR record from ocr_image, ordered by
        /// image_seq. The result is empty when ocrMidx is not positive, when HasOcrImageTable
        /// reports no table, or when the query returns null. Callers such as ShowOcrSlipImageWindow
        /// can therefore test Count instead of null.
        /// </summary>
        private List<OcrSlipImageInfo> GetOcrSlipImages(int ocrMidx)
        {        // 2026-04-25D: OCR 원본 이미지 목록 조회
            List<OcrSlipImageInfo> list = new List<OcrSlipImageInfo>();

            // Record keys start at 1, so zero or a negative id means no saved record and skips the
            // query.
            if (ocrMidx <= 0)
            {
                return list;
            }

            if (HasOcrImageTable())
            {
                string sql = string.Empty;
                sql += "SELECT";
                sql += " IFNULL(image_seq, 0) AS image_seq";
                sql += " , IFNULL(image_path, '') AS image_path";
                // Optional columns are probed before use and replaced by constant '' or 0 when
                // absent, so every row has the same four columns whatever the table schema.
                sql += TableColumnExists("ocr_image", "image_mime") ? " , IFNULL(image_mime, '') AS image_mime" : " , '' AS image_mime";
                sql += TableColumnExists("ocr_image", "image_size") ? " , IFNULL(image_size, 0) AS image_size" : " , 0 AS image_size";
                sql += " FROM ocr_image";
                sql += " WHERE midx = " + ocrMidx.ToString();

                // When owner_type exists, only owner 1 rows are read, and a NULL owner counts as
                // 1.
                if (TableColumnExists("ocr_image", "owner_type"))
                {
                    sql += " AND IFNULL(owner_type, 1) = 1";
                }

                // SQL drops NULL and empty paths. The loop below also drops paths that are only
                // whitespace, since it checks them after Trim.
                sql += " AND IFNULL(image_path, '') <> ''";
                sql += " ORDER BY image_seq";

                DataTable dt = GVar.Db.GetDataTable(sql, true, false);

                // 2026-05-06: MySQL IF() 기본값 파서 오류 방지 위해 DataRow 출력은 ToInt / GetDataRowValue 사용
                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        string imagePath = GetDataRowValue(row, "image_path").Trim();
                        if (imagePath == string.Empty)
                        {
                            continue;
                        }

                        OcrSlipImageInfo info = new OcrSlipImageInfo();
                        // A missing or non-positive sequence becomes the image's 1-based position
                        // in the list. For example, the third kept row with image_seq 0 gets
                        // ImageSeq 3.
                        info.ImageSeq = ToInt(GetDataRowValue(row, "image_seq"), list.Count + 1);
                        if (info.ImageSeq <= 0)
                        {
                            info.ImageSeq = list.Count + 1;
                        }
                        info.ImagePath = imagePath;
                        info.ImageMime = GetDataRowValue(row, "image_mime").Trim();
                        info.ImageSize = ToInt(GetDataRowValue(row, "image_size"), 0);
                        list.Add(info);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Opens a modal viewer over the given images, one page at a time, with previous/next
        /// buttons, a page caption and a size/format/resolution line. An empty or null list returns
        /// before any window is built. Each page is downloaded only when it is shown, through the
        /// showPage closure.
        /// </summary>
        private void ShowOcrSlipImageWindow(int ocrMidx, List<OcrSlipImageInfo> images, Window ownerWindow)
        {        // 2026-05-04: OCR 원본 이미지 창에서 페이지 이동 버튼으로 순차 확인 지원
            if (images == null || images.Count == 0)
            {
                return;
            }

            Window imageWindow = new Window();
            imageWindow.Title = "OCR 원본 이미지 - OCR " + ocrMidx.ToString();
            imageWindow.Width = 920;
            imageWindow.Height = 760;
            imageWindow.MinWidth = 560;
            imageWindow.MinHeight = 420;
            imageWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // A null owner falls back to the window hosting this control, so the dialog centres
            // over the current screen.
            imageWindow.Owner = ownerWindow == null ? Window.GetWindow(this) : ownerWindow;
            imageWindow.ShowInTaskbar = false;

            Grid mainGrid = new Grid();
            mainGrid.Margin = new Thickness(10);
            // Row 0 is the navigation bar and row 2 is the info/close bar, both sized to content.
            // Row 1 takes the rest for the image.
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });           // 0: 이동 버튼/페이지 표시
            mainGrid.RowDefinitions.Add(new RowDefinition());           // 1: 이미지 영역
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });           // 2: 하단 정보/닫기

            DockPanel navPanel = new DockPanel();
            navPanel.Margin = new Thickness(0, 0, 0, 8);
            navPanel.LastChildFill = true;

            // DockPanel docks the two buttons left and right. pageText is added last, so
            // LastChildFill gives it the centre space.
            Button prevButton = new Button();
            prevButton.Content = "◀ 이전";
            prevButton.Width = 84;
            prevButton.Height = 30;
            prevButton.Margin = new Thickness(0, 0, 8, 0);
            DockPanel.SetDock(prevButton, Dock.Left);
            navPanel.Children.Add(prevButton);

            Button nextButton = new Button();
            nextButton.Content = "다음 ▶";
            nextButton.Width = 84;
            nextButton.Height = 30;
            nextButton.Margin = new Thickness(8, 0, 0, 0);
            DockPanel.SetDock(nextButton, Dock.Right);
            navPanel.Children.Add(nextButton);

            TextBlock pageText = new TextBlock();
            pageText.FontSize = 15;
            pageText.FontWeight = FontWeights.Bold;
            pageText.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            pageText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            pageText.TextAlignment = TextAlignment.Center;
            navPanel.Children.Add(pageText);

            Grid.SetRow(navPanel, 0);
            mainGrid.Children.Add(navPanel);

            Border border = new Border();
            border.BorderBrush = System.Windows.Media.Brushes.LightGray;
            border.BorderThickness = new Thickness(1);
            border.Background = System.Windows.Media.Brushes.White;
            border.Padding = new Thickness(8);

            ScrollViewer viewer = new ScrollViewer();
            viewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            // Uniform stretch keeps the aspect ratio once an explicit Width is set per page. The
            // ScrollViewer handles pages taller than the window.
            System.Windows.Controls.Image wpfImage = new System.Windows.Controls.Image();
            wpfImage.Stretch = System.Windows.Media.Stretch.Uniform;
            wpfImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            wpfImage.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            wpfImage.SnapsToDevicePixels = true;

            viewer.Content = wpfImage;
            border.Child = viewer;
            Grid.SetRow(border, 1);
            mainGrid.Children.Add(border);

            DockPanel bottomPanel = new DockPanel();
            bottomPanel.Margin = new Thickness(0, 10, 0, 0);
            bottomPanel.LastChildFill = true;

            Button closeButton = new Button();
            closeButton.Content = "닫기";
            closeButton.Width = 80;
            closeButton.Height = 30;
            closeButton.Margin = new Thickness(10, 0, 0, 0);
            closeButton.Click += delegate (object sender, RoutedEventArgs e)
            {
                imageWindow.Close();
            };
            DockPanel.SetDock(closeButton, Dock.Right);
            bottomPanel.Children.Add(closeButton);

            TextBlock infoText = new TextBlock();
            infoText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            infoText.TextTrimming = TextTrimming.CharacterEllipsis;
            bottomPanel.Children.Add(infoText);

            Grid.SetRow(bottomPanel, 2);
            mainGrid.Children.Add(bottomPanel);

            // currentIndex is captured by showPage and both button handlers, so it is the only
            // page state the window keeps.
            int currentIndex = 0;
            // showPage is declared as null before it is assigned, and the handlers test it for
            // null before calling it.
            Action<int> showPage = null;
            showPage = delegate (int targetIndex)
            {
                // Indexes outside the list are ignored. A previous click on page 0 or a next click
                // on the last page does nothing.
                if (targetIndex < 0 || targetIndex >= images.Count)
                {
                    return;
                }

                OcrSlipImageInfo info = images[targetIndex];
                // The index is updated before the download starts. Even when loading fails, the
                // failed page becomes current and the finally block sets the buttons from it.
                currentIndex = targetIndex;

                // Both buttons stay disabled and the cursor shows Wait while the page loads. The
                // finally block restores them.
                imageWindow.Cursor = System.Windows.Input.Cursors.Wait;
                prevButton.IsEnabled = false;
                nextButton.IsEnabled = false;
                pageText.Text = string.Format("{0} / {1} 페이지 불러오는 중...", targetIndex + 1, images.Count);

                try
                {
                    string usedImagePath;
                    byte[] bytes = DownloadOcrImageBytes(info.ImagePath, out usedImagePath);

                    // usedImagePath is shown so the user can see which path the download tried.
                    if (bytes == null || bytes.Length == 0)
                    {
                        wpfImage.Source = null;
                        // NaN resets Width to auto, so a previous page's fixed width does not
                        // linger on a blank page.
                        wpfImage.Width = double.NaN;
                        pageText.Text = string.Format("{0} / {1} 페이지", targetIndex + 1, images.Count);
                        infoText.Text = "이미지 파일을 내려받지 못했습니다. 경로: " + usedImagePath;
                        return;
                    }

                    BitmapImage bitmap = CreateBitmapImage(bytes);

                    if (bitmap == null)
                    {
                        wpfImage.Source = null;
                        wpfImage.Width = double.NaN;
                        pageText.Text = string.Format("{0} / {1} 페이지", targetIndex + 1, images.Count);
                        infoText.Text = "이미지를 읽을 수 없습니다.";
                        return;
                    }

                    wpfImage.Source = bitmap;

                    // Width is capped at 850 device-independent units. A 2480-pixel-wide scan is
                    // shown 850 wide and scaled down uniformly, while a 600-pixel image keeps 600.
                    double showWidth = bitmap.PixelWidth;
                    if (showWidth > 850)
                    {
                        showWidth = 850;
                    }
                    wpfImage.Width = showWidth;

                    // The stored image_size is preferred. When it is 0 or missing, the length of
                    // the downloaded bytes is shown instead.
                    int byteSize = info.ImageSize;
                    if (byteSize <= 0)
                    {
                        byteSize = bytes.Length;
                    }

                    string sizeText = string.Format("{0:N0} byte", byteSize);
                    string mimeText = string.IsNullOrEmpty(info.ImageMime) ? "확인 불가" : info.ImageMime;

                    pageText.Text = string.Format("{0} / {1} 페이지 (촬영순번 {2})", targetIndex + 1, images.Count, info.ImageSeq);
                    infoText.Text = "형식: " + mimeText + "    크기: " + sizeText + "    해상도: " + bitmap.PixelWidth.ToString() + " x " + bitmap.PixelHeight.ToString();
                    imageWindow.Title = "OCR 원본 이미지 - OCR " + ocrMidx.ToString() + " (" + (targetIndex + 1).ToString() + "/" + images.Count.ToString() + ")";

                    // Each new page starts scrolled to the top-left corner rather than keeping the
                    // previous page's offset.
                    viewer.ScrollToTop();
                    viewer.ScrollToLeftEnd();
                }
                catch (Exception ex)
                {
                    wpfImage.Source = null;
                    wpfImage.Width = double.NaN;
                    pageText.Text = string.Format("{0} / {1} 페이지", targetIndex + 1, images.Count);
                    infoText.Text = "이미지 조회 오류: " + ex.Message;
                }
                finally
                {
                    // This runs on success, on both early returns and after an exception, so the
                    // buttons always reflect currentIndex. Previous is enabled only after page 1
                    // and next only before the last page.
                    prevButton.IsEnabled = currentIndex > 0;
                    nextButton.IsEnabled = currentIndex < images.Count - 1;
                    imageWindow.Cursor = System.Windows.Input.Cursors.Arrow;
                }
            };

            // 2026-05-04: 이전/다음 버튼 실행과 창 최초 표시를 showPage 한 경로로 통일한다.
            prevButton.Click += delegate (object sender, RoutedEventArgs e)
            {
                // Steps back from the captured index. showPage rejects -1.
                if (showPage != null)
                {
                    showPage(currentIndex - 1);
                }
            };

            nextButton.Click += delegate (object sender, RoutedEventArgs e)
            {
                // Steps forward from the captured index. showPage rejects Count.
                if (showPage != null)
                {
                    showPage(currentIndex + 1);
                }
            };

            imageWindow.Content = mainGrid;
            // The first page is loaded in Loaded, after the window exists, so the Wait cursor and
            // button states apply to a live window.
            imageWindow.Loaded += delegate (object sender, RoutedEventArgs e)
            {
                // 2026-05-06: 팝업 최초 표시도 첫 번째 이미지만 직접 넣지 않고 공통 showPage(0) 경로를 사용한다.
                if (showPage != null)
                {
                    showPage(0);
                }
            };

            // Blocks until the user closes the dialog. The closures above live only as long as the
            // window.
            imageWindow.ShowDialog();
        }
        #endregion

        #region 2) 매핑 전용 SQL / 동작 함수
        /// <summary>
        /// Returns the shared SELECT for both mapping grids without a WHERE clause, so callers must
        /// add their own WHERE before appending GetMapStateWhere. connect_inner_code keeps the
        /// numeric key. connect_code is the display code: for a customer (type 0) or product (type
        /// 1) it is code1, or the numeric key as text when code1 is empty or the join found
        /// nothing, and it is '' when the row is unmapped.
        /// </summary>
        string GetSqlSelect_Map()
        {
            string sql = string.Empty;
            sql += "SELECT";
            sql += " a.midx,";
            sql += " a.type,";
            sql += " IFNULL(a.ocr_name,'') AS ocr_name,";
            sql += " IFNULL(a.ocr_norm,'') AS ocr_norm,";
            sql += " IFNULL(a.connect_name,'') AS connect_name,";
            sql += " IFNULL(a.connect_norm,'') AS connect_norm,";
            sql += " IFNULL(a.connect_code,0) AS connect_inner_code,";
            sql += " CASE";
            sql += "   WHEN IFNULL(a.connect_code,0) = 0 THEN ''";
            sql += "   WHEN a.type = 0 THEN COALESCE(NULLIF(c.code1,''), CAST(a.connect_code AS CHAR))";
            sql += "   WHEN a.type = 1 THEN COALESCE(NULLIF(p.code1,''), CAST(a.connect_code AS CHAR))";
            sql += "   ELSE CAST(a.connect_code AS CHAR)";
            sql += " END AS connect_code,";
            sql += " IFNULL(a.isAutoMapping,0) AS isAutoMapping,";
            // An unmapped row (connect_code 0) is shown as unmapped whatever its flag. Otherwise
            // flag 0 is shown as auto and any other value as manual, which matches the values the
            // save methods below write.
            sql += " CASE";
            sql += "   WHEN IFNULL(a.connect_code,0) = 0 THEN '미매핑'";
            sql += "   WHEN IFNULL(a.isAutoMapping,0) = 0 THEN '자동'";
            sql += "   ELSE '수동'";
            sql += " END AS map_state,";
            sql += " DATE_FORMAT(a.data_created, '%Y-%m-%d %H:%i') AS data_created_txt,";
            // The creator and updater columns are constant 0, so the grid always receives those
            // columns.
            sql += " 0 AS data_creator,";
            sql += " DATE_FORMAT(a.data_updated, '%Y-%m-%d %H:%i') AS data_updated_txt,";
            sql += " 0 AS data_updator";
            sql += " FROM ocr_map AS a";
            // Each join is gated on type, so a customer row never picks up a product code1 with
            // the same number, and the reverse.
            sql += " LEFT JOIN customers AS c ON a.type = 0 AND a.connect_code = c.code";
            sql += " LEFT JOIN product_m AS p ON a.type = 1 AND a.connect_code = p.code";
            return sql;
        }

        /// <summary>
        /// Maps the state filter index to an extra condition: 1 is mapped with flag 0 (auto), 2 is
        /// mapped with flag 1 (manual), 3 is unmapped, and any other index adds nothing. Each
        /// string starts with " AND", so it must follow an existing WHERE.
        /// </summary>
        string GetMapStateWhere(int selectedIndex)
        {
            switch (selectedIndex)
            {
                case 1:
                    return " AND IFNULL(a.connect_code,0) <> 0 AND IFNULL(a.isAutoMapping,0) = 0";
                case 2:
                    return " AND IFNULL(a.connect_code,0) <> 0 AND IFNULL(a.isAutoMapping,0) = 1";
                case 3:
                    return " AND IFNULL(a.connect_code,0) = 0";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps every loaded, unmapped product row to a product whose name, and spec when one is
        /// given, match exactly. It works only on the product tab and only for users with INPUT
        /// rights. A first pass counts the candidates for the confirmation prompt. A second pass
        /// with the same filters looks up and saves each row, tallying success, not found,
        /// duplicate and failure. The grid is then reloaded from the database.
        /// </summary>
        void AutoMapCurrentProductRows()
        {
            // 2026-05-07: 상품 매핑탭의 조회 결과 중 미매핑 건만 상품명(norm 포함) 기준으로 일괄 자동매핑한다.
            if (myTabCtrl.SelectedIndex != 1)
            {
                MessageBox.Show("상품 매핑 탭에서만 자동매핑을 사용할 수 있습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // CheckAuth is called with its own flags. A false result returns silently, and no
            // extra message is shown here.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            if (m_dtTable_ProdMap == null || m_dtTable_ProdMap.Rows.Count == 0)
            {
                MessageBox.Show("자동매핑할 상품 매핑자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // Counting pass. It uses the same skip rules as the save loop below, so the number in
            // the prompt equals the rows the loop will try.
            int targetCount = 0;
            foreach (DataRow row in m_dtTable_ProdMap.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                // A row with no readable type is treated as a product (1), which is this tab's
                // type.
                if (ToInt(GetRowValue(row, "type"), 1) != 1)
                {
                    continue;
                }

                if (IsMappedCode(GetRowValue(row, "connect_code")))
                {
                    continue;
                }

                if (GetRowValue(row, "ocr_name").Trim() == string.Empty)
                {
                    continue;
                }

                targetCount++;
            }

            if (targetCount <= 0)
            {
                MessageBox.Show("현재 조회된 상품 매핑자료 중 미매핑 건이 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // Only an explicit No cancels. Any other result goes on to the mapping loop.
            MessageBoxResult result = MsgBox.ShowYesNo(
                "현재 조회된 상품 매핑자료 중 미매핑 " + targetCount.ToString() + "건을 자동매핑하시겠습니까?\n\n" +
                "상품명 완전일치 건만 처리하고, 중복 후보는 건너뜁니다.",
                "상품 자동매핑",
                false
            );

            if (result == MessageBoxResult.No)
            {
                return;
            }

            int successCount = 0;
            int duplicateCount = 0;
            int notFoundCount = 0;
            int failCount = 0;

            // The cursor is reset in finally, so an exception from a lookup or save cannot leave
            // it stuck on Wait.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            try
            {
                // Only cell values change inside this loop. Rows are not added or removed, so
                // enumerating the table stays valid.
                foreach (DataRow mapRow in m_dtTable_ProdMap.Rows)
                {
                    if (mapRow.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }

                    if (ToInt(GetRowValue(mapRow, "type"), 1) != 1)
                    {
                        continue;
                    }

                    if (IsMappedCode(GetRowValue(mapRow, "connect_code")))
                    {
                        continue;
                    }

                    string ocrName = GetRowValue(mapRow, "ocr_name").Trim();
                    string ocrNorm = GetRowValue(mapRow, "ocr_norm").Trim();

                    if (ocrName == string.Empty)
                    {
                        continue;
                    }

                    int matchCount = 0;
                    // matchCount tells why no row came back: above 1 means ambiguous, and 0 means
                    // no candidate or a failed query.
                    DataRow productRow = GetAutoMapProductRowForOcr(ocrName, ocrNorm, out matchCount);

                    // Both no-match cases leave the row unmapped for manual selection. Only the
                    // reason counter differs.
                    if (productRow == null)
                    {
                        if (matchCount > 1)
                        {
                            duplicateCount++;
                        }
                        else
                        {
                            notFoundCount++;
                        }

                        continue;
                    }

                    bool saved = UpdateProductMapRowAuto(mapRow, productRow);

                    if (saved)
                    {
                        successCount++;
                    }
                    else
                    {
                        failCount++;
                    }
                }
            }
            finally
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }

            // The counts only cover rows that reached a lookup. Rows skipped by the filters appear
            // in none of them.
            MjWpfForms.FloatMsg.Show(
                "자동매핑 완료: 성공 " + successCount.ToString() + "건 / " +
                "미발견 " + notFoundCount.ToString() + "건 / " +
                "중복 " + duplicateCount.ToString() + "건 / " +
                "실패 " + failCount.ToString() + "건",
                this,
                false,
                1000
            );

            // Reloads the grid so the new display codes and states come from the database and not
            // only from the row edits.
            RefreshSheet_ProdMap();
        }

        /// <summary>
        /// Looks up the single product whose name equals ocrName, stocked in the login user's
        /// office through product_d. When ocrNorm is not empty, its norm must also match exactly.
        /// The row is returned only when exactly one row comes back; otherwise the result is null
        /// and matchCount holds the row count. For example, two products named the same with an
        /// empty OCR spec give matchCount 2 and null.
        /// </summary>
        DataRow GetAutoMapProductRowForOcr(string ocrName, string ocrNorm, out int matchCount)
        {
            matchCount = 0;

            // A blank name returns null with matchCount 0, so the caller counts it as not found.
            if (ocrName.Trim() == string.Empty)
            {
                return null;
            }

            // 2026-05-07: 자동매핑은 상품명 완전일치 + 규격 완전일치만 허용한다.
            // 규격이 있으면 반드시 OCR 규격과 DB 규격이 완전히 일치해야 하며, 규격은 부분일치를 사용하지 않는다.
            // 후보가 0건이거나 2건 이상이면 수동선택으로 남긴다.
            string sql = string.Empty;
            sql += "SELECT";
            sql += " p.code";
            sql += " , IFNULL(p.code1, '') AS code1";
            sql += " , IFNULL(p.code2, '') AS code2";
            sql += " , IFNULL(p.name, '') AS name";
            sql += " , IFNULL(p.norm, '') AS norm";
            sql += " , IFNULL(p.tax_yn, 0) AS tax_yn";
            sql += " , IFNULL(p.packqty, 0) AS packqty";
            sql += " , IFNULL(p.bowlpackqty, 0) AS bowlpackqty";
            sql += " , IFNULL(p.unit, '') AS unit";
            sql += " , IFNULL(pd.buyprice, 0) AS buyprice";
            sql += " FROM product_m AS p";
            sql += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
            sql += " WHERE";
            sql += " p.name = '" + SqlText(ocrName.Trim()) + "'";
            // The INNER JOIN with this office filter drops products that have no product_d row for
            // the current office.
            sql += string.Format(" AND pd.ocode = {0}", GVar.LoginUser.OfficeCode);

            // An empty OCR spec adds no spec condition, so products with any spec can match the
            // name.
            if (ocrNorm.Trim() != string.Empty)
            {
                sql += " AND IFNULL(p.norm, '') = '" + SqlText(ocrNorm.Trim()) + "'";
            }

            sql += " ORDER BY p.code";

            DataTable dt = GVar.Db.GetDataTable(sql, true, false);

            if (dt == null)
            {
                matchCount = 0;
                return null;
            }

            // matchCount counts joined rows, so one product with several matching product_d rows
            // also counts as more than one.
            matchCount = dt.Rows.Count;

            if (dt.Rows.Count == 1)
            {
                return dt.Rows[0];
            }

            return null;
        }

        /// <summary>
        /// Writes an automatic mapping for one ocr_map row and mirrors it into the grid row. It
        /// returns false when either row is null, the map key or product code is not positive, or
        /// the UPDATE affects no row. The grid row is changed only after the database reports
        /// success.
        /// </summary>
        bool UpdateProductMapRowAuto(DataRow mapRow, DataRow productRow)
        {
            // 2026-05-07: 자동매핑도 저장 직전에 상품 전체 정보를 다시 읽어서 저장한다.

            if (mapRow == null || productRow == null)
            {
                return false;
            }

            // The lookup row is refreshed through GetProductRowWithFullInfo before any values are
            // read, so the name, spec and code1 come from that call's result.
            DataRow fullProductRow = GetProductRowWithFullInfo(productRow);

            int mapMidx = ToInt(GetRowValue(mapRow, "midx"), 0);
            int productCode = GetProductCode(fullProductRow);
            string mapCode = GetProductMapCode(fullProductRow).Trim();
            string productName = GetProductName(fullProductRow).Trim();
            string productNorm = GetProductNorm(fullProductRow).Trim();

            if (mapMidx <= 0 || productCode <= 0)
            {
                return false;
            }

            string sql = string.Empty;
            sql += "UPDATE ocr_map SET";
            sql += " connect_name = '" + SqlText(productName) + "'";
            sql += " , connect_norm = '" + SqlText(productNorm) + "'";
            sql += " , connect_code = " + productCode.ToString();
            // 0 is the auto flag. The SELECT shows it as auto, and SaveMapRow writes 1 for manual
            // choices.
            sql += " , isAutoMapping = 0";
            sql += " , data_updated = NOW()";
            sql += " WHERE midx = " + mapMidx.ToString();

            int result = GVar.Db.ExecuteNonQuerySilent(sql);

            if (result <= 0)
            {
                return false;
            }

            // connect_inner_code is written only when the grid table has that column. connect_code
            // receives the display code, matching what GetSqlSelect_Map returns.
            if (mapRow.Table.Columns.Contains("connect_inner_code"))
            {
                mapRow["connect_inner_code"] = productCode;
            }

            mapRow["connect_code"] = mapCode;
            mapRow["connect_name"] = productName;
            mapRow["connect_norm"] = productNorm;
            mapRow["isAutoMapping"] = 0;
            mapRow["map_state"] = "자동";

            return true;
        }

        /// <summary>
        /// Inserts a new ocr_map row when midx is not positive, otherwise updates the row with that
        /// midx. It returns whether any row was affected. An empty OCR name throws instead of
        /// returning false, so callers must expect an exception.
        /// </summary>
        bool SaveMapRow(DataRow row)
        {
            int midx = ToInt(GetRowValue(row, "midx"), 0);
            int type = ToInt(GetRowValue(row, "type"), GetCurrentMapType());
            string ocrName = GetRowValue(row, "ocr_name").Trim();

            // Only product rows (type 1) keep specs. Customer rows always store empty ocr_norm and
            // connect_norm.
            string ocrNorm = (type == 1) ? GetRowValue(row, "ocr_norm").Trim() : string.Empty;
            string connectName = GetRowValue(row, "connect_name").Trim();
            string connectNorm = (type == 1) ? GetRowValue(row, "connect_norm").Trim() : string.Empty;
            string connectCode = GetRowValue(row, "connect_code").Trim();
            string connectInnerCode = GetRowValue(row, "connect_inner_code").Trim();

            // 2026-04-30B: 내부코드가 비어 있고 매핑코드가 있으면
            // 매핑코드로 내부코드를 찾는다.
            if (connectInnerCode == string.Empty && connectCode != string.Empty)
            {
                // A row holding only a display code, such as a pasted code1, gets its numeric key
                // resolved here, because connect_code in the table stores the inner code.
                connectInnerCode = ResolveMapConnectInnerCode(type, connectCode);
            }

            if (ocrName == string.Empty)
            {
                throw new Exception("OCR 이름은 필수입니다.");
            }

            // A mapped inner code always saves flag 1 (manual). Only an unmapped row keeps the
            // row's own flag, defaulting to 1.
            int isAutoMapping = IsMappedCode(connectInnerCode) ? 1 : ToInt(GetRowValue(row, "isAutoMapping"), 1);
            int admin_no = ToInt(GetLoginUserCode(), 0);

            string sql = string.Empty;

            if (midx <= 0)
            {
                sql += "INSERT INTO ocr_map";
                sql += " (type, ocr_name, ocr_norm, connect_name, connect_norm, connect_code, isAutoMapping, data_created, data_updated)";
                sql += " VALUES (";
                sql += " " + type.ToString();
                sql += ", '" + SqlText(ocrName) + "'";
                sql += ", '" + SqlText(ocrNorm) + "'";
                sql += ", '" + SqlText(connectName) + "'";
                sql += ", '" + SqlText(connectNorm) + "'";
                // The INSERT and UPDATE branches both send the inner code through
                // ToOcrMapConnectCodeValue.
                sql += ", " + ToOcrMapConnectCodeValue(connectInnerCode);
                sql += ", " + isAutoMapping.ToString();
                sql += ", NOW()";
                sql += ", NOW()";
                sql += ")";
            }
            else
            {
                sql += "UPDATE ocr_map SET";
                sql += " type = " + type.ToString();
                sql += ", ocr_name = '" + SqlText(ocrName) + "'";
                sql += ", ocr_norm = '" + SqlText(ocrNorm) + "'";
                sql += ", connect_name = '" + SqlText(connectName) + "'";
                sql += ", connect_norm = '" + SqlText(connectNorm) + "'";
                sql += ", connect_code = " + ToOcrMapConnectCodeValue(connectInnerCode);
                sql += ", isAutoMapping = " + isAutoMapping.ToString();
                sql += ", data_updated = NOW()";
                sql += " WHERE midx = " + midx.ToString();
            }

            return GVar.Db.ExecuteNonQuerySilent(sql) > 0;
        }

        /// <summary>
        /// Resets the connection of each selected, saved mapping row while keeping its OCR name.
        /// The database and the grid row are both changed. For product rows, matching unregistered
        /// ocr_d lines are also cleared. The whole grid is reloaded afterwards.
        /// </summary>
        void ClearSelectedMapRows()
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            // Grid edits are committed first, so the selected rows carry their current values
            // before midx and type are read.
            EndGridEditing();

            List<DataRow> rows = GetSelectedRows();

            if (rows.Count == 0)
            {
                MessageBox.Show("매핑해제할 자료를 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return;
            }

            MessageBoxResult result = MsgBox.ShowYesNo(
                "정말 선택한 OCR 매핑을 해제하시겠습니까?\n\n" +
                "OCR 이름은 남기고 연결된 코드/명칭만 초기화합니다.",
                "OCR 매핑해제",
                false
            );

            if (result == MessageBoxResult.No)
            {
                return;
            }

            int admin_no = ToInt(GetLoginUserCode(), 0);
            int processedCount = 0;

            foreach (DataRow row in rows)
            {
                int midx = ToInt(GetRowValue(row, "midx"), 0);
                int mapType = ToInt(GetRowValue(row, "type"), GetCurrentMapType());
                string ocrName = GetRowValue(row, "ocr_name").Trim();
                string ocrNorm = GetRowValue(row, "ocr_norm").Trim();

                // Rows without a positive midx exist only in the grid. They are skipped and are
                // not counted in the message.
                if (midx <= 0)
                {
                    continue;
                }

                string sql = string.Empty;
                sql += "UPDATE ocr_map SET";
                sql += " connect_name = ''";
                sql += ", connect_norm = ''";
                sql += ", connect_code = 0";
                // Flag 1 with connect_code 0 still shows as unmapped, because the SELECT checks
                // the code first.
                sql += ", isAutoMapping = 1";
                sql += ", data_updated = NOW()";
                sql += " WHERE midx = " + midx.ToString();

                // The affected-row count is not read here. The grid row below is reset after this
                // call returns.
                GVar.Db.ExecuteNonQuery(sql);

                row["connect_name"] = string.Empty;
                row["connect_norm"] = string.Empty;
                row["connect_code"] = string.Empty;

                if (row.Table.Columns.Contains("connect_inner_code"))
                {
                    row["connect_inner_code"] = 0;
                }

                row["isAutoMapping"] = 1;

                if (row.Table.Columns.Contains("map_state"))
                {
                    row["map_state"] = "미매핑";
                }

                // A row with no readable type falls back to GetCurrentMapType, so which cleanup
                // runs depends on the active tab for such rows.
                if (mapType == 1)
                {
                    // 상품 매핑해제 시 ocr_d에 저장된 미등록(pcode=0) OCR 상품 스냅샷도 함께 초기화한다.
                    ClearUnregisteredOcrProductRowsByMap(ocrName, ocrNorm);
                }

                processedCount++;
            }

            // processedCount counts every attempted row with a saved midx.
            MjWpfForms.FloatMsg.Show("매핑해제되었습니다. (" + processedCount.ToString() + "건)", this, false, 1000);
            RefreshSheetMain();
        }

        void ClearUnregisteredOcrProductRowsByMap(string ocrName, string ocrNorm)
        {
            // 2026-04-30B: 전표 상품 매핑해제는 대표상품 연결(pcode/pname/pnorm),
            // 세부라인 연결(d_midx/pcode/pname/pnorm), OCR원본값 보존(ocr_pcode/ocr_pname/ocr_pnorm)을 분리한다.
            // 따라서 상품 매핑해제 시 동일 ocr_map 원본과 묶인 대표상품 연결값만 초기화하고,
            // 세부라인에 별도 상품이 연결된 행(d_midx/pcode/pname/pnorm)은 유지한다.
            // OCR원본값(ocr_pcode/ocr_pname/ocr_pnorm)은 재사용 추천/재진입을 위해 유지한다.

            ocrName = (ocrName ?? string.Empty).Trim();
            // Null inputs become empty strings. A blank name returns with no update, so an empty
            // name never matches all unnamed lines.
            ocrNorm = (ocrNorm ?? string.Empty).Trim();

            if (ocrName == string.Empty)
            {
                return;
            }

            string sql = string.Empty;
            sql += "UPDATE ocr_d SET";
            sql += " pcode = 0";
            sql += " , pname = ''";
            sql += " , pnorm = ''";
            sql += string.Format(" , data_updated = NOW(), data_updater = {0}", GetLoginUserCode());
            // Lines with a positive d_midx keep their connections. Only the header-level
            // connection is reset.
            sql += " WHERE IFNULL(d_midx, 0) = 0";
            // Each line is matched on its saved OCR value when present, else on its current
            // pname/pnorm.
            sql += " AND IFNULL(NULLIF(ocr_pname,''), IFNULL(pname,'')) = '" + SqlText(ocrName) + "'";
            // The spec is compared even when empty. With ocrNorm '' only lines whose effective
            // spec is empty are cleared; a line with spec 500ml is left alone.
            sql += " AND IFNULL(NULLIF(ocr_pnorm,''), IFNULL(pnorm,'')) = '" + SqlText(ocrNorm) + "'";

            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Lets the user pick a customer for the focused row on the customer tab and saves it as a
        /// manual mapping. On tab 2 it hands off to the OCR master handler before any auth check
        /// here.
        /// </summary>
        void SelectCustomerForCurrentRow()
        {
            // 2026-04-29: 우측 OCR마스터 정보 화면에서는 ocr_map가 아니라 ocr_master를 직접 갱신한다.
            if (myTabCtrl.SelectedIndex == 2)
            {
                SelectCustomerForCurrentOcrMaster();
                return;
            }

            if (myTabCtrl.SelectedIndex != 0)
            {
                MessageBox.Show("거래처 매핑 탭에서만 거래처선택을 사용할 수 있습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            DataRow row = GetFocusedRow();

            if (row == null)
            {
                MessageBox.Show("거래처를 매핑할 행을 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // The empty keyword opens the find window with no search text. A null result means the
            // user picked nothing.
            DataRow selectedCustomer = ShowCustomerFindWindow(string.Empty);

            if (selectedCustomer == null)
            {
                return;
            }

            int selectedInnerCode = ToInt(GetDataRowValue(selectedCustomer, "code"), 0);
            string selectedMapCode = GetCustomerMapCode(selectedCustomer);
            // The display name uses the first of these columns given by GetFirstDataRowValue, with
            // the alias ahead of the full name.
            string selectedName = GetFirstDataRowValue(selectedCustomer, new string[] { "comp_alias", "comp_name", "name", "code1" });

            if (selectedInnerCode <= 0)
            {
                MessageBox.Show("선택한 거래처 내부코드를 확인할 수 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // A customer without code1 is rejected, because code1 is the code the grid shows.
            if (selectedMapCode == string.Empty)
            {
                MessageBox.Show("선택한 거래처의 매핑코드(code1)를 확인할 수 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            if (row.Table.Columns.Contains("connect_inner_code"))
            {
                row["connect_inner_code"] = selectedInnerCode;
            }

            row["connect_code"] = selectedMapCode;
            row["connect_name"] = selectedName;
            row["connect_norm"] = string.Empty;
            // Flag 1 marks a manual choice. SaveMapRow would write 1 anyway for a mapped inner
            // code.
            row["isAutoMapping"] = 1;
            row["map_state"] = "수동";

            // The grid row already holds the new values before saving. The sheet is reloaded only
            // when SaveMapRow succeeds.
            if (SaveMapRow(row))
            {
                MjWpfForms.FloatMsg.Show("거래처 매핑이 변경되었습니다.", this, false, 1000);
                RefreshSheet_CustMap();
            }
            else
            {
                MessageBox.Show("거래처 매핑 변경 중 오류가 발생했습니다.", J3Main.Properties.Resources.Str01055);
            }
        }

        /// <summary>
        /// The single-argument overload passes no business mode, which leaves that field of Params
        /// unset.
        /// </summary>
        DataRow ShowCustomerFindWindow(string keyword)
        {
            return ShowCustomerFindWindow(keyword, null);
        }

        DataRow ShowCustomerFindWindow(string keyword, BizMode? bizMode)
        {
            return ShowCustomerFindWindow(keyword, bizMode, Window.GetWindow(this));
        }

        /// <summary>
        /// Opens the customer search as a modal dialog for the login office, with adding new
        /// customers allowed. It returns the window's result row, which callers test for null. A
        /// null owner falls back to this control's window.
        /// </summary>
        DataRow ShowCustomerFindWindow(string keyword, BizMode? bizMode, Window ownerWindow)
        {
            CustomersFindWindow.Params fParam = new CustomersFindWindow.Params(string.Empty);
            fParam.Ocode = GVar.LoginUser.OfficeCode;
            fParam.IsAllowAddNew = true;

            if (bizMode.HasValue)
            {
                fParam.BizMode = bizMode.Value;
            }

            CustomersFindWindow wnd = new CustomersFindWindow(fParam);
            wnd.Owner = ownerWindow == null ? Window.GetWindow(this) : ownerWindow;
            wnd.ShowDialog();

            return wnd.GetResultRow();
        }

        /// <summary>
        /// Product version of the customer selection: it picks a product for the focused row on the
        /// product tab and saves it as a manual mapping. On tab 2 it hands off to the OCR detail
        /// handler instead.
        /// </summary>
        void SelectProductForCurrentRow()
        {
            // 2026-04-29: 우측 OCR세부 정보 화면에서는 ocr_map가 아니라 ocr_d를 직접 갱신한다.
            if (myTabCtrl.SelectedIndex == 2)
            {
                SelectProductForCurrentOcrDetail();
                return;
            }

            if (myTabCtrl.SelectedIndex != 1)
            {
                MessageBox.Show("상품 매핑 탭에서만 상품선택을 사용할 수 있습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            DataRow row = GetFocusedRow();

            if (row == null)
            {
                MessageBox.Show("상품을 매핑할 행을 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return;
            }

            DataRow selectedProduct = ShowProductFindWindow(string.Empty);

            if (selectedProduct == null)
            {
                return;
            }

            // 2026-05-06 Update:
            // 상품조회 팝업 결과에 상품코드(code1), 상품명, 규격이 누락될 수 있으므로
            // 상품 내부코드(code)로 product_m/product_d를 다시 읽어 전체 정보로 보강한 뒤 저장한다.
            selectedProduct = GetProductRowWithFullInfo(selectedProduct);

            // These values are read from the refreshed row, not from the popup's own result.
            int selectedInnerCode = GetProductCode(selectedProduct);
            string selectedMapCode = GetProductMapCode(selectedProduct);
            string selectedName = GetProductName(selectedProduct);
            string selectedNorm = GetProductNorm(selectedProduct);

            if (selectedInnerCode <= 0)
            {
                MessageBox.Show("선택한 상품 내부코드를 확인할 수 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // A product without code1 is rejected, because code1 is the display code the SELECT
            // shows for products.
            if (selectedMapCode == string.Empty)
            {
                MessageBox.Show("선택한 상품의 상품코드(code1)를 확인할 수 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            if (row.Table.Columns.Contains("connect_inner_code"))
            {
                row["connect_inner_code"] = selectedInnerCode;
            }

            row["connect_code"] = selectedMapCode;
            row["connect_name"] = selectedName;
            row["connect_norm"] = selectedNorm;
            row["isAutoMapping"] = 1;
            row["map_state"] = "수동";

            // On success, only the product sheet is reloaded, not the whole screen.
            if (SaveMapRow(row))
            {
                MjWpfForms.FloatMsg.Show("상품 매핑이 변경되었습니다.", this, false, 1000);
                RefreshSheet_ProdMap();
            }
            else
            {
                MessageBox.Show("상품 매핑 변경 중 오류가 발생했습니다.", J3Main.Properties.Resources.Str01055);
            }
        }

        /// <summary>
        /// Uses this control's window as the owner for the product search dialog.
        /// </summary>
        DataRow ShowProductFindWindow(string keyword)
        {
            return ShowProductFindWindow(keyword, Window.GetWindow(this));
        }
        #endregion
    }
}
