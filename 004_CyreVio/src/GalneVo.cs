/*
 * Runs a COM-visible client that talks to a server over two TCP connections to one host: an IN
 * socket on the given port, used for the handshake and for commands the server pushes, and an OUT
 * socket on the next port, used for the client's own commands. The request methods only queue
 * UOMessage objects. After Connect succeeds, the Run thread sends them one at a time on OUT and
 * waits for each acknowledgement, while the RunIncoming thread it starts answers server commands
 * on IN. Results come back through a queue read by GetResponse, two single-slot holders read by
 * GetTableMap and GetTableMapLeftSide, and events. Every frame is a 4-byte id, a 4-byte length and
 * an ASCII body whose fields are set off by the first Commands.SEP entry.
 */
using System;
using CyreVio;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml;


namespace CyreVio
{
	/// <summary>
	/// No class interface is generated, so COM callers reach the object through GalneVoInterface
	/// and receive events through EventInterface.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("B60F3A5C-32B1-47e0-831F-7047D1832A85")]
	[ComSourceInterfaces(typeof(EventInterface))]
	[ProgId("CyreVioLib.GalneVo")]
	public class GalneVo : GalneVoInterface
	{
		/// <summary>
		/// Sockets and worker threads stay null until Connect, so Disconnect and CloseConnections
		/// must cope with null fields.
		/// </summary>
		public GalneVo()
		{
			mServerConIn = null;
            mServerConOut = null;
			mThread = null;

			mSendCommands = new Queue();
			mCmdMutex = new Mutex();

			mIncomingData = new Queue();
			mDataMutex = new Mutex();

			mThreadStopped = false;

			mTableMapMutex = new Mutex();
			mTableMap = null;
			mTableMapLeftSideMut = new Mutex();
			mTableMapLeftSide = null;

			mLostConnectionWasFired = false;

			// A socket ReceiveTimeout of 0 means a blocking receive never times out; time limits
			// come only from the polling loops in ReceiveString2.
			mReceiveTimeout = 0; //disable Timeout

			
		}
		/// <summary>
		/// The finalizer reuses Disconnect, so an object that is collected while still connected
		/// sends DISCONNECT if its worker is alive and then closes both sockets.
		/// </summary>
		~GalneVo(){
			Disconnect();
		}
		/// <summary>
		/// A single document becomes a one-item Batch, so it goes to the server in the same XML
		/// form as BatchSubmit.
		/// </summary>
		public void SubmitDocument(string ocfID, string ocfType)
		{
			Batch b = new Batch();
			BatchItem b1 = new BatchItem();
			b1.OCFID = ocfID;
			b1.OCFType = ocfType;
			b.AddItem(b1);

			this.BatchSubmit(b);


		}

		/// <summary>
		/// Called from the worker threads; the mutex keeps their enqueues from racing GetResponse
		/// on the caller's thread.
		/// </summary>
		private void AddResponse(IDataType d)
		{
			mDataMutex.WaitOne();
			mIncomingData.Enqueue(d);
			mDataMutex.ReleaseMutex();
		}
		/// <summary>
		/// Callers poll this. When nothing is queued they get a fresh BasicMessage whose
		/// MessageType is Empty instead of null, and each queued item is handed out once.
		/// </summary>
		public IDataType GetResponse()
		{
			IDataType d = new BasicMessage(); 
			d.MessageType = mTypes.Empty;

			mDataMutex.WaitOne();
			if(mIncomingData.Count > 0)
			{
				d = (IDataType)mIncomingData.Dequeue();
			}
			mDataMutex.ReleaseMutex();
			return d;
		}


		// This function is for testing only. To make sure both
		// Sockets are working.
		private void Testing2Conn()
		{
			// An id of -1 passed this way is thrown away by the overload; each read waits up to
			// about three seconds for one frame.
			string read1 = this.ReceiveString2(mServerConIn, -1);
			string read2 = this.ReceiveString2(mServerConOut, -1);

		}


		/// <summary>
		/// Uses the values stored by the last Connect call. Run calls this after a lost connection,
		/// so those fields must have been set by an earlier Connect.
		/// </summary>
		public int Reconnect()
		{
			
			return this.Connect(mHost, mPort, mClientName,  mDBServer, mDBName);
		}

