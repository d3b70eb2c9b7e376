using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using MISATIX.VELTADOR.Framework.WinForms;
using MISATIX.VELTADOR.Framework.WinShell;
using Xunit;

namespace Program.Tests
{
    [CollectionDefinition("032 WinForms", DisableParallelization = true)]
    public class WinFormsCollection
    {
    }

    /// <summary>
    /// 032 under Xvfb (xvfb-run -a dotnet test): each form runs its checks once shown and then closes itself.
    /// </summary>
    [Collection("032 WinForms")]
    public class WinFormsTests
    {
        private static void Show(Form form, Action whenShown)
        {
            Exception error = null;
            form.Shown += delegate
            {
                form.BeginInvoke(new MethodInvoker(delegate
                {
                    try { whenShown(); } catch (Exception e) { error = e; }
                    form.Close();
                }));
            };
            Application.Run(form);
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        private class StayingPage : InteriorPage
        {
            public bool Stay = true;

            protected override void OnBeforeMoveNext(CancelEventArgs e)
            {
                e.Cancel = Stay;
            }
        }

        private class TestWizard : WizardForm
        {
            public readonly List<string> Events = new List<string>();
            public readonly StayingPage Staying = new StayingPage { Text = "staying" };

            public TestWizard()
            {
                wizardControl.Pages.AddRange(new WizardPage[] { new WelcomePage(), Staying, new InteriorPage { Text = "second" }, new CompletionPage() });
            }

            public WizardControl Wizard => wizardControl;

            public void Click(string button) => ((Button)wizardControl.Controls[button + "Button"]).PerformClick();

            protected override void OnSelectedPageChanged(WizardPageEventArgs e) => Events.Add(e.Page.Text);
            protected override void OnCancel(EventArgs e) => Events.Add("cancel");
            protected override void OnFinish(EventArgs e) => Events.Add("finish");
        }

        [Fact]
        public void Wizard_MovesThroughThePages_AndAPageThatCancelsStays()
        {
            var form = new TestWizard();
            Show(form, delegate
            {
                form.Click("next");
                form.Click("next");
                form.Staying.Stay = false;
                form.Click("next");
                form.Click("back");
                form.Click("cancel");
                form.Click("next");
                form.Click("next");
                form.Click("finish");
                using (var page = new Bitmap(form.Wizard.Width, form.Wizard.Height))
                {
                    form.Wizard.SelectedPage.DrawToBitmap(page, new Rectangle(Point.Empty, page.Size));
                    Assert.Equal(((Bitmap)form.Wizard.Watermark).GetPixel(5, 5), page.GetPixel(5, 5));
                }
            });
            Assert.Equal("Welcome to the Wizard,staying,second,staying,cancel,second,Completing the Wizard,finish",
                         string.Join(",", form.Events));
        }

        [Fact]
        public void Wizard_RefusesOtherControlsAndForeignPages()
        {
            using (var wizard = new WizardControl())
            {
                Assert.Contains("Button", Assert.Throws<ArgumentException>(() => wizard.Controls.Add(new Button())).Message);
                Assert.Throws<ArgumentException>(() => wizard.SelectedPage = new InteriorPage());
            }
        }

        [Fact]
        public void WizardPages_RemoveAtAndClear_TakeOutPagesOnly()
        {
            using (var wizard = new WizardControl())
            {
                var first = new InteriorPage();
                wizard.Pages.AddRange(new WizardPage[] { first, new InteriorPage(), new CompletionPage() });
                wizard.Pages.RemoveAt(0);
                Assert.False(wizard.Controls.Contains(first));
                Assert.Equal(2, wizard.Pages.Count);
                wizard.Pages.Clear();
                Assert.Equal(0, wizard.Pages.Count);
                Assert.Equal(5, wizard.Controls.Count);
            }
        }

        [Fact]
        public void FolderBrowserDialogEx_ReturnsOkAndTheSelectedPath_UnderAFolderMonoDoesNotKnow()
        {
            string dir = Path.GetTempPath().TrimEnd('/');
            var timer = new Timer { Interval = 300 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.AcceptButton != null);
                if (dialog != null)
                {
                    timer.Stop();
                    dialog.AcceptButton.PerformClick();
                }
            };
            timer.Start();
            using (var browser = new FolderBrowserDialogEx { RootFolder = SpecialFolder.Printers, SelectedPath = dir })
            {
                Assert.Equal(DialogResult.OK, browser.ShowDialog());
                Assert.Equal(dir, browser.SelectedPath);
            }
        }

        [Fact]
        public void FolderTreeView_ListsTheFoldersUnderItsRoot_AndExpandsANodeLazily()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sub1", "inner"));
            Directory.CreateDirectory(Path.Combine(dir, "sub2"));
            File.WriteAllText(Path.Combine(dir, "file.txt"), "");
            try
            {
                var tree = new FolderTreeView { RootFolder = SpecialFolder.Desktop };
                var form = new Form();
                form.Controls.Add(tree);
                Show(form, delegate
                {
                    TreeNode node = tree.Nodes.Cast<TreeNode>().Single();
                    foreach (string name in dir.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == name);
                        Assert.Equal(1, node.Nodes.Count);
                        node.Expand();
                    }
                    Assert.Equal("sub1 sub2", string.Join(" ", node.Nodes.Cast<TreeNode>().Select(n => n.Text)));
                    Assert.Equal(Path.Combine(dir, "sub1"), ((ShellItem)node.Nodes[0].Tag).Path);
                });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ThemedControlsAndButtonEx_Work()
        {
            var text = new RichTextBoxEx { Text = "text" };
            var button = new ButtonEx { AllowFocus = false, HideFocus = true };
            var form = new Form();
            form.Controls.AddRange(new Control[] { new TreeViewEx(), new ListViewEx(), text, button });
            Show(form, delegate
            {
                Assert.True(text.Focus());
                Assert.False(button.CanFocus);
            });
        }

        [Fact]
        public void SpecialFolderConverter_ListsTheFoldersAlphabetically_CommonAppDataOnce()
        {
            var values = TypeDescriptor.GetProperties(typeof(FolderTreeView))["RootFolder"].Converter.GetStandardValues().Cast<SpecialFolder>().ToList();
            Assert.Equal(1, values.Count(v => v == SpecialFolder.CommonAppData));
            Assert.Equal(values.Select(v => v.ToString()).OrderBy(s => s, StringComparer.InvariantCulture), values.Select(v => v.ToString()));
        }
    }
}
