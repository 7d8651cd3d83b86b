/*
 * Holds one node of a tree of items, with its sequence, id, name, level, parent code, quantity,
 * product type, real code and name, image path and a collection of child nodes. Each
 * underscore-named auto-property is exposed again under a plain lowercase name whose getter and
 * setter pass straight through, so both names read and write the same value. Children sit in an
 * ObservableCollection, so a bound view is told when nodes are added or removed.
 */
using System.Collections.ObjectModel;

namespace J3Main.BaseClasses
{
    public class BomListTreeObject
    {
        /// <summary>
        /// The constructor creates this empty, so a new node has no children rather than null. The
        /// Children setter can replace it with any collection, including null.
        /// </summary>
        public ObservableCollection<BomListTreeObject> _children;

        public int _seq { get; set; }
        public int _id { get; set; }
        public string _name { get; set; }
        public int _lv { get; set; }
        public int _parent_code { get; set; }
        public double _qty { get; set; }
        public string _imgurl { get; set; }
        public string _prod_type { get; set; }
        public string _code1_real { get; set; }
        public string _pname_real { get; set; }

        /// <summary>
        /// imgurl is optional and defaults to an empty string. The other values are stored as
        /// given, with no checks. parent_code is only stored as a number; this does not attach the
        /// node to a parent's Children.
        /// </summary>
        public BomListTreeObject(int seq, int id, string name, int lv, int parent_code, double qty, string prod_type, string code1_real, string pname_real, string imgurl = "")
        {
            _seq = seq;
            _id = id;
            _name = name;
            _lv = lv;
            _parent_code = parent_code;
            _qty = qty;

            _imgurl = imgurl;
            _prod_type = prod_type;
            _code1_real = code1_real;
            _pname_real = pname_real;

            _children = new ObservableCollection<BomListTreeObject>();
        }

        public int seq
        {
            get
            {
                return _seq;
            }
            set
            {
                _seq = value;
            }
        }

        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public int lv
        {
            get
            {
                return _lv;
            }
            set
            {
                _lv = value;
            }
        }

        public int parent_code
        {
            get
            {
                return _parent_code;
            }
            set
            {
                _parent_code = value;
            }
        }

        public double qty
        {
            get
            {
                return _qty;
            }
            set
            {
                _qty = value;
            }
        }

        public string imgurl
        {
            get
            {
                return _imgurl;
            }
            set
            {
                _imgurl = value;
            }
        }

        public string prod_type
        {
            get
            {
                return _prod_type;
            }
            set
            {
                _prod_type = value;
            }
        }

        public string code1_real
        {
            get
            {
                return _code1_real;
            }
            set
            {
                _code1_real = value;
            }
        }

        public string pname_real
        {
            get
            {
                return _pname_real;
            }
            set
            {
                _pname_real = value;
            }
        }
        
        /// <summary>
        /// The tree grows by adding nodes to this collection. Replacing it through the setter swaps
        /// the whole subtree and raises no change notification, so a view bound to the old
        /// collection keeps showing it until it reads this property again.
        /// </summary>
        public ObservableCollection<BomListTreeObject> Children
        {
            get
            {
                return _children;
            }
            set
            {
                _children = value;
            }
        }
    }
}