		/// <summary>
		/// Returns 0 on success, -2 on a socket error (including a failed DNS lookup or an IN
		/// connection without an OUT one), -3 when the server's first reply is not CON_SUCCESS, -4
		/// when the parameters are not acknowledged with RECV_OK, and -10 when both worker threads
		/// are still alive.
		/// </summary>
		public int Connect(string host, int port, string clientname, string dbServer, string dbName)
		{
			int result = 0;

			mDBServer = dbServer;
			mDBName = dbName;
			mClientName = clientname;

			mHost = host;
			mPort = port;


			// The stored host, port and names are updated even when this returns -10, so a later
			// Reconnect uses the new values.
			if(this.mThread != null && this.mThread.IsAlive && 
				this.mThreadIn != null && this.mThreadIn.IsAlive)
			{
				return -10;
			}


			try
			{
				// Sockets left from a failed attempt are closed before new ones replace them.
				this.CloseConnections();
				// New sockets are created on every attempt because a socket whose connect failed
				// or that was closed cannot be connected again.
				this.mServerConIn = new Socket(AddressFamily.InterNetwork, 
				SocketType.Stream, ProtocolType.Tcp);

				this.mServerConOut = new Socket(AddressFamily.InterNetwork, 
					SocketType.Stream, ProtocolType.Tcp);
				this.mServerConIn.Blocking = true;
				this.mServerConOut.Blocking = true;

				this.mServerConIn.ReceiveTimeout = mReceiveTimeout;
				this.mServerConOut.ReceiveTimeout = mReceiveTimeout;

				if(host == "local" || host == "(local)")
				{
					host = "localhost";
				}

				Debuger.WriteToFile("Connecting to host: "+host);	

				// A host may resolve to several addresses; they are tried in the order returned.
				IPAddress[] addresses = Dns.GetHostAddresses(host);

				foreach (IPAddress ipaddress in addresses)
				{
					Debuger.WriteToFile("Attempting to connect to ip: " + ipaddress.ToString());
					result = 0;

				
					IPEndPoint ep1 = new IPEndPoint(ipaddress, port);
					// The OUT connection always uses the next port, e.g. port 5000 gives IN on
					// 5000 and OUT on 5001.
					IPEndPoint ep2 = new IPEndPoint(ipaddress, port+1);

					try
					{
						Debuger.WriteToFile("Attempting to connect to ip: " + ep1);	
						this.mServerConIn.Connect(ep1);

						//Let the server spawn another thread to handle the UI connection. Wait for it to get opened.
						Debuger.WriteToFile("Attempting to connect to ip: " + ep2);	
						// Up to 10 tries with a 200 ms pause after each failure, so the OUT
						// connect waits at most about 2 seconds before giving up.
						for(int i = 0; i < 10; i++)
						{
							try
							{
								this.mServerConOut.Connect(ep2);
								break;
								
							}
							catch(Exception ex2)
							{
								Debuger.WriteToFile("Second connect exception: "+ex2.Message);		

							}
							Thread.Sleep(200);
						}
						// Stops at the first address whose IN connect succeeds.
						break;
					}
					catch(Exception e)
					{
						Debuger.WriteToFile(this.mClientName+": Connection exception: "+e.Message);
					}
				}


				// An IN connection without its OUT one fails as a connection failure (-2).
				if(this.mServerConIn.Connected && !this.mServerConOut.Connected)
				{
					throw new SocketException((int)SocketError.NotConnected);
				}

				//If the server was able to connect us then wait to recieve connection success
				//otherwise the server has closed the connection.
				string ocResult = this.ReceiveString2(this.mServerConIn, 0);
				if(ocResult == Commands.CON_SUCCESS)
				{
					//Send the parameters to the server
					ocResult = Commands.SEP[0] + Commands.CLIENT_PARAMS + Commands.SEP[0] + 
						this.mDBServer + Commands.SEP[0]+this.mDBName + Commands.SEP[0] + 
						this.mClientName + Commands.SEP[0];

					//send the params
					this.SendString2(mServerConIn, ocResult, 0);
				
					//Receive the acknowledgement.
					ocResult = this.ReceiveString2(mServerConIn, 0);
					if(ocResult != Commands.RECV_OK)
					{
						Debuger.WriteToFile("Parameter acknowledgement is invalid: "+ ocResult);
						result = -4;
					}

				}
				else
				{
					Debuger.WriteToFile("Parameters are not recieved:" + ocResult);
					result = -3;
				}


				
				// Workers start only after a full handshake. mTryReconnect is cleared only here,
				// which is how Run's reconnect loop learns that a retry worked.
				if(result == 0)
				{
					this.mThreadStopped = false;
					// Run starts RunIncoming itself, so callers never start the incoming thread
					// directly.
					this.mThread = new Thread(new ThreadStart(this.Run));
					this.mTryReconnect = 0;
					this.mThread.Start();
				}

			
			}
			catch(SocketException e)
			{
				result = -2;

				Debuger.WriteToFile(mClientName+": Connection failed: "+ e.Message);
			}
		
			Debuger.WriteToFile("Connection result returned: " + result);
			return result;
		}
		/// <summary>
		/// With the worker running, queues DISCONNECT and gives it up to one second to send it,
		/// then aborts the thread; closes both sockets.
		/// </summary>
		public void Disconnect()
		{
			UOMessage d = new UOMessage(Commands.DISCONNECT);
			d.XmlExpected = false;
			d.ParamCount = 0;

			//wait up to 1 seconds.
			if(this.mThread != null && this.mThread.IsAlive)
			{
				this.AddCommand(d);
				this.mThread.Join(1000);
				// The stop flag is set before the abort so that RunIncoming, which checks the same
				// flag, also leaves its loop.
				this.mThreadStopped = true;
				this.mThread.Abort();
			}

			// Runs even when no worker is alive, so Disconnect closes sockets left over from a
			// failed Connect as well.
			CloseConnections();

			Debuger.WriteToFile(mClientName+": Disconnect: Client Shutdown");
		}


		/// <summary>
		/// Like the other request methods, this only queues the message. Nothing is sent until Run
		/// dequeues it, and without a running worker it stays in the queue.
		/// </summary>
		public void RestartServer()
		{
			UOMessage d = new UOMessage(Commands.RESTART_SERVER);
			d.XmlExpected = false;
			d.ParamCount = 0;

			this.AddCommand(d);
		}

		public void TestConnection(string s)
		{
			UOMessage d = new UOMessage(Commands.TEST_CON);
			d.XmlExpected = false;
			d.ParamCount = 1;
			d.Params = new object[d.ParamCount];
			d.Params[0] = s;
			this.AddCommand(d);
		}

		/// <summary>
		/// Always returns 0; the value says nothing about whether the message was delivered.
		/// </summary>
		public int SendApptMsgToServer(string str)
		{

			UOMessage d = new UOMessage(Commands.APPT_STRING_SEND_ALL_BUT_ME);
			d.XmlExpected = false;
			d.ParamCount = 1;
			d.Params = new object[d.ParamCount];
			d.Params[0] = str;
			this.AddCommand(d);

			return 0;

		}


		/// <summary>
		/// With XmlExpected set, SendUOMessage reads an XML reply and queues an ErrorMessage,
		/// FacilityList or InsurerList for GetResponse.
		/// </summary>
		public void GetInsurerList()
		{
			UOMessage d = new UOMessage(Commands.GET_HCAI_INSURERS);
			d.XmlExpected = true;
			d.ParamCount = 0;
			this.AddCommand(d);
		}

		public void GetFacilityInfo()
		{
			UOMessage d = new UOMessage(Commands.GET_HCAI_PROVIDERS);
			d.XmlExpected = true;
			d.ParamCount = 0;
			this.AddCommand(d);
		}

