/*
 * Carries what a caller passes to a find window: the search word, and flags that FindWindowHelper
 * reads to choose a result, a register prompt or a selection mode. The constructor stores only the
 * search word, and every flag starts false.
 */
namespace J3Main.BaseClasses
{
    public class FindWindowParamsBase
    {
        /// <summary>
        /// Must keep the same member order as FindWindowHelper.FindResult. When
        /// m_FindResultReturnYn is set, m_FindResultReturn is cast into that enum by its number.
        /// </summary>
        public enum FindResult
        {
            NONE,
            CLOSE,
            SELECTED,
            SHOW_DIALOG,
            SHOW_ADDNEW,
            SHOW_PRODADDNEW,
            SHOW_OPTIONADDNEW
        }

        public FindResult m_FindResultReturn;

        public string FindText { get; set; }
        public bool IsAllowMultiSelect { get; set; }
        public bool IsAllowAddNew { get; set; }
        public bool IsAllowProdAddNew { get; set; }
        public System.Data.DataTable IsProdAddDtTable { get; set; }
        public string ResultMutiCode { get; set; }
        public bool IsMultiButtonOnly { get; set; }
        public string sCallType { get; set; }
        public string CustomExtra1 { get; set; }
        public string CustomExtra2 { get; set; }

        public bool IsAllalorProdSerch { get; set; }

        public string ThemeName { get; set; }
        public bool IsFindOneProd { get; set; }
        public bool IsAllowOptionAddNew { get; set; }

       public FindWindowParamsBase(string _findText = "",string _sErrorMessage = "")
        {
            FindText = _findText;
        }

        public bool m_FindResultReturnYn { get; set; }

        public bool IsFilterCCode { get; set; }

    }  
}
