/*
 * Checks the message service's two delivery paths. A synchronous send reaches registered listeners
 * at once. An asynchronous send waits in a queue until update delivers it. A message with no
 * registered listener reaches no one and changes nothing.
 */
using System.Collections.Generic;
using GameFramework;
using Xunit;

public class MessageServiceTests
{
    [Fact]
    public void SynchronousMessagesArriveAtOnceAndQueuedOnesOnUpdate()
    {
        MessageService service = new MessageService();
        List<string> heard = new List<string>();
        // The listener records the sender, so "ping:1" shows that the sender value given to the
        // Message constructor reached the callback.
        service.registerListener("ping", m => heard.Add("ping:" + m.sender));
        service.registerListener("pong", m => heard.Add("pong"));

        service.sendSynMessage(new Message("ping", 1));
        Assert.Equal(new[] { "ping:1" }, heard);

        service.sendAsynMessage(new Message("pong", null));
        service.sendAsynMessage(new Message("ping", 2));
        Assert.True(service.hasAsynMessage("pong"));
        Assert.Equal(1, heard.Count);

        // One update delivers both queued messages in the order they were sent, after the earlier
        // synchronous ping, and then hasAsynMessage no longer finds "pong".
        service.update();
        Assert.Equal(new[] { "ping:1", "pong", "ping:2" }, heard);
        Assert.False(service.hasAsynMessage("pong"));

        // No listener is registered for "nobody", so the count stays at the three messages heard
        // before.
        service.sendSynMessage(new Message("nobody", null));
        Assert.Equal(3, heard.Count);
    }
}
