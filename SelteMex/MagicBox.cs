/*
 * Shows a vertically scrolling list of rows inside panel1. Each row is a MagicRow control holding
 * MagicCol controls. panel1 is taller than the visible area and is scrolled by moving it up by the
 * scroll bar's value. Adding, inserting and removing rows keeps items, the panel height
 * (actualHeight) and the scroll range in step, and gives each row the tag "R<index>" and each
 * column control the tag "R<index>C<col>". The mouse handlers wired to every column control parse
 * that tag back into a row and column and raise the Column events, so any change in row order must
 * rewrite the tags through AdjustLocations. Rows are coloured by the parity of their 1-based
 * position, and SuspendPlacement with ResumePlacement lets a batch of rows be stored first and
 * placed on the panel in one pass.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelteMex
{
    public partial class MagicBox : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Row pitch in pixels: row i is placed at y = i * itemHeight, so with 16 the fourth row
        /// (index 3) sits at y 48. A new value only affects rows that are placed or repositioned
        /// afterwards.
        /// </summary>
        private int itemHeight = 16;
        /// <summary>
        /// Set by SuspendPlacement. While it is true, AddItem only stores rows in items and leaves
        /// placing them on the panel to ResumePlacement.
        /// </summary>
        private bool suspendFlag = false;
        /// <summary>
        /// Index of the first row added while placement was suspended, or -1 when no row is
        /// waiting. ResumePlacement places rows from here to the end.
        /// </summary>
        private int suspendItem = -1;
        private bool noPartial = true;
        private Color oddColor = Color.White;
        /// <summary>
        /// Background for rows at an even 1-based position (second, fourth, ...). oddColor goes to
        /// the first, third and so on.
        /// </summary>
        private Color evenColor = Color.FromArgb(238, 238, 238);
        /// <summary>
        /// Background of the selected row, applied only while showSelection is true; it overrides
        /// the parity colour.
        /// </summary>
        private Color selectedColor = Color.FromArgb(218, 218, 218);
        /// <summary>
        /// Number of colLeft slots that InstallColumn searches to find the right edge of a column.
        /// </summary>
        private int numColumns = 1;
        private bool showSelection = false;
        private BorderStyle borderStyle = BorderStyle.Fixed3D;

        private Panel panel1;
        private VScrollBar vScrollBar1;
        private int x = 0;
        private int y = 0;
        /// <summary>
        /// Index of the selected row in items, or -1 for none. An insertion at or before it, or a
        /// removal before it, shifts it by one so it keeps pointing at the same row.
        /// </summary>
        private int selectedIndex = -1;
        /// <summary>
        /// Control height captured in MagicBox_Load. It is the visible height, the least height
        /// panel1 is given, and the scroll bar's page size.
        /// </summary>
        private int minHeight;
        /// <summary>
        /// Current height of panel1 in pixels. It grows by itemHeight whenever the rows no longer
        /// fit, and AdjustPanelAfterDelete and ClearAll bring it back down, never below minHeight.
        /// </summary>
        private int actualHeight;
        private MagicRow selectedItem = null;
        private MagicRowArrayList items;
        private Rectangle visibleRectangle;
        /// <summary>
        /// Fixed left edges for up to eight columns, all 0 at first. A value of 0 means the column
        /// follows its left neighbour; column 0 always starts at 0.
        /// </summary>
        private int[] colLeft;
        private int defaultColumnSize;
        private Font selectedFont;
        /// <summary>
        /// Counter that gives each row and column control a distinct Name. It grows with every
        /// placement and is not reset by removals or ClearAll.
        /// </summary>
        private int nameCounter = 0;
        /// <summary>
        /// Image last given to ShowAnimation. StopAnimation does nothing while it is still null.
        /// </summary>
        private Image animation;
        /// <summary>
        /// Overlay laid over the rows by ShowAnimation; panelColor keeps its background matched to
        /// panel1.
        /// </summary>
        private Panel animationPanel = new Panel();
        private PictureBox animationPictureBox = new PictureBox();
        /// <summary>
        /// When true, the scroll bar stays visible but disabled while all rows fit, instead of
        /// being hidden.
        /// </summary>
        private bool scrollbarAlwaysVisible = false;
        private int baseWidth;



        /// <summary>
        /// Raised from vScrollBar1_Scroll after panel1 has already been moved to the new offset.
        /// </summary>
        public event ScrollEventHandler ScrollBarChanged;
        /// <summary>
        /// Raised when the left button is released over a column, before ColumnClick. The
        /// constructor subscribes MagicBox_SelectedIndexChanged to it, and that handler applies the
        /// selection.
        /// </summary>
        public event SelectedIndexChangedEventHandler SelectedIndexChanged;

        public bool ScrollbarAlwaysVisible
        {
            set { scrollbarAlwaysVisible = value; }
            get { return scrollbarAlwaysVisible; }
        }

        public Color OddColor
        {
            get { return oddColor; }
            set { oddColor = value; }
        }

        public Color EvenColor
        {
            get { return evenColor; }
            set { evenColor = value; }
        }

        public MagicRowArrayList Items
        {
            get { return items; }
        }

        public bool ShowSelection
        {
            get { return showSelection; }
            set { showSelection = value; }
        }

        public Color SelectedColor
        {
            get { return selectedColor; }
            set { selectedColor = value; }
        }

        /// <summary>
        /// Sets the background of both panel1 and the animation overlay, so the overlay blends in
        /// with the list.
        /// </summary>
        public Color panelColor
        {
            get
            { return panel1.BackColor; }
            set
            {
                panel1.BackColor = value;
                animationPanel.BackColor = value;
            }
        }

        public Image panelBackGroundImage
        {
            get { return panel1.BackgroundImage; }
            set { panel1.BackgroundImage = value; }
        }

        public int ItemHeight
        {
            get { return itemHeight; }
            set { itemHeight = value; }
        }

        public bool NoPartial
        {
            get { return noPartial; }
            set { noPartial = value; }
        }

        /// <summary>
        /// Clamps instead of throwing: a negative value gives -1, and a value past the end gives
        /// the last index (or -1 on an empty list). With 5 rows, 9 becomes 4. It neither recolours
        /// rows nor raises SelectedIndexChanged.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < 0)
                {
                    selectedIndex = -1;
                    return;
                }
                else if (value > items.Count - 1)
                {
                    selectedIndex = items.Count - 1;
                    return;
                }
                else
                    selectedIndex = value;
            }
        }

        /// <summary>
        /// Clamps: a negative value gives 1 and anything above 8 gives 8, matching the eight slots
        /// of colLeft that InstallColumn reads.
        /// </summary>
        public int NumColumns
        {
            get { return numColumns; }
            set
            {
                if (value < 0)
                {
                    numColumns = 1;
                    return;
                }
                else if (value > 8)
                {
                    numColumns = 8;
                    return;
                }
                else
                    numColumns = value;
            }
        }

        /// <summary>
        /// Returns the array itself, not a copy, so callers fix column positions by writing pixel
        /// values into it. InstallColumn reads it each time a column is installed, and 0 leaves a
        /// slot free.
        /// </summary>
        public int[] ColLeft
        {
            get
            { return colLeft; }
        }

        /// <summary>
        /// Current scroll offset, which equals the number of pixels panel1 is moved up.
        /// </summary>
        public int scrollValue
        {
            get
            { return vScrollBar1.Value; }
        }

        public MagicRow SelectedItem
        {
            get
            {
                return selectedItem;
            }
        }

        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; }
        }



        /// <summary>
        /// colLeft starts all zero, so every column follows its neighbour until positions are set.
        /// The control subscribes its own handler to SelectedIndexChanged, so a left click always
        /// runs MagicBox_SelectedIndexChanged, which records the selection and recolours rows.
        /// </summary>
        public MagicBox()
        {
            InitializeComponent();

            items = new MagicRowArrayList();

            colLeft = new int[8];

            for (int i = 0; i < 8; i++)
            {
                colLeft[i] = 0;
            }

            this.SelectedIndexChanged += new SelectedIndexChangedEventHandler(this.MagicBox_SelectedIndexChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Controls

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Designer layout: panel1 is anchored to all four sides, the scroll bar is docked right
        /// and hidden at first, and Load is wired to MagicBox_Load, which finishes the sizing.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(208, 300);
            this.panel1.TabIndex = 0;
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar1.LargeChange = 16;
            this.vScrollBar1.Location = new System.Drawing.Point(200, 0);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(17, 300);
            this.vScrollBar1.SmallChange = 16;
            this.vScrollBar1.TabIndex = 1;
            this.vScrollBar1.Visible = false;
            this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
            // 
            // MagicBox
            // 
            this.Controls.Add(this.vScrollBar1);
            this.Controls.Add(this.panel1);
            this.Name = "MagicBox";
            this.Size = new System.Drawing.Size(220, 300);
            this.Load += new System.EventHandler(this.MagicBox_Load);
            this.ResumeLayout(false);

        }
        #endregion

        #region ColumnEvents

        /// <summary>
        /// Each of these is raised by one of the MControl handlers with a ColumnEventArgs whose Row
        /// and Col are parsed from the sender's tag.
        /// </summary>
        public event ColumnClickEventHandler ColumnClick;
        public event ColumnRightClickEventHandler ColumnRightClick;
        public event ColumnHoverEventHandler ColumnHover;
        public event ColumnEnterEventHandler ColumnEnter;
        public event ColumnLeaveEventHandler ColumnLeave;
        public event ColumnDoubleClickEventHandler ColumnDoubleClick;
        public event ColumnMouseDownEventHandler ColumnMouseDown;
        public event ColumnMouseUpEventHandler ColumnMouseUp;
        #endregion

        /// <summary>
        /// Subscribed on every placed row. It takes the last entry of Cols as the column just
        /// added, lays it out at that index and wires its mouse handlers.
        /// </summary>
        public void Row_MagicColAddedToMagicRow(Object sender, EventArgs e)
        {
            MagicRow row = (MagicRow)sender;
            MagicCol col = row.Cols[row.Cols.Count - 1];
            InstallColumn(row, col, (row.Cols.Count - 1));
            AddColHandlers(col);

        }

        /// <summary>
        /// Appends a row and, unless placement is suspended, places, names, tags and colours it at
        /// once. After load with minHeight 300 and itemHeight 16, rows 1 to 18 fit; row 19 needs
        /// 304 &gt; 300, so actualHeight becomes 316 and the scroll bar is enabled and its range
        /// reset.
        /// </summary>
        public void AddItem(MagicRow item)
        {

            // Rows are refused once the panel is over 32000 pixels tall; the call then returns
            // with nothing added.
            if (actualHeight > 32000)
                return;

            items.Add(item);

            // Parity uses the count after the add, which is the 1-based position of the new row.
            bool rowType = false;
            if (items.Count % 2 == 0)
                rowType = true; //even row color
            else
                rowType = false; //odd row color

            // actualHeight grows by one row each time the rows overflow, which keeps it in step
            // because each call adds exactly one row.
            if (items.Count * itemHeight > actualHeight)
            {
                actualHeight += itemHeight;
                vScrollBar1.Visible = true;
                vScrollBar1.Enabled = true;
                this.SetUpScroll();
            }
            else if (scrollbarAlwaysVisible)
            {
                // The rows still fit, so an always-visible bar is shown but disabled because there
                // is nothing to scroll.
                vScrollBar1.Visible = true;
                vScrollBar1.Enabled = false;
            }
            if (!suspendFlag)
            {
                item.Location = new Point(0, (items.Count - 1) * itemHeight);
                item.Size = new Size(panel1.Width, itemHeight);
                item.Name = "Row" + nameCounter.ToString();
                // The row tag holds its index, and InstallColumn builds the column tags from it,
                // so it must be set before InstallColumns runs.
                item.Tag = "R" + (items.Count - 1).ToString();
                nameCounter++;
                if (rowType == true)
                    item.BackColor = evenColor;
                else
                    item.BackColor = oddColor;

                // panel1 takes the grown height so the new row lies within the scrollable area.
                panel1.Height = actualHeight;
                panel1.Controls.Add(item);

                if (item.Cols.Count > 0)
                {
                    InstallColumns(item);
                }
                // Columns added to the row later are installed through
                // Row_MagicColAddedToMagicRow.
                item.MagicColAddedToMagicRow += new MagicRow.MagicColAddedToMagicRowEventHandler(Row_MagicColAddedToMagicRow);

            }
            else
            {
                // Only the first suspended row is recorded; ResumePlacement then places everything
                // from it onwards.
                if (suspendItem < 0)
                    suspendItem = items.Count - 1;
            }
        }

        public void AddItem()
        {
            MagicRow mRow = new MagicRow();
            this.AddItem(mRow);
        }

        public void AddItem(string aString)
        {

            MagicCol mCol = new MagicCol(aString);
            MagicRow mRow = new MagicRow(mCol);

            this.AddItem(mRow);
        }
        public void AddItem(MagicDataType magicDataType, string aString)
        {
            MagicCol mCol = new MagicCol(magicDataType, aString);
            MagicRow mRow = new MagicRow(mCol);
            this.AddItem(mRow);
        }

        public void AddItem(MagicDataType magicDataType, string aString, string tooltip)
        {
            MagicCol mCol = new MagicCol(magicDataType, aString, tooltip);
            MagicRow mRow = new MagicRow(mCol);
            this.AddItem(mRow);
        }

        public void AddItem(MagicDataType magicDataType, string aString, string tooltip, ContextMenu contextMenu)
        {
            MagicCol mCol = new MagicCol(magicDataType, aString, tooltip, contextMenu);
            MagicRow mRow = new MagicRow(mCol);
            this.AddItem(mRow);
        }

        public void AddItem(MagicDataType magicDataType, string aString, string tooltip, ContextMenu contextMenu, object tag1)
        {
            MagicCol mCol = new MagicCol(magicDataType, aString, tooltip, contextMenu, tag1);
            MagicRow mRow = new MagicRow(mCol);
            this.AddItem(mRow);
        }

        public void AddItem(MagicDataType magicDataType, string aString, string tooltip, ContextMenu contextMenu, object tag1, object tag2)
        {
            MagicCol mCol = new MagicCol(magicDataType, aString, tooltip, contextMenu, tag1, tag2);
            MagicRow mRow = new MagicRow(mCol);
            this.AddItem(mRow);
        }

        public void AddItem(MagicCol col)
        {
            MagicRow mRow = new MagicRow(col);
            this.AddItem(mRow);
        }


        /// <summary>
        /// Indexes outside the list are ignored without an error.
        /// </summary>
        public void AddColToItem(int index, MagicCol col)
        {
            if (index < 0)
                return;
            else if (index >= this.Items.Count)
                return;

            MagicRow mRow = items[index];
            mRow.AddCol(col);
        }

        /// <summary>
        /// Installs and wires every column of a row, from left to right. The row must already carry
        /// its R tag.
        /// </summary>
        private void InstallColumns(MagicRow item)
        {
            for (int i = 0; i < item.Cols.Count; i++)
            {
                MagicCol mCol = item.Cols[i];
                this.InstallColumn(item, mCol, i);
                this.AddColHandlers(mCol);
            }
        }

        /// <summary>
        /// Places one column control inside its row. The left edge comes from colLeft or from the
        /// previous column's right edge, and the width runs to the next fixed left edge or the
        /// panel's right side, less a 1-pixel gap. For example, with panel width 200, numColumns 2
        /// and colLeft[1] = 120, column 0 gets left 0 and width 119, and column 1 gets left 120 and
        /// width 79.
        /// </summary>
        private void InstallColumn(MagicRow item, MagicCol mCol, int colIndex)
        {
            mCol.MControl.Name = "Col" + nameCounter.ToString();
            nameCounter++;
            int left = 0;
            int top = 0;

            //column left
            if (colIndex == 0)
                left = 0;
            else
            {
                if (colIndex < colLeft.Length && colLeft[colIndex] != 0)
                    left = colLeft[colIndex];
                else
                {
                    // Reads the previous column's control, so columns must be installed in order
                    // from left to right.
                    Control ctl = item.Cols[colIndex - 1].MControl;
                    left = ctl.Left + ctl.Width;
                }
            }

            //column width
            int width = panel1.Width - left - 1; // padding 1

            // Searches later slots for the first fixed left edge. Slots at or beyond numColumns
            // are not considered.
            if (colIndex < numColumns - 1)
                for (int i = colIndex + 1; i < numColumns; i++)
                {
                    if (colLeft[i] != 0)
                    {
                        width = colLeft[i] - left - 1; // padding 1 
                        break;
                    }
                }

            mCol.MControl.Location = new Point(left, top);

            // Controls are only narrowed, never widened. A TightLabel2 has AutoSize turned off
            // first so the new width holds, and the column's tooltip is attached to the narrowed
            // control.
            if (mCol.MControl.Width > width)
            {
                if (mCol.MControl.GetType() == typeof(TightLabel2))
                    ((TightLabel2)mCol.MControl).AutoSize = false;
                mCol.MControl.Width = width;
                toolTip2.SetToolTip(mCol.MControl, mCol.Tooltip);
            }


            // The tag "R<row>C<col>" is what the mouse handlers parse; row tag "R4" and column 2
            // give "R4C2".
            mCol.MControl.Tag = item.Tag.ToString() + "C" + colIndex.ToString();
            item.Controls.Add(mCol.MControl);
            mCol.MControl.BringToFront();
        }

        /// <summary>
        /// ControlHasEvents guards against subscribing twice, which would raise every Column event
        /// twice per mouse action.
        /// </summary>
        private void AddColHandlers(MagicCol mCol)
        {
            if (mCol.ControlHasEvents == false)
            {
                mCol.MControl.MouseEnter += new System.EventHandler(this.MControl_MouseEnter);
                mCol.MControl.DoubleClick += new System.EventHandler(this.MControl_DoubleClick);
                mCol.MControl.MouseLeave += new System.EventHandler(this.MControl_MouseLeave);
                mCol.MControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MControl_MouseUp);
                mCol.MControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MControl_MouseDown);
                mCol.MControl.MouseHover += new System.EventHandler(this.MControl_MouseHover);
                mCol.ControlHasEvents = true;
            }
        }

        public void SuspendPlacement()
        {
            suspendFlag = true;
        }

        /// <summary>
        /// Places every row added since SuspendPlacement in one pass, giving each the same
        /// position, name, tag, colour and column setup that AddItem gives a single row. panel1 is
        /// set to its final height once, before the loop.
        /// </summary>
        public void ResumePlacement()
        {
            suspendFlag = false;

            if (suspendItem == -1)
                return;

            bool rowType = false;

            panel1.Height = actualHeight;

            for (int i = suspendItem; i < items.Count; i++)
            {
                // (i + 1) is the 1-based position, so the parity matches what AddItem would have
                // chosen.
                if ((i + 1) % 2 == 0)
                    rowType = true; //even row color
                else
                    rowType = false; //odd row color

                MagicRow mRow = items[i];

                mRow.Location = new Point(0, i * itemHeight);
                mRow.Size = new Size(panel1.Width, itemHeight);
                mRow.Name = "Row" + nameCounter.ToString();
                mRow.Tag = "R" + i.ToString();
                nameCounter++;
                if (rowType == true)
                    mRow.BackColor = evenColor;
                else
                    mRow.BackColor = oddColor;

                panel1.Controls.Add(mRow);

                if (mRow.Cols.Count > 0)
                {
                    this.InstallColumns(mRow);
                }
                mRow.MagicColAddedToMagicRow += new MagicRow.MagicColAddedToMagicRowEventHandler(Row_MagicColAddedToMagicRow);
            }
            // Resetting to -1 lets the next suspension record its own first row.
            suspendItem = -1;
        }

        /// <summary>
        /// An index equal to Count appends through InsertItem, an index beyond it falls back to
        /// AddItem, and a negative index is ignored.
        /// </summary>
        public void InsertItem(int index)
        {
            if (index < 0)
                return;
            else if (index > items.Count)
            {
                this.AddItem();
                return;
            }

            if (actualHeight > 32000)
                return;

            MagicRow mRow = new MagicRow();

            InsertItem(index, mRow);
        }

        /// <summary>
        /// Inserts a row at index, places it there, and then shifts, recolours and retags every
        /// later row through AdjustLocations.
        /// </summary>
        public void InsertItem(int index, MagicRow mRow)
        {
            if (index < 0)
                return;
            else if (index > items.Count)
            {
                this.AddItem(mRow);
                return;
            }

            if (actualHeight > 32000)
                return;

            items.Insert(index, mRow);

            // Same growth rule as AddItem: one more row of height whenever the rows no longer fit.
            if (items.Count * itemHeight > actualHeight)
            {
                actualHeight += itemHeight;
                vScrollBar1.Visible = true;
                vScrollBar1.Enabled = true;
                this.SetUpScroll();
            }

            bool rowType = false;
            if ((index + 1) % 2 == 0)

                rowType = true; //even row color
            else
                rowType = false; //odd row color

            mRow.Name = "Row" + nameCounter.ToString();
            nameCounter++;
            mRow.Location = new Point(0, index * itemHeight);

            mRow.Size = new Size(panel1.Width, itemHeight);
            mRow.Tag = "R" + index.ToString();

            if (rowType == true)
                mRow.BackColor = evenColor;
            else
                mRow.BackColor = oddColor;

            // A row inserted at or before the selection pushes the selected row down, so
            // selectedIndex follows it; a selection of 3 with an insert at 2 becomes 4.
            if (index <= selectedIndex)
                selectedIndex++;
            if (showSelection == true)
                if (index == selectedIndex)
                    mRow.BackColor = selectedColor;

            panel1.Height = actualHeight;
            panel1.SuspendLayout();
            panel1.Controls.Add(mRow);
            panel1.ResumeLayout();

            if (mRow.Cols.Count > 0)
                InstallColumns(mRow);
            mRow.MagicColAddedToMagicRow += new MagicRow.MagicColAddedToMagicRowEventHandler(Row_MagicColAddedToMagicRow);
            // Every row after index has moved down by one, so positions, colours and tags are
            // rewritten from index + 1.
            AdjustLocations(index + 1);
        }

        /// <summary>
        /// Builds a one-column row from the arguments. The range checks repeat InsertItem's, so an
        /// index past the end appends through the matching AddItem overload; the overloads below
        /// follow the same pattern.
        /// </summary>
        public void InsertItem(int index, string aString)
        {
            if (index < 0)
                return;
            else if (index > items.Count)
            {
                this.AddItem(aString);
                return;
            }

            MagicCol mCol = new MagicCol(aString);
            MagicRow mRow = new MagicRow(mCol);
            this.InsertItem(index, mRow);
        }

        public void InsertItem(int index, MagicDataType magicDataType, string aString)
        {
            if (index < 0)
                return;
            else if (index > items.Count)
            {
                this.AddItem(magicDataType, aString);
                return;
            }

            MagicCol mCol = new MagicCol(magicDataType, aString);
            MagicRow mRow = new MagicRow(mCol);
            this.InsertItem(index, mRow);
        }

        public void InsertItem(int index, MagicDataType magicDataType, string aString, string tooltip)
        {
            if (index < 0)
                return;
            else if (index > items.Count)
            {
                this.AddItem(magicDataType, aString, tooltip);
                return;
            }
            MagicCol mCol = new MagicCol(magicDataType, aString, tooltip);
            MagicRow mRow = new MagicRow(mCol);
            this.InsertItem(index, mRow);
        }

        public void InsertItem(int index, MagicDataType magicDataType, string aString, string toolTip, ContextMenu contextMenu)
        {
            if (index < 0)
                return;
            else if (index > items.Count)
            {
                this.AddItem(magicDataType, aString, toolTip, contextMenu);
                return;
            }
            MagicCol mCol = new MagicCol(magicDataType, aString, toolTip, contextMenu);
            MagicRow mRow = new MagicRow(mCol);
            this.InsertItem(index, mRow);
        }

        public void InsertItem(int index, MagicDataType magicDataType, string aString, string toolTip, ContextMenu contextMenu, object tag1)
        {
            if (index < 0)
                return;
            else if (index > items.Count)
            {
                this.AddItem(magicDataType, aString, toolTip, contextMenu, tag1);
                return;
            }
            MagicCol mCol = new MagicCol(magicDataType, aString, toolTip, contextMenu, tag1);
            MagicRow mRow = new MagicRow(mCol);
            this.InsertItem(index, mRow);
        }

        public void InsertItem(int index, MagicDataType magicDataType, string aString, string toolTip, ContextMenu contextMenu, object tag1, object tag2)
        {
            if (index < 0)
                return;
            else if (index > this.Items.Count)
            {
                this.AddItem(magicDataType, aString, toolTip, contextMenu, tag1, tag2);
                return;
            }
            MagicCol mCol = new MagicCol(magicDataType, aString, toolTip, contextMenu, tag1, tag2);
            MagicRow mRow = new MagicRow(mCol);
            this.InsertItem(index, mRow);
        }

        /// <summary>
        /// Removes the row and inserts a new one at the same index. The check rejects index ==
        /// Count, which InsertItem alone would accept as an append.
        /// </summary>
        public void ReplaceItem(int index)
        {
            if (index < 0 || index >= items.Count)
                return;

            this.RemoveItemAt(index);
            this.InsertItem(index);
        }

        public void ReplaceItem(int index, MagicRow row)
        {
            if (index < 0 || index >= items.Count)
                return;

            this.RemoveItemAt(index);
            this.InsertItem(index, row);
        }

        public void ReplaceItem(int index, string aString)
        {
            if (index < 0 || index >= items.Count)
                return;

            this.RemoveItemAt(index);
            this.InsertItem(index, aString);
        }

        public void ReplaceItem(int index, MagicDataType magicDataType, string aString)
        {
            if (index < 0 || index >= items.Count)
                return;

            this.RemoveItemAt(index);
            this.InsertItem(index, magicDataType, aString);
        }

        public void ReplaceItem(int index, MagicDataType magicDataType, string aString, string tooltip)
        {
            if (index < 0 || index >= items.Count)
                return;

            this.RemoveItemAt(index);
            this.InsertItem(index, magicDataType, aString, tooltip);
        }

        public void ReplaceItem(int index, MagicDataType magicDataType, string aString, string tooltip, ContextMenu contextMenu)
        {
            if (index < 0 || index >= items.Count)
                return;

            this.RemoveItemAt(index);
            this.InsertItem(index, magicDataType, aString, tooltip, contextMenu);
        }

        /// <summary>
        /// Takes contextMenu before tooltip, unlike the neighbouring overloads, and passes both to
        /// InsertItem in InsertItem's own order.
        /// </summary>
        public void ReplaceItem(int index, MagicDataType magicDataType, string aString, ContextMenu contextMenu, string tooltip, object tag1)
        {
            if (index < 0 || index >= items.Count)
                return;

            this.RemoveItemAt(index);
            this.InsertItem(index, magicDataType, aString, tooltip, contextMenu, tag1);
        }

        public void ReplaceItem(int index, MagicDataType magicDataType, string aString, string tooltip, ContextMenu contextMenu, object tag1, object tag2)
        {
            if (index < 0 || index >= items.Count)
                return;

            this.RemoveItemAt(index);
            this.InsertItem(index, magicDataType, aString, tooltip, contextMenu, tag1, tag2);
        }

        /// <summary>
        /// Unsubscribes the row's column-added handler and each column's mouse handlers, so a
        /// removed row no longer calls into this control.
        /// </summary>
        protected void RemoveHandlers(MagicRow row)
        {
            row.MagicColAddedToMagicRow -= new MagicRow.MagicColAddedToMagicRowEventHandler(Row_MagicColAddedToMagicRow);
            for (int i = 0; i < row.Cols.Count; i++)
            {
                RemoveHandlers(row.Cols[i]);
            }
        }

        /// <summary>
        /// Acts only when AddColHandlers has wired the control, and clears the flag so the column
        /// can be wired again if it is installed later.
        /// </summary>
        protected virtual void RemoveHandlers(MagicCol col)
        {
            if (col.ControlHasEvents == true)
                if ((col.MControl != null))
                {
                    col.MControl.MouseEnter -= new System.EventHandler(this.MControl_MouseEnter);
                    col.MControl.DoubleClick -= new System.EventHandler(this.MControl_DoubleClick);
                    col.MControl.MouseLeave -= new System.EventHandler(this.MControl_MouseLeave);
                    col.MControl.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.MControl_MouseUp);
                    col.MControl.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.MControl_MouseDown);
                    col.MControl.MouseHover -= new System.EventHandler(this.MControl_MouseHover);
                    col.ControlHasEvents = false;
                }
        }

        /// <summary>
        /// Any rows still waiting from a suspension are placed first, so every row has a current
        /// tag and position before the indexes shift.
        /// </summary>
        public void RemoveItem(MagicRow row)
        {
            if (suspendFlag == true)
                this.ResumePlacement();

            RemoveHandlers(row);
            items.Remove(row);
            panel1.SuspendLayout();
            panel1.Controls.Remove(row);
            panel1.ResumeLayout();
            // The removed row's tag still holds its old index, which tells where later rows must
            // move up from. A tag that does not parse gives 0, which relays every row.
            int rowIndex = GetRowFromRowTag(row.Tag.ToString());
            if (rowIndex < selectedIndex)
                selectedIndex--;
            AdjustLocations(rowIndex);
            panel1.Refresh();

            AdjustPanelAfterDelete();
        }

        public void RemoveItemAt(int index)
        {
            if (index < 0)
                return;
            else if (index >= items.Count)
                return;

            if (suspendFlag == true)
                this.ResumePlacement();

            MagicRow mRow = items[index];
            RemoveHandlers(mRow);
            items.RemoveAt(index);
            // Removing a row before the selection moves the selected row up by one. Removing the
            // selected row itself leaves the index on the row that takes its place.
            if (index < selectedIndex)
                selectedIndex--;
            panel1.SuspendLayout();
            panel1.Controls.Remove(mRow);
            panel1.ResumeLayout();
            AdjustLocations(index);
            panel1.Refresh();
            AdjustPanelAfterDelete();
        }

        /// <summary>
        /// Shrinks panel1 by one row, never below minHeight, and keeps the panel from staying
        /// scrolled past its end.
        /// </summary>
        private void AdjustPanelAfterDelete()
        {
            if (panel1.Height > minHeight)
            {
                panel1.Height -= itemHeight;
                if (panel1.Height < minHeight)
                    panel1.Height = minHeight;
                actualHeight = panel1.Height;
                if (panel1.Height == minHeight)
                    if (this.scrollbarAlwaysVisible)
                    {
                        vScrollBar1.Visible = true;
                        vScrollBar1.Enabled = false;
                    }
                    else
                        vScrollBar1.Visible = false;
            }

            // If the shrunk panel's bottom is now above the visible area, the panel moves down 16
            // pixels at a time. For example, with minHeight 300, a 332-pixel panel at Y -32
            // shrinks to 316; its bottom at 284 is moved to Y -16, where the bottom is 300.
            while ((panel1.Location.Y + panel1.Height) < minHeight)
                panel1.Location = new Point(0, panel1.Top + 16);

            // A positive Y would leave a gap above the first row, so it is clamped to 0.
            if (panel1.Location.Y > 0)
                panel1.Location = new Point(0, 0);

            this.SetUpScroll();
        }

        /// <summary>
        /// Rewrites the position, colour and tags of every row from index to the end. The tags
        /// matter because the mouse handlers turn them back into row and column numbers.
        /// </summary>
        private void AdjustLocations(int index)
        {
            panel1.SuspendLayout();
            bool rowType = false;
            for (int i = index; i < items.Count; i++)
            {
                if ((i + 1) % 2 == 0)
                    rowType = true; //even row color
                else
                    rowType = false; //odd row color

                MagicRow mRow = items[i];
                mRow.Location = new Point(0, i * itemHeight);

                if (rowType == true)
                    mRow.BackColor = evenColor;
                else
                    mRow.BackColor = oddColor;
                if (showSelection == true)
                    if (i == selectedIndex)
                        mRow.BackColor = selectedColor;
                mRow.Tag = "R" + i.ToString();
                for (int j = 0; j < mRow.Cols.Count; j++)
                {
                    mRow.Cols[j].MControl.Tag = mRow.Tag.ToString() + "C" + j.ToString();
                }
            }
            panel1.ResumeLayout();
            panel1.Refresh();
        }

        /// <summary>
        /// Empties the list and resets the panel, selection and scroll bar to the loaded state. A
        /// suspended batch is dropped, not placed.
        /// </summary>
        public void ClearAll()
        {
            if (suspendFlag == true)
            {
                suspendFlag = false;
                suspendItem = -1;
            }

            int startCount = items.Count;
            panel1.SuspendLayout();
            // Clearing panel1's controls also removes the animation overlay if it is showing.
            panel1.Controls.Clear();
            panel1.ResumeLayout();
            int itemCount = items.Count - 1;

            // Handlers are removed row by row so the discarded rows no longer call into this
            // control.
            for (int i = itemCount; i >= 0; i--)
            {
                MagicRow mRow = items[i];
                RemoveHandlers(mRow);
                items.RemoveAt(i);
            }
            items.Clear();
            selectedIndex = -1;
            panel1.Height = minHeight;
            actualHeight = minHeight;
            if (scrollbarAlwaysVisible)
            {
                vScrollBar1.Visible = true;
                vScrollBar1.Enabled = false;
            }
            else
                vScrollBar1.Visible = false;
            panel1.Location = new Point(0, 0);
            panel1.Refresh();
        }

        /// <summary>
        /// Scrolls to the top and covers the visible area with a panel holding the image, centred;
        /// the rows stay underneath. With width 200 and minHeight 300, a 32×32 image lands at (84,
        /// 134).
        /// </summary>
        public void ShowAnimation(string imageLocation)
        {
            panel1.Location = new Point(0, 0);
            animationPanel.Size = new Size(panel1.Width, minHeight);
            animationPanel.Location = new Point(0, 0);
            // Image.FromFile loads the file at the given path and throws from here if it cannot be
            // read.
            animation = Image.FromFile(imageLocation);

            int left = (animationPanel.Width - animation.Width) / 2;
            int top = (minHeight - animation.Height) / 2;
            animationPictureBox.Size = animation.Size;
            animationPictureBox.Name = "animationPictureBox";
            animationPictureBox.Image = animation;
            animationPictureBox.Location = new Point(left, top);
            animationPanel.Controls.Add(animationPictureBox);
            // The scroll bar is hidden while the overlay shows, whatever scrollbarAlwaysVisible is
            // set to.
            vScrollBar1.Visible = false;
            panel1.Controls.Add(animationPanel);
            animationPanel.BringToFront();

        }
        /// <summary>
        /// Same as the path overload, but uses an image already in memory.
        /// </summary>
        public void ShowAnimation(Image animationImage)
        {
            panel1.Location = new Point(0, 0);
            animationPanel.Size = new Size(panel1.Width, minHeight);
            animationPanel.Location = new Point(0, 0);
            animation = animationImage;

            int left = (animationPanel.Width - animation.Width) / 2;
            int top = (minHeight - animation.Height) / 2;
            animationPictureBox.Size = animation.Size;
            animationPictureBox.Name = "animationPictureBox";
            animationPictureBox.Image = animation;
            animationPictureBox.Location = new Point(left, top);
            animationPanel.Controls.Add(animationPictureBox);
            vScrollBar1.Visible = false;
            panel1.Controls.Add(animationPanel);
            animationPanel.BringToFront();

        }

        /// <summary>
        /// Removes the overlay and brings the scroll bar back only when the rows overflow.
        /// animation stays set after the first show, so later calls go through even when nothing is
        /// showing.
        /// </summary>
        public void StopAnimation()
        {
            if (animation == null)
                return;

            animationPanel.Controls.Remove(animationPictureBox);
            animationPictureBox.Image = null;
            panel1.Controls.Remove(animationPanel);
            panel1.Invalidate();
            if (actualHeight > minHeight)
            {
                vScrollBar1.Visible = true;
                vScrollBar1.Enabled = true;
            }

        }

        /// <summary>
        /// The height the control has when it loads is the visible height: rows added beyond it
        /// make the panel taller and the scroll bar appear.
        /// </summary>
        private void MagicBox_Load(object sender, EventArgs e)
        {
            // actualHeight may already be larger if rows were added before Load; it is only raised
            // here, never cut.
            minHeight = this.Height;
            if (actualHeight < minHeight)
                actualHeight = minHeight;
            panel1.Height = actualHeight;
            if (actualHeight > minHeight)
            {
                vScrollBar1.Visible = true;
                vScrollBar1.Enabled = true;
            }
            else if (scrollbarAlwaysVisible)
            {
                vScrollBar1.Visible = true;
                vScrollBar1.Enabled = false;
            }
            else
                vScrollBar1.Visible = false;
            this.SetUpScroll();
        }

        /// <summary>
        /// Scrolling moves the whole panel up by the new value; a value of 48 puts panel1 at Y -48,
        /// with three 16-pixel rows out of view.
        /// </summary>
        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            panel1.Location = new Point(0, -e.NewValue);
            if (ScrollBarChanged != null)
                ScrollBarChanged(this, e);
        }

        /// <summary>
        /// Sizes the range so the scroll value can run from 0 to actualHeight - minHeight, which is
        /// how far the panel sticks out. A scroll bar's largest reachable value is Maximum -
        /// LargeChange + 1, so with minHeight 300 and actualHeight 316, LargeChange 300 and Maximum
        /// 315 allow values from 0 to 16.
        /// </summary>
        private void SetUpScroll()
        {
            vScrollBar1.Maximum = actualHeight - 1;
            // Before Load, minHeight is 0, so the page size falls back to one row height.
            vScrollBar1.LargeChange = Math.Max(minHeight, itemHeight);
            vScrollBar1.SmallChange = itemHeight;
            vScrollBar1.Maximum = actualHeight - minHeight + vScrollBar1.LargeChange - 1;
        }

        /// <summary>
        /// Reads the number between R and C: "R12C3" gives 12. Null gives -1. A string that does
        /// not parse gives 0, and so does one without C, where the negative length makes Substring
        /// throw into the catch.
        /// </summary>
        private int GetRow(string rowColString)
        {
            if (rowColString != null)
            {
                int row = 0;
                int startRow = rowColString.IndexOf("R") + 1;
                int endRow = rowColString.IndexOf("C");
                int length = endRow - startRow;

                try
                {
                    row = int.Parse(rowColString.Substring(startRow, length));
                }
                catch (Exception)
                { }

                return row;
            }
            else
                return -1;
        }

        /// <summary>
        /// Reads everything after C: "R12C3" gives 3. Without a C, the whole string is parsed,
        /// fails, and gives 0.
        /// </summary>
        private int GetColumn(string rowColString)
        {
            int col = 0;
            int startCol = rowColString.IndexOf("C") + 1;

            try
            {
                col = int.Parse(rowColString.Substring(startCol));
            }
            catch (Exception)
            { }

            return col;
        }

        /// <summary>
        /// Parses a row tag such as "R12" into 12; any failure gives 0.
        /// </summary>
        private int GetRowFromRowTag(string rowString)
        {
            int row = 0;
            int startRow = rowString.IndexOf("R") + 1;

            try
            {
                row = int.Parse(rowString.Substring(startRow));
            }
            catch (Exception)
            { }

            return row;
        }


        /// <summary>
        /// Raises ColumnDoubleClick with the row and column taken from the clicked control's tag.
        /// </summary>
        private void MControl_DoubleClick(object sender, System.EventArgs e)
        {
            ColumnEventArgs ce = new ColumnEventArgs();
            ce.X = x;
            ce.Y = y;
            string tagString = (string)((Control)sender).Tag;
            ce.Row = GetRow(tagString);
            ce.Col = GetColumn(tagString);
            if (ColumnDoubleClick != null)
            {
                ColumnDoubleClick(this, ce);
            }
        }

        /// <summary>
        /// After ColumnEnter, the column's tooltip is looked up through the parsed row and column
        /// and attached to the control when it is not empty. The lookup relies on the tags matching
        /// the current positions in items.
        /// </summary>
        private void MControl_MouseEnter(object sender, System.EventArgs e)
        {
            ColumnEventArgs ce = new ColumnEventArgs();
            ce.X = x;
            ce.Y = y;
            string tagString = (string)((Control)sender).Tag;
            ce.Row = GetRow(tagString);
            ce.Col = GetColumn(tagString);
            if (ColumnEnter != null)
            {
                ColumnEnter(this, ce);
            }
            string toolTip = this.items[ce.Row].Cols[ce.Col].Tooltip;
            if (toolTip != string.Empty)
            {
                this.toolTip2.SetToolTip((Control)sender, toolTip);
            }
        }

        private void MControl_MouseLeave(object sender, System.EventArgs e)
        {
            ColumnEventArgs ce = new ColumnEventArgs();
            ce.X = x;
            ce.Y = y;
            string tagString = (string)((Control)sender).Tag;
            ce.Row = GetRow(tagString);
            ce.Col = GetColumn(tagString);

            if (ColumnLeave != null)
            {
                ColumnLeave(this, ce);
            }
            // Setting empty text takes the tooltip off the control until the control is entered or
            // hovered again.
            this.toolTip2.SetToolTip((Control)sender, "");
        }

        /// <summary>
        /// Only the left button raises events here; the right button's ColumnRightClick is raised
        /// on mouse down instead.
        /// </summary>
        private void MControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ColumnEventArgs ce = new ColumnEventArgs();
            ce.X = x;
            ce.Y = y;
            string tagString = (string)((Control)sender).Tag;
            ce.Row = GetRow(tagString);
            // The row is recorded as selected on every button release. The selection, click and
            // mouse-up events are raised only for the left button, the selection first, so that
            // rows a click handler moves or removes keep the selection where it then belongs.
            int previousIndex = this.selectedIndex;
            this.selectedIndex = ce.Row;
            ce.Col = GetColumn(tagString);

            if (e.Button == MouseButtons.Left)
            {
                if (SelectedIndexChanged != null)
                {
                    // The previous index is put back so MagicBox_SelectedIndexChanged sees the old
                    // selection and can restore that row's colour.
                    this.selectedIndex = previousIndex;
                    SelectedIndexChanged(this, ce);
                }
                if (ColumnClick != null)
                    ColumnClick(this, ce);
                if (ColumnMouseUp != null)
                    ColumnMouseUp(this, ce);
            }
        }

        /// <summary>
        /// The left button raises ColumnMouseDown and the right button raises ColumnRightClick;
        /// other buttons raise nothing.
        /// </summary>
        private void MControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ColumnEventArgs ce = new ColumnEventArgs();
            ce.X = x;
            ce.Y = y;
            string tagString = (string)((Control)sender).Tag;
            ce.Row = GetRow(tagString);
            ce.Col = GetColumn(tagString);

            if (e.Button == MouseButtons.Left)
            {
                if (ColumnMouseDown != null)
                    ColumnMouseDown(this, ce);
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (ColumnRightClick != null)
                    ColumnRightClick(this, ce);
            }
        }

        /// <summary>
        /// Re-attaches the column's tooltip on hover, using the same lookup as MControl_MouseEnter.
        /// </summary>
        private void MControl_MouseHover(object sender, System.EventArgs e)
        {
            Control ctl = (Control)sender;
            string tagString = (string)ctl.Tag;
            int Row = GetRow(tagString);
            int Col = GetColumn(tagString);
            string toolTip = this.items[Row].Cols[Col].Tooltip;
            if (toolTip != string.Empty)
            {
                this.toolTip2.SetToolTip((Control)sender, toolTip);
            }
        }

        /// <summary>
        /// Moves the row at index up by taking out the row above it and re-inserting that row at
        /// index. For A,B,C with index 2, B is removed to give A,C and then inserted at 2 to give
        /// A,C,B.
        /// </summary>
        public void MoveItemUp(int index)
        {
            if (index <= 0)
                return;
            else if (index >= this.Count)
                return;
            MagicRow mRow = items[index - 1];
            this.RemoveItemAt(index - 1);
            this.InsertItem(index, mRow);
        }

        /// <summary>
        /// Takes the row out and re-inserts it one place further down: A,B,C with index 0 gives B,C
        /// and then B,A,C.
        /// </summary>
        public void MoveItemDown(int index)
        {
            if (index >= this.Count - 1)
                return;
            else if (index < 0)
                return;

            MagicRow mRow = items[index];
            this.RemoveItemAt(index);
            this.InsertItem(index + 1, mRow);
        }

        /// <summary>
        /// When showSelection is on, the newly selected row gets the selection colour. The previous
        /// row, when another, goes back to its parity colour, counted from 1.
        /// </summary>
        private void MagicBox_SelectedIndexChanged(object sender, ColumnEventArgs ce)
        {
            // The selection is taken from the event's Row even when showSelection is off; only the
            // recolouring depends on that flag.
            int oldSelectedIndex = this.selectedIndex;
            this.selectedIndex = ce.Row;
            if (showSelection == true)
            {
                if (selectedIndex > -1 && selectedIndex < items.Count)
                {
                    MagicRow mRow = items[selectedIndex];
                    mRow.BackColor = this.selectedColor;
                    mRow.Invalidate();
                }
                if (oldSelectedIndex > -1 && oldSelectedIndex < items.Count && oldSelectedIndex != selectedIndex)
                {
                    MagicRow mRow = items[oldSelectedIndex];
                    if ((oldSelectedIndex + 1) % 2 == 0)
                        mRow.BackColor = this.evenColor;
                    else
                        mRow.BackColor = this.oddColor;
                    mRow.Invalidate();
                }
            }
        }

        /// <summary>
        /// A single tooltip component shared by all column controls. It is created with the
        /// components container, so Dispose releases it.
        /// </summary>
        private ToolTip toolTip2;

        #endregion
    }
}
