using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace InstallerExecutor
{
    public class FileUtils
    {
        public static void SetFullControlPermissionsToEveryone(DirectoryInfo info)
        {
            SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

            //set full access to folder
            FileSystemAccessRule folderRule = new FileSystemAccessRule(
                everyone,
                FileSystemRights.FullControl,
                InheritanceFlags.None,
                PropagationFlags.NoPropagateInherit,
                AccessControlType.Allow
            );

            DirectorySecurity ds = info.GetAccessControl(AccessControlSections.Access);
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

            ds.ModifyAccessRule(AccessControlModification.Add, subDirAndFileRule, out result);
            if (!result)
                throw new InvalidOperationException("Failed to give full-control permission inheritance to all users for " + info.ToString());

            info.SetAccessControl(ds);
        }
    }
}
