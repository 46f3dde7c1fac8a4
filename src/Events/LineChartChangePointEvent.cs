/*
 * Event arguments carrying one chart point as a DateTime and a double Y value.
 */
using System;

namespace Server.Events
{
    public class LineChartChangePointEvent : BaseEventArgs
    {
        public DateTime Date_time;
        public Double Y_value;   
        
        public LineChartChangePointEvent(DateTime date_time, double y_value)
        {
            Y_value = y_value;
            Date_time = date_time;
        }
    }
}
