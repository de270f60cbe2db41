/*
 * Adapts a server signing response to ISignatureInputData, passing most values straight through
 * from the wrapped response. The constructor decodes the file name from Base64 and writes it back
 * into that same response object. The file content is copied once into a memory buffer that this
 * object owns, and later reads rewind and reuse it. Dispose releases that buffer and drops the
 * response.
 */
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;
using System;
using System.IO;
using System.Text;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Data
{ 
    public class SignatureInputDataAddInResponse : ISignatureInputData, IDisposable
    {
        public garvatra.proxy.service.AddInPodpisDaneResponse Response { get; private set; }

        public SignatureInputDataAddInResponse(garvatra.proxy.service.AddInPodpisDaneResponse res)
        {
            if (res == null)
                throw new Exception("Input response is null");

            Response = res;

            //dekodowanie
            try
            {
                if (Response.FileName != null)
                {
                    // For example "YS5wZGY=" becomes "a.pdf"; text that is not valid Base64 throws
                    // here, and the name is kept as received.
                    string fileName = Encoding.UTF8.GetString(Convert.FromBase64String(Response.FileName));
                    Response.FileName = fileName;
                }
            }
            catch
            {
                //zły format, nie base64
            }
        }

        #region ISignatureInputData

        public string DataPodpisu { get { return Response.DataPodpisu; } }
        public string NazwaPliku { get { return Response.FileName; } }
        public string SkrotPliku { get { return Response.FileHash; } }
        public string SkrotPliku256 { get { return Response.FileHash256; } }

        private MemoryStream _overrideStream = null;

        public MemoryStream FileByteStream
        {
            get
            {
                // The response stream is copied only on the first read; every later read returns
                // the same buffer rewound to position 0.
                if (_overrideStream == null && Response.FileByteStream != null)
                {
                    _overrideStream = new MemoryStream();
                    Response.FileByteStream.CopyTo(_overrideStream);
                }

                _overrideStream?.Seek(0, SeekOrigin.Begin);

                return _overrideStream;
            }
            set
            {
                // The previous buffer is disposed only after the swap, so only the newly set
                // stream stays owned by this object.
                var oldStream = _overrideStream;

                _overrideStream = value;

                oldStream?.Dispose();
            }
        }
        public string CertyfikatUzytkownika { get { return Response.CertyfikatUzytkownika; } }
        public string SignatureRoleXml { get { return Response.SR; } }
        #endregion

        public void Dispose()
        {
            _overrideStream?.Dispose();
            Response = null;
        }
    }
}
