namespace J3Main.Properties {
    public partial class Resources {
        
        public static string Str14102 {
            get {
                return ResourceManager.GetString("Str14102", resourceCulture);
            }
        }
        
        public static string Str14103 {
            get {
                return ResourceManager.GetString("Str14103", resourceCulture);
            }
        }
        
        public static string Str14104 {
            get {
                return ResourceManager.GetString("Str14104", resourceCulture);
            }
        }
        
        public static string Str14105 {
            get {
                return ResourceManager.GetString("Str14105", resourceCulture);
            }
        }
        
        public static string Str14106 {
            get {
                return ResourceManager.GetString("Str14106", resourceCulture);
            }
        }
        
        public static string Str14107 {
            get {
                return ResourceManager.GetString("Str14107", resourceCulture);
            }
        }
        
        public static string Str14108 {
            get {
                return ResourceManager.GetString("Str14108", resourceCulture);
            }
        }
        
        public static string Str14109 {
            get {
                return ResourceManager.GetString("Str14109", resourceCulture);
            }
        }
        
        public static string Str14110 {
            get {
                return ResourceManager.GetString("Str14110", resourceCulture);
            }
        }
        
        public static string Str14111 {
            get {
                return ResourceManager.GetString("Str14111", resourceCulture);
            }
        }
        
        public static string Str14112 {
            get {
                return ResourceManager.GetString("Str14112", resourceCulture);
            }
        }
        
        public static string Str14113 {
            get {
                return ResourceManager.GetString("Str14113", resourceCulture);
            }
        }
        
        public static string Str14114 {
            get {
                return ResourceManager.GetString("Str14114", resourceCulture);
            }
        }
        
        public static string Str14115 {
            get {
                return ResourceManager.GetString("Str14115", resourceCulture);
            }
        }
        
        public static string Str14116 {
            get {
                return ResourceManager.GetString("Str14116", resourceCulture);
            }
        }
        
        public static string Str14117 {
            get {
                return ResourceManager.GetString("Str14117", resourceCulture);
            }
        }
        
        public static string Str14118 {
            get {
                return ResourceManager.GetString("Str14118", resourceCulture);
            }
        }
        
        public static string Str14119 {
            get {
                return ResourceManager.GetString("Str14119", resourceCulture);
            }
        }
        
        public static string Str14120 {
            get {
                return ResourceManager.GetString("Str14120", resourceCulture);
            }
        }
        
        public static string Str14121 {
            get {
                return ResourceManager.GetString("Str14121", resourceCulture);
            }
        }
        
        public static string Str14122 {
            get {
                return ResourceManager.GetString("Str14122", resourceCulture);
            }
        }
        
        public static string Str14123 {
            get {
                return ResourceManager.GetString("Str14123", resourceCulture);
            }
        }
        
        public static string Str14124 {
            get {
                return ResourceManager.GetString("Str14124", resourceCulture);
            }
        }
        
        public static string Str14125 {
            get {
                return ResourceManager.GetString("Str14125", resourceCulture);
            }
        }
        
        public static string Str14126 {
            get {
                return ResourceManager.GetString("Str14126", resourceCulture);
            }
        }
        
        public static string Str14127 {
            get {
                return ResourceManager.GetString("Str14127", resourceCulture);
            }
        }
        
        public static string Str14128 {
            get {
                return ResourceManager.GetString("Str14128", resourceCulture);
            }
        }
        
        public static string Str14129 {
            get {
                return ResourceManager.GetString("Str14129", resourceCulture);
            }
        }
        
        public static string Str14130 {
            get {
                return ResourceManager.GetString("Str14130", resourceCulture);
            }
        }
        
        public static string Str14131 {
            get {
                return ResourceManager.GetString("Str14131", resourceCulture);
            }
        }
        
        public static string Str14132 {
            get {
                return ResourceManager.GetString("Str14132", resourceCulture);
            }
        }
        
        public static string Str14133 {
            get {
                return ResourceManager.GetString("Str14133", resourceCulture);
            }
        }
        
        public static string Str14134 {
            get {
                return ResourceManager.GetString("Str14134", resourceCulture);
            }
        }
        
        public static string Str14135 {
            get {
                return ResourceManager.GetString("Str14135", resourceCulture);
            }
        }
        
        public static string Str14136 {
            get {
                return ResourceManager.GetString("Str14136", resourceCulture);
            }
        }
        
