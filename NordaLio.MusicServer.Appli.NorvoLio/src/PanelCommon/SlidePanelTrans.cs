/*
 * Lays out three vertically stacked panels on a parent form and paints their backgrounds from
 * clips of shared sprite images. The top panel is full width, the down panel is 4 pixels in on
 * each side, and an optional property panel sits below; shadow panels run down their right edges
 * and under them. Setting Width, Height, Size, TopPanelOnly or any default or minimum height runs
 * OnResize. OnResize computes heights in PanelSizeCulc, places every panel in OnLocation, sizes
 * the shadows and then rebuilds all size-dependent painters in StaticDataMake. Stored heights
 * start at -1, and their getters then derive values from Height. Dragging the bottom edge of the
 * top panel, or of the down panel while the property panel is shown, draws a preview line; on
 * release, height moves between the two neighbouring panels within their minimums.
 */
#pragma warning disable 1591
namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon
{
	using System;
	using System.Drawing;
	using System.Windows.Forms ;
	using System.Resources;
	using System.Diagnostics;
	using NordaLio.MusicServer.Appli.NorvoLio.Resource;
	using NordaLio.MusicServer.Appli.NorvoLio.Common;
	using NordaLio.MusicServer.Appli.NorvoLio.Screen;
	using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

	/// <summary>
	/// SlidePanelTrans の概要の説明です。
	/// </summary>
	public class SlidePanelTrans {

		// Panels.
		public SlidePanelBase	TopPanel ;
		/// <summary>
		/// Public so owners can reach the panels, but every layout pass resets their sizes and
		/// positions, so size or position changes made from outside last only until the next
		/// OnResize.
		/// </summary>
		public SlidePanelBase	DownPanel ;
		public SlidePanelBase	PropertyPanel ;
		/// <summary>
		/// Plain sibling controls on the parent form. Each paints the white backdrop and one shadow
		/// strip, and OnResize sizes and places each one around the content panels.
		/// </summary>
		private ShadowPanelBase ShadowTopPanel;
		private ShadowPanelBase ShadowDownPanel;
		private ShadowPanelBase ShadowPropPanel;
		private ShadowPanelBase ShadowBottomPanel;

		/// <summary>
		/// Width of the title band drawn down the left of the property panel; the
		/// control-background title band is 3 pixels narrower (PROPTITLEH + 1 - 4).
		/// </summary>
		static int PROPTITLEH = 105;
		
		//影 画像
		private static Image shadowUnderImage;
		/// <summary>
		/// Clipped once in the static constructor and shared by every instance; only the painters
		/// built from them belong to an instance.
		/// </summary>
		private static Image shadowRightImageTop;
		private static Image shadowRightImageDwn;
		private static Image shadowRightImageProp;
		private static Image shadowUnderImageP;

		private static Image shadowUnderTopOnlyImage;
		private static Image shadowRightTopOnlyImage;

		private static Image BackTopImage;
		private static Image BackTopGradSize;
		private static Image BackTopShadow;

		private static Image BackTopGrad;


		private static Image BackDownImage;
		private static Image BackDownGradSize;
		private static Image BackDownGrad;

		private static Image BackPropImage;
		private static Image BackPropGrad;
		private static Image BackPropLeft;
		private static Image BackPropGradLeft;

		private static Image BackWebImage;
		private static Image BackWebGradSize;
		private static Image BackWebGradLeft;

		/// <summary>
		/// Each painter takes its image, a size and a target rectangle at construction, so
		/// StaticDataMake must rebuild it whenever the panel it draws on changes size.
		/// </summary>
		private MnImageLine UnderShadow;
		private MnImageLine UnderShadowP;

		private MnImageLine RightShadowTop;
		private MnImageLine RightShadowDwn;
		private MnImageLine RightShadowProp;


		// 高速化のための静的データ
		private MnFrameShadow TopFrame;
		private MnImageLine TopGradLineSize;
		private MnImageLine TopGradLine;

		/// <summary>
		/// Cached image sizes, read on every layout pass instead of querying the images.
		/// </summary>
		private static int shadowUnderImageH;
		private static int shadowUnderImagePH;
		private static int shadowRightImageTopW;
		private static int shadowRightImageDwnW;
		private static int shadowRightImagePropW;

		private static int shadowUnderTopOnlyImageH;
		private static int shadowRightTopOnlyImageW;

		private static int BackTopGradH;

		private static int BackTopGradSizeH;
		private MnFrameShadow DownFrame;
		private static int BackDownGradSizeH;
		private static int BackDownGradH;
		private MnImageLine DownGradLineSize;
		private MnImageLine DownGradLine;

		private MnFrameShadow PropFrame;
		private static int BackPropGradH;
		private static int BackPropLeftH;
		private static int BackPropGradLeftH;
		private MnImageLine PropGradLine;
		private MnImageLine PropGradLineLeft;
		private Rectangle PropLeftRect;

		private static int BackWebGradLeftH;
		private static int BackWebGradSizeH;
		private static int BackWebImageH;
		private MnImageLine WebGradLineSize;
		private MnImageLine WebGradLine;
		private Rectangle WebBackRect;


		// コントロール
		private static int ShadowSize;
		/// <summary>
		/// Shared by both drag paths: a press in the resize band of the top or down panel sets it,
		/// and the matching release clears it. StartPoint holds the screen position the drag
		/// distance is measured from.
		/// </summary>
		private bool	MouseIsDown = false ;
		private Point StartPoint = new Point();
		private	Form ParentForm ;
		/// <summary>
		/// Preview line drawn while dragging; each commit method erases it before applying the new
		/// heights.
		/// </summary>
		private	ReverseLine ResizeLine ;
		/// <summary>
		/// Height of the band, in panel coordinates, at a panel's bottom edge where a non-right
		/// press starts a drag.
		/// </summary>
		static int RESIZEH = 7;

		private static Image CntrlBackDownImage;
		private static Image CntrlBackDownGrad;
		private static Image CntrlBackPropImage;
		private static Image CntrlBackPropGrad;
		private static int CntrlBackNormalH;
		private static int CntrlBackDownGradH;
		private static int CntrlBackPropGradH;
		/// <summary>
		/// Assigned only by the ControlStaticDataMake methods. The matching Control paint methods
		/// call LinePaint on these fields, so the make method has to run before the first paint.
		/// </summary>
		private MnImageLine CntrlDownGradLine;
		private MnImageLine CntrlDownGradLineScl;
		private MnImageLine CntrlPropGradLine;
		private MnImageLine CntrlPropGradLineScl;
		private Rectangle CntrlPropLeftRect;
		private MnImageLine CntrlPropGradLineLeft;
		private Rectangle CntrlDownRect;
		private Rectangle CntrlPropRect;
		private Rectangle CntrlDownRectScl;
		private Rectangle CntrlPropRectScl;

		private static Image Blueparts;
		private static int	BluepartsW;
		private static int	BluepartsH;


		/// <summary>
		/// Bounds of the whole group in parent coordinates; the panels follow them only when
		/// OnResize runs.
		/// </summary>
		private int top=0;
		private int left=0;
		private int width=0;
		private int height=0;
		private bool visible;
		private bool propertyDispF;
		private int limitWidth;

		#region static initializer
		/// <summary>
		/// Cuts every image from the window and shadow sheets, plus one tile from a third sheet for
		/// Blueparts, and stores the needed height or width beside each one.
		/// </summary>
		static SlidePanelTrans() {
			Image TopBackA = MnResource.GetPicture("window_png");
			Image ShadowSource = MnResource.GetPicture("window_shadow_png");

			// 1680*800高表示のPropertyPanelに合わせて、高さを224 -> 248と拡張しました。
			// これは、シャドウ小の画像を拡張して実現させています。

			shadowUnderImage = MnPaintLib.CreateClipImage(ShadowSource,52,39,38,12);
			shadowUnderImageH = shadowUnderImage.Height;
			// ShadowSize is also the amount taken off the group width for the top panel in
			// PanelSizeCulc, which leaves room for the right shadow.
			ShadowSize = shadowUnderImage.Height;

			shadowUnderImageP = MnPaintLib.CreateClipImage(ShadowSource,91,39,38,12);
			shadowUnderImagePH = shadowUnderImage.Height;

			shadowRightImageTop = MnPaintLib.CreateClipImage(ShadowSource,39,0,12,38);
			shadowRightImageTopW = shadowRightImageTop.Width;

			shadowRightImageDwn = MnPaintLib.CreateClipImage(ShadowSource,91,0,12,38);
			shadowRightImageDwnW = shadowRightImageDwn.Width;

			shadowRightImageProp = MnPaintLib.CreateClipImage(ShadowSource,117,13,12,38);
			shadowRightImagePropW = shadowRightImageProp.Width;

			shadowUnderTopOnlyImage = MnPaintLib.CreateClipImage(ShadowSource,0,26,38,12);
			shadowUnderTopOnlyImageH = shadowUnderTopOnlyImage.Height;

			shadowRightTopOnlyImage = MnPaintLib.CreateClipImage(ShadowSource,26,0,12,38);
			shadowRightTopOnlyImageW = shadowRightTopOnlyImage.Width;

			BackTopImage = MnPaintLib.CreateClipImage(TopBackA,0,0,26,26);

			//Topでもウインドウサイズ変更できたので、以下のウインドウパターンの修正をした。
			BackTopGradSize = MnPaintLib.CreateClipImage(TopBackA,0,32,26,74); BackTopGradSizeH = BackTopGradSize.Height;

			BackTopShadow = MnPaintLib.CreateClipImage(TopBackA,22,32,4,74); // Sizeと同じ画像
			BackTopGrad = MnPaintLib.CreateClipImage(TopBackA,0,112,26,74); BackTopGradH = BackTopGrad.Height;

			BackDownImage = MnPaintLib.CreateClipImage(TopBackA,32,0,26,26);
			BackDownGradSize = MnPaintLib.CreateClipImage(TopBackA,32,32,26,74); BackDownGradSizeH = BackDownGradSize.Height;
			BackDownGrad = MnPaintLib.CreateClipImage(TopBackA,32,112,26,74); BackDownGradH = BackDownGrad.Height;

			// Prop素材
			BackPropImage = MnPaintLib.CreateClipImage(TopBackA,64,0,26,26);
			BackPropGrad = MnPaintLib.CreateClipImage(TopBackA,64,112,26,74); BackPropGradH = BackPropGrad.Height;
			BackPropLeft = MnPaintLib.CreateClipImage(TopBackA,96,0,8,8); BackPropLeftH = BackPropLeft.Height;
			BackPropGradLeft = MnPaintLib.CreateClipImage(TopBackA,96,112,8,74); BackPropGradLeftH = BackPropGradLeft.Height;


			BackWebImage = MnPaintLib.CreateClipImage(TopBackA,112,0,8,8); BackWebImageH = BackWebImage.Height;
			//Webも高さ可変可能とした。
			BackWebGradSize = MnPaintLib.CreateClipImage(TopBackA,112,32,8,74); BackWebGradSizeH = BackWebGradSize.Height;
			BackWebGradLeft = MnPaintLib.CreateClipImage(TopBackA,112,112,8,74); BackWebGradLeftH = BackWebGradLeft.Height;

			CntrlBackDownImage = MnPaintLib.CreateClipImage(TopBackA,41,9,8,8);
			CntrlBackPropImage = MnPaintLib.CreateClipImage(TopBackA,73,9,8,8);
			CntrlBackNormalH = CntrlBackDownImage.Width;

			CntrlBackDownGrad = MnPaintLib.CreateClipImage(TopBackA,41,32,8,64);
			CntrlBackPropGrad = MnPaintLib.CreateClipImage(TopBackA,73,112,8,68);
			CntrlBackDownGradH = CntrlBackDownGrad.Height;
			CntrlBackPropGradH = CntrlBackPropGrad.Height;

			Image drawimagea = MnResource.GetPicture("tripartition_png");
			Blueparts = MnPaintLib.CreateClipImage( drawimagea, 73,73,8,8 ); BluepartsW = Blueparts.Width; BluepartsH = Blueparts.Height;
		}
		#endregion

		#region instance member variable
		// Prop Panel ok...

		private int topPanelHDef = -1;
		/// <summary>
		/// -1 means unset. The getters then derive defaults from Height, minimums from defaults,
		/// and current heights from defaults.
		/// </summary>
		private int topPanelHMin = -1;

		private int downPanelHDef = -1;
		private int downPanelHMin = -1;

		private int propPanelHDef = -1;
		private int propPanelHMin = -1;

		private int topPanelH = -1;
		private int downPanelH = -1;
		private int propPanelH = -1;

		/// <summary>
		/// When false, the top panel neither starts drags nor shrinks in PanelSizeCulc to make room
		/// for the panels below it.
		/// </summary>
		private bool topCanResize = true;
		#endregion

		/// <summary>
		/// Creates the three content panels and four shadow panels as children of parent, wires
		/// mouse, paint, enter and leave handlers, and builds the painters once from the initial
		/// sizes. The group is laid out only when a size setter runs OnResize.
		/// </summary>
		public SlidePanelTrans(Form parent) {
			ParentForm = parent;
			TopPanel = new SlidePanelBase();
			TopPanel.BackColor = ColDef.PANEL_BLUE;
			parent.Controls.Add(TopPanel) ;
			TopPanel.MouseDown += new MouseEventHandler(this.TopPanel_MouseDown);
			TopPanel.MouseMove += new MouseEventHandler(this.TopPanel_MouseMove);
			TopPanel.MouseUp += new MouseEventHandler(this.TopPanel_MouseUp);
			TopPanel.MouseLeave += new EventHandler(this.TopPanel_MouseLeave);

			DownPanel = new SlidePanelBase();
			parent.Controls.Add(DownPanel) ;
			DownPanel.MouseDown += new MouseEventHandler(this.DownPanel_MouseDown);
			DownPanel.MouseMove += new MouseEventHandler(this.DownPanel_MouseMove);
			DownPanel.MouseUp += new MouseEventHandler(this.DownPanel_MouseUp);
			DownPanel.MouseLeave += new EventHandler(this.DownPanel_MouseLeave);

			PropertyPanel = new SlidePanelBase();
			parent.Controls.Add(PropertyPanel) ;
			PropertyPanel.MouseDown += new MouseEventHandler(this.PropertyPanel_MouseDown);
			PropertyPanel.MouseUp += new MouseEventHandler(this.PropertyPanel_MouseUp);

			ResizeLine = new ReverseLine(Color.Gray,3);


			//外枠のカンバスへの描画
			TopPanel.Paint += new PaintEventHandler(TopPanel_Paint);
			DownPanel.Paint += new PaintEventHandler(DownPanel_Paint);
			PropertyPanel.Paint += new PaintEventHandler(PropertyPanel_Paint);

			// プロパティ表示OFF
			PropertyDispF = false;

			// Shadow panels are created only after PropertyDispF has gone through its virtual
			// setter; until then ShadowTopPanel is null, which OnResize checks before placing
			// anything.
			ShadowTopPanel = new ShadowPanelBase();
			ShadowTopPanel.Paint += new PaintEventHandler(this.ShadowTopPanel_Paint);

			ShadowDownPanel = new ShadowPanelBase();
			ShadowDownPanel.Paint += new PaintEventHandler(this.ShadowDownPanel_Paint);

			ShadowPropPanel = new ShadowPanelBase();
			ShadowPropPanel.Paint += new PaintEventHandler(this.ShadowPropPanel_Paint);

			ShadowBottomPanel = new ShadowPanelBase();
			ShadowBottomPanel.Paint += new PaintEventHandler(this.ShadowBottomPanel_Paint);

			parent.Controls.Add(ShadowTopPanel) ;
			parent.Controls.Add(ShadowDownPanel) ;
			parent.Controls.Add(ShadowPropPanel) ;
			parent.Controls.Add(ShadowBottomPanel) ;

			// Builds the painters so the Paint handlers find objects to draw with before the first
			// OnResize.
			StaticDataMake();

			// Focus entering or leaving any content panel is re-raised as SlidePanelEnter or
			// SlidePanelLeave, with this object as sender.
			TopPanel.Enter += new EventHandler(this.Panel_Enter);
			DownPanel.Enter += new EventHandler(this.Panel_Enter);
			PropertyPanel.Enter += new EventHandler(this.Panel_Enter);

			TopPanel.Leave += new EventHandler(this.Panel_Leave);
			DownPanel.Leave += new EventHandler(this.Panel_Leave);
			PropertyPanel.Leave += new EventHandler(this.Panel_Leave);
		}

		/// <summary>
		/// Panelのサイズを調整

		/// </summary>
		/// <param name="topH"></param>
		public virtual void TopPanelSizeSet(int topH)
		{

			// Keeps the combined top-plus-down height. For example, top 200 and down 300 with topH
			// 250 give calDif -50, so the down panel moves 50 pixels lower and shrinks to 250.
			// OnResize then recomputes the layout from the stored heights.
			int downPanelSum = TopPanel.Height + DownPanel.Height;
			int calDif = TopPanel.Height - topH; //計算に使用
			TopPanelH = topH;

			DownPanelH = downPanelSum - topH;       
 
			TopPanel.Height = this.TopPanelH;
			DownPanel.Location = new Point(this.DownPanel.Left-0, this.DownPanel.Top-calDif);
			DownPanel.Height = this.DownPanelH;

			OnResize();

		}

		/// <summary>
		/// Reads only the current sizes of the seven panels, so OnResize must apply panel and
		/// shadow sizes before calling it.
		/// </summary>
		private void StaticDataMake() {

			Rectangle clip;
			//影
			clip = new Rectangle(0,0,ShadowBottomPanel.Width,ShadowBottomPanel.Height);

			// In top-only mode the bottom shadow sits under the full-width top panel and uses the
			// top-only strip.
			if (!TopPanelOnly)
				UnderShadow = new MnImageLine(shadowUnderImage,new Size(12,12), clip,MnImageLine.DrawDirection.Horizon);
			else
				UnderShadow = new MnImageLine(shadowUnderTopOnlyImage,new Size(12,12), clip,MnImageLine.DrawDirection.Horizon);


			UnderShadowP = new MnImageLine(shadowUnderImageP,new Size(12,12), clip,MnImageLine.DrawDirection.Horizon);


			if (!TopPanelOnly)
			{
				clip = new System.Drawing.Rectangle(0,0,shadowRightImageTopW,ShadowTopPanel.Height);
				RightShadowTop     = new MnImageLine(shadowRightImageTop,new Size(12,12), clip,MnImageLine.DrawDirection.Vertical);
			}
			else
			{
				// In top-only mode the top panel's right shadow is made taller by the height of
				// the strip beneath it, so it extends past the panel's own height.
				clip = new System.Drawing.Rectangle(0,0,shadowRightImageTopW,ShadowTopPanel.Height+shadowUnderTopOnlyImageH);
				RightShadowTop     = new MnImageLine(shadowRightTopOnlyImage,new Size(12,12), clip,MnImageLine.DrawDirection.Vertical);
			}


			// With the property panel hidden, the down panel is last in the stack, so its right
			// shadow grows by the bottom strip's height; when the property panel is shown, the
			// property shadow takes that extra height instead.
			if ( PropertyDispF ) {
				clip = new System.Drawing.Rectangle(0,0,shadowRightImageDwnW,ShadowDownPanel.Height);
			} else {
				clip = new System.Drawing.Rectangle(0,0,shadowRightImageDwnW,ShadowDownPanel.Height+shadowUnderImagePH);
			}
			RightShadowDwn     = new MnImageLine(shadowRightImageDwn,new Size(12,12), clip,MnImageLine.DrawDirection.Vertical);

			clip = new System.Drawing.Rectangle(0,0,shadowRightImagePropW,ShadowPropPanel.Height+shadowUnderImagePH);
			RightShadowProp    = new MnImageLine(shadowRightImageProp,new Size(12,12), clip,MnImageLine.DrawDirection.Vertical);

			// Panelパターン

			Rectangle actRect;
			Rectangle gradRect;
			int gradH;
			int gradLocY;
			// Top Panel
			CulcGradHeight(TopPanel.Height,BackTopGradH,out gradLocY,out gradH);
			actRect  = new System.Drawing.Rectangle(0,22,TopPanel.Width,TopPanel.Height - 22);
			TopFrame = new MnFrameShadow(BackTopImage,8,actRect);
			gradRect = new System.Drawing.Rectangle(0,gradLocY,TopPanel.Width,gradH);
			TopGradLineSize = new MnImageLine(BackTopGradSize,new Size(8,BackTopGradSizeH),gradRect,MnImageLine.DrawDirection.Horizon);
			TopGradLine = new MnImageLine(BackTopGrad,new Size(8,BackTopGradH),gradRect,MnImageLine.DrawDirection.Horizon);

			// Down Panel
			CulcGradHeight(DownPanel.Height,BackDownGradH,out gradLocY,out gradH);
			actRect  = new System.Drawing.Rectangle(0,22,DownPanel.Width,DownPanel.Height-22);
			DownFrame = new MnFrameShadow(BackDownImage,8,actRect);
			gradRect = new System.Drawing.Rectangle(0,gradLocY,DownPanel.Width,gradH);
			DownGradLineSize = new MnImageLine(BackDownGradSize,new Size(8,BackDownGradSizeH),gradRect,MnImageLine.DrawDirection.Horizon);
			DownGradLine = new MnImageLine(BackDownGrad,new Size(8,BackDownGradH),gradRect,MnImageLine.DrawDirection.Horizon);
			// Downのグレイバック
			gradRect = new Rectangle(8,gradLocY,DownPanel.Width-16,gradH);
			WebGradLineSize = new MnImageLine(BackWebGradSize,new Size(2,BackWebGradSizeH),gradRect,MnImageLine.DrawDirection.Horizon);
			WebGradLine = new MnImageLine(BackWebGradLeft,new Size(2,BackWebGradLeftH),gradRect,MnImageLine.DrawDirection.Horizon);
			WebBackRect = new Rectangle(8,29,DownPanel.Width-16,DownPanel.Height-22-7);


			// プロパティパネル
			CulcGradHeight(PropertyPanel.Height,BackPropGradH,out gradLocY,out gradH);
			actRect  = new System.Drawing.Rectangle(0,22,PropertyPanel.Width,PropertyPanel.Height - 22);
			PropFrame = new MnFrameShadow(BackPropImage,8,actRect);

			gradRect = new System.Drawing.Rectangle(0,gradLocY,PropertyPanel.Width,gradH);
			PropGradLine = new MnImageLine(BackPropGrad,new Size(8,BackPropGradH),gradRect,MnImageLine.DrawDirection.Horizon);

			// Left title band: PROPTITLEH wide, starting 4 pixels in and running from y 22 to the
			// bottom.
			gradRect = new Rectangle(4,gradLocY,PROPTITLEH,gradH);
			PropGradLineLeft = new MnImageLine(BackPropGradLeft,new Size(2,BackPropGradH),gradRect,MnImageLine.DrawDirection.Horizon);
			PropLeftRect = new Rectangle(4,22,PROPTITLEH,PropertyPanel.Height-22);
		}

		/// <summary>
		/// Places a gradient whose own height is gradH at the bottom of a height h. For h 300 and
		/// gradH 74 it returns gradLocY 226 and calGradH 74; for h 50 it returns 0 and 50, so a
		/// short panel is covered entirely. For h 0 it returns 0 and 0.
		/// </summary>
		private void CulcGradHeight(int h,int gradH,out int gradLocY,out int calGradH) {
			if (h<=gradH) {
				calGradH = h;
				gradLocY = 0;
			} else {
				calGradH = gradH;
				gradLocY = h - gradH;
			}
		}

		/// <summary>
		/// Builds the down-style background for a w-by-h control: the fill covers the whole
		/// rectangle, and the gradient sits in its bottom rows. It must run before
		/// ControlDownPanelPaint.
		/// </summary>
		public void ControlStaticDataMakeDown(int h,int w) {
			int gradLocY;
			int calGradH;
			CulcGradHeight(h,CntrlBackDownGradH,out gradLocY,out calGradH);
			CntrlDownRect = new System.Drawing.Rectangle(0,0,w,h);
			Rectangle gradRect = new System.Drawing.Rectangle(0,gradLocY,w,calGradH);
			CntrlDownGradLine = new MnImageLine(CntrlBackDownGrad,new Size(2,CntrlBackDownGradH),gradRect,MnImageLine.DrawDirection.Horizon);
		}
	
		/// <summary>
		/// Same as ControlStaticDataMakeDown, but stores into the Scl fields drawn by
		/// ControlDownPanelPaintScl, so the two backgrounds can have different sizes.
		/// </summary>
		public void ControlStaticDataMakeDownScl(int h,int w) {
			int gradLocY;
			int calGradH;
			CulcGradHeight(h,CntrlBackDownGradH,out gradLocY,out calGradH);
			CntrlDownRectScl = new System.Drawing.Rectangle(0,0,w,h);
			Rectangle gradRect = new System.Drawing.Rectangle(0,gradLocY,w,calGradH);
			CntrlDownGradLineScl = new MnImageLine(CntrlBackDownGrad,new Size(2,CntrlBackDownGradH),gradRect,MnImageLine.DrawDirection.Horizon);
		}

		/// <summary>
		/// Unlike the other make methods, this one clips the gradient image itself when h is
		/// shorter than the image, keeping its bottom rows. For example, h 40 against a 68-row
		/// gradient keeps rows 28 to 67.
		/// </summary>
		public void ControlStaticDataMakeProp(int h,int w) {
			// hが０の場合は、大量にエラーが出るので、emptyで回避
			if (h<=0) return;
			int gradLocY;
			int calGradH;
			CulcGradHeight(h,CntrlBackPropGradH,out gradLocY,out calGradH);
			CntrlPropRect = new System.Drawing.Rectangle(0,0,w,h);


			Rectangle gradRect = new System.Drawing.Rectangle(0,gradLocY,w,calGradH);

			Image gradImage;
			if (h<CntrlBackPropGradH) {
				gradImage = MnPaintLib.CreateClipImage(CntrlBackPropGrad,0,CntrlBackPropGradH-h,8,h);
			} else {
				gradImage = CntrlBackPropGrad;
			}
			CntrlPropGradLine = new MnImageLine(gradImage,new Size(2,gradImage.Height),gradRect,MnImageLine.DrawDirection.Horizon);
	
	
			// The title-band gradient is PROPTITLEH - 3 wide, starting at x 0. When h is below
			// BackPropGradLeftH - 6, it takes the h rows that end 6 rows above the image's bottom;
			// otherwise it takes the top calGradH rows.
			gradRect = new Rectangle(0,gradLocY,PROPTITLEH+1 - 4,calGradH);
			if (h<BackPropGradLeftH-6) {
				gradImage = MnPaintLib.CreateClipImage(BackPropGradLeft,0,BackPropGradLeftH-6-h,8,h);
			} else {
				gradImage = MnPaintLib.CreateClipImage(BackPropGradLeft,0,0,8,calGradH);
			}
			CntrlPropGradLineLeft = new MnImageLine(gradImage,new Size(2,gradImage.Height),gradRect,MnImageLine.DrawDirection.Horizon);
			CntrlPropLeftRect = new System.Drawing.Rectangle(0,0,PROPTITLEH + 1 - 4,h);
		}
	
		/// <summary>
		/// Scl variant with no gradient clipping and no title band, so ControlPRopPanelPaintScl
		/// draws only the fill and the full gradient.
		/// </summary>
		public void ControlStaticDataMakePropScl(int h,int w) {
			int gradLocY;
			int calGradH;
			CulcGradHeight(h,CntrlBackPropGradH,out gradLocY,out calGradH);
			CntrlPropRectScl = new System.Drawing.Rectangle(0,0,w,h);
			Rectangle gradRect = new System.Drawing.Rectangle(0,gradLocY,w,calGradH);
	
			CntrlPropGradLineScl = new MnImageLine(CntrlBackPropGrad,new Size(2,CntrlBackPropGradH),gradRect,MnImageLine.DrawDirection.Horizon);
		}	

		/// <summary>
		/// Tiles the background image over the rectangle stored by the make method, then draws the
		/// gradient over that fill.
		/// </summary>
		public void ControlDownPanelPaint(object sender, System.Windows.Forms.PaintEventArgs e) {	// Pattern
			MnPaintLib.PatternDraw(e.Graphics,CntrlBackDownImage,CntrlDownRect,new Rectangle(0,0,8,8));
			CntrlDownGradLine.LinePaint(e);
		}

		public void ControlDownPanelPaintScl(object sender, System.Windows.Forms.PaintEventArgs e) {	// Pattern
			MnPaintLib.PatternDraw(e.Graphics,CntrlBackDownImage,CntrlDownRectScl,new Rectangle(0,0,8,8));
			CntrlDownGradLineScl.LinePaint(e);
		}

		/// <summary>
		/// Adds the title band over the main fill: the tiled BackPropLeft first, then the clipped
		/// left gradient.
		/// </summary>
		public void ControlPRopPanelPaint(object sender, System.Windows.Forms.PaintEventArgs e) {	// Pattern
			MnPaintLib.PatternDraw(e.Graphics,CntrlBackPropImage,CntrlPropRect,new Rectangle(0,0,8,8));
			MnPaintLib.PatternDraw(e.Graphics,BackPropLeft,CntrlPropLeftRect,new Rectangle(0,0,BackPropLeftH,BackPropLeftH));
			CntrlPropGradLine.LinePaint(e);
			CntrlPropGradLineLeft.LinePaint(e);
		}

		public void ControlPRopPanelPaintScl(object sender, System.Windows.Forms.PaintEventArgs e) {	// Pattern
			MnPaintLib.PatternDraw(e.Graphics,CntrlBackPropImage,CntrlPropRectScl,new Rectangle(0,0,8,8));
			CntrlPropGradLineScl.LinePaint(e);
		}

		/// <summary>
		/// Tiles Blueparts over a rectangle of contrlSize anchored at the graphics origin.
		/// </summary>
		static public void CntrlBlueBackDraw(Point loc, Size contrlSize , Graphics g,int h) {
			Rectangle rect = new Rectangle(0,0,contrlSize.Width,contrlSize.Height);
			MnPaintLib.PatternDraw(g,Blueparts,rect,new Rectangle(0,0,BluepartsW,BluepartsH));
		}

		/// <summary>
		/// Each right shadow first paints the white backdrop for its own location and size (the
		/// dialog variant when OnDialogF is set), then draws its shadow strip over it.
		/// </summary>
		private void ShadowTopPanel_Paint(object sender, PaintEventArgs e) {
			if (!ondialogF)
				WhitePlaneScreen.CntrlWhiteBackDraw(ShadowTopPanel.Location,ShadowTopPanel.Size,e.Graphics);
			else
				WhitePlaneScreen.CntrlWhiteBackDrawforDialog(ShadowTopPanel.Location,ShadowTopPanel.Size,e.Graphics);
			RightShadowTop.LinePaint(e);
		}

		private void ShadowDownPanel_Paint(object sender, PaintEventArgs e) {
			if (!ondialogF)
				WhitePlaneScreen.CntrlWhiteBackDraw(ShadowDownPanel.Location,ShadowDownPanel.Size,e.Graphics);
			else
				WhitePlaneScreen.CntrlWhiteBackDrawforDialog(ShadowDownPanel.Location,ShadowDownPanel.Size,e.Graphics);
			RightShadowDwn.LinePaint(e);
		}

		private void ShadowPropPanel_Paint(object sender, PaintEventArgs e) {
			if (!ondialogF)
				WhitePlaneScreen.CntrlWhiteBackDraw(ShadowPropPanel.Location,ShadowPropPanel.Size,e.Graphics);
			else
				WhitePlaneScreen.CntrlWhiteBackDrawforDialog(ShadowPropPanel.Location,ShadowPropPanel.Size,e.Graphics);
			RightShadowProp.LinePaint(e);
		}

		/// <summary>
		/// The bottom shadow always uses the normal backdrop and picks its strip by PropertyDispF.
		/// </summary>
		private void ShadowBottomPanel_Paint(object sender, PaintEventArgs e) {
			WhitePlaneScreen.CntrlWhiteBackDraw(ShadowBottomPanel.Location,ShadowBottomPanel.Size,e.Graphics);
			if (PropertyDispF)
				UnderShadowP.LinePaint(e);
			else
				UnderShadow.LinePaint(e);
		}
		#region location
		/// <summary>
		/// Stacks the panels from (Left, Top). The down and property panels start 4 pixels right of
		/// the top panel and are 8 narrower, so their right edges end 4 pixels short of the top's.
		/// For example, Left 10 and a top width of 488 put the top's right shadow at x 498 and the
		/// lower shadows at x 494, the down panel's right edge.
		/// </summary>
		private void OnLocation() {
			TopPanel.Location = new Point(Left, Top);
			DownPanel.Location = new Point(Left + 4, TopPanel.Height + Top);
			PropertyPanel.Location = new Point(Left + 4, TopPanel.Height + DownPanel.Height + Top);

			ShadowTopPanel.Location = new Point(TopPanel.Width + Left, Top);
			ShadowDownPanel.Location = new Point(TopPanel.Width - 4 + Left, TopPanel.Height + Top);
			ShadowPropPanel.Location = new Point(TopPanel.Width - 4 + Left, TopPanel.Height + DownPanel.Height + Top);
			// In top-only mode the bottom shadow starts at Left under the full-width top panel;
			// the zero-height lower panels put it directly below the top.
			if (!TopPanelOnly)
				ShadowBottomPanel.Location = new Point(Left + 4, TopPanel.Height + DownPanel.Height + PropertyPanel.Height + Top);
			else
			    ShadowBottomPanel.Location = new Point(Left, TopPanel.Height + DownPanel.Height + PropertyPanel.Height + Top);

		}
		#endregion

		#region OnResize
		/// <summary>
		/// in window reseize OR init.
		/// </summary>
		protected void OnResize() {

			// Order matters: heights first, then positions that depend on them, then shadow sizes,
			// and only then StaticDataMake, which reads all of those sizes.
			if (Height <= 0) {
				//Height値が0以下の場合、処理を中断。

				return ;
			}
			// サイズの決定
			PanelSizeCulc();

			// Skips placement while the shadow panels are not yet created; only the panel sizes
			// are computed then.
			if (ShadowTopPanel != null) {
				// 注意 Topと、Downの間のサイズが、4で、Prop,Downの間が0である。

				// 影の場所の指定
				OnLocation();

				ShadowTopPanel.Size = new Size(shadowRightImageTopW,TopPanel.Height);
				ShadowDownPanel.Size = new Size(shadowRightImageDwnW,DownPanel.Height);
				// A hidden property panel gets a zero-height shadow, because StaticDataMake
				// lengthens the down panel's shadow instead.
				if (PropertyDispF)
					ShadowPropPanel.Size = new Size(shadowRightImagePropW,PropertyPanel.Height);
				else
					ShadowPropPanel.Size = new Size(shadowRightImagePropW,0);

				// The bottom shadow spans the lower panels plus the right-shadow width; in
				// top-only mode it spans the top panel instead.
				if (!TopPanelOnly)
					ShadowBottomPanel.Size = new Size(PropertyPanel.Width + shadowRightImageDwnW , shadowUnderImageH);
				else
					ShadowBottomPanel.Size = new Size(TopPanel.Width + shadowRightImageDwnW , shadowUnderImageH);

				//再生成
				StaticDataMake();

				// 影 Refresh
				ShadowTopPanel.Invalidate();
				ShadowDownPanel.Invalidate();
				ShadowPropPanel.Invalidate();
				ShadowBottomPanel.Invalidate();

			}
		}
		#endregion

		#region PanelSizeCulc
		private void PanelSizeCulc() {
			// プロパティ表示はPropHideモードに切り替わる。
			if (LimitHeigt > Height) {
				// Below the summed minimums the panels keep their previous sizes instead of
				// shrinking further.
				return;
			}
			
			// Works on copies of the stored heights, then writes back what the panels actually
			// received, so the next pass starts from the applied sizes.
			int downPanelH;
			int propPanelH = PropPanelH;
			int topPanelH  = TopPanelH;





			//プロパティ表示のみのモード(Tab仕様依存)
			if (TopPanelOnly) {

				// The top panel takes all the height above the bottom shadow, and the down and
				// property panels collapse to zero.
				topPanelH = Height - shadowUnderImageH;

				//下段は当面表示なし。
				downPanelH = 0;
				propPanelH = 0;

				TopPanel.Size = new Size(Width - ShadowSize,topPanelH);
				DownPanel.Size = new Size(TopPanel.Width - 8,downPanelH);
				PropertyPanel.Size = new Size(TopPanel.Width - 8 , 0);

				this.DownPanelH   = DownPanel.Height;
				this.TopPanelH    = TopPanel.Height;
				return;
			} 

			if (PropertyDispF) {

				// The down panel absorbs the slack. Height 600, top 200, prop 150 and a 12-pixel
				// under shadow leave 238. If DownPanelHMin is 300, the missing 62 come from prop,
				// leaving 88. If PropPanelHMin is 100 and the top may resize, prop's 12-pixel
				// shortfall comes from top, giving 188 + 300 + 100 + 12 = 600.
				downPanelH = Height - topPanelH - propPanelH - shadowUnderImageH;


				//downPanelH -> TopPanel
				if (downPanelH < this.DownPanelHMin) {
					int dif = this.DownPanelHMin - downPanelH;
					downPanelH = this.DownPanelHMin;

					propPanelH = propPanelH - dif;

					// If the top cannot resize, prop keeps its reduced height even when that is
					// below its minimum.
					if (propPanelH < this.PropPanelHMin && topCanResize==true) {
						dif = this.PropPanelHMin - propPanelH;
						propPanelH = this.PropPanelHMin;
						topPanelH = topPanelH - dif;
					} 
				} 

				TopPanel.Size = new Size(Width - ShadowSize,topPanelH);
				DownPanel.Size = new Size(TopPanel.Width - 8,downPanelH);
				PropertyPanel.Size = new Size(TopPanel.Width - 8 , propPanelH);

				this.DownPanelH   = DownPanel.Height;
				this.TopPanelH    = TopPanel.Height;
				this.PropPanelH   = PropertyPanel.Height;

			} else {
				// DownPanel
				downPanelH = Height - topPanelH - shadowUnderImageH;
				if (downPanelH < this.DownPanelHMin && topCanResize==true) {
					int dif = this.DownPanelHMin - downPanelH;
					downPanelH = this.DownPanelHMin;

					topPanelH = topPanelH - dif;
				}


				TopPanel.Size = new Size(Width - ShadowSize,topPanelH);

				DownPanel.Size = new Size(TopPanel.Width - 8,downPanelH);
				PropertyPanel.Size = new Size(TopPanel.Width - 8 , 0);

				this.DownPanelH   = DownPanel.Height;
				this.TopPanelH    = TopPanel.Height;
			}
		}
		#endregion



		#region MouseHandler

		#region TopPanel
		/// <summary>
		/// MouseAttach fires on every press, before the resize checks. A non-right press within
		/// RESIZEH of the bottom edge starts a drag and captures the mouse, so moves and the
		/// release still arrive outside the panel; StartPoint is recorded either way.
		/// </summary>
		private void TopPanel_MouseDown(object sender, MouseEventArgs e) {
			OnMouseAttach(new EventArgs());

			// リサイズ不可なら不可
			if (TopCanResize == false) return;

			if (e.Button == MouseButtons.Right) return;

			if ((e.Y >= this.TopPanel.Height-RESIZEH)  && (e.Y <= this.TopPanel.Height)) {
				MouseIsDown = true;
				TopPanel.Capture = true;
			}
			StartPoint = Cursor.Position;
		}

		/// <summary>
		/// Shows the split cursor inside the band or during a drag. While dragging, the preview is
		/// drawn only when the cursor is between the top panel's top and the bottom of the lowest
		/// visible panel; its height is the top height plus the cursor's movement since StartPoint.
		/// </summary>
		private void TopPanel_MouseMove(object sender, MouseEventArgs e) {
			Point Pickuppt = Cursor.Position;

			if (TopCanResize == false) return;

			if (e.Y >= this.TopPanel.Height-RESIZEH  && (e.Y <= this.TopPanel.Height)) {
				TopPanel.Cursor = Cursors.HSplit;
			} else if (MouseIsDown == true) {
				TopPanel.Cursor = Cursors.HSplit;
			} else {
				TopPanel.Cursor = Cursors.Default;
			}

			if (this.MouseIsDown == true) {
				Point tempPickuppt = ParentForm.PointToScreen(this.TopPanel.Location);

				int maxLimit;

				if (PropertyDispF) {
					Point tempPickupptMax = ParentForm.PointToScreen(this.PropertyPanel.Location);
					maxLimit = tempPickupptMax.Y + this.PropertyPanel.Height;
				} else {
					Point tempPickupptMax = ParentForm.PointToScreen(this.DownPanel.Location);
					maxLimit = tempPickupptMax.Y + this.DownPanel.Height;
				}
				Point mousePickup = Cursor.Position;

				if (mousePickup.Y >= tempPickuppt.Y) {
					if (Cursor.Position.Y <= (maxLimit)) {
						this.ResizeLine.DrawLine(ParentForm.PointToScreen(this.TopPanel.Location),new Size(TopPanel.Width, (this.TopPanel.Height + (Pickuppt.Y-this.StartPoint.Y))));
					}
				}
			}
		}
		/// <summary>
		/// Commits a drag. It erases the preview, then moves actPoint pixels between top and down,
		/// clamped so neither goes below its minimum. For example, top 200, down 300 and a 50-pixel
		/// drag up with TopPanelHMin 180 give actPoint -20: top becomes 180, and down becomes 320
		/// and moves 20 up.
		/// </summary>
		private void TopPanelWinResize() {
			Point Pickuppt = Cursor.Position;

			if (this.ResizeLine.BeforeDraw == true) {
				ResizeLine.ResetLine();
			}
			if (TopCanResize == false) return;

            
			//移動量計算
			int limitPoint = this.TopPanel.Height;
			int actPoint = Pickuppt.Y - this.StartPoint.Y;
			int calPoint = this.TopPanel.Height + actPoint;
            
			if (calPoint < TopPanelHMin) {
				calPoint = TopPanelHMin;
				actPoint = calPoint - limitPoint;
			}

			int grdPickupPoint = this.DownPanel.Height - actPoint;
			if (grdPickupPoint < DownPanelHMin) {
				grdPickupPoint = DownPanelHMin;
				actPoint = this.DownPanel.Height - grdPickupPoint;
			}

			// Both panels are hidden while heights and position change, and shown again after
			// OnResize has rebuilt the painters for the new sizes.
			TopPanel.Visible = false;
			DownPanel.Visible = false;

			TopPanel.Height = TopPanel.Height + actPoint;
			DownPanel.Height = DownPanel.Height - actPoint;
			DownPanel.Top = DownPanel.Top + actPoint; 
			DownPanelH = DownPanel.Height;
			TopPanelH = TopPanel.Height;
			OnResize();
			(TopPanel as Control).Invalidate();
			(DownPanel as Control).Invalidate();
			TopPanel.Visible = true;
			DownPanel.Visible = true;
			StartPoint = Pickuppt;
		}
		/// <summary>
		/// Commits only if a drag started on this panel, then releases the capture.
		/// </summary>
		private void TopPanel_MouseUp(object sender, MouseEventArgs e) {
			Debug.WriteLine("Top Panel mouse UP");

			// リサイズ不可なら不可
			if (TopCanResize == false) return;
			
			if (this.MouseIsDown == true) {
				TopPanelWinResize();
				
				this.MouseIsDown = false;
				TopPanel.Capture = false;
			}
		}

		private	void TopPanel_MouseLeave(object sender, EventArgs e) {
			TopPanel.Cursor = Cursors.Default;
		}
		#endregion

		#region DownPanel
		/// <summary>
		/// The down panel's bottom edge borders the property panel, so it can be dragged only while
		/// that panel is shown.
		/// </summary>
		private void DownPanel_MouseDown(object sender, MouseEventArgs e) {
			OnMouseAttach(new EventArgs());

			if (PropertyDispF == false) return;

			if (e.Button == MouseButtons.Right) return;

			if ((e.Y >= this.DownPanel.Height-RESIZEH) && (e.Y <= this.DownPanel.Height)) {
				MouseIsDown = true;
				DownPanel.Capture = true;
			}
			StartPoint = Cursor.Position;
		}

		private void DownPanel_MouseUp(object sender, MouseEventArgs e) {
			// リサイズできないなら除外
			if (PropertyDispF == false) return;

			if (this.MouseIsDown == true) {
				DownPanelWinResize();
				this.MouseIsDown = false;
				DownPanel.Capture = false;
			}
		}
		/// <summary>
		/// Works like the top panel's move handler; the preview's allowed range runs from the top
		/// panel's top to the property panel's bottom.
		/// </summary>
		private void DownPanel_MouseMove(object sender, MouseEventArgs e) {
			Point Pickuppt = Cursor.Position;
			if (PropertyDispF == false) return;

			if (e.Y >= this.DownPanel.Height-RESIZEH  && (e.Y <= this.DownPanel.Height)) {
				DownPanel.Cursor = Cursors.HSplit;
			} else if (MouseIsDown == true) {
				DownPanel.Cursor = Cursors.HSplit;
			} else {
				DownPanel.Cursor = Cursors.Default;
			}

			if (this.MouseIsDown == true) {
				Point tempPickuppt = ParentForm.PointToScreen(this.TopPanel.Location);
				Point tempPickupptMax = ParentForm.PointToScreen(this.PropertyPanel.Location);

				Point mousePickup = Cursor.Position;

				if (mousePickup.Y >= tempPickuppt.Y) {
					if (Cursor.Position.Y <= (tempPickupptMax.Y + this.PropertyPanel.Height)) {
						this.ResizeLine.DrawLine(ParentForm.PointToScreen(this.DownPanel.Location),new Size(DownPanel.Width, this.DownPanel.Height + (Pickuppt.Y-this.StartPoint.Y)));
					}
				}
			}
		}
		private void DownPanel_MouseLeave(object sender, EventArgs e) {
			DownPanel.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Same clamping as TopPanelWinResize, but between down and property. For example, down
		/// 250, property 150 and a 100-pixel drag down with PropPanelHMin 100 (and DownPanelHMin at
		/// most 350) give actPoint 50, leaving down 300 and property 100.
		/// </summary>
		private void DownPanelWinResize() {
			Point Pickuppt = Cursor.Position;
			// リサイズ不可もう一度リサイズできるから
			if (PropertyDispF == false) return;

			if (this.ResizeLine.BeforeDraw == true) {
				ResizeLine.ResetLine();
			}
            
			//移動量計算
			int limitPoint = this.DownPanel.Height;
			int actPoint = Pickuppt.Y - this.StartPoint.Y;
			int calPoint = this.DownPanel.Height + actPoint;
            
			if (calPoint < this.DownPanelHMin) {
				calPoint = this.DownPanelHMin;
				actPoint = calPoint - limitPoint;
			}

			int grdPickupPoint = this.PropertyPanel.Height - actPoint;
			if (grdPickupPoint < this.PropPanelHMin) {
				grdPickupPoint = this.PropPanelHMin;
				actPoint = this.PropertyPanel.Height - grdPickupPoint;
			}

			DownPanel.Visible = false;
			PropertyPanel.Visible = false;
			DownPanel.Height = DownPanel.Height + actPoint;
			PropertyPanel.Height = PropertyPanel.Height - actPoint;
			PropertyPanel.Top = PropertyPanel.Top + actPoint;
			this.DownPanelH = DownPanel.Height;
			this.PropPanelH = PropertyPanel.Height;
			OnResize();

			(DownPanel as Control).Invalidate();
			(PropertyPanel as Control).Invalidate();

			DownPanel.Visible = true;
			PropertyPanel.Visible = true;
			StartPoint = Pickuppt;
		}

		#endregion




		#endregion
		
		#region TopDown(Prop?)Panel Paint

		/// <summary>
		/// Draws the frame, then the gradient; a resizable top panel gets the Size gradient image,
		/// a fixed one the plain one.
		/// </summary>
		protected virtual void TopPanel_Paint(object sender, PaintEventArgs e) {
			TopFrame.ShadowFillPaint(e.Graphics);
			if (TopCanResize)
				TopGradLineSize.LinePaint(e);
			else
				TopGradLine.LinePaint(e);
		}

		/// <summary>
		/// Uses the Size gradient while the property panel is shown, which is when this panel's
		/// edge can be dragged. DownPanelGradBack adds the inset web background and its gradient on
		/// top.
		/// </summary>
		protected virtual void DownPanel_Paint(object sender, PaintEventArgs e) {
			DownFrame.ShadowFillPaint(e.Graphics);
			if (PropertyDispF) {
				DownGradLineSize.LinePaint(e);
				if (DownPanelGradBack==true) {
					MnPaintLib.PatternDraw(e.Graphics,BackWebImage,WebBackRect,new Rectangle(0,0,BackWebImageH,BackWebImageH));
					WebGradLineSize.LinePaint(e);
				}
			} else {
				DownGradLine.LinePaint(e);
				if (DownPanelGradBack==true) {
					MnPaintLib.PatternDraw(e.Graphics,BackWebImage,WebBackRect,new Rectangle(0,0,BackWebImageH,BackWebImageH));
					WebGradLine.LinePaint(e);
				}
			}
		}

		//プロパティ部分
		protected virtual void	PropertyPanel_Paint(object sender, PaintEventArgs e) {
			// Draws the frame, then the left title band, then both gradients over them.
			PropFrame.ShadowFillPaint(e.Graphics);
			MnPaintLib.PatternDraw(e.Graphics,BackPropLeft,PropLeftRect,new Rectangle(0,0,BackPropLeftH,BackPropLeftH));

			PropGradLine.LinePaint(e);
			PropGradLineLeft.LinePaint(e);
		}

		private void PropertyPanel_MouseDown(object sender, MouseEventArgs e) {
			OnMouseAttach(new EventArgs());
		}

		private void PropertyPanel_MouseUp(object sender, MouseEventArgs e) {
			Trace.WriteLine("PropertyPanelMouseUp!!");
		}

		private void PropertyPanel_MouseMove(object sender, MouseEventArgs e) {
			if (MouseIsDown == true) {
				DownPanel.Cursor = Cursors.HSplit;
			} else {
				DownPanel.Cursor = Cursors.Default;
			}
		}

		#endregion

		#region Event

		#region PanelMouseAttach
		// MouseUpはPropertyPanelにないので、使ってはいけない。
		//これらの　Attchは、クリック時のwe11の移動に使う。
		//これをすると、Panel間の移動ができない問題があった。たぶんMouseDownが発生しなくなるから2004/02/28//
		//その後、MouseDownを復活した。子Controlとして追加していない場合Panel_AttchEventが来なくなった。

		public void Panel_MouseAttach(object sender, EventArgs e) {
			// Public so other controls' events can be routed here; it raises MouseAttach just as
			// the panels' mouse-down handlers do.
			OnMouseAttach(new EventArgs());
		}


		/// <summary>
		/// Raised with this object as sender, not the panel that was clicked.
		/// </summary>
		public event MouseAttachEventHandler MouseAttach;
		public delegate void MouseAttachEventHandler(object sender, EventArgs e);

		protected void OnMouseAttach(EventArgs e) {
			if (MouseAttach != null) {
				MouseAttach(this,e);
			}
		}
		#endregion
		#region Invalidate
		/// <summary>
		/// Repaints the three content panels only; OnResize invalidates the shadow panels.
		/// </summary>
		public void Invalidate() {
			TopPanel.Invalidate();
			DownPanel.Invalidate();
			PropertyPanel.Invalidate();
		}
		#endregion
		#region panel enter
		private void Panel_Enter(object sender, EventArgs e) {
			OnSlidePanelEnter(e);
		}


		public event SlidePanelEnterEventHandler SlidePanelEnter;
		public delegate void SlidePanelEnterEventHandler(object sender, EventArgs e);

		protected void OnSlidePanelEnter(EventArgs e) {
			if (SlidePanelEnter != null) {
				SlidePanelEnter(this,e);
			}
		}
		#endregion
		#region panel leave
		private void Panel_Leave(object sender, EventArgs e) {
			OnSlidePanelLeave(e);
		}


		public event SlidePanelLeaveEventHandler SlidePanelLeave;
		public delegate void SlidePanelLeaveEventHandler(object sender, EventArgs e);

		protected void OnSlidePanelLeave(EventArgs e) {
			if (SlidePanelLeave != null) {
				SlidePanelLeave(this,e);
			}
		}
		#endregion

		#endregion

		#region Property
		/// <summary>
		/// Top and Left only store the value; the panels move at the next OnResize, and setting
		/// Location alone moves nothing.
		/// </summary>
		public int Top {
			get {
				return this.top;
			}
			set {
				this.top = value;
			}
	}
		public int Left {
			get {
				return this.left;
			}
			set {
				this.left = value;
			}
		}
		public Point Location {
			get {
				return new Point(Left,Top);
			}
			set {
				Top = value.Y;
				Left = value.X;
			}
		}
		/// <summary>
		/// Width runs a layout pass without invalidating the content panels, Height also
		/// invalidates them, and Size sets both fields before a single layout pass.
		/// </summary>
		public int Width {
			get {
				return  this.width;
			}
			set {
				this.width = value;
				this.OnResize();
			}
		}
		public int Height {
			get {
				return this.height;
			}
			set {
				this.height = value;
				OnResize();
				Invalidate();
			}
	}
		public Size Size {
			get {
				return new Size(Width,Height);
			}
			set {
				width = value.Width;
				height = value.Height;
				OnResize();
			}
		}

		/// <summary>
		/// Applies to all seven panels at once.
		/// </summary>
		public virtual bool Visible {
			get {
				return visible;
			}
			set {
				visible = value;
				this.TopPanel.Visible  = visible;
				this.DownPanel.Visible = visible;
				this.PropertyPanel.Visible  = visible;

				this.ShadowTopPanel.Visible   = visible;
				this.ShadowDownPanel.Visible  = visible;
				this.ShadowPropPanel.Visible  = visible;
				this.ShadowBottomPanel.Visible= visible;
			}
		}

		/// <summary>
		/// The setter does not run a layout pass; the property panel appears or hides at the next
		/// OnResize.
		/// </summary>
		public virtual bool PropertyDispF {
			get {
				return propertyDispF;
			}
			set {
				propertyDispF = value;
			}
		}

		//垂直移動(Top,Downのみの時)
		private bool topPanelOnly;

		/// <summary>
		/// An unset default is a third of the current Height, so it follows resizes until a value
		/// is assigned; each setter runs a layout pass.
		/// </summary>
		public int TopPanelHDef {
			get {
				if (topPanelHDef == -1) {
					return Height / 3;
				} else {
					return topPanelHDef;
				}
			}
			set {
				this.topPanelHDef = value;
				OnResize();

			}
		}
		/// <summary>
		/// An unset minimum equals the default, so with only defaults the top panel cannot shrink
		/// below a third of Height.
		/// </summary>
		public int TopPanelHMin {
			get {
				if (topPanelHMin == -1) {
					return this.TopPanelHDef;
				} else {
					return topPanelHMin;
				}
			}
			set {
				this.topPanelHMin = value;
				OnResize();
			}
		}
		public int DownPanelHDef {
			get {
				if (downPanelHDef == -1) {
					return Height / 3;
				} else {
					return downPanelHDef;
				}
			}
			set {
				this.downPanelHDef = value;
				OnResize();

			}
		}
                                                                                  
		public int DownPanelHMin {
			get {
				if (downPanelHMin == -1) {
					return this.DownPanelHDef;
				} else {
					return downPanelHMin;
				}
			}
			set {
				this.downPanelHMin = value;
				OnResize();

			}
		}
		/// <summary>
		/// When unset, it takes what the two current heights leave minus 11: Height 600 with
		/// default top and down heights of 200 each gives 189.
		/// </summary>
		public int PropPanelHDef {
			get {
				if (propPanelHDef == -1) {
					return Height - this.DownPanelH - this.TopPanelH - 11;
				} else {
					return propPanelHDef;
				}
			}
			set {
				this.propPanelHDef = value;
				OnResize();

	}
		}
		public int PropPanelHMin {
			get {
				if (propPanelHMin == -1) {
					return this.PropPanelHDef;
				} else {
					return propPanelHMin;
				}
			}
			set {
				this.propPanelHMin = value;
				OnResize();
			}
		}
		/// <summary>
		/// Current heights fall back to their defaults while unset. PanelSizeCulc and the drag
		/// commits write them, and from then on they stop following Height.
		/// </summary>
		protected int TopPanelH {
			get {
				if (topPanelH == -1) {
					return this.TopPanelHDef;
				} else {
					return topPanelH;
				}
			}
			set {
				this.topPanelH = value;
			}
		}
		protected int DownPanelH {
			get {
				if (downPanelH == -1) {
					return this.DownPanelHDef;
				} else {
					return downPanelH;
				}
			}
			set {
				this.downPanelH = value;
			}
		}
		private int PropPanelH {
			get {
				if (propPanelH == -1) {
					return this.PropPanelHDef;
				} else {
					return propPanelH;
				}
			}
			set {
				this.propPanelH = value;
			}
		}
		public bool TopCanResize {
			get {
				return topCanResize;
			}
			set {
				topCanResize = value;
			}
		}
		/// <summary>
		/// Sum of the minimums of the panels in use; PanelSizeCulc skips sizing when Height is
		/// below it. With the property panel shown, all defaults and no stored heights, Height 600
		/// gives 200 + 200 + 189 = 589.
		/// </summary>
		public int LimitHeigt {
			get {
				if (PropertyDispF) {
					return this.TopPanelHMin + this.DownPanelHMin + this.PropPanelHMin;
				} else {
					return this.TopPanelHMin + this.DownPanelHMin;
				}
			}
		}
		public int LimitWidth {
			get {
				return limitWidth;
			}
			set {
				limitWidth = value;
			}
		}




		// DownPanelのバック
		private bool	downPanelGradBack;
		/// <summary>
		/// Read only by DownPanel_Paint; changing it does not trigger a repaint.
		/// </summary>
		public bool DownPanelGradBack {
			get {
				return downPanelGradBack;
			}
			set {
				downPanelGradBack = value;
			}
		}


		/// <summary>
		/// Runs a layout pass at once. In this mode only the top panel has height, and the top and
		/// bottom shadows switch to the top-only strips.
		/// </summary>
		public bool TopPanelOnly {
			get {
				return topPanelOnly;
			}
			set {
				this.topPanelOnly = value;
				OnResize();
			}
		}

		//ダイアログ描画
		private bool	ondialogF;
		/// <summary>
		/// Selects the dialog variant of the white backdrop behind the right shadows; changing it
		/// does not trigger a repaint.
		/// </summary>
		public bool	OnDialogF {
			get {
				return ondialogF;
			}
			set {
				ondialogF = value;
			}
		}


		/// <summary>
		/// 外部からはプロパティ上段パネルを隠蔽させるのに使える
		/// </summary>
		public int PropHideHeight { get{
			// Returns the stored property height, or its derived default while unset, even while
			// the panel is hidden at zero height.
			return PropPanelH;
								  } }
		#endregion
	}
}
#pragma warning restore 1591