		/// <summary>
		/// Builds a one-item Batch carrying the new status and sends it through the status-only
		/// batch command.
		/// </summary>
		public void ChangeHCAIStatus(string OCFID, string OCFType, int NewStatus)
		{
			Batch b = new Batch();
			BatchItem b1 = new BatchItem();
			b1.OCFID = OCFID;
			b1.OCFType = OCFType;
			b1.NewStatus = NewStatus;
			b.AddItem(b1);

			this.BatchChangeStatus(b);

		}


		/// <summary>
		/// Take-and-clear: a second call returns null until SendUOMessage stores another table
		/// after a REQUEST_HCAI_TABLE or REQUEST_HCAI_TABLE_GROUP reply.
		/// </summary>
		public HCAITableInfo GetTableMap()
		{
			this.mTableMapMutex.WaitOne();
			HCAITableInfo tbl = this.mTableMap;
			this.mTableMap = null;
			this.mTableMapMutex.ReleaseMutex();
			return tbl;
		}

		public void RequestTableMapFromServer()
		{
			UOMessage d = new UOMessage(Commands.REQUEST_HCAI_TABLE);
			d.XmlExpected = true;
			d.ParamCount = 0;
			this.AddCommand(d);
		}

		/// <summary>
		/// The group number travels as its decimal string, because SendUOMessage casts every
		/// parameter to string.
		/// </summary>
		public void RequestTableMapGroupFromServer(int group)
		{
			UOMessage d = new UOMessage(Commands.REQUEST_HCAI_TABLE_GROUP);
			d.XmlExpected = true;
			d.ParamCount = 1;
			d.Params = new object[d.ParamCount];
			d.Params[0] = group.ToString();
			this.AddCommand(d);
		}

		public void RequestTableMapLeftSideFromServer()
		{
			UOMessage d = new UOMessage(Commands.REQUEST_HCAI_TABLE_LEFT_SIDE);
			d.XmlExpected = true;
			d.ParamCount = 0;
			this.AddCommand(d);
		}

		/// <summary>
		/// Wraps one row in an HCAITableInfo and sends it through the batch path, so single and
		/// batch adds reach the server as the same XML.
		/// </summary>
		public void AddDocumentToHCAIMap(string OCFType, 
			string OCFID, string OCFStatus, 
			string StatusDate, string StatusTime, 
			string client_id, string last_name, string first_name, 
			string CaseID, string MVAAFirstName, string MVAALastName, 
			string MVAInsName, string Total, string InvoiceVersion, 
			string ATotal, string PlanNo, string NumberOfDays)
		{

		/*
		 * Note: not all of these variables are in use.
		  *
		  */
			HCAITableInfo tbl = new HCAITableInfo();
			HCAITableLineItem line = new HCAITableLineItem();
			line.OCFType = OCFType;
			line.OCFID = OCFID;
			// The numeric fields go through MyConvert, while the other fields are copied as
			// strings.
			line.OCFStatus = MyConvert.ConvertStrToInt(OCFStatus);
			line.StatusDate = StatusDate;
			line.StatusTime = StatusTime;
			line.client_id = MyConvert.ConvertStrToInt(client_id);
			line.last_name = last_name;
			line.first_name = first_name;
			line.CaseID = CaseID;
			line.MVAAFirstName = MVAAFirstName;
			line.MVAALastName = MVAALastName;
			line.MVAInsName = MVAInsName;
			line.Total = MyConvert.ConvertStrToFloat(Total);
			line.InvoiceVersion = InvoiceVersion;
			line.ATotal = MyConvert.ConvertStrToFloat(ATotal);
			line.PlanNo = MyConvert.ConvertStrToInt(PlanNo);
			line.NumberOfDays = MyConvert.ConvertStrToInt(NumberOfDays);
			

			tbl.AddLineItemToMap(line);


			this.BatchAddDocumentToHCAIMap(tbl);

		}

		/// <summary>
		/// The whole table is sent as one parameter holding the XML text from OuterXml.
		/// </summary>
		public void BatchAddDocumentToHCAIMap(HCAITableInfo t)
		{
			XmlDocument doc = t.CreateXMLDocument();

			UOMessage d = new UOMessage(Commands.ADD_DOCUMENT_TO_MAP_BATCH);
			d.XmlExpected = false;
			d.ParamCount = 1;
			d.Params = new object[d.ParamCount];
			d.Params[0] = doc.OuterXml;
			this.AddCommand(d);


		}

		public void RemoveDocumentFromHCAIMap(string ocfID, string ocfType)
		{

			Batch b = new Batch();
			BatchItem b1 = new BatchItem();
			b1.OCFID = ocfID;
			b1.OCFType = ocfType;
			b.AddItem(b1);
			this.BatchRemoveDocFromHCAIMap(b);

		}
		public void WithdrawDocumentFromHCAI(string ocfID, string ocfType, string HCAINumber)
		{

			Batch b = new Batch();
			BatchItem b1 = new BatchItem();
			b1.OCFID = ocfID;
			b1.OCFType = ocfType;
			b1.HCAINumber = HCAINumber;
			b.AddItem(b1);
			this.BatchWithdrawDocuments(b);

		}

		/// <summary>
		/// Take-and-clear like GetTableMap. The value is set both by a pushed
		/// SENDING_HCAI_TABLE_LEFT_SIDE command and by the reply to
		/// RequestTableMapLeftSideFromServer.
		/// </summary>
		public HCAITableLeftSide GetTableMapLeftSide()
		{
			this.mTableMapLeftSideMut.WaitOne();
			HCAITableLeftSide ls = this.mTableMapLeftSide;
			this.mTableMapLeftSide = null;
			this.mTableMapLeftSideMut.ReleaseMutex();
			return ls;
		}


		/// <summary>
		/// Each Batch* method serializes the batch to XML and queues it as the only parameter; none
		/// of them expects an XML reply.
		/// </summary>
		public void BatchChangeStatus(Batch b)
		{
			XmlDocument doc = b.CreateXmlDocument();

			UOMessage d = new UOMessage(Commands.HCAI_CHANGE_STATUS_ONLY_BATCH);
			d.XmlExpected = false;
			d.ParamCount = 1;
			d.Params = new object[d.ParamCount];
			d.Params[0] = doc.OuterXml;
			this.AddCommand(d);
		}


