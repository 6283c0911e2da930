/*
 * Holds one HTTP message as strings. SetAlldata splits received text into header and body, then
 * pulls the method and version out of the first line. GetUri and GetHeaderValue read from that
 * parsed header. For outgoing messages, SetHTTPStatus, SetHeaderValue and SetEndHeader append
 * lines to the header in call order, and All joins header and body when no received text was set.
 */
using System;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// HTTPMessage の概要の説明です。
	/// </summary>
	public class HTTPMessage
	{
		/// <summary>
		/// 受信HTTPヘッダー
		/// </summary>
		protected string sHeader;

		/// <summary>
		/// HTTPメソッド(HEAD, GET...)
		/// </summary>
		protected string sMethod;

		/// <summary>
		/// HTTPバージョン(HTTP/1.0, HTTP/1.1...)
		/// </summary>
		protected string sVersion;

		/// <summary>
		/// 受信したボディ
		/// </summary>
		protected string sBody;

		/// <summary>
		/// 受信したデータ
		/// </summary>
		protected string sAll;

		public HTTPMessage()
		{
			sAll = "";
			sHeader = "";
			sMethod = "";
			sVersion = "";
			sBody = "";
		}

		/// <summary>
		/// 受信した全データからヘッダー情報をセットする
		/// </summary>
		/// <param name="sData"></param>
		public virtual bool SetAlldata(string sData)
		{
			int iHeader = 0, iBodyStart = 0, iLastIndex = 0;
			
			sAll = sData;

			//データをヘッダー(最初からボディの先頭にある空行まで)とボディに分ける。
			if( (iHeader = sData.IndexOf("\r\n\r\n", iHeader)) >= 0 )
			{
				sHeader = sData.Substring(0, iHeader + 2);
				sBody = sData.Substring(iHeader + 4, sData.Length - (iHeader + 4));
			}

			//ヘッダー情報をセット
			iHeader = 0;
			//メソッド名
			if( (iHeader = sHeader.IndexOf(" ", 0)) >= 0 )
			{
				// Example: "GET /a HTTP/1.1\r\n" gives the method "GET".
				sMethod = sHeader.Substring(0, iHeader);
			}

			string sLowerHeader = sHeader.ToLower();

			// HTTPバージョンは大文字小文字を区別しない
			iHeader = 0;
			// Matches "http/" without regard to case, up to the end of the first line. Example:
			// "GET /a HTTP/1.1\r\n" has "http/" at 7 and the CRLF at 15, giving "HTTP/1.1". If
			// "http/" first appears after the first line, the version is empty.
			if( (iHeader = sLowerHeader.IndexOf("HTTP/".ToLower(), 0)) >= 0 )
			{
				if( (iLastIndex = sLowerHeader.IndexOf("\r\n", 0)) >= 0 )
				{
					if( iLastIndex > iHeader )
					{
						//"HTTP/1.0"の場合も想定して、半角空白は取る
						sVersion = sHeader.Substring(iHeader, iLastIndex - iHeader).Replace(" ", "");
					}
					else
					{
						sVersion = "";
					}
				}
			}

			return true;
		}

		/// <summary>
		/// 要求URI(RFC2616 5.1章)を返す
		/// </summary>
		/// <returns>要求URI</returns>
		public string GetUri()
		{
			int iStart = 0, iEnd = 0;

			iStart = sMethod.Length + 1;	//メソッドの後の半角空白をスキップ
			// Example: method "GET", version "HTTP/1.1", header "GET /a HTTP/1.1" gives iStart 4
			// and iEnd 6, so the URI is "/a".
			iEnd = sHeader.IndexOf(sVersion, 0) - 1;	//バージョンの手前の半角空白を除く

			//要求URIを取得。半角空白が入っていたら取り除く。
			string sUri = sHeader.Substring(iStart, iEnd - iStart).Replace(" ", "");

			return	sUri;
		}

		/// <summary>
		/// HTTPステータスをセットする
		/// </summary>
		/// <param name="sStatus">HTTPステータス</param>
		public void SetHTTPStatus(string sStatus)
		{
			// Appends, so on an empty header this should come before SetHeaderValue to form the
			// first line.
			sHeader += sStatus + "\r\n";
		}

		/// <summary>
		/// 指定されたヘッダーの値を返す(ないときは""を返す)
		/// </summary>
		/// <param name="sHeaderName">ヘッダ名</param>
		/// <returns>対応する値</returns>
		public string GetHeaderValue(string sHeaderName)
		{
			int iStart, iEnd;
			string sHeaderValue = "";
			string sToSearch = "";	//検索かけるパターン

			//小文字に変換(RFC2616 4.2 項の記述では大文字小文字を区別しない)
			string sLowerHeader = sHeader.ToLower();
			string sLowerHeaderName = sHeaderName.ToLower();

			//小文字に変換したものを検索して、返り値は大文字小文字を生かした状態で返す
			sToSearch = "\n" + sLowerHeaderName + ":";

			iStart = 0;

			//ヘッダー名検索
			if( (iStart = sLowerHeader.IndexOf(sToSearch, 0)) >= 0 )
			{
				//ヘッダー値検索
				if( (iEnd = sHeader.IndexOf("\r\n", iStart)) >= 0 )
				{
					//値の箇所にヘッダー名要素がまぎれていないか確かめつつヘッダー値を取得
					//半角空白はこの時点では除かない、バージョン文字列等に使われるかもしれないので
					int iCheck	= sHeader.IndexOf(":", iEnd + 1);
					// If the next line has no colon before its CRLF, it is read as a continuation
					// and joined to the value. Otherwise the value ends at this line's CRLF. All
					// spaces are removed either way, for example "text/html; a=b" becomes
					// "text/html;a=b".
					int iNextCR	= sHeader.IndexOf("\r\n", iEnd + 1);

					//次のヘッダーが存在 または 次以降に:がない
					if(iCheck > iNextCR || iCheck == -1 && iNextCR != -1)
					{
						//半角空白を取って一行としている
						sHeaderValue = sHeader.Substring(iStart + sToSearch.Length, iNextCR - (iStart + sToSearch.Length)).Replace(" ", "");
						//\r\nを取り除く。
						sHeaderValue = sHeaderValue.Replace("\r\n", "");
					}
					else
					{
						//次のヘッダーが存在しない
						sHeaderValue = sHeader.Substring(iStart + sToSearch.Length, iEnd  - (iStart + sToSearch.Length)).Replace(" ", "");
					}
				}
			}
			return sHeaderValue;
		}

		/// <summary>
		/// 指定されたヘッダーに指定された値をセットする
		/// </summary>
		/// <param name="sHeaderName">ヘッダ名</param>
		/// <param name="sHeaderValue">ヘッダの値</param>
		public void SetHeaderValue(string sHeaderName, string sHeaderValue)
		{
			// Appends without checking for an existing header of the same name.
			sHeader += sHeaderName + ": " + sHeaderValue + "\r\n";
		}

		/// <summary>
		/// ヘッダが終了したことを示す空行を追加
		/// </summary>
		public void SetEndHeader()
		{
			sHeader += "\r\n";
		}

		/// <summary>
		/// メッセージの方式がレスポンスで使用するものか
		/// </summary>
		/// <param name="sVersion">HTTPバージョン</param>
		/// <returns>指定されたバージョンがレスポンスメッセージで使用されるものならtrue</returns>
		public static bool IsResponseVersion(string sVersion)
		{
			// Case-insensitive exact match against HTTP/1.0 or HTTP/1.1; the input is not trimmed.
			bool bRet = false;

			if( sVersion.ToLower().Equals("HTTP/1.0".ToLower())
			 || sVersion.ToLower().Equals("HTTP/1.1".ToLower()) )
			{
				bRet = true;
			}

			return bRet;
		}

		public string Header
		{
			get{return sHeader;}
			set{sHeader = value;}
		}

		public string Body
		{
			get{return sBody;}
			set{sBody = value;}
		}

		public string Method
		{
			get{return sMethod;}
		}

		public string Version
		{
			get {return sVersion;}			
		}

		public string All
		{
			get
			{
				string sRet = "";
				// Received raw text takes priority; an empty value falls back to the built header
				// plus body.
				if (sAll.Equals(""))
				{
					sRet = sHeader + sBody;
				}
				else
				{
					sRet = sAll;
				}
				return sRet;
			}
		}

	}
}
