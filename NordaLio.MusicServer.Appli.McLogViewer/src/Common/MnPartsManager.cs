// Copied from 020 src/Appli/McWLANSearch/Common/MnPartsManager.cs (namespace renamed to McLogViewer).
using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.McLogViewer.MnControl;
using NordaLio.MusicServer.Appli.McLogViewer.MnControl.Lib;
using NordaLio.MusicServer.Appli.McLogViewer.Resource;

namespace NordaLio.MusicServer.Appli.McLogViewer.Common
{
	/// <summary>
	/// MnPartsManager の概の説明です。
	/// </summary>
	public class MnPartsManager
	{

		#region 変数宣言
		/// <summary>
		/// Form上から出来上がったパーツを登録する場合指定する
		/// </summary>
		private Control parentForm;

		/// <summary>
		/// XMLから出来上がったパーツを登録する変数
		/// </summary>
		private System.Collections.ArrayList partsObj;

		/// <summary>
		/// ツールチップ情報
		/// </summary>
		private System.Windows.Forms.ToolTip PartsTips;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// MnPartsManager初期化
		/// </summary>
		public MnPartsManager()
		{
			// The parameterless constructor leaves parentForm null. Because of that, StrToNum
			// resolves "@W" and "@H" values to their offset alone, and top-level parts built by
			// MakeParts get no parent. They can be attached later through ControlsAdd, or
			// ParentForm can be set before MakeParts is called.
			this.partsObj = new System.Collections.ArrayList();
			this.parentForm = null;
			// Unlike the other constructors, this one leaves ShowAlways at the ToolTip default.
			this.PartsTips = new System.Windows.Forms.ToolTip();
		}

		/// <summary>
		/// MnPartsManager初期化
		/// </summary>
		/// <param name="parent">管理するコントロールのParentControl</param>
		public MnPartsManager(Control parent)
		{
			this.partsObj = new System.Collections.ArrayList();
			// parent becomes the root control for MakeParts: every top-level part is added to its
			// Controls. Its Width and Height are also the base for "@W" and "@H" attribute values
			// in StrToNum.
			this.parentForm = parent;
			this.PartsTips = new System.Windows.Forms.ToolTip();
			this.PartsTips.ShowAlways = true;
		}

		/// <summary>
		/// MnPartsManager初期化
		/// </summary>
		/// <param name="s">Xmlストリーム情報</param>
		public MnPartsManager(Control parent,Stream s)
		{
			this.partsObj = new System.Collections.ArrayList();
			this.parentForm = parent;
			this.PartsTips = new System.Windows.Forms.ToolTip();
			this.PartsTips.ShowAlways = true;
			// MakeParts runs last so that partsObj, parentForm and the tooltip already exist when
			// the XML is read.
			this.MakeParts(s);
		}

		/// <summary>
		/// MnPartsManager初期化
		/// </summary>
		/// <param name="s">Xmlストリーム情報</param>
		/// <param name="panelName">生成するパネルパーツの指定名 .../Panel/id="&lt;指定</param>
		public MnPartsManager(Control parent,Stream s , string panelName)
		{
			this.partsObj = new System.Collections.ArrayList();
			this.parentForm = parent;
			this.PartsTips = new System.Windows.Forms.ToolTip();
			this.PartsTips.ShowAlways = true;
			// Only the elements inside the Panel element whose id equals panelName are turned into
			// controls.
			this.MakeParts(s,panelName);
		}
		#endregion

