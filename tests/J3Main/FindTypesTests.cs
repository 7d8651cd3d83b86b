// FindBox.LoadInterfaceFindBox (UserControls/FindBox.xaml.cs) picks the table to search only
// from FindTypes, which starts at None, and Finding then opens no find window. This reads J3Main's
// sources and fails on any find box, in a view (<prefix:FindBox> for the prefix that maps to
// J3Main.UserControls) or built in code (new FindBox), that is given no FindTypes, or None.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.J3MainTests
{
	public class FindTypesTests
	{
		// Boxes whose kind neither a Parms class, nor their Code, nor their name shows: nothing in
		// their screen's code reads or sets them.
		static readonly string[] Unknown = { "StoreHouseManageUC.xaml:fb", "VehicleManageUC.xaml:fb" };
		// a FindTypes given in code, None counting as none
		const string CodeType = @"FindTypes\s*=\s*[\w.]*FindBoxFindType\.(?!None\b)";

		static string SourceDir()
		{
			DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(FindTypesTests).Assembly.Location));
			while (dir != null && !File.Exists(Path.Combine(dir.FullName, "J3.sln"))) dir = dir.Parent;
			Assert.NotNull(dir);
			return Path.Combine(dir.FullName, "J3Main", "src");
		}

		[Fact]
		public void EveryFindBoxHasAFindType()
		{
			string src = SourceDir();
			List<string> missing = new List<string>();
			int boxes = 0;

			foreach (string file in Directory.GetFiles(src, "*.xaml", SearchOption.AllDirectories))
			{
				string text = File.ReadAllText(file);
				string rel = file.Substring(src.Length + 1).Replace('\\', '/');
				foreach (Match ns in Regex.Matches(text, @"xmlns:(\w+)=""clr-namespace:J3Main\.UserControls(;[^""]*)?"""))
					foreach (Match tag in Regex.Matches(text, "<" + ns.Groups[1].Value + @":FindBox\b[^>]*>"))
					{
						boxes++;
						string name = Regex.Match(tag.Value, @"\bName=""(\w+)""").Groups[1].Value;
						if (!Regex.IsMatch(tag.Value, @"\bFindTypes\s*=\s*""(?!None"")") && !Unknown.Contains(rel + ":" + name)) missing.Add(rel + ":" + name);
					}
			}

			foreach (string file in Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories))
			{
				string text = File.ReadAllText(file);
				string rel = file.Substring(src.Length + 1).Replace('\\', '/');
				foreach (Match box in Regex.Matches(text, @"(\w+)\s*=\s*new\s+(J3Main\.)?(UserControls\.)?FindBox\s*(\(\s*\)|\{[^;]*)"))
				{
					boxes++;
					string name = box.Groups[1].Value;
					if (!Regex.IsMatch(box.Value, CodeType) && !Regex.IsMatch(text, @"\b" + name + @"\." + CodeType)) missing.Add(rel + ":" + name);
				}
			}

			Assert.True(boxes > 600);
			Assert.True(missing.Count == 0, "find boxes without FindTypes:\n" + string.Join("\n", missing));
		}
	}
}
