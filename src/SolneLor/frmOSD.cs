/*
 * Edits the damage reason, comment, pieces and product code for an order, or for one of its items
 * when Item is set, and manages photos kept for the order. The constructor fills the reason list
 * from the osd table, and Load copies values from Item if set, otherwise from Order. Back writes
 * the fields back, cut to length, while Cancel leaves them untouched; both close the form with
 * Cancel. On the Image tab, a device with a built-in camera captures through CameraCaptureDialog
 * and shows thumbnails by writing a small HTML page for the web browser. Without a camera, Camera
 * switches between the picture box and the browser, and tmrView ends a capture.
 */
using System;
using System.Drawing; 
using System.Windows.Forms; 
using System.IO; 
using Microsoft.WindowsMobile.Forms;

namespace SolneLor 
{ 
	public class frmOSD : System.Windows.Forms.Form 
	{ 
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1; 
		private System.Windows.Forms.TabControl tabControl; 
		private System.Windows.Forms.TabPage tabImage; 
		private System.Windows.Forms.TabPage tabComments;
		private System.Windows.Forms.Button btnBack; 
		private System.Windows.Forms.Button btnBwd;
		private System.Windows.Forms.Button btnCapture; 
		private System.Windows.Forms.Button btnView; 
		private System.Windows.Forms.Button btnBack2; 
		private System.Windows.Forms.Label lblComments; 
		private System.Windows.Forms.Label lblType; 
		public System.Windows.Forms.Label lblPROBill; 
		private System.Windows.Forms.Label lblImg; 
		private System.Windows.Forms.Button btnDelete; 
		private System.Windows.Forms.Button btnFwd; 
		private System.Windows.Forms.Timer tmrView; 
		private System.Windows.Forms.PictureBox picCamera; 
		private System.Windows.Forms.Label lblProdCode; 
		private System.Windows.Forms.Label lblPieces; 
		private System.Windows.Forms.TextBox txtComment; 
		private System.Windows.Forms.ComboBox cboDamage; 
		private System.Windows.Forms.TextBox txtPieces; 
		private System.Windows.Forms.TextBox txtProdCode; 
		private System.Windows.Forms.Button btnCancel; 
		private System.Windows.Forms.Button btnCancel2; 
		private System.Windows.Forms.WebBrowser webBrowser; 

		private const string JPG_FILE_NAME = @"\my documents\my pictures\snap.jpg"; 
		private const string BMP_FILE_NAME = @"\my documents\my pictures\snap.bmp"; 
		
		/// <summary>
		/// Copied from Order in Load and used only in the capture dialog title.
		/// </summary>
		private string OrderNo; 
		public OrderInfo Order; 
		public ItemInfo Item;
		/// <summary>
		/// One-based position of the image shown, so the thumbnail index passed to MyImages is
		/// ImgNdx - 1; UpdateImage keeps it at least 1 and no higher than the image count.
		/// </summary>
		private int ImgNdx; 
		private Intermec.DataCollection.Imager imager1;

		public frmOSD() 
		{
			InitializeComponent(); 
			// Reasons are added in ndx order; the list is cleared first, so only rows from this
			// query appear.
			NorleRio.SqlStmt Q = new NorleRio.SqlStmt(); 
			Q.Execute("SELECT * FROM osd ORDER BY ndx"); 
			cboDamage.Items.Clear(); 
			while (Q.Read()) 
			{ 
				cboDamage.Items.Add(Q.fetch("name")); 
			} 
			Q.Close();

			// text_Changed checks these same settings, so a hidden field never keeps Back
			// disabled.
			lblProdCode.Visible = NorleRio.ProvisionSettings.Default.ShowOSDProdCode; 
			txtProdCode.Visible = NorleRio.ProvisionSettings.Default.ShowOSDProdCode; 
			lblPieces.Visible = NorleRio.ProvisionSettings.Default.ShowOSDPieces; 
			txtPieces.Visible = NorleRio.ProvisionSettings.Default.ShowOSDPieces; 

			FormClass.Populate(NorleRio.Global.formClass, this); 
		} 

