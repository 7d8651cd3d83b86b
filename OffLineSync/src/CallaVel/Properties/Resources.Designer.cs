namespace CallaVel.Properties {
    
    
    public partial class Resources {
        
        public static string Str10004 {
            get {
                return ResourceManager.GetString("Str10004", resourceCulture);
            }
        }
        
        public static string Str10005 {
            get {
                return ResourceManager.GetString("Str10005", resourceCulture);
            }
        }
        
        public static string Str10006 {
            get {
                return ResourceManager.GetString("Str10006", resourceCulture);
            }
        }
        
        public static string Str10007 {
            get {
                return ResourceManager.GetString("Str10007", resourceCulture);
            }
        }
        
        public static string Str10008 {
            get {
                return ResourceManager.GetString("Str10008", resourceCulture);
            }
        }
        
        public static string Str10009 {
            get {
                return ResourceManager.GetString("Str10009", resourceCulture);
            }
        }
        
        public static string Str10010 {
            get {
                return ResourceManager.GetString("Str10010", resourceCulture);
            }
        }
        
        public static string Str10011 {
            get {
                return ResourceManager.GetString("Str10011", resourceCulture);
            }
        }
        
        public static string Str10012 {
            get {
                return ResourceManager.GetString("Str10012", resourceCulture);
            }
        }
        
        public static string Str10013 {
            get {
                return ResourceManager.GetString("Str10013", resourceCulture);
            }
        }
        
        public static string Str10014 {
            get {
                return ResourceManager.GetString("Str10014", resourceCulture);
            }
        }
        
        public static string Str10015 {
            get {
                return ResourceManager.GetString("Str10015", resourceCulture);
            }
        }
        
        public static string Str10016 {
            get {
                return ResourceManager.GetString("Str10016", resourceCulture);
            }
        }
        
        public static string Str10017 {
            get {
                return ResourceManager.GetString("Str10017", resourceCulture);
            }
        }
        
        public static string Str10018 {
            get {
                return ResourceManager.GetString("Str10018", resourceCulture);
            }
        }
        
        public static string Str10019 {
            get {
                return ResourceManager.GetString("Str10019", resourceCulture);
            }
        }
        
        public static string Str10020 {
            get {
                return ResourceManager.GetString("Str10020", resourceCulture);
            }
        }
        
        public static string Str10021 {
            get {
                return ResourceManager.GetString("Str10021", resourceCulture);
            }
        }
        
        public static string Str10022 {
            get {
                return ResourceManager.GetString("Str10022", resourceCulture);
            }
        }
        
        public static string Str10023 {
            get {
                return ResourceManager.GetString("Str10023", resourceCulture);
            }
        }
        
        public static string Str10024 {
            get {
                return ResourceManager.GetString("Str10024", resourceCulture);
            }
        }
        
        public static string Str10025 {
            get {
                return ResourceManager.GetString("Str10025", resourceCulture);
            }
        }
        
        public static string Str10026 {
            get {
                return ResourceManager.GetString("Str10026", resourceCulture);
            }
        }
        
        public static string Str10027 {
            get {
                return ResourceManager.GetString("Str10027", resourceCulture);
            }
        }
        
        public static string Str10028 {
            get {
                return ResourceManager.GetString("Str10028", resourceCulture);
            }
        }
        
        public static string Str10029 {
            get {
                return ResourceManager.GetString("Str10029", resourceCulture);
            }
        }
        
        public static string Str10030 {
            get {
                return ResourceManager.GetString("Str10030", resourceCulture);
            }
        }
        
        public static string Str10031 {
            get {
                return ResourceManager.GetString("Str10031", resourceCulture);
            }
        }
        
        public static string Str10032 {
            get {
                return ResourceManager.GetString("Str10032", resourceCulture);
            }
        }
        
        public static string Str10033 {
            get {
                return ResourceManager.GetString("Str10033", resourceCulture);
            }
        }
        
        public static string Str10034 {
            get {
                return ResourceManager.GetString("Str10034", resourceCulture);
            }
        }
        
        public static string Str10035 {
            get {
                return ResourceManager.GetString("Str10035", resourceCulture);
            }
        }
        
        public static string Str10036 {
            get {
                return ResourceManager.GetString("Str10036", resourceCulture);
            }
        }
        
        public static string Str10037 {
            get {
                return ResourceManager.GetString("Str10037", resourceCulture);
            }
        }
        
        public static string Str10038 {
            get {
                return ResourceManager.GetString("Str10038", resourceCulture);
            }
        }
        
        public static string Str10039 {
            get {
                return ResourceManager.GetString("Str10039", resourceCulture);
            }
        }
        
        public static string Str10040 {
            get {
                return ResourceManager.GetString("Str10040", resourceCulture);
            }
        }
        
        public static string Str10041 {
            get {
                return ResourceManager.GetString("Str10041", resourceCulture);
            }
        }
        
        public static string Str10042 {
            get {
                return ResourceManager.GetString("Str10042", resourceCulture);
            }
        }
        
        public static string Str10043 {
            get {
                return ResourceManager.GetString("Str10043", resourceCulture);
            }
        }
        
        public static string Str10044 {
            get {
                return ResourceManager.GetString("Str10044", resourceCulture);
            }
        }
        
        public static string Str10045 {
            get {
                return ResourceManager.GetString("Str10045", resourceCulture);
            }
        }
        
        public static string Str10046 {
            get {
                return ResourceManager.GetString("Str10046", resourceCulture);
            }
        }
        
        public static string Str10047 {
            get {
                return ResourceManager.GetString("Str10047", resourceCulture);
            }
        }
        
        public static string Str10048 {
            get {
                return ResourceManager.GetString("Str10048", resourceCulture);
            }
        }
        
        public static string Str10049 {
            get {
                return ResourceManager.GetString("Str10049", resourceCulture);
            }
        }
        
        public static string Str10050 {
            get {
                return ResourceManager.GetString("Str10050", resourceCulture);
            }
        }
        
        public static string Str10051 {
            get {
                return ResourceManager.GetString("Str10051", resourceCulture);
            }
        }
        
        public static string Str10052 {
            get {
                return ResourceManager.GetString("Str10052", resourceCulture);
            }
        }
        
        public static string Str10053 {
            get {
                return ResourceManager.GetString("Str10053", resourceCulture);
            }
        }
        
        public static string Str10054 {
            get {
                return ResourceManager.GetString("Str10054", resourceCulture);
            }
        }
        
        public static string Str10055 {
            get {
                return ResourceManager.GetString("Str10055", resourceCulture);
            }
        }
        
        public static string Str10056 {
            get {
                return ResourceManager.GetString("Str10056", resourceCulture);
            }
        }
        
        public static string Str10057 {
            get {
                return ResourceManager.GetString("Str10057", resourceCulture);
            }
        }
        
        public static string Str10058 {
            get {
                return ResourceManager.GetString("Str10058", resourceCulture);
            }
        }
        
        public static string Str10059 {
            get {
                return ResourceManager.GetString("Str10059", resourceCulture);
            }
        }
        
        public static string Str10060 {
            get {
                return ResourceManager.GetString("Str10060", resourceCulture);
            }
        }
        
        public static string Str10061 {
            get {
                return ResourceManager.GetString("Str10061", resourceCulture);
            }
        }
        
        public static string Str10062 {
            get {
                return ResourceManager.GetString("Str10062", resourceCulture);
            }
        }
        
        public static string Str10063 {
            get {
                return ResourceManager.GetString("Str10063", resourceCulture);
            }
        }
        
        public static string Str10064 {
            get {
                return ResourceManager.GetString("Str10064", resourceCulture);
            }
        }
        
        public static string Str10065 {
            get {
                return ResourceManager.GetString("Str10065", resourceCulture);
            }
        }
        
        public static string Str10066 {
            get {
                return ResourceManager.GetString("Str10066", resourceCulture);
            }
        }
        
        public static string Str10067 {
            get {
                return ResourceManager.GetString("Str10067", resourceCulture);
            }
        }
        
        public static string Str10068 {
            get {
                return ResourceManager.GetString("Str10068", resourceCulture);
            }
        }
        
        public static string Str10069 {
            get {
                return ResourceManager.GetString("Str10069", resourceCulture);
            }
        }
        
        public static string Str10070 {
            get {
                return ResourceManager.GetString("Str10070", resourceCulture);
            }
        }
        
        public static string Str10071 {
            get {
                return ResourceManager.GetString("Str10071", resourceCulture);
            }
        }
        
        public static string Str10072 {
            get {
                return ResourceManager.GetString("Str10072", resourceCulture);
            }
        }
        
        public static string Str10073 {
            get {
                return ResourceManager.GetString("Str10073", resourceCulture);
            }
        }
        
        public static string Str10074 {
            get {
                return ResourceManager.GetString("Str10074", resourceCulture);
            }
        }
        
        public static string Str10075 {
            get {
                return ResourceManager.GetString("Str10075", resourceCulture);
            }
        }
        
        public static string Str10076 {
            get {
                return ResourceManager.GetString("Str10076", resourceCulture);
            }
        }
        
        public static string Str10077 {
            get {
                return ResourceManager.GetString("Str10077", resourceCulture);
            }
        }
        
        public static string Str10078 {
            get {
                return ResourceManager.GetString("Str10078", resourceCulture);
            }
        }
        
        public static string Str10079 {
            get {
                return ResourceManager.GetString("Str10079", resourceCulture);
            }
        }
        
        public static string Str10080 {
            get {
                return ResourceManager.GetString("Str10080", resourceCulture);
            }
        }
        
        public static string Str10081 {
            get {
                return ResourceManager.GetString("Str10081", resourceCulture);
            }
        }
        
        public static string Str10082 {
            get {
                return ResourceManager.GetString("Str10082", resourceCulture);
            }
        }
        
        public static string Str10083 {
            get {
                return ResourceManager.GetString("Str10083", resourceCulture);
            }
        }
        
        public static string Str10084 {
            get {
                return ResourceManager.GetString("Str10084", resourceCulture);
            }
        }
        
        public static string Str10085 {
            get {
                return ResourceManager.GetString("Str10085", resourceCulture);
            }
        }
        
        public static string Str10086 {
            get {
                return ResourceManager.GetString("Str10086", resourceCulture);
            }
        }
        
        public static string Str10087 {
            get {
                return ResourceManager.GetString("Str10087", resourceCulture);
            }
        }
        
        public static string Str10088 {
            get {
                return ResourceManager.GetString("Str10088", resourceCulture);
            }
        }
        
        public static string Str10089 {
            get {
                return ResourceManager.GetString("Str10089", resourceCulture);
            }
        }
        
        public static string Str10090 {
            get {
                return ResourceManager.GetString("Str10090", resourceCulture);
            }
        }
        
        public static string Str10091 {
            get {
                return ResourceManager.GetString("Str10091", resourceCulture);
            }
        }
        
        public static string Str10092 {
            get {
                return ResourceManager.GetString("Str10092", resourceCulture);
            }
        }
        
        public static string Str10093 {
            get {
                return ResourceManager.GetString("Str10093", resourceCulture);
            }
        }
        
        public static string Str10094 {
            get {
                return ResourceManager.GetString("Str10094", resourceCulture);
            }
        }
        
        public static string Str10095 {
            get {
                return ResourceManager.GetString("Str10095", resourceCulture);
            }
        }
        
        public static string Str10096 {
            get {
                return ResourceManager.GetString("Str10096", resourceCulture);
            }
        }
        
        public static string Str10097 {
            get {
                return ResourceManager.GetString("Str10097", resourceCulture);
            }
        }
        
        public static string Str10098 {
            get {
                return ResourceManager.GetString("Str10098", resourceCulture);
            }
        }
        
        public static string Str10099 {
            get {
                return ResourceManager.GetString("Str10099", resourceCulture);
            }
        }
        
        public static string Str10100 {
            get {
                return ResourceManager.GetString("Str10100", resourceCulture);
            }
        }
        
        public static string Str10101 {
            get {
                return ResourceManager.GetString("Str10101", resourceCulture);
            }
        }
        
        public static string Str10102 {
            get {
                return ResourceManager.GetString("Str10102", resourceCulture);
            }
        }
        
        public static string Str10103 {
            get {
                return ResourceManager.GetString("Str10103", resourceCulture);
            }
        }
        
        public static string Str10104 {
            get {
                return ResourceManager.GetString("Str10104", resourceCulture);
            }
        }
        
        public static string Str10105 {
            get {
                return ResourceManager.GetString("Str10105", resourceCulture);
            }
        }
        
        public static string Str10106 {
            get {
                return ResourceManager.GetString("Str10106", resourceCulture);
            }
        }
        
        public static string Str10107 {
            get {
                return ResourceManager.GetString("Str10107", resourceCulture);
            }
        }
        
        public static string Str10108 {
            get {
                return ResourceManager.GetString("Str10108", resourceCulture);
            }
        }
        
        public static string Str10109 {
            get {
                return ResourceManager.GetString("Str10109", resourceCulture);
            }
        }
        
        public static string Str10110 {
            get {
                return ResourceManager.GetString("Str10110", resourceCulture);
            }
        }
        
        public static string Str10111 {
            get {
                return ResourceManager.GetString("Str10111", resourceCulture);
            }
        }
        
        public static string Str10112 {
            get {
                return ResourceManager.GetString("Str10112", resourceCulture);
            }
        }
        
        public static string Str10113 {
            get {
                return ResourceManager.GetString("Str10113", resourceCulture);
            }
        }
        
        public static string Str10114 {
            get {
                return ResourceManager.GetString("Str10114", resourceCulture);
            }
        }
        
        public static string Str10115 {
            get {
                return ResourceManager.GetString("Str10115", resourceCulture);
            }
        }
        
        public static string Str10116 {
            get {
                return ResourceManager.GetString("Str10116", resourceCulture);
            }
        }
        
        public static string Str10117 {
            get {
                return ResourceManager.GetString("Str10117", resourceCulture);
            }
        }
        
        public static string Str10118 {
            get {
                return ResourceManager.GetString("Str10118", resourceCulture);
            }
        }
        
        public static string Str10119 {
            get {
                return ResourceManager.GetString("Str10119", resourceCulture);
            }
        }
        
        public static string Str10120 {
            get {
                return ResourceManager.GetString("Str10120", resourceCulture);
            }
        }
        
        public static string Str10121 {
            get {
                return ResourceManager.GetString("Str10121", resourceCulture);
            }
        }
        
        public static string Str10122 {
            get {
                return ResourceManager.GetString("Str10122", resourceCulture);
            }
        }
        
        public static string Str10123 {
            get {
                return ResourceManager.GetString("Str10123", resourceCulture);
            }
        }
        
        public static string Str10124 {
            get {
                return ResourceManager.GetString("Str10124", resourceCulture);
            }
        }
        
        public static string Str10125 {
            get {
                return ResourceManager.GetString("Str10125", resourceCulture);
            }
        }
        
        public static string Str10126 {
            get {
                return ResourceManager.GetString("Str10126", resourceCulture);
            }
        }
        
        public static string Str10127 {
            get {
                return ResourceManager.GetString("Str10127", resourceCulture);
            }
        }
        
        public static string Str10128 {
            get {
                return ResourceManager.GetString("Str10128", resourceCulture);
            }
        }
        
        public static string Str10129 {
            get {
                return ResourceManager.GetString("Str10129", resourceCulture);
            }
        }
        
        public static string Str10130 {
            get {
                return ResourceManager.GetString("Str10130", resourceCulture);
            }
        }
        
        public static string Str10131 {
            get {
                return ResourceManager.GetString("Str10131", resourceCulture);
            }
        }
        
        public static string Str10132 {
            get {
                return ResourceManager.GetString("Str10132", resourceCulture);
            }
        }
        
        public static string Str10133 {
            get {
                return ResourceManager.GetString("Str10133", resourceCulture);
            }
        }
        
        public static string Str10134 {
            get {
                return ResourceManager.GetString("Str10134", resourceCulture);
            }
        }
        
        public static string Str10135 {
            get {
                return ResourceManager.GetString("Str10135", resourceCulture);
            }
        }
        
        public static string Str10136 {
            get {
                return ResourceManager.GetString("Str10136", resourceCulture);
            }
        }
        
        public static string Str10137 {
            get {
                return ResourceManager.GetString("Str10137", resourceCulture);
            }
        }
        
        public static string Str10138 {
            get {
                return ResourceManager.GetString("Str10138", resourceCulture);
            }
        }
        
        public static string Str10139 {
            get {
                return ResourceManager.GetString("Str10139", resourceCulture);
            }
        }
        
        public static string Str10140 {
            get {
                return ResourceManager.GetString("Str10140", resourceCulture);
            }
        }
        
        public static string Str10141 {
            get {
                return ResourceManager.GetString("Str10141", resourceCulture);
            }
        }
        
        public static string Str10142 {
            get {
                return ResourceManager.GetString("Str10142", resourceCulture);
            }
        }
        
        public static string Str10143 {
            get {
                return ResourceManager.GetString("Str10143", resourceCulture);
            }
        }
        
        public static string Str10144 {
            get {
                return ResourceManager.GetString("Str10144", resourceCulture);
            }
        }
        
        public static string Str10145 {
            get {
                return ResourceManager.GetString("Str10145", resourceCulture);
            }
        }
        
        public static string Str10146 {
            get {
                return ResourceManager.GetString("Str10146", resourceCulture);
            }
        }
        
        public static string Str10147 {
            get {
                return ResourceManager.GetString("Str10147", resourceCulture);
            }
        }
        
        public static string Str10148 {
            get {
                return ResourceManager.GetString("Str10148", resourceCulture);
            }
        }
        
        public static string Str10149 {
            get {
                return ResourceManager.GetString("Str10149", resourceCulture);
            }
        }
        
        public static string Str10150 {
            get {
                return ResourceManager.GetString("Str10150", resourceCulture);
            }
        }
        
        public static string Str10151 {
            get {
                return ResourceManager.GetString("Str10151", resourceCulture);
            }
        }
        
        public static string Str10152 {
            get {
                return ResourceManager.GetString("Str10152", resourceCulture);
            }
        }
        
        public static string Str10153 {
            get {
                return ResourceManager.GetString("Str10153", resourceCulture);
            }
        }
        
        public static string Str10154 {
            get {
                return ResourceManager.GetString("Str10154", resourceCulture);
            }
        }
        
        public static string Str10155 {
            get {
                return ResourceManager.GetString("Str10155", resourceCulture);
            }
        }
        
        public static string Str10156 {
            get {
                return ResourceManager.GetString("Str10156", resourceCulture);
            }
        }
        
        public static string Str10157 {
            get {
                return ResourceManager.GetString("Str10157", resourceCulture);
            }
        }
        
        public static string Str10158 {
            get {
                return ResourceManager.GetString("Str10158", resourceCulture);
            }
        }
        
        public static string Str10159 {
            get {
                return ResourceManager.GetString("Str10159", resourceCulture);
            }
        }
        
        public static string Str10160 {
            get {
                return ResourceManager.GetString("Str10160", resourceCulture);
            }
        }
        
        public static string Str10161 {
            get {
                return ResourceManager.GetString("Str10161", resourceCulture);
            }
        }
        
        public static string Str10162 {
            get {
                return ResourceManager.GetString("Str10162", resourceCulture);
            }
        }
        
        public static string Str10163 {
            get {
                return ResourceManager.GetString("Str10163", resourceCulture);
            }
        }
        
        public static string Str10164 {
            get {
                return ResourceManager.GetString("Str10164", resourceCulture);
            }
        }
        
        public static string Str10165 {
            get {
                return ResourceManager.GetString("Str10165", resourceCulture);
            }
        }
        
        public static string Str10166 {
            get {
                return ResourceManager.GetString("Str10166", resourceCulture);
            }
        }
        
        public static string Str10167 {
            get {
                return ResourceManager.GetString("Str10167", resourceCulture);
            }
        }
        
        public static string Str10168 {
            get {
                return ResourceManager.GetString("Str10168", resourceCulture);
            }
        }
        
        public static string Str10169 {
            get {
                return ResourceManager.GetString("Str10169", resourceCulture);
            }
        }
        
        public static string Str10170 {
            get {
                return ResourceManager.GetString("Str10170", resourceCulture);
            }
        }
        
        public static string Str10171 {
            get {
                return ResourceManager.GetString("Str10171", resourceCulture);
            }
        }
        
        public static string Str10172 {
            get {
                return ResourceManager.GetString("Str10172", resourceCulture);
            }
        }
        
        public static string Str10173 {
            get {
                return ResourceManager.GetString("Str10173", resourceCulture);
            }
        }
        
        public static string Str10174 {
            get {
                return ResourceManager.GetString("Str10174", resourceCulture);
            }
        }
        
        public static string Str10175 {
            get {
                return ResourceManager.GetString("Str10175", resourceCulture);
            }
        }
        
        public static string Str10176 {
            get {
                return ResourceManager.GetString("Str10176", resourceCulture);
            }
        }
        
        public static string Str10177 {
            get {
                return ResourceManager.GetString("Str10177", resourceCulture);
            }
        }
        
        public static string Str10178 {
            get {
                return ResourceManager.GetString("Str10178", resourceCulture);
            }
        }
        
        public static string Str10179 {
            get {
                return ResourceManager.GetString("Str10179", resourceCulture);
            }
        }
        
        public static string Str10180 {
            get {
                return ResourceManager.GetString("Str10180", resourceCulture);
            }
        }
        
        public static string Str10181 {
            get {
                return ResourceManager.GetString("Str10181", resourceCulture);
            }
        }
        
        public static string Str10182 {
            get {
                return ResourceManager.GetString("Str10182", resourceCulture);
            }
        }
        
        public static string Str10183 {
            get {
                return ResourceManager.GetString("Str10183", resourceCulture);
            }
        }
        
        public static string Str10184 {
            get {
                return ResourceManager.GetString("Str10184", resourceCulture);
            }
        }
        
        public static string Str10185 {
            get {
                return ResourceManager.GetString("Str10185", resourceCulture);
            }
        }
        
        public static string Str10186 {
            get {
                return ResourceManager.GetString("Str10186", resourceCulture);
            }
        }
        
        public static string Str10187 {
            get {
                return ResourceManager.GetString("Str10187", resourceCulture);
            }
        }
        
        public static string Str10188 {
            get {
                return ResourceManager.GetString("Str10188", resourceCulture);
            }
        }
        
        public static string Str10189 {
            get {
                return ResourceManager.GetString("Str10189", resourceCulture);
            }
        }
        
        public static string Str10190 {
            get {
                return ResourceManager.GetString("Str10190", resourceCulture);
            }
        }
        
        public static string Str10191 {
            get {
                return ResourceManager.GetString("Str10191", resourceCulture);
            }
        }
        
        public static string Str10192 {
            get {
                return ResourceManager.GetString("Str10192", resourceCulture);
            }
        }
        
        public static string Str10193 {
            get {
                return ResourceManager.GetString("Str10193", resourceCulture);
            }
        }
        
        public static string Str10194 {
            get {
                return ResourceManager.GetString("Str10194", resourceCulture);
            }
        }
        
        public static string Str10195 {
            get {
                return ResourceManager.GetString("Str10195", resourceCulture);
            }
        }
        
        public static string Str10196 {
            get {
                return ResourceManager.GetString("Str10196", resourceCulture);
            }
        }
        
        public static string Str10197 {
            get {
                return ResourceManager.GetString("Str10197", resourceCulture);
            }
        }
        
        public static string Str10198 {
            get {
                return ResourceManager.GetString("Str10198", resourceCulture);
            }
        }
        
        public static string Str10199 {
            get {
                return ResourceManager.GetString("Str10199", resourceCulture);
            }
        }
        
        public static string Str10200 {
            get {
                return ResourceManager.GetString("Str10200", resourceCulture);
            }
        }
        
        public static string Str10201 {
            get {
                return ResourceManager.GetString("Str10201", resourceCulture);
            }
        }
        
        public static string Str10202 {
            get {
                return ResourceManager.GetString("Str10202", resourceCulture);
            }
        }
        
        public static string Str10203 {
            get {
                return ResourceManager.GetString("Str10203", resourceCulture);
            }
        }
        
        public static string Str10204 {
            get {
                return ResourceManager.GetString("Str10204", resourceCulture);
            }
        }
        
        public static string Str10205 {
            get {
                return ResourceManager.GetString("Str10205", resourceCulture);
            }
        }
        
        public static string Str10206 {
            get {
                return ResourceManager.GetString("Str10206", resourceCulture);
            }
        }
        
        public static string Str10207 {
            get {
                return ResourceManager.GetString("Str10207", resourceCulture);
            }
        }
        
        public static string Str10208 {
            get {
                return ResourceManager.GetString("Str10208", resourceCulture);
            }
        }
        
        public static string Str10209 {
            get {
                return ResourceManager.GetString("Str10209", resourceCulture);
            }
        }
        
        public static string Str10210 {
            get {
                return ResourceManager.GetString("Str10210", resourceCulture);
            }
        }
        
        public static string Str10211 {
            get {
                return ResourceManager.GetString("Str10211", resourceCulture);
            }
        }
        
        public static string Str10212 {
            get {
                return ResourceManager.GetString("Str10212", resourceCulture);
            }
        }
        
        public static string Str10213 {
            get {
                return ResourceManager.GetString("Str10213", resourceCulture);
            }
        }
        
        public static string Str10214 {
            get {
                return ResourceManager.GetString("Str10214", resourceCulture);
            }
        }
        
        public static string Str10215 {
            get {
                return ResourceManager.GetString("Str10215", resourceCulture);
            }
        }
        
        public static string Str10216 {
            get {
                return ResourceManager.GetString("Str10216", resourceCulture);
            }
        }
        
        public static string Str10217 {
            get {
                return ResourceManager.GetString("Str10217", resourceCulture);
            }
        }
        
        public static string Str10218 {
            get {
                return ResourceManager.GetString("Str10218", resourceCulture);
            }
        }
        
        public static string Str10219 {
            get {
                return ResourceManager.GetString("Str10219", resourceCulture);
            }
        }
        
        public static string Str10220 {
            get {
                return ResourceManager.GetString("Str10220", resourceCulture);
            }
        }
        
        public static string Str10221 {
            get {
                return ResourceManager.GetString("Str10221", resourceCulture);
            }
        }
        
        public static string Str10222 {
            get {
                return ResourceManager.GetString("Str10222", resourceCulture);
            }
        }
        
        public static string Str10223 {
            get {
                return ResourceManager.GetString("Str10223", resourceCulture);
            }
        }
        
        public static string Str10224 {
            get {
                return ResourceManager.GetString("Str10224", resourceCulture);
            }
        }
        
        public static string Str10225 {
            get {
                return ResourceManager.GetString("Str10225", resourceCulture);
            }
        }
        
        public static string Str10226 {
            get {
                return ResourceManager.GetString("Str10226", resourceCulture);
            }
        }
        
        public static string Str10227 {
            get {
                return ResourceManager.GetString("Str10227", resourceCulture);
            }
        }
        
        public static string Str10228 {
            get {
                return ResourceManager.GetString("Str10228", resourceCulture);
            }
        }
        
        public static string Str10229 {
            get {
                return ResourceManager.GetString("Str10229", resourceCulture);
            }
        }
        
        public static string Str10230 {
            get {
                return ResourceManager.GetString("Str10230", resourceCulture);
            }
        }
        
        public static string Str10231 {
            get {
                return ResourceManager.GetString("Str10231", resourceCulture);
            }
        }
        
        public static string Str10232 {
            get {
                return ResourceManager.GetString("Str10232", resourceCulture);
            }
        }
        
        public static string Str10233 {
            get {
                return ResourceManager.GetString("Str10233", resourceCulture);
            }
        }
        
        public static string Str10234 {
            get {
                return ResourceManager.GetString("Str10234", resourceCulture);
            }
        }
        
        public static string Str10235 {
            get {
                return ResourceManager.GetString("Str10235", resourceCulture);
            }
        }
        
        public static string Str10236 {
            get {
                return ResourceManager.GetString("Str10236", resourceCulture);
            }
        }
        
        public static string Str10237 {
            get {
                return ResourceManager.GetString("Str10237", resourceCulture);
            }
        }
        
        public static string Str10238 {
            get {
                return ResourceManager.GetString("Str10238", resourceCulture);
            }
        }
        
        public static string Str10239 {
            get {
                return ResourceManager.GetString("Str10239", resourceCulture);
            }
        }
        
        public static string Str10240 {
            get {
                return ResourceManager.GetString("Str10240", resourceCulture);
            }
        }
        
        public static string Str10241 {
            get {
                return ResourceManager.GetString("Str10241", resourceCulture);
            }
        }
        
        public static string Str10242 {
            get {
                return ResourceManager.GetString("Str10242", resourceCulture);
            }
        }
        
        public static string Str10243 {
            get {
                return ResourceManager.GetString("Str10243", resourceCulture);
            }
        }
        
        public static string Str10244 {
            get {
                return ResourceManager.GetString("Str10244", resourceCulture);
            }
        }
        
        public static string Str10245 {
            get {
                return ResourceManager.GetString("Str10245", resourceCulture);
            }
        }
        
        public static string Str10246 {
            get {
                return ResourceManager.GetString("Str10246", resourceCulture);
            }
        }
        
        public static string Str10247 {
            get {
                return ResourceManager.GetString("Str10247", resourceCulture);
            }
        }
        
        public static string Str10248 {
            get {
                return ResourceManager.GetString("Str10248", resourceCulture);
            }
        }
        
        public static string Str10249 {
            get {
                return ResourceManager.GetString("Str10249", resourceCulture);
            }
        }
        
        public static string Str10250 {
            get {
                return ResourceManager.GetString("Str10250", resourceCulture);
            }
        }
        
        public static string Str10251 {
            get {
                return ResourceManager.GetString("Str10251", resourceCulture);
            }
        }
        
        public static string Str10252 {
            get {
                return ResourceManager.GetString("Str10252", resourceCulture);
            }
        }
        
        public static string Str10253 {
            get {
                return ResourceManager.GetString("Str10253", resourceCulture);
            }
        }
        
        public static string Str10254 {
            get {
                return ResourceManager.GetString("Str10254", resourceCulture);
            }
        }
        
        public static string Str10255 {
            get {
                return ResourceManager.GetString("Str10255", resourceCulture);
            }
        }
        
        public static string Str10256 {
            get {
                return ResourceManager.GetString("Str10256", resourceCulture);
            }
        }
        
        public static string Str10257 {
            get {
                return ResourceManager.GetString("Str10257", resourceCulture);
            }
        }
        
        public static string Str10258 {
            get {
                return ResourceManager.GetString("Str10258", resourceCulture);
            }
        }
        
        public static string Str10259 {
            get {
                return ResourceManager.GetString("Str10259", resourceCulture);
            }
        }
        
        public static string Str10260 {
            get {
                return ResourceManager.GetString("Str10260", resourceCulture);
            }
        }
        
        public static string Str10261 {
            get {
                return ResourceManager.GetString("Str10261", resourceCulture);
            }
        }
        
        public static string Str10262 {
            get {
                return ResourceManager.GetString("Str10262", resourceCulture);
            }
        }
        
        public static string Str10263 {
            get {
                return ResourceManager.GetString("Str10263", resourceCulture);
            }
        }
        
        public static string Str10264 {
            get {
                return ResourceManager.GetString("Str10264", resourceCulture);
            }
        }
        
        public static string Str10265 {
            get {
                return ResourceManager.GetString("Str10265", resourceCulture);
            }
        }
        
        public static string Str10266 {
            get {
                return ResourceManager.GetString("Str10266", resourceCulture);
            }
        }
        
        public static string Str10267 {
            get {
                return ResourceManager.GetString("Str10267", resourceCulture);
            }
        }
        
        public static string Str10268 {
            get {
                return ResourceManager.GetString("Str10268", resourceCulture);
            }
        }
        
        public static string Str10269 {
            get {
                return ResourceManager.GetString("Str10269", resourceCulture);
            }
        }
        
        public static string Str10270 {
            get {
                return ResourceManager.GetString("Str10270", resourceCulture);
            }
        }
        
        public static string Str10271 {
            get {
                return ResourceManager.GetString("Str10271", resourceCulture);
            }
        }
        
        public static string Str10272 {
            get {
                return ResourceManager.GetString("Str10272", resourceCulture);
            }
        }
        
        public static string Str10273 {
            get {
                return ResourceManager.GetString("Str10273", resourceCulture);
            }
        }
        
        public static string Str10274 {
            get {
                return ResourceManager.GetString("Str10274", resourceCulture);
            }
        }
        
        public static string Str10275 {
            get {
                return ResourceManager.GetString("Str10275", resourceCulture);
            }
        }
        
        public static string Str10276 {
            get {
                return ResourceManager.GetString("Str10276", resourceCulture);
            }
        }
        
        public static string Str10277 {
            get {
                return ResourceManager.GetString("Str10277", resourceCulture);
            }
        }
        
        public static string Str10278 {
            get {
                return ResourceManager.GetString("Str10278", resourceCulture);
            }
        }
        
        public static string Str10279 {
            get {
                return ResourceManager.GetString("Str10279", resourceCulture);
            }
        }
        
        public static string Str10280 {
            get {
                return ResourceManager.GetString("Str10280", resourceCulture);
            }
        }
        
        public static string Str10281 {
            get {
                return ResourceManager.GetString("Str10281", resourceCulture);
            }
        }
        
        public static string Str10282 {
            get {
                return ResourceManager.GetString("Str10282", resourceCulture);
            }
        }
        
        public static string Str11001 {
            get {
                return ResourceManager.GetString("Str11001", resourceCulture);
            }
        }
    }
}
