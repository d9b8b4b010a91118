// Stand-in for The49.Maui.BottomSheet (XAML namespace mapping): not the real library; only what this app's XAML needs.
[assembly: XmlnsDefinition("https://schemas.the49.com/dotnet/2023/maui", "The49.Maui.BottomSheet")]
