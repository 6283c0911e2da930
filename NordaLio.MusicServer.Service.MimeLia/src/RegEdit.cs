/*
 * Reads and writes the server's settings in the local machine registry, mostly under one product
 * key, with Webradio and Proxy subkeys below it. Each public static method opens its key, reads or
 * writes one value, closes the key and returns a default when the key or value is missing.
 * Install-relative paths come from the InstallPath value, or else from the entry assembly's
 * folder. The $cx-port-fixed2 value decides both which ports GetPort reports and whether WritePort
 * writes anything, so GetICFVer and GetPort depend on the same setting. The two Depend methods
 * instead edit the dependency lists of a Windows service entry under SYSTEM.
 */
using System;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using System.Collections;


namespace NordaLio.MusicServer.Service.MimeLia
{

  public class RegEdit
  {

		/// <summary>
		/// Root key under HKEY_LOCAL_MACHINE. Most readers and writers here open it, and
		/// ProxyRegKeyName is built from it.
		/// </summary>
		static readonly string RegKeyName = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
		/// <summary>
		/// Opened with write access by the three getters at the end of the class, even though they
		/// only read.
		/// </summary>
		static readonly string WebradioRegKeyName = @"SOFTWARE\Sony Corporation\Mcrew Music Server\Webradio";
  	static readonly string InstallValue = "InstallPath";

	  static readonly string ProxyRegKeyName = RegKeyName + @"\Proxy";

  	/// <summary>
  	/// Value names that GetPort reads when $cx-port-fixed2 does not hold the range string.
  	/// </summary>
  	static readonly string HTTPPort = "$port-fixed(HTTP)";
  	static readonly string UPnPPort = "$port-fixed(UPnP)";
	  static readonly string SENAPort = "$port-fixed(SENA)";
  	static readonly string CXPort = "$cx-port";

	  /// <summary>
	  /// Value names that WritePort writes and DeletePortReg removes. No method in this class reads
	  /// them back.
	  /// </summary>
	  static readonly string HTTPPort2 = "$port2(HTTP)";
  	static readonly string UPnPPort2 = "$port2(UPnP)";
	  static readonly string SENAPort2 = "$port2(SENA)";
  	static readonly string CXPort2 = "$cx-port2";
	  /// <summary>
	  /// Its content selects the port mode: the exact text "49152-65535" makes GetPort return the
	  /// base constants below and makes GetICFVer report 2.
	  /// </summary>
	  static readonly string CXPortFixed2 = "$cx-port-fixed2";

	  /// <summary>
	  /// Fixed ports that GetPort returns in range mode, one per PortId except UDP.
	  /// </summary>
	  static readonly int HTTPPortBase = 50000;
  	static readonly int UPnPPortBase = 51000;
	  static readonly int SENAPortBase = 52000;
  	static readonly int CXPortBase = 53000;

  

    /// <summary>
    /// Builds an absolute file path for the given PathId. Every case except GenericDatabase and
    /// Restarter falls back to the entry assembly's folder when the key or InstallPath is missing.
    /// Unknown ids return an empty string.
    /// </summary>
    public static string GetPath(PathId id)
    {
      string retPath = "";

      string rootPath, webPath;
      // Declared outside the switch so the single Close after the switch releases whichever case
      // opened it.
      RegistryKey RegKey = null;

      switch (id)
      {
        // With InstallPath set to C:\App, this case yields C:\App\Web\MediaServer.xml.
        case PathId.DeviceDesc_temp:
          RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName);
          if (RegKey == null)
          {
            rootPath = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;
          }
          else
          {
            string tmp = (string)RegKey.GetValue(InstallValue);
            if (tmp == null)
            {
              rootPath = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;
            }
            else
            {
              rootPath = tmp;
            }
          }
          webPath = rootPath + @"\Web\";
          retPath = webPath + "MediaServer.xml";
          break;

        case PathId.CDSDesc:
          RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName);
          if (RegKey == null)
          {
            rootPath = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;
          }
          else
          {
            string tmp = (string)RegKey.GetValue(InstallValue);
            if (tmp == null)
            {
              rootPath = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;
            }
            else
            {
              rootPath = tmp;
            }
          }
          webPath = rootPath + @"\Web\MediaServer\";
          retPath = webPath + "ContentDirectory.xml";
          break;

