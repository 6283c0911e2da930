// Copied from NordaLio.MusicServer.Appli.MCInstall/src/Common/MnPartsManager.cs by way of NordaLio.MusicServer.Appli.MCIcfSetting/src/Common/MnPartsManager.cs for MCIcfSetting2 (namespace renamed; the drop-down parts reach their combo box through baseMnComboBox and MnComboBox.baseComboBox as 010's controls name them).
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics;
using NordaLio.MusicServer.Appli.MCIcfSetting2.MnControl;
using NordaLio.MusicServer.Appli.MCIcfSetting2.MnControl.Lib;
using NordaLio.MusicServer.Appli.MCIcfSetting2.Resource;
namespace NordaLio.MusicServer.Appli.MCIcfSetting2.Common {
	/// <summary>
	/// Builds custom controls from a layout XML stream, places each one inside the control its
	/// element is nested in, and keeps every part it builds so it can be found again by id through
	/// GetPartsObj. Builders that point to other parts by id (radio boxes, drop-downs, up-down
	/// boxes) only find parts whose elements come earlier in the XML.
	/// </summary>
	public class MnPartsManager
	{
		private Control parentForm;
		/// <summary>
		/// Parts in the order their elements were read. GetPartsObj searches this list, ControlsAdd
		/// reads it and the event accessors walk it. MakeParts only adds to it and never clears it,
		/// so calling MakeParts twice adds the second set after the first.
		/// </summary>
		private ArrayList partsObj;
		/// <summary>
		/// One ToolTip shared by all buttons; MakeMnButton sets each button's tip text to its Name.
		/// </summary>
		private ToolTip PartsTips;

		public MnPartsManager() {
			partsObj = new ArrayList();
			parentForm = null;
			PartsTips = new ToolTip();
		}

		/// <summary>
		/// With ShowAlways set to true, tips show even when the form does not have focus.
		/// </summary>
		public MnPartsManager(Control parent) {
			partsObj = new ArrayList();
			parentForm = parent;
			PartsTips = new ToolTip();
			PartsTips.ShowAlways=true;
		}

		public MnPartsManager(Control parent, Stream s) {
			partsObj = new ArrayList();
			parentForm = parent;
			PartsTips = new ToolTip();
			PartsTips.ShowAlways = true;
			MakeParts(s);
		}

		/// <summary>
		/// Builds only the parts inside the Panel element whose id attribute equals panelName.
		/// </summary>
		public MnPartsManager(Control parent, Stream s, string panelName) {
			partsObj = new ArrayList();
			parentForm = parent;
			PartsTips = new ToolTip();
			PartsTips.ShowAlways = true;
			MakeParts(s, panelName);
		}

