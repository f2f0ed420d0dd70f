/*
 * Holds the English texts sent back alongside error codes. Each MSG_ERR_X constant pairs with the
 * ErrorCodes member CODE_ERR_X in ZKResponseObj.cs. The pairing exists only through the names, and
 * nothing in the code maps one to the other. Adding a code therefore means adding its text here by
 * hand. The two lists are also in different orders, so match them by name and never by position.
 */
namespace ResponseObject
{
    /// <summary>
    /// Every member is a const string. C# copies a const's value into each assembly that reads it
    /// at compile time, so a changed text reaches other projects only after they are rebuilt.
    /// </summary>
    public class ErrorMsgs
    {
        /// <summary>
        /// The ZKResponse constructor sets this default together with CODE_ERR_NO_ERR, so it marks
        /// success rather than failure.
        /// </summary>
        public const string MSG_ERR_NO_ERR = "no error";
        public const string MSG_ERR_INTERNAL_ERR = "internal server error";
        public const string MSG_ERR_ON_REG_USER_EXISTS = "user is already registered";
        public const string MSG_ERR_ON_REG_NICKNAME_EXISTS = "nickname is already used";
        public const string MSG_ERR_ON_LOGON_USER_NOT_EXISTS = "user is not registered";
        public const string MSG_ERR_ON_LOGON_DEVICE_ID_NOT_MATCHED = "user logon device is changed";
        public const string MSG_ERR_ON_REG_SNS_ACCT_EXISTS = "the sns account had been already bound";
        public const string MSG_ERR_ON_SUBSCRIPTION_CUSTOMIZATION = "customization subscription error";
        public const string MSG_ERR_ON_NEARBY_DISCUSSTIONGROUP_EXISTS = "duplicate discussion group";
        public const string MSG_ERR_ON_NEARBY_DISCUSSTIONGROUP_DELETE_FAIL = "fail to dismiss dicussion group";
        public const string MSG_ERR_ON_PUSH_MSG_NOT_PUSHED = "message is not pushed.";
        public const string MSG_ERR_ON_NAV_FAIL = "navigation path get failed";
        public const string MSG_ERR_ON_NAV_NO_NODES_DETECT = "no recommended navigation path";
        public const string MSG_ERR_ON_UPLOAD_NO_FILE = "No files received";
        /// <summary>
        /// These three texts report a catalog, brand or store list from the remote database that
        /// came back empty.
        /// </summary>
        public const string MSG_ERR_ON_REQ_CATALOG_LIST_ZERO_RESULT_SET = "No catalog @ remote database";
        public const string MSG_ERR_ON_REQ_BRAND_LIST_ZERO_RESULT_SET = "No brand @ remote database";
        public const string MSG_ERR_ON_REQ_STORE_LIST_ZERO_RESULT_SET = "No store @ remote database";
        public const string MSG_ERR_ON_REQ_CATALOG_LIST = "request catalog list error";
        public const string MSG_ERR_ON_REQ_BRAND_LIST = "request brand list error or zero result set";
        public const string MSG_ERR_ON_CATALOG_CODE_EXISTS = "catalog code dumplicate";
        public const string MSG_ERR_ON_BRAND_CODE_EXISTS = "brand code dumplicate";
        public const string MSG_ERR_ON_BACKEND_ADD_STORE = "store adding process error";
        public const string MSG_ERR_ON_BACKEND_LOCATION_EXIST = "Location Exists";
        public const string MSG_ERR_ON_BACKEND_BRAND_EXISTS = "brand exists";
        public const string MSG_ERR_ON_BACKEND_ACTIVITY_EXISTS = "activity exists";
        public const string MSG_ERR_ON_DELETE_STORE_FAIL = "delete store fail";
        /// <summary>
        /// This is the generic empty-result text, paired with CODE_ERR_ON_REQ_NO_RESULT, which is
        /// the last enum member.
        /// </summary>
        public const string MSG_ERR_ON_REQ_NO_RESULT = "no result";
    }
}
