// MjLib.Email.Properties.Resources: the messages of MjLib's mail sending (.resx beside it; each text is its own key).
using System.Globalization;
using System.Resources;

namespace MjLib.Email.Properties
{
	public class Resources
	{
		static ResourceManager resourceMan;

		public static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("MjLib.Email.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		/// <summary>The language of the texts (set by the program's language setting).</summary>
		public static CultureInfo Culture { get; set; }

		public static string MSG_CDO_NOT_FOUND { get { return ResourceManager.GetString("MSG_CDO_NOT_FOUND", Culture); } }
	}
}
