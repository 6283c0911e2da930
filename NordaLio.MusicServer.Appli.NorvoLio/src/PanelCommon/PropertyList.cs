/*
 * Fills a two-column list view with label/value rows that describe one music server object, such
 * as a track, disc, playlist or web radio station. The constructor sets the view's colours,
 * columns and font and clears its rows. After that, each PropDataSet call clears the rows and
 * picks a branch by the object's class. Within that branch it adds one row through SetFringeData
 * for each property the object has. The private helpers turn codec, format, registration-type and
 * text-encoding values into resource strings, and msec2time formats millisecond values for web
 * radio programs.
 */
using System.Drawing;
using System.Timers;
using System.Text;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Library.McVirtualMan;
namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon
{
/// <summary>
/// プロパティ表示フリンジのコンテンツ
/// </summary>
	public class PropertyList
	{	
		//Listview
		private MnListView TrackView;

		/// <summary>
		/// Column widths in pixels, indexed by ListColumnID: 98 for the label column and 270 for
		/// the value column. They are read only by MakeColumn, which runs in the constructor, so
		/// changing them later does not resize columns already built.
		/// </summary>
		public int[] col_w = new int[]{98, 270};

/// <summary>
/// コンストラクタ
/// </summary>
/// <param name="list">TrackListViewと接続するMnListViewObject</param>
		public PropertyList(MnListView list)
		{
			// Every other method in the class reads or writes this view through this field.
			TrackView=list;

			// Sets one colour per ColSetID state; the selected state and STATUS1 share the same
			// yellow.
			TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
			TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW ;
			TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;
	
			// Columns are built before the rows are cleared and the font is set; MakeColumn clears
			// any existing columns first, so calling it again cannot leave duplicates.
			MakeColumn();

			// Resetting AllLine together with clearing items is the same pair of steps used by
			// InitData and PropDataSet, so the view starts with no rows.
			TrackView.AllLine = 0;
			TrackView.items.Clear();
			FontFamily fontFamily = new FontFamily("Arial");
			// GraphicsUnit.Pixel makes 12 a pixel height rather than a point size.
			TrackView.Font = new Font(fontFamily, 12, FontStyle.Regular, GraphicsUnit.Pixel);
		}


/// <summary>
/// 見出しとして使用するカラム情報を作成
/// </summary>
		private void MakeColumn()
		{
			// Removes columns left over from a previous call so that the two Add calls below leave
			// exactly two columns.
			if(TrackView.columns.Count>0)
			{
				TrackView.columns.Clear();
			}
			MnListView.MNColumn column;

			Color[][] color,subcol;

			// Three colour pairs, one for each of the column's colour slots 0 to 2; the value
			// column below gets the same values from subcol.
			color = new Color[3][]
			{ 
				new Color[2]{Color.Transparent,ColDef.DLG_Title_BLACK},
				new Color[2]{Color.Transparent,ColDef.DLG_Title_BLACK},
				new Color[2]{Color.Transparent,ColDef.DLG_Title_BLACK}
			};
			subcol = new Color[3][]
			{ 
				new Color[2]{Color.Transparent,ColDef.DLG_Title_BLACK},
				new Color[2]{Color.Transparent,ColDef.DLG_Title_BLACK},
				new Color[2]{Color.Transparent,ColDef.DLG_Title_BLACK}
			};

			// The label column uses col_w[PROPNAME], which is 98 unless col_w was changed before
			// construction.
			column = new MnListView.MNColumn(col_w[(int)ListColumnID.PROPNAME]);

			column.colors[0].AddRange(color[0]);
			column.colors[1].AddRange(color[1]);
			column.colors[2].AddRange(color[2]);
			// Far alignment right-aligns the labels, so they end next to the value column.
			column.h_Alignment = MnListView.SubItem_Alignment.Far;
			column.attribute[2] = true;
			TrackView.columns.Add(column);

			// The value column uses col_w[PROPERTY] (270) and a left margin of 9, which keeps its
			// text off the edge of the label column.
			column = new MnListView.MNColumn(col_w[(int)ListColumnID.PROPERTY]);
			column.attribute[1] = false;
			column.colors[0].AddRange(subcol[0]);
			column.colors[1].AddRange(subcol[1]);
			column.colors[2].AddRange(subcol[2]);
			column.LeftMargin=9;
			column.attribute[2] = true;
			TrackView.columns.Add(column);

		}

/// <summary>
/// MnListViewを初期化して見出し行のみに整える
/// </summary>
		public void InitData()
		{
//アイテムにデータをセット
			TrackView.AllLine = 0;
			// Leaves the columns in place and removes only the rows.
			TrackView.items.Clear();
		}
/// <summary>
/// MnListViewに出したい行の分だけデータをセットする
/// </summary>
/// <param name="item">プロパティ対象のMusicServer内アイテム情報</param>
		public void PropDataSet(ObjectItem item)
		{
			// Clears the rows first, so the view shows only the object passed in and never rows
			// from an earlier call.
			TrackView.AllLine = 0;
			TrackView.items.Clear();
			int x;

			// Only the classes tested in this chain add rows; an object of any other class leaves
			// the list empty. Inside each branch, a property that IsNull reports as absent adds no
			// row, so the number of rows varies per object.
			if (item.ClassID == ObjectClass.Track)
			{	//object_class=itm:track

				if (!item.IsNull(Property.Title1))
				{//title1の有無で分岐
					SetFringeData("Prop_TrackName", item.Title1);
				}
				if (!item.IsNull(Property.DiscName))
				{
					SetFringeData("Prop_AlbumName", item.DiscName);
				}
				if (!item.IsNull(Property.Artist1))
				{
					SetFringeData("Prop_ArtistName", item.Artist1);
				}
				if (!item.IsNull(Property.Duration))
				{
					// Duration is split as whole seconds, for example 245 gives "04'05\"". The 00
					// format pads to two digits but does not cut extra ones, so 6000 gives
					// "100'00\"".
					x = item.Duration;
					string prop_time = string.Format("{0:00}'{1:00}\"", x / 60, x % 60);

					SetFringeData("Prop_Time", prop_time);// [分]:[秒]
				}
				if (!item.IsNull(Property.Genre))
				{
					SetFringeData("Prop_GenreName", item.Genre);
				}
				if (!item.IsNull(Property.FilePath))
				{
					SetFringeData("Prop_FilePath", item.FilePath);
				}
				if (!item.IsNull(Property.CreateDate))
				{
					SetFringeData("Prop_RegistDate", item.CreateDate.ToString());
				}
				if (!item.IsNull(Property.Format))
				{
					// GetFormatString returns an empty string for a value it does not list, and
					// the row is still added with an empty value.
					string str=GetFormatString((Format)item.Format);
					
					SetFringeData("Prop_Format", str);
				}
				if (!item.IsNull(Property.ReleaseDate))
				{
					SetFringeData("Prop_ReleaseDate", item.ReleaseDate.ToString());
				}
				if (!item.IsNull(Property.Composer))
				{
					SetFringeData("Prop_Composer", item.Composer);
				}
				// copyrights
				if (!item.IsNull(Property.Copyright))
				{
					SetFringeData("Prop_Copyright", item.Copyright);
				}
				if (!item.IsNull(Property.URL))
				{//オブジェクト参照
					SetFringeData("Prop_URL", item.URL);
				}
				if (!item.IsNull(Property.ModifiedDate))
				{
					SetFringeData("Prop_ModifiedDate", item.ModifiedDate.ToString());
				}
				if (!item.IsNull(Property.Codec))
				{
					// GetCodecString looks only at the low 16 bits of this value.
					string str = GetCodecString((uint)item.Codec);

						SetFringeData("Prop_Codec", str);
				}
				if (!item.IsNull(Property.Bitrate))
				{
					SetFringeData("Porp_Bitrate", item.Bitrate.ToString());
				}
				if (!item.IsNull(Property.PCMSize))
				{
					SetFringeData("Prop_PCMSize", item.PCMSize.ToString());
				}
				if (item.ClassID == ObjectClass.Track && !item.IsNull(Property.PlayCount))
				{
					SetFringeData("Prop_PlayCount", item.PlayCount.ToString());
				}
				if (!item.IsNull(Property.RegistMeans))
				{
					// A RegistType value that GetRegisterType does not list gives an empty value
					// string, but the row is still added.
					string str = GetRegisterType(item.RegistMeans);
					SetFringeData("Prop_RegisterType", str);

				}
			}
			else if (item.ClassID == ObjectClass.ImportDisc)
			{
				if (!item.IsNull(Property.Title1))
				{//title1の有無で分岐
					SetFringeData("Prop_TrackName", item.Title1);
				}

				if (!item.IsNull(Property.Duration))
				{
					x = item.Duration;
					string prop_time = string.Format("{0:00}'{1:00}\"", x / 60, x % 60);

					SetFringeData("Prop_Time", prop_time);// [分]:[秒]
				}
				// The track count row is added even when ChildCount is 0, unlike the property rows
				// above, which depend on IsNull.
				x = item.ChildCount;
				SetFringeData("Prop_TrackNumber", x.ToString());
				if (!item.IsNull(Property.CreateDate))
				{
					SetFringeData("Prop_RegistDate", item.CreateDate.ToString());
				}

			}
			else if (item.ClassID == ObjectClass.Disc)
			{
				if (!item.IsNull(Property.Title1))
				{//title1の有無で分岐
					SetFringeData("Prop_TrackName", item.Title1);
				}

				if (!item.IsNull(Property.Duration))
				{
					x = item.Duration;
					string prop_time = string.Format("{0:00}'{1:00}\"", x / 60, x % 60);

					SetFringeData("Prop_Time", prop_time);// [分]:[秒]
				}
				x = item.ChildCount;
				SetFringeData("Prop_TrackNumber", x.ToString());
				if (!item.IsNull(Property.CreateDate))
				{
					SetFringeData("Prop_RegistDate", item.CreateDate.ToString());
				}

			}
			else if (item.ClassID == ObjectClass.Artist || item.ClassID == ObjectClass.Genre)
			{
				if (!item.IsNull(Property.Title1))
				{//title1の有無で分岐
					SetFringeData("Prop_TrackName", item.Title1);
				}

				if (!item.IsNull(Property.Duration))
				{
					x = item.Duration;
					string prop_time = string.Format("{0:00}'{1:00}\"", x / 60, x % 60);

					SetFringeData("Prop_Time", prop_time);// [分]:[秒]
				}
				// Artist and Genre take the count from ChildItems.Count, while the disc and
				// playlist branches use ChildCount.
				x = item.ChildItems.Count;
				SetFringeData("Prop_TrackNumber", x.ToString());

			}
            //プレイリスト作成
			else if (item.ClassID == ObjectClass.NormalPlayList || item.ClassID == ObjectClass.PlayList)
			{
				if (!item.IsNull(Property.Title1))
				{//title1の有無で分岐
					// Playlists use their own label keys for the name and the total track count
					// instead of the track-name labels.
					SetFringeData("Prop_Plistname", item.Title1);
				}

				if (!item.IsNull(Property.Duration))
				{
					x = item.Duration;
					string prop_time = string.Format("{0:00}'{1:00}\"", x / 60, x % 60);

					SetFringeData("Prop_Time", prop_time);// [分]:[秒]
				}
				x = item.ChildCount;
				SetFringeData("Prop_TotalTrack", x.ToString());
				if (!item.IsNull(Property.CreateDate))
				{
					SetFringeData("Prop_RegistDate", item.CreateDate.ToString());
				}

			}
			//プレイリストアイテム用プロパティ作成
			else if (item.ClassID == ObjectClass.FavoritePlayList)
			{
				if (!item.IsNull(Property.Title1))
				{//title1の有無で分岐
					SetFringeData("Prop_Plistname", item.Title1);
				}

				if (!item.IsNull(Property.Duration))
				{
					x = item.Duration;
					string prop_time = string.Format("{0:00}'{1:00}\"", x / 60, x % 60);

					SetFringeData("Prop_Time", prop_time);// [分]:[秒]
				}
				x = item.ChildCount;
				SetFringeData("Prop_TotalTrack", x.ToString());
				if (!item.IsNull(Property.CreateDate))
				{
					SetFringeData("Prop_RegistDate", item.CreateDate.ToString());
				}
			}
            // bookmark
            else if (item.ClassID == ObjectClass.SmartPlayList)
            {
                if (!item.IsNull(Property.Title1))
                {//title1の有無で分岐
                    SetFringeData("Prop_TrackName", item.Title1);
                }
                if (!item.IsNull(Property.CreateDate))
                {
                    SetFringeData("Prop_RegistDate", item.CreateDate.ToString());
                }
                x = item.ChildCount;
                // The child count here is shown under the PlaylistNumber label rather than a
                // track-count label.
                SetFringeData("Prop_PlaylistNumber", x.ToString());
            }
            //web
			else if (item.ClassID == ObjectClass.Station)
			{//コンテナ
				if (!item.IsNull(Property.Title1))
				{//title1の有無で分岐
					// Stations use the WebRadio_ label keys; their encoding row goes through
					// GetEncodingString.
					SetFringeData("WebRadio_Station", item.Title1);
				}
			
				if (!item.IsNull(Property.URL))
				{//オブジェクト参照
					SetFringeData("WebRadio_URL", item.URL);
				}
				if (!item.IsNull(Property.TextEncode))
				{
					SetFringeData("WebRadio_Encode", GetEncodingString(item.TextEncode)); 
				}		

			}
			else if (item.ClassID == ObjectClass.Program)
			{//アイテム
				if (!item.IsNull(Property.Title1))
				{//title1の有無で分岐
					SetFringeData("WebRadio_Title", item.Title1);
				}
				if (!item.IsNull(Property.Author))
				{
					// Author, REF, Starttime, WMFDuration and the bitrate shown below are read
					// through a cast to Program, so this branch relies on Program-class objects
					// being of that type.
					SetFringeData("WebRadio_Author", ((Program)item).Author.ToString());
				}
				if (!item.IsNull(Property.Copyright))
				{
					SetFringeData("WebRadio_Copyright", item.Copyright);
				}
				if (!item.IsNull(Property.REF))
				{
					SetFringeData("WebRadio_Ref", ((Program)item).REF.ToString());
				}
			
				if (!item.IsNull(Property.Starttime))
				{
					string strtime;
					long x_Start = ((Program)item).Starttime;
				
					// 60000000 ms is 1000 minutes. From that value up, a fixed resource text is
					// shown instead of msec2time, whose three-digit minute padding covers up to
					// 999:59 (59999999 ms).
					if(x_Start >= 60000000L)
					{
						strtime = MnResource.GetString("WebRadio_OverTime6000000");
					}else
					{
						strtime = msec2time(x_Start);
					}
					SetFringeData("WebRadio_Start_Time", strtime);
				}
				if (!item.IsNull(Property.Duration))
				{
					string strtime;
					// The row is controlled by Property.Duration but shows WMFDuration in
					// milliseconds. Values of zero or below show the same fixed text as values of
					// 1000 minutes or more.
					long x_Duration = ((Program)item).WMFDuration;
					if (x_Duration >= 60000000L)
					{//1000分以上
						strtime = MnResource.GetString("WebRadio_OverTime6000000");
					}else if(x_Duration <= 0)
					{//オーバレンジorCantSeek(ライブ)の時
						strtime = MnResource.GetString("WebRadio_OverTime6000000");
					}else{
						strtime = msec2time(x_Duration);
					}
					SetFringeData("WebRadio_Duration_Time", strtime);
				}
				if (!item.IsNull(Property.Bitrate))
				{
					// The bitrate is shown as its plain number followed by "bps", with no scaling.
					SetFringeData("WebRadio_Bit_rate",((Program)item).Bitrate.ToString() + "bps"); 
				}
			}
		}


		/// <summary>
		/// ミリ秒を[分]:[秒]の文字列に変換する
		/// </summary>
		/// <param name="msec">tim(msec)</param>
		/// <returns>[分]:[秒]の文字列</returns>
		public string msec2time(long msec)
		{
			long l_sec = 0;
			long l_min = 0;
			// Integer division drops the leftover milliseconds. For example, 125500 ms becomes 125
			// s, which is 2 minutes with 5 seconds left, and is returned as "002:05".
			l_sec = msec/1000;//分秒変換
			l_min  = l_sec/60;
			l_sec -= l_min*60;

			// Minutes are padded to at least three digits and seconds to two, so the result has
			// the form mmm:ss while minutes stay below 1000.
			return l_min.ToString().PadLeft(3, '0') + ":" + l_sec.ToString().PadLeft(2, '0');
			
		}
		private string GetEncodingString(AsxEncoding encoding)
		{
			// An AsxEncoding value not listed below returns this literal "Default" instead of the
			// resource text used for AsxEncoding.Default.
			string strEncoding = "Default";
			switch( encoding )
				{
 				case AsxEncoding.Default:
					strEncoding = MnResource.GetString("WebRadio_TextEncodingDefault");
					break;
				case AsxEncoding.UTF7:
					strEncoding = MnResource.GetString("WebRadio_TextEncodingUTF7");
					break;
				case AsxEncoding.UTF8:
					strEncoding = MnResource.GetString("WebRadio_TextEncodingUTF8");
					break;
				case AsxEncoding.Unicode:
					strEncoding = MnResource.GetString("WebRadio_TextEncodingUnicode");
					break;
				case AsxEncoding.Windows1252:
					strEncoding = MnResource.GetString("WebRadio_TextEncodingWindows1252");
					break;
				case AsxEncoding.ASCII:
					strEncoding = MnResource.GetString("WebRadio_TextEncodingASCII");
					break;
				}
			return strEncoding;
		}

		/// <summary>
		/// Adds one row with two string subitems. The first is the text that MnResource returns for
		/// the key in fringe, and the second is the data string as given.
		/// </summary>
		private void SetFringeData(string fringe, string data)
		{
			int x;
			string qstring;
			x = TrackView.items.Add(new MnListView.MNListItem());//ここは必ず新規
			// The data field is set from the count taken after the Add, so it is one-based: the
			// first row added after a clear gets 1, the second gets 2.
			TrackView.items[x].data = TrackView.items.Count;//データの添え字
			qstring=MnResource.GetString(fringe);
			TrackView.items[x].subitems.Add(new MnListView.MNLD_String(qstring, null));
			TrackView.items[x].subitems.Add(new MnListView.MNLD_String(data, null));

		}
	
		private string GetCodecString(uint type)    // DATATYPEを渡してStringを得る  
			{
				// Only the low 16 bits pick the codec name, so values that differ only in their
				// upper 16 bits show the same name.
				int bitmask  = (int)type & 0xFFFF;  

				string str;
				switch ((Codec)bitmask)
				{
				case Codec.ATRAC3:      // ATRAC3
					str = MnResource.GetString("Prop_CodecAtrack3");
					break;
				case Codec.ATRAC3plus:     // ATRAC3Plus
					str = MnResource.GetString("Prop_CodecAtrack3Plus");
					break;
				// The three lossless variants share one label, and the AAC-LC and AAC cases below
				// also share one.
				case Codec.AdvancedLossless: // ATRAC Lossless
				case Codec.AdvancedLosslessAT3:
				case Codec.AdvancedLosslessAT3plus:
					str = MnResource.GetString("Prop_CodecATLossless");
					break;
				case Codec.MPEG1L3:      // MP3と思われる
					str = MnResource.GetString("Prop_CodecMP3");
					break;
				case Codec.WMF:      // WMAと思われる
					str = MnResource.GetString("Prop_CodecWMA");
					break;
				case Codec.PCM:	       // PCMと思われる
					str = MnResource.GetString("Prop_CodecPCM");
					break;
				case Codec.None:
					str = MnResource.GetString("Prop_CodecNone");
					break;
				case Codec.AACLC:   // AAC-LC
				case Codec.AAC:
					str = MnResource.GetString("Prop_CodecAAC");
					break;
				case Codec.WMALossless:    // WMA Lossless
					str = MnResource.GetString("Prop_CodecWMALossless");
					break;
				// Unlisted codec values show the same text as Codec.None.
				default:
					str = MnResource.GetString("Prop_CodecNone");
					break;
				}

				return str;
			}


		private string GetFormatString(Format formatn)  // formatを解析してStringを得る
		{
			// Starts as an empty string, and that is what is returned when formatn matches none of
			// the cases.
			string str = "";
			switch(formatn)
			{
				case Format.ATP:          //  4
					str = MnResource.GetString("PropFormat_ATP");
					break;
				case Format.LiquidAudio:         //  8195
					str = MnResource.GetString("PropFormat_Liquid");
					break;
				case Format.MediaDirect:        //  8194
					str = MnResource.GetString("PropFormat_Media");
					break;
				case Format.MemoryStickAudio:     //  2
					str = MnResource.GetString("PropFormat_MSAudio");
					break;
				case Format.MemoryStickVoice:     //  3
					str = MnResource.GetString("PropFormat_MSVoice");
					break;
				case Format.MP3:          //  4097
					str = MnResource.GetString("PropFormat_MP3");
					break;
				case Format.MQT:			//  5
					str = MnResource.GetString("PropFormat_MQT");
					break;
				case Format.OMA:          //  6
					str = MnResource.GetString("PropFormat_OMA");
					break;
				case Format.OpenMG:       //  1
					str = MnResource.GetString("PropFormat_OpenMG");
					break;
				case Format.Raw:            //  0
					str = MnResource.GetString("PropFormat_Raw");
					break;
				case Format.Real:           //  8196
					str = MnResource.GetString("PropFormat_Real");
					break;
				case Format.WAV:          //  4098
					str = MnResource.GetString("PropFormat_WAV");
					break;
				case Format.WindowsMedia:           // 8193
					str = MnResource.GetString("PropFormat_WM");
					break;
				case Format.MPEG4Audio:         // 8197
					str = MnResource.GetString("PropFormat_MPEG4A");
					break;
			}
			return str;
		}

		/// <summary>
		/// Maps the four listed RegistType values to resource text; any other value returns an
		/// empty string.
		/// </summary>
		private string GetRegisterType(RegistType type)  // 登録種別を解析してStringを得る
		{
			string rtnString = "";
			switch(type)
			{
				case RegistType.Unknown:
					rtnString = MnResource.GetString("RegisterType_Unknown");
					break;
				case RegistType.CDRip:
					rtnString = MnResource.GetString("RegisterType_CD");
					break;
				case RegistType.AutoImport:
					rtnString = MnResource.GetString("RegisterType_AutoImport");
					break;
				case RegistType.ManualImport:
					rtnString = MnResource.GetString("RegisterType_ManualImport");
					break;
			}
			return rtnString;
		}


		/// <summary>
		/// プロパティ表示フリンジのリストのカラムを定義しています
		/// </summary>
		public enum ListColumnID
		{
			/// <summary>
			/// プロパティ区分行（左側）
			/// </summary>
			PROPNAME,
			/// <summary>
			/// データ行（右側）
			/// </summary>
			PROPERTY,
			/// <summary>
			/// カラム数
			/// </summary>
			NUM
		}

		/// <summary>
		/// Holds a slot number and a position number as a pair of ints set by the constructor; no
		/// other method in this class uses it.
		/// </summary>
		private struct LineData	//項目をクリックして遷移する情報を入れる
		{
			public int slotNo;//どのスロットを表示するならここを編集　再生中の画面にて0
			//					0:title 1:Genre 2:Artist 3:Album 4:Artist(album list) 5:Albm(Track list)
			public int posNo;// 0 _colItem 1 _colItem.childItems[0] 
			//                         _colitem._childItems[posNo]._metaData.P_TITLE1
			

			public LineData(int s, int p)
				{
				slotNo = s;
				posNo = p;
				}

		}

	}
}
