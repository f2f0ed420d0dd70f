/*
 * Issues a token by running the stored procedure proc_get_token through MySQLOperationManager and
 * reading its output parameter into the response's userinfo. Errors reach the second callback,
 * which marks the response failed and stores the error.
 */
using MySql.Data.MySqlClient;
using ResponseObject;
using Services.User;
using SQLWrapper;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace lormeTra.Controllers.App
{
    public class TokenController : ApiController
    {

        [HttpGet]
        public async Task<ZKResponse> GetToken()
        {
            var response = new ZKResponse();

            await MySQLOperationManager.doSQLOperationAsync((cmd) => 
              {

                  cmd.CommandText = "proc_get_token";
                  
                  // The output parameter has to be registered before execution so its value can be
                  // read afterwards.
                  cmd.Parameters.Add("?token", MySqlDbType.VarChar, System.Data.ParameterDirection.Output);

                  cmd.ExecuteNonQuery();

                  var token = cmd.Parameters["?token"].Value.ToString();

                  response.userinfo = token;
              }, (e) => 
              {

                  // A null e leaves isProcessSuccess at ZKResponse's own default.
                  if (e != null)
                  {
                      response.isProcessSuccess = false;
                      response.errMsg = e;
                  }
              }, System.Data.CommandType.StoredProcedure, false);

            return response;
        }


    }
}
