/*
 * Starts the form with no file, with a file and with a missing file, then checks tab creation and
 * switching, the ring menu and its keys, and opening and saving through the file browser. It also
 * checks the close warnings for one tab, the last tab and the window, the F3 soft keyboard and the
 * per-tab folder and configuration kept between starts.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Custom;
using Xunit;

// Issue "Build and start NotepadWS, with its document jobs".
public class DocumentJobsTests : Ui
{
    /// <summary>
    /// Only the red channel is read: below 60 the name is drawn dark, as on the selected tab, and
    /// above 60 it is drawn light.
    /// </summary>
    static int Darkest(Image tab)
    {
        // Darkest pixel of the name drawn on a tab image (inside its border).
        Bitmap b = new Bitmap(tab);
        int min = 255;
        for (int x = 4; x < 68; x++)
            for (int y = 8; y < 28; y++) min = Math.Min(min, b.GetPixel(x, y).R);
        return min;
    }

    [Fact]
    public void StartsWithUntitledOrTheFileOfTheCommandLine()
    {
        FormTE form = Start();
        Assert.Equal(5, Bar.Buttons.Count);
        Assert.Equal("Untitled.txt", Path.GetFileName(Doc.textfile));
        Assert.Equal(DockStyle.Bottom, Bar.Dock);
        Assert.Equal(Bar.Top, MainPanel.Bottom);
        Assert.Equal(form.ClientSize.Width, MainPanel.Width);

        string path = Write("my notes.txt", "hello\nworld");
        Start(path);
        Assert.Equal(path, Doc.textfile);
        // fileDone sets the folder of the opened file as the tab's folder.
        Assert.Equal(Temp, Doc.textcwd);
        // Line ends are unified because the text box may hold "\r\n".
        Assert.Equal("hello\nworld", Doc.textArea.Text.Replace("\r\n", "\n"));
        // Loading sets Text, which marks the text as changed, but fileDone then resets Tag.
        Assert.NotEqual("set", Doc.textArea.Tag);

        // A missing file gives a message naming it, and the document stays Untitled.txt.
        string missing = Answer("OK", () => Start(Path.Combine(Temp, "none.txt")));
        Assert.Contains("none.txt", missing);
        Assert.Equal("Untitled.txt", Path.GetFileName(Doc.textfile));
    }

    [Fact]
    public void EmptySlotCreatesADocumentAndUsedSlotSwitchesBack()
    {
        FormTE form = Start();
        TextEditor first = Doc;
        // Picking an empty slot makes a new editor there; slot 2 in between stays empty.
        ClickTab(3);
        Assert.Equal(3, form.selected);
        Assert.NotSame(first, Doc);
        Assert.True(Doc.Visible);
        Assert.False(first.Visible);
        Assert.Null(DocAt(2));
        Image[] images = Get<Image[]>(form, "images");
        Assert.True(Darkest(images[3]) < 60);
        Assert.True(Darkest(images[1]) > 60);

        // A used slot shows the same editor object again and redraws both tab names.
        ClickTab(1);
        Assert.Same(first, Doc);
        Assert.True(first.Visible);
        Assert.True(Darkest(images[1]) < 60);
        Assert.True(Darkest(images[3]) > 60);
    }

    [Fact]
    public void RingMenuShowsAndHidesAndRunsItsItems()
    {
        FormTE form = Start();
        ClickTab(0);
        Assert.True(Ring.Visible);
        Color centre = Shot(Get<PictureBox[]>(Ring, "widgets")[1]).GetPixel(32, 32);
        Assert.Equal(Color.White.ToArgb(), centre.ToArgb());       // the placeholder, not the teal
        CustomLabel popup = Get<CustomLabel>(Ring, "popup");
        Assert.Same(form, popup.Parent);
        Assert.Equal("Open file", popup.Text);
        ClickTab(0);
        Assert.False(Ring.Visible);

        // F2 shows the ring; Down moves its popup to "Shortcuts", and Enter runs it and hides the
        // ring.
        Key(form, Keys.F2);
        Assert.True(Ring.Visible);
        Key(Ring, Keys.Down);
        Assert.Equal("Shortcuts", popup.Text);
        Key(Ring, Keys.Enter);
        Assert.False(Ring.Visible);
        Assert.True(Doc.textUserBar.Visible);
        // Two presses show the ring and hide it again.
        Key(form, Keys.F2);
        Key(form, Keys.F2);
        Assert.False(Ring.Visible);

        RingClick(3);
        Assert.True(Doc.textEditList.Visible);
        RingClick(4);
        Assert.True(Doc.textAddList.Visible);

        using (Form host = Host())                                 // three pictures, two labels
        {
            WidgetList ring = new WidgetList(1);
            int clicks = 0;
            ring.WidgetClick += delegate { clicks++; };
            // Three pictures leave widget slot 4 empty, so pressing and clicking it neither moves
            // the index from 2 nor raises WidgetClick.
            for (int i = 0; i < 3; i++) ring.add(new Bitmap(8, 8));
            ring.addLabels("first|second");
            host.Controls.Add(ring);
            ring.show();
            Key(ring, Keys.Down);
            Key(ring, Keys.Down);
            Assert.Equal(2, ring.index);
            PictureBox empty = Get<PictureBox[]>(ring, "widgets")[4];
            MouseDown(empty, 1, 1);
            Call(empty, "OnClick", EventArgs.Empty);
            Assert.Equal(2, ring.index);
            Assert.Equal(0, clicks);
        }
    }

    [Fact]
    public void OpenFileBrowsesFoldersFiltersAndOpens()
    {
        Write(Path.Combine("sub", "a.txt"), "text a");
        Write(Path.Combine("sub", "b.log"), "log b");
        Directory.CreateDirectory(Path.Combine(Temp, "empty"));
        FormTE form = Start(Write("first.txt", "first"));

        RingClick(0);
        FileBrowser browser = Browser(form);
        Assert.Equal(form.ClientRectangle, browser.Bounds);
        var box = Child<FileBrowser.FileBrowserBox>(browser);
        var bar = Child<FileBrowser.FileBrowserBar>(browser);
        // The browser starts in the tab's folder, the folder of first.txt.
        Assert.Equal(Temp, box.cFolder);
        Assert.Equal(bar.Right, browser.Width);
        Key(bar, Keys.Down);                                       // empty
        Key(box, Keys.Down);                                       // sub
        Key(box, Keys.Enter);
        Assert.Equal(Path.Combine(Temp, "sub"), box.cFolder);
        // The first filter, txt, lets through only a.txt.
        Assert.Equal(1, box.count);                               // txt filter: a.txt
        Key(bar, Keys.Enter);                                      // [..]
        Assert.Equal(Temp, box.cFolder);
        // Double-clicking the second entry enters sub, as the opened path below shows.
        Call(box.Controls[1], "OnDoubleClick", EventArgs.Empty);

        MouseDown(bar, bar.Width - 100, 10);                       // filter menu
        CustomMenu filters = Child<CustomMenu>(browser);
        Assert.Equal("log", filters.GetTextAt(1));
        Choose(filters, 1);
        Assert.Equal("log", box.cFilter);
        // Double-clicking b.log closes the browser and opens the file through
        // browser_GotSelection.
        Call(box.Controls[0], "OnDoubleClick", EventArgs.Empty);   // b.log

        Assert.Null(Browser(form));
        Assert.Equal(Path.Combine(Temp, "sub", "b.log"), Doc.textfile);
        Assert.Equal("log b", Doc.textArea.Text);

        RingClick(0);
        // Closing with x gives an empty path, so the text stays as it was.
        MouseDown(Child<FileBrowser.FileBrowserBar>(Browser(form)), 470, 10);   // x
        Assert.Null(Browser(form));
        Assert.Equal("log b", Doc.textArea.Text);

        // Reopening with only "txt" as the filter list sets the filter back to txt.
        form.Controls.Add(browser);                                // its second filter was picked
        browser.OpenDialog(Temp, "txt");
        Assert.Equal("txt", Child<FileBrowser.FileBrowserBox>(browser).cFilter);
        browser.Close();
    }

    [Fact]
    public void SaveFileWritesNewAndExistingFiles()
    {
        Directory.CreateDirectory(Path.Combine(Temp, "sub"));
        FormTE form = Start();                                     // no folder yet
        RingClick(2);
        // With no tab folder yet, the save dialog starts in \My Documents, and [..] goes up to the
        // root.
        Assert.Equal(@"\My Documents", Child<FileBrowser.FileBrowserLabel>(Browser(form)).itext);
        Assert.Equal("Untitled.txt", Child<FileBrowser.FileBrowserInput>(Browser(form)).FileName);
        Key(Child<FileBrowser.FileBrowserBar>(Browser(form)), Keys.Enter);      // [..]
        Assert.Equal(Path.DirectorySeparatorChar.ToString(), Child<FileBrowser.FileBrowserLabel>(Browser(form)).itext);
        MouseDown(Child<FileBrowser.FileBrowserBar>(Browser(form)), 470, 10);   // x

        // Closing the form after a file in Temp was opened leaves Temp as the folder for the next
        // start.
        Start(Write("old.txt", "old")).Close();
        form = Start();                                            // new document in Temp
        Doc.textArea.Text = "new text";
        Assert.Equal("set", Doc.textArea.Tag);

        RingClick(2);
        FileBrowser browser = Browser(form);
        var box = Child<FileBrowser.FileBrowserBox>(browser);
        var input = Child<FileBrowser.FileBrowserInput>(browser);
        var label = Child<FileBrowser.FileBrowserLabel>(browser);
        Assert.Equal(Temp, label.itext);
        Assert.Equal("Untitled.txt", input.FileName);
        Call(box.Controls[0], "OnDoubleClick", EventArgs.Empty);   // sub
        input.tbf.Text = "typed.txt";
        var bar = Child<FileBrowser.FileBrowserBar>(browser);
        // Saving writes the text, makes the new path the document's path and, through fileDone,
        // resets Tag to "let".
        MouseDown(bar, bar.Width - 100, 10);                       // save

        string saved = Path.Combine(Temp, "sub", "typed.txt");
        Assert.Equal("new text", File.ReadAllText(saved));
        Assert.Equal(saved, Doc.textfile);
        Assert.Equal("let", Doc.textArea.Tag);

        Doc.openFile(Path.Combine(Temp, "old.txt"));
        Doc.textArea.Text = "changed";
        RingClick(2);
        // The save dialog starts with the document's own path, so saving at once overwrites
        // old.txt.
        MouseDown(Child<FileBrowser.FileBrowserBar>(Browser(form)), bar.Width - 100, 10);
        Assert.Equal("changed", File.ReadAllText(Path.Combine(Temp, "old.txt")));
    }

    [Fact]
    public void CloseCurrentAsksWhenModified()
    {
        FormTE form = Start();
        ClickTab(2);
        Doc.textArea.Text = "unsaved";
        // Closing a modified tab asks first; No keeps it.
        Assert.Contains("not saved", Answer("No", () => RingClick(5)));
        Assert.NotNull(DocAt(2));
        Answer("Yes", () => RingClick(5));
        Assert.Null(DocAt(2));
        // Closing tab 2 selects tab 1.
        Assert.Equal(1, form.selected);
    }

    [Fact]
    public void ClosingTheLastModifiedTabAsksOnceAndExits()
    {
        FormTE form = Start();
        Doc.textArea.Text = "unsaved";
        // Application.Exit asks the form to close; once FormTE agrees, the exit is held back
        // here so that it ends no message loop of the tests.
        bool exiting = false;
        // e.Cancel is still false only when FormTE let the close go on.
        form.Closing += (sender, e) => { exiting = !e.Cancel; e.Cancel = true; };
        Answered = 0;
        Assert.Contains("Untitled.txt not saved", Answer("Yes", () => RingClick(5)));
        // The last modified tab asks one question, not a second one on exit.
        Assert.Equal(1, Answered);
        Assert.True(exiting);
        Assert.True(File.Exists(SylaLor + @"\NotepadWS.T1.cfg"));
    }

    [Fact]
    public void ClosingTheWindowWithUnsavedTabsWarns()
    {
        FormTE form = Start();
        Doc.textArea.Text = "unsaved";
        // Closing the window counts the unsaved tabs, and No keeps the form open.
        Assert.Contains("1 file(s) not saved", Answer("No", () => form.Close()));
        Assert.False(form.IsDisposed);
        Assert.True(form.Visible);
    }

    [Fact]
    public void F3TogglesTheSoftKeyboard()
    {
        FormTE form = Start();
        int height = MainPanel.Height;
        Key(form, Keys.F3);
        // F3 shrinks the main panel by the soft keyboard's 80-pixel height, and a second press
        // restores it.
        Assert.Equal(height - 80, MainPanel.Height);
        Key(form, Keys.F3);
        Assert.Equal(height, MainPanel.Height);
    }

    [Fact]
    public void TabFolderAndConfigurationAreKeptAcrossStarts()
    {
        FormTE form = Start(Write("kept.txt", "kept"));
        // Closing writes the changed byte to the .cfg file, and the next start reads it back along
        // with the folder from .pth.
        Doc.cfg[14] = 2;
        form.Close();
        Assert.True(File.Exists(SylaLor + @"\NotepadWS.T1.cfg"));

        Start();
        Assert.Equal(Temp, Doc.textcwd);
        Assert.Equal(Path.Combine(Temp, "Untitled.txt"), Doc.textfile);
        Assert.Equal(2, Doc.cfg[14]);
    }
}
