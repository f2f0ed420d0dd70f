/*
 * Base for element queries: subclasses supply the matching elements, and Select can swap each
 * match for its direct children that pass a stored predicate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace NCrawler {
	public abstract class Selector {
		private Func<HtmlElement, bool> selectChildren;

		protected abstract IEnumerable<HtmlElement> SelectCore(HtmlDocument document);

		public IEnumerable<HtmlElement> Select(HtmlDocument document) {
			IEnumerable<HtmlElement> result = this.SelectCore(document);
			// With a predicate set, the matched elements themselves are dropped and only their
			// filtered direct children are returned.
			if(this.selectChildren != null)
				return result.SelectMany(e => e.Children.OfType<HtmlElement>()).Where(this.selectChildren);

			return result;
		}

		/// <summary>
		/// Overwrites any earlier predicate on this same instance and returns it, so calls can
		/// chain.
		/// </summary>
		public Selector SelectChildren(Func<HtmlElement, bool> predicate) {
			this.selectChildren = predicate;
			return this;
		}

		public void ForEach(HtmlDocument document, Action<HtmlElement> action) {
			foreach(HtmlElement element in this.Select(document))
				action(element);
		}

		/// <summary>
		/// A bare string converts to an id selector.
		/// </summary>
		public static implicit operator Selector(string id) {
			return new IdSelector(id);
		}

	}
}
