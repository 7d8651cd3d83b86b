// J3Main.Properties.Settings: the settings that J3Main reads, each with the default its code implies
// (user-scoped ones are saved to user.config; the application-scoped ones come from App.config).
namespace J3Main.Properties {
    using System.Configuration;

    internal sealed partial class Settings : ApplicationSettingsBase {
        /// <summary>
        /// A single instance is created when the class is first used and passed through
        /// ApplicationSettingsBase.Synchronized, which marks it synchronized so that access through
        /// its indexer is serialized across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Returns that shared instance; values assigned through it live only in memory until Save
        /// is called on it, Reload discards unsaved changes, and only user-scoped values are ever
        /// written.
        /// </summary>
        public static Settings Default {
            // The getter hands out the same object every time, so a change made through it is seen
            // by every caller in the process at once.
            get { return defaultInstance; }
        }

        /// <summary>
        /// Each property reads and writes through the base indexer with a key string equal to its
        /// own name; a key that matches no defined property throws
        /// SettingsPropertyNotFoundException at run time rather than failing to compile.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AppIntroSkip { get { return (bool)this["AppIntroSkip"]; } set { this["AppIntroSkip"] = value; } }
        /// <summary>
        /// When no stored value exists, the DefaultSettingValue text is converted to the property's
        /// type, so 'False' yields false and the getter's (bool) cast unboxes a real bool.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AppQuitSkip { get { return (bool)this["AppQuitSkip"]; } set { this["AppQuitSkip"] = value; } }
        /// <summary>
        /// BRegistration is a string whose default is the text '0', not a number; comparing it with
        /// 0 needs a parse or a text comparison.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public string BRegistration { get { return (string)this["BRegistration"]; } set { this["BRegistration"] = value; } }
        /// <summary>
        /// BScaleBarcode defaults to false and, being user-scoped, is kept per Windows user.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool BScaleBarcode { get { return (bool)this["BScaleBarcode"]; } set { this["BScaleBarcode"] = value; } }
        /// <summary>
        /// Barcode_BoxPort has an unnumbered key plus keys 0 to 5, each a separate setting; adding
        /// a further slot means a new property and key, since nothing here indexes them by number.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxPort { get { return (string)this["Barcode_BoxPort"]; } set { this["Barcode_BoxPort"] = value; } }
        /// <summary>
        /// Barcode_BoxPort0 through Barcode_BoxPort5 are separate keys from Barcode_BoxPort;
        /// setting one slot leaves the unnumbered key and the others unchanged.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxPort0 { get { return (string)this["Barcode_BoxPort0"]; } set { this["Barcode_BoxPort0"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxPort1 { get { return (string)this["Barcode_BoxPort1"]; } set { this["Barcode_BoxPort1"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxPort2 { get { return (string)this["Barcode_BoxPort2"]; } set { this["Barcode_BoxPort2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxPort3 { get { return (string)this["Barcode_BoxPort3"]; } set { this["Barcode_BoxPort3"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxPort4 { get { return (string)this["Barcode_BoxPort4"]; } set { this["Barcode_BoxPort4"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxPort5 { get { return (string)this["Barcode_BoxPort5"]; } set { this["Barcode_BoxPort5"] = value; } }
        /// <summary>
        /// Barcode_BoxRate mirrors the port keys one for one, unnumbered plus 0 to 5, and is also
        /// stored as text, so a numeric rate must be parsed before use.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxRate { get { return (string)this["Barcode_BoxRate"]; } set { this["Barcode_BoxRate"] = value; } }
        /// <summary>
        /// Barcode_BoxRate0 pairs with Barcode_BoxPort0 by number only; nothing in this class ties
        /// the two together beyond their names.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxRate0 { get { return (string)this["Barcode_BoxRate0"]; } set { this["Barcode_BoxRate0"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxRate1 { get { return (string)this["Barcode_BoxRate1"]; } set { this["Barcode_BoxRate1"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxRate2 { get { return (string)this["Barcode_BoxRate2"]; } set { this["Barcode_BoxRate2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxRate3 { get { return (string)this["Barcode_BoxRate3"]; } set { this["Barcode_BoxRate3"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxRate4 { get { return (string)this["Barcode_BoxRate4"]; } set { this["Barcode_BoxRate4"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Barcode_BoxRate5 { get { return (string)this["Barcode_BoxRate5"]; } set { this["Barcode_BoxRate5"] = value; } }
        /// <summary>
        /// CSLogin_SuccCnt is an int starting at 0 and CSLogin_SuccKey a string; they are stored
        /// independently, so changing one leaves the other as it was.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int CSLogin_SuccCnt { get { return (int)this["CSLogin_SuccCnt"]; } set { this["CSLogin_SuccCnt"] = value; } }
        /// <summary>
        /// CSLogin_SuccKey is stored as a plain string value with no conversion.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string CSLogin_SuccKey { get { return (string)this["CSLogin_SuccKey"]; } set { this["CSLogin_SuccKey"] = value; } }
        /// <summary>
        /// CentrexStatus and DCSStatus default to the literal text 'Off Line', with a space and
        /// these capitals, so an exact comparison with that text holds until another value is
        /// stored.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Off Line")]
        public string CentrexStatus { get { return (string)this["CentrexStatus"]; } set { this["CentrexStatus"] = value; } }
        /// <summary>
        /// The CustomerMemo_ settings mix types: CC_Type and PrintType are ints, while ComPort,
        /// Printer and Rate are strings, so a rate read from here must be parsed.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int CustomerMemo_CC_Type { get { return (int)this["CustomerMemo_CC_Type"]; } set { this["CustomerMemo_CC_Type"] = value; } }
        /// <summary>
        /// CustomerMemo_ComPort is text like the other port settings here.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string CustomerMemo_ComPort { get { return (string)this["CustomerMemo_ComPort"]; } set { this["CustomerMemo_ComPort"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int CustomerMemo_PrintType { get { return (int)this["CustomerMemo_PrintType"]; } set { this["CustomerMemo_PrintType"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string CustomerMemo_Printer { get { return (string)this["CustomerMemo_Printer"]; } set { this["CustomerMemo_Printer"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string CustomerMemo_Rate { get { return (string)this["CustomerMemo_Rate"]; } set { this["CustomerMemo_Rate"] = value; } }
        /// <summary>
        /// DB_NetworkDrive and DB_NetworkPath are strings and DB_NetworkSvType an int with default
        /// 0; all three are user-scoped and can differ per Windows user.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string DB_NetworkDrive { get { return (string)this["DB_NetworkDrive"]; } set { this["DB_NetworkDrive"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string DB_NetworkPath { get { return (string)this["DB_NetworkPath"]; } set { this["DB_NetworkPath"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int DB_NetworkSvType { get { return (int)this["DB_NetworkSvType"]; } set { this["DB_NetworkSvType"] = value; } }
        /// <summary>
        /// DB_PASSWD has no setter and is application-scoped; ApplicationSettingsBase.Save does not
        /// write application-scoped values, so it changes only through the application's config
        /// file.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string DB_PASSWD { get { return (string)this["DB_PASSWD"]; } }
        [UserScopedSetting, DefaultSettingValue("Off Line")]
        public string DCSStatus { get { return (string)this["DCSStatus"]; } set { this["DCSStatus"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string DcsIP_Centrex { get { return (string)this["DcsIP_Centrex"]; } set { this["DcsIP_Centrex"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string DcsIP_DCS { get { return (string)this["DcsIP_DCS"]; } set { this["DcsIP_DCS"] = value; } }
        /// <summary>
        /// ExcelExtension is an int with default 0 and ExcelImg a bool defaulting to false.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int ExcelExtension { get { return (int)this["ExcelExtension"]; } set { this["ExcelExtension"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ExcelImg { get { return (bool)this["ExcelImg"]; } set { this["ExcelImg"] = value; } }
        /// <summary>
        /// The Ftp_ settings are all strings, including Ftp_Port, whose default text '21' has to be
        /// parsed before it can serve as a port number.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Ftp_ID { get { return (string)this["Ftp_ID"]; } set { this["Ftp_ID"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Ftp_IP { get { return (string)this["Ftp_IP"]; } set { this["Ftp_IP"] = value; } }
        /// <summary>
        /// Ftp_PassWord is user-scoped with a setter, unlike DB_PASSWD, so it can be assigned from
        /// the program and written by Save.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Ftp_PassWord { get { return (string)this["Ftp_PassWord"]; } set { this["Ftp_PassWord"] = value; } }
        [UserScopedSetting, DefaultSettingValue("21")]
        public string Ftp_Port { get { return (string)this["Ftp_Port"]; } set { this["Ftp_Port"] = value; } }
        /// <summary>
        /// HardBackupLastPath is one string key, replaced whenever a new value is assigned and
        /// saved.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string HardBackupLastPath { get { return (string)this["HardBackupLastPath"]; } set { this["HardBackupLastPath"] = value; } }
        /// <summary>
        /// Each ImportExcelPath_ suffix is its own string key; a new suffix needs a new property
        /// whose indexer key matches its name exactly, or reads and writes will throw.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_AccountBook { get { return (string)this["ImportExcelPath_AccountBook"]; } set { this["ImportExcelPath_AccountBook"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_AccountYearlyBs { get { return (string)this["ImportExcelPath_AccountYearlyBs"]; } set { this["ImportExcelPath_AccountYearlyBs"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_CashBook { get { return (string)this["ImportExcelPath_CashBook"]; } set { this["ImportExcelPath_CashBook"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_Buy { get { return (string)this["ImportExcelPath_Buy"]; } set { this["ImportExcelPath_Buy"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_BuyOrd { get { return (string)this["ImportExcelPath_BuyOrd"]; } set { this["ImportExcelPath_BuyOrd"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_Cafe24Delivery { get { return (string)this["ImportExcelPath_Cafe24Delivery"]; } set { this["ImportExcelPath_Cafe24Delivery"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_CustXProd { get { return (string)this["ImportExcelPath_CustXProd"]; } set { this["ImportExcelPath_CustXProd"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_Customer { get { return (string)this["ImportExcelPath_Customer"]; } set { this["ImportExcelPath_Customer"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_Employee { get { return (string)this["ImportExcelPath_Employee"]; } set { this["ImportExcelPath_Employee"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_EventPrice { get { return (string)this["ImportExcelPath_EventPrice"]; } set { this["ImportExcelPath_EventPrice"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_Godo5Delivery { get { return (string)this["ImportExcelPath_Godo5Delivery"]; } set { this["ImportExcelPath_Godo5Delivery"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_Invoice { get { return (string)this["ImportExcelPath_Invoice"]; } set { this["ImportExcelPath_Invoice"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_JhQuirkProd { get { return (string)this["ImportExcelPath_JhQuirkProd"]; } set { this["ImportExcelPath_JhQuirkProd"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_JhQuirkQty { get { return (string)this["ImportExcelPath_JhQuirkQty"]; } set { this["ImportExcelPath_JhQuirkQty"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_MakeSlip { get { return (string)this["ImportExcelPath_MakeSlip"]; } set { this["ImportExcelPath_MakeSlip"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_MarsaSaleInvoice { get { return (string)this["ImportExcelPath_MarsaSaleInvoice"]; } set { this["ImportExcelPath_MarsaSaleInvoice"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_MultiPrice { get { return (string)this["ImportExcelPath_MultiPrice"]; } set { this["ImportExcelPath_MultiPrice"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_OpenMarketDelivery { get { return (string)this["ImportExcelPath_OpenMarketDelivery"]; } set { this["ImportExcelPath_OpenMarketDelivery"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_Product { get { return (string)this["ImportExcelPath_Product"]; } set { this["ImportExcelPath_Product"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_SLinkerDelivery { get { return (string)this["ImportExcelPath_SLinkerDelivery"]; } set { this["ImportExcelPath_SLinkerDelivery"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_Sale { get { return (string)this["ImportExcelPath_Sale"]; } set { this["ImportExcelPath_Sale"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_SaleOrd { get { return (string)this["ImportExcelPath_SaleOrd"]; } set { this["ImportExcelPath_SaleOrd"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_SaleStay { get { return (string)this["ImportExcelPath_SaleStay"]; } set { this["ImportExcelPath_SaleStay"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_SpecialPrice { get { return (string)this["ImportExcelPath_SpecialPrice"]; } set { this["ImportExcelPath_SpecialPrice"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_StockMove { get { return (string)this["ImportExcelPath_StockMove"]; } set { this["ImportExcelPath_StockMove"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_om_invoice { get { return (string)this["ImportExcelPath_om_invoice"]; } set { this["ImportExcelPath_om_invoice"] = value; } }
        /// <summary>
        /// IsAllowMultipleInstances is user-scoped, so one Windows user's choice does not carry
        /// over to another.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsAllowMultipleInstances { get { return (bool)this["IsAllowMultipleInstances"]; } set { this["IsAllowMultipleInstances"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsRegistedAcntMod { get { return (bool)this["IsRegistedAcntMod"]; } set { this["IsRegistedAcntMod"] = value; } }
        /// <summary>
        /// Language is free text with no conversion applied.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Language { get { return (string)this["Language"]; } set { this["Language"] = value; } }
        /// <summary>
        /// LastRunDate and POS_SeqDate take their defaults from attribute text that is converted to
        /// DateTime when no saved value exists.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2014-02-06")]
        public System.DateTime LastRunDate { get { return (System.DateTime)this["LastRunDate"]; } set { this["LastRunDate"] = value; } }
        /// <summary>
        /// Login1 has four keys (Auto, ID, Passwd, PasswdSaved) while Login2 has only Login2Auto;
        /// each flag is read on its own and this class does not keep them in step.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Login1Auto { get { return (bool)this["Login1Auto"]; } set { this["Login1Auto"] = value; } }
        /// <summary>
        /// Login1ID and Login1Passwd are strings with setters, written to user.config when Save
        /// runs.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Login1ID { get { return (string)this["Login1ID"]; } set { this["Login1ID"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Login1Passwd { get { return (string)this["Login1Passwd"]; } set { this["Login1Passwd"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Login1PasswdSaved { get { return (bool)this["Login1PasswdSaved"]; } set { this["Login1PasswdSaved"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Login2Auto { get { return (bool)this["Login2Auto"]; } set { this["Login2Auto"] = value; } }
        /// <summary>
        /// LoginID_ and LoginPW_ come in pairs with the suffixes _Centrex and _DCS, the same
        /// suffixes as the two status strings above.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string LoginID_Centrex { get { return (string)this["LoginID_Centrex"]; } set { this["LoginID_Centrex"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string LoginID_DCS { get { return (string)this["LoginID_DCS"]; } set { this["LoginID_DCS"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string LoginPW_Centrex { get { return (string)this["LoginPW_Centrex"]; } set { this["LoginPW_Centrex"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string LoginPW_DCS { get { return (string)this["LoginPW_DCS"]; } set { this["LoginPW_DCS"] = value; } }
        /// <summary>
        /// MainWindowBackgroundColor and MainWindowBackgroundImg are strings,
        /// MainWindowBackgroundImgClear is a bool, and MainWindowBackgroundTileMode an int starting
        /// at 0.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string MainWindowBackgroundColor { get { return (string)this["MainWindowBackgroundColor"]; } set { this["MainWindowBackgroundColor"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string MainWindowBackgroundImg { get { return (string)this["MainWindowBackgroundImg"]; } set { this["MainWindowBackgroundImg"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool MainWindowBackgroundImgClear { get { return (bool)this["MainWindowBackgroundImgClear"]; } set { this["MainWindowBackgroundImgClear"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int MainWindowBackgroundTileMode { get { return (int)this["MainWindowBackgroundTileMode"]; } set { this["MainWindowBackgroundTileMode"] = value; } }
        /// <summary>
        /// MarsaSaleUpdateImportExcelPath sits outside the ImportExcelPath_ naming pattern but is
        /// stored the same way, as a user-scoped string.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string MarsaSaleUpdateImportExcelPath { get { return (string)this["MarsaSaleUpdateImportExcelPath"]; } set { this["MarsaSaleUpdateImportExcelPath"] = value; } }
        /// <summary>the tax office's business-status service (GetCrnRequest.CheckCrnYn_API) at another address; empty: its own</summary>
        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string NtsBizStatusUrl { get { return (string)this["NtsBizStatusUrl"]; } }
        /// <summary>
        /// The three OffLine settings are independent: two bools starting false and
        /// OffLineLastConnectID as a string.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OffLineAutoSync { get { return (bool)this["OffLineAutoSync"]; } set { this["OffLineAutoSync"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string OffLineLastConnectID { get { return (string)this["OffLineLastConnectID"]; } set { this["OffLineLastConnectID"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OffLineUse { get { return (bool)this["OffLineUse"]; } set { this["OffLineUse"] = value; } }
        /// <summary>
        /// The OpenSeeID bool flags all start false; the _DCS variants are separate keys from their
        /// unsuffixed counterparts.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OpenSeeIDBroadcast { get { return (bool)this["OpenSeeIDBroadcast"]; } set { this["OpenSeeIDBroadcast"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OpenSeeIDBroadcast_DCS { get { return (bool)this["OpenSeeIDBroadcast_DCS"]; } set { this["OpenSeeIDBroadcast_DCS"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OpenSeeIDLink { get { return (bool)this["OpenSeeIDLink"]; } set { this["OpenSeeIDLink"] = value; } }
        /// <summary>
        /// OpenSeeIDPort1 and OpenSeeIDPort2 are short, so stored values must lie between -32768
        /// and 32767 to convert to this type.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public short OpenSeeIDPort1 { get { return (short)this["OpenSeeIDPort1"]; } set { this["OpenSeeIDPort1"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public short OpenSeeIDPort2 { get { return (short)this["OpenSeeIDPort2"]; } set { this["OpenSeeIDPort2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OpenSeeIDReceiveBroadcast { get { return (bool)this["OpenSeeIDReceiveBroadcast"]; } set { this["OpenSeeIDReceiveBroadcast"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OpenSeeIDReceiveBroadcast_DCS { get { return (bool)this["OpenSeeIDReceiveBroadcast_DCS"]; } set { this["OpenSeeIDReceiveBroadcast_DCS"] = value; } }
        /// <summary>
        /// OpenSeeIDReceiveIPList_DCS holds a list as one string; any separator is up to the code
        /// that splits it.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string OpenSeeIDReceiveIPList_DCS { get { return (string)this["OpenSeeIDReceiveIPList_DCS"]; } set { this["OpenSeeIDReceiveIPList_DCS"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string OpenSeeIDServerIP { get { return (string)this["OpenSeeIDServerIP"]; } set { this["OpenSeeIDServerIP"] = value; } }
        /// <summary>
        /// OpenSeeIDType and OpenSeeID_Device are ints with default 0.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int OpenSeeIDType { get { return (int)this["OpenSeeIDType"]; } set { this["OpenSeeIDType"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OpenSeeIDUse { get { return (bool)this["OpenSeeIDUse"]; } set { this["OpenSeeIDUse"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OpenSeeIDViewUse { get { return (bool)this["OpenSeeIDViewUse"]; } set { this["OpenSeeIDViewUse"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int OpenSeeID_Device { get { return (int)this["OpenSeeID_Device"]; } set { this["OpenSeeID_Device"] = value; } }
        /// <summary>
        /// Order_Alert is off by default and Order_Alert_Minutes starts at 5; the minutes are kept
        /// even while the alert is off.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Order_Alert { get { return (bool)this["Order_Alert"]; } set { this["Order_Alert"] = value; } }
        [UserScopedSetting, DefaultSettingValue("5")]
        public int Order_Alert_Minutes { get { return (int)this["Order_Alert_Minutes"]; } set { this["Order_Alert_Minutes"] = value; } }
        /// <summary>
        /// POS_BoxPort and POS_BoxRate, like the other POS_ port and rate settings, are strings, so
        /// rates must be parsed before use.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_BoxPort { get { return (string)this["POS_BoxPort"]; } set { this["POS_BoxPort"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_BoxRate { get { return (string)this["POS_BoxRate"]; } set { this["POS_BoxRate"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_KSNETRequest { get { return (string)this["POS_KSNETRequest"]; } set { this["POS_KSNETRequest"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_KSNETRequestYN { get { return (bool)this["POS_KSNETRequestYN"]; } set { this["POS_KSNETRequestYN"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_KcpPort { get { return (string)this["POS_KcpPort"]; } set { this["POS_KcpPort"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_KcpRate { get { return (string)this["POS_KcpRate"]; } set { this["POS_KcpRate"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_KcpSelfPrint { get { return (bool)this["POS_KcpSelfPrint"]; } set { this["POS_KcpSelfPrint"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int POS_Ksnet1030 { get { return (int)this["POS_Ksnet1030"]; } set { this["POS_Ksnet1030"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int POS_KsnetTermianl { get { return (int)this["POS_KsnetTermianl"]; } set { this["POS_KsnetTermianl"] = value; } }
        /// <summary>
        /// POS_LeftMargin and POS_UpMargin are strings with default text '0', so they need parsing
        /// before use in layout arithmetic.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public string POS_LeftMargin { get { return (string)this["POS_LeftMargin"]; } set { this["POS_LeftMargin"] = value; } }
        /// <summary>
        /// POS_Line is an int starting at 0.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int POS_Line { get { return (int)this["POS_Line"]; } set { this["POS_Line"] = value; } }
        /// <summary>
        /// POS_Name is free text.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_Name { get { return (string)this["POS_Name"]; } set { this["POS_Name"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_NoSign { get { return (bool)this["POS_NoSign"]; } set { this["POS_NoSign"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_OpenCD { get { return (bool)this["POS_OpenCD"]; } set { this["POS_OpenCD"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_OpenCD_Auto { get { return (bool)this["POS_OpenCD_Auto"]; } set { this["POS_OpenCD_Auto"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_OpenMultiPort { get { return (bool)this["POS_OpenMultiPort"]; } set { this["POS_OpenMultiPort"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_OutsideLock { get { return (bool)this["POS_OutsideLock"]; } set { this["POS_OutsideLock"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_PosDisplay { get { return (bool)this["POS_PosDisplay"]; } set { this["POS_PosDisplay"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_PosDisplay_Misu { get { return (bool)this["POS_PosDisplay_Misu"]; } set { this["POS_PosDisplay_Misu"] = value; } }
        /// <summary>
        /// POS_PrintType is a string defaulting to '0', whereas Receipt_PrintType and
        /// CustomerMemo_PrintType are ints; code handling these three can't read them alike.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public string POS_PrintType { get { return (string)this["POS_PrintType"]; } set { this["POS_PrintType"] = value; } }
        /// <summary>
        /// POS_PrintYn is a bool stored separately from POS_PrintType.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_PrintYn { get { return (bool)this["POS_PrintYn"]; } set { this["POS_PrintYn"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int POS_ReceiptMsg_Type { get { return (int)this["POS_ReceiptMsg_Type"]; } set { this["POS_ReceiptMsg_Type"] = value; } }
        /// <summary>
        /// Receipt ports and rates come in three sets: unnumbered, 2 and 3, with no 1 suffix.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_ReceiptPort { get { return (string)this["POS_ReceiptPort"]; } set { this["POS_ReceiptPort"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_ReceiptPort2 { get { return (string)this["POS_ReceiptPort2"]; } set { this["POS_ReceiptPort2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_ReceiptPort3 { get { return (string)this["POS_ReceiptPort3"]; } set { this["POS_ReceiptPort3"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_ReceiptRate { get { return (string)this["POS_ReceiptRate"]; } set { this["POS_ReceiptRate"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_ReceiptRate2 { get { return (string)this["POS_ReceiptRate2"]; } set { this["POS_ReceiptRate2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_ReceiptRate3 { get { return (string)this["POS_ReceiptRate3"]; } set { this["POS_ReceiptRate3"] = value; } }
        /// <summary>
        /// POS_Seq starts at 1 rather than 0; POS_SeqDate is stored separately and nothing here
        /// keeps the two in step.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1")]
        public int POS_Seq { get { return (int)this["POS_Seq"]; } set { this["POS_Seq"] = value; } }
        [UserScopedSetting, DefaultSettingValue("2014-02-06")]
        public System.DateTime POS_SeqDate { get { return (System.DateTime)this["POS_SeqDate"]; } set { this["POS_SeqDate"] = value; } }
        /// <summary>
        /// POS_TerminalNo is a string and POS_TerminalNoLock a separate bool with its own key.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string POS_TerminalNo { get { return (string)this["POS_TerminalNo"]; } set { this["POS_TerminalNo"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_TerminalNoLock { get { return (bool)this["POS_TerminalNoLock"]; } set { this["POS_TerminalNoLock"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string POS_UpMargin { get { return (string)this["POS_UpMargin"]; } set { this["POS_UpMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_UserLogo { get { return (bool)this["POS_UserLogo"]; } set { this["POS_UserLogo"] = value; } }
        /// <summary>
        /// POS_Van is an int starting at 0.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int POS_Van { get { return (int)this["POS_Van"]; } set { this["POS_Van"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool POS_WindowFix { get { return (bool)this["POS_WindowFix"]; } set { this["POS_WindowFix"] = value; } }
        /// <summary>
        /// PopupCloseTime_DCS is an int starting at 0, with PopupCloseUSE_DCS and PopupType_DCS as
        /// separate bools defaulting to false.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int PopupCloseTime_DCS { get { return (int)this["PopupCloseTime_DCS"]; } set { this["PopupCloseTime_DCS"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool PopupCloseUSE_DCS { get { return (bool)this["PopupCloseUSE_DCS"]; } set { this["PopupCloseUSE_DCS"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool PopupType_DCS { get { return (bool)this["PopupType_DCS"]; } set { this["PopupType_DCS"] = value; } }
        /// <summary>
        /// PrintControl is application-scoped and read-only, an int whose default 96 comes from the
        /// attribute when the config file gives no value.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("96")]
        public int PrintControl { get { return (int)this["PrintControl"]; } }
        /// <summary>
        /// Printer_ settings hold printer names as strings; several have _LeftMargin and _UpMargin
        /// companions that are strings defaulting to '0'.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_Barcode { get { return (string)this["Printer_Barcode"]; } set { this["Printer_Barcode"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_BritetiaBrcode { get { return (string)this["Printer_BritetiaBrcode"]; } set { this["Printer_BritetiaBrcode"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int Printer_BritetiaBrcode_Lable { get { return (int)this["Printer_BritetiaBrcode_Lable"]; } set { this["Printer_BritetiaBrcode_Lable"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_BritetiaBrcode_LeftMargin { get { return (string)this["Printer_BritetiaBrcode_LeftMargin"]; } set { this["Printer_BritetiaBrcode_LeftMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_BritetiaBrcode_UpMargin { get { return (string)this["Printer_BritetiaBrcode_UpMargin"]; } set { this["Printer_BritetiaBrcode_UpMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_BritetiaOrder { get { return (string)this["Printer_BritetiaOrder"]; } set { this["Printer_BritetiaOrder"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_BritetiaOrder_LeftMargin { get { return (string)this["Printer_BritetiaOrder_LeftMargin"]; } set { this["Printer_BritetiaOrder_LeftMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_BritetiaOrder_UpMargin { get { return (string)this["Printer_BritetiaOrder_UpMargin"]; } set { this["Printer_BritetiaOrder_UpMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_BritetiaProd { get { return (string)this["Printer_BritetiaProd"]; } set { this["Printer_BritetiaProd"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_BritetiaProd_LeftMargin { get { return (string)this["Printer_BritetiaProd_LeftMargin"]; } set { this["Printer_BritetiaProd_LeftMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_BritetiaProd_UpMargin { get { return (string)this["Printer_BritetiaProd_UpMargin"]; } set { this["Printer_BritetiaProd_UpMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_ETax { get { return (string)this["Printer_ETax"]; } set { this["Printer_ETax"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_Hanjin { get { return (string)this["Printer_Hanjin"]; } set { this["Printer_Hanjin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_Hanjin_LeftMargin { get { return (string)this["Printer_Hanjin_LeftMargin"]; } set { this["Printer_Hanjin_LeftMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_Hanjin_UpMargin { get { return (string)this["Printer_Hanjin_UpMargin"]; } set { this["Printer_Hanjin_UpMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_Invoice { get { return (string)this["Printer_Invoice"]; } set { this["Printer_Invoice"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_Invoice_LeftMargin { get { return (string)this["Printer_Invoice_LeftMargin"]; } set { this["Printer_Invoice_LeftMargin"] = value; } }
        /// <summary>
        /// Printer_Invoice has a full second set with the _Priority suffix: printer, left and up
        /// margins, and page orientation, each its own key.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_Invoice_LeftMargin_Priority { get { return (string)this["Printer_Invoice_LeftMargin_Priority"]; } set { this["Printer_Invoice_LeftMargin_Priority"] = value; } }
        /// <summary>
        /// The page orientation settings are ints starting at 0, unlike the margins beside them,
        /// which are text.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int Printer_Invoice_PageOrientation { get { return (int)this["Printer_Invoice_PageOrientation"]; } set { this["Printer_Invoice_PageOrientation"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int Printer_Invoice_PageOrientation_Priority { get { return (int)this["Printer_Invoice_PageOrientation_Priority"]; } set { this["Printer_Invoice_PageOrientation_Priority"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_Invoice_Priority { get { return (string)this["Printer_Invoice_Priority"]; } set { this["Printer_Invoice_Priority"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_Invoice_UpMargin { get { return (string)this["Printer_Invoice_UpMargin"]; } set { this["Printer_Invoice_UpMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_Invoice_UpMargin_Priority { get { return (string)this["Printer_Invoice_UpMargin_Priority"]; } set { this["Printer_Invoice_UpMargin_Priority"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_Kdexp { get { return (string)this["Printer_Kdexp"]; } set { this["Printer_Kdexp"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_Kdexp_LeftMargin { get { return (string)this["Printer_Kdexp_LeftMargin"]; } set { this["Printer_Kdexp_LeftMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_Kdexp_UpMargin { get { return (string)this["Printer_Kdexp_UpMargin"]; } set { this["Printer_Kdexp_UpMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_Obrora { get { return (string)this["Printer_Obrora"]; } set { this["Printer_Obrora"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_Obrora_LeftMargin { get { return (string)this["Printer_Obrora_LeftMargin"]; } set { this["Printer_Obrora_LeftMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_Obrora_UpMargin { get { return (string)this["Printer_Obrora_UpMargin"]; } set { this["Printer_Obrora_UpMargin"] = value; } }
        /// <summary>
        /// Printer_OrdInfo is a bool, not a printer name, despite the Printer_ prefix.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Printer_OrdInfo { get { return (bool)this["Printer_OrdInfo"]; } set { this["Printer_OrdInfo"] = value; } }
        /// <summary>
        /// Printer_Order1 and Printer_Order2 are separate string keys.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_Order1 { get { return (string)this["Printer_Order1"]; } set { this["Printer_Order1"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_Order2 { get { return (string)this["Printer_Order2"]; } set { this["Printer_Order2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_PosReceipt { get { return (string)this["Printer_PosReceipt"]; } set { this["Printer_PosReceipt"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_Receipt { get { return (string)this["Printer_Receipt"]; } set { this["Printer_Receipt"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_ShipAsk { get { return (string)this["Printer_ShipAsk"]; } set { this["Printer_ShipAsk"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_ShipAsk_LeftMargin { get { return (string)this["Printer_ShipAsk_LeftMargin"]; } set { this["Printer_ShipAsk_LeftMargin"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public string Printer_ShipAsk_UpMargin { get { return (string)this["Printer_ShipAsk_UpMargin"]; } set { this["Printer_ShipAsk_UpMargin"] = value; } }
        /// <summary>
        /// Printer_WebLinkPrint1 to 4 are four numbered string keys with no unnumbered one.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_WebLinkPrint1 { get { return (string)this["Printer_WebLinkPrint1"]; } set { this["Printer_WebLinkPrint1"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_WebLinkPrint2 { get { return (string)this["Printer_WebLinkPrint2"]; } set { this["Printer_WebLinkPrint2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_WebLinkPrint3 { get { return (string)this["Printer_WebLinkPrint3"]; } set { this["Printer_WebLinkPrint3"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_WebLinkPrint4 { get { return (string)this["Printer_WebLinkPrint4"]; } set { this["Printer_WebLinkPrint4"] = value; } }
        /// <summary>
        /// QuickMenuSkip starts false like AppIntroSkip and AppQuitSkip.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool QuickMenuSkip { get { return (bool)this["QuickMenuSkip"]; } set { this["QuickMenuSkip"] = value; } }
        /// <summary>
        /// Receipt_ComPort and Receipt_Rate are strings, Receipt_PrintType an int.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Receipt_ComPort { get { return (string)this["Receipt_ComPort"]; } set { this["Receipt_ComPort"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int Receipt_PrintType { get { return (int)this["Receipt_PrintType"]; } set { this["Receipt_PrintType"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Receipt_Rate { get { return (string)this["Receipt_Rate"]; } set { this["Receipt_Rate"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string SBalanceCode { get { return (string)this["SBalanceCode"]; } set { this["SBalanceCode"] = value; } }
        /// <summary>
        /// SeeIDAreaCode is a bool kept apart from the OpenSeeID flags.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SeeIDAreaCode { get { return (bool)this["SeeIDAreaCode"]; } set { this["SeeIDAreaCode"] = value; } }
        /// <summary>
        /// SerialBaudRate 9600 and SerialDataBits 8 are ints; SerialParity is the text None, which
        /// matches a member name of System.IO.Ports.Parity, and SerialPortName defaults to COM3.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("9600")]
        public int SerialBaudRate { get { return (int)this["SerialBaudRate"]; } set { this["SerialBaudRate"] = value; } }
        [UserScopedSetting, DefaultSettingValue("8")]
        public int SerialDataBits { get { return (int)this["SerialDataBits"]; } set { this["SerialDataBits"] = value; } }
        [UserScopedSetting, DefaultSettingValue("None")]
        public string SerialParity { get { return (string)this["SerialParity"]; } set { this["SerialParity"] = value; } }
        [UserScopedSetting, DefaultSettingValue("COM3")]
        public string SerialPortName { get { return (string)this["SerialPortName"]; } set { this["SerialPortName"] = value; } }
        /// <summary>
        /// SerialStopBits is a double, so its default '1' becomes 1.0.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1")]
        public double SerialStopBits { get { return (double)this["SerialStopBits"]; } set { this["SerialStopBits"] = value; } }
        /// <summary>
        /// SerialUse starts false; the other Serial settings keep their values whether or not it is
        /// set.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SerialUse { get { return (bool)this["SerialUse"]; } set { this["SerialUse"] = value; } }
        /// <summary>
        /// Serialnum is a string key distinct from the serial port settings above.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Serialnum { get { return (string)this["Serialnum"]; } set { this["Serialnum"] = value; } }
        /// <summary>
        /// SqlLogWriteSlowSec is an application-scoped int with default 3, and SqlLogWriteType an
        /// application-scoped string; neither has a setter.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("3")]
        public int SqlLogWriteSlowSec { get { return (int)this["SqlLogWriteSlowSec"]; } }
        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string SqlLogWriteType { get { return (string)this["SqlLogWriteType"]; } }
        /// <summary>
        /// SsoSecret is application-scoped and read-only like DB_PASSWD, so it takes its value only
        /// from the application's config file.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string SsoSecret { get { return (string)this["SsoSecret"]; } }
        /// <summary>
        /// UpgradeRequired is the only bool here that defaults to True, so a user.config without
        /// this key reads true.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool UpgradeRequired { get { return (bool)this["UpgradeRequired"]; } set { this["UpgradeRequired"] = value; } }
        /// <summary>
        /// UseDay is a string with no conversion applied.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string UseDay { get { return (string)this["UseDay"]; } set { this["UseDay"] = value; } }
        /// <summary>
        /// UsePosMac is a string whose default is the text '0', not a number.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public string UsePosMac { get { return (string)this["UsePosMac"]; } set { this["UsePosMac"] = value; } }
    }
}
