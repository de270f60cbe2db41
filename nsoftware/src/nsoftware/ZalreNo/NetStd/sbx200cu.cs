/*
 * Signs input data with either a plain RSA PKCS#1 signature or a PKCS#7 message built by an
 * SBMessages.TElMessageSigner. Input can come from a file path, a caller stream or a byte array,
 * and output can go to a file, a caller stream or the atd buffer. The public Sign, SignAsyncBegin
 * and SignAsyncEnd entry points first check the input and output settings, then call a worker.
 * Each worker opens the streams, calls a(bool) to load certificates, attributes and the timestamp
 * client into the signer, and runs the signing call. The asynchronous pair splits signing in two:
 * the begin step returns the signer's state as XML text, and the end step loads such text to
 * finish. HTTPS certificate callbacks registered on asn in e() collect server certificates, log
 * chain validation and let the owner accept or reject the server.
 */
using System;

namespace nsoftware.ZalreNo.NetStd {

/// <summary>
/// Several fields come in pairs: one owned object and an alias that the rest of the code checks.
/// Setters copy into the owned object and point the alias at it, or set the alias to null to mean
/// not set.
/// </summary>
[sbx200hn("MessageSigner", 277, "")]
public class sbx200cu : sbx200hz {
  /// <summary>
  /// Values of ast; a7() dispatches on all three, while a8() accepts only the last two.
  /// </summary>
  private const int SignatureTypePKCS1 = 1;
  private const int SignatureTypePKCS7 = 2;
  private const int SignatureTypePKCS7Detached = 3;

  /// <summary>
  /// Set only when the constructor's owner is an sbx200ct; it is used to raise FireTLSCertValidate,
  /// and the TLS callbacks skip that event while it is null.
  /// </summary>
  protected sbx200ct asj;
  protected SBMessages.TElMessageSigner ask;
  /// <summary>
  /// Rebuilt by a(bool) before each PKCS#7 or async run and cleared again in those workers' finally
  /// blocks, so signing certificates are not kept between runs.
  /// </summary>
  protected SBCustomCertStorage.TElMemoryCertStorage asl;
  protected SBHTTPTSPClient.TElHTTPTSPClient asm;
  protected SBHTTPSClient.TElHTTPSClient asn;
  /// <summary>
  /// Timestamp server URL; the default empty string leaves the signer without a TSP client.
  /// </summary>
  protected string aso;
  protected sbx200au asp;
  protected sbx200au asq; // alias of asp
  protected sbx200au asr;
  protected sbx200au ass; // alias of asr
  /// <summary>
  /// Signature type, one of the three constants above; the constructor sets SignatureTypePKCS7.
  /// </summary>
  protected int ast;
  protected sbx200v asu;
  protected sbx200v asv; // alias of asu
  protected sbx200t asw;
  protected sbx200t asx; // alias of asw
  /// <summary>
  /// Input and output file paths; a non-empty path takes priority over the matching stream or byte
  /// array in every worker, and asy is checked with File.Exists before signing.
  /// </summary>
  protected string asy;
  protected string asz;
  /// <summary>
  /// Caller streams; the workers read or write them but dispose only the streams they open
  /// themselves.
  /// </summary>
  protected System.IO.Stream ata;
  protected System.IO.Stream atb;
  /// <summary>
  /// Input bytes, used only when asy is empty and ata is null.
  /// </summary>
  protected byte[] atc;
  
  /// <summary>
  /// Result bytes, filled only when neither asz nor atb is set; each worker resets this before
  /// signing.
  /// </summary>
  protected byte[] atd;
  /// <summary>
  /// TempPath value, only stored and returned here.
  /// </summary>
  protected string ate;
  protected sbx200aa atf;
  protected sbx200ad atg;
  protected sbx200ae y;
  protected sbx200af z;
  protected sbx200h8 ath;
  /// <summary>
  /// Client certificates; once a server is accepted, the TLS callbacks copy ac into ae and attach
  /// ae to the HTTPS client.
  /// </summary>
  protected sbx200t ati;
  protected sbx200t ac; // alias of ati
  /// <summary>
  /// Server certificates seen during TLS validation; cleared at the start of each a(bool) and
  /// exposed through t().
  /// </summary>
  protected sbx200t atj;
  protected SBCustomCertStorage.TElMemoryCertStorage ae;
  protected sbx200bi af;
  
