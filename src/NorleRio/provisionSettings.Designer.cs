using System;
using NorleRio;

namespace NorleRio
{
    // Local wrapper for a specific Provisioning Settings file.
    // This is implemented as per the "Singleton" sample on MSDN.
    // http://msdn.microsoft.com/architecture/patterns/default.aspx?pull=/library/en-us/dnpatterns/html/ImpSingletonCs.asp
    internal class ProvisionSettings : BaseAppSettings
    {
        public static ProvisionSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        public ProvisionSettings()
        {
        }

        public ProvisionSettings(string path)
            : base(path)
        {
        }

        public int PrimaryPortNumber
        {
            get
            {
                return GetKeyDefault("PrimaryPortNumber", 0);
            }
            set
            {
                this.ChangeKey("PrimaryPortNumber", value);
            }
        }
        public string PrimaryDataServer
        {
            get
            {
                return GetKeyDefault("PrimaryDataServer", "data.fleetserver.example");
            }
            set
            {
                this.ChangeKey("PrimaryDataServer", value);
            }
        }
        public double UnplanDistance
        {
            get
            {
                return GetKeyDefault("UnplanDistance", 0.2);
            }
            set
            {
                this.ChangeKey("UnplanDistance", value);
            }
        }
        public double UnplanMinutes
        {
            get
            {
                return GetKeyDefault("UnplanMinutes", 5.0);
            }
            set
            {
                this.ChangeKey("UnplanMinutes", value);
            }
        }
        public string RingTone
        {
            get
            {
                return GetKeyDefault("RingTone", @"\windows\alarm1.wav");
            }
            set
            {
                this.ChangeKey("RingTone", value);
            }
        }
        public int GPSInterval
        {
            get
            {
                return GetKeyDefault("GPSInterval", 10);
            }
            set
            {
                this.ChangeKey("GPSInterval", value);
            }
        }

        public double DeclReqApproval
        {
            get
            {
                return GetKeyDefault("DeclReqApproval", 0.0);
            }
            set
            {
                this.ChangeKey("DeclReqApproval", value);
            }
        }

        public bool DeleteOnLogin
        {
            get
            {
                return GetKeyDefault("DeleteOnLogin", false);
            }
        }

        public int DeleteDays
        {
            get
            {
                return GetKeyDefault("DeleteDays", 1);
            }
        }

        public bool DeleteOnNewRoute
        {
            get
            {
                return GetKeyDefault("DeleteOnNewRoute", true);
            }
        }
        public bool ShipmentLevelDelivery
        {
            get
            {
                return GetKeyDefault("ShipmentLevelDelivery", true);
            }
        }

        public bool ValidatePickupWeight
        {
            get
            {
                return GetKeyDefault("ValidatePickupWeight", true);
            }
        }

        public bool ValidatePickupCube
        {
            get
            {
                return GetKeyDefault("ValidatePickupCube", false);
            }
        }
    
        public bool RouteChangeNotification
        {
            get
            {
                return GetKeyDefault("RouteChangeNotification", false);
            }
        }

        public bool DriverSummary
        {
            get
            {
                return GetKeyDefault("DriverSummary", false);
            }
        }
        public int JPEGQuality
        {
            get
            {
                return GetKeyDefault("JPEGQuality", 40);
            }
        }

        public string ImageSize
        {
            get
            {
                return GetKeyDefault("ImageSize", "Full");
            }
        }

        public bool ImageCapture
        {
            get
            {
                return GetKeyDefault("ImageCapture", true);
            }
        }

        public int GPSPollRate
        {
            get
            {
                return GetKeyDefault("GPSPollRate", 60);
            }
        }

        public int AlarmRuntime
        {
            get
            {
                return GetKeyDefault("AlarmRuntime", 0);
            }
        }

        public String DisplayedWeight
        {
            get
            {
                return GetKeyDefault("DisplayedWeight", "lb");
            }
        }
        
        public bool ButtonEnrouteVisible
        {
            get
            {
                return GetKeyDefault("ButtonEnrouteVisible", false);
            }
        }

        public bool DriverLogin
        {
            get
            {
                return GetKeyDefault("DriverLogin", false);
            }
        }

        public bool DriverSameAsRoute
        {
            get
            {
                return GetKeyDefault("DriverSameAsRoute", false);
            }
        }
     
        public bool TheBeerStore
        {
            get
            {
                return GetKeyDefault("TheBeerStore", false);
            }
        }

