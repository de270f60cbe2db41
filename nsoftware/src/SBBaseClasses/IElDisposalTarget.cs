/*
 * Disposal contracts; the extended interface declares Destroy again and adds DestroyUnmanaged.
 */
namespace SBBaseClasses
{
    public interface IElDisposalTarget
    {
        void Destroy();
    }

    public interface IElDisposalTargetEx : IElDisposalTarget
    {
        void Destroy();
        void DestroyUnmanaged();
    }

}
