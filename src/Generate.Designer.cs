namespace GenerateTool
{
    partial class Generate
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.txtNamespace = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblTable = new System.Windows.Forms.Label();
            this.BtnGenerate = new System.Windows.Forms.Button();
            this.BtnNotAtAll = new System.Windows.Forms.Button();
            this.BtnSelectAll = new System.Windows.Forms.Button();
            this.PTables = new System.Windows.Forms.Panel();
            this.Determine = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.CBDataSource = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtBaseClass = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lblView = new System.Windows.Forms.Label();
            this.PView = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.txtBaseClassView = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtNamespaceView = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.BtnNotAtAllView = new System.Windows.Forms.Button();
            this.BtnSelectAllView = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.txtTableUsing = new System.Windows.Forms.TextBox();
            this.txtViewUsing = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtNamespace
            // 
            this.txtNamespace.Location = new System.Drawing.Point(218, 69);
            this.txtNamespace.Name = "txtNamespace";
            this.txtNamespace.Size = new System.Drawing.Size(171, 21);
            this.txtNamespace.TabIndex = 17;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(161, 76);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 16;
            this.label2.Text = "命名空间";
            // 
            // lblTable
            // 
            this.lblTable.AutoSize = true;
            this.lblTable.Location = new System.Drawing.Point(21, 76);
            this.lblTable.Name = "lblTable";
            this.lblTable.Size = new System.Drawing.Size(107, 12);
            this.lblTable.TabIndex = 8;
            this.lblTable.Text = "等待绑定数据源-表";
            // 
            // BtnGenerate
            // 
            this.BtnGenerate.Location = new System.Drawing.Point(726, 771);
            this.BtnGenerate.Name = "BtnGenerate";
            this.BtnGenerate.Size = new System.Drawing.Size(75, 23);
            this.BtnGenerate.TabIndex = 15;
            this.BtnGenerate.Text = "生成";
            this.BtnGenerate.UseVisualStyleBackColor = true;
            this.BtnGenerate.Click += new System.EventHandler(this.BtnGenerate_Click);
            // 
            // BtnNotAtAll
            // 
            this.BtnNotAtAll.Location = new System.Drawing.Point(726, 83);
            this.BtnNotAtAll.Name = "BtnNotAtAll";
            this.BtnNotAtAll.Size = new System.Drawing.Size(75, 23);
            this.BtnNotAtAll.TabIndex = 14;
            this.BtnNotAtAll.Text = "全不选";
            this.BtnNotAtAll.UseVisualStyleBackColor = true;
            this.BtnNotAtAll.Click += new System.EventHandler(this.BtnNotAtAll_Click);
            // 
            // BtnSelectAll
            // 
            this.BtnSelectAll.Location = new System.Drawing.Point(632, 83);
            this.BtnSelectAll.Name = "BtnSelectAll";
            this.BtnSelectAll.Size = new System.Drawing.Size(75, 23);
            this.BtnSelectAll.TabIndex = 13;
            this.BtnSelectAll.Text = "全选";
            this.BtnSelectAll.UseVisualStyleBackColor = true;
            this.BtnSelectAll.Click += new System.EventHandler(this.BtnSelectAll_Click);
            // 
            // PTables
            // 
            this.PTables.AutoScroll = true;
            this.PTables.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PTables.Location = new System.Drawing.Point(18, 140);
            this.PTables.Name = "PTables";
            this.PTables.Size = new System.Drawing.Size(783, 292);
            this.PTables.TabIndex = 9;
            // 
            // Determine
            // 
            this.Determine.Location = new System.Drawing.Point(693, 21);
            this.Determine.Name = "Determine";
            this.Determine.Size = new System.Drawing.Size(108, 23);
            this.Determine.TabIndex = 12;
            this.Determine.Text = "绑定数据源";
            this.Determine.UseVisualStyleBackColor = true;
            this.Determine.Click += new System.EventHandler(this.Determine_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 11;
            this.label1.Text = "数据源";
            // 
            // CBDataSource
            // 
            this.CBDataSource.FormattingEnabled = true;
            this.CBDataSource.Location = new System.Drawing.Point(76, 23);
            this.CBDataSource.Name = "CBDataSource";
            this.CBDataSource.Size = new System.Drawing.Size(597, 20);
            this.CBDataSource.TabIndex = 10;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(408, 76);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 18;
            this.label3.Text = "父类";
            // 
            // txtBaseClass
            // 
            this.txtBaseClass.Location = new System.Drawing.Point(440, 71);
            this.txtBaseClass.Name = "txtBaseClass";
            this.txtBaseClass.Size = new System.Drawing.Size(171, 21);
            this.txtBaseClass.TabIndex = 19;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Red;
            this.label4.Location = new System.Drawing.Point(150, 74);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(11, 12);
            this.label4.TabIndex = 20;
            this.label4.Text = "*";
            // 
            // lblView
            // 
            this.lblView.AutoSize = true;
            this.lblView.Location = new System.Drawing.Point(21, 462);
            this.lblView.Name = "lblView";
            this.lblView.Size = new System.Drawing.Size(119, 12);
            this.lblView.TabIndex = 21;
            this.lblView.Text = "等待绑定数据源-视图";
            // 
            // PView
            // 
            this.PView.AutoScroll = true;
            this.PView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PView.Location = new System.Drawing.Point(18, 525);
            this.PView.Name = "PView";
            this.PView.Size = new System.Drawing.Size(783, 225);
            this.PView.TabIndex = 22;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.Red;
            this.label6.Location = new System.Drawing.Point(150, 461);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(11, 12);
            this.label6.TabIndex = 29;
            this.label6.Text = "*";
            // 
            // txtBaseClassView
            // 
            this.txtBaseClassView.Location = new System.Drawing.Point(440, 458);
            this.txtBaseClassView.Name = "txtBaseClassView";
            this.txtBaseClassView.Size = new System.Drawing.Size(171, 21);
            this.txtBaseClassView.TabIndex = 28;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(408, 463);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(29, 12);
            this.label7.TabIndex = 27;
            this.label7.Text = "父类";
            // 
            // txtNamespaceView
            // 
            this.txtNamespaceView.Location = new System.Drawing.Point(218, 458);
            this.txtNamespaceView.Name = "txtNamespaceView";
            this.txtNamespaceView.Size = new System.Drawing.Size(171, 21);
            this.txtNamespaceView.TabIndex = 26;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(161, 463);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 25;
            this.label8.Text = "命名空间";
            // 
            // BtnNotAtAllView
            // 
            this.BtnNotAtAllView.Location = new System.Drawing.Point(726, 471);
            this.BtnNotAtAllView.Name = "BtnNotAtAllView";
            this.BtnNotAtAllView.Size = new System.Drawing.Size(75, 23);
            this.BtnNotAtAllView.TabIndex = 24;
            this.BtnNotAtAllView.Text = "全不选";
            this.BtnNotAtAllView.UseVisualStyleBackColor = true;
            this.BtnNotAtAllView.Click += new System.EventHandler(this.BtnNotAtAllView_Click);
            // 
            // BtnSelectAllView
            // 
            this.BtnSelectAllView.Location = new System.Drawing.Point(632, 471);
            this.BtnSelectAllView.Name = "BtnSelectAllView";
            this.BtnSelectAllView.Size = new System.Drawing.Size(75, 23);
            this.BtnSelectAllView.TabIndex = 23;
            this.BtnSelectAllView.Text = "全选";
            this.BtnSelectAllView.UseVisualStyleBackColor = true;
            this.BtnSelectAllView.Click += new System.EventHandler(this.BtnSelectAllView_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(110, 104);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(107, 12);
            this.label9.TabIndex = 30;
            this.label9.Text = "额外引用多个,隔开";
            // 
            // txtTableUsing
            // 
            this.txtTableUsing.Location = new System.Drawing.Point(219, 99);
            this.txtTableUsing.Name = "txtTableUsing";
            this.txtTableUsing.Size = new System.Drawing.Size(392, 21);
            this.txtTableUsing.TabIndex = 0;
            // 
            // txtViewUsing
            // 
            this.txtViewUsing.Location = new System.Drawing.Point(218, 490);
            this.txtViewUsing.Name = "txtViewUsing";
            this.txtViewUsing.Size = new System.Drawing.Size(393, 21);
            this.txtViewUsing.TabIndex = 31;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(109, 495);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(107, 12);
            this.label5.TabIndex = 32;
            this.label5.Text = "额外引用多个,隔开";
            // 
            // Generate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(822, 813);
            this.Controls.Add(this.txtViewUsing);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtTableUsing);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtBaseClassView);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtNamespaceView);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.BtnNotAtAllView);
            this.Controls.Add(this.BtnSelectAllView);
            this.Controls.Add(this.PView);
            this.Controls.Add(this.lblView);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtBaseClass);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtNamespace);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblTable);
            this.Controls.Add(this.BtnGenerate);
            this.Controls.Add(this.BtnNotAtAll);
            this.Controls.Add(this.BtnSelectAll);
            this.Controls.Add(this.PTables);
            this.Controls.Add(this.Determine);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.CBDataSource);
            this.Name = "Generate";
            this.Text = "EF实体类生成工具";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.TextBox txtNamespace;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblTable;
        private System.Windows.Forms.Button BtnGenerate;
        private System.Windows.Forms.Button BtnNotAtAll;
        private System.Windows.Forms.Button BtnSelectAll;
        private System.Windows.Forms.Panel PTables;
        private System.Windows.Forms.Button Determine;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox CBDataSource;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtBaseClass;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblView;
        private System.Windows.Forms.Panel PView;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtBaseClassView;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtNamespaceView;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button BtnNotAtAllView;
        private System.Windows.Forms.Button BtnSelectAllView;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtTableUsing;
        private System.Windows.Forms.TextBox txtViewUsing;
        private System.Windows.Forms.Label label5;
    }
}
