/*
 * Runs in three phases. The synchronous helpers come first, then the two callback-based requests,
 * which are awaited before post_sync runs, then the image and XML helpers on the remaining
 * arguments.
 */
using System;
using System.Threading;
using Utils;

namespace UtilsExample
{
	// Calls each helper of Utils with the command line's inputs and prints what it returns.
	// Usage: UtilsExample.exe <url> <image file> <xml text>
	class Program
	{
		static void Main(string[] args)
		{
			var param = new PostParams();
			param.addParam("from", "UtilsExample");
			var json = param.jsonSerialize();
			Console.WriteLine("PostParams: " + json);

			var coder = new JsonCharacterCoder();
			Console.WriteLine("JsonCharacterCoder: " + coder.encode(json) + " -> " + coder.decode(coder.encode(json)));

			// Holds one count per request. The callback signals on success and on error alike, so
			// Wait returns only after both requests have printed.
			var done = new CountdownEvent(2);
			Action<string, Action<Action<string, Exception>>> call = (name, request) => request((result, e) =>
			{
				Console.WriteLine(name + ": " + (e == null ? result : e.Message));
				done.Signal();
			});
			call("get", new HttpPost(args[0], null).get);
			call("post", new HttpPost(args[0], json).post);
			done.Wait();
			// post_sync throws instead of calling back, so its failure is caught here.
			try
			{
				Console.WriteLine("post_sync: " + new HttpPost(args[0], json).post_sync());
			}
			catch (Exception e)
			{
				Console.WriteLine("post_sync: " + e.Message);
			}

			// Resized copies are written beside the source with .ratio.jpg and .size.jpg appended,
			// and each line prints the returned flag.
			Console.WriteLine("GetFixedRatioImage: " + ImageHelper.GetFixedRatioImage(args[1], args[1] + ".ratio.jpg", 200, 200));
			Console.WriteLine("GetFixedSizeImage: " + ImageHelper.GetFixedSizeImage(args[1], args[1] + ".size.jpg", 200, 200));

			var elements = args[2].XMLToDictionaryCollection();
			Console.WriteLine("XMLToDictionaryCollection: " + (elements == null ? "null" : elements.Count + " elements"));
			if (elements != null)
				elements.ForEach(e => Console.WriteLine("  " + string.Join(", ", e)));
		}
	}
}