        public static string Str14137 {
            get {
                return ResourceManager.GetString("Str14137", resourceCulture);
            }
        }
        
        public static string Str14138 {
            get {
                return ResourceManager.GetString("Str14138", resourceCulture);
            }
        }
        
        public static string Str14139 {
            get {
                return ResourceManager.GetString("Str14139", resourceCulture);
            }
        }
        
        public static string Str14140 {
            get {
                return ResourceManager.GetString("Str14140", resourceCulture);
            }
        }
        
        public static string Str14141 {
            get {
                return ResourceManager.GetString("Str14141", resourceCulture);
            }
        }
        
        public static string Str14142 {
            get {
                return ResourceManager.GetString("Str14142", resourceCulture);
            }
        }
        
        public static string Str14143 {
            get {
                return ResourceManager.GetString("Str14143", resourceCulture);
            }
        }
        
        public static string Str14144 {
            get {
                return ResourceManager.GetString("Str14144", resourceCulture);
            }
        }
        
        public static string Str14145 {
            get {
                return ResourceManager.GetString("Str14145", resourceCulture);
            }
        }
        
        public static string Str14146 {
            get {
                return ResourceManager.GetString("Str14146", resourceCulture);
            }
        }
        
        public static string Str14147 {
            get {
                return ResourceManager.GetString("Str14147", resourceCulture);
            }
        }
        
        public static string Str14148 {
            get {
                return ResourceManager.GetString("Str14148", resourceCulture);
            }
        }
        
        public static string Str14149 {
            get {
                return ResourceManager.GetString("Str14149", resourceCulture);
            }
        }
        
        public static string Str14150 {
            get {
                return ResourceManager.GetString("Str14150", resourceCulture);
            }
        }
        
        public static string Str14151 {
            get {
                return ResourceManager.GetString("Str14151", resourceCulture);
            }
        }
        
        public static string Str14152 {
            get {
                return ResourceManager.GetString("Str14152", resourceCulture);
            }
        }
        
        public static string Str14153 {
            get {
                return ResourceManager.GetString("Str14153", resourceCulture);
            }
        }
        
        public static string Str14154 {
            get {
                return ResourceManager.GetString("Str14154", resourceCulture);
            }
        }
        
        public static string Str14155 {
            get {
                return ResourceManager.GetString("Str14155", resourceCulture);
            }
        }
        
        public static string Str14156 {
            get {
                return ResourceManager.GetString("Str14156", resourceCulture);
            }
        }
        
        public static string Str14157 {
            get {
                return ResourceManager.GetString("Str14157", resourceCulture);
            }
        }
        
        public static string Str14158 {
            get {
                return ResourceManager.GetString("Str14158", resourceCulture);
            }
        }
        
        public static string Str14159 {
            get {
                return ResourceManager.GetString("Str14159", resourceCulture);
            }
        }
        
        public static string Str14160 {
            get {
                return ResourceManager.GetString("Str14160", resourceCulture);
            }
        }
        
        public static string Str14161 {
            get {
                return ResourceManager.GetString("Str14161", resourceCulture);
            }
        }
        
        public static string Str14162 {
            get {
                return ResourceManager.GetString("Str14162", resourceCulture);
            }
        }
        
        public static string Str14163 {
            get {
                return ResourceManager.GetString("Str14163", resourceCulture);
            }
        }
        
        public static string Str14164 {
            get {
                return ResourceManager.GetString("Str14164", resourceCulture);
            }
        }
        
        public static string Str14165 {
            get {
                return ResourceManager.GetString("Str14165", resourceCulture);
            }
        }
        
        public static string Str14166 {
            get {
                return ResourceManager.GetString("Str14166", resourceCulture);
            }
        }
        
        public static string Str14167 {
            get {
                return ResourceManager.GetString("Str14167", resourceCulture);
            }
        }
        
        public static string Str14168 {
            get {
                return ResourceManager.GetString("Str14168", resourceCulture);
            }
        }
        
        public static string Str14169 {
            get {
                return ResourceManager.GetString("Str14169", resourceCulture);
            }
        }
        
        public static string Str14170 {
            get {
                return ResourceManager.GetString("Str14170", resourceCulture);
            }
        }
        
        public static string Str14171 {
            get {
                return ResourceManager.GetString("Str14171", resourceCulture);
            }
        }
        
