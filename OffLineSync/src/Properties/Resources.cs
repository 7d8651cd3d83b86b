// The rest of J3Main.Properties.Resources that the designer parts don't hold: the resource manager, the culture
// and the strings this program uses that they have no property for. The texts are in Resources.resx beside this file.
namespace J3Main.Properties {
    
    public partial class Resources {
        
        /// <summary>
        /// Created on the first read of ResourceManager and then kept for the life of the process,
        /// so every string property below shares one ResourceManager.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Stays null unless Culture is set. A null culture makes ResourceManager.GetString use the
        /// current UI culture of the calling thread.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The constructor is internal, so code outside the assembly cannot create an instance.
        /// Every member of this class is static and is used without an instance.
        /// </summary>
        internal Resources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The ResourceManager is built only while the field is still null, so the
                // resources are located once. The base name must match the embedded resource name
                // exactly. If it does not, every lookup throws MissingManifestResourceException.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // typeof(Resources).Assembly names the assembly whose embedded resources are
                    // searched.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("J3Main.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Culture reads and writes one static field, so a value set here changes the language of
        /// every later lookup in this class, on every thread.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Each getter looks its key up again on every read, so a new Culture takes effect at once.
        /// The getter returns null when the key is absent from the resources for both the chosen
        /// culture and the neutral culture.
        /// </summary>
        public static string Str00340 {
            get {
                // The key is the property name written as a literal. Renaming the property leaves
                // the key as it was, and the resx entry must keep that same key.
                return ResourceManager.GetString("Str00340", resourceCulture);
            }
        }
        
        public static string Str00705 {
            get {
                return ResourceManager.GetString("Str00705", resourceCulture);
            }
        }
        
        public static string Str00776 {
            get {
                return ResourceManager.GetString("Str00776", resourceCulture);
            }
        }
        
        public static string Str00835 {
            get {
                return ResourceManager.GetString("Str00835", resourceCulture);
            }
        }
        
        public static string Str00944 {
            get {
                return ResourceManager.GetString("Str00944", resourceCulture);
            }
        }
        
        public static string Str00984 {
            get {
                return ResourceManager.GetString("Str00984", resourceCulture);
            }
        }
        
        public static string Str01298 {
            get {
                return ResourceManager.GetString("Str01298", resourceCulture);
            }
        }
        
        public static string Str01333 {
            get {
                return ResourceManager.GetString("Str01333", resourceCulture);
            }
        }
        
        public static string Str01433 {
            get {
                return ResourceManager.GetString("Str01433", resourceCulture);
            }
        }
        
        public static string Str01781 {
            get {
                return ResourceManager.GetString("Str01781", resourceCulture);
            }
        }
        
