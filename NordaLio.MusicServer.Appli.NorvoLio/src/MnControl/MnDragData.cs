/*
 * Carries a parent object number and a list of ints across the clipboard as comma-separated text:
 * "MNCLIPDATA,parent,v1,v2,...". ConverTextData builds that text, the string constructor parses
 * it, and GetDataFromClipboard reads clipboard text and parses it only when the first field is the
 * marker. The static constructor also obtains a DataFormats entry under the same marker name.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Windows.Forms;


namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// DropData の概要の説明です
	/// </summary>
	public class MnDragData
	{
		public const string ClipFormatString	= "MNCLIPDATA";
		public static DataFormats.Format MnClipFormat;		 	// DataObject用フォーマット
		//-------------
		public ArrayList SendData;			// 送信データ


		public int	  		ParentObjNo;	// 親オブジェクトNo

		static MnDragData()
		{
			// DataFormats.GetFormat registers the name if it is new, so this runs once per type
			// load.
			MnClipFormat = DataFormats.GetFormat( ClipFormatString );
		}

		public MnDragData()
		{
			SendData	= new ArrayList();
		}

		//***********************************************************************
		// クリップボード操作
		//***********************************************************************
		///<summary>
		/// クリップボードからMnDragDataを取り出し
		///</summary>
		static public MnDragData GetDataFromClipboard()
		{
			MnDragData dragData = null;

			// クリップボードデータ取り出し
			DataObject cbData = (DataObject)Clipboard.GetDataObject();

			// The result is null when the clipboard has no text or the text does not start with
			// the marker.
			if( cbData.GetDataPresent(DataFormats.Text) == true )
			{
				// データを文字列で取り出し
				string val = (string)cbData.GetData(DataFormats.Text);

				// カンマで分割
				string[] dataItem;
				dataItem = val.Split(',');

				if(	dataItem[0] == ClipFormatString )
				{
					// DragDataクラス生成
					dragData = new MnDragData(val);
				}
			}
			return dragData;
		}

		///<summary>
		/// クリップボードに置いた形式のデータを作る
		///</summary>
		public MnDragData( string textData )
		{
			string []dataItem;
			dataItem = textData.Split(',');
			// This constructor does not call the parameterless one. On these early returns,
			// SendData stays null and ParentObjNo stays 0.
			if( dataItem.Length <= 1 )
				return;
			if( dataItem[0] != ClipFormatString )
				return;
			// int.Parse throws on a non-numeric field. For example, "MNCLIPDATA,3,10,11" gives
			// ParentObjNo 3 and SendData [10,11].
			ParentObjNo		= int.Parse(dataItem[1]);
			SendData 		= new ArrayList();
			for( int i =2; i<dataItem.Length; i++ )
			{
				SendData.Add( int.Parse(dataItem[i]) );
			}
		}

		///<summary>
		/// クリップボード用のテキに変換 (MNCLIPDATA, ParentObjNo, SendData1, SendData2, SendData3...)
		///</summary>
		public string ConverTextData()
		{
			string textData = ClipFormatString;
			textData += "," + ParentObjNo.ToString();
			// Each element is written with ToString. The string constructor parses every field
			// after the first two as int, so only int contents survive the round trip.
			for( int i=0; i<SendData.Count; i++ )
			{
				textData += ",";
				textData += SendData[i].ToString();
			}
			return textData;
		}
	}
}