        public static string Str14172 {
            get {
                return ResourceManager.GetString("Str14172", resourceCulture);
            }
        }
        
        public static string Str14173 {
            get {
                return ResourceManager.GetString("Str14173", resourceCulture);
            }
        }
        
        public static string Str14174 {
            get {
                return ResourceManager.GetString("Str14174", resourceCulture);
            }
        }
        
        public static string Str14175 {
            get {
                return ResourceManager.GetString("Str14175", resourceCulture);
            }
        }
        
        public static string Str14176 {
            get {
                return ResourceManager.GetString("Str14176", resourceCulture);
            }
        }
        
        public static string Str14177 {
            get {
                return ResourceManager.GetString("Str14177", resourceCulture);
            }
        }
        
        public static string Str14178 {
            get {
                return ResourceManager.GetString("Str14178", resourceCulture);
            }
        }
        
        public static string Str14179 {
            get {
                return ResourceManager.GetString("Str14179", resourceCulture);
            }
        }
        
        public static string Str14180 {
            get {
                return ResourceManager.GetString("Str14180", resourceCulture);
            }
        }
        
        public static string Str14181 {
            get {
                return ResourceManager.GetString("Str14181", resourceCulture);
            }
        }
        
        public static string Str14182 {
            get {
                return ResourceManager.GetString("Str14182", resourceCulture);
            }
        }
        
        public static string Str14183 {
            get {
                return ResourceManager.GetString("Str14183", resourceCulture);
            }
        }
        
        public static string Str14184 {
            get {
                return ResourceManager.GetString("Str14184", resourceCulture);
            }
        }
        
        public static string Str14185 {
            get {
                return ResourceManager.GetString("Str14185", resourceCulture);
            }
        }
        
        public static string Str14186 {
            get {
                return ResourceManager.GetString("Str14186", resourceCulture);
            }
        }
        
        public static string Str14187 {
            get {
                return ResourceManager.GetString("Str14187", resourceCulture);
            }
        }
        
        public static string Str14188 {
            get {
                return ResourceManager.GetString("Str14188", resourceCulture);
            }
        }
        
        public static string Str14189 {
            get {
                return ResourceManager.GetString("Str14189", resourceCulture);
            }
        }
        
        public static string Str14190 {
            get {
                return ResourceManager.GetString("Str14190", resourceCulture);
            }
        }
        
        public static string Str14191 {
            get {
                return ResourceManager.GetString("Str14191", resourceCulture);
            }
        }
        
        public static string Str14192 {
            get {
                return ResourceManager.GetString("Str14192", resourceCulture);
            }
        }
        
        public static string Str14193 {
            get {
                return ResourceManager.GetString("Str14193", resourceCulture);
            }
        }
        
        public static string Str14194 {
            get {
                return ResourceManager.GetString("Str14194", resourceCulture);
            }
        }
        
        public static string Str14195 {
            get {
                return ResourceManager.GetString("Str14195", resourceCulture);
            }
        }
        
        public static string Str14196 {
            get {
                return ResourceManager.GetString("Str14196", resourceCulture);
            }
        }
        
        public static string Str14197 {
            get {
                return ResourceManager.GetString("Str14197", resourceCulture);
            }
        }
        
        public static string Str14198 {
            get {
                return ResourceManager.GetString("Str14198", resourceCulture);
            }
        }
        
        public static string Str14199 {
            get {
                return ResourceManager.GetString("Str14199", resourceCulture);
            }
        }
        
        public static string Str14200 {
            get {
                return ResourceManager.GetString("Str14200", resourceCulture);
            }
        }
        
        public static string Str14201 {
            get {
                return ResourceManager.GetString("Str14201", resourceCulture);
            }
        }
        
        public static string Str14202 {
            get {
                return ResourceManager.GetString("Str14202", resourceCulture);
            }
        }
        
        public static string Str14203 {
            get {
                return ResourceManager.GetString("Str14203", resourceCulture);
            }
        }
        
        public static string Str14204 {
            get {
                return ResourceManager.GetString("Str14204", resourceCulture);
            }
        }
        
        public static string Str14205 {
            get {
                return ResourceManager.GetString("Str14205", resourceCulture);
            }
        }
        
        public static string Str14206 {
            get {
                return ResourceManager.GetString("Str14206", resourceCulture);
            }
        }
        
