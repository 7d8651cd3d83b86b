// Assembly attributes of OffLineSync: the tests reach its internal classes (GMod, GVar); the version
// (GVar.AppVer, written into the offline sync log) is the newest its patch code names (Patch_v38: v1.0.8527).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
[assembly: System.Reflection.AssemblyVersion("1.0.8527.0")]
