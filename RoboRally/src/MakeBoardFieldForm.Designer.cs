namespace RoboRally
{
    partial class MakeBoardFieldForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.loadMapButton = new System.Windows.Forms.Button();
            this.editFlagsButton = new System.Windows.Forms.Button();
            this.saveMapButton = new System.Windows.Forms.Button();
            this.nameLabel = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.livesLabel = new System.Windows.Forms.Label();
            this.livesUpDown = new System.Windows.Forms.NumericUpDown();
            this.directionLabel = new System.Windows.Forms.Label();
            this.directionComboBox = new System.Windows.Forms.ComboBox();
            this.timeLabel = new System.Windows.Forms.Label();
            this.timeUpDown = new System.Windows.Forms.NumericUpDown();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.livesUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // loadMapButton
            // 
            this.loadMapButton.Location = new System.Drawing.Point(575, 10);
            this.loadMapButton.Name = "loadMapButton";
            this.loadMapButton.Size = new System.Drawing.Size(150, 23);
            this.loadMapButton.Text = "Load map";
            this.loadMapButton.Click += new System.EventHandler(this.loadMapButton_Click);
            // 
            // editFlagsButton
            // 
            this.editFlagsButton.Location = new System.Drawing.Point(575, 40);
            this.editFlagsButton.Name = "editFlagsButton";
            this.editFlagsButton.Size = new System.Drawing.Size(150, 23);
            this.editFlagsButton.Text = "Edit flags";
            this.editFlagsButton.Click += new System.EventHandler(this.editFlagsButton_Click);
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(575, 80);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Text = "Map name:";
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(575, 98);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(150, 20);
            // 
            // saveMapButton
            // 
            this.saveMapButton.Location = new System.Drawing.Point(575, 124);
            this.saveMapButton.Name = "saveMapButton";
            this.saveMapButton.Size = new System.Drawing.Size(150, 23);
            this.saveMapButton.Text = "Save map";
            this.saveMapButton.Click += new System.EventHandler(this.saveMapButton_Click);
            // 
            // livesLabel
            // 
            this.livesLabel.AutoSize = true;
            this.livesLabel.Location = new System.Drawing.Point(575, 175);
            this.livesLabel.Name = "livesLabel";
            this.livesLabel.Text = "Lives:";
            // 
            // livesUpDown
            // 
            this.livesUpDown.Location = new System.Drawing.Point(575, 193);
            this.livesUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.livesUpDown.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.livesUpDown.Value = new decimal(new int[] { 3, 0, 0, 0 });
            this.livesUpDown.Name = "livesUpDown";
            this.livesUpDown.Size = new System.Drawing.Size(150, 20);
            // 
            // directionLabel
            // 
            this.directionLabel.AutoSize = true;
            this.directionLabel.Location = new System.Drawing.Point(575, 225);
            this.directionLabel.Name = "directionLabel";
            this.directionLabel.Text = "Robots start facing:";
            // 
            // directionComboBox
            // 
            this.directionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.directionComboBox.Location = new System.Drawing.Point(575, 243);
            this.directionComboBox.Name = "directionComboBox";
            this.directionComboBox.Size = new System.Drawing.Size(150, 21);
            // 
            // timeLabel
            // 
            this.timeLabel.AutoSize = true;
            this.timeLabel.Location = new System.Drawing.Point(575, 275);
            this.timeLabel.Name = "timeLabel";
            this.timeLabel.Text = "Seconds to program (0 = no limit):";
            // 
            // timeUpDown
            // 
            this.timeUpDown.Location = new System.Drawing.Point(575, 293);
            this.timeUpDown.Maximum = new decimal(new int[] { 600, 0, 0, 0 });
            this.timeUpDown.Name = "timeUpDown";
            this.timeUpDown.Size = new System.Drawing.Size(150, 20);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(575, 530);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(70, 23);
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(655, 530);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(70, 23);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // MakeBoardFieldForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(980, 565);
            this.Controls.Add(this.loadMapButton);
            this.Controls.Add(this.editFlagsButton);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.saveMapButton);
            this.Controls.Add(this.livesLabel);
            this.Controls.Add(this.livesUpDown);
            this.Controls.Add(this.directionLabel);
            this.Controls.Add(this.directionComboBox);
            this.Controls.Add(this.timeLabel);
            this.Controls.Add(this.timeUpDown);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MakeBoardFieldForm";
            this.Text = "New game: map";
            ((System.ComponentModel.ISupportInitialize)(this.livesUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button loadMapButton;
        private System.Windows.Forms.Button editFlagsButton;
        private System.Windows.Forms.Button saveMapButton;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label livesLabel;
        private System.Windows.Forms.NumericUpDown livesUpDown;
        private System.Windows.Forms.Label directionLabel;
        private System.Windows.Forms.ComboBox directionComboBox;
        private System.Windows.Forms.Label timeLabel;
        private System.Windows.Forms.NumericUpDown timeUpDown;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