		/// <summary>
		/// Walks the stream one element at a time. If an element's name has a builder, the new
		/// control becomes the parent for the elements nested inside it; if not, the element leaves
		/// the current parent as it is. In that case it is treated as a grouping tag.
		/// </summary>
		public void MakeParts(Stream s) {
			Control Pform = parentForm;
			Control preForm = null;
			Control newForm = null;
			// Holds the parent to go back to at each closing tag. parentForm is pushed once at the
			// start as an extra entry under the first element's entry.
			Stack nextStack = new Stack();
			nextStack.Push(Pform);
			XmlTextReader reader = new XmlTextReader(s); 
			try {
				while(reader.Read()) {
					// Trace for <Root><MnButton/>...</Root>: Root is unknown, so parentForm is
					// pushed and stays the parent. Inside it, each part is built on parentForm,
					// and its children then go on that part.
					if(reader.NodeType == XmlNodeType.Element) { 
						preForm = Pform; 
						newForm=null;
						// The names must match exactly and are case-sensitive. Any other element,
						// including Panel, builds nothing.
						switch(reader.Name) {
							case "MnButton": 
								newForm = MakeMnButton(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnFlashImpl":
								partsObj.Add(newForm);
								break;
							case "MnOnOffButton": 
								newForm = MakeMnOnOffButton(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnRadioBox": 
								newForm = MakeMnRadioBox(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnEditDropDown": 
								newForm = MakeMnEditDropDown(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnDropDown": 
								newForm = MakeMnDropDown(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnNumericUpDown": 
								newForm = MakeMnNumericUpDown(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnStringUpDown": 
								newForm = MakeMnStringUpDown(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							default: break;
						}
						// A built control becomes the parent for nested elements. For a tag with
						// no builder, the parent from before is kept.
						if (newForm != null) {
							preForm = newForm;
						}
						// The parent that was in use before this element is saved, so the matching
						// EndElement brings it back.
						nextStack.Push(Pform);
						Pform = preForm; 
					}else if(reader.NodeType == XmlNodeType.EndElement) {
						//XML要素の終了かを判断し
						Pform = (Control)nextStack.Pop();
					}
				}
			}catch{
				// Any exception while reading or building ends the whole loop, including a bad
				// number in an attribute, since the builders' attribute loops sit outside their
				// own try blocks. Parts built before that point stay in partsObj and on their
				// parents.
				Trace.WriteLine("指定されたXMLファイルに誤りがあります。");
			}
			reader.Close();
		}

		/// <summary>
		/// Same element handling as MakeParts(Stream), limited to one Panel. The Panel element is
		/// not pushed, so parts directly inside it go on parentForm.
		/// </summary>
		public void MakeParts(Stream s, string panelName) {
			Control Pform = parentForm;
			Control preForm = null;
			Control newForm = null;
			Stack nextStack = new Stack();
			nextStack.Push(Pform);
			XmlTextReader reader = new XmlTextReader(s); 
			try {
				// Panelを検索
				while (reader.Read()) {
					// Search phase. The id must be the Panel's first attribute. If no Panel
					// matches, this loop uses up the stream, so the loop below reads nothing and
					// no parts are built.
					if(reader.NodeType == XmlNodeType.Element) {
						if(reader.Name == "Panel") {
							reader.MoveToAttribute(0);
							if(reader.Name == "id" && reader.Value == panelName) {
								break;
							}
						}
					}
				}
				// Build phase. It starts right after the matched Panel's start tag.
				while(reader.Read()) {
					if(reader.NodeType == XmlNodeType.Element) { 
						preForm = Pform; 
						newForm=null;
						switch(reader.Name) {
							case "MnButton": 
								newForm = MakeMnButton(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnFlashImpl":
								partsObj.Add(newForm);
								break;
							case "MnOnOffButton": 
								newForm = MakeMnOnOffButton(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnRadioBox": 
								newForm = MakeMnRadioBox(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnEditDropDown": 
								newForm = MakeMnEditDropDown(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnDropDown": 
								newForm = MakeMnDropDown(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnNumericUpDown": 
								newForm = MakeMnNumericUpDown(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							case "MnStringUpDown": 
								newForm = MakeMnStringUpDown(Pform, ref reader);
								partsObj.Add(newForm);
								break;
							default: break;
						}
						if (newForm != null) {
							preForm = newForm;
						}
						nextStack.Push(Pform);
						Pform = preForm; 
					}else if(reader.NodeType == XmlNodeType.EndElement) {
						// Stops at the first closing Panel tag. A Panel nested inside the chosen
						// one would therefore end the build early.
						if(reader.Name == "Panel") {
							// Panelの終わりで終了
							break;
						}
						//XML要素の終了かを判断し
						Pform = (Control)nextStack.Pop();
					}
				}
			}catch{
				Trace.WriteLine("指定されたXMLファイルに誤りがあります。");
			}
			reader.Close();
		}

		///<summary>
		///バイナリデータを取り出して返す。
		///</summary>
		private Image GetPicture(string name){
			// Goes through MnResource, which caches images by name. For a name it cannot load, it
			// returns a blank 10x10 bitmap instead of throwing.
			return MnResource.GetPicture(name);
		}

		///<summary>
		///文字列を数値に変換して返す
		///@Wを指定した場合はparentFormのWidth+xの数値を返す。
		///</summary>
		private int StrToNum(string num) {
			// Number format: a plain integer, or "@W"/"@H" plus an optional signed offset measured
			// from the parent's width or height. Examples: "@W-20" with a parent 300 wide gives
			// 280; "@H" alone gives the parent height; with no parent, "@W-20" gives -20.
			int temp = 0;
			// An empty string would fail on num[0]. Every caller skips attributes whose value is
			// empty, so this does not come up.
			if (num[0] == '@') {
				switch (num[1]) {
					case 'H':
						num = num.Remove(0, 2);
						if (num != "") {
							temp = int.Parse(num);
						}
						if (parentForm != null) {
							return parentForm.Height + temp;
						}
						return temp;
				
					case 'W':
						num = num.Remove(0, 2);
						if (num != "") {
							temp = int.Parse(num);
						}
						if (parentForm != null) {
							return parentForm.Width + temp;
						}
						return temp;
				}
				// Any other letter after '@' is just stripped, so "@X15" gives 15.
				num = num.Remove(0, 2);
			}
			// int.Parse throws FormatException on text that is not a number. That exception goes
			// up to the catch in MakeParts.
			return int.Parse(num);
		}

		///<summary>
		///文字列をAnchorStylesに変換して返す
		///</summary>
		private AnchorStyles StrToAnchorStyles(string anchor) {
			AnchorStyles ans = AnchorStyles.None;
			// The check is a substring match, so "Top,Left", "TopLeft" and "Left Top" all give
			// Top|Left. Text with none of the four words gives None.
			if (anchor == "") return ans;
			// The match is case-sensitive: "top" is not recognized.
			if (anchor.IndexOf("Top") >= 0) ans |= AnchorStyles.Top;
			if (anchor.IndexOf("Bottom") >= 0) ans |= AnchorStyles.Bottom;
			if (anchor.IndexOf("Left") >= 0) ans |= AnchorStyles.Left;
			if (anchor.IndexOf("Right") >= 0) ans |= AnchorStyles.Right;
			return ans;
		}

		/// <summary>
		/// Unknown or misspelled names fall back to OneImage instead of failing.
		/// </summary>
		private MnPanel.BackgroundType StrToBgType(string bgtype) {
			switch (bgtype) {
				case "OneImage" :
					return MnPanel.BackgroundType.OneImage;
				case "TileNineDivision" :
					return MnPanel.BackgroundType.TileNineDivision;
				case "TileThreeDivisionH" :
					return MnPanel.BackgroundType.TileThreeDivisionH ;
				case "TileThreeDivisionV" :
					return MnPanel.BackgroundType.TileThreeDivisionV;
				default:
					return MnPanel.BackgroundType.OneImage;
			}
		}

		/// <summary>
		/// Cuts a button's state images out of one vertical strip in the named picture. The strip
		/// starts at px,py, is pw wide and ph tall, and holds num rows of equal height.
		/// </summary>
		private Control MakeMnButton(Control parent, ref XmlTextReader reader) {
			//オブジェクトの属性の取り出し
			MnButton buttonObj = new MnButton();
			Point point = new Point(0,0);
			string picName = "";
			// Default of six rows: normal, push, focus, disable, hover and highlight, in that
			// order from the top.
			int num = 6;
			// addF="n" keeps the button out of the parent's Controls. It is still stored and
			// returned, so it can serve as an image and position template for a drop-down or
			// up-down box.
			bool AddFlag = true;
			buttonObj.Location = new System.Drawing.Point(0,0);		//仮
			buttonObj.Size = new Size(0,0);							//仮
			Rectangle picSize = new Rectangle(0,0,0,0);
			for(int i=0; i<reader.AttributeCount; i++) {			//要素の属性ループ begin			
				reader.MoveToAttribute(i);					
				if (reader.Value != "") {
					switch(reader.Name) {
								case "id":
									buttonObj.Name = reader.Value;			//コントロールネーム
									break;
								case "x":
									point.X = StrToNum(reader.Value);		//X位置
									break;
								case "y":
									point.Y = StrToNum(reader.Value);		//Y位置
									break;
								case "picName":
									picName = reader.Value;	//画像名
									break;
								case "px":
									picSize.X = StrToNum(reader.Value);		//元画像のX位置
									break;
								case "py":
									picSize.Y = StrToNum(reader.Value);		//元画像のY位置
									break;
								case "pw":
									picSize.Width = StrToNum(reader.Value);			//元画像ボタンの幅
									break;
								case "ph":
									picSize.Height = StrToNum(reader.Value);			//元画像ボタンの高さ
									break;
								case "Anchor":
									buttonObj.Anchor = StrToAnchorStyles(reader.Value);	//Anchor
									break;
								case "addF":
									if (reader.Value == "n") {
										AddFlag = false;
									}
									break;
								case "num":						//画像の数
									num = StrToNum(reader.Value);
									break;

							}
				}
			}											//要素の属性ループ end
			// Each attribute is applied at most once, in whatever order it appears. A repeated
			// attribute overwrites the earlier value.
			buttonObj.Location = point;
			Image pic;
			try {
				pic = GetPicture(picName);
				// Example: ph=180 with num=6 gives rows 30 high. Normal is cut at py, push at
				// py+30, focus at py+60, disable at py+90, hover at py+120 and highlight at
				// py+150. num=0 throws DivideByZeroException here, so the button keeps size 0 and
				// gets no images.
				int main = picSize.Height / num;
				buttonObj.Size = new Size(picSize.Width, main);	//調整
				// The hover row is at index 4, below disable at index 3, so the strip order
				// differs from the order these assignments are written in.
				buttonObj.NormalImage = MnPaintLib.CreateClipImage(pic, picSize.Left, picSize.Top, picSize.Width, main);		//通常
				buttonObj.PushImage = MnPaintLib.CreateClipImage(pic, picSize.Left, picSize.Top + main, picSize.Width, main);		//プッシュ
				buttonObj.FocusImage = MnPaintLib.CreateClipImage(pic, picSize.Left, picSize.Top + main * 2, picSize.Width, main);	//フォーカス
				buttonObj.HoverImage = MnPaintLib.CreateClipImage(pic, picSize.Left, picSize.Top + main * 4, picSize.Width, main);	//ホバー
				buttonObj.DisableImage = MnPaintLib.CreateClipImage(pic, picSize.Left, picSize.Top + main * 3, picSize.Width, main);	//ディスエーブル
				//フォーカスと ハイライトがかぶる場合は、グレーとハイライトで数がずれる事になる
				if (num == 6) { 
					// The sixth row is read only when num is 6.
					buttonObj.HighImage = MnPaintLib.CreateClipImage(pic, picSize.Left, picSize.Top + main * 5, picSize.Width, main);	//ハイライト
				} else {
					// With a num other than six, the highlight state shows the focus image.
					buttonObj.HighImage = buttonObj.FocusImage;
				}
			}catch {
				Trace.WriteLine("XML内のMNPanel picNameの指定に誤りがあります。");
			}

			// With no parent, the button is added nowhere and gets no tooltip. It is picked up
			// later by ControlsAdd.
			if (parent != null) {
				if (AddFlag) {
					parent.Controls.Add(buttonObj) ;
					PartsTips.SetToolTip(buttonObj, buttonObj.Name) ;
				}
			}
			return buttonObj;
		}


		/// <summary>
		/// Reads panel geometry and BgType. w/h set the panel size, and PartW/PartH set DivSize,
		/// the size of each tile for the divided background types.
		/// </summary>
		private Control MakeMnPanel(Control parent, ref XmlTextReader reader) {
			MnPanel panel = new MnPanel();
			Size size = new Size(0,0);
			Size partSize = new Size(0, 0);
			Point point = new Point(0,0);
			panel.Location = new System.Drawing.Point(0,0);	//仮
			panel.Size = new Size(0,0);						//仮
			// Location, size and DivSize start at zero and are replaced after the attribute loop.
			// Any attribute that is missing leaves its value at 0.
			panel.DivSize = new Size(0,0);
			string picName = "";
			Rectangle picSize = new Rectangle(0,0,0,0);
			for(int i=0; i<reader.AttributeCount; i++) {			//要素の属性ループ begin			
				reader.MoveToAttribute(i);					
				if (reader.Value != "") {
					switch(reader.Name) {
						case "id":
							panel.Name = reader.Value;			//コントロールネーム
							break;
						case "x":
							point.X = StrToNum(reader.Value);		//X位置
							break;
						case "y":
							point.Y = StrToNum(reader.Value);		//Y位置
							break;
						case "w":
							size.Width = StrToNum(reader.Value);		//幅
							break;
						case "h":
							size.Height = StrToNum(reader.Value);		//高さ
							break;
						case "picName":
							picName = reader.Value;	//画像名
							break;
						case "px":
							picSize.X = StrToNum(reader.Value);		//元画像のX位置
							break;
						case "py":
							picSize.Y = StrToNum(reader.Value);		//元画像のY位置
							break;
						case "pw":
							picSize.Width = StrToNum(reader.Value);			//元画像ボタンの幅
							break;
						case "ph":
							picSize.Height = StrToNum(reader.Value);			//元画像ボタンの高さ
							break;
						case "PartW":
							partSize.Width = StrToNum(reader.Value);			//分割単位の幅
							break;
						case "PartH":
							partSize.Height = StrToNum(reader.Value);			//分割単位の高さ
							break;
						case "Anchor":
							panel.Anchor = StrToAnchorStyles(reader.Value);	//Anchor
							break;
						case "BgType":
							panel.BGType = StrToBgType(reader.Value);	//背景描画タイプ
							break;
					}
				}
			}											//要素の属性ループ end
			panel.Location = point;
			panel.Size = size;
			panel.DivSize = partSize;
			Image pic;
			try {
				pic = GetPicture(picName);
			}catch {
				Trace.WriteLine("XML内のMNPanel picNameの指定に誤りがあります。");
			}

			if (parent != null) {
				parent.Controls.Add(panel) ;
			}
			return panel;
		}

		/// <summary>
		/// Builds a two-state button. Its picture strip has two rows of ph/2: the off image on top
		/// and the on image below. Example: ph=40 gives the off image at py and the on image at
		/// py+20.
		/// </summary>
		private Control MakeMnOnOffButton(Control parent, ref XmlTextReader reader) {
			//オブジェクトの属性の取り出し
			MnOnOffButton obj = new MnOnOffButton();
			Point point = new Point(0,0);
			string picName = "";
			obj.Location = new System.Drawing.Point(0,0);		//仮
			obj.Size = new Size(0,0);							//仮
			Rectangle picSize = new Rectangle(0,0,0,0);
			Rectangle objSize = new Rectangle(0,0,0,0);

			for(int i=0; i<reader.AttributeCount; i++) {			//要素の属性ループ begin			
				reader.MoveToAttribute(i);					
				if (reader.Value != "") {
					switch(reader.Name) {
						case "id":
							obj.Name = reader.Value;			//コントロールネーム
							break;
						case "x":
							point.X = StrToNum(reader.Value);		//X位置
							break;
						case "y":
							point.Y = StrToNum(reader.Value);		//Y位置
							break;
						case "picName":
							picName = reader.Value;	//画像名
							break;
						case "px":
							picSize.X = StrToNum(reader.Value);		//元画像のX位置
							break;
						case "py":
							picSize.Y = StrToNum(reader.Value);		//元画像のY位置
							break;
						case "pw":
							picSize.Width = StrToNum(reader.Value);			//元画像ボタンの幅
							break;
						case "ph":
							picSize.Height = StrToNum(reader.Value);			//元画像ボタンの高さ
							break;
						case "w":
							objSize.Width = StrToNum(reader.Value);		//幅
							break;
						case "h":
							objSize.Height = StrToNum(reader.Value);		//高さ
							break;
						case "OnText":
							obj.OnText = reader.Value;			//ON時文字列
							break;
						case "OffText":
							obj.OffText = reader.Value;			//OFF時文字列
							break;
						case "StringDistance":						//間隔
							obj.StringDistance = StrToNum(reader.Value);
							break;
					}
				}
			}											//要素の属性ループ end
			// The parent argument is never used here, so an on/off button has no parent when this
			// returns. A radio box can take it with RBtnAdd, or ControlsAdd can place it.
			obj.Location = point;
			Image pic;
			try {
				pic = GetPicture(picName);
				// Dividing by 2 can't fail, but a missing ph makes both images 0 high.
				int main = picSize.Height / 2;
				obj.Size = new Size(picSize.Width, main);//调整
				obj.OffImage = MnPaintLib.CreateClipImage(pic, picSize.Left, picSize.Top, picSize.Width, main);		//オフ
				obj.OnImage = MnPaintLib.CreateClipImage(pic, picSize.Left, picSize.Top + main, picSize.Width, main);		//オン
				// The final size comes from w/h and replaces the size cut from the picture. If w
				// or h is missing, that side becomes 0.
				obj.Width = objSize.Width;
				obj.Height = objSize.Height;
			}catch {
				Trace.WriteLine("XML内のMNPanel picNameの指定に誤りがあります。");
			}
			return obj;
		}

		/// <summary>
		/// Groups on/off buttons listed by id in inBtn. Those buttons must be defined earlier in
		/// the XML, since the lookup only sees parts already built.
		/// </summary>
		private Control MakeMnRadioBox(Control parent, ref XmlTextReader reader) {
			MnRadioBox box = new MnRadioBox();
			Point point = new Point(0,0);
			string button = "";
			box.Location = new System.Drawing.Point(0,0);		//仮
			box.Size = new Size(0,0);	//仮
			Rectangle picSize = new Rectangle(0,0,0,0);
			for(int i=0; i<reader.AttributeCount; i++) {			//要素の属性ループ begin			
				reader.MoveToAttribute(i);					
				if (reader.Value != "") {
					switch(reader.Name) {
						case "id":
							box.Name = reader.Value;			//コントロールネーム
							break;
						case "x":
							point.X = StrToNum(reader.Value);		//X位置
							break;
						case "y":
							point.Y = StrToNum(reader.Value);		//Y位置
							break;
						case "w":
							picSize.Width = StrToNum(reader.Value);		//幅
							break;
						case "h":
							picSize.Height = StrToNum(reader.Value);		//高さ
							break;
						case "inBtn":
							button = reader.Value;	//ボタン
							break;
					}
				}
			}											//要素の属性ループ end
			box.Location = point;
			try {
				box.Size = new Size(picSize.Width, picSize.Height);	//調整
				//分割文字列処理 btnstring
				String[] btnstring = button.Split(new Char[] {','});
				// Ids are split on commas and not trimmed, so "a, b" looks up " b".
				for (int j = 0; j <= btnstring.GetUpperBound(0); j++) {
					// GetPartsObj returns the first part with a matching Name. A part that exists
					// but is not an MnOnOffButton throws InvalidCastException, which is caught
					// below and leaves the rest of the list unadded.
					MnOnOffButton btn = (MnOnOffButton)GetPartsObj(btnstring[j]);
					box.RBtnAdd(btn);
				}
			}catch {
				Trace.WriteLine("XML内のMNPanel picNameの指定に誤りがあります。");
			}

			if (parent != null) {
				parent.Controls.Add(box) ;
			}
			return box;
		}

		/// <summary>
		/// Builds an editable drop-down. DropDownBtnID names an earlier MnButton, usually marked
		/// addF="n", whose position, size and images are copied onto the drop button. DownText is a
		/// comma-separated list of items.
		/// </summary>
		private Control MakeMnEditDropDown(Control parent, ref XmlTextReader reader) {
			MnEditDropDown ddbox = new MnEditDropDown();
			Point point = new Point(0,0);
			Point txtPoint = new Point(0, 0);
			Size txtSize = new Size(0, 0);
			string items = "";
			string[] itemsArray;
			MnButton button;
			string btn = "";
			Point imgPoint = new Point(0, 0);
			Size imgSize = new Size(0, 0);
			string picName = "";
			ddbox.Location = new System.Drawing.Point(0,0);		//仮
			ddbox.Size = new Size(0,0);		//仮
			Rectangle picSize = new Rectangle(0,0,0,0);
			for(int i=0; i<reader.AttributeCount; i++) {			//要素の属性ループ begin			
				reader.MoveToAttribute(i);					
				if (reader.Value != "") {
					switch(reader.Name) {
						case "id":
							ddbox.Name = reader.Value;			//コントロールネーム
							break;
						case "x":
							point.X = StrToNum(reader.Value);
							break;
						case "y":
							point.Y = StrToNum(reader.Value);
							break;
						case "w":
							picSize.Width = StrToNum(reader.Value);
							break;
						case "h":
							picSize.Height = StrToNum(reader.Value);
							break;
						case "TexBoxX":
							txtPoint.X = StrToNum(reader.Value);		//テキストボックスのX位置
							break;
						case "TexBoxY":
							txtPoint.Y = StrToNum(reader.Value);		//テキストボックスのY位置
							break;
						case "TexBoxW":
							txtSize.Width = StrToNum(reader.Value);	//テキストボックスのW
							break;
						case "TexBoxH":
							txtSize.Height = StrToNum(reader.Value);	//テキストボックスのH
							break;
						case "DownText":
							items = reader.Value;	//アイテム
							break;
						case "DropDownBtnID":
							btn = reader.Value;
							break;
						case "picName":						//背景画像
							picName = reader.Value;
							break;
						case "BackImagex":					//背景画像X
							imgPoint.X = StrToNum(reader.Value);
							break;
						case "BackImagey":					//背景画像Y
							imgPoint.Y = StrToNum(reader.Value);
							break;
						case "BackImagew":					//背景画像W
							imgSize.Width = StrToNum(reader.Value);
							break;
						case "BackImageh":				//背景画像H
							imgSize.Height = StrToNum(reader.Value);
							break;
					}

				}
			}											//要素の属性ループ end
			ddbox.Location = point;
			try {
				ddbox.Size = new Size(picSize.Width, picSize.Height);	//調整
				// Splitting an empty or missing DownText gives one empty item, not an empty list.
				itemsArray = items.Split(new Char[] {','});
				// If no part has this id, the cast yields null and the next line throws. The catch
				// then skips the remaining steps, so no items, text box settings or background are
				// applied.
				button = (MnButton)GetPartsObj(btn);	//テキストボックス用DropDown
				ddbox.DownBtnLocation = button.Location;
				ddbox.DownBtnSize = button.Size;
				ddbox.ImageNormalDown = button.NormalImage;
				ddbox.ImagePushDown = button.PushImage;
				ddbox.ImageHoverDown = button.HoverImage;
				ddbox.ImageDisableDown = button.DisableImage;
				// Items are added to the inner combo box reached through baseMnComboBox, without
				// removing any that are already there.
				ddbox.baseMnComboBox.baseComboBox.Items.AddRange(itemsArray);				//CobmoBoxにItem追加
				ddbox.TextBoxLocation = txtPoint;			//テキストボックスの位置
				ddbox.TextBoxSize = txtSize;				//テキストボックスのサイズ
				ddbox.MnTextBoxSize = txtSize;				//テキストボックスのサイズ
				Image pic;
				pic = GetPicture(picName);					//背景画像
				ddbox.BackgroundImage = MnPaintLib.CreateClipImage(pic, imgPoint.X, imgPoint.Y, imgSize.Width, imgSize.Height);
			}catch {
				Trace.WriteLine("XML内のMNPanel picNameの指定に誤りがあります。");
			}

			if (parent != null) {
				parent.Controls.Add(ddbox) ;
			}
			return ddbox;
		}

		/// <summary>
		/// Same attribute set as MakeMnEditDropDown, but it reaches the combo box through its
		/// ComboBox property, shows the first item, and does not use the text box attributes.
		/// </summary>
		private Control MakeMnDropDown(Control parent, ref XmlTextReader reader) {
			MnDropDown ddbox = new MnDropDown();
			Point point = new Point(0,0);
			Point txtPoint = new Point(0, 0);
			Size txtSize = new Size(0, 0);
			string items = "";
			string[] itemsArray;
			MnButton button;
			string btn = "";
			Point imgPoint = new Point(0, 0);
			Size imgSize = new Size(0, 0);
			string picName = "";
			ddbox.Location = new System.Drawing.Point(0,0);		//仮
			ddbox.Size = new Size(0,0);		//仮
			Rectangle picSize = new Rectangle(0,0,0,0);
			for(int i=0; i<reader.AttributeCount; i++) {			//要素の属性ループ begin			
				reader.MoveToAttribute(i);					
				if (reader.Value != "") {
					switch(reader.Name) {
						case "id":
							ddbox.Name = reader.Value;			//コントロールネーム
							break;
						case "x":
							point.X = StrToNum(reader.Value);
							break;
						case "y":
							point.Y = StrToNum(reader.Value);
							break;
						case "w":
							picSize.Width = StrToNum(reader.Value);
							break;
						case "h":
							picSize.Height = StrToNum(reader.Value);
							break;
						case "TexBoxX":
							txtPoint.X = StrToNum(reader.Value);		//テキストボックスのX位置
							break;
						case "TexBoxY":
							txtPoint.Y = StrToNum(reader.Value);		//テキストボックスのY位置
							break;
						case "TexBoxW":
							txtSize.Width = StrToNum(reader.Value);	//テキストボックスのW
							break;
						case "TexBoxH":
							txtSize.Height = StrToNum(reader.Value);	//テキストボックスのH
							break;
						case "DownText":
							items = reader.Value;	//アイテム
							break;
						case "DropDownBtnID":
							btn = reader.Value;
							break;
						case "picName":						//背景画像
							picName = reader.Value;
							break;
						case "BackImagex":					//背景画像X
							imgPoint.X = StrToNum(reader.Value);
							break;
						case "BackImagey":					//背景画像Y
							imgPoint.Y = StrToNum(reader.Value);
							break;
						case "BackImagew":					//背景画像W
							imgSize.Width = StrToNum(reader.Value);
							break;
						case "BackImageh":				//背景画像H
							imgSize.Height = StrToNum(reader.Value);
							break;
					}

				}
			}											//要素の属性ループ end
			ddbox.Location = point;
			try {
				ddbox.Size = new Size(picSize.Width, picSize.Height);	//調整
				itemsArray = items.Split(new Char[] {','});
				button = (MnButton)GetPartsObj(btn);	//テキストボックス用DropDown
				ddbox.DownBtnLocation = button.Location;
				ddbox.DownBtnSize = button.Size;
				ddbox.ImageNormalDown = button.NormalImage;
				ddbox.ImagePushDown = button.PushImage;
				ddbox.ImageHoverDown = button.HoverImage;
				ddbox.ImageDisableDown = button.DisableImage;
				// Steps run in order inside one try block, so a failure on an earlier step skips
				// all the steps after it.
				ddbox.ComboBox.baseComboBox.Items.AddRange(itemsArray);	//CobmoBoxにItem追加
				// Split always returns at least one element, so index 0 exists. With no DownText,
				// the shown text is empty.
				ddbox.Combotext = itemsArray[0];
				Image pic;
				pic = GetPicture(picName);					//背景画像
				ddbox.BackgroundImage = MnPaintLib.CreateClipImage(pic, imgPoint.X, imgPoint.Y, imgSize.Width, imgSize.Height);
			}catch {
				Trace.WriteLine("XML内のMNPanel picNameの指定に誤りがあります。");
			}

			if (parent != null) {
				parent.Controls.Add(ddbox) ;
			}
			return ddbox;
		}

		/// <summary>
		/// Builds a numeric up-down box. Two earlier MnButtons, given by DownBtnID (minus) and
		/// UpBtnID (plus), supply the positions and images of its arrow buttons. Min and Max
		/// default to 0 when missing.
		/// </summary>
		private Control MakeMnNumericUpDown(Control parent, ref XmlTextReader reader) {
			MnNumericUpDown num = new MnNumericUpDown();
			Point point = new Point(0,0);
			Point txtPoint = new Point(0, 0);
			Size txtSize = new Size(0, 0);
			MnButton button;
			string downBtn = "";
			string upBtn = "";
			string picName = "";
			int min = 0;
			int max = 0;
			num.Location = new System.Drawing.Point(0,0);		//仮
			num.Size = new Size(0,0);	//仮
			Rectangle picSize = new Rectangle(0,0,0,0);

			for(int i=0; i<reader.AttributeCount; i++) {			//要素の属性ループ begin			
				reader.MoveToAttribute(i);					
				if (reader.Value != "") {
					switch(reader.Name) {
						case "id":
							num.Name = reader.Value;			//コントロールネーム
							break;
						case "x":
							point.X = StrToNum(reader.Value);
							break;
						case "y":
							point.Y = StrToNum(reader.Value);
							break;
						case "w":
							picSize.Width = StrToNum(reader.Value);
							break;
						case "h":
							picSize.Height = StrToNum(reader.Value);
							break;
						case "TexBoxX":
							txtPoint.X = StrToNum(reader.Value);		//テキストボックスのX位置
							break;
						case "TexBoxY":
							txtPoint.Y = StrToNum(reader.Value);		//テキストボックスのY位置
							break;
						case "TexBoxW":
							txtSize.Width = StrToNum(reader.Value);	//テキストボックスのW
							break;
						case "TexBoxH":
							txtSize.Height = StrToNum(reader.Value);	//テキストボックスのH
							break;
						case "Min":
							min = StrToNum(reader.Value);
							break;
						case "Max":
							max = StrToNum(reader.Value);
							break;
						case "DownBtnID":
							downBtn = reader.Value;
							break;
						case "UpBtnID":
							upBtn = reader.Value;
							break;
						case "textBackImg":				//背景画像
							picName = reader.Value;
							break;
					}
				}
			}											//要素の属性ループ end
			num.Location = point;
			try {
				num.Size = new Size(picSize.Width, picSize.Height);	//調整
				// The minus button is copied first. If its id is missing, the exception stops the
				// plus button, the text box, the range and the background from being set.
				button = (MnButton)GetPartsObj(downBtn);	//テキストボックス用DropDownボタン(-)
				num.DownBtnLocation = button.Location;
				num.DownBtnSize = button.Size;
				num.ImageNormalDown = button.NormalImage;
				num.ImagePushDown = button.PushImage;
				num.ImageHoverDown = button.HoverImage;
				num.ImageDisableDown = button.DisableImage;
				button = (MnButton)GetPartsObj(upBtn);	//テキストボックス用DropDownボタン(+)
				num.UpBtnLocation = button.Location;
				num.UpBtnSize = button.Size;
				num.ImageNormalUp = button.NormalImage;
				num.ImagePushUp = button.PushImage;
				num.ImageHoverUp = button.HoverImage;
				num.ImageDisableUp = button.DisableImage;
				num.TextBoxLocation = txtPoint;				//テキストボックスの位置
				num.TextBoxSize = txtSize;					//テキストボックスのサイズ
				num.MnTextBoxSize = txtSize;					//テキストボックスのサイズ
				// Maximum is set before Minimum.
				num.Maximum = max;						//最大値
				num.Minimum = min;						//最少値
				Image pic;
				pic = GetPicture(picName);					//背景画像
				// textBackImg is used whole, clipped from 0,0 at its full width and height, not
				// cut from a strip.
				num.BackgroundImage = MnPaintLib.CreateClipImage(pic,0,0,pic.Width,pic.Height);
			}catch {
				Trace.WriteLine("XML内のMNPanel picNameの指定に誤りがあります。");
			}
			if (parent != null) {
				parent.Controls.Add(num) ;
			}
			return num;
		}

		/// <summary>
		/// Builds an up-down box that cycles through the comma-separated strings in UpDownStr. It
		/// takes its arrow buttons from earlier MnButtons in the same way as MakeMnNumericUpDown.
		/// </summary>
		private Control MakeMnStringUpDown(Control parent, ref XmlTextReader reader) {
			MnStringUpDown StringUpDownBox = new MnStringUpDown();
			Point point = new Point(0,0);
			Point txtPoint = new Point(0, 0);
			Size txtSize = new Size(0, 0);
			MnButton button;
			string downBtn = "";
			string upBtn = "";
			string picName = "";
			string downText = "";
			StringUpDownBox.Location = new System.Drawing.Point(0,0);		//仮
			StringUpDownBox.Size = new Size(0,0);	//仮
			Rectangle picSize = new Rectangle(0,0,0,0);
			string[] UpDown_String;

			for(int i=0; i<reader.AttributeCount; i++) {			//要素の属性ループ begin			
				reader.MoveToAttribute(i);					
				if (reader.Value != "") {
					switch(reader.Name) {
						case "id":
							StringUpDownBox.Name = reader.Value;			//コントロールネーム
							break;
						case "x":
							point.X = StrToNum(reader.Value);
							break;
						case "y":
							point.Y = StrToNum(reader.Value);
							break;
						case "w":
							picSize.Width = StrToNum(reader.Value);
							break;
						case "h":
							picSize.Height = StrToNum(reader.Value);
							break;
						case "TexBoxX":
							txtPoint.X = StrToNum(reader.Value);		//テキストボックスのX位置
							break;
						case "TexBoxY":
							txtPoint.Y = StrToNum(reader.Value);		//テキストボックスのY位置
							break;
						case "TexBoxW":
							txtSize.Width = StrToNum(reader.Value);	//テキストボックスのW
							break;
						case "TexBoxH":
							txtSize.Height = StrToNum(reader.Value);	//テキストボックスのH
							break;
						case "UpDownStr":
							downText = reader.Value;
							break;
						case "DownBtnID":
							downBtn = reader.Value;
							break;
						case "UpBtnID":
							upBtn = reader.Value;
							break;
						case "textBackImg":				//背景画像
							picName = reader.Value;
							break;
					}
				}
			}											//要素の属性ループ end
			StringUpDownBox.Location = point;
			try {
				StringUpDownBox.Size = new Size(picSize.Width, picSize.Height);	//調整
				// Missing UpDownStr gives a single empty item.
				UpDown_String = downText.Split(new Char[] {','});
				StringUpDownBox.baseDomainUpDown.Items.Clear();
				StringUpDownBox.baseDomainUpDown.Items.AddRange(UpDown_String);
				// An item is selected at first only when the list has two or more entries. With a
				// single item, nothing is selected.
				if (StringUpDownBox.baseDomainUpDown.Items.Count > 1) {
					StringUpDownBox.SelectedIndex = 0;
				}
				button = (MnButton)GetPartsObj(downBtn);	//テキストボックス用DropDownボタン(-)
				StringUpDownBox.DownBtnLocation = button.Location;
				StringUpDownBox.DownBtnSize = button.Size;
				StringUpDownBox.ImageNormalDown = button.NormalImage;
				StringUpDownBox.ImagePushDown = button.PushImage;
				StringUpDownBox.ImageHoverDown = button.HoverImage;
				StringUpDownBox.ImageDisableDown = button.DisableImage;
				button = (MnButton)GetPartsObj(upBtn);	//テキストボックス用DropDownボタン(+)
				StringUpDownBox.UpBtnLocation = button.Location;
				StringUpDownBox.UpBtnSize = button.Size;
				StringUpDownBox.ImageNormalUp = button.NormalImage;
				StringUpDownBox.ImagePushUp = button.PushImage;
				StringUpDownBox.ImageHoverUp = button.HoverImage;
				StringUpDownBox.ImageDisableUp = button.DisableImage;
				StringUpDownBox.TextBoxLocation = txtPoint;				//テキストボックスの位置
				StringUpDownBox.TextBoxSize = txtSize;					//テキストボックスのサイズ
				StringUpDownBox.MnTextBoxSize = txtSize;					//テキストボックスのサイズ
				Image pic;
				pic = GetPicture(picName);					//背景画像
				StringUpDownBox.BackgroundImage = MnPaintLib.CreateClipImage(pic,0,0,pic.Width,pic.Height);
			}catch {
				Trace.WriteLine("XML内のMNPanel picNameの指定に誤りがあります。");
			}
			if (parent != null) {
				parent.Controls.Add(StringUpDownBox) ;
			}
			return StringUpDownBox;
		}

		/// <summary>
		/// Searches the parts in creation order and returns the first Control whose Name equals id.
		/// It returns null when none matches. With duplicate ids, only the earliest part can be
		/// found this way.
		/// </summary>
		public object GetPartsObj(String id) {
			object retObj = null;
			foreach (object obj in PartsObj) {
				// Only Control objects are compared. Any other object in the list is passed over.
				if (obj.GetType().IsSubclassOf(typeof(Control)) || obj.GetType().Equals(typeof(Control))) {
					if (id == ((Control)obj).Name) {
						retObj = obj;
						break;
					}
				}
			}
			return retObj;
		}

		///<summary>パーツ表示用</summary>
		public void ControlsAdd(Control.ControlCollection ctrlColl) {
			Control ctrl;
			// Adds only parts that are not yet in any container: parts built with no parentForm,
			// on/off buttons not taken by a radio box, and buttons marked addF="n". Parts placed
			// during MakeParts are left where they are.
			foreach (object obj in PartsObj) {
				ctrl = (Control)obj;
				if (ctrl.Parent == null) {
					ctrlColl.Add(ctrl);
				}
			}
		}

		///<summary>デリゲートを紐付ける</summary>
		public event EventHandler MnButtonClick {
			// Attaches the handler to every part whose exact type is MnButton. Subclasses are
			// skipped, since GetType().Equals does not match them. Only parts that exist now are
			// covered, so subscribe after MakeParts, and parts built later will not get the
			// handler.
			add {
				foreach (object obj in PartsObj) {
					if (obj.GetType().Equals(typeof(MnButton))) {
						((MnButton)obj).Click += value;
					}
				}
			}
			remove {
				foreach (object obj in PartsObj) {
					if (obj.GetType().Equals(typeof(MnButton))) {
						((MnButton)obj).Click -= value;
					}
				}
			}
		}
		
		/// <summary>
		/// Same per-button attaching as MnButtonClick, but for each button's MnButtonStartEvent. It
		/// also covers only buttons that already exist.
		/// </summary>
		public event EventHandler MnButtonStartEvent {
			add {
				foreach (object obj in PartsObj) {
					if (obj.GetType().Equals(typeof(MnButton))) {
						((MnButton)obj).MnButtonStartEvent += value;
					}
				}
			}
			remove {
				foreach (object obj in PartsObj) {
					if (obj.GetType().Equals(typeof(MnButton))) {
						((MnButton)obj).MnButtonStartEvent -= value;
					}
				}
			}
		}
		
		/// <summary>
		/// Same pattern for each MnButton's MnButtonEndEvent. Removing a handler detaches it only
		/// from the buttons in the list at that time.
		/// </summary>
		public event EventHandler MnButtonEndEvent {
			add {
				foreach (object obj in PartsObj) {
					if (obj.GetType().Equals(typeof(MnButton))) {
						((MnButton)obj).MnButtonEndEvent += value;
					}
				}
			}
			remove {
				foreach (object obj in PartsObj) {
					if (obj.GetType().Equals(typeof(MnButton))) {
						((MnButton)obj).MnButtonEndEvent -= value;
					}
				}
			}
		}		
		/// <summary>
		/// Private view of partsObj used by the lookup, ControlsAdd and the event accessors.
		/// </summary>
		private ArrayList PartsObj {
			get { return partsObj; }
		}
		public Control ParentForm {
			get { return parentForm; }
			set { parentForm = value; }
		}
	}
}
