/*
 * Resolves a WeChat user's profile for an OAuth access token by checking the cache, then the user
 * service, then the WeChat OAuth user-info API. GetUserInfo drives the path. A cache hit, keyed by
 * the openid string, returns at once. Otherwise a "user_get_info" request goes to the "user"
 * service, and error code 8 triggers a WeChat fetch followed by a "user_update_info" write. The
 * resulting profile is cached under the same openid, and any exception yields null.
 */
using Model.App;
using Model.Weixin;
using Newtonsoft.Json.Linq;
using Senparc.Weixin.MP;
using Senparc.Weixin.MP.AdvancedAPIs;
using Senparc.Weixin.MP.AdvancedAPIs.OAuth;
using Senparc.Weixin.MP.Entities;
using Services.Common;
using Services.User;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BartonExtension;
using Cache;

namespace lormeTra
{
    public static class ISMUserInfoHelper
    {
        public static async Task<ISMUserinfo> GetUserInfoFromCache(string openid)
        {
            // GetUserInfo treats a null result here as a cache miss.
            return await CacheManager.instances.objectFromCacheAsync<ISMUserinfo>(openid);
        }

        public static Cache.Model.CachingResult<ISMUserinfo> CacheUserinfo(this ISMUserinfo userinfo, string openid)
        {
            return CacheManager.instances.doCacheObject<ISMUserinfo>(userinfo, openid);
        }

        /// <summary>
        /// Maps the OAuth user-info reply onto a new profile: the openid string becomes an integer
        /// id, the nickname fills both wechatName and username, and sex is converted to the Sex
        /// enum.
        /// </summary>
        public static ISMUserinfo GetUserInfoFromWeixinService(AccessToken acs_token)
        {
            var userinfoApiResp = OAuthApi.GetUserInfo(acs_token.access_token, acs_token.openid);

            ISMUserinfo userinfo = new ISMUserinfo
            {
                openId = IDGenerator.StringToInteger(userinfoApiResp.openid)
                ,
                wechatName = userinfoApiResp.nickname
                ,
                username = userinfoApiResp.nickname
                ,
                sex = userinfoApiResp.sex.toEnum<Sex>()
            };
            return userinfo;
        }

        public static async Task<ISMUserinfo> GetUserInfo(AccessToken acs_token, string token)
        {
            try
            {

                // 先从缓存里找
                var userinfo = await GetUserInfoFromCache(acs_token.openid);

                // 如果没有取到用户信息
                if (userinfo == null)
                {


                    ISMUserServiceProvider userServiceProvider = (ISMUserServiceProvider)ISMServiceStack.sharedInstance["user"];


                    ISMServiceModel userInfoRequest = new ISMServiceModel
                    {
                        operationIdentifier = "user_get_info"
                        ,
                        userinfo = new Dictionary<string, Object> {
                                {"openid", acs_token.openid }
                                , {"token", token }
                             }
                    };
                    // 先从数据库中获取
                    var dbResult = await userServiceProvider.doProcess(userInfoRequest);

                    // Error code 8 leads to a fresh fetch from WeChat, while other failures leave
                    // userinfo null.
                    if (dbResult.isOperationSuccess == false && dbResult.errorCode == 8)
                    {

                        userinfo = GetUserInfoFromWeixinService(acs_token);

                        // 在这个时间段里，userinfo可能已经更新了，也可能没有更新，不过无所谓，更新一下就好

                        var updateUserInfoReq = new ISMUpdateUserInfoRequest { userinfo = userinfo, token = token };
                        // Carries the WeChat profile with the caller's token, and its returned
                        // state replaces the local object on success.
                        var updateUserInfoRequest = new ISMServiceModel
                        {
                            operationIdentifier = "user_update_info"
                            ,
                            userinfo = updateUserInfoReq
                        };

                        var updateDbResult = await userServiceProvider.doProcess(updateUserInfoRequest);

                        // If the update fails, the profile built from WeChat is kept and still
                        // cached below.
                        if (updateDbResult.isOperationSuccess)
                            userinfo = (ISMUserinfo)updateDbResult.dbReturningState;
                    }
                    else if (dbResult.isOperationSuccess)
                    {
                        // 要不然就是从UserInfo中取到
                        userinfo = (ISMUserinfo)dbResult.dbReturningState;

                        // 存放到缓存中
                        userinfo.CacheUserinfo(acs_token.openid);
                    }

                    // 更新到缓存
                    userinfo.CacheUserinfo(acs_token.openid);
                }
                return userinfo;
            }
            catch (Exception)
            {
                // Any failure in the cache, service or WeChat calls reaches the caller as null.
                return null;
            }
        }
    }

}
