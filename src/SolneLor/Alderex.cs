/*
 * Holds an order for a stop together with its cube, bill, item and detail rows, and moves them
 * between these objects and SQL tables through NorleRio.SqlStmt. Each new order takes a negative
 * index from a static counter shared by every instance. Save inserts the order row, reads back its
 * identity value, hands that id to MyImages.RenameOrder, and then inserts every child row with
 * that id as order_id. LoadItems reads item rows back, matching them on OrdNdx, so it finds rows
 * only once OrdNdx holds a database index.
 */
namespace SolneLor {
    using System;
    using System.Collections;
    using Franson.BlueTools;
    
    
    /// <summary>
    /// An order within a stop, with its measurements, ship-to address, damage (OSD) details and
    /// four lists of child rows.
    /// </summary>
    public class OrderInfo {
        
        /// <summary>
        /// Save never reads this field; the stop it writes comes from its stopId argument.
        /// </summary>
        public int StopId;
        
        /// <summary>
        /// Starts negative from the constructor, for example -1 for the first order and -2 for the
        /// second; LoadItems uses it as the order_id to match.
        /// </summary>
        public int OrdNdx;
        
        public string OrderNo;
        
        public double Weight;
        
        public double Volume;
        
        public int Pieces;
        
        public int Pallets;
        
        public double Footage;
        
        public string WeightUnit;
        
        public string SizeUnit;
        
        public double DeclValue;
        
        public string CustProBill;
        
        public string Account;
        
        public string Contact;
        
        public string Name;
        
        public string Address1;
        
        public string Address2;
        
        public string City;
        
        public string Prov;
        
        public string Postal;
        
        public string Phone;
        
        public string CommentX;
        
        public string Damage;
        
        public string OSDComment;
        
        public int OSDPieces;
        
        public string OSDProdCode;
        
        public int Skids;
        
        public int FloorSpace;
        
        public string Commodity;
        
        public string Mode;
        
        public string CommType;
        
        /// <summary>
        /// The constructor does not set this, so it starts false, and Save does not write it.
        /// </summary>
        public bool KgsUnit;
        
        public bool CubeOnBill;
        
        public bool ToBeWeighed;
        
        public bool ReqReturn;
        
        public bool ReqCube;
        
        public int HostId;
        
        /// <summary>
        /// Save stores true only for DangerType.Yes; Invalid, the starting value, and every other
        /// value store false.
        /// </summary>
        public DangerType IsPalletSealed;
        
        public bool ReqPalletSealed;
        
        public bool ReqDangerous;
        
        public double DetailSum;
        
        /// <summary>
        /// The four lists are untyped, and Save's foreach loops cast each element, so adding an
        /// object of the wrong class throws InvalidCastException during Save.
        /// </summary>
        public ArrayList Items;
        
        public ArrayList Cubes;
        
        public ArrayList Bills;
        
        public DangerType DangerGoods;
        
        public ArrayList Details;
        
        /// <summary>
        /// Shared by all instances and only ever decremented, so the handed-out indices never
        /// repeat while the process runs.
        /// </summary>
        private static int lastNewNdx;
        
        /// <summary>
        /// Every string starts empty and every number starts at zero, so Save never writes a null
        /// for these columns unless a caller assigns one. OrdNdx counts down below zero, so each
        /// order made on the handheld names its photos apart until Save gives it an id; orders
        /// read from the database overwrite it with their ndx.
        /// </summary>
        public OrderInfo() {
            // The counter is decremented before it is assigned, so no order ever gets zero here.
            this.OrdNdx = --lastNewNdx;
            this.ToBeWeighed = false;
            this.CubeOnBill = false;
            this.OrderNo = string.Empty;
            this.Weight = 0;
            this.Volume = 0;
            this.Pieces = 0;
            this.Pallets = 0;
            this.Footage = 0;
            // Whatever case the setting uses, the unit is kept lowercased.
            this.WeightUnit = NorleRio.ProvisionSettings.Default.DisplayedWeight.ToLower();
            this.SizeUnit = "in";
            this.DeclValue = 0;
            this.CustProBill = string.Empty;
            this.Account = string.Empty;
            this.Contact = string.Empty;
            this.Name = string.Empty;
            this.Address1 = string.Empty;
            this.Address2 = string.Empty;
            this.City = string.Empty;
            this.Prov = string.Empty;
            this.Postal = string.Empty;
            this.Phone = string.Empty;
            this.Damage = string.Empty;
            this.OSDComment = string.Empty;
            this.OSDPieces = 0;
            this.OSDProdCode = string.Empty;
            this.Skids = 0;
            this.Commodity = string.Empty;
            this.Mode = string.Empty;
            this.CommType = string.Empty;
            this.Items = new ArrayList();
            this.Cubes = new ArrayList();
            this.Bills = new ArrayList();
            this.Details = new ArrayList();
            // Invalid is the state before anyone answers, which Save stores as false.
            this.DangerGoods = DangerType.Invalid;
            this.ReqReturn = false;
            this.ReqCube = false;
            this.IsPalletSealed = DangerType.Invalid;
            this.ReqPalletSealed = false;
            this.ReqDangerous = false;
            this.DetailSum = 0;
            this.HostId = 0;
            this.CommentX = string.Empty;
        }
        
