// The part of J3Main.Properties.Resources that the designer parts lack: the resource manager
// (over the embedded J3Main.Properties.Resources.resources) and the culture it looks up.
namespace J3Main.Properties {
    using System.Globalization;
    using System.Resources;

    public partial class Resources {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources() {
        }

        public static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("J3Main.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
