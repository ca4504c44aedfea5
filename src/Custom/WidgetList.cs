/*
 * Shows a narrow panel, docked to the right edge when side is 0 or the left when it is 1, that
 * holds up to six image buttons stacked vertically, with the selected slot in index drawn
 * enlarged. Images fill slots in order through add, and set lays out the first count boxes and
 * enlarges the selected one. Up and Down move the selection with wraparound, while Enter and
 * clicks are passed on through EnterDown and WidgetClick. show, hide and switchwl toggle the panel
 * through its Tag string, and assignHardButton lets a form's ApplicationKey3 call switchwl; while
 * the panel is shown, the selected slot's label appears in a popup added to the parent control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using System.Linq;

namespace Custom {
    public class WidgetList :UserControl {
        /// <summary>
        /// Scale factor for every pixel size here and in the resize logic; at 2 a widget is 64
        /// pixels square with a 20 pixel gap.
        /// </summary>
        static int vgaAdjust = 2;
        private HardwareButton HardButton = new HardwareButton();
        public event EventHandler WidgetClick;
        public event EventHandler EnterDown;
        private PictureBox[] widgets = new PictureBox[6];
        private EventArgs ea = new EventArgs();
        private int widthWidget =32 * vgaAdjust;
        private int heightWidget = 32 * vgaAdjust;
        private int gap = 10 * vgaAdjust;
        /// <summary>
        /// 0 docks right and 1 docks left; any other value leaves Dock unset and draws no border
        /// line.
        /// </summary>
        private int side = 0;
        private string[] labels = new string[6];
        private CustomLabel popup = new CustomLabel();
        /// <summary>
        /// Selected slot; set and setLabel index the six-element arrays with it, so it must stay
        /// below 6.
        /// </summary>
        public int index=0;
        public int count = 0;
        public WidgetList() {
            initialize();
        }
        public WidgetList(int pos) {
            side = pos;
            initialize();
        }
        private void initialize() {
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            if(side==0)this.Dock = DockStyle.Right;
            if (side == 1) this.Dock = DockStyle.Left;
            this.Name = "WidgetList";
            // One widget plus a gap on each side: 64 + 20 * 2 = 104 pixels wide.
            this.Size = new System.Drawing.Size(widthWidget + gap * 2, this.Height);
            this.Enabled = false;
            this.Visible = false;
            this.Resize += new EventHandler(WidgetList_Resize);
            this.KeyDown += new KeyEventHandler(WidgetList_KeyDown);
            // All six boxes exist from the start; unused ones have no image and no Tag, so the
            // mouse and click handlers ignore them.
            for (int i = 0; i < 6; i++) {
                widgets[i] = new PictureBox();
                Controls.Add(widgets[i]);
                widgets[i].Click += new EventHandler(Widget_Click);

                widgets[i].MouseDown += new MouseEventHandler(widget_MouseDown);
            }
            popup.Size = new System.Drawing.Size(250, 50);
            popup.Thickness = 3;
            popup.BackColor = Color.FromArgb(225, 225, 255);
            popup.Font = new Font("", 9, FontStyle.Regular);
            popup.CaretX = 11;
            popup.CaretY = 9;
            // With count at 0 this only resets index, because set returns early.
            clear();
        }
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
            Graphics g = e.Graphics;
            Pen p = new Pen(Color.Black, 1);
            // The border is drawn on the edge facing the form's interior: column 0 when docked
            // right, the last column when docked left.
            if (side == 0) g.DrawLine(p, 0, 0, 0, ClientSize.Height);
            if (side == 1) g.DrawLine(p, ClientSize.Width - 1, 0, ClientSize.Width - 1, ClientSize.Height);
            p.Dispose();
        }
        protected virtual void OnWidgetClick(EventArgs e) {
            if (WidgetClick != null)
                WidgetClick(this, e);
        }
        public void assignHardButton(Form targetForm) {
            HardButton.AssociatedControl = targetForm;
            HardButton.HardwareKey = HardwareKeys.ApplicationKey3;
            targetForm.KeyDown += new KeyEventHandler(targetForm_KeyDown);
        }

        private void targetForm_KeyDown(object sender, KeyEventArgs e) {
            // The hardware key value is cast to Keys so it can be compared with the form's key
            // code.
            if (e.KeyCode == (Keys)HardwareKeys.ApplicationKey3)switchwl();
        }

        void widget_MouseDown(object sender, MouseEventArgs e) {
            // A box that never received an image has no slot number and no action.
            if (((PictureBox)sender).Tag == null) return;
            // set lays every box out at normal size again before enlarging this one, which shrinks
            // the previously selected box.
            index = (int)((PictureBox)sender).Tag;
            set();
        }
        void Widget_Click(object sender, EventArgs e) {
            // The PictureBox itself is the sender, so handlers can read its Tag or Name to know
            // the slot.
            if (((PictureBox)sender).Tag != null) WidgetClick(sender, e);
        }
        void WidgetList_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Down) {
                // sizedown undoes the enlargement before index moves; with count 3, Down from slot
                // 2 wraps to slot 0.
                sizedown(widgets[index]);
                if (index < count - 1) index++;
                else index = 0;
                sizeup(widgets[index]);
            }
            else if (e.KeyCode == Keys.Up) {
                sizedown(widgets[index]);
                if (index > 0) index--;
                else index = count > 0 ? count - 1 : 0;
                sizeup(widgets[index]);
            }
            else if (e.KeyCode == Keys.Enter) {
                EnterDown(sender,e);
            }
        }
        protected override bool IsInputKey(Keys keyData) {
            // Marking Up and Down as input keys lets KeyDown receive them instead of having them
            // move focus.
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }
        void WidgetList_LostFocus(object sender, EventArgs e) {
            // While shown, the panel takes focus back so the arrow keys keep reaching it; show
            // attaches this handler and hide detaches it.
            Focus();
        }

        void WidgetList_Resize(object sender, EventArgs e) {
            // Taller than 480 pixels gives 64 pixel widgets and a 20 pixel gap (width 104);
            // otherwise 52 and 10 (width 72). When docked right, Left shifts by the width change
            // so the right edge stays put.
            if (Height > 240*vgaAdjust) {
                widthWidget = 32*vgaAdjust;
                heightWidget = 32*vgaAdjust;
                gap = 10*vgaAdjust;
                if (side == 0) Left -= widthWidget+gap*2-Width;
                if (side == 1) Left = 0;
            }
            else {
                widthWidget = 26*vgaAdjust;
                heightWidget = 26*vgaAdjust;
                gap = 5*vgaAdjust;
                if (side == 0) Left += Width-(widthWidget + gap * 2);
                if (side == 1) Left = 0;
            }
            Width = widthWidget + gap * 2;
            set();
        }
        public void show() {
            // "set" marks the panel as shown; switchwl tests this string, and since Tag starts
            // null, the first toggle shows the panel.
            Tag = "set";
            Enabled = true;
            Visible = true;
            BringToFront();
            Focus();
            LostFocus += new EventHandler(WidgetList_LostFocus);
            setLabel();
        }
        public void hide() {
            LostFocus -= new EventHandler(WidgetList_LostFocus);
            Tag = "let";
            Enabled = false;
            Visible = false;
            SendToBack();
            clearLabel();
        }
        public bool switchwl() {
            if ((string)Tag != "set") {
                show();
                return true;
            } else {
                hide();
                return false;
            }
        }
        void sizeup(PictureBox box) {
            // Grows the box by gap - 2 on every side about its center: with a gap of 20, a 64
            // pixel box at (20,20) becomes 100 pixels at (2,2).
            box.Location = new Point(box.Left - (gap-2), box.Top - (gap-2));
            box.Size = new Size(box.Width +(gap-2)*2, box.Height +(gap-2)*2);
            clearLabel();
            setLabel();
        }
        void sizedown(PictureBox box) {
            box.Location = new Point(box.Left + (gap - 2), box.Top + (gap - 2));
            box.Size = new Size(box.Width - (gap - 2)*2, box.Height - (gap - 2)*2);
        }
        public void set() {
            if (count == 0) return;
            for (int i = 0; i < count; i++) {
                // Slot i sits at y = gap * (i + 1) + heightWidget * i, so slot 2 is at 20 * 3 + 64
                // * 2 = 188.
                widgets[i].Location = new Point(gap, gap * (i + 1) + heightWidget * i);
                widgets[i].Size = new Size(widthWidget, heightWidget);
            }
            sizeup(widgets[index]);
        }
        public void clear() {
            // set runs before count is reset, so the filled boxes return to normal size before
            // their images are cleared.
            index = 0;
            set();
            for (int i = 0; i < count; i++)
                widgets[i].Image = null;
            count = 0;
        }
        public void add(Image wimage) {
            // A seventh and any later image is ignored.
            if (count == 6) return;
            widgets[count].Image = wimage;
            widgets[count].Name = "widget" + (char)('0' + count);
            widgets[count].SizeMode = PictureBoxSizeMode.StretchImage;
            // The Tag holds the slot number that the mouse and click handlers need in order to
            // act.
            widgets[count].Tag = count;
            count++;
        }
        public void setLabel() {
            if (!Visible) return;
            if (labels[index] == null) return;
            // The popup goes at x = Width + 4 in the parent, level with the selected slot's
            // unenlarged top.
            popup.Location = new Point(Width + 4, gap * (index + 1) + heightWidget * index);
            popup.Text = labels[index];
            // The popup is added to the parent on each call; sizeup and hide remove it first
            // through clearLabel.
            Parent.Controls.Add(popup);
            popup.BringToFront();
            Parent.Refresh();
        }
        public void clearLabel() {
            // The Contains check makes this harmless when no popup is shown.
            if (Parent.Controls.Contains(popup)) Parent.Controls.Remove(popup);
        }
        public void addLabels(string text) {
            // Text with '|' replaces all labels at once, keeping one slot for each of the six
            // buttons; otherwise the text becomes the label for the next button to be added.
            if (text.Contains('|')) { labels = Mtd.tokens(text, '|'); Array.Resize(ref labels, 6); }
            else
            if (count < 6) labels[count] = text;
        }
    }
}
