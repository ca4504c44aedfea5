using System;
using System.Windows.Forms;
using System.Drawing;

namespace Custom
{
    // Custom Library Menu Item
    public class CustomMenuItem : UserControl
    {
        public string itext;
        public int iWidth;
        private Image iicon;
        private Color bkcolor;
        public event EventHandler NewIndex;
        public event EventHandler ItemSelected;
        public Color HiglColor = Color.Lavender;

        public CustomMenuItem(Image icon, string text)
        {
            iicon = icon;
            itext = text;
            Font = new Font("", 12, FontStyle.Regular);
            // Width is measured once here, so later changes to itext or Font leave iWidth stale.
            using (Graphics g = CreateGraphics())
                iWidth = (int)g.MeasureString(itext, Font).Width;
        }

        // Repainting when changes to color, focus state, etc
        protected override void OnPaint(PaintEventArgs e)
        {
            int imgx = 4;
            if (iicon != null)
            {
                // With an icon, text starts at x 56, leaving room for an icon about 48 pixels
                // wide.
                imgx = 56;
                e.Graphics.DrawImage(iicon, 0, 0);
            }

            using (SolidBrush b = new SolidBrush(Color.Black))
                e.Graphics.DrawString(itext, Font, b, imgx, 0);
            // The separator is at y 47, the last row of the 48-pixel item height set by
            // CustomMenu.
            using (Pen p = new Pen(HiglColor))
                e.Graphics.DrawLine(p, 0, 47, Width, 47);
        }