		public void BatchSubmit(Batch b)
		{
			XmlDocument doc = b.CreateXmlDocument();

			UOMessage d = new UOMessage(Commands.HCAI_CHANGE_STATUS_AND_SUBMIT_BATCH);
			d.XmlExpected = false;
			d.ParamCount = 1;
			d.Params = new object[d.ParamCount];
			d.Params[0] = doc.OuterXml;
			this.AddCommand(d);

		}

		public void BatchRemoveDocFromHCAIMap(Batch b)
		{
			XmlDocument doc = b.CreateXmlDocument();


			UOMessage d = new UOMessage(Commands.REMOVE_DOCUMENT_FROM_MAP_BATCH);
			d.XmlExpected = false;
			d.ParamCount = 1;
			d.Params = new object[d.ParamCount];
			d.Params[0] = doc.OuterXml;
			this.AddCommand(d);
		}

		public void BatchWithdrawDocuments(Batch b)
		{

			XmlDocument doc = b.CreateXmlDocument();
		


			UOMessage d = new UOMessage(Commands.HCAI_WITHDRAW_DOCUMENT_BATCH);
			d.XmlExpected = false;
			d.ParamCount = 1;
			d.Params = new object[d.ParamCount];
			d.Params[0] = doc.OuterXml;

			// The batch XML is also written to the debug log before it is queued.
			Debuger.WriteToFile(this.mClientName + ": " + 
				Commands.HCAI_WITHDRAW_DOCUMENT_BATCH + "\r\n" 
				+ doc.OuterXml + "\r\n");

			this.AddCommand(d);

		}

		/// <summary>
		/// The three values travel as plain parameters; SendUOMessage keeps them out of the log by
		/// writing only the command name.
		/// </summary>
		public void ChangeHCAICredentials(string NewID, string NewLogin, string NewPassword)
		{
			UOMessage d = new UOMessage(Commands.HCAI_CHANGE_CREDENTIALS);
			d.XmlExpected = false;
			d.ParamCount = 3;
			d.Params = new object[d.ParamCount];
			d.Params[0] = NewID;
			d.Params[1] = NewLogin;
			d.Params[2] = NewPassword;

			this.AddCommand(d);
		}

		/// <summary>
		/// Overwrites any value that has not been read yet, so only the latest left side is kept.
		/// </summary>
		public void SetTableMapLeftSide(	HCAITableLeftSide ls)
		{
			this.mTableMapLeftSideMut.WaitOne();
			this.mTableMapLeftSide = ls;
			this.mTableMapLeftSideMut.ReleaseMutex();
		}
		public void SetTableMap(HCAITableInfo tbl)
		{
			this.mTableMapMutex.WaitOne();
			this.mTableMap = tbl;
			this.mTableMapMutex.ReleaseMutex();

		}

		/// <summary>
		/// Called by Connect and by both worker threads, so the mutex stops two threads closing the
		/// same socket. Fields are set to null after closing, so a second call does nothing.
		/// </summary>
		private void CloseConnections()
		{
			this.mCloseMut.WaitOne();
			if(this.mServerConIn != null)
			{
				if(this.mServerConIn.Connected)
				{
					this.mServerConIn.Shutdown(SocketShutdown.Both);
				}
				this.mServerConIn.Close();
				this.mServerConIn = null;
			}
			if(this.mServerConOut != null)
			{
				if(this.mServerConOut.Connected)
				{
					this.mServerConOut.Shutdown(SocketShutdown.Both);
				}
				this.mServerConOut.Close();
				this.mServerConOut = null;
			}
			this.mCloseMut.ReleaseMutex();
		}
		/// <summary>
		/// Outgoing worker: sends queued commands on OUT until a stop or a lost socket, then may
		/// reconnect. On a successful reconnect, Connect starts a new Run, and this thread only
		/// re-queues its unacknowledged command before it ends.
		/// </summary>
		private void Run()
		{
			int result;
			string ocResult;
			UOMessage curCmd = null;
			FireEvent("Starting Client");

			// Scratch buffer used only to throw away stale OUT bytes, read in chunks of at most
			// 1024.
			byte[] arrBuf = new byte[1024];

			//start the incomming thread
			this.mThreadIn = new Thread(new ThreadStart(this.RunIncoming));
			this.mThreadIn.Start();


			try
			{
			
				// The loop also ends when either socket drops, because each direction needs the
				// other.
				while(!this.mThreadStopped
					&& this.mServerConIn.Connected
					&& this.mServerConOut.Connected)
				{

					// curCmd is replaced on every pass, so only the command of the last pass can
					// be re-queued after the loop.
					curCmd = this.GetCommand();


					int remoteID = 0;

					if(curCmd != null)
					{


                        //The random number is just to track the calls in the log files.
						int id = mRand.Next(100000);

						//TCP flushing of output buffer.
						Debuger.WriteToFile(" Outgoing command:" +curCmd.Command +":::"+this.mClientName+": id="+id);
						// Leftover bytes, such as a late reply to an earlier command that timed
						// out, are discarded so the next read belongs to this command.
						while(this.mServerConOut.Available > 0)
						{
							int available = Math.Min(1024, mServerConOut.Available);
							this.mServerConOut.Receive(arrBuf, available, SocketFlags.None); 
						}

				   
						// A nonzero result leaves curCmd set, so the command can still be
						// re-queued if the connection ends on this pass.
						result = this.SendUOMessage(curCmd, id);
						// DISCONNECT ends the session, so its end is no lost connection.
						if(curCmd.Command == Commands.DISCONNECT)
						{
							this.mThreadStopped = true;
						}
						if(result == 0)
						{
							// The server's acknowledgement is one more frame on OUT; for
							// XmlExpected commands it comes after the XML reply already read by
							// SendUOMessage.
							ocResult = this.ReceiveString2(mServerConOut, ref remoteID);
							// Acknowledged: the command is not sent again after a reconnect. A timeout ("")
							// or a failed read (null) is no acknowledgement, so then it still is.
							if(!String.IsNullOrEmpty(ocResult))
							{
								curCmd = null;
							}


							Debuger.WriteToFile("OUT Port Recieved ack: "+
								ocResult+" :::"+this.mClientName+"id="+id+" remoteID="+remoteID+"\r\n");
						}
						else
						{
							Debuger.WriteToFile("OUT Port Error Occured in SendUOMessage: error code: "+
								result+this.mClientName+" id=" + id +"\r\n");


						}	
					}
					// Polls the queue every 100 ms; commands are sent one at a time, never
					// overlapped.
					Thread.Sleep(100);
				}
				this.CloseConnections();
			}
			catch(Exception e) //if socket gets closed the loop will exit
			{
				this.CloseConnections();
				Debuger.WriteToFile("Main Loop Exception: " + e.Message);
			}
			Debuger.WriteToFile("Connection Closed: Main Loop exited.");

			// A connection lost with no failed send is retried as well, unless it was stopped.
			if(!this.mThreadStopped && this.mTryReconnect == 0)
			{
				this.mTryReconnect = 1;
			}

			//Attempt to try to reconnect and re-issue socket commands.
			while(mTryReconnect > 0 && mTryReconnect <5)
			{
				// Gives the incoming thread up to one second to finish; while it is still alive,
				// Connect returns -10 and the attempt counts as failed.
				this.mThreadIn.Join(1000);

				if(this.Reconnect() < 0)
				{
					this.mTryReconnect++;
					Debuger.WriteToFile("Reconnect Failed");
				}
				else
				{
					Debuger.WriteToFile("Reconnect Successful");
				}
			}
			
			// A zero count means either a reconnect succeeded or the loop ended by a stop with no
			// failed sends.
			if(mTryReconnect == 0)
			{
				if(curCmd != null && curCmd.Command != Commands.DISCONNECT)
				{
					//Add the unsuccessful command back to retry it.
					AddCommand(curCmd);
				}
			}
			else
			{
				//Didn't manage to reconnect.
				Debuger.WriteToFile("Reconnect Failed Completely");

				// Fires at most once per instance, because the flag is never reset.
				FireConnectionLostEvent();

			}

			

			
		}


