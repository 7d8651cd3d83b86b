// J3Main's assembly attributes (GenerateAssemblyInfo is off): the test assembly's access to the internal
// table and module classes, and the version (GVar.AppVer): the newest application version the first
// commit's patch code names (AppDbPatch Patch_v38: v1.0.8527).
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]
[assembly: AssemblyVersion("1.0.8527.0")]
