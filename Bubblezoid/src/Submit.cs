using System;
using System.Windows.Forms;

namespace Bubblezoid
{
    // PC: asks for the name to send with a new high score to the online Top 10
    class Submit : Form
    {
        TextBox nameBox;
        Button submitButton;

        public Submit()
        {
            Text = "New highscore!";
            ClientSize = new System.Drawing.Size(260, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;

            nameBox = new TextBox();
            nameBox.SetBounds(10, 10, 240, 24);
            nameBox.MaxLength = 20;

            submitButton = new Button();
            submitButton.SetBounds(160, 44, 90, 26);
            submitButton.Text = "Submit";
            submitButton.Click += new EventHandler(submitButton_Click);

            Controls.Add(nameBox);
            Controls.Add(submitButton);
            AcceptButton = submitButton;
        }

        void submitButton_Click(object sender, EventArgs e)
        {
            Game1.menu.bShowScores = true;
            // The score server's address comes with its IP file
            Game1.menu.GetHostIP();
            Game1.menu.SubmitScore(nameBox.Text);
            Close();
        }
    }
}