        // Changing to highlight & card
        protected override void OnGotFocus(EventArgs e)
        {
            // The current colour is saved before the highlight replaces it, so losing focus can
            // put it back.
            bkcolor = this.BackColor;
            this.BackColor = HiglColor;
        }
        protected override void OnLostFocus(EventArgs e)
        {
            this.BackColor = bkcolor;
            base.OnLostFocus(e);
        }
        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        // Select this item
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Select onMouseDown
            Focus();
            // NewIndex and ItemSelected are invoked without a null check, so both must have
            // handlers; CustomMenu.Add attaches them.
            NewIndex.Invoke(this, EventArgs.Empty);
            Parent.Refresh();
            ItemSelected.Invoke(this, EventArgs.Empty);
        }
    }

    // Custom Library Menu Item Small (28h instead of 48h)
    public class CustomMenuItemSmall : UserControl
    {
        public string itext;
        public int iWidth;
        private Color bkcolor;
        public event EventHandler NewIndex;
        public event EventHandler ItemSelected;
        public Color HiglColor = Color.Lavender;

        public CustomMenuItemSmall(string text)
        {
            itext = text;
            Font = new Font("", 9, FontStyle.Regular);
            using (Graphics g = CreateGraphics())
                iWidth = (int)g.MeasureString(itext, Font).Width;
        }

        // Repainting when changes to color, focus state, etc
        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush b = new SolidBrush(Color.Black))
                e.Graphics.DrawString(itext, Font, b, 4, 0);
            // The separator is at y 27, the last row of the 28-pixel small item height.
            using (Pen p = new Pen(HiglColor))
                e.Graphics.DrawLine(p, 0, 27, Width, 27);
        }

        // Changing to highlight & card
        protected override void OnGotFocus(EventArgs e)
        {
            bkcolor = this.BackColor;
            this.BackColor = HiglColor;
        }
        protected override void OnLostFocus(EventArgs e)
        {
            this.BackColor = bkcolor;
            base.OnLostFocus(e);
        }
        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        // Select this item
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Select onMouseDown
            Focus();
            NewIndex.Invoke(this, EventArgs.Empty);
            Parent.Refresh();
            ItemSelected.Invoke(this, EventArgs.Empty);
        }
    }

    // Delegate of Custom Library Menu Items
    public class CustomMenu : UserControl
    {
        /// <summary>
        /// Count tracks the number of items added; item i is expected to be Controls[i].
        /// </summary>
        public int Count = 0;
        public int Index = 0;
        public bool FixedHeight = false;
        public Color HiglColor = Color.Lavender;
        public bool SmallItems = false;
        public event EventHandler GotSelection;
        public event EventHandler LostFocus;

        #region CONSTRUCTOR
        // Load me
        public CustomMenu()
        {
            Size = new Size(78, 52);
            AutoScroll = true;
            BackColor = Color.White;
            BorderStyle = BorderStyle.FixedSingle;
            Resize += new EventHandler(CustomMenu_Resize);
        }

        private void CustomMenu_Resize(object sender, EventArgs e)
        {
            for (int i = 0; i < Count; ++i)
                SetItemWidth(i);
        }
        #endregion

        #region PUBLIC METHODS

        // Add a single menu item
        public void Add(string item)
        {
            Add(item, null);
        }
        public void Add(string item, Bitmap icon)
        {
            // Height grows by one item height for each item: 48, or 28 with SmallItems.
            if (!FixedHeight)
                Height = (Count + 1) * (SmallItems ? 28 : 48) + 4;
            // add to controls.
            if (!SmallItems)
            {
                Controls.Add(new CustomMenuItem(icon, item));
                Controls[Count].Height = 48;
                // Item i is placed at y i*48, so items follow in the order they were added.
                Controls[Count].Location = new Point(0, Count * 48);
                ((CustomMenuItem)(Controls[Count])).HiglColor = HiglColor;
                ((CustomMenuItem)(Controls[Count])).NewIndex += new EventHandler(Item_NewIndex);
                ((CustomMenuItem)(Controls[Count])).ItemSelected += new EventHandler(Item_ItemSelected);
            }
            else
            {
                Controls.Add(new CustomMenuItemSmall(item));
                Controls[Count].Height = 28;
                Controls[Count].Location = new Point(0, Count * 28);
                ((CustomMenuItemSmall)(Controls[Count])).HiglColor = HiglColor;
                ((CustomMenuItemSmall)(Controls[Count])).NewIndex += new EventHandler(Item_NewIndex);
                ((CustomMenuItemSmall)(Controls[Count])).ItemSelected += new EventHandler(Item_ItemSelected);
            }

            SetItemWidth(Count);
            // Item colours are copied when the item is added, so later changes to the menu's
            // colours do not reach existing items.
            Controls[Count].BackColor = BackColor;
            Controls[Count].ForeColor = ForeColor;
            Controls[Count].LostFocus += new EventHandler(Item_LostFocus);
            Controls[Count].KeyDown += new KeyEventHandler(Item_KeyDown);
            Count++;
        }

        // Add a list of items
        public void Add(string[] items)
        {
            for (int i = 0; i < items.Length; ++i)
                Add(items[i]);
        }
        public void Add(string[] items, Bitmap[] icons)
        {
            // icons must have at least as many entries as items.
            for (int i = 0; i < items.Length; ++i)
                Add(items[i], icons[i]);
        }

        // Clear all items
        public void Clear()
        {
            // Clear removes and disposes the controls but does not reset Height.
            for (int i = Controls.Count - 1; i >= 0; --i)
                Controls[i].Dispose();
            if (Count > 0)
                Controls.Clear();

            Count = Index = 0;
        }

        // Set the highlighted index
        public void SetIndex(int i)
        {
            Index = i;
            // No range check: an index outside 0..Count-1 throws.
            Controls[Index].Focus();
        }

        // Get the text on that index
        public string GetTextAt(int index)
        {
            if (Controls[index] is CustomMenuItem) return ((CustomMenuItem)(Controls[index])).itext;
            else return ((CustomMenuItemSmall)(Controls[index])).itext;
        }
        #endregion

        #region CONTROL EVENTS
        // Focus the highlighted item
        public void Focus()
        {
            if (Count > 0)
                Controls[Index].Focus();
        }

        // On loss of any focus, check if I am focused, or another item is, or if I should pass it on
        private void Item_LostFocus(object sender, EventArgs e)
        {
            // Under Mono the item that takes the focus gets it only after this event, so the
            // check runs once the focus has moved.
            if (sender != this)
            {
                BeginInvoke(new EventHandler(Item_LostFocus), this, e);
                return;
            }
            // If any item is focused, dont get focus lost
            for (int i = 0; i < Controls.Count; ++i)
                if (Controls[i].Focused)
                    return;
            // If I am focused, dont get focus lost
            if (Focused)
                return;

            // I am free! With no event assigned, leave silently.
            if (LostFocus != null)
                LostFocus.Invoke(this, EventArgs.Empty);
        }

        // On item selection, designate selection to parent.
        private void Item_ItemSelected(object sender, EventArgs e)
        {
            if (GotSelection != null)
                GotSelection.Invoke(this, EventArgs.Empty);
        }

        // Focusing items cause the index to be changed to the respective value
        private void Item_NewIndex(object sender, EventArgs e)
        {
            Index = Controls.IndexOf(((Control)sender));
        }

        // Controlled Item Unfocusing.
        // Additionally, Key_Event inside the Library causes the index to change.
        private void Item_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                Item_ItemSelected(this, EventArgs.Empty);
            }
            else if (e.KeyCode == Keys.Up && Index > 0)
            {
                Index--;
                Controls[Index].Focus();
            }
            else if (e.KeyCode == Keys.Down && Index < Count-1)
            {
                Index++;
                Controls[Index].Focus();
            }
        }
        #endregion

        #region FUNCTIONS
        // Width of the item's text
        private int GetItemTextWidth(int index)
        {
            if (Controls[index] is CustomMenuItem)
                return ((CustomMenuItem)(Controls[index])).iWidth;
            else
                return ((CustomMenuItemSmall)(Controls[index])).iWidth;
        }

        // Demanded for repositioning the sizes of the items
        private void SetItemWidth(int index)
        {
            int m = 4;
            // FixedHeight is used here as a hint that a scroll bar may show, so 26 extra pixels
            // are kept free.
            if (FixedHeight) m += 26;

            int sw = GetItemTextWidth(index);
            // Narrow text fills the menu width; wider text makes the item wider than the menu so
            // it scrolls sideways. For example, text 200 wide in a menu 100 wide gives 200+5+4 =
            // 209.
            if (sw < (Width - m))
                sw = Width - m;
            else
                sw = sw + 5 + m;

            Controls[index].Width = sw;
        }
        #endregion
    }
}
