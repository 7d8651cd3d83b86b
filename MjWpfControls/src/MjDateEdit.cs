// MjWpfControls.MjDateEdit: the maker's date box (a DevExpress DateEdit). DateText gives the date as
// yyyy-MM-dd ("" when empty), SelectedDate and GetSelectedDateDbNull give it for code and for the
// database, ToDay() and Clear() set it.
using System;
using System.Globalization;
using DevExpress.Xpf.Editors;

namespace MjWpfControls
{
    public class MjDateEdit : DateEdit
    {
        /// <summary>The data column this box edits, as the screen names it ("NONE": none).</summary>
        public string DataMember { get; set; }
        /// <summary>The field may be empty (held for the screen).</summary>
        public bool fieldname_Null { get; set; }
        /// <summary>Held for the screen: the kind of value edited ("Date").</summary>
        public string EditValueType { get; set; }

        public DateTime? SelectedDate
        {
            get { return EditValue is DateTime ? (DateTime?)(DateTime)EditValue : null; }
            set { EditValue = value; }
        }

        public string DateText
        {
            get { return SelectedDate.HasValue ? SelectedDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : string.Empty; }
        }

        /// <summary>The date, or DBNull.Value when none is chosen (for a nullable date column).</summary>
        public object GetSelectedDateDbNull()
        {
            return SelectedDate.HasValue ? (object)SelectedDate.Value : DBNull.Value;
        }

        public void ToDay()
        {
            EditValue = DateTime.Today;
        }

        public void Clear()
        {
            EditValue = null;
        }
    }
}
