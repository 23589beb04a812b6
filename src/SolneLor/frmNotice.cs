/*
 * Ok first calls every Notify subscriber, with a null sender, and only then hides the form; the
 * event's handler list is kept in one delegate field whose add and remove accessors run under a
 * lock.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SolneLor
{
	/// <summary>
	/// Modeless notice popup. The main form keeps one instance, fills lblHeading and txtMessage
	/// and shows it; Ok hides it again and raises Notify so the main form can clear its notice bit.
	/// </summary>
	public class frmNotice : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		public System.Windows.Forms.Label lblHeading;
		public System.Windows.Forms.TextBox txtMessage;
		private System.Windows.Forms.Button btnOk;

		public frmNotice()
		{
			InitializeComponent();
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// The null check covers the case where there are no subscribers, or all of them have
			// been removed, which leaves notify null.
			if (notify != null)
				notify(null, new EventArgs());
			// Hidden, not closed, so the same instance can be shown again.
			Hide();
		}

		#region Events

		private EventHandler notify;
		public event EventHandler Notify
		{
			// Synchronized locks on the instance, so add and remove calls on different threads
			// cannot lose a handler while the combined delegate is replaced.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				notify = (EventHandler)System.Delegate.Combine(notify, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				notify = (EventHandler)System.Delegate.Remove(notify, value);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblHeading = new System.Windows.Forms.Label();
			this.txtMessage = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblHeading
			// 
			this.lblHeading.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblHeading.Location = new System.Drawing.Point(8, 8);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(224, 24);
			// 
			// txtMessage
			// 
			this.txtMessage.Location = new System.Drawing.Point(8, 40);
			this.txtMessage.Multiline = true;
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.ReadOnly = true;
			this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtMessage.Size = new System.Drawing.Size(224, 168);
			this.txtMessage.TabIndex = 1;
			this.txtMessage.TabStop = false;
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(180, 216);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(50, 20);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// frmNotice
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtMessage);
			this.Controls.Add(this.lblHeading);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmNotice";
			this.Text = "Notice";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
