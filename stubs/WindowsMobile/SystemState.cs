// Stands in for Microsoft.WindowsMobile.Status on the handheld: the device state the program reads.
namespace Microsoft.WindowsMobile.Status
{
    public class SystemState
    {
        /// <summary>
        /// The stand-in handheld has a camera (CameraCaptureDialog).
        /// </summary>
        public static bool CameraPresent
        {
            get { return true; }
        }
    }
}