  /// <summary>
  /// PKCS#1 worker: signs the raw input with the RSA key of the signing certificate through
  /// SignDetached. It does not call a(bool), so extra certificates, attributes and timestamping
  /// play no part in this path.
  /// </summary>
  protected void b() {
    if (asv == null)
      sbx200hu.b(1048578, "No signing certificate is provided");

    // Only the certificate's key material is used, and a non-RSA key is rejected before any stream
    // is opened.
    SBX509.TElX509Certificate certificate = asv.bj();
    if (!(certificate.KeyMaterial is SBPublicKeyCrypto.TElRSAKeyMaterial))
      sbx200hu.b(1048578, "PKCS#1 signature requires an RSA certificate");

    System.IO.Stream input;
    bool ownsInput;
    // Input priority is file path, then ata, then atc. For example, with asy empty, ata null and a
    // 10-byte atc, a stream is opened over those 10 bytes, and this method owns and disposes it.
    if (!sbx200hu.u(asy)) {
      input = sbx200hu.n(asy);
      ownsInput = true;
    }
    else if (ata == null) {
      // from memory
      input = sbx200h1.a(atc);
      ownsInput = true;
    }
    else {
      input = ata;
      ownsInput = false;
    }

    try {
      // Reset first, so that a run writing to a file or a caller stream leaves no earlier result
      // readable through ao().
      atd = sbx200hu.g();

      af.at();

      System.IO.Stream output;
      bool ownsOutput;
      if (!sbx200hu.u(asz)) {
        output = sbx200hu.m(asz);
        ownsOutput = true;
      }
      else if (atb == null) {
        output = new System.IO.MemoryStream();
        ownsOutput = true;
      }
      else {
        output = atb;
        ownsOutput = false;
      }

      try
      {
        // A new RSA object is built on each call, so it takes the signer's current HashAlgorithm;
        // InputIsHash false makes it hash the input itself.
        SBPublicKeyCrypto.TElRSAPublicKeyCrypto crypto = new SBPublicKeyCrypto.TElRSAPublicKeyCrypto();
        try
        {
          crypto.KeyMaterial = certificate.KeyMaterial;
          crypto.HashAlgorithm = ask.HashAlgorithm;
          crypto.InputIsHash = false;
          // The crypto object goes to the base hook a(0, name, object) only after every property
          // is set, so the hook sees the final configuration.
          a(0, "MessageSigner.BeforeSign.RSAPublicKeyCrypto", crypto);
          crypto.SignDetached(input, output, 0);
        }
        finally {
          object iDisposable = crypto;
          sbx200hu.a(ref iDisposable);
          crypto = (SBPublicKeyCrypto.TElRSAPublicKeyCrypto) iDisposable;
        }
      }
      finally {
        // Runs in finally before the output is disposed, while the memory stream can still be
        // read; it also runs when signing failed.
        if (sbx200hu.u(asz) && (atb == null))
          atd = sbx200h1.a(output);

        if (ownsOutput) {
          object iDisposable = output;
          sbx200hu.a(ref iDisposable);
          output = (System.IO.Stream) iDisposable;
        }
      }
    }
    finally {
      // Only a stream opened here is disposed; a caller's stream stays open.
      if (ownsInput) {
        object iDisposable = input;
        sbx200hu.a(ref iDisposable);
        input = (System.IO.Stream) iDisposable;
      }
    }
  }

  /// <summary>
  /// Worker for SignatureTypePKCS7: a(false) requires a signing certificate with a private key,
  /// then Sign runs with true as its third argument.
  /// </summary>
  protected void c() {
    // Must come before Sign, since it loads the certificates, attributes and TSP client into ask.
    a(false);

    atd = sbx200hu.g();

    af.at();

    System.IO.Stream input;
    bool ownsInput;
    if (!sbx200hu.u(asy)) {
      // Same source priority as b(), but the file and the byte array are opened through sbx200h1
      // helpers.
      input = sbx200h1.d(asy);
      ownsInput = true;
    }
    else if (ata == null) {
      // from memory
      input = sbx200h1.b(atc);
      ownsInput = true;
    }
    else {
      input = ata;
      ownsInput = false;
    }

    try
    {
      System.IO.Stream output;
      bool ownsOutput;
      if (!sbx200hu.u(asz)) {
        output = sbx200h1.c(asz);
        ownsOutput = true;
      }
      else if (atb == null) {
        output = new System.IO.MemoryStream();
        ownsOutput = true;
      }
      else {
        output = atb;
        ownsOutput = false;
      }

      try {
        // The signer and both network clients reach the base hook after a(false) has configured
        // them, so a handler sees the final settings.
        a(0, "MessageSigner.BeforeSign.MessageSigner", ask);
        a(0, "MessageSigner.BeforeSign.HTTPSClient", asn);
        a(0, "MessageSigner.BeforeSign.TSPClient", asm);
        int error;
        // A non-zero result is reported with that same code rather than with 1048578.
        error = ask.Sign(input, output, true, 0);
        if (error != 0)
          sbx200hu.b(error, "Failed to sign the file");
      }
      finally {
        // Captured in finally before disposal, as in b(), so the in-memory result survives the
        // stream being released.
        if (sbx200hu.u(asz) && (atb == null))
          atd = sbx200h1.b(output);

        if (ownsOutput) {
          object iDisposable = output;
          sbx200hu.a(ref iDisposable);
          output = (System.IO.Stream) iDisposable;
        }
      }
    }
    finally {
      // The signing certificates are dropped from the shared storage whether or not signing
      // succeeded.
      asl.Clear();
      if (ownsInput) {
        object iDisposable = input;
        sbx200hu.a(ref iDisposable);
        input = (System.IO.Stream) iDisposable;
      }
    }
  }

  /// <summary>
  /// Worker for SignatureTypePKCS7Detached; it matches c() except that Sign gets false as its third
  /// argument.
  /// </summary>
  protected void d() {
    a(false);

    atd = sbx200hu.g();

    af.at();

    System.IO.Stream input;
    bool ownsInput;
    if (!sbx200hu.u(asy)) {
      input = sbx200h1.d(asy);
      ownsInput = true;
    }
    else if (ata == null) {
      // from memory
      input = sbx200h1.b(atc);
      ownsInput = true;
    }
    else {
      input = ata;
      ownsInput = false;
    }

    try {
      System.IO.Stream output;
      bool ownsOutput;
      if (!sbx200hu.u(asz)) {
        output = sbx200h1.c(asz);
        ownsOutput = true;
      }
      else if (atb == null) {
        output = new System.IO.MemoryStream();
        ownsOutput = true;
      }
      else {
        output = atb;
        ownsOutput = false;
      }

      try
      {
        a(0, "MessageSigner.BeforeSign.MessageSigner", ask);
        a(0, "MessageSigner.BeforeSign.HTTPSClient", asn);
        a(0, "MessageSigner.BeforeSign.TSPClient", asm);
        int error;
        error = ask.Sign(input, output, false, 0);
        if (error != 0)
          sbx200hu.b(error, "Failed to sign the file");
      }
      finally {
        if (sbx200hu.u(asz) && (atb == null))
          atd = sbx200h1.b(output);

        if (ownsOutput) {
          object iDisposable = output;
          sbx200hu.a(ref iDisposable);
          output = (System.IO.Stream) iDisposable;
        }
      }
    }
    finally {
      asl.Clear();
      if (ownsInput) {
        object iDisposable = input;
        sbx200hu.a(ref iDisposable);
        input = (System.IO.Stream) iDisposable;
      }
    }
  }

