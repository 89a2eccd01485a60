/*
 * Gathers the app's fixed names and numbers in one class with no methods: log folders and files,
 * content types and extensions, UI sizes, notification keys and ids, image file names, remote
 * folder names and configuration file names. Most members are const, so each value is copied into
 * every calling assembly at compile time, and changing one means rebuilding those callers. A few
 * members are static fields or properties instead. Each holds one shared value for the whole
 * process, can be reassigned at run time, and every reader then sees the latest assignment.
 */
namespace ObvaVex.Commissioning.Mobile
{
    /// <summary>
    /// This class contains all constants used in the app.
    /// </summary>
    public class Constants
    {
        #region LOGGING

        /// <summary>
        /// The three folder names carry no path separator or extension, unlike the file names below
        /// them, which include their extensions.
        /// </summary>
        public const string FOLDER_LOG_INFOS = "LogInfos";
        public const string FOLDER_CRASH_LOGS = "CrashLogsQueue";
        public const string FOLDER_NAV_LOGS = "NavigationLogs";
        public const string LOG_EXPORT_DEFAULT_FILE_PREFIX = "DataExport";
        public const string LOGFILE_INFO = "logInfos.nfo";
        public const string LOGFILE_NAV_HISTORY = "nav-history.txt";
        public const string LOG_DB_NAME = "logCache.db";

        #endregion

        public const string PDF_CONTENT_TYPE = "application/pdf";

        /// <summary>
        /// Unlike XLSX_EXTENSION and CSV_EXTENSION below, this value includes the leading dot, so
        /// "name" + MANUALS_EXTENSION gives "name.pdf", while the other two need a dot added, as in
        /// "name" + "." + "csv".
        /// </summary>
        public const string MANUALS_EXTENSION = ".pdf";

        public const string XLSX_EXTENSION = "xlsx";

        public const string CSV_EXTENSION = "csv";

        public const int CURRENT_EULA_VERSION = 1;

        public const int TIMEOUT_INTERNET_CONNECTION_CHECK_IN_SEC = 1000;

        public const int PRESET_GRAPH_LIMIT = 7;

        #region UI

        public const string CLOUD_CACHE_ZIP = "CloudCache.zip";

        public const double CONNECTION_TITLE_BAR_HEIGHT = 40;

        public const double ARMILLA_LOGIN_BUTTON_HEIGHT = 50;

        public const double BOTTOM_NAVIGATION_IMG_SIZE = 18;

        public const double BOTTOM_NAVIGATION_TEXT_FONT_SIZE = 9;

        public const double BOTTOM_NAVIGATION_BAR_HEIGHT = 50;

        /// <summary>
        /// The iOS context menu values are floats rather than the doubles used above, so they fit
        /// single-precision parameters without a cast; the opacity .23f lies within 0 to 1.
        /// </summary>
        public const float IOS_CONTEXT_MENU_CELL_HEIGHT = 44;

        public const float IOS_CONTEXT_MENU_CORNER_RADIUS = 15;

        public const float IOS_CONTEXT_MENU_SHADOW_RADIUS = 4;

        public const float IOS_CONTEXT_MENU_SHADOW_OPACITY = .23f;

        public const string IOS_CONTEXT_MENU_CELL_IDENTIFIER = "TableCell";

        /// <summary>
        /// Unlike the constants around it, H is a static auto-property with a setter, so it starts
        /// at 1000 and any code may overwrite it for the whole process.
        /// </summary>
        public static int H { get; set; } = 1000;

        /// <summary>
        /// W works the same way, starting at 2000; the two are independent, so setting one leaves
        /// the other unchanged.
        /// </summary>
        public static int W { get; set; } = 2000;
        #endregion

        #region Notification

        /// <summary>
        /// Each of these three key strings is spelled exactly like its member name.
        /// </summary>
        public const string NotificationActionKey = "NotificationActionKey";

        public const string NotificationLandingPageKey = "NotificationLandingPageKey";

