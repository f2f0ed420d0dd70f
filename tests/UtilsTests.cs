/*
 * Checks the Utils helpers. HttpPost runs against a local echo server, a refused port and a server
 * that drops mid-upload. ImageHelper runs on generated bitmaps, and there are round trips through
 * JsonCharacterCoder, PostParams and the XML parser.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Utils;
using Xunit;

namespace Tests
{
	public class UtilsTests
	{
		// Answers each request with its method and body, until the test ends.
		static string StartEchoServer()
		{
			var listener = new HttpListener();
			var prefix = "http://127.0.0.1:" + new Random().Next(20000, 40000) + "/";
			listener.Prefixes.Add(prefix);
			listener.Start();
			_ = Task.Run(() =>
			{
				while (true)
				{
					var context = listener.GetContext();
					var body = new StreamReader(context.Request.InputStream).ReadToEnd();
					var answer = System.Text.Encoding.UTF8.GetBytes(context.Request.HttpMethod + " " + body);
					context.Response.OutputStream.Write(answer, 0, answer.Length);
					context.Response.Close();
				}
			});
			return prefix;
		}

		static Task<string> Call(Action<Action<string, Exception>> request)
		{
			var done = new TaskCompletionSource<string>();
			// Turns the callback style into a task: an exception faults it, otherwise the result
			// completes it.
			request((result, e) => { if (e != null) done.SetException(e); else done.SetResult(result); });
			return done.Task;
		}

		[Fact]
		public async Task HttpPostGetsAndPosts()
		{
			var url = StartEchoServer();
			// A GET without a body echoes as the method plus a trailing space, and the non-ASCII
			// key survives the round trip.
			Assert.Equal("GET ", await Call(new HttpPost(url, null).get));
			Assert.Equal("POST {\"名\":1}", await Call(new HttpPost(url, "{\"名\":1}").post));
			Assert.Equal("POST {\"a\":2}", new HttpPost(url, "{\"a\":2}").post_sync());
		}

		[Fact]
		public async Task HttpPostFailuresReachTheCallerOrThrow()
		{
			// Nothing listens on port 1, so the connection is refused. The async calls pass a
			// WebException to their callback, and post_sync throws it.
			var url = "http://127.0.0.1:1/";
			await Assert.ThrowsAsync<WebException>(() => Call(new HttpPost(url, null).get));
			await Assert.ThrowsAsync<WebException>(() => Call(new HttpPost(url, "{}").post));
			Assert.Throws<WebException>(() => new HttpPost(url, "{}").post_sync());

			// A server that drops the connection while the body is being written.
			var dropper = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			dropper.Start();
			_ = Task.Run(() =>
			{
				using (var client = dropper.AcceptTcpClient())
				{
					// Reads about a megabyte or until the client stops. Closing with zero linger
					// then resets the connection while the 10 MB body is still being sent.
					for (int read = 0, n = 1; read < 1000000 && n > 0; read += n) n = client.GetStream().Read(new byte[65536], 0, 65536);
					client.Client.LingerState = new System.Net.Sockets.LingerOption(true, 0);
				}
			});
			var body = "\"" + new string('x', 10000000) + "\"";
			var posting = Call(new HttpPost("http://127.0.0.1:" + ((IPEndPoint)dropper.LocalEndpoint).Port + "/", body).post);
			// The callback must arrive within 20 seconds and carry an error, so the dropped upload
			// neither hangs nor passes as success.
			Assert.Same(posting, await Task.WhenAny(posting, Task.Delay(20000)));
			await Assert.ThrowsAnyAsync<Exception>(() => posting);
		}

		[Fact]
		public void ImageHelperResizes()
		{
			var src = Path.GetTempFileName();
			var dest = Path.GetTempFileName();
			using (var bitmap = new Bitmap(1000, 500)) bitmap.Save(src);

			// With a 1000x500 source, the ratio fit scales by 0.2 to 200x100, while the fixed size
			// gives exactly 200x200.
			Assert.True(ImageHelper.GetFixedRatioImage(src, dest, 200, 200));
			using (var image = Image.FromFile(dest)) Assert.Equal(new Size(200, 100), image.Size);
			Assert.True(ImageHelper.GetFixedSizeImage(src, dest, 200, 200));
			using (var image = Image.FromFile(dest)) Assert.Equal(new Size(200, 200), image.Size);
			using (var bitmap = new Bitmap(1000, 100)) bitmap.Save(src);
			// A 1000x100 source keeps its 10:1 shape as 200x20.
			Assert.True(ImageHelper.GetFixedRatioImage(src, dest, 200, 200));
			using (var image = Image.FromFile(dest)) Assert.Equal(new Size(200, 20), image.Size);
			Assert.True(ImageHelper.GetFixedSizeImage(src, dest, 200, 200));
			using (var image = Image.FromFile(dest)) Assert.Equal(new Size(200, 200), image.Size);
			// A missing source gives false rather than an exception.
			Assert.False(ImageHelper.GetFixedRatioImage(src + ".missing", dest, 200, 200));
			Assert.False(ImageHelper.GetFixedSizeImage(src + ".missing", dest, 200, 200));
		}

		[Fact]
		public void JsonCharacterCoderRoundTrips()
		{
			var coder = new JsonCharacterCoder();
			var encoded = coder.encode("{\"a\":1,\"b\":\"x;y\"}");
			// Encoding removes every colon, and decoding restores the text exactly, semicolon
			// included.
			Assert.DoesNotContain(":", encoded);
			Assert.Equal("{\"a\":1,\"b\":\"x;y\"}", coder.decode(encoded));
		}

		[Fact]
		public void PostParamsSerializesAndRefusesARepeatedKey()
		{
			var param = new PostParams();
			param.addParam("token", "t");
			param.addParam("page", 2);
			Assert.Equal("{\"token\":\"t\",\"page\":2}", param.jsonSerialize());
			// Keys serialize in insertion order, and adding an existing key throws.
			Assert.Throws<ArgumentException>(() => param.addParam("page", 3));
		}

		[Fact]
		public void XMLParserListsEveryElementBelowTheRoot()
		{
			var list = "<root id=\"0\"><a x=\"1\" y=\"A&amp;B\"><b z=\"2\"/></a><c/></root>".XMLToDictionaryCollection();
			// Every element below the root, nested ones included, appears in document order as its
			// attribute dictionary; the root's own attributes are left out.
			Assert.Equal(3, list.Count);
			Assert.Equal("1", list[0]["x"]);
			Assert.Equal("Aandamp;B", list[0]["y"]);
			Assert.Equal("2", list[1]["z"]);
			Assert.Empty(list[2]);
			// Malformed XML gives null.
			Assert.Null("<root><a></root>".XMLToDictionaryCollection());
		}
	}
}
