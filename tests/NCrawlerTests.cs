using System;
using System.Threading;
using System.Windows.Forms;
using NCrawler;
using Xunit;

namespace Tests
{
	public class NCrawlerTests
	{
		[Fact]
		public void AutomationActionsRunWorkOnTheUIThread()
		{
			AutomationActions actions = null;
			Exception onUiThread = null;
			int uiThread = 0;
			var ready = new ManualResetEvent(false);
			var ui = new Thread(() =>
			{
				SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
				uiThread = Thread.CurrentThread.ManagedThreadId;
				actions = new AutomationActions();
				try { actions.Do(() => { }); } catch (Exception e) { onUiThread = e; }
				ready.Set();
				Application.Run();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			ready.WaitOne();

			Assert.IsType<InvalidCastException>(onUiThread);
			Assert.Equal(uiThread, actions.Ask(() => Thread.CurrentThread.ManagedThreadId));
			int ranOn = 0;
			actions.Do(() => ranOn = Thread.CurrentThread.ManagedThreadId);
			Assert.Equal(uiThread, ranOn);
			actions.Do(Application.ExitThread);
			ui.Join();
		}
	}
}
