// AuthorityType: which right of an authority item is asked (Authority.GetValue/CheckAuth: view or use,
// input, edit, delete); written from its callers.
namespace J3Main.DbObject
{
	public enum AuthorityType
	{
		VIEW_OR_USE,
		INPUT,
		EDIT,
		DEL,
	}
}
