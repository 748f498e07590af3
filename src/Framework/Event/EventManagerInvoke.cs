/*
 * Sets up the EventManager's handler table, one ArrayList of handlers per EventDefine, and its
 * event queue, made synchronized so each queue call takes a lock. InvokeImmediate calls the
 * handlers for an event's type at once with its values, and returns quietly when none are
 * registered.
 */
using System.Collections;
using System.Collections.Generic;

namespace Framework.Event
{
    public sealed partial class EventManager
    {
        public EventManager()
        {
            KeyWordEventHashTable = new Dictionary<EventDefine, ArrayList>();
            eventQueue = Queue.Synchronized(new Queue());
        }

        private void InvokeImmediate(Event e)
        {
            ArrayList members;
            if (KeyWordEventHashTable.TryGetValue(e.eventType, out members) == false)
            {
                return;
            }

            // 处理中可能有注销, 按快照派发
            object[] handlers = members.ToArray();
            foreach (object o in handlers)
            {
                EventHandler handler = o as EventHandler;
                // Skips entries that are not an EventHandler and handlers that an earlier handler
                // removed during this dispatch.
                if (handler != null && members.Contains(handler))
                {
                    handler(e.eventType, e.eventValues);
                }
            }
        }

        public partial class Event
        {
            public Event(EventDefine type, object[] args)
            {
                eventType = type;
                eventValues = args;
            }
        }
    }
}