		#region パーツ作成関連処理
		/// <summary>
		/// 指定のXMLストリームから作成できるパーツを作る
		/// </summary>
		/// <param name="s">XMLデータのストリーム情報</param>
		public void MakeParts(Stream s)
		{
			// parent always holds the control that the next element's part is added to. It starts
			// at parentForm, which may be null, and descends into each created control as the XML
			// nests.
			Control parent = this.parentForm;
			Control bkc = null;
			Control ctrl = null;

			Stack stackComment = new System.Collections.Stack();
			Stack stackParent = new System.Collections.Stack();
			// The bottom entry is pushed here. After that, every Element node pushes the current
			// parent and every EndElement node pops it, so closing an element restores the parent
			// that was active before it opened.
			stackParent.Push(parent);

			#region XMLデータ解析
			XmlTextReader reader = new XmlTextReader(s);
			// With XmlResolver set to null, the reader does not fetch external resources, such as
			// DTDs or entities, that the document refers to.
			reader.XmlResolver = null;
			try
			{
				// Read visits nodes in document order. Each Make* method moves the same reader
				// across the current element's attributes with MoveToAttribute, and the next Read
				// continues from that element.
				while (reader.Read())
				{
					#region Elementの場合
					// An element name not listed in the switch leaves ctrl null. Such an element,
					// for example a grouping element, does not change parent, so its children
					// attach to the same control as it would have.
					if ( reader.NodeType == XmlNodeType.Element )
					{
						bkc = parent;
						ctrl = null;
						//--

						#region パーツ特定
						switch(reader.Name)
						{
							case "MnButton":
								// Each Make* method reads the current element's attributes, builds
								// the control and normally adds it to parent itself. The returned
								// control is also stored in partsObj, so later elements can find
								// it by id through GetPartsObj.
								ctrl = MakeMnButton(parent,ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnFlashImpl":
								this.partsObj.Add(ctrl);
								break;
							case "MnOnOffButton":
								// MakeMnOnOffButton does not add the button to parent. The button
								// exists only in partsObj until an MnRadioBox or MnCheckBox claims
								// it through its inBtn list, or ControlsAdd attaches it.
								ctrl = MakeMnOnOffButton(parent,ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnRadioBox":
								// The radio box looks up its buttons by id in partsObj. Those
								// MnOnOffButton elements must therefore appear earlier in the XML
								// than the MnRadioBox that lists them.
								ctrl = MakeMnRadioBox(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnCheckBox":
								ctrl = MakeMnCheckBox(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnEditDropDown":
								// The DropDownBtnID attribute must name an MnButton created
								// earlier in the XML, because this method copies that button's
								// position, size and images.
								ctrl = MakeMnEditDropDown(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnDropDown":
								ctrl = MakeMnDropDown(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnNumericUpDown":
								ctrl = MakeMnNumericUpDown(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnStringUpDown":
								ctrl = MakeMnStringUpDown(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnProgress":
								ctrl = MakeMnProgress(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
						}
						
						// 今、パーツを作ったら自分自身を親に登録する
						if (ctrl != null)
						{
							// Making the new control the parent means any child elements written
							// inside this element become child controls of it rather than of the
							// outer parent.
							bkc = ctrl;
						}
						//--
                        stackParent.Push( parent );
						// For example, with <Form><MnButton id="a"></MnButton></Form>: Form pushes
						// parentForm and keeps it. MnButton adds button a to parentForm, pushes
						// parentForm and makes a the parent. </MnButton> pops parentForm back, and
						// </Form> pops the copy that Form pushed.
						parent = bkc;

						#endregion
					}
						#endregion
					#region EndElementの場合
					else if (reader.NodeType == XmlNodeType.EndElement)
					{
						// The cast relies on the stack holding only Control references or null. A
						// null entry pops back as null, which is allowed.
						parent = (Control)stackParent.Pop();
					}
						#endregion
					#region その他の場合
					else
					{
					}
					#endregion
				}
			}
			catch
			{
				// Exceptions raised outside the try blocks of the Make* methods, such as malformed
				// XML or a number that StrToNum cannot parse, stop the whole walk here. Parts
				// built before the error stay in partsObj and on their parents, and the error is
				// only reported through Trace.
				System.Diagnostics.Trace.WriteLine("指定されたXMLファイルに誤りがあります。");
			}
			reader.Close();
			#endregion
		}

		/// <summary>
		/// 指定のXMLストリームから作成できるパーツを作る
		/// </summary>
		/// <param name="s">XMLデータのストリーム情報</param>
		/// <param name="panelName">生成するパーツの集団(panel)のxml指定の id名</param>
		public void MakeParts(Stream s , string panelName)
		{
			// This overload works in two phases. It first reads forward to the matching Panel
			// element, then builds parts exactly as MakeParts(Stream) does until that panel's end
			// tag.
			Control parent = this.parentForm;
			Control bkc = null;
			Control ctrl = null;

			Stack stackComment = new System.Collections.Stack();
			Stack stackParent = new System.Collections.Stack();
			stackParent.Push(parent);

			#region XMLデータ解析
			XmlTextReader reader = new XmlTextReader(s);
			reader.XmlResolver = null;
			try
			{
				
				// ノード位置の移動
				while ( reader.Read() )
				{
					// Phase one only skips nodes. Nothing is built, and the parent stack is
					// untouched until the matching Panel is found.
					if (reader.NodeType == XmlNodeType.Element
						&&  reader.Name == "Panel"			)
					{
						// Only the first attribute is compared, so the Panel element must carry id
						// as its first attribute. A Panel with no attributes makes MoveToAttribute
						// throw, and the exception lands in the catch below. If no Panel matches,
						// this loop reads to the end of the document and the second loop builds
						// nothing.
						reader.MoveToAttribute(0);
						if (reader.Name == "id"
							&&  reader.Value == panelName	)
						{
							//--
							break;
						}
					}
				}

				//--
				while (reader.Read())
				{
					#region Elementの場合
					// From here on, the logic matches MakeParts(Stream), starting with the node
					// that follows the selected Panel's start tag.
					if ( reader.NodeType == XmlNodeType.Element )
					{
						bkc = parent;
						ctrl = null;
						//--

						#region パーツ特定
						switch(reader.Name)
						{
							case "MnButton":
								ctrl = MakeMnButton(parent,ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnFlashImpl":
								this.partsObj.Add(ctrl);
								break;
							case "MnOnOffButton":
								ctrl = MakeMnOnOffButton(parent,ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnRadioBox":
								ctrl = MakeMnRadioBox(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnCheckBox":
								ctrl = MakeMnCheckBox(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnEditDropDown":
								ctrl = MakeMnEditDropDown(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnDropDown":
								ctrl = MakeMnDropDown(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnNumericUpDown":
								ctrl = MakeMnNumericUpDown(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnStringUpDown":
								ctrl = MakeMnStringUpDown(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
							case "MnProgress":
								ctrl = MakeMnProgress(parent, ref reader);
								this.partsObj.Add(ctrl);
								break;
						}
							
						// 今、パーツを作ったら自分自身を親に登録する
						if (ctrl != null)
						{
							bkc = ctrl;
						}
                        //--						
                        stackParent.Push( parent );
						parent = bkc;

						#endregion
					}
						#endregion
					#region EndElementの場合
					else if (reader.NodeType == XmlNodeType.EndElement)
					{
						// Panelの終わり
						if (reader.Name == "Panel")
						{
							// The first closing Panel tag ends the build, whether it closes the
							// selected panel or a Panel nested inside it. Whatever remains on the
							// parent stack is simply dropped.
							break;
						}
						
						// In this overload the Panel start tag itself was consumed by phase one
						// and never pushed. The break above keeps its end tag from popping the
						// bottom entry.
						parent = (Control)stackParent.Pop();
					}
						#endregion
					#region その他の場合
					else
					{
					}
					#endregion
				}
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("指定されたXMLファイルに誤りがあります。");
			}
			reader.Close();
			#endregion
		}
		#endregion

		#region バーツ作成処理

		/// <summary>
		/// 指定の名前から指定ファイルのPictureオブジェクトを返す
		/// </summary>
		/// <param name="name">XMLで指定したファイル名から拡張子を取り除いたもの</param>
		/// <returns>Pictureオブジェクト</returns>
		private System.Drawing.Image GetPicture(string name)
		{
			// Images are looked up by name in MnResource. Any exception it raises is caught by the
			// try block of the calling Make* method.
			return MnResource.GetPicture(name);
		}

		/// <summary>
		/// 数値文字列を数値型に変換する
		/// </summary>
		/// <param name="num">数値文字列(絶対数/相対数)</param>
		/// <returns>数値に変換した結果</returns>
		private int StrToNum(string num)
		{
			// Callers pass only non-empty attribute values, so num[0] exists. The value "@W" or
			// "@H", followed by an optional signed number, is measured from parentForm's width or
			// height. Any other value is parsed as a plain integer.
			int tmp = 0;
			if (num[0] == '@')
			{
				switch (num[1])
				{
					// For example, with parentForm.Width 400, "@W-20" becomes "-20", so tmp is -20
					// and the result is 380. "@W" alone leaves tmp at 0 and returns 400. "@W+15"
					// returns 415.
					case 'W':
						num = num.Remove(0, 2);
						if (num != "")
						{
							tmp = Int32.Parse(num);
						}
						// The base is always parentForm, even for an element nested inside another
						// created control. With no parentForm, only the offset is returned, so
						// "@H-30" gives -30.
						if (parentForm != null)
						{
							return parentForm.Width + tmp;
						}
						else
						{
							return tmp;
						}
					case 'H':
						num = num.Remove(0, 2);
						if (num != "")
						{
							tmp = Int32.Parse(num);
						}
						if (parentForm != null)
						{
							return parentForm.Height + tmp;
						}
						else
						{
							return tmp;
						}
				}
				// After '@' and any letter other than W or H, the first two characters are removed
				// and the rest is parsed, so "@X12" gives 12.
				num = num.Remove(0, 2); // @Wがついているのを削除する
			}
			// Int32.Parse throws FormatException for text that is not an integer. Because the
			// attribute loops in the Make* methods are outside their try blocks, the exception
			// reaches the catch in MakeParts.
			return Int32.Parse(num);
		}

		/// <summary>
		/// 文字列からAnchorStyleへの変換
		/// </summary>
		/// <param name="anchor">アンカーを表す文字列</param>
		/// <returns>アンカースタイル</returns>
		private AnchorStyles StrToAnchorStyles(string anchor)
		{
			// An empty value returns None. Otherwise each keyword is matched as a case-sensitive
			// substring and OR-ed in, so "Top,Left" gives Top | Left, and "Left Right" gives Left
			// | Right.
			AnchorStyles style = AnchorStyles.None;
			// どのアンカーも指定なしの場合(左上固定)
			if (anchor == "")
			{
				return style;
			}
			// 以下指定がされている場合の処理
			if (anchor.IndexOf("Top") >= 0)
			{
				style = style | AnchorStyles.Top;
			}
			if (anchor.IndexOf("Bottom") >= 0)
			{
				style = style | AnchorStyles.Bottom;
			}
			if (anchor.IndexOf("Left") >= 0)
			{
				style = style | AnchorStyles.Left;
			}
			if (anchor.IndexOf("Right") >= 0)
			{
				style = style | AnchorStyles.Right;
			}
			return style;
		}

		/// <summary>
		/// 文字列から背景タイプへの変換
		/// </summary>
		/// <param name="bgtype">背景タイプを表す文字列</param>
		/// <returns>背景タイプ</returns>
		private MnControl.MnPanel.BackgroundType StrToBgType(string bgtype)
		{
			// Matching is exact and case-sensitive. Any other text, such as "oneimage", falls
			// through to OneImage.
			switch (bgtype)
			{
				case "OneImage":
					return MnControl.MnPanel.BackgroundType.OneImage;
				case "TileNineDivision":
					return MnControl.MnPanel.BackgroundType.TileNineDivision;
				case "TileThreeDivisionH":
					return MnControl.MnPanel.BackgroundType.TileThreeDivisionH;
				case "TileThreeDivisionV":
					return MnControl.MnPanel.BackgroundType.TileThreeDivisionV;
			}
			return MnControl.MnPanel.BackgroundType.OneImage;
		}

		/// <summary>
		///　MnButtonを生成して返す
		/// </summary>
		/// <param name="parent">親コントロに(XMLデータ/odreの->位置情報)</param>
		/// <param name="reader">XML解析Readerの位置情報</param>
		/// <returns>Formが持つControlCollectionに生成したMnButtonを追加</returns>
		private Control MakeMnButton(Control parent, ref XmlTextReader reader)
		{
			// The button's images come from one source picture cut into partsNo frames of equal
			// height, stacked vertically in the rectangle px, py, pw, ph.
			MnButton mnButton = new MnButton();
			Point location = new Point(0, 0);
			string picFile = "";
			// Five frames by default: normal, push, focus, disable and hover, from top to bottom.
			// A "num" of 6 adds a sixth "high" frame.
			int partsNo = 5;
			// addF="n" keeps the button out of parent's Controls. It is still stored in partsObj,
			// so other parts can copy its images, or ControlsAdd can attach it.
			bool addFrag = true;
			//--
			mnButton.Location = new Point(0, 0);
			mnButton.Size = new Size(0, 0);
			Rectangle picKind = new Rectangle(0, 0, 0, 0);
			//--
			for(int i = 0 ; i < reader.AttributeCount; i++ )
			{
				// 属性位置の移動
				reader.MoveToAttribute(i);
				// Empty attribute values are skipped entirely. The defaults above therefore stand,
				// and StrToNum never receives an empty string.
				if ( reader.Value != "" )
				{
					switch(reader.Name)
					{
						case "id":
							mnButton.Name = reader.Value;
							break;
						case "x":
							location.X = StrToNum(reader.Value);
							break;
						case "y":
							location.Y = StrToNum(reader.Value);
							break;
						case "picName":
							picFile = reader.Value;
							break;
						case "px":
							picKind.X = StrToNum(reader.Value);
							break;
						case "py":
							picKind.Y = StrToNum(reader.Value);
							break;
						case "pw":
							picKind.Width = StrToNum(reader.Value);
							break;
						case "ph":
							picKind.Height = StrToNum(reader.Value);
							break;
						case "Anchor":
							mnButton.Anchor = StrToAnchorStyles(reader.Value);
							break;
						case "addF":
							if (reader.Value == "n")
							{
								addFrag = false;
							}
							break;
						case "num":
							partsNo = StrToNum(reader.Value);
							break;
					}
				}
			}
			// Location is applied even if the image step below fails, so a button with a bad
			// picture still appears at x, y with size 0,0.
			mnButton.Location = location;
			//--

			//----
			try
			{
				System.Drawing.Image srcImg = GetPicture(picFile);
				// Integer division sets the frame height. For example, ph 100 with the default num
				// 5 gives w 20, and ph 103 also gives 20, dropping the remainder. A "num" of 0
				// throws DivideByZeroException, which the catch turns into a trace message.
				int w = picKind.Height / partsNo;
				//--
				mnButton.Size = new Size(picKind.Width, w);
				//--
				mnButton.NormalImage = MnPaintLib.CreateClipImage( srcImg ,picKind.Left, picKind.Top, picKind.Width, w);
				// The frames follow a fixed order relative to Top. Push is at +w, focus at +2w,
				// disable at +3w and hover at +4w, so with w 20 hover starts 80 pixels below
				// normal.
				mnButton.PushImage = MnPaintLib.CreateClipImage( srcImg ,picKind.Left, picKind.Top+w, picKind.Width, w);
				mnButton.FocusImage = MnPaintLib.CreateClipImage( srcImg ,picKind.Left, picKind.Top+(w*2), picKind.Width, w);
				mnButton.HoverImage = MnPaintLib.CreateClipImage( srcImg ,picKind.Left, picKind.Top+(w*4), picKind.Width, w);
				mnButton.DisableImage = MnPaintLib.CreateClipImage( srcImg ,picKind.Left, picKind.Top+(w*3), picKind.Width, w);
				// With six frames, the high image is the frame at +5w. With any other count, the
				// focus frame is reused as the high image.
				if (partsNo == 6)
				{
					mnButton.HighImage = MnPaintLib.CreateClipImage( srcImg ,picKind.Left,	picKind.Top + (w*5), picKind.Width, w);
				}
				else
				{
					mnButton.HighImage = mnButton.FocusImage;
				}
			}
			catch
			{
				Trace.WriteLine("XML内のMnButton picNameの指定に誤りがあります。");
			}

			// 追加フラグ(親のControlCollectionへの追加確認)
			if (parent != null)
			{
				// The button joins parent only when one exists and addF did not say "n".
				if (addFrag)
				{
					parent.Controls.Add( mnButton );
				}
			}
			//----
			
			return mnButton;
		}

		/// <summary>
		///　MnPanelを生成して返す
		/// </summary>
		/// <param name="parent">親コントロに(XMLデータ/odreの->位置情報)</param>
		/// <param name="reader">XML解析Readerの位置情報</param>
		/// <returns>Formが持つControlCollectionに生成したMnPanelを追加</returns>
		private Control MakeMnPanel(Control parent, ref XmlTextReader reader)
		{
			// This builds an MnPanel from w and h for its size, PartW and PartH for DivSize, and
			// BgType through StrToBgType. Its picture name is read, but only the load attempt
			// below uses it.
			MnPanel mnPanel = new MnPanel();
			Size panelSize = new Size(0, 0);
			Size partSize = new Size(0, 0);
			Point location = new Point(0, 0);
			string picFile = "";
			//--
			mnPanel.Location = new Point(0, 0);
			mnPanel.Size = new Size(0, 0);
			mnPanel.DivSize = new Size(0, 0);
			//--
			Rectangle picKind = new Rectangle(0, 0, 0, 0);
			//--
			for(int i = 0 ; i < reader.AttributeCount; i++ )
			{
				// 属性位置の移動
				reader.MoveToAttribute(i);
				if ( reader.Value != "" )
				{
					switch(reader.Name)
					{
						case "id":
							mnPanel.Name = reader.Value;
							break;
						case "x":
							location.X = StrToNum(reader.Value);
							break;
						case "y":
							location.Y = StrToNum(reader.Value);
							break;
						case "w":
							panelSize.Width = StrToNum(reader.Value);
							break;
						case "h":
							panelSize.Height = StrToNum(reader.Value);
							break;
						case "picName":
							picFile = reader.Value;
							break;
						case "px":
							picKind.X = StrToNum(reader.Value);
							break;
						case "py":
							picKind.Y = StrToNum(reader.Value);
							break;
						case "pw":
							picKind.Width = StrToNum(reader.Value);
							break;
						case "ph":
							picKind.Height = StrToNum(reader.Value);
							break;
						case "PartW":
							partSize.Width = StrToNum(reader.Value);
							break;
						case "PartH":
							partSize.Height = StrToNum(reader.Value);
							break;
						case "Anchor":
							mnPanel.Anchor = StrToAnchorStyles(reader.Value);
							break;
						case "BgType":
							mnPanel.BGType = StrToBgType(reader.Value);
							break;
					}
				}
			}
			mnPanel.Location = location;
			// Size and DivSize are taken directly from the attributes. With no w or h, the panel
			// stays 0 by 0.
			mnPanel.Size = panelSize;
			mnPanel.DivSize = partSize;
			//--

			//----
			try
			{
				GetPicture(picFile);
			}
			catch
			{
				Trace.WriteLine("XML内のMnPanel picNameの指定に誤りがあります。");
			}
			
			// 現在は追加フラグはサポートしていない
			if (parent != null)
			{
				// Panels have no addF attribute and are always added when a parent exists.
				parent.Controls.Add( mnPanel );
			}
			//----
			
			return mnPanel;
		}

		/// <summary>
		///　MnOnOffButtonを生成して返す
		/// </summary>
		/// <param name="parent">親コントロに(XMLデータ/odreの->位置情報)</param>
		/// <param name="reader">XML解析Readerの位置情報</param>
		/// <returns>Formが持つControlCollectionに生成したMnOnOffButtonを追加</returns>
		private Control MakeMnOnOffButton(Control parent, ref XmlTextReader reader)
		{
			// The button is built and returned without being added to any parent. The caller
			// stores it in partsObj, where MnRadioBox, MnCheckBox or ControlsAdd can pick it up.
			MnOnOffButton mnOnOffButton = new MnOnOffButton();
			Point location = new Point(0, 0);
			string picFile = "";
			// Two frames by default, "on" on top and "off" below. A "num" of 4 adds the focus
			// frames for on and off.
			int partsNo = 2;
			//--
			mnOnOffButton.Location = new Point(0, 0);
			mnOnOffButton.Size = new Size(0, 0);
			Rectangle picKind = new Rectangle(0, 0, 0, 0);
			//--
			Rectangle eraceArea = new Rectangle(0, 0, 0, 0);
			//--
			for(int i = 0 ; i < reader.AttributeCount; i++ )
			{
				// 属性位置の移動
				reader.MoveToAttribute(i);
				if ( reader.Value != "" )
				{
					switch(reader.Name)
					{
						case "id":
							mnOnOffButton.Name = reader.Value;
							break;
						case "x":
							location.X = StrToNum(reader.Value);
							break;
						case "y":
							location.Y = StrToNum(reader.Value);
							break;
						case "picName":
							picFile = reader.Value;
							break;

						case "px":
							picKind.X = StrToNum(reader.Value);
							break;
						case "py":
							picKind.Y = StrToNum(reader.Value);
							break;
						case "pw":
							picKind.Width = StrToNum(reader.Value);
							break;
						case "ph":
							picKind.Height = StrToNum(reader.Value);
							break;

						// The w and h attributes here set the button's final size, separately from
						// the picture rectangle given by pw and ph.
						case "w":
							eraceArea.Width = StrToNum(reader.Value);
							break;
						case "h":
							eraceArea.Height = StrToNum(reader.Value);
							break;

						case "OnText":
							mnOnOffButton.OnText = reader.Value;
							break;
						case "OffText":
							mnOnOffButton.OffText = reader.Value;
							break;
						case "StringDistance":
							mnOnOffButton.StringDistance = StrToNum(reader.Value);
							break;
						case "num":
							partsNo = StrToNum(reader.Value);
							break;
					}
				}
			}
			// Only the location is set outside the try block. If the picture step fails, Size
			// stays 0,0.
			mnOnOffButton.Location = location;

			//----
			try
			{
				System.Drawing.Image srcImg = GetPicture(picFile);
				// For example, ph 80 with num 4 gives w 20: on at Top, off at Top+20, on-focus at
				// +40 and off-focus at +60. The Size set from pw and w is then replaced by the w
				// and h attributes, so if those are absent the size ends up 0 by 0.
				int w = picKind.Height / partsNo;
				//--
				mnOnOffButton.Size = new Size(picKind.Width, w);
				//--
				mnOnOffButton.OffImage = MnPaintLib.CreateClipImage( srcImg ,picKind.Left, picKind.Top + w, picKind.Width, w );
				// Note the order: the on frame is the top one, above the off frame.
				mnOnOffButton.OnImage = MnPaintLib.CreateClipImage( srcImg ,picKind.Left, picKind.Top , picKind.Width, w );
				// With any count other than 4, the focus images are left unset.
				if (partsNo == 4)
				{
					mnOnOffButton.OnImageFocus = MnPaintLib.CreateClipImage( srcImg ,picKind.Left, picKind.Top + (w*2), picKind.Width, w );
					mnOnOffButton.OffImageFocus = MnPaintLib.CreateClipImage( srcImg ,picKind.Left, picKind.Top + (w*3), picKind.Width, w );
				}
				//--

				//--
				mnOnOffButton.Width = eraceArea.Width;
				mnOnOffButton.Height = eraceArea.Height;

			}
			catch
			{
				Trace.WriteLine("XML内のMnOnOffButton picNameの指定に誤りがあります。");
			}
			//----
            
			return mnOnOffButton;
		}

		/// <summary>
		///　MnRadioBoxを生成して返す
		/// </summary>
		/// <param name="parent">親コントロに(XMLデータ/odreの->位置情報)</param>
		/// <param name="reader">XML解析Readerの位置情報</param>
		/// <returns>Formが持つControlCollectionに生成したMnRadioBoxを追加</returns>
		private Control MakeMnRadioBox(Control parent, ref XmlTextReader reader)
		{
			// The radio box takes its size from w and h, and groups existing MnOnOffButton parts
			// whose ids are listed in inBtn.
			MnRadioBox mnRadioBox = new MnRadioBox();
			Point location = new Point(0, 0);
			//--
			mnRadioBox.Location = new Point(0, 0);
			mnRadioBox.Size = new Size(0, 0);
			//--
			string btnList = "";
			//--
			Rectangle picKind = new Rectangle(0, 0, 0, 0);
			//--
			for(int i = 0 ; i < reader.AttributeCount; i++ )
			{
				// 属性位置の移動
				reader.MoveToAttribute(i);
				if ( reader.Value != "" )
				{
					switch(reader.Name)
					{
						case "id":
							mnRadioBox.Name = reader.Value;
							break;
						case "x":
							location.X = StrToNum(reader.Value);
							break;
						case "y":
							location.Y = StrToNum(reader.Value);
							break;
						case "w":
							picKind.Width = StrToNum(reader.Value);
							break;
						case "h":
							picKind.Height = StrToNum(reader.Value);
							break;
						case "inBtn":
							btnList = reader.Value;
							break;
					}
				}
			}
			mnRadioBox.Location = location;
			//----
			try
			{
				//--
				mnRadioBox.Size = new Size(picKind.Width, picKind.Height);
				// inBtn is a comma-separated id list such as "b1,b2,b3". It splits into three ids
				// with no trimming, so a space after a comma becomes part of the id.
				string[] colum = btnList.Split(',');

				//--
				for (int idx = 0; idx <= colum.GetUpperBound(0); idx ++)
				{
					// A listed part that is not an MnOnOffButton throws InvalidCastException. The
					// catch then ends the loop, and the ids after it are not added.
					MnOnOffButton mnOnOffbtn = (MnOnOffButton)this.GetPartsObj(colum[idx]);
					mnRadioBox.RBtnAdd(mnOnOffbtn);
				}
				//--

			}
			catch
			{
				Trace.WriteLine("XML内のMnRadioBox picNameの指定に誤りがあります。");
			}


			// 追加フラグ(親のControlCollectionへの追加確認)
			if (parent != null)
			{
				// The radio box is added to parent even when its button list failed, because this
				// step sits outside the try block.
				parent.Controls.Add( mnRadioBox );
			}
			//----
			
			return mnRadioBox;
		}

		/// <summary>
		///　MnCheckBoxを生成して返す
		/// </summary>
		/// <param name="parent">親コントロに(XMLデータ/odreの->位置情報)</param>
		/// <param name="reader">XML解析Readerの位置情報</param>
		/// <returns>Formが持つControlCollectionに生成したMnCheckBoxを追加</returns>
		private Control MakeMnCheckBox(Control parent, ref XmlTextReader reader)
		{
			// This works like MakeMnRadioBox, but each listed MnOnOffButton is registered with
			// CBtnAdd instead of RBtnAdd.
			MnCheckBox mnCheckBox = new MnCheckBox();
			Point location = new Point(0, 0);
			//--
			mnCheckBox.Location = new Point(0, 0);
			mnCheckBox.Size = new Size(0, 0);
			//--
			string btnList = "";
            //--
			Rectangle picKind = new Rectangle(0, 0, 0, 0);
			//--
			for(int i = 0 ; i < reader.AttributeCount; i++ )
			{
				// 属性位置の移動
				reader.MoveToAttribute(i);
				if ( reader.Value != "" )
				{
					switch(reader.Name)
					{
						case "id":
							mnCheckBox.Name = reader.Value;
							break;
						case "x":
							location.X = StrToNum(reader.Value);
							break;
						case "y":
							location.Y = StrToNum(reader.Value);
							break;
						case "w":
							picKind.Width = StrToNum(reader.Value);
							break;
						case "h":
							picKind.Height = StrToNum(reader.Value);
							break;
						case "inBtn":
							btnList = reader.Value;
							break;
					}
				}
			}
			mnCheckBox.Location = location;
			//----
			try
			{
				//--
				mnCheckBox.Size = new Size(picKind.Width, picKind.Height);
				// Splitting works as in MakeMnRadioBox: "c1,c2" yields the ids c1 and c2, each
				// looked up in partsObj in that order.
				string[] colum = btnList.Split(',');

				//--
				for (int idx = 0; idx <= colum.GetUpperBound(0); idx ++)
				{
					// The same cast rule applies: a listed part of another type stops the loop
					// through the catch.
					MnOnOffButton mnOnOffbtn = (MnOnOffButton)this.GetPartsObj(colum[idx]);
					mnCheckBox.CBtnAdd(mnOnOffbtn);
				}
				//--

			}
			catch
			{
				Trace.WriteLine("XML内のMnCheckBox picNameの指定に誤りがあります。");
			}

			// 追加フラグ(親のControlCollectionへの追加確認)
			if (parent != null)
			{
				parent.Controls.Add( mnCheckBox );
			}
			//----
			
			return mnCheckBox;
		}

		/// <summary>
		///　MnEditDropDownを生成して返す
		/// </summary>
		/// <param name="parent">親コントロに(XMLデータ/odreの->位置情報)</param>
		/// <param name="reader">XML解析Readerの位置情報</param>
		/// <returns>Formが持つControlCollectionに生成したMnEditDropDownを追加</returns>
		private Control MakeMnEditDropDown(Control parent, ref XmlTextReader reader)
		{
			// The edit drop-down borrows its drop button's position, size and images from an
			// MnButton built earlier. Its list items come from DownText, and its background is
			// clipped from picName.
			MnEditDropDown mnEditDropDown = new MnEditDropDown();
			Point location = new Point(0, 0);
			//--
			Point txtPoint = new Point(0, 0);
			//--
			Size txtSize = new Size(0, 0);
			//--
			string dropDownData = "";
			//--
			string dropDownBtnID = "";
			//--
			Point backGroundLoc = new Point(0, 0);
			//--
			Size backGroundSiz = new Size(0, 0);
			//--
			string bgImageName = "";
			//--
			bool isPositionParts = false;
			//--
            //--

			// 初期値
			mnEditDropDown.Location = new Point(0, 0);
			// The combo size defaults to 100 by 10. Its width is always recomputed from the items
			// below, so only ComboH or the default height takes effect.
			mnEditDropDown.Size = new Size(0, 0);
            //--
			Rectangle picKind = new Rectangle(0, 0, 0, 0);
			//--
			Point comboSize = new Point(0, 0);
			//--
			Size comSize = new Size(100, 10);
			//--
			for(int i = 0 ; i < reader.AttributeCount; i++ )
			{
				// 属性位置の移動
				reader.MoveToAttribute(i);
				if ( reader.Value != "" )
				{
					switch(reader.Name)
					{
						case "id":
							mnEditDropDown.Name = reader.Value;
							break;
						case "x":
							location.X = StrToNum(reader.Value);
							break;
						case "y":
							location.Y = StrToNum(reader.Value);
							break;
						case "w":
							picKind.Width = StrToNum(reader.Value);
							break;
						case "h":
							picKind.Height = StrToNum(reader.Value);
							break;
						case "TexBoxX":
							txtPoint.X = StrToNum(reader.Value);
							break;
						case "TexBoxY":
							txtPoint.Y = StrToNum(reader.Value);
							break;
						case "TexBoxW":
							txtSize.Width = StrToNum(reader.Value);
							break;
						case "TexBoxH":
							txtSize.Height = StrToNum(reader.Value);
							break;
						case "DownText":
							dropDownData = reader.Value;
							break;
						case "DropDownBtnID":
							dropDownBtnID = reader.Value;
							break;
						case "picName":
							bgImageName = reader.Value;
							break;
						case "BackImagex":
							backGroundLoc.X = StrToNum(reader.Value);
							break;
						case "BackImagey":
							backGroundLoc.Y = StrToNum(reader.Value);
							break;
						case "BackImagew":
							backGroundSiz.Width = StrToNum(reader.Value);
							break;
						case "BackImageh":
							backGroundSiz.Height = StrToNum(reader.Value);
							break;
						case "BackParts":
							// BackParts="y" sends the clipped background to BackImageParts. Any
							// other value leaves it in BackgroundImage.
							if ( reader.Value == "y" )
							{
								isPositionParts = true;
							}
							break;
						case "ComboX":
							comboSize.X= StrToNum(reader.Value);
							break;
						case "ComboY":
							comboSize.Y= StrToNum(reader.Value);
							break;
						case "ComboW":
							comSize.Width= StrToNum(reader.Value);
							break;
						case "ComboH":
							comSize.Height= StrToNum(reader.Value);
							break;
					}
				}
			}
			mnEditDropDown.Location = location;
			//----
			#region 画像設定
			try
			{
				//--
				mnEditDropDown.Size = new Size(picKind.Width, picKind.Height);
				System.Drawing.Image image;
				// DownText "Red,Green,Blue" becomes three list items in that order.
				string[] colum = dropDownData.Split(',');
				//--
				MnButton btn = (MnButton)this.GetPartsObj(dropDownBtnID);
				// If DropDownBtnID names no part, btn is null and this line throws. The catch then
				// skips every remaining setting, including the list items and the background.
				mnEditDropDown.DownBtnLocation = btn.Location;
				mnEditDropDown.DownBtnSize = btn.Size;
				mnEditDropDown.ImageNormalDown = btn.NormalImage;
				mnEditDropDown.ImagePushDown = btn.PushImage;
				mnEditDropDown.ImageHoverDown = btn.HoverImage;
				mnEditDropDown.ImageDisableDown = btn.DisableImage;
				mnEditDropDown.ImageFocusDown = btn.FocusImage;
				//--
				mnEditDropDown.baseComboBox.Items.AddRange(colum);
				// The same txtSize goes to both TextBoxSize and MnTextBoxSize.
				mnEditDropDown.TextBoxLocation = txtPoint;
				mnEditDropDown.TextBoxSize = txtSize;
				mnEditDropDown.MnTextBoxSize = txtSize;
				// 任意リスト幅計算
				comSize.Width =  mnEditDropDown.CalcComboSize(colum);
				// The width is computed from the items by CalcComboSize before ComboRePaint runs,
				// so the repaint uses the final size.
				mnEditDropDown.ComboSize = comSize;
				mnEditDropDown.ComboRePaint();
				//--

				//--
				image = GetPicture(bgImageName);
				// The background is clipped from the rectangle given by BackImagex, BackImagey,
				// BackImagew and BackImageh in the named picture.
				if ( !isPositionParts )
				{
					mnEditDropDown.BackgroundImage = MnPaintLib.CreateClipImage( image ,backGroundLoc.X, backGroundLoc.Y, backGroundSiz.Width, backGroundSiz.Height);
				}
				else
				{
					mnEditDropDown.BackImageParts  = MnPaintLib.CreateClipImage( image ,backGroundLoc.X, backGroundLoc.Y, backGroundSiz.Width, backGroundSiz.Height);
				}
			}
			catch
			{
				Trace.WriteLine("XML内のMnEditDropDown picNameの指定に誤りがあります。");
			}
			#endregion

			// 追加フラグ(親のControlCollectionへの追加確認)
			if (parent != null)
			{
				parent.Controls.Add( mnEditDropDown );
			}
			//----
			
			return mnEditDropDown;
		}

		/// <summary>
		///　MnDropDownを生成して返す
		/// </summary>
		/// <param name="parent">親コントロに(XMLデータ/odreの->位置情報)</param>
		/// <param name="reader">XML解析Readerの位置情報</param>
		/// <returns>Formが持つControlCollectionに生成したMnDropDownを追加</returns>
		private Control MakeMnDropDown(Control parent, ref XmlTextReader reader)
		{
			// This mirrors MakeMnEditDropDown, adding an initial text taken from the first item
			// and a combo position taken from ComboX and ComboY.
			MnDropDown mnDropDown = new MnDropDown();
			Point location = new Point(0, 0);
			//--
			Point txtPoint = new Point(0, 0);
			//--
			Size txtSize = new Size(0, 0);
			//--
			string dropDownData = "";
			//--
			string dropDownBtnID = "";
			//--
			Point backGroundLoc = new Point(0, 0);
			//--
			Size backGroundSiz = new Size(0, 0);
			//--
			string bgImageName = "";
			//--
			bool isPositionParts = false;
			//--
            //--
			Point comboSize = new Point(0, 8);
			//--
			Size comSize = new Size(100, 10);

			// 初期値
			mnDropDown.Location = new Point(0, 0);
			// The combo position defaults to 0,8 and the combo size to 100 by 10. As in the edit
			// version, the width is always replaced by CalcComboSize.
			mnDropDown.Size = new Size(0, 0);
			//--
			Rectangle picKind = new Rectangle(0, 0, 0, 0);
			//--
			for(int i = 0 ; i < reader.AttributeCount; i++ )
			{
				// 属性位置の移動
				reader.MoveToAttribute(i);
				if ( reader.Value != "" )
				{
					switch(reader.Name)
					{
						case "id":
							mnDropDown.Name = reader.Value;
							break;
						case "x":
							location.X = StrToNum(reader.Value);
							break;
						case "y":
							location.Y = StrToNum(reader.Value);
							break;
						case "w":
							picKind.Width = StrToNum(reader.Value);
							break;
						case "h":
							picKind.Height = StrToNum(reader.Value);
							break;
						case "TexBoxX":
							txtPoint.X = StrToNum(reader.Value);
							break;
						case "TexBoxY":
							txtPoint.Y = StrToNum(reader.Value);
							break;
						case "TexBoxW":
							txtSize.Width = StrToNum(reader.Value);
							break;
						case "TexBoxH":
							txtSize.Height = StrToNum(reader.Value);
							break;
						case "DownText":
							dropDownData = reader.Value;
							break;
						case "DropDownBtnID":
							dropDownBtnID = reader.Value;
							break;
						case "picName":
							bgImageName = reader.Value;
							break;
						case "BackImagex":
							backGroundLoc.X = StrToNum(reader.Value);
							break;
						case "BackImagey":
							backGroundLoc.Y = StrToNum(reader.Value);
							break;
						case "BackImagew":
							backGroundSiz.Width = StrToNum(reader.Value);
							break;
						case "BackImageh":
							backGroundSiz.Height = StrToNum(reader.Value);
							break;
						case "ComboX":
							comboSize.X= StrToNum(reader.Value);
							break;
						case "ComboY":
							comboSize.Y= StrToNum(reader.Value);
							break;
						case "ComboW":
							comSize.Width= StrToNum(reader.Value);
							break;
						case "ComboH":
							comSize.Height= StrToNum(reader.Value);
							break;
						case "BackParts":
							if ( reader.Value == "y" )
							{
								isPositionParts = true;
							}
							break;
					}
				}
			}
			mnDropDown.Location = location;
			//----
			#region 画像設定
			try
			{
				//--
				mnDropDown.Size = new Size(picKind.Width, picKind.Height);
				System.Drawing.Image image;
				string[] colum = dropDownData.Split(',');
				//--
				MnButton btn = (MnButton)this.GetPartsObj(dropDownBtnID);
				mnDropDown.DownBtnLocation = btn.Location;
				mnDropDown.DownBtnSize = btn.Size;
				mnDropDown.ImageNormalDown = btn.NormalImage;
				mnDropDown.ImagePushDown = btn.PushImage;
				mnDropDown.ImageHoverDown = btn.HoverImage;
				mnDropDown.ImageDisableDown = btn.DisableImage;
				mnDropDown.ImageFocusDown = btn.FocusImage;
				//--
				mnDropDown.ComboBox.Items.AddRange(colum);
				// The first DownText item becomes the starting text, so "Low,Mid,High" starts on
				// "Low".
				mnDropDown.Combotext = colum[0];
				// ComboLocation comes from ComboX and ComboY, or from 0,8 when they are absent.
				mnDropDown.ComboLocation = comboSize;
				mnDropDown.TexBoxLocation = txtPoint;
				mnDropDown.TexBoxSize = txtSize;
				// 任意リスト幅計算
				comSize.Width =  mnDropDown.CalcComboSize(colum);
				mnDropDown.ComboSize = comSize;
				// Repainting comes after every combo setting, so it reflects the final location,
				// size and items.
				mnDropDown.ComboRePaint();
				//--

				//--
				image = GetPicture(bgImageName);
				// As in the edit drop-down, BackParts="y" selects BackImageParts instead of
				// BackgroundImage.
				if ( !isPositionParts )
				{
					mnDropDown.BackgroundImage = MnPaintLib.CreateClipImage( image ,backGroundLoc.X, backGroundLoc.Y, backGroundSiz.Width, backGroundSiz.Height);
				}
				else
				{
					mnDropDown.BackImageParts  = MnPaintLib.CreateClipImage( image ,backGroundLoc.X, backGroundLoc.Y, backGroundSiz.Width, backGroundSiz.Height);
				}
			}
			catch
			{
				Trace.WriteLine("XML内のMnDropDown picNameの指定に誤りがあります。");
			}
			#endregion

			// 追加フラグ(親のControlCollectionへの追加確認)
			if (parent != null)
			{
				parent.Controls.Add( mnDropDown );
			}
			//----
			
			return mnDropDown;
		}

		/// <summary>
		///　MnNumericUpDownを生成して返す
		/// </summary>
		/// <param name="parent">親コントロに(XMLデータ/odreの->位置情報)</param>
		/// <param name="reader">XML解析Readerの位置情報</param>
		/// <returns>Formが持つControlCollectionに生成したMnNumericUpDownを追加</returns>
		private Control MakeMnNumericUpDown(Control parent, ref XmlTextReader reader)
		{
			// The numeric up-down takes its down and up buttons from two MnButton parts built
			// earlier, DownBtnID and UpBtnID. It also reads a Min and Max range and a
			// whole-picture background from textBackImg.
			MnNumericUpDown mnNumericUpDown = new MnNumericUpDown();
			Point location = new Point(0, 0);
			//--
			Point txtPoint = new Point(0, 0);
			//--
			Size txtSize = new Size(0, 0);
			//--
			MnButton mnButton;
			//--
			string downBtnVal = "";
			//--
			string upBtnVal = "";
			//--
			string textBackImg = "";
			//--
			int Min = 0;
			//--
			int Max = 0;
			//--
			mnNumericUpDown.Location = new Point(0, 0);
			mnNumericUpDown.Size = new Size(0, 0);
			//--
			Rectangle picKind = new Rectangle(0, 0, 0, 0);
			//--
			for(int i = 0 ; i < reader.AttributeCount; i++ )
			{
				// 属性位置の移動
				reader.MoveToAttribute(i);
				if ( reader.Value != "" )
				{
					switch(reader.Name)
					{
						case "id":
							mnNumericUpDown.Name = reader.Value;
							break;
						case "x":
							location.X = StrToNum(reader.Value);
							break;
						case "y":
							location.Y = StrToNum(reader.Value);
							break;
						case "w":
							picKind.Width = StrToNum(reader.Value);
							break;
						case "h":
							picKind.Height = StrToNum(reader.Value);
							break;
						case "TexBoxX":
							txtPoint.X = StrToNum(reader.Value);
							break;
						case "TexBoxY":
							txtPoint.Y = StrToNum(reader.Value);
							break;
						case "TexBoxW":
							txtSize.Width = StrToNum(reader.Value);
							break;
						case "TexBoxH":
							txtSize.Height = StrToNum(reader.Value);
							break;
						case "Min":
							Min = StrToNum(reader.Value);
							break;
						case "Max":
							Max = StrToNum(reader.Value);
							break;
						case "DownBtnID":
							downBtnVal = reader.Value;
							break;
						case "UpBtnID":
							upBtnVal = reader.Value;
							break;
						case "textBackImg":
							textBackImg = reader.Value;
							break;
					}
				}
			}
			mnNumericUpDown.Location = location;
			//----
			#region 画像設定
			try
			{
				// Everything from here to the end of the try block depends on earlier parts. The
				// first failure, such as an unknown button id, skips all later settings, including
				// the range and the background.
				mnNumericUpDown.Size = new Size(picKind.Width, picKind.Height);
				//--

				//--
				mnButton = (MnButton)this.GetPartsObj(downBtnVal);
				// Unlike the drop-downs, no focus image is copied for the up-down buttons.
				mnNumericUpDown.DownBtnLocation = mnButton.Location;
				mnNumericUpDown.DownBtnSize = mnButton.Size;
				mnNumericUpDown.ImageNormalDown = mnButton.NormalImage;
				mnNumericUpDown.ImagePushDown = mnButton.PushImage;
				mnNumericUpDown.ImageHoverDown = mnButton.HoverImage;
				mnNumericUpDown.ImageDisableDown = mnButton.DisableImage;
				//--
				mnButton = (MnButton)this.GetPartsObj(upBtnVal);
				// The up button is copied in the same way as the down button, from a separate
				// MnButton part.
				mnNumericUpDown.UpBtnLocation = mnButton.Location;
				mnNumericUpDown.UpBtnSize = mnButton.Size;
				mnNumericUpDown.ImageNormalUp = mnButton.NormalImage;
				mnNumericUpDown.ImagePushUp = mnButton.PushImage;
				mnNumericUpDown.ImageHoverUp = mnButton.HoverImage;
				mnNumericUpDown.ImageDisableUp = mnButton.DisableImage;
				//--
				mnNumericUpDown.TextBoxLocation = txtPoint;
				mnNumericUpDown.TextBoxSize = txtSize;
				mnNumericUpDown.MnTextBoxSize = txtSize;

				//--
				mnNumericUpDown.Maximum = Max;
				// Both limits default to 0 when absent, so without Min and Max the range is 0 to
				// 0.
				mnNumericUpDown.Minimum = Min;

				//--
				System.Drawing.Image image = GetPicture(textBackImg);
				// The clip covers the whole named picture, from 0,0 to its full width and height.
				mnNumericUpDown.BackgroundImage = MnPaintLib.CreateClipImage( image ,0, 0, image.Width, image.Height);

			}
			catch
			{
				Trace.WriteLine("XML内のMnNumericUpDown picNameの指定に誤りがあります。");
			}
			#endregion

			// 追加フラグ(親のControlCollectionへの追加確認)
			if (parent != null)
			{
				parent.Controls.Add( mnNumericUpDown );
			}
			//----
			
			return mnNumericUpDown;
		}

		/// <summary>
		///　MnStringUpDownを生成して返す
		/// </summary>
		/// <param name="parent">親コントロに(XMLデータ/odreの->位置情報)</param>
		/// <param name="reader">XML解析Readerの位置情報</param>
		/// <returns>Formが持つControlCollectionに生成したMnStringUpDownを追加</returns>
		private Control MakeMnStringUpDown(Control parent, ref XmlTextReader reader)
		{
			// This builds a string up-down: the value list comes from the comma-separated
			// UpDownStr, and the down and up buttons are copied from existing MnButton parts as in
			// MakeMnNumericUpDown.
			MnStringUpDown mnNumericUpDown = new MnStringUpDown();
			Point location = new Point(0, 0);
			//--
			Point txtPoint = new Point(0, 0);
			//--
			Size txtSize = new Size(0, 0);
			//--
			MnButton mnButton;
			//--
			string downBtnVal = "";
			//--
			string upBtnVal = "";
			//--
			string textBackImg = "";
			//--
			string UpDownStr = "";
			//--
			mnNumericUpDown.Location = new Point(0, 0);
			mnNumericUpDown.Size = new Size(0, 0);
			//--
			Rectangle picKind = new Rectangle(0, 0, 0, 0);
			//--
			for(int i = 0 ; i < reader.AttributeCount; i++ )
			{
				// 属性位置の移動
				reader.MoveToAttribute(i);
				if ( reader.Value != "" )
				{
					switch(reader.Name)
					{
						case "id":
							mnNumericUpDown.Name = reader.Value;
							break;
						case "x":
							location.X = StrToNum(reader.Value);
							break;
						case "y":
							location.Y = StrToNum(reader.Value);
							break;
						case "w":
							picKind.Width = StrToNum(reader.Value);
							break;
						case "h":
							picKind.Height = StrToNum(reader.Value);
							break;
						case "TexBoxX":
							txtPoint.X = StrToNum(reader.Value);
							break;
						case "TexBoxY":
							txtPoint.Y = StrToNum(reader.Value);
							break;
						case "TexBoxW":
							txtSize.Width = StrToNum(reader.Value);
							break;
						case "TexBoxH":
							txtSize.Height = StrToNum(reader.Value);
							break;
						case "UpDownStr":
							UpDownStr = reader.Value;
							break;
						case "DownBtnID":
							downBtnVal = reader.Value;
							break;
						case "UpBtnID":
							upBtnVal = reader.Value;
							break;
						case "textBackImg":
							textBackImg = reader.Value;
							break;
					}
				}
			}
			mnNumericUpDown.Location = location;
			//----
			#region 画像設定
			try
			{
				mnNumericUpDown.Size = new Size(picKind.Width, picKind.Height);
				//--
				string[] colum = UpDownStr.Split(',');
				// Existing items are cleared first, so the list holds exactly the UpDownStr
				// entries.
				mnNumericUpDown.baseDomainUpDown.Items.Clear();
				mnNumericUpDown.baseDomainUpDown.Items.AddRange(colum);
				// For example, "A,B,C" gives three items and selects "A". A single value such as
				// "A" gives one item, and no selection is set.
				if (mnNumericUpDown.baseDomainUpDown.Items.Count > 1)
				{
					mnNumericUpDown.SelectedIndex = 0;
				}

				//--
				mnButton = (MnButton)this.GetPartsObj(downBtnVal);
				// An unknown DownBtnID throws here. The items are already loaded at that point,
				// but the buttons, text box and background are skipped.
				mnNumericUpDown.DownBtnLocation = mnButton.Location;
				mnNumericUpDown.DownBtnSize = mnButton.Size;
				mnNumericUpDown.ImageNormalDown = mnButton.NormalImage;
				mnNumericUpDown.ImagePushDown = mnButton.PushImage;
				mnNumericUpDown.ImageHoverDown = mnButton.HoverImage;
				mnNumericUpDown.ImageDisableDown = mnButton.DisableImage;
				//--
				mnButton = (MnButton)this.GetPartsObj(upBtnVal);
				mnNumericUpDown.UpBtnLocation = mnButton.Location;
				mnNumericUpDown.UpBtnSize = mnButton.Size;
				mnNumericUpDown.ImageNormalUp = mnButton.NormalImage;
				mnNumericUpDown.ImagePushUp = mnButton.PushImage;
				mnNumericUpDown.ImageHoverUp = mnButton.HoverImage;
				mnNumericUpDown.ImageDisableUp = mnButton.DisableImage;
				//--
				mnNumericUpDown.TextBoxLocation = txtPoint;
				mnNumericUpDown.TextBoxSize = txtSize;
				mnNumericUpDown.MnTextBoxSize = txtSize;

				//--
				System.Drawing.Image image = GetPicture(textBackImg);
				// As in the numeric version, the whole textBackImg picture becomes the background.
				mnNumericUpDown.BackgroundImage = MnPaintLib.CreateClipImage( image ,0, 0, image.Width, image.Height);

			}
			catch
			{
				Trace.WriteLine("XML内のMnStringUpDown picNameの指定に誤りがあります。");
			}
			#endregion

			// 追加フラグ(親のControlCollectionへの追加確認)
			if (parent != null)
			{
				parent.Controls.Add( mnNumericUpDown );
			}
			//----
			
			return mnNumericUpDown;
		}

		/// <summary>
		///　MnProgressを生成して返す
		/// </summary>
		/// <param name="parent">親コントロに(XMLデータ/odreの->位置情報)</param>
		/// <param name="reader">XML解析Readerの位置情報</param>
		/// <returns>Formが持つControlCollectionに生成したMnProgressを追加</returns>
		private Control MakeMnProgress(Control parent, ref XmlTextReader reader)
		{
			// The progress bar uses only id, x, y, w and h. No pictures are loaded, so there is no
			// try block.
			MnProgress mnProgress = new MnProgress();
			Size proSize = new Size(0, 0);
			Point location = new Point(0, 0);
			//--
			mnProgress.Location = new Point(0, 0);
			mnProgress.Size = new Size(0, 0);
			//--
			Rectangle picKind = new Rectangle(0, 0, 0, 0);
			//--
			for(int i = 0 ; i < reader.AttributeCount; i++ )
			{
				// 属性位置の移動
				reader.MoveToAttribute(i);
				if ( reader.Value != "" )
				{
					switch(reader.Name)
					{
						case "id":
							mnProgress.Name = reader.Value;
							break;
						case "x":
							location.X = StrToNum(reader.Value);
							break;
						case "y":
							location.Y = StrToNum(reader.Value);
							break;
						case "w":
							proSize.Width = StrToNum(reader.Value);
							break;
						case "h":
							proSize.Height = StrToNum(reader.Value);
							break;
					}
				}
			}
			mnProgress.Location = location;
			// Without w and h, the bar stays 0 by 0.
			mnProgress.Size = proSize;
			//--

			// 追加フラグ(親のControlCollectionへの追加確認)
			if (parent != null)
			{
				// Progress bars have no addF attribute and are added whenever a parent exists.
				parent.Controls.Add( mnProgress );
			}
			//----
			
			return mnProgress;
		}
		#endregion
		
		#region publicメソッド群

		/// <summary>
		/// XMLデータで作成したConrol群から指定のIDの先頭のパーツを返す
		/// </summary>
		/// <param name="id">探すパーツのID名</param>
		/// <returns>パーツオブジェクト</returns>
		public object GetPartsObj(string id)
		{
			// This is a linear search over partsObj in creation order. It returns null when no
			// control has the id. When two parts share an id, the one created first is returned.
			object obj = null;
			foreach(object o in this.PartsObj)
			{
				// SubClassに無いControlの場合を見過ごさないように加えています。
				if ( o.GetType().IsSubclassOf( typeof( System.Windows.Forms.Control ) )
					|| o.GetType().Equals( typeof( System.Windows.Forms.Control ) ) )
				{
					// Matching compares Name exactly and is case-sensitive. Name is set from the
					// element's id attribute, so parts without an id keep the default Name.
					if (id == ((System.Windows.Forms.Control)o).Name)
					{
						obj = o;
						break;
					}
				}
			}
			// Callers cast the result to a concrete type, so an id naming a different kind of part
			// fails at that cast.
			return obj;
		}

		
		/// <summary>
		/// XMLから登録したが、親が指定されていないコントロ(パーツ)を指定の親に登録する
		/// 登録方法のFormがLoad後に行うほうがいい
		/// </summary>
		/// <param name="c"></param>
		public void ControlsAdd(Control.ControlCollection c)
		{
			Control ctrl;
			foreach(object o in this.PartsObj)
			{
				// Every entry is cast to Control. The list should therefore hold only controls
				// when this runs.
				ctrl = (Control)o;
				// Only parts without a parent are added. These are the MnOnOffButton parts not
				// claimed elsewhere, buttons built with addF="n", and all top-level parts when
				// parentForm was null. For example, with three parent-less buttons, all three join
				// c in creation order.
				if (ctrl.Parent == null)
				{
					c.Add(ctrl);
				}
			}
		}

		#endregion


		#region イベント発生処理取りまとめ
		/// <summary>
		/// MnButton MnButton の Clickイベントのデリゲート
		/// </summary>
		public event EventHandler MnButtonClick
		{
			// Subscribing attaches the handler to each MnButton already in partsObj. Buttons built
			// by a later MakeParts call miss it, so handlers should be added after the parts are
			// made.
			add
			{
				foreach(object o in this.PartsObj)
				{
					// The type check is exact, so subclasses of MnButton are not subscribed.
					if (o.GetType().Equals(typeof(MnButton)))
					{
						((MnButton)o).MnButtonClickEvent += value;
					}
				}
			}
			remove
			{
				foreach(object o in this.PartsObj)
				{
					if (o.GetType().Equals(typeof(MnButton)))
					{
						((MnButton)o).MnButtonClickEvent -= value;
					}
				}
			}
		}
		/// <summary>
		/// MnButton MnButton の MnButtonStartEvent イベントのデリゲート
		/// </summary>
		public event EventHandler MnButtonStartEvent
		{
			// Like MnButtonClick, this forwards to each MnButton present at the time of
			// subscription, matched by exact type.
			add
			{
				foreach(object o in this.PartsObj)
				{
					if (o.GetType().Equals(typeof(MnButton)))
					{
						((MnButton)o).MnButtonStartEvent += value;
					}
				}
			}
			remove
			{
				foreach(object o in this.PartsObj)
				{
					if (o.GetType().Equals(typeof(MnButton)))
					{
						((MnButton)o).MnButtonStartEvent -= value;
					}
				}
			}
		}
		/// <summary>
		/// MnButton MnButton の MnButtonEndEvent イベントのデリゲート
		/// </summary>
		public event EventHandler MnButtonEndEvent
		{
			// Removing a handler also walks the current parts. A button built after the handler
			// was added never had it, and removal from such a button changes nothing.
			add
			{
				foreach(object o in this.PartsObj)
				{
					if (o.GetType().Equals(typeof(MnButton)))
					{
						((MnButton)o).MnButtonEndEvent += value;
					}
				}
			}
			remove
			{
				foreach(object o in this.PartsObj)
				{
					if (o.GetType().Equals(typeof(MnButton)))
					{
						((MnButton)o).MnButtonEndEvent -= value;
					}
				}
			}
		}
		#endregion
		

		#region プロパティ
		/// <summary>
		/// XMLから生成したオブジェクト郡
		/// </summary>
		private System.Collections.ArrayList PartsObj
		{
			get
			{
				// The same list instance backs GetPartsObj, ControlsAdd and the event accessors.
				// Parts from every MakeParts call accumulate in it.
				return this.partsObj;
			}
		}

		/// <summary>
		/// Form上から出来上がったパーツを登録する場合指定する
		/// </summary>
		public Control ParentForm
		{
			get
			{
				return this.parentForm;
			}
			set
			{
				// A new value affects only later MakeParts calls and StrToNum results. Controls
				// already built keep their current parents.
				this.parentForm = value;
			}
		}
		#endregion
	}
}
