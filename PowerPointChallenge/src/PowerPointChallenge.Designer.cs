namespace PowerPointChallenge
{
    partial class PowerPointChallenge
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.thresholdLabel = new System.Windows.Forms.Label();
            this.thresholdValue1 = new System.Windows.Forms.Label();
            this.thresholdValue2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.originalImage = new Emgu.CV.UI.ImageBox();
            this.grayImage = new Emgu.CV.UI.ImageBox();
            this.angleLabel = new System.Windows.Forms.Label();
            this.angleValue = new System.Windows.Forms.Label();
            this.timeLabel = new System.Windows.Forms.Label();
            this.timeValue = new System.Windows.Forms.Label();
            this.velocityLabel = new System.Windows.Forms.Label();
            this.velocityValue = new System.Windows.Forms.Label();
            this.fpsLabel = new System.Windows.Forms.Label();
            this.fpsValue = new System.Windows.Forms.Label();
            this.slideLabel = new System.Windows.Forms.Label();
            this.slideValue = new System.Windows.Forms.Label();
            this.startButton = new System.Windows.Forms.Button();
            this.statusValue = new System.Windows.Forms.Label();
            this.resetButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.slideshowCheck = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.originalImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grayImage)).BeginInit();
            this.SuspendLayout();
            // 
            // thresholdLabel
            // 
            this.thresholdLabel.AutoSize = true;
            this.thresholdLabel.BackColor = System.Drawing.SystemColors.Control;
            this.thresholdLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.thresholdLabel.ForeColor = System.Drawing.Color.Black;
            this.thresholdLabel.Location = new System.Drawing.Point(522, 27);
            this.thresholdLabel.Name = "thresholdLabel";
            this.thresholdLabel.Size = new System.Drawing.Size(124, 14);
            this.thresholdLabel.TabIndex = 0;
            this.thresholdLabel.Text = "Threshold Binary:";
            // 
            // thresholdValue1
            // 
            this.thresholdValue1.BackColor = System.Drawing.SystemColors.Control;
            this.thresholdValue1.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.thresholdValue1.ForeColor = System.Drawing.Color.Black;
            this.thresholdValue1.Location = new System.Drawing.Point(655, 27);
            this.thresholdValue1.Name = "thresholdValue1";
            this.thresholdValue1.Size = new System.Drawing.Size(36, 15);
            this.thresholdValue1.TabIndex = 1;
            this.thresholdValue1.Text = "000";
            this.thresholdValue1.Click += new System.EventHandler(this.thresholdValue1_Click);
            // 
            // thresholdValue2
            // 
            this.thresholdValue2.BackColor = System.Drawing.SystemColors.Control;
            this.thresholdValue2.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.thresholdValue2.ForeColor = System.Drawing.Color.Black;
            this.thresholdValue2.Location = new System.Drawing.Point(682, 27);
            this.thresholdValue2.Name = "thresholdValue2";
            this.thresholdValue2.Size = new System.Drawing.Size(31, 14);
            this.thresholdValue2.TabIndex = 2;
            this.thresholdValue2.Text = "000";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(503, 71);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 3;
            // 
            // originalImage
            // 
            this.originalImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.originalImage.Location = new System.Drawing.Point(12, 10);
            this.originalImage.Name = "originalImage";
            this.originalImage.Size = new System.Drawing.Size(250, 188);
            this.originalImage.TabIndex = 4;
            this.originalImage.TabStop = false;
            // 
            // grayImage
            // 
            this.grayImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.grayImage.Location = new System.Drawing.Point(266, 10);
            this.grayImage.Name = "grayImage";
            this.grayImage.Size = new System.Drawing.Size(250, 188);
            this.grayImage.TabIndex = 5;
            this.grayImage.TabStop = false;
            // 
            // angleLabel
            // 
            this.angleLabel.BackColor = System.Drawing.SystemColors.Control;
            this.angleLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.angleLabel.ForeColor = System.Drawing.Color.Black;
            this.angleLabel.Location = new System.Drawing.Point(579, 51);
            this.angleLabel.Name = "angleLabel";
            this.angleLabel.Size = new System.Drawing.Size(63, 13);
            this.angleLabel.TabIndex = 6;
            this.angleLabel.Text = "Angle";
            this.angleLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // angleValue
            // 
            this.angleValue.AutoSize = true;
            this.angleValue.BackColor = System.Drawing.SystemColors.Control;
            this.angleValue.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.angleValue.ForeColor = System.Drawing.Color.Black;
            this.angleValue.Location = new System.Drawing.Point(667, 51);
            this.angleValue.Name = "angleValue";
            this.angleValue.Size = new System.Drawing.Size(0, 14);
            this.angleValue.TabIndex = 7;
            // 
            // timeLabel
            // 
            this.timeLabel.BackColor = System.Drawing.SystemColors.Control;
            this.timeLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.timeLabel.ForeColor = System.Drawing.Color.Black;
            this.timeLabel.Location = new System.Drawing.Point(579, 74);
            this.timeLabel.Name = "timeLabel";
            this.timeLabel.Size = new System.Drawing.Size(63, 14);
            this.timeLabel.TabIndex = 8;
            this.timeLabel.Text = "Time";
            this.timeLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // timeValue
            // 
            this.timeValue.AutoSize = true;
            this.timeValue.BackColor = System.Drawing.SystemColors.Control;
            this.timeValue.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.timeValue.ForeColor = System.Drawing.Color.Black;
            this.timeValue.Location = new System.Drawing.Point(667, 74);
            this.timeValue.Name = "timeValue";
            this.timeValue.Size = new System.Drawing.Size(0, 14);
            this.timeValue.TabIndex = 9;
            // 
            // velocityLabel
            // 
            this.velocityLabel.BackColor = System.Drawing.SystemColors.Control;
            this.velocityLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.velocityLabel.ForeColor = System.Drawing.Color.Black;
            this.velocityLabel.Location = new System.Drawing.Point(582, 97);
            this.velocityLabel.Name = "velocityLabel";
            this.velocityLabel.Size = new System.Drawing.Size(63, 14);
            this.velocityLabel.TabIndex = 10;
            this.velocityLabel.Text = "Velocity";
            this.velocityLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // velocityValue
            // 
            this.velocityValue.AutoSize = true;
            this.velocityValue.BackColor = System.Drawing.SystemColors.Control;
            this.velocityValue.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.velocityValue.ForeColor = System.Drawing.Color.Black;
            this.velocityValue.Location = new System.Drawing.Point(667, 96);
            this.velocityValue.Name = "velocityValue";
            this.velocityValue.Size = new System.Drawing.Size(0, 14);
            this.velocityValue.TabIndex = 11;
            // 
            // fpsLabel
            // 
            this.fpsLabel.BackColor = System.Drawing.SystemColors.Control;
            this.fpsLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fpsLabel.ForeColor = System.Drawing.Color.Black;
            this.fpsLabel.Location = new System.Drawing.Point(582, 115);
            this.fpsLabel.Name = "fpsLabel";
            this.fpsLabel.Size = new System.Drawing.Size(63, 19);
            this.fpsLabel.TabIndex = 12;
            this.fpsLabel.Text = "SPS*";
            this.fpsLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // fpsValue
            // 
            this.fpsValue.AutoSize = true;
            this.fpsValue.BackColor = System.Drawing.SystemColors.Control;
            this.fpsValue.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fpsValue.ForeColor = System.Drawing.Color.Black;
            this.fpsValue.Location = new System.Drawing.Point(667, 120);
            this.fpsValue.Name = "fpsValue";
            this.fpsValue.Size = new System.Drawing.Size(0, 14);
            this.fpsValue.TabIndex = 13;
            // 
            // slideLabel
            // 
            this.slideLabel.BackColor = System.Drawing.SystemColors.Control;
            this.slideLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.slideLabel.ForeColor = System.Drawing.Color.Black;
            this.slideLabel.Location = new System.Drawing.Point(582, 147);
            this.slideLabel.Name = "slideLabel";
            this.slideLabel.Size = new System.Drawing.Size(63, 13);
            this.slideLabel.TabIndex = 14;
            this.slideLabel.Text = "Slide#";
            this.slideLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // slideValue
            // 
            this.slideValue.AutoSize = true;
            this.slideValue.BackColor = System.Drawing.SystemColors.Control;
            this.slideValue.ForeColor = System.Drawing.Color.Black;
            this.slideValue.Location = new System.Drawing.Point(667, 147);
            this.slideValue.Name = "slideValue";
            this.slideValue.Size = new System.Drawing.Size(0, 13);
            this.slideValue.TabIndex = 15;
            // 
            // startButton
            // 
            this.startButton.BackColor = System.Drawing.SystemColors.Control;
            this.startButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.startButton.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.startButton.ForeColor = System.Drawing.Color.Black;
            this.startButton.Location = new System.Drawing.Point(541, 220);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(75, 23);
            this.startButton.TabIndex = 16;
            this.startButton.Text = "Start";
            this.startButton.UseVisualStyleBackColor = false;
            this.startButton.Click += new System.EventHandler(this.StartCapture_Click);
            // 
            // statusValue
            // 
            this.statusValue.BackColor = System.Drawing.SystemColors.Control;
            this.statusValue.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusValue.ForeColor = System.Drawing.Color.Black;
            this.statusValue.Location = new System.Drawing.Point(28, 210);
            this.statusValue.Name = "statusValue";
            this.statusValue.Size = new System.Drawing.Size(472, 54);
            this.statusValue.TabIndex = 17;
            this.statusValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // resetButton
            // 
            this.resetButton.BackColor = System.Drawing.SystemColors.Control;
            this.resetButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.resetButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.resetButton.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.resetButton.ForeColor = System.Drawing.Color.Black;
            this.resetButton.Location = new System.Drawing.Point(629, 220);
            this.resetButton.Name = "resetButton";
            this.resetButton.Size = new System.Drawing.Size(75, 23);
            this.resetButton.TabIndex = 18;
            this.resetButton.Text = "Reset";
            this.resetButton.UseVisualStyleBackColor = false;
            this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.SystemColors.Control;
            this.label2.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(568, 169);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 14);
            this.label2.TabIndex = 19;
            this.label2.Text = "SlideShow";
            // 
            // slideshowCheck
            // 
            this.slideshowCheck.AutoSize = true;
            this.slideshowCheck.BackColor = System.Drawing.SystemColors.Control;
            this.slideshowCheck.ForeColor = System.Drawing.Color.Black;
            this.slideshowCheck.Location = new System.Drawing.Point(660, 169);
            this.slideshowCheck.Name = "slideshowCheck";
            this.slideshowCheck.Size = new System.Drawing.Size(15, 14);
            this.slideshowCheck.TabIndex = 20;
            this.slideshowCheck.UseVisualStyleBackColor = false;
            this.slideshowCheck.Click += new System.EventHandler(this.slideshowCheck_Click);
            // 
            // PowerPointChallenge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(720, 273);
            this.Controls.Add(this.slideshowCheck);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.resetButton);
            this.Controls.Add(this.statusValue);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.slideValue);
            this.Controls.Add(this.slideLabel);
            this.Controls.Add(this.fpsValue);
            this.Controls.Add(this.fpsLabel);
            this.Controls.Add(this.velocityValue);
            this.Controls.Add(this.velocityLabel);
            this.Controls.Add(this.timeValue);
            this.Controls.Add(this.timeLabel);
            this.Controls.Add(this.angleValue);
            this.Controls.Add(this.angleLabel);
            this.Controls.Add(this.grayImage);
            this.Controls.Add(this.originalImage);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.thresholdValue2);
            this.Controls.Add(this.thresholdValue1);
            this.Controls.Add(this.thresholdLabel);
            this.KeyPreview = true;
            this.Name = "PowerPointChallenge";
            this.Text = "PowerPointChallenge";
            this.Load += new System.EventHandler(this.CreativePowerPoint_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CreativePowerPoint_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.originalImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grayImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label thresholdLabel;
        private System.Windows.Forms.Label thresholdValue1;
        private System.Windows.Forms.Label thresholdValue2;
        private System.Windows.Forms.Label label1;
        private Emgu.CV.UI.ImageBox originalImage;
        private Emgu.CV.UI.ImageBox grayImage;
        private System.Windows.Forms.Label angleLabel;
        private System.Windows.Forms.Label angleValue;
        private System.Windows.Forms.Label timeLabel;
        private System.Windows.Forms.Label timeValue;
        private System.Windows.Forms.Label velocityLabel;
        private System.Windows.Forms.Label velocityValue;
        private System.Windows.Forms.Label fpsLabel;
        private System.Windows.Forms.Label fpsValue;
        private System.Windows.Forms.Label slideLabel;
        private System.Windows.Forms.Label slideValue;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.Label statusValue;
        private System.Windows.Forms.Button resetButton;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox slideshowCheck;
    }
}
