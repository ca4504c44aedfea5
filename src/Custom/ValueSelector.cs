/*
 * A row control that lets the user step through a fixed, '|'-separated list of values with left
 * and right arrows, by keyboard or by clicking the drawn buttons. The constructor splits the list
 * and finds the starting position; ValueDown and ValueUp move Index within the list, copy the
 * matching token into Value and repaint, and OnPaint draws the description, a shortened path and
 * the current Value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.IO;

using System.Linq;

namespace Custom
{
    // Line 
    public class ValueSelector : UserControl
    {
        public int Index = 0;
        /// <summary>
        /// Horizontal offset of the arrow box: it spans r + 100 to r + 250, so 180 to 330 with the
        /// default 80.
        /// </summary>
        public int r = 80;
        public string Value;
        private string desc;
        private string path;
        private string[] tokens;

        // Construct
        public ValueSelector(string Description, string ValuePath, string Values, string StartValue)
        {
            Value = StartValue;
            desc = Description;
            path = ValuePath;
            tokens = Mtd.tokens(Values, '|');
            // When StartValue is not in the list, Index falls back to the middle, 2 for five
            // tokens, while Value still shows StartValue until the first step.
            Index = Mtd.findItem(Value, tokens);
            if (Index == -1)
                Index = tokens.Length/2;
            Size = new Size(480, 58);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Drawing
            Graphics g = e.Graphics;
            Pen p = new Pen(Color.Black, 2);
            SolidBrush sb = new SolidBrush(Color.Red);
            Font f = new Font("Tahoma", 8, FontStyle.Bold);
            g.DrawString(desc, f, sb, 10, 8);

            // Class
            sb.Color = Color.Black;
            // Path
            string shown = path;
            // Long paths keep their first segment and as many trailing segments as fit in 18
            // characters: "HKLM\Software\Example\Sub\Name" (30 characters) is drawn as
            // "HKLM\...\Example\Sub\Name".
            if ((shown.Length > 25) && (shown.Contains('\\')))
            {
                // Only the drawn copy is shortened; path keeps the full value for later paints.
                string startpath = shown.Substring(0, shown.IndexOf('\\'));

                while (shown.Length > 18 && shown.Contains('\\'))
                    shown = shown.Substring(shown.IndexOf('\\') + 1);
                shown = startpath + "\\...\\" + shown;
            }
                // Draw path
            using (Font small = new Font("Tahoma", 7, FontStyle.Bold))
                g.DrawString(shown, small, sb, 10, 32);
            // Selection Button array
            g.DrawRectangle(p, r+100, 16, 150, 30);
            // Blue arrow buttons at both ends of the box, with a white area between them for the
            // value.
            sb.Color = Color.FromArgb(75, 145, 195);
            g.FillRectangle(sb, r + 101, 16, 30, 28);
            g.FillRectangle(sb, r + 220, 16, 29, 28);
            sb.Color = Color.White;
            g.FillRectangle(sb, r + 132, 19, 87, 28);
            using (Font arrows = new Font("Tahoma", 9, FontStyle.Regular))
            {
                g.DrawString("<", arrows, sb, r + 105, 14);
                g.DrawString(">", arrows, sb, r + 228, 14);
            }
            sb.Color = Color.Black;
            // Value (current)
            using (Font regular = new Font("Tahoma", 8, FontStyle.Regular))
                g.DrawString(Value, regular, sb, new Rectangle(r + 140, 20, 75, 30));
            f.Dispose();
            sb.Dispose();
            p.Dispose();
        }

        // Gotfocus & lostfocus
        protected override void OnGotFocus(EventArgs e)
        {
            BackColor = Color.FromArgb(225, 245, 255);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            BackColor = SystemColors.Control;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Claiming Left and Right as input keys makes them reach OnKeyDown instead of being
            // used for focus navigation.
            return keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
        }

        // press button
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // arrow control
            if (e.KeyCode == Keys.Left)
                ValueDown();
            else if (e.KeyCode == Keys.Right)
                ValueUp();
        }

        // press button
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The hit areas match the drawn buttons, from 16 to 46 vertically.
            if (e.X > r + 100 && e.X < r + 130 && e.Y > 16 && e.Y < 46)
                ValueDown();
            if (e.X > r + 220 && e.X < r + 250 && e.Y > 16 && e.Y < 46)
                ValueUp();
        }

        // change value to lower(-1) state
        private void ValueDown()
        {
            // Stops at the first token, so repeated presses at that end do nothing.
            if (Index == 0)
                return;

            Index--;
            Value = tokens[Index];
            Refresh();
        }

        // change value to higher state
        private void ValueUp()
        {
            // Stops at the last token.
            if (Index == tokens.Length - 1)
                return;

            Index++;
            Value = tokens[Index];
            Refresh();
        }
    }
}
