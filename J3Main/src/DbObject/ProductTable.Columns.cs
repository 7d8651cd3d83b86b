/*
 * Gives the product screens one shared set of column-name strings for indexing DataRows and
 * building SQL. It also holds two enums that name the numeric codes for product kind and price
 * type. Everything here is constant, so it holds no state and needs no call order.
 */
namespace J3Main.DbObject
{
    /// <summary>
    /// Column names of the product tables (product / product_d / product_set rows) as the save windows
    /// index their DataRows: <c>dr[ProductTable.SetYn]</c>, <c>TableBase.ChangedAssign(dr, ProductTable.Code, v)</c>.
    /// Each value is the column name the same field has in the SQL of the other product screens.
    /// </summary>
    internal partial class ProductTable
    {
        /// <summary>
        /// Price types as inputPriceType(type, ...) names them: 0 수동단가, 1 기본단가, 2 특별단가,
        /// 3 다중단가, 4 행사단가, 5 할인단가, 6 자동단가. PDA is the special price: PosWindow tags a
        /// typed price as "PDA단가" when it equals the customer's special price (FnPrice.GetSpecialPrice).
        /// </summary>
        /// <summary>
        /// product_m.ptype (제조상품구분, AddonRegisterWindow.Manufacturing's column comment): 0 완제품, 1 반제품, 2 원재료.
        /// </summary>
        public enum PType
        {
            /// <summary>
            /// These numbers are what the ptype column stores, so renumbering or reordering members
            /// would misread rows already saved.
            /// </summary>
            완제품 = 0,
            반제품 = 1,
            원재료 = 2
        }

        /// <summary>
        /// Member values are the type numbers that inputPriceType receives, so they must stay
        /// fixed; a number passed or stored maps straight onto a member.
        /// </summary>
        public enum PriceType
        {
            Manual = 0,
            Normal = 1,
            Special = 2,
            /// <summary>
            /// PDA shares the value 2 with Special, so (PriceType)2 equals both and no comparison
            /// can tell them apart; Enum.ToString on that value may print either name.
            /// </summary>
            PDA = 2,
            Multi = 3,
            Event = 4,
            Discount = 5,
            Auto = 6
        }

