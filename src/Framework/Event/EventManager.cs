/*
 * Routes game events from senders to handlers registered per event type in KeyWordEventHashTable.
 * Fire only queues an Event, and Update drains everything queued since the previous call and
 * passes each one to InvokeImmediate. FireImmediate skips the queue and dispatches on the caller's
 * stack. Arguments always travel as an object array, so handlers read them back by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Event
{
    public sealed partial class EventManager
    {
        /// <summary>
        /// Handlers get the event type and the argument array built by a Fire or FireImmediate
        /// overload; with no arguments the array is empty, not null.
        /// </summary>
        public delegate void EventHandler(EventDefine type, object[] value);

        public partial class Event
        {
            public EventDefine eventType;
            public object[] eventValues;
        }
        //关键词映射表，提高事件发送效率
        private IDictionary<EventDefine, ArrayList> KeyWordEventHashTable;
        /// <summary>
        /// Replaced by a new Queue.Synchronized wrapper on every Update, so Fire's enqueues go
        /// through that wrapper's lock.
        /// </summary>
        Queue eventQueue;

        public void Update()
        {
            // Swapping in a new queue before draining means events fired by handlers during this
            // loop go into the new queue and run on the next Update, instead of extending this
            // loop.
            Queue queue = eventQueue;
            eventQueue = Queue.Synchronized(new Queue());

            while (queue.Count > 0)
            {
                // The cast gives null for a null entry or a non-Event object; either one is logged
                // and skipped, and draining continues.
                Event e = queue.Dequeue() as Event;
                if (e != null)
                {
                    InvokeImmediate(e);
                }
                else
                {
                    Game.LogError(" A null-event found!");
                }
            }
        }
        /// <summary>
        /// Returns false for a null handler (without logging) or for one already in the type's
        /// list, which delegate equality detects when the same method is bound to the same target;
        /// the list is created on first registration.
        /// </summary>
        public bool RegisterEventHandler(EventDefine type, EventHandler handler)
        {
            if (handler == null)
            {
                return false;
            }

            ArrayList members;
            if (KeyWordEventHashTable.ContainsKey(type) == false)
            {
                members = new ArrayList();
                KeyWordEventHashTable.Add(type, members);
            }
            else
            {
                members = KeyWordEventHashTable[type];
            }
            if (members.Contains(handler))
            {
                Game.LogWarning(" 注册的EventHandler已存在 Type: " + type.ToString());
                return false;
            }

            members.Add(handler);
            return true;
        }
        /// <summary>
        /// Returns false with a warning for a null handler, an unregistered type or a handler not
        /// in the list; removing the last handler leaves an empty list in place.
        /// </summary>
        public bool UnregisterEventHandler(EventDefine type, EventHandler handler)
        {
            if (handler == null)
            {
                Game.LogWarning(" 解除注册的EventHandler不能为空 Type: " + type.ToString());
                return false;
            }

            if (KeyWordEventHashTable.ContainsKey(type) == false)
            {
                Game.LogWarning(" 解除注册的EventHandler不存在 Type: " + type.ToString());
                return false;
            }

            ArrayList members = KeyWordEventHashTable[type];
            if (members.Contains(handler) == false)
            {
                Game.LogWarning(" 解除注册的EventHandler不存在 Type: " + type.ToString());
                return false;
            }

            members.Remove(handler);
            return true;
        }
        /// <summary>
        /// 触发事件(一帧的开始时刻统一派发事件)
        /// 使用同步队列，线程安全
        /// </summary>
        public void Fire(EventDefine type)
        {
            Fire(type, new object[] { });
        }
        /// <summary>
        /// 触发事件
        /// </summary>
        public void Fire(EventDefine type, object arg0)
        {
            Fire(type, new object[] { arg0 });
        }
        /// <summary>
        /// 触发事件
        /// </summary>
        public void Fire(EventDefine type, object arg0, object arg1)
        {
            Fire(type, new object[] { arg0, arg1 });
        }
        /// <summary>
        /// 触发事件
        /// </summary>
        public void Fire(EventDefine type, object arg0, object arg1, object arg2)
        {
            Fire(type, new object[] { arg0, arg1, arg2 });
        }
        /// <summary>
        /// 触发事件
        /// </summary>
        public void Fire(EventDefine type, object arg0, object arg1, object arg2, object arg3)
        {
            Fire(type, new object[] { arg0, arg1, arg2, arg3 });
        }
        /// <summary>
        /// 触发事件
        /// </summary>
        public void Fire(EventDefine type, object[] args)
        {
            // Handlers run only when Update next drains the queue, so the caller returns before
            // any of them executes.
            eventQueue.Enqueue(new Event(type, args));
        }
        /// <summary>
        /// 触发事件
        /// 方法立即执行/一般不建议使用
        /// </summary>
        public void FireImmediate(EventDefine type)
        {
            FireImmediate(type, new object[] { });
        }
        /// <summary>
        /// 触发事件
        /// 方法立即执行/一般不建议使用
        /// </summary>
        public void FireImmediate(EventDefine type, object arg0)
        {
            FireImmediate(type, new object[] { arg0 });
        }
        /// <summary>
        /// 触发事件
        /// 方法立即执行/一般不建议使用
        /// </summary>
        public void FireImmediate(EventDefine type, object arg0, object arg1)
        {
            FireImmediate(type, new object[] { arg0, arg1 });
        }
        /// <summary>
        /// 触发事件
        /// 方法立即执行/一般不建议使用
        /// </summary>
        public void FireImmediate(EventDefine type, object arg0, object arg1, object arg2)
        {
            FireImmediate(type, new object[] { arg0, arg1, arg2 });
        }
        /// <summary>
        /// 触发事件
        /// 方法立即执行/一般不建议使用
        /// </summary>
        public void FireImmediate(EventDefine type, object[] args)
        {
            // Runs synchronously on the calling thread, ahead of any events still waiting for
            // Update.
            Event e = new Event(type, args);
            InvokeImmediate(e);
        }
    }
}
