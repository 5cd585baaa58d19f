// Does the host's part for Comm32, and no more (the designer and its run-time are not rebuilt
// here): creates it as the host does, gives every event a task that prints it, then applies the
// steps given on the command line in order, and closes the page.
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using EPControl;

namespace EPCOMM.Example
{
	class Host
	{
		static Comm32 comm;

		[STAThread]
		static void Main( string[] args )
		{
			comm = new Comm32();
			comm.StaticTypeName = "Comm32";
			comm.StaticDescription = "Serial port and caller-ID modem";
			clsAppGlobals.RunMode = true;
			comm.OnModeChange(true);
			clsAppGlobals.OnLoadEventHandler = new fnLoadEventHandler(loadTask);
			assignActions();
			foreach( string step in args )
				apply(step);
			comm.OnClosing();
		}

		/// <summary>
		/// The host's run-time loads the task with that ID; here the ID is the event's, and its
		/// task prints the event.
		/// </summary>
		static clsTask loadTask( bool bIsAction, int ID )
		{
			return new clsTask(delegate( object sender, EventArgs e )
			{
				Console.WriteLine("{0} Error={1} CallerID={2}", comm.getEventNameByID(ID),
					comm.getProperty(property("Error"), null), comm.getProperty(property("CallerID"), null));
			});
		}

		static void assignActions()
		{
			for( int n=0; n<comm.getEventCount(); n++ )
			{
				clsAction act = new clsAction(method("AssignActions"));
				clsEventID eid = new clsEventID();
				eid.EventID = comm.getEventByIndex(n).getBaseEvent().ID;
				act.methodParams[0].setProperty(eid);
				clsPerformerActions actions = new clsPerformerActions();
				actions.bIsTask = true;
				actions.ActionID = eid.EventID;
				act.methodParams[1].setProperty(actions);
				comm.DO(act, null, new EPSTDEventArgs());
			}
		}

		static clsMethod method( string name )
		{
			for( int n=0; n<comm.getMethodCount(); n++ )
			{
				if( comm.getMethod(n).MethodName==name )
					return comm.getMethod(n);
			}
			return null;
		}

		static int property( string name )
		{
			for( int n=0; n<comm.Count; n++ )
			{
				if( comm.GetPropertyName(n)==name )
					return n;
			}
			return -1;
		}

		static void apply( string step )
		{
			string arg = step.Substring(step.IndexOf(':') + 1);
			if( step.StartsWith("wait:") )
			{
				DateTime end = DateTime.Now.AddSeconds(double.Parse(arg));
				while( DateTime.Now<end )
				{
					Application.DoEvents();
					Thread.Sleep(10);
				}
			}
			else if( step=="props" )
			{
				for( int n=0; n<comm.Count; n++ )
					Console.WriteLine("{0} = {1}", comm.GetPropertyName(n), comm[n].ToDispString());
			}
			else if( step.StartsWith("row:") )
			{
				string[] fv = arg.Split(new char[] { '=' }, 2);
				DataTable table = new DataTable();
				table.Columns.Add(fv[0]);
				table.Rows.Add("");
				table.Rows.Add(fv[1]);
				DataBind db = new DataBind();
				db.BoundField = fv[0];
				comm.setProperty(property("DataBind"), null, db);
				CurrencyManager rows = (CurrencyManager)new BindingContext()[table];
				db.Bind(rows);
				rows.Position = 1;
			}
			else if( step.StartsWith("save:") )
			{
				using( FileStream f = File.Create(arg) )
					new BinaryFormatter().Serialize(f, comm);
			}
			else if( step.StartsWith("load:") )
			{
				Comm32 loaded;
				using( FileStream f = File.OpenRead(arg) )
					loaded = (Comm32)new BinaryFormatter().Deserialize(f);
				comm.OnClosing();
				comm = loaded;
				comm.OnDeserialize();
				assignActions();
			}
			else if( step.IndexOf('=')>0 )
				setProp(step.Substring(0, step.IndexOf('=')), step.Substring(step.IndexOf('=') + 1));
			else if( method(step)!=null )
				comm.DO(new clsAction(method(step)), null, new EPSTDEventArgs());
			else
				Console.WriteLine("Unknown step: {0}", step);
		}

		/// <summary>
		/// Performs SetProp; for a property with a fixed list the text names the entry.
		/// </summary>
		static void setProp( string name, string text )
		{
			int index = property(name);
			if( index<0 )
			{
				Console.WriteLine("Unknown property: {0}", name);
				return;
			}
			object value = text;
			stPropertySelection[] list = comm[index].GetSelectionList();
			if( list!=null )
			{
				foreach( stPropertySelection s in list )
				{
					if( s.sName==text )
						value = s.Value;
				}
			}
			clsAction act = new clsAction(method("Set property"));
			clsPerformerProp pp = new clsPerformerProp();
			pp.PropertyID = index;
			act.methodParams[0].setProperty(pp);
			act.methodParams[1].setProperty(value);
			comm.DO(act, null, new EPSTDEventArgs());
		}
	}
}