  /// <summary>
  /// Loads per-run settings into ask. Passing true skips the certificate and private-key checks, as
  /// both async paths do.
  /// </summary>
  protected void a(bool skipCertificateCheck) {
    if (!(skipCertificateCheck)) {
      if ((asv == null) || (asv.bj() == null)) 
        sbx200hu.b(1048578, "No signing certificate is provided");

      if (!asv.bj().PrivateKeyExists) 
        sbx200hu.b(1048581, "The certificate does not have an associated private key");
    }

    // atj is emptied at the start of each run, so t() holds only the server certificates seen
    // since then.
    atj.Clear();
    asl.Clear();
    if (asv != null)
      asl.Add(asv.bj(), true);

    int index;
    // asx is either null or the same object as asw, so counting asw counts asx. Setting the extra
    // certificates to null keeps asw's contents but skips this loop.
    if (asx != null) 
      for (index = 0; index <= (asw.get_Count() - 1); index++)
        asl.Add(asx.b(index).bj(), true);

    ask.CertStorage = asl;

    // Count is set first so that every index below exists. Each entry's OID comes from e(). Its
    // value is the raw g() bytes, or, when i() is non-zero, g() formatted with i() through
    // FormatAttributeValue. For example, two entries give Count 2, filled at indexes 0 and 1.
    if (asq != null) {
      ask.AuthenticatedAttributes.Count = asq.get_Count();
      for (index = 0; index <= (asq.get_Count() - 1); index++) {
        ask.AuthenticatedAttributes[index] = SBStrUtils.__Global.StrToOID(asq.a(index).e());
        byte[] value;
        if (asq.a(index).i() != 0)
          value = SBASN1Tree.__Global.FormatAttributeValue(asq.a(index).i(), asq.a(index).g());
        else
        value = asq.a(index).g();
        ask.AuthenticatedAttributes.get_Values(index).Add(value);
      }
    }

    // Same scheme as above for the unauthenticated attributes.
    if (ass != null) {
      ask.UnauthenticatedAttributes.Count = ass.get_Count();
      for (index = 0; index <= (ass.get_Count() - 1); index++) {
        ask.UnauthenticatedAttributes[index] = SBStrUtils.__Global.StrToOID(ass.a(index).e());
        byte[] value;
        if (ass.a(index).i() != 0)
          value = SBASN1Tree.__Global.FormatAttributeValue(ass.a(index).i(), ass.a(index).g());
        else
        value = ass.a(index).g();
        ask.UnauthenticatedAttributes.get_Values(index).Add(value);
      }
    }

    // Only a non-empty URL turns on timestamping. e() runs before the client is attached, so the
    // TSP client already has its HTTPS client, hash and URL.
    if (aso != "") {
      e();
      ask.TSPClient = asm;
    }
    else
      ask.TSPClient = null;

    ask.InputIsHash = false;
  }

  /// <summary>
  /// Reads the signer's hash when it is called. a(bool) calls it during each run, so a hash set
  /// earlier through h() reaches the timestamp request.
  /// </summary>
  protected void e() {
    // The HTTPS client is passed to sbx200i1.a together with the settings objects y, atg and z.
    sbx200i1.a(asn, y, atg, z);
    asm.HTTPClient = asn;
    asm.HashAlgorithm = ask.HashAlgorithm;
    asm.URL = aso;
    // Handlers are removed before being added on each call, so running e() repeatedly on the same
    // client keeps a single registration of each handler.
    asn.OnCertificateValidate -= new SBX509.TSBCertificateValidateEvent(this.a);
    asn.OnCertValidatorPrepared -= new SBSSLClient.TSBSSLCertValidatorPreparedEvent(this.a);
    asn.OnCertValidatorFinished -= new SBSSLClient.TSBSSLCertValidatorFinishedEvent(this.a);
    asn.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent(this.a);
    asn.OnCertValidatorPrepared += new SBSSLClient.TSBSSLCertValidatorPreparedEvent(this.a);
    asn.OnCertValidatorFinished += new SBSSLClient.TSBSSLCertValidatorFinishedEvent(this.a);
  }

