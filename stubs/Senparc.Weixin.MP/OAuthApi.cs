// Stand-in for the WeChat SDK's sign-in client (Senparc.Weixin.MP), which no registry serves here: it answers a profile made from the openid and calls no WeChat server.
using System;
using Senparc.Weixin.MP.AdvancedAPIs.OAuth;

namespace Senparc.Weixin.MP
{
    public class WeixinException : Exception
    {
        public WeixinException(string message) : base(message) { }
    }
}

namespace Senparc.Weixin.MP.Entities
{
    public class WeixinUser
    {
        public string openid { get; set; }
    }
}

namespace Senparc.Weixin.MP.AdvancedAPIs.OAuth
{
    public class OAuthUserInfo : Entities.WeixinUser
    {
        public string nickname { get; set; }
        public int sex { get; set; }
    }
}

namespace Senparc.Weixin.MP.AdvancedAPIs
{
    public static class OAuthApi
    {
        public static OAuthUserInfo GetUserInfo(string accessToken, string openId)
        {
            if (string.IsNullOrEmpty(accessToken))
                throw new WeixinException("invalid access_token");
            return new OAuthUserInfo { openid = openId, nickname = "wx_" + openId, sex = 0 };
        }
    }
}
