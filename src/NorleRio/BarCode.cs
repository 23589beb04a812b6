/*
 * Wraps one Intermec barcode reader: InitReader creates it only when none exists, attaches the
 * given handler to its read event and starts threaded reading. StopRead disposes it and clears the
 * field, so the next start builds a fresh reader.
 */
using System.Windows.Forms;

namespace NorleRio
{
    class BarCode
    {
        private Intermec.DataCollection.BarcodeReader bcr;

        public void InitReader(Intermec.DataCollection.BarcodeReadEventHandler breh)
        {
            // While a reader already exists this does nothing, so a second call never attaches a
            // second handler.
            if (bcr == null)
            {
                bcr = new Intermec.DataCollection.BarcodeReader();
                bcr.BarcodeRead += new Intermec.DataCollection.BarcodeReadEventHandler(breh);
                if (Global.OSBuild() >= 3.2)
                {
                   bcr.symbology.Interleaved2Of5.Enable = true;
                }
                bcr.ThreadedRead(true);
            }
        }

        public void StopRead()
        {
            if (bcr != null)
            {
                bcr.Dispose();
                bcr = null;
            }
        }

        public void StartRead(Intermec.DataCollection.BarcodeReadEventHandler breh)
        {
            InitReader(breh);
        }

        public void ShutDown()
        {
            StopRead();
        }
    }
}
