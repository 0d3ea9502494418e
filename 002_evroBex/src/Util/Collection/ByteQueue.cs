/*
 * A circular byte buffer that grows when needed. Data sits in _data from _front, the next byte to
 * read, up to _tail, the next slot to write; front equal to tail means empty, so FreeSize keeps
 * one slot in reserve. Enqueue writes at the tail and resizes first if space is short, Dequeue
 * copies out from the front and advances it, and Peek reads without moving either index. Most
 * members take lockQueue, which C# locks allow to be re-entered, so nested calls such as FreeSize
 * inside Enqueue do not block.
 */
using System;

using evroBex.Util.Diagnotics;

namespace evroBex.Util.Collection
{
    public class ByteQueue
    {
        static private readonly string TAG = "ByteQueue";

        /// <summary>
        /// Starting capacity of 10 KiB; Resize then grows the array in whole multiples of its
        /// current length.
        /// </summary>
        private const int DEFAULT_QUEUE_SIZE = 10 * 1024;

        private byte[] _data = new byte[DEFAULT_QUEUE_SIZE];

        private readonly object lockQueue = new object();

        private int _front;

        private int _tail;

		public int QueueSize()
        {
            lock (lockQueue)
            {
                return _data.Length;
            }
        }

        /// <summary>
        /// Maps an absolute position onto the array. For example, 10300 becomes 60 at the default
        /// length of 10240.
        /// </summary>
        public int GetPos(int pos)
        {
            lock (lockQueue)
            {
                return pos % _data.Length;
            }
        }

        public int GetFront()
        {
            lock (lockQueue)
            {
                return _front;
            }
        }

        public void SetFront(int front)
        {
            lock (lockQueue)
            {
                // The setters wrap the value by the current length, so a caller can pass an index
                // that has run past the end.
                _front = front % _data.Length;
            }
        }

        public int GetTail()
        {
            lock (lockQueue)
            {
                return _tail;
            }
        }

        public void SetTail(int tail)
        {
            lock (lockQueue)
            {
                _tail = tail % _data.Length;
            }
        }

        public int GetSize()
        {
            return GetSize(_front, _tail);
        }

        public int GetSize(int position)
        {
            return GetSize(position, _tail);
        }

        /// <summary>
        /// Counts bytes from start up to end, wrapping past the array end. With length 10240, start
        /// 10200 and end 60 give 10240 + 60 - 10200 = 100.
        /// </summary>
        public int GetSize(int start, int end)
        {
            lock (lockQueue)
            {
                return start <= end ? end - start : _data.Length + end - start;
            }
        }

        /// <summary>
        /// One byte less than the unused space, so filling the queue never lets tail catch up with
        /// front and make it look empty.
        /// </summary>
        private int FreeSize()
        {
            return _data.Length - GetSize() - 1;
        }

        public void Clear()
        {
            lock (lockQueue)
            {
                _front = 0;
                _tail = 0;
            }
        }

        /// <summary>
        /// Add data to queue from tail
        /// </summary>
        /// <param name="data">Input data</param>
        /// <returns>Return queue size</returns>
        public int Enqueue(byte[] data)
        {
            return Enqueue(data, 0, data.Length);
        }

        /// <summary>
        /// Add data to queue from tail
        /// </summary>
        /// <param name="data">Input data</param>
        /// <param name="length">Data size</param>
        /// <returns>Return queue size</returns>
        public int Enqueue(byte[] data, int length)
        {
            return Enqueue(data, 0, length);
        }

        /// <summary>
        /// Add data to queue from tail
        /// </summary>
        /// <param name="data">Input data</param>
        /// <param name="offset">Data start offset</param>
        /// <param name="length">Data size</param>
        /// <returns>Return queue size</returns>
        public int Enqueue(byte[] data, int offset, int length)
        {
            lock (lockQueue)
            {
                try
                {
                    // Grows before writing so the copies below stay inside the array. Resize also
                    // relocates the wrapped front part, keeping the queued bytes in order.
                    if (FreeSize() < length)
                    {
                        Resize(length);
                    }

                    // In the wrapped layout the free gap lies between tail and front, so the new
                    // bytes fit without splitting.
                    if (_front > _tail)
                    {
                        Array.Copy(data, offset, _data, _tail, length);
                    }
                    else
                    {
                        // Splits a write that reaches the array end. With length 10240, tail 10200
                        // and 100 bytes, 40 bytes go at the end and 60 at the start, leaving tail
                        // at 60.
                        if (_tail + length >= _data.Length)
                        {
                            int seg = _data.Length - _tail;

                            Array.Copy(data, offset, _data, _tail, seg);

                            Array.Copy(data, offset + seg, _data, 0, length - seg);
                        }
                        else
                        {
                            Array.Copy(data, offset, _data, _tail, length);
                        }
                    }

                    _tail = (_tail + length) % _data.Length;

                    // Returns the number of bytes now queued, not the number just written.
                    if (_front <= _tail)
                    {
                        return _tail - _front;
                    }
                    else
                    {
                        return _data.Length + _tail - _front;
                    }
                }
                catch (Exception e)
                {
                    // Logs the arguments, indexes and size, then rethrows to the caller.
                    uniLogger.E(TAG, string.Format("enqueue({0}, {1}) enqueue data [{2}, {3}, {4}] exception ({5})", offset, length, _front, _tail, GetSize(), e.Message));
                    throw e;
                }
            }
        }

