// Stands in for WMI (System.Management; Mono's throws NotImplementedException): the classes the main
// program reads a disk's free space with. Win32_LogicalDisk='X:' is the file system holding "/", as the
// Windows-API stand-in (stubs/win32) drops the drive of a path; its FreeSpace is the bytes free there.
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
	internal class ManagementPath
	{
		internal readonly string Path;
		public ManagementPath(string path) { Path = path; }
	}

	internal class ManagementObject
	{
		public ManagementPath Path { get; set; }

		public PropertyDataCollection Properties
		{
			get
			{
				if (!Regex.IsMatch(Path.Path, "^Win32_LogicalDisk='.:'$")) throw new NotSupportedException(Path.Path);
				return new PropertyDataCollection((ulong)new DriveInfo("/").AvailableFreeSpace);
			}
		}
	}

	internal class PropertyDataCollection
	{
		readonly ulong _free;
		internal PropertyDataCollection(ulong free) { _free = free; }
		public PropertyData this[string name]
		{
			get
			{
				if (name != "FreeSpace") throw new ArgumentException("not found: " + name);
				return new PropertyData(_free);
			}
		}
	}

	internal class PropertyData
	{
		public readonly object Value;
		internal PropertyData(object value) { Value = value; }
	}
}