		private void ImagerOn(Boolean on) 
		{ 
		} 

		/// <summary>
		/// Order must be set before the form is shown, because it is used without a null check;
		/// Item is optional and picks which object is edited.
		/// </summary>
		private void frmOSD_Load(object sender, System.EventArgs e) 
		{ 
			OrderNo = Order.OrderNo; 
			lblPROBill.Text = "PRO BILL - " + Order.OrderNo; 
			if (Item == null) 
			{ 
				cboDamage.Text = Order.Damage; 
				txtComment.Text = Order.OSDComment; 
				txtPieces.Text = NorleRio.Global.IntToString(Order.OSDPieces, "#####0"); 
				txtProdCode.Text = Order.OSDProdCode; 
				// These limits match the truncation in btnBack_Click: 100 characters for an order
				// comment and 250 for an item comment.
				txtComment.MaxLength = 100; 
			} 
			else 
			{ 
				cboDamage.Text = Item.Damage; 
				txtComment.Text = Item.Comment; 
				txtPieces.Text = Item.OSDPieces.ToString();
				txtProdCode.Text = Item.OSDProdCode;
				txtComment.MaxLength = 250;
			}

			// With a camera, UpdateImage(0) shows the first thumbnail, or hides the browser and
			// Delete when there are none.
			if (Microsoft.WindowsMobile.Status.SystemState.CameraPresent) 
			{ 
				btnView.Visible = false; 
				UpdateImage(0); 
				btnCapture.Text = "Camera";
			} 
			else 
			{ 
				btnView.Enabled = MyImages.Count(Order) > 0; 
			} 
		} 

		private Boolean CameraIsOn = true; 

		/// <summary>
		/// on shows the picture box and Capture; off shows the browser with navigation and starts
		/// at image 1.
		/// </summary>
		private void Camera(Boolean on) 
		{ 
			btnBwd.Visible = !on; 
			btnFwd.Visible = !on; 
			btnDelete.Visible = !on; 
			btnCapture.Visible = on; 
			CameraIsOn = on; 
			webBrowser.Visible = !on; 
			picCamera.Visible = on; 
			if(on) 
			{ 
				btnView.Text = "View";
				btnView.Enabled = MyImages.Count(Order) > 0; 
			} 
			else 
			{ 
				btnView.Text = "Camera";
				ImgNdx = 1; 
				// With no images this falls back to camera mode: ImgNdx 1 exceeds a count of 0, is
				// clamped to 0, then reset to 1, and UpdateImage calls Camera(true).
				UpdateImage(0); 
			} 
			DispImgNdx(); 
		} 

		private void DispImgNdx() 
		{ 
			// For example, the second of three images reads "Image 2 of 3".
			lblImg.Text = "Image " + ImgNdx.ToString() + " of " + MyImages.Count(Order).ToString(); 
		} 

		private void Noise() 
		{ 
			try 
			{ 
				NorleRio.Global.PlaySound(@"\windows\alarm4.wav", System.IntPtr.Zero, NorleRio.Global.SND_FILENAME | NorleRio.Global.SND_ASYNC); 
			} 
			catch {} 
		} 

