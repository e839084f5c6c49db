// Stand-in for WMI's System.Management.ManagementObject (Windows only; Mono's Get() throws).
// It answers the one query Zebra5 makes, win32_logicaldisk's VolumeSerialNumber, with the
// file system id of this machine's root file system (statvfs f_fsid), as eight hex digits.
using System.Collections;
using System.Runtime.InteropServices;

namespace System.Management
{
	public class ManagementObject
	{
		[DllImport("libc", SetLastError = true)]
		private static extern int statvfs(string path, ulong[] buf);

		private readonly string path;
		private readonly Hashtable properties = new Hashtable();

		public ManagementObject(string path)
		{
			this.path = path;
		}

		public void Get()
		{
			if (path.ToLower().IndexOf("win32_logicaldisk") < 0)
				throw new NotSupportedException(path);
			// struct statvfs on 64-bit Linux: eleven unsigned longs, f_fsid the ninth, then spare ints.
			ulong[] buf = new ulong[16];
			if (statvfs("/", buf) != 0)
				throw new InvalidOperationException("statvfs failed: " + Marshal.GetLastWin32Error());
			properties["VolumeSerialNumber"] = ((uint)(buf[8] ^ (buf[8] >> 32))).ToString("X8");
		}

		public object this[string propertyName]
		{
			get { return properties[propertyName]; }
		}
	}
}
