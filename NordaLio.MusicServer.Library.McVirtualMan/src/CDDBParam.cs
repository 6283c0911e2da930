namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// Value type, so a copy passed to AppliCDDB can have its proxy fields cleared without touching
	/// the caller's instance.
	/// </summary>
	public struct CDDBParam
	{
		public string CDDBPath;
		public string CachePath;
		public string ProxyHost;
		public int ProxyPort;
		public string UserName;
		public string UserPassword;
		/// <summary>
		/// Set proxy information (CDDBPath case)
		/// </summary>
		/// <param name="cddbPath">CDDB data file path</param>
		/// <param name="cachePath">Cachino path.</param>
		/// <param name="proxyHost">Proxy host name.(This can be null or "")</param>
		/// <param name="proxyPort">Proxy host port number.(If proxyHost is null or "", this is ignored.)</param>
		/// <param name="userName">Proxy host user name.</param>
		/// <param name="userPassword">Proxy host user password.</param>
		public CDDBParam(string cddbPath, string cachePath,
			string proxyHost, int proxyPort, string userName, string userPassword)
		{
			this.CDDBPath = cddbPath;
			this.CachePath = cachePath;
			// Null or empty means no proxy; AppliCDDB then forces the port to 0.
			this.ProxyHost = proxyHost;
			this.ProxyPort = proxyPort;
			this.UserName = userName;
			this.UserPassword = userPassword;
		}
		/// <summary>
		/// Set proxy information
		/// </summary>
		/// <param name="cachePath">Cachino path.</param>
		/// <param name="proxyHost">Proxy host name.(This can be null or "")</param>
		/// <param name="proxyPort">Proxy host port number.(If proxyHost is null or "", this is ignored.)</param>
		/// <param name="userName">Proxy host user name.</param>
		/// <param name="userPassword">Proxy host user password.</param>
		public CDDBParam(string cachePath,
			string proxyHost, int proxyPort, string userName, string userPassword)
		{
			// No data file path in this form; CDDBInfo is built with an empty path.
			this.CDDBPath = "";
			this.CachePath = cachePath;
			this.ProxyHost = proxyHost;
			this.ProxyPort = proxyPort;
			this.UserName = userName;
			this.UserPassword = userPassword;
		}
	}
}