		/// <summary>
		/// Incoming worker: polls IN every 100 ms, handles each server frame through ProcessCommand
		/// and answers it on IN with the same id, RECV_OK for 0 and ERROR otherwise.
		/// </summary>
		private void RunIncoming()
		{

			FireEvent("Starting Client");
			try
			{		
				while(!this.mThreadStopped
					&& this.mServerConIn.Connected
					&& this.mServerConOut.Connected)
				{


					string receivedStr;

					int remoteID = 0;
					int result = 0;
					// Reads only when bytes are waiting, so the loop can see the stop flag without
					// blocking on a socket read.
					if(this.mServerConIn.Available > 0)
					{
						receivedStr = this.ReceiveString2(mServerConIn, ref remoteID);
						Debuger.WriteToFile("Incoming Command: " + receivedStr + 
							"::: "+this.mClientName+": remoteId="+remoteID);
						result = this.ProcessCommand(receivedStr,remoteID);

						if(result == 0)
						{
							Debuger.WriteToFile("Incoming Command (Seniding RECV_OK): ::: "+this.mClientName+": remoteId="+remoteID+"\r\n");
							SendString2(mServerConIn, Commands.RECV_OK, remoteID);
						}
						else
						{
							Debuger.WriteToFile("Incoming Command (Seniding ERROR): ::: "+this.mClientName+": remoteId="+remoteID+"\r\n");
							SendString2(mServerConIn, Commands.ERROR, remoteID);
						}


					}
					Thread.Sleep(100);
				}
				this.CloseConnections();
			}
			catch(Exception e) //if socket gets closed the loop will exit
			{
				this.CloseConnections();
				Debuger.WriteToFile("Exception in Incoming thread: " + e.Message);
			}
			Debuger.WriteToFile("Connection Closed: Incoming Loop exited.");
		}



		/// <summary>
		/// Returns 0 for a handled command and -1 for an unknown or malformed one, including a null
		/// message from a failed read, which throws and is caught.
		/// </summary>
		private int ProcessCommand(string msg, int id)
		{
			int result = -1;
			string cmd;
			

			try
			{
				// Frames start with a separator, so element 0 is empty and element 1 is the
				// command; a frame that is too short throws and yields -1.
				string[] ocArgs = msg.Split(Commands.SEP, StringSplitOptions.None);

				cmd = ocArgs[1];

				if(cmd == Commands.TEST_CON)
				{
					this.FireEvent(ocArgs[2]);
					result = 0;
				}
				else if(cmd == Commands.DISCONNECT)
				{

					this.mThreadStopped = true;
					this.FireEvent(Commands.DISCONNECT);
					result = 0;

				}
				else if(cmd == Commands.SEND_HCAI_TABLE)
				{
					//ignored
				}
				else if(cmd == Commands.HCAI_DOCUMENT_STATUS_CHANGED)
				{
					// The fields follow the command in this order: OCF id, OCF type, old status,
					// new status.
					DocStatusChange statusChange = new DocStatusChange();
					statusChange.MessageType = mTypes.DocumentStatusChanged;
					statusChange.OCFID = ocArgs[2];
					statusChange.OCFType = ocArgs[3];
					statusChange.OldStatus = MyConvert.ConvertStrToInt(ocArgs[4]);
					statusChange.NewStatus = MyConvert.ConvertStrToInt(ocArgs[5]);
					AddResponse(statusChange);

					FireEvent(cmd);
					result = 0;
				}
					//the below command gets sent by the UO button when the user clicks a case or an invoice, to synchroniz with other users.
				else if(cmd == Commands.APPT_STRING)
				{

					string s = ocArgs[2];
					AppBook appBook = new AppBook();
					appBook.MessageType = mTypes.ReceivedAppointmentString;
					appBook.AppBookString = s;
					AddResponse(appBook);

					FireEvent(cmd); //pass the command to ax control
					result = 0;
				}



				else if(cmd == Commands.SENDING_HCAI_TABLE_LEFT_SIDE)
				{
					// Returns 0, so a pushed left side is always acknowledged with RECV_OK.
					result = this.ReceiveHcaiTableMapLeftSide(ocArgs);
				}
			}
			catch(Exception e)
			{
				result = -1;
				Debuger.WriteToFile("Process Command Exception: "+e.Message);
			}

			return result;
		}

