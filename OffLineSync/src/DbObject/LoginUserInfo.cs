/*
 * Holds a logged-in user's identity, office, storehouse and admin flags, with string forms of the
 * two numeric codes.
 */
namespace J3Main.DbObject
{
    internal class LoginUserInfo
    {
        public int UserCode { get; set; }

        public string UserName { get; set; }

        public string UserID { get; set; }

        public int OfficeCode { get; set; }
        /// <summary>
        /// Recomputed from OfficeCode on each read, so it always matches the current value.
        /// </summary>
        public string OfficeCodeStr { get { return OfficeCode.ToString(); } }

        public string OfficeName { get; set; }

        public int StoreHouseCode { get; set; }
        public string StoreHouseCodeStr { get { return StoreHouseCode.ToString(); } }

        public string StoreHouseName { get; set; }

        public bool IsAdmin { get; set; }

        public bool IsOfficeAdmin { get; set; }

        /// <summary>
        /// Set on its own, not derived from IsAdmin or IsOfficeAdmin.
        /// </summary>
        public bool IsAdminOrOfficeAdmin { get; set; }
    }
}
