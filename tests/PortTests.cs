/*
 * These tests drive a Comm32 control through the Host helper. Most create a control attached to a
 * simulated modem on port 1 whose transcript is captured in a StringWriter. They set properties by
 * numeric identifier, run actions with Host.Do, and use Host.Pump to wait for asynchronous
 * results. Host.Watch records raised event names, so it is attached before the action whose events
 * are checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace EPCOMM.Tests
{
	public class PortTests
	{
		/// <summary>
		/// Numeric property identifiers passed as the first argument of getProperty and
		/// setProperty.
		/// </summary>
		const int Port = 8, InBufferCount = 12, Input = 13, InputMode = 15, RThreshold = 19,
			Open = 23, Output = 24, Error = 26, CallerIDCommand = 27, CallerID = 28;

		/// <summary>
		/// Starts the simulated modem on port 1 with the optional arguments, creates the control
		/// and selects port 1, leaving the port closed.
		/// </summary>
		static Comm32 Open1( out StringWriter modem, params string[] numberAndCommand )
		{
			modem = Host.StartModem(1, numberAndCommand);
			Comm32 c = Host.Create();
			c.setProperty(Port, null, (short)1);
			return c;
		}

		[Fact]
		public void OpenPort()
		{
			StringWriter modem;
			Comm32 c = Open1(out modem);
			List<string> raised = Host.Watch(c);
			Host.Do(c, Host.OpenPort);
			Assert.Equal(true, c.getProperty(Open, null));
			// Changing Port on an open control closes it, as the next assertion expects.
			c.setProperty(Port, null, (short)7);
			Assert.Equal(false, c.getProperty(Open, null));

			// With COM7 cleared from the environment, opening port 7 is expected to raise only an
			// Error event carrying this message.
			Environment.SetEnvironmentVariable("COM7", null);
			Host.Do(c, Host.OpenPort);
			Assert.Equal(new[] { "Error" }, raised);
			Assert.Equal("Port COM7 is not available", c.getProperty(Error, null));
		}

		[Fact]
		public void Send()
		{
			StringWriter modem;
			Comm32 c = Open1(out modem);
			Host.Do(c, Host.OpenPort);
			// The escape \0x44 becomes 'D' and \r becomes a line break in the modem transcript, so
			// the modem receives ATDT555.
			c.setProperty(Output, null, @"AT\0x44T555\r");
			Host.Do(c, Host.Send);
			Assert.True(Host.Pump(() => modem.ToString().Contains("ATDT555" + Environment.NewLine)));
		}

		[Fact]
		public void SendExpandsEscapes()
		{
			StringWriter modem;
			Comm32 c = Open1(out modem);
			Host.Do(c, Host.OpenPort);
			foreach( string text in new[] { @"A\\B\nC\0x41\0xZZ\q\r", @"T\0x4", @"\", @"\r" } )
			{
				c.setProperty(Output, null, text);
				Host.Do(c, Host.Send);
			}
			// Traced: \\ gives one backslash, \n a newline and \0x41 gives A; \0xZZ and truncated
			// \0x4 stay literal; \q loses its backslash; a lone backslash is kept; \r ends a line.
			string expected = "A\\B\nCA0xZZq" + Environment.NewLine + "T0x4\\" + Environment.NewLine;
			Assert.True(Host.Pump(() => modem.ToString()==expected), modem.ToString());
		}

		[Fact]
		public void SendOnClosedPortIsNotified()
		{
			Comm32 c = Host.Create();
			StringWriter notified = new StringWriter();
			// Send on a never-opened control reports through standard error, which is captured
			// here.
			Console.SetError(notified);
			Host.Do(c, Host.Send);
			Assert.Contains("Operation valid only when the port is open", notified.ToString());
		}

		[Fact]
		public void Receive()
		{
			StringWriter modem;
			Comm32 c = Open1(out modem);
			List<string> raised = Host.Watch(c);
			c.setProperty(InputMode, null, MSCommLib.InputModeConstants.comInputModeText);
			Host.Do(c, Host.OpenPort);
			c.setProperty(Output, null, @"AT\r");
			Host.Do(c, Host.Send);
			Assert.True(Host.Pump(() => raised.Contains("OnComm")));
			// The modem answers AT with CR LF OK CR LF, six characters.
			Assert.True(Host.Pump(() => (short)c.getProperty(InBufferCount, null)==6));
			Assert.Equal("\r\nOK\r\n", c.getProperty(Input, null));

			// With RThreshold 0 the reply still reaches the buffer, so this round waits on
			// InBufferCount and not on OnComm.
			c.setProperty(RThreshold, null, (short)0);
			Host.Do(c, Host.OpenPort);
			Host.Do(c, Host.Send);
			Assert.True(Host.Pump(() => (short)c.getProperty(InBufferCount, null)==6));
			Assert.Equal("\r\nOK\r\n", c.getProperty(Input, null));
		}

		[Fact]
		public void ClosePort()
		{
			StringWriter modem;
			Comm32 c = Open1(out modem);
			Host.Do(c, Host.OpenPort);
			Host.Do(c, Host.ClosePort);
			Assert.Equal(false, c.getProperty(Open, null));
			Host.Do(c, Host.OpenPort);
			// OnClosing also closes an open port.
			c.OnClosing();
			Assert.Equal(false, c.getProperty(Open, null));
		}

		[Fact]
		public void WaitForCall()
		{
			StringWriter modem;
			Comm32 c = Open1(out modem, "5551234");
			List<string> raised = Host.Watch(c);
			Host.Do(c, Host.WaitForCall);
			// OnComm events are filtered out: two OK replies for ATZ and AT#CID=1, then Ring,
			// GotCallerID and Ring.
			Assert.True(Host.Pump(() => raised.FindAll(e => e!="OnComm").Count==5));
			Assert.Equal(new[] { "OK", "OK", "Ring", "GotCallerID", "Ring" }, raised.FindAll(e => e!="OnComm"));
			Assert.Equal("5551234", c.getProperty(CallerID, null));
			Assert.Equal("ATZ" + Environment.NewLine + "AT#CID=1" + Environment.NewLine, modem.ToString());
		}

		[Fact]
		public void WaitForCallRefused()
		{
			StringWriter modem;
			Comm32 c = Open1(out modem, "5551234");
			// A command the modem rejects yields ErrorResponse, and no Ring follows.
			c.setProperty(CallerIDCommand, null, "XCID");
			List<string> raised = Host.Watch(c);
			Host.Do(c, Host.WaitForCall);
			Assert.True(Host.Pump(() => raised.Contains("ErrorResponse")));
			Assert.DoesNotContain("Ring", raised);
		}
	}
}
