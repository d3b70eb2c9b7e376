// Stand-in for the ECU security service (not in this tree): computes a token from the ECU and its seed, and the
// key for an ECU from that token and the seed, so a caller gets answers that depend on what it sends.
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using MISATIX.EVDATRA.VPDECUSecurity.Service.V1._0;

namespace MISATIX.EVDATRA.VPDECUSecurity.Service
{
    public class VPDECUSecurityService
    {
        public GetTokenResponse GetToken(GetTokenRequest request)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(request.EcuName + "|" + request.Seed));
                return new GetTokenResponse { EcuName = request.EcuName, Token = ToHex(hash, 16) };
            }
        }

        public GetKeyResponse GetKey(GetKeyRequest request)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(request.Token ?? string.Empty)))
            {
                var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(request.EcuName + "|" + request.Seed));
                return new GetKeyResponse { EcuName = request.EcuName, Key = ToHex(hash, 16) };
            }
        }

        private static string ToHex(byte[] bytes, int count)
        {
            return BitConverter.ToString(bytes, 0, count).Replace("-", string.Empty);
        }
    }
}

namespace MISATIX.EVDATRA.VPDECUSecurity.Service.V1._0
{
    [DataContract(Namespace = "urn:vpdecusecurity:v1.0")]
    public class GetTokenRequest
    {
        [DataMember] public string EcuName { get; set; }
        [DataMember] public string Seed { get; set; }
    }

    [DataContract(Namespace = "urn:vpdecusecurity:v1.0")]
    public class GetTokenResponse
    {
        [DataMember] public string EcuName { get; set; }
        [DataMember] public string Token { get; set; }
    }

    [DataContract(Namespace = "urn:vpdecusecurity:v1.0")]
    public class GetKeyRequest
    {
        [DataMember] public string EcuName { get; set; }
        [DataMember] public string Seed { get; set; }
        [DataMember] public string Token { get; set; }
    }

    [DataContract(Namespace = "urn:vpdecusecurity:v1.0")]
    public class GetKeyResponse
    {
        [DataMember] public string EcuName { get; set; }
        [DataMember] public string Key { get; set; }
    }
}
