namespace CreateMPlayerLibrary
{
    partial class CreateLibrary
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateLibrary));
            this.browseLibrary = new System.Windows.Forms.FolderBrowserDialog();
            this.CreateMusicLibrary = new System.Windows.Forms.Timer(this.components);
            this.txtLocation = new System.Windows.Forms.TextBox();
            this.lblLocation = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnGenerateLibrary = new System.Windows.Forms.Button();
            this.ctrlPLibary = new System.Windows.Forms.ProgressBar();
            this.lblProgress = new System.Windows.Forms.Label();
            this.ctrlGLibrary = new System.Windows.Forms.GroupBox();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnPause = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.ctrlGLibrary.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // CreateMusicLibrary
            // 
            this.CreateMusicLibrary.Interval = 10;
            this.CreateMusicLibrary.Tick += new System.EventHandler(this.CreateMusicLibrary_Tick);
            // 
            // txtLocation
            // 
            this.txtLocation.BackColor = System.Drawing.SystemColors.Window;
            this.txtLocation.Location = new System.Drawing.Point(139, 25);
            this.txtLocation.Name = "txtLocation";
            this.txtLocation.ReadOnly = true;
            this.txtLocation.Size = new System.Drawing.Size(231, 21);
            this.txtLocation.TabIndex = 1;
            // 
            // lblLocation
            // 
            this.lblLocation.AutoSize = true;
            this.lblLocation.Location = new System.Drawing.Point(71, 28);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(57, 15);
            this.lblLocation.TabIndex = 2;
            this.lblLocation.Text = "Location:";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(376, 22);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(112, 27);
            this.btnBrowse.TabIndex = 3;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnGenerateLibrary
            // 
            this.btnGenerateLibrary.Location = new System.Drawing.Point(139, 67);
            this.btnGenerateLibrary.Name = "btnGenerateLibrary";
            this.btnGenerateLibrary.Size = new System.Drawing.Size(112, 27);
            this.btnGenerateLibrary.TabIndex = 5;
            this.btnGenerateLibrary.Text = "Generate Library";
            this.btnGenerateLibrary.UseVisualStyleBackColor = true;
            this.btnGenerateLibrary.Click += new System.EventHandler(this.btnGenerateLibrary_Click);
            // 
            // ctrlPLibary
            // 
            this.ctrlPLibary.Location = new System.Drawing.Point(74, 145);
            this.ctrlPLibary.MarqueeAnimationSpeed = 50;
            this.ctrlPLibary.Name = "ctrlPLibary";
            this.ctrlPLibary.Size = new System.Drawing.Size(414, 27);
            this.ctrlPLibary.TabIndex = 6;
            // 
            // lblProgress
            // 
            this.lblProgress.AutoSize = true;
            this.lblProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProgress.Location = new System.Drawing.Point(249, 117);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(64, 15);
            this.lblProgress.TabIndex = 7;
            this.lblProgress.Text = "Progress";
            // 
            // ctrlGLibrary
            // 
            this.ctrlGLibrary.Controls.Add(this.btnStop);
            this.ctrlGLibrary.Controls.Add(this.btnPause);
            this.ctrlGLibrary.Controls.Add(this.lblProgress);
            this.ctrlGLibrary.Controls.Add(this.ctrlPLibary);
            this.ctrlGLibrary.Controls.Add(this.btnGenerateLibrary);
            this.ctrlGLibrary.Controls.Add(this.btnBrowse);
            this.ctrlGLibrary.Controls.Add(this.lblLocation);
            this.ctrlGLibrary.Controls.Add(this.txtLocation);
            this.ctrlGLibrary.Location = new System.Drawing.Point(14, 14);
            this.ctrlGLibrary.Name = "ctrlGLibrary";
            this.ctrlGLibrary.Size = new System.Drawing.Size(559, 192);
            this.ctrlGLibrary.TabIndex = 0;
            this.ctrlGLibrary.TabStop = false;
            this.ctrlGLibrary.Text = "Music Library";
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(376, 67);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(112, 27);
            this.btnStop.TabIndex = 9;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnPause
            // 
            this.btnPause.Enabled = false;
            this.btnPause.Location = new System.Drawing.Point(258, 67);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(112, 27);
            this.btnPause.TabIndex = 8;
            this.btnPause.Text = "Pause";
            this.btnPause.UseVisualStyleBackColor = true;
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 222);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(586, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(76, 17);
            this.lblStatus.Text = "Status: Ready";
            // 
            // CreateLibrary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(586, 244);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.ctrlGLibrary);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "CreateLibrary";
            this.Text = "Setup M-Player Library";
            this.Load += new System.EventHandler(this.CreateLibrary_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CreateLibrary_FormClosing);
            this.ctrlGLibrary.ResumeLayout(false);
            this.ctrlGLibrary.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.FolderBrowserDialog browseLibrary;
        private System.Windows.Forms.Timer CreateMusicLibrary;
        private System.Windows.Forms.TextBox txtLocation;
        private System.Windows.Forms.Label lblLocation;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnGenerateLibrary;
        private System.Windows.Forms.ProgressBar ctrlPLibary;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.GroupBox ctrlGLibrary;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.Button btnPause;
        private System.Windows.Forms.Button btnStop;
    }
}
