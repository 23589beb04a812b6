/*
 * Manages order photos stored as JPEG files in one folder, named Stop{stop}_{order}_{NNN}.jpg,
 * each with a thumbnail of the same name but with a Thum prefix. Because names carry the stop and
 * order, every lookup is a Directory.GetFiles pattern. Every rename or delete rebuilds the
 * thumbnail name by swapping the four-letter prefix. SaveFile recompresses a captured image
 * through the native JPegComp library, numbers it after the order's existing photos and makes its
 * thumbnail. Send packs photo bytes into a FileUtil under a size cap.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
	class MyImages
	{
        /// <summary>
        /// Folder for every photo and thumbnail, as a rooted device path.
        /// </summary>
        const string IMG_DIR = @"\my documents\my pictures\";    
        const string FILE_FMT = "Stop{0}_{1}_*.jpg";
        /// <summary>
        /// Directory, stop, order and a three-digit photo number, e.g. Stop12_3_005.jpg.
        /// </summary>
        const string PHOTO_PATH_FMT = @"{0}Stop{1}_{2}_{3:D3}.jpg";
		const string STOP_FILE_FMT = "Stop{0}_*.jpg";
		const string STOP_THUMB_FILE_FMT = "Thum{0}_*.jpg";
        [DllImport("JPegComp.dll")]
        public static extern void CompressBitMap(string bitmapFileName,
                       string jpegFileName, int quality);
        /// <summary>
        /// Native recompression used by SaveFile: writes infile to outfile at the given quality.
        /// </summary>
        [DllImport("JPegComp.dll")]
        public static extern void ChangeQuality(string infile, string outfile, int quality);

        const string JPG_FILE_NAME = @"\my documents\my pictures\snap.jpg";
        const string THUMB_FILE_FMT = "Thum{0}_{1}_*.jpg";
        /// <summary>
        /// thumb selects the Thum pattern; the trailing * matches any photo number.
        /// </summary>
        public static string[] GetFiles(int stopId, int orderId, bool thumb)
        {
            return Directory.GetFiles(IMG_DIR, string.Format(
                thumb ? THUMB_FILE_FMT : FILE_FMT, stopId, orderId));
        }
        public static string[] GetFiles(OrderInfo order, bool thumb)
        {
            return GetFiles(order.StopId, order.OrdNdx, thumb);
        }
        /// <summary>
        /// All photos and thumbnails of a stop across every order, photos first.
        /// </summary>
        public static string[] GetFiles(int stopId)
		{
            List<string> list = new List<string>();
			string[] pics = Directory.GetFiles(IMG_DIR,
				String.Format(STOP_FILE_FMT, stopId));
			foreach(string p in pics)
			{
				list.Add(p);
			}
			string[] pics2 = Directory.GetFiles(IMG_DIR,
				String.Format(STOP_THUMB_FILE_FMT, stopId));
			foreach(string p in pics2)
			{
				list.Add(p);
			}
			return list.ToArray();
		}
		/// <summary>
		/// Returns how many photos were added.
		/// </summary>
		public static int Send(int stopId, int orderId, NorleRio.FileUtil fu)
		{
			string[] pics = GetFiles(stopId, orderId, false);
			int count = 0;
			foreach(string p in pics)
			{
				// Don't send large files.
				FileStream fs = new FileStream(p, FileMode.Open);
				// Each photo counts against a 480000-byte total that includes what fu already
				// holds. A photo that would exceed it is not sent; it is renamed with a Save
				// prefix so the Stop pattern no longer finds it.
				if(fs.Length + fu.ByteCount > 480000)
				{
					fs.Close();
					// Move the file that won't fit out of the way.
					string np = Path.GetDirectoryName(p) + "\\Save" +
						Path.GetFileName(p).Substring(4);
					Global.log.Add("Extra Image " + np);
					File.Move(p, np);
				}
				else
				{
					byte[] filebytes = new byte[fs.Length];
					fs.Read(filebytes, 0, filebytes.Length);
					// Each photo is written as its length followed by its bytes.
					fu.Add(filebytes.Length);
					fu.Add(filebytes);
					count++;
					fs.Close();
				}
			}
			return count;
		}
        /// <summary>
        /// Count of pics for the order.
        /// </summary>
        public static int Count(OrderInfo order)
        {
            return GetFiles(order, false).Length;
        }
        /// <summary>
        /// Returns the full path for the order's next photo.
        /// </summary>
        public static string GetNewName(OrderInfo order)
        {
            List<string> list = new List<string>();
            string[] pics = GetFiles(order, false);
            foreach (string p in pics)
            {
                list.Add(p);
            }
            // Find number part of filename, add 1.
            int photoNo = 0;
            if (list.Count > 0)
            {
                // Get last item in list.
                list.Sort();
                // Sorting works because numbers are zero-padded to three digits. The number is
                // read between the last underscore and the first dot, so Stop12_3_004.jpg gives 4
                // and the new name ends _005.jpg. With no photos or no number found, the new photo
                // is 001.
                string last = list[list.Count - 1];
                int uscore = last.LastIndexOf('_');
                int dot = last.IndexOf('.');
                if (dot > uscore && uscore != -1 && dot != -1)
                {
                    photoNo = Global.atoi(last.Substring(uscore + 1, dot - uscore - 1));
                }
            }

            return String.Format(PHOTO_PATH_FMT, IMG_DIR, order.StopId, order.OrdNdx, photoNo + 1);
        }
		/// <summary>
		/// Change the stop and order ids in the filenames.
		/// </summary>
		public static void RenameOrder(OrderInfo order, int stopId, int newNdx)
		{
            string[] pics = GetFiles(order, false);
			foreach(string p in pics)
			{
                // rest keeps the photo number and extension, e.g. _004.jpg. The photo moves to
                // Stop{stopId}_{newNdx}_004.jpg and its thumbnail to the matching Thum name; the
                // thumbnail must exist or File.Move throws.
                string photoPrefix = Path.GetDirectoryName(p) + "\\Stop" + stopId + "_";

                // Get everything after last underscore.
                string rest = p.Substring(p.LastIndexOf('_'));

                				// Rename pics.
                File.Move(p, String.Format("{0}{1}{2}", photoPrefix, newNdx, rest));

                // Change thumbnail name.
				// Extract the original file name form the path.
				string oldThumb = Path.GetDirectoryName(p) + "\\Thum" + 
					Path.GetFileName(p).Substring(4);

				                // Rename thumb
                string thumbPrefix = Path.GetDirectoryName(p) + "\\Thum" + stopId + "_";
                string newThumb = String.Format("{0}{1}{2}", thumbPrefix, newNdx, rest);
                Global.log.Add("Moving {0} to {1}", oldThumb, newThumb);

                File.Move(oldThumb, newThumb);
			}
		}
		/// <summary>
		/// ndx indexes the array GetFiles returns, in the same order Remove uses. The thumbnail
		/// path is built, not checked.
		/// </summary>
		public static string ThumbName(OrderInfo order, int ndx)
		{
            string[] pics = GetFiles(order, false);
            return Path.GetDirectoryName(pics[ndx]) + "\\Thum" + Path.GetFileName(pics[ndx]).Substring(4);
		}
		public static void Remove(OrderInfo order, int ndx)
		{
            string[] pics = GetFiles(order, false);
			File.Delete(pics[ndx]);
            // Delete the thumbnail version.
			string thumb = Path.GetDirectoryName(pics[ndx]) + "\\Thum" + 
				Path.GetFileName(pics[ndx]).Substring(4);
            // A missing thumbnail is tolerated here.
            if (File.Exists(thumb))
			File.Delete(thumb);
		}
		public static void Remove(int stopId)
		{
			string[] pics = GetFiles(stopId);
			foreach(string p in pics)
			{
				File.Delete(p);
			}
		}
		public static string ResizeJPG(string fileName, int newY)
		{
			Bitmap bmpIn = new Bitmap(Path.GetFullPath(fileName));
			Rectangle sr = new Rectangle(0, 0, bmpIn.Width, bmpIn.Height);
			// Keeps the aspect ratio: 640 by 480 scaled to newY 120 gives scale 0.25 and width
			// 160.
			double scale = (double)newY / bmpIn.Height;
			int newX = (int)(bmpIn.Width * scale);
			Rectangle dr = new Rectangle(0, 0, newX, newY);
			Bitmap bmpOut = new Bitmap(newX, newY);
			Graphics graph = Graphics.FromImage(bmpOut);
			
			graph.DrawImage(bmpIn, dr, sr, GraphicsUnit.Pixel);
			// Build thumb nail image file name path.
			string newPath = Path.GetDirectoryName(fileName) + "\\Thum" + 
				Path.GetFileName(fileName).Substring(4);
			// The thumbnail goes beside the input, its Stop prefix replaced by Thum.
			bmpOut.Save(Path.GetFullPath(newPath), System.Drawing.Imaging.ImageFormat.Jpeg);
			
			graph.Dispose();
			bmpIn.Dispose();
			bmpOut.Dispose();
			// Forces a collection after the large bitmaps are freed.
			GC.Collect();
			return newPath;
		}

        public static bool SaveFile(OrderInfo order, string fileName, int height)
        {
            bool success = true;
            // Quality comes from settings and is clamped to 1..100.
            int quality = NorleRio.ProvisionSettings.Default.JPEGQuality;
            if (quality < 1)
                quality = 1;
            if (quality > 100)
                quality = 100;
            // The recompressed copy is written to the fixed snap.jpg path and measured before it
            // is kept.
            ChangeQuality(fileName, JPG_FILE_NAME, quality);
            FileStream fs = new FileStream(JPG_FILE_NAME, FileMode.Open);
            long len = fs.Length;
            fs.Close();

            // Over 120000 bytes, the photo is refused and the user is told to change the quality
            // setting.
            if (len > 120000)
            {
               Global.log.Add("Images size is too large");
                MessageBox.Show(String.Format("Image size of {0} is too large. " +
                                        "Picture quality setup parameter should be changed.", len),
         "Invalid Picture Size", MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
         MessageBoxDefaultButton.Button1);
                success = false;
            }
            else
            {
               // Copy resized jpg file to Images folder.
                string jpgPath = GetNewName(order);
                try
                {
                    // The photo is moved, then thumbnailed; a failure in either step makes the
                    // save report false.
                    File.Move(JPG_FILE_NAME, jpgPath);
                    // Re-size to a thumb-nail for display.
                    ResizeJPG(jpgPath, height);
                }
                catch
                {
                    success = false;
                }
            }
            // Delete the original once it is saved; a photo that could not be saved is kept.
            if (success)
                File.Delete(fileName);
            return success;
        }

    }
}
