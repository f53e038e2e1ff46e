using System;
using System.Runtime.InteropServices;

namespace CyreVio
{
    /// <summary>
    /// Summary description for DocStatusChange.
    /// </summary>
    [Guid("DCD3E118-8D42-4309-861F-FC60120E7930")]
    public interface DocStatusChangeInterface : IDataType
    {
        /// <summary>
        /// DispIds 2020 to 2023 repeat those of BatchItemInterface for the same-named members.
        /// </summary>
        [DispId(2020)] string OCFType
        {
            get;
            set;
        }      // Document form type

        [DispId(2021)] string OCFID
        {
            get;
            set;
        }       // Document PMS Key

        /// <summary>
        /// Status values are plain ints, so any conversion to names happens outside this interface.
        /// </summary>
        [DispId(2022)] int OldStatus
        {
            get;
            set;
        }     // the message type from 'Status" enum

        [DispId(2023)] int NewStatus
        {
            get;
            set;
        }     // the message type from 'Status" enum
    }

}
