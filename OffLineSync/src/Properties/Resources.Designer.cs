namespace J3Main.Properties {
    public partial class Resources {

        public static string Str11002 {
            get {
                return ResourceManager.GetString("Str11002", resourceCulture);
            }
        }
        
        public static string Str11003 {
            get {
                return ResourceManager.GetString("Str11003", resourceCulture);
            }
        }
        
        public static string Str11004 {
            get {
                return ResourceManager.GetString("Str11004", resourceCulture);
            }
        }
        
        public static string Str11005 {
            get {
                return ResourceManager.GetString("Str11005", resourceCulture);
            }
        }
        
        public static string Str11006 {
            get {
                return ResourceManager.GetString("Str11006", resourceCulture);
            }
        }
        
        public static string Str11007 {
            get {
                return ResourceManager.GetString("Str11007", resourceCulture);
            }
        }
        
        public static string Str11008 {
            get {
                return ResourceManager.GetString("Str11008", resourceCulture);
            }
        }
        
        public static string Str11009 {
            get {
                return ResourceManager.GetString("Str11009", resourceCulture);
            }
        }
        
        public static string Str11010 {
            get {
                return ResourceManager.GetString("Str11010", resourceCulture);
            }
        }
        
        public static string Str11011 {
            get {
                return ResourceManager.GetString("Str11011", resourceCulture);
            }
        }
        
        public static string Str11012 {
            get {
                return ResourceManager.GetString("Str11012", resourceCulture);
            }
        }
        
        public static string Str11013 {
            get {
                return ResourceManager.GetString("Str11013", resourceCulture);
            }
        }
        
        public static string Str11014 {
            get {
                return ResourceManager.GetString("Str11014", resourceCulture);
            }
        }
        
        public static string Str11015 {
            get {
                return ResourceManager.GetString("Str11015", resourceCulture);
            }
        }
        
        public static string Str11016 {
            get {
                return ResourceManager.GetString("Str11016", resourceCulture);
            }
        }
        
        public static string Str11017 {
            get {
                return ResourceManager.GetString("Str11017", resourceCulture);
            }
        }
        
        public static string Str11018 {
            get {
                return ResourceManager.GetString("Str11018", resourceCulture);
            }
        }
        
        public static string Str11019 {
            get {
                return ResourceManager.GetString("Str11019", resourceCulture);
            }
        }
        
        public static string Str11020 {
            get {
                return ResourceManager.GetString("Str11020", resourceCulture);
            }
        }
        
        public static string Str11021 {
            get {
                return ResourceManager.GetString("Str11021", resourceCulture);
            }
        }
        
        public static string Str11022 {
            get {
                return ResourceManager.GetString("Str11022", resourceCulture);
            }
        }
        
        public static string Str11023 {
            get {
                return ResourceManager.GetString("Str11023", resourceCulture);
            }
        }
        
        public static string Str11024 {
            get {
                return ResourceManager.GetString("Str11024", resourceCulture);
            }
        }
        
        public static string Str11025 {
            get {
                return ResourceManager.GetString("Str11025", resourceCulture);
            }
        }
        
        public static string Str11026 {
            get {
                return ResourceManager.GetString("Str11026", resourceCulture);
            }
        }
        
        public static string Str11027 {
            get {
                return ResourceManager.GetString("Str11027", resourceCulture);
            }
        }
        
        public static string Str11028 {
            get {
                return ResourceManager.GetString("Str11028", resourceCulture);
            }
        }
        
        public static string Str11029 {
            get {
                return ResourceManager.GetString("Str11029", resourceCulture);
            }
        }
        
        public static string Str11030 {
            get {
                return ResourceManager.GetString("Str11030", resourceCulture);
            }
        }
        
        public static string Str11031 {
            get {
                return ResourceManager.GetString("Str11031", resourceCulture);
            }
        }
        
        public static string Str11032 {
            get {
                return ResourceManager.GetString("Str11032", resourceCulture);
            }
        }
        
        public static string Str11033 {
            get {
                return ResourceManager.GetString("Str11033", resourceCulture);
            }
        }
        
        public static string Str11034 {
            get {
                return ResourceManager.GetString("Str11034", resourceCulture);
            }
        }
        
        public static string Str11035 {
            get {
                return ResourceManager.GetString("Str11035", resourceCulture);
            }
        }
        
        public static string Str11036 {
            get {
                return ResourceManager.GetString("Str11036", resourceCulture);
            }
        }
        
        public static string Str11037 {
            get {
                return ResourceManager.GetString("Str11037", resourceCulture);
            }
        }
        
        public static string Str11038 {
            get {
                return ResourceManager.GetString("Str11038", resourceCulture);
            }
        }
        
        public static string Str11039 {
            get {
                return ResourceManager.GetString("Str11039", resourceCulture);
            }
        }
        
        public static string Str11040 {
            get {
                return ResourceManager.GetString("Str11040", resourceCulture);
            }
        }
        
        public static string Str11041 {
            get {
                return ResourceManager.GetString("Str11041", resourceCulture);
            }
        }
        
        public static string Str11042 {
            get {
                return ResourceManager.GetString("Str11042", resourceCulture);
            }
        }
        
        public static string Str11043 {
            get {
                return ResourceManager.GetString("Str11043", resourceCulture);
            }
        }
        
        public static string Str11044 {
            get {
                return ResourceManager.GetString("Str11044", resourceCulture);
            }
        }
        
        public static string Str11045 {
            get {
                return ResourceManager.GetString("Str11045", resourceCulture);
            }
        }
        
        public static string Str11046 {
            get {
                return ResourceManager.GetString("Str11046", resourceCulture);
            }
        }
        
        public static string Str11047 {
            get {
                return ResourceManager.GetString("Str11047", resourceCulture);
            }
        }
        
        public static string Str11048 {
            get {
                return ResourceManager.GetString("Str11048", resourceCulture);
            }
        }
        
        public static string Str11049 {
            get {
                return ResourceManager.GetString("Str11049", resourceCulture);
            }
        }
        
        public static string Str11050 {
            get {
                return ResourceManager.GetString("Str11050", resourceCulture);
            }
        }
        
        public static string Str11051 {
            get {
                return ResourceManager.GetString("Str11051", resourceCulture);
            }
        }
        
        public static string Str11052 {
            get {
                return ResourceManager.GetString("Str11052", resourceCulture);
            }
        }
        
        public static string Str11053 {
            get {
                return ResourceManager.GetString("Str11053", resourceCulture);
            }
        }
        
        public static string Str11054 {
            get {
                return ResourceManager.GetString("Str11054", resourceCulture);
            }
        }
        
        public static string Str11055 {
            get {
                return ResourceManager.GetString("Str11055", resourceCulture);
            }
        }
        
        public static string Str11056 {
            get {
                return ResourceManager.GetString("Str11056", resourceCulture);
            }
        }
        
        public static string Str11057 {
            get {
                return ResourceManager.GetString("Str11057", resourceCulture);
            }
        }
        
        public static string Str11058 {
            get {
                return ResourceManager.GetString("Str11058", resourceCulture);
            }
        }
        
        public static string Str11059 {
            get {
                return ResourceManager.GetString("Str11059", resourceCulture);
            }
        }
        
        public static string Str11060 {
            get {
                return ResourceManager.GetString("Str11060", resourceCulture);
            }
        }
        
        public static string Str11061 {
            get {
                return ResourceManager.GetString("Str11061", resourceCulture);
            }
        }
        
        public static string Str11062 {
            get {
                return ResourceManager.GetString("Str11062", resourceCulture);
            }
        }
        
        public static string Str11063 {
            get {
                return ResourceManager.GetString("Str11063", resourceCulture);
            }
        }
        
        public static string Str11064 {
            get {
                return ResourceManager.GetString("Str11064", resourceCulture);
            }
        }
        
        public static string Str11065 {
            get {
                return ResourceManager.GetString("Str11065", resourceCulture);
            }
        }
        
        public static string Str11066 {
            get {
                return ResourceManager.GetString("Str11066", resourceCulture);
            }
        }
        
        public static string Str11067 {
            get {
                return ResourceManager.GetString("Str11067", resourceCulture);
            }
        }
        
        public static string Str11068 {
            get {
                return ResourceManager.GetString("Str11068", resourceCulture);
            }
        }
        
        public static string Str11069 {
            get {
                return ResourceManager.GetString("Str11069", resourceCulture);
            }
        }
        
        public static string Str11070 {
            get {
                return ResourceManager.GetString("Str11070", resourceCulture);
            }
        }
        
        public static string Str11071 {
            get {
                return ResourceManager.GetString("Str11071", resourceCulture);
            }
        }
        
        public static string Str11072 {
            get {
                return ResourceManager.GetString("Str11072", resourceCulture);
            }
        }
        
        public static string Str11073 {
            get {
                return ResourceManager.GetString("Str11073", resourceCulture);
            }
        }
        
        public static string Str11074 {
            get {
                return ResourceManager.GetString("Str11074", resourceCulture);
            }
        }
        
        public static string Str11075 {
            get {
                return ResourceManager.GetString("Str11075", resourceCulture);
            }
        }
        
        public static string Str11076 {
            get {
                return ResourceManager.GetString("Str11076", resourceCulture);
            }
        }
        
        public static string Str11077 {
            get {
                return ResourceManager.GetString("Str11077", resourceCulture);
            }
        }
        
        public static string Str11078 {
            get {
                return ResourceManager.GetString("Str11078", resourceCulture);
            }
        }
        
        public static string Str11079 {
            get {
                return ResourceManager.GetString("Str11079", resourceCulture);
            }
        }
        
        public static string Str11080 {
            get {
                return ResourceManager.GetString("Str11080", resourceCulture);
            }
        }
        
        public static string Str11081 {
            get {
                return ResourceManager.GetString("Str11081", resourceCulture);
            }
        }
        
        public static string Str11082 {
            get {
                return ResourceManager.GetString("Str11082", resourceCulture);
            }
        }
        
        public static string Str11083 {
            get {
                return ResourceManager.GetString("Str11083", resourceCulture);
            }
        }
        
        public static string Str11084 {
            get {
                return ResourceManager.GetString("Str11084", resourceCulture);
            }
        }
        
        public static string Str11085 {
            get {
                return ResourceManager.GetString("Str11085", resourceCulture);
            }
        }
        
        public static string Str11086 {
            get {
                return ResourceManager.GetString("Str11086", resourceCulture);
            }
        }
        
        public static string Str11087 {
            get {
                return ResourceManager.GetString("Str11087", resourceCulture);
            }
        }
        
        public static string Str11088 {
            get {
                return ResourceManager.GetString("Str11088", resourceCulture);
            }
        }
        
        public static string Str11089 {
            get {
                return ResourceManager.GetString("Str11089", resourceCulture);
            }
        }
        
        public static string Str11090 {
            get {
                return ResourceManager.GetString("Str11090", resourceCulture);
            }
        }
        
        public static string Str11091 {
            get {
                return ResourceManager.GetString("Str11091", resourceCulture);
            }
        }
        
        public static string Str11092 {
            get {
                return ResourceManager.GetString("Str11092", resourceCulture);
            }
        }
        
        public static string Str11093 {
            get {
                return ResourceManager.GetString("Str11093", resourceCulture);
            }
        }
        
        public static string Str11094 {
            get {
                return ResourceManager.GetString("Str11094", resourceCulture);
            }
        }
        
        public static string Str12000 {
            get {
                return ResourceManager.GetString("Str12000", resourceCulture);
            }
        }
        
        public static string Str12001 {
            get {
                return ResourceManager.GetString("Str12001", resourceCulture);
            }
        }
        
        public static string Str12002 {
            get {
                return ResourceManager.GetString("Str12002", resourceCulture);
            }
        }
        
        public static string Str12003 {
            get {
                return ResourceManager.GetString("Str12003", resourceCulture);
            }
        }
        
        public static string Str12004 {
            get {
                return ResourceManager.GetString("Str12004", resourceCulture);
            }
        }
        
        public static string Str12005 {
            get {
                return ResourceManager.GetString("Str12005", resourceCulture);
            }
        }
        
        public static string Str12006 {
            get {
                return ResourceManager.GetString("Str12006", resourceCulture);
            }
        }
        
        public static string Str12007 {
            get {
                return ResourceManager.GetString("Str12007", resourceCulture);
            }
        }
        
        public static string Str12008 {
            get {
                return ResourceManager.GetString("Str12008", resourceCulture);
            }
        }
        
        public static string Str12009 {
            get {
                return ResourceManager.GetString("Str12009", resourceCulture);
            }
        }
        
        public static string Str12010 {
            get {
                return ResourceManager.GetString("Str12010", resourceCulture);
            }
        }
        
        public static string Str12011 {
            get {
                return ResourceManager.GetString("Str12011", resourceCulture);
            }
        }
        
        public static string Str12012 {
            get {
                return ResourceManager.GetString("Str12012", resourceCulture);
            }
        }
        
        public static string Str12013 {
            get {
                return ResourceManager.GetString("Str12013", resourceCulture);
            }
        }
        
        public static string Str12014 {
            get {
                return ResourceManager.GetString("Str12014", resourceCulture);
            }
        }
        
        public static string Str12015 {
            get {
                return ResourceManager.GetString("Str12015", resourceCulture);
            }
        }
        
        public static string Str12016 {
            get {
                return ResourceManager.GetString("Str12016", resourceCulture);
            }
        }
        
        public static string Str12017 {
            get {
                return ResourceManager.GetString("Str12017", resourceCulture);
            }
        }
        
        public static string Str12018 {
            get {
                return ResourceManager.GetString("Str12018", resourceCulture);
            }
        }
        
        public static string Str12019 {
            get {
                return ResourceManager.GetString("Str12019", resourceCulture);
            }
        }
        
        public static string Str12020 {
            get {
                return ResourceManager.GetString("Str12020", resourceCulture);
            }
        }
        
        public static string Str12021 {
            get {
                return ResourceManager.GetString("Str12021", resourceCulture);
            }
        }
        
        public static string Str12022 {
            get {
                return ResourceManager.GetString("Str12022", resourceCulture);
            }
        }
        
        public static string Str12023 {
            get {
                return ResourceManager.GetString("Str12023", resourceCulture);
            }
        }
        
        public static string Str12024 {
            get {
                return ResourceManager.GetString("Str12024", resourceCulture);
            }
        }
        
        public static string Str12025 {
            get {
                return ResourceManager.GetString("Str12025", resourceCulture);
            }
        }
        
        public static string Str12026 {
            get {
                return ResourceManager.GetString("Str12026", resourceCulture);
            }
        }
        
        public static string Str12027 {
            get {
                return ResourceManager.GetString("Str12027", resourceCulture);
            }
        }
        
        public static string Str13000 {
            get {
                return ResourceManager.GetString("Str13000", resourceCulture);
            }
        }
        
        public static string Str13001 {
            get {
                return ResourceManager.GetString("Str13001", resourceCulture);
            }
        }
        
        public static string Str13002 {
            get {
                return ResourceManager.GetString("Str13002", resourceCulture);
            }
        }
        
        public static string Str13003 {
            get {
                return ResourceManager.GetString("Str13003", resourceCulture);
            }
        }
        
        public static string Str13004 {
            get {
                return ResourceManager.GetString("Str13004", resourceCulture);
            }
        }
        
        public static string Str13005 {
            get {
                return ResourceManager.GetString("Str13005", resourceCulture);
            }
        }
        
        public static string Str13006 {
            get {
                return ResourceManager.GetString("Str13006", resourceCulture);
            }
        }
        
        public static string Str13007 {
            get {
                return ResourceManager.GetString("Str13007", resourceCulture);
            }
        }
        
        public static string Str13008 {
            get {
                return ResourceManager.GetString("Str13008", resourceCulture);
            }
        }
        
        public static string Str13009 {
            get {
                return ResourceManager.GetString("Str13009", resourceCulture);
            }
        }
        
        public static string Str13010 {
            get {
                return ResourceManager.GetString("Str13010", resourceCulture);
            }
        }
        
        public static string Str13011 {
            get {
                return ResourceManager.GetString("Str13011", resourceCulture);
            }
        }
        
        public static string Str13012 {
            get {
                return ResourceManager.GetString("Str13012", resourceCulture);
            }
        }
        
        public static string Str13013 {
            get {
                return ResourceManager.GetString("Str13013", resourceCulture);
            }
        }
        
        public static string Str13014 {
            get {
                return ResourceManager.GetString("Str13014", resourceCulture);
            }
        }
        
        public static string Str13015 {
            get {
                return ResourceManager.GetString("Str13015", resourceCulture);
            }
        }
        
        public static string Str13016 {
            get {
                return ResourceManager.GetString("Str13016", resourceCulture);
            }
        }
        
        public static string Str13017 {
            get {
                return ResourceManager.GetString("Str13017", resourceCulture);
            }
        }
        
        public static string Str13018 {
            get {
                return ResourceManager.GetString("Str13018", resourceCulture);
            }
        }
        
        public static string Str13019 {
            get {
                return ResourceManager.GetString("Str13019", resourceCulture);
            }
        }
        
        public static string Str13020 {
            get {
                return ResourceManager.GetString("Str13020", resourceCulture);
            }
        }
        
        public static string Str13021 {
            get {
                return ResourceManager.GetString("Str13021", resourceCulture);
            }
        }
        
        public static string Str13022 {
            get {
                return ResourceManager.GetString("Str13022", resourceCulture);
            }
        }
        
        public static string Str13023 {
            get {
                return ResourceManager.GetString("Str13023", resourceCulture);
            }
        }
        
        public static string Str13024 {
            get {
                return ResourceManager.GetString("Str13024", resourceCulture);
            }
        }
        
        public static string Str13025 {
            get {
                return ResourceManager.GetString("Str13025", resourceCulture);
            }
        }
        
        public static string Str13026 {
            get {
                return ResourceManager.GetString("Str13026", resourceCulture);
            }
        }
        
        public static string Str13027 {
            get {
                return ResourceManager.GetString("Str13027", resourceCulture);
            }
        }
        
        public static string Str13028 {
            get {
                return ResourceManager.GetString("Str13028", resourceCulture);
            }
        }
        
        public static string Str13029 {
            get {
                return ResourceManager.GetString("Str13029", resourceCulture);
            }
        }
        
        public static string Str13030 {
            get {
                return ResourceManager.GetString("Str13030", resourceCulture);
            }
        }
        
        public static string Str13031 {
            get {
                return ResourceManager.GetString("Str13031", resourceCulture);
            }
        }
        
        public static string Str13032 {
            get {
                return ResourceManager.GetString("Str13032", resourceCulture);
            }
        }
        
        public static string Str13033 {
            get {
                return ResourceManager.GetString("Str13033", resourceCulture);
            }
        }
        
        public static string Str13034 {
            get {
                return ResourceManager.GetString("Str13034", resourceCulture);
            }
        }
        
        public static string Str13035 {
            get {
                return ResourceManager.GetString("Str13035", resourceCulture);
            }
        }
        
        public static string Str13036 {
            get {
                return ResourceManager.GetString("Str13036", resourceCulture);
            }
        }
        
        public static string Str13037 {
            get {
                return ResourceManager.GetString("Str13037", resourceCulture);
            }
        }
        
        public static string Str13038 {
            get {
                return ResourceManager.GetString("Str13038", resourceCulture);
            }
        }
        
        public static string Str13039 {
            get {
                return ResourceManager.GetString("Str13039", resourceCulture);
            }
        }
        
        public static string Str13040 {
            get {
                return ResourceManager.GetString("Str13040", resourceCulture);
            }
        }
        
        public static string Str13041 {
            get {
                return ResourceManager.GetString("Str13041", resourceCulture);
            }
        }
        
        public static string Str13042 {
            get {
                return ResourceManager.GetString("Str13042", resourceCulture);
            }
        }
        
        public static string Str13043 {
            get {
                return ResourceManager.GetString("Str13043", resourceCulture);
            }
        }
        
        public static string Str13044 {
            get {
                return ResourceManager.GetString("Str13044", resourceCulture);
            }
        }
        
        public static string Str13045 {
            get {
                return ResourceManager.GetString("Str13045", resourceCulture);
            }
        }
        
        public static string Str13046 {
            get {
                return ResourceManager.GetString("Str13046", resourceCulture);
            }
        }
        
        public static string Str13047 {
            get {
                return ResourceManager.GetString("Str13047", resourceCulture);
            }
        }
        
        public static string Str13048 {
            get {
                return ResourceManager.GetString("Str13048", resourceCulture);
            }
        }
        
        public static string Str13049 {
            get {
                return ResourceManager.GetString("Str13049", resourceCulture);
            }
        }
        
        public static string Str13050 {
            get {
                return ResourceManager.GetString("Str13050", resourceCulture);
            }
        }
        
        public static string Str13051 {
            get {
                return ResourceManager.GetString("Str13051", resourceCulture);
            }
        }
        
        public static string Str13052 {
            get {
                return ResourceManager.GetString("Str13052", resourceCulture);
            }
        }
        
        public static string Str13053 {
            get {
                return ResourceManager.GetString("Str13053", resourceCulture);
            }
        }
        
        public static string Str13054 {
            get {
                return ResourceManager.GetString("Str13054", resourceCulture);
            }
        }
        
        public static string Str13055 {
            get {
                return ResourceManager.GetString("Str13055", resourceCulture);
            }
        }
        
        public static string Str13056 {
            get {
                return ResourceManager.GetString("Str13056", resourceCulture);
            }
        }
        
        public static string Str13057 {
            get {
                return ResourceManager.GetString("Str13057", resourceCulture);
            }
        }
        
        public static string Str14001 {
            get {
                return ResourceManager.GetString("Str14001", resourceCulture);
            }
        }
        
        public static string Str14002 {
            get {
                return ResourceManager.GetString("Str14002", resourceCulture);
            }
        }
        
        public static string Str14003 {
            get {
                return ResourceManager.GetString("Str14003", resourceCulture);
            }
        }
        
        public static string Str14004 {
            get {
                return ResourceManager.GetString("Str14004", resourceCulture);
            }
        }
        
        public static string Str14005 {
            get {
                return ResourceManager.GetString("Str14005", resourceCulture);
            }
        }
        
        public static string Str14006 {
            get {
                return ResourceManager.GetString("Str14006", resourceCulture);
            }
        }
        
        public static string Str14007 {
            get {
                return ResourceManager.GetString("Str14007", resourceCulture);
            }
        }
        
        public static string Str14008 {
            get {
                return ResourceManager.GetString("Str14008", resourceCulture);
            }
        }
        
        public static string Str14009 {
            get {
                return ResourceManager.GetString("Str14009", resourceCulture);
            }
        }
        
        public static string Str14010 {
            get {
                return ResourceManager.GetString("Str14010", resourceCulture);
            }
        }
        
        public static string Str14011 {
            get {
                return ResourceManager.GetString("Str14011", resourceCulture);
            }
        }
        
        public static string Str14012 {
            get {
                return ResourceManager.GetString("Str14012", resourceCulture);
            }
        }
        
        public static string Str14013 {
            get {
                return ResourceManager.GetString("Str14013", resourceCulture);
            }
        }
        
        public static string Str14014 {
            get {
                return ResourceManager.GetString("Str14014", resourceCulture);
            }
        }
        
        public static string Str14015 {
            get {
                return ResourceManager.GetString("Str14015", resourceCulture);
            }
        }
        
        public static string Str14016 {
            get {
                return ResourceManager.GetString("Str14016", resourceCulture);
            }
        }
        
        public static string Str14017 {
            get {
                return ResourceManager.GetString("Str14017", resourceCulture);
            }
        }
        
        public static string Str14018 {
            get {
                return ResourceManager.GetString("Str14018", resourceCulture);
            }
        }
        
        public static string Str14019 {
            get {
                return ResourceManager.GetString("Str14019", resourceCulture);
            }
        }
        
        public static string Str14020 {
            get {
                return ResourceManager.GetString("Str14020", resourceCulture);
            }
        }
        
        public static string Str14021 {
            get {
                return ResourceManager.GetString("Str14021", resourceCulture);
            }
        }
        
        public static string Str14022 {
            get {
                return ResourceManager.GetString("Str14022", resourceCulture);
            }
        }
        
        public static string Str14023 {
            get {
                return ResourceManager.GetString("Str14023", resourceCulture);
            }
        }
        
        public static string Str14024 {
            get {
                return ResourceManager.GetString("Str14024", resourceCulture);
            }
        }
        
        public static string Str14025 {
            get {
                return ResourceManager.GetString("Str14025", resourceCulture);
            }
        }
        
        public static string Str14026 {
            get {
                return ResourceManager.GetString("Str14026", resourceCulture);
            }
        }
        
        public static string Str14027 {
            get {
                return ResourceManager.GetString("Str14027", resourceCulture);
            }
        }
        
        public static string Str14028 {
            get {
                return ResourceManager.GetString("Str14028", resourceCulture);
            }
        }
        
        public static string Str14029 {
            get {
                return ResourceManager.GetString("Str14029", resourceCulture);
            }
        }
        
        public static string Str14030 {
            get {
                return ResourceManager.GetString("Str14030", resourceCulture);
            }
        }
        
        public static string Str14031 {
            get {
                return ResourceManager.GetString("Str14031", resourceCulture);
            }
        }
        
        public static string Str14032 {
            get {
                return ResourceManager.GetString("Str14032", resourceCulture);
            }
        }
        
        public static string Str14033 {
            get {
                return ResourceManager.GetString("Str14033", resourceCulture);
            }
        }
        
        public static string Str14034 {
            get {
                return ResourceManager.GetString("Str14034", resourceCulture);
            }
        }
        
        public static string Str14035 {
            get {
                return ResourceManager.GetString("Str14035", resourceCulture);
            }
        }
        
        public static string Str14036 {
            get {
                return ResourceManager.GetString("Str14036", resourceCulture);
            }
        }
        
        public static string Str14037 {
            get {
                return ResourceManager.GetString("Str14037", resourceCulture);
            }
        }
        
        public static string Str14038 {
            get {
                return ResourceManager.GetString("Str14038", resourceCulture);
            }
        }
        
        public static string Str14039 {
            get {
                return ResourceManager.GetString("Str14039", resourceCulture);
            }
        }
        
        public static string Str14040 {
            get {
                return ResourceManager.GetString("Str14040", resourceCulture);
            }
        }
        
        public static string Str14041 {
            get {
                return ResourceManager.GetString("Str14041", resourceCulture);
            }
        }
        
        public static string Str14042 {
            get {
                return ResourceManager.GetString("Str14042", resourceCulture);
            }
        }
        
        public static string Str14043 {
            get {
                return ResourceManager.GetString("Str14043", resourceCulture);
            }
        }
        
        public static string Str14044 {
            get {
                return ResourceManager.GetString("Str14044", resourceCulture);
            }
        }
        
        public static string Str14045 {
            get {
                return ResourceManager.GetString("Str14045", resourceCulture);
            }
        }
        
        public static string Str14046 {
            get {
                return ResourceManager.GetString("Str14046", resourceCulture);
            }
        }
        
        public static string Str14047 {
            get {
                return ResourceManager.GetString("Str14047", resourceCulture);
            }
        }
        
        public static string Str14048 {
            get {
                return ResourceManager.GetString("Str14048", resourceCulture);
            }
        }
        
        public static string Str14049 {
            get {
                return ResourceManager.GetString("Str14049", resourceCulture);
            }
        }
        
        public static string Str14050 {
            get {
                return ResourceManager.GetString("Str14050", resourceCulture);
            }
        }
        
        public static string Str14051 {
            get {
                return ResourceManager.GetString("Str14051", resourceCulture);
            }
        }
        
        public static string Str14052 {
            get {
                return ResourceManager.GetString("Str14052", resourceCulture);
            }
        }
        
        public static string Str14053 {
            get {
                return ResourceManager.GetString("Str14053", resourceCulture);
            }
        }
        
        public static string Str14054 {
            get {
                return ResourceManager.GetString("Str14054", resourceCulture);
            }
        }
        
        public static string Str14055 {
            get {
                return ResourceManager.GetString("Str14055", resourceCulture);
            }
        }
        
        public static string Str14056 {
            get {
                return ResourceManager.GetString("Str14056", resourceCulture);
            }
        }
        
        public static string Str14057 {
            get {
                return ResourceManager.GetString("Str14057", resourceCulture);
            }
        }
        
        public static string Str14058 {
            get {
                return ResourceManager.GetString("Str14058", resourceCulture);
            }
        }
        
        public static string Str14059 {
            get {
                return ResourceManager.GetString("Str14059", resourceCulture);
            }
        }
        
        public static string Str14060 {
            get {
                return ResourceManager.GetString("Str14060", resourceCulture);
            }
        }
        
        public static string Str14061 {
            get {
                return ResourceManager.GetString("Str14061", resourceCulture);
            }
        }
        
        public static string Str14062 {
            get {
                return ResourceManager.GetString("Str14062", resourceCulture);
            }
        }
        
        public static string Str14063 {
            get {
                return ResourceManager.GetString("Str14063", resourceCulture);
            }
        }
        
        public static string Str14064 {
            get {
                return ResourceManager.GetString("Str14064", resourceCulture);
            }
        }
        
        public static string Str14065 {
            get {
                return ResourceManager.GetString("Str14065", resourceCulture);
            }
        }
        
        public static string Str14066 {
            get {
                return ResourceManager.GetString("Str14066", resourceCulture);
            }
        }
        
        public static string Str14067 {
            get {
                return ResourceManager.GetString("Str14067", resourceCulture);
            }
        }
        
        public static string Str14068 {
            get {
                return ResourceManager.GetString("Str14068", resourceCulture);
            }
        }
        
        public static string Str14069 {
            get {
                return ResourceManager.GetString("Str14069", resourceCulture);
            }
        }
        
        public static string Str14070 {
            get {
                return ResourceManager.GetString("Str14070", resourceCulture);
            }
        }
        
        public static string Str14071 {
            get {
                return ResourceManager.GetString("Str14071", resourceCulture);
            }
        }
        
        public static string Str14072 {
            get {
                return ResourceManager.GetString("Str14072", resourceCulture);
            }
        }
        
        public static string Str14073 {
            get {
                return ResourceManager.GetString("Str14073", resourceCulture);
            }
        }
        
        public static string Str14074 {
            get {
                return ResourceManager.GetString("Str14074", resourceCulture);
            }
        }
        
        public static string Str14075 {
            get {
                return ResourceManager.GetString("Str14075", resourceCulture);
            }
        }
        
        public static string Str14076 {
            get {
                return ResourceManager.GetString("Str14076", resourceCulture);
            }
        }
        
        public static string Str14077 {
            get {
                return ResourceManager.GetString("Str14077", resourceCulture);
            }
        }
        
        public static string Str14078 {
            get {
                return ResourceManager.GetString("Str14078", resourceCulture);
            }
        }
        
        public static string Str14079 {
            get {
                return ResourceManager.GetString("Str14079", resourceCulture);
            }
        }
        
        public static string Str14080 {
            get {
                return ResourceManager.GetString("Str14080", resourceCulture);
            }
        }
        
        public static string Str14081 {
            get {
                return ResourceManager.GetString("Str14081", resourceCulture);
            }
        }
        
        public static string Str14082 {
            get {
                return ResourceManager.GetString("Str14082", resourceCulture);
            }
        }
        
        public static string Str14083 {
            get {
                return ResourceManager.GetString("Str14083", resourceCulture);
            }
        }
        
        public static string Str14084 {
            get {
                return ResourceManager.GetString("Str14084", resourceCulture);
            }
        }
        
        public static string Str14085 {
            get {
                return ResourceManager.GetString("Str14085", resourceCulture);
            }
        }
        
        public static string Str14086 {
            get {
                return ResourceManager.GetString("Str14086", resourceCulture);
            }
        }
        
        public static string Str14087 {
            get {
                return ResourceManager.GetString("Str14087", resourceCulture);
            }
        }
        
        public static string Str14088 {
            get {
                return ResourceManager.GetString("Str14088", resourceCulture);
            }
        }
        
        public static string Str14089 {
            get {
                return ResourceManager.GetString("Str14089", resourceCulture);
            }
        }
        
        public static string Str14090 {
            get {
                return ResourceManager.GetString("Str14090", resourceCulture);
            }
        }
        
        public static string Str14091 {
            get {
                return ResourceManager.GetString("Str14091", resourceCulture);
            }
        }
        
        public static string Str14092 {
            get {
                return ResourceManager.GetString("Str14092", resourceCulture);
            }
        }
        
        public static string Str14093 {
            get {
                return ResourceManager.GetString("Str14093", resourceCulture);
            }
        }
        
        public static string Str14094 {
            get {
                return ResourceManager.GetString("Str14094", resourceCulture);
            }
        }
        
        public static string Str14095 {
            get {
                return ResourceManager.GetString("Str14095", resourceCulture);
            }
        }
        
        public static string Str14096 {
            get {
                return ResourceManager.GetString("Str14096", resourceCulture);
            }
        }
        
        public static string Str14097 {
            get {
                return ResourceManager.GetString("Str14097", resourceCulture);
            }
        }
        
        public static string Str14098 {
            get {
                return ResourceManager.GetString("Str14098", resourceCulture);
            }
        }
        
        public static string Str14099 {
            get {
                return ResourceManager.GetString("Str14099", resourceCulture);
            }
        }
        
        public static string Str14100 {
            get {
                return ResourceManager.GetString("Str14100", resourceCulture);
            }
        }
        
        public static string Str14101 {
            get {
                return ResourceManager.GetString("Str14101", resourceCulture);
            }
        }
    }
}
