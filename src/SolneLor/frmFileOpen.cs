/*
 * FillList rebuilds the list for currentDir and records in dirCount where the folder entries end.
 * OpenSelected is shared by the Open button and a double-click, and uses that index to decide
 * between two paths: move currentDir and refill, or set FilePath and close with OK. Cancel closes
 * through its DialogResult and leaves FilePath as it was.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// File picker for the handheld: starts in InitialDir (the root when that folder does not
	/// exist), lists ".." and the folders in brackets, then the files. Opening a folder moves into
	/// it; opening a file returns OK with its full path in FilePath. Paths use the device's
	/// backslashes, as the rest of the program does.
	/// </summary>
	public class frmFileOpen : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblFolder;
		private System.Windows.Forms.ListBox lstFiles;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.Button btnCancel;

		public string InitialDir = string.Empty;
		/// <summary>
		/// Only OpenSelected writes this, and only when a file rather than a folder is chosen.
		/// </summary>
		public string FilePath = string.Empty;

		private string currentDir;
		// Items before this index are folders (".." included); the rest are files.
		private int dirCount;

		public frmFileOpen()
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

		private void frmFileOpen_Load(object sender, System.EventArgs e)
		{
			if (InitialDir != null && InitialDir != string.Empty && Directory.Exists(InitialDir))
				currentDir = InitialDir;
			else
				currentDir = "\\";
			FillList();
		}

		private void FillList()
		{
			lblFolder.Text = currentDir;
			lstFiles.Items.Clear();
			// Starting from empty arrays means a folder that cannot be read still shows "..", so
			// the user can step back out; the error only goes to the log.
			string[] dirs = new string[0];
			string[] files = new string[0];
			try
			{
				dirs = Directory.GetDirectories(currentDir);
				files = Directory.GetFiles(currentDir);
			}
			catch (Exception x)
			{
				Global.log.Add("FileOpen: " + x.Message);
			}
			for (int i = 0; i < dirs.Length; i++)
				dirs[i] = Path.GetFileName(dirs[i]);
			for (int i = 0; i < files.Length; i++)
				files[i] = Path.GetFileName(files[i]);
			// Names are sorted without regard to case, so "b.txt" comes before "C.txt".
			Array.Sort(dirs, StringComparer.CurrentCultureIgnoreCase);
			Array.Sort(files, StringComparer.CurrentCultureIgnoreCase);

			if (currentDir != "\\")
				lstFiles.Items.Add("..");
			foreach (string d in dirs)
				lstFiles.Items.Add("[" + d + "]");
			// For example, in \Temp with two subfolders, dirCount is 3 and indexes 0 to 2 are
			// folders.
			dirCount = lstFiles.Items.Count;
			foreach (string f in files)
				lstFiles.Items.Add(f);
		}

		private string Combine(string name)
		{
			// TrimEnd keeps the root from doubling its slash: "\" with "a.txt" gives "\a.txt",
			// while "\Temp" gives "\Temp\a.txt".
			return currentDir.TrimEnd('\\') + "\\" + name;
		}

		private void OpenSelected()
		{
			int ndx = lstFiles.SelectedIndex;
			if (ndx == -1)
				return;
			string item = (string)lstFiles.Items[ndx];
			if (ndx < dirCount)
			{
				if (item == "..")
				{
					currentDir = FileUtil.ExtractFilePath(currentDir);
					if (currentDir == string.Empty)
						currentDir = "\\";
				}
				else
					currentDir = Combine(item.Substring(1, item.Length - 2));
				FillList();
			}
			else
			{
				FilePath = Combine(item);
				// Setting DialogResult on a modal form closes it and returns OK to the caller.
				this.DialogResult = DialogResult.OK;
			}
		}

		private void btnOpen_Click(object sender, System.EventArgs e)
		{
			OpenSelected();
		}

		private void lstFiles_DoubleClick(object sender, System.EventArgs e)
		{
			OpenSelected();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblFolder = new System.Windows.Forms.Label();
			this.lstFiles = new System.Windows.Forms.ListBox();
			this.btnOpen = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblFolder
			// 
			this.lblFolder.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblFolder.Location = new System.Drawing.Point(3, 4);
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.Size = new System.Drawing.Size(234, 20);
			// 
			// lstFiles
			// 
			this.lstFiles.Location = new System.Drawing.Point(3, 28);
			this.lstFiles.Name = "lstFiles";
			this.lstFiles.Size = new System.Drawing.Size(234, 190);
			this.lstFiles.TabIndex = 1;
			this.lstFiles.DoubleClick += new System.EventHandler(this.lstFiles_DoubleClick);
			// 
			// btnOpen
			// 
			this.btnOpen.Location = new System.Drawing.Point(124, 224);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(50, 20);
			this.btnOpen.TabIndex = 2;
			this.btnOpen.Text = "Open";
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(180, 224);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(50, 20);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// frmFileOpen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.lstFiles);
			this.Controls.Add(this.lblFolder);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmFileOpen";
			this.Text = "Open File";
			this.Load += new System.EventHandler(this.frmFileOpen_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
