using System.Text.RegularExpressions;

namespace J3Main
{
    /// <summary>
    /// Helpers of the customer screens and the main menu that the first commit lost (also spelled
    /// MijinFunc by one caller). Written from their callers.
    /// </summary>
    public static class ElvevanFunc
    {
        // Legal-form marks written before or after a Korean company name: (주) 주식회사 (유) 유한회사 (합)
        // 합자회사 합명회사 (재) 재단법인 (사) 사단법인 농업회사법인 영농조합법인, and ㈜.
        static readonly Regex LegalForm = new Regex(
            @"\(\s*(주|유|합|재|사|株)\s*\)|㈜|주식회사|유한회사|합자회사|합명회사|재단법인|사단법인|농업회사법인|영농조합법인",
            RegexOptions.Compiled);

        /// <summary>
        /// 약칭 (customers.comp_alias) made from the company name, as the customer save window and the
        /// imports fill an empty alias: the name without its legal-form marks and surrounding spaces
        /// ("(주)가나상사" → "가나상사"); a name that is nothing but such marks is kept as it is.
        /// </summary>
        public static string GetCompNameAlias(string _compName)
        {
            string name = (_compName ?? string.Empty).Trim();
            string alias = Regex.Replace(LegalForm.Replace(name, " "), @"\s+", " ").Trim();
            return alias.Length == 0 ? name : alias;
        }

        /// <summary>
        /// 원격지원 (menu ★원격지원): starts the outside remote-support program.
        /// </summary>
        public static void GoRemoteAS()
        {
            RemoteSupport.Start();
        }
    }
}
