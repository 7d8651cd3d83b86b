// MjLib.DB.Properties.Resources: the messages of the database layer (.resx beside it; each text is its own key).
using System.Globalization;
using System.Resources;

namespace MjLib.DB.Properties
{
	public class Resources
	{
		static ResourceManager resourceMan;

		public static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("MjLib.DB.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		/// <summary>The language of the texts (set by the program's language setting).</summary>
		public static CultureInfo Culture { get; set; }

		public static string MSG_DB_ERROR { get { return ResourceManager.GetString("MSG_DB_ERROR", Culture); } }
		public static string MSG_DB_OPEN_FAIL { get { return ResourceManager.GetString("MSG_DB_OPEN_FAIL", Culture); } }
		public static string MSG_DB_NOT_OPENED { get { return ResourceManager.GetString("MSG_DB_NOT_OPENED", Culture); } }
	}
}
