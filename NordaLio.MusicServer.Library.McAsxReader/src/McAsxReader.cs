/*
 * Downloads an ASX playlist over HTTP, optionally through a proxy and with a chosen text encoding,
 * and parses its tags into a fixed table of up to 999 entries that callers read back by index. The
 * ASX_open overloads reset the table, fetch the text and pass it to Asx_data, which walks the
 * markup one tag at a time, follows nested playlists, expands repeat blocks and prefers mms:,
 * mmst: or rtsp: addresses. The MMS_check overloads run Asx_checkres instead, which only answers
 * whether such a streaming address can be found. Both paths share instance state: the entry table
 * and its counters, the encoding name, proxy string, timeout, nested-fetch counter and the current
 * web request. Because of that, one instance serves one open or check at a time, and the getters
 * reflect the last open until the next open, check or Close.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Collections;

namespace NordaLio.MusicServer.Library.McAsxReader
{
	public class McAsxReader
	{
		//文字列変換設定の数
		private static readonly int PTextEncoding_Count = 14;
		//記憶域
		private int myASXMaxProgram;               //ASXファイルの項目数を格納しておく
		/// <summary>
		/// Slot the parser is filling. After each accepted entry it moves to the next free slot,
		/// and recursive parses of nested playlists carry on from the same value.
		/// </summary>
		private int myASXProgram;					//現在解析中の項目番号を格納しておく
		/// <summary>
		/// Table capacity, fixed at 999 by the constructor. The parse loops stop, and repeat
		/// copying stops, once slot indices would reach it.
		/// </summary>
		private int Max_program;					//最大解析項目数
		private string[] PTextEncoding;				//文字列変換の設定
		/// <summary>
		/// Slots 0 to myASXMaxProgram - 1 hold accepted entries; the remaining slots hold the reset
		/// defaults from renew_ASXdata.
		/// </summary>
		private ASX_program[] ASX_data;
		/// <summary>
		/// Encoding name of the top-level download, reused for every nested playlist fetched during
		/// the same open or check.
		/// </summary>
		private string exp_txenco;
		/// <summary>
		/// Proxy in "host:port" form, reused for nested fetches; only the overloads that take a
		/// proxy assign it.
		/// </summary>
		private string proxy_srv;

		/// <summary>
		/// Proxy address and port. The proxy overloads join them as "ProxyServer:ProxyPort"; for
		/// example, "host" and 8080 give "host:8080".
		/// </summary>
		public struct ProxyParam :ICloneable
		{
			public string ProxyServer;
			public int ProxyPort;

			// コンストラクタ
			public ProxyParam( string proxyserver, int proxyport )
			{
				ProxyServer = proxyserver;
				ProxyPort   = proxyport;
			}
		
			public object Clone()
			{
				// Boxing a struct copies its fields, so the clone is independent; the string
				// fields still refer to the same immutable strings.
				return (object)this;
			}
		}

		/// <summary>
		/// Station description. Of its fields, the methods in this class read only URL and
		/// TextEncode.
		/// </summary>
		public struct StationParam :ICloneable
		{
			public string Title1;
			public string Title2;
			public string URL;
			public string TextEncode;
		
			// コンストラクタ
			public StationParam( string title1, string title2, 
				string url, string textencode )
			{
				Title1     = title1;
				Title2     = title2;
				URL        = url;
				TextEncode = textencode;
			}

			public object Clone()
			{
				return (object)this;
			}
		}

		/// <summary>
		/// One playlist entry as stored by Asx_data. Each string stays null and each number stays 0
		/// until the matching tag is seen.
		/// </summary>
		private struct ASX_program
		{
			/// <summary>
			/// Defaults to true; only an entry tag whose clientskip value is "no" sets it to false.
			/// </summary>
			public bool ASX_Clientskip;
			public string ASX_Title;
			public string ASX_REF;
			public string ASX_REF2;
			public string ASX_Author;
			public string ASX_Copyright;
			/// <summary>
			/// Milliseconds as computed by str2msec, so -1 marks a value it rejected.
			/// </summary>
			public long ASX_Duration;
			public long ASX_Starttime;
		}

		/// <summary>
		/// Milliseconds handed to WebRequest.Timeout. Overloads that take a timeout overwrite it,
		/// and the value stays in force for later calls on this instance.
		/// </summary>
		private int ReadTimeout;
		/// <summary>
		/// Request of the download in progress, kept so CancelASX_open can abort it; each nested
		/// download replaces it.
		/// </summary>
		private WebRequest MyWebReq = null;
		private bool OpenFlag = false;		// プロパティにして外部へ公開
		private string ProxyServer;
		/// <summary>
		/// Count of nested playlist fetches in the current open or check. It is only ever
		/// incremented while parsing, so it limits the total number of nested fetches rather than
		/// the nesting depth.
		/// </summary>
		private int ASXLayer;

		/// <summary>
		///  Reader クラスの新しいインスタンスを初期化します。
		/// </summary>
		public McAsxReader()
		{
			myASXMaxProgram = 0;
			myASXProgram = 0;

			Max_program = 999;
			ASX_data = new ASX_program[Max_program];

			PTextEncoding = new string[PTextEncoding_Count];

			exp_txenco = "Default";

			proxy_srv = null;
			// 30000 ms, that is 30 seconds, until a caller passes another timeout.
			ReadTimeout = 30000;
		}

		/// <summary>
		/// Resets the table, records the encoding and proxy for nested fetches, downloads the URL,
		/// and asks Asx_checkres whether the playlist leads to an mms:, mmst: or rtsp: address. A
		/// failed download also gives false. The check itself stores no entries; only nested
		/// playlists reached through a ref tag are parsed into the table.
		/// </summary>
		public bool MMS_check(StationParam StationInfo, ProxyParam proxy)
		{
			renew_ASXdata();
			exp_txenco = StationInfo.TextEncode;
			// For example, ProxyServer "host" with ProxyPort 8080 becomes "host:8080", which
			// download_HTML passes to WebProxy.
			proxy_srv = proxy.ProxyServer + ":" + proxy.ProxyPort.ToString();
			
			string tmp = download_HTML(StationInfo.URL , exp_txenco, proxy_srv);
			
			if( tmp == null)
			{
				return (false);
			}
			if(Asx_checkres(tmp) == false)
			{
				return (false);
			}

			return (true);
		}
		/// <summary>
		/// Same check without a proxy argument; the top-level request is sent with an address-less
		/// WebProxy.
		/// </summary>
		public bool MMS_check(StationParam StationInfo)
		{
			renew_ASXdata();
			exp_txenco = StationInfo.TextEncode;
			string tmp = download_HTML(StationInfo.URL, exp_txenco, null);
			if( tmp == null)
			{
				return (false);
			}
			if(Asx_checkres(tmp) == false)
			{
				return (false);
			}
			return (true);
		}
		/// <summary>
		/// The "Default" name maps to Encoding.Default in download_HTML.
		/// </summary>
		public bool MMS_check(string Url)
		{
			renew_ASXdata();
			exp_txenco = "Default";
			string tmp = download_HTML(Url, "Default", null);

			if( tmp == null)
			{
				return (false);
			}
			if(Asx_checkres(tmp) == false)
			{
				return (false);
			}
			return (true);
		}
		public bool MMS_check(string Url, string txenco)
		{
			renew_ASXdata();
			exp_txenco = txenco;

			string tmp = download_HTML(Url , txenco, null);
		
			if( tmp == null)
			{
				return (false);
			}
			if(Asx_checkres(tmp) == false)
			{
				return (false);
			}

			return (true);
		}
		public bool MMS_check(string Url, string proxy_url, long proxy_port)
		{
			renew_ASXdata();
			exp_txenco = "Default";
			proxy_srv = proxy_url + ":" + proxy_port.ToString();
			
			string tmp = download_HTML(Url, "Default", proxy_srv);

			if( tmp == null)
			{
				return (false);
			}
			if(Asx_checkres(tmp) == false)
			{
				return (false);
			}

			return (true);
		}
		public bool MMS_check(string Url, string txenco,
			string proxy_url, long proxy_port)
		{
			renew_ASXdata();
			exp_txenco = txenco;
			proxy_srv = proxy_url + ":" + proxy_port.ToString();

			string tmp = download_HTML(Url , txenco ,proxy_srv);

			if( tmp == null)
			{
				return (false);
			}
			if(Asx_checkres(tmp) == false)
			{
				return (false);
			}

			return (true);
		}

		/// <summary>
		/// The timeout given here is stored in ReadTimeout and stays in force for every later call
		/// on this instance.
		/// </summary>
		public bool MMS_check(string Url, int timeout)
		{
			renew_ASXdata();
			ReadTimeout = timeout;

			exp_txenco = "Default";

			string tmp = download_HTML(Url, "Default", null);

			if( tmp == null)
			{
				return (false);
			}
			if(Asx_checkres(tmp) == false)
			{
				OpenFlag = false;
				return (false);
			}

			return (true);
		}

		public bool MMS_check(string Url, int timeout, string txenco)
		{
			renew_ASXdata();
			ReadTimeout = timeout;
			exp_txenco = txenco;
			
			string tmp = download_HTML(Url , txenco, null);
			
			if( tmp == null)
			{
				return (false);
			}
			if(Asx_checkres(tmp) == false)
			{
				return (false);
			}

			return (true);
		}
		public bool MMS_check(string Url, int timeout
			, string proxy_url, long proxy_port)
		{
			renew_ASXdata();
			ReadTimeout = timeout;
			exp_txenco = "Default";
			proxy_srv = proxy_url + ":" + proxy_port.ToString();
			
			string tmp = download_HTML(Url, "Default", proxy_srv);

			if( tmp == null)
			{
				return (false);
			}

			if(Asx_checkres(tmp) == false)
			{
				return (false);
			}
			return (true);
		}
		public bool MMS_check(string Url, int timeout, string txenco
			, string proxy_url, long proxy_port)
		{
			renew_ASXdata();
			ReadTimeout = timeout;
			exp_txenco = txenco;
			proxy_srv = proxy_url + ":" + proxy_port.ToString();

			string tmp = download_HTML(Url , txenco , proxy_srv);

			if( tmp == null)
			{
				return (false);
			}
			if(Asx_checkres(tmp) == false)
			{
				return (false);
			}

			return (true);
		}

		/// <summary>
		/// 9 - ASX ファイルの茶せんモードを開きます
		/// </summary>
		/// <param name="url">読み込むASXファイルの格納先を表すstring</param>	
		/// <param name="txenco">読み込むASXファイルのテキストエンコーディングを表すstring</param>	
		/// <param name="proxy_url">プロキシーURL</param>
		/// <param name="proxy_port">プロキシーポート</param>
		public bool ASX_open(StationParam StationInfo, ProxyParam proxy)
		{
			// OpenFlag is raised before the download, so IsOpened already reads true while the
			// playlist is being fetched; both failure paths lower it again.
			OpenFlag = true;
			renew_ASXdata();
			exp_txenco = StationInfo.TextEncode;
			proxy_srv = proxy.ProxyServer + ":" + proxy.ProxyPort.ToString();

			string tmp = download_HTML(StationInfo.URL , exp_txenco , proxy_srv);

			if( tmp == null)
			{
				OpenFlag = false;
				return (false);
			}
			// Asx_data returns false when no entry with an address was accepted. That includes
			// text that is neither ASX nor a single link to an ASX file.
			if(Asx_data(tmp) == false)
			{
				OpenFlag = false;
				return (false);
			}

			return (true);
		}
		/// <summary>
		/// 7 - ASX ファイルを茶せんモードで開きます 
		/// </summary>
		/// <param name="url">読み込むASXファイルの格納先を表すstring</param>	
		/// <param name="txenco">読み込むASXファイルのテキストエンコーディングを表すstring</param>	
		public bool ASX_open(StationParam StationInfo)
		{
			OpenFlag = true;
			renew_ASXdata();
			exp_txenco = StationInfo.TextEncode;

			string tmp = download_HTML(StationInfo.URL , exp_txenco, null);

			if( tmp == null)
			{
				OpenFlag = false;
				return (false);
			}
			if(Asx_data(tmp) == false)
			{
				OpenFlag = false;
				return (false);
			}
			return (true);
		}
		/// <summary>
		/// 5 - ASX ファイルを茶せんモードで開きます。
		/// </summary>
		/// <param name="url">読み込むASXファイルの格納先を表すstring</param>	
		public bool ASX_open(string Url)
		{
			OpenFlag = true;
			renew_ASXdata();
			exp_txenco = "Default";

			string tmp = download_HTML(Url, "Default", null);

			if( tmp == null)
			{
				OpenFlag = false;
				return (false);
			}
			if(Asx_data(tmp) == false)
			{
				OpenFlag = false;
				return (false);
			}

			return (true);
		}
		/// <summary>
		/// 6 - ASX ファイルを茶せんモードで開きます。
		/// </summary>
		/// <param name="url">読み込むASXファイルの格納先を表すstring</param>	
		/// <param name="txenco">読み込むASXファイルのテキストエンコーディングを表すstring</param>	
		public bool ASX_open(string Url, string txenco)
		{
			OpenFlag = true;
			renew_ASXdata();
			exp_txenco = txenco;

			string tmp = download_HTML(Url , txenco, null);

			if( tmp == null)
			{
				OpenFlag = false;

				return (false);
			}
			if(Asx_data(tmp) == false)
			{
				OpenFlag = false;
				return (false);
			}
			return (true);
		}

		/// <summary>
		/// 7 - ASX ファイルを茶せんモードで開きます。
		/// </summary>
		/// <param name="url">読み込むASXファイルの格納先を表すstring</param>	
		/// <param name="proxy_url">プロキシーURL</param>
		/// <param name="proxy_port">プロキシーポート</param>
		public bool ASX_open(string Url, string proxy_url, long proxy_port)
		{
			OpenFlag = true;
			renew_ASXdata();
			exp_txenco = "Default";
			proxy_srv = proxy_url + ":" + proxy_port.ToString();

			string tmp = download_HTML(Url, "Default", proxy_srv);

			if( tmp == null)
			{
				OpenFlag = false;

				return (false);
			}
			if(Asx_data(tmp) == false)
			{
				OpenFlag = false;
				return (false);
			}

			return (true);
		}

		/// <summary>
		/// 8 - ASX ファイルを茶せんモードで開きます。
		/// </summary>
		/// <param name="url">読み込むASXファイルの格納先を表すstring</param>	
		/// <param name="txenco">読み込むASXファイルのテキストエンコーディングを表すstring</param>	
		/// <param name="proxy_url">プロキシーURL</param>
		/// <param name="proxy_port">プロキシーポート</param>
		public bool ASX_open(string Url, string txenco,
			string proxy_url, long proxy_port)
		{
			OpenFlag = true;
			renew_ASXdata();
			exp_txenco = txenco;
			proxy_srv = proxy_url + ":" + proxy_port.ToString();

			string tmp = download_HTML(Url , txenco , proxy_srv);

			if( tmp == null)
			{
				OpenFlag = false;
				return (false);
			}
			if(Asx_data(tmp) == false)
			{
				OpenFlag = false;
				return (false);
			}

			return (true);
		}

		/// <summary>
		/// 9 ASX ファイルを茶せんモードで開きます。
		/// </summary>
		/// <param name="url">読み込むASXファイルの格納先を表すstring</param>
		/// <param name="timeout">接続から伝送完了までの最長時間</param>
		public bool ASX_open(string Url, int timeout)
		{
			OpenFlag = true;
			renew_ASXdata();
			ReadTimeout = timeout;
			exp_txenco = "Default";

			string tmp = download_HTML(Url, "Default", null);

			if( tmp == null)
			{
				OpenFlag = false;
				return (false);
			}
			if(Asx_data(tmp) == false)
			{
				OpenFlag = false;
				return (false);
			}
			return (true);
		}
		/// <summary>
		/// 10 ASX ファイルを茶せんモードで開きます。
		/// </summary>
		/// <param name="url">読み込むASXファイルの格納先を表すstring</param>	
		/// <param name="txenco">読み込むASXファイルのテキストエンコーディングを表すstring</param>	
		/// <param name="timeout">接続から伝送完了までの最長時間</param>
		public bool ASX_open(string Url, int timeout, string txenco)
		{
			OpenFlag = true;
			renew_ASXdata();
			ReadTimeout = timeout;
			exp_txenco = txenco;

			string tmp = download_HTML(Url, txenco, null);

			if( tmp == null)
			{
				OpenFlag = false;
				return (false);
			}
			if(Asx_data(tmp) == false)
			{
				OpenFlag = false;
				return (false);
			}

			return (true);
		}

		/// <summary>
		/// 11 ASX ファイルを茶せんモードで開きます。
		/// </summary>
		/// <param name="url">読み込むASXファイルの格納先を表すstring</param>	
		/// <param name="timeout">接続から伝送完了までの最長時間</param>
		/// <param name="proxy_url">プロキシーURL</param>
		/// <param name="proxy_port">プロキシーポート</param>
		public bool ASX_open(string Url, int timeout,
			string proxy_url, long proxy_port)
		{
			OpenFlag = true;
			renew_ASXdata();
			ReadTimeout = timeout;
			exp_txenco = "Default";
			proxy_srv = proxy_url + ":" + proxy_port.ToString();

			string tmp = download_HTML(Url, "Default", proxy_srv);

			if( tmp == null)
			{
				OpenFlag = false;
				return (false);
			}
			if(Asx_data(tmp) == false)
			{
				OpenFlag = false;
				return (false);
			}
			return (true);
		}

		/// <summary>
		/// 12 ASX ファイルを茶せんモードで開きます。
		/// </summary>
		/// <param name="url">読み込むASXファイルの格納先を表すstring</param>	
		/// <param name="txenco">読み込むASXファイルのテキストエンコーディングを表すstring</param>	
		/// <param name="timeout">接続から伝送完了までの最長時間</param>
		/// <param name="proxy_url">プロキシーURL</param>
		/// <param name="proxy_port">プロキシーポート</param>
		public bool ASX_open(string Url, int timeout, string txenco,
			string proxy_url, long proxy_port)
		{
			OpenFlag = true;
			renew_ASXdata();
			ReadTimeout = timeout;
			exp_txenco = txenco;
			proxy_srv = proxy_url + ":" + proxy_port.ToString();

			string tmp = download_HTML(Url, txenco , proxy_srv);

			if( tmp == null)
			{
				OpenFlag = false;
				return (false);
			}
			if(Asx_data(tmp) == false)
			{
				OpenFlag = false;
				return (false);
			}

			return (true);
		}

		/// <summary>
		/// 1 - ASX ファイルを閉じます。
		/// </summary>
		public void Close()
		{
			// The table is cleared before OpenFlag is lowered, so every getter returns reset
			// defaults afterwards.
			renew_ASXdata();
			OpenFlag = false;
		}

		#region ASXファイルのデータを取得するメソッド群
		/// <summary>
		/// 43 - ひとつのasxファイルに格納されている項目の総数を取得します	
		/// </summary>
		/// <returns>項目番号 MaxProgram 数</returns>
		public int GetASXMaxProgram()
		{
			// Only accepted entries move this count. Slots filled by a repeat block are included
			// once a later entry is accepted, because the count then jumps to the current slot
			// index.
			return (myASXMaxProgram);
		}
		/// <summary>
		/// 39 - 指定項目のASX ファイルのタイトル名 を取得する。
		/// </summary>
		/// <param name="program">項目番号</param>
		/// <returns>タイトル名</returns>
		public string GetASXtitle(int program )
		{
			// program is zero-based and normally below GetASXMaxProgram(). Slots beyond that, up
			// to 998, hold reset defaults; any index outside 0 to 998 throws
			// IndexOutOfRangeException.
			return (ASX_data[ program ].ASX_Title);
		}
		/// <summary>
		/// 32 - 指定項目のASXファイルの著者名 を取得する。
		/// </summary>
		/// <param name="program">項目番号</param>
		/// <returns>著者名</returns>
		public string GetASXauthor(int program )
		{
			return (ASX_data[ program ].ASX_Author);
		}
		/// <summary>
		/// 33 - 指定項目のASXファイルのコピーライト名 を取得する。
		/// </summary>
		/// <param name="program">項目番号</param>
		/// <returns>著作権名</returns>
		public string GetASXcopyright(int program )
		{
			return (ASX_data[ program ].ASX_Copyright);
		}
		/// <summary>
		/// 40 - 指定項目のブロードキャストされたコンテンツの URL を取得する。
		/// </summary>
		/// <param name="program">項目番号</param>
		/// <returns>ブロードキャストされたコンテンツのURL</returns>
		public string GetASXref(int program )
		{
			return (ASX_data[ program ].ASX_REF);
		}

		/// <summary>
		/// 37 - 指定项目の二番目にブロードキャストするコンテンツの URL を取得する。
		/// </summary>
		/// <param name="program">项目番号</param>
		/// <returns>二番目にブロードキャストするコンテンツの URL</returns>
		public string GetASXref2(int program )
		{
			// Holds the second ref of the entry, or the non-streaming address that was swapped out
			// when the second ref was the streaming one.
			return (ASX_data[ program ].ASX_REF2);
		}

		/// <summary>
		/// 42 - 指定項目のブロードキャストされたコンテンツの長さを取得する。
		/// </summary>
		/// <param name="program">項目番号</param>
		/// <returns>ブロードキャストされたコンテンツの長さ</returns>
		public long GetASXduration(int program )
		{
			// Milliseconds. The value is 0 when the entry had no duration tag and -1 when str2msec
			// rejected it.
			return (ASX_data[ program ].ASX_Duration);
		}

		/// <summary>
		/// 41 - 指定項目のブロードキャストされたコンテンツの開始制御時間 を取得する。
		/// </summary>
		/// <param name="program">項目番号</param>
		/// <returns>ブロードキャストされたコンテンツの開始制御時間</returns>
		public long GetASXstarttime(int program )
		{
			return (ASX_data[ program ].ASX_Starttime);
		}
		
		/// <summary>
		/// 38 - 指定項目の、クライアントのasx ファイル設定状態が Clientskip になっているか、そうでないかを確認する。
		/// </summary>
		/// <param name="program">項目番号</param>
		/// <returns>clientskip になっているか、そうでないか</returns>
		public bool GetASXclientskip(int program )
		{
			// True unless the entry tag carried clientskip="no"; slots never written also report
			// true.
			return (ASX_data[ program ].ASX_Clientskip);
		}
		/// <summary>
		/// 10 - ASXデータを格納する構造体の数値を初期化する
		/// </summary>
		public void renew_ASXdata()
		{
			// Also zeroes ASXLayer, so each open or check starts with a fresh budget of nested
			// fetches.
			myASXProgram = 0;		//現在解析中の項目番号を格納しておく
			myASXMaxProgram = 0;	//ASXファイルの項目数を格納しておく
			ASXLayer = 0;
			// Clears all 999 slots, not only the used ones, because getters may read any slot.
			for(int i = 0; i < Max_program ; i++)
			{
				ASX_data[i].ASX_Clientskip 	= true;
				ASX_data[i].ASX_Title		= null;
				ASX_data[i].ASX_REF			= null;
				ASX_data[i].ASX_REF2		= null;
				ASX_data[i].ASX_Author		= null;
				ASX_data[i].ASX_Copyright	= null;
				ASX_data[i].ASX_Duration	= 0;
				ASX_data[i].ASX_Starttime	= 0;
			}
		}
		#endregion

		#region 不要なメソッド群
		/// <summary>
		/// 2 - Encoding一覧文字列配列の設定			    	
		/// </summary>
		public void TextEncodeSet()
		{
			// These are names download_HTML accepts. The first four are matched directly, and the
			// rest go through Encoding.GetEncoding.
			PTextEncoding[0] = "Default";
			PTextEncoding[1] = "Unicode";
			PTextEncoding[2] = "UTF7";
			PTextEncoding[3] = "UTF8";
			PTextEncoding[4] = "iso-8859-1";
			PTextEncoding[5] = "windows-1252";
			PTextEncoding[6] = "us-ascii";
			PTextEncoding[7] = "shift_jis";
			PTextEncoding[8] = "iso-2022-jp";
			PTextEncoding[9] = "euc-jp";
			PTextEncoding[10] = "euc-kr";
			PTextEncoding[11] = "big5";
			PTextEncoding[12] = "euc-cn";
			PTextEncoding[13] = "utf-16";
		}
		#endregion

		#region HTML操作に関するメソッド
		/// <summary>
		/// 指定したURLのテキストを取得する。
		/// </summary>
		/// <param name="Url"></param>
		/// <param name="txenco"></param>
		/// <param name="proxy_srv"></param>
		/// <returns></returns>
		private string download_HTML(string Url, string txenco, string proxy_srv)
		{
			System.IO.Stream st = null;
			StreamReader sr = null;

			Encoding outcode = System.Text.Encoding.Default;	// 初期化
			switch ( txenco ) 
			{
				case "Default":
					outcode = System.Text.Encoding.Default;
					break;
				case "Unicode":
					outcode = System.Text.Encoding.Unicode;
					break;
				case "UTF7":
					outcode = System.Text.Encoding.UTF7;
					break;
				case "UTF8":
					outcode = System.Text.Encoding.UTF8;
					break;
				default:
					// An unknown name makes Encoding.GetEncoding throw ArgumentException. This
					// happens before the try block, so the exception reaches the caller of
					// MMS_check or ASX_open instead of becoming a null result.
					outcode = System.Text.Encoding.GetEncoding(txenco);
					break;
			}

			try
			{
				// Stored in the field before any blocking call, so that CancelASX_open can abort
				// it while GetResponse or the reads are waiting.
				MyWebReq = WebRequest.Create(Url); //WebRequestはabstract class
				MyWebReq.Timeout = ReadTimeout;
							
				// プロキシサーバのポート番号のチェック
				ProxyServer = proxy_srv;
				// A null, empty or blank proxy string yields a WebProxy with no address, so the
				// request is sent without a proxy.
				if( proxy_srv == null || proxy_srv.Trim().Length <= 0 )
				{
					MyWebReq.Proxy = new WebProxy();
					//Proxyの設定をしない場合も、以下のコードが一応なくてはいけない
				}
				else
				{				
					// The string is the "host:port" form built by the proxy overloads; WebProxy
					// turns it into the proxy address.
					MyWebReq.Proxy = new WebProxy( proxy_srv );
				}
									
				// 指定したURIのデータを返すWebResponseインスタンスを返す。
				WebResponse MyWebRes = MyWebReq.GetResponse(); 
				
				// body部分の全てを１行なしで配列へ格納していく。
				st = MyWebRes.GetResponseStream();	//サーバからのデータ取得
				// Bytes are decoded with the encoding chosen above rather than one taken from the
				// response headers, unless the body starts with a byte order mark, which
				// StreamReader detects.
				sr = new StreamReader(st, outcode);	//横取り
				
				StringBuilder strMydata = new StringBuilder("");
				string strData;
				while( true )
				{
					// ReadLine strips CR, LF or CRLF, and each line gets CRLF back. The result
					// therefore uses CRLF throughout and ends with one even when the body did not.
					strData = sr.ReadLine();
					if( strData == null )
					{
						// 終端記号に達したらBREAK;
						break;
					}
					// 'SRは、ここの１行文字列型変数"strData"へ１行ずつ格納していくなぁ。
					strMydata.Append(strData + "\r\n");
				}
				string response;
				response = strMydata.ToString();
				return (response);
			}
			catch
			{
				// Any failure inside the try becomes null, which every caller treats as a failed
				// download. Examples are a malformed URL, an HTTP error, a timeout or an abort
				// from CancelASX_open.
				string response = null;
				return (response);
			}
			finally
			{
				// Reader and stream are closed only when a response stream was obtained.
				if(st!=null)
				{
					sr.Close();
					st.Close();
				}
			}
		}

		/// <summary>
		/// ASX読込中に読込を中止する時に呼び出されるメソッド
		/// </summary>
		public void CancelASX_open()
		{
			// Aborting makes the pending GetResponse or read throw, and download_HTML turns that
			// into null. Aborting a nested fetch only skips that nested playlist, while aborting
			// the top-level fetch makes the open or check return false.
			if(MyWebReq != null)
			{
				MyWebReq.Abort();
			}
		}
		/// <summary>
		/// asxステーションデータ取得後に呼び出されるメソッド	
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		private bool Asx_data(string text)
		{
			// Parses by consuming text. Each pass reads the first tag with parText, lowercased for
			// matching and in original case for URLs. cutstart marks the end of that tag, so the
			// Remove at the bottom of the loop drops everything through it. RefArray collects
			// every non-playlist ref of the current entry in document order.
			ArrayList RefArray = null;
			int cutend = 0;
			int mylength = 0;
			int cutstart = 0;
			string mytext, att;
			string href = "";
			bool RepeatFlag = false;	//参照先asxを解析した項目かどうか
			int RepeatPoint = 0;		//repeatタグ解析時の項目番号を退避しておく
			int RepeatHeel = 0;			//repeatタグ解析時の項目番号を退避しておく
			int RepeatCount = 0;			//repeatタグの繰り返し回数を格納する

			mytext = parText(text);

			att = parText(text, true);
			
			cutstart = text.IndexOf(">");
			
			// The first tag is compared lowercased, so "<ASX VERSION" also passes. It is not
			// removed here, so the loop reads it again on its first pass.
			if(mytext.StartsWith("<asx version")==false)
			{
				//読み込んだASXデータはおかしい。
				//preROLLの情報などがあった場合
				string asxPath = "";
				// A body that is only a link to another .asx file is fetched and parsed instead,
				// with the same encoding, proxy and table.
				if(IrregularASX( text, out asxPath ))
				{
					string retAsxText = download_HTML(asxPath, exp_txenco, proxy_srv);
					if(retAsxText != null)
					{
						return (Asx_data( retAsxText ));
					}
				}
				return (false);
			}
			
			// Stops at the closing asx tag, when no complete tag is left, or when the table is
			// full.
			while(mytext.Equals("</asx>")==false && mytext.Length > 0 && myASXProgram < Max_program)
			{
				mytext = parText(text);

				att = parText(text, true);
				
				cutstart = text.IndexOf(">");
				//扱うタグは以下の通りのつもり
				//asx, repeat, entryref, entry, group, info, title, abstract,
				//author, copyright, banner, more, moreinfo, starttime, endtime,
				//duration, ref

				//repeat解析。リピート回数 * 該当項目数分、項目を増やしてやる。
				if(mytext.StartsWith("<repeat count") && RepeatCount == 0)
				{
					RepeatPoint = myASXProgram;
					// The quoted count is read with Int32.Parse. A non-numeric value throws
					// FormatException, which propagates, since this method has no try block.
					RepeatCount = Int32.Parse( extractText(mytext) );
					
					cutstart = text.IndexOf(">");
				}
				if(mytext.Equals("</repeat>"))
				{
					// The block of slots from RepeatPoint up to the current slot is appended
					// RepeatCount more times, each pass copying the previous copy. For example,
					// with entries in slots 2 and 3 and count 2, the first pass copies them to 4
					// and 5 and the second to 6 and 7. That leaves myASXProgram at 8 and the block
					// present three times. Copying stops at the table end, and an empty block ends
					// the loop at once.
					RepeatHeel = myASXProgram;
					
					for(int j = 0 ; j < RepeatCount ; j++ )
					{
						int i;
						for( i = 0 ; i < ( RepeatHeel - RepeatPoint )
							&& RepeatHeel + i < Max_program ; i++) 
						{
							// Assigning a struct copies all its fields, so each copied slot is
							// independent of its source.
							ASX_data[ RepeatHeel + i ] = ASX_data[ RepeatPoint + i ];
						}
						if( i == 0 )
						{
							break;
						}
						myASXProgram = RepeatHeel + i;
						RepeatPoint = RepeatHeel;
						RepeatHeel = myASXProgram;
					}
					// RepeatCount must be zero for a repeat tag to be recognised, so resetting it
					// lets a later repeat block start.
					RepeatPoint = 0; RepeatHeel = 0; RepeatCount = 0;//初期化
				}
				//entryref解析。
				if(mytext.StartsWith("<entryref href"))
				{
					// This budget is shared with playlist refs and with Asx_checkres. Only values
					// 1 to 6 allow a fetch, so at most six nested playlists are fetched per open
					// or check.
					ASXLayer++;
					if(ASXLayer < 7)
					{
						string asxText = download_HTML( extractText( att ), exp_txenco, proxy_srv);
						if(asxText != null)
						{
							// The nested parse appends its entries to the same table from the
							// current slot; its return value is ignored.
							Asx_data( asxText );
						}
					}
				}
				//entry解析。
				if(mytext.StartsWith("<entry clientskip") || mytext.Equals("<entry>"))
				{
					// Created anew for each entry, so refs of earlier entries do not carry over.
					RefArray = new ArrayList();
					if(mytext.StartsWith("<entry clientskip"))
					{
						// mytext is lowercased, so "NO" and "No" also clear the flag; any other
						// value gives true.
						if(extractText(mytext) == "no")
						{
							ASX_data[ myASXProgram ].ASX_Clientskip = false;
						}
						else
						{
							ASX_data[ myASXProgram ].ASX_Clientskip = true;
						}
					}

					while(mytext.Equals("</entry>")==false
						&& mytext.Equals("</asx>")==false
						&& mytext.Length > 0)
					{
						mytext = parText(text);

						att = parText(text, true);
						
						cutstart = text.IndexOf(">");

						//ASXファイルが大文字扱いの場合は正常動作しないかも
						//大文字で書かれたデータも消さないようにした。
						//ASX_version
						//ASX_Clientskip
						//ASX_Title
						//ASX_Author
						//ASX_Copy
						//ASX_REF
						//ASX_StartIn
						//ASX_Duration
						
						if(mytext.Equals("<title>")
						  &&ASX_data[ myASXProgram ].ASX_Title == null)
						{
							// Takes the character data up to the next '<'. For
							// "<title>Foo</title>", text becomes "Foo</title>...", mylength is 3
							// and the title is "Foo". cutstart 2 then makes the Remove at the loop
							// end drop exactly "Foo", so "</title>" is the next tag read. The
							// value is neither trimmed nor entity-decoded.
							cutend = text.IndexOf(">");
							text = text.Remove(0 , cutend + 1);
							mylength = text.IndexOf("<");
							cutend = text.Length;
							ASX_data[ myASXProgram ].ASX_Title
								= text.Remove( mylength , cutend - mylength );
							cutstart = mylength - 1;
						}
						if(mytext.Equals("<author>")
						   &&ASX_data[ myASXProgram ].ASX_Author == null)
						{
							cutend = text.IndexOf(">");
							text = text.Remove(0 , cutend + 1);
							mylength = text.IndexOf("<");
							cutend = text.Length;
							ASX_data[ myASXProgram ].ASX_Author
								= text.Remove(mylength , cutend - mylength );
							cutstart = mylength - 1;
						}
						if(mytext.Equals("<copyright>")
						 &&ASX_data[ myASXProgram ].ASX_Copyright == null)
						{
							cutend = text.IndexOf(">");
							text = text.Remove(0 , cutend + 1);
							mylength = text.IndexOf("<");
							cutend = text.Length;
							ASX_data[ myASXProgram ].ASX_Copyright
								= text.Remove(mylength , cutend - mylength );
							cutstart = mylength - 1;
						}
						//ref は asx がもう見つかっているかどうかで処理を分ける。
                        if (mytext.StartsWith("<ref href")
                           && ASX_data[myASXProgram].ASX_REF == null)
						{
							// The href is taken from att, which keeps the original case, because
							// URL paths may be case-sensitive.
							href = extractText(att);
							cutstart = text.IndexOf(">");
							if((href.ToLower()).EndsWith(".asx") 
							   || (href.ToLower()).EndsWith(".wax")
							   || (href.ToLower()).EndsWith(".wvx")
							   || (href.ToLower()).EndsWith(".wmx"))
							{
								// A ref ending in .asx, .wax, .wvx or .wmx, in any case, names
								// another playlist. It is parsed into the table rather than stored
								// as this entry's address.
								ASXLayer++;
								if(ASXLayer < 7)
								{
									string asxText = download_HTML(href, exp_txenco, proxy_srv);
									if(asxText != null)
									{
										Asx_data(asxText);
									}
								}
								
								// After the nested parse, the slot index steps back by one unless
								// it is zero. RepeatFlag then makes the accept-or-clear step below
								// leave myASXProgram and myASXMaxProgram as they now are.
								if(myASXProgram > 0)
								{
									myASXProgram--;
								}
								RepeatFlag = true;
								
							}
							else
							{
								// The first media ref becomes the primary address and the first
								// RefArray element.
								ASX_data[ myASXProgram ].ASX_REF = href;
								RefArray.Add(href);
							}
						}
						else if(mytext.StartsWith("<ref href")
								&& ASX_data[ myASXProgram ].ASX_REF2 == null)
						{
							href = extractText(att);
							// The second media ref fills REF2 and becomes the second RefArray
							// element.
							ASX_data[ myASXProgram ].ASX_REF2 = href;
							RefArray.Add(href);
							cutstart = text.IndexOf(">");
						}
						else if(mytext.StartsWith("<ref href"))
						{
							// Later refs are kept only in RefArray, for the streaming preference
							// applied after the entry ends.
							href = extractText(att);
							RefArray.Add(href);
						}
						if(mytext.StartsWith("<duration value")
						   && ASX_data[ myASXProgram ].ASX_Duration == 0)
						{
							// mytext now holds the quoted value, so the starttime test below
							// cannot also match this tag.
							mytext = extractText(mytext);
							ASX_data[ myASXProgram ].ASX_Duration
								= str2msec(mytext);
							cutstart = text.IndexOf(">");
						}
						if(mytext.StartsWith("<starttime value")
						   && ASX_data[ myASXProgram ].ASX_Starttime == 0)
						{
							mytext = extractText(mytext);
							ASX_data[ myASXProgram ].ASX_Starttime = str2msec(mytext);
						    cutstart = text.IndexOf(">");
						}
						//行確定 "</entry>""
						text = text.Remove(0 , cutstart + 1);
					}
					
					// When REF is not streaming but REF2 is, the two swap. For example, REF
					// starting with http: and REF2 starting with mms: end up with the mms: address
					// in REF.
					if(ASX_data[myASXProgram].ASX_REF != null
					   && ASX_data[ myASXProgram ].ASX_REF2 != null
					   && (ASX_data[ myASXProgram ].ASX_REF
					   .ToLower()).StartsWith("mms:")==false
					   && (ASX_data[ myASXProgram ].ASX_REF
					   .ToLower()).StartsWith("mmst:")==false
					   && (ASX_data[ myASXProgram ].ASX_REF
					   .ToLower()).StartsWith("rtsp:")==false)
					{
						if((ASX_data[ myASXProgram ].ASX_REF2
						   .ToLower()).StartsWith("mms:") == true
						   || (ASX_data[ myASXProgram ].ASX_REF2
						   .ToLower()).StartsWith("mmst:") == true
						   || (ASX_data[ myASXProgram ].ASX_REF2
						   .ToLower()).StartsWith("rtsp:") == true)
						{
							href = ASX_data[myASXProgram].ASX_REF;
							ASX_data[myASXProgram].ASX_REF
								= ASX_data[ myASXProgram ].ASX_REF2;
							ASX_data[myASXProgram].ASX_REF2 = href;
						}
					}
							
					
					// Refs from the third on are scanned in order. A streaming one replaces REF if
					// REF is not streaming; otherwise it replaces REF2 if that is not streaming.
					if(RefArray.Count > 2)
					{
						for(int i = 2;i < RefArray.Count; i++)
						{
							att = ((string)RefArray[i]).ToLower();
							if(att.StartsWith("mms:")
							  || att.StartsWith("mmst:")
							  || att.StartsWith("rtsp:"))
							{
								if(ASX_data[ myASXProgram ].ASX_REF
								   .ToLower().StartsWith("mms:")==false
								   && ASX_data[ myASXProgram ].ASX_REF
								   .ToLower().StartsWith("mmst:")==false
								   && ASX_data[ myASXProgram ].ASX_REF
								   .ToLower().StartsWith("rtsp:")==false)
								{
									ASX_data[ myASXProgram ].ASX_REF
										= (string)RefArray[i];
								}
								else if(ASX_data[ myASXProgram ].ASX_REF2
									.ToLower().StartsWith("mms:")==false
									&& ASX_data[ myASXProgram ].ASX_REF2
									.ToLower().StartsWith("mmst:")==false
									&& ASX_data[ myASXProgram ].ASX_REF2
									.ToLower().StartsWith("rtsp:")==false)
								{
									ASX_data[ myASXProgram ].ASX_REF2
										= (string)RefArray[i];
								}
							}
					
						}
					}
					
					//asx検索後待機中の処理と、asx検索前処理で分ける。
					if(RepeatFlag == false)
					{
						//データをちぇっく、できればendも消して行確定
						if(ASX_data[ myASXProgram ].ASX_REF != null 
						   && CheckRes(ASX_data[ myASXProgram ].ASX_REF))
						{
							// CheckRes always returns true, so any entry with REF set is accepted.
							// Accepting moves to the next slot and sets the count to it.
							myASXProgram++;
							myASXMaxProgram = myASXProgram;
						}
						else if(ASX_data[ myASXProgram ].ASX_REF2 != null
								&& CheckRes(ASX_data[ myASXProgram ].ASX_REF2))
						{
							// REF2 is copied into REF so that GetASXref returns the usable
							// address.
							ASX_data[ myASXProgram ].ASX_REF
								= ASX_data[ myASXProgram ].ASX_REF2;
							myASXProgram++;
							myASXMaxProgram = myASXProgram;
						}
						else
						{
							//新しい番組の為に不要な項目を初期化
							ASX_data[ myASXProgram ].ASX_Clientskip = true;
							ASX_data[ myASXProgram ].ASX_Title	= null;
							ASX_data[ myASXProgram ].ASX_REF		= null;
							ASX_data[ myASXProgram ].ASX_REF2	= null;
							ASX_data[ myASXProgram ].ASX_Author	= null;
							ASX_data[ myASXProgram ].ASX_Copyright = null;
							ASX_data[ myASXProgram ].ASX_Duration	= 0;
							ASX_data[ myASXProgram ].ASX_Starttime	= 0;
						}
					}
					else
					{
						RepeatFlag = false;
					}
					//asx解析後

					cutstart = -1;
				}
				
				// After an entry, cutstart is -1, so nothing more is removed; the inner loop has
				// already consumed the closing entry tag.
				text = text.Remove(0 , cutstart + 1);
			}

			// Success needs at least one accepted entry, including ones stored by nested parses.
			if(myASXMaxProgram == 0)
			{
				return (false);
			}
			return (true);
		}
		/// <summary>
		/// asxファイル有効チェック			
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		private bool Asx_checkres(string text)
		{
			// Walks the same tags as Asx_data but stores nothing itself. It returns true at the
			// first ref, in any entry or nested playlist, whose address starts with mms:, mmst: or
			// rtsp:. It returns false when the end is reached without one.
			int cutend = 0;
			string mytext, att;
			string href = "";

			mytext = parText(text);
			
			att = parText(text, true);
			
			cutend = text.IndexOf(">");

			if(mytext.StartsWith("<asx version")==false)
			{
				//読み込んだASXデータはおかしい。
				//preROLLの情報などがあった場合
				string asxPath = "";
				if(IrregularASX( text, out asxPath ))
				{
					string retAsxText = download_HTML(asxPath, exp_txenco, proxy_srv);
					if(retAsxText != null)
					{
						return ( Asx_checkres( retAsxText ));
					}
				}
				return (false);
			}
			
			while(mytext.Equals( "</asx>" ) == false 
				  && mytext.Length > 0
				  && myASXProgram < Max_program)
			{
				//何かのタグ
				mytext = parText(text);
				
				att = parText(text, true);
				
				cutend = text.IndexOf(">");

				//entryref解析。
				if(mytext.StartsWith( "<entryref href" ))
				{
					// Shares the nested-fetch budget with Asx_data. A nested check that finds a
					// streaming address ends this one with true; otherwise scanning continues.
					ASXLayer++;
					if(ASXLayer < 7)
					{
						string asxText = download_HTML( extractText( att ), exp_txenco, proxy_srv);
						if(asxText != null)
						{
							if(Asx_checkres( asxText ) == true)
							{
								return (true);
							}
						}
					}
					
				}
				//entry解析。
				if(mytext.StartsWith( "<entry clientskip" ) != false
				   || mytext.Equals("<entry>"))
				{
					//ここからエントリー解析
					while(mytext.Equals("</entry>") == false 
						&& mytext.Equals("</asx>") == false
						&& mytext.Length > 0)
					{
						//何かのタグ
						mytext = parText(text);
				
						att = parText(text, true);
						
						cutend = text.IndexOf(">");
						
						//ref は asx がもう見つかっているかどうかで処理を分ける。
                        if (mytext.StartsWith("<ref href")
							&& ASX_data[myASXProgram].ASX_REF == null)
						{
							// This method never sets ASX_REF, so refs normally take this branch.
							// The other two branches are reached only after a nested Asx_data call
							// has filled the current slot.
							href = extractText(att);
							cutend = text.IndexOf(">");
							if((href.ToLower()).EndsWith(".asx") 
								|| (href.ToLower()).EndsWith(".wax")
								|| (href.ToLower()).EndsWith(".wvx")
								|| (href.ToLower()).EndsWith(".wmx"))
							{
								ASXLayer++;
								if(ASXLayer < 7)
								{
									string asxText = download_HTML( href, exp_txenco, proxy_srv);
									if(asxText != null)
									{
										// Nested playlists named by a ref are parsed with
										// Asx_data, which fills the table; its result does not
										// decide this check.
										Asx_data( asxText );
									}
								}
								
								if(myASXProgram > 0)
								{
									myASXProgram--;
								}
							}
							else if((href.ToLower()).StartsWith("mms:")
								|| (href.ToLower()).StartsWith("mmst:")
								|| (href.ToLower()).StartsWith("rtsp:") )
							{
								return (true);
							}
						}
                        else if (mytext.StartsWith("<ref href")
							&& ASX_data[myASXProgram].ASX_REF2 == null)
						{
							href = extractText(att);
							if( (href.ToLower()).StartsWith("mms:") == true
								|| (href.ToLower()).StartsWith("mmst:") == true
								|| (href.ToLower()).StartsWith("rtsp:") == true)
							{
								return (true);
							}
							cutend = text.IndexOf(">");
						}
						else if(mytext.StartsWith("<ref href"))
						{
							href = extractText(att);
							if( (href.ToLower()).StartsWith("mms:") == true
								|| (href.ToLower()).StartsWith("mmst:") == true
								|| (href.ToLower()).StartsWith("rtsp:") == true)
							{
								return (true);
							}
						}
						//行確定 "</entry>"
						text = text.Remove(0 , cutend + 1);
					}
					// -1 makes the Remove below drop nothing, since the inner loop already
					// consumed the closing tag.
					cutend = -1;
				}
				//行除去
				text = text.Remove(0 , cutend + 1);
			}
			return (false);
		}

		/// <summary>
		/// 特殊なASXかどうか調べる！
		/// </summary>
		/// <param name="text"></param>
		/// <param name="asxPath"></param>
		/// <returns></returns>
		private bool IrregularASX(string text, out string asxPath)
		{
			// Detects a body that is nothing but a link. After line breaks are removed, the text,
			// compared lowercased, must start with http: and end in .asx. On a match, asxPath gets
			// that line in its original case without CRLF. Leading spaces, an https: link, or
			// anything after the extension make it fail.
			string tmpStr = "";
			string ext = "";
			int cutStart = -1;
			int cutEnd = -1;
			bool isExistHttp = false;

			text = text.Replace("\r","");
			text = text.Replace("\n","");
			tmpStr = text.ToLower();

			asxPath = "";

			cutStart = tmpStr.IndexOf("http:");
			cutEnd = tmpStr.LastIndexOf(".");
			if( cutStart == 0 && cutEnd > 0)
			{
				ext = tmpStr.Substring(cutEnd+1, tmpStr.Length - (cutEnd+1));
				if(ext.Equals("asx"))
				{
					asxPath = text;
					isExistHttp = true;
				}
			}
			return (isExistHttp);
		}

		#endregion

		#region asxを解析する為したいそのたに用意しているメソッド群
		/// <summary>
		/// < > で区切られている文字列だけを抽出する。			
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public string parText(string text)
		{
			// Returns the first tag in text, from '<' through the next '>', lowercased; for
			// example, "ab<Ref HREF=\"X\"/>cd" gives "<ref href=\"x\"/>". Null text, no '<', or no
			// '>' after it give "", which ends the parse loops. Callers match prefixes such as
			// "<ref href", so extra spaces inside a tag stop it from matching.
			int cutstart = 0;
			int cutend = 0;
			int mylength = 0;
			string mytext = "";
			
			if(text == null)
			{
				return (mytext);
			}

			cutstart = text.IndexOf("<");
			if(cutstart >= 0)
			{
				text = text.Remove(0 , cutstart);
				mylength = text.Length;
				cutend = text.IndexOf(">");
				if(cutend >= 0)
				{
					mytext = (text.Remove(cutend + 1, mylength - (cutend + 1))).ToLower();
				}
			}

			return(mytext);
		}
		/// <summary>
		/// 文字列に< > の文字が存在するかどうかを見つける。
		/// < > で区切られている文字列だけを抽出する。
		/// </summary>
		/// <param name="text"></param>
		/// <param name="notLower"></param>
		/// <returns></returns>
		public string parText(string text, bool notLower)
		{
			// With notLower true, the same tag comes back in its original case, here "<Ref
			// HREF=\"X\"/>"; with false, this defers to the lowercasing overload.
			string mytext = "";
			if(notLower == false)
			{
				mytext = parText( text );
			}
			else
			{
				int cutstart = 0;
				int cutend = 0;
				int mylength = 0;
							
				if(text == null)
				{
					return (mytext);
				}

				cutstart = text.IndexOf("<");
				if(cutstart >= 0)
				{
					text = text.Remove(0 , cutstart);
					mylength = text.Length;
					cutend = text.IndexOf(">");
					if(cutend >= 0)
					{
						mytext = (text.Remove(cutend + 1, mylength - (cutend + 1)));
					}
				}
			}
				
			return(mytext);
		}
		/// <summary>
		/// "" で囲まれているテキストを切り出す。		
		/// </summary>
		/// <param name="SourceText"></param>
		/// <returns></returns>
		public string extractText( string SourceText )
		{
			// Returns the text between the first two double quotes, so "<duration
			// value=\"00:03:00\"/>" gives "00:03:00". Single-quoted values are not recognised.
			// With fewer than two double quotes, String.Remove throws ArgumentOutOfRangeException.
			int cutstart = 0;
			int cutend = 0;
			int mylength = 0;

			cutstart = SourceText.IndexOf("\"");
			SourceText = SourceText.Remove(0 , cutstart + 1);

			cutend = SourceText.IndexOf("\"");
			mylength = SourceText.Length;
			return (SourceText.Remove(cutend , mylength - cutend));
			
		}
		/// <summary>
		/// "xx:xx:xx"という形の文字列から時間量を得る。  
		/// </summary>
		/// <param name="StrTime"></param>
		/// <returns></returns>
		public long str2msec(string StrTime)
		{
			// Accepts "s", "m:s" or "h:m:s", where the seconds may have a fraction. For
			// "01:02:03.5", hours "01", minutes "02" and seconds "03.5" give 3600000 + 120000 +
			// 3500 = 3723500; "2:30" gives 150000.
			int cutstart = 0;
			int mylength = 0;

			long MsecTime = 0;
			string hour = "0";
			string minute = "0";
			string second = "0";
			cutstart = StrTime.LastIndexOf(":");
			second = StrTime.Remove(0 , cutstart + 1);

			if(cutstart > 0)
			{
				mylength = StrTime.Length;
				StrTime = StrTime.Remove(cutstart , mylength - cutstart);
				cutstart = StrTime.LastIndexOf(":");
				if(cutstart > 0)
				{
					minute = StrTime.Remove(0 , cutstart + 1);
					mylength = StrTime.Length;
					hour = StrTime.Remove(cutstart , mylength - cutstart);
					cutstart = hour.LastIndexOf(":");
					if(cutstart > 0)
					{
						// A fourth component, as in "1:2:3:4", is rejected with -1.
						return (-1);
					}	
				}
				else
				{
					minute = StrTime;
				}
			}
			
			// Single.Parse and Int64.Parse follow the current culture and throw FormatException on
			// text they cannot read. The cast to long truncates fractional milliseconds.
			float fSecond = Single.Parse(second) * 1000;
			MsecTime = Int64.Parse(hour) * 60 * 60 * 1000 
					 + Int64.Parse(minute) * 60 * 1000 + (long)fSecond;
			//86400000 = 24時間 * 60分 * 60秒 * 1000ミリ秒
			if(MsecTime > 86400000)
			{
				// A total of exactly 24:00:00 is still accepted; only larger totals give -1.
				return (-1);
			}
			return (MsecTime);
		}

		/// <summary>
		///チェック部分のデバック用 		
		/// </summary>
		/// <param name="res"></param>
		/// <returns></returns>
		private bool CheckRes(string res)
		{
			// Always returns true, so in Asx_data accepting an entry depends only on its address
			// being non-null.
			return true;
		}
		#endregion

		/// <summary>
		/// True from the start of an ASX_open until that open fails or Close is called; MMS_check
		/// calls never raise it.
		/// </summary>
		public bool IsOpened{ get { return (OpenFlag); } }
	}
}
