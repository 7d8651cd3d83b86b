// Stand-in for OpenNETCF.Desktop.Communication.RAPI: no Windows CE device is present; connecting leaves it unconnected and device file calls throw RAPIException.
using System;

namespace OpenNETCF.Desktop.Communication
{
	public class RAPIException : Exception
	{
		public RAPIException(string message) : base(message) { }
	}

	public class RAPI : IDisposable
	{
		public bool DevicePresent => false;
		public bool Connected => false;
		public void Connect() { }
		public void Connect(bool waitForInit) { }
		/// <summary>
		/// Returns at once and ignores both arguments, while OpenNETCF's RAPI waits for a docked
		/// device to connect.
		/// </summary>
		public void Connect(bool waitForInit, int timeoutSeconds) { }
		public void Disconnect() { }
		static RAPIException NoDevice() => new RAPIException("No device connected");
		public bool DeviceFileExists(string remoteFileName) => throw NoDevice();
		public void DeleteDeviceFile(string fileName) => throw NoDevice();
		public void CreateDeviceDirectory(string pathName) => throw NoDevice();
		public void CopyFileToDevice(string localFileName, string remoteFileName) => throw NoDevice();
		public void CopyFileToDevice(string localFileName, string remoteFileName, bool overwrite) => throw NoDevice();
		public void CopyFileFromDevice(string localFileName, string remoteFileName) => throw NoDevice();
		public void CopyFileFromDevice(string localFileName, string remoteFileName, bool overwrite) => throw NoDevice();
		public void CreateProcess(string applicationName) => throw NoDevice();
		public void CreateProcess(string applicationName, string commandLine) => throw NoDevice();
		public void Dispose() { }
	}
}
