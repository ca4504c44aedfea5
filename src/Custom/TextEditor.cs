/*
 * Builds one tab's editor: a multiline text box with a find bar, a shortcut bar, a status bar, a
 * path label and two pop-up menus, and opens and saves files through a file browser. The
 * constructor wires the events, reads the tab's .cfg and .pth files named from idTab, and then
 * applyCfg sets bars, font, wrap and folder from cfg. Bar toggles write back into cfg[0..3] and
 * menu font changes write into cfg[5..8], so saveCfg stores what is on screen. textArea.Tag is
 * "set" once the text changes and "let" after a load or save, and confirm reads it before text is
 * dropped.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Custom
{
	public delegate void stEventHandler(object sender, stEventArgs e);

	/// <summary>
	/// Raised by SettingsBox.BoxClosed: the tab's configuration, whether it goes to every tab and
	/// whether the box was cancelled.
	/// </summary>
	public class stEventArgs : EventArgs
	{
		public byte[] cfg;
		public bool applyToAll;
		public bool cancel;

		public stEventArgs(byte[] cfg, bool applyToAll, bool cancel)
		{
			this.cfg = cfg;
			this.applyToAll = applyToAll;
			this.cancel = cancel;
		}
	}

	/// <summary>
	/// One document in one tab: the text area, its four bars and its two menus. cfg holds the
	/// tab's configuration: 0-3 bars shown, 5-8 font size, style, fore and back colour index,
	/// 9-15 the settings of SettingsBox.
	/// </summary>
	public class TextEditor : Panel
	{
		/// <summary>
		/// Goes into the names of the tab's own files: idTab "1" gives \My
		/// Documents\SylaLor\NotepadWS.T1.cfg.
		/// </summary>
		public string idTab;
		/// <summary>
		/// Sixteen zero bytes until a .cfg file replaces the array; bytes 9 to 13 count as set only
		/// when equal to 1.
		/// </summary>
		public byte[] cfg = new byte[16];
		public TextBox textArea = new TextBox();
		public TextFindBar textFindBar = new TextFindBar();
		public UserBar textUserBar = new UserBar("Undo|Cut|Copy|Paste|Select all");
		public TextStatBar textStatBar = new TextStatBar();
		public CustomLabel textLabel = new CustomLabel();
		public CustomMenu textEditList = new CustomMenu();
		public CustomMenu textAddList = new CustomMenu();
		private string file = "";
		/// <summary>
		/// Folder that the open dialog starts in; fileDone sets it to the folder of each file
		/// loaded or saved.
		/// </summary>
		public string textcwd = "";
		/// <summary>
		/// Text that cut and copy store and paste inserts; the platform clipboard is not used.
		/// </summary>
		public string textsel = "";
		// FormTE names a new document itself, so the path label follows the name as it is set.
		public string textfile
		{
			get { return file; }
			set { file = value; textLabel.Text = value; }
		}
		/// <summary>
		/// The browser and the saving flag carry one dialog from showBrowser to
		/// browser_GotSelection.
		/// </summary>
		private FileBrowser browser;
		private bool saving = false;
		private const string dir = @"\My Documents\SylaLor";
		/// <summary>
		/// Extension choices for the browser, separated by '|'.
		/// </summary>
		private const string filters = "txt|log|html|xml|all";

		public TextEditor(string idTab)
		{
			this.idTab = idTab;
			//
			// textArea
			//
			textArea.Multiline = true;
			textArea.AcceptsReturn = true;
			textArea.AcceptsTab = true;
			textArea.WordWrap = false;
			textArea.ScrollBars = ScrollBars.Both;
			textArea.Dock = DockStyle.Fill;
			// "let" marks the text as unchanged; textArea_TextChanged turns it to "set".
			textArea.Tag = "let";
			textArea.TextChanged += new EventHandler(textArea_TextChanged);
			textArea.KeyUp += new KeyEventHandler(textArea_KeyUp);
			textArea.MouseUp += new MouseEventHandler(textArea_MouseUp);
			//
			// bars: the last one added is docked first, at the very top or bottom
			//
			textFindBar.Dock = DockStyle.Top;
			textUserBar.Dock = DockStyle.Top;
			textLabel.Dock = DockStyle.Bottom;
			textStatBar.Dock = DockStyle.Bottom;
			textFindBar.TextEntered += new EventHandler(textFindBar_TextEntered);
			textFindBar.TextReplace += new EventHandler(textFindBar_TextReplace);
			textUserBar.ButtonIndex += new EventHandler(textUserBar_ButtonIndex);
			Controls.Add(textArea);
			// Mono moves a control's window into its parent's only when the parent has one: the
			// path label makes its window as soon as it is sized, so the editor makes its own first.
			CreateHandle();
			// Bars start hidden with Tag "let"; applyCfg shows those that cfg asks for. Added in
			// this order, the find bar ends up above the shortcut bar and the status bar below the
			// path label.
			Control[] bars = { textUserBar, textFindBar, textLabel, textStatBar };
			foreach(Control b in bars){
				b.Height = 40;
				b.Visible = false;
				b.Tag = "let";
				Controls.Add(b);
			}
			//
			// menus
			//
			setupList(textEditList, "Undo|Cut|Copy|Paste|Select all|Search Google|Search Wikipedia|Search dictionary");
			// Item positions match the cases of textAddList_GotSelection, and the edit items match
			// editAction, whose first five cases the shortcut bar shares.
			setupList(textAddList, "Find bar|Shortcut bar|Status bar|Path label|Word wrap|Bigger font|Smaller font|Bold|Font colour|Background colour|Settings");
			textEditList.GotSelection += new EventHandler(textEditList_GotSelection);
			textAddList.GotSelection += new EventHandler(textAddList_GotSelection);
			//
			// configuration and last folder of the tab
			//
			if(File.Exists(tabFile(".cfg"))) cfg = Mtd.fileRead(tabFile(".cfg"));
			else{
				// Font size 8, bold, fore colour index 0 and back colour index 10; applyCfg uses
				// the same values when cfg[10] is not 1.
				cfg[5] = 8;
				cfg[6] = (byte)FontStyle.Bold;
				cfg[7] = 0;
				cfg[8] = 10;
			}
			// applyCfg can still replace this folder with the .fld file when cfg[13] is 1.
			if(File.Exists(tabFile(".pth"))) textcwd = readText(tabFile(".pth"));
			applyCfg();
		}

		/// <summary>
		/// Menus stay hidden until showList; each one hides itself again when it loses focus.
		/// </summary>
		private void setupList(CustomMenu list, string items)
		{
			list.Visible = false;
			list.FixedHeight = true;
			list.Width = 200;
			list.Add(Mtd.tokens(items, '|'));
			list.LostFocus += new EventHandler(list_LostFocus);
		}

		private string tabFile(string ext)
		{
			return dir + @"\NotepadWS.T" + idTab + ext;
		}

		/// <summary>
		/// StreamReader(path) decodes as UTF-8 unless the file starts with a byte-order mark.
		/// </summary>
		private static string readText(string path)
		{
			StreamReader sr = new StreamReader(path);
			string text = sr.ReadToEnd();
			sr.Close();
			return text;
		}

		/// <summary>
		/// FindForm returns null until the editor is on a form, so this works only once the editor
		/// sits inside a FormTE.
		/// </summary>
		private FormTE formTE()
		{
			return (FormTE)FindForm();
		}

		/// <summary>
		/// The menus go into the parent panel rather than the editor, so showList sizes them
		/// against that panel's height.
		/// </summary>
		public void setParent(Panel p)
		{
			Parent = p;
			Dock = DockStyle.Fill;
			p.Controls.Add(textEditList);
			p.Controls.Add(textAddList);
		}

		public void setFocus()
		{
			textArea.Focus();
		}

		//
		// Configuration
		//
		private void applyCfg()
		{
			// Bars and font are taken from cfg only when SettingsBox memorizes them; cfg then
			// follows what is shown.
			if(cfg[9] != 1) cfg[0] = cfg[1] = cfg[2] = cfg[3] = 0;
			// setBar writes each flag back, so once cfg[9] is not 1 all four flags stay 0 and
			// every bar is hidden.
			setBar(textFindBar, 0, cfg[0] == 1);
			shortcuts(false);
			setBar(textStatBar, 2, cfg[2] == 1);
			setBar(textLabel, 3, cfg[3] == 1);
			// Without cfg[10] every applyCfg, including the one after the settings box closes,
			// drops font changes made from the menu.
			if(cfg[10] != 1){
				cfg[5] = 8;
				cfg[6] = (byte)FontStyle.Bold;
				cfg[7] = 0;
				cfg[8] = 10;
			}
			applyFont();
			// The menu's wrap toggle changes only textArea, so the next applyCfg sets wrap from
			// cfg[11] again.
			textArea.WordWrap = (cfg[11] == 1);
			if(cfg[13] == 1 && File.Exists(tabFile(".fld"))) textcwd = readText(tabFile(".fld"));
		}

		private void applyFont()
		{
			// cfg[5] is the size in points and cfg[6] holds FontStyle flags, Bold being 1.
			textArea.Font = new Font("Tahoma", cfg[5], (FontStyle)cfg[6]);
			// Mono sizes the box to one line when its font changes: dock it again.
			PerformLayout();
			textArea.ForeColor = SettingsBox.IndexToColor(cfg[7]);
			textArea.BackColor = SettingsBox.IndexToColor(cfg[8]);
		}

		/// <summary>
		/// Cloning keeps each tab's later changes to its own array.
		/// </summary>
		public void receiveCfg(byte[] cfg)
		{
			this.cfg = (byte[])cfg.Clone();
			applyCfg();
		}

		private void showSettings()
		{
			SettingsBox box = new SettingsBox(this);
			box.BoxClosed += new stEventHandler(settings_BoxClosed);
			Controls.Add(box);
			box.BringToFront();
		}

		private void settings_BoxClosed(object sender, stEventArgs e)
		{
			// After the box closes, this editor's own cfg array is applied; the box was given the
			// editor itself.
			if(!e.cancel){
				applyCfg();
				if(e.applyToAll) formTE().ApplyCfgToAllTabs(cfg);
			}
			setFocus();
		}

		public void savePath()
		{
			if(!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			StreamWriter sw = new StreamWriter(tabFile(".pth"), false);
			sw.Write(textcwd);
			sw.Close();
		}

		public void saveCfg()
		{
			if(!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			Mtd.fileWrite(tabFile(".cfg"), cfg);
		}

		//
		// Bars
		//
		private void setBar(Control bar, int index, bool show)
		{
			// Tag mirrors visibility because the menu toggles read Tag rather than Visible.
			bar.Visible = show;
			bar.Tag = show ? "set" : "let";
			cfg[index] = (byte)(show ? 1 : 0);
			refresh();
		}

		public void shortcuts(bool toggle)
		{
			// true switches the shortcut bar, false sets it as cfg[1] says.
			if(toggle) setBar(textUserBar, 1, (string)textUserBar.Tag != "set");
			else setBar(textUserBar, 1, cfg[1] == 1);
		}

		private void refresh()
		{
			textStatBar.updateAll(textArea, 0, 0, 0);
			textLabel.Text = textfile;
		}

		private void textArea_TextChanged(object sender, EventArgs e)
		{
			textArea.Tag = "set";
			textStatBar.updateAll(textArea, 0, 0, 0);
		}

		private void textArea_KeyUp(object sender, KeyEventArgs e)
		{
			textStatBar.updateRowCol(textArea, 0, 0);
		}

		private void textArea_MouseUp(object sender, MouseEventArgs e)
		{
			textStatBar.updateRowCol(textArea, 0, 0);
		}

		private void textFindBar_TextEntered(object sender, EventArgs e)
		{
			findNext();
		}

		private void textFindBar_TextReplace(object sender, EventArgs e)
		{
			// Replaces only when the selection is exactly the target, which is the case right
			// after findNext selected it; otherwise this only moves to the next match.
			if(textFindBar.Target != "" && textArea.SelectedText == textFindBar.Target)
				textArea.SelectedText = textFindBar.Replace;
			findNext();
		}

		private void findNext()
		{
			string target = textFindBar.Target;
			if(target == "") return;
			// The search starts after the caret or the selection and wraps to the top.
			int i = textArea.Text.IndexOf(target, textArea.SelectionStart + textArea.SelectedText.Length, StringComparison.Ordinal);
			if(i < 0) i = textArea.Text.IndexOf(target, StringComparison.Ordinal);
			if(i < 0){
				MessageBox.Show("\"" + target + "\" not found", "Find");
				return;
			}
			textArea.Select(i, target.Length);
			textArea.ScrollToCaret();
			textStatBar.updateRowCol(textArea, 0, 0);
		}

		private void textUserBar_ButtonIndex(object sender, EventArgs e)
		{
			editAction(textUserBar.Index);
		}

		//
		// Menus
		//
		public void showEditList()
		{
			showList(textEditList);
		}

		public void showAddList()
		{
			showList(textAddList);
		}

		private void showList(CustomMenu list)
		{
			// Each item takes 48 pixels plus 4 in all, capped by the parent's height: the edit
			// list's 8 items give 388, the add list's 11 give 532.
			list.Bounds = new Rectangle(0, 0, list.Width, Math.Min(list.Count * 48 + 4, list.Parent.ClientSize.Height));
			list.Visible = true;
			list.BringToFront();
			list.SetIndex(0);
		}

		private void list_LostFocus(object sender, EventArgs e)
		{
			((CustomMenu)sender).Visible = false;
		}

		private void textEditList_GotSelection(object sender, EventArgs e)
		{
			textEditList.Visible = false;
			editAction(textEditList.Index);
		}

		private void editAction(int index)
		{
			switch(index){
				case 0: textArea.Undo(); break;
				case 1: // cut
					// Without a selection, cut changes nothing but still refreshes the status bar.
					if(textArea.SelectionLength == 0) break;
					textsel = textArea.SelectedText;
					textArea.SelectedText = "";
					textArea.Tag = "set";
					break;
				case 2: // copy
					if(textArea.SelectionLength > 0) textsel = textArea.SelectedText;
					break;
				case 3: // paste
					// An empty textsel with a selection just deletes the selection.
					textArea.SelectedText = textsel;
					textArea.Tag = "set";
					break;
				case 4: textArea.SelectAll(); break;
				// The searches return before the status refresh and setFocus.
				case 5: new OnlineSearch(this, "google", textArea.SelectedText); return;
				case 6: new OnlineSearch(this, "wiki", textArea.SelectedText); return;
				case 7: new OnlineSearch(this, "dict", textArea.SelectedText); return;
			}
			textStatBar.updateAll(textArea, 0, 0, 0);
			setFocus();
		}

		private void textAddList_GotSelection(object sender, EventArgs e)
		{
			textAddList.Visible = false;
			switch(textAddList.Index){
				case 0: setBar(textFindBar, 0, (string)textFindBar.Tag != "set"); break;
				case 1: shortcuts(true); break;
				case 2: setBar(textStatBar, 2, (string)textStatBar.Tag != "set"); break;
				case 3: setBar(textLabel, 3, (string)textLabel.Tag != "set"); break;
				case 4: textArea.WordWrap = !textArea.WordWrap; break;
				// cfg[5] is a byte, so 255 plus one wraps to 0.
				case 5: cfg[5]++; break;
				case 6: if(cfg[5] > 1) cfg[5]--; break;
				// XOR flips only Bold and keeps other style flags: Bold (1) becomes Regular (0).
				case 7: cfg[6] = (byte)((FontStyle)cfg[6] ^ FontStyle.Bold); break;
				// The next index comes from the colour now shown and cycles through 11: fore 0
				// goes to 1, back 10 goes to 0.
				case 8: cfg[7] = (byte)((SettingsBox.ColorToIndex(textArea.ForeColor) + 1) % 11); break;
				case 9: cfg[8] = (byte)((SettingsBox.ColorToIndex(textArea.BackColor) + 1) % 11); break;
				case 10: showSettings(); return;
			}
			// Runs after every item, bar toggles included, so the status and font always follow
			// cfg.
			applyFont();
			setFocus();
		}

		//
		// Files
		//
		public void openFile(string path)
		{
			if(!File.Exists(path)){
				MessageBox.Show(path + "\nfile not found", "Open file");
				return;
			}
			textArea.Text = readText(path);
			// Puts the caret at the start of the loaded text.
			textArea.Select(0, 0);
			fileDone(path);
		}

		private void saveFile(string path)
		{
			// false overwrites an existing file instead of appending to it.
			StreamWriter sw = new StreamWriter(path, false);
			sw.Write(textArea.Text);
			sw.Close();
			fileDone(path);
		}

		private void fileDone(string path)
		{
			textfile = path;
			textcwd = Mtd.getdir(path);
			// Must follow the Text assignment in openFile, whose TextChanged has just set Tag to
			// "set".
			textArea.Tag = "let";
			refresh();
			formTE().setName();
		}

		public void open()
		{
			// Opening asks about unsaved text first; saving never asks.
			if(confirm()) showBrowser(false);
		}

		public void save()
		{
			showBrowser(true);
		}

		private void showBrowser(bool save)
		{
			// The browser lies over the whole form until a file is chosen or it is closed.
			Form form = FindForm();
			saving = save;
			browser = new FileBrowser();
			// cfg[12] set to 1 is passed to the browser as sClick.
			browser.sClick = (cfg[12] == 1);
			browser.GotSelection += new EventHandler(browser_GotSelection);
			form.Controls.Add(browser);
			browser.BringToFront();
			if(save) browser.SaveDialog(textfile, filters);
			else browser.OpenDialog(textcwd, filters);
			browser.Bounds = form.ClientRectangle;
		}

		private void browser_GotSelection(object sender, EventArgs e)
		{
			// An empty path means the browser was closed without a choice, and the text stays as
			// it is.
			string file = browser.Close();
			if(file != ""){
				if(saving) saveFile(file);
				else openFile(file);
			}
			setFocus();
		}

		public bool confirm()
		{
			// Unchanged text closes without a question.
			if((string)textArea.Tag != "set") return true;
			// Button2 (No) is the default, as in FormTE.closeall.
			if(MessageBox.Show(Mtd.getname(textfile) + " not saved\nClose anyway?",
				"Warning",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning,
				MessageBoxDefaultButton.Button2) != DialogResult.Yes) return false;
			// After Yes the text counts as unchanged, so a later confirm does not ask again.
			textArea.Tag = "let";
			return true;
		}

		public void closeApp()
		{
			formTE().closeApp();
		}
	}
}
