using System;
using System.Drawing;
using System.Windows.Forms;

namespace NoDupe
{
    class DoNotAskBox
    {
        /// <summary>
        /// Displays a message box which also provides a "Do not prompt me again" 
        /// checkbox that lets users indicate whether the application should display
        /// this query again.
        /// </summary>
        /// <param name="promptText">The text to be displayed to the user.
        /// </param>
        /// <param name="title">The text to be display in the title bar of the form.
        /// </param>
        /// <returns>
        /// Returns a DialogResult indicating which button was pressed by the user
        /// (either DialogResult.Yes or DialogResult.No) along with the state of the 
        /// "Do not display this prompt again" checkbox. When the user checks the 
        /// "do not display this prompt again" checkbox, the dialog box will set
        /// checkedValue to true.
        /// </returns>
        public static DialogResult Show(string title, 
            string promptText, 
            bool showOKonly, 
            out bool checkedValue)
        {
            // Declared outside the try so the finally block can dispose whatever was created
            // before a failure.
            Form form = null;
            Label label = null;
            Button buttonYes = null;
            Button buttonNo = null;
            CheckBox checkBox = null;
            DialogResult returnValue;
            
            try 
            {
                // **** Create the form
                form = new Form();
                label = new Label();
                buttonYes = new Button();
                buttonNo = new Button();
                checkBox = new CheckBox();

                // **** Set the text for the form and its controls
                form.Text = title;
                label.Text = promptText;
                label.TextAlign = ContentAlignment.MiddleCenter;
                checkBox.Checked = false;
                checkBox.Text = "Do not show this again";

                // In OK-only mode both buttons read OK and both return DialogResult.OK.
                buttonYes.Text = showOKonly ? "OK" : "Yes";                
                buttonNo.Text =  showOKonly ? "OK" : "No";
                buttonYes.DialogResult = showOKonly ? DialogResult.OK : DialogResult.Yes;
                buttonNo.DialogResult  = showOKonly ? DialogResult.OK : DialogResult.No;

                // **** Define the border style of the form to a dialog box
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.AcceptButton = buttonYes;

                // **** Set the dimensions for the form and its controls
                label.SetBounds(9, 10, 372, 13);
                buttonYes.SetBounds(228, 72, 75, 23);
                buttonNo.SetBounds(309, 72, 75, 23);
                checkBox.SetBounds(9, 100, 200, 23);

                label.AutoSize = true;
                buttonYes.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
                buttonNo.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
                checkBox.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;

                // **** Add the controls to the form
                form.ClientSize = new Size(396, 130);
                // In OK-only mode only buttonNo is added, so a single OK button appears at the
                // right.
                form.Controls.AddRange(showOKonly ? new Control[] 
                    { label, buttonNo, checkBox } : new Control[] { label, buttonNo, checkBox, buttonYes });
                // The controls are added before this resize so the right-anchored buttons follow
                // the new right edge. The AutoSize label sets the width: a label ending at x=450
                // gives 460, and a short one still gives 300.
                form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);

                // **** Display the form
                returnValue = form.ShowDialog();
                // Read before the finally block disposes the checkbox.
                checkedValue = checkBox.Checked;
            } // try

            finally 
            {
                // **** Clean up
                if (buttonNo != null)
                    buttonNo.Dispose();
                if (checkBox != null)
                    checkBox.Dispose();
                if (buttonYes != null)
                    buttonYes.Dispose();
                if (label != null)
                    label.Dispose();
                if (form != null)
                    form.Dispose();
            }
            return returnValue;
        } // Show
    }
}