        /// <summary>
        /// Get data from queue front and remove it from queue.
        /// The data length is maxLength or is the same as size.
        /// </summary>
        /// <param name="data">Output data</param>
        /// <returns>Return data size</returns>
        public int Dequeue(byte[] data)
        {
            return Dequeue(data, 0, data.Length);
        }

        /// <summary>
        /// Get data from queue front and remove it from queue.
        /// The data length is maxLength or is the same as size
        /// </summary>
        /// <param name="data">Output data</param>
        /// <param name="length">Max data size</param>
        /// <returns>Return data size</returns>
        public int Dequeue(byte[] data, int length)
        {
            return Dequeue(data, 0, length);
        }

        /// <summary>
        /// Get data from queue front and remove it from queue.
        /// The data length is maxLength or is the same as size
        /// </summary>
        /// <param name="data">Output data</param>
        /// <param name="offset">Output data start offset</param>
        /// <param name="length">Max data size</param>
        /// <returns>Return data size</returns>
        public int Dequeue(byte[] data, int offset, int length)
        {
            lock (lockQueue)
            {
                int outSize = 0;

                // An empty queue returns 0 and leaves the output array untouched.
                if (_front != _tail)
                {
                    // Copies at most the bytes queued, so asking for more gives a short read; the
                    // return value tells how many bytes were copied.
                    outSize = System.Math.Min(GetSize(), length);

                    try
                    {
                        if (_front < _tail)
                        {
                            Array.Copy(_data, _front, data, offset, outSize);
                        }
                        else
                        {
                            // Handles wrapped contents. With front 10200 and tail 60 at length
                            // 10240, reading 100 bytes copies 40 from the end and 60 from the
                            // start, leaving front at 60.
                            if (_front + outSize > _data.Length)
                            {
                                int seg = _data.Length - _front;

                                Array.Copy(_data, _front, data, offset, seg);

                                Array.Copy(_data, 0, data, offset + seg, outSize - seg);
                            }
                            else
                            {
                                Array.Copy(_data, _front, data, offset, outSize);
                            }
                        }

                        _front = (_front + outSize) % _data.Length;
                    }
                    catch (Exception e)
                    {
                        uniLogger.E(TAG, string.Format("dequeue({0}, {1}) dequeue data [{2}, {3}, {4}] exception ({5})", offset, length, _front, _tail, GetSize(), e.Message));
                        throw e;
                    }
                }

                return outSize;
            }
        }

        /// <summary>
        /// Returns the byte at the front without removing it. On an empty queue this is whatever
        /// byte that slot holds.
        /// </summary>
        public byte Peek()
        {
            return Peek(_front);
        }

        public byte Peek(int position)
        {
            lock (lockQueue)
            {
                return _data[position % _data.Length];
            }
        }

		/// <summary>
		/// Copies the bytes from start up to end without moving front or tail, trimmed to the
		/// queued count. An empty queue, or a start equal to end after wrapping, returns null.
		/// </summary>
		public byte[] Peek(int start, int end)
        {
            lock (lockQueue)
            {
                byte[] data = null;

                if (_front != _tail)
                {
                    int dataStart = start % _data.Length;
                    int dataEnd = end % _data.Length;

                    int dataSize = GetSize();
                    int queueSize = GetSize(dataStart, dataEnd);

                    if (dataStart < dataEnd)
                    {
                        if (dataSize > queueSize)
                        {
                            dataSize = queueSize;
                        }

                        try
                        {
                            data = new byte[dataSize];
                            Array.Copy(_data, dataStart, data, 0, dataSize);
                        }
                        catch (Exception e)
                        {
                            uniLogger.E(TAG, string.Format("peek({0}, {1}) peek data [{2}, {3}, {4}] exception ({5})", dataStart, dataEnd, _front, _tail, GetSize(), e.Message));
                            data = null;
                        }
                    }

                    // This span crosses the array end, so the copy may come in two pieces, as in
                    // Dequeue.
                    if (dataStart > dataEnd)
                    {
                        if (dataSize > queueSize)
                        {
                            dataSize = queueSize;
                        }

                        data = new byte[dataSize];
                        if (dataStart + dataSize > _data.Length)
                        {
                            int seg = _data.Length - dataStart;

                            Array.Copy(_data, dataStart, data, 0, seg);

                            Array.Copy(_data, 0, data, seg, dataSize - seg);
                        }
                        else
                        {
                            Array.Copy(_data, dataStart, data, 0, dataSize);
                        }
                    }
                }
                return data;
            }
        }

        /// <summary>
        /// Grows by a multiple of the current length large enough for size. With length 10240, an
        /// empty queue and size 20000, free is 10239 and 20000 / 10239 = 1, so blocks = 2 × 10240
        /// and the new array holds 30720 bytes.
        /// </summary>
        private void Resize(int size)
        {
            int free = FreeSize();
            int blocks = ((free > 0 ? size / free : size / _data.Length) + 1) * _data.Length;

            byte[] data = new byte[_data.Length + blocks];

            if (_front < _tail)
            {
                // Contiguous contents keep the same indexes in the larger array.
                Array.Copy(_data, _front, data, _front, _tail - _front);
            }
            else if (_front > _tail)
            {
                // For wrapped contents, the part before tail stays at 0 and the part from front
                // moves to the new end. Front therefore shifts by blocks while tail stays where it
                // is.
                Array.Copy(_data, 0, data, 0, _tail);
                Array.Copy(_data, _front, data, _front + blocks, _data.Length - _front);

                _front += blocks;
            }

            _data = data;
        }
    }
}
