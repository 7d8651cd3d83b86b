// Assembly attributes of OffLineSync: the tests reach its internal classes (GMod, GVar).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
