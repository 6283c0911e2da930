// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnDragData.cs (namespace renamed to McLogViewer).
using System;
using System.Collections;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
	/// <summary>
	/// Carries a parent object number and a list of object numbers as comma text,
	/// MNCLIPDATA,parent,n1,n2,…; parent 3 with items 7 and 9 becomes "MNCLIPDATA,3,7,9".
	/// </summary>
	public class MnDragData
	{
		public	const string				ClipFormatString = "MNCLIPDATA";
		public	static DataFormats.Format	MnClipFormat;
		public	ArrayList 					SendData;									//セットするオブジェクト番号のリスト
		public	int							ParentObjNo;								//親オブジェクトのオブジェクト番号
		//static constractor
		static MnDragData(){
			// Registers or looks up the named clipboard format once per process.
			MnClipFormat = DataFormats.GetFormat(ClipFormatString);
		}
		public MnDragData()
		{
			SendData	= new ArrayList();
		}

		public static MnDragData GetDataFromClipboard(){
			MnDragData Ret = null;

			DataObject data = (DataObject) Clipboard.GetDataObject();
			// Returns null when the clipboard holds no text or its first comma field is not the
			// tag.
			if(data.GetDataPresent(DataFormats.Text)){
				string clipstr = (string)data.GetData(DataFormats.Text);
				string[] SplitedText = clipstr.Split(',');

				if(SplitedText[0]==ClipFormatString){
					Ret = new MnDragData(clipstr);
				}
			}

			return	Ret;
		}

		public MnDragData(string textData){
			string[] SplitedText = textData.Split(',');
			// Text holding only the tag, or a wrong tag, leaves ParentObjNo at 0 and SendData
			// null, because this constructor does not run the parameterless one. Non-numeric
			// fields make Int32.Parse throw.
			if(SplitedText.Length <= 1){
				return;
			}
			if(SplitedText[0]!=ClipFormatString){
				return;
			}
			this.ParentObjNo = Int32.Parse(SplitedText[1]);

			this.SendData = new ArrayList();
			for(int i=2;i<SplitedText.Length;i++){
				SendData.Add(Int32.Parse(SplitedText[i]));
			}
		}

		public string ConverTextData(){
			string Ret;

			// With an empty list the result is just the tag and the parent, for example
			// "MNCLIPDATA,3".
			Ret = ClipFormatString;
			
			Ret += "," + ParentObjNo.ToString();
			for(int i=0;i<SendData.Count;i++){
				Ret += ",";
				Ret += SendData[i].ToString();
			}

			return	Ret;
		}
	}
}
