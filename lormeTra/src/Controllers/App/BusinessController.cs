/*
 * Exposes two HTTP endpoints for business feed items, and both call MySQL stored procedures
 * through MySQLOperationManager. Each endpoint creates a ZKResponse and passes the manager three
 * things: a lambda that fills in the command, an error callback, and (for reads) a callback that
 * gets the returned rows. Both callbacks write into that same response object, and it is returned
 * once the awaited operation finishes. Reads turn each row into an ISMBusiness with its publisher
 * and images, and writes check an output error code.
 */
using BartonExtension;
using Model.App;
using Model.Images;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using ResponseObject;
using SQLWrapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;

namespace lormeTra.Controllers.App
{
    public class BusinessController : ApiController
    {
        /// <summary>
        /// Pages are zero-based: page 2 with pageSize 10 sends a start index of 20 and an end index
        /// of 30.
        /// </summary>
        [HttpGet]
        public async Task<ZKResponse> GetBusinness(string token, int page, int pageSize)
        {
            var response = new ZKResponse();
            await MySQLOperationManager.doSQLOperationWithLoadedDataAsync(cmd =>
            {
                cmd.CommandText = "proc_client_get_business";
                cmd.Parameters.Add("?_token", token, ParameterDirection.Input);
                cmd.Parameters.Add("?_startIdx", page * pageSize, ParameterDirection.Input);
                cmd.Parameters.Add("?_endIdx", (page + 1) * pageSize, ParameterDirection.Input);
            }, e =>
            {
                // A non-null message from the manager marks the call failed and returns that text
                // as the error.
                if (e != null)
                {
                    response.isProcessSuccess = false;
                    response.errMsg = e;
                }
            }, data =>
            {
                // A result of exactly one row that has an "error" column means the token was
                // rejected, so no businesses are built.
                if (data.Count == 1 && data.First().ContainsKey("error"))
                {
                    response.isProcessSuccess = false;
                    response.errMsg = "Token验证非法";
                }
                else
                {
                    List<ISMBusiness> businesses = new List<ISMBusiness>();
                    data.ForEach(d => {
                        // Value is read without a check, so a null ID, uid, biz_status or
                        // biz_view_permission would throw inside this loop.
                        var bizid = d["ID"].toInt64().Value;
                        ISMBusiness biz = new ISMBusiness()
                        {
                            ID = bizid,
                            title = d["biz_title"].ToString(),
                            summary = d["biz_summary"].ToString(),
                            publisher = new ISMUserinfo()
                            {
                                ID = d["uid"].toInt64().Value,
                                wechatName = d["wechatname"].ToString()
                            },
                            publish_status = (BusinessPublishStatus)d["biz_status"].toInt32().Value,
                            view_permission = (BusinessViewPermission)d["biz_view_permission"].toInt32().Value,
                            content = d["biz_content"].ToString(),
                            timetag = d["timetag"].ToString().Replace("T", " ")
                        };

                        // Images come back as two '&'-joined columns, and the i-th URL is paired
                        // with the i-th ID. For example, "a&b" with "7&8" gives images (7, a) and
                        // (8, b).
                        var imgurls = d["img_urls"].ToString();
                        var imgids = d["img_ids"].ToString();
                        var index = 0;
                        imgurls.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(i =>
                        {
                            var image = new UploadImageEntity()
                            {
                                imageID = imgids.Split('&')[index].toInt64().Value,
                                ori_image_url = i
                            };
                            biz.images.Add(image);
                            index++;
                        });

                        businesses.Add(biz);
                    });
                    // The list of businesses is returned in the userinfo field of the response.
                    response.userinfo = businesses;
                }
                
            }, CommandType.StoredProcedure);

            return response;
        }

        /// <summary>
        /// Inserts one business posted by the token's owner, and its error code decides the
        /// response.
        /// </summary>
        [HttpPost]
        public async Task<ZKResponse> AddNewBizFeed(NewBizRequest request)
        {
            var response = new ZKResponse();
            await MySQLOperationManager.doSQLOperationAsync(cmd =>
            {
                cmd.CommandText = "proc_client_biz_insert";
                cmd.Parameters.Add("?_token", request.token, ParameterDirection.Input);
                cmd.Parameters.Add("?_title", request.business.title, ParameterDirection.Input);
                cmd.Parameters.Add("?_summary", request.business.summary, ParameterDirection.Input);
                cmd.Parameters.Add("?_content", request.business.content, ParameterDirection.Input);
                cmd.Parameters.Add("?_publisher", request.business.publisher.ID, ParameterDirection.Input);
                cmd.Parameters.Add("?_status", request.business.publish_status, ParameterDirection.Input);
                cmd.Parameters.Add("?_view_permission", request.business.view_permission, ParameterDirection.Input);
                // The procedure reports its outcome through this output parameter, which is read
                // after execution.
                cmd.Parameters.Add("?errorcode", MySqlDbType.Int32, ParameterDirection.Output);

                // The command is run inside the setup lambda so that the output value can be read
                // straight away.
                cmd.ExecuteNonQuery();
                var ret = cmd.Parameters["?errorcode"].Value.toInt32().Value;
                // Code 0 leaves the response at its default state; -1 means this business was
                // already published and -2 means the token failed.
                if (ret == 0)
                {

                }
                else if (ret == -1)
                {
                    response.isProcessSuccess = false;
                    response.errMsg = "你已发布该商讯";
                }
                else if (ret == -2)
                {
                    response.isProcessSuccess = false;
                    response.errMsg = "Token 验证失败";
                }
            }, e =>
            {
                // This matches the read endpoint: a non-null error message overrides any
                // code-based result.
                if (e != null)
                {
                    response.isProcessSuccess = false;
                    response.errMsg = e;
                }
            }, CommandType.StoredProcedure);

            return response;
        }

    }
}