  /// <summary>
  /// Starts remote signing: builds request parameters from atf, calls InitiateAsyncSign and returns
  /// the state as UTF-8 text, for a(string) to load later.
  /// </summary>
  protected string b(bool attached) {
    SBDC.TSBDCAsyncSignMethod method = default(SBDC.TSBDCAsyncSignMethod);
    byte[] buffer = null;
    string result = null;

    // Runs with true because this path needs no local private key; certificates and attributes are
    // still loaded.
    a(true);

    // atf.r() selects the remote method: 0 gives PKCS#1, 1 gives PKCS#7, and any other value is
    // reported as unsupported.
    switch (atf.r()) {
      case 1: {
        method = SBDC.TSBDCAsyncSignMethod.asmPKCS7;
        break;
      }

      case 0: {
        method = SBDC.TSBDCAsyncSignMethod.asmPKCS1;
        break;
      }

      default: {
        sbx200hu.b(1048578, "Unsupported async sign method");
        break;
      }
    }

    atd = sbx200hu.g();

    af.at();

    System.IO.Stream input;
    bool ownsInput;
    if (!sbx200hu.u(asy)) {
      input = sbx200h1.d(asy);
      ownsInput = true;
    }
    else if (ata == null) {
      // in memory
      input = sbx200h1.b(atc);
      ownsInput = true;
    }
    else {
      input = ata;
      ownsInput = false;
    }

    try
    {
      System.IO.Stream output;
      bool ownsOutput;
      if (!sbx200hu.u(asz)) {
        output = sbx200h1.c(asz);
        ownsOutput = true;
      }
      else if (atb == null) {
        output = new System.IO.MemoryStream();
        ownsOutput = true;
      }
      else {
        output = atb;
        ownsOutput = false;
      }

      SBDCSec.TElDCParameters parameters;
      SBDCSec.TElDCClientPSKRequestSignatureHandler handler;
      parameters = new SBDCSec.TElDCParameters();
      handler = new SBDCSec.TElDCClientPSKRequestSignatureHandler();
      try {
        // Requests are authenticated with a key ID and a secret from atf. The extra named
        // parameter is added only when atf.px is non-null and non-empty.
        handler.KeyID = atf.p();
        handler.KeySecret = atf.q();
        if ((atf.px?.Length ?? 0) > 0)
          parameters.Parameters.Add(SBStrUtils.__Global.StrToUTF8("neocps"), SBStrUtils.__Global.StrToUTF8(atf.px), 0);

        parameters.AsyncSignMethod = method;
        parameters.RequestedCertificates = SBDC.TSBDCRequestedCertificatesOption.rcoChain;
        parameters.SecurityParameters.SignatureHandler = handler;
        parameters.SecurityParameters.UseAuthenticatedRequests = true;
        parameters.SecurityParameters.HashAlgorithm = atf.pt;
        parameters.PublicKeyAlgorithm = atf.pu;
        SBDC.TElDCAsyncState state = null;
        try {
          a(0, "MessageSigner.BeforeSign.MessageSigner", ask);
          a(0, "MessageSigner.BeforeSign.HTTPSClient", asn);
          a(0, "MessageSigner.BeforeSign.TSPClient", asm);
          a(0, "MessageSigner.BeforeSign.DCParameters", parameters);
          int error;
          // attached comes from a8(): true for SignatureTypePKCS7, false for the detached type.
          // The state comes back by ref, and the finally block below disposes it.
          error = ask.InitiateAsyncSign(input, output, attached, parameters, SBStrUtils.__Global.StrToUTF8(atf.s()), ref state, 0);
          if (error != 0)
            sbx200hu.b(error, "Failed to sign the file");

          System.IO.MemoryStream stateStream;
          stateStream = new System.IO.MemoryStream();
          try {
            // The state is written as XML, rewound, and copied into a buffer sized to the stream.
            // For example, a 600-byte state gives a 600-byte buffer, one Read call, and 600
            // characters of text when it is all ASCII.
            state.SaveToStream(stateStream, SBDCXMLEnc.__Global.DCXMLEncoding());
            stateStream.Position = 0;
            buffer = sbx200hu.a(buffer, (int) stateStream.Length);
            int length;
            if (buffer != null)
              length = buffer.Length;
            else
            length = 0;
            stateStream.Read(buffer, 0, length);
            result = SBStrUtils.__Global.UTF8ToStr(buffer);
          }
          finally {
            object iDisposable = stateStream;
            sbx200hu.a(ref iDisposable);
            stateStream = (System.IO.MemoryStream) iDisposable;
          }
        }
        finally {
          object iDisposable = state;
          sbx200hu.a(ref iDisposable);
          state = (SBDC.TElDCAsyncState) iDisposable;
        }
      }
      finally {
        object iDisposable = parameters;
        sbx200hu.a(ref iDisposable);
        parameters = (SBDCSec.TElDCParameters) iDisposable;
        iDisposable = handler;
        sbx200hu.a(ref iDisposable);
        handler = (SBDCSec.TElDCClientPSKRequestSignatureHandler) iDisposable;
        // The parameters and handler are released first; the in-memory output is captured before
        // the output stream is disposed.
        if (sbx200hu.u(asz) && (atb == null))
          atd = sbx200h1.b(output);

        if (ownsOutput) {
          iDisposable = output;
          sbx200hu.a(ref iDisposable);
          output = (System.IO.Stream) iDisposable;
        }
      }
    }
    finally {
      asl.Clear();
      if (ownsInput) {
        object iDisposable = input;
        sbx200hu.a(ref iDisposable);
        input = (System.IO.Stream) iDisposable;
      }
    }

    return result;
  }

