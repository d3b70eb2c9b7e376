/*
 * Hosts a sequence of WizardPage controls above a fixed command bar of Back, Next, Finish and
 * Cancel buttons and an etched separator. Pages enter through the nested ControlCollection, which
 * rejects other control types and mirrors each added or removed page into Pages; the buttons and
 * separator go in through AddInternal. Every page change, whether from a button, a Move method or
 * the SelectedPage setter, runs through SetSelectedPageCore. That method raises
 * SelectedPageChanging, lets the target page veto or redirect, shows only the chosen page,
 * refreshes the buttons and raises SelectedPageChanged. Cancel and Finish only raise their events
 * and change no page themselves.
 */
using MISATIX.VELTADOR.Framework.WinForms.Design;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MISATIX.VELTADOR.Framework.WinForms;

[Designer(typeof(WizardControlDesigner))]
public class WizardControl : Control, ISupportInitialize
{
    private Button cancelButton;
    private Button backButton;
    private Button finishButton;
    private Image headerImage;
    /// <summary>
    /// True between BeginInit and EndInit; while it is set, OnControlAdded does not select newly
    /// added pages.
    /// </summary>
    private bool initializing;
    private int lastRemovedPageIndex;
    private Button nextButton;
    /// <summary>
    /// Ordered page list that drives navigation; ControlCollection keeps it in step with Controls.
    /// </summary>
    private WizardPageCollection pages;
    /// <summary>
    /// The current page, or null before the first selection. Button states and next/previous
    /// lookups are all computed from it.
    /// </summary>
    private WizardPage selectedPage;
    private EtchedLine separator;
    private Image watermark;
    /// <summary>
    /// Shared by all instances and loaded lazily by the static Default properties.
    /// </summary>
    private static Image defaultHeaderImage;
    private static Image defaultWatermark;
    /// <summary>
    /// Keys into the inherited Events list, one per custom event, so handlers are stored there
    /// rather than in delegate fields.
    /// </summary>
    private static readonly object cancel = new object();
    private static readonly object finish = new object();
    private static readonly object selectedPageChanged = new object();
    private static readonly object selectedPageChanging = new object();

    public WizardControl()
    {
        // Double-buffered user painting that redraws on resize. Selectable is cleared so the
        // wizard itself does not take focus, only its buttons and pages do.
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        SetStyle(ControlStyles.Selectable, false);
        this.headerImage = DefaultHeaderImage;
        this.pages = new WizardPageCollection(this);
        this.watermark = DefaultWatermark;
        // Layout is suspended while the children are built and resumed without forcing an
        // immediate layout pass.
        base.SuspendLayout();
        this.separator = new EtchedLine();
        this.separator.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        // These fixed coordinates fit the default size set below. Bottom and right anchoring keeps
        // the command bar in place when the control is resized.
        this.separator.Location = new Point(0, 0x13a);
        this.separator.Name = "separator";
        this.separator.Size = new Size(500, 2);
        this.separator.TabIndex = 0;
        this.backButton = new Button();
        this.backButton.AutoEllipsis = true;
        this.backButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        // Back and Next start disabled until a page is selected and UpdateButtonsState runs.
        this.backButton.Enabled = false;
        this.backButton.Location = new Point(0xfb, 0x148);
        this.backButton.Name = "backButton";
        this.backButton.Size = new Size(0x4b, 0x17);
        this.backButton.TabIndex = 1;
        this.backButton.Text = SR.GetString("BackButtonText");
        this.backButton.UseVisualStyleBackColor = true;
        this.backButton.Click += new EventHandler(this.OnBackButtonClick);
        this.nextButton = new Button();
        this.nextButton.AutoEllipsis = true;
        this.nextButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.nextButton.Enabled = false;
        this.nextButton.Location = new Point(0x146, 0x148);
        this.nextButton.Name = "nextButton";
        this.nextButton.Size = new Size(0x4b, 0x17);
        this.nextButton.TabIndex = 2;
        this.nextButton.Text = SR.GetString("NextButtonText");
        this.nextButton.UseVisualStyleBackColor = true;
        this.nextButton.Click += new EventHandler(this.OnNextButtonClick);
        this.finishButton = new Button();
        this.finishButton.AutoEllipsis = true;
        this.finishButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        // Finish shares Cancel's position, and UpdateButtonsState shows only one of the two at a
        // time.
        this.finishButton.Location = new Point(0x19d, 0x148);
        this.finishButton.Name = "finishButton";
        this.finishButton.Size = new Size(0x4b, 0x17);
        this.finishButton.TabIndex = 3;
        this.finishButton.Text = SR.GetString("FinishButtonText");
        this.finishButton.UseVisualStyleBackColor = true;
        this.finishButton.Visible = false;
        this.finishButton.Click += new EventHandler(this.OnFinishButtonClick);
        this.cancelButton = new Button();
        this.cancelButton.AutoEllipsis = true;
        this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.cancelButton.Location = new Point(0x19d, 0x148);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new Size(0x4b, 0x17);
        this.cancelButton.TabIndex = 4;
        this.cancelButton.Text = SR.GetString("CancelButtonText");
        this.cancelButton.UseVisualStyleBackColor = true;
        this.cancelButton.Click += new EventHandler(this.OnCancelButtonClick);
        this.Dock = DockStyle.Fill;
        this.Size = new Size(500, 0x169);
        this.TabStop = false;
        ((ControlCollection) this.Controls).AddInternal(this.cancelButton);
        ((ControlCollection) this.Controls).AddInternal(this.finishButton);
        ((ControlCollection) this.Controls).AddInternal(this.nextButton);
        ((ControlCollection) this.Controls).AddInternal(this.backButton);
        ((ControlCollection) this.Controls).AddInternal(this.separator);
        // The buttons and separator are added with AddInternal. That skips the WizardPage check in
        // ControlCollection.Add, so they are never registered as pages.
        base.ResumeLayout(false);
    }

