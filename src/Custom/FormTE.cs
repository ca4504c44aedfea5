/*
 * Hosts up to four text documents as tabs in a bottom toolbar, with a ring-shaped command menu and
 * the input panel above them. Toolbar button 0 opens the widget menu, and buttons 1 to 4 are
 * document slots whose Tag is either an empty string (free slot) or the TextEditor shown in
 * mainPanel. The selected field names the active slot, and nearly every method reads the active
 * editor through getDocAt(selected). Slot captions are bitmaps that setName redraws and loadImages
 * pushes back into the toolbar's image list. Closing asks about unsaved documents, then stores
 * each editor's path and configuration.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.WindowsCE.Forms;
using Custom;

namespace Custom
{
	public class FormTE : System.Windows.Forms.Form
	{		
		/// <summary>
		/// Created in Initialize and added to components, so Dispose releases it with the form.
		/// </summary>
		private Microsoft.WindowsCE.Forms.InputPanel keyboard;
		private Microsoft.WindowsCE.Forms.HardwareButton HB2 = new Microsoft.WindowsCE.Forms.HardwareButton();
		private Microsoft.WindowsCE.Forms.HardwareButton HB3 = new Microsoft.WindowsCE.Forms.HardwareButton();
		/// <summary>
		/// Command ring whose six images and labels map, in order, to the cases in
		/// textWidgetActions.
		/// </summary>
		private WidgetList WidgetMenu = new WidgetList(1);
		private System.Windows.Forms.ToolBar bar = new System.Windows.Forms.ToolBar();         
		/// <summary>
		/// One caption bitmap per toolbar button; index 0 is the command button, indices 1 to 4 are
		/// the document slots.
		/// </summary>
		private System.Drawing.Image[] images = new System.Drawing.Image[5];
		private System.Windows.Forms.Panel mainPanel = new System.Windows.Forms.Panel();
		/// <summary>
		/// Active document slot, from 1 to 4; 0 would point at the command button, which never
		/// holds a document.
		/// </summary>
		public int selected = 1;
		private System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotepadWS.Properties.Resources));
		/// <summary>
		/// Path of a file to open at startup; null or empty means the first document stays
		/// untitled.
		/// </summary>
		public static string Arg = "";
		private System.ComponentModel.IContainer components = new System.ComponentModel.Container();
		
		/// <summary>
		/// Order matters: Initialize builds the toolbar, newdoc needs its buttons to store the
		/// first editor in slot 1, and openFile needs that editor to exist.
		/// </summary>
		public FormTE()
		{
			Initialize();
			newdoc();
			setName();
			if(Arg!=null && Arg!="") getDocAt(selected).openFile(Arg);

			HB2.AssociatedControl = this;
			HB3.AssociatedControl = this;
			HB2.HardwareKey = HardwareKeys.ApplicationKey2;
			HB3.HardwareKey = HardwareKeys.ApplicationKey3;
			WidgetMenu.Parent = this;
			WidgetMenu.EnterDown += new System.EventHandler(WidgetMenu_EnterDown);
			WidgetMenu.WidgetClick += new System.EventHandler(WidgetMenu_WidgetClick);
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
			base.Dispose( disposing );
		}

		private void Initialize()
		{		
			//	
			// FormTE
			// 		
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Teal;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.mainPanel);
			this.Controls.Add(this.bar);
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);			
			// Lets FormTE_KeyDown see the hardware application keys before the focused editor
			// does.
			this.KeyPreview = true;					
			this.Name = "FormTE";
			this.Text = "NotepadWS";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormTE_Closing);
			this.Resize += new System.EventHandler(this.FormTE_Resize);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormTE_KeyDown);
			//
			// keyboard	
			//
			this.keyboard = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.keyboard.Enabled = false;
			this.keyboard.EnabledChanged += new System.EventHandler(this.keyboard_EnabledChanged);
			//
			// bar
			//	
			images[0] = (System.Drawing.Image)(resources.GetObject("RectCmd"));
			images[1] = (System.Drawing.Image)(resources.GetObject("RectEmpty2"));
			images[2] = (System.Drawing.Image)(resources.GetObject("RectEmpty2"));
			images[3] = (System.Drawing.Image)(resources.GetObject("RectEmpty2"));
			images[4] = (System.Drawing.Image)(resources.GetObject("RectEmpty2"));
			bar.ImageList = new ImageList();
			bar.ImageList.ImageSize = new Size(72,36);
			for(int i = 0;i!=5;i++){
				bar.ImageList.Images.Add(images[i]);
				bar.Buttons.Add(new ToolBarButton());
				bar.Buttons[i].ImageIndex = i;
				bar.Buttons[i].Tag = "";
			}
			bar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(bar_ButtonClick);
			bar.Dock = DockStyle.Bottom;
			// The panel is also resized when the toolbar changes height, because its size depends
			// on bar.Height.
			bar.Resize += new System.EventHandler(this.FormTE_Resize);
			//
			// Widget Menu
			//
			WidgetMenu.clear();
			WidgetMenu.add((System.Drawing.Image)(resources.GetObject("RingOpen")));
			WidgetMenu.add((System.Drawing.Image)(resources.GetObject("RingShort")));
			WidgetMenu.add((System.Drawing.Image)(resources.GetObject("RingSave")));
			WidgetMenu.add((System.Drawing.Image)(resources.GetObject("RingMenu")));
			WidgetMenu.add((System.Drawing.Image)(resources.GetObject("RingAdd")));
			WidgetMenu.add((System.Drawing.Image)(resources.GetObject("RingExit")));
			WidgetMenu.addLabels("Open file|Shortcuts|Save file|Edit menu|Main menu|Close current / Exit");
			//
			// mainPanel
			//
			this.mainPanel.BackColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(255)))), ((System.Int32)(((System.Byte)(255)))), ((System.Int32)(((System.Byte)(192)))));
			this.mainPanel.Location = new System.Drawing.Point(0,0);
			this.mainPanel.Name = "mainPanel";
			// Sizes mainPanel once now, because no Resize event has fired yet.
			FormTE_Resize(this, EventArgs.Empty);
		}	

		private void FormTE_Resize(object sender, System.EventArgs e)
		{
			// The toolbar is docked at the bottom of the client area; mainPanel fills the rest.
			mainPanel.Size = new Size(ClientSize.Width, ClientSize.Height - bar.Height);
		}

		private void FormTE_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Application key 2 toggles the ring menu; when switchwl returns false, focus goes
			// back to the active editor.
			if((int)e.KeyCode == (int)HardwareKeys.ApplicationKey2){
				if(!WidgetMenu.switchwl()) getDocAt(selected).setFocus();
			}
			if((int)e.KeyCode == (int)HardwareKeys.ApplicationKey3){
				keyboard.Enabled = !keyboard.Enabled;
			}
		}

		private void keyboard_EnabledChanged(object sender, System.EventArgs e)
		{
			// When the input panel hides, the panel takes back the height above the toolbar. When it
			// shows, the panel shrinks by the keyboard height, so the caret is scrolled back into
			// view.
			if(keyboard.Enabled == false) mainPanel.Height = ClientSize.Height - bar.Height;
			else mainPanel.Height = mainPanel.Height - keyboard.Bounds.Height; 
			getDocAt(selected).textArea.ScrollToCaret();
		}
		
		/// <summary>
		/// Button 0 toggles the ring menu. Any other button hides the current editor, switches
		/// selected to the clicked slot, and either creates a new document in a free slot or shows
		/// the existing one. The current textsel value is then copied to the editor that becomes
		/// active.
		/// </summary>
		private void bar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == bar.Buttons[0]){
				if(!WidgetMenu.switchwl()) getDocAt(selected).setFocus();
			}else{			
			getDocAt(selected).Visible = false;
			string ts = getDocAt(selected).textsel;						
			selected = bar.Buttons.IndexOf(e.Button);
			if(bar.Buttons[selected].Tag is string) newdoc();
			else {
				setName();
				showDoc();
				getDocAt(selected).setFocus();
			}
			getDocAt(selected).textsel = ts;
			}
		}		

		private void WidgetMenu_EnterDown(object sender, System.EventArgs e)
		{
			textWidgetActions();
		}

		private void WidgetMenu_WidgetClick(object sender, System.EventArgs e)
		{
			textWidgetActions();
		}

		void textWidgetActions()
		{
			// The menu index is zero-based, so adding 1 makes the cases match the six labels, e.g.
			// index 2 is "Save file". Case 6 does not hide the menu before closing.
			switch(WidgetMenu.index+1){
				case 1: 
					WidgetMenu.hide();
					getDocAt(selected).open();
					break;
				case 2: // shortcuts
					WidgetMenu.hide();
					getDocAt(selected).shortcuts(true);
					break;
				case 3: 
					WidgetMenu.hide();
					getDocAt(selected).save();
					break;
				case 4: // editmenu
					WidgetMenu.hide();
					getDocAt(selected).showEditList();
					break;
				case 5: // main menu					
					WidgetMenu.hide();
					getDocAt(selected).showAddList();
					break;
				case 6: 
					closeitem();
					break;
			}
		}

		/// <summary>
		/// Sends a configuration to every open document except the active one, which the caller is
		/// expected to have already updated.
		/// </summary>
		public void ApplyCfgToAllTabs(byte[] cfg)
		{
			for(int i = 1;i<bar.Buttons.Count;i++){
				if(i!=selected) if(isDocAt(i)) getDocAt(i).receiveCfg(cfg);								
			}
		}

		private void loadImages()
		{			
			// The toolbar image list is rebuilt from the images array so that redrawn captions
			// become visible.
			bar.ImageList.Images.Clear();
			for(int i = 0;i!=5;i++){
				bar.ImageList.Images.Add(images[i]);
				bar.Buttons[i].ImageIndex = i;
			}			
		}

		/// <summary>
		/// Precondition: the slot must hold a TextEditor; for a free slot the Tag is a string and
		/// the cast throws InvalidCastException, so callers check isDocAt first.
		/// </summary>
		private TextEditor getDocAt(int tabIndex)
	    {
	        return (TextEditor) bar.Buttons[tabIndex].Tag;
	    }

		private bool isDocAt(int tabIndex)
	    {
	        return bar.Buttons[tabIndex].Tag is TextEditor;
	    }
		
		private int getDocCount()
	    {
	        int count = 0;
			for(int i = 1;i!=5;i++){
	            if (isDocAt(i)) count++;
	        }
	        return count;
	    }

		/// <summary>
		/// Returns the highest occupied slot; for example, with documents in slots 1 and 3, it
		/// returns 3, and if slot 3 is removed it returns 1.
		/// </summary>
		private int lastDocIndex()
	    {
	        int i = 4;
			while ( !isDocAt(i) && i!=0 ) i--;			  	
	        return i;
	    }

		private void newdoc()
		{
			// The editor gets its slot number as its name and is stored in the button's Tag, which
			// marks the slot as used.
			bar.Buttons[selected].Tag = new TextEditor(selected.ToString());
			getDocAt(selected).setParent(mainPanel);			
			bar.Buttons[selected].ImageIndex = selected;
			
			// A new document is given the name Untitled.txt, in the editor's working directory or
			// in \My Documents when that directory is empty.
			if(getDocAt(selected).textcwd == "") getDocAt(selected).textfile = System.IO.Path.Combine(@"\My Documents", "Untitled.txt");
			else getDocAt(selected).textfile = System.IO.Path.Combine(getDocAt(selected).textcwd, "Untitled.txt");
			setName();
			showDoc();
			Mtd.RestoreKeyboardIcon();
			getDocAt(selected).Focus();
			getDocAt(selected).setFocus();
		}

		private void deldoc()
		{
			// Closing the only remaining document closes the whole application through the editor
			// instead of leaving an empty tab bar.
			if(getDocCount() == 1) {				
				getDocAt(selected).closeApp();
				return;
			}
			string ts = getDocAt(selected).textsel;
			mainPanel.Controls.Remove(getDocAt(selected).textEditList);
			mainPanel.Controls.Remove(getDocAt(selected).textAddList);
			mainPanel.Controls.Remove(getDocAt(selected));
			getDocAt(selected).savePath();
			getDocAt(selected).saveCfg();
			getDocAt(selected).Dispose();
			
			// Setting the Tag back to an empty string frees the slot, so the next click on that
			// button creates a new document.
			bar.Buttons[selected].Tag = "";
			images[selected].Dispose();
			images[selected] = (System.Drawing.Image)(resources.GetObject("RectEmpty2"));			

			// After a deletion, the highest remaining slot becomes active, and the deleted
			// editor's textsel is passed on to it.
			selected = lastDocIndex();
			getDocAt(selected).textsel = ts;
			setName();
			showDoc();
		}

		private void showDoc()
		{
			getDocAt(selected).Visible = true;
			getDocAt(selected).BringToFront();
		}
		
		public void setName()
		{	
			// Only the active slot's bitmap is reloaded blank. Each occupied slot then gets its
			// file name, in black for the active slot and in gray otherwise, inside a border that
			// matches the 72 by 36 image size.
			images[selected].Dispose();
			images[selected] = (System.Drawing.Image)(resources.GetObject("RectEmpty2"));
			Pen rectPen = new Pen(Color.Black);
			Font rectFont = new Font("tahoma",6,FontStyle.Bold);					
			SolidBrush brush = new SolidBrush(Color.Black);
			System.Drawing.Graphics rectGfx;
			for(int i = 1;i!=5;i++){
				rectGfx = Graphics.FromImage(images[i]);
				if(isDocAt(i)){
					if(i==selected) brush.Color = Color.Black;
					else brush.Color = Color.Gray;
					rectGfx.DrawString(Mtd.getname(getDocAt(i).textfile),rectFont,brush,new Rectangle(4,8,64,20));
					rectGfx.DrawRectangle(rectPen,0,0,71,35);
				}
				rectGfx.Dispose();
			}
			rectPen.Dispose();
			rectFont.Dispose();
			brush.Dispose();
			loadImages();
			bar.Buttons[selected].ImageIndex = selected;
		}		

		private void FormTE_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing is cancelled first, so returning early after the user declines the prompt
			// keeps the form open.
			e.Cancel = true;
			if(!closeall()) return;
			if(keyboard.Enabled) keyboard.Enabled = false;
			for(int i = 1;i!=5;i++)
				if(isDocAt(i)){
					getDocAt(i).savePath();
					getDocAt(i).saveCfg();
				}
			e.Cancel = false;			
		}

		private void closeitem()
		{
			if(getDocAt(selected).confirm()) deldoc();
		}		

		/// <summary>
		/// Counts documents whose textArea Tag is "set" as unsaved. When there are any, it asks for
		/// confirmation with No as the default button and returns false if the user does not choose
		/// Yes. The form's Tag is set to "Modified" in that case.
		/// </summary>
		public bool closeall()
		{
			Tag = "";			
			int modified = 0;			
			for(int i = 1;i!=5;i++)
				if(isDocAt(i))
					if((string)getDocAt(i).textArea.Tag == "set") modified++;			
			if( modified == 0 ) return true;
			else{						  
				Tag = "Modified";
				if(MessageBox.Show(Convert.ToString(modified)+" file(s) not saved\nClose anyway?",
					"Warning",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Warning,
					MessageBoxDefaultButton.Button2)!= DialogResult.Yes) {
					Mtd.RestoreKeyboardIcon();
					return false;
				}
				return true;				
			}				
		}
	
		public void closeApp()
		{
		if(!closeall()) return;
		for(int i = 1;i!=5;i++)
			if(isDocAt(i)){
				getDocAt(i).savePath();
				getDocAt(i).saveCfg();
			}
		// Any exception thrown while exiting is ignored.
		try{
		Application.Exit();
		}catch{}
		}
	}
}