        public bool DeliverableOption
        {
            get
            {
                return GetKeyDefault("DeliverableOption", false);
            }
        }

        public bool ECMTripData
        {
            get
            {
                return GetKeyDefault("ECMTripData", false);
            }
        }

        public int MessageDays
        {
            get
            {
                return GetKeyDefault("MessageDays", 6);
            }
        }

        public bool ShowReturnsTab
        {
            get
            {
                return GetKeyDefault("ShowReturnsTab", false);
            }
        }

        public bool BillableItems
        {
            get
            {
                return GetKeyDefault("BillableItems", false);
            }
        }

        public string DisplayTime1
        {
            get
            {
                return GetKeyDefault("DisplayTime1", "A");
            }
            set
            {
                this.ChangeKey("DisplayTime1", value);
            }
        }

        public string DisplayTime2
        {
            get
            {
                return GetKeyDefault("DisplayTime2", "D");
            }
            set
            {
                this.ChangeKey("DisplayTime2", value);
            }
        }

        public bool ValidateCityName
        {
            get
            {
                return GetKeyDefault("ValidateCityName", true);
            }
        }

        public bool ValidatePostalCode
        {
            get
            {
                return GetKeyDefault("ValidatePostalCode", false);
            }
        }

        public bool ValidateProvince
        {
            get
            {
                return GetKeyDefault("ValidateProvince", false);
            }
        }

        public bool ShowOrderDetailGrid
        {
            get { return GetKeyDefault("ShowOrderDetailGrid", true); }
        }

        public string ShowOrderDetail
        {
            get { return GetKeyDefault("ShowOrderDetail", ""); }
        }

        public int MaxOSDImages
        {
            get
            {
                return GetKeyDefault("MaxOSDImages", 2);
            }
        }

        public int GPSSampleDistance
        {
            get
            {
                return GetKeyDefault("GPSSampleDistance", 100);
            }
        }

        public int GPSAngle
        {
            get
            {
                return GetKeyDefault("GPSAngle", 35);
            }
        }

        public int GPSIdle
        {
            get
            {
                return GetKeyDefault("GPSIdle", 120);
            }
        }

        public bool SummaryDisplayMetric
        {
            get
            {
                return GetKeyDefault("SummaryDisplayMetric", true);
            }
        }

        public bool AutoCapsLock
        {
            get
            {
                return GetKeyDefault("AutoCapsLock", true);
            }
        }


        public int MinutesToHiLiteAppTime
        {
            get
            {
                return GetKeyDefault("MinutesToHiLiteAppTime", -1);
            }
        }

        public int AllowIncompleteLogOut
        {
            get
            {
                return GetKeyDefault("AllowIncompleteLogOut", 0);
            }
        }

        public bool ShowDeliveryOSD
        {
            get
            {
                return GetKeyDefault("ShowDeliveryOSD", false);
            }
        }

        public double NoConnectionCmdDelay
        {
            get
            {
                return GetKeyDefault("NoConnectionCmdDelay", 10.0);
            }
        }

        public bool EnablePanicButton
        {
            get
            {
                return GetKeyDefault("EnablePanicButton", false);
            }
        }

        public string PreTripInspection
        {
            get
            {
                return GetKeyDefault("PreTripInspection", String.Empty);
            }
            set
            {
                this.ChangeKey("PreTripInspection", value);
            }
        }

        public string PostTripInspection
        {
            get
            {
                return GetKeyDefault("PostTripInspection", String.Empty);
            }
            set
            {
                this.ChangeKey("PostTripInspection", value);
            }
        }

        public int BTRecoveryMin
        {
            get
            {
                return GetKeyDefault("BTRecoveryMin", 15);
            }
        }

        public int BTDiscoveryMin
        {
            get
            {
                return GetKeyDefault("BTDiscoveryMin", 0);
            }
        }

        public bool DeviceCradled
        {
            get
            {
                return GetKeyDefault("DeviceCradled", false);
            }
        }

        public string ScriptFolder
        {
            get
            {
                return GetKeyDefault("ScriptFolder", "\\program files\\solnelor");
            }
        }

        public string SOTICommand
        {
            get
            {
                return GetKeyDefault("SOTICommand", @"\Windows\Startup\CommLoader.exe -app -m");
            }
        }

        public bool OSDComments
        {
            get
            {
                return GetKeyDefault("OSDComments", false);
            }
        }

        public bool ShowOSDPieces
        {
            get
            {
                return GetKeyDefault("ShowOSDPieces", false);
            }
        }