        /// <summary>
        /// Adds this order's item rows to Items, with the fields Save writes.
        /// </summary>
        public void LoadItems(NorleRio.SqlStmt stmt) {
            // OrdNdx fills the {0} placeholder, so an order that has not been loaded from the
            // database, whose index is still negative, gets no rows.
            stmt.Execute("SELECT * FROM items WHERE order_id = {0} ORDER BY ndx", this.OrdNdx);
            // Rows are appended without clearing Items first, so calling this twice adds every
            // item twice; ItemNo and ItmNdx are left at their defaults.
            while (stmt.Read()) {
                ItemInfo i = new ItemInfo();
                i.ItemType = stmt.fetch("item_type");
                i.ItemCode = stmt.fetch("item_code");
                i.Pieces = stmt.fetchInt("pieces");
                i.Damage = stmt.fetch("damage");
                i.Comment = stmt.fetch("comments");
                i.OSDPieces = stmt.fetchInt("osdpieces");
                i.OSDProdCode = stmt.fetch("osdprodcode");
                this.Items.Add(i);
            }
        }
        
        /// <summary>
        /// Writes this order as one row in orders, then its cube, bill, item and detail rows, all
        /// keyed to the new order id. The order row must go first because the child rows need its
        /// identity value. The stop comes from the stopId argument; the StopId field is not read
        /// here. Pallets, FloorSpace, DetailSum and OrdNdx are not written.
        /// </summary>
        public void Save(NorleRio.SqlStmt stmt, int stopId, ref bool anyDanger) {
            NorleRio.SqlHelper helper = new NorleRio.SqlHelper();
            // One helper is reused for every insert, so it is cleared before each row to drop the
            // columns of the row before.
            helper.Clear();
            helper.Add("order_num", this.OrderNo);
            helper.Add("custprosticky", this.CustProBill);
            helper.Add("size_uofm", this.SizeUnit);
            helper.Add("weight", this.Weight);
            helper.Add("volume", this.Volume);
            helper.Add("footage", this.Footage);
            helper.Add("pieces", this.Pieces);
            helper.Add("weight_uofm", this.WeightUnit);
            helper.Add("decl_value", this.DeclValue);
            helper.Add("st_code", this.Account);
            helper.Add("st_name", this.Name);
            helper.Add("st_contact", this.Contact);
            helper.Add("st_address1", this.Address1);
            helper.Add("st_address2", this.Address2);
            helper.Add("st_city", this.City);
            helper.Add("st_prov", this.Prov);
            helper.Add("st_postal", this.Postal);
            helper.Add("st_phone", this.Phone);
            helper.Add("commentx", this.CommentX);
            helper.Add("stop_id", stopId);
            helper.Add("osdprodcode", this.OSDProdCode);
            helper.Add("osdpieces", this.OSDPieces);
            helper.Add("osdcomment", this.OSDComment);
            helper.Add("damage", this.Damage);
            helper.Add("skids", this.Skids);
            helper.Add("commodity", this.Commodity);
            helper.Add("mode", this.Mode);
            helper.Add("commtype", this.CommType);
            // The flag is only ever set to true and never reset, so a caller that passes the same
            // variable to several orders learns whether any of them carries dangerous goods.
            if (this.DangerGoods == DangerType.Yes) {
                anyDanger = true;
            }
            helper.Add("danger", (this.DangerGoods == DangerType.Yes));
            helper.Add("cube_on_bill", this.CubeOnBill);
            helper.Add("tobeweighed", this.ToBeWeighed);
            helper.Add("ispalletsealed", this.IsPalletSealed == DangerType.Yes);
            helper.Add("host_id", this.HostId);
            helper.Add("reqreturn", this.ReqReturn);
            helper.Add("reqcube", this.ReqCube);
            helper.Add("reqdangerous", this.ReqDangerous);
            helper.Add("reqpalletsealed", this.ReqPalletSealed);
            // The order row must be inserted before the identity query, because the child rows
            // below need the id it produces.
            stmt.ExecuteNonQuery(helper.BuildInsert("INSERT INTO orders"));
            // @@IDENTITY gives the last identity value made on this connection, so nothing may
            // insert between this query and the order insert above.
            stmt.Execute("SELECT @@IDENTITY AS orderndx");
            stmt.Read();
            // The identity comes back as a decimal and is cast to int for the foreign key of every
            // child row.
            int id = (int)stmt.fetchDecimal("orderndx");
            // This receives the order while OrdNdx still holds its old negative value, together
            // with the new id. Save itself never updates OrdNdx.
            MyImages.RenameOrder(this, stopId, id);
            // Cube is stored exactly as held; nothing here computes it from Length, Width, Height
            // or Qty.
            foreach (CubeInfo c in this.Cubes) {
                helper.Clear();
                helper.Add("length", c.Length);
                helper.Add("width", c.Width);
                helper.Add("height", c.Height);
                helper.Add("qty", c.Qty);
                helper.Add("cube", c.Cube);
                helper.Add("order_id", id);
                stmt.ExecuteNonQuery(helper.BuildInsert("INSERT INTO cube"));
            }
            foreach (BillInfo b in this.Bills) {
                helper.Clear();
                helper.Add("descr", b.Descr);
                helper.Add("order_id", id);
                stmt.ExecuteNonQuery(helper.BuildInsert("INSERT INTO billitems"));
            }
            foreach (ItemInfo i in this.Items) {
                helper.Clear();
                helper.Add("item_type", i.ItemType);
                helper.Add("pieces", i.Pieces);
                helper.Add("damage", i.Damage);
                helper.Add("comments", i.Comment);
                helper.Add("item_code", i.ItemCode);
                helper.Add("osdpieces", i.OSDPieces);
                helper.Add("osdprodcode", i.OSDProdCode);
                helper.Add("order_id", id);
                stmt.ExecuteNonQuery(helper.BuildInsert("INSERT INTO items"));
            }
            // Each detail is written with the new id, not with its own OrderId field.
            foreach (DetailInfo d in this.Details) {
                helper.Clear();
                helper.Add("host_id", d.HostId);
                helper.Add("order_id", id);
                helper.Add("pallet", d.Pallet);
                helper.Add("pallet_floor", d.PalletFloor);
                helper.Add("pieces", d.Pieces);
                helper.Add("piece_type", d.PieceType);
                helper.Add("weight", d.Weight);
                helper.Add("weight_type", d.WeightType);
                helper.Add("temperature", d.Temperature);
                helper.Add("temp_type", d.TempType);
                helper.Add("misc", d.Misc);
                helper.Add("misc_type", d.MiscType);
                helper.Add("commodity", d.Commodity);
                stmt.ExecuteNonQuery(helper.BuildInsert("INSERT INTO details"));
            }
        }
    }
    
