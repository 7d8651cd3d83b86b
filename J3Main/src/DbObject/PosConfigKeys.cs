namespace J3Main.DbObject
{
    /// <summary>
    /// Keys of the POS window's form settings (the POS setup window's m_cfgForm, a UserConfig of the
    /// POS form). Each key is the text the POS setup window writes (SetMain: m_cfgForm.SetValue("POS_...")).
    /// </summary>
    public static class SettingsFormPosConfigs
    {
        public const string POS_삭제시묻지않기 = "POS_삭제시묻지않기";
        public const string POS_신규등록시묻지않기 = "POS_신규등록시묻지않기";
        public const string POS_재고보기 = "POS_재고보기";
        public const string POS_합계보기 = "POS_합계보기";
        public const string POS_카드결제로그남김 = "POS_카드결제로그남김";
        public const string POS_할인금액계산 = "POS_할인금액계산";
        public const string POS_미수금숨김 = "POS_미수금숨김";
        public const string POS_고객표시화면포인트표시 = "POS_고객표시화면포인트표시";
        public const string POS_고객표시화면광고숨김 = "POS_고객표시화면광고숨김";
        public const string POS_현금통장결제시받은금액자동입력 = "POS_현금통장결제시받은금액자동입력";
        public const string POS_입금액미수금포함 = "POS_입금액미수금포함";
    }

    /// <summary>
    /// Keys of the POS settings kept in the shared store (GVar.ConfigDB), as the POS setup window writes them.
    /// </summary>
    public static class Configs
    {
        /// <summary>Quick customer kept per PC (True) rather than shared.</summary>
        public const string POS_CCODE_SET = "POS_CCODE_SET";
        /// <summary>No points for the quick customer.</summary>
        public const string POS_CCODE_NO_PT = "POS_CCODE_NO_PT";
        /// <summary>Save the tax slip with the POS sale.</summary>
        public const string POS_SAVE_TAX = "POS_SAVE_TAX";
    }
}
