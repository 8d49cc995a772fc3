/*
 * Wraps two custom modal forms behind MessageBox-style static Show calls that return a
 * DialogResult.
 */
using System.Windows.Forms;

namespace ModToaster
{
    public class MTMessageBox
    {
        public static DialogResult Show(string question)
        {
            using (YesNoForm dlg = new YesNoForm(question))
            {
                // ShowDialog blocks until the form closes, so Result holds the user's answer
                // before the using block disposes the form.
                dlg.ShowDialog();

                return dlg.Result;
            }
        }

        public static DialogResult Show(string title, string info)
        {
            using (NotificationForm dlg = new NotificationForm(title, info, true))
            {
                dlg.ShowDialog();
            }
            // This is always OK, whether the user or an engine event closed the notice.
            return DialogResult.OK;
        }
    }
}
