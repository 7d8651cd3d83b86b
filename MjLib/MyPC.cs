// MjLib.MyPC: facts about this computer (OS, network card, addresses, drive serial).
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace MjLib
{
	public static class MyPC
	{
		/// <summary>
		/// Unknown is what GetOS returns when the platform is neither Windows NT nor Unix/macOS, or
		/// when the Windows version matches no case below.
		/// </summary>
		public enum OsKind
		{
			Unknown,
			WinXP,
			WinVista,
			Win7,
			Win8,
			Win81,
			Win10,
			Win11,
			Linux,
			MacOS,
		}

		/// <summary>
		/// The platform is checked first; only on Windows NT are the registry and the version
		/// number read, and the registry's major version outranks Environment.OSVersion.
		/// </summary>
		public static OsKind GetOS()
		{
			OperatingSystem os = Environment.OSVersion;
			if (os.Platform == PlatformID.Unix)
				return Directory.Exists("/System/Library") ? OsKind.MacOS : OsKind.Linux;
			if (os.Platform == PlatformID.MacOSX)
				return OsKind.MacOS;
			if (os.Platform != PlatformID.Win32NT)
				return OsKind.Unknown;

			// Without a manifest Windows 8.1 and later report 6.2, so the registry tells them apart.
			int build = 0, major = 0;
			// When the key cannot be opened, build and major stay 0 and only the OSVersion numbers
			// decide.
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
			{
				if (key != null)
				{
					// A missing or non-numeric build leaves build at 0, which makes the 6.2 case
					// below report Windows 8.
					int.TryParse(Convert.ToString(key.GetValue("CurrentBuildNumber")), out build);
					// Where the value is absent, the ?? gives 0, so major stays below 10 and the
					// older checks run.
					major = Convert.ToInt32(key.GetValue("CurrentMajorVersionNumber") ?? 0);
				}
			}
			if (major >= 10)
				return build >= 22000 ? OsKind.Win11 : OsKind.Win10;
			Version v = os.Version;
			if (v.Major == 5)
				return OsKind.WinXP;
			if (v.Major == 6)
			{
				switch (v.Minor)
				{
					case 0: return OsKind.WinVista;
					case 1: return OsKind.Win7;
					// Version 6.2 is either Windows 8 or a later system without a manifest; build
					// 9200 gives Win8 and 9600 gives Win81.
					case 2: return build >= 9600 ? OsKind.Win81 : OsKind.Win8;
					default: return OsKind.Win81;
				}
			}
			// Reached, for example, by major 10 when the registry value is absent, or by any major
			// below 5.
			return OsKind.Unknown;
		}

		public static string GetOSName(OsKind _os)
		{
			switch (_os)
			{
				case OsKind.WinXP: return "Windows XP";
				case OsKind.WinVista: return "Windows Vista";
				case OsKind.Win7: return "Windows 7";
				case OsKind.Win8: return "Windows 8";
				case OsKind.Win81: return "Windows 8.1";
				case OsKind.Win10: return "Windows 10";
				case OsKind.Win11: return "Windows 11";
				case OsKind.Linux: return "Linux";
				case OsKind.MacOS: return "macOS";
				// Unknown and any other value fall back to the runtime's own version text instead
				// of a fixed name.
				default: return Environment.OSVersion.VersionString;
			}
		}

		public static bool Is64BitOperatingSystem()
		{
			return Environment.Is64BitOperatingSystem;
		}

		public static string GetMyComputerName()
		{
			return Environment.MachineName;
		}

		/// <summary>The working network cards (no loopback, no tunnel), fastest first.</summary>
		static NetworkInterface[] Cards()
		{
			// A card with no MAC address is dropped, so every card returned has one; cards of
			// equal speed keep the order the system lists them in.
			return NetworkInterface.GetAllNetworkInterfaces()
				.Where(n => n.OperationalStatus == OperationalStatus.Up
					&& n.NetworkInterfaceType != NetworkInterfaceType.Loopback
					&& n.NetworkInterfaceType != NetworkInterfaceType.Tunnel
					&& n.GetPhysicalAddress().GetAddressBytes().Length > 0)
				.OrderByDescending(n => n.Speed)
				.ToArray();
		}

		/// <summary>The first card's MAC address, as 12 hex digits ("" when there is none).</summary>
		public static string GetMacAddress()
		{
			NetworkInterface card = Cards().FirstOrDefault();
			// PhysicalAddress.ToString writes the bytes as uppercase hex with no separators.
			return card == null ? string.Empty : card.GetPhysicalAddress().ToString();
		}

		/// <summary>Every card's MAC address, comma separated.</summary>
		public static string GetMacAddressList()
		{
			// Distinct drops repeated addresses but keeps the fastest-first order; with no card
			// the result is "".
			return string.Join(",", Cards().Select(n => n.GetPhysicalAddress().ToString()).Distinct());
		}

		/// <summary>This computer's IPv4 address on its first card ("127.0.0.1" when there is none).</summary>
		public static string GetLocalIPAddress()
		{
			// Cards with only IPv6 addresses are passed over, so a slower card can supply the
			// address.
			foreach (NetworkInterface card in Cards())
			{
				UnicastIPAddressInformation ip = card.GetIPProperties().UnicastAddresses
					.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
				if (ip != null)
					return ip.Address.ToString();
			}
			return IPAddress.Loopback.ToString();
		}

		/// <summary>The address check service; the appSetting "ExternalIPCheckUrl" points it elsewhere.</summary>
		const string EXTERNAL_IP_URL = "http://checkip.amazonaws.com/";

		/// <summary>This computer's address as the internet sees it ("" when it cannot be learnt).</summary>
		public static string GetExternalIPAddress()
		{
			// A missing or empty setting falls back to EXTERNAL_IP_URL below.
			string url = ConfigurationManager.AppSettings["ExternalIPCheckUrl"];
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(string.IsNullOrEmpty(url) ? EXTERNAL_IP_URL : url);
				// Waits at most 5000 ms, so a silent service costs the caller about five seconds
				// before "" comes back.
				req.Timeout = 5000;
				using (WebResponse res = req.GetResponse())
				using (StreamReader sr = new StreamReader(res.GetResponseStream()))
				{
					string text = sr.ReadToEnd().Trim();
					IPAddress ip;
					// Any body that is not an address, such as an error page, gives ""; a valid
					// one is rewritten in IPAddress's own form.
					return IPAddress.TryParse(text, out ip) ? ip.ToString() : string.Empty;
				}
			}
			catch (Exception ex) when (ex is WebException || ex is IOException || ex is UriFormatException || ex is NotSupportedException)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Only the serial number is wanted, so the call below passes null buffers with size 0 for
		/// the names.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize,
			out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, int nFileSystemNameSize);

		/// <summary>The volume serial number of a drive ("" = the system drive) as 8 hex digits ("" where there is none).</summary>
		public static string GetDriveSerialNumber(string _drive)
		{
			// kernel32 exists only on Windows, so other platforms return "" before the call.
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				return string.Empty;
			// "D", "D:" and "D:\" all become "D:\": trailing backslashes and colons are trimmed,
			// then ":\" is added.
			string root = string.IsNullOrEmpty(_drive) ? Path.GetPathRoot(Environment.SystemDirectory) : _drive.TrimEnd('\\', ':') + ":\\";
			uint serial, maxLen, flags;
			if (GetVolumeInformation(root, null, 0, out serial, out maxLen, out flags, null, 0))
				return serial.ToString("X8");
			return string.Empty;
		}
	}
}
