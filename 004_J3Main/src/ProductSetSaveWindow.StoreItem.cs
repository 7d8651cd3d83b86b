// ProductSetSaveWindow's store entry, which its open-market grids read (written from its callers):
// one store of a marketplace (key_code, store_name) and the marketplace numbers of i_Site.
namespace J3Main
{
    public partial class ProductSetSaveWindow
    {
        public class StoreItem
        {
            /// <summary>Marketplace numbers (omcode), the keys of storeListMap.</summary>
            public enum StoreIndex { Naver = 1, Eleven = 3, Coupang = 6 }

            public int key_code { get; set; }
            public string store_name { get; set; }
        }
    }
}
