/*
 * Renders a tree itself, row by row, while a hidden WinForms TreeView holds the node hierarchy,
 * the selection and the row height. It draws selection, focus and drop-target boxes, expander
 * glyphs, icons, text and suffix icons. UpdateDisplayNode flattens the expanded nodes into
 * displayNodes, and mouse hit tests, keyboard focus moves, scrolling and drag auto-scroll all
 * index into that list using the 1-based TopLine and the row height. The host owns the scrollbar:
 * this control raises TopLineChange, ListNumChange and TreeSize, and the host sets TopLine and
 * DispLine back. Renaming overlays an MnTrackEditBox on the selected row and reports the result
 * through TreeTextChange. Drags send an MnDragData, and drops carrying "MNCLIPDATA" data are
 * reported through TreeDrop with the current DropTarget.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using NordaLio.MusicServer.Appli.McWLANSearch.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl
{
    /// <summary>
    /// Owner-drawn tree control whose node model is the invisible treeData; displayNodes must be
    /// rebuilt whenever expansion or membership changes, because painting walks treeData while hit
    /// tests read displayNodes.
    /// </summary>
    public class MNTreeView : System.Windows.Forms.Control
    {
        /// <summary>
        /// Row height given to treeData by the constructor; every row y position is a multiple of
        /// treeData.ItemHeight, so changing it moves all rows.
        /// </summary>
        private const int ItemHeight_Default = 16;
        /// <summary>
        /// Left margin of level-0 rows, shared by DrawNode, GetrootPoint and GetSelectNodeX so
        /// glyph hit tests and the editor line up with the painted rows.
        /// </summary>
        private const int Item_XOffset = 6;
        private const int SelectBox_XOffset = 2;
        /// <summary>
        /// Indent added per tree level; DrawNode also advances by this amount after the expander
        /// glyph column, so it doubles as that column's width.
        /// </summary>
        private const int ItemLevelShiftX = 16;
        /// <summary>
        /// Milliseconds the pointer has to stay over the same row during a drag before DragOver
        /// scrolls one line or expands that row.
        /// </summary>
        private const int DragScrollInterval = 500;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Visible rows in paint order, so element i is the row drawn at line i + 1 counted from
        /// the first line; null until UpdateDisplayNode runs, and every lookup checks for that.
        /// </summary>
        private ArrayList displayNodes;
        /// <summary>
        /// Button of the latest MouseDown; DoubleClick reads it so a right-button double click does
        /// nothing.
        /// </summary>
        private MouseButtons LastClickButton;
        public event ItemEventHandler ItemSelect;
        public event ItemEventHandler ItemDoubleClick;
        public event ItemEventHandler ItemRightClick;
        public event ItemEventHandler ItemExpand;
        public event ItemEventHandler ItemExpanded;
        /// <summary>
        /// When false, holding a drag over a middle row no longer expands it; scrolling at the
        /// edges still happens.
        /// </summary>
        private bool PCanExpandF = true;
        /// <summary>
        /// Enables F2 to start renaming and Return to commit it.
        /// </summary>
        private bool PEditF = true;
        private int PControlKind;
        private MnImageLine DropDownBox;
        private MnImageLine SelectBox;
        private MnImageLine SelectNoFocusBox;
        private MnImageLine FocusBox;
        private MnImageLine NoFocusBox;
        private MNImageManager PIconImages;
        private MNImageManager PSystemImages;
        /// <summary>
        /// Box and text colors for the drop-target row; a box color whose alpha is 0 leaves the row
        /// background unpainted, as DrawNode checks BoxColor.A.
        /// </summary>
        private Color PBoxDropColor;
        private Color PStrDropColor;
        private Color PBoxSelColor;
        private Color PStrSelColor;
        /// <summary>
        /// Text colors for rows whose MNTreeViewNodeTag has DesableStatus set; the "S" variant is
        /// used when that row is selected.
        /// </summary>
        private Color PStrDisColor;
        private Color PStrDisColorS;
        /// <summary>
        /// Data model only: it is hidden in the constructor, and its Nodes, SelectedNode and
        /// ItemHeight are read for painting and navigation.
        /// </summary>
        private TreeView treeData;
        private Color PStrColor;
        /// <summary>
        /// Keyboard focus row, kept apart from the selection and drawn with the focus frame; set it
        /// through FocusNode so the row is scrolled into view.
        /// </summary>
        private TreeNode PFocusNode;
        private TreeNode PDropTarget;
        private MnTrackEditBox TrackEdit;
        /// <summary>
        /// Rows moved by PageUp and PageDown; the constructor sets 5.
        /// </summary>
        private int PPageMoveNum;
        /// <summary>
        /// Text shown when editing began; EditFinish raises TreeTextChange only if the trimmed new
        /// text differs from it.
        /// </summary>
        protected string BeforeModifyText;
        /// <summary>
        /// Editor position computed by GetSelectNodeX and GetSelectNodeY; the y value is relative
        /// to the first visible line, not to the tree top.
        /// </summary>
        private int SelectNodeY;
        private int SelectNodeX;
        /// <summary>
        /// Widest right edge in pixels drawn so far; it only grows during painting and raises
        /// TreeSize with 20 px added, and node changes reset it to 0 so the next paint measures
        /// again.
        /// </summary>
        public int LongestNode;
        /// <summary>
        /// True while a drag started by MouseMove is in progress; it blocks a second DoDragDrop and
        /// is cleared on DragLeave or on drop.
        /// </summary>
        private bool DragStartF;
        private ContextMenu PCtMenu;
        /// <summary>
        /// Armed by a MouseDown on a row, cleared by MouseUp or when a context menu is shown;
        /// MouseMove starts a drag only while it is set.
        /// </summary>
        private bool MouseDownF;
        /// <summary>
        /// Copied into every MnDragData built by MakeDataObject, together with SendData, so a drop
        /// target can tell what was dragged and from where.
        /// </summary>
        public int ParentObjNo;
        public object SendData;
        public event TreeSizeEventHandler TreeSize;
        public event TreeTextChangeEventHandler TreeTextChange;
        public enum ContainerID : int
        {
            Disc = 0,
            DiscAlbum = 1,
            Artist = 2,
            ArtistArtist = 3,
            Genre = 4,
            GenreGenre = 5,
            AllTracks = 6
        }
        /// <summary>
        /// Indexes into SystemImages for expander and connector glyphs; DrawNode chooses among them
        /// by level, expansion, selection and drop state.
        /// </summary>
        public enum SystemImageID : int
        {
            ROOT_OPEN = 0,
            ROOT_CLOSE = 1,
            OPEN = 2,
            CLOSE = 3,
            VLINE = 4,
            HLINE = 5,
            LLINE = 6,
            TLINE = 7
        }
        /// <summary>
        /// Time when the current DropTarget was chosen or the list last auto-scrolled; DragOver
        /// compares the elapsed time against DragScrollInterval.
        /// </summary>
        private DateTime DragOverPrevTime;
        public event TreeDropEventHandler TreeDrop;
        private System.Drawing.Image dragOverImage;
        private System.Drawing.Image selectImage;
        private System.Drawing.Image selectNoFocusImage;
        private System.Drawing.Image focusImage;
        private System.Drawing.Image noFocusImage;
        private System.Drawing.Image specialSelectImage;
        /// <summary>
        /// When true, selection and focus boxes are painted with the image lines built from the
        /// Image properties instead of filled or outlined rectangles.
        /// </summary>
        private bool boxImageF = false;
        public event MouseAttachEventHandler MouseAttach;
        public event TopLineChangeEventHandler TopLineChange;
        public event ListNumChangeEventHandler ListNumChange;
        /// <summary>
        /// Count of rows in displayNodes, set by UpdateDisplayNode; the AllLine setter raises
        /// ListNumChange when it changes.
        /// </summary>
        private int PAllLine;
        /// <summary>
        /// Number of rows that fit in the control, supplied by the host; DragOver and
        /// NodeEnsureVisible use it to find the last visible row.
        /// </summary>
        private int PDispLine;
        /// <summary>
        /// 1-based index of the first visible row; TopLine 1 shows displayNodes[0] at y = 0.
        /// </summary>
        private int PTopLine;
        public delegate void TreeSizeEventHandler(object sender, TreeSizeEventArgs e);
        public delegate void TreeTextChangeEventHandler(object sender, TreeTextChangeEventArgs e);
        public delegate void TreeDropEventHandler(object sender, TreeDropEventArgs e);
        public delegate void ItemEventHandler(object o, ItemEventArgs td);
        public delegate void TopLineChangeEventHandler(object sender, TopLineChangeEventArgs e);
        public delegate void ListNumChangeEventHandler(object sender, ListNumChangeEventArgs e);
        public delegate void MouseAttachEventHandler(object sender, System.EventArgs e);
        /// <summary>
        /// Carries the width the host should allow for the tree, which is LongestNode plus 20 px.
        /// </summary>
        public class TreeSizeEventArgs : EventArgs
        {
            #region メンバー
            private int width;
            #endregion

            #region コンストラクタ
            public TreeSizeEventArgs(int w)
            {
                width = w;
            }
            #endregion			

            #region プロパティ
            public int Width
            {
                get { return width; }
                set { width = value; }
            }
            #endregion
        }
        /// <summary>
        /// Renamed text plus the object ids read from the node's and its parent's
        /// MNTreeViewNodeTag; -1 marks an id that was not available.
        /// </summary>
        public class TreeTextChangeEventArgs : EventArgs
        {
            #region メンバー
            private string PModText;
            private int ojbID;
            private int parentID;
            #endregion

            #region コンストラクタ
            public TreeTextChangeEventArgs(int id, string modText, int parent)
            {
                OjbID = id;
                ModText = modText;
                ParentID = parent;
            }
            public TreeTextChangeEventArgs(int id, string modText)
            {
                OjbID = id;
                ModText = modText;
                ParentID = -1;
            }
            public TreeTextChangeEventArgs(string modText)
            {
                OjbID = -1;
                ModText = modText;
                ParentID = -1;
            }
            #endregion

            #region プロパティ
            public int OjbID
            {
                get { return ojbID; }
                set { ojbID = value; }
            }
            public string ModText
            {
                get { return PModText; }
                set { PModText = value; }
            }
            public int ParentID
            {
                get { return parentID; }
                set { parentID = value; }
            }
            #endregion
        }
        /// <summary>
        /// Drop result: DropTarget is the row under the pointer when the drop happened and may be
        /// null if no row was there.
        /// </summary>
        public class TreeDropEventArgs : EventArgs
        {
            #region メンバー
            private System.Windows.Forms.TreeNode dropTarget;
            private MnDragData dragData;
            #endregion

            #region コンストラクタ
            public TreeDropEventArgs(System.Windows.Forms.TreeNode target, MnDragData data)
            {
                DropTarget = target;
                DragData = data;
            }
            #endregion

            #region プロパティ
            public System.Windows.Forms.TreeNode DropTarget
            {
                get { return dropTarget; }
                set { dropTarget = value; }
            }
            public MnDragData DragData
            {
                get { return dragData; }
                set { dragData = value; }
            }
            #endregion
        }
        /// <summary>
        /// Wraps the affected node in an MNTreeData for the ItemSelect, ItemDoubleClick,
        /// ItemRightClick, ItemExpand and ItemExpanded events.
        /// </summary>
        public class ItemEventArgs : System.EventArgs
        {
            private readonly MNTreeData td;
            public ItemEventArgs(MNTreeData d)
            {
                td = d;
            }
            public MNTreeData treeData
            {
                get { return td; }
            }
        }
        /// <summary>
        /// Carries the new 1-based TopLine, even though the constructor parameter is named allLine.
        /// </summary>
        public class TopLineChangeEventArgs : EventArgs
        {
            #region メンバー
            private int topline;
            #endregion

            #region コンストラクタ
            public TopLineChangeEventArgs(int allLine)
            {
                TopLine = allLine;
            }
            #endregion			

            #region プロパティ
            public int TopLine
            {
                get { return topline; }
                set { topline = value; }
            }
            #endregion
        }
        /// <summary>
        /// Carries the new row count held in AllLine.
        /// </summary>
        public class ListNumChangeEventArgs : EventArgs
        {
            #region メンバー
            private int dataNum;
            #endregion

            #region コンストラクタ
            public ListNumChangeEventArgs(int allLine)
            {
                DataNum = allLine;
            }
            #endregion			

            #region プロパティ
            public int DataNum
            {
                get { return dataNum; }
                set { dataNum = value; }
            }
            #endregion
        }
        /// <summary>
        /// InitializeComponent has to run first because it creates treeData, which the following
        /// lines configure; the edit box is created disabled and is only added to Controls while a
        /// rename is in progress.
        /// </summary>
        public MNTreeView()
        {
            //-- Init the UserContol.
            //-- This will usually be setup by the editor.
            InitializeComponent();

            //-- Allow us to draw the control as we need.
            //-- Without this flag the screen will flicker.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // UserPaint with DoubleBuffer makes OnPaint draw everything into an off-screen buffer;
            // Selectable lets the control take focus so keys reach it.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.Selectable, true);
            PageMoveNum = 5;
            AllowDrop = true;
            LostFocus += new EventHandler(CMNTreeView_LostFocut);

            //-- Set the height of one object.
            //-- This value is used for drawing and calculation of the ammount to scroll.
            treeData.ItemHeight = ItemHeight_Default;

            // The real TreeView is never shown; only its data is used, and OnPaint draws the rows.
            treeData.Visible = false;

            //-- Create the image storages
            SystemImages = new MNImageManager();
            IconImages = new MNImageManager();

            // Animated icons change frames on their own, so each change requests a repaint to show
            // the next frame.
            IconImages.AnimChange += new EventHandler(IconImage_AnimChange);

            //-- Create the TextBox for Editing.
            TrackEdit = new MnTrackEditBox();
            TrackEdit.BackColor = Color.FromArgb(124, 132, 172);
            TrackEdit.Location = new Point(0, 0);
            TrackEdit.Enabled = false;

            //-- Create the ContextMenu for right-click.
            CtMenu = new ContextMenu();
            CtMenu.Popup += new EventHandler(CtMenu_Popup);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only components is disposed here; the images and image managers are left to whoever
            // assigned them.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード 

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MNTreeView));
            this.treeData = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // treeData
            // 
            this.treeData.ImageIndex = -1;
            this.treeData.Location = new System.Drawing.Point(17, 17);
            this.treeData.Name = "treeData";
            this.treeData.SelectedImageIndex = -1;
            this.treeData.TabIndex = 0;
            this.AllowDrop = true;
            this.Size = new System.Drawing.Size(
                288,
                280
                );
            this.KeyPress += new KeyPressEventHandler(CMNTreeView_KeyPress);
            this.DragEnter += new DragEventHandler(CMNTreeView_DragEnter);
            this.Resize += new EventHandler(CMNTreeView_Resize);
            this.GotFocus += new EventHandler(CMNTreeView_GotFocus);
            this.DragLeave += new EventHandler(CMNTreeView_DragLeave);
            this.DragDrop += new DragEventHandler(CMNTreeView_DragDrop);
            this.KeyDown += new KeyEventHandler(CMNTreeView_KeyDown);
            this.DoubleClick += new EventHandler(CMNTreeView_DoubleClick);
            this.DragOver += new DragEventHandler(CMNTreeView_DragOver);
            this.MouseDown += new MouseEventHandler(CMNTreeView_MouseDown);
            this.MouseMove += new MouseEventHandler(CMNTreeView_MouseMove);
            this.MouseUp += new MouseEventHandler(CMNTreeView_MouseUp);
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Paints every row, starting from the root collection with a shared row counter; rows
        /// above the viewport get negative y and DrawNode skips them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Running count of rows drawn, passed by reference through the recursion so each row
            // gets the next line number.
            int count = 0;
            int top = (TopLine - 1) * treeData.ItemHeight;

            // TopLine is 1-based, and the whole tree is shifted up by the height of the rows above
            // it. With ItemHeight 16 and TopLine 3 the offset is 32, so row 0 is drawn at y = -32
            // and row 2 at y = 0.
            DrawNodeCollection(g, treeData.Nodes, Item_XOffset, -top, 0, ref count);
            base.OnPaint(e);
        }

        /// <summary>
        /// Depth-first walk matching AddDisplayNode, so the row numbered k here is displayNodes[k];
        /// y is passed unchanged and each row's position comes only from count and level.
        /// </summary>
        private void DrawNodeCollection(
            Graphics g, TreeNodeCollection tnc,
            int x, int y, int level, ref int count
            )
        {

            for (int i = 0; i < tnc.Count; i++)
            {
                DrawNode(g, tnc[i], x, y, level, count);
                count++;
                // Children are visited only under expanded nodes, which is how collapsed subtrees
                // take no rows.
                if (tnc[i].IsExpanded)
                {
                    DrawNodeCollection(g, tnc[i].Nodes, x, y, level + 1, ref count);
                }
            }
        }
        /// <summary>
        /// Lays out one row from left to right: background box, focus frame, expander glyph, icon,
        /// text, then suffix icons, with img_x advancing past each part.
        /// </summary>
        private void DrawNode(
            Graphics g, TreeNode tn, int x, int y, int level, int count
            )
        {
            int img_x, img_y, offset_y;
            int lv_width = ItemLevelShiftX;
            // For example, x = 6 at level 2 gives img_x = 6 + 2 * 16 = 38.
            img_x = x + level * lv_width;
            // For example, count 5 with the tree shifted by -32 and height 16 gives img_y = -32 +
            // 80 = 48, the fourth visible line.
            img_y = y + count * treeData.ItemHeight;

            // When the tree has no selection, the first row painted becomes selected and focused;
            // through SelectedNode this raises ItemSelect during painting.
            if (tn != null && treeData.SelectedNode == null)
            {
                SelectedNode = tn;
                PFocusNode = tn;
            }

            ArrayList suffixImageArray = null;
            object tag, nextTag;
            MNTreeViewNodeTag treeNodeTag;
            // Follows a chain of MNTreeViewNodeTag objects through their Tag; the last one in the
            // chain decides the suffix icons, and the walk stops at the first tag of any other
            // type.
            for (tag = tn.Tag; tag != null; tag = nextTag)
            {
                nextTag = null;

                if (tag.GetType() == typeof(MNTreeViewNodeTag))
                {
                    treeNodeTag = (MNTreeViewNodeTag)tag;
                    // Picks the suffix icon set: the "Selected" set for a focused selected row or
                    // a drop target, the "NoneFocus" set for a selected row without focus, and the
                    // plain set otherwise.
                    if (treeData.SelectedNode == tn)
                    {
                        if (FocusOn)
                        {
                            suffixImageArray = treeNodeTag.SuffixImageIndexArraySelected;
                        }
                        else
                        {
                            if (DropTarget == tn)
                            {
                                suffixImageArray = treeNodeTag.SuffixImageIndexArraySelected;
                            }
                            else
                            {
                                suffixImageArray = treeNodeTag.SuffixImageIndexArraySelectedNoneFocus;
                            }
                        }
                    }
                    else
                    {
                        if (DropTarget == tn)
                        {
                            suffixImageArray = treeNodeTag.SuffixImageIndexArraySelected;
                        }
                        else
                        {
                            suffixImageArray = treeNodeTag.SuffixImageIndexArray;
                        }
                    }
                    nextTag = treeNodeTag.Tag;
                }
            }

            // The row box ends 17 px before the control's right edge; with width 288 and img_x 38
            // it is 233 px wide.
            Rectangle rectBox = new Rectangle(
                img_x, img_y, this.Width - (img_x + 17), treeData.ItemHeight
                );
            // Rows whose top lies above the control are not drawn at all, so a partly scrolled-out
            // row vanishes; the selection step above has already run.
            if (rectBox.X < 0 || rectBox.Y < 0)
            {
                return;
            }

            // Starts from the node's own BackColor; selection and drop state then replace it, and
            // the drop color wins because it is applied last.
            Color BoxColor = tn.BackColor;
            // Each image line takes a piece width of (image width - 2) / 3, so a 62-px-wide image
            // gives 20-px pieces; specialSelectImage is rebuilt for every row, and selectImage
            // replaces it on the selected row.
            if (specialSelectImage != null)
            {
                SelectBox = new MnImageLine(specialSelectImage,
                    new Size((specialSelectImage.Width - 2) / 3, specialSelectImage.Height), rectBox,
                    MnImageLine.DrawDirection.Horizon
                    );
            }
            if (treeData.SelectedNode == tn)
            {
                BoxColor = BoxSelColor;
                if (selectImage != null)
                {
                    SelectBox = new MnImageLine(selectImage,
                        new Size((selectImage.Width - 2) / 3, selectImage.Height), rectBox,
                        MnImageLine.DrawDirection.Horizon
                        );
                }
            }
            if (DropTarget == tn)
            {
                BoxColor = BoxDropColor;
            }
            // Nothing is painted behind rows whose chosen color is fully transparent, which is the
            // usual case for plain rows with an empty BackColor.
            if (BoxColor.A > 0)
            {
                if (DropTarget == tn)
                {
                    // A drop target uses dragOverImage when one is set, and otherwise falls back
                    // to a solid fill in BoxDropColor.
                    if (dragOverImage != null)
                    {
                        DropDownBox = new MnImageLine(dragOverImage,
                            new Size((dragOverImage.Width - 2) / 3, dragOverImage.Height), rectBox,
                            MnImageLine.DrawDirection.Horizon
                            );
                        DropDownBox.LinePaint(new PaintEventArgs(g, rectBox));
                    }
                    else
                    {
                        g.FillRectangle(new SolidBrush(BoxColor), rectBox);
                    }
                }
                else
                {
                    // Image mode paints with the SelectBox or SelectNoFocusBox field; these fields
                    // keep the last image line built for any row, so their images come from
                    // earlier rows when none were set for this one.
                    if (boxImageF)
                    {
                        if (FocusOn)
                        {
                            SelectBox.LinePaint(new PaintEventArgs(g, rectBox));
                        }
                        else
                        {
                            if (selectNoFocusImage != null)
                            {
                                SelectNoFocusBox = new MnImageLine(selectNoFocusImage,
                                    new Size((selectNoFocusImage.Width - 2) / 3, selectNoFocusImage.Height),
                                    rectBox,
                                    MnImageLine.DrawDirection.Horizon
                                    );
                            }
                            SelectNoFocusBox.LinePaint(new PaintEventArgs(g, rectBox));
                        }
                        
                    }
                    else
                    {
                        g.FillRectangle(new SolidBrush(BoxColor), rectBox);
                    }	
                }
            }

            // The focus frame is drawn over the box unless this row is the drop target, so the
            // drop highlight stays clear during a drag.
            if (this.FocusNode == tn && DropTarget != tn)
            {
                
                if (boxImageF)
                {
                    if (FocusOn)
                    {
                        if (focusImage != null)
                        {
                            FocusBox = new MnImageLine(focusImage,
                                new Size((focusImage.Width - 2) / 3, focusImage.Height),
                                rectBox,
                                MnImageLine.DrawDirection.Horizon
                                );
                        }
                        FocusBox.LinePaint(new PaintEventArgs(g, rectBox));
                    }
                    else
                    {
                        if (noFocusImage != null)
                        {
                            NoFocusBox = new MnImageLine(noFocusImage,
                                new Size((noFocusImage.Width - 2) / 3, noFocusImage.Height), rectBox,
                                MnImageLine.DrawDirection.Horizon
                                );
                        }
                        NoFocusBox.LinePaint(new PaintEventArgs(g, rectBox));
                    }
                }
                else
                {
                    // Without box images the focus row gets a 1-px outline in the selection color.
                    Pen p = new Pen(BoxSelColor, 1);
                    g.DrawRectangle(p, rectBox);
                }
                
            }

            // The expander glyph is centered vertically, for example (16 - 12) / 2 = 2 px down for
            // a 12-px image; a selected or drop-target row uses OPEN or CLOSE, and other rows use
            // the ROOT_ variants.
            if (SystemImages != null)
            {
                if (level == 0)
                {
                    if (tn.Nodes.Count > 0)
                    {
                        if (tn.IsExpanded)
                        {
                            if (treeData.SelectedNode == tn)
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.OPEN).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.OPEN, g, img_x, img_y + offset_y);
                            }
                            else if (DropTarget == tn)
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.OPEN).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.OPEN, g, img_x, img_y + offset_y);
                            }
                            else
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.ROOT_OPEN).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.ROOT_OPEN, g, img_x, img_y + offset_y);
                            }
                        }
                        else
                        {
                            if (treeData.SelectedNode == tn)
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.CLOSE).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.CLOSE, g, img_x, img_y + offset_y);
                            }
                            else if (DropTarget == tn)
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.CLOSE).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.CLOSE, g, img_x, img_y + offset_y);
                            }
                            else
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.ROOT_CLOSE).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.ROOT_CLOSE, g, img_x, img_y + offset_y);
                            }
                        }
                    }
                }
                else
                {
                    // Deeper rows without children draw an HLINE connector where the expander
                    // would be, while root rows without children leave that space empty.
                    if (tn.Nodes.Count > 0)
                    {
                        if (tn.IsExpanded)
                        {
                            if (treeData.SelectedNode == tn)
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.OPEN).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.OPEN, g, img_x, img_y + offset_y);
                            }
                            else if (DropTarget == tn)
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.OPEN).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.OPEN, g, img_x, img_y + offset_y);
                            }
                            else
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.ROOT_OPEN).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.ROOT_OPEN, g, img_x, img_y + offset_y);
                            }
                        }
                        else
                        {
                            if (treeData.SelectedNode == tn)
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.CLOSE).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.CLOSE, g, img_x, img_y + offset_y);
                            }
                            else if (DropTarget == tn)
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.CLOSE).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.CLOSE, g, img_x, img_y + offset_y);
                            }
                            else
                            {
                                offset_y = (treeData.ItemHeight - SystemImages.GetImage((int)SystemImageID.ROOT_CLOSE).Height) / 2;
                                SystemImages.Draw((int)SystemImageID.ROOT_CLOSE, g, img_x, img_y + offset_y);
                            }
                        }
                    }
                    else
                    {
                        SystemImages.Draw((int)SystemImageID.HLINE, g, img_x, img_y);
                    }
                }
                // The glyph column is reserved whenever SystemImages is set, even on rows where
                // nothing was drawn in it.
                img_x += lv_width;
            }

            if (IconImages != null)
            {
                CMNImageNode cmnOpenIcon;
                // Selected, highlighted and drop-target rows show the node's SelectedImageIndex
                // icon, and other rows show ImageIndex; an index with no image leaves no gap.
                if (treeData.SelectedNode == tn)
                {
                    cmnOpenIcon = IconImages.GetMNImageNode(tn.SelectedImageIndex);
                }
                else
                {
                    if (BoxColor.A > 0)
                    {
                        cmnOpenIcon = IconImages.GetMNImageNode(tn.SelectedImageIndex);
                    }
                    else
                    {
                        if (DropTarget == tn)
                        {
                            cmnOpenIcon = IconImages.GetMNImageNode(tn.SelectedImageIndex);
                        }
                        else
                        {
                            cmnOpenIcon = IconImages.GetMNImageNode(tn.ImageIndex);
                        }
                    }
                }

                if (cmnOpenIcon != null)
                {
                    offset_y = (treeData.ItemHeight - cmnOpenIcon.ImageRect.Height) / 2;
                    cmnOpenIcon.Draw(g, img_x, img_y + offset_y);
                    img_x += cmnOpenIcon.Rect.Width;
                }
            }

            // Text color precedence from lowest to highest: StrColor, the node's ForeColor if it
            // is not transparent, StrSelColor, StrDropColor, and then the disabled colors read
            // from the node's own tag.
            Color color = StrColor;
            if (tn.ForeColor.A > 0)
            {
                color = tn.ForeColor;
            }
            if (treeData.SelectedNode == tn)
            {
                color = StrSelColor;
            }
            if (DropTarget == tn)
            {
                color = StrDropColor;
            }

            object tagd = tn.Tag;
            if (tagd != null)
            {
                if (tagd.GetType() == typeof(MNTreeViewNodeTag))
                {
                    MNTreeViewNodeTag mnEditTager = (MNTreeViewNodeTag)tagd;
                    if (mnEditTager.DesableStatus)
                    {
                        if (treeData.SelectedNode == tn)
                        {
                            color = StrDisColorS;
                        }
                        else
                        {
                            color = StrDisColor;
                        }
                    }
                }
            }
            // Text is drawn 2 px below the row top, and its measured width moves img_x to where
            // the suffix icons start.
            g.DrawString(tn.Text, this.Font, new SolidBrush(color), img_x, img_y + 2);
            SizeF labelSize = g.MeasureString(tn.Text, this.Font);
            img_x += (int)labelSize.Width;

            // The widest row seen so far is reported to the host, plus a 20-px margin, so a
            // horizontal scroll range can follow it.
            if (this.LongestNode < img_x)
            {
                this.LongestNode = img_x;
                OnTreeSize(new TreeSizeEventArgs(LongestNode + 20));
            }

            //!!Suffix Image
            if (!this.Controls.Contains(TrackEdit) || treeData.SelectedNode != tn)
            {
                if (IconImages != null)
                {
                    if (suffixImageArray != null)
                    {
                        for (int i = 0; i < suffixImageArray.Count; i++)
                        {
                            CMNImageNode cmnOpenIcon = IconImages.GetMNImageNode((int)suffixImageArray[i]);
                            if (cmnOpenIcon != null)
                            {
                                // Each suffix icon is preceded by a 2-px gap and then advances by
                                // its own width.
                                img_x += 2;
                                offset_y = (treeData.ItemHeight - cmnOpenIcon.ImageRect.Height) / 2;
                                cmnOpenIcon.Draw(g, img_x, img_y + offset_y);
                                img_x += cmnOpenIcon.Rect.Width;
                            }
                        }
                        if (this.LongestNode < img_x)
                        {
                            this.LongestNode = img_x;
                            OnTreeSize(new TreeSizeEventArgs(LongestNode + 20));
                        }
                    }
                }
            }
        }
        private void OnTreeSize(TreeSizeEventArgs e)
        {
            if (TreeSize != null)
            {
                TreeSize(this, e);
            }
        }

        /// <summary>
        /// The row box width depends on the control width, so a resize needs a full repaint.
        /// </summary>
        private void CMNTreeView_Resize(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }
        private void IconImage_AnimChange(object o, EventArgs e)
        {
            this.Invalidate();
        }
        #region EventProcedure
        /// <summary>
        /// Every menu item is re-enabled before ItemRightClick is raised, so handlers can disable
        /// the items that do not apply to the current SelectedNode.
        /// </summary>
        private void CtMenu_Popup(
            object sender, EventArgs e
            )
        {
            for (int i = 0; i < CtMenu.MenuItems.Count; i++)
            {
                CtMenu.MenuItems[i].Enabled = true;
            }
            OnTreeContext(new ItemEventArgs(new MNTreeData(SelectedNode)));
        }
        /// <summary>
        /// Order matters: MouseAttach is raised first, any rename is committed, the row under the
        /// pointer is selected and focused, a right click opens the menu, and then the expander hit
        /// test runs.
        /// </summary>
        private void CMNTreeView_MouseDown(
            object sender, System.Windows.Forms.MouseEventArgs e
            )
        {
            OnMouseAttach(new System.EventArgs());
            LastClickButton = e.Button;

            if (TrackEdit.Enabled)
            {
                EditFinish();
            }
            int lNo = 0;
            // For example, TopLine 3, height 16 and e.Y 20 give offset 32 and lNo = 52 / 16 = 3,
            // which is displayNodes[3], the second visible row.
            int offset = (TopLine - 1) * treeData.ItemHeight;
            lNo = (e.Y + offset) / treeData.ItemHeight;
            // A click below the last row leaves selection and focus unchanged but still reaches
            // the expander test below.
            if (treeData.ItemHeight != 0 && displayNodes != null && displayNodes.Count > lNo)
            {
                System.Windows.Forms.TreeNode tNode =
                    (System.Windows.Forms.TreeNode)this.displayNodes[lNo];
                if (tNode != null)
                {
                    Focus();
                    SelectedNode = tNode;
                    FocusNode = tNode;
                    // MouseDownF is set only when a row is hit. The next mouse move then starts a
                    // drag, unless a context menu was shown.
                    MouseDownF = true;
                    if (e.Button == MouseButtons.Right)
                    {
                        if (CtMenu != null)
                        {
                            CtMenu.Show(this, new Point(e.X, e.Y));
                            MouseDownF = false;
                        }
                    }
                }
            }
            // The expander test uses SelectedNode, which is the clicked row after a hit; a click
            // inside an OPEN-sized box at that row's glyph position toggles it.
            Point expandingP = GetrootPoint(SelectedNode);
            Image expandingImage = SystemImages.GetImage((int)SystemImageID.OPEN);
            if (e.X >= expandingP.X && e.X <= expandingP.X + expandingImage.Width &&
                e.Y >= expandingP.Y && e.Y <= expandingP.Y + expandingImage.Height)
            {
                NodeToggle(treeData.SelectedNode);
            }
        }
        /// <summary>
        /// Returns the top-left corner of a node's expander glyph in control coordinates: x = 6 +
        /// level * 16 and y = height * (row index - TopLine + 1); row index 4 with TopLine 3 gives
        /// y = 32.
        /// </summary>
        private Point GetrootPoint(TreeNode tn)
        {
            int level;
            int lv_width = ItemLevelShiftX;

            int img_x = Item_XOffset;
            int img_y = 0;
            if (tn != null)
            {
                if (tn.Parent == null)
                {
                    level = 0;
                }
                else
                {
                    TreeNode parentNode = tn.Parent;
                    // Level is the number of ancestors, counted by walking Parent up to a root
                    // node.
                    level = 1;
                    while (parentNode.Parent != null)
                    {
                        parentNode = parentNode.Parent;
                        level++;
                    }
                }
                img_x += level * lv_width;
            }
            if (tn != null)
            {
                int count = GetDisplayNodeIndex(tn);
                img_y = treeData.ItemHeight * (count - TopLine + 1);
            }
            return new Point(img_x, img_y);
        }
        /// <summary>
        /// Computes where a node's text starts, following DrawNode's layout: margin, indent,
        /// expander column and selected icon width; root rows without children get no expander
        /// column here.
        /// </summary>
        private void GetSelectNodeX(TreeNode tn)
        {
            SelectNodeX = Item_XOffset;
            if (tn != null)
            {
                int level;
                if (tn.Parent == null)
                {
                    level = 0;
                }
                else
                {
                    TreeNode parentNode = tn.Parent;
                    level = 1;
                    while (parentNode.Parent != null)
                    {
                        parentNode = parentNode.Parent;
                        level++;
                    }
                }
                SelectNodeX += level * ItemLevelShiftX;
                if (SystemImages != null)
                {
                    if (tn.Parent == null && tn.Nodes.Count <= 0)
                    {
                        SelectNodeX -= ItemLevelShiftX;
                    }
                    SelectNodeX += ItemLevelShiftX;
                }
                if (IconImages != null)
                {
                    CMNImageNode cmnOpenIcon = IconImages.GetMNImageNode(tn.SelectedImageIndex);
                    if (cmnOpenIcon != null)
                    {
                        SelectNodeX += cmnOpenIcon.Rect.Width;
                    }
                }
            }
        }
        /// <summary>
        /// Same y formula as GetrootPoint; a node not in displayNodes has index -1 and lands above
        /// the first visible line.
        /// </summary>
        private void GetSelectNodeY(TreeNode tn)
        {
            if (tn != null)
            {
                int count = GetDisplayNodeIndex(tn);
                SelectNodeY = treeData.ItemHeight * (count - TopLine + 1);
            }
        }
        /// <summary>
        /// Places the rename box 2 px inside the text start, makes it wide enough to stop 20 px
        /// before the right edge and as tall as the measured text, then selects all of its text,
        /// shows and focuses it.
        /// </summary>
        private void EditStart(TreeNode tn)
        {
            GetSelectNodeX(tn);
            GetSelectNodeY(tn);

            SizeF size;
            Graphics g = Graphics.FromHwnd(this.Handle);
            size = g.MeasureString(tn.Text, this.Font, new SizeF(this.Width, this.Height));

            //Text
            TrackEdit.Location = new Point(SelectNodeX + 2, SelectNodeY + 2);
            TrackEdit.Name = "trackEdit";
            TrackEdit.Text = tn.Text;
            TrackEdit.Size = new Size(this.Width - (SelectNodeX + 2 + 20), (int)size.Height);
            TrackEdit.SelectionStart = 0;
            TrackEdit.SelectionLength = TrackEdit.Text.Length;

            this.Controls.Add(TrackEdit);
            TrackEdit.Enabled = true;
            TrackEdit.Focus();

            // Recorded after the box is filled, so EditFinish can compare the trimmed result
            // against the starting name.
            BeforeModifyText = TrackEdit.Text;
        }
        /// <summary>
        /// Does nothing unless the rename box is in Controls; otherwise it removes the box and
        /// reports a changed name, leaving the node's Text for a TreeTextChange handler to update.
        /// </summary>
        public void EditFinish()
        {
            string txt = TrackEdit.Text;
            if (Controls.Contains(TrackEdit))
            {
                Controls.Remove(TrackEdit);
                txt = txt.Trim();
                // A blank or whitespace-only name cannot be committed; editing starts again on the
                // selected row instead.
                if (txt == "")
                {
                    EditStart(SelectedNode);
                    return;
                }
                if (BeforeModifyText != txt)
                {
                    object tag = treeData.SelectedNode.Tag;
                    if (tag != null && tag.GetType() == typeof(MNTreeViewNodeTag))
                    {
                        // The object id is the inner Tag of the node's MNTreeViewNodeTag, cast to
                        // int; a child row also sends its parent's id, read the same way.
                        int ojbID = (int)((MNTreeViewNodeTag)tag).Tag;
                        TreeNode parentNode = treeData.SelectedNode.Parent;
                        if (parentNode != null)
                        {
                            object parentTag = parentNode.Tag;
                            int parentID = (int)((MNTreeViewNodeTag)parentTag).Tag;
                            OnTreeTextChange(new TreeTextChangeEventArgs(ojbID, txt, parentID));
                        }
                        else
                        {
                            OnTreeTextChange(new TreeTextChangeEventArgs(ojbID, txt));
                        }
                    }
                    else
                    {
                        OnTreeTextChange(new TreeTextChangeEventArgs(txt));
                    }
                    // The width is reset so the next paint measures the renamed row again.
                    this.LongestNode = 0;
                }
            }
        }
        private void OnTreeTextChange(TreeTextChangeEventArgs e)
        {
            if (TreeTextChange != null)
            {
                TreeTextChange(this, e);
            }
        }
        /// <summary>
        /// A left double click expands a collapsed parent (NodeExpand ignores one already expanded)
        /// and then raises ItemDoubleClick for the selected row.
        /// </summary>
        private void CMNTreeView_DoubleClick(object sender, System.EventArgs e)
        {
            if (LastClickButton == MouseButtons.Left)
            {
                if (treeData.SelectedNode != null)
                {
                    if (treeData.SelectedNode.Nodes.Count > 0)
                    {
                        NodeExpand(treeData.SelectedNode);
                    }
                    OnItemDoubleClick(new ItemEventArgs(new MNTreeData(treeData.SelectedNode)));
                    Invalidate();
                }
            }
        }
        private void CMNTreeView_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Starting the timer here means the first row hovered needs a full interval before it
            // scrolls or expands.
            DragOverPrevTime = System.DateTime.Now;
            DropTarget = null;
        }
        /// <summary>
        /// Drag events give screen coordinates, so they are converted before the hit test; moving
        /// to a new row only retargets and restarts the timer, while staying past the interval
        /// scrolls or expands.
        /// </summary>
        private void CMNTreeView_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            DateTime Now = System.DateTime.Now;
            TimeSpan ts = Now - DragOverPrevTime;
            int lNo = GetNodeIndex(PointToClient(new Point(e.X, e.Y)));
            if (lNo >= 0 && displayNodes != null)
            {
                if (displayNodes[lNo] != DropTarget)
                {
                    DropTarget = (TreeNode)displayNodes[lNo];
                    DragOverPrevTime = Now;
                }
                else
                {
                    if ((int)ts.TotalMilliseconds > DragScrollInterval)
                    {
                        DragOverPrevTime = Now;
                        // With TopLine 3 and DispLine 10 the visible rows are indices 2 to 11;
                        // holding on index 2 or above scrolls up, and holding on index 11 or below
                        // scrolls down.
                        if (TopLine - 1 >= lNo)
                        {
                            lNo--;
                            if (lNo < 0)
                            {
                                lNo = 0;
                            }
                            DropTarget = (TreeNode)displayNodes[lNo];
                            // The TopLine setter also commits any rename and repaints; the value
                            // is kept at 1 or more.
                            TopLine -= 1;
                            if (TopLine < 1)
                            {
                                TopLine = 1;
                            }
                            OnTopLineChange(new TopLineChangeEventArgs(TopLine));
                            Invalidate();
                        }
                        else if (TopLine - 2 + DispLine <= lNo)
                        {
                            lNo++;
                            if (lNo >= displayNodes.Count)
                            {
                                lNo = displayNodes.Count - 1;
                            }
                            DropTarget = (TreeNode)displayNodes[lNo];
                            TopLine += 1;
                            OnTopLineChange(new TopLineChangeEventArgs(TopLine));
                            Invalidate();
                        }
                        else
                        {
                            // Holding over a middle row expands it, and NodeExpand rebuilds
                            // displayNodes, so later hit tests see the new children.
                            if (PCanExpandF)
                            {
                                NodeExpand((TreeNode)displayNodes[lNo]);
                            }
                        }
                    }
                }
            }
            else
            {
                // Over empty space the target is cleared and the timer restarted.
                DropTarget = null;
                DragOverPrevTime = Now;
            }
        }
        private void CMNTreeView_DragLeave(object sender, System.EventArgs e)
        {
            DropTarget = null;
            DragStartF = false;
        }
        private void CMNTreeView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Runs after TreeDrop, because base.OnDragDrop raises this event only once OnTreeDrop
            // has already read DropTarget.
            DropTarget = null;
        }

        /// <summary>
        /// The Move effect is offered only for data carrying the "MNCLIPDATA" format; other data
        /// keeps whatever effect the event already had.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
            if (e.Data.GetDataPresent("MNCLIPDATA"))
            {
                e.Effect = DragDropEffects.Move;
            }
            base.OnDragEnter(e);
        }
        protected override void OnDragOver(DragEventArgs e)
        {
            if (e.Data.GetDataPresent("MNCLIPDATA"))
            {
                e.Effect = DragDropEffects.Move;
            }
            base.OnDragOver(e);
        }
        protected override void OnDragDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent("MNCLIPDATA"))
            {
                // The dragged payload is taken out of the data object and handed to TreeDrop
                // together with the row under the pointer.
                MnDragData mnD = (MnDragData)e.Data.GetData("MNCLIPDATA");
                OnTreeDrop(new TreeDropEventArgs(DropTarget, mnD));
            }
            DragStartF = false;
            base.OnDragDrop(e);
        }
        private void OnTreeDrop(TreeDropEventArgs e)
        {
            if (TreeDrop != null)
            {
                TreeDrop(this, e);
            }
        }
        /// <summary>
        /// DoDragDrop runs the drag loop and returns only when the drag ends.
        /// </summary>
        private void StartDragData()
        {
            DataObject dataObject = MakeDataObject();
            DoDragDrop(dataObject, DragDropEffects.Move);
        }
        /// <summary>
        /// Packs ParentObjNo and SendData into a new MnDragData stored under the format name taken
        /// from MnDragData.MnClipFormat.
        /// </summary>
        private DataObject MakeDataObject()
        {
            MnDragData mnD = new MnDragData();
            mnD.ParentObjNo = ParentObjNo;
            mnD.SendData.Add(SendData);
            return new DataObject(MnDragData.MnClipFormat.Name, mnD);
        }
        private void CMNTreeView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MouseDownF = false;
        }
        private void CMNTreeView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The first move after an armed MouseDown starts the drag; both flags change first, so
            // later moves during the drag do not start another one.
            if (!DragStartF && MouseDownF)
            {
                DragStartF = true;
                MouseDownF = false;
                StartDragData();
            }
        }
        /// <summary>
        /// Key messages are routed through ProcessKeyEventArgs before the normal preview, so
        /// KeyDown and KeyPress handlers also see keys sent to the child edit box.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            ProcessKeyEventArgs(ref m);
            return base.ProcessKeyPreview(ref m);
        }
        private void CMNTreeView_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter moves the selection to the focus row when the two differ.
            if (e.KeyChar == '\r')
            {
                if (FocusNode != treeData.SelectedNode)
                {
                    SelectedNode = FocusNode;
                }
            }
        }
        /// <summary>
        /// PageUp and PageDown move focus by PageMoveNum rows and select the result; Escape only
        /// removes the rename box, so no TreeTextChange is raised and the typed text is dropped.
        /// </summary>
        private void CMNTreeView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Prior:
                    MoveFocus(-PageMoveNum);
                    SelectedNode = FocusNode;
                    break;
                case Keys.Next:
                    MoveFocus(PageMoveNum);
                    SelectedNode = FocusNode;
                    break;
                case Keys.F2:
                    if (EditF && SelectedNode != null)
                    {
                        EditStart(SelectedNode);
                    }
                    break;
                case Keys.Return:
                    if (EditF)
                    {
                        EditFinish();
                    }
                    break;
                case Keys.Escape:
                    this.Controls.Remove(TrackEdit);
                    break;
            }
        }
        /// <summary>
        /// Arrow keys are handled here and return true, so they are not used for moving between
        /// controls; every arrow case ends by selecting the focus row, which raises ItemSelect.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                    MoveFocus(-1);
                    SelectedNode = FocusNode;
                    break;

                case Keys.Down:
                    MoveFocus(+1);
                    SelectedNode = FocusNode;
                    break;

                // Left collapses an expanded parent and otherwise moves to the parent row, if
                // there is one.
                case Keys.Left:
                    if (FocusNode != null)
                    {
                        if (FocusNode.Nodes.Count > 0)
                        {
                            if (FocusNode.IsExpanded)
                            {
                                NodeCollapse(FocusNode);
                            }
                            else
                            {
                                if (FocusNode.Parent != null)
                                {
                                    FocusNode = FocusNode.Parent;
                                }
                            }
                        }
                        else
                        {
                            if (FocusNode.Parent != null)
                            {
                                FocusNode = FocusNode.Parent;
                            }
                        }
                        Invalidate();
                    }
                    SelectedNode = FocusNode;
                    break;

                // Right expands a collapsed row, and on a row already expanded it moves to its
                // first child.
                case Keys.Right:
                    if (FocusNode != null)
                    {
                        if (!FocusNode.IsExpanded)
                        {
                            NodeExpand(FocusNode);
                            Invalidate();
                        }
                        else
                        {
                            if (FocusNode.Nodes.Count > 0)
                            {
                                FocusNode = FocusNode.Nodes[0];
                                Invalidate();
                            }
                        }
                    }
                    SelectedNode = FocusNode;
                    break;

                // Other keys go to the base handler, but false is returned whatever that handler
                // reports.
                default:
                    //return true if you don't want tree to do anything else, false if you want it to process
                    base.ProcessDialogKey(keyData);
                    return false;
            }

            //return true if you don't want tree to do anything else, false if you want it to process
            return true;
        }
        /// <summary>
        /// Rebuilds the list of visible rows in the same depth-first order that painting uses, then
        /// updates AllLine, which raises ListNumChange if the count changed.
        /// </summary>
        public void UpdateDisplayNode()
        {
            displayNodes = new ArrayList();
            foreach (TreeNode tn in treeData.Nodes)
            {
                AddDisplayNode(tn);
            }
            AllLine = displayNodes.Count;
        }
        private void AddDisplayNode(TreeNode tn)
        {
            if (displayNodes != null)
            {
                displayNodes.Add(tn);

                if (tn.IsExpanded)
                {
                    foreach (TreeNode subTn in tn.Nodes)
                    {
                        AddDisplayNode(subTn);
                    }
                }
            }
        }
        /// <summary>
        /// Linear search by reference; -1 means the node is not visible or displayNodes has not
        /// been built yet.
        /// </summary>
        private int GetDisplayNodeIndex(TreeNode tn)
        {
            if (displayNodes != null)
            {
                for (int i = 0; i < displayNodes.Count; i++)
                {
                    if (displayNodes[i] == tn)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        private bool CheckDisplayNode(TreeNode tn)
        {
            if (GetDisplayNodeIndex(tn) == -1)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Operation
        /// <summary>
        /// Box images are only stored here; they are turned into image lines while painting, so a
        /// new image shows at the next repaint.
        /// </summary>
        public Image DragOverImage
        {
            get { return dragOverImage; }
            set { dragOverImage = value; }
        }
        public Image SelectImage
        {
            get { return selectImage; }
            set { selectImage = value; }
        }
        public Image SelectNoFocusImage
        {
            get { return selectNoFocusImage; }
            set { selectNoFocusImage = value; }
        }
        public Image FocusImage
        {
            get { return focusImage; }
            set { focusImage = value; }
        }
        public Image NoFocusImage
        {
            get { return noFocusImage; }
            set { noFocusImage = value; }
        }
        public Image SpecialSelectImage
        {
            get { return specialSelectImage; }
            set { specialSelectImage = value; }
        }
        public bool BoxImageF
        {
            get { return boxImageF; }
            set { boxImageF = value; }
        }
        /// <summary>
        /// True when either the control or its rename box has focus, so the row keeps its focused
        /// look while it is being edited.
        /// </summary>
        public bool FocusOn
        {
            get
            {
                if (Focused || (Controls.Contains(TrackEdit) && TrackEdit.Focused) == true)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Inserts at position idx among the parent's children, or among the roots when parent is
        /// null, then resets the width and rebuilds displayNodes; no repaint is requested.
        /// </summary>
        public void AddNode(MNTreeData parent, int idx, MNTreeData data)
        {
            if (parent == null)
            {
                treeData.Nodes.Insert(idx, data.treeNode);
            }
            else
            {
                parent.treeNode.Nodes.Insert(idx, data.treeNode);
            }
            this.LongestNode = 0;
            UpdateDisplayNode();
        }
        public void AddTreeNode(TreeNode parent, int idx, MNTreeData data)
        {
            if (parent == null)
            {
                treeData.Nodes.Insert(idx, data.treeNode);
            }
            else
            {
                parent.Nodes.Insert(idx, data.treeNode);
            }
            this.LongestNode = 0;
            UpdateDisplayNode();
        }
        /// <summary>
        /// Detaches the node from treeData; displayNodes keeps the row until UpdateDisplayNode next
        /// runs.
        /// </summary>
        public void RemoveNode(MNTreeData data)
        {
            if (data.treeNode != null)
            {
                data.treeNode.Remove();
            }
        }
        /// <summary>
        /// ItemExpand is raised before Expand so handlers can fill the children first; ItemExpanded
        /// follows, and then the visible rows are rebuilt. A row already expanded raises nothing.
        /// </summary>
        public void NodeExpand(TreeNode tn)
        {
            if (tn != null)
            {
                if (!tn.IsExpanded)
                {
                    OnBeforeExpand(new ItemEventArgs(new MNTreeData(tn)));
                    tn.Expand();
                    OnAfterExpand(new ItemEventArgs(new MNTreeData(tn)));
                    UpdateDisplayNode();
                }
            }
        }
        /// <summary>
        /// If the focus row was inside the collapsed subtree, or there was none, focus moves to the
        /// collapsed node, and the FocusNode setter scrolls it into view.
        /// </summary>
        public void NodeCollapse(TreeNode tn)
        {
            if (tn != null)
            {
                tn.Collapse();
                UpdateDisplayNode();
                if (!CheckDisplayNode(FocusNode))
                {
                    FocusNode = tn;
                }
                this.LongestNode = 0;
            }
        }
        /// <summary>
        /// The expand events are raised only when the node was collapsed before the toggle;
        /// collapsing resets the width, and focus is moved off hidden rows as in NodeCollapse.
        /// </summary>
        public void NodeToggle(TreeNode tn)
        {
            if (tn != null)
            {
                bool bf = tn.IsExpanded;
                if (!tn.IsExpanded)
                {
                    OnBeforeExpand(new ItemEventArgs(new MNTreeData(tn)));
                }
                else
                {
                    this.LongestNode = 0;
                }
                tn.Toggle();
                if (!bf)
                {
                    OnAfterExpand(new ItemEventArgs(new MNTreeData(tn)));
                }
                UpdateDisplayNode();
                if (!CheckDisplayNode(FocusNode))
                {
                    FocusNode = tn;
                }
            }
        }
        public void NodeEnsureVisible(TreeNode tn)
        {
            int lno = GetDisplayNodeIndex(tn) + 1;
            if (lno > 0)
            {
                if (TopLine > lno)
                {
                    TopLine = lno;
                    OnTopLineChange(new TopLineChangeEventArgs(TopLine));
                    Invalidate();
                }
                else if (DispLine + TopLine <= lno)
                {
                    TopLine = lno - DispLine + 1;
                    OnTopLineChange(new TopLineChangeEventArgs(TopLine));
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Maps a control point to a displayNodes index; with TopLine 3, height 16 and y 40 the
        /// index is 2 + 2 = 4, and points below the last row return -1.
        /// </summary>
        public int GetNodeIndex(Point pt)
        {
            if (displayNodes != null)
            {
                int index = TopLine - 1;

                if (ItemHeight != 0)
                {
                    index += (pt.Y / ItemHeight);
                }
                if (displayNodes.Count > index)
                {
                    return index;
                }
            }
            return -1;
        }
        public MNTreeData GetNodeAt(Point pt)
        {
            if (displayNodes != null)
            {
                int index = GetNodeIndex(pt);
                if (index >= 0)
                {
                    return new MNTreeData((TreeNode)displayNodes[index]);
                }
            }
            return null;
        }
        /// <summary>
        /// Moves focus by movenum rows, clamped to the list; from index 3, a move of -5 lands on 0.
        /// With no focus row it focuses the first row and returns 0.
        /// </summary>
        public int MoveFocus(int movenum)
        {
            int focusIndex = 0;
            if (displayNodes != null && displayNodes.Count > 0)
            {
                if (FocusNode != null)
                {
                    focusIndex = GetDisplayNodeIndex(FocusNode) + movenum;
                    if (focusIndex < 0)
                    {
                        focusIndex = 0;
                    }
                    else if (displayNodes.Count <= focusIndex)
                    {
                        focusIndex = displayNodes.Count - 1;
                    }
                    FocusNode = (TreeNode)displayNodes[focusIndex];
                    Invalidate();
                }
                else
                {
                    FocusNode = (TreeNode)displayNodes[0];
                    Invalidate();
                }
            }
            return focusIndex;
        }
        /// <summary>
        /// On entry, focus goes to the first root node if no focus row exists or the old one is
        /// hidden.
        /// </summary>
        private void CMNTreeView_GotFocus(object sender, System.EventArgs e)
        {
            if (FocusNode == null)
            {
                if (treeData.Nodes.Count > 0)
                {
                    FocusNode = treeData.Nodes[0];
                }
            }
            else
            {
                if (!CheckDisplayNode(FocusNode))
                {
                    if (treeData.Nodes.Count > 0)
                    {
                        FocusNode = treeData.Nodes[0];
                    }
                }
            }
            Invalidate();
        }
        private void CMNTreeView_LostFocut(object o, EventArgs e)
        {
            this.Invalidate();
        }
        private void OnMouseAttach(EventArgs e)
        {
            if (MouseAttach != null)
            {
                MouseAttach(this, e);
            }
        }
        #endregion

        #region Events
        public void OnItemSelect(ItemEventArgs e)
        {
            if (ItemSelect != null)
            {
                ItemSelect(this, e);
            }
        }
        public void OnTreeContext(ItemEventArgs e)
        {
            if (ItemRightClick != null)
            {
                ItemRightClick(this, e);
            }
        }
        /// <summary>
        /// Public so that code outside the control can raise ItemExpand, as NodeExpand and
        /// NodeToggle do before expanding.
        /// </summary>
        public void OnBeforeExpand(ItemEventArgs e)
        {
            if (ItemExpand != null)
            {
                ItemExpand(this, e);
            }
        }
        protected void OnAfterExpand(ItemEventArgs e)
        {
            if (ItemExpanded != null)
            {
                ItemExpanded(this, e);
            }
        }
        protected void OnItemDoubleClick(ItemEventArgs e)
        {
            if (ItemDoubleClick != null)
            {
                ItemDoubleClick(this, e);
            }
        }
        #endregion

        #region Property
        /// <summary>
        /// Alias for the control's Name.
        /// </summary>
        public string ControlID
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }
        public int ControlKind
        {
            get
            {
                return PControlKind;
            }
            set
            {
                PControlKind = value;
            }
        }
        public System.Windows.Forms.TreeNodeCollection Nodes
        {
            get { return this.treeData.Nodes; }
        }
        public MNImageManager IconImages
        {
            get { return PIconImages; }
            set { PIconImages = value; }
        }
        public MNImageManager SystemImages
        {
            get { return PSystemImages; }
            set { PSystemImages = value; }
        }
        /// <summary>
        /// Only a real change triggers work: the visible rows are rebuilt and the control is
        /// repainted. The disabled text colors below do neither.
        /// </summary>
        public Color BoxDropColor
        {
            get
            {
                return PBoxDropColor;
            }
            set
            {
                if (PBoxDropColor != value)
                {
                    PBoxDropColor = value;
                    UpdateDisplayNode();
                    Invalidate();
                }
            }
        }
        public Color StrDropColor
        {
            get
            {
                return PStrDropColor;
            }
            set
            {
                if (PStrDropColor != value)
                {
                    PStrDropColor = value;
                    UpdateDisplayNode();
                    Invalidate();
                }
            }
        }
        public Color BoxSelColor
        {
            get { return PBoxSelColor; }
            set
            {
                if (PBoxSelColor != value)
                {
                    PBoxSelColor = value;
                    UpdateDisplayNode();
                    Invalidate();
                }
            }
        }
        public Color StrSelColor
        {
            get { return PStrSelColor; }
            set
            {
                if (PStrSelColor != value)
                {
                    PStrSelColor = value;
                    UpdateDisplayNode();
                    Invalidate();
                }
            }
        }
        public Color StrColor
        {
            get { return PStrColor; }
            set
            {
                if (PStrColor != value)
                {
                    PStrColor = value;
                    UpdateDisplayNode();
                    Invalidate();
                }
            }
        }
        public Color StrDisColorS
        {
            get
            {
                return PStrDisColorS;
            }
            set
            {
                PStrDisColorS = value;
            }
        }
        public Color StrDisColor
        {
            get
            {
                return PStrDisColor;
            }
            set
            {
                PStrDisColor = value;
            }
        }
        /// <summary>
        /// Passes through to treeData; all row positions, hit tests and scroll arithmetic use this
        /// value.
        /// </summary>
        public int ItemHeight
        {
            get
            {
                return treeData.ItemHeight;
            }
            set
            {
                treeData.ItemHeight = value;
            }
        }
        public int PageMoveNum
        {
            get { return PPageMoveNum; }
            set { PPageMoveNum = value; }
        }
        /// <summary>
        /// Setting a non-null node scrolls it into view, which can change TopLine and so commit a
        /// rename in progress.
        /// </summary>
        public TreeNode FocusNode
        {
            get { return PFocusNode; }
            set
            {
                PFocusNode = value;
                if (PFocusNode != null)
                {
                    NodeEnsureVisible(PFocusNode);
                }
            }
        }
        /// <summary>
        /// Selection also moves keyboard focus; any non-null value raises ItemSelect, even when it
        /// equals the current selection, and repaints.
        /// </summary>
        public TreeNode SelectedNode
        {
            get { return treeData.SelectedNode; }
            set
            {
                treeData.SelectedNode = value;
                FocusNode = treeData.SelectedNode;
                if (value != null)
                {
                    OnItemSelect(new ItemEventArgs(new MNTreeData(value)));
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Each assignment repaints, including repeated assignments of the same row during
        /// DragOver.
        /// </summary>
        public System.Windows.Forms.TreeNode DropTarget
        {
            get { return PDropTarget; }
            set
            {
                PDropTarget = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Assigning a menu adds the popup handler to it; the caller's menu items stay theirs to
        /// manage.
        /// </summary>
        public System.Windows.Forms.ContextMenu CtMenu
        {
            get
            {
                return PCtMenu;
            }
            set
            {
                PCtMenu = value;
                PCtMenu.Popup += new System.EventHandler(CtMenu_Popup);
            }
        }
        public bool EditF
        {
            get { return PEditF; }
            set { PEditF = value; }
        }
        /// <summary>
        /// Narrower than FocusOn: true only while the rename box itself has focus.
        /// </summary>
        public bool TextEditing
        {
            get
            {
                if (this.Controls.Contains(TrackEdit) && TrackEdit.Focused == true)
                {
                    return true;
                }
                return false;
            }
        }
        public bool CanExpandF
        {
            get { return PCanExpandF; }
            set { PCanExpandF = value; }
        }
        protected void OnTopLineChange(TopLineChangeEventArgs e)
        {
            if (TopLineChange != null)
            {
                TopLineChange(this, e);
            }
        }
        protected void OnListNumChange(ListNumChangeEventArgs e)
        {
            if (ListNumChange != null)
            {
                ListNumChange(this, e);
            }
        }
        public int DispLine
        {
            get { return PDispLine; }
            set { PDispLine = value; }
        }
        /// <summary>
        /// Any rename in progress is committed before scrolling, because the edit box is placed
        /// relative to the first visible line.
        /// </summary>
        public int TopLine
        {
            get { return PTopLine; }
            set
            {
                EditFinish();
                PTopLine = value;
                Invalidate();
            }
        }
        /// <summary>
        /// ListNumChange fires only when the count actually changes, so repeated rebuilds of the
        /// same size raise nothing.
        /// </summary>
        public int AllLine
        {
            get { return PAllLine; }
            set
            {
                int old = PAllLine;
                PAllLine = value;
                if (old != PAllLine)
                {
                    OnListNumChange(new ListNumChangeEventArgs(PAllLine));
                }
            }
        }
        #endregion
    }
}
