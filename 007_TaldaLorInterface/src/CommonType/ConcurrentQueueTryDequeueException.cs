/*
 * Exception with a fixed message, for when a dequeue finds the concurrent queue empty.
 */
using System;
namespace TaldaLor.Interface.CommonType
{
    public class ConcurrentQueueTryDequeueException : Exception
    {
        public ConcurrentQueueTryDequeueException() : base("Could not dequeue, ConcurrentQueu is empty.") { }
    }
}
