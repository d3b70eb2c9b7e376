/*
 * Grants broad access on a directory: on Windows it writes access rules for the built-in Users
 * group, and elsewhere it calls the C library chmod. Both branches throw InvalidOperationException
 * when the change is refused, so a caller never carries on silently with the old permissions.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace InstallerExecutor
{
    public class FileUtils
    {
        /// <summary>
        /// P/Invoke into the C runtime's chmod, which returns 0 on success and nonzero on failure.
        /// </summary>
        [DllImport("libc")]
        static extern int chmod(string path, uint mode);

        public static void SetFullControlPermissionsToEveryone(DirectoryInfo info)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // off Windows (no ACLs in Mono): full control for all users is mode rwxrwxrwx
                if (chmod(info.FullName.Replace('\\', '/'), 0x1FF) != 0)
                    throw new InvalidOperationException("Failed to give full-control permission to all users for path " + info.ToString());
                return;
            }
            // Both rules below are granted to the built-in Users group identified by this SID.
            SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

            //set full access to folder
            FileSystemAccessRule folderRule = new FileSystemAccessRule(
                everyone,
                FileSystemRights.FullControl,
                InheritanceFlags.None,
                PropagationFlags.NoPropagateInherit,
                AccessControlType.Allow
            );

            // Only the Access section is read, so SetAccessControl later writes back just the
            // DACL.
            DirectorySecurity ds = info.GetAccessControl(AccessControlSections.Access);
            // Set replaces existing Allow rules for this SID; with no inheritance flags the rule
            // covers the folder itself only.
            ds.ModifyAccessRule(AccessControlModification.Set, folderRule, out bool result);
            if (!result)
                throw new InvalidOperationException("Failed to give full-control permission to all users for path " + info.ToString());

            // set full access to files and sub-folders
            FileSystemAccessRule subDirAndFileRule = new FileSystemAccessRule(
                everyone,
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.InheritOnly,
                AccessControlType.Allow
            );

            // Add keeps the first rule and adds an InheritOnly rule that children inherit without
            // affecting the folder.
            ds.ModifyAccessRule(AccessControlModification.Add, subDirAndFileRule, out result);
            if (!result)
                throw new InvalidOperationException("Failed to give full-control permission inheritance to all users for " + info.ToString());

            // Nothing takes effect until this call writes both rules together.
            info.SetAccessControl(ds);
        }
    }
}
