/*
 * Holds the content of a general dialog: a header, message rows that each pair an image with text,
 * and buttons. Each button carries an icon, a label, a command, an enabled flag and a style chosen
 * by colour. The collections passed in are kept by reference and are not copied.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib;

namespace UserInterfaceLibrary.Dialog
{
    public class MessagesAndButtonsDialogViewModel : ViewModel
    {
        public string Header { get; }
        public ICollection<DialogButton> Buttons { get; }
        public ICollection<DialogMessage> Messages { get; }

        public MessagesAndButtonsDialogViewModel(string header, ICollection<DialogButton> buttons, ICollection<DialogMessage> messages) : base(false)
        {
            Buttons = buttons;
            Messages = messages;
            Header = header;
        }

        public class DialogMessage : ViewModel
        {
            public Image Image { get; }

            public string Message { get; set; }

            public DialogMessage(Image image, string message) : base(validate:false)
            {
                Image = image;
                Message = message;
            }
        }

        public class DialogButton : ViewModel
        {
            /// <summary>
            /// Green, Red, Orange and Blue have the values 0 to 3. Neutral, Positive and Negative
            /// are aliases that share Blue's, Green's and Red's values, so they resolve to the same
            /// styles.
            /// </summary>
            public enum ButtonColours
            {
                Green,
                Red, 
                Orange,
                Blue,
                // The names the acquisition program gives the colours of its choices.
                Neutral = Blue,
                Positive = Green,
                Negative = Red,
            }

            public Bitmap Image { get; }
            public GenericCommand<Window> Command { get; }
            public string Label { get; }

            public Style ButtonStyle { get; set; }
            public bool IsEnabled { get; set; }

            /// <summary>
            /// Built for each button from the running application's resources, so
            /// Application.Current must exist when a button is created. A missing key or a resource
            /// that is not a Style gives a null style.
            /// </summary>
            private Dictionary<ButtonColours, Style> Styles = new Dictionary<ButtonColours, Style>
            {
                { ButtonColours.Blue, Application.Current.Resources["ShotcreteBlueButton"] as Style },
                { ButtonColours.Red, Application.Current.Resources["ShotcreteRedButton"] as Style },
                { ButtonColours.Orange, Application.Current.Resources["ShotcreteOrangeButton"] as Style },
                { ButtonColours.Green, Application.Current.Resources["ShotcreteButton"] as Style },
            };
            public DialogButton(Bitmap image, GenericCommand<Window> command, string label, ButtonColours colour, bool isEnabled) : base(validate: false)
            {
                Image = image;
                Command = command;
                Label = label;
                // Only the four base colours have entries, so any other value cast to the enum
                // throws KeyNotFoundException here.
                ButtonStyle = Styles[colour];
                IsEnabled = isEnabled;
            }
        }
    }
}
