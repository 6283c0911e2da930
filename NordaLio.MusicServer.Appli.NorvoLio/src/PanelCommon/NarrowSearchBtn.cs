/*
 * A search-bar button that draws up to two text labels, each followed by a triangle image, on top
 * of the bar drawn by MnSingleBarBtn. Setting FirstName or SecondName measures the text. Setting
 * the matching visibility flag to true then lays out the label and triangle positions and NamePx
 * from those sizes. So the names, NameFont and TriangleMark must be set first, and the first label
 * must be laid out before the second. ActiveF is also copied into NonGrayFlag, which replaces the
 * active flag the base passes to its push and mark drawing.
 */
using System.Drawing;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon
{
	/// <summary>
	/// SearchControlパネルの絞込み用検索ボタン
	/// </summary>
	public class NarrowSearchBtn : MnSingleBarBtn
	{
		#region メンバ
		/// <summary>
		/// Pixels taken off the bar image width before it is cut into three equal slices.
		/// </summary>
		const int SIZE=2;

		private SizeF FirstNameSize;
		private SizeF SecondNameSize;

		private string firstName;
		private string secondName;

		private bool firstNameVisibleF;
		private bool secondNameVisibleF;

		private Image triangleMarkA;
		private Image triangleMark;

		private Point FirstNameLoc = new Point();
		private Point SecondNameLoc = new Point();

		private Rectangle FirstTrianglRec = new Rectangle();
		private Rectangle SecondTrianglRec = new Rectangle();

		/// <summary>
		/// Copy of ActiveF; the drawing overrides use it in place of the flag the base class passes
		/// in.
		/// </summary>
		private bool NonGrayFlag=true;

		private Color addStrCol = Color.FromArgb(179, 210, 227);
		#endregion

		public NarrowSearchBtn() :
			base()
		{
			// User painting with double buffering, so the bar and the labels drawn over it are
			// shown together without flicker.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			this.SpecialOffset = 1;
			this.Paint += new PaintEventHandler(NarrowSearchBtn_Paint);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}


		private void NarrowSearchBtn_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if(firstName!=null && firstNameVisibleF==true)
			{
				// Text and triangle move 1 pixel right and down while the button is pushed, and
				// both are always drawn one extra pixel lower.
				int num = CalcuDrawPoint();
				e.Graphics.DrawString(this.firstName, this.NameFont, new SolidBrush(addStrCol), new Point(this.FirstNameLoc.X+num, this.FirstNameLoc.Y+num+1));

				// ActiveF chooses the active or inactive triangle image.
				if(this.ActiveF==true)
					e.Graphics.DrawImage(triangleMarkA, new Rectangle(this.FirstTrianglRec.X+num, this.FirstTrianglRec.Y+num+1, this.FirstTrianglRec.Width, this.FirstTrianglRec.Height));
				else
					e.Graphics.DrawImage(triangleMark, new Rectangle(this.FirstTrianglRec.X+num, this.FirstTrianglRec.Y+num+1, this.FirstTrianglRec.Width, this.FirstTrianglRec.Height));
			}
			if(secondName!=null && secondNameVisibleF==true)
			{
				int num = CalcuDrawPoint();
				e.Graphics.DrawString(this.secondName, this.NameFont, new SolidBrush(addStrCol), new Point(this.SecondNameLoc.X+num, this.SecondNameLoc.Y+num+1));
				
				if(this.ActiveF==true)
					e.Graphics.DrawImage(triangleMarkA, new Rectangle(this.SecondTrianglRec.X+num, this.SecondTrianglRec.Y+num+1, this.SecondTrianglRec.Width, this.SecondTrianglRec.Height));
				else
					e.Graphics.DrawImage(triangleMark, new Rectangle(this.SecondTrianglRec.X+num, this.SecondTrianglRec.Y+num+1, this.SecondTrianglRec.Width, this.SecondTrianglRec.Height));
			}
		}

		/// <summary>
		/// ボタン演出
		/// </summary>
		/// <returns></returns>
		int CalcuDrawPoint()
		{
			int offsetX = 0;
			// Returns 1 only in the Push state, otherwise 0.
			if(this.ButtonStatus==BtnStatus.Push)
			{
				offsetX = 1;
			}
			return offsetX;
		}



		#region オーバーライド

		protected override void MakePushBtn(Rectangle wkRect,bool activeFlag)
		{
			// activeFlagが優先されるのでNonGrayFlagの値で固定
			this.ActiveF = NonGrayFlag;
			// Sets ActiveF through the override, which stores the same value back into
			// NonGrayFlag, then draws with NonGrayFlag instead of activeFlag.
			base.MakePushBtn(wkRect, NonGrayFlag);
		}

		/// <summary>
		/// Ignores activeFlag and always passes NonGrayFlag.
		/// </summary>
		protected override void MakeMark(bool activeFlag, BtnStatus status)
		{
			// drawMarkでgrayだと文字が緑色になる
			base.MakeMark(NonGrayFlag, status);
		}

		/// <summary>
		/// Active buttons use the base drawing; inactive ones build BarBtn from BarFocus when
		/// focused and from BarNomal otherwise. Each slice is (BarImgW - SIZE) / 3 wide, so a
		/// 92-pixel image gives 30.
		/// </summary>
		protected override void MakeNomalBtn(Rectangle wkRect,bool activeFlag)
		{
			if(activeFlag)
			{
				// 一度現在の背景書いての・・・
				base.MakeNomalBtn(wkRect, activeFlag);
			}
			else if(focuF)
			{
				BarBtn = new MnImageLine(
					BarFocus,
					new Size( (BarImgW - SIZE) / 3,BarImgH),
					wkRect,
					MnImageLine.DrawDirection.Horizon);
			}
			else
			{
				BarBtn = new Appli.NorvoLio.MnControl.Lib.MnImageLine(
					BarNomal,
					new Size((BarImgW - SIZE) / 3, BarImgH),
					wkRect,
					MnImageLine.DrawDirection.Horizon);
			}
		}

		#endregion

		#region プロパティ
		/// <summary>
		/// １つ目の名前
		/// </summary>
		public string FirstName
		{
			get{ return firstName; }
			set
			{
				this.firstName = value;
				// Measured when set, through a Graphics on the control's handle and within the
				// control's size; the result feeds the layout in the visibility setters.
				Graphics g = Graphics.FromHwnd(this.Handle);
				this.FirstNameSize = g.MeasureString(this.firstName, this.NameFont,
					new SizeF(this.Width, this.Height));
			}
		}

		/// <summary>
		/// ２つ目の名前
		/// </summary>
		public string SecondName
		{
			get{ return secondName; }
			set
			{
				this.secondName = value;
				Graphics g = Graphics.FromHwnd(this.Handle);
				this.SecondNameSize = g.MeasureString(this.secondName, this.NameFont,
					new SizeF(this.Width, this.Height));
				}
		}

		/// <summary>
		/// 1つ目の三角形の表示非表示セット
		/// </summary>
		public bool FirstNameVisibleF
		{
			get{ return firstNameVisibleF; }
			set
			{
				this.firstNameVisibleF = value;

				// Places the label at x 5 and the triangle 3 px after it, each centered in one
				// sixth of BarImg's height; NamePx adds 11 px, so a 40 px label with an 8 px
				// triangle gives 59. Setting false only stores the flag, without any new layout or
				// repaint.
				if(this.firstNameVisibleF==true)
				{
					this.NamePx = (int)this.FirstNameSize.Width + 
											this.triangleMark.Width + 5 + 6;
					this.FirstNameLoc = 
						new Point(5,
						(this.BarImg.Height/6 - (int)this.FirstNameSize.Height)/2);
					this.FirstTrianglRec =
						new Rectangle(5 + ((int)this.FirstNameSize.Width+3),
						(this.BarImg.Height/6 - this.triangleMark.Height)/2, 
						this.triangleMark.Width, 
						this.triangleMark.Height);
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// ２つ目の三角形の表示非表示セット
		/// </summary>
		public bool SecondNameVisibleF
		{
			get{ return secondNameVisibleF; }
			set
			{
				this.secondNameVisibleF = value;

				if(this.secondNameVisibleF==true)
				{
					// The second label starts where the first triangle ends: 5 + 40 + 8 + 3 = 56
					// with the numbers above. NamePx covers both labels, both triangles and 14 px
					// more.
					this.NamePx = (int)this.FirstNameSize.Width + 
											this.triangleMark.Width + 
											(int)this.SecondNameSize.Width + 
											this.triangleMark.Width + 5 + 9;
					this.SecondNameLoc = 
						new Point(this.FirstNameLoc.X + (int)this.FirstNameSize.Width + 
								    this.triangleMark.Width + 3,
									(this.BarImg.Height/6 - (int)this.SecondNameSize.Height)/2);
					this.SecondTrianglRec =
						new Rectangle(this.SecondNameLoc.X + (int)this.SecondNameSize.Width + 3,
						(this.BarImg.Height/6 - this.triangleMark.Height)/2, 
						this.triangleMark.Width, 
						this.triangleMark.Height);
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// strカラー
		/// </summary>
		public Color AddStrCol
		{
			set{ this.addStrCol = value; }
			get{ return this.addStrCol; }
		}

		/// <summary>
		/// 三角マークアクティブ
		/// </summary>
		public Image TriangleMarkA
		{
			set{ this.triangleMarkA = value; }
			get{ return this.triangleMarkA; }
		}

		/// <summary>
		/// 三角マーク非アクティブ
		/// </summary>
		public Image TriangleMark
		{
			set{ this.triangleMark = value; }
			get{ return this.triangleMark; }
		}

		/// <summary>
		/// Gray指定アクセッサー
		/// </summary>
		public override bool ActiveF
		{
			get{ return base.ActiveF; }
			set
			{
				// Stored before base.ActiveF is set, so the drawing overrides see the new value.
				NonGrayFlag = value;
				base.ActiveF=value;
			}
		}
		#endregion
	}
}