		private void btnCapture_Click(object sender, System.EventArgs e) 
		{ 
            // Checked before Capture is disabled, so a disabled feature leaves the button usable.
            if (!NorleRio.ProvisionSettings.Default.ImageCapture) 
            {
                MessageBox.Show("Image capture has been disabled.  Please see your administrator.", "Feature Disabled");
                return;
            }

			// Stays disabled until the finally block, or without a built-in camera until tmrView's
			// tick, so a second tap cannot open another dialog while one is running.
			btnCapture.Enabled = false;

            if (Microsoft.WindowsMobile.Status.SystemState.CameraPresent)
            {
                try
                {
                    using (CameraCaptureDialog ccd = new CameraCaptureDialog())
                    {
                        ccd.Title = string.Format("BOL {0}", OrderNo);
                        ccd.Mode = CameraCaptureMode.Still;
                        ccd.StillQuality = CameraCaptureStillQuality.Low;
                        ccd.Resolution = new Size(640, 480);

                        DialogResult result = ccd.ShowDialog();
                        // A cancelled dialog stores nothing. The thumbnail height passed to
                        // SaveFile is the browser height, halved on a 640-pixel-high screen, minus
                        // 10; a 320-pixel browser there gives 150.
                        if (result == DialogResult.OK)
                        {
                            // The limit is checked after the shot is taken, so a photo taken at
                            // the limit is dropped with a message.
                            if (MyImages.GetFiles(Order, false).Length >= NorleRio.ProvisionSettings.Default.MaxOSDImages)
                            {
                                MessageBox.Show("Maximum allowable number of images exceeded", "Image Error");
                            }
                            else if (!MyImages.SaveFile(Order, ccd.FileName, (webBrowser.Height / (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height == 640 ? 2 : 1)) - 10))
                            {
                                MessageBox.Show("Image size is too large.  Thumbnail could not be created. Please reduce picture resolution setting.", "Image Size Error");
                            }
                        }
                        // Runs after a cancel too, refreshing the count and the thumbnail shown.
                        UpdateImage(0);
                    }
                }
                catch
                {
                    // Covers any exception from the dialog, the count or the save.
                    MessageBox.Show("Camera error. Please try a lower resolution.", "Memory Error");
                }
                finally
                {
                    btnCapture.Enabled = true; 
                }
            }
            else
                tmrView.Enabled = true;
        } 

		private void btnView_Click(object sender, System.EventArgs e) 
		{ 
            // Acts only without a built-in camera; with one, Load hides this button.
            if (!Microsoft.WindowsMobile.Status.SystemState.CameraPresent)
            {
                Camera(!CameraIsOn);
            }
		} 

		/// <summary>
		/// Fires after the 3000 ms interval and disables itself, so each capture gets one tick,
		/// which shows the picture box and enables Capture again.
		/// </summary>
		private void tmrView_Tick(object sender, System.EventArgs e) 
		{ 
            if (!Microsoft.WindowsMobile.Status.SystemState.CameraPresent)
            {
                tmrView.Enabled = false;
                webBrowser.Visible = false;
                picCamera.Visible = true;
                DispImgNdx(); 
                btnView.Enabled = MyImages.Count(Order) > 0;
                btnCapture.Enabled = true;
            }
        } 

		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e) 
		{ 
            if (Microsoft.WindowsMobile.Status.SystemState.CameraPresent)
            {
                // Index 1 is the Image tab. Opening it with no images starts a capture at once.
                if ((MyImages.Count(Order) == 0) && (tabControl.SelectedIndex == 1))
                {
                    btnCapture_Click(null, null);
                }
            }
            else
            {
                ImagerOn(tabControl.SelectedIndex == 1); 
                // Entering the Image tab switches to camera mode; leaving it switches to viewing.
                Camera(tabControl.SelectedIndex == 1); 
            }
        } 

		private void frmOSD_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{ 
            if (!Microsoft.WindowsMobile.Status.SystemState.CameraPresent)
            { 
                ImagerOn(false); 
            } 
            // If the index changes, this raises tabControl_SelectedIndexChanged, so on a device
            // without a camera Camera(false) runs during closing.
            tabControl.SelectedIndex = 0;
		} 

