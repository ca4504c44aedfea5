/*
 * Toolbar with a find box and a replace box, plus a magnifier icon and a REPLACE button painted to
 * their right. Pressing Enter in a box, or releasing the mouse over the matching painted shape,
 * copies that box's text into Target or Replace and raises TextEntered or TextReplace. The left
 * and right arrow keys move focus between the boxes. Every painted shape and hit region is placed
 * relative to r, the right edge of the find box.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Custom
{
	public class TextFindBar : UserControl
	{
		public TextBox find        = new TextBox();
		public TextBox repl        = new TextBox();
		public String  Target      = "";
		public String  Replace     = "";
		public int     Index       = 0;

		public event EventHandler TextEntered;
		public event EventHandler TextReplace;

		public TextFindBar()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Controls.Add(find);
			Controls.Add(repl);

			find.Anchor      = AnchorStyles.Top;
			find.BorderStyle = BorderStyle.Fixed3D;
			find.BackColor   = Color.FromArgb(255, 255, 192);
			find.Location    = new Point(16,2);
			find.Size        = new Size(ClientSize.Width - 236,38);
			find.Font        = new Font("tahoma", 8F, FontStyle.Bold);
			find.KeyDown    += new KeyEventHandler(find_KeyDown);

			repl.Anchor      = AnchorStyles.Top;
			repl.BorderStyle = BorderStyle.None;
			repl.BackColor   = Color.FromArgb(255, 255, 192);
			repl.Location    = new Point(16 + find.ClientSize.Width - 236 + 42,7);
			repl.Size        = new Size(81,31);
			repl.Font        = new Font("tahoma", 8F, FontStyle.Bold);
			repl.KeyDown    += new KeyEventHandler(repl_KeyDown);
		}

		protected override void OnResize(EventArgs e)
		{
			// The find box takes all but 236 pixels of the width, and the replace box starts 42
			// pixels past its end, e.g. a width of 480 gives a 244-pixel find box with the replace
			// box at x 302.
			find.Size = new Size(ClientSize.Width - 236,40);
			repl.Location = new Point(16 + ClientSize.Width - 236 +42,7);
			base.OnResize(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int w  = ClientSize.Width;
			int h  = ClientSize.Height;
			int r  = 16 + find.ClientSize.Width;

			Mtd.paintBarBackground(g, 0, w, true);
			using (Pen p = new Pen(Color.Black,2), p3 = new Pen(Color.Black,3), p4 = new Pen(Color.LightSteelBlue,4))
			using (SolidBrush b = new SolidBrush(Color.LightGreen))
			using (Font f = new Font("tahoma", 6.5F, FontStyle.Bold))
			{
				g.DrawRectangle(p,1,0,w-3,h-1);

				g.FillEllipse(b,new Rectangle(r + 12,8,16,16));
				g.DrawEllipse(p3,new Rectangle(r + 10,6,18,18));
				g.DrawLine(p4,r + 22,26,r + 30,h - 5);
				g.DrawLine(p,r + 20,24,r + 28,h - 5);
				g.DrawLine(p,r + 28,h - 5,r + 32,h - 6);
				g.DrawLine(p,r + 32,h - 6,r + 24,22);

				g.DrawRectangle(p,new Rectangle(r + 49, 6,81,27));
				b.Color = Color.Orange;
				g.FillRectangle(b,new Rectangle(r + 131, 6,80,27));
				g.DrawRectangle(p,new Rectangle(r + 131, 6,80,27));
				b.Color = Color.Black;
				g.DrawString("REPLACE",f,b,new Rectangle(r + 135,10,80,27));
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Graphics g = this.CreateGraphics();
			SolidBrush red = new SolidBrush(Color.Red);
			int r  = 16 + find.ClientSize.Width;
			int x = e.X;

			// Hit tests use only the X coordinate; the pressed shape is drawn red straight onto
			// the control as feedback.
			if (x > r + 10 && x < r + 32)
				g.FillEllipse(red,new Rectangle(r + 11, 7, 16, 16));

			if (x > r + 131 && x < r + 211)
				using (Font f = new Font("tahoma", 6.5F, FontStyle.Bold))
					g.DrawString("REPLACE",f,red,new Rectangle(r + 135,10,80,27));
			red.Dispose();
			g.Dispose();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Repainting first wipes out the red press highlight drawn in OnMouseDown.
			Refresh();
			int r  = 16 + find.ClientSize.Width;
			int x = e.X;

			if (x > r + 10 && x < r + 32)
			{
				Target    = find.Text;
				TextEntered.Invoke(this,e);
			}

			if (x > r + 131 && x < r + 211)
			{
				Replace   = repl.Text;
				TextReplace.Invoke(this,e);
			}
		}

		private void find_KeyDown(object sender, KeyEventArgs e)
		{
			// Target is copied on every key so it is current before Enter raises the event.
			Target = find.Text;
			if (e.KeyCode == Keys.Enter) TextEntered.Invoke(this,e);
			if (e.KeyCode == Keys.Right) repl.Focus();
		}

		private void repl_KeyDown(object sender, KeyEventArgs e)
		{
			Replace = repl.Text;
			if (e.KeyCode == Keys.Enter) TextReplace.Invoke(this,e);
			if (e.KeyCode == Keys.Left)  find.Focus();
		}
	}
}
