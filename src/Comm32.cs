/*
 * Wraps the MSComm ActiveX serial-port control as a performer: a hidden user control that exposes
 * 29 indexed properties, seven events and six methods to a host. Some tables are built once per
 * type (names, method objects) and some once per instance (property descriptors, event objects).
 * Host actions arrive through DO, which opens or closes the port, sends the Output property after
 * expanding its backslash escapes, assigns actions to events or sets a property. Property changes
 * flow through setProperty into OnPropertyChange, which pushes them onto the control. WaitForCall
 * runs a modem dialogue (reset, wait for OK, send the Caller ID command, wait for OK, then read
 * Caller ID lines): axMSComm1_OnComm assembles received characters into lines in dataBuffer, and
 * processEvent advances _status and raises the OK, ERROR, RING and GotCallerID events. Localized
 * names come from clsUIMessages tables that InitUIRes builds when the type name or description is
 * assigned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Runtime.Serialization;
using MSCommLib;
using EPControl;

namespace EPCOMM
{
	/// <summary>
	/// This class implements a performer that communicates through a comm port
	/// </summary>
	[Serializable()]
	[System.Drawing.ToolboxBitmap(typeof(Comm32), "Comm32.bmp")]
	public class Comm32 : System.Windows.Forms.UserControl, IPerformer, Iepid, IProperties, ISerializable, IUIResource
	{
		/// <summary>
		/// Tracks the modem dialogue. Unknown, the initial value and the value openPort sets, turns
		/// the line parser in OnComm off. waitForCall sets WaitCaller_Reset, and processEvent
		/// advances it on each OK or ERROR reply.
		/// </summary>
		private EnumModemStatus _status = EnumModemStatus.Unknown;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// escape and escaped are parallel strings: in Output, the character after a backslash is
		/// looked up in escape and replaced by the character at the same position in escaped, so \n
		/// becomes a line feed and \r a carriage return.
		/// </summary>
		private string escape = @"nr0";
		private string escaped = "\n\r0";
		private int nParentID = 0;
		private Image instImg = null;
		private const short VERSION = 1;
		private static string TYPENAME;
		private static string sDesc;
		private static Image DefImg = null;
		private int nID = 0;
		/// <summary>
		/// This instance's event objects, indexed by event ID minus IDE_GotData, so IDs 100 to 106
		/// fill slots 0 to 6.
		/// </summary>
		private IEvent[] EPevents = new IEvent[eventCount];
		private clsEPEvent eGotData = new clsEPEvent(IDE_GotData);
		private clsEPEvent eCTSLineChanged = new clsEPEvent(IDE_CTSLineChanged);

		private clsEPEvent eError = new clsEPEvent(IDE_Error);
		private clsEPEvent eOK = new clsEPEvent(IDE_OK);
		private clsEPEvent eRing = new clsEPEvent(IDE_RING);
		private clsEPEvent eGotCallerID = new clsEPEvent(IDE_GotCallerID);
		private clsEPEvent eErrorRes = new clsEPEvent(IDE_ErrorRes);

		private IEPUIDesigner grpOwner = null;
		private bool bDirty = false;
		/// <summary>
		/// Event IDs are consecutive from 100. EventIDtoIndex, initEvents and the order of
		/// EventNames all rely on that, so a new event needs the next number and a larger
		/// eventCount.
		/// </summary>
		private const int IDE_GotData = 100; 
		private const int IDE_CTSLineChanged = 101;
		private const int IDE_Error = 102;
		private const int IDE_OK = 103;
		private const int IDE_RING = 104;
		private const int IDE_GotCallerID = 105;
		private const int IDE_ErrorRes = 106;
		/// <summary>
		/// Characters of the modem line currently being received. It is emptied after each carriage
		/// return that completes a non-empty line.
		/// </summary>
		private string dataBuffer;
		private AxMSCommLib.AxMSComm axMSComm1;
		private static short eventCount = 7;
		private static string[] EventNames = new string[eventCount];
		private static string[] EventDescs = new string[eventCount];
		/// <summary>
		/// Indexed by the ID_ constants, and its length must equal PropertyCount.
		/// </summary>
		private clsPropertyDesc[] propDescs = new clsPropertyDesc[PropertyCount];
		/// <summary>
		/// Method IDs double as indexes into objMethods and into the method UI text tables, so
		/// MethodCount must stay one past the highest ID.
		/// </summary>
		private const int IDM_SetProp = 0;
		private const int IDM_AssignActs = 1;
		private const int IDM_Open = 2;
		private const int IDM_Close = 3;
		private const int IDM_Send = 4;
		private const int IDM_WaitForCall = 5;
		private const int MethodCount = 6;
		/// <summary>
		/// Shared by every instance. getMethod re-points each method's owner to the calling
		/// instance before handing it out.
		/// </summary>
		private static clsMethod[] objMethods = new clsMethod[MethodCount];
		/// <summary>
		/// Property IDs index propDescs, PROPNames, PROPDescs and the property UI text tables.
		/// OnDeserialize replays them in this order, starting at 1.
		/// </summary>
		private const short ID_Name = 0;
		private const short ID_Left = 1;
		private const short ID_Top = 2;
		private const short ID_Width = 3;
		private const short ID_Height = 4;
		private const short ID_Enabled = 5;
		private const short ID_Visible = 6;
		private const short ID_TabOrder = 7;
		private const short ID_Port = 8;
		private const short ID_DTREnable = 9;
		private const short ID_EOFEnable = 10;
		private const short ID_Handshaking = 11;
		private const short ID_InBufferCount = 12;
		private const short ID_Input = 13;
		private const short ID_InputLength = 14;
		private const short ID_InputMode = 15;
		private const short ID_NullDiscard = 16;
		private const short ID_OutBufferSize = 17;
		private const short ID_ParityReplace = 18;
		private const short ID_RThreshold = 19;
		private const short ID_RTSEnable = 20;
		private const short ID_Settings = 21;
		private const short ID_SThreshold = 22;
		private const short ID_Open = 23;
		private const short ID_Output = 24;
		private const short ID_DataBind = 25;
		private const short ID_Error = 26;
		private const short ID_CallerIDCmd = 27;
		private const short ID_CallerID = 28;
		private const short PropertyCount = 29;
		private const ushort CatID = 97;
		private static string[] PROPNames = new string[PropertyCount];
		private static string[] PROPDescs = new string[PropertyCount];

		/// <summary>
		/// Created only by InitUIRes. The getters that read them depend on a StaticTypeName or
		/// StaticDescription assignment having happened first.
		/// </summary>
		private static clsUIMessages objUIType;
		private static clsUIMessages objUIProperty;
		private static clsUIMessages objUIPropertyDesc;
		private static clsUIMessages objUIEvent;
		private static clsUIMessages objUIEventDesc;
		private static clsUIMessages objUIMethod;
		private static clsUIMessages objUIMethodDesc;
		

        /// <summary>
        /// Row-change callback registered when DataBind is set. It copies the bound field of the
        /// new current row into Output, so a later Send transmits that value. Nothing is copied
        /// when there is no binding, no row or an empty BoundField.
        /// </summary>
        private void onRowIndexChange(object sender, DataRow row, BLOBRow blobRow)
        {
			
            DataBind db = propDescs[ID_DataBind].objProperty.getCoreValue() as DataBind;
            if( db!=null && row!=null && row.ItemArray!=null )
            {
                string field=db.BoundField;
                if( field.Length>0 )
                    propDescs[ID_Output].objProperty.setProperty( clsProperty.ToString(row[field]) );
            }
        }

		private void onError( Exception e )
		{
			// The message is stored before the event fires so handlers can read it from the Error
			// property.
			propDescs[ID_Error].objProperty.setProperty(e.Message);
			eError.epHandler(this,new System.EventArgs());
		}
		
		/// <summary>
		/// Handles one complete line received from the modem
		/// and updates the modem status accordingly.
		/// </summary>
		private void processEvent()
		{
            // dataBuffer is null only before the first character ever arrives; OnComm calls this
            // only with a non-empty line.
            if(dataBuffer!=null)
            {
			    if( dataBuffer=="OK" )
			    {
				    eOK.epHandler(this,new System.EventArgs());
                    // Two OK replies move the dialogue forward. The OK to ATZ (Reset) triggers the
                    // Caller ID command, and the OK to that command (EnableCallerID) reaches Wait.
                    // An OK in any other state only raises the OK event.
                    if( _status==EnumModemStatus.WaitCaller_Reset )
                    {
                        _status = EnumModemStatus.WaitCaller_EnableCallerID;
                        // CallerIDCommand is read at this moment and terminated with a carriage
                        // return, so editing it while waiting affects the next dialogue.
                        this.axMSComm1.Output = clsProperty.ToString(propDescs[ID_CallerIDCmd].objProperty.getCoreValue())+"\r";                        
                    }
                    else if( _status==EnumModemStatus.WaitCaller_EnableCallerID )
                    {
                        _status = EnumModemStatus.WaitCaller_Wait;
                    }
			    }
			    else if( dataBuffer=="ERROR" )
			    {
				    // An ERROR reply in any state parks the dialogue in WaitCaller_Error. Later OK
				    // replies no longer advance it until waitForCall runs again.
				    _status = EnumModemStatus.WaitCaller_Error;
				    eErrorRes.epHandler(this,new System.EventArgs());
			    }
                else if( dataBuffer=="RING" )
                {
                    eRing.epHandler(this,new System.EventArgs());
                }
                else if( _status==EnumModemStatus.WaitCaller_Wait )
                {
                    // Caller ID lines are only read in the Wait state. For example, "NMBR = 12345"
                    // has length 12 and begins with NMBR, and Substring(7) after the seven
                    // characters "NMBR = " gives "12345" as CallerID.
                    if( dataBuffer.Length>7 )
                    {
                        string cmd = dataBuffer.Substring(0,4);
                        if( cmd=="NMBR" )
                        {
                            this.propDescs[ID_CallerID].objProperty.setProperty(dataBuffer.Substring(7).Trim());
                            this.eGotCallerID.epHandler(this,new System.EventArgs());
                        }
                    }

                }
            }
		}

		/// <summary>
		/// Handles every MSComm OnComm notification. Only receive events while waiting for a call
		/// feed the line buffer; after OpenPort the data stay for the Input property. GotData is
		/// raised for every comm event, including non-receive events such as CTS changes or errors.
		/// </summary>
		private void axMSComm1_OnComm(object sender, System.EventArgs e)
		{
			// Status Unknown means the port was opened by OpenPort or WaitForCall was never run.
			// In that case received data stay in the control's buffer for the Input property
			// instead of being parsed.
			if (axMSComm1.CommEvent == (short)OnCommConstants.comEvReceive && _status != EnumModemStatus.Unknown) 
			{
				// waitForCall sets InputLen to 1, so each Input read yields one character and this
				// loop drains the buffer one character at a time.
				while(axMSComm1.InBufferCount > 0)
                {
					Object input = axMSComm1.Input;
					if(input != null)
                    {
                        string s = input.ToString();
                        // Line assembly trace: for the bytes "\r\nOK\r\n", the first carriage
                        // return finds an empty buffer and is ignored, the line feeds are dropped,
                        // O and K accumulate, and the second carriage return hands "OK" to
                        // processEvent before the buffer is emptied.
                        if (s == "\r")
                        {
                            if( dataBuffer!=null && dataBuffer.Length>0 )
                            {
                                processEvent();
                                dataBuffer = "";
                            }
                        }
                        else if (s != "\n")
                        {
                            if (dataBuffer == null)
                                dataBuffer = s;
                            else
                                dataBuffer += s;
                        }
					}
	            }
			}
			else if (axMSComm1.CommEvent == (short)OnCommConstants.comEvCTS)
				eCTSLineChanged.epHandler(this,e);
			eGotData.epHandler(this,e);
		}

		/// <summary>
		/// Closes only an open port. Failures go through onError and are not rethrown, so DO's
		/// exception handler does not see them.
		/// </summary>
		private void ClosePort()
		{
			try
			{
				if( axMSComm1.PortOpen )
					axMSComm1.PortOpen = false;
			}
			catch( Exception ex )
			{
				onError( ex );
			}
		}

        /// <summary>
        /// Opens the port if needed and starts the Caller ID dialogue that processEvent continues
        /// on each modem reply. Errors raise the Error event instead of propagating.
        /// </summary>
        private void waitForCall()
        {
            try
            {
                // An already open port is reused as it is, with whatever port number it was opened
                // on.
                if (!axMSComm1.PortOpen)
                {
                    axMSComm1.CommPort = clsProperty.ToInt16(this.propDescs[ID_Port].objProperty.getCoreValue());
                    axMSComm1.PortOpen = true;
                }
                if (!axMSComm1.PortOpen)
                {
                    throw new Exception("Cannot open com port");
                }
                // DTR, RTS, threshold, input length and text mode are forced here regardless of
                // the matching properties, because the line parser in OnComm needs one-character
                // text reads.
                axMSComm1.DTREnable = true;
                axMSComm1.RTSEnable = true;
                // RThreshold 1 makes MSComm raise OnComm for every received character.
                axMSComm1.RThreshold=1;
                axMSComm1.InputLen = 1;
                axMSComm1.Handshaking = PropHandshaking.ToHandshaking( propDescs[ID_Handshaking].objProperty.getCoreValue() );
                // Text mode makes Input return strings, which OnComm compares with "\r" and "\n".
                axMSComm1.InputMode = InputModeConstants.comInputModeText;
                axMSComm1.NullDiscard = clsProperty.ToBool(propDescs[ID_NullDiscard].objProperty.getCoreValue());
                // The status must be set before the reset command is sent, so that the modem's OK
                // reply is taken as the answer to ATZ.
                _status = EnumModemStatus.WaitCaller_Reset;
                axMSComm1.Output = "\rATZ\r";
            }
            catch( Exception ex )
            {
                onError( ex );
				// On failure the handshake lines are dropped again so the modem is not left
				// signalled as ready.
				axMSComm1.DTREnable = false;
				axMSComm1.RTSEnable = false;
            }
        }


		/// <summary>
		/// Applies the performer's port settings to a fresh open for plain data exchange. The modem
		/// parser stays off, so received data are read through the Input property.
		/// </summary>
		private void openPort()
		{
			try
			{
				// MSComm accepts a new CommPort only while the port is closed, so an open port is
				// closed before the settings are reapplied.
				if( axMSComm1.PortOpen )
					axMSComm1.PortOpen = false;
				axMSComm1.CommPort = clsProperty.ToInt16(this.propDescs[ID_Port].objProperty.getCoreValue());
				axMSComm1.RThreshold = clsProperty.ToInt16(this.propDescs[ID_RThreshold].objProperty.getCoreValue());
				axMSComm1.DTREnable = clsProperty.ToBool(this.propDescs[ID_DTREnable].objProperty.getCoreValue());
				axMSComm1.Handshaking = PropHandshaking.ToHandshaking( propDescs[ID_Handshaking].objProperty.getCoreValue() );
				axMSComm1.InputMode = PropInputMode.ToInputMode( this.propDescs[ID_InputMode].objProperty.getCoreValue() );
				axMSComm1.InputLen = clsProperty.ToInt16(propDescs[ID_InputLength].objProperty.getCoreValue());
				axMSComm1.NullDiscard = clsProperty.ToBool(propDescs[ID_NullDiscard].objProperty.getCoreValue());
				// RTS is raised here whatever the RTSEnable property holds.
				axMSComm1.RTSEnable = true;
				_status = EnumModemStatus.Unknown;

				axMSComm1.PortOpen = true;
			}
			catch( Exception ex )
			{
				onError( ex );
			}

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Comm32));
            this.axMSComm1 = new AxMSCommLib.AxMSComm();
            ((System.ComponentModel.ISupportInitialize)(this.axMSComm1)).BeginInit();
            this.SuspendLayout();
            // 
            // axMSComm1
            // 
            this.axMSComm1.Enabled = true;
            this.axMSComm1.Location = new System.Drawing.Point(0, 0);
            this.axMSComm1.Name = "axMSComm1";
            this.axMSComm1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axMSComm1.OcxState")));
            this.axMSComm1.Size = new System.Drawing.Size(38, 38);
            this.axMSComm1.TabIndex = 0;
            // 
            // Comm32
            // 
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.axMSComm1);
            this.Name = "Comm32";
            this.Size = new System.Drawing.Size(40, 40);
            ((System.ComponentModel.ISupportInitialize)(this.axMSComm1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

		/// <summary>
		/// Order matters: InitializeComponent creates axMSComm1 and sets the size that
		/// initPropertyTypes reads for Width and Height. The OnComm handler is attached last, after
		/// the event objects exist.
		/// </summary>
		private void Init()
		{
			InitializeComponent();

			initPropertyTypes();
			initEvents();

			this.axMSComm1.OnComm += new EventHandler(axMSComm1_OnComm);
		}
		/// <summary>
		/// The names, the method table and the default image are shared by every instance.
		/// </summary>
		static Comm32()
		{
			initPropertyNames();
			// initMethodEventNames must run before any InitUIRes call, because InitUIRes copies
			// method names and descriptions out of objMethods.
			initMethodEventNames();
			// Loaded from the embedded resource named in the ToolboxBitmap attribute; ImageIcon
			// falls back to it.
			DefImg = new Bitmap(typeof(Comm32), "Comm32.bmp");
		}
		public Comm32()
		{
			Init();
		}

		/// <summary>
		/// Returns the type name
		/// </summary>
		public string StaticTypeName
		{
			get
			{
				return clsAppGlobals.objUIText.GetText(objUIType, 0);
			}
			set
			{
				// Assigning rebuilds every UI text table from TYPENAME and sDesc. The getter
				// returns the localized text, not necessarily the value just assigned.
				TYPENAME = value;
				InitUIRes();
			}
		}

		/// <summary>
		/// Returns the category of this kind of contol (performer)
		/// </summary>
		public string StaticCategory
		{
			get
			{
				return clsAppGlobals.objUIText.GetText(ep.objCtrlTypes, 3);
			}
		}

		public string StaticParentCategory
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// Returns the description
		/// </summary>
		public string StaticDescription
		{
			get
			{
				return clsAppGlobals.objUIText.GetText(objUIType, 1);
			}
			set
			{
				sDesc = value;
				InitUIRes();
			}
		}

		/// <summary>
		/// Returns the image (bitmap) representing the performer
		/// </summary>
		public Image ImageIcon
		{
			get
			{
				// A per-instance image overrides the shared default.
				if( instImg==null )
					return DefImg;
				else
					return instImg;
			}
			set
			{
				instImg = value;
			}
		}
		#region IEPid interface
		public string InstanceName
		{
			get
			{
				// A null stored name is reported as an empty string.
				object val = propDescs[ID_Name].objProperty.getCoreValue();
				if( val==null )
					return "";
				else
					return val.ToString();
			}
			set
			{
				propDescs[ID_Name].objProperty.setProperty(value);
				// Changed ignores assignments in run mode, so renaming at run time does not mark
				// the performer dirty.
				Changed = true;
			}
		}
		/// <summary>
		/// ID is a sequence number assigned to the performer
		/// </summary>
		public int ID
		{
			get
			{
				return nID;
			}
			set
			{
				nID = value;
			}
		}
		#endregion
		/// <summary>
		/// Event names and descriptions are stored in slot order (event ID minus 100), and method
		/// objects at their IDM_ index. InitUIRes later copies both into the UI tables as
		/// untranslated defaults.
		/// </summary>
		static private void initMethodEventNames()
		{
			//initializing events
			EventNames[0] = "OnComm";
			EventDescs[0] = "It occurs when new data are received. InBuffer property holds the data received.";

			EventNames[1] = "CTSLineChanged";
			EventDescs[1] ="It occurs when CTS line changed.";

			EventNames[2] = "Error";
			EventDescs[2] ="It occurs when accessing the comm port failed. The Error property holds the error message";

			EventNames[3] = "OK";
			EventDescs[3] ="It occurs when the modem sends back OK";

			EventNames[4] = "Ring";
			EventDescs[4] ="It occurs when the modem sends back RING";

			EventNames[5] = "GotCallerID";
			EventDescs[5] ="It occurs when a Caller ID is detected.";

			EventNames[6] = "ErrorResponse";
			EventDescs[6] ="It occurs when the modem sends back ERROR";

			// SetProperty takes two parameters. The first picks one of this performer's own
			// properties (restricted to the owner, not editable in place) and the second holds the
			// new value.
			objMethods[IDM_SetProp] = new clsMethodSetProp(
				"Set property", "Change the property of this object", IDM_SetProp, 2);
						
			objMethods[IDM_SetProp].setParamDesc(0, "Property", "The property to change");
			clsPropPerformerPropDesc ppp = new clsPropPerformerPropDesc();
			ppp.bRestrictToOwner = true;
			ppp.nAttributes = 2;
			ppp.bAllowInPlaceEdit=false;
			objMethods[IDM_SetProp].setParameterType(0, ppp);

			objMethods[IDM_SetProp].setParamDesc(1, "Value", "The value to set the property to");
			objMethods[IDM_SetProp].setParameterType(1, new clsPropertyDesc());


			objMethods[IDM_AssignActs] = new clsMethod(
				"AssignActions", "Assign actions to an event.", IDM_AssignActs, 2);

			objMethods[IDM_AssignActs].setParamDesc(0, "Event", "The event to assign the actions to.");
			// The event parameter of AssignActions starts out pointing at GotData. Its owner is a
			// placeholder performer with IDs 0.
			clsEventID eid = new clsEventID();
			clsPerformer p = new clsPerformer();
			p.ControlID = 0;//instance ID
			p.PageID = 0;
			eid.EventID = IDE_GotData;
			eid.EventOwner = p;
			clsPropEventDesc objPED = 
				new clsPropEventDesc(0, false, eid);
			objPED.bWritableEvent = false;
			objMethods[IDM_AssignActs].setParameterType(0, objPED);

			objMethods[IDM_AssignActs].setParamDesc(1, "Actions", "The action(s) to be assigned to the event.");
			clsPropActionsDesc objPAD = new clsPropActionsDesc(1, false, null);
			objMethods[IDM_AssignActs].setParameterType(1, objPAD);


			//------------------------------------------
			objMethods[IDM_Open] = new clsMethod("OpenPort", "Open the comm port.", IDM_Open, 0);

			objMethods[IDM_Close] = new clsMethod("ClosePort", "Close the comm port.", IDM_Close, 0);

			objMethods[IDM_Send] = new clsMethod(
				"Send", "Send the data in the OutputBuffer to the comm port.", IDM_Send, 0);

			objMethods[IDM_WaitForCall] = new clsMethod("WaitForCall", 
														"This method opens the comm port " +
														"and enables Caller ID detection using the command specified by the " +
														"CallerIDCommand property. When a phone call is received and a Caller ID is detected, " +
														"GotCallerID event occurs and the CallerID property is the Caller ID.", 
														IDM_WaitForCall, 0);
		}
		
		/// <summary>
		/// Maps an event ID to its EPevents slot. For example, 104 (RING) gives 4, while 99 gives
		/// -1 and 107 gives 7, which is not below 7, so -1.
		/// </summary>
		public static int EventIDtoIndex( int ID )
		{
			int idx = ID-IDE_GotData;
			if( idx>=eventCount || idx<0 )
				idx = -1;
			return idx;
		}

		/// <summary>
		/// Each event object goes into the slot computed as its ID minus IDE_GotData, the same
		/// mapping EventIDtoIndex uses.
		/// </summary>
		private void initEvents()
		{
			EPevents[IDE_GotData-IDE_GotData] = eGotData;
			EPevents[IDE_CTSLineChanged-IDE_GotData] = eCTSLineChanged;

			EPevents[IDE_Error-IDE_GotData] = eError;
			EPevents[IDE_OK-IDE_GotData] = eOK;
			EPevents[IDE_RING-IDE_GotData] = eRing;
			EPevents[IDE_GotCallerID-IDE_GotData] = eGotCallerID;
			EPevents[IDE_ErrorRes-IDE_GotData] = eErrorRes;
		}
		/// <summary>
		/// index is the slot (event ID minus IDE_GotData), not the event ID.
		/// </summary>
		public void SetEventObject(int index, IEvent ev)
		{
			EPevents[index] = ev;
		}

		public short Version
		{
			get
			{
				return VERSION;
			}
		}
		
		public int ParentID
		{
			get
			{
				return nParentID;
			}
			set
			{
				nParentID = value;
			}
		}
		
		public void OnLanguageChange()
		{
		}

		public void setDefault()
		{
			// Stores the current name back through the property object, using InstanceName's
			// empty-string fallback for null.
			string s = InstanceName;
			propDescs[ID_Name].objProperty.setProperty(s);

		}

		public void OnDeserialize()
		{
			try
			{
				bool bReload=false;
				// Replays every property except Name (index 0) so the restored values reach the
				// control. rawData is null because OnPropertyChange reads the stored value
				// instead. Each call swallows its own exceptions.
				for( int n=1; n<PropertyCount; n++ )
					OnPropertyChange(n, null, ref bReload);
				OnModeChange(clsAppGlobals.RunMode);
			}
			catch
			{
			}
		}

		public void setRunData( string dataName, object data )
		{
		}
		public object getRunData(  string dataName )
		{
			return null;
		}

		/// <summary>
		/// Called when the run/design mode changes
		/// </summary>
		/// <param name="bRun">true for run mode, false for design mode</param>
		public void OnModeChange( bool bRun )
		{
			// Hides the control in run mode; design mode leaves visibility as it is.
			if( bRun==true )
			{
				this.Visible=false;
			}
		}

		public void OnClosing()
		{
			// Closes the port when the host shuts down.
			ClosePort();
		}
		public void OnRebindData()
		{

		}

		/// <summary>
		/// Retrieve the owner object (IEPUIDesigner) of this performer
		/// </summary>
		public IEPUIDesigner GroupOwner
		{
			get
			{
				return grpOwner;
			}
			set
			{
				grpOwner = value;
			}
		}

		public int getMethodCount()
		{
			return MethodCount;
		}
		
		/// <summary>
		/// Because objMethods is static, the owner of the method and of each parameter type is
		/// reset to this instance on every call. The localized name and description are applied
		/// before returning. Out-of-range indexes give null.
		/// </summary>
		public clsMethod getMethod( int index )
		{
			if( index>=0 && index<MethodCount )
			{
				objMethods[index].owner = this;
				for( int n=0; n<objMethods[index].ParamCount; n++ )
				{
					objMethods[index].getParameterType(n).SetOwner(this);
				}

				objMethods[index].SetDescription( clsAppGlobals.objUIText.GetText(objUIMethod, (ushort)index), 
					clsAppGlobals.objUIText.GetText(objUIMethodDesc, (ushort)index) );
				return objMethods[index];
			}
			return null;
		}
		
		public DialogResult SetActionParameters( clsMethod Method,
			clsAction objAct )
		{
			return DialogResult.Retry;
		}

		public void OnSetMethodParameter( clsMethod Method )
		{
		}

		public void DO( clsAction objAction, object sender, EPSTDEventArgs e ) 
		{
			try
			{
				// Error is reset to OK before each action. Afterwards it holds OK unless a port
				// operation in this action reported a failure through onError.
				propDescs[ID_Error].objProperty.setProperty("OK");

				switch( objAction.nMethodID )
				{
				case IDM_SetProp:
				{
					// Parameter 0 carries the chosen property and its AdditionalID, which serves
					// as the key for multi-valued properties. Parameter 1's value is fetched for
					// that same key.
					clsPropPerformerProp pPP = 
						objAction.methodParams[0] as clsPropPerformerProp;
					clsPerformerProp pP = objAction.methodParams[0].getValue() 
						as clsPerformerProp;
					if( pP!=null && pPP!=null )
					{
						setProperty(
							pP.PropertyID, pP.AdditionalID,
							objAction.methodParams[1].getCoreValue(pP.AdditionalID)
							);
					}
					break;
					}
				case IDM_AssignActs:
					// Resolves the chosen event by ID and attaches the task that the host's
					// OnLoadEventHandler builds for the selected actions. Nothing is attached when
					// the handler is not set or the event ID is unknown.
					clsEventID pEID = objAction.methodParams[0].getCoreValue() 
						as clsEventID;
					if( pEID!=null )
					{
						clsPerformerActions actions = objAction.methodParams[1].getCoreValue() as clsPerformerActions;
						if( actions!=null )
						{
							IEvent evt = getEventByID( pEID.EventID );
							if( evt!=null )
							{
								if( clsAppGlobals.OnLoadEventHandler!=null )
								{
									clsTask t = clsAppGlobals.OnLoadEventHandler(!actions.bIsTask, actions.ActionID);
									evt.getBaseEvent().setTask( t );
								}
							}
						}
					}
					break;
				case IDM_Open:
					openPort();
					break;
				case IDM_Close:
					ClosePort();
					break;
				case IDM_Send:
                {
					// Output is expanded by parseSendingText before sending. For example, typing
					// AT\r sends A, T and a carriage return.
					string s = parseSendingText(clsProperty.ToString(propDescs[ID_Output].objProperty.getCoreValue()));
					axMSComm1.Output = s;
					break;
                 }
                case IDM_WaitForCall:
                    waitForCall();
                    break;
				}

			}
			catch( Exception eex )
			{
				// Exceptions from any branch, including a Send on a closed port, go to the host's
				// NotifyException instead of propagating.
				clsAppGlobals.NotifyException(this, eex);
			}
		}

		private bool isHex(char c)
		{
			return ( (c>='0' && c<='9') ||
				(c>='a' && c<='f') ||
				(c>='A' && c<='F') );
		}
		/// <summary>
		/// Returns true only when every character is a hex digit; an empty string passes.
		/// parseSendingText always passes exactly two characters.
		/// </summary>
		private bool isHex( string s )
		{
			for( int n=0; n<s.Length; n++ )
				if( !isHex(s[n]) )
					return false;
			return true;
		}

		/// <summary>
		/// Expands backslash escapes in outgoing text by scanning from one backslash to the next.
		/// Literal runs are copied, each escape is replaced, and the remainder after the escape
		/// becomes the new text.
		/// </summary>
		private string parseSendingText( string text )
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			int p = text.IndexOf('\\');
			while(p>=0)
			{
				sb.Append(text.Substring(0,p) );
				if( p<text.Length-1 )
				{
					// A doubled backslash yields one literal backslash.
					if( text[p+1]=='\\' )
                        sb.Append('\\');
					else
					{
                        char c = text[p + 1];
                        if (c == '0')
                        {
                            // \0xNN needs at least four characters after the backslash. For
                            // example, \0x0D gives n = 13, a carriage return.
                            if (p < text.Length - 4)
                            {
                                if (text[p + 2] == 'x' || text[p + 2]=='X')
                                {
                                    string s = text.Substring(p + 3, 2);
                                    if (isHex(s))
                                    {
                                        int n = int.Parse(s, System.Globalization.NumberStyles.HexNumber);
                                        // p advances by 3 so the shared Substring(p + 2) below
                                        // skips all five characters of \0xNN.
                                        p += 3;
                                        sb.Append((char)n);
                                    }
                                    else
                                        sb.Append(c);
                                }
                                else
                                    sb.Append(c);

                            }
                            else
                                sb.Append(c);
                        }
                        else
	                    {
		                    // Known escapes are n and r. Any other letter loses its backslash and
		                    // is kept, so \q gives q.
		                    int idx = escape.IndexOf( c );
		                    if( idx>=0 )
			                    sb.Append( escaped[idx] );
                            else
                                sb.Append(c);
	                    }
					}
					// Skips the backslash and the escape character; the next search starts after
					// them.
					text = text.Substring(p+2);
				}
				else
				{
					// A backslash at the very end of the text is sent literally.
					sb.Append("\\");
					text = "";
					break;
				}

				p = text.IndexOf('\\');
			}
			sb.Append(text);
			return sb.ToString();
		}

		public int getEventCount()
		{
			return eventCount;
		}
		public IEvent getEventByIndex(int Index )
		{
			if( Index>=0 && Index<EPevents.Length )
				return EPevents[Index];
			return null;
		}

		/// <summary>
		/// Unknown IDs give null through EventIDtoIndex's -1.
		/// </summary>
		public IEvent getEventByID( int eventID )
		{
			int idx = EventIDtoIndex(eventID);
			if( idx>=0 && idx<EPevents.Length )
				return EPevents[idx];

			return null;
		}
		public string getEventNameByID( int eventID )
		{
			int idx = EventIDtoIndex(eventID);
			// Names are looked up in the localized event table by slot, not by ID.
			if( idx>=0 && idx<EventNames.Length )
				return clsAppGlobals.objUIText.GetText(objUIEvent, (ushort)idx);
			return "";
		}
		public string getEventDescByID( int eventID )
		{
			int idx = EventIDtoIndex(eventID);
			if( idx>=0 && idx<EventDescs.Length )
				return clsAppGlobals.objUIText.GetText(objUIEventDesc, (ushort)idx);

			return "";
		}

		public string DistributionFiles()
		{
			// A comma-separated list of the files this performer needs deployed alongside it.
			return "AxInterop.MSCommLib.dll,Interop.MSCommLib.dll,MSCOMM32.OCX,MSCommLib.dll";
		}

		/// <summary>
		/// Untranslated default texts, indexed by property ID. InitUIRes installs them as defaults
		/// of the property UI tables.
		/// </summary>
		private static void initPropertyNames()
		{
			PROPNames[ID_Name] = "Name";
			PROPDescs[ID_Name] = "The performer name";

			PROPNames[ID_Left] = "Left";
			PROPDescs[ID_Left] = "Left side position";

			PROPNames[ID_Top] = "Top";
			PROPDescs[ID_Top] = "Top side position";

			PROPNames[ID_Width] = "Width";
			PROPDescs[ID_Width] = "Width";

			PROPNames[ID_Height] = "Height";
			PROPDescs[ID_Height] = "Height";

			PROPNames[ID_Visible] = "Visible";
			PROPDescs[ID_Visible] = "Determines whether it is visible or hidden";

			PROPNames[ID_Enabled] = "Enabled";
			PROPDescs[ID_Enabled] = "Indicates whether it is enabled.";

			PROPNames[ID_TabOrder] = "TabOrder";
			PROPDescs[ID_TabOrder] = "Determines the order it gets focus when the user press TAB key.";

			PROPNames[ID_Port] = "Port";
			PROPDescs[ID_Port] = "Comm port number.";

			PROPNames[ID_DTREnable] = "DTREnable";
			PROPDescs[ID_DTREnable] = "Determines whether to enable the Data Terminal Ready (DTR) line during communications. Typically, the Data Terminal Ready signal is sent by a computer to its modem to indicate that the computer is ready to accept incoming transmission.";

			PROPNames[ID_EOFEnable] = "EOFEnable";
			PROPDescs[ID_EOFEnable] = "The EOFEnable property determines if the MSComm control looks for End Of File (EOF) characters during input. If an EOF character is found, the input will stop and the OnComm event will fire with the CommEvent property set to comEvEOF.";

			PROPNames[ID_Handshaking] = "Handshaking";
			PROPDescs[ID_Handshaking] = "Sets and returns the hardware handshaking protocol.";

			PROPNames[ID_InBufferCount] = "InBufferCount";
			PROPDescs[ID_InBufferCount] = "Returns the number of characters waiting in the receive buffer. This property is not available at design time.";

			PROPNames[ID_Input] = "Input";
			PROPDescs[ID_Input] = "Returns and removes a stream of data from the receive buffer. This property is not available at design time and is read-only at run time.";

			PROPNames[ID_InputLength] = "InputLength";
			PROPDescs[ID_InputLength] = "Sets and returns the number of characters the Input property reads from the receive buffer.";

			PROPNames[ID_InputMode] = "InputMode";
			PROPDescs[ID_InputMode] = "Sets or returns the type of data retrieved by the Input property.";

			PROPNames[ID_NullDiscard] = "NullDiscard";
			PROPDescs[ID_NullDiscard] = "Determines whether null characters are transferred from the port to the receive buffer.";

			PROPNames[ID_OutBufferSize] = "OutBufferSize";
			PROPDescs[ID_OutBufferSize] = "Sets and returns the size, in bytes, of the transmit buffer.";

			PROPNames[ID_ParityReplace] = "ParityReplace";
			PROPDescs[ID_ParityReplace] = "Sets and returns the character that replaces an invalid character in the data stream when a parity error occurs.";

			PROPNames[ID_RThreshold] = "RThreshold";
			PROPDescs[ID_RThreshold] = "Sets and returns the number of characters to receive before the MSComm control sets the CommEvent property to comEvReceive and generates the OnComm event.";

			PROPNames[ID_RTSEnable] = "RTSEnable";
			PROPDescs[ID_RTSEnable] = "Determines whether to enable the Request To Send (RTS) line. Typically, the Request To Send signal that requests permission to transmit data is sent from a computer to its attached modem.";

			PROPNames[ID_Settings] = "Settings";
			PROPDescs[ID_Settings] = "Sets and returns the baud rate, parity, data bit, and stop bit parameters.";

			PROPNames[ID_SThreshold] = "SThreshold";
			PROPDescs[ID_SThreshold] = "Sets and returns the minimum number of characters allowable in the transmit buffer before the MSComm control sets the CommEvent property to comEvSend and generates the OnComm event.";

			PROPNames[ID_Open] = "Open";
			PROPDescs[ID_Open] = "Indicates whether the comm port is open.";

			PROPNames[ID_Output] = "Output";
			// This text documents the escapes that parseSendingText expands when Send runs.
			PROPDescs[ID_Output] = "When Send method is executed the contents of this property is sent to the comm port."+
				" use \\r for <enter>, \\n for <Line Feed>, \\0xnn for hex number where n is 0-9 and a-f or A-F, for example, \\0x0D is for number 0D (13 in decimal).";

			PROPNames[ID_DataBind] = "DataBind";
			PROPDescs[ID_DataBind] = "Link the property Output to a database field.";

			PROPNames[ID_Error] = "Error";
			PROPDescs[ID_Error] = "The error message when Error event occurs.";
			PROPNames[ID_CallerIDCmd] = "CallerIDCommand";
			PROPDescs[ID_CallerIDCmd] = "This is the command to enable Caller ID detection. Check your modem manual to find the correct command to enable Caller ID detection. Or you may try the following commands to see which one works for your modem: "+
				"AT#CID=2\r\nAT%CCID=1\r\nAT+VCID=1\r\nAT%CCID=2\r\nAT#CC1\r\nAT*ID1"
				;
			PROPNames[ID_CallerID]= "CallerID";
			PROPDescs[ID_CallerID] = "When GotCallerID event occurs this property is the Caller ID detected";
		}


		/// <summary>
		/// Initialize supported property type descriptions
		/// </summary>
		private void initPropertyTypes()
		{
			// Each descriptor sits at its own ID with its initial value as the last argument. The
			// flags set afterwards mark properties that cannot be edited at design time or at run
			// time.
			propDescs[ID_Name] = new clsPropertyDesc(ID_Name, false, "");
			propDescs[ID_Name].bRuntimeReadOnly = true;
			propDescs[ID_Name].nAttributes = 1;

			propDescs[ID_Left] = new clsPropertyDesc(ID_Left, true, 0);
			propDescs[ID_Top] = new clsPropertyDesc(ID_Top, true, 0);
			// Width and Height start from the current control size, which InitializeComponent has
			// already set.
			propDescs[ID_Width] = new clsPropertyDesc(ID_Width, true, Width);
			propDescs[ID_Height] = new clsPropertyDesc(ID_Height, true, Height);
			propDescs[ID_Enabled] = new clsPropBoolDesc(
				ID_Enabled, true, true);
			propDescs[ID_Enabled].bReadOnly = true;
			propDescs[ID_Enabled].bRuntimeReadOnly = true;

			propDescs[ID_Visible] = new clsPropBoolDesc(
				ID_Visible, true, true);
			propDescs[ID_Visible].bReadOnly = true;
			propDescs[ID_Visible].bRuntimeReadOnly = true;
			propDescs[ID_TabOrder] = new clsPropertyDesc(ID_TabOrder, true,(Int16)0);
			propDescs[ID_Port] = new clsPropertyDesc(ID_Port, false,(Int16)1);
			propDescs[ID_DTREnable] = new clsPropBoolDesc(ID_DTREnable, false, true);
			propDescs[ID_EOFEnable] = new clsPropBoolDesc(ID_EOFEnable,false,false);
			propDescs[ID_Handshaking] = new PropHandshakingDesc(ID_Handshaking, false, 
				HandshakeConstants.comNone);
			propDescs[ID_InBufferCount] = new clsPropertyDesc(ID_InBufferCount, false, (Int16)0);
			propDescs[ID_Input] = new clsPropertyDesc(ID_Input, false, "");
			propDescs[ID_Input].bReadOnly = true;
			propDescs[ID_InputLength] = new clsPropertyDesc(ID_InputLength, false, (Int16)0);
			propDescs[ID_InputLength].bReadOnly = true;
			propDescs[ID_InputLength].bRuntimeReadOnly = true;
			// The default input mode is binary for OpenPort; waitForCall forces text mode
			// regardless.
			propDescs[ID_InputMode] = new PropInputModeDesc(ID_InputMode, false, InputModeConstants.comInputModeBinary);
			propDescs[ID_NullDiscard] = new clsPropBoolDesc(ID_NullDiscard, false, false);
			propDescs[ID_OutBufferSize] = new clsPropertyDesc(ID_OutBufferSize, false, (Int16)0);
			propDescs[ID_ParityReplace] = new clsPropertyDesc(ID_ParityReplace, false, "?");
			propDescs[ID_RThreshold] = new clsPropertyDesc(ID_RThreshold, false, (Int16)1);
			propDescs[ID_RTSEnable] = new clsPropBoolDesc(ID_RTSEnable, false, true);
			propDescs[ID_Settings] = new clsPropertyDesc(ID_Settings, false, "9600,n,8,1");

			propDescs[ID_SThreshold] = new clsPropertyDesc(ID_SThreshold, false, (Int16)1);

			propDescs[ID_Open] = new clsPropBoolDesc(ID_Open, false, false);
			propDescs[ID_Open].bReadOnly = true;
			propDescs[ID_Open].bRuntimeReadOnly = true;

			propDescs[ID_Output] = new clsPropRunData1Desc( ID_Output, false, "");
			propDescs[ID_DataBind] = new PropDataBindDesc(ID_DataBind, false, null);
			propDescs[ID_Error] = new clsPropertyDesc(ID_Error, false, "");
			propDescs[ID_Error].bReadOnly = true;
			propDescs[ID_Error].bRuntimeReadOnly = true;

			propDescs[ID_CallerIDCmd] = new clsPropertyDesc(ID_CallerIDCmd, false, "AT#CID=1");

			propDescs[ID_CallerID] = new clsPropertyDesc(ID_CallerID, false, "");
			propDescs[ID_CallerID].bReadOnly=true;
			propDescs[ID_CallerID].bRuntimeReadOnly=true;

			// Called after every descriptor exists, so all of them can be given this owner.
			clsProperty.AssignOwner(this);
		}

		/// <summary>
		/// Retrieve the number of supported properties
		/// </summary>
		public int Count
		{
			get
			{
				return PropertyCount;
			}
		}
		/// <summary>
		/// Returns the localized name, or an empty string outside 0 to 28.
		/// </summary>
		public string GetPropertyName( int index )
		{
			if( index>=0 && index<PROPNames.Length )
				return clsAppGlobals.objUIText.GetText(objUIProperty, (ushort)index);
			else
				return "";
		}
		public string GetPropertyDesc( int index )
		{
			if( index>=0 && index<PROPDescs.Length )
				return clsAppGlobals.objUIText.GetText(objUIPropertyDesc, (ushort)index);
			else
				return "";
		}
		/// <summary>
		/// Retrieve the property description object for a particular property index
		/// </summary>
		public clsPropertyDesc this[int index]
		{
			get
			{
				// Entries mirrored from the control are refreshed from its live values before
				// being returned. Other entries, such as Output or CallerID, return the stored
				// value as it is.
				clsPropertyDesc p=null;
				if( index>=0 && index<propDescs.Length )
				{
					p = propDescs[index];
					switch( index )
					{
						case ID_Left:
							p.objProperty.setProperty( Location.X );
							break;
						case ID_Top:
							p.objProperty.setProperty( Location.Y );
							break;
						case ID_Width:
							p.objProperty.setProperty( Size.Width );
							break;
						case ID_Height:
							p.objProperty.setProperty( Size.Height );
							break;
						case ID_Port:
							p.objProperty.setProperty( axMSComm1.CommPort );
							break;
						case ID_DTREnable:
							p.objProperty.setProperty( axMSComm1.DTREnable );
							break;
						case ID_EOFEnable:
							p.objProperty.setProperty( axMSComm1.EOFEnable );
							break;
						case ID_Handshaking:
							p.objProperty.setProperty(axMSComm1.Handshaking);
							break;
						case ID_InBufferCount:
							p.objProperty.setProperty( axMSComm1.InBufferCount );
							break;
						case ID_Input:
							// Reading Input removes data from the control's receive buffer, so
							// each read of this entry consumes what it returns. It is skipped
							// while the port is closed.
							if( axMSComm1.PortOpen )
								p.objProperty.setProperty( axMSComm1.Input );
							break;
						case ID_InputLength:
							p.objProperty.setProperty(axMSComm1.InputLen);
							break;
						case ID_InputMode:
							p.objProperty.setProperty(axMSComm1.InputMode);
							break;
						case ID_NullDiscard:
							p.objProperty.setProperty(axMSComm1.NullDiscard);
							break;
						case ID_OutBufferSize:
							p.objProperty.setProperty(axMSComm1.OutBufferSize);
							break;
						case ID_ParityReplace:
							p.objProperty.setProperty(axMSComm1.ParityReplace);
							break;
						case ID_RThreshold:
							p.objProperty.setProperty(axMSComm1.RThreshold);
							break;
						case ID_RTSEnable:
							p.objProperty.setProperty(axMSComm1.RTSEnable);
							break;
						case ID_Settings:
							p.objProperty.setProperty(axMSComm1.Settings);
							break;
						case ID_SThreshold:
							p.objProperty.setProperty(axMSComm1.SThreshold);
							break;
						case ID_Open:
							p.objProperty.setProperty(axMSComm1.PortOpen);
							break;
					}

				}
				return p;
			}
		}

		/// <summary>
		/// Unlike the indexer, returns the descriptor without refreshing it from the control.
		/// </summary>
		public clsPropertyDesc GetDescObject( int index )
		{
			if( propDescs!=null && index>=0 && index<propDescs.Length )
				return propDescs[index];
			return null;
		}

		/// <summary>
		/// This method is called when a property is changed. Actions to take like rebinding data source
		/// should be done here.
		/// </summary>
		/// <param name="index">index to the property.</param>
		/// <param name="rawData">the new value of the property.</param>
		/// <param name="bReload">true indicating owner should reload this control
		/// after this method returns </param>
		public void OnPropertyChange( int index, object rawData, ref bool bReload )
		{
			if( index>=0 && index<PropertyCount )
			{
				try
				{
                    object coreValue = propDescs[index].objProperty.getCoreValue();
                    // A null value returns early, so Changed is not set either.
                    if (coreValue== null)
                        return;
					switch (index)
					{
						case ID_Left:
							Left = clsProperty.ToInt(coreValue);
                            break;
                        case ID_Top:
                            Top = clsProperty.ToInt(coreValue);
                            break;
                        case ID_Width:
                            if (coreValue != null)
                            {
                                int w = clsProperty.ToInt(coreValue);
                                // Non-positive sizes are ignored, so a 0 width keeps the current
                                // one.
                                if (w > 0)
                                    Width = w;
                            }
                            break;
                        case ID_Height:
                            if (coreValue != null)
                            {

                                int h = clsProperty.ToInt(coreValue);
                                if (h > 0)
                                    Height = h;
                            }
                            break;
                        case ID_Port:
                            {
                                Int16 nPort = clsProperty.ToInt16(coreValue);
                                // The port is closed only when the number really changes, since
                                // MSComm takes a new port number only while closed.
                                if (nPort != axMSComm1.CommPort)
                                {
                                    ClosePort();
                                    axMSComm1.CommPort = nPort;
                                }
                            }
                            break;
                        case ID_DTREnable:
                            axMSComm1.DTREnable = clsProperty.ToBool(coreValue);
                            break;

                        case ID_EOFEnable:
                            axMSComm1.EOFEnable = clsProperty.ToBool(coreValue);
                            break;

                        case ID_Handshaking:
                            axMSComm1.Handshaking = PropHandshaking.ToHandshaking(coreValue);
                            break;

                        case ID_InBufferCount:
                            axMSComm1.InBufferCount = clsProperty.ToInt16(coreValue);
                            break;

                        case ID_InputMode:
                            axMSComm1.InputMode = PropInputMode.ToInputMode(coreValue);
                            break;

                        case ID_NullDiscard:
                            axMSComm1.NullDiscard = clsProperty.ToBool(coreValue);
                            break;

                        case ID_OutBufferSize:
                            axMSComm1.OutBufferSize = clsProperty.ToInt16(coreValue);
                            break;

                        case ID_ParityReplace:
                            axMSComm1.ParityReplace = clsProperty.ToString(coreValue);
                            break;

                        case ID_RThreshold:
                            axMSComm1.RThreshold = clsProperty.ToInt16(coreValue);
                            break;

                        case ID_RTSEnable:
                            axMSComm1.RTSEnable = clsProperty.ToBool(coreValue);
                            break;

                        case ID_Settings:
                            axMSComm1.Settings = clsProperty.ToString(coreValue);
                            break;

                        case ID_SThreshold:
                            axMSComm1.SThreshold = clsProperty.ToInt16(coreValue);
                            break;
                        case ID_DataBind:

                            DataBind db = coreValue as DataBind;
                            if (db != null)
                            {
                                // Hooks onRowIndexChange so row moves in the bound source copy the
                                // field into Output.
                                db.SetOnRowChange(new fnOnRowIndexChange(this.onRowIndexChange));
                            }
                            break;
					}


					// Set for every valid index, including ones with no case here such as Name or
					// Output.
					Changed = true;
				}
				catch
				{
				}
			}
		}
		
		/// <summary>
		/// Indicates whether anything in this performer has changed since last time it is saved.
		/// </summary>
		public bool Changed
		{
			get
			{
				return bDirty;
			}
			set
			{
				// Writes are ignored in run mode, so run-time changes never mark the performer for
				// saving.
				if( !clsAppGlobals.RunMode )
					bDirty=value;
			}
		}
		/// <summary>
		/// Set property
		/// </summary>
		/// <param name="index"></param>
		/// <param name="key"></param>
		/// <param name="oValue"></param>
		public void setProperty(int index, Object key, Object oValue)
		{
			bool bChange;
			if( index>=0 && index<propDescs.Length )
			{
				if( propDescs[index].objProperty.IsMultipleValued() )
					bChange = propDescs[index].objProperty.setProperty(key, oValue);
				else
					bChange = propDescs[index].objProperty.setProperty(oValue);
				if( bChange )
				{
					bool reload=false;
					OnPropertyChange(index, oValue, ref reload);
				}
			}
		}
		public object getProperty( int index, object key )
		{
			// Goes through the indexer, so mirrored values are live. Reading Input this way
			// consumes received data.
			clsPropertyDesc pd = this[index];
			if( pd!=null )
			{
				if( pd.objProperty.IsMultipleValued() )
					return pd.objProperty.getCoreValue(key);
				else
					return pd.objProperty.getCoreValue();
			}
			return null;
		}
		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Saving is delegated to clsPerformerSerializer, which works on this instance.
			clsPerformerSerializer obj = new clsPerformerSerializer(this);
			obj.Save(info, context);
		}

		protected Comm32(SerializationInfo info, StreamingContext context)
		{

			// Init must run first so the property descriptors and the control exist for Load to
			// fill.
			Init();

			clsPerformerSerializer obj = new clsPerformerSerializer(this);
			obj.Load(info, context);
		}
		#endregion

		/// <summary>
		/// Rebuilds all seven text tables from the static name tables. Each table gets its own base
		/// number under CatID, and every entry gets its untranslated default. The methods come from
		/// objMethods, so the static constructor must have run.
		/// </summary>
		private static void InitUIRes()
		{
			objUIType = new clsUIMessages(2, CatID, TYPENAME, 0, TYPENAME );
			objUIType.SetDefault(0, TYPENAME);
			objUIType.SetDefault(1, sDesc);


			objUIProperty = new clsUIMessages((ushort)PropertyCount, CatID, TYPENAME, 100, "Properties" );
			objUIPropertyDesc = new clsUIMessages((ushort)PropertyCount, CatID, TYPENAME, 300, "Property descriptions" );
			for( ushort n=0; n<PropertyCount; n++ )
			{
				objUIProperty.SetDefault(n, PROPNames[n]);
				objUIPropertyDesc.SetDefault(n, PROPDescs[n]);
			}

			objUIEvent = new clsUIMessages((ushort)eventCount, CatID, TYPENAME, 600, "Events" );
			objUIEventDesc = new clsUIMessages((ushort)eventCount, CatID, TYPENAME, 800, "Event descriptions" );
			for( ushort n=0; n<eventCount; n++ )
			{
				objUIEvent.SetDefault( n, EventNames[n] );
				objUIEventDesc.SetDefault(n, EventDescs[n]);
			}


			objUIMethod = new clsUIMessages(MethodCount, CatID, TYPENAME, 1000, "Method" );
			objUIMethodDesc = new clsUIMessages(MethodCount, CatID, TYPENAME, 1200, "Method descriptions" );
			for( ushort n=0; n<MethodCount; n++ )
			{
				objUIMethod.SetDefault(n, objMethods[n].MethodName);
				objUIMethodDesc.SetDefault(n, objMethods[n].MethodDesc);
			}
		}

		public IUIText[] GetUITexts()
		{
			// The order is fixed: type, property names, property descriptions, event names, event
			// descriptions, method names and method descriptions.
			IUIText[] ui = new IUIText[7];
			ui[0] = objUIType;
			ui[1] = objUIProperty;
			ui[2] = objUIPropertyDesc;
			ui[3] = objUIEvent;
			ui[4] = objUIEventDesc;
			ui[5] = objUIMethod;
			ui[6] = objUIMethodDesc;
			
			return ui;
		}

	}
}