        public const string NotificationIDKey = "NotificationIDKey";

        /// <summary>
        /// The two ids, 2001 and 3001, are distinct ints; a new id needs its own value so it can be
        /// told apart from these.
        /// </summary>
        public const int ContentUpdateAvailableNotificationID = 2001;

        public const int NewsFeedNotificationID = 3001;
        #endregion

        #region Images

        /// <summary>
        /// REMOTE_LOGO is a static field typed object rather than a const string, so it can be
        /// reassigned at run time to any object, and readers that need a string must cast it;
        /// (string)REMOTE_LOGO gives "remote_logo.png" until it is reassigned.
        /// </summary>
        public static object REMOTE_LOGO = "remote_logo.png";

        /// <summary>
        /// This is a suffix with no extension, not a complete file name.
        /// </summary>
        public const string DISABLED = "_disabled";

        public const string DROPBOX_ICON = "ic_dropbox.png";

        public const string GOOGLE_DRIVE_ICON = "ic_google_drive.png";

        public const string ONE_DRIVE_ICON = "ic_one_drive.png";

        public const string TOOLBAR_MENU_ICON = "ic_toolbar_menu.png";

        public const string TOOLBAR_ALARMS_ICON = "ic_toolbar_alarms.png";

        public const string TOOLBAR_ALERT_ICON = "ic_toolbar_alert.png";

        public const string TOOLBAR_APPLY_ICON = "ic_toolbar_apply.png";

        public const string TOOLBAR_APPLY_CHANGES_ICON = "ic_toolbar_apply_changes.png";

        public const string TOOLBAR_SAVE_ICON = "ic_toolbar_save.png";

        public const string TOOLBAR_SEND_ICON = "ic_toolbar_send.png";

        public const string TOOLBAR_FULLSCREEN_ICON = "ic_toolbar_fullscreen.png";

        public const string NAV_MENU_ICON = "ic_nav_menu.png";

        public const string NAV_DISCONNECT_ICON = "ic_nav_disconnect.png";

        public const string MENU_ALARMS_ICON = "ic_menu_bell.png";

        public const string MENU_CLONE_ICON = "ic_menu_clone.png";

        public const string MENU_CONFIGURATIONS_ICON = "ic_menu_configuration.png";

        public const string MENU_CONNECT_ICON = "ic_menu_connect.png";

        public const string MENU_DISCONNECT_ICON = "ic_menu_disconnect.png";

        public const string MENU_DOCUMENTS_ICON = "ic_menu_documents.png";

        public const string MENU_HOME_ICON = "ic_menu_home.png";

        public const string MENU_INFO_ICON = "ic_menu_info.png";

        public const string MENU_LIST_ICON = "ic_menu_list.png";

        public const string MENU_SETTINGS_ICON = "ic_menu_settings.png";

        public const string MENU_CONTENT_ICON = "ic_menu_content.png";

        public const string MENU_DATA_ICON = "ic_menu_data.png";

        public const string MENU_SHARE_ICON = "ic_menu_share.png";

        public const string MENU_NEWS_ICON = "ic_menu_news.png";

        /// <summary>
        /// Like DEVICE_PLACEHOLDER below, this is a name with no extension, unlike the full .png
        /// names around it.
        /// </summary>
        public const string NAVIGATION_ICON_PREFIX = "navigation_icon";

        public const string SEARCH_ICON = "ic_search.png";

        public const string ACTION_MENU_ICON = "ic_action_menu.png";

        public const string TAB_ALARMS_ACTIVE_ICON = "ic_tab_alarms_live.png";

        public const string TAB_ALARMS_HISTORY_ICON = "ic_tab_alarms_history.png";

        public const string TAB_CONFIGURATION_USER_ICON = "ic_tab_conf_user.png";

        public const string TAB_CONFIGURATION_CLONE_ICON = "ic_tab_conf_clone.png";

        public const string TAB_CONFIGURATION_FACTORY_ICON = "ic_tab_conf_factory.png";