  /// <summary>
  /// Finishes a run started by b(bool): loads the state text, then calls CompleteAsyncSign with the
  /// input and output chosen from the current settings.
  /// </summary>
  protected void a(string asyncResponse) {
    a(true);

    atd = sbx200hu.g();

    af.at();

    System.IO.Stream input;
    bool ownsInput;
    if (!sbx200hu.u(asy)) {
      input = sbx200h1.d(asy);
      ownsInput = true;
    }
    else if (ata == null) {
      // in memory
      input = sbx200h1.b(atc);
      ownsInput = true;
    }
    else {
      input = ata;
      ownsInput = false;
    }

    try
    {
      System.IO.Stream output;
      bool ownsOutput;
      if (!sbx200hu.u(asz)) {
        output = sbx200h1.c(asz);
        ownsOutput = true;
      }
      else if (atb == null) {
        output = new System.IO.MemoryStream();
        ownsOutput = true;
      }
      else {
        output = atb;
        ownsOutput = false;
      }

      try {
        SBDC.TElDCAsyncState state;
        state = new SBDC.TElDCAsyncState();
        try {
          System.IO.MemoryStream stateStream;
          stateStream = new System.IO.MemoryStream();
          try {
            byte[] data;
            // Null or empty text gives length 0, so the state is loaded from an empty stream.
            data = SBStrUtils.__Global.StrToUTF8(asyncResponse);
            int length;
            if (data != null)
              length = data.Length;
            else
            length = 0;
            stateStream.Write(data, 0, length);
            stateStream.Position = 0;
            state.LoadFromStream(stateStream, SBDCXMLEnc.__Global.DCXMLEncoding());
          }
          finally {
            object iDisposable = stateStream;
            sbx200hu.a(ref iDisposable);
            stateStream = (System.IO.MemoryStream) iDisposable;
          }

          a(0, "MessageSigner.BeforeSign.MessageSigner", ask);
          a(0, "MessageSigner.BeforeSign.HTTPSClient", asn);
          a(0, "MessageSigner.BeforeSign.TSPClient", asm);
          int error;
          // The signer and clients pass through the same base hooks as in the other workers before
          // the call.
          error = ask.CompleteAsyncSign(input, output, state, 0);
          if (error != 0)
            sbx200hu.b(error, "Failed to sign the file");
        }
        finally {
          object iDisposable = state;
          sbx200hu.a(ref iDisposable);
          state = (SBDC.TElDCAsyncState) iDisposable;
        }
      }
      finally {
        if (sbx200hu.u(asz) && (atb == null))
          atd = sbx200h1.b(output);

        if (ownsOutput) {
          object iDisposable = output;
          sbx200hu.a(ref iDisposable);
          output = (System.IO.Stream) iDisposable;
        }
      }
    }
    finally {
      asl.Clear();
      if (ownsInput) {
        object iDisposable = input;
        sbx200hu.a(ref iDisposable);
        input = (System.IO.Stream) iDisposable;
      }
    }
  }

  /// <summary>
  /// Certificate-validate handler on asn. Senders that are not TElCustomSimpleSSLClient are
  /// ignored, and their validity is left as it was.
  /// </summary>
  protected void a(object sender, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason) {
    if (!(sender is SBSimpleSSL.TElCustomSimpleSSLClient)) 
      return;

    SBSimpleSSL.TElCustomSimpleSSLClient client;
    client = sender as SBSimpleSSL.TElCustomSimpleSSLClient;
    af.afp = client.ConnectionInfo.ClientAuthRequested;
    // Only a certificate with no chain, or one equal to chain index 0, is judged here; any other
    // chain member is marked cvOk.
    if ((certificate.Chain == null) || certificate.Chain[0].Equals(certificate)) {
      sbx200h3.a(certificate, atj, true);
      bool valid;
      // Validity 0 counts as valid. The owner's FireTLSCertValidate receives the accept array and
      // may change the decision either way.
      valid = (int) validity == 0;
      bool[] accept;
      accept = sbx200hu.a(valid);
      if (asj != null)
        asj.FireTLSCertValidate(client.RemoteHost, client.RemoteIP, accept);

      // On acceptance, ae is filled from ac, or emptied when ac is null, before it is attached to
      // the client as its certificate storage.
      if (sbx200hu.a(accept)) {
        validity = SBX509.TSBCertificateValidity.cvOk;
        if (ac != null) {
          sbx200h3.a(ac, ae, true);
        }
        else {
          ae.Clear();
        }

        client.ClientCertStorage = ae;
      }
      else
        validity = SBX509.TSBCertificateValidity.cvInvalid;
    }
    else
      validity = SBX509.TSBCertificateValidity.cvOk;
  }

  /// <summary>
  /// Hands each prepared validator to ath, which the constructor built from y, atg and z.
  /// </summary>
  protected void a(object sender, ref SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate) {
    ath.a(validator);
  }

  /// <summary>
  /// Validation-finished handler: records the outcome, asks the owner only under the condition
  /// below, and passes the validator to ath.b in every handled case.
  /// </summary>
  protected void a(object sender, SBCertValidator.TElX509CertificateValidator validator, SBX509.TElX509Certificate certificate, ref SBX509.TSBCertificateValidity validity, ref int reason) {
    if (!(sender is SBSimpleSSL.TElCustomSimpleSSLClient)) 
      return;

    SBSimpleSSL.TElCustomSimpleSSLClient client;
    client = sender as SBSimpleSSL.TElCustomSimpleSSLClient;
    // Appends the validator's log to the text that a7 reports as TLSValidationLog, rather than
    // replacing it.
    af.e(af.bk() + validator.InternalLogger.Log.Text);
    af.l(sbx200h2.a(validity));
    af.m(sbx200h2.q(reason));
    af.afp = client.ConnectionInfo.ClientAuthRequested;
    sbx200h3.a(certificate, atj, true);
    // Unlike the validate handler, this one asks the owner only when bb().av() is true and asj is
    // set; otherwise the validator's own validity stands.
    if (bb().av() && (asj != null)) {
      bool[] accept;
      if ((int) validity == 0)
        accept = sbx200hu.a(true);
      else
      accept = sbx200hu.a(false);

      asj.FireTLSCertValidate(client.RemoteHost, client.RemoteIP, accept);
      if (sbx200hu.a(accept)) {
        validity = SBX509.TSBCertificateValidity.cvOk;
        if (ac != null) {
          sbx200h3.a(ac, ae, true);
        }
        else {
          ae.Clear();
        }

        client.ClientCertStorage = ae;
      }
      else
        validity = SBX509.TSBCertificateValidity.cvInvalid;
    }

    ath.b(validator);
  }

