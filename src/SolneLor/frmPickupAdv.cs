/*
 * Runs a six-page pickup wizard on a handheld with a barcode reader. The pages are shipper
 * address, shipments, consignee address, shipment detail lines, a signed summary and a final
 * status page. On load it reads an existing stop from the local SQL Server CE database into the
 * orders list: the stop, its orders, and each order's cube, bill item, item and detail rows. For a
 * new stop it clears every field instead. pOrder is the order being edited. One tab-change handler
 * validates the page being left and can send the driver back. Completing rewrites the stop and its
 * order rows, sends the stop to the server and closes the form with OK.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Runtime;
using System.Windows.Forms;
using Intermec.DataCollection;
using System.Data.SqlServerCe;
using NorleRio;

namespace SolneLor
{
    /// <summary>
    /// Callers use the public fields and text boxes to preset the stop, the consolidated stop list,
    /// the pickup list and the pickup to copy before showing the form.
    /// </summary>
    public class frmPickupAdv : System.Windows.Forms.Form
    {
        /// <summary>
        /// Id of the stop row in the stops table; -1 means a new stop, which SaveStop inserts and
        /// then replaces with the id of the new row. For a consolidated pickup Load sets it to the
        /// first stop, and btnComplete_Click steps it through every consolidated stop.
        /// </summary>
        public int StopId = -1;
        /// <summary>
        /// Index into getp's pickup list; when not -1, Load copies that pickup's shipper address
        /// and signer list into the form after the stop has been loaded.
        /// </summary>
        public int CloseTag = -1;
        /// <summary>
        /// When set, consStops must hold at least one stop: Load uses the first entry's StopId as
        /// the stop to load and reads comments and orders from all of them.
        /// </summary>
        public bool Consolidated = false;
        public List<NorleRio.ListViewItemCust> consStops = null;
        /// <summary>
        /// Receives the completed stop id through MarkGeoCompleted at the end of btnComplete_Click.
        /// </summary>
        public Client client = null;

        /// <summary>
        /// Names under which ListViewColumn stores the column layouts of the shipments, summary and
        /// detail lists; the constructor loads them and Closing writes them back.
        /// </summary>
        private const string PICKUPVIEW = "PickupAdvView";
        private const string PICKUPSUMMVIEW = "PickupAdvSummView";
        private const string PICKUPDETAILSVIEW = "PickupAdvDetailsView";

        /// <summary>
        /// Remembered state of the billable items dialog's apply-to-all box; while true, btnAdd
        /// gives each new order a copy of the first order's bill items.
        /// </summary>
        private bool btApplyToAll = false;
        private MenuItem mnuShipmentOrderDetail;
        private MenuItem mnuSummaryOrderDetail;
        private MenuItem mnuBillableItems;
        private MenuItem mnuReturnsPerOrder;

        /// <summary>
        /// Order shown on the Consignee and Shipment Details pages. It is one of the objects held
        /// in orders, so edits through it land there. It stays null until an order exists, and
        /// until then the tab handler sends Consignee and Shipment Details back to Shipments.
        /// </summary>
        public OrderInfo pOrder = null;
        /// <summary>
        /// Signature pad created in the constructor and placed on the Summary page; its strokes are
        /// checked before completion and its bits are saved with the stop.
        /// </summary>
        private NorleRio.SignatureControl _signature;
        /// <summary>
        /// Pickup list shared with the search dialog; Pickups(index) returns the address record
        /// copied into the shipper or consignee fields.
        /// </summary>
        public GetPickups getp = null;
        public bool TrailerPick = false;
        /// <summary>
        /// Value of the stop's complete column read in Load. When true the status, signer, comment
        /// and signature controls are disabled, and btnComplete_Click only re-saves and resends
        /// returns.
        /// </summary>
        private bool complete;
        /// <summary>
        /// Sentinel text marking a row whose first visible cell has not been written yet; the list
        /// builders put the first selected column in the row text and every later one in a
        /// sub-item.
        /// </summary>
        private const string WEIRD_STRING = "@#$%^";

        /// <summary>
        /// Column layouts loaded per list; each entry carries a column id, header text, stored
        /// width and a Selected flag that decides whether the column is filled.
        /// </summary>
        private ListViewColumn[] listViewColumnsOrders = null;
        private ListViewColumn[] listViewColumnsSummary = null;
        private ListViewColumn[] listViewColumnsDetails = null;
        private NorleRio.BarCode bc = new NorleRio.BarCode();
        /// <summary>
        /// OrderInfo objects in display order. Row i of lstOrders and of lstSummary is built from
        /// orders[i], so list indices are used directly as indices into this list.
        /// </summary>
        private ArrayList orders = new ArrayList();
        /// <summary>
        /// Returns recorded for the stop; Load fills it and SaveStop saves it, and every returns
        /// dialog is handed this same object.
        /// </summary>
        private NorleRio.Returns returns = new NorleRio.Returns();
        /// <summary>
        /// Tab index shown before the current change, used to pick the page to validate when
        /// leaving it. -1 means there is nothing to validate; the handler sets it to -1 before
        /// forcing the tab back, so the nested change skips validation.
        /// </summary>
        private int lastIndex = -1;
        /// <summary>
        /// Consignee and shipper address controls, filled by Load in account-to-phone order; the
        /// clear buttons blank them and the search dialog receives them as its control list.
        /// </summary>
        private ArrayList ctrlsST = new ArrayList();
        private ArrayList ctrlsSF = new ArrayList();
        /// <summary>
        /// While true the tab handler ignores every change until the tab reaches index 0; Load uses
        /// it so the forced move to the first page runs no page validation.
        /// </summary>
        private bool ignoreTabChange = true;
        /// <summary>
        /// The stop's reqsignature column. When true, entering the Final page and completing both
        /// need a signer name and at least one signature stroke.
        /// </summary>
        private bool ReqSignature = false;
        /// <summary>
        /// Snapshot of the detail line last loaded into or saved from the entry fields.
        /// btnDetailNext_Click compares the fields with it to warn about unsaved edits, and
        /// ClearDetail resets it to blanks and zeros.
        /// </summary>
        private DetailInfo lastDetailInfo = new DetailInfo();
        /// <summary>
        /// Limits the dangerous goods reminder in btnDetailNext_Click to one showing per form load.
        /// </summary>
        private bool DangerAlreadyShown = false;

        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu;
        private TabControl tabControl;
        private TabPage tabShipFrom;
        private TabPage tabShipTo;
        public TextBox txtSFPhone;
        private Label lblPhone;
        private Button btnSFNext;
        private Button btnSFBack;
        public TextBox txtSFPostal;
        private Label lblProv;
        public ComboBox cboSFProv;
        private Label lblCity;
        public TextBox txtSFCity;
        public TextBox txtSFAddress2;
        public TextBox txtSFAddress1;
        private Label lblAddress;
        public TextBox txtSFName;
        private Label lblName;
        public TextBox txtSTPhone;
        private Label lblSTPhone;
        private Button btnSTNext;
        private Button btnSTBack;
        public TextBox txtSTPostal;
        private Label lblSTProvPost;
        public ComboBox cboSTProv;
        private Label lblSTCity;
        public TextBox txtSTCity;
        public TextBox txtSTAddress2;
        public TextBox txtSTAddress1;
        private Label lblSTAddress;
        public TextBox txtSTName;
        private Label lblSTName;
        private TabPage tabFinal;
        private Button btnClear;
        private Button btnSumBack;
        private Panel areaSignature;
        private Label lblContact;
        private Label lblCode;
        public TextBox txtSFContact;
        public TextBox txtSFAccount;
        private Button btnSFSearch;
        private Label lblSTAccount;
        private Label lblSTContact;
        public TextBox txtSTAccount;
        public TextBox txtSTContact;
        private Button btnSTSearch;
        private Button btnSFClr;
        private Button btnSTClr;
        private TabPage tabOrders;
        private Button btnOrdNext;
        private Button btnOrdBack;
        public TextBox txtOrderNo;
        private Label lblOrderNo;
        private ListView lstOrders;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader4;
        private TabPage tabClarify;
        private Button btnComplete;
        private Button btnFinalBack;
        private Button btnSumNext;
        public TextBox txtDeclValue;
        private Label lblInsValue;
        private ColumnHeader columnHeader5;
        private Label lblDriverComment;
        public TextBox txtComment;
        private Label lblStatus;
        private ComboBox cboStatus;
        private ListView lstSummary;
        private ColumnHeader colProBill;
        private ColumnHeader colSTC;
        private ColumnHeader colCity;
        private Label lblClarify;
        private ComboBox cboSpace;
        private Label lblSpace;
        private Button btnAdd;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private TabPage tabDetails;
        private Button btnDetailNext;
        private Button btnCubeBack;
        private ContextMenu contextMenu;
        private MenuItem menuClear;
        private MenuItem menuDelete;
        private ColumnHeader colVolume;
        private ColumnHeader colWeight;
        private ColumnHeader colName;
        private ColumnHeader colItems;
        public TextBox txtTrailer;
        private Label lblTrailer;
        private TextBox lblComment;
        private ContextMenu contextMenuShipment;
        private MenuItem menuItemAdd;
        private MenuItem menuItemDelete;
        private ContextMenu contextMenuComment;
        private ComboBox cboClarify;
        private MenuItem mnuEditShipmentColumns;
        private ColumnHeader columnHeader18;
        private ColumnHeader colTrailer;
        private ColumnHeader colOSD;
        private ColumnHeader colBillables;
        private ColumnHeader colReturns;
        private MenuItem mnuEditSummaryColumns;
        private Label lblStickyPro;
        public TextBox txtStickyPro;
        private Button btnAddSticky;
        private Label lblDangerous;
        private CheckBox chkDangerNo;
        private CheckBox chkDangerYes;
        private Label lblPalletSealed;
        private CheckBox chkPalletSealedNo;
        private CheckBox chkPalletSealedYes;
        private Label lblPalletFloor;
        private Label lblPallet;
        public TextBox txtPallet;
        public TextBox txtPalletFloor;
        private Label lblPieceType;
        public TextBox txtPiece;
        private Label lblPiece;
        public TextBox txtWeight;
        private ListView lstDetails;
        private ColumnHeader columnHeader9;
        private ColumnHeader columnHeader10;
        private ColumnHeader columnHeader11;
        private ColumnHeader columnHeader12;
        private Button btnOSD;
        private Button btnCube;
        private Label lblUnit;
        private Label lblWeight;
        private Button btnSaveDetail;
        private Label lblComm;
        private ComboBox cboCommodity;
        private ContextMenu contextMenuDetails;
        private MenuItem menuNewDetails;
        private MenuItem menuDeleteDetails;
        private MenuItem menuEditDetailColumns;
        private ComboBox cboUnits;
        private ComboBox cboPieceType;
        private ColumnHeader columnHeader8;
        private ColumnHeader columnHeader13;
        private ColumnHeader columnHeader14;
        private ColumnHeader columnHeader15;
        private ColumnHeader columnHeader16;
        private ColumnHeader columnHeader17;
        private MyLine myLine1;
        private ColumnHeader columnHeader19;
        private ColumnHeader columnHeader20;
        private ColumnHeader columnHeader21;
        private ColumnHeader columnHeader22;
        private ColumnHeader columnHeader23;
        private ColumnHeader columnHeader24;
        private ColumnHeader columnHeader25;
        private ColumnHeader colPallets;
        private ColumnHeader columnHeader26;
        private ColumnHeader columnHeader27;
        private ColumnHeader columnHeader28;
        private ColumnHeader columnHeader29;
        private ColumnHeader colComm;
        private ColumnHeader colMode;
        private ColumnHeader colType;

        /// <summary>
        /// Builds the controls, starts the barcode reader with BarcodeRead as its handler, and lays
        /// the signature pad over the Summary page. Saved column layouts for the three lists are
        /// loaded before FormClass.Populate runs on the form.
        /// </summary>
        public frmPickupAdv()
        {
            InitializeComponent();
            bc.InitReader(new BarcodeReadEventHandler(BarcodeRead));
            _signature = new NorleRio.SignatureControl();
            // areaSignature is created invisible; it only reserves the position and size that the
            // signature control takes over.
            _signature.Location = areaSignature.Location;
            _signature.Size = areaSignature.Size;
            tabFinal.Controls.Add(_signature);

            // GetListElement, HideColumn and the list builders later read column ids, widths and
            // selections from these arrays.
            listViewColumnsOrders = ListViewColumn.Load(PICKUPVIEW, lstOrders);
            listViewColumnsSummary = ListViewColumn.Load(PICKUPSUMMVIEW, lstSummary);
            listViewColumnsDetails = ListViewColumn.Load(PICKUPDETAILSVIEW, lstDetails);
            FormClass.Populate(NorleRio.Global.formClass, this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tab pages are added in this order: Shipper (0), Shipments (1), Consignee (2), Shipment
        /// Details (3), Summary (4) and Final (5). The tab handler relies on indices 1 and 2 for
        /// Shipments and Consignee. Several controls share handlers: both Search buttons use
        /// btnSTSearch_Click, both address Next buttons use btnSFNext_Click, most Back buttons use
        /// btnSTBack_Click, and most text entries use txtSFAccount_KeyPress.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu = new MainMenu();
            this.tabControl = new TabControl();
            this.tabShipFrom = new TabPage();
            this.txtTrailer = new TextBox();
            this.lblTrailer = new Label();
            this.btnSFClr = new Button();
            this.btnSFSearch = new Button();
            this.lblContact = new Label();
            this.lblCode = new Label();
            this.txtSFContact = new TextBox();
            this.txtSFAccount = new TextBox();
            this.txtSFPhone = new TextBox();
            this.lblPhone = new Label();
            this.btnSFNext = new Button();
            this.btnSFBack = new Button();
            this.txtSFPostal = new TextBox();
            this.lblProv = new Label();
            this.cboSFProv = new ComboBox();
            this.lblCity = new Label();
            this.txtSFCity = new TextBox();
            this.txtSFAddress2 = new TextBox();
            this.txtSFAddress1 = new TextBox();
            this.lblAddress = new Label();
            this.txtSFName = new TextBox();
            this.lblName = new Label();
            this.tabOrders = new TabPage();
            this.lblComment = new TextBox();
            this.btnAdd = new Button();
            this.txtDeclValue = new TextBox();
            this.lblInsValue = new Label();
            this.lstOrders = new ListView();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader18 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader6 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader22 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader7 = new ColumnHeader();
            this.columnHeader26 = new ColumnHeader();
            this.columnHeader27 = new ColumnHeader();
            this.columnHeader28 = new ColumnHeader();
            this.columnHeader29 = new ColumnHeader();
            this.contextMenuShipment = new ContextMenu();
            this.menuItemAdd = new MenuItem();
            this.menuItemDelete = new MenuItem();
            this.mnuEditShipmentColumns = new MenuItem();
            this.lblOrderNo = new Label();
            this.btnOrdNext = new Button();
            this.btnOrdBack = new Button();
            this.txtOrderNo = new TextBox();
            this.tabShipTo = new TabPage();
            this.btnSTClr = new Button();
            this.btnSTSearch = new Button();
            this.lblSTAccount = new Label();
            this.lblSTContact = new Label();
            this.txtSTAccount = new TextBox();
            this.txtSTContact = new TextBox();
            this.txtSTPhone = new TextBox();
            this.lblSTPhone = new Label();
            this.btnSTNext = new Button();
            this.btnSTBack = new Button();
            this.txtSTPostal = new TextBox();
            this.lblSTProvPost = new Label();
            this.cboSTProv = new ComboBox();
            this.lblSTCity = new Label();
            this.txtSTCity = new TextBox();
            this.txtSTAddress2 = new TextBox();
            this.txtSTAddress1 = new TextBox();
            this.lblSTAddress = new Label();
            this.txtSTName = new TextBox();
            this.lblSTName = new Label();
            this.tabDetails = new TabPage();
            this.myLine1 = new MyLine();
            this.cboPieceType = new ComboBox();
            this.cboUnits = new ComboBox();
            this.btnSaveDetail = new Button();
            this.lblComm = new Label();
            this.cboCommodity = new ComboBox();
            this.lblUnit = new Label();
            this.lblWeight = new Label();
            this.btnCube = new Button();
            this.btnOSD = new Button();
            this.lstDetails = new ListView();
            this.columnHeader8 = new ColumnHeader();
            this.columnHeader13 = new ColumnHeader();
            this.columnHeader14 = new ColumnHeader();
            this.columnHeader15 = new ColumnHeader();
            this.columnHeader23 = new ColumnHeader();
            this.columnHeader16 = new ColumnHeader();
            this.columnHeader17 = new ColumnHeader();
            this.columnHeader9 = new ColumnHeader();
            this.columnHeader19 = new ColumnHeader();
            this.columnHeader10 = new ColumnHeader();
            this.columnHeader11 = new ColumnHeader();
            this.columnHeader12 = new ColumnHeader();
            this.columnHeader20 = new ColumnHeader();
            this.columnHeader21 = new ColumnHeader();
            this.columnHeader25 = new ColumnHeader();
            this.contextMenuDetails = new ContextMenu();
            this.menuNewDetails = new MenuItem();
            this.menuDeleteDetails = new MenuItem();
            this.menuEditDetailColumns = new MenuItem();
            this.txtWeight = new TextBox();
            this.lblPieceType = new Label();
            this.txtPiece = new TextBox();
            this.lblPiece = new Label();
            this.txtPalletFloor = new TextBox();
            this.lblPalletFloor = new Label();
            this.lblPallet = new Label();
            this.txtPallet = new TextBox();
            this.lblDangerous = new Label();
            this.chkDangerNo = new CheckBox();
            this.chkDangerYes = new CheckBox();
            this.lblPalletSealed = new Label();
            this.chkPalletSealedNo = new CheckBox();
            this.chkPalletSealedYes = new CheckBox();
            this.btnAddSticky = new Button();
            this.txtStickyPro = new TextBox();
            this.lblStickyPro = new Label();
            this.btnDetailNext = new Button();
            this.btnCubeBack = new Button();
            this.tabFinal = new TabPage();
            this.cboClarify = new ComboBox();
            this.lblClarify = new Label();
            this.lstSummary = new ListView();
            this.colProBill = new ColumnHeader();
            this.colTrailer = new ColumnHeader();
            this.colOSD = new ColumnHeader();
            this.colItems = new ColumnHeader();
            this.colSTC = new ColumnHeader();
            this.colCity = new ColumnHeader();
            this.colWeight = new ColumnHeader();
            this.columnHeader24 = new ColumnHeader();
            this.colVolume = new ColumnHeader();
            this.colName = new ColumnHeader();
            this.colBillables = new ColumnHeader();
            this.colReturns = new ColumnHeader();
            this.colPallets = new ColumnHeader();
            this.contextMenuComment = new ContextMenu();
            this.mnuEditSummaryColumns = new MenuItem();
            this.btnSumNext = new Button();
            this.btnClear = new Button();
            this.btnSumBack = new Button();
            this.areaSignature = new Panel();
            this.tabClarify = new TabPage();
            this.cboSpace = new ComboBox();
            this.lblSpace = new Label();
            this.lblStatus = new Label();
            this.cboStatus = new ComboBox();
            this.lblDriverComment = new Label();
            this.txtComment = new TextBox();
            this.btnFinalBack = new Button();
            this.btnComplete = new Button();
            this.contextMenu = new ContextMenu();
            this.menuClear = new MenuItem();
            this.menuDelete = new MenuItem();
            this.colComm = new ColumnHeader();
            this.colMode = new ColumnHeader();
            this.colType = new ColumnHeader();
            this.tabControl.SuspendLayout();
            this.tabShipFrom.SuspendLayout();
            this.tabOrders.SuspendLayout();
            this.tabShipTo.SuspendLayout();
            this.tabDetails.SuspendLayout();
            this.tabFinal.SuspendLayout();
            this.tabClarify.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabShipFrom);
            this.tabControl.Controls.Add(this.tabOrders);
            this.tabControl.Controls.Add(this.tabShipTo);
            this.tabControl.Controls.Add(this.tabDetails);
            this.tabControl.Controls.Add(this.tabFinal);
            this.tabControl.Controls.Add(this.tabClarify);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(240, 268);
            this.tabControl.TabIndex = 0;
            this.tabControl.TabStop = false;
            this.tabControl.SelectedIndexChanged += new EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabShipFrom
            // 
            this.tabShipFrom.Controls.Add(this.txtTrailer);
            this.tabShipFrom.Controls.Add(this.lblTrailer);
            this.tabShipFrom.Controls.Add(this.btnSFClr);
            this.tabShipFrom.Controls.Add(this.btnSFSearch);
            this.tabShipFrom.Controls.Add(this.lblContact);
            this.tabShipFrom.Controls.Add(this.lblCode);
            this.tabShipFrom.Controls.Add(this.txtSFContact);
            this.tabShipFrom.Controls.Add(this.txtSFAccount);
            this.tabShipFrom.Controls.Add(this.txtSFPhone);
            this.tabShipFrom.Controls.Add(this.lblPhone);
            this.tabShipFrom.Controls.Add(this.btnSFNext);
            this.tabShipFrom.Controls.Add(this.btnSFBack);
            this.tabShipFrom.Controls.Add(this.txtSFPostal);
            this.tabShipFrom.Controls.Add(this.lblProv);
            this.tabShipFrom.Controls.Add(this.cboSFProv);
            this.tabShipFrom.Controls.Add(this.lblCity);
            this.tabShipFrom.Controls.Add(this.txtSFCity);
            this.tabShipFrom.Controls.Add(this.txtSFAddress2);
            this.tabShipFrom.Controls.Add(this.txtSFAddress1);
            this.tabShipFrom.Controls.Add(this.lblAddress);
            this.tabShipFrom.Controls.Add(this.txtSFName);
            this.tabShipFrom.Controls.Add(this.lblName);
            this.tabShipFrom.Location = new Point(0, 0);
            this.tabShipFrom.Name = "tabShipFrom";
            this.tabShipFrom.Size = new Size(240, 245);
            this.tabShipFrom.Text = "Shipper";
            // 
            // txtTrailer
            // 
            this.txtTrailer.Location = new Point(72, 196);
            this.txtTrailer.MaxLength = 20;
            this.txtTrailer.Name = "txtTrailer";
            this.txtTrailer.Size = new Size(120, 21);
            this.txtTrailer.TabIndex = 20;
            this.txtTrailer.Tag = "POPostal";
            this.txtTrailer.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblTrailer
            // 
            this.lblTrailer.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblTrailer.Location = new Point(8, 196);
            this.lblTrailer.Name = "lblTrailer";
            this.lblTrailer.Size = new Size(60, 20);
            this.lblTrailer.Text = "Trailer";
            // 
            // btnSFClr
            // 
            this.btnSFClr.Location = new Point(204, 196);
            this.btnSFClr.Name = "btnSFClr";
            this.btnSFClr.Size = new Size(28, 20);
            this.btnSFClr.TabIndex = 67;
            this.btnSFClr.Text = "Clr";
            this.btnSFClr.Click += new EventHandler(this.btnSFClr_Click);
            // 
            // btnSFSearch
            // 
            this.btnSFSearch.Location = new Point(4, 220);
            this.btnSFSearch.Name = "btnSFSearch";
            this.btnSFSearch.Size = new Size(68, 20);
            this.btnSFSearch.TabIndex = 58;
            this.btnSFSearch.Text = "Search";
            this.btnSFSearch.Click += new EventHandler(this.btnSTSearch_Click);
            // 
            // lblContact
            // 
            this.lblContact.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblContact.Location = new Point(8, 28);
            this.lblContact.Name = "lblContact";
            this.lblContact.Size = new Size(60, 20);
            this.lblContact.Text = "Contact";
            // 
            // lblCode
            // 
            this.lblCode.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblCode.Location = new Point(8, 4);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new Size(60, 20);
            this.lblCode.Text = "Account";
            // 
            // txtSFContact
            // 
            this.txtSFContact.Location = new Point(72, 28);
            this.txtSFContact.MaxLength = 20;
            this.txtSFContact.Name = "txtSFContact";
            this.txtSFContact.Size = new Size(160, 21);
            this.txtSFContact.TabIndex = 2;
            this.txtSFContact.Tag = "COContact";
            this.txtSFContact.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // txtSFAccount
            // 
            this.txtSFAccount.Location = new Point(72, 4);
            this.txtSFAccount.MaxLength = 20;
            this.txtSFAccount.Name = "txtSFAccount";
            this.txtSFAccount.Size = new Size(160, 21);
            this.txtSFAccount.TabIndex = 0;
            this.txtSFAccount.Tag = "ACAccount";
            this.txtSFAccount.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // txtSFPhone
            // 
            this.txtSFPhone.Location = new Point(72, 172);
            this.txtSFPhone.MaxLength = 24;
            this.txtSFPhone.Name = "txtSFPhone";
            this.txtSFPhone.Size = new Size(160, 21);
            this.txtSFPhone.TabIndex = 18;
            this.txtSFPhone.Tag = "PHPhone";
            this.txtSFPhone.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblPhone
            // 
            this.lblPhone.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblPhone.Location = new Point(8, 176);
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.Size = new Size(60, 20);
            this.lblPhone.Text = "Phone";
            // 
            // btnSFNext
            // 
            this.btnSFNext.Location = new Point(160, 220);
            this.btnSFNext.Name = "btnSFNext";
            this.btnSFNext.Size = new Size(72, 20);
            this.btnSFNext.TabIndex = 46;
            this.btnSFNext.Text = "Next >>";
            this.btnSFNext.Click += new EventHandler(this.btnSFNext_Click);
            // 
            // btnSFBack
            // 
            this.btnSFBack.Location = new Point(80, 220);
            this.btnSFBack.Name = "btnSFBack";
            this.btnSFBack.Size = new Size(72, 20);
            this.btnSFBack.TabIndex = 45;
            this.btnSFBack.Text = "<< Back";
            this.btnSFBack.Click += new EventHandler(this.btnSFBack_Click);
            // 
            // txtSFPostal
            // 
            this.txtSFPostal.Location = new Point(140, 148);
            this.txtSFPostal.MaxLength = 20;
            this.txtSFPostal.Name = "txtSFPostal";
            this.txtSFPostal.Size = new Size(92, 21);
            this.txtSFPostal.TabIndex = 16;
            this.txtSFPostal.Tag = "POPostal";
            this.txtSFPostal.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblProv
            // 
            this.lblProv.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblProv.Location = new Point(8, 144);
            this.lblProv.Name = "lblProv";
            this.lblProv.Size = new Size(64, 32);
            this.lblProv.Text = "Prov / Postal";
            // 
            // cboSFProv
            // 
            this.cboSFProv.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboSFProv.Location = new Point(72, 148);
            this.cboSFProv.Name = "cboSFProv";
            this.cboSFProv.Size = new Size(56, 22);
            this.cboSFProv.TabIndex = 14;
            this.cboSFProv.Tag = "PRProvince";
            this.cboSFProv.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblCity
            // 
            this.lblCity.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblCity.Location = new Point(8, 124);
            this.lblCity.Name = "lblCity";
            this.lblCity.Size = new Size(60, 20);
            this.lblCity.Text = "City";
            // 
            // txtSFCity
            // 
            this.txtSFCity.Location = new Point(72, 124);
            this.txtSFCity.MaxLength = 40;
            this.txtSFCity.Name = "txtSFCity";
            this.txtSFCity.Size = new Size(160, 21);
            this.txtSFCity.TabIndex = 12;
            this.txtSFCity.Tag = "CICity";
            this.txtSFCity.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // txtSFAddress2
            // 
            this.txtSFAddress2.Location = new Point(72, 100);
            this.txtSFAddress2.MaxLength = 40;
            this.txtSFAddress2.Name = "txtSFAddress2";
            this.txtSFAddress2.Size = new Size(160, 21);
            this.txtSFAddress2.TabIndex = 10;
            this.txtSFAddress2.Tag = "A2Address2";
            this.txtSFAddress2.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // txtSFAddress1
            // 
            this.txtSFAddress1.Location = new Point(72, 76);
            this.txtSFAddress1.MaxLength = 40;
            this.txtSFAddress1.Name = "txtSFAddress1";
            this.txtSFAddress1.Size = new Size(160, 21);
            this.txtSFAddress1.TabIndex = 6;
            this.txtSFAddress1.Tag = "A1Address1";
            this.txtSFAddress1.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblAddress
            // 
            this.lblAddress.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblAddress.Location = new Point(8, 76);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new Size(60, 20);
            this.lblAddress.Text = "Address";
            // 
            // txtSFName
            // 
            this.txtSFName.Location = new Point(72, 52);
            this.txtSFName.MaxLength = 40;
            this.txtSFName.Name = "txtSFName";
            this.txtSFName.Size = new Size(160, 21);
            this.txtSFName.TabIndex = 4;
            this.txtSFName.Tag = "NAName";
            this.txtSFName.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblName
            // 
            this.lblName.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblName.Location = new Point(8, 52);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(60, 20);
            this.lblName.Text = "Name";
            // 
            // tabOrders
            // 
            this.tabOrders.Controls.Add(this.lblComment);
            this.tabOrders.Controls.Add(this.btnAdd);
            this.tabOrders.Controls.Add(this.txtDeclValue);
            this.tabOrders.Controls.Add(this.lblInsValue);
            this.tabOrders.Controls.Add(this.lstOrders);
            this.tabOrders.Controls.Add(this.lblOrderNo);
            this.tabOrders.Controls.Add(this.btnOrdNext);
            this.tabOrders.Controls.Add(this.btnOrdBack);
            this.tabOrders.Controls.Add(this.txtOrderNo);
            this.tabOrders.Location = new Point(0, 0);
            this.tabOrders.Name = "tabOrders";
            this.tabOrders.Size = new Size(240, 245);
            this.tabOrders.Text = "Shipments";
            // 
            // lblComment
            // 
            this.lblComment.Location = new Point(0, 159);
            this.lblComment.Multiline = true;
            this.lblComment.Name = "lblComment";
            this.lblComment.ScrollBars = ScrollBars.Vertical;
            this.lblComment.Size = new Size(240, 59);
            this.lblComment.TabIndex = 35;
            this.lblComment.KeyPress += new KeyPressEventHandler(this.lblComment_KeyPress);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new Point(4, 220);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(52, 20);
            this.btnAdd.TabIndex = 31;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // txtDeclValue
            // 
            this.txtDeclValue.Location = new Point(152, 136);
            this.txtDeclValue.MaxLength = 7;
            this.txtDeclValue.Name = "txtDeclValue";
            this.txtDeclValue.Size = new Size(84, 21);
            this.txtDeclValue.TabIndex = 20;
            this.txtDeclValue.KeyPress += new KeyPressEventHandler(this.allow_Float);
            // 
            // lblInsValue
            // 
            this.lblInsValue.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblInsValue.Location = new Point(4, 136);
            this.lblInsValue.Name = "lblInsValue";
            this.lblInsValue.Size = new Size(120, 20);
            this.lblInsValue.Text = "Declared Value $";
            // 
            // lstOrders
            // 
            this.lstOrders.Activation = ItemActivation.TwoClick;
            this.lstOrders.Columns.Add(this.columnHeader3);
            this.lstOrders.Columns.Add(this.columnHeader18);
            this.lstOrders.Columns.Add(this.columnHeader5);
            this.lstOrders.Columns.Add(this.columnHeader1);
            this.lstOrders.Columns.Add(this.columnHeader6);
            this.lstOrders.Columns.Add(this.columnHeader2);
            this.lstOrders.Columns.Add(this.columnHeader22);
            this.lstOrders.Columns.Add(this.columnHeader4);
            this.lstOrders.Columns.Add(this.columnHeader7);
            this.lstOrders.Columns.Add(this.columnHeader26);
            this.lstOrders.Columns.Add(this.columnHeader27);
            this.lstOrders.Columns.Add(this.columnHeader28);
            this.lstOrders.Columns.Add(this.columnHeader29);
            this.lstOrders.ContextMenu = this.contextMenuShipment;
            this.lstOrders.FullRowSelect = true;
            this.lstOrders.Location = new Point(0, 3);
            this.lstOrders.Name = "lstOrders";
            this.lstOrders.Size = new Size(240, 108);
            this.lstOrders.TabIndex = 1;
            this.lstOrders.View = View.Details;
            this.lstOrders.ItemActivate += new EventHandler(this.lstOrders_ItemActivate);
            this.lstOrders.SelectedIndexChanged += new EventHandler(this.lstOrders_SelectedIndexChanged);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Pro Bill #";
            this.columnHeader3.Width = 100;
            // 
            // columnHeader18
            // 
            this.columnHeader18.Text = "Trailer";
            this.columnHeader18.Width = 70;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Pieces";
            this.columnHeader5.Width = 50;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "STC";
            this.columnHeader1.Width = 50;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Dest. City";
            this.columnHeader6.Width = 60;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Weight";
            this.columnHeader2.Width = 80;
            // 
            // columnHeader22
            // 
            this.columnHeader22.Text = "Detail Sum";
            this.columnHeader22.Width = 70;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Volume";
            this.columnHeader4.Width = 80;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Cust. Name";
            this.columnHeader7.Width = 60;
            // 
            // columnHeader26
            // 
            this.columnHeader26.Text = "Pallets";
            this.columnHeader26.Width = 60;
            // 
            // columnHeader27
            // 
            this.columnHeader27.Text = "Comm";
            this.columnHeader27.Width = 60;
            // 
            // columnHeader28
            // 
            this.columnHeader28.Text = "Mode";
            this.columnHeader28.Width = 60;
            // 
            // columnHeader29
            // 
            this.columnHeader29.Text = "Type";
            this.columnHeader29.Width = 50;
            // 
            // contextMenuShipment
            // 
            this.contextMenuShipment.MenuItems.Add(this.menuItemAdd);
            this.contextMenuShipment.MenuItems.Add(this.menuItemDelete);
            this.contextMenuShipment.MenuItems.Add(this.mnuEditShipmentColumns);
            // 
            // menuItemAdd
            // 
            this.menuItemAdd.Text = "Add";
            this.menuItemAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.Text = "Delete";
            this.menuItemDelete.Click += new EventHandler(this.menuItemDelete_Click);
            // 
            // mnuEditShipmentColumns
            // 
            this.mnuEditShipmentColumns.Text = "Edit Columns";
            this.mnuEditShipmentColumns.Click += new EventHandler(this.mnuEditShipmentColumns_Click);
            // 
            // lblOrderNo
            // 
            this.lblOrderNo.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblOrderNo.Location = new Point(4, 112);
            this.lblOrderNo.Name = "lblOrderNo";
            this.lblOrderNo.Size = new Size(64, 20);
            this.lblOrderNo.Text = "Pro Bill #";
            // 
            // btnOrdNext
            // 
            this.btnOrdNext.Location = new Point(160, 220);
            this.btnOrdNext.Name = "btnOrdNext";
            this.btnOrdNext.Size = new Size(72, 20);
            this.btnOrdNext.TabIndex = 30;
            this.btnOrdNext.Text = "Next >>";
            this.btnOrdNext.Click += new EventHandler(this.btnOrdNext_Click);
            // 
            // btnOrdBack
            // 
            this.btnOrdBack.Location = new Point(80, 220);
            this.btnOrdBack.Name = "btnOrdBack";
            this.btnOrdBack.Size = new Size(72, 20);
            this.btnOrdBack.TabIndex = 25;
            this.btnOrdBack.Text = "<< Back";
            this.btnOrdBack.Click += new EventHandler(this.btnSTBack_Click);
            // 
            // txtOrderNo
            // 
            this.txtOrderNo.Location = new Point(72, 112);
            this.txtOrderNo.MaxLength = 30;
            this.txtOrderNo.Name = "txtOrderNo";
            this.txtOrderNo.Size = new Size(164, 21);
            this.txtOrderNo.TabIndex = 5;
            this.txtOrderNo.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // tabShipTo
            // 
            this.tabShipTo.Controls.Add(this.btnSTClr);
            this.tabShipTo.Controls.Add(this.btnSTSearch);
            this.tabShipTo.Controls.Add(this.lblSTAccount);
            this.tabShipTo.Controls.Add(this.lblSTContact);
            this.tabShipTo.Controls.Add(this.txtSTAccount);
            this.tabShipTo.Controls.Add(this.txtSTContact);
            this.tabShipTo.Controls.Add(this.txtSTPhone);
            this.tabShipTo.Controls.Add(this.lblSTPhone);
            this.tabShipTo.Controls.Add(this.btnSTNext);
            this.tabShipTo.Controls.Add(this.btnSTBack);
            this.tabShipTo.Controls.Add(this.txtSTPostal);
            this.tabShipTo.Controls.Add(this.lblSTProvPost);
            this.tabShipTo.Controls.Add(this.cboSTProv);
            this.tabShipTo.Controls.Add(this.lblSTCity);
            this.tabShipTo.Controls.Add(this.txtSTCity);
            this.tabShipTo.Controls.Add(this.txtSTAddress2);
            this.tabShipTo.Controls.Add(this.txtSTAddress1);
            this.tabShipTo.Controls.Add(this.lblSTAddress);
            this.tabShipTo.Controls.Add(this.txtSTName);
            this.tabShipTo.Controls.Add(this.lblSTName);
            this.tabShipTo.Location = new Point(0, 0);
            this.tabShipTo.Name = "tabShipTo";
            this.tabShipTo.Size = new Size(240, 245);
            this.tabShipTo.Text = "Consignee";
            // 
            // btnSTClr
            // 
            this.btnSTClr.Location = new Point(160, 196);
            this.btnSTClr.Name = "btnSTClr";
            this.btnSTClr.Size = new Size(72, 20);
            this.btnSTClr.TabIndex = 76;
            this.btnSTClr.Text = "Clear";
            this.btnSTClr.Click += new EventHandler(this.btnSTClr_Click);
            // 
            // btnSTSearch
            // 
            this.btnSTSearch.Location = new Point(4, 220);
            this.btnSTSearch.Name = "btnSTSearch";
            this.btnSTSearch.Size = new Size(68, 20);
            this.btnSTSearch.TabIndex = 67;
            this.btnSTSearch.Text = "Search";
            this.btnSTSearch.Click += new EventHandler(this.btnSTSearch_Click);
            // 
            // lblSTAccount
            // 
            this.lblSTAccount.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblSTAccount.Location = new Point(8, 4);
            this.lblSTAccount.Name = "lblSTAccount";
            this.lblSTAccount.Size = new Size(60, 20);
            this.lblSTAccount.Text = "Account";
            // 
            // lblSTContact
            // 
            this.lblSTContact.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblSTContact.Location = new Point(8, 28);
            this.lblSTContact.Name = "lblSTContact";
            this.lblSTContact.Size = new Size(60, 20);
            this.lblSTContact.Text = "Contact";
            // 
            // txtSTAccount
            // 
            this.txtSTAccount.Location = new Point(72, 4);
            this.txtSTAccount.MaxLength = 20;
            this.txtSTAccount.Name = "txtSTAccount";
            this.txtSTAccount.Size = new Size(160, 21);
            this.txtSTAccount.TabIndex = 30;
            this.txtSTAccount.Tag = "ACAccount";
            this.txtSTAccount.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // txtSTContact
            // 
            this.txtSTContact.Location = new Point(72, 28);
            this.txtSTContact.MaxLength = 20;
            this.txtSTContact.Name = "txtSTContact";
            this.txtSTContact.Size = new Size(160, 21);
            this.txtSTContact.TabIndex = 35;
            this.txtSTContact.Tag = "COContact";
            this.txtSTContact.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // txtSTPhone
            // 
            this.txtSTPhone.Location = new Point(72, 172);
            this.txtSTPhone.MaxLength = 24;
            this.txtSTPhone.Name = "txtSTPhone";
            this.txtSTPhone.Size = new Size(160, 21);
            this.txtSTPhone.TabIndex = 51;
            this.txtSTPhone.Tag = "PHPhone";
            this.txtSTPhone.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblSTPhone
            // 
            this.lblSTPhone.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblSTPhone.Location = new Point(8, 176);
            this.lblSTPhone.Name = "lblSTPhone";
            this.lblSTPhone.Size = new Size(60, 20);
            this.lblSTPhone.Text = "Phone";
            // 
            // btnSTNext
            // 
            this.btnSTNext.Location = new Point(160, 220);
            this.btnSTNext.Name = "btnSTNext";
            this.btnSTNext.Size = new Size(72, 20);
            this.btnSTNext.TabIndex = 56;
            this.btnSTNext.Text = "Next >>";
            this.btnSTNext.Click += new EventHandler(this.btnSFNext_Click);
            // 
            // btnSTBack
            // 
            this.btnSTBack.Location = new Point(80, 220);
            this.btnSTBack.Name = "btnSTBack";
            this.btnSTBack.Size = new Size(72, 20);
            this.btnSTBack.TabIndex = 54;
            this.btnSTBack.Text = "<< Back";
            this.btnSTBack.Click += new EventHandler(this.btnSTBack_Click);
            // 
            // txtSTPostal
            // 
            this.txtSTPostal.Location = new Point(140, 148);
            this.txtSTPostal.MaxLength = 20;
            this.txtSTPostal.Name = "txtSTPostal";
            this.txtSTPostal.Size = new Size(92, 21);
            this.txtSTPostal.TabIndex = 50;
            this.txtSTPostal.Tag = "POPostal";
            this.txtSTPostal.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblSTProvPost
            // 
            this.lblSTProvPost.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblSTProvPost.Location = new Point(8, 144);
            this.lblSTProvPost.Name = "lblSTProvPost";
            this.lblSTProvPost.Size = new Size(64, 32);
            this.lblSTProvPost.Text = "Prov / Postal";
            // 
            // cboSTProv
            // 
            this.cboSTProv.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboSTProv.Location = new Point(72, 148);
            this.cboSTProv.Name = "cboSTProv";
            this.cboSTProv.Size = new Size(56, 22);
            this.cboSTProv.TabIndex = 49;
            this.cboSTProv.Tag = "PRProvince";
            this.cboSTProv.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblSTCity
            // 
            this.lblSTCity.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblSTCity.Location = new Point(8, 124);
            this.lblSTCity.Name = "lblSTCity";
            this.lblSTCity.Size = new Size(60, 20);
            this.lblSTCity.Text = "City";
            // 
            // txtSTCity
            // 
            this.txtSTCity.Location = new Point(72, 124);
            this.txtSTCity.MaxLength = 40;
            this.txtSTCity.Name = "txtSTCity";
            this.txtSTCity.Size = new Size(160, 21);
            this.txtSTCity.TabIndex = 48;
            this.txtSTCity.Tag = "CICity";
            this.txtSTCity.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // txtSTAddress2
            // 
            this.txtSTAddress2.Location = new Point(72, 100);
            this.txtSTAddress2.MaxLength = 40;
            this.txtSTAddress2.Name = "txtSTAddress2";
            this.txtSTAddress2.Size = new Size(160, 21);
            this.txtSTAddress2.TabIndex = 47;
            this.txtSTAddress2.Tag = "A2Address2";
            this.txtSTAddress2.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // txtSTAddress1
            // 
            this.txtSTAddress1.Location = new Point(72, 76);
            this.txtSTAddress1.MaxLength = 40;
            this.txtSTAddress1.Name = "txtSTAddress1";
            this.txtSTAddress1.Size = new Size(160, 21);
            this.txtSTAddress1.TabIndex = 46;
            this.txtSTAddress1.Tag = "A1Address1";
            this.txtSTAddress1.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblSTAddress
            // 
            this.lblSTAddress.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblSTAddress.Location = new Point(8, 76);
            this.lblSTAddress.Name = "lblSTAddress";
            this.lblSTAddress.Size = new Size(60, 20);
            this.lblSTAddress.Text = "Address";
            // 
            // txtSTName
            // 
            this.txtSTName.Location = new Point(72, 52);
            this.txtSTName.MaxLength = 40;
            this.txtSTName.Name = "txtSTName";
            this.txtSTName.Size = new Size(160, 21);
            this.txtSTName.TabIndex = 45;
            this.txtSTName.Tag = "NAName";
            this.txtSTName.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblSTName
            // 
            this.lblSTName.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblSTName.Location = new Point(8, 52);
            this.lblSTName.Name = "lblSTName";
            this.lblSTName.Size = new Size(60, 20);
            this.lblSTName.Text = "Name";
            // 
            // tabDetails
            // 
            this.tabDetails.Controls.Add(this.myLine1);
            this.tabDetails.Controls.Add(this.cboPieceType);
            this.tabDetails.Controls.Add(this.cboUnits);
            this.tabDetails.Controls.Add(this.btnSaveDetail);
            this.tabDetails.Controls.Add(this.lblComm);
            this.tabDetails.Controls.Add(this.cboCommodity);
            this.tabDetails.Controls.Add(this.lblUnit);
            this.tabDetails.Controls.Add(this.lblWeight);
            this.tabDetails.Controls.Add(this.btnCube);
            this.tabDetails.Controls.Add(this.btnOSD);
            this.tabDetails.Controls.Add(this.lstDetails);
            this.tabDetails.Controls.Add(this.txtWeight);
            this.tabDetails.Controls.Add(this.lblPieceType);
            this.tabDetails.Controls.Add(this.txtPiece);
            this.tabDetails.Controls.Add(this.lblPiece);
            this.tabDetails.Controls.Add(this.txtPalletFloor);
            this.tabDetails.Controls.Add(this.lblPalletFloor);
            this.tabDetails.Controls.Add(this.lblPallet);
            this.tabDetails.Controls.Add(this.txtPallet);
            this.tabDetails.Controls.Add(this.lblDangerous);
            this.tabDetails.Controls.Add(this.chkDangerNo);
            this.tabDetails.Controls.Add(this.chkDangerYes);
            this.tabDetails.Controls.Add(this.lblPalletSealed);
            this.tabDetails.Controls.Add(this.chkPalletSealedNo);
            this.tabDetails.Controls.Add(this.chkPalletSealedYes);
            this.tabDetails.Controls.Add(this.btnAddSticky);
            this.tabDetails.Controls.Add(this.txtStickyPro);
            this.tabDetails.Controls.Add(this.lblStickyPro);
            this.tabDetails.Controls.Add(this.btnDetailNext);
            this.tabDetails.Controls.Add(this.btnCubeBack);
            this.tabDetails.Location = new Point(0, 0);
            this.tabDetails.Name = "tabDetails";
            this.tabDetails.Size = new Size(240, 245);
            this.tabDetails.Text = "Shipment Details";
            this.tabDetails.Click += new EventHandler(this.tabDetails_Click);
            // 
            // myLine1
            // 
            this.myLine1.Location = new Point(0, 58);
            this.myLine1.Name = "myLine1";
            this.myLine1.Size = new Size(240, 3);
            this.myLine1.TabIndex = 149;
            // 
            // cboPieceType
            // 
            this.cboPieceType.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboPieceType.Location = new Point(178, 87);
            this.cboPieceType.Name = "cboPieceType";
            this.cboPieceType.Size = new Size(61, 22);
            this.cboPieceType.TabIndex = 131;
            // 
            // cboUnits
            // 
            this.cboUnits.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboUnits.Location = new Point(178, 108);
            this.cboUnits.Name = "cboUnits";
            this.cboUnits.Size = new Size(61, 22);
            this.cboUnits.TabIndex = 135;
            // 
            // btnSaveDetail
            // 
            this.btnSaveDetail.Location = new Point(2, 131);
            this.btnSaveDetail.Name = "btnSaveDetail";
            this.btnSaveDetail.Size = new Size(50, 20);
            this.btnSaveDetail.TabIndex = 136;
            this.btnSaveDetail.Text = "Save";
            this.btnSaveDetail.Click += new EventHandler(this.btnSaveDetail_Click);
            // 
            // lblComm
            // 
            this.lblComm.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblComm.Location = new Point(96, 134);
            this.lblComm.Name = "lblComm";
            this.lblComm.Size = new Size(44, 16);
            this.lblComm.Text = "Comm";
            // 
            // cboCommodity
            // 
            this.cboCommodity.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboCommodity.Location = new Point(146, 131);
            this.cboCommodity.Name = "cboCommodity";
            this.cboCommodity.Size = new Size(93, 22);
            this.cboCommodity.TabIndex = 137;
            this.cboCommodity.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblUnit
            // 
            this.lblUnit.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblUnit.Location = new Point(122, 107);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new Size(52, 16);
            this.lblUnit.Text = "Unit";
            // 
            // lblWeight
            // 
            this.lblWeight.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblWeight.Location = new Point(3, 107);
            this.lblWeight.Name = "lblWeight";
            this.lblWeight.Size = new Size(50, 16);
            this.lblWeight.Text = "Weight";
            // 
            // btnCube
            // 
            this.btnCube.Location = new Point(55, 225);
            this.btnCube.Name = "btnCube";
            this.btnCube.Size = new Size(48, 20);
            this.btnCube.TabIndex = 141;
            this.btnCube.Text = "Cube";
            this.btnCube.Click += new EventHandler(this.btnCube_Click);
            // 
            // btnOSD
            // 
            this.btnOSD.Location = new Point(3, 225);
            this.btnOSD.Name = "btnOSD";
            this.btnOSD.Size = new Size(48, 20);
            this.btnOSD.TabIndex = 140;
            this.btnOSD.Text = "OS&&D";
            this.btnOSD.Click += new EventHandler(this.btnOSD_Click);
            // 
            // lstDetails
            // 
            this.lstDetails.Columns.Add(this.columnHeader8);
            this.lstDetails.Columns.Add(this.columnHeader13);
            this.lstDetails.Columns.Add(this.columnHeader14);
            this.lstDetails.Columns.Add(this.columnHeader15);
            this.lstDetails.Columns.Add(this.columnHeader23);
            this.lstDetails.Columns.Add(this.columnHeader16);
            this.lstDetails.Columns.Add(this.columnHeader17);
            this.lstDetails.Columns.Add(this.columnHeader9);
            this.lstDetails.Columns.Add(this.columnHeader19);
            this.lstDetails.Columns.Add(this.columnHeader10);
            this.lstDetails.Columns.Add(this.columnHeader11);
            this.lstDetails.Columns.Add(this.columnHeader12);
            this.lstDetails.Columns.Add(this.columnHeader20);
            this.lstDetails.Columns.Add(this.columnHeader21);
            this.lstDetails.Columns.Add(this.columnHeader25);
            this.lstDetails.ContextMenu = this.contextMenuDetails;
            this.lstDetails.FullRowSelect = true;
            this.lstDetails.Location = new Point(0, 153);
            this.lstDetails.Name = "lstDetails";
            this.lstDetails.Size = new Size(240, 70);
            this.lstDetails.TabIndex = 138;
            this.lstDetails.View = View.Details;
            this.lstDetails.SelectedIndexChanged += new EventHandler(this.lstDetails_SelectedIndexChanged);
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Pro Bill #";
            this.columnHeader8.Width = 80;
            // 
            // columnHeader13
            // 
            this.columnHeader13.Text = "Pieces";
            this.columnHeader13.Width = 60;
            // 
            // columnHeader14
            // 
            this.columnHeader14.Text = "Dest. City";
            this.columnHeader14.Width = 60;
            // 
            // columnHeader15
            // 
            this.columnHeader15.Text = "Weight";
            this.columnHeader15.Width = 80;
            // 
            // columnHeader23
            // 
            this.columnHeader23.Text = "Detail Sum";
            this.columnHeader23.Width = 70;
            // 
            // columnHeader16
            // 
            this.columnHeader16.Text = "Volume";
            this.columnHeader16.Width = 60;
            // 
            // columnHeader17
            // 
            this.columnHeader17.Text = "Cust. Name";
            this.columnHeader17.Width = 60;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Pc";
            this.columnHeader9.Width = 38;
            // 
            // columnHeader19
            // 
            this.columnHeader19.Text = "PcType";
            this.columnHeader19.Width = 50;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Pallet";
            this.columnHeader10.Width = 55;
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "Comm";
            this.columnHeader11.Width = 55;
            // 
            // columnHeader12
            // 
            this.columnHeader12.Text = "Wt";
            this.columnHeader12.Width = 55;
            // 
            // columnHeader20
            // 
            this.columnHeader20.Text = "Wgt Unit";
            this.columnHeader20.Width = 60;
            // 
            // columnHeader21
            // 
            this.columnHeader21.Text = "Floor";
            this.columnHeader21.Width = 60;
            // 
            // columnHeader25
            // 
            this.columnHeader25.Text = "Pallets";
            this.columnHeader25.Width = 60;
            // 
            // contextMenuDetails
            // 
            this.contextMenuDetails.MenuItems.Add(this.menuNewDetails);
            this.contextMenuDetails.MenuItems.Add(this.menuDeleteDetails);
            this.contextMenuDetails.MenuItems.Add(this.menuEditDetailColumns);
            // 
            // menuNewDetails
            // 
            this.menuNewDetails.Text = "New";
            this.menuNewDetails.Click += new EventHandler(this.menuNewDetails_Click);
            // 
            // menuDeleteDetails
            // 
            this.menuDeleteDetails.Text = "Delete";
            this.menuDeleteDetails.Click += new EventHandler(this.menuDeleteDetails_Click);
            // 
            // menuEditDetailColumns
            // 
            this.menuEditDetailColumns.Text = "Edit Columns";
            this.menuEditDetailColumns.Click += new EventHandler(this.menuEditDetailColumns_Click);
            // 
            // txtWeight
            // 
            this.txtWeight.Location = new Point(55, 109);
            this.txtWeight.MaxLength = 9;
            this.txtWeight.Name = "txtWeight";
            this.txtWeight.Size = new Size(60, 21);
            this.txtWeight.TabIndex = 134;
            this.txtWeight.KeyPress += new KeyPressEventHandler(this.allow_Float);
            // 
            // lblPieceType
            // 
            this.lblPieceType.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblPieceType.Location = new Point(121, 85);
            this.lblPieceType.Name = "lblPieceType";
            this.lblPieceType.Size = new Size(52, 16);
            this.lblPieceType.Text = "PCType";
            // 
            // txtPiece
            // 
            this.txtPiece.Location = new Point(55, 87);
            this.txtPiece.MaxLength = 9;
            this.txtPiece.Name = "txtPiece";
            this.txtPiece.Size = new Size(60, 21);
            this.txtPiece.TabIndex = 130;
            this.txtPiece.KeyPress += new KeyPressEventHandler(this.allow_Number);
            // 
            // lblPiece
            // 
            this.lblPiece.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblPiece.Location = new Point(3, 85);
            this.lblPiece.Name = "lblPiece";
            this.lblPiece.Size = new Size(46, 16);
            this.lblPiece.Text = "Piece";
            // 
            // txtPalletFloor
            // 
            this.txtPalletFloor.Location = new Point(179, 65);
            this.txtPalletFloor.MaxLength = 9;
            this.txtPalletFloor.Name = "txtPalletFloor";
            this.txtPalletFloor.Size = new Size(60, 21);
            this.txtPalletFloor.TabIndex = 127;
            this.txtPalletFloor.KeyPress += new KeyPressEventHandler(this.allow_Float);
            // 
            // lblPalletFloor
            // 
            this.lblPalletFloor.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblPalletFloor.Location = new Point(121, 65);
            this.lblPalletFloor.Name = "lblPalletFloor";
            this.lblPalletFloor.Size = new Size(49, 16);
            this.lblPalletFloor.Text = "Floor";
            // 
            // lblPallet
            // 
            this.lblPallet.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblPallet.Location = new Point(3, 65);
            this.lblPallet.Name = "lblPallet";
            this.lblPallet.Size = new Size(46, 16);
            this.lblPallet.Text = "Pallet";
            // 
            // txtPallet
            // 
            this.txtPallet.Location = new Point(55, 65);
            this.txtPallet.MaxLength = 9;
            this.txtPallet.Name = "txtPallet";
            this.txtPallet.Size = new Size(60, 21);
            this.txtPallet.TabIndex = 122;
            this.txtPallet.KeyPress += new KeyPressEventHandler(this.allow_Number);
            // 
            // lblDangerous
            // 
            this.lblDangerous.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblDangerous.Location = new Point(3, 41);
            this.lblDangerous.Name = "lblDangerous";
            this.lblDangerous.Size = new Size(81, 16);
            this.lblDangerous.Text = "Dangerous?";
            // 
            // chkDangerNo
            // 
            this.chkDangerNo.Location = new Point(185, 43);
            this.chkDangerNo.Name = "chkDangerNo";
            this.chkDangerNo.Size = new Size(52, 16);
            this.chkDangerNo.TabIndex = 120;
            this.chkDangerNo.Text = "No";
            this.chkDangerNo.Click += new EventHandler(this.chkDangerYes_Click_1);
            // 
            // chkDangerYes
            // 
            this.chkDangerYes.Location = new Point(129, 43);
            this.chkDangerYes.Name = "chkDangerYes";
            this.chkDangerYes.Size = new Size(52, 16);
            this.chkDangerYes.TabIndex = 119;
            this.chkDangerYes.Text = "Yes";
            this.chkDangerYes.Click += new EventHandler(this.chkDangerYes_Click_1);
            // 
            // lblPalletSealed
            // 
            this.lblPalletSealed.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblPalletSealed.Location = new Point(3, 24);
            this.lblPalletSealed.Name = "lblPalletSealed";
            this.lblPalletSealed.Size = new Size(84, 16);
            this.lblPalletSealed.Text = "Pal. Sealed?";
            // 
            // chkPalletSealedNo
            // 
            this.chkPalletSealedNo.Location = new Point(185, 24);
            this.chkPalletSealedNo.Name = "chkPalletSealedNo";
            this.chkPalletSealedNo.Size = new Size(52, 16);
            this.chkPalletSealedNo.TabIndex = 116;
            this.chkPalletSealedNo.Text = "No";
            this.chkPalletSealedNo.Click += new EventHandler(this.chkPalletSealedYes_Click);
            // 
            // chkPalletSealedYes
            // 
            this.chkPalletSealedYes.Location = new Point(129, 24);
            this.chkPalletSealedYes.Name = "chkPalletSealedYes";
            this.chkPalletSealedYes.Size = new Size(52, 16);
            this.chkPalletSealedYes.TabIndex = 115;
            this.chkPalletSealedYes.Text = "Yes";
            this.chkPalletSealedYes.Click += new EventHandler(this.chkPalletSealedYes_Click);
            // 
            // btnAddSticky
            // 
            this.btnAddSticky.Location = new Point(214, 0);
            this.btnAddSticky.Name = "btnAddSticky";
            this.btnAddSticky.Size = new Size(25, 21);
            this.btnAddSticky.TabIndex = 113;
            this.btnAddSticky.Text = "+";
            this.btnAddSticky.Click += new EventHandler(this.btnAddSticky_Click);
            // 
            // txtStickyPro
            // 
            this.txtStickyPro.Location = new Point(85, 0);
            this.txtStickyPro.MaxLength = 25;
            this.txtStickyPro.Name = "txtStickyPro";
            this.txtStickyPro.Size = new Size(123, 21);
            this.txtStickyPro.TabIndex = 112;
            // 
            // lblStickyPro
            // 
            this.lblStickyPro.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblStickyPro.Location = new Point(2, 4);
            this.lblStickyPro.Name = "lblStickyPro";
            this.lblStickyPro.Size = new Size(77, 20);
            this.lblStickyPro.Text = "Sticky Pro";
            // 
            // btnDetailNext
            // 
            this.btnDetailNext.Location = new Point(177, 225);
            this.btnDetailNext.Name = "btnDetailNext";
            this.btnDetailNext.Size = new Size(62, 20);
            this.btnDetailNext.TabIndex = 142;
            this.btnDetailNext.Text = "Next >>";
            this.btnDetailNext.Click += new EventHandler(this.btnDetailNext_Click);
            // 
            // btnCubeBack
            // 
            this.btnCubeBack.Location = new Point(108, 225);
            this.btnCubeBack.Name = "btnCubeBack";
            this.btnCubeBack.Size = new Size(62, 20);
            this.btnCubeBack.TabIndex = 139;
            this.btnCubeBack.Text = "<< Back";
            this.btnCubeBack.Click += new EventHandler(this.btnSTBack_Click);
            // 
            // tabFinal
            // 
            this.tabFinal.Controls.Add(this.cboClarify);
            this.tabFinal.Controls.Add(this.lblClarify);
            this.tabFinal.Controls.Add(this.lstSummary);
            this.tabFinal.Controls.Add(this.btnSumNext);
            this.tabFinal.Controls.Add(this.btnClear);
            this.tabFinal.Controls.Add(this.btnSumBack);
            this.tabFinal.Controls.Add(this.areaSignature);
            this.tabFinal.Location = new Point(0, 0);
            this.tabFinal.Name = "tabFinal";
            this.tabFinal.Size = new Size(240, 245);
            this.tabFinal.Text = "Summary";
            // 
            // cboClarify
            // 
            this.cboClarify.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboClarify.Location = new Point(82, 123);
            this.cboClarify.Name = "cboClarify";
            this.cboClarify.Size = new Size(150, 22);
            this.cboClarify.TabIndex = 69;
            this.cboClarify.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblClarify
            // 
            this.lblClarify.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblClarify.Location = new Point(4, 126);
            this.lblClarify.Name = "lblClarify";
            this.lblClarify.Size = new Size(72, 17);
            this.lblClarify.Text = "Signed By";
            // 
            // lstSummary
            // 
            this.lstSummary.Columns.Add(this.colProBill);
            this.lstSummary.Columns.Add(this.colTrailer);
            this.lstSummary.Columns.Add(this.colOSD);
            this.lstSummary.Columns.Add(this.colItems);
            this.lstSummary.Columns.Add(this.colSTC);
            this.lstSummary.Columns.Add(this.colCity);
            this.lstSummary.Columns.Add(this.colWeight);
            this.lstSummary.Columns.Add(this.columnHeader24);
            this.lstSummary.Columns.Add(this.colVolume);
            this.lstSummary.Columns.Add(this.colName);
            this.lstSummary.Columns.Add(this.colBillables);
            this.lstSummary.Columns.Add(this.colReturns);
            this.lstSummary.Columns.Add(this.colPallets);
            this.lstSummary.Columns.Add(this.colComm);
            this.lstSummary.Columns.Add(this.colMode);
            this.lstSummary.Columns.Add(this.colType);
            this.lstSummary.ContextMenu = this.contextMenuComment;
            this.lstSummary.FullRowSelect = true;
            this.lstSummary.Location = new Point(0, 151);
            this.lstSummary.Name = "lstSummary";
            this.lstSummary.Size = new Size(240, 68);
            this.lstSummary.TabIndex = 65;
            this.lstSummary.View = View.Details;
            // 
            // colProBill
            // 
            this.colProBill.Text = "PRO Bill";
            this.colProBill.Width = 63;
            // 
            // colTrailer
            // 
            this.colTrailer.Text = "Trailer";
            this.colTrailer.Width = 70;
            // 
            // colOSD
            // 
            this.colOSD.Text = "OS&D";
            this.colOSD.Width = 70;
            // 
            // colItems
            // 
            this.colItems.Text = "Pieces";
            this.colItems.Width = 60;
            // 
            // colSTC
            // 
            this.colSTC.Text = "STC";
            this.colSTC.Width = 50;
            // 
            // colCity
            // 
            this.colCity.Text = "City";
            this.colCity.Width = 120;
            // 
            // colWeight
            // 
            this.colWeight.Text = "Weight";
            this.colWeight.Width = 60;
            // 
            // columnHeader24
            // 
            this.columnHeader24.Text = "Detail Sum";
            this.columnHeader24.Width = 70;
            // 
            // colVolume
            // 
            this.colVolume.Text = "Volume";
            this.colVolume.Width = 60;
            // 
            // colName
            // 
            this.colName.Text = "Name";
            this.colName.Width = 60;
            // 
            // colBillables
            // 
            this.colBillables.Text = "Billables";
            this.colBillables.Width = 60;
            // 
            // colReturns
            // 
            this.colReturns.Text = "Returns";
            this.colReturns.Width = 70;
            // 
            // colPallets
            // 
            this.colPallets.Text = "Pallets";
            this.colPallets.Width = 60;
            // 
            // contextMenuComment
            // 
            this.contextMenuComment.MenuItems.Add(this.mnuEditSummaryColumns);
            // 
            // mnuEditSummaryColumns
            // 
            this.mnuEditSummaryColumns.Text = "Edit Columns";
            this.mnuEditSummaryColumns.Click += new EventHandler(this.mnuEditSummaryColumns_Click);
            // 
            // btnSumNext
            // 
            this.btnSumNext.Location = new Point(160, 220);
            this.btnSumNext.Name = "btnSumNext";
            this.btnSumNext.Size = new Size(72, 20);
            this.btnSumNext.TabIndex = 57;
            this.btnSumNext.Text = "Next >>";
            this.btnSumNext.Click += new EventHandler(this.btnSumNext_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new Point(8, 220);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(50, 21);
            this.btnClear.TabIndex = 31;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            // 
            // btnSumBack
            // 
            this.btnSumBack.Location = new Point(80, 220);
            this.btnSumBack.Name = "btnSumBack";
            this.btnSumBack.Size = new Size(72, 20);
            this.btnSumBack.TabIndex = 30;
            this.btnSumBack.Text = "<< Back";
            this.btnSumBack.Click += new EventHandler(this.btnSTBack_Click);
            // 
            // areaSignature
            // 
            this.areaSignature.BackColor = Color.Gainsboro;
            this.areaSignature.Location = new Point(8, 0);
            this.areaSignature.Name = "areaSignature";
            this.areaSignature.Size = new Size(224, 120);
            this.areaSignature.Visible = false;
            // 
            // tabClarify
            // 
            this.tabClarify.Controls.Add(this.cboSpace);
            this.tabClarify.Controls.Add(this.lblSpace);
            this.tabClarify.Controls.Add(this.lblStatus);
            this.tabClarify.Controls.Add(this.cboStatus);
            this.tabClarify.Controls.Add(this.lblDriverComment);
            this.tabClarify.Controls.Add(this.txtComment);
            this.tabClarify.Controls.Add(this.btnFinalBack);
            this.tabClarify.Controls.Add(this.btnComplete);
            this.tabClarify.Location = new Point(0, 0);
            this.tabClarify.Name = "tabClarify";
            this.tabClarify.Size = new Size(232, 242);
            this.tabClarify.Text = "Final";
            // 
            // cboSpace
            // 
            this.cboSpace.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboSpace.Location = new Point(8, 64);
            this.cboSpace.Name = "cboSpace";
            this.cboSpace.Size = new Size(112, 22);
            this.cboSpace.TabIndex = 35;
            // 
            // lblSpace
            // 
            this.lblSpace.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblSpace.Location = new Point(4, 48);
            this.lblSpace.Name = "lblSpace";
            this.lblSpace.Size = new Size(103, 15);
            this.lblSpace.Text = "Space Available";
            // 
            // lblStatus
            // 
            this.lblStatus.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblStatus.Location = new Point(4, 4);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(103, 15);
            this.lblStatus.Text = "Status";
            // 
            // cboStatus
            // 
            this.cboStatus.Items.Add("Delivered");
            this.cboStatus.Items.Add("Closed");
            this.cboStatus.Items.Add("Would not accept");
            this.cboStatus.Items.Add("Holiday");
            this.cboStatus.Location = new Point(8, 20);
            this.cboStatus.Name = "cboStatus";
            this.cboStatus.Size = new Size(215, 22);
            this.cboStatus.TabIndex = 34;
            // 
            // lblDriverComment
            // 
            this.lblDriverComment.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblDriverComment.Location = new Point(4, 92);
            this.lblDriverComment.Name = "lblDriverComment";
            this.lblDriverComment.Size = new Size(124, 17);
            this.lblDriverComment.Text = "Driver Comments";
            // 
            // txtComment
            // 
            this.txtComment.Location = new Point(4, 112);
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new Size(232, 100);
            this.txtComment.TabIndex = 36;
            this.txtComment.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // btnFinalBack
            // 
            this.btnFinalBack.Location = new Point(80, 220);
            this.btnFinalBack.Name = "btnFinalBack";
            this.btnFinalBack.Size = new Size(72, 20);
            this.btnFinalBack.TabIndex = 38;
            this.btnFinalBack.Text = "<< Back";
            this.btnFinalBack.Click += new EventHandler(this.btnFinalBack_Click_1);
            // 
            // btnComplete
            // 
            this.btnComplete.Location = new Point(160, 220);
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.Size = new Size(70, 20);
            this.btnComplete.TabIndex = 40;
            this.btnComplete.Text = "Complete";
            this.btnComplete.Click += new EventHandler(this.btnComplete_Click);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.Add(this.menuClear);
            this.contextMenu.MenuItems.Add(this.menuDelete);
            // 
            // menuClear
            // 
            this.menuClear.Text = "Clear";
            this.menuClear.Click += new EventHandler(this.menuClear_Click);
            // 
            // menuDelete
            // 
            this.menuDelete.Text = "Delete";
            // 
            // colComm
            // 
            this.colComm.Text = "Comm";
            this.colComm.Width = 60;
            // 
            // colMode
            // 
            this.colMode.Text = "Mode";
            this.colMode.Width = 60;
            // 
            // colType
            // 
            this.colType.Text = "Type";
            this.colType.Width = 50;
            // 
            // frmPickupAdv
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.tabControl);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "frmPickupAdv";
            this.Text = "Pickup";
            this.Deactivate += new EventHandler(this.frmPickupAdv_Deactivate);
            this.Load += new EventHandler(this.frmPickupAdv_Load);
            this.Activated += new EventHandler(this.frmPickupAdv_Activated);
            this.Closing += new CancelEventHandler(this.frmPickupAdv_Closing);
            this.tabControl.ResumeLayout(false);
            this.tabShipFrom.ResumeLayout(false);
            this.tabOrders.ResumeLayout(false);
            this.tabShipTo.ResumeLayout(false);
            this.tabDetails.ResumeLayout(false);
            this.tabFinal.ResumeLayout(false);
            this.tabClarify.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Routes a scan to the current page. On Shipments it replaces the Pro Bill number, on
        /// Shipment Details it is appended to the sticky pro list, and on Final it replaces the
        /// driver comment. Scans on other pages are dropped.
        /// </summary>
        private void BarcodeRead(object sender, BarcodeReadEventArgs bre)
        {
            if (tabControl.SelectedIndex >= 0)
            {
                if (tabControl.TabPages[tabControl.SelectedIndex] == tabOrders)
                {
                    txtOrderNo.Text = bre.strDataBuffer;
                }
                else if (tabControl.TabPages[tabControl.SelectedIndex] == tabDetails)
                {
                    // Sticky pros build up as a comma-separated list: scanning A and then B gives
                    // "A,B".
                    if (txtStickyPro.Text.Length > 0)
                    {
                        txtStickyPro.Text += ",";
                    }
                    txtStickyPro.Text += bre.strDataBuffer;
                }
                else if (tabControl.TabPages[tabControl.SelectedIndex] == tabClarify)
                {
                    txtComment.Text = bre.strDataBuffer;
                }
            }
        }

        /// <summary>
        /// Moves the tab by offset; the assignment raises tabControl_SelectedIndexChanged, which
        /// may validate the page and move the tab back.
        /// </summary>
        private void NextTab(int offset)
        {
            tabControl.SelectedIndex += offset;
        }

        private void btnSFNext_Click(object sender, System.EventArgs e)
        {
            NextTab(1);
        }

        private void ShowPackage()
        {
        }

        private bool SavePackage(bool fwd)
        {
            return true;
        }

        private void btnPkgBack_Click(object sender, System.EventArgs e)
        {
        }

        private void btnFinalBack_Click(object sender, EventArgs e)
        {
            NextTab(-1);
        }

        /// <summary>
        /// Page guard run on every tab change. It validates the page just left: detail weights when
        /// leaving Shipment Details, the consignee when leaving Consignee, and the order when
        /// moving forward from Shipments. It checks arrival before any page past Consignee, then
        /// prepares the page being entered. Setting SelectedIndex in here raises this handler
        /// again, so each rollback clears lastIndex first to keep the nested call from validating.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Until the tab has reached index 0 once after Load, every change is ignored.
            if (ignoreTabChange)
            {
                if (tabControl.SelectedIndex == 0)
                {
                    ignoreTabChange = false;
                }
                else
                {
                    return;
                }
            }
            // Leaving Shipment Details for another page: with weight validation on, every detail
            // line of the current order needs a non-zero weight, otherwise the tab is put back.
            if (lastIndex != -1 && (tabControl.TabPages[lastIndex] == tabDetails) && (tabControl.TabPages[tabControl.SelectedIndex] != tabDetails))
            {
                // CalcDetailSum also rewrites the order's weight, pieces and pallet totals as it
                // checks.
                if (NorleRio.ProvisionSettings.Default.ValidatePickupWeight && !CalcDetailSum(pOrder))
                {
                    MessageBox.Show("One or more detail line item weights are missing.  Please enter all line item weights.", "Invalid Weight");
                    tabControl.SelectedIndex = lastIndex;
                    lastIndex = -1;
                }
            }
            // Index 2 is Consignee. Moving to a higher index checks city, postal code and
            // province; moving back skips the checks but still copies the fields into pOrder.
            if (lastIndex == 2)
            {
                if (!SaveShipTo(tabControl.SelectedIndex > lastIndex))
                {
                    lastIndex = -1;
                    tabControl.SelectedIndex = 2;
                }
            }
            // Index 1 is Shipments. Only forward moves store the Pro Bill number, sticky pro and
            // declared value, and a blank or duplicate number keeps the driver there.
            if (lastIndex == 1 && tabControl.SelectedIndex > lastIndex)
            {
                if (!SaveOrder())
                {
                    lastIndex = -1;
                    tabControl.SelectedIndex = 1;
                }
            }
            // Pages after Consignee need Global.CheckArrived to pass; when it fails the whole form
            // closes with Cancel and popups are allowed again.
            if (tabControl.TabPages[tabControl.SelectedIndex] != tabShipFrom &&
               tabControl.TabPages[tabControl.SelectedIndex] != tabOrders && tabControl.TabPages[tabControl.SelectedIndex] != tabShipTo)
            {
                if (Global.CheckArrived(StopId, complete) == false)
                {
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    NorleRio.Global.OkToPopup = true;
                    return;
                }
            }

            lastIndex = tabControl.SelectedIndex;
            // Consignee and Shipment Details edit pOrder, so with no order yet the driver is sent
            // to Shipments.
            if ((tabControl.TabPages[tabControl.SelectedIndex] == tabShipTo) || (tabControl.TabPages[tabControl.SelectedIndex] == tabDetails))
            {
                if (pOrder == null)
                {
                    lastIndex = -1;
                    tabControl.SelectedIndex = 1;
                }
            }
            // Entering Shipments recomputes every order's totals from its detail lines and redraws
            // the list.
            if (tabControl.TabPages[tabControl.SelectedIndex] == tabOrders)
            {
                RefreshList();
            }
            if (tabControl.TabPages[tabControl.SelectedIndex] == tabFinal)
            {
                // Window gets funny because of signature form, so disallow popup while
                // viewing this tab
                NorleRio.Global.OkToPopup = false;
                DispSummary();
            }
            else
            {
                NorleRio.Global.OkToPopup = true;
            }
            // On entering Final, a stop that requires a signature needs a signer name and at least
            // one stroke; otherwise the tab steps back one page to Summary.
            if (tabControl.TabPages[tabControl.SelectedIndex] == tabClarify)
            {
                if (ReqSignature)
                {
                    if (cboClarify.Text.Length == 0 || _signature.Lines.Count == 0)
                    {
                        MessageBox.Show("Signature is required", "Please complete");
                        tabControl.SelectedIndex = tabControl.SelectedIndex - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the Summary page. An order with any OS&amp;D comment counts as damaged. The
        /// damaged flag decides whether the OS&amp;D column is shown and, when ShowDeliveryOSD is
        /// on, is passed to the signature control. Every order's totals are recomputed from detail
        /// lines before the list is rebuilt.
        /// </summary>
        private void DispSummary()
        {
            // check to see if any orders have damages, if so, allow OS&D
            bool damageFlag = false;
            foreach (OrderInfo o in orders)
            {
                if (o.OSDComment.Length > 0)
                {
                    damageFlag = true;
                }
            }
            if (NorleRio.ProvisionSettings.Default.ShowDeliveryOSD)
            {
                // OSDFlag is assigned only when its value actually changes.
                if (_signature.OSDFlag != damageFlag)
                {
                    _signature.OSDFlag = damageFlag;
                }
            }

            CalcDetailAll();
            FillListView(lstSummary, listViewColumnsSummary, damageFlag);
        }

        private void btnClear_Click(object sender, System.EventArgs e)
        {
            _signature.Clear();
        }

        private void btnSTBack_Click(object sender, System.EventArgs e)
        {
            NextTab(-1);
        }

        /// <summary>
        /// Opens the OS&amp;D dialog on the current order object.
        /// </summary>
        private void btnOSD_Click(object sender, System.EventArgs e)
        {
            using (frmOSD f = new frmOSD())
            {
                f.Order = pOrder;
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Shared by both Search buttons; the sender picks the consignee or shipper control set
        /// that the dialog receives. On OK the pickup chosen by the dialog's Ndx is copied into the
        /// matching address fields. Only a shipper pick also refills the signer list from that
        /// pickup's receivers.
        /// </summary>
        private void btnSTSearch_Click(object sender, System.EventArgs e)
        {
            using (frmSearchList f = new frmSearchList())
            {
                f.client = client;
                if (sender == btnSTSearch)
                {
                    foreach (Control c in ctrlsST)
                    {
                        f.ctrlList.Add(c);
                    }
                }
                else
                {
                    foreach (Control c in ctrlsSF)
                    {
                        f.ctrlList.Add(c);
                    }
                }
                f.getp = getp;
                if (f.ShowDialog() == DialogResult.OK)
                {
                    GetPickups.PickupInfo pi = f.getp.Pickups(f.Ndx);
                    if (sender == btnSTSearch)
                    {
                        txtSTAccount.Text = pi.custNo;
                        txtSTContact.Text = pi.contact;
                        txtSTName.Text = pi.name;
                        txtSTAddress1.Text = pi.address1;
                        txtSTAddress2.Text = pi.address2;
                        txtSTCity.Text = pi.city;
                        cboSTProv.Text = pi.prov;
                        txtSTPostal.Text = pi.postal;
                        txtSTPhone.Text = pi.phone;
                    }
                    else
                    {
                        txtSFAccount.Text = pi.custNo;
                        txtSFContact.Text = pi.contact;
                        txtSFName.Text = pi.name;
                        txtSFAddress1.Text = pi.address1;
                        txtSFAddress2.Text = pi.address2;
                        txtSFCity.Text = pi.city;
                        cboSFProv.Text = pi.prov;
                        txtSFPostal.Text = pi.postal;
                        txtSFPhone.Text = pi.phone;
                        Global.FillReceivers(cboClarify, pi.receivers);
                    }
                }
            }
        }

        /// <summary>
        /// Blanks every shipper address control in ctrlsSF; the list is filled in Load, and the
        /// button is enabled only for a new stop.
        /// </summary>
        private void btnSFClr_Click(object sender, System.EventArgs e)
        {
            foreach (Control c in ctrlsSF)
            {
                c.Text = string.Empty;
            }
        }

        private void btnSTClr_Click(object sender, System.EventArgs e)
        {
            foreach (Control c in ctrlsST)
            {
                c.Text = string.Empty;
            }
        }

        /// <summary>
        /// Stores the Shipments page into an order and returns true when stored. A blank Pro Bill
        /// number fails, and a declared value above a positive approval limit only warns. The
        /// upper-cased number must not match another row; the selected row, or row 0 when none is
        /// selected, is skipped so an order keeps its own number. With no orders a new one is
        /// created for this stop; otherwise the selected order becomes pOrder and is overwritten.
        /// </summary>
        private bool SaveOrder()
        {
            bool retVal = false;
            double declVal;
            double approvalAmt = NorleRio.ProvisionSettings.Default.DeclReqApproval;

            declVal = Global.atod(txtDeclValue.Text);
            if (txtOrderNo.Text.Length == 0)
            {
                MessageBox.Show("Pro Bill number cannot be blank", "Invalid Order No.");
                txtOrderNo.Focus();
            }
            else
            {
                // Example: with a limit of 2500 and a value of 3000 the warning names $2500; a
                // limit of 0 turns the check off.
                if (declVal > approvalAmt && approvalAmt > 0)
                {
                    MessageBox.Show("Declared value exceeds $" + approvalAmt.ToString("######0") + " MUST call for approval", "Declared Value Exceeds Limit");
                }

                txtOrderNo.Text = txtOrderNo.Text.ToUpper();
                int ndx = 0;
                if (lstOrders.SelectedIndices.Count > 0)
                {
                    ndx = lstOrders.SelectedIndices[0];
                }
                // Example: rows A and B with B selected give ndx 1; typing "A" matches row 0, so
                // ndx becomes -1 and the save is refused.
                for (int i = 0; i < lstOrders.Items.Count; i++)
                {
                    if (txtOrderNo.Text == ((OrderInfo)lstOrders.Items[i].Tag).OrderNo && i != ndx)
                    {
                        ndx = -1;
                        break;
                    }
                }
                if (ndx == -1)
                {
                    MessageBox.Show("BOL # is not unique, please re-enter", "Invalid BOL");
                }
                else
                {
                    // The first order of a stop is created here with empty item, cube, bill and
                    // detail lists and this stop's id.
                    if (orders.Count == 0)
                    {
                        pOrder = new OrderInfo();
                        pOrder.StopId = StopId;
                        pOrder.Items = new System.Collections.ArrayList();
                        pOrder.Cubes = new System.Collections.ArrayList();
                        pOrder.Bills = new System.Collections.ArrayList();
                        pOrder.Details = new System.Collections.ArrayList();
                        orders.Add(pOrder);
                    }
                    else
                    {
                        GetOrder(ndx);
                    }
                    pOrder.OrderNo = txtOrderNo.Text;
                    pOrder.CustProBill = txtStickyPro.Text;
                    pOrder.DeclValue = Global.atod(txtDeclValue.Text);
                    // DisplayOrder writes the stored values back, so the pages show the order
                    // exactly as saved.
                    DisplayOrder();
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Empties the detail entry fields and resets the snapshot to the same blank values, so
        /// DetailDiff reports no change until something is typed.
        /// </summary>
        private void ClearDetail()
        {
            this.txtPallet.Text = string.Empty;
            this.txtPalletFloor.Text = string.Empty;
            this.txtPiece.Text = string.Empty;
            this.cboPieceType.SelectedIndex = -1;
            this.cboPieceType.Text = string.Empty;
            this.txtWeight.Text = string.Empty;
            this.cboUnits.SelectedIndex = -1;
            this.cboUnits.Text = string.Empty;
            this.cboCommodity.SelectedIndex = -1;
            this.cboCommodity.Text = string.Empty;

            this.lastDetailInfo.Pallet = 0;
            this.lastDetailInfo.PalletFloor = 0;
            this.lastDetailInfo.Pieces = 0;
            this.lastDetailInfo.PieceType = string.Empty;
            this.lastDetailInfo.Weight = 0;
            this.lastDetailInfo.WeightType = string.Empty;
            this.lastDetailInfo.Commodity = string.Empty;
        }

        private void ShowDetails()
        {
            ClearDetail();
        }
        private void btnOrdNext_Click(object sender, System.EventArgs e)
        {
            NextTab(1);
        }
        /// <summary>
        /// Finds a header by its visible text, taking the first match; returns null when no header
        /// has that text, and HideColumn then does nothing.
        /// </summary>
        private ColumnHeader GetColumnHeader(ListView view, string name)
        {
            ColumnHeader ch = null;
            foreach (ColumnHeader c in view.Columns)
            {
                if (c.Text == name)
                {
                    ch = c;
                    break;
                }
            }
            return ch;
        }
        /// <summary>
        /// Hides a column by setting its width to 0 and shows it again with the width stored in
        /// viewColumns. The column is found by id in viewColumns and then by header text in the
        /// view. A width changes only when the hidden or shown state differs, so a width already
        /// set on a visible column is kept.
        /// </summary>
        private void HideColumn(ListView view, ListViewColumn[] viewColumns, int columnId, bool hide)
        {
            ListViewColumn lvColumn = ListViewColumn.FindColumn(viewColumns, columnId);
            ColumnHeader ch = GetColumnHeader(view, lvColumn.Text);
            if (hide)
            {
                if (ch != null && ch.Width > 0)
                {
                    ch.Width = 0;
                }
            }
            else
            {
                if (ch != null && ch.Width == 0)
                {
                    ch.Width = lvColumn.Width;
                }
            }
        }
        /// <summary>
        /// Cell text for the Shipment Details list. Ids 0 to 6 and 14 come from the order and
        /// repeat on every row; ids 7 to 13 come from the detail line. Unknown ids give "badid".
        /// </summary>
        private string GetListElement(int columnId, OrderInfo o, DetailInfo d)
        {
            string retVal = "badid";
            switch (columnId)
            {
                case 0:
                    retVal = o.OrderNo;
                    break;
                case 1:
                    retVal = o.Pieces.ToString();
                    break;
                case 2:
                    retVal = o.City;
                    break;
                case 3:
                    // The order's unit is appended with no space: a weight of 210.24 with unit
                    // "lb" gives "210.2lb"; a blank unit adds nothing.
                    retVal = o.Weight.ToString("###0.0");
                    if (o.WeightUnit.Trim().Length > 0)
                    {
                        retVal += o.WeightUnit;
                    }
                    break;
                case 4:
                    // The " lb" is literal text in the format, matching CalcDetailSum, which
                    // converts every line to pounds; 0 prints as "0.0 lb".
                    retVal = o.DetailSum.ToString("####0.0 lb");
                    break;
                case 5:
                    retVal = o.Volume.ToString("###0.0");
                    break;
                case 6:
                    retVal = o.Name;
                    break;
                case 7:
                    retVal = d.Pieces.ToString();
                    break;
                case 8:
                    retVal = d.PieceType;
                    break;
                case 9:
                    retVal = d.Pallet.ToString();
                    break;
                case 10:
                    retVal = d.Commodity;
                    break;
                case 11:
                    retVal = d.Weight.ToString("#####0.0");
                    break;
                case 12:
                    retVal = d.WeightType;
                    break;
                case 13:
                    retVal = d.PalletFloor.ToString();
                    break;
                case 14:
                    retVal = o.Skids.ToString();
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// Cell text for the shipments list or the summary list, chosen by which view is passed,
        /// because the two lists number their columns differently. Any other view, or an id with no
        /// case, gives "badid".
        /// </summary>
        private string GetListElement(ListView view, ListViewColumn[] viewColumns, int columnId, OrderInfo o, bool addDamage)
        {
            string retVal = "badid";
            if (view == lstOrders)
            {
                switch (columnId)
                {
                    case 0:
                        retVal = o.OrderNo;
                        break;
                    case 1:
                        // The trailer comes from the shipper page for every order, and the column
                        // is hidden whenever that field is blank.
                        retVal = txtTrailer.Text.Trim();
                        HideColumn(view, viewColumns, columnId, retVal.Length == 0);
                        break;
                    case 2:
                        retVal = o.Pieces.ToString();
                        break;
                    case 3:
                        retVal = o.Pieces.ToString();
                        break;
                    case 4:
                        retVal = o.City;
                        break;
                    case 5:
                        retVal = o.Weight.ToString("###0.0");
                        if (o.WeightUnit.Trim().Length > 0)
                        {
                            retVal += o.WeightUnit;
                        }
                        break;
                    case 6:
                        retVal = o.DetailSum.ToString("###0.0 lb");
                        break;
                    case 7:
                        retVal = o.Volume.ToString("###0.0");
                        break;
                    case 8:
                        retVal = o.Name;
                        break;
                    case 9:
                        retVal = o.Skids.ToString();
                        break;
                    case 10:
                        retVal = o.Commodity;
                        break;
                    case 11:
                        retVal = o.Mode;
                        break;
                    case 12:
                        retVal = o.CommType;
                        break;

                }
            }
            else if (view == lstSummary)
            {
                switch (columnId)
                {
                    case 0:
                        retVal = o.OrderNo;
                        break;
                    case 1:
                        retVal = txtTrailer.Text.Trim();
                        HideColumn(view, viewColumns, columnId, retVal.Length == 0);
                        break;
                    case 2:
                        // The OS&D cell is filled and the column shown only when DispSummary found
                        // at least one damaged order.
                        retVal = string.Empty;
                        if (addDamage)
                        {
                            retVal = o.OSDComment;
                        }
                        HideColumn(view, viewColumns, columnId, !addDamage);
                        break;
                    case 3:
                        retVal = o.Items.Count.ToString();
                        break;
                    case 4:
                        retVal = NorleRio.Global.IntToString(o.Pieces, "###0");
                        break;
                    case 5:
                        retVal = o.City;
                        break;
                    case 6:
                        retVal = NorleRio.Global.DoubleToString(o.Weight, "#####0.0");
                        if (o.WeightUnit.Trim().Length > 0)
                        {
                            retVal += o.WeightUnit;
                        }
                        break;
                    case 7:
                        retVal = o.DetailSum.ToString("###0.0 lb");
                        break;
                    case 8:
                        retVal = NorleRio.Global.DoubleToString(o.Volume, "####0.0");
                        break;
                    case 9:
                        // Name and first address line joined by a hyphen, e.g. "X-1 Main".
                        retVal = string.Format("{0}-{1}", o.Name, o.Address1);
                        break;
                    case 10:
                        // Bill item descriptions joined with commas, e.g. "Tailgate,Inside"; an
                        // order with none gives an empty cell.
                        string bills = string.Empty;
                        foreach (BillInfo b in o.Bills)
                        {
                            if (bills != string.Empty)
                            {
                                bills += ",";
                            }
                            bills += b.Descr;
                        }
                        retVal = bills;
                        break;
                    case 11:
                        // Uses the count of all returns held for the stop, so every row shows the
                        // same number, or "None" when there are none.
                        if (returns.Count > 0)
                        {
                            retVal = returns.Count.ToString();
                        }
                        else
                        {
                            retVal = "None";
                        }
                        break;
                    case 12:
                        retVal = o.Skids.ToString();
                        break;
                    case 13:
                        retVal = o.Commodity;
                        break;
                    case 14:
                        retVal = o.Mode;
                        break;
                    case 15:
                        retVal = o.CommType;
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Recomputes an order's totals from its detail lines and writes them into the order.
        /// Weight goes in pounds, rounded to one decimal, into both Weight and DetailSum, and the
        /// unit is forced to lb. Pallets go into Skids and pieces into Pieces. Returns false if any
        /// line has zero weight. Example: lines of 100 lb and 50 kg give 100 + 50 × 2.20462 =
        /// 210.231, stored as 210.2 lb. With no detail lines, the weight, pieces and skids become 0
        /// and the result is true.
        /// </summary>
        private bool CalcDetailSum(OrderInfo o)
        {
            double sum = 0.0;
            int piecesCount = 0;
            int pallets = 0;
            bool valid = true;

            foreach (DetailInfo d in o.Details)
            {
                if (d.Weight == 0)
                {
                    valid = false;
                }
                // Any unit starting with "kg", in any letter case, is converted; every other unit,
                // blank included, is taken as pounds.
                if (d.WeightType.ToLower().StartsWith("kg"))
                {
                    sum += d.Weight * 2.20462;
                }
                else
                {
                    sum = sum + d.Weight;
                }
                piecesCount += d.Pieces;
                pallets += d.Pallet;
            }
            // Totals from the detail lines replace whatever weight and unit the order was loaded
            // with.
            o.DetailSum = Math.Round(sum, 1);
            o.WeightUnit = "lb";
            o.Weight = o.DetailSum;
            o.Skids = pallets;
            o.Pieces = piecesCount;
            return valid;
        }

        /// <summary>
        /// Runs CalcDetailSum on every order and ignores its validity result, so list and summary
        /// totals always match the detail lines.
        /// </summary>
        private void CalcDetailAll()
        {
            foreach (OrderInfo o in orders)
            {
                CalcDetailSum(o);
            }
        }

        /// <summary>
        /// Rebuilds the detail list for pOrder, one row per detail line, then recomputes the
        /// order's totals. Rows are new objects, so any selection is lost; btnSaveDetail and
        /// menuNewDetails rely on this so the next Save appends a line.
        /// </summary>
        private void FillDetailView()
        {
            lstDetails.Items.Clear();
            foreach (DetailInfo d in pOrder.Details)
            {
                ListViewItem li = new ListViewItem();
                // The row's Tag is the DetailInfo itself, so saving through the selected row edits
                // the order's line in place.
                li.Tag = d;
                li.Text = WEIRD_STRING;
                int i = 0;
                foreach (ListViewColumn c in listViewColumnsDetails)
                {
                    if (c.Selected)
                    {
                        if (li.Text == WEIRD_STRING)
                        {
                            li.Text = GetListElement(c.ColumnId, pOrder, d);
                        }
                        else
                        {
                            li.SubItems.Add(GetListElement(c.ColumnId, pOrder, d));
                        }
                    }
                    i++;
                }
                lstDetails.Items.Add(li);
            }
            CalcDetailSum(pOrder);
        }

        /// <summary>
        /// Rebuilds a list with one row per order, in orders order, with each row tagged by its
        /// OrderInfo. Only selected columns produce cells, in the order of the columns array.
        /// </summary>
        private void FillListView(ListView lstView, ListViewColumn[] columns, bool addDamage)
        {
            // Now put everything into the view
            lstView.Items.Clear();

            foreach (OrderInfo o in orders)
            {
                ListViewItem li = new ListViewItem();
                li.Tag = o;
                // Start each row with the sentinel so the first selected column becomes the row
                // text.
                li.Text = WEIRD_STRING;
                int i = 0;
                foreach (ListViewColumn c in columns)
                {
                    if (c.Selected)
                    {
                        if (li.Text == WEIRD_STRING)
                        {
                            li.Text = GetListElement(lstView, columns, c.ColumnId, o, addDamage);
                        }
                        else
                        {
                            li.SubItems.Add(GetListElement(lstView, columns, c.ColumnId, o, addDamage));
                        }
                    }
                    i++;
                }
                lstView.Items.Add(li);
            }
        }

        /// <summary>
        /// Recomputes totals and redraws the shipments list, then selects the row at the previously
        /// selected index, or row 0 when none was selected. Selecting a row raises
        /// lstOrders_SelectedIndexChanged, which loads that order into pOrder and the pages.
        /// </summary>
        private void RefreshList()
        {
            int ndx = 0;

            if (lstOrders.SelectedIndices.Count > 0)
            {
                ndx = lstOrders.SelectedIndices[0];
            }
            CalcDetailAll();
            FillListView(lstOrders, listViewColumnsOrders, false);
            if (orders.Count > 0)
            {
                lstOrders.Items[ndx].Selected = true;
                lstOrders.EnsureVisible(ndx);
            }
        }

        /// <summary>
        /// Points pOrder at orders[ndx]; a list index works here because rows follow the orders
        /// list.
        /// </summary>
        private void GetOrder(int ndx)
        {
            pOrder = (OrderInfo)orders[ndx];
        }

        /// <summary>
        /// Loads pOrder into the Shipments, Consignee and Shipment Details pages, then rebuilds its
        /// volume from cube entries and refills the detail list, which also recomputes weight
        /// totals.
        /// </summary>
        private void DisplayOrder()
        {
            txtOrderNo.Text = pOrder.OrderNo;
            txtStickyPro.Text = pOrder.CustProBill;
            txtDeclValue.Text = pOrder.DeclValue.ToString("######0.00");

            txtSTAccount.Text = pOrder.Account;
            txtSTContact.Text = pOrder.Contact;
            txtSTName.Text = pOrder.Name;
            txtSTAddress1.Text = pOrder.Address1;
            txtSTAddress2.Text = pOrder.Address2;
            txtSTCity.Text = pOrder.City;
            cboSTProv.Text = pOrder.Prov;
            txtSTPostal.Text = pOrder.Postal;
            txtSTPhone.Text = pOrder.Phone;

            this.chkPalletSealedYes.Checked = false;
            this.chkPalletSealedNo.Checked = false;
            this.chkDangerYes.Checked = false;
            this.chkDangerNo.Checked = false;

            // Both boxes were cleared above, so an Invalid (unanswered) value leaves Yes and No
            // unchecked.
            if (pOrder.DangerGoods == DangerType.Yes)
            {
                this.chkDangerYes.Checked = true;
            }
            else if (pOrder.DangerGoods == DangerType.No)
            {
                this.chkDangerNo.Checked = true;
            }
            if (pOrder.IsPalletSealed == DangerType.Yes)
            {
                this.chkPalletSealedYes.Checked = true;
            }
            else if (pOrder.IsPalletSealed == DangerType.No)
            {
                this.chkPalletSealedNo.Checked = true;
            }
            // The question labels turn red when the order requires an answer; btnDetailNext_Click
            // enforces those answers.
            if (pOrder.ReqDangerous)
            {
                this.lblDangerous.ForeColor = Color.Red;
            }
            else
            {
                this.lblDangerous.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            if (pOrder.ReqPalletSealed)
            {
                lblPalletSealed.ForeColor = Color.Red;
            }
            else
            {
                lblPalletSealed.ForeColor = System.Drawing.SystemColors.ControlText;
            }
            RefreshCube();
            FillDetailView();
        }

        /// <summary>
        /// Sets pOrder's volume to the sum of its cube entries' Cube values; no entries give 0.
        /// </summary>
        private void RefreshCube()
        {
            double vol = 0.0;
            foreach (CubeInfo c in pOrder.Cubes)
            {
                vol += c.Cube;
            }
            pOrder.Volume = vol;
        }

        /// <summary>
        /// Copies the Consignee page into pOrder. When fwd is true, city, postal code and province
        /// are each required if their setting is on. They are checked in that order, and only the
        /// first gap is reported. Moving backward never fails.
        /// </summary>
        private bool SaveShipTo(bool fwd)
        {
            bool ret = false;

            if (((txtSTCity.Text.Trim().Length == 0) && (fwd != false) && NorleRio.ProvisionSettings.Default.ValidateCityName))
            {
                MessageBox.Show("Ship To is incomplete.  Please enter a City.", "Invalid ShipTo");
                return ret;
            }
            else if (((txtSTPostal.Text.Trim().Length == 0) && (fwd != false) && NorleRio.ProvisionSettings.Default.ValidatePostalCode))
            {
                MessageBox.Show("Ship To is incomplete.  Please enter a Postal Code.", "Invalid ShipTo");
                return ret;
            }
            else if (((cboSTProv.Text.Trim().Length == 0) && (fwd != false) && NorleRio.ProvisionSettings.Default.ValidateProvince))
            {
                MessageBox.Show("Ship To is incomplete.  Please enter a Province.", "Invalid ShipTo");
                return ret;
            }
            else
            {

                ret = true;
                pOrder.Account = txtSTAccount.Text;
                pOrder.Contact = txtSTContact.Text;
                pOrder.Name = txtSTName.Text;
                pOrder.Address1 = txtSTAddress1.Text;
                pOrder.Address2 = txtSTAddress2.Text;
                pOrder.City = txtSTCity.Text;
                // Province is cut to 40 characters before it is stored.
                pOrder.Prov = NorleRio.Global.MaxLength(cboSTProv.Text, 40);
                pOrder.Postal = txtSTPostal.Text;
                pOrder.Phone = txtSTPhone.Text;
            }
            return ret;
        }

        /// <summary>
        /// Follows the shipments list selection: the chosen row's order becomes pOrder and fills
        /// the pages. A change that leaves nothing selected keeps the current pOrder.
        /// </summary>
        private void lstOrders_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstOrders.SelectedIndices.Count > 0)
            {
                GetOrder(lstOrders.SelectedIndices[0]);
                DisplayOrder();
            }
        }

        /// <summary>
        /// Builds the form state. For an existing stop it loads the stop, its orders and each
        /// order's cubes, bill items, items and details from the local database. For a new stop it
        /// clears every field.
        /// </summary>
        private void frmPickupAdv_Load(object sender, System.EventArgs e)
        {
            // A consolidated pickup is loaded under its first stop; the orders of all its stops
            // are read further down.
            if (Consolidated)
            {
                StopId = consStops[0].StopId;
            }
            lastIndex = -1;
            if (TrailerPick)
            {
                this.Text = "Trailer Pick";
            }
            else
            {
                this.Text = "Pickup";
            }

            // Both address lists are rebuilt in the order account, contact, name, address lines,
            // city, province, postal code and phone.
            ctrlsST.Clear();
            ctrlsST.Add(this.txtSTAccount);
            ctrlsST.Add(this.txtSTContact);
            ctrlsST.Add(this.txtSTName);
            ctrlsST.Add(this.txtSTAddress1);
            ctrlsST.Add(this.txtSTAddress2);
            ctrlsST.Add(this.txtSTCity);
            ctrlsST.Add(this.cboSTProv);
            ctrlsST.Add(this.txtSTPostal);
            ctrlsST.Add(this.txtSTPhone);

            ctrlsSF.Clear();
            ctrlsSF.Add(this.txtSFAccount);
            ctrlsSF.Add(this.txtSFContact);
            ctrlsSF.Add(this.txtSFName);
            ctrlsSF.Add(this.txtSFAddress1);
            ctrlsSF.Add(this.txtSFAddress2);
            ctrlsSF.Add(this.txtSFCity);
            ctrlsSF.Add(this.cboSFProv);
            ctrlsSF.Add(this.txtSFPostal);
            ctrlsSF.Add(this.txtSFPhone);

            NorleRio.SqlStmt hStmt = new NorleRio.SqlStmt();
            // Drop-down choices for provinces, commodities, weight units and piece types come from
            // lookup lists loaded by name.
            NorleRio.Global.LoadCombo("province", cboSTProv);
            NorleRio.Global.LoadCombo("province", cboSFProv);
            NorleRio.Global.LoadCombo("ordercomm", cboCommodity);
            NorleRio.Global.LoadCombo("units", cboUnits);
            NorleRio.Global.LoadCombo("prodtype", cboPieceType);

            // Optional menu entries are added only when their settings are on; Closing removes
            // them under the same settings.
            if (NorleRio.ProvisionSettings.Default.ShowOrderDetail != string.Empty)
            {
                mnuShipmentOrderDetail = new MenuItem();
                mnuShipmentOrderDetail.Text = NorleRio.ProvisionSettings.Default.ShowOrderDetail;
                mnuShipmentOrderDetail.Click += new EventHandler(menuOrderDetail_Click);
                contextMenuShipment.MenuItems.Add(mnuShipmentOrderDetail);
                mnuSummaryOrderDetail = new MenuItem();
                mnuSummaryOrderDetail.Text = NorleRio.ProvisionSettings.Default.ShowOrderDetail;
                mnuSummaryOrderDetail.Click += new EventHandler(menuOrderDetail_Click);
                contextMenuComment.MenuItems.Add(mnuSummaryOrderDetail);
            }
            if (NorleRio.ProvisionSettings.Default.BillableItems)
            {
                mnuBillableItems = new MenuItem();
                mnuBillableItems.Text = "Billable Items";
                mnuBillableItems.Click += new EventHandler(menuBillableItems_Click);
                contextMenuShipment.MenuItems.Add(mnuBillableItems);
            }
            if (NorleRio.ProvisionSettings.Default.ReturnsPerOrder)
            {
                mnuReturnsPerOrder = new MenuItem();
                mnuReturnsPerOrder.Text = "Returns";
                mnuReturnsPerOrder.Click += new EventHandler(mnuReturnsPerOrder_Click);
                contextMenuShipment.MenuItems.Add(mnuReturnsPerOrder);
            }
            // Space Available choices run from 1 to 52.
            for (int i = 1; i <= 52; i++)
            {
                cboSpace.Items.Add(i.ToString());
            }
            // Fill in completion codes
            if (TrailerPick)
            {
                // Status codes come from rescodes ordered by ndx: trailer picks use screenx 'TP',
                // other pickups 'P' or 'B'. Each entry keeps its complete and signature-required
                // flags for btnComplete_Click.
                hStmt.Execute("SELECT * FROM rescodes WHERE screenx = 'TP' ORDER BY ndx");
            }
            else
            {
                // rescode must be assigned to screen
                hStmt.Execute("SELECT * FROM rescodes WHERE screenx = 'P' or screenx = 'B' ORDER BY ndx");
            }
            cboStatus.Items.Clear();
            while (hStmt.Read())
            {
                cboStatus.Items.Add(new ResCodes(hStmt.fetch("name"), hStmt.fetchBool("complete"), hStmt.fetchBool("sigreq")));
            }

            // The shipper fields can be cleared only for a new stop.
            btnSFClr.Enabled = (StopId == -1);
            if (StopId != -1)
            {
                SqlStmt sqlStmt = new NorleRio.SqlStmt();
                SqlStmt sqlSubStmt = new NorleRio.SqlStmt();
                hStmt.Execute("SELECT * FROM stops WHERE id = {0}", StopId);
                hStmt.Read();
                ReqSignature = hStmt.fetchBool("reqsignature");
                complete = hStmt.fetchBool("complete");

                txtSFAccount.Text = hStmt.fetch("cust_code");
                txtSFName.Text = hStmt.fetch("name");
                txtSFContact.Text = hStmt.fetch("contact");
                txtSFAddress1.Text = hStmt.fetch("address");
                txtSFAddress2.Text = hStmt.fetch("address2");
                txtSFCity.Text = hStmt.fetch("city");
                cboSFProv.Text = hStmt.fetch("prov");
                txtSFPostal.Text = hStmt.fetch("postal");
                txtSFPhone.Text = hStmt.fetch("phone");
                cboClarify.Text = hStmt.fetch("clarify");
                Global.FillReceivers(cboClarify, hStmt.fetch("receivers"));
                cboSpace.Text = hStmt.fetch("spaceleft");

                txtTrailer.Text = hStmt.fetch("trailer");

                // The stored rescode is matched by name to select the status; with no match
                // nothing is selected.
                string s = hStmt.fetch("rescode");
                foreach (ResCodes c in cboStatus.Items)
                {
                    if (c.Name == s)
                    {
                        cboStatus.SelectedIndex = cboStatus.Items.IndexOf(c);
                        break;
                    }
                }
                // A completed stop redraws its saved signature from a buffer of
                // Global.Const.MaxSiglen bytes.
                if (complete)
                {
                    byte[] sigBits = new byte[Global.Const.MaxSiglen];
                    hStmt.fetchBinary("sig", sigBits, 0, sigBits.Length);
                    _signature.Clear();
                    _signature.DrawSignature(sigBits);
                }
                // A completed stop's status, signer, comment and signature cannot be changed.
                cboStatus.Enabled = !complete;
                cboClarify.Enabled = !complete;
                txtComment.Enabled = !complete;
                btnClear.Enabled = !complete;

                // Returns already recorded for the stop are loaded before its orders.
                returns.Fill(StopId);

                // For a consolidated pickup, non-blank comments and incoming comments from every
                // consolidated stop are joined with line breaks, and all their orders are read in
                // one query ordered by stop and then ndx.
                if (Consolidated)
                {
                    List<String> consLst = new List<string>();

                    // Query for comments of first stop and add the consolidated stops to list
                    consLst.Add(StopId.ToString());
                    this.txtComment.Text = string.Empty;
                    this.lblComment.Text = string.Empty;
                    for (int k = 0; k < consStops.Count; k++)
                    {
                        hStmt.Execute("SELECT comment, inComment FROM stops WHERE id = {0}", consStops[k].StopId);
                        hStmt.Read();
                        string tmpComment = hStmt.fetch("comment");
                        if (tmpComment.Length > 0)
                        {
                            if (this.txtComment.Text.Length > 0)
                            {
                                this.txtComment.Text += "\r\n";
                            }
                            this.txtComment.Text += tmpComment;
                        }
                        string tmpInComment = hStmt.fetch("incomment");
                        if (tmpInComment.Length > 0)
                        {
                            if (this.lblComment.Text.Length > 0)
                            {
                                this.lblComment.Text += "\r\n";
                            }
                            this.lblComment.Text += tmpInComment;
                        }
                        consLst.Add(consStops[k].StopId.ToString());
                    }

                    // Query for all orders of consolidated stops
                    hStmt.Execute("SELECT * FROM orders WHERE stop_id in ({0}) ORDER BY stop_id, ndx", String.Join(",", consLst.ToArray()));
                    consLst.Clear();
                }
                else
                {
                    // These fetches read the stop row still current in hStmt, so they must run
                    // before hStmt is reused for the orders query.
                    txtComment.Text = hStmt.fetch("comment");
                    this.lblComment.Text = hStmt.fetch("inComment");
                    hStmt.Execute("SELECT * FROM orders WHERE stop_id = {0} ORDER BY ndx", StopId);
                }
                // Each order row becomes an OrderInfo that keeps its own stop id, so SaveStop
                // later writes every order under the stop it came from.
                while (hStmt.Read())
                {
                    OrderInfo o;
                    o = new OrderInfo();
                    o.Items = new System.Collections.ArrayList();
                    o.Cubes = new System.Collections.ArrayList();
                    o.Bills = new System.Collections.ArrayList();
                    o.Details = new System.Collections.ArrayList();
                    o.StopId = hStmt.fetchInt("stop_id");
                    o.OrdNdx = hStmt.fetchInt("ndx");
                    o.OrderNo = hStmt.fetch("order_num");
                    o.CustProBill = hStmt.fetch("custprosticky");
                    o.SizeUnit = hStmt.fetch("size_uofm");
                    o.Weight = hStmt.fetchDouble("weight");
                    o.WeightUnit = hStmt.fetch("weight_uofm");
                    o.Volume = hStmt.fetchDouble("volume");
                    o.Footage = hStmt.fetchDouble("footage");
                    o.Pieces = hStmt.fetchInt("pieces");
                    o.DeclValue = hStmt.fetchDouble("decl_value");
                    o.Account = hStmt.fetch("st_code");
                    o.Name = hStmt.fetch("st_name");
                    o.Contact = hStmt.fetch("st_contact");
                    o.Address1 = hStmt.fetch("st_address1");
                    o.Address2 = hStmt.fetch("st_address2");
                    o.City = hStmt.fetch("st_city");
                    o.Prov = hStmt.fetch("st_prov");
                    o.Postal = hStmt.fetch("st_postal");
                    o.Phone = hStmt.fetch("st_phone");
                    o.CommentX = hStmt.fetch("commentx");
                    o.Damage = hStmt.fetch("damage");
                    o.OSDComment = hStmt.fetch("osdcomment");
                    o.OSDPieces = hStmt.fetchInt("osdpieces");
                    o.OSDProdCode = hStmt.fetch("osdprodcode");
                    o.Commodity = hStmt.fetch("commodity");
                    o.Mode = hStmt.fetch("mode");
                    o.CommType = hStmt.fetch("commtype");
                    o.CubeOnBill = hStmt.fetchBool("cube_on_bill");
                    // A null danger or ispalletsealed column means unanswered (Invalid), which
                    // shows both boxes unchecked.
                    if (hStmt.IsDBNull("danger"))
                    {
                        o.DangerGoods = DangerType.Invalid;
                    }
                    else
                    {
                        o.DangerGoods = hStmt.fetchBool("danger") ? DangerType.Yes : DangerType.No;
                    }
                    if (hStmt.IsDBNull("ispalletsealed"))
                    {
                        o.IsPalletSealed = DangerType.Invalid;
                    }
                    else
                    {
                        o.IsPalletSealed = hStmt.fetchBool("ispalletsealed") ? DangerType.Yes : DangerType.No;
                    }
                    o.ReqPalletSealed = hStmt.fetchBool("reqpalletsealed");
                    o.ReqCube = hStmt.fetchBool("reqcube");
                    o.ReqDangerous = hStmt.fetchBool("reqdangerous");
                    o.ReqReturn = hStmt.fetchBool("reqreturn");
                    o.ToBeWeighed = hStmt.fetchBool("tobeweighed");
                    o.HostId = hStmt.fetchInt("host_id");
                    // An order's ndx is the key for its cube, bill item, item and detail rows.
                    int key = hStmt.fetchInt("ndx");
                    orders.Add(o);
                    // Child rows are keyed by the order's ndx and read in ndx order into the
                    // order's cube, bill, item and detail lists.
                    sqlSubStmt.Execute("SELECT * FROM cube WHERE order_id = {0} ORDER BY ndx", key);
                    while (sqlSubStmt.Read())
                    {
                        CubeInfo c = new CubeInfo();
                        c.Length = sqlSubStmt.fetchDouble("length");
                        c.Width = sqlSubStmt.fetchDouble("width");
                        c.Height = sqlSubStmt.fetchDouble("height");
                        c.Qty = sqlSubStmt.fetchInt("qty");
                        c.Cube = sqlSubStmt.fetchDouble("cube");
                        o.Cubes.Add(c);
                    }
                    sqlSubStmt.Execute("SELECT * FROM billitems WHERE order_id = {0} ORDER BY ndx", key);
                    while (sqlSubStmt.Read())
                    {
                        BillInfo b = new BillInfo();
                        b.Descr = sqlSubStmt.fetch("descr");
                        o.Bills.Add(b);
                    }
                    o.LoadItems(sqlSubStmt);
                    sqlSubStmt.Execute("SELECT * FROM details WHERE order_id = {0} ORDER BY ndx", hStmt.fetchInt("ndx"));
                    while (sqlSubStmt.Read())
                    {
                        DetailInfo d = new DetailInfo();
                        d.HostId = sqlSubStmt.fetchInt("host_id");
                        d.Pallet = sqlSubStmt.fetchInt("pallet");
                        d.PalletFloor = sqlSubStmt.fetchDouble("pallet_floor");
                        d.Pieces = sqlSubStmt.fetchInt("pieces");
                        d.PieceType = sqlSubStmt.fetch("piece_type");
                        d.Weight = sqlSubStmt.fetchDouble("weight");
                        d.WeightType = sqlSubStmt.fetch("weight_type");
                        d.Temperature = sqlSubStmt.fetchDouble("temperature");
                        d.TempType = sqlSubStmt.fetch("temp_type");
                        d.Misc = sqlSubStmt.fetchDouble("misc");
                        d.MiscType = sqlSubStmt.fetch("misc_type");
                        d.Commodity = sqlSubStmt.fetch("commodity");
                        o.Details.Add(d);
                    }
                }
                sqlSubStmt.Close();
                sqlStmt.Close();
            }
            else
            {
                // New stop: clear the signature, both address pages and every other field. The
                // clear handlers work here because the control lists were filled above.
                btnClear_Click(null, null);
                btnSTClr_Click(null, null);
                btnSFClr_Click(null, null);
                RefreshList();
                txtDeclValue.Text = string.Empty;
                txtStickyPro.Text = string.Empty;
                cboClarify.Items.Clear();
                cboClarify.Text = string.Empty;
                txtComment.Text = string.Empty;
                cboSpace.Text = string.Empty;
                txtTrailer.Text = string.Empty;
                lblComment.Text = string.Empty;
                cboStatus.Text = string.Empty;
                txtOrderNo.Text = string.Empty;
            }
            hStmt.Close();

            // Restores saved column widths for the shipments list under the "PickView" name.
            NorleRio.Global.GetColumnWidths(lstOrders, "PickView");
            RefreshList();
            // The first order, if any, becomes the current one shown on the pages.
            if (lstOrders.Items.Count > 0)
            {
                GetOrder(0);
                DisplayOrder();
            }
            // The flag is set before SelectedIndex is forced to 0. The resulting change clears it
            // without running any tab validation; already at 0 there is no change to clear it.
            ignoreTabChange = tabControl.SelectedIndex != 0;
            tabControl.SelectedIndex = 0;
            // A preset pickup overwrites the shipper fields loaded from the stop and also sets the
            // consignee province.
            if (this.CloseTag != -1)
            {
                GetPickups.PickupInfo pi;
                pi = getp.Pickups(this.CloseTag);
                txtSFName.Text = pi.name;
                txtSFAccount.Text = pi.custNo;
                txtSFContact.Text = pi.contact;
                txtSFAddress1.Text = pi.address1;
                txtSFAddress2.Text = pi.address2;
                txtSFCity.Text = pi.city;
                txtSFPostal.Text = pi.postal;
                txtSFPhone.Text = pi.phone;
                cboSFProv.Text = pi.prov;
                cboSTProv.Text = pi.prov;
                Global.FillReceivers(cboClarify, pi.receivers);
            }
            // The dangerous goods reminder can show again for this load.
            DangerAlreadyShown = false;
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        private void lstOrders_ItemActivate(object sender, EventArgs e)
        {
            NextTab(1);
        }

        private void btnSumNext_Click(object sender, System.EventArgs e)
        {
            NextTab(1);
        }

        private void btnFinalBack_Click_1(object sender, System.EventArgs e)
        {
            NextTab(-1);
        }

        /// <summary>
        /// The reader runs only while the form is active: it starts on activation and stops on
        /// deactivation.
        /// </summary>
        private void frmPickupAdv_Activated(object sender, System.EventArgs e)
        {
            bc.StartRead(new BarcodeReadEventHandler(BarcodeRead));
        }

        private void frmPickupAdv_Deactivate(object sender, EventArgs e)
        {
            bc.StopRead();
        }

        /// <summary>
        /// Saves the three column layouts, shuts the reader down, and empties the lists, every
        /// order's collections, the orders list and the returns. The tab is then set back to the
        /// first page.
        /// </summary>
        private void frmPickupAdv_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ListViewColumn.Update(PICKUPVIEW, listViewColumnsOrders, lstOrders);
            ListViewColumn.Update(PICKUPSUMMVIEW, listViewColumnsSummary, lstSummary);
            ListViewColumn.Update(PICKUPDETAILSVIEW, listViewColumnsDetails, lstDetails);
            bc.ShutDown();
            lstOrders.Items.Clear();
            lstSummary.Items.Clear();
            lstDetails.Items.Clear();
            if (pOrder != null)
            {
                pOrder.Items.Clear();
                pOrder.Bills.Clear();
                pOrder.Cubes.Clear();
                pOrder.Details.Clear();
            }
            foreach (OrderInfo o in orders)
            {
                o.Items.Clear();
                o.Bills.Clear();
                o.Cubes.Clear();
                o.Details.Clear();
            }
            orders.Clear();
            returns.Clear();
            // The optional menu items are removed under the same settings that added them in Load,
            // so those settings must not change while the form is open.
            if (NorleRio.ProvisionSettings.Default.ShowOrderDetail != string.Empty)
            {
                mnuShipmentOrderDetail.Click -= new EventHandler(menuOrderDetail_Click);
                contextMenuShipment.MenuItems.Remove(mnuShipmentOrderDetail);
                mnuSummaryOrderDetail.Click -= new EventHandler(menuOrderDetail_Click);
                contextMenuComment.MenuItems.Remove(mnuSummaryOrderDetail);
            }
            if (NorleRio.ProvisionSettings.Default.BillableItems)
            {
                mnuBillableItems.Click -= new EventHandler(menuBillableItems_Click);
                contextMenuShipment.MenuItems.Remove(mnuBillableItems);
            }
            if (NorleRio.ProvisionSettings.Default.ReturnsPerOrder)
            {
                mnuReturnsPerOrder.Click -= new EventHandler(mnuReturnsPerOrder_Click);
                contextMenuShipment.MenuItems.Remove(mnuReturnsPerOrder);
            }
            ctrlsST.Clear();
            ctrlsSF.Clear();
            tabControl.SelectedIndex = 0;
        }

        /// <summary>
        /// Joins the strings with tab characters, with no tab before the first or after the last:
        /// ["a","b","c"] gives "a\tb\tc", and an empty list gives an empty string. Every element
        /// must be a string, or the foreach cast throws.
        /// </summary>
        string TabDelim(ArrayList l)
        {
            string ret = string.Empty;
            bool notFirst = false;

            foreach (string s in l)
            {
                if (notFirst)
                {
                    ret += "\t";
                }
                ret += s;
                notFirst = true;
            }
            return ret;
        }

        /// <summary>
        /// Writes the stop and its orders to the local database. Returns false, after a warning,
        /// when Global.DeleteCheck reports the stop deleted. A new stop (StopId -1) is inserted
        /// with the next stop number, and StopId becomes the new row's id. An existing stop is
        /// updated, and its order rows and their child rows are deleted and rewritten from orders.
        /// saveAddress decides whether shipper columns are written; complete adds the status's
        /// complete flag, completion time and signature.
        /// </summary>
        private bool SaveStop(bool complete, bool saveAddress)
        {
            Cursor.Current = Cursors.WaitCursor;
            bool ret = Global.DeleteCheck(StopId);
            if (ret == true)
            {
                SqlHelper sh = new SqlHelper();
                if (saveAddress)
                {
                    sh.Add("cust_code", txtSFAccount.Text);
                    sh.Add("name", txtSFName.Text);
                    sh.Add("contact", txtSFContact.Text);
                    sh.Add("address", txtSFAddress1.Text);
                    sh.Add("address2", txtSFAddress2.Text);
                    sh.Add("city", txtSFCity.Text);
                    sh.Add("prov", NorleRio.Global.MaxLength(cboSFProv.Text, 40));
                    sh.Add("postal", txtSFPostal.Text);
                    sh.Add("phone", txtSFPhone.Text);
                }
                sh.Add("rescode", NorleRio.Global.MaxLength(cboStatus.Text, 30));
                sh.Add("trailer", txtTrailer.Text);
                sh.Add("accept_flag", true);
                // Trailer picks are stored with stop_type "p", other pickups with "P".
                string s = "P";
                if (TrailerPick)
                {
                    s = "p";
                }
                sh.Add("stop_type", s);
                sh.Add("summary_flag", false);
                // Comment, space left and status are cut to their column lengths of 100, 20 and 30
                // characters.
                sh.Add("comment", NorleRio.Global.MaxLength(txtComment.Text, 100));
                sh.Add("spaceleft", NorleRio.Global.MaxLength(cboSpace.Text, 20));
                sh.Add("route_num", NorleRio.UserAppSettings.Default.RouteNumber);
                // The stop_id column is written, as -1, only when a new stop is inserted.
                if (StopId == -1)
                {
                    sh.Add("stop_id", StopId);
                }
                sh.Add("clarify", cboClarify.Text);
                sh.Add("latitude", NorleRio.Global.LastLatitude);
                sh.Add("longitude", NorleRio.Global.LastLongitude);
                SqlCeCommand cmd = NorleRio.Global.connDb.CreateCommand();
                // complete needs a status already selected, because the selected ResCodes supplies
                // the complete flag; btnComplete_Click checks this before calling.
                if (complete)
                {
                    ResCodes f = (ResCodes)cboStatus.Items[cboStatus.SelectedIndex];
                    sh.Add("complete", f.Complete);
                    sh.Add("comp_date", DateTime.Now);
                    // The signature goes in as a binary parameter named @sig rather than as text.
                    sh.Add("sig", "@sig", false);
                    cmd.Parameters.Add(new SqlCeParameter("@sig", System.Data.SqlDbType.Binary));
                    cmd.Parameters["@sig"].Value = _signature.SignatureBits;
                }

                SqlStmt sqlStmt = new NorleRio.SqlStmt();
                int stopNum = 1;
                if (StopId == -1)
                {
                    // The next stop number is one above the highest, ignoring 9999999, and never
                    // below 100: no stops give 100, a highest of 57 gives 100, and a highest of
                    // 150 gives 151.
                    sqlStmt.Execute("SELECT MAX(stop_num) AS stopnum FROM stops WHERE stop_num <> 9999999");
                    if (sqlStmt.Read())
                    {
                        if (sqlStmt.IsDBNull("stopnum"))
                        {
                            stopNum = 100;
                        }
                        else
                        {
                            stopNum = (int)sqlStmt.fetchInt64("stopnum") + 1;
                            if (stopNum < 100)
                                stopNum = 100;
                        }
                    }
                    sh.Add("stop_num", stopNum);
                    cmd.CommandText = sh.BuildInsert("INSERT INTO stops");
                    cmd.ExecuteNonQuery();
                    // The identity of the row just inserted becomes StopId, so the orders and
                    // returns below are saved under the new stop.
                    sqlStmt.Execute("SELECT @@IDENTITY AS stopndx");
                    sqlStmt.Read();
                    StopId = (int)sqlStmt.fetchDecimal("stopndx");
                }
                else
                {
                    cmd.CommandText = sh.BuildUpdate("UPDATE stops", "WHERE id = " + StopId.ToString());
                    cmd.ExecuteNonQuery();
                    // Every order of the stop is deleted with its item, cube, bill item and detail
                    // rows; the loop below writes them all again.
                    sqlStmt.Execute("SELECT ndx FROM orders WHERE stop_id = {0}", StopId);
                    SqlStmt sqlSubStmt = new NorleRio.SqlStmt();
                    while (sqlStmt.Read())
                    {
                        sqlSubStmt.ExecuteNonQuery("DELETE FROM items WHERE order_id = {0}", sqlStmt.fetchInt("ndx"));
                        sqlSubStmt.ExecuteNonQuery("DELETE FROM cube WHERE order_id = {0}", sqlStmt.fetchInt("ndx"));
                        sqlSubStmt.ExecuteNonQuery("DELETE FROM billitems WHERE order_id = {0}", sqlStmt.fetchInt("ndx"));
                        sqlSubStmt.ExecuteNonQuery("DELETE FROM details WHERE order_id = {0}", sqlStmt.fetchInt("ndx"));
                    }
                    sqlSubStmt.Close();
                    sqlStmt.ExecuteNonQuery("DELETE FROM orders WHERE stop_id = {0}", StopId);
                }
                cmd.Dispose();
                // Returns are saved under the stop id that is final at this point, including a
                // newly inserted one.
                returns.Save(StopId);

                bool anyDanger = false;
                foreach (OrderInfo o in orders)
                {
                    // Only orders of this stop, or orders created before the stop had an id
                    // (StopId -1), are written. For a consolidated pickup each call therefore
                    // saves just that stop's orders. o.Save raises anyDanger when an order holds
                    // dangerous goods.
                    if (o.StopId == StopId ||
                        o.StopId == -1)
                    {
                        o.Save(sqlStmt, StopId, ref anyDanger);
                    }
                }
                // On completion enroute_flag is cleared on every row of stops, not only this one.
                if (complete)
                {
                    sqlStmt.ExecuteNonQuery("UPDATE stops SET enroute_flag = 0");
                }
                // The stop is flagged when any of its saved orders reported dangerous goods.
                if (anyDanger)
                {
                    sqlStmt.ExecuteNonQuery("UPDATE stops SET any_danger = 1 WHERE id = {0}", StopId);
                }
                sqlStmt.Close();
            }
            else
            {
                MessageBox.Show("This stop was deleted. Check with dispatch.", "Deleted Stop",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }

            Cursor.Current = Cursors.Default;

            return ret;
        }

        /// <summary>
        /// Walks every order and makes the driver supply missing data. Cube info is asked for when
        /// the order requires it, has no volume or footage, and its cube is not on the bill.
        /// Returns are asked for when the order requires them, none exist for its number, and
        /// returns per order are enabled. Cancelling either dialog stops the walk and returns
        /// false.
        /// </summary>
        private bool CheckOrdersComplete()
        {
            bool ret = true;
            foreach (OrderInfo o in orders)
            {
                // Example: an order requiring a cube with volume 0, footage 0 and no cube on the
                // bill opens the cube dialog; any of those values set skips it.
                if (o.ReqCube && o.Volume == 0.0 && o.Footage == 0.0 && !o.CubeOnBill)
                {
                    MessageBox.Show(string.Format("Cubing must be provided for order {0}", o.OrderNo), "Cube Info Missing");
                    using (frmCubeAdv f = new frmCubeAdv())
                    {
                        f.pOrder = o;
                        if (f.ShowDialog() == DialogResult.Cancel)
                        {
                            ret = false;
                            break;
                        }
                    }
                }
                if (o.ReqReturn && returns.CountByOrder(o.OrderNo) == 0 && ProvisionSettings.Default.ReturnsPerOrder)
                {
                    MessageBox.Show(string.Format("Returns must be provided for order {0}", o.OrderNo), "Returns Info Missing");
                    using (frmReturns f = new frmReturns())
                    {
                        f.OrderLevel = true;
                        f.txtOrderNo.Text = o.OrderNo;
                        if (Consolidated)
                        {
                            f.consStops = consStops;
                        }
                        else
                        {
                            f.StopId = StopId;
                        }
                        f.returns = returns;
                        if (f.ShowDialog() == DialogResult.Cancel)
                        {
                            ret = false;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Finishes the pickup. A stop not yet complete needs a status, a signer and signature if
        /// the status or stop demands one, any comment the status requires, and complete order
        /// data. Each stop is then saved and sent to the server; for a consolidated pickup only the
        /// first stop gets the shipper address. An already complete stop only re-saves and resends
        /// returns. The finally block always ends with DialogResult OK, even after an exception.
        /// </summary>
        private void btnComplete_Click(object sender, System.EventArgs e)
        {
            ResCodes c;
            if (Global.CheckArrived(StopId, complete) == false)
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                NorleRio.Global.OkToPopup = true;
                return;
            }
            if (!complete)
            {
                if (cboStatus.SelectedIndex == -1 || cboStatus.Text == string.Empty)
                {
                    MessageBox.Show("Please select a status", "Invalid Status");
                    cboStatus.Focus();
                    return;
                }
                {
                    c = (ResCodes)cboStatus.Items[cboStatus.SelectedIndex];
                    if (c.SigRequired || ReqSignature)
                    {
                        if (cboClarify.Text.Length == 0 || _signature.Lines.Count == 0)
                        {
                            MessageBox.Show("Must provide a signature and name", "Please complete");
                            // Steps back one page to Summary, where the signature is taken.
                            tabControl.SelectedIndex = tabControl.SelectedIndex - 1;
                            return;
                        }
                    }
                    // A true result stops the completion here.
                    if (Global.CheckIfCommentRequired(c, this.txtComment.Text))
                    {
                        return;
                    }
                }
                if (CheckOrdersComplete() == false)
                {
                    return;
                }
            }

            // Disabled while saving so the save cannot start twice; finally enables it again.
            btnComplete.Enabled = false;
            try
            {
                if (!complete)
                {
                    if (Consolidated)
                    {
                        // StopId is moved through each consolidated stop, so it ends on the last
                        // one, which is the stop reported as completed below.
                        for (int k = 0; k < consStops.Count; k++)
                        {
                            StopId = consStops[k].StopId;
                            if (SaveStop(true, (k == 0)) == true)
                            {
                                NorleRio.Global.SendPickupToServer(StopId, 'Z', _signature, returns);
                            }

                        }
                    }
                    else
                    {
                        if (SaveStop(true, true) == true)
                        {
                            NorleRio.Global.SendPickupToServer(StopId, 'Z', _signature, returns);
                        }
                    }
                }
                else
                {
                    if (Global.DeleteCheck(StopId) == true)
                    {
                        returns.Save(StopId);
                        returns.SendJustReturnsToServer(StopId);
                    }
                }
            }
            finally
            {
                // Only a stop still present is looked up and reported as completed.
                if (Global.DeleteCheck(StopId) == true)
                {
                    int llsId = -1;

                    // If Big Stop, then we need stop_id not id for non-delivered.
                    // Also need to send in stop_id when calling client.
                    SqlStmt s = null;
                    try
                    {
                        s = new SqlStmt();
                        s.Execute("SELECT stop_id, id FROM stops WHERE id = {0}", StopId);
                        s.Read();
                        llsId = s.fetchInt("stop_id");
                        if (llsId == -1) llsId = s.fetchInt("id");
                    }
                    finally
                    {
                        if (s != null) s.Close();
                    }                    

                    NorleRio.Global.log.Add("Pickup completed {0}", llsId);
                    client.MarkGeoCompleted(llsId);

                    Global._unplan.CompletedStop = llsId;
                    Global.CheckLastStop(llsId, txtSFName.Text);
                }
                NorleRio.Global._unplan.RealStopFlag = true;
                btnComplete.Enabled = true;
                NorleRio.Global.OkToPopup = true;
                DialogResult = DialogResult.OK;
            }
        }
        /// <summary>
        /// Makes the pallet-sealed pair act as one choice: Yes when it is the sender, otherwise No.
        /// </summary>
        private void chkDangerYes_Click(object sender, System.EventArgs e)
        {
            if (sender == chkPalletSealedYes)
            {
                this.chkPalletSealedYes.Checked = true;
                this.chkPalletSealedNo.Checked = false;
            }
            else
            {
                this.chkPalletSealedNo.Checked = true;
                this.chkPalletSealedYes.Checked = false;
            }
        }

        /// <summary>
        /// Declared value, weight and floor entries pass each key press through Global.FloatOnly;
        /// piece and pallet counts use Global.NumOnly.
        /// </summary>
        private void allow_Float(object sender, KeyPressEventArgs e)
        {
            Global.FloatOnly(e);
        }

        private void allow_Number(object sender, KeyPressEventArgs e)
        {
            Global.NumOnly(e);
        }

        /// <summary>
        /// Adds an order from the Shipments fields. The number is upper-cased and trailing spaces
        /// are removed. It must be non-blank and differ from every listed order; both failures show
        /// the same not-unique message. The new order takes the sticky pro and declared value. When
        /// apply-to-all is on it also takes copies of the first order's bill items. It is then
        /// selected as the last row, which makes it pOrder.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            txtOrderNo.Text = txtOrderNo.Text.ToUpper().TrimEnd();

            int retVal = 0;

            for (int i = 0; i < this.lstOrders.Items.Count; i++)
            {
                if (txtOrderNo.Text == ((OrderInfo)this.lstOrders.Items[i].Tag).OrderNo)
                {
                    retVal = -1;
                    break;
                }
            }
            if (retVal == -1 || txtOrderNo.Text.Length == 0)
            {
                MessageBox.Show("BOL # is not unique, please re-enter", "Invalid BOL");
                return;
            }

            pOrder = new OrderInfo();
            pOrder.StopId = StopId;
            pOrder.Items = new System.Collections.ArrayList();
            pOrder.Cubes = new System.Collections.ArrayList();
            pOrder.Bills = new System.Collections.ArrayList();
            pOrder.Details = new System.Collections.ArrayList();
            pOrder.OrderNo = txtOrderNo.Text;

            pOrder.CustProBill = txtStickyPro.Text;
            pOrder.DeclValue = NorleRio.Global.atod(txtDeclValue.Text);

            // Bill items are copied as new BillInfo objects, so later edits to one order's items
            // leave the others alone.
            if (btApplyToAll)
            {
                if (orders.Count > 0)
                {
                    OrderInfo firstOrder = (OrderInfo)orders[0];
                    foreach (BillInfo b in firstOrder.Bills)
                    {
                        BillInfo b2 = new BillInfo();
                        b2.Descr = b.Descr;
                        pOrder.Bills.Add(b2);
                    }
                }
            }

            orders.Add(pOrder);
            RefreshList();
            // RefreshList restores the old selection, so every row is cleared before the new last
            // row is selected.
            for (int i = 0; i < orders.Count; i++)
            {
                this.lstOrders.Items[i].Selected = false;
            }
            this.lstOrders.Items[this.lstOrders.Items.Count - 1].Selected = true;
            this.lstOrders.EnsureVisible(this.lstOrders.Items.Count - 1);
            DisplayOrder();
        }

        /// <summary>
        /// Opened from the details list, it clears the current order's cube entries and zeroes its
        /// volume; from any other control, it clears all returns of the stop.
        /// </summary>
        private void menuClear_Click(object sender, EventArgs e)
        {
            if (this.contextMenu.SourceControl == lstDetails)
            {
                pOrder.Cubes.Clear();
                RefreshCube();
            }
            else
            {
                returns.Clear();
            }
        }

        /// <summary>
        /// Leaves Shipment Details for the current order. It stores the sticky pro and the two
        /// Yes/No answers, then checks for unsaved detail edits and for missing required answers
        /// and weight. The cube and returns dialogs open only if nothing failed before them. On
        /// success it goes to the next order on Shipments. From the last order, or with no order
        /// selected, it checks all orders and advances.
        /// </summary>
        private void btnDetailNext_Click(object sender, EventArgs e)
        {
            pOrder.CustProBill = txtStickyPro.Text;
            // The dangerous goods reminder appears once per form load and does not block.
            if (this.chkDangerYes.Checked && !DangerAlreadyShown)
            {
                DangerAlreadyShown = true;
                MessageBox.Show("Do you have all labels and documents for this dangerous goods shipment?", "Dangerous Goods", MessageBoxButtons.OK,
                         MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            }
            // Neither box checked is stored as Invalid, meaning unanswered.
            if (this.chkDangerYes.Checked == false && this.chkDangerNo.Checked == false)
            {
                pOrder.DangerGoods = DangerType.Invalid;
            }
            else
            {
                pOrder.DangerGoods = this.chkDangerYes.Checked ? DangerType.Yes : DangerType.No;
            }

            if (this.chkPalletSealedYes.Checked == false && this.chkPalletSealedNo.Checked == false)
            {
                pOrder.IsPalletSealed = DangerType.Invalid;
            }
            else
            {
                pOrder.IsPalletSealed = this.chkPalletSealedYes.Checked ? DangerType.Yes : DangerType.No;
            }
            bool ret = true;

            // The entry fields are parsed into a scratch line and compared with lastDetailInfo;
            // answering No keeps the driver on the page.
            DetailInfo newInfo = new DetailInfo();
            SaveDetailInfo(newInfo);
            if (DetailDiff(newInfo))
            {
                if (MessageBox.Show("One or more detail items have been changed.\nAre you sure you want to exit without saving?",
                        "Detail Info Changed", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    ret = false;
                }
            }

            if (pOrder.ReqDangerous && pOrder.DangerGoods == DangerType.Invalid)
            {
                MessageBox.Show("Please select yes or no for dangerous goods",
                        "Dangerous Goods", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                ret = false;
            }
            if (pOrder.ReqPalletSealed && pOrder.IsPalletSealed == DangerType.Invalid)
            {
                MessageBox.Show("Please select yes or no for pallet sealed",
                        "Pallet Sealed?", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                ret = false;
            }
            // pOrder.Weight here is the detail total from the last CalcDetailSum, not a separately
            // entered weight.
            if (pOrder.ToBeWeighed && pOrder.Weight == 0)
            {
                MessageBox.Show("You must provide a weight for this order", "Invalid Weight", MessageBoxButtons.OK, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1);
                ret = false;
            }

            // The cube dialog opens only when every check above passed and the order needs a cube
            // but has no volume.
            if (ret && pOrder.ReqCube && pOrder.Volume == 0.0 && !pOrder.CubeOnBill)
            {
                using (frmCubeAdv f = new frmCubeAdv())
                {
                    f.pOrder = pOrder;
                    if (f.ShowDialog() == DialogResult.Cancel)
                    {
                        ret = false;
                    }
                }
            }
            if (ret)
            {
                if (pOrder.ReqReturn && returns.CountByOrder(pOrder.OrderNo) == 0)
                {
                    using (frmReturns f = new frmReturns())
                    {
                        f.OrderLevel = true;
                        f.txtOrderNo.Text = pOrder.OrderNo;
                        if (Consolidated)
                        {
                            f.consStops = consStops;
                        }
                        else
                        {
                            f.StopId = StopId;
                        }
                        f.returns = returns;
                        if (f.ShowDialog() == DialogResult.Cancel)
                        {
                            ret = false;
                        }
                    }
                }
            }
            if (ret)
            {
                if (lstOrders.SelectedIndices.Count > 0)
                {
                    int ndx = lstOrders.SelectedIndices[0];
                    // Not the last order: select the next row, which loads it into pOrder, and go
                    // back to Shipments at index 1.
                    if (ndx < lstOrders.Items.Count - 1)
                    {
                        this.lstOrders.Items[ndx].Selected = false;
                        this.lstOrders.Items[ndx + 1].Selected = true;
                        tabControl.SelectedIndex = 1;
                        return;
                    }
                    else
                    {
                        // Last order: every order is checked for cube and returns before moving on
                        // to Summary.
                        if (CheckOrdersComplete())
                        {
                            NextTab(1);
                        }
                    }
                }
                else
                {
                    if (CheckOrdersComplete())
                    {
                        NextTab(1);
                    }
                }
            }
        }

        private void tabDetails_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Back on the first page closes the form with Cancel. If any orders exist, the stop is
        /// first saved without completing it, with the shipper address included.
        /// </summary>
        private void btnSFBack_Click(object sender, EventArgs e)
        {
            if (orders.Count > 0)
            {
                SaveStop(false, true);
            }
            NorleRio.Global.OkToPopup = true;
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Swallows every key so the incoming comment box cannot be typed into.
        /// </summary>
        private void lblComment_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Deletes the selected order after confirmation. The row and the order are removed at the
        /// same index because rows follow orders.
        /// </summary>
        private void menuItemDelete_Click(object sender, EventArgs e)
        {
            if (lstOrders.SelectedIndices.Count > 0)
            {
                int ndx = lstOrders.SelectedIndices[0];
                OrderInfo o = (OrderInfo)lstOrders.Items[ndx].Tag;
                // At least one order must remain, and orders from the server (non-zero HostId)
                // cannot be deleted.
                if (lstOrders.Items.Count <= 1)
                {
                    MessageBox.Show("Must have at least one BOL");
                    return;
                }
                if (o.HostId != 0)
                {
                    MessageBox.Show("Cannot delete this order\r\nOrder was server generated", "Delete Error");
                    return;
                }

                if (MessageBox.Show("Delete BOL " + o.OrderNo, "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    lstOrders.Items.RemoveAt(ndx);
                    orders.RemoveAt(ndx);
                    RefreshList();
                }
            }
        }

        /// <summary>
        /// Edits the selected order's bill items in the billable items dialog. On OK the dialog's
        /// list replaces the bill items of that order, or of every order when apply-to-all is
        /// checked. The checkbox state is kept for later adds.
        /// </summary>
        private void menuBillableItems_Click(object sender, EventArgs e)
        {
            if (lstOrders.SelectedIndices.Count > 0)
            {
                int ndx = lstOrders.SelectedIndices[0];
                OrderInfo o = (OrderInfo)orders[ndx];

                using (frmBillableItems f = new frmBillableItems())
                {
                    f.orderNo = o.OrderNo;
                    f.chkApplyToAll.Checked = btApplyToAll;
                    f.lstBillItems.Items.Clear();
                    foreach (BillInfo item in o.Bills)
                    {
                        ListViewItem li = new ListViewItem(item.Descr);
                        f.lstBillItems.Items.Add(li);
                    }
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        // With apply-to-all, every order gets its own new BillInfo objects built
                        // from the dialog's rows.
                        btApplyToAll = f.chkApplyToAll.Checked;
                        if (btApplyToAll)
                        {
                            for (int j = 0; j < orders.Count; j++)
                            {
                                OrderInfo o2;
                                o2 = (OrderInfo)orders[j];
                                o2.Bills.Clear();
                                foreach (ListViewItem item in f.lstBillItems.Items)
                                {
                                    BillInfo b = new BillInfo();
                                    b.Descr = item.Text;
                                    o2.Bills.Add(b);
                                }
                            }
                        }
                        else
                        {
                            o.Bills.Clear();
                            foreach (ListViewItem item in f.lstBillItems.Items)
                            {
                                BillInfo b = new BillInfo();
                                b.Descr = item.Text;
                                o.Bills.Add(b);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the shipments and summary menus; the menu's parent tells which list holds the
        /// selection. Both lists follow orders, so the index picks the order whose number is passed
        /// to the details dialog with this stop id.
        /// </summary>
        private void menuOrderDetail_Click(object sender, EventArgs e)
        {
            ListView lv;
            if (((MenuItem)sender).Parent == contextMenuComment)
            {
                lv = lstSummary;
            }
            else
            {
                lv = lstOrders;
            }

            if (lv.Items.Count > 0)
            {
                if (lv.SelectedIndices.Count > 0)
                {
                    int ndx;
                    ndx = lv.SelectedIndices[0];
                    OrderInfo o = (OrderInfo)orders[ndx];
                    using (frmDetails f = new frmDetails())
                    {
                        f.OrderNum = o.OrderNo;
                        f.stopId = StopId;
                        f.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Most text entries share this handler, which passes each key press to Global.AutoUpper.
        /// </summary>
        private void txtSFAccount_KeyPress(object sender, KeyPressEventArgs e)
        {
            Global.AutoUpper(e);
        }

        /// <summary>
        /// Saves the current widths first so the column editor starts from them, then reloads the
        /// edited layout and redraws the shipments list.
        /// </summary>
        private void mnuEditShipmentColumns_Click(object sender, EventArgs e)
        {
            ListViewColumn.Update(PICKUPVIEW, listViewColumnsOrders, lstOrders);
            using (frmColumns f = new frmColumns())
            {
                f.ListViewName = PICKUPVIEW;
                f.ShowDialog();
            }
            listViewColumnsOrders = ListViewColumn.Load(PICKUPVIEW, lstOrders);
            RefreshList();
        }

        /// <summary>
        /// Same flow for the summary list, which is redrawn through DispSummary so the damage and
        /// trailer columns are re-evaluated.
        /// </summary>
        private void mnuEditSummaryColumns_Click(object sender, EventArgs e)
        {
            ListViewColumn.Update(PICKUPSUMMVIEW, listViewColumnsSummary, lstSummary);
            using (frmColumns f = new frmColumns())
            {
                f.ListViewName = PICKUPSUMMVIEW;
                f.ShowDialog();
            }
            listViewColumnsSummary = ListViewColumn.Load(PICKUPSUMMVIEW, lstSummary);
            DispSummary();
        }

        /// <summary>
        /// Opens the returns dialog for the selected order. The dialog is bound to the shared
        /// returns and to either the consolidated stop list or the single stop.
        /// </summary>
        private void mnuReturnsPerOrder_Click(object sender, EventArgs e)
        {
            if (lstOrders.SelectedIndices.Count > 0)
            {
                int ndx = lstOrders.SelectedIndices[0];
                OrderInfo o = (OrderInfo)orders[ndx];
                using (frmReturns f = new frmReturns())
                {
                    f.OrderLevel = true;
                    f.txtOrderNo.Text = o.OrderNo;
                    if (Consolidated)
                    {
                        f.consStops = consStops;
                    }
                    else
                    {
                        f.StopId = StopId;
                    }
                    f.returns = returns;
                    if (f.ShowDialog() != DialogResult.Cancel)
                    {
                        NextTab(0);
                    }
                }
            }
            else
            {
                MessageBox.Show("Please select a PRO Bill from the list", "PRO Bill not selected");
            }
        }

        /// <summary>
        /// Once the cube dialog is accepted, the Shipment Details Next logic runs, so the page
        /// validates and advances as if Next were pressed.
        /// </summary>
        private void btnCube_Click(object sender, EventArgs e)
        {
            using (frmCubeAdv f = new frmCubeAdv())
            {
                f.pOrder = pOrder;
                if (f.ShowDialog() != DialogResult.Cancel)
                {
                    btnDetailNext_Click(null, null);
                }
            }
        }

        private void menuEditDetailColumns_Click(object sender, EventArgs e)
        {
            ListViewColumn.Update(PICKUPDETAILSVIEW, listViewColumnsDetails, lstDetails);
            using (frmColumns f = new frmColumns())
            {
                f.ListViewName = PICKUPDETAILSVIEW;
                f.ShowDialog();
            }
            listViewColumnsDetails = ListViewColumn.Load(PICKUPDETAILSVIEW, lstDetails);
            FillDetailView();
        }

        /// <summary>
        /// Copies the seven compared fields into lastDetailInfo; temperature, misc values and host
        /// id are not part of the snapshot.
        /// </summary>
        private void CopyDetailInfo(DetailInfo dinfo)
        {
            this.lastDetailInfo.Pallet = dinfo.Pallet;
            this.lastDetailInfo.PalletFloor = dinfo.PalletFloor;
            this.lastDetailInfo.Pieces = dinfo.Pieces;
            this.lastDetailInfo.PieceType = dinfo.PieceType;
            this.lastDetailInfo.Weight = dinfo.Weight;
            this.lastDetailInfo.WeightType = dinfo.WeightType;
            this.lastDetailInfo.Commodity = dinfo.Commodity;
        }

        /// <summary>
        /// True when any of the seven snapshot fields differs. Text compares exactly, so "KG"
        /// against "kg" counts as a change, and numbers compare as parsed values, so "12" and
        /// "12.0" match.
        /// </summary>
        private bool DetailDiff(DetailInfo dinfo)
        {
            bool ret = false;
            if (this.lastDetailInfo.Pallet != dinfo.Pallet) ret = true;
            if (this.lastDetailInfo.PalletFloor != dinfo.PalletFloor) ret = true;
            if (this.lastDetailInfo.Pieces != dinfo.Pieces) ret = true;
            if (this.lastDetailInfo.PieceType != dinfo.PieceType) ret = true;
            if (this.lastDetailInfo.Weight != dinfo.Weight) ret = true;
            if (this.lastDetailInfo.WeightType != dinfo.WeightType) ret = true;
            if (this.lastDetailInfo.Commodity != dinfo.Commodity) ret = true;
            return (ret);
        }

        /// <summary>
        /// Loads the selected detail line into the entry fields, with floor to two decimals and
        /// weight to one, and takes the snapshot that DetailDiff compares against.
        /// </summary>
        private void lstDetails_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstDetails.SelectedIndices.Count > 0)
            {
                int ndx = this.lstDetails.SelectedIndices[0];
                DetailInfo dinfo = (DetailInfo)lstDetails.Items[ndx].Tag;
                this.txtPallet.Text = dinfo.Pallet.ToString();
                this.txtPalletFloor.Text = dinfo.PalletFloor.ToString("####0.00");
                this.txtPiece.Text = dinfo.Pieces.ToString();
                this.cboPieceType.Text = dinfo.PieceType;
                this.txtWeight.Text = dinfo.Weight.ToString("#####0.0");
                this.cboUnits.Text = dinfo.WeightType;
                this.cboCommodity.Text = dinfo.Commodity;
                CopyDetailInfo(dinfo);
            }
        }

        /// <summary>
        /// Makes the dangerous goods pair act as one choice; clicking a box that is already checked
        /// leaves it checked.
        /// </summary>
        private void chkDangerYes_Click_1(object sender, EventArgs e)
        {
            CheckBox ctl = (CheckBox)sender;
            if (sender == chkDangerYes)
            {
                this.chkDangerYes.Checked = true;
                this.chkDangerNo.Checked = false;
            }
            else
            {
                this.chkDangerNo.Checked = true;
                this.chkDangerYes.Checked = false;
            }
        }

        private void chkPalletSealedYes_Click(object sender, EventArgs e)
        {
            CheckBox ctl = (CheckBox)sender;
            if (sender == chkPalletSealedYes)
            {
                this.chkPalletSealedYes.Checked = true;
                this.chkPalletSealedNo.Checked = false;
            }
            else
            {
                this.chkPalletSealedNo.Checked = true;
                this.chkPalletSealedYes.Checked = false;
            }
        }

        /// <summary>
        /// Parses the entry fields into a detail line; piece type and weight unit are cut to 9
        /// characters.
        /// </summary>
        private void SaveDetailInfo(DetailInfo dinfo)
        {
            dinfo.Commodity = this.cboCommodity.Text;
            dinfo.Pallet = NorleRio.Global.atoi(this.txtPallet.Text);
            dinfo.PalletFloor = NorleRio.Global.atod(this.txtPalletFloor.Text);
            dinfo.Pieces = NorleRio.Global.atoi(this.txtPiece.Text);
            dinfo.PieceType = NorleRio.Global.MaxLength(this.cboPieceType.Text, 9);
            dinfo.Weight = NorleRio.Global.atod(this.txtWeight.Text);
            dinfo.WeightType = NorleRio.Global.MaxLength(this.cboUnits.Text, 9);
        }

        /// <summary>
        /// Saves the entry fields into a detail line. With weight validation on, a zero weight is
        /// refused. Afterwards the snapshot is updated, totals are recomputed, the list is rebuilt
        /// (which drops the selection) and the fields are emptied.
        /// </summary>
        private void btnSaveDetail_Click(object sender, EventArgs e)
        {
            DetailInfo dinfo;
            if (NorleRio.Global.atod(txtWeight.Text) == 0 && ProvisionSettings.Default.ValidatePickupWeight)
            {
                MessageBox.Show("Detail weight is mandatory.",
                                        "Invalid Weight", MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                        MessageBoxDefaultButton.Button1);
                return;
            }
            // A selected row is edited in place through its Tag; with no selection a new line is
            // appended to the current order.
            if (lstDetails.SelectedIndices.Count > 0)
            {
                int ndx = lstDetails.SelectedIndices[0];
                dinfo = (DetailInfo)lstDetails.Items[ndx].Tag;
            }
            else
            {
                dinfo = new DetailInfo();
                this.pOrder.Details.Add(dinfo);
            }
            this.SaveDetailInfo(dinfo);
            this.CopyDetailInfo(dinfo);
            this.CalcDetailSum(this.pOrder);
            this.FillDetailView();
            this.ClearDetail();
        }

        /// <summary>
        /// Rebuilding the list drops the selection and clearing the fields resets the snapshot, so
        /// the next Save appends a new line.
        /// </summary>
        private void menuNewDetails_Click(object sender, EventArgs e)
        {
            FillDetailView();
            ClearDetail();
        }
        /// <summary>
        /// Deletes the selected detail line after confirmation and redraws the list; lines from the
        /// server (non-zero HostId) cannot be deleted.
        /// </summary>
        private void menuDeleteDetails_Click(object sender, EventArgs e)
        {
            if (lstDetails.SelectedIndices.Count > 0)
            {
                int ndx = lstDetails.SelectedIndices[0];
                DetailInfo d = (DetailInfo)lstDetails.Items[ndx].Tag;
                if (d.HostId != 0)
                {
                    MessageBox.Show("Cannot delete this item\r\nItem was server generated", "Delete Error");
                    return;
                }
                if (MessageBox.Show(string.Format("Delete {0} piece detail commodity {1}?", d.Pieces, d.Commodity), "Confirm",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    pOrder.Details.Remove(d);
                    FillDetailView();
                }
            }
        }

        /// <summary>
        /// The sticky pro dialog edits the comma-separated list, which replaces the field only on
        /// OK.
        /// </summary>
        private void btnAddSticky_Click(object sender, EventArgs e)
        {
            using (frmStickyPro f = new frmStickyPro())
            {
                f.Stickys = txtStickyPro.Text;
                if (f.ShowDialog() == DialogResult.OK)
                {
                    txtStickyPro.Text = f.Stickys;
                }
            }
        }

        private void tabDetails_Paint(object sender, PaintEventArgs e)
        {
        }
    }
}
