using System.Windows.Forms;

namespace SolneLor
{
    /// <summary>
    /// Wraps the standard message box and counts how many are open. The counter is static and
    /// unguarded, so all calls should come from the UI thread.
    /// </summary>
    public class MessageBox
    {
        // instance counter is non-zero when we are in a message box
        private static int mInstanceCount;

        /// <summary>
        /// InMessageBox is set during the display of the message box
        /// </summary>
        public static bool InMessageBox
        {
            get { return mInstanceCount > 0; }
        }   // InMessageBox

        /// <summary>
        /// Show our message box. When the message box is displayed we need
        /// to know about it.
        /// </summary>
        /// <param name="text">Passed on to the standard message box</param>
        /// <returns>Passed on to the standard message box</returns>
        public static DialogResult Show(string text)
        {
            // Get things rolling
            if (mInstanceCount < 0)
                mInstanceCount = 1;
            else
                ++mInstanceCount;

            // The count stays raised while the standard box is open, so InMessageBox is true for
            // its whole display.
            DialogResult rc = System.Windows.Forms.MessageBox.Show(text);

            // If Show throws, this decrement is skipped and the count stays raised, leaving
            // InMessageBox true afterwards.
            --mInstanceCount;

            return rc;
        }   // MessageBoxShow

        /// <summary>
        /// Same counting as the one-argument overload; keep all overloads matched when changing
        /// one.
        /// </summary>
        public static DialogResult Show(string text, string caption)
        {
            // Get things rolling
            if (mInstanceCount < 0)
                mInstanceCount = 1;
            else
                ++mInstanceCount;

            DialogResult rc = System.Windows.Forms.MessageBox.Show(text, caption);

            --mInstanceCount;

            return rc;
        }   // MessageBoxShow

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // Get things rolling
            if (mInstanceCount < 0)
                mInstanceCount = 1;
            else
                ++mInstanceCount;

            DialogResult rc = System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon, defaultButton);

            --mInstanceCount;

            return rc;
        }   // MessageBox
    }   // class MessageBox

}   // namespace SolneLor
