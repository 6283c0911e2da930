/*
 * Reads and writes the server's settings in the local-machine registry: the install path, the
 * content folder, proxy use and credentials, CD lookup flags and the recording bit rate. The
 * constructor resolves the install path once and creates the working folders beneath it. Every
 * property opens its key, reads or writes one value and closes the key on each access, so the
 * install path is the only value cached. Flags are stored as the integers 1 and 0. The static
 * SaveUserName, SavePassword and SavePassF hold credentials in memory; while set they shadow the
 * registry values, and WriteProxyPassword writes them out.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Security.Cryptography;
using System.Text;
namespace NordaLio.MusicServer.Appli.NorvoLio
{
	/// <summary>
	/// MnEnvクラスの概要の説明です。
	/// </summary>
	public class MnEnv
	{
		/// <summary>
		/// Root key under HKEY_LOCAL_MACHINE; the CDDB and Proxy subkeys are built by appending to
		/// it, so changing it moves every setting.
		/// </summary>
		private static String RegKeyName = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
		private static String PathKey = "InstallPath";
		/// <summary>
		/// Value under the root key naming the content folder; ContentPath falls back to the
		/// install folder when this value is absent or empty.
		/// </summary>
		private static String ContentKey = "ContentPath";
		/// <summary>
		/// CD-DBコンテンツ管理エリアのRegkeyName
		/// </summary>
		private static String CDDBRegKeyName = RegKeyName+@"\CDDB";
		/// <summary>
		///　CD-DBのAutoAccess用キー
		/// </summary>
		private static String CDDBAutoAccessKey = "AutoAccess";

		
		/// <summary>
		///　CD-DBのCheckRegist用キー
		/// </summary>
		private static String CDDBCheckRegistKey = "CheckRegist";

		/// <summary>
		/// Flag read by CDInfoSetting, kept in the CDDB subkey with the other CD values.
		/// </summary>
		private static String CDDBCDInfoKey = "CDInfo";
		/// <summary>
		/// 設定したCDから変換をするときのビットレート
		/// </summary>
		private static String CDRecBitRateKey = "BitRate";

		/// <summary>
		/// Subkey holding every proxy value below; the getters create it if it is missing.
		/// </summary>
		private static String ProxyKeyName = RegKeyName+@"\Proxy";
		private static String ProxyUseProxySeverKey = "UseProxyServer";
		private static String ProxyUseIEProxyKey = "UseIEProxy";
		private static String ProxyServerNameKey  = "ServerName";
		private static String ProxyPortNoKey  = "PortNo";
		/// <summary>
		/// Separate server name and port values kept for the UseIEProxy mode, so switching modes
		/// leaves the manual values untouched.
		/// </summary>
		private static String ProxyServerNameKeyIE  = "ServerNameIE";
		private static String ProxyPortNoKeyIE  = "PortNoIE";
		private static String ProxyUserNameKey = "UserName";
		/// <summary>
		/// Stored as the Base64 text of data protected for the current user; see Password.
		/// </summary>
		private static String ProxyPasswordKey = "Password";
		private static String ProxyRequestUserNameKey = "RequestUserName";
		/// <summary>
		/// In-memory credentials shared by all instances. When not null, UserName and Password
		/// return them instead of reading the registry, and WriteProxyPassword copies them into the
		/// registry.
		/// </summary>
		public static string SavePassword;
		/// <summary>
		/// When false, WriteProxyPassword blanks both saved credentials before writing, so empty
		/// strings end up stored.
		/// </summary>
		public static bool SavePassF = true;
		public static string SaveUserName;
		private string programPath;

		/// <summary>
		/// MnEnvのコンストラクタ
		/// </summary>
		public MnEnv()
		{
			// A missing root key leaves the startup folder as the install path.
			RegistryKey key = Registry.LocalMachine.OpenSubKey(RegKeyName,true);
			if(key==null)
			{
				// The trailing backslash lets the folder names below be appended directly, e.g.
				// C:\App plus a backslash plus DB gives C:\App\DB.
				programPath = System.Windows.Forms.Application.StartupPath + @"\";
			}
			else
			{
				String tempValue;
				tempValue = (String)key.GetValue(PathKey);
				if(tempValue==null)
				{
					programPath = System.Windows.Forms.Application.StartupPath + @"\";
				}
				else
				{
					// Used as stored; the appends below assume it already ends with a separator.
					programPath = tempValue;		
				}
				key.Close();
			}
			if(!System.IO.Directory.Exists(programPath + @"CDDB\cache"))
			{
				// CreateDirectory also creates the CDDB parent folder when it is missing.
				System.IO.Directory.CreateDirectory(programPath + @"CDDB\cache");
			}
			if(!System.IO.Directory.Exists(programPath + @"Content"))
			{
				// Created under the install folder even when ContentPath points elsewhere.
				System.IO.Directory.CreateDirectory(programPath + @"Content");
			}
			if(!System.IO.Directory.Exists(programPath + @"DB"))
			{
				System.IO.Directory.CreateDirectory(programPath + @"DB");
			}
		}
		/// <summary>
		/// インストール先のパスを返す。 
		/// </summary>
		public string ProgramPath
		{
			get
			{
				return programPath;
			}
		}
		/// <summary>
		/// 入力されたパスワードをHKeyに書き込む
		/// </summary>
		public void WriteProxyPassword()
		{
			// Not keeping credentials still overwrites the stored ones with empty strings rather
			// than leaving them in place.
			if(!SavePassF)
			{
				SavePassword = "";
				SaveUserName = "";
			}
			// A null saved value leaves the stored registry value unchanged; the Password setter
			// encrypts before storing.
			if(SavePassword != null)
			{
				Password = SavePassword;
			}
			if(SaveUserName != null)
			{
				UserName = SaveUserName;
			}
		}
		//*******************************************************
		//	プロキシサーバ、ユーザー情報
		//*******************************************************
		/// <summary>
		/// ユーザー設定のプロキシサーバを使用するかどうかを取得・設定
		/// </summary>
		public bool UseProxySever
		{
			get
			{
				bool retF;
				// CreateSubKey opens the key or creates it, so even a read can create an empty
				// Proxy key; a missing value gives 0 and therefore false.
				RegistryKey key  = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key==null)
				{
					retF = false;
				}
				else
				{
					// Only exactly 1 means true; any other stored integer reads false. The cast
					// throws if the value was stored as another type.
					int useProxyN = (int)key.GetValue(ProxyUseProxySeverKey,0);
					if(useProxyN==1)
					{
						retF = true;
					}
					else
					{
						retF = false;
					}
					key.Close();
				}
				return retF;
			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key!=null)
				{
					if(value==true)
					{
						// Stored as integer 1 or 0 so the getter's comparison with 1 round-trips.
						key.SetValue(ProxyUseProxySeverKey,1);
					}
					else
					{
						key.SetValue(ProxyUseProxySeverKey,0);
					}
					key.Close();
				}
			}
		}
		/// <summary>
		/// IEのプロキシサーバを使用するかどうかを取得・設定
		/// </summary>
		public bool UseIEProxy
		{
			get
			{
				bool retF;
				RegistryKey key  = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key==null)
				{
					retF = false;
				}
				else
				{
					// Same rule as UseProxySever: only a stored 1 reads true, and a missing value
					// reads false.
					int useProxyN = (int)key.GetValue(ProxyUseIEProxyKey,0);
					if(useProxyN==1)
					{
						retF = true;
					}
					else
					{
						retF = false;
					}
					key.Close();
				}
				return retF;
			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key!=null)
				{
					if(value == true)
					{
						key.SetValue(ProxyUseIEProxyKey,1);
					}
					else
					{
						key.SetValue(ProxyUseIEProxyKey,0);
					}
					key.Close();
				}
			}
		}
		/// <summary>
		/// ユーザー設定のプロキシサーバ名を取得・設定
		/// </summary>
		public string SeverNameManual
		{
			get
			{
				string retStr;
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key==null)
				{
					retStr = "";
				}
				else
				{
					retStr = (string)key.GetValue(ProxyServerNameKey,"");
					key.Close();
				}
				return retStr;
			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key!=null)
				{
					// RegistryKey.SetValue throws on a null value, so a null name is not stored.
					key.SetValue(ProxyServerNameKey,value);
					key.Close();
				}
			}
		}
		/// <summary>
		/// IEのプロキシサーバ名を取得・設定
		/// </summary>
		public string SeverNameIE
		{
			get
			{
				string retStr;
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key==null)
				{
					retStr = "";
				}
				else
				{
					retStr = (string)key.GetValue(ProxyServerNameKeyIE,"");
					key.Close();
				}
				return retStr;
			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key!=null)
				{
					key.SetValue(ProxyServerNameKeyIE,value);
					key.Close();
				}
			}
		}
		/// <summary>
		/// ユーザー設定のポート番号取得・設定
		/// </summary>
		public int PortNoManual
		{
			get
			{
				int retNum;
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key==null)
				{
					retNum = 0;
				}
				else
				{
					// A missing value reads as port 0; no range check is made on read or write.
					retNum = (int)key.GetValue(ProxyPortNoKey,0);
					key.Close();
				}
				return retNum;
			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key!=null)
				{
					key.SetValue(ProxyPortNoKey,value);
					key.Close();
				}
			}
		}
		/// <summary>
		/// IEのポート番号取得・設定
		/// </summary>
		public int PortNoIE
		{
			get
			{
				int retNum;
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key==null)
				{
					retNum = 0;
				}
				else
				{
					retNum = (int)key.GetValue(ProxyPortNoKeyIE,0);
					key.Close();
				}
				return retNum;
			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key!=null)
				{
					key.SetValue(ProxyPortNoKeyIE,value);
					key.Close();
				}
			}
		}
		/// <summary>
		/// ユーザー名を取得・設定
		/// </summary>
		public string UserName
		{
			get
			{
				string retStr;
				// A saved in-memory name, even an empty one, takes precedence over the registry;
				// only null falls through to the stored value.
				if(SaveUserName == null)
				{
					RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
					if(key==null)
					{
						retStr = "";
					}
					else
					{
						retStr = (string)key.GetValue(ProxyUserNameKey,"");
						key.Close();
					}
				}
				else
				{
					retStr = SaveUserName;
				}
				return retStr;
			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key!=null)
				{
					// Written straight to the registry; SaveUserName is not updated, so while it
					// is set the getter keeps returning it instead of this value.
					key.SetValue(ProxyUserNameKey,value);
					key.Close();
				}
			}
		}
		/// <summary>
		/// パスワードを取得・設定
		/// </summary>
		public string Password
		{
			get
			{
				string retStr;
				// As with UserName, any non-null SavePassword, including an empty one, is returned
				// without touching the registry.
				if(SavePassword == null)
				{
					RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
					if(key==null)
					{
						retStr = "";
					}
					else
					{
						retStr = (string)key.GetValue(ProxyPasswordKey,"");
						key.Close();
						// Kept encrypted for this user (DPAPI); the empty default and a value saved
						// in plain text before are read as they are.
						try { retStr = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(retStr), null, DataProtectionScope.CurrentUser)); }
						catch(FormatException) {}
						catch(CryptographicException) {}
					}
				}
				else
				{
					retStr = SavePassword;
				}
				return retStr;
			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key!=null)
				{
					// Encrypted with the current user's key, although the value sits in a
					// machine-wide key; when another user reads it, decryption fails and the
					// getter returns the Base64 text itself.
					key.SetValue(ProxyPasswordKey,Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser)));
					key.Close();
				}
			}
		}
		/// <summary>
		/// ユーザー認証を行うかどうかを取得・設定
		/// </summary>
		public bool RequestUserName
		{
			get
			{
				bool retF;
				RegistryKey key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key==null)
				{
					retF = false;
				}
				else
				{
					// 1 means authentication is requested; a missing value reads as not requested.
					int useReqestN = (int)key.GetValue(ProxyRequestUserNameKey,0);
					if(useReqestN==1)
					{
						retF = true;
					}
					else
					{
						retF = false;
					}
					key.Close();
				}
				return retF;
			}
			set
			{
				RegistryKey key;
				key = Registry.LocalMachine.CreateSubKey(ProxyKeyName);
				if(key!=null)
				{
					if(value == true)
					{
						key.SetValue(ProxyRequestUserNameKey,1);
					}
					else
					{
						key.SetValue(ProxyRequestUserNameKey,0);
					}
					key.Close();
				}
			}
		}
		//*******************************************************
		//	CDDB情報
		//*******************************************************
		/// <summary>
		/// CDDBに自動アクセスするかどうかを取得・設定
		/// </summary>
		public bool CDDBAutoAccess
		{
			get
			{
				bool retF = true;
				RegistryKey key  = Registry.LocalMachine.CreateSubKey(CDDBRegKeyName);
				if(key==null)
				{
					retF = true;
				}
				else
				{
					// The default of 1 makes a missing value read as true; only exactly 1 is true,
					// so a stored 2 reads false.
					int useCDDBN = (int)key.GetValue(CDDBAutoAccessKey,1);
					if(useCDDBN==1)
					{
						retF = true;
					}
					else
					{
						retF = false;
					}
					key.Close();
				}
				return retF;

			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(CDDBRegKeyName);
				if(key!=null)
				{
					if(value==true)
					{
						key.SetValue(CDDBAutoAccessKey,1);
					}
					else
					{
						key.SetValue(CDDBAutoAccessKey,0);
					}
					key.Close();
				}
			}
		}
		/// <summary>
		/// 新規ユーザーの確認を取得・設定
		/// </summary>
		public bool CDDBRegistCheck
		{
			get
			{
				bool retF = true;
				RegistryKey key  = Registry.LocalMachine.CreateSubKey(CDDBRegKeyName);
				if(key==null)
				{
					retF = true;
				}
				else
				{
					// The default of 2 is neither 0 nor 1, so a missing value reads as true, as
					// does any nonzero value; only 0 means false.
					int CDDBRegistry = (int)key.GetValue(CDDBCheckRegistKey,2);
					if(CDDBRegistry == 0)
					{
						retF = false;
					}
					else
					{
						retF = true;
					}
					key.Close();
				}
				return retF;
			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(CDDBRegKeyName);
				if(key!=null)
				{
					if(value==true)
					{
						key.SetValue(CDDBCheckRegistKey,1);
					}
					else
					{
						key.SetValue(CDDBCheckRegistKey,0);
					}
					key.Close();
				}
			}
		}
		//*******************************************************
		//	コンテンツ
		//*******************************************************
		/// <summary>
		/// コンテンツを保存するパスを取得・設定
		/// </summary>
		public string ContentPath
		{
			get
			{
				string retStr;
				// A null key means the root key is missing, and the content folder under the
				// install path is used.
				RegistryKey key = Registry.LocalMachine.OpenSubKey(RegKeyName,true);
				if(key==null)
				{
					retStr = programPath + "Content";
				}
				else
				{
					retStr = (String)key.GetValue(ContentKey,"");
					// An empty stored path is treated like a missing one, e.g. an install path of
					// C:\App\ gives C:\App\Content, with no trailing separator.
					if(retStr.Length==0)
					{
						retStr = programPath + "Content";
					}
					key.Close();
				}
				return retStr;
			}
			set
			{
				// CreateSubKey here creates the root key when it is absent, unlike the getter and
				// the constructor, which only open it.
				RegistryKey key = Registry.LocalMachine.CreateSubKey(RegKeyName);
				if(key!=null)
				{
					key.SetValue(ContentKey,value);
					key.Close();
				}
			}
		}
		//*******************************************************
		//	CD情報
		//*******************************************************
		/// <summary>
		/// CD情報を取得しCDDBに更新をかけるかどうかを取得・設定
		/// </summary>
		public bool CDInfoSetting
		{
			get
			{
				bool retF;
				RegistryKey key = Registry.LocalMachine.CreateSubKey(CDDBRegKeyName);
				if(key==null)
				{
					retF = true;
				}
				else
				{
					// The default of 1 makes a missing value read as true; only exactly 1 reads
					// true.
					int CDInfo = (int)key.GetValue(CDDBCDInfoKey,1);
					if(CDInfo == 1)
					{
						retF = true;
					}
					else
					{
						retF = false;
					}
					key.Close();
				}
				return retF;
			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(CDDBRegKeyName);
				if(key!=null)
				{
					if(value==true)
					{
						key.SetValue(CDDBCDInfoKey,1);
					}
					else
					{
						key.SetValue(CDDBCDInfoKey,0);
					}
					key.Close();
				}
			}		
		}
		//*******************************************************
		//	録音ビットレート
		//*******************************************************
		public int CDRecBitRate
		{
			get
			{
				int retNum;
				RegistryKey key = Registry.LocalMachine.CreateSubKey(CDDBRegKeyName);
				if(key==null)
				{
					// This bit rate is used both when the key is missing and, through the GetValue
					// default, when the value is missing.
					retNum = 132000;
				}
				else
				{
					retNum = (int)key.GetValue(CDRecBitRateKey,132000);
					key.Close();
				}
				return retNum;
			}
			set
			{
				RegistryKey key = Registry.LocalMachine.CreateSubKey(CDDBRegKeyName);
				if(key!=null)
				{
					// Stored unchecked; the getter's int cast needs the stored value to remain an
					// integer.
					key.SetValue(CDRecBitRateKey,value);
					key.Close();
				}
			}
		}
	}
}
