/*
 * Holds text helpers for chat data and a row gateway for the chat_accounts table. ChatTextUtil
 * works on plain strings and never touches the database. ChatAccountTable builds SQL text from
 * DataRow values or arguments, runs it through m_db, and returns true when the statement reports
 * an affected row. InsertRow and UpdateRow cover the general settings columns. The two key-update
 * methods at the end write only their own credential columns for an existing midx.
 */
using System;
using System.Data;
using System.Windows;
using MjLib.DB;
using J3Main.Properties;

namespace J3Main.DbObject
{
    static class ChatTextUtil
    {
        /// <summary>
        /// Replaces every valid surrogate pair, meaning any character outside the Basic
        /// Multilingual Plane, with one space. Unpaired surrogates and all other characters are
        /// copied unchanged, and null gives null. Example: "a" + one surrogate pair + "b" (Length
        /// 4) becomes "a b" (Length 3).
        /// </summary>
        public static string ReplaceEmoji(string text)
        {
            if (text == null)
                return null;

            var sb = new System.Text.StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    sb.Append(' ');
                    // Skips the low surrogate so that each pair yields exactly one space.
                    i++;
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a comparison key. Null or empty text gives an empty string. Otherwise the text is
        /// lowercased, number-plus-unit forms become "kg", and spaces and the listed punctuation
        /// are stripped. Example: "Rice 10 K-Pack" becomes "rice 10 k-pack", then "rice 10kg-pack",
        /// then "rice10kgpack".
        /// </summary>
        public static string NormalizeAlias(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            // Lowercasing first lets the "k" pattern below also catch an upper-case "K".
            text = text.ToLower();

            text = System.Text.RegularExpressions.Regex.Replace(
                text, @"(\d+)\s*(키로|킬로)", "$1kg");
            // \b requires the k to end a word, so "10k" and "10 k-" match but "10kpack" does not.
            text = System.Text.RegularExpressions.Regex.Replace(
                text, @"(\d+)\s*k\b", "$1kg");
            // Runs after the unit rewrites. Stripping spaces first would glue "10 k pack" into
            // "10kpack", where the k no longer sits at a word boundary and would stay unconverted.
            text = System.Text.RegularExpressions.Regex.Replace(
                text, @"[\s\-_\.,\(\)]", "");

            return text;
        }

        /// <summary>
        /// Treats whitespace-only text the same as null or empty and returns defaultValue in all
        /// three cases.
        /// </summary>
        public static string NullOrEmptyDefault(string text, string defaultValue)
        {
            return string.IsNullOrWhiteSpace(text) ? defaultValue : text;
        }
    }

    class ChatAccountTable : TableBase
    {
        public const string TABLE_NAME = "chat_accounts";
        public const string CODE_FIELD = "midx";

        public ChatAccountTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// LIMIT 1 returns only the first matching row when several accounts share an ocode.
        /// </summary>
        public DataRow GetRowByOcode(int ocode)
        {
            string qry = string.Format("SELECT * FROM {0} WHERE ocode = {1} LIMIT 1", TABLE_NAME, ocode);
            return m_db.GetDataRow(qry);
        }

        /// <summary>
        /// Lists only accounts with use_yn = 1, ordered by ocode.
        /// </summary>
        public DataTable GetActiveList()
        {
            string qry = string.Format("SELECT * FROM {0} WHERE use_yn = 1 ORDER BY ocode", TABLE_NAME);
            return m_db.GetDataTable(qry, true, false);
        }

        /// <summary>
        /// midx is not in the column list. Values are appended in the same order as the column
        /// names, text columns through InsertAppendA and numeric ones through InsertAppendN, so a
        /// new column must be added at the same position in both.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            string qry = string.Format(
                "INSERT INTO {0} (hook_key, ocode, channel_id, channel_name, platform, access_key_enc, access_secret_enc, jwt_token, channel_secret, session_idle_min, session_max_min, auto_register_yn, auto_min_confidence, use_yn, data_created) VALUES (",
                TABLE_NAME);

