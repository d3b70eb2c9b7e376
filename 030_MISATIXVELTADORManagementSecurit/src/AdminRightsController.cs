/*
 * Reports whether the current Windows identity is in the built-in Administrators role. Any failure
 * during the check gives false rather than an exception. CertManager uses the result to decide
 * whether chain certificates go into the CA and root stores.
 */
using System;
using System.Security.Principal;

namespace MISATIX.VELTADOR.Management.Security.Certificates {
    public class AdminRightsController {

        /// <summary>
        /// IsUserAdministrator
        /// </summary>
        /// <returns>True or False</returns>
        public static bool IsUserAdministrator()
        {
            bool isAdmin;
            WindowsIdentity user = null;
            try
            {
                //get the currently logged in user
                user = WindowsIdentity.GetCurrent();
                var principal = new WindowsPrincipal(user);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
                
            }
            catch (UnauthorizedAccessException ex)
            {
                isAdmin = false;
            }
            catch (Exception ex)
            {
                isAdmin = false;
            }
            finally
            {
                // This runs in finally, so the identity is released whether or not the role check
                // threw.
                if (user != null)
                    user.Dispose();
            }
            return isAdmin;
        }
    }
}
