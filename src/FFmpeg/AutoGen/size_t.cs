#pragma warning disable 1591

namespace FFmpeg.AutoGen
{
    /// <summary>
    /// Wraps a 32-bit unsigned value for a size_t parameter.
    /// </summary>
    public struct size_t
    {
        public uint value;
    };
}