        public static string Str14207 {
            get {
                return ResourceManager.GetString("Str14207", resourceCulture);
            }
        }
        
        public static string Str14208 {
            get {
                return ResourceManager.GetString("Str14208", resourceCulture);
            }
        }
        
        public static string Str14209 {
            get {
                return ResourceManager.GetString("Str14209", resourceCulture);
            }
        }
        
        public static string Str14210 {
            get {
                return ResourceManager.GetString("Str14210", resourceCulture);
            }
        }
        
        public static string Str14211 {
            get {
                return ResourceManager.GetString("Str14211", resourceCulture);
            }
        }
        
        public static string Str14212 {
            get {
                return ResourceManager.GetString("Str14212", resourceCulture);
            }
        }
        
        public static string Str14213 {
            get {
                return ResourceManager.GetString("Str14213", resourceCulture);
            }
        }
        
        public static string Str14214 {
            get {
                return ResourceManager.GetString("Str14214", resourceCulture);
            }
        }
        
        public static string Str14215 {
            get {
                return ResourceManager.GetString("Str14215", resourceCulture);
            }
        }
        
        public static string Str14216 {
            get {
                return ResourceManager.GetString("Str14216", resourceCulture);
            }
        }
        
        public static string Str14217 {
            get {
                return ResourceManager.GetString("Str14217", resourceCulture);
            }
        }
        
        public static string Str14218 {
            get {
                return ResourceManager.GetString("Str14218", resourceCulture);
            }
        }
        
        public static string Str14219 {
            get {
                return ResourceManager.GetString("Str14219", resourceCulture);
            }
        }
        
        public static string Str14220 {
            get {
                return ResourceManager.GetString("Str14220", resourceCulture);
            }
        }
        
        public static string Str14221 {
            get {
                return ResourceManager.GetString("Str14221", resourceCulture);
            }
        }
        
        public static string Str14222 {
            get {
                return ResourceManager.GetString("Str14222", resourceCulture);
            }
        }
        
        public static string Str14223 {
            get {
                return ResourceManager.GetString("Str14223", resourceCulture);
            }
        }
        
        public static string Str14224 {
            get {
                return ResourceManager.GetString("Str14224", resourceCulture);
            }
        }
        
        public static string Str14225 {
            get {
                return ResourceManager.GetString("Str14225", resourceCulture);
            }
        }
        
        public static string Str14226 {
            get {
                return ResourceManager.GetString("Str14226", resourceCulture);
            }
        }
        
        public static string Str14227 {
            get {
                return ResourceManager.GetString("Str14227", resourceCulture);
            }
        }
        
        public static string Str14228 {
            get {
                return ResourceManager.GetString("Str14228", resourceCulture);
            }
        }
        
        public static string Str14229 {
            get {
                return ResourceManager.GetString("Str14229", resourceCulture);
            }
        }
        
        public static string Str14230 {
            get {
                return ResourceManager.GetString("Str14230", resourceCulture);
            }
        }
        
        public static string Str14231 {
            get {
                return ResourceManager.GetString("Str14231", resourceCulture);
            }
        }
        
        public static string Str14232 {
            get {
                return ResourceManager.GetString("Str14232", resourceCulture);
            }
        }
        
        public static string Str14233 {
            get {
                return ResourceManager.GetString("Str14233", resourceCulture);
            }
        }
        
        public static string Str14234 {
            get {
                return ResourceManager.GetString("Str14234", resourceCulture);
            }
        }
        
        public static string Str14235 {
            get {
                return ResourceManager.GetString("Str14235", resourceCulture);
            }
        }
        
        public static string Str14236 {
            get {
                return ResourceManager.GetString("Str14236", resourceCulture);
            }
        }
        
        public static string Str14237 {
            get {
                return ResourceManager.GetString("Str14237", resourceCulture);
            }
        }
        
        public static string Str14238 {
            get {
                return ResourceManager.GetString("Str14238", resourceCulture);
            }
        }
        
        public static string Str14239 {
            get {
                return ResourceManager.GetString("Str14239", resourceCulture);
            }
        }
        
        public static string Str14240 {
            get {
                return ResourceManager.GetString("Str14240", resourceCulture);
            }
        }
        
        public static string Str14241 {
            get {
                return ResourceManager.GetString("Str14241", resourceCulture);
            }
        }
        
