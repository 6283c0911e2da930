/*
 * Holds title, artist and genre for one audio CD track, or for the whole disc when PTrackNo is -1.
 * PTextInfo selects whether the text comes from CD-Text through the OmwPCCD wrapper or from CDDB
 * through CDDBInfo. SetCDDBInfo loads CDDB values or placeholders. ChangeTextInfo fills the stored
 * Title1, Artist1 and Genre from the chosen source, using fallbacks for blank text. UpdateCDDBInfo
 * writes edited values back to CDDB unless they are still placeholders. Title2 and Artist2 are not
 * stored; they are read from CD-Text on each access. ClearInfo drops both sources and empties the
 * stored strings.
 */
using System;
using System.Collections;        // ArrayList

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	///		オーディオCDのAudioCDTrackを操作するクラス
	/// </summary>
	public class ObjectCD
	{
		#region フィールド
		// ---------------------------------
		// Object接続用の変数 
		// ---------------------------------
		internal CDDBInfo						PCddb  = null;
		/// <summary>
		/// Source of CD-Text and duration. While it is null, every CD-Text check returns false and
		/// Duration returns 0.
		/// </summary>
		protected McOmgWrapperLib.OmwPCCD		PCCD   = null;
		/// <summary>
		/// Reset to NoError by the existence checks; GetLastError reports it.
		/// </summary>
		protected ErrorCode						Error  = ErrorCode.NoError;

		// ---------------------------------
		// Objectの情報 
		// ---------------------------------
		protected int				PTrackNo   = -1;
		/// <summary>
		/// Chooses the text source for ChangeTextInfo, Title2 and Artist2; it is CD-Text unless the
		/// constructor passes another value.
		/// </summary>
		protected DiscTextInfo		PTextInfo  = DiscTextInfo.CDText;
		// ---------------------------------
		// CDDB情報 
		// ---------------------------------
		private String				CDDBTitle  = "";
		private String				CDDBArtist = "";
		private String				CDDBGenre  = "";

		// ---------------------------------
		// Object情報 
		// ---------------------------------
		private String				PTitle     = ""; 
		/// <summary>
		/// These stored values back Title1, Artist1 and Genre. SetCDDBInfo or ChangeTextInfo fills
		/// them, and UpdateCDDBInfo compares them against the placeholders.
		/// </summary>
		private String				PArtist    = ""; 
		private String				PGenre     = "";
		#endregion

		#region コンストラクタ／アンロードメソッド
		// ============================================================
		// コンストラクタ
		// ============================================================
		internal ObjectCD(McOmgWrapperLib.OmwPCCD ppv, DiscTextInfo textInfo)
		{
			PCCD = ppv;
			PTextInfo = textInfo;
		}
		#endregion

		#region publicメソッド
		public byte GetTextInfoExist()
		{
			Error = ErrorCode.NoError;
			// Starts from 16, ORs in 32 when CD-Text is present and 64 when a CDDB title is
			// loaded. With both, the result is 16|32|64 = 112.
			byte result = 16;

			// CDTextの存在確認をする
			if (IsCDTextExist(32)){
				result |= 32;
			}

			// CDDB情報の存在確認をする
			if (IsCDDBExist()){
				result |= 64;
			}
			return result;
		}
		
		// ============================================================
		// CDDBの存在確認
		// ============================================================
		protected bool IsCDDBExist()
		{
			Error = ErrorCode.NoError;

			bool result = false;
			// Only a non-empty CDDBTitle counts, so this stays false until SetCDDBInfo has stored
			// one.
			if (!CDDBTitle.Equals("")){
				result = true;
			}
			return result;
		}

		// ============================================================
		// CDTextの存在確認
		// ============================================================
		protected bool IsCDTextExist(byte textBit)
		{
			Error = ErrorCode.NoError;

			bool result = false;
			if (PCCD   != null){
				// The first argument is 16 for the disc (track -1) and 32 for a track; textBit is
				// passed through unchanged.
				if (PTrackNo == -1){
					result = PCCD.IsCDTextExist(16, textBit);
				} else {
					result = PCCD.IsCDTextExist(32, textBit);
				}
			}
			return result;
		}

		// ============================================================
		// LastError取得
		// ============================================================
		public ErrorCode GetLastError()
		{
			ErrorCode result = Error;

			// 外部獲得ドライブからのエラーの場合はFaildに変化させる
			if (Error == ErrorCode.OpenMGError || Error == ErrorCode.GenericError){
				result = ErrorCode.Failed;
			}
			return result;
		}
		#endregion

		#region internalメソッド
		// ============================================================
		// 重複チェック用CDText文字列の取得
		// ============================================================
		internal String GetCDTextCSV()
		{
			String result = "";
			
			// Without CD-Text the result is an empty string. Otherwise it is the track's title,
			// artist and genre joined by commas, e.g. "T,A,G".
			if (IsCDTextExist(32)){
				string text1   = (string)PCCD.GetProperty(PTrackNo, (int)McOmgWrapperLib.CD_PROPERTYID.Prop_title_ascii);		// タイトル
				string artist1 = (string)PCCD.GetProperty(PTrackNo, (int)McOmgWrapperLib.CD_PROPERTYID.Prop_artist_ascii);		// アーティスト
				string genre   = (string)PCCD.GetProperty(PTrackNo, (int)McOmgWrapperLib.CD_PROPERTYID.Prop_cd_genre);		// ジャンル
				result = text1 + "," + artist1 + "," + genre;
			}
			return result;
		}
		
		// ============================================================
		// CDDB情報をセット
		// ============================================================
		internal virtual void SetCDDBInfo(Boolean match)
		{
			// On a match, an empty track artist or genre falls back to the disc-level value read
			// with track -1; the title has no such fallback. PCddb must be set before this call.
			if (match){
				CDDBTitle  = PCddb.GetPropertyText(PTrackNo, Property.Title1);
				String artist = PCddb.GetPropertyText(PTrackNo, Property.Artist1);
				String genre = PCddb.GetPropertyText(PTrackNo, Property.Genre);
				if (artist.Equals("")){
					// DISC　のアルバムアーティスト
					CDDBArtist = PCddb.GetPropertyText(-1, Property.Artist1);
				} else {
					CDDBArtist = artist;
				}
				if (genre.Equals("")){
					// DISC　のジャンル
					CDDBGenre = PCddb.GetPropertyText(-1, Property.Genre);
				} else {
					CDDBGenre = genre;
				}
			} else {
				// Without a match, track 5 gets NOTITLE followed by "(5)" and the disc gets
				// NOTITLE alone; artist and genre become UNKNOWN.
				if (PTrackNo == -1){
					CDDBTitle = "" + VirtualPCManager.NOTITLE + "";
				} else {
					CDDBTitle = "" + VirtualPCManager.NOTITLE + "(" +  PTrackNo.ToString() + ")";
				}

				CDDBArtist = "" + VirtualPCManager.UNKNOWN + "";
				CDDBGenre  = "" + VirtualPCManager.UNKNOWN + "";
			}
			
			// Copying into the stored fields makes the CDDB result current whatever PTextInfo
			// selects, until ChangeTextInfo overwrites it.
			PTitle  = CDDBTitle;
			PArtist = CDDBArtist;
			PGenre  = CDDBGenre;
		}

		// ============================================================
		// CDDB情報を更新する
		// ============================================================
		public void UpdateCDDBInfo(Property propertyID)
		{
			try{
				switch(propertyID)
				{
					case Property.Title1:
						// Placeholders are not written back: the title is skipped while it equals
						// the placeholder SetCDDBInfo builds for this track, and artist or genre
						// while they equal UNKNOWN.
						if ((PTrackNo == -1 && PTitle != VirtualPCManager.NOTITLE) ||
							(PTrackNo != -1 &&  PTitle != (VirtualPCManager.NOTITLE + "(" + PTrackNo.ToString() + ")"))){
							PCddb.SetPropertyText(PTrackNo, Property.Title1 , PTitle);
						}
						break;
					case Property.Artist1:
						if (PArtist != VirtualPCManager.UNKNOWN){
							PCddb.SetPropertyText(PTrackNo, Property.Artist1 , PArtist);
						}
						break;
					case Property.Genre:
						if (PGenre != VirtualPCManager.UNKNOWN){
							PCddb.SetPropertyText(PTrackNo, Property.Genre , PGenre);
						}
						break;
				}
			}catch(Exception){
				// 出力なし　
			}
		}
		#endregion

		#region protectedメソッド
		// ============================================================
		// 情報の変更
		// ============================================================
		protected void ChangeTextInfo()
		{
			String titleNP = "" + VirtualPCManager.NOTITLE + "";
			String returnValue = "";
			// Only track numbers above zero get the "(n)" suffix, e.g. a blank title on track 3
			// becomes NOTITLE(3).
			if (PTrackNo > 0){
				titleNP = titleNP + "(" + PTrackNo.ToString() + ")";
			}
			
			// Title
			// ---------------------------------------
			if (PTextInfo == DiscTextInfo.CDText)
			{
				// CDTextがあるか
				if (IsCDTextExist(32)){
					try{
						returnValue = (string)PCCD.GetProperty(PTrackNo, (int)McOmgWrapperLib.CD_PROPERTYID.Prop_title_ascii);
					} catch(Exception) {}
				}
			} else {
				// Any source other than CD-Text takes the CDDB title. Artist and genre below use
				// CDDB values only for DiscTextInfo.CDDB and otherwise end as UNKNOWN.
				returnValue = CDDBTitle;
			}
			// ユニットサポート文字に置き換える
			returnValue = VirtualMusicLibrary.ConvertControlCode(returnValue);

			// Text that is empty or only spaces after conversion counts as missing and is replaced
			// by the fallback.
			if (returnValue.Replace(" ", "").Equals("")){
				returnValue = titleNP;
			}

			// Assigned through the property, which cuts values over 255 characters down to 255.
			Title1 = returnValue;

			// Artist
			// ---------------------------------------
			returnValue = "";
			if (PTextInfo == DiscTextInfo.CDText){
				if (IsCDTextExist(32)){
					try{
						returnValue = (string)PCCD.GetProperty(PTrackNo, (int)McOmgWrapperLib.CD_PROPERTYID.Prop_artist_ascii);
						returnValue = VirtualMusicLibrary.ConvertControlCode(returnValue);
						if (returnValue.Replace(" ", "").Equals("")){
							// A blank track artist is replaced by property 4624 read for track -1.
							// The result then passes through ConvertControlCode again below.
							returnValue = (string)PCCD.GetProperty(-1, 4624);
						}
					} catch(Exception){}
				}
			} else if(PTextInfo == DiscTextInfo.CDDB){
				returnValue = CDDBArtist;
			}

			// ユニットサポート文字に置き換える
			returnValue = VirtualMusicLibrary.ConvertControlCode(returnValue);

			if (returnValue.Replace(" ", "").Equals("")){
				returnValue = VirtualPCManager.UNKNOWN;
			}

			Artist1 = returnValue;

			// Genre
			// ---------------------------------------
			returnValue = "";
			if (PTextInfo == DiscTextInfo.CDText){
				if (IsCDTextExist(32)){
					try{
						returnValue = (string)PCCD.GetProperty(PTrackNo, (int)McOmgWrapperLib.CD_PROPERTYID.Prop_cd_genre);
						returnValue = VirtualMusicLibrary.ConvertControlCode(returnValue);
						if (returnValue.Replace(" ", "").Equals("")){
							returnValue = (string)PCCD.GetProperty(-1, 4616);
						}
					}catch(Exception){}
				}
			} else if(PTextInfo == DiscTextInfo.CDDB){
				returnValue = CDDBGenre;
			}

			// ユニットサポート文字に置き換える
			returnValue = VirtualMusicLibrary.ConvertControlCode(returnValue);

			if (returnValue.Replace(" ", "").Equals("")){
				returnValue = VirtualPCManager.UNKNOWN;
			}

			// The Genre setter keeps at most 50 characters.
			Genre = returnValue;
		}
		#endregion

		#region internalメソッド
		// ============================================================
		// 開放用メソッド
		// ============================================================
		internal virtual void ClearInfo()
		{
			// Afterwards IsCDTextExist is false and Duration is 0, and SetCDDBInfo(true) needs
			// PCddb assigned again.
			PCCD     = null;
			PCddb    = null;
			CDDBTitle  = "";
			CDDBArtist= "";
			CDDBGenre= "";
			PTitle   = "";
			PArtist  = "";
			PGenre   = "";
		}
		#endregion

		#region プロパティ
		public string Title1{
			get{
				return PTitle;
			}
			set{
				string modifiedValue = value;
				if(value.Length > 255){
					//	長さ255より長いデータは255文字にカットする
					modifiedValue = value.Substring(0,255);					
				}
				PTitle = modifiedValue;
			}
		}
		public string Title2{
			get{
				// Computed on every read from the SJIS CD-Text title with textBit 48, not from
				// PTitle. Its fallback is this literal plus the track suffix, not NOTITLE.
				String titleNP = "未タイトル";
				String returnValue = "";

				if (PTrackNo > 0){
					titleNP = titleNP + "(" + PTrackNo.ToString() + ")";
				}

				// Title
				// ---------------------------------------
				if (PTextInfo == DiscTextInfo.CDText)
				{
					// CDTextがあるか
					if (IsCDTextExist(48)){
						try{
							returnValue = (string)PCCD.GetProperty(PTrackNo, (int)McOmgWrapperLib.CD_PROPERTYID.Prop_title_sjis);
						} catch(Exception) {}
					}
				} else {
					returnValue = CDDBTitle;
				}
				// ユニットサポート文字に置き換える
				returnValue = VirtualMusicLibrary.ConvertControlCode(returnValue);

				if (returnValue.Replace(" ", "").Equals("")){
					returnValue = titleNP;
				}

				return returnValue;
			}
		}
	
		public string Artist1{
			get{
				return PArtist;
			}
			set{
				string modifiedValue = value;
				if(value.Length > 255){
					//	長さ255より長いデータは255文字にカットする
					modifiedValue = value.Substring(0,255);					
				}
				PArtist = modifiedValue;
			}
		}
		public string Artist2{
			get{
				String returnValue = "";
				if (PTextInfo == DiscTextInfo.CDText){
					if (IsCDTextExist(48)){
						try{
							returnValue = (string)PCCD.GetProperty(PTrackNo, (int)McOmgWrapperLib.CD_PROPERTYID.Prop_artist_sjis);
							returnValue = VirtualMusicLibrary.ConvertControlCode(returnValue);
							if (returnValue.Replace(" ", "").Equals("")){
								// As with the ASCII artist in ChangeTextInfo, a blank track value
								// is replaced by property 8450 read for track -1.
								returnValue = (string)PCCD.GetProperty(-1, 8450);
							}
						} catch(Exception){}
					}
				} else if(PTextInfo == DiscTextInfo.CDDB){
					returnValue = CDDBArtist;
				}

				// ユニットサポート文字に置き換える
				returnValue = VirtualMusicLibrary.ConvertControlCode(returnValue);

				if (returnValue.Replace(" ", "").Equals("")){
					returnValue = VirtualPCManager.UNKNOWN;
				}
				return returnValue;
			}
		}
		public string Genre{
			get{
				return PGenre;
			}
			set{
				string modifiedValue = value;
				if(value.Length > 50){
					//	長さ50より長いデータは50文字にカットする
					modifiedValue = value.Substring(0,50);					
				}
				PGenre = modifiedValue;
			}
		}
		public int Duration{
			get{
				int result = 0;
				if (PCCD != null){
					try{
						// Returns 0 when no wrapper is attached or the property read throws.
						result = (int)PCCD.GetProperty(PTrackNo, (int)McOmgWrapperLib.CD_PROPERTYID.Prop_cd_duration);
					} catch(Exception){}
				}
				return result;
			}
		}
		#endregion
	}
}
