/*
 * Shows a borderless, topmost loading banner and runs a supplied action once the banner appears.
 * When the Shown event fires, a background task waits 100 ms and then marshals the action onto the
 * form's UI thread with Invoke, so the action may touch controls. If the action throws, a Close of
 * the form is requested through UpdateUIAsync and the exception is dropped. The caller ends the
 * dialog with OK, or the user does so by clicking the close label, which yields Abort.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using VZUtils;

namespace MB
{
    public class FrmLoading: Form    
    {
        private Action action;
        /// <summary>
        /// Captured in the private constructor, so it holds the context of the thread that creates
        /// the form.
        /// </summary>
        public SynchronizationContext Context { get; protected set; }
        
        private FrmLoading()
        {
            this.Context = SynchronizationContext.Current;
        }

        public FrmLoading(Action action)
            : this()
        {
            this.action = action;
            this.InitializeComponent();
            // Subscribed after InitializeComponent, so the action starts only once the form has
            // been shown.
            this.Shown += this.FrmLoading_Shown;
        }

        public FrmLoading(Boolean canAbort,Action action)
            : this(action)
        {
            // Runs after the chained constructors, so close already exists here; the other
            // constructor leaves the label visible.
            this.close.Visible = canAbort;
        }

        private void FrmLoading_Shown(Object sender,EventArgs e)
        {
            if (action != null)
            {
                Task.Factory.StartNew( () => 
                {
                    System.Threading.Thread.Sleep(100);
                    try
                    {
                        // Normally true here because the lambda runs on a pool thread, so the
                        // action executes on the UI thread while the task waits for it.
                        if (this.InvokeRequired)
                        {
                            this.Invoke(action);
                        }
                        else
                        {
                            action();
                        }
                    }
                    catch
                    {
                        // Invoke rethrows the action's exception here; the form is only closed and
                        // the error itself is discarded.
                        this.UpdateUIAsync(()=> 
                        {
                            try
                            {
                                this.Close();
                            }
                            catch
                            {
                            }
                        });
                    }
                });
            }
        }

        private void Close_Click(Object sender,EventArgs e)
        {
            // On a form shown with ShowDialog, setting DialogResult ends the modal loop and
            // returns Abort to the caller.
            this.DialogResult = DialogResult.Abort;
        }

        public void OK()
        {
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;
        internal Label lbMessage;
        private Label close;

        private void InitializeComponent()
        {
            this.lbMessage = new System.Windows.Forms.Label();
            this.close = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.lbMessage.BackColor = System.Drawing.Color.FromArgb(10, 15, 20);
            this.lbMessage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbMessage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lbMessage.Font = new System.Drawing.Font("微软雅黑", 15.75F, System.Drawing.FontStyle.Regular);
            this.lbMessage.ForeColor = System.Drawing.Color.White;
            this.lbMessage.Location = new System.Drawing.Point(0, 0);
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.Size = new System.Drawing.Size(429, 61);
            this.lbMessage.TabIndex = 0;
            this.lbMessage.Text = "加载中，请稍候......";
            this.lbMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.close.AutoSize = true;
            this.close.BackColor = System.Drawing.Color.FromArgb(10, 15, 20);
            this.close.Font = new System.Drawing.Font("Webdings", 11.25F, System.Drawing.FontStyle.Bold);
            this.close.ForeColor = System.Drawing.Color.White;
            this.close.Location = new System.Drawing.Point(399, 3);
            this.close.Name = "close";
            this.close.Size = new System.Drawing.Size(25, 20);
            this.close.TabIndex = 1;
            this.close.Text = "r";
            this.close.Click += new System.EventHandler(this.Close_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(429, 61);
            this.ControlBox = false;
            this.Controls.Add(this.close);
            this.Controls.Add(this.lbMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLoading";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Nortarix Loading...";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
