using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using NordaLio.MusicServer.Appli.McWLANSearch.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl
{
    public class	MnListView:MnList
    {

        /// <summary>
        /// Column layout. Each column's width also fixes the x position of every later column,
        /// because positions are always found by summing widths from the left.
        /// </summary>
        public MNColumnCollection columns;
        /// <summary>
        /// The constructor hooks this collection's change events, so assigning a different
        /// collection to this field leaves the new one unhooked.
        /// </summary>
        public MNListItemCollection items;
        /// <summary>
        /// Stamped onto every MnDragData built by CutData and MakeDataObject, next to the selected
        /// row IDs.
        /// </summary>
        public int ParentObjNo;

        /// <summary>
        /// Shows a cell's full text on hover when that text measures wider than its column (see
        /// OnMouseMove).
        /// </summary>
        private ToolTip StringToolTip;
        /// <summary>
        /// Applies the selection rules to items.LineStatus. It is built with MaskSelect as its
        /// selection bit.
        /// </summary>
        protected MnSelectListMan SelectMan;
        /// <summary>
        /// Zero-based index of the focused column, or -1 when no column lies under the probe point.
        /// That is the case at construction, before any column exists.
        /// </summary>
        private int FocusColumn;
        /// <summary>
        /// 1-based line that has the keyboard focus. It starts at 1 even while the list is empty.
        /// </summary>
        private int FocusLine;
        /// <summary>
        /// In-place text editor. It is non-null only between EditStart and TerminateEdit, and while
        /// set it is a child control of the list.
        /// </summary>
        private MnTrackEditBox TrackEdit;

        /// <summary>
        /// Says which ends of the focus band a column cell touches, as computed by CheckAngleMode.
        /// The smooth drawing code leaves corner pixels unpainted at those ends.
        /// </summary>
        private enum AngleMode
        {
            Non,
            LeftOnly,
            RightOnly,
            Both,
        }

        /// <summary>
        /// Index into a column's per-colour-set ArrayList for string cells: BACKGROUND is entry 0
        /// and TEXT is entry 1.
        /// </summary>
        public enum ColorID_String
        {
            BACKGROUND,
            TEXT,
        }
        /// <summary>
        /// Image cells read only entry 0 of a colour-set list, and use it as background.
        /// </summary>
        public enum ColorID_Image
        {
            BACKGROUND,
        }
        /// <summary>
        /// Colour sets chosen per line by GetColsetID. COLSETMAX is only the count, used to size
        /// the per-column colour arrays and the control's colors array.
        /// </summary>
        public enum ColSetID
        {
            NORMAL,
            SELECT,
            STATUS1,
            STATUS2,
            STATUS3,
            STATUS4,
            STATUS5,
            STATUS6,
            COLSETMAX,
        }
        /// <summary>
        /// Alignment used on both axes. CalcCenteringOffset turns it into a pixel offset, and
        /// DrawSubItem_String turns it into a StringAlignment.
        /// </summary>
        public enum SubItem_Alignment
        {
            Near,
            Center,
            Far,
        }
        /// <summary>
        /// Text cell. text1 is the main text and the only text that can be edited. A non-null text2
        /// adds a second row unless the display mode chooses one row. canEditF lets one cell refuse
        /// editing even inside an EDIT column.
        /// </summary>
        public class MNLD_String : MNListSubItem
        {
            public string text1;
            public string text2;
            public bool canEditF;

            /// <summary>
            /// Defaults are empty main text, no second row, and editable.
            /// </summary>
            public MNLD_String()
            {
                text1 = "";
                text2 = null;
                canEditF = true;
            }

            public MNLD_String(string t1, string t2)
            {
                text1 = t1;
                text2 = t2;
                canEditF = true;
            }

            public MNLD_String(string t1, string t2, bool editf)
            {
                text1 = t1;
                text2 = t2;
                canEditF = editf;
            }
        }
        /// <summary>
        /// Image cell. image is drawn normally. image3 replaces it on a focused selected line, and
        /// image2 replaces it on an unfocused selected line or a STATUS6 line; a null alternative
        /// falls back to image.
        /// </summary>
        public class MNLD_Image : MNListSubItem
        {
            public Image image;
            public Image image2;
            public Image image3;

            public MNLD_Image()
            {
                image = null;
                image2 = null;
                image3 = null;
            }

            public MNLD_Image(Image i)
            {
                image = i;
                image2 = null;
                image3 = null;
            }
            public MNLD_Image(Image i, Image j)
            {
                image = i;
                image2 = j;
                image3 = null;
            }
            public MNLD_Image(Image i, Image j, Image k)
            {
                image = i;
                image2 = j;
                image3 = k;
            }
        }
        /// <summary>
        /// Column definition. width is in pixels and is read on every draw, hit test and focus
        /// calculation, so a change takes effect on the next repaint or mouse event.
        /// </summary>
        public class MNColumn
        {
            public object data;
            /// <summary>
            /// Flag bits indexed by COLUMN_ATTR values: bit 1 means editable and bit 2 means the
            /// column can take focus. All bits start clear.
            /// </summary>
            public BitArray attribute;
            public int width;
            public SubItem_Alignment v_Alignment;
            public SubItem_Alignment h_Alignment;
            public int LeftMargin;
            public Font ColumFont;
            /// <summary>
            /// One ArrayList of Color per ColSetID. If a list is empty, cells in this column paint
            /// no background for lines in that colour set, and string cells paint no text either.
            /// </summary>
            public ArrayList[] colors;

            /// <summary>
            /// Shared by both constructors. It leaves width at 0, so a column built with the
            /// parameterless constructor takes no horizontal space until width is set.
            /// </summary>
            void Initialize()
            {
                attribute = new BitArray(32);
                colors = new ArrayList[(int)ColSetID.COLSETMAX];
                for (int i = 0; i < (int)ColSetID.COLSETMAX; i++)
                    colors[i] = new ArrayList();
                v_Alignment = SubItem_Alignment.Near;
                h_Alignment = SubItem_Alignment.Near;
                LeftMargin = 0;
            }

            public MNColumn()
            {
                Initialize();
            }
            public MNColumn(int w)
            {
                Initialize();
                width = w;
            }

            /// <summary>
            /// These are bit positions in attribute, not flag masks: EDIT is tested as attribute[1]
            /// and CANFOCUS as attribute[2].
            /// </summary>
            public enum COLUMN_ATTR
            {
                EDIT = 1,
                CANFOCUS = 2,
            }


        }

        /// <summary>
        /// Subtypes for column kinds. The drawing and editing code branches only on the subitem
        /// type in each cell, never on the column type.
        /// </summary>
        public class MNColumn_Image : MNColumn
        {
            public MNColumn_Image(int w)
                : base(w)
            {

            }
        }
        public class MNColumn_String : MNColumn
        {
            public MNColumn_String(int w)
                : base(w)
            {

            }
        }

        /// <summary>
        /// Typed wrapper over CollectionBase. It raises no change events, so changes to the columns
        /// are only noticed at the next repaint or hit test.
        /// </summary>
        public class MNColumnCollection : System.Collections.CollectionBase
        {
            public MNColumnCollection()
            {

            }
            public MNColumn this[int index]
            {
                get { return (MNColumn)(List[index]); }
                set { List[index] = value; }
            }
            public int Add(MNColumn value)
            {
                return (List.Add(value));
            }
            public void Remove(MNColumn value)
            {
                List.Remove(value);
            }

        }

        /// <summary>
        /// Base of the cell types. Drawing and editing compare GetType() for exact equality with
        /// MNLD_Image and MNLD_String, so a further subclass of either is neither drawn nor edited.
        /// </summary>
        public class MNListSubItem
        {
            public object data;
            public MNListSubItem()
            {

            }
        }


        public class MNListSubItemCollection : System.Collections.CollectionBase
        {
            public MNListSubItemCollection()
            {

            }
            public MNListSubItem this[int index]
            {
                get { return (MNListSubItem)(List[index]); }
                set { List[index] = value; }
            }
            public int Add(MNListSubItem value)
            {
                return (List.Add(value));
            }
            public void Remove(MNListSubItem value)
            {
                List.Remove(value);
            }

        }
        /// <summary>
        /// A row. data is cast to int when selected rows are exported, and status holds the line's
        /// flag bits, indexed by the Mask constants.
        /// </summary>
        public class MNListItem
        {
            public object data;
            public BitArray status;
            public MNListSubItemCollection subitems;

            public MNListItem()
            {
                status = new BitArray(32);
                subitems = new MNListSubItemCollection();
            }
        }
        /// <summary>
        /// Row collection that keeps LineStatus parallel to the rows. LineStatus[i] is the very
        /// BitArray of row i, so a bit set through either path is seen through both.
        /// </summary>
        public class MNListItemCollection : System.Collections.CollectionBase
        {
            /// <summary>
            /// Zero-based, like the rows. MnSelectListMan and the drawing code read and write
            /// selection here instead of through the rows.
            /// </summary>
            public ArrayList LineStatus;

            public delegate void DataNumChangeEventHandler(object sender,
System.EventArgs e);

            /// <summary>
            /// Raised after each change made through Add, Remove, RemoveAt, Insert or Clear.
            /// </summary>
            public event DataNumChangeEventHandler DataNumChange;
            protected void OnDataNumChange(System.EventArgs e)
            {
                if (DataNumChange != null)
                    DataNumChange(this, e);
            }

            public delegate void BeforeChangeEventHandler(object sender,
System.EventArgs e);

            /// <summary>
            /// Raised before each of those mutations. The owning list uses it to commit an open
            /// edit while the edited row is still at its old index.
            /// </summary>
            public event BeforeChangeEventHandler BeforeChange;
            protected void OnBeforeChange(System.EventArgs e)
            {
                if (BeforeChange != null)
                    BeforeChange(this, e);
            }
            public MNListItemCollection()
            {
                LineStatus = new ArrayList();
            }
            public MNListItem this[int index]
            {
                get { return (MNListItem)(List[index]); }
                // Replaces both the row and its status entry so the two arrays stay aligned. No
                // change events are raised for a replacement.
                set { List[index] = value; LineStatus[index] = value.status; }
            }
            /// <summary>
            /// The order is BeforeChange, add row, add status, then DataNumChange. The returned
            /// value is the row's zero-based position.
            /// </summary>
            public int Add(MNListItem item)
            {
                OnBeforeChange(System.EventArgs.Empty);
                int ret = List.Add(item);
                LineStatus.Add(item.status);
                OnDataNumChange(System.EventArgs.Empty);
                return (ret);
            }
            public void Remove(MNListItem item)
            {
                OnBeforeChange(System.EventArgs.Empty);
                // The status entry is found by the item's own BitArray object, so the item passed
                // in must be one held by the collection for both arrays to stay aligned.
                LineStatus.Remove(item.status);
                List.Remove(item);
                OnDataNumChange(System.EventArgs.Empty);
            }
            /// <summary>
            /// Looks the row up by zero-based index and removes it through Remove, so it uses the
            /// same status lookup.
            /// </summary>
            public void RemoveAt(int idx)
            {
                OnBeforeChange(System.EventArgs.Empty);
                Remove((MNListItem)List[idx]);
                OnDataNumChange(System.EventArgs.Empty);
            }
            /// <summary>
            /// Inserts at the same zero-based index in both arrays. An idx equal to Count appends.
            /// </summary>
            public void Insert(int idx, MNListItem item)
            {
                OnBeforeChange(System.EventArgs.Empty);
                List.Insert(idx, item);
                LineStatus.Insert(idx, item.status);
                OnDataNumChange(System.EventArgs.Empty);
            }

            /// <summary>
            /// LineStatus is cleared before the base list, so both are empty when DataNumChange
            /// fires.
            /// </summary>
            public void Clear()
            {
                OnBeforeChange(System.EventArgs.Empty);
                LineStatus.Clear();
                base.Clear();
                OnDataNumChange(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised with the new row count each time the row collection reports a change.
        /// </summary>
        public event ListNumChangeEventHandler ListNumChange;
        public delegate void ListNumChangeEventHandler(object sender, ListNumChangeEventArgs e);

        public class ListNumChangeEventArgs : EventArgs
        {
            int dataNum;
            public ListNumChangeEventArgs(int allLine)
            {
                DataNum = allLine;
            }
            public int DataNum
            {
                get { return dataNum; }
                set { dataNum = value; }
            }
        }

        protected void OnListNumChange(ListNumChangeEventArgs e)
        {
            if (ListNumChange != null)
                ListNumChange(this, e);
        }

        /// <summary>
        /// Row count used by the base list logic, or 0 when items is null. The setter ignores its
        /// value, so the count changes only through items.
        /// </summary>
        public override int AllLine
        {
            get
            {
                if (items != null)
                    return (items.Count);
                else
                    return (0);
            }
            set
            {
            }
        }

        public void items_DataNumChange(object sender, EventArgs e)
        {
            OnListNumChange(new ListNumChangeEventArgs(AllLine));
            FocusColumn = GetFocusColum(new Point(1, 1));
            FocusLine = 1;
        }

        /// <summary>
        /// Handler for items.BeforeChange. It commits any open edit so ListTextChange reports the
        /// line and column before the rows shift.
        /// </summary>
        public void items_BeforeChange(object sender, EventArgs e)
        {
            EditFinishEnd();
        }
        /// <summary>
        /// Puts the IDs of the selected rows on the clipboard as text; the rows stay in the list.
        /// Each selected row's data must be a boxed int, or the cast throws.
        /// </summary>
        public void CutData()
        {
            MnDragData dragData = new MnDragData();
            dragData.ParentObjNo = ParentObjNo;
            for (int i = 0; i < AllLine; i++)
            {
                BitArray bStatus = (BitArray)items.LineStatus[i];
                if (bStatus[MaskSelect])
                {
                    int iID = (int)items[i].data;
                    dragData.SendData.Add(iID);
                }
            }
            // The text form comes from MnDragData, and it replaces whatever the clipboard held.
            string textData = dragData.ConverTextData();
            DataObject tempData = new DataObject(DataFormats.Text,
                                                textData);
            Clipboard.SetDataObject(tempData);
        }


        /// <summary>
        /// line is given in the same 1-based form that SetAllLineStatus passes, and mask is one of
        /// the Mask bit indices. No repaint is requested here.
        /// </summary>
        public void SetLineStatus(int line, int mask, bool status)
        {
            SelectMan.SetStatus(line, items.LineStatus, mask, status);
        }

        /// <summary>
        /// Sets or clears one bit on every line, then repaints once at the end instead of once per
        /// line.
        /// </summary>
        public void SetAllLineStatus(int mask, bool setF)
        {
            for (int i = 0; i < items.Count; i++)
                SelectMan.SetStatus(i + 1, items.LineStatus, mask, setF);
            Invalidate();
        }

        /// <summary>
        /// Returns the zero-based indices, in ascending order, of the rows whose mask bit is set.
        /// The result is an empty list when no row matches.
        /// </summary>
        public void GetSelectlineMask(int mask, out ArrayList tracks)
        {
            int j;

            tracks = new ArrayList();
            for (j = 0; j < items.Count; j++)
            {
                BitArray status = (BitArray)items.LineStatus[j];
                if (status[mask])
                {
                    tracks.Add(j);
                }
            }
        }

        /// <summary>
        /// Shortcut for the selection bit. The indices returned are zero-based, unlike the line
        /// numbers used elsewhere.
        /// </summary>
        public void GetSelectline(out ArrayList tracks)
        {
            GetSelectlineMask(MaskSelect, out tracks);
        }

    /// <summary>
    /// Chooses a colour set for a 1-based line by priority. A selected line gets STATUS2 if that
    /// bit is also set, else SELECT while the control or its editor has focus, else STATUS1. An
    /// unselected line takes the first set bit from 2 to 6, else NORMAL. Bit 1 is not consulted.
    /// Example: bits 0 and 3 set with the control unfocused gives STATUS1; bits 3 and 5 set gives
    /// STATUS3.
    /// </summary>
    private ColSetID GetColsetID(int line)
    {
        ColSetID colset;
        BitArray bStatus = (BitArray)items.LineStatus[line - 1];
        if (bStatus[MaskSelect])
        {
            if (bStatus[MaskStatus2])
                colset = ColSetID.STATUS2;
            else if (FocusOn)
                colset = ColSetID.SELECT;
            else
                colset = ColSetID.STATUS1;
        }
        else if (bStatus[MaskStatus2])
            colset = ColSetID.STATUS2;
        else if (bStatus[MaskStatus3])
            colset = ColSetID.STATUS3;
        else if (bStatus[MaskStatus4])
            colset = ColSetID.STATUS4;
        else if (bStatus[MaskStatus5])
            colset = ColSetID.STATUS5;
        else if (bStatus[MaskStatus6])
            colset = ColSetID.STATUS6;
        else
            colset = ColSetID.NORMAL;
        return (colset);
    }

        /// <summary>
        /// Paints one 1-based line: each subitem in its own slice of drawRect, then the focus
        /// frame. Cells are placed left to right by column widths, and a subitem past the last
        /// column gets 80 pixels. Example: widths 100 and 60 with three subitems put the third cell
        /// at x+160, 80 pixels wide.
        /// </summary>
        public override void DrawLine(	int line,
                                        Graphics gc,
                                        Rectangle drawRect		)
        {
            if (line > 0)
            {
                int lineNo;
                int stringX;
                Rectangle drawRect_sub;
                int subWidth;
                lineNo = line - 1;
                // The colour set is computed here and again by each cell drawer, all from the same
                // status bits.
                ColSetID colSet = GetColsetID(line);
                Brush brush = new SolidBrush(colors[(int)colSet]);
                // A visible line past the last row draws no cells, but can still get the line
                // focus frame below.
                if (items.Count > lineNo)
                {
                    stringX = 0;
                    subWidth = 0;
                    for (int cNo = 0; cNo < (items[lineNo].subitems.Count); cNo++)
                    {
                        if (cNo < columns.Count)
                            subWidth = columns[cNo].width;
                        else
                            subWidth = 80;
                        drawRect_sub = new Rectangle
                        (drawRect.X + stringX,
                            drawRect.Y,
                            subWidth,
                            drawRect.Height
                        );
                        // Exact type checks pick the drawer. A subitem of any other type leaves
                        // its slice unpainted, but still moves stringX past it.
                        if (items[lineNo].subitems[cNo].GetType().Equals(typeof(MNLD_Image)))
                            DrawSubItem_Image(line, cNo, gc, drawRect_sub, (MNLD_Image)(items[lineNo].subitems[cNo]));
                        if (items[lineNo].subitems[cNo].GetType().Equals(typeof(MNLD_String)))
                            DrawSubItem_String(line, cNo, gc, drawRect_sub, (MNLD_String)(items[lineNo].subitems[cNo]));
                        // Cell focus: with FocusLineCol on, only the focused cell gets a frame,
                        // drawn after its contents so it stays on top.
                        if ((FocusLine == line) && (FocusColumn == cNo))
                        {
                            if (FocusLineCol)
                                DrawFocus(gc, drawRect_sub);
                        }
                        stringX += subWidth;
                    }
                }
                if (SmoothBackF)
                    GetLineFocusRect(line, drawRect);

			// Line focus: the whole band of focusable columns is framed. The exception is the
			// current drop target in Line mode while a drag-over image is set, which is left
			// unframed.
			if (FocusLineCol == false)
			{
				if (InsertMode == DropMode.Line)
				{
					if (DropLine == line)
					{
						if (dragOverImage != null)
							return;
					}
				}
				DrawFocusLine(line,gc,drawRect);
			}
        }
    }

        /// <summary>
        /// Frames the focusable band only when this line is the focus line.
        /// </summary>
        void DrawFocusLine(int line, Graphics gc, Rectangle drawRect)
        {
            if (FocusLine == line)
            {
                Rectangle rect = GetLineFocusRect(line, drawRect);
                DrawFocus(gc, rect);
            }
        }

        /// <summary>
        /// Finds the horizontal extent of the focusable columns in a line: CANFOCUS widths add to
        /// the width and all others add to the left offset. Example: widths 30 (not focusable),
        /// then 100 and 50 (focusable) give x+30, width 150. The loop indexes columns with each
        /// subitem index, so a row must not have more subitems than there are columns. For lines
        /// past the last row the width stays 0.
        /// </summary>
        Rectangle GetLineFocusRect(int line, Rectangle drawRect)
        {
            int lineNo;
            int stringX;
            int stringW;
            Rectangle drawRect_sub;
            lineNo = line - 1;
            stringX = 0;
            stringW = 0;

            if (items.Count > lineNo)
            {
                for (int cNo = 0; cNo < (items[lineNo].subitems.Count); cNo++)
                {
                    if (columns[cNo].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
                        stringW += columns[cNo].width;
                    else
                        stringX += columns[cNo].width;
                }
            }
            drawRect_sub = new Rectangle
                        (drawRect.X + stringX,
                            drawRect.Y,
                            stringW,
                            drawRect.Height
                        );
            return drawRect_sub;
        }

        /// <summary>
        /// Decides which band ends a cell touches. It touches the left end when it is column 0 or
        /// follows a non-focusable column, and the right end when it is the last column or precedes
        /// one. Example: columns not-focusable, A, B, not-focusable give LeftOnly for A and
        /// RightOnly for B; a lone focusable column gets Both.
        /// </summary>
        AngleMode CheckAngleMode(int colmnNo, int lineNo)
        {
            bool leftDraw = false;
            bool rightDraw = false;
            AngleMode angleMode = AngleMode.Non;

            // Lines past the last row get Non, so no corner is trimmed.
            if (items.Count < lineNo)
                return angleMode;
            if (colmnNo <= 0)
                leftDraw = true;
            else if (columns[colmnNo - 1].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
                leftDraw = false;
            else
                leftDraw = true;

            if (colmnNo + 1 >= columns.Count)
                rightDraw = true;
            else if (columns[colmnNo + 1].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
                rightDraw = false;
            else
                rightDraw = true;

            // The four flag combinations map one to one onto the enum. The final branch covers the
            // one case left: left false and right true.
            if ((leftDraw == false) && (rightDraw == false))
                angleMode = AngleMode.Non;
            else if ((leftDraw == true) && (rightDraw == false))
                angleMode = AngleMode.LeftOnly;
            else if ((leftDraw == true) && (rightDraw == true))
                angleMode = AngleMode.Both;
            else if (leftDraw == false)
            {
                if (rightDraw == true)
                    angleMode = AngleMode.RightOnly;
            }
            return angleMode;
        }

        /// <summary>
        /// Frames rect in FocusColor while the control or its editor has focus, and in FocusColorD
        /// otherwise. Height shrinks by 2 and width by 1 because a GDI+ outline reaches one pixel
        /// past Width and Height, which would spill into the next line and cell.
        /// </summary>
        void DrawFocus(Graphics gc, Rectangle rect)
        {
            Pen pen;
            Color col;
            if (Focused || ((TrackEdit != null) && (TrackEdit.Focused)))
            {
                pen = new Pen(FocusColor, 1);
                col = FocusColor;
            }
            else
            {
                pen = new Pen(FocusColorD, 1);
                col = FocusColorD;
            }
            rect.Height -= 2;
            rect.Width -= 1;
            if (SmoothBackF)
                DrawSmoothFrame(gc, rect, col);
            else
                gc.DrawRectangle(pen, rect);
        }

        /// <summary>
        /// Draws an outline without its four corner pixels. Each side stops one pixel short of the
        /// corners, which gives a slightly rounded frame.
        /// </summary>
        private void DrawSmoothFrame(Graphics gc, Rectangle rect, Color col)
        {
            Pen pen = new Pen(col, 1);
            gc.DrawLine(pen, new Point(rect.Left + 1, rect.Top), new Point(rect.Right - 1, rect.Top));
            gc.DrawLine(pen, new Point(rect.Left, rect.Top + 1), new Point(rect.Left, rect.Bottom - 1));
            gc.DrawLine(pen, new Point(rect.Right, rect.Top + 1), new Point(rect.Right, rect.Bottom - 1));
            gc.DrawLine(pen, new Point(rect.Left + 1, rect.Bottom), new Point(rect.Right - 1, rect.Bottom));
        }

        /// <summary>
        /// Fills rect with rounded ends. The top row and the row at Bottom - 1 are drawn as lines,
        /// cut one pixel short at a left end and two at a right end. The rows between are filled in
        /// full, so the corner pixels stay unpainted.
        /// </summary>
        private void DrawSmoothFillRect(Graphics gc, Rectangle rect, Color col, AngleMode angleMode)
        {
            Pen pen = new Pen(col, 1);

            if (angleMode == AngleMode.Both)
            {
                gc.DrawLine(pen, new Point(rect.Left + 1, rect.Top), new Point(rect.Right - 2, rect.Top));
                gc.DrawLine(pen, new Point(rect.Left + 1, rect.Bottom - 1), new Point(rect.Right - 2, rect.Bottom - 1));
            }
            else if (angleMode == AngleMode.LeftOnly)
            {
                gc.DrawLine(pen, new Point(rect.Left + 1, rect.Top), new Point(rect.Right - 1, rect.Top));
                gc.DrawLine(pen, new Point(rect.Left + 1, rect.Bottom - 1), new Point(rect.Right - 1, rect.Bottom - 1));
            }
            else if (angleMode == AngleMode.RightOnly)
            {
                gc.DrawLine(pen, new Point(rect.Left, rect.Top), new Point(rect.Right - 2, rect.Top));
                gc.DrawLine(pen, new Point(rect.Left, rect.Bottom - 1), new Point(rect.Right - 2, rect.Bottom - 1));
            }
            else
            {
                gc.DrawLine(pen, new Point(rect.Left, rect.Top), new Point(rect.Right - 1, rect.Top));
                gc.DrawLine(pen, new Point(rect.Left, rect.Bottom - 1), new Point(rect.Right - 1, rect.Bottom - 1));
            }
            // The fill starts one row below the top line and ends above the bottom line, so it
            // does not cover their shortened ends.
            Rectangle rectFill = new Rectangle(rect.Left, rect.Top + 1, rect.Width, rect.Height - 2);
            SolidBrush fillBrush = new SolidBrush(col);
            gc.FillRectangle(fillBrush, rectFill);
        }


        /// <summary>
        /// Paints an image cell. The background comes from the column's colour list for this line's
        /// colour set, or from the drag-over image on a Line-mode drop target. Then one of the
        /// cell's images is drawn, chosen by colour set.
        /// </summary>
        protected void DrawSubItem_Image(	int line,
                                            int colNo,
                                            Graphics gc,
                                            Rectangle drawRect,
                                            MNLD_Image item	    )
        {
            ArrayList colorary;
            ColSetID colSet = GetColsetID(line);
            if ((colSet < 0) && (colSet >= ColSetID.COLSETMAX))
                return;
            // When the column has no colour for this colour set, nothing is painted behind the
            // image.
            colorary = columns[colNo].colors[(int)colSet];
            if (colorary.Count > 0)
            {
                Rectangle backRect = drawRect;
                // One pixel shorter, so adjacent lines keep a one-pixel gap.
                backRect.Height -= 1;
                if (InsertMode == DropMode.Line)
                {
                    if (DropLine == line)
                    {
                        if (dragOverImage != null)
                        {
                            // The centre slice is tiled across the cell, and the end caps are
                            // added only in the first and last columns, so the drag-over image
                            // spans the whole row.
                            MnPaintLib.PatternDraw(gc, DragOverImageCenter, backRect, DragOverSrcRect);
                            if (colNo == 0)
                                gc.DrawImage(DragOverImageLeft, backRect.X, backRect.Y);
                            if (colNo == (columns.Count - 1))
                                gc.DrawImage(DragOverImageRight, backRect.Right - DragOverSrcRect.Width, backRect.Y);
                        }
                        else
                        {
                            DrawBackInOption(gc, line, colNo, backRect, (Color)colorary[(int)ColorID_Image.BACKGROUND]);
                        }
                    }
                    else
                    {
                        DrawBackInOption(gc, line, colNo, backRect, (Color)colorary[(int)ColorID_Image.BACKGROUND]);
                    }
                }
                else
                {
                    DrawBackInOption(gc, line, colNo, backRect, (Color)colorary[(int)ColorID_Image.BACKGROUND]);
                }
            }
            if (item.image != null)
            {
                int sX, sY;
                // The image starts two pixels in from the left, then shifts by the column's
                // alignment within the full cell width. Example: a cell 40 wide with a 16-pixel
                // image and Center alignment puts the image at x + 2 + 12 = x+14.
                sX = drawRect.X + 2;
                sY = drawRect.Y;
                sX += CalcCenteringOffset(	drawRect.Width, 
                    item.image.Width, 
                    columns[colNo].h_Alignment);
                sY += CalcCenteringOffset(	drawRect.Height, 
                    item.image.Height,
                    columns[colNo].v_Alignment);
                // The alternative image follows the colour set: image3 for a focused selection,
                // image2 for an unfocused selection and for STATUS6. Each falls back to image when
                // it is not set.
                if (colSet == ColSetID.SELECT)
                {
                    if (item.image3 != null)
                        gc.DrawImage(item.image3, sX, sY);
                    else
                        gc.DrawImage(item.image, sX, sY);
                }
                else if (colSet == ColSetID.STATUS1)
                {
                    if (item.image2 != null)
                        gc.DrawImage(item.image2, sX, sY);
                    else
                        gc.DrawImage(item.image, sX, sY);
                }
                else if (colSet == ColSetID.STATUS6)
                {
                    if (item.image2 != null)
                        gc.DrawImage(item.image2, sX, sY);
                    else
                        gc.DrawImage(item.image, sX, sY);
                }
                else
                    gc.DrawImage(item.image, sX, sY);
            }
        }

        /// <summary>
        /// Offset that places an item of length itemlen inside length len: 0 for Near, half the
        /// slack for Center, all the slack for Far. Example: len 100, itemlen 20 gives 40 for
        /// Center and 80 for Far. The result is negative when the item is the larger, which shifts
        /// it left or up.
        /// </summary>
        private int CalcCenteringOffset(int len, int itemlen, SubItem_Alignment type)
        {
            switch (type)
            {
                case SubItem_Alignment.Center:
                    return (len - itemlen) / 2;
                case SubItem_Alignment.Far:
                    return (len - itemlen);
                case SubItem_Alignment.Near:
                    return (0);
                default:
                    return (0);
            }
        }

        /// <summary>
        /// Paints a text cell: background, then text1 and possibly text2. All of it happens only
        /// when the column has colours for this line's colour set.
        /// </summary>
        protected void DrawSubItem_String(
                                    int line,
                                    int colNo,
                                    Graphics gc,
                                    Rectangle drawRect,
                                    MNLD_String item	)
        {
            ColSetID colSet = GetColsetID(line);
            if ((colSet < 0) && (colSet >= ColSetID.COLSETMAX))
                return;
            ArrayList colorary = columns[colNo].colors[(int)colSet];
			// backRectBase keeps the untouched cell bounds for the background. drawRect becomes
			// the text area: one pixel lower and narrowed by the column's LeftMargin.
			Rectangle backRectBase = drawRect;

			drawRect.Y = drawRect.Y + 1;
			drawRect.Width = drawRect.Width - columns[colNo].LeftMargin;
			Rectangle backRect =backRectBase;
            if (colorary.Count > 0)
            {
                // On the Line-mode drop target with a drag-over image set, that image replaces the
                // background, one pixel lower and one pixel shorter.
                if ((InsertMode == DropMode.Line) && (DropLine == line) && (DragOverImage != null))
                {
                    backRect.Offset(0, 1);
                    backRect.Height -= 1;
                    MnPaintLib.PatternDraw(gc, DragOverImageCenter, backRect, DragOverSrcRect);
                    if (colNo == 0)
                        gc.DrawImage(DragOverImageLeft, backRect.X, backRect.Y);
                    if (colNo == (columns.Count - 1))
                        gc.DrawImage(DragOverImageRight, backRect.Right - DragOverSrcRect.Width, backRect.Y);
                }
                else
                {
                    SolidBrush backBrush = new SolidBrush(
                            (Color)(colorary[(int)ColorID_String.BACKGROUND]));
                    // STATUS4 lines get only an outline in the background colour, with no fill.
                    if (colSet == ColSetID.STATUS4)
                    {
                        Rectangle rect = backRect;
                        rect.Height -= 2;
                        rect.Width -= 1;
                        Pen pen = new Pen((Color)(colorary[(int)ColorID_String.BACKGROUND]), 1);
                        if (SmoothBackF == true)
                            DrawSmoothFrame(gc, rect, (Color)(colorary[(int)ColorID_String.BACKGROUND]));
                        else
                            gc.DrawRectangle(pen, rect);
                    }
                    else
                    {
                        // The single-row layout gets one background one pixel shorter than the
                        // cell. The two-row layout gets two halves separated by a one-pixel gap.
                        // Example: a cell 36 high gets two 17-pixel backgrounds, at y and at y+18.
                        if ((LineMode == DispMode.LINE_FIRST) || (LineMode == DispMode.LINE_SECOND) || (item.text2 == null))
                        {
                            backRect.Height -= 1;
                            DrawBackInOption(gc, line, colNo, backRect, (Color)(colorary[(int)ColorID_String.BACKGROUND]));
                        }
                        else
                        {
                            backRect.Height = backRect.Height / 2;
                            backRect.Height -= 1;
                            DrawBackInOption(gc, line, colNo, backRect, (Color)(colorary[(int)ColorID_String.BACKGROUND]));
                            backRect.Offset(0, backRect.Height + 1);
                            DrawBackInOption(gc, line, colNo, backRect, (Color)(colorary[(int)ColorID_String.BACKGROUND]));
                        }
                    }
                }
                // LineLimit draws only whole lines, and EllipsisCharacter cuts overflow with an
                // ellipsis, so long text stays inside the cell.
                StringFormat stringFormat = new StringFormat();
                stringFormat.FormatFlags = StringFormatFlags.LineLimit;
                stringFormat.Trimming = StringTrimming.EllipsisCharacter;

                switch (columns[colNo].h_Alignment)
                {
                    case SubItem_Alignment.Center:
                        stringFormat.Alignment = StringAlignment.Center;
                        break;
                    case SubItem_Alignment.Far:
                        stringFormat.Alignment = StringAlignment.Far;
                        break;
                    default:
                        stringFormat.Alignment = StringAlignment.Near;
                        break;
                }
                // The column's own font takes precedence; otherwise the control font is used.
                Font fontx;
                if (columns[colNo].ColumFont != null)
                    fontx = columns[colNo].ColumFont;
                else
                    fontx = this.Font;
                	
				// In one-row layout, LINE_SECOND shows text2. LINE_FIRST, or a null text2, shows
				// text1. Any other mode with text2 present stacks text1 over text2, half a line
				// apart. Vertical centring uses the control's FontHeight even when the column has
				// its own font.
				if ((LineMode == DispMode.LINE_FIRST) || (LineMode == DispMode.LINE_SECOND) || (item.text2 == null))
                {
					// The same offset applies to both single-row choices, so text1 and text2
					// appear at the same height.
					drawRect.Y += CalcCenteringOffset(
										drawRect.Height,
										FontHeight,
										columns[colNo].v_Alignment);

					// The margin taken off the width above comes back as a left shift. The text
					// keeps its right edge and starts LeftMargin pixels in.
					drawRect.Offset(columns[colNo].LeftMargin, 1);

                    if ((LineMode == DispMode.LINE_FIRST) || (item.text2 == null))
                        gc.DrawString(item.text1, fontx, new SolidBrush((Color)(colorary[(int)ColorID_String.TEXT])), drawRect, stringFormat);
                    else
                        gc.DrawString(item.text2, fontx, new SolidBrush((Color)(colorary[(int)ColorID_String.TEXT])), drawRect, stringFormat);
                }
				else
				{
					// In the two-row layout text1 is drawn at the top without the left margin. The
					// margin applies only to text2, which starts half a LineHeight lower.
					gc.DrawString(item.text1, fontx, new SolidBrush((Color)(colorary[(int)ColorID_String.TEXT])), drawRect, stringFormat);
					drawRect.Y += LineHeight / 2;
                    drawRect.Offset(columns[colNo].LeftMargin, 0);
					gc.DrawString(item.text2, fontx, new SolidBrush((Color)(colorary[(int)ColorID_String.TEXT])), drawRect, stringFormat);
				}
            }
        }

        /// <summary>
        /// Fills a cell background, shrinking it on the focus line so the focus frame drawn later
        /// stays visible around it. lineNo is the 1-based line passed in by the cell drawers.
        /// </summary>
        void DrawBackInOption(Graphics gc, int lineNo, int colmnNo, Rectangle drawRect, Color backColor)
        {
			Rectangle rect = drawRect;

            AngleMode angleMode = CheckAngleMode(colmnNo, lineNo);
            // Line focus: the focus line loses two pixels at top and bottom, and two more at each
            // band end that CheckAngleMode reports. Example: a LeftOnly cell at x 30, width 100
            // becomes x 32, width 98.
            if (FocusLineCol == false)
            {
                if (lineNo == FocusLine)
                {
					rect.Inflate(0, -2);
					if (angleMode == AngleMode.LeftOnly)
					{
						rect.Offset(2, 0);
						rect.Width-= 2;
					}
					else if (angleMode == AngleMode.Both)
					{
						rect.Inflate(-2, 0);
					}
					else if (angleMode == AngleMode.RightOnly)
					{
						rect.Width -= 2;
					}
                    
                }
            }
            else
			{
                // Cell focus: only the focused cell shrinks, by two pixels on every side.
                if ((lineNo == FocusLine) && (colmnNo == FocusColumn))
				{
					rect.Inflate(-2, -2);
				}
			}

            // With SmoothBackF on, the fill uses rounded ends that match the smooth focus frame.
            if (SmoothBackF)
                DrawSmoothFillRect(gc, rect, backColor, angleMode);
            else
            {
                SolidBrush backBrush = new SolidBrush(backColor);

                gc.FillRectangle(backBrush, rect);
            }
        }

        /// <summary>
        /// Raised for Ctrl+A. The handler performs any select-all, because the list itself changes
        /// no bits.
        /// </summary>
        public event AllSelectEventHandler AllSelect;
        public delegate void AllSelectEventHandler(object sender, AllSelectEventArgs e);
        public class AllSelectEventArgs : System.EventArgs
        {
            public AllSelectEventArgs()
            {
            }
        }

        /// <summary>
        /// Only raises AllSelect; no status bit changes here.
        /// </summary>
        void CtrlA()
        {
            OnAllSelect(new AllSelectEventArgs());
        }
        private void OnAllSelect(AllSelectEventArgs e)
        {
            if (AllSelect != null)
                AllSelect(this, e);
        }

        /// <summary>
        /// Keyboard navigation. The combined cases are other spellings of key values: Back|Space
        /// equals Keys.Down, RButton|MButton|Space equals Keys.Up, LButton|RButton|MButton|Space
        /// equals Keys.Right, and LButton|MButton|Space equals Keys.Left. The cases therefore match
        /// Shift+Down, Shift+Up, Ctrl+Right, Ctrl+Left, Ctrl+Down and Ctrl+Up. The base result is
        /// discarded and false is returned.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Right:				//	右キー
                    MoveColumnFocusRight();
                    break;
                case Keys.Left:				//	左キー
                    MoveColumnFocusLeft();
                    break;
                case Keys.Up:				//    カーソル移動
                    MoveFocusByLine(-1);
                    break;
                case Keys.Down:				//    カーソル移動
                    MoveFocusByLine(1);
                    break;
                // Shift+Down makes the same move as Down. MoveSelectStatus extends the selection
                // because ShiftKeyF was set when Shift itself went down.
                case ( Keys.Back | 
                       Keys.Space | 
                       Keys.Shift):				//    カーソル移動
                    MoveFocusByLine(1);
                    break;
                case ( Keys.RButton | 
                       Keys.MButton | 
                       Keys.Space | 
                       Keys.Shift):				//    カーソル移動
                    MoveFocusByLine(-1);
                    break;
                case ( Keys.LButton | 
                       Keys.RButton | 
                       Keys.MButton | 
                       Keys.Space | 
                       Keys.Control):
                    MoveColumnFocusRight();
                    break;
                case ( Keys.LButton | 
                       Keys.MButton | 
                       Keys.Space | 
                       Keys.Control):
                    MoveColumnFocusLeft();
                    break;
                // Ctrl+Down and Ctrl+Up move the focus without SelectMouseDown, so the selection
                // changes only through Shift extension.
                case ( Keys.Back | 
                       Keys.Space | 
                       Keys.Control):		//    強制カーソル下移動
                    MoveFocusByLine_Ctrl(1);
                    break;
                case ( Keys.RButton | 
                       Keys.MButton | 
                       Keys.Space | 
                       Keys.Control):		//    強制カーソル上移動
                    MoveFocusByLine_Ctrl(-1);
                    break;
                case ( Keys.A | 
                       Keys.Control):
                    CtrlA();
                    break;
            }
            base.ProcessDialogKey(keyData);
            return (false);
        }



        /// <summary>
        /// Moves the column focus one step right, but only onto a focusable column. At the last
        /// column, or before a non-focusable one, it returns without scrolling or repainting. The
        /// do/while(false) body runs exactly once. Afterwards the owner is asked through
        /// ListHScroll to bring the new cell into view.
        /// </summary>
        private void MoveColumnFocusRight()
        {
            Rectangle focusRect;
            do
            {
                if (FocusColumn == columns.Count - 1)
                    return;
                if (columns[(FocusColumn + 1)].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS] == false)
                    return;
                FocusColumn = FocusColumn + 1;
            } while (false);
            focusRect = GetFocusRect(FocusLine, FocusColumn);
            HScrollRequest(focusRect);
            Invalidate();

        }

        /// <summary>
        /// Mirror of MoveColumnFocusRight: stops at column 0 or before a non-focusable column.
        /// </summary>
        private void MoveColumnFocusLeft()
        {
            Rectangle focusRect;
            do
            {
                if (FocusColumn == 0)
                    return;
                if (columns[(FocusColumn - 1)].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS] == false)
                    return;
                FocusColumn = FocusColumn - 1;
            } while (false);
            focusRect = GetFocusRect(FocusLine, FocusColumn);
            HScrollRequest(focusRect);
            Invalidate();
        }

        private void MoveFocusByLine(int moveline)
        {
            int oldLine = FocusLine;
            int cursorline = FocusLine + moveline;

            if (cursorline < TopLine)
            {
                ScrollRequest(MnVScrollBar.ScrollID.LineUp);
                FocusLine = TopLine;
            }
            else if (cursorline > DispLastLine)
            {
                ScrollRequest(MnVScrollBar.ScrollID.LineDown);
                FocusLine = DispLastLine;
            }
            else if (cursorline <= AllLine)
            {
                FocusLine = cursorline;
            }
                // With Shift held, the selection is extended from the old line to the new one.
                MoveSelectStatus(oldLine, FocusLine);
                // Unless a checkbox column above 0 is set or StringClickOK is on, the focus line
                // itself is then selected using the current Shift and Ctrl state.
                if ((CheckBoxColum <= 0) && (stringClickOK == false))
                {
                    SelectMan.SelectMouseDown
                    (
                        ShiftKeyF,
                        ControlKeyF,
                        items.LineStatus,
                        FocusLine,
                        SelectOneF
                    );
                }

                // LineSelect fires even when the focus did not move.
                OnLineSelect(new LineSelectEventArgs(FocusLine));
            Invalidate();
        }

        /// <summary>
        /// Same bounded move as MoveFocusByLine, but the selection changes only through Shift
        /// extension and never through SelectMouseDown.
        /// </summary>
        private void MoveFocusByLine_Ctrl(int moveline)
        {
            int oldLine = FocusLine;
            int cursorline = FocusLine + moveline;

            if (cursorline < TopLine)
            {
                ScrollRequest(MnVScrollBar.ScrollID.LineUp);
                FocusLine = TopLine;
            }
            else if (cursorline > DispLastLine)
            {
                ScrollRequest(MnVScrollBar.ScrollID.LineDown);
                FocusLine = DispLastLine;
            }
            else if (cursorline <= AllLine)
            {
                FocusLine = cursorline;
            }
            MoveSelectStatus(oldLine, FocusLine);
            OnLineSelect(new LineSelectEventArgs(FocusLine));
            Invalidate();
        }

        /// <summary>
        /// Moves focus to an absolute 1-based line by turning it into an offset from FocusLine. The
        /// offset goes to MnList's MoveEditline and to MoveFocusByLine, so the same limits and
        /// selection rules apply.
        /// </summary>
        public void SetFocusByLine(int setline)
        {
            int mv_line = 0;
            mv_line = setline - FocusLine;
            MoveEditline(mv_line);
            MoveFocusByLine(mv_line);
        }
        /// <summary>
        /// Clears every selection, moves the focus toward setline, then selects setline whatever
        /// line the bounded move reached.
        /// </summary>
        public void SetFocusByLine_Focus(int setline)
        {
            int mv_line = 0;
            SetAllLineStatus(MaskSelect, false);
            mv_line = setline - FocusLine;
            MoveEditline(FocusLine);
            MoveFocusByLine(mv_line);
            SetLineStatus(setline, MaskSelect, true);
        }

        /// <summary>
        /// Only with Shift held does MnSelectListMan update the selected range between the old and
        /// new line.
        /// </summary>
        private void MoveSelectStatus(int oldLine, int newLine)
        {
            // 選択状態でのフォーカス移動
            if (ShiftKeyF)
            {
                SelectMan.ShiftArrowStatusSet
                (
                    FocusLine,
                    items.LineStatus,
                    oldLine,
                    newLine);
            }
        }

        /// <summary>
        /// The focused cell rectangle is passed out in ListHScroll, because horizontal scrolling is
        /// left to the owner.
        /// </summary>
        private void HScrollRequest(Rectangle focusRect)
        {
            OnListHScroll(new ListHScrollEventArgs(focusRect));
        }

        public event ListHScrollEventHandler ListHScroll;
        public delegate void ListHScrollEventHandler(object sender, ListHScrollEventArgs e);
        public class ListHScrollEventArgs : System.EventArgs
        {
            private Rectangle PFocusRect;

            public Rectangle FocusRect
            {
                get { return PFocusRect; }
                set { PFocusRect = value; }
            }

            public ListHScrollEventArgs(Rectangle fRect)
            {
                FocusRect = fRect;
            }
        }
        protected void OnListHScroll(ListHScrollEventArgs e)
        {
            if (ListHScroll != null)
                ListHScroll(this, e);
        }

		/// <summary>
		/// Holds back single-click handling so that a second press within the interval can be
		/// handled as a double-click.
		/// </summary>
		private Timer ClickTimer;
	
		
		/// <summary>
		/// Base interval in milliseconds. The timer runs 45 ms longer, 225 ms in all.
		/// </summary>
		const int DOUBLECLICKTIMEMIN = 180;
		/// <summary>
		/// Pending press and release, held until the timer fires or a second press arrives.
		/// </summary>
		MouseEventArgs DownEvent;
		MouseEventArgs UpEvent;
        /// <summary>
        /// True only while a double-click is being processed, which stops LineSel from starting an
        /// edit.
        /// </summary>
        bool DoubleClickExecF;

        /// <summary>
        /// A first press only starts the timer, and ClickTimer_Tick handles it later. A press while
        /// the timer runs counts as a double-click: this press and the stored release are processed
        /// at once, then DoubleClick is raised for the line under this press.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            DownEvent = e;
			if (!ClickTimer.Enabled)
				ClickTimer.Start();
			else
			{
				ClickTimer.Stop();
                DoubleClickExecF = true;
                // DownEvent already holds this second press, since it was stored on entry. The
                // stored release of the first click follows it.
                MouseDownExec(DownEvent);
                MouseUpExec(UpEvent);
                int lineno = GetLineNo(new Point(e.X, e.Y));
                if (lineno > 0)
                    OnDoubleClick(new LineSelectEventArgs(lineno));

                DoubleClickExecF = false;
                DownEvent = null;
                UpEvent = null;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// 1-based target of the current drag: the hovered line in Line mode, or the line the
        /// insert marker sits above in Insert mode. It is 0 after a drop.
        /// </summary>
        int DropLine;
        /// <summary>
        /// Screen coordinates of the reversible insert marker now on screen; (-1, -1) means none is
        /// drawn.
        /// </summary>
        Point DropLineStart = new Point(-1, -1);
        Point DropLineEnd = new Point(-1, -1);

        #region ListMouseAttach
        public event MouseAttachEventHandler MouseAttach;
        public delegate void MouseAttachEventHandler(object sender, System.EventArgs e);
        private void OnMouseAttach(EventArgs e)
        {
            if (MouseAttach != null)
                MouseAttach(this, e);
        }

        #endregion ListMouseAttach

        #region ListScroll
        /// <summary>
        /// Raised to request vertical scrolling; the list never scrolls itself.
        /// </summary>
        public event ListScrollEventHandler ListScroll;
        public delegate void ListScrollEventHandler(object sender, ListScrollEventArgs e);
        public class ListScrollEventArgs : System.EventArgs
        {
            private MnVScrollBar.ScrollID scrollDir;

            public MnVScrollBar.ScrollID ScrollDir
            {
                get { return scrollDir; }
                set { scrollDir = value; }
            }

            public ListScrollEventArgs(MnVScrollBar.ScrollID direction)
            {
                ScrollDir = direction;
            }
        }
        protected void OnListScroll(ListScrollEventArgs e)
        {
            if (ListScroll != null)
                ListScroll(this, e);
        }
        #endregion ListScroll
        #region ListTextChange
        /// <summary>
        /// Raised when an edit is committed, with the 1-based line, the zero-based column and the
        /// new text. The row data is not changed here.
        /// </summary>
        public event ListTextChangeEventHandler ListTextChange;
        public delegate void ListTextChangeEventHandler(object sender, ListTextChangeEventArgs e);
        public class ListTextChangeEventArgs : System.EventArgs
        {
            private string PModText;
            private int PLine;
            private int PColumn;
            public ListTextChangeEventArgs(int line, int column, string modText)
            {
                Line = line;
                ModText = modText;
                Column = column;
            }
            public int Line
            {
                get { return PLine; }
                set { PLine = value; }
            }
            public int Column
            {
                get { return PColumn; }
                set { PColumn = value; }
            }
            public string ModText
            {
                get { return PModText; }
                set { PModText = value; }
            }
        }
        #endregion ListTextChange

        #region ListStatusChange
        /// <summary>
        /// Handlers are attached directly to SelectMan's StatusChange event.
        /// </summary>
        public event MnSelectListMan.StatusChangeEventHandler StatusChange
        {
            add
            {
                if (SelectMan != null)
                    SelectMan.StatusChange += value;
            }
            remove
            {
                if (SelectMan != null)
                    SelectMan.StatusChange -= value;
            }
        }
        #endregion ListStatusChange
        
        #region ListLineSelect
        /// <summary>
        /// Raised with the 1-based line after a click, key or focus move acts on that line.
        /// </summary>
        public event LineSelectEventHandler LineSelect;
        public delegate void LineSelectEventHandler(object sender, LineSelectEventArgs e);
        public class LineSelectEventArgs : System.EventArgs
        {
            private int selLine;
            public LineSelectEventArgs(int line)
            {
                SelectLine = line;
            }
            public int SelectLine
            {
                get { return selLine; }
                set { selLine = value; }
            }
        }
        private void OnLineSelect(LineSelectEventArgs e)
        {
            if (LineSelect != null)
                LineSelect(this, e);
        }
        #endregion ListLineSelect

        #region ListDrop
        /// <summary>
        /// Raised when MNCLIPDATA data is dropped, with the computed DropLine. The list itself does
        /// not move any rows.
        /// </summary>
        public event ListDropEventHandler ListDrop;
        public delegate void ListDropEventHandler(object sender, ListDropEventArgs e);
        public class ListDropEventArgs : System.EventArgs
        {
            private int dropLine;
            private MnDragData dragData;
            public ListDropEventArgs(int line, MnDragData data)
            {
                DropLine = line;
                DragData = data;
            }

            public int DropLine
            {
                get { return dropLine; }
                set { dropLine = value; }
            }
            public MnDragData DragData
            {
                get { return dragData; }
                set { dragData = value; }
            }

        }
        private void OnListDrop(ListDropEventArgs e)
        {
            if (ListDrop != null)
                ListDrop(this, e);
        }
        #endregion ListDrop

        /// <summary>
        /// FocusColumn is computed while columns is still empty, so it stays -1 until the row
        /// collection next changes. The row collection's events are hooked last.
        /// </summary>
        public MnListView()
        {
            SetStyle(ControlStyles.StandardDoubleClick, true);
            SetStyle(ControlStyles.StandardClick, true);
            columns = new MNColumnCollection();
            items = new MNListItemCollection();
            SelectMan = new MnSelectListMan(MaskSelect);

            ClickTimer = new Timer();
            // 225 ms, a little over the 180 ms base.
            ClickTimer.Interval = DOUBLECLICKTIMEMIN + 45;
            ClickTimer.Tick +=new EventHandler(ClickTimer_Tick);

            FocusColumn = GetFocusColum(new Point(1, 1));
            FocusLine = 1;
            FocusColor = Color.FromArgb(220, 175, 11);
            FocusColorD = Color.FromArgb(139, 159, 199);
            FocusLineCol = false;
            AllowDrop = true;
            StringToolTip = new ToolTip();
            items.DataNumChange += new MNListItemCollection.DataNumChangeEventHandler(items_DataNumChange);
            items.BeforeChange += new MNListItemCollection.BeforeChangeEventHandler(items_BeforeChange);

        }

        /// <summary>
        /// The timer fired without a second press, so the stored press runs now, along with the
        /// release if it has already come. A release that comes later is handled directly by
        /// OnMouseUp, because the timer is stopped.
        /// </summary>
        void ClickTimer_Tick(object sender, EventArgs e)
        {
            ClickTimer.Stop();
            MouseDownExec(DownEvent);
            if (UpEvent != null)
                MouseUpExec(UpEvent);
            DownEvent = null;
            UpEvent = null;
        }

        /// <summary>
        /// While the timer runs the release is stored for later; otherwise it is handled at once.
        /// Clearing UpEvent first keeps an earlier release from lingering.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            UpEvent = null;
            if (ClickTimer.Enabled == true)
                UpEvent = e;
            else
                MouseUpExec(e);
            base.OnMouseUp(e);
        }

        /// <summary>
        /// The right button shows RightClickMenu and stops. The left button on a row commits any
        /// edit, takes focus, saves the row's status before selection changes, and records the
        /// focus line, column and MouseDownLine. The selection itself changes on release, in
        /// LineSel. Off the rows it only commits an edit.
        /// </summary>
        protected void MouseDownExec(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (RightClickMenu != null)
                    RightClickMenu.Show(this, new Point(e.X, e.Y));
                base.OnMouseDown(e);
                return;
            }
            int line = GetLineNo(new Point(e.X, e.Y));
            if (line > 0)
            {
                if (TrackEdit != null)
                    EditFinishEnd();
                Focus();


                // A copy, not a reference. LineSel compares it with the live bits to tell whether
                // the row was already selected before this press.
                MouseDownStatus = new BitArray((BitArray)(items.LineStatus[line - 1]));
                FocusLine = line;
                Trace.WriteLine("FocusLine =" + FocusLine.ToString());
                FocusColumn = GetFocusColum(new Point(e.X, e.Y));
                MouseDownLine = line;
            }
            else
                EditFinishEnd();
        }

        /// <summary>
        /// e is null when the timer fired before the button was released.
        /// </summary>
        protected void MouseUpExec(MouseEventArgs e)
        {
            if (e == null)
                return;
            LineSel(new Point(e.X, e.Y));
            DragStartF = false;
        }

        /// <summary>
        /// Row pressed and not yet released or dropped, or 0. While it is non-zero the hover
        /// tooltip is not updated.
        /// </summary>
        int MouseDownLine;
        BitArray MouseDownStatus;	// Mouse Down時 Downした行Status 保存
        /// <summary>
        /// Set once a drag has begun, so moving further does not start another DoDragDrop.
        /// </summary>
        bool DragStartF;
        /// <summary>
        /// Starts a drag when the pointer leaves the pressed row and that row is selected. When no
        /// row is pressed it updates the tooltip: if the hovered cell's text, measured in the
        /// control font, is wider than its column, the tooltip shows the full text.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if ((MouseDownLine != 0) && (DragStartF == false))
            {
                Rectangle rect = GetLineRect(MouseDownLine);
                if (rect.Contains(new Point(e.X, e.Y)) == false)
                {
                    BitArray statusArray = (BitArray)(items.LineStatus[MouseDownLine - 1]);
                    if (statusArray[MaskSelect] == true)
                    {
                        DragStartF = true;
                        StartDragData();
                    }
                }
            }
            if (MouseDownLine != 0)
                return;
            int nowLine = GetLineNo(new Point(e.X, e.Y));
            int nowColumn = GetColumnNo(new Point(e.X, e.Y));
            if (nowLine > 0)
            {
                if (nowColumn >= 0)
                {
                    Rectangle editRect = GetEditRect(nowLine, nowColumn);
                    // The measuring area is 100 pixels wider than the column so the measured width
                    // can exceed the column width.
                    editRect.Width = columns[nowColumn].width + 100;
                    string editString = GetEditText(nowLine, nowColumn);
                    Graphics gc = Graphics.FromHwnd(this.Handle);
                    SizeF sz = gc.MeasureString(editString, Font, new SizeF(editRect.Width, editRect.Height));
                    if (sz.Width > columns[nowColumn].width)
                    {
                        StringToolTip.SetToolTip(this, editString);
                        StringToolTip.Active = true;
                    }
                    else
                    {
                        StringToolTip.Active = false;
                    }
                }
            }

        }

        /// <summary>
        /// Only data offered in the MNCLIPDATA format is accepted, and only as a move.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(MNCLIPDATA))
                e.Effect = DragDropEffects.Move;
            base.OnDragEnter(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(MNCLIPDATA))
            {
                e.Effect = DragDropEffects.Move;
                DrawDragPoint(e);
            }
            base.OnDragOver(e);
        }

        /// <summary>
        /// Updates the drop target from the pointer, which arrives in screen coordinates. In Insert
        /// mode the upper half of a line targets the gap above it (DropLine = line) and the lower
        /// half the gap below (line + 1). Example: LineHeight 20 and the pointer 7 pixels below the
        /// top puts the marker on the top edge. In Line mode the hovered line becomes the target
        /// and the list repaints to show the drag-over image.
        /// </summary>
        private void DrawDragPoint(DragEventArgs e)
        {
            Point clientPoint = PointToClient(new Point(e.X, e.Y));
            int lineNo = GetLineNo(clientPoint);
            if (lineNo <= 0)	// リスト外ならなにもしない
                return;

            if (InsertMode == DropMode.Insert)
            {
                Rectangle drawRect = GetLineRect(lineNo);
                Rectangle focusRect = GetLineFocusRect(lineNo, drawRect);
                Point startPoint, endPoint;
                if ((clientPoint.Y - focusRect.Top) <= (LineHeight / 2))
                {
                    startPoint = new Point(focusRect.Left, focusRect.Top);
                    endPoint = new Point(focusRect.Left + focusRect.Width, focusRect.Top);
                    DropLine = lineNo;
                }
                else
                {
                    startPoint = new Point(focusRect.Left, focusRect.Bottom);
                    endPoint = new Point(focusRect.Left + focusRect.Width, focusRect.Bottom);
                    DropLine = lineNo + 1;
                }
                // The marker is redrawn only when its position changes and the pointer is not on
                // the pressed line. Drawing the same reversible line again would erase it.
                if (DropLineStart != PointToScreen(startPoint))
                {
                    if (lineNo != MouseDownLine)
                    {
                        DrawInsertLine(startPoint, endPoint);
                    }
                }
            }
            else if (InsertMode == DropMode.Line)
            {
                DropLine = lineNo;
                Invalidate();
            }
        }

        /// <summary>
        /// Reversible lines invert pixels, so drawing the same line twice removes it. The old
        /// marker is drawn again first to erase it, then the new one is drawn and remembered. A
        /// start X of -1 only erases the old marker and resets the stored points.
        /// </summary>
        private void DrawInsertLine(Point startPoint, Point endPoint)
        {
            if (DropLineStart.X != -1)
            {
                ControlPaint.DrawReversibleLine(
                    DropLineStart,
                    DropLineEnd,
                    Color.Gray);
            }
            if (startPoint.X != -1)
            {
                DropLineStart = PointToScreen(startPoint);
                DropLineEnd = PointToScreen(endPoint);
                ControlPaint.DrawReversibleLine(
                    DropLineStart,
                    DropLineEnd,
                    Color.Gray);
            }
            else
            {
                DropLineStart = new Point(-1, -1);
                DropLineEnd = new Point(-1, -1);
            }

        }
        /// <summary>
        /// Leaving the control erases the marker, so no inverted pixels remain.
        /// </summary>
        protected override void OnDragLeave(System.EventArgs e)
        {
            DrawInsertLine(
                    new Point(-1, -1),
                    new Point(-1, -1));
            DragStartF = false;
            base.OnDragLeave(e);
        }

        /// <summary>
        /// Erases the marker and repaints. A drop onto the focus line is first handled as a click,
        /// and if that click starts an edit the drop is ignored. Otherwise ListDrop is raised with
        /// DropLine. The drag state is reset in both cases.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            DrawInsertLine(
                    new Point(-1, -1),
                    new Point(-1, -1));
            Invalidate();
            Point screenPoint = new Point(e.X, e.Y);
            Point clientPoint = PointToClient(screenPoint);
            bool selF = false;

            if (FocusLine == GetLineNo(clientPoint))
                selF = LineSel(clientPoint);
            if (selF == false)
            {
                if (e.Data.GetDataPresent(MNCLIPDATA))
                {
                    MnDragData dragData = (MnDragData)e.Data.GetData(MNCLIPDATA);
                    OnListDrop(new ListDropEventArgs(DropLine, dragData));
                }
            }
            DropLine = 0;
            MouseDownLine = 0;
            DragStartF = false;
            base.OnDragDrop(e);
        }
        /// <summary>
        /// Handles a click at mousep; only a release on the pressed line counts. With a checkbox
        /// column, only clicks inside its x range toggle the line. With StringClickOK the line
        /// toggles unless bit 6 is set. Otherwise selection follows Shift and Ctrl. Returns true if
        /// an edit began, and MouseDownLine is reset in every case.
        /// </summary>
        private bool LineSel(Point mousep)
        {
            if (!Focused)
                Focus();
            int selLine = GetLineNo(mousep);

            bool editIntoF = false;
            if (selLine > 0)
            {
                if (MouseDownLine == selLine)
                {
                    BitArray statusArray = (BitArray)(items.LineStatus[selLine - 1]);
                    if (CheckBoxColum >= 0)
                    {
                        Rectangle cbRect = GetFocusRect(selLine, CheckBoxColum);
                        if ((mousep.X > cbRect.Left) && (mousep.X < cbRect.Right))
                        {
                            SelectMan.SelectMouseDown(
                                ShiftKeyF,
                                true,
                                items.LineStatus,
                                selLine,
                                SelectOneF
                            );
                        }
                    }
                    else if (stringClickOK)
                    {
                        if (statusArray[MaskStatus6] == false)
                        {
                            SelectMan.SelectMouseDown(
                                ShiftKeyF,
                                true,
                                items.LineStatus,
                                selLine,
                                SelectOneF
                            );
                        }
                    }
                    else
                    {
                        SelectMan.SelectMouseDown(
                            ShiftKeyF,
                            ControlKeyF,
                            items.LineStatus,
                            selLine,
                            SelectOneF
                        );
                    }

                    // Editing starts on a single click on a line that was already selected before
                    // the press and still is. The click must not be part of a double-click, and
                    // the pointer must lie over editable text.
                    if ((DoubleClickExecF == false)
                      && MouseDownLine == selLine
                      && statusArray[MaskSelect]
                      && MouseDownStatus[MaskSelect]
                      && statusArray[MaskSelect]
                      && CanEditArea(mousep)
                    )
                    {
                        EditStart();
                        editIntoF = true;
                    }
                    Invalidate();
                    OnLineSelect(new LineSelectEventArgs(selLine));
                }
            }
            MouseDownLine = 0;
            return (editIntoF);

        }
        /// <summary>
        /// Format name checked by drag enter, drag over and drop.
        /// </summary>
        const string MNCLIPDATA = "MNCLIPDATA";

        private void StartDragData()
        {
            DataObject tempData = MakeDataObject();
            // DoDragDrop runs until the drag ends. The list's own drag-over and drop handlers run
            // meanwhile while the pointer is over it.
            DoDragDrop(tempData, DragDropEffects.Move);
        }

        /// <summary>
        /// Packs the IDs of the selected rows, in row order, together with ParentObjNo into a
        /// DataObject under MnDragData's clip format name. Each selected row's data must be an int.
        /// </summary>
        private DataObject MakeDataObject()
        {

            
            MnDragData dragData = new MnDragData();
            dragData.ParentObjNo = ParentObjNo;
            for (int i = 0; i < AllLine; i++)
            {
                BitArray bStatus = (BitArray)items.LineStatus[i];
                if (bStatus[MaskSelect])
                {
                    int iID = (int)items[i].data;
                    dragData.SendData.Add(iID);
                }
            }
            DataObject tempData = new DataObject(MnDragData.MnClipFormat.Name,
                                                dragData);
            return (tempData);
        }

        /// <summary>
        /// Opens the editor on the focused cell unless the line has bit 5 set, committing any
        /// editor already open. The editor is placed two pixels inside the cell, filled with text1,
        /// and reports back through EditFinish.
        /// </summary>
        private void EditStart()
        {
            BitArray statusArray = (BitArray)(items.LineStatus[FocusLine - 1]);
            if (statusArray[MaskStatus5])
                return;

            if (TrackEdit != null)
                EditFinishEnd();
            TrackEdit = new MnTrackEditBox();
            Rectangle rect = GetEditRect(FocusLine, FocusColumn);
            TrackEdit.Name = "trackEdit";
            TrackEdit.Text = GetEditText(FocusLine, FocusColumn);
            TrackEdit.Location = new Point(rect.X + 2, rect.Y + 2);
            TrackEdit.Size = new Size(rect.Width - 2, rect.Height - 3);
            TrackEdit.BackColor = Color.FromArgb(220, 175, 11);
            TrackEdit.SelectionStart = 0;
            TrackEdit.ParentFocusRef = true;
            TrackEdit.EditFinish += new MnTrackEditBox.EditFinishEventHander(EditFinish);
            // Added as a child control, so it draws over the list; focus then moves into it.
            this.Controls.Add(TrackEdit);
            TrackEdit.Focus();
            Invalidate();
        }
        /// <summary>
        /// e.result true commits the text; false discards it.
        /// </summary>
        public void EditFinish(object obj, MnTrackEditBox.EditFinishEventArgs e)
        {
            if (e.result == true)
                EditFinishEnd();
            else
                TerminateEdit();
        }
        /// <summary>
        /// Reads the text before TerminateEdit removes the editor, then reports it with the current
        /// focus line and column. With no editor open it returns at once, so it can be called
        /// before any change.
        /// </summary>
        public void EditFinishEnd()
        {
            if (TrackEdit == null)
                return;
            string modtext = TrackEdit.Text;
            TerminateEdit();
            ListTextChangeEventArgs e = new ListTextChangeEventArgs(FocusLine, FocusColumn, modtext);
            if (ListTextChange != null)
                ListTextChange(this, e);
            OnTextChanged(e);
        }

        /// <summary>
        /// Removes and releases the editor without reporting its text.
        /// </summary>
        public void TerminateEdit()
        {
            if ((TrackEdit != null) && (Controls.Contains(TrackEdit)))
            {
                Controls.Remove(TrackEdit);
                TrackEdit = null;
            }
        }

        /// <summary>
        /// Returns the column under the point. With FocusLineCol on, a hit on a non-focusable
        /// column moves to the first focusable column, and if no column can focus, the hit column
        /// is kept. Returns -1 when the point lies past the last column.
        /// </summary>
        int GetFocusColum(Point mouse)
        {
            int colm = GetColumnNo(mouse);
            if (colm < 0)
                return colm;
            if (FocusLineCol)
            {
                if (columns[colm].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS] == false)
                {
                    for (int i = 0; i < columns.Count; i++)
                    {
                        if (columns[i].attribute[(int)MNColumn.COLUMN_ATTR.CANFOCUS])
                        {
                            colm = i;
                            break;
                        }
                    }
                }
            }
            return colm;
        }
        /// <summary>
        /// Adds up widths until the running total exceeds x. Example: widths 50 and 100 make x 0 to
        /// 49 column 0, x 50 to 149 column 1, and x 150 or more -1.
        /// </summary>
        private int GetColumnNo(Point mouse)
        {
            int width = 0;
            int colm_pos = -1;
            for (int i = 0; i < columns.Count; i++)
            {
                width += columns[i].width;
                if (width > mouse.X)
                {
                    colm_pos = i;
                    break;
                }
            }
            return (colm_pos);
        }

        /// <summary>
        /// A point is editable only in an EDIT column, left of the measured end of the cell's text,
        /// and where the cell's canEditF is set. The cell must be an MNLD_String, since it is cast
        /// without a check.
        /// </summary>
        private bool CanEditArea(Point mouse)
        {
            int colm;
            bool canEdit = false;
            colm = GetColumnNo(mouse);
            if (colm > -1)
            {
                SizeF textSize;
                canEdit = columns[colm].attribute[(int)MNColumn.COLUMN_ATTR.EDIT];
                if (canEdit)
                {
                    int line = GetLineNo(mouse);
                    Rectangle editRect = GetEditRect(line, colm);
                    string editText = GetEditText(line, colm);
                    Graphics gc = Graphics.FromHwnd(Handle);
                    textSize = gc.MeasureString(editText, Font, new SizeF(editRect.Width, editRect.Height));
                    if (mouse.X < textSize.Width + editRect.X)
                        canEdit = true;
                    else 
                        canEdit = false;

                    if (!((MNLD_String)(items[line - 1].subitems[colm])).canEditF)
                        canEdit = false;

                    gc.Dispose();
                }
                return (canEdit);
            }
            else
                return (false);
        }

        /// <summary>
        /// Cell bounds: the line's rectangle shifted right by the widths of earlier columns and
        /// narrowed to this column. Returns Empty for a negative column.
        /// </summary>
        private Rectangle GetFocusRect(int line, int column)
        {
            Rectangle lineRect;
            Rectangle returnRect = Rectangle.Empty;
            if (column < 0)
                return (returnRect);
            lineRect = GetLineRect(line);
            for (int i = 0; i < column; i++)
            {
                lineRect.Offset(columns[i].width, 0);
            }
            lineRect.Width = columns[column].width;
            returnRect = lineRect;
            return (returnRect);
        }

        /// <summary>
        /// Two pixels shorter than the cell. It is used both to place the editor and to measure
        /// text.
        /// </summary>
        private Rectangle GetEditRect(int line, int column)
        {
            Rectangle rtn = GetFocusRect(line, column);
            rtn.Height -= 2;
            return (rtn);
        }

        /// <summary>
        /// Returns the editable text of a cell: text1 for a string cell. It returns empty for any
        /// other cell and for a column or line below range.
        /// </summary>
        private string GetEditText(int line, int column)
        {
            if (column < 0)
                return ("");
            if (line <= 0)
                return ("");
            int lineNo = line - 1;

            MNListSubItem sub = items[lineNo].subitems[column];
            if (sub.GetType().Equals(typeof(MNLD_Image)))
                return ("");
            if (sub.GetType().Equals(typeof(MNLD_String)))
                return (((MNLD_String)sub).text1);
            return ("");
        }

        private void OnTextChanged(ListTextChangeEventArgs e)
        {
            int lineno = e.Line - 1;
            if (lineno <= (items.Count - 1))
            {
                MNListSubItem sub = items[lineno].subitems[FocusColumn];
                if (sub.GetType().Equals(typeof(MNLD_Image)))
                    return;
                if (sub.GetType().Equals(typeof(MNLD_String)))
                    return;
            }
        }

        /// <summary>
        /// Returns the focused column's background colour for this line's colour set, or the
        /// control's BackColor when the column defines none.
        /// </summary>
        private Color GetEditBackGround(int line)
        {
            int colSet = (int)GetColsetID(line);
            if ((colSet >= 0) && (colSet < (int)ColSetID.COLSETMAX))
            {
                if (columns[FocusColumn].colors[colSet].Count > 0)
                    return ((Color)columns[FocusColumn].colors[colSet][(int)ColorID_String.BACKGROUND]);
            }
            return (BackColor);
        }

        /// <summary>
        /// Commits the editor before scrolling, because it is a child control at fixed coordinates.
        /// </summary>
        public override void ScrollChange(int	topLine, int	dispLastLine)
        {
            EditFinishEnd();
            base.ScrollChange(topLine, dispLastLine);
        }

        /// <summary>
        /// Modifier state used by selection. It is set from key events, or pushed in by the parent
        /// through RceiveParentKey.
        /// </summary>
        bool ShiftKeyF = false;
        bool ControlKeyF = false;

        #region KeyHandle
        /// <summary>
        /// Shift takes precedence: with both modifiers held only ShiftKeyF is set here. Return and
        /// Space behave alike.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Shift)
                ShiftKeyF = true;
            else if (e.Control)
                ControlKeyF = true;
            switch(e.KeyCode)
            {
                case Keys.Return:
                    if (e.Control)
                        CtrlAndEnterDown();
                    else
                        EnterKeyDown();
                    break;
                case Keys.Space:
                    if (e.Control)
                        CtrlAndEnterDown();
                    else
                        EnterKeyDown();
                    break;
                case Keys.F2:
                    // F2 edits only a valid focused cell in an EDIT column, on a line without bit
                    // 5. The line is selected first, so the editor opens on a selected line.
                    if ((FocusColumn >= 0) && (FocusLine >= 1) && (FocusLine <= AllLine)
                        && columns[FocusColumn].attribute[(int)MNColumn.COLUMN_ATTR.EDIT])
                    {
                        BitArray statusArray = (BitArray)(items.LineStatus[FocusLine - 1]);
                        if (statusArray[MaskStatus5])
                            return;
                        SelectMan.SetStatus(FocusLine, items.LineStatus, MaskSelect, true);
                        EditStart();
                    }
                    break;
                case Keys.PageUp:
                    PageUp_Focus();
                    break;
                case Keys.PageDown:
                    PageDown_Focus();
                    break;
            }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// The flags are cleared only when a key comes up with neither modifier held.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.Shift) ShiftKeyF = true;
            else if (e.Control) ControlKeyF = true;
            else
            {
                ShiftKeyF = false;
                ControlKeyF = false;
            }
            base.OnKeyUp(e);
        }

        public void RceiveParentKey(bool controlKeyF, bool shiftKeyF)
        {
            ShiftKeyF = shiftKeyF;
            ControlKeyF = controlKeyF;
        }

        /// <summary>
        /// Enter or Space on an unselected focus line toggles it into the selection when
        /// StringClickOK is on, and raises LineSelect in either case. A selected line is left as it
        /// is.
        /// </summary>
        private void EnterKeyDown()
        {
            if (AllLine == 0)
                return;
            BitArray statusArray = (BitArray)(items.LineStatus[FocusLine - 1]);
            if (statusArray[MaskSelect] == false)
            {
                if (stringClickOK)
                {
                    SelectMan.SelectMouseDown(ShiftKeyF,
                        true,
                        items.LineStatus,
                        FocusLine,
                        SelectOneF
                    );

                }
                OnLineSelect(new LineSelectEventArgs(FocusLine));
            }
            Invalidate();
        }

        /// <summary>
        /// Ctrl+Enter or Ctrl+Space toggles the focus line through SelectMan with the live
        /// modifiers. It is skipped when the focus lies past the rows or columns.
        /// </summary>
        private void CtrlAndEnterDown()
        {
            if (FocusLine > items.Count)
                return;
            if (FocusColumn >= columns.Count)
                return;
            SelectMan.SelectMouseDown
            (
                ShiftKeyF,
                ControlKeyF,
                items.LineStatus,
                FocusLine,
                SelectOneF
            );
            OnLineSelect(new LineSelectEventArgs(FocusLine));
            Invalidate();
        }

        /// <summary>
        /// The first PageUp moves the focus to the top visible line. When the focus is already
        /// there, it requests a page scroll and takes the new TopLine.
        /// </summary>
        private void PageUp_Focus()
        {
            int oldLine = FocusLine;
            int cursorline = TopLine;
            if (FocusLine != cursorline)
                FocusLine = cursorline;
            else
            {
                ScrollRequest(MnVScrollBar.ScrollID.PageUP);
                FocusLine = TopLine;
            }
            MoveSelectStatus(oldLine, FocusLine);
            // Unless a checkbox column above 0 is set, the selection follows the focus with Ctrl
            // treated as released.
            if (CheckBoxColum <= 0)
            {
                SelectMan.SelectMouseDown
                (
                    ShiftKeyF,
                    false,
                    items.LineStatus,
                    FocusLine,
                    SelectOneF
                );
            }
			OnLineSelect(new LineSelectEventArgs(FocusLine));
            Invalidate();
        }

        /// <summary>
        /// The target is the last visible line, capped at the row count. Example: TopLine 11 and
        /// DispLine 10 give 20, or 15 when there are 15 rows. When the focus is already there, it
        /// requests a page scroll and takes DispLastLine, capped the same way.
        /// </summary>
        private void PageDown_Focus()
        {
            int oldLine = FocusLine;
            int cursorline = TopLine + DispLine - 1;
            if ((AllLine > 0) && (cursorline > AllLine))
                cursorline = AllLine;
            if (FocusLine != cursorline)
                FocusLine = cursorline;
            else
            {

                ScrollRequest(MnVScrollBar.ScrollID.PageDown);
                FocusLine = DispLastLine;
                if ((AllLine > 0) && (FocusLine > AllLine))
                    FocusLine = AllLine;
            }
            MoveSelectStatus(oldLine, FocusLine);
            if (CheckBoxColum <= 0)
            {
                SelectMan.SelectMouseDown
                (
                    ShiftKeyF,
                    false,
                    items.LineStatus,
                    FocusLine,
                    SelectOneF
                );
            }
			OnLineSelect(new LineSelectEventArgs(FocusLine));
            Invalidate();
        }

        void ScrollRequest(MnVScrollBar.ScrollID direction)
        {
            OnListScroll(new ListScrollEventArgs(direction));
        }

        #endregion KeyHandle
        /// <summary>
        /// Repaints because the selection and focus colours depend on whether the control or its
        /// editor has focus. The editor is told about the change first.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (TrackEdit != null)
                TrackEdit.ParentFocusChange();
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {

            if (TrackEdit != null)
                TrackEdit.ParentFocusChange();
            base.OnLostFocus(e);
            Invalidate();

        }

        #region DoubleClickHandle
        /// <summary>
        /// Has the same name as the inherited DoubleClick event, which it hides, and carries the
        /// 1-based line. It is raised from the timer-based detection in OnMouseDown.
        /// </summary>
        public event DoubleClickEventHandler DoubleClick;
        public delegate void DoubleClickEventHandler(object sender, LineSelectEventArgs e);

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
        }

        private void OnDoubleClick(LineSelectEventArgs e)
        {
            if (DoubleClick != null)
                DoubleClick(this, e);
        }

        private void TrackEdit_DoubleClick(object sender, EventArgs e)
        {
            TerminateEdit();
            OnDoubleClick(new LineSelectEventArgs(FocusLine));
        }
        #endregion DoubleClickHandle

        #region DropMode_Property
        /// <summary>
        /// Insert marks a gap between lines with a reversible line. Line highlights a whole target
        /// line, using DragOverImage when one is set.
        /// </summary>
        public enum DropMode
        {
            Insert,
            Line,
        }
        public DropMode InsertMode
        {
            get { return insertMode; }
            set { insertMode = value; }
        }
        Image DragOverImageCenter;
        Image DragOverImageLeft;
        Image DragOverImageRight;
        Rectangle DragOverSrcRect;
        /// <summary>
        /// Setting the image splits it into three equal slices separated by one-pixel gaps: left
        /// cap, tiled centre, right cap. Example: an image 32 pixels wide gives 10-pixel slices at
        /// x 0, 11 and 22.
        /// </summary>
        public Image DragOverImage
        {
            get { return dragOverImage; }
            set
            {
                dragOverImage = value;
                int size = (dragOverImage.Width - 2) / 3;
                DragOverImageCenter = MnPaintLib.CreateClipImage(dragOverImage, size + 1, 0, size, dragOverImage.Height);
                DragOverImageLeft = MnPaintLib.CreateClipImage(dragOverImage, 0, 0, size, dragOverImage.Height);
                DragOverImageRight = MnPaintLib.CreateClipImage(dragOverImage, size * 2 + 2, 0, size, dragOverImage.Height);
                DragOverSrcRect = new Rectangle(0, 0, size, dragOverImage.Height);

            }
        }
        private 	DropMode insertMode;
        private		Image dragOverImage;
        #endregion DropMode_Property

        #region FocusColor_Property

        /// <summary>
        /// Frame colour while the control or its editor has focus; FocusColorD is used otherwise.
        /// </summary>
        public Color FocusColor
        {
            get { return (focusColor); }
            set { focusColor = value; }
        }
        public Color FocusColorD
        {
            get { return (focusColorD); }
            set { focusColorD = value; }
        }
        /// <summary>
        /// true frames a single cell and moves column focus between focusable columns; false frames
        /// the whole focusable band of the line.
        /// </summary>
        public bool FocusLineCol
        {
            get { return (focusLineCol); }
            set { focusLineCol = value; }
        }
        /// <summary>
        /// Passed to every MnSelectListMan selection call.
        /// </summary>
        public bool SelectOneF
        {
            get { return (selectOneF); }
            set { selectOneF = value; }
        }

        private System.Drawing.Color focusColor;
        private System.Drawing.Color focusColorD;
        private bool focusLineCol;
        private bool selectOneF;
        #endregion FocusColor_Property

        #region RightClickMenu
        ContextMenu rightClickMenu = null;

        public ContextMenu RightClickMenu
        {
            get { return (rightClickMenu); }
            set { rightClickMenu = value; }
        }
        #endregion RightClickMenu

        #region SelfModefy
        /// <summary>
        /// True while the control or its editor has focus. It decides between SELECT and STATUS1
        /// for selected lines.
        /// </summary>
        public bool FocusOn
        {
            get
            {
                if (Focused || ((TrackEdit != null) && (TrackEdit.Focused)))
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// On by default, which gives rounded frames and fills.
        /// </summary>
        bool smoothBackF = true;
        public bool SmoothBackF
        {
            get { return smoothBackF; }
            set { smoothBackF = value; }
        }
        #endregion

        #region TrackEditControl
        /// <summary>
        /// Unlike FocusOn, this is true only while the editor itself has focus.
        /// </summary>
        public bool TextEditing
        {
            get { if ((TrackEdit != null) && (TrackEdit.Focused)) return true; else return false; }
        }
        #endregion

		#region MaskStatus使用
		/// <summary>
		/// True only when every row is selected and there is at least one row.
		/// </summary>
		public bool IsSelectAllTrack
        {
            get 
			{
                ArrayList tracks;
                GetSelectline(out tracks);
                if ((tracks.Count == items.Count)&&(items.Count!=0))    
                    return true;
                else
                    return false;
            }
        }
        #endregion

        #region CheckBoxControl
        /// <summary>
        /// Zero-based index of a checkbox column, or -1 for none. At 0 or above, clicks select only
        /// inside that column. Arrow and page moves carry the selection along only while the value
        /// is 0 or less.
        /// </summary>
        int checkBoxColum = -1;

        public int CheckBoxColum
        {
            get { return checkBoxColum; }
            set { checkBoxColum = value; }
        }
        /// <summary>
        /// When on, clicks toggle lines as if Ctrl were held, lines with bit 6 cannot be toggled by
        /// click, and arrow moves do not select.
        /// </summary>
        bool stringClickOK = false;
        public bool StringClickOK
        {
            get { return stringClickOK; }
            set { stringClickOK = value; }
        }
        #endregion CheckBoxControl

        /// <summary>
        /// One Color per ColSetID, read each time a line is drawn.
        /// </summary>
        public Color[] colors = new Color[(int)ColSetID.COLSETMAX];

        /// <summary>
        /// Bit positions in each row's status BitArray. Bit 0 is the selection bit.
        /// </summary>
        public static readonly int MaskSelect = 0;
        public static readonly int MaskStatus1 = 1;
        public static readonly int MaskStatus2 = 2;
        public static readonly int MaskStatus3 = 3;
        public static readonly int MaskStatus4 = 4;
        public static readonly int MaskStatus5 = 5;
        public static readonly int MaskStatus6 = 6;
    }
}
