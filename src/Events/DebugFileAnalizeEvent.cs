/*
 * Holds the result of analysing a debug file. Data the analysis could not place is kept as time
 * and text pairs. Known debugs are grouped by name, each parameter with its own timestamped value
 * series. It also carries lists of fixed and unfixed debug names and a time span.
 */
using System;
using System.Collections.Generic;

namespace Server.Events
{
    public class DebugFileAnalizeEvent : BaseEventArgs
    {
        public List<DateTimeStringPair> Undefined_debug_file_data;
        public List<DebugFileDataType> Standard_debug_file_data;
        public List<string> Fixed_debugs;
        public List<string> Unfixed_debugs;
        public TimeSpan auto_stop_time_span;

        /// <summary>
        /// Sets nothing, so every list field starts null and auto_stop_time_span starts at zero
        /// until the caller assigns them.
        /// </summary>
        public DebugFileAnalizeEvent()
        {
        }

        public class DateTimeStringPair
        {
            public DateTime DateTime;
            public string Text;

            public DateTimeStringPair(DateTime date_time, string text)
            {
                DateTime = date_time;
                Text = text;
            }
        }

        public class DebugFileDataType
        {
            public string Debug_name;
            public List<DebugFileParamType> Debug_parameters;
        }

        public class DebugFileParamType
        {
            public string Name;
            public string Row_id;
            public int Param_id;
            public List<DebugFileParamvaluesType> Values;

            /// <summary>
            /// Values starts as an empty list, so samples can be added without a null check. Name,
            /// Row_id and Param_id keep their defaults until set.
            /// </summary>
            public DebugFileParamType()
            {
                Values = new List<DebugFileParamvaluesType>();
            }
        }

        public class DebugFileParamvaluesType
        {
            public DateTime Timestamp;
            public string Value_string;
            public double Value;
        }
    }
}