    public virtual void BeginInit()
    {
        this.initializing = true;
    }

    /// <summary>
    /// Swaps in the nested collection that accepts only pages through Add and keeps Pages in sync.
    /// </summary>
    protected override Control.ControlCollection CreateControlsInstance() =>
        new ControlCollection(this);

    public virtual void EndInit()
    {
        this.initializing = false;
    }

    /// <summary>
    /// Classifies a point as Back, Next, Cancel, the selected page or the empty strip along the
    /// bottom. Any other child, or a point outside the client area, comes back without HitTest
    /// being set here.
    /// </summary>
    public virtual WizardHitInfo GetHitInfo(Point pt)
    {
        WizardHitInfo info = new WizardHitInfo(pt);
        if (base.ClientRectangle.Contains(pt))
        {
            Control childAtPoint = this.GetChildAtPoint(pt);
            if (childAtPoint != null)
            {
                if (childAtPoint == this.backButton)
                {
                    info.HitTest = WizardHitTest.BackButton;
                    return info;
                }
                if (childAtPoint == this.nextButton)
                {
                    info.HitTest = WizardHitTest.NextButton;
                    return info;
                }
                if (childAtPoint == this.cancelButton)
                {
                    info.HitTest = WizardHitTest.CancelButton;
                    return info;
                }
                if (childAtPoint == this.selectedPage)
                {
                    info.HitTest = WizardHitTest.WizardPage;
                }
                return info;
            }
            // No child is under the point, so a point within CommandAreaAndDividerHeight of the
            // bottom edge lies in the button strip.
            if (pt.Y >= (base.Height - WizardMetrics.CommandAreaAndDividerHeight))
            {
                info.HitTest = WizardHitTest.CommandButtonArea;
            }
        }
        return info;
    }

    protected virtual WizardPage GetNextPage()
    {
        // With no selection, SelectedPageIndex is -1, so the next page is the first one. With
        // three pages and index 2 selected, index 3 is past the end and null is returned.
        int index = this.SelectedPageIndex + 1;
        if ((this.pages.Count > 0) && (index <= (this.pages.Count - 1)))
        {
            return this.pages[index];
        }
        return null;
    }

    protected virtual WizardPage GetPreviousPage()
    {
        // With no selection the index becomes -2, so null is returned.
        int index = this.SelectedPageIndex - 1;
        if ((this.pages.Count > 0) && (index >= 0))
        {
            return this.pages[index];
        }
        return null;
    }

    /// <summary>
    /// Jumps straight to the first page without consulting OnBeforeMoveNext or OnBeforeMoveBack;
    /// only SelectedPageChanging and OnBeforeDisplay can stop it. Returns false when there are no
    /// pages.
    /// </summary>
    public bool MoveToFirstPage()
    {
        return ((this.pages.Count > 0) && this.SetSelectedPageCore(this.selectedPage, this.pages[0], WizardPageEventReason.Programmatic));
    }

