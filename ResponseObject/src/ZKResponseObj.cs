/*
 * Defines the envelope a service call returns: a success flag, an ErrorCodes value, a matching
 * ErrorMsgs text and an untyped payload. A new instance starts in the success state with no
 * payload. Callers only overwrite fields on failure or when they attach data.
 */
using System;

namespace ResponseObject
{
    public class ZKResponse
    {
        private bool _isProcessSuccess;
        private ErrorCodes _errCode;
        private String _errMsg;
        /// <summary>
        /// The payload is untyped, so readers must cast it to whatever type the producing call
        /// stored. It stays null unless set.
        /// </summary>
        private Object _userinfo;

        public bool isProcessSuccess
        {
            get { return _isProcessSuccess; }
            set { _isProcessSuccess = value; }
        }

        public ErrorCodes errCode
        {
            get { return _errCode; }
            set { _errCode = value; }
        }

        public String errMsg
        {
            get { return _errMsg; }
            set { _errMsg = value; }
        }

        public Object userinfo
        {
            get { return _userinfo; }
            set { _userinfo = value; }
        } 

        public ZKResponse()
        {
            this.isProcessSuccess = true;
            this.errCode = ErrorCodes.CODE_ERR_NO_ERR;
            this.errMsg = ErrorMsgs.MSG_ERR_NO_ERR;
            this.userinfo = null;
        }
    }

    /// <summary>
    /// Only CODE_ERR_NO_ERR has an explicit value of 0; the rest count upward from it in
    /// declaration order. Inserting or reordering members therefore shifts every later number,
    /// which matters wherever the numeric value is stored or compared.
    /// </summary>
    public enum ErrorCodes
    {
        CODE_ERR_NO_ERR = 0,
        CODE_ERR_INTERNAL_ERR,
        CODE_ERR_ON_REG_USER_EXISTS,
        CODE_ERR_ON_REG_NICKNAME_EXISTS,
        CODE_ERR_ON_REG_SNS_ACCT_EXISTS,
        CODE_ERR_ON_LOGON_USER_NOT_EXISTS,
        CODE_ERR_ON_LOGON_DEVICE_ID_NOT_MATCHED,
        CODE_ERR_ON_REQ_CATALOG_LIST,
        CODE_ERR_ON_REQ_BRAND_LIST,
        CODE_ERR_ON_REQ_CATALOG_LIST_ZERO_RESULT_SET,
        CODE_ERR_ON_REQ_BRAND_LIST_ZERO_RESULT_SET,
        CODE_ERR_ON_REQ_STORE_LIST_ZERO_RESULT_SET,
        CODE_ERR_ON_SUBSCRIPTION_CUSTOMIZATION,
        CODE_ERR_ON_NEARBY_DISCUSSTIONGROUP_EXISTS,
        CODE_ERR_ON_NEARBY_DISCUSSTIONGROUP_DELETE_FAIL,
        CODE_ERR_ON_NAV_FAIL,
        CODE_ERR_ON_NAV_NO_NODES_DETECT,
        CODE_ERR_ON_BACKEND_ADD_STORE,
        CODE_ERR_ON_BACKEND_LOCATION_EXIST,
        CODE_ERR_ON_BACKEND_BRAND_EXISTS,
        CODE_ERR_ON_BACKEND_ACTIVITY_EXISTS,
        CODE_ERR_ON_PUSH_MSG_NOT_PUSHED,
        CODE_ERR_ON_DELETE_STORE_FAIL,
        CODE_ERR_ON_UPLOAD_NO_FILE,
        CODE_ERR_ON_CATALOG_CODE_EXISTS,
        CODE_ERR_ON_BRAND_CODE_EXISTS,
        CODE_ERR_ON_REQ_NO_RESULT
    }

}
