namespace Unity.IO.Compression
{
    /// <summary>
    /// The bytes still to be compressed: Count bytes of Buffer from StartIndex.
    /// </summary>
    internal class DeflateInput
    {
        public byte[] Buffer { get; set; }
        public int StartIndex { get; set; }
        public int Count { get; set; }

        // Moves past bytes that have been written out.
        public void ConsumeBytes(int n)
        {
            StartIndex += n;
            Count -= n;
        }
    }
}
