/*
 * Prints a picture file on a named printer from the command line: it loads the image, turns it
 * with rotate.rotateBitmap and passes it to BmpPrint.StartPrint, mapping success to exit code 0,
 * failure to 1 and missing arguments to 2.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FastPrint
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: FastPrint <picture file> <printer name>");
                return 2;
            }
            Application.EnableVisualStyles();
            using (var source = new Bitmap(args[0]))
            using (var bitmap = rotate.rotateBitmap(source))
            {
                return new BmpPrint().StartPrint(bitmap, args[1]) ? 0 : 1;
            }
        }
    }
}
