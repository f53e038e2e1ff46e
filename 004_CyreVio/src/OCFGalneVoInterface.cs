/*
 * Declares the main COM entry point: connect to a host and port with a client name and database,
 * then issue requests, document submissions, status changes, withdrawals and batch operations.
 * Request methods return nothing themselves, while typed results are read through GetResponse as
 * an IDataType and through GetTableMap and GetTableMapLeftSide. The three delegates mirror three
 * of the EventInterface callbacks for .NET code and are hidden from COM.
 */
using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
    /// <summary>
    /// These match the signatures of NetEvent, TableMapEvent and TableMapLeftSideEvent;
    /// ComVisible(false) keeps them out of the type library.
    /// </summary>
    [ComVisible(false)]
    public delegate void NetEventDelegate(string s);
    [ComVisible(false)]
    public delegate void TableMapEventDelegate();
    [ComVisible(false)]
    public delegate void TableMapLeftSideEventDelegate();

    [Guid("FC4AA1C3-86A9-42fd-B157-2303F07D50C5")]
    public interface GalneVoInterface
    {
        [DispId(1)]
        int Connect(string host, int port, string clientname, string dbServer, string dbName);

        [DispId(2)]
        void Disconnect();

        [DispId(3)]
        void TestConnection(string s);

        [DispId(4)]
        int SendApptMsgToServer(string msg);

        [DispId(5)]
        void GetInsurerList();

        [DispId(6)]
        IDataType GetResponse();

        [DispId(7)]
        void SubmitDocument(string ocfID, string ocfType);

        [DispId(8)]
        void GetFacilityInfo();

        [DispId(9)]
        void ChangeHCAIStatus(string OCFID, string OCFType, int NewStatus);

        [DispId(10)]
        HCAITableInfo GetTableMap();

        [DispId(11)]
        void RequestTableMapFromServer();

        [DispId(12)]
        void RequestTableMapGroupFromServer(int group);

        [DispId(13)]
        void RequestTableMapLeftSideFromServer();

        /// <summary>
        /// All seventeen values go as strings, including those HCAITableLineItemInterface stores as
        /// int or float, such as OCFStatus, client_id and Total.
        /// </summary>
        [DispId(14)]
        void AddDocumentToHCAIMap(string OCFType, string OCFID, string OCFStatus,
                string StatusDate, string StatusTime, string client_id,
                string last_name, string first_name, string CaseID, string MVAAFirstName,
                string MVAALastName, string MVAInsName, string Total, string InvoiceVersion,
                string ATotal, string PlanNo, string NumberOfDays);

        [DispId(15)]
        void RemoveDocumentFromHCAIMap(string ocfID, string ocfType);

        [DispId(16)]
        void WithdrawDocumentFromHCAI(string ocfID, string ocfType, string HCAINumber);

        [DispId(17)]
        HCAITableLeftSide GetTableMapLeftSide();

        [DispId(18)]
        void BatchChangeStatus(Batch b);

        [DispId(19)]
        void BatchSubmit(Batch b);

        [DispId(20)]
        void BatchRemoveDocFromHCAIMap(Batch b);

        [DispId(21)]
        void BatchWithdrawDocuments(Batch b);

        /// <summary>
        /// Unlike the other batch calls, this takes a whole HCAITableInfo rather than a Batch.
        /// </summary>
        [DispId(22)]
        void BatchAddDocumentToHCAIMap(HCAITableInfo b);

        [DispId(24)]
        void ChangeHCAICredentials(string NewID, string NewLogin, string NewPassword);

        [DispId(25)]
        void RestartServer();
    }

}
