/*
 * Fills a caller-supplied MnListView with a two-column listing of one track's properties, with
 * names on the left and values on the right. The constructor takes over the list. It sets the row
 * colors, builds the two columns from col_w, empties the rows and sets the font. PropDataSet then
 * clears the rows again and adds one row for each property that has a value, in a fixed order.
 * Labels come from MnResource. Numeric format and codec codes are turned into resource text by two
 * lookup helpers before the row is added through SetFringeData.
 */
using System.Drawing;
using System.Collections.Generic;

using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport
{
    /// <summary>
    /// リストコントロール用のアイテムセットクラス
    /// </summary>
    public class PropertyList
    {
        /// <summary>
        /// リスト情報列挙
        /// </summary>
        public enum ListColumnID
        {
            /// <summary>
            /// プロパティ名
            /// </summary>
            PROPNAME,
            /// <summary>
            /// プロパティ値
            /// </summary>
            PROPERTY,
            /// <summary>
            /// 保持カラム数
            /// </summary>
            NUM
        }

        /// <summary>
        /// 表示列挙
        /// </summary>
        private struct LineData
        {
            public int slotNo;
            public int posNo;

            public LineData(int s, int p)
            {
                slotNo = s;
                posNo = p;
            }
        }

        //==============================メンバー変数==============================================
        private MnListView TrackView;

        /// <summary>
        /// Pixel widths indexed by ListColumnID: 98 for the label column and 270 for the value
        /// column. They are public, but they are read only when MakeColumn runs from the
        /// constructor, so a later change does not resize existing columns.
        /// </summary>
        public int[] col_w = {98, 270 };

        //==============================ユーザーメソッド==========================================

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PropertyList(MnListView list)
        {
            // The control is held by reference. Colors, columns, rows and font written below
            // replace whatever the caller's list held before.
            TrackView = list;
            {
                //--- 列情報作成
                //カラム0:アドレス
                TrackView.colors[(int)MnListView.ColSetID.NORMAL] = ColDef.PANEL_DOWNBACK;
                // Selected rows and rows in the STATUS1 state get the same yellow, so the two
                // states look alike in this list.
                TrackView.colors[(int)MnListView.ColSetID.SELECT] = ColDef.SELECT_YELLOW;
                TrackView.colors[(int)MnListView.ColSetID.STATUS1] = ColDef.SELECT_YELLOW;
                //<---
                MakeColumn();

                // The list starts blank until PropDataSet fills it. AllLine is reset together with
                // the item list here, in InitData and in PropDataSet.
                TrackView.AllLine = 0;
                TrackView.items.Clear();

                //図鑑情報のフォント設定
                FontFamily font = new FontFamily("Arial"); //フォント種類名設定
                // Size 12 with GraphicsUnit.Pixel fixes the text height in pixels rather than
                // points.
                TrackView.Font = new Font(font, 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// 列情報作成
        /// </summary>
        private void MakeColumn()
        {
            // Clearing first means MakeColumn always leaves exactly two columns, even when the
            // list already had columns.
            if (TrackView.columns.Count > 0) TrackView.columns.Clear();

            // Both palettes hold the same color pair in each of their three entries. One entry
            // feeds each of a column's three color lists, so the label and value columns use
            // identical colors.
            Color[][] _Address_nori = new Color[3][] {
				new Color[]{Color.Transparent, ColDef.DLG_Title_BLACK },
				new Color[]{Color.Transparent, ColDef.DLG_Title_BLACK },
				new Color[]{Color.Transparent, ColDef.DLG_Title_BLACK }};

            Color[][] _Address_Num = new Color[3][] {
				new Color[]{Color.Transparent, ColDef.DLG_Title_BLACK },
				new Color[]{Color.Transparent, ColDef.DLG_Title_BLACK },
				new Color[]{Color.Transparent, ColDef.DLG_Title_BLACK }};

            // デフォルトカラムのセット.
            MnListView.MNColumn c = new MnListView.MNColumn(col_w[(int)ListColumnID.PROPNAME]);
            // The first column is sized from col_w[PROPNAME] and holds the property labels. It is
            // right-aligned so the labels end next to the values beside them.
            c.colors[0].AddRange(_Address_Num[0]);
            c.colors[1].AddRange(_Address_Num[1]);
            c.colors[2].AddRange(_Address_Num[2]);
            c.h_Alignment = MnListView.SubItem_Alignment.Far; //右寄り
            c.attribute[2] = true; //表示オーバー時に「…」表示する
            TrackView.columns.Add(c);

            // The second column holds the values. attribute[1] is set to false only on this
            // column, and LeftMargin 9 puts a gap between the right-aligned labels and the value
            // text.
            c = new MnListView.MNColumn(col_w[(int)ListColumnID.PROPERTY]);
            c.attribute[1] = false;
            c.colors[0].AddRange(_Address_nori[0]);
            c.colors[1].AddRange(_Address_nori[1]);
            c.colors[2].AddRange(_Address_nori[2]);
            c.LeftMargin = 9;
            c.attribute[2] = true; //表示オーバー時に「…」表示する
            TrackView.columns.Add(c);
        }


        /// <summary>
        /// 行情報とチェック情報の初期化
        /// </summary>
        public void InitData()
        {
            //行情報をクリアする
            TrackView.AllLine = 0;
            // Only rows are dropped. The columns, colors and font set by the constructor stay, so
            // PropDataSet can refill the same layout.
            TrackView.items.Clear();
        }

        /// <summary>
        /// Property情報をセットする
        /// </summary>
        public void PropDataSet(
           string trackname/* "TrackName" */,
            string albumname/* "Albumname" */,
            string artist/* "Artist" */,
            string genre/* "Genre" */,
            string trackno/* "OriginalTrackNo" */,
            string time/* "Duration" */,
            int format/* format eFormat */,
            int bit/* bitrate eRmbBitRate */,
            int codec/* codec eStraoCodec */,
            string composer,
            int filesize/* byte数 */,
            string copyright,
            int pcm,
            string release)
        {

            //行情報をクリアする
            TrackView.AllLine = 0;
            // The list is emptied first, so each call replaces the previous track's rows instead
            // of appending to them.
            TrackView.items.Clear();

            // Each block fetches a localized label, then adds a row only when the value is
            // present. Absent means null for strings, "-1" for the track number and duration, -1
            // for bitrate, file size and PCM, and 0 for format and codec. Empty strings are
            // dropped later by SetFringeData, so the rows keep this order with no gaps.
            string fringe = MnResource.GetString("FileManualProp_Trackname");
            if (trackname != null) SetFringeData(fringe, trackname);

            fringe = MnResource.GetString("FileManualProp_Discname");
            if (albumname != null) SetFringeData(fringe, albumname);

            fringe = MnResource.GetString("FileManualProp_Artist");
            if (artist != null) SetFringeData(fringe, artist);

            fringe = MnResource.GetString("FileManualProp_Genre");
            if (genre != null) SetFringeData(fringe, genre);

            fringe = MnResource.GetString("FileManualProp_OriginalTrackNo");
            if (trackno != null && trackno != "-1") SetFringeData(fringe, trackno);

            fringe = MnResource.GetString("FileManualProp_Duration");
            // Only "-1" is tested here. A null duration still reaches SetFringeData, which
            // discards it.
            if (time != "-1") SetFringeData(fringe, time);

            fringe = MnResource.GetString("FileManualProp_Format");
            if (format != 0)
            {
                // A format code with no matching case yields an empty string, which SetFringeData
                // skips, so an unknown format adds no row.
                string str = GetFormatString((Format)format);
                SetFringeData(fringe, str);
            }

            fringe = MnResource.GetString("FileManualProp_Bitrate");
            // The bitrate is shown as a plain integer with no unit added, for example 128 becomes
            // "128".
            if (bit != -1) SetFringeData(fringe, bit.ToString());

            fringe = MnResource.GetString("FileManualProp_Codec");
            if (codec != 0)
            {
                // The codec is cast to uint so GetCodecString can mask it. A negative int keeps
                // its bit pattern: -1 becomes 0xFFFFFFFF and masks to 0xFFFF.
                string str2 = GetCodecString((uint)codec);
                SetFringeData(fringe, str2);
            }

            fringe = MnResource.GetString("FileManualProp_Composer");
            if (composer != null) SetFringeData(fringe, composer);

            fringe = MnResource.GetString("FileManualProp_FileSize");
            // The file size is shown as a raw byte count without group separators, for example
            // 3145728 stays "3145728".
            if (filesize != -1) SetFringeData(fringe, filesize.ToString());

            fringe = MnResource.GetString("FileManualProp_Copyright");
            if (copyright != null) SetFringeData(fringe, copyright);

            fringe = MnResource.GetString("FileManualProp_PCMSize");
            if (pcm != -1) SetFringeData(fringe, pcm.ToString());

            fringe = MnResource.GetString("FileManualProp_Releasedate");
            if (release != null) SetFringeData(fringe, release);
        }

        /// <summary>
        /// リストに１行追加
        /// </summary>
        private void SetFringeData(string fringe, string data)
        {
            // Null and empty values are both rejected, so callers can pass either and get no row.
            if (data == "" || data == null) return;

            //listview表示1行分追加
            int newindex = TrackView.items.Add(new MnListView.MNListItem());
            // data is set to the count after the add, so row tags are 1-based: the first row gets
            // 1, the second 2, and so on.
            TrackView.items[newindex].data = TrackView.items.Count;
            // Subitems are added in column order, so the label lands in the first column and the
            // value in the second. The second MNLD_String argument is null in both.
            TrackView.items[newindex].subitems.Add(new MnListView.MNLD_String(fringe, (string)null));
            TrackView.items[newindex].subitems.Add(new MnListView.MNLD_String(data, (string)null));
        }

        private string GetCodecString(uint type)
        {
            string _Codec = "";
            // Only the low 16 bits choose the case. For example, 0x00020005 and 0x00000005 both
            // mask to 5 and reach the same label.
            int _CodecType = (int)(type & 0xffff);
            switch (_CodecType)
            {
                case (int)Codec.ATRAC3:
                    _Codec = MnResource.GetString("Prop_CodecAtrack3");
                    break;
                case (int)Codec.ATRAC3plus:
                    _Codec = MnResource.GetString("Prop_CodecAtrack3Plus");
                    break;
                // ALAC and the two Advanced Lossless variants share one label, as do AAC and AACLC
                // below.
                case (int)Codec.ALAC:
                case (int)Codec.AdvancedLosslessAT3:
                case (int)Codec.AdvancedLosslessAT3plus:
                    _Codec = MnResource.GetString("Prop_CodecATLossless");
                    break;
                case (int)Codec.MPEG1L3:
                    _Codec = MnResource.GetString("Prop_CodecMP3");
                    break;
                case (int)Codec.WMF:
                    _Codec = MnResource.GetString("Prop_CodecWMA");
                    break;
                case (int)Codec.PCM:
                    _Codec = MnResource.GetString("Prop_CodecPCM");
                    break;
                case (int)Codec.None:
                    _Codec = MnResource.GetString("Prop_CodecNone");
                    break;
                case (int)Codec.AAC:
                case (int)Codec.AACLC:
                    _Codec = MnResource.GetString("Prop_CodecAAC");
                    break;
                case (int)Codec.WMALossless:
                    _Codec = MnResource.GetString("Prop_CodecWMALossless");
                    break;
                // Unrecognized codes fall back to the same text as Codec.None, so a nonzero
                // unknown codec still adds a row.
                default:
                    _Codec = MnResource.GetString("Prop_CodecNone");
                    break;
            }
            return _Codec;
        }

        private string GetFormatString(Format formatn)
        {
            // str starts empty and is returned unchanged when no case matches. That empty result
            // is what keeps unknown formats out of the list in PropDataSet.
            string str = "";
            switch (formatn)
            {
                case Format.ATP:
                    str = MnResource.GetString("PropFormat_ATP");
                    return str;

                case Format.LiquidAudio:
                    str = MnResource.GetString("PropFormat_Liquid");
                    return str;

                case Format.MediaDirect:
                    str = MnResource.GetString("PropFormat_Media");
                    return str;

                case Format.MemoryStickAudio:
                    str = MnResource.GetString("PropFormat_MSAudio");
                    return str;

                case Format.MemoryStickVoice:
                    str = MnResource.GetString("PropFormat_MSVoice");
                    return str;

                case Format.MP3:
                    str = MnResource.GetString("PropFormat_MP3");
                    return str;

                case Format.MQT:
                    str = MnResource.GetString("PropFormat_MQT");
                    return str;

                case Format.OMA:
                    str = MnResource.GetString("PropFormat_OMA");
                    return str;

                case Format.OpenMG:
                    str = MnResource.GetString("PropFormat_OpenMG");
                    return str;

                case Format.Raw:
                    str = MnResource.GetString("PropFormat_Raw");
                    return str;

                case Format.Real:
                    str = MnResource.GetString("PropFormat_Real");
                    return str;

                case Format.WAV:
                    str = MnResource.GetString("PropFormat_WAV");
                    return str;

                case Format.WindowsMedia:
                    str = MnResource.GetString("PropFormat_WM");
                    return str;

                case Format.MPEG4Audio:
                    str = MnResource.GetString("PropFormat_MPEG4A");
                    return str;
            }
            return str;
        }

    }

}
