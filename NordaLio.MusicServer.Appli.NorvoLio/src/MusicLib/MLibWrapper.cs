/*
 * Wraps the playback calls of a VirtualMusicLibrary and its track collections for the controller
 * application, and turns failures into an error dialog or a log entry. Each public method returns
 * false at once when the wrapped library is null, and most also do so when the passed collection
 * is null. It then calls one TrackCollection method inside a try block that logs and swallows any
 * exception. Several methods act on the library's CurrentTrackCollection whenever one exists in a
 * suitable state, so the argument is only a fallback. After a false result, most methods read
 * GetLastError and show a modal message unless the error is Aborted.
 */
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib
{
	/// <summary>
	/// コントローラーアプリケーション中で使用されるMusicLibインスタンスのラッパークラス
	/// このクラスのメソッドは基本的にバーチャルマンのメソッドをそのまま呼び出すだけです。
	/// </summary>
	public class MLibWrapper
	{
		#region private変数定義

		/// <summary>
		/// バーチャルマンのメソッドを呼び出すためのインスタンス
		/// </summary>
		private VirtualMusicLibrary MusicLib;

		/// <summary>メッセージタイトル名</summary>
		private static string MESSAGETITLE;
		/// <summary>エラータイトル名</summary>
		private static string ERRORTITLE;
		/// <summary>OKボタン</summary>
		private static string OKBTN;
		/// <summary>キャンセルボタン</summary>
		private static string CANCELBTN;

		#endregion

		#region コンストラクタ・デストラクタ

		/// <summary>
		/// static変数の初期化を行います。
		/// </summary>
		static MLibWrapper() 
		{
			// Runs once before the first use of the class, so every instance shares these resource
			// strings for dialog titles and button labels.
			MESSAGETITLE = MnResource.GetString("Message");
			ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
			OKBTN = MnResource.GetString("Dlg_OK");
			CANCELBTN = MnResource.GetString("Dlg_Cancel");
		}
		
		/// <summary>
		/// 対応するMusicLibを伝えます。
		/// </summary>
		/// <param name="mlib">MusicLibインスタンス</param>
		public MLibWrapper(VirtualMusicLibrary mlib)
		{
			// The library may be null; every public method then returns false without calling
			// anything.
			MusicLib = mlib;
		}

		#endregion

		#region public関数定義

		/// <summary>
		/// TrackCollection.Playメソッド呼出＆エラー処理
		/// TrackCollectionは対象となるトラックコレクションを指定します。
		/// </summary>
		/// <param name="tracks">プレイトラックコレクションオブジェクト</param>
		/// <param name="trackNo">再生開始トラック番号、０を起点としたindex、-1の場合は先頭から再生</param>
		/// <returns>成功した場合はtrue</returns>
		public bool Play(TrackCollection tracks, int trackNo)
		{
			// Starts as false so that an early return, or an exception thrown before any call
			// assigns it, reports failure.
			bool ret = false;

			if(MusicLib == null || tracks == null)
			{
				return ret;
			}

			try
			{
				//一時停止して次に再生
				VirtualMusicLibrary vobj = MusicLib;
				// When the current collection is paused, Play resumes that collection and ignores
				// both tracks and trackNo. For example, with collection A paused and B passed in,
				// A resumes and B is not touched.
				if(vobj.CurrentTrackCollection != null
					&& vobj.CurrentTrackCollection.Status == PlayStatus.Paused)
				{
					ret = vobj.CurrentTrackCollection.Play();
					if (!ret)
					{
						ErrorCode lasterr = vobj.CurrentTrackCollection.GetLastError();
						// Aborted counts as a user cancel and shows no dialog. Any other code is
						// looked up under the resource key "VErr_" plus the enum name, so an error
						// named X uses the key "VErr_X".
						if(lasterr != ErrorCode.Aborted ) //キャンセル以外の場合
						{
							string errcode = "VErr_"+ lasterr.ToString();
							string errMessage = MnResource.GetString(errcode);

							MessageBoxDlg msg = new MessageBoxDlg(
								ERRORTITLE, errMessage, "E",
								DialogResult.OK, "", DialogResult.OK, OKBTN);
							msg.ShowDialog();
						}
					}
				}
				else
				{
					// A value of -1 plays the whole collection from its start. Any other value
					// goes unchecked to PlayTrack as a zero-based index.
					if(trackNo == -1)
					{
						ret = tracks.Play();
					}
					else
					{
						ret = tracks.PlayTrack(trackNo);
					}
					if (!ret)
					{
						ErrorCode lasterr = tracks.GetLastError();
						if(lasterr != ErrorCode.Aborted) //キャンセル以外の場合
						{
							string errcode = "VErr_"+ lasterr.ToString();
							string errMessage = MnResource.GetString(errcode);

							MessageBoxDlg msg = new MessageBoxDlg(ERRORTITLE, errMessage,
								"E", DialogResult.OK, "", DialogResult.OK, OKBTN);
							msg.ShowDialog();
						}
					}
				}
			}
			catch
			{
				// Any exception from the library or from the dialog lands here. The method then
				// returns whatever ret held when the exception was thrown.
				ErrorLog.WriteErrorLog("Playに失敗しました。", this);
			}

			return ret;
		}

		/// <summary>
		/// TrackCollection.PlayTrackメソッド呼出＆エラー処理
		/// TrackCollectionは対象となるトラックコレクションを指定します。
		/// </summary>
		/// <param name="tracks">プレイトラックコレクションオブジェクト</param>
		/// <param name="trackNo">再生開始トラック番号、-1の場合は0と同じ</param>
		/// <returns>成功した場合はtrue</returns>
		public bool PlayTrack(TrackCollection tracks, int trackNo)
		{
			bool ret = false;

			if(MusicLib == null || tracks == null)
			{
				return ret;
			}

			try
			{
				// Unlike Play, this method maps -1 to index 0, always goes through PlayTrack, and
				// never looks at the state of the current collection.
				if(trackNo == -1)
				{
					trackNo = 0;
				}
				ret = tracks.PlayTrack(trackNo);
				if (!ret)
				{
					ErrorCode lasterr = tracks.GetLastError();
					if(lasterr != ErrorCode.Aborted) //キャンセル以外の場合
					{
						string errcode = "VErr_"+ lasterr.ToString();
						string errMessage = MnResource.GetString(errcode);

						MessageBoxDlg msg = new MessageBoxDlg(ERRORTITLE, errMessage,
							"E", DialogResult.OK, "", DialogResult.OK, OKBTN);
						msg.ShowDialog();
					}
				}
			}
			catch
			{
				ErrorLog.WriteErrorLog("Playに失敗しました。", this);
			}

			return ret;
		}
		
		/// <summary>
		/// TrackCollection.Stopメソッド呼出＆エラー処理
		/// 現在のトラックコレクションを停止します。
		/// </summary>
		/// <param name="tracks">停止トラックコレクションオブジェクト</param>
		/// <returns>成功した場合はtrue</returns>
		public bool Stop(TrackCollection tracks)
		{
			bool ret = false;

			// Stop neither checks nor uses its argument. It stops whichever collection is current
			// and returns false when none is current.
			if(MusicLib == null)
			{
				return ret;
			}

			try
			{
				if(MusicLib.CurrentTrackCollection != null)
				{
					// A failed stop shows no dialog. Only the return value reports it.
					ret = MusicLib.CurrentTrackCollection.Stop();
				}
			}
			catch
			{
				ErrorLog.WriteErrorLog("Stopに失敗しました。", this);
			}

			return ret;
		}

		/// <summary>
		/// TrackCollection.Pauseメソッド呼出＆エラー処理
		/// TrackCollectionは対象となるトラックコレクションを指定します。
		/// </summary>
		/// <param name="tracks">ポーズトラックコレクションオブジェクト</param>
		/// <param name="trackNo">指定トラック番号（０始まり）、-1の場合はトラック指定なし</param>
		/// <returns>成功した場合はtrue</returns>
		public bool Pause(TrackCollection tracks, int trackNo)
		{
			bool ret = false;

			if(MusicLib == null || tracks == null)
			{
				return ret;
			}

			try
			{
				// Stays NoError when the call succeeds. The shared report below checks ret before
				// it checks this code.
				ErrorCode lasterr = ErrorCode.NoError;

				VirtualMusicLibrary vobj = MusicLib;
				// Any current collection that is not stopped, whether playing or paused, receives
				// the pause. The argument is used only when nothing is current or the current
				// collection is stopped.
				if(vobj.CurrentTrackCollection != null
					&& vobj.CurrentTrackCollection.Status != PlayStatus.Stopped)
				{
					TrackCollection vPause = vobj.CurrentTrackCollection;

					// A value of -1 pauses the collection as a whole. Any other value is passed to
					// PauseTrack as a zero-based track index.
					if(trackNo == -1)
					{
						ret = vPause.Pause();
					}
					else
					{
						ret = vPause.PauseTrack(trackNo);
					}
					if (!ret)
					{
						lasterr = vPause.GetLastError();
					}
				}
				else
				{
					if(trackNo == -1)
					{
						ret = tracks.Pause();
					}
					else
					{
						ret = tracks.PauseTrack(trackNo);
					}
					if (!ret)
					{
						lasterr = tracks.GetLastError();
					} 
				}

				// One report covers both branches. A failure shows the resource message for its
				// error code, unless the code is Aborted.
				if (!ret && lasterr != ErrorCode.Aborted)
				{
					string errcode = "VErr_"+ lasterr.ToString();
					string errMessage = MnResource.GetString(errcode);

					MessageBoxDlg msg = new MessageBoxDlg(ERRORTITLE, errMessage,
						"E", DialogResult.OK, "", DialogResult.OK, OKBTN);
					msg.ShowDialog();
				}
			}
			catch
			{
				ErrorLog.WriteErrorLog("Pauseに失敗しました。", this);
			}

			return ret;		
		}

		/// <summary>
		///	TrackCollection.Unpauseメソッド呼出＆エラー処理
		/// 一時停止中の現在のトラックコレクションを再開します。
		/// </summary>
		/// <param name="tracks">ポーズトラックコレクションオブジェクト</param>
		/// <returns>成功した場合はtrue</returns>
		public bool Unpause(TrackCollection tracks)
		{
			bool ret = false;

			if(MusicLib == null || tracks == null)
			{
				return ret;
			}

			try
			{
				VirtualMusicLibrary vobj = MusicLib;
				// Only a paused current collection is resumed. Otherwise the method returns false
				// silently, and tracks is checked for null but never used.
				if(vobj.CurrentTrackCollection != null
					&& vobj.CurrentTrackCollection.Status == PlayStatus.Paused)
				{
					TrackCollection vUnPause = vobj.CurrentTrackCollection;
					ret = vUnPause.Unpause();
					if (!ret)
					{
						ErrorCode lasterr = vUnPause.GetLastError();
						if(lasterr != ErrorCode.Aborted)
						{
							string errcode = "VErr_"+ lasterr.ToString();
							string errMessage = MnResource.GetString(errcode);

							MessageBoxDlg msg = new MessageBoxDlg(ERRORTITLE, errMessage,
								"E", DialogResult.OK, "", DialogResult.OK, OKBTN);
							msg.ShowDialog();
						}
					}
				}
			}
			catch
			{
				// This log text is the same one Pause writes, so the log alone does not show which
				// of the two methods failed.
				ErrorLog.WriteErrorLog("Pauseに失敗しました。", this);
			}

			return ret;
		}
		
		/// <summary>
		/// TrackCollection.Nextメソッド呼出＆エラー処理
		/// TrackCollectionは対象となるトラックコレクションを指定します。
		/// </summary>
		/// <param name="tracks">再生中順送りトラックコレクションオブジェクト</param>
		/// <returns>成功した場合はtrue</returns>
		public bool Next(TrackCollection tracks)
		{
			bool ret = false;

			if(MusicLib == null || tracks == null)
			{
				return ret;
			}

			try
			{
				ErrorCode lasterr = ErrorCode.NoError;

				VirtualMusicLibrary vobj = MusicLib;
				// Next uses the same routing as Pause: a current collection that is not stopped
				// takes the call, and otherwise the argument does.
				if(vobj.CurrentTrackCollection != null
					&& vobj.CurrentTrackCollection.Status != PlayStatus.Stopped)
				{
					TrackCollection vNext = vobj.CurrentTrackCollection;

					ret = vNext.Next();

					if (!ret)
					{
						lasterr = vNext.GetLastError();
					}
				}
				else
				{
					ret = tracks.Next();
					if (!ret)
					{

						lasterr = tracks.GetLastError();
					} 
				}
				if (!ret && lasterr != ErrorCode.Aborted)
				{
					string errcode = "VErr_"+ lasterr.ToString();
					string errMessage = MnResource.GetString(errcode);
					MessageBoxDlg msg = new MessageBoxDlg(
						ERRORTITLE, errMessage, "E",
						DialogResult.OK, "", DialogResult.OK, OKBTN);
					msg.ShowDialog();
				}
			}
			catch
			{
				ErrorLog.WriteErrorLog("Nextに失敗しました。", this);
			}
			return ret;
		}

		/// <summary>
		/// TrackCollection.Prevメソッド呼出＆エラー処理
		/// 現在のトラックコレクションに対して実行します。
		/// </summary>
		/// <param name="tracks">再生中逆送りトラックコレクションオブジェクト</param>
		/// <returns>成功した場合はtrue</returns>
		public bool Prev(TrackCollection tracks)
		{
			bool ret = false;

			if(MusicLib == null || tracks == null)
			{
				return ret;
			}

			try
			{
				VirtualMusicLibrary vobj = MusicLib;
				// With no current collection, Prev returns false and does not use tracks.
				if(vobj.CurrentTrackCollection != null )
				{
					// A negative CurrentTrack returns false without calling Prev and without
					// showing a dialog.
					if(vobj.CurrentTrackCollection.CurrentTrack < 0)
					{
						return ret;
					}

					TrackCollection vPrev = vobj.CurrentTrackCollection;
					ret = vPrev.Prev();
					if (!ret)
					{
						ErrorCode lasterr = vPrev.GetLastError();
						if(lasterr != ErrorCode.Aborted)
						{
							string errcode = "VErr_"+ lasterr.ToString();
							string errMessage = MnResource.GetString(errcode);
							MessageBoxDlg msg = new MessageBoxDlg(
								ERRORTITLE, errMessage, "E",
								DialogResult.OK, "", DialogResult.OK, OKBTN);
							msg.ShowDialog();
						}
					} 
				}
			}
			catch
			{
				ErrorLog.WriteErrorLog("Prevに失敗しました。", this);
			}
			return ret;
		}

		/// <summary>
		/// TrackCollection.FastForwardメソッド呼出＆エラー処理
		/// 現在のトラックコレクションに対して実行します。
		/// </summary>
		/// <param name="tracks">早送り開始トラックコレクションオブジェクト</param>
		/// <returns>成功した場合はtrue</returns>
		public bool FastForward(TrackCollection tracks)
		{
			bool ret = false;

			if(MusicLib == null || tracks == null)
			{
				return ret;
			}

			try
			{
				VirtualMusicLibrary vobj = MusicLib;
				// Fast forward acts only on the current collection. The argument is used only for
				// the null check, and a false result shows no dialog.
				if(vobj.CurrentTrackCollection != null )
				{
					ret = vobj.CurrentTrackCollection.FastForward();
				}
			}
			catch
			{
				ErrorLog.WriteErrorLog("FFに失敗しました。", this);
			}
			return ret;
		}

		/// <summary>
		/// TrackCollection.Rewindメソッド呼出＆エラー処理
		/// 現在のトラックコレクションに対して実行します。
		/// </summary>
		/// <param name="tracks">巻き戻し開始トラックコレクションオブジェクト</param>
		/// <returns>成功した場合はtrue</returns>
		public bool FastRewind(TrackCollection tracks)
		{
			bool ret = false;

			if(MusicLib == null || tracks == null)
			{
				return ret;
			}

			try
			{
				VirtualMusicLibrary vobj = MusicLib;
				// Rewind follows the same pattern as FastForward: it acts only on the current
				// collection and shows no dialog on failure.
				if(vobj.CurrentTrackCollection != null )
				{
					ret = vobj.CurrentTrackCollection.Rewind();
				}

			}
			catch
			{
				ErrorLog.WriteErrorLog("FRに失敗しました。", this);
			}
			return ret;
		}

		/// <summary>
		/// TrackCollection.ReleaseFF_FRメソッド呼出＆エラー処理
		/// 現在のトラックコレクションに対して実行します。
		/// </summary>
		/// <param name="tracks">Rewind/FastForward解除（通常再生中のみ）トラックコレクションオブジェクト</param>
		/// <returns>成功した場合はtrue</returns>
		public bool FastOff(TrackCollection tracks)
		{
			bool ret = false;

			if(MusicLib == null || tracks == null)
			{
				return ret;
			}

			try
			{
				VirtualMusicLibrary vobj = MusicLib;
				// Releasing fast forward or rewind also acts only on the current collection. It
				// returns false when no collection is current.
				if(vobj.CurrentTrackCollection != null )
				{
					ret = vobj.CurrentTrackCollection.ReleaseFF_FR();
				}
			}
			catch
			{
				ErrorLog.WriteErrorLog("FastOffに失敗しました。", this);
			}
			return ret;
		}

		/// <summary>
		/// TrackCollection.Seekメソッド呼出＆エラー処理
		/// 現在のトラックコレクションに対して実行します。
		/// </summary>
		/// <param name="distance">送り量ミリ秒</param>
		/// <param name="origin">送り方法</param>
		/// <returns>成功した場合はtrue</returns>
		public bool Seek(int distance, System.IO.SeekOrigin origin)
		{
			bool ret = false;

			// Seek takes no collection argument, so a current collection is required. Without one
			// the method returns false before the try block.
			if(MusicLib == null || MusicLib.CurrentTrackCollection == null)
			{
				return ret;
			}

			try
			{
				TrackCollection vobj = MusicLib.CurrentTrackCollection;
				// The distance is in milliseconds and is measured from the position named by
				// origin, as in System.IO.SeekOrigin.
				ret = vobj.Seek(distance,origin);
				// A failed seek shows no dialog and writes no log entry. Only the false return
				// value reports the failure.
				if (!ret)
				{
					ErrorCode lasterr = vobj.GetLastError();
				}
			}
			catch
			{
				ErrorLog.WriteErrorLog("Seekに失敗しました。", this);
			}

			return ret;
		}

		#endregion
	}
}
