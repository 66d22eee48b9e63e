/*
 * Holds process-wide settings in mutable static fields of a struct, so every copy of the struct
 * shares one set of values and any assignment is seen everywhere. The numeric IDs start at zero
 * and the tokens start null until something sets them.
 */
namespace TalroFen
{

    public struct GConst
    {

        public static uint USER_ID = 0;
        public static uint ROLE_ID = 0;
        public static uint Default_City_Id = 0;
        public static string USER_TOKEN;


        public static string REQUEST_TOKEN;
        public static int COOKIE_EXPIRY_TIME = 3;
        public static string BASE_URL = "";
        /// <summary>
        /// Each of these string fields holds its own name as its value.
        /// </summary>
        public static string CLIENT_LIST = "CLIENT_LIST";
        public static string VAN_LIST = "VAN_LIST";
        public static bool Is_Online = false;
        public static string Current_Ver = "1.0";
        public static string USER_APPS = "USER_APPS";
        public static string USER_DETAIL = "USER_DETAIL";
        public static string USER_ROLES = "USER_ROLES";
        public static string USER_CITIES = "USER_CITIES";
        public static string USER_MENU = "USER_MENU";
        /// <summary>
        /// Fixed field lengths. The short forms are two or three characters shorter than the full
        /// ones: 11 against 9, and 11 against 8.
        /// </summary>
        public static int WEIGHT_LENGTH = 8;
        public static int CN_LENGTH = 11;
        public static int SHORT_CN_LENGTH = 9;
        public static int BAG_LENGTH = 11;
        public static int SHORT_BAG_LENGTH = 8;

        /// <summary>
        /// Each older length is one less than the matching current one: 10 against 11, 8 against 9,
        /// and 7 against 8.
        /// </summary>
        public static int OLD_CN_LENGTH = 10;
        public static int OLD_SHORT_CN_LENGTH = 8;
        public static int OLD_SHORT_BAG_LENGTH = 7;

        /// <summary>
        /// Five connection strings. All of them use a 120-second connect timeout except
        /// conStringDR, which allows 900.
        /// </summary>
        public static string conStringLocal = "server=dbserver.example;database=oms_db;uid=root;pwd=ROOT_PASSWORD_PLACEHOLDER;Port=3306;Allow User Variables=True;SslMode=none;Connection Timeout=120";
        public static string conStringOnline = "server=oms.example;database=oms_db;uid=app_user;pwd=APP_PASSWORD_PLACEHOLDER;Port=3306;Allow User Variables=True;SslMode=Required;Connection Timeout=120";
        public static string conStringDR = "server=203.0.113.10;database=oms_db;uid=svc_user;pwd=SVC_PASSWORD_PLACEHOLDER;Port=3306;Allow User Variables=True;SslMode=Required;Connection Timeout=900";
        public static string conStringBill = "server=billing.example;userid=root;password=ROOT_PASSWORD_PLACEHOLDER;database=admin_db; Max Pool Size=2000;AllowUserVariables=True;Connect Timeout=120";
        public static string conStringMIS = "server=mis.example;userid=svc_user;password=SVC_PASSWORD_PLACEHOLDER;database=billing_download_db; Max Pool Size=2000;AllowUserVariables=True;Connect Timeout=120";
    }
}