    public bool MoveToLastPage()
    {
        return ((this.pages.Count > 0) && this.SetSelectedPageCore(this.selectedPage, this.pages[this.pages.Count - 1], WizardPageEventReason.Programmatic));
    }

    public bool MoveToNextPage()
    {
        return this.MoveToNextPage(WizardPageEventReason.Programmatic);
    }

    /// <summary>
    /// The current page is asked first through OnBeforeMoveNext. Setting Cancel there keeps the
    /// current page and returns false before any selection event is raised.
    /// </summary>
    protected bool MoveToNextPage(WizardPageEventReason reason)
    {
        WizardPage nextPage = this.GetNextPage();
        if (nextPage == null)
        {
            return false;
        }
        if (this.selectedPage != null)
        {
            CancelEventArgs e = new CancelEventArgs();
            this.selectedPage.OnBeforeMoveNext(e);
            if (e.Cancel)
            {
                return false;
            }
        }
        return this.SetSelectedPageCore(this.selectedPage, nextPage, reason);
    }

    public bool MoveToPreviousPage()
    {
        return this.MoveToPreviousPage(WizardPageEventReason.Programmatic);
    }

    /// <summary>
    /// Mirrors MoveToNextPage, consulting OnBeforeMoveBack instead.
    /// </summary>
    protected bool MoveToPreviousPage(WizardPageEventReason reason)
    {
        WizardPage previousPage = this.GetPreviousPage();
        if (previousPage == null)
        {
            return false;
        }
        if (this.selectedPage != null)
        {
            CancelEventArgs e = new CancelEventArgs();
            this.selectedPage.OnBeforeMoveBack(e);
            if (e.Cancel)
            {
                return false;
            }
        }
        return this.SetSelectedPageCore(this.selectedPage, previousPage, reason);
    }

    private void OnBackButtonClick(object sender, EventArgs e)
    {
        // The result is ignored; a vetoed move leaves the current page in place.
        this.MoveToPreviousPage(WizardPageEventReason.BackButtonClick);
    }

