/*
 * Drives the web API in memory: the routes from WebApiConfig are served by an HttpServer that the
 * shared HttpClient calls without any network port. Every reply is parsed as JSON carrying
 * isProcessSuccess, errMsg and userinfo. Each test starts from a fresh token and users with random
 * openids, so records left by other runs don't match its checks.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http;
using lormeTra;
using Model.App;
using Model.Weixin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class LormeTraTests
    {
        static readonly HttpClient client = CreateClient();

        static HttpClient CreateClient()
        {
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            return new HttpClient(new HttpServer(config)) { BaseAddress = new Uri("http://localhost/api/") };
        }

        static async Task<JObject> Get(string path)
        {
            return JObject.Parse(await client.GetStringAsync(path));
        }

        static async Task<JObject> Post(string path, object body)
        {
            var response = await client.PostAsync(path, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        static async Task<string> NewToken()
        {
            // The token arrives as the userinfo field of the reply.
            return (string)(await Get("Token/GetToken"))["userinfo"];
        }

        static Task<ISMUserinfo> NewUser(string token)
        {
            // A non-empty access_token is needed, since an empty one yields null. A fresh Guid
            // openid makes a user no other test has.
            return ISMUserInfoHelper.GetUserInfo(new AccessToken { access_token = "valid", openid = Guid.NewGuid().ToString() }, token);
        }

        [Fact]
        public async Task GetTokenGivesANewToken()
        {
            var reply = await Get("Token/GetToken");
            Assert.True((bool)reply["isProcessSuccess"]);
            // A token is 32 characters long, and each call issues a different one.
            Assert.Equal(32, ((string)reply["userinfo"]).Length);
            Assert.NotEqual((string)reply["userinfo"], await NewToken());
        }

        [Fact]
        public async Task AddedFeedIsListed()
        {
            var token = await NewToken();
            var user = await NewUser(token);
            var title = Guid.NewGuid().ToString();
            var request = new NewBizRequest
            {
                token = token,
                business = new ISMBusiness { title = title, summary = "s", content = "c", publisher = user, publish_status = BusinessPublishStatus.published }
            };
            Assert.True((bool)(await Post("Business/AddNewBizFeed", request))["isProcessSuccess"]);
            // Posting the same request again is refused with a message instead of adding a
            // duplicate.
            Assert.Equal("你已发布该商讯", (await Post("Business/AddNewBizFeed", request))["errMsg"]);

            var feeds = await Get("Business/GetBusinness?page=0&pageSize=5&token=" + token);
            // The feed just added is expected first on page 0, with its publisher filled in and an
            // empty image list.
            var feed = feeds["userinfo"][0];
            Assert.Equal(title, feed["title"]);
            Assert.Equal(user.wechatName, feed["publisher"]["wechatName"]);
            Assert.Equal((int)BusinessPublishStatus.published, feed["publish_status"]);
            Assert.Empty(feed["images"]);

            // With an unknown token, the post and the listing fail with two different messages.
            request.token = "unknown";
            Assert.Equal("Token 验证失败", (await Post("Business/AddNewBizFeed", request))["errMsg"]);
            Assert.Equal("Token验证非法", (await Get("Business/GetBusinness?page=0&pageSize=5&token=unknown"))["errMsg"]);
        }

        [Fact]
        public async Task FriendsAreAddedConfirmedMarkedAndDeleted()
        {
            var token = await NewToken();
            var me = await NewUser(token);
            var friend = await NewUser(token);
            var pair = new { token, uid = me.ID, fid = friend.ID };
            var back = new { token, uid = friend.ID, fid = me.ID };

            Assert.True((bool)(await Post("People/AddFriend", pair))["isProcessSuccess"]);
            // Only the invited side can confirm: the requester's own pair is rejected and the
            // reversed pair accepted.
            Assert.False((bool)(await Post("People/ComfirmAddFriend", pair))["isProcessSuccess"]);
            Assert.True((bool)(await Post("People/ComfirmAddFriend", back))["isProcessSuccess"]);
            Assert.True((bool)(await Post("People/SetFriendCrony", new { token, uid = me.ID, fid = friend.ID, isCrony = true }))["isProcessSuccess"]);

            // After confirmation each user lists the other, and the crony flag set with uid me
            // shows in me's list.
            var list = (await Get("People/GetFriendList?token=" + token + "&uid=" + me.ID))["userinfo"];
            Assert.Equal(friend.ID, (long)list.Single()["ID"]);
            Assert.True((bool)list.Single()["is_crony"]);
            Assert.Equal(me.ID, (long)(await Get("People/GetFriendList?token=" + token + "&uid=" + friend.ID))["userinfo"].Single()["ID"]);

            // Deleting from either side ends the friendship for both, so a second delete reports
            // the friend as not found.
            Assert.True((bool)(await Post("People/DeleteFriend", back))["isProcessSuccess"]);
            Assert.Empty((await Get("People/GetFriendList?token=" + token + "&uid=" + me.ID))["userinfo"]);
            Assert.Equal("好友不存在", (await Post("People/DeleteFriend", pair))["errMsg"]);
            Assert.Equal("Token 验证失败", (await Post("People/AddFriend", new { token = "unknown", uid = me.ID, fid = friend.ID }))["errMsg"]);
        }

        [Fact]
        public async Task UserInfoIsFetchedStoredAndFound()
        {
            var token = await NewToken();
            var openid = Guid.NewGuid().ToString();
            var user = await ISMUserInfoHelper.GetUserInfo(new AccessToken { access_token = "valid", openid = openid }, token);
            // A first lookup stores the user with a positive ID, and a repeat with the same openid
            // returns that ID. An empty access_token gives null rather than an exception.
            Assert.True(user.ID > 0);
            Assert.Equal("wx_" + openid, user.wechatName);
            Assert.Equal(user.ID, (await ISMUserInfoHelper.GetUserInfo(new AccessToken { access_token = "valid", openid = openid }, token)).ID);
            Assert.Null(await ISMUserInfoHelper.GetUserInfo(new AccessToken { access_token = "", openid = Guid.NewGuid().ToString() }, token));
        }
    }
}
