/*
 * Wraps a serial handshaking enum as an editable property and pairs it with a descriptor that
 * offers four named choices. The descriptor's static table drives validation, display text and
 * selection index, and the property hands each of these tasks to it. Values not found in the table
 * collapse to 0 through ToHandshaking. Serialization stores the value as an int under key "d" and
 * runs it back through the same check on load.
 */
using System;
using EPControl;

namespace EPCOMM
 {
	[Serializable]
	public class PropHandshaking : clsProperty, System.Runtime.Serialization.ISerializable, ICloneable
	{
		/// <summary>
		/// Returns p as the enum only when it matches a table entry; null, other types or unlisted
		/// numbers yield 0 instead of throwing.
		/// </summary>
		public static MSCommLib.HandshakeConstants ToHandshaking( object p )
		{
			if( PropHandshakingDesc.IsValidValue( p ))
				return (MSCommLib.HandshakeConstants)p;
			else return 0;
		}

		public PropHandshaking()
		{
			oValue = (MSCommLib.HandshakeConstants)0;
		}

		public PropHandshaking( object p )
		{
			oValue = ToHandshaking( p );
		}

		object ICloneable.Clone() 
		{ return Clone2(); }

		/// <summary>
		/// Stores the value as a plain int so the payload does not depend on the enum type; an
		/// invalid oValue is written as 0.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			int h = (int)ToHandshaking( oValue );
			info.AddValue("d", h );
		}

		/// <summary>
		/// An int outside the table, such as 7, loads as 0 instead of failing.
		/// </summary>
		protected PropHandshaking(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
		{
			int h = info.GetInt32("d");
			oValue = ToHandshaking( h );
		}
		/// <summary>
		/// Unlike the object constructor, this rejects invalid input and leaves the current value
		/// unchanged.
		/// </summary>
		public override bool setProperty(object oVal)
		{
			if( PropHandshakingDesc.IsValidValue( oVal ))
			{
				oValue = ToHandshaking( oVal );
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
			return PropHandshakingDesc.ToString( oValue );
		}
	}


	public class PropHandshakingDesc : clsPropertyDesc , ICloneable
	 {
		/// <summary>
		/// Shared by every instance; the entry order fixes the indexes that SelectIndex returns.
		/// </summary>
		static private EPControl.stPropertySelection[] selects;
		static PropHandshakingDesc() 
		{
			selects = new EPControl.stPropertySelection[4];
			selects[0].sName = "None";
			selects[0].Value = MSCommLib.HandshakeConstants.comNone;
			selects[1].sName = "comXOnXOff";
			selects[1].Value = MSCommLib.HandshakeConstants.comXOnXOff;
			selects[2].sName = "comRTS";
			selects[2].Value = MSCommLib.HandshakeConstants.comRTS;
			selects[3].sName = "comRTSXOnXOff";
			selects[3].Value = MSCommLib.HandshakeConstants.comRTSXOnXOff;
		}

		/// <summary>
		/// Returns the matching entry name, or "" for an enum value with no entry; when v cannot be
		/// cast (a string, or null, whose unboxing throws) the exception message becomes the text.
		/// </summary>
		public static string ToString( object v )
		{
			string s = "";
			try
			{
				MSCommLib.HandshakeConstants x = (MSCommLib.HandshakeConstants)v;
				for( int i=0 ; i<selects.Length ; i++ )
				{
					if( x== (MSCommLib.HandshakeConstants)selects[i].Value )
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
		/// Supplies the property that SelectIndex and ToDispString read, starting at 0.
		/// </summary>
		protected override void clsInit() 
		{ objProperty = new PropHandshaking(); }

		public PropHandshakingDesc()
		{	}

		public PropHandshakingDesc( int idx,bool common, object sample )
			 : base( idx, common, sample )
		{	}

		static public bool IsValidValue( object x )
		 {
			 if( x == null ) return false;
			 bool ret = false;
			 try
			 {
				 // A boxed int, such as the deserialized value, unboxes to the enum as well; other
				 // types throw here and are reported invalid.
				 MSCommLib.HandshakeConstants y = (MSCommLib.HandshakeConstants)x;
				 for( int i=0 ; i<selects.Length ; i++ )
				 {
					 if( ((MSCommLib.HandshakeConstants)selects[i].Value)== y )
						 {
						 ret = true; break;
						 }
				 }
			 }
			 catch {}
			 return ret;
		 }

		/// <summary>
		/// Maps the current value to its table position, e.g. comRTS gives 2; -1 means the
		/// converted value matches no entry.
		/// </summary>
		public override int SelectIndex()
		{
			MSCommLib.HandshakeConstants cur = PropHandshaking.ToHandshaking( objProperty.getCoreValue() );
			for( int i=0 ; i<selects.Length ; i++ )
			{
				if( ((MSCommLib.HandshakeConstants)selects[i].Value)== cur )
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
