/*
 * Tar compression methods: none (0, the default), GZip (1) or BZip2 (2).
 */
namespace SBArcTar
{
    public enum TSBTarCompressMethod
    {
       	cmNone = 0,
       	cmGZip = 1,
       	cmBZip2 = 2,
    }
}
