/*
 * Shows a panel over a text editor tab where the user edits that tab's startup settings, which are
 * kept in a byte array. The constructor takes a snapshot of the editor's current toolbar, font and
 * colour state. It then builds checkboxes, a start-folder box and a dictionary combo box from the
 * saved values. OnPaint draws the Apply and Cancel buttons, and the mouse handlers hit-test them
 * by coordinates. Apply checks the start folder, copies the chosen values into cfg and writes the
 * per-tab files before closing; Cancel only closes. Both paths raise BoxClosed and then dispose
 * the panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace Custom
{
    public class SettingsBox: Panel
    {
        public SettingsBox(TextEditor tEditor)
        {
            BackColor = Color.FromArgb(0,64,128);

            // Size must be set before the wset and cset lines below, because those read this.Width
            // rather than the editor's width.
            Size = tEditor.Size;
            Location = new Point(0,0);
            idTab = tEditor.idTab;
            cfg = tEditor.cfg;
            // cfgTmp holds what the editor shows right now, while cfg holds what was saved. The
            // Apply path copies from cfgTmp only for the groups whose checkbox is ticked.
            cfgTmp = GetTempCfg(tEditor);

            //Create settings checkboxes
            tset = new CheckBox();
            tset.Size = new System.Drawing.Size(tEditor.Width,40);
            // Rows start at y=40, below the 36-pixel title strip drawn in OnPaint. Each row is 40
            // high with a 2-pixel gap, so fset sits at 82, wset at 124 and cset at 166.
            tset.Location = new System.Drawing.Point(10,40);
            tset.BackColor = Color.FromArgb(0,64,128);
            tset.ForeColor = Color.FromArgb(255,255,192);
            tset.Text = "memorize last "+"Toolbars"+" configuration";
            // Bytes 9 to 12 of cfg are the four on/off flags shown by these checkboxes; only the
            // value 1 counts as checked.
            tset.Checked = (cfg[9]==1);

            fset = new CheckBox();
            fset.Size = new System.Drawing.Size(tEditor.Width,40);
            fset.Location = new System.Drawing.Point(10,tset.Bottom+2);
            fset.BackColor = Color.FromArgb(0,64,128);
            fset.ForeColor = Color.FromArgb(255,255,192);
            fset.Text = "memorize last "+"Font"+" configuration";
            fset.Checked = (cfg[10]==1);

            wset = new CheckBox();
            wset.Size = new System.Drawing.Size(this.Width,40);
            wset.Location = new System.Drawing.Point(10,fset.Bottom+2);
            wset.BackColor = Color.FromArgb(0,64,128);
            wset.ForeColor = Color.FromArgb(255,255,192);
            wset.Text = "auto word wrap at startup";
            wset.Checked = (cfg[11]==1);

            cset = new CheckBox();
            cset.Size = new System.Drawing.Size(this.Width,40);
            cset.Location = new System.Drawing.Point(10,wset.Bottom+2);
            cset.BackColor = Color.FromArgb(0,64,128);
            cset.ForeColor = Color.FromArgb(255,255,192);
            cset.Text = "single click action in file's dialogs";
            cset.Checked = (cfg[12]==1);

            //Set dictionary file startup field
		    sfld = new TextBox();
		    sfld.Size = new System.Drawing.Size(315,40);
		    sfld.Location = new System.Drawing.Point(10,cset.Bottom+10);
            sfld.Multiline = false;
		    sfld.BackColor = System.Drawing.SystemColors.Control;
		    // The tab id is part of the file name, so tab 2 reads its folder from a file ending in
		    // T2.fld.
		    string pth = @"\My Documents\SylaLor\NotepadWS.T"+idTab+".fld";
		    // The saved folder is only loaded when flag 13 is set and the file exists; otherwise
		    // the box stays empty.
		    if(cfg[13]==1)
		        if(File.Exists(pth))
		        {
		            StreamReader sr = new StreamReader(pth);
		            // Only the first line of the file is used as the folder path.
		            sfld.Text = sr.ReadLine();
		            sr.Close();
		        }

            //Set default language dictionaries
		    dset = new ComboBox();
		    dset.Size = new System.Drawing.Size(250,40);
		    dset.Location = new System.Drawing.Point(10,sfld.Bottom+12);
		    dset.BackColor = System.Drawing.SystemColors.Control;
		    dset.Items.Add("English - Italian");
		    dset.Items.Add("English - French");
		    dset.Items.Add("English - Spanish");
		    dset.Items.Add("English - German");
		    dset.Items.Add("English - Russian");
		    dset.Items.Add("English - Polish");
		    dset.Items.Add("English - Turkish");
		    dset.Items.Add("English - Arabic");
		    dset.Items.Add("English - Japanese");
		    dset.Items.Add("English - Chinese");
		    dset.Items.Add("English - Korean");
		    dset.Items.Add("English - Portuguese");
		    dset.Items.Add("English - Greek");
		    dset.Items.Add("English - Czech");
		    dset.Items.Add("English - Romanian");
        	// cfg[14] indexes the 15 entries above, so it must be between 0 and 14. Any other
        	// value makes the SelectedIndex setter throw.
        	dset.SelectedIndex = cfg[14];
        	
        	//'Apply' and 'Cancel' box controls
            aall = new CheckBox();
            aall.Size = new Size(210,40);
            aall.Location = new Point(10,dset.Bottom+12);
            aall.BackColor = Color.FromArgb(0,64,128);
            aall.ForeColor = Color.FromArgb(255,255,192);
            aall.Text = "apply to all tabs";
            aall.Checked = false;
            
            //Display the settings box to user
            this.Controls.Add(tset);                
            this.Controls.Add(fset);                
            this.Controls.Add(wset);
            this.Controls.Add(cset);
            this.Controls.Add(sfld);
            this.Controls.Add(dset);
            this.Controls.Add(aall);
            
            // The Apply and Cancel buttons are not controls, so pressing them is handled through
            // the panel's own mouse events.
            MouseDown += new MouseEventHandler(SettingsBox_MouseDown);
            MouseUp += new MouseEventHandler(SettingsBox_MouseUp);
        }
        
        //Evento gestore dell'evento | Event and its delegate
        public event stEventHandler BoxClosed
        {
            // The custom accessors route subscriptions onto the private delegate field, which
            // removeSettingsPanel invokes directly.
            add { boxClosedHandler += value; }
            remove { boxClosedHandler -= value; }
        }
        stEventHandler boxClosedHandler;
        
        private byte[] cfg;
        private byte[] cfgTmp;
        private CheckBox tset;
        private CheckBox fset;
        private CheckBox wset;
        private CheckBox cset;
        private CheckBox aall;
        private ComboBox dset;
        private TextBox sfld;
        private string idTab;
        
        /// <summary>
        /// Maps the ten named colours to 0 to 9 and any other colour to 10.
        /// </summary>
        public static byte ColorToIndex(Color color)
        {
            if(color == Color.Black)        return 0;
            else if(color == Color.Blue)    return 1;
            else if(color == Color.Brown)   return 2;
            else if(color == Color.Red)     return 3;
            else if(color == Color.Green)   return 4;
            else if(color == Color.Cyan)    return 5;
            else if(color == Color.Purple)  return 6;
            else if(color == Color.Orange)  return 7;
            else if(color == Color.Yellow)  return 8;
            else if(color == Color.Gray)    return 9;
            else                            return 10;
        }

        /// <summary>
        /// Inverse of ColorToIndex for 0 to 9; 10 and above give White. A colour outside the list
        /// therefore comes back as White after a save and reload.
        /// </summary>
        public static Color IndexToColor(byte index)
        {
            if(index == 0) return Color.Black;
            else if(index == 1) return Color.Blue;
            else if(index == 2) return Color.Brown;
            else if(index == 3) return Color.Red;
            else if(index == 4) return Color.Green;
            else if(index == 5) return Color.Cyan;
            else if(index == 6) return Color.Purple;
            else if(index == 7) return Color.Orange;
            else if(index == 8) return Color.Yellow;
            else if(index == 9) return Color.Gray;
            else                return Color.White;
        }
 		
 		private byte[] GetTempCfg(TextEditor tEditor)
        {
            // Clone gives a separate array, so filling in the snapshot leaves the editor's cfg
            // untouched until Apply.
            byte[] tCfg = (byte[])tEditor.cfg.Clone();
 			
 			//Controlla se gli elementi aggiuntivi sono attivi adesso
            if((string)tEditor.textFindBar.Tag == "set")	tCfg[0] = 1;
            else	tCfg[0] = 0;
            
            if((string)tEditor.textUserBar.Tag == "set")	tCfg[1] = 1;
            else	tCfg[1] = 0;
            
            if((string)tEditor.textStatBar.Tag == "set")	tCfg[2] = 1;
            else	tCfg[2] = 0;
            
            if((string)tEditor.textLabel.Tag == "set")		tCfg[3] = 1;
            else	tCfg[3] = 0;
            
            // The cast truncates the point size, so 10.5 is stored as 10. Byte 4 is not touched
            // here or in saveSettings.
            tCfg[5] = (byte)(tEditor.textArea.Font.Size);	//Dimensione carattere
            tCfg[6] = (byte)(tEditor.textArea.Font.Style); //Stile carattere
            tCfg[7] = ColorToIndex(tEditor.textArea.ForeColor); //Colore carattere (games like)
            tCfg[8] = ColorToIndex(tEditor.textArea.BackColor); //Colore sfondo testo (games like)
            
            return tCfg;
 		}
        
        protected override void OnPaint(PaintEventArgs e)
        {
            if(tset == null) return; //Corregge il Paint dopo il Dispose().
            //Bordo
            using(SolidBrush b = new SolidBrush(Color.FromArgb(0,48,96)))
            {
                // Title strip across the top 36 pixels; the first checkbox starts just below it.
                e.Graphics.FillRectangle(b,0,0,Width,36);
                b.Color = tset.ForeColor;
                e.Graphics.DrawString(" [ TAB"+idTab+" ]  NotepadWS 2.7"+" - SylaLor 2010",tset.Font,b,0,0);
                e.Graphics.DrawString("start folder",tset.Font,b,sfld.Right+8,sfld.Top+4);
                e.Graphics.DrawString("dictionary startup",tset.Font,b,dset.Right+8,dset.Top+4);
            }
		    
		    //Pulsanti di azione
            Mtd.DrawButton(e.Graphics,240,dset.Bottom+12,110,45,"Apply",false);
            Mtd.DrawButton(e.Graphics,355,dset.Bottom+12,110,45,"Cancel",false);
        }
        
        void SettingsBox_MouseDown(object sender, MouseEventArgs e)
        {
            if(tset == null) return; //Corregge il Paint dopo il Dispose().
            // Presses outside the button row are ignored, and so are presses in the 5-pixel gap
            // between the buttons.
            if(e.Y < dset.Bottom+12 || e.Y > dset.Bottom+12+45) return;
            
            using(Graphics g = CreateGraphics())
            {
                if(e.X > 240 && e.X < 240+110)
                    Mtd.DrawButton(g,240,dset.Bottom+12,110,45,"Apply",true);
                if(e.X > 355 && e.X < 355+110)
                    Mtd.DrawButton(g,355,dset.Bottom+12,110,45,"Cancel",true);
            }
        }

        void SettingsBox_MouseUp(object sender, MouseEventArgs e)
        {
            if(tset == null) return; //Corregge il Paint dopo il Dispose().
            // Refresh runs before the hit test, so the button is redrawn unpressed even when the
            // release lands outside it.
            Refresh();
            if(e.Y < dset.Bottom+12 || e.Y > dset.Bottom+12+45) return;
            
            if(e.X > 240 && e.X < 240+110)
                saveSettings();
            
            if(e.X > 355 && e.X < 355+110)
                removeSettingsPanel(true);
        }
        
        private void saveSettings()
        {
		    string dir = @"\My Documents\SylaLor";
	        //-> Crea la directory che conterrà il file con le impostazioni
		    if(!Directory.Exists(dir))
		        Directory.CreateDirectory(dir);

            // The start folder is handled first because an invalid folder returns early. In that
            // case cfg is left unchanged and the panel stays open.
            if(sfld.Text == "")
                //Se lasciato vuoto, la cartella di partenza sarà quella del file aperto
                cfg[13] = 0;
            else
            {
                //Inserisce lo slash davanti al path impostato
                if(!sfld.Text.StartsWith(Path.DirectorySeparatorChar.ToString()))
                    sfld.Text = Path.DirectorySeparatorChar+sfld.Text;
                //Controlla l'effettivo esistere della cartella, se specificato
                if(!Directory.Exists(sfld.Text))
                {
                    MessageBox.Show("Start folder does not exists!"+"\n\n"+"Enter a valid folder or leave blank to have the folder of last file used as default.");
                    Mtd.RestoreKeyboardIcon();
                    return;
                }
                //Se tutto ok
                cfg[13] = 1;
                // The folder file is written as soon as the folder passes the check, before the
                // rest of cfg is filled in.
                fldToFile(aall.Checked);
            }

            //Toolbars
            if(tset.Checked==false) cfg[9] = 0;
            else    //Altrimenti ha senso ciò che viene salvato, cioè checked e valore 1.
            {
                // With the toolbar flag set, the current bar visibility from the snapshot replaces
                // the saved bytes 0 to 3. With the flag cleared, those bytes keep their old
                // values.
                cfg[9] = 1;
                cfg[0] = cfgTmp[0];
                cfg[1] = cfgTmp[1];
                cfg[2] = cfgTmp[2];
                cfg[3] = cfgTmp[3];
            }
            //Font
            if(fset.Checked==false) cfg[10] = 0;
            else
            {
                // Same pattern for font size, style, text colour and background colour in bytes 5
                // to 8.
                cfg[10] = 1;
                cfg[5] = cfgTmp[5];
                cfg[6] = cfgTmp[6];
                cfg[7] = cfgTmp[7];
                cfg[8] = cfgTmp[8];
            }
            //Wrap
            if(wset.Checked==false) cfg[11] = 0;
            else    cfg[11] = 1;
            //Single click
            if(cset.Checked==false) cfg[12] = 0;
            else    cfg[12] = 1;
            //Startup language
            cfg[14] = (byte)(dset.SelectedIndex);
            //Apply to all tabs
            if(aall.Checked==false) cfg[15] = 0;
            else    cfg[15] = 1;

            //Salva la configurazione dei settaggi
            cfgToFile(aall.Checked);
            // Passing false tells the BoxClosed subscribers that the settings were applied.
            this.removeSettingsPanel(false);
        }
        
        //-> Cancella il pannello aperto.
        private void removeSettingsPanel(bool cancel)
        {
            // The panel leaves its parent before the event is raised and is disposed afterwards,
            // so aall can still be read for the event arguments.
            Parent.Controls.Remove(this);
            //-> Chiama l'evento a TextEditor per l'avvenuta chiusura della Settings Box.
            boxClosedHandler(this, new stEventArgs(cfg,aall.Checked,cancel));
            this.Dispose();
        }
        
        private void cfgToFile(bool ApplyToAllTabs)
        {
            string pt = @"\My Documents\SylaLor\NotepadWS.T";
            
            if(!ApplyToAllTabs)
            {
                // Writes only this tab's file, e.g. T3.cfg for tab "3".
                Mtd.fileWrite(pt+idTab+".cfg",cfg);
            }
            else
            {
                //Il file di settaggi viene scritto nei tabs (settings)
                for(int i=1; i<=4; i++)
                    Mtd.fileWrite(pt+i+".cfg",cfg);
            }
        }
        
        private void fldToFile(bool ApplyToAllTabs)
        {
            string pt = @"\My Documents\SylaLor\NotepadWS.T";
            StreamWriter sw;
            
            if(!ApplyToAllTabs)
            {
                // Passing false overwrites the file, so it only ever holds the latest folder,
                // which the constructor reads back as its first line.
                sw = new StreamWriter(pt+idTab+".fld",false);
                sw.Write(sfld.Text);
                sw.Close();
            }
            else
            {
                //Il file di settaggi viene scritto nei tabs (settings)
                for(int i=1; i<=4; i++)
                {
                    // Writes the same folder to the files for tabs 1 to 4, matching the loop in
                    // cfgToFile.
                    sw = new StreamWriter(pt+i+".fld",false);
                    sw.Write(sfld.Text);
                    sw.Close();
                }
            }
        }
    }
}