        public static string Str14242 {
            get {
                return ResourceManager.GetString("Str14242", resourceCulture);
            }
        }
        
        public static string Str14243 {
            get {
                return ResourceManager.GetString("Str14243", resourceCulture);
            }
        }
        
        public static string Str14244 {
            get {
                return ResourceManager.GetString("Str14244", resourceCulture);
            }
        }
        
        public static string Str14245 {
            get {
                return ResourceManager.GetString("Str14245", resourceCulture);
            }
        }
        
        public static string Str14246 {
            get {
                return ResourceManager.GetString("Str14246", resourceCulture);
            }
        }
        
        public static string Str14247 {
            get {
                return ResourceManager.GetString("Str14247", resourceCulture);
            }
        }
        
        public static string Str14248 {
            get {
                return ResourceManager.GetString("Str14248", resourceCulture);
            }
        }
        
        public static string Str14249 {
            get {
                return ResourceManager.GetString("Str14249", resourceCulture);
            }
        }
        
        public static string Str14250 {
            get {
                return ResourceManager.GetString("Str14250", resourceCulture);
            }
        }
        
        public static string Str14251 {
            get {
                return ResourceManager.GetString("Str14251", resourceCulture);
            }
        }
        
        public static string Str14252 {
            get {
                return ResourceManager.GetString("Str14252", resourceCulture);
            }
        }
        
        public static string Str14253 {
            get {
                return ResourceManager.GetString("Str14253", resourceCulture);
            }
        }
        
        public static string Str14254 {
            get {
                return ResourceManager.GetString("Str14254", resourceCulture);
            }
        }
        
        public static string Str14255 {
            get {
                return ResourceManager.GetString("Str14255", resourceCulture);
            }
        }
        
        public static string Str14256 {
            get {
                return ResourceManager.GetString("Str14256", resourceCulture);
            }
        }
        
        public static string Str14257 {
            get {
                return ResourceManager.GetString("Str14257", resourceCulture);
            }
        }
        
        public static string Str14258 {
            get {
                return ResourceManager.GetString("Str14258", resourceCulture);
            }
        }
        
        public static string Str14259 {
            get {
                return ResourceManager.GetString("Str14259", resourceCulture);
            }
        }
        
        public static string Str14260 {
            get {
                return ResourceManager.GetString("Str14260", resourceCulture);
            }
        }
        
        public static string Str14261 {
            get {
                return ResourceManager.GetString("Str14261", resourceCulture);
            }
        }
        
        public static string Str14262 {
            get {
                return ResourceManager.GetString("Str14262", resourceCulture);
            }
        }
        
        public static string Str14263 {
            get {
                return ResourceManager.GetString("Str14263", resourceCulture);
            }
        }
        
        public static string Str14264 {
            get {
                return ResourceManager.GetString("Str14264", resourceCulture);
            }
        }
        
        public static string Str14265 {
            get {
                return ResourceManager.GetString("Str14265", resourceCulture);
            }
        }
        
        public static string Str14266 {
            get {
                return ResourceManager.GetString("Str14266", resourceCulture);
            }
        }
        
        public static string Str14267 {
            get {
                return ResourceManager.GetString("Str14267", resourceCulture);
            }
        }
        
        public static string Str14268 {
            get {
                return ResourceManager.GetString("Str14268", resourceCulture);
            }
        }
        
        public static string Str14269 {
            get {
                return ResourceManager.GetString("Str14269", resourceCulture);
            }
        }
        
        public static string Str14270 {
            get {
                return ResourceManager.GetString("Str14270", resourceCulture);
            }
        }
        
        public static string Str14271 {
            get {
                return ResourceManager.GetString("Str14271", resourceCulture);
            }
        }
        
        public static string Str14272 {
            get {
                return ResourceManager.GetString("Str14272", resourceCulture);
            }
        }
        
        public static string Str14273 {
            get {
                return ResourceManager.GetString("Str14273", resourceCulture);
            }
        }
        
        public static string Str14274 {
            get {
                return ResourceManager.GetString("Str14274", resourceCulture);
            }
        }
        
        public static string Str14275 {
            get {
                return ResourceManager.GetString("Str14275", resourceCulture);
            }
        }
        
        public static string Str14276 {
            get {
                return ResourceManager.GetString("Str14276", resourceCulture);
            }
        }
        
