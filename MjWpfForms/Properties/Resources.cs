// MjWpfForms.Properties.Resources: the texts the dialogs show and the culture they are looked up in.
namespace MjWpfForms.Properties {
    using System.Globalization;
    using System.Resources;

    public class Resources {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources() {
        }

        public static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("MjWpfForms.Properties.Resources", typeof(Resources).Assembly);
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
                resourceCulture = value;
            }
        }

        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }

        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        public static string FindSetupTitle {
            get {
                return ResourceManager.GetString("FindSetupTitle", resourceCulture);
            }
        }

        public static string ZipCodeTitle {
            get {
                return ResourceManager.GetString("ZipCodeTitle", resourceCulture);
            }
        }

        public static string ZipCode {
            get {
                return ResourceManager.GetString("ZipCode", resourceCulture);
            }
        }

        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }

        public static string AddressDetail {
            get {
                return ResourceManager.GetString("AddressDetail", resourceCulture);
            }
        }

        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }

        public static string UpdateTitle {
            get {
                return ResourceManager.GetString("UpdateTitle", resourceCulture);
            }
        }

        public static string UpdateReady {
            get {
                return ResourceManager.GetString("UpdateReady", resourceCulture);
            }
        }

        public static string UpdateDownloading {
            get {
                return ResourceManager.GetString("UpdateDownloading", resourceCulture);
            }
        }

        public static string UpdateFailed {
            get {
                return ResourceManager.GetString("UpdateFailed", resourceCulture);
            }
        }

        public static string PhpBridgeUnavailable {
            get {
                return ResourceManager.GetString("PhpBridgeUnavailable", resourceCulture);
            }
        }

        public static string EmailTitle {
            get {
                return ResourceManager.GetString("EmailTitle", resourceCulture);
            }
        }

        public static string EmailTo {
            get {
                return ResourceManager.GetString("EmailTo", resourceCulture);
            }
        }

        public static string EmailCc {
            get {
                return ResourceManager.GetString("EmailCc", resourceCulture);
            }
        }

        public static string EmailSubject {
            get {
                return ResourceManager.GetString("EmailSubject", resourceCulture);
            }
        }

        public static string EmailBody {
            get {
                return ResourceManager.GetString("EmailBody", resourceCulture);
            }
        }

        public static string EmailAttach {
            get {
                return ResourceManager.GetString("EmailAttach", resourceCulture);
            }
        }

        public static string EmailSend {
            get {
                return ResourceManager.GetString("EmailSend", resourceCulture);
            }
        }

        public static string EmailNotSetUp {
            get {
                return ResourceManager.GetString("EmailNotSetUp", resourceCulture);
            }
        }

        public static string EmailTooLarge {
            get {
                return ResourceManager.GetString("EmailTooLarge", resourceCulture);
            }
        }

        public static string EmailSent {
            get {
                return ResourceManager.GetString("EmailSent", resourceCulture);
            }
        }

        public static string EmailFailed {
            get {
                return ResourceManager.GetString("EmailFailed", resourceCulture);
            }
        }

        public static string Moment {
            get {
                return ResourceManager.GetString("Moment", resourceCulture);
            }
        }

        public static string EmailAddress {
            get {
                return ResourceManager.GetString("EmailAddress", resourceCulture);
            }
        }

        public static string EmailResult {
            get {
                return ResourceManager.GetString("EmailResult", resourceCulture);
            }
        }

        public static string FaxTitle {
            get {
                return ResourceManager.GetString("FaxTitle", resourceCulture);
            }
        }

        public static string FaxNo {
            get {
                return ResourceManager.GetString("FaxNo", resourceCulture);
            }
        }

        public static string FaxNone {
            get {
                return ResourceManager.GetString("FaxNone", resourceCulture);
            }
        }

        public static string FaxFrom {
            get {
                return ResourceManager.GetString("FaxFrom", resourceCulture);
            }
        }

        public static string FaxPoint {
            get {
                return ResourceManager.GetString("FaxPoint", resourceCulture);
            }
        }
    }
}
