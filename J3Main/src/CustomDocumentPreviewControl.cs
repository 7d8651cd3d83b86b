namespace J3Main
{
    /// <summary>
    /// The report preview the estimate and order screens put in a window of their own
    /// (CommandBarStyle, DocumentSource = the built report): DevExpress's DocumentPreviewControl under the
    /// project's name.
    /// </summary>
    public class CustomDocumentPreviewControl : DevExpress.Xpf.Printing.DocumentPreviewControl
    {
    }
}
