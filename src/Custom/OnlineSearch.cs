/*
 * Overlays a text editor with a full-size web browser that shows a mobile search, encyclopedia or
 * dictionary page for a given word or phrase. The constructor builds the query URL, hides each
 * existing child of the editor while saving its visibility in vf, then docks itself over the
 * editor with a status strip and a close button along the bottom. The navigation events switch
 * between a loading message with the button beside it and, once a page with a URL arrives, a
 * hidden strip with the button moved to the top right. Closing disposes the panel and restores the
 * saved visibility.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Custom
{
	using Microsoft.WindowsCE.Forms;

	public class OnlineSearch : System.Windows.Forms.Panel
	{
		TextEditor te;
		WebBrowser web = new WebBrowser();
		Button webclose = new Button();
		Label state = new Label();
		bool[] vf = new bool[6];
		int count = 0;

		public OnlineSearch(TextEditor parent, string engine, string target)
		{
			// An empty target returns before any setup, so the panel never gets a parent and never
			// appears.
			if (target == "") return;

			string Google	= "www.google.com/m?hl=en&q=";
			string Wiki		= "mobile.wikipedia.org/transcode.php?go=";
			string Dict     = "mini.wordreference.com/mini/index.aspx?dict=enit&w=";

			target = target.Trim();
			// Spaces become plus signs for the query string, e.g. "hello world" gives
			// "hello+world"; an engine name not matched below leaves the target without a prefix.
			target = target.Replace(' ','+');
			if (engine == "google") target = Google + target;
			if (engine == "wiki")   target = Wiki + target;
			if (engine == "dict")   target = BuildDictMask(parent.cfg[14]) + target;

			te = parent;
			count = te.Controls.Count;
			for (int i=0; i<count; i++)
			{
				vf[i] = te.Controls[i].Visible;
				te.Controls[i].Visible = false;
			}

			Parent  = te;
			Name    = "Online Search";
			Dock    = DockStyle.Fill;
			Visible = true;
			BringToFront();
			Resize += new EventHandler(OnlineSearch_Resize);
			Controls.Add(web);
			Controls.Add(state);
			Controls.Add(webclose);
			web.Dock = DockStyle.Fill;
			web.Focus();
			web.Navigating += new WebBrowserNavigatingEventHandler(web_Navigating);
			web.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(web_DocumentCompleted);
			Mtd.setURL(web,target);

			state.Font = new Font(state.Font.Name, 12F, state.Font.Style);
			state.TextAlign = ContentAlignment.TopCenter;
			state.BackColor = Color.FromArgb(195,235,255);
			state.Size = new Size(Right - 55,45);
			state.Location = new Point(0,Bottom - 45);
			state.BringToFront();

			webclose.Text = "x";
			webclose.Font = new Font(webclose.Font.Name, 12f, webclose.Font.Style);
			webclose.BackColor = Color.FromArgb(255,255,192);
			webclose.Size = new Size(56,46);
			webclose.Location = new Point(Right - 55,Bottom - 45);
			webclose.BringToFront();
			webclose.Click += new EventHandler(webclose_Click);
		}

		private string BuildDictMask(byte dictIndex)
		{
			string dictUrl = "mini.wordreference.com/mini/index.aspx?dict=";
			
			// The index picks the language pair appended after the fixed prefix; an index above 14
			// returns the prefix with no pair and no word parameter.
			switch (dictIndex)
			{					
				case 0: dictUrl += "enit&w="; break;
				case 1: dictUrl += "enfr&w="; break;
				case 2: dictUrl += "enes&w="; break;
				case 3: dictUrl += "ende&w="; break;
				case 4: dictUrl += "enru&w="; break;
				case 5: dictUrl += "enpl&w="; break;
				case 6: dictUrl += "entr&w="; break;
				case 7: dictUrl += "enar&w="; break;
				case 8: dictUrl += "enja&w="; break;
				case 9: dictUrl += "enzh&w="; break;
				case 10: dictUrl += "enko&w="; break;
				case 11: dictUrl += "enpt&w="; break;
				case 12: dictUrl += "engr&w="; break;
				case 13: dictUrl += "encz&w="; break;
				case 14: dictUrl += "enro&w="; break;
			}
			return dictUrl;
		}


		private void OnlineSearch_Resize(object sender, EventArgs e)
		{
			state.Location = new Point(0,Bottom - 45);

			// The close button sits beside the status strip while the strip shows, and moves to
			// the top right corner once the strip is hidden.
			if (state.Visible)
				webclose.Location = new Point(Right - 55,Bottom - 45);
			else
				webclose.Location = new Point(Right - 78,Top);

		}


		private void web_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			state.Visible = true;
			state.Text = "Loading Document...";
			webclose.Location = new Point(Right - 55,Bottom - 45);
			webclose.Visible = true;
		}


		private void web_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			if (web.Url == null)
			{
				state.Text = "Waiting for connection...";
			}
			else
			{
				state.Visible = false;
				webclose.Location = new Point(Right - 78,Top);
			}
		}


		private void webclose_Click(object sender, EventArgs e)
		{
			// Disposing first takes this panel out of the editor's Controls, so the indices match
			// the ones saved in vf again.
			Dispose();
			for (int i=0; i<count; i++)
				te.Controls[i].Visible = vf[i];
			te.setFocus();
		}
	}
}
