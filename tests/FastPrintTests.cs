using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using Xunit;

namespace FastPrint.Tests
{
    public class FastPrintTests
    {
        static readonly int Red = Color.Red.ToArgb();

        [Fact]
        public void RotateTurnsLandscapeClockwiseAndCopiesPortrait()
        {
            using (var landscape = new Bitmap(4, 2))
            using (var portrait = new Bitmap(2, 3))
            {
                landscape.SetPixel(0, 0, Color.Red);
                using (var turned = rotate.rotateBitmap(landscape))
                {
                    Assert.Equal(new Size(2, 4), turned.Size);
                    Assert.Equal(Red, turned.GetPixel(1, 0).ToArgb());
                }
                using (var copy = rotate.rotateBitmap(portrait))
                {
                    Assert.NotSame(portrait, copy);
                    Assert.Equal(portrait.Size, copy.Size);
                }
                Assert.Throws<ArgumentNullException>(() => rotate.rotateBitmap(null));
            }
        }

        [Fact]
        public void StartPrintOnThePdfPrinterSucceeds()
        {
            using (var bitmap = new Bitmap(40, 20))
                Assert.True(new BmpPrint().StartPrint(bitmap, "PDF"));
        }

        [Fact]
        public void OnPrintPageFitsThePictureIntoTheMarginsAndCentresIt()
        {
            var print = new BmpPrint();
            using (var picture = new Bitmap(2000, 1000))
            using (var page = new Bitmap(800, 1100))
            using (var graphics = Graphics.FromImage(page))
            {
                using (var fill = Graphics.FromImage(picture)) fill.Clear(Color.Red);
                typeof(BmpPrint).GetField("_bitmap", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(print, picture);
                var margins = new Rectangle(50, 100, 650, 900);
                var e = new PrintPageEventArgs(graphics, margins, new Rectangle(0, 0, 800, 1100), new PageSettings());
                typeof(BmpPrint).GetMethod("OnPrintPage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(print, new object[] { null, e });

                // drawn 650x325 at (50, 387)
                Assert.Equal(Red, page.GetPixel(53, 390).ToArgb());
                Assert.Equal(Red, page.GetPixel(696, 708).ToArgb());
                Assert.NotEqual(Red, page.GetPixel(46, 500).ToArgb());
                Assert.NotEqual(Red, page.GetPixel(704, 500).ToArgb());
                Assert.NotEqual(Red, page.GetPixel(300, 383).ToArgb());
                Assert.NotEqual(Red, page.GetPixel(300, 716).ToArgb());
            }
        }
    }
}
