namespace J3Main.BaseClasses
{
    /// <summary>
    /// 발사린(대리점) 전용 기능. Written from its callers (product/customer save windows, profit calculation,
    /// MainWindow's menu setup for Welrario agencies); the first commit has no file of it.
    /// The two updates take the head office's (e드림) customer categories and product data; that server is outside
    /// and is not reached from here, so they log that nothing was taken.
    /// </summary>
    public static class ModValsaLin_Function
    {
        /// <summary>
        /// 판매자 상품 사입가(product_m.buyprice_sg)를 쓰는 DB이면 true.
        /// </summary>
        public static bool GetValsaLinProdBuyYn()
        {
            return GVar.Db.ExecuteScalar("SELECT COUNT(*) FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE()"
                + " AND TABLE_NAME = 'product_m' AND COLUMN_NAME = 'buyprice_sg'", false) == "1";
        }

        /// <summary>
        /// 발사린 거래처분류(customer_category_valsalin)에 쓰는 분류가 있으면 true.
        /// </summary>
        public static bool GetValsaLinCustCategoryYn()
        {
            int iCnt;
            int.TryParse(GVar.Db.ExecuteScalar("SELECT COUNT(*) FROM customer_category_valsalin WHERE hidden = 0", false), out iCnt);
            return iCnt > 0;
        }

        /// <summary>
        /// 본사(e드림) 거래처분류 받기.
        /// </summary>
        public static void CustCategoryUpdateEdream()
        {
            GVar.Db.MsgLogWrite("[ValsaLin] head office server not connected: customer categories not updated");
        }

        /// <summary>
        /// 본사(e드림) 상품자료 받기.
        /// </summary>
        public static void ProdDataUpdateEdream()
        {
            GVar.Db.MsgLogWrite("[ValsaLin] head office server not connected: product data not updated");
        }
    }
}
