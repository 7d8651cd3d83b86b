// ModDBKey: USB 락키(USB key login) 확인. Written from its callers (GMod.WindowLoadedCommon, MdiChildCommon.LoadedCommon).
// The key's driver library is not part of this build (no registry serves it), so no key answers here:
// the check fails as it does when the key is not plugged in, and the callers shut the program down.
namespace J3Main.BaseClasses
{
    public static class ModDBKey
    {
        /// <summary>
        /// 프로그램 번호(_iPgmNo)의 USB 락키가 꽂혀 있으면 true.
        /// </summary>
        public static bool CheckUsbLockYn(int _iPgmNo)
        {
            return false;
        }
    }
}