        /// <summary>
        /// Account fields come in buy and sale pairs, with the code and the name held in separate
        /// columns.
        /// </summary>
        public const string AcntCodeBuy = "acnt_code_buy";
        public const string AcntCodeSale = "acnt_code_sale";
        public const string AcntNameBuy = "acnt_name_buy";
        public const string AcntNameSale = "acnt_name_sale";
        /// <summary>
        /// Each value is the exact column name. A DataRow lookup with a name that matches no column
        /// throws ArgumentException, so a renamed column must be changed here and in the SQL
        /// together.
        /// </summary>
        public const string BasePrice = "baseprice";
        public const string BoruQty = "boru_qty";
        public const string BoruXBoxYn = "boru_x_box_yn";
        /// <summary>
        /// Box barcodes run from 1 to 3, matching the piece barcodes pce_bcode1 to pce_bcode3
        /// further down.
        /// </summary>
        public const string BoxBcode1 = "box_bcode1";
        public const string BoxBcode2 = "box_bcode2";
        public const string BoxBcode3 = "box_bcode3";
        public const string BoxQty = "box_qty";
        public const string BuyPrice = "buyprice";
        public const string Cafe24Code2_Allalor = "cafe24_code2_allalor";
        public const string CccExcept = "ccc_except";
        public const string Code = "code";
        public const string Code1 = "code1";
        /// <summary>
        /// Columns with a _back or _Back suffix are their own columns, distinct from the ones
        /// without the suffix, so the two constants are not interchangeable.
        /// </summary>
        public const string Code1_Back = "code1_back";
        public const string Code2 = "code2";
        public const string ColorCode = "color_code";
        public const string ColorName = "color_name";
        public const string CustBuyCodeD = "cust_buy_code_d";
        public const string EordHidden = "eord_hidden";
        public const string EordStopReason = "eord_stop_reason";
        public const string EordStopYn = "eord_stop_yn";
        public const string Fish_use_yn = "fish_use_yn";
        public const string Godo5_code = "godo5_code";
        public const string Godo5_code_back = "godo5_code_back";
        public const string GoodsBuyPrice = "goods_buyprice";
        public const string GoodsCbm = "goods_cbm";
        public const string GoodsColor = "goods_color";
        public const string GoodsEng = "goods_eng";
        public const string GoodsHsCode = "goods_hscode";
        public const string GoodsKr = "goods_kr";
        public const string GoodsOrigin = "goods_origin";
        public const string GoodsRatio = "goods_ratio";
        public const string GoodsSaleType = "goods_saletype";
        public const string GoodsSize = "goods_size";
        public const string GoodsVolume = "goods_volume";
        public const string GoodsZeroStock = "goods_zerostock";
        public const string GrowthRate = "growth_rate";
        public const string Hidden = "hidden";
        /// <summary>
        /// Where the C# name is not PascalCase, as here, the constant keeps the column's spelling;
        /// only the string value matters when a row is indexed.
        /// </summary>
        public const string Lebj_autoexclyn = "lebj_autoexclyn";
        public const string MakerCode = "maker_code";
        public const string MakerName = "maker_name";
        public const string MoqQty = "moqqty";
        public const string Name = "name";
        public const string Nopicking = "nopicking";
        public const string Norm = "norm";
        public const string Note = "note";
        public const string OCode = "ocode";
        public const string OrdMaxQty = "ordmaxqty";
        public const string OrdMinQty = "ordminqty";
        public const string OrdersumExcept = "ordersum_except";
        public const string Packqty = "packqty";
        public const string PceBcode1 = "pce_bcode1";
        public const string PceBcode2 = "pce_bcode2";
        public const string PceBcode3 = "pce_bcode3";
        /// <summary>
        /// Each picture column picN has a matching picN_add column, for N from 1 to 6.
        /// </summary>
        public const string Pic1 = "pic1";
        public const string Pic1_add = "pic1_add";
        public const string Pic2 = "pic2";
        public const string Pic2_add = "pic2_add";
        public const string Pic3 = "pic3";
        public const string Pic3_add = "pic3_add";
        public const string Pic4 = "pic4";
        public const string Pic4_add = "pic4_add";
        public const string Pic5 = "pic5";
        public const string Pic5_add = "pic5_add";
        public const string Pic6 = "pic6";
        public const string Pic6_add = "pic6_add";
        public const string PinkingExcept = "pinking_except";
        public const string PosMainYn = "pos_main_yn";
        public const string ProdCateCode = "prod_cate_code";
        public const string ProdCateCode2 = "prod_cate_code2";
        public const string ProdCateCode3 = "prod_cate_code3";
        public const string Prod_Wt = "prod_wt";
        public const string Remarks = "remarks";
        public const string SaleChargeCode = "sale_charge_code";
        public const string SalePrice = "saleprice";
        public const string SetYn = "set_yn";
        public const string ShopHidden = "shop_hidden";
        public const string SlinkerCode = "slinkercode";
        public const string SlinkerCode_Back = "slinkercode_back";
        public const string TaxYn = "tax_yn";
        public const string Unit = "unit";
        public const string UserDefine1 = "user_define1";
        /// <summary>
        /// UserDefine10 comes before UserDefine2 because the list is sorted as text; it still maps
        /// to user_define10.
        /// </summary>
        public const string UserDefine10 = "user_define10";
        public const string UserDefine2 = "user_define2";
        public const string UserDefine3 = "user_define3";
        public const string UserDefine4 = "user_define4";
        public const string UserDefine5 = "user_define5";
        public const string UserDefine6 = "user_define6";
        public const string UserDefine7 = "user_define7";
        public const string UserDefine8 = "user_define8";
        public const string UserDefine9 = "user_define9";
        public const string VerName = "ver_name";
        /// <summary>
        /// From here on, constants are named exactly like their columns. Being const, their strings
        /// are copied into each referencing assembly at compile time, so changing one also means
        /// rebuilding those callers.
        /// </summary>
        public const string acnt_tax_non = "acnt_tax_non";
        /// <summary>
        /// Auto-flag columns come in buy and sale pairs for the boru, box and set units, alongside
        /// buypriceauto and salepriceauto.
        /// </summary>
        public const string boru_buyauto = "boru_buyauto";
        public const string boru_saleauto = "boru_saleauto";
        public const string box_buyauto = "box_buyauto";
        public const string box_saleauto = "box_saleauto";
        public const string buypriceauto = "buypriceauto";
        public const string child_qty = "child_qty";
        public const string makeprice = "makeprice";
        public const string marsa_prod_part = "marsa_prod_part";
        public const string package_code = "package_code";
        public const string pce_bcode3_qty = "pce_bcode3_qty";
        public const string prod_type = "prod_type";
        public const string salepriceauto = "salepriceauto";
        public const string set_buyauto = "set_buyauto";
        public const string set_saleauto = "set_saleauto";
    }
}
