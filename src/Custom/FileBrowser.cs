/*
 * Provides a full-screen open and save file picker built from stacked 48-pixel rows: a path label,
 * a filename row (save only), a button bar, and a scrolling list of folder and file items.
 * OpenDialog or SaveDialog sets the starting folder and filter list, then ShowDialog rebuilds
 * every child control and has the list box read the folder from disk. Clicks and keys on the items
 * and the bar become events that FileBrowser handles. A handler either changes the box's folder or
 * filter and relists it, or sets SelectedFile and raises GotSelection. The caller then calls Close
 * to take the control off its parent and read the result, which is empty when the bar's exit
 * button was used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;

namespace Custom {
	/// <summary>
	/// Only one dialog is live at a time. Each ShowDialog call clears and rebuilds all child
	/// controls from the ini fields, and the nested controls report back through the events wired
	/// there.
	/// </summary>
	public class FileBrowser : UserControl {  // browse files and select clicked item
		ComponentResourceManager resources;
		/// <summary>
		/// Raised after SelectedFile is set: a full path for a picked or saved file, or an empty
		/// string from the exit button.
		/// </summary>
		public event EventHandler GotSelection;  // when something was selected
		// output variables
		public String SelectedFile = "";  // selected file
		// dialog parameters
		FileBrowserBox box = null;  // area for files/folders
		FileBrowserBar bar = null;  	// menu buttons
		FileBrowserLabel lab = null;    // path label
		FileBrowserInput tbf = null;    // filename textbox
		String iniFile = "";  // initial file name, for save dialog
		String iniFolder = "";  // default initial folder, for open/save dialog
		String iniFilter = "";    // default initial filter
		/// <summary>
		/// Holds the filter names split from the "|"-separated ext argument. cFilter indexes into
		/// this array, and each name goes through FileBrowserBox.FormatFilter to become a search
		/// pattern.
		/// </summary>
		String[] filters = null;  // multiple filter's array
		int cFilter = 0;  // current selected filter
		CustomMenu filtermenu = null;  // file filter menu
		int dialogType; // 0 - open, 1 - save
		/// <summary>
		/// Single-click mode. ShowDialog copies it to the bar and the list box, so it must be set
		/// before OpenDialog or SaveDialog to take effect.
		/// </summary>
		public Boolean sClick;
		public FileBrowser () {		
			resources = new ComponentResourceManager(typeof(NotepadWS.Properties.Resources));
			sClick = false;
			Size = Screen.PrimaryScreen.WorkingArea.Size;
			BackColor =  Color.White;				
		}
		protected override void OnResize (EventArgs e) {
			// Before the first ShowDialog there are no children and lab and bar are still null, so
			// a resize then must do nothing.
			if (Controls.Count == 0) return;
			lab.Size = bar.Size = new Size(Width, 48);
			// The label and bar take 96 pixels at the top, and the save dialog's filename row adds
			// 48 more; the list gets what is left.
			int height = 96;
			if (tbf != null) { tbf.Size = new Size(Width, 48); height += 48; }
			if (box != null) box.Size = new Size(Width, Height - height);
		}
		public void OpenDialog (String dir, String ext) {
			iniFolder = dir; iniFilter = ext;
			// Keeps paths rooted at the separator, so "Docs" becomes "\Docs" on a system that uses
			// backslash; an empty or null dir opens at the root.
			if (iniFolder == "" || iniFolder == null) iniFolder = Path.DirectorySeparatorChar.ToString();
			else if (!iniFolder.StartsWith(Path.DirectorySeparatorChar.ToString())) iniFolder = Path.DirectorySeparatorChar + iniFolder;
			//set default folder
			if (!Directory.Exists(iniFolder)) iniFolder = "\\My Documents";
			// With no ext the only filter is "all", which FormatFilter maps to "*.*".
			if (iniFilter == "" || iniFilter == null) iniFilter = "all";
			filters = Mtd.tokens(iniFilter, '|');
			cFilter = 0;
			dialogType = 0;
			ShowDialog();
		}
		public void SaveDialog (String fileFullPath, String ext) {
			// Splits the path at its last separator: "\Docs\a.txt" gives folder "\Docs" and file
			// "a.txt", and "\a.txt" gives the root and "a.txt".
			String s = Path.DirectorySeparatorChar.ToString();
			// get initial folder name
			if (!fileFullPath.Contains(s)) iniFolder = s;
			else {
				int index = fileFullPath.LastIndexOf(s);
				if (index == 0) iniFolder = s;
				else iniFolder = fileFullPath.Substring(0, index);
				iniFile = fileFullPath.Substring(index + 1);
			}
			// save dialog has just default filter!
			if (ext == "") { iniFilter = "all"; filters = new String[] { iniFilter }; }
			else { iniFilter = ext; filters = Mtd.tokens(iniFilter, '|'); }
			cFilter = 0;

			dialogType = 1;
			ShowDialog();
		}
		void ShowDialog () {
			// Rows and list are rebuilt from iniFolder and filters[cFilter], so folder and filter
			// changes made while browsing are not carried into the next dialog.
			Controls.Clear();
			// An open dialog has no filename row, also when this browser showed a save dialog.
			tbf = null;
			// vy is the extra height of the filename row, 0 for open and 48 for save, and it
			// shifts the bar and the list down.
			int vy = 0;
			// label for current path
			lab = new FileBrowserLabel((Bitmap)resources.GetObject("FolderOpen"), iniFolder);
			Controls.Add(lab);
			lab.Location = new Point(0, 0);
			// textbox for filename 
			if (dialogType == 1) { vy = 48;
				tbf = new FileBrowserInput((Bitmap)resources.GetObject("FileSave"), iniFile, filters[cFilter]);
				// The filename row's right-hand filter area opens the same filter menu as the bar.
				tbf.FilterMenu += new EventHandler(bar_Menu);
				Controls.Add(tbf);
				tbf.Location = new Point(0, 48);
			}
			// menu
			bar = new FileBrowserBar(dialogType, (Bitmap)resources.GetObject("FolderUpper"), filters[cFilter]);
			Controls.Add(bar);
			bar.Location = new Point(0, vy + 48);
			bar.KeyDown += new KeyEventHandler(bar_KeyDown);
			bar.Exit += new EventHandler(bar_Exit);
			bar.UpOneLevel += new EventHandler(bar_Uplevel);
			bar.FilterMenu += new EventHandler(bar_Menu);
			bar.SaveFile += new EventHandler(bar_Save);
			bar.sClick = sClick;
			// browser box
			box = new FileBrowserBox(iniFolder, filters[cFilter]);
			Controls.Add(box);
			box.Size = new Size(Width, Height - (vy+96));
			box.Location = new Point(0, vy + 96);
			box.NewFolder += new EventHandler(box_NewFolder);
			box.Done += new EventHandler(box_Done);
			box.sClick = sClick;
			// show dialog
			Refresh();
			// Listing runs only after the box has been added to this control, because it ends by
			// focusing the parent's bar.
			box.ShowDialog();
		}
		/// <summary>
		/// Detaches this control and returns the last selection; the control is not disposed here.
		/// </summary>
		public String Close () {
			Parent.Controls.Remove(this);
			return SelectedFile;
		}
		void bar_Save (Object sender, EventArgs e) {
			// Joins the list's current folder, which follows any navigation, with the name typed
			// in the filename row.
			SelectedFile = Path.Combine(box.cFolder, tbf.FileName);
			GotSelection(this, EventArgs.Empty);
		}
		void bar_Exit (Object sender, EventArgs e) {
			// An empty result tells the caller the dialog was dismissed.
			SelectedFile = "";
			GotSelection(this, EventArgs.Empty);
		}
		void bar_Uplevel (Object sender, EventArgs e) {
			// Cutting at the last separator drops the last folder level, e.g. "\My
			// Documents\Notes" becomes "\My Documents"; at "\My Documents" the cut leaves "",
			// which the next line turns back into the root. A folder with no separator of this
			// system, such as the default "\My Documents" here, is cut to "" too.
			box.cFolder = box.cFolder.Substring(0, Math.Max(0, box.cFolder.LastIndexOf(Path.DirectorySeparatorChar)));
			if (box.cFolder == "" || box.cFolder == null) box.cFolder = Path.DirectorySeparatorChar.ToString();
			// Updates the path label before the parent folder is relisted.
			box_NewFolder(this, EventArgs.Empty);
			box.ShowDialog();
		}
		void bar_KeyDown (Object sender, KeyEventArgs e) {
			// Enter on the focused bar acts like its "[..]" entry and goes up one folder. Down
			// moves focus into the list, at the row last remembered by the box.
			if (e.KeyCode == Keys.Enter) bar_Uplevel(sender, EventArgs.Empty);
			if (e.KeyCode == Keys.Down) {
				if (box.Controls.Count > 0) 
					box.Controls[box.index].Focus();
			}
		}
		void bar_Menu (Object sender, EventArgs e) {
			// Toggles the menu. It opens when the menu is not among the children, including after
			// CloseFilterMenu removed it, and closes otherwise.
			if (!Controls.Contains(filtermenu)) OpenFilterMenu();
			else CloseFilterMenu();
		}
		
		void OpenFilterMenu () {
			filtermenu = new CustomMenu(); 
			filtermenu.Width = 97;
			// Lines the menu's left edge up with the clicked filter area: the right 96 pixels of
			// the filename row in a save dialog, or Width - 144 in the open dialog's bar. A y of
			// 95 puts it just under the second row.
			if (dialogType == 1) filtermenu.Location = new Point(Width - 96, 95);
			else filtermenu.Location = new Point(Width - 144, 95);
			filtermenu.Font = new Font("", 12f, FontStyle.Regular);
			filtermenu.Add(filters);
			Controls.Add(filtermenu);
			filtermenu.BringToFront();
			filtermenu.Focus();
			// Preselects the active filter.
			filtermenu.SetIndex(cFilter);
			filtermenu.GotSelection += new EventHandler(filtermenu_GotSelection);
		}		
		void CloseFilterMenu () {
			Controls.Remove(filtermenu);
			filtermenu.Dispose();
		}
		void SetFilter () {
			// Reads the chosen index before closing, since CloseFilterMenu disposes the menu.
			int index = filtermenu.Index;
			CloseFilterMenu();
			if (cFilter == index) return; // i did not change filter 
			cFilter = index;
			
			// change filename extension
			if (dialogType == 1) { tbf.ifilter = filters[cFilter];
				if (tbf.ifilter != "all") {
					// Drops the leading "*" from the pattern, so "txt" gives "*.txt" and then
					// ".txt".
					String ext = box.FormatFilter(tbf.ifilter).Substring(1);
					// Replaces any extension after the last dot: "notes.doc" is cut to "notes" and
					// then becomes "notes.txt". A name with no dot, or only a leading one, keeps
					// its whole text and gets the extension appended.
					int index2 = tbf.FileName.LastIndexOf(".");
					if (index2 > 0) tbf.tbf.Text = tbf.FileName.Substring(0, index2);
					tbf.tbf.Text += ext;
				}
				tbf.Refresh();
			}
			// The bar, the list and the filename row each keep their own copy of the filter name,
			// so all are set before the list is re-read.
			bar.ifilter = filters[cFilter];
			box.cFilter = filters[cFilter];
			box.ShowDialog();
		}
		void filtermenu_GotSelection (object sender, EventArgs e) {
			SetFilter();
		}
		void box_NewFolder (object sender, EventArgs e) {
			lab.itext = box.cFolder;
			lab.Refresh();
		}
		void box_Done (object sender, EventArgs e) {
			// SelectedItem holds the full path joined by the list. In a save dialog bar_Save later
			// rebuilds SelectedFile from the folder and the row's text, so this value only lasts
			// until then.
			SelectedFile = box.SelectedItem;
			if (dialogType == 1) // if it's a save dialog, i have to edit the tbf textbox, not call the event
				tbf.tbf.Text = SelectedFile.Substring(SelectedFile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
			else GotSelection(this, EventArgs.Empty);
		}


		/// <summary>
		/// Shows a scrolling list with one row per entry, subfolders first and then files, each
		/// group sorted. A Controls index therefore maps straight onto those two lists.
		/// </summary>
		public class FileBrowserBox : UserControl { 
			public event EventHandler NewFolder;
			public event EventHandler Done;
			/// <summary>
			/// count equals the number of rows built by the last ShowDialog, and index is the
			/// selected row in Controls order.
			/// </summary>
			public int count = 0;  // how many items in the list
			public int index = 0;  // selected item
			public String SelectedItem = "";
			public String cFolder = "";
			public String cFilter = "";
			public Boolean sClick = false;
			ComponentResourceManager resources = new ComponentResourceManager(typeof(NotepadWS.Properties.Resources));
			List<String> files, subfolders;  // list of files and subfolders
			Bitmap icofolder, icofile;
			public FileBrowserBox (String dir, String ext) {
			   this.cFolder = dir; this.cFilter = ext;
			   Initialize();
			}
			void Initialize () {
				icofolder = (Bitmap)resources.GetObject("FolderClose");
				icofile = (Bitmap)resources.GetObject("FileGeneric");
				// Sized to the working area less the top two rows; FileBrowser.ShowDialog resets
				// the size to match its own layout.
				Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height - 96);
				AutoScroll = true;
				BackColor =  Color.White;
			}
		   public void ShowDialog () {
				// The old items are disposed as they go, so rebuilding the list leaks no windows.
				for (int i = Controls.Count - 1; i >= 0; --i) Controls[i].Dispose();
				Controls.Clear();
				if (subfolders != null) subfolders.Clear();
				if (files != null) files.Clear();
				// get folders
				String[] folders = Directory.GetDirectories(cFolder);
				for (int i = 0; i < folders.Length; ++i) { 
					folders[i] = folders[i].Substring(folders[i].LastIndexOf(Path.DirectorySeparatorChar)+1); 
				}
				subfolders = folders.ToList();
				subfolders.Sort();
				// get files
				String[] fil = Directory.GetFiles(cFolder, FormatFilter(cFilter));
				for (int i = 0; i < fil.Length; ++i) { 
					fil[i] = fil[i].Substring(fil[i].LastIndexOf(Path.DirectorySeparatorChar)+1); 
				}
				files = fil.ToList();
				files.Sort();
				// create items
				count = 0;
				for (int i = 0; i < subfolders.Count; ++i) SetupItem(icofolder, subfolders[i]);
				for (int i = 0; i < files.Count; ++i) SetupItem(icofile, files[i]);
				// Selection restarts at the first row. ShowDialog may only run once the box sits
				// inside a FileBrowser, because it ends by casting Parent to one and focusing its
				// bar.
				index = 0;
				((FileBrowser)Parent).bar.Focus();
		   }
		   void SetupItem (Image icon, String text) {
				Controls.Add(new FileBrowserItem(icon, text));
				// Controls[count] is the row just added, which holds because Controls was cleared
				// before the rows were built; rows stack 48 pixels apart.
				Controls[count].Location = new Point(0, 48 * count);
				Controls[count].KeyDown += new KeyEventHandler(Item_KeyDown);
				// The single-click flag reaches each row through Tag, which
				// FileBrowserItem.OnMouseDown reads as a bool.
				Controls[count].Tag = sClick;
				((FileBrowserItem)Controls[count]).NewIndex += new EventHandler(Item_NewIndex);
				((FileBrowserItem)Controls[count]).ItemSelected += new EventHandler(Item_ItemSelected);
				++count;
		   }
		   /// <summary>
		   /// Maps a filter name to a search pattern. Any unknown name is returned unchanged, so a
		   /// raw pattern such as "*.cs" also works as a filter.
		   /// </summary>
		   public String FormatFilter (String filter) {
			   if (filter == "all") return "*.*";
			   else if (filter == "java") return "*.java";
			   else if (filter == "exe") return "*.exe";
			   else if (filter == "exec") return "*.exe";
			   else if (filter == "txt") return "*.txt";
			   else if (filter == "text") return "*.txt";
			   else if (filter == "doc") return "*.doc";
			   else if (filter == "log") return "*.log";
			   else if (filter == "html") return "*.html";
			   else if (filter == "xml") return "*.xml";
			   else if (filter == "bmp") return "*.bmp";
			   else if (filter == "jpg") return "*.jpg";
			   else if (filter == "gif") return "*.gif";
			   else if (filter == "png") return "*.png";
			   else if (filter == "tracks") return "*.ltf";
			   else if (filter == "POIs") return "*.lpf";
			   else return filter;
		   }
			void Item_ItemSelected (object sender, EventArgs e) {
				// With 3 subfolders and 2 files, index 0 to 2 opens a folder, and index 4 picks
				// files[1].
				if (index < subfolders.Count) { // subfolder
					SelectedItem = subfolders[index];				
					// Entering a folder updates the path label through NewFolder, then relists.
					cFolder = Path.Combine(cFolder, SelectedItem);
					NewFolder(this, EventArgs.Empty);
					ShowDialog();
				} else { // file
					SelectedItem = files[index - subfolders.Count];
					SelectedItem = Path.Combine(cFolder, SelectedItem);
					// got file selected!!						
					Done(this, EventArgs.Empty);
				}
			}
			void Item_NewIndex (object sender, EventArgs e) {
				// A mouse selection sets index from the row's position, keeping it in step with
				// keyboard moves.
				index = Controls.IndexOf((Control)sender);
			}
			void Item_KeyDown (Object sender, KeyEventArgs e) {
				// Enter selects the row at index, the one last focused or clicked, rather than the
				// sender. Up from the first row leaves the list for the bar, and Down stops at the
				// last row.
				if (e.KeyCode == Keys.Enter) { Item_ItemSelected(this, EventArgs.Empty); } 
				else if (e.KeyCode == Keys.Up && index == 0) { ((FileBrowser)Parent).bar.Focus(); }
				else if (e.KeyCode == Keys.Up && index > 0) { --index; Controls[index].Focus(); } 
				else if (e.KeyCode == Keys.Down && index < count - 1) { ++index; Controls[index].Focus(); }
			}

		}
		public class FileBrowserItem : UserControl { // a line in the file/folder list
			public event EventHandler NewIndex;
			public event EventHandler ItemSelected;
			public Boolean sClick;  // single/double click to open files
			Image iicon = null;
			String itext = null;
			Pen pen = null;
			Color bkcolor;
			public FileBrowserItem (Image icon, String text) {
				iicon = icon;
				itext = text;
				// Tag stands for single-click mode and starts false; FileBrowserBox sets it after
				// construction.
				Tag = false;
				int labelWidth;
				using (Graphics g = CreateGraphics())
				using (Font f = new Font("",12f,FontStyle.Regular))
					labelWidth = (int)g.MeasureString(text, f).Width;
				// The width covers the 56-pixel icon column plus the measured label, so the box's
				// AutoScroll can reach wide names.
				Size = new  Size(60 + labelWidth, 48);
				SetStyle(0);
			}
			public void SetStyle (int style) {
				// bkcolor remembers the style's back color so OnLostFocus can restore it after the
				// focus highlight.
				if (style == 0) { pen = new Pen(Color.Lavender); BackColor = bkcolor = Color.White; }
				if (style == 1) { pen = new Pen(Color.Black); BackColor = bkcolor = Color.Beige; }
			}
			protected override void OnPaint (PaintEventArgs e) { // draw label
				if (iicon != null) e.Graphics.DrawImage(iicon, 0, 0);
				using (Font f = new Font("",12f,FontStyle.Regular))
				using (SolidBrush b = new SolidBrush(Color.Black))
					e.Graphics.DrawString(itext, f, b, 56f, 0f);
				// Draws a separator line on the row's bottom pixel.
				e.Graphics.DrawLine(pen, 0, 47, Screen.PrimaryScreen.WorkingArea.Width, 47);
			}
			protected override void OnGotFocus (EventArgs e) {
				BackColor = Color.Lavender;
			}
			protected override void OnLostFocus (EventArgs e) {
				BackColor = bkcolor;
			}
			protected override bool IsInputKey (Keys keyData) {
				// Without this, Up and Down would be handled as navigation keys and never reach
				// the box's KeyDown handler.
				return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
			}
			protected override void OnMouseDown (MouseEventArgs e) {
				// In single-click mode a press opens the row at once. Otherwise it only focuses
				// the row and reports the new index, and opening waits for a double click.
				if ((bool)Tag) OnDoubleClick(e);
				else { Focus(); NewIndex(this, EventArgs.Empty);}
			}
			protected override void OnDoubleClick (EventArgs e) {
				// NewIndex goes first, so the box's index points at this row before ItemSelected
				// reads it.
				Focus(); NewIndex(this, EventArgs.Empty);
				Parent.Refresh();
				ItemSelected(this, EventArgs.Empty);
			}		   
		}
		public class FileBrowserBar : UserControl { // a line with menu buttons
			/// <summary>
			/// FileBrowser.ShowDialog wires all four. SaveFile only fires in a save dialog, and
			/// FilterMenu only in an open dialog.
			/// </summary>
			public event EventHandler Exit, UpOneLevel, FilterMenu, SaveFile;
			public String ifilter;  // current filter
			Image iicon = null;  // icon for this item
			/// <summary>
			/// Holds 0 for an open dialog and 1 for save, as in FileBrowser.dialogType.
			/// </summary>
			int dtype;
			public Boolean sClick;
			Pen pen;
			public FileBrowserBar (int dialogType, Image icon, String filter) {
				pen = new Pen(Color.Black);
				sClick = false;
				dtype = dialogType;
				iicon = icon;
				ifilter = filter;
				Tag = false;
				Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, 48);
				BackColor = Color.Beige;
			}
			protected override void OnPaint (PaintEventArgs e) {
				if (iicon != null) e.Graphics.DrawImage(iicon, 0, 0);
				Font f = new Font("",12f,FontStyle.Regular), bold = new Font("",12f,FontStyle.Bold);
				SolidBrush b = new SolidBrush(Color.Black);
				// open dialog
				e.Graphics.DrawString("[..]", f, b, 56f, 0f);
				b.Color = Color.BlanchedAlmond;
				// The right 144 pixels form two buttons: the filter name or "save" between Width -
				// 144 and Width - 48, and "x" in the last 48.
				e.Graphics.FillRectangle(b, Width - 143, 0, Width - 2, 46);
				e.Graphics.DrawLine(pen, Width - 144, 0, Width - 144, 47);
				e.Graphics.DrawLine(pen, Width - 48, 0, Width - 48, 47);
				e.Graphics.DrawLine(pen, Width - 1, 0, Width - 1, Height - 1);
				e.Graphics.DrawLine(pen, 0, 47, Width, 47);		
				b.Color = Color.Red;
				e.Graphics.DrawString("x", bold, b, Width - 32, 0f);
				if (dtype == 1)  // save dialog
					e.Graphics.DrawString("save", f, b, Width - 130, 2f);
				else { // open dialog
					b.Color = Color.Blue;
					// Centres the filter name on x = Width - 96, the middle of its 96-pixel
					// button.
					e.Graphics.DrawString(ifilter, f, b, (float)(Width - 96 - (int)e.Graphics.MeasureString(ifilter,f).Width/2), 2f);
				}
				f.Dispose(); bold.Dispose(); b.Dispose();
			}
			protected override void OnGotFocus (EventArgs e) { BackColor = Color.Lavender; }
			protected override void OnLostFocus (EventArgs e) { BackColor = Color.Beige; }
			protected override bool IsInputKey (Keys keyData) { return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData); }
			protected override void OnMouseDown (MouseEventArgs e) {
				// With a Width of 480, x over 432 exits, x over 336 saves or opens the filter
				// menu, and the rest is the "[..]" area.
				if (e.X > Width - 48) Exit(this, EventArgs.Empty);
				else if (e.X > Width - 144 && dtype == 1) SaveFile(this, EventArgs.Empty);
				else if (e.X > Width - 144 && dtype == 0) FilterMenu(this, EventArgs.Empty);
				else if (sClick) OnDoubleClick(e); // sClick = 1 single click open files
				else Focus(); // sClick = 0, double click open files
			}
			protected override void OnDoubleClick (EventArgs e) {
				// has to be in the left part of the menu
				if (MousePosition.X < Width - 144) UpOneLevel(this, EventArgs.Empty);	
			}
		}
		public class FileBrowserLabel : UserControl { // first line with current path
			/// <summary>
			/// FileBrowser updates this when the list's folder changes, then refreshes the label to
			/// redraw it.
			/// </summary>
			public String itext;
			Image iicon = null;
			public FileBrowserLabel (Image icon, String cFolder) {
				iicon = icon;
				itext = cFolder;
				Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, 48);
				BackColor =  Color.Khaki;
			}
			protected override void OnPaint (PaintEventArgs e) {
				if (iicon != null) e.Graphics.DrawImage(iicon, 0, 0);
				using (Font f = new Font("",12f,FontStyle.Regular))
				using (SolidBrush b = new SolidBrush(Color.Black))
					e.Graphics.DrawString(itext, f, b, 56f, 0f);
				using (Pen p = new Pen(Color.Black))
					e.Graphics.DrawRectangle(p, 0, 0, Width - 1, 47);
			}
		}		
		public class FileBrowserInput : UserControl { // filename textbox
			public event EventHandler FilterMenu;
			public String FileName = "";
			public String ifilter;
			public TextBox tbf = null;
			Image iicon = null;
			Pen pen;
			public FileBrowserInput (Image icon, String filename, String filter) {
				pen = new Pen(Color.Black);
				FileName = filename;
				ifilter = filter;
				// A null or empty name starts as "Untitled.txt".
				if (FileName == null || FileName == "") FileName = "Untitled.txt";
				iicon = icon;
				Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, 48);
				BackColor =  Color.Beige;
				tbf = new TextBox();
				// Leaves 52 pixels for the icon on the left and the 96-pixel filter area on the
				// right.
				tbf.Size = new Size(Width - 53 - 96, 48);
				tbf.Location = new Point(52, 0);
				tbf.BackColor = Color.Beige;
				tbf.BorderStyle = BorderStyle.None;
				tbf.Font = new Font("",12f,FontStyle.Regular);
				tbf.Text = FileName;
				tbf.TextChanged += new EventHandler(tbf_TextChanged);
				Controls.Add(tbf);
			}
			void tbf_TextChanged (object sender, EventArgs e) {
				// Keeps FileName in step with edits, including text set by FileBrowser.SetFilter
				// and box_Done.
				FileName = tbf.Text;
			}
			protected override void OnPaint (PaintEventArgs e) {
				if (iicon != null) e.Graphics.DrawImage(iicon, 0, 0);
				using (SolidBrush b = new SolidBrush(Color.BlanchedAlmond))
				using (Font f = new Font("",12f,FontStyle.Regular)) {
					e.Graphics.FillRectangle(b, Width - 95, 0, Width - 2, 46);
					e.Graphics.DrawLine(pen, Width - 96, 0, Width - 96, 47);
					b.Color = Color.Blue;
					// Centres the filter name on x = Width - 50, inside the right-hand 96-pixel
					// area.
					e.Graphics.DrawString(ifilter, f, b, 
						(float)(Width - 50 - (int)e.Graphics.MeasureString(ifilter,f).Width/2), 2f);
				}
				e.Graphics.DrawLine(pen, 0, 47, Width - 1, 47);
				e.Graphics.DrawLine(pen, Width - 1, 0, Width - 1, 47);
			}
			protected override void OnMouseDown (MouseEventArgs e) {
				// Clicks in the right 96 pixels open the filter menu; the text box takes clicks on
				// the rest.
				if (e.X > Width - 96) FilterMenu(this, EventArgs.Empty);
			}
		}
   }
}
