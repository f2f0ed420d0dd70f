/*
 * Runs one of four friend stored procedures, chosen by the operation name, passing the request's
 * token, uid and fid and reading back an integer output code. Code -1 fails the result with that
 * operation's not-found message and -2 with the token message; any other code leaves it successful
 * but is kept in errorCode. An error reported by the database call also fails the result, carrying
 * that call's message.
 */
using BartonExtension;
using Model.App;
using MySql.Data.MySqlClient;
using Services.Common;
using SQLWrapper;
using System.Data;
using System.Threading.Tasks;

namespace Services.User
{
    public class ISMFriendServiceProvider
    {
        public async Task<ISMServiceResult> doProcess(ISMServiceModel model)
        {
            var result = new ISMServiceResult();
            string procedure, notFoundMsg;
            // An unknown name returns a failed result at once, without touching the database.
            switch (model.operationIdentifier)
            {
                case "add_friend": procedure = "proc_friend_add"; notFoundMsg = "用户不存在"; break;
                case "comfirm_friend_req": procedure = "proc_friend_confirm"; notFoundMsg = "好友请求不存在"; break;
                case "delete_friend": procedure = "proc_friend_delete"; notFoundMsg = "好友不存在"; break;
                case "friend_set_crony_state": procedure = "proc_friend_set_crony"; notFoundMsg = "好友不存在"; break;
                default:
                    result.isOperationSuccess = false;
                    result.errorMsg = "未知操作 " + model.operationIdentifier;
                    return result;
            }

            // dynamic lets one body read token, uid and fid from whichever request type arrived. A
            // type lacking one of them throws at run time when the command is built.
            dynamic request = model.userinfo;
            // The final true asks for a transaction; the wrapper tests show that an operation
            // which throws there is not committed.
            await MySQLOperationManager.doSQLOperationAsync(cmd =>
            {
                cmd.CommandText = procedure;
                cmd.Parameters.Add("?_token", (object)request.token, ParameterDirection.Input);
                cmd.Parameters.Add("?_uid", (object)request.uid, ParameterDirection.Input);
                cmd.Parameters.Add("?_fid", (object)request.fid, ParameterDirection.Input);
                if (model.userinfo is ISMFriendCronyRequest)
                    cmd.Parameters.Add("?_is_crony", (object)request.isCrony, ParameterDirection.Input);
                cmd.Parameters.Add("?errorcode", MySqlDbType.Int32, ParameterDirection.Output);

                cmd.ExecuteNonQuery();
                result.errorCode = cmd.Parameters["?errorcode"].Value.toInt32().Value;
                if (result.errorCode == -1)
                {
                    result.isOperationSuccess = false;
                    result.errorMsg = notFoundMsg;
                }
                else if (result.errorCode == -2)
                {
                    result.isOperationSuccess = false;
                    result.errorMsg = "Token 验证失败";
                }
            }, e =>
            {
                if (e != null)
                {
                    result.isOperationSuccess = false;
                    result.errorMsg = e;
                }
            }, CommandType.StoredProcedure, true);

            return result;
        }
    }
}
