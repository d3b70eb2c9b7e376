/*
 * Runs a PDU file generator as part of setup. Install stores the APIFOLDER parameter, OnCommitted
 * reads TARGETDIR and calls CreatePDU with both folders and false, and Uninstall calls it with
 * true. Both folders live in static fields, so OnCommitted relies on Install having run earlier in
 * the same process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;

namespace D_PDUInstaller
{
    [RunInstaller(true)]
    public class PDUInstaller : Installer
    {
        private IContainer components;

        public PDUInstaller()
        {
            InitializeComponent();
        }
        public override void Install(IDictionary savedState)
        {
            base.Install(savedState);
            PDU_API_ROOT_FOLDER = this.Context.Parameters["APIFOLDER"];
            // Collapses doubled backslashes, so a value like C:\\API\\ becomes C:\API\.
            PDU_API_ROOT_FOLDER = PDU_API_ROOT_FOLDER.Replace("\\\\", "\\");
        }
        protected override void OnCommitted(IDictionary savedState)
        {
            base.OnCommitted(savedState);
            TARGET_FOLDER = this.Context.Parameters["TARGETDIR"];
            TARGET_FOLDER = TARGET_FOLDER.Replace("\\\\", "\\");
            String X = this.Context.Parameters["FOLDER_APPDATA"];
            
            RootFileGenerator.PDUProgram.CreatePDU(TARGET_FOLDER, PDU_API_ROOT_FOLDER, false);
        }
        public override void Uninstall(IDictionary savedState)
        {
            // Without saved state, both the base uninstall and CreatePDU are skipped. Otherwise
            // the static folders hold values set earlier in this process, or String.Empty.
            if (savedState != null)
            {
                base.Uninstall(savedState);

                RootFileGenerator.PDUProgram.CreatePDU(TARGET_FOLDER, PDU_API_ROOT_FOLDER, true);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            components = new Container();
        }
        static String PDU_API_ROOT_FOLDER = String.Empty, TARGET_FOLDER = String.Empty;
    }
}
