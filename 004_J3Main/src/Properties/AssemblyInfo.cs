// J3Main's assembly attributes (GenerateAssemblyInfo is off): the test assembly's access to the internal
// table and module classes.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]
