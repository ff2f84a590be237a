/*
 * Holds the handlers for one message name as a multicast event; send calls them in the order they
 * were added and does nothing when none remain.
 */
using UnityEngine;


namespace GameFramework
{
    public class Publisher
    {
        public delegate void SendMessageDelegate(Message message);
        public event SendMessageDelegate sendMessageHandler;


        public Publisher()
        {
        }

        public void send(Message message)
        {
            if (sendMessageHandler != null)
            {
				sendMessageHandler(message);
            }
        }

        internal bool hasMessageHandler()
        {
            if (sendMessageHandler == null)
                return false;
            else
                return true;
        }
    }
}
