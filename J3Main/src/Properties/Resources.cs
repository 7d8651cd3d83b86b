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

        // The voice files (MP3) of the scan and POS guidance are not in the sources: each is a blank
        // placeholder, one silent MPEG-1 Layer III frame (128 kbps, 44.1 kHz).
        private static byte[] BlankMp3 {
            get {
                byte[] frame = new byte[417];
                frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90; frame[3] = 0xC0;
                return frame;
            }
        }

        public static byte[] 송장스캔_미등록송장 => BlankMp3;
        public static byte[] 송장스캔_이미확정된송장입니다 => BlankMp3;
        public static byte[] 송장스캔_취소된송장입니다 => BlankMp3;
        public static byte[] 송장검수_확정완료 => BlankMp3;
        public static byte[] 상품스캔_비프 => BlankMp3;
        public static byte[] 상품스캔_불일치 => BlankMp3;
        public static byte[] 상품스캔_초과 => BlankMp3;
        public static byte[] 상품스캔_먼저송장번호를스캔하세요 => BlankMp3;
        public static byte[] 감사합니다고객님놓고가신물건이없는지확인해주세요교환환불은영수증결제카드지참후7일이내에가능합니다 => BlankMp3;
        public static byte[] 결제가완료되었습니다카드를제거해주세요 => BlankMp3;
        public static byte[] 결제가완료되었습니다카드를제거해주세요감사합니다고객님놓고가신물건이없는지확인해주세요교환환불은영수증결제카드지참후7일이내에가능합니다 => BlankMp3;
        public static byte[] 결제가완료되었습니다카드를제거해주세요감사합니다고객님놓고가신물건이없는지확인해주세요교환환불은영수증결제카드지참후7일이내에가능합니다_2 => BlankMp3;
        public static byte[] 결제중입니다카드를제거하지마세요 => BlankMp3;
        public static byte[] 등록된상품의수량과금액을확인해주세요 => BlankMp3;
        public static byte[] 상품을스캔하신후상품내려놓는곳에위치시켜주십시오 => BlankMp3;
    }
}
