// Stand-in for the host's framework library (EPControl), which no registry serves: the
// interfaces a performer implements, with the members that the performer and the example call.
namespace EPControl
{
	public interface IPerformer
	{
		short Version { get; }
		void OnModeChange( bool bRun );
		IEvent getEventByID( int eventID );
	}

	public interface Iepid
	{
		string InstanceName { get; }
	}

	public interface IProperties
	{
		int Count { get; }
		clsPropertyDesc this[int index] { get; }
		clsPropertyDesc GetDescObject( int index );
		void setProperty( int index, object key, object oValue );
		void OnPropertyChange( int index, object rawData, ref bool bReload );
		bool Changed { get; set; }
	}

	public interface IUIResource
	{
		IUIText[] GetUITexts();
	}

	/// <summary>
	/// A group of texts that the host can translate.
	/// </summary>
	public interface IUIText
	{
	}

	public interface IEvent
	{
		clsEPEvent getBaseEvent();
	}

	/// <summary>
	/// The designer surface that owns a performer.
	/// </summary>
	public interface IEPUIDesigner
	{
	}
}
