/*
 * Exercises Comm32 through the test Host helper: its property sheet entries, property changes and
 * the Changed flag, performing its SetProp and AssignActions methods, binding a property to a
 * table row, a binary save and load, and its texts, methods and events. Each test builds a fresh
 * instance with Host.Create, which sets the static clsAppGlobals.RunMode before construction.
 * Tests that replace clsAppGlobals.OnLoadEventHandler or set COM environment variables change
 * process-wide state, so they depend on the assembly's disabled test parallelization.
 */
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using EPControl;
using MSCommLib;
using Xunit;

namespace EPCOMM.Tests
{
	public class DesignTests
	{
		/// <summary>
		/// Indexes into Comm32's property list; PropertySheet pins the list at 29 entries with Port
		/// at 8, so these values must move together with that order.
		/// </summary>
		const int Left = 1, Width = 3, Port = 8, Handshaking = 11, InputMode = 15, NullDiscard = 16,
			RThreshold = 19, Settings = 21, Output = 24, DataBindIndex = 25, CallerIDCommand = 27;

		[Fact]
		public void PropertySheet()
		{
			Comm32 c = Host.Create();
			Assert.Equal(29, c.Count);
			Assert.Equal("Port", c.GetPropertyName(Port));
			Assert.Equal("Comm port number.", c.GetPropertyDesc(Port));
			c.Width = 70;
			Assert.Equal(70, c[Width].objProperty.getCoreValue());

			clsPropertyDesc hs = c[Handshaking];
			Assert.Equal(new[] { "None", "comXOnXOff", "comRTS", "comRTSXOnXOff" },
				System.Array.ConvertAll(hs.GetSelectionList(), s => s.sName));
			Assert.Equal(0, hs.SelectIndex());
			Assert.False(hs.allowInPlaceEditing());
			// Assigning comRTS reports a change and moves the selection to index 2. After that, 7
			// and null both report no change, and the last assert shows that comRTS is still
			// stored.
			Assert.True(hs.objProperty.setProperty(HandshakeConstants.comRTS));
			Assert.Equal(2, hs.SelectIndex());
			Assert.Equal("comRTS", hs.ToDispString());
			Assert.False(hs.objProperty.setProperty(7));
			Assert.False(hs.objProperty.setProperty(null));
			Assert.Equal(HandshakeConstants.comRTS, hs.objProperty.getCoreValue());

			clsPropertyDesc im = c[InputMode];
			Assert.Equal(new[] { "Text", "Binary" }, System.Array.ConvertAll(im.GetSelectionList(), s => s.sName));
			// The text "Text" reports no change, and the selection stays at entry 0, the default
			// input mode.
			Assert.False(im.objProperty.setProperty("Text"));
			Assert.Equal(0, im.SelectIndex());
			Assert.Equal("Text", im.ToDispString());
		}

		[Fact]
		public void ChangeProperty()
		{
			Comm32 c = Host.Create(false);
			// Assigning the value Settings already holds leaves Changed false. RThreshold is given
			// the string "5" below and reads back as the short 5.
			c.setProperty(Settings, null, "9600,n,8,1");
			Assert.False(c.Changed);
			c.setProperty(Settings, null, "2400,e,7,1");
			c.setProperty(Handshaking, null, HandshakeConstants.comXOnXOff);
			c.setProperty(InputMode, null, InputModeConstants.comInputModeText);
			c.setProperty(RThreshold, null, "5");
			c.setProperty(NullDiscard, null, true);
			c.setProperty(Port, null, (short)4);
			c.setProperty(Left, null, 15);
			Assert.True(c.Changed);
			Assert.Equal("2400,e,7,1", c.getProperty(Settings, null));
			Assert.Equal(HandshakeConstants.comXOnXOff, c.getProperty(Handshaking, null));
			Assert.Equal(InputModeConstants.comInputModeText, c.getProperty(InputMode, null));
			Assert.Equal((short)5, c.getProperty(RThreshold, null));
			Assert.Equal(true, c.getProperty(NullDiscard, null));
			Assert.Equal((short)4, c.getProperty(Port, null));
			Assert.Equal(15, c.Left);

			// In run mode the value is still stored, but Changed stays false.
			Comm32 run = Host.Create(true);
			run.setProperty(Settings, null, "2400,e,7,1");
			Assert.Equal("2400,e,7,1", run.getProperty(Settings, null));
			Assert.False(run.Changed);
		}

		[Fact]
		public void SetProp()
		{
			Comm32 c = Host.Create();
			clsPerformerProp pp = new clsPerformerProp();
			pp.PropertyID = Settings;
			// Do clones the method's parameter types, then fills parameter 0 with the property to
			// change and parameter 1 with the new value.
			Host.Do(c, Host.SetProp, pp, "19200,n,8,1");
			Assert.Equal("19200,n,8,1", c.getProperty(Settings, null));
		}

