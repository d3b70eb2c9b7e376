/*
 * Hold a user name with a password, either as a plain string or as a SecureString.
 */
using System.Security;

namespace MISATIX.VELTADOR.Management.Security.Certificates
{
  public struct ServiceCredentials
  {
    public string UserName;
    public string Password;
  }

  public struct SecureServiceCredentials
  {
    public string UserName;
    public SecureString Password;
  }
}
