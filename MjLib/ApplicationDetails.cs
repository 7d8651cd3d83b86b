// MjLib.ApplicationDetails: facts about the running program, read from its assembly.
using System.Diagnostics;
using System.Reflection;

namespace MjLib
{
	public static class ApplicationDetails
	{
		/// <summary>The program's product name (AssemblyProduct; its file's product name or assembly name when unset).</summary>
		public static string ProductName
		{
			get
			{
				Assembly asm = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
				AssemblyProductAttribute product = asm.GetCustomAttribute<AssemblyProductAttribute>();
				if (product != null && !string.IsNullOrEmpty(product.Product))
					return product.Product;
				string fileProduct = string.IsNullOrEmpty(asm.Location) ? null : FileVersionInfo.GetVersionInfo(asm.Location).ProductName;
				return string.IsNullOrEmpty(fileProduct) ? asm.GetName().Name : fileProduct;
			}
		}
	}
}
