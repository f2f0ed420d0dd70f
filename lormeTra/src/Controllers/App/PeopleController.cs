/*
 * Exposes friend-related Web API actions. Each action puts a payload and an operation identifier
 * into an ISMServiceModel, fetches a provider from ISMServiceStack.sharedInstance by key, awaits
 * its doProcess, and copies the success flag and error message into a ZKResponse. GetFriendList
 * builds its own payload from query values and uses the "user" provider. The POST actions pass the
 * posted request object to the "friend" provider.
 */
using ResponseObject;
using Services.Common;
using Services.User;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Model.App;

namespace lormeTra.Controllers.App
{
    public class PeopleController : ApiController
    {
        [HttpGet]
        public async Task<ZKResponse> GetFriendList(string token, long uid)
        {
            var response = new ZKResponse();

            var userinfo = new Dictionary<string, object>();

            // The token and uid arguments are passed on as dictionary entries under these exact
            // keys.
            userinfo.Add("token", token);
            userinfo.Add("uid", uid);
            

            // The cast expects the "user" entry to be an ISMUserServiceProvider; any other type
            // throws InvalidCastException here.
            ISMUserServiceProvider provider = (ISMUserServiceProvider)ISMServiceStack.sharedInstance["user"];


            ISMServiceModel model = new ISMServiceModel();
            // The actions differ mainly in this identifier string and in their payload.
            model.operationIdentifier = "user_get_friend_list";
            model.userinfo = userinfo;


            // An exception from doProcess propagates out of the action rather than being turned
            // into errMsg.
            var result = await provider.doProcess(model);

            response.isProcessSuccess = result.isOperationSuccess;
            response.errMsg = result.errorMsg;

            // Only this action returns data; dbReturningState is passed to the caller as it is.
            response.userinfo = result.dbReturningState;

            return response;
        }

        
        [HttpPost]
        public async Task<ZKResponse> SetFriendCrony(ISMFriendCronyRequest request)
        {
            var response = new ZKResponse();
            
            ISMFriendServiceProvider provider = (ISMFriendServiceProvider)ISMServiceStack.sharedInstance["friend"];

            ISMServiceModel model = new ISMServiceModel();
            model.operationIdentifier = "friend_set_crony_state";
            // The posted request object itself is the payload, with no dictionary built around it.
            model.userinfo = request;

            var result = await provider.doProcess(model);

            // Provider failure reaches the client only through these two fields.
            response.isProcessSuccess = result.isOperationSuccess;
            response.errMsg = result.errorMsg;
            
            // No userinfo is set, so the client gets only the status fields.
            return response;
        }

        [HttpPost]
        public async Task<ZKResponse> DeleteFriend(ISMDeleteFriendRequest request)
        {
            var response = new ZKResponse();
            
            ISMFriendServiceProvider provider = (ISMFriendServiceProvider)ISMServiceStack.sharedInstance["friend"];

            ISMServiceModel model = new ISMServiceModel();
            // This identifier has no "friend_" prefix, unlike "friend_set_crony_state".
            model.operationIdentifier = "delete_friend";
            model.userinfo = request;

            var result = await provider.doProcess(model);

            response.isProcessSuccess = result.isOperationSuccess;
            response.errMsg = result.errorMsg;
            
            return response;
        }
        
        [HttpPost]
        public async Task<ZKResponse> AddFriend(ISMAddFriendRequest request)
        {
            var response = new ZKResponse();
            
            ISMFriendServiceProvider provider = (ISMFriendServiceProvider)ISMServiceStack.sharedInstance["friend"];

            ISMServiceModel model = new ISMServiceModel();
            model.operationIdentifier = "add_friend";
            model.userinfo = request;

            var result = await provider.doProcess(model);

            response.isProcessSuccess = result.isOperationSuccess;
            response.errMsg = result.errorMsg;
            
            return response;
        }


        [HttpPost]
        public async Task<ZKResponse> ComfirmAddFriend(ISMComfirmFriendRequest request)
        {
            var response = new ZKResponse();

            ISMFriendServiceProvider provider = (ISMFriendServiceProvider)ISMServiceStack.sharedInstance["friend"];

            ISMServiceModel model = new ISMServiceModel();
            model.operationIdentifier = "comfirm_friend_req";
            model.userinfo = request;

            var result = await provider.doProcess(model);

            response.isProcessSuccess = result.isOperationSuccess;
            response.errMsg = result.errorMsg;

            return response;
        }

    }
}
