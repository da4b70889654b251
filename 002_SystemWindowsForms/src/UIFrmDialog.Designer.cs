using System.Drawing;

namespace System.Windows.Forms
{
    partial class UIFrmDialog
    {
        private System.ComponentModel.IContainer components = null;

        private Label lblMsg;

        private Panel pBottom;

        private UIButton command;

        private UIButton command2;

        private CheckBox checkbox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblMsg = new Label();
            this.pBottom = new Panel();
            this.checkbox = new CheckBox();
            this.command2 = new UIButton();
            this.command = new UIButton();
            this.pBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.Location = new Point(14, 47);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(0, 19);
            this.lblMsg.TabIndex = 4;
            // 
            // pBottom
            // 
            this.pBottom.Controls.Add(this.checkbox);
            this.pBottom.Controls.Add(this.command2);
            this.pBottom.Controls.Add(this.command);
            this.pBottom.Dock = DockStyle.Bottom;
            this.pBottom.Location = new Point(1, 120);
            this.pBottom.Name = "pBottom";
            this.pBottom.Padding = new Padding(1);
            this.pBottom.Size = new Size(404, 50);
            this.pBottom.TabIndex = 5;
            // 
            // checkbox
            // 
            this.checkbox.AutoSize = true;
            this.checkbox.ForeColor = Color.Black;
            this.checkbox.Location = new Point(4, 14);
            this.checkbox.Name = "checkbox";
            this.checkbox.Size = new Size(95, 23);
            this.checkbox.TabIndex = 9;
            this.checkbox.Text = "checkBox1";
            this.checkbox.UseVisualStyleBackColor = true;
            this.checkbox.CheckedChanged += new EventHandler(this.checkbox_CheckedChanged);
            // 
            // command2
            // 
            this.command2.Anchor = AnchorStyles.None;
            this.command2.Corner = 0;
            this.command2.DialogResult = DialogResult.Cancel;
            this.command2.FlatAppearance.BorderColor = Color.Black;
            this.command2.FlatStyle = FlatStyle.Flat;
            this.command2.ForeColor = Color.Black;
            this.command2.HoverForeColor = null;
            this.command2.IsMouseHover = false;
            this.command2.Location = new Point(230, 7);
            this.command2.Name = "command2";
            this.command2.Size = new Size(86, 34);
            this.command2.TabIndex = 7;
            this.command2.Text = "取消";
            this.command2.ToolTip = null;
            this.command2.UseVisualStyleBackColor = true;
            // 
            // command
            // 
            this.command.Anchor = AnchorStyles.None;
            this.command.Corner = 0;
            this.command.DialogResult = DialogResult.OK;
            this.command.FlatAppearance.BorderColor = Color.Black;
            this.command.FlatStyle = FlatStyle.Flat;
            this.command.ForeColor = Color.Black;
            this.command.HoverForeColor = null;
            this.command.IsMouseHover = false;
            this.command.Location = new Point(113, 7);
            this.command.Name = "command";
            this.command.Size = new Size(86, 34);
            this.command.TabIndex = 6;
            this.command.Text = "好的";
            this.command.ToolTip = null;
            this.command.UseVisualStyleBackColor = true;
            // 
            // UIFrmDialog
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BorderColor = Color.FromArgb(90, 93, 95);
            this.CaptionColor = Color.FromArgb(65, 70, 75);
            this.ClientSize = new Size(406, 170);
            this.Controls.Add(this.pBottom);
            this.Controls.Add(this.lblMsg);
            this.Font = new Font("微软雅黑", 9.5F);
            this.ForeColor = Color.White;
            this.Location = new Point(0, 0);
            this.Margin = new Padding(3, 4, 3, 4);
            this.MinimumSize = new Size(250, 120);
            this.Name = "UIFrmDialog";
            this.Padding = new Padding(1, 0, 1, 0);
            this.Text = "UIFrmDialog";
            this.pBottom.ResumeLayout(false);
            this.pBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
