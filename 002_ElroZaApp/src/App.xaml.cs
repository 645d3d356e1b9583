namespace ElroZaApp
{
    /// <summary>
    /// The application MauiProgram starts: one window showing MainPage, whose BlazorWebView hosts
    /// the library.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        protected override Window CreateWindow(IActivationState? activationState)
        {
            return new Window(new MainPage()) { Title = "ElroZa" };
        }
    }
}
