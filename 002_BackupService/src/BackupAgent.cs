/*
 * Polls about once a minute, loading the backup schedule and backing up each enabled database
 * whose time for today's weekday has passed and that has not been backed up today. After each
 * backup, the row's last-backup time is stored and the schedule is saved. Stop only sets a flag
 * that the loop reads between passes, and messages and errors go to the Application event log.
 */
using System;
using BackupManagerLib;
using System.Threading;
using System.Diagnostics;

namespace BackupService
{
    public class BackupAgent
    {
        /// <summary>
        /// Read only at the top of the loop, so after Stop the current pass and both sleeps finish
        /// before Execute returns.
        /// </summary>
        private static bool stopping = false;

        /// <summary>
        /// Set while a pass over the schedule runs; the finally block clears it even when a backup
        /// throws.
        /// </summary>
        private static bool isRunning = false;

        public static void Execute()
        {
            while (!stopping)
            {
                // Together with the 50 s sleep, this makes each cycle about one minute plus backup
                // time.
                Thread.Sleep(10000);
                try
                {
                    //For more Safety this initialization will also be used.
                    //because the try/catch/final block gurantees that the following code going to be executed anyway.
                    if (!isRunning)
                    {
                        isRunning = true;
                        
                        //Load Schedule
                        BackupScheduleDs BDS = BackupManager.LoadSchedule();              
   
                        foreach (BackupScheduleDs.ScheduleRow SchRow in BDS.Schedule.Rows)
                        {
                            if (SchRow.IsEnabled)
                            {
                                BackupManager BackupMgr = new BackupManagerSMO();

                                // The weekday name, such as Monday, indexes a column of the
                                // schedule row.
                                string Today = DateTime.Today.DayOfWeek.ToString();

                                // A row whose last backup has today's year, month and day is
                                // skipped, so a completed backup is not repeated that day.
                                if (SchRow.LastBackupDate != BackupManager.NullDate)
                                {
                                    if (SchRow.LastBackupDate.Year == DateTime.Today.Year)
                                    {
                                        if (SchRow.LastBackupDate.Month == DateTime.Today.Month)
                                        {
                                            if (SchRow.LastBackupDate.Day == DateTime.Today.Day)
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }

                                // A null or NullDate cell means nothing is scheduled for this
                                // weekday.
                                if (SchRow[Today] != System.DBNull.Value)
                                {
                                    if ((DateTime)SchRow[Today] != BackupManager.NullDate)
                                    {
                                        // Both times are put on the same date so that only the
                                        // time of day is compared.
                                        DateTime ScheduleTime = DateTime.Parse("1900/01/01 " + ((DateTime)SchRow[Today]).ToString("HH:mm:ss"));
                                        DateTime CurrentTime = DateTime.Parse("1900/01/01 " + DateTime.Now.ToString("HH:mm:ss"));

                                        // Whole minutes from schedule time to now, with seconds
                                        // dropped: for a schedule of 22:00:00, a time of 22:05:40
                                        // gives 5 and the backup runs, while 21:50:00 gives -10
                                        // and the row waits.
                                        int TimeDifference = ((CurrentTime - ScheduleTime).Days * 1440 +
                                                              (CurrentTime - ScheduleTime).Hours * 60 +
                                                              (CurrentTime - ScheduleTime).Minutes);

                                        if (TimeDifference >= 0)
                                        {
                                            WriteEventToWindowsLog("Backup of Database " + SchRow.DbName + " is started");

                                            // If BackupDataBase throws, this mark is not saved and
                                            // the remaining rows wait for the next pass.
                                            SchRow.LastBackupDate = DateTime.Now;

                                            BackupMgr.BackupDataBase(SchRow.ServerName, SchRow.DbName, SchRow.DbDescription, SchRow.DestinationFolder, true);
                                            // Saved after every backup, so earlier backups stay
                                            // recorded if a later one fails.
                                            BDS.AcceptChanges();

                                            //Save Schedule
                                            BackupManager.SaveSchedule(BDS);
                                        }
                                    }
                                }
                            }
                        }
                        isRunning = false;
                    }
                }
                catch (Exception ex)
                {
                    WriteEventToWindowsLog(ex.Message,EventLogEntryType.Error);
                }
                finally
                {
                    isRunning = false;
                }
                Thread.Sleep(50000);
            }
        }

        public static void Stop()
        {
            stopping = true;
        }

        public static void WriteEventToWindowsLog(string strEvent)
        {
            WriteEventToWindowsLog(strEvent, EventLogEntryType.Information);
        }
        /// <summary>
        /// Registers the source in the Application log on first use, which needs rights to create
        /// event sources.
        /// </summary>
        public static void WriteEventToWindowsLog(string strEvent,EventLogEntryType etype)
        {
            // Set the event source and log names.
            string sSource = "UOBackup";
            if (!EventLog.SourceExists(sSource))
            {
                EventLog.CreateEventSource(sSource, "Application");
            }
            // Log an informational event.
            using (EventLog log = new EventLog())
            {
                log.Source = sSource;
                log.WriteEntry(strEvent, etype);
            }
        }
    }
}