  /// <summary>
  /// These accessors forward directly to ask, so the values live in the signer rather than in
  /// fields here.
  /// </summary>
  public bool g() {
    bool result = ask.UseUndefSize;
    return result;
  }

  public void c(bool value) {
    ask.UseUndefSize = value;
  }

  public string i() {
    string result = SBStrUtils.__Global.OIDToStr(ask.ContentType);
    return result;
  }

  public void b(string value) {
    ask.ContentType = SBStrUtils.__Global.StrToOID(value);
  }

  public bool m() {
    bool result = ask.UsePSS;
    return result;
  }

  public void d(bool value) {
    ask.UsePSS = value;
  }

  public string n() {
    string result = ate;
    return result;
  }

  public void c(string value) {
    ate = value;
  }

  public sbx200aa o() {
    sbx200aa result = atf;
    return result;
  }

  public sbx200ad p() {
    sbx200ad result = atg;
    return result;
  }

  public sbx200ae q() {
    sbx200ae result = y;
    return result;
  }

  public sbx200af r() {
    sbx200af result = z;
    return result;
  }

  public sbx200t s() {
    sbx200t result = ac;
    return result;
  }

  /// <summary>
  /// Copies the given list into ati instead of keeping the reference. Passing ac itself does
  /// nothing, and null empties ati and clears the alias.
  /// </summary>
  public void a(sbx200t value) {
    if (value != ac) {
      if (value != null) {
        ati.a(value);
        ac = ati;
      }
      else {
        ati.Clear();
        ac = null;
      }
    }
  }

  public sbx200t t() {
    sbx200t result = atj;
    return result;
  }

  /// <summary>
  /// Looks up named settings, matching names case-insensitively; any other name goes to the base
  /// class. The TLS names read the values that the validation callbacks recorded.
  /// </summary>
  protected override string a7(string name) {
    string result = default(string);
    if (SBStrUtils.__Global.StringEquals(name, "UseUndefSize", true))
      result = ai(u());
    else if (SBStrUtils.__Global.StringEquals(name, "ContentType", true))
      result = bl(v());
    else if (SBStrUtils.__Global.StringEquals(name, "UsePSS", true))
      result = ai(w());
    else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
      result = bl(x());
    else if (SBStrUtils.__Global.StringEquals(name, "TLSClientAuthRequested", true))
      result = ai(af.bh());
    else if (SBStrUtils.__Global.StringEquals(name, "TLSValidationLog", true))
      result = bl(af.bk());
    else if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationResult", true))
      result = f(af.bl());
    else if (SBStrUtils.__Global.StringEquals(name, "TLSChainValidationDetails", true))
      result = f(af.bm());
    else
      result = base.a7(name);

    return result;
  }

  /// <summary>
  /// Only four names are writable here; the TLS names fall through to base.a8. For the boolean
  /// settings, the current value is passed along with the text.
  /// </summary>
  protected override void a8(string name, string value) {
    if (SBStrUtils.__Global.StringEquals(name, "UseUndefSize", true))
      e(b(value, u()));
    else if (SBStrUtils.__Global.StringEquals(name, "ContentType", true))
      d(bm(value));
    else if (SBStrUtils.__Global.StringEquals(name, "UsePSS", true))
      f(b(value, w()));
    else if (SBStrUtils.__Global.StringEquals(name, "TempPath", true))
      e(bm(value));
    else
      base.a8(name, value);
  }

  /// <summary>
  /// Thin wrappers through which a7 and a8 reach the public accessors.
  /// </summary>
  protected bool u() {
    return g();
  }

  protected void e(bool value) {
    c(value);
  }

  protected string v() {
    return i();
  }

  protected void d(string value) {
    b(value);
  }

  protected bool w() {
    return m();
  }

  protected void f(bool value) {
    d(value);
  }

  protected string x() {
    return n();
  }

  protected void e(string value) {
    c(value);
  }

  public string aa() {
    string result = asy;
    return result;
  }

  public void f(string value) {
    asy = value;
  }

  public string ab() {
    string result = asz;
    return result;
  }

  public void g(string value) {
    asz = value;
  }

  public System.IO.Stream ad() {
    System.IO.Stream result = ata;
    return result;
  }

  public void a(System.IO.Stream value) {
    ata = value;
  }

  public System.IO.Stream ag() {
    System.IO.Stream result = atb;
    return result;
  }

  public void b(System.IO.Stream value) {
    atb = value;
  }

  public byte[] an() {
    byte[] result = atc;
    return result;
  }

  public void a(byte[] value) {
    atc = sbx200hu.a(value);
  }

  public byte[] ao() {
    byte[] result = atd;
    return result;
  }

  public sbx200v ap() {
    sbx200v result = asv;
    return result;
  }

  /// <summary>
  /// Copies into asu. null invalidates the certificate held there and clears asv, so the non-async
  /// workers report that no signing certificate is provided.
  /// </summary>
  public void a(sbx200v value) {
    if (value != asv) {
      if (value != null) {
        asu.g(value);
        asv = asu;
      }
      else {
        if (asu.bj() != null)
          asu.bj().Invalidate();

        asv = null;
      }
    }
  }

