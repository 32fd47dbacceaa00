/// <summary>
/// ConstantData static class
/// </summary>
public static class ConstantData
{
    // Properties

    public static int CASINO_PORT;
    public static string CASINO_PATH = "http://api.example";
    /// <summary>
    /// Unlike the other base values, this is a complete address of a single XML file rather than a
    /// host to which paths are appended.
    /// </summary>
    public static string POKER_CONFIG_PATH = "https://config.example/files/configs/poker.xml";
    /// <summary>
    /// This base carries its port (8080) inside the string. The separate CASINO_PORT field has no
    /// initializer, so it stays 0 unless something assigns it.
    /// </summary>
    public static string POCKER_PATH = "http://game.example:8080";
    public static string POKER_FEED_PATH = string.Empty;

    //ALL CASINO API.

    // AUTH ///
    public static string CASINO_AUTH_FACEBOOK = "/api/v1/auth/facebook";
    public static string CASINO_AUTH_GUEST = "/api/v1/auth/guest";
    public static string CASINO_AUTH_TOKEN = "/api/v1/auth/gettoken";

    // USERS ///
    public static string CASINO_USERS_INFO = "/api/v1/users/{ID}/info";
    /// <summary>
    /// The literal "{ID}" token is not a numeric format index. Passing this string to string.Format
    /// would throw a FormatException, so the token has to be swapped by text replacement. Replacing
    /// it with "42" gives "/api/v1/users/42/stats".
    /// </summary>
    public static string CASINO_USERS_STATS = "/api/v1/users/{ID}/stats";
    public static string CASINO_USERS_ACHIEVEMENTS = "/api/v1/users/{ID}/achievements";
    public static string CASINO_USERS_GIFTS = "/api/v1/users/{ID}/gifts";

    public static string CASINO_USERS_PROFILE = "/api/v1/users/{ID}/profile";
    /// <summary>
    /// These three user routes and the ones after them carry no {ID} token, so no user id appears
    /// in their path.
    /// </summary>
    public static string CASINO_USERS_IGNORE = "/api/v1/users/ignore";
    public static string CASINO_USERS_FORGIVE = "/api/v1/users/forgive";
    public static string CASINO_USERS_IGNORED = "/api/v1/users/ignored";

    public static string CASINO_USERS_SETTINGS = "/api/v1/users/settings";
    public static string CASINO_USERS_FRIENDS = "/api/v1/users/friends";
    public static string CASINO_USERS_DETAILS = "/api/v1/users/details";
    public static string CASINO_USERS_COLLECT = "/api/v1/users/collect";
    public static string CASINO_USERS_FRIEND = "/api/v1/users/friend";
    public static string CASINO_USERS_INVITED = "/api/v1/users/invited";
    public static string CASINO_USERS_LIKED = "/api/v1/users/liked";
    public static string CASINO_USERS_UPDATE = "/api/v1/users/update";
    public static string CASINO_USERS_READ_EVENT = "/api/v1/users/read_event";
    /// <summary>
    /// These names lack the USERS part, but the routes still live under /api/v1/users/.
    /// </summary>
    public static string CASINO_BUDDIES = "/api/v1/users/buddies";
    public static string CASINO_REQUEST = "/api/v1/users/request";
    public static string CASINO_DELETE = "/api/v1/users/delete";
    public static string CASINO_ACCEPT = "/api/v1/users/accept";
    public static string CASINO_REFUSE = "/api/v1/users/refuse";
    public static string CASINO_BUDDIES_CHECK = "/api/v1/users/check";
    
    /// CLUBS //
    public static string CASINO_CLUBS_CREATE = "/api/v1/clubs/create";
    public static string CASINO_CLUBS_INFO = "/api/v1/clubs/{ID}/info";
    public static string CASINO_CLUBS_JOIN = "/api/v1/clubs/{ID}/join";
    public static string CASINO_CLUBS_LEAVE = "/api/v1/clubs/{ID}/leave";
    public static string CASINO_CLUBS_PEOPLE = "/api/v1/clubs/{ID}/people";
    /// <summary>
    /// This value ends with a slash, as do the achievement, gift, credit, casino and payment bases
    /// below. A segment appended to them must not start with "/", or the address gets a double
    /// slash.
    /// </summary>
    public static string CASINO_CLUBS = "/api/v1/clubs/";
    public static string CASINO_CLUBS_IMAGE = "/api/v1/clubs/images";
    
    //ADS//
    public static string CASINO_ADS_NEWS = "/api/v1/ads/news";
    public static string CASINO_ADS_PROMOS = "/api/v1/ads/promos";
    public static string CASINO_ADS_ALL = "/api/v1/ads/all";

    ///// ACHIEVEMENTS
    public static string CASINO_ACHIVMENTS = "/api/v1/achievements/";
    /// <summary>
    /// Appending "7" to this trailing-slash path gives "/api/v1/achievements/claim/7".
    /// </summary>
    public static string CASINO_ACHIVMENTS_CLAIM = "/api/v1/achievements/claim/";
    
