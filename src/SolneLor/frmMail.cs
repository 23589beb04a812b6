/*
 * Shows three mail folders, Inbox, Outbox and Sent, each backed by .txt files in the messages
 * folder under the application path; the file name prefix "msg", "out" or "snd" decides the
 * folder. RefreshList maps the selected folder to currentView, sets PathName and the column
 * headings, and reloads the message list from Global.GetItemList, where each item's Tag holds its
 * file name. UpdateAllCounts compares Outbox files with the records that FileUtil reads. Outbox
 * files that have no matching record are renamed to the "snd" prefix, which moves them to Sent,
 * and then every folder label shows its count. On Load, RefreshList runs before UpdateAllCounts
 * because it sets PathName, and a 10-second timer keeps the counts current until Close turns it
 * off.
 */
namespace SolneLor
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using NorleRio;
    using SolneLor;

    public class frmMail : Form
    {
        public bool AlarmFlag = false;
        /// <summary>
        /// Flipped on every column click, even when the column changes. It starts false, so the
        /// first click sorts ascending.
        /// </summary>
        private bool dispAsc;
        /// <summary>
        /// Index of the column that is sorted and marked with "(asc)" or "(desc)"; it starts at the
        /// first column.
        /// </summary>
        private int sortOnCol;
        /// <summary>
        /// Set by RefreshList; the delete and count methods build file paths from it, so
        /// RefreshList must run first.
        /// </summary>
        private string PathName;
        private ViewType currentView;
        private IContainer components = null;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ListView lstMesgs;
        private System.Windows.Forms.ColumnHeader colDate;
        private System.Windows.Forms.ColumnHeader colSubject;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuDelete;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ListView listFolders;
        private System.Windows.Forms.ColumnHeader colFromTo;
        private System.Windows.Forms.MenuItem menuView;
        private System.Windows.Forms.Button btnNew;
        private System.Windows.Forms.Button btnView;
        private System.Windows.Forms.Timer timer;

        public frmMail()
        {
            this.InitializeComponent();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is OK, so the click closes the dialog; the timer is
            // stopped here so no count update runs after that.
            this.timer.Enabled = false;
        }
        private void btnNew_Click(object sender, EventArgs e)
        {
            using (frmMesg frmMesg = new frmMesg())
            {
                frmMesg.txtDriver.Text = String.Empty;
                frmMesg.txtFrom.Text = String.Empty;
                frmMesg.txtMessage.Text = String.Empty;
                frmMesg.txtSubject.Text = String.Empty;
                // The message form's fields are cleared and FileName set to null before
                // RefreshMesg is called, so the form opens empty for a new message.
                frmMesg.FileName = null;
                frmMesg.RefreshMesg();
                if (frmMesg.ShowDialog() == DialogResult.OK)
                {
                    // An OK result triggers a count update with a list refresh, so a newly queued
                    // message shows up.
                    this.UpdateAllCounts(true);
                }
            }
        }

        /// <summary>
        /// Shared by the View button, the View menu entry and activating a list row.
        /// </summary>
        private void btnView_Click(object sender, EventArgs e)
        {
            ListView.SelectedIndexCollection selectedIndices = this.lstMesgs.SelectedIndices;
            if (selectedIndices.Count > 0)
            {
                using (frmMesg frmMesg = new frmMesg())
                {
                    // The Tag of the first selected row holds the message's file name.
                    frmMesg.FileName = (string)this.lstMesgs.Items[selectedIndices[0]].Tag;
                    if (File.Exists(frmMesg.PathName + frmMesg.FileName))
                    {
                        DialogResult result = frmMesg.ShowDialog();
                        if (result == DialogResult.Yes)
                        {
                            this.RefreshList();
                        }
                        else if (result == DialogResult.OK)
                        {
                            this.UpdateAllCounts(true);
                        }
                    }
                    else
                    {
                        // The file has gone since the list was built, so the list is reloaded to
                        // drop the stale row.
                        this.RefreshList();
                    }
                }
            }
        }

        private void contextMenu_Popup(object sender, EventArgs e)
        {
        }

        private void frmMail_Closing(object sender, CancelEventArgs e)
        {
            // Items are cleared on closing so the list starts empty the next time it is shown.
            this.lstMesgs.Items.Clear();
        }

        private void frmMessage_Load(object sender, EventArgs e)
        {
            this.lstMesgs.FullRowSelect = true;
            this.RefreshList();
            this.UpdateAllCounts(true);
            // The timer starts only after PathName has been set by RefreshList above.
            this.timer.Enabled = true;
        }

        private void lstMesgs_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            this.dispAsc = !this.dispAsc;
            this.sortOnCol = e.Column;
            this.RefreshList();
        }

        private void listFolders_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            this.RefreshList();
        }

        private void menuDelete_Click(object sender, EventArgs e)
        {
            // Outbox files are deleted only by being renamed to Sent in UpdateAllCounts, never
            // from here.
            if (this.currentView == ViewType.ViewOutBox)
            {
                MessageBox.Show("Sorry, cannot delete out box message.  Message already queued.", "Delete Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            else if (MessageBox.Show("Delete this message?", "Message Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                ListView.SelectedIndexCollection selectedIndices = this.lstMesgs.SelectedIndices;
                if (selectedIndices.Count > 0)
                {
                    string path = (string)this.lstMesgs.Items[selectedIndices[0]].Tag;
                    File.Delete(this.PathName + path);
                    // Counts are updated before the list reload, so the folder labels match the
                    // files that are left.
                    this.UpdateAllCounts(true);
                    this.RefreshList();
                }
            }
        }
        
        #region Dispose 

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion 

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMail));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem();
            this.btnClose = new System.Windows.Forms.Button();
            this.lstMesgs = new System.Windows.Forms.ListView();
            this.colDate = new System.Windows.Forms.ColumnHeader();
            this.colFromTo = new System.Windows.Forms.ColumnHeader();
            this.colSubject = new System.Windows.Forms.ColumnHeader();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuDelete = new System.Windows.Forms.MenuItem();
            this.menuView = new System.Windows.Forms.MenuItem();
            this.imageList = new System.Windows.Forms.ImageList();
            this.listFolders = new System.Windows.Forms.ListView();
            this.btnNew = new System.Windows.Forms.Button();
            this.btnView = new System.Windows.Forms.Button();
            this.timer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(165, 260);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(72, 20);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lstMesgs
            // 
            this.lstMesgs.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.lstMesgs.Columns.Add(this.colDate);
            this.lstMesgs.Columns.Add(this.colFromTo);
            this.lstMesgs.Columns.Add(this.colSubject);
            this.lstMesgs.ContextMenu = this.contextMenu;
            this.lstMesgs.Location = new System.Drawing.Point(0, 44);
            this.lstMesgs.Name = "lstMesgs";
            this.lstMesgs.Size = new System.Drawing.Size(240, 200);
            this.lstMesgs.TabIndex = 3;
            this.lstMesgs.View = System.Windows.Forms.View.Details;
            this.lstMesgs.ItemActivate += new System.EventHandler(this.btnView_Click);
            this.lstMesgs.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstMesgs_ColumnClick);
            // 
            // colDate
            // 
            this.colDate.Text = "Date";
            this.colDate.Width = 106;
            // 
            // colFromTo
            // 
            this.colFromTo.Text = "From";
            this.colFromTo.Width = 60;
            // 
            // colSubject
            // 
            this.colSubject.Text = "Subject";
            this.colSubject.Width = 99;
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.Add(this.menuDelete);
            this.contextMenu.MenuItems.Add(this.menuView);
            this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
            // 
            // menuDelete
            // 
            this.menuDelete.Text = "Delete";
            this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
            // 
            // menuView
            // 
            this.menuView.Text = "View";
            this.menuView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // imageList
            // 
            this.imageList.Images.Clear();
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            // 
            // listFolders
            // 
            listViewItem1.ImageIndex = 1;
            listViewItem1.Text = "Inbox";
            listViewItem2.ImageIndex = 3;
            listViewItem2.Text = "Outbox";
            listViewItem3.ImageIndex = 2;
            listViewItem3.Text = "Sent";
            this.listFolders.Items.Add(listViewItem1);
            this.listFolders.Items.Add(listViewItem2);
            this.listFolders.Items.Add(listViewItem3);
            this.listFolders.LargeImageList = this.imageList;
            this.listFolders.Location = new System.Drawing.Point(0, 0);
            this.listFolders.Name = "listFolders";
            this.listFolders.Size = new System.Drawing.Size(240, 44);
            this.listFolders.TabIndex = 7;
            this.listFolders.TabStop = false;
            this.listFolders.SelectedIndexChanged += new System.EventHandler(this.listFolders_SelectedIndexChanged_1);
            // 
            // btnNew
            // 
            this.btnNew.Location = new System.Drawing.Point(4, 260);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(72, 20);
            this.btnNew.TabIndex = 8;
            this.btnNew.Text = "New";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnView
            // 
            this.btnView.Location = new System.Drawing.Point(85, 260);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(72, 20);
            this.btnView.TabIndex = 9;
            this.btnView.Text = "View";
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // timer
            // 
            this.timer.Interval = 10000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // frmMail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.btnView);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.listFolders);
            this.Controls.Add(this.lstMesgs);
            this.Controls.Add(this.btnClose);
            this.MinimizeBox = false;
            this.Name = "frmMail";
            this.Text = "Messages";
            this.Load += new System.EventHandler(this.frmMessage_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMail_Closing);
            this.ResumeLayout(false);
        }
        private void RefreshList()
        {
            ListView.SelectedIndexCollection selectedIndices = this.listFolders.SelectedIndices;
            if (selectedIndices.Count > 0)
            {
                // Folder row 0, 1 or 2 becomes ViewInBox, ViewOutBox or ViewSent (1, 2 or 3), so
                // ViewNone is never chosen here. With no folder selected, the Inbox is shown.
                this.currentView = (ViewType)(selectedIndices[0] + 1);
            }
            else
            {
                this.currentView = ViewType.ViewInBox;
            }
            this.PathName = FileUtil.ApplicationPath() + @"\messages\";
            string searchStr = "";
            switch (this.currentView)
            {
                case ViewType.ViewInBox:
                    // Every heading is set again on each call, because the sort marker is appended
                    // to the current text and would otherwise build up.
                    this.lstMesgs.Columns[0].Text = "Received ";
                    this.lstMesgs.Columns[1].Text = "From ";
                    searchStr = "msg";
                    break;
                case ViewType.ViewOutBox:
                    this.lstMesgs.Columns[0].Text = "Sent ";
                    this.lstMesgs.Columns[1].Text = "To ";
                    searchStr = "out";
                    break;
                case ViewType.ViewSent:
                    this.lstMesgs.Columns[0].Text = "Sent ";
                    this.lstMesgs.Columns[1].Text = "To ";
                    searchStr = "snd";
                    break;
            }
            searchStr = searchStr + "*.txt";
            string str = this.dispAsc ? "(asc)" : "(desc)";
            this.lstMesgs.Columns[2].Text = "Subject ";
            // For example, in the Inbox with sortOnCol 2 and dispAsc true, the third heading
            // becomes "Subject (asc)".
            this.lstMesgs.Columns[this.sortOnCol].Text = this.lstMesgs.Columns[this.sortOnCol].Text + str;
            ArrayList itemList = Global.GetItemList(this.PathName,searchStr,this.dispAsc,this.sortOnCol);
            this.lstMesgs.Items.Clear();
            for (int i = 0; i < itemList.Count; i++)
            {
                this.lstMesgs.Items.Add((ListViewItem)itemList[i]);
            }
            itemList.Clear();
        }
        private void timer_Tick(object sender, EventArgs e)
        {
            // The timer is turned off while the update runs so ticks cannot overlap; finally turns
            // it back on even if the update throws.
            timer.Enabled = false;
            try
            {
                UpdateAllCounts(false);
            }
            finally
            {
                timer.Enabled = true;
            }
        }

        /// <summary>
        /// refreshNow forces a list reload after the Outbox is checked; otherwise the list is
        /// reloaded only when files were moved. The Inbox view is never reloaded here, because
        /// moves affect only Outbox and Sent.
        /// </summary>
        private void UpdateAllCounts(bool refreshNow)
        {
            bool updated;
            string searchStr = "out*.txt";
            ArrayList itemList = Global.GetItemList(this.PathName, searchStr, true, 0);
            if (itemList.Count > 0)
            {
                // Starts as the number of Outbox files and goes down by one for each file moved to
                // Sent, leaving the Outbox count.
                int recCnt = itemList.Count;
                FileUtil fu = FileUtil.NewFileUtil();
                int len;
                byte[] buf;
                while (fu.NextRecordTrunc(out buf, out len, false))
                {
                    // Only records with 'M' in byte 2 are matched. Their time stamp, read from
                    // byte 7, is turned into a file name of "out", a six-digit date, "_", a
                    // six-digit time and ".txt".
                    if ((buf[2] == 'M'))
                    {
                        string chkItem = "out" + FileUtil.GetDateTime(buf,7).ToString("yyMMdd_HHmmss") + ".txt";
                        foreach (ListViewItem itm in itemList)
                        {
                            if ((string)itm.Tag == chkItem)
                            {
                                // The Tag is replaced by "keep" to mark the file as still waiting,
                                // so the loop below leaves it in place.
                                itm.Tag = "keep";
                                break;
                            }
                        }
                    }
                }
                fu.Close();
                string fn;
                updated = false;
                foreach (ListViewItem itm2 in itemList)
                {
                    if ((string)itm2.Tag != "keep")
                    {
                        fn = (string)itm2.Tag;
                        try
                        {
                            // Removing the first three characters swaps the "out" prefix for "snd"
                            // and keeps the time stamp part of the name. If Move throws, the error
                            // is ignored and the file is still counted as moved.
                            File.Move(this.PathName + fn, PathName + @"snd" + fn.Substring(3));
                        }
                        catch
                        { 
                        }
                        updated = true;
                        recCnt--;
                    }
                }
                this.UpdateCount(1, recCnt);
                if ((refreshNow || updated) && (this.currentView != ViewType.ViewInBox))
                {
                    this.RefreshList();
                }
            }
            else
            {
                this.UpdateCount(1, 0);
            }
            searchStr = "msg*.txt";
            itemList.Clear();
            // Inbox and Sent are counted after the moves above, so the Sent count already includes
            // files renamed on this pass.
            itemList = Global.GetItemList(this.PathName, searchStr, true, 0);
            this.UpdateCount(0, itemList.Count);
            searchStr = "snd*.txt";
            itemList.Clear();
            itemList = Global.GetItemList(this.PathName, searchStr, true, 0);
            this.UpdateCount(2, itemList.Count);
            itemList.Clear();
        }
        /// <summary>
        /// ndx 0, 1 and 2 match the order of the Inbox, Outbox and Sent rows in listFolders, and
        /// any other value changes nothing. A count of zero or less restores the plain label; for
        /// example, ndx 1 with cnt 3 shows "Out(3)".
        /// </summary>
        private void UpdateCount(int ndx, int cnt)
        {
            switch (ndx)
            {
                case 0:
                    if (cnt <= 0)
                    {
                        this.listFolders.Items[0].Text = "Inbox";
                    }
                    else
                    {
                        this.listFolders.Items[0].Text = string.Format("InBox({0:D})", cnt);
                    }
                    break;

                case 1:
                    if (cnt <= 0)
                    {
                        this.listFolders.Items[1].Text = "Outbox";
                    }
                    else
                    {
                        this.listFolders.Items[1].Text = string.Format("Out({0:D})", cnt);
                    }
                    break;

                case 2:
                    if (cnt <= 0)
                    {
                        this.listFolders.Items[2].Text = "Sent";
                    }
                    else
                    {
                        this.listFolders.Items[2].Text = string.Format("Sent({0:D})", cnt);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// The values follow the folder row order plus one, which is the cast that RefreshList
        /// relies on.
        /// </summary>
        private enum ViewType
        {
            ViewNone,
            ViewInBox,
            ViewOutBox,
            ViewSent
        }
    }
}
