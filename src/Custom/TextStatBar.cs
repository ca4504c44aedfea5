/*
 * Status bar that shows the edit state, the total character count, the caret offset and row:column
 * for a text box holding one part of a longer text. Line and character counts for the parts before
 * it are passed in and added, and Win32 edit messages give the caret's line and that line's start.
 * updateAll rebuilds every field and repaints the whole bar; updateRowCol recomputes only the
 * caret fields and redraws just the right 215 pixels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Custom
{
	public class TextStatBar : UserControl
	{
		private int Row = 1, Col = 1;
		private string xy = "1:1", ch = "Ch 0", ct = "Ct 0", st = " Ready";

		public TextStatBar()
		{
			Font = new Font("tahoma", 8F, FontStyle.Bold);
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int w = ClientSize.Width;
			int h = ClientSize.Height;

			Mtd.paintBarBackground(g, 0, w, true);
			using (SolidBrush b = new SolidBrush(Color.MidnightBlue))
			{
				g.DrawString(st, Font, b, 15, 7);
				b.Color = Color.Brown;     g.DrawString(ch, Font, b, w-340, 7);
				b.Color = Color.Chocolate; g.DrawString(ct, Font, b, w-215, 7);
				b.Color = Color.Black;     g.DrawString(xy, Font, b, w- 95, 7);
			}
		}


		public void updateRowCol(TextBox textArea, int partLineCount, int partCharCount)
		{
			if (!Visible) return;

			int off  = textArea.SelectionStart;
			// EM_LINEFROMCHAR gives the zero-based line of the caret within the box; the column
			// counts from the line start that EM_LINEINDEX returns, e.g. caret 25 on a line
			// starting at 20 gives 6.
			Row = partLineCount + EMGetLineFromChar(textArea.Handle, off) + 1;
			Col = off + 1 - EMLineIndex(textArea.Handle);
			ct  = "Ct " + Convert.ToString(partCharCount + off);
			xy  = Convert.ToString(Row) + ":" + Convert.ToString(Col);

			Graphics g = CreateGraphics();
			SolidBrush b = new SolidBrush(Color.Chocolate);
			int w = ClientSize.Width;
			Mtd.paintBarBackground(g, w-215, 215, true);
			g.DrawString(ct, Font, b, w-215, 7);
			b.Color = Color.Black;
			g.DrawString(xy, Font, b, w- 95, 7);
			b.Dispose();
			g.Dispose();
		}


		public void updateAll(TextBox textArea, int partLineCount, int partCharCount, int totCharCount)
		{
			// A Tag of "let" on the bar suppresses updates; a text box tagged "set" is reported as
			// Modified.
			if ((string)Tag == "let") return;

			int tChar = totCharCount + textArea.Text.Length;
			int off   = textArea.SelectionStart;
			string ss = textArea.Text;
			Row = partLineCount + EMGetLineFromChar(textArea.Handle, off) + 1;
			Col = off + 1 - EMLineIndex(textArea.Handle);

			ch = "Ch " + Convert.ToString(tChar);
			ct = "Ct " + Convert.ToString(partCharCount + off);
			xy = Convert.ToString(Row) + ":" + Convert.ToString(Col);
			if ((string)textArea.Tag == "set") st = "Modified"; else st = " Ready";

			Refresh();
		}


		[DllImport("coredll.dll")]
		private static extern int SendMessage(IntPtr hwnd, int msg, int wParam, int lParam);

		private static int HiWord(int number)
		{
			if ((number & 0x80000000) == 0x80000000)
				return (number >> 16);
			else
				return (number >> 16) & 0xffff;
		}
		private static int LoWord(int number)
		{
			return number & 0xffff;
		}
		private static int MakeLong(int LoWord, int HiWord)
		{
			return (HiWord << 16) | (LoWord & 0xffff);
		}	
		private static IntPtr MakeLParam(int LoWord, int HiWord)
		{
			return (IntPtr)((HiWord << 16) | (LoWord & 0xffff));
		}   
	
		private int EMGetLineFromChar(IntPtr handle, int charPos)
		{
			return SendMessage(handle, 0xC9, charPos, 0); // EM_LINEFROMCHAR = 0xC9
		}

		private int EMLineIndex(IntPtr handle)
		{
			// Passing -1 asks for the start of the line that holds the caret.
			return SendMessage(handle, 0xBB, -1, 0); // EM_LINEINDEX = 0xBB;
		}
	}
}
