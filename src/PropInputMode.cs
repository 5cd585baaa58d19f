/*
 * Wraps the serial input mode enum as an editable property with a descriptor offering two named
 * choices, Text and Binary. The descriptor's static table decides which values are valid, what
 * text is shown and which list index is selected, and the property calls into it for all three.
 * Invalid values become 0 through ToInputMode. Serialization writes the value as an int under key
 * "d" and validates it again when reading it back.
 */
using System;
using EPControl;

namespace EPCOMM
 {
	[Serializable]
	public class PropInputMode : clsProperty, System.Runtime.Serialization.ISerializable, ICloneable
	{
		/// <summary>
		/// Returns p as the enum only when it matches a table entry; any other input, including
		/// null, gives 0.
		/// </summary>
		public static MSCommLib.InputModeConstants ToInputMode( object p )
		{
			if( PropInputModeDesc.IsValidValue( p ))
				return (MSCommLib.InputModeConstants)p;
			else return 0;
		}

		public PropInputMode()
		{
			oValue = (MSCommLib.InputModeConstants)0;
		}

		public PropInputMode( object p )
		{
			oValue = ToInputMode( p );
		}

		object ICloneable.Clone() 
		{ return Clone2(); }

		/// <summary>
		/// Writes the mode as an int, so an invalid oValue is saved as 0.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			int h = (int)ToInputMode( oValue );
			info.AddValue("d", h );
		}

		/// <summary>
		/// An unlisted int read from "d" becomes 0.
		/// </summary>
		protected PropInputMode(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			int h = info.GetInt32("d");
			oValue = ToInputMode( h );
		}
		/// <summary>
		/// Rejects invalid input without touching the stored value and reports the outcome to the
		/// caller.
		/// </summary>
		public override bool setProperty(object oVal)
		{
			if( PropInputModeDesc.IsValidValue( oVal ))
			{
				oValue = ToInputMode( oVal );
				return true;
			}
			else
				return false;
		}
		public override object getCoreValue()
		{
			return oValue;
		}

		public override string ToString()
		{
			return ToDispString();
		}

		public override string ToDispString()
		{
			return PropInputModeDesc.ToString( oValue );
		}
	}


	public class PropInputModeDesc : clsPropertyDesc , ICloneable
	 {
		/// <summary>
		/// Static table shared by all descriptors; index 0 is Text and index 1 is Binary, matching
		/// SelectIndex results.
		/// </summary>
		static private EPControl.stPropertySelection[] selects;
		static PropInputModeDesc() 
		{
			selects = new EPControl.stPropertySelection[2];
			selects[0].sName = "Text";
			selects[0].Value = MSCommLib.InputModeConstants.comInputModeText;
			selects[1].sName = "Binary";
			selects[1].Value = MSCommLib.InputModeConstants.comInputModeBinary;
		}

		/// <summary>
		/// Returns the entry name for v, "" for an unlisted enum value, or the exception message
		/// when v is null or not castable.
		/// </summary>
		public static string ToString( object v )
		{
			string s = "";
			try
			{
				MSCommLib.InputModeConstants x = (MSCommLib.InputModeConstants)v;
				for( int i=0 ; i<selects.Length ; i++ )
				{
					if( x== (MSCommLib.InputModeConstants)selects[i].Value )
						{ s = selects[i].sName; break; }
				}
			}
			catch( Exception f )
			{
				s = f.Message;
			}
			return s;
		}

		object ICloneable.Clone() 
		 { return Clone2(); }

		/// <summary>
		/// Creates the property that SelectIndex and ToDispString read.
		/// </summary>
		protected override void clsInit() 
		{ objProperty = new PropInputMode(); }

		public PropInputModeDesc()
		{	}

		public PropInputModeDesc( int idx,bool common, object sample )
			 : base( idx, common, sample )
		{	}

		static public bool IsValidValue( object x )
		 {
			 if( x == null ) return false;
			 bool ret = false;
			 try
			 {
				 // A boxed int unboxes to the enum as well; other types throw and are reported invalid.
				 MSCommLib.InputModeConstants y = (MSCommLib.InputModeConstants)x;
				 for( int i=0 ; i<selects.Length ; i++ )
				 {
					 if( ((MSCommLib.InputModeConstants)selects[i].Value)== y )
						 {
						 ret = true; break;
						 }
				 }
			 }
			 catch {}
			 return ret;
		 }

		/// <summary>
		/// Converts the current value and returns its table index, e.g. comInputModeBinary gives 1,
		/// or -1 when nothing matches.
		/// </summary>
		public override int SelectIndex()
		{
			MSCommLib.InputModeConstants cur = PropInputMode.ToInputMode( objProperty.getCoreValue() );
			for( int i=0 ; i<selects.Length ; i++ )
			{
				if( ((MSCommLib.InputModeConstants)selects[i].Value)== cur )
					{ return i; }
			}
			return -1;
		}
		public override EPControl.stPropertySelection[] GetSelectionList()
		 { return selects; }

		public override bool allowInPlaceEditing()
		 { return false; }

		public override string ToDispString()
		{ 		  
			return ToString( objProperty.getCoreValue());
		}

	 }
}
