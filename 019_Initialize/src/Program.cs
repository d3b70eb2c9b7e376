/*
 * Encrypts configuration sections of the executable whose path is the only command-line argument,
 * using the protection provider registered as "DAVIE4EncryptionProvider". Main opens that
 * executable's configuration and goes through appSettings and a fixed list of section groups. It
 * marks each unprotected section for protection and calls Save after each group. Save writes the
 * changes itself on platforms other than Windows NT. CheckSection and CheckSectionGroup only test
 * whether a lookup throws, so Main still null-checks what they let through.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Xml;

namespace Initialize
{
    class Program
    {
        static void Main(string[] args)
        {
            StringBuilder logbuf = new StringBuilder();

            // With no argument, or with more than one, nothing is opened and the process ends with
            // exit code 0.
            if (args.Length == 1)
            {
                try
                {
                    string exe = args[0];
                    // The executable path is passed in, so the configuration file that is edited
                    // is the one that belongs to that executable, not to this tool.
                    Configuration config = ConfigurationManager.OpenExeConfiguration(exe);

                    // CheckSection returns true even when GetSection returns null, which is why
                    // the section is null-checked again below.
                    if (CheckSection(config, "appSettings"))
                    {
                        ConfigurationSection section = config.GetSection("appSettings");
                        if (section != null)
                        {
                            // Unlike the groups below, appSettings is not checked for IsLocked
                            // before it is protected.
                            if ((section.SectionInformation.IsProtected == false))
                            {
                                section.SectionInformation.ProtectSection("DAVIE4EncryptionProvider");
                            }
                            // Save is called after each group rather than once at the end, so
                            // every group's changes are written before the next group is looked
                            // up.
                            Save(config);
                        }
                    }

                    if (CheckSectionGroup(config, "system.serviceModel"))
                    {
                        ConfigurationSectionGroup sectionGroup = config.GetSectionGroup("system.serviceModel");
                        if (sectionGroup != null)
                        {
                            foreach (ConfigurationSection section in sectionGroup.Sections)
                            {
                                // IsPresent limits encryption to sections that actually appear in
                                // the file, not ones only declared for this group.
                                if (section.ElementInformation.IsPresent)
                                {
                                    // Sections that are already protected are left as they are,
                                    // and so are locked sections, whose settings cannot be changed
                                    // at this level.
                                    if ((section.SectionInformation.IsProtected == false) &&
                                        (section.SectionInformation.IsLocked == false))
                                    {
                                        section.SectionInformation.ProtectSection("DAVIE4EncryptionProvider");
                                    }
                                }
                            }
                            Save(config);
                        }
                    }

                    if (CheckSectionGroup(config, "localization"))
                    {
                        ConfigurationSectionGroup sectionGroup = config.GetSectionGroup("localization");
                        // These groups are processed only when IsDeclared is true, and then every
                        // section in the group is protected without the IsPresent test used for
                        // system.serviceModel, system.diagnostics and system.web.
                        if ((sectionGroup != null) && sectionGroup.IsDeclared)
                        {
                            foreach (ConfigurationSection section in sectionGroup.Sections)
                            {
                                if ((section.SectionInformation.IsProtected == false) &&
                                    (section.SectionInformation.IsLocked == false))
                                {
                                    section.SectionInformation.ProtectSection("DAVIE4EncryptionProvider");
                                }
                            }
                            Save(config);
                        }
                    }

                    if (CheckSectionGroup(config, "output"))
                    {
                        ConfigurationSectionGroup sectionGroup = config.GetSectionGroup("output");
                        if ((sectionGroup != null) && sectionGroup.IsDeclared)
                        {
                            foreach (ConfigurationSection section in sectionGroup.Sections)
                            {
                                if ((section.SectionInformation.IsProtected == false) &&
                                    (section.SectionInformation.IsLocked == false))
                                {
                                    section.SectionInformation.ProtectSection("DAVIE4EncryptionProvider");
                                }
                            }
                            Save(config);
                        }
                    }

                    if (CheckSectionGroup(config, "input"))
                    {
                        ConfigurationSectionGroup sectionGroup = config.GetSectionGroup("input");
                        if ((sectionGroup != null) && sectionGroup.IsDeclared)
                        {
                            foreach (ConfigurationSection section in sectionGroup.Sections)
                            {
                                if ((section.SectionInformation.IsProtected == false) &&
                                    (section.SectionInformation.IsLocked == false))
                                {
                                    section.SectionInformation.ProtectSection("DAVIE4EncryptionProvider");
                                }
                            }
                            Save(config);
                        }
                    }

                    if (CheckSectionGroup(config, "viewerSection"))
                    {
                        ConfigurationSectionGroup sectionGroup = config.GetSectionGroup("viewerSection");
                        if ((sectionGroup != null) && sectionGroup.IsDeclared)
                        {
                            foreach (ConfigurationSection section in sectionGroup.Sections)
                            {
                                if ((section.SectionInformation.IsProtected == false) &&
                                    (section.SectionInformation.IsLocked == false))
                                {
                                    section.SectionInformation.ProtectSection("DAVIE4EncryptionProvider");
                                }
                            }
                            Save(config);
                        }
                    }

                    if (CheckSectionGroup(config, "runtime"))
                    {
                        ConfigurationSectionGroup sectionGroup = config.GetSectionGroup("runtime");
                        if ((sectionGroup != null) && sectionGroup.IsDeclared)
                        {
                            foreach (ConfigurationSection section in sectionGroup.Sections)
                            {
                                if ((section.SectionInformation.IsProtected == false) &&
                                    (section.SectionInformation.IsLocked == false))
                                {
                                    section.SectionInformation.ProtectSection("DAVIE4EncryptionProvider");
                                }
                            }
                            Save(config);
                        }
                    }

                    // Lines appended to logbuf record each step for this group only; the other
                    // groups add nothing to it.
                    if (CheckSectionGroup(config, "system.diagnostics"))
                    {
                        logbuf.AppendLine("GetSection system.diagnostics.");
                        ConfigurationSectionGroup sectionGroup = config.GetSectionGroup("system.diagnostics");
                        if (sectionGroup != null)
                        {
                            logbuf.AppendLine("GetSection system.diagnostics is not null");
                            foreach (ConfigurationSection section in sectionGroup.Sections)
                            {
                                if (section.ElementInformation.IsPresent)
                                {
                                    logbuf.AppendLine(string.Format("ElementInfomation is present {0}.", section));
                                    if ((section.SectionInformation.IsProtected == false) &&
                                        (section.SectionInformation.IsLocked == false))
                                    {
                                        section.SectionInformation.ProtectSection("DAVIE4EncryptionProvider");
                                    }
                                }
                            }
                            Save(config);
                        }
                    }

                    if (CheckSectionGroup(config, "system.web"))
                    {
                        ConfigurationSectionGroup sectionGroup = config.GetSectionGroup("system.web");
                        if (sectionGroup != null)
                        {
                            foreach (ConfigurationSection section in sectionGroup.Sections)
                            {
                                if (section.ElementInformation.IsPresent)
                                {
                                    if ((section.SectionInformation.IsProtected == false) &&
                                        (section.SectionInformation.IsLocked == false))
                                    {
                                        section.SectionInformation.ProtectSection("DAVIE4EncryptionProvider");
                                    }
                                }
                            }
                            Save(config);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception from opening, protecting or saving ends the process with exit
                    // code -1, and no message is given; groups saved before the failure stay
                    // encrypted.
                    System.Environment.Exit(-1);
                }
            }
        }

        /// <summary>
        /// Writes the configuration so that sections marked as protected end up encrypted in the
        /// file on every platform.
        /// </summary>
        static void Save(System.Configuration.Configuration config)
        {
            // On Windows NT the framework's own Save encrypts the protected sections, and Modified
            // mode writes only changed settings.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                config.Save(ConfigurationSaveMode.Modified);
                return;
            }
            // Mono's Save writes no protected section (and empties the file): write them into the file as .NET does
            XmlDocument doc = new XmlDocument();
            // PreserveWhitespace keeps the file's layout for every element that is not replaced.
            doc.PreserveWhitespace = true;
            doc.Load(config.FilePath);
            // The XPath selects the root's children and their children, so a section is found at
            // the top level or inside one group; deeper nesting is not reached. ToList takes a
            // snapshot, because elements are replaced in the document while the loop runs.
            foreach (XmlElement element in doc.DocumentElement.SelectNodes("*|*/*").Cast<XmlElement>().ToList())
            {
                // For <system.serviceModel><bindings>, group is "system.serviceModel" and the
                // section path below becomes "system.serviceModel/bindings"; for a top-level
                // <appSettings>, group is null and the path is just "appSettings".
                string group = element.ParentNode == doc.DocumentElement ? null : element.ParentNode.Name;
                // A top-level element that is a section group is not itself a section, and a child
                // of an element that is not a group is part of a section's content, so both are
                // skipped.
                if (group == null ? config.GetSectionGroup(element.Name) != null : config.GetSectionGroup(group) == null)
                    continue;
                ConfigurationSection section = config.GetSection(group == null ? element.Name : group + "/" + element.Name);
                // Sections not marked as protected are left as plain XML. An element that already
                // carries configProtectionProvider is skipped too, so repeated calls after each
                // group do not encrypt it twice.
                if (section == null || !section.SectionInformation.IsProtected || element.HasAttribute("configProtectionProvider"))
                    continue;
                // The replacement keeps the element's name, so the configuration system still maps
                // it to the same section.
                XmlElement protectedElement = doc.CreateElement(element.Name);
                protectedElement.SetAttribute("configProtectionProvider", section.SectionInformation.ProtectionProvider.Name);
                // Encrypt returns a node owned by another document, so ImportNode with deep copy
                // is needed before it can be appended here.
                protectedElement.AppendChild(doc.ImportNode(section.SectionInformation.ProtectionProvider.Encrypt(element), true));
                // The plain section element is swapped for the encrypted wrapper, which is in the
                // same place in the file.
                element.ParentNode.ReplaceChild(protectedElement, element);
            }
            doc.Save(config.FilePath);
        }

        /// <summary>
        /// Returns true whenever GetSectionGroup does not throw, including when the group is not
        /// there and null comes back. Any exception, such as an error in the file, gives false.
        /// </summary>
        static bool CheckSectionGroup(System.Configuration.Configuration config, string name)
        {
            try
            {
                ConfigurationSectionGroup section = config.GetSectionGroup(name);
                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Works like CheckSectionGroup, but for a single section: a null result still counts as
        /// true, and only an exception gives false.
        /// </summary>
        static bool CheckSection(System.Configuration.Configuration config, string name)
        {
            try
            {
                ConfigurationSection section = config.GetSection(name);
                return true;
            }
            catch { }

            return false;
        }
    }
} 
