/*
 * Routes named messages to handlers. sendSynMessage calls every handler registered under the
 * message's name at once. sendAsynMessage only queues the message until the next update call
 * drains the queue in arrival order. Each name maps to one Publisher, created on first
 * registration and dropped when its last handler is removed. Only the queue is locked, so the
 * publishers dictionary has no lock of its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Holds only a name and a sender; the protected name setter and the empty constructor let
    /// derived types set the name themselves.
    /// </summary>
    public class Message
    {
        public string name
        {
            get;
            protected set;
        }
        public object sender
        {
            get;
            private set;
        }
        public Message(string name, object sender)
        {
            this.sender = sender;
            this.name = name;
        }

        public Message()
        {
        }
    }

    public interface IMessageService
    {
        void sendAsynMessage(Message message);

        void sendSynMessage(Message message);

        bool hasAsynMessage(string messageName);

        void registerListener(string eventName, Publisher.SendMessageDelegate eventHandler);

        bool hasListener(string eventName);

        void removeListener(string eventName, Publisher.SendMessageDelegate eventHandler);

        void update();
    }

    public class MessageService : IMessageService
    {
        Queue<Message> events;
        Dictionary<string, Publisher> publishers;

        public MessageService()
        {
            this.events = new Queue<Message>();
            this.publishers = new Dictionary<string, Publisher>();
        }

        public void sendAsynMessage(Message e)
        {
            lock (this.events)
            {
                events.Enqueue(e);
            }
        }

        /// <summary>
        /// Scans the pending queue one message at a time under the lock; once update has delivered
        /// a message, it is no longer found here.
        /// </summary>
        public bool hasAsynMessage(string eventName)
        {
            lock (this.events)
            {
                foreach (Message e in events)
                {
                    if (e.name == eventName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Delivery runs while the lock is held, and the loop runs until the queue is empty. So if
        /// a handler on this thread queues another message, that message is delivered in the same
        /// pass.
        /// </summary>
        public void update()
        {
            lock (events)
            {
                while (this.events.Count > 0)
                {
                    this.sendSynMessage(this.events.Dequeue());
                }
            };
        }

        /// <summary>
        /// A message whose name has no listeners is dropped without notice.
        /// </summary>
        public void sendSynMessage(Message e)
        {
            if (this.publishers.ContainsKey(e.name))
            {
                this.publishers[e.name].send(e);
            }
        }

        public void registerListener(string eventName, Publisher.SendMessageDelegate eventHandler)
        {
            Publisher publisher;

            if (!this.publishers.ContainsKey(eventName))
            {
                publisher = new Publisher();
                this.publishers.Add(eventName, publisher);
            }
            else
            {
                publisher = this.publishers[eventName];
            }

            // Registering the same handler twice makes it run twice for each message.
            publisher.sendMessageHandler += eventHandler;
        }

        public bool hasListener(string eventName)
        {
            if (this.publishers.ContainsKey(eventName) && this.publishers[eventName] != null)
            {
                return true;
            }

            return false;
        }

        public void removeListener(string eventName, Publisher.SendMessageDelegate eventHandler)
        {
            if (this.publishers.ContainsKey(eventName))
            {
                Publisher publisher = this.publishers[eventName];
                publisher.sendMessageHandler -= eventHandler;

                // Dropping the empty publisher keeps hasListener in step: it returns false once
                // the last handler for a name is gone.
                if (!publisher.hasMessageHandler())
                {
                    this.publishers.Remove(eventName);
                }
            }
        }

    }
}