		/// <summary>
		/// Group i is read from args[i+2], e.g. group 0 from args[2]. Where reading a count throws,
		/// for instance because the field is missing, that group gets -1. Always returns 0.
		/// </summary>
		private int ReceiveHcaiTableMapLeftSide(string[] args)
		{
			int result = 0;
			string cmd = args[1];

			HCAITableLeftSide ls = new HCAITableLeftSide();
			ls.MessageType = mTypes.ReceivedHcaiTableLeftSide;

			for(int i = 0; i < (int)HCAIGroup.NumberOfGroups; i++)
			{
				int count;
				try
				{
					count = MyConvert.ConvertStrToInt(args[i+2]);
				}catch
				{
					count = -1;
				}
				ls.SetGroupCount(i, count);
			}

			this.SetTableMapLeftSide(ls);

			this.FireTableMapLeftSideEvent();

			return result;
		}



		/// <summary>
		/// Callable from any thread; order is kept first in, first out.
		/// </summary>
		public void AddCommand(UOMessage cmd)
		{
			mCmdMutex.WaitOne();
			mSendCommands.Enqueue(cmd);
			mCmdMutex.ReleaseMutex();
		}

		/// <summary>
		/// Returns null when the queue is empty; Run treats that as nothing to send.
		/// </summary>
		public UOMessage GetCommand()
		{
			UOMessage curCmd = null;
			mCmdMutex.WaitOne();
			if(mSendCommands.Count > 0)
			{
				curCmd = (UOMessage)mSendCommands.Dequeue();
			}
			mCmdMutex.ReleaseMutex();
			return curCmd;
		}



		/// <summary>
		/// Writes one frame: the id as 4 bytes, the length as 4 bytes (both in the machine's byte
		/// order from BitConverter), then the ASCII body. For id 7 and "abc" that is 4 + 4 + 3
		/// bytes. Returns the byte count of the last send, or -1 on an exception.
		/// </summary>
		private int SendString2(Socket conn, string msg, int msgID)
		{

			int res = -1;
			try
			{
				// The mutex is shared by both sockets, so frames from the two threads never
				// interleave; it also guards the shared bufOut.
				mSendMut.WaitOne();
				IPEndPoint ep = (IPEndPoint)conn.RemoteEndPoint;
				int port = ep.Port;
				int port2 = ((IPEndPoint)mServerConIn.RemoteEndPoint).Port;
				int len = msg.Length;

				//send id
				this.bufOut = BitConverter.GetBytes(msgID);

				res = conn.Send(bufOut, 
					4, SocketFlags.None);


				//send len
				this.bufOut = BitConverter.GetBytes(len);

				res = conn.Send(bufOut, 
					4, SocketFlags.None);

				//send message string
				this.bufOut = Encoding.ASCII.GetBytes(msg);
				// ASCII gives one byte per character, so msg.Length matches both the length sent
				// and the number of body bytes.
				res = conn.Send(bufOut, msg.Length, SocketFlags.None);
			

			}catch(Exception e)
			{
				Debuger.WriteToFile("EXCEPTION\r\n id="+msgID+"  Send>>>>>>>>>>>>>>>>>\r\n");
				Debuger.WriteToFile(e.Message);
				res = -1;	
				// A failed send raises the reconnect counter, which shortens or skips Run's retry
				// loop.
				this.mTryReconnect ++;
			}
			
			mSendMut.ReleaseMutex();

			return res;
		}

		/// <summary>
		/// The id read from the frame goes into the local copy and is discarded.
		/// </summary>
		private string ReceiveString2(Socket conn, int msgID)
		{
			return this.ReceiveString2(conn, ref msgID);
		}
		/// <summary>
		/// Reads one frame and stores its id in msgID. Returns the body, "" when the header or the
		/// body does not arrive in time (and also for a zero-length body), or null on an exception.
		/// </summary>
		private string ReceiveString2(Socket conn, ref int msgID)
		{
			int readDataSize;
			
			// 60 polls of 50 ms each, so the header wait and each silent stretch of the body wait
			// last about 3 seconds.
			int timeoutInterval = 60;
			int time = 0;

			string res = null;
			try
			{
				// One mutex covers reads on both sockets, so a read waiting on one socket blocks
				// reads on the other until it finishes.
				mRecvMut.WaitOne();

				string port = "OUT";
				IPEndPoint ep = (IPEndPoint)conn.RemoteEndPoint;
				// Only picks the IN or OUT label for log lines.
				if(ep.Port == ((IPEndPoint)mServerConIn.RemoteEndPoint).Port)
				{
					port = "IN";
				}

				//wait for the id and the message length
				time = 0;
				while(time < timeoutInterval)
				{
					// The header is exactly 8 bytes, so it is read only once all of it is waiting.
					if(conn.Available > 7)
					{
						readDataSize = conn.Receive(bufIn, 
							8, SocketFlags.None);
						break;
					}
					time ++;
					Thread.Sleep(50);
				}

				if(time >= timeoutInterval) //no data.
				{
					Debuger.WriteToFile("<<<<< remoteId="+msgID+" Read String on port: "+port+ " "+this.mClientName
						+" \r\nTimeout on recieve.");
					res = ""; //dont return null since that can cause a nullpointer on the client side.
				}
				else
				{
					//get the ID
					msgID = BitConverter.ToInt32(bufIn, 0);

					//get the message length
					int msgLen = BitConverter.ToInt32(bufIn, 4);


					// A negative length is treated as 0, which gives an empty result.
					if(msgLen < 0)
					{
						Debuger.WriteToFile("<<<<< remoteId="+msgID+" Read String on port: "+port+ " "+this.mClientName
							+" \r\nInvalid message length: "+msgLen);
						msgLen = 0;
					}


					readDataSize = 0;
					time = 0;
					// The wait counter goes back to 0 after each chunk, so a slow but steady body
					// still arrives in full; only 3 seconds with no data end the read.
					while(readDataSize < msgLen && time < timeoutInterval)
					{
						if(conn.Available > 0)
						{
							int chunk = Math.Min(conn.Available, msgLen - readDataSize);

							//the incoming buffer grows with the data actually received, in case
							//the string is larger than the incoming buffer.
							if(bufIn.Length < readDataSize + chunk)
							{
								// Grows to at least twice the old size but never beyond msgLen.
								// E.g. a 32767-byte buffer holding 30000 bytes, receiving 8000
								// more of a 100000-byte body, becomes min(100000, max(65534,
								// 38000)) = 65534 bytes.
								int newSize = Math.Min(msgLen, Math.Max(bufIn.Length * 2, readDataSize + chunk));
								Array.Resize(ref this.bufIn, newSize);
							}

							readDataSize += conn.Receive(bufIn, readDataSize, chunk,
								SocketFlags.None);
							time = 0;
						}
						time ++;
						Thread.Sleep(50);
					}


					if(time >= timeoutInterval)
					{
						Debuger.WriteToFile("<<<<< remoteId="+msgID+" Read String on port: "+port+ " "+this.mClientName
							+" \r\nTimeout on recieve. No Data.");
						res = ""; //dont return null since that can cause a nullpointer on the client side.
					}
					else //SUCCESSFUL!
					{
						res = Encoding.ASCII.GetString(bufIn, 0, readDataSize);
					}
				}

			}
			catch(Exception e)
			{
				Debuger.WriteToFile(" EXCEPTION\r\n remoteId="+msgID+" Read>>>>>>>>>>>>>>\r\n"+e.Message);
				res = null;
			}
				
			mRecvMut.ReleaseMutex();


			return res;
		}