        public static string Str14277 {
            get {
                return ResourceManager.GetString("Str14277", resourceCulture);
            }
        }
        
        public static string Str14278 {
            get {
                return ResourceManager.GetString("Str14278", resourceCulture);
            }
        }
        
        public static string Str14279 {
            get {
                return ResourceManager.GetString("Str14279", resourceCulture);
            }
        }
        
        public static string Str14280 {
            get {
                return ResourceManager.GetString("Str14280", resourceCulture);
            }
        }
        
        public static string Str14281 {
            get {
                return ResourceManager.GetString("Str14281", resourceCulture);
            }
        }
        
        public static string Str14282 {
            get {
                return ResourceManager.GetString("Str14282", resourceCulture);
            }
        }
        
        public static string Str14283 {
            get {
                return ResourceManager.GetString("Str14283", resourceCulture);
            }
        }
        
        public static string Str14284 {
            get {
                return ResourceManager.GetString("Str14284", resourceCulture);
            }
        }
        
        public static string Str14285 {
            get {
                return ResourceManager.GetString("Str14285", resourceCulture);
            }
        }
        
        public static string Str14286 {
            get {
                return ResourceManager.GetString("Str14286", resourceCulture);
            }
        }
        
        public static string Str14287 {
            get {
                return ResourceManager.GetString("Str14287", resourceCulture);
            }
        }
        
        public static string Str14288 {
            get {
                return ResourceManager.GetString("Str14288", resourceCulture);
            }
        }
        
        public static string Str14289 {
            get {
                return ResourceManager.GetString("Str14289", resourceCulture);
            }
        }
        
        public static string Str14290 {
            get {
                return ResourceManager.GetString("Str14290", resourceCulture);
            }
        }
        
        public static string Str14291 {
            get {
                return ResourceManager.GetString("Str14291", resourceCulture);
            }
        }
        
        public static string Str14292 {
            get {
                return ResourceManager.GetString("Str14292", resourceCulture);
            }
        }
        
        public static string Str14293 {
            get {
                return ResourceManager.GetString("Str14293", resourceCulture);
            }
        }
        
        public static string Str14294 {
            get {
                return ResourceManager.GetString("Str14294", resourceCulture);
            }
        }
        
        public static string Str14295 {
            get {
                return ResourceManager.GetString("Str14295", resourceCulture);
            }
        }
        
        public static string Str14296 {
            get {
                return ResourceManager.GetString("Str14296", resourceCulture);
            }
        }
        
        public static string Str14297 {
            get {
                return ResourceManager.GetString("Str14297", resourceCulture);
            }
        }
        
        public static string Str14298 {
            get {
                return ResourceManager.GetString("Str14298", resourceCulture);
            }
        }
        
        public static string Str14299 {
            get {
                return ResourceManager.GetString("Str14299", resourceCulture);
            }
        }
        
        public static string Str14300 {
            get {
                return ResourceManager.GetString("Str14300", resourceCulture);
            }
        }
        
        public static string Str14301 {
            get {
                return ResourceManager.GetString("Str14301", resourceCulture);
            }
        }
        
        public static string Str14302 {
            get {
                return ResourceManager.GetString("Str14302", resourceCulture);
            }
        }
        
        public static string Str14303 {
            get {
                return ResourceManager.GetString("Str14303", resourceCulture);
            }
        }
        
        public static string Str14304 {
            get {
                return ResourceManager.GetString("Str14304", resourceCulture);
            }
        }
        
        public static string Str14305 {
            get {
                return ResourceManager.GetString("Str14305", resourceCulture);
            }
        }
        
        public static string Str14306 {
            get {
                return ResourceManager.GetString("Str14306", resourceCulture);
            }
        }
        
        public static string Str14307 {
            get {
                return ResourceManager.GetString("Str14307", resourceCulture);
            }
        }
        
        public static string Str14308 {
            get {
                return ResourceManager.GetString("Str14308", resourceCulture);
            }
        }
        
        public static string Str14309 {
            get {
                return ResourceManager.GetString("Str14309", resourceCulture);
            }
        }
        
        public static string Str14310 {
            get {
                return ResourceManager.GetString("Str14310", resourceCulture);
            }
        }
        
        public static string Str14311 {
            get {
                return ResourceManager.GetString("Str14311", resourceCulture);
            }
        }
        
