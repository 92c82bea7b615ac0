namespace GarvoTec.SkeletonAnalyzer
{
    partial class frmMain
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pictureBoxSkeleton = new System.Windows.Forms.PictureBox();
            this.pictureBoxWithoutBackground = new System.Windows.Forms.PictureBox();
            this.pictureBoxWithBackground = new System.Windows.Forms.PictureBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.buttonLoadNext = new System.Windows.Forms.Button();
            this.textBoxFolderLocation = new System.Windows.Forms.TextBox();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.buttonSelectFolder = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelSkeletonLinesCount = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonDrawSkeleton = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSkeleton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWithoutBackground)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWithBackground)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.pictureBoxSkeleton);
            this.groupBox1.Controls.Add(this.pictureBoxWithoutBackground);
            this.groupBox1.Controls.Add(this.pictureBoxWithBackground);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(778, 276);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Images";
            // 
            // pictureBoxSkeleton
            // 
            this.pictureBoxSkeleton.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxSkeleton.Location = new System.Drawing.Point(518, 20);
            this.pictureBoxSkeleton.Name = "pictureBoxSkeleton";
            this.pictureBoxSkeleton.Size = new System.Drawing.Size(250, 250);
            this.pictureBoxSkeleton.TabIndex = 2;
            this.pictureBoxSkeleton.TabStop = false;
            // 
            // pictureBoxWithoutBackground
            // 
            this.pictureBoxWithoutBackground.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxWithoutBackground.Location = new System.Drawing.Point(262, 20);
            this.pictureBoxWithoutBackground.Name = "pictureBoxWithoutBackground";
            this.pictureBoxWithoutBackground.Size = new System.Drawing.Size(250, 250);
            this.pictureBoxWithoutBackground.TabIndex = 1;
            this.pictureBoxWithoutBackground.TabStop = false;
            // 
            // pictureBoxWithBackground
            // 
            this.pictureBoxWithBackground.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxWithBackground.Location = new System.Drawing.Point(6, 19);
            this.pictureBoxWithBackground.Name = "pictureBoxWithBackground";
            this.pictureBoxWithBackground.Size = new System.Drawing.Size(250, 250);
            this.pictureBoxWithBackground.TabIndex = 0;
            this.pictureBoxWithBackground.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.panel2);
            this.groupBox2.Controls.Add(this.panel1);
            this.groupBox2.Location = new System.Drawing.Point(12, 294);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(778, 161);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Controls";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.buttonLoadNext);
            this.panel2.Controls.Add(this.textBoxFolderLocation);
            this.panel2.Controls.Add(this.buttonLoad);
            this.panel2.Controls.Add(this.buttonSelectFolder);
            this.panel2.Location = new System.Drawing.Point(6, 16);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(359, 139);
            this.panel2.TabIndex = 5;
            // 
            // buttonLoadNext
            // 
            this.buttonLoadNext.Location = new System.Drawing.Point(270, 70);
            this.buttonLoadNext.Name = "buttonLoadNext";
            this.buttonLoadNext.Size = new System.Drawing.Size(75, 23);
            this.buttonLoadNext.TabIndex = 9;
            this.buttonLoadNext.Text = "Load Next";
            this.buttonLoadNext.UseVisualStyleBackColor = true;
            this.buttonLoadNext.Click += new System.EventHandler(this.buttonLoadNext_Click);
            // 
            // textBoxFolderLocation
            // 
            this.textBoxFolderLocation.Location = new System.Drawing.Point(14, 15);
            this.textBoxFolderLocation.Name = "textBoxFolderLocation";
            this.textBoxFolderLocation.Size = new System.Drawing.Size(250, 20);
            this.textBoxFolderLocation.TabIndex = 6;
            // 
            // buttonLoad
            // 
            this.buttonLoad.Location = new System.Drawing.Point(270, 41);
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.Size = new System.Drawing.Size(75, 23);
            this.buttonLoad.TabIndex = 8;
            this.buttonLoad.Text = "Load";
            this.buttonLoad.UseVisualStyleBackColor = true;
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // buttonSelectFolder
            // 
            this.buttonSelectFolder.Location = new System.Drawing.Point(270, 12);
            this.buttonSelectFolder.Name = "buttonSelectFolder";
            this.buttonSelectFolder.Size = new System.Drawing.Size(75, 23);
            this.buttonSelectFolder.TabIndex = 7;
            this.buttonSelectFolder.Text = "Select folder";
            this.buttonSelectFolder.UseVisualStyleBackColor = true;
            this.buttonSelectFolder.Click += new System.EventHandler(this.buttonSelectFolder_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelSkeletonLinesCount);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.buttonDrawSkeleton);
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Location = new System.Drawing.Point(371, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(397, 139);
            this.panel1.TabIndex = 4;
            // 
            // labelSkeletonLinesCount
            // 
            this.labelSkeletonLinesCount.AutoSize = true;
            this.labelSkeletonLinesCount.Location = new System.Drawing.Point(133, 12);
            this.labelSkeletonLinesCount.Name = "labelSkeletonLinesCount";
            this.labelSkeletonLinesCount.Size = new System.Drawing.Size(0, 13);
            this.labelSkeletonLinesCount.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(122, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Lines count in skeleton: ";
            // 
            // buttonDrawSkeleton
            // 
            this.buttonDrawSkeleton.Location = new System.Drawing.Point(266, 39);
            this.buttonDrawSkeleton.Name = "buttonDrawSkeleton";
            this.buttonDrawSkeleton.Size = new System.Drawing.Size(128, 23);
            this.buttonDrawSkeleton.TabIndex = 1;
            this.buttonDrawSkeleton.Text = "Draw Skeleton";
            this.buttonDrawSkeleton.UseVisualStyleBackColor = true;
            this.buttonDrawSkeleton.Click += new System.EventHandler(this.buttonDrawSkeleton_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "Only Skeleton",
            "Skeleton on hand",
            "Skeleton on image"});
            this.comboBox1.Location = new System.Drawing.Point(3, 41);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(255, 21);
            this.comboBox1.TabIndex = 0;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(803, 465);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "frmMain";
            this.Text = "Form1";
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSkeleton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWithoutBackground)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWithBackground)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox pictureBoxSkeleton;
        private System.Windows.Forms.PictureBox pictureBoxWithoutBackground;
        private System.Windows.Forms.PictureBox pictureBoxWithBackground;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button buttonLoadNext;
        private System.Windows.Forms.TextBox textBoxFolderLocation;
        private System.Windows.Forms.Button buttonLoad;
        private System.Windows.Forms.Button buttonSelectFolder;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonDrawSkeleton;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelSkeletonLinesCount;
    }
}
