using System;
using System.Windows.Forms;
using Xunit;
[assembly: CollectionBehavior(DisableTestParallelization = true)]
public class Smoke
{
    [Fact]
    public void Starts()
    {
        var f = new Custom.FormTE();
        f.Show();
        Application.DoEvents();
        foreach (Form o in Application.OpenForms) Console.WriteLine("open " + o.GetType());
        Console.WriteLine(System.Threading.Thread.CurrentThread.ManagedThreadId);
        f.Dispose();
    }
}
