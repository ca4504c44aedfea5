/*
 * Starts the editor form, first joining any command-line arguments, separated by single spaces,
 * into the static FormTE.Arg so the form can read them.
 */
using System;
using System.Windows.Forms;
namespace NotepadWS
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main(string[] args)
        {
            if(args != null)
                if(args.Length >= 1)
                {
                    Custom.FormTE.Arg = args[0];
                    for (int i = 1; i < args.Length; ++i)
                        Custom.FormTE.Arg += " " + args[i];
                }

            Application.Run(new Custom.FormTE());
        }
    }
}
