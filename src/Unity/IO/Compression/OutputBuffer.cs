namespace Unity.IO.Compression
{
    /// <summary>
    /// Writes bits, low bits first as deflate packs them, and whole bytes into the caller's array.
    /// </summary>
    internal class OutputBuffer
    {
        private byte[] byteBuffer;
        private int pos;
        private uint bitBuf;
        private int bitCount;

        public OutputBuffer(byte[] output)
        {
            byteBuffer = output;
        }

        public int BytesWritten { get { return pos; } }

        public int FreeBytes { get { return byteBuffer.Length - pos; } }

        // Bits written and not yet flushed to the array.
        public int BitsInBuffer { get { return bitCount; } }

        public void WriteBits(int count, uint bits)
        {
            bitBuf |= bits << bitCount;
            bitCount += count;
            while (bitCount >= 8)
            {
                byteBuffer[pos++] = (byte)bitBuf;
                bitBuf >>= 8;
                bitCount -= 8;
            }
        }

        // Pads the pending bits with zeros to a whole byte and writes it.
        public void FlushBits()
        {
            if (bitCount > 0)
            {
                byteBuffer[pos++] = (byte)bitBuf;
            }
            bitBuf = 0;
            bitCount = 0;
        }

        public void WriteUInt16(ushort value)
        {
            byteBuffer[pos++] = (byte)value;
            byteBuffer[pos++] = (byte)(value >> 8);
        }

        public void WriteBytes(byte[] byteArray, int offset, int count)
        {
            System.Array.Copy(byteArray, offset, byteBuffer, pos, count);
            pos += count;
        }
    }
}
