// Stand-in for the MSComm ActiveX control (MSCommLib, AxMSCommLib), which is Windows-only.
// Its line is TCP instead of a serial port: port N connects to the host:port named by the
// environment variable COM<N>, for example COM1=127.0.0.1:5001.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Sockets;
using System.Windows.Forms;

namespace MSCommLib
{
	public enum HandshakeConstants { comNone = 0, comXOnXOff = 1, comRTS = 2, comRTSXOnXOff = 3 }

	public enum InputModeConstants { comInputModeText = 0, comInputModeBinary = 1 }

	public enum OnCommConstants { comEvReceive = 2, comEvCTS = 3 }
}

namespace AxMSCommLib
{
	using MSCommLib;

	/// <summary>
	/// Settings that have no meaning on a TCP line (Settings, Handshaking, DTR/RTS, ...) are
	/// kept and read back.
	/// </summary>
	public class AxMSComm : Control, ISupportInitialize
	{
		private TcpClient line = null;
		private Timer poll = null;
		private List<byte> received = new List<byte>();

		public short CommPort = 1;
		public short RThreshold = 0;
		public short SThreshold = 0;
		public short InputLen = 0;
		public short OutBufferSize = 512;
		public bool DTREnable = false;
		public bool RTSEnable = false;
		public bool EOFEnable = false;
		public bool NullDiscard = false;
		public string Settings = "9600,n,8,1";
		public string ParityReplace = "?";
		public HandshakeConstants Handshaking = HandshakeConstants.comNone;
		public InputModeConstants InputMode = InputModeConstants.comInputModeText;
		public AxHost.State OcxState;
		public short CommEvent = 0;
		public event EventHandler OnComm;

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// Opening connects to the address named by COM&lt;CommPort&gt;; no such setting, or
		/// nothing listening there, throws as a missing port does.
		/// </summary>
		public bool PortOpen
		{
			get
			{
				return line != null;
			}
			set
			{
				if( value==PortOpen )
					return;
				if( value )
				{
					string address = Environment.GetEnvironmentVariable("COM" + CommPort);
					if( address==null )
						throw new Exception("Port COM" + CommPort + " is not available");
					int colon = address.LastIndexOf(':');
					line = new TcpClient(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
					poll = new Timer();
					poll.Interval = 20;
					poll.Tick += new EventHandler(onPoll);
					poll.Start();
				}
				else
				{
					poll.Dispose();
					line.Close();
					line = null;
					received.Clear();
				}
			}
		}

		/// <summary>
		/// Writes a string (one byte a character) or a byte array to the line.
		/// </summary>
		public object Output
		{
			set
			{
				if( line==null )
					throw new InvalidOperationException("Operation valid only when the port is open");
				byte[] data = value as byte[];
				if( data==null )
					data = Array.ConvertAll(value.ToString().ToCharArray(), c => (byte)c);
				line.GetStream().Write(data, 0, data.Length);
			}
		}

		/// <summary>
		/// Removes InputLen bytes (0 = all) from the receive buffer: a string in text mode, a byte
		/// array in binary mode.
		/// </summary>
		public object Input
		{
			get
			{
				int n = received.Count;
				if( InputLen>0 && InputLen<n )
					n = InputLen;
				byte[] data = received.GetRange(0, n).ToArray();
				received.RemoveRange(0, n);
				if( InputMode==InputModeConstants.comInputModeBinary )
					return data;
				return new string(Array.ConvertAll(data, b => (char)b));
			}
		}

		/// <summary>
		/// Setting it to 0 clears the receive buffer.
		/// </summary>
		public short InBufferCount
		{
			get
			{
				return (short)received.Count;
			}
			set
			{
				if( value==0 )
					received.Clear();
			}
		}

		/// <summary>
		/// Runs on the UI thread: moves what arrived into the receive buffer and raises OnComm
		/// once at least RThreshold bytes wait.
		/// </summary>
		private void onPoll(object sender, EventArgs e)
		{
			if( line==null || line.Available==0 )
				return;
			byte[] data = new byte[line.Available];
			int n = line.GetStream().Read(data, 0, data.Length);
			for( int i=0; i<n; i++ )
			{
				if( data[i]!=0 || !NullDiscard )
					received.Add(data[i]);
			}
			if( RThreshold>0 && received.Count>=RThreshold && OnComm!=null )
			{
				CommEvent = (short)OnCommConstants.comEvReceive;
				OnComm(this, EventArgs.Empty);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				PortOpen = false;
			base.Dispose( disposing );
		}
	}
}
