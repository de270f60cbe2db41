using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SBCustomCertStorage;
using SBHTTPConnectionServer;
using SBUtils;

namespace SBSSLClient
{
partial class TElSSLClient
{
}  // TElSSLClient

} // namespace SBSSLClient