		private void btnBack_Click(object sender, System.EventArgs e) 
		{ 
			// Stopped so that a pending tick does not run after the form closes.
			tmrView.Enabled = false; 
			if (Item == null) 
			{ 
				Order.Damage = NorleRio.Global.MaxLength(cboDamage.Text, 40); 
				Order.OSDComment = NorleRio.Global.MaxLength(txtComment.Text, 100); 
				// Pieces come from atoi; lengths are cut to 40 for the reason, 100 or 250 for the
				// comment, and 25 for the product code.
				Order.OSDPieces = NorleRio.Global.atoi(txtPieces.Text); 
				Order.OSDProdCode = NorleRio.Global.MaxLength(txtProdCode.Text, 25); 
			} 
			else 
			{ 
				Item.Damage = NorleRio.Global.MaxLength(cboDamage.Text, 40); 
				Item.Comment = NorleRio.Global.MaxLength(txtComment.Text, 250);
				Item.OSDPieces = NorleRio.Global.atoi(txtPieces.Text);
				Item.OSDProdCode = NorleRio.Global.MaxLength(txtProdCode.Text, 25);
			}

			// Back and Cancel both return Cancel; they differ only in whether the fields above
			// were written.
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Moves by inc and clamps to the image count. With 3 images, +1 from 3 stays at 3, and -1
		/// from 1 gives 0, which becomes 1.
		/// </summary>
		private void UpdateImage(int inc) 
		{ 
			ImgNdx += inc; 
			int iCount = MyImages.Count(Order); 
			if(ImgNdx > iCount) 
			{ 
				ImgNdx = iCount; 
			} 
			// Reached when no images are left: ImgNdx is reset to 1, and camera mode or a hidden
			// browser replaces the viewer.
			if(ImgNdx <= 0) 
			{ 
				ImgNdx = 1; 
				if (!Microsoft.WindowsMobile.Status.SystemState.CameraPresent) 
				{ 
					Camera(true); 
				} 
				else
				{
					webBrowser.Visible = false;
					btnDelete.Visible = false;
				}
			} 
			// False only when the count is 0, so nothing is loaded when there are no images.
			if(ImgNdx <= iCount) 
			{ 
				try 
				{ 
					// The same page is overwritten for each image, and the browser is then pointed
					// at it.
					using (StreamWriter sw = new StreamWriter(@"\My Documents\My Pictures\image.html"))
					{
						sw.WriteLine(string.Format(@"<html><body scroll=no><img src ='{0}'></img></body></html>", MyImages.ThumbName(Order, ImgNdx - 1)));
					}

					webBrowser.Navigate(new Uri("file:///My Documents/My Pictures/image.html", UriKind.Absolute));
					DispImgNdx(); 
				} 
				catch 
				{ 
					// Any failure while writing the page or navigating is reported as an image
					// size problem.
					MessageBox.Show("Image size is too large.  Please reduce the camera resolution.", "Image Size Error"); 
				} 
				// Without a camera, Camera already controls these controls, so they are set here
				// only for the built-in camera path.
				if (Microsoft.WindowsMobile.Status.SystemState.CameraPresent) 
				{ 
					picCamera.Visible = false; 
					webBrowser.Visible = true; 
					btnBwd.Visible = true; 
					btnFwd.Visible = true; 
					btnDelete.Visible = true; 
				}
			} 
		}
		
		private void btnBwd_Click(object sender, System.EventArgs e) 
		{ 
			UpdateImage(-1); 
		} 

		private void btnFwd_Click(object sender, System.EventArgs e) 
		{ 
            UpdateImage(1);
        } 

		private void btnDelete_Click(object sender, System.EventArgs e) 
		{ 
            // Remove takes the zero-based index. UpdateImage(0) then clamps to the smaller count:
            // deleting image 3 of 3 shows image 2.
            if (MessageBox.Show("Delete Image " + ImgNdx.ToString(), "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                MyImages.Remove(Order, ImgNdx - 1);
                UpdateImage(0);
            }
        } 

		private void txtComment_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) 
		{ 
			// Also wired to txtProdCode's KeyPress in InitializeComponent.
			NorleRio.Global.AutoUpper(e); 
		} 

		private void cboDamage_SelectedIndexChanged(object sender, System.EventArgs e) 
		{
            // With OSDComments on, choosing a reason disables both Back buttons until text_Changed
            // finds the required fields filled.
            if (NorleRio.ProvisionSettings.Default.OSDComments)
            {
                btnBack.Enabled = false;
                btnBack2.Enabled = false;
            }
		}
		
		/// <summary>
		/// Wired to txtPieces's KeyPress.
		/// </summary>
		private void allow_Number(object sender, System.Windows.Forms.KeyPressEventArgs e) 
		{ 
		    NorleRio.Global.NumOnly(e); 
		} 
	
		/// <summary>
		/// Shared by the comment, pieces and product code boxes. It does nothing until a reason is
		/// chosen from the list.
		/// </summary>
		private void text_Changed(object sender, System.EventArgs e) 
		{ 
			if (NorleRio.ProvisionSettings.Default.OSDComments && cboDamage.SelectedIndex != -1) 
			{ 
				// A comment of only spaces counts as empty. A visible pieces value that reads as 0
				// also blocks Back, as does a visible, blank product code.
				Boolean bEnabled = txtComment.Text.Trim().Length > 0;
				if (NorleRio.ProvisionSettings.Default.ShowOSDPieces && NorleRio.Global.atoi(txtPieces.Text) == 0) 
				{ 
					bEnabled = false; 
				} 

				if (NorleRio.ProvisionSettings.Default.ShowOSDProdCode && txtProdCode.Text.Trim().Length == 0) 
				{ 
					bEnabled = false; 
				}

				btnBack.Enabled = bEnabled;
				// Both Back buttons run btnBack_Click, so they are kept in step.
				btnBack2.Enabled = btnBack.Enabled;
			} 
		} 

		/// <summary>
		/// Leaves Order and Item as they were, unlike btnBack_Click.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e) 
		{ 
			tmrView.Enabled = false; 
			DialogResult = DialogResult.Cancel;
		} 
		
		#region Windows Form Designer generated code 

		protected override void Dispose( bool disposing ) 
		{ 
			if( disposing ) 
			{ 
				if(components != null) 
				{ 
					components.Dispose(); 
				} 
			} 
			base.Dispose( disposing ); 
		} 

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor. 
		/// </summary> 
		private void InitializeComponent() 
		{ 
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabComments = new System.Windows.Forms.TabPage();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtProdCode = new System.Windows.Forms.TextBox();
            this.lblProdCode = new System.Windows.Forms.Label();
            this.txtPieces = new System.Windows.Forms.TextBox();
            this.lblPieces = new System.Windows.Forms.Label();
            this.lblPROBill = new System.Windows.Forms.Label();
            this.btnBack2 = new System.Windows.Forms.Button();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.lblComments = new System.Windows.Forms.Label();
            this.cboDamage = new System.Windows.Forms.ComboBox();
            this.lblType = new System.Windows.Forms.Label();
            this.tabImage = new System.Windows.Forms.TabPage();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.btnCancel2 = new System.Windows.Forms.Button();
            this.lblImg = new System.Windows.Forms.Label();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnFwd = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnBwd = new System.Windows.Forms.Button();
            this.btnCapture = new System.Windows.Forms.Button();
            this.btnView = new System.Windows.Forms.Button();
            this.picCamera = new System.Windows.Forms.PictureBox();
            this.tmrView = new System.Windows.Forms.Timer();
            this.tabControl.SuspendLayout();
            this.tabComments.SuspendLayout();
            this.tabImage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabComments);
            this.tabControl.Controls.Add(this.tabImage);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(240, 268);
            this.tabControl.TabIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabComments
            // 
            this.tabComments.Controls.Add(this.btnCancel);
            this.tabComments.Controls.Add(this.txtProdCode);
            this.tabComments.Controls.Add(this.lblProdCode);
            this.tabComments.Controls.Add(this.txtPieces);
            this.tabComments.Controls.Add(this.lblPieces);
            this.tabComments.Controls.Add(this.lblPROBill);
            this.tabComments.Controls.Add(this.btnBack2);
            this.tabComments.Controls.Add(this.txtComment);
            this.tabComments.Controls.Add(this.lblComments);
            this.tabComments.Controls.Add(this.cboDamage);
            this.tabComments.Controls.Add(this.lblType);
            this.tabComments.Location = new System.Drawing.Point(0, 0);
            this.tabComments.Name = "tabComments";
            this.tabComments.Size = new System.Drawing.Size(240, 245);
            this.tabComments.Text = "Comments";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(82, 216);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 20);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtProdCode
            // 
            this.txtProdCode.Location = new System.Drawing.Point(69, 82);
            this.txtProdCode.Name = "txtProdCode";
            this.txtProdCode.Size = new System.Drawing.Size(168, 21);
            this.txtProdCode.TabIndex = 4;
            this.txtProdCode.TextChanged += new System.EventHandler(this.text_Changed);
            this.txtProdCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtComment_KeyPress);
            // 
            // lblProdCode
            // 
            this.lblProdCode.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblProdCode.Location = new System.Drawing.Point(4, 79);
            this.lblProdCode.Name = "lblProdCode";
            this.lblProdCode.Size = new System.Drawing.Size(68, 26);
            this.lblProdCode.Text = "ProdCode/ Desc.";
            // 
            // txtPieces
            // 
            this.txtPieces.Location = new System.Drawing.Point(69, 55);
            this.txtPieces.Name = "txtPieces";
            this.txtPieces.Size = new System.Drawing.Size(168, 21);
            this.txtPieces.TabIndex = 3;
            this.txtPieces.TextChanged += new System.EventHandler(this.text_Changed);
            this.txtPieces.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.allow_Number);
            // 
            // lblPieces
            // 
            this.lblPieces.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblPieces.Location = new System.Drawing.Point(4, 55);
            this.lblPieces.Name = "lblPieces";
            this.lblPieces.Size = new System.Drawing.Size(60, 20);
            this.lblPieces.Text = "Pieces";
            // 
            // lblPROBill
            // 
            this.lblPROBill.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblPROBill.Location = new System.Drawing.Point(8, 4);
            this.lblPROBill.Name = "lblPROBill";
            this.lblPROBill.Size = new System.Drawing.Size(220, 20);
            // 
            // btnBack2
            // 
            this.btnBack2.Location = new System.Drawing.Point(160, 216);
            this.btnBack2.Name = "btnBack2";
            this.btnBack2.Size = new System.Drawing.Size(72, 20);
            this.btnBack2.TabIndex = 6;
            this.btnBack2.Text = "<< Back";
            this.btnBack2.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // txtComment
            // 
            this.txtComment.Location = new System.Drawing.Point(4, 133);
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new System.Drawing.Size(232, 79);
            this.txtComment.TabIndex = 5;
            this.txtComment.TextChanged += new System.EventHandler(this.text_Changed);
            this.txtComment.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtComment_KeyPress);
            // 
            // lblComments
            // 
            this.lblComments.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblComments.Location = new System.Drawing.Point(4, 114);
            this.lblComments.Name = "lblComments";
            this.lblComments.Size = new System.Drawing.Size(84, 20);
            this.lblComments.Text = "Comments";
            // 
            // cboDamage
            // 
            this.cboDamage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cboDamage.Location = new System.Drawing.Point(69, 27);
            this.cboDamage.Name = "cboDamage";
            this.cboDamage.Size = new System.Drawing.Size(168, 22);
            this.cboDamage.TabIndex = 2;
            this.cboDamage.SelectedIndexChanged += new System.EventHandler(this.cboDamage_SelectedIndexChanged);
            // 
            // lblType
            // 
            this.lblType.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblType.Location = new System.Drawing.Point(4, 27);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(60, 20);
            this.lblType.Text = "Reason";
            // 
            // tabImage
            // 
            this.tabImage.Controls.Add(this.btnCancel2);
            this.tabImage.Controls.Add(this.lblImg);
            this.tabImage.Controls.Add(this.btnDelete);
            this.tabImage.Controls.Add(this.btnFwd);
            this.tabImage.Controls.Add(this.btnBack);
            this.tabImage.Controls.Add(this.btnBwd);
            this.tabImage.Controls.Add(this.btnCapture);
            this.tabImage.Controls.Add(this.btnView);
            this.tabImage.Controls.Add(this.picCamera);
            this.tabImage.Controls.Add(this.webBrowser);
            this.tabImage.Location = new System.Drawing.Point(0, 0);
            this.tabImage.Name = "tabImage";
            this.tabImage.Size = new System.Drawing.Size(240, 245);
            this.tabImage.Text = "Image";
            // 
            // webBrowser
            // 
            this.webBrowser.Location = new System.Drawing.Point(27, 48);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(213, 160);
            this.webBrowser.Visible = false;
            // 
            // btnCancel2
            // 
            this.btnCancel2.Location = new System.Drawing.Point(82, 216);
            this.btnCancel2.Name = "btnCancel2";
            this.btnCancel2.Size = new System.Drawing.Size(72, 20);
            this.btnCancel2.TabIndex = 11;
            this.btnCancel2.Text = "Cancel";
            this.btnCancel2.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblImg
            // 
            this.lblImg.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblImg.Location = new System.Drawing.Point(0, 28);
            this.lblImg.Name = "lblImg";
            this.lblImg.Size = new System.Drawing.Size(132, 20);
            this.lblImg.Text = "Image 1 of 1";
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(164, 4);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(72, 20);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Visible = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnFwd
            // 
            this.btnFwd.Location = new System.Drawing.Point(42, 216);
            this.btnFwd.Name = "btnFwd";
            this.btnFwd.Size = new System.Drawing.Size(32, 20);
            this.btnFwd.TabIndex = 5;
            this.btnFwd.Text = ">>";
            this.btnFwd.Visible = false;
            this.btnFwd.Click += new System.EventHandler(this.btnFwd_Click);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(160, 216);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(72, 20);
            this.btnBack.TabIndex = 10;
            this.btnBack.Text = "<< Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnBwd
            // 
            this.btnBwd.Location = new System.Drawing.Point(4, 216);
            this.btnBwd.Name = "btnBwd";
            this.btnBwd.Size = new System.Drawing.Size(32, 20);
            this.btnBwd.TabIndex = 4;
            this.btnBwd.Text = "<<";
            this.btnBwd.Visible = false;
            this.btnBwd.Click += new System.EventHandler(this.btnBwd_Click);
            // 
            // btnCapture
            // 
            this.btnCapture.Location = new System.Drawing.Point(4, 4);
            this.btnCapture.Name = "btnCapture";
            this.btnCapture.Size = new System.Drawing.Size(72, 20);
            this.btnCapture.TabIndex = 1;
            this.btnCapture.Text = "Snap Shot";
            this.btnCapture.Click += new System.EventHandler(this.btnCapture_Click);
            // 
            // btnView
            // 
            this.btnView.Location = new System.Drawing.Point(84, 4);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(72, 20);
            this.btnView.TabIndex = 2;
            this.btnView.Text = "View";
            this.btnView.Click += new System.EventHandler(this.btnView_Click);
            // 
            // picCamera
            // 
            this.picCamera.Location = new System.Drawing.Point(27, 48);
            this.picCamera.Name = "picCamera";
            this.picCamera.Size = new System.Drawing.Size(213, 160);
            // 
            // tmrView
            // 
            this.tmrView.Interval = 3000;
            this.tmrView.Tick += new System.EventHandler(this.tmrView_Tick);
            // 
            // frmOSD
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.tabControl);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "frmOSD";
            this.Text = "OS&D";
            this.Load += new System.EventHandler(this.frmOSD_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmOSD_Closing);
            this.tabControl.ResumeLayout(false);
            this.tabComments.ResumeLayout(false);
            this.tabImage.ResumeLayout(false);
            this.ResumeLayout(false);

        } 
		#endregion 
	} 
} 
