/*
 * Data types of the licence web service client: InfoObject is the business record serialized as
 * XML in the service's namespace, and the two event argument classes carry the results of the
 * asynchronous CheckNameChanged and CheckExpiration calls. Those results arrive as an object array
 * whose positions the properties read, and every read first raises the call's error, or an
 * exception when the call was cancelled.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace UOThread.PelterelWS {
    
    /// <summary>
    /// What the licence check tells the licence web service about the business.
    /// </summary>
    [Serializable]
    [XmlType(Namespace="http://pelterel.example/")]
    public class InfoObject {
        /// <summary>
        /// IsActive and the DateTime members serialize as XML boolean and dateTime values; the
        /// others are plain strings or ints.
        /// </summary>
        public bool IsActive { get; set; }
        public string AccountNumber { get; set; }
        public string BusinessName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address { get; set; }
        public string Cell { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Telephone { get; set; }
        public string Fax { get; set; }
        public string PostalCode { get; set; }
        public string ReleaseDate { get; set; }
        public string ServerVersion { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public int MaxConnStatus { get; set; }
        public int ConnectionLimit { get; set; }
        public string WebID { get; set; }
    }
    
    /// <summary>
    /// Wraps the single result of CheckNameChanged, kept at index 0 of results.
    /// </summary>
    public class CheckNameChangedCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        
        /// <summary>
        /// Internal, so only code in this assembly can create it; results holds the values the call
        /// returned.
        /// </summary>
        internal CheckNameChangedCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                // RaiseExceptionIfNecessary throws when the call failed or was cancelled, so
                // Result is never read from a failed call's array.
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }
    
    public class CheckExpirationCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        
        internal CheckExpirationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// results holds three values in order: the bool result at 0, the new expiration at 1 and
        /// the new connection limit at 2.
        /// </summary>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        /// <summary>
        /// Same guard as Result: a failed or cancelled call throws here instead of returning a
        /// date.
        /// </summary>
        public DateTime newExpiration {
            get {
                this.RaiseExceptionIfNecessary();
                return ((DateTime)(this.results[1]));
            }
        }
        
        /// <summary>
        /// The cast needs index 2 to hold a boxed int; any other type throws InvalidCastException.
        /// </summary>
        public int newLimit {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[2]));
            }
        }
    }
}