        public static string Str14312 {
            get {
                return ResourceManager.GetString("Str14312", resourceCulture);
            }
        }
        
        public static string Str14313 {
            get {
                return ResourceManager.GetString("Str14313", resourceCulture);
            }
        }
        
        public static string Str14314 {
            get {
                return ResourceManager.GetString("Str14314", resourceCulture);
            }
        }
        
        public static string Str14315 {
            get {
                return ResourceManager.GetString("Str14315", resourceCulture);
            }
        }
        
        public static string Str14316 {
            get {
                return ResourceManager.GetString("Str14316", resourceCulture);
            }
        }
        
        public static string Str14317 {
            get {
                return ResourceManager.GetString("Str14317", resourceCulture);
            }
        }
        
        public static string Str14318 {
            get {
                return ResourceManager.GetString("Str14318", resourceCulture);
            }
        }
        
        public static string Str14319 {
            get {
                return ResourceManager.GetString("Str14319", resourceCulture);
            }
        }
        
        public static string Str14320 {
            get {
                return ResourceManager.GetString("Str14320", resourceCulture);
            }
        }
        
        public static string Str14321 {
            get {
                return ResourceManager.GetString("Str14321", resourceCulture);
            }
        }
        
        public static string Str14322 {
            get {
                return ResourceManager.GetString("Str14322", resourceCulture);
            }
        }
        
        public static string Str14323 {
            get {
                return ResourceManager.GetString("Str14323", resourceCulture);
            }
        }
        
        public static string Str14324 {
            get {
                return ResourceManager.GetString("Str14324", resourceCulture);
            }
        }
        
        public static string Str14325 {
            get {
                return ResourceManager.GetString("Str14325", resourceCulture);
            }
        }
        
        public static string Str14326 {
            get {
                return ResourceManager.GetString("Str14326", resourceCulture);
            }
        }
        
        public static string Str14327 {
            get {
                return ResourceManager.GetString("Str14327", resourceCulture);
            }
        }
        
        public static string Str14328 {
            get {
                return ResourceManager.GetString("Str14328", resourceCulture);
            }
        }
        
        public static string Str14329 {
            get {
                return ResourceManager.GetString("Str14329", resourceCulture);
            }
        }
        
        public static string Str14330 {
            get {
                return ResourceManager.GetString("Str14330", resourceCulture);
            }
        }
        
        public static string Str14331 {
            get {
                return ResourceManager.GetString("Str14331", resourceCulture);
            }
        }
        
        public static string Str14332 {
            get {
                return ResourceManager.GetString("Str14332", resourceCulture);
            }
        }
        
        public static string Str14333 {
            get {
                return ResourceManager.GetString("Str14333", resourceCulture);
            }
        }
        
        public static string Str14334 {
            get {
                return ResourceManager.GetString("Str14334", resourceCulture);
            }
        }
        
        public static string Str14335 {
            get {
                return ResourceManager.GetString("Str14335", resourceCulture);
            }
        }
        
        public static string Tol00045 {
            get {
                return ResourceManager.GetString("Tol00045", resourceCulture);
            }
        }
        
        public static string Tol00186 {
            get {
                return ResourceManager.GetString("Tol00186", resourceCulture);
            }
        }
        
        public static string Tol00225 {
            get {
                return ResourceManager.GetString("Tol00225", resourceCulture);
            }
        }
        
        public static string Tol00234 {
            get {
                return ResourceManager.GetString("Tol00234", resourceCulture);
            }
        }
        
        public static string Tol00252 {
            get {
                return ResourceManager.GetString("Tol00252", resourceCulture);
            }
        }
        
        public static string Tol00309 {
            get {
                return ResourceManager.GetString("Tol00309", resourceCulture);
            }
        }
        
        public static string Tol00340 {
            get {
                return ResourceManager.GetString("Tol00340", resourceCulture);
            }
        }
        
        public static string Tol00371 {
            get {
                return ResourceManager.GetString("Tol00371", resourceCulture);
            }
        }
        
        public static string Tol00676 {
            get {
                return ResourceManager.GetString("Tol00676", resourceCulture);
            }
        }
        
        public static string Tol00682 {
            get {
                return ResourceManager.GetString("Tol00682", resourceCulture);
            }
        }
        
