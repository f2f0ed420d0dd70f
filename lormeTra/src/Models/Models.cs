/*
 * Holds the request and record shapes that pass as JSON between the API and the service providers.
 * ISMBusiness nests its publisher and image list, and each friend request pairs a token with the
 * two user IDs a procedure acts on.
 */
using System.Collections.Generic;
using Model.Images;

namespace Model.App
{
    /// <summary>
    /// The explicit numbers are what JSON carries, e.g. published travels as 1.
    /// </summary>
    public enum BusinessPublishStatus { draft = 0, published = 1 }

    public enum BusinessViewPermission { everyone = 0, friends = 1, cronies = 2 }

    public enum Sex { unknown = 0, male = 1, female = 2 }

    public class ISMUserinfo
    {
        public long ID { get; set; }
        /// <summary>
        /// Holds a long, not the openid text; user_get_info looks users up by the IDGenerator hash
        /// of that text.
        /// </summary>
        public long openId { get; set; }
        public string wechatName { get; set; }
        public string username { get; set; }
        public Sex sex { get; set; }
    }

    public class ISMBusiness
    {
        public long ID { get; set; }
        public string title { get; set; }
        public string summary { get; set; }
        public string content { get; set; }
        public ISMUserinfo publisher { get; set; }
        public BusinessPublishStatus publish_status { get; set; }
        public BusinessViewPermission view_permission { get; set; }
        public string timetag { get; set; }
        /// <summary>
        /// Starts as an empty list, so a feed without images serializes as [] rather than null.
        /// </summary>
        public List<UploadImageEntity> images { get; set; } = new List<UploadImageEntity>();
    }

    public class NewBizRequest
    {
        public string token { get; set; }
        public ISMBusiness business { get; set; }
    }

    public class ISMUpdateUserInfoRequest
    {
        public string token { get; set; }
        public ISMUserinfo userinfo { get; set; }
    }

    public class ISMAddFriendRequest
    {
        public string token { get; set; }
        public long uid { get; set; }
        public long fid { get; set; }
    }

    public class ISMComfirmFriendRequest
    {
        public string token { get; set; }
        public long uid { get; set; }
        public long fid { get; set; }
    }

    public class ISMDeleteFriendRequest
    {
        public string token { get; set; }
        public long uid { get; set; }
        public long fid { get; set; }
    }

    public class ISMFriendCronyRequest
    {
        public string token { get; set; }
        public long uid { get; set; }
        public long fid { get; set; }
        /// <summary>
        /// Only this request has isCrony, and the friend provider adds the matching parameter only
        /// for this type.
        /// </summary>
        public bool isCrony { get; set; }
    }
}

namespace Model.Images
{
    public class UploadImageEntity
    {
        public long imageID { get; set; }
        public string ori_image_url { get; set; }
    }
}

namespace Model.Weixin
{
    public class AccessToken
    {
        public string access_token { get; set; }
        public string openid { get; set; }
    }
}
