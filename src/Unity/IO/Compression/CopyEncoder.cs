namespace Unity.IO.Compression
{
    /// <summary>
    /// Writes stored, uncompressed deflate blocks: a 3-bit header, LEN and NLEN, then raw bytes.
    /// </summary>
    internal class CopyEncoder
    {
        // Maximum number of bytes to copy (per RFC)
        private const int MaxUncompressedBlockSize = 65536;
        // 3 bytes for block header and 2 for length (recommended by RFC)
        private const int PaddingSize = 5;

        public CopyEncoder()
        {
        }


        public void GetBlock(DeflateInput input, OutputBuffer output, bool isFinal)
        {
            int bytesToCopy = 0;

            // Try to fill up the output
            // We need 5 bytes for header info (to be safe)
            if (input != null)
            {
                // Leaves room for the 5 header bytes and any pending bits, e.g. 100 free bytes, 0
                // pending give at most 95.
                bytesToCopy = System.Math.Min(input.Count, output.FreeBytes - PaddingSize - output.BitsInBuffer);
                // Caps each block at 65531 bytes so it fits the 16-bit length field.
                if (bytesToCopy > MaxUncompressedBlockSize - PaddingSize)
                {
                    bytesToCopy = MaxUncompressedBlockSize - PaddingSize;
                }
            }

            if (isFinal)
            {
                // BFINAL bit set with type 00 for stored; 0x0 marks a non-final stored block.
                output.WriteBits(3, 0x1);
            }
            else
            {
                output.WriteBits(3, 0x0);
            }
            // Stored data must start on a byte boundary, so bits flush before the lengths.
            output.FlushBits();

            // Write the length bytes
            WriteLenNLen((ushort)bytesToCopy, output);

            // Copy bytes into output
            if ((input != null) && (bytesToCopy > 0))
            {
                output.WriteBytes(input.Buffer, input.StartIndex, bytesToCopy);
                // Marks bytes as consumed so the next block continues after them.
                input.ConsumeBytes(bytesToCopy);
            }
        }


        // Write the 2 bytes LEN and NLEN into the output
        private void WriteLenNLen(ushort len, OutputBuffer output)
        {
            output.WriteUInt16(len);
            // NLEN is the one's complement of LEN, e.g. 5 gives 65530.
            output.WriteUInt16((ushort)~len);
        }
    }
}
