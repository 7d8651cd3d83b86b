/*
 * Builds the descriptor a combo box uses to list rows of the authority_category table. Each item's
 * value comes from the code column and its text reads "[code] name", sorted by code. The table
 * name and the filter both pass through the GMod translation helpers.
 */
using System;
using J3Main.Modules;

namespace J3Main.DbObject
{
    /// <summary>
    /// 권한 - 구분 Table입니다.
    /// </summary>
    class AuthorityCategoryTable
    {
        private const string TABLE_NAME = "authority_category";
        private const string CODE_FIELD = "code";


        /// <summary>
        /// ComboBox FillData 정보를 조회합니다.
        /// </summary>
        /// <returns>ComboBox FillData 정보입니다.</returns>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {

            // Every " AND " in the fragment from GMod.GetTransWhr is removed, so what remains is
            // used as the filter on its own.
            FillComboBoxUtil.FillComboBoxData fillComboBoxData = new FillComboBoxUtil.FillComboBoxData
            {
                TableName = GMod.GetTransTable(TABLE_NAME),
                ValueField = CODE_FIELD,
                DisplayField = "name",
                SqlSelect = "CONCAT('[', code, '] ', name) AS name",
                SqlWhere = GMod.GetTransWhr(String.Empty).Replace(" AND ", String.Empty),
                SqlOrderBy = CODE_FIELD
            };

            return fillComboBoxData;
        }
    }
}
