/*
 * Serves three user operations: the switch only prepares how to fill the command, and a single
 * call then runs that procedure and reads its rows. A lone row with an error column means the
 * token was refused. Otherwise the friend list returns its rows unchanged, while the other two map
 * the first row to an ISMUserinfo, or report a missing user with errorCode 8 when no row comes
 * back.
 */
using BartonExtension;
using Model.App;
using MySql.Data.MySqlClient;
using Services.Common;
using SQLWrapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Services.User
{
    public class ISMUserServiceProvider
    {
        public async Task<ISMServiceResult> doProcess(ISMServiceModel model)
        {
            var result = new ISMServiceResult();
            Action<MySqlCommand> operation;
            switch (model.operationIdentifier)
            {
                case "user_get_friend_list":
                    // Both queries expect a dictionary and the update a typed request. The casts
                    // run here, so a userinfo of another type throws before any database call.
                    var friendQuery = (Dictionary<string, object>)model.userinfo;
                    operation = cmd =>
                    {
                        cmd.CommandText = "proc_user_get_friend_list";
                        cmd.Parameters.Add("?_token", friendQuery["token"], ParameterDirection.Input);
                        cmd.Parameters.Add("?_uid", friendQuery["uid"], ParameterDirection.Input);
                    };
                    break;
                case "user_get_info":
                    var infoQuery = (Dictionary<string, object>)model.userinfo;
                    operation = cmd =>
                    {
                        cmd.CommandText = "proc_user_get_info";
                        cmd.Parameters.Add("?_token", infoQuery["token"], ParameterDirection.Input);
                        // The openid text is hashed by IDGenerator.StringToInteger, so the same
                        // openid always reaches the procedure as the same non-negative long.
                        cmd.Parameters.Add("?_openid", IDGenerator.StringToInteger(infoQuery["openid"].ToString()), ParameterDirection.Input);
                    };
                    break;
                case "user_update_info":
                    var request = (ISMUpdateUserInfoRequest)model.userinfo;
                    operation = cmd =>
                    {
                        cmd.CommandText = "proc_user_update_info";
                        cmd.Parameters.Add("?_token", request.token, ParameterDirection.Input);
                        // Here openId is the long already on the request and is passed without
                        // hashing.
                        cmd.Parameters.Add("?_openid", request.userinfo.openId, ParameterDirection.Input);
                        cmd.Parameters.Add("?_wechatname", request.userinfo.wechatName, ParameterDirection.Input);
                        cmd.Parameters.Add("?_username", request.userinfo.username, ParameterDirection.Input);
                        cmd.Parameters.Add("?_sex", request.userinfo.sex, ParameterDirection.Input);
                    };
                    break;
                default:
                    result.isOperationSuccess = false;
                    result.errorMsg = "未知操作 " + model.operationIdentifier;
                    return result;
            }

            // Only the update asks for a transaction, through the last argument. The error
            // callback fails the result with the reported message.
            await MySQLOperationManager.doSQLOperationWithLoadedDataAsync(operation, e =>
            {
                if (e != null)
                {
                    result.isOperationSuccess = false;
                    result.errorMsg = e;
                }
            }, data =>
            {
                // This check comes first, so a refused token is reported for every operation, the
                // friend list included.
                if (data.Count == 1 && data.First().ContainsKey("error"))
                {
                    result.isOperationSuccess = false;
                    result.errorMsg = "Token验证非法";
                }
                else if (model.operationIdentifier == "user_get_friend_list")
                {
                    result.dbReturningState = data;
                }
                else if (data.Count == 0)
                {
                    result.isOperationSuccess = false;
                    result.errorCode = 8;
                    result.errorMsg = "用户不存在";
                }
                else
                {
                    // Only the first row is read. ID and openid must parse as integers, and sex
                    // may be a name or a number, e.g. a stored 2 parses to female.
                    var d = data.First();
                    result.dbReturningState = new ISMUserinfo
                    {
                        ID = d["ID"].toInt64().Value,
                        openId = d["openid"].toInt64().Value,
                        wechatName = d["wechatname"].ToString(),
                        username = d["username"].ToString(),
                        sex = d["sex"].toEnum<Sex>()
                    };
                }
            }, CommandType.StoredProcedure, model.operationIdentifier == "user_update_info");

            return result;
        }
    }
}
