// MjLib.Properties.Resources: the messages of MjLib's utilities (.resx beside it; each text is its own key).
using System.Globalization;
using System.Resources;

namespace MjLib.Properties
{
	public class Resources
	{
		static ResourceManager resourceMan;

		public static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("MjLib.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		/// <summary>The language of the texts (set by the program's language setting).</summary>
		public static CultureInfo Culture { get; set; }

		public static string MSG_FILE_NOT_FOUND { get { return ResourceManager.GetString("MSG_FILE_NOT_FOUND", Culture); } }
		public static string MSG_FILE_SIZE_OVER { get { return ResourceManager.GetString("MSG_FILE_SIZE_OVER", Culture); } }
		public static string MSG_FILE_READ_FAIL { get { return ResourceManager.GetString("MSG_FILE_READ_FAIL", Culture); } }
		public static string MSG_INVALID_SAUP_NUMB { get { return ResourceManager.GetString("MSG_INVALID_SAUP_NUMB", Culture); } }
		public static string MSG_INVALID_JUMIN_NUMB { get { return ResourceManager.GetString("MSG_INVALID_JUMIN_NUMB", Culture); } }
		public static string MSG_INVALID_PASSWORD { get { return ResourceManager.GetString("MSG_INVALID_PASSWORD", Culture); } }
	}
}
