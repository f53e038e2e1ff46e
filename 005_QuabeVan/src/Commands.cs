/*
 * Defines the string tokens of a text command protocol as static fields, one per command or reply,
 * plus the separator placed between parts of a message. Each token's value equals its field name.
 * The class has no access modifier, so it is internal to its assembly, and it holds no instance
 * state.
 */
using System;

namespace QuabeVan
{
    class Commands
    {
        /// <summary>
        /// A one-element string array, the form String.Split(string[], StringSplitOptions) takes. A
        /// line like "TEST_CON:?:x" splits into "TEST_CON" and "x", and a payload that itself
        /// contains ":?:" would split further.
        /// </summary>
        public static String[] SEP = new[] {":?:"};
        public static String RECV_OK = "RECV_OK";
        public static String ERROR = "ERROR";
        public static String ERROR_UNKNOWN_COMMAND = "ERROR_UNKNOWN_COMMAND";
        public static String TEST_CON = "TEST_CON";
        public static String CON_SUCCESS = "CON_SUCCESS";
        public static String CLIENT_PARAMS = "CLIENT_PARAMS";
        public static String DISCONNECT = "DISCONNECT";
        public static String RESTART_SERVER = "RESTART_SERVER";
        /// <summary>
        /// Table transfer uses separate request, begin and send tokens; each is its own distinct
        /// string value.
        /// </summary>
        public static String REQUEST_HCAI_TABLE = "REQUEST_HCAI_TABLE";
        public static String SEND_HCAI_TABLE = "SEND_HCAI_TABLE";
        public static String BEGIN_SEND_HCAI_TABLE = "BEGIN_SEND_HCAI_TABLE";
        public static String REQUEST_HCAI_TABLE_GROUP = "REQUEST_HCAI_TABLE_GROUP";
        public static String SEND_HCAI_TABLE_GROUP = "SEND_HCAI_TABLE_GROUP";
        public static String REQUEST_HCAI_TABLE_LEFT_SIDE = "REQUEST_HCAI_TABLE_LEFT_SIDE";
        public static String SENDING_HCAI_TABLE_LEFT_SIDE = "SENDING_HCAI_TABLE_LEFT_SIDE";
        public static String ADD_DOCUMENT_TO_MAP = "ADD_DOCUMENT_TO_MAP";
        /// <summary>
        /// Each _BATCH token is a distinct string from its single-item form, so a handler matching
        /// exact values must list both.
        /// </summary>
        public static String ADD_DOCUMENT_TO_MAP_BATCH = "ADD_DOCUMENT_TO_MAP_BATCH";
        public static String REMOVE_DOCUMENT_FROM_MAP = "REMOVE_DOCUMENT_FROM_MAP";
        public static String REMOVE_DOCUMENT_FROM_MAP_BATCH = "REMOVE_DOCUMENT_FROM_MAP_BATCH";
        public static String HCAI_CHANGE_CREDENTIALS = "HCAI_CHANGE_CREDENTIALS";
        public static String SEND_XML_DOC = "SEND_XML_DOC";
        public static String BEGIN_SEND_XML_DOC = "BEGIN_SEND_XML_DOC";
        public static String APPT_STRING = "APPT_STRING";
        public static String APPT_STRING_SEND_ALL_BUT_ME = "APPT_STRING_SEND_ALL_BUT_ME";
        public static String GET_HCAI_PROVIDERS = "GET_HCAI_PROVIDERS";
        public static String GET_HCAI_INSURERS = "GET_HCAI_INSURERS";
        public static String HCAI_CHANGE_STATUS_AND_SUBMIT = "HCAI_CHANGE_STATUS_AND_SUBMIT";
        public static String HCAI_CHANGE_STATUS_ONLY = "HCAI_CHANGE_STATUS_ONLY";
        public static String HCAI_DOCUMENT_STATUS_CHANGED = "HCAI_DOCUMENT_STATUS_CHANGED";
        public static String HCAI_WITHDRAW_DOCUMENT = "HCAI_WITHDRAW_DOCUMENT";
        public static String HCAI_WITHDRAW_DOCUMENT_BATCH = "HCAI_WITHDRAW_DOCUMENT_BATCH";
        public static String HCAI_BATCH_FINISHED = "HCAI_BATCH_FINISHED";
        public static String HCAI_CHANGE_STATUS_AND_SUBMIT_BATCH = "HCAI_CHANGE_STATUS_AND_SUBMIT_BATCH";
        public static String HCAI_CHANGE_STATUS_ONLY_BATCH = "HCAI_CHANGE_STATUS_ONLY_BATCH";
    }
}
