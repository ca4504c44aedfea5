/*
 * Draws a bar of five equal segments labelled from a '|'-separated string and reports which one
 * was clicked. A press paints a highlight over that segment directly on the control's surface; the
 * release repaints the bar through OnPaint to clear it, stores the segment number in Index and
 * raises ButtonIndex.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Custom
{
    // Selection User Bar
    public class UserBar : UserControl
    {
        private string[] items;
        public int Index = 0;
        public event EventHandler ButtonIndex;

        public UserBar(string labels)
        {
            items = Mtd.tokens(labels, '|');
        }

        // Painting this selectbar on events
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int w = ClientSize.Width;
            int h = ClientSize.Height;
            // Segment width: a 480-pixel-wide bar gives t = 96, with dividers at 96, 192, 288 and
            // 384.
            int t = w / 5;

            // Background paint
            Mtd.paintBarBackground(g, 0, w, true);
            Pen p = new Pen(Color.SteelBlue, 2);
            g.DrawLine(p, t, 0, t, h);
            g.DrawLine(p, t * 2, 0, t * 2, h);
            g.DrawLine(p, t * 3, 0, t * 3, h);
            g.DrawLine(p, t * 4, 0, t * 4, h);
            g.DrawRectangle(p, 1, 0, w - 3, h - 1);
            p.Dispose();
            // Drawing of labels
            using (Font f = new Font("tahoma", 8, FontStyle.Bold))
            using (SolidBrush b = new SolidBrush(Color.Black))
                for (int i = 0; i < items.Length; ++i)
                    g.DrawString(items[i], f, b, new Rectangle(10 + t * i, 6, t - 10, h - 10));
        }

        // Painting focused item (face/mouse down)
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Drawing on a CreateGraphics surface bypasses OnPaint, so the highlight lasts only
            // until OnMouseUp forces a repaint.
            Graphics g = CreateGraphics();
            int w = ClientSize.Width;
            int h = ClientSize.Height;
            int t = w / 5;

            // X is snapped to its segment's left edge: with t = 96, a press at X = 200 gives 192.
            // An X exactly on a divider matches no branch and stays as it is.
            int i = e.X;
            // Select selection
            if (i > 0 && i < t) i = 0;
            else if (i > t && i < t*2) i = t;
            else if (i > t * 2 && i < t *3) i = t*2;
            else if (i > t * 3 && i < t * 4) i = t * 3;
            else if (i > t * 4 && i < t * 5) i = t * 4;

            // paint over select width only
            SolidBrush b = new SolidBrush(Color.CadetBlue);
            // The highlight uses the normal-palette bands of paintBarBackground in reverse order,
            // inset two pixels on each side so the dividers stay visible.
            g.FillRectangle(b, i + 2, 0, t - 4, 3);
            b.Color = Color.SkyBlue;
            g.FillRectangle(b, i + 2, 3, t - 4, 6);
            b.Color = SystemColors.Control;
            g.FillRectangle(b, i + 2, 6, t - 4, 20);
            b.Color = Color.Aquamarine;
            g.FillRectangle(b, i + 2, 20, t - 4, 38);
            b.Color = Color.White;
            g.FillRectangle(b, i + 2, 38, t - 4, 40);

            // Drawing of labels
            b.Color = Color.Black;
            // Labels are redrawn because the fill covers them.
            using (Font f = new Font("tahoma", 8, FontStyle.Bold))
                for (int j = 0; j < items.Length; ++j)
                    g.DrawString(items[j], f, b, new Rectangle(10 + t * j, 6, t - 10, h - 10));
            b.Dispose();
            g.Dispose();
        }

        // Choose selection
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Unhilight whatever was clicked
            Refresh();

            // On mouse up, apply, and designate selection to parent form(s)
            int i = e.X;
            int t = ClientSize.Width / 5;

            // Same segment test, giving the number instead: X = 200 with t = 96 sets Index = 2,
            // while an X on a divider leaves Index unchanged.
            if (i > 0 && i < t) Index = 0;
            else if (i > t && i < t * 2) Index = 1;
            else if (i > t * 2 && i < t * 3) Index = 2;
            else if (i > t * 3 && i < t * 4) Index = 3;
            else if (i > t * 4 && i < t * 5) Index = 4;

            ButtonIndex.Invoke(this, e);
        }
    }
}
