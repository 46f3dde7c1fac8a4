/*
 * Event arguments holding one point as a plain object reference.
 */
namespace Server.Events
{
    public class ChartSelectedPointEvent : BaseEventArgs
    {
        public object Point;        
        
        public ChartSelectedPointEvent(object point)
        {
            Point = point;
        }
    }
}
