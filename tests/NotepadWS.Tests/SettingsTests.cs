/*
 * Tests of the settings dialog, driven the way a user would reach it. Each test opens the
 * SettingsBox from the main menu of the current editor, sets its fields through reflection, and
 * presses Apply or Cancel at a position below the "dset" combo box. The tests then check the
 * editor's visible state, its cfg bytes and the NotepadWS.T*.cfg tab files under SylaLor. One test
 * restarts the form to see tab 1's saved settings come back. The last test checks ValueSelector on
 * a plain form of its own.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Custom;
using Xunit;

// Issue "Settings and per-tab configuration".
public class SettingsTests : Ui
{
    /// <summary>
    /// Main menu item 10 shows the dialog; the assert stops the test early if no SettingsBox was
    /// added to the current editor.
    /// </summary>
    SettingsBox OpenSettings()
    {
        MainMenu(10);
        SettingsBox box = Child<SettingsBox>(Doc);
        Assert.NotNull(box);
        return box;
    }

    /// <summary>
    /// Buttons are hit by position, not by control: y is 30 pixels below the bottom of "dset" and x
    /// picks the button, so a change to the dialog layout moves both targets.
    /// </summary>
    static void Press(SettingsBox box, int x)
    {
        int y = Get<ComboBox>(box, "dset").Bottom + 30;
        MouseDown(box, x, y);
        MouseUp(box, x, y);
    }

    static void Apply(SettingsBox box) { Press(box, 250); }
    static void Cancel(SettingsBox box) { Press(box, 360); }

    [Fact]
    public void SettingsOfTab1ComeBackAfterARestart()
    {
        // The folder exists because Write creates the directory for a.txt; its path then goes into
        // "sfld".
        string start = Path.Combine(Temp, "start");
        Write(Path.Combine("start", "a.txt"), "from the start folder");
        FormTE form = Start();
        MainMenu(0);                                               // find bar
        MainMenu(2);                                               // status bar
        MainMenu(3);                                               // path label
        MainMenu(5);                                               // bigger font
        MainMenu(8);                                               // font colour
        SettingsBox box = OpenSettings();
        Get<CheckBox>(box, "tset").Checked = true;
        Get<CheckBox>(box, "fset").Checked = true;
        Get<CheckBox>(box, "wset").Checked = true;
        Get<CheckBox>(box, "cset").Checked = true;
        Get<TextBox>(box, "sfld").Text = start;
        Get<ComboBox>(box, "dset").SelectedIndex = 2;              // English - Spanish
        Apply(box);
        // Apply closes the box, and word wrap takes effect at once, before any restart.
        Assert.Null(Child<SettingsBox>(Doc));
        Assert.True(TextArea().WordWrap);
        form.Close();

        // A fresh FormTE is built, so every check below reads back what the Apply above saved.
        Start();
        Assert.True(Doc.textFindBar.Visible);
        Assert.True(Doc.textStatBar.Visible);
        // The user bar was never switched on, so it must stay hidden after the reload.
        Assert.False(Doc.textUserBar.Visible);
        Assert.True(Doc.textLabel.Visible);
        Assert.Equal(Doc.textfile, Doc.textLabel.Text.Replace('\n', ' '));
        // More than 100 dark pixels shows the label really drew its text on the screen.
        Assert.True(DarkPixels(Doc.textLabel) > 100);
        Assert.Equal(9f, TextArea().Font.Size);
        Assert.Equal(Color.Blue, TextArea().ForeColor);
        Assert.True(TextArea().WordWrap);
        // Byte 14 of cfg holds the index chosen in "dset".
        Assert.Equal(2, Doc.cfg[14]);
        Assert.Equal("Untitled.txt", Path.GetFileName(Doc.textfile));
        Assert.True(File.Exists(Path.Combine(Doc.textcwd, "a.txt")));

        // Ring item 0 is Open; sClick being true means a single click opens a file, which the
        // MouseDown on the first entry relies on.
        RingClick(0);
        var files = Child<FileBrowser.FileBrowserBox>(Browser(Doc.FindForm()));
        Assert.True(files.sClick);
        MouseDown(files.Controls[0], 1, 1);                        // one click opens a.txt
        Assert.Equal("from the start folder", TextArea().Text);
    }

    [Fact]
    public void ApplyToAllTabsReachesTheOtherTabAndEveryTabFile()
    {
        Start();
        ClickTab(2);
        ClickTab(1);
        MainMenu(1);                                               // shortcut bar
        SettingsBox box = OpenSettings();
        Get<CheckBox>(box, "tset").Checked = true;
        Get<CheckBox>(box, "aall").Checked = true;
        Apply(box);

        TextEditor other = DocAt(2);
        Assert.Equal("set", other.textUserBar.Tag);                // tab 2 is hidden behind tab 1
        Assert.Equal(Doc.cfg, other.cfg);
        // Equal contents in separate arrays, so a later change to one tab's cfg cannot reach the
        // other tab.
        Assert.NotSame(Doc.cfg, other.cfg);
        for (int tab = 1; tab <= 4; tab++)
            Assert.Equal(Doc.cfg, File.ReadAllBytes(SylaLor + @"\NotepadWS.T" + tab + ".cfg"));
    }

    [Fact]
    public void CancelChangesNothingAndAMissingStartFolderIsRefused()
    {
        Start();
        // A clone is needed, because comparing with Doc.cfg itself would pass even if the array
        // were changed in place.
        byte[] before = (byte[])Doc.cfg.Clone();
        SettingsBox box = OpenSettings();
        Get<CheckBox>(box, "wset").Checked = true;
        Cancel(box);
        Assert.Null(Child<SettingsBox>(Doc));
        Assert.Equal(before, Doc.cfg);
        Assert.False(TextArea().WordWrap);
        Assert.False(File.Exists(SylaLor + @"\NotepadWS.T1.cfg"));

        box = OpenSettings();
        Get<TextBox>(box, "sfld").Text = Path.Combine(Temp, "missing");
        // Answer clicks OK on the refusal; the box stays open and no tab file is written.
        Assert.Contains("Start folder does not exists", Answer("OK", () => Apply(box)));
        Assert.Same(box, Child<SettingsBox>(Doc));
        Assert.False(File.Exists(SylaLor + @"\NotepadWS.T1.cfg"));
        // An empty start folder is accepted and stored as 0 in byte 13.
        Get<TextBox>(box, "sfld").Text = "";
        Apply(box);
        Assert.Equal(0, Doc.cfg[13]);
        Assert.True(File.Exists(SylaLor + @"\NotepadWS.T1.cfg"));
    }

    [Fact]
    public void ValueSelectorStepsThroughItsValuesAndStopsAtBothEnds()
    {
        using (Form host = new Form())
        {
            ValueSelector selector = new ValueSelector("Size", @"\My Documents", "a|b|c|d|e", "z");
            host.Controls.Add(selector);
            host.Controls.Add(new Button());                       // where a dialog key would go
            host.Show();
            selector.Focus();
            Assert.Equal(2, selector.Index);
            Assert.Equal("z", selector.Value);
            Key(selector, Keys.Right);
            Assert.Equal("d", selector.Value);
            // A click at r + 230 steps right and one at r + 110 steps left. Three right steps from
            // "d" stop at "e" (index 4), and five Left presses plus one more click stop at "a"
            // (index 0).
            for (int i = 0; i < 3; i++) MouseDown(selector, selector.r + 230, 30);
            Assert.Equal(4, selector.Index);
            Assert.Equal("e", selector.Value);
            for (int i = 0; i < 5; i++) Key(selector, Keys.Left);
            MouseDown(selector, selector.r + 110, 30);
            Assert.Equal(0, selector.Index);
            Assert.Equal("a", selector.Value);
        }
    }
}
