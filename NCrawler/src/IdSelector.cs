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
			// Yields the one element with this id, or nothing when no element has it.
			HtmlElement element = document.GetElementById(this.Id);
			if(element != null)
				yield return element;
		}
	}
}