        public static string Tol00750 {
            get {
                return ResourceManager.GetString("Tol00750", resourceCulture);
            }
        }
        
        public static string Tol00777 {
            get {
                return ResourceManager.GetString("Tol00777", resourceCulture);
            }
        }
        
        public static string Tol00794 {
            get {
                return ResourceManager.GetString("Tol00794", resourceCulture);
            }
        }
        
        public static string Tol00809 {
            get {
                return ResourceManager.GetString("Tol00809", resourceCulture);
            }
        }
        
        public static string Tol00889 {
            get {
                return ResourceManager.GetString("Tol00889", resourceCulture);
            }
        }
        
        public static string Tol01012 {
            get {
                return ResourceManager.GetString("Tol01012", resourceCulture);
            }
        }
        
        public static string Tol01067 {
            get {
                return ResourceManager.GetString("Tol01067", resourceCulture);
            }
        }
        
        public static string Tol01094 {
            get {
                return ResourceManager.GetString("Tol01094", resourceCulture);
            }
        }
        
        public static string Tol01101 {
            get {
                return ResourceManager.GetString("Tol01101", resourceCulture);
            }
        }
        
        public static string Tol01108 {
            get {
                return ResourceManager.GetString("Tol01108", resourceCulture);
            }
        }
        
        public static string Tol01129 {
            get {
                return ResourceManager.GetString("Tol01129", resourceCulture);
            }
        }
        
        public static string Tol01145 {
            get {
                return ResourceManager.GetString("Tol01145", resourceCulture);
            }
        }
        
        public static string Tol01151 {
            get {
                return ResourceManager.GetString("Tol01151", resourceCulture);
            }
        }
        
        public static string Tol01152 {
            get {
                return ResourceManager.GetString("Tol01152", resourceCulture);
            }
        }
        
        public static string Tol01161 {
            get {
                return ResourceManager.GetString("Tol01161", resourceCulture);
            }
        }
        
        public static string Tol01162 {
            get {
                return ResourceManager.GetString("Tol01162", resourceCulture);
            }
        }
        
        public static string Tol01176 {
            get {
                return ResourceManager.GetString("Tol01176", resourceCulture);
            }
        }
        
        public static string Tol01182 {
            get {
                return ResourceManager.GetString("Tol01182", resourceCulture);
            }
        }
        
        public static string Tol01184 {
            get {
                return ResourceManager.GetString("Tol01184", resourceCulture);
            }
        }
        
        public static string Tol01190 {
            get {
                return ResourceManager.GetString("Tol01190", resourceCulture);
            }
        }
        
        public static string Tol01219 {
            get {
                return ResourceManager.GetString("Tol01219", resourceCulture);
            }
        }
        
        public static string Tol01277 {
            get {
                return ResourceManager.GetString("Tol01277", resourceCulture);
            }
        }
        
        public static string Tol01283 {
            get {
                return ResourceManager.GetString("Tol01283", resourceCulture);
            }
        }
        
        public static string Tol01300 {
            get {
                return ResourceManager.GetString("Tol01300", resourceCulture);
            }
        }
        
        public static string Tol01303 {
            get {
                return ResourceManager.GetString("Tol01303", resourceCulture);
            }
        }
        
        public static string Tol01327 {
            get {
                return ResourceManager.GetString("Tol01327", resourceCulture);
            }
        }
        
        public static string Tol01385 {
            get {
                return ResourceManager.GetString("Tol01385", resourceCulture);
            }
        }
        
        public static string Tol01425 {
            get {
                return ResourceManager.GetString("Tol01425", resourceCulture);
            }
        }
        
        public static string Tol01451 {
            get {
                return ResourceManager.GetString("Tol01451", resourceCulture);
            }
        }
        
        public static string Tol01464 {
            get {
                return ResourceManager.GetString("Tol01464", resourceCulture);
            }
        }
        
        public static string Tol01477 {
            get {
                return ResourceManager.GetString("Tol01477", resourceCulture);
            }
        }
        
        public static string Tol01491 {
            get {
                return ResourceManager.GetString("Tol01491", resourceCulture);
            }
        }
        
        public static string Tol01510 {
            get {
                return ResourceManager.GetString("Tol01510", resourceCulture);
            }
        }
        
        public static string Tol01536 {
            get {
                return ResourceManager.GetString("Tol01536", resourceCulture);
            }
        }
    }
}
