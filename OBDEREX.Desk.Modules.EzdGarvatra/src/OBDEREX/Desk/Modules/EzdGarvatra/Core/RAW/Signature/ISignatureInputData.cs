/*
 * Signature input with read-only string properties and one settable MemoryStream, FileByteStream.
 * Implementers must be IDisposable.
 */
using System;
using System.IO;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;

public interface ISignatureInputData : IDisposable {

    string DataPodpisu {
        get;
    }

    string NazwaPliku {
        get;
    }

    string SkrotPliku {
        get;
    }

    string SkrotPliku256 {
        get;
    }

    MemoryStream FileByteStream {
        get;
        set;
    }

    string CertyfikatUzytkownika {
        get;
    }

    string SignatureRoleXml {
        get;
    }
}
