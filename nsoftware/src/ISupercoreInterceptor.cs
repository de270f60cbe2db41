/// <summary>
/// One callback that receives an operation number, an identifier and any object.
/// </summary>
public interface ISupercoreInterceptor
{
    void FireSupercoreIntercept(int OpId, string Id, object Obj);
}
