using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Custom
{
	/// <summary>
	/// Panel that draws its own wrapped text, optional per-side borders, enlarged numbered lines
	/// marked by char 8 and tab columns TabValue pixels apart.
	/// </summary>
	public class CustomLabel : Panel
	{
		public Color BorderColor;
		public bool NoBorder  = false;
		public bool DrawLeft  = true; //drawing border: false to delete border manually
		public bool DrawTop   = true;
		public bool DrawRight = true;
		public bool DrawBottom= true;
		public int  Thickness = 2;
		public int  TabValue  = 50;
		public int  CaretX    = 2;    //drawing offset
		public int  CaretY    = 2;
	
		private Font font     = new Font("Tahoma", 8F, FontStyle.Bold);
		private string text   = "";

		public CustomLabel() 
		{ 
			BorderColor = ForeColor;
		}
		public CustomLabel(string txt) 
		{ 
			Text = txt; 
			BorderColor = ForeColor;
		}


		public override Color ForeColor 
		{ 
			get { return base.ForeColor; } 
			set { base.ForeColor = value; Refresh(); } 
		}

		public override Font Font 
		{ 
			get { return font; } 
			set { font = value; Refresh(); } 
		}

		public override string Text 
		{ 
			get { return text; }
			set 
			{ 
				text = value;
				TextFormat();
				Refresh();
			}
		}


		protected override void OnResize(EventArgs e)
		{
			TextFormat();
			base.OnResize(e);
			Invalidate();
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			//scrivo testo
			TextDisplay();

			//disegno bordi
			if (NoBorder) return;
			int w = ClientSize.Width - 1;
			int h = ClientSize.Height - 1;
			// With an even thickness the pen straddles the line, so shifting the far edges by one
			// keeps right and bottom borders as thick as left and top.
			if (Thickness % 2 == 0) { w++; h++; }  //thickness 2-4

			using (Pen pen = new Pen(BorderColor,Thickness))
			{
				if (DrawLeft)   e.Graphics.DrawLine(pen,0,0,0,h);
				if (DrawTop)    e.Graphics.DrawLine(pen,0,0,w,0);
				if (DrawRight)  e.Graphics.DrawLine(pen,w,0,w,h);
				if (DrawBottom) e.Graphics.DrawLine(pen,0,h,w,h);
			}
		}


		private void TextDisplay()
		{
			//testo
			Graphics g  = this.CreateGraphics();
			Brush    fb = new SolidBrush(ForeColor);
			g.DrawString(text,Font,fb,CaretX,CaretY);	

			string sect;
			Font   big  = new Font("",Font.Size+2,FontStyle.Bold), font = big;
			Brush  bk   = new SolidBrush(BackColor);
			// Char 8 marks a numbered line: it is redrawn two points larger over a
			// background-coloured box; the last line may end without a newline.
			int    h, n, i = text.IndexOf((char)8);	

			while (i >= 0) //numbered text
			{
				// The slice runs from after the marker through the newline, e.g. marker at 10 and
				// newline at 15 gives 5 characters, or to the end of the text.
				n    = text.IndexOf('\n',i);
				sect = n < 0 ? text.Substring(i+1) : text.Substring(i+1,n-i);
				h    = (int)g.MeasureString(text.Substring(0,i),this.Font).Height + CaretY;
				g.FillRectangle(bk,CaretX,h,(int)g.MeasureString(sect,font).Width,25);
				g.DrawString(sect,font,fb,CaretX,h); 
				i = text.IndexOf((char)8,i+1);
			}

			i = text.IndexOf('\t');
			while (i >= 0) //tabs           
			{
				// Each tab restarts from its line's start, and the whole line is redrawn in
				// columns over a box that hides the plain-text pass.
				i    = text.LastIndexOf('\n',i) + 1;
				h    = (int)g.MeasureString(text.Substring(0,i),this.Font).Height + CaretY;
				if (text[i] == (char)8) 
				{
					i++;
					font = big;
				}
				else
					font = this.Font;

				n    = text.IndexOf('\n',i);
				sect = n < 0 ? text.Substring(i) : text.Substring(i,n-i);
				g.FillRectangle(bk,CaretX,h,(int)g.MeasureString(sect,font).Width,30);

				string[] sects = Mtd.tokens(sect,'\t');
				for (int k=0; k<sects.Length; k++)
					g.DrawString(sects[k],font,fb,CaretX + TabValue * k,h);

				// Skipping past the line keeps later tabs on the same line from being processed
				// again.
				i += sect.Length;
				i = text.IndexOf('\t',i);
			}
			g.Dispose();
			fb.Dispose();
			bk.Dispose();
			big.Dispose();
		}


		/// <summary>
		/// Wraps lines wider than the panel by turning a space into a newline, rewriting text in
		/// place; a line with no space stays unwrapped.
		/// </summary>
		private void TextFormat()
		{
			Graphics g = this.CreateGraphics();
			int j, s, e = text.Length;
			int i      = 0;

			while (i < e)
			{
				j = text.IndexOf('\n',i);
				if (j < 0) j = e;
				if ((int)g.MeasureString(text.Substring(i,j-i),this.Font).Width >= base.Width)
				{
					s = text.IndexOf(' ',i);
					while (s >= 0 && s < j)
					{    
						if ((int)g.MeasureString(text.Substring(i,s-i),this.Font).Width >= base.Width)
						{
							// The break goes at the last space of this line before the overflowing
							// word, or at this space when the line's first word is already too
							// wide; i moves past it so the remainder is measured as a new line.
							int prev = s > i ? text.LastIndexOf(' ',s-1,s-i) : -1;
							if (prev >= 0) s = prev;
							text = text.Remove(s,1);
							text = text.Insert(s,"\n");
							i = s + 1;
						}
						s = text.IndexOf(' ',s+1);
					}
				}
				// j was found before any replacements, so after a wrap the scan resumes at the
				// original newline.
				i = j+1;
			}
			g.Dispose();
		}

		public int TextHeight()
		{
			using (Graphics g = this.CreateGraphics())
				return (int)g.MeasureString(text,Font).Height;
		}
	}
}
