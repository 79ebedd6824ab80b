/*
 * Returns a copy of the bitmap, turned clockwise when it is wider than tall, so the result is
 * never wider than tall.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FastPrint
{
    class rotate
    {
        public static Bitmap rotateBitmap(Bitmap source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            // ▶ 横長なら 90° 回転
            if (source.Width > source.Height)
            {
                // 右回転（時計回り）
                var rotated = (Bitmap)source.Clone();
                // For example, a 1200x900 clone becomes 900x1200. Only the clone is changed, so
                // source keeps its original orientation.
                rotated.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                return rotated;
            }

            // ▶ 縦長ならコピーを返す
            return (Bitmap)source.Clone();
        }
    }
}
