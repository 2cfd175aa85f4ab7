/*
 * Entry point: keeps the command-line arguments in a static field, then constructs and starts
 * MainScript.
 */
using System;
using System.Windows.Forms;
using BlitzEngine;

namespace WALauncher
{
    public static class Program
    {
        public static string[] CMDLineArgs;

        public static void Main(string[] args)
        {
            CMDLineArgs = args;

            try
            {
                var script = new MainScript();
                script.Start();
            }
            catch (Exception ex)
            {
                string title = "Error";
                // A Blitz3DException titles the box Runtime or Debug Error according to
                // RuntimeError; other exceptions keep the plain Error title.
                var bb = ex as Blitz3DException;
                if (bb != null)
                {
                    title = (bb.RuntimeError ? "Runtime" : "Debug") + " Error";
                }
                MessageBox.Show(ex.Message + "\n\n" + ex.StackTrace, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
