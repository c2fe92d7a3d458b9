using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Autorun
{
    /// <summary>
    /// Base pane which all child panes inherit from.  Includes the caption control, the
    /// concept of "active" and the pane-change event handling, and paints with double buffering.
    /// </summary>
    public class PaneBase : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Pane caption
        /// </summary>
        protected PaneCaption myCaption;
        /// <summary>
        /// Parent pane, so we can see who showed us and can interact with them
        /// </summary>
        protected IPresenter _parent;
        /// <summary>
        /// Server proxy object to talk with master control panel
        /// </summary>
        protected ServerManagement _proxy;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
                components.Dispose();

            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds internal controls and adjusts properties so we can use this as a pane.
        /// </summary>
        private void InitializeComponent()
        {
            this.myCaption = new PaneCaption();
            this.SuspendLayout();
            // 
            // myCaption
            // 
            this.myCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.myCaption.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.myCaption.Location = new System.Drawing.Point(0, 0);
            this.myCaption.Name = "myCaption";
            this.myCaption.Size = new System.Drawing.Size(148, 23);
            this.myCaption.TabIndex = 0;
            this.myCaption.Text = "paneCaption1";
            // 
            // PaneBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.myCaption});
            this.DoubleBuffered = true;
            this.Name = "PaneBase";
            this.Size = new System.Drawing.Size(148, 198);
            this.ResumeLayout(false);

        }


 #region Construction and Destruction

        /// <summary>
        /// Initializes control and property data.
        /// </summary>
        public PaneBase()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //
            // Redraw the control itself, not the kids (double buffering)
            this.SetStyle( ControlStyles.ResizeRedraw |  ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true );
        }

        /// <summary>
        /// Initialize critical item to pane.  In templates, call this when showing the control so
        /// it can hook up to everything else, then pass the results to ShowPane
        /// This function is virtual so browse panes can do more on it.
        /// </summary>
        /// <param name="sender">Sender for init</param>
        /// <param name="e">Initial event args</param>
        public virtual bool Initialize( IPresenter sender, ShowPaneEventArgs e )
        {
            // Grab the sender because it's where the pane showed us, and we have to send
            // it back the ChangePane request, so store it now before anything else can happen.
            _parent = sender;
            // Every call adds another handler, and Terminate removes only one. Call this once per
            // showing. A null sender throws here, before anything is hooked.
            _parent.OnChangingPane += new ChangePaneEventHandler( _parent_OnChangingPane );

            // All done
            return true;
        }

        /// <summary>
        /// Standard handler for changing pane requests -- we default to allowing
        /// any
        /// </summary>
        /// <param name="sender">Who sent</param>
        /// <param name="e">What they sent</param>
        protected void _parent_OnChangingPane(object sender, ChangePaneEventArgs e)
        {
            // Fine

            e.Cancel = false;
        }

        /// <summary>
        /// Unhooks and closes any active references to things back on the custom form in case
        /// we don't die completely when it closes.
        /// </summary>
        public virtual void Terminate()
        {
            // Nothing to cancel in the base if anyone is listening after we die, so unhook the
            // event handler if it's on.

            // 1) Null server, we own that but since we apparently want out...
            _proxy = null;
            
            // 2) Unhook parent, it's alive and we need to close the door after us
            if ( _parent != null )
            {
                // A fresh delegate still unhooks the earlier one, because delegates compare equal
                // on target and method. The null check lets Terminate run before Initialize, or
                // twice, without throwing.
                _parent.OnChangingPane -= new ChangePaneEventHandler( _parent_OnChangingPane );
            }

            // Now make sure it doesn't point at a dead body after we die
            _parent = null;
        }

        #endregion


 #region Public Properties

        /// <summary>
        /// A hacked override for getting the PaneCaption
        /// </summary>
        [Category("Appearance"),
        Description("The pane caption.") ]
        public PaneCaption CaptionControl
        {
            get { return myCaption; }
        }

        /// <summary>
        /// The caption text, routed through the PaneCaption object itself.
        /// </summary>
        [Category("Appearance"),
        Description("The pane caption.") ]
        public string Caption
        {
            get { return myCaption.Text; }
            set { myCaption.Text = value; }
        }


        /// <summary>
        /// Grab the passthrough pane property.  Since PaneBase sets the IsActive property on us
        /// when we enter and leave, we want our owner to know.
        /// </summary>
        [Category("Appearance"), DefaultValue( false ),
        Description( "The active state of the Pane, draws the caption with different gradient colors." ) ]
        public bool Active
        {
            // Read-only, because the caption state is set only by OnEnter and OnLeave.
            get { return myCaption.Active; }
        }

        #endregion


 #region Overrides

        /// <summary>
        /// enter occurs, tell the caption we're active.
        /// </summary>
        /// <param name="e">Not used.</param>
        override protected void OnEnter(EventArgs e)
        {
            base.OnEnter (e);
            // Set after the base call, so Enter subscribers still see the old caption state.
            myCaption.Active = true;
        }

        /// <summary>
        /// Leave occurs, tell the caption we're inactive.
        /// </summary>
        /// <param name="e">Not used.</param>
        override protected void OnLeave(EventArgs e)
        {
            base.OnLeave (e);
            myCaption.Active = false;
        }

        /// <summary>
        /// Draw the pane with a border around it.
        /// </summary>
        /// <param name="e">Not used.</param>
        override protected void OnPaint(PaintEventArgs e)
        {
            // DrawRectangle covers width plus one pixels, so subtracting one keeps the right and
            // bottom edges visible. For 148 by 198 this gives 0,0,147,197.
            Rectangle rect = new Rectangle( 0, 0, Width-1, Height-1 );
            // Moves the border inside the dock padding but one pixel short of it. With padding 4
            // it shrinks by 3 per side, giving 3,3,141,191.
            rect.Inflate( -this.DockPadding.All+1, -this.DockPadding.All+1 );

            e.Graphics.DrawRectangle ( SystemPens.ControlDark, rect );
            
            // The border is drawn first, so Paint subscribers draw over it.
            base.OnPaint (e);
        }


        /// <summary>
        /// Resizes child controls, kind of hackish but resizes our caption.
        /// </summary>
        /// <param name="e">Not used.</param>
        override protected void OnResize( EventArgs e )
        {
            // Pass it up
            base.OnResize( e );

            // Fix caption when resizing
            if ( DesignMode )
                myCaption.Width = this.Width;
        }

        #endregion
    }
}
