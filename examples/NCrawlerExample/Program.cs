using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NCrawler;

namespace NCrawlerExample {
	// Loads a page into a WebBrowser and, from a worker thread, prints the text of the element with
	// the given id and of the elements with the given class, read on the UI thread through AutomationActions.
	// Usage: NCrawlerExample.exe <url> <id> <class>
	static class Program {
		[STAThread]
		static void Main(string[] args) {
			var form = new Form { Text = "NCrawler example", Width = 800, Height = 600 };
			var browser = new WebBrowser { Dock = DockStyle.Fill };
			form.Controls.Add(browser);
			form.Load += (s, e) => {
				var actions = new AutomationActions();
				browser.DocumentCompleted += (sender, loaded) => new Thread(() => {
					var byId = actions.Ask(() => new IdSelector(args[1]).Select(browser.Document).SingleOrDefault()?.InnerText);
					var byClass = actions.Ask(() => new ClassSelector(args[2]).Select(browser.Document).Select(el => el.InnerText).ToList());
					Console.WriteLine("#" + args[1] + ": " + byId);
					byClass.ForEach(text => Console.WriteLine("." + args[2] + ": " + text));
				}).Start();
				browser.Navigate(args[0]);
			};
			Application.Run(form);
		}
	}
}
