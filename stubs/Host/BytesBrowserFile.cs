// Stand-in for a file the user picked in the browser: its bytes in memory. Opening it with a limit below
// its size throws, as the browser's file stream does.
using Microsoft.AspNetCore.Components.Forms;

namespace Stubs.Host
{
    public class BytesBrowserFile : IBrowserFile
    {
        private readonly byte[] _bytes;

        public BytesBrowserFile(string name, byte[] bytes, string contentType = "application/octet-stream")
        {
            Name = name;
            _bytes = bytes;
            ContentType = contentType;
        }

        public string Name { get; }
        public DateTimeOffset LastModified { get; } = DateTimeOffset.UtcNow;
        public long Size => _bytes.Length;
        public string ContentType { get; }

        public Stream OpenReadStream(long maxAllowedSize = 512000, CancellationToken cancellationToken = default)
        {
            if (Size > maxAllowedSize)
            {
                throw new IOException($"Supplied file with size {Size} bytes exceeds the maximum of {maxAllowedSize} bytes.");
            }
            return new MemoryStream(_bytes, false);
        }
    }
}
