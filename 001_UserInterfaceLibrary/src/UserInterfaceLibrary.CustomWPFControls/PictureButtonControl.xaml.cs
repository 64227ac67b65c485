using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UserInterfaceLibrary.CustomWPFControls
{
    /// <summary>
    /// Interaction logic for PictureButtonControl.xaml
    /// </summary>
    public partial class PictureButtonControl : UserControl
    {


        // This region holds the DependancyProperty for the DisabledContent Property
        #region DisabledContentProperty
        // This is the dependacy property for handling the disabled content
        // The property needed to be static and I didn't know how to do it otherwise...
        public static readonly DependencyProperty DisabledContentProperty = DependencyProperty.Register("DisabledContent", typeof(ImageSource), typeof(PictureButtonControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnDisabledContentChanged));

        // This function is used for "listening" to the Dependacy property
        private static void OnDisabledContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PictureButtonControl)d).DisabledContent = (ImageSource)e.NewValue;
        }

        // This is a getter and setter for the DisabledContentProperty
        // This is the public property of the DisabledContent for the image source
        public ImageSource DisabledContent
        {
            get
            {
                // Returns null while no image has been set.
                return (ImageSource)GetValue(DisabledContentProperty);
            }
            set
            {
                // XAML and bindings call SetValue directly and skip this setter, so extra logic
                // belongs in the change callback.
                SetValue(DisabledContentProperty, value);
            }
        }
        #endregion
        #region EnabledContentProperty
        // This is the dependacy property for handling the enabled content
        // The property needed to be static and I didn't know how to do it otherwise...
        public static readonly DependencyProperty EnabledContentProperty = DependencyProperty.Register("EnabledContent", typeof(ImageSource), typeof(PictureButtonControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnEnabledContentChanged));

        // This function is used for "listening" to the Dependacy property
        private static void OnEnabledContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PictureButtonControl)d).EnabledContent = (ImageSource)e.NewValue;
        }

        // This is a getter and setter for the EnabledContentProperty
        // This is the public property of the EnabledContent for the image source
        public ImageSource EnabledContent
        {
            // AffectsRender on the registration means a new image forces a redraw of the control.
            get
            {
                return (ImageSource)GetValue(EnabledContentProperty);
            }
            set
            {
                // Writing back the value the property already holds is ignored by WPF, so the
                // change callback does not call itself again.
                SetValue(EnabledContentProperty, value);
            }
        }
        #endregion
        #region MouseOverContentProperty
        // This is the dependacy property for handling the mouse over content
        // The property needed to be static and I didn't know how to do it otherwise...
        public static readonly DependencyProperty MouseOverContentProperty = DependencyProperty.Register("MouseOverContent", typeof(ImageSource), typeof(PictureButtonControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnMouseOverContentChanged));

        // This function is used for "listening" to the Dependacy property
        private static void OnMouseOverContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PictureButtonControl)d).MouseOverContent = (ImageSource)e.NewValue;
        }

        // This is a getter and setter for the MouseOverContentProperty
        // This is the public property of the MouseOverContent for the image source
        public ImageSource MouseOverContent
        {
            get
            {
                // Returns null when unset. This image is only a source, and none of the code here
                // shows it.
                return (ImageSource)GetValue(MouseOverContentProperty);
            }
            set
            {
                SetValue(MouseOverContentProperty, value);
            }
        }
        #endregion
        #region ButtonClickCommandProperty
        /// <summary>
        /// Uses FrameworkPropertyMetadataOptions.None, so unlike the images, swapping the command
        /// causes no re-render.
        /// </summary>
        public static readonly DependencyProperty ButtonClickCommandProperty = DependencyProperty.Register("ButtonClickCommand", typeof(System.Windows.Input.ICommand), typeof(PictureButtonControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, ButtonClickCommandChanged));

        // This function is used for "listening" to the Dependacy property
        private static void ButtonClickCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PictureButtonControl)d).ButtonClickCommand = (System.Windows.Input.ICommand)e.NewValue;
        }

        /// <summary>
        /// Null when nothing is bound.
        /// </summary>
        public System.Windows.Input.ICommand ButtonClickCommand
        {
            get
            {
                return (System.Windows.Input.ICommand)GetValue(ButtonClickCommandProperty);
            }
            set
            {
                // The same write-back pattern as the image properties. An equal value is ignored,
                // so there is no recursion.
                SetValue(ButtonClickCommandProperty, value);
            }
        }
        #endregion

        // Constructor required for generating a new picture button
        public PictureButtonControl()
        {
            // The intialize component has to be there, otherwise the controls won't render
            InitializeComponent();
        }

    }
}
