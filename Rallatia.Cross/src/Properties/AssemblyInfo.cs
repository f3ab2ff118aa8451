using Xamarin.Forms.Xaml;

// Every page and control is compiled by XamlC at build time.
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
