/*
 * Serves one client over a pair of sockets, with two threads per client. RunClient first runs a
 * handshake on the outgoing socket: it sends CON_SUCCESS, reads the client's parameters, loads
 * HCAI settings from that client's database, replies RECV_OK and starts RunClientOutgoing. It then
 * polls the incoming socket for framed commands, which ProcessCommand executes and acknowledges.
 * RunClientOutgoing drains a mutex-guarded queue of UOMessage objects, filled by this client's
 * commands and by other clients' broadcasts, sends each one through SendUOMessage and reads the
 * acknowledgement. Both threads share the mThreadStopped flag, and they take the parent's shared
 * HCAI table and client list in Get/Release pairs.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using System.Threading;
using System.Data.SqlClient;
using System.Configuration;
using System.ComponentModel;
using System.IO;
using CyreVio;

namespace QuabeVan
{
	/// <summary>
	/// Holds the two sockets accepted for one client. mConnectionIn carries client-initiated
	/// requests and their replies; mConnectionOut carries the handshake, server-initiated messages
	/// and their acknowledgements.
	/// </summary>
	internal class ClientConnection
	{
		//two types of threads for each client, incoming and outgoing
		private Thread mThread;
		/// <summary>
		/// Consumer of mSendCommands. RunClient starts it only after a successful handshake; Start
		/// does not.
		/// </summary>
		private Thread mOutgoingThread;
		private Socket mConnectionIn;
		private Socket mConnectionOut;
		/// <summary>
		/// Remote port of the incoming socket. SendString2 and ReceiveString2 compare against it to
		/// tell which of the two sockets they were given; any other port is treated as the outgoing
		/// socket.
		/// </summary>
		private int mPortIn;
		/// <summary>
		/// Guards mSendCommands, which AddCommand fills from other threads (this client's incoming
		/// thread and other clients' threads) and the outgoing thread empties.
		/// </summary>
		private Mutex mCmdMutex;
		/// <summary>
		/// Serializes SendString2 across both threads, which share the bufOut field; mRecvMut does
		/// the same for ReceiveString2 and bufIn.
		/// </summary>
		private Mutex mSendMut = new Mutex();
		private Mutex mRecvMut = new Mutex();
		/// <summary>
		/// Lets both threads call CloseConnections as they exit without closing a socket twice.
		/// </summary>
		private Mutex mCloseMut = new Mutex();
		//for tcpip command queue
		private Queue mSendCommands;
		/// <summary>
		/// Stop flag read by both loops. It is set by a DISCONNECT in either direction, by a failed
		/// handshake, or by Stop when the join times out.
		/// </summary>
		private bool mThreadStopped;
		private string mDBName;
		private string mClientName;
		private int mClientNumber;
		/// <summary>
		/// Built from CLIENT_PARAMS. It is null until then, so GetSqlDBConnection cannot open a
		/// connection before the handshake has processed that command.
		/// </summary>
		private string mDBConnectionString;
		private string mServerName;
		/// <summary>
		/// Created from the first Business_Center row during the handshake. It stays null if that
		/// row is missing or the handshake fails, and every HCAI command dereferences it.
		/// </summary>
		private HCAIModule mHcai;
		private UOService mParent; //parent service

		/// <summary>
		/// ProcessCommand returns this for unrecognised commands. SendUOMessage returns it for
		/// commands that send nothing to the client, and RunClientOutgoing then neither reads an
		/// ack nor logs an error.
		/// </summary>
		private const int ERROR_UNKNOWN_COMMAND = -10;

		// Create the receiving buffer
		private byte[] bufIn = new byte[32767];
		/// <summary>
		/// Reused by SendString2 for each of the three parts of a frame.
		/// </summary>
		private byte[] bufOut;
		/// <summary>
		/// Zero as a socket ReceiveTimeout means no timeout, so every receive here is preceded by a
		/// check of Available instead.
		/// </summary>
		private int mReceiveTimeout;

		/// <summary>
		/// Passed through unchanged to the HCAIModule constructor.
		/// </summary>
		DateTime mSept2010cl;

		/// <summary>
		/// Produces the ids from 0 to 99999 that RunClientOutgoing puts on each outgoing frame.
		/// </summary>
		Random mRand;

		public string ClientName
		{
			get{return(mClientName);}
		}

		//---------------------------------------------------------------
		// EventHandler NewMessageEvent; This is used for firing new 
		//  message events.
		//---------------------------------------------------------------
		public event NetEventDelegate NewMessageEvent;
		/// <summary>
		/// Delivers s to every subscriber. A handler whose target is an ISynchronizeInvoke needing
		/// marshalling, such as a Windows Forms control, is called synchronously on that target's
		/// thread via Invoke, since this method runs on the client's socket threads; other handlers
		/// run on the calling thread.
		/// </summary>
		public void FireNewMessageEvent(string s)
		{
            if (NewMessageEvent != null)
            {
                // Walking the invocation list lets each handler get its own marshalling choice.
                Delegate[] delegates = NewMessageEvent.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    ISynchronizeInvoke target = del.Target as ISynchronizeInvoke;
                    if ((target != null) && (target.InvokeRequired))
                        target.Invoke(del, new object[] { s });
                    else
                        del.DynamicInvoke(new object[] { s });
                }
            } 
           
		}

		//---------------------------------------------------------------
		// ctor
		//---------------------------------------------------------------
		public ClientConnection(int number, Socket connIn, Socket connOut, UOService parent, DateTime sept)
		{
			mSept2010cl = sept;
			//threads
			mReceiveTimeout = 0;
			// Neither thread starts here: Start launches the incoming thread, and that thread
			// starts the outgoing one after the handshake.
			mThread = new Thread(new ThreadStart(this.RunClient));
			mOutgoingThread = new Thread(new ThreadStart(this.RunClientOutgoing));
			//connections
			mConnectionIn = connIn;
			mConnectionOut = connOut;
			mClientNumber = number;
			
			mConnectionIn.ReceiveTimeout = mReceiveTimeout;
			mConnectionOut.ReceiveTimeout = mReceiveTimeout;
			mPortIn = ((IPEndPoint)connIn.RemoteEndPoint).Port;
			//commands
			mSendCommands = new Queue();
			//mutex's
			mCmdMutex = new Mutex();
			//bool thread states
			mThreadStopped = false;
			//stuff from parent
			mParent = parent;
			//other
			mRand = new Random(DateTime.Now.Millisecond);
		}

		public string DBName
		{
			get{return(mDBName);}
		}

		//---------------------------------------------------------------
		// Start, starts thread.
		//---------------------------------------------------------------
		public void Start()
		{
			// Prevents a second Start, which would throw on an already-started Thread.
			if(mThread.ThreadState == ThreadState.Unstarted)
			{
				mThread.Start();
			}
		}
		/// <summary>
		/// Queues a DISCONNECT so that the outgoing thread tells the client and sets
		/// mThreadStopped. It sits behind any commands already queued. If the incoming thread has
		/// not ended within 2 seconds, the flag is forced and both threads are aborted.
		/// </summary>
		public void Stop()
		{
			UOMessage msg = new UOMessage(Commands.DISCONNECT);
			AddCommand(msg);
			if(!mThread.Join(2000))
			{
				mThreadStopped = true;
				mThread.Abort();
				mOutgoingThread.Abort();
			}
		}

		public bool IsRunning()
		{
			// Requires both threads alive and both sockets connected, so it reports false until
			// the outgoing thread has been started by the handshake.
			return( mThread.IsAlive && 
				mOutgoingThread.IsAlive && 
				mConnectionIn.Connected && 
				mConnectionOut.Connected);
		}

		/// <summary>
		/// Wraps msg in a TEST_CON message, which the outgoing thread frames as separator, command,
		/// separator, text, separator.
		/// </summary>
		public void SendStringToClient(string msg)
		{
			UOMessage umsg = new UOMessage(Commands.TEST_CON);
			umsg.Params = new object[1];
			umsg.Params[0] = msg;
			AddCommand(umsg);
		}
		public void SendHcaiTable()
		{
			UOMessage umsg = new UOMessage(Commands.SEND_HCAI_TABLE);
			AddCommand(umsg);
		}

		//---------------------------------------------------------------
		// SendString2, basic method of communication. Sends a 
		//  string to the client.
		//---------------------------------------------------------------
		private int SendString2(Socket conn, string msg, int msgID)
		{
			// Frames the message as a 4-byte id, a 4-byte length (both in BitConverter byte order)
			// and the ASCII bytes of msg. The return value is the count from the last Send, so on
			// success it equals msg.Length; a 2-character message puts 4 + 4 + 2 = 10 bytes on the
			// wire and returns 2. If a send throws, ret keeps an earlier part's count or -1, which
			// callers detect by comparing with the text length.
			int ret = -1;
			try
			{
				mSendMut.WaitOne();
				IPEndPoint pt = (IPEndPoint)conn.RemoteEndPoint;
				if(pt.Port == mPortIn)
				{
					string detailedMsg = "<<<<< id=" + msgID + " Send String IN to: ";
				}
				else
				{
					string detailedMsg = "<<<<< id=" + msgID + " Send String OUT to: ";
				}
				// A character count equals the byte count here because Encoding.ASCII emits one
				// byte per character.
				int len = msg.Length;
				bufOut = BitConverter.GetBytes(msgID);
				ret = conn.Send(bufOut, 4, SocketFlags.None);
				bufOut = BitConverter.GetBytes(len);
				ret = conn.Send(bufOut, 4, SocketFlags.None);
				bufOut = Encoding.ASCII.GetBytes(msg);
				ret = conn.Send(bufOut, msg.Length, SocketFlags.None);
			}
			catch(Exception e)
			{
				Debuger.WriteToFile("EXCEPTION\r\n id=" + msgID + ">>>>>>>>>>>>>>>>>\r\n" + e.Message, mParent.isDebug);
			}
			mSendMut.ReleaseMutex();
			return ret;
		}

		private string ReceiveString2(Socket conn, int msgID)
		{
			// The id read from the frame header is discarded, because this overload receives msgID
			// by value.
			return ReceiveString2(conn, ref msgID);
		}

		/// <summary>
		/// Reads one frame in SendString2's layout and stores its header id in msgID. Available is
		/// polled every 50 ms: 60 empty polls (about 3 seconds) without the 8-byte header ends the
		/// read. For the payload the count restarts after each chunk, so 3 seconds of silence
		/// between chunks ends it. Returns "" on timeout or on a length outside 0..32767, and null
		/// if an exception occurs before a result is set.
		/// </summary>
		private string ReceiveString2(Socket conn,ref int msgID)
		{
			int x;
			int iter = 0;
			int IterMax = 60;
			string str = null;
			try
			{
				mRecvMut.WaitOne();
				string port = "OUT";
				IPEndPoint pt = (IPEndPoint)conn.RemoteEndPoint;
				if(pt.Port == mPortIn)
				{
					port = "IN";
				}
					while(iter < IterMax)
					{
					// Waiting until all 8 header bytes are available keeps a partial header from
					// being parsed.
					if (conn.Available > 7)
						{
							x = conn.Receive(bufIn, 8, SocketFlags.None);
							break;
						}
						else
						{
							iter++;
							Thread.Sleep(50);
						}
					}
				
				if(iter >= IterMax)
				{
				Debuger.WriteToFile("<<<<< remoteId=" + msgID + " Read String on port: " + port + " " + mClientName + ":" + mClientNumber +
						           " \r\nTimeout on recieve.", mParent.isDebug);
					str = "";
				}
				else
				{
					msgID = BitConverter.ToInt32(bufIn, 0);
					int len = BitConverter.ToInt32(bufIn, 4);
					// Rejects lengths that would overrun bufIn, so the largest payload accepted is
					// 32767 bytes. The mutex is released here because this early return bypasses
					// the release at the end.
					if(len < 0 || len > bufIn.Length)
					{
						Debuger.WriteToFile("<<<<< remoteid=" + msgID + " Read String on port: " + port + " " + mClientName + ":" + mClientNumber +
							" \r\nInvalid message length: " + len, mParent.isDebug);
						mRecvMut.ReleaseMutex();
						return "";
					}
					x = 0;
					iter = 0;
					while((x < len) && (iter < IterMax))
					{
						if(conn.Available > 0)
						{
							x += conn.Receive(bufIn, x, len - x , SocketFlags.None);
							iter = 0;
						}
						iter++;
						Thread.Sleep(50);
					}
					if(iter >= IterMax)
					{
						Debuger.WriteToFile("<<<<< remoteid=" + msgID + " Read String on port: " + port + " " + mClientName + ":" + mClientNumber +
							" \r\nTimeout on recieve. No Data.", mParent.isDebug);
						str = "";
					}
					else
					{
						// Decodes only the x bytes actually received; bufIn may still hold older
						// data past that point.
						str = Encoding.ASCII.GetString(bufIn, 0, x);
					}
				}
			}
			catch(Exception e)
			{
				Debuger.WriteToFile(" EXCEPTION\r\n remoteId=" + msgID + " Read>>>>>>>>>>>>>>\r\n" + e.Message, mParent.isDebug);
			}
			mRecvMut.ReleaseMutex();
			return str;
		}

		//---------------------------------------------------------------
		// SendUOMessage(UOMessage msg, int id)
		//---------------------------------------------------------------
		private int SendUOMessage(UOMessage msg, int id)
		{
			// Turns a queued UOMessage either into a frame on the outgoing socket or into direct
			// HCAI work. It returns 0 when RunClientOutgoing should read an acknowledgement, -1 or
			// -2 on a short send, and ERROR_UNKNOWN_COMMAND for work that sends nothing.
			int ret = 0;
			if(msg.Command == Commands.APPT_STRING)
			{
				// With separator S, command C and text T this builds S C S T S, the layout
				// ProcessCommand splits.
				string txt = Commands.SEP[0] + msg.Command + Commands.SEP[0] + (string)msg.Params[0] 
					+ Commands.SEP[0];	
				int stt = SendString2(mConnectionOut, txt, id);
				// A count different from the text length means the payload send failed or was
				// partial.
				if(stt != txt.Length)
				{
					ret = -1;
				}


			}
			else if(msg.Command == Commands.SEND_HCAI_TABLE
				|| msg.Command == Commands.SEND_HCAI_TABLE_GROUP)
			{
			}
			else if(msg.Command == Commands.SENDING_HCAI_TABLE_LEFT_SIDE)
			{
				ret = SendHcaiTableMapLeftSide(mConnectionOut, id);
			}
			else if(msg.Command == Commands.TEST_CON)
			{
				string txt = Commands.SEP[0] + msg.Command + Commands.SEP[0] + (string)msg.Params[0] 
					+ Commands.SEP[0];
				int stt = SendString2(mConnectionOut, txt, id);
				if(stt != txt.Length)
				{
					ret = -2;
				}
			}
			else if(msg.Command == Commands.HCAI_CHANGE_STATUS_AND_SUBMIT)
			{
				string OCFID = (string)msg.Params[0];
				string OCFType = (string)msg.Params[1];
				// The submission runs on the outgoing thread, so submissions queued by a batch
				// proceed one at a time in queue order.
				SubmitToHCAI(OCFID, OCFType);
				ret = ERROR_UNKNOWN_COMMAND;
			}
			else if(msg.Command == Commands.HCAI_WITHDRAW_DOCUMENT)
			{
				string OCFID = (string)msg.Params[0];
				string OCFType = (string)msg.Params[1];
				string SPSCase = (string)msg.Params[2];
				// Queued by HCAI_WITHDRAW_DOCUMENT_BATCH, with Params[2] carrying the batch item's
				// HCAINumber. The table is updated with the status in the returned result, keyed
				// by the OCFID and type the result reports.
				OCFMapReturnType hcaiResult = mHcai.VoidDocumentRequest(OCFID, OCFType, SPSCase);
				HCAITableInfo map = mParent.GetMap(mServerName, mDBName);
				if(map != null)
				{
					map.UpdateDocumentStatus(hcaiResult.OCFID, hcaiResult.OCFType, 
						hcaiResult.New_HCAI_Status);
					mParent.ReleaseMap(map);
				}
				ret = ERROR_UNKNOWN_COMMAND;
			}
			else if(msg.Command == Commands.DISCONNECT)
			{
				//tell the client, then both loops end
				string txt = Commands.SEP[0] + msg.Command + Commands.SEP[0];
				if(SendString2(mConnectionOut, txt, id) != txt.Length)
				{
					ret = -1;
				}
				// The flag is set after the send, so the outgoing loop still reads the client's
				// ack before it exits.
				mThreadStopped = true;
			}
			else if(msg.Command == Commands.HCAI_BATCH_FINISHED)
			{
				//the batch has finished, so need to send hcai table
				//to all but this client.
				UOMessage m = new UOMessage(Commands.SENDING_HCAI_TABLE_LEFT_SIDE);
				// Each other client on this database queues the message and sends its own
				// left-side summary. This client's summary then goes out directly on the outgoing
				// socket.
				SendMessageToAllButMe(m);
				//and send map to this client.
				SendHcaiTableMapLeftSide(mConnectionOut, id);
			}
			return ret;
		}


		public void AddCommand(UOMessage cmd)
		{
			// Callable from any thread; the queue has no size limit.
			mCmdMutex.WaitOne();
			mSendCommands.Enqueue(cmd);
			mCmdMutex.ReleaseMutex();
		}
		public UOMessage GetCommand()
		{
			// Returns null when the queue is empty, which the outgoing loop treats as nothing to
			// do.
			UOMessage msg = null;
			mCmdMutex.WaitOne();
			if(mSendCommands.Count > 0)
			{
				msg = (UOMessage)mSendCommands.Dequeue();
			}
			mCmdMutex.ReleaseMutex();
			return(msg);
		}

		//---------------------------------------------------------------
		// GetSqlDBConnection, this establishes a sql db connection 
		//---------------------------------------------------------------
		private SqlCommand GetSqlDBConnection()
		{
			// Opens a new SqlConnection per call and returns a command bound to it, or null if
			// opening failed. The caller owns the connection and closes it through
			// Command.Connection.
			SqlConnection mConnection;
			SqlCommand mCommand = null;
			try
			{
				mConnection = new SqlConnection(mDBConnectionString ); 
				mConnection.Open();
				mCommand = mConnection.CreateCommand();
			}
			catch(Exception e)
			{
				Debuger.WriteToFile(mClientName + ":" + mClientNumber + ": DB connection failed: " + e.Message, mParent.isDebug);
			}
			return(mCommand);
		}

		/// <summary>
		/// Returns null if the query fails; otherwise the reader occupies the command's connection
		/// until it is closed.
		/// </summary>
		private SqlDataReader ExecQuery(SqlCommand mCommand, string StrSql) 
		{
			SqlDataReader myReader = null;
			try
			{
				mCommand.CommandText = StrSql;
				myReader = mCommand.ExecuteReader();
			}
			catch(Exception e)
			{
				Debuger.WriteToFile(mClientName + ":" + mClientNumber + ": Query failed: " + e.Message, mParent.isDebug);
			}
			return(myReader);
		}

		/// <summary>
		/// Called by both threads as they exit; the null checks and mCloseMut make the second call
		/// do nothing. Only sockets still connected are shut down and closed; a disconnected
		/// socket's field is just cleared.
		/// </summary>
		private void CloseConnections()
		{
			mCloseMut.WaitOne();
			if(mConnectionIn!=null)
			{
				if(mConnectionIn.Connected)
				{
					mConnectionIn.Shutdown(SocketShutdown.Both);
					mConnectionIn.Close();
				}
				mConnectionIn = null;
			}
			if(mConnectionOut!=null)
			{
				if(mConnectionOut.Connected)
				{
					mConnectionOut.Shutdown(SocketShutdown.Both);
					mConnectionOut.Close();
				}
				mConnectionOut = null;
			}
			mCloseMut.ReleaseMutex();
		}

		//---------------------------------------------------------------
		// RunClient, This is the method that runs while the client object
		//  "lives". It creates an SqlConnection object and uses the 
		//  two sockets used to communicate with the remote application.
		//  It also takes care of client commands. 
		//---------------------------------------------------------------
		public void RunClient()
		{
			// Handshake order: send CON_SUCCESS on the outgoing socket, read the client's first
			// frame, and require ProcessCommand to return 0 for it. That frame is expected to be
			// CLIENT_PARAMS, since only that command sets the connection string opened next. Then
			// read HCAI settings, reply RECV_OK and start the outgoing thread. Failures reply
			// ERROR and set mThreadStopped so the loop below does not run.
			int msgId=0;
			string cmd;
			//first listen for client settings, until an error,
			// or a null is returned. If the client's application
			// is closed this method will return null, force all cases.
			try
			{
				// Handshake frames all use id 0.
				SendString2(mConnectionOut, Commands.CON_SUCCESS, 0);
				cmd = ReceiveString2(mConnectionOut, ref msgId);
                if (cmd != null && cmd.Length > 0)
                {
                    // msgId now holds ProcessCommand's status code, not a frame id.
                    msgId = ProcessCommand(cmd, 0);
                    if (msgId == 0)
                    {
                        SqlCommand myCommand = GetSqlDBConnection();
                        if (myCommand != null)
                        {
                            SqlDataReader myReader = null;
                            // Only the first Business_Center row is read; if the table is empty,
                            // mHcai stays null while the handshake still succeeds.
                            myReader = ExecQuery(myCommand, "SELECT * FROM Business_Center");
                            if (myReader.Read())
                            {
                                string HCAILogin = MyConvert.MyReaderFldToString(myReader, "HCAILogin");
                                string HCAIPassword = MyConvert.MyReaderFldToString(myReader, "HCAIPassword");
                                string HCAIID = MyConvert.MyReaderFldToString(myReader, "HCAIID");
                                mHcai = new HCAIModule(mServerName, mDBName, HCAILogin,
                                    HCAIPassword, HCAIID, mSept2010cl);
                                mHcai.BusinessName = MyConvert.MyReaderFldToString(myReader,
                                    "BusinessName");
                                mHcai.BusinessPhone = MyConvert.MyReaderFldToString(myReader,
                                    "PNLine1");
                                // WebID is filled from the ReleaseDate column.
                                mHcai.WebID = MyConvert.MyReaderFldToString(myReader,
                                    "ReleaseDate");
                            }
                            myReader.Close();
                            myReader = null;
                            // Closes the handshake's connection; later queries open their own
                            // through GetSqlDBConnection.
                            myCommand.Connection.Close();
                            SendString2(mConnectionOut, Commands.RECV_OK, 0);
                            Debuger.WriteToFile("Client " + mClientNumber + " Started",
                                mParent.isDebug);
                            FireNewMessageEvent("Client Started");
                            // Thread names include the client name, which is known only after
                            // CLIENT_PARAMS.
                            mThread.Name = mClientName + "_In:" + mClientNumber;
                            mOutgoingThread.Name = mClientName + "_Out:" + mClientNumber;
                            if (mOutgoingThread.ThreadState == ThreadState.Unstarted)
                            {
                                //start the outgoing thread
                                mOutgoingThread.Start();
                            }
                        }
                        else
                        {
                            FireNewMessageEvent("DB Connection cannot be opened for "
                                + mServerName);
                            SendString2(mConnectionOut, Commands.ERROR, 0);
                            mThreadStopped = true;
                        }

                    }
                    else
                    {
                        FireNewMessageEvent("Initial communication with the server has failed. Connection aborted");
                        SendString2(mConnectionOut, Commands.ERROR, 0);
                        mThreadStopped = true;
                    }
                }
			}
			catch(Exception e)
			{
				FireNewMessageEvent("Exception error on connection. Connection aborted");
				SendString2(mConnectionOut, Commands.ERROR, 0);
				Debuger.WriteToFile(mClientName + ":" + mClientNumber + ": Exception on connection: " + e.Message,
					mParent.isDebug);
				mThreadStopped = true;
			}

			//loop until told to stop
			try
			{
				int id = 0;
				// Runs until mThreadStopped is set or a socket reports disconnected. Checking
				// Available and sleeping 200 ms keeps the thread out of Receive, which has no
				// timeout here.
				while(! mThreadStopped &&
					  mConnectionIn.Connected && 
					  mConnectionOut.Connected)
				{
					//thread block, any commands to client are sent from
					// commandQueue via the other thread, and to recive commands, this
					// loop needs to be stalled on a readstring.
					if(mConnectionIn.Available > 0)
					{
						// The request's header id is kept in id so the reply frames carry the same
						// id.
						cmd = ReceiveString2(mConnectionIn, ref id);
							FireNewMessageEvent("Client's Message: " + mClientName + ":" 
							+ mClientNumber + " " + cmd);
							Debuger.WriteToFile("Incoming Command: " + cmd + " ==="
								+ mClientName + ":" + mClientNumber
								+ ": id=" + id, mParent.isDebug);
							// Each request gets one status frame on the incoming socket: RECV_OK
							// for 0, ERROR_UNKNOWN_COMMAND, or ERROR for any other code. Commands
							// that return data, such as REQUEST_HCAI_TABLE, send their data frame
							// first, so the client receives the data and then RECV_OK under the
							// same id.
							msgId = ProcessCommand(cmd, id);
							if(msgId == 0)
							{
							Debuger.WriteToFile
								("Incoming Command (Sending RECV_OK): ==="
								+ mClientName + ":" + mClientNumber
								+ ": id=" + id + "\r\n", mParent.isDebug);
								SendString2(mConnectionIn, Commands.RECV_OK, id);
							}
							else if(msgId == ERROR_UNKNOWN_COMMAND)
							{
							Debuger.WriteToFile
								("Incoming Command (Sending ERROR_UNKNOWN_COMMAND): ==="
								+ mClientName + ":" + mClientNumber
								+ ": id=" + id + " Error code: " 
								+ msgId + "\r\n", mParent.isDebug);
								SendString2(mConnectionIn, Commands.ERROR_UNKNOWN_COMMAND, id);
							}
							else
							{
							Debuger.WriteToFile
								("Incoming Command (Sending ERROR): ==="
								+ mClientName + ":" + mClientNumber
								+ ": id=" + id + " Error code: " 
								+ msgId + "\r\n", mParent.isDebug);
								SendString2(mConnectionIn, Commands.ERROR, id);
							}
					}
					Thread.Sleep(200);
				}
				//clean up.
				CloseConnections();
				Debuger.WriteToFile(mClientName + ":" + mClientNumber + ": Client Exited Incoming Thread",
					mParent.isDebug);
			}
			catch(Exception e)
			{
				CloseConnections();
				Debuger.WriteToFile(mClientName + ":" + mClientNumber + ": Exception in incoming thread: " + e.ToString(),
					mParent.isDebug);
			}
			FireNewMessageEvent("Client " + mClientNumber + " Exited");
		}


		/// <summary>
		/// Takes at most one queued message per 200 ms pass and sends it under a fresh random id.
		/// When SendUOMessage returns 0 or more, it reads one acknowledgement frame whose header id
		/// lands in remoteID and is only logged. Results equal to ERROR_UNKNOWN_COMMAND skip both
		/// the ack and the error log.
		/// </summary>
		private void RunClientOutgoing()
		{
			UOMessage msg;
			string cmd;
			int msgId;
			byte[] b = new byte[1024];
			//loop until told to stop
			try
			{
				int id = 0;
				int remoteID= 0;
				while(! mThreadStopped &&
					mConnectionIn.Connected && 
					mConnectionOut.Connected)
				{
					//commands queued for the client are taken from the
					// command queue and sent here, then the ack is read.
					msg = GetCommand();
					if(msg != null)
					{
						// Unread bytes on the outgoing socket are drained in chunks of at most
						// 1024 before sending, so a late reply to an earlier message is not read
						// as this message's ack.
						while(mConnectionOut.Available > 0)
						{
							int buffer = Math.Min(1024, mConnectionOut.Available);
							mConnectionOut.Receive(b, buffer, SocketFlags.None);
						}
						id = mRand.Next(100000);
						Debuger.WriteToFile(" Outgoing command:" + msg.Command + "==="
							+ mClientName + ":" + mClientNumber + ": id=" + id,
							mParent.isDebug);
						msgId = SendUOMessage(msg, id);
						if(msgId >= 0)
						{
							cmd = ReceiveString2(mConnectionOut, ref remoteID);
							Debuger.WriteToFile("OUT Port Recieved ack: " + cmd + " :::"
								+ mClientName + ":" + mClientNumber +
								"id=" + id + " remoteID=" + remoteID + "\r\n",
								mParent.isDebug);
						}
						else if(msgId != ERROR_UNKNOWN_COMMAND)
						{
							//unknown command here is not an error, but it is not out of the ordinary
							// Thus the check above - for removing noise
							Debuger.WriteToFile("Error occurred while sending a commnad: " + msg.Command + " :::"
								+ mClientName + ":" + mClientNumber +
								"id=" + id 
								+ "; Error code = " + msgId + "\r\n",
								mParent.isDebug);
						}
					}
					Thread.Sleep(200);
				}
				//clean up
				CloseConnections();
				Debuger.WriteToFile(mClientName + ":" + mClientNumber + ": Client Exited Outgoing Thread",
					mParent.isDebug);
			}
			catch(Exception e)
			{
				CloseConnections();
				Debuger.WriteToFile(
					mClientName + ":" + mClientNumber + "Exception, exiting out thread: " + e.Message,
					mParent.isDebug);
			}
			FireNewMessageEvent("Client Exited");
		}

		//---------------------------------------------------------------
		// ProcessCommand, this takes a command string that's obtained 
		//   from the client and processes that command.
		//---------------------------------------------------------------
		private int ProcessCommand(string msg, int id)
		{
			// Splits the frame text on Commands.SEP. Frames start with a separator, so strings[0]
			// is empty, strings[1] is the command and arguments start at strings[2]; S C S a S b S
			// splits into "", C, a, b, "". Returns 0 on success, ERROR_UNKNOWN_COMMAND for
			// unrecognised commands and -1 otherwise, including exceptions from a missing argument
			// or malformed XML.
			int ret = -1;
			try
			{
				string[] strings = msg.Split(Commands.SEP, StringSplitOptions.None);
				string Command = strings[1];
				if(Command == Commands.TEST_CON)
				{
					// The text is shown locally and relayed to every other client on the same
					// database.
					FireNewMessageEvent(strings[2]);
					ret = 0;
					UOMessage umsg = new UOMessage(Commands.TEST_CON);
					umsg.Params = new object[1];
					umsg.Params[0] = strings[2];
					SendMessageToAllButMe(umsg);
					
				}
				else if(Command == Commands.RESTART_SERVER)
				{
					// The restart is queued to the thread pool, so it runs apart from this
					// client's thread and this method returns at once.
					ThreadPool.QueueUserWorkItem(mParent.RestartService);
				}
				else if(Command == Commands.CLIENT_PARAMS)
				{
					// Only the part from the backslash on comes from the client; the host is this
					// machine's name. With host name srv and argument x\INST, mServerName becomes
					// SRV\INST; without a backslash it is just SRV.
					string ip = strings[2];
					string Name = Dns.GetHostName();
					int loc = ip.IndexOf("\\");
					if(loc < 0)
					{
						mServerName = Name;
					}
					else
					{
						mServerName = Name + ip.Substring(loc);
					}
					mServerName = mServerName.ToUpper();
					// Both names are uppercased, so the DBName comparisons used for broadcasts
					// match whatever casing the client sent.
					mDBName		= strings[3].ToUpper();
					mClientName = strings[4];
					SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder();
					csb.InitialCatalog = mDBName;
					// The SQL login comes from the service's AppSettings keys DbUser and
					// DbPassword, not from the client.
					csb.UserID = ConfigurationManager.AppSettings["DbUser"];
					csb.Password = ConfigurationManager.AppSettings["DbPassword"];
					csb.DataSource = mServerName;
					mDBConnectionString = csb.ConnectionString;
					ret = 0;
				}
				else if(Command == Commands.DISCONNECT)
				{
					// Removes this client from the parent's list while holding it. The incoming
					// loop still replies RECV_OK before the stop flag ends both loops.
					ArrayList clients = mParent.GetClients();
					clients.Remove(this);
					mParent.ReleaseClients();
					mThreadStopped = true;
					ret = 0;
					FireNewMessageEvent("Client's Message: " + mClientName + ":" 
						+ mClientNumber + " Disconnected");
				}
				else if(Command == Commands.APPT_STRING_SEND_ALL_BUT_ME)
				{
					// Rebroadcast as APPT_STRING, which the other clients' outgoing threads send
					// on unchanged.
					UOMessage umsg = new UOMessage(Commands.APPT_STRING);
					umsg.Params = new object[1];
					umsg.Params[0] = strings[2];
					SendMessageToAllButMe(umsg);
					ret = 0;
				}
				else if(Command == Commands.GET_HCAI_INSURERS)
				{
					IDataType doc = mHcai.getInsurerList();
					XmlDocument outDoc = doc.CreateXMLDocument();
					// The XML goes out as a data frame before the status frame that RunClient
					// adds; only a positive send count makes ret 0.
					if(SendString2(mConnectionIn, outDoc.OuterXml, id) > 0)
					{
						ret = 0;
					}
				}
				else if(Command == Commands.GET_HCAI_PROVIDERS)
				{
					IDataType doc = mHcai.getFacilityList();
					XmlDocument outDoc = doc.CreateXMLDocument();
					if(SendString2(mConnectionIn, outDoc.OuterXml, id) > 0)
					{
						ret = 0;
					}	
				}
				else if(Command == Commands.HCAI_CHANGE_STATUS_AND_SUBMIT_BATCH)
				{
					XmlDocument doc = new XmlDocument();
					MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(strings[2]));
					doc.Load(ms);
					// Every item gets NewStatus 3. Items found in the shared table with a status
					// other than 3 or 6 are marked Submitted there and kept; the rest are skipped.
					// After all clients are told to refresh and kept items are written to the
					// database, one HCAI_CHANGE_STATUS_AND_SUBMIT per kept item is queued on this
					// client's own queue, then HCAI_BATCH_FINISHED, so the final refresh follows
					// the submissions.
					Batch bt = new Batch();
					bt.ParseXmlDocument(doc);
					HCAITableInfo map = mParent.GetMap(mServerName, mDBName);

					if(map != null)
					{
						try
						{
							//now we need to remove items from batch that are no longer in the main list
							//map this list
							BatchItem item;
							HCAITableLineItem lineItem;
							// For three items whose table statuses are 1, 6 and not found, only
							// the first is kept; the database update and the queued submissions
							// cover that one item.
							for(int x = 0; x < bt.Count; x++)
							{
								item = bt.GetItem(x);
								item.NewStatus = 3;
								//find the line item in the Table
								lineItem = map.FindLineItem(item.OCFID, item.OCFType);
								if(lineItem != null
									&& lineItem.OCFStatus != 3
									&& lineItem.OCFStatus != 6) //done can't be in there
								{
									map.UpdateDocumentStatus(item.OCFID, item.OCFType, HCAIStatus.Submitted);
									item.SkipItem = false;
								}
								else
								{
									item.SkipItem = true;
								}
							}
						
						
							UOMessage m = new UOMessage(Commands.SENDING_HCAI_TABLE_LEFT_SIDE);
							SendMessageToAll(m);
							DBUpdate(bt);
							for(int x = 0; x < bt.Count; x++)
							{
								item = bt.GetItem(x);
								if(! item.SkipItem)
								{
							        UOMessage ums = new UOMessage(Commands.HCAI_CHANGE_STATUS_AND_SUBMIT);
							        ums.Params = new object[2];
							        ums.Params[0] = item.OCFID;
							        ums.Params[1] = item.OCFType;
							        AddCommand(ums);
								}
							}
						}
						finally
						{
							// Releases the table even if the database update throws.
							mParent.ReleaseMap(map);
						}
						// Reached only when the table was available; otherwise ret stays -1 and no
						// HCAI_BATCH_FINISHED is queued.
						ret = 0;
						//put the code processing at the end of the queue of commands.
						UOMessage umsg = new UOMessage(Commands.HCAI_BATCH_FINISHED);
						AddCommand(umsg);
					}

				}
				else if(Command == Commands.HCAI_CHANGE_STATUS_ONLY_BATCH)
				{
					XmlDocument doc = new XmlDocument();
					MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(strings[2]));
					doc.Load(ms);
					Batch bt = new Batch();
					bt.ParseXmlDocument(doc);
					HCAITableInfo map = mParent.GetMap(mServerName, mDBName);
					// Each item's NewStatus from the XML goes straight into the shared table, with
					// no database write or HCAI call. HCAI_BATCH_FINISHED is queued even when the
					// table is unavailable.
					if(map != null)
					{
						//update the status of every item of the batch in the map
						BatchItem item;
						for(int x = 0; x < bt.Count; x++)
						{
							item = bt.GetItem(x);
							map.UpdateDocumentStatus(item.OCFID, item.OCFType, (HCAIStatus)item.NewStatus);

						}

						UOMessage m = new UOMessage(Commands.SENDING_HCAI_TABLE_LEFT_SIDE);
						SendMessageToAll(m);
						mParent.ReleaseMap(map);
					}
                    
					ret = 0;
					//put the code processing at the end of the queue of commands.
					UOMessage umsg = new UOMessage(Commands.HCAI_BATCH_FINISHED);
					AddCommand(umsg);
				}
				else if(Command == Commands.REQUEST_HCAI_TABLE)
				{
					// Table requests answer on the incoming socket with XML; this form passes
					// group -1, meaning the whole table.
					ret = SendHCAITable(mConnectionIn, id);
				}
				else if(Command == Commands.REQUEST_HCAI_TABLE_GROUP)
				{
					int group = MyConvert.ConvertStrToInt(strings[2]);
					ret = SendHCAITable(mConnectionIn, group, id);
				}
				else if(Command == Commands.REQUEST_HCAI_TABLE_LEFT_SIDE)
				{
					ret = SendHcaiTableMapLeftSide(mConnectionIn, id);
				}
				else if(Command == Commands.ADD_DOCUMENT_TO_MAP)
				{
					// Expects 17 positional arguments in strings[2] to strings[18]. A shorter
					// frame throws IndexOutOfRangeException, which the outer catch turns into -1
					// before the table is touched.
					HCAITableLineItem itms = new HCAITableLineItem();
					itms.OCFType = strings[2];
					itms.OCFID = MyConvert.ConvertStrToLong(strings[3]);
					itms.OCFStatus = MyConvert.ConvertStrToInt(strings[4]);
					itms.StatusDate = strings[5];
					itms.StatusTime = strings[6];
					itms.client_id = MyConvert.ConvertStrToInt(strings[7]);
					itms.last_name = strings[8];
					itms.first_name = strings[9];
					itms.CaseID = strings[10];
					itms.MVAAFirstName = strings[11];
					itms.MVAALastName = strings[12];
					itms.MVAInsName = strings[13];
					itms.Total = MyConvert.ConvertStrToFloat(strings[14]);
					itms.InvoiceVersion = strings[15];
                    itms.ATotal = MyConvert.ConvertStrToFloat(strings[16]);
                    itms.PlanNo = MyConvert.ConvertStrToInt(strings[17]);
                    itms.NumberOfDays = MyConvert.ConvertStrToInt(strings[18]);

					HCAITableInfo map = mParent.GetMap(mServerName, mDBName);
					if(map != null)
					{
						map.AddLineItemToMap(itms);
						ret = 0;
					}
					// ReleaseMap runs even when GetMap returned null, and the other clients are
					// told to refresh either way.
					mParent.ReleaseMap(map);
					UOMessage m = new UOMessage(Commands.SENDING_HCAI_TABLE_LEFT_SIDE);
					SendMessageToAllButMe(m);

				}
                else if (Command == Commands.ADD_DOCUMENT_TO_MAP_BATCH)
                {
                    XmlDocument doc = new XmlDocument();
                    MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(strings[2]));
                    doc.Load(ms);
                    // The XML is parsed into a standalone table whose rows are copied, status by
                    // status, into the shared one. Clients refresh only if at least one row was
                    // copied.
                    HCAITableInfo table = new HCAITableInfo(doc);
                    //Loop through this table
                    //add each unit of this table too the map
                    int count = 0;
                    HCAITableInfo map = mParent.GetMap(mServerName, mDBName);
                    if(map != null)

                    {
                        for (int x = 0; x < table.GetNumberOfStatuses(); x++)
                        {
                            for (int z = 0; z < table.GetNumberOfRowsInStatus(x); z++)
                            {
                                HCAITableLineItem itms = table.GetLineItemByStatus(x, z);
                                map.AddLineItemToMap(itms);
                                count++;
                            }
                        }
                        ret = 0;
                        mParent.ReleaseMap(map);
                    }
                    if (count > 0)
                    {
                        UOMessage m = new UOMessage(Commands.SENDING_HCAI_TABLE_LEFT_SIDE);
                        SendMessageToAll(m);
                    }
                }
                else if (Command == Commands.REMOVE_DOCUMENT_FROM_MAP_BATCH)
                {
                    XmlDocument doc = new XmlDocument();
                    MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(strings[2]));
                    doc.Load(ms);
                    Batch bch = new Batch();
                    bch.ParseXmlDocument(doc);
                    HCAITableInfo map = mParent.GetMap(mServerName, mDBName);
                    // count keeps the first non-negative RemoveItemFromMap result, or the last
                    // result if all are negative. For results -1, 0, 2 it becomes 0, so no refresh
                    // is broadcast.
                    int count = -1;
                    if(map != null)
                    {
                        for (int x = 0; x < bch.Count; x++)
                        {
                            BatchItem bt = bch.GetItem(x);
                            int res = map.RemoveItemFromMap(bt.OCFID, bt.OCFType);
                            if (count < 0)
                            {
                                count = res;
                            }
                        }
                        ret = 0;
                        mParent.ReleaseMap(map);
                    }
                    if (count > 0)
                    {
                        UOMessage m = new UOMessage(Commands.SENDING_HCAI_TABLE_LEFT_SIDE);
                        SendMessageToAll(m);
                    }
                }
                else if (Command == Commands.HCAI_WITHDRAW_DOCUMENT_BATCH)
                {
                    XmlDocument doc = new XmlDocument();
                    MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(strings[2]));
                    doc.Load(ms);
                    Batch bt = new Batch();
                    bt.ParseXmlDocument(doc);
                    // Only items whose table status is SuccessfullyDelivered are kept. They are
                    // moved to WithdrawRequested in the table and the database and queued as
                    // HCAI_WITHDRAW_DOCUMENT with their HCAINumber. HCAI_BATCH_FINISHED is queued
                    // afterwards whether or not the table was available.
                    HCAITableInfo map = mParent.GetMap(mServerName, mDBName);
                    if(map != null)
                    {
                        try
                        {
                            //now we need to remove items from batch that are no longer in the main list
                            //map this list
                            BatchItem item;
                            HCAITableLineItem lineItem;
                            for(int x = 0; x < bt.Count; x++)
                            {
                                item = bt.GetItem(x);
                                lineItem = map.FindLineItem(item.OCFID, item.OCFType);
                                if(lineItem != null && lineItem.OCFStatus == (int)HCAIStatus.SuccessfullyDelivered) //skip everything not successfully delivered
                                {
                                    item.NewStatus = (int)HCAIStatus.WithdrawRequested;
                                    map.UpdateDocumentStatus(item.OCFID, item.OCFType, HCAIStatus.WithdrawRequested);
                                    item.SkipItem = false;
                                }
                                else
                                {
                                    item.SkipItem = true;
                                }
                            }


                            UOMessage m = new UOMessage(Commands.SENDING_HCAI_TABLE_LEFT_SIDE);
                            SendMessageToAll(m);
                            DBUpdate(bt);
                            for(int x = 0; x < bt.Count; x++)
                            {
                                item = bt.GetItem(x);
                                if(! item.SkipItem)
                                {
                                    UOMessage ums = new UOMessage(Commands.HCAI_WITHDRAW_DOCUMENT);
                                    ums.Params = new object[3];
                                    ums.Params[0] = item.OCFID;
                                    ums.Params[1] = item.OCFType;
                                    ums.Params[2] = item.HCAINumber;
                                    AddCommand(ums);
                                }
                            }
                            ret = 0;
                        }
                        finally
                        {
                            mParent.ReleaseMap(map);
                        }
                    }
                    //put the code processing at the end of the queue of commands.
                    UOMessage umsg = new UOMessage(Commands.HCAI_BATCH_FINISHED);
                    AddCommand(umsg);
                }
				else if(Command == Commands.HCAI_CHANGE_CREDENTIALS)
				{
					string LoginID = strings[2];
					string Login = strings[3];
					string Password = strings[4];
					// The new credentials go to every connected client of the same database, this
					// one included, while the parent's client list is held.
					ArrayList clients = mParent.GetClients();
					foreach(ClientConnection cl in clients)
					{
					if(cl.DBName == DBName)
						{
							cl.ChangeHCAICredentials(LoginID, Login, Password);
						}
					}
					mParent.ReleaseClients();
					ret = 0;
				}
				else
				{
					//unknown command
					ret = ERROR_UNKNOWN_COMMAND;
				}
			}
			catch(Exception ex)
			{
				FireNewMessageEvent("Process Command Exception: " + ex.Message);
				ret = -1;
			}
			return(ret);
		}

		public void ChangeHCAICredentials(string id, string login, string pass)
		{
			// Forwards to the HCAIModule built during the handshake.
			mHcai.setIdLoginPass(id, login, pass);
		}

		public void DBUpdate(Batch bt)
		{
			// One connection serves the whole batch. The same command is passed to
			// ResetOCFToNewHCAIStatus for each item not marked SkipItem, with its OCFID converted
			// to a number, and the connection is closed at the end.
			SqlCommand myCommand = GetSqlDBConnection();
			for(int x = 0; x < bt.Count; x++)
			{
				BatchItem item = bt.GetItem(x);
				if(! item.SkipItem)
				{
					long ocfid = MyConvert.ConvertStrToLong(item.OCFID);
					mHcai.ResetOCFToNewHCAIStatus(myCommand, ocfid, item.NewStatus,
						item.OCFType, item.HCAINumber);
				}
			}
			if(myCommand != null)
				myCommand.Connection.Close();
		}

		private int SubmitToHCAI(string OCFID, string OCFType)
		{
			// An OCFID that is not a 64-bit integer is rejected first. The submission is then
			// chosen by the first five characters of OCFType, and OCF21 types by the sixth: OCF21B
			// goes to submitOCF21B, other OCF21 variants to submitOCF21C. Types shorter than five
			// characters, or exactly OCF21, throw in Substring and return -1. An unmatched type
			// leaves hcaiResult null, so the table is not updated and -1 is returned.
			int ret = -1;
			OCFMapReturnType hcaiResult = null;
			try
			{
				Convert.ToInt64(OCFID);
			}
			catch
			{
				Debuger.WriteToFile("SubmitToHCAI: OCFID failed conversion", mParent.isDebug);
				return(-1);
			}
			try
			{
				if(OCFType.Substring(0, 5) == "OCF21")
				{
					if(OCFType.Substring(0, 6) == "OCF21B")
					{
						hcaiResult = mHcai.submitOCF21B(OCFID);
					}
					else
					{
						hcaiResult = mHcai.submitOCF21C(OCFID);
					}
				}
				else if(OCFType.Substring(0, 5) == "OCF18")
				{
					hcaiResult = mHcai.submitOCF18(OCFID);
				}
				else if(OCFType.Substring(0, 5) == "OCF22")
				{
					hcaiResult = mHcai.submitOCF22(OCFID);
				}
				else if(OCFType.Substring(0, 5) == "OCF23")
				{
					hcaiResult = mHcai.submitOCF23(OCFID);
				}
				HCAITableInfo map = mParent.GetMap(mServerName, mDBName);

				if(map != null && hcaiResult != null)
				{
					// On success the result is whatever UpdateDocumentStatus returns.
					ret = map.UpdateDocumentStatus(OCFID, OCFType, hcaiResult.New_HCAI_Status);
				}
				mParent.ReleaseMap(map);	
			}
			catch
			{
				Debuger.WriteToFile("Submit Failed.", mParent.isDebug);
				return(-1);
			}
			return(ret);
		}

		/// <summary>
		/// Queues msg on every other client connected to the same database; the same UOMessage
		/// instance is placed on each of those queues.
		/// </summary>
		private void SendMessageToAllButMe(UOMessage msg)
		{
			ArrayList clients = mParent.GetClients();
			foreach(object o in clients)
			{
				ClientConnection cl = (ClientConnection) o;
				if(cl != this && cl.DBName == DBName)
				{
					cl.AddCommand(msg);
				}
			}
			mParent.ReleaseClients();
		}

		/// <summary>
		/// Like SendMessageToAllButMe but including this client, so its own outgoing thread sends
		/// the message too.
		/// </summary>
		private void SendMessageToAll(UOMessage msg)
		{
			ArrayList clients = mParent.GetClients();
			foreach(object o in clients)
			{
				ClientConnection cl = (ClientConnection) o;
				if(cl.DBName == DBName)
				{
					cl.AddCommand(msg);
				}
			}
			mParent.ReleaseClients();
		}

		private int SendXMLDocument(Socket conn, XmlDocument doc, int id)
		{
			return(-1);
		}

		/// <summary>
		/// Sends row counts per HCAIGroup as S SENDING_HCAI_TABLE_LEFT_SIDE S n0 S n1 … S; with
		/// counts 4, 0 and 7 for three groups the tail reads S 4 S 0 S 7 S. The table is released
		/// before the send, so it is not held during socket I/O. If the table is unavailable, ERROR
		/// is sent instead. Returns -1 only on a short send.
		/// </summary>
		private int SendHcaiTableMapLeftSide(Socket conn, int id)
		{
			int ret = 0;
			string msg = Commands.SEP[0] + Commands.SENDING_HCAI_TABLE_LEFT_SIDE;
			HCAITableInfo map = mParent.GetMap(mServerName, mDBName);
			if(map != null)
			{
				for(int x = 0; x < (int)HCAIGroup.NumberOfGroups; x++)
				{
					int rows = map.GetNumberOfRowsInGroup(x);
					msg = msg + Commands.SEP[0] + rows.ToString();
				}
				mParent.ReleaseMap(map);
				msg = msg + Commands.SEP[0];
				Debuger.WriteToFile("\tSending Leftside: " + msg + " :::"
					+ mClientName + ":" + mClientNumber +
					"id=" + id, mParent.isDebug);
				int stt = SendString2(conn, msg, id);
				if(stt != msg.Length)
				{
					ret = -1;
				}
			}
			else
			{
				Debuger.WriteToFile("\tSending Leftside ERROR: " + msg + " :::"
					+ mClientName + ":" + mClientNumber +
					"id=" + id, mParent.isDebug);
				int stt = SendString2(conn, Commands.ERROR, id);
				if(stt != Commands.ERROR.Length)
				{
					ret = -1;
				}
			}

			return(ret);
		}

		private int SendHCAITable(Socket conn, int id)
		{
			return(SendHCAITable(conn, -1, id));
		}

		private int SendHCAITable(Socket conn, int group, int id)
		{
			// Returns 0 only when the XML frame was sent. If the table is unavailable, ERROR is
			// sent and -1 returned. The XML is built while the table is held and sent after it is
			// released.
			int ret = -1;
			//get a copy of data.
			XmlDocument outDoc;
			HCAITableInfo map = mParent.GetMap(mServerName, mDBName);
			if(map != null)
			{
				// A negative group selects the whole table; otherwise only that group's rows are
				// serialized.
				if(group < 0)
				{
					outDoc = map.CreateXMLDocument();
				}
				else
				{
					outDoc = map.CreateXMLDocumentForGroup(group);
				}
				mParent.ReleaseMap(map);
				Debuger.WriteToFile("\tSending Group: " + outDoc.OuterXml + " :::"
					+ mClientName + ":" + mClientNumber +
					"id=" + id, mParent.isDebug);
				if(SendString2(conn, outDoc.OuterXml, id) > 0)
				{
					ret = 0;
				}
			}
			else
			{
				Debuger.WriteToFile("\tSending Group ERROR:  :::"
					+ mClientName + ":" + mClientNumber +
					"id=" + id, mParent.isDebug);
				SendString2(conn, Commands.ERROR, id);
			}
			return(ret);
		}
	}
} 
