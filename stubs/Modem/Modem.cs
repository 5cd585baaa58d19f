// Stand-in for a caller-ID modem on a serial line, reached over TCP as the MSComm stand-in's
// line is: Modem PORT [NUMBER [CALLERIDCOMMAND]] listens on 127.0.0.1:PORT, answers OK to a
// command starting with AT and ERROR to any other, and prints each line it receives. Once it
// has acknowledged the caller-ID command (default AT#CID=1) and was given a number, it rings.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace EPCOMM.Modem
{
	public class Modem
	{
		public static void Main( string[] args )
		{
			string number = args.Length>1 ? args[1] : null;
			string callerIDCommand = args.Length>2 ? args[2] : "AT#CID=1";
			TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
			listener.Start();
			while( true )
			{
				using( TcpClient client = listener.AcceptTcpClient() )
				{
					NetworkStream line = client.GetStream();
					StringBuilder command = new StringBuilder();
					int b;
					while( (b = line.ReadByte())>=0 )
					{
						if( b!='\r' )
						{
							command.Append((char)b);
							continue;
						}
						// A bare carriage return ends no command, as on a real modem.
						string received = command.ToString().Trim('\n');
						command.Length = 0;
						if( received.Length==0 )
							continue;
						Console.WriteLine(received);
						string reply = received.StartsWith("AT") ? "\r\nOK\r\n" : "\r\nERROR\r\n";
						if( received==callerIDCommand && number!=null )
							reply += "\r\nRING\r\n\r\nDATE = 1213\r\nNMBR = " + number + "\r\n\r\nRING\r\n";
						byte[] data = Encoding.ASCII.GetBytes(reply);
						line.Write(data, 0, data.Length);
					}
				}
			}
		}
	}
}
