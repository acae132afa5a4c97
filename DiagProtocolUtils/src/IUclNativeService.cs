/*
 * Declares native calls over unmanaged buffers: init, a version string pointer, and compress and
 * decompress that return an int and take the destination length by ref.
 */
using System;
namespace DiagProtocolUtils
{
    public interface IUclNativeService
    {
        int Ucl_init();
        IntPtr Ucl_version_string();
        int Ucl_nrv2db_decompress_8(IntPtr src, uint src_len, IntPtr dst, ref uint dst_len, IntPtr wrkmem);
        int Ucl_nrv2db_99_compress(IntPtr src, uint src_len, IntPtr dst, ref uint dst_len, IntPtr cb, int level, IntPtr conf, IntPtr result);
    }
}
