using System.Windows;
using System.Windows.Controls;

namespace GarviTor.WPF.Dialogues
{
    /// <summary>
    /// Modal message dialogues whose buttons take the styles of the calling application.
    /// </summary>
    public class DialogueServices
    {
        public enum MessageType
        {
            Information
        }

        private readonly Style m_ButtonStyle;
        private readonly Style m_NoButtonStyle;

        public DialogueServices(Style buttonStyle, Style noButtonStyle)
        {
            m_ButtonStyle = buttonStyle;
            m_NoButtonStyle = noButtonStyle;
        }

        /// <returns>True when the user answers yes.</returns>
        public bool ShowYesNoDialogue(string message, string title)
        {
            return ShowDialogue(message, title, "Yes", "No");
        }

        public void ShowInformationDialogue(string message, string title, MessageType messageType)
        {
            ShowDialogue(message, title, "OK", null);
        }

        private bool ShowDialogue(string message, string title, string okText, string cancelText)
        {
            Window window = new Window
            {
                Title = title,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Owner = Application.Current?.MainWindow
            };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button okButton = new Button { Content = okText, Style = m_ButtonStyle, IsDefault = true, Margin = new Thickness(5) };
            okButton.Click += (sender, e) => window.DialogResult = true;
            buttons.Children.Add(okButton);
            if (cancelText != null)
            {
                Button cancelButton = new Button { Content = cancelText, Style = m_NoButtonStyle, IsCancel = true, Margin = new Thickness(5) };
                buttons.Children.Add(cancelButton);
            }

            StackPanel content = new StackPanel { Margin = new Thickness(10) };
            content.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 500, Margin = new Thickness(5) });
            content.Children.Add(buttons);
            window.Content = content;

            return window.ShowDialog() == true;
        }
    }
}