  public sbx200t aq() {
    sbx200t result = asw;
    return result;
  }

  /// <summary>
  /// Copies into asw; null clears only the alias, so a(bool) then adds no extra certificates.
  /// </summary>
  public void b(sbx200t value) {
    if (value != asw) {
      if (value != null) {
        asw.a(value);
        asx = asw;
      }
      else {
        asx = null;
      }
    }
  }

  public int @as() {
    int result = ast;
    return result;
  }

  public void a(int value) {
    ast = value;
  }

  /// <summary>
  /// sbx200h2.d converts between the hash text and the value that ask stores, in both directions.
  /// </summary>
  public string at() {
    string result = sbx200h2.d(ask.HashAlgorithm);
    return result;
  }

  public void h(string value) {
    ask.HashAlgorithm = sbx200h2.d(value);
  }

  /// <summary>
  /// The signing time is converted to and from text through sbx200hu.
  /// </summary>
  public string au() {
    string result = sbx200hu.b(ask.SigningTime);
    return result;
  }

  public void i(string value) {
    ask.SigningTime = sbx200hu.s(value);
  }

  public string av() {
    string result = aso;
    return result;
  }

  public void j(string value) {
    aso = value;
  }

  public sbx200au ay() {
    sbx200au result = asp;
    return result;
  }
  
  public sbx200au a6() {
    sbx200au result = asr;
    return result;
  }
  
  /// <summary>
  /// Creates the owned helpers and points the alias fields at them. asv starts null, so Sign
  /// reports a missing certificate until one is set.
  /// </summary>
  public sbx200cu(object owner, object data) : base(owner, data) {
    if (owner is sbx200ct)
      asj = ((sbx200ct) owner);

    asy = "";
    asz = "";
    ata = null;
    atb = null;
    ate = "";
    aso = "";
    ask = new SBMessages.TElMessageSigner(null);
    asm = new SBHTTPTSPClient.TElHTTPTSPClient();
    asn = new SBHTTPSClient.TElHTTPSClient();
    asp = new sbx200au();
    asr = new sbx200au();
    asu = new sbx200v();
    asw = new sbx200t();
    asl = new SBCustomCertStorage.TElMemoryCertStorage(null);
    atf = new sbx200aa();
    ast = SignatureTypePKCS7;
    asv = null;
    asx = asw;
    asq = asp;
    ass = asr;
    if (owner is sbx200ct)
      asj = ((sbx200ct) owner);

    atg = new sbx200ad();
    y = new sbx200ae();
    z = new sbx200af();
    ath = new sbx200h8(y, atg, z);
    ati = new sbx200t();
    ac = ati;
    atj = new sbx200t();
    ae = new SBCustomCertStorage.TElMemoryCertStorage(null);
    af = new sbx200bi();
    sbx200id.a().h();
  }

  /// <summary>
  /// Releases the objects the constructor created, then calls the base class; the alias fields are
  /// not released separately because they point at those same objects.
  /// </summary>
  public override void a9() {
    object iDisposable;
    if (asu != null) {
      iDisposable = asu;
      sbx200hu.a(ref iDisposable);
      asu = ((sbx200v) iDisposable);
    }

    iDisposable = asw;
    sbx200hu.a(ref iDisposable);
    asw = ((sbx200t) iDisposable);
    iDisposable = ask;
    sbx200hu.a(ref iDisposable);
    ask = ((SBMessages.TElMessageSigner) iDisposable);
    iDisposable = asl;
    sbx200hu.a(ref iDisposable);
    asl = ((SBCustomCertStorage.TElMemoryCertStorage) iDisposable);
    iDisposable = asm;
    sbx200hu.a(ref iDisposable);
    asm = ((SBHTTPTSPClient.TElHTTPTSPClient) iDisposable);
    iDisposable = asn;
    sbx200hu.a(ref iDisposable);
    asn = ((SBHTTPSClient.TElHTTPSClient) iDisposable);
    iDisposable = asp;
    sbx200hu.a(ref iDisposable);
    asp = ((sbx200au) iDisposable);
    iDisposable = asr;
    sbx200hu.a(ref iDisposable);
    asr = ((sbx200au) iDisposable);
    iDisposable = asu;
    sbx200hu.a(ref iDisposable);
    asu = ((sbx200v) iDisposable);
    iDisposable = asw;
    sbx200hu.a(ref iDisposable);
    asw = ((sbx200t) iDisposable);
    iDisposable = atf;
    sbx200hu.a(ref iDisposable);
    atf = ((sbx200aa) iDisposable);
    iDisposable = ath;
    sbx200hu.a(ref iDisposable);
    ath = ((sbx200h8) iDisposable);
    iDisposable = ati;
    sbx200hu.a(ref iDisposable);
    ati = ((sbx200t) iDisposable);
    iDisposable = atj;
    sbx200hu.a(ref iDisposable);
    atj = ((sbx200t) iDisposable);
    iDisposable = ae;
    sbx200hu.a(ref iDisposable);
    ae = ((SBCustomCertStorage.TElMemoryCertStorage) iDisposable);
    iDisposable = af;
    sbx200hu.a(ref iDisposable);
    af = ((sbx200bi) iDisposable);
    iDisposable = atg;
    sbx200hu.a(ref iDisposable);
    atg = ((sbx200ad) iDisposable);
    iDisposable = y;
    sbx200hu.a(ref iDisposable);
    y = ((sbx200ae) iDisposable);
    iDisposable = z;
    sbx200hu.a(ref iDisposable);
    z = ((sbx200af) iDisposable);
    base.a9();
  }

