using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.Linq;

namespace Custom
{
    class Mtd
    {
        [DllImport("coredll.dll")]
        private static extern int SendMessage(IntPtr hwnd , int msg , int wParam, int lParam);
        [DllImport("coredll.dll")]
        public static extern bool SipShowIM(int dwFlag);
        [DllImport("coredll.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("coredll.dll")]
        public static extern bool MoveWindow(IntPtr hwndRequestor, int x, int y, int nwidth, int nHeight, bool brepoint);
        [DllImport("coredll.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("coredll.dll")]
        public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);
        [DllImport("aygshell.dll")]
        public static extern int SHFullScreen(IntPtr hWnd , int dwState);

        // Pushy button DRAWING
        public static void DrawButton(Graphics g, int x, int y, int w, int h, string msg, bool push)
        {
            Brush brush = new SolidBrush(Color.Black); // edge color
            Font font = new Font("", 11, FontStyle.Regular);

            // The end circles are h-2 wide but h tall, and the middle rectangle is h+2 tall, so
            // the black edge reaches about two pixels below y+h.
            g.FillEllipse(brush, x, y, h-2, h - 2+2);
            g.FillEllipse(brush, x + w - h, y, h - 2, h - 2+2);
            g.FillRectangle(brush, x + h / 2, y, w - h, h+2);
            brush.Dispose();
            if (push)
                brush = new SolidBrush(Color.White); // push color
            else
            {
                // The face is drawn only when not pushed, so a pushed button shows a black edge
                // with white text on it.
                brush = new SolidBrush(Color.FromArgb(190, 200, 210)); // face color
                g.FillEllipse(brush, x + 1, y + 1, h - 7, h - 7);
                g.FillEllipse(brush, x + 1 + w - h, y + 1, h - 7, h - 7);
                // The face is inset by one pixel on the left and top and about four on the right
                // and bottom, which leaves a thicker dark edge at the lower right.
                g.FillRectangle(brush, x + 1 + h / 2, y + 1, w - 5 - h, h - 5);
                brush.Dispose();
                brush = new SolidBrush(Color.Black); // text color
            }

            // Message is single line of text
            if (!msg.Contains('\n'))
            {
                Size largetr = g.MeasureString(msg, font).ToSize();
                g.DrawString(msg, font, brush, x + w / 2 - largetr.Width / 2 - 2, y + h / 2 - largetr.Height / 2 - 3);
            }
            // Or, a second line of text is seperated with a line break adn drawn bottom to top
            else
            {
                // Only the first line break splits the text, so any later breaks stay in the
                // bottom line.
                string bttm = msg.Substring(msg.IndexOf('\n') + 1);
                msg = msg.Substring(0, msg.IndexOf('\n'));

                Size largetr = g.MeasureString(msg, font).ToSize();
                Size largetr_bttm = g.MeasureString(bttm, font).ToSize();

                // The top line ends at the vertical centre and the bottom line starts six pixels
                // above it, so the two lines overlap slightly.
                g.DrawString(msg, font, brush, x + w / 2 - largetr.Width / 2 - 2, y + h / 2 - largetr.Height);
                g.DrawString(bttm, font, brush, x + w / 2 - largetr_bttm.Width / 2 - 2, y + h / 2 - 6);
                // The brush and font are disposed only on this two-line path.
                brush.Dispose(); font.Dispose();
            }
        }

        // Bar Base-painting rgardless of size
        public static void paintBarBackground(Graphics g, int x, int w, bool shade)
        {
            // Normal
            if (!shade)
            {
                // Each band is drawn over the one before it, so the height arguments act as end
                // rows: for example, the band from 6 with height 20 is covered from row 20 down.
                g.FillRectangle(new SolidBrush(Color.White), x, 0, w, 3);
                g.FillRectangle(new SolidBrush(Color.Aquamarine), x, 3, w, 6);
                g.FillRectangle(new SolidBrush(SystemColors.Control), x, 6, w, 20);
                g.FillRectangle(new SolidBrush(Color.SkyBlue), x, 20, w, 38);
                g.FillRectangle(new SolidBrush(Color.CadetBlue), x, 38, w, 40);
            }
            // Grayed out
            else
            {
                g.FillRectangle(new SolidBrush(Color.FromArgb(205, 255, 255)), x, 0, w, 5);
                g.FillRectangle(new SolidBrush(Color.FromArgb(190, 240, 255)), x, 5, w, 10);
                g.FillRectangle(new SolidBrush(Color.FromArgb(175, 225, 255)), x, 15, w, 10);
                g.FillRectangle(new SolidBrush(Color.FromArgb(160, 210, 255)), x, 25, w, 10);
                g.FillRectangle(new SolidBrush(Color.FromArgb(145, 195, 255)), x, 35, w, 5);
            }
        }

        // Force url
        public static void setURL(WebBrowser web, string url)
        {
            if (url == "")
                return;
            url = url.Trim();

            // After a character is removed, the next one moves into slot i and is skipped, so of
            // two spaces in a row only the first is removed.
            for (int i = 0; i < url.Length; ++i)
            {
                if (url[i] == ' ')
                {
                    url = url.Remove(i, 1);
                }
            }

            if(!url.Contains("http://"))
                url = url.Insert(0, "http://");
            web.Url = new Uri(url);
        }

        // Shorten RegKey name in Form1
        public static string shortenRegKeyName(Microsoft.Win32.RegistryKey Key)
        {
            // Gives "HK" plus the sixth character of the name plus the first character after its
            // last underscore; for "HKEY_LOCAL_MACHINE\Software" this is "HKLM\Software".
            string skname = "HK";
            skname += Key.Name[5];
            skname += Key.Name[Key.Name.LastIndexOf('_') + 1];
            // For a name whose sixth character is 'U' the result is cut to three characters, so
            // "HKEY_USERS" gives "HKU".
            if (Key.Name[5] == 'U')
                skname = skname.Substring(0, 3);
            int i = Key.Name.IndexOf('\\');
            if (i > 0)
                skname += Key.Name.Substring(i);
            return skname;
        }

        // Split a string into tokens by a separator
        public static string[] tokens(string items, char separator)
        {
            // Splitting on an array of num copies of the separator gives the same tokens as
            // splitting on the separator alone; empty tokens are kept, so "a||b" gives three
            // items.
            int x = items.Length;
            int num = 0;

            for (int i = 0; i < x; ++i)
            {
                if (items[i] == separator)
                    ++num;
            }

            // With no separator the whole string is returned as a single item, including an empty
            // string.
            if (num == 0)
                return new string[] { items };

            char[] cr = new char[num];

            for (int i = 0; i < num; ++i)
            {
                cr[i] = separator;
            }

            return items.Split(cr);
        }

        // Get working directory from a filestream address
        public static string getdir(string filefullpath)
        {
            return Path.GetDirectoryName(filefullpath);
        }

        // Get the filename from a filestream address
        public static string getname(string filefullpath)
        {
            return Path.GetFileName(filefullpath);
        }

        // Launch a file streamed address, even with a wrong, nonexistent, or hidden extension, and pass arguments
        public static void launchFile(string fileFullPath, string args)
        {
            // Start
            try
            {
                // Throws when fileFullPath is empty or cannot be started; any such failure shows
                // the same message.
                Process.Start(new ProcessStartInfo(fileFullPath, args));
            }
            catch
            {
                MessageBox.Show("No application associated with selected filetype");
            }
        }

        // Show an ALMOST full version of the Open File Dialog, with initial directory (<dir>, <dir> (has '\')) and filter (format: "name string (*.ext, <other extensions with "*." format> files | ...")
        public static string openDialog(string cwd, string filter)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            if (cwd != "")
                dialog.InitialDirectory = cwd;
            if (filter != "")
                dialog.Filter = filter;
            // The dialog result is not checked, so on cancel the method returns whatever FileName
            // held, which may be the empty string.
            dialog.ShowDialog();

            return dialog.FileName;
        }

        // Show an ALMOST full version of the Save File Dialog, with initial target (<dir>, <dir, <file> (with extension))<auto dir module in Form1> and filter (format: "name string (*.ext, <other extensions with "*." format> files | ...")
        public static string saveDialog(string target, string filter)
        {
            SaveFileDialog dialog = new SaveFileDialog();

            if (target != "")
                dialog.FileName = target;
            if (filter != "")
                dialog.Filter = filter;
            dialog.ShowDialog();

            return dialog.FileName;
        }

        // Read/Write a file
        public static byte[] fileRead(string filename)
        {
            // A single Read call is trusted to fill the buffer, and files over int.MaxValue bytes
            // cannot be cast to the read length.
            FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read);
            byte[] f = new byte[fs.Length];
            fs.Read(f, 0, (int)fs.Length);
            fs.Close();

            return f;
        }
        public static void fileWrite(string filename, byte[] content)
        {
            // FileMode.Create makes the file when it is missing and truncates it otherwise.
            FileStream fs = File.Open(filename, FileMode.Create);
            fs.Write(content, 0, content.Length);
            fs.Close();
        }

        //===================================================================================
        /** Taskbar */
        //===================================================================================
        public static void EnableTaskBar(bool bEnable)
        {
            // show or hide the taskbar
            IntPtr wndTaskBar = FindWindow("HHTaskBar", null);
            if (wndTaskBar == IntPtr.Zero)
                return; // Error!
            // In ShowWindow, 1 shows the window and 0 hides it.
            ShowWindow(wndTaskBar, bEnable == true ? (int)1 : (int)0);
            EnableWindow(wndTaskBar, bEnable);
        }

        //===================================================================================
        /** Keyboard */
        //===================================================================================
        public static void MoveKeyboard(int bottom)
        {
            Rectangle scr = Screen.PrimaryScreen.Bounds;
            // Position the keyboard window to the bottom of the screen
            IntPtr sipwindow = FindWindow("SipWndClass", null);
            // The keyboard is placed as a fixed 480x160 box, centred across the screen, with its
            // bottom edge at "bottom".
            MoveWindow(sipwindow, scr.Width / 2 - 240, bottom - 160, 480, 160, false);
        }
        // Hide the keyboard visibility sip icon
        public static void HideKeyboardIcon()
        {
            Rectangle scr = Screen.PrimaryScreen.Bounds;
            IntPtr TrayWindow = FindWindow("MS_SIPBUTTON", null);
            ShowWindow(TrayWindow, 0);
            // The button is hidden and also moved to just below the screen's bottom edge.
            MoveWindow(TrayWindow, 0, scr.Height, scr.Width, 80, false);
        }
        // Restore the keyboard visibility sip icon
        public static void RestoreKeyboardIcon()
        {
            IntPtr TrayWindow = FindWindow("MS_SIPBUTTON", null);
            ShowWindow(TrayWindow, 1);
        }
  
        //===================================================================================
        /** List Management */
        //===================================================================================
        // Minify the search of an item in any array
        public static int findItem(object target, object[] list)
        {
            int length = list.Length;
            for (int j = 0; j < length; ++j)
            {
                // Uses Equals, so strings match by value; a null entry before the match throws.
                if (list[j].Equals(target))
                    return j;
            }

            return -1;
        }
        // Minify the delete function, with a bool return value to state if item was removed
        public static bool deleteItem(object target, object[] list)
        {
            int length = list.Length;
            for (int j = 0; j < length; ++j)
            {
                // Matches by reference, unlike findItem, so an equal but separate string is not
                // found.
                if (list[j] == target)
                {
                    // Later entries shift down one place and the last slot is set to null; the
                    // array keeps its length.
                    while (j < length - 1)
                    {
                        list[j] = list[j + 1];
                        j++;
                    }
                    list[j] = null;
                    return true;
                }
            }
            return false;
        }
    }
}