		/// <summary>
		/// Returns 0 on success, -1 when fewer body bytes were sent than the message length, -2 for
		/// an empty or failed XML reply, -11 when the server answers ERROR or
		/// ERROR_UNKNOWN_COMMAND, and -10 on an exception such as unparseable XML.
		/// </summary>
		private int SendUOMessage(UOMessage msg, int id)
		{
			int res = 0;
			int remoteID = 0;
			string recv = "";

			try
			{
				//create the message from the msg object
				string ocMsg = Commands.SEP[0] + msg.Command;
				for(int i = 0;i < msg.ParamCount; i++)
				{
					ocMsg += Commands.SEP[0];
					ocMsg += (string)msg.Params[i];
				}
				ocMsg += Commands.SEP[0];

				string logMsg = ocMsg;
				// For credential changes only the command name is logged, never the parameters.
				if(msg.Command == Commands.HCAI_CHANGE_CREDENTIALS)
				{
					logMsg = Commands.SEP[0] + msg.Command + Commands.SEP[0];
				}

				Debuger.WriteToFile("OUT Port Sending String: "+logMsg+":::"+this.mClientName+" id="+id+" remoteID="+ remoteID);

				int sent = this.SendString2(mServerConOut, ocMsg, id);


				if(sent != ocMsg.Length)
				{
					res = -1;
				}

				// The reply is read only after a full send; a failed send skips it.
				if(msg.XmlExpected && res == 0)
				{
					recv = this.ReceiveString2(mServerConOut, ref remoteID);

					Debuger.WriteToFile("OUT Port recieved XML: "+recv+":::"+this.mClientName+" id="+id+" remoteID="+ remoteID);

					//deal with the server error responses
					if(recv == null || recv == "")
					{
                        //empty xml response
						res = -2;
					}
					else if(recv == Commands.ERROR || recv == Commands.ERROR_UNKNOWN_COMMAND)
					{
                        //server response error
						res = -11;
					}

					else if(msg.Command == Commands.GET_HCAI_INSURERS 
						|| msg.Command == Commands.GET_HCAI_PROVIDERS)
					{
						XmlDocument doc = new XmlDocument();
						// With no resolver, LoadXml does not fetch external DTDs or entities named
						// in the reply.
						doc.XmlResolver = null;
						doc.LoadXml(recv);

						if(doc != null)
						{
							BasicMessage bmsg = new BasicMessage();
							// The reply is read once as a BasicMessage to learn its type, then
							// again into the matching class.
							bmsg.ReadXMLDocument(doc);

							IDataType obj = null;
							if(bmsg.MessageType == mTypes.Error)
							{
								obj = new ErrorMessage();
							}
							else
							if(bmsg.MessageType == mTypes.ReceivedFacilityInfo)
							{
								obj = new FacilityList();
							}
							else
							if(bmsg.MessageType == mTypes.ReceivedInsurerList)
							{
								obj = new InsurerList();
							}
	
							if(obj != null)
							{
								obj.ReadXMLDocument(doc);
							}

							this.AddResponse(obj);
							// Both GET_HCAI_INSURERS and GET_HCAI_PROVIDERS replies raise NetEvent
							// with the GET_HCAI_INSURERS text.
							this.FireEvent(Commands.GET_HCAI_INSURERS);
						}
					}
					else if(msg.Command == Commands.REQUEST_HCAI_TABLE_GROUP
						|| msg.Command == Commands.REQUEST_HCAI_TABLE)
					{
						XmlDocument doc = new XmlDocument();
						doc.XmlResolver = null;
						doc.LoadXml(recv);

						if(doc != null)
						{
							// The table goes into the take-and-clear slot read by GetTableMap
							// before subscribers are told.
							HCAITableInfo tbl = new HCAITableInfo(doc);
							this.SetTableMap(tbl);
							this.FireTableMapEvent();
						}
					}
					else if(msg.Command == Commands.REQUEST_HCAI_TABLE_LEFT_SIDE)
					{	
						// Handled like a pushed left side, but here the result of
						// ReceiveHcaiTableMapLeftSide becomes this method's result.
						string[] args = recv.Split(Commands.SEP, StringSplitOptions.None);
						if(args[1] == Commands.SENDING_HCAI_TABLE_LEFT_SIDE)
						{
							res = this.ReceiveHcaiTableMapLeftSide(args);
						}						
					}
				}
			}
			catch(Exception e)
			{
				Debuger.WriteToFile("SendUOMessage Exception: "+e.Message+ " xml:  "+ recv);
				res = -10;
			}

			return res;
		}