  /// <summary>
  /// Sign requires an input path, an input stream or non-empty input bytes. It rejects a path and a
  /// stream together, a missing input file, and an output path and stream together, then dispatches
  /// on ast.
  /// </summary>
  [sbx200hr("Sign")]
  public void a7() {
    bool noInput;
    // For example, with asy empty, ata null and atc null, the length is 0 and no input is
    // reported; the same settings with a 5-byte atc pass.
    if (sbx200hu.u(asy) && (ata == null)) {
      byte[] data = atc;
      int length;
      if (data != null)
        length = data.Length;
      else
      length = 0;
      noInput = (length == 0);
    }
    else
    noInput = false;

    if (noInput)
      sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");

    // atc is not part of this check, so bytes set alongside a path or a stream are ignored.
    if (!sbx200hu.u(asy) && !(ata == null))
      sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");

    if (!sbx200hu.u(asy) && !System.IO.File.Exists(asy))
      sbx200hu.b(28311553, "The input file does not exist");

    if (!sbx200hu.u(asz) && !(atb == null))
      sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");

    if (ast == SignatureTypePKCS1)
      b();
    else if (ast == SignatureTypePKCS7)
      c();
    else if (ast == SignatureTypePKCS7Detached)
      d();
    else
    sbx200hu.b(1048578, "Unsupported signature type");
  }

  /// <summary>
  /// Remote signing is offered only for the two PKCS#7 types; the returned text must be kept for
  /// SignAsyncEnd.
  /// </summary>
  [sbx200hr("SignAsyncBegin")]
  public string a8() {
    if (ast != SignatureTypePKCS7 && ast != SignatureTypePKCS7Detached)
      sbx200hu.b(1048578, "Unsupported signature type");

    bool noInput;
    if (sbx200hu.u(asy) && (ata == null)) {
      byte[] data = atc;
      int length;
      if (data != null)
        length = data.Length;
      else
      length = 0;
      noInput = (length == 0);
    }
    else
    noInput = false;

    if (noInput)
      sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");

    if (!sbx200hu.u(asy) && !(ata == null))
      sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");

    if (!sbx200hu.u(asy) && !System.IO.File.Exists(asy))
      sbx200hu.b(28311553, "The input file does not exist");

    if (!sbx200hu.u(asz) && !(atb == null))
      sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");

    // true selects attached signing for SignatureTypePKCS7; the detached type passes false.
    return b(ast == SignatureTypePKCS7);
  }

  /// <summary>
  /// Repeats the input and output checks of a8() but not its signature-type check.
  /// </summary>
  [sbx200hr("SignAsyncEnd")]
  public void k(string asyncResponse) {
    bool noInput;
    if (sbx200hu.u(asy) && (ata == null)) {
      byte[] data = atc;
      int length;
      if (data != null)
        length = data.Length;
      else
      length = 0;
      noInput = (length == 0);
    }
    else
    noInput = false;

    if (noInput)
      sbx200hu.b(1048578, "Neither input filename nor an input stream have been provided");

    if (!sbx200hu.u(asy) && !(ata == null))
      sbx200hu.b(1048578, "Either input filename or input stream should be specified, but not both");

    if (!sbx200hu.u(asy) && !System.IO.File.Exists(asy))
      sbx200hu.b(28311553, "The input file does not exist");

    if (!sbx200hu.u(asz) && !(atb == null))
      sbx200hu.b(1048578, "Either output filename or output stream should be specified, but not both");

    a(asyncResponse);
  }

  [sbx200hr("Timestamp")]
  public void l(string value) {
    sbx200hu.d();
  }

  [sbx200hr("Countersign")]
  public void ba() {
    sbx200hu.d();
  }

  /// <summary>
  /// Reads the extra data carried in a state text with a static signer method, so this instance's
  /// settings play no part.
  /// </summary>
  [sbx200hr("ExtractAsyncData")]
  public string m(string asyncReply) {
    byte[] data;
    SBDC.TElDCAsyncState state = new SBDC.TElDCAsyncState();
    try {
      System.IO.MemoryStream stateStream;
      stateStream = new System.IO.MemoryStream();
      try {
        data = SBStrUtils.__Global.StrToUTF8(asyncReply);
        int length;
        if (data != null)
          length = data.Length;
        else
        length = 0;
        stateStream.Write(data, 0, length);
        stateStream.Position = 0;
        state.LoadFromStream(stateStream, SBDCXMLEnc.__Global.DCXMLEncoding());
      }
      finally {
        object iDisposable = stateStream;
        sbx200hu.a(ref iDisposable);
        stateStream = ((System.IO.MemoryStream) iDisposable);
      }

      // The loaded state goes to the base hook before extraction, like the signer objects in the
      // workers.
      a(0, "MessageSigner.BeforeExtractAsyncData.AsyncState", state);
      data = SBMessages.TElMessageSigner.ExtractAdditionalDataFromAsyncState(state);
      return SBStrUtils.__Global.UTF8ToStr(data);
    }
    finally {
      object iDisposable = state;
      sbx200hu.a(ref iDisposable);
      state = ((SBDC.TElDCAsyncState) iDisposable);
    }
  }

  /// <summary>
  /// Returns z through r(); the TLS finished handler checks it before asking the owner.
  /// </summary>
  public sbx200af bb() {
    sbx200af result = r();
    return result;
  }
}

}
