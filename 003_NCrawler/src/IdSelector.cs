using System.Collections.Generic;
using System.Windows.Forms;

namespace NCrawler {
	public class IdSelector : Selector {
		private readonly string _Id;

		public IdSelector(string id) {
			this._Id = id;
		}

		public string Id { get { return this._Id; } }

		protected override IEnumerable<HtmlElement> SelectCore(HtmlDocument document) {
			// Always yields exactly one item, even when no element has this id.
			yield return document.GetElementById(this.Id);
		}
	}
}
