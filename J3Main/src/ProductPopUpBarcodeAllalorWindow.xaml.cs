/*
 * Collects up to twenty barcodes in each of three groups (Pce, Box and Bowl) from a grid of text
 * boxes and hands them back to the caller through read-only properties. The constructor fetches a
 * per-window config object, which Window_Loaded and Window_Closing then pass to the shared GMod
 * helpers. On load, every visible text box gets the same length limit, and the Bowl column is
 * either limited too or collapsed to zero width, depending on GVar.IsBowlUse. btnSBcode_Click
 * copies all sixty boxes into fields, sets DialogResult to true and closes, so the Result
 * properties hold input only after ShowDialog has returned true.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using System.ComponentModel;
using System.Windows;

namespace J3Main
{
    public partial class ProductPopUpBarcodeAllalorWindow : Window
    {
        /// <summary>
        /// Set once in the constructor and handed to both GMod.WindowLoadedCommon and
        /// GMod.WindowClosingCommon, so the same instance serves the load and close paths; it is
        /// assigned before the window can load.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Applied as MaxLength to every text box in Window_Loaded, so changing this one value
        /// changes the limit for all groups at once; a WPF TextBox MaxLength limits user input but
        /// not text assigned from code.
        /// </summary>
        const int BARCODE_MAX_LENGTH = 60;

        /// <summary>
        /// Snapshot of the txtSPce boxes, where suffix N maps to box N; these fields are written
        /// only in btnSBcode_Click, so they stay null if the window closes any other way.
        /// </summary>
        private string m_Pce_bcode1;
        private string m_Pce_bcode2;
        private string m_Pce_bcode3;
        private string m_Pce_bcode4;
        private string m_Pce_bcode5;
        private string m_Pce_bcode6;
        private string m_Pce_bcode7;
        private string m_Pce_bcode8;
        private string m_Pce_bcode9;
        private string m_Pce_bcode10;
        private string m_Pce_bcode11;
        private string m_Pce_bcode12;
        private string m_Pce_bcode13;
        private string m_Pce_bcode14;
        private string m_Pce_bcode15;
        private string m_Pce_bcode16;
        private string m_Pce_bcode17;
        private string m_Pce_bcode18;
        private string m_Pce_bcode19;
        private string m_Pce_bcode20;

        /// <summary>
        /// Snapshot of the txtSBox boxes, filled by the same click handler and null until it runs.
        /// </summary>
        private string m_Box_bcode1;
        private string m_Box_bcode2;
        private string m_Box_bcode3;
        private string m_Box_bcode4;
        private string m_Box_bcode5;
        private string m_Box_bcode6;
        private string m_Box_bcode7;
        private string m_Box_bcode8;
        private string m_Box_bcode9;
        private string m_Box_bcode10;
        private string m_Box_bcode11;
        private string m_Box_bcode12;
        private string m_Box_bcode13;
        private string m_Box_bcode14;
        private string m_Box_bcode15;
        private string m_Box_bcode16;
        private string m_Box_bcode17;
        private string m_Box_bcode18;
        private string m_Box_bcode19;
        private string m_Box_bcode20;

        /// <summary>
        /// Snapshot of the txtSBowl boxes; the click handler copies them even when GVar.IsBowlUse
        /// is false and the column is hidden, so with bowls off they carry whatever the hidden
        /// boxes hold.
        /// </summary>
        private string m_Bowl_bcode1;
        private string m_Bowl_bcode2;
        private string m_Bowl_bcode3;
        private string m_Bowl_bcode4;
        private string m_Bowl_bcode5;
        private string m_Bowl_bcode6;
        private string m_Bowl_bcode7;
        private string m_Bowl_bcode8;
        private string m_Bowl_bcode9;
        private string m_Bowl_bcode10;
        private string m_Bowl_bcode11;
        private string m_Bowl_bcode12;
        private string m_Bowl_bcode13;
        private string m_Bowl_bcode14;
        private string m_Bowl_bcode15;
        private string m_Bowl_bcode16;
        private string m_Bowl_bcode17;
        private string m_Bowl_bcode18;
        private string m_Bowl_bcode19;
        private string m_Bowl_bcode20;

        /// <summary>
        /// Getter-only views over the fields, so a caller cannot prefill the dialog through them;
        /// read them only after ShowDialog returns true, otherwise they are null.
        /// </summary>
        public string ResultPce_bcode1 { get { return m_Pce_bcode1; } }
        public string ResultPce_bcode2 { get { return m_Pce_bcode2; } }
        public string ResultPce_bcode3 { get { return m_Pce_bcode3; } }
        public string ResultPce_bcode4 { get { return m_Pce_bcode4; } }
        public string ResultPce_bcode5 { get { return m_Pce_bcode5; } }
        public string ResultPce_bcode6 { get { return m_Pce_bcode6; } }
        public string ResultPce_bcode7 { get { return m_Pce_bcode7; } }
        public string ResultPce_bcode8 { get { return m_Pce_bcode8; } }
        public string ResultPce_bcode9 { get { return m_Pce_bcode9; } }
        public string ResultPce_bcode10 { get { return m_Pce_bcode10; } }
        public string ResultPce_bcode11 { get { return m_Pce_bcode11; } }
        public string ResultPce_bcode12 { get { return m_Pce_bcode12; } }
        public string ResultPce_bcode13 { get { return m_Pce_bcode13; } }
        public string ResultPce_bcode14 { get { return m_Pce_bcode14; } }
        public string ResultPce_bcode15 { get { return m_Pce_bcode15; } }
        public string ResultPce_bcode16 { get { return m_Pce_bcode16; } }
        public string ResultPce_bcode17 { get { return m_Pce_bcode17; } }
        public string ResultPce_bcode18 { get { return m_Pce_bcode18; } }
        public string ResultPce_bcode19 { get { return m_Pce_bcode19; } }
        public string ResultPce_bcode20 { get { return m_Pce_bcode20; } }

        /// <summary>
        /// Same pattern for the Box group; the names here have no underscore after Result, unlike
        /// the Bowl group below.
        /// </summary>
        public string ResultBox_bcode1 { get { return m_Box_bcode1; } }
        public string ResultBox_bcode2 { get { return m_Box_bcode2; } }
        public string ResultBox_bcode3 { get { return m_Box_bcode3; } }
        public string ResultBox_bcode4 { get { return m_Box_bcode4; } }
        public string ResultBox_bcode5 { get { return m_Box_bcode5; } }
        public string ResultBox_bcode6 { get { return m_Box_bcode6; } }
        public string ResultBox_bcode7 { get { return m_Box_bcode7; } }
        public string ResultBox_bcode8 { get { return m_Box_bcode8; } }
        public string ResultBox_bcode9 { get { return m_Box_bcode9; } }
        public string ResultBox_bcode10 { get { return m_Box_bcode10; } }
        public string ResultBox_bcode11 { get { return m_Box_bcode11; } }
        public string ResultBox_bcode12 { get { return m_Box_bcode12; } }
        public string ResultBox_bcode13 { get { return m_Box_bcode13; } }
        public string ResultBox_bcode14 { get { return m_Box_bcode14; } }
        public string ResultBox_bcode15 { get { return m_Box_bcode15; } }
        public string ResultBox_bcode16 { get { return m_Box_bcode16; } }
        public string ResultBox_bcode17 { get { return m_Box_bcode17; } }
        public string ResultBox_bcode18 { get { return m_Box_bcode18; } }
        public string ResultBox_bcode19 { get { return m_Box_bcode19; } }
        public string ResultBox_bcode20 { get { return m_Box_bcode20; } }

        /// <summary>
        /// Bowl results use the Result_Bowl_bcodeN spelling, which differs from the other two
        /// groups and must be matched exactly by callers.
        /// </summary>
        public string Result_Bowl_bcode1 { get { return m_Bowl_bcode1; } }
        public string Result_Bowl_bcode2 { get { return m_Bowl_bcode2; } }
        public string Result_Bowl_bcode3 { get { return m_Bowl_bcode3; } }
        public string Result_Bowl_bcode4 { get { return m_Bowl_bcode4; } }
        public string Result_Bowl_bcode5 { get { return m_Bowl_bcode5; } }
        public string Result_Bowl_bcode6 { get { return m_Bowl_bcode6; } }
        public string Result_Bowl_bcode7 { get { return m_Bowl_bcode7; } }
        public string Result_Bowl_bcode8 { get { return m_Bowl_bcode8; } }
        public string Result_Bowl_bcode9 { get { return m_Bowl_bcode9; } }
        public string Result_Bowl_bcode10 { get { return m_Bowl_bcode10; } }
        public string Result_Bowl_bcode11 { get { return m_Bowl_bcode11; } }
        public string Result_Bowl_bcode12 { get { return m_Bowl_bcode12; } }
        public string Result_Bowl_bcode13 { get { return m_Bowl_bcode13; } }
        public string Result_Bowl_bcode14 { get { return m_Bowl_bcode14; } }
        public string Result_Bowl_bcode15 { get { return m_Bowl_bcode15; } }
        public string Result_Bowl_bcode16 { get { return m_Bowl_bcode16; } }
        public string Result_Bowl_bcode17 { get { return m_Bowl_bcode17; } }
        public string Result_Bowl_bcode18 { get { return m_Bowl_bcode18; } }
        public string Result_Bowl_bcode19 { get { return m_Bowl_bcode19; } }
        public string Result_Bowl_bcode20 { get { return m_Bowl_bcode20; } }

        /// <summary>
        /// InitializeComponent has to run first so the named text boxes and cdf_bowl exist before
        /// any handler touches them. The config key comes from GetType().Name, so a subclass would
        /// get config stored under its own name rather than this one.
        /// </summary>
        public ProductPopUpBarcodeAllalorWindow()
        {
            InitializeComponent();
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        /// <summary>
        /// Runs once the controls are laid out. If the common load helper reports failure, the
        /// window closes before any limit is set, and because DialogResult was never set,
        /// ShowDialog returns false to the caller.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                // Returning right after Close keeps the rest of the method from configuring
                // controls on a window that is already closing.
                return;
            }

            // The Pce and Box groups are limited unconditionally because their columns are always
            // shown.
            txtSPce_bcode1.MaxLength = BARCODE_MAX_LENGTH; 
            txtSPce_bcode2.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode3.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode4.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode5.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode6.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode7.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode8.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode9.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode10.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode11.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode12.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode13.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode14.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode15.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode16.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode17.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode18.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode19.MaxLength = BARCODE_MAX_LENGTH;
            txtSPce_bcode20.MaxLength = BARCODE_MAX_LENGTH;
             
            txtSBox_bcode1.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode2.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode3.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode4.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode5.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode6.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode7.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode8.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode9.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode10.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode11.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode12.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode13.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode14.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode15.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode16.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode17.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode18.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode19.MaxLength = BARCODE_MAX_LENGTH;
            txtSBox_bcode20.MaxLength = BARCODE_MAX_LENGTH;
             
            // Bowl boxes get the limit only when bowls are in use; in the other branch they keep
            // whatever MaxLength the markup gives them.
            if (GVar.IsBowlUse) 
            {
                txtSBowl_bcode1.MaxLength = BARCODE_MAX_LENGTH; 
                txtSBowl_bcode2.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode3.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode4.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode5.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode6.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode7.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode8.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode9.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode10.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode11.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode12.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode13.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode14.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode15.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode16.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode17.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode18.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode19.MaxLength = BARCODE_MAX_LENGTH;
                txtSBowl_bcode20.MaxLength = BARCODE_MAX_LENGTH;
            } 
            else 
            {
                // Collapsing the column to zero width hides it without removing the controls. This
                // matters because btnSBcode_Click reads every txtSBowl box unconditionally, so
                // deleting them from the markup would break that handler.
                cdf_bowl.Width = new System.Windows.GridLength(0);
            }

        }


        /// <summary>
        /// Runs on every close path, including the Close calls in Window_Loaded and
        /// btnSBcode_Click, so the common closing helper always receives m_cfgForm; e.Cancel is
        /// never set here.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// Takes each box's Text as is, with no trimming, validation or duplicate check. An empty
        /// box yields whatever its Text holds, and a box filled from code can exceed
        /// BARCODE_MAX_LENGTH, because MaxLength does not apply to text set programmatically.
        /// </summary>
        private void btnSBcode_Click(object sender, RoutedEventArgs e)
        {
            
            
            // Pce boxes 1 to 20 go to the fields with the same suffix; a mismatch here would
            // silently swap barcodes in the results.
            m_Pce_bcode1 = txtSPce_bcode1.Text; 
            m_Pce_bcode2 = txtSPce_bcode2.Text;
            m_Pce_bcode3 = txtSPce_bcode3.Text;
            m_Pce_bcode4 = txtSPce_bcode4.Text;
            m_Pce_bcode5 = txtSPce_bcode5.Text;
            m_Pce_bcode6 = txtSPce_bcode6.Text;
            m_Pce_bcode7 = txtSPce_bcode7.Text;
            m_Pce_bcode8 = txtSPce_bcode8.Text;
            m_Pce_bcode9 = txtSPce_bcode9.Text;
            m_Pce_bcode10 = txtSPce_bcode10.Text;
            m_Pce_bcode11 = txtSPce_bcode11.Text;
            m_Pce_bcode12 = txtSPce_bcode12.Text;
            m_Pce_bcode13 = txtSPce_bcode13.Text;
            m_Pce_bcode14 = txtSPce_bcode14.Text;
            m_Pce_bcode15 = txtSPce_bcode15.Text;
            m_Pce_bcode16 = txtSPce_bcode16.Text;
            m_Pce_bcode17 = txtSPce_bcode17.Text;
            m_Pce_bcode18 = txtSPce_bcode18.Text;
            m_Pce_bcode19 = txtSPce_bcode19.Text;
            m_Pce_bcode20 = txtSPce_bcode20.Text;

            // Box group copied the same way, suffix to suffix.
            m_Box_bcode1 = txtSBox_bcode1.Text; 
            m_Box_bcode2 = txtSBox_bcode2.Text;
            m_Box_bcode3 = txtSBox_bcode3.Text;
            m_Box_bcode4 = txtSBox_bcode4.Text;
            m_Box_bcode5 = txtSBox_bcode5.Text;
            m_Box_bcode6 = txtSBox_bcode6.Text;
            m_Box_bcode7 = txtSBox_bcode7.Text;
            m_Box_bcode8 = txtSBox_bcode8.Text;
            m_Box_bcode9 = txtSBox_bcode9.Text;
            m_Box_bcode10 = txtSBox_bcode10.Text;
            m_Box_bcode11 = txtSBox_bcode11.Text;
            m_Box_bcode12 = txtSBox_bcode12.Text;
            m_Box_bcode13 = txtSBox_bcode13.Text;
            m_Box_bcode14 = txtSBox_bcode14.Text;
            m_Box_bcode15 = txtSBox_bcode15.Text;
            m_Box_bcode16 = txtSBox_bcode16.Text;
            m_Box_bcode17 = txtSBox_bcode17.Text;
            m_Box_bcode18 = txtSBox_bcode18.Text;
            m_Box_bcode19 = txtSBox_bcode19.Text;
            m_Box_bcode20 = txtSBox_bcode20.Text;

            // Bowl group copied regardless of GVar.IsBowlUse, so the column hidden in
            // Window_Loaded still feeds these fields.
            m_Bowl_bcode1 = txtSBowl_bcode1.Text; 
            m_Bowl_bcode2 = txtSBowl_bcode2.Text;
            m_Bowl_bcode3 = txtSBowl_bcode3.Text;
            m_Bowl_bcode4 = txtSBowl_bcode4.Text;
            m_Bowl_bcode5 = txtSBowl_bcode5.Text;
            m_Bowl_bcode6 = txtSBowl_bcode6.Text;
            m_Bowl_bcode7 = txtSBowl_bcode7.Text;
            m_Bowl_bcode8 = txtSBowl_bcode8.Text;
            m_Bowl_bcode9 = txtSBowl_bcode9.Text;
            m_Bowl_bcode10 = txtSBowl_bcode10.Text;
            m_Bowl_bcode11 = txtSBowl_bcode11.Text;
            m_Bowl_bcode12 = txtSBowl_bcode12.Text;
            m_Bowl_bcode13 = txtSBowl_bcode13.Text;
            m_Bowl_bcode14 = txtSBowl_bcode14.Text;
            m_Bowl_bcode15 = txtSBowl_bcode15.Text;
            m_Bowl_bcode16 = txtSBowl_bcode16.Text;
            m_Bowl_bcode17 = txtSBowl_bcode17.Text;
            m_Bowl_bcode18 = txtSBowl_bcode18.Text;
            m_Bowl_bcode19 = txtSBowl_bcode19.Text;
            m_Bowl_bcode20 = txtSBowl_bcode20.Text;

            // Setting DialogResult is what makes ShowDialog return true; it throws
            // InvalidOperationException if the window was opened with Show instead of ShowDialog,
            // so this dialog must be shown modally.
            DialogResult = true;
            // On a modal window, setting DialogResult already starts the close; either way,
            // Window_Closing then runs and saves through the common helper.
            this.Close();
        }
    }
}
