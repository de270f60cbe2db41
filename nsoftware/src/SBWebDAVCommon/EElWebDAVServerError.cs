/*
 * Two exception constructors that pass either a message alone, or two error codes and a message,
 * on to EElWebDAVError.
 */
namespace SBWebDAVCommon
{
public class EElWebDAVServerError : EElWebDAVError {
	public EElWebDAVServerError(string AMessage ) : base(AMessage) {
	}

	public EElWebDAVServerError(int AErrorCode, int ASupplErrorCode, string AMessage ) : base(AErrorCode, ASupplErrorCode, AMessage) {
	}
}
}