        public static string Str01866 {
            get {
                return ResourceManager.GetString("Str01866", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the getters above, this one reads a single key and caches nothing, so two reads can
        /// return different text if Culture changes between them.
        /// </summary>
        public static string Str02096 {
            get {
                return ResourceManager.GetString("Str02096", resourceCulture);
            }
        }
        
        public static string Str02113 {
            get {
                return ResourceManager.GetString("Str02113", resourceCulture);
            }
        }
        
        public static string Str02436 {
            get {
                return ResourceManager.GetString("Str02436", resourceCulture);
            }
        }
        
        public static string Str03740 {
            get {
                return ResourceManager.GetString("Str03740", resourceCulture);
            }
        }
        
        public static string Str03802 {
            get {
                return ResourceManager.GetString("Str03802", resourceCulture);
            }
        }
        
        /// <summary>
        /// Str03816 through Str03824 have gaps in their numbering. Each getter asks only for its
        /// own key, and nothing checks that the whole range exists.
        /// </summary>
        public static string Str03816 {
            get {
                return ResourceManager.GetString("Str03816", resourceCulture);
            }
        }
        
        public static string Str03817 {
            get {
                return ResourceManager.GetString("Str03817", resourceCulture);
            }
        }
        
        public static string Str03818 {
            get {
                return ResourceManager.GetString("Str03818", resourceCulture);
            }
        }
        
        public static string Str03821 {
            get {
                return ResourceManager.GetString("Str03821", resourceCulture);
            }
        }
        
        public static string Str03822 {
            get {
                return ResourceManager.GetString("Str03822", resourceCulture);
            }
        }
        
        public static string Str03823 {
            get {
                return ResourceManager.GetString("Str03823", resourceCulture);
            }
        }
        
        public static string Str03824 {
            get {
                return ResourceManager.GetString("Str03824", resourceCulture);
            }
        }
        
        public static string Str03864 {
            get {
                return ResourceManager.GetString("Str03864", resourceCulture);
            }
        }
        
        public static string Str03866 {
            get {
                return ResourceManager.GetString("Str03866", resourceCulture);
            }
        }
        
        public static string Str04030 {
            get {
                return ResourceManager.GetString("Str04030", resourceCulture);
            }
        }
        
        /// <summary>
        /// The keys Str04552 to Str04558 are looked up one at a time. A missing entry yields null
        /// for that property only and does not throw.
        /// </summary>
        public static string Str04552 {
            get {
                return ResourceManager.GetString("Str04552", resourceCulture);
            }
        }
        
        public static string Str04553 {
            get {
                return ResourceManager.GetString("Str04553", resourceCulture);
            }
        }
        
        public static string Str04554 {
            get {
                return ResourceManager.GetString("Str04554", resourceCulture);
            }
        }
        
        public static string Str04555 {
            get {
                return ResourceManager.GetString("Str04555", resourceCulture);
            }
        }
        
        public static string Str04556 {
            get {
                return ResourceManager.GetString("Str04556", resourceCulture);
            }
        }
        
        public static string Str04557 {
            get {
                return ResourceManager.GetString("Str04557", resourceCulture);
            }
        }
        
        public static string Str04558 {
            get {
                return ResourceManager.GetString("Str04558", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Str066xx getters follow the same pattern: one GetString call per read, using
        /// resourceCulture as it is at that moment.
        /// </summary>
        public static string Str06668 {
            get {
                return ResourceManager.GetString("Str06668", resourceCulture);
            }
        }
        
        public static string Str06669 {
            get {
                return ResourceManager.GetString("Str06669", resourceCulture);
            }
        }
        
        public static string Str06670 {
            get {
                return ResourceManager.GetString("Str06670", resourceCulture);
            }
        }
        
        public static string Str06672 {
            get {
                return ResourceManager.GetString("Str06672", resourceCulture);
            }
        }
        
        public static string Str06673 {
            get {
                return ResourceManager.GetString("Str06673", resourceCulture);
            }
        }
        
        public static string Str06674 {
            get {
                return ResourceManager.GetString("Str06674", resourceCulture);
            }
        }
        
        public static string Str06675 {
            get {
                return ResourceManager.GetString("Str06675", resourceCulture);
            }
        }
        
        public static string Str06677 {
            get {
                return ResourceManager.GetString("Str06677", resourceCulture);
            }
        }
        
        public static string Str06678 {
            get {
                return ResourceManager.GetString("Str06678", resourceCulture);
            }
        }
        
        public static string Str06679 {
            get {
                return ResourceManager.GetString("Str06679", resourceCulture);
            }
        }
        
        public static string Str06680 {
            get {
                return ResourceManager.GetString("Str06680", resourceCulture);
            }
        }
        
        public static string Str06682 {
            get {
                return ResourceManager.GetString("Str06682", resourceCulture);
            }
        }
        
        public static string Str06685 {
            get {
                return ResourceManager.GetString("Str06685", resourceCulture);
            }
        }
        
        public static string Str06686 {
            get {
                return ResourceManager.GetString("Str06686", resourceCulture);
            }
        }
        
        public static string Str06687 {
            get {
                return ResourceManager.GetString("Str06687", resourceCulture);
            }
        }
        
        /// <summary>
        /// Adding a string takes a resx entry plus a getter of this form whose literal key matches
        /// that entry.
        /// </summary>
        public static string Str07017 {
            get {
                return ResourceManager.GetString("Str07017", resourceCulture);
            }
        }
    }
}
