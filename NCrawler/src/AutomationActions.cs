using System;
using System.Threading;

namespace NCrawler {

	public class AutomationActions {
		private SynchronizationContext _UiContext;

		public AutomationActions() {
			// Captures the creating thread's context, so construct this on the UI thread; work is
			// later posted there.
			this._UiContext = SynchronizationContext.Current;
		}

		public T Ask<T>(Func<T> request) {
			T result = default(T);
			this.Do(end => {
				try {
					result = request();
				} finally {
					end();
				}
			});

			return result;
		}

		public void Do(Action action) {
			this.Do(end => {
				try {
					action();
				} finally {
					end();
				}
			});
		}

		public void Do(Action<Action> action) {
			// Waiting on the UI thread would deadlock, since posted work could never run while it
			// blocks.
			if (this._UiContext == SynchronizationContext.Current)
				throw new InvalidCastException("Cannot call AutomationActions in the UI thread");

			// Work runs asynchronously on the UI thread; the caller resumes only once the passed
			// callback sets this call's own event.
			var autoReset = new AutoResetEvent(false);
			this._UiContext.Post(s => action(() => {
				autoReset.Set();
			}), null); 

			autoReset.WaitOne();
		}

	}

}