        case PathId.CMSDesc:
          RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName);
          if (RegKey == null)
          {
            rootPath = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;
          }
          else
          {
            string tmp = (string)RegKey.GetValue(InstallValue);
            if (tmp == null)
            {
              rootPath = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;
            }
            else
            {
              rootPath = tmp;
            }
          }
          webPath = rootPath + @"\Web\MediaServer\";
          retPath = webPath + "ConnectionManager.xml";
          break;

        case PathId.Database:
          RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName);
          if (RegKey == null)
          {
            rootPath = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;
          }
          else
          {
            string tmp = (string)RegKey.GetValue(InstallValue);
            if (tmp == null)
            {
              rootPath = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;
            }
            else
            {
              rootPath = tmp;
            }
          }
          // This is not under Web; for example, a root of C:\App gives C:\App\DB\McServer.mdb.
          retPath = rootPath + @"\DB\McServer.mdb";
          break;

        // Returns the raw ConnectString text from the DB subkey rather than a built path. The
        // result stays empty if the key or subkey is missing, and becomes null if the subkey
        // exists but has no such value.
        case PathId.GenericDatabase:
          RegistryKey genDBRegKey = null;
          string genDBStr = "DB";
          string genDBConnStr = "ConnectString";
          RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName);
          if (RegKey != null)
          {
            genDBRegKey = RegKey.OpenSubKey(genDBStr);
            if (genDBRegKey != null)
            {
              string ret = (string)genDBRegKey.GetValue(genDBConnStr);
              retPath = ret;
              // The subkey is closed here because the shared Close below only handles the parent
              // key.
              genDBRegKey.Close();
            }
          }
          break;

	      // There is no assembly-folder fallback here, so a missing key or InstallPath returns an
	      // empty string that callers can test.
	      case PathId.Restarter:
		      retPath = "";
		      RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName);
		      if (RegKey != null )
		      {
			      string rep = (string)RegKey.GetValue(InstallValue);
			      if ( rep != null )
			      {
				      rootPath = rep;
				      retPath = rootPath + @"\MimeLiaRestarter.exe";
        	}
	      	}
	      	break;

        default:
          break;
      }
      if (RegKey != null)
      {
        RegKey.Close();
      }

      return retPath;
    }

    /// <summary>
    /// Returns the port for the given id, or -1 when nothing can be read. If the stored value is
    /// missing or is not a DWORD, the cast throws, the empty catch swallows it, and -1 is kept.
    /// </summary>
    public static int GetPort(PortId id)
    {
      int retPort = -1;
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName);
      // GetValue returns null when $cx-port-fixed2 is absent. Null never equals the range text, so
      // the registry-read branches are taken.
      string fixedPort2 = "";
      if (RegKey != null)
      {
        try
        {
          fixedPort2 = (string)RegKey.GetValue(CXPortFixed2);
        }
        catch (Exception)
        {
        }
      }

      switch (id)
      {
        case PortId.SOAP:
          // In range mode the fixed base is returned without reading $port-fixed(UPnP), so
          // registry overrides are ignored.
          if (fixedPort2 == "49152-65535")
          {
            retPort = UPnPPortBase;
          }
          else
          {
            if (RegKey != null)
            {
              try
              {
                retPort = (int)RegKey.GetValue(UPnPPort);
              }
              catch (Exception)
              {
              }
            }
          }
          break;

        case PortId.SENA:
          if (fixedPort2 == "49152-65535")
          {
            retPort = SENAPortBase;
          }
          else
          {
            if (RegKey != null)
            {
              try
              {
                retPort = (int)RegKey.GetValue(SENAPort);
              }
              catch (Exception)
              {
              }
            }
          }
          break;

        case PortId.MEDIA:
          if (fixedPort2 == "49152-65535")
          {
            retPort = HTTPPortBase;
          }
          else
          {
            if (RegKey != null)
            {
              try
              {
                retPort = (int)RegKey.GetValue(HTTPPort);
              }
              catch (Exception)
              {
              }
            }
          }
          break;

        case PortId.UDP:
          // This is a constant that does not depend on the registry or the port mode.
          retPort = 1900;
          break;

        case PortId.ASSIST:
          if (fixedPort2 == "49152-65535")
          {
            retPort = CXPortBase;
          }
          else
          {
            if (RegKey != null)
            {
              try
              {
                retPort = (int)RegKey.GetValue(CXPort);
              }
              catch (Exception)
              {
              }
            }
          }
          break;

        default:
          break;
      }

      if (RegKey != null)
      {
        RegKey.Close();
      }

      return retPort;
    }

    /// <summary>
    /// Returns $cx-id as stored, or an empty string when the key or value is missing.
    /// </summary>
    public static string GetCXID()
    {
      string retCXID = "";
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName);

      if (RegKey != null)
      {
        string CXIDValue = "$cx-id";
        string tmp = (string)RegKey.GetValue(CXIDValue);
        if (tmp != null)
        {
          retCXID = tmp;
        }
        RegKey.Close();
      }
      
      return retCXID;
    }

    /// <summary>
    /// Stores a port under the "2" value names. It acts only when GetICFVer reports 2, so it
    /// returns false when the key is missing or $cx-port-fixed2 does not hold the range text. It
    /// also returns false for UDP or when SetValue throws.
    /// </summary>
    public static bool WritePort(PortId id, int port)
    {
      bool ret = false;
      if (GetICFVer() > 1)
      {
        // Opened writable. Without write access SetValue throws, and the catch below turns that
        // into false.
        RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName, true);

        switch (id)
        {
          case PortId.ASSIST:
            if (RegKey == null)
            {
              ret = false;
            }
            else
            {
              try
              {
                // SetValue with an int stores a DWORD, which matches the (int) casts that GetPort
                // uses for the fixed names.
                RegKey.SetValue(CXPort2, port);
                ret = true;
              }
              catch (Exception)
              {
              }
            }
            break;

          case PortId.MEDIA:
            ret = false;
            if (RegKey != null)
            {
              try
              {
                RegKey.SetValue(HTTPPort2, port);
                ret = true;
              }
              catch (Exception)
              {
              }
            }
            break;

          case PortId.SENA:
            ret = false;
            if (RegKey != null)
            {
              try
              {
                RegKey.SetValue(SENAPort2, port);
                ret = true;
              }
              catch (Exception)
              {
              }
            }
            break;

          case PortId.SOAP:
            ret = false;
            if (RegKey != null)
            {
              try
              {
                RegKey.SetValue(UPnPPort2, port);
                ret = true;
              }
              catch (Exception)
              {
              }
            }
            break;

          default:
            break;
        }

        if (RegKey != null)
        {
          RegKey.Close();
        }
      }
      return ret;
    }

    /// <summary>
    /// Builds the path of a numbered device description. For example, index 3 with InstallPath
    /// C:\App gives C:\App\Web\DeviceDesc-3.xml, and the root falls back as in GetPath.
    /// </summary>
    public static string GetDeviceDescPath(int index)
    {
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName);
      string rootPath, webPath;
      string retPath = "";

      if (RegKey == null)
      {
        rootPath = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;
      }
      else
      {
        string tmp = (string)RegKey.GetValue(InstallValue);
        if (tmp == null)
        {
          rootPath = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;
        }
        else
        {
          rootPath = tmp;
        }
        RegKey.Close();
      }
      webPath = rootPath + @"\Web\";
      retPath = webPath + "DeviceDesc-" + index.ToString() + ".xml";

      return retPath;
    }

    /// <summary>
    /// Returns $cx-id2 in lower case, or a fixed built-in string when the key or value is absent.
    /// GetUDN appends to this result.
    /// </summary>
    public static string GetUDNBase()
    {
      string retUDN;
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName);
      if (RegKey == null)
      {
        retUDN = "1b57da73-80e6-4371-a6bf";
      }
      else
      {
        string CXIDValue = "$cx-id2";
        string tmp = (string)RegKey.GetValue(CXIDValue);
        if (tmp != null)
        {
          retUDN = tmp.ToLower();
        }
        else
        {
          retUDN = "1b57da73-80e6-4371-a6bf";
        }
        RegKey.Close();
      }

      return retUDN;
    }

    /// <summary>
    /// For example, if $cx-id2 is "AB12" and GetMyMacAddress returns "00AAFF", the result is
    /// "ab12-00aaff". Both parts are lowercased, though the fallback base is used as is.
    /// </summary>
    public static string GetUDN(string IpAddr)
    {
        return RegEdit.GetUDNBase() + "-" + UPnPManager.GetMyMacAddress(IpAddr).ToLower();
    }

    /// <summary>
    /// Returns true only when UseProxyServer equals 1 and false for any other number. If the Proxy
    /// key is absent, the result is true.
    /// </summary>
    public static bool GetProxyUse()
    {
      bool ret = true;
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(ProxyRegKeyName);

      if (RegKey != null)
      {
        string UseProxyValue = "UseProxyServer";
        int tmp = (int)RegKey.GetValue(UseProxyValue);
        if (tmp == 1)
        {
          ret = true;
        }
        else
        {
          ret = false;
        }
      }
      return ret;
    }

    /// <summary>
    /// When UseProxyServer is on, this reads ServerName and returns null if it is absent. Otherwise
    /// it delegates to GetProxyHostIE, which reads the IE-suffixed value from the same key.
    /// </summary>
    public static string GetProxyHost()
    {
      string ret = null;
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(ProxyRegKeyName);

      if (GetProxyUse())
      {
        if (RegKey != null)
        {
          string ProxyHostValue = "ServerName";
          string tmp = (string)RegKey.GetValue(ProxyHostValue);
          if (tmp != null)
          {
            ret = tmp;
          }
          RegKey.Close();
        }
      }
      else
      {
        ret = GetProxyHostIE();
      }
      return ret;
    }

    /// <summary>
    /// Follows the same switch as GetProxyHost. It reads PortNo when the proxy flag is on and
    /// PortNoIE through GetProxyPortIE otherwise, and returns 0 if the key is missing.
    /// </summary>
    public static int GetProxyPort()
    {
      int ret = 0;
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(ProxyRegKeyName);
      if (GetProxyUse())
      {
        if (RegKey != null)
        {
          string ProxyPortValue = "PortNo";
          ret = (int)RegKey.GetValue(ProxyPortValue);
          RegKey.Close();
        }
      }
      else
      {
        ret = GetProxyPortIE();
      }
      return ret;
    }

    public static string GetProxyHostIE()
    {
      string ret = null;
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(ProxyRegKeyName);

      if (RegKey != null)
      {
        string ProxyHostValue = "ServerNameIE";
        string tmp = (string)RegKey.GetValue(ProxyHostValue);
        // A value of only whitespace counts as unset, so callers get null rather than a blank
        // host.
        if ((tmp != null) && (tmp.Trim().Length > 0))
        {
          ret = tmp;
        }
        RegKey.Close();
      }

      return ret;
    }

    public static int GetProxyPortIE()
    {
      int ret = 0;
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(ProxyRegKeyName);

      if (RegKey != null)
      {
        string ProxyPortValue = "PortNoIE";
        ret = (int)RegKey.GetValue(ProxyPortValue);
        RegKey.Close();
      }

      return ret;
    }

    /// <summary>
    /// Stores the enum's integer value as a DWORD under startup-status. It returns false when the
    /// key is missing or the write throws.
    /// </summary>
    public static bool WriteStartupStatus(StartupStatus status)
    {
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName, true);
      bool ret = false;
      if (RegKey != null)
      {
        string KeyValue = "startup-status";

        try
        {
          RegKey.SetValue(KeyValue, (int)status);
          ret = true;
        }
        catch (Exception)
        {
        }
        RegKey.Close();
      }

      return ret;
    }

    /// <summary>
    /// Adds dependServiceName to the DependOnService multi-string of the McrewMusicStreamingServer
    /// service entry. Existing entries keep their order, the new name is appended once, and
    /// DependOnGroup is then cleared. It returns true only if every write succeeds.
    /// </summary>
    public static bool DependOnForGenericServer(string dependServiceName)
    {
      bool ret = false;
      string KeyName = @"SYSTEM\CurrentControlSet\Services\McrewMusicStreamingServer";
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(KeyName, true);
      string[] dependArray = null;
      string[] tmpArray = null;

      if (RegKey != null)
      {
        try
        {
          tmpArray = (string[])(RegKey.GetValue("DependOnService"));
          // With no existing list, the result is a one-element array. For example, "SvcA" gives
          // ["SvcA"].
          if (tmpArray == null)
          {
            dependArray = new string[1];
            dependArray[0] = dependServiceName;

            RegKey.SetValue("DependOnService", dependArray);
          }
          else
          {
            ArrayList list = new ArrayList();
            bool flag = true;

            for (int i = 0; i < tmpArray.GetLength(0); i++)
            {
              list.Add(tmpArray[i]);
              // The comparison is case-sensitive, so "svca" and "SvcA" are both kept. An exact
              // match sets flag to false so the name is not added twice, while the whole list is
              // still rewritten.
              if (tmpArray[i].Equals(dependServiceName))
              {
                flag = false;
              }
            }
            if (flag == true)
            {
              list.Add(dependServiceName);
            }

            dependArray = new string[list.Count];
            list.CopyTo(0, dependArray, 0, list.Count);

            RegKey.SetValue("DependOnService", dependArray);
          }

          // DependOnGroup is overwritten with an empty multi-string on every successful call,
          // whatever it held before.
          dependArray = new string[0];
          RegKey.SetValue("DependOnGroup", dependArray);

          ret = true;
        }
        catch (Exception)
        {
        }
        RegKey.Close();
      }
      return ret;
    }

    /// <summary>
    /// Removes dependServiceName from DependOnService on the same service entry. If it was the only
    /// entry, the whole value and DependOnGroup are deleted.
    /// </summary>
    public static bool DependOffForGenericServer(string dependServiceName)
    {
      bool ret = false;
      string KeyName = @"SYSTEM\CurrentControlSet\Services\McrewMusicStreamingServer";
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(KeyName, true);
      string[] tmpArray = null;
      bool isDependOnServiceZero = false;

      if (RegKey != null)
      {
        try
        {
          tmpArray = (string[])(RegKey.GetValue("DependOnService"));

          if (tmpArray != null)
          {
            // This covers a sole entry: ["SvcA"] with "SvcA" deletes the value. ["SvcA","SvcA"]
            // goes to the else branch instead, where the filtered list is empty and nothing is
            // written.
            if ((tmpArray.GetLength(0) == 1) && tmpArray[0].Equals(dependServiceName))
            {
              RegKey.DeleteValue("DependOnService");
              isDependOnServiceZero = true;
            }
            else
            {
              ArrayList list = new ArrayList();

              for (int i = 0; i < tmpArray.GetLength(0); i++)
              {
                if (!tmpArray[i].Equals(dependServiceName))
                {
                  list.Add(tmpArray[i]);
                }
              }

              // A write is made only if something was removed and something remains. For example,
              // ["SvcA","SvcB"] minus "SvcB" writes ["SvcA"], and a name not in the list leaves
              // the value untouched.
              if ((list.Count != 0) && (list.Count != tmpArray.GetLength(0)))
              {
                string[] dependArray = new string[list.Count];
                list.CopyTo(0, dependArray, 0, list.Count);

                RegKey.SetValue("DependOnService", dependArray);
              }
            }
          }

          if (isDependOnServiceZero)
          {
            RegKey.DeleteValue("DependOnGroup");
          }

          ret = true;
        }
        catch (Exception)
        {
        }
        RegKey.Close();
      }
      return ret;
    }

    /// <summary>
    /// Returns -1 when the product key cannot be opened or the read throws, and 2 when
    /// $cx-port-fixed2 is exactly "49152-65535". Otherwise, including when the value is missing, it
    /// returns 1.
    /// </summary>
    public static int GetICFVer()
    {
      int ret = -1;
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName);
      string fixedPort2 = "";
      if (RegKey != null)
      {
        try
        {
          fixedPort2 = (string)RegKey.GetValue(CXPortFixed2);
        }
        catch (Exception)
        {
          return ret;
        }
      }
      else
      {
        return ret;
      }

      if (fixedPort2 == "49152-65535")
      {
        ret = 2;
      }
      else
      {
        ret = 1;
      }

      return ret;
    }

    /// <summary>
    /// Removes one "2" port value. Passing false to DeleteValue means an absent value does not
    /// throw, and UDP or other ids fall through without a matching case.
    /// </summary>
    public static void DeletePortReg(PortId id)
    {
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(RegKeyName, true);

      if (RegKey != null)
      {
        switch (id)
        {
          case PortId.SOAP:
            try
            {
              RegKey.DeleteValue(UPnPPort2, false);
            }
            catch (Exception)
            {
            }
            break;
          case PortId.SENA:
            try
            {
              RegKey.DeleteValue(SENAPort2, false);
            }
            catch (Exception)
            {
            }
            break;
          case PortId.MEDIA:
            try
            {
              RegKey.DeleteValue(HTTPPort2, false);
            }
            catch (Exception)
            {
            }
            break;
          case PortId.ASSIST:
            try
            {
              RegKey.DeleteValue(CXPort2, false);
            }
            catch (Exception)
            {
            }
            break;
        }
        RegKey.Close();
      }
      return;
    }
    /// <summary>
    /// Reads wmf_control from the Webradio key as an enum. Original is kept when the key or value
    /// is missing or is not a DWORD. Casting an int to an enum does not check the number, so an
    /// undefined number passes through.
    /// </summary>
    public static WmfExitControl GetWmfExitControl()
    {
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(WebradioRegKeyName, true);
      WmfExitControl control = WmfExitControl.Original;

      if (RegKey != null)
      {
        string key = "wmf_control";
        try
        {
          int val = (int)(RegKey.GetValue(key));
          control = (WmfExitControl)val;
        }
        catch (Exception)
        {
        }
        RegKey.Close();
      }

      return control;
    }
    /// <summary>
    /// Returns wmf_wait_time, or 10000 when it is absent or not a DWORD.
    /// </summary>
    public static int GetWmfWaitTime()
    {
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(WebradioRegKeyName, true);
      int retTime = 10000;

      if (RegKey != null)
      {
        string key = "wmf_wait_time";
        try
        {
          int val = (int)(RegKey.GetValue(key));
          retTime = val;
        }
        catch (Exception)
        {
        }
        RegKey.Close();
      }

      return retTime;
    }
    /// <summary>
    /// Returns the mem value from the Webradio key, or 0 when it is missing or unreadable. Callers
    /// can use 0 to mean no value was found.
    /// </summary>
    public static int GetRestartMemory()
    {
      RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(WebradioRegKeyName, true);
      int retTime = 0;

      if (RegKey != null)
      {
        string key = "mem";
        try
        {
          int val = (int)(RegKey.GetValue(key));
          retTime = val;
        }
        catch (Exception)
        {
        }
        RegKey.Close();
      }

      return retTime;
    }
  }
}
