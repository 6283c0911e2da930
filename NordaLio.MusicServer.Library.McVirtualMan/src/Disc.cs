/*
 * Models a disc (album) item whose titles and track metadata come either from a CDDB lookup or
 * from CD-Text, and whose totals come from stored item data. GetCDDBInfo marks the disc as
 * waiting, subscribes OnGetCDDB to the shared MusicLib.CDDB object and sends a request by TagID.
 * When the reply finishes with one match, OnGetCDDB applies it through SetCDDBInfo and forwards
 * the event. With several matches, the application lists them and chooses one through
 * SelectCDDBMatchDisc. CDDBInfo stores its number list in compact hex form.
 */
using System;
using System.Runtime.CompilerServices;
using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
    /// <summary>
    /// アルバムを表すクラスです。
    /// </summary>
    public class Disc : ObjectItem
    {
        #region CDDBInfo受信イベント
        /// <summary>
        /// CDDBInfo受信イベントの通知先を保持するデリゲートです。
        /// </summary>
        private CDDBGetEventHandler CDDBEvent;
        /// <summary>
        /// Holds the application's handlers added through CDDBGetEvent; OnGetCDDB invokes this list
        /// with the Disc itself as sender.
        /// </summary>
        private CDDBGetEventHandler	CDDBGetEventHandlers;

        /// <summary>
        /// The Synchronized accessors lock on this instance while they add to or remove from the
        /// same handler list that CDDBGetEvent uses.
        /// </summary>
        private event CDDBGetEventHandler PCDDBGetEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add		{ CDDBGetEventHandlers += value;  }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove	{ CDDBGetEventHandlers -= value; }
        }

        /// <summary>
        /// CDDBInfo受信イベントの通知先を登録／削除します。
        /// 同じ通知先は一度だけ登録されます。
        /// </summary>
        public event CDDBGetEventHandler CDDBGetEvent
        {
            // Walks the current invocation list and returns early when an entry equals the new
            // delegate, so a handler is added only once. Delegate equality compares target and
            // method. A multicast value never equals a single entry, though, so it is always
            // appended.
            add
            {
                if( CDDBGetEventHandlers != null )
                {
                    Delegate[] vvList = CDDBGetEventHandlers.GetInvocationList();
                    for( int viCnt = 0 ; viCnt < vvList.GetLength( 0 ) ; viCnt++ )
                    {
                        if( vvList[viCnt] == (Delegate)value )
                        {
                            return;
                        }
                    }
                }
                CDDBGetEventHandlers += value;
            }
            // Removing a handler that was never added leaves the list unchanged.
            remove
            {
                CDDBGetEventHandlers -= value;
            }
        }

        /// <summary>
        /// Set by GetCDDBInfo and cleared by OnGetCDDB, so only a reply that follows this disc's
        /// own request is processed.
        /// </summary>
        private bool CDDBInfoReceiveFlag;
        #endregion


        #region 構築
        /// <summary>
        /// The delegate is created once here so that the same instance is attached to the CDDB
        /// object on every request.
        /// </summary>
        internal Disc( VirtualMusicLibrary ppvMusicLib ) : base( ppvMusicLib )
        {
            CDDBEvent = new CDDBGetEventHandler( OnGetCDDB );
        }
        #endregion

		/// <summary>
		/// オブジェクト配下のオブジェクトリストを生成します。
		/// </summary>
		/// <param name="collection"></param>
		/// <returns></returns>
		protected override ObjectCollection CreateObjectCollection(
			NordaLio.MusicServer.Library.McDatabase.DataItemCollection collection )
		{
			ObjectCollection vvoCollection = null;

			// The collection is kept in ObjectCollect and filled with the disc title and class.
			// SetCDDBInfo and SetCDTextInfo cast the disc's children to TrackCollection and expect
			// this type.
			ObjectCollect = new TrackCollection( MusicLib );
			((TrackCollection)ObjectCollect).Set( Title1, (ObjectClass)ItemData.ObjectClassID, collection );
			vvoCollection = ObjectCollect;

			return vvoCollection;
		}

        /// <summary>
        /// プロパティがヌルかどうかを返します。
        /// 引数 property で指定したプロパティがヌルの場合、 TRUE を返します。
        /// </summary>
        /// <param name="property">プロパティ</param>
        /// <returns></returns>
        public override bool IsNull( Property property )
        {
            Error = ErrorCode.NoError;

            // Duration and FileSize read totals from the item data, so a disc never reports them
            // as null. Error is reset first in either case.
            if( (property == Property.Duration) || (property == Property.FileSize) )
            {
                return false;
            }
            else
            {
                return base.IsNull( property );
            }
        }

        #region GetCDDBInfo
        /// <summary>
        /// CDDB にCDDBInfo の取得要求を行います。
        /// このメソッドによる取得要求に成功した場合、対象の Disc オブジェクトから 
        /// 非同期に CDDBInfo を受信する CDDBGetEvent イベントが発行されます。
        /// </summary>
        /// <returns>CDDBInfo の取得要求に成功した場合は TRUE を返します。</returns>
        public bool GetCDDBInfo()
        {
            bool					vbvRet = false;
            CDDBInfo				vvCDDBInfo = null;

            // The error stays NotFoundCDDBInfo unless the request is actually sent and accepted;
            // it also covers a disc that is not a CD or has no TagID.
            Error = ErrorCode.NotFoundCDDBInfo;
            if( ClassID == ObjectClass.CDDisc )
            {
                // Marks the disc as waiting, so OnGetCDDB acts on the next reply.
                CDDBInfoReceiveFlag = true;
                vvCDDBInfo = MusicLib.CDDB;
                if( (vvCDDBInfo != null) && vvCDDBInfo.IsInitialize() )
                {
                    // The handler is attached before the request is sent, so it is already in
                    // place when the CDDB object raises the reply.
                    vvCDDBInfo.CDDBGetEvent += CDDBEvent;
                    if( IsNull( Property.TagID ) == false )
                    {
                        string vssDiscID;

                        vssDiscID = TagID;
                        // A true result only means the request was accepted; the data arrives
                        // later through CDDBGetEvent.
                        vbvRet = vvCDDBInfo.DiscInfoReqByTagID( vssDiscID );
                        if( vbvRet == true )
                        {
                            Error = ErrorCode.NoError;
                        }
                    }
                }
            }

            return vbvRet;
        }
        /// <summary>
        /// CDDBから取得したCDDBInfoの中で、
        /// マッチしたディスクの枚数を返します。
        /// </summary>
        /// <returns></returns>
        public int GetCDDBMatchedNum()
        {
            CDDBInfo				vvCDDBInfo;
            vvCDDBInfo = MusicLib.CDDB;
            Error = ErrorCode.NoError;

            // Without a CDDB object the count is 0, and Error still reads NoError.
            if( vvCDDBInfo != null )
            {
                return ( vvCDDBInfo.GetMatchDiscNum() );
            }
            return 0;
        }
        /// <summary>
        /// CDDBから取得したCDDB情報の中で、
        /// マッチしたディスクの情報を、ディスク番号で指定して取得します。
        /// </summary>
        /// <param name="discNo"></param>
        /// <param name="title"></param>
        /// <param name="artist"></param>
        /// <param name="genre"></param>
        /// <param name="lang"></param>
        public void GetCDDBMatchedDiscInfo(
            int discNo,
            out string title,
            out string artist,
            out string genre,
            out string lang)
        {
            Error = ErrorCode.NoError;
            // The outputs are set to empty strings first, so they hold a defined value even when
            // there is no CDDB object.
            title = "";
            artist = "";
            genre = "";
            lang = "";

            CDDBInfo vvCDDBInfo;
            vvCDDBInfo = MusicLib.CDDB;
            if( vvCDDBInfo != null )
            {
                // discNo counts from 0 while the CDDB match list counts from 1, so discNo 0 reads
                // match 1.
                title = vvCDDBInfo.GetMatchDiscProperty( discNo + 1, Property.Title1 );
                artist = vvCDDBInfo.GetMatchDiscProperty( discNo + 1, Property.Artist1 );
                genre = vvCDDBInfo.GetMatchDiscProperty( discNo + 1, Property.Genre );
                lang = vvCDDBInfo.GetMatchDiscProperty( discNo + 1, Property.CDDBLanguage );
            }
            else
            {
                Error = ErrorCode.Failed;
            }
        }
        /// <summary>
        /// CDDBから取得したCDDB情報の中から、
        /// アルバムに反映する情報を、ディスク番号で指定して選択します。
        /// </summary>
        /// <remarks>
        /// （注）
        /// この情報を反映する前に、マッチしたディスクの情報を取得するメソッドで
        /// 番号を指定して、ユーザーインターフェース上に表示してください。
        /// </remarks>
        /// <param name="discNo">ディスク番号</param>
        public void SelectCDDBMatchDisc( int discNo )
        {
            Error = ErrorCode.NoError;

            CDDBInfo vvCDDBInfo;
            vvCDDBInfo = MusicLib.CDDB;
            if( vvCDDBInfo != null )
            {
                // The chosen match must be set before SetCDDBInfo reads from it, and DeleteInfo
                // runs only after the data has been copied. The same 0-to-1 shift applies as in
                // GetCDDBMatchedDiscInfo.
                vvCDDBInfo.SetDiscNo( discNo + 1 );
                this.SetCDDBInfo();
                // 不要となるCDDB情報を削除します。
                vvCDDBInfo.DeleteInfo();
            }
            else
            {
                Error = ErrorCode.Failed;
            }
        }
        #endregion

        #region GetCDTextInfo
        /// <summary>
        /// CD-Textの情報を得て、Disc　Objectに設定します。
        /// </summary>
        /// <remarks>
        /// このメソッドの呼出しは、CDDBから情報を取
        /// 得できない場合を想定したものです。
        /// </remarks>
        /// <returns></returns>
        public bool GetCDTextInfo()
        {
            bool					vbvRet = false;
            // The error is left at NotFoundCDTextInfo on every path, including success; only the
            // return value tells whether CD-Text was applied.
            Error = ErrorCode.NotFoundCDTextInfo;

            if( ClassID == ObjectClass.CDDisc )
            {
                if( IsNull( Property.CDText ) == false )
                {
                    this.SetCDTextInfo();
                    vbvRet = true;
                }
            }
            return vbvRet;
        }
        #endregion
        #region OnGetCDDB


        /// <summary>
        /// 受信した CDDBGetEvent に対して処理を行います。
        /// CDDBInfo を取得する処理から、ユーザアプリケーションに処理を移管します。
        /// </summary>
        /// <param name="sender">
        /// CDDBに接続したインスタンスです。
        /// CDDBInfo受信イベント通知の送信元を判別するために使用することができます。
        /// </param>
        /// <param name="args">
        /// CDDBGetEventArgs
        /// CDDBInfo受信イベントのデータ型です。
        /// イベント受信から処理を開始する場合に使用するデータを格納しています。
        /// </param>
        private void OnGetCDDB( object sender, CDDBGetEventArgs args )
        {
            CDDBInfo				vvCDDBInfo = null;

            // Replies that arrive while no request from this disc is pending are ignored
            // completely, and subscribers are not notified.
            if( CDDBInfoReceiveFlag == true )
            {
                vvCDDBInfo = MusicLib.CDDB;
                // A finished lookup with exactly one match is applied and its data deleted. Any
                // other mode or match count is left to the application, which can choose through
                // SelectCDDBMatchDisc.
                if( (args.Mode == CDDBGetMode.Finish) && (args.MatchedNum == 1) )
                {
                    // CDDB情報をディスクオブジェクトに反映
                    SetCDDBInfo();
                    // 不要となるCDDB情報を削除します。
                    vvCDDBInfo.DeleteInfo();
                }

			    // ユーザアプリケーションに受信処理を移管
                if( CDDBGetEventHandlers != null )
                {
                    // The application's handlers receive this Disc as sender, not the CDDB object
                    // that raised the event.
                    CDDBGetEventHandlers( this, args );
                }
                // Cleared once the reply has been handled, whether or not a subscriber exists.
                CDDBInfoReceiveFlag = false;
            }
        }

        /// <summary>
        /// 取得したCDDBInfoをディスク及びトラックオブジェクトに反映します。
        /// </summary>
        private void SetCDDBInfo()
        {
            CDDBInfo				vvCDDBInfo = null;
            TrackCollection			vvTracks;
            Track					vvTrack = null;
            int 					viTrackCount;

            vvCDDBInfo = MusicLib.CDDB;
            // Index -1 reads disc-level values, and track n reads entry n+1. The title goes
            // through the Title1 setter, so an empty CDDB title leaves the current title in place.
            this.Title1 = vvCDDBInfo.GetPropertyText( -1, Property.Title1 );

            vvTracks = (TrackCollection)this.ChildItems;
            viTrackCount = vvTracks.Count;
            vvTrack = null;
            for( int viCnt = 0 ; viCnt < viTrackCount ; viCnt++ )
            {
                // Tracks are matched by position: the track at index 0 takes CDDB entry 1.
                vvTrack = (Track)vvTracks[viCnt];
                vvTrack.Title1 = vvCDDBInfo.GetPropertyText( viCnt + 1, Property.Title1 );
                // An empty per-track artist falls back to the disc-level artist; genre below uses
                // the same rule.
                if( vvCDDBInfo.GetPropertyText( viCnt + 1, Property.Artist1 ).Equals( "" ) == false )
                {
                    vvTrack.Artist1 = vvCDDBInfo.GetPropertyText( viCnt + 1, Property.Artist1 );
                }
                else
                {
                    vvTrack.Artist1 = vvCDDBInfo.GetPropertyText( -1, Property.Artist1 );
                }
                if( vvCDDBInfo.GetPropertyText( viCnt + 1, Property.Genre ).Equals( "" ) == false )
                {
                    vvTrack.Genre = vvCDDBInfo.GetPropertyText( viCnt + 1, Property.Genre );
                }
                else
                {
                    vvTrack.Genre = vvCDDBInfo.GetPropertyText( -1, Property.Genre );
                }
                // アルバムを設定
                vvTrack.OriginalDiscName = this.Title1;
            }
            // The child list is updated once, after every track has been changed.
            this.ChildItems.Update();
        }
        #endregion

        #region SetCDTextInfo
        /// <summary>
        /// 取得したCDTextInfoをディスク及びトラックオブジェクトに反映します。
        /// </summary>
        private void SetCDTextInfo()
        {
            string					vssCDText;
            string					vssDiscTitle;
            string					vssDiscArtist;
            string					vssDiscGenre;
            string					vssTrackTitle;
            string					vssTrackArtist;
            string					vssTrackGenre;
            int						viPosition = 0;
            int						viNextPosition;

            // Expects "title,artist,genre"; missing commas are appended so absent fields are empty.
            // A title or artist containing a comma shifts the fields. For example, "Abc,Xyz,Rock"
            // gives title Abc, artist Xyz and genre Rock. Everything after the second comma becomes
            // the genre.
            vssCDText = ( this.CDText != null ) ? this.CDText : "";
            // Appends commas until Split yields three parts. For example, "" becomes ",," with all
            // fields empty, and "Abc" becomes "Abc,," with only a title.
            while( vssCDText.Split( ',' ).Length < 3 )
            {
                vssCDText += ",";
            }
            viNextPosition = vssCDText.IndexOf( @",", viPosition );
            vssDiscTitle = vssCDText.Substring( viPosition, viNextPosition - viPosition );
            viPosition = viNextPosition + 1;
            viNextPosition = vssCDText.IndexOf( @",", viPosition );
            vssDiscArtist = vssCDText.Substring( viPosition, viNextPosition - viPosition );
            viPosition = viNextPosition + 1;
            vssDiscGenre = vssCDText.Substring( viPosition, vssCDText.Length - viPosition );

            TrackCollection			vvTracks;
            Track					vvTrack = null;
            int 					viTrackCount;

            vvTracks = (TrackCollection)this.ChildItems;

            viTrackCount = vvTracks.Count;
            vvTrack = null;
            // アルバムのタイトルを先に設定します。
            this.Title1 = vssDiscTitle;
            for( int viCnt = 0 ; viCnt < viTrackCount ; viCnt++ )
            {
                vvTrack = (Track)vvTracks[ viCnt ];

                viPosition = 0;
                // Each track's CD-Text is split with the same padding and comma rules as the disc
                // text.
                vssCDText = ( vvTrack.CDText != null ) ? vvTrack.CDText : "";
                while( vssCDText.Split( ',' ).Length < 3 )
                {
                    vssCDText += ",";
                }

                viNextPosition = vssCDText.IndexOf( @",", viPosition );
                vssTrackTitle = vssCDText.Substring( viPosition, viNextPosition - viPosition );
                viPosition = viNextPosition + 1;
                viNextPosition = vssCDText.IndexOf( @",", viPosition );
                vssTrackArtist = vssCDText.Substring( viPosition, viNextPosition - viPosition );
                viPosition = viNextPosition + 1;
                vssTrackGenre = vssCDText.Substring( viPosition, vssCDText.Length - viPosition );

                vvTrack.Title1 = vssTrackTitle;
                // An empty track artist or genre is filled from the disc's CD-Text values. For
                // disc text "A,Band,Rock" and track text "Song", the track gets title Song, artist
                // Band and genre Rock.
                if( vssTrackArtist.Equals( "" ) == false )
                {
                    vvTrack.Artist1 = vssTrackArtist;
                }
                else
                {
                    vvTrack.Artist1 = vssDiscArtist;
                }
                if( vssTrackGenre.Equals( "" ) == false )
                {
                    vvTrack.Genre = vssTrackGenre;
                }
                else
                {
                    vvTrack.Genre = vssDiscGenre;
                }
                // アルバムを設定
                vvTrack.OriginalDiscName = this.Title1;
            }
            this.ChildItems.Update();
        }
        #endregion

        #region EncryptionCDDBInfo
        /// <summary>
        /// CDDBInfoの文字列を圧縮し、戻り値として返します。
        /// </summary>
        /// <param name="cddbInfo"></param>
        /// <returns></returns>
        internal static string EncryptionCDDBInfo( string cddbInfo )
        {
            // Turns space-separated decimal integers into one string. Each value is written as one
            // digit giving its hex length, followed by its uppercase hex digits. For "150 4000",
            // 150 becomes "296" (0x96, two digits) and 4000 becomes "3FA0", giving "2963FA0".
            // Every token must parse as Int32, so empty input or a double space throws
            // FormatException. A negative value such as -1 becomes "8FFFFFFFF". An Int32 needs at
            // most eight hex digits, so a single length digit always suffices.
            string			voString = "";
			while(true)
			{
				int vvIndex = cddbInfo.IndexOf( " " );
				if( vvIndex == -1 )
				{
					string vsStr = cddbInfo;
					int vvData = Convert.ToInt32( vsStr );
					vsStr = vvData.ToString( "X" );
					int vvLen = vsStr.Length;
					voString += vvLen.ToString() + vvData.ToString( "X" );
					break;
				}
				else
				{
					string vsStr = cddbInfo.Substring( 0, vvIndex );
					int vvData = Convert.ToInt32( vsStr );
					vsStr = vvData.ToString( "X" );
					int vvLen = vsStr.Length;
					voString += vvLen.ToString() + vvData.ToString( "X" );
					cddbInfo = cddbInfo.Remove( 0, vvIndex + 1 );
				}
			}
            return ( voString );
        }

        /// <summary>
        /// CDDBInfoの圧縮された文字列を元に戻し、
        /// 戻り値として返します。
        /// </summary>
        /// <param name="encryptionValue"></param>
        /// <returns></returns>
        internal static string DecryptionCDDBInfo( string encryptionValue )
        {
            // Reverses EncryptionCDDBInfo: it reads one length digit, then that many hex
            // characters, and writes the value back in decimal followed by a space. "2963FA0"
            // yields "150 4000". Empty input returns an empty string.
            string			voString = "";
            while( encryptionValue.Length >0 )
            {
                string	vsStr;
                vsStr = encryptionValue.Substring(0,1);
                int		vvLen = Convert.ToInt32( vsStr );
                vsStr = encryptionValue.Substring(1,vvLen);
                int		vvData = Convert.ToInt32( vsStr, 16 );
                voString += vvData.ToString() + " ";

                // Drops the length digit and its payload so the next loop iteration starts at the
                // next pair.
                encryptionValue = encryptionValue.Remove( 0, vvLen + 1 );
            }
            if( voString.Length == 0 )
            {
                return ( voString );
            }
            return ( voString.Substring( 0, voString.Length-1 ) );
        }
        #endregion

        #region Title1
        /// <summary>
        /// ディスクタイトルを取得／設定します。
        /// </summary>
        /// <returns>ディスクタイトル</returns>
        public override string Title1
        {
            get
            {
                return (base.Title1);
            }

            set
            {
                string vsValue;
                // After CutEndSpace, an empty result leaves the stored title unchanged. Otherwise
                // the title is cut to 255 characters and passed through ConvertControlCode before
                // it is stored.
                vsValue = CutEndSpace(value);
                if( vsValue.Equals( "" ) == false )
                {
                    string	vssValue = vsValue;

                    if ( vsValue.Length>255 )
                    {
                        vssValue = vsValue.Substring(0,255);
                    }
                    ItemData.Title1 = VirtualMusicLibrary.ConvertControlCode(vssValue);
                }
            }
        }
        #endregion

        #region CDDBInfo
        /// <summary>
        /// CD の CDDBInfo を取得／設定します。
        /// </summary>
        public override string CDDBInfo
        {
            get
            {
                // The stored value is in encoded form; it is decoded on every read.
                return ( DecryptionCDDBInfo( ItemData.CDDBInfo ) );
            }

            set
            {
                string vsValue;

                // Only a CD disc accepts a value, and an empty string is ignored. The encoded
                // string is stored without a length limit.
                if( this.ClassID == ObjectClass.CDDisc )
                {
                    if( value.Equals( "" ) == false )
                    {
                        vsValue = EncryptionCDDBInfo( value );
                        ItemData.CDDBInfo = vsValue;
                    }
                }
            }
        }

        /// <summary>
        /// CD の CDDBInfo を取得／設定します。
        /// 設定時、圧縮後の文字列は 255 文字までに切り詰められます。
        /// </summary>
        /// <value>CDDBInfo</value>
        public string OldCDDBInfo
        {
            get
            {
                return ( DecryptionCDDBInfo( ItemData.CDDBInfo ) );
            }

            set
            {
                string vsValue;

                if( this.ClassID == ObjectClass.CDDisc )
                {
                    if( value.Equals( "" ) == false )
                    {
                        vsValue = EncryptionCDDBInfo( value );
                        // The 255-character limit applies to the encoded string, not to the
                        // original number list.
                        if ( vsValue.Length > 255 )
                        {
                            vsValue = vsValue.Substring( 0, 255 );
                        }
                        ItemData.CDDBInfo = vsValue;
                    }
                }
            }
        }

        /// <summary>
        /// CD の TagID を取得／設定します。
        /// </summary>
        public override string TagID
        {
            get
            {
                return ( ItemData.TagID );
            }

            set
            {
                // Like CDDBInfo, a TagID is accepted only for a CD disc and only when it is
                // non-empty. GetCDDBInfo needs it to send a request.
                if( this.ClassID == ObjectClass.CDDisc )
                {
                    if( value.Equals( "" ) == false )
                    {
                        string	vsValue = value;

                        ItemData.TagID = vsValue;
                    }
                }
            }
        }

        /// <summary>
        /// CD の StartTrackNo を取得／設定します。
        /// 設定は CD ディスクの場合のみ有効です。
        /// </summary>
        /// <returns>CD Ripping 開始トラック番号</returns>
        public override int StartTrackNo
        {
            get
            {
                return (ItemData.StartTrackNo);
            }
            set
            {
                // On a disc that is not a CD the assignment is silently ignored; the same holds
                // for EndTrackNo.
                if( ClassID == ObjectClass.CDDisc )
                {
                    ItemData.StartTrackNo = value;
                }
            }
        }
        /// <summary>
        /// CD の EndTrackNo を取得／設定します。
        /// 設定は CD ディスクの場合のみ有効です。
        /// </summary>
        /// <returns>CD Ripping 終了トラック番号</returns>
        public override int EndTrackNo
        {
            get
            {
                return (ItemData.EndTrackNo);
            }
            set
            {
                if( ClassID == ObjectClass.CDDisc )
                {
                    ItemData.EndTrackNo = value;
                }
            }
        }

        #endregion

        #region Duration
        /// <summary>
        /// データベースに記録されている全ファイルの再生時間を秒単位で返します。
        /// </summary>
        public override int Duration
        {
            get
            {
				int					  vvTotalDuration = 0;
				vvTotalDuration = ItemData.TotalDuration;
				// The stored total is divided by 1000 with integer truncation, so 215900 reads as
				// 215. Assignments are ignored.
				return (vvTotalDuration/1000); 
            }
            set
            {
                /* プロパティは使用不可。数値を返すだけ */
            }
        }
        #endregion

        #region FileSize
        /// <summary>
        /// データベースに記録されている全ファイルの合計サイズをバイト単位で返します。
        /// </summary>
        public override Int64 FileSize
        {
            get
            {
				Int64					vvFileSize = 0 ;

				vvFileSize = ItemData.TotalFileSize;
				return( vvFileSize );
            }
            set
            {
                /* プロパティは使用不可。数値を返すだけ */
            }
        }
        #endregion

        #region Rip-in
        /// <summary>
        /// CD-DA ディスクの Rip-in 状況を取得します。
        /// </summary>
        public override Storage RippingState
        {
            get
            {
                // The state is stored as int and cast back to Storage on each read. Only a CD disc
                // accepts a new value.
                return ( (Storage)( ItemData.RippingState) );
            }
            set
            {
                if( ClassID == ObjectClass.CDDisc )
                {
                    ItemData.RippingState = (int)value;
                }
            }
        }
        #endregion

        #region CDText
        /// <summary>
        /// アルバムの CDText の属性値を取得／設定します。
        /// </summary>
        /// <returns>CDText のタイトル及びアーティスト名とジャンルを','で区切って
        ///	全て一文字列にしたもの</returns>
        public override string CDText
        {
            get
            {
                return ( ItemData.CDText );
            }

            set
            {
                // An empty value is ignored, and longer text is cut to 255 characters.
                // SetCDTextInfo later parses this value as comma-separated fields.
                if( value.Equals( "" ) == false )
                {
                    string	vsValue = value;

                    if ( value.Length>255 )
                    {
                        vsValue = value.Substring(0,255);
                    }
                    ItemData.CDText = vsValue;
                }
            }
        }
        #endregion
    }
}
