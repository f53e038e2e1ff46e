/*
 * Runs as a Windows service that finds local SQL Server instances, keeps one in-memory status map
 * (HCAITableInfo) for each database named UniversalCPR or starting with it, and serves TCP clients
 * that connect in pairs on two ports. The constructor loads the XML config and starts three
 * timers. OnStart builds the maps and launches RunServer on its own thread, which accepts client
 * pairs into mClients. The timer callbacks pull adjuster responses through HCAIModule, rebuild
 * maps from SQL, and once a day scan for pending documents, then queue notices to the clients of
 * the affected database. The map list is locked with lock(), each map is guarded by its own mutex
 * through GetMap/ReleaseMap, and the client list by mClientsMut through GetClients/ReleaseClients,
 * so every Get call must be paired with its Release on the same thread.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Xml;
using System.Data.SqlClient;

using System.Data.Common;
using System.Data.Sql;

using System.Collections.Generic;
using System.Linq;
using CyreVio;

namespace QuabeVan
{
    /// <summary>
    /// Summary description for UOService.
    /// </summary>
    public class UOService : System.ServiceProcess.ServiceBase
    {
        //shared data
        private System.Threading.Thread mServerThread;
        /// <summary>
        /// Port for the first socket of each client pair; -1 until the config or the defaults set
        /// it.
        /// </summary>
        private int mPort1;
        /// <summary>
        /// Port for the second socket of the pair, which RunServer waits for after a first-port
        /// connection arrives.
        /// </summary>
        private int mPort2;
        /// <summary>
        /// Polled on every pass of the RunServer loop; StopServer sets it and then joins the server
        /// thread.
        /// </summary>
        private bool mStopServer;
        /// <summary>
        /// Guards mClients; callers take it with WaitOne (directly or through GetClients) and must
        /// release it on the same thread, since a Mutex is owned by the thread that took it.
        /// </summary>
        Mutex mClientsMut;
        /// <summary>
        /// Holds ClientConnection objects; items are added by RunServer and removed by
        /// RemoveDeadClients and StopServer.
        /// </summary>
        ArrayList mClients;
        /// <summary>
        /// Fires CheckAdjusterResponse; the first tick comes 20 s after construction, then one
        /// every mAdjusterResponseInterval ms.
        /// </summary>
        System.Threading.Timer mAdResTimer;
        /// <summary>
        /// Fires ReloadMap every mMapReloadInterval ms, and the first tick also waits one full
        /// interval.
        /// </summary>
        System.Threading.Timer mMapReloadTimer;
        /// <summary>
        /// Fires CheckPending, first after 60 s, then every mPendingInterval ms; the callback
        /// itself decides whether today's scan is due.
        /// </summary>
        System.Threading.Timer mPendingTimer;
        /// <summary>
        /// Listens on mPort1 for the first socket of a client pair.
        /// </summary>
        TcpListener mListener;
        /// <summary>
        /// Listens on mPort2 for the second socket, which must come from the same IP address as the
        /// first.
        /// </summary>
        TcpListener tmpListener;
        /// <summary>
        /// Static counter handed to each new ClientConnection as its number, then incremented; only
        /// the server thread changes it.
        /// </summary>
        static int mClientNumber = 0;
        static bool mFirstRun = true;

        /// <summary>
        /// One HCAITableInfo per database, filled by LoadServerDBsAndMaps; the list is locked while
        /// maps are added or cloned, and each map's contents are guarded by its mLocalMutex.
        /// </summary>
        ArrayList mHCAIMaps;

        /// <summary>
        /// Fixed path of the XML settings file read by LoadConfigFile and written by SaveConfig.
        /// </summary>
        string mConfigFile;
        /// <summary>
        /// All three intervals are in milliseconds, because they are passed straight to
        /// System.Threading.Timer as the period.
        /// </summary>
        int mMapReloadInterval;
        int mAdjusterResponseInterval;
        int mPendingInterval;
        /// <summary>
        /// Random minute 0..59 within hour 0 at which CheckPending runs its daily scan.
        /// </summary>
        int mCheckPendingMinute;
        /// <summary>
        /// Date of the last daily pending scan, so that the scan runs at most once per calendar
        /// date; it starts as default(DateTime).
        /// </summary>
        DateTime mLastPendingCheck;
        /// <summary>
        /// Cutoff date handed to every HCAIModule and ClientConnection; 1950-01-01 marks "not set",
        /// and LoadDefaultConfig replaces it with 2010-09-01.
        /// </summary>
        DateTime mSept2010;
        /// <summary>
        /// Copied into each HCAIModule's mAdjResponseDocNumberMax; values of zero or below are
        /// replaced by 10000.
        /// </summary>
        int mAdjusterResponseDuplicateMaxCounter;
        /// <summary>
        /// Passed to every Debuger.WriteToFile call as its on/off switch; it comes from the "debug"
        /// config attribute.
        /// </summary>
        public bool isDebug { get; set; }

      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;
      /// <summary>
      /// Event log target for start, stop and error entries; InitializeComponent creates it.
      /// </summary>
      private System.Diagnostics.EventLog mEventLog;

      /// <summary>
      /// Runs the setup in a fixed order: the event log object first, then the sentinel field
      /// values, then the config load, and the timers last because they read the intervals. The
      /// timers are started before OnStart loads any maps, so early ticks can find mHCAIMaps empty
      /// and do nothing.
      /// </summary>
      public UOService()
      {
         // Must run first so that mEventLog exists before any callback writes to it.
         InitializeComponent();

         //data
         mClientsMut = new Mutex();
         // Clients are added only after RunServer accepts a valid pair.
         mClients = new ArrayList();
         // The -1 values act as "unset" markers: LoadDefaultConfig fills in only fields still
         // below zero, so anything parsed from the file before a failure is kept.
         mPort1 = -1;
         mPort2 = -1;
         mMapReloadInterval = -1;
         mAdjusterResponseInterval = -1;
         mPendingInterval = -1;
         // 1950-01-01 is the sentinel that LoadDefaultConfig checks for when choosing whether to
         // apply the 2010-09-01 default.
         mSept2010 = new DateTime(1950, 1, 1);
         isDebug = false;
         mAdjusterResponseDuplicateMaxCounter = -1;
         // Stays null until OnStart creates the thread, and StopServer checks for that.
         mServerThread = null;

         mConfigFile = "C:\\Program Files\\Pelterel\\Universal CPR\\ouserver_config.xml";
         // Stays empty until OnStart calls LoadServerDBsAndMaps.
         mHCAIMaps = new ArrayList();

         // Seeding with the current millisecond gives each process a different minute; Next(0, 60)
         // returns 0..59, which matches the range of DateTime.Minute.
         Random rand = new Random(DateTime.Now.Millisecond);
         mCheckPendingMinute = rand.Next(0, 60); //to evenly distribute the sql queries from the server

         // The intervals must be known before the timers are built below. A value of -1
         // (Timeout.Infinite) read from the file as the due time or period stops that timer from
         // firing or repeating, so for example a MapReloadInterval of -1 in the file means maps
         // are never reloaded.
         LoadConfigFile();

         // isDebug now reflects the config file, so this first log line obeys the configured
         // switch.
         Debuger.WriteToFile("Starting...", isDebug);

         //initialize the timer for AdjusterResponse
         mAdResTimer = new System.Threading.Timer(new TimerCallback(CheckAdjusterResponse), null, 20000, mAdjusterResponseInterval);
         
         //initialize the timer for MAP Reload
         mMapReloadTimer = new System.Threading.Timer(new TimerCallback(ReloadMap), null, mMapReloadInterval, mMapReloadInterval);
         
         //initialize the timer for CheckPending
         mPendingTimer = new System.Threading.Timer(new TimerCallback(CheckPending), null, 60000, mPendingInterval);
      }

      /// <summary>
      /// Matches the TimerCallback signature. It logs, runs the normal OnStop shutdown and then
      /// ends the whole process with exit code 1.
      /// </summary>
      public void RestartService(object stateInfo)
      {
          mEventLog.WriteEntry("QuabeVan Restarting");

          // Shutdown comes before Environment.Exit, so the server thread is joined, clients are
          // stopped and timers are disposed before the process ends.
          OnStop();
          Environment.Exit(1);
      }

      /// <summary>
      /// Timer callback: for each map it builds an HCAIModule from that database's Business_Center
      /// row, then pulls adjuster responses one at a time, writes each into the map, acknowledges
      /// it, and queues a SENDING_HCAI_TABLE_LEFT_SIDE command to that database's clients. Any
      /// exception abandons the rest of this tick's maps and sends an email alert; dead clients are
      /// pruned afterwards in every case.
      /// </summary>
      public void CheckAdjusterResponse(object stateInfo)
      {
          HCAIModule hcai = null;
          try
          {
              ArrayList maps;
              // Cloning under the lock lets LoadServerDBsAndMaps add maps while this loop runs;
              // ArrayList.Clone is shallow, so the loop still works on the same HCAITableInfo
              // objects.
              lock (mHCAIMaps)
                  maps = (ArrayList)mHCAIMaps.Clone();
              foreach (HCAITableInfo hcaiMap in maps)
              {
                  // Returns null when the database cannot be opened or Business_Center has no row,
                  // and that map is then skipped.
                  hcai = CreateHCAIModule(hcaiMap);
                  if (hcai != null)
                  {
                      hcai.mAdjResponseDocNumberMax = mAdjusterResponseDuplicateMaxCounter;
                      OCFMapReturnType docStatus;
                      int tries = 0;
                      int removeCount = 0;
                      // Each map gets at most 100 calls to getAdjusterResponse per tick; the loop
                      // also ends as soon as the call returns null or a document number that
                      // MyConvert.IsNumeric rejects.
                      do
                      {
                          docStatus = hcai.getAdjusterResponse();
                          // Only a response with a non-empty document number is written into the
                          // map and acknowledged.
                          if (docStatus != null && docStatus.HCAI_Document_Number != null && docStatus.HCAI_Document_Number != "")
                          {
                              // GetMap waits on the map's mutex, so the update cannot overlap a
                              // ReloadMap rebuild or a CheckPending update of the same map;
                              // ReleaseMap must follow.
                              HCAITableInfo map = GetMap(hcaiMap.ServerName, hcaiMap.DBName);
                              map.UpdateDocumentStatus(docStatus);
                              ReleaseMap(map);
                              // The acknowledgement is sent only after the map has been updated
                              // with this document.
                              hcai.sendAdjusterResponseAck(docStatus.HCAI_Document_Number);
                          }
                          // removeCount cycles 0..49, so the notice is queued on the 1st, 51st,
                          // ... pass: with 100 tries it goes out at tries 0 and 50, plus the final
                          // one after the loop.
                          if (removeCount == 0)
                          {
                              UOMessage msg = new UOMessage(Commands.SENDING_HCAI_TABLE_LEFT_SIDE);
                              SendMessageToAllClients(hcaiMap.DBName, msg);
                          }
                          removeCount = (removeCount + 1) % 50;


                          tries++;
                      } while (docStatus != null && MyConvert.IsNumeric(docStatus.HCAI_Document_Number) && tries <100);

                      //at the end always remove key
                      UOMessage msg2 = new UOMessage(Commands.SENDING_HCAI_TABLE_LEFT_SIDE);
                      // This notice is queued for every map that produced a module, even if no
                      // document arrived.
                      SendMessageToAllClients(hcaiMap.DBName, msg2);
                  }
              }
          }
          catch (Exception ex)
          {
              // Stays empty when the exception happened before any module was created; otherwise
              // it names the business for the alert subject.
              string strCurUser = "";
              if (hcai != null)
              {
                  strCurUser = hcai.BusinessName + " phone:" + hcai.BusinessPhone + " Release:" + hcai.WebID;
              }

              //Send email alert
              string mSmtpMailAddr;

              // A non-null return from SendEmail is treated as the text of a sending error, which
              // then goes to the event log together with the whole alert.
              mSmtpMailAddr = Debuger.SendEmail(strCurUser, "Exception Occurred during processing of adjuster response.\r\n Exception Message:\r\n\r\n" + ex.Message);
              if (mSmtpMailAddr != null)
              {
                  mEventLog.WriteEntry("Send email failed: " + mSmtpMailAddr + "\r\n\r\n while trying to send the message:\r\nSubject: " + strCurUser + "\r\nBody:\r\nException Occurred during processing of adjuster response.\r\n Exception Message:\r\n\r\n" + ex.Message );
              }

          }

          // Runs after both success and failure, so stopped clients are pruned on every
          // adjuster-response tick.
          RemoveDeadClients();
      }

      /// <summary>
      /// Queues msg on every client whose DBName matches exactly. The comparison is ordinal and
      /// case-sensitive, and the maps store upper-case names, so callers passing a map's DBName
      /// reach only clients that report the same upper-case name. The client mutex is held for the
      /// whole loop.
      /// </summary>
      private void SendMessageToAllClients(string dbname, UOMessage msg)
      {
          ArrayList clients = GetClients();
          foreach (Object client in clients)
          {
              ClientConnection cc = (ClientConnection)client;
              if (cc.DBName == dbname)
              {
                  cc.AddCommand(msg);
              }
          }

          // Gives back the mutex taken inside GetClients.
          ReleaseClients();
      }

      /// <summary>
      /// Opens the map's database, reads the first Business_Center row for the login, password, ID,
      /// name, phone and ReleaseDate, and builds an HCAIModule from them. It returns null when the
      /// connection or the read fails, and it always closes the connection it opened.
      /// </summary>
      private HCAIModule CreateHCAIModule(HCAITableInfo map)
      {
          // Connects to the map's database and server with the fixed "uouser" account.
          string cs = "Database=" + map.DBName + ";User Id=uouser; password=PLACEHOLDER_PASSWORD;Server=" + map.ServerName;
          // GetSqlDBConnection returns null when the connection cannot be opened, and the try
          // below then skips straight to returning null.
          SqlCommand myDB = GetSqlDBConnection(cs);
          HCAIModule hcai = null;
          // Only the database and server go into the log, never the password part of the string.
          Debuger.WriteToFile("CONN STR Database=" + map.DBName + ";Server=" + map.ServerName, isDebug);
          try
          {
              if (myDB != null)
              {
                  // If the query fails, ExecQuery returns null, the Read call below throws, and
                  // the catch logs it so the method returns null.
                  SqlDataReader reader = ExecQuery(myDB, "SELECT * FROM Business_Center");
                  // Only the first row is used; any other rows are ignored.
                  if (reader.Read())
                  {
                      string login = MyConvert.MyReaderFldToString(reader, "HCAILogin");
                      string password = MyConvert.MyReaderFldToString(reader, "HCAIPassword");
                      string clinicID = MyConvert.MyReaderFldToString(reader, "HCAIID");
                    
                      // The configured cutoff date goes into every module.
                      hcai = new HCAIModule(map.ServerName, map.DBName, login, password, clinicID, mSept2010);
                      hcai.BusinessName = MyConvert.MyReaderFldToString(reader, "BusinessName");
                      hcai.BusinessPhone = MyConvert.MyReaderFldToString(reader, "PNLine1");
                      // WebID holds the ReleaseDate column, which the alert subjects print after
                      // "Release:".
                      hcai.WebID = MyConvert.MyReaderFldToString(reader, "ReleaseDate");
                  }
                  reader.Close();
                  reader = null;
              }
          }
          catch (Exception e)
          {
              Debuger.WriteToFile("Exception while creating hcai: " + e.Message, isDebug);
          }
          finally
          {
              // Closing the connection here also covers the paths where the reader was never
              // closed because an exception was thrown.
              if (myDB != null)
                  myDB.Connection.Close();
          }

          return hcai;
      }

      /// <summary>
      /// Timer callback that rebuilds each map in place. For each map it takes the map's mutex,
      /// opens its database, clears the map and refills it with LoadStatusMap, so anyone using
      /// GetMap waits until the rebuild is finished rather than seeing a half-built map.
      /// </summary>
      public void ReloadMap(object stateInfo)
      {
          SqlCommand myDB;
          string connStr;
      
          foreach (HCAITableInfo map in mHCAIMaps)
          {
              // The mutex is held for the whole rebuild, which can take up to two 180 s queries,
              // so GetMap callers for this map block that long.
              map.mLocalMutex.WaitOne();
              myDB = null;
              try
              {
                  connStr = "Database=" + map.DBName + ";User Id=uouser; password=PLACEHOLDER_PASSWORD;Server=" + map.ServerName;
                  myDB = GetSqlDBConnection(connStr);
                  // When the database cannot be opened, the map is left as it was rather than
                  // cleared.
                  if (myDB != null)
                  {
                      // The map is cleared only after a connection exists; if a query then fails,
                      // the map stays empty or partly filled until the next reload succeeds.
                      map.ClearAll();

                      LoadStatusMap(myDB, map);
                  }
              }
              catch
              {
                  // Logged as an Error entry, and the loop goes on to the next map.
                  mEventLog.WriteEntry("Exception occurred during rebuilding of the MAP", System.Diagnostics.EventLogEntryType.Error);
              }
              finally
              {
                  if (myDB != null)
                      myDB.Connection.Close();
              }
              // Released after the finally block has closed the connection, so the mutex is freed
              // whether or not the rebuild succeeded.
              map.mLocalMutex.ReleaseMutex();
          }
      }

      /// <summary>
      /// Returns the field as "yyyyMMdd", for example 2011-03-05 becomes "20110305", or "" when the
      /// value is DBNull (whose ToString is empty) or is not a DateTime, because the failed cast is
      /// caught.
      /// </summary>
      String MyReaderFldToDateString(System.Data.SqlClient.SqlDataReader reader, string fldName)
      {
          try
          {
              if (reader[fldName] != null && reader[fldName].ToString() != "")
              {
                  DateTime dt = (DateTime)reader[fldName];
                  return dt.ToString("yyyyMMdd");
              }
              else
              {
                  return "";
              }
          }
          catch { return ""; }
      }

      /// <summary>
      /// Timer callback that only does work at hour 0, at minute mCheckPendingMinute, once per
      /// date. For each map it finds the oldest current status date among the listed OCFStatus
      /// codes, then walks forward one day at a time up to now, asking the module for that period's
      /// activity and writing each returned item into the map under its mutex.
      /// </summary>
      public void CheckPending(object stateInfo)
      {          
          HCAIModule hcai = null;
          // Declared outside the loops so that both alert handlers can report the period being
          // processed when the failure happened.
          DateTime startDate = DateTime.Now;
          DateTime endDate = DateTime.Now;

          Debuger.WriteToFile("Check pending.", isDebug);

          //run it only once a day in the morning
          DateTime currTime = DateTime.Now;          
          // Example: with minute 17 and the 30 s default interval, ticks at 00:17:05 and 00:17:35
          // both match, but the first one stores today's date, so the second is skipped. An
          // interval longer than 60000 ms can step over the target minute and miss a day.
          if(currTime.Hour == 0 && currTime.Minute == mCheckPendingMinute && mLastPendingCheck != currTime.Date)
          {
              mFirstRun = false;
              // The date is stored before any work, so a failing scan is not retried on the same
              // day.
              mLastPendingCheck = currTime.Date;
              Debuger.WriteToFile("Starting check pending.", isDebug);

              foreach (HCAITableInfo hcaiMap in mHCAIMaps)
              {
                  // Built fresh for each map; a null module, from a failed connection or an empty
                  // Business_Center, skips that database.
                  hcai = CreateHCAIModule(hcaiMap);
                  Debuger.WriteToFile("Check pending: HCAI module created.", isDebug);
                  if (hcai != null)
                  {
                      SqlCommand myDB = null;
                      try
                      {
                          // The connection comes from the module, and the finally below closes it.
                          myDB = hcai.GetSqlDBConnection();                       

                          // query just for 'SENT','PENDING','NOT SENT - HCAI DOWN','NOT SENT - ADJ DOWN'

                          SqlDataReader reader = ExecQuery(myDB, @"select MIN(StatusDate) as MinDate from HCAIStatusLog where IsCurrentStatus = 1 AND (OCFStatus = 3 or OCFStatus = 6 or OCFStatus = 11 or OCFStatus = 10 or OCFStatus = 8 or OCFStatus = 7)");
                          Debuger.WriteToFile("Check pending: Created DB connection.", isDebug);
                          if (reader != null && reader.Read())
                          {
                              Debuger.WriteToFile("Check pending: Query executed.", isDebug);
                              // MIN over no matching rows gives NULL, which turns into "";
                              // continue then skips this database, and the finally block still
                              // closes the connection.
                              if (MyReaderFldToDateString(reader, "MinDate") == "")
                              {
                                  Debuger.WriteToFile("Check pending: min date does not exist", isDebug);
                                  continue;
                              }
                              // The scan starts at the oldest matching status date; endDate is
                              // always exactly one day later.
                              startDate = (DateTime)reader["MinDate"];                                                           
                              endDate = startDate.AddDays(1);

                              // Runs until startDate passes the current time. Example: a MinDate
                              // 3.5 days ago gives windows starting 3.5, 2.5, 1.5 and 0.5 days
                              // ago; the next start is 0.5 days ahead, so four queries are made
                              // and the last one reaches past now.
                              while ((DateTime.Now - startDate).TotalMinutes > 0)
                              {
                                  //1 day
                                  Debuger.WriteToFile("Checking From:" + startDate.ToShortDateString() + " To: " + endDate.ToShortDateString(), isDebug);
                                  try
                                  {
                                      Batch myColl;
                                      //it is possible to get some lines twice because startDate for every period is also included
                                      //but it does not matter because we calculate number of days for pending.
                                      if ((endDate - startDate).TotalMinutes > 0)
                                      {
                                          myColl = hcai.GetActivityList_ToFindPendingOCFS_ByPeriods(startDate, endDate);
                                      }
                                      else
                                      {
                                          myColl = hcai.GetActivityList_ToFindPendingOCFS_ByPeriods(startDate, DateTime.Now);

                                      }
                                      // Both bounds move forward before the results are written,
                                      // so a failure while updating the map does not repeat the
                                      // same day.
                                      startDate = endDate;
                                      endDate = startDate.AddDays(1);
                                      // Locks the map for all items of this day; ReleaseMap after
                                      // the loop gives the lock back.
                                      HCAITableInfo map = GetMap(hcaiMap.ServerName, hcaiMap.DBName);
                                      for (int i = 0; i < myColl.Count; i++)
                                      {
                                          Debuger.WriteToFile("Check pending: Updating map.", isDebug);
                                          BatchItem bi = myColl.GetItem(i);
                                          // NewStatus is cast to HCAIStatus before it is stored
                                          // together with the amount, date and time.
                                          map.UpdateDocumentStatus(bi.OCFID, bi.OCFType, (HCAIStatus)bi.NewStatus, bi.ATotal, bi.StatusDate, bi.StatusTime);
                                      }
                                      ReleaseMap(map);
                                  }                                  
                                  catch (Exception badQueryExp)
                                  {
                                      // An error in one day's window is mailed with that window's
                                      // dates, and the while loop moves on to the next day.
                                      string strCurUser = "";
                                      if (hcai != null)
                                      {
                                          strCurUser = hcai.BusinessName + " phone:" + hcai.BusinessPhone + " Release:" + hcai.WebID;
                                      }

                                      string subject = "Exception occurred during checking for pending documents.\r\nInner Loop.\r\nException Message:\r\n\r\n" + badQueryExp.Message;

                                      // startDate and endDate have already been advanced when the
                                      // error comes from the map update, so the dates shown then
                                      // belong to the next window.
                                      subject = subject + "Start Date: " + startDate.ToLongDateString() + ";    EndDate: " + endDate.ToLongDateString();
                                      //Send email alert
                                      string sendError = Debuger.SendEmail(strCurUser, subject);
                                      if (sendError != null)
                                      {
                                          mEventLog.WriteEntry("Send email failed: " + sendError + "\r\n\r\n while trying to send the message:\r\nSubject: " + strCurUser + "\r\nBody:\r\n" + subject);
                                      }


                                      Debuger.WriteToFile("Check Pending Exception: " + badQueryExp.Message, isDebug);
                                      Debuger.WriteToFile("Check pending.", isDebug);
                                  }
                              }
                          }
                          else
                          {

                              // A null reader means ExecQuery failed or had no command, and the
                              // database is skipped.
                              Debuger.WriteToFile("Check pending: READER IS NULL??.", isDebug);
                          }

                      }
                      catch (Exception eTop)
                      {
                          // A failure outside the day loop, for example in the MIN query or the
                          // date cast, ends this database's scan; the foreach then moves on to the
                          // next map.
                          string strCurUser = "";
                          if (hcai != null)
                          {
                              strCurUser = hcai.BusinessName + " phone:" + hcai.BusinessPhone + " Release:" + hcai.WebID;
                          }

                          string subject = "Exception occurred during checking for pending documents.\r\nOuter Loop.\r\nException Message:\r\n\r\n" + eTop.Message;

                          subject = subject + "Start Date: " + startDate.ToLongDateString() + ";    EndDate: " + endDate.ToLongDateString();
                          //Send email alert
                          string sendError = Debuger.SendEmail(strCurUser, subject);

                          if (sendError != null)
                          {
                              mEventLog.WriteEntry("Send email failed: " + sendError + "\r\n\r\n while trying to send the message:\r\nSubject: " + strCurUser + "\r\nBody:\r\n" + subject);
                          }

                          Debuger.WriteToFile("Check Pending Exception: " + eTop.Message, isDebug);
                          Debuger.WriteToFile("Check pending.", isDebug);
                      }
                      finally
                      {
                          // Closes the module's connection on every path, including the continue
                          // taken when no MinDate exists.
                          if (myDB != null)
                              myDB.Connection.Close();
                      }
                  }
              }
          }
      }

      /// <summary>
      /// Subscribed to every client's NewMessageEvent, but its body is empty, so those messages are
      /// ignored.
      /// </summary>
      public void OnNewMessageEvent(string msg)
      {
      }

      /// <summary>
      /// Builds all maps synchronously before the server thread starts, so clients are accepted
      /// only once the maps exist. If map loading throws, the thread is never started, but the
      /// timers created in the constructor keep running.
      /// </summary>
      protected override void OnStart(string[] args)
      {
          try
          {
              // This can take several seconds, since UDP discovery waits up to 3 s for the first
              // reply before any database is opened.
              LoadServerDBsAndMaps();
              // Reset before the thread starts, so a stop/start cycle within one process runs the
              // loop again.
              mStopServer = false;
              mServerThread = new System.Threading.Thread(new System.Threading.ThreadStart(RunServer));
              mServerThread.Start();

              mEventLog.WriteEntry("QuabeVan Started");
          }
          catch (Exception ex)
          {
              mEventLog.WriteEntry("QuabeVan could not initialize DB access: " + ex.Message);
          }

      }

      /// <summary>
      /// Stops the server thread and all clients first, then disposes the timers. A timer callback
      /// already running can still finish after Dispose, because disposing System.Threading.Timer
      /// does not wait for callbacks in progress.
      /// </summary>
      protected override void OnStop()
      {
          StopServer();

          //release all timers
          if (mAdResTimer != null)
          {
              mAdResTimer.Dispose();
          }

          if (mMapReloadTimer != null)
          {
              mMapReloadTimer.Dispose();
          }

          if (mPendingTimer != null)
          {
              mPendingTimer.Dispose();
          }

          mEventLog.WriteEntry("QuabeVan Stopped");
      }

      /// <summary>
      /// Looks up a map by exact, case-sensitive server and database name; maps store both in upper
      /// case. On a match it blocks on that map's mutex and returns with it held, so the caller
      /// must call ReleaseMap on the same thread. It returns null, holding nothing, when no map
      /// matches.
      /// </summary>
      public HCAITableInfo GetMap(string server, string dbname)
      {
          Debuger.WriteToFile("Getting the map: ServerName = " + server + " DbName = " + dbname, isDebug);
          for (int ii = 0; ii < mHCAIMaps.Count; ii++)
          {
              HCAITableInfo hcaiMap = (HCAITableInfo)mHCAIMaps[ii];
              Debuger.WriteToFile("Map: ServerName" + hcaiMap.ServerName + " DbName = " + hcaiMap.DBName, isDebug);
              if (hcaiMap.ServerName == server && hcaiMap.DBName == dbname)
              {
                  hcaiMap.mLocalMutex.WaitOne();
                  return hcaiMap;
              }
          }

          return null;
      }

      /// <summary>
      /// Releases the map's mutex only when the very same object is in mHCAIMaps; null or an
      /// unknown map releases nothing.
      /// </summary>
      public void ReleaseMap(HCAITableInfo map)
      {
          for (int ii = 0; ii < mHCAIMaps.Count; ii++)
          {
              if (map == mHCAIMaps[ii])
              {
                  map.mLocalMutex.ReleaseMutex();
                  return;
              }
          }
      }

      /// <summary>
      /// Returns the live list with mClientsMut held; the caller must call ReleaseClients on the
      /// same thread when done, or every other user of the list blocks.
      /// </summary>
      public ArrayList GetClients()
      {
          mClientsMut.WaitOne();
          return mClients;
      }

      public void ReleaseClients()
      {
          mClientsMut.ReleaseMutex();
      }

      /// <summary>
      /// Writes every setting as an attribute of root/settings, using the same attribute names
      /// LoadConfigFile reads, including the "mPendingInterval" name for the pending interval.
      /// </summary>
      private void SaveConfig()
      {
          XmlDocument myXml = new XmlDocument();
          XmlElement root = myXml.CreateElement("root");
          myXml.AppendChild(root);

          XmlElement mySettings = myXml.CreateElement("settings");
          mySettings.SetAttribute("MapReloadInterval", mMapReloadInterval.ToString());
          mySettings.SetAttribute("AdjusterResponseInterval", mAdjusterResponseInterval.ToString());
          mySettings.SetAttribute("mPendingInterval", mPendingInterval.ToString());
          mySettings.SetAttribute("Port1", mPort1.ToString());
          mySettings.SetAttribute("Port2", mPort2.ToString());
          // The same "MM/dd/yyyy" pattern is used when LoadConfigFile parses this value with the
          // en-US culture.
          mySettings.SetAttribute("Sept2010", mSept2010.ToString("MM/dd/yyyy"));
          // bool.ToString gives "True" or "False", which Convert.ToBoolean accepts when reading
          // the file back.
          mySettings.SetAttribute("debug", isDebug.ToString());
          mySettings.SetAttribute("AdjResDuplicateMaxCounter", mAdjusterResponseDuplicateMaxCounter.ToString());
          
          root.AppendChild(mySettings);

         
          // Overwrites the whole file with the current values.
          myXml.Save(mConfigFile);
      }

      /// <summary>
      /// Fills in only the values still marked unset. Example: if parsing stopped at Sept2010, the
      /// ports and intervals already read are kept, while isDebug stays false and the counter,
      /// still -1, becomes 10000.
      /// </summary>
      private void LoadDefaultConfig()
      {
          if (mPort1 < 0)
          {
              mPort1 = 5566;
          }
          if (mPort2 < 0)
          {
              mPort2 = 5567;
          }

          //Default 1/2 hour
          if (mMapReloadInterval < 0)
          {
              // 1800000 ms is 30 minutes.
              mMapReloadInterval = 1800000;
          }

          //Default 5 min
          if (mAdjusterResponseInterval < 0)
          {
              // 300000 ms is 5 minutes.
              mAdjusterResponseInterval = 300000;
          }


          //Default 30 s
          if (mPendingInterval < 0)
          {
              // 30000 ms is 30 seconds, short enough that CheckPending sees its target minute at
              // least once.
              mPendingInterval = 30000;
          }

          if (mSept2010 == new DateTime(1950, 1, 1))
          {
              mSept2010 = new DateTime(2010, 9, 1);
          }

          // Zero counts as unset here too, unlike the other fields, which are replaced only when
          // negative.
          if (mAdjusterResponseDuplicateMaxCounter <= 0)
          {
              mAdjusterResponseDuplicateMaxCounter = 10000;
          }
      }

      /// <summary>
      /// Reads the settings from the first child of the root element. A missing file or any read or
      /// parse error makes it fill the missing values with defaults and write the whole config
      /// back.
      /// </summary>
      private void LoadConfigFile()
      {
          //Load config
          bool loadDefault = false;
          if (File.Exists(mConfigFile))
          {
              XmlDocument myXml = new XmlDocument();
              try
              {
                  myXml.Load(mConfigFile);
                  // If the root's first child is not an element, such as a comment, the cast
                  // throws and the defaults are used.
                  XmlElement mySettings = (XmlElement)myXml.DocumentElement.FirstChild;
                  // GetAttribute returns "" for a missing attribute and Convert.ToInt32("")
                  // throws, so any missing numeric setting sends the load to the defaults, keeping
                  // whatever was assigned before it.
                  mMapReloadInterval = Convert.ToInt32(mySettings.GetAttribute("MapReloadInterval"));
                  mAdjusterResponseInterval = Convert.ToInt32(mySettings.GetAttribute("AdjusterResponseInterval"));
                  mPort1 = Convert.ToInt32(mySettings.GetAttribute("Port1"));
                  mPort2 = Convert.ToInt32(mySettings.GetAttribute("Port2"));
                  mPendingInterval = Convert.ToInt32(mySettings.GetAttribute("mPendingInterval"));
                  // Parsed with the en-US culture in the fixed "MM/dd/yyyy" format that SaveConfig
                  // writes.
                  mSept2010 = DateTime.ParseExact(mySettings.GetAttribute("Sept2010"), "MM/dd/yyyy", new System.Globalization.CultureInfo("en-US"));
                  isDebug = Convert.ToBoolean(mySettings.GetAttribute("debug"));
                  mAdjusterResponseDuplicateMaxCounter = Convert.ToInt32(mySettings.GetAttribute("AdjResDuplicateMaxCounter"));
              }
              catch
              {
                  loadDefault = true;
              }
          }
          else
          {
              loadDefault = true;
          }

          //Save default config
          if (loadDefault)
          {
              LoadDefaultConfig();
              // The rewritten file holds the defaults merged with every value that had been read
              // before the failure.
              SaveConfig();
          }
      }

      /// <summary>
      /// Opens a SqlConnection and returns a command bound to it. Callers close the connection
      /// through Command.Connection.Close. On any failure the message goes to the console and null
      /// is returned.
      /// </summary>
      private SqlCommand GetSqlDBConnection(string DB_CONNECTION_STRING)
      {
          SqlConnection myConnection;
          SqlCommand myCommand= null;

          try
          {
              //create a sql connection object and sql command object               
              myConnection = new SqlConnection(DB_CONNECTION_STRING);
              myConnection.Open();
              myCommand = myConnection.CreateCommand();
          }
          catch (Exception ecp)
          {
              Console.WriteLine("GetSqlDBConnection exception:" + ecp.Message);
          }

          return myCommand;
      }

      /// <summary>
      /// Sets the SQL text on the command and opens a reader. It returns null when the command is
      /// null or the execution throws. The reader must be closed before the same command or
      /// connection runs another query.
      /// </summary>
      private SqlDataReader ExecQuery(SqlCommand mCommand, string StrSql)
      {
          SqlDataReader rdr = null;
          // Execute the query
          if (mCommand == null)
          {
              Debuger.WriteToFile("mCommand is null ", isDebug);
              return null;
          }
          try
          {
              mCommand.CommandText = StrSql;
              rdr = mCommand.ExecuteReader();
          }
          catch (Exception eq)
          {
              Debuger.WriteToFile("ExecQuery Exception: " + eq.Message, isDebug);
          }

          return rdr;
      }

      /// <summary>
      /// Discovers SQL Server instances by sending one broadcast UDP request to port 1434 and
      /// reading the replies. Each reply is split into key;value pairs that give a name, an
      /// instance and a version label, and only instances of this machine are kept, without
      /// duplicates. A receive timeout ends the collection.
      /// </summary>
      public static List<ServerInfo> GetServerListUsingSockets()
      {
          // Broadcast must be enabled on the socket to send to the broadcast address; the first
          // Receive waits at most 3000 ms.
          Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
          sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
          sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 3000);

          List<ServerInfo> servers = new List<ServerInfo>();
          
              try
              {
                  // Server discovery request, see [MC-SQLR] 2.2.3, #x02 = CLNT_BCAST_EX
                  byte[] clntBcastEx = new byte[] { 0x02 };

                  // Send to the broadcast address (or the setting SqlBrowserAddress), UDP 1434
                  IPEndPoint ep = new IPEndPoint(IPAddress.Parse(System.Configuration.ConfigurationManager.AppSettings["SqlBrowserAddress"] ?? IPAddress.Broadcast.ToString()), 1434);
                  // One request is sent; every instance that answers replies with its own
                  // datagram.
                  sock.SendTo(clntBcastEx, ep);

                  int bytes = 0;
                  byte[] buffer = new byte[1024];
                  do
                  {
                      // Receive blocks until a datagram arrives or the timeout fires; the timeout
                      // throws a SocketException, which the catch below treats as the normal end
                      // of the loop.
                      bytes = sock.Receive(buffer);

                      // The prefix holds the response type and the length of the data that follows
                      int dataLength = bytes >= 3 ? BitConverter.ToInt16(buffer, 1) : -1;
                      // Rejects short or inconsistent datagrams. Example: with bytes = 100, a
                      // declared length of 97 fits exactly, while 98 is skipped; continue jumps to
                      // the while check and leaves the timeout unchanged.
                      if (dataLength < 0 || dataLength > bytes - 3)
                      {
                          continue;
                      }

                      // Skip prefix in the returned buffer
                      string data = Encoding.ASCII.GetString(buffer, 3, dataLength);
                      // A new ServerInfo for each datagram, so each reply describes one entry.
                      ServerInfo server = new ServerInfo();
                      string serverName = "";
                      string instance = "";
                      string version = "";
                      // Example: "ServerName;BOX;InstanceName;SQLEXPRESS;Version;9.00.1399.06"
                      // pairs up as name BOX, instance SQLEXPRESS and version label "2005", giving
                      // the name "BOX\SQLEXPRESS".
                      string[] parts = data.Split(';');
                      // The response is a list of key;value pairs
                      for (int i = 0; i + 1 < parts.Length; i += 2)
                      {
                          // Keys are compared in lower case, so any casing of a key matches.
                          switch (parts[i].ToLower())
                          {
                              case "servername":
                                  // Next item is the server name
                                  server.Name = parts[i + 1];
                                  serverName = server.Name;
                                  break;

                              case "version":
                                  version = parts[i + 1];
                                  // Only 8.x and 9.x have their own labels; every other version
                                  // string, 10.x and later included, is labelled "2008".
                                  if (version.StartsWith("8."))
                                  {
                                      server.Version = "2000";
                                  }
                                  else
                                  {
                                      if (version.StartsWith("9."))
                                      {
                                          server.Version = "2005";
                                      }
                                      else
                                      {
                                          server.Version = "2008";
                                      }
                                  }                                      
                                  break;
                              case "instancename":
                                  instance = parts[i + 1];
                                  break;
                              default:
                                  break;
                          }
                      }

                      // Every entry not labelled "2000" gets "\instance" appended, including one
                      // whose reply had no version pair, where Version is still unset.
                      if (server.Version != "2000")
                      {
                          server.Name = server.Name + "\\" + instance;
                      }
                        
                      var mName = System.Environment.MachineName;
                      // Filters on the raw ServerName value, not on the name with the instance
                      // appended, and accepts the machine name, "localhost" or "(local)".
                      if (serverName.ToLower().Trim() == mName.ToLower().Trim() || serverName.ToLower() == "localhost" || serverName.ToLower() == "(local)")
                      {
                          ServerInfoComparer myComparer = new ServerInfoComparer();
                          // ServerInfoComparer decides what counts as a duplicate reply.
                          if (!servers.Contains(server, myComparer))
                          {
                              servers.Add(server);
                          }
                      }
                      // After the first reply the wait drops to 300 ms, so the loop ends soon
                      // after the last instance has answered.
                      sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 300);
                  } while (bytes != 0);
              }
              catch (SocketException ex)
              {
                  // Ignore Request timed out/No such host is known (Mono bug); Mono on Linux reports
                  // the receive timeout as "would block" (10035)
                  if (ex.ErrorCode != 10060 && ex.ErrorCode != 10065 && ex.ErrorCode != 10035)
                  {
                      // Only the listed socket errors are swallowed; other socket errors propagate
                      // to the caller after the finally block closes the socket.
                      throw;
                  }
              }
              finally
              {
                  sock.Close();
              }

              // The list can be empty when no local instance replied in time.
              return servers;
      }

      /// <summary>
      /// Tries UDP discovery first and falls back to the ADO.NET data source enumerator only when
      /// that finds no local instance. The fallback applies the same local-machine filter and the
      /// same version labels, but does not remove duplicates.
      /// </summary>
      public static List<ServerInfo> GetServerList()
      {
          List<ServerInfo> servers;
          servers = new List<ServerInfo>();

          servers = GetServerListUsingSockets();
          if (servers.Count > 0)
          {
              return servers;
          }


          DataTable dt = new DataTable();
          DbProviderFactory factory = DbProviderFactories.GetFactory("System.Data.SqlClient");
          // When the factory cannot enumerate, dt stays an empty table and the method returns an
          // empty list.
          if (factory.CanCreateDataSourceEnumerator)
          {
              DbDataSourceEnumerator dataSourceEnumerator = factory.CreateDataSourceEnumerator();
              if (dataSourceEnumerator != null)
              {
                  dt = dataSourceEnumerator.GetDataSources();
              }
              else
              {
                  // This branch runs only when the factory returns a null enumerator.
                  dt = SqlDataSourceEnumerator.Instance.GetDataSources();
              }
          }


          foreach (DataRow dr in dt.Rows)
          {
              ServerInfo myServer = new ServerInfo();
              string servername = dr["servername"].ToString();
              // The instance is appended whenever it is non-empty, whatever the version, unlike
              // the socket path. Example: "BOX" with instance "" stays "BOX", and with
              // "SQLEXPRESS" becomes "BOX\SQLEXPRESS".
              myServer.Name = dr["Instancename"] == DBNull.Value || string.IsNullOrEmpty(dr["instancename"].ToString()) ? servername : servername + '\\' + dr["instancename"].ToString();
              string sver = dr["Version"].ToString();
              if (sver.StartsWith("8."))
              {
                  myServer.Version = "2000";
              }
              else
              {
                  if (sver.StartsWith("9."))
                  {
                      myServer.Version = "2005";
                  }
                  else
                  {
                      myServer.Version = "2008";
                  }
              }

              var mName = System.Environment.MachineName;
              // Same local filter as the socket path: the bare server name against the machine
              // name, "localhost" or "(local)".
              if ((servername.ToLower().Trim() == mName.ToLower().Trim()) || servername.ToLower() == "localhost" || servername.ToLower() == "(local)")
              {
                  servers.Add(myServer);
              }
          }
          return servers;
      }

      /// <summary>
      /// For each local server it lists the matching databases and builds one status map per
      /// database, tagging it with upper-case server and database names and the version number.
      /// Each map is added under the list lock. OnStart calls it before the server thread exists.
      /// </summary>
      public void LoadServerDBsAndMaps()
      {
          List<ServerInfo> servers = UOService.GetServerList();
          foreach (ServerInfo server in servers)
          {
              List<DbInfo> databases = new List<DbInfo>();
              // GetDbList catches its own errors, so a server it cannot reach gives an empty list
              // and is skipped below.
              databases = GetDbList(server.Name, "uouser", "PLACEHOLDER_PASSWORD");
              if (databases == null || databases.Count == 0)
              {
                  Debuger.WriteToFile(server.Name + ' ' + databases.Count, isDebug);
                  continue;
              }

              Debuger.WriteToFile(server.Name, isDebug);
              // An exception for one database, such as a failed status query, abandons the
              // remaining databases of that server; maps already added stay in the list.
              try
              {
                  Debuger.WriteToFile("MAP IS CREATED FOR SERVER NAME:" + server.Name, isDebug);
                  foreach (DbInfo db in databases)
                  {
                      Debuger.WriteToFile("DataBase: " + db.DbName + ", version: " + db.Version, isDebug);
                      // If this connection cannot be opened, mDB is null and LoadStatusMap throws,
                      // which the catch below logs.
                      SqlCommand mDB = GetSqlDBConnection("Database=" + db.DbName + ";User Id=uouser; password=PLACEHOLDER_PASSWORD;Server=" + db.ServerName);
                      HCAITableInfo map = LoadStatusMap(mDB);
                      // Stored in upper case; GetMap compares names exactly, so later lookups must
                      // use these upper-case forms.
                      map.ServerName = db.ServerName.ToUpper();
                      map.DBName = db.DbName.ToUpper();
                      // Version holds the label "2000", "2005" or "2008" from GetDbList, which
                      // converts cleanly to an integer.
                      map.ServerVersion = Convert.ToInt32(db.Version);
                      // Locked because CheckAdjusterResponse clones this list under the same lock
                      // from a timer thread.
                      lock (mHCAIMaps)
                          mHCAIMaps.Add(map);
                  }
                  Debuger.WriteToFile("Number of maps:" + mHCAIMaps.Count, isDebug);
              }
              catch (Exception issue)
              {
                  Debuger.WriteToFile(issue.Message.ToString(), isDebug);
              }
          }
      }

   

      /// <summary>
      /// Connects to master, reads the product version, picks a catalog query for SQL Server 2000
      /// or for later versions, and returns one DbInfo for each row whose database is named
      /// UniversalCPR or starts with it. Each DbInfo carries the master connection string, the
      /// version label and the server name; on any error the rows gathered so far are returned.
      /// </summary>
      public static List<DbInfo> GetDbList(string serverName, string user, string pass)
      {
          List<DbInfo> dbs = new List<DbInfo>();

          string sConn;

          // An empty or null user switches to Windows integrated security; otherwise SQL login
          // credentials are used.
          if (String.IsNullOrEmpty(user))
          {
              //Use Integrated Security
              sConn = "SERVER=" + serverName + ";Database=Master;Integrated Security=SSPI";
          }
          else
          {
              //Use SQL Server Security
              sConn = "SERVER=" + serverName + ";Database=Master;User ID=" + user + ";Password=" + pass;
          }


          using (var conn = new SqlConnection(sConn))
          {
              try
              {
                  conn.Open();
                  SqlCommand comm = conn.CreateCommand();
                  string sSql;
                  sSql = @"SELECT SERVERPROPERTY('productversion')";
                  comm.CommandText = sSql;
                  // SERVERPROPERTY returns a sql_variant that is read as a string, for example
                  // "9.00.1399.06".
                  string mainVer = (string)comm.ExecuteScalar();
                  // Starts as "2005"; only 8.x becomes "2000" and 10.x becomes "2008", so 9.x,
                  // 11.x and later all stay "2005".
                  string version = "2005";
                  if (mainVer.StartsWith("8."))
                  {
                      //sql server 2000
                      sSql = @"SELECT 0 as isselected, name as dbname, name as logicalname
                            FROM master..sysdatabases
                            where (name like 'UniversalCPR%' or name='UniversalCPR')";
                      version = "2000";
                  }
                  else
                  {
                      if (mainVer.StartsWith("10."))
                      {
                          version = "2008";
                      }
                      
                      // The join is restricted to files in data space 1, the primary filegroup,
                      // and the logical file name comes from those rows.
                      sSql = @"SELECT 0 as isselected, d.name as dbname, mf.name as logicalname, mf.physical_name
                            FROM sys.master_files mf inner join sys.databases d on mf.database_id=d.database_id
                            where (d.name like 'UniversalCPR%' or d.name='UniversalCPR') and mf.data_space_id=1";
                  }

                  SqlCommand cmd = conn.CreateCommand();
                  cmd.CommandText = sSql;
                  //read the databases into a datatable
                  DataTable dt = new DataTable("DBS");
                  // Fill opens no new connection here because conn is already open.
                  SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                  adapter.Fill(dt);                  

                  foreach (DataRow r in dt.Rows)
                  {
                      DbInfo dbInfo = new DbInfo();
                      // Takes the logical file name, which the 2000 branch below may replace.
                      dbInfo.Description = r["logicalname"].ToString(); //gets the logical name
                      dbInfo.DbName = r["dbname"].ToString(); //gets the DB name
                      if (version == "2000")
                      {
                          // The database name goes inside brackets with any "]" doubled, so names
                          // containing "]" still form a valid USE statement. The USE changes the
                          // current database of this shared connection, and each later row issues
                          // its own USE.
                          sSql = @"USE [" + dbInfo.DbName.Replace("]", "]]") + @"]
                            SELECT rtrim(s.name) AS [Name] FROM dbo.sysfilegroups AS g INNER JOIN dbo.sysfiles AS s ON s.groupid=CAST(g.groupid AS int)";
                          cmd = conn.CreateCommand();
                          cmd.CommandText = sSql;
                          Object res = cmd.ExecuteScalar();
                          // ExecuteScalar returns the first row's file name, or null when there
                          // are no rows, in which case the logical name from the first query is
                          // kept.
                          if (res != null)
                          {
                              dbInfo.Description = res.ToString();
                          }
                      }

                      // Every DbInfo stores the master connection string, not one for its own
                      // database.
                      dbInfo.ConnectionString = sConn;
                      dbInfo.Version = version;
                      dbInfo.ServerName = serverName;

                      dbs.Add(dbInfo);
                  }

              }
              catch (Exception ecp)
              {
                  Console.WriteLine("GetDbList exception:" + ecp.Message);
              }
          }
          return dbs;
      }

      /// <summary>
      /// Scans the reader's columns with a case-insensitive invariant comparison and returns true
      /// on the first match; a reader with no columns gives false.
      /// </summary>
      public static bool HasColumn(IDataRecord dr, string columnName)
      {
          for (int i = 0; i < dr.FieldCount; i++)
          {
              if (dr.GetName(i).Equals(columnName, StringComparison.InvariantCultureIgnoreCase))
                  return true;
          }
          return false;
      }

      /// <summary>
      /// Fills a HCAITableLineItem from the current row by matching each column name exactly and
      /// reading it with a fixed typed getter. Each column has its own try, so a DBNull or
      /// mismatched type leaves only that field at its default. The line is always added to the
      /// map, even if every column failed.
      /// </summary>
      private void AddRowToMap2(System.Data.SqlClient.SqlDataReader reader, HCAITableInfo map)
      {
          HCAITableLineItem line = new HCAITableLineItem();          

          string fldName = "";
          // Read the data file, for MVA HCAITableInfo
          for (int j = 0; j < reader.FieldCount; j++)
          {
              try
              {
                  fldName = reader.GetName(j);

                  if (fldName == "OCFType")
                  {
                      line.OCFType = (String)reader[j];
                  }
                  else
                      if (fldName == "OCFID")
                      {
                          // GetDouble needs a float column; the value is truncated to long, so
                          // 1234.0 becomes 1234.
                          line.OCFID = (long)reader.GetDouble(j);
                      }
                      else
                          if (fldName == "OCFStatus")
                          {
                              // GetInt16 needs a smallint column; any other SQL type throws and
                              // leaves OCFStatus unset.
                              line.OCFStatus = reader.GetInt16(j);
                          }
                          else
                              if (fldName == "StatusDate")
                              {
                                  // Stored as a string in HCAITableInfo.DateFormat, and the time
                                  // below in TimeFormat.
                                  line.StatusDate = reader.GetDateTime(j).ToString(HCAITableInfo.DateFormat);
                              }
                              else
                                  if (fldName == "StatusTime")
                                  {
                                      line.StatusTime = reader.GetDateTime(j).ToString(HCAITableInfo.TimeFormat);
                                  }
                                  else
                                      if (fldName == "client_id")
                                      {
                                          // Read as a double and truncated to int, in the same way
                                          // as OCFID.
                                          line.client_id = ((int)reader.GetDouble(j));
                                      }
                                      else
                                          if (fldName == "last_name")
                                          {
                                              line.last_name = (String)reader[j];
                                          }
                                          else
                                              if (fldName == "first_name")
                                              {
                                                  line.first_name = (String)reader[j];
                                              }
                                              else
                                                  if (fldName == "CaseID")
                                                  {
                                                      line.CaseID = (String)reader[j];
                                                  }
                                                  else
                                                      if (fldName == "MVAAFirstName")
                                                      {
                                                          line.MVAAFirstName = (String)reader[j];
                                                      }
                                                      else
                                                          if (fldName == "MVAALastName")
                                                          {
                                                              line.MVAALastName = (String)reader[j];
                                                          }
                                                          else
                                                              if (fldName == "MVAInsName")
                                                              {
                                                                  line.MVAInsName = (String)reader[j];
                                                              }
                                                              else
                                                                  if (fldName == "Total")
                                                                  {
                                                                      // The double is narrowed to float, so amounts keep
                                                                      // about seven significant digits.
                                                                      line.Total = (float)reader.GetDouble(j);
                                                                  }
                                                                  else
                                                                      if (fldName == "InvoiceVersion")
                                                                      {
                                                                          line.InvoiceVersion = (String)reader[j];
                                                                      }
                                                                      else
                                                                          if (fldName == "ATotal")
                                                                          {
                                                                              line.ATotal = (float)reader.GetDouble(j);
                                                                          }
                                                                          else
                                                                              if (fldName == "PlanNo")
                                                                              {
                                                                                  // PlanNo appears only in the second query, so
                                                                                  // invoice rows leave it at its default.
                                                                                  line.PlanNo = reader.GetInt32(j);
                                                                              }
                                                                              else
                                                                                  if (fldName == "NumberOfDays")
                                                                                  {
                                                                                      // Going through ToString turns DBNull into "", which
                                                                                      // leaves NumberOfDays unset; "3" becomes 3.
                                                                                      String c = reader[j].ToString();
                                                                                      if (c != null && c != "")
                                                                                      {
                                                                                          line.NumberOfDays = Convert.ToInt32(c);
                                                                                      }
                                                                                  }
              }
              catch (Exception ec)
              {
                  // Reports which column failed, and the loop goes on with the next column.
                  Console.WriteLine("Creating table row exception: " + ec.Message + "    name = " + fldName);
              }
          }

          map.AddLineItemToMap(line);
      }

      /// <summary>
      /// Fills a line item by reflection: for each public property with a same-named column
      /// (case-insensitive), the value's string form is converted to String, Int32, Single or
      /// Int64. Properties of other types are left alone, and a conversion failure prints the
      /// property name and skips it.
      /// </summary>
      private void AddRowToMap(System.Data.SqlClient.SqlDataReader reader, HCAITableInfo map)
      {
          //Property names in HCAITableLineItem have to match Database field names so we can use reflection.
          //Find all public properties 
          Type myType = typeof(HCAITableLineItem);
          System.Reflection.PropertyInfo[] props = myType.GetProperties();

          HCAITableLineItem line = new HCAITableLineItem();          
          foreach (System.Reflection.PropertyInfo property in props)
          {
              try
              {
                  if (HasColumn(reader, property.Name))
                  {
                      // DBNull.ToString returns "", so a NULL column takes the empty branch below.
                      String fldData = reader[property.Name].ToString();

                      if (fldData != null && fldData != "")
                      {
                          if (property.PropertyType == typeof(String))
                          {
                              property.SetValue(line, fldData, null);
                          }
                          else
                              if (property.PropertyType == typeof(Int32))
                              {
                                  // Convert.ToInt32 rejects a string such as "12.5", and the
                                  // property is then skipped through the catch.
                                  int a = Convert.ToInt32(fldData);
                                  property.SetValue(line, a, null);
                              }
                              else
                                  if (property.PropertyType == typeof(System.Single))
                                  {
                                      float a = Convert.ToSingle(fldData);
                                      property.SetValue(line, a, null);
                                  }
                                  else
                                      if (property.PropertyType == typeof(long))
                                      {
                                          long a = Convert.ToInt64(fldData);
                                          property.SetValue(line, a, null);
                                      }
                      }
                      else
                      {
                          //if fld data is null, just null the string. Other fields are NOT NULL and thus if they are null, there will be an exception
                          if (property.PropertyType == typeof(String))
                          {
                              // A NULL or empty column sets a string property to ""; numeric
                              // properties keep their defaults.
                              property.SetValue(line, fldData, null);
                          }
                      }
                  }
              }
              catch
              {
                  Console.WriteLine(property.Name);
              }
          }

          map.AddLineItemToMap(line);
      }

      /// <summary>
      /// Builds a new map instead of refilling an existing one.
      /// </summary>
      private HCAITableInfo LoadStatusMap(SqlCommand mCommand)
      {
          return LoadStatusMap(mCommand, null);
      }

      /// <summary>
      /// Runs two queries on the given command and adds every row, through AddRowToMap2, to the
      /// given map or to a new one when null is passed. The existing contents are not cleared here;
      /// ReloadMap clears the map first. Query exceptions propagate to the caller.
      /// </summary>
      private HCAITableInfo LoadStatusMap(SqlCommand mCommand, HCAITableInfo m)
      {
          HCAITableInfo map;
          if (m == null)
          {
              map = new HCAITableInfo();
          }
          else
          {
              map = m;
          }
          SqlDataReader reader = null;
          // A 180 s timeout, because both queries join several tables and run correlated
          // subqueries for every row.
          mCommand.CommandTimeout = 180;

          // Invoice rows: current, unarchived statuses other than 1, with InvoiceID renamed OCFID
          // so both queries fill the same fields. ATotal sums the invoice item amounts and
          // NumberOfDays is chosen by OCFStatus. Rows come ordered by status date and time, oldest
          // first.
          mCommand.CommandText = @"SELECT DISTINCT 
	                                H.OCFType, H.InvoiceID as OCFID, H.OCFStatus, H.StatusDate, H.StatusTime, C.client_id, C.last_name, 
	                                C.first_name, CC.CaseID, M.IIAdjFirstName as [MVAAFirstName], M.IIAdjLastName as [MVAALastName], M.IIName as [MVAInsName],
	                                I.MVATotal as [Total], M.InvoiceVersion,
	                                (select SUM(D.aItemAmount) from InvoiceItemDetails D where D.InvoiceID = M.InvoiceID) as [ATotal],
	                                (CASE WHEN H.OCFStatus > 11 
                                         THEN DATEDIFF(day, (select MAX(H2.StatusDate) from HCAIStatusLog H2 
                                                            where H2.InvoiceID = H.InvoiceID AND H2.OCFStatus = 6), H.StatusDate)
                                         WHEN H.OCFStatus = 10 OR  H.OCFStatus = 11 OR H.OCFStatus = 8 OR H.OCFStatus = 6
                                         THEN DATEDIFF(day, H.StatusDate, convert(varchar(10), getdate(), 101)) 
                                         ELSE NULL END) as NumberOfDays
                                FROM HCAIStatusLog H inner join 
		                                (MVAInvoice M inner join 
		                                (InvoceGeneralInfo I inner join 
		                                (Client_Case CC inner join 
		                                Client C on CC.client_id = C.client_id) on 
		                                I.CaseID = CC.CaseID) on 
		                                M.InvoiceID = I.InvoiceID) on
		                                H.InvoiceID = M.InvoiceID
                                WHERE H.IsCurrentStatus = 1  AND H.Archived = 0 AND
H.OCFStatus <> 1
                                ORDER BY H.StatusDate, H.StatusTime ";

          // Every row read here goes through AddRowToMap2, which matches the columns by the
          // aliases given in the query.
          reader = mCommand.ExecuteReader();

          int count = 0;
          while (reader.Read())
          {
              AddRowToMap2(reader, map);
              count++;
          }
          Debuger.WriteToFile("Building Map: 1st query # rows = " + count, isDebug);
          // The reader must be closed before the same command runs the second query on this
          // connection.
          reader.Close();
          reader = null;

          // Set again so that the second query also gets 180 s.
          mCommand.CommandTimeout = 180;


          // Report rows from the OCF18, OCF22 and OCF23 tables combined with UNION. Unlike the
          // first query this one has no OCFStatus filter, and NumberOfDays is counted from
          // CalendarTable WDay differences, with a one-day adjustment tied to status times after
          // 4:45 PM.
          mCommand.CommandText = @"SELECT DISTINCT 
	                                H.OCFType, H.ReportID as OCFID, H.OCFStatus, H.StatusDate, H.StatusTime, C.client_id, C.last_name, 
	                                C.first_name, CC.CaseID, O.MVAAFirstName, O.MVAALastName, O.MVAInsName, O.Total, O.ATotal, O.PlanNo, 
	                                (CASE WHEN H.OCFStatus > 11 
                                        THEN ((select T1.WDay from CalendarTable T1 where 
                                                T1.Date =  H.StatusDate) - 
                                            ((select T2.WDay from CalendarTable T2 where T2.Date = 
                                            (select MAX(H2.StatusDate) 
                                            from HCAIStatusLog H2 where H2.ReportID = H.ReportID AND H2.OCFStatus = 6) +
	                                        (CASE WHEN 	((select T6.WDay from CalendarTable T6 where T6.Date =  convert(varchar(10), getdate(), 101)) -
				                                        (select T5.WDay from CalendarTable T5 where T5.Date = H.StatusDate)) > 0 AND 
					                                   LTRIM(RTRIM(STUFF(RIGHT(CONVERT(VARCHAR,H.StatusTime,100 ) ,7), 6, 0, ' '))) > '4:45 PM' 
											        THEN 1 ELSE 0 END)))) 
                                             
	                                     WHEN H.OCFStatus = 10 OR  H.OCFStatus = 11 OR H.OCFStatus = 8 OR H.OCFStatus = 6
                                         THEN
		                                       (((select T3.WDay from CalendarTable T3 where T3.Date =  convert(varchar(10), getdate(), 101)) - 
		                                        ((select T4.WDay from CalendarTable T4 where T4.Date = H.StatusDate) + 
		                                        (CASE WHEN 	((select T8.WDay from CalendarTable T8 where T8.Date =  convert(varchar(10), getdate(), 101)) -		 
				                                 (select T7.WDay from CalendarTable T7 where T7.Date = H.StatusDate)) > 0 
					                               AND LTRIM(RTRIM(STUFF(RIGHT(CONVERT(VARCHAR,H.StatusTime,100 ) ,7), 6, 0, ' '))) > '4:45 PM' 
										            THEN 1 ELSE 0 END)))) 
                                             
                                         ELSE NULL END) as NumberOfDays                                             
                                             
                                             
                                             	                                             
                                            
                            
                                             
                                             
                                             
                                             

                                FROM HCAIStatusLog H inner join 
		                                ((select ReportID, MVAAFirstName, MVAALastName, MVAInsName, Total, ATotal, PlanNo from OCF18 UNION 
                                        select ReportID, MVAAFirstName, MVAALastName, MVAInsName, Total, ATotal, PlanNo from OCF22 UNION 
                                        select ReportID, MVAAFirstName, MVAALastName, MVAInsName, Total, ATotal, PlanNo from OCF23) as O 
		                                inner join (PaperWork P inner join 
		                                (Client_Case CC inner join 
		                                Client C on CC.client_id = C.client_id) 
		                                on P.CaseID = CC.CaseID) on 
		                                O.ReportID = P.ReportID) on 
		                                H.ReportID = O.ReportID 
	                                WHERE H.IsCurrentStatus = 1 AND H.Archived = 0 
                                ORDER BY H.StatusDate, H.StatusTime ";

          // Rows from both queries end up in the same map, in two separately ordered runs.
          reader = mCommand.ExecuteReader();

          count = 0;
          while (reader.Read())
          {
              AddRowToMap2(reader, map);
              count++;
          }
          // The row counts of the two queries are logged separately.
          Debuger.WriteToFile("Building Map: 2nd query # rows = " + count, isDebug);
          reader.Close();
          reader = null;

          // The caller decides how the map is tagged and stored.
          return map;
      }

      /// <summary>
      /// Server thread body. It polls the first-port listener every 200 ms. For each connection it
      /// waits up to 20 × 200 ms = 4 s for a connection on the second port from the same IP
      /// address, then wraps both sockets in a ClientConnection, adds it to mClients and starts it.
      /// The loop ends when mStopServer is set, and the listeners are stopped on both normal and
      /// failed exit.
      /// </summary>
      public void RunServer()
      {
          Socket socket1;
          Socket socket2 = null;
          try
          {
              // IPAddress.Any accepts connections on every local interface.
              mListener = new TcpListener(IPAddress.Any, mPort1);
              mListener.Start();

              //tmpListener used to get the second connection for bidirectional communication
              //could have used mListener for this purpose by de/activating AcceptPending flag
              tmpListener = new TcpListener(IPAddress.Any, mPort2);
              tmpListener.Start();

              Debuger.WriteToFile("Server Started", isDebug);

              while (!mStopServer)
              {
                  // Pending does not block, so the loop keeps checking mStopServer even when
                  // nobody connects.
                  if (mListener.Pending())
                  {
                      Debuger.WriteToFile("Connection 1 accepted.", isDebug);
                      bool accepted = false;
                      // AcceptSocket returns at once here because Pending reported a waiting
                      // connection.
                      socket1 = mListener.AcceptSocket();

                      for (int i = 0; i < 20; i++)
                      {
                          Debuger.WriteToFile("Waiting for connection 2.", isDebug);
                          if (tmpListener.Pending())
                          {
                              Debuger.WriteToFile("Connection 2 accepted.", isDebug);
                              socket2 = tmpListener.AcceptSocket();
                              IPEndPoint firstPort = (IPEndPoint)socket1.RemoteEndPoint;
                              IPEndPoint secondPort = (IPEndPoint)socket2.RemoteEndPoint;
                              // On an address mismatch both sockets are closed; accepted is still
                              // set, but the Connected checks below then fail, so no client is
                              // created.
                              if (!firstPort.Address.Equals(secondPort.Address))
                              {
                                  Debuger.WriteToFile("Illigal connection (wrong ip). Connection refused.", isDebug);
                                  socket1.Close();
                                  socket2.Close();
                              }
                              accepted = true;
                              break;
                          }
                          Thread.Sleep(200);
                      }

                      Debuger.WriteToFile("Final checks...", isDebug);
                      // Without a second connection within the 4 s, the first socket is closed; a
                      // second-port connection that arrives later stays queued and is paired with
                      // the next first-port connection, where the IP check applies again.
                      if (accepted && socket1.Connected && socket2.Connected)
                      {
                          //accept connection
                          ClientConnection client = new ClientConnection(mClientNumber, socket2, socket1, this, mSept2010);
                          // The handler is empty, so client messages reach no further code.
                          client.NewMessageEvent += new NetEventDelegate(OnNewMessageEvent);
                          mClientNumber++;

                          // Added under the mutex before Start, so StopServer and
                          // RemoveDeadClients can see the client from the moment it starts
                          // running.
                          mClientsMut.WaitOne();
                          mClients.Add(client);
                          mClientsMut.ReleaseMutex();

                          client.Start();

                          Debuger.WriteToFile("All is good starting the client.", isDebug);
                      }
                      else
                      {
                          socket1.Close();
                      }
                  }

                  // Sets the polling rate; a new first connection waits up to 200 ms before it is
                  // noticed.
                  Thread.Sleep(200);
              }

              Debuger.WriteToFile("Server Exited", isDebug);
              mListener.Stop();
              tmpListener.Stop();
          }
          catch (Exception e)
          {
              // Both listeners are stopped here too, so the ports are freed even after a crash.
              mListener.Stop();
              tmpListener.Stop();
              Debuger.WriteToFile("Server Crashed: " + e.Message, isDebug);
          }

      }

      /// <summary>
      /// Sets the stop flag, joins the server thread, then stops and removes every client while
      /// holding mClientsMut. The join can take up to a pairing wait of about 4 s plus one 200 ms
      /// sleep.
      /// </summary>
      private void StopServer()
      {
          //Join the repository thread to the main thread
          mStopServer = true;
          if (mServerThread != null)
          {
              if (mServerThread.IsAlive)
              {
                  // Join returns only after RunServer has stopped its listeners on the normal exit
                  // path.
                  mServerThread.Join();

                  // This hard closes all the open sockets. It will 
                  // prompt an error if the thread is working on one of the open 
                  // sockets.
                  mListener.Stop();
              }
          }

          //Stop all clients
          mClientsMut.WaitOne();
          // Each client is stopped while the mutex is held, so no other thread can add or remove
          // clients meanwhile.
          foreach (Object client in mClients)
          {
              ClientConnection cc = (ClientConnection)client;
              cc.Stop();
          }
          // Emptying the list means a later RemoveDeadClients finds nothing to stop.
          mClients.Clear();
          mClientsMut.ReleaseMutex();

          Debuger.WriteToFile("Thread Joined", isDebug);
      }

      /// <summary>
      /// Gathers the clients whose IsRunning is false in one pass and removes them in a second
      /// pass, since removing from an ArrayList while it is enumerated makes the enumerator throw.
      /// </summary>
      private void RemoveDeadClients()
      {
          ArrayList removeUs = new ArrayList();
          mClientsMut.WaitOne();
          foreach (ClientConnection cc in mClients)
          {
              if (!cc.IsRunning())
              {
                  removeUs.Add(cc);
              }
          }
          foreach (ClientConnection cc in removeUs)
          {
              Debuger.WriteToFile("Client " + cc.ClientName + " was stopped and removed.", isDebug);
              // Stop is called before removal, even though the client already reports that it is
              // not running.
              cc.Stop();
              mClients.Remove(cc);
          }
          mClientsMut.ReleaseMutex();
      }

      /// <summary>
      /// Disposes the designer container when disposing is true, then lets ServiceBase release its
      /// own resources.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Creates mEventLog, writing to the "UONewLog" log under the source "UOLogSource", and names
      /// the service "UOService"; the constructor calls it before anything else.
      /// </summary>
      private void InitializeComponent()
      {
          this.mEventLog = new System.Diagnostics.EventLog();
          ((System.ComponentModel.ISupportInitialize)(this.mEventLog)).BeginInit();
          // 
          // mEventLog
          // 
          this.mEventLog.Log = "UONewLog";
          this.mEventLog.Source = "UOLogSource";
          // 
          // UOService
          // 
          this.ServiceName = "UOService";
          ((System.ComponentModel.ISupportInitialize)(this.mEventLog)).EndInit();

      }
    }
}
