/*
 * A test plays the server side of the client's protocol on loopback. Server listens on a free port
 * and, if asked, on the port after it. Its Handshake thread accepts the client's sockets, sends
 * CON_SUCCESS, reads the client's reply and sends RECV_OK. After that, the test sends framed
 * messages on In and expects an acknowledgement for each, and reads the client's test message from
 * Out. Once the server is disposed, the next TestConnection must raise ConnectionLostEvent.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CyreVio;
using Tests.StandIns;
using Xunit;
using ServiceTests = Tests.Server.ServiceTests;

namespace Tests.CyreVio
{
	/// <summary>GalneVo against a server played by the test on its two ports.</summary>
	public class GalneVoTests
	{
		/// <summary>
		/// Each field of a message is both preceded and followed by this separator, as the messages
		/// sent below show.
		/// </summary>
		private static readonly string sep = Commands.SEP[0];

		/// <summary>Listens on the port, and the next one when asked; Handshake answers a client's connect as 005 does.</summary>
		private class Server : IDisposable
		{
			public readonly int Port;
			public Socket In, Out;
			private readonly TcpListener first, second;

			public Server(bool withSecondPort)
			{
				Port = StandIn.FreePort();
				first = new TcpListener(IPAddress.Loopback, Port);
				first.Start();
				if (withSecondPort)
				{
					// Connect is only given Port, so the client's second socket is expected on
					// Port + 1.
					second = new TcpListener(IPAddress.Loopback, Port + 1);
					second.Start();
				}
			}

			public Thread Handshake()
			{
				Thread t = new Thread(() =>
				{
					try
					{
						In = first.AcceptSocket();
						if (second != null)
							Out = second.AcceptSocket();
						// With these timeouts, a blocking receive on these sockets fails after 5
						// seconds instead of hanging when the client stops talking.
						In.ReceiveTimeout = 5000;
						if (Out != null)
							Out.ReceiveTimeout = 5000;
						ServiceTests.Send(In, Commands.CON_SUCCESS);
						ServiceTests.Receive(In);
						ServiceTests.Send(In, Commands.RECV_OK);
					}
					catch (Exception)
					{
						// the client gave up: nothing more to answer
					}
				}) { IsBackground = true };
				t.Start();
				return t;
			}

			/// <summary>
			/// Closing both sockets and stopping the listeners is what the client should then
			/// notice as a lost server.
			/// </summary>
			public void Dispose()
			{
				if (In != null)
					In.Close();
				if (Out != null)
					Out.Close();
				first.Stop();
				if (second != null)
					second.Stop();
			}
		}

		[Fact]
		public void ServerMessagesAreAcknowledgedAndALostServerIsReported()
		{
			GalneVo client = new GalneVo();
			ManualResetEvent lost = new ManualResetEvent(false);
			client.ConnectionLostEvent += delegate { lost.Set(); };
			// a Disconnect while not connected leaves nothing to be sent later
			client.Disconnect();
			using (Server server = new Server(true))
			{
				Thread handshake = server.Handshake();
				// Connect returns 0 on success. Joining the handshake thread ensures In and Out
				// have been assigned before the test uses them.
				Assert.Equal(0, client.Connect("127.0.0.1", server.Port, "Desk", "(local)\\SQLEXPRESS", "UniversalCPR"));
				handshake.Join();

				ServiceTests.Send(server.In, sep + Commands.APPT_STRING + sep + "case C1 opened" + sep);
				// Every server message, whatever its kind, is answered with RECV_OK on the first
				// socket.
				Assert.Equal(Commands.RECV_OK, ServiceTests.Receive(server.In));
				ServiceTests.Send(server.In, sep + Commands.HCAI_DOCUMENT_STATUS_CHANGED + sep + "501" + sep + "OCF18" + sep + "2" + sep + "3" + sep);
				Assert.Equal(Commands.RECV_OK, ServiceTests.Receive(server.In));

				client.TestConnection("hello");
				// The test message arrives on the second socket, not the first.
				Assert.Equal(sep + Commands.TEST_CON + sep + "hello" + sep, ServiceTests.Receive(server.Out));
			}
			// The server is gone by now, so this send is what should lead to ConnectionLostEvent
			// within 30 seconds.
			client.TestConnection("anyone there?");
			Assert.True(lost.WaitOne(30000));
		}

		[Fact]
		public void ConnectWithoutTheSecondPortFails()
		{
			using (Server server = new Server(false))
			{
				server.Handshake();
				// Only the first port is listening, so Connect is expected to fail with -2.
				Assert.Equal(-2, new GalneVo().Connect("127.0.0.1", server.Port, "Desk", "(local)\\SQLEXPRESS", "UniversalCPR"));
			}
		}
	}
}
