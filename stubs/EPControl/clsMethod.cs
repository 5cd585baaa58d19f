// Stand-in for the host's framework library (EPControl): methods that a performer offers,
// actions that perform them, and events that run the task assigned to them.
using System;

namespace EPControl
{
	public class clsMethod
	{
		public IPerformer owner;
		private string sName;
		private string sDesc;
		private int nID;
		private string[] paramNames;
		private string[] paramDescs;
		private clsPropertyDesc[] paramTypes;

		public clsMethod( string name, string desc, int id, int paramCount )
		{
			sName = name;
			sDesc = desc;
			nID = id;
			paramNames = new string[paramCount];
			paramDescs = new string[paramCount];
			paramTypes = new clsPropertyDesc[paramCount];
		}

		public string MethodName { get { return sName; } }
		public string MethodDesc { get { return sDesc; } }
		public int MethodID { get { return nID; } }
		public int ParamCount { get { return paramTypes.Length; } }

		/// <summary>
		/// Sets the texts shown to the user, which may be translated.
		/// </summary>
		public void SetDescription( string name, string desc )
		{
			sName = name;
			sDesc = desc;
		}

		public void setParamDesc( int index, string name, string desc )
		{
			paramNames[index] = name;
			paramDescs[index] = desc;
		}

		public void setParameterType( int index, clsPropertyDesc type )
		{
			paramTypes[index] = type;
		}

		public clsPropertyDesc getParameterType( int index )
		{
			return paramTypes[index];
		}
	}

	/// <summary>
	/// The method that changes a property of its performer.
	/// </summary>
	public class clsMethodSetProp : clsMethod
	{
		public clsMethodSetProp( string name, string desc, int id, int paramCount ) : base(name, desc, id, paramCount)
		{
		}
	}

	/// <summary>
	/// One performing of a method, with a value for each of its parameters.
	/// </summary>
	public class clsAction
	{
		public int nMethodID;
		public clsProperty[] methodParams;

		public clsAction( clsMethod method )
		{
			nMethodID = method.MethodID;
			methodParams = new clsProperty[method.ParamCount];
			for( int n=0; n<methodParams.Length; n++ )
				methodParams[n] = (clsProperty)method.getParameterType(n).objProperty.Clone2();
		}
	}

	/// <summary>
	/// What the host's run-time performs when an event occurs.
	/// </summary>
	public class clsTask
	{
		private EventHandler work;

		public clsTask( EventHandler work )
		{
			this.work = work;
		}

		public void Execute( object sender, EventArgs e )
		{
			work(sender, e);
		}
	}

	public class clsEPEvent : IEvent
	{
		private int nID;
		private clsTask task = null;

		public clsEPEvent( int id )
		{
			nID = id;
		}

		public int ID { get { return nID; } }

		public clsEPEvent getBaseEvent()
		{
			return this;
		}

		public void setTask( clsTask t )
		{
			task = t;
		}

		/// <summary>
		/// Raises the event: runs the task set on it, if any.
		/// </summary>
		public void epHandler( object sender, EventArgs e )
		{
			if( task!=null )
				task.Execute(sender, e);
		}
	}

	public class clsPerformer
	{
		public int ControlID;
		public int PageID;
	}

	public class clsEventID
	{
		public int EventID;
		public clsPerformer EventOwner;
	}

	/// <summary>
	/// Names the host's action (bIsTask false) or task to run.
	/// </summary>
	public class clsPerformerActions
	{
		public bool bIsTask;
		public int ActionID;
	}

	public class EPSTDEventArgs : EventArgs
	{
	}
}
