/*
 * Provides helpers for a larger program: an HTTP client that sends a GET or a JSON POST to one URL
 * and hands back the response text, image resizing into JPEG files, placeholder swapping for JSON
 * punctuation, a key/value builder turned into JSON, and an XML-to-attribute-dictionary parser.
 * HttpPost takes its URL and body in the constructor. Each get or post call then builds a new
 * request into the shared req field, which its callbacks read back to finish the operation. The
 * asynchronous methods report through a callback as (text, null) on success or (null, exception)
 * on failure. The other helpers are independent static or instance methods.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Drawing;
using System.Drawing.Drawing2D;
using BartonExtension;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;


namespace Utils
{
	/// <summary>
	/// POST机制
	/// </summary>
	public class HttpPost
	{
		/// <summary>
		/// Holds the request of the most recent get or post call; the asynchronous callbacks read
		/// this field rather than a local, so each new call replaces it.
		/// </summary>
		HttpWebRequest req;
		string url;
		/// <summary>
		/// Request body text; only post and post_sync send it, and get ignores it.
		/// </summary>
		string jsonParam;
		/// <summary>
		/// 构造
		/// </summary>
		/// <param name="_url"></param>
		/// <param name="_param"></param>
		public HttpPost(string _url, string _param)
		{
			url = _url;
			jsonParam = _param;
		}
		/// <summary>
		/// 异步get方式
		/// </summary>
		/// <param name="action"></param>
		public void get(Action<String, Exception> action)
		{
			req = WebRequest.Create(url) as HttpWebRequest;
			req.UserAgent = @"Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.2; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
			req.ContentType = "application/json";
			req.Method = "GET";
			req.AllowWriteStreamBuffering = true;
			req.AllowAutoRedirect = true;
			req.KeepAlive = true;
			req.Pipelined = true;
			req.Timeout = 20000;
			// EndGetResponse throws a WebException for HTTP error statuses as well as network
			// failures, so those also reach action as (null, exception).
			req.BeginGetResponse((resp) =>
			{
				try
				{
					Stream newStream = req.EndGetResponse(resp).GetResponseStream();
					string result = string.Empty;
					StreamReader strRead = new StreamReader(newStream, Encoding.UTF8);
					result = strRead.ReadToEnd();
					// Closing the reader also closes the underlying response stream.
					strRead.Close();
					action(result, null);
				}
				catch (Exception e)
				{
					action(null, e);
				}
			}, null);
		}
		/// <summary>
		/// 异步post方式
		/// </summary>
		/// <param name="action"></param>
		public void post(Action<String, Exception> action)
		{
            // The body is encoded first so ContentLength counts bytes rather than characters; for
            // example "é" is one character but two UTF-8 bytes.
            byte[] bytesToSend = Encoding.UTF8.GetBytes(jsonParam);

            req = WebRequest.Create(url) as HttpWebRequest;
            req.UserAgent = @"Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.2; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
            req.ContentType = "application/json";
            req.Method = "POST";
            req.AllowWriteStreamBuffering = true;
            req.AllowAutoRedirect = true;
            req.KeepAlive = true;
            req.Pipelined = true;
            req.ContentLength = bytesToSend.Length;
            // Steps are chained through callbacks: get the request stream, write the body, close
            // the stream, then request the response. A failure at any step is passed to action and
            // ends the chain.
            req.BeginGetRequestStream((x) =>
            {
                try
                {
                    Stream stream = req.EndGetRequestStream(x);
                    stream.BeginWrite(bytesToSend, 0, bytesToSend.Length, (sx) =>
                        {
                            try
                            {
                                stream.EndWrite(sx);
                                stream.Close();
                            }
                            catch (Exception e)
                            {
                                action(null, e);
                                // Returning here keeps a failed write from going on to request a
                                // response.
                                return;
                            }
                            // The response is requested only after the stream is closed, when the
                            // whole body has been sent.
                            req.BeginGetResponse(resp =>
                            {
                                try
                                {
                                    Stream newStream = req.EndGetResponse(resp).GetResponseStream();
                                    string result = string.Empty;
                                    StreamReader strRead = new StreamReader(newStream, Encoding.UTF8);
                                    result = strRead.ReadToEnd();
                                    strRead.Close();
                                    action(result, null);
                                }
                                catch (Exception e)
                                {
                                    action(null, e);
                                }
                            }, null);
                       }, null);
                }
                catch (Exception e)
                {
                    action(null, e);
                }
            }, null);
        }
		/// <summary>
		/// Blocking version of post that uses its own local request instead of the shared field;
		/// exceptions go to the caller instead of a callback.
		/// </summary>
		public string post_sync()
        {
            byte[] bytesToSend = Encoding.UTF8.GetBytes(jsonParam);

            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            req.UserAgent = @"Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.2; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
            req.ContentType = "application/json";
            req.Method = "POST";
            req.ContentLength = bytesToSend.Length;

            Stream stream = req.GetRequestStream();
            stream.Write(bytesToSend, 0, bytesToSend.Length);
            stream.Close();

            Stream newStream = req.GetResponse().GetResponseStream();
            string result = string.Empty;
            StreamReader strRead = new StreamReader(newStream, Encoding.UTF8);
            result = strRead.ReadToEnd();
            // Only the response stream is closed here; the reader wrapping it is left unclosed.
            newStream.Close();
            return result;
        }
	}
	/// <summary>
	/// Both methods return false when the source file does not exist and true after writing a JPEG
	/// to destFile; errors from loading or saving propagate as exceptions.
	/// </summary>
	public class ImageHelper {
		//按比例缩放
        public static bool GetFixedRatioImage(string srcFile, string destFile, int maxWidth, int maxHeight)
        {
            if (!File.Exists(srcFile)) return false;
            int towidth;
            int toheight;
            using (Image originalImage = Image.FromFile(srcFile)) {
                //按比例缩小  
                if (originalImage.Width > maxWidth || originalImage.Height > maxHeight)
                {
                    towidth = maxWidth;
                    toheight = (maxWidth * originalImage.Height) / originalImage.Width;
                    if (toheight > maxHeight)
                    {
                        towidth = (maxHeight * originalImage.Width) / originalImage.Height;
                        toheight = maxHeight;
                    }
                }
                else
                {
                    towidth = originalImage.Width;
                    toheight = originalImage.Height;
                }

                using (Image newImage = new Bitmap(towidth, toheight))
                using (Graphics g = Graphics.FromImage(newImage))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.Clear(Color.Transparent);
                    g.DrawImage(originalImage, new Rectangle(0, 0, towidth, toheight), 0, 0, originalImage.Width, originalImage.Height, GraphicsUnit.Pixel);
                    newImage.Save(destFile, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
            return true;
        }

        //按固定尺寸进行缩放
        public static bool GetFixedSizeImage(string srcFile, string destFile, int destWidth, int destHeight)
        {
            if (!File.Exists(srcFile)) return false;
            int towidth = 0;
            int toheight = 0;

            using (Image originalImage = Image.FromFile(srcFile))
            {
                //按比例缩小  
                if (originalImage.Width > destWidth || originalImage.Height > destHeight)
                {
                    // Picks a source region with the destination's aspect ratio, trimming
                    // whichever side is relatively too long. For 2000×1000 into 400×400, 5 > 2.5,
                    // so the region is 1000×1000 and is scaled to 400×400.
                    if ((float)originalImage.Width / (float)destWidth > (float)originalImage.Height / (float)destHeight)
                    {
                        toheight = originalImage.Height;
                        towidth = (originalImage.Height * destWidth) / destHeight;
                    }
                    else
                    {
                        towidth = originalImage.Width;
                        toheight = (originalImage.Width * destHeight) / destWidth;
                    }
                }
                else
                {
                    // When the source fits both limits, the output takes the source's own size
                    // instead of the requested one, so the image is copied without scaling.
                    towidth = originalImage.Width;
                    toheight = originalImage.Height;
                    destWidth = originalImage.Width;
                    destHeight = originalImage.Height;
                }
                using (Image newImage = new Bitmap(destWidth, destHeight))
                using (Graphics g = Graphics.FromImage(newImage))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g.Clear(Color.Transparent);
                    // The source region starts at (0,0), so the kept part is the top-left area of
                    // the original, not its centre.
                    g.DrawImage(originalImage, new Rectangle(0, 0, destWidth, destHeight), 0, 0, towidth, toheight, GraphicsUnit.Pixel);
                    newImage.Save(destFile, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
            return true;
        }
	}
	/// <summary>
	/// encode swaps each comma, colon, semicolon and double quote for a fixed token, and decode
	/// swaps the tokens back. Text that already contains one of the tokens is also turned into
	/// punctuation by decode.
	/// </summary>
	public class JsonCharacterCoder
	{
		const string DouHao = "x10000";
		const string YinHao = "x10001";
		const string MaoHao = "x10002";
		const string FenHao = "x10003";

		public string encode(string str)
		{
			return str.Replace(",", DouHao).Replace(":", MaoHao).Replace(";",FenHao).Replace("\"", YinHao);
		}
		public string decode(string str)
		{
			return str.Replace(DouHao, ",").Replace(MaoHao, ":").Replace(FenHao, ";").Replace(YinHao, "\"");
		}
	}
	public class PostParams
    {
		/// <summary>
		/// Dictionary.Add throws ArgumentException on a duplicate key, so each key can be added
		/// only once.
		/// </summary>
		private Dictionary<string, object> param { get; set; }
        public PostParams()
        {
            param = new Dictionary<string, object>();
        }
        public void addParam(string key, object value)
        {
            param.Add(key, value);
        }
        public string jsonSerialize()
        {
            // Serialization is handed to the ToJson extension method from the imported namespace.
            return param.ToJson();
        }
	}
	public static class XMLParser
	{
		/// <summary>
		/// Returns one dictionary per element below the root, at any depth and in document order,
		/// mapping attribute local names to values. The root element itself is skipped. Elements
		/// without attributes still add an empty dictionary. On any parse error the message is
		/// printed and null is returned.
		/// </summary>
		public static List<Dictionary<string, string>> XMLToDictionaryCollection(this string xmlString)
		{
            try
            {
                // Every ampersand is replaced before parsing, so "a & b" becomes "a and b", and an
                // entity reference such as "&amp;" becomes the literal text "andamp;".
                xmlString = xmlString.Replace("&", "and");
                byte[] bytes = Encoding.UTF8.GetBytes(xmlString);

                List<Dictionary<string, string>> dicColl;
                using (MemoryStream stream = new MemoryStream(bytes))
                using (TextReader reader = new StreamReader(stream))
                using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null, MaxCharactersFromEntities = 10000000L, IgnoreWhitespace = true }))
                {
                    // Build XDocument from flat file
                    XDocument xdoc = XDocument.Load(xmlReader, LoadOptions.None);
                    // DescendantNodes filtered to XElement yields nested elements of every level,
                    // not only the root's direct children.
                    var elements = xdoc.Root.DescendantNodes().OfType<XElement>();
                    dicColl = new List<Dictionary<string, string>>();
                    foreach (XElement el in elements)
                    {
                        // Get Attribute from XML Element
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        if (el.HasAttributes)
                        {
                            for (XAttribute attribute = el.FirstAttribute; attribute != null; attribute = attribute.NextAttribute)
                            {
                                // Two attributes with the same local name in different namespaces
                                // make Add throw, which the outer catch turns into a null result.
                                dic.Add(attribute.Name.LocalName, attribute.Value);
                            }
                        }
                        dicColl.Add(dic);
                    }
                }
                return dicColl;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
		}
	}
}
