public class SignatureInfo : sbx200ge
{
	protected internal int chainValidationDetails;

	protected internal int chainValidationResult;

	/// <summary>The signing time of the signature.</summary>
	protected internal System.DateTime signingTime;

	/// <summary>The description of the signature.</summary>
	protected internal string description;

	/// <summary>The error code.</summary>
	protected internal int errorCode;

	/// <summary>The error message.</summary>
	protected internal string errorMessage;

	/// <summary>The digest algorithm for the file.</summary>
	protected internal string fileDigestAlgorithm;

	/// <summary>The digest algorithm for the signature.</summary>
	protected internal string signatureDigestAlgorithm;

	/// <summary>The validity of the signature.</summary>
	protected internal int validity;

	/// <summary>The statement type of the signature.</summary>
	protected internal int statementType;

	/// <summary>The URL of the signature.</summary>
	protected internal string url;

	/// <summary>The time taken from a valid timestamp.</summary>
	protected internal System.DateTime timestampTime;

	protected internal string validationLog;

	/// <summary>
	/// Fills the signature details from a parsed signature. Chain results, the validation log and
	/// the timestamp time are set separately by the verifier.
	/// </summary>
	protected internal void a(SBAuthenticode.TElAuthenticodeSignature signature)
	{
		signingTime = SBUtils.__Global.DateTimeClone(signature.SigningTime);
		description = signature.Description;
		errorCode = signature.ErrorCode;
		errorMessage = signature.ErrorMessage;
		fileDigestAlgorithm = sbx200h2.d(SBAuthenticode.__Global.GetDigestAlgorithm(signature.FileDigestAlgorithm));
		signatureDigestAlgorithm = sbx200h2.d(signature.SignatureDigestAlgorithm);
		validity = sbx200ip.a(signature.Validity);
		statementType = (int) signature.StatementType;
		url = signature.URL;
		return;
	}
	/// <summary>
	/// Resets every field to its default: chain result 3, validity 1, and zero or empty for the
	/// rest.
	/// </summary>
	protected internal void b()
	{
		chainValidationDetails = 0;
		chainValidationResult = 3;
		validationLog = "";
		signingTime = sbx200hu.f();
		description = sbx200hu.h();
		errorCode = 0;
		errorMessage = sbx200hu.h();
		fileDigestAlgorithm = sbx200hu.h();
		signatureDigestAlgorithm = sbx200hu.h();
		validity = 1;
		statementType = 0;
		url = sbx200hu.h();
		timestampTime = sbx200hu.f();
		validationLog = sbx200hu.h();
	}

	/// <summary>Copies the state of another instance, or resets this one when none is given.</summary>
	public override void g(sbx200ge source)
	{
		SignatureInfo self = this;
		if (source == null)
		{
			self.b();
			return;
		}
		// A source of another type is passed to sbx200hu.c and is not copied from.
		if (!(source is SignatureInfo))
			sbx200hu.c();
		base.g(source);
		chainValidationDetails = (source as SignatureInfo).chainValidationDetails;
		chainValidationResult = (source as SignatureInfo).chainValidationResult;
		// Date values are copied with DateTimeClone, unlike the other fields, which are assigned
		// directly.
		signingTime = SBUtils.__Global.DateTimeClone((source as SignatureInfo).signingTime);
		description = (source as SignatureInfo).description;
		errorCode = (source as SignatureInfo).errorCode;
		errorMessage = (source as SignatureInfo).errorMessage;
		fileDigestAlgorithm = (source as SignatureInfo).fileDigestAlgorithm;
		signatureDigestAlgorithm = (source as SignatureInfo).signatureDigestAlgorithm;
		validity = (source as SignatureInfo).validity;
		statementType = (source as SignatureInfo).statementType;
		url = (source as SignatureInfo).url;
		timestampTime = SBUtils.__Global.DateTimeClone((source as SignatureInfo).timestampTime);
		validationLog = (source as SignatureInfo).validationLog;
	}

	/// <summary>Creates a new instance of the class.</summary>
	public override sbx200ge f()
	{
		sbx200ge result = new SignatureInfo();
		return result;
	}
	public SignatureInfo() : base()
	{
		SignatureInfo self = this;
		self.b();
	}
	public override void a9()
	{
		base.a9();
	}

	public int c()
	{
		int value = chainValidationDetails;
		return value;
	}

	public int d()
	{
		int value = chainValidationResult;
		return value;
	}

	/// <summary>The signing time of the signature.</summary>
	public string e()
	{
		string value = sbx200hu.b(signingTime);
		return value;
	}

	/// <summary>The description of the signature.</summary>
	public string g()
	{
		string value = description;
		return value;
	}

	/// <summary>The error code.</summary>
	public int i()
	{
		int value = errorCode;
		return value;
	}

	/// <summary>The error message.</summary>
	public string m()
	{
		string value = errorMessage;
		return value;
	}

	/// <summary>The digest algorithm for the file.</summary>
	public string n()
	{
		string value = fileDigestAlgorithm;
		return value;
	}

	/// <summary>The digest algorithm for the signature.</summary>
	public string o()
	{
		string value = signatureDigestAlgorithm;
		return value;
	}

	/// <summary>The validity of the signature.</summary>
	public int p()
	{
		int value = validity;
		return value;
	}

	/// <summary>The statement type of the signature.</summary>
	public int q()
	{
		int value = statementType;
		return value;
	}

	/// <summary>The URL of the signature.</summary>
	public string r()
	{
		string value = url;
		return value;
	}

	/// <summary>The time taken from a valid timestamp.</summary>
	public string s()
	{
		string value = sbx200hu.b(timestampTime);
		return value;
	}

	public string t()
	{
		string value = validationLog;
		return value;
	}
}
