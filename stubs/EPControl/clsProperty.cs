// Stand-in for the host's framework library (EPControl): property values and the descriptors
// that the host's property sheet shows.
using System;
using System.Runtime.Serialization;

namespace EPControl
{
	/// <summary>
	/// One entry of a fixed list of choices.
	/// </summary>
	public struct stPropertySelection
	{
		public string sName;
		public object Value;
	}

	/// <summary>
	/// Holds one property value; a design stores the value object.
	/// </summary>
	[Serializable]
	public class clsProperty : ISerializable
	{
		protected object oValue;

		public clsProperty()
		{
		}

		protected clsProperty( SerializationInfo info, StreamingContext context )
		{
			oValue = info.GetValue("v", typeof(object));
		}

		public virtual void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			info.AddValue("v", oValue);
		}

		/// <summary>
		/// Returns true only when the value changed.
		/// </summary>
		public virtual bool setProperty( object oVal )
		{
			if( Equals(oValue, oVal) )
				return false;
			oValue = oVal;
			return true;
		}

		public bool setProperty( object key, object oVal )
		{
			return setProperty(oVal);
		}

		public bool IsMultipleValued()
		{
			return false;
		}

		public virtual object getCoreValue()
		{
			return oValue;
		}

		public object getCoreValue( object key )
		{
			return getCoreValue();
		}

		public object getValue()
		{
			return oValue;
		}

		public virtual string ToDispString()
		{
			return ToString(oValue);
		}

		public override string ToString()
		{
			return ToDispString();
		}

		public object Clone2()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// The host keys its property editors on the owner; this stand-in has no editors.
		/// </summary>
		public static void AssignOwner( object owner )
		{
		}

		public static string ToString( object v )
		{
			return v==null ? "" : v.ToString();
		}

		public static int ToInt( object v )
		{
			return Convert.ToInt32(v);
		}

		public static short ToInt16( object v )
		{
			return Convert.ToInt16(v);
		}

		public static bool ToBool( object v )
		{
			return Convert.ToBoolean(v);
		}
	}

	/// <summary>
	/// The value of a SetProp parameter: which property of the performer to change.
	/// </summary>
	public class clsPerformerProp
	{
		public int PropertyID;
		public object AdditionalID;
	}

	public class clsPropPerformerProp : clsProperty
	{
	}

	/// <summary>
	/// Describes a property: its index, the value object and how the sheet may edit it.
	/// </summary>
	public class clsPropertyDesc
	{
		public clsProperty objProperty;
		public bool bReadOnly;
		public bool bRuntimeReadOnly;
		public int nAttributes;
		protected IPerformer owner;

		public clsPropertyDesc()
		{
			clsInit();
		}

		public clsPropertyDesc( int idx, bool common, object sample )
		{
			clsInit();
			objProperty.setProperty(sample);
		}

		protected virtual void clsInit()
		{
			objProperty = new clsProperty();
		}

		public void SetOwner( IPerformer performer )
		{
			owner = performer;
		}

		public virtual stPropertySelection[] GetSelectionList()
		{
			return null;
		}

		public virtual int SelectIndex()
		{
			return -1;
		}

		public virtual bool allowInPlaceEditing()
		{
			return true;
		}

		public virtual string ToDispString()
		{
			return objProperty.ToDispString();
		}

		public object Clone2()
		{
			clsPropertyDesc d = (clsPropertyDesc)MemberwiseClone();
			d.objProperty = (clsProperty)objProperty.Clone2();
			return d;
		}
	}

	public class clsPropBoolDesc : clsPropertyDesc
	{
		public clsPropBoolDesc( int idx, bool common, object sample ) : base(idx, common, sample)
		{
		}
	}

	/// <summary>
	/// A property whose value is run-time data, such as text to send.
	/// </summary>
	public class clsPropRunData1Desc : clsPropertyDesc
	{
		public clsPropRunData1Desc( int idx, bool common, object sample ) : base(idx, common, sample)
		{
		}
	}

	/// <summary>
	/// A property holding a DataBind.
	/// </summary>
	public class PropDataBindDesc : clsPropertyDesc
	{
		public PropDataBindDesc( int idx, bool common, object sample ) : base(idx, common, sample)
		{
		}
	}

	/// <summary>
	/// A parameter naming a property; bRestrictToOwner limits it to the owner's properties.
	/// </summary>
	public class clsPropPerformerPropDesc : clsPropertyDesc
	{
		public bool bRestrictToOwner;
		public bool bAllowInPlaceEdit = true;

		protected override void clsInit()
		{
			objProperty = new clsPropPerformerProp();
		}

		public override bool allowInPlaceEditing()
		{
			return bAllowInPlaceEdit;
		}
	}

	/// <summary>
	/// A parameter naming an event (a clsEventID).
	/// </summary>
	public class clsPropEventDesc : clsPropertyDesc
	{
		public bool bWritableEvent = true;

		public clsPropEventDesc( int idx, bool common, object sample ) : base(idx, common, sample)
		{
		}
	}

	/// <summary>
	/// A parameter naming the host's action or task (a clsPerformerActions).
	/// </summary>
	public class clsPropActionsDesc : clsPropertyDesc
	{
		public clsPropActionsDesc( int idx, bool common, object sample ) : base(idx, common, sample)
		{
		}
	}
}
