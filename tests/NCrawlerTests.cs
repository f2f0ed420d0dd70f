using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using NCrawler;
using Xunit;

// The test waits on its callers with a timeout, so that a caller that is never released fails it instead of hanging.
#pragma warning disable xUnit1031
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
			ui.IsBackground = true;
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			ready.WaitOne();

			Assert.IsType<InvalidCastException>(onUiThread);
			Assert.Equal(uiThread, actions.Ask(() => Thread.CurrentThread.ManagedThreadId));
			int ranOn = 0;
			actions.Do(() => ranOn = Thread.CurrentThread.ManagedThreadId);
			Assert.Equal(uiThread, ranOn);

			// A failing request releases its caller, and a second caller's end does not release the first.
			Assert.True(Task.Run(() => actions.Ask<int>(() => throw new InvalidOperationException())).Wait(5000));
			Action endFirst = null;
			var first = Task.Run(() => actions.Do(end => endFirst = end));
			SpinWait.SpinUntil(() => endFirst != null);
			Thread.Sleep(100);
			var second = Task.Run(() => actions.Ask(() => 42));
			Assert.True(second.Wait(5000) && second.Result == 42 && !first.IsCompleted);
			endFirst();
			Assert.True(first.Wait(5000));
			actions.Do(Application.ExitThread);
			ui.Join();
		}
	}
}
