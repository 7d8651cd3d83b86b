/*
 * A plain holder for three strings, title, date and office, which the constructor fills and which
 * stay settable afterward.
 */
using DevExpress.Xpf.Printing;

namespace J3Main
{
    public class CustomPrintHeaderTemplateContent
    {
        public string Title { get; set; }

        public string Date { get; set; }

        public string Office { get; set; }

        public CustomPrintHeaderTemplateContent(string title, string date, string office)
        {
            Title = title;
            Date = date;
            Office = office;
        }
    }
}
