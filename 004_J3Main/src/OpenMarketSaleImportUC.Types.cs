// OpenMarketSaleImportUC's log, combo-tag and log-file line types: the class's
// files use them and no file of the first commit declared them for it. Written as its siblings
// (BramezaSaleStayImportUC, MarsaSaleOrdImportUC) declare the same nested types.
namespace J3Main
{
    public partial class OpenMarketSaleImportUC : MdiChildCommon
    {
        private class ListViewLog
        {
            public string logDateTime { get; set; }
            public string logMessage { get; set; }
            public string logExcelRow { get; set; }
            public string logExcelColumn { get; set; }
            public string logHeaderCaption { get; set; }
            public string logComboBoxLabel { get; set; }

            public override string ToString()
            {
                string excelRowCol = (logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ");
                return "[" + logDateTime + "] " + excelRowCol + logMessage;
            }
        }

        private class ComboBoxTag
        {
            public ComboBoxTag(string _label = "", string _field = "")
            {
                label = _label;
                field = _field;
            }
            public string label { get; set; }
            public string field { get; set; }
        }

        /// <summary>가져오기 로그 파일의 한 줄: 전표번호, 순번, 기록시각</summary>
        private class readTextClass
        {
            public string key = string.Empty;
            public string logtime = string.Empty;
            public int midx = 0;
            public int seq = 0;
        }

        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
            CLOSING_DATA,
            HIDDEN
        }
    }
}
