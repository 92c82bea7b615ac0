/*
 * Program entry point: shows the main form as a modal dialog.
 */
using System.Windows.Forms;

namespace GarvoTec.SkeletonAnalyzer
{
    class Program
    {
        static void Main(string[] args)
        {
            frmMain dlg = new frmMain();
            dlg.ShowDialog();
        }
    }
}
