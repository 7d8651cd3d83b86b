// The part of CallaVel.Properties.Resources that the designer parts lack: the resource manager
// (over the embedded CallaVel.Properties.Resources.resources) and the culture it looks up.
namespace CallaVel.Properties {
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
                    resourceMan = new ResourceManager("CallaVel.Properties.Resources", typeof(Resources).Assembly);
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
