// MjWpfControls.Properties.Resources: the texts the controls show (print preview, Korean DevExpress localizers) and the culture they are looked up in.
namespace MjWpfControls.Properties {
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Each text is a static property that looks itself up by its own name as the key. Nothing is
    /// cached, so every read reflects the current Culture.
    /// </summary>
    public class Resources {
        /// <summary>
        /// Created on first use and then reused for all lookups.
        /// </summary>
        private static ResourceManager resourceMan;
        /// <summary>
        /// Null until set. A ResourceManager given a null culture looks strings up in the thread's
        /// current UI culture.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// All members are static, so no instance is ever needed.
        /// </summary>
        internal Resources() {
        }

        public static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    // The base name must match the resource embedded in this assembly. If it does
                    // not, lookups throw MissingManifestResourceException instead of returning
                    // text.
                    resourceMan = new ResourceManager("MjWpfControls.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>Culture the texts are looked up in (the program sets it from its language setting).</summary>
        public static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // A new culture affects only later reads. Texts already handed to controls keep
                // the old language until they are read again.
                resourceCulture = value;
            }
        }

        public static string Print {
            get {
                // GetString falls back from the given culture through its parents to the neutral
                // resources. It returns null only if the key is missing everywhere.
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }

        public static string PrintScale {
            get {
                return ResourceManager.GetString("PrintScale", resourceCulture);
            }
        }

        /// <summary>
        /// Like every other text, this is read fresh on each access, so a control that reads it
        /// after Culture changes gets the new language.
        /// </summary>
        public static string GridGroupPanelText {
            get {
                return ResourceManager.GetString("GridGroupPanelText", resourceCulture);
            }
        }

        public static string ColumnChooserCaption {
            get {
                return ResourceManager.GetString("ColumnChooserCaption", resourceCulture);
            }
        }

        public static string MenuColumnSortAscending {
            get {
                return ResourceManager.GetString("MenuColumnSortAscending", resourceCulture);
            }
        }

        public static string MenuColumnSortDescending {
            get {
                return ResourceManager.GetString("MenuColumnSortDescending", resourceCulture);
            }
        }

        public static string MenuColumnClearSorting {
            get {
                return ResourceManager.GetString("MenuColumnClearSorting", resourceCulture);
            }
        }

        public static string MenuColumnShowColumnChooser {
            get {
                return ResourceManager.GetString("MenuColumnShowColumnChooser", resourceCulture);
            }
        }

        public static string MenuColumnBestFit {
            get {
                return ResourceManager.GetString("MenuColumnBestFit", resourceCulture);
            }
        }

        public static string MenuItemClose {
            get {
                return ResourceManager.GetString("MenuItemClose", resourceCulture);
            }
        }

        public static string MenuItemHide {
            get {
                return ResourceManager.GetString("MenuItemHide", resourceCulture);
            }
        }

        public static string MenuItemFloating {
            get {
                return ResourceManager.GetString("MenuItemFloating", resourceCulture);
            }
        }

        public static string MenuItemDockable {
            get {
                return ResourceManager.GetString("MenuItemDockable", resourceCulture);
            }
        }

        public static string MenuItemAutoHide {
            get {
                return ResourceManager.GetString("MenuItemAutoHide", resourceCulture);
            }
        }

        public static string PrintDirect {
            get {
                return ResourceManager.GetString("PrintDirect", resourceCulture);
            }
        }

        public static string PageSetup {
            get {
                return ResourceManager.GetString("PageSetup", resourceCulture);
            }
        }

        public static string Zoom {
            get {
                return ResourceManager.GetString("Zoom", resourceCulture);
            }
        }

        public static string ExportFile {
            get {
                return ResourceManager.GetString("ExportFile", resourceCulture);
            }
        }

        /// <summary>
        /// This is the last text. Each new text needs its key added to the resources under exactly
        /// the property's name, or the getter returns null.
        /// </summary>
        public static string ShowOnlySubTotal {
            get {
                return ResourceManager.GetString("ShowOnlySubTotal", resourceCulture);
            }
        }
    }
}
