// Stands in for the handheld camera (Microsoft.WindowsMobile.Forms.CameraCaptureDialog). ShowDialog takes
// a still at once: the picture named by SOLNELOR_CAMERA_IMAGE if that is set (scaled to Resolution),
// otherwise a plain frame; the title and the time are stamped on it, and it is written as a JPEG to a
// new file in the temp folder, reported by FileName.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.Forms
{
    public enum CameraCaptureMode
    {
        Still
    }

    public enum CameraCaptureStillQuality
    {
        Low
    }

    public class CameraCaptureDialog : IDisposable
    {
        private string title = string.Empty;
        private CameraCaptureMode mode;
        private CameraCaptureStillQuality quality;
        private Size resolution = new Size(640, 480);
        private string fileName = string.Empty;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public CameraCaptureMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public CameraCaptureStillQuality StillQuality
        {
            get { return quality; }
            set { quality = value; }
        }

        public Size Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }

        public string FileName
        {
            get { return fileName; }
        }

        /// <summary>
        /// The Windows Mobile dialog shows the camera and lets the user cancel. This stub shows
        /// nothing, takes the picture at once and always returns OK.
        /// </summary>
        public DialogResult ShowDialog()
        {
            DateTime now = DateTime.Now;
            string path = Path.Combine(Path.GetTempPath(), string.Format("IMG_{0:yyyyMMdd_HHmmss_fff}.jpg", now));
            using (Bitmap bmp = new Bitmap(resolution.Width, resolution.Height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                string source = Environment.GetEnvironmentVariable("SOLNELOR_CAMERA_IMAGE");
                if (!string.IsNullOrEmpty(source))
                {
                    using (Image img = Image.FromFile(source))
                        g.DrawImage(img, 0, 0, resolution.Width, resolution.Height);
                }
                else
                {
                    g.Clear(Color.SteelBlue);
                    g.FillRectangle(Brushes.SaddleBrown, resolution.Width / 4, resolution.Height / 3, resolution.Width / 2, resolution.Height / 2);
                }
                using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(8, resolution.Height / 24)))
                {
                    g.DrawString(title, font, Brushes.White, 8, 8);
                    g.DrawString(now.ToString("yyyy-MM-dd HH:mm:ss"), font, Brushes.Yellow, 8, resolution.Height - 2 * font.Height);
                }
                ImageCodecInfo jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), delegate(ImageCodecInfo c) { return c.FormatID == ImageFormat.Jpeg.Guid; });
                EncoderParameters ep = new EncoderParameters(1);
                // Quality is fixed at 50 here, and StillQuality and Mode are ignored. The real
                // dialog takes its capture settings from them.
                ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 50L);
                bmp.Save(path, jpeg, ep);
            }
            fileName = path;
            return DialogResult.OK;
        }

        public void Dispose()
        {
        }
    }
}