		[Fact]
		public void AssignActions()
		{
			Comm32 c = Host.Create();
			bool? asked = null;
			int ran = 0;
			// This handler is called while AssignActions runs, so asked is already set before the
			// port is opened. The false value shows that a task (bIsTask true) is requested with
			// bIsAction false.
			clsAppGlobals.OnLoadEventHandler = delegate( bool bIsAction, int ID )
			{
				asked = bIsAction;
				return new clsTask(delegate { ran = ID; });
			};
			clsEventID eid = new clsEventID();
			eid.EventID = 102;
			clsPerformerActions task = new clsPerformerActions();
			task.bIsTask = true;
			task.ActionID = 42;
			Host.Do(c, Host.AssignActions, eid, task);
			Assert.False(asked);
			System.Environment.SetEnvironmentVariable("COM9", null);
			c.setProperty(Port, null, (short)9);
			Host.Do(c, Host.OpenPort);
			Assert.Equal(42, ran);
		}

		[Fact]
		public void DataBind()
		{
			Comm32 c = Host.Create();
			DataTable table = new DataTable();
			table.Columns.Add("Phone");
			table.Rows.Add("5550001");
			table.Rows.Add("5550002");
			CurrencyManager rows = (CurrencyManager)new BindingContext()[table];
			DataBind db = new DataBind();
			db.BoundField = "Phone";
			c.setProperty(DataBindIndex, null, db);
			db.Bind(rows);
			// The manager starts at row 0, so moving to 1 raises PositionChanged and delivers
			// "5550002" to Output.
			rows.Position = 1;
			Assert.Equal("5550002", c.getProperty(Output, null));

			// With no bound field, moving back to row 0 leaves Output unchanged.
			db.BoundField = "";
			rows.Position = 0;
			Assert.Equal("5550002", c.getProperty(Output, null));
		}

		[Fact]
		public void SaveAndLoad()
		{
			Comm32 c = Host.Create(false);
			c.setProperty(Port, null, (short)3);
			c.setProperty(Settings, null, "4800,o,7,2");
			c.setProperty(Handshaking, null, HandshakeConstants.comRTS);
			c.setProperty(InputMode, null, InputModeConstants.comInputModeText);
			c.setProperty(CallerIDCommand, null, "AT+VCID=1");
			MemoryStream design = new MemoryStream();
			new BinaryFormatter().Serialize(design, c);
			design.Position = 0;
			Comm32 loaded = (Comm32)new BinaryFormatter().Deserialize(design);
			// OnDeserialize is called before any property is read, as the example host also does
			// after loading.
			loaded.OnDeserialize();
			Assert.Equal((short)3, loaded.getProperty(Port, null));
			Assert.Equal("4800,o,7,2", loaded.getProperty(Settings, null));
			Assert.Equal(HandshakeConstants.comRTS, loaded.getProperty(Handshaking, null));
			Assert.Equal(InputModeConstants.comInputModeText, loaded.getProperty(InputMode, null));
			Assert.Equal("AT+VCID=1", loaded.getProperty(CallerIDCommand, null));
		}

		[Fact]
		public void TextsAndToolbox()
		{
			Comm32 c = Host.Create();
			Assert.Equal("Comm32", c.StaticTypeName);
			Assert.Equal("Serial port", c.StaticDescription);
			Assert.Equal("Communication", c.StaticCategory);
			Assert.NotNull(c.ImageIcon);
			Assert.Contains("MSCOMM32.OCX", c.DistributionFiles());

			IUIText[] ui = c.GetUITexts();
			Assert.Equal(7, ui.Length);
			string[] first = { "Comm32", "Name", "The performer name", "OnComm",
				"It occurs when new data are received. InBuffer property holds the data received.",
				"Set property", "Change the property of this object" };
			// Index 0 of each of the seven text groups holds that group's first default text.
			for( int n=0; n<7; n++ )
				Assert.Equal(first[n], clsAppGlobals.objUIText.GetText((clsUIMessages)ui[n], 0));

			Assert.Equal(6, c.getMethodCount());
			string[] methods = { "Set property", "AssignActions", "OpenPort", "ClosePort", "Send", "WaitForCall" };
			for( int n=0; n<6; n++ )
				Assert.Equal(methods[n], c.getMethod(n).MethodName);
			Assert.Equal("Open the comm port.", c.getMethod(Host.OpenPort).MethodDesc);
			clsMethod setProp = c.getMethod(Host.SetProp);
			Assert.IsType<clsMethodSetProp>(setProp);
			Assert.IsType<clsPropPerformerPropDesc>(setProp.getParameterType(0));
			Assert.Same(c, setProp.owner);
			Assert.IsType<clsPropActionsDesc>(c.getMethod(Host.AssignActions).getParameterType(1));
			// An index one past the six methods returns null rather than throwing.
			Assert.Null(c.getMethod(6));

			Assert.Equal(7, c.getEventCount());
			Assert.Equal("GotCallerID", c.getEventNameByID(105));
			Assert.Equal("It occurs when the modem sends back ERROR", c.getEventDescByID(106));
			Assert.Equal("", c.getEventNameByID(107));
			// Event IDs 100 to 106 map to indexes 0 to 6, and IDs outside that range give -1; for
			// example, 107 has an empty name.
			Assert.Equal(0, Comm32.EventIDtoIndex(100));
			Assert.Equal(6, Comm32.EventIDtoIndex(106));
			Assert.Equal(-1, Comm32.EventIDtoIndex(99));
			Assert.Equal(-1, Comm32.EventIDtoIndex(107));
			Assert.False(c.Visible);
		}
	}
}
