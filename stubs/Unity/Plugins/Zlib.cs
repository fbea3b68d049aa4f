// Stand-in for ComponentAce zlib (ComponentAce.Compression.Libs.zlib): ZOutputStream in its
// inflating form, handing on to System.IO.Compression.ZLibStream. Compressed bytes written to it
// come out inflated in the stream it wraps.
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
    /// <summary>
    /// Corrupt input is dropped silently by this stub, whereas ComponentAce's ZOutputStream throws
    /// a ZStreamException when inflating fails.
    /// </summary>
    public class ZOutputStream : Stream
    {
        private readonly Stream _out;
        private readonly MemoryStream _compressed = new MemoryStream();
        private long _emitted;

        public ZOutputStream(Stream output) => _out = output;

        public override void Write(byte[] buffer, int offset, int count)
        {
            _compressed.Write(buffer, offset, count);
            var inflated = new MemoryStream();
            try
            {
                using var z = new ZLibStream(new MemoryStream(_compressed.ToArray()), CompressionMode.Decompress);
                z.CopyTo(inflated);
            }
            catch (InvalidDataException) { }
            catch (EndOfStreamException) { }
            var bytes = inflated.ToArray();
            if (bytes.Length > _emitted)
            {
                _out.Write(bytes, (int)_emitted, bytes.Length - (int)_emitted);
                _emitted = bytes.Length;
            }
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => _emitted;
        public override long Position { get => _emitted; set => throw new System.NotSupportedException(); }
        public override void Flush() => _out.Flush();
        public override int Read(byte[] buffer, int offset, int count) => throw new System.NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new System.NotSupportedException();
        public override void SetLength(long value) => throw new System.NotSupportedException();
    }
}
