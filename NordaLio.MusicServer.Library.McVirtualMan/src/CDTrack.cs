/*
 * Represents one audio track of a disc on top of ObjectCD. It reads the track's live position,
 * play state and start and end offsets from the PCCD device object, and its number from PTrackNo.
 * Each device query is wrapped so that a missing device or a thrown call yields a fallback value
 * instead of an exception: 0 for the current track and -1 for an address.
 */
using System;

using System.Collections;					// ArrayList, Hashtable
using System.Runtime.InteropServices;		// for DllImport
using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// ObjectCDクラスのオーディオ専用クラス。
	/// </summary>
	public class CDTrack : ObjectCD
	{
		internal CDTrack(McOmgWrapperLib.OmwPCCD ppv, DiscTextInfo textInfo) : base(ppv, textInfo)
		{
		}

		public bool IsCurrent
		{
			get
			{
				// Stays 0 when PCCD is null or GetCurrentTrack throws, so in that case only a
				// track whose TrackNo is 0 reports as current.
				int CurrentTrack = 0;
				bool flgStatus = false;
				if (PCCD != null)
				{
					try
					{
						CurrentTrack = PCCD.GetCurrentTrack();
					}
					catch (Exception)
					{
					}
				}
				if (CurrentTrack == TrackNo)
				{
					flgStatus = true;
				}
				return flgStatus;
			}
		}

		public PlayStatus Status
		{
			get
			{
				int CurrentTrack = 0;
				PlayStatus status = PlayStatus.Stopped;
				if (PCCD != null)
				{
					try
					{
						CurrentTrack = PCCD.GetCurrentTrack();
					}
					catch (Exception)
					{
					}
				}
				// Only the track the device is currently on reads a device state; every other
				// track reports Stopped.
				if (CurrentTrack == TrackNo)
				{
					status = (PlayStatus)PCCD.GetState();
					if (status == PlayStatus.Stopped)
					{	// IOmwPCCD_GetStateでStopが返ったってことはトラックが終了したってこと
						status = PlayStatus.AMSStop;
					}
				}
				return status;
			}
		}

		internal CDDBInfo CDDB
		{
			get { return PCddb; }
			set { PCddb = value; }
		}

		/// <summary>
		/// このクラスが示すトラック番号を取得／設定する。
		/// </summary>
		public int TrackNo
		{
			get { return PTrackNo; }
			set { PTrackNo = value; }
		}

		/// <summary>
		/// このクラスが示すトラックの開始アドレスを取得する。
		/// </summary>
		internal int StartAddress
		{
			get
			{
				// Stays -1 when there is no device or the property call throws, so callers can
				// tell a missing address from a real one.
				int mmAddress = -1;
				if (PCCD != null)
				{
					try
					{
						mmAddress = (int)PCCD.GetProperty(PTrackNo, (int)ContainerProperty.ContainerStartOffset);
					}
					catch (Exception)
					{
					}
				}
				return mmAddress;
			}
		}
		/// <summary>
		/// このクラスが示すトラックの終了アドレスを取得する。
		/// </summary>
		internal int EndAddress
		{
			get
			{
				int mmAddress = -1;
				if (PCCD != null)
				{
					try
					{
						mmAddress = (int)PCCD.GetProperty(PTrackNo, (int)ContainerProperty.ContainerEndOffset);
					}
					catch (Exception)
					{
					}
				}
				return mmAddress;
			}
		}

		/// <summary>
		/// CDTextInfoオブジェクトを取得／設定する。
		/// </summary>
		internal DiscTextInfo TextInfo
		{
			get { return PTextInfo; }
			// The field is assigned before ChangeTextInfo runs, so that call sees the new text
			// info.
			set
			{
				PTextInfo = value;
				ChangeTextInfo();
			}
		}
	}
}
