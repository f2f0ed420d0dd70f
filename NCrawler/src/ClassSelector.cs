/*
 * Finds elements whose class string equals a given name by scanning every element in the document.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace NCrawler {
	public class ClassSelector : Selector {
		private readonly string _ClassName;

		public ClassSelector(string className) {
			this._ClassName = className;
		}

		public string ClassName { get { return this._ClassName; } }

		protected override IEnumerable<HtmlElement> SelectCore(HtmlDocument document) {
			foreach(HtmlElement element in document.All) {
				dynamic domEl = element.DomElement;
				var name = (string)domEl.className;
				// Whole-string, case-sensitive match: an element with class "a b" does not match
				// "a".
				if(name == this.ClassName)
					yield return element;
			}
		}
	}
}
