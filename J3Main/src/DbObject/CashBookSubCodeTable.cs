// CashBookSubCodeTable: the cashbook's payment kinds (code "<ctype>-<subcode>": the card or bank
// account of a cashbook line) as FindBox finds them, written from its callers.
using J3Main.BaseClasses;
using MjLib.DB;

namespace J3Main.DbObject
{
    class CashBookSubCodeTable
    {
        internal class DataFind : IFindBox
        {
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new CashBookSubCodeFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new CashBookSubCodeFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, System.Data.DataRow _dtRow)
            {
                _code = _dtRow["code"].ToString();
                _name = _dtRow["name"].ToString();
            }

            /// <summary>
            /// 0: 현금, 1-카드코드: 카드명, 2-통장코드: 통장명
            /// </summary>
            public string GetNameByCode(string _code, Database _db)
            {
                if (_code.StartsWith("0")) return Properties.Resources.Str00245;
                if (_code.Length < 3) return string.Empty;
                return _code[0] == '1' ? CreditCardTable.GetName(_code.Substring(2), _db) : BankbookTable.GetName(_code.Substring(2), _db);
            }
        }
    }
}
