namespace IAStorUI.Pages.Dialogs
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// SimplePopup.xaml 的交互逻辑
    /// </summary>
    public partial class SimplePopup : BasePopup
    {
        private string helpLink;

        /// <summary>
        /// Initializes a new instance of the SimplePopup class.
        /// Creates a Popup Box used to tell the user about some content.
        /// </summary>
        /// <param name="title">Popup Box title.</param>
        /// <param name="content">Primary content.</param>
        /// <param name="helpTopic">URL link to the corresponding help topic</param>
        /// <param name="buttons">Specifies which buttons to include on the Popup.</param>
        /// <param name="icon">Specifies which icon to display. Default is no icon.</param>
        public SimplePopup(string title, string content, string helpTopic, SimplePopupButton buttons, SimplePopupIcon icon = SimplePopupIcon.None)
        {
            this.FlowDirection = CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            this.InitializeComponent();

            // Set title which is already provided by Window.
            if (!string.IsNullOrEmpty(title))
            {
                this.Title = title;
            }

            // Set the content and image depending on what was passed in.
            if (!string.IsNullOrEmpty(content))
            {
                this.AddContentItem(icon, content);
            }

            // Show the help button and connect it to the provided help topic.
            if (!string.IsNullOrEmpty(helpTopic))
            {
                this.HelpButton.Visibility = Visibility.Visible;
                this.helpLink = string.Format(CultureInfo.CurrentCulture, "{0}", helpTopic);
            }

            // Show/Hide Buttons as needed.
            this.ShowHideButtons(buttons);
        }

        /// <summary>
        /// Gets the result of the user's button press
        /// </summary>
        public SimplePopupResult Result { get; private set; }

        /// <summary>
        /// launch another full help window with the specific help topic
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="e">event args</param>
        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.LaunchHelp(this.helpLink); 
        }

        /// <summary>
        /// Adds additional content as items in the Stack Panel
        /// </summary>
        /// <param name="icon">Icon used to identify the general level of the content.</param>
        /// <param name="contentText">Text related to the general content of the popup.</param>
        public void AddContentItem(SimplePopupIcon icon, string contentText)
        {
            int itemCount = this.ContentItems.Children.Count;

            WrapPanel newItem = new WrapPanel();
            newItem.VerticalAlignment = VerticalAlignment.Top;
            newItem.HorizontalAlignment = HorizontalAlignment.Left;
            newItem.Margin = new Thickness(0, 10, 0, 0);

            BulletDecorator bulletDecorator = new BulletDecorator();
            Image image = new Image();
            switch (icon)
            {
                case SimplePopupIcon.Info:
                    image.Style = (System.Windows.Style)this.FindResource("InformationImage");
                    break;
                case SimplePopupIcon.Warning:
                    image.Style = (System.Windows.Style)this.FindResource("WarningImage");
                    break;
                case SimplePopupIcon.Error:
                    image.Style = (System.Windows.Style)this.FindResource("ErrorImage");
                    break;
            }

            // Automation ID used by automation to access elements.
            AutomationProperties.SetAutomationId(image, string.Format(CultureInfo.InvariantCulture, "Image{0}", itemCount));
            bulletDecorator.Bullet = image;

            TextBlock textBox = new TextBlock();
            textBox.Text = string.Format(CultureInfo.CurrentCulture, "{0}", contentText);
            textBox.Margin = new Thickness(4, 2, 0, 2);
            
            // Automation ID used by automation to access elements.
            AutomationProperties.SetAutomationId(textBox, string.Format(CultureInfo.InvariantCulture, "TextItem{0}", itemCount));
            bulletDecorator.Child = textBox;

            newItem.Children.Add(bulletDecorator);
            this.ContentItems.Children.Add(newItem);
        }

        /// <summary>
        /// Shows the buttons that belong to the requested button set.
        /// </summary>
        /// <param name="buttons">Enumeration that specifies which buttons to display.</param>
        private void ShowHideButtons(SimplePopupButton buttons)
        {
            switch (buttons)
            {
                case SimplePopupButton.Ok:
                    this.OkButton.Visibility = Visibility.Visible;
                    this.OkButton.IsCancel = true;
                    break;
                case SimplePopupButton.OkCancel:
                    this.OkButton.Visibility = Visibility.Visible;
                    this.CancelButton.Visibility = Visibility.Visible;
                    break;
                case SimplePopupButton.YesNo:
                    this.YesButton.Visibility = Visibility.Visible;
                    this.NoButton.Visibility = Visibility.Visible;
                    break;
                case SimplePopupButton.YesNoCancel:
                    this.YesButton.Visibility = Visibility.Visible;
                    this.NoButton.Visibility = Visibility.Visible;
                    this.CancelButton.Visibility = Visibility.Visible;
                    break;
                case SimplePopupButton.Close:
                    this.CloseButton.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Handles presses on the Ok button and closes the window.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = SimplePopupResult.Ok;
            this.Close();
        }

        /// <summary>
        /// Handles presses on the Yes button and closes the window.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Arguments for the event.</param>
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = SimplePopupResult.Yes;
            this.Close();
        }

        /// <summary>
        /// Handles presses on the No button and closes the window.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Arguments for the event.</param>
        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = SimplePopupResult.No;
            this.Close();
        }

        /// <summary>
        /// Handles presses on the Cancel button and closes the window.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Arguments for the event.</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = SimplePopupResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Handles presses on the Close button and closes the window.
        /// </summary>
        /// <param name="sender">Object sending the event.</param>
        /// <param name="e">Arguments for the event.</param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = SimplePopupResult.Close;
            this.Close();
        }
    }
}
