/*
 * Lets the user mark which fields of a given form are required. On load, RequiredField.Load gives
 * the list for FormName and form, and each entry becomes a row whose check box shows its Required
 * flag and whose Tag holds the entry. OK copies the check states back into those same entries and
 * passes them to RequiredField.Save. FormName and form must be set before the form loads. Cancel
 * closes the form through its DialogResult and saves nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// Editor of the required fields of the form named FormName (form is that form): one check box a
	/// field of its RequiredField list. OK saves the list and means the settings changed.
	/// </summary>
	public class frmRequired : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.ListView lstFields;
		private System.Windows.Forms.ColumnHeader colField;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		public string FormName;
		public Form form;
		private RequiredField[] fields;

		public frmRequired()
		{
			InitializeComponent();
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

		private void frmRequired_Load(object sender, System.EventArgs e)
		{
			fields = RequiredField.Load(FormName, form);
			lstFields.Items.Clear();
			foreach (RequiredField f in fields)
			{
				ListViewItem li = new ListViewItem(f.DisplayName);
				li.Tag = f;
				li.Checked = f.Required;
				lstFields.Items.Add(li);
			}
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Writes through the Tags into the objects of fields, so the array passed to Save
			// carries the new states without being rebuilt.
			foreach (ListViewItem li in lstFields.Items)
			{
				((RequiredField)li.Tag).Required = li.Checked;
			}
			RequiredField.Save(FormName, fields);
			DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lstFields = new System.Windows.Forms.ListView();
			this.colField = new System.Windows.Forms.ColumnHeader();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(8, 8);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(224, 20);
			this.lblTitle.Text = "Check the required fields";
			// 
			// lstFields
			// 
			this.lstFields.CheckBoxes = true;
			this.lstFields.Columns.Add(this.colField);
			this.lstFields.FullRowSelect = true;
			this.lstFields.Location = new System.Drawing.Point(0, 32);
			this.lstFields.Name = "lstFields";
			this.lstFields.Size = new System.Drawing.Size(240, 228);
			this.lstFields.TabIndex = 1;
			this.lstFields.View = System.Windows.Forms.View.Details;
			// 
			// colField
			// 
			this.colField.Text = "Field";
			this.colField.Width = 200;
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(80, 268);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(72, 20);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "&Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(160, 268);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 20);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			// 
			// frmRequired
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lstFields);
			this.Controls.Add(this.lblTitle);
			this.MinimizeBox = false;
			this.Name = "frmRequired";
			this.Text = "Required Fields";
			this.Load += new System.EventHandler(this.frmRequired_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
