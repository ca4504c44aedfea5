/*
 * Drives one editor through its find bar, shortcut bar, status bar, path label and both menus with
 * simulated clicks and keys. It then checks the text area's selection, text and Tag, and the cfg
 * bytes that each change writes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Custom;
using Xunit;

// Issue "The editor's bars and menus".
public class BarsAndMenusTests : Ui
{
    /// <summary>
    /// RingClick(3) shows the edit list, as EditMenuActionsAndSearches asserts, and the item
    /// numbers follow editAction's cases.
    /// </summary>
    void EditMenu(int item)
    {
        RingClick(3);
        Choose(Doc.textEditList, item);
    }

    [Fact]
    public void FindWrapsToTheTopAndReplaceGoesOn()
    {
        Start();
        TextArea().Text = "one two\nthree two\nfour";
        MainMenu(0);
        TextFindBar bar = Doc.textFindBar;
        Assert.True(bar.Visible);
        bar.find.Text = "two";
        Key(bar.find, Keys.Enter);
        // Enter runs findNext from the caret at 0: the first "two" is at 4, length 3.
        Assert.Equal(4, TextArea().SelectionStart);
        Assert.Equal(3, TextArea().SelectionLength);
        // Bar clicks are placed from the find box's right edge: 20 past it for the magnifier, 150
        // past it for REPLACE.
        int r = 16 + bar.find.ClientSize.Width;
        Click(bar, r + 20, 10);                                    // magnifier
        // The search starts after the selection at 7 and reaches the later "two".
        Assert.Equal(TextArea().Text.LastIndexOf("two"), TextArea().SelectionStart);
        Key(bar.find, Keys.Enter);
        // From the last match the search wraps to the top, back to 4.
        Assert.Equal(4, TextArea().SelectionStart);

        bar.repl.Text = "2";
        // The selection is exactly "two", so it becomes "2" and findNext selects the next "two".
        Click(bar, r + 150, 10);                                   // REPLACE
        Assert.StartsWith("one 2", TextArea().Text);
        Assert.Equal("two", TextArea().SelectedText);
        // Enter in the replace box replaces the last "two"; with none left, findNext shows "not
        // found", which Answer closes with OK and returns.
        Assert.Contains("not found", Answer("OK", () => Key(bar.repl, Keys.Enter)));
        Assert.DoesNotContain("two", TextArea().Text);
        bar.find.Text = "";
        // An empty target returns before any message box, so Answer gets null.
        Assert.Null(Answer("OK", () => Key(bar.find, Keys.Enter)));
    }

    [Fact]
    public void ShortcutBarTogglesAndCopiesFromOneTabToAnother()
    {
        Start();
        RingClick(1);
        UserBar bar = Doc.textUserBar;
        Assert.True(bar.Visible);
        Assert.Equal(1, Doc.cfg[1]);
        // The five buttons take equal slots, so Copy is slot 2 and Paste slot 3.
        int slot = bar.ClientSize.Width / 5;
        TextArea().Text = "copy me";
        TextArea().Select(0, 4);
        Click(bar, slot * 2 + 5, 10);                              // Copy
        // Slot 2 was empty, so a new editor opens, and its shortcut bar is shown before pasting.
        ClickTab(2);
        RingClick(1);
        Click(Doc.textUserBar, slot * 3 + 5, 10);                  // Paste
        Assert.Equal("copy", TextArea().Text);
        Assert.Equal("set", TextArea().Tag);
        // A second toggle in this tab hides its bar and sets cfg[1] back to 0.
        RingClick(1);
        Assert.False(Doc.textUserBar.Visible);
        Assert.Equal(0, Doc.cfg[1]);
    }

    [Fact]
    public void StatusBarShowsCountsRowAndColumn()
    {
        Start();
        MainMenu(2);
        TextStatBar bar = Doc.textStatBar;
        Assert.True(bar.Visible);
        Assert.Equal(" Ready", Get<string>(bar, "st"));
        TextArea().Text = "ab\ncd\nefgh";
        // "ab\ncd\nefgh" has "efgh" starting at 6, so the caret at length minus 2 sits after "ef":
        // row 3, column 3.
        int caret = TextArea().Text.Length - 2;
        TextArea().Select(caret, 0);
        // Calling OnKeyUp raises KeyUp, whose handler updates row and column.
        Call(TextArea(), "OnKeyUp", new KeyEventArgs(Keys.Right));
        Assert.Equal("3:3", Get<string>(bar, "xy"));
        Assert.Equal("Ch " + TextArea().Text.Length, Get<string>(bar, "ch"));
        Assert.Equal("Ct " + caret, Get<string>(bar, "ct"));
        Assert.Equal("Modified", Get<string>(bar, "st"));
    }

    [Fact]
    public void PathLabelShowsTheFullPathEvenWhenItsFirstWordIsWiderThanTheLabel()
    {
        // A first folder name 90 characters long is wider than the label, so the label must break
        // it; the text compares equal once breaks read as spaces.
        string path = Write(Path.Combine(new string('a', 90), "my notes.txt"), "x");
        Start(path);
        MainMenu(3);
        Assert.True(Doc.textLabel.Visible);
        Assert.Equal(1, Doc.cfg[3]);
        Assert.Equal(path, Doc.textLabel.Text.Replace('\n', ' '));
        Assert.True(DarkPixels(Doc.textLabel) > 100, "the label shows its text and border");

        Start(Write("tab\tname.txt", "x"));                       // a tab on the last line
        MainMenu(3);
        Assert.True(DarkPixels(Doc.textLabel) > 100);
        using (Form host = Host())
        {
            CustomLabel label = new CustomLabel();
            label.Size = new Size(300, 60);
            host.Controls.Add(label);
            label.Text = "\b1.\tnumbered";                         // a numbered last line
            Assert.True(DarkPixels(label) > 50);
        }
    }

    [Fact]
    public void EditMenuActionsAndSearches()
    {
        Start();
        TextArea().Text = "hello world";
        RingClick(3);
        Assert.True(Doc.textEditList.Visible);
        // showList calls SetIndex(0), which leaves the first item focused.
        Assert.True(Doc.textEditList.Controls[0].Focused);
        TextArea().Focus();
        Application.DoEvents();
        // Focus moving to the text area fires LostFocus, which hides the list.
        Assert.False(Doc.textEditList.Visible);                   // lost focus

        TextArea().Select(0, 5);
        EditMenu(2);                                               // Copy
        Assert.False(Doc.textEditList.Visible);
        Assert.Equal("hello", Doc.textsel);
        TextArea().Select(11, 0);
        RingClick(3);
        // Three Downs from item 0 reach item 3, Paste, which inserts "hello" at 11.
        Key(Doc.textEditList, Keys.Down);
        Key(Doc.textEditList, Keys.Down);
        Key(Doc.textEditList, Keys.Down);
        Key(Doc.textEditList, Keys.Enter);                         // Paste

        Assert.Equal("hello worldhello", TextArea().Text);
        // Resetting Tag shows that Cut itself sets it again.
        TextArea().Tag = "let";
        TextArea().Select(6, 5);
        EditMenu(1);                                               // Cut
        Assert.Equal("hello hello", TextArea().Text);
        Assert.Equal("world", Doc.textsel);
        Assert.Equal("set", TextArea().Tag);
        EditMenu(0);                                               // Undo
        Assert.Contains("world", TextArea().Text);
        EditMenu(4);                                               // Select all
        Assert.Equal(TextArea().Text.Length, TextArea().SelectionLength);

        // After the search box is closed, the editor must have as many children as before.
        int children = Doc.Controls.Count;
        TextArea().Select(0, 5);
        EditMenu(5);                                               // Search Google
        OnlineSearch search = Child<OnlineSearch>(Doc);
        Assert.NotNull(search);
        Assert.False(TextArea().Visible);
        Child<Button>(search).PerformClick();                      // x
        Application.DoEvents();
        Assert.Null(Child<OnlineSearch>(Doc));
        Assert.True(TextArea().Visible);
        TextArea().Select(0, 0);
        // With nothing selected, the dictionary search adds no child.
        EditMenu(7);                                               // Search dictionary
        Assert.Null(Child<OnlineSearch>(Doc));
        Assert.Equal(children, Doc.Controls.Count);

        using (Form host = Host())                                 // a menu with no GotSelection handler
        {
            CustomMenu menu = new CustomMenu();
            menu.Add(new[] { "one", "two" });
            host.Controls.Add(menu);
            menu.SetIndex(0);
            Key(menu, Keys.Down);
            Key(menu, Keys.Enter);
            Assert.Equal(1, menu.Index);
        }
    }

    [Fact]
    public void MainMenuChangesBarsWrapAndFontAndCfgFollows()
    {
        Start();
        RingClick(4);
        // Down, Down, Up leaves item 1, the shortcut bar.
        Key(Doc.textAddList, Keys.Down);
        Key(Doc.textAddList, Keys.Down);
        Key(Doc.textAddList, Keys.Up);
        Key(Doc.textAddList, Keys.Enter);                          // Shortcut bar
        Assert.True(Doc.textUserBar.Visible);
        Assert.False(Doc.textFindBar.Visible);
        // Items 0, 2 and 3 switch on the other bars; bar 1 is already on, and each flag reads 1.
        for (int bar = 0; bar < 4; bar++)
        {
            if (bar != 1) MainMenu(bar);
            Assert.Equal(1, Doc.cfg[bar]);
        }
        Assert.True(Doc.textFindBar.Visible && Doc.textUserBar.Visible && Doc.textStatBar.Visible && Doc.textLabel.Visible);
        Assert.Equal("set", Doc.textStatBar.Tag);
        MainMenu(2);
        Assert.False(Doc.textStatBar.Visible);
        Assert.Equal("let", Doc.textStatBar.Tag);
        Assert.Equal(0, Doc.cfg[2]);

        bool wrap = TextArea().WordWrap;
        MainMenu(4);
        Assert.Equal(!wrap, TextArea().WordWrap);

        // Size 8 is the default; one step up gives 9, and ten steps down stop at 1.
        Assert.Equal(8f, TextArea().Font.Size);
        MainMenu(5);
        Assert.Equal(9f, TextArea().Font.Size);
        Assert.Equal(9, Doc.cfg[5]);
        // applyFont's PerformLayout keeps the docked text area filling the editor after the font
        // change.
        Assert.True(TextArea().Height > 200, "the text area keeps filling the editor");
        for (int i = 0; i < 10; i++) MainMenu(6);
        Assert.Equal(1f, TextArea().Font.Size);

        Assert.True(TextArea().Font.Bold);
        MainMenu(7);
        Assert.False(TextArea().Font.Bold);
        Assert.Equal((byte)FontStyle.Regular, Doc.cfg[6]);

        Assert.Equal(Color.Black, TextArea().ForeColor);
        // The fore index goes from 0 to 1; the back index goes from 10 to (10 + 1) % 11 = 0.
        MainMenu(8);
        Assert.Equal(Color.Blue, TextArea().ForeColor);
        Assert.Equal(1, Doc.cfg[7]);
        Assert.Equal(Color.White, TextArea().BackColor);
        MainMenu(9);
        Assert.Equal(Color.Black, TextArea().BackColor);
        Assert.Equal(0, Doc.cfg[8]);
    }
}
