// ModDBKey: USB 락키(USB key login) 확인. Written from its callers (GMod.WindowLoadedCommon, MdiChildCommon.LoadedCommon).
// Device stand-in: the USB lock key and its driver library are a device that is not rebuilt, so no key
// device is present here. CheckUsbLockYn finds no key for the program and answers false, exactly as with
// the key unplugged: the callers show the key message and shut the program down. The check stays in force.
namespace J3Main.BaseClasses
{
    public static class ModDBKey
    {
        /// <summary>
        /// 꽂혀 있는 USB 락키들의 프로그램 번호: 키 장치가 없으니 빈 목록.
        /// </summary>
        private static int[] GetPresentKeyPgmNos()
        {
            return new int[0];
        }

        /// <summary>
        /// 프로그램 번호(_iPgmNo)의 USB 락키가 꽂혀 있으면 true.
        /// </summary>
        public static bool CheckUsbLockYn(int _iPgmNo)
        {
            return System.Array.IndexOf(GetPresentKeyPgmNos(), _iPgmNo) >= 0;
        }
    }
}