    protected virtual void OnCancel(EventArgs e)
    {
        EventHandler handler = this.Events[cancel] as EventHandler;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    private void OnCancelButtonClick(object sender, EventArgs e)
    {
        this.OnCancel(EventArgs.Empty);
    }

    protected override void OnControlAdded(ControlEventArgs e)
    {
        WizardPage control = e.Control as WizardPage;
        if (control != null)
        {
            // Every page starts hidden, and only SetSelectedPageCore makes one visible.
            control.Visible = false;
            // In the designer, each page dropped onto the control becomes selected so it can be
            // edited. This is skipped during initialization, so loading saved pages does not step
            // through each of them.
            if (base.DesignMode && !this.IsInitializing)
            {
                this.SelectedPage = control;
            }
        }
        base.OnControlAdded(e);
    }

    protected virtual void OnFinish(EventArgs e)
    {
        EventHandler handler = this.Events[finish] as EventHandler;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    private void OnFinishButtonClick(object sender, EventArgs e)
    {
        this.OnFinish(EventArgs.Empty);
    }

    /// <summary>
    /// When the handle is created and nothing is selected yet, the first page is selected so the
    /// wizard opens on it.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
        if (this.selectedPage == null)
        {
            this.MoveToFirstPage();
        }
        base.OnHandleCreated(e);
    }

    private void OnNextButtonClick(object sender, EventArgs e)
    {
        this.MoveToNextPage(WizardPageEventReason.NextButtonClick);
    }

    protected virtual void OnSelectedPageChanged(WizardPageEventArgs e)
    {
        WizardPageEventHandler handler = this.Events[selectedPageChanged] as WizardPageEventHandler;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    protected virtual void OnSelectedPageChanging(WizardPageCancelEventArgs e)
    {
        WizardPageCancelEventHandler handler = this.Events[selectedPageChanging] as WizardPageCancelEventHandler;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    /// <summary>
    /// Returns true only when a page was actually shown. SelectedPageChanging handlers may cancel
    /// or replace e.Page, and a null e.Page also aborts the change.
    /// </summary>
    protected virtual bool SetSelectedPageCore(WizardPage prevPage, WizardPage page, WizardPageEventReason reason)
    {
        WizardPageCancelEventArgs e = new WizardPageCancelEventArgs(prevPage, page, reason);
        this.OnSelectedPageChanging(e);
        if (e.Cancel || (e.Page == null))
        {
            return false;
        }
        // OnBeforeDisplay may redirect e.Page to another page. The loop calls OnBeforeDisplay on
        // each new target until one accepts without redirecting, so a jump from A to C still lets
        // C veto or redirect.
        do
        {
            page = e.Page;
            page.OnBeforeDisplay(e);
            if (e.Cancel || (e.Page == null))
            {
                return false;
            }
        }
        while (page != e.Page);
        this.selectedPage = page;
        // The page is sized to DisplayRectangle, which is the client area minus the command bar.
        this.selectedPage.Bounds = this.DisplayRectangle;
        this.selectedPage.Visible = true;
        // Hides any other page still visible, so only one page shows at a time.
        foreach (WizardPage page2 in this.pages)
        {
            if ((page2 != this.selectedPage) && page2.Visible)
            {
                page2.Visible = false;
            }
        }
        // Runs before SelectedPageChanged so that handlers see the button states for the new page.
        this.UpdateButtonsState();
        // Reports the page actually shown, which may differ from the one first requested.
        WizardPageEventArgs args = new WizardPageEventArgs(prevPage, page, reason);
        this.OnSelectedPageChanged(args);
        if (page != null)
        {
            page.OnAfterDisplay(args);
        }
        return true;
    }

    /// <summary>
    /// Lets the designer leave default images out of generated code.
    /// </summary>
    private bool ShouldSerializeHeaderImage() => 
        (this.HeaderImage != DefaultHeaderImage);

    private bool ShouldSerializeWatermark() => 
        (this.Watermark != DefaultWatermark);

    internal void UpdateButtonsState()
    {
        // flag marks the start of the sequence (a WelcomePage or no previous page), and flag2
        // marks the end (a CompletionPage or no next page). Outside design mode, each page's Allow
        // and ShowNavigationButtons properties further restrict the buttons; in design mode
        // navigation stays open so every page can be reached. selectedPage is dereferenced here,
        // so a page must be selected first.
        bool flag = (this.selectedPage is WelcomePage) || (this.GetPreviousPage() == null);
        bool flag2 = (this.selectedPage is CompletionPage) || (this.GetNextPage() == null);
        this.backButton.Enabled = !flag && (this.selectedPage.AllowMovePrevious || base.DesignMode);
        this.backButton.Visible = this.selectedPage.ShowNavigationButtons || base.DesignMode;
        this.nextButton.Enabled = !flag2 && (this.selectedPage.AllowMoveNext || base.DesignMode);
        this.nextButton.Visible = !flag2 && (this.selectedPage.ShowNavigationButtons || base.DesignMode);
        // At the end of the sequence Finish shows and Cancel hides, otherwise Cancel shows. In
        // design mode Cancel always shows and Finish never does.
        this.finishButton.Enabled = flag2 && !base.DesignMode;
        this.finishButton.Visible = flag2 && !base.DesignMode;
        this.cancelButton.Enabled = (this.selectedPage != null) && this.selectedPage.AllowCancel;
        this.cancelButton.Visible = !flag2 || base.DesignMode;
    }

    /// <summary>
    /// This and the following overrides only hide inherited members from the property grid and the
    /// editor; their behaviour is the base behaviour.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public override AnchorStyles Anchor
    {
        get => 
            base.Anchor;
        set
        {
            base.Anchor = value;
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public override Image BackgroundImage
    {
        get => 
            base.BackgroundImage;
        set
        {
            base.BackgroundImage = value;
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public override ImageLayout BackgroundImageLayout
    {
        get => 
            base.BackgroundImageLayout;
        set
        {
            base.BackgroundImageLayout = value;
        }
    }

    [Description("The text displayed on the Cancel button."), Category("Appearance")]
    public string CancelText
    {
        get => 
            this.cancelButton.Text;
        set
        {
            this.cancelButton.Text = value;
        }
    }

    /// <summary>
    /// Loaded once from resources on first access and shared by every instance; HeaderImage falls
    /// back to it when set to null.
    /// </summary>
    public static Image DefaultHeaderImage
    {
        get
        {
            if (defaultHeaderImage == null)
            {
                defaultHeaderImage = Resources.HeaderImage;
            }
            return defaultHeaderImage;
        }
    }

    public static Image DefaultWatermark
    {
        get
        {
            if (defaultWatermark == null)
            {
                defaultWatermark = Resources.Watermark;
            }
            return defaultWatermark;
        }
    }

    /// <summary>
    /// Excludes the command bar at the bottom. SetSelectedPageCore sizes the selected page to this
    /// area.
    /// </summary>
    public override Rectangle DisplayRectangle
    {
        get
        {
            Rectangle displayRectangle = base.DisplayRectangle;
            displayRectangle.Height -= WizardMetrics.CommandAreaAndDividerHeight;
            return displayRectangle;
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(typeof(DockStyle), "Fill")]
    public override DockStyle Dock
    {
        get => 
            base.Dock;
        set
        {
            base.Dock = value;
        }
    }

    [Description("The text displayed on the Finish button."), Category("Appearance")]
    public string FinishText
    {
        get => 
            this.finishButton.Text;
        set
        {
            this.finishButton.Text = value;
        }
    }

    [Description("The image displayed in the header section of interior wizard pages."), Category("Appearance")]
    public Image HeaderImage
    {
        get => 
            this.headerImage;
        set
        {
            // Null resets to the default, so HeaderImage never returns null. The selected page is
            // invalidated so it redraws with the new image.
            if (value == null)
            {
                value = DefaultHeaderImage;
            }
            if (this.headerImage != value)
            {
                this.headerImage = value;
                if (this.selectedPage != null)
                {
                    this.selectedPage.Invalidate();
                }
            }
        }
    }

    [Browsable(false)]
    public virtual bool IsInitializing =>
        this.initializing;

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public Point Location
    {
        get => 
            base.Location;
        set
        {
            base.Location = value;
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public override Size MaximumSize
    {
        get => 
            base.MaximumSize;
        set
        {
            base.MaximumSize = value;
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public override Size MinimumSize
    {
        get => 
            base.MinimumSize;
        set
        {
            base.MinimumSize = value;
        }
    }

    [Description("The text displayed on the Next button."), Category("Appearance")]
    public string NextText
    {
        get => 
            this.nextButton.Text;
        set
        {
            this.nextButton.Text = value;
        }
    }

    [Browsable(false)]
    public WizardPageCollection Pages =>
        this.pages;

    [Description("The text displayed on the Previous button."), Category("Appearance")]
    public string PrevousText
    {
        get => 
            this.backButton.Text;
        set
        {
            this.backButton.Text = value;
        }
    }
    
    /// <summary>
    /// A control that is not a child throws. Null is passed on to SelectedPageChanging handlers and
    /// fails unless they supply a page. The boolean result is discarded, so a vetoed change leaves
    /// the old page selected without any error.
    /// </summary>
    [Browsable(false)]
    public WizardPage SelectedPage
    {
        get => 
            this.selectedPage;
        set
        {
            if ((value != null) && !this.Controls.Contains(value))
            {
                throw new ArgumentException(SR.GetString("InvalidWizardPageOwner"));
            }
            this.SetSelectedPageCore(this.selectedPage, value, WizardPageEventReason.Programmatic);
        }
    }
    
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    public int SelectedPageIndex
    {
        get
        {
            // Returns -1 when nothing is selected.
            if (this.selectedPage != null)
            {
                return this.pages.IndexOf(this.selectedPage);
            }
            return -1;
        }
        set
        {
            // Valid values run from 0 to Count - 1, so on an empty collection every value throws.
            if ((value < 0) || (value > (this.pages.Count - 1)))
            {
                throw new ArgumentOutOfRangeException("value");
            }
            this.SelectedPage = this.pages[value];
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public int TabIndex
    {
        get => 
            base.TabIndex;
        set
        {
            base.TabIndex = value;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DefaultValue(false)]
    public bool TabStop
    {
        get => 
            base.TabStop;
        set
        {
            base.TabStop = value;
        }
    }

    [Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public override string Text
    {
        get => 
            base.Text;
        set
        {
            base.Text = value;
        }
    }

    [Category("Appearance"), Description("The image displayed on the left of the Welcome and Completion pages.")]
    public Image Watermark
    {
        get => 
            this.watermark;
        set
        {
            // Null resets to the default watermark, so Watermark never returns null.
            if (value == null)
            {
                value = DefaultWatermark;
            }
            if (this.watermark != value)
            {
                this.watermark = value;
                if (this.selectedPage != null)
                {
                    this.selectedPage.Invalidate();
                }
            }
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public event EventHandler BackColorChanged
    {
        add
        {
            base.BackColorChanged += value;
        }
        remove
        {
            base.BackColorChanged -= value;
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public event EventHandler BackgroundImageChanged
    {
        add
        {
            base.BackgroundImageChanged += value;
        }
        remove
        {
            base.BackgroundImageChanged -= value;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public event EventHandler BackgroundImageLayoutChanged
    {
        add
        {
            base.BackgroundImageLayoutChanged += value;
        }
        remove
        {
            base.BackgroundImageLayoutChanged -= value;
        }
    }

    /// <summary>
    /// Custom events store their handlers in Events under the static keys; the matching On methods
    /// fetch and invoke them.
    /// </summary>
    [Category("Action"), Description("Occcurs when the Cancel button is clicked.")]
    public event EventHandler Cancel
    {
        add
        {
            base.Events.AddHandler(cancel, value);
        }
        remove
        {
            base.Events.RemoveHandler(cancel, value);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public event EventHandler DockChanged
    {
        add
        {
            base.DockChanged += value;
        }
        remove
        {
            base.DockChanged -= value;
        }
    }

    [Description("Occcurs when the Finish button is clicked."), Category("Action")]
    public event EventHandler Finish
    {
        add
        {
            base.Events.AddHandler(finish, value);
        }
        remove
        {
            base.Events.RemoveHandler(finish, value);
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public event KeyEventHandler KeyDown
    {
        add
        {
            base.KeyDown += value;
        }
        remove
        {
            base.KeyDown -= value;
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public event KeyPressEventHandler KeyPress
    {
        add
        {
            base.KeyPress += value;
        }
        remove
        {
            base.KeyPress -= value;
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public event KeyEventHandler KeyUp
    {
        add
        {
            base.KeyUp += value;
        }
        remove
        {
            base.KeyUp -= value;
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public event EventHandler LocationChanged
    {
        add
        {
            base.LocationChanged += value;
        }
        remove
        {
            base.LocationChanged -= value;
        }
    }

    [Description("Occurs after the selected WizardPage has been changed."), Category("Action")]
    public event WizardPageEventHandler SelectedPageChanged
    {
        add
        {
            base.Events.AddHandler(selectedPageChanged, value);
        }
        remove
        {
            base.Events.RemoveHandler(selectedPageChanged, value);
        }
    }

    [Description("Occurs when the selected WizardPage is about to be changed."), Category("Action")]
    public event WizardPageCancelEventHandler SelectedPageChanging
    {
        add
        {
            base.Events.AddHandler(selectedPageChanging, value);
        }
        remove
        {
            base.Events.RemoveHandler(selectedPageChanging, value);
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public event EventHandler TabIndexChanged
    {
        add
        {
            base.TabIndexChanged += value;
        }
        remove
        {
            base.TabIndexChanged -= value;
        }
    }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public event EventHandler TabStopChanged
    {
        add
        {
            base.TabStopChanged += value;
        }
        remove
        {
            base.TabStopChanged -= value;
        }
    }

    /// <summary>
    /// Keeps Controls and Pages in step, so a page added through the designer or from code lands in
    /// both lists.
    /// </summary>
    public class ControlCollection : Control.ControlCollection
    {
        private WizardControl owner;

        public ControlCollection(WizardControl owner) : base(owner)
        {
            this.owner = owner;
        }

        public override void Add(Control value)
        {
            // Non-page controls are rejected, with a message that names their type.
            if (!(value is WizardPage))
            {
                throw new ArgumentException(string.Format(SR.GetString("InvalidWizardPageType"), value.GetType().Name));
            }
            base.Add(value);
            // The page is registered in Pages only if base.Add actually added it.
            if (this.Contains(value))
            {
                this.owner.Pages.AddInternal((WizardPage) value);
            }
        }

        /// <summary>
        /// Used by the constructor for the buttons and separator, which must stay out of Pages.
        /// </summary>
        internal void AddInternal(Control value)
        {
            base.Add(value);
        }

        public override void Remove(Control value)
        {
            if (value is WizardPage)
            {
                // The index is read before RemoveInternal drops the page from Pages.
                this.owner.lastRemovedPageIndex = this.owner.Pages.IndexOf((WizardPage) value);
                this.owner.Pages.RemoveInternal((WizardPage) value);
            }
            base.Remove(value);
        }
    }
}
