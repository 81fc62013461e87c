/*
 * Gives tray tests a storage data service and a UI thread of their own. TestPublisher opens a
 * service host for IPublisher over net.tcp with security off, at the first client endpoint address
 * in the configuration. It counts subscribe and unsubscribe calls and sends messages to the most
 * recent subscriber's callback channel. Tray points the settings at a fresh temp folder through
 * XDG_DATA_HOME, then runs each body on one long-lived STA thread fed by a blocking queue, and
 * rethrows a body's failure on the calling thread. PumpUntil and the reflection helpers let tests
 * wait for message-driven effects and reach non-public members.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Threading;
using System.Windows.Forms;
using IAStorDataMgr;
using IAStorDataMgrSvcInterfaces;

namespace IAStorIcon.Tests
{
	/// <summary>A storage data service of the test's own, at the address of the tray's App.config.</summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class TestPublisher : IPublisher, IDisposable
	{
		/// <summary>
		/// Opened in the constructor and aborted in Dispose, so one instance serves exactly one
		/// host lifetime.
		/// </summary>
		readonly ServiceHost mHost;
		/// <summary>
		/// Guarded by its own lock, since the concurrency mode lets service calls arrive on several
		/// threads at once.
		/// </summary>
		readonly List<ISubscriber> mSubscribers = new List<ISubscriber>();
		/// <summary>
		/// Public so tests can read the counts; Subscribes is raised under the list lock and
		/// Unsubscribes through Interlocked.
		/// </summary>
		public int Subscribes, Unsubscribes;
		/// <summary>
		/// When set before a client subscribes, it is pushed to that client as its first message.
		/// </summary>
		public MessageEventArgs FirstState;

		public TestPublisher()
		{
			var client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
			mHost = new ServiceHost(this);
			// Listens at the first client endpoint's address, so a client built from the same
			// configuration connects here.
			mHost.AddServiceEndpoint(typeof(IPublisher), new NetTcpBinding(SecurityMode.None), client.Endpoints[0].Address);
			mHost.Open();
		}

		public bool Subscribe()
		{
			// The callback channel exists only in the current operation context, so it is captured
			// here, on the calling thread.
			var subscriber = OperationContext.Current.GetCallbackChannel<ISubscriber>();
			lock (mSubscribers)
			{
				mSubscribers.Add(subscriber);
				Subscribes++;
			}
			// The push runs on a pool thread after 200 ms, so Subscribe has already returned to
			// the client when the message arrives.
			if (FirstState != null)
				ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(200); subscriber.Publish(FirstState); });
			return true;
		}

		public bool Unsubscribe()
		{
			// Only counted; the subscriber stays in the list and keeps receiving Publish calls.
			Interlocked.Increment(ref Unsubscribes);
			return true;
		}

		public bool GetClientBit() { return true; }

		public void Publish(MessageEventArgs e)
		{
			// Goes to the last subscriber only; with none subscribed, the index is -1 and the list
			// throws ArgumentOutOfRangeException.
			lock (mSubscribers)
				mSubscribers[mSubscribers.Count - 1].Publish(e);
		}

		/// <summary>
		/// Abort tears the host down at once, without waiting for calls in progress.
		/// </summary>
		public void Dispose() { mHost.Abort(); }
	}

	/// <summary>Runs tray code on a UI thread of its own, with its own settings folder.</summary>
	public static class Tray
	{
		/// <summary>
		/// A GUID makes the folder unique per test run, so saved settings never carry over from an
		/// earlier run.
		/// </summary>
		public static readonly string SettingsFolder = Path.Combine(Path.GetTempPath(), "IAStorIcon.Tests-" + Guid.NewGuid().ToString("N"));

		static Tray()
		{
			// Set in the static constructor, so it is in place before any Tray member runs tray
			// code.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", SettingsFolder);
		}

		public static string SettingsFile { get { return Path.Combine(IAStorUtil.Preferences.SystemPreferencesBuilder.PathtoUserFile, "NAISettings.xml"); } }

		/// <summary>
		/// Empty when no log file has been written yet.
		/// </summary>
		public static string DebugLog { get { return File.Exists(IAStorUtil.DebugLogs.DebugLog.LogFile) ? File.ReadAllText(IAStorUtil.DebugLogs.DebugLog.LogFile) : string.Empty; } }

		// Mono's Windows Forms hands every posted call to the first thread that made a control:
		// all tray code runs on one UI thread that lives as long as the tests.
		static readonly System.Collections.Concurrent.BlockingCollection<Action> mWork = new System.Collections.Concurrent.BlockingCollection<Action>();

		static void UiThread()
		{
			// Blocks while the queue is empty and never ends, because the collection is never
			// completed; IsBackground keeps this thread from holding the process open.
			foreach (var work in mWork.GetConsumingEnumerable())
				work();
		}

		/// <summary>
		/// Started during Tray's type initialisation, so the first use of Tray brings up the
		/// thread.
		/// </summary>
		static readonly Thread mUiThread = StartUiThread();

		static Thread StartUiThread()
		{
			var thread = new Thread(UiThread) { IsBackground = true };
			// The apartment state can only be set before Start; Windows Forms controls need STA.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			return thread;
		}

		public static void Run(Action body)
		{
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				// The finally block always releases the caller, even when the body throws. Calling
				// Run from inside a body would deadlock, since the thread would wait on work
				// queued behind itself.
				mWork.Add(() =>
				{
					try { body(); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				});
				// The wait makes Run synchronous, so each test step finishes before the next is
				// queued.
				done.Wait();
			}
			// The body's exception is wrapped rather than rethrown, so its original stack trace
			// survives as the inner exception.
			if (error != null)
				throw new TargetInvocationException(error);
		}

		public static bool PumpUntil(Func<bool> condition)
		{
			// Ten-second limit; the result is false if the condition still fails at the deadline.
			var until = DateTime.Now.AddSeconds(10);
			while (!condition() && DateTime.Now < until)
			{
				// DoEvents processes messages on the calling thread only, so the condition is
				// meant to be pumped from within a Run body.
				Application.DoEvents();
				Thread.Sleep(20);
			}
			// Checked once more, so a condition that turns true in the last sleep still counts.
			return condition();
		}

		public static T Field<T>(object target, string name)
		{
			// Looks only at non-public instance fields of the runtime type; a private field
			// declared on a base class is not found, and GetValue then fails on null.
			return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		public static void Call(object target, string name, params object[] args)
		{
			// Passing a Type calls a static method on it with a null target; any other object
			// calls an instance or static method on its own type.
			var type = target as Type ?? target.GetType();
			type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).Invoke(target is Type ? null : target, args);
		}
	}
}