        public bool ShowOSDProdCode
        {
            get
            {
                return GetKeyDefault("ShowOSDProdCode", false);
            }
        }

        public bool ShowSimplePickup
        {
            get
            {
                return GetKeyDefault("ShowSimplePickup", false);
            }
        }

        public double WaitLbsThreshold
        {
            get
            {
                string[] list;
                double rv = 0;

                string value = GetKeyDefault("NOTI_Waiting", "");
                list = value.Split(',');
                if (list.Length > 0)
                {
                    rv = Global.atod(list[0]);
                }
                return rv;
            }
        }

        public int WaitTimeMax
        {
            get
            {
                string[] list;
                int rv = 0;

                string value = GetKeyDefault("NOTI_Waiting", "");
                list = value.Split(',');
                if (list.Length > 1)
                {
                    rv = Global.atoi(list[1]);
                }
                return rv;
            }
        }

        public int WaitTimeMin
        {
            get
            {
                string[] list;
                int rv = 0;

                string value = GetKeyDefault("NOTI_Waiting", "");
                list = value.Split(',');
                if (list.Length > 2)
                {
                    rv = Global.atoi(list[2]);
                }
                return rv;
            }
        }
        public bool AutoRouteLogin
        {
            get { return GetKeyDefault("AutoRouteLogin", false); }
        }

        public int NoArrivalTimeout
        {
            get { return GetKeyDefault("NoArrivalTimeout", 0); }
        }

        public bool NotiUnplanned
        {
            get { return GetKeyDefault("NOTI_UNPLANNED", false); }
        }

        public bool RequireDriverArrival
        {
            get { return GetKeyDefault("RequireDriverArrival", false); }
        }

        public bool RequireDriverEnroute
        {
            get { return GetKeyDefault("RequireDriverEnroute", false); }
        }

        public bool AllowBarCodeScanMain
        {
            get { return GetKeyDefault("AllowBarCodeScanMain", false); }
        }

        public int GeoFenceTolerance
        {
            get { return GetKeyDefault("GeoFenceTolerance", 2); }
        }

        public bool ReturnsPerOrder
        {
            get { return GetKeyDefault("ReturnsPerOrder", false); }
        }
        public bool CubePerOrder
        {
            get { return GetKeyDefault("CubePerOrder", false); }
        }
        public bool SuppressUnplannedStops
        {
            get { return GetKeyDefault("SuppressUnplannedStops", false); }
        }
        public bool EnableConsolidateTab
        {
            get { return GetKeyDefault("EnableConsolidateTab", false); }
        }
        public bool ShowArrived
        {
            get { return GetKeyDefault("ShowArrived", true); }
        }
        public bool ShowAdvancedPickup
        {
            get { return GetKeyDefault("ShowAdvancedPickup", true); }
        }
        public bool HideDistanceFilter
        {
            get { return GetKeyDefault("HideDistanceFilter", false); }
        }
        public bool HideDeliveryTab
        {
            get { return GetKeyDefault("HideDeliveryTab", false); }
        }
        public bool HidePickupTab
        {
            get { return GetKeyDefault("HidePickupTab", false); }
        }
        public int DefaultManifestFilter
        {
            get { return GetKeyDefault("DefaultManifestFilter", 0); }
        }

        public bool SaveLoginResources
        {
            get { return GetKeyDefault("SaveLoginResources", true); }
        }

        public bool RequireCmtOnInCompStop
        {
            get { return GetKeyDefault("RequireCmtOnInCompStop", false); }
        }
        
        public bool RequireCompleteForEnd
        {
            get { return GetKeyDefault("RequireCompleteForEnd", false); }
        }

        public int NotiLastStopMin
        {
            get { return GetKeyDefault("NotiLastStopMin", 0); }
        }

        public string SiteSearchString
        {
            get { return GetKeyDefault("SiteSearchString", String.Empty); }
        }

        public bool NOTI_EnrouteToYard
        {
            get { return GetKeyDefault("NOTI_EnrouteToYard", false); }
        }

        public string NOTI_LastStopType
        {
            get { return GetKeyDefault("NOTI_LastStopType", String.Empty); }
        }

        public string OptionsPassword
        {
            get { return GetKeyDefault("OptionsPassword", "options-password-placeholder"); }
        }

        public string SetupPassword
        {
            get { return GetKeyDefault("SetupPassword", "secret"); }
        }

        private static ProvisionSettings defaultInstance =
            new ProvisionSettings(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\provision.config");
    }
}
