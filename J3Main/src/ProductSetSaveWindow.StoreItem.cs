// ProductSetSaveWindow.StoreItem's marketplace numbers, which the open-market grids read (written
// from its callers); the store entry itself (key_code, store_name) is in CallaVel/ProductSetSaveWindow.xaml.cs.
namespace J3Main
{
    public partial class ProductSetSaveWindow
    {
        public partial class StoreItem
        {
            /// <summary>Marketplace numbers (omcode), the keys of storeListMap (i_Site).</summary>
            public enum StoreIndex { Naver = 1, Eleven = 3, Coupang = 6 }
        }
    }
}
