/*
 * Holds one activity record as six string properties, each a plain get and set over its own field,
 * with no checking, conversion or default other than null. ActivityList queues these objects on
 * its Activities property and hands them back one at a time.
 */
using System;
using System.Runtime.InteropServices;
namespace QuabeVan
{
    /// <summary>
    /// ClassInterfaceType.None exposes the object to COM only through the interfaces it implements,
    /// the Guid gives it a fixed COM class identity, and Serializable lets the runtime serialize
    /// its fields.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("4DD8E3C9-4680-41a6-8053-10C5F92A5A5C")]
    [Serializable()]
    public class Activity : ActivityInterface
    {
        private string mHCAI_Document_Number;
        public string HCAI_Document_Number
        {
            get
            {
                return mHCAI_Document_Number;
            }
            set
            {
                mHCAI_Document_Number = value;
            }
        }

        private string mPMS_Document_Key;
        public string PMS_Document_Key
        {
            get
            {
                return mPMS_Document_Key;
            }
            set
            {
                mPMS_Document_Key = value;
            }
        }

        private string mPMS_Patient_Key;
        public string PMS_Patient_Key
        {
            get
            {
                return mPMS_Patient_Key;
            }
            set
            {
                mPMS_Patient_Key = value;
            }
        }

        private string mSubmission_Source;
        public string Submission_Source
        {
            get
            {
                return mSubmission_Source;
            }
            set
            {
                mSubmission_Source = value;
            }
        }

        /// <summary>
        /// The date is kept as the text it was given; nothing here parses it or checks its format.
        /// </summary>
        private string mSubmission_Date;
        public string Submission_Date
        {
            get
            {
                return mSubmission_Date;
            }
            set
            {
                mSubmission_Date = value;
            }
        }

        /// <summary>
        /// Any string is accepted, and none is compared with a list of known states.
        /// </summary>
        private string mDocument_Status;
        public string Document_Status
        {
            get
            {
                return mDocument_Status;
            }
            set
            {
                mDocument_Status = value;
            }
        }
    }
}
