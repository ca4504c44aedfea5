using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Custom;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts FormTE as Program.Main does, on this machine's display, and drives it through the
/// controls' own event methods. Deletes the tab files before and after each test.
/// </summary>
public abstract class Ui : IDisposable
{
    protected const string SylaLor = @"\My Documents\SylaLor";
    protected readonly string Temp;
    FormTE form;

    protected Ui()
    {
        CleanTabFiles();
        Directory.CreateDirectory(@"\My Documents");   // the device's documents folder
        Temp = Path.Combine(Path.GetTempPath(), "npws-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Temp);
    }

    public void Dispose()
    {
        if (form != null && !form.IsDisposed) form.Dispose();
        CleanTabFiles();
        Directory.Delete(Temp, true);
    }

    static void CleanTabFiles()
    {
        if (Directory.Exists(SylaLor))
            foreach (string f in Directory.GetFiles(SylaLor, "NotepadWS.T*")) File.Delete(f);
    }

    // The device's VGA screen: 480 wide, as the bars and dialogs are laid out for.
    protected FormTE Start(string arg = "")
    {
        if (form != null && !form.IsDisposed) form.Dispose();
        FormTE.Arg = arg;
        form = new FormTE();
        form.StartPosition = FormStartPosition.Manual;
        form.Location = Point.Empty;
        form.ClientSize = new Size(480, 600);
        form.Show();
        Application.DoEvents();
        return form;
    }

    protected string Write(string name, string text)
    {
        string path = Path.Combine(Temp, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    protected static T Get<T>(object o, string name)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new MissingFieldException(name);
    }

    protected static void Call(object o, string method, params object[] args)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (m != null) { m.Invoke(o, args); Application.DoEvents(); return; }
        }
        throw new MissingMethodException(method);
    }

    /// <summary>
    /// Sends a key down as the message loop does: to the focused control in c (c takes the focus
    /// when nothing in it has it), to its PreProcessMessage and, unless that took the key as a
    /// dialog key, to its window procedure.
    /// </summary>
    protected static void Key(Control c, Keys key)
    {
        Control target = Focused(c);
        if (target == null) { c.Focus(); Application.DoEvents(); target = Focused(c) ?? c; }
        Message m = Message.Create(target.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero);   // WM_KEYDOWN
        if (!target.PreProcessMessage(ref m)) Call(target, "WndProc", m);
        Application.DoEvents();
    }

    static Control Focused(Control c)
    {
        if (c.Focused) return c;
        foreach (Control child in c.Controls)
        {
            Control focused = Focused(child);
            if (focused != null) return focused;
        }
        return null;
    }

    /// <summary>What the display shows of c's client area.</summary>
    protected static Bitmap Shot(Control c)
    {
        for (int i = 0; i < 5; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        Rectangle r = c.RectangleToScreen(c.ClientRectangle);
        Bitmap b = new Bitmap(r.Width, r.Height);
        using (Graphics g = Graphics.FromImage(b)) g.CopyFromScreen(r.Location, Point.Empty, r.Size);
        return b;
    }

    protected static int DarkPixels(Control c)
    {
        Bitmap shot = Shot(c);
        int dark = 0;
        for (int x = 0; x < shot.Width; x++)
            for (int y = 0; y < shot.Height; y++)
                if (shot.GetPixel(x, y).GetBrightness() < 0.3f) dark++;
        return dark;
    }

    protected static void MouseDown(Control c, int x, int y)
    {
        Call(c, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
    }

    protected static void MouseUp(Control c, int x, int y)
    {
        Call(c, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
    }

    protected static void Click(Control c, int x, int y)
    {
        MouseDown(c, x, y);
        MouseUp(c, x, y);
    }

    protected TextEditor Doc { get { return (TextEditor)Bar.Buttons[form.selected].Tag; } }
    protected TextEditor DocAt(int i) { return Bar.Buttons[i].Tag as TextEditor; }
    protected ToolBar Bar { get { return Get<ToolBar>(form, "bar"); } }
    protected Panel MainPanel { get { return Get<Panel>(form, "mainPanel"); } }
    protected WidgetList Ring { get { return Get<WidgetList>(form, "WidgetMenu"); } }

    protected void ClickTab(int i)
    {
        Call(Bar, "OnButtonClick", new ToolBarButtonClickEventArgs(Bar.Buttons[i]));
    }

    // Runs a ring menu item as a click on its picture: 0 Open, 1 Shortcuts, 2 Save, 3 Edit
    // menu, 4 Main menu, 5 Close current / Exit.
    protected void RingClick(int item)
    {
        if ((string)Ring.Tag != "set") ClickTab(0);
        PictureBox widget = Get<PictureBox[]>(Ring, "widgets")[item];
        MouseDown(widget, 1, 1);
        Call(widget, "OnClick", EventArgs.Empty);
    }

    protected void MainMenu(int item)
    {
        RingClick(4);
        Choose(Doc.textAddList, item);
    }

    protected TextBox TextArea() { return Doc.textArea; }

    protected static void Choose(CustomMenu menu, int item)
    {
        MouseDown(menu.Controls[item], 1, 1);
    }

    /// <summary>
    /// Runs action and answers the message box that it shows with the button named answer;
    /// returns the box's text, or null when none showed.
    /// </summary>
    protected static int Answered;

    protected static string Answer(string answer, Action action)
    {
        string seen = null;
        Timer timer = new Timer();
        timer.Interval = 50;
        timer.Tick += delegate
        {
            foreach (Form f in Application.OpenForms)
                if (f.GetType().Name == "MessageBoxForm")
                {
                    seen = Get<string>(f, "msgbox_text");
                    foreach (Button b in Get<Button[]>(f, "buttons"))
                        if (b != null && b.Text == answer) { Answered++; b.PerformClick(); return; }
                }
        };
        timer.Start();
        try { action(); }
        finally { timer.Stop(); timer.Dispose(); }
        return seen;
    }

    /// <summary>A form at (0,0) on the display, for a control used on its own.</summary>
    protected static Form Host()
    {
        Form host = new Form();
        host.StartPosition = FormStartPosition.Manual;
        host.Location = Point.Empty;
        host.Show();
        return host;
    }

    protected static FileBrowser Browser(Form form)
    {
        foreach (Control c in form.Controls) if (c is FileBrowser) return (FileBrowser)c;
        return null;
    }

    protected static T Child<T>(Control parent) where T : Control
    {
        foreach (Control c in parent.Controls) if (c is T) return (T)c;
        return null;
    }
}
