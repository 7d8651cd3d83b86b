/*
 * Fills the column mapping for an import when the auto-mapping button is clicked. It first looks
 * for cached mappings for the current Excel headers and offers to reuse them. Otherwise it builds
 * a request and calls the mapping API behind a wait dialog, then applies the returned mappings. A
 * separate button shows a help message.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using OpenNETCF.Desktop.Communication;
using System.Web.UI.WebControls;
using ICSharpCode.SharpZipLib.Zip;
using MjWpfForms;

namespace J3Main
{
    public partial class ProductImportUC : MdiChildCommon
    {
        private void btnAutoMapping_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor and the disabled button stop repeated clicks while this runs; the
            // finally block restores both on every exit path, including the early returns.
            this.Cursor = Cursors.Wait;
            this.btnAutoMapping.IsEnabled = false;
            WaitDialog waitDialog = null;

            try
            {
                var headers = GetExcelHeaders();

                // 1. 캐시 확인
                if (headers.Count > 0)
                {
                    // The cache is only checked when headers exist.
                    var cachedMappings = BaseClasses.ModColumnMappingCache.Load(m_cfgForm, headers);
                    if (cachedMappings != null && cachedMappings.Count > 0)
                    {
                        // Yes applies the cached mappings, No falls through to the API call, and
                        // any other answer ends the handler.
                        var result = MsgBox.ShowYesNoCancel(Properties.Resources.Str14330, Properties.Resources.Str14314, 1);
                        if (result == MessageBoxResult.Yes)
                        {
                            var mappingItems = new List<CallaVel.BaseClasses.ColumnMappingItem>();
                            foreach (var kvp in cachedMappings)
                            {
                                // Cached entries get full confidence and are applied with true,
                                // while API results are applied with false.
                                mappingItems.Add(new CallaVel.BaseClasses.ColumnMappingItem { field = kvp.Key, column = kvp.Value, confidence = 1.0 });
                            }
                            ApplyColumnMappings(mappingItems, true);
                            return;
                        }
                        else if (result != MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                }

                // 2. API 호출
                var request = BuildAutoMappingRequest();
                // A null request ends the handler before any wait dialog is created.
                if (request == null) return;

                // The dialog is closed in finally, even if the API call throws.
                waitDialog = new WaitDialog(this.Owner, Properties.Resources.Str14329);

                var apiResult = BaseClasses.ModColumnMappingApi.RequestMapping(request);

                // On failure the error is only logged and no mappings are applied.
                if (!apiResult.success)
                {
                    AddLog(string.Format(Properties.Resources.Str14326, apiResult.errorMessage));
                    return;
                }

                // 3. 매핑 결과 적용
                ApplyColumnMappings(apiResult.mappings, false);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
            finally
            {
                btnAutoMapping.IsEnabled = true;
                this.Cursor = Cursors.Arrow;
                if (waitDialog != null) waitDialog.Close();
            }
        }

        private void btnAutoMappingHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str14333, Properties.Resources.Str14314);
        }
    }
}
