using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MISATIX.VELTADOR.Framework.WinForms;
using MISATIX.VELTADOR.Framework.WinShell;

namespace Examples
{
    /// <summary>
    /// 032 WinForms controls (run under xvfb-run -a). Given clicks are done by a timer, one a second; without them the
    /// wizard and the dialog wait for the user.
    ///   032 wizard [next|back|cancel|finish|agree ...]  a WizardForm: welcome, two interior pages (the first stays until
    ///                                                  "I agree" is ticked), completion; prints the page changes
    ///   032 folder [path] [ok|cancel] [SpecialFolder]  FolderBrowserDialogEx (root folder), prints the result and SelectedPath
    ///   032 tree [SpecialFolder] [child to expand]     FolderTreeView lists the root's folders, expands one lazily
    ///   032 controls                                   TreeViewEx, ListViewEx, RichTextBoxEx, ButtonEx, the enum converter
    /// </summary>
    public static class Part032
    {
        public static int Run(string[] args)
        {
            string job = args.Length > 0 ? args[0] : "wizard";
            string[] steps = args.Skip(1).ToArray();
            if (job == "folder")
            {
                return Folder(steps);
            }
            Form form = job == "wizard" ? new SampleWizard() : job == "tree" ? Tree(steps) : Controls();
            if (job != "wizard")
            {
                form.Shown += delegate { form.BeginInvoke(new MethodInvoker(form.Close)); };
            }
            else if (steps.Length > 0)
            {
                int step = 0;
                Timer timer = new Timer { Interval = 1000 };
                timer.Tick += delegate
                {
                    if (step == steps.Length)
                    {
                        timer.Stop();
                        form.Close();
                        return;
                    }
                    string click = steps[step++];
                    Console.WriteLine("click " + click);
                    if (click == "agree")
                    {
                        ((SampleWizard)form).Agree.Checked = true;
                    }
                    else
                    {
                        ((Button)form.Controls[0].Controls[click + "Button"]).PerformClick();
                    }
                };
                timer.Start();
            }
            Application.Run(form);
            return 0;
        }

        private static int Folder(string[] steps)
        {
            using (FolderBrowserDialogEx dialog = new FolderBrowserDialogEx { Description = "Pick a folder", SelectedPath = steps.Length > 0 ? steps[0] : "" })
            {
                if (steps.Length > 2)
                {
                    dialog.RootFolder = (SpecialFolder)Enum.Parse(typeof(SpecialFolder), steps[2]);
                }
                if (steps.Length > 1)
                {
                    Timer timer = new Timer { Interval = 1000 };
                    timer.Tick += delegate
                    {
                        Form shown = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.AcceptButton != null);
                        if (shown != null)
                        {
                            timer.Stop();
                            (steps[1] == "ok" ? shown.AcceptButton : shown.CancelButton).PerformClick();
                        }
                    };
                    timer.Start();
                }
                DialogResult result = dialog.ShowDialog();
                Console.WriteLine("{0}: {1}", result, dialog.SelectedPath);
                return result == DialogResult.OK ? 0 : 1;
            }
        }

        private static Form Tree(string[] steps)
        {
            FolderTreeView tree = new FolderTreeView { Dock = DockStyle.Fill };
            tree.RootFolder = steps.Length > 0 ? (SpecialFolder)Enum.Parse(typeof(SpecialFolder), steps[0]) : SpecialFolder.Personal;
            Form form = new Form { Text = "FolderTreeView", Width = 400, Height = 500 };
            form.Controls.Add(tree);
            TreeNode root = tree.Nodes[0];
            Console.WriteLine(root.Text + ": " + string.Join(", ", root.Nodes.Cast<TreeNode>().Select(n => n.Text)));
            TreeNode child = steps.Length > 1 ? root.Nodes.Cast<TreeNode>().First(n => n.Text == steps[1]) : null;
            if (child != null)
            {
                child.Expand();
                Console.WriteLine(child.Text + ": " + string.Join(", ", child.Nodes.Cast<TreeNode>().Select(n => n.Text)));
            }
            return form;
        }

        private static Form Controls()
        {
            Form form = new Form { Text = "Controls", Width = 600, Height = 400 };
            TreeViewEx tree = new TreeViewEx { Left = 10, Top = 10, Width = 180, Height = 150 };
            tree.Nodes.Add("node").Nodes.Add("child");
            ListViewEx list = new ListViewEx { Left = 200, Top = 10, Width = 180, Height = 150, View = View.List };
            list.Items.Add("item");
            RichTextBoxEx text = new RichTextBoxEx { Left = 390, Top = 10, Width = 180, Height = 150, Text = "rich text" };
            ButtonEx button = new ButtonEx { Left = 10, Top = 170, Width = 180, Text = "ButtonEx", AllowFocus = false, HideFocus = true };
            form.Controls.AddRange(new Control[] { tree, list, text, button });
            form.Shown += delegate
            {
                text.Focus();
                Console.WriteLine("ButtonEx CanFocus: {0}, RichTextBoxEx focused: {1}", button.CanFocus, text.Focused);
            };
            TypeConverter converter = TypeDescriptor.GetProperties(typeof(FolderTreeView))["RootFolder"].Converter;
            Console.WriteLine("RootFolder values: " + string.Join(", ", converter.GetStandardValues().Cast<object>()));
            return form;
        }

        /// <summary>
        /// The wizard of the example: the second page holds an "I agree" box and keeps the wizard there until it is ticked.
        /// </summary>
        private class SampleWizard : WizardForm
        {
            public readonly CheckBox Agree = new CheckBox { Text = "I agree", Left = 30, Top = 100 };

            public SampleWizard()
            {
                InteriorPage terms = new AgreementPage(Agree) { Text = "Terms", DescriptionText = "Tick the box to go on." };
                terms.Controls.Add(Agree);
                wizardControl.Pages.AddRange(new WizardPage[] { new WelcomePage(), terms, new InteriorPage { Text = "Options" }, new CompletionPage() });
            }

            protected override void OnSelectedPageChanged(WizardPageEventArgs e)
            {
                Console.WriteLine("page {0} ({1})", e.Page.Text, e.Reason);
            }

            protected override void OnCancel(EventArgs e)
            {
                Console.WriteLine("cancel");
                Close();
            }

            protected override void OnFinish(EventArgs e)
            {
                Console.WriteLine("finish");
                Close();
            }
        }

        private class AgreementPage : InteriorPage
        {
            private readonly CheckBox agree;

            public AgreementPage(CheckBox agree)
            {
                this.agree = agree;
            }

            protected override void OnBeforeMoveNext(CancelEventArgs e)
            {
                e.Cancel = !agree.Checked;
                Console.WriteLine(e.Cancel ? "stays: not agreed" : "agreed");
            }
        }
    }
}
