using System;
using System.Windows.Controls;
using System.Windows;
using IAStorUtil;
using IAStorViewModel;
using IAStorViewModel.DialogViewModels;


namespace IAStorUI.Pages.Dialogs.CreateWizardTool
{
    public partial class CreateWizard : BasePopup
    {
        private double FudgeFactor = 150;

        /// <summary>
        /// Starts on tab 0. Navigation below steps the index by one, so tab order must stay select
        /// type, configure, confirm.
        /// </summary>
        public CreateWizard()
        {
            InitializeComponent();

            // Need a hack here to restore window resizing
            // See http://stackoverflow.com/questions/3107548/restore-window-resizing-in-window-created-with-style-windowstylenone
            this.MaxHeight = double.PositiveInfinity;
            this.MaxWidth = double.PositiveInfinity;

            CreateWizardTabControl.SelectedIndex = 0;

            SourceInitialized += new EventHandler(CreateWizard_SourceInitialized);
            CreateWizardTabControl.SelectionChanged += new SelectionChangedEventHandler(CreateWizardTabControl_SelectionChanged);
        }

        /// <summary>
        /// Runs once a window handle exists. If view model setup fails, the window closes before
        /// any button handlers are attached.
        /// </summary>
        void CreateWizard_SourceInitialized(object sender, EventArgs e)
        {
            BaseViewModel bvm = DataContext as BaseViewModel;
            if (bvm != null)
            {
                if (!bvm.InitializeViewModel())
                {
                    // Close this view, something bad is occurring
                    this.Close();
                    return;
                }
            }

            // Setting the minimum height and width. 
            // Measures height/width and sets TabControl minimum height/width accordingly. 
            // Remembers original width/height. Later checks TabItem width/height and adjusts accordingly.  
            SetDimensions();

            // Prevent the resizing of the window, 
            // this does not prevent the user from reducing screen resolution in the settings that would reduce the size of the window
            this.ResizeMode = ResizeMode.NoResize;

            // Subscribe to the selection changed event for all buttons
            this.SelectTypeUserControl.SelectTypeNextButton.Click += new RoutedEventHandler(Navigate_SelectionChanged);
            this.SelectTypeUserControl.SelectTypeCancelButton.Click += new RoutedEventHandler(Navigate_SelectionChanged);

            this.ConfigureUserControl.ConfigureBackButton.Click += new RoutedEventHandler(Navigate_SelectionChanged);
            this.ConfigureUserControl.ConfigureNextButton.Click += new RoutedEventHandler(Navigate_SelectionChanged);
            this.ConfigureUserControl.ConfigureCancelButton.Click += new RoutedEventHandler(Navigate_SelectionChanged);

            this.ConfirmUserControl.ConfirmBackButton.Click += new RoutedEventHandler(Navigate_SelectionChanged);
            this.ConfirmUserControl.ConfirmCreateButton.Click += new RoutedEventHandler(ConfirmCreateButton_Click);
            this.ConfirmUserControl.ConfirmCancelButton.Click += new RoutedEventHandler(Navigate_SelectionChanged);
        }
        
