using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using EPControl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EPCOMM.Tests
{
	/// <summary>
	/// Does the host's part: creates Comm32, performs its methods and runs the message loop.
	/// </summary>
	static class Host
	{
		public const int SetProp = 0, AssignActions = 1, OpenPort = 2, ClosePort = 3, Send = 4, WaitForCall = 5;

		public static Comm32 Create( bool runMode = true )
		{
			clsAppGlobals.RunMode = runMode;
			Comm32 c = new Comm32();
			c.StaticTypeName = "Comm32";
			c.StaticDescription = "Serial port";
			c.OnModeChange(runMode);
			return c;
		}

		public static void Do( Comm32 c, int method, params object[] values )
		{
			clsAction act = new clsAction(c.getMethod(method));
			for( int n=0; n<values.Length; n++ )
				act.methodParams[n].setProperty(values[n]);
			c.DO(act, null, new EPSTDEventArgs());
		}

		/// <summary>
		/// Gives every event a task, as the host's run-time does; the list gets each event's name
		/// when it is raised.
		/// </summary>
		public static List<string> Watch( Comm32 c )
		{
			List<string> raised = new List<string>();
			clsAppGlobals.OnLoadEventHandler = delegate( bool bIsAction, int ID )
			{
				return new clsTask(delegate { raised.Add(c.getEventNameByID(ID)); });
			};
			for( int n=0; n<c.getEventCount(); n++ )
			{
				clsEventID eid = new clsEventID();
				eid.EventID = c.getEventByIndex(n).getBaseEvent().ID;
				clsPerformerActions task = new clsPerformerActions();
				task.bIsTask = true;
				task.ActionID = eid.EventID;
				Do(c, AssignActions, eid, task);
			}
			return raised;
		}

		/// <summary>
		/// Starts the modem stand-in in this process on a free TCP port that COM&lt;port&gt; names;
		/// the writer gets each line it receives.
		/// </summary>
		public static StringWriter StartModem( short port, params string[] numberAndCommand )
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string tcp = ((IPEndPoint)free.LocalEndpoint).Port.ToString();
			free.Stop();
			StringWriter received = new StringWriter();
			Console.SetOut(received);
			List<string> args = new List<string>(numberAndCommand);
			args.Insert(0, tcp);
			Thread modem = new Thread(delegate() { EPCOMM.Modem.Modem.Main(args.ToArray()); });
			modem.IsBackground = true;
			modem.Start();
			Environment.SetEnvironmentVariable("COM" + port, "127.0.0.1:" + tcp);
			Pump(delegate
			{
				try { new TcpClient("127.0.0.1", int.Parse(tcp)).Close(); return true; }
				catch( SocketException ) { return false; }
			});
			return received;
		}

		public static bool Pump( Func<bool> done )
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while( !done() && DateTime.Now<end )
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return done();
		}
	}
}