        /// <summary>
        /// Five signal icons, numbered 0 to 4, give one name per level, and the names differ only
        /// in their digit.
        /// </summary>
        public const string SIGNAL_STRENGTH_0 = "ic_signal_0.png";

        public const string SIGNAL_STRENGTH_1 = "ic_signal_1.png";

        public const string SIGNAL_STRENGTH_2 = "ic_signal_2.png";

        public const string SIGNAL_STRENGTH_3 = "ic_signal_3.png";

        public const string SIGNAL_STRENGTH_4 = "ic_signal_4.png";

        public const string STATE_ERROR = "ic_state_error.png";

        public const string STATE_SUCCESS = "ic_state_success.png";

        public const string STATE_UPDATE = "ic_state_update.png";

        public const string BOTTOMBAR_NFC = "ic_bottombar_nfc.png";

        public const string BOTTOMBAR_BLE = "ic_bottombar_ble.png";

        public const string BOTTOMBAR_WIFI = "ic_bottombar_wifi.png";

        public const string BOTTOMBAR_REMOTE = "ic_bottombar_remote.png";

        public const string BOTTOMBAR_DEVICE = "ic_bottombar_device.png";

        public const string BOTTOMBAR_CONTROLLER = "ic_bottombar_controller.png";

        public const string CONFIGURATION_LIST_FOLDER_ICON = "ic_folder.png";

        public const string CONFIGURATION_LIST_FILE_ICON = "ic_configuration.png";

        public const string CONFIGURATION_LIST_BACK_FOLDER_ICON = "ic_parent_folder.png";

        public const string REMOTE_TENANT = "ic_remote_tenant_blue.png";

        public const string REMOTE_USERNAME = "ic_remote_username_blue.png";

        public const string REMOTE_PASSWORD = "ic_remote_password_blue.png";

        public const string ARMILLA_LOGO = "armilla_logo.png";

        public const string ICON = "app_icon.png";

        public const string DEVICE_PLACEHOLDER = "ic_device_placeholder";

        public const string CALENDAR_ICON = "ic_calendar.png";

        public const string EXPAND_MORE_ICON = "ic_expand_more.png";

        public const string EXPAND_LESS_ICON = "ic_expand_less.png";

        public const string EDIT_ENABLED_ICON = "ic_edit.png";

        public const string PAUSE_ICON = "ic_pause.png";

        public const string PLAY_ICON = "ic_play.png";

        public const string INTERVAL_ICON = "ic_interval.png";

        public const string BOTTOMBAR_DATA_LIVE_ICON = "ic_tab_data_live.png";

        public const string BOTTOMBAR_DATA_LOG_ICON = "ic_tab_data_log.png";

        public const string BOTTOMBAR_DATA_EVENT_ICON = "ic_tab_data_event.png";

        public const string EDIT_PRESET_ICON = "ic_preset.png";

        public const string FULLSCREEN_OUT_ICON = "ic_fullscreen_out.png";

        public const string CLOSE_ICON = "ic_close.png";

        public const string OFFLINE_ICON = "ic_offline.png";
        #endregion

        #region S3-Folder
        /// <summary>
        /// These remote folder names use lowercase words joined by hyphens, unlike the local log
        /// folder names at the top.
        /// </summary>
        public const string S3_FOLDER_CRASH_LOGS = "crash-logs";

        public const string S3_FOLDER_DEV_SYS_ERRS = "device-system-errors";

        public const string S3_FOLDER_DIAGNOSTIC_LOGS = "diagnostic-logs";
        #endregion

        #region Configuration-Files

        /// <summary>
        /// The two ini file names are static string fields, not const, so callers read them at run
        /// time instead of having them copied in at compile time, and any code can reassign them
        /// for every later reader.
        /// </summary>
        public static string DATA_INI_FILE_NAME = "data.ini";

        public static string DESCR_INI_FILE_NAME = "descr.ini";

        #endregion
    }
}