    /// <summary>
    /// One line of dimensions for an order. Save writes each one as a row in the cube table.
    /// </summary>
    public class CubeInfo {
        
        public int Qty;
        
        public double Length;
        
        public double Width;
        
        public double Height;
        
        public double Cube;
        
        public CubeInfo() {
            this.Qty = 0;
            this.Length = 0;
            this.Width = 0;
            this.Height = 0;
            this.Cube = 0;
        }
    }
    
    /// <summary>
    /// One free-text bill line, which Save writes to the billitems table.
    /// </summary>
    public class BillInfo {
        
        public string Descr;
        
        public BillInfo() {
            this.Descr = string.Empty;
        }
    }
    
    /// <summary>
    /// One item line for an order. LoadItems and Save move the same seven fields, but not ItemNo or
    /// ItmNdx.
    /// </summary>
    public class ItemInfo {
        
        public int ItemNo;
        
        public int ItmNdx;
        
        public string ItemType;
        
        public string ItemCode;
        
        public int Pieces;
        
        public string Damage;
        
        public string Comment;
        
        public int OSDPieces;
        
        public string OSDProdCode;
        
        /// <summary>
        /// ItemNo is not set here, so it starts at zero, the default for an int field.
        /// </summary>
        public ItemInfo() {
            this.Damage = string.Empty;
            this.Comment = string.Empty;
            this.ItmNdx = 0;
            this.ItemType = string.Empty;
            this.Pieces = 0;
            this.ItemCode = string.Empty;
            this.OSDPieces = 0;
            this.OSDProdCode = string.Empty;
        }
    }
    
    /// <summary>
    /// One pallet-level detail line with its quantities and the unit text for each. Save writes
    /// every field except OrderId.
    /// </summary>
    public class DetailInfo {
        
        public int HostId;
        
        public int OrderId;
        
        public int Pallet;
        
        public double PalletFloor;
        
        public int Pieces;
        
        public string PieceType;
        
        public double Weight;
        
        public string WeightType;
        
        public double Temperature;
        
        public string TempType;
        
        public double Misc;
        
        public string MiscType;
        
        public string Commodity;
        
        /// <summary>
        /// Zero values and empty strings mean Save never writes null for a new detail unless a
        /// caller assigns one.
        /// </summary>
        public DetailInfo() {
            this.HostId = 0;
            this.OrderId = 0;
            this.Pallet = 0;
            this.PalletFloor = 0;
            this.Pieces = 0;
            this.PieceType = string.Empty;
            this.Weight = 0;
            this.WeightType = string.Empty;
            this.Temperature = 0;
            this.TempType = string.Empty;
            this.Misc = 0;
            this.MiscType = string.Empty;
            this.Commodity = string.Empty;
        }
    }
}