    //GIFTS//
    public static string CASINO_GIFTS = "/api/v1/gifts/";
    public static string CASINO_GIFTS_SEND = "/api/v1/gifts/send";
    public static string CASINO_GIFTS_NEW = "/api/v1/gifts/new";
    public static string CASINO_GIFTS_ACCEPT = "/api/v1/gifts/accept";
    public static string CASINO_GIFTS_REFUSE = "/api/v1/gifts/refuse";
    public static string CASINO_GIFTS_SEND_CHIPS = "/api/v1/gifts/send_chips";
    public static string CASINO_GIFTS_GET_CHIPS_LIMIT = "/api/v1/gifts/get_chips_limit";
    
    //TOP//

    public static string CASINO_CLUB = "/api/v1/top/club";
    public static string CASINO_FRIENDS = "/api/v1/top/friends";
    public static string CASINO_COUNTRY = "/api/v1/top/country";
    public static string CASINO_WORLD = "/api/v1/top/world";
    public static string CASINO_FEMALE = "/api/v1/top/female";
    public static string CASINO_MALE = "/api/v1/top/male";
    public static string CASINO_FULL = "/api/v1/top/full";

    public static string CASINO_INVITABLE = "/api/v1/users/invitable";
    public static string CASINO_CREDITS = "/api/v1/credits/";
    public static string CASINO_PUBLICH = "/api/v1/casino/publish/";
    public static string CASINO_SCREENSHOT = "/api/v1/casino/screenshot/";
    public static string CASINO_LOBBY = "/api/v1/casino/lobby/";
    public static string CASINO_REPORT = "/api/v1/casino/report/";
    public static string CASINO_SUPPORT = "/api/v1/casino/support/";

    //ALL POKER_API.
    public static string POKER_LOGIN = "/lobby/login";
    public static string POKER_LOGOUT = "/lobby/logout";
    public static string POKER_CREATE_ROOM = "/lobby/create_room";
    public static string POKER_ROOM_INFO = "/lobby/room_info";
    public static string POKER_GET_ROOMS = "/lobby/get_rooms";

    /// <summary>
    /// Room and in-game routes start with a "{game}" token, while the lobby routes above do not.
    /// Replacing it with "abc" turns BET into "/abc/game/bet". Like "{ID}", the token must be
    /// swapped by text replacement rather than string.Format.
    /// </summary>
    public static string POKER_JOIN_ROOM = "/{game}/join_room";
    public static string POKER_LEAVE_ROOM = "/{game}/leave_room";
    public static string POKER_SIT_IN = "/{game}/sit_in";
    public static string POKER_STOP_PLAYING = "/{game}/stop_playing";
    public static string POKER_JOIN_WAITING_LIST = "/{game}/room/join_waiting_list";
    public static string POKER_LEAWE_WAITING_LIST = "/{game}/room/leave_waiting_list";

    public static string ALL_IN = "/{game}/game/all_in";
    public static string BET = "/{game}/game/bet";
    public static string CALL = "/{game}/game/call";
    public static string CHECK = "/{game}/game/check";
    public static string FOLD = "/{game}/game/fold";
    public static string REASE = "/{game}/game/raise";
    public static string SIT_OUT = "/{game}/game/sit_out";
    public static string SIT_BACK = "/{game}/game/sit_back";
    public static string SEND_MESSAGE = "/{game}/game/send_message";
    public static string SHOW_MUCK = "/{game}/game/show_muck";
    public static string REBUY = "/{game}/game/rebuy";
    public static string ORDER_CARDS = "/{game}/game/order_cards";
    /// <summary>
    /// This path sits under /control/ and has no {game} token, unlike its neighbours.
    /// </summary>
    public static string USER_STATUS = "/control/users_status";

    /// <summary>
    /// This holds the same text as CASINO_USERS_UPDATE, but the two fields are separate, so
    /// changing one does not change the other.
    /// </summary>
    public static string USER_UPDATE = "/api/v1/users/update";

    /// <summary>
    /// These are lobby-level routes with no {game} token.
    /// </summary>
    public static string GET_JACKPOTS = "/lobby/get_jackpots";
    public static string SEND_PRIVATE_MESSAGE = "/lobby/send_private_message";

    /// <summary>
    /// Both payment paths end with a slash, so an appended segment joins directly, as in
    /// "/api/v1/payments/validate/" plus "x".
    /// </summary>
    public static string PAYMENTS = "/api/v1/payments/";
    public static string PAYMENTS_VERIFICATION = "/api/v1/payments/validate/";
    /// <summary>
    /// Logging and subscription share the /api/v1/casino/ prefix with the screenshot, lobby, report
    /// and support paths.
    /// </summary>
    public static string SERVER_LOG = "/api/v1/casino/log/";
    public static string PUSH_NOTIFICATION = "/api/v1/casino/subscribe/";
}
