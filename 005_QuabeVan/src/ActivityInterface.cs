/*
 * Declares COM interface contracts for an activity list and for one activity's document fields,
 * identified by fixed Guids and dispatch ids.
 */
using System;
using System.Runtime.InteropServices;
using CyreVio;

namespace QuabeVan
{
    [Guid("567D69C8-42B0-4451-9CD8-0ED3B4864844")]
    public interface ActivityListInterface : IDataType
    {
        /// <summary>
        /// Dispatch ids stay unique across both interfaces; changing one breaks late-bound callers
        /// that invoke members by id.
        /// </summary>
        [DispId(1000)]
        int Count { get; set; }
        [DispId(1001)]
        Activity Activities { get; set; }
    }
    [Guid("FA5E17A3-62EE-4c0c-A39A-206AD480C913")]
    public interface ActivityInterface
    {
        [DispId(1002)]
        String HCAI_Document_Number { get; set; }
        [DispId(1003)]
        String PMS_Document_Key { get; set; }
        [DispId(1004)]
        String PMS_Patient_Key { get; set; }
        [DispId(1005)]
        String Submission_Source { get; set; }
        [DispId(1006)]
        String Submission_Date { get; set; }
        [DispId(1007)]
        String Document_Status { get; set; }
    }
}
