using System;
using System.Windows.Forms;

namespace SolneLor
{
    /// <summary>
    /// A text box that completes what is typed from a list: the first item starting with the
    /// typed text (case ignored) is filled in, with the completed part selected so that typing
    /// on replaces it. Backspace and Delete do not complete.
    /// </summary>
    class AutoCompleteTextBox : TextBox
    {
        private string[] items = new string[0];
        private bool erasing;
        private bool completing;

        public AutoCompleteTextBox()
        {
            // frmMesg gives it a transparent background.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public void SetItems(string[] items)
        {
            this.items = items;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            erasing = e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete;
            base.OnKeyDown(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (completing || erasing || Text.Length == 0 || SelectionStart != Text.Length)
                return;
            string typed = Text;
            foreach (string item in items)
            {
                if (item.StartsWith(typed, StringComparison.CurrentCultureIgnoreCase))
                {
                    completing = true;
                    Text = item;
                    completing = false;
                    Select(typed.Length, item.Length - typed.Length);
                    break;
                }
            }
        }
    }
}
