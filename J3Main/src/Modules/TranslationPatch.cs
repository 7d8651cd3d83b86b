// TranslationPatch: whether the database carries the foreign-language pack (the *_translation tables
// that GMod.GetTransTable reads, keyed by lang_code); written from its caller (App.AppInitDb).
using MjLib;
using MjLib.DB;

namespace J3Main.Modules
{
	class TranslationPatch
	{
		private const string CHECK_TABLE = "code_dictionary_translation";

		private Database m_db;
		private string m_language;

		public TranslationPatch(Database _db, string _language)
		{
			m_db = _db;
			m_language = _language;
		}

		/// <summary>
		/// 외국어팩(번역 테이블)이 적용된 DB인지
		/// </summary>
		public bool IsExistTranslationData()
		{
			return m_db.IsExistTable(CHECK_TABLE);
		}

		/// <summary>
		/// Language DB 패치 할 부분 체크: 선택한 언어(ko-KR 외)의 번역 자료가 없으면 진행하지 않는다.
		/// </summary>
		public bool CheckPatch()
		{
			if (m_language == "ko-KR")
				return true;

			if (m_db.GetRowCount(CHECK_TABLE, "lang_code = '" + m_db.AddSlashes(m_language) + "'") <= 0)
			{
				MsgBox.ShowInformation("외국어팩 적용 DB를 사용해 주시기 바랍니다", GMod.GetApplicationProductName());
				return false;
			}
			return true;
		}
	}
}
