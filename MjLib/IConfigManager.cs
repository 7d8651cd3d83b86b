// MjLib.IConfigManager: a store of named settings (the company options, a user's window and grid
// settings, a settings file). Values are text; GetValue gives the default for a missing key.
namespace MjLib
{
	public interface IConfigManager
	{
		/// <summary>The store's identity (e.g. the form or database it belongs to).</summary>
		string GetID();

		string GetValue(string _key, string _defaultValue = "");

		bool SetValue(string _key, string _value);

		void DeleteKey(string _key);

		/// <summary>Whether the last GetValue gave back its default.</summary>
		bool IsLastValueDefault();
	}
}