            System.Text.StringBuilder sbValues = new System.Text.StringBuilder();
            m_db.InsertAppendA(sbValues, _dtRow["hook_key"]);
            m_db.InsertAppendN(sbValues, _dtRow["ocode"]);
            m_db.InsertAppendA(sbValues, _dtRow["channel_id"]);
            m_db.InsertAppendA(sbValues, _dtRow["channel_name"]);
            m_db.InsertAppendN(sbValues, _dtRow["platform"]);
            m_db.InsertAppendA(sbValues, _dtRow["access_key_enc"]);
            m_db.InsertAppendA(sbValues, _dtRow["access_secret_enc"]);
            m_db.InsertAppendA(sbValues, _dtRow["jwt_token"]);
            m_db.InsertAppendA(sbValues, _dtRow["channel_secret"]);
            m_db.InsertAppendN(sbValues, _dtRow["session_idle_min"]);
            m_db.InsertAppendN(sbValues, _dtRow["session_max_min"]);
            m_db.InsertAppendN(sbValues, _dtRow["auto_register_yn"]);
            m_db.InsertAppendN(sbValues, _dtRow["auto_min_confidence"]);
            m_db.InsertAppendN(sbValues, _dtRow["use_yn"]);
            // Supplies data_created, the last listed column, from the database clock.
            sbValues.Append(",NOW()");
            sbValues.Append(")");
            qry += sbValues.ToString();

            return m_db.ExecuteNonQuery(qry) > 0;
        }

        /// <summary>
        /// Rewrites only the general settings of the account with this midx. hook_key, ocode,
        /// channel_id and the credential columns stay as they are; the two key-update methods below
        /// write the credentials. channel_name is the only quoted value and goes through
        /// AddSlashes, while the numeric fields are formatted in as their ToString text.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            string qry = string.Format(
                "UPDATE {0} SET channel_name='{1}', platform={2}, session_idle_min={3}, session_max_min={4}, auto_register_yn={5}, auto_min_confidence={6}, use_yn={7} WHERE midx={8}",
                TABLE_NAME, m_db.AddSlashes(_dtRow["channel_name"].ToString()), _dtRow["platform"],
                _dtRow["session_idle_min"], _dtRow["session_max_min"], _dtRow["auto_register_yn"],
                _dtRow["auto_min_confidence"], _dtRow["use_yn"], _dtRow[CODE_FIELD]);

            return m_db.ExecuteNonQuery(qry) > 0;
        }

        /// <summary>
        /// The code is compared as a quoted string, and a null code becomes an empty string before
        /// AddSlashes.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            string qry = string.Format("DELETE FROM {0} WHERE {1} = '{2}'", TABLE_NAME, CODE_FIELD, m_db.AddSlashes(_code ?? string.Empty));
            return m_db.ExecuteNonQuery(qry) > 0;
        }

        /// <summary>
        /// Writes both access columns of one account in a single statement, storing the arguments
        /// as given after AddSlashes.
        /// </summary>
        public bool UpdateApiKeys(int midx, string accessKeyEnc, string accessSecretEnc)
        {
            string qry = string.Format(
                "UPDATE {0} SET access_key_enc='{1}', access_secret_enc='{2}' WHERE midx={3}",
                TABLE_NAME, m_db.AddSlashes(accessKeyEnc), m_db.AddSlashes(accessSecretEnc), midx);
            return m_db.ExecuteNonQuery(qry) > 0;
        }

        /// <summary>
        /// Writes jwt_token and channel_secret for the account with this midx and returns false
        /// when the statement reports no affected row.
        /// </summary>
        public bool UpdateSenomixKeys(int midx, string jwtToken, string channelSecret)
        {
            string qry = string.Format(
                "UPDATE {0} SET jwt_token='{1}', channel_secret='{2}' WHERE midx={3}",
                TABLE_NAME, m_db.AddSlashes(jwtToken), m_db.AddSlashes(channelSecret), midx);
            return m_db.ExecuteNonQuery(qry) > 0;
        }
    }
}
