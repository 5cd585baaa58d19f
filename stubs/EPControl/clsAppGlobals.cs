// Stand-in for the host's framework library (EPControl): the host's globals, its UI texts,
// design serialization and data binding.
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace EPControl
{
	/// <summary>
	/// Returns the host's task for an action (bIsAction) or a task ID.
	/// </summary>
	public delegate clsTask fnLoadEventHandler( bool bIsAction, int ID );

	public class clsAppGlobals
	{
		public static clsUIText objUIText = new clsUIText();
		public static bool RunMode = false;
		public static fnLoadEventHandler OnLoadEventHandler = null;

		/// <summary>
		/// Tells the user of an exception a performer caught.
		/// </summary>
		public static void NotifyException( object sender, Exception e )
		{
			Console.Error.WriteLine("{0}: {1}", sender, e.Message);
		}
	}

	/// <summary>
	/// A group of texts a performer registers with their defaults; the host translates them by
	/// category, base ID and index.
	/// </summary>
	public class clsUIMessages : IUIText
	{
		private string[] texts;

		public clsUIMessages( ushort count, ushort catID, string typeName, ushort baseID, string groupName )
		{
			texts = new string[count];
		}

		public void SetDefault( ushort index, string text )
		{
			texts[index] = text;
		}

		internal string GetDefault( ushort index )
		{
			return texts[index];
		}
	}

	/// <summary>
	/// The host's texts in the user's language; this stand-in has only the defaults.
	/// </summary>
	public class clsUIText
	{
		public string GetText( clsUIMessages group, ushort index )
		{
			return group.GetDefault(index);
		}
	}

	/// <summary>
	/// The host's own text groups.
	/// </summary>
	public class ep
	{
		/// <summary>
		/// Performer categories; index 3 is communication.
		/// </summary>
		public static clsUIMessages objCtrlTypes = new clsUIMessages(4, 0, "", 0, "Categories");

		static ep()
		{
			objCtrlTypes.SetDefault(3, "Communication");
		}
	}

	/// <summary>
	/// Saves a performer's version and every property's value object, and loads the values back.
	/// </summary>
	public class clsPerformerSerializer
	{
		private IPerformer performer;

		public clsPerformerSerializer( IPerformer performer )
		{
			this.performer = performer;
		}

		public void Save( SerializationInfo info, StreamingContext context )
		{
			IProperties props = (IProperties)performer;
			info.AddValue("VERSION", performer.Version);
			for( int n=0; n<props.Count; n++ )
				info.AddValue("p" + n, props.GetDescObject(n).objProperty);
		}

		public void Load( SerializationInfo info, StreamingContext context )
		{
			IProperties props = (IProperties)performer;
			for( int n=0; n<props.Count; n++ )
				props.GetDescObject(n).objProperty = (clsProperty)info.GetValue("p" + n, typeof(clsProperty));
		}
	}

	public class BLOBRow
	{
	}

	public delegate void fnOnRowIndexChange( object sender, DataRow row, BLOBRow blobRow );

	/// <summary>
	/// Binds a property to the field BoundField of the host's table: when the host moves to
	/// another row, the handler set by SetOnRowChange gets that row.
	/// </summary>
	[Serializable]
	public class DataBind
	{
		public string BoundField = "";
		[NonSerialized]
		private fnOnRowIndexChange onRowChange = null;

		public void SetOnRowChange( fnOnRowIndexChange handler )
		{
			onRowChange = handler;
		}

		/// <summary>
		/// Follows the host's table through its currency manager.
		/// </summary>
		public void Bind( CurrencyManager table )
		{
			table.PositionChanged += delegate( object sender, EventArgs e )
			{
				if( onRowChange!=null )
					onRowChange(this, ((DataRowView)table.Current).Row, null);
			};
		}
	}
}