        /// <summary>
        /// Changes tab focus as the buttons on the page are clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Navigate_SelectionChanged(Object sender, RoutedEventArgs e)
        {
            // Routing depends on the button Name strings. Renaming a button in XAML silently turns
            // its click into a no-op.
            Button b = sender as Button;
            if (b != null)
            {
                // Next and back only move the index by one. Nothing here checks the upper bound,
                // so the last tab relies on having no Next button.
                if (CreateWizardTabControl.SelectedIndex >= 0)
                {
                    if (b.Name.Equals("SelectTypeNextButton") || b.Name.Equals("ConfigureNextButton"))
                    {
                        CreateWizardTabControl.SelectedIndex++;
                    }
                    else if (b.Name.Equals("ConfigureBackButton") || b.Name.Equals("ConfirmBackButton"))
                    {
                        CreateWizardTabControl.SelectedIndex--;
                    }
                    else if (b.Name.Equals("ConfigureCancelButton") || b.Name.Equals("ConfirmCancelButton") || b.Name.Equals("SelectTypeCancelButton"))
                    {
                        this.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Changes pages based on changes to the tab selection index.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateWizardTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Sets Minimum Width on the tab control based on the assumption that the configure page is the widest and tallest of the three tabs.
        /// Sets the minimum height/width for the tab control. First a measurement is taken which is retained. Later the height/width is 
        /// readjusted with the TabItem's as a limit and then another measurement is taken. 
        /// </summary>
        private void SetDimensions()
        {
            // Initialize size of desired dimension to max-possible value
            Size s = new Size();
            s.Height = Double.PositiveInfinity;
            s.Width = Double.PositiveInfinity;

            // Temporarily limit the width of warning icons for the measuring to give more space for the list disks 
            // while still being able to measure the performance warning properly
            ConfigureUserControl.ExistingArrayDiskCoercionWarning.MaxWidth = 350;
            ConfigureUserControl.VolumeSizeDiskCoercionWarning.MaxWidth = 350;
            ConfigureUserControl.OromWarning.MaxWidth = 350;
            ConfigureUserControl.PerformanceWarning.MaxWidth = 350;
            ConfigureUserControl.Measure(s);
            
            // Example: a desired height of 400 with caption 23 and border 1 gives 400+23+1+2 =
            // 426. Adding FudgeFactor gives 576, which is then capped by the owner's height.
            double measuredHeight = ConfigureUserControl.DesiredSize.Height + SystemParameters.CaptionHeight + 
                                    SystemParameters.BorderWidth + 2;
            measuredHeight += FudgeFactor;

            double maxHeight = this.Owner.ActualHeight - (2 * SystemParameters.CaptionHeight + SystemParameters.BorderWidth);

            if (measuredHeight > maxHeight)
            {
                measuredHeight = maxHeight;
            }

            // The size of the horizontal tabs
            int TabsWidth = 150;
            CreateWizardTabControl.Tag = TabsWidth;

            // Calculation width and height based off of size of tallest window
            double MeasuredWidth = TabsWidth + ConfigureUserControl.DesiredSize.Width + 2 * SystemParameters.BorderWidth + 2;
            // Example: a desired width of 500 with border 1 and scroll width 17 gives
            // 150+500+2+2+34+20 = 708. That is below 800, so it is raised to 800.
            MeasuredWidth += (2 * SystemParameters.ScrollWidth) + 20;
            if(MeasuredWidth < 800)
            {
                MeasuredWidth = 800;
            }

            // The owner cap is applied after the 800 minimum, so a narrow owner wins over the
            // minimum.
            double maxWidth = this.Owner.ActualWidth - 2 * (SystemParameters.CaptionHeight + SystemParameters.BorderWidth);

            if (MeasuredWidth > maxWidth)
            {
                MeasuredWidth = maxWidth;
            }
          
            this.MinWidth = MeasuredWidth;
            this.MaxWidth = MeasuredWidth;
            this.MinHeight = measuredHeight;
            this.MaxHeight = measuredHeight;

            // If using default window size, position windows at top left corner
            Double offsetV = this.Owner.Top;
            Double offsetH = this.Owner.Left;

            // Top and Left of a maximized window are not its on-screen position, so centring is
            // done from the screen origin instead.
            if (this.Owner.WindowState.Equals(WindowState.Maximized))
            {
                offsetV = 0.0;
                offsetH = 0.0;
            }

            // Centres on the owner. Example: an owner height of 900 and measured height of 700
            // gives Top = offsetV + 100.
            this.Top =  offsetV + (this.Owner.ActualHeight - measuredHeight) / 2;
            this.Left = offsetH + (this.Owner.ActualWidth - MeasuredWidth) / 2;
        }

        /// <summary>
        /// The wizard closes whether creation succeeds or fails. The failure message is shown
        /// first.
        /// </summary>
        private void ConfirmCreateButton_Click(object sender, RoutedEventArgs e)
        {
            CreateWizardViewModel vm = DataContext as CreateWizardViewModel;
            if (vm != null && !vm.Create())
            {
                Actions.FailedAction.FailedActionMessage(null, vm.FailureMessage);
            }
            this.Close();
        }
    }
}