		private XmlDocument ReceiveXML(Socket conn, int id)
		{
				return null;

		}


		public void JustTesting(string s)
		{

		}





		/// <summary>
		/// The synchronized accessors lock the instance, so subscribing from one thread cannot lose
		/// a handler added on another.
		/// </summary>
		public event NetEventDelegate NetEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.evntNet += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.evntNet -= value;
			}
		}
		public event TableMapEventDelegate TableMapEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.evntTableMap += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.evntTableMap -= value;
			}
		}

		public event TableMapLeftSideEventDelegate TableMapLeftSideEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.evntTableMapLeftSide += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.evntTableMapLeftSide -= value;
			}
		}

		public event ConnectionLostEventDelegate ConnectionLostEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.evntConnectionLost += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.evntConnectionLost -= value;
			}
		}



		/// <summary>
		/// Each handler is called on its own: one whose target is an ISynchronizeInvoke needing a
		/// marshal, such as a control, runs on that target's thread through the blocking Invoke;
		/// any other runs directly on the worker thread that fired the event.
		/// </summary>
		public void FireEvent(string msg)
		{
			if(this.evntNet != null)
			{
				Delegate[] invkList = this.evntNet.GetInvocationList();
				foreach(Delegate evnt in invkList)
				{
					ISynchronizeInvoke syncer = evnt.Target as ISynchronizeInvoke;
					if(syncer != null && syncer.InvokeRequired)
					{
						syncer.Invoke(evnt, new object[] {msg});
					}
					else
					{
						evnt.DynamicInvoke(new object[] {msg});
					}
				}
			}
		}

		public void FireTableMapEvent()
		{
			if(this.evntTableMap != null)
			{
				Delegate[] invkList = this.evntTableMap.GetInvocationList();
				foreach(Delegate evnt in invkList)
				{
					ISynchronizeInvoke syncer = evnt.Target as ISynchronizeInvoke;
					if(syncer != null && syncer.InvokeRequired)
					{
						syncer.Invoke(evnt,null);
					}
					else
					{
						evnt.DynamicInvoke(null);
					}
				}
			}
		}

		public void FireTableMapLeftSideEvent()
		{
			if(this.evntTableMapLeftSide != null)
			{
				Delegate[] invkList = this.evntTableMapLeftSide.GetInvocationList();
				foreach(Delegate evnt in invkList)
				{
					ISynchronizeInvoke syncer = evnt.Target as ISynchronizeInvoke;
					if(syncer != null && syncer.InvokeRequired)
					{
						syncer.Invoke(evnt,null);
					}
					else
					{
						evnt.DynamicInvoke(null);
					}
				}
			}
		}

		/// <summary>
		/// The flag is set before the handlers run, so only the first call per instance reaches
		/// subscribers.
		/// </summary>
		public void FireConnectionLostEvent()
		{
			if(this.evntConnectionLost != null && !this.mLostConnectionWasFired)
			{
				this.mLostConnectionWasFired = true;
				Delegate[] invkList = this.evntConnectionLost.GetInvocationList();
				foreach(Delegate evnt in invkList)
				{
					ISynchronizeInvoke syncer = evnt.Target as ISynchronizeInvoke;
					if(syncer != null && syncer.InvokeRequired)
					{
						syncer.Invoke(evnt,null);
					}
					else
					{
						evnt.DynamicInvoke(null);
					}
				}
			}
		}



		/// <summary>
		/// Backing delegates for the four events; only the Fire* methods invoke them.
		/// </summary>
		NetEventDelegate evntNet;
		TableMapEventDelegate evntTableMap;
		TableMapLeftSideEventDelegate evntTableMapLeftSide;
		ConnectionLostEventDelegate evntConnectionLost;


		/// <summary>
		/// Supplies the MessageType values compared against, such as Empty and Error.
		/// </summary>
		private MessageType mTypes = new MessageType();

		private Socket mServerConIn;
		private Socket mServerConOut;

		private Thread mThread;
		private Thread mThreadIn;

		/// <summary>
		/// Written and read by the caller and both worker threads without a lock; both worker loops
		/// end once it is true.
		/// </summary>
		private bool mThreadStopped;

		//Used for commands to send to the server
		private Mutex mCmdMutex;
		private Queue mSendCommands;

		//Used for information that the server recieved.
		private Mutex mDataMutex;
		private Queue mIncomingData;


		//Used for the table map that is sent from the server.
		private Mutex mTableMapMutex;
		private HCAITableInfo mTableMap;

		private Mutex mTableMapLeftSideMut;
		private HCAITableLeftSide mTableMapLeftSide;

		private string mClientName;
		private string mDBName;
		private string mDBServer;

		private string mHost;
		private int mPort;
		/// <summary>
		/// 0 while healthy. It is raised by each failed send and by Run when a connection drops,
		/// and Run retries while it is between 1 and 4.
		/// </summary>
		private int mTryReconnect;

		/// <summary>
		/// Grows inside ReceiveString2 for large bodies and is never shrunk; only used under
		/// mRecvMut.
		/// </summary>
		private byte[] bufIn = new byte[32767]; //used to read incoming data.
		private byte[] bufOut;

		private int mReceiveTimeout;
		/// <summary>
		/// Random numbers are only used as log ids for outgoing commands.
		/// </summary>
		private Random mRand = new Random(DateTime.Now.Millisecond);

		/// <summary>
		/// Separate locks for sending, receiving and closing; each is taken and released on the
		/// same thread, as a Mutex requires.
		/// </summary>
		private Mutex mSendMut = new Mutex();
		private Mutex mRecvMut = new Mutex();
		private Mutex mCloseMut = new Mutex();

		//there are multiple receive calls but this gets set to true the first time a
		//connection is lost. Used to prevent multiple firing of the lost connection event.
		private bool mLostConnectionWasFired; 
	}
}
