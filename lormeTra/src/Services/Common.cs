/*
 * ISMServiceModel names an operation and carries its request object, whose type varies by
 * operation. Providers fill an ISMServiceResult that starts as a success with the no-error
 * message. ISMServiceStack holds one shared provider under each of the keys user and friend, typed
 * as object.
 */
using System.Collections.Generic;
using ResponseObject;
using Services.User;

namespace Services.Common
{
    public class ISMServiceModel
    {
        public string operationIdentifier { get; set; }
        public object userinfo { get; set; }
    }

    public class ISMServiceResult
    {
        public bool isOperationSuccess { get; set; } = true;
        public string errorMsg { get; set; } = ErrorMsgs.MSG_ERR_NO_ERR;
        public int errorCode { get; set; }
        public object dbReturningState { get; set; }
    }

    public static class ISMServiceStack
    {
        public static readonly Dictionary<string, object> sharedInstance = new Dictionary<string, object>
        {
            { "user", new ISMUserServiceProvider() },
            { "friend", new ISMFriendServiceProvider() }
        };
    }
}
